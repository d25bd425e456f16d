/*
 * Plays one-shot dragon animations on request. Other code sets one of the static start flags, and
 * the next Update clears that flag and passes a fixed action ID to the Malbers Animal component on
 * the spawned dragon. The Animal is fetched from InstantiateDragon.dragonInstantiated on first
 * use, so that static must already be set when this Update runs. Several flags raised in the same
 * frame all fire in source order within one Update.
 */
using MalbersAnimations;
using UnityEngine;

public class DragonAnimations : MonoBehaviour
{
    Animal dragonSelectedScript;
    public static bool startDragonEatAnimation;
    public static bool startDragonHappyAnimation;
    public static bool startDragonNoAnimation;
    public static bool startDragonPetAnimation;
    public static bool startDragonLevelUpAnimation;
    public static bool startDragonDigAnimation;

    void Update()
    {
        if (dragonSelectedScript == null)
        {
            dragonSelectedScript = InstantiateDragon.dragonInstantiated.GetComponent<Animal>();
        }
        if (startDragonEatAnimation)
        {
            StartDragonEatAnimation();
        }
        if (startDragonHappyAnimation)
        {
            StartDragonHappyAnimation();
        }
        if (startDragonNoAnimation)
        {
            StartDragonNoAnimation();
        }
        if (startDragonPetAnimation)
        {
            StartDragonPetAnimation();
        }
        if (startDragonLevelUpAnimation)
        {
            StartDragonLevelUpAnimation();
        }
        if (startDragonDigAnimation)
        {
            StartDragonDigAnimation();
        }
    }

    void StartDragonEatAnimation()
    {
        // Each handler clears its flag before calling SetAction, so one request plays once instead
        // of on every frame.
        startDragonEatAnimation = false;
        dragonSelectedScript.SetAction(2);
    }

    void StartDragonHappyAnimation()
    {
        startDragonHappyAnimation = false;
        dragonSelectedScript.SetAction(101);
    }

    void StartDragonNoAnimation()
    {
        startDragonNoAnimation = false;
        dragonSelectedScript.SetAction(108);
    }

    void StartDragonPetAnimation()
    {
        startDragonPetAnimation = false;
        dragonSelectedScript.SetAction(3);
    }

    void StartDragonLevelUpAnimation()
    {
        startDragonLevelUpAnimation = false;
        dragonSelectedScript.SetAction(4);
    }

    void StartDragonDigAnimation()
    {
        startDragonDigAnimation = false;
        dragonSelectedScript.SetAction(1);
    }
}
