/*
 * Shows top-ten leaderboards in eleven categories: ids 0 to 4 are dragon skills on the dragon
 * panel and ids 5 to 10 are player statistics on the user panel. A category click writes its id to
 * DataStorage.leaderboardSearchValue, raises a DatabaseManager load flag, shows the loading panel
 * and sets a waiting flag. Update polls leaderboardInfoStatus until it reads 1, then fills the ten
 * rows from DataStorage and highlights the player's own row. When the player is not in the top
 * ten, a separate row shows their own values and a rank request is raised; Update copies the
 * returned rank text when it arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class Leaderboards : MonoBehaviour
{
    public GameObject dragonLevelPanel;
    public GameObject dragonLeaderboardPanel;
    public GameObject userLeaderBoardPanel;

    [Space(5)]
    [Header("Dragon Leaderboards")]
    public Text skillLevelTitle;
    public Text skillPointsTitle;
    public Text[] dragonLevelDragonName;
    public Text[] dragonLevelUsername;
    public Text[] dragonLevelSkillLevel;
    public Text[] dragonLevelSkillPoints;
    public GameObject dragonLevelSelfplayerGO;
    public Text dragonLevelSelfplayerPlace;
    public Text dragonLevelSelfplayerdragonName;
    public Text dragonLevelSelfplayerUsername;
    public Text dragonLevelSelfplayerSkillLevel;
    public Text dragonLevelSelfplayerSkillPoints;

    [Space(5)]
    [Header("User Leaderboards")]
    public Text userLeaderboardTitle;
    public Text[] userUsername;
    public Text[] userLeaderboardAmountPoints;

    [Space(5)]
    public GameObject userSelfplayerGO;
    public Text userSelfplayerPlace;
    public Text userSelfplayerUsername;
    public Text userSelfplayerAmountPoints;

    [Space(5)]
    public GameObject loadingPanel;
    /// <summary>
    /// Indexed directly by category id, so it needs at least eleven buttons; the selected one is
    /// made non-interactable.
    /// </summary>
    public Button[] categoriesButtons;


    /// <summary>
    /// Set while dragon category data is awaited; only one of the two waiting flags is set at a
    /// time.
    /// </summary>
    bool waitingForNewData;
    bool playerIsOnLeaderboard;

    bool waitingForUserNewData;

    // Start is called before the first frame update
    void Start()
    {
        // Opens on the dragon level category, id 0.
        this.ClickChangeLeaderboardCategory(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (waitingForNewData)
        {
            // Any status other than 1 keeps the loading panel visible and the rows unchanged.
            if (DatabaseManager.leaderboardInfoStatus != 1)
            {
                loadingPanel.SetActive(true);
            }
            else
            {
                this.SetInfoForLeaderboard();
            }
        }

        if (waitingForUserNewData)
        {
            if (DatabaseManager.leaderboardInfoStatus != 1)
            {
                loadingPanel.SetActive(true);
            }
            else
            {
                this.SetInfoForUserLeaderboard();
            }
        }

        // An empty string means no rank is waiting; a rank is written to both place labels and
        // then cleared so it is applied once.
        if (DatabaseManager.playerRankOnLeaderboard != string.Empty)
        {
            dragonLevelSelfplayerPlace.text = DatabaseManager.playerRankOnLeaderboard;
            userSelfplayerPlace.text = DatabaseManager.playerRankOnLeaderboard;
            DatabaseManager.playerRankOnLeaderboard = string.Empty;
        }
    }


    /// <summary>
    /// Loads dragon category id 0 to 4 and fills the player's own level and points from DataStorage
    /// before the data arrives. Any other id still sets the buttons and requests data, but changes
    /// no titles or own values.
    /// </summary>
    public void ClickChangeLeaderboardCategory(int id)
    {
        dragonLeaderboardPanel.SetActive(true);
        userLeaderBoardPanel.SetActive(false);

        loadingPanel.SetActive(true);
        waitingForNewData = true;
        waitingForUserNewData = false;
        for (int a = 0; a < this.categoriesButtons.Length; a++)
        {
            this.categoriesButtons[a].interactable= true;
        }
        this.categoriesButtons[id].interactable = false;


        if (id == 0)
        {
            this.skillLevelTitle.text = "Level";
            this.skillPointsTitle.text = "Exp points";
            this.dragonLevelSelfplayerSkillLevel.text = DataStorage.dragonLevel.ToString();
            this.dragonLevelSelfplayerSkillPoints.text = DataStorage.totalExp.ToString();
        }
        else if (id == 1)
        {
            this.skillLevelTitle.text = "Run";
            this.skillPointsTitle.text = "Run points";
            this.dragonLevelSelfplayerSkillLevel.text = DataStorage.runLevel.ToString();
            this.dragonLevelSelfplayerSkillPoints.text = DataStorage.runExp.ToString();
        }
        else if (id == 2)
        {
            this.skillLevelTitle.text = "Swim";
            this.skillPointsTitle.text = "Swim points";
            this.dragonLevelSelfplayerSkillLevel.text = DataStorage.swimLevel.ToString();
            this.dragonLevelSelfplayerSkillPoints.text = DataStorage.swimExp.ToString();
        }
        else if (id == 3)
        {
            this.skillLevelTitle.text = "Fly";
            this.skillPointsTitle.text = "Fly points";
            this.dragonLevelSelfplayerSkillLevel.text = DataStorage.flyLevel.ToString();
            this.dragonLevelSelfplayerSkillPoints.text = DataStorage.flyExp.ToString();
        }
        else if (id == 4)
        {
            this.dragonLevelSelfplayerSkillLevel.text = DataStorage.powerLevel.ToString();
            this.dragonLevelSelfplayerSkillPoints.text = DataStorage.powerExp.ToString();

            this.skillLevelTitle.text = "Power";
            this.skillPointsTitle.text = "Power points";
        }

        DataStorage.leaderboardSearchValue = id.ToString();
        DatabaseManager.loadDragonHighscore = true;
    }


    /// <summary>
    /// Loads user category id 5 to 10 and sets the title and the player's own amount; other ids
    /// only request data.
    /// </summary>
    public void ChangeUserProfileLeaderboardCategory(int id)
    {
        this.dragonLeaderboardPanel.SetActive(false);
        this.userLeaderBoardPanel.SetActive(true);

        loadingPanel.SetActive(true);
        waitingForUserNewData = true;
        waitingForNewData = false;
        for (int a = 0; a < this.categoriesButtons.Length; a++)
        {
            this.categoriesButtons[a].interactable = true;
        }
        this.categoriesButtons[id].interactable = false;


        if (id == 5)
        {
            this.userLeaderboardTitle.text = "Minigames Played";
            this.userSelfplayerAmountPoints.text = DataStorage.minigamesPlayedAmount.ToString();
        }
        else if (id == 6)
        {
            this.userLeaderboardTitle.text = "Minigames Won";
            this.userSelfplayerAmountPoints.text = DataStorage.minigamesWonAmount.ToString();
        }
        else if (id == 7)
        {
            this.userLeaderboardTitle.text = "Duels Played";
            this.userSelfplayerAmountPoints.text = DataStorage.duelsPlayedAmount.ToString();
        }
        else if (id == 8)
        {
            this.userLeaderboardTitle.text = "Duels Won";
            this.userSelfplayerAmountPoints.text = DataStorage.duelsWonAmount.ToString();
        }
        else if (id == 9)
        {
            this.userLeaderboardTitle.text = "Coins Used";
            this.userSelfplayerAmountPoints.text = DataStorage.coinsUsedAmount.ToString();
        }
        else if (id == 10)
        {
            this.userLeaderboardTitle.text = "Emeralds Used";
            this.userSelfplayerAmountPoints.text = DataStorage.emeraldsUsedAmount.ToString();
        }

        DataStorage.leaderboardSearchValue = id.ToString();
        DatabaseManager.loadUserHighscores = true;
    }


    /// <summary>
    /// Clears the waiting flag and the loading panel, then fills exactly ten rows, so the
    /// DataStorage leaderboard arrays need at least ten entries. A row whose username equals the
    /// player's is wrapped in a gold rich-text colour tag.
    /// </summary>
    void SetInfoForLeaderboard()
    {
        this.playerIsOnLeaderboard = false;
        waitingForNewData = false;
        this.loadingPanel.SetActive(false);

        // Cleared so an earlier rank is not shown while a new rank request is pending.
        dragonLevelSelfplayerPlace.text = string.Empty;
        for (int a = 0; a < 10; a++)
        {
            if (DataStorage.leaderboardDragonLevelUsername[a] == DataStorage.username)
            {
                this.playerIsOnLeaderboard = true;
                this.dragonLevelDragonName[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonName[a] + "</color>";
                this.dragonLevelUsername[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonLevelUsername[a] + "</color>";
                this.dragonLevelSkillLevel[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonSkillLevel[a] + "</color>";
                this.dragonLevelSkillPoints[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonPointsLevel[a] + "</color>";

            }
            else
            {
                this.dragonLevelDragonName[a].text = DataStorage.leaderboardDragonName[a];
                this.dragonLevelUsername[a].text = DataStorage.leaderboardDragonLevelUsername[a];
                this.dragonLevelSkillLevel[a].text = DataStorage.leaderboardDragonSkillLevel[a];
                this.dragonLevelSkillPoints[a].text = DataStorage.leaderboardDragonPointsLevel[a];
            }
        }


        if (this.playerIsOnLeaderboard == false)
        {
            //Manage the selfplayer display
            this.dragonLevelSelfplayerGO.SetActive(true);

            this.dragonLevelSelfplayerdragonName.text = DataStorage.dragonName;
            this.dragonLevelSelfplayerUsername.text = DataStorage.username;

            DatabaseManager.getActualPlayerRankOnLeaderboard = true;
        }
        else
        {
            this.dragonLevelSelfplayerGO.SetActive(false);
        }
    }


    /// <summary>
    /// Same flow as SetInfoForLeaderboard for user categories, reading names from
    /// leaderboardDragonLevelUsername and amounts from leaderboardDragonPointsLevel; if the player
    /// is not listed, the own row is shown and getActualPlayerUserRankOnLeaderboard is raised.
    /// </summary>
    void SetInfoForUserLeaderboard()
    {
        this.playerIsOnLeaderboard = false;
        waitingForUserNewData = false;
        this.loadingPanel.SetActive(false);

        userSelfplayerPlace.text = string.Empty;
        for (int a = 0; a < 10; a++)
        {
            if (DataStorage.leaderboardDragonLevelUsername[a] == DataStorage.username)
            {
                this.playerIsOnLeaderboard = true;
                this.userUsername[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonLevelUsername[a] + "</color>";
                this.userLeaderboardAmountPoints[a].text = "<color=#FFCC00FF>" + DataStorage.leaderboardDragonPointsLevel[a] + "</color>";
            }
            else
            {
                this.userUsername[a].text = DataStorage.leaderboardDragonLevelUsername[a];
                this.userLeaderboardAmountPoints[a].text = DataStorage.leaderboardDragonPointsLevel[a];
            }
        }

        if (this.playerIsOnLeaderboard == false)
        {
            //Manage the selfplayer display
            this.userSelfplayerGO.SetActive(true);

            this.userSelfplayerUsername.text = DataStorage.username;

            DatabaseManager.getActualPlayerUserRankOnLeaderboard = true;
        }
        else
        {
            this.userSelfplayerGO.SetActive(false);
        }
    }
}
