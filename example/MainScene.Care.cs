using UnityEngine;

public static partial class Scenes
{
    // The dragon's mood reactions, the game's sounds and the main-scene tutorial.
    static void BuildDragonCare()
    {
        GameObject care = new GameObject("DragonCare");
        care.AddComponent<DragonMood>();
        care.AddComponent<AudioManager>();
        care.AddComponent<MainSceneTutorial>();
    }
}
