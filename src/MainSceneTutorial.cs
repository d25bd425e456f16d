using UnityEngine;

/// <summary>
/// Main-scene tutorial requests.
/// </summary>
public class MainSceneTutorial : MonoBehaviour
{
    public static bool displayFoodTutorial;
}
