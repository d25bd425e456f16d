/*
 * Three coroutines each post a form to a server script and turn its reply into shared game data.
 * Each first resets its result flags or lists, then calls CreateRandomKeyBasedOnTime so that
 * codedHour and codedMinute are set before they go into the randomKey field, then polls the
 * request once per frame until it finishes. The purchase coroutine rebuilds either the item
 * inventory or the crystal counts from a comma-separated reply, and reports through
 * purchaseOnGlobalMarketResponse and purchaseOnGlobalMarketSuccess. Both leaderboard coroutines
 * clear the same four DataStorage leaderboard lists, fill them from slash-separated rows, and
 * report through leaderboardInfoStatus: 0 while loading, 1 on success, -1 on failure.
 */
using UnityEngine;
using System.Collections;

public partial class DatabaseManager : MonoBehaviour
{
    IEnumerator PurchaseOnGlobalMarketTask()
    {
        // The flags are cleared up front so that a caller polling purchaseOnGlobalMarketResponse
        // does not read the outcome of an earlier purchase.
        purchaseOnGlobalMarketRequest = false;
        purchaseOnGlobalMarketResponse = false;
        purchaseOnGlobalMarketSuccess = false;

        string[] formString = new string[1] { "" };
        // The payload starts with the text lengths of the amount and then of the id, so amount 15
        // and id 203 give "23".
        formString[0] = DataStorage.itemSelectedOnMarketAmount.ToString().Length.ToString() + DataStorage.idOfMarketPurchase.ToString().Length.ToString();

        Debug.Log("Purchasing " + DataStorage.idOfMarketPurchase + " " + DataStorage.itemSelectedOnMarketAmount);

        // Each of the nine passes appends one random glyph, except pass 4, which appends the
        // amount and then the id. With amount 15 and id 203 the payload is "23", four glyphs,
        // "15203", then four glyphs.
        for(int i = 0; i < 9; i++)
        {
            if(i==4)
            {
                formString[0] = formString[0] + DataStorage.itemSelectedOnMarketAmount.ToString() + DataStorage.idOfMarketPurchase.ToString();
            }
            else { formString[0] = formString[0] + glyphs[Random.Range(0, glyphs.Length)]; }
            
        }
        // This must run before the form is built, because it sets codedHour and codedMinute, which
        // the randomKey field reads.
        CreateRandomKeyBasedOnTime();

        WWWForm purchaseOnGlobalMarketForm = new WWWForm();
        purchaseOnGlobalMarketForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        purchaseOnGlobalMarketForm.AddField("sendData_0", formString[0]);
        // sendData_1 is "1" for an item offer and "0" otherwise, and the same flag later decides
        // how the reply is parsed.
        if(DataStorage.offerOnMarketIsItem)
        {
            purchaseOnGlobalMarketForm.AddField("sendData_1", "1");
        }
        else { purchaseOnGlobalMarketForm.AddField("sendData_1", "0"); }
        
        WWW serverResponse = new WWW(DataStorage.server + "/PurchaseOnGlobalMarket.php", purchaseOnGlobalMarketForm);

        while (!serverResponse.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // An error is only logged; processing then continues with whatever text came back.
        if (serverResponse.error != null)
        {
            Debug.LogError(serverResponse.error);
        }

        string responseFromServer = serverResponse.text.Trim();

        Debug.Log("RESPONSE "+responseFromServer);
        // An empty response (a transport error) or one containing "error" anywhere counts as failure.
        if(responseFromServer != string.Empty && !responseFromServer.Contains("error"))
        {

            if (DataStorage.offerOnMarketIsItem)
            {
                Debug.Log("UPDATE ITEM INVENTORY");

                inventoryItemID.Clear();
                inventoryItemAmount.Clear();
                DataStorage.Inventory.Clear();

                // Each successful item purchase adds 5 profile points.
                DataStorage.userProfilePoints += 5;

                // The reply must supply 40 comma-separated integers, an id and an amount for each
                // of 20 slots. int.Parse throws on a non-integer field, and indexing throws if
                // fewer than 40 fields arrive.
                string[] strInventoryItem = responseFromServer.Split(","[0]);
                for (int i = 0; i < 40; i++)
                {
                    // Even indexes hold ids and odd ones hold amounts, so slot i uses fields 2i
                    // and 2i+1. For example, "7,3,…" gives slot 0 an id of 7 and an amount of 3.
                    if (i % 2 == 0)
                    {
                        inventoryItemID.Add(int.Parse(strInventoryItem[i]));
                    }
                    else
                    {
                        inventoryItemAmount.Add(int.Parse(strInventoryItem[i]));
                    }
                }
                for (int i = 0; i < 20; i++)
                {
                    Item tempItem = new Item();

                    // A slot with a negative id or a zero amount is skipped, so Inventory can end
                    // up shorter than 20. The other fields are copied from the InventoryItems
                    // entry at that id.
                    if (inventoryItemID[i] >= 0 && inventoryItemAmount[i] != 0)
                    {
                        tempItem.ItemID = inventoryItemID[i];
                        tempItem.Name = DataStorage.InventoryItems[inventoryItemID[i]].Name;
                        tempItem.Value = DataStorage.InventoryItems[inventoryItemID[i]].Value;
                        tempItem.CostToBuy = DataStorage.InventoryItems[inventoryItemID[i]].CostToBuy;
                        tempItem.Description = DataStorage.InventoryItems[inventoryItemID[i]].Description;
                        tempItem.Category = DataStorage.InventoryItems[inventoryItemID[i]].Category;
                        tempItem.Amount = inventoryItemAmount[i];
                        DataStorage.Inventory.Add(tempItem);
                    }
                }
            }
            else
            {
                Debug.Log("UPDATE CRYSTAL INVENTORY");

                string[] strCrystalItem = responseFromServer.Split(","[0]);
                // The first 12 fields overwrite crystalAmount entries 0 to 11 in order.
                for (int i = 0; i < 12; i++)
                {
                    DataStorage.crystalAmount[i] = int.Parse(strCrystalItem[i]);
                }
            }

            // These flags are set only after the data is rebuilt, so a caller that sees success
            // can read the new values.
            purchaseOnGlobalMarketResponse = true;
            purchaseOnGlobalMarketSuccess = true;
        }
        else
        {
            purchaseOnGlobalMarketResponse = true;
            purchaseOnGlobalMarketSuccess = false;
        }
    }



    IEnumerator LoadDragonHighscoreTask()
    {
        // The lists are emptied before the request, so a failed load leaves the board empty.
        DataStorage.leaderboardDragonName.Clear();
        DataStorage.leaderboardDragonSkillLevel.Clear();
        DataStorage.leaderboardDragonPointsLevel.Clear();
        DataStorage.leaderboardDragonLevelUsername.Clear();

        leaderboardInfoStatus = 0;
        loadDragonHighscore = false;

        CreateRandomKeyBasedOnTime();

        WWWForm loadDragonScoreForm = new WWWForm();
        loadDragonScoreForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        loadDragonScoreForm.AddField("sendData", DataStorage.leaderboardSearchValue);

        WWW serverResponse = new WWW(DataStorage.server + "/LoadDragonHighscore.php", loadDragonScoreForm);

        while (!serverResponse.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        string responseFromServer = serverResponse.text.Trim();

        string[] rows;
        // Each row ends with "/", so the final split element is the empty text after the last
        // slash, and the loop stops before it. For example, "A,5,9,bob/B,4,7,amy/" splits into
        // three parts and yields two rows.
        rows = responseFromServer.Split("/"[0]);

        // An empty reply (a transport error) or the exact text "error" counts as failure.
        if (responseFromServer != string.Empty && responseFromServer != "error")
        {
            for (int i = 0; i < rows.Length - 1; i++)
            {
                string[] rowFields;
                // Fields are read in this order: name, skill level, points level, username. A row
                // with fewer than four fields throws.
                rowFields = rows[i].Split(","[0]);
                DataStorage.leaderboardDragonName.Add(rowFields[0]);
                DataStorage.leaderboardDragonSkillLevel.Add(rowFields[1]);
                DataStorage.leaderboardDragonPointsLevel.Add(rowFields[2]);
                DataStorage.leaderboardDragonLevelUsername.Add(rowFields[3]);
            }
            leaderboardInfoStatus = 1;
        }
        else
        {
            // On failure, loadDragonHighscore becomes true; on success it stays false, as set at
            // the start.
            leaderboardInfoStatus = -1;
            loadDragonHighscore = true;
        }
    }

    IEnumerator LoadUserHighscoreTask()
    {

        // All four dragon leaderboard lists are cleared, but this task fills only the points and
        // username lists.
        DataStorage.leaderboardDragonName.Clear();
        DataStorage.leaderboardDragonSkillLevel.Clear();
        DataStorage.leaderboardDragonPointsLevel.Clear();
        DataStorage.leaderboardDragonLevelUsername.Clear();

        leaderboardInfoStatus = 0;
        loadUserHighscores = false;

        CreateRandomKeyBasedOnTime();

        WWWForm loadUserScoreForm = new WWWForm();
        loadUserScoreForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        loadUserScoreForm.AddField("sendData", DataStorage.leaderboardSearchValue);

        WWW serverResponse = new WWW(DataStorage.server + "/LoadUserHighscore.php", loadUserScoreForm);

        while (!serverResponse.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        string responseFromServer = serverResponse.text.Trim();

        string[] rows;
        rows = responseFromServer.Split("/"[0]);

        if (responseFromServer != string.Empty && responseFromServer != "error")
        {
            for (int i = 0; i < rows.Length - 1; i++)
            {
                string[] rowFields;
                rowFields = rows[i].Split(","[0]);
                // Each user row has two fields, points and then username.
                DataStorage.leaderboardDragonPointsLevel.Add(rowFields[0]);
                DataStorage.leaderboardDragonLevelUsername.Add(rowFields[1]);
            }
            leaderboardInfoStatus = 1;
        }
        else
        {
            // Failure sets the status to -1 and sets loadUserHighscores to true; success leaves
            // that flag false.
            leaderboardInfoStatus = -1;
            loadUserHighscores = true;
        }

    }

}
