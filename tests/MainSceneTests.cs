/*
 * Loads the Main scene with Game.LoadMain and steps it with Host.Frame, Host.Run and
 * Host.RunUntil, then calls the UI's click handlers the way its buttons would. Each check reads
 * panel states, texts and sprites, plus the DataStorage statics and the Game.Server player record.
 * Every test starts with Game.Reset and then sets the statics it needs before LoadMain, so the
 * scene reads them when it loads. Delays are checked by running just short of a point and just
 * past it, such as 4.9 s and then 0.2 s around five seconds.
 */
using System;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Main scene built by example's Scenes, run through the engine's frames and the
/// handlers its buttons call.
/// </summary>
public class MainSceneTests
{
    // A named, hatched dragon with full energy; a test changes what it needs before Load.
    static void Hatched()
    {
        // Stage 1 is the hatched case: the spawn test shows that stage 0 also spawns an egg and
        // freezes movement.
        DataStorage.dragonStage = 1;
        DataStorage.dragonName = "Smaug";
        DataStorage.dragonHunger = 50f;
        DataStorage.dragonEnergy = 100;
        DataStorage.dragonLives = 3;
        DataStorage.dragonGender = 1;
        // Left true so the announcement panel stays closed; the panels test sets it false to see
        // the panel open.
        DataStorage.announcementAlreadyDisplayed = true;
    }

    /// <summary>
    /// Icons are compared by sprite name, so an Image with no sprite stops the check with a
    /// NullReferenceException rather than a plain mismatch.
    /// </summary>
    static string SpriteName(Image image)
    {
        return image.sprite.name;
    }

    /// <summary>
    /// Checks what LoadMain spawns for an unhatched dragon and for a hatched one, running both
    /// loads in one session.
    /// </summary>
    [Fact]
    public void SpawnPlacesTheDragonAndForStageZeroItsEgg()
    {
        Game.Reset();
        // Type 1 spawns the dragon named "Sea", and egg index 1 gives the "Blue Egg(Clone)" that
        // holds it.
        DataStorage.dragonType = 1;
        DataStorage.eggSelectedIndex = 1;
        DataStorage.dragonEyeMaterialIndex = 2;
        // Sickness and mood are set only so the asserts below can show that a new egg resets them
        // to false and 0.
        DataStorage.dragonIsSick = true;
        DataStorage.dragonMood = 40;
        // Cleared so that the non-null check after LoadMain shows the load itself sends the
        // session ping.
        Game.Server.Player.LastLogin = null;
        Game.LoadMain();

        // Stage 0: the dragon and its egg, which holds it; the new egg's state is reset.
        GameObject dragon = InstantiateDragon.dragonInstantiated;
        Assert.Equal("Sea", dragon.name);
        Assert.Same(dragon.transform, MFreeLookCamera.m_Target);
        // Eye material index 2 selects the material named DragonEyes_2.
        Assert.Equal("DragonEyes_2", dragon.GetComponent<DragonGrowth>().dragonEyes.GetComponent<MeshRenderer>().material.name);
        Assert.Same(dragon, GameObject.Find("Blue Egg(Clone)").GetComponent<DragonEgg>().Dragon);
        Assert.False(DataStorage.dragonIsSick);
        Assert.Equal(0, DataStorage.dragonMood);
        // Compared to two decimal places, since hunger is a float.
        Assert.Equal(100f, DataStorage.dragonHunger, 2);
        Assert.True(DataStorage.freezeDragonMovement && DataStorage.freezeDragonFly);
        Assert.True(DataStorage.isLogged && DragonMood.isInitialized);
        // The session ping and the duel moves from the server.
        Assert.NotNull(Game.Server.Player.LastLogin);
        Assert.Equal(Game.Server.Player.DuelMoves, DataStorage.dragonAvailableDuelMoves);
        // After Reset the server holds moves 0 and 1; the string form puts a comma after each
        // move, trailing comma included.
        Assert.Equal("0,1,", DataStorage.dragonAvailableDuelMovesSTR);

        // A hatched dragon at tutorial step 17: no egg, free to move, the spawner hides itself.
        Hatched();
        // No Reset before this second load, so it runs in the same session; type 0 spawns "Tiger".
        DataStorage.dragonType = 0;
        DataStorage.tutorialStep = 17;
        Game.LoadMain();
        Assert.Equal("Tiger", InstantiateDragon.dragonInstantiated.name);
        Assert.Null(GameObject.Find("Black Egg(Clone)"));
        Assert.False(DataStorage.freezeDragonMovement || DataStorage.freezeDragonFly);
        // Once the dragon is hatched and the tutorial has reached step 17, the spawner object is
        // gone after the load.
        Assert.Null(GameObject.Find("InstantiateDragon"));
    }

