using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly string[] EggColours = { "Black", "Blue", "Green", "Grey", "Orange", "Pink", "Purple", "Red", "White", "Yellow" };

    // The dragons InstantiateDragon loads by dragonType and the eggs it loads by eggSelectedIndex.
    static void RegisterDragonPrefabs()
    {
        foreach (string type in new[] { "Tiger", "Sea", "Mouse" })
        {
            GameObject dragon = new GameObject(type);
            dragon.tag = "Player";
            // The collider a ring's trigger meets.
            dragon.AddComponent<Collider>();
            GameObject mesh = new GameObject("PlayerDragonSkinnedMesh");
            mesh.transform.SetParent(dragon.transform);
            mesh.AddComponent<SkinnedMeshRenderer>();
            dragon.AddComponent<Animal>();
            GameObject eyes = dragon.AddComponent<DragonGrowth>().dragonEyes;
            eyes.SetActive(true);
            eyes.AddComponent<MeshRenderer>();
            Host.RegisterPrefab("Prefabs/Dragons/" + type, dragon);
        }
        foreach (string colour in EggColours)
        {
            GameObject egg = new GameObject(colour + " Egg");
            egg.AddComponent<DragonEgg>();
            Host.RegisterPrefab("Prefabs/Dragon Eggs/" + colour + " Egg", egg);
        }
    }

    static void BuildMain()
    {
        BuildMainUI();
        BuildWorld();
        BuildDragonCare();
    }

    // The object named "ScriptManager" with the main UI and the panels' scripts, the name validator
    // and the dragon spawner.
    static void BuildMainUI()
    {
        GameObject manager = new GameObject("ScriptManager");
        MainSceneUI ui = manager.AddComponent<MainSceneUI>();
        UserProfile profile = manager.AddComponent<UserProfile>();
        Notifications notifications = manager.AddComponent<Notifications>();
        AccountProfile account = manager.AddComponent<AccountProfile>();
        ui.userProfileScript = profile;
        ui.notificationsScript = notifications;
        ui.inventoryItemsScript = manager.AddComponent<InventoryItems>();
        ui.advancedTutorialScript = manager.AddComponent<AdvancedTutorial>();
        notifications.storesPanelScript = manager.AddComponent<StoresPanel>();
        manager.AddComponent<DragonAnimations>();
        // The market tab's reload and the purchase reports of the global market.
        manager.AddComponent<MarketScript>();
        manager.AddComponent<ReportUploader>();
        profile.mainUI = ui;
        // Goals of the 15 daily tasks; task 13 counts the four crystal kinds used.
        profile.dailyTaskGoals = new[] { 3, 5, 10, 5, 3, 3, 3, 1, 1, 3, 5, 500, 50, 4, 10 };

        // Inspector ranges: the bars show percentages (the tree panel's too), the energy timer its
        // 300 seconds and the mood -100 to 100.
        Slider[] percentages =
        {
            ui.dragonHungerSlider, ui.SliderDragonEnergySlider, ui.dragonInfoPanelHungerSlider, ui.dragonInfoPanelEnergySlider,
            ui.dragonInfoFlySlider, ui.dragonInfoPowerSlider, ui.dragonInfoRunSlider, ui.dragonInfoSwimSlider,
            ui.crystalUsedFlySlider, ui.crystalUsedPowerSlider, ui.crystalUsedRunSlider, ui.crystalUsedSwimSlider,
            ui.treeSelectedHealthBar, ui.treeSelectedTimeLeftToFruitBar
        };
        foreach (Slider bar in percentages)
        {
            bar.maxValue = 100;
        }
        ui.dragonEnergyTimerSlider.maxValue = 300;
        foreach (Slider mood in new[] { ui.dragonMoodSliderTop, ui.dragonMoodSlider })
        {
            mood.minValue = -100;
            mood.maxValue = 100;
        }

        GameObject validator = new GameObject("DragonNameValidator");
        DragonNameValidator validatorScript = validator.AddComponent<DragonNameValidator>();
        validatorScript.thisGO = validator;
        account.dragonNameValidatorScript = validatorScript;

        // The leaderboards object, hidden until MainSceneUI shows it.
        ui.leaderboardScriptGO.AddComponent<Leaderboards>();

        // The dragon and a stage-0 egg spawn at the spawner's place.
        GameObject spawner = new GameObject("InstantiateDragon");
        spawner.AddComponent<InstantiateDragon>().thisGo = spawner;
    }
}
