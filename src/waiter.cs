using UnityEngine;

/// <summary>
/// On the DatabaseManager object: seconds added to the offline time when tree info is loaded.
/// </summary>
public class waiter : MonoBehaviour
{
    public int unixToEpoc;
}
