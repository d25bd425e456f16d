/*
 * Loads the Main scene through the test Host and drives its world objects by calling their
 * handlers, sending Unity messages with Host.SendMessage, moving the dragon and advancing engine
 * time. Results are read from the components, from static DataStorage, DatabaseManager and
 * TreePlantManager fields, and from the Game.Server player record, which changes a frame or more
 * after a request flag is raised. SceneObject reaches inactive objects that GameObject.Find would
 * miss, and Dragon is the instance the scene spawned.
 */
using System.Linq;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WorldTests
{
    // The main scene after its first frame (the dragon spawned at the origin).
    static void LoadMainFirstFrame()
    {
        Host.LoadScene("Main");
        Host.Frame();
    }

    // A scene object by name, inactive ones too.
    static GameObject SceneObject(string name)
    {
        // First throws when no object has the name, so a renamed scene object fails at the lookup.
        return Host.SceneObjects.First(g => g.name == name);
    }

    static GameObject Dragon => InstantiateDragon.dragonInstantiated;

    static PointerEventData Pointer(float x, float y)
    {
        return new PointerEventData { position = new Vector2(x, y) };
    }

    // Zero resistance lights the fire once (+1 point), smoke follows, and it burns out after fireLife.
    [Fact]
    public void FlamableObjectCatchesFireAtZeroResistanceAndBurnsOut()
    {
        Game.Reset();
        LoadMainFirstFrame();
        FlamableObject bush = SceneObject("FlamableBush_0").GetComponent<FlamableObject>();
        // While the resistance is positive, VerifyStatus does not light the fire.
        bush.flamableResitance = 5f;
        bush.VerifyStatus();
        Assert.False(bush.fireGo.activeSelf);

        bush.flamableResitance = 0f;
        // VerifyStatus is called twice at zero resistance, yet the points rise by 1, not 2, so the
        // fire lights only once.
        bush.VerifyStatus();
        bush.VerifyStatus();
        Assert.True(bush.status);
        Assert.True(bush.fireGo.activeSelf);
        Assert.Equal(1, DataStorage.userProfilePoints);
        Host.Run(0.52f);
        Assert.True(bush.smokeGO.activeSelf);

        // By about 10 s after lighting the fire is out and the resistance is back at 30, while the
        // smoke lasts another half second.
        Host.Run(9.5f);
        Assert.False(bush.status);
        Assert.False(bush.fireGo.activeSelf);
        Assert.Equal(30f, bush.flamableResitance);
        Assert.True(bush.smokeGO.activeSelf);
        Host.Run(0.52f);
        Assert.False(bush.smokeGO.activeSelf);
    }

    // One coin pile for the coin tier, and the coin count only with the dragon within 5 units.
    [Fact]
    public void GoldChestShowsThePileOfTheCoinTierAndTheCountNearby()
    {
        Game.Reset();
        DataStorage.userCoins = 10;
        LoadMainFirstFrame();
        GoldChest chest = SceneObject("GoldChest").GetComponent<GoldChest>();
        // The values probe the tier bounds: 10 shows pile 0, 11 pile 1, 100 pile 2, 200 pile 3 and
        // 500 pile 4, each time with exactly one of the five piles active.
        int[] coins = { 10, 11, 100, 200, 500 };
        for (int tier = 0; tier < coins.Length; tier++)
        {
            DataStorage.userCoins = coins[tier];
            // Each change gets a second of engine time before the piles are read.
            Host.Run(1f);
            Assert.Equal(new[] { tier }, Enumerable.Range(0, 5).Where(i => chest.goldAmountGO[i].activeSelf));
        }
        // With the dragon still at the origin the chest is out of range, so the coin canvas stays
        // hidden.
        Assert.False(chest.chestCoinsCanvas.activeSelf);

        // An offset of (3, 0, 3) puts the dragon about 4.24 units away, inside the 5-unit range.
        Dragon.transform.position = chest.transform.position + new Vector3(3f, 0f, 3f);
        Host.Run(1f);
        Assert.True(chest.chestCoinsCanvas.activeSelf);
        Assert.Equal("500", chest.chestUserCoins.text);
    }

    // The first ring shows, shrinks after 5 s and hands on when shrunk or passed by the Player.
    [Fact]
    public void RingsShrinkAndHandOnWhenTimedOutOrPassed()
    {
        Game.Reset();
        LoadMainFirstFrame();
        FlyTargetManager manager = SceneObject("FlyTargets").GetComponent<FlyTargetManager>();
        GameObject[] rings = manager.targetsAtFlyRoute_0;
        // Raising activateMinigame and running one frame shows only the first of route 0's five
        // rings.
        manager.activateMinigame = true;
        Host.Frame();
        Assert.Equal(new[] { true, false, false, false, false }, rings.Select(r => r.activeSelf));

        // At 5.5 s the first ring has been shrinking for about half a second, its x scale at
        // 1.26908.
        Host.Run(5.5f);
        Assert.Equal(1.26908f, rings[0].transform.localScale.x, 4);
        // By 9.5 s it has handed on to ring 1, and its own scale reads 1.56908, 0.3 above the
        // shrunk value.
        Host.Run(4f);
        Assert.Equal(new[] { false, true, false, false, false }, rings.Select(r => r.activeSelf));
        Assert.Equal(1.56908f, rings[0].transform.localScale.x, 4);

        Collider dragon = Dragon.GetComponent<Collider>();
        // A collider on a new object named Log is not the Player, so its trigger leaves ring 1
        // active.
        Collider other = new GameObject("Log").AddComponent<Collider>();
        Host.SendMessage(rings[1], "OnTriggerEnter", other);
        Assert.True(rings[1].activeSelf);
        // The dragon's collider counts as the Player: ring 1 hands on to ring 2 and is marked
        // alreadyPassed, which clears again within 2.1 s.
        Host.SendMessage(rings[1], "OnTriggerEnter", dragon);
        Assert.Equal(new[] { false, false, true, false, false }, rings.Select(r => r.activeSelf));
        Assert.True(rings[1].GetComponent<FlyTarget>().alreadyPassed);
        Host.Run(2.1f);
        Assert.False(rings[1].GetComponent<FlyTarget>().alreadyPassed);

        // The last ring hands on to none.
        Host.SendMessage(rings[4], "OnTriggerEnter", dragon);
        Assert.False(rings[4].activeSelf);
    }

    // After 1.5 s the projectile flies an arc onto DataStorage.throwObjectTarget, 10 units away.
    [Fact]
    public void ProjectileFliesAnArcToTheThrowTarget()
    {
        Game.Reset();
        LoadMainFirstFrame();
        GameObject projectile = SceneObject("ThrownObject");
        Vector3 start = projectile.transform.position;
        // Activating the inactive object starts the throw, yet for the first 1.4 s it does not
        // move.
        projectile.SetActive(true);
        Host.Run(1.4f);
        Assert.Equal(start, projectile.transform.position);

        // At 2.2 s it is in flight, above 2 units high and already parented to the throw target.
        Host.Run(0.8f);
        Assert.True(projectile.transform.position.y > 2f);
        Assert.Same(DataStorage.throwObjectTarget.transform, projectile.transform.parent);
        Host.Run(1f);
        // At 3.2 s it has landed within 0.5 units of the target.
        Assert.True(Vector3.Distance(projectile.transform.position, DataStorage.throwObjectTarget.transform.position) < 0.5f);
    }

    // Press, drag and release on both joysticks; input is clamped to the background radius (100).
    [Fact]
    public void JoysticksClampTheirInputAndClearItOnRelease()
    {
        Game.Reset();
        LoadMainFirstFrame();
        FixedJoystick fixedStick = SceneObject("FixedJoystick").GetComponent<FixedJoystick>();
        // Pressing at (200, 150) gives input (0.5, 0) and handle (50, 0), which places the stick's
        // centre at (150, 150) with radius 100: (200 - 150) / 100 = 0.5.
        fixedStick.OnPointerDown(Pointer(200f, 150f));
        Assert.Equal(new Vector2(0.5f, 0f), fixedStick.inputVector);
        Assert.Equal(new Vector2(50f, 0f), fixedStick.handle.anchoredPosition);
        Assert.Equal(0.5f, DataStorage.horizontalJoystickValue);
        // Dragging to (150, 450) is 300 straight up, so the input is clamped to length 1 and the
        // handle to 100.
        fixedStick.OnDrag(Pointer(150f, 450f));
        Assert.Equal(new Vector2(0f, 1f), fixedStick.inputVector);
        Assert.Equal(new Vector2(0f, 100f), fixedStick.handle.anchoredPosition);
        Assert.Equal(1f, DataStorage.verticalJoysticValue);
        fixedStick.OnPointerUp(Pointer(150f, 450f));
        Assert.Equal(Vector2.zero, fixedStick.handle.anchoredPosition);
        Assert.Equal(0f, DataStorage.verticalJoysticValue);

        FloatingJoystick floating = SceneObject("FloatingJoystick").GetComponent<FloatingJoystick>();
        Assert.False(floating.background.gameObject.activeSelf);
        // The floating stick moves its background to the press point and shows it, so drags are
        // measured from (400, 300).
        floating.OnPointerDown(Pointer(400f, 300f));
        Assert.True(floating.background.gameObject.activeSelf);
        Assert.Equal(new Vector3(400f, 300f, 0f), floating.background.position);
        // 50 down from the press gives -0.5; the next drag, 300 to the right, is clamped to 1 with
        // the handle at 100.
        floating.OnDrag(Pointer(400f, 250f));
        Assert.Equal(new Vector2(0f, -0.5f), floating.inputVector);
        Assert.Equal(-0.5f, DataStorage.verticalJoysticValue);
        floating.OnDrag(Pointer(700f, 300f));
        Assert.Equal(new Vector2(1f, 0f), floating.inputVector);
        Assert.Equal(new Vector2(100f, 0f), floating.handle.anchoredPosition);
        // On release the background hides again and the shared horizontal value returns to 0.
        floating.OnPointerUp(Pointer(700f, 300f));
        Assert.False(floating.background.gameObject.activeSelf);
        Assert.Equal(0f, DataStorage.horizontalJoystickValue);
    }

    // Each animation flag plays its action on the dragon once; flags raised together play in order.
    [Fact]
    public void AnimationFlagsPlayTheirActionsOnTheDragon()
    {
        Game.Reset();
        LoadMainFirstFrame();
        Animal animal = Dragon.GetComponent<Animal>();
        (System.Action raise, int action)[] flags =
        {
            (() => DragonAnimations.startDragonEatAnimation = true, 2),
            (() => DragonAnimations.startDragonHappyAnimation = true, 101),
            (() => DragonAnimations.startDragonNoAnimation = true, 108),
            (() => DragonAnimations.startDragonPetAnimation = true, 3),
            (() => DragonAnimations.startDragonLevelUpAnimation = true, 4),
            (() => DragonAnimations.startDragonDigAnimation = true, 1),
        };
        // Each flag is raised alone and given one frame; the dragon's Animal.LastAction must then
        // hold the action number paired with it.
        foreach ((System.Action raise, int action) in flags)
        {
            raise();
            Host.Frame();
            Assert.Equal(action, animal.LastAction);
        }

        // With eat and dig raised in the same frame both flags are cleared and LastAction is dig's
        // 1, so dig is handled after eat.
        DragonAnimations.startDragonDigAnimation = true;
        DragonAnimations.startDragonEatAnimation = true;
        Host.Frame();
        Assert.Equal(1, animal.LastAction);
        Assert.False(DragonAnimations.startDragonEatAnimation);
        Assert.False(DragonAnimations.startDragonDigAnimation);
    }

    // The mini-game tutorial opened by the minigames button steps through 5 panels, the store one
    // through 6; each end saves its id.
    [Fact]
    public void TutorialsStepThroughTheirPanelsAndSaveTheirId()
    {
        Game.Reset();
        LoadMainFirstFrame();
        MainSceneUI ui = SceneObject("ScriptManager").GetComponent<MainSceneUI>();
        AdvancedTutorial tutorial = ui.advancedTutorialScript;
        ui.ClickMinigamesPanelButton();
        Assert.True(tutorial.minigamesTutorialPanels[0].activeSelf);
        // Each continue moves on by one, leaving exactly panel i active.
        for (int i = 1; i < 5; i++)
        {
            tutorial.ClickContinueOnMinigamesTutorialPanel();
            Assert.Equal(Enumerable.Range(0, 5).Select(p => p == i), tutorial.minigamesTutorialPanels.Select(p => p.activeSelf));
        }
        // A continue on the last panel closes them all, marks the tutorial seen and queues id 1;
        // the server record changes on the next frame, with the store flag untouched.
        tutorial.ClickContinueOnMinigamesTutorialPanel();
        Assert.DoesNotContain(true, tutorial.minigamesTutorialPanels.Select(p => p.activeSelf));
        Assert.True(DataStorage.minigameTutorialDisplayed);
        Assert.Equal(1, DataStorage.tutorialIDToUpdate);
        Host.Frame();
        Assert.True(Game.Server.Player.MinigameTutorial);
        Assert.False(Game.Server.Player.StoresTutorial);

        // The store tutorial steps the same way over six panels, and its end queues id 2.
        for (int i = 1; i < 6; i++)
        {
            tutorial.ClickContinueOnStoresTutorialPanel();
            Assert.Equal(Enumerable.Range(0, 6).Select(p => p == i), tutorial.storesTutorialPanel.Select(p => p.activeSelf));
        }
        tutorial.ClickContinueOnStoresTutorialPanel();
        Assert.DoesNotContain(true, tutorial.storesTutorialPanel.Select(p => p.activeSelf));
        Assert.True(DataStorage.storesTutorialDisplayed);
        Assert.Equal(2, DataStorage.tutorialIDToUpdate);
        Host.Frame();
        Assert.True(Game.Server.Player.StoresTutorial);
    }

    // A tree bought on the market shows the free places' grids; a cancel ends the choice,
    // and a pick plants the next one with the progress bar and saves it. It grows through its
    // stages, bears fruit up to capacity and dies; live trees are saved every 120 s.
    [Fact]
    public void BoughtTreeIsPlantedOnThePickedPlaceGrowsBearsFruitDiesAndIsSaved()
    {
        Game.Reset();
        LoadMainFirstFrame();
        MainSceneUI ui = SceneObject("ScriptManager").GetComponent<MainSceneUI>();
        PlantATree planting = SceneObject("Garden").GetComponent<PlantATree>();
        TreePlantedInfo[] places = SceneObject("Garden").GetComponent<TreePlantManager>().plantPlaces;
        // Buy copies an offer into the DataStorage selection fields, raises purchaseOnGlobalMarket
        // and lets Game.Frames carry out the request.
        void Buy(GameServer.Offer offer)
        {
            DataStorage.selectedOptionID = offer.Id;
            DataStorage.selectedMarketItemType = offer.Kind;
            DataStorage.selectedMarketItemID = offer.ItemID;
            DataStorage.selectedMarketItemFromUserID = offer.SellerId;
            DatabaseManager.purchaseOnGlobalMarket = true;
            Game.Frames();
        }

        // Buying Market[2], a tree offer, shows the grid on every plant place.
        Buy(Game.Server.Market[2]);
        Assert.All(places, place => Assert.True(place.grid.activeSelf));
        DataStorage.mobileVersion = true;
        // The controller is put under pivot 2 by hand, so the cancel can be seen moving it back
        // under pivot 1.
        ui.mobileController.transform.SetParent(ui.mobileControllerPivot_2.transform);
        ui.ClickOnCancelPlantTree();
        Assert.True(InventoryItems.plantTreeOnPlace);
        Assert.Same(ui.mobileControllerPivot_1.transform, ui.mobileController.transform.parent);
        Host.Frame();
        // A pick after the cancel plants nothing: the grids stay hidden, no tree is instantiated
        // and place 2 stays type 0 on the server.
        planting.ClickOnPlantPlace(2);
        Game.Frames();
        Assert.All(places, place => Assert.False(place.grid.activeSelf));
        Assert.Empty(TreePlantManager.instantiatedTrees);
        Assert.Equal(0, Game.Server.Player.TreeType[2]);

        // An apple tree bought and picked for place 2, a quick one: a fruit every 3 s, 15 s of
        // life once grown. An apricot tree grows on place 1.
        Game.Server.Market.Add(new GameServer.Offer { Id = 9, SellerId = Game.Server.Others[5].Id, Kind = "tree", ItemID = 1, Amount = 1, Price = 100 });
        Buy(Game.Server.Market.Last());
        TreePlantedInfo apple = places[2], apricot = places[1];
        // Place 1 is planted by a direct call, outside the purchase and pick flow.
        apricot.PlantTreeOnPlace();
        planting.ClickOnPlantPlace(2);
        // The timers are shortened right after the pick and before any frame runs, so fruit and
        // death come within seconds.
        apple.secondsToProduceFruit = 3;
        apple.secondsTimerForTreeToDie = 15;
        Assert.Equal("Apple Tree", apple.treeName);
        Assert.False(DataStorage.plantPlaceAvailable[2]);
        Assert.All(places, place => Assert.False(place.grid.activeSelf));
        Host.Run(0.1f);
        Assert.Equal("Planting Tree", ui.plantTreeInstructions.text);
        Assert.True(ui.plantTreeProgressBarPanel.activeSelf);
        // Both planted places are queued for saving in place order; on the server place 2 is type
        // 1 and place 1 has 900 s to fruit.
        Assert.Equal(new[] { 1, 2 }, DatabaseManager.treeIDsToSave);
        Assert.Equal((1, 900), (Game.Server.Player.TreeType[2], Game.Server.Player.TreeSecondsToFruit[1]));
        Host.Run(2.5f);
        // 2.6 s after the pick the planting bar is full.
        Assert.Equal(1f, ui.plantTreeProgressBar.fillAmount);

        // At 11.1 s the tree is at stage 1: an Apple Tree clone under the place, with three fruit
        // slots all hidden.
        Host.Run(8.5f);
        Assert.Equal(1, apple.currentTreeStage);
        Assert.Equal("Apple Tree(Clone)", apple.instantiatedTree.name);
        Assert.Same(apple.transform, apple.instantiatedTree.transform.parent);
        Assert.Equal(3, apple.fruitsInstantiatePlace.Count);
        Assert.DoesNotContain(true, apple.fruitsInstantiatePlace.Select(f => f.activeSelf));
        Assert.True(Host.RunUntil(() => apple.currentTreeStage == 2, 31f));
        Assert.InRange(apple.instantiatedTree.transform.localScale.x, 0.69f, 0.72f);

        // With a fruit every 3 s the three slots fill within 10 s, and 4 s more leave the count at
        // its capacity of 3.
        Assert.True(Host.RunUntil(() => DataStorage.plantFruitsReady[2] == 3, 10f));
        Assert.DoesNotContain(false, apple.fruitsInstantiatePlace.Select(f => f.activeSelf));
        Assert.True(apple.fruitReadyCanvas.activeSelf);
        Host.Run(4f);
        Assert.Equal(3, DataStorage.plantFruitsReady[2]);

        // Its 15 s of life run out: the place hides, becomes free, is marked dead and is queued
        // for deletion as id 2.
        Assert.True(Host.RunUntil(() => apple.treeIsDead, 12f));
        Assert.False(apple.gameObject.activeSelf);
        Assert.True(DataStorage.plantPlaceAvailable[2]);
        Assert.True(DataStorage.treeIsDead[2]);
        Assert.Equal(2, DatabaseManager.deleteTreeID);
        Host.Frame();
        Assert.Equal(0, Game.Server.Player.TreeType[2]);
        // The check uses == null rather than Assert.Null because Unity's overloaded equality
        // reports a destroyed object as null while the reference itself is not.
        Assert.True(apple.instantiatedTree == null);

        // The save of second 120 leaves the dead tree out.
        Assert.True(Host.RunUntil(() => DatabaseManager.treeIDsToSave.SequenceEqual(new[] { 1 }), 65f));
        Host.Frame();
        Assert.Equal(DataStorage.treeSecondsAlive[1], Game.Server.Player.TreeSecondsAlive[1]);
        Assert.InRange(Game.Server.Player.TreeSecondsAlive[1], 70, 80);
        Assert.DoesNotContain(apple, TreePlantManager.instantiatedTrees);

        // While another apple tree bears fruit on place 3, an apple tree bought for the place the
        // dead one left shows its fruits on its own model and lives its own lifetime.
        Game.Server.Market.Add(new GameServer.Offer { Id = 10, SellerId = Game.Server.Others[5].Id, Kind = "tree", ItemID = 1, Amount = 1, Price = 100 });
        Buy(Game.Server.Market.Last());
        // Place 3 gets apple type 1 directly with a 1 s fruit time, so a tree is bearing fruit
        // while the new one grows.
        places[3].SetTreeType(1);
        places[3].secondsToProduceFruit = 1;
        places[3].PlantTreeOnPlace();
        Assert.True(Host.RunUntil(() => DataStorage.plantFruitsReady[3] > 0, 45f));
        planting.ClickOnPlantPlace(2);
        apple.secondsTimerForTreeToDie = 15;
        Assert.True(Host.RunUntil(() => apple.currentTreeStage == 1, 11f));
        // The new tree reuses place 2's component, and its fruit slots must hang from the new
        // model, not from the dead one.
        Assert.Same(apple.instantiatedTree.transform, apple.fruitsInstantiatePlace[0].transform.parent);
        Assert.True(Host.RunUntil(() => apple.currentTreeStage == 2, 31f));
        Host.Run(2f);
        Assert.False(apple.treeIsDead);
    }

    // The scene start restores each live saved tree, grown, with its type's values and its save.
    [Fact]
    public void LiveSavedTreesAreRestoredGrownOnTheirPlaces()
    {
        Game.Reset();
        // Place 0 a banana tree (type 3), place 1 empty, place 2 an apple tree that died offline.
        DataStorage.treeTypeID.AddRange(new[] { 3, 0, 1 });
        // Place 1 is marked dead although empty; only place 0 should come back.
        DataStorage.treeSecondsAlive[0] = 100;
        DataStorage.plantTimeToProduceFruit[0] = 50;
        DataStorage.plantFruitsReady[0] = 2;
        DataStorage.treeIsDead[1] = true;
        DataStorage.treeIsDead[2] = true;
        LoadMainFirstFrame();
        // The restore flag is cleared once the scene has loaded.
        Assert.False(DataStorage.plantTreesFromDatabase);
        TreePlantedInfo banana = SceneObject("PlantPlace_0").GetComponent<TreePlantedInfo>();
        Assert.Equal(new[] { banana }, TreePlantManager.instantiatedTrees);
        Assert.Equal("Banana Tree(Clone)", banana.instantiatedTree.name);
        Assert.Same(banana, banana.instantiatedTree.GetComponent<TreeInfo>().treePlantedParent);
        // The saved tree comes back at stage 2 at once, with the banana values: 1200 s to fruit,
        // 86400 s of life and capacity 4.
        Assert.Equal(2, banana.currentTreeStage);
        Assert.Equal(new[] { 1200, 86400, 4 }, new[] { banana.secondsToProduceFruit, banana.secondsTimerForTreeToDie, banana.fruitCapacity });
        // Its two saved fruits show in the first two of four slots.
        Assert.Equal(new[] { true, true, false, false }, banana.fruitsInstantiatePlace.Select(f => f.activeSelf));
        Assert.True(banana.fruitReadyCanvas.activeSelf);
        Assert.Equal(0, SceneObject("PlantPlace_2").GetComponent<TreePlantedInfo>().currentTreeStage);

        // Both counters move one per second, 50 to 49 to fruit and 100 to 101 alive; after 49 s
        // more the third fruit shows in slot 2.
        Host.Run(1f);
        Assert.Equal(49, DataStorage.plantTimeToProduceFruit[0]);
        Assert.Equal(101, DataStorage.treeSecondsAlive[0]);
        Host.Run(49f);
        Assert.Equal(3, DataStorage.plantFruitsReady[0]);
        Assert.True(banana.fruitsInstantiatePlace[2].activeSelf);
    }

    // A click near a grown tree opens its panel; collecting (full-inventory rule) takes the fruits
    // through a free store request and saves the tree; walking away closes the panel.
    [Fact]
    public void TreePanelShowsTheTreeCollectsItsFruitsAndClosesFarAway()
    {
        Game.Reset();
        // One apple tree on place 0, 21600 s old, 425 s from its next fruit, with two fruits
        // waiting.
        DataStorage.treeTypeID.Add(1);
        DataStorage.treeSecondsAlive[0] = 21600;
        DataStorage.plantTimeToProduceFruit[0] = 425;
        DataStorage.plantFruitsReady[0] = 2;
        LoadMainFirstFrame();
        MainSceneUI ui = SceneObject("ScriptManager").GetComponent<MainSceneUI>();
        TreePlantedInfo apple = SceneObject("PlantPlace_0").GetComponent<TreePlantedInfo>();
        GameObject tree = apple.instantiatedTree;
        // At 1.2 units a click does not open the panel; 0.5 on both axes, about 0.71 units, is
        // near enough.
        Dragon.transform.position = tree.transform.position + new Vector3(1.2f, 0f, 0f);
        Host.SendMessage(tree, "OnMouseDown");
        Host.Run(0.04f);
        Assert.False(ui.treeSelectedPanel.activeSelf);

        Dragon.transform.position = tree.transform.position + new Vector3(0.5f, 0f, 0.5f);
        Host.SendMessage(tree, "OnMouseDown");
        Host.Run(0.04f);
        Assert.True(ui.treeSelectedPanel.activeSelf);
        Assert.Equal("Apple Tree", ui.treeSelectedName.text);
        Assert.Equal("Apple", ui.treeSelectedFruitImage.sprite.name);
        // 425 s shows as 0:07:05.
        Assert.Equal("0:07:05", ui.treeSelectedTimeLeftToFruitDisplay.text);
        Assert.Equal(30f, ui.treeSelectedTimeLeftToFruitBar.value);
        Assert.Equal(75f, ui.treeSelectedHealthBar.value);
        Assert.Equal("Fruits Ready to Collect 2 / 3", ui.treeSelectedFruitsIndex.text);
        Assert.True(ui.treeSelectedCollectFruitButton.interactable);

        // A full inventory without apples refuses the fruits; with apples they stack.
        DataStorage.Inventory.AddRange(Enumerable.Range(9, 20).Select(id => new Item { ItemID = id }));
        ui.ClickOnCollectFruitsFromTrees();
        Host.Frame();
        Assert.False(ui.treeSelectedPanel.activeSelf);
        Assert.True(ui.fullInventoryPanel.activeSelf);
        Assert.Equal(2, DataStorage.plantFruitsReady[0]);

        // Turning the last item into an apple, id 0, gives the two fruits an entry to stack onto.
        DataStorage.Inventory[19].ItemID = 0;
        Host.SendMessage(tree, "OnMouseDown");
        Host.Run(0.04f);
        ui.ClickOnCollectFruitsFromTrees();
        Assert.Equal("You collected <color=#ffff00ff>2</color> Apples from your Tree", ui.receivedItemDescription.text);
        Assert.True(ui.receivedItemPanel.activeSelf);
        Assert.Equal(0, DataStorage.plantFruitsReady[0]);
        Assert.DoesNotContain(true, apple.fruitsInstantiatePlace.Select(f => f.activeSelf));
        // Only place 0 is queued for saving, and the panel closes.
        Assert.Equal(new[] { 0 }, DatabaseManager.treeIDsToSave);
        Assert.False(ui.treeSelectedPanel.activeSelf);
        // Once the request completes, the inventory holds two entries with apples at 7, and the
        // server has zero fruits on place 0 and the same fruit timer.
        Host.Run(0.1f);
        Assert.Equal(7, DataStorage.Inventory.Single(i => i.ItemID == 0).Amount);
        Assert.Equal(2, DataStorage.Inventory.Count);
        Assert.Equal(0, Game.Server.Player.TreeFruits[0]);
        Assert.Equal(DataStorage.plantTimeToProduceFruit[0], Game.Server.Player.TreeSecondsToFruit[0]);

        Host.SendMessage(tree, "OnMouseDown");
        Host.Run(0.04f);
        Assert.True(ui.treeSelectedPanel.activeSelf);
        // With no fruit left, the collect button is disabled.
        Assert.False(ui.treeSelectedCollectFruitButton.interactable);
        // At 1.6 units away, two frames close the panel and clear the selection.
        Dragon.transform.position = tree.transform.position + new Vector3(1.6f, 0f, 0f);
        Host.Frame();
        Host.Frame();
        Assert.False(ui.treeSelectedPanel.activeSelf);
        Assert.False(TreePlantManager.treeIsSelected);
    }

    // Random pickups hide when spawning is off, else grow by chance; a stone at zero resistance
    // explodes and gives crystals, a mushroom within 0.85 units is picked up (full-inventory rule).
    [Fact]
    public void StonesAndMushroomsGiveTheirItemsThroughTheServer()
    {
        Game.Reset();
        LoadMainFirstFrame();
        // By default random spawning is off, and the whole RandomItemsOnWorld object is inactive.
        Assert.False(SceneObject("RandomItemsOnWorld").activeSelf);

        Game.Reset();
        DataStorage.allowRandomSpawnInWorld = true;
        LoadMainFirstFrame();
        MainSceneUI ui = SceneObject("ScriptManager").GetComponent<MainSceneUI>();
        GenerateRandomItemsOnWorld generator = SceneObject("RandomItemsOnWorld").GetComponent<GenerateRandomItemsOnWorld>();
        // An active mushroom spot must hold a Mushroom clone numbered mushroomID + 1, and an
        // inactive one none.
        foreach (GameObject spot in generator.mushroomGrownPlace)
        {
            string mushroom = "Mushroom " + (spot.GetComponent<PickUpMushroom>().mushroomID + 1) + "(Clone)";
            Assert.Equal(spot.activeSelf, spot.transform.Find(mushroom) != null);
        }
        // Every crystal stone sits at height 12.
        Assert.All(Host.SceneObjects.Where(g => g.name.StartsWith("Crystal Stone")), g => Assert.Equal(12f, g.transform.position.y));

        // crystalStones[1] is instantiated at the origin and given a frame to start.
        CrystalStone stone = UnityEngine.Object.Instantiate(generator.crystalStones[1], Vector3.zero, Quaternion.identity).GetComponent<CrystalStone>();
        Host.Frame();
        stone.flamableResitance = 0f;
        // At zero resistance the stone hides and explodes; about a second later the message names
        // the drawn amount, with no plural s for 1.
        stone.VerifyStatus();
        Assert.False(stone.stoneGO.activeSelf);
        Assert.True(stone.explotionGO.activeSelf);
        Host.Run(1.02f);
        int amount = DataStorage.itemSelectedOnShopAmount;
        Assert.Equal("You collected <color=#ffff00ff>" + amount + "</color> Big Fly Crystal" + (amount == 1 ? "" : "s") + " from a Crystal Stone", ui.receivedItemDescription.text);
        Assert.Equal("Big Fly Crystal", ui.receivedItemImage.sprite.name);
        // The stone gives 5 profile points and is then destroyed.
        Assert.Equal(5, DataStorage.userProfilePoints);
        Assert.True(stone == null);
        Host.Run(0.1f);
        // The crystals go to index 2 of crystalAmount, both locally and on the server, not into
        // the item list; the pickup date is updated and random spawning turns off.
        Assert.Equal(amount, DataStorage.crystalAmount[2]);
        Assert.Equal(amount, Game.Server.Player.Crystals[2]);
        Assert.DoesNotContain(2, Game.Server.Player.ItemID);
        Assert.True(Game.Server.Player.PickUpDateUpdated);
        Assert.False(DataStorage.allowRandomSpawnInWorld);

        GameObject place = generator.mushroomGrownPlace.First(g => g.activeSelf);
        // Mushroom items are numbered 29 plus mushroomID.
        int item = 29 + place.GetComponent<PickUpMushroom>().mushroomID;
        DataStorage.Inventory.Clear();
        DataStorage.Inventory.AddRange(Enumerable.Range(9, 20).Select(id => new Item { ItemID = id }));
        // (0.6, 0, 0.5) is about 0.78 units from the spot, inside the 0.85 range; with a full
        // inventory the mushroom stays and the full-inventory panel shows.
        Dragon.transform.position = place.transform.position + new Vector3(0.6f, 0f, 0.5f);
        Host.Run(5f);
        Assert.True(ui.fullInventoryPanel.activeSelf);
        Assert.True(place != null);

        // With the inventory emptied, the pickup succeeds within 3 s: the spot is destroyed and 2
        // more points bring the total to 7.
        DataStorage.Inventory.Clear();
        Host.Run(3f);
        Assert.True(place == null);
        Assert.Equal("You collected <color=#ffff00ff>1</color> " + DataStorage.InventoryItems[item].Name + " from the floor", ui.receivedItemDescription.text);
        Assert.Equal(7, DataStorage.userProfilePoints);
        Host.Run(0.1f);
        Assert.Equal(1, DataStorage.Inventory.Single(i => i.ItemID == item).Amount);
    }
}
