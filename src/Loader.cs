/*
 * Runs the loading screen: it asks DatabaseManager for the current game version, animates a dragon
 * sprite and blocks on a no-internet panel while the connection is down. When other code sets
 * verifyGameVersion, the server version is compared to this build's version; a match stops the
 * animation and loads the splash screen, a mismatch shows the upgrade panel for Windows or mobile.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
    public Loader_Trans loaderTranslationScript;
    public GameObject noInternetPanel;
    public Image dragonImageLoading;
    private int dragonImageLoadingIndex;

    /// <summary>
    /// Build version, compared as an exact string, so "1.2" and "1.2.0" count as different and show
    /// the upgrade panel.
    /// </summary>
    public string actualVersion;

    public GameObject upgradePanel;
    public GameObject windowsPanel;
    public GameObject androidPanel;
    public Text newVersion;

    public static bool verifyGameVersion;

    void Start()
    {
        DataStorage.isOnLoginScreen = true;
        DatabaseManager.loadGameVersion = true;

        // Resets DragonMood's initialized flag as the loading screen starts.
        DragonMood.isInitialized = false;

        this.dragonImageLoadingIndex = 34;
        // Frames start at index 34; each tick every 0.3 seconds advances the index before loading,
        // so the first frame shown is 35.
        InvokeRepeating("ChangeDragonImageLoadingSprite", 0f, 0.3f);
    }


    // Update is called once per frame
    void Update()
    {
        if (DataStorage.internetConnectionStatus)
        {
            this.noInternetPanel.SetActive(false);
        }
        else
        {
            this.noInternetPanel.SetActive(true);
            // Returning early skips the version check, which runs on a later frame once the
            // connection is back.
            return;
        }

        //Verification version
        if (verifyGameVersion)
        {
            this.VerifyActualVersion();
        }
    }

    

    public void RetryConnectionToInternet()
    {
        DataStorage.verifyInternetConnection = true;
    }

    void ChangeDragonImageLoadingSprite()
    {
        this.dragonImageLoadingIndex++;
        // After 70 the index wraps to 34, so frames 34 to 70 are cycled.
        if (this.dragonImageLoadingIndex > 70)
        {
            this.dragonImageLoadingIndex = 34;
        }

        this.dragonImageLoading.sprite = Resources.Load("UI/Sprites/DragonLoadingPanel/bscap00" + this.dragonImageLoadingIndex, typeof(Sprite)) as Sprite;
    }

    #region Check Game Version
    void VerifyActualVersion()
    {
        // Cleared first so the comparison and the panel changes happen once per request.
        Loader.verifyGameVersion = false;
        if (DataStorage.actualGameVersion == this.actualVersion)
        {
            CancelInvoke("ChangeDragonImageLoadingSprite");
            ScenesLoader.loadSplashScreen = true;
        }
        else
        {
            this.newVersion.text = "New version available (" + DataStorage.actualGameVersion + ")";
            Debug.Log("NOT SAME VERSION "+ DataStorage.windowsDownloadLink);
            upgradePanel.SetActive(true);

            if (!DataStorage.mobileVersion)
            {
                this.windowsPanel.SetActive(true);
            }
            else
            {
                this.androidPanel.SetActive(true);
            }
        }
    }

    public void ClickOnUpgradeLink()
    {
        Application.OpenURL(DataStorage.windowsDownloadLink);
    }

    public void ClickOnAndroidUpgradeLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.FenriTra.DragonRaiser");
    }
    #endregion
}
