/*
 * Drives the Main scene's leaderboards, notifications, daily tasks, account page and friends list
 * through their public click methods, then checks both the UI texts and the player record held by
 * Game.Server. Each test begins with Game.Reset. Load then copies the server player's identity,
 * points, coins and crystals into the static DataStorage and fixes the dragon's state before the
 * scene loads, so client and server start from matching totals. Checks on server answers come
 * after Game.Frames or Host.Run. Timed behaviour is checked by running the host to just short of a
 * threshold and then just past it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Leaderboards, notifications, daily tasks, account and friends in the Main scene
/// built by example's Scenes, against the backend stand-in.
/// </summary>
public class BoardsTests
{
    // The server's player as the initial load leaves him, with a hatched dragon; the Main scene loaded.
    static MainSceneUI Load()
    {
        // Identity, points, coins and crystals come from the server's player, so later checks can
        // compare client and server totals. crystalAmount receives a new list from ToList, so
        // client changes to it never reach the server's array.
        GameServer.Player player = Game.Server.Player;
        DataStorage.username = player.Username;
        DataStorage.userProfileCode = player.ProfileCode;
        DataStorage.userProfileName = player.ProfileName;
        DataStorage.userProfilePoints = player.Points;
        DataStorage.userCoins = player.Coins;
        DataStorage.crystalAmount = player.Crystals.ToList();
        // The dragon values are set here rather than read from the server, so every test starts
        // from the same hatched dragon: stage 1, hunger 50, energy 100 and three lives.
        DataStorage.dragonStage = 1;
        DataStorage.dragonName = player.DragonName;
        DataStorage.dragonLevel = player.Level;
        DataStorage.dragonHunger = 50f;
        DataStorage.dragonEnergy = 100;
        DataStorage.dragonLives = 3;
        DataStorage.dragonGender = 1;
        DataStorage.announcementAlreadyDisplayed = true;
        // The scene is loaded last, once DataStorage holds every value set above.
        return Game.LoadMain();
    }

    [Fact]
    public void BoardsShowTheTopTenWithThePlayerHighlightedOrRankedBelow()
    {
        // DataStorage and DatabaseManager are used as static types, so state set by one test would
        // carry into the next without this reset.
        Game.Reset();
        MainSceneUI ui = Load();
        ui.EnableLeaderboardPanel();
        // After 0.3 seconds the board must already have its rows and its loading panel hidden, as
        // the checks below require.
        Host.Run(0.3f);
        Leaderboards boards = ui.leaderboardScriptGO.GetComponent<Leaderboards>();
        Assert.Equal("Level", boards.skillLevelTitle.text);
        Assert.Equal("Exp points", boards.skillPointsTitle.text);
        // The category on show has its button disabled, while the other categories stay clickable;
        // the same holds for category 9 at the end.
        Assert.False(boards.categoriesButtons[0].interactable);
        Assert.True(boards.categoriesButtons[1].interactable);
        Assert.False(boards.loadingPanel.activeSelf);
        Assert.Equal("Aurorawing", boards.dragonLevelDragonName[0].text);
        Assert.Equal("Guest5000001", boards.dragonLevelUsername[0].text);
        Assert.Equal("12", boards.dragonLevelSkillLevel[0].text);
        Assert.Equal("31216", boards.dragonLevelSkillPoints[0].text);
        // Twelfth: the own row below the ten with the server's rank.
        Assert.True(boards.dragonLevelSelfplayerGO.activeSelf);
        Assert.Equal("12", boards.dragonLevelSelfplayerPlace.text);
        Assert.Equal("Ember", boards.dragonLevelSelfplayerdragonName.text);
        Assert.Equal("2", boards.dragonLevelSelfplayerSkillLevel.text);

        // First on the run board: the own row highlighted, none below.
        Game.Server.Player.RunLevel = 40;
        boards.ClickChangeLeaderboardCategory(1);
        Host.Run(0.3f);
        Assert.Equal("Run points", boards.skillPointsTitle.text);
        // The player's own row is marked with a color tag on its name and level. The separate
        // own-player row below the list hides because the player is already in the ten.
        Assert.Equal("<color=#FFCC00FF>Ember</color>", boards.dragonLevelDragonName[0].text);
        Assert.Equal("<color=#FFCC00FF>40</color>", boards.dragonLevelSkillLevel[0].text);
        Assert.Equal("Aurorawing", boards.dragonLevelDragonName[1].text);
        Assert.False(boards.dragonLevelSelfplayerGO.activeSelf);

        // Category 5 swaps the dragon board for the user-profile board, which shows the
        // minigames-played counts.
        boards.ChangeUserProfileLeaderboardCategory(5);
        Host.Run(0.3f);
        Assert.True(boards.userLeaderBoardPanel.activeSelf && !boards.dragonLeaderboardPanel.activeSelf);
        Assert.Equal("Minigames Played", boards.userLeaderboardTitle.text);
        Assert.Equal("Guest5000001", boards.userUsername[0].text);
        Assert.Equal("40", boards.userLeaderboardAmountPoints[0].text);
        Assert.True(boards.userSelfplayerGO.activeSelf);
        Assert.Equal("12", boards.userSelfplayerPlace.text);
        // The player has played no minigames and is again twelfth, so he appears in the own row
        // under the ten.
        Assert.Equal("0", boards.userSelfplayerAmountPoints.text);

        // Setting 9000 coins used on both the server and the client puts the player first on
        // category 9. Row 0 then holds his highlighted username and amount, and the own row hides.
        Game.Server.Player.CoinsUsed = DataStorage.coinsUsedAmount = 9000;
        boards.ChangeUserProfileLeaderboardCategory(9);
        Host.Run(0.3f);
        Assert.Equal("Coins Used", boards.userLeaderboardTitle.text);
        Assert.Equal("<color=#FFCC00FF>Guest4821937</color>", boards.userUsername[0].text);
        Assert.Equal("<color=#FFCC00FF>9000</color>", boards.userLeaderboardAmountPoints[0].text);
        Assert.False(boards.userSelfplayerGO.activeSelf);
        Assert.False(boards.categoriesButtons[9].interactable);
    }

    [Fact]
    public void NotificationsShowIconsListPrizesCollectClaimAllAndOpenTheMarket()
    {
        Game.Reset();
        MainSceneUI ui = Load();
        Notifications notifications = ui.notificationsScript;
        // When the scene loads, prizes and unclaimed market sales turn on the main, notifications,
        // minigame and market icons. No daily task is claimable yet, so the daily icon is off; the
        // last part of this test turns it on by completing task 0.
        Assert.True(notifications.mainNotificationIcon.activeSelf && notifications.notificationsIcon.activeSelf);
        Assert.True(notifications.minigameNotificationIcon.activeSelf && notifications.marketNotificationIcon.activeSelf);
        Assert.False(notifications.dailyNotificationIcon.activeSelf);

        ui.ClickNotificationsPanel();
        // At 0.9 seconds the loading panel is still up, and 0.2 seconds later it is gone. The
        // prize list therefore appears after a delay between 0.9 and 1.1 seconds.
        Host.Run(0.9f);
        Assert.True(notifications.loadingNotificationsPanel.activeSelf);
        Host.Run(0.2f);
        Assert.False(notifications.loadingNotificationsPanel.activeSelf);
        Assert.Equal("Your dragon loves to play and he kept competing while you were away, these are your prizes", notifications.minigameNotificationTitle.text);
        Assert.True(notifications.claimAllMinigamePrizesButton.activeSelf);
        // Two prizes fill rows 0 and 1, and row 2 stays hidden.
        Assert.True(notifications.minigameNotificationItemGO[1].activeSelf && !notifications.minigameNotificationItemGO[2].activeSelf);
        Assert.Equal("Your dragon won a flying race", notifications.minigameNotificationDescription[0].text);
        Assert.Equal("x50", notifications.minigameNotificationCoinAmountTxt[0].text);
        Assert.Equal("x2", notifications.minigameNotificationCrystalAmountTxt[0].text);
        // Each row's crystal icon follows its prize's crystal kind: the first row shows run, the
        // second fly.
        Assert.Equal("Run Crystal", notifications.minigameNotificationCrystalIcon[0].sprite.name);
        Assert.Equal("Fly Crystal", notifications.minigameNotificationCrystalIcon[1].sprite.name);

        // Nothing is granted while the server is unreachable.
        string server = DataStorage.server;
        // The collect request goes to an address where no server answers, and the coins stay at
        // 1200. The saved address is put back before the real collect.
        DataStorage.server = "http://127.0.0.1:1";
        notifications.ClickCollectMinigameNotification(0);
        Game.Frames();
        Assert.Equal(1200, DataStorage.userCoins);
        DataStorage.server = server;

        // Collect the first prize: 50 coins and 2 run crystals.
        int runCrystals = DataStorage.crystalAmount[6];
        notifications.ClickCollectMinigameNotification(0);
        Game.Frames();
        Assert.Equal(1250, DataStorage.userCoins);
        Assert.Equal(runCrystals + 2, DataStorage.crystalAmount[6]);
        // Once the first prize is collected, only the notification with id 2 remains on the
        // server.
        Assert.Equal(2, Game.Server.Player.Notifications.Single().Id);

        // Claim the rest, then the list reloads empty.
        notifications.ClickOnClaimAllMinigamePrizes();
        Game.Frames();
        Assert.True(notifications.receivedMultipleItemFromNotificationPanel.activeSelf);
        // Claim-all grants the remaining prize of 30 coins and 1 fly crystal, taking the server's
        // coins from 1250 to 1280 and emptying its notification list. Only the crystal image at
        // index 1 shows, for the one kind received.
        Assert.Equal("You received 30 coins, 1 fly crystals", notifications.receivedMultipleItemFromNotificationDescription.text);
        Assert.True(notifications.receivedMultipleItemFromNotificationCrystalImage[1].activeSelf);
        Assert.False(notifications.receivedMultipleItemFromNotificationCrystalImage[0].activeSelf);
        Assert.Empty(Game.Server.Player.Notifications);
        Assert.Equal(1280, Game.Server.Player.Coins);
        // After 1.1 more seconds the list reloads with no prizes. The minigame icon goes off,
        // while the market icon, and with it the notifications icon, stays on.
        Host.Run(1.1f);
        Assert.Equal("Your dragon  was resting while you were away. He doesnt compete on any minigame.", notifications.minigameNotificationTitle.text);
        Assert.False(notifications.claimAllMinigamePrizesButton.activeSelf || notifications.minigameNotificationItemGO[0].activeSelf);
        Assert.False(notifications.minigameNotificationIcon.activeSelf);
        Assert.True(notifications.marketNotificationIcon.activeSelf && notifications.notificationsIcon.activeSelf);
        notifications.ClickCloseMultipleItemsReceivedPanel();
        Assert.False(notifications.receivedMultipleItemFromNotificationPanel.activeSelf);

        // Offline events, then the market category opens the store on the market's sales.
        DataStorage.offlineNotificationDescription.AddRange(new[] { "30 Minutes has passed since your last login", "Your dragon lose 5 Hunger Points" });
        // Category 2 lists the offline events held in DataStorage. Two events fill two rows, and
        // opening the category turns the offline indicator off.
        notifications.ChangeNotificationsCategory(2);
        Assert.True(notifications.offlineNotificationsPanel.activeSelf && !notifications.minigamesNotificationsPanel.activeSelf);
        Assert.Equal("Your dragon lose 5 Hunger Points", notifications.offlineNotificationDescription[1].text);
        Assert.True(notifications.offlineNotificationItemGO[1].activeSelf && !notifications.offlineNotificationItemGO[2].activeSelf);
        Assert.False(notifications.offlineNotificationsIndicator.activeSelf);
        // More events than rows: the twenty rows show the first twenty.
        DataStorage.offlineNotificationDescription.AddRange(Enumerable.Repeat("Your dragon restores 6 Energy Points", 20));
        notifications.ChangeNotificationsCategory(2);
        // The 22 events now held fill every row up to index 19, the last.
        Assert.True(notifications.offlineNotificationItemGO[19].activeSelf);

        StoresPanel store = notifications.storesPanelScript;
        // Category 1 opens no list of its own. It closes the notifications panel and opens the
        // store on its market panel, at store category 5.
        notifications.ChangeNotificationsCategory(1);
        Assert.False(notifications.notificationsPanel.activeSelf);
        Assert.True(store.storePanelStatus && store.storeParentPanel.activeSelf);
        Assert.True(store.marketPanel.activeSelf && !store.storePanel.activeSelf);
        Assert.True(store.storeCategoryPanels[5].activeSelf && !store.storeCategoryPanels[0].activeSelf);

        // The sales claimed, one claimable daily task alone keeps the main and daily icons on.
        DatabaseManager.claimAllMarketSales = true;
        Game.Frames();
        DatabaseManager.loadMarketNotificationsIds = true;
        Game.Frames();
        // Task 0 at progress 3 is claimable, shown as 3 / 3 in the daily-tasks test. Opening the
        // profile recounts the icons: with no prizes or sales left the notifications icon goes
        // off, while the claimable task keeps the main and daily icons on.
        DataStorage.dailyTasksProgress[0] = 3;
        ui.ClickUserProfilePanel();
        Host.Frame();
        Assert.False(notifications.notificationsIcon.activeSelf);
        Assert.True(notifications.mainNotificationIcon.activeSelf && notifications.dailyNotificationIcon.activeSelf);
    }

    [Fact]
    public void DailyTasksShowTheirStateAndEachRewardKindIsCollected()
    {
        Game.Reset();
        // Before loading, tasks 0 and 4 reach progress 3, task 7 gets status 1 and task 1 gets -1.
        // All four crystalKindUsed flags are set and the daily food crate is made due.
        DataStorage.dailyTasksProgress[0] = 3;
        DataStorage.dailyTasksProgress[4] = 3;
        DataStorage.dailyTasksStatus[7] = 1;
        DataStorage.dailyTasksStatus[1] = -1;
        for (int kind = 0; kind < 4; kind++)
        {
            DataStorage.crystalKindUsed[kind] = true;
        }
        DataStorage.getDailyFoodCrate = true;
        MainSceneUI ui = Load();
        UserProfile profile = ui.userProfileScript;
        Assert.True(ui.notificationsScript.dailyNotificationIcon.activeSelf);

        ui.ClickUserProfilePanel();
        // Task 0 is complete and can be collected, and task 2 shows no collect button. Task 1,
        // preset to -1, reads Complete with a button that cannot be pressed.
        Assert.Equal("3 / 3", profile.dailyTasksProgressDisplay[0].text);
        Assert.True(profile.dailyTasksCollectButton[0].gameObject.activeSelf && profile.dailyTasksCollectButton[0].interactable);
        Assert.False(profile.dailyTasksCollectButton[2].gameObject.activeSelf);
        Assert.Equal("Complete", profile.dailyTasksCollectInfoButton[1].text);
        Assert.False(profile.dailyTasksCollectButton[1].interactable);
        // Task 13 shows 4 / 4 although this test sets no progress for it, which matches the four
        // crystalKindUsed flags set above.
        Assert.Equal("4 / 4", profile.dailyTasksProgressDisplay[13].text);
        Assert.True(profile.dailyTasksCollectButton[13].gameObject.activeSelf);
        Assert.Equal("Collect it to get a Crate with a random item inside.", profile.dailyCrateDescription.text);
        Assert.True(profile.collectDailyCrateButton.gameObject.activeSelf);

        // The crate of task 7 leaves the daily crate to collect.
        profile.ClickCollectDailyReward(8);
        Game.Frames();
        // ClickCollectDailyReward takes the task number plus one, so 8 collects task 7. The
        // server's coin table gives task 7 nothing, and its crate is item 14, now one in the
        // inventory. The server marks the task -1.
        Assert.Equal(1, DataStorage.Inventory.Single(item => item.ItemID == 14).Amount);
        Assert.Equal(-1, Game.Server.Player.TaskStatus[7]);
        Assert.True(profile.collectDailyCrateButton.gameObject.activeSelf && Game.Server.Player.DailyCrate);

        // The daily crate.
        profile.ClickCollectDailyReward(0);
        Game.Frames();
        // Index 0 is the daily crate. A second item 14 is added on both client and server, the
        // server clears DailyCrate and sets the next crate a day ahead, and the description
        // switches to the waiting text.
        Assert.Equal(2, DataStorage.Inventory.Single(item => item.ItemID == 14).Amount);
        Assert.Equal(2, Game.Server.Player.ItemAmount[System.Array.IndexOf(Game.Server.Player.ItemID, 14)]);
        Assert.StartsWith("You received <color=#ffff00ff>1</color> ", ui.receivedItemDescription.text);
        Assert.False(profile.collectDailyCrateButton.gameObject.activeSelf);
        Assert.StartsWith("Gives you a Crate with a random item inside. (wait until : ", profile.dailyCrateDescription.text);
        Assert.False(Game.Server.Player.DailyCrate);

        // Coins (task 0) and crystals (task 4).
        profile.ClickCollectDailyReward(1);
        Game.Frames();
        // Task 0 is worth 20 coins in the server's table, so the client goes from 1200 to 1220 and
        // the server sets task 0 to -1.
        Assert.Equal(1220, DataStorage.userCoins);
        Assert.Equal("You collected <color=#ffff00ff>20</color> gold coins from your daily task.", ui.receivedItemDescription.text);
        Assert.Equal("CoinIcon", ui.receivedItemImage.sprite.name);
        Assert.Equal("Collected", profile.dailyTasksCollectInfoButton[0].text);
        Assert.False(profile.dailyTasksCollectButton[0].interactable);
        Assert.Equal(-1, Game.Server.Player.TaskStatus[0]);

        int runCrystals = DataStorage.crystalAmount[6];
        profile.ClickCollectDailyReward(5);
        Game.Frames();
        // Task 4 pays 40 coins and three crystals in slot taskCrystalSlots[4 - 4] = 6 on the
        // server. The client moves from 1220 + 40 = 1260 and its slot-6 crystals rise by the same
        // 3.
        Assert.Equal(1260, DataStorage.userCoins);
        Assert.Equal(runCrystals + 3, DataStorage.crystalAmount[6]);
        Assert.Equal("You collected <color=#ffff00ff> 3 Run Crystals and 40 gold coins</color> from your daily task.", ui.receivedItemDescription.text);
        Assert.Equal("Run Crystal", ui.receivedItemImage.sprite.name);

        // The server granted the same rewards, so a reload keeps the coins and crystals.
        int[] crystals = DataStorage.crystalAmount.ToArray();
        // The reload overwrites the client's coins and crystals with the server's. Unchanged
        // values therefore show that both sides granted the same rewards.
        DatabaseManager.reloadCoinsData = true;
        DatabaseManager.reloadCrystalsData = true;
        Game.Frames();
        Assert.Equal(1260, DataStorage.userCoins);
        Assert.Equal(crystals, DataStorage.crystalAmount);

        // The icons toggle and hide themselves after five seconds.
        profile.ChangeUserProfileIconsStatus();
        Assert.True(profile.userProfileIconsPanel.activeSelf && profile.userProfileIconsAnimator.GetBool("DisplayUserProfileIcons"));
        // Running 4.9 seconds leaves the icons shown, and 0.2 seconds more crosses the five-second
        // mark.
        Host.Run(4.9f);
        Assert.True(profile.userProfileIconsAnimator.GetBool("DisplayUserProfileIcons"));
        Host.Run(0.2f);
        Assert.False(profile.userProfileIconsAnimator.GetBool("DisplayUserProfileIcons"));

        // A short task list is loaded again from the server before the panel shows it.
        DataStorage.dailyTasksStatus.RemoveAt(14);
        ui.ClickUserProfilePanel();
        Game.Frames();
        // The list is back to 15 entries, one per task as the server's daily-task load sends them.
        // Task 0, collected on the server, reads Complete after this reload.
        Assert.Equal(15, DataStorage.dailyTasksStatus.Count);
        Assert.Equal("Complete", profile.dailyTasksCollectInfoButton[0].text);
    }

    [Fact]
    public void AccountShowsItsFieldsAndProfileNameChangesFollowTheirRules()
    {
        Game.Reset();
        // The email, creation date and duels won are set only on the client before loading, and
        // the account panel shows them from DataStorage.
        DataStorage.userEmail = "player@example.com";
        DataStorage.accountDateCreated = "2024-03-01";
        DataStorage.duelsWonAmount = 4;
        Load();
        AccountProfile account = GameObject.Find("ScriptManager").GetComponent<AccountProfile>();
        account.DisplayAccountPanel();
        Assert.True(account.accountProfilePanel.activeSelf && account.accountPanel.activeSelf && !account.friendsPanel.activeSelf);
        Assert.Equal("Username: Guest4821937", account.accountProfileUsername.text);
        Assert.Equal("code: 4821937", account.accountID.text);
        Assert.Equal("Date created: 2024-03-01", account.accountDateCreated.text);
        Assert.Equal("Email: player@example.com", account.accountEmail.text);
        // The profile name starts as the player's code, the same digits shown after "code:".
        Assert.Equal("4821937", account.accountProfileName.text);
        Assert.Equal("Points: 150", account.accountPoints.text);
        Assert.Equal("Duels won: 4", account.accountDuelsWon.text);

        // The first change is free.
        account.ClickOnChangeProfileName();
        Assert.Equal("You can change your profile name whenever you want, but it has a cost of 750 coins, for being this the first time it is free.", account.changeNameCostDescription.text);
        account.ConfirmCostOfChangeName();
        Assert.Equal("4821937", account.accountProfileNameInputfield.text);
        Assert.True(account.editAccountProfileNamePanel.activeSelf);
        // Saving the prefilled current name closes the edit panel and returns to the name display.
        account.ClickOnSaveProfileName();
        Assert.True(account.setAccountProfileNamePanel.activeSelf && !account.editAccountProfileNamePanel.activeSelf);

        // Both names are refused before any Game.Frames call, each with its own error. The first
        // fails the word check and the second is shorter than four characters.
        account.ConfirmCostOfChangeName();
        (string name, string error)[] refused =
        {
            ("Screwy", "The username you entered is not suitable, please enter a valid name."),
            ("Sky", "The username must have at least 4 characters."),
        };
        foreach ((string name, string error) in refused)
        {
            account.accountProfileNameInputfield.text = name;
            account.ClickOnSaveProfileName();
            Assert.Equal(error, account.accountProfileNameErrorDisplay.text);
        }
        account.accountProfileNameInputfield.text = "Aurora";
        account.ClickOnSaveProfileName();
        Game.Frames();
        // A name another player already holds is refused by the server: the response is -1 and the
        // error appears in the cost text.
        Assert.Equal("The selected profile name is not available, please try with another name", account.changeNameCostDescription.text);
        Assert.Equal(-1, DatabaseManager.validateAvailableUsernameResponse);

        account.accountProfileNameInputfield.text = "Skyfire";
        account.ClickOnSaveProfileName();
        Game.Frames();
        // Names are stored in lower case on both sides. This first change costs nothing, so the
        // server still holds 1200 coins.
        Assert.Equal("skyfire", DataStorage.userProfileName);
        Assert.Equal("skyfire", account.accountProfileName.text);
        Assert.True(account.setAccountProfileNamePanel.activeSelf && !account.editAccountProfileNamePanel.activeSelf);
        Assert.Equal("skyfire", Game.Server.Player.ProfileName);
        Assert.Equal(1200, Game.Server.Player.Coins);

        // Later changes cost 750 coins.
        account.ClickOnChangeProfileName();
        Assert.Equal("You can change your profile name whenever you want, but it has a cost of 750 coins.", account.changeNameCostDescription.text);
        Assert.True(account.changeNameCostButton.interactable);
        account.ConfirmCostOfChangeName();
        account.accountProfileNameInputfield.text = "Stormcrest";
        account.ClickOnSaveProfileName();
        Game.Frames();
        Assert.Equal("stormcrest", Game.Server.Player.ProfileName);
        // The second change costs 750, leaving 1200 - 750 = 450 on both the server and the client.
        Assert.Equal(450, Game.Server.Player.Coins);
        Assert.Equal(450, DataStorage.userCoins);

        account.ClickOnChangeProfileName();
        // With 450 coins, under the cost of 750, the confirm button is disabled.
        Assert.Equal("You can change your profile name whenever you want, but it has a cost. You don't have enough coins. (750)", account.changeNameCostDescription.text);
        Assert.False(account.changeNameCostButton.interactable);

        // The server refuses when its coins fall short.
        DataStorage.userCoins = 800;
        account.ClickOnChangeProfileName();
        account.ConfirmCostOfChangeName();
        account.accountProfileNameInputfield.text = "Nightglow";
        account.ClickOnSaveProfileName();
        Game.Frames();
        Assert.Equal("An error occurred, please try again", account.changeNameCostDescription.text);
        Assert.Equal("stormcrest", DataStorage.userProfileName);
    }

    [Fact]
    public void FriendsAreSearchedInvitedCancelledAcceptedAndDeclined()
    {
        Game.Reset();
        Load();
        AccountProfile account = GameObject.Find("ScriptManager").GetComponent<AccountProfile>();
        // The player and two of the server's other players are taken by index. Others[0] has the
        // pending request accepted below, and Others[1] is the one searched for and invited.
        GameServer.Player player = Game.Server.Player, aurora = Game.Server.Others[0], blaze = Game.Server.Others[1];
        account.DisplayFriendsPanel();
        Assert.True(account.friendsPanel.activeSelf && account.friendsListPanel.activeSelf);
        // With no friends, the empty-list panel shows in place of the list content.
        Assert.True(account.notFriendsPanel.activeSelf && !account.friendsListContentPanel.activeSelf);

        account.DisplaySearchFriensPanel();
        (string text, string error)[] searches =
        {
            ("Bla", "Search values are too short, please search with at least 4 characters"),
            ("Zephyr", "There are no players found with that profile name or code."),
        };
        // A three-letter query is refused for length, and a name no player has finds nothing. In
        // both cases the results panel stays hidden.
        foreach ((string text, string error) in searches)
        {
            account.searchUserInputfield.text = text;
            account.ClickOnSearchUsers();
            Game.Frames();
            Assert.Equal(error, account.erronOnSearchFriends.text);
            Assert.False(account.userSearchPanel.activeSelf);
        }
        account.searchUserInputfield.text = "Blaze";
        account.ClickOnSearchUsers();
        Game.Frames();
        // The search matches one player, filling row 0 only. The Add button shows because no
        // request to that player exists yet.
        Assert.True(account.userSearchPanel.activeSelf && account.searchUserGo[0].activeSelf && !account.searchUserGo[1].activeSelf);
        Assert.Equal("code: 5000002", account.searchUserCode[0].text);
        Assert.Equal("Blaze", account.searchUserProfileName[0].text);
        Assert.Equal("points: 830", account.searchUserPoints[0].text);
        Assert.True(account.addFriendButton[0].activeSelf && !account.cancelFriendRequestButton[0].activeSelf);

        // Invite: sent, then already invited; cancel.
        string[] answers = { "Your friend request has been sent.", "This player is already invited." };
        // Confirming twice gives two answers: the first request is sent, and the second finds it
        // already sent. After each, the row offers Cancel in place of Add.
        foreach (string answer in answers)
        {
            account.ClickOnAddFriend(0);
            Assert.Equal("Are you sure you want to send a friend request to Blaze?", account.addingFriendDescription.text);
            account.ConfirmAddFriend();
            Game.Frames();
            Assert.True(account.friendRequestSentPanel.activeSelf);
            Assert.Equal(answer, account.friendRequestDescription.text);
            Assert.True(!account.addFriendButton[0].activeSelf && account.cancelFriendRequestButton[0].activeSelf);
        }
        // The server stores the invitation as the player's id in the invited player's pending
        // list. Cancelling empties it there and in the player's sent list.
        Assert.Contains(player.Id, blaze.PendingRequests);
        account.ClickOnCancelFriendRequest(0);
        Game.Frames();
        Assert.True(account.addFriendButton[0].activeSelf && !account.cancelFriendRequestButton[0].activeSelf);
        Assert.Empty(player.SentRequests);
        Assert.Empty(blaze.PendingRequests);

        // A request already sent shows Cancel on a new search.
        player.SentRequests.Add(blaze.Id);
        // The request exists only on the server, so the Cancel button on the new search shows the
        // button state is read from the server.
        account.DisplayFriendsPanel();
        Game.Frames();
        account.DisplaySearchFriensPanel();
        account.searchUserInputfield.text = "Blaze";
        account.ClickOnSearchUsers();
        Game.Frames();
        Assert.True(!account.addFriendButton[0].activeSelf && account.cancelFriendRequestButton[0].activeSelf);

        // Ten friends are the limit.
        DataStorage.friendID.AddRange(Enumerable.Repeat("9", 10));
        // Ten friend ids on the client reach the limit, so adding opens the limit panel and no
        // confirmation. The ids are cleared right after, so later steps start with no friends.
        account.ClickOnAddFriend(0);
        Assert.True(account.limitReachedOfFriendsPanel.activeSelf && !account.confirmAddingFriendPanel.activeSelf);
        DataStorage.friendID.Clear();

        // Aurora's request is pending: accept it; a second one from Cinder is declined.
        account.DisplayPendingFriendRequestPanel();
        Game.Frames();
        Assert.True(account.pendingFriendRequestPanel.activeSelf && account.pendingFriendsRequestsContentPanel.activeSelf);
        // The first other player's request was not added by this test and fills row 0, while row 1
        // stays empty.
        Assert.Equal("Aurora", account.pendingFriendRequestUserProfileName[0].text);
        Assert.Equal("code: 5000001", account.pendingFriendRequestUserCode[0].text);
        Assert.Equal("point: 900", account.pendingFriendRequestUserPoints[0].text);
        Assert.False(account.pendingFriendRequestUserGo[1].activeSelf);
        account.ClickOnConfirmFriendRequest(0);
        Game.Frames();
        // Accepting puts that player in the server's friends list, and the friends panel then
        // shows the list in place of the empty panel.
        Assert.Equal("A new friend has been added.", account.friendAddedResponseDescription.text);
        Assert.Contains(aurora.Id, player.Friends);
        account.DisplayFriendsPanel();
        Assert.True(account.friendsListContentPanel.activeSelf && !account.notFriendsPanel.activeSelf);
        Assert.Equal("Aurora", account.friendsListProfileName[0].text);
        Assert.Equal("code: 5000001", account.friendsListCode[0].text);
        Assert.Equal("points: 900", account.friendsListPoints[0].text);

        // Cinder's, Drako's and Frost's are pending: Cinder's declined, the row below still
        // accepts Drako; Frost withdraws his before his row is accepted.
        GameServer.Player[] senders = { Game.Server.Others[2], Game.Server.Others[3], Game.Server.Others[5] };
        // Each of the three requests is recorded on both sides: in the player's pending list and
        // in the sender's sent list.
        foreach (GameServer.Player sender in senders)
        {
            player.PendingRequests.Add(sender.Id);
            sender.SentRequests.Add(player.Id);
        }
        account.DisplayPendingFriendRequestPanel();
        Game.Frames();
        Assert.Equal("Cinder", account.pendingFriendRequestUserProfileName[0].text);
        account.ClickOnDeleteFriendRequest(0);
        Game.Frames();
        // Declining row 0 clears the request from that sender's sent list. Confirming row 1
        // afterwards still reaches the second sender, so the rows keep their positions after a
        // decline.
        Assert.Empty(senders[0].SentRequests);
        account.ClickOnConfirmFriendRequest(1);
        Game.Frames();
        Assert.Contains(senders[1].Id, player.Friends);
        // The third request is withdrawn on the server only. Row 2 still shows it, and confirming
        // it fails with the error text.
        player.PendingRequests.Remove(senders[2].Id);
        senders[2].SentRequests.Clear();
        account.ClickOnConfirmFriendRequest(2);
        Game.Frames();
        Assert.Equal("An error occurred, please try again.", account.friendAddedResponseDescription.text);
        // The client's friend ids hold just the two accepted players, as strings, in the order
        // they were accepted.
        Assert.Equal(new[] { aurora.Id.ToString(), senders[1].Id.ToString() }, DataStorage.friendID);
    }
}
