using UnityEngine;

/// <summary>
/// Scene change requests raised by the other scripts.
/// </summary>
public class ScenesLoader : MonoBehaviour
{
    public static bool loadSplashScreen;
    public static bool loadMainScene;
    public static bool loadEggScene;
}
