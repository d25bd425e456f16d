using UnityEngine;

/// <summary>
/// On the egg prefab: the dragon that hatches from this egg.
/// </summary>
public class DragonEgg : MonoBehaviour
{
    public GameObject Dragon;
}