    /// <summary>
    /// Steps through the naming flow: the length check in Update enables the button, and the
    /// server's verdict comes back after the click.
    /// </summary>
    [Fact]
    public void NamingRejectsAnUnsuitableNameAndAcceptsAValidOne()
    {
        Game.Reset();
        // Stage 0, the unnamed dragon: the main UI waits for the name.
        MainSceneUI ui = Game.LoadMain();
        // At stage 0 the main UI stays hidden until a name is accepted.
        Assert.False(ui.mainUIPanel.activeSelf);

        // A static flag read in Update, so a single frame is enough to open the panel; opening it
        // moves the stage from 0 to 1.
        MainSceneUI.displayNameDragonPanel = true;
        Host.Frame();
        Assert.True(ui.dragonNamePanel.activeSelf);
        Assert.Equal(1, DataStorage.dragonStage);
        Assert.Equal("Enter your dragon name. (min 4 characters)", ui.dragonNameErrorDescription.text);
        // Three characters, one short of the minimum of four, so Continue stays disabled.
        ui.dragonNameInput.text = "Sca";
        Host.Frame();
        Assert.False(ui.dragonNameContinueButton.interactable);

        // "Screwy" passes the length rule, so Continue is enabled; the rejection only comes after
        // the click and the 0.1 s answer from the server.
        ui.dragonNameInput.text = "Screwy";
        Host.Frame();
        Assert.True(ui.dragonNameContinueButton.interactable);
        ui.ClickContinueDragonNamePanel();
        Host.Run(0.1f);
        Assert.Equal("The name you entered is not suitable, please enter a valid name.", ui.dragonNameErrorDescription.text);
        Assert.True(ui.dragonNamePanel.activeSelf);

        // Empty before naming, and filled once a valid name is accepted.
        Assert.Empty(DataStorage.dragonsSimilarStageDatabaseID);
        ui.dragonNameInput.text = "Smaug";
        ui.ClickContinueDragonNamePanel();
        Host.Run(0.1f);
        Assert.Equal("Smaug", DataStorage.dragonName);
        Assert.False(ui.dragonNamePanel.activeSelf);
        Assert.True(ui.mainUIPanel.activeSelf);
        // The birth date is today's day/month/year with no zero padding, built from DateTime.Now.
        Assert.Equal(DateTime.Now.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year, DataStorage.dragonBornDate);
        Assert.Equal(1, DataStorage.miniGameStage);
        Assert.False(DataStorage.freezeDragonMovement);
        // Accepting the name unfreezes the dragon and opens the food tutorial on the DragonCare
        // object.
        Assert.True(GameObject.Find("DragonCare").GetComponent<MainSceneTutorial>().foodTutorialPanel.activeSelf);
        Assert.NotEmpty(DataStorage.dragonsSimilarStageDatabaseID);
    }

    // The tick's values reach the bars every half second.
    [Fact]
    public void BarsShowTheVitalsCoinsAndMoodBand()
    {
        // The tick updates the bars every half second, so the one-second run below covers at least
        // one update.
        Game.Reset();
        Hatched();
        DataStorage.dragonHunger = 25f;
        DataStorage.dragonEnergy = 40;
        DataStorage.userCoins = 1200;
        DataStorage.userEmeralds = 7;
        DataStorage.dragonMood = 70;
        MainSceneUI ui = Game.LoadMain();
        Host.Run(1f);

        // Checked to 0 decimals because hunger may fall slightly during the second that runs.
        Assert.Equal(25f, ui.dragonHungerSlider.value, 0);
        Assert.Equal(40f, ui.SliderDragonEnergySlider.value);
        Assert.Equal("1200", ui.playerCoins.text);
        Assert.Equal("7", ui.playerEmeralds.text);
        Assert.True(ui.dragonEnergyTimerPanel.activeSelf);
        // Energy below 100 shows the refill timer as mm:ss; after the first second it reads 04:59
        // while its slider is still full.
        Assert.Equal("04:59", ui.dragonEnergyTimerAmount.text);
        Assert.Equal(1f, ui.dragonEnergyTimerSlider.value);
        // Mood 70 falls in the top band: icon Mood_4, text "Overjoyed".
        Assert.Equal("Mood_4", SpriteName(ui.dragonMoodImageTop));
        Assert.Equal("Overjoyed", DataStorage.dragonMoodDesc_1);
        Assert.Equal(70f, ui.dragonMoodSliderTop.value);

        (int mood, string icon, string desc)[] bands = { (20, "Mood_3", "Happy"), (-20, "Mood_2", "Neutral"), (-21, "Mood_1", "Sad"), (-61, "Mood_0", "Angry") };
        // Each row gives a mood, the icon and the text expected after one half-second tick: 20 is
        // Happy, -20 is still Neutral, -21 is already Sad, and -61 is Angry.
        foreach ((int mood, string icon, string desc) in bands)
        {
            DataStorage.dragonMood = mood;
            Host.Run(0.5f);
            Assert.Equal(icon, SpriteName(ui.dragonMoodImageTop));
            Assert.Equal(desc, DataStorage.dragonMoodDesc_1);
        }
        // Full energy hides the timer panel at the next tick.
        DataStorage.dragonEnergy = 100;
        Host.Run(0.5f);
        Assert.False(ui.dragonEnergyTimerPanel.activeSelf);
    }

