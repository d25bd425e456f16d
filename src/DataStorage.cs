/*
 * Holds the game's state as public static fields, so any script reads and writes them directly
 * with no copy or change notice in between. Many bool fields are flags that one method sets for
 * other code to act on, as AddExpToSkill does with displayDragonLevelUpPanel. Some collections are
 * built pre-sized with zeros, such as the crystal counts, tree slots and daily task progress, so
 * fixed indexes work before anything fills them. The other lists start empty and must be filled
 * before they are indexed. InventoryItems, the duel move table and the seven-entry tree arrays are
 * fixed tables read by index. The only logic is the skill experience curve with its level-up
 * counters, and a lower bound on the theme styles.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared state: what the server loads, what the scenes show and the flags they raise
/// for one another.
/// </summary>
public static class DataStorage
{
    // Session/network
    public static string server = "";
    /// <summary>
    /// DatabaseManager builds every request URL on server and sends this value after codedHour and
    /// codedMinute in each form's randomKey field.
    /// </summary>
    public static string randomKey = string.Empty;
    /// <summary>
    /// Starts true. InventoryItemRequest sets it false when its request reports an error.
    /// </summary>
    public static bool internetConnectionStatus = true;
    /// <summary>
    /// InventoryCrystalRequest sets this when its request reports an error, and still goes on to
    /// read the reply.
    /// </summary>
    public static bool verifyInternetConnection;
    public static bool isLogged;
    public static bool isOnLoginScreen;
    public static int userID;
    public static int loginID;
    public static int profileID;
    public static string username;
    public static string userEmail;
    public static string passwordCreateAccount;
    public static string EncryptedRecoveryKey;
    public static string Account_Status_Info1;
    public static string actualGameVersion;
    public static string windowsDownloadLink;
    public static bool mobileVersion;
    public static int clientServerDiffMinutes;
    public static string loginDate;
    public static string lastSavedDate;
    public static int minutesFromLastLogin;
    public static int epochTime;
    public static int secondsOnline;
    public static int secondsTimer;
    public static bool Sync_Database;
    public static bool Verified_Data;
    public static bool datasync;
    public static bool datasync2;
    public static bool New_Profile;
    public static string windowData;
    public static string hardSaveData;
    public static string Trigger;
    public static string[] Connection_Messages = new string[] { "Connection lost", "Connection lost<br>Trying to reconnect" };
    public static int Error_Internet;
    public static bool NewBadge;
    public static int Segmets_Reset;
    public static int Segments_UponClose;
    /// <summary>
    /// Six flags, all false until set.
    /// </summary>
    public static bool[] dataSuccessfullyLoaded = new bool[6];

    // Dragon identity/appearance
    public static string dragonName;
    public static int dragonGender;
    public static int dragonGenderStarter;
    public static int dragonTemplate;
    public static int dragonTemplateStarter;
    public static int dragonType;
    public static int dragonStage;
    public static string dragonBornDate;
    public static int eggSelectedIndex;
    /// <summary>
    /// Saved after dragonHunger in field 3 by SaveDragonEggInitialData.
    /// </summary>
    public static int nature;
    /// <summary>
    /// The four colour strings start null, and SaveDragonEggInitialData calls ToString on each, so
    /// all four must be set before it runs. They are saved in pairs, first with second in field 8
    /// and third with fourth in field 9.
    /// </summary>
    public static string firstMatColor;
    public static string secondMatColor;
    public static string thirdMatColor;
    public static string fourthMatColor;
    public static int dragonEyeMaterialIndex;
    /// <summary>
    /// Six Material slots that start null until assigned.
    /// </summary>
    public static Material[] selectedDragonMaterial = new Material[6];
    public static int modifier1;
    public static int modifier2;
    public static int modifier3;
    public static int modifier4;
    public static int modifier5;
    public static int modifier6;
    public static int dragonFavoriteFood;
    public static string dragonFavoriteFoodName;

    // Dragon vitals
    public static int dragonLives;
    /// <summary>
    /// Sent as its float text, so the length digit in front counts every character, including any
    /// decimal separator. For example, 80 is sent as "80" with a length of 2.
    /// </summary>
    public static float dragonHunger;
    public static float dragonMaxHungerPoints = 100;
    public static int dragonEnergy;
    public static int dragonMood;
    public static string dragonMoodDesc_1;
    public static string dragonMoodDesc_2;
    public static string dragonMoodDesc_3;
    public static bool dragonIsDead;
    public static bool dragonIsSick;
    public static bool dragonSick;
    public static bool dragonLastSick;
    public static int dragonSickTimer;
    public static bool dragonIsInjured;
    public static int dragonInjuredTimer;
    public static int dragonHealth;
    public static int dragonStamina;
    public static int dragonActualStaminaPoints;
    public static float dragonActualHunger;
    public static float playerHunger;
    public static float currentLocalHunger;
    public static int randomFood;
    public static string keyName;
    public static int energyFiveMinutesTimer;
    public static float energyMinutesTimer;
    public static int energySecondsTimer;
    public static string energyTimer;
    public static int dragonPetTimes;
    public static int timesFed;
    public static bool dragonHarvestTimeChanged;

    // Skills/exp
    public static int flyExp;
    public static int powerExp;
    public static int runExp;
    public static int swimExp;
    public static int flyLevel;
    public static int powerLevel;
    public static int runLevel;
    public static int swimLevel;
    /// <summary>
    /// AddExpToSkill sets this to the sum of the four skill exp totals after every add. The egg
    /// save sends it with dragonLevel in field 1.
    /// </summary>
    public static int totalExp;
    public static int dragonLevel;
    /// <summary>
    /// Counts skill level-ups from every skill together. AddExpToSkill raises the level-up panel
    /// each time this reaches a multiple of 4.
    /// </summary>
    public static int skillsLevelUpAmount;
    public static int forceSkillsLevelUpAmount;
    public static int speedSkillsLevelUpAmount;
    /// <summary>
    /// Sent by SaveDragonVitalAfterOfflineTimesData in its third field.
    /// </summary>
    public static int miniGameStage;
    /// <summary>
    /// The three crystal sizes grant 10, 25 and 50 points, so a big crystal equals five small ones.
    /// </summary>
    public static int smallCrystalPointsToAdd = 10;
    public static int crystalPointsToAdd = 25;
    public static int bigCrystalPointsToAdd = 50;
    /// <summary>
    /// Four flags, all false at start.
    /// </summary>
    public static bool[] crystalKindUsed = new bool[4];

    // Duels/minigames
    public static List<DuelMove> dragonDuelMoves = new List<DuelMove>
    {
        new DuelMove("Fire Strike 1", "Fire", 1, 1f),
        new DuelMove("Water Strike 1", "Water", 2, 1.5f),
        new DuelMove("Earth Strike 1", "Earth", 3, 2f),
        new DuelMove("Air Strike 1", "Air", 4, 2.5f),
        new DuelMove("Fire Strike 2", "Fire", 5, 3f),
        new DuelMove("Water Strike 2", "Water", 6, 3.5f),
        new DuelMove("Earth Strike 2", "Earth", 7, 4f),
        new DuelMove("Air Strike 2", "Air", 8, 4.5f),
        new DuelMove("Fire Strike 3", "Fire", 9, 5f),
        new DuelMove("Water Strike 3", "Water", 10, 5.5f),
        new DuelMove("Earth Strike 3", "Earth", 11, 6f),
        new DuelMove("Air Strike 3", "Air", 12, 6.5f),
        new DuelMove("Fire Strike 4", "Fire", 13, 7f),
        new DuelMove("Water Strike 4", "Water", 14, 7.5f),
        new DuelMove("Earth Strike 4", "Earth", 15, 8f),
        new DuelMove("Air Strike 4", "Air", 16, 8.5f),
        new DuelMove("Fire Strike 5", "Fire", 17, 9f),
        new DuelMove("Water Strike 5", "Water", 18, 9.5f),
        new DuelMove("Earth Strike 5", "Earth", 19, 10f),
        new DuelMove("Air Strike 5", "Air", 20, 10.5f),
    };
    /// <summary>
    /// The move table above cycles Fire, Water, Earth and Air. Its third value runs from 1 to 20,
    /// and its fourth starts at 1 and rises by 0.5 per move, so move n has n / 2 + 0.5: move 20 has
    /// 10.5. This list starts empty.
    /// </summary>
    public static List<int> dragonAvailableDuelMoves = new List<int>();
    /// <summary>
    /// SaveDragonEggInitialData sends this string as sendData_13 exactly as it is, without the
    /// length digits and padding the other thirteen fields get.
    /// </summary>
    public static string dragonAvailableDuelMovesSTR;
    public static bool dragonIsOnDuel;
    public static List<int> opponentDragonForDuelAvailableDuelMoves = new List<int>();
    public static int opponentDragonHealthPoints;
    public static int opponentDragonPowerPoints;
    public static int opponentDragonRunPoints;
    public static List<int> dragonsForMinigamesDatabaseID = new List<int>();
    /// <summary>
    /// Each of these similar-stage lists is a separate list. Code that reads them with one shared
    /// index must fill them all to the same length.
    /// </summary>
    public static List<int> dragonsSimilarStageDatabaseID = new List<int>();
    public static List<string> dragonsSimilarStageNames = new List<string>();
    public static List<int> dragonsSimilarStageLevel = new List<int>();
    public static List<int> dragonsSimilarStageRunLevel = new List<int>();
    public static List<int> dragonsSimilarStageStamina = new List<int>();
    public static List<int> dragonsSimilarStageTotalExp = new List<int>();
    public static List<int> dragonsSimilarStageFlyLevel = new List<int>();
    public static List<int> dragonsSimilarStageSwimLevel = new List<int>();
    public static List<int> dragonsSimilarStageDragonType = new List<int>();
    public static List<string> dragonsSimilarStageFirstMatColor = new List<string>();
    public static List<string> dragonsSimilarStageSecondMatColor = new List<string>();
    public static List<string> dragonsSimilarStageThirdMatColor = new List<string>();
    public static List<string> dragonsSimilarStageFourthMatColor = new List<string>();
    public static List<int> dragonsSimilarStageEyesMaterialIndex = new List<int>();
    /// <summary>
    /// SaveDuelReward sends these four values as two fields: wonIdFromDuel with
    /// coinsWonOnDuelReward, then the crystal type with its amount.
    /// </summary>
    public static int wonIdFromDuel;
    public static int coinsWonOnDuelReward;
    public static int crystalWonOnDuelRewardType;
    public static int crystalsWonOnDuelRewardAmount;
    public static int minigamesPlayedAmount;
    public static int minigamesWonAmount;
    public static int duelsPlayedAmount;
    public static int duelsWonAmount;
    public static bool minigameTutorialDisplayed;

    // Currency/inventory/shop
    public static int userCoins;
    public static int userEmeralds;
    public static int userGems;
    public static bool userEmeraldsChanged;
    public static int coinsUsedAmount;
    public static int emeraldsUsedAmount;
    /// <summary>
    /// InventoryItemRequest and ReloadInventory clear this list and rebuild it with one Item per
    /// kept server slot, so a position here is not an item ID. Those methods copy names and prices
    /// from InventoryItems[id], so each catalogue entry below must stay at the position equal to
    /// its ID.
    /// </summary>
    public static List<Item> Inventory = new List<Item>();
    // Item catalogue indexed by item ID: 0-8 food (0-6 the tree fruits), 9-11 special items, 14 the daily
    // crate, 29 on the mushrooms.
    public static List<Item> InventoryItems = new List<Item>
    {
        new Item("Apple", 5, "Food", 10, 0, "Food", 0, 0),
        new Item("Apricot", 5, "Food", 10, 0, "Food", 1, 0),
        new Item("Banana", 5, "Food", 10, 0, "Food", 2, 0),
        new Item("Blueberry", 5, "Food", 10, 0, "Food", 3, 0),
        new Item("Mango", 5, "Food", 10, 0, "Food", 4, 0),
        new Item("Orange", 5, "Food", 10, 0, "Food", 5, 0),
        new Item("Strawberry", 5, "Food", 10, 0, "Food", 6, 0),
        new Item("Food 7", 5, "Food", 10, 0, "Food", 7, 0),
        new Item("Food 8", 5, "Food", 10, 0, "Food", 8, 0),
        new Item("Special 9", 25, "Special", 50, 0, "Special", 9, 0),
        new Item("Special 10", 25, "Special", 50, 0, "Special", 10, 0),
        new Item("Special 11", 25, "Special", 50, 0, "Special", 11, 0),
        new Item("Item 12", 10, "Item", 20, 0, "Item", 12, 0),
        new Item("Item 13", 10, "Item", 20, 0, "Item", 13, 0),
        new Item("Random Crate", 50, "Crate", 100, 0, "Crate", 14, 0),
        new Item("Item 15", 10, "Item", 20, 0, "Item", 15, 0),
        new Item("Item 16", 10, "Item", 20, 0, "Item", 16, 0),
        new Item("Item 17", 10, "Item", 20, 0, "Item", 17, 0),
        new Item("Item 18", 10, "Item", 20, 0, "Item", 18, 0),
        new Item("Item 19", 10, "Item", 20, 0, "Item", 19, 0),
        new Item("Item 20", 10, "Item", 20, 0, "Item", 20, 0),
        new Item("Item 21", 10, "Item", 20, 0, "Item", 21, 0),
        new Item("Item 22", 10, "Item", 20, 0, "Item", 22, 0),
        new Item("Item 23", 10, "Item", 20, 0, "Item", 23, 0),
        new Item("Item 24", 10, "Item", 20, 0, "Item", 24, 0),
        new Item("Item 25", 10, "Item", 20, 0, "Item", 25, 0),
        new Item("Item 26", 10, "Item", 20, 0, "Item", 26, 0),
        new Item("Item 27", 10, "Item", 20, 0, "Item", 27, 0),
        new Item("Item 28", 10, "Item", 20, 0, "Item", 28, 0),
        new Item("Mushroom 1", 0, "Food", 0, 0, "Food", 29, 0),
        new Item("Mushroom 2", 0, "Food", 0, 0, "Food", 30, 0),
        new Item("Mushroom 3", 0, "Food", 0, 0, "Food", 31, 0),
    };
    /// <summary>
    /// Twelve zeroed counters, so any index from 0 to 11 can be added to at once.
    /// CollectMinigameNotification adds prize crystal type 0 to index 6, type 1 to index 9 and type
    /// 2 to index 0.
    /// </summary>
    public static List<int> crystalAmount = new List<int>(new int[12]);
    /// <summary>
    /// InventoryItemRequest reads this as a position in Inventory and sends the ItemID found there.
    /// InventoryCrystalRequest sends the value as it is, together with usedItemFromInventoryAmount.
    /// </summary>
    public static int usedItemFromInventoryID;
    public static int usedItemFromInventoryAmount;
    public static int itemSelectedOnShopID;
    public static int itemSelectedOnShopAmount;
    public static int purchaseOnShopTotal;
    public static bool coinsCurrency;
    public static bool normalItemBoughtProcess;
    /// <summary>
    /// Each path ends in a slash, so a file name can be appended directly.
    /// </summary>
    public static string foodItemImagePath = "UI/Sprites/FoodIcons/";
    public static string specialItemImagePath = "UI/Sprites/SpecialIcons/";
    public static string crystalsImagePath = "UI/Sprites/Crystals/";
    public static bool getDailyFoodCrate;
    public static string dailyRandomCrateNextDate;
    public static bool stock1;
    public static bool stock2;
    public static bool stock3;
    public static bool stock4;
    public static int bundlesMultiplier;
    public static int doubleBundleTimer;
    public static int doubleBundleRemaining;
    public static int youtube_Reward;
    public static bool personalPrincess;
    public static bool personalDragon;
    public static bool dragonModesUnlocked;
    public static int env_Style;
    public static int treeSkinStyle;
    public static bool offensiveBoostOn;
    public static bool defensiveBoostOn;

    // Market
    public static string selectedMarketItemType;
    public static int selectedMarketItemID;
    public static int selectedMarketItemPrice;
    public static int selectedMarketItemCurrency;
    public static int selectedMarketItemAmount;
    public static int selectedMarketItemFromUserID;
    public static int selectedOptionID;
    public static int selectedOptionMarketType;
    public static int selectedMarketNotificationCoinsAmount;
    public static bool offerOnMarketIsItem;
    public static int offerOnMarketItemID;
    public static int offerOnMarketItemAmount;
    public static int offerOnMarketItemPricePerUnit;
    public static int ownMarketOfferID;
    public static int idOfMarketPurchase;
    public static int itemSelectedOnMarketAmount;
    public static int marketNotificationsTempAmount;

    // Trees
    public static List<int> plantTimeToProduceFruit = new List<int>(new int[15]);
    public static List<int> plantFruitsReady = new List<int>(new int[15]);
    public static List<int> treeSecondsAlive = new List<int>(new int[15]);
    public static bool[] plantPlaceAvailable = new bool[15];
    public static bool[] treeIsDead = new bool[15];
    /// <summary>
    /// Starts empty, unlike the pre-sized slot lists above.
    /// </summary>
    public static List<int> treeTypeID = new List<int>();
    /// <summary>
    /// Each of the three tree tables has seven entries, indexes 0 to 6. Every entry here is 1440
    /// minutes, which is 24 hours.
    /// </summary>
    public static int[] treeMinutesOfLive = { 1440, 1440, 1440, 1440, 1440, 1440, 1440 };
    /// <summary>
    /// The fruit interval grows by 5 minutes per index, from 10 at index 0 to 40 at index 6.
    /// </summary>
    public static int[] treeMinutesToProduceFruit = { 10, 15, 20, 25, 30, 35, 40 };
    /// <summary>
    /// Fruit capacity rises by one every two indexes, from 3 up to 6 at index 6.
    /// </summary>
    public static int[] treeMaxFruitsCapacity = { 3, 3, 4, 4, 5, 5, 6 };
    public static int amountOfTreesPlanted;
    public static bool isSelectingPlantPosition;
    public static bool plantTreesFromDatabase;
    public static bool produceClicked;
    public static int treePlantedID;
    public static int treePlantedPlaceIndex;

    // Daily tasks
    public static List<string> dailyTasksID = new List<string>();
    public static List<int> dailyTasksIndex = new List<int>();
    /// <summary>
    /// Progress and status hold fifteen zeroed slots each, while dailyTasksID and dailyTasksIndex
    /// start empty.
    /// </summary>
    public static List<int> dailyTasksProgress = new List<int>(new int[15]);
    public static List<int> dailyTasksStatus = new List<int>(new int[15]);
    public static bool dailyPickUpItemsDateAlreadyUpdated;
    public static bool allowRandomSpawnInWorld;
    public static int dailyTaskTimedID;
    public static bool dailyTaskTimedPaid;
    public static int dailyTaskTimedTimeLeftToPlay;
    public static int dailyTaskTimedTimeToRefreshAgain;
    public static int dailyTaskTimedTotalTimeToPlay;

    // Leaderboards
    public static List<string> leaderboardDragonName = new List<string>();
    public static List<string> leaderboardDragonSkillLevel = new List<string>();
    public static List<string> leaderboardDragonPointsLevel = new List<string>();
    public static List<string> leaderboardDragonLevelUsername = new List<string>();
    public static string leaderboardSearchValue;
    public static string userHighscoreSortingFilter;
    public static int userBadgeId;

    // Friends
    public static List<string> friendID = new List<string>();
    public static List<string> friendCode = new List<string>();
    public static List<string> friendProfileName = new List<string>();
    public static List<string> friendPoints = new List<string>();
    public static string friendsRequestIDS_ToManage;
    public static bool requestFriendAccept;
    public static List<int> pendingFriendRequestID = new List<int>();
    public static List<string> pendingFriendRequestCode = new List<string>();
    public static List<string> pendingFriendRequestProfileName = new List<string>();
    public static List<string> pendingFriendRequestPoints = new List<string>();
    public static List<int> usersFoundID = new List<int>();
    public static List<string> usersFoundCode = new List<string>();
    public static List<string> usersFoundProfileName = new List<string>();
    public static List<string> usersFoundPoints = new List<string>();
    public static List<int> playerSentFriendsRequestID = new List<int>();

    // Notifications
    public static List<int> minigameNotificationID = new List<int>();
    public static List<int> minigameNotificationIDTemp = new List<int>();
    public static List<string> minigameNotificationDescription = new List<string>();
    public static List<int> minigameNotificationCoinsAmount = new List<int>();
    public static List<int> minigameNotificationCrystalAmout = new List<int>();
    public static List<int> minigameNotificationCrystalID = new List<int>();
    /// <summary>
    /// CollectMinigameNotification uses this one index into minigameNotificationID and the coins,
    /// crystal amount and crystal ID lists. All four must hold an entry at this index.
    /// </summary>
    public static int selectedMinigameNotificationId;
    public static List<string> offlineNotificationDescription = new List<string>();
    public static string announcementDescription;
    public static bool announcementAlreadyDisplayed;

    // Tutorial
    public static int tutorialStep;
    public static int tutorialStepBG;
    public static int tutorialCompletedSteps;
    public static bool tutorialStepChanged;
    public static bool tutorialCompletedStepsChanged;
    public static bool tutorialFirstTime;
    public static int tutorialIDToUpdate;
    public static bool storesTutorialDisplayed;
    public static bool hasUsedButton1;
    public static bool useButton1;
    public static int newPlayerProtection;
    public static bool endOfNewbieProtection;
    public static int timesAttacked = -1;

    // UI flags/events
    public static bool displayDragonSickEventPanel;
    public static bool displayDragonStarvingEventPanel;
    public static bool displayDragonInjuredEventPanel;
    public static bool displayDragonAngryEventPanel;
    public static bool displayDragonCureEventPanel;
    public static bool displayDragonTiredEventPanel;
    /// <summary>
    /// AddExpToSkill sets this on every fourth skill level-up and never clears it.
    /// </summary>
    public static bool displayDragonLevelUpPanel;
    public static bool displayDragonLoseHeart;
    public static bool freezeDragonMovement;
    public static bool freezeDragonAttacks;
    public static bool freezeDragonJump;
    public static bool freezeDragonUnderwater;
    public static bool freezeDragonFly;
    public static bool speedSpecialBoost;
    public static bool staminaSpecialBoost;
    public static bool powerSpecialBoost;
    public static bool activateSpeedSpecialEffect;
    public static bool activateStaminaSpecialEffect;
    public static bool activatePowerSpecialEffect;
    public static int specialBoostTimer;
    public static bool freezeSpecialBoostTimer;
    /// <summary>
    /// The three colours are hex strings in RRGGBBAA order, and all are fully opaque (alpha FF).
    /// </summary>
    public static string headlinesColor = "#FFD800FF";
    public static string normalColor = "#FFFFFFFF";
    public static string specialColor = "#F95C5CFF";
    public static float horizontalJoystickValue;
    public static float verticalJoysticValue;
    public static GameObject throwObjectTarget;

    // Audio/settings
    public static bool bgMusic;
    public static bool bgSounds;
    public static bool bgMusicChanged;
    public static bool bgSoundsChanged;
    public static int mainMusicVolume;
    public static bool mainMusicVolumeChanged;
    public static float soundVolume;

    // Dragon visits schedule
    public static List<string> dayShortcuts = new List<string>();
    public static List<string> startHours = new List<string>();
    public static List<string> endHours = new List<string>();
    public static List<string> visitSchedules = new List<string>();
    public static List<string> visitMinios = new List<string>();
    public static string noVisitsToday;
    public static int noVisitSeconds;
    public static int currentDay;
    public static string today;
    /// <summary>
    /// Starts empty. Reading a missing key with the indexer throws, so look keys up with
    /// TryGetValue or ContainsKey.
    /// </summary>
    public static Dictionary<string, List<string>> shortcutsUsedByDragon = new Dictionary<string, List<string>>();
    public static string todayShortcutsRequested;
    public static string startOrLVisitTimeDatabase;
    public static string endOfVisitTimeDatabase;
    public static string todayVisits;
    public static List<int> specialEggsTouched = new List<int>();

    // Profile
    public static string userProfileName;
    public static string userProfileCode;
    public static int userProfilePoints;
    public static string accountDateCreated;

    // Skill exp: level L needs 100 * (L + 1) exp to reach L + 1 (skill 0 fly, 1 power, 2 run, 3 swim).
    static int GetSkillLevel(int skill)
    {
        // Any value other than 0, 1 or 2, negatives included, reads swimLevel.
        if (skill == 0) { return flyLevel; }
        if (skill == 1) { return powerLevel; }
        if (skill == 2) { return runLevel; }
        return swimLevel;
    }

    /// <summary>
    /// This is the exp needed within the current level to reach the next one: level 0 needs 100,
    /// level 3 needs 400.
    /// </summary>
    public static int GetExpToNextSkillLevel(int skill)
    {
        return 100 * (GetSkillLevel(skill) + 1);
    }

    /// <summary>
    /// This is the exp used up by all lower levels, 100 + 200 + ... + 100L, which equals
    /// 50·L·(L+1). At level 3 that is 100 + 200 + 300 = 600.
    /// </summary>
    public static int GetExpFromPreviousLevels(int skill)
    {
        int level = GetSkillLevel(skill);
        return 50 * level * (level + 1);
    }

    /// <summary>
    /// Adds exp to a skill and raises its level when the exp reaches the next level. Every skill
    /// level-up counts toward the dragon level (four make one) and toward the strength (power, swim)
    /// or speed (fly, run) bonus; the fourth raises the level-up panel.
    /// </summary>
    public static void AddExpToSkill(int skill, int amount)
    {
        // Any unknown skill value adds to swim, the same fallback GetSkillLevel uses.
        if (skill == 0) { flyExp += amount; }
        else if (skill == 1) { powerExp += amount; }
        else if (skill == 2) { runExp += amount; }
        else { swimExp += amount; }
        // This is the skill's cumulative exp after the add. It is never reduced when a level is
        // gained; the loop subtracts the exp of lower levels instead.
        int exp = skill == 0 ? flyExp : skill == 1 ? powerExp : skill == 2 ? runExp : swimExp;
        // Example: fly at level 0 with 0 exp gains 350. First 350 - 0 ≥ 100, so level 1. Then 350
        // - 100 = 250 ≥ 200, so level 2. Then 350 - 300 = 50 < 300, so it stops. One add can raise
        // several levels, and a negative amount never lowers one.
        while (exp - GetExpFromPreviousLevels(skill) >= GetExpToNextSkillLevel(skill))
        {
            // The level is read again on every pass, so both thresholds in the loop test move up
            // with it.
            int level = GetSkillLevel(skill) + 1;
            if (skill == 0) { flyLevel = level; }
            else if (skill == 1) { powerLevel = level; }
            else if (skill == 2) { runLevel = level; }
            else { swimLevel = level; }
            // Power and swim count toward force. Fly, run and any unknown skill count toward
            // speed.
            if (skill == 1 || skill == 3) { forceSkillsLevelUpAmount++; } else { speedSkillsLevelUpAmount++; }
            skillsLevelUpAmount++;
            // The count covers all skills together, so the 4th, 8th, 12th and later level-ups
            // raise the panel, whichever skills they came from.
            if (skillsLevelUpAmount % 4 == 0)
            {
                displayDragonLevelUpPanel = true;
            }
        }
        // Recomputed even when no level changes, so totalExp always equals the four skill totals.
        totalExp = flyExp + powerExp + runExp + swimExp;
    }

    // Keeps the loaded environment and tree skin styles on a style that exists.
    public static void onNewthemeSet()
    {
        // Only a lower bound: -2 becomes 0, and any value of 0 or more stays as it is.
        env_Style = Mathf.Max(0, env_Style);
        treeSkinStyle = Mathf.Max(0, treeSkinStyle);
    }
}
