/*
 * Shows the notifications screen and keeps its badge icons in sync with shared static flags and
 * lists on DatabaseManager and DataStorage. Start requests the minigame and market notification
 * IDs, and Update then polls each response flag every frame. Each flag is cleared before it is
 * acted on, so every response is handled once. The minigame list is filled from DataStorage into a
 * fixed pool of 20 rows. The claim-all and collect buttons only set request flags, and the results
 * come back later through the flags polled in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifications : MonoBehaviour
{
    public StoresPanel storesPanelScript;

    //Icon status
    public static bool getNotificationIconStatus;

    [Space(5f)]
    public GameObject mainNotificationIcon; 
    public GameObject notificationsPanel;
    public GameObject loadingNotificationsPanel;
    public GameObject notificationsIcon;
    public GameObject minigameNotificationIcon;
    public GameObject marketNotificationIcon;
    public GameObject dailyNotificationIcon;

    [Space(5f)]
    public GameObject minigamesNotificationsPanel;
    public GameObject offlineNotificationsPanel;
    public Button minigamesNotificationButton;
    public Button offlineNotificationsButton;

    [Header("Minigame Notifications")]
    [Space(5f)]
    public Text minigameNotificationTitle;
    /// <summary>
    /// The rows are pooled with 20 slots, so any notifications past the 20th are not shown.
    /// </summary>
    public GameObject[] minigameNotificationItemGO = new GameObject[20];
    public Text[] minigameNotificationDescription = new Text[20];
    public Text[] minigameNotificationCoinAmountTxt = new Text[20];
    public Text[] minigameNotificationCrystalAmountTxt = new Text[20];
    public Image[] minigameNotificationCrystalIcon = new Image[20];


    [Header("Item Received Panel")]
    [Space(5f)]
    public GameObject receivedItemFromNotificationPanel;
    public Image receivedItemFromNotificationCrystalImage;
    public Text receivedItemFromNotificationDescription;

    [Header("Multiple Item Received Panel")]
    [Space(5f)]
    public GameObject claimAllMinigamePrizesButton;
    public GameObject receivedMultipleItemFromNotificationPanel;
    public GameObject[] receivedMultipleItemFromNotificationCrystalImage;   //0 : run crystal , 1 : fly crystal   2 : swim crystal 
    public Text receivedMultipleItemFromNotificationDescription;

    public GameObject offlineNotificationsIndicator; 

    [Header("Offline Panel")]
    [Space(5f)]
    public GameObject[] offlineNotificationItemGO = new GameObject[20];
    public Text[] offlineNotificationDescription = new Text[20];

    /// <summary>
    /// Neither method in this class reads or writes this field.
    /// </summary>
    private string tempString;


    void Start()
    {
        
        // These flags only ask for the IDs to be loaded, and the result comes back through
        // loadMinigamesNotificationsIdsResponse, which Update polls.
        DatabaseManager.loadMinigamesNotificationsIds = true;
        DatabaseManager.loadMarketNotificationsIds = true;
    }

    void Update()
    {
        if (getNotificationIconStatus)
        {
            getNotificationIconStatus = false;

            GetNotificationIconStatus();
        }

        

        if (DatabaseManager.loadMinigamesNotificationSuccess)
        {
            DatabaseManager.loadMinigamesNotificationSuccess = false;

            // The one-second delay gives DataStorage time to be filled before the rows are built,
            // and the same method also hides the loading panel.
            Invoke("DisplayMinigameNotificationsInfo", 1f);
        }


        if (DatabaseManager.claimAllMinigamesNotificationsPrizesResponse)
        {   

            DatabaseManager.claimAllMinigamesNotificationsPrizesResponse = false;

            loadingNotificationsPanel.SetActive(false);
            receivedMultipleItemFromNotificationPanel.SetActive(true);

            receivedMultipleItemFromNotificationCrystalImage[0].SetActive(false);
            receivedMultipleItemFromNotificationCrystalImage[1].SetActive(false);
            receivedMultipleItemFromNotificationCrystalImage[2].SetActive(false);

            // The text is built up piece by piece, for example 50 coins, 2 run and 1 swim gives
            // "You received 50 coins, 2 run crystals, 1 swim crystals". Crystal types with a count
            // of zero are left out and keep their icon hidden.
            receivedMultipleItemFromNotificationDescription.text = "You received "+DatabaseManager.coinsClaimedOnMinigames+" coins";

            if(DatabaseManager.runCrystalsClaimedOnMinigames > 0)
            {
                receivedMultipleItemFromNotificationCrystalImage[0].SetActive(true);
                receivedMultipleItemFromNotificationDescription.text += ", "+DatabaseManager.runCrystalsClaimedOnMinigames + " run crystals";
            }

            if (DatabaseManager.flyCrystalsClaimedOnMinigames > 0)
            {
                receivedMultipleItemFromNotificationCrystalImage[1].SetActive(true);
                receivedMultipleItemFromNotificationDescription.text += ", " + DatabaseManager.flyCrystalsClaimedOnMinigames+ " fly crystals";
            }

            if (DatabaseManager.swimCrystalsClaimedOnMinigames > 0)
            {
                receivedMultipleItemFromNotificationCrystalImage[2].SetActive(true);
                receivedMultipleItemFromNotificationDescription.text += ", " + DatabaseManager.swimCrystalsClaimedOnMinigames + " swim crystals";
            }

            // Asks for the list to be reloaded, because the prizes just claimed should no longer
            // be listed.
            DatabaseManager.loadAllMinigamesNotificationsInfo = true;
        }

        if (DatabaseManager.loadMinigamesNotificationsIdsResponse)
        {   

            DatabaseManager.loadMinigamesNotificationsIdsResponse = false;

            GetNotificationIconStatus();
        }

        // Unlike the other flags this one is not cleared here, because GetNotificationIconStatus
        // clears it itself.
        if(DatabaseManager.reloadNotificationIcon)
        {
            GetNotificationIconStatus();
        }
    }

    public void EnableNotificationsPanel()
    {
        notificationsPanel.SetActive(true);
        // The loading panel stays up until DisplayMinigameNotificationsInfo or the offline
        // category hides it.
        loadingNotificationsPanel.SetActive(true);
        ChangeNotificationsCategory(0);
    }

    public void DisableNotificationsPanel()
    {
        notificationsPanel.SetActive(false);
    }

    /// <summary>
    /// 0 shows minigame prizes, 1 closes this screen and opens the store's market category (5), and
    /// 2 shows offline earnings. Any other id does nothing.
    /// </summary>
    public void ChangeNotificationsCategory(int id)
    {
        if (id == 0)
        {
            //minigame clamining
            minigamesNotificationsPanel.SetActive(true);
            offlineNotificationsPanel.SetActive(false);
        }
        else if (id == 1)
        {
            //Market Storte notification
            notificationsPanel.SetActive(false);
            // The store's status is forced to false before EnableStorePanel is called.
            storesPanelScript.storePanelStatus = false;
            storesPanelScript.EnableStorePanel();
            storesPanelScript.storeParentPanel.SetActive(true);
            storesPanelScript.ClickOnChangeToMarketPanel();

            storesPanelScript.ChangeStoreCategoryPanel(5);
        } else if (id == 2)
        {
            //Offline earnings

            DisplayOfflineNotificationInfo();

            loadingNotificationsPanel.SetActive(false);
            minigamesNotificationsPanel.SetActive(false);
            offlineNotificationsPanel.SetActive(true);
            // The offline indicator is hidden once the offline tab has been opened.
            offlineNotificationsIndicator.SetActive(false);
        }
   }

    private void DisplayMinigameNotificationsInfo()
    {

 
        GetNotificationIconStatus();

        loadingNotificationsPanel.SetActive(false);

        // Every row is hidden first, so rows left over from a longer earlier list don't stay
        // visible.
        for (int i = 0; i < 20; i++)
        {
            minigameNotificationItemGO[i].SetActive(false);
        }

        Debug.Log("IDS "+ DataStorage.minigameNotificationIDTemp.Count);

        // An empty ID list also hides the claim-all button, because there is nothing to claim.
        if (DataStorage.minigameNotificationIDTemp.Count == 0)
        {
            claimAllMinigamePrizesButton.SetActive(false);

            // A dragonGender of 0 picks the "she" wording, and any other value picks "he".
            if (DataStorage.dragonGender == 0)
            {
                minigameNotificationTitle.text = "Your dragon  was resting while you were away. She doesnt compete on any minigame.";
            } else
            {
                minigameNotificationTitle.text = "Your dragon  was resting while you were away. He doesnt compete on any minigame.";
            }
           
        }
        else
        {
            claimAllMinigamePrizesButton.SetActive(true);


            if (DataStorage.dragonGender == 0)
            {
                minigameNotificationTitle.text = "Your dragon loves to play and she kept competing while you were away, these are your prizes";
            }
            else
            {
                minigameNotificationTitle.text = "Your dragon loves to play and he kept competing while you were away, these are your prizes";
            }
        }

        for (int i=0; i< DataStorage.minigameNotificationIDTemp.Count; i++)
        {
            // This guard keeps the index inside the 20-slot row arrays. The DataStorage lists are
            // read with the same index as the ID list.
            if (i <= 19)
            {
             
                minigameNotificationItemGO[i].SetActive(true);
                minigameNotificationDescription[i].text = DataStorage.minigameNotificationDescription[i];

                minigameNotificationCoinAmountTxt[i].text = "x" + DataStorage.minigameNotificationCoinsAmount[i].ToString();
                minigameNotificationCrystalAmountTxt[i].text = "x" + DataStorage.minigameNotificationCrystalAmout[i].ToString();

                // Crystal ID 0 maps to Run, 1 to Swim and 2 to Fly. Any other ID leaves the sprite
                // from the row's last use.
                if (DataStorage.minigameNotificationCrystalID[i] == 0)
                {
                    minigameNotificationCrystalIcon[i].sprite = Resources.Load<Sprite>(DataStorage.crystalsImagePath + "Run Crystal");
                } else if(DataStorage.minigameNotificationCrystalID[i] == 1)
                {
                    minigameNotificationCrystalIcon[i].sprite = Resources.Load<Sprite>(DataStorage.crystalsImagePath + "Swim Crystal");
                } else if(DataStorage.minigameNotificationCrystalID[i] == 2)
                {
                    minigameNotificationCrystalIcon[i].sprite = Resources.Load<Sprite>(DataStorage.crystalsImagePath + "Fly Crystal");
                }
            }

        }
    }

    public void ClickCollectMinigameNotification(int id)
    {
        // The local ID list is cleared before the collect request is raised, so any badge refresh
        // will count zero minigame notifications until the list is loaded again.
        DataStorage.minigameNotificationIDTemp.Clear();
        DataStorage.selectedMinigameNotificationId = id;
        DatabaseManager.collectMinigameNotification = true;

        AudioManager.itemUsedFromInventoryEnableAudio = true;
    }

    /// <summary>
    /// The main icon is off only when there is no daily crate, no completed tasks, no minigame IDs
    /// and no market notifications. For example, no crate, 0 tasks, 3 IDs and 0 market turns on the
    /// main, notifications and minigame icons and turns off the daily and market icons.
    /// </summary>
    private void GetNotificationIconStatus()
    {

        DatabaseManager.reloadNotificationIcon = false;

        

        if (!DataStorage.getDailyFoodCrate && UserProfile.completeTasksAmount <= 0 && DataStorage.minigameNotificationIDTemp.Count <= 0 && DataStorage.marketNotificationsTempAmount <= 0)
        {
            mainNotificationIcon.SetActive(false);

            notificationsIcon.SetActive(false);
            dailyNotificationIcon.SetActive(false);
        }
        else
        {
            mainNotificationIcon.SetActive(true);

            if(DataStorage.getDailyFoodCrate || UserProfile.completeTasksAmount > 0)
            {
                dailyNotificationIcon.SetActive(true);
            } else
            {
                dailyNotificationIcon.SetActive(false);
            }

            if(DataStorage.minigameNotificationIDTemp.Count > 0 || DataStorage.marketNotificationsTempAmount > 0)
            {
                notificationsIcon.SetActive(true);
            }
            else
            {
                notificationsIcon.SetActive(false);
            }
        }

        // The minigame and market badges are set on their own, outside the main-icon branch, so
        // they are updated in every case.
        if (DataStorage.minigameNotificationIDTemp.Count == 0)
        {
            minigameNotificationIcon.SetActive(false);
        }
        else
        {
            minigameNotificationIcon.SetActive(true);
        }

        if(DataStorage.marketNotificationsTempAmount > 0)
        {
            marketNotificationIcon.SetActive(true);
        }
        else
        {
            marketNotificationIcon.SetActive(false);
        }


    }

    public void ClickOnOkCollectMinigameNotificationPrize()
    {
        receivedItemFromNotificationPanel.SetActive(false);
    }

    private void DisplayOfflineNotificationInfo()
    {
        offlineNotificationsPanel.SetActive(true);
        for (int i = 0; i < 20; i++)
        {
            offlineNotificationItemGO[i].SetActive(false);
        }

     
        // The loop stops at whichever is shorter, the stored descriptions or the row pool.
        for (int i = 0; i < DataStorage.offlineNotificationDescription.Count && i < offlineNotificationItemGO.Length; i++)
        {
            offlineNotificationItemGO[i].SetActive(true);
            offlineNotificationDescription[i].text = DataStorage.offlineNotificationDescription[i];
        }
    }

    public void ClickCloseMultipleItemsReceivedPanel()
    {

        receivedMultipleItemFromNotificationPanel.SetActive(false);
    }

    public void ClickOnClaimAllMinigamePrizes()
    {
        // Only raises the request. Update handles the reply through
        // claimAllMinigamesNotificationsPrizesResponse.
        DatabaseManager.claimAllMinigamesNotificationsPrizes = true;
    }
}