    /// <summary>
    /// Opens the dragon profile, checks the derived texts on its three pages and how paging wraps,
    /// then closes it with its delay.
    /// </summary>
    [Fact]
    public void DragonPanelShowsTheDragonAndItsPagesWrap()
    {
        Game.Reset();
        Hatched();
        // Two lives fill heart slot 1 and leave slot 2 as an empty frame; gender 1 turns on gender
        // icon 1.
        DataStorage.dragonLives = 2;
        DataStorage.nature = 1;
        DataStorage.dragonEnergy = 80;
        DataStorage.miniGameStage = 2;
        DataStorage.dragonLevel = 7;
        DataStorage.dragonMood = 30;
        DataStorage.dragonIsSick = true;
        DataStorage.flyLevel = 2;
        DataStorage.flyExp = 345;
        DataStorage.powerExp = 250;
        DataStorage.skillsLevelUpAmount = 3;
        // Moves 0 and 1 from Reset plus move 4 give the "3 / 20" count; move 4 is learned, so its
        // not-learned label is hidden.
        Game.Server.Player.DuelMoves.Add(4);
        MainSceneUI ui = Game.LoadMain();

        ui.ClickDragonPanelButton();
        Assert.True(ui.dragonInfoPanel.activeSelf && ui.dragonInfoPanel_1.activeSelf);
        Assert.True(ui.dragonInfoPanelAnimator.GetBool("DisplayDragonPanel"));
        Assert.Equal("Smaug", ui.dragonInfoPanelName.text);
        Assert.True(ui.dragonInfoPanelGenderIcon[1].activeSelf);
        Assert.Equal("HeartIcon", SpriteName(ui.dragonInfoPanelHeartIcon[1]));
        Assert.Equal("HeartIconFrame", SpriteName(ui.dragonInfoPanelHeartIcon[2]));
        Assert.Equal("50%", ui.dragonInfoPanelHungerPercentage.text);
        Assert.Equal("Nature : Speed", ui.dragonInfoPanelNature.text);
        Assert.Equal("80%", ui.dragonInfoPanelEnergyPercentage.text);
        Assert.Equal("Rank II", ui.dragonInfoPanelRankLevel.text);
        Assert.Equal(5f, ui.dragonInfoPanelRankSlider.minValue);
        Assert.Equal("Level : 7", ui.dragonInfoPanelLevel.text);
        Assert.Equal("Mood : Happy /Sick", ui.dragonInfoPanelState.text);
        // Total exp 595 is flyExp 345 plus powerExp 250.
        Assert.Equal("Total exp : 595", ui.dragonInfoPanelTotalExp.text);
        // Fly exp 345 at level 2 shows 45 of 300, and 45 / 300 is 15%.
        Assert.Equal("45 / 300", ui.dragonInfoFlyPointsToNextLevel.text);
        Assert.Equal("15%", ui.dragonInfoFlyPercentage.text);
        Assert.Equal("Lv. 2", ui.dragonInfoFlyLevel.text);
        Assert.Equal("Dragon duel moves (3 / 20)", ui.duelMovementsTitle.text);
        Assert.Equal("dmg - 75", ui.duelMovementsDamageTxt[4].text);
        // Move 7 needs level 8, which is above the dragon's level 7, and its requirement is shown
        // in red.
        Assert.Equal("<color=#F95C5CFF>lv - 8</color>", ui.duelMovementsLevelRequiredTxt[7].text);
        Assert.False(ui.duelMovementsNotLearnedTxt[4].activeSelf);
        Assert.True(ui.duelMovementsNotLearnedTxt[2].activeSelf);

        // Pages wrap around: -1 from page 1 goes to page 3, +1 returns to page 1, and another +1
        // goes to page 2.
        ui.ChangeDragonProfilePanels(-1);
        Assert.True(ui.dragonInfoPanel_3.activeSelf && !ui.dragonInfoPanel_1.activeSelf);
        ui.ChangeDragonProfilePanels(1);
        Assert.True(ui.dragonInfoPanel_1.activeSelf && !ui.dragonInfoPanel_3.activeSelf);
        ui.ChangeDragonProfilePanels(1);
        Assert.True(ui.dragonInfoPanel_2.activeSelf && !ui.dragonInfoPanel_1.activeSelf);

        // Closing clears the animator bool at once, but the panel object stays active for about
        // two more seconds: still on at 1.9 s and off by 2.1 s.
        ui.ClickCloseDragonPanel();
        Assert.False(ui.dragonInfoPanelAnimator.GetBool("DisplayDragonPanel"));
        Host.Run(1.9f);
        Assert.True(ui.dragonInfoPanel.activeSelf);
        Host.Run(0.2f);
        Assert.False(ui.dragonInfoPanel.activeSelf);
    }

