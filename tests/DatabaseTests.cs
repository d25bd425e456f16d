/*
 * Drives DatabaseManager end to end: each test resets the game, runs one frame, seeds the server
 * player or DataStorage, raises static request flags and runs frames until the answers land. It
 * then asserts on both sides: DataStorage and the DatabaseManager status flags for the client, and
 * Game.Server's player, market, reports and feedback for the server. All state is static and
 * shared, so every test must begin with Game.Reset. Several tests chain requests, so a later
 * assert depends on amounts left by earlier steps in the same test.
 */
using System;
using System.Globalization;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// DatabaseManager's requests, started by their flags, against the backend stand-in.
// Each test runs the first frame before raising flags, as DatabaseManager.Start clears some.
public class DatabaseTests
{
    /// <summary>
    /// Expression-bodied, so each read fetches the current Game.Server.Player; a player cached
    /// before Game.Reset would point at the discarded one.
    /// </summary>
    static Player ServerPlayer => Game.Server.Player;

    /// <summary>
    /// Looked up on every read, so it follows the DatabaseManager present in the loaded scene;
    /// GameObject.Find gives null when no such object is active, and GetComponent would then throw.
    /// </summary>
    static DatabaseManager Manager => GameObject.Find("DatabaseManager").GetComponent<DatabaseManager>();

    // The session key, the six data sets, an hour offline applied (to each of two trees),
    // then the main scene with the loaded dragon.
    [Fact]
    public void SessionLoadsTheDataSetsAppliesTheOfflineHourAndOpensTheMainScene()
    {
        Game.Reset();
        Host.Frame();
        // Invariant culture keeps the date separators and digits fixed whatever the machine's
        // culture; an hour back from DateTime.Now is the offline span the rest of this test checks
        // against.
        ServerPlayer.LastSaved = DateTime.Now.AddMinutes(-60).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        // Tree slot 1 is seeded here so the offline hour can be seen on a second tree besides slot
        // 0.
        ServerPlayer.TreeType[1] = 2;
        ServerPlayer.TreeSecondsAlive[1] = 1200;
        ServerPlayer.TreeSecondsToFruit[1] = 900;
        // An unknown account's key request is refused, and asked again until it is answered.
        DataStorage.userID = 99;
        // userID 99 is not a server account, so this first request must come back without a key.
        DatabaseManager.createRandomKey = true;
        Game.Frames();
        // The refused answer leaves the key empty rather than setting some error value.
        Assert.Equal(string.Empty, DataStorage.randomKey);
        // Restoring the real id lets the repeated request succeed without raising the flag again.
        DataStorage.userID = ServerPlayer.Id;

        // RunUntil returns whether the condition came true within the given game seconds; one
        // second must be enough for the key, all six sets and the offline step.
        Assert.True(Host.RunUntil(() => ScenesLoader.loadMainScene, 1f));
        Assert.Equal(ServerPlayer.RandomKey, DataStorage.randomKey);
        // LastSaved was taken from the same clock the client reads, so the two clocks differ by
        // zero minutes.
        Assert.Equal(0, DataStorage.clientServerDiffMinutes);
        // Every entry must be true before the main scene may load.
        Assert.All(DataStorage.dataSuccessfullyLoaded, Assert.True);
        Assert.Equal(("Ember", "Banana", 1200, "The spring festival starts today"), (DataStorage.dragonName, DataStorage.dragonFavoriteFoodName, DataStorage.userCoins, DataStorage.announcementDescription));
        Assert.Equal(new[] { "Apple x5", "Random Crate x1" }, DataStorage.Inventory.Select(i => i.Name + " x" + i.Amount));
        Assert.Equal(3, DataStorage.crystalAmount[6]);
        Assert.Equal((1, 2), (DataStorage.dailyTasksStatus[14], DataStorage.dailyTasksProgress[0]));
        // Matches the 60 minutes subtracted from LastSaved above.
        Assert.Equal(60, DataStorage.minutesFromLastLogin);
        Assert.Equal(77f, DataStorage.dragonHunger, 3);
        Assert.Equal(72, DataStorage.dragonEnergy);
        // The fruit due in 300 s, then one every 600 s, up to the tree's three.
        Assert.Equal((4200, 3, 300), (DataStorage.treeSecondsAlive[0], DataStorage.plantFruitsReady[0], DataStorage.plantTimeToProduceFruit[0]));
        // Tree 1: 1200 seconds alive plus the 3600 seconds of the offline hour gives 4800.
        Assert.Equal(4800, DataStorage.treeSecondsAlive[1]);
        Assert.Equal("60 Minutes has passed since your last login", DataStorage.offlineNotificationDescription[0]);
        // One more frame is needed before the offline hunger and energy reach the server player.
        Host.Frame();
        Assert.Equal(77f, ServerPlayer.Hunger, 3);
        Assert.Equal(72, ServerPlayer.Energy);

        // Ember (type 2) wears the loaded colours in the slots of its type; the panel shows the
        // seeded nature and skill exp.
        Host.Frame();
        MainSceneUI ui = GameObject.Find("ScriptManager").GetComponent<MainSceneUI>();
        // Material names are compared in slot order, so a change to the slot mapping changes this
        // array.
        Assert.Equal(new[] { "3_2", "1_2", "2_2", "4_2", "5_3", "7_3" }, GameObject.Find("Mouse/PlayerDragonSkinnedMesh").GetComponent<SkinnedMeshRenderer>().materials.Select(m => m.name));
        // The panel texts are only filled once the panel button has been clicked.
        ui.ClickDragonPanelButton();
        Assert.Equal(("Nature : Strenght", "7 / 300"), (ui.dragonInfoPanelNature.text, ui.dragonInfoFlyPointsToNextLevel.text));
    }

