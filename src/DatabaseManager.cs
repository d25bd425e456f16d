using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DatabaseManager : MonoBehaviour 
{

	public IEnumerator UpdateDailyTaskProgress()
	{
		slotPickUpItems = 0;
		slotSurpriseItems = 0;
		totalDailyProgress = 0;
		while(slotPickUpItems < 3)
		{
			if(DataStorage.isOnDailyTaskType[slotPickUpItems] == 0)
			{
				switch(DataStorage.dailyTaskType[slotPickUpItems])
				{
				case 1:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DataStorage.dailyTaskObjectivesStringArray[1][slotPickUpItems].Contains(DataStorage.choppedLog))
					{
						DailyScript.objectiveProgress[slotPickUpItems] = DataStorage.objectiveProgressPickUpItems;
						switch(slotPickUpItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						}
					}
					else
					{
						slotPickUpItems = 2;
					}
					break;
				case 2:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DataStorage.dailyTaskObjectivesStringArray[1][slotPickUpItems].Contains(DataStorage.plankLog))
					{
						DailyScript.objectiveProgress[slotPickUpItems] = DataStorage.objectiveProgressPickUpItems;
						switch(slotPickUpItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						}
					}
					else
					{
						slotPickUpItems = 2;
					}
					break;
				case 3:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DataStorage.dailyTaskObjectivesStringArray[1][slotPickUpItems].Contains(DataStorage.cobbleStone))
					{
						DailyScript.objectiveProgress[slotPickUpItems] = DataStorage.objectiveProgressPickUpItems;
						switch(slotPickUpItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.objectiveProgressPickUpItems;
							break;
						}
					}
					else
					{
						slotPickUpItems = 2;
					}
					break;
				}
			}
			slotPickUpItems++;
		}

		while(slotSurpriseItems < 3)
		{
			if(DataStorage.isOnDailyTaskType[slotSurpriseItems] == 0)
			{
				switch(DataStorage.dailyTaskType[slotSurpriseItems])
				{
				case 4:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DragonMove.isTouching == true)
					{
						DailyScript.objectiveProgress[slotSurpriseItems] = DataStorage.totalProgressSurpriseItems;
						switch(slotSurpriseItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						}
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
					break;
				case 5:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DragonMove.isTouching == true)
					{
						DailyScript.objectiveProgress[slotSurpriseItems] = DataStorage.totalProgressSurpriseItems;
						switch(slotSurpriseItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						}
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
					break;
				case 6:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DragonMove.isTouching == true)
					{
						DailyScript.objectiveProgress[slotSurpriseItems] = DataStorage.totalProgressSurpriseItems;
						switch(slotSurpriseItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						}
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
					break;
				case 7:
					yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
					if(DragonMove.isTouching == true)
					{
						DailyScript.objectiveProgress[slotSurpriseItems] = DataStorage.totalProgressSurpriseItems;
						switch(slotSurpriseItems)
						{
						case 0:
							DataStorage.firstDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 1:
							DataStorage.secondDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						case 2:
							DataStorage.thirdDailyProgress = DataStorage.totalProgressSurpriseItems;
							break;
						}
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
					break;
                case 8:
                    yield return new WaitUntil(() => DailyScript.buttonContinueClicked == true);
                    if (DragonMove.isTouching == true)
                    {
                        DailyScript.objectiveProgress[slotSurpriseItems] = DataStorage.totalProgressSurpriseItems;
                        switch (slotSurpriseItems)
                        {
                            case 0:
                                DataStorage.firstDailyProgress = DataStorage.totalProgressSurpriseItems;
                                break;
                            case 1:
                                DataStorage.secondDailyProgress = DataStorage.totalProgressSurpriseItems;
                                break;
                            case 2:
                                DataStorage.thirdDailyProgress = DataStorage.totalProgressSurpriseItems;
                                break;
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    break;
            }
			}
			slotSurpriseItems++;
		}

		DailyScript.objectiveProgress[3] = 1;
		DataStorage.fourthDailyProgress = 1;
	}

	public IEnumerator IncrementUserProfileAmount()
	{
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}

		WWWForm newForm = new WWWForm();
		newForm.AddField("sendDataKey", sendDataKey);
		newForm.AddField("randomKey", randomKey);

		string incrementValue = string.Empty;

		switch(DataStorage.actualIncrementType)
		{
		case 0:
			incrementValue = DataStorage.totalChoppedLogs.ToString();
			break;

		case 1:
			incrementValue = DataStorage.totalDugStones.ToString();
			break;

		case 2:
			incrementValue = DataStorage.totalCraftedPlanks.ToString();
			break;

		case 3:
			incrementValue = DataStorage.totalSpawnedSurpriseItems.ToString();
			break;

		case 4:
			incrementValue = DataStorage.totalGrabbedSurpriseItems.ToString();
			break;

		case 5:
			incrementValue = DataStorage.totalSelledItemsOnMarket.ToString();
			break;

		case 6:
			incrementValue = DataStorage.totalSelledTreesOnMarket.ToString();
			break;

		case 7:
			incrementValue = DataStorage.totalNumberOfRareTreesOnMarket.ToString();
			break;

		case 8:
			incrementValue = DataStorage.totalNumberOfEpicTreesOnMarket.ToString();
			break;

		case 9:
			incrementValue = DataStorage.totalNumberOfLegendaryTreesOnMarket.ToString();
			break;

		case 10:
			incrementValue = DataStorage.totalTimesSold.ToString();
			break;

		case 11:
			incrementValue = DataStorage.totalTimePurchased.ToString();
			break;

        case 12:
            incrementValue = DataStorage.totalDuelWins.ToString();
            break;

        case 13:
            incrementValue = DataStorage.totalMemoryWins.ToString();
            break;

        case 14:
            incrementValue = DataStorage.totalMathWins.ToString();
            break;

        case 15:
            incrementValue = DataStorage.totalPlacedBets.ToString();
            break;
        case 16:
            incrementValue = DataStorage.totalWonBets.ToString();
            break;
        case 17:
            incrementValue = DataStorage.totalPuzzles.ToString();
            break;
        case 18:
            incrementValue = DataStorage.totalFeedbackAccepted.ToString();
            break;
        }
			
		newForm.AddField("increment", incrementValue);
		WWW w = new WWW(DataStorage.server + "/IncrementUserTableValue.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		string res = w.text.Trim();
		if(res != "success")
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(IncrementUserProfileAmount());
		}
	}

	public IEnumerator UpdateLastLogin()
	{
		updateLastLogin = false;
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/UpdateLastLogin.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		string res = w.text.Trim();
		if(res != "success")
		{
			updateLastLogin = true;
		}
	}

	public IEnumerator UpdateUserInventory()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("userLogID", DataStorage.userInventoryLogID);
		newForm.AddField("userWoodBlockID", DataStorage.userInventoryWoodBlockID);
		newForm.AddField("userStoneID", DataStorage.userInventoryStoneID);
		newForm.AddField("userPlankID", DataStorage.userInventoryPlanksID);
		newForm.AddField("userFruit-1", DataStorage.userInventoryFruitID[0]);
		newForm.AddField("userFruit-2", DataStorage.userInventoryFruitID[1]);
		newForm.AddField("userFruit-3", DataStorage.userInventoryFruitID[2]);
		newForm.AddField("userFruit-4", DataStorage.userInventoryFruitID[3]);
		newForm.AddField("userFruit-5", DataStorage.userInventoryFruitID[4]);
		WWW w = new WWW(DataStorage.server + "/UpdateUserInventory.php", newForm);

		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		string res = w.text.Trim();
		if(res != "success")
		{
			StartCoroutine(UpdateUserInventory());
		}
	}

	public IEnumerator UpdateNewPassword()
	{
		updateNewPassword = false;
		updateNewPasswordStatus = -1;

		WWWForm newForm = new WWWForm();
		newForm.AddField("sendData_0", DataStorage.userEmail);
		newForm.AddField("sendData_1", SplashScreen.recoveryKeyCode);
		newForm.AddField("sendData_2", SplashScreen.newPasswordForUser);
		WWW w = new WWW(DataStorage.server + "/UpdateNewPassword.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim(); 
		if(!res.Contains("error") && res != string.Empty)
		{
			updateNewPasswordStatus = 1;
		}
		else
		{
			updateNewPasswordStatus = -2;
		}
		Debug.Log(res + " NEW PASSWORD STATUS ");
	}

	public IEnumerator UpdateTutorialProgress()
	{
		saveTutorialProgress = false;
		CreateRandomKeyBasedOnTime();

		WWWForm newForm = new WWWForm();

		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("tutorial_step", DataStorage.tutorialStep);
		WWW w = new WWW(DataStorage.server + "/SaveTutorialProgress.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log(res + " Saving Progress");
	}

	public IEnumerator UpdateDragonVariables()
	{
		updateDragonVariablesTimer = 30;
		updateDragonVariablesCounter = 1;
		string res = string.Empty;

		do
		{
		yield return new WaitForSeconds(2);

		yield return new WaitForSeconds(updateDragonVariablesTimer);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("dragonLives", DataStorage.dragonLives);
		newForm.AddField("dragonEnergy", DataStorage.dragonEnergy);
		newForm.AddField("dragonHunger", DataStorage.dragonHunger);
		newForm.AddField("dragonMood", DataStorage.dragonMood);
		WWW w = new WWW(DataStorage.server + "/UpdateDragonVariables.php", newForm);

		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		res = w.text.Trim();
		Debug.Log(res + " UPDATE VARIABLES");
		}while(res != "success");
	}

	public IEnumerator UpdatePickUpItemsDate()
	{
		DataStorage.allowRandomSpawnInWorld = false;
		updatePickUpItemsDate = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/UpdatePickUpItemsDate.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(w.error != null)
		{
			Debug.LogError(w.error);
		}
		
		string res = w.text.Trim();
		if(res != "success")
		{
			updatePickUpItemsDate = true; 
		}
		else
		{
			DataStorage.dailyPickUpItemsDateAlreadyUpdated = true; 
		}
	}

	public IEnumerator UpdateDailyCrateDate()
	{
		Debug.Log("SAVE DATA");
		DataStorage.getDailyFoodCrate = false;
		updateDailyCrateDate = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/UpdateDailyCrateDate.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(w.error != null)
		{
			Debug.LogError(w.error);
		}
		
		string res = w.text.Trim();
		if(res != "success")
		{
			updateDailyCrateDate = true; 
		}
	}

	public IEnumerator DeleteOfferFromMarket()
	{
		CreateRandomKeyBasedOnTime();

		WWWForm newForm = new WWWForm();
		newForm.AddField("marketID", DataStorage.selectedOptionID);
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/DeleteOfferFromMarket.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
	}

	public IEnumerator DeleteTreeInfo()
	{
		CreateRandomKeyBasedOnTime();

		WWWForm newForm = new WWWForm();
		newForm.AddField("treeID", DataStorage.selectedPlantPosition + 1);
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/DeleteTreeInfo.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
	}

	public IEnumerator CreateRandomKey()
	{
		WWWForm newForm = new WWWForm();
		WWW w = new WWW(DataStorage.server + "/CreateRandomKeyForApi.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		string res= w.text.Trim();

		int pos = res.IndexOf("_");
		keyRequestStep = res.Substring(0, pos);
		randomKey = res.Substring(pos+1);
		
		isCreatingRandomKey = false;
	}

	public IEnumerator CreateMarketOfferForItem()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("itemType", DataStorage.selectedMarketItemType);
		newForm.AddField("itemID", DataStorage.selectedMarketItemID);
		newForm.AddField("price", DataStorage.selectedMarketItemPrice);
		newForm.AddField("currency", DataStorage.selectedMarketItemCurrency);
		newForm.AddField("amount", DataStorage.selectedMarketItemAmount);
		WWW w = new WWW(DataStorage.server + "/saveSellOfferToMarket.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		string res = w.text.Trim();
	}

	public IEnumerator CreateNewTree()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("treeID", (DataStorage.selectedPlantPosition + 1).ToString());
		newForm.AddField("treeType", DataStorage.plantTypeSeed[DataStorage.selectedPlantPosition]);
		newForm.AddField("secondsAlive", DataStorage.treeSecondsAlive[DataStorage.selectedPlantPosition]);
		newForm.AddField("wateredToday", DataStorage.plantWateredToday[DataStorage.selectedPlantPosition]);
		newForm.AddField("timeToProduceFruit", DataStorage.plantTimeToProduceFruit[DataStorage.selectedPlantPosition]);
		newForm.AddField("fruitsReady", DataStorage.plantFruitsReady[DataStorage.selectedPlantPosition]);
		newForm.AddField("fruitInsideCocoon", DataStorage.treeFruitInsideCocoon[DataStorage.selectedPlantPosition]);
        newForm.AddField("uniqueState", DataStorage.treeUniqueState[DataStorage.selectedPlantPosition]);
        newForm.AddField("sapling", DataStorage.treeSapling[DataStorage.selectedPlantPosition]);
        newForm.AddField("isDead", DataStorage.treeIsDead[DataStorage.selectedPlantPosition].ToString());
		WWW w = new WWW(DataStorage.server + "/saveNewTree.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
	}

    public IEnumerator CreateDragonOnGraveyard()
    {
        CreateRandomKeyBasedOnTime();
        WWWForm newForm = new WWWForm();
        newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
        WWW w = new WWW(DataStorage.server + "/SaveDragonOnGraveyard.php", newForm);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        string res = w.text.Trim();
        Debug.Log("GRAVEYARD RESPONSE " + res);
    }

    void DisplayErrorOnLoading()
	{
		CancelInvoke("DisplayErrorOnLoading");
		errorLoadingAccount = true;
		DataStorage.dataSuccessfullyLoaded[0] = false;
		StartCoroutine(LoadDragonData());
	}
	
	public IEnumerator ReloadCrystalsData()
	{
		reloadCystalDataStatus = false;
		while(sendToLoginScreen == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		WWW w = new WWW(DataStorage.server + "/ReloadCrystalsData.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != string.Empty && res != "error")
        {
            string[] crystalData = res.Split('|');

            for (int i = 0; i <= 3; i++)
            {
                crystalData[i] = crystalData[i].Remove(0, 0);
            }

            DataStorage.userCrystalTypeA = int.Parse(crystalData[0]);
            DataStorage.userCrystalTypeB = int.Parse(crystalData[1]);
            DataStorage.userCrystalTypeC = int.Parse(crystalData[2]);
            DataStorage.userCrystalTypeD = int.Parse(crystalData[3]);
            reloadCystalDataStatus = true;
        }
		else
		{
			StartCoroutine(ReloadCrystalsData());
		}
	}


	public IEnumerator ReloadCoinsData()
	{
		reloadCoinsData = false;
		reloadCoinsDataStatus = false;
		CreateRandomKeyBasedOnTime();

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/ReloadCoinsData.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		string res = w.text.Trim();
		if(res != string.Empty && res != "error")
		{
			if(int.Parse(res) >= 0)
			{
				DataStorage.userCoins = int.Parse(res);
			}
			Debug.Log("Coins " + res);
			reloadCystalDataStatus = true;
		}
		else
		{
			StartCoroutine(ReloadCoinsData());
		}
	}

	public IEnumerator ReloadEmeraldsData()
	{
		reloadEmeraldsData = false;
		reloadEmeraldDataStatus = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/ReloadEmeraldsData.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != string.Empty && res != "error")
		{
			if(int.Parse(res) >= 0)
			{
				DataStorage.userEmeralds = int.Parse(res);
			}
			Debug.Log("Emeralds " + res);
			reloadEmeraldDataStatus = true;
		}
		else
		{
			StartCoroutine(ReloadEmeraldsData());
		}
	}

	public IEnumerator AbandonDragon()
	{
		abandonDragon = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/AbandonDragon.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		if(w.error != null)
		{
			Debug.LogError(w.error);
		}

		string res = w.text.Trim();
		if(res != "error")
		{
			ScenesLoader.loadEggScene = true;
		}
		else
		{
			abandonDragon = true;
		}
	}

	public IEnumerator ClaimAllMarketSales()
	{
		claimAllMarketSales = false;
		claimAllMarketSalesResponse = false;
		claimAllMarketSalesSuccess = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/ClaimAllMarketSales.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log("TOTAL ON ALL SALES" + res);
		if(!res.Contains("error") && res.Length > 0)
		{
			claimAllMarketSalesResponse = true;
			claimAllMarketSalesSuccess = true;
			if(int.Parse(res) > 0)
			{
				DataStorage.selectedMarketNotificationCoinsAmount = int.Parse(res);
				DataStorage.userCoins += DataStorage.selectedMarketNotificationCoinsAmount;
			}
		}
		else
		{
			claimAllMarketSales = true;
		}
	}

	public IEnumerator CollectMinigameNotification()
	{
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("notificationID", DataStorage.notificationIDToCollectReward);
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/CollectMinigameNotification.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res= w.text.Trim();
	}
	
	public IEnumerator SaveDragonEggInitialData()
	{
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField(UnityWebRequest.kHttpHeaderContentType, DataStorage.userDragonDatabaseID);
		newForm.AddField("dragonName", DataStorage.userDragonName);
		newForm.AddField("firstMatColor", DataStorage.userDragonFirstMaterialColor);
		newForm.AddField("secondMatColor", DataStorage.userDragonSecondMaterialColor);
		newForm.AddField("thirdMatColor", DataStorage.userDragonThirdMaterialColor);
		newForm.AddField("fourthMatColor", DataStorage.userDragonFourthMaterialColor);
		newForm.AddField("eyesMaterialIndex", DataStorage.userDragonEyesMaterialIndex);
		WWW w = new WWW(DataStorage.server + "/saveDragonEggInitialData.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log(res);
	}

	public IEnumerator SaveDuelReward()
	{
		CreateRandomKeyBasedOnTime();
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/SaveDuelReward.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log(res);
	}

	void ReloadMainScene()
	{
		ScenesLoader.loadMainScene = true;
	}

	public IEnumerator InventoryCrystalRequest()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("amount-1", UserInventory.amountForCrystalRewards[0]);
		newForm.AddField("amount-2", UserInventory.amountForCrystalRewards[1]);
		newForm.AddField("amount-3", UserInventory.amountForCrystalRewards[2]);
		newForm.AddField("amount-4", UserInventory.amountForCrystalRewards[3]);
		
		WWW w = new WWW(DataStorage.server + "/InventoryCrystalRequest.php", newForm);
		
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log("CRYSTAL " + res);
	}

	public IEnumerator InventoryItemRequest()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("amount-1", UserInventory.amountForItemRewards[0]);
		newForm.AddField("amount-2", UserInventory.amountForItemRewards[1]);
		newForm.AddField("amount-3", UserInventory.amountForItemRewards[2]);
		newForm.AddField("amount-4", UserInventory.amountForItemRewards[3]);
		newForm.AddField("amount-5", UserInventory.amountForItemRewards[4]);
		newForm.AddField("amount-6", UserInventory.amountForItemRewards[5]);
		newForm.AddField("amount-7", UserInventory.amountForItemRewards[6]);
		newForm.AddField("amount-8", UserInventory.amountForItemRewards[7]);
		newForm.AddField("amount-9", UserInventory.amountForItemRewards[8]);
		newForm.AddField("amount-10", UserInventory.amountForItemRewards[9]);
		
		WWW w = new WWW(DataStorage.server + "/InventoryItemRequest.php", newForm);
		
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log("ITEM " + res);
	}

	public IEnumerator ReloadInventory()
	{
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		WWW w = new WWW(DataStorage.server + "/ReloadInventory.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		
		if(res != null)
		{
			string[] inventoryData = res.Split('|');
			
			int n = inventoryData.Length;
			if(n < 14)
			{
				Array.Resize(ref inventoryData, 14);
			}
			
			for(int i = 0; i <= 13; i++)
			{
				if(i < n)
				{
					inventoryData[i] = inventoryData[i].Remove(0, 0);
				}
				else
				{
					Debug.Log("setting " + i + " to 0");
					inventoryData[i] = "0";
				}
			}
			
			DataStorage.userInventoryLogID = inventoryData[0];
			DataStorage.userInventoryWoodBlockID = inventoryData[1];
			DataStorage.userInventoryStoneID = inventoryData[2];
			DataStorage.userInventoryPlanksID = inventoryData[3];
			DataStorage.userInventoryFruitID[0] = inventoryData[4];
			DataStorage.userInventoryFruitID[1] = inventoryData[5];
			DataStorage.userInventoryFruitID[2] = inventoryData[6];
			DataStorage.userInventoryFruitID[3] = inventoryData[7];
			DataStorage.userInventoryFruitID[4] = inventoryData[8];
			DataStorage.userCrystalTypeA = int.Parse(inventoryData[9]);
			DataStorage.userCrystalTypeB = int.Parse(inventoryData[10]);
			DataStorage.userCrystalTypeC = int.Parse(inventoryData[11]);
			DataStorage.userCrystalTypeD = int.Parse(inventoryData[12]);
			
		}
	}

	public IEnumerator SaveDragonVitalAfterOfflineTimesData()
	{
		yield return new WaitForEndOfFrame();
		
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("dragonID", DataStorage.userDragonDatabaseID);
		WWW w = new WWW(DataStorage.server + "/UpdateUserVitalsBeforeQuit.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		string res = w.text.Trim(); 
		Debug.Log(res);
	}

	public IEnumerator SendRecoveryKeyToAnAccount()
	{
		sendRecoveryKeyToAnAccount = false;
		sendRecoveryKeyToAccountStatus = -1;

		WWWForm newForm = new WWWForm();
		newForm.AddField("sendData_0", DataStorage.userEmail);
		newForm.AddField("sendData_1", DataStorage.EncryptedRecoveryKey);
		WWW w = new WWW(DataStorage.server + "/SendRecoveryKeyToAnAccount.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim(); 
		if(!res.Contains("error") && res != string.Empty)
		{
			sendRecoveryKeyToAccountStatus = 1;
		}
		else
		{
			sendRecoveryKeyToAccountStatus = -2;
		}
		Debug.Log(res + " RECOVERY STATUS ");
	}

	public IEnumerator VerifyRecoveryKeyCode()
	{
		verifyRecoveryKeyCode = false;
		verifyRecoveryKeyCodeStatus = -1;
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("sendData_0", DataStorage.userEmail);
		newForm.AddField("sendData_1", SplashScreen.recoveryKeyCode);
		WWW w = new WWW(DataStorage.server + "/VerifyRecoveryKeyCode.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim(); 
		if(!res.Contains("error") && res != string.Empty)
		{
			verifyRecoveryKeyCodeStatus = 1;
		}
		else
		{
			verifyRecoveryKeyCodeStatus = -2;
		}
		Debug.Log(res + " ACCOUNT FOUNDED STATUS ");
	}

	public IEnumerator SaveFeedback()
	{
		saveFeedback = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("feedbackContent", Settings.feedbackContent);
		WWW w = new WWW(DataStorage.server + "/CreateFeedback.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log(res + " CreateFeedback");
	}

	public IEnumerator SaveDragonStatsProgress()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("id", DataStorage.userDragonDatabaseID);
		newForm.AddField("runSpeed", DataStorage.dragonRunSpeedLevel);
		newForm.AddField("flySpeed", DataStorage.dragonFlySpeedLevel);
		newForm.AddField("swimSpeed", DataStorage.dragonSwimSpeedLevel);
		newForm.AddField("totalExp", DataStorage.totalUserExperience);
		newForm.AddField("level", DataStorage.dragonLevel);
		newForm.AddField("stamina", DataStorage.dragonStamina);
		WWW w = new WWW(DataStorage.server + "/SaveDragonStatsProgress.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim(); 
		
		Debug.Log(res + " SUCCESS STATS");
	}

	public IEnumerator ItemPurchaseOnStoreRequest()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("key", DataStorage.receiptKeyData);
		newForm.AddField("signature", DataStorage.receiptSignatureData);
		newForm.AddField("amount", DataStorage.OpenCratePerPlayer);
		
		WWW w = new WWW(DataStorage.server + "/InventoryitemPurchaseOnStoreRequest.php", newForm);
		
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		string res = w.text.Trim();
		Debug.Log("ITEM PURCHASE RESULT " + res);
	}

	public IEnumerator CrystalPurchaseOnStoreRequest()
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);
		
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("key", DataStorage.receiptKeyData);
		newForm.AddField("signature", DataStorage.receiptSignatureData);
		newForm.AddField("amount", DataStorage.catchCrystalPerPlayer);
		
		WWW w = new WWW(DataStorage.server + "/InventoryCrystalPurchaseOnStoreRequest.php", newForm);
		
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		Debug.Log("CRYSTAL PURCHASE RESULT " + res);
	}

	public IEnumerator LoadAllDragonsWithSameStageMinigame()
	{
		isCreatingRandomKey = true;
		while(isCreatingRandomKey == true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("dragonStage", DataStorage.dragonStageBeforeMinigameStart);
		WWW w = new WWW(DataStorage.server + "/LoadAllDragonsWithSameStageMinigame.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim().ToString();
		ClearAllMinigameOpponentsLists();
		
		if(res != "no_match")
		{
			string[] loadAllDragonGeneral = res.Split('}');
			int n = loadAllDragonGeneral.Length;
			
			for(int i = 0; i < n; i++)
			{
				string[] loadAllDragonData = loadAllDragonGeneral[i].Split('|');
				
				DataStorage.dragonsSimilarStageDatabaseID.Add(int.Parse(loadAllDragonData[0]));
				DataStorage.dragonsSimilarStageNames.Add(loadAllDragonData[1]);
				DataStorage.dragonsSimilarStageLevel.Add(int.Parse(loadAllDragonData[2]));
				DataStorage.dragonsSimilarStageRunLevel.Add(int.Parse(loadAllDragonData[3]));
				DataStorage.dragonsSimilarStageStamina.Add(int.Parse(loadAllDragonData[4]));
				DataStorage.dragonsSimilarStageTotalExp.Add(int.Parse(loadAllDragonData[5]));
				DataStorage.dragonsSimilarStageFlyLevel.Add(int.Parse(loadAllDragonData[6]));
				DataStorage.dragonsSimilarStageSwimLevel.Add(int.Parse(loadAllDragonData[7]));
				DataStorage.dragonsSimilarStageDragonType.Add(int.Parse(loadAllDragonData[8]));
				DataStorage.dragonsSimilarStageFirstMatColor.Add(loadAllDragonData[9]);
				DataStorage.dragonsSimilarStageSecondMatColor.Add(loadAllDragonData[10]);
				DataStorage.dragonsSimilarStageThirdMatColor.Add(loadAllDragonData[11]);
				DataStorage.dragonsSimilarStageFourthMatColor.Add(loadAllDragonData[12]);
				DataStorage.dragonsSimilarStageEyesMaterialIndex.Add(int.Parse(loadAllDragonData[13]));
				
				minigameDragonAmount++;
			}
			if(DataStorage.lastOpponentId >= n)
			{
				DataStorage.lastOpponentId = 0;
			}
		}
		else
		{
			if(minigameDragonAmount == 0)
			{
				minigameDragonAmount = 1;
				loadedWithNoMatchingLevelPartners = true;
			}
		}
	}

	void ClearAllMinigameOpponentsLists()
	{
		DataStorage.dragonsSimilarStageDatabaseID.Clear();
		DataStorage.dragonsSimilarStageNames.Clear();
		DataStorage.dragonsSimilarStageLevel.Clear();
		DataStorage.dragonsSimilarStageRunLevel.Clear();
		DataStorage.dragonsSimilarStageStamina.Clear();
		DataStorage.dragonsSimilarStageTotalExp.Clear();
		DataStorage.dragonsSimilarStageFlyLevel.Clear();
		DataStorage.dragonsSimilarStageSwimLevel.Clear();
		DataStorage.dragonsSimilarStageDragonType.Clear();
		DataStorage.dragonsSimilarStageFirstMatColor.Clear();
		DataStorage.dragonsSimilarStageSecondMatColor.Clear();
		DataStorage.dragonsSimilarStageThirdMatColor.Clear();
		DataStorage.dragonsSimilarStageFourthMatColor.Clear();
		DataStorage.dragonsSimilarStageEyesMaterialIndex.Clear();
	}

	void SetDragonForDuelMinigame()
	{
		loadDragonForDuelMinigame = false;
		
		StartCoroutine(LoadOpponentHealthPointsForDuel(0));
	}
	
	public IEnumerator LoadOpponentHealthPointsForDuel(int id)
	{
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("sendData", DataStorage.dragonsSimilarStageDatabaseID[DataStorage.lastOpponentId]);
		WWW w = new WWW(DataStorage.server + "/LoadOpponentHealthPointsForDuel.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim().ToString();
		
		if(res != "no_match")
		{
			DataStorage.minigamePlayerHealthPoints = int.Parse(res);
			StartCoroutine(DuelMinigameScript.instance.UpdateDuelMinigameInformation());
		}
		else
		{
			StartCoroutine(DuelMinigameScript.instance.UpdateDuelMinigameInformation());
		}
	}
	public IEnumerator PurchaseWithEmeralds()
	{
		purchaseWithEmeralds = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("itemID", DataStorage.selectedLootId);
		newForm.AddField("emeraldPrice", DataStorage.selectedCratePrice);
		WWW w = new WWW(DataStorage.server + "/PurchaseWithEmeralds.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(!res.Contains("error") && res.Length > 0)
		{
		string[] inventoryData = res.Split('|');
		
		float n = inventoryData.Length;
		
		for(int i = 0; i < (float)n; i++)
		{
			inventoryData[i] = inventoryData[i].Remove(0, 0);
		}
			StartCoroutine(ReloadEmeraldsData());
		}
		else
		{
			purchaseWithEmeralds = true;
		}
	}

	public IEnumerator PurchaseOnGlobalMarket()
	{
		gasPurchaseOnGlobalMarket = false;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("marketID", DataStorage.selectedOptionID);
		newForm.AddField("itemType", DataStorage.selectedMarketItemType);
		newForm.AddField("itemId", DataStorage.selectedMarketItemID);
		newForm.AddField("sellerUserId", DataStorage.selectedMarketItemFromUserID);
		WWW w = new WWW(DataStorage.server + "/PurchaseOnGlobalMarket.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(!res.Contains("error") && res.Length > 0)
		{
			if(DataStorage.selectedMarketItemType == "tree")
			{
				DataStorage.isSelectingPlantPosition = true;
				StartCoroutine(ReportUploader.instance.UploadMarketPlantPurchaseReport());
			}
			else
			{
				StartCoroutine(ReportUploader.instance.UploadMarketCratePurchaseReport());
			}
			
			if(DataStorage.selectedOptionMarketType == 4)
			{
				DataStorage.selectedOptionMarketType = 0;
			}
			
			MarketScript.instance.ReloadWithWaitTime();
			StartCoroutine(ReloadCoinsData());
		}
		else
		{
			gasPurchaseOnGlobalMarket = true;
		}
	}

	public IEnumerator LoadDragonHighscore()
	{
		loadHighscoreStatus = 0;
		yield return new WaitUntil(()=> isCreatingRandomKey == false);

		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		WWW w = new WWW(DataStorage.server + "/UpdateDragonHighscore.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != null && res != "error")
		{
			loadHighscoreStatus = 1;
			string[] highscoreDragonData = res.Split('}');
			int n = highscoreDragonData.Length;
			for(int i = 0; i < n; i++)
			{
				string[] splittedDragonDataInformation = highscoreDragonData[i].Split('|');
				if(splittedDragonDataInformation[0] != string.Empty)
				{
					highscoreDragonName.Add(splittedDragonDataInformation[0]);
					highscoreDragonType.Add(splittedDragonDataInformation[1]);
					highscorePoints.Add(splittedDragonDataInformation[2]);
					highscoreDragonStage.Add(splittedDragonDataInformation[3]);
					highscoreDragonFirstColor.Add(splittedDragonDataInformation[4]);
					highscoreDragonSecondColor.Add(splittedDragonDataInformation[5]);
					highscoreDragonThirdColor.Add(splittedDragonDataInformation[6]);
					highscoreDragonFourthColor.Add(splittedDragonDataInformation[7]);
					highscoreDragonDutyWins.Add(splittedDragonDataInformation[8]);
					highscoreDragonMemoryWins.Add(splittedDragonDataInformation[9]);
					highscoreDragonMathWins.Add(splittedDragonDataInformation[10]);
					highscoreDragonRun.Add(splittedDragonDataInformation[11]);
					highscoreDragonFly.Add(splittedDragonDataInformation[12]);
					highscoreDragonSwim.Add(splittedDragonDataInformation[13]);
					highscoreDragonLevel.Add(splittedDragonDataInformation[14]);
					highscoreDragonEyesMeshID.Add(splittedDragonDataInformation[15]);
				}
			}
		}
		else
		{
			loadHighscoreStatus = 2;
		}
	}

	public IEnumerator LoadUserHighscores()
	{
		UserInventory.loadAllUserHighscoreStatus = 0;
		yield return new WaitUntil(()=> isCreatingRandomKey == false);
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", randomKey);
		newForm.AddField("sendData", DataStorage.userHighscoreSortingFilter);
		newForm.AddField("offset", HighscoreScript.playerOffset);
		WWW w = new WWW(DataStorage.server + "/LoadPlayerHighscore.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != null && res != "error")
		{
			UserInventory.loadAllUserHighscoreStatus = 1;
			
			string[] highscoreUserData = res.Split('}');
			int n = highscoreUserData.Length;
			for(int i = 0; i < n; i++)
			{
				string[] splittedUserDataInformation = highscoreUserData[i].Split('|');
				if(splittedUserDataInformation[0] != string.Empty)
				{
					userHighscoreName.Add(splittedUserDataInformation[0]);
					guildHighscoreName.Add(splittedUserDataInformation[1]);
					if(DataStorage.userBadgeId >= 9)
					{
						userRarityDisplayed[i] = int.Parse(splittedUserDataInformation[2]);
						badgeHighscoreRarity.Add(userRarityDisplayed[i]);
					}
					else
					{
						userRarityDisplayed[i] = DataStorage.userBadgeId;
						badgeHighscoreRarity.Add(userRarityDisplayed[i]);
					}
					userHighscorePoints.Add(splittedUserDataInformation[3]);
					badgeHighscorePoints.Add(splittedUserDataInformation[4]);
					badgeHighscoreAmountOnShowcase.Add(splittedUserDataInformation[5]);
					badgeHighscoreMemebers.Add(splittedUserDataInformation[6]);
					if(splittedUserDataInformation[7] == "1")
					{
						badgeHighscoreIsMaxGuild.Add(true);
					}
					else
					{
						badgeHighscoreIsMaxGuild.Add(false);
					}
				}
			}
		}
		else
		{
			UserInventory.loadAllUserHighscoreStatus = 2;
		}
	}

	public IEnumerator GetActualPlayerRankOnLeaderboard()
	{
		getActualPlayerRankOnLeaderboard = false;
		playerRankOnLeaderboard = string.Empty;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("sendData", DataStorage.leaderboardSearchValue);
		WWW w = new WWW(DataStorage.server + "/GetPlayerScoreOnHighscore.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != null && res != "error")
		{
			playerRankOnLeaderboard = res;
		}
		else
		{
			getActualPlayerRankOnLeaderboard = true;
		}
	}

	public IEnumerator GetActualPlayerUserRankOnLeaderboard()
	{
		getActualPlayerUserRankOnLeaderboard = false;
		playerRankOnLeaderboard = string.Empty;
		CreateRandomKeyBasedOnTime();
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		newForm.AddField("sendData", DataStorage.leaderboardSearchValue);
		WWW w = new WWW(DataStorage.server + "/GetPlayerUserScoreOnHighscore.php", newForm);
		while (!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		string res = w.text.Trim();
		if(res != null && res != "error")
		{
			playerRankOnLeaderboard = res;
		}
		else
		{
			getActualPlayerUserRankOnLeaderboard = true;
		}
	}

	private void CreateRandomUserIdCode()
	{
		for( int i = 0; i < 4; i ++ ) 
			otherPlayerUserID += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
	}

	void CalculateOfflineTime()
	{
		Debug.Log("CALCULATE OFFLINE TIME");
		
		DataStorage.isOnLoginScreen = false; 
		
		Debug.Log(DataStorage.loginDate + " " + DataStorage.lastSavedDate);
		
		DateTime now = DateTime.Parse(DataStorage.loginDate);
		DateTime lastQuit = DateTime.Parse(DataStorage.lastSavedDate);
		
		DataStorage.minutesFromLastLogin = (int)(now - lastQuit).TotalMinutes;

		Debug.Log("Minutes since last login " + DataStorage.minutesFromLastLogin);
		
		if(DataStorage.minutesFromLastLogin <= 0)
		{
			DataStorage.minutesFromLastLogin = 1;
		}

		if(DataStorage.minutesFromLastLogin > 2)
		{
			DataStorage.offlineNotificationDescription.Add(DataStorage.minutesFromLastLogin + " Minutes has passed since your last login");
		}
		
		int fruitsProducedOrConsumed = 0;
		
		if(DataStorage.dragonStage == 1)
		{
			fruitsProducedOrConsumed = DataStorage.minutesFromLastLogin/100;
			DataStorage.dragonMood -= fruitsProducedOrConsumed;
			DataStorage.dragonHunger -= 0.05f*DataStorage.minutesFromLastLogin;
			if(0.05f * DataStorage.minutesFromLastLogin >= 1)
			{
					string offlineNotification;
				if(DataStorage.dragonMaxHungerPoints <= (0.05f*DataStorage.minutesFromLastLogin))
				{
					offlineNotification = DataStorage.dragonMaxHungerPoints.ToString();
				}
				else
				{
					offlineNotification = (0.05f * DataStorage.minutesFromLastLogin).ToString();
				}
				DataStorage.offlineNotificationDescription.Add("Your dragon lose " + offlineNotification + " Hunger Points");
			}
			if(DataStorage.dragonEnergy < 100)
            {
                DataStorage.dragonEnergy += (DataStorage.minutesFromLastLogin / 5);
				DataStorage.energyFiveMinutesTimer = 300 - ((DataStorage.minutesFromLastLogin % 5) * 60);
				if((DataStorage.minutesFromLastLogin / 5) >= 1)
				{
					DataStorage.offlineNotificationDescription.Add("Your dragon restores " + (DataStorage.minutesFromLastLogin/5) + " Energy Points");
				}
			}
			
			if(DataStorage.dragonEnergy >= 100)
			{
				DataStorage.dragonEnergy = 100;
			}
			
			if(DataStorage.dragonHunger < 0)
			{
				DataStorage.dragonLives -= 1;
				DataStorage.dragonMood -= 50;
				DragonMood.updateMoodPoints = true;
				DataStorage.offlineNotificationDescription.Add("Your dragon lose a heart.");
				if(DataStorage.dragonLives <= 0)
				{
					StartCoroutine(CreateDragonOnGraveyard());
					DataStorage.dragonStage = -1;
					DataStorage.dragonIsDead = true;
					DataStorage.offlineNotificationDescription.Add("Your dragon died.");
				}
				DataStorage.dragonHunger = 0.1f;
				DataStorage.displayDragonLoseHeart = true;
				DataStorage.displayDragonStarvingEventPanel = true;
			}
		}
		saveDragonVitalsData = true;
		int totalTimeOfflineAdded;
		totalTimeOfflineAdded = DataStorage.minutesFromLastLogin * 60;
		
		if(DataStorage.amountOfTreesPlanted > 0)
		{
			for(int i = 0; i < DataStorage.treeTypeID.Count; i++)
			{
				if(DataStorage.treeIsDead[i] == false)
				{
					if((totalTimeOfflineAdded + DataStorage.treeSecondsAlive[i]) >= (DataStorage.treeMinutesOfLive[DataStorage.treeTypeID[i] - 1] * 60))
					{
						Debug.Log("KILL TREE BY OLD " + (totalTimeOfflineAdded + DataStorage.treeSecondsAlive[i]) + " / " + (DataStorage.treeMinutesOfLive[DataStorage.treeTypeID[i] - 1] * 60));
						DataStorage.plantPlaceAvailable[i] = false;
						DataStorage.treeIsDead[i] = true;
					}
					else
					{
						DataStorage.treeSecondsAlive[i] += totalTimeOfflineAdded;
						if(DataStorage.plantTimeToProduceFruit[i] == 0)
						{
							DataStorage.plantTimeToProduceFruit[i] = (DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1] * 60);
						}
						if(DataStorage.plantTimeToProduceFruit[i] > totalTimeOfflineAdded)
						{
							Debug.Log("ADD TIME TO FRUIT PRODUCTION " + DataStorage.plantTimeToProduceFruit[i] + " - " + totalTimeOfflineAdded + " = " + (DataStorage.plantTimeToProduceFruit[i] - totalTimeOfflineAdded));
							DataStorage.plantTimeToProduceFruit[i] -= totalTimeOfflineAdded;
						}
						else
						{
							Debug.Log("PRODUCED FRUIT " + totalTimeOfflineAdded + " - " + DataStorage.plantTimeToProduceFruit[i]);
							totalTimeOfflineAdded -= DataStorage.plantTimeToProduceFruit[i];
							fruitsProducedOrConsumed = 1;
							fruitsProducedOrConsumed +=  totalTimeOfflineAdded / (DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1]*60);
							Debug.Log("NEW FRUITS " + totalTimeOfflineAdded + "/ " + (DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1]*60) + " = " + fruitsProducedOrConsumed);
							DataStorage.plantFruitsReady[i] += fruitsProducedOrConsumed;
							if(DataStorage.plantFruitsReady[i] > DataStorage.treeMaxFruitsCapacity[DataStorage.treeTypeID[i] - 1])
							{
								DataStorage.plantFruitsReady[i] = DataStorage.treeMaxFruitsCapacity[DataStorage.treeTypeID[i] - 1];
							}
							Debug.Log("AMOUNT OFFLINE " + totalTimeOfflineAdded + " FRUITS PRODUCED " + fruitsProducedOrConsumed);
							Debug.Log("LEFT " + (totalTimeOfflineAdded - DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1]*60*fruitsProducedOrConsumed));
							DataStorage.plantTimeToProduceFruit[i] = Mathf.Abs(totalTimeOfflineAdded - (DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1]*60*fruitsProducedOrConsumed));
							Debug.Log("TIME LEFT " + DataStorage.plantTimeToProduceFruit[i]);
						}
					}
				}
			}
		}

		if(DataStorage.dragonStage == -1 || DataStorage.dragonLives == 0)
		{
			ScenesLoader.loadEggScene = true;
		}
		else
		{
			ScenesLoader.loadMainScene = true;
		}
	}
}