    // A power crystal whose drip levels the power skill, the fourth skill level-up.
    [Fact]
    public void CrystalLevelsASkillAndTheDragonToTheConfirmedStats()
    {
        // A power crystal is used while power exp is 290. It drips 10 points to reach 300, which
        // levels power to 2 and makes the fourth skill level-up. It then pauses on the dragon
        // level-up and later adds the remaining 15, ending at 315, so the crystal is worth 25
        // points.
        Game.Reset();
        Hatched();
        DataStorage.nature = 0;
        DataStorage.dragonMood = 70;
        DataStorage.dragonLevel = 4;
        DataStorage.miniGameStage = 1;
        DataStorage.dragonHealth = 100;
        DataStorage.dragonStamina = 50;
        DataStorage.powerLevel = 1;
        DataStorage.powerExp = 290;
        DataStorage.skillsLevelUpAmount = 3;
        DataStorage.forceSkillsLevelUpAmount = 2;
        DataStorage.speedSkillsLevelUpAmount = 1;
        DataStorage.crystalKindUsed[0] = true;
        Game.Server.Player.DuelMoves.Add(4);
        // A stale id, so the checks can show the list is emptied on confirm and then reloaded as
        // 4, 7, 10.
        DataStorage.dragonsSimilarStageDatabaseID.Add(9);
        MainSceneUI ui = Game.LoadMain();

        // The used item id and amount must be set before raising useInventoryCrystal, which the
        // next frame picks up.
        DataStorage.usedItemFromInventoryID = 4;
        DataStorage.usedItemFromInventoryAmount = 1;
        ui.useInventoryCrystal = true;
        Host.Frame();
        Assert.True(ui.crystalUsedPanel.activeSelf);
        Assert.Equal("Skills to Level Up : 3 / 4", ui.skillsToLevelUpTxt.text);
        Assert.Equal(1001, DataStorage.dailyTasksProgress[13]);
        // The use button stays disabled while the drip runs and is enabled again once it has
        // finished.
        Assert.False(ui.useSelectedItemButton.interactable);

        Assert.True(Host.RunUntil(() => DataStorage.powerLevel == 2, 2f));
        Assert.Equal(300, DataStorage.powerExp);
        Assert.True(ui.crystalUsedPowerLevelUp.activeSelf);
        Assert.Equal("+15", ui.crystalUsedPowerPointsToAdd.text);
        Host.Run(0.1f);
        // Still 300 after 0.1 s: the drip holds back the 15 points while the level-up sequence
        // plays.
        Assert.Equal(300, DataStorage.powerExp);
        Assert.Equal(4, InstantiateDragon.dragonInstantiated.GetComponent<Animal>().LastAction);
        Assert.Contains("Play sound DragonLevelUp", Host.Log);
        // Mood 70 gives the x3 strength bonus, and the health gain is shown coloured; the last
        // case below shows mood 30 giving x1 with plain text.
        Assert.Equal("Smaug Level Up 4 / 4 skills", ui.dragonLevelUpTitle.text);
        Assert.Equal("Dragon Lv. 4 -> 5", ui.dragonLevelUpDisplay.text);
        Assert.Equal("Health Points <color=#FFD800FF>+30</color>", ui.dragonLevelUpHealthPointsIncremented.text);
        Assert.Equal("Stamina : 50 ->65", ui.dragonLevelUpActualStamina.text);
        Assert.Equal("STRENGHT BONUS (x3)", ui.dragonLevelUpForceBonusPointsTitle.text);
        // Reaching level 5 raises miniGameStage from 1 to 2, which turns on the rank and duel
        // panels.
        Assert.Equal(2, DataStorage.miniGameStage);
        Assert.True(ui.dragonLevelUpIncreaseRankPanel.activeSelf && ui.dragonLevelUpDuelsAvailablePanel.activeSelf);
        Assert.Equal("Your dragon learned Fire Strike 2 a Fire movement.", ui.dragonLevelUpNewAttackDescription.text);
        // The level-up panel opens only after a 3 s delay.
        Assert.False(ui.dragonLevelUpPanel.activeSelf);
        Host.Run(3f);
        Assert.True(ui.dragonLevelUpPanel.activeSelf);

        // Confirm stays disabled until a nature option is chosen; choosing with -1 enables it and
        // leaves the force button disabled.
        Assert.False(ui.dragonLevelUpConfirmButton.interactable);
        ui.ChanceDragonLevelUpNatureOption(-1);
        Assert.True(ui.dragonLevelUpConfirmButton.interactable && !ui.dragonLevelUpForceButton.interactable);
        ui.ClickConfirmDragonLevelUpOption();
        Assert.False(ui.dragonLevelUpPanel.activeSelf);
        // Confirming saves health 160 and stamina 65, raises the level to 5 and mood from 70 to
        // 80, and clears all three level-up counters.
        Assert.Equal(160, DataStorage.dragonHealth);
        Assert.Equal(65, DataStorage.dragonStamina);
        Assert.Equal(5, DataStorage.dragonLevel);
        Assert.Equal(80, DataStorage.dragonMood);
        Assert.Equal(0, DataStorage.skillsLevelUpAmount + DataStorage.forceSkillsLevelUpAmount + DataStorage.speedSkillsLevelUpAmount);
        Assert.True(DragonGrowth.getInfoSizeForNewLevel);
        Assert.Empty(DataStorage.dragonsSimilarStageDatabaseID);

        // The drip resumes with the 15 points left and the stats are saved; the new rank reloads
        // the opponents 2 s later; the panel hides 3 s after the last point.
        Host.Run(2.1f);
        Assert.True(ui.useSelectedItemButton.interactable);
        // The 15 held-back points land: 300 + 15 = 315, shown as 15 into the next 300. The server
        // record holds the same saved stats.
        Assert.Equal(315, DataStorage.powerExp);
        Assert.Equal("15 / 300", ui.crystalUsedPowerPoints.text);
        Assert.Equal(315, Game.Server.Player.PowerExp);
        Assert.Equal(160, Game.Server.Player.Health);
        Assert.Equal(5, Game.Server.Player.Level);
        // The new rank reloads the similar-stage ids 2 s after confirm.
        Assert.Equal(new[] { 4, 7, 10 }, DataStorage.dragonsSimilarStageDatabaseID);
        Host.Run(2f);
        Assert.False(ui.crystalUsedPanel.activeSelf);

        // The next level-up at an ordinary mood (x1) shows its gains uncoloured.
        DataStorage.dragonMood = 30;
        // Four pending skills with the display flag set reopen the level-up panel on the next
        // frame.
        DataStorage.skillsLevelUpAmount = 4;
        DataStorage.displayDragonLevelUpPanel = true;
        Host.Frame();
        Assert.Equal(("Health Points +20", "Stamina Points +10"), (ui.dragonLevelUpHealthPointsIncremented.text, ui.dragonLevelUpStaminaPointsIncremented.text));
    }