    // A heart lost offline was the last one, so the dragon is buried and the egg scene opens.
    [Fact]
    public void DragonStarvedOfflineGoesToTheGraveyardAndTheEggSceneOpens()
    {
        Game.Reset();
        Host.Frame();
        // The same offline hour as the first test, now with a single life left and almost no
        // hunger.
        ServerPlayer.LastSaved = DateTime.Now.AddMinutes(-60).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        ServerPlayer.Lives = 1;
        ServerPlayer.Hunger = 1;
        DataStorage.userID = ServerPlayer.Id;
        DatabaseManager.createRandomKey = true;

        // The egg scene flag, not the main scene flag, ends the load when the dragon has died.
        Assert.True(Host.RunUntil(() => ScenesLoader.loadEggScene, 1f));
        Assert.False(ScenesLoader.loadMainScene);
        Assert.True(DataStorage.dragonIsDead);
        // The dead dragon's name is written to the server graveyard during loading.
        Assert.Equal(new[] { "Ember" }, ServerPlayer.Graveyard);
        // The zero lives and stage -1 are only saved to the server on the following frame.
        Host.Frame();
        Assert.Equal((0, -1), (ServerPlayer.Lives, ServerPlayer.DragonStage));
    }

    // The dragon data set fails, so loading waits until the 20 s watchdog loads it
    // again, and again after a second failure.
    [Fact]
    public void LoadingWatchdogLoadsAFailedDragonDataSetAgain()
    {
        Game.Reset();
        Host.Frame();
        // Kept so the colours can be put back later and the retry can succeed.
        string[] colors = ServerPlayer.Colors;
        // With no colours the dragon set, index 0, fails while the other five load.
        ServerPlayer.Colors = null;
        DataStorage.userID = ServerPlayer.Id;
        DatabaseManager.createRandomKey = true;
        // Five seconds is well short of the watchdog, so the scene must still be waiting.
        Host.Run(5f);
        Assert.Equal(new[] { false, true, true, true, true, true }, DataStorage.dataSuccessfullyLoaded);
        Assert.False(ScenesLoader.loadMainScene);
        // 5 + 16 = 21 seconds exceeds the 20 s watchdog, so the error flag must be raised in this
        // window.
        Assert.True(Host.RunUntil(() => DatabaseManager.errorLoadingAccount, 16f));
        // The reload still finds no colours, so the first set stays failed.
        Host.Frame();
        Assert.False(DataStorage.dataSuccessfullyLoaded[0]);

        // Restored now, so the next watchdog round can load the dragon set.
        ServerPlayer.Colors = colors;
        // Up to 21 s more covers one further 20 s watchdog cycle.
        Assert.True(Host.RunUntil(() => ScenesLoader.loadMainScene, 21f));
        // The error flag stays raised even after the later load succeeds.
        Assert.True(DatabaseManager.errorLoadingAccount);
        Assert.Equal("Ember", DataStorage.dragonName);
    }

