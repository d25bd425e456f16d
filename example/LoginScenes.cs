using UnityEngine;

public static partial class Scenes
{
    static void BuildLogin()
    {
    }

    static void BuildSplashScreen()
    {
    }

    static void BuildEgg()
    {
    }
}
