/*
 * Sets up the main scene around the player's dragon. Start raises DataStorage and DatabaseManager
 * flags for session, tree and duel-move loading, and freezes or unfreezes the dragon's controls
 * depending on the tutorial step. Unless the dragon is dead, it spawns the prefab for the dragon's
 * type and publishes it through the static dragonInstantiated. A stage-0 dragon also has its
 * condition reset and gets an egg spawned at the same spot. Materials are then applied from
 * DataStorage, and Update retries each frame until they are assigned.
 */
using UnityEngine;
using MalbersAnimations;

public class InstantiateDragon : MonoBehaviour
{
    public GameObject thisGo;
    public GameObject instantiatePlace;
    string eggName;
    GameObject eggInstantiated;
    /// <summary>
    /// Shared with other scripts such as DragonAnimations, which read the spawned dragon from here.
    /// </summary>
    public static GameObject dragonInstantiated;
    public SkinnedMeshRenderer dragonEggMesh;
    GameObject dragonMeshGo;
    string dragonType;
    GameObject dragonEyes;
    SkinnedMeshRenderer dragonMesh;
    /// <summary>
    /// setDragonMaterial turns on the retry in Update; dragonMaterialAssigned stops it after one
    /// successful assignment.
    /// </summary>
    bool setDragonMaterial;
    bool dragonMaterialAssigned;

    void Start()
    {
        if (DataStorage.mobileVersion)
        {
            DataStorage.horizontalJoystickValue = 0f;
            DataStorage.verticalJoysticValue = 0f;
        }
        DatabaseManager.updateLastAccountSessionActivity = true;
        DataStorage.isLogged = true;
        DataStorage.plantTreesFromDatabase = true;

        // Step 17 unlocks every control and deactivates thisGo; every other step locks them all.
        if (DataStorage.tutorialStep == 17)
        {
            UnfreezeDragonMovements();
        }
        else
        {
            FreezeDragonMovements();
        }
        DatabaseManager.loadDragonDuelMoves = true;
        dragonMaterialAssigned = false;
        setDragonMaterial = false;
        DataStorage.dragonActualStaminaPoints = 1;
        if (!DataStorage.dragonIsDead)
        {
            // Type 0 loads Tiger, 1 loads Sea, and any other value falls back to Mouse; the same
            // name is the first part of the mesh path used in SetDragonMaterial.
            if (DataStorage.dragonType == 0)
            {
                dragonType = "Tiger";
            }
            else if (DataStorage.dragonType == 1)
            {
                dragonType = "Sea";
            }
            else
            {
                dragonType = "Mouse";
            }
            dragonInstantiated = (GameObject)(Instantiate(Resources.Load("Prefabs/Dragons/" + dragonType, typeof(GameObject)), instantiatePlace.transform.position, Quaternion.Euler(new Vector3(0, -180, 0))));
            // Stage 0 starts a fresh dragon: the sickness and injury timers are zeroed, mood is
            // set to 0, hunger is filled to 100 and every event panel flag is cleared.
            if (DataStorage.dragonStage == 0)
            {
                DataStorage.miniGameStage = 0;

                DataStorage.dragonIsSick = false;
                DragonMood.dragonIsSick = false;
                DragonMood.sickTimer = 0;
                DataStorage.dragonSickTimer = DragonMood.sickTimer;

                DataStorage.dragonInjuredTimer = 0;
                DragonMood.dragonIsInjured = false;
                DataStorage.dragonIsInjured = DragonMood.dragonIsInjured;

                GetEggName();
                DataStorage.dragonMood = 0;
                DataStorage.dragonMaxHungerPoints = 100;
                DataStorage.dragonHunger = DataStorage.dragonMaxHungerPoints;
                eggInstantiated = (GameObject)(Instantiate(Resources.Load("Prefabs/Dragon Eggs/" + eggName, typeof(GameObject)), instantiatePlace.transform.position, Quaternion.Euler(new Vector3(0, -180, 0))));
                // The egg is handed the dragon instance that was spawned just above.
                eggInstantiated.GetComponent<DragonEgg>().Dragon = dragonInstantiated;
                DataStorage.displayDragonSickEventPanel = false;
                DataStorage.displayDragonStarvingEventPanel = false;
                DataStorage.displayDragonInjuredEventPanel = false;
                DataStorage.displayDragonAngryEventPanel = false;
                DataStorage.displayDragonCureEventPanel = false;
                DataStorage.displayDragonTiredEventPanel = false;
            }

            // Removing the (Clone) suffix that Instantiate adds makes the root name equal
            // dragonType, for example 'Tiger', so the lookup 'Tiger/PlayerDragonSkinnedMesh' in
            // SetDragonMaterial can find it.
            dragonInstantiated.transform.name = dragonInstantiated.transform.name.Replace("(Clone)", string.Empty).Trim();
            MFreeLookCamera.m_Target = dragonInstantiated.transform;
            setDragonMaterial = true;
            // Tried at once; if it does not assign, Update keeps calling it.
            SetDragonMaterial();
            DragonMood.isInitialized = true;
            DragonMood.isMinigame = false;
        }

    }