    // The profile blob (hex) into DataStorage, the save back, and the news.
    [Fact]
    public void ProfileLoadsAndSavesAndTheNewsReachTheNewsComponent()
    {
        Game.Reset();
        Host.Frame();
        // Slots 4, 8 and 11 of the server-side profile save are seeded before the load reads them.
        ServerPlayer.ProfileSave[4] = "42";
        ServerPlayer.ProfileSave[8] = "3";
        ServerPlayer.ProfileSave[11] = "1";
        // profileID, not userID, selects the profile to load.
        DataStorage.profileID = ServerPlayer.Id;
        DatabaseManager.loadProfile = true;
        Game.Frames();
        // Response says an answer arrived; status says it carried data.
        Assert.True(DatabaseManager.loadProfileResponse && DatabaseManager.loadProfileStatus);
        Assert.Equal((42, 2), (DataStorage.userEmeralds, DataStorage.env_Style));

        // The save sends the current DataStorage values, so this step must show up in slot 0.
        DataStorage.tutorialStep = 9;
        DatabaseManager.saveProfile = true;
        Game.Frames();
        Assert.True(DatabaseManager.saveProfileResponse);
        // Slot 4 keeps the emeralds loaded earlier, and slot 10 is written as four comma-separated
        // True values.
        Assert.Equal(("9", "42", "True,True,True,True"), (ServerPlayer.ProfileSave[0], ServerPlayer.ProfileSave[4], ServerPlayer.ProfileSave[10]));

        // Loaded again: the saved emeralds come back.
        DatabaseManager.loadProfile = true;
        // A second load reads back what the save just wrote.
        Game.Frames();
        Assert.True(DatabaseManager.loadProfileStatus);
        Assert.Equal(42, DataStorage.userEmeralds);

        DatabaseManager.getNewsFromServer = true;
        // The news arrives asynchronously, so the test waits on newsReady instead of a fixed
        // number of frames.
        Assert.True(Host.RunUntil(() => DatabaseManager.newsReady, 1f));
        // The news result is kept on a separate component on the manager's GameObject, not on
        // DataStorage.
        GetNewsFromServer news = Manager.GetComponent<GetNewsFromServer>();
        // The newline inside the content must survive the round trip.
        Assert.Equal((1, "Welcome back!\nNew trees grow in the garden."), (news.status, news.content));
    }

    // LoadTimedTasks keeps the first task with time left, LoadNewTimedTasks the last one.
    [Fact]
    public void TimedTasksLoadTheFirstTaskWithTimeLeftOrTheLastTask()
    {
        Game.Reset();
        Host.Frame();
        // Put first, with no time left to play, so the first-with-time-left rule must skip it.
        ServerPlayer.TimedTasks.Insert(0, new TimedTask { Id = 2, TimeToRefreshAgain = 60 });
        // Appended last, so only the new-task request should pick it up.
        ServerPlayer.TimedTasks.Add(new TimedTask { Id = 5, Paid = true, TimeLeftToPlay = 300, TimeToRefreshAgain = 900, TotalTimeToPlay = 300 });
        DatabaseManager.loadTimedTaskFromDatabase = true;
        Game.Frames();
        // The expected values are those of task 3, the first task with time left once task 2 is
        // skipped.
        Assert.Equal((3, false, 600, 3600, 600), (DataStorage.dailyTaskTimedID, DataStorage.dailyTaskTimedPaid, DataStorage.dailyTaskTimedTimeLeftToPlay, DataStorage.dailyTaskTimedTimeToRefreshAgain, DataStorage.dailyTaskTimedTotalTimeToPlay));

        // Runs after the first load and overwrites the same DataStorage fields.
        DatabaseManager.loadNewTimedTaskFromDatabase = true;
        Game.Frames();
        Assert.Equal((5, true, 300), (DataStorage.dailyTaskTimedID, DataStorage.dailyTaskTimedPaid, DataStorage.dailyTaskTimedTimeLeftToPlay));
    }

