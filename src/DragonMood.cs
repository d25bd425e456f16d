using UnityEngine;

/// <summary>
/// The dragon's mood state and the reactions other scripts ask of it: a pet request plays
/// DragonAnimations' pet action, a confused request its no action.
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

    void Update()
    {
        if (displayPetAnimation)
        {
            displayPetAnimation = false;
            DragonAnimations.startDragonPetAnimation = true;
        }
        if (displayConfuseAnimation)
        {
            displayConfuseAnimation = false;
            DragonAnimations.startDragonNoAnimation = true;
        }
    }
}
