/*
 * Coroutines that send inventory, reward and dragon data to server PHP endpoints and apply the
 * replies to DataStorage. Each one first clears the flag that names it. It then builds one or more
 * text fields, runs CreateRandomKeyBasedOnTime before codedHour and codedMinute are read into the
 * randomKey field, and posts a WWWForm. It yields once per frame until the request is done, then
 * compares the trimmed reply with fixed words such as "success". Results go back through shared
 * state: DataStorage fields, response and error flags on this class, and the inventoryItemID and
 * inventoryItemAmount lists that both inventory rebuilds reuse. Several of them start themselves
 * again at once on a reply that is not success, with no delay and no attempt limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Linq;

public partial class DatabaseManager : MonoBehaviour {

    /// <summary>
    /// Claims the prize of the notification at selectedMinigameNotificationId. Only a success reply
    /// adds its coins and crystals locally.
    /// </summary>
    IEnumerator CollectMinigameNotification()
    {
        // Cleared before the request, so the flag stays false while the reply is awaited.
        collectMinigameNotification = false;

        // The field starts with the digit count of the notification ID. Example: ID 57 gives "2",
        // then four glyphs, then "57", then four more glyphs.
        string collectMinigameNotificationPrizeData = DataStorage.minigameNotificationID[DataStorage.selectedMinigameNotificationId].ToString().Length.ToString();
        // Nine slots: slot 4 carries the value, and the other eight get one glyph each.
        // Random.Range with ints excludes its upper bound, so every index into glyphs is valid.
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                collectMinigameNotificationPrizeData += DataStorage.minigameNotificationID[DataStorage.selectedMinigameNotificationId].ToString();
            }
            else
            {
                collectMinigameNotificationPrizeData += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        // Must run before the next lines read codedHour and codedMinute into the form.
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData", collectMinigameNotificationPrizeData);

        WWW www = new WWW(DataStorage.server + "/CollectMinigameNotification.php", form);

        // Yielding each frame keeps the game running while the request is in flight.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Trimmed so that trailing whitespace or a newline in the reply does not spoil the exact
        // "success" match.
        string collectMinigameNotificationPrizeResponseResult = www.text.Trim();

        if (collectMinigameNotificationPrizeResponseResult == "success")
        {
            DataStorage.userCoins += DataStorage.minigameNotificationCoinsAmount[DataStorage.selectedMinigameNotificationId];
            // Crystal ID 0 goes to crystalAmount[6], 1 to [9] and 2 to [0]. Any other ID adds
            // coins but no crystals.
            if(DataStorage.minigameNotificationCrystalID[DataStorage.selectedMinigameNotificationId] == 0)
            {
                DataStorage.crystalAmount[6] += DataStorage.minigameNotificationCrystalAmout[DataStorage.selectedMinigameNotificationId];
            }
            else if(DataStorage.minigameNotificationCrystalID[DataStorage.selectedMinigameNotificationId] == 1)
            {
                DataStorage.crystalAmount[9] += DataStorage.minigameNotificationCrystalAmout[DataStorage.selectedMinigameNotificationId];
            }
            else if(DataStorage.minigameNotificationCrystalID[DataStorage.selectedMinigameNotificationId] == 2)
            {
                DataStorage.crystalAmount[0] += DataStorage.minigameNotificationCrystalAmout[DataStorage.selectedMinigameNotificationId];
            }
            // Both flags are set on every outcome. The response flag marks that a reply arrived,
            // and the success flag tells which kind it was.
            collectMinigameNotificationPrizeResponse = true;
            collectMinigameNotificationPrizeSuccess = true;
        }
        else
        {
            // Any other reply sets the flags this way and adds nothing.
            collectMinigameNotificationPrizeResponse = true;
            collectMinigameNotificationPrizeSuccess = false;
        }
    }

    /// <summary>
    /// Sends the new dragon's thirteen value pairs and its duel-move string. On success it sets
    /// ScenesLoader.loadMainScene.
    /// </summary>
    IEnumerator SaveDragonEggInitialData()
    {
        saveDragonEggInitialData = false;

        string[] dragonQuickInitialSaveData = new string[13];
        // Mood is forced to 0 before the fields are built, so field 12 always ends with a 0 mood.
        DataStorage.dragonMood = 0;
        // Each field starts with the digit counts of its two values. Example: dragonLives 3 and
        // dragonStage 0 give "11", and slot 4 later receives "30".
        dragonQuickInitialSaveData[0] = DataStorage.dragonLives.ToString().Length.ToString() + DataStorage.dragonStage.ToString().Length.ToString();
        dragonQuickInitialSaveData[1] = DataStorage.dragonLevel.ToString().Length.ToString() + DataStorage.totalExp.ToString().Length.ToString();
        dragonQuickInitialSaveData[2] = DataStorage.eggSelectedIndex.ToString().Length.ToString() + DataStorage.dragonFavoriteFood.ToString().Length.ToString();
        dragonQuickInitialSaveData[3] = DataStorage.dragonHunger.ToString().Length.ToString() + DataStorage.nature.ToString().Length.ToString();
        dragonQuickInitialSaveData[4] = DataStorage.powerExp.ToString().Length.ToString() + DataStorage.powerLevel.ToString().Length.ToString();
        dragonQuickInitialSaveData[5] = DataStorage.runExp.ToString().Length.ToString() + DataStorage.runLevel.ToString().Length.ToString();
        dragonQuickInitialSaveData[6] = DataStorage.flyExp.ToString().Length.ToString() + DataStorage.flyLevel.ToString().Length.ToString();
        dragonQuickInitialSaveData[7] = DataStorage.swimExp.ToString().Length.ToString() + DataStorage.swimLevel.ToString().Length.ToString();
        // ToString on a null colour string throws here, so all four colours must be set first.
        dragonQuickInitialSaveData[8] = DataStorage.firstMatColor.ToString().Length.ToString() + DataStorage.secondMatColor.ToString().Length.ToString();
        dragonQuickInitialSaveData[9] = DataStorage.thirdMatColor.ToString().Length.ToString() + DataStorage.fourthMatColor.ToString().Length.ToString();
        dragonQuickInitialSaveData[10] = DataStorage.dragonType.ToString().Length.ToString() + DataStorage.dragonEyeMaterialIndex.ToString().Length.ToString();
        dragonQuickInitialSaveData[11] = DataStorage.dragonHealth.ToString().Length.ToString() + DataStorage.dragonStamina.ToString().Length.ToString();
        dragonQuickInitialSaveData[12] = DataStorage.dragonGender.ToString().Length.ToString() + DataStorage.dragonMood.ToString().Length.ToString();

        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                dragonQuickInitialSaveData[0] += (DataStorage.dragonLives.ToString() + DataStorage.dragonStage.ToString());
                dragonQuickInitialSaveData[1] += (DataStorage.dragonLevel.ToString() + DataStorage.totalExp.ToString());
                dragonQuickInitialSaveData[2] += (DataStorage.eggSelectedIndex.ToString() + DataStorage.dragonFavoriteFood.ToString());
                dragonQuickInitialSaveData[3] += (DataStorage.dragonHunger.ToString() + DataStorage.nature.ToString());
                dragonQuickInitialSaveData[4] += (DataStorage.powerExp.ToString() + DataStorage.powerLevel.ToString());
                dragonQuickInitialSaveData[5] += (DataStorage.runExp.ToString() + DataStorage.runLevel.ToString());
                dragonQuickInitialSaveData[6] += (DataStorage.flyExp.ToString() + DataStorage.flyLevel.ToString());
                dragonQuickInitialSaveData[7] += (DataStorage.swimExp.ToString() + DataStorage.swimLevel.ToString());
                dragonQuickInitialSaveData[8] += (DataStorage.firstMatColor.ToString() + DataStorage.secondMatColor.ToString());
                dragonQuickInitialSaveData[9] += (DataStorage.thirdMatColor.ToString() + DataStorage.fourthMatColor.ToString());
                dragonQuickInitialSaveData[10] += (DataStorage.dragonType.ToString() + DataStorage.dragonEyeMaterialIndex.ToString());
                dragonQuickInitialSaveData[11] += (DataStorage.dragonHealth.ToString() + DataStorage.dragonStamina.ToString());
                dragonQuickInitialSaveData[12] += (DataStorage.dragonGender.ToString() + DataStorage.dragonMood.ToString());
            }
            else
            {
                // Each of the thirteen fields draws its own glyph for every padding slot, so the
                // padding differs from field to field.
                for (int j = 0; j < 13; j++)
                {
                    dragonQuickInitialSaveData[j] += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                }
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        for (int i = 0; i < 13; i++)
        {
            form.AddField("sendData_" + i, dragonQuickInitialSaveData[i]);
        }
        // Added without length digits or padding.
        form.AddField("sendData_13", DataStorage.dragonAvailableDuelMovesSTR);

        WWW www = new WWW(DataStorage.server + "/SaveDragonEggInitialData.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // The error is only logged; the reply text is still checked below.
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        string saveDragonEggInitialDataResponseResult = www.text.Trim();
        if (saveDragonEggInitialDataResponseResult == "success")
        {
            ScenesLoader.loadMainScene = true;
        }
        else
        {
            // Restarts with fields built again from the current values and new glyphs. The log
            // line below still runs for this failed attempt.
            StartCoroutine(SaveDragonEggInitialData());
        }

        Debug.Log("Saving initial data " + saveDragonEggInitialDataResponseResult);
    }

    /// <summary>
    /// Sends the duel reward values. A success reply changes no state; any other reply sends them
    /// again.
    /// </summary>
    IEnumerator SaveDuelReward()
    {
        saveDuelReward = false;

        string[] duelRewardSaveData = new string[2];
        // Example: wonIdFromDuel 12 and 150 coins give "23", and slot 4 later receives "12150".
        duelRewardSaveData[0] = DataStorage.wonIdFromDuel.ToString().Length.ToString() + DataStorage.coinsWonOnDuelReward.ToString().Length.ToString();
        duelRewardSaveData[1] = DataStorage.crystalWonOnDuelRewardType.ToString().Length.ToString() + DataStorage.crystalsWonOnDuelRewardAmount.ToString().Length.ToString();
        
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                duelRewardSaveData[0] += (DataStorage.wonIdFromDuel.ToString() + DataStorage.coinsWonOnDuelReward.ToString());
                duelRewardSaveData[1] += (DataStorage.crystalWonOnDuelRewardType.ToString() + DataStorage.crystalsWonOnDuelRewardAmount.ToString());
            }
            else
            {
                for (int j = 0; j < 2; j++)
                {
                    duelRewardSaveData[j] += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                }
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        for (int i = 0; i < 2; i++)
        {
            form.AddField("sendData_" + i, duelRewardSaveData[i]);
        }
        

        WWW www = new WWW(DataStorage.server + "/SaveDuelReward.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        string saveDuelRewardResponseResult = www.text.Trim();
        if (saveDuelRewardResponseResult != "success")
        {
            StartCoroutine(SaveDuelReward());
        }

        Debug.Log(saveDuelRewardResponseResult);
    }

    /// <summary>
    /// Reports a crystal use to the server. Both response flags are reset first, so
    /// inventoryCrystalRequestResponse only becomes true after a success reply.
    /// </summary>
    IEnumerator InventoryCrystalRequest()
    {
        inventoryCrystalRequest = false;
        inventoryCrystalRequestResponse = false;
        errorUsingCrystals = false;

        string[] inventoryCrystalData = new string[1];

        // Example: value 7 with amount 3 gives "11" here and "73" in slot 4.
        inventoryCrystalData[0] = DataStorage.usedItemFromInventoryID.ToString().Length.ToString() + DataStorage.usedItemFromInventoryAmount.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                inventoryCrystalData[0] += (DataStorage.usedItemFromInventoryID.ToString() + DataStorage.usedItemFromInventoryAmount.ToString());
            }
            else
            {
                inventoryCrystalData[0] += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", inventoryCrystalData[0]);
        

        WWW www = new WWW(DataStorage.server + "/InventoryCrystalRequest.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // A network error also raises verifyInternetConnection, then falls through to the reply
        // check.
        if (www.error != null)
        {
            DataStorage.verifyInternetConnection = true;
            Debug.LogError(www.error);
        }
        string inventoryCrystalResponse = www.text.Trim();
        Debug.Log("RESPONSE " + inventoryCrystalResponse);

        if (inventoryCrystalResponse == "success")
        {
            inventoryCrystalRequestResponse = true;
            errorUsingCrystals = false;
            // Only a success reply asks for the crystal data to be reloaded.
            reloadCrystalsData = true;
        }
        else
        {
            inventoryCrystalRequestResponse = false;
            errorUsingCrystals = true;
        }
    }

    /// <summary>
    /// Reports the use of the Inventory entry at usedItemFromInventoryID. On a normal reply it
    /// rebuilds Inventory from the list the server returns.
    /// </summary>
    IEnumerator InventoryItemRequest()
    {
        inventoryItemRequest = false;
        inventoryItemRequestResponse = false;
        errorUsingItem = false;

        string[] inventoryItemData = new string[1];

        // usedItemFromInventoryID must be a valid position in Inventory. The catalogue ItemID
        // stored there is what gets sent.
        Debug.Log("REQUST ITEM ID " + DataStorage.Inventory[DataStorage.usedItemFromInventoryID].ItemID);
        // A single value, so the field starts with only one digit count.
        inventoryItemData[0] = DataStorage.Inventory[DataStorage.usedItemFromInventoryID].ItemID.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                inventoryItemData[0] += (DataStorage.Inventory[DataStorage.usedItemFromInventoryID].ItemID.ToString());
            }
            else
            {
                inventoryItemData[0] += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", inventoryItemData[0]);
        
        WWW www = new WWW(DataStorage.server + "/InventoryItemRequest.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
            DataStorage.internetConnectionStatus = false;
        }
        string inventoryItemResponse = www.text.Trim();
        Debug.Log(inventoryItemResponse);
        // Three outcomes: "error on amount" reloads the whole inventory, "error" or an empty reply
        // sets the error flags, and any other text is parsed as the inventory list.
        if (inventoryItemResponse != "error" && inventoryItemResponse != string.Empty && inventoryItemResponse != "error on amount")
        {
            inventoryItemRequestResponse = true;
            errorUsingItem = false;

            // The old contents are cleared first, so only the slots kept below remain.
            inventoryItemID.Clear();
            inventoryItemAmount.Clear();
            DataStorage.Inventory.Clear();

            // The reply must hold at least forty comma-separated integers, which are read as
            // twenty ID and amount pairs. Fields past the fortieth are ignored.
            string[] inventoryResponseSplitResults = inventoryItemResponse.Split(',');

            // Even positions are IDs and odd positions are amounts. For example "3,5,-1,0" gives
            // the pairs (3, 5) and (-1, 0).
            for (int i = 0; i < 40; i++)
            {
                if (i % 2 == 0)
                {
                    inventoryItemID.Add(int.Parse(inventoryResponseSplitResults[i]));
                }
                else
                {
                    inventoryItemAmount.Add(int.Parse(inventoryResponseSplitResults[i]));
                }
            }

            for (int i = 0; i < 20; i++)
            {
                Item item = new Item();
                // Slots with a negative ID or a zero amount are skipped, so (-1, 0) adds nothing
                // and (3, 5) becomes one Item.
                if (inventoryItemID[i] >= 0 && inventoryItemAmount[i] != 0)
                {
                    item.ItemID = inventoryItemID[i];
                    // The ID indexes the catalogue directly, so it must be below the
                    // InventoryItems count of 32. Every field is copied from the catalogue except
                    // Amount, which comes from the server.
                    item.Name = DataStorage.InventoryItems[inventoryItemID[i]].Name;
                    item.Value = DataStorage.InventoryItems[inventoryItemID[i]].Value;
                    item.CostToBuy = DataStorage.InventoryItems[inventoryItemID[i]].CostToBuy;
                    item.Description = DataStorage.InventoryItems[inventoryItemID[i]].Description;
                    item.Category = DataStorage.InventoryItems[inventoryItemID[i]].Category;
                    item.Amount = inventoryItemAmount[i];
                    DataStorage.Inventory.Add(item);
                }
            }
        }
        else if(inventoryItemResponse == "error on amount")
        {
            // A full reload is started instead of setting the error flags.
            StartCoroutine(ReloadInventory());
        }
        else
        {
            // Sets the request flag again together with the error flag.
            inventoryItemRequest = true;
            inventoryItemRequestResponse = false;
            errorUsingItem = true;
        }
    }

    /// <summary>
    /// Fetches the whole inventory with only the randomKey field, and rebuilds Inventory from it
    /// the same way InventoryItemRequest does.
    /// </summary>
    IEnumerator ReloadInventory()
    {
        Debug.Log("RELOAD INVENTORY ");

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);

        WWW www = new WWW(DataStorage.server + "/ReloadInventory.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        string inventoryItemResponse = www.text.Trim();
        Debug.Log("RESPONSE from reload inventory " + inventoryItemResponse);

        // Only "error" and an empty reply retry. Any other text is parsed, so it must be the
        // forty-number list.
        if (inventoryItemResponse != "error" && inventoryItemResponse != string.Empty)
        {
            inventoryItemID.Clear();
            inventoryItemAmount.Clear();
            DataStorage.Inventory.Clear();

            string[] inventoryResponseSplitResults = inventoryItemResponse.Split(',');

            for (int i = 0; i < 40; i++)
            {
                if (i % 2 == 0)
                {
                    inventoryItemID.Add(int.Parse(inventoryResponseSplitResults[i]));
                }
                else
                {
                    inventoryItemAmount.Add(int.Parse(inventoryResponseSplitResults[i]));
                }
            }

            for (int i = 0; i < 20; i++)
            {
                Item item = new Item();
                if (inventoryItemID[i] >= 0 && inventoryItemAmount[i] != 0)
                {
                    item.ItemID = inventoryItemID[i];
                    item.Name = DataStorage.InventoryItems[inventoryItemID[i]].Name;
                    item.Value = DataStorage.InventoryItems[inventoryItemID[i]].Value;
                    item.CostToBuy = DataStorage.InventoryItems[inventoryItemID[i]].CostToBuy;
                    item.Description = DataStorage.InventoryItems[inventoryItemID[i]].Description;
                    item.Category = DataStorage.InventoryItems[inventoryItemID[i]].Category;
                    item.Amount = inventoryItemAmount[i];

                    DataStorage.Inventory.Add(item);
                }
            }
            // Set only after a complete rebuild.
            inventoryReloadedFromDatabase = true;
        }
        else
        {
            // Starts again at once, with no delay and no attempt limit.
            StartCoroutine(ReloadInventory());
        }
    }

    /// <summary>
    /// Sends hunger and energy, lives and stage, and the mini-game stage as three fields. Each
    /// retry reads the current values again.
    /// </summary>
    IEnumerator SaveDragonVitalAfterOfflineTimesData()
    {
        saveDragonVitalsData = false;

        string[] dragonVitalSaveData = new string[3];
        dragonVitalSaveData[0] = DataStorage.dragonHunger.ToString().Length.ToString() + DataStorage.dragonEnergy.ToString().Length.ToString();
        dragonVitalSaveData[1] = DataStorage.dragonLives.ToString().Length.ToString() + DataStorage.dragonStage.ToString().Length.ToString();
        dragonVitalSaveData[2] = DataStorage.miniGameStage.ToString().Length.ToString();

        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                // Example: hunger 80 and energy 40 give the prefix "22" and the slot text "8040".
                dragonVitalSaveData[0] += (DataStorage.dragonHunger.ToString() + DataStorage.dragonEnergy.ToString());
                dragonVitalSaveData[1] += (DataStorage.dragonLives.ToString() + DataStorage.dragonStage.ToString());
                dragonVitalSaveData[2] += (DataStorage.miniGameStage.ToString() + DataStorage.dragonStage.ToString());
            }
            else
            {
                for (int j = 0; j < 3; j++)
                {
                    dragonVitalSaveData[j] += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                }
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        for (int i = 0; i < 3; i++)
        {
            form.AddField("sendData_" + i, dragonVitalSaveData[i]);
        }

        WWW www = new WWW(DataStorage.server + "/SaveDragonVitalAfterOfflineTimesData.php", form);

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // The network error is not checked separately. Any reply other than success starts the
        // save again.
        string vitalResponse = www.text.Trim();
        if (vitalResponse != "success")
        {
            StartCoroutine(SaveDragonVitalAfterOfflineTimesData());
        }
    }
}