    // The saves Update starts when DataStorage values change, decoded from their glyph frames.
    [Fact]
    public void DataStorageChangesAreSavedOnTheServer()
    {
        Game.Reset();
        Host.Frame();
        // Each changed flag is paired with the values it causes Update to send.
        DataStorage.bgMusicChanged = true;
        DataStorage.bgSounds = true;
        DataStorage.mainMusicVolume = 40;
        DataStorage.tutorialStepChanged = true;
        DataStorage.tutorialStep = 12;
        DataStorage.tutorialCompletedSteps = 3;
        DataStorage.endOfNewbieProtection = true;
        DataStorage.newPlayerProtection = 2;
        DataStorage.dragonHarvestTimeChanged = true;
        DataStorage.dragonLives = 2;
        DataStorage.userEmeraldsChanged = true;
        DataStorage.userEmeralds = 77;
        // Two touched eggs; the server stores only their count, 2.
        DataStorage.specialEggsTouched.AddRange(new[] { 4, 9 });
        DataStorage.timesFed = 5;
        DataStorage.dragonTemplate = 2;
        // modifier6 lands in Modifiers[5], the sixth slot of a zero-based array.
        DataStorage.modifier6 = 11;
        DataStorage.dragonSick = DataStorage.dragonIsSick = true;
        DataStorage.epochTime = 1700000000;
        // Raised together with the values it sends; the flag is expected back false once the save
        // is done.
        DatabaseManager.updateBundleMultiplier = true;
        DataStorage.bundlesMultiplier = 2;
        DataStorage.doubleBundleTimer = 30;
        DatabaseManager.updateDragonHunger = true;
        DataStorage.currentLocalHunger = 55.5f;
        DataStorage.randomFood = 3;
        DataStorage.keyName = "Apple";
        // All of these saves are started in the same frames, so they must not overwrite each
        // other's server fields.
        Game.Frames();

        // The expected Sounds value is 0 although bgSounds was set true.
        Assert.Equal((1, 0, 40), (ServerPlayer.Music, ServerPlayer.Sounds, ServerPlayer.MusicVolume));
        Assert.Equal((12, 3, 2), (ServerPlayer.TutorialStep, ServerPlayer.TutorialCompletedSteps, ServerPlayer.Protection));
        Assert.Equal((2, 77, 2, true), (ServerPlayer.Lives, ServerPlayer.Emeralds, ServerPlayer.TouchedEggs, ServerPlayer.Button1Used));
        Assert.Equal((2, 11), (ServerPlayer.Template, ServerPlayer.Modifiers[5]));
        // A ten-digit timer has a two-digit length in the frame.
        Assert.Equal((true, 1700028795), (ServerPlayer.Sick, ServerPlayer.SickTimer));
        Assert.Equal((2, 30), (ServerPlayer.BundlesMultiplier, ServerPlayer.DoubleBundleTimer));
        // Hunger keeps its fraction, 55.5, through the save.
        Assert.Equal((55.5f, 3, "Apple"), (ServerPlayer.Hunger, ServerPlayer.RandomFood, ServerPlayer.KeyName));
        // Cleared by the manager once the request has been sent, so it is not sent again.
        Assert.False(DatabaseManager.updateBundleMultiplier);
    }

    // The saves other scripts raise by flag.
    [Fact]
    public void SaveFlagsStoreTheDragonInventoryTutorialFeedbackAndEndTheSession()
    {
        Game.Reset();
        Host.Frame();
        // The fraction .25 is chosen to show that hunger is saved without rounding.
        DataStorage.dragonHunger = 33.25f;
        DataStorage.dragonEnergy = 44;
        DataStorage.dragonMood = 55;
        DataStorage.userProfilePoints = 66;
        DataStorage.secondsOnline = 1234;
        // Each flag is raised after its values are set; all of them run in the one call to
        // Game.Frames below.
        DatabaseManager.updateDragonVariables = true;
        DataStorage.flyLevel = 4;
        DataStorage.flyExp = 450;
        DataStorage.dragonLevel = 5;
        DatabaseManager.saveDragonStatsProgress = true;
        // Item 3 with 17 becomes the only inventory entry that the save sends.
        DataStorage.Inventory.Add(new Item { ItemID = 3, Amount = 17 });
        DatabaseManager.updateUserInventory = true;
        // An old value, so the asserts can see the activity update replace it.
        ServerPlayer.LastLogin = "2020-01-01 00:00:00";
        DatabaseManager.updateLastAccountSessionActivity = true;
        DataStorage.tutorialStep = 16;
        DatabaseManager.saveTutorialProgress = true;
        Settings.feedbackContent = "More trees please";
        DatabaseManager.saveFeedback = true;
        // Client and server share one key, which sign-out must clear on both sides.
        ServerPlayer.RandomKey = DataStorage.randomKey = "5a5a";
        DatabaseManager.signOut = true;
        Game.Frames();

        Assert.Equal((33.25f, 44, 55, 66, 1234), (ServerPlayer.Hunger, ServerPlayer.Energy, ServerPlayer.Mood, ServerPlayer.Points, ServerPlayer.SecondsOnline));
        // TotalExp on the server comes back equal to flyExp, 450.
        Assert.Equal((4, 450, 5, 450), (ServerPlayer.FlyLevel, ServerPlayer.FlyExp, ServerPlayer.Level, ServerPlayer.TotalExp));
        // Slot 1 holding -1 marks the end of the saved items after the single one.
        Assert.Equal((3, 17, -1), (ServerPlayer.ItemID[0], ServerPlayer.ItemAmount[0], ServerPlayer.ItemID[1]));
        Assert.NotEqual("2020-01-01 00:00:00", ServerPlayer.LastLogin);
        Assert.Equal(16, ServerPlayer.TutorialStep);
        Assert.Equal(new[] { "More trees please" }, Game.Server.Feedback);
        // Both keys end empty after sign-out.
        Assert.Equal(("", ""), (ServerPlayer.RandomKey, DataStorage.randomKey));
    }