    /// <summary>
    /// Checks each emerald purchase, the refusals raised before confirmation, and a failure
    /// reported by the server.
    /// </summary>
    [Fact]
    public void EmeraldPurchasesApplyTheirResultAndRefuseWhatCannotBeBought()
    {
        Game.Reset();
        Hatched();
        DataStorage.userEmeralds = 30;
        DataStorage.dragonEnergy = 73;
        DataStorage.dragonMood = 35;
        MainSceneUI ui = Game.LoadMain();

        ui.ClickPurchaseWithEmeralds(1);
        Assert.Equal("REFILL ENERGY", ui.purchaseWithEmeraldsTitle.text);
        // The refill covers 100 - 73 = 27 energy points for 2 emeralds.
        Assert.Equal("Refill Energy <color=#ffff00ff>(27 points)</color> for <color=#ffff00ff>2</color> Emeralds?", ui.purchaseWithEmeraldsDescription.text);
        ui.ClickOnContinuePurchaseWithEmeralds();
        Assert.True(ui.purchaseWithEmeraldsConfirmationPanel.activeSelf);
        ui.ClickConfirmPurchaseWithEmeralds();
        Host.Run(0.1f);
        Assert.Equal("Your Dragon<color=#ffff00ff> Energy is now full</color>", ui.resultsOnPurchaseDescription.text);
        Assert.Equal(100, DataStorage.dragonEnergy);
        // Mood rises 35 -> 37 for the energy refill, then 37 -> 42 for the hunger refill, and
        // reaches 100 with the mood purchase.
        Assert.Equal(37, DataStorage.dragonMood);
        Assert.Equal(28, DataStorage.userEmeralds);
        // This counter adds up the emeralds spent: 2 for energy, 5 for hunger, 5 for mood and 10
        // for coins gives 22. The balance goes 30 -> 8 by the same sums.
        Assert.Equal(2, DataStorage.dailyTasksProgress[12]);

        ui.ClickPurchaseWithEmeralds(2);
        ui.ClickOnContinuePurchaseWithEmeralds();
        ui.ClickConfirmPurchaseWithEmeralds();
        Host.Run(0.1f);
        Assert.Equal(100f, DataStorage.dragonHunger);
        Assert.Equal(42, DataStorage.dragonMood);

        ui.ClickPurchaseWithEmeralds(3);
        Assert.Contains(">5</color> Emeralds?", ui.purchaseWithEmeraldsDescription.text);
        ui.ClickOnContinuePurchaseWithEmeralds();
        ui.ClickConfirmPurchaseWithEmeralds();
        Host.Run(0.1f);
        Assert.Equal(100, DataStorage.dragonMood);

        ui.ClickPurchaseWithEmeralds(0);
        ui.ClickOnContinuePurchaseWithEmeralds();
        Assert.Equal("Are you sure you want to spend <color=#ffff00ff>10</color> Emeralds to get <color=#ffff00ff>1000</color> Coins?", ui.purchaseWithEmeraldsConfirmation.text);
        ui.ClickConfirmPurchaseWithEmeralds();
        Host.Run(0.1f);
        Assert.Equal(1000, DataStorage.userCoins);
        Assert.Equal(8, DataStorage.userEmeralds);
        Assert.Equal(8, Game.Server.Player.Emeralds);
        Assert.Equal(22, DataStorage.dailyTasksProgress[12]);
        Assert.Contains("Play sound ItemBought", Host.Log);

        // Refusals: full energy, almost full hunger, mood at maximum, too few emeralds.
        string[] refusals =
        {
            "<color=#FF0000FF>Your Dragon's Energy its already full</color>",
            "<color=#FF0000FF>Your Dragon's Hunger its almost full</color>",
            "<color=#FF0000FF>Your Dragon's Happiness is at maximum</color>",
            "<color=#FF0000FF>You dont have enought Emeralds</color>",
        };
        for (int id = 1; id <= 4; id++)
        {
            // id % 4 maps 1, 2, 3, 4 to 1, 2, 3, 0, which puts the coin purchase last. With 8
            // emeralds it cannot meet its cost of 10, while energy, hunger and mood are all full
            // by now.
            ui.ClickPurchaseWithEmeralds(id % 4);
            ui.ClickOnContinuePurchaseWithEmeralds();
            Assert.False(ui.purchaseWithEmeraldsConfirmationPanel.activeSelf);
            Assert.True(ui.resultsOnPurchasePanel.activeSelf);
            Assert.Equal(refusals[id - 1], ui.resultsOnPurchaseDescription.text);
        }

        // The server refuses what it cannot pay: nothing is applied.
        DataStorage.dragonEnergy = 50;
        // Locally there are still 8 emeralds, but the server record has 0, so only the server
        // refuses; the local balance and energy stay as they were.
        Game.Server.Player.Emeralds = 0;
        ui.ClickPurchaseWithEmeralds(1);
        ui.ClickOnContinuePurchaseWithEmeralds();
        ui.ClickConfirmPurchaseWithEmeralds();
        Host.Run(0.1f);
        Assert.Equal("<color=#FF0000FF>An error occured on Purchase with Emeralds. Please Try again.</color>", ui.resultsOnPurchaseDescription.text);
        Assert.Equal(8, DataStorage.userEmeralds);
        Assert.Equal(50, DataStorage.dragonEnergy);
    }

