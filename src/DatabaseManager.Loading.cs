/*
 * Loads a signed-in player's state from the game server into DataStorage and sends a few one-off
 * account actions. Each coroutine posts a WWWForm to one PHP endpoint and polls until the request
 * is done. It then parses a comma- or asterisk-separated text answer into DataStorage fields, or
 * reports back through a response flag or status code. Most coroutines clear a boolean flag of the
 * same name on entry, and several set it back to true on failure. CreateRandomKey starts
 * LoadInitialData once the session key is stored, and FinishInitialData holds back the
 * offline-time calculation until all six load slots are true.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public partial class DatabaseManager : MonoBehaviour
{
    // Starts the six initial data sets of a new session (0 dragon, 1 account, 2 inventory,
    // 3 crystals, 4 trees, 5 daily tasks); once all are in, the offline time is applied.
    void LoadInitialData()
    {
        // Clearing all six slots first means FinishInitialData cannot act on a slot left true by
        // an earlier session.
        for (int i = 0; i < 6; i++)
        {
            DataStorage.dataSuccessfullyLoaded[i] = false;
        }
        // A logout clears the crystal list, and the crystal answers are written by index.
        while (DataStorage.crystalAmount.Count < 12)
        {
            // Padding to 12 lets ReloadCrystalsData and the prize and market handlers assign
            // crystalAmount[0] to [11] by index without going out of range; a list that already
            // holds 12 or more is left as it is.
            DataStorage.crystalAmount.Add(0);
        }
        // Both flags are cleared before the loaders start, so FinishInitialData waits for this
        // run's inventory and crystal answers and not for stale ones.
        inventoryReloadedFromDatabase = false;
        reloadCystalDataStatus = false;
        // Watchdog: if not everything has loaded within 20 seconds, DisplayErrorOnLoading runs;
        // FinishInitialData cancels it once all six slots are true.
        Invoke("DisplayErrorOnLoading", 20f);
        // The six loaders run side by side. Their order of completion does not matter, because
        // each writes its own DataStorage fields and its own slot or flag.
        StartCoroutine(LoadDragonData());
        StartCoroutine(LoadAccountData());
        StartCoroutine(ReloadInventory());
        StartCoroutine(ReloadCrystalsData());
        StartCoroutine(LoadTreesData());
        StartCoroutine(LoadDailyTaskInfo());
        // Started last, but it only waits on flags, so it still sees every slot the loaders set
        // later.
        StartCoroutine(FinishInitialData());
    }

    /// <summary>
    /// The inventory and crystal loaders report through their own flags instead of
    /// dataSuccessfullyLoaded, so this coroutine marks slots 2 and 3 for them. It then waits for
    /// every slot before stopping the watchdog and calculating the offline time.
    /// </summary>
    IEnumerator FinishInitialData()
    {
        yield return new WaitUntil(() => inventoryReloadedFromDatabase && reloadCystalDataStatus);
        DataStorage.dataSuccessfullyLoaded[2] = true;
        DataStorage.dataSuccessfullyLoaded[3] = true;
        // TrueForAll checks every entry of the array, so any slot left false, such as one whose
        // loader gave up, keeps this coroutine waiting indefinitely.
        yield return new WaitUntil(() => System.Array.TrueForAll(DataStorage.dataSuccessfullyLoaded, loaded => loaded));
        CancelInvoke("DisplayErrorOnLoading");
        // This is the only place reached after every slot is true, and the watchdog is already
        // cancelled when it runs.
        CalculateOfflineTime();
    }

    /// <summary>
    /// Reads 39 comma-separated fields, d[0] to d[38], in a fixed order into the dragon's
    /// DataStorage fields, and sets slot 0 only after the last one parses.
    /// </summary>
    IEnumerator LoadDragonData()
    {
        // CreateRandomKeyBasedOnTime is called before codedHour and codedMinute go into the form;
        // every keyed request in this class keeps that order.
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadDragonData.php", form);
        // Polling isDone once per frame keeps the main thread running while the request is in
        // flight.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        // Trim lets an answer with surrounding whitespace or a trailing newline still match the
        // empty and "error" checks.
        if (text == string.Empty || text == "error")
        {
            // The loading watchdog asks again, as often as it fails.
            Invoke("DisplayErrorOnLoading", 20f);
            yield break;
        }
        string[] d = text.Split(',');
        DataStorage.dragonName = d[0];
        DataStorage.dragonStage = int.Parse(d[1]);
        DataStorage.dragonType = int.Parse(d[2]);
        DataStorage.eggSelectedIndex = int.Parse(d[3]);
        DataStorage.firstMatColor = d[4];
        DataStorage.secondMatColor = d[5];
        DataStorage.thirdMatColor = d[6];
        DataStorage.fourthMatColor = d[7];
        // Called once all four colour strings are stored, and before the remaining fields are
        // parsed.
        GenerateDragonColors.SetDragonMaterials();
        DataStorage.dragonEyeMaterialIndex = int.Parse(d[8]);
        DataStorage.dragonGender = int.Parse(d[9]);
        DataStorage.nature = int.Parse(d[10]);
        DataStorage.dragonFavoriteFood = int.Parse(d[11]);
        // The favourite-food value doubles as an index into InventoryItems, so a value outside
        // that list throws here and ends the coroutine before slot 0 is set.
        DataStorage.dragonFavoriteFoodName = DataStorage.InventoryItems[DataStorage.dragonFavoriteFood].Name;
        DataStorage.dragonBornDate = d[12];
        DataStorage.dragonLives = int.Parse(d[13]);
        // Hunger values are parsed with the invariant culture, so a decimal point reads the same
        // on every device locale; the integer fields use the current culture.
        DataStorage.dragonHunger = float.Parse(d[14], CultureInfo.InvariantCulture);
        DataStorage.dragonMaxHungerPoints = float.Parse(d[15], CultureInfo.InvariantCulture);
        DataStorage.dragonEnergy = int.Parse(d[16]);
        DataStorage.dragonMood = int.Parse(d[17]);
        DataStorage.dragonHealth = int.Parse(d[18]);
        DataStorage.dragonStamina = int.Parse(d[19]);
        DataStorage.dragonLevel = int.Parse(d[20]);
        DataStorage.miniGameStage = int.Parse(d[21]);
        DataStorage.skillsLevelUpAmount = int.Parse(d[22]);
        DataStorage.forceSkillsLevelUpAmount = int.Parse(d[23]);
        DataStorage.speedSkillsLevelUpAmount = int.Parse(d[24]);
        DataStorage.flyExp = int.Parse(d[25]);
        DataStorage.flyLevel = int.Parse(d[26]);
        DataStorage.powerExp = int.Parse(d[27]);
        DataStorage.powerLevel = int.Parse(d[28]);
        DataStorage.runExp = int.Parse(d[29]);
        DataStorage.runLevel = int.Parse(d[30]);
        DataStorage.swimExp = int.Parse(d[31]);
        DataStorage.swimLevel = int.Parse(d[32]);
        // Flags arrive as "1" or "0", and any other text reads as false.
        DataStorage.dragonIsSick = d[33] == "1";
        DataStorage.dragonSickTimer = int.Parse(d[34]);
        DataStorage.dragonIsInjured = d[35] == "1";
        DataStorage.tutorialStep = int.Parse(d[36]);
        DataStorage.loginDate = d[37];
        DataStorage.lastSavedDate = d[38];
        // A stage of -1 marks a dead dragon; no separate field is sent for it.
        DataStorage.dragonIsDead = DataStorage.dragonStage == -1;
        // Example: fly 100, power 50, run 20 and swim 30 give a totalExp of 200.
        DataStorage.totalExp = DataStorage.flyExp + DataStorage.powerExp + DataStorage.runExp + DataStorage.swimExp;
        DataStorage.dataSuccessfullyLoaded[0] = true;
    }

    /// <summary>
    /// Reads 20 comma-separated account fields, d[0] to d[19], and sets slot 1.
    /// </summary>
    IEnumerator LoadAccountData()
    {
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadAccountData.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        // Unlike the dragon loader, this one retries itself after a one-second pause, as many
        // times as the server fails, and the successful run sets slot 1.
        if (text == string.Empty || text == "error")
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(LoadAccountData());
            yield break;
        }
        string[] d = text.Split(',');
        DataStorage.username = d[0];
        DataStorage.userEmail = d[1];
        DataStorage.userProfileName = d[2];
        DataStorage.userProfileCode = d[3];
        DataStorage.userProfilePoints = int.Parse(d[4]);
        DataStorage.accountDateCreated = d[5];
        DataStorage.userCoins = int.Parse(d[6]);
        DataStorage.userEmeralds = int.Parse(d[7]);
        DataStorage.minigamesPlayedAmount = int.Parse(d[8]);
        DataStorage.minigamesWonAmount = int.Parse(d[9]);
        DataStorage.duelsPlayedAmount = int.Parse(d[10]);
        DataStorage.duelsWonAmount = int.Parse(d[11]);
        DataStorage.coinsUsedAmount = int.Parse(d[12]);
        DataStorage.emeraldsUsedAmount = int.Parse(d[13]);
        // The "1" comparisons turn the server's 1/0 flags into booleans.
        DataStorage.getDailyFoodCrate = d[14] == "1";
        DataStorage.dailyRandomCrateNextDate = d[15];
        DataStorage.allowRandomSpawnInWorld = d[16] == "1";
        DataStorage.dailyPickUpItemsDateAlreadyUpdated = d[17] == "1";
        DataStorage.minigameTutorialDisplayed = d[18] == "1";
        DataStorage.announcementDescription = d[19];
        DataStorage.dataSuccessfullyLoaded[1] = true;
    }

    // One row a plant place: tree type (0 = empty), seconds alive, seconds to the next fruit, fruits ready.
    IEnumerator LoadTreesData()
    {
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadTreesData.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text == "error")
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(LoadTreesData());
            yield break;
        }
        // Each row ends with '*', so Split leaves an empty last element, which the loop skips by
        // stopping at Length - 1. Example: "3,120,30,2*0,0,0,0*" gives two rows: place 0 holds
        // tree type 3 with 2 fruits ready, and place 1 is empty.
        string[] rows = text.Split('*');
        // treeTypeID is rebuilt with Add, while the other per-place arrays are written by index,
        // so they must already hold at least as many places as the server sends.
        DataStorage.treeTypeID.Clear();
        DataStorage.amountOfTreesPlanted = 0;
        for (int i = 0; i < rows.Length - 1; i++)
        {
            string[] d = rows[i].Split(',');
            int type = int.Parse(d[0]);
            DataStorage.treeTypeID.Add(type);
            DataStorage.treeSecondsAlive[i] = int.Parse(d[1]);
            DataStorage.plantTimeToProduceFruit[i] = int.Parse(d[2]);
            DataStorage.plantFruitsReady[i] = int.Parse(d[3]);
            // An empty place (type 0) counts as both dead and available for planting; a planted
            // place counts as neither.
            DataStorage.treeIsDead[i] = type == 0;
            DataStorage.plantPlaceAvailable[i] = type == 0;
            if (type != 0)
            {
                // In the example above, amountOfTreesPlanted ends at 1.
                DataStorage.amountOfTreesPlanted++;
            }
        }
        DataStorage.dataSuccessfullyLoaded[4] = true;
    }

    // Fifteen rows of daily task status and progress; also answers loadDailyTaskInfo.
    IEnumerator LoadDailyTaskInfo()
    {
        // The start flag is cleared first. On failure it is set back to true and the coroutine
        // returns without touching the lists or slot 5.
        loadDailyTaskInfo = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadDailyTaskInfo.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text == "error")
        {
            loadDailyTaskInfo = true;
            yield break;
        }
        // Uses the same row format as the trees: rows end with '*' and the empty tail is skipped,
        // so the status and progress lists always end with equal length.
        string[] rows = text.Split('*');
        DataStorage.dailyTasksStatus.Clear();
        DataStorage.dailyTasksProgress.Clear();
        for (int i = 0; i < rows.Length - 1; i++)
        {
            string[] d = rows[i].Split(',');
            DataStorage.dailyTasksStatus.Add(int.Parse(d[0]));
            DataStorage.dailyTasksProgress.Add(int.Parse(d[1]));
        }
        DataStorage.dataSuccessfullyLoaded[5] = true;
        updateDailyTaskProgressResponse = true;
    }

    // The server's game version and windows download link, for the login screen's check. With no
    // answer the screen shows its no-internet panel; once a retry reaches the server, it asks again.
    IEnumerator LoadGameVersion()
    {
        // Sent with an empty form and no key, because it runs from the login screen before any
        // session exists.
        loadGameVersion = false;
        WWW www = new WWW(DataStorage.server + "/LoadGameVersion.php", new WWWForm());
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        // Unlike the keyed loaders, a transport error counts as failure here even if some text
        // came back.
        if (www.error != null || text == string.Empty || text == "error")
        {
            DataStorage.internetConnectionStatus = false;
            // Waits, possibly for a long time, until internetConnectionStatus turns true again;
            // VerifyInternetConnection sets it when the server answers "success".
            yield return new WaitUntil(() => DataStorage.internetConnectionStatus);
            loadGameVersion = true;
            yield break;
        }
        string[] d = text.Split(',');
        DataStorage.actualGameVersion = d[0];
        DataStorage.windowsDownloadLink = d[1];
        // Only the first two fields are read, and the flag is raised once both values are stored.
        Loader.verifyGameVersion = true;
    }

    // Asks the server whether it answers; raised by the retry button and by failed requests.
    IEnumerator VerifyInternetConnection()
    {
        // Clears its own start flag before asking.
        DataStorage.verifyInternetConnection = false;
        WWW www = new WWW(DataStorage.server + "/VerifyInternetConnection.php", new WWWForm());
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // Needs both no transport error and the exact text "success"; anything else, including an
        // empty answer, sets the status false.
        DataStorage.internetConnectionStatus = www.error == null && www.text.Trim() == "success";
    }

    // Ends the session on the server, then forgets its key.
    IEnumerator SignOut()
    {
        signOut = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/SignOut.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // The key is cleared whatever the server answered, so the client stops sending it even
        // when the sign-out request failed.
        DataStorage.randomKey = string.Empty;
        key = "";
    }

    // The indexes of the duel moves the dragon has learned, "a,b,c,".
    IEnumerator LoadDragonDuelMoves()
    {
        loadDragonDuelMoves = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadDragonDuelMoves.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        // Only an answer containing "error" counts as failure. An empty answer splits into one
        // empty element, so the list ends up empty and the empty text is stored.
        if (text.Contains("error"))
        {
            loadDragonDuelMoves = true;
            yield break;
        }
        DataStorage.dragonAvailableDuelMoves.Clear();
        string[] moves = text.Split(',');
        // Example: "2,5,9," splits into four parts; the loop stops before the empty last one and
        // adds 2, 5 and 9.
        for (int i = 0; i < moves.Length - 1; i++)
        {
            DataStorage.dragonAvailableDuelMoves.Add(int.Parse(moves[i]));
        }
        // The raw answer, trailing comma included, is kept alongside the parsed list.
        DataStorage.dragonAvailableDuelMovesSTR = text;
    }

    // Saves each plant place in treeIDsToSave, one after the other.
    IEnumerator UpdateTreesInfo()
    {
        updateTreeInfo = false;
        // ToArray takes a copy, so ids added to or removed from treeIDsToSave during the saves do
        // not disturb the loop. Yielding on StartCoroutine makes each UpdateTreeInfo finish before
        // the next one starts.
        foreach (int id in treeIDsToSave.ToArray())
        {
            yield return StartCoroutine(UpdateTreeInfo(id));
        }
    }

    // Rows "id,description,coins,crystals,crystal id*" of the prizes won while away.
    IEnumerator LoadAllMinigamesNotificationsInfo()
    {
        loadAllMinigamesNotificationsInfo = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadMinigamesNotificationsInfo.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        // On error, the lists keep their previous contents and the start flag is set back to true.
        if (text.Contains("error"))
        {
            loadAllMinigamesNotificationsInfo = true;
            yield break;
        }
        // All six lists are cleared and refilled together, so the same index in each list
        // describes the same prize.
        DataStorage.minigameNotificationID.Clear();
        DataStorage.minigameNotificationIDTemp.Clear();
        DataStorage.minigameNotificationDescription.Clear();
        DataStorage.minigameNotificationCoinsAmount.Clear();
        DataStorage.minigameNotificationCrystalAmout.Clear();
        DataStorage.minigameNotificationCrystalID.Clear();
        string[] rows = text.Split('*');
        for (int i = 0; i < rows.Length - 1; i++)
        {
            string[] d = rows[i].Split(',');
            DataStorage.minigameNotificationID.Add(int.Parse(d[0]));
            // Each id goes into both the full and the temporary list, so
            // minigameNotificationIDTemp starts out equal to minigameNotificationID.
            DataStorage.minigameNotificationIDTemp.Add(int.Parse(d[0]));
            DataStorage.minigameNotificationDescription.Add(d[1]);
            DataStorage.minigameNotificationCoinsAmount.Add(int.Parse(d[2]));
            DataStorage.minigameNotificationCrystalAmout.Add(int.Parse(d[3]));
            DataStorage.minigameNotificationCrystalID.Add(int.Parse(d[4]));
        }
        loadMinigamesNotificationSuccess = true;
    }

    // The ids of the prizes won while away, "a,b,", for the notification icons.
    IEnumerator LoadMinigamesNotificationsIds()
    {
        loadMinigamesNotificationsIds = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadMinigamesNotificationsIds.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text.Contains("error"))
        {
            loadMinigamesNotificationsIds = true;
            yield break;
        }
        // Refills only the temporary id list; the descriptions and amounts in the other
        // notification lists stay as they were last loaded.
        DataStorage.minigameNotificationIDTemp.Clear();
        string[] ids = text.Split(',');
        // Uses the same trailing-comma format as the duel moves: "4,7," yields ids 4 and 7.
        for (int i = 0; i < ids.Length - 1; i++)
        {
            DataStorage.minigameNotificationIDTemp.Add(int.Parse(ids[i]));
        }
        loadMinigamesNotificationsIdsResponse = true;
    }

    // How many own market offers have sales to claim; the icons are then redrawn.
    IEnumerator LoadMarketNotificationsIds()
    {
        loadMarketNotificationsIds = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadMarketNotificationsIds.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text.Contains("error"))
        {
            loadMarketNotificationsIds = true;
            yield break;
        }
        // The answer is a single count and replaces the previous temporary amount outright.
        DataStorage.marketNotificationsTempAmount = int.Parse(text);
        reloadNotificationIcon = true;
    }

    // Every prize won while away at once: "coins,run,fly,swim" crystals, added to the player's.
    IEnumerator ClaimAllMinigamesNotificationsPrizes()
    {
        claimAllMinigamesNotificationsPrizes = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/ClaimAllMinigamesNotificationsPrizes.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text.Contains("error"))
        {
            claimAllMinigamesNotificationsPrizes = true;
            yield break;
        }
        string[] d = text.Split(',');
        // Example answer "50,2,0,1" adds 50 coins, 2 run crystals, no fly crystals and 1 swim
        // crystal.
        coinsClaimedOnMinigames = int.Parse(d[0]);
        runCrystalsClaimedOnMinigames = int.Parse(d[1]);
        flyCrystalsClaimedOnMinigames = int.Parse(d[2]);
        swimCrystalsClaimedOnMinigames = int.Parse(d[3]);
        DataStorage.userCoins += coinsClaimedOnMinigames;
        // Run, fly and swim crystals are kept at crystalAmount indexes 6, 0 and 9; LoadInitialData
        // makes the list at least 12 long.
        DataStorage.crystalAmount[6] += runCrystalsClaimedOnMinigames;
        DataStorage.crystalAmount[0] += flyCrystalsClaimedOnMinigames;
        DataStorage.crystalAmount[9] += swimCrystalsClaimedOnMinigames;
        claimAllMinigamesNotificationsPrizesResponse = true;
    }

    // The new profile name: 1 error (or too few coins), 2 taken, 3 changed; the server answers
    // the coins left after its charge.
    IEnumerator ValidateAvailableUsername()
    {
        validateAvailableUsername = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        // The new name travels in a single sendData field built by FramedValue.
        form.AddField("sendData", FramedValue(newUserProfileName));
        WWW www = new WWW(DataStorage.server + "/ValidateAvailableUsername.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text.Contains("error"))
        {
            validateAvailableUsernameResponse = 1;
        }
        else if (text == "taken")
        {
            validateAvailableUsernameResponse = 2;
        }
        else
        {
            // Any other answer is the coin balance after the server's charge, and it replaces
            // userCoins instead of being subtracted locally.
            DataStorage.userCoins = int.Parse(text);
            validateAvailableUsernameResponse = 3;
        }
    }

    // A friend request to the player of search row userFoundIdSelected: 1 error, 2 already
    // invited, 3 sent.
    IEnumerator SendFriendRequest()
    {
        sendFriendRequest = false;
        // The player id is read before the request, so changing userFoundIdSelected while the
        // request is in flight does not change which player gets recorded.
        int id = DataStorage.usersFoundID[userFoundIdSelected];
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData", FramedValue(id.ToString()));
        WWW www = new WWW(DataStorage.server + "/SendFriendRequest.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text.Contains("error"))
        {
            sendFriendRequestStatus = 1;
        }
        else if (text == "invited")
        {
            sendFriendRequestStatus = 2;
        }
        else
        {
            // Only a successful send adds the id to playerSentFriendsRequestID.
            DataStorage.playerSentFriendsRequestID.Add(id);
            sendFriendRequestStatus = 3;
        }
    }

    // Withdraws a sent request or declines a received one, of player deleteFriendRequestID.
    IEnumerator CancelFriendRequest()
    {
        cancelFriendRequest = false;
        // Copied before the request, for the same reason as in SendFriendRequest.
        int id = deleteFriendRequestID;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData", FramedValue(id.ToString()));
        WWW www = new WWW(DataStorage.server + "/CancelFriendRequest.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // Any answer without "error", an empty one included, counts as success here.
        if (!www.text.Contains("error"))
        {
            // The pending rows on screen keep their players until the list loads again.
            DataStorage.playerSentFriendsRequestID.Remove(id);
        }
        // Raised whether or not the id was removed, so this flag alone does not tell success from
        // failure.
        cancelFriendRequestResponse = true;
    }

    // Marks tutorial tutorialIDToUpdate (1 minigames, 2 stores) as seen.
    IEnumerator UpdateAdvancedTutorialProgress()
    {
        updateAdvancedTutorialProgress = false;
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        form.AddField("sendData", FramedValue(DataStorage.tutorialIDToUpdate.ToString()));
        WWW www = new WWW(DataStorage.server + "/UpdateAdvancedTutorialProgress.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        // The answer is only logged; no flag reports completion.
        Debug.Log("ADVANCED TUTORIAL " + www.text.Trim());
    }

    // One value in the nine-slot frame: its length, then slot 4 holds it and the other eight
    // slots one random glyph each.
    string FramedValue(string value)
    {
        // Example: the value "123" gives "3", then a glyph in each of slots 0 to 3, "123" in slot
        // 4, and a glyph in each of slots 5 to 8. The value therefore starts right after the
        // length digits and four glyphs. A value of ten characters or more gets a two-digit
        // length.
        string data = value.Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data += value;
            }
            else
            {
                data += glyphs[Random.Range(0, glyphs.Length)];
            }
        }
        return data;
    }
}