    // Market offers out, back and bought, a tree bought on the other market, sales claimed.
    [Fact]
    public void MarketOffersAreMadeWithdrawnBoughtAndTheirSalesClaimed()
    {
        Game.Reset();
        Host.Frame();
        DataStorage.offerOnMarketIsItem = true;
        // Item 0 starts with 5 in the seeded inventory; offering 2 leaves the 3 asserted below.
        DataStorage.offerOnMarketItemID = 0;
        DataStorage.offerOnMarketItemAmount = 2;
        DataStorage.offerOnMarketItemPricePerUnit = 7;
        DatabaseManager.createMarketOffer = true;
        Game.Frames();
        // The new offer is the last one in the server market.
        Offer offer = Game.Server.Market.Last();
        Assert.True(DatabaseManager.createMarketOfferSuccess);
        Assert.Equal((ServerPlayer.Id, 2, 7), (offer.SellerId, offer.Amount, offer.Price));
        Assert.Equal(3, DataStorage.Inventory[0].Amount);

        // Withdrawing the offer just made returns its 2 units: 3 + 2 = 5.
        DataStorage.ownMarketOfferID = offer.Id;
        DatabaseManager.deleteOfferFromMarket = true;
        Game.Frames();
        Assert.True(DatabaseManager.deleteOfferFromMarketSuccess);
        Assert.Equal(5, DataStorage.Inventory[0].Amount);

        // Buying 2 units of offer 1 moves the server coins from 1200 to 1180, 20 in all, and adds
        // to the profile points.
        DataStorage.idOfMarketPurchase = 1;
        DataStorage.itemSelectedOnMarketAmount = 2;
        DatabaseManager.purchaseOnGlobalMarketRequest = true;
        Game.Frames();
        Assert.True(DatabaseManager.purchaseOnGlobalMarketSuccess);
        Assert.Equal("Banana x2", DataStorage.Inventory.Select(i => i.Name + " x" + i.Amount).Last());
        Assert.Equal((1180, 5), (ServerPlayer.Coins, DataStorage.userProfilePoints));

        // The tree purchase opens the planting flow, which needs the main scene and its
        // MarketScript.
        Host.LoadScene("Main");
        MarketScript screen = MarketScript.instance;
        DataStorage.selectedOptionID = 3;
        DataStorage.selectedMarketItemType = "tree";
        // A tree bought from another player's offer on the second market.
        DataStorage.selectedMarketItemFromUserID = Game.Server.Others[4].Id;
        DatabaseManager.purchaseOnGlobalMarket = true;
        Game.Frames();
        // Buying a tree switches the client into choosing where to plant it.
        Assert.True(DataStorage.isSelectingPlantPosition);
        Assert.Equal(880, DataStorage.userCoins);
        // Exactly one report reaches the server, and it names the market id and item type.
        Assert.StartsWith("plant,marketID=3,itemType=tree", Game.Server.Reports.Single());
        // The loading panel is shown at once and must be hidden again within one second.
        Assert.True(screen.loadingPanel.activeSelf);
        Host.Run(1f);
        Assert.False(screen.loadingPanel.activeSelf);

        // Claimed sales add 40 coins: 880 + 40 = 920, on the client and on the server alike.
        DatabaseManager.claimAllMarketSales = true;
        Game.Frames();
        Assert.Equal((40, 920, 920), (DataStorage.selectedMarketNotificationCoinsAmount, DataStorage.userCoins, ServerPlayer.Coins));
    }

