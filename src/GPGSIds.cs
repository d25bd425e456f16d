/// <summary>
/// Achievement IDs passed to the game-services plugin. Each value must match the achievement ID
/// registered for the game.
/// </summary>
public static class GPGSIds {
    public const string achievement_first_hatch = "ACHIEVEMENT_ID_PLACEHOLDER";
}
