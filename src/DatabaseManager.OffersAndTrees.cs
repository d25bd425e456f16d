/*
 * Handles the session key and the save, market and tree requests of DatabaseManager.
 * CreateRandomKey fetches the key and the server's clock, stores the minute offset, then starts
 * LoadInitialData. Every other coroutine posts a randomKey field built after
 * CreateRandomKeyBasedOnTime. Outgoing values go into nine-slot frames: length digits first, then
 * glyphs, with the values at slot 4. Market offer changes return the player's whole inventory or
 * crystal list, which rebuilds DataStorage and is reported through static response and success
 * flags. ReloadCrystalsData feeds the crystal flag that FinishInitialData waits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public partial class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Asks for a session key for userID. An answer with at least two comma-separated parts carries
    /// the key in the first part and a server time in the second; anything shorter restarts this
    /// coroutine at once, with no pause.
    /// </summary>
    private IEnumerator CreateRandomKey()
    {
        createRandomKey = false;
        // The old key is dropped before asking, so nothing can send it while the request is in
        // flight.
        DataStorage.randomKey = string.Empty;
        WWWForm form = new WWWForm();
        form.AddField("user_id", DataStorage.userID);
        WWW randomKeyRequest = new WWW(DataStorage.server + "/CreateRandomKey.php", form);
        while (!randomKeyRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string responseText = randomKeyRequest.text.Trim();
        string[] responseSplit = responseText.Split(',');
        if (responseSplit.Length > 1)
        {
            char[] charactersOfRandomKey = responseSplit[0].ToCharArray();
            // Only characters from index 6 onward are kept. Example: a first field of 10
            // characters stores its last 4.
            for (int i = 0; i < responseSplit[0].Length; i++)
            {
                if (i >= 6)
                {
                    DataStorage.randomKey += charactersOfRandomKey[i];
                }
            }


            // clientTime holds the time the server sent, and serverTime holds the local clock
            // rebuilt as a string without milliseconds, so the difference is the server's time
            // minus the device's. Example: a server time of 12:30:00 and a device time of 12:00:20
            // give 29.67 minutes, stored as 29 because the cast truncates.
            System.DateTime clientTime = System.DateTime.Parse(responseSplit[1]);
            System.DateTime serverTime = System.DateTime.Parse(System.DateTime.Now.Year + "-" + System.DateTime.Now.Month.ToString("00") + "-" + System.DateTime.Now.Day.ToString("00") + " " + System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00"));
            System.TimeSpan timeDifference = (clientTime - serverTime);
            DataStorage.clientServerDiffMinutes = (int)timeDifference.TotalMinutes;
            // The key and the offset are both in place before LoadInitialData starts the keyed
            // loaders.
            CreateRandomKeyBasedOnTime();
            LoadInitialData();
        }
        else
        {
            StartCoroutine(CreateRandomKey());
        }
    }

    /// <summary>
    /// Sends up to 20 inventory slots, one sendData_n field each; items past the 20th are not sent.
    /// </summary>
    private IEnumerator UpdateUserInventory()
    {
        updateUserInventory = false;
        string[] inventoryData = new string[20];
        for (int k = 0; k < 20; k++)
        {
            // A filled slot starts with two digits, the lengths of its ItemID and Amount; an empty
            // slot starts with two random digits from 4 to 9 instead.
            if (k < DataStorage.Inventory.Count)
            {
                inventoryData[k] = DataStorage.Inventory[k].ItemID.ToString().Length.ToString() + DataStorage.Inventory[k].Amount.ToString().Length.ToString();
            }
            else
            {
                // inventoryData[k] starts as null, and C# string concatenation treats null as
                // empty, so += builds the string from nothing.
                inventoryData[k] += "456789"[Random.Range(0, 6)];
                inventoryData[k] += "456789"[Random.Range(0, 6)];
            }
        }
        // Each pass i runs once over all 20 slots. Passes 0 to 2 add a glyph each, pass 3 adds the
        // ItemID and pass 4 the Amount, or a glyph for an empty slot. Example: item 7 with amount
        // 15 becomes "12", three glyphs, "7", "15".
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 20; j++)
            {
                if (i < 3)
                {
                    inventoryData[j] += glyphs[Random.Range(0, glyphs.Length)];
                }
                if (j < DataStorage.Inventory.Count)
                {
                    if (i == 3)
                    {
                        inventoryData[j] = inventoryData[j] + DataStorage.Inventory[j].ItemID.ToString();
                    }
                    else
                    {
                        if (i == 4)
                        {
                            inventoryData[j] = inventoryData[j] + DataStorage.Inventory[j].Amount.ToString();
                        }
                    }
                }
                else
                {
                    if (i == 3)
                    {
                        inventoryData[j] += glyphs[Random.Range(0, glyphs.Length)];
                    }
                    else
                    {
                        if (i == 4)
                        {
                            inventoryData[j] += glyphs[Random.Range(0, glyphs.Length)];
                        }
                    }
                }
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        for (int n = 0; n < 20; n++)
        {
            wwwform.AddField("sendData_" + n, inventoryData[n]);
        }
        WWW www = new WWW(DataStorage.server + "/UpdateUserInventory.php", wwwform);
        // Finishes once the request is done; the answer is not parsed.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Sends three framed fields: hunger with energy, mood with profile points, and seconds online.
    /// </summary>
    private IEnumerator UpdateDragonVariables()
    {
        updateDragonVariables = false;
        string[] dragonData = new string[3];
        // Each header holds the character lengths of its values, in order. Example: hunger 7.5 and
        // energy 100 give the header "33", and slot 4 then holds "7.5100"; the lengths are what
        // let the two values be told apart.
        dragonData[0] = DataStorage.dragonHunger.ToString().Length.ToString() + DataStorage.dragonEnergy.ToString().Length.ToString();
        dragonData[1] = DataStorage.dragonMood.ToString().Length.ToString() + DataStorage.userProfilePoints.ToString().Length.ToString();
        dragonData[2] = DataStorage.secondsOnline.ToString().Length.ToString();
        Debug.Log("MOOD " + DataStorage.dragonMood);
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                dragonData[0] = dragonData[0] + DataStorage.dragonHunger.ToString() + DataStorage.dragonEnergy.ToString();
                dragonData[1] = dragonData[1] + DataStorage.dragonMood.ToString() + DataStorage.userProfilePoints.ToString();
                dragonData[2] = dragonData[2] + DataStorage.secondsOnline.ToString();
            }
            else
            {
                dragonData[0] = dragonData[0] + glyphs[Random.Range(0, glyphs.Length)];
                dragonData[1] = dragonData[1] + glyphs[Random.Range(0, glyphs.Length)];
                dragonData[2] = dragonData[2] + glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData_0", dragonData[0]);
        wwwform.AddField("sendData_1", dragonData[1]);
        wwwform.AddField("sendData_2", dragonData[2]);
        WWW updateDragonRequest = new WWW(DataStorage.server + "/UpdateDragonVariables.php", wwwform);
        while (!updateDragonRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string responseText = updateDragonRequest.text.Trim();
        Debug.Log(responseText + " Updating Hunger & energy");
        // Any answer without "success" restarts this coroutine immediately, reading the current
        // values again, as many times as it fails.
        if (!responseText.Contains("success"))
        {
            StartCoroutine(UpdateDragonVariables());
        }
    }

    /// <summary>
    /// Sends the played and won counts of minigames (profileAmountIDToIncrement 0) or of duels (1);
    /// only these two ids fill the frames.
    /// </summary>
    private IEnumerator IncrementUserProfileAmount()
    {
        incrementUserProfileAmount = false;
        CreateRandomKeyBasedOnTime();
        string[] cachedSendData = new string[2];
        if (DatabaseManager.profileAmountIDToIncrement == 0)
        {
            // Field 0 frames the played count followed by the one-digit id, with both lengths in
            // its header; field 1 frames the won count. Example: 12 minigames played with id 0
            // give the header "21" and "120" in slot 4.
            cachedSendData[0] = DataStorage.minigamesPlayedAmount.ToString().Length.ToString() + DatabaseManager.profileAmountIDToIncrement.ToString().Length.ToString();
            cachedSendData[1] = DataStorage.minigamesWonAmount.ToString().Length.ToString();
            for (int i = 0; i < 9; i++)
            {
                if (i == 4)
                {
                    cachedSendData[0] = cachedSendData[0] + DataStorage.minigamesPlayedAmount.ToString() + DatabaseManager.profileAmountIDToIncrement.ToString();
                    cachedSendData[1] += DataStorage.minigamesWonAmount.ToString();
                }
                else
                {
                    cachedSendData[0] += glyphs[Random.Range(0, glyphs.Length)];
                    cachedSendData[1] += glyphs[Random.Range(0, glyphs.Length)];
                }
            }
        }
        else
        {
            if (DatabaseManager.profileAmountIDToIncrement == 1)
            {
                cachedSendData[0] = DataStorage.duelsPlayedAmount.ToString().Length.ToString() + DatabaseManager.profileAmountIDToIncrement.ToString().Length.ToString();
                cachedSendData[1] = DataStorage.duelsWonAmount.ToString().Length.ToString();
                for (int j = 0; j < 9; j++)
                {
                    if (j == 4)
                    {
                        cachedSendData[0] = cachedSendData[0] + DataStorage.duelsPlayedAmount.ToString() + DatabaseManager.profileAmountIDToIncrement.ToString();
                        cachedSendData[1] += DataStorage.duelsWonAmount.ToString();
                    }
                    else
                    {
                        cachedSendData[0] += glyphs[Random.Range(0, glyphs.Length)];
                        cachedSendData[1] += glyphs[Random.Range(0, glyphs.Length)];
                    }
                }
            }
        }
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData_0", cachedSendData[0]);
        wwwform.AddField("sendData_1", cachedSendData[1]);
        Debug.Log("SEND DATA " + cachedSendData[0] + " " + cachedSendData[1]);
        WWW www = new WWW(DataStorage.server + "/IncrementUserProfileAmount.php", wwwform);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // Transport errors are only logged, and the answer text is read but not used.
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        string responseText = www.text.Trim();
    }

    /// <summary>
    /// Puts the DataStorage.offerOnMarket values on the market. When the server accepts the offer,
    /// the local inventory or crystal list is replaced with the one it returns.
    /// </summary>
    private IEnumerator CreateMarketOffer()
    {
        createMarketOffer = false;
        // Both static flags are reset first, so a caller waiting on createMarketOfferResponse sees
        // this offer's result and not a previous one.
        DatabaseManager.createMarketOfferResponse = false;
        DatabaseManager.createMarketOfferSuccess = false;

        string[] offerData = new string[3];
        Debug.Log("SENDING " + DataStorage.offerOnMarketItemID);
        // Field 1 frames the item id and amount with both lengths in its header, field 2 frames
        // the price per unit, and field 3 plainly says item (1) or crystal (0).
        offerData[0] = DataStorage.offerOnMarketItemID.ToString().Length.ToString() + DataStorage.offerOnMarketItemAmount.ToString().Length.ToString();
        offerData[1] = DataStorage.offerOnMarketItemPricePerUnit.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                offerData[0] = offerData[0] + DataStorage.offerOnMarketItemID.ToString() + DataStorage.offerOnMarketItemAmount.ToString();
                offerData[1] = offerData[1] + DataStorage.offerOnMarketItemPricePerUnit.ToString();
            }
            else
            {
                offerData[0] = offerData[0] + glyphs[Random.Range(0, glyphs.Length)];
                offerData[1] = offerData[1] + glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        if (DataStorage.offerOnMarketIsItem)
        {
            offerData[2] = "1";
        }
        else
        {
            offerData[2] = "0";
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData1", offerData[0]);
        wwwform.AddField("sendData2", offerData[1]);
        wwwform.AddField("sendData3", offerData[2]);
        WWW createMarketRequest = new WWW(DataStorage.server + "/CreateItemMarketOffer.php", wwwform);
        while (!createMarketRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string responseText = createMarketRequest.text.Trim();
        Debug.Log("MARKET RESPONSE " + responseText);
        // An answer that is non-empty and contains no "error" is the player's updated holdings.
        if (responseText != string.Empty && !responseText.Contains("error"))
        {
            if (DataStorage.offerOnMarketIsItem)
            {
                Debug.Log("UPDATE ITEM INVENTORY");
                this.inventoryItemID.Clear();
                this.inventoryItemAmount.Clear();
                DataStorage.Inventory.Clear();
                string[] userInventorySplit = responseText.Split(',');
                // An item answer is 40 values alternating id and amount for 20 slots. Example:
                // "5,3,-1,0,..." gives item 5 with amount 3 in slot 0 and an empty slot 1.
                for (int k = 0; k < 40; k++)
                {
                    if (k % 2 == 0)
                    {
                        this.inventoryItemID.Add(int.Parse(userInventorySplit[k]));
                    }
                    else
                    {
                        this.inventoryItemAmount.Add(int.Parse(userInventorySplit[k]));
                    }
                }
                for (int m = 0; m < 20; m++)
                {
                    Item item = new Item();
                    // Slots with a negative id or a zero amount are skipped, so
                    // DataStorage.Inventory holds only filled slots and can be shorter than 20.
                    // Name, value, price, description and category are copied from the
                    // InventoryItems table.
                    if (this.inventoryItemID[m] >= 0 && this.inventoryItemAmount[m] != 0)
                    {
                        item.ItemID = this.inventoryItemID[m];
                        item.Name = DataStorage.InventoryItems[this.inventoryItemID[m]].Name;
                        item.Value = DataStorage.InventoryItems[this.inventoryItemID[m]].Value;
                        item.CostToBuy = DataStorage.InventoryItems[this.inventoryItemID[m]].CostToBuy;
                        item.Description = DataStorage.InventoryItems[this.inventoryItemID[m]].Description;
                        item.Category = DataStorage.InventoryItems[this.inventoryItemID[m]].Category;
                        item.Amount = this.inventoryItemAmount[m];
                        DataStorage.Inventory.Add(item);
                    }
                }
            }
            else
            {
                Debug.Log("UPDATE CRYSTAL INVENTORY");
                string[] userInventorySplit2 = responseText.Split(',');
                // A crystal answer is the 12 crystal counts in index order.
                for (int i = 0; i < 12; i++)
                {
                    DataStorage.crystalAmount[i] = int.Parse(userInventorySplit2[i]);
                }
            }
            DatabaseManager.createMarketOfferResponse = true;
            DatabaseManager.createMarketOfferSuccess = true;

        }
        else
        {
            // Both branches raise the response flag, so a waiting caller stops waiting whatever
            // the outcome, and it reads the success flag to tell which.
            DatabaseManager.createMarketOfferResponse = true;
            DatabaseManager.createMarketOfferSuccess = false;
        }
    }

    private IEnumerator CreateNewTree()
    {
        createNewTree = false;
        // The header holds the lengths of the tree id and the place index. Example: tree 3 at
        // place 11 gives "12", and slot 4 holds "311".
        string newTreeInfo = DataStorage.treePlantedID.ToString().Length.ToString() + DataStorage.treePlantedPlaceIndex.ToString().Length.ToString();
        for (int d = 0; d < 9; d++)
        {
            if (d == 4)
            {
                newTreeInfo += DataStorage.treePlantedID.ToString() + DataStorage.treePlantedPlaceIndex.ToString();
            }
            else
            {
                newTreeInfo += glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData", newTreeInfo);
        WWW createNewTreeRequest = new WWW(DataStorage.server + "/CreateNewTree.php", wwwform);
        while (!createNewTreeRequest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = createNewTreeRequest.text.Trim();
        // The answer is only logged.
        Debug.Log("CREATE TREE RESPONSE " + text);
    }

    private IEnumerator DeleteOfferFromMarket()
    {
        deleteOfferFromMarket = false;
        // Uses the same flag handshake as CreateMarketOffer: both flags are reset here and set
        // again once the answer is in.
        DatabaseManager.deleteOfferFromMarketResponse = false;
        DatabaseManager.deleteOfferFromMarketSuccess = false;
        // Frames the id of the player's own offer to withdraw.
        string marketOfferAmount = DataStorage.ownMarketOfferID.ToString().Length.ToString();
        for (int c = 0; c < 9; c++)
        {
            if (c == 4)
            {
                marketOfferAmount += DataStorage.ownMarketOfferID.ToString();
            }
            else
            {
                marketOfferAmount += glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData", marketOfferAmount);
        WWW www = new WWW(DataStorage.server + "/DeleteOfferFromMarket.php", wwwform);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        string text = www.text.Trim();
        Debug.Log(text);
        if (text != string.Empty && !text.Contains("error"))
        {
            string[] userInventorySplit = text.Split(',');
            // offerOnMarketIsItem chooses between the 40-value item format and the 12-value
            // crystal format, the same formats CreateMarketOffer reads.
            if (DataStorage.offerOnMarketIsItem)
            {
                Debug.Log("UPDATE ITEM INVENTORY");
                inventoryItemID.Clear();
                inventoryItemAmount.Clear();
                DataStorage.Inventory.Clear();

                for (int i = 0; i < 40; i++)
                {
                    if (i % 2 == 0)
                    {
                        inventoryItemID.Add(int.Parse(userInventorySplit[i]));
                    }
                    else
                    {
                        inventoryItemAmount.Add(int.Parse(userInventorySplit[i]));
                    }
                }
                for (int j = 0; j < 20; j++)
                {
                    Item item = new Item();
                    // Uses the same filter as on creation: negative ids and zero amounts are left
                    // out.
                    if (inventoryItemID[j] >= 0 && inventoryItemAmount[j] != 0)
                    {
                        item.ItemID = inventoryItemID[j];
                        item.Name = DataStorage.InventoryItems[inventoryItemID[j]].Name;
                        item.Value = DataStorage.InventoryItems[inventoryItemID[j]].Value;
                        item.CostToBuy = DataStorage.InventoryItems[inventoryItemID[j]].CostToBuy;
                        item.Description = DataStorage.InventoryItems[inventoryItemID[j]].Description;
                        item.Category = DataStorage.InventoryItems[inventoryItemID[j]].Category;

                        item.Amount = inventoryItemAmount[j];
                        DataStorage.Inventory.Add(item);
                    }
                }
            }
            else
            {
                Debug.Log("UPDATE CRYSTAL INVENTORY");
                for (int k = 0; k < 12; k++)
                {
                    DataStorage.crystalAmount[k] = int.Parse(userInventorySplit[k]);
                }
            }
            DatabaseManager.deleteOfferFromMarketResponse = true;
            DatabaseManager.deleteOfferFromMarketSuccess = true;
        }
        else
        {
            DatabaseManager.deleteOfferFromMarketResponse = true;
            DatabaseManager.deleteOfferFromMarketSuccess = false;
        }
    }

    private IEnumerator DeleteTreeInfo()
    {
        deleteTreeInfo = false;

        // Frames deleteTreeID alone; only transport errors are noticed, and they are only logged.
        string deleteTreeData = DatabaseManager.deleteTreeID.ToString().Length.ToString();
        for (int c = 0; c < 9; c++)
        {
            if (c == 4)
            {
                deleteTreeData += DatabaseManager.deleteTreeID.ToString();
            }
            else
            {
                deleteTreeData += glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        wwwform.AddField("sendData", deleteTreeData);
        WWW www = new WWW(DataStorage.server + "/DeleteTreeInfo.php", wwwform);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
    }

    private IEnumerator ReloadCrystalsData()
    {
        // The status is cleared first, so FinishInitialData, which waits on it, cannot pass on a
        // value from an earlier load.
        reloadCrystalsData = false;
        reloadCystalDataStatus = false;
        CreateRandomKeyBasedOnTime();
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadCrystalData.php", wwwform);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text != string.Empty && text != "error")
        {
            string[] array = text.Split(',');
            // Writes by index into the 12 crystal slots, which needs crystalAmount to be at least
            // 12 long, as LoadInitialData ensures.
            for (int i = 0; i < 12; i++)
            {
                DataStorage.crystalAmount[i] = int.Parse(array[i]);
            }

            DatabaseManager.reloadCystalDataStatus = true;
        }
        else
        {
            // An empty or "error" answer restarts the load at once, with no delay, until one
            // succeeds.
            StartCoroutine(ReloadCrystalsData());
        }
    }
}