    // Items and crystals used, bought and reloaded; duel reward and counters.
    [Fact]
    public void InventoryAndCrystalsAreUsedBoughtAndReloaded()
    {
        Game.Reset();
        Host.Frame();
        // An extra entry for item 0 with amount 5 is added; using one brings the amount to 4 on
        // both sides.
        DataStorage.Inventory.Add(new Item { ItemID = 0, Amount = 5 });
        DataStorage.usedItemFromInventoryID = 0;
        DatabaseManager.inventoryItemRequest = true;
        Game.Frames();
        Assert.True(DatabaseManager.inventoryItemRequestResponse);
        Assert.Equal((4, 4), (ServerPlayer.ItemAmount[0], DataStorage.Inventory[0].Amount));

        // Crystal type 6 is seeded with 3; using 2 leaves 1.
        DataStorage.usedItemFromInventoryID = 6;
        DataStorage.usedItemFromInventoryAmount = 2;
        DatabaseManager.inventoryCrystalRequest = true;
        Game.Frames();
        Assert.Equal((1, 1), (ServerPlayer.Crystals[6], DataStorage.crystalAmount[6]));

        DataStorage.itemSelectedOnShopID = 2;
        DataStorage.itemSelectedOnShopAmount = 3;
        // Paid in coins, so the server coins drop by 30, from 1200 to 1170.
        DataStorage.purchaseOnShopTotal = 30;
        DataStorage.coinsCurrency = true;
        DatabaseManager.itemPurchaseOnStoreRequest = true;
        Game.Frames();
        Assert.True(DatabaseManager.itemPurchaseOnStoreSuccess);
        Assert.Equal("Banana x3", DataStorage.Inventory.Select(i => i.Name + " x" + i.Amount).Last());
        // The amount of 3 and the total of 30 are reused, so crystal 9 rises by 3 and the coins
        // fall again to 1140.
        DataStorage.itemSelectedOnShopID = 9;
        DatabaseManager.crystalPurchaseOnStoreRequest = true;
        Game.Frames();
        Assert.Equal((3, 1140), (DataStorage.crystalAmount[9], ServerPlayer.Coins));

        // The reward adds 25 coins, 1140 + 25 = 1165, and 2 of crystal 9, 3 + 2 = 5.
        DataStorage.coinsWonOnDuelReward = 25;
        DataStorage.crystalWonOnDuelRewardType = 9;
        DataStorage.crystalsWonOnDuelRewardAmount = 2;
        DatabaseManager.saveDuelReward = true;
        // Counter 1 is the one that increments, with the duel counts taken from DataStorage.
        DatabaseManager.profileAmountIDToIncrement = 1;
        DataStorage.duelsPlayedAmount = 4;
        DataStorage.duelsWonAmount = 3;
        DatabaseManager.incrementUserProfileAmount = true;
        Game.Frames();
        // Set on the server only, so the reload must be what brings 12 to the client.
        ServerPlayer.Emeralds = 12;
        // Runs after the reward frames so the reloaded coins and crystals already include the
        // reward.
        DatabaseManager.reloadCoinsData = DatabaseManager.reloadEmeraldsData = DatabaseManager.reloadCrystalsData = true;
        Game.Frames();
        Assert.Equal((1165, 12, 5), (DataStorage.userCoins, DataStorage.userEmeralds, DataStorage.crystalAmount[9]));
        Assert.True(DatabaseManager.reloadCoinsDataStatus);
        Assert.Equal((4, 3), (ServerPlayer.DuelsPlayed, ServerPlayer.DuelsWon));
    }

    // Opponents at the minigame stage, one duel opponent's points, the trees saved.
    [Fact]
    public void OpponentsLoadAndTreesArePlantedSavedAndDeleted()
    {
        Game.Reset();
        Host.Frame();
        // The names of the dragons at a similar stage come back in exactly this order.
        DatabaseManager.loadAllDragonsInfo = true;
        Game.Frames();
        Assert.Equal(new[] { "Blazewing", "Emberwing", "Hydrawing", "Kestrelwing" }, DataStorage.dragonsSimilarStageNames);

        Player rival = Game.Server.Others[1];
        // The duel opponent is chosen by the id appended here.
        DataStorage.dragonsForMinigamesDatabaseID.Add(rival.Id);
        DatabaseManager.loadDragonForDuelMinigame = true;
        Game.Frames();
        Assert.True(DatabaseManager.dragonForDuelsuccessfulyLoaded);
        // Health, power and run points are copied straight from the rival player on the server.
        Assert.Equal((rival.Health, rival.PowerLevel, rival.RunLevel), (DataStorage.opponentDragonHealthPoints, DataStorage.opponentDragonPowerPoints, DataStorage.opponentDragonRunPoints));
        Assert.Equal(rival.DuelMoves, DataStorage.opponentDragonForDuelAvailableDuelMoves);

        // A tree of type 2 at place 3, and the tree at place 0 deleted, both in the same frames.
        DataStorage.treePlantedID = 2;
        DataStorage.treePlantedPlaceIndex = 3;
        DatabaseManager.createNewTree = true;
        DatabaseManager.deleteTreeID = 0;
        DatabaseManager.deleteTreeInfo = true;
        Game.Frames();
        // A deleted slot reads type 0 on the server.
        Assert.Equal((0, 2), (ServerPlayer.TreeType[0], ServerPlayer.TreeType[3]));

        DataStorage.treeSecondsAlive[3] = 125;
        DataStorage.plantTimeToProduceFruit[3] = 475;
        DataStorage.plantFruitsReady[3] = 1;
        // Slot 12 is saved too, so more than the first few slots must reach the server.
        DataStorage.treeSecondsAlive[12] = 10;
        // Only the listed slots are written; the other trees are left unchanged.
        DatabaseManager.treeIDsToSave.AddRange(new[] { 3, 12 });
        DatabaseManager.updateTreeInfo = true;
        Game.Frames();
        Assert.Equal((125, 475, 1, 10), (ServerPlayer.TreeSecondsAlive[3], ServerPlayer.TreeSecondsToFruit[3], ServerPlayer.TreeFruits[3], ServerPlayer.TreeSecondsAlive[12]));
    }

