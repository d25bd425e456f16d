/// <summary>
/// Paging of the player highscore list.
/// </summary>
public static class HighscoreScript
{
    public static int playerOffset;
}
