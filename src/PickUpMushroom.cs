/*
 * Turns a mushroom into a collectible that checks its distance to the player on a timer and gives
 * it to the player once close enough. The checks start 5 seconds after Start and repeat every 0.3
 * seconds, or every 3 seconds while a full inventory blocks the pickup. A pickup sends a purchase
 * request with a total of 0 through shared DataStorage/DatabaseManager flags, shows the
 * received-item panel, raises mood and points, and destroys the mushroom.
 */
using UnityEngine;

public class PickUpMushroom : MonoBehaviour
{
    public int mushroomID;

    public GameObject dragonPlayer;
    public float distance;

    public MainSceneUI mainSceneUIScript;

    private bool itemAlreadyOnInventory;

    void Start()
    {    

        // The player is looked up again in MeasureDistance if this search finds nothing.
        dragonPlayer = GameObject.FindGameObjectWithTag("Player");

        Invoke("MeasureDistance", 5f);
    }

    private void MeasureDistance()
    {
        if (dragonPlayer == null)
        {
            dragonPlayer = GameObject.FindGameObjectWithTag("Player");
        }

        distance = Vector3.Distance(dragonPlayer.transform.position, this.transform.position);

        // The pickup radius is 0.85 world units.
        if(distance <= 0.85)
        {
            // The shop item ID is offset by 29, so mushroomID 2 becomes item 31.
            DataStorage.itemSelectedOnShopID = 29 + mushroomID;

            // A count of 20 is treated as a full inventory. The pickup then goes ahead only if the
            // same item is already held, and otherwise the full-inventory panel is shown and the
            // check is retried after 3 seconds.
            if (DataStorage.Inventory.Count == 20)
            {
                for(int i = 0; i < DataStorage.Inventory.Count; i++)
                {
                    if(DataStorage.itemSelectedOnShopID == DataStorage.Inventory[i].ItemID)
                    {
                        itemAlreadyOnInventory = true;
                    }
                }

                if (!itemAlreadyOnInventory)
                {
                    MainSceneUI.displayFullInventoryPanel = true;
                    Invoke("MeasureDistance", 3f);

                    return;
                }
            }

            PickUpMushroomItem();
        }     


        Invoke("MeasureDistance", 0.3f);
    }

    private void PickUpMushroomItem()
    {
        // Pending distance checks are cancelled so that the pickup runs once before the object is
        // destroyed.
        CancelInvoke("MeasureDistance");
        Debug.Log("Pick up mushroom ");

        DataStorage.userProfilePoints += 2;

        // A total of 0 with an amount of 1 makes the purchase request add one free item.
        DataStorage.purchaseOnShopTotal = 0;
        DataStorage.itemSelectedOnShopAmount = 1;
        DataStorage.normalItemBoughtProcess = false;
        DatabaseManager.itemPurchaseOnStoreRequest = true;


        string itemName = DataStorage.InventoryItems[DataStorage.itemSelectedOnShopID].Name;


        mainSceneUIScript.receivedItemImage.sprite = Resources.Load<Sprite>(DataStorage.foodItemImagePath + itemName);

        DatabaseManager.itemPurchaseOnStoreRequest = true;

        mainSceneUIScript.receivedItemDescription.text = "You collected <color=#ffff00ff>1</color> " + itemName + " from the floor";
        mainSceneUIScript.receivedItemPanel.SetActive(true);
        AudioManager.itemBoughtAudioEnableAudio = true;

        //give mood
        DataStorage.dragonMood += 5;

        if (!DataStorage.dailyPickUpItemsDateAlreadyUpdated)
        {
            DatabaseManager.updatePickUpItemsDate = true;
        }

        Destroy(this.gameObject);
    }
}
