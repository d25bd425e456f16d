using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of one planting place. plantPlaceIndex is the slot shared with the DataStorage arrays,
/// which hold the copy that is saved and restored.
/// </summary>
public class TreePlantedInfo : MonoBehaviour {

	//PLANTED TREE INFO
	public GameObject selfObject;
	public GameObject dragonPlayer;
	public int plantPlaceIndex;
	public bool plantPlaceAvailable;
	public GameObject grid;
	public int currentTreeStage;
	public int stageTimer;
	public string treeName;
	public GameObject instantiatedTree;
	public bool startTreeGrowing;
	[Space(5)]
	[Header("TREE INFO")]
	public int secondsToProduceFruit;
	public int secondsTimerForTreeToDie;
	[HideInInspector]public bool treeIsDead;
	public int fruitCapacity;
	public List<GameObject> fruitsInstantiatePlace = new List<GameObject>();
	[Space(2)]
	[Header("TREE CURRENT INFO")]
	public int secondsOfTreeAlive;
	public int secondsLeftToProduceNextFruit;
	public bool isSelected;

	public GameObject fruitReadyCanvas;

	// Update is called once per frame
	void Update () 
	{
		if (dragonPlayer == null) {
			dragonPlayer = GameObject.FindGameObjectWithTag ("Player");
		}

		if (fruitReadyCanvas == null) {
			// Instantiate appends "(Clone)" to the name of the new object, so this path only
			// matches a tree model created with Instantiate and never renamed.
			fruitReadyCanvas = GameObject.Find (selfObject.transform.name + "/" + treeName + "(Clone)/TreeFruitReadyCanvas");
		}

		// The flag is cleared at once, so each request starts exactly one growth loop. The loop
		// first runs after 1 s and then once per second.
		if (startTreeGrowing) {
			startTreeGrowing = false;
			InvokeRepeating ("IncrementTreeSize", 1,1);
		}

		// Selection is consumed here. The tree's data is copied into the TreePlantManager statics
		// before the panel is asked to open.
		if (isSelected && currentTreeStage == 2) {
			isSelected = false;

			TreePlantManager.treeSelectedName = treeName;
			TreePlantManager.secondsTimerForTreeToDIe = secondsTimerForTreeToDie;
			TreePlantManager.treeSelectedMaxSecondsToProduceFruit = secondsToProduceFruit;
			TreePlantManager.treeSelectedMaxFruitsCapacity = fruitCapacity.ToString();
			TreePlantManager.treeSelectedFruitsReadyToPick = DataStorage.plantFruitsReady [plantPlaceIndex];
			TreePlantManager.treeSelectedIndex = plantPlaceIndex;

			MainSceneUI.displayTreeSelectedPanel = true;
		}

		if (fruitReadyCanvas == null)
			return;

		// The fruit-ready canvas is shown while at least one fruit is waiting and turned to face
		// the player.
		if (DataStorage.plantFruitsReady [plantPlaceIndex] >= 1) {
			
			if(fruitReadyCanvas)
				fruitReadyCanvas.SetActive (true);
			fruitReadyCanvas.transform.LookAt (dragonPlayer.transform);
		} else {
			fruitReadyCanvas.SetActive (false);
		}
	}

	/// <summary>
	/// Runs once per second while the tree is growing. For example, stage 0 starts at scale 0.2
	/// with stageTimer 10, so it reaches about 0.3 when the stage changes.
	/// </summary>
	void IncrementTreeSize(){
		instantiatedTree.transform.localScale = instantiatedTree.transform.localScale + new Vector3 (0.01f, 0.01f, 0.01f);
		stageTimer--;
	}


	public void ActivatePlantPlace(){
		grid.SetActive (true);
	}

	public void DesactivatePlantPlace(){
		grid.SetActive (false);
		selfObject.SetActive (false);
	}

	// The values of tree type typeID (1 to 7) on this place. Type n bears fruit item n-1, whose
	// name names the tree's prefab.
	public void SetTreeType(int typeID){
		int type = typeID - 1;
		treeName = DataStorage.InventoryItems [type].Name + " Tree";
		secondsToProduceFruit = DataStorage.treeMinutesToProduceFruit [type] * 60;
		secondsTimerForTreeToDie = DataStorage.treeMinutesOfLive [type] * 60;
		fruitCapacity = DataStorage.treeMaxFruitsCapacity [type];
	}

	//NEW TREE
	public void PlantTreeOnPlace(){
		grid.SetActive (false);
		treeIsDead = false;
		// Registers this component so the manager's one-second timer drives it.
		TreePlantManager.instantiatedTrees.Add(gameObject.GetComponent<TreePlantedInfo>());
		instantiatedTree.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
		startTreeGrowing = true;
		currentTreeStage = 0;
		stageTimer = 10;
		secondsOfTreeAlive = 0;
		secondsLeftToProduceNextFruit = secondsToProduceFruit;
		plantPlaceAvailable = false;
		DataStorage.plantPlaceAvailable [plantPlaceIndex] = false;
		DataStorage.treeSecondsAlive [plantPlaceIndex] = 0;
		DataStorage.plantTimeToProduceFruit [plantPlaceIndex] = secondsLeftToProduceNextFruit;
		DataStorage.plantFruitsReady [plantPlaceIndex] = 0;
		DataStorage.treeIsDead [plantPlaceIndex] = false;
	}

