using UnityEngine;

/// <summary>
/// On the dragon prefab: the eyes model and the request to size the dragon for a new level.
/// </summary>
public class DragonGrowth : MonoBehaviour
{
    public GameObject dragonEyes;

    public static bool getInfoSizeForNewLevel;
}
