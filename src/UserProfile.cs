using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily task and daily crate panel of the user profile. completeTasksAmount is the count of
/// claimable rewards used for notifications.
/// </summary>
public class UserProfile : MonoBehaviour {

	public MainSceneUI mainUI;
	public GameObject userProfilePanel;
	public GameObject userProfileIconsPanel;
	public GameObject missionsPanel;
	public Button[] dailyTasksCollectButton;
	public Text[] dailyTasksCollectInfoButton;
	public Text[] dailyTasksProgressDisplay;
	public int[] dailyTaskGoals;

	public Button collectDailyCrateButton;
	public Text dailyCrateDescription;
	string tempString;

	public static int completeTasksAmount;
	public Animator userProfileIconsAnimator;
	bool userProfileIconsStatus;

	// Use this for initialization
	void Start () {
		userProfileIconsPanel.SetActive (false);
		userProfileIconsStatus = false;
		GetDailyCrateStatus ();
	}
	
	// Update is called once per frame
	void Update () {
		if (DatabaseManager.updateDailyTaskProgressResponse) {
			DatabaseManager.updateDailyTaskProgressResponse = false;
			SetInforForDailyTasks ();
		}
	}

	/// <summary>
	/// id 0 is the daily crate. Ids 1 and up are task buttons, and the task index is id - 1. For
	/// example, button 8 claims task 7, which gives a crate.
	/// </summary>
	public void ClickCollectDailyReward(int id){


		if (id == 0) {
			DatabaseManager.updateDailyCrateDate = true;
			DataStorage.getDailyFoodCrate = false;
			AddCrateToInventory("Random Crate");
		} else {

			completeTasksAmount--;

			id--;
			Debug.Log ("CLAIM " + id + " DAILY");
			dailyTasksCollectButton [id].interactable = false;
			// -1 marks a task as collected. SetInforForDailyTasks reads this value to lock the
			// button.
			DataStorage.dailyTasksStatus [id] = -1;
			dailyTasksCollectInfoButton [id].text = "Collected";
			DatabaseManager.dailyTaskToUpdateID = id;
			DatabaseManager.updateDailyTaskStatus = true;

			int coinsToAdd = 0;
			string crytalToAdd = string.Empty;

			// Rewards by task index: 7 and 11 give a crate. 0–2 give 20 coins, 3 gives 35, 8, 9
			// and 13 give 25, 10 gives 30, and 12 and 14 give 50. Tasks 4–6 give 3 crystals plus
			// 40 coins.
			if (id == 7 || id == 11) {
				AddCrateToInventory ("Random Crate");
			} else if ((id < 4) ||(id >= 8)) {

				//Eat daily
				if (id == 0 || id == 1 || id == 2) {
					coinsToAdd = 20;
				}
				//Feed
				else if (id == 3) {
					coinsToAdd = 35;
				}
				//Sell
				else if (id == 8 || id == 9 || id == 13) {
					coinsToAdd = 25;
				} else if (id == 10) {
					coinsToAdd = 30;
				} else if (id == 12 || id == 14) {
					coinsToAdd = 50;
				}
				mainUI.receivedItemImage.sprite = Resources.Load<Sprite> ("UI/Sprites/CoinIcon");
				mainUI.receivedItemDescription.text = "You collected <color=#ffff00ff>" + coinsToAdd + "</color> gold coins from your daily task.";
				mainUI.receivedItemPanel.SetActive (true);
				DataStorage.userCoins += coinsToAdd;
			} else if (id >= 4 && id < 7) {
				if (id == 4) {
					crytalToAdd = "Run Crystal";
					// The crystal slots are 6 for Run, 0 for Fly and 9 for Swim.
					DataStorage.crystalAmount [6] += 3;
				} else if (id == 5) {
					crytalToAdd = "Fly Crystal";
					DataStorage.crystalAmount [0] += 3;
				} else if (id == 6) {
					crytalToAdd = "Swim Crystal";
					DataStorage.crystalAmount [9] += 3;
				}
				// The sprite is loaded by crystal name, so each sprite under crystalsImagePath
				// must be named exactly like the crystal.
				mainUI.receivedItemImage.sprite = Resources.Load<Sprite> (DataStorage.crystalsImagePath + crytalToAdd);
				mainUI.receivedItemDescription.text = "You collected <color=#ffff00ff> " + "3 " + crytalToAdd + "s and 40 gold coins" + "</color> from your daily task.";
				mainUI.receivedItemPanel.SetActive (true);
				DataStorage.userCoins += 40;
			}
			AudioManager.itemUsedFromInventoryEnableAudio = true;
		}
		DatabaseManager.reloadNotificationIcon = true;

	}

	/// <summary>
	/// Only "Random Crate" adds an item. Any other name skips straight to the inventory update
	/// flag. Inventory ID 14 is the crate. If several entries carry it, the last one gets the
	/// increment.
	/// </summary>
	void AddCrateToInventory(string itemName){
		Item item = new Item ();
		int itemID;

		//Random Crate
		if (itemName == "Random Crate") {
			itemID = 14;

			int itemPlace = -1;
			for (int a = 0; a < DataStorage.Inventory.Count; a++) {
				if (DataStorage.Inventory [a].ItemID == itemID) {
					itemPlace = a;
				}
			}
			if (itemPlace == -1) {
				//NEW FOOD CRATE ADDED TO INVENTORY
				item.ItemID = itemID;
				item.Name = DataStorage.InventoryItems [itemID].Name;
				item.Value = DataStorage.InventoryItems [itemID].Value;
				item.CostToBuy = DataStorage.InventoryItems [itemID].CostToBuy;
				item.Description = DataStorage.InventoryItems [itemID].Description;
				item.Category = DataStorage.InventoryItems [itemID].Category;
				item.Amount = 1;
				DataStorage.Inventory.Add (item);
			} else {
				//INCREASE ONE TO CURRENT CRATE
				DataStorage.Inventory [itemPlace].Amount += 1;
			}

			mainUI.DisplayReceivedItemPanel (0, itemID, 1);
			DatabaseManager.reloadNotificationIcon = true;
		}
		DatabaseManager.updateUserInventory = true;
		GetDailyCrateStatus ();
	}


