using UnityEngine;

public static partial class Scenes
{
    static void RegisterWorldPrefabs()
    {
    }

    static void BuildWorld()
    {
    }
}