    private void Update()
    {
        if(setDragonMaterial && !dragonMaterialAssigned)
        {
            SetDragonMaterial();
        }
    }

    void FreezeDragonMovements()
    {
        Debug.LogWarning("FREEZE");
        DataStorage.freezeDragonMovement = true;
        DataStorage.dragonIsOnDuel = true;
        DataStorage.freezeDragonAttacks = true;
        DataStorage.freezeDragonJump = true;
        DataStorage.freezeDragonUnderwater = true;
        DataStorage.freezeDragonFly = true;
    }

    void UnfreezeDragonMovements()
    {
        DataStorage.freezeDragonMovement = false;
        DataStorage.dragonIsOnDuel = false;
        DataStorage.freezeDragonAttacks = false;
        DataStorage.freezeDragonJump = false;
        DataStorage.freezeDragonUnderwater = false;
        DataStorage.freezeDragonFly = false;
        thisGo.SetActive(false);
    }

    void GetEggName()
    {
        // Indexes 0 to 9 map to egg prefab names; any other value leaves eggName unchanged.
        if(DataStorage.eggSelectedIndex == 0)
        {
            eggName = "Black Egg";
        }
        else if (DataStorage.eggSelectedIndex == 1)
        {
            eggName = "Blue Egg";
        }
        else if (DataStorage.eggSelectedIndex == 2)
        {
            eggName = "Green Egg";
        }
        else if (DataStorage.eggSelectedIndex == 3)
        {
            eggName = "Grey Egg";
        }
        else if (DataStorage.eggSelectedIndex == 4)
        {
            eggName = "Orange Egg";
        }
        else if (DataStorage.eggSelectedIndex == 5)
        {
            eggName = "Pink Egg";
        }
        else if (DataStorage.eggSelectedIndex == 6)
        {
            eggName = "Purple Egg";
        }
        else if (DataStorage.eggSelectedIndex == 7)
        {
            eggName = "Red Egg";
        }
        else if (DataStorage.eggSelectedIndex == 8)
        {
            eggName = "White Egg";
        }
        else if (DataStorage.eggSelectedIndex == 9)
        {
            eggName = "Yellow Egg";
        }
    }

    /// <summary>
    /// Applies the chosen skin materials and the eye material numbered by dragonEyeMaterialIndex;
    /// the path lookup must succeed, as dragonMeshGo is used without a null check.
    /// </summary>
    void SetDragonMaterial()
    {
        if (dragonMeshGo == null)
        {
            dragonMeshGo = GameObject.Find(dragonType + "/PlayerDragonSkinnedMesh");
        }
        // dragonMeshGo is cached after the first successful Find, so later retries only read the
        // renderer again.
        dragonMesh = dragonMeshGo.GetComponent<SkinnedMeshRenderer>();
        if (dragonMesh != null)
        {
            dragonMesh.materials = DataStorage.selectedDragonMaterial;
            // The eye object is reached through DragonGrowth.dragonEyes on the spawned dragon, and
            // the path ends with the eye index, so index 2 loads
            // 'Materials/DragonEyes/DragonEyes_2'.
            dragonInstantiated.GetComponent<DragonGrowth>().dragonEyes.GetComponent<MeshRenderer>().material = Resources.Load("Materials/DragonEyes/DragonEyes_" + DataStorage.dragonEyeMaterialIndex, typeof(Material)) as Material;
            dragonMaterialAssigned = true;
        }
    }
}
