using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The crystals a stone can hold: the medium and big of each kind, the ones CrystalStone names.
    static readonly int[] StoneCrystalIDs = { 1, 2, 4, 5, 7, 8, 10, 11 };

    // Tree type n (DataStorage's per-type tables at n - 1) bears fruit item n - 1; its prefab is
    // "<fruit> Tree", the names MainSceneUI knows.
    static string TreeName(int typeIndex)
    {
        return DataStorage.InventoryItems[typeIndex].Name + " Tree";
    }

    static void RegisterWorldPrefabs()
    {
        // Trees: a fruit place per fruit of the type's capacity and the fruit-ready canvas, which
        // the code finds by path, so both start active.
        for (int t = 0; t < DataStorage.treeMaxFruitsCapacity.Length; t++)
        {
            GameObject tree = new GameObject(TreeName(t));
            tree.AddComponent<TreeInfo>();
            tree.AddComponent<Collider>();
            for (int f = 0; f < DataStorage.treeMaxFruitsCapacity[t]; f++)
            {
                WorldChild(tree, "InstantiatedPlaceFruit_" + f, new Vector3(0.3f * f - 0.6f, 1.5f, 0f), true);
            }
            WorldChild(tree, "TreeFruitReadyCanvas", new Vector3(0f, 2.5f, 0f), true);
            Host.RegisterPrefab("Prefabs/Trees, Plants/" + tree.name, tree);
        }

        // Crystal stones, one per crystal.
        foreach (int id in StoneCrystalIDs)
        {
            GameObject stone = new GameObject("Crystal Stone " + id);
            CrystalStone crystal = stone.AddComponent<CrystalStone>();
            crystal.maxFlamableResitance = 50f;
            crystal.crystalID = id;
            crystal.stoneGO = WorldChild(stone, "Stone", Vector3.zero, true);
            crystal.explotionGO = WorldChild(stone, "Explosion", Vector3.zero, false);
            Host.RegisterPrefab("Prefabs/Crystal Stones/" + stone.name, stone);
        }

        // Mushroom models; the index in GenerateRandomItemsOnWorld.mushrooms is the item (29 + index).
        for (int m = 0; m < 3; m++)
        {
            Host.RegisterPrefab("Prefabs/Mushrooms/Mushroom " + (m + 1), new GameObject("Mushroom " + (m + 1)));
        }
    }

    static void BuildWorld()
    {
        GameObject ui = GameObject.Find("ScriptManager");
        MainSceneUI mainUI = ui.GetComponent<MainSceneUI>();

        // Fifteen plant places, each with the inspector values of one tree type; the dragon and
        // the fruit-ready canvas are left empty for the place to find.
        GameObject garden = new GameObject("Garden");
        TreePlantManager manager = garden.AddComponent<TreePlantManager>();
        // Plants a tree bought on the market on the place the player picks.
        garden.AddComponent<PlantATree>();
        manager.timerNeverInitialized = true;
        manager.plantPlaces = new TreePlantedInfo[15];
        for (int i = 0; i < 15; i++)
        {
            int t = i % DataStorage.treeMaxFruitsCapacity.Length;
            GameObject place = WorldChild(garden, "PlantPlace_" + i, new Vector3(-21f + 3f * i, 0f, 8f), true);
            TreePlantedInfo info = place.AddComponent<TreePlantedInfo>();
            info.selfObject = place;
            info.dragonPlayer = null;
            info.fruitReadyCanvas = null;
            info.plantPlaceIndex = i;
            info.plantPlaceAvailable = true;
            info.treeName = TreeName(t);
            info.secondsToProduceFruit = DataStorage.treeMinutesToProduceFruit[t] * 60;
            info.secondsTimerForTreeToDie = DataStorage.treeMinutesOfLive[t] * 60;
            info.fruitCapacity = DataStorage.treeMaxFruitsCapacity[t];
            manager.plantPlaces[i] = info;
        }

        // Random pickups: the generator is the parent of the mushroom places, so it hides them
        // when random spawning is off, and it starts before them.
        GameObject items = new GameObject("RandomItemsOnWorld");
        GenerateRandomItemsOnWorld generator = items.AddComponent<GenerateRandomItemsOnWorld>();
        generator.thisGO = items;
        generator.crystalStones = new GameObject[StoneCrystalIDs.Length];
        for (int c = 0; c < StoneCrystalIDs.Length; c++)
        {
            generator.crystalStones[c] = Resources.Load<GameObject>("Prefabs/Crystal Stones/Crystal Stone " + StoneCrystalIDs[c]);
        }
        generator.mushrooms = new GameObject[3];
        for (int m = 0; m < 3; m++)
        {
            generator.mushrooms[m] = Resources.Load<GameObject>("Prefabs/Mushrooms/Mushroom " + (m + 1));
        }
        generator.mushroomGrownPlace = new GameObject[30];
        for (int p = 0; p < 30; p++)
        {
            GameObject spot = WorldChild(items, "MushroomPlace_" + p, new Vector3(-14f + 2f * (p % 15), 0f, -14f - 2f * (p / 15)), true);
            PickUpMushroom pickUp = spot.AddComponent<PickUpMushroom>();
            pickUp.dragonPlayer = null;
            pickUp.mainSceneUIScript = mainUI;
            generator.mushroomGrownPlace[p] = spot;
        }

        // Things the dragon's fire can light.
        for (int f = 0; f < 3; f++)
        {
            GameObject bush = new GameObject("FlamableBush_" + f);
            bush.transform.position = new Vector3(6f + 3f * f, 0f, 4f);
            FlamableObject flamable = bush.AddComponent<FlamableObject>();
            flamable.maxFlamableResitance = 30f;
            flamable.fireLife = 10f;
            flamable.fireGo = WorldChild(bush, "Fire", Vector3.zero, false);
            flamable.smokeGO = WorldChild(bush, "Smoke", Vector3.zero, false);
        }

        // The gold chest: five coin piles by tier and the coin canvas; it finds the dragon.
        GameObject chest = new GameObject("GoldChest");
        chest.transform.position = new Vector3(-6f, 0f, -6f);
        GoldChest gold = chest.AddComponent<GoldChest>();
        gold.dragonPlayer = null;
        gold.goldAmountGO = new GameObject[5];
        for (int g = 0; g < 5; g++)
        {
            gold.goldAmountGO[g] = WorldChild(chest, "GoldPile_" + g, Vector3.zero, false);
        }
        gold.chestCoinsCanvas = WorldChild(chest, "ChestCoinsCanvas", new Vector3(0f, 1.5f, 0f), false);
        gold.chestUserCoins = gold.chestCoinsCanvas.AddComponent<Text>();

        // Rings of fly route 0, hidden until the mini-game starts; each hands on to the next.
        GameObject rings = new GameObject("FlyTargets");
        FlyTargetManager flyManager = rings.AddComponent<FlyTargetManager>();
        GameObject route = WorldChild(rings, "FlyRoute_0", Vector3.zero, true);
        flyManager.flyTargetRoutes = new GameObject[] { route };
        flyManager.targetsAtFlyRoute_0 = new GameObject[5];
        FlyTarget next = null;
        for (int r = 4; r >= 0; r--)
        {
            GameObject ring = WorldChild(route, "FlyTarget_" + r, new Vector3(0f, 8f + r, 10f * r), false);
            ring.transform.localScale = new Vector3(1.56908f, 0.109855f, 1.56908f);
            FlyTarget target = ring.AddComponent<FlyTarget>();
            target.thisGO = ring;
            target.points = 10;
            target.nextTarget = next == null ? null : next.gameObject;
            target.nextTargetScript = next;
            flyManager.targetsAtFlyRoute_0[r] = ring;
            next = target;
        }

        // A projectile waiting to be thrown (activated by the thrower) and its target.
        GameObject throwTarget = new GameObject("ThrowTarget");
        throwTarget.transform.position = new Vector3(5f, 0f, -10f);
        DataStorage.throwObjectTarget = throwTarget;
        GameObject projectile = new GameObject("ThrownObject");
        projectile.transform.position = new Vector3(-5f, 0f, -10f);
        projectile.AddComponent<ThrowObject>();
        projectile.SetActive(false);

        // Joysticks of the mobile controls: 200 px wide backgrounds.
        GameObject fixedStick = new GameObject("FixedJoystick");
        FixedJoystick fixedJoystick = fixedStick.AddComponent<FixedJoystick>();
        fixedJoystick.background.position = new Vector3(150f, 150f, 0f);
        fixedJoystick.background.sizeDelta = new Vector2(200f, 200f);
        GameObject floatingStick = new GameObject("FloatingJoystick");
        FloatingJoystick floatingJoystick = floatingStick.AddComponent<FloatingJoystick>();
        floatingJoystick.background.sizeDelta = new Vector2(200f, 200f);

        // The panels of the mini-game (5) and store (6) tutorials of the main UI's AdvancedTutorial.
        GameObject tutorial = WorldChild(ui, "AdvancedTutorialPanels", Vector3.zero, true);
        mainUI.advancedTutorialScript.minigamesTutorialPanels = WorldPanels(tutorial, "MinigamesTutorialPanel_", 5);
        mainUI.advancedTutorialScript.storesTutorialPanel = WorldPanels(tutorial, "StoresTutorialPanel_", 6);
    }

    static GameObject WorldChild(GameObject parent, string name, Vector3 localPosition, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.position = parent.transform.position + localPosition;
        child.SetActive(active);
        return child;
    }

    static GameObject[] WorldPanels(GameObject parent, string name, int count)
    {
        GameObject[] panels = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            panels[i] = WorldChild(parent, name + i, Vector3.zero, false);
        }
        return panels;
    }
}
