/*
 * Runs the login flow's scenes through the test Host and checks the static DataStorage and
 * DatabaseManager fields and the Game.Server player record. Each test starts from Game.Reset,
 * loads a scene, then advances frames or polls with Host.RunUntil under a time limit, because most
 * results arrive only after a server answer. Several tests raise DatabaseManager request flags by
 * hand instead of clicking, then poll the matching status field. Find looks up an active object by
 * name and returns one of its components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// GameObject.Find returns only active objects, so a missing or inactive name ends in a
    /// NullReferenceException here.
    /// </summary>
    static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // The server's version against the build's; the loading sprite cycles until they match.
    [Fact]
    public void VersionCheckLoadsTheSplashScreenOrShowsTheUpgradePanel()
    {
        Game.Reset();
        Host.LoadScene("Login");
        // With the build's own version the check passes, and the SplashScreen object must appear
        // within 2 s of engine time.
        Assert.True(Host.RunUntil(() => GameObject.Find("SplashScreen") != null, 2f));
        Assert.Equal("1.0", DataStorage.actualGameVersion);
        // After the scene change the Loader is gone while DatabaseManager survives it.
        Assert.Null(GameObject.Find("Loader"));
        Assert.NotNull(GameObject.Find("DatabaseManager"));

        // The mismatch case runs once for desktop and once for mobile, with a reset between them
        // so nothing from the first pass carries into the second.
        foreach (bool mobile in new[] { false, true })
        {
            Game.Reset();
            DataStorage.mobileVersion = mobile;
            Host.LoadScene("Login");
            Loader loader = Find<Loader>("Loader");
            // actualVersion is lowered below the server's 1.0 right after loading, before any
            // frame runs, which forces the mismatch path.
            loader.actualVersion = "0.9";
            HashSet<string> sprites = new HashSet<string>();
            // 600 frames let the loading sprite pass through its whole cycle; the set keeps each
            // sprite name once.
            for (int i = 0; i < 600; i++)
            {
                Host.Frame();
                sprites.Add(loader.dragonImageLoading.sprite.name);
            }
            Assert.True(loader.upgradePanel.activeSelf);
            Assert.Equal("New version available (1.0)", loader.newVersion.text);
            // Exactly one platform panel shows: windowsPanel on desktop, androidPanel on mobile.
            Assert.Equal(!mobile, loader.windowsPanel.activeSelf);
            Assert.Equal(mobile, loader.androidPanel.activeSelf);
            // Enumerable.Range(34, 37) yields 34 to 70, so the sorted names must be exactly
            // bscap0034 to bscap0070, 37 in all, with no other sprite seen.
            Assert.Equal(Enumerable.Range(34, 37).Select(n => "bscap00" + n), sprites.OrderBy(s => s));
            // On a mismatch no scene change happens and the Loader stays.
            Assert.NotNull(GameObject.Find("Loader"));
        }
    }

    // Without a connection the check waits behind the panel until a retry finds the server.
    [Fact]
    public void NoConnectionPanelWaitsUntilARetryReachesTheServer()
    {
        Game.Reset();
        // The status is forced false before the scene loads, so the Loader shows the no-internet
        // panel instead of checking the version.
        DataStorage.internetConnectionStatus = false;
        Host.LoadScene("Login");
        Loader loader = Find<Loader>("Loader");
        Host.Run(1f);
        Assert.True(loader.noInternetPanel.activeSelf);

        // The real address is kept for restoring; an unreachable local port makes the next retry
        // fail and leaves both the status and the panel unchanged.
        string server = DataStorage.server;
        DataStorage.server = "http://127.0.0.1:1";
        loader.RetryConnectionToInternet();
        Host.Run(1f);
        Assert.False(DataStorage.internetConnectionStatus);
        Assert.True(loader.noInternetPanel.activeSelf);

        // Once the address is restored, a retry succeeds, the status turns true and the check
        // continues to the splash screen.
        DataStorage.server = server;
        loader.RetryConnectionToInternet();
        Assert.True(Host.RunUntil(() => GameObject.Find("SplashScreen") != null, 2f));
        Assert.True(DataStorage.internetConnectionStatus);
    }

    // The upgrade buttons open the server's download link and the store page.
    [Fact]
    public void UpgradeLinksOpenTheDownloadLinkAndTheStore()
    {
        Game.Reset();
        Host.LoadScene("Login");
        Loader loader = Find<Loader>("Loader");
        loader.actualVersion = "0.9";
        // The second of engine time lets the version answer arrive; the download link asserted
        // next is filled from it.
        Host.Run(1f);
        Assert.False(string.IsNullOrEmpty(DataStorage.windowsDownloadLink));

        loader.ClickOnUpgradeLink();
        loader.ClickOnAndroidUpgradeLink();
        // Host.Log records each OpenURL call as a line, so the two clicks leave exactly two
        // entries in click order.
        string[] opened = Host.Log.Where(l => l.StartsWith("OpenURL")).ToArray();
        Assert.Equal(2, opened.Length);
        Assert.Equal("OpenURL: " + DataStorage.windowsDownloadLink, opened[0]);
        // The store link is checked only up to its app id parameter.
        Assert.StartsWith("OpenURL: https://play.google.com/store/apps/details?id=", opened[1]);
    }

    // The login labels in the DataStorage colours; only error 0 has a message.
    [Fact]
    public void LoginLabelsTakeTheColoursAndTheEmptyUsernameError()
    {
        Game.Reset();
        Host.LoadScene("SplashScreen");
        // One frame lets the labels fill their texts before they are read.
        Host.Frame();
        Splashscreen_Trans labels = Find<Splashscreen_Trans>("SplashScreen");
        Assert.StartsWith("<color=#FFD800FF>", labels.gameTitle.text);
        Assert.Equal("<color=#FFFFFFFF>Username</color>", labels.loginUsernamePlaceholder.text);
        Assert.Equal("<color=#F95C5CFF>Forgot your password?</color>", labels.forgotPasswordTitle.text);
        Assert.Equal("<color=#F95C5CFF>Don't have an account?</color>", labels.dontHaveAccountTitle.text);
        Assert.Equal(string.Empty, labels.loginErrorDisplay.text);

        // Codes other than 0 leave the display empty; 1 stands for them here.
        labels.SetErrorOnLogin(1);
        Assert.Equal(string.Empty, labels.loginErrorDisplay.text);
        labels.SetErrorOnLogin(0);
        Assert.Equal("<color=#F95C5CFF>username input cannot be empty</color>", labels.loginErrorDisplay.text);
    }

    // An empty username is refused; a wrong password fails the hash check, the right one the
    // reply check, an unknown username the server's answer, all with the error text; a passed
    // check would start the session.
    [Fact]
    public void LoginNeedsAUsernameAndEndsInTheErrorAnswer()
    {
        Game.Reset();
        Host.LoadScene("SplashScreen");
        Host.Frame();
        SplashScreen splash = Find<SplashScreen>("SplashScreen");
        Splashscreen_Trans labels = splash.splashscreenTranslationScript;
        // With an empty username the click is refused locally and no login request flag is raised.
        splash.ClickOnLogin();
        Assert.False(DatabaseManager.loginAccount);
        Assert.Equal("<color=#F95C5CFF>username input cannot be empty</color>", labels.loginErrorDisplay.text);

        (string username, string password)[] logins =
        {
            (Game.Server.Player.Username, "wrong"), (Game.Server.Player.Username, GameServer.Server.SeedPassword), ("Guest1234567", GameServer.Server.SeedPassword),
        };
        foreach ((string username, string password) in logins)
        {
            // The display is cleared before each attempt, so RunUntil waits for this attempt's
            // answer instead of the previous text.
            labels.loginErrorDisplay.text = string.Empty;
            splash.usernameInput.text = username;
            splash.passwordInput.text = password;
            splash.ClickOnLogin();
            Assert.True(Host.RunUntil(() => labels.loginErrorDisplay.text != string.Empty, 2f));
            Assert.Equal("Username or password is incorrect, please try again", labels.loginErrorDisplay.text);
        }
        // None of the three failures raised createRandomKey.
        Assert.False(DatabaseManager.createRandomKey);

        // The server unreachable: the empty answer ends in the same error text.
        string server = DataStorage.server;
        // The unreachable port gives an empty answer, which gets the same error text as a wrong
        // login.
        DataStorage.server = "http://127.0.0.1:1";
        labels.loginErrorDisplay.text = string.Empty;
        splash.ClickOnLogin();
        Assert.True(Host.RunUntil(() => labels.loginErrorDisplay.text != string.Empty, 2f));
        Assert.Equal("Username or password is incorrect, please try again", labels.loginErrorDisplay.text);
        DataStorage.server = server;

        // These three assignments act out a successful login answer without any request; one frame
        // later loginID is copied into userID and createRandomKey is raised.
        DataStorage.loginID = Game.Server.Player.Id;
        DatabaseManager.loginAccountStatus = true;
        DatabaseManager.loginAccountResponse = true;
        Host.Frame();
        Assert.Equal(Game.Server.Player.Id, DataStorage.userID);
        Assert.True(DatabaseManager.createRandomKey);
    }

    // A guest account with the entered password, its Guest name shown.
    [Fact]
    public void GuestAccountIsCreatedWithTheHashedPassword()
    {
        Game.Reset();
        Host.LoadScene("SplashScreen");
        Host.Frame();
        SplashScreen splash = Find<SplashScreen>("SplashScreen");
        // The guest account takes only the password; no username is typed.
        splash.passwordInput.text = "dragon";
        splash.ClickOnCreateGuestAccount();
        // createAccountResponse marks that an answer arrived, createAccountStatus whether it
        // succeeded.
        Assert.True(Host.RunUntil(() => DatabaseManager.createAccountResponse, 2f));
        Assert.True(DatabaseManager.createAccountStatus);
        // The generated name is written to the RegisterAd component on DatabaseManager and must
        // match the username the server stored.
        string name = Find<RegisterAd>("DatabaseManager").usrname.text;
        Assert.StartsWith("Guest", name);
        Assert.Equal(name, Game.Server.Player.Username);
        // BCrypt.Verify checks that the server holds a bcrypt hash of dragon rather than the plain
        // text.
        Assert.True(BCrypt.Net.BCrypt.Verify("dragon", Game.Server.Player.PasswordHash));

        // The server unreachable: the request ends unsuccessful.
        DataStorage.server = "http://127.0.0.1:1";
        splash.ClickOnCreateGuestAccount();
        Assert.True(Host.RunUntil(() => DatabaseManager.createAccountResponse, 2f));
        Assert.False(DatabaseManager.createAccountStatus);
    }

    // The recovery key sent, a wrong and the right code checked, the new password stored.
    [Fact]
    public void RecoveryRequestsAnswerOneOrMinusTwoOnAWrongCode()
    {
        Game.Reset();
        Host.LoadScene("SplashScreen");
        DataStorage.userEmail = Game.Server.Player.Email;
        // The stored key is what the recovery check compares against; K7Q3 below differs from it
        // only in the last character.
        DataStorage.EncryptedRecoveryKey = "K7Q2";
        // Each step raises its request flag directly and polls the status field: 1 for success, -2
        // for a code that does not match.
        DatabaseManager.sendRecoveryKeyToAnAccount = true;
        Assert.True(Host.RunUntil(() => DatabaseManager.sendRecoveryKeyToAccountStatus == 1, 2f));

        SplashScreen.recoveryKeyCode = "K7Q3";
        DatabaseManager.verifyRecoveryKeyCode = true;
        Assert.True(Host.RunUntil(() => DatabaseManager.verifyRecoveryKeyCodeStatus == -2, 2f));
        SplashScreen.recoveryKeyCode = "K7Q2";
        DatabaseManager.verifyRecoveryKeyCode = true;
        Assert.True(Host.RunUntil(() => DatabaseManager.verifyRecoveryKeyCodeStatus == 1, 2f));

        SplashScreen.newPasswordForUser = "newsecret";
        DatabaseManager.updateNewPassword = true;
        Assert.True(Host.RunUntil(() => DatabaseManager.updateNewPasswordStatus == 1, 2f));
        Assert.True(BCrypt.Net.BCrypt.Verify("newsecret", Game.Server.Player.PasswordHash));
    }

    // A new account's session opens the Egg scene; the picked egg is saved as a stage-0
    // dragon of a drawn type with three hearts and a random look (colours 0 and 8 keep variant 0),
    // then the Main scene shows the egg holding its dragon.
    [Fact]
    public void NewAccountPicksAnEggWhoseDragonIsSavedAndShownInTheMainScene()
    {
        Game.Reset();
        Host.LoadScene("SplashScreen");
        Host.Frame();
        // The guest answer must arrive before the session flag is raised.
        Find<SplashScreen>("SplashScreen").ClickOnCreateGuestAccount();
        Assert.True(Host.RunUntil(() => DatabaseManager.createAccountResponse, 2f));
        DataStorage.userID = Game.Server.Player.Id;
        DatabaseManager.createRandomKey = true;
        Assert.True(Host.RunUntil(() => GameObject.Find("GenerateDragonColors") != null, 2f));

        // Colour names read colour_variant; egg 8 gives the first colour 8_0, and all four stay
        // within colours 0 to 8 and variants 0 to 8.
        Find<GenerateDragonColors>("GenerateDragonColors").ClickOnEgg(8);
        string[] colours = { DataStorage.firstMatColor, DataStorage.secondMatColor, DataStorage.thirdMatColor, DataStorage.fourthMatColor };
        Assert.Equal("8_0", colours[0]);
        Assert.All(colours, c => Assert.Matches("^[0-8]_[0-8]$", c));
        Assert.InRange(DataStorage.dragonEyeMaterialIndex, 0, 23);
        // The selected materials are the four colours plus two fixed ones, 5_3 and 7_3; both sides
        // are sorted because their order is not checked.
        Assert.Equal(colours.Concat(new[] { "5_3", "7_3" }).OrderBy(c => c), DataStorage.selectedDragonMaterial.Select(m => m.name).OrderBy(c => c));

        // ScriptManager appearing marks that the Main scene has loaded after the pick.
        Assert.True(Host.RunUntil(() => GameObject.Find("ScriptManager") != null, 2f));
        GameServer.Player player = Game.Server.Player;
        // Stage 0, 3 lives, egg 8 and the drawn type are compared as one tuple.
        Assert.Equal((0, 3, 8, DataStorage.dragonType), (player.DragonStage, player.Lives, player.EggIndex, player.DragonType));
        Assert.Equal(colours, player.Colors);
        Host.Run(1f);
        // One second lets the Main scene instantiate the egg and the dragon; the egg's Dragon must
        // be the very object InstantiateDragon holds.
        Assert.Same(InstantiateDragon.dragonInstantiated, GameObject.Find("White Egg(Clone)").GetComponent<DragonEgg>().Dragon);
        Assert.NotNull(GameObject.Find("GlobalTimer"));
        // No log line may contain Exception, which catches errors thrown during the scene changes.
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception"));
    }
}
