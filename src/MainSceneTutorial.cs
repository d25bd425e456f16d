using UnityEngine;

/// <summary>
/// Main-scene tutorial requests: the food tutorial panel shown once the dragon is named.
/// </summary>
public class MainSceneTutorial : MonoBehaviour
{
    public static bool displayFoodTutorial;
    public GameObject foodTutorialPanel;

    void Update()
    {
        if (displayFoodTutorial)
        {
            displayFoodTutorial = false;
            foodTutorialPanel.SetActive(true);
        }
    }
}
