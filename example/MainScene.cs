using UnityEngine;

public static partial class Scenes
{
    static void RegisterDragonPrefabs()
    {
    }

    static void BuildMain()
    {
        BuildMainUI();
        BuildWorld();
        BuildDragonCare();
    }

    static void BuildMainUI()
    {
    }
}
