using UnityEngine;

/// <summary>
/// The dragon's mood state and the reactions other scripts ask of it.
/// </summary>
public class DragonMood : MonoBehaviour
{
    public static bool isInitialized;
    public static bool isMinigame;
    public static bool dragonIsSick;
    public static bool dragonIsInjured;
    public static int sickTimer;
    public static bool displayPetAnimation;
    public static bool displayConfuseAnimation;
    public static bool updateMoodPoints;
}
