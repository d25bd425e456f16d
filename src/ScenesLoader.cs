using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene change requests raised by the other scripts; each flag loads its scene once.
/// </summary>
public class ScenesLoader : MonoBehaviour
{
    public static bool loadSplashScreen;
    public static bool loadMainScene;
    public static bool loadEggScene;

    void Update()
    {
        if (loadSplashScreen)
        {
            loadSplashScreen = false;
            SceneManager.LoadScene("SplashScreen");
        }
        if (loadMainScene)
        {
            loadMainScene = false;
            SceneManager.LoadScene("Main");
        }
        if (loadEggScene)
        {
            loadEggScene = false;
            SceneManager.LoadScene("Egg");
        }
    }
}
