using UnityEngine;

/// <summary>
/// Tree planting; asked to cancel a planting in progress.
/// </summary>
public class PlantATree : MonoBehaviour
{
    public static bool cancelPlantATree;
}
