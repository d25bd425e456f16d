/*
 * Starts the flight minigame when activateMinigame is set. The next Update hides every target on
 * route 0, shows the first one and starts its shrink timer, after which each FlyTarget hands off
 * to its own nextTarget. Route 0 must hold at least one target.
 */
using UnityEngine;

public class FlyTargetManager : MonoBehaviour
{
    public GameObject[] flyTargetRoutes;
    public GameObject[] targetsAtFlyRoute_0;
    public bool activateMinigame;
    int targetIndex;
    public static bool changeTargetIndex;
 
    void Update()
    {
        if (activateMinigame)
        {
            ActivateMinigame();
        }
    }

    void ActivateMinigame()
    {
        activateMinigame = false;
        targetIndex = 0;
        for (int i = 0; i < targetsAtFlyRoute_0.Length; i++)
        {
            targetsAtFlyRoute_0[i].SetActive(false);
        }
        targetsAtFlyRoute_0[0].SetActive(true);
        targetsAtFlyRoute_0[0].GetComponent<FlyTarget>().StartResize();
    }
}
