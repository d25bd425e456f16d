// Stand-in for the game's web backend: the stored state of one account and of the market (see Server.cs).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// One account as the backend stores it: account, session, dragon, inventory, trees, tasks,
    /// friends and notifications. Public fields, so tests arrange and inspect it.
    /// </summary>
    public class Player
    {
        // Account (the 20 fields of /LoadAccountData.php)
        public int Id;
        public string Username, PasswordHash, Email, ProfileName, ProfileCode, DateCreated;
        public int Points, Coins, Emeralds, MinigamesPlayed, MinigamesWon, DuelsPlayed, DuelsWon, CoinsUsed, EmeraldsUsed;
        public bool DailyCrate, RandomSpawn, PickUpDateUpdated, MinigameTutorial;
        public string DailyCrateNextDate, Announcement = "";

        // Session: the key of /CreateRandomKey.php, the client's session key, a recovery key,
        // the last login and the last save of the dragon's vitals ("yyyy-MM-dd HH:mm:ss").
        public string RandomKey = "", SessionKey = "", RecoveryKey, LastLogin, LastSaved;

        // Settings, tutorials and one-off flags
        public string SoundVolume = "1";
        public int Music, Sounds, MusicVolume, TutorialCompletedSteps, Protection, BundlesMultiplier, DoubleBundleTimer, TouchedEggs;
        public bool StoresTutorial, Button1Used;
        // The 18 fields of the last profile save (/SaveProfileDatabase2.php), as sent, and the
        // number of saves.
        public int ProfileSaves = 1;
        public string[] ProfileSave = { "0", "0", "1", "0", "0", "False", "False", "False", "1", "1", "True,True,True,True", "0", "1", "0", "False", "False", "0", "0" };

        // Dragon (the 39 fields of /LoadDragonData.php); stage -1 is no live dragon.
        public string DragonName = "", BornDate = "";
        public int DragonStage = -1, DragonType, EggIndex, Eyes, Gender, Nature, FavoriteFood, Lives, Energy, Mood, Health, Stamina;
        public string[] Colors = { "0_0", "0_0", "0_0", "0_0" };
        public float Hunger, MaxHunger = 100;
        public int Level, MiniGameStage, SkillsLevelUps, ForceLevelUps, SpeedLevelUps, TotalExp;
        public int FlyExp, FlyLevel, PowerExp, PowerLevel, RunExp, RunLevel, SwimExp, SwimLevel;
        public bool Sick, Injured;
        public int SickTimer = -1, TutorialStep, Template, SecondsOnline, FedDay, RandomFood;
        public int[] Modifiers = new int[6];
        public string KeyName = "";
        public List<int> DuelMoves = new List<int>();

        // Inventory: 20 slots of item id (-1 empty) and amount; 12 crystal amounts.
        public int[] ItemID = { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        public int[] ItemAmount = new int[20];
        public int[] Crystals = new int[12];

        // Fifteen plant places: tree type (0 empty), seconds alive, seconds to the next fruit, fruits ready.
        public int[] TreeType = new int[15], TreeSecondsAlive = new int[15], TreeSecondsToFruit = new int[15], TreeFruits = new int[15];

        // Fifteen daily tasks (status 0 open, 1 always claimable, -1 collected) and the timed tasks.
        public int[] TaskStatus = new int[15], TaskProgress = new int[15];
        public List<TimedTask> TimedTasks = new List<TimedTask>();

        // Friends, requests sent, requests received (player ids); notifications; buried dragons.
        public List<int> Friends = new List<int>(), SentRequests = new List<int>(), PendingRequests = new List<int>();
        public List<Notification> Notifications = new List<Notification>();
        public List<string> Graveyard = new List<string>();
    }

    /// <summary>A prize the dragon won in a minigame while the player was away.</summary>
    public class Notification
    {
        public int Id, Coins, Crystals, CrystalID;
        public string Description;
    }

    /// <summary>A timed daily task.</summary>
    public class TimedTask
    {
        public int Id, TimeLeftToPlay, TimeToRefreshAgain, TotalTimeToPlay;
        public bool Paid;
    }

    /// <summary>
    /// An offer on the global market: an inventory item, crystals, or a tree or crate of the
    /// other market; Sold holds the coins of its sales the seller has not claimed.
    /// </summary>
    public class Offer
    {
        public int Id, SellerId, ItemID, Amount, Price, Currency, Sold;
        public string Kind;
    }
}