    // The public coroutines no flag starts run when started.
    [Fact]
    public void PublicCoroutinesWithoutAFlagRunWhenStarted()
    {
        Game.Reset();
        Host.Frame();
        DatabaseManager manager = Manager;
        // These coroutines have no flag, so the test starts them directly on the manager.
        manager.StartCoroutine(manager.LoadDragonHighscore());
        manager.StartCoroutine(manager.LoadUserHighscores());
        DataStorage.selectedMarketItemType = "crate";
        DataStorage.selectedMarketItemID = 14;
        DataStorage.selectedMarketItemPrice = 120;
        DataStorage.selectedMarketItemAmount = 1;
        // Uses the selected market fields, not the offerOnMarket fields of the flag-started offer.
        manager.StartCoroutine(manager.CreateMarketOfferForItem());
        Game.Frames();

        // The dragon level comes back as a string, "12".
        Assert.Equal((1, "Aurorawing", "12"), (DatabaseManager.loadHighscoreStatus, DatabaseManager.highscoreDragonName[0], DatabaseManager.highscoreDragonLevel[0]));
        Assert.Equal(12, DatabaseManager.highscoreDragonName.Count);
        // The user highscore status is read from UserInventory, not from DatabaseManager.
        Assert.Equal((1, "Guest5000001", 10), (UserInventory.loadAllUserHighscoreStatus, DatabaseManager.userHighscoreName[0], DatabaseManager.userHighscoreName.Count));
        Offer offer = Game.Server.Market.Last();
        Assert.Equal(("crate", 14, 120), (offer.Kind, offer.ItemID, offer.Price));

        // Asserted with no frame in between, so the graveyard entry must be written before the
        // coroutine first yields.
        manager.StartCoroutine(manager.CreateDragonOnGraveyard());
        Assert.Equal(new[] { "Ember" }, ServerPlayer.Graveyard);
    }

