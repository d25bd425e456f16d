using UnityEngine;

public static partial class Scenes
{
    static void RegisterDragonPrefabs()
    {
    }

    static void BuildMain()
    {
        BuildWorld();
    }
}
