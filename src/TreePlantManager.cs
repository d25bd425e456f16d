using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every planted tree from one shared one-second timer and saves tree state every 120
/// seconds.
/// </summary>
public class TreePlantManager : MonoBehaviour {

	public static List<TreePlantedInfo> instantiatedTrees = new List<TreePlantedInfo>();
	public bool timerNeverInitialized;

	public static bool treeIsSelected;
	public static string treeSelectedName;
	public static int secondsTimerForTreeToDIe;
	public static int treeSelectedMaxSecondsToProduceFruit;
	public static string treeSelectedMaxFruitsCapacity;
	public static int treeSelectedFruitsReadyToPick;
	public static int treeSelectedIndex;
	GameObject dragonPlayer;
	public static Transform treeSelectedTransform;
	// The plant places, indexed like the DataStorage tree arrays.
	public TreePlantedInfo[] plantPlaces;

	void Update () {
		// Raised by the dragon's scene start: the trees saved in DataStorage go back on their places.
		if (DataStorage.plantTreesFromDatabase) {
			DataStorage.plantTreesFromDatabase = false;
			PlantTreesFromDatabase ();
		}

		// SecondsTimer and SaveTreeInfo each reschedule themselves, so starting them twice would
		// double their rate. The flag, set in the Inspector, lets them start once, when the first
		// tree registers.
		if (timerNeverInitialized && instantiatedTrees.Count > 0) {
			timerNeverInitialized = false;
			Invoke ("SecondsTimer", 1);
			SaveTreeInfo ();
		}

		if (treeIsSelected) {
			if (treeSelectedTransform != null) {
				// The tree panel closes when the player moves more than 1.5 units from the
				// selected tree.
				if (Vector3.Distance (dragonPlayer.transform.position, treeSelectedTransform.position) > 1.5f) {
					MainSceneUI.hideTreeSelectedPanel = true;
					treeIsSelected = false;
				}
			}
		}

		if (dragonPlayer == null) {
			dragonPlayer = GameObject.FindGameObjectWithTag ("Player");
		}
	}

	/// <summary>
	/// The next tick is scheduled first. Live trees are updated, and dead ones are dropped from the
	/// list instead.
	/// </summary>
	void SecondsTimer(){
		Invoke ("SecondsTimer", 1f);
		for (int a = 0; a < instantiatedTrees.Count; a++) {
			if (!instantiatedTrees [a].treeIsDead) {
				instantiatedTrees [a].UpdateTreeTimer ();
			} else {
				instantiatedTrees.RemoveAt (a);
				a--;
				Debug.Log ("REMOVE");
			}
		}
	}

	/// <summary>
	/// Rebuilds the list of live tree slots to save. A database update is requested only when at
	/// least one live tree exists.
	/// </summary>
	void SaveTreeInfo(){
		Invoke ("SaveTreeInfo", 120);

		bool doUpdate = false;
		DatabaseManager.treeIDsToSave.Clear ();
		for (int a = 0; a < instantiatedTrees.Count; a++) {
			if (!instantiatedTrees [a].treeIsDead) {
				DatabaseManager.treeIDsToSave.Add (instantiatedTrees [a].plantPlaceIndex);
				if (!doUpdate) {
					doUpdate = true;
					DatabaseManager.updateTreeInfo = true;
				}
			}
		}
	}

	/// <summary>
	/// Each live saved tree is put back grown on its plant place, with its type's values and the
	/// saved seconds alive, time to the next fruit and fruits ready.
	/// </summary>
	void PlantTreesFromDatabase(){
		for (int a = 0; a < DataStorage.treeTypeID.Count; a++) {
			if (DataStorage.treeTypeID [a] == 0 || DataStorage.treeIsDead [a]) {
				continue;
			}
			TreePlantedInfo place = plantPlaces [a];
			place.SetTreeType (DataStorage.treeTypeID [a]);
			place.secondsOfTreeAlive = DataStorage.treeSecondsAlive [a];
			place.secondsLeftToProduceNextFruit = DataStorage.plantTimeToProduceFruit [a];
			place.instantiatedTree = Instantiate (Resources.Load ("Prefabs/Trees, Plants/" + place.treeName)) as GameObject;
			place.instantiatedTree.transform.position = place.transform.position;
			place.instantiatedTree.transform.parent = place.transform;
			place.instantiatedTree.GetComponent<TreeInfo> ().treePlantedParent = place;
			place.PlantFromDatabase ();
		}
	}
}