    /// <summary>
    /// Covers losing a heart on the tick, refilling up to three hearts, the pet counter choosing
    /// between two actions, and abandoning the dragon.
    /// </summary>
    [Fact]
    public void HeartsAreLostAndRefilledAndTheDragonPettedAndAbandoned()
    {
        Game.Reset();
        Hatched();
        DataStorage.dragonLives = 2;
        DataStorage.dragonIsSick = true;
        MainSceneUI ui = Game.LoadMain();

        // The tick loses a heart below zero hunger.
        DataStorage.dragonHunger = 0.0001f;
        // Hunger at 0.0001 drops below zero within the one-second run, which costs a heart: lives
        // go 2 -> 1 and sickness is cleared.
        Host.Run(1f);
        Assert.True(ui.dragonLoseHeartPanel.activeSelf);
        Assert.Equal("HeartIcon", SpriteName(ui.dragonLoseHeartIcons[0]));
        Assert.Equal("HeartIconFrame", SpriteName(ui.dragonLoseHeartIcons[1]));
        Assert.Equal("Your Dragon has lost one of its hearts because he was very sick. If he lose his 3 Hearts he will die.", ui.dragonLoseHeartDesc.text);
        Assert.False(DataStorage.dragonIsSick);
        Assert.True(DataStorage.freezeDragonMovement);
        // The dragon stays frozen until Continue is clicked.
        ui.ClickContinueOnDragonLoseHeartButton();
        Assert.False(ui.dragonLoseHeartPanel.activeSelf || DataStorage.freezeDragonMovement);

        // Gender 0 switches the text to "her".
        DataStorage.dragonGender = 0;
        ui.displayRefilDragonHeartPanel = true;
        Host.Frame();
        Assert.Equal("Your dragon recover her SECOND heart.", ui.refillHeartDescription.text);
        Assert.Equal(2, DataStorage.dragonLives);
        Assert.Equal("HeartIcon", SpriteName(ui.refillHeartsFrames[0]));
        Assert.Equal("HeartIconFrame", SpriteName(ui.refillHeartsFrames[1]));
        // The refill icon for the new heart only turns on after the half-second run, while the
        // server already holds 2 lives.
        Host.Run(0.5f);
        Assert.True(ui.heartsToRefillIcon[1].activeSelf);
        Assert.Equal(2, Game.Server.Player.Lives);
        ui.displayRefilDragonHeartPanel = true;
        Host.Frame();
        Assert.Equal(3, DataStorage.dragonLives);
        // The third raise of the flag, with three hearts already, is refused in red and leaves the
        // lives unchanged.
        ui.displayRefilDragonHeartPanel = true;
        Host.Frame();
        Assert.Equal("<color=#FF0000FF>Your dragon already had three hearts</color>", ui.refillHeartDescription.text);
        ui.ClickCloseDragonHeartRefill();
        Assert.False(ui.refillHeartPanel.activeSelf);

        // Six pets play the pet action, the seventh the no action.
        Animal dragon = InstantiateDragon.dragonInstantiated.GetComponent<Animal>();
        // Starting at 5 pets, the sixth pet plays action 3 and closes the profile panel, and the
        // seventh plays action 108, leaving the count at 7.
        DataStorage.dragonPetTimes = 5;
        ui.ClickDragonPanelButton();
        ui.ClickPetDragon();
        Host.Run(1.1f);
        Assert.Equal(3, dragon.LastAction);
        Assert.False(ui.dragonInfoPanel.activeSelf);
        ui.ClickPetDragon();
        Host.Run(1.1f);
        Assert.Equal(108, dragon.LastAction);
        Assert.Equal(7, DataStorage.dragonPetTimes);

        // Cancelling only closes the panel. Confirming leaves the scene within 0.2 s, so
        // ScriptManager is gone, and sets the server stage to -1.
        ui.ClickAbandonDragonButton();
        Assert.True(ui.abandonDragonPanel.activeSelf);
        ui.ClickCancelAbandonDragon();
        Assert.False(ui.abandonDragonPanel.activeSelf);
        ui.ClickAbandonDragonButton();
        ui.ClickConfirmAbandonDragon();
        Assert.False(ui.abandonDragonPanel.activeSelf);
        Host.Run(0.2f);
        Assert.Null(GameObject.Find("ScriptManager"));
        Assert.Equal(-1, Game.Server.Player.DragonStage);
    }