	//Set daily night tasks, info from children
	public void SetInforForDailyTasks(){



		// With fewer than 15 task statuses, the database manager is asked to reload the task info,
		// whose answer calls this again.
		if (DataStorage.dailyTasksStatus.Count < 15) {
			DatabaseManager.loadDailyTaskInfo = true;
			return;
		}

		int usedCrystalKinds = 0;

		// The count is rebuilt from scratch on every call, never adjusted incrementally.
		completeTasksAmount = 0; //calculated each time reset to 0

		// Task 13 progress stores which crystal kinds 0–3 were used, one decimal digit each, with
		// kind 0 in the thousands. For example, kinds 0 and 2 give 1010 and a usedCrystalKinds of 2.
		DataStorage.dailyTasksProgress [13] = 0;
		if (DataStorage.crystalKindUsed [0]) {
			usedCrystalKinds++;
			DataStorage.dailyTasksProgress [13] += 1000;
		}
		if (DataStorage.crystalKindUsed [1]) {
			usedCrystalKinds++;
			DataStorage.dailyTasksProgress [13] += 100;
		}
		if (DataStorage.crystalKindUsed [2]) {
			usedCrystalKinds++;
			DataStorage.dailyTasksProgress [13] += 10;
		}
		if (DataStorage.crystalKindUsed [3]) {
			usedCrystalKinds++;
			DataStorage.dailyTasksProgress [13] += 1;
		}

		Debug.Log ("DAILY TASK " + DataStorage.dailyTasksStatus.Count);

		for (int a = 0; a < 15; a++) {

			dailyTasksProgressDisplay [a].text = DataStorage.dailyTasksProgress [a] + " / " + dailyTaskGoals [a];

			//Status = 0 means ready to collect when Progress >= Goal
			dailyTasksCollectInfoButton[a].text = "Collect";
			// Status 0 becomes claimable once progress reaches the goal. Status 1 is always
			// claimable. Any other value locks the button.
			if (DataStorage.dailyTasksStatus [a] == 0) {
				
				if (dailyTaskGoals [a] <= DataStorage.dailyTasksProgress [a]) {
					completeTasksAmount++;
					dailyTasksCollectButton [a].gameObject.SetActive (true);
					dailyTasksCollectButton [a].interactable = true;
				} else {
					dailyTasksCollectButton [a].gameObject.SetActive (false);
				}

			//Epic tasks are always available to claim
			}else if (DataStorage.dailyTasksStatus [a] == 1) {
				dailyTasksCollectButton [a].interactable = true;
				completeTasksAmount++;
			}
			//-1 means already collected
			else {
				dailyTasksCollectButton [a].interactable = false;
			}
		}

		//Crystal Task handler

		if (dailyTaskGoals [13] <= usedCrystalKinds) {
			completeTasksAmount++;
			dailyTasksCollectButton [13].gameObject.SetActive (true);
			dailyTasksCollectButton [13].interactable = true;
		} else {
			dailyTasksCollectButton [13].gameObject.SetActive (false);
		}

		dailyTasksProgressDisplay [13].text = (usedCrystalKinds) + " / " + dailyTaskGoals [13];

		// The loop above labelled every task "Collect", so collected ones are relabelled here.
		for (int a = 0; a < DataStorage.dailyTasksStatus.Count; a++) {
			if (DataStorage.dailyTasksStatus [a] == -1) {
				dailyTasksCollectButton [a].interactable = false;
				dailyTasksCollectInfoButton[a].text = "Complete";
			}
		}

		GetNotificationIconStatus ();
	}

	/// <summary>
	/// The crate button is shown and clickable only while the daily crate is available.
	/// </summary>
	void GetDailyCrateStatus(){
		if (DataStorage.getDailyFoodCrate) {
			dailyCrateDescription.text = "Collect it to get a Crate with a random item inside.";
		} else {
			dailyCrateDescription.text = "Gives you a Crate with a random item inside. (wait until : " + DataStorage.dailyRandomCrateNextDate + " )";
		}
		collectDailyCrateButton.gameObject.SetActive (DataStorage.getDailyFoodCrate);
		collectDailyCrateButton.interactable = DataStorage.getDailyFoodCrate;
	}

	public void CloseUserProfilePanel(){
		userProfilePanel.SetActive (false);
	}

	void GetNotificationIconStatus(){
		Notifications.getNotificationIconStatus = true;
	}

	//Re activate
	public void ChangeUserProfileIconsStatus(){
		userProfileIconsPanel.SetActive (true);
		userProfileIconsStatus = !userProfileIconsStatus;
		userProfileIconsAnimator.SetBool ("DisplayUserProfileIcons", userProfileIconsStatus);
		if (userProfileIconsStatus) {
			Invoke ("HideUserProfileIcons", 5f);
		}
	}

	void HideUserProfileIcons(){
		userProfileIconsStatus = false;
		userProfileIconsAnimator.SetBool ("DisplayUserProfileIcons", userProfileIconsStatus);
	}
}
