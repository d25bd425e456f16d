using UnityEngine;

public class TreeInfo : MonoBehaviour {

	[HideInInspector]public TreePlantedInfo treePlantedParent;
	GameObject dragonPlayer;

	/// <summary>
	/// A click selects the tree only when the player is within 1 unit and the tree has reached
	/// stage 2. A click from farther away clears the selection.
	/// </summary>
	void OnMouseDown(){

		if (dragonPlayer == null) {
			dragonPlayer = GameObject.FindGameObjectWithTag ("Player");
		}

		Debug.Log (Vector3.Distance (dragonPlayer.transform.position, transform.position));
		if (Vector3.Distance (dragonPlayer.transform.position, transform.position) < 1) {

			if (treePlantedParent.currentTreeStage == 2) {
				treePlantedParent.isSelected = true;
				TreePlantManager.treeIsSelected = true;
				TreePlantManager.treeSelectedTransform = transform;
			}
		} else {
			treePlantedParent.isSelected = false;
		}
	}
}
