/*
 * Sends the player's dragon stats, store purchases, emerald purchases and duel lookups to PHP
 * scripts on DataStorage.server, then folds each reply back into DataStorage and into this class's
 * flags. Each request coroutine first clears the flag that names it, then builds its form and
 * calls CreateRandomKeyBasedOnTime. It then adds a randomKey field made of codedHour, codedMinute
 * and DataStorage.randomKey. Values sent as sendData_n are packed the same way in every method:
 * the character lengths of two values, four random glyphs, the digits of both values, then four
 * more glyphs. The coroutine waits frame by frame for the WWW request and sets response, success
 * or reload flags that other code reads to learn the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class DatabaseManager : MonoBehaviour {
 

    /// <summary>
    /// Saves the four skill levels and exps, total exp, health, stamina, the skill level-up
    /// amounts, dragon level and minigame stage as eight packed pairs in sendData_0 to sendData_7.
    /// Any reply other than the exact text success restarts the whole coroutine, which rebuilds
    /// every string with new glyphs and a new key. No delay or attempt count sits between tries.
    /// </summary>
    IEnumerator SaveDragonStatsProgress() {
        // SaveDragonStatsProgress //
        saveDragonStatsProgress = false;

        // Total exp is recomputed from the four skill exps before packing, so the saved total
        // always equals their sum at send time.
        DataStorage.totalExp = DataStorage.flyExp + DataStorage.powerExp + DataStorage.runExp + DataStorage.swimExp;

        string[] s = new string[8];

        // Each string starts with two length digits, one per value; they are what mark where the
        // first value's digits end and the second's begin once both are joined.
        s[0] = DataStorage.skillsLevelUpAmount.ToString().Length.ToString() + DataStorage.totalExp.ToString().Length;
        s[1] = DataStorage.flyLevel.ToString().Length.ToString() + DataStorage.flyExp.ToString().Length;
        s[2] = DataStorage.powerLevel.ToString().Length.ToString() + DataStorage.powerExp.ToString().Length;
        s[3] = DataStorage.runLevel.ToString().Length.ToString() + DataStorage.runExp.ToString().Length;
        s[4] = DataStorage.swimLevel.ToString().Length.ToString() + DataStorage.swimExp.ToString().Length;
        s[5] = DataStorage.dragonHealth.ToString().Length.ToString() + DataStorage.dragonStamina.ToString().Length;
        s[6] = DataStorage.forceSkillsLevelUpAmount.ToString().Length.ToString() + DataStorage.speedSkillsLevelUpAmount.ToString().Length;
        s[7] = DataStorage.dragonLevel.ToString().Length.ToString() + DataStorage.miniGameStage.ToString().Length;

        // Nine passes: passes 0-3 and 5-8 add one random glyph to every string, and pass 4 adds
        // the real digits. With flyLevel 3 and flyExp 120, s[1] ends as 13, four glyphs, 3120 and
        // four glyphs, 14 characters in all.
        for (int i = 0; i < 9; i++) {

            if (i == 4) {
                s[0] = s[0] + DataStorage.skillsLevelUpAmount.ToString() + DataStorage.totalExp.ToString();
                s[1] = s[1] + DataStorage.flyLevel.ToString() + DataStorage.flyExp.ToString();
                s[2] = s[2] + DataStorage.powerLevel.ToString() + DataStorage.powerExp.ToString();
                s[3] = s[3] + DataStorage.runLevel.ToString() + DataStorage.runExp.ToString();
                s[4] = s[4] + DataStorage.swimLevel.ToString() + DataStorage.swimExp.ToString();
                s[5] = s[5] + DataStorage.dragonHealth.ToString() + DataStorage.dragonStamina.ToString();
                s[6] = s[6] + DataStorage.forceSkillsLevelUpAmount.ToString() + DataStorage.speedSkillsLevelUpAmount.ToString();
                s[7] = s[7] + DataStorage.dragonLevel.ToString() + DataStorage.miniGameStage.ToString();
            }
            else {
                for (int a = 0; a < 8; a++) { s[a] += glyphs[Random.Range(0, glyphs.Length)]; }
            }
        }

        // Runs just before codedHour and codedMinute are read into randomKey, so every request
        // gets a fresh call.
        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        for (int i = 0; i < 8; i++) { form.AddField("sendData_" + i, s[i]); }

        WWW web = new WWW(DataStorage.server + "/SaveDragonStatsProgress.php", form);
        // The request is checked once per frame; the coroutine does not go on until isDone is
        // true, whether the request worked or not.
        while (!web.isDone) {
            yield return new WaitForEndOfFrame();
        }

        string res = web.text.Trim();

        Debug.Log("SAVING VITALS " + res);

        // Only an exact trimmed success counts, so an empty reply or a failed connection also
        // leads to the restart.
        if (res != "success") {
            StartCoroutine(SaveDragonStatsProgress());
        }

    }

    /// <summary>
    /// Buys DataStorage.itemSelectedOnShopAmount of item itemSelectedOnShopID for
    /// purchaseOnShopTotal, in coins or emeralds as DataStorage.coinsCurrency says. The server's
    /// reply replaces the whole local inventory. The local balance, the spend totals and daily task
    /// 11 are updated here, without asking the server for them.
    /// </summary>
    IEnumerator ItemPurchaseOnStoreRequest() {
        // ItemPurchaseOnStoreRequest //
        itemPurchaseOnStoreRequest = false;
        // Both outcome flags are cleared before the request, so a reader waiting on
        // itemPurchaseOnStoreResponse cannot see a result left by an earlier purchase.
        itemPurchaseOnStoreSuccess = false;
        itemPurchaseOnStoreResponse = false;

        string[] s = new string[2];

        // The currency travels as one digit, 0 for coins and 1 for emeralds, so its length prefix
        // is always 1.
        int currencyToInt = 0;
        if (DataStorage.coinsCurrency) { currencyToInt = 0; }
        else { currencyToInt = 1; }

        // The next two strings are lenghts //
        s[0] = DataStorage.itemSelectedOnShopID.ToString().Length.ToString() + DataStorage.itemSelectedOnShopAmount.ToString().Length.ToString();
        s[1] = DataStorage.purchaseOnShopTotal.ToString().Length.ToString() + currencyToInt.ToString().Length;
        

        for (int i = 0; i < 9; i++) {
            // If its the unique character just add the actual data to it //
            if (i == 4) {
                s[0] = s[0] + DataStorage.itemSelectedOnShopID.ToString() + DataStorage.itemSelectedOnShopAmount.ToString();
                s[1] = s[1] + DataStorage.purchaseOnShopTotal.ToString() + currencyToInt.ToString();
            }
            else {
                // ... otherwise add a random character for obfuscation //
                s[0] += glyphs[Random.Range(0, glyphs.Length)];
                s[1] += glyphs[Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", s[0]);
        form.AddField("sendData_1", s[1]);

        WWW web = new WWW(DataStorage.server + "/ItemPurchaseOnStoreRequest.php", form);
        while (!web.isDone) { yield return new WaitForEndOfFrame(); }

        // A transport error is only logged; the reply text is still checked below, and an empty
        // one falls into the failure branch.
        if (web.error != null) {
            Debug.LogError(web.error);
        }

        string res = web.text.Trim();
        Debug.Log("RESQUESt " + res);

        // A reply that contains error, or is empty, counts as a failure. Any other reply must hold
        // at least 40 comma-separated integers for the parsing below.
        if (!res.Contains("error") && res != string.Empty) {
            // The three lists are cleared before parsing, so the inventory is replaced outright
            // and not merged.
            inventoryItemID.Clear();
            inventoryItemAmount.Clear();
            DataStorage.Inventory.Clear();
            string[] inventoryArray = res.Split(","[0]);
            // The first 40 fields alternate ID and amount: even positions go to inventoryItemID
            // and odd ones to inventoryItemAmount, giving 20 slots. A reply starting 7,2,-1,0
            // gives slot 0 item 7 with amount 2, and slot 1 ID -1 with amount 0. Fields after the
            // 40th are ignored.
            for (int i = 0; i < 40; i++) {
                if (i % 2 == 0) {
                    inventoryItemID.Add(int.Parse(inventoryArray[i]));
                }
                else {
                    inventoryItemAmount.Add(int.Parse(inventoryArray[i]));
                }
            }

            for (int i = 0; i < 20; i++) {
                Item item = new Item();
                // Slots with a negative ID or a zero amount add nothing, so DataStorage.Inventory
                // can hold fewer than 20 items. A kept ID must be a valid index into
                // DataStorage.InventoryItems, whose name, value, cost, description and category
                // are copied in.
                if (inventoryItemID[i] >= 0 && inventoryItemAmount[i] != 0) {
                    item.ItemID = inventoryItemID[i];
                    item.Name = DataStorage.InventoryItems[inventoryItemID[i]].Name;
                    item.Value = DataStorage.InventoryItems[inventoryItemID[i]].Value;
                    item.CostToBuy = DataStorage.InventoryItems[inventoryItemID[i]].CostToBuy;
                    item.Description = DataStorage.InventoryItems[inventoryItemID[i]].Description;
                    item.Category = DataStorage.InventoryItems[inventoryItemID[i]].Category;
                    item.Amount = (inventoryItemAmount[i]);
                    DataStorage.Inventory.Add(item);

                }
            }

            // The cost comes off the local balance of the chosen currency. Coin purchases add a
            // tenth of the total to userProfilePoints through Mathf.RoundToInt, while emerald
            // purchases add the full total.
            if (DataStorage.coinsCurrency) {
                DataStorage.userCoins -= DataStorage.purchaseOnShopTotal;
                DataStorage.userProfilePoints += Mathf.RoundToInt(DataStorage.purchaseOnShopTotal / 10);
                DataStorage.coinsUsedAmount += DataStorage.purchaseOnShopTotal;
            } else {
                DataStorage.userEmeralds -= DataStorage.purchaseOnShopTotal;
                DataStorage.userProfilePoints += DataStorage.purchaseOnShopTotal;
                DataStorage.emeraldsUsedAmount += DataStorage.purchaseOnShopTotal;
            }
            // Index 11 of dailyTasksProgress grows by the amount spent in either currency;
            // dailyTaskToUpdateID and updateDailyTaskProgress pass that index on to other code.
            DataStorage.dailyTasksProgress[11] += DataStorage.purchaseOnShopTotal;
            dailyTaskToUpdateID = 11;
            updateDailyTaskProgress = true;
            // Response and success are raised together in the same frame, so a reader that sees
            // the response can trust the success flag beside it.
            itemPurchaseOnStoreResponse = true;
            itemPurchaseOnStoreSuccess = true;
        }
        else {
            itemPurchaseOnStoreResponse = true;
            itemPurchaseOnStoreSuccess = false;
        }




    }

    /// <summary>
    /// Buys crystals with coins only. It sends the selected item ID, amount and total, and on
    /// success overwrites all twelve crystal counts with the server's values. It reports through
    /// the same itemPurchaseOnStoreSuccess and itemPurchaseOnStoreResponse flags as the item
    /// purchase.
    /// </summary>
    IEnumerator CrystalPurchaseOnStoreRequest() {
        // CrystalPurchaseOnStoreRequest //
        crystalPurchaseOnStoreRequest = false;
        itemPurchaseOnStoreSuccess = false;
        itemPurchaseOnStoreResponse = false;

        string[] s = new string[2];

        // The next two strings are lenghts //
        s[0] = DataStorage.itemSelectedOnShopID.ToString().Length.ToString() + DataStorage.itemSelectedOnShopAmount.ToString().Length.ToString();
        // s[1] carries one value, so it has a single length digit followed by the total's digits.
        s[1] = DataStorage.purchaseOnShopTotal.ToString().Length.ToString();

        Debug.Log("Sended data for purchaese " + DataStorage.itemSelectedOnShopID + " " + DataStorage.itemSelectedOnShopAmount);
        Debug.Log("Total " + DataStorage.purchaseOnShopTotal + " coins on user " + DataStorage.userCoins);

        for (int i = 0; i < 9; i++) {
            // If its the unique character just add the actual data to it //
            if (i == 4) {
                s[0] = s[0] + DataStorage.itemSelectedOnShopID.ToString() + DataStorage.itemSelectedOnShopAmount.ToString();
                s[1] = s[1] + DataStorage.purchaseOnShopTotal.ToString();
            }
            else {
                // ... otherwise add a random character for obfuscation //
                s[0] += glyphs[Random.Range(0, glyphs.Length)];
                s[1] += glyphs[Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", s[0]);
        form.AddField("sendData_1", s[1]);

        WWW web = new WWW(DataStorage.server + "/CrystalPurchaseOnStoreRequest.php", form);
        while (!web.isDone) { yield return new WaitForEndOfFrame(); }

        if (web.error != null) {
            Debug.LogError(web.error);
        }

        string res = web.text.Trim();
        Debug.Log("res on purchase " + res);

        if (res != string.Empty && !res.Contains("error")) {
            // The reply must hold at least twelve comma-separated integers, and field i becomes
            // DataStorage.crystalAmount[i]; a reply of 0,5,0,... sets the second count to 5.
            string[] resCrystalAmount = res.Split(","[0]);
            // Set all crystal amounts on database amount //
            for (int i = 0; i < 12; i++) { DataStorage.crystalAmount[i] = int.Parse(resCrystalAmount[i]); }

            // Coins are deducted locally whatever DataStorage.coinsCurrency says.
            DataStorage.userCoins -= DataStorage.purchaseOnShopTotal;
            DataStorage.coinsUsedAmount += DataStorage.purchaseOnShopTotal;
                
            DataStorage.dailyTasksProgress[11] += DataStorage.purchaseOnShopTotal;
            dailyTaskToUpdateID = 11;
            updateDailyTaskProgress = true;
            itemPurchaseOnStoreSuccess = true;
            itemPurchaseOnStoreResponse = true;
        }
        else {
            itemPurchaseOnStoreSuccess = false;
            itemPurchaseOnStoreResponse = true;
        }
    }

    /// <summary>
    /// Fetches the other dragons that share the player's minigame stage and appends each one to the
    /// parallel dragonsSimilarStage lists in DataStorage, one entry per list per dragon. Only the
    /// key is sent; the stage itself is not part of this form.
    /// </summary>
    IEnumerator LoadAllDragonsWithSameStageMinigame() {
        // LoadAllDragonsWithSameStageMinigame //
        loadAllDragonsInfo = false;

        // Runs before the request goes out, ahead of every append below.
        ClearAllMinigameOpponentsLists();

        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);

        WWW web = new WWW(DataStorage.server + "/LoadAllDragonsWithSameStageMinigame.php", form);
        while (!web.isDone) { yield return new WaitForEndOfFrame(); }

        string res = web.text.Trim();
        Debug.Log("FOR MINIGAME STAGE " + DataStorage.miniGameStage);
        Debug.LogError("Data for minigames loaded from database " + res);

        if (res != string.Empty && !res.Contains("error")) {
            // Dragons are separated by apostrophes and their fields by commas. The piece after the
            // last apostrophe is skipped, so a reply that ends in an apostrophe yields no blank
            // record.
            string[] dragonArray = res.Split("'"[0]);
            for (int i = 0; i < dragonArray.Length - 1; i++) {
                string[] infoArray = dragonArray[i].Split(","[0]);

                // A record with an empty name field is skipped whole. A kept record needs all 14
                // fields: ID, name, level, run level, stamina, total exp, fly level, swim level,
                // dragon type, four material colour strings and the eyes material index, with the
                // numeric ones parsed as int.
                if (infoArray[1].Length > 0) {
                    DataStorage.dragonsSimilarStageDatabaseID.Add(int.Parse(infoArray[0]));
                    DataStorage.dragonsSimilarStageNames.Add(infoArray[1]);
                    DataStorage.dragonsSimilarStageLevel.Add(int.Parse(infoArray[2]));
                    DataStorage.dragonsSimilarStageRunLevel.Add(int.Parse(infoArray[3]));
                    DataStorage.dragonsSimilarStageStamina.Add(int.Parse(infoArray[4]));
                    DataStorage.dragonsSimilarStageTotalExp.Add(int.Parse(infoArray[5]));
                    DataStorage.dragonsSimilarStageFlyLevel.Add(int.Parse(infoArray[6]));
                    DataStorage.dragonsSimilarStageSwimLevel.Add(int.Parse(infoArray[7]));
                    DataStorage.dragonsSimilarStageDragonType.Add(int.Parse(infoArray[8]));
                    DataStorage.dragonsSimilarStageFirstMatColor.Add(infoArray[9]);
                    DataStorage.dragonsSimilarStageSecondMatColor.Add(infoArray[10]);
                    DataStorage.dragonsSimilarStageThirdMatColor.Add(infoArray[11]);
                    DataStorage.dragonsSimilarStageFourthMatColor.Add(infoArray[12]);
                    DataStorage.dragonsSimilarStageEyesMaterialIndex.Add(int.Parse(infoArray[13]));
                }

            }
            // forceToLoadOpponents is cleared only after a usable reply.
            forceToLoadOpponents = false;
        }
        else {
            Debug.Log("RELOAD ALL");
            // An empty or error reply raises loadAllDragonsInfo again, the same flag cleared at
            // the top of this coroutine.
            loadAllDragonsInfo = true;
        }

        // This check runs after either branch: with fewer than five opponents loaded while
        // isReloadingData is set, MinigameOpponentManager is told to generate temporary fake
        // opponents.
        if (DataStorage.dragonsSimilarStageDatabaseID.Count < 5 && isReloadingData) {
            MinigameOpponentManager.generateTemporalFakeOpponents = true;
        }
    }

    /// <summary>
    /// Loads duel stats for the opponent at index id of DataStorage.dragonsForMinigamesDatabaseID,
    /// a different list from the dragonsSimilarStage ones. An empty reply restarts the coroutine
    /// with the same id, with no attempt count. dragonForDuelsuccessfulyLoaded is only ever set
    /// true here.
    /// </summary>
    IEnumerator LoadOpponentHealthPointsForDuel(int id) {
        // LoadOpponentHealthPointsForDuel //
        DataStorage.opponentDragonForDuelAvailableDuelMoves.Clear();

        // otherPlayerUserID is the digit count of the opponent's database ID followed by the ID
        // itself, with CreateRandomUserIdCode called after each part; ID 4512 starts the string
        // with 4 and later adds 4512.
        otherPlayerUserID = DataStorage.dragonsForMinigamesDatabaseID[id].ToString().Length.ToString();
        CreateRandomUserIdCode();
        otherPlayerUserID += DataStorage.dragonsForMinigamesDatabaseID[id].ToString();
        CreateRandomUserIdCode();

        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("randomID", otherPlayerUserID);

        WWW web = new WWW(DataStorage.server + "/LoadOpponentHealthPointsForDuel.php", form);
        while (!web.isDone) { yield return new WaitForEndOfFrame(); }

        string res = web.text.Trim();
        Debug.Log("HP Loaded for dragon " + DataStorage.dragonsForMinigamesDatabaseID[id] + " : " + res);

        if (res != string.Empty) {
            //string array = opponent data "HP" + "/fp/pp/rp" + "/moves"
            string[] statsArray = res.Split("/"[0]);
            // The reply needs at least five slash-separated parts. Parts 0, 2 and 3 become health,
            // power and run points, and part 1 is read by no line here. For 120/5/7/9/3,8,11, the
            // opponent gets 120 health, 7 power and 9 run points.
            DataStorage.opponentDragonHealthPoints = int.Parse(statsArray[0]);
            DataStorage.opponentDragonPowerPoints = int.Parse(statsArray[2]);
            DataStorage.opponentDragonRunPoints = int.Parse(statsArray[3]);
            string[] op_movesArray = statsArray[4].Split(","[0]);
            // Moves are comma-separated and the last piece is dropped, so 3,8,11 followed by a
            // comma gives moves 3, 8 and 11.
            for (int i = 0; i < op_movesArray.Length - 1; i++) { DataStorage.opponentDragonForDuelAvailableDuelMoves.Add(int.Parse(op_movesArray[i])); }
            dragonForDuelsuccessfulyLoaded = true;
        } else {
            Debug.Log("RELOAD ID " + id + " DATA FROM DRAGONS");
            StartCoroutine(LoadOpponentHealthPointsForDuel(id));
        }
    }

    /// <summary>
    /// Reports an emerald spend to the server. The transaction ID and spend amount come from the
    /// static fields purchaseWithEmeraldsIdTransaction and purchaseWithEmeraldsSpendAmount, and
    /// s[1] carries dragonMaxHungerPoints. Only the exact reply success counts.
    /// </summary>
    IEnumerator PurchaseWithEmeralds() {
        // PurchaseWithEmeralds //
        purchaseWithEmeraldsResponse = false;
        // purchaseWithEmeraldsSuccess is not cleared here and keeps its last value until the reply
        // arrives, so it means something only once purchaseWithEmeraldsResponse is true.
        purchaseWithEmeralds = false;

        string[] s = new string[2];


        // The next two strings are lenghts //
        s[0] = DatabaseManager.purchaseWithEmeraldsIdTransaction.ToString().Length.ToString() + DatabaseManager.purchaseWithEmeraldsSpendAmount.ToString().Length.ToString();
        s[1] = DataStorage.dragonMaxHungerPoints.ToString().Length.ToString();

        for (int i = 0; i < 9; i++) {
            // If its the unique character just add the actual data to it //
            if (i == 4) {
                s[0] = s[0] + DatabaseManager.purchaseWithEmeraldsIdTransaction.ToString() + DatabaseManager.purchaseWithEmeraldsSpendAmount.ToString();
                s[1] = s[1] + DataStorage.dragonMaxHungerPoints.ToString();
            }
            else {
                // ... otherwise add a random character for obfuscation //
                s[0] += glyphs[Random.Range(0, glyphs.Length)];
                s[1] += glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        

        CreateRandomKeyBasedOnTime();

        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", s[0]);
        form.AddField("sendData_1", s[1]);

        WWW web = new WWW(DataStorage.server + "/PurchaseWithEmeralds.php", form);
        while (!web.isDone) { yield return new WaitForEndOfFrame(); }

        if (web.error != null) {
            Debug.LogError(web.error);
        }

        string res = web.text.Trim();
        if (res == "success") {
            purchaseWithEmeraldsResponse = true;
            purchaseWithEmeraldsSuccess = true;
            // Only the spent-emeralds total changes locally; this method never touches
            // userEmeralds.
            DataStorage.emeraldsUsedAmount += purchaseWithEmeraldsSpendAmount;
        }
        else {
            purchaseWithEmeraldsResponse = true;
            purchaseWithEmeraldsSuccess = false;
        }
    }

}
