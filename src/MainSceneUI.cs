/*
 * Runs the main scene's HUD and pop-up panels for the player's dragon. Most of it works by polling
 * flags: Update checks static flags on DataStorage, DatabaseManager, DragonNameValidator and this
 * class every frame. Each raised flag leads to a Display or Set method, which clears the flag
 * first so its panel opens only once. Server work goes the other way: button handlers raise
 * DatabaseManager request flags, and Update later reads the response flags to finish the job.
 * Timed steps use Invoke, InvokeRepeating and CancelInvoke with method names passed as strings, so
 * renaming those private methods breaks them without a compile error.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Public instance fields are scene references assigned in the Inspector. The public static bools
/// are one-shot request flags: Update reads each one and the handling method resets it.
/// </summary>
public class MainSceneUI : MonoBehaviour
{
    /// <summary>
    /// Written only by GetDate, which builds the dragon's birth date string from them.
    /// </summary>
    private int day, month, year;
    public UserProfile userProfileScript;
    public Notifications notificationsScript;
    public InventoryItems inventoryItemsScript;
    public AdvancedTutorial advancedTutorialScript;

    [Space(10)]
    [Header("Dragon Name Panel")]
    public static bool displayNameDragonPanel;
    public GameObject dragonNamePanel;
    public InputField dragonNameInput;
    public GameObject[] dragonGenderImage;
    public Button dragonNameContinueButton;
    /// <summary>
    /// While true, Update re-checks the name length every frame to enable or disable the Continue
    /// button; SetDragonName turns it off.
    /// </summary>
    private bool updateDragonNameConfirmButton;
    public Text dragonNameErrorDescription;
    public GameObject mainUIPanel;

    [Space(10)]
    public static bool displayDragonStats;
    public Slider dragonHungerSlider;
    public Slider SliderDragonEnergySlider;
    public GameObject dragonEnergyTimerPanel;
    public Slider dragonEnergyTimerSlider;
    public Text dragonEnergyTimerAmount;
    public Text playerCoins;
    public Text playerEmeralds;
    public Image dragonMoodImageTop;
    public Image dragonMoodSliderImageTop;
    public Slider dragonMoodSliderTop;

    [Space(10)]
    [Header("Dragon Info Panel")]
    private bool dragonInfoPanelStatus;
    public GameObject dragonInfoPanel_1, dragonInfoPanel_2, dragonInfoPanel_3;
    /// <summary>
    /// Which of the three info pages is visible, 0 to 2; ChangeDragonProfilePanels wraps it around.
    /// </summary>
    private int dragonInfoPanelIndex;
    public Animator dragonInfoPanelAnimator;
    public GameObject dragonInfoPanel;
    public Text dragonInfoPanelName;
    public GameObject[] dragonInfoPanelGenderIcon;
    public Image[] dragonInfoPanelHeartIcon;
    public Text dragonInfoPanelBirthDate;
    public Image dragonInfoPanelFavoriteFoodImage;
    public Text dragonInfoPanelHungerPercentage;
    public Slider dragonInfoPanelHungerSlider;
    public Text dragonInfoPanelState;
    public Text dragonInfoPanelNature;
    public Text dragonInfoPanelEnergyPercentage;
    public Slider dragonInfoPanelEnergySlider;
    public Text dragonInfoPanelRankLevel;
    public Slider dragonInfoPanelRankSlider;
    public Text dragonInfoPanelLevel;
    public Image dragonMoodImage;
    public Slider dragonMoodSlider;
    public Image dragonMoodSliderImage;
    public Text dragonInfoPanelSkillsLevelUpAmount;
    public Text dragonInfoPanelTotalExp;
    public Text dragonInfoPanelHealth;
    public Text dragonInfoPanelStamina;
    //FLY SKILLS
    public Text dragonInfoFlyPointsToNextLevel;
    public Text dragonInfoFlyActualPoints;
    public Text dragonInfoFlyLevel;
    public Text dragonInfoFlyPercentage;
    public Slider dragonInfoFlySlider;
    //POWER SKILLS
    public Text dragonInfoPowerPointsToNextLevel;
    public Text dragonInfoPowerActualPoints;
    public Text dragonInfoPowerLevel;
    public Text dragonInfoPowerPercentage;
    public Slider dragonInfoPowerSlider;
    //RUN SKILLS
    public Text dragonInfoRunPointsToNextLevel;
    public Text dragonInfoRunActualPoints;
    public Text dragonInfoRunLevel;
    public Text dragonInfoRunPercentage;
    public Slider dragonInfoRunSlider;
    //SWIM SKILLS
    public Text dragonInfoSwimPointsToNextLevel;
    public Text dragonInfoSwimActualPoints;
    public Text dragonInfoSwimLevel;
    public Text dragonInfoSwimPercentage;
    public Slider dragonInfoSwimSlider;

    public GameObject abandonDragonPanel;

    public Text duelMovementsTitle;
    public Text[] duelMovementsDamageTxt;
    public Text[] duelMovementsLevelRequiredTxt;
    public GameObject[] duelMovementsNotLearnedTxt;

    [Space(5)]
    [Header("Inventory Panel")]
    public GameObject inventoryItemPanel;
    public GameObject inventoryProcessingItemPanel;
    public Button useSelectedItemButton;

    [Space(5)]
    [Header("Crystal Used Skills Panel")]
    public GameObject crystalUsedPanel;
    /// <summary>
    /// One-shot flag polled by Update to start the crystal experience animation;
    /// DisplayCrystalUsedPanel clears it.
    /// </summary>
    [HideInInspector] public bool useInventoryCrystal;
    [HideInInspector] public Text skillsToLevelUpTxt;
    /// <summary>
    /// Experience points still to be fed into the chosen skill, one per tick. It counts down to 0
    /// and keeps its value while a level-up panel pauses feeding, so
    /// ClickConfirmDragonLevelUpOption can resume.
    /// </summary>
    private int skillPointsToAdd;
    /// <summary>
    /// Seconds between experience ticks. Bigger crystals use shorter intervals (0.1111, 0.0444,
    /// 0.0222), so larger point totals still animate quickly.
    /// </summary>
    private float timerToAddExp;

    //FLY SKILLS
    public Text crystalUsedFlyPoints, crystalUsedFlyPointsToAdd, crystalUsedFlyLevel;
    public Slider crystalUsedFlySlider;
    public Text crystalUsedFlyPercentage;
    public GameObject crystalUsedFlyPercentageGO;
    public GameObject crystalUsedFlyLevelUp;
    //POWER SKILLS
    public Text crystalUsedPowerPoints, crystalUsedPowerPointsToAdd, crystalUsedPowerLevel;
    public Slider crystalUsedPowerSlider;
    public Text crystalUsedPowerPercentage;
    public GameObject crystalUsedPowerPercentageGO;
    public GameObject crystalUsedPowerLevelUp;
    //RUN SKILLS
    public Text crystalUsedRunPoints, crystalUsedRunPointsToAdd, crystalUsedRunLevel;
    public Slider crystalUsedRunSlider;
    public Text crystalUsedRunPercentage;
    public GameObject crystalUsedRunPercentageGO;
    public GameObject crystalUsedRunLevelUp;
    //SWIM SKILLS
    public Text crystalUsedSwimPoints, crystalUsedSwimPointsToAdd, crystalUsedSwimLevel;
    public Slider crystalUsedSwimSlider;
    public Text crystalUsedSwimPercentage;
    public GameObject crystalUsedSwimPercentageGO;
    public GameObject crystalUsedSwimLevelUp;

    [Space(5)]
    [Header("Dragon Level Up Panel")]
    public GameObject dragonLevelUpPanel;
    public Text dragonLevelUpTitle;
    public Text dragonLevelUpDisplay;
    public Text dragonLevelUpHealthPointsIncremented;
    /// <summary>
    /// Health and stamina gains worked out in DisplayDragonLevelUpPanel and applied in
    /// ClickConfirmDragonLevelUpOption.
    /// </summary>
    private int dragonLevelUpHealthPointsIncrementAmount;
    public Text dragonLevelUpStaminaPointsIncremented;
    private int dragonLevelUpStaminaPointsIncrementAmount;
    public Text dragonLevelUpActualHealth, dragonLevelUpActualStamina;
    public Text dragonLevelUpForceBonusPointsTitle, dragonLevelUpForceBonusPoints;
    public Text dragonLevelUpSpeedBonusPointsTitle, dragonLevelUpSpeedBonusPoints;
    public Button dragonLevelUpForceButton, dragonLevelUpSpeedButton;
    public Button dragonLevelUpConfirmButton;
    /// <summary>
    /// Nature bonus picked on the level-up panel: 0 adds to health, 1 to stamina.
    /// ChanceDragonLevelUpNatureOption sets it and the points below.
    /// </summary>
    private int dragonLevelUpNatureIDSelected;
    private int dragonLevelUpNaturePointsToAdd;
    /// <summary>
    /// Snapshots taken when a crystal is used, so the level-up panel can show the level, health and
    /// stamina from before the gain.
    /// </summary>
    private int dragonLevelUpTempLevel, dragonLevelUpTempHealth, dragonLevelUpTempStamina, dragonLevelUpTempForceLevelUpAmount, dragonLevelUpTempSpeedLevelUpAmount;
    /// <summary>
    /// Minigame stage from before the latest level-up. It is compared with the new stage to decide
    /// whether the rank-up panel appears and the dragon list is reloaded.
    /// </summary>
    private int oldDragonMinigameStage;

    public GameObject dragonLevelUpIncreaseRankPanel;
    public Text dragonLevelUpIncreaseRankDescription;
    public GameObject dragonLevelUpDuelsAvailablePanel;
    public GameObject dragonLevelUpNewAttackPanel;
    public Text dragonLevelUpNewAttackDescription;

    [Space(5)]
    [Header("Dragon Lose heart panel")]
    public GameObject dragonLoseHeartPanel;
    public Image[] dragonLoseHeartIcons;
    public Text dragonLoseHeartDesc;

    [Space(5)]
    [Header("No connection to internet")]
    public GameObject noInternetConnectionPanel;
    public Text noInternetConnectionDescription;
    /// <summary>
    /// Seconds left before the forced logout. 0 means no countdown is running, and 15 means one has
    /// just been armed and TimerToLogOut still needs to start.
    /// </summary>
    private int timerToLogOut;
    /// <summary>
    /// Remembers that this component froze the dragon for lost connectivity, so it unfreezes
    /// movement only once, when the connection comes back.
    /// </summary>
    private bool errorOnInternet;

    [Space(5)]
    [Header("Minigames Panel")]
    public GameObject minigamesPanel;
    /// <summary>
    /// Toggle state for the minigame icons, flipped by ClickMinigamesPanelButton and cleared by
    /// both close paths.
    /// </summary>
    private bool minigamePanelStatus;
    public Animator minigameIconsAnimator;

    [Space(5)]
    [Header("Purchase with Emeralds")]
    public GameObject purchseWithEmeraldsPanel;
    public Text purchaseWithEmeraldsTitle;
    public Text purchaseWithEmeraldsDescription;
    public GameObject purchaseWithEmeraldsConfirmationPanel;
    public Text purchaseWithEmeraldsConfirmation;
    public GameObject resultsOnPurchasePanel;
    public Text resultsOnPurchaseDescription;

    /// <summary>
    /// Emerald cost, item quantity and purchase type (0 coins, 1 energy, 2 hunger, 3 mood) chosen
    /// in ClickPurchaseWithEmeralds and reused by the confirmation and response steps.
    /// </summary>
    private int emeraldsToPurchaseAmount;
    private int itemAmountToPurchaseWithEmeralds;
    private int purchaseWithEmeraldsID;

    [Space(5)]
    [Header("User Profile Panel")]
    public GameObject userProfilePanel;

    [Space(5)]
    [Header("Notifications Profile Panel")]
    public GameObject notificationsPanel;

    [Space(5)]
    [Header("Received Item Panel")]
    public GameObject receivedItemPanel;
    public Image receivedItemImage;
    public Text receivedItemDescription;

    [Space(5)]
    [Header("SHOP")]
    public GameObject shopPanel;

    [Space(5)]
    [Header("REFILL HEART")]
    public bool displayRefilDragonHeartPanel;
    public GameObject refillHeartPanel;
    public Text refillHeartDescription;
    public Image[] refillHeartsFrames;
    public GameObject[] heartsToRefillIcon;

    [Space(5)]
    [Header("Error Using Inventory Item")]
    public GameObject errorUsingInventoryItemPanel;
    public Text errorUsingInventoryItemDescription;

    [Space(5)]
    [Header("Leaderboards")]
    public GameObject leaderboardPanel;
    public GameObject leaderboardScriptGO;

    [Space(5)]
    [Header("Tree Panel")]
    public static bool displayTreeSelectedPanel, hideTreeSelectedPanel;
    public GameObject treeSelectedPanel;
    public Text treeSelectedName;
    public Image treeSelectedFruitImage;
    public Slider treeSelectedHealthBar;
    public Slider treeSelectedTimeLeftToFruitBar;
    public Text treeSelectedTimeLeftToFruitDisplay;
    public Text treeSelectedFruitsIndex;
    public Button treeSelectedCollectFruitButton;
    /// <summary>
    /// Fruit matched to the selected tree's name. It supplies the sprite path and text when the
    /// fruits are collected; if the name matches none of the seven trees, the value from the last
    /// selection stays.
    /// </summary>
    private string fruitName;
    /// <summary>
    /// Keeps UpdateTreeInfoTimers rescheduling itself every second; HideTreeSelectedPanel clears it
    /// to end the chain.
    /// </summary>
    private bool displayingTreeInfoPanel;

    [Space(5)]
    [Header("Full Inventory panel")]
    public GameObject fullInventoryPanel;
    /// <summary>
    /// One-shot request to show the full-inventory warning, cleared by Update when the panel opens.
    /// </summary>
    public static bool displayFullInventoryPanel;


    /// <summary>
    /// One-shot request to show the planting progress bar, cleared by PlantingTreeInstructions.
    /// </summary>
    public static bool plantingTree;
    public Text plantTreeInstructions;
    public GameObject plantTreeProgressBarPanel;
    /// <summary>
    /// Fill amount of the planting bar, going from 0 up past 1 in steps of 0.05.
    /// </summary>
    private float plantingProgressAmount;
    public Image plantTreeProgressBar;


    public GameObject controlsTutorialPanel;
    public GameObject controlsWindowsPanel, controlsAndroidPanel;

    public GameObject specialBoostPanel;
    public Text specialBoostTimer;
    public Image specialBoostIcon;
    public Text specialBoostTitle;

    public GameObject specialBoostReceivedPanel;
    public Image specialBoostReceivedIcon;
    public Text specialBoostReceivedDescription;

    [Space(5)]
    [Header("Mobile Controller")]
    public GameObject mobileController;
    public GameObject mobileControllerPivot_1, mobileControllerPivot_2;

    [Space(5)]
    [Header("Purchase Emeralds Panel")]
    public GameObject purchaseEmeraldsPanel;
    public GameObject purchaseEmeraldsMobilePanel, purchaseEmeraldsDesktopPanel;

    [Space(5)]
    [Header("Announcement")]
    public GameObject announcementPanel;
    public Text announcementDescription;

    [Space(5)]
    [Header("Event Panel")]
    public GameObject eventPanel;
    public Text eventTitle;
    public Image eventDescriptionImage;
    public Text eventDescription;
    /// <summary>
    /// Allows only one event panel at a time; set when an event panel opens and cleared by
    /// ClickCloseEventPanel.
    /// </summary>
    private bool isDisplayingEventPanel;
    

    void Start()
    {
        // Kept hidden until SpecialBoostPanel runs one second later and decides whether a boost is
        // active.
        specialBoostPanel.SetActive(false);
        // Refreshes the top bars every half second, starting at once, for as long as the component
        // is enabled.
        InvokeRepeating("DisplayDragonAttributeBars", 0, 0.5f); 
        // Half a second later the main HUD is shown only if a dragon exists (dragonStage is not
        // 0); otherwise it stays hidden for the naming flow.
        Invoke("VerifyStartUpPanels", 0.5f);
        userProfileScript.SetInforForDailyTasks();

        minigameIconsAnimator.enabled = false;

        VerifySpecialBoostInfo();

        // Only the first active boost in the order speed, stamina, power gets its effect flag;
        // SpecialBoostPanel picks its icon in the same order.
        if(DataStorage.speedSpecialBoost){
            DataStorage.activateSpeedSpecialEffect = true;
        }else if(DataStorage.staminaSpecialBoost){
            DataStorage.activateStaminaSpecialEffect = true;
        }else if(DataStorage.powerSpecialBoost){
            DataStorage.activatePowerSpecialEffect = true;
        }

        // The mobile controller starts under the first pivot; ClickOnCancelPlantTree returns it
        // there on mobile.
        mobileController.transform.SetParent(mobileControllerPivot_1.transform);

        // The announcement text appears only while DataStorage.announcementAlreadyDisplayed is
        // false, and setting it true stops the announcement from showing again on later loads of
        // this scene.
        if(!DataStorage.announcementAlreadyDisplayed){
            announcementPanel.SetActive(true);
            announcementDescription.text = DataStorage.announcementDescription;
            DataStorage.announcementAlreadyDisplayed = true;
        }else{
            announcementPanel.SetActive(false);
        }

        // Queues event panels from the state at load. For example hunger 5, energy 30 or mood -50
        // each raise a flag, and Update shows them one at a time.
        if(DataStorage.dragonIsSick){
            DataStorage.displayDragonSickEventPanel = true;
        }
        if(DataStorage.dragonHunger <= 5){
            DataStorage.displayDragonStarvingEventPanel = true;
        }
        if(DataStorage.dragonEnergy <= 30){
            DataStorage.displayDragonTiredEventPanel = true;
        }
        if(DataStorage.dragonIsInjured){
            DataStorage.displayDragonInjuredEventPanel = true;
        }
        if(DataStorage.dragonMood <= -50){
            DataStorage.displayDragonAngryEventPanel = true;
        }
    }

    private void VerifyStartUpPanels(){
        if(DataStorage.dragonStage == 0){ //Si no hay dragon mostrar panel de nombre
            mainUIPanel.SetActive(false);
        }else{
            mainUIPanel.SetActive(true);
        }
    }

    void Update()
    {
        // Priority chain: each frame only the first raised flag in the order sick, starving,
        // injured, angry, cure, tired is handled. While no event panel is open, every frame
        // schedules another call 5 s out, so several are pending. The first one to run opens the
        // panel, and its CancelInvoke drops the rest.
        if(DataStorage.displayDragonSickEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplaySickEventPanel",5f);
            }
            Debug.Log("Display Sick Event on 5 seconds");
        }else if(DataStorage.displayDragonStarvingEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplayStarvingEventPanel",5f);
            }
            Debug.Log("Display Starving Event on 5 seconds");
        }else if(DataStorage.displayDragonInjuredEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplayInjuredEventPanel",5f);
            }
            Debug.Log("Display Injured Event on 5 seconds");
        }else if(DataStorage.displayDragonAngryEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplayAngryEventPanel",5f);
            }
            Debug.Log("Display Angry Event on 5 seconds");
        }else if(DataStorage.displayDragonCureEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplayCureEventPanel",5f);
            }
            Debug.Log("Display Cure Event on 5 seconds");
        }else if(DataStorage.displayDragonTiredEventPanel){
            if(!isDisplayingEventPanel){
                Invoke("DisplayTiredEventPanel",5f);
            }
            Debug.Log("Display Tired Event on 5 seconds");
        }



        // Offline branch. On the first offline frame the counter goes from 0 to 15 and
        // TimerToLogOut starts; its first tick drops the value to 14, so later frames do not start
        // a second countdown.
        if(!DataStorage.internetConnectionStatus){
            noInternetConnectionPanel.SetActive(true);
            if(timerToLogOut == 0){
                timerToLogOut = 15;
            }
            if(timerToLogOut == 15){
                TimerToLogOut();
            }
			// Movement stays frozen while offline; errorOnInternet records that this branch caused
			// the freeze.
			DataStorage.freezeDragonMovement = true; //Frenar al dragon para que NO se mueva
            errorOnInternet = true;
        }else{ //SI SE TIENE INTERNET
            if(noInternetConnectionPanel.activeSelf){
                noInternetConnectionPanel.SetActive(false);
            }

            // Unfreezes only if this component froze the dragon for connectivity, so other
            // freezes, such as the naming panel's, are not overridden every frame.
            if(errorOnInternet){
                Debug.Log("Activate dragon movements");
                DataStorage.freezeDragonMovement = false; //Activar al dragon para que SI se mueva
                errorOnInternet = false;
            }
        }

        // Opened on request; DisplayDragonNamePanel clears the flag.
        if(displayNameDragonPanel){
            DisplayDragonNamePanel();
        }

        // Validation runs asynchronously. validateStatus marks that a response is ready and is
        // cleared here, and validateNameResponse holds the verdict for the name sent by
        // ClickContinueDragonNamePanel.
        if(dragonNamePanel.activeSelf){
            if(DragonNameValidator.validateStatus){
                DragonNameValidator.validateStatus = false;
                if(DragonNameValidator.validateNameResponse){ //NOMBRE VALIDO
                    dragonNameErrorDescription.text = string.Empty;
                    SetDragonName();
                }else{
                    dragonNameErrorDescription.text = "The name you entered is not suitable, please enter a valid name.";
                }
            }
        }

        // Minimum length is four characters: "Drak" enables Continue, "Dra" disables it.
        if(updateDragonNameConfirmButton){
            if(dragonNameInput.text.Length >= 4){
                dragonNameContinueButton.interactable = true;
            }else{
                    dragonNameContinueButton.interactable = false;    
            }
        }

        // Each of these three flags is cleared inside the method it triggers, so every request is
        // handled once.
        if(useInventoryCrystal){ // VERIFY IF PLAYER HAS USE AN INVENTORY CRYSTAL
            DisplayCrystalUsedPanel();
        }

        if(DataStorage.displayDragonLoseHeart){ // Verify if dragon need to display heart panel
            DisplayDragonLoseHeartPanel();
        }

        if(DataStorage.displayDragonLevelUpPanel){
            DisplayDragonLevelUpPanel();
        }


        //Purchase with emeralds results
        if(DatabaseManager.purchaseWithEmeraldsResponse){
            DatabaseManager.purchaseWithEmeraldsResponse = false;
            resultsOnPurchasePanel.SetActive(true);
            if(DatabaseManager.purchaseWithEmeraldsSuccess){
                resultsOnPurchaseDescription.text = string.Empty;
                DataStorage.dailyTasksProgress[12] += emeraldsToPurchaseAmount; //Cantidad de esmeraldas gastadas por jugador (TASK DIARIA)
                DatabaseManager.dailyTaskToUpdateID = 12;
                DatabaseManager.updateDailyTaskProgress = true;
                if(purchaseWithEmeraldsID == 0){ //Coins
                    DataStorage.dragonMood += 10;
                    resultsOnPurchaseDescription.text = "Success on<color=#ffff00ff> Bought Coins (x1000)</color> for <color=#ffff00ff>" + emeraldsToPurchaseAmount + "</color> Emeralds";
                    DataStorage.userCoins += 1000;
                    AudioManager.itemBoughtAudioEnableAudio = true;
                }else if(purchaseWithEmeraldsID == 1){ //Restore Energy
                    // Mood rises by a tenth of the missing energy, e.g. energy 45 gives (100 - 45)
                    // / 10 = 5 with integer division, before energy is set to 100.
                    DataStorage.dragonMood += ((100 - DataStorage.dragonEnergy)/10);
                    resultsOnPurchaseDescription.text = "Your Dragon<color=#ffff00ff> Energy is now full</color>";
                    DataStorage.dragonEnergy = 100;
                }else if(purchaseWithEmeraldsID == 2){ //Satisfy Hunger (Full stomach)
                    // Same idea for hunger, using float division and truncation, e.g. max 100 and
                    // hunger 37 give 6.3, so mood rises by 6.
                    DataStorage.dragonMood += (int)((DataStorage.dragonMaxHungerPoints - DataStorage.dragonHunger)/10f);
                    resultsOnPurchaseDescription.text = "Your Dragon<color=#ffff00ff> Hunger</color>  is now satisfied";
                    DataStorage.dragonHunger = DataStorage.dragonMaxHungerPoints;
                }else if(purchaseWithEmeraldsID == 3){ //Dragon mood +100
                    // The mood purchase sets mood straight to the top value of 100 rather than
                    // adding to it.
                    DataStorage.dragonMood = 100;
                    resultsOnPurchaseDescription.text = "Your Dragon is <color=#ffff00ff> Overjoyed</color>";
                }
                // Emeralds are deducted only on the success path; a failed purchase only shows the
                // error text.
                DataStorage.userEmeralds -= emeraldsToPurchaseAmount;
                DatabaseManager.updateDragonVariables = true;
            }else{
                resultsOnPurchaseDescription.text = "<color=#FF0000FF>An error occured on Purchase with Emeralds. Please Try again.</color>";
            }
        }

        // Each of these three blocks hands its flag to a method that clears it.
        if(displayRefilDragonHeartPanel){
            SetRefillDragonHeartInfo();
        }

        if(displayTreeSelectedPanel){
            DisplayTreeSelectedInfo();
        }

        if(hideTreeSelectedPanel){
            HideTreeSelectedPanel();
        }

        // Consumed here directly, because showing the panel is the whole action.
        if(displayFullInventoryPanel){
            displayFullInventoryPanel = false;
            fullInventoryPanel.SetActive(true);
        }

        if(plantingTree){
            PlantingTreeInstructions();
        }
    }


    public void PlantingTreeInstructions(){
        // Clears the request, resets the bar and starts the self-rescheduling fill.
        plantingTree = false;

        plantTreeInstructions.text = "Planting Tree";
        plantTreeProgressBarPanel.SetActive(true);
        plantingProgressAmount = 0f;
        IncrementPlantingProgress();
    }

    private void IncrementPlantingProgress(){
        // Reschedules before adding, so it keeps ticking every 0.1 s while the amount is at most
        // 1. At +0.05 per tick that takes about twenty ticks, roughly two seconds, and the last
        // tick pushes the fill just past 1.
        if(plantingProgressAmount <= 1f){
            Invoke("IncrementPlantingProgress",0.1f);
        }
        plantingProgressAmount += 0.05f;
        plantTreeProgressBar.fillAmount = plantingProgressAmount;
    }



    public void HideFullInventoryPanel(){
        fullInventoryPanel.SetActive(false);
    }


    private void UpdateTreeInfoTimers(){
        // Reschedules itself once a second while displayingTreeInfoPanel is true; after
        // HideTreeSelectedPanel clears it, one last run happens and the chain stops.
        if(displayingTreeInfoPanel){
            Invoke("UpdateTreeInfoTimers",1f);
        }
        // Splits the remaining seconds into h:mm:ss. For example 3725 s gives 5 s, 62 % 60 = 2 min
        // and 1 h, shown as "1:02:05"; hours wrap at 24.
        int seconds = DataStorage.plantTimeToProduceFruit[TreePlantManager.treeSelectedIndex] % 60;
        int minutes = DataStorage.plantTimeToProduceFruit[TreePlantManager.treeSelectedIndex] / 60 % 60;
        int hours = DataStorage.plantTimeToProduceFruit[TreePlantManager.treeSelectedIndex] / 3600 % 24;
        string timer = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
        treeSelectedTimeLeftToFruitDisplay.text = timer;
        // Progress is the percentage of the fruit cycle already elapsed, e.g. 30 s remaining of
        // 120 gives 100 - 3000 / 120 = 75.
        treeSelectedTimeLeftToFruitBar.value = 100 - (DataStorage.plantTimeToProduceFruit[TreePlantManager.treeSelectedIndex] * 100) / TreePlantManager.treeSelectedMaxSecondsToProduceFruit;
        treeSelectedFruitsIndex.text = "Fruits Ready to Collect " + TreePlantManager.treeSelectedFruitsReadyToPick + " / " +  TreePlantManager.treeSelectedMaxFruitsCapacity;
        // Health falls as seconds alive approach the tree's lifetime, e.g. 600 of 2400 seconds
        // alive gives a health bar of 75.
        treeSelectedHealthBar.value = 100 - (DataStorage.treeSecondsAlive[TreePlantManager.treeSelectedIndex] * 100) / TreePlantManager.secondsTimerForTreeToDIe;
        Debug.Log("TIMER " + timer + " :" + TreePlantManager.treeSelectedFruitsReadyToPick + " / " + TreePlantManager.treeSelectedMaxFruitsCapacity);
    }

    private void DisplayTreeSelectedInfo(){
        // Consumes the request and starts the once-a-second timer refresh, which also fills the
        // fruit count and health bar right away.
        displayTreeSelectedPanel = false;
        displayingTreeInfoPanel = true;
        UpdateTreeInfoTimers();

        treeSelectedName.text = TreePlantManager.treeSelectedName;
        
        // Maps the tree name to a shop item ID (0 to 6) and a fruit name. The collect flow reuses
        // DataStorage.itemSelectedOnShopID as the item it adds; an unmatched name leaves both
        // values from the last selection.
        if(TreePlantManager.treeSelectedName == "Apple Tree"){
            DataStorage.itemSelectedOnShopID = 0;
            fruitName = "Apple";
        }else if(TreePlantManager.treeSelectedName == "Apricot Tree"){
            DataStorage.itemSelectedOnShopID = 1;
            fruitName = "Apricot";
        }else if(TreePlantManager.treeSelectedName == "Banana Tree"){
            DataStorage.itemSelectedOnShopID = 2;
            fruitName = "Banana";
        }else if(TreePlantManager.treeSelectedName == "Blueberry Tree"){
            DataStorage.itemSelectedOnShopID = 3;
            fruitName = "Blueberry";
        }else if(TreePlantManager.treeSelectedName == "Mango Tree"){
            DataStorage.itemSelectedOnShopID = 4;
            fruitName = "Mango";
        }else if(TreePlantManager.treeSelectedName == "Orange Tree"){
            DataStorage.itemSelectedOnShopID = 5;
            fruitName = "Orange";
        }else if(TreePlantManager.treeSelectedName == "Strawberry Tree"){
            DataStorage.itemSelectedOnShopID = 6;
            fruitName = "Strawberry";
        }
        treeSelectedFruitImage.sprite = Resources.Load<Sprite>(DataStorage.foodItemImagePath + fruitName);
        treeSelectedPanel.SetActive(true);
        // Collecting is possible only when at least one fruit is ready.
        if(TreePlantManager.treeSelectedFruitsReadyToPick == 0){
            treeSelectedCollectFruitButton.interactable = false;
        }else{
            treeSelectedCollectFruitButton.interactable = true;
        }
    }

    public void HideTreeSelectedPanel(){
        displayingTreeInfoPanel = false;
        treeSelectedPanel.SetActive(false);
        hideTreeSelectedPanel = false;
        TreePlantManager.treeSelectedTransform = null;
        TreePlantManager.treeIsSelected = false;
    }

    public void ClickOnCollectFruitsFromTrees(){ //ADD FRUITS TO PLAYER INVENTORY, SAVE DATA ON PLAYER DATA
        // The panel is hidden first; on the full-inventory return below it stays hidden and the
        // full-inventory warning appears instead.
        treeSelectedPanel.SetActive(false);

        //PART ADDED TO ALLOW THE PLAYER TO COLLECT FRUITS FROM TREE IF HIS INVENTORY IS FULL BUT THE FRUIT COLLECTED IS ALREADY IN INVENTORY
        bool itemAlreadyInInventory = false;
        // Twenty entries counts as a full inventory. Collecting is still allowed if an entry with
        // the same ItemID already exists; otherwise the warning is raised and nothing else
        // changes.
        if(DataStorage.Inventory.Count == 20){ //ITEM COUNT IS ON MAX CAPACITY 
            for(int i = 0; i<DataStorage.Inventory.Count; i++){
                if(DataStorage.itemSelectedOnShopID == DataStorage.Inventory[i].ItemID){
                    itemAlreadyInInventory = true;
                }
                Debug.Log("ID ON INVENTORY " + DataStorage.Inventory[i].ItemID);
            }
            if(!itemAlreadyInInventory){ //IF ITEM IS NOT AN ITEM IN THE INVENTORY
                displayFullInventoryPanel = true;
                return;
            }
        }

        // Every ready fruit is collected at once.
        DataStorage.itemSelectedOnShopAmount = TreePlantManager.treeSelectedFruitsReadyToPick;

        // Goes through the same DatabaseManager store request as a shop purchase, with
        // normalItemBoughtProcess false and a total of 0.
        DataStorage.normalItemBoughtProcess = false;
        DataStorage.purchaseOnShopTotal = 0;

        DatabaseManager.itemPurchaseOnStoreRequest = true;

        receivedItemImage.sprite = Resources.Load<Sprite>(DataStorage.foodItemImagePath + fruitName);
        // Plural text just appends "s", e.g. "3 Apples".
        if(DataStorage.itemSelectedOnShopAmount == 1){
            receivedItemDescription.text = "You collected <color=#ffff00ff>" + DataStorage.itemSelectedOnShopAmount + "</color> " + fruitName + " from your Tree";
        }else{
            receivedItemDescription.text = "You collected <color=#ffff00ff>" + DataStorage.itemSelectedOnShopAmount + "</color> " + fruitName + "s from your Tree";
        }
        receivedItemPanel.SetActive(true);

        // Clears the ready count in both DataStorage and TreePlantManager, then hides the fruit
        // models on the spawned tree whose plantPlaceIndex matches the selected index.
        DataStorage.plantFruitsReady[TreePlantManager.treeSelectedIndex] = 0;
        TreePlantManager.treeSelectedFruitsReadyToPick = 0;
        for(int i = 0 ; i < TreePlantManager.instantiatedTrees.Count ; i++){
            if(TreePlantManager.instantiatedTrees[i].plantPlaceIndex == TreePlantManager.treeSelectedIndex){
                TreePlantManager.instantiatedTrees[i].HideAllFruits();
            }
        }
        treeSelectedCollectFruitButton.interactable = false;
        treeSelectedFruitsIndex.text = "Fruits Ready to Collect " + TreePlantManager.treeSelectedFruitsReadyToPick.ToString() +  "/" + TreePlantManager.treeSelectedMaxFruitsCapacity;

        AudioManager.itemUsedFromInventoryEnableAudio = true;

        // Only this tree's index is queued for saving, replacing any earlier entries.
        DatabaseManager.treeIDsToSave.Clear();
        DatabaseManager.treeIDsToSave.Add(TreePlantManager.treeSelectedIndex);
        DatabaseManager.updateTreeInfo = true;

        // Also ends the timer chain and clears the tree selection.
        HideTreeSelectedPanel();
        Debug.Log("SAVE TREE INFO " +  TreePlantManager.treeSelectedIndex + " / fruits ready " + DataStorage.plantFruitsReady[TreePlantManager.treeSelectedIndex] +
        " TIME TO NEXT FRUIT " + DataStorage.plantTimeToProduceFruit[TreePlantManager.treeSelectedIndex] + " SECONDS ALIVE " + DataStorage.treeSecondsAlive[TreePlantManager.treeSelectedIndex]);
    }

    public void ClickOnCancelPlantTree(){
        Debug.Log("CANCEL TREE");
        // Both flags are raised together to cancel the placement; on mobile the joystick goes back
        // under the first pivot.
        InventoryItems.plantTreeOnPlace = true;
        PlantATree.cancelPlantATree = true;
        if(DataStorage.mobileVersion){
            mobileController.transform.SetParent(mobileControllerPivot_1.transform);
        }
    }


    private void SetRefillDragonHeartInfo(){
        // The request is consumed whether or not a heart is added.
        displayRefilDragonHeartPanel = false;
        refillHeartPanel.SetActive(true);

        // At three hearts only a message is shown and nothing changes.
        if(DataStorage.dragonLives == 3){
            refillHeartDescription.text = "<color=#FF0000FF>Your dragon already had three hearts</color>";
        }else{
            string pronoun;
            //EL DRAKON SE REVIVIO
            for(int i = 0 ; i < 3 ; i++){
                refillHeartsFrames[i].sprite = Resources.Load<Sprite>("UI/Sprites/HeartIconFrame");
                heartsToRefillIcon[i].SetActive(false);
            }
            // Gender 0 uses female pronouns; any other value uses male ones.
            if(DataStorage.dragonGender == 0){
                pronoun = "her";
            }else{
                pronoun = "his";
            }
            
            // The message names the heart being regained: at 1 life it says SECOND, and any other
            // count below three takes the THIRD text.
            if(DataStorage.dragonLives == 1){
                refillHeartDescription.text = "Your dragon recover " + pronoun + " SECOND heart.";
            }else{
                refillHeartDescription.text = "Your dragon recover " + pronoun + " THIRD heart.";
            }

            // Gains one life, saves it, and fills the frames of the hearts already held before the
            // refill (indexes 0 to lives - 2).
            DataStorage.dragonLives++;
            DatabaseManager.updateDragonLives = true;

            for(int i = 0; i < DataStorage.dragonLives - 1; i++){
                refillHeartsFrames[i].sprite = Resources.Load<Sprite>("UI/Sprites/HeartIcon");
            }

            // The new heart appears half a second later, e.g. going from 1 to 2 lives fills frame
            // 0 at once and shows icon 1 after the delay.
            Invoke("RefillDragonHeartAnimation",0.5f);
        }
    }

    private void RefillDragonHeartAnimation(){
        // dragonLives has already been incremented, so lives - 1 is the index of the heart just
        // gained.
        heartsToRefillIcon[DataStorage.dragonLives- 1].SetActive(true);
    }

    public void ClickCloseDragonHeartRefill(){
        displayRefilDragonHeartPanel = false;
        refillHeartPanel.SetActive(false);
    }
	
	public void ClickAbandonDragonButton(){
        abandonDragonPanel.SetActive(true);
    }
	
	public void ClickPetDragon(){
        // Closes the info panel the same way ClickCloseDragonPanel does, but with a 1 s delay, and
        // starts the reaction at the same time the panel disappears.
        dragonInfoPanelAnimator.SetBool("DisplayDragonPanel",false);
        Invoke("HideDragonPanel",1f);
        dragonInfoPanelStatus = false;
        Invoke("PlayPetReaction",1f);
    }

    private void PlayPetReaction(){
        // The pet animation plays while the counter is 0 to 5, the first six pets; from then on
        // the confused animation plays. Nothing here resets the counter.
        if(DataStorage.dragonPetTimes <= 5){
            DragonMood.displayPetAnimation = true;
        }else{
            DragonMood.displayConfuseAnimation = true;
        }
        DataStorage.dragonPetTimes++;
    }
	
	public void ClickCancelAbandonDragon(){
        abandonDragonPanel.SetActive(false);
    }
	
	public void ClickConfirmAbandonDragon(){ //CopnfirmAbandonDragon
        abandonDragonPanel.SetActive(false);
        // Abandoning is done by DatabaseManager once it sees this flag.
        DatabaseManager.abandonDragon = true;
    }

    private void DisplayDragonLoseHeartPanel(){
        // Clears the request first so Update does not reopen the panel.
        DataStorage.displayDragonLoseHeart = false;
        
        Debug.LogError("MOSTRAR PANEL CORAZONES");

        dragonLoseHeartPanel.SetActive(true);

        // Redraws the hearts: all three frames are set empty, then the first dragonLives are
        // filled.
        for(int i = 0 ; i < 3 ; i++){ //PONER LOS CORAZONES A FALSE
            dragonLoseHeartIcons[i].sprite = Resources.Load("UI/Sprites/HeartIconFrame", typeof(Sprite)) as Sprite;
        }

        // The dragon stays frozen until ClickContinueOnDragonLoseHeartButton.
        DataStorage.freezeDragonMovement = true; //Bloquear al dragon mientras se muestra el panel

        for(int i = 0 ; i < DataStorage.dragonLives ; i++){ //After reconnection to the server, check how many hearts boolean are true to display
            dragonLoseHeartIcons[i].sprite = Resources.Load("UI/Sprites/HeartIcon", typeof(Sprite)) as Sprite;
        }

        // With hearts left, the text blames sickness if the dragon is sick and starvation
        // otherwise; with none left it reports the death.
        if(DataStorage.dragonLives > 0){
            if(DataStorage.dragonGender == 0){
                if(!DataStorage.dragonIsSick){
                    dragonLoseHeartDesc.text = "Your Dragon has lost one of its hearts because she was starving. If she lose her 3 Hearts she will die.";
                }else{
                    dragonLoseHeartDesc.text = "Your Dragon has lost one of its hearts because she was very sick. If she lose her 3 Hearts she will die.";
                }
            }else{
                if(!DataStorage.dragonIsSick){
                dragonLoseHeartDesc.text = "Your Dragon has lost one of its hearts because he was starving. If he lose his 3 Hearts he will die.";
                }else{
                    dragonLoseHeartDesc.text = "Your Dragon has lost one of its hearts because he was very sick. If he lose his 3 Hearts he will die.";
                }
            }
        }else{
            if(DataStorage.dragonGender == 0){ //PANEL STARVING, NO MAS CORAZONES
                dragonLoseHeartDesc.text = "Your Dragon has lost all her hearts and pass away";    
            }else{ //PANEL STARVING, NO MAS CORAZONES
                dragonLoseHeartDesc.text = "Your Dragon has lost all his hearts and pass away";
            }
        }

        // Losing a heart clears the sick and injured states and their timers, in both DragonMood
        // and DataStorage, and asks DatabaseManager to save the sickness state.
        DataStorage.dragonIsSick = false;
        DragonMood.sickTimer = 0;
        DataStorage.dragonSickTimer = DragonMood.sickTimer;
        DataStorage.dragonInjuredTimer = 0;
        DragonMood.dragonIsInjured = false;
        DataStorage.dragonIsInjured = DragonMood.dragonIsInjured;
        
        DatabaseManager.updateSickStatus = true;
    }

    public void ClickContinueOnDragonLoseHeartButton(){ //Verificar si el dragon murio (if dragon live is 0 then return to out of egg scene)
        DataStorage.freezeDragonMovement = false;
        // At zero lives the panel stays up and the egg scene loads instead.
        if(DataStorage.dragonLives == 0){
            ScenesLoader.loadEggScene = true;
        }else{
            dragonLoseHeartPanel.SetActive(false);
        }
    }

    private void DisplayDragonAttributeBars(){
        // Runs every half second from Start. Hunger is shown as a percentage of its maximum; the
        // energy countdown panel is visible only below 100 energy.
        dragonHungerSlider.value = (DataStorage.dragonHunger / DataStorage.dragonMaxHungerPoints) * 100; //FORMULA %
        SliderDragonEnergySlider.value = DataStorage.dragonEnergy;
        playerCoins.text = DataStorage.userCoins.ToString();
        playerEmeralds.text = DataStorage.userEmeralds.ToString();
        if(DataStorage.dragonEnergy < 100){
            dragonEnergyTimerPanel.SetActive(true);
            dragonEnergyTimerAmount.text = DataStorage.energyTimer;
            dragonEnergyTimerSlider.value = DataStorage.energyFiveMinutesTimer;
        }else{
            dragonEnergyTimerPanel.SetActive(false);
        }

        // Mood bands: 60 and up Overjoyed, 20 to 59 Happy, -20 to 20 Neutral (20 is caught by
        // Happy first), below -20 down to -60 Sad, below -60 Angry. For example -60 is Sad and -61
        // is Angry. dragonMoodDesc_1 written here also feeds the info panel's mood text.
        if(DataStorage.dragonMood >= 60){
            dragonMoodImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_4");
            dragonMoodSliderImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallStaminaBar");
            DataStorage.dragonMoodDesc_1 = "Overjoyed";
        }else if(DataStorage.dragonMood >= 20 && DataStorage.dragonMood <60){
            dragonMoodImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_3");
            dragonMoodSliderImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallStaminaBar");
            DataStorage.dragonMoodDesc_1 = "Happy";
        }else if(DataStorage.dragonMood <= 20 && DataStorage.dragonMood >= -20){
            dragonMoodImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_2");
            dragonMoodSliderImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/MediumRunBar");
            DataStorage.dragonMoodDesc_1 = "Neutral";
        }else if(DataStorage.dragonMood >= -60 && DataStorage.dragonMood < -20){
            dragonMoodImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_1");
            dragonMoodSliderImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallHungerBar");
            DataStorage.dragonMoodDesc_1 = "Sad";
        }else if(DataStorage.dragonMood < -60){
            dragonMoodImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_0");
            dragonMoodSliderImageTop.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/MediumPowerBar");
            DataStorage.dragonMoodDesc_1 = "Angry";
        }
        dragonMoodSliderTop.value = DataStorage.dragonMood;
    }

    private void DisplayDragonNamePanel(){
        // Stage 1 marks that naming has begun, so VerifyStartUpPanels shows the HUD on later
        // loads; movement stays frozen until SetDragonName.
        DataStorage.dragonStage = 1;
        displayNameDragonPanel = false;
        dragonNameErrorDescription.text = "Enter your dragon name. (min 4 characters)";
        dragonNamePanel.SetActive(true);
        updateDragonNameConfirmButton = true;
        displayNameDragonPanel = false;
        // dragonGender is used as an index, 0 or 1, to show the one matching gender image.
        for(int i = 0; i < 2 ; i++){ //Desactivar imagenes de genero, dejar solo la correcta
            dragonGenderImage[i].SetActive(false);
        }
        dragonGenderImage[DataStorage.dragonGender].SetActive(true); //Mostrar imagen de dragon de acuerdo con su genero
        DataStorage.freezeDragonMovement = true;
    }

    public void ClickContinueDragonNamePanel(){
        // The name is stored before validation; the result comes back through DragonNameValidator
        // and is handled in Update, which calls SetDragonName only for a valid name.
        DataStorage.dragonName = dragonNameInput.text;
        DragonNameValidator.validateDragonName = true;
    }

    private void SetDragonName(){
        // After a valid name: record the birth date, request the initial save, start at minigame
        // stage 1, load dragons for that stage, show the HUD and start the food tutorial.
        DataStorage.freezeDragonMovement = false;
        GetDate();
        DatabaseManager.updateDragonInitialInfo = true;
        dragonNamePanel.SetActive(false);
        updateDragonNameConfirmButton = false;
        DataStorage.miniGameStage = 1;
        DatabaseManager.loadAllDragonsInfo = true;
        mainUIPanel.SetActive(true);
        MainSceneTutorial.displayFoodTutorial = true;
    }

    public void GetDate(){ //Guardar fecha de cuando se reviviro el dragon
        DateTime date;
        // Local date, written as day/month/year without zero padding, so the 5th of March begins
        // "5/3/".
        date = System.DateTime.Now;
        day = date.Day;
        month = date.Month;
        year = date.Year; 
        DataStorage.dragonBornDate = day + "/" + month + "/" + year;
    }

    public void ClickDragonPanelButton(){
        // Each click flips the state; the second click closes the panel through
        // ClickCloseDragonPanel.
        dragonInfoPanelStatus = !dragonInfoPanelStatus;
        if(dragonInfoPanelStatus){ //LOAD INFO WHEN DISPLAY DRAGON MENU
            // Cancels a hide still pending from a recent close, so reopening within the delay does
            // not get disabled under the player.
            CancelInvoke("HideDragonPanel");
            // Total experience is the sum of the four skills.
            DataStorage.totalExp = DataStorage.flyExp + DataStorage.powerExp + DataStorage.runExp + DataStorage.swimExp;
            dragonInfoPanel.SetActive(true);
            dragonInfoPanelAnimator.SetBool("DisplayDragonPanel",true);
            dragonInfoPanel_1.SetActive(true);
            dragonInfoPanel_2.SetActive(false);
            dragonInfoPanel_3.SetActive(false);
            dragonInfoPanelIndex = 0;
            Debug.Log("dragonInfoPanelIndex " + dragonInfoPanelIndex);
            dragonInfoPanelName.text = DataStorage.dragonName;

            // Gender is used as an index into the two gender icons.
            for(int i = 0 ; i < 2 ; i++){ //Remove lock icon and show only needed gender icon
                dragonInfoPanelGenderIcon[i].SetActive(false);
            }
            dragonInfoPanelGenderIcon[DataStorage.dragonGender].SetActive(true);

            // Same heart drawing as the lose-heart panel: empty frames first, then the first
            // dragonLives filled.
            for(int i = 0; i < 3 ; i++){ //SHOW ALL FRAME ICONS
                dragonInfoPanelHeartIcon[i].sprite = Resources.Load("UI/Sprites/HeartIconFrame", typeof(Sprite)) as Sprite;
            }
            
            for(int i = 0 ; i < DataStorage.dragonLives ; i++){//SHOW ONLY HEART ICONS NEEDED
                dragonInfoPanelHeartIcon[i].sprite = Resources.Load("UI/Sprites/HeartIcon", typeof(Sprite)) as Sprite;
            }

            dragonInfoPanelBirthDate.text = DataStorage.dragonBornDate;
            Debug.Log("DataStorage.dragonFavoriteFoodName" + DataStorage.dragonFavoriteFoodName);
            dragonInfoPanelFavoriteFoodImage.sprite = Resources.Load("UI/Sprites/FoodIcons/" + DataStorage.dragonFavoriteFoodName, typeof(Sprite)) as Sprite;
            // Hunger percentage is shown with at least two digits through the "00" format.
            dragonInfoPanelHungerPercentage.text = ((DataStorage.dragonHunger / DataStorage.dragonMaxHungerPoints) * 100).ToString("00") + "%"; //FORMULA %
            dragonInfoPanelHungerSlider.value = (DataStorage.dragonHunger / DataStorage.dragonMaxHungerPoints) * 100; //FORMULA %

            if(DataStorage.nature == 0){ //Strenght
                dragonInfoPanelNature.text = "Nature : Strenght";
            }else{ //Speed
                dragonInfoPanelNature.text = "Nature : Speed";
            }

            dragonInfoPanelEnergyPercentage.text = DataStorage.dragonEnergy.ToString() + "%";
            dragonInfoPanelEnergySlider.value = DataStorage.dragonEnergy;

           



            // Each stage maps the rank slider onto a range of dragon levels, e.g. stage 2 spans 5
            // to 10, so level 7 sits 40% along.
            if(DataStorage.miniGameStage == 1){
                dragonInfoPanelRankLevel.text = "Rank I"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 1;
                dragonInfoPanelRankSlider.maxValue = 5;
            }else if(DataStorage.miniGameStage == 2){
                dragonInfoPanelRankLevel.text = "Rank II"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 5;
                dragonInfoPanelRankSlider.maxValue = 10;
            }else if(DataStorage.miniGameStage == 3){
                dragonInfoPanelRankLevel.text = "Rank III"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 10;
                dragonInfoPanelRankSlider.maxValue = 15;
            }else if(DataStorage.miniGameStage == 4){
                dragonInfoPanelRankLevel.text = "Rank IV"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 15;
                dragonInfoPanelRankSlider.maxValue = 25;
            }else if(DataStorage.miniGameStage == 5){
                dragonInfoPanelRankLevel.text = "Rank V"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 25;
                dragonInfoPanelRankSlider.maxValue = 35;
            }else if(DataStorage.miniGameStage == 6){
                dragonInfoPanelRankLevel.text = "Rank VI"; //RANK ACTUAL
                dragonInfoPanelRankSlider.minValue = 35;
                dragonInfoPanelRankSlider.maxValue = 36;
            }

            dragonInfoPanelRankSlider.value = DataStorage.dragonLevel;

            dragonInfoPanelLevel.text = "Level : " + DataStorage.dragonLevel.ToString();

            // Same mood bands as DisplayDragonAttributeBars, applied to the panel's own image and
            // slider.
            if(DataStorage.dragonMood >= 60){
                Debug.Log("case 1 " + DataStorage.dragonMood);
                dragonMoodImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_4");
                dragonMoodSliderImage.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallStaminaBar");
                DataStorage.dragonMoodDesc_1 = "Overjoyed";
            }else if(DataStorage.dragonMood >= 20 && DataStorage.dragonMood <60){
                dragonMoodImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_3");
                dragonMoodSliderImage.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallStaminaBar");
                DataStorage.dragonMoodDesc_1 = "Happy";
            }else if(DataStorage.dragonMood <= 20 && DataStorage.dragonMood >= -20){
                Debug.Log("case 3 " + DataStorage.dragonMood);
                dragonMoodImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_2");
                dragonMoodSliderImage.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/MediumRunBar");
                DataStorage.dragonMoodDesc_1 = "Neutral";
            }else if(DataStorage.dragonMood >= -60 && DataStorage.dragonMood < -20){
                Debug.Log("case 4 " + DataStorage.dragonMood);
                dragonMoodImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_1");
                dragonMoodSliderImage.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/SmallHungerBar");
                DataStorage.dragonMoodDesc_1 = "Sad";
            }else if(DataStorage.dragonMood < -60){
                Debug.Log("case 5 " + DataStorage.dragonMood);
                dragonMoodImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_0");
                dragonMoodSliderImage.sprite = Resources.Load<Sprite>("UI/Sprites/MainMenuFrameBars/MediumPowerBar");
                DataStorage.dragonMoodDesc_1 = "Angry";
            }
            dragonMoodSlider.value = DataStorage.dragonMood;

            //SET MOOD DESCRIPTION
            if(DataStorage.dragonIsSick){
                DataStorage.dragonMoodDesc_2 = " /Sick";
            }else if(DataStorage.dragonIsInjured){
                DataStorage.dragonMoodDesc_2 = " /Injured";
            }else{
                DataStorage.dragonMoodDesc_2 = string.Empty;
            }

            dragonInfoPanelState.text = "Mood : " + DataStorage.dragonMoodDesc_1 + DataStorage.dragonMoodDesc_2 + DataStorage.dragonMoodDesc_3; //FAMAL ( ENFERMO ) ETC...
            DataStorage.totalExp = DataStorage.flyExp + DataStorage.powerExp + DataStorage.runExp + DataStorage.swimExp;
            dragonInfoPanelSkillsLevelUpAmount.text = "<color=#FFD800FF>Level up four (" +4+ ") skills to increase your level : </color>" + DataStorage.skillsLevelUpAmount + " / 4";
            dragonInfoPanelTotalExp.text = "Total exp : " + DataStorage.totalExp;

            dragonInfoPanelHealth.text = "<color=#009E1EFF>" + DataStorage.dragonHealth.ToString() + "</color>\nHealth";
            dragonInfoPanelStamina.text = "<color=#009E1EFF>" + DataStorage.dragonStamina.ToString() + "</color>\nStamina";

            //Fly skill
            dragonInfoFlyPointsToNextLevel.text = (DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) + " / " + DataStorage.GetExpToNextSkillLevel(0);
            dragonInfoFlyActualPoints.text = DataStorage.flyExp.ToString();
            dragonInfoFlyLevel.text = "Lv. " + DataStorage.flyLevel.ToString();
            dragonInfoFlyPercentage.text = (((DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) * 100) / DataStorage.GetExpToNextSkillLevel(0)).ToString() + "%";
            dragonInfoFlySlider.value = ((DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) * 100) / DataStorage.GetExpToNextSkillLevel(0);
            
            //POWER SKILLS
            dragonInfoPowerPointsToNextLevel.text = (DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) + " / " + DataStorage.GetExpToNextSkillLevel(1);
            dragonInfoPowerActualPoints.text = DataStorage.powerExp.ToString();
            dragonInfoPowerLevel.text = "Lv. " + DataStorage.powerLevel.ToString();
            dragonInfoPowerPercentage.text = (((DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) * 100) / DataStorage.GetExpToNextSkillLevel(1)).ToString() + "%";
            dragonInfoPowerSlider.value = ((DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) * 100) / DataStorage.GetExpToNextSkillLevel(1);

            //RUN SKILLS
            dragonInfoRunPointsToNextLevel.text = (DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) + " / " + DataStorage.GetExpToNextSkillLevel(2);
            dragonInfoRunActualPoints.text = DataStorage.runExp.ToString();
            dragonInfoRunLevel.text = "Lv. " + DataStorage.runLevel.ToString();
            dragonInfoRunPercentage.text = (((DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) * 100) / DataStorage.GetExpToNextSkillLevel(2)).ToString() + "%";
            dragonInfoRunSlider.value = ((DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) * 100) / DataStorage.GetExpToNextSkillLevel(2);

            //SWIM SKILLS
            dragonInfoSwimPointsToNextLevel.text = (DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) + " / " + DataStorage.GetExpToNextSkillLevel(3);
            dragonInfoSwimActualPoints.text = DataStorage.swimExp.ToString();
            dragonInfoSwimLevel.text = "Lv. " + DataStorage.swimLevel.ToString();
            dragonInfoSwimPercentage.text = (((DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) * 100) / DataStorage.GetExpToNextSkillLevel(3)).ToString() + "%";
            dragonInfoSwimSlider.value = ((DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) * 100) / DataStorage.GetExpToNextSkillLevel(3);

            // Fills the duel moves list on the same panel.
            SetDuelMovementsInfoOnDragonInfoPanel();
        }else{
            ClickCloseDragonPanel();
        }
    }

    private void SetDuelMovementsInfoOnDragonInfoPanel(){
        // Assumes 20 moves and 20 matching UI entries, since the loop index runs to 20 for every
        // array and for dragonDuelMoves.
        duelMovementsTitle.text = "Dragon duel moves (" + DataStorage.dragonAvailableDuelMoves.Count + " / 20" + ")";
        for(int i = 0 ; i < 20 ; i++){
            // Damage grows with power exp: powerExp 45 and BaseDamage 12 give 4.5 * 12 = 54.
            duelMovementsDamageTxt[i].text = "dmg - " + (int)((DataStorage.powerExp/10f) * DataStorage.dragonDuelMoves[i].BaseDamage);
            // The required level text is brown once the dragon has reached it and red when the
            // level is still ahead.
            if(DataStorage.dragonDuelMoves[i].Level <= DataStorage.dragonLevel){
                duelMovementsLevelRequiredTxt[i].text = "<color=#944310FF>lv - " + DataStorage.dragonDuelMoves[i].Level + "</color>";
            }else{
                duelMovementsLevelRequiredTxt[i].text = "<color=#F95C5CFF>lv - " + DataStorage.dragonDuelMoves[i].Level + "</color>";
            }
            duelMovementsNotLearnedTxt[i].SetActive(true);
        }

        // Every move was marked not learned above; entries of dragonAvailableDuelMoves are move
        // indexes, and those are unmarked here.
        for(int i = 0 ; i < DataStorage.dragonAvailableDuelMoves.Count ; i++){ //Ocultar "no aprendido" en los movimientos que tiene el dragon
            duelMovementsNotLearnedTxt[DataStorage.dragonAvailableDuelMoves[i]].SetActive(false);
        }
    }

    public void ClickCloseDragonPanel(){
        // The animator plays the close, and the object is disabled 2 s later once it is off
        // screen.
        dragonInfoPanelAnimator.SetBool("DisplayDragonPanel",false);
        Invoke("HideDragonPanel",2f);
        dragonInfoPanelStatus = false;
    }

    private void HideDragonPanel(){
        dragonInfoPanel.SetActive(false); //Panel deshabilitado hasta llamarlo
    }

    public void ChangeDragonProfilePanels(int direction){ //-1 = left , 1 = right
        // Switching pages also dismisses the abandon confirmation.
        abandonDragonPanel.SetActive(false);
        // -1 goes left and any other value goes right; the index wraps, so left from page 0 shows
        // page 2.
        if(direction == -1){
            dragonInfoPanelIndex--;
        }else{
            dragonInfoPanelIndex++;
        }

        if(dragonInfoPanelIndex < 0){
            dragonInfoPanelIndex = 2;
        }

        if(dragonInfoPanelIndex > 2){
            dragonInfoPanelIndex = 0;
        }

        if(dragonInfoPanelIndex == 0){
            dragonInfoPanel_1.SetActive(true);
            dragonInfoPanel_2.SetActive(false);
            dragonInfoPanel_3.SetActive(false);
        }else if(dragonInfoPanelIndex == 1){
            dragonInfoPanel_1.SetActive(false);
            dragonInfoPanel_2.SetActive(true);
            dragonInfoPanel_3.SetActive(false);
        }else if(dragonInfoPanelIndex == 2){
            dragonInfoPanel_1.SetActive(false);
            dragonInfoPanel_2.SetActive(false);
            dragonInfoPanel_3.SetActive(true);
        }

        


    }

    //###########################################################
    //############# Complete MINIGAMES
    //###########################################################

    public void ClickMinigamesPanelButton(){
        // HideAllPanels also disables minigamesPanel, so opening reactivates it. Cancelling the
        // pending auto-hide keeps an old 5 s timer from closing a freshly opened panel.
        HideAllPanels();
        CancelInvoke("HideMinigamesIcons");
        minigamePanelStatus = !minigamePanelStatus;

        if(minigamePanelStatus){
            minigamesPanel.SetActive(true);
            minigameIconsAnimator.enabled = true;
            minigameIconsAnimator.SetBool("DisplayMinigameIcons",true);

            // Once the tutorial has been seen, the icons auto-hide after 5 s; otherwise the first
            // tutorial panel opens and no auto-hide is scheduled.
            if(DataStorage.minigameTutorialDisplayed){
                Invoke("HideMinigamesIcons",5f); //Hide minigames panel 5 seconds after it was opened
            }else{ //Tutorial
                advancedTutorialScript.minigamesTutorialPanels[0].SetActive(true);
            }
        }else{
            minigameIconsAnimator.SetBool("DisplayMinigameIcons",false);
        }
    }

    public void ClickCloseMinigamesPanel(){
        // Closing only animates the icons out and resets the toggle; minigamesPanel itself stays
        // active.
        minigamePanelStatus = false;
        minigameIconsAnimator.SetBool("DisplayMinigameIcons",false);
    }

    private void HideMinigamesIcons(){
        minigameIconsAnimator.SetBool("DisplayMinigameIcons",false);
        minigamePanelStatus = false;
    }

    public void HideAllPanels(){
        // Only deactivates objects; dragonInfoPanelStatus and minigamePanelStatus keep their
        // values.
        shopPanel.SetActive(false);
        dragonInfoPanel.SetActive(false);
        inventoryItemPanel.SetActive(false);
        minigamesPanel.SetActive(false);
        userProfilePanel.SetActive(false);
        abandonDragonPanel.SetActive(false);
    }

    private void DisplayCrystalUsedPanel(){
        // Consumes the request, cancels a pending panel hide, locks the Use button until feeding
        // ends, clears the +N labels and resets any level-up badges.
        useInventoryCrystal = false;
        skillsToLevelUpTxt.text = "Skills to Level Up : " + DataStorage.skillsLevelUpAmount + " / 4";
        CancelInvoke("HideCrystalUsedSkillsPanel");
        useSelectedItemButton.interactable = false;
        crystalUsedFlyPointsToAdd.text = string.Empty;
        crystalUsedPowerPointsToAdd.text = string.Empty;
        crystalUsedRunPointsToAdd.text = string.Empty;
        crystalUsedSwimPointsToAdd.text = string.Empty;
        HideCrystalUsedSkillLevelUp();
        crystalUsedPanel.SetActive(true);
        DisplaySkillsInfoOnCrystalUsedPanel();
        timerToAddExp = 0;
        // Item IDs come in groups of three per skill: 0-2 fly, 3-5 power, 6-8 run, 9-11 swim, each
        // ordered small, normal, big. Points are the crystal's value times the amount used, e.g. 3
        // small crystals worth 10 each give 30 points fed at 0.1111 s, about 3.3 s.
        if(DataStorage.usedItemFromInventoryID == 0){ // FLY PANEL
            timerToAddExp = 0.1111f;
            skillPointsToAdd = DataStorage.smallCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedFlyPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[2] = true;
        }else if(DataStorage.usedItemFromInventoryID == 1){ // FLY PANEL
            timerToAddExp = 0.0444f;
            skillPointsToAdd = DataStorage.crystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedFlyPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[2] = true;
        }else if(DataStorage.usedItemFromInventoryID == 2){ // FLY PANEL
            timerToAddExp = 0.0222f;
            skillPointsToAdd = DataStorage.bigCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedFlyPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[2] = true;
        }
        if(DataStorage.usedItemFromInventoryID == 3){ // POWER PANEL
            timerToAddExp = 0.1111f;
            skillPointsToAdd = DataStorage.smallCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedPowerPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[3] = true;
        }else if(DataStorage.usedItemFromInventoryID == 4){ // POWER PANEL
            timerToAddExp = 0.0444f;
            skillPointsToAdd = DataStorage.crystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedPowerPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[3] = true;
        }else if(DataStorage.usedItemFromInventoryID == 5){ // POWER PANEL
            timerToAddExp = 0.0222f;
            skillPointsToAdd = DataStorage.bigCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedPowerPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[3] = true;
        }
        if(DataStorage.usedItemFromInventoryID == 6){ // RUN PANEL
            timerToAddExp = 0.1111f;
            skillPointsToAdd = DataStorage.smallCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedRunPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[0] = true;
        }else if(DataStorage.usedItemFromInventoryID == 7){ // RUN PANEL
            timerToAddExp = 0.0444f;
            skillPointsToAdd = DataStorage.crystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedRunPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[0] = true;
        }else if(DataStorage.usedItemFromInventoryID == 8){ // RUN PANEL
            timerToAddExp = 0.0222f;
            skillPointsToAdd = DataStorage.bigCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedRunPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[0] = true;
        }
        if(DataStorage.usedItemFromInventoryID == 9){ // SWIM PANEL
            timerToAddExp = 0.1111f;
            skillPointsToAdd = DataStorage.smallCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedSwimPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[1] = true;
        }else if(DataStorage.usedItemFromInventoryID == 10){ // SWIM PANEL
            timerToAddExp = 0.0444f;
            skillPointsToAdd = DataStorage.crystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedSwimPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[1] = true;
        }else if(DataStorage.usedItemFromInventoryID == 11){ // SWIM PANEL
            timerToAddExp = 0.0222f;
            skillPointsToAdd = DataStorage.bigCrystalPointsToAdd * DataStorage.usedItemFromInventoryAmount;
            crystalUsedSwimPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.crystalKindUsed[1] = true;
        }

        // Daily task 13 stores which crystal kinds were used as decimal digits: run 1000, swim
        // 100, fly 10, power 1, so run plus fly gives 1010. crystalKindUsed is indexed 0 run, 1
        // swim, 2 fly, 3 power, which differs from the skill index order.
        DataStorage.dailyTasksProgress[13] = 0; //Resetear la task de crystal

        if(DataStorage.crystalKindUsed[0]){ //Run
            DataStorage.dailyTasksProgress[13] += 1000;
        }
        if(DataStorage.crystalKindUsed[1]){ //Swim
            DataStorage.dailyTasksProgress[13] += 100;
        }
        if(DataStorage.crystalKindUsed[2]){ //Fly
            DataStorage.dailyTasksProgress[13] += 10;
        }
        if(DataStorage.crystalKindUsed[3]){ //Power
            DataStorage.dailyTasksProgress[13] += 1;
        }

        // Progress is sent only while the task status is 0.
        if(DataStorage.dailyTasksStatus[13] == 0){
            DatabaseManager.dailyTaskToUpdateID = 13;
            DatabaseManager.updateDailyTaskProgress = true;
        }

        // Baselines for the level-up panel in case this feed triggers a level-up.
        dragonLevelUpTempLevel = DataStorage.dragonLevel;
        dragonLevelUpTempHealth = DataStorage.dragonHealth;
        dragonLevelUpTempStamina = DataStorage.dragonStamina;
        // The first tick runs immediately, then one every timerToAddExp seconds until
        // AddSkillPointsToSelectedSkill cancels it.
        InvokeRepeating("AddSkillPointsToSelectedSkill", 0, timerToAddExp);
    }

    private void AddSkillPointsToSelectedSkill(){
        // Each tick moves one point from the pending count into the skill.
        skillPointsToAdd--;
        if(DataStorage.usedItemFromInventoryID == 0 || DataStorage.usedItemFromInventoryID == 1 || DataStorage.usedItemFromInventoryID == 2){
            // Checked before adding: if this point completes the level (e.g. 99 of 100 plus 1),
            // the level-up badge replaces the percentage for 2 s.
            if(DataStorage.flyExp + 1 - DataStorage.GetExpFromPreviousLevels(0) >= DataStorage.GetExpToNextSkillLevel(0)){ //CHECAR SI SE LLEGA AL LEVEL UP DEL SKILL
                crystalUsedFlyPercentageGO.SetActive(false);
                crystalUsedFlyLevelUp.SetActive(true);
                Invoke("HideCrystalUsedSkillLevelUp",2f);
            }
            crystalUsedFlyPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.AddExpToSkill(0, 1); //FLY PANEL
        }else if(DataStorage.usedItemFromInventoryID == 3 || DataStorage.usedItemFromInventoryID == 4 || DataStorage.usedItemFromInventoryID == 5){
            if(DataStorage.powerExp + 1 - DataStorage.GetExpFromPreviousLevels(1) >= DataStorage.GetExpToNextSkillLevel(1)){ //CHECAR SI SE LLEGA AL LEVEL UP DEL SKILL
                crystalUsedPowerPercentageGO.SetActive(false);
                crystalUsedPowerLevelUp.SetActive(true);
                Invoke("HideCrystalUsedSkillLevelUp",2f);
            }
            crystalUsedPowerPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.AddExpToSkill(1, 1); //POWER
        }else if(DataStorage.usedItemFromInventoryID == 6 || DataStorage.usedItemFromInventoryID == 7 || DataStorage.usedItemFromInventoryID == 8){
            if(DataStorage.runExp + 1 - DataStorage.GetExpFromPreviousLevels(2) >= DataStorage.GetExpToNextSkillLevel(2)){ //CHECAR SI SE LLEGA AL LEVEL UP DEL SKILL
                crystalUsedRunPercentageGO.SetActive(false);
                crystalUsedRunLevelUp.SetActive(true);
                Invoke("HideCrystalUsedSkillLevelUp",2f);
            }
            crystalUsedRunPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.AddExpToSkill(2, 1); //RUN PANEL
        }else if(DataStorage.usedItemFromInventoryID == 9 || DataStorage.usedItemFromInventoryID == 10 || DataStorage.usedItemFromInventoryID == 11){
            if(DataStorage.swimExp + 1 - DataStorage.GetExpFromPreviousLevels(3) >= DataStorage.GetExpToNextSkillLevel(3)){ //CHECAR SI SE LLEGA AL LEVEL UP DEL SKILL
                crystalUsedSwimPercentageGO.SetActive(false);
                crystalUsedSwimLevelUp.SetActive(true);
                Invoke("HideCrystalUsedSkillLevelUp",2f);
            }
            crystalUsedSwimPointsToAdd.text = "+" + skillPointsToAdd;
            DataStorage.AddExpToSkill(3, 1); //SWIM PANEL
        }
        // The panel is redrawn after every point so the bars fill visibly.
        DisplaySkillsInfoOnCrystalUsedPanel();
        // When the last point is in, the repeat stops, the labels clear, the Use button unlocks,
        // progress is saved and the panel hides 3 s later.
        if(skillPointsToAdd == 0){
            CancelInvoke("AddSkillPointsToSelectedSkill");
            crystalUsedFlyPointsToAdd.text = string.Empty;
            crystalUsedPowerPointsToAdd.text = string.Empty;
            crystalUsedRunPointsToAdd.text = string.Empty;
            crystalUsedSwimPointsToAdd.text = string.Empty;
            useSelectedItemButton.interactable = true;
            DatabaseManager.saveDragonStatsProgress = true;
            Invoke("HideCrystalUsedSkillsPanel",3f);
        }
        skillsToLevelUpTxt.text = "Skills to Level Up : " + DataStorage.skillsLevelUpAmount + " / 4";
    }

    private void HideCrystalUsedSkillsPanel(){
        crystalUsedPanel.SetActive(false);
    }

    private void HideCrystalUsedSkillLevelUp(){
        crystalUsedFlyLevelUp.SetActive(false);
        crystalUsedPowerLevelUp.SetActive(false);
        crystalUsedRunLevelUp.SetActive(false);
        crystalUsedSwimLevelUp.SetActive(false);
        crystalUsedFlyPercentageGO.SetActive(true);
        crystalUsedPowerPercentageGO.SetActive(true);
        crystalUsedRunPercentageGO.SetActive(true);
        crystalUsedSwimPercentageGO.SetActive(true);
    }

    private void DisplaySkillsInfoOnCrystalUsedPanel(){
        //Fly skill
        crystalUsedFlyPoints.text = (DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) + " / " + DataStorage.GetExpToNextSkillLevel(0);
        crystalUsedPowerPoints.text = (DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) + " / " + DataStorage.GetExpToNextSkillLevel(1);
        crystalUsedRunPoints.text = (DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) + " / " + DataStorage.GetExpToNextSkillLevel(2);
        crystalUsedSwimPoints.text = (DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) + " / " + DataStorage.GetExpToNextSkillLevel(3);
        crystalUsedFlyLevel.text = "Lv.  " + DataStorage.flyLevel.ToString();
        crystalUsedPowerLevel.text = "Lv.  " + DataStorage.powerLevel.ToString();
        crystalUsedRunLevel.text = "Lv.  " + DataStorage.runLevel.ToString();
        crystalUsedSwimLevel.text = "Lv.  " + DataStorage.swimLevel.ToString();
        crystalUsedFlySlider.value = ((DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) * 100) / DataStorage.GetExpToNextSkillLevel(0);
        crystalUsedPowerSlider.value = ((DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) * 100) / DataStorage.GetExpToNextSkillLevel(1);
        crystalUsedRunSlider.value = ((DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) * 100) / DataStorage.GetExpToNextSkillLevel(2);
        crystalUsedSwimSlider.value = ((DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) * 100) / DataStorage.GetExpToNextSkillLevel(3);
        crystalUsedFlyPercentage.text = (((DataStorage.flyExp - DataStorage.GetExpFromPreviousLevels(0)) * 100) / DataStorage.GetExpToNextSkillLevel(0)).ToString() + "%"; //FORMULA %
        crystalUsedPowerPercentage.text = (((DataStorage.powerExp - DataStorage.GetExpFromPreviousLevels(1)) * 100) / DataStorage.GetExpToNextSkillLevel(1)).ToString() + "%";
        crystalUsedRunPercentage.text = (((DataStorage.runExp - DataStorage.GetExpFromPreviousLevels(2)) * 100) / DataStorage.GetExpToNextSkillLevel(2)).ToString() + "%";
        crystalUsedSwimPercentage.text = (((DataStorage.swimExp - DataStorage.GetExpFromPreviousLevels(3)) * 100) / DataStorage.GetExpToNextSkillLevel(3)).ToString() + "%";
    }

    private void DisplayDragonLevelUpPanel(){
        // Consumes the request and stops any crystal feed; skillPointsToAdd keeps the rest so
        // confirming the level-up can resume it.
        DataStorage.displayDragonLevelUpPanel = false;
        CancelInvoke("AddSkillPointsToSelectedSkill");
        DragonAnimations.startDragonLevelUpAnimation = true;
        AudioManager.dragonLevelUpAudioEnableAudio = true;
        float extra = 1;

        // Closes the inventory by animation, disables it after 1.5 s, and shows the level-up panel
        // after 3 s to let the celebration play first.
        InventoryItems.inventoryPanelStatus = false;
        if(inventoryItemPanel.activeSelf){
            inventoryItemsScript.inventoryAnimator.SetBool("DisplayInventory",false);
        }
        
        Invoke("HideInventoryPanel",1.5f);
        dragonInfoPanel.SetActive(false);
        Invoke("DisplayDragonLevelUpPanelTimer", 3f); //ANIM CELEBRATION LAST 3 SECONDS
        dragonLevelUpTitle.text = DataStorage.dragonName + " Level Up " + DataStorage.skillsLevelUpAmount + " / 4 skills";
        // templv is the level after one step; it is used for the title, the rank check and the
        // new-move check.
        int templv = DataStorage.dragonLevel + 1;
        dragonLevelUpDisplay.text = "Dragon Lv. " + dragonLevelUpTempLevel + " -> " + templv;

        Debug.Log("MULTIPLICADOR " + DataStorage.skillsLevelUpAmount + " / " + (DataStorage.skillsLevelUpAmount / 4));

        //Add extra points based on mood
        if(DataStorage.dragonMood == 100){
            extra = 2;
        }else if(DataStorage.dragonMood >= 60){
            extra = 1.5f;
        }else if(DataStorage.dragonMood <= -60){
            extra = 0.5f;
        }
        DataStorage.userProfilePoints += 10; //add points for a new level

        Debug.Log("EXTRA WAS " + extra);

        // Completed skill sets count as skillsLevelUpAmount / 4 (integer division). Strength gives
        // 20 health and 10 stamina per set and speed the reverse. For example strength with 5
        // skill level-ups and mood 70 gives 1 set, so 30 health and 15 stamina.
        if(DataStorage.nature == 0){ //Strenght
            Debug.Log((20 * (DataStorage.skillsLevelUpAmount/ 4)) + " / AGREGADO");
            dragonLevelUpHealthPointsIncrementAmount = (int)((20 * (DataStorage.skillsLevelUpAmount/ 4)) * extra);
            dragonLevelUpStaminaPointsIncrementAmount = (int)((10 * (DataStorage.skillsLevelUpAmount/ 4)) * extra);
        }else if(DataStorage.nature == 1){ //Speed
            Debug.Log((20 * (DataStorage.skillsLevelUpAmount/ 4)) + " / AGREGADO");
            dragonLevelUpHealthPointsIncrementAmount = (int)((10 * (DataStorage.skillsLevelUpAmount/ 4)) * extra);
            dragonLevelUpStaminaPointsIncrementAmount = (int)((20 * (DataStorage.skillsLevelUpAmount/ 4)) * extra); //20 * multiplier
        }


        // The gain text is green for the 2x bonus, yellow for 1.5x, red for 0.5x and plain
        // otherwise.
        if(extra == 2){ //GREEN TEXT = TOTAL FULL MOOD 100
            dragonLevelUpHealthPointsIncremented.text = "Health Points <color=#48FF00FF>+" + dragonLevelUpHealthPointsIncrementAmount + "</color>";
            dragonLevelUpStaminaPointsIncremented.text = "Stamina Points <color=#48FF00FF>+" + dragonLevelUpStaminaPointsIncrementAmount + "</color>";
        }else if(extra == 1.5f){//YELLOW TEXT = HIGH MOOD >= 60
            dragonLevelUpHealthPointsIncremented.text = "Health Points <color=#FFD800FF>+" + dragonLevelUpHealthPointsIncrementAmount + "</color>";
            dragonLevelUpStaminaPointsIncremented.text = "Stamina Points <color=#FFD800FF>+" + dragonLevelUpStaminaPointsIncrementAmount + "</color>";
        }else if(extra == 0.5f){//RED TEXT = LOW MOOD <= -60
            dragonLevelUpHealthPointsIncremented.text = "Health Points <color=#FF0000FF>+" + dragonLevelUpHealthPointsIncrementAmount + "</color>";
            dragonLevelUpStaminaPointsIncremented.text = "Stamina Points <color=#FF0000FF>+" + dragonLevelUpStaminaPointsIncrementAmount + "</color>";
        }else{
            dragonLevelUpHealthPointsIncremented.text = "Health Points +" + dragonLevelUpHealthPointsIncrementAmount;
            dragonLevelUpStaminaPointsIncremented.text = "Stamina Points +" + dragonLevelUpStaminaPointsIncrementAmount;
        }

        dragonLevelUpActualHealth.text = "Health : " +  dragonLevelUpTempHealth + " -> " + (DataStorage.dragonHealth + dragonLevelUpHealthPointsIncrementAmount).ToString();
        dragonLevelUpActualStamina.text = "Stamina : " +  dragonLevelUpTempStamina + " ->" + (DataStorage.dragonStamina + dragonLevelUpStaminaPointsIncrementAmount).ToString();

        // The two bonus options are 10 health per force skill level-up or 10 stamina per speed
        // skill level-up; the player picks one.
        dragonLevelUpForceBonusPointsTitle.text = "STRENGHT BONUS (x" +DataStorage.forceSkillsLevelUpAmount + ")";
        dragonLevelUpSpeedBonusPointsTitle.text = "SPEED BONUS (x" +DataStorage.speedSkillsLevelUpAmount + ")";

        dragonLevelUpTempForceLevelUpAmount = DataStorage.forceSkillsLevelUpAmount;
        dragonLevelUpTempSpeedLevelUpAmount = DataStorage.speedSkillsLevelUpAmount;

        dragonLevelUpForceBonusPoints.text = "Health Points +" + (dragonLevelUpTempForceLevelUpAmount * 10);
        dragonLevelUpSpeedBonusPoints.text = "Stamina Points +" + (dragonLevelUpTempSpeedLevelUpAmount * 10);

        dragonLevelUpForceButton.interactable = true;
        dragonLevelUpSpeedButton.interactable = true;
        // Confirm stays disabled until a nature option is chosen.
        dragonLevelUpConfirmButton.interactable = false;

        dragonLevelUpIncreaseRankPanel.SetActive(false);
        dragonLevelUpDuelsAvailablePanel.SetActive(false);
        dragonLevelUpNewAttackPanel.SetActive(false);

        // The new rank comes from the new level: up to 4 is stage 1, 5-10 is 2, 11-15 is 3, 16-25
        // is 4, 26-35 is 5, above 35 is 6. For example level 11 gives stage 3. miniGameStage is
        // written here, before confirmation.
        oldDragonMinigameStage = DataStorage.miniGameStage;

        if(templv <= 4){ //CHECK RANK LEVEL PANEL
            DataStorage.miniGameStage = 1;
        }else if(templv <= 10 && templv > 4){
            DataStorage.miniGameStage = 2;
        }else if(templv <= 15 && templv > 10){
            DataStorage.miniGameStage = 3;
        }else if(templv <= 25 && templv > 15){
            DataStorage.miniGameStage = 4;
        }else if(templv <= 35 && templv > 25){
            DataStorage.miniGameStage = 5;
        }else if(templv > 35){
            DataStorage.miniGameStage = 6;
        }

        if(DataStorage.miniGameStage != oldDragonMinigameStage){ //Si el dragon cambio de etapa, mostrar avances, si no esconder panel
            dragonLevelUpIncreaseRankPanel.SetActive(true);
            dragonLevelUpIncreaseRankDescription.text = "Your dragon increased rank to <color=#DA7817FF>RANK " + DataStorage.miniGameStage + "</color>, and now competes against stronger dragons in minigames.";
        }

        // The panel saying duels are available appears at level 5 or 6.
        if(templv == 5 || templv == 6){ //CHECK IF DUEL BATTLES HAS BEEN AVAILABLE (Level 5 or level 6)
            dragonLevelUpDuelsAvailablePanel.SetActive(true);
        }

        // Looks for learned moves (indexes in dragonAvailableDuelMoves) whose required Level
        // equals the new level; if several match, the last one's text is what stays.
        if(templv >= 5){ //Check for new attacks available (Level 5 - 20)
            for(int i = 0; i < DataStorage.dragonDuelMoves.Count; i++){ // Buscar ataques aprendidos del nivel actual para mostrarlos en panel de level up
                
                for(int j = 0 ; j<DataStorage.dragonAvailableDuelMoves.Count ; j++){ //Check all learned attacks index
                    if(i == DataStorage.dragonAvailableDuelMoves[j] && DataStorage.dragonDuelMoves[i].Level == templv){ //LEARNED ATTACK OF THE NEW LEVEL
                        dragonLevelUpNewAttackPanel.SetActive(true);
                        dragonLevelUpNewAttackDescription.text = "Your dragon learned " + DataStorage.dragonDuelMoves[i].Name + " a " + DataStorage.dragonDuelMoves[i].Element + " movement.";
                        
                    }
                }
            }
        }
    }

    private void DisplayDragonLevelUpPanelTimer(){
        dragonLevelUpPanel.SetActive(true);
    }

    public void ChanceDragonLevelUpNatureOption(int natureOptionID){
        // -1 picks force and any other value picks speed. The chosen button is disabled so it
        // reads as selected, and points are the stored count times 10, e.g. 2 force level-ups give
        // 20 health.
        if(natureOptionID == -1){ //Force(Strenght) = 0 , Speed = 1
            dragonLevelUpForceButton.interactable = false;
            dragonLevelUpSpeedButton.interactable = true;
            dragonLevelUpNatureIDSelected = 0;
            dragonLevelUpNaturePointsToAdd = dragonLevelUpTempForceLevelUpAmount * 10;
        }else{
            dragonLevelUpForceButton.interactable = true;
            dragonLevelUpSpeedButton.interactable = false;
            dragonLevelUpNatureIDSelected = 1;
            dragonLevelUpNaturePointsToAdd = dragonLevelUpTempSpeedLevelUpAmount * 10;
        }
        Debug.Log("OPTION " + dragonLevelUpNaturePointsToAdd);
        dragonLevelUpConfirmButton.interactable = true;
    }

    public void ClickConfirmDragonLevelUpOption(){
        // Every four skill level-ups make one dragon level, with 10 mood per level, and the
        // remainder carries over. For example 6 gives +1 level, +10 mood and a carry of 2.
        int dif = DataStorage.skillsLevelUpAmount % 4;
        Debug.Log("DIF " + dif);
        DataStorage.dragonHealth += dragonLevelUpHealthPointsIncrementAmount;
        DataStorage.dragonStamina += dragonLevelUpStaminaPointsIncrementAmount;
        DataStorage.dragonLevel += (DataStorage.skillsLevelUpAmount / 4);//Add skills at once
        DataStorage.dragonMood += (DataStorage.skillsLevelUpAmount / 4) * 10; //Mood level up
        DataStorage.skillsLevelUpAmount = dif;

        // The carried skills are split between force and speed, favouring whichever count was
        // higher. With 2 carried and a tie, each gets 1; with 1 or 3 carried, a tie goes to speed,
        // e.g. 3 with force 3 and speed 3 gives force 1 and speed 2.
        if(dif >= 1){ //Set Stenght or Speed gains for next level
            if(dif == 1){
                if(DataStorage.forceSkillsLevelUpAmount > DataStorage.speedSkillsLevelUpAmount){
                    DataStorage.forceSkillsLevelUpAmount = 1;
                    DataStorage.speedSkillsLevelUpAmount = 0;
                }else{
                    DataStorage.forceSkillsLevelUpAmount = 0;
                    DataStorage.speedSkillsLevelUpAmount = 1;
                }
            }else if(dif == 2){
                if(DataStorage.forceSkillsLevelUpAmount > DataStorage.speedSkillsLevelUpAmount){
                    DataStorage.forceSkillsLevelUpAmount = 2;
                    DataStorage.speedSkillsLevelUpAmount = 0;
                }else if(DataStorage.forceSkillsLevelUpAmount < DataStorage.speedSkillsLevelUpAmount){
                    DataStorage.forceSkillsLevelUpAmount = 0;
                    DataStorage.speedSkillsLevelUpAmount = 2;
                }else{
                    DataStorage.forceSkillsLevelUpAmount = 1;
                    DataStorage.speedSkillsLevelUpAmount = 1;
                }
            }else{
                if(DataStorage.forceSkillsLevelUpAmount > DataStorage.speedSkillsLevelUpAmount){
                DataStorage.forceSkillsLevelUpAmount = 2;
                DataStorage.speedSkillsLevelUpAmount = 1;
                }else{
                    DataStorage.forceSkillsLevelUpAmount = 1;
                    DataStorage.speedSkillsLevelUpAmount = 2;
                }
            }
            
            }else{ //RESET STAMINA OR SPEED TO START A NEW LEVEL
                DataStorage.forceSkillsLevelUpAmount = 0;
                DataStorage.speedSkillsLevelUpAmount = 0;
            }


        // The nature bonus goes on top of the base gains.
        if(dragonLevelUpNatureIDSelected == 0){ //Strenght Bonus
            DataStorage.dragonHealth += dragonLevelUpNaturePointsToAdd;
        }else{
            DataStorage.dragonStamina += dragonLevelUpNaturePointsToAdd;
        }

        dragonLevelUpPanel.SetActive(false);
        DragonGrowth.getInfoSizeForNewLevel = true;
        DatabaseManager.saveDragonStatsProgress = true;

        // Feeding from a crystal interrupted by this level-up resumes with the remaining points
        // and the same interval.
        if(skillPointsToAdd > 0){
            InvokeRepeating("AddSkillPointsToSelectedSkill", 0, timerToAddExp);
        }

        // The new level becomes the baseline for the next level-up title.
        dragonLevelUpTempLevel = DataStorage.dragonLevel;

        // On a rank change the similar-stage dragon list is cleared now and reloaded 2 s later;
        // VerifyDragonMinigameStageOnNewLevel checks the stage again before requesting the load.
        if(DataStorage.miniGameStage != oldDragonMinigameStage){
            DataStorage.dragonsSimilarStageDatabaseID.Clear();
            Invoke("VerifyDragonMinigameStageOnNewLevel", 2f);
        }
    }

    private void VerifyDragonMinigameStageOnNewLevel(){ //Order all dragon minigames panels available
        Debug.LogError("CHECKING STAGE " + DataStorage.miniGameStage + " / " + oldDragonMinigameStage);
        if(DataStorage.miniGameStage != oldDragonMinigameStage){
            DataStorage.dragonsSimilarStageDatabaseID.Clear();
            DatabaseManager.loadAllDragonsInfo = true;
        }
    }

    private void HideInventoryPanel(){//USED ON DRAGON LEVEL UP
        // Disables the inventory object 1.5 s after its close animation starts during a level-up.
        inventoryItemPanel.SetActive(false);
    }


    //###########################################################
    //############# NO INTERNET TIMER LOG OUT
    //###########################################################
    private void TimerToLogOut(){
        // A countdown is never run without a logged-in user.
        if(!DataStorage.isLogged)
            return;
        // Each run removes one second and schedules the next. It also sets
        // internetConnectionStatus back to true, so the countdown continues only if that status is
        // reported false again before the next run; otherwise that run takes the else branch,
        // hides the panel and resets the counter to 0.
        if(!DataStorage.internetConnectionStatus && DataStorage.isLogged){
            timerToLogOut--;
            DataStorage.internetConnectionStatus = true;
            noInternetConnectionDescription.text = "Please verify your connection to internet \n <color=#FF1A1AFF>Auto Log Out in " + timerToLogOut + " seconds.</color>";
            Invoke("TimerToLogOut", 1f);
            // Armed at 15, the first run shows 14, and the logout happens on the run that reaches
            // 0.
            if(timerToLogOut == 0){ //DESCONECTAR Y MOSTRAR PANEL NO INTERNET (YA CARGADO EN PANTALLA LOGIN)
                ClickOnForceLogOut();
            }
        }else{ //INTERNET SI SE TIENE
            noInternetConnectionPanel.SetActive(false);
            CancelInvoke("TimerToLogOut");
        timerToLogOut = 0;
        }
    }

    public void ClickOnForceLogOut(){
        // Resets the six load-complete flags, stops the countdown, signs out, empties the cached
        // inventory and crystal lists, and sends the player to the splash screen.
        for(int i = 0 ; i < 6 ; i++){
            DataStorage.dataSuccessfullyLoaded[i] = false;
        }
        Debug.Log("DESCONECTAR");
        ScenesLoader.loadMainScene = false;
        CancelInvoke("TimerToLogOut");
        DataStorage.isLogged = false;
        DatabaseManager.signOut = true;
        DataStorage.Inventory.Clear();
        DataStorage.crystalAmount.Clear();
        ScenesLoader.loadSplashScreen = true;
    }

    public void ClickPurchaseWithEmeralds(int id){ //0 - Compra coins , 1 Energy, 2 Hunger, 3 Overjoyed mood
        // Step one of three: show the offer and work out the price. The confirmation and results
        // panels are reset so leftovers from an earlier purchase are hidden.
        purchseWithEmeraldsPanel.SetActive(true);
        purchaseWithEmeraldsConfirmationPanel.SetActive(false);
        purchaseWithEmeraldsID = id;
        resultsOnPurchasePanel.SetActive(false);
        int temp = 0;
        if(id == 0){ //Coins
            purchaseWithEmeraldsTitle.text = "PURCHASE COINS";
            purchaseWithEmeraldsDescription.text = "Purchase <color=#ffff00ff>1000</color> Coins for <color=#ffff00ff>10</color> Emeralds?";
            emeraldsToPurchaseAmount = 10;
            itemAmountToPurchaseWithEmeralds = 1000;
        }else if(id == 1){ //Energy
            purchaseWithEmeraldsTitle.text = "REFILL ENERGY";
            // Energy costs one emerald per 10 missing points, with a minimum of 1. Energy 45 is 55
            // missing, so 5 emeralds; energy 95 rounds down to 0 and is raised to 1.
            temp = ((100 - DataStorage.dragonEnergy)/10);
            if(temp == 0){
                temp = 1;
            }
            purchaseWithEmeraldsDescription.text = "Refill Energy <color=#ffff00ff>("+(100 - DataStorage.dragonEnergy)+" points)</color> for <color=#ffff00ff>" + temp + "</color> Emeralds?";
            emeraldsToPurchaseAmount = temp;
            itemAmountToPurchaseWithEmeralds = 100 - DataStorage.dragonEnergy;
        }else if(id == 2){ //Hunger
            purchaseWithEmeraldsTitle.text = "ELIMINATE HUNGER";
            purchaseWithEmeraldsDescription.text = "Satisfy your Dragon <color=#ffff00ff> Hunger</color> for <color=#ffff00ff>5</color> Emeralds?";
            // Hunger has a fixed price of 5 and no item amount.
            emeraldsToPurchaseAmount = 5;
        }else if(id == 3){ //Mood up
            purchaseWithEmeraldsTitle.text = "DRAGON HAPPINESS";
            Debug.Log(Mathf.RoundToInt((100 - DataStorage.dragonMood)/10));
            // Mood costs a tenth of the gap to 100, e.g. mood 35 gives 6 emeralds.
            emeraldsToPurchaseAmount = Mathf.RoundToInt((100 - DataStorage.dragonMood)/10);
            purchaseWithEmeraldsDescription.text = "Increment your dragon's <color=#ffff00ff>Hapiness</color> for <color=#ffff00ff>"+ emeraldsToPurchaseAmount +"</color> Emeralds?";
        }
    }

    public void ClickOnContinuePurchaseWithEmeralds(){ //Paso 2, verificar si tiene esmeraldas suficientes
        // Step two: check the balance, then refuse purchases that would do nothing. Energy must be
        // below 100; hunger must be more than 5 below max, so max 100 and hunger 95 is refused;
        // mood must be below 100.
        if(DataStorage.userEmeralds >= emeraldsToPurchaseAmount){
            purchaseWithEmeraldsConfirmationPanel.SetActive(true);
            if(purchaseWithEmeraldsID == 0){ //Coins
                purchaseWithEmeraldsConfirmation.text = "Are you sure you want to spend <color=#ffff00ff>" + emeraldsToPurchaseAmount + "</color> Emeralds to get <color=#ffff00ff>" + itemAmountToPurchaseWithEmeralds + "</color> Coins?";
            }else if(purchaseWithEmeraldsID == 1){ //Energy
                if(DataStorage.dragonEnergy < 100){
                    purchaseWithEmeraldsConfirmation.text = "Are you sure you want to spend <color=#ffff00ff>" + emeraldsToPurchaseAmount + "</color> Emeralds to refill your <color=#ffff00ff>Dragon Energy Points ("+itemAmountToPurchaseWithEmeralds+")</color>?";
                }else{
                    purchaseWithEmeraldsConfirmationPanel.SetActive(false);
                    resultsOnPurchasePanel.SetActive(true);
                    resultsOnPurchaseDescription.text = "<color=#FF0000FF>Your Dragon's Energy its already full</color>";
                }
                
            }else if(purchaseWithEmeraldsID == 2){ //Hunger
                if(DataStorage.dragonMaxHungerPoints > DataStorage.dragonHunger + 5){
                    purchaseWithEmeraldsConfirmation.text = "Are you sure you want to spend <color=#ffff00ff>" + emeraldsToPurchaseAmount + "</color> Emeralds to satisfy your <color=#ffff00ff>Dragon Hunger</color>?";
                }else{
                    purchaseWithEmeraldsConfirmationPanel.SetActive(false);
                    resultsOnPurchasePanel.SetActive(true);
                    resultsOnPurchaseDescription.text = "<color=#FF0000FF>Your Dragon's Hunger its almost full</color>";
                }
                
            }else if(purchaseWithEmeraldsID == 3){ //Mood
                if(DataStorage.dragonMood < 100){ //Verify if dragon mood is not 100
                    purchaseWithEmeraldsConfirmation.text = "Are you sure you want to spend <color=#ffff00ff>" + emeraldsToPurchaseAmount + "</color> Emeralds to increase your dragon's <color=#ffff00ff>Happiness</color>?";
                }else{
                    purchaseWithEmeraldsConfirmationPanel.SetActive(false);
                    resultsOnPurchasePanel.SetActive(true);
                    resultsOnPurchaseDescription.text = "<color=#FF0000FF>Your Dragon's Happiness is at maximum</color>";
                }
            }
        }else{ //Informar no tiene esmeraldas suficientes
            resultsOnPurchasePanel.SetActive(true);
            resultsOnPurchaseDescription.text = "<color=#FF0000FF>You dont have enought Emeralds</color>";
        }
    }

    public void ClickCancelPurchaseWithEmeralds(){
        purchseWithEmeraldsPanel.SetActive(false);
    }

    public void ClickConfirmPurchaseWithEmeralds(){ //Saves info if player buys with emeralds | emeraldsToPurchaseAmount = How many emeraldss it will take
        // Step three: hand the transaction to DatabaseManager; Update applies the result once
        // purchaseWithEmeraldsResponse comes back.
        DatabaseManager.purchaseWithEmeralds = true;
        DatabaseManager.purchaseWithEmeraldsIdTransaction = purchaseWithEmeraldsID;
        DatabaseManager.purchaseWithEmeraldsSpendAmount = emeraldsToPurchaseAmount;
    }

    public void ClickUserProfilePanel(){
        // Opening the profile closes the other main panels and marks the inventory as closed, then
        // refreshes the daily task display.
        HideAllPanels();
        userProfilePanel.SetActive(true);
        userProfileScript.SetInforForDailyTasks();
        InventoryItems.inventoryPanelStatus = false;
    }

    public void ClickCloseUserProfilePanel(){
        userProfilePanel.SetActive(false); 
    }

    public void ClickNotificationsPanel(){
        // Shows the panel, then asks DatabaseManager to load the minigame notifications.
        notificationsScript.EnableNotificationsPanel();
        DatabaseManager.loadAllMinigamesNotificationsInfo = true;
    }

    public void DisplayReceivedItemPanel(int itemType, int itemId, int itemAmount){ //ItemType: Food(0) / Crystal(1) ----- itemId: ID del item. --- ItemAmount:  Cantidad obtenida.
        receivedItemPanel.SetActive(true);
        // An image is set only for food-type items: IDs up to 8 use the food icon path and higher
        // IDs the special item path. For other types the previous sprite stays, but the name text
        // is still taken from InventoryItems[itemId].
        if(itemType == 0){ //Food Item
            if(itemId <= 8){ //Food Items 0-8
                receivedItemImage.sprite = Resources.Load<Sprite>(DataStorage.foodItemImagePath + DataStorage.InventoryItems[itemId].Name);
            }else{ //Special items 9-11
                receivedItemImage.sprite = Resources.Load<Sprite>(DataStorage.specialItemImagePath + DataStorage.InventoryItems[itemId].Name);
            }
        }
        
        // Plural text just appends "s" to the item name.
        if(itemAmount == 1){
            receivedItemDescription.text = "You received <color=#ffff00ff>" + itemAmount + "</color> " + DataStorage.InventoryItems[itemId].Name;
        }else{
            receivedItemDescription.text = "You received <color=#ffff00ff>" + itemAmount + "</color> " + DataStorage.InventoryItems[itemId].Name + "s";
        }

    }

    public void ClickDisableReceivedItemPanel(){
        receivedItemPanel.SetActive(false);
    }

    public void ClickCloseErrorOnUsingInventoryItem(){ //No mas comida para alimentar al dragon
        errorUsingInventoryItemPanel.SetActive(false);
        // Brings back the inventory item list so the player can pick again.
        inventoryItemsScript.inventoryContentPanel.SetActive(true); //Reactivate items on panel to repeat the proccess
    }

    public void EnableLeaderboardPanel(){
        // The panel and the object holding the leaderboard script are switched on and off
        // together.
        leaderboardPanel.SetActive(true);
        leaderboardScriptGO.SetActive(true);
    }

    public void DisableLeaderboardPanel(){
        leaderboardPanel.SetActive(false);
        leaderboardScriptGO.SetActive(false);
    }

    
    public void DisplayTutorialControlsPanel(){
        controlsTutorialPanel.SetActive(true);
        // The mobile build shows the touch controls page and the other builds show the Windows
        // page.
        if(DataStorage.mobileVersion){
            controlsWindowsPanel.SetActive(false);
            controlsAndroidPanel.SetActive(true);
        }else{
            controlsWindowsPanel.SetActive(true);
            controlsAndroidPanel.SetActive(false);
        }
    }

    public void HideTutorialControlsPanel(){
        controlsTutorialPanel.SetActive(false);
    }

    public void VerifySpecialBoostInfo(){ //PLACED ON START IN CASE THE COLLIDER TO OPERATE THE FUNCTION IS NOT PRESENT ON PLAYER
        // Runs one second after Start, then decides whether to show the boost panel.
        Invoke("SpecialBoostPanel",1f);
    }

    private void SpecialBoostPanel(){
        specialBoostPanel.SetActive(false);
        // If any boost is active, the panel is shown and its once-a-second timer chain is started.
        if(DataStorage.staminaSpecialBoost || DataStorage.speedSpecialBoost || DataStorage.powerSpecialBoost){
            specialBoostPanel.SetActive(true);
            DisplaySpecialBoostTimer();
            DataStorage.freezeSpecialBoostTimer = false;
        }

        // Remaining boost seconds are shown as mm:ss, e.g. 125 gives "02:05"; the icon follows the
        // same speed, stamina, power priority as Start.
        specialBoostTimer.text = (DataStorage.specialBoostTimer / 60).ToString("00") + ":" + (DataStorage.specialBoostTimer % 60).ToString("00");
        if(DataStorage.speedSpecialBoost){
            specialBoostIcon.sprite = Resources.Load<Sprite>("UI/Boost Icons/SpeedBoostIcon");
            specialBoostTitle.text = "SPEED BOOST";
        }else if(DataStorage.staminaSpecialBoost){
            specialBoostIcon.sprite = Resources.Load<Sprite>("UI/Boost Icons/StaminaBoostIcon");
            specialBoostTitle.text = "STAMINA BOOST";
        }else if(DataStorage.powerSpecialBoost){
            specialBoostIcon.sprite = Resources.Load<Sprite>("UI/Boost Icons/PowerBoostIcon");
            specialBoostTitle.text = "POWER BOOST";
        }
    }

    private void DisplaySpecialBoostTimer(){
        // Reschedules every second while the panel is active and only reads
        // DataStorage.specialBoostTimer. When it reaches 0 or below, the panel is hidden and the
        // next call ends the chain.
        if(specialBoostPanel.activeSelf){
            specialBoostTimer.text = (DataStorage.specialBoostTimer / 60).ToString("00") + ":" + (DataStorage.specialBoostTimer % 60).ToString("00");
            Invoke("DisplaySpecialBoostTimer", 1);
            if(DataStorage.specialBoostTimer <= 0 ){
                specialBoostPanel.SetActive(false);
            }
        }
    }

    public void HideSpecialBoostReceivedPanel(){
        specialBoostReceivedPanel.SetActive(false);
    }

    public void EnablePurchaseEmeraldsPanel(){
        purchaseEmeraldsPanel.SetActive(true);
        // Shows the mobile or desktop variant of the emerald store.
        if(DataStorage.mobileVersion){
        purchaseEmeraldsMobilePanel.SetActive(true);
        purchaseEmeraldsDesktopPanel.SetActive(false);
        }else{
        purchaseEmeraldsMobilePanel.SetActive(false);
        purchaseEmeraldsDesktopPanel.SetActive(true);
        }
    }

    public void DisablePurchaseEmeraldsPanel(){
        purchaseEmeraldsPanel.SetActive(false);
    }

    public void ClickCloseAnnouncementPanel(){
        announcementPanel.SetActive(false);
    }

    //EVENTS

    private void DisplaySickEventPanel(){
        // Each event method has the same shape: leave if a panel is already open, clear its flag,
        // cancel its other pending calls stacked up by Update, then fill and show the shared event
        // panel.
        if(isDisplayingEventPanel){
            return;
        }
        isDisplayingEventPanel = true;
        DataStorage.displayDragonSickEventPanel = false;
        CancelInvoke("DisplaySickEventPanel");
        Debug.Log("Displayed Sick");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is SICK";
        eventDescriptionImage.sprite = Resources.Load<Sprite>("UI/Sprites/SickIcon");
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "If your dragon is still sick she could lose a heart";
        }else{
            eventDescription.text = "If your dragon is still sick he could lose a heart";
        }
        
    }

    private void DisplayStarvingEventPanel(){
        if(isDisplayingEventPanel){
            return;
        }
        isDisplayingEventPanel = true;
        DataStorage.displayDragonStarvingEventPanel = false;
        CancelInvoke("DisplayStarvingEventPanel");
        Debug.Log("Displayed Starving");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is STARVING";
        eventDescriptionImage.sprite = Resources.Load<Sprite>("UI/Sprites/FoodIcons/Apple");
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "If you don't give food to your dragon she could lose a heart";
        }else{
            eventDescription.text = "If you don't give food to your dragon he could lose a heart";
        }
        
    }

    private void DisplayInjuredEventPanel(){
        if(isDisplayingEventPanel){
            return;
        }
        isDisplayingEventPanel = true;
        DataStorage.displayDragonInjuredEventPanel = false;
        CancelInvoke("DisplayInjuredEventPanel");
        Debug.Log("Displayed Injured");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is INJURED";
        eventDescriptionImage.sprite = Resources.Load<Sprite>("UI/Sprites/SpecialItemsIcons/Bandage");
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "If you don't cure your dragons wounds she could get very sick";
        }else{
            eventDescription.text = "If you don't cure your dragons wounds he could get very sick";
        }
    }

    private void DisplayAngryEventPanel(){
        if(isDisplayingEventPanel){
            return;
        }
        isDisplayingEventPanel = true;
        DataStorage.displayDragonAngryEventPanel = false;
        CancelInvoke("DisplayAngryEventPanel");
        Debug.Log("Displayed Angry");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is ANGRY";
        eventDescriptionImage.sprite = Resources.Load<Sprite>("UI/Sprites/Moods/Mood_0");
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "You can try to give your dragon some food, pet her or play minigames, if she is angry she can get sick easily";
        }else{
            eventDescription.text = "You can try to give your dragon some food, pet him or play minigames, if he is angry he can get sick easily";
        }
    }

    private void DisplayCureEventPanel(){
        if(isDisplayingEventPanel){
            return;
        }
        isDisplayingEventPanel = true;
        DataStorage.displayDragonCureEventPanel = false;
        CancelInvoke("DisplayCureEventPanel");
        Debug.Log("Displayed Cure");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is CURED";
        // The cure event has no icon; the image is turned off here and ClickCloseEventPanel turns
        // it back on.
        eventDescriptionImage.enabled = false;
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "Your dragon is now cured, try to take care of her needs to keep it sane";
        }else{
            eventDescription.text = "Your dragon is now cured, try to take care of his needs to keep it sane";
        }
        
    }

    private void DisplayTiredEventPanel(){
        if(isDisplayingEventPanel){
            return;
        }
        DataStorage.displayDragonTiredEventPanel = false;
        CancelInvoke("DisplayTiredEventPanel");
        Debug.Log("Displayed Tired");
        eventPanel.SetActive(true);
        eventTitle.text = "Your dragon is TIRED";
        eventDescriptionImage.sprite = Resources.Load<Sprite>("UI/Sprites/FatigueIcon_3");
        if(DataStorage.dragonGender == 0){
            eventDescription.text = "Your dragon has played a lot of minigames, give her a rest or feed her with food that can recover her energy";
        }else{
            eventDescription.text = "Your dragon has played a lot of minigames, give his a rest or feed his with food that can recover his energy";
        }
        // Marked as displaying at the end here rather than at the start; the effect is the same
        // within one call.
        isDisplayingEventPanel = true;
    }

    public void ClickCloseEventPanel(){
        // Closing frees the slot; if another event flag is still raised, Update schedules it and
        // the next panel appears about 5 s later.
        eventDescriptionImage.enabled = true;
        eventPanel.SetActive(false);
        isDisplayingEventPanel = false;
    }
    
}
