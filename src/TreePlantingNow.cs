using UnityEngine;

/// <summary>
/// The tree being planted, referenced by the DatabaseManager object.
/// </summary>
public class TreePlantingNow : MonoBehaviour
{
}
