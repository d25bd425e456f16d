using UnityEngine;

/// <summary>
/// Marks the app build on the DatabaseManager object; GetNews waits fewer frames when it is there.
/// </summary>
public class App_Info : MonoBehaviour
{
}
