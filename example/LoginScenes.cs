/*
 * Each builder creates one named GameObject and adds its scene component to it. The login and
 * splash builders also add a translation component to the same object and store it in the main
 * component's field.
 */
using UnityEngine;

public static partial class Scenes
{
    static void BuildLogin()
    {
        GameObject loader = new GameObject("Loader");
        Loader script = loader.AddComponent<Loader>();
        script.loaderTranslationScript = loader.AddComponent<Loader_Trans>();
        // The build's version, compared with the server's.
        script.actualVersion = "1.0";
    }

    static void BuildSplashScreen()
    {
        GameObject splash = new GameObject("SplashScreen");
        splash.AddComponent<SplashScreen>().splashscreenTranslationScript = splash.AddComponent<Splashscreen_Trans>();
    }

    static void BuildEgg()
    {
        new GameObject("GenerateDragonColors").AddComponent<GenerateDragonColors>();
    }
}
