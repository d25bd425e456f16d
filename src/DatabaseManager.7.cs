using System.Collections;
using System.Globalization;
using UnityEngine;

public partial class DatabaseManager : MonoBehaviour
{
    // Starts the six initial data sets of a new session (0 dragon, 1 account, 2 inventory,
    // 3 crystals, 4 trees, 5 daily tasks); once all are in, the offline time is applied.
    void LoadInitialData()
    {
        for (int i = 0; i < 6; i++)
        {
            DataStorage.dataSuccessfullyLoaded[i] = false;
        }
        // A logout clears the crystal list, and the crystal answers are written by index.
        while (DataStorage.crystalAmount.Count < 12)
        {
            DataStorage.crystalAmount.Add(0);
        }
        inventoryReloadedFromDatabase = false;
        reloadCystalDataStatus = false;
        Invoke("DisplayErrorOnLoading", 20f);
        StartCoroutine(LoadDragonData());
        StartCoroutine(LoadAccountData());
        StartCoroutine(ReloadInventory());
        StartCoroutine(ReloadCrystalsData());
        StartCoroutine(LoadTreesData());
        StartCoroutine(LoadDailyTaskInfo());
        StartCoroutine(FinishInitialData());
    }

    IEnumerator FinishInitialData()
    {
        yield return new WaitUntil(() => inventoryReloadedFromDatabase && reloadCystalDataStatus);
        DataStorage.dataSuccessfullyLoaded[2] = true;
        DataStorage.dataSuccessfullyLoaded[3] = true;
        yield return new WaitUntil(() => System.Array.TrueForAll(DataStorage.dataSuccessfullyLoaded, loaded => loaded));
        CancelInvoke("DisplayErrorOnLoading");
        CalculateOfflineTime();
    }

    IEnumerator LoadDragonData()
    {
        CreateRandomKeyBasedOnTime();
        WWWForm form = new WWWForm();
        form.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW www = new WWW(DataStorage.server + "/LoadDragonData.php", form);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string text = www.text.Trim();
        if (text == string.Empty || text == "error")
        {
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
        DataStorage.dragonEyeMaterialIndex = int.Parse(d[8]);
        DataStorage.dragonGender = int.Parse(d[9]);
        DataStorage.nature = int.Parse(d[10]);
        DataStorage.dragonFavoriteFoodName = d[11];
        DataStorage.dragonBornDate = d[12];
        DataStorage.dragonLives = int.Parse(d[13]);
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
        DataStorage.dragonIsSick = d[33] == "1";
        DataStorage.dragonSickTimer = int.Parse(d[34]);
        DataStorage.dragonIsInjured = d[35] == "1";
        DataStorage.tutorialStep = int.Parse(d[36]);
        DataStorage.loginDate = d[37];
        DataStorage.lastSavedDate = d[38];
        DataStorage.dragonIsDead = DataStorage.dragonStage == -1;
        DataStorage.totalExp = DataStorage.flyExp + DataStorage.powerExp + DataStorage.runExp + DataStorage.swimExp;
        DataStorage.dataSuccessfullyLoaded[0] = true;
    }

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
        if (text == string.Empty || text == "error")
        {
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
            StartCoroutine(LoadTreesData());
            yield break;
        }
        string[] rows = text.Split('*');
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
            DataStorage.treeIsDead[i] = type == 0;
            DataStorage.plantPlaceAvailable[i] = type == 0;
            if (type != 0)
            {
                DataStorage.amountOfTreesPlanted++;
            }
        }
        DataStorage.dataSuccessfullyLoaded[4] = true;
    }

    // Fifteen rows of daily task status and progress; also answers loadDailyTaskInfo.
    IEnumerator LoadDailyTaskInfo()
    {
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
}
