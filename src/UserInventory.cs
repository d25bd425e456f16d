/// <summary>
/// Load state of the player highscore list (0 loading, 1 loaded, 2 error).
/// </summary>
public static class UserInventory
{
    public static int loadAllUserHighscoreStatus;
}