	//UPDATE TREES
	public void PlantFromDatabase(){
		treeIsDead = false;
		TreePlantManager.instantiatedTrees.Add(gameObject.GetComponent<TreePlantedInfo>());
		plantPlaceAvailable = false;
		currentTreeStage = 2;
		for (int a = 0; a < fruitCapacity; a++) {
			fruitsInstantiatePlace.Add (GameObject.Find (selfObject.transform.name + "/" + instantiatedTree.name + "/InstantiatedPlaceFruit_" + a));
			fruitsInstantiatePlace [a].SetActive (false);
		}
		for (int b = 0; b < DataStorage.plantFruitsReady [plantPlaceIndex]; b++) {
			fruitsInstantiatePlace [b].SetActive (true);
		}
		grid.SetActive (false);
	}

	//UPDATE TREE
	public void UpdateTreeTimer(){

		if (treeIsDead)
			return;

		// Stages 0 and 1 only wait for the growth countdown. At zero, growth stops and the stage
		// advances.
		if (currentTreeStage < 2) {
			if (stageTimer <= 0) {
				CancelInvoke ("IncrementTreeSize");
				ChangeTreeStage ();
			}
		} else {
		
			// The fruit countdown pauses while the tree is full. It resumes once fruits are
			// picked.
			if (DataStorage.plantFruitsReady [plantPlaceIndex] < fruitCapacity) {
				secondsLeftToProduceNextFruit--;
			}
			if (secondsLeftToProduceNextFruit <= 0) {
				ProduceFruit ();
			}
			DataStorage.plantTimeToProduceFruit [plantPlaceIndex] = secondsLeftToProduceNextFruit;

			if (!treeIsDead) {
				// Lifetime is counted in timer ticks, one per second. With
				// secondsTimerForTreeToDie 600, the tree dies on the 601st tick after reaching
				// stage 2.
				if (secondsTimerForTreeToDie > secondsOfTreeAlive) {
					secondsOfTreeAlive++;
					DataStorage.treeSecondsAlive [plantPlaceIndex] = secondsOfTreeAlive;
				} else {
					treeIsDead = true;
					KillTree ();
				}
			}

			if (grid != null && grid.activeSelf)
				grid.SetActive (false);
		}
	}
		
	/// <summary>
	/// Only the change to stage 1 rebuilds anything. It swaps in a fresh prefab from Resources at
	/// scale 0.4 with a 30-second countdown. The change to stage 2 keeps the current model.
	/// </summary>
	void ChangeTreeStage(){
		currentTreeStage++;

		if (currentTreeStage == 1) {
			Destroy (instantiatedTree);
			stageTimer = 30;
			instantiatedTree = Instantiate (Resources.Load ("Prefabs/Trees, Plants/" + treeName )) as GameObject;
			instantiatedTree.transform.position = this.transform.position;
			instantiatedTree.transform.parent = this.transform;
			instantiatedTree.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
			startTreeGrowing = true;
			secondsLeftToProduceNextFruit = secondsToProduceFruit;

			instantiatedTree.GetComponent<TreeInfo> ().treePlantedParent = this;
			for (int a = 0; a < fruitCapacity; a++) {
				fruitsInstantiatePlace.Add (GameObject.Find (selfObject.transform.name + "/" + instantiatedTree.name + "/InstantiatedPlaceFruit_" + a));
				fruitsInstantiatePlace [a].SetActive (false);
			}
			HideAllFruits ();
		}
	}

	void ProduceFruit(){
		
		if (treeIsDead)
			return;
		
		Debug.Log ("Produce fruit ");
		// The countdown restarts whenever this runs, even when no fruit can be added.
		secondsLeftToProduceNextFruit = secondsToProduceFruit;
		DataStorage.plantTimeToProduceFruit [plantPlaceIndex] = secondsLeftToProduceNextFruit;
		if (DataStorage.plantFruitsReady [plantPlaceIndex] < fruitCapacity) {
			// The current fruit count is the index of the next fruit place to show, so places 0 to
			// count-1 are visible.
			fruitsInstantiatePlace [DataStorage.plantFruitsReady [plantPlaceIndex]].SetActive (true);
			DataStorage.plantFruitsReady [plantPlaceIndex]++;
			Debug.Log ("amount " + DataStorage.plantFruitsReady [plantPlaceIndex]);
		}
	}

	public void HideAllFruits(){
		Debug.Log ("HIDING FRUITS "+plantPlaceIndex);
		if (currentTreeStage == 2) {
			for (int a = 0; a < fruitCapacity; a++) {
				fruitsInstantiatePlace [a].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Frees the slot both here and in DataStorage, then asks the database manager to delete this
	/// index. treeIsDead lets TreePlantManager drop the tree on its next tick.
	/// </summary>
	public void KillTree(){
		
		Debug.Log ("KILL TREE");
		Destroy (instantiatedTree);
		plantPlaceAvailable = true;
		treeIsDead = true;
		fruitsInstantiatePlace.Clear ();
		DataStorage.plantPlaceAvailable [plantPlaceIndex] = true;
		DataStorage.plantTimeToProduceFruit [plantPlaceIndex] = 0;
		DataStorage.plantFruitsReady [plantPlaceIndex] = 0;
		DataStorage.treeIsDead [plantPlaceIndex] = true;
		DatabaseManager.deleteTreeID = plantPlaceIndex;
		DatabaseManager.deleteTreeInfo = true;
		selfObject.SetActive (false);
	}
}
