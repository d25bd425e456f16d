/*
 * Runs the client side of the game's server traffic: Update polls dozens of static request flags
 * every frame and starts the coroutine that posts a form to the matching PHP endpoint under
 * DataStorage.server. The coroutines parse the replies into DataStorage and set response and
 * status flags that other code reads. Most requests carry a randomKey made of the zero-padded UTC
 * hour and minute followed by DataStorage.randomKey. Numeric payloads share one wrapping: a header
 * of value lengths, then nine slots where slot four holds the values and the other eight hold
 * random glyphs. Account creation and login decode a user id through getUserId and keep a
 * per-session key in the key field; LoadProfile checks the downloaded save against that key, and
 * SaveProfile sends it back with the blob built by Dragons_Save_DATA. A failed request usually
 * raises its own flag again so Update retries it on the next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class DatabaseManager : MonoBehaviour
{
	/// <summary>
	/// Seeds fifteen tree slots for a new account, puts the tutorial at step 7, and marks which
	/// trees already have fruit. seconds is increased, not replaced, by (unixToEpoc*1000 + offline
	/// seconds)/1000 in integer arithmetic. For example, unixToEpoc 30 and an offline difference of
	/// 2500 add (30000+2500)/1000 = 32.
	/// </summary>
	void AddNewTreeToDatabase() {
		seconds += ((waiter.unixToEpoc * 1000) + (this.GetSecondsDiffFromLastLogin ())) / 1000;
		// Clearing the flag keeps Update's readiness branch from replacing seconds and recomputing
		// readiness over what this method sets up.
		loadTreeInfoFromDatabaseState = false;
		DataStorage.tutorialStep = 7;
		DataStorage.tutorialStepBG = 7;
		DataStorage.tutorialFirstTime = true;
		// Appends fifteen slots to each list. The indexed writes below treat these as entries 0 to
		// 14, so the lists are expected to start empty.
		for (int i = 0; i < 15; i++) {
			DataStorage.plantTimeToProduceFruit.Add(1);
			DataStorage.treeSecondsAlive.Add(1);
			DataStorage.plantFruitsReady.Add(0);
		}
		// Per-tree production thresholds compared against seconds: tree i is ready once seconds
		// exceeds entry i, with thresholds rising from 20 for tree 0 to 3700 for tree 14.
		DataStorage.plantTimeToProduceFruit[0] = 20;
		DataStorage.plantTimeToProduceFruit[1] = 40;
		DataStorage.plantTimeToProduceFruit[2] = 60;
		DataStorage.plantTimeToProduceFruit[3] = 80;
		DataStorage.plantTimeToProduceFruit[4] = 100;
		DataStorage.plantTimeToProduceFruit[5] = 120;
		DataStorage.plantTimeToProduceFruit[6] = 240;
		DataStorage.plantTimeToProduceFruit[7] = 300;
		DataStorage.plantTimeToProduceFruit[8] = 420;
		DataStorage.plantTimeToProduceFruit[9] = 800;
		DataStorage.plantTimeToProduceFruit[10] = 1100;
		DataStorage.plantTimeToProduceFruit[11] = 1400;
		DataStorage.plantTimeToProduceFruit[12] = 2500;
		DataStorage.plantTimeToProduceFruit[13] = 3100;
		DataStorage.plantTimeToProduceFruit[14] = 3700;

		// Marks every tree whose threshold is below seconds as ready, and also sets entry 0
		// whenever any tree is ready. Example: seconds 70 passes 20, 40 and 60, so entries 0, 1
		// and 2 become 1 and the rest keep the 0 they were seeded with.
		for (int i = 0; i < DataStorage.plantTimeToProduceFruit.Count; i++) {
			Debug.Log ("Time Produce " + DataStorage.plantTimeToProduceFruit [i]);
			if (seconds > DataStorage.plantTimeToProduceFruit [i]) {
				DataStorage.plantFruitsReady [0] = 1;
				DataStorage.plantFruitsReady [i] = 1;
				Debug.Log ("Fruits Ready " + i);
			}
		}
	}

	/// <summary>
	/// Runs the same seeding and readiness marking but leaves loadTreeInfoFromDatabaseState alone.
	/// SplitInformationData calls it once, on the first load after tutorialFirstTime was set.
	/// </summary>
	void AddNewTreeToDatabaseOffline() {
		seconds += ((waiter.unixToEpoc * 1000) + (this.GetSecondsDiffFromLastLogin ())) / 1000;

		DataStorage.tutorialStep = 7;
		DataStorage.tutorialStepBG = 7;
		DataStorage.tutorialFirstTime = true;
		for (int i = 0; i < 15; i++) {
			DataStorage.plantTimeToProduceFruit.Add(1);
			DataStorage.treeSecondsAlive.Add(1);
			DataStorage.plantFruitsReady.Add(0);
		}
		DataStorage.plantTimeToProduceFruit[0] = 20;
		DataStorage.plantTimeToProduceFruit[1] = 40;
		DataStorage.plantTimeToProduceFruit[2] = 60;
		DataStorage.plantTimeToProduceFruit[3] = 80;
		DataStorage.plantTimeToProduceFruit[4] = 100;
		DataStorage.plantTimeToProduceFruit[5] = 120;
		DataStorage.plantTimeToProduceFruit[6] = 240;
		DataStorage.plantTimeToProduceFruit[7] = 300;
		DataStorage.plantTimeToProduceFruit[8] = 420;
		DataStorage.plantTimeToProduceFruit[9] = 800;
		DataStorage.plantTimeToProduceFruit[10] = 1100;
		DataStorage.plantTimeToProduceFruit[11] = 1400;
		DataStorage.plantTimeToProduceFruit[12] = 2500;
		DataStorage.plantTimeToProduceFruit[13] = 310;
		DataStorage.plantTimeToProduceFruit[14] = 370;

		for (int i = 0; i < DataStorage.plantTimeToProduceFruit.Count; i++) {
			Debug.Log ("Time Produce " + DataStorage.plantTimeToProduceFruit [i]);
			if (seconds > DataStorage.plantTimeToProduceFruit [i]) {
				DataStorage.plantFruitsReady [0] = 1;
				DataStorage.plantFruitsReady [i] = 1;
				Debug.Log ("Fruits Ready " + i);
			}
		}
	}

    /// <summary>
    /// Supplies unixToEpoc, which every seconds calculation in this class adds to the offline
    /// difference.
    /// </summary>
    [SerializeField] private waiter waiter;
    [SerializeField] private TreePlantingNow treePlanting;
    /// <summary>
    /// Update starts GetNews every frame in which getNewsFromServer is set and newsReady is not;
    /// GetNews sets newsReady once it has a reply or gives up.
    /// </summary>
    public static bool getNewsFromServer, newsReady;
    public Text treeInfo;
    public GameObject messageGroup;

    public Text result;
    /// <summary>
    /// Account and profile requests follow a three-flag pattern: the request flag is polled by
    /// Update, the Response flag says a reply arrived, and the Status flag says whether it
    /// succeeded.
    /// </summary>
    public static bool createAccount, createAccountStatus, createAccountResponse,
        loginAccount,
        loginAccountStatus,
        loginAccountResponse,
        loadProfile,
        loadProfileStatus,
        loadProfileResponse,
        saveProfile,
        saveProfileResponse,
        buyUsername,
        loadTreeInfoFromDatabaseState;

    /// <summary>
    /// Filler entries for the nine-slot payloads and candidate characters for getUserId. It must
    /// not be empty, because Random.Range(0, glyphs.Length) would then give 0 and indexing an empty
    /// array throws.
    /// </summary>
    public string[] glyphs;
    /// <summary>
    /// Two-digit UTC hour and minute written by CreateRandomKeyBasedOnTime and placed in front of
    /// DataStorage.randomKey in every randomKey field.
    /// </summary>
    public string codedMinute, codedHour;
    /// <summary>
    /// Request flags that Update turns into coroutines. Most coroutines clear their own flag before
    /// their first yield, so each raised flag starts one request; several set it again on failure
    /// so the request repeats on the next frame.
    /// </summary>
    public static bool abandonDragon, addFriend, addFriendResponse, addFriendStatus, cancelFriendRequest,
        cancelFriendRequestResponse, claimAllMarketSales, claimAllMarketSalesResponse,
        claimAllMarketSalesSuccess, claimAllMinigamesNotificationsPrizes,
        claimAllMinigamesNotificationsPrizesResponse, collectMinigameNotification,
        collectMinigameNotificationPrizeResponse, collectMinigameNotificationPrizeSuccess,
        createMarketOffer, createMarketOfferResponse, createMarketOfferSuccess, createNewTree,
        createRandomKey, crystalPurchaseOnStoreRequest, deleteOfferFromMarket,
        deleteOfferFromMarketResponse, deleteOfferFromMarketSuccess, deleteTreeInfo,
        dragonForDuelsuccessfulyLoaded, errorLoadingAccount, errorUsingCrystals, errorUsingItem,
        forceToLoadOpponents, purchaseOnGlobalMarket, getActualPlayerRankOnLeaderboard,
        getActualPlayerUserRankOnLeaderboard, incrementUserProfileAmount,
        inventoryCrystalRequest, inventoryCrystalRequestResponse, inventoryItemRequest,
        inventoryItemRequestResponse, inventoryReloadedFromDatabase, isCreatingRandomKey,
        isReloadingData, itemPurchaseOnStoreRequest, itemPurchaseOnStoreResponse,
        itemPurchaseOnStoreSuccess, loadAllDragonsInfo, loadAllMinigamesNotificationsInfo,
        loadDailyTaskInfo, loadDragonDuelMoves, loadDragonForDuelMinigame, loadDragonHighscore,
        loadGameVersion, loadMarketNotificationsIds, loadMinigamesNotificationsIds,
        loadMinigamesNotificationsIdsResponse, loadMinigamesNotificationSuccess,
        loadNewTimedTaskFromDatabase, loadPendingFriendRequestResponse,
        loadPendingFriendRequests, loadSentFriendRequests, loadTimedTaskFromDatabase,
        loadUserHighscores, purchaseOnGlobalMarketRequest, purchaseOnGlobalMarketResponse,
        purchaseOnGlobalMarketSuccess, purchaseWithEmeralds, purchaseWithEmeraldsResponse,
        purchaseWithEmeraldsSuccess, reloadCoinsData, reloadCoinsDataStatus, reloadCrystalsData,
        reloadCystalDataStatus, reloadEmeraldDataStatus, reloadEmeraldsData,
        reloadNotificationIcon, saveDragonEggInitialData, saveDragonStatsProgress,
        saveDragonVitalsData, saveDuelReward, saveFeedback, saveTutorialProgress,
        searchUsersOnDatabase, searchUsersOnDatabaseResponse, searchUsersOnDatabaseStatus,
        sendFriendRequest, sendRecoveryKeyToAnAccount, signOut, updateAdvancedTutorialProgress,
        updateBundleMultiplier, updateButton1, updateDailyCrateDate, updateDailyTaskProgress,
        updateDailyTaskProgressResponse, updateDailyTaskStatus, updateDragonHunger,
        updateDragonInitialInfo, updateDragonLives, updateDragonVariables, updateEmeralds,
        updateLastAccountSessionActivity, updateLastLogin, updateNewPassword,
        updatePickUpItemsDate, updateSickStatus, updateTouchedEggsResponse, updateTreeInfo,
        updateUserInventory, validateAvailableUsername, verifyRecoveryKeyCode;
    /// <summary>
    /// Of these, only validateAvailableUsernameResponse is given a starting value (-1); the rest
    /// start at 0. getNewsRetries counts failed news attempts, and dailyTaskToUpdateID selects the
    /// task entry sent by the daily task updates.
    /// </summary>
    public static int coinsClaimedOnMinigames, dailyTaskToUpdateID, deleteFriendRequestID, deleteTreeID,
        flyCrystalsClaimedOnMinigames, getNewsRetries, leaderboardInfoStatus, loadHighscoreStatus,
        offlineAdditionEmeralds, offlineAdditionGems, profileAmountIDToIncrement,
        purchaseWithEmeraldsIdTransaction, purchaseWithEmeraldsSpendAmount,
        runCrystalsClaimedOnMinigames, sendFriendRequestStatus, sendRecoveryKeyToAccountStatus,
        swimCrystalsClaimedOnMinigames, updateNewPasswordStatus, userFoundIdSelected,
        validateAvailableUsernameResponse = -1, verifyRecoveryKeyCodeStatus;
    public static float offlineAdditionHunger, offlineHunger;
    public static string loginAccountNameValue, loginAccountPasswordValue, newUserProfileName,
        otherPlayerUserID, playerRankOnLeaderboard = string.Empty, searchValue;
    public static int[] userRarityDisplayed = new int[10];
    public static List<int> badgeHighscoreRarity = new List<int>(), treeIDsToSave = new List<int>();
    public static List<bool> badgeHighscoreIsMaxGuild = new List<bool>();
    public static List<string> badgeHighscoreAmountOnShowcase = new List<string>(), badgeHighscoreMemebers = new
        List<string>(), badgeHighscorePoints = new List<string>(), guildHighscoreName =
        new List<string>(), highscoreDragonDutyWins = new List<string>(),
        highscoreDragonEyesMeshID = new List<string>(), highscoreDragonFirstColor = new
        List<string>(), highscoreDragonFly = new List<string>(),
        highscoreDragonFourthColor = new List<string>(), highscoreDragonLevel = new
        List<string>(), highscoreDragonMathWins = new List<string>(),
        highscoreDragonMemoryWins = new List<string>(), highscoreDragonName = new
        List<string>(), highscoreDragonRun = new List<string>(),
        highscoreDragonSecondColor = new List<string>(), highscoreDragonStage = new
        List<string>(), highscoreDragonSwim = new List<string>(),
        highscoreDragonThirdColor = new List<string>(), highscoreDragonType = new
        List<string>(), highscorePoints = new List<string>(), userHighscoreName = new
        List<string>(), userHighscorePoints = new List<string>();
    public List<int> inventoryItemID = new List<int>(), inventoryItemAmount = new List<int>();
    /// <summary>
    /// Only LoadProfile and SaveProfile assign this field; the other coroutines declare a local
    /// form that hides it.
    /// </summary>
    WWWForm form;
    /// <summary>
    /// Session validation key. It is set by CreateAccount, and by LoginAccount on success, sent
    /// with GetNews and SaveProfile, and compared with the downloaded save in
    /// RetriveHardSaveDataCore. While it is empty, LoadProfile does not set DataStorage.datasync.
    /// </summary>
    string key = "", randomKey = "";
    public WindowManager windowManager;
    public RegisterAd registerAd;
    public Network_Info net;

    /// <summary>
    /// Static fields keep their values across scene loads and component instances, so these flags
    /// are reset here to stop a leftover state from skipping the login, profile, tree and news
    /// steps.
    /// </summary>
    private void Start()
    {
        loginAccountResponse = false;
        loadProfileResponse = false;
        loadTreeInfoFromDatabaseState = false;
        getNewsFromServer = false;
        newsReady = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The news request runs while getNewsFromServer is set and newsReady is still false.
        if (getNewsFromServer && !newsReady)
        {
            print("started corroutine to get news from server");
            StartCoroutine(GetNews());
        }
        if (createAccount)
        {
            StartCoroutine(CreateAccount());
        }
        if (loginAccount)
        {
            StartCoroutine(LoginAccount());
        }
        if (loadProfile)
        {
            StartCoroutine(LoadProfile());
        }
        if (saveProfile)
        {
            StartCoroutine(SaveProfile());
        }
        // UpdateTreeInfo has no flag of its own, so this branch clears produceClicked after
        // starting it, and only tree 0 is sent.
        if (DataStorage.produceClicked)
        {
            StartCoroutine(UpdateTreeInfo(0));
            DataStorage.produceClicked = false;
        }

        // Replaces seconds (unlike the += in the tree seeding methods) and sets each tree's
        // readiness from scratch: 1 if seconds exceeds its threshold, otherwise 0. Example:
        // seconds 50 leaves tree 2, whose threshold is 60, at 0.
        if (loadTreeInfoFromDatabaseState)
        {
            seconds = ((waiter.unixToEpoc*1000)+(this.GetSecondsDiffFromLastLogin()))/1000;
            loadTreeInfoFromDatabaseState = false;
            for (int i = 0; i < DataStorage.plantTimeToProduceFruit.Count; i++)
            {
                if(seconds >DataStorage.plantTimeToProduceFruit[i])
                {
                    DataStorage.plantFruitsReady[0] = 1;
                    DataStorage.plantFruitsReady[i] = 1;
                }
                else
                {
                    DataStorage.plantFruitsReady[0] = 0;
                    DataStorage.plantFruitsReady[i] = 0;
                }
            }
            
        }

        // Clearing the request flag before starting AddFriend means one accept produces exactly
        // one request.
        if (DataStorage.requestFriendAccept)
        {
            DataStorage.requestFriendAccept = false;
            StartCoroutine(AddFriend());
        }

        // A sick dragon gets a timer 28800 - 5 ahead of DataStorage.epochTime, and a healthy one
        // gets -1. UpdateSickStatus then sends both the sick state and the timer.
        if (DataStorage.dragonSick != DataStorage.dragonLastSick)
        {
            if (DataStorage.dragonIsSick)
            {
                DataStorage.dragonSickTimer = DataStorage.epochTime + 28800 - 5;
            }
            else
            {
                DataStorage.dragonSickTimer = -1;
            }

            StartCoroutine(UpdateSickStatus());
        }

        // The starter copies are updated before the request starts, so the comparison is false on
        // the next frame and each template or gender change is sent once.
        if (DataStorage.dragonTemplateStarter != DataStorage.dragonTemplate || DataStorage.dragonGenderStarter != DataStorage.dragonGender)
        {
            DataStorage.dragonTemplateStarter = DataStorage.dragonTemplate;
            DataStorage.dragonGenderStarter = DataStorage.dragonGender;
            StartCoroutine(UpdateDragonInitialInfo());
        }


        // UpdateAudioSettings clears all three change flags before its first yield, which stops
        // this branch from starting it again on the next frame.
        if(DataStorage.bgMusicChanged || DataStorage.bgSoundsChanged || DataStorage.mainMusicVolumeChanged)
        {
            StartCoroutine(UpdateAudioSettings());
        }

        if(DataStorage.tutorialStepChanged || DataStorage.tutorialCompletedStepsChanged)
        {
            Debug.Log("UPDATE TUTORAIL STEP CALLED");
            StartCoroutine(updateTutorialSteps());
        }

        if(DataStorage.endOfNewbieProtection || DataStorage.timesAttacked == 0)
        {
            StartCoroutine(UpdateProtectionStatus());
        }

        // The flag is cleared here instead of inside UpdateDragonLives; a failed send raises
        // updateDragonLives, which is handled further down.
        if(DataStorage.dragonHarvestTimeChanged)
        {
            DataStorage.dragonHarvestTimeChanged = false;
            StartCoroutine(UpdateDragonLives());
        }

        if(DataStorage.userEmeraldsChanged)
        {
            DataStorage.userEmeraldsChanged = false;
            StartCoroutine(UpdateEmeralds());
        }

        if(DataStorage.specialEggsTouched.Count != 0)
        {
            StartCoroutine(UpdateTouchedEggs());
        }

        // Setting hasUsedButton1 together with useButton1 makes this branch fire only once, on the
        // frame timesFed reaches 5.
        if(DataStorage.timesFed == 5 && !DataStorage.hasUsedButton1)
        {
            DataStorage.useButton1 = true;
            DataStorage.hasUsedButton1 = true;
            StartCoroutine(UpdateButton1());
        }

        if(updateDailyTaskStatus)
        {
            StartCoroutine(UpdateDailyTasksStatus());
        }

        if(updateDailyTaskProgress)
        {
            StartCoroutine(UpdateDailyTaskProgress());
        }

        // For these three requests Update clears the flag itself. The timed task loaders raise
        // their flag again when the reply contains "error", so the load is retried on the next
        // frame.
        if(updateDragonHunger)
        {
            updateDragonHunger = false;
            StartCoroutine(UpdateDragonHunger());
        }

        if(loadTimedTaskFromDatabase)
        {
            loadTimedTaskFromDatabase = false;
            StartCoroutine(LoadTimedTasks());
        }

        if(loadNewTimedTaskFromDatabase)
        {
            loadNewTimedTaskFromDatabase = false;
            StartCoroutine(LoadNewTimedTasks());
        }

        //friends part
        if(DatabaseManager.loadSentFriendRequests)
        {
            // The friend loaders and the search clear their flags as their first statement, before
            // any yield, so one request is started per raised flag.
            StartCoroutine(LoadSentFriendRequests());
        }

        if(DatabaseManager.loadPendingFriendRequests)
        {
            StartCoroutine(LoadPendingFriendRequests());
        }

        if(DatabaseManager.searchUsersOnDatabase)
        {
            StartCoroutine(SearchUsersOnDatabase());
        }


        if(DatabaseManager.addFriend)
        {
            Debug.Log("DATABASE ADD FRIEND");
            StartCoroutine(AddFriendFromDatabase());
        }

        if (updateBundleMultiplier)
        {
            updateBundleMultiplier = false;
            StartCoroutine(UpdateBundleMultiplier());
        }

        // Session and login screen
        if (createRandomKey)
        {
            StartCoroutine(CreateRandomKey());
        }

        if (loadGameVersion)
        {
            StartCoroutine(LoadGameVersion());
        }

        if (DataStorage.verifyInternetConnection)
        {
            StartCoroutine(VerifyInternetConnection());
        }

        if (sendRecoveryKeyToAnAccount)
        {
            StartCoroutine(SendRecoveryKeyToAnAccount());
        }

        if (verifyRecoveryKeyCode)
        {
            StartCoroutine(VerifyRecoveryKeyCode());
        }

        if (updateNewPassword)
        {
            StartCoroutine(UpdateNewPassword());
        }

        if (updateLastLogin)
        {
            StartCoroutine(UpdateLastLogin());
        }

        // The session ping of the main scene is the last-login update.
        if (updateLastAccountSessionActivity)
        {
            updateLastAccountSessionActivity = false;
            StartCoroutine(UpdateLastLogin());
        }

        if (signOut)
        {
            StartCoroutine(SignOut());
        }

        // Dragon
        if (saveDragonEggInitialData)
        {
            StartCoroutine(SaveDragonEggInitialData());
        }

        if (saveDragonVitalsData)
        {
            StartCoroutine(SaveDragonVitalAfterOfflineTimesData());
        }

        if (updateDragonVariables)
        {
            StartCoroutine(UpdateDragonVariables());
        }

        if (saveDragonStatsProgress)
        {
            StartCoroutine(SaveDragonStatsProgress());
        }

        if (updateDragonLives)
        {
            StartCoroutine(UpdateDragonLives());
        }

        if (updateSickStatus)
        {
            StartCoroutine(UpdateSickStatus());
        }

        if (updateDragonInitialInfo)
        {
            updateDragonInitialInfo = false;
            StartCoroutine(UpdateDragonInitialInfo());
        }

        if (loadDragonDuelMoves)
        {
            StartCoroutine(LoadDragonDuelMoves());
        }

        if (abandonDragon)
        {
            StartCoroutine(AbandonDragon());
        }

        if (updateEmeralds)
        {
            StartCoroutine(UpdateEmeralds());
        }

        if (updateButton1)
        {
            StartCoroutine(UpdateButton1());
        }

        if (saveTutorialProgress)
        {
            StartCoroutine(UpdateTutorialProgress());
        }

        if (updateAdvancedTutorialProgress)
        {
            StartCoroutine(UpdateAdvancedTutorialProgress());
        }

        if (saveFeedback)
        {
            StartCoroutine(SaveFeedback());
        }

        // Daily pickups, crate, tasks and profile counters
        if (updatePickUpItemsDate)
        {
            StartCoroutine(UpdatePickUpItemsDate());
        }

        if (updateDailyCrateDate)
        {
            StartCoroutine(UpdateDailyCrateDate());
        }

        if (loadDailyTaskInfo)
        {
            StartCoroutine(LoadDailyTaskInfo());
        }

        if (incrementUserProfileAmount)
        {
            StartCoroutine(IncrementUserProfileAmount());
        }

        // Inventory, crystals, store and market
        if (updateUserInventory)
        {
            StartCoroutine(UpdateUserInventory());
        }

        if (inventoryItemRequest)
        {
            StartCoroutine(InventoryItemRequest());
        }

        if (inventoryCrystalRequest)
        {
            StartCoroutine(InventoryCrystalRequest());
        }

        if (reloadCrystalsData)
        {
            StartCoroutine(ReloadCrystalsData());
        }

        if (reloadCoinsData)
        {
            StartCoroutine(ReloadCoinsData());
        }

        if (reloadEmeraldsData)
        {
            StartCoroutine(ReloadEmeraldsData());
        }

        if (itemPurchaseOnStoreRequest)
        {
            StartCoroutine(ItemPurchaseOnStoreRequest());
        }

        if (crystalPurchaseOnStoreRequest)
        {
            StartCoroutine(CrystalPurchaseOnStoreRequest());
        }

        if (purchaseWithEmeralds)
        {
            StartCoroutine(PurchaseWithEmeralds());
        }

        if (createMarketOffer)
        {
            StartCoroutine(CreateMarketOffer());
        }

        if (deleteOfferFromMarket)
        {
            StartCoroutine(DeleteOfferFromMarket());
        }

        if (purchaseOnGlobalMarketRequest)
        {
            StartCoroutine(PurchaseOnGlobalMarketTask());
        }

        if (purchaseOnGlobalMarket)
        {
            StartCoroutine(PurchaseOnGlobalMarket());
        }

        if (claimAllMarketSales)
        {
            StartCoroutine(ClaimAllMarketSales());
        }

        // Duels and minigame opponents
        if (saveDuelReward)
        {
            StartCoroutine(SaveDuelReward());
        }

        if (loadAllDragonsInfo)
        {
            StartCoroutine(LoadAllDragonsWithSameStageMinigame());
        }

        if (loadDragonForDuelMinigame)
        {
            // Called directly rather than as a coroutine, so it runs synchronously in each frame
            // the flag is set.
            SetDragonForDuelMinigame();
        }

        // Trees
        if (createNewTree)
        {
            StartCoroutine(CreateNewTree());
        }

        if (updateTreeInfo)
        {
            StartCoroutine(UpdateTreesInfo());
        }

        if (deleteTreeInfo)
        {
            StartCoroutine(DeleteTreeInfo());
        }

        // Leaderboards
        if (loadDragonHighscore)
        {
            StartCoroutine(LoadDragonHighscoreTask());
        }

        if (loadUserHighscores)
        {
            StartCoroutine(LoadUserHighscoreTask());
        }

        if (getActualPlayerRankOnLeaderboard)
        {
            StartCoroutine(GetActualPlayerRankOnLeaderboard());
        }

        if (getActualPlayerUserRankOnLeaderboard)
        {
            StartCoroutine(GetActualPlayerUserRankOnLeaderboard());
        }

        // Notifications
        if (loadAllMinigamesNotificationsInfo)
        {
            StartCoroutine(LoadAllMinigamesNotificationsInfo());
        }

        if (loadMinigamesNotificationsIds)
        {
            StartCoroutine(LoadMinigamesNotificationsIds());
        }

        if (loadMarketNotificationsIds)
        {
            StartCoroutine(LoadMarketNotificationsIds());
        }

        if (collectMinigameNotification)
        {
            StartCoroutine(CollectMinigameNotification());
        }

        if (claimAllMinigamesNotificationsPrizes)
        {
            StartCoroutine(ClaimAllMinigamesNotificationsPrizes());
        }

        // Friends and the profile name
        if (sendFriendRequest)
        {
            StartCoroutine(SendFriendRequest());
        }

        if (cancelFriendRequest)
        {
            StartCoroutine(CancelFriendRequest());
        }

        if (validateAvailableUsername)
        {
            StartCoroutine(ValidateAvailableUsername());
        }
    }

    /// <summary>
    /// Loads the timed daily task and keeps the last record in the reply. The fields are reset to
    /// -1 and false first, so a "noTasks" reply leaves no task selected.
    /// </summary>
    IEnumerator LoadNewTimedTasks()
    {
        DataStorage.dailyTaskTimedID = -1;
        DataStorage.dailyTaskTimedPaid = false;
        DataStorage.dailyTaskTimedTimeLeftToPlay = -1;
        DataStorage.dailyTaskTimedTimeToRefreshAgain = -1;
        DataStorage.dailyTaskTimedTotalTimeToPlay = -1;
        WWWForm form = new WWWForm();
        CreateRandomKeyBasedOnTime();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        WWW w = new WWW(DataStorage.server + "/loadTimedTasks.php", form);
        yield return w;
        string result = w.text;
        Debug.Log("TIMED TASKS LOAD " + result);
        if (result.Contains("error"))
        {
            // An error reply raises the flag again, so Update retries the load on the next frame.
            loadNewTimedTaskFromDatabase = true;
        }
        else if (result != "noTasks")
        {
            // Records end with '*', so the empty piece after the final separator is skipped.
            // Example: "5,True,30,60,90*" gives id 5, paid true, 30 left to play, 60 to refresh
            // and 90 in total.
            string[] splittedData = result.Split(new char[] { '*' });
            for (int i = 0; i < splittedData.Length - 1; i++)
            {
                string[] splittedData2 = splittedData[i].Split(new char[] { ',' });

                DataStorage.dailyTaskTimedID = int.Parse(splittedData2[0]);
                DataStorage.dailyTaskTimedPaid = bool.Parse(splittedData2[1].ToLower());
                DataStorage.dailyTaskTimedTimeLeftToPlay = int.Parse(splittedData2[2]);
                DataStorage.dailyTaskTimedTimeToRefreshAgain = int.Parse(splittedData2[3]);
                DataStorage.dailyTaskTimedTotalTimeToPlay = int.Parse(splittedData2[4]);
            }

        }
    }
    /// <summary>
    /// Parses the same reply as LoadNewTimedTasks but stops at the first record whose time left to
    /// play is not 0. If every record has 0 left, the last record's values remain.
    /// </summary>
    IEnumerator LoadTimedTasks()
    {

        DataStorage.dailyTaskTimedID = -1;
        DataStorage.dailyTaskTimedPaid = false;
        DataStorage.dailyTaskTimedTimeLeftToPlay = -1;
        DataStorage.dailyTaskTimedTimeToRefreshAgain = -1;
        DataStorage.dailyTaskTimedTotalTimeToPlay = -1;
        WWWForm form = new WWWForm();
        CreateRandomKeyBasedOnTime();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        WWW w = new WWW(DataStorage.server + "/loadTimedTasks.php", form);
        yield return w;
        string result = w.text;
        Debug.Log("TIMED TASKS LOAD "+result);
        if (result.Contains("error"))
        {
            loadTimedTaskFromDatabase = true;
        }
        else if (result != "noTasks")
        {
            string[] splittedData = result.Split(new char[] { '*' });
            for (int i = 0; i < splittedData.Length-1; i++)
            {
                string[] splittedData2 = splittedData[i].Split(new char[] { ',' });

                DataStorage.dailyTaskTimedID = int.Parse(splittedData2[0]);
                DataStorage.dailyTaskTimedPaid = bool.Parse(splittedData2[1].ToLower());
                DataStorage.dailyTaskTimedTimeLeftToPlay = int.Parse(splittedData2[2]);
                DataStorage.dailyTaskTimedTimeToRefreshAgain = int.Parse(splittedData2[3]);
                DataStorage.dailyTaskTimedTotalTimeToPlay = int.Parse(splittedData2[4]);
                if (DataStorage.dailyTaskTimedTimeLeftToPlay != 0)
                {
                    break;
                }
            }
            
        }
    }

    /// <summary>
    /// Refills playerSentFriendsRequestID from a comma-separated list that ends in a comma. The
    /// clear runs before the request, so the list is empty while the reply is pending.
    /// </summary>
    IEnumerator LoadSentFriendRequests()
    {
        loadSentFriendRequests = false;
        DataStorage.playerSentFriendsRequestID.Clear();
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        WWW w = new WWW(DataStorage.server + "/LoadSentFriendRequests.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        Debug.Log("Sent friend Request "+result);
        if (result.Contains("error"))
        {
            loadSentFriendRequests = true;
        }
        else
        {
            // Only positive ids are kept. Example: "12,0,7," adds 12 and 7; the final empty piece
            // is skipped by the Length-1 bound.
            string[] data = result.Split(new char[] { ',' });
            for (int i = 0; i < data.Length-1; i++)
            {
                Debug.Log("IDS " + data[i]);
                if (int.Parse(data[i]) > 0)
                {
                    DataStorage.playerSentFriendsRequestID.Add(int.Parse(data[i]));
                }
            }
        }
    }

    /// <summary>
    /// Builds the two-digit UTC hour and minute used in randomKey. Adding the int 0 to a string
    /// concatenates it, so hour 7 becomes "07" and minute 5 becomes "05", giving a "0705" prefix at
    /// 07:05 UTC.
    /// </summary>
    void CreateRandomKeyBasedOnTime()
    {
        if (System.DateTime.UtcNow.Hour < 10)
        {
            this.codedHour = 0 + System.DateTime.UtcNow.Hour.ToString();
        }
        else
        {
            this.codedHour = System.DateTime.UtcNow.Hour.ToString();

        }
        if (System.DateTime.UtcNow.Minute < 10)
        {
            this.codedMinute = 0 + System.DateTime.UtcNow.Minute.ToString();
        }
        else
        {
            this.codedMinute = System.DateTime.UtcNow.Minute.ToString();

        }
    }

    /// <summary>
    /// Refills the four parallel pending-request lists, whose entries share an index. Empty or
    /// error replies raise the flag again for a retry, and loadPendingFriendRequestResponse is set
    /// only when a usable reply arrives.
    /// </summary>
    IEnumerator LoadPendingFriendRequests()
    {
        loadPendingFriendRequests = false;
        loadPendingFriendRequestResponse = false;
        DataStorage.pendingFriendRequestID.Clear();
        DataStorage.pendingFriendRequestCode.Clear();
        DataStorage.pendingFriendRequestProfileName.Clear();
        DataStorage.pendingFriendRequestPoints.Clear();
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        WWW w = new WWW(DataStorage.server + "/LoadPendingFriendRequests.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        Debug.Log("Load Pending friend Request " + result);
        if (result.Contains("error") || result == string.Empty)
        {
            loadPendingFriendRequests = true;
        }
        else
        {
            // "notfound90" means no pending requests: the lists stay empty but the response flag
            // is still set.
            if (!result.Contains("notfound90"))
            {
                // Each '*'-terminated record is id,code,name,points, for example "14,c,n,300*".
                // Records whose id is not positive are skipped, so the four lists stay aligned.
                string[] data = result.Split(new char[] { '*' });
                for (int i = 0; i < data.Length - 1; i++)
                {
                    string[] data2 = data[i].Split(new char[] { ',' });
                    Debug.Log("Data " + data[i]);
                    if (int.Parse(data2[0]) > 0)
                    {
                        DataStorage.pendingFriendRequestID.Add(int.Parse(data2[0]));
                        DataStorage.pendingFriendRequestCode.Add(data2[1]);
                        DataStorage.pendingFriendRequestProfileName.Add(data2[2]);
                        DataStorage.pendingFriendRequestPoints.Add(data2[3]);
                    }
                }
            }
            loadPendingFriendRequestResponse = true;
        }
    }

    /// <summary>
    /// Accepts the friend requests in DataStorage.friendsRequestIDS_ToManage. A good reply is
    /// "id,code,name,points"; a second field of "CANCELED" means the request no longer stands.
    /// </summary>
    IEnumerator AddFriend()
    {
        addFriend = false;
        addFriendResponse = false;
        addFriendStatus = false;

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", DataStorage.friendsRequestIDS_ToManage);

        WWW w = new WWW(DataStorage.server + "/AddFriend.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();

        Debug.Log("ADD FRIEND "+result);

        // Replies shorter than two characters, or containing "error", are reported as a failed add
        // without any parsing.
        if (result.Contains("error") || result.Length < 2)
        {
            addFriendResponse = true;
            addFriendStatus = false;
        }
        else
        {
            string[] data = result.Split(new char[] { ',' });

            if (data[1] == "CANCELED")
            {
                addFriendResponse = true;
                addFriendStatus = false;
            }
            else
            {
                // A non-positive id still reports success, but adds nothing to the four friend
                // lists.
                if (int.Parse(data[0]) > 0)
                {
                    Debug.Log("COrrect");
                    DataStorage.friendID.Add(data[0]);
                    DataStorage.friendCode.Add(data[1]);
                    DataStorage.friendProfileName.Add(data[2]);
                    DataStorage.friendPoints.Add(data[3]);
                }

                addFriendResponse = true;
                addFriendStatus = true;
            }
        }




    }

    /// <summary>
    /// Adds the user picked from the search results (userFoundIdSelected). The reply is parsed like
    /// AddFriend's but has no "CANCELED" check; it waits for the request by polling isDone at the
    /// end of each frame.
    /// </summary>
    IEnumerator AddFriendFromDatabase()
    {
        addFriend = false;
        addFriendResponse = false;
        addFriendStatus = false;

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", DatabaseManager.userFoundIdSelected);

        WWW w = new WWW(DataStorage.server + "/AddFriendFromDatabase.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();

        Debug.Log("Adding "+result);

        if (result.Contains("error") || result.Length < 2)
        {
            addFriendResponse = true;
            addFriendStatus = false;
        }
        else
        {
            string[] data = result.Split(new char[] { ',' });

            if (int.Parse(data[0]) > 0)
            {
                Debug.Log("COrrect");
                DataStorage.friendID.Add(data[0]);
                DataStorage.friendCode.Add(data[1]);
                DataStorage.friendProfileName.Add(data[2]);
                DataStorage.friendPoints.Add(data[3]);
            }

            addFriendResponse = true;
            addFriendStatus = true;
        }




    }

    /// <summary>
    /// Lets other code record a failed news attempt; GetNews stops requesting once the count
    /// exceeds 5.
    /// </summary>
    public static void increaseGetNewsRetriaes()
    {
        getNewsRetries = getNewsRetries + 1;
    }

    /// <summary>
    /// Searches users by searchValue and refills the four usersFound lists. "notfound90" counts as
    /// a successful search with no results, while an empty or error reply sets the status to false.
    /// </summary>
    IEnumerator SearchUsersOnDatabase()
    {
        searchUsersOnDatabase = false;
        searchUsersOnDatabaseResponse = false;
        searchUsersOnDatabaseStatus = false;
        DataStorage.usersFoundID.Clear();
        DataStorage.usersFoundCode.Clear();
        DataStorage.usersFoundProfileName.Clear();
        DataStorage.usersFoundPoints.Clear();
        CreateRandomKeyBasedOnTime();
        string searchVal = searchValue;
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", searchVal);

        WWW w = new WWW(DataStorage.server + "/SearchUserOnDatabase.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        Debug.Log("SEARCH " + result);

        if (result.Contains("error") || result == string.Empty)
        {
            searchUsersOnDatabaseResponse = true;
            searchUsersOnDatabaseStatus = false;
        }
        else if(result == "notfound90")
        {
            searchUsersOnDatabaseResponse = true;
            searchUsersOnDatabaseStatus = true;
        }
        else
        {
            string[] data = result.Split(new char[] { '*' });
            for (int i = 0; i < data.Length - 1; i++)
            {
                string[] data2 = data[i].Split(new char[] { ',' });

                if (int.Parse(data2[0]) > 0)
                {
                    DataStorage.usersFoundID.Add(int.Parse(data2[0]));
                    DataStorage.usersFoundCode.Add(data2[1]);
                    DataStorage.usersFoundProfileName.Add(data2[2]);
                    DataStorage.usersFoundPoints.Add(data2[3]);
                }
            }

            searchUsersOnDatabaseResponse = true;
            searchUsersOnDatabaseStatus = true;
        }
    }

    /// <summary>
    /// Returns a value in [0, maxExclusive - 1] by reading four random bytes from the system
    /// cryptographic generator as an unsigned int and taking the remainder. A maxExclusive of 0
    /// makes the remainder throw DivideByZeroException.
    /// </summary>
    static int SecureRandomInt(int maxExclusive)
    {
        byte[] bytes = new byte[4];
        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            rng.GetBytes(bytes);
        }
        return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxExclusive);
    }

    /// <summary>
    /// Guest name generated by the last CreateAccount call, reused for the UsernameInfo
    /// registration and shown in the UI.
    /// </summary>
    string username;
    /// <summary>
    /// Creates a guest account in two requests. NewAccount_1.php receives the guest name and a
    /// BCrypt hash of the chosen password; if getUserId can decode an id from the reply,
    /// UsernameInfo.php registers the session key for that id. The response and status flags are
    /// set on every path.
    /// </summary>
    IEnumerator CreateAccount()
    {

        createAccount = false;
        createAccountResponse = false;
        createAccountStatus = false;

        // Two random numbers joined by "83", for example 123 and 456 give "12383456". This becomes
        // the session key.
        string validationKey = SecureRandomInt(999999999).ToString() + "83" + SecureRandomInt(999999999).ToString();
        CreateRandomKeyBasedOnTime();
        // The int overload of Random.Range excludes its maximum, so the suffix runs from 1111111
        // to 77777776, seven or eight digits.
        username = "Guest" + UnityEngine.Random.Range(1111111, 77777777);
        // BCrypt with cost factor 12; only the hash is posted, never the password itself.
        var hashPassword = BCrypt.Net.BCrypt.HashPassword(DataStorage.passwordCreateAccount, 12);
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", username);
        form.AddField("sendData_1", hashPassword);


        WWW w = new WWW(DataStorage.server + "/NewAccount_1.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();

        // Besides rejecting short or error replies, the length check guarantees that index 7
        // exists for the Substring below.
        if (result.Contains("error") || result.Length < 8)
        {
            createAccountResponse = true;
            createAccountStatus = false;
        }
        else
        {
            var status = int.Parse(result.Substring(7, 1));
            string id = getUserId(result);
            // The session key is stored as soon as a reply parses, before the id check decides
            // success.
            key = validationKey;

            // A decoded id of "0" is treated as a failed creation.
            if (id != "0")
            {
                form = new WWWForm();
                form.AddField("userName", username);
                form.AddField("code", id);
                form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
                form.AddField("soundValue", DataStorage.soundVolume.ToString());
                form.AddField("Id_Game", 2);
                form.AddField("Key_Session", validationKey);
                WWW w2 = new WWW(DataStorage.server + "/UsernameInfo.php", form);
                yield return w2;
                if (w2.error != null)
                {
                    print(w2.error);
                }
                // Zeroing timesAttacked also meets Update's condition for starting
                // UpdateProtectionStatus.
                DataStorage.timesAttacked = 0;
                windowManager.randomUsernameCreated = username;
                registerAd.usrname.text = username;
                createAccountResponse = true;
                createAccountStatus = true;
            }
            else
            {
                createAccountResponse = true;
                createAccountStatus = false;
            }
        }
    }

    /// <summary>
    /// Logs in without sending the password. The server returns "hash,encodedId", the password
    /// typed by the user is checked locally against the hash with BCrypt, and only then is the id
    /// decoded and a new session key registered through UsernameInfo.php.
    /// </summary>
    IEnumerator LoginAccount()
    {
        loginAccount = false;
        loginAccountResponse = false;
        loginAccountStatus = false;

        string validationKey = SecureRandomInt(999999999).ToString() + "83" + SecureRandomInt(999999999).ToString();
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("Username", loginAccountNameValue);


        WWW w = new WWW(DataStorage.server + "/LoginAccount_1.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
        var loginReply = result.Split(','); 
        // Short-circuit evaluation means Verify runs only on a non-empty reply without "error".
        // Any mismatch is turned into "-1" below, so a bad password and a bad reply give the same
        // message.
        bool passwordIsCorrect = result != string.Empty && !result.Contains("error") && BCrypt.Net.BCrypt.Verify(loginAccountPasswordValue, loginReply[0]);
        string result2 = result;

        if(passwordIsCorrect)
        {
            result = loginReply[1];
            result2 = result;
        }
        else
        {
            result = "-1";
            result2 = "-1";
        }



        if (result.Contains("error") || result == "-1")
        {
            DataStorage.Account_Status_Info1 = "Username or password is incorrect, please try again";
            loginAccountResponse = true;
            loginAccountStatus = false;
        }
        else
        {
            // A second field of "4" is reported as the user limit and stops the login before the
            // id is decoded.
            if (result == "4")
            {
                DataStorage.Account_Status_Info1 = "User limit reached [4], please contact support";
                loginAccountResponse = true;
                loginAccountStatus = false;
            }
            else
            {
                // getUserId returns "-1" when its glyph matching finds nothing, and that is
                // reported the same way as a wrong password.
                string id = getUserId(result2);

                if (id != "-1")
                {
                    form = new WWWForm();
                    form.AddField("userName", loginAccountNameValue);
                    form.AddField("code", id);
                    form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
                    form.AddField("soundValue", DataStorage.soundVolume.ToString());
                    form.AddField("Id_Game", 2);
                    form.AddField("Key_Session", validationKey);
                    WWW w2 = new WWW(DataStorage.server + "/UsernameInfo.php", form);
                    yield return w2;
                    if (w2.error != null)
                    {
                        print(w2.error);
                    }
                    // Unlike CreateAccount, the session key is stored only after the id decodes
                    // and the registration request has returned.
                    DataStorage.loginID = int.Parse(id);
                    key = validationKey;
                    loginAccountResponse = true;
                    loginAccountStatus = true;
                }
                else
                {
                    DataStorage.Account_Status_Info1 = "Username or password is incorrect, please try again";
                    loginAccountResponse = true;
                    loginAccountStatus = false;
                }
            }
        }
    }

    /// <summary>
    /// Downloads the save for DataStorage.profileID. Sync_Database and Verified_Data mark a sync in
    /// progress, and every reply path restores them to false and true. A decoded reply whose third
    /// field is positive is passed to RetriveHardSaveDataCore.
    /// </summary>
    IEnumerator LoadProfile()
    {
        loadProfile = false;
        loadProfileResponse = false;
        loadProfileStatus = false;

        form = new WWWForm();
        form.AddField("player_ID_Requesting_Data", DataStorage.profileID);

        WWW w = new WWW(DataStorage.server + "/LoadProfileDatabase2.php", form);
        DataStorage.Sync_Database = true;
        DataStorage.Verified_Data = false;
        // datasync is set only once a session key exists, that is, after CreateAccount or
        // LoginAccount has run in this session.
        if (key != "")
            DataStorage.datasync = true;
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
        if (result.Contains("error") || result == string.Empty)
        {
            loadProfileResponse = true;
            loadProfileStatus = false;
            DataStorage.Verified_Data = true;
            DataStorage.Sync_Database = false;
        }
        else
        {
            // Goes through the "base64" path of DecodeBase64, which also strips the HTML wrapper
            // tags. Field 2 of the comma-split text must parse as an int, otherwise int.Parse
            // throws.
            string Decoded_Text = DecodeBase64("base64", result);
            string[] result2 = Decoded_Text.Split(new char[] { ',' });
            if (int.Parse(result2[2]) > 0)
            {
                RetriveHardSaveDataCore(Decoded_Text);
                // The marker means the key stored in the save differs from this session's key. The
                // load is reported as failed and the marker is cleared so it is not read twice.
                if (DataStorage.windowData == "SEND_SESSION_CHECK_ERROR")
                {
                    DataStorage.New_Profile = false;
                    loadProfileStatus = false;
                    DataStorage.Verified_Data = true;
                    DataStorage.Sync_Database = false;
                    DataStorage.windowData = "";
                    DataStorage.datasync2 = false;
                }
                else
                {
                    DataStorage.New_Profile = true;
                    DataStorage.Verified_Data = true;
                    DataStorage.Sync_Database = false;
                    DataStorage.datasync2 = false;
                    loadProfileStatus = true;
                }
                loadProfileResponse = true;
            }
            else
            {
                loadProfileResponse = true;
                DataStorage.Verified_Data = true;
                DataStorage.Sync_Database = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds DataStorage.hardSaveData, then posts "profileID,key,blob". Example: profile 42 with
    /// key "12383456" sends "42,12383456," followed by the pipe-separated blob. Only a reply
    /// containing "error" is treated as a failure.
    /// </summary>
    IEnumerator SaveProfile()
    {
        {
            saveProfile = false;
            saveProfileResponse = false;
            DataStorage.Sync_Database = true;
            DataStorage.Verified_Data = false;
            Dragons_Save_DATA();
            string Save_Info = DataStorage.profileID.ToString() + "," + key + "," + DataStorage.hardSaveData;
            form = new WWWForm();
            form.AddField("player_ID_Saving_Data", DataStorage.profileID);
            form.AddField("Save_Info_1", Save_Info);

            WWW w = new WWW(DataStorage.server + "/SaveProfileDatabase2.php", form);
            yield return w;
            if (w.error != null)
            {
                print(w.error);
            }
            string result = w.text.Trim();
            if (result.Contains("error"))
            {
                saveProfileResponse = true;
                DataStorage.Sync_Database = false;
                DataStorage.Verified_Data = true;

            }
            else
            {
                DataStorage.Verified_Data = true;
                DataStorage.Sync_Database = false;
                // The chained assignment sets both saveProfileResponse and New_Profile to true.
                saveProfileResponse = DataStorage.New_Profile = true;
            }


        }
    }

    float framesToWait;
    /// <summary>
    /// Waits a few frames, then requests the news for the profile with the session key, counting
    /// failures in getNewsRetries. Once the count exceeds 5 it stops asking and publishes an empty
    /// news state with status -1, so the UI can continue.
    /// </summary>
    public IEnumerator GetNews()
    {
        print("Begingin corotine to get news from server");
        newsReady = false;
        // Waits 5 frames when an App_Info component is on the same object and 15 otherwise.
        if(GetComponent<App_Info>() != null)
        {
            framesToWait = 5;
        }
        else
        {
            framesToWait = 15;
        }
            

        for(float i = 0; i < framesToWait; i++)
        {
            yield return null;
        }

        if (getNewsRetries > 5)
        {
            newsReady = true;
            GetComponent<GetNewsFromServer>().status = -1;
            GetComponent<GetNewsFromServer>().content = "";
            GetComponent<GetNewsFromServer>().buttons = "";
            GetComponent<GetNewsFromServer>().countDownContent = "";
            print("Attempted to get news from server 5 times but failed");
        }
        else
        {
            WWWForm form = new WWWForm();

            CreateRandomKeyBasedOnTime();
            form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
            form.AddField("Account_ProfileID", DataStorage.profileID);
            form.AddField("Devices_Used_Sync", DataStorage.Trigger);
            form.AddField("Key_Session", key);
            form.AddField("App", "true");
            WWW w = new WWW(DataStorage.server + "/GetNews.php", form);
            yield return w;
            if (w.error != null)
            {
                getNewsRetries = getNewsRetries + 1;
                print(w.error);
            }

            // Any non-empty reply resets the failure count, even if it contains "error"; such
            // replies produce the empty news state instead of being parsed.
            if (string.IsNullOrEmpty(w.text))
            {
                getNewsRetries = getNewsRetries + 1;
                print("Attempted to get news from server but failed");
            }
            else
            {
                getNewsRetries = 0;
                string result = w.text.Trim();
                if (result.Contains("error"))
                {
                    newsReady = true;
                    GetComponent<GetNewsFromServer>().status = -1;
                    GetComponent<GetNewsFromServer>().content = "";
                    GetComponent<GetNewsFromServer>().buttons = "";
                    GetComponent<GetNewsFromServer>().countDownContent = "";
                    print("Success in reading news from server Server Result contains error");
                }
                else
                {
                    newsReady = true;
                    Show_News_Text_Need_Security(result);
                }
            }
        }
    }

    /// <summary>
    /// Decodes the news reply into comma-separated fields, with the segment count from
    /// GetSegmentsNameText shifting the later indexes. Three blocks handle the top, bottom and
    /// countdown segments, each writing status, content and buttons into GetNewsFromServer unless
    /// DataStorage.NewBadge is set.
    /// </summary>
    async void Show_News_Text_Need_Security(string encodedNews)
    {
        windowManager.counterForNewsLoadAttempt = 0;
        windowManager.continueWithResult = false;
        windowManager.titleText.fontSize = 108;
        string Decoded_Text = DecodeBase64("base64", encodedNews);
        string[] result2 = Decoded_Text.Split(new char[] { ',' });

        // GetSegmentsNameText returns 0 when the count cannot be read, which collapses the
        // bottom-segment offset onto the top-segment index.
        int Total_Segments = GetSegmentsNameText(Decoded_Text);

        if (result2[6] != "0")
        {
            // If the Network_Info component still has an Invoke pending, the same connection alert
            // is shown and the Invoke is cancelled. The bottom and countdown blocks repeat this
            // check.
            if (net.IsInvoking())
            {
                GetComponent<Network_Info>().on_Window = 1;
                GetComponent<Network_Info>().descriptionWindow.text = DataStorage.Connection_Messages[1].Replace("<br>", "\n");
                GetComponent<Network_Info>().titleText.text = "Connection Alert";
                GetComponent<Network_Info>().appear_anim.enabled = true;
                DataStorage.Error_Internet = 0;
                windowManager.continueWithResult = true;
                net.CancelInvoke();
            }

            ////////////////////////
            ///// Top Segment //////
            ////////////////////////
            if (result2[4].Equals("1"))
            {
                if (!string.IsNullOrEmpty(result2[7]))
                {
                    if (!DataStorage.NewBadge)
                    {
                        GetComponent<GetNewsFromServer>().status = int.Parse(result2[4]);
                        // The record is split on commas, so commas inside the content travel as
                        // "<>" and are restored here, while "<br>" becomes a newline.
                        GetComponent<GetNewsFromServer>().content = result2[7].Replace("<>", ",").Replace("<br>", "\n");
                        GetComponent<GetNewsFromServer>().buttons = result2[5];
                    }
                }
            }
        }


        if (result2[5] != "0")
        {
            if (net.IsInvoking())
            {
                GetComponent<Network_Info>().on_Window = 1;
                GetComponent<Network_Info>().descriptionWindow.text = DataStorage.Connection_Messages[1].Replace("<br>", "\n");
                GetComponent<Network_Info>().titleText.text = "Connection Alert";
                GetComponent<Network_Info>().appear_anim.enabled = true;
                DataStorage.Error_Internet = 0;
                windowManager.continueWithResult = true;
                net.CancelInvoke();
            }

            ////////////////////////
            ///// Bottom Segment //////
            ////////////////////////
            if (result2[5].Equals("1"))
            {
                // The bottom content sits after the top segment's fields: with Total_Segments 2 it
                // is read from index 9.
                if (!String.IsNullOrEmpty(result2[7 + Total_Segments]))
                {
                    if (!DataStorage.NewBadge)
                    {
                        GetComponent<GetNewsFromServer>().status = int.Parse(result2[5]);
                        GetComponent<GetNewsFromServer>().content = result2[7+Total_Segments].Replace("<>", ",").Replace("<br>", "\n");
                        GetComponent<GetNewsFromServer>().buttons = result2[6];
                    }
                }
            }
        }


        if (result2[7] != "0")
        {
            if (net.IsInvoking())
            {
                GetComponent<Network_Info>().on_Window = 1;
                GetComponent<Network_Info>().descriptionWindow.text = DataStorage.Connection_Messages[1].Replace("<br>", "\n");
                GetComponent<Network_Info>().titleText.text = "Connection Alert";
                GetComponent<Network_Info>().appear_anim.enabled = true;
                DataStorage.Error_Internet = 0;
                windowManager.continueWithResult = true;
                net.CancelInvoke();
            }

            ////////////////////////
            ///// COUNTDOWN Segment //////
            ////////////////////////
            if (result2[7].Equals("1"))
            {
                // The countdown content also skips the reset and upon-close segment counts.
                // Example: Total_Segments 2, Segmets_Reset 1 and Segments_UponClose 1 read the
                // content from index 11, the buttons from 7 and the countdown text from 13.
                if (!String.IsNullOrEmpty(result2[7 + Total_Segments + DataStorage.Segmets_Reset + DataStorage.Segments_UponClose]))
                {
                    if (!DataStorage.NewBadge)
                    {
                        GetComponent<GetNewsFromServer>().status = int.Parse(result2[7]);
                        GetComponent<GetNewsFromServer>().content = result2[7 + Total_Segments + DataStorage.Segmets_Reset + DataStorage.Segments_UponClose].Replace("<>", ",").Replace("<br>", "\n");
                        GetComponent<GetNewsFromServer>().buttons = result2[5 + DataStorage.Segmets_Reset + DataStorage.Segments_UponClose];
                        GetComponent<GetNewsFromServer>().countDownContent = result2[9 + Total_Segments + DataStorage.Segmets_Reset + DataStorage.Segments_UponClose];
                    }
                }
            }
        }

        await System.Threading.Tasks.Task.Delay(1);
    }
    /// <summary>
    /// Public entry point for other components; it always sends tree 0.
    /// </summary>
    public void updateTreeInfoFromServer()
    {
        StartCoroutine(UpdateTreeInfo(0));
    }

    /// <summary>
    /// Sends tree id's fruit flag and production time in sendData_0, and its seconds alive and the
    /// id in sendData_1. Each string starts with the digit counts of its two values, then nine
    /// slots with the values in slot four. Example for tree 0 with flag 1 and time 20: "12", four
    /// glyphs, "120", four glyphs.
    /// </summary>
    IEnumerator UpdateTreeInfo(int id)
    {
        string[] data = new string[2];
        data[0] = DataStorage.plantFruitsReady[id].ToString().Length.ToString() + DataStorage.plantTimeToProduceFruit[id].ToString().Length.ToString();
        data[1] = DataStorage.treeSecondsAlive[id].ToString().Length.ToString() + id.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data[0] = data[0] + DataStorage.plantFruitsReady[id].ToString() + DataStorage.plantTimeToProduceFruit[id].ToString();
                data[1] = data[1] + DataStorage.treeSecondsAlive[id].ToString() + id.ToString();
            }
            else
            {
                data[0] = data[0] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                data[1] = data[1] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data[0]);
        form.AddField("sendData_1", data[1]);

        WWW w = new WWW(DataStorage.server + "/UpdateTreeInfo.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        // A reply other than "success" after tutorial step 16 raises updateDragonInitialInfo,
        // which Update sends on the next frame.
        if (result != "success" && DataStorage.tutorialStep > 16)
        {
            updateDragonInitialInfo = true;
        }

    }

    /// <summary>
    /// Sends the dragon's lives in the nine-slot format. Example: 3 lives give "1", four glyphs,
    /// "3", four glyphs. Any reply other than "success" raises the flag again, so Update resends on
    /// the next frame.
    /// </summary>
    IEnumerator UpdateDragonLives()
    {
        updateDragonLives = false;
        string data = DataStorage.dragonLives.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.dragonLives.ToString();
            }
            else
            {
                data = data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);

        WWW w = new WWW(DataStorage.server + "/UpdateDragonLives.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        if (result != "success")
        {
            updateDragonLives = true;
        }
        Debug.Log("UPDATE DRAGON HEARTS "+result);
    }
    /// <summary>
    /// Sends 1 or 0 for sick and the sick timer. Example: sick with timer 1000 gives header "14"
    /// and payload "11000"; healthy with timer -1 gives header "12" and payload "0-1". A reply
    /// other than "success" raises the flag for a resend.
    /// </summary>
    IEnumerator UpdateSickStatus()
    {
        updateSickStatus = false;
        int number = 0;
        if (DataStorage.dragonIsSick)
        {
            number = 1;
        }
        else
        {
            number = 0;
        }
        string data = number.ToString().Length.ToString() + DataStorage.dragonSickTimer.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + number.ToString() + DataStorage.dragonSickTimer.ToString();
            }
            else
            {
                data = data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);

        WWW w = new WWW(DataStorage.server + "/UpdateSickStatus.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        if (result != "success")
        {
            updateSickStatus = true;
        }
        Debug.Log("UPDATE DRAGON SICK " + result);
    }

    /// <summary>
    /// Clears the three change flags before the request so Update starts it only once. The reply is
    /// not checked, so a failed send is not retried.
    /// </summary>
    IEnumerator UpdateAudioSettings()
    {
        if (DataStorage.bgMusicChanged)
        {
            DataStorage.bgMusicChanged = false;
        }
        if (DataStorage.bgSoundsChanged)
        {
            DataStorage.bgSoundsChanged = false;
        }
        if (DataStorage.mainMusicVolumeChanged)
        {
            DataStorage.mainMusicVolumeChanged = false;
        }
        // The flags are sent inverted: 0 when music or sounds are on and 1 when they are off.
        int data1 = 0;
        int data2 = 0;
        if(DataStorage.bgMusic)
        {
            data1 = 0;
        }
        else
        {
            data1 = 1;
        }
        if(DataStorage.bgSounds)
        {
            data2 = 0;
        }
        else
        {
            data2 = 1;
        }


        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data1);
        form.AddField("sendData_1", data2);
        form.AddField("sendData_2", DataStorage.mainMusicVolume);

        WWW w = new WWW(DataStorage.server + "/UpdateAudioSettings.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
    }

    /// <summary>
    /// Sends the number of touched special eggs followed by a literal 1. Example: 3 eggs give
    /// header "11" and payload "31", because adding the int 1 to a string appends "1". The
    /// specialEggsTouched list itself is not changed here.
    /// </summary>
    public IEnumerator UpdateTouchedEggs()
    {

        WWWForm form = new WWWForm();
        string data = DataStorage.specialEggsTouched.Count.ToString().Length.ToString() + 1.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.specialEggsTouched.Count.ToString() + 1;
            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        Debug.Log("TOUCHED EGGS DATA "+data);
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data);

        WWW w = new WWW(DataStorage.server + "/UpdateTouchedEggs.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
        // A reply other than "success" sets updateTouchedEggsResponse; nothing in this method
        // starts a resend.
        if(result != "success")
        {
            updateTouchedEggsResponse = true;
        }

        Debug.Log("UPDATE TOUCHED REQUEST " + result);


    }

    /// <summary>
    /// Sends the emerald balance in the nine-slot format, for example 250 gives header "3" and
    /// payload "250". Unlike most senders, only a reply containing "error" raises the flag for a
    /// retry; other non-"success" replies are accepted.
    /// </summary>
    public IEnumerator UpdateEmeralds()
    {
        updateEmeralds = false;
        CreateRandomKeyBasedOnTime();
        string data = DataStorage.userEmeralds.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.userEmeralds.ToString();

            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data);
        
        WWW w = new WWW(DataStorage.server + "/UpdateUserEmeralds.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        if(result.Contains("error"))
        {
            updateEmeralds = true;
        }

        Debug.Log("emeralds updtate status " + result);


    }

    /// <summary>
    /// Sends a fixed value: header "11" declares two one-digit values, and slot four carries "11".
    /// A reply other than "success" raises updateButton1 for a resend.
    /// </summary>
    public IEnumerator UpdateButton1()
    {
        updateButton1 = false;
        WWWForm form = new WWWForm();        
        CreateRandomKeyBasedOnTime();
        string data = "11";
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + "11";

            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data);

        WWW w = new WWW(DataStorage.server + "/UpdateButton1.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
        if(result != "success")
        {
            updateButton1 = true;
        }
        Debug.Log("UPDATE BUTTON " + result);


    }

    /// <summary>
    /// Sends gender, template and the six modifiers as four pairs, each with its own two-digit
    /// length header. The reply is read but not checked, so nothing is retried.
    /// </summary>
    public IEnumerator UpdateDragonInitialInfo()
    {
        string[] data = new string[4];
        data[0] = DataStorage.dragonGender.ToString().Length.ToString() + DataStorage.dragonTemplate.ToString().Length.ToString();
        data[1] = DataStorage.modifier1.ToString().Length.ToString() + DataStorage.modifier2.ToString().Length.ToString();
        data[2] = DataStorage.modifier3.ToString().Length.ToString() + DataStorage.modifier4.ToString().Length.ToString();
        data[3] = DataStorage.modifier5.ToString().Length.ToString() + DataStorage.modifier6.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data[0] = data[0] + DataStorage.dragonGender.ToString() + DataStorage.dragonTemplate.ToString();
                data[1] = data[1] + DataStorage.modifier1.ToString() + DataStorage.modifier2.ToString();
                data[2] = data[2] + DataStorage.modifier3.ToString() + DataStorage.modifier4.ToString();
                data[3] = data[3] + DataStorage.modifier5.ToString() + DataStorage.modifier6.ToString();
            }
            else
            {
                data[0] = data[0] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                data[1] = data[1] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                data[2] = data[2] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                data[3] = data[3] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data[0]);
        form.AddField("sendData_1", data[1]);
        form.AddField("sendData_2", data[2]);
        form.AddField("sendData_3", data[3]);

        WWW w = new WWW(DataStorage.server + "/UpdateDragonInitialInfo.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();

    }

    /// <summary>
    /// Clears both tutorial change flags before the request. Example: step 7 with 3 completed steps
    /// gives header "11" and payload "73".
    /// </summary>
    public IEnumerator updateTutorialSteps()
    {
        Debug.Log("UPDATE tutorasil step send a -"+DataStorage.tutorialStep);
        DataStorage.tutorialStepChanged = false;
        DataStorage.tutorialCompletedStepsChanged = false;
        CreateRandomKeyBasedOnTime();
        string data = DataStorage.tutorialStep.ToString().Length.ToString() + DataStorage.tutorialCompletedSteps.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.tutorialStep.ToString() + DataStorage.tutorialCompletedSteps.ToString();

            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);
       
        WWW w = new WWW(DataStorage.server + "/UpdateTutorialSteps.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
    }

    private int lastLoginTime;
    private long epoch;
    public static int seconds;
    public int offlineSeconds;
    /// <summary>
    /// Returns the whole seconds between now and the LastLoginTime stored in PlayerPrefs. The
    /// current time is taken in milliseconds since 1970 UTC, and the difference is divided by 1000
    /// in integer arithmetic. Example: now 5000 and stored 2000 give 3. PlayerPrefs.GetInt returns
    /// 0 for a missing key, so without a stored value the whole time since 1970 counts.
    /// </summary>
    int GetSecondsDiffFromLastLogin()
    {
        lastLoginTime = PlayerPrefs.GetInt("LastLoginTime");
        epoch = (long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalMilliseconds;

        Debug.Log("localTime:" + epoch + " " + lastLoginTime);
        this.offlineSeconds = (int)((epoch - lastLoginTime)/1000);
        Debug.Log("LocalTimeDiff: " + offlineSeconds);
        return offlineSeconds;
    }

    /// <summary>
    /// Trims first, and All is true for an empty sequence, so an empty or all-space string counts
    /// as letters only.
    /// </summary>
    public bool lettersOnly(string text)
    {
        return text.Trim().All(char.IsLetter);
    }
    /// <summary>
    /// Clears endOfNewbieProtection before the request, then sends the protection value followed by
    /// a constant 99. For a one-character value v the header is "12" and the payload is v followed
    /// by "99".
    /// </summary>
    public IEnumerator UpdateProtectionStatus()
    {
        Debug.Log("SENDING PROTECTION STATUS");
        DataStorage.endOfNewbieProtection = false;
        CreateRandomKeyBasedOnTime();
        string data;
        data = DataStorage.newPlayerProtection.ToString().Length.ToString()+99.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.newPlayerProtection.ToString()+ 99.ToString();
            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);

        WWW w = new WWW(DataStorage.server + "/UpdateProtectionStatus.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
    }

    /// <summary>
    /// Sends the bundle multiplier and the double-bundle timer as a pair with a two-digit length
    /// header. Example: multiplier 2 and timer 600 give header "13" and payload "2600".
    /// </summary>
    public IEnumerator UpdateBundleMultiplier()
    {
        Debug.Log("SENDING BUNDDLE MULTIPLIER");
        DataStorage.endOfNewbieProtection = false;
        WWWForm form = new WWWForm();
        CreateRandomKeyBasedOnTime();
        string data;
        data = DataStorage.bundlesMultiplier.ToString().Length.ToString() + DataStorage.doubleBundleTimer.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.bundlesMultiplier.ToString() + DataStorage.doubleBundleTimer.ToString();
            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);
        

        WWW w = new WWW(DataStorage.server + "/UpdateBundleMultiplier.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
    }

    /// <summary>
    /// Sends a literal "-1" with dailyTaskToUpdateID. Example: id 3 gives header "21" and payload
    /// "-13". The reply is only logged.
    /// </summary>
    public IEnumerator UpdateDailyTasksStatus()
    {
        updateDailyTaskStatus = false;
        CreateRandomKeyBasedOnTime();
        string data;
        data = "-1".Length.ToString() + dailyTaskToUpdateID.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + "-1" + dailyTaskToUpdateID.ToString();
            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);

        WWW w = new WWW(DataStorage.server + "/UpdateDailyTaskStatus.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        Debug.Log("RESPONSE FOR UPDATE "+result);

    }

    /// <summary>
    /// dailyTaskToUpdateID must be a valid index into dailyTasksProgress. Example: progress 12 for
    /// task 3 gives header "21" and payload "123". updateDailyTaskProgressResponse is set whatever
    /// the reply says.
    /// </summary>
    public IEnumerator UpdateDailyTaskProgress()
    {
        updateDailyTaskProgress = false;
        CreateRandomKeyBasedOnTime();
        string data;
        data = DataStorage.dailyTasksProgress[dailyTaskToUpdateID].ToString().Length.ToString() + dailyTaskToUpdateID.ToString().Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data = data + DataStorage.dailyTasksProgress[dailyTaskToUpdateID].ToString() + dailyTaskToUpdateID.ToString();
            }
            else
            {
                data = "" + data + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData", data);

        WWW w = new WWW(DataStorage.server + "/UpdateDailyTaskProgress.php", form);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            Debug.LogError(w.error);
        }
        string result = w.text.Trim();
        updateDailyTaskProgressResponse = true;
    }

    public IEnumerator UpdateDragonHunger()
    {
        CreateRandomKeyBasedOnTime();

        string[] data = new string[2];
        // DayOfWeek is an int-backed enum whose hash code is its value, so the day number runs
        // from 1 (Sunday) to 7 (Saturday), in local time. Example: hunger 50 on a Monday gives
        // header "21" and payload "502".
        data[0] = DataStorage.currentLocalHunger.ToString().Length.ToString() + (DateTime.Now.DayOfWeek.GetHashCode() + 1).ToString().Length.ToString();
        // keyName is already a string, so its Length serves directly as the second length digit.
        data[1] = DataStorage.randomFood.ToString().Length.ToString() + DataStorage.keyName.Length.ToString();
        for (int i = 0; i < 9; i++)
        {
            if (i == 4)
            {
                data[0] = data[0] + DataStorage.currentLocalHunger.ToString() + (DateTime.Now.DayOfWeek.GetHashCode() + 1).ToString();
                data[1] = data[1] + DataStorage.randomFood.ToString() + DataStorage.keyName;
            }
            else
            {
                data[0] = "" + data[0] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
                data[1] = "" + data[1] + glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
            }
        }

        WWWForm form = new WWWForm();
        form.AddField("randomKey", this.codedHour + this.codedMinute + DataStorage.randomKey);
        form.AddField("sendData_0", data[0]);
        form.AddField("sendData_1", data[1]);

        WWW w = new WWW(DataStorage.server + "/UpdateDragonHunger.php", form);
        yield return w;
        if (w.error != null)
        {
            print(w.error);
        }
        string result = w.text.Trim();
        Debug.Log("UPDATE DRAGON HUNGER " + result);
    }
    /// <summary>
    /// Dispatches on the method name: "base32" and "base64" each pick a decoder, and any other name
    /// yields an empty string.
    /// </summary>
    public string DecodeBase64(string method, string str)
    {
        if (method == "base32")
        {
            return decodeBase32(str);
        }
        else if (method == "base64")
        {
            return decodeBase64(str);
        }
        return "";
    }

    /// <summary>
    /// Reads the decoded profile text as comma fields. If field 0 is not "-1" and field 1 matches
    /// the session key, field 3 is loaded as the save; a key mismatch leaves the
    /// SEND_SESSION_CHECK_ERROR marker for LoadProfile. A "-1" reply containing "&lt;BR&gt;" is
    /// passed on whole in windowData, and fewer than four fields clear it.
    /// </summary>
    public void RetriveHardSaveDataCore(string data)
    {
        string[] datas = data.Split(',');
        if (datas.Length > 3)
        {
            if (datas[0] != "-1")
            {
                if (key == datas[1])
                {
                    SplitInformationData(datas[3]);
                }
                else
                {
                    DataStorage.New_Profile = false;
                    DataStorage.windowData = "SEND_SESSION_CHECK_ERROR";
                }
            }
            else
            {
                if (data.Contains("<BR>"))
                {
                    DataStorage.New_Profile = false;
                    DataStorage.windowData = data;
                }
            }
        }
        else
        {
            DataStorage.New_Profile = false;
            DataStorage.windowData = "";
        }
    }

    /// <summary>
    /// Loads the pipe-separated save blob into DataStorage: settings and currency in fields 0 to
    /// 18, daily tasks from field 25, then the dragon visit schedule after the task block.
    /// </summary>
    public void SplitInformationData(string DATA)
    {
        string[] sd = DATA.Split('|');
        bool done;

        // A blob with 24 or fewer fields is ignored completely, leaving every DataStorage value as
        // it was.
        if (sd.Length > 24)
        {
            // Tutorial values are taken from the blob only while a local tutorial change is
            // pending, and the pending flags are cleared at the same time.
            if(DataStorage.tutorialStepChanged || DataStorage.tutorialCompletedStepsChanged)
            {
                DataStorage.tutorialStep = int.Parse(sd[0]);
                DataStorage.tutorialCompletedSteps = int.Parse(sd[1]);
                DataStorage.tutorialStepBG = DataStorage.tutorialStep;
                DataStorage.tutorialStepChanged = false;
                DataStorage.tutorialCompletedStepsChanged = false;
            }
            DataStorage.soundVolume = float.Parse(sd[2], CultureInfo.InvariantCulture.NumberFormat);
            // Offline gains are added to the stored totals and then zeroed, so they are applied
            // once. Dragons_Save_DATA subtracts them while they are still nonzero.
            DataStorage.userGems = Int32.Parse(sd[3]) + offlineAdditionGems;
            DataStorage.userEmeralds = Int32.Parse(sd[4]) + offlineAdditionEmeralds;
            offlineHunger = DataStorage.playerHunger;
            offlineAdditionHunger = DataStorage.dragonActualHunger;
            offlineAdditionEmeralds = 0;
            offlineAdditionGems = 0;
            offlineHunger = DataStorage.playerHunger;
            DataStorage.personalPrincess = Boolean.Parse(sd[5]);
            DataStorage.personalDragon = Boolean.Parse(sd[6]);
            DataStorage.dragonModesUnlocked = Boolean.Parse(sd[7]);
            // Styles are stored one higher than in memory and are brought back here, so a stored 1
            // becomes style 0.
            DataStorage.env_Style = Int32.Parse(sd[8]) - 1;
            DataStorage.treeSkinStyle = Int32.Parse(sd[9]) - 1;
            DataStorage.bundlesMultiplier = Int32.Parse(sd[15]);
           
            // Each stock flag defaults to true and becomes false only when its field starts with
            // "0,", for example "0,5"; a field starting "1," keeps it true.
            DataStorage.stock1 = true;
            done = !string.IsNullOrEmpty(sd[10]);
            if (done)
            {
                if (sd[10].Substring(0, 2) == "1,") { DataStorage.stock1 = true; }
                if (sd[10].Substring(0, 2) == "0,") { DataStorage.stock1 = false; }
            }
            DataStorage.stock2 = true;
            done = !string.IsNullOrEmpty(sd[11]);
            if (done)
            {
                if (sd[11].Substring(0, 2) == "1,") { DataStorage.stock2 = true; }
                if (sd[11].Substring(0, 2) == "0,") { DataStorage.stock2 = false; }
            }
            DataStorage.stock3 = true;
            done = !string.IsNullOrEmpty(sd[12]);
            if (done)
            {
                if (sd[12].Substring(0, 2) == "1,") { DataStorage.stock3 = true; }
                if (sd[12].Substring(0, 2) == "0,") { DataStorage.stock3 = false; }
            }
            DataStorage.stock4 = true;
            done = !string.IsNullOrEmpty(sd[13]);
            if (done)
            {
                if (sd[13].Substring(0, 2) == "1,") { DataStorage.stock4 = true; }
                if (sd[13].Substring(0, 2) == "0,") { DataStorage.stock4 = false; }
            }
            DataStorage.offensiveBoostOn = Boolean.Parse(sd[17]);
            DataStorage.defensiveBoostOn = Boolean.Parse(sd[18]);
            DataStorage.youtube_Reward = Int32.Parse(sd[14]);
            DataStorage.doubleBundleRemaining = int.Parse(sd[16]);
            offlineHunger = DataStorage.playerHunger;
            offlineAdditionHunger = DataStorage.dragonActualHunger;
            offlineAdditionEmeralds = 0;
            offlineAdditionGems = 0;
            offlineHunger = DataStorage.playerHunger;
            // Called after the style fields are set, so the theme update sees the loaded values.
            DataStorage.onNewthemeSet();
            if(DataStorage.youtube_Reward == 1)
            {
                // When the reward has already been claimed, the YouTube button is hidden if it is
                // present in the scene.
                GameObject.Find("YouTubeButton")?.SetActive(false);
            }

            // The task block holds count*4 fields starting at index 25: indexes, then ids, then
            // progress, with the fourth quarter unused. Example: a count of 1 reads the index from
            // 25, the id from 26 and the progress from 27.
            DataStorage.dailyTasksID.Clear();
            DataStorage.dailyTasksProgress.Clear();

            //////daily tasks
            int dailyTasksCount = int.Parse(sd[29]);
            for (int i = 0; i < dailyTasksCount * 4; i++)
            {
                if (i < dailyTasksCount)
                {
                    DataStorage.dailyTasksIndex.Add(int.Parse(sd[25+i]));
                }else if(i >= dailyTasksCount && i < dailyTasksCount * 2)
                {
                    DataStorage.dailyTasksID.Add(sd[25 + i]);
                }
                else if (i >= (dailyTasksCount * 2) && i < dailyTasksCount * 3)
                {
                    DataStorage.dailyTasksProgress.Add(int.Parse(sd[25+i]));
                }

            }

            //load dragon visits schedule

            DataStorage.dayShortcuts.Clear();
            // shortcutsUsedByDragon is cleared because Dictionary.Add below throws on a key that
            // already exists.
            DataStorage.startHours.Clear();
            DataStorage.endHours.Clear();
            DataStorage.visitSchedules.Clear();
            DataStorage.visitMinios.Clear();
            DataStorage.shortcutsUsedByDragon.Clear();

            // The length is concatenated with the int 1 as text, so a field of length 3 gives
            // "31".
            DataStorage.noVisitsToday = sd[30].Length.ToString() + 1;
            int dateTimeSplit = (dailyTasksCount * 4) + 25;
            // The schedule starts right after the task block. The three fields at offsets 2 to 4
            // are read as hours, minutes and seconds; for example "1", "30", "15" give 3600 + 1800
            // + 15 = 5415.
            DataStorage.noVisitSeconds = int.Parse(sd[dateTimeSplit + 2]) * 60 * 60;
            DataStorage.noVisitSeconds += int.Parse(sd[dateTimeSplit + 3]) * 60;
            DataStorage.noVisitSeconds += int.Parse(sd[dateTimeSplit + 4]);



            // Walks the schedule fields by offset from the start of the block: 0 is the current
            // day, 1 today, 3 a shortcut key, 4 the requested shortcuts, 5 and 6 the visit start
            // and end, 7 today's visits. The loop stops before the last field.
            for (int i = (dailyTasksCount*4)+25; i < sd.Length-1; i++)
            {
                int sdLength = (dailyTasksCount * 4) + 25;
                if (i-sdLength == 0)
                {
                    DataStorage.currentDay = int.Parse(sd[i]);
                }
                if (i - sdLength == 1)
                {
                    DataStorage.today = sd[i];
                }

                if (i-sdLength == 3)
                {
                    List<string> keys = new List<string>();
                    // Builds the sixteen keys "01" to "09" and then "10" to "16", zero-padded to
                    // two characters.
                    for (int o = 0; o < 16; o++)
                    {
                        if(o < 9)
                        {
                            keys.Add("0"+(o+1));
                        }
                        else
                        {
                            keys.Add((o + 1).ToString());
                        }
                    }
                    DataStorage.shortcutsUsedByDragon.Add(sd[i], keys);
                }
                if (i-sdLength == 4)
                {
                    DataStorage.todayShortcutsRequested = sd[i];
                }
                if (i - sdLength == 5)
                {
                    DataStorage.startOrLVisitTimeDatabase = sd[i];
                }
                if (i - sdLength == 6)
                {
                    DataStorage.endOfVisitTimeDatabase = sd[i];
                }
                if (i - sdLength == 7)
                {
                    DataStorage.todayVisits = sd[i];
                }
            }
            // The flag is cleared before the call, so the offline tree seeding runs once per
            // first-time tutorial.
            if(DataStorage.tutorialFirstTime)
            {
                DataStorage.tutorialFirstTime = false;
                AddNewTreeToDatabaseOffline();
            }
        }
    }

    /// <summary>
    /// The string that getUserId compares its letter-substituted prefix against.
    /// </summary>
    private string pass = "YOUR_RESPONSE_PASS_KEY";

    /// <summary>
    /// getUserId returns a result only while min is a valid index into glyphs.
    /// </summary>
    private int min = 999;

    /// <summary>
    /// getUserId overwrites this with the first ten characters of each decoded reply, so the
    /// initial value matters only before the first call.
    /// </summary>
    private string mixed = "?2#74$3%57&:5{";
    /// <summary>
    /// The prefix getUserId compares the decoded text against, both directly and after substituting
    /// glyphs into its non-letter characters.
    /// </summary>
    private string put = "(9(93*|_*|_";
    private string result22;
    /// <summary>
    /// Tags removed by removeUnacceptableTags with exact, case-sensitive matching; "&lt;P&gt;"
    /// would stay.
    /// </summary>
    private string[] unacceptable = new string[]{
		"<p>",
		"</p>",
		"<html>",
		"</html>",
		"<head>",
		"</head>",
		"<body>",
		"</body>"
	};

    /// <summary>
    /// The id is the decoded text from this index on; the literal's length is 5.
    /// </summary>
    private int equalsAmount = "5ec48".Length;
    /// <summary>
    /// Decodes a server reply and returns the user id part, or "-1" when no glyph substitution
    /// matches. mixed, min and result22 are fields rather than locals, so each call starts from
    /// whatever the previous call left in them.
    /// </summary>
    string getUserId(string str)
    {
        str = this.decodeBase64a(str);
        this.mixed = str.Substring(0, 10);
        List<string> find = new List<string>();
        // For every non-letter character of the prefix, the glyphs whose first character turns the
        // prefix into put are collected. The first match replaces that character in mixed, or "#"
        // when none matches.
        foreach (var c in mixed.Where(s => !char.IsLetter(s)).ToList())
        {
            find.Clear();
            foreach (var glyph in this.glyphs)
            {
                if (this.mixed.Replace(c, glyph.ToCharArray()[0]) == put)
                {
                    find.Add(glyph);
                }
            }
            if (find.Count == 0)
            {
                find.Add("#");
            }
            this.mixed = this.mixed.Replace("" + c, "" + find[0]);
            find.Remove(find[0]);
        }

        // A prefix equal to put accepts the remainder directly and sets min to 888, which the
        // return check below accepts only if it is a valid glyph index.
        if (str.Substring(0, 10) == this.put)
        {
            result22 = str.Substring(this.equalsAmount);
            this.min = 888;
        }

        // Tries the glyphs from the last to the first, replacing the prefix's letters one at a
        // time. A substitution that equals pass records the remainder and stores the glyph index
        // in min.
        for (int i = this.glyphs.Length - 1; i >= 0; i--)
        {
            string glyph2 = this.glyphs[i];
            string mixedPass = this.mixed;
            if (str.Substring(0, 10) != this.put)
            {
                foreach (char c in mixedPass.Where(s => char.IsLetter(s)).ToList())
                {
                    mixedPass = mixedPass.Replace("" + c, "" + glyph2);
                    if (mixedPass == pass)
                    {
                        result22 = str.Substring(this.equalsAmount);
                        this.min = i;
                    }
                }
            }

            if (this.min <= this.glyphs.Length - 1 && this.min >= 0)
            {
                return this.result22;
            }
        }

        // Reached when no glyph produced a valid min; callers treat "-1" as a failed decode.
        return "-1";


    }

    /// <summary>
    /// Calls Helper.FromBinary with "1" and 4 first, then Helper.Base64Decode with the digit string
    /// "0123456789abcdef".
    /// </summary>
    public string decodeBase64d(string msg)
    {
        string base64decoded = Helper.Base64Decode(Helper.FromBinary(msg, "1", 4), "0123456789abcdef");

        return base64decoded;
    }
    /// <summary>
    /// Applies the two Helper steps in the opposite order to decodeBase64d: Base64Decode first,
    /// then FromBinary with "1" and 8.
    /// </summary>
    public string decodeBase64a(string msg)
    {
        string fromBinary = Helper.FromBinary(Helper.Base64Decode(msg, "0123456789abcdef"), "1", 8);

        return fromBinary;
    }

    /// <summary>
    /// Runs the same two steps, in the same order, as decodeBase64d.
    /// </summary>
    public string decodeBase32(string encodedData)
    {

        string base64Decoded = Helper.Base64Decode(Helper.FromBinary(encodedData, "1", 4), "0123456789abcdef");
        return base64Decoded;
    }


    /// <summary>
    /// Same steps as decodeBase64a, followed by removal of the tags listed in unacceptable;
    /// DecodeBase64 uses it for "base64".
    /// </summary>
    private string decodeBase64(string msg)
    {
        string str = Helper.FromBinary(Helper.Base64Decode(msg, "0123456789abcdef"), "1", 8);
        return this.removeUnacceptableTags(str);
    }

    /// <summary>
    /// Reads the segment count from comma field 7 of the decoded news. Any exception, including a
    /// reply with three to seven fields where index 7 does not exist, ends in 0, as does an empty
    /// decoded field.
    /// </summary>
    public int GetSegmentsNameText(string decodedText)
    {
        try
        {
            string[] array = decodedText.Split(new char[]
            {
                ','
            });
            if (array.Length > 2)
            {
                string s = Helper.DecodeBase64(array[7]);
                if (!string.IsNullOrEmpty(s))
                {
                    return int.Parse(s);
                }
            }
        }
        catch (Exception)
        {
        }
        return 0;
    }

    /// <summary>
    /// Removes every occurrence of each listed tag, in array order.
    /// </summary>
    private string removeUnacceptableTags(string str)
    {
        for (int i = 0; i < this.unacceptable.Length; i++)
        {
            str = str.Replace(this.unacceptable[i], "");
        }
        return str;
    }

	/// <summary>
	/// Writes the pipe-separated save blob that SaveProfile uploads. Fields 0 to 9 follow the order
	/// SplitInformationData reads back: gems and emeralds leave out pending offline additions, and
	/// styles are stored one higher. Booleans concatenated into the string appear as "True" and
	/// "False".
	/// </summary>
	void Dragons_Save_DATA()
	{
		DataStorage.hardSaveData = "" + DataStorage.tutorialStep.ToString() + "|" + DataStorage.tutorialCompletedSteps + "|" + DataStorage.soundVolume + "|" + (DataStorage.userGems-offlineAdditionGems) + "|" + (DataStorage.userEmeralds-offlineAdditionEmeralds) + "|" + DataStorage.personalPrincess + "|" + DataStorage.personalDragon + "|"
			+ DataStorage.dragonModesUnlocked + "|" + (DataStorage.env_Style + 1) + "|" + (DataStorage.treeSkinStyle + 1) + "|" + true + "," + true + "," + true + "," + true + "|" + DataStorage.youtube_Reward + "|" + DataStorage.bundlesMultiplier.ToString() + "|" + DataStorage.doubleBundleRemaining + "|" + false + "|" + false + "|0|0";

	}
}