    // The last heart lost ends in the egg scene.
    [Fact]
    public void LastHeartLostShowsThePassingAndLeavesForTheEggScene()
    {
        // With one life left, the tick takes the last heart.
        Game.Reset();
        Hatched();
        DataStorage.dragonLives = 1;
        MainSceneUI ui = Game.LoadMain();
        DataStorage.dragonHunger = 0.0001f;
        Host.Run(1f);
        Assert.Equal("Your Dragon has lost all his hearts and pass away", ui.dragonLoseHeartDesc.text);
        Assert.Equal("HeartIconFrame", SpriteName(ui.dragonLoseHeartIcons[0]));
        ui.ClickContinueOnDragonLoseHeartButton();
        // After Continue the panel is still up for the frame; the scene is left once 0.1 s has
        // run.
        Assert.True(ui.dragonLoseHeartPanel.activeSelf);
        Host.Run(0.1f);
        Assert.Null(GameObject.Find("ScriptManager"));
    }

    /// <summary>
    /// Sets six conditions and checks that each event panel opens alone, in a fixed order, and that
    /// the next one waits five seconds after the previous close.
    /// </summary>
    [Fact]
    public void EventPanelsShowOneAtATimeInTheirOrderAfterFiveSeconds()
    {
        Game.Reset();
        Hatched();
        DataStorage.dragonIsSick = true;
        DataStorage.dragonHunger = 3f;
        DataStorage.dragonEnergy = 20;
        DataStorage.dragonIsInjured = true;
        DataStorage.dragonMood = -50;
        DataStorage.displayDragonCureEventPanel = true;
        MainSceneUI ui = Game.LoadMain();

        // The first panel is still closed at 4.3 s and open by 4.5 s.
        Host.Run(4.3f);
        Assert.False(ui.eventPanel.activeSelf);
        string[] titles = { "SICK", "STARVING", "INJURED", "ANGRY", "CURED", "TIRED" };
        foreach (string title in titles)
        {
            Host.Run(0.2f);
            Assert.Equal("Your dragon is " + title, ui.eventTitle.text);
            Assert.True(ui.eventPanel.activeSelf);
            // The CURED panel is the only one shown without a description image.
            Assert.Equal(title != "CURED", ui.eventDescriptionImage.enabled);
            // A panel stays up past 5 s until its close handler runs; the next one is still hidden
            // 4.9 s after that close.
            Host.Run(5f);
            Assert.Equal("Your dragon is " + title, ui.eventTitle.text);
            ui.ClickCloseEventPanel();
            Host.Run(4.9f);
            Assert.False(ui.eventPanel.activeSelf);
        }
        Assert.Equal("Your dragon has played a lot of minigames, give his a rest or feed his with food that can recover his energy", ui.eventDescription.text);
        // After the sixth panel there is nothing left to show, so none opens.
        Host.Run(5f);
        Assert.False(ui.eventPanel.activeSelf);
    }

    /// <summary>
    /// Cuts the server off and checks the 15-second countdown and what the logout then clears.
    /// </summary>
    [Fact]
    public void LostConnectionCountsDownFifteenSecondsToLogOut()
    {
        Game.Reset();
        Hatched();
        // The inventory item, load flag and key are set here so the checks after logout can show
        // they are cleared.
        DataStorage.Inventory.Add(DataStorage.InventoryItems[0]);
        DataStorage.dataSuccessfullyLoaded[3] = true;
        Game.Server.Player.RandomKey = "key";
        MainSceneUI ui = Game.LoadMain();

        // The server stops answering: the check each second keeps the connection marked lost
        // until the logout; it reaches the server again.
        string server = DataStorage.server;
        // A loopback address on port 1, where no server answers; the check each second marks the
        // connection lost within 1.1 s.
        DataStorage.server = "http://127.0.0.1:1";
        Assert.True(Host.RunUntil(() => ui.noInternetConnectionPanel.activeSelf, 1.1f));
        float start = Time.time;
        Assert.True(DataStorage.freezeDragonMovement);
        Assert.Equal("Please verify your connection to internet \n <color=#FF1A1AFF>Auto Log Out in 14 seconds.</color>", ui.noInternetConnectionDescription.text);
        Assert.True(Host.RunUntil(() => DatabaseManager.signOut, 16f));
        // The countdown text starts at 14 seconds, and signOut follows 14 to 14.1 s after the
        // panel opened.
        Assert.InRange(Time.time - start, 14f, 14.1f);
        // The server is restored before the remaining frames so the logout can reach it and clear
        // the key.
        DataStorage.server = server;
        Game.Frames();
        Assert.Null(GameObject.Find("ScriptManager"));
        Assert.False(DataStorage.isLogged);
        Assert.False(DataStorage.dataSuccessfullyLoaded[3]);
        Assert.Empty(DataStorage.Inventory);
        Assert.Equal("", Game.Server.Player.RandomKey);
    }

