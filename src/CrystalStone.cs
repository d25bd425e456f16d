/*
 * Models a breakable crystal stone that grants crystals once broken. Resistance starts at
 * maxFlamableResitance, and when VerifyStatus finds it at zero or below, the stone mesh hides and
 * an explosion object shows. One second later GetItemFromStone writes a shop-style crystal
 * purchase into DataStorage, raises DatabaseManager.crystalPurchaseOnStoreRequest, fills the
 * MainSceneUI received-item panel and destroys the stone. MainSceneUI is only looked up in
 * FixedUpdate, so the reward depends on at least one physics step having run before it fires.
 */
using UnityEngine;

public class CrystalStone : MonoBehaviour
{
    MainSceneUI mainSceneUIScript;
    public float maxFlamableResitance;
    /// <summary>
    /// Current resistance, reset from maxFlamableResitance in Start; VerifyStatus treats zero or
    /// below as broken.
    /// </summary>
    [HideInInspector] public float flamableResitance;
    public GameObject stoneGO;
    public GameObject explotionGO;
    public int crystalID;
    bool destoyed;


    void Start()
    {
        flamableResitance = maxFlamableResitance;
    }

   
    void FixedUpdate()
    {
        // Searched for by object name until found; GetItemFromStone uses the cached reference
        // without checking it.
        if (mainSceneUIScript == null)
        {
            mainSceneUIScript = GameObject.Find("ScriptManager").GetComponent<MainSceneUI>();
        }
    }

    /// <summary>
    /// The first call at zero resistance schedules the one reward; destoyed stops repeated calls
    /// before it runs from scheduling another.
    /// </summary>
    public void VerifyStatus()
    {
        if (flamableResitance <= 0 && !destoyed)
        {
            destoyed = true;
            stoneGO.SetActive(false);
            explotionGO.SetActive(true);
            Invoke("GetItemFromStone",1f);
        }
    }

    void GetItemFromStone()
    {
        destoyed = true;
        DataStorage.normalItemBoughtProcess = false;
        DataStorage.purchaseOnShopTotal = 0;
        // The integer overload excludes its upper bound, so the amount is 0 to 3 crystals, and 0
        // is a possible result.
        DataStorage.itemSelectedOnShopAmount = Random.Range(0,4);
        DataStorage.itemSelectedOnShopID = crystalID;
        DatabaseManager.crystalPurchaseOnStoreRequest = true;
        string itemName = string.Empty;
        if (crystalID == 1)
        {
            itemName = "Medium Fly Crystal";
        }
        else if (crystalID == 2)
        {
            itemName = "Big Fly Crystal";
        }
        else if (crystalID == 4)
        {
            itemName = "Medium Power Crystal";
        }
        else if (crystalID == 5)
        {
            itemName = "Big Power Crystal";
        }
        else if (crystalID == 7)
        {
            itemName = "Medium Run Crystal";
        }
        else if (crystalID == 8)
        {
            itemName = "Big Run Crystal";
        }
        else if (crystalID == 10)
        {
            itemName = "Medium Swim Crystal";
        }
        else if (crystalID == 11)
        {
            itemName = "Big Swim Crystal";
        }

        mainSceneUIScript.receivedItemImage.sprite = Resources.Load<Sprite>(DataStorage.crystalsImagePath + itemName);
        // Only an amount of exactly 1 uses the singular name; 0, 2 and 3 append an s, so an amount
        // of 3 reads as three of the plural item.
        if (DataStorage.itemSelectedOnShopAmount == 1)
        {
            mainSceneUIScript.receivedItemDescription.text = "You collected <color=#ffff00ff>" + DataStorage.itemSelectedOnShopAmount + "</color> " + itemName + " from a Crystal Stone";
        }
        else
        {
            mainSceneUIScript.receivedItemDescription.text = "You collected <color=#ffff00ff>" + DataStorage.itemSelectedOnShopAmount + "</color> " + itemName + "s from a Crystal Stone";
        }
        mainSceneUIScript.receivedItemPanel.SetActive(true);
        AudioManager.itemBoughtAudioEnableAudio = true;
        DataStorage.dragonMood += 5;
        DataStorage.userProfilePoints += 5;
        // Asks DatabaseManager to update the pick-up date only while DataStorage reports it as not
        // yet updated.
        if (DataStorage.dailyPickUpItemsDateAlreadyUpdated == false)
        {
            DatabaseManager.updatePickUpItemsDate = true;
        }
        // Destroying the GameObject comes last, after the reward has been written to DataStorage
        // and shown in the UI.
        Destroy(this.gameObject);
    }

}