    // The failure answers of the requests with a failure branch.
    [Fact]
    public void FailureAnswersReachTheFailureBranches()
    {
        Game.Reset();
        Host.Frame();
        // No profile has id 99, so the load is answered without data.
        DataStorage.profileID = 99;
        DatabaseManager.loadProfile = true;
        // With no news on the server, the component ends with status -1 and empty content.
        Game.Server.News = null;
        DatabaseManager.getNewsFromServer = true;
        // With no timed tasks the id falls back to -1 and the flag is cleared anyway.
        ServerPlayer.TimedTasks.Clear();
        DatabaseManager.loadTimedTaskFromDatabase = true;
        Assert.True(Host.RunUntil(() => DatabaseManager.newsReady, 1f));
        Assert.True(DatabaseManager.loadProfileResponse);
        Assert.False(DatabaseManager.loadProfileStatus);
        GetNewsFromServer news = Manager.GetComponent<GetNewsFromServer>();
        Assert.Equal((-1, ""), (news.status, news.content));
        Assert.Equal(-1, DataStorage.dailyTaskTimedID);
        Assert.False(DatabaseManager.loadTimedTaskFromDatabase);

        // More than owned or affordable.
        DataStorage.offerOnMarketIsItem = false;
        // Offers 9 of crystal 6, of which 3 are held.
        DataStorage.offerOnMarketItemID = 6;
        DataStorage.offerOnMarketItemAmount = 9;
        DatabaseManager.createMarketOffer = true;
        // Offer 1 is assumed not to be the player's own, so the withdrawal is refused.
        DataStorage.ownMarketOfferID = 1;
        DatabaseManager.deleteOfferFromMarket = true;
        DataStorage.idOfMarketPurchase = 2;
        DataStorage.itemSelectedOnMarketAmount = 4;
        // 99 coins cannot pay the market purchase or the shop total of 100.
        ServerPlayer.Coins = 99;
        DatabaseManager.purchaseOnGlobalMarketRequest = true;
        DataStorage.itemSelectedOnShopID = 2;
        DataStorage.purchaseOnShopTotal = 100;
        DataStorage.coinsCurrency = true;
        DatabaseManager.itemPurchaseOnStoreRequest = true;
        DataStorage.usedItemFromInventoryID = 0;
        // Uses 4 of crystal 0, of which the server holds 2.
        DataStorage.usedItemFromInventoryAmount = 4;
        DatabaseManager.inventoryCrystalRequest = true;
        // One more emerald than the 30 held.
        DatabaseManager.purchaseWithEmeraldsSpendAmount = 31;
        DatabaseManager.purchaseWithEmeralds = true;
        Game.Frames();
        Assert.True(DatabaseManager.createMarketOfferResponse && DatabaseManager.deleteOfferFromMarketResponse && DatabaseManager.purchaseOnGlobalMarketResponse);
        Assert.False(DatabaseManager.createMarketOfferSuccess || DatabaseManager.deleteOfferFromMarketSuccess || DatabaseManager.purchaseOnGlobalMarketSuccess);
        Assert.True(DatabaseManager.itemPurchaseOnStoreResponse && !DatabaseManager.itemPurchaseOnStoreSuccess);
        Assert.True(DatabaseManager.errorUsingCrystals && !DatabaseManager.inventoryCrystalRequestResponse);
        Assert.True(DatabaseManager.purchaseWithEmeraldsResponse && !DatabaseManager.purchaseWithEmeraldsSuccess);
        // Coins, emeralds and crystals on the server are unchanged by all the refused requests.
        Assert.Equal((99, 30, 2), (ServerPlayer.Coins, ServerPlayer.Emeralds, ServerPlayer.Crystals[0]));

        // An item the server does not hold: "error on amount", and the inventory is reloaded.
        DataStorage.Inventory.Add(new Item { ItemID = 7, Amount = 1 });
        DatabaseManager.inventoryItemRequest = true;
        Game.Frames();
        Assert.False(DatabaseManager.inventoryItemRequestResponse);
        Assert.True(DatabaseManager.inventoryReloadedFromDatabase);
        // After the reload the client inventory matches the server again, item 7 gone.
        Assert.Equal(new[] { 0, 14 }, DataStorage.Inventory.Select(i => i.ItemID));

        // A profile never saved is answered, without data.
        ServerPlayer.ProfileSaves = 0;
        DataStorage.profileID = ServerPlayer.Id;
        DatabaseManager.loadProfile = true;
        Game.Frames();
        Assert.True(DatabaseManager.loadProfileResponse && !DatabaseManager.loadProfileStatus);
        // A load without data leaves Sync_Database false.
        Assert.False(DataStorage.Sync_Database);

        // The server unreachable: the empty answers end in the failure branches, the inventory kept.
        DataStorage.server = "http://127.0.0.1:1";
        DataStorage.offerOnMarketIsItem = true;
        DatabaseManager.createMarketOffer = true;
        DatabaseManager.deleteOfferFromMarket = true;
        DatabaseManager.purchaseOnGlobalMarketRequest = true;
        DatabaseManager.itemPurchaseOnStoreRequest = true;
        DatabaseManager.loadProfile = true;
        DatabaseManager.searchUsersOnDatabase = true;
        DatabaseManager.loadPendingFriendRequests = true;
        Game.Frames();
        Assert.True(DatabaseManager.createMarketOfferResponse && DatabaseManager.deleteOfferFromMarketResponse && DatabaseManager.purchaseOnGlobalMarketResponse);
        Assert.True(DatabaseManager.itemPurchaseOnStoreResponse && DatabaseManager.loadProfileResponse && DatabaseManager.searchUsersOnDatabaseResponse);
        Assert.False(DatabaseManager.createMarketOfferSuccess || DatabaseManager.deleteOfferFromMarketSuccess || DatabaseManager.purchaseOnGlobalMarketSuccess);
        Assert.False(DatabaseManager.itemPurchaseOnStoreSuccess || DatabaseManager.loadProfileStatus || DatabaseManager.searchUsersOnDatabaseStatus);
        // Unlike the other requests, the friend request load reports no response when the answer
        // is empty.
        Assert.False(DatabaseManager.loadPendingFriendRequestResponse);
        // The empty answers leave the client inventory as it was after the reload above.
        Assert.Equal(new[] { 0, 14 }, DataStorage.Inventory.Select(i => i.ItemID));
    }
}
