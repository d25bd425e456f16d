/// <summary>
/// The settings panel's feedback text.
/// </summary>
public static class Settings
{
    public static string feedbackContent;
}