    /// <summary>
    /// Walks through the open and close handlers of the side panels and the platform switches on
    /// one scene load.
    /// </summary>
    [Fact]
    public void PanelsOpenAndCloseAsTheirButtonsAsk()
    {
        Game.Reset();
        Hatched();
        DataStorage.announcementAlreadyDisplayed = false;
        DataStorage.announcementDescription = "Double coins";
        DataStorage.speedSpecialBoost = true;
        // 125 seconds of boost show as 02:05; a timer of 0 hides the panel within a second.
        DataStorage.specialBoostTimer = 125;
        MainSceneUI ui = Game.LoadMain();
        Assert.True(ui.announcementPanel.activeSelf);
        Assert.Equal("Double coins", ui.announcementDescription.text);
        Assert.True(DataStorage.activateSpeedSpecialEffect);
        Host.Run(0.5f);
        Assert.True(ui.specialBoostPanel.activeSelf);
        Assert.Equal("02:05", ui.specialBoostTimer.text);
        Assert.Equal("SPEED BOOST", ui.specialBoostTitle.text);
        DataStorage.specialBoostTimer = 0;
        Host.Run(1f);
        Assert.False(ui.specialBoostPanel.activeSelf);
        ui.ClickCloseAnnouncementPanel();
        Assert.False(ui.announcementPanel.activeSelf);

        // The minigames tutorial the first time; afterwards the icons hide after 5 s.
        ui.ClickMinigamesPanelButton();
        Assert.True(ui.minigamesPanel.activeSelf && ui.minigameIconsAnimator.GetBool("DisplayMinigameIcons"));
        Assert.True(ui.advancedTutorialScript.minigamesTutorialPanels[0].activeSelf);
        ui.ClickMinigamesPanelButton();
        Assert.False(ui.minigameIconsAnimator.GetBool("DisplayMinigameIcons"));
        DataStorage.minigameTutorialDisplayed = true;
        ui.ClickMinigamesPanelButton();
        Host.Run(4.9f);
        Assert.True(ui.minigameIconsAnimator.GetBool("DisplayMinigameIcons"));
        Host.Run(0.2f);
        Assert.False(ui.minigameIconsAnimator.GetBool("DisplayMinigameIcons"));

        ui.ClickUserProfilePanel();
        // Opening the user profile closes the minigames panel.
        Assert.True(ui.userProfilePanel.activeSelf && !ui.minigamesPanel.activeSelf);
        ui.ClickCloseUserProfilePanel();
        Assert.False(ui.userProfilePanel.activeSelf);
        ui.ClickNotificationsPanel();
        Assert.True(ui.notificationsScript.notificationsPanel.activeSelf);
        ui.EnableLeaderboardPanel();
        Assert.True(ui.leaderboardPanel.activeSelf && ui.leaderboardScriptGO.activeSelf);
        ui.DisableLeaderboardPanel();
        Assert.False(ui.leaderboardPanel.activeSelf || ui.leaderboardScriptGO.activeSelf);

        ui.DisplayTutorialControlsPanel();
        ui.EnablePurchaseEmeraldsPanel();
        Assert.True(ui.controlsWindowsPanel.activeSelf && !ui.controlsAndroidPanel.activeSelf);
        Assert.True(ui.purchaseEmeraldsDesktopPanel.activeSelf && !ui.purchaseEmeraldsMobilePanel.activeSelf);
        // mobileVersion picks the Android controls and the mobile emerald panel in place of the
        // desktop ones.
        DataStorage.mobileVersion = true;
        ui.DisplayTutorialControlsPanel();
        ui.EnablePurchaseEmeraldsPanel();
        Assert.True(ui.controlsAndroidPanel.activeSelf && !ui.controlsWindowsPanel.activeSelf);
        Assert.True(ui.purchaseEmeraldsMobilePanel.activeSelf && !ui.purchaseEmeraldsDesktopPanel.activeSelf);
        ui.HideTutorialControlsPanel();
        ui.DisablePurchaseEmeraldsPanel();
        Assert.False(ui.controlsTutorialPanel.activeSelf || ui.purchaseEmeraldsPanel.activeSelf);

        // The third argument, 3, is the count shown in the text; the item here is Bananas.
        ui.DisplayReceivedItemPanel(0, 2, 3);
        Assert.Equal("You received <color=#ffff00ff>3</color> Bananas", ui.receivedItemDescription.text);
        Assert.Equal("Banana", SpriteName(ui.receivedItemImage));
        ui.ClickDisableReceivedItemPanel();
        Assert.False(ui.receivedItemPanel.activeSelf);

        MainSceneUI.displayFullInventoryPanel = true;
        Host.Frame();
        Assert.True(ui.fullInventoryPanel.activeSelf);
        ui.HideFullInventoryPanel();
        Assert.False(ui.fullInventoryPanel.activeSelf);

        ui.errorUsingInventoryItemPanel.SetActive(true);
        // Closing the error panel goes back to the inventory content.
        ui.ClickCloseErrorOnUsingInventoryItem();
        Assert.False(ui.errorUsingInventoryItemPanel.activeSelf);
        Assert.True(ui.inventoryItemsScript.inventoryContentPanel.activeSelf);

        // The announcement shows once a session.
        Game.LoadMain();
        // A second load in the same session does not show the announcement again.
        Assert.False(GameObject.Find("ScriptManager").GetComponent<MainSceneUI>().announcementPanel.activeSelf);
    }
}
