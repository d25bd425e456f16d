using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the Text labels of the new-version notice, assigned in the Inspector.
/// </summary>
public class Loader_Trans : MonoBehaviour {

	public Text newVersionAvailableTitle, newVersionDescription, downloadButton;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetNewVersionAvailableTitle(string newVersionAvailableTitle){
	}
}
