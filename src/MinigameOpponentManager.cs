using UnityEngine;

/// <summary>
/// Minigame opponents; asked for stand-in opponents when too few real ones were loaded.
/// </summary>
public class MinigameOpponentManager : MonoBehaviour
{
    public static bool generateTemporalFakeOpponents;
}
