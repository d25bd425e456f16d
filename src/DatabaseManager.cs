/*
 * DatabaseManager's network coroutines each post a WWWForm to a PHP endpoint under
 * DataStorage.server, yield once per frame until the request finishes, and then act on the trimmed
 * reply text. Most of them clear their own trigger flag at the start and set it back to true, or
 * set a status field, when the reply counts as a failure. Keyed requests either call
 * CreateRandomKeyBasedOnTime and send codedHour + codedMinute + DataStorage.randomKey, or wait
 * until isCreatingRandomKey is false and send randomKey. Results go into static DataStorage fields
 * and instance lists. CalculateOfflineTime applies the time since the last save to the dragon's
 * vitals and the planted trees, then picks the next scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class DatabaseManager : MonoBehaviour 
{

	/// <summary>
	/// Sends only the key field and does not call CreateRandomKeyBasedOnTime first, so codedHour
	/// and codedMinute hold whatever they were last set to. Any reply other than exactly "success"
	/// sets updateLastLogin back to true.
	/// </summary>
	public IEnumerator UpdateLastLogin()
	{
		updateLastLogin = false;
		
		WWWForm newForm = new WWWForm();
		newForm.AddField("randomKey", codedHour + codedMinute + DataStorage.randomKey);
		WWW w = new WWW(DataStorage.server + "/UpdateLastLogin.php", newForm);
		// Waits one frame at a time until the request finishes. This loop has no timeout of its
		// own.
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

	/// <summary>
	/// Sends the email, the recovery code and the new password from SplashScreen, with no key
	/// field. Status -1 means pending. 1 means a non-empty reply without "error", and -2 means
	/// anything else.
	/// </summary>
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
		// An empty reply counts as failure, just like one that contains "error".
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

	/// <summary>
	/// Saves DataStorage.tutorialStep. The reply is only logged and no flag is raised again, so a
	/// failed save is not retried from here.
	/// </summary>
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

	/// <summary>
	/// Random world spawns are turned off before sending and stay off whatever the outcome.
	/// "success" marks the daily date as updated, and any other reply raises updatePickUpItemsDate
	/// again.
	/// </summary>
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
		
		// The transport error is only logged. Success is still decided by the body text below.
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

	/// <summary>
	/// getDailyFoodCrate is cleared before the request. Only a reply other than "success" raises
	/// updateDailyCrateDate again, and success sets nothing else.
	/// </summary>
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

	/// <summary>
	/// Waits for any running key generation to finish, then sends randomKey instead of the coded
	/// string, together with the selected market item's type, id, price, currency and amount. The
	/// reply is read but not acted on.
	/// </summary>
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

    /// <summary>
    /// Started from CalculateOfflineTime when the dragon's lives run out. The server reply is only
    /// logged.
    /// </summary>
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

    /// <summary>
    /// Cancels any pending Invoke of this same method so scheduled calls don't pile up. It then
    /// marks the first load slot as not loaded and starts LoadDragonData over again.
    /// </summary>
    void DisplayErrorOnLoading()
	{
		CancelInvoke("DisplayErrorOnLoading");
		errorLoadingAccount = true;
		DataStorage.dataSuccessfullyLoaded[0] = false;
		StartCoroutine(LoadDragonData());
	}
	
	/// <summary>
	/// On an empty reply or "error", the coroutine starts a fresh copy of itself with a new key, so
	/// it keeps retrying until a reply is accepted. For example, "250" sets userCoins to 250, while
	/// "-1" leaves userCoins unchanged but still sets reloadCoinsDataStatus to true.
	/// </summary>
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
			reloadCoinsDataStatus = true;
		}
		else
		{
			StartCoroutine(ReloadCoinsData());
		}
	}

	/// <summary>
	/// Same retry scheme as ReloadCoinsData, applied to DataStorage.userEmeralds, including
	/// restarting itself on failure.
	/// </summary>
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

	/// <summary>
	/// Any non-empty reply other than exactly "error" counts as success and asks ScenesLoader for
	/// the egg scene. Otherwise abandonDragon is raised again.
	/// </summary>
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
		if(res != string.Empty && res != "error")
		{
			ScenesLoader.loadEggScene = true;
		}
		else
		{
			abandonDragon = true;
		}
	}

	/// <summary>
	/// The reply is the total coins from the sales. For example, "120" sets
	/// selectedMarketNotificationCoinsAmount to 120 and adds 120 to userCoins. "0" is still
	/// accepted, with both flags set true, but nothing is added.
	/// </summary>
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
		// Unlike the exact comparison used elsewhere, this rejects any reply that contains "error"
		// anywhere.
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

	/// <summary>
	/// Only raises ScenesLoader.loadMainScene. The scene change happens wherever that flag is read.
	/// </summary>
	void ReloadMainScene()
	{
		ScenesLoader.loadMainScene = true;
	}

	/// <summary>
	/// Sends the email and DataStorage.EncryptedRecoveryKey, with no key field, and uses the same
	/// status scheme: -1 pending, 1 accepted, -2 failed.
	/// </summary>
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

	/// <summary>
	/// Sends the email and the code from SplashScreen. UpdateNewPassword sends these same two
	/// fields plus the new password. Status values follow the -1/1/-2 scheme.
	/// </summary>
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

	/// <summary>
	/// Sends Settings.feedbackContent with the key. The reply is only logged and nothing is
	/// retried.
	/// </summary>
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

	/// <summary>
	/// These are parallel opponent lists, so clearing all fourteen together keeps their counts
	/// equal.
	/// </summary>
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

	/// <summary>
	/// Clears the request flag and starts loading the opponent's health points with the argument 0.
	/// </summary>
	void SetDragonForDuelMinigame()
	{
		loadDragonForDuelMinigame = false;
		
		StartCoroutine(LoadOpponentHealthPointsForDuel(0));
	}
	
	/// <summary>
	/// Sends the market entry id plus the item type, item id and seller id. A reply that contains
	/// "error", or an empty reply, raises purchaseOnGlobalMarket again.
	/// </summary>
	public IEnumerator PurchaseOnGlobalMarket()
	{
		purchaseOnGlobalMarket = false;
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
			// A bought tree puts the game into plant-placement mode and uploads a plant purchase
			// report. Every other item type uploads a crate purchase report.
			if(DataStorage.selectedMarketItemType == "tree")
			{
				DataStorage.isSelectingPlantPosition = true;
				StartCoroutine(ReportUploader.instance.UploadMarketPlantPurchaseReport());
			}
			else
			{
				StartCoroutine(ReportUploader.instance.UploadMarketCratePurchaseReport());
			}
			
			// Market type 4 is reset to 0 before the market view reloads. The coin balance is then
			// fetched again, because the purchase changes it on the server.
			if(DataStorage.selectedOptionMarketType == 4)
			{
				DataStorage.selectedOptionMarketType = 0;
			}
			
			MarketScript.instance.ReloadWithWaitTime();
			StartCoroutine(ReloadCoinsData());
		}
		else
		{
			purchaseOnGlobalMarket = true;
		}
	}

	/// <summary>
	/// The reply holds records separated by '}' and fields separated by '|', with sixteen fields
	/// per record. loadHighscoreStatus is 0 while pending, 1 on success and 2 on failure.
	/// </summary>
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
		if(res != string.Empty && res != "error")
		{
			loadHighscoreStatus = 1;
			// A reply ending in '}' leaves an empty last piece. For example, "A|...}" splits into
			// ["A|...", ""], and only the first piece passes the empty-name check below.
			string[] highscoreDragonData = res.Split('}');
			int n = highscoreDragonData.Length;
			for(int i = 0; i < n; i++)
			{
				string[] splittedDragonDataInformation = highscoreDragonData[i].Split('|');
				if(splittedDragonDataInformation[0] != string.Empty)
				{
					// The lists are appended to and never cleared here, so a second call adds to
					// the entries from the first.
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

	/// <summary>
	/// Sends the sorting filter and the page offset and parses the same '}' and '|' format, with
	/// eight fields per record. UserInventory.loadAllUserHighscoreStatus is 0 while pending, 1 on
	/// success and 2 on failure.
	/// </summary>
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
		if(res != string.Empty && res != "error")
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
					// With userBadgeId at 9 or above, each row keeps the rarity sent by the server
					// in field 2. Below 9, every row shows the local userBadgeId instead.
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
					// Only the exact text "1" marks a max guild. Any other value stores false.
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

	/// <summary>
	/// playerRankOnLeaderboard is emptied first, so it reads empty until an accepted reply stores
	/// the raw text. A failure raises getActualPlayerRankOnLeaderboard again.
	/// </summary>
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
		if(res != string.Empty && res != "error")
		{
			playerRankOnLeaderboard = res;
		}
		else
		{
			getActualPlayerRankOnLeaderboard = true;
		}
	}

	/// <summary>
	/// Same as the method above but with its own endpoint and flag. Both write
	/// playerRankOnLeaderboard, so whichever reply is accepted last is the one kept.
	/// </summary>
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
		if(res != string.Empty && res != "error")
		{
			playerRankOnLeaderboard = res;
		}
		else
		{
			getActualPlayerUserRankOnLeaderboard = true;
		}
	}

	/// <summary>
	/// Adds four characters, each picked at random from glyphs. The integer Random.Range excludes
	/// its upper bound, so the index stays inside the array. otherPlayerUserID is not reset, so
	/// each call makes it four characters longer.
	/// </summary>
	private void CreateRandomUserIdCode()
	{
		for( int i = 0; i < 4; i ++ ) 
			otherPlayerUserID += glyphs[UnityEngine.Random.Range(0, glyphs.Length)];
	}

	/// <summary>
	/// Works out the whole minutes between DataStorage.loginDate and lastSavedDate and applies them
	/// to the dragon and the trees. It then raises the scene flag, egg or main, for the scene to
	/// load next.
	/// </summary>
	void CalculateOfflineTime()
	{
		Debug.Log("CALCULATE OFFLINE TIME");
		
		DataStorage.isOnLoginScreen = false; 
		
		Debug.Log(DataStorage.loginDate + " " + DataStorage.lastSavedDate);
		
		DateTime now = DateTime.Parse(DataStorage.loginDate);
		DateTime lastQuit = DateTime.Parse(DataStorage.lastSavedDate);
		
		// The cast drops any fraction. For example, a save at 10:00 and a login at 12:30:40 give
		// 150.
		DataStorage.minutesFromLastLogin = (int)(now - lastQuit).TotalMinutes;

		Debug.Log("Minutes since last login " + DataStorage.minutesFromLastLogin);
		
		// Zero or negative gaps, such as a saved date after the login date, are treated as one
		// minute.
		if(DataStorage.minutesFromLastLogin <= 0)
		{
			DataStorage.minutesFromLastLogin = 1;
		}

		if(DataStorage.minutesFromLastLogin > 2)
		{
			DataStorage.offlineNotificationDescription.Add(DataStorage.minutesFromLastLogin + " Minutes has passed since your last login");
		}
		
		int fruitsProducedOrConsumed = 0;
		
		// Only a stage 1 dragon changes here. With 150 minutes, mood drops by 1 (150/100), hunger
		// drops by 7.5, and the notice reports 7.5, or the max hunger points if that is smaller.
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
			// Energy comes back one point per five whole minutes, but only if it was below 100.
			// For example, 152 minutes gives 30 points.
			if(DataStorage.dragonEnergy < 100)
            {
                DataStorage.dragonEnergy += (DataStorage.minutesFromLastLogin / 5);
				// The leftover minutes inside the current five-minute step shorten the timer. With
				// 152 minutes, 152 % 5 = 2, so the timer is 300 - 120 = 180 seconds.
				DataStorage.energyFiveMinutesTimer = 300 - ((DataStorage.minutesFromLastLogin % 5) * 60);
				if((DataStorage.minutesFromLastLogin / 5) >= 1)
				{
					DataStorage.offlineNotificationDescription.Add("Your dragon restores " + (DataStorage.minutesFromLastLogin/5) + " Energy Points");
				}
			}
			
			// Clamps energy to 100 after the gain, and also when it was already at or above 100.
			if(DataStorage.dragonEnergy >= 100)
			{
				DataStorage.dragonEnergy = 100;
			}
			
			// Starving costs a heart and 50 mood, and hunger is reset to 0.1. If the lives reach
			// zero or less, a graveyard request is sent and the stage becomes -1.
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
		// Raised for every dragon stage, including stages whose vitals were left unchanged above.
		saveDragonVitalsData = true;
		int totalTimeOfflineAdded;
		totalTimeOfflineAdded = DataStorage.minutesFromLastLogin * 60;
		
		if(DataStorage.amountOfTreesPlanted > 0)
		{
			for(int i = 0; i < DataStorage.treeTypeID.Count; i++)
			{
				// Reset for each tree, because the fruit branch below subtracts from this value.
				totalTimeOfflineAdded = DataStorage.minutesFromLastLogin * 60;
				if(DataStorage.treeIsDead[i] == false)
				{
					// Tree type ids index the per-type tables starting at 1, hence the -1. A tree
					// dies when its seconds alive plus the offline seconds reach its lifespan in
					// minutes times 60.
					if((totalTimeOfflineAdded + DataStorage.treeSecondsAlive[i]) >= (DataStorage.treeMinutesOfLive[DataStorage.treeTypeID[i] - 1] * 60))
					{
						Debug.Log("KILL TREE BY OLD " + (totalTimeOfflineAdded + DataStorage.treeSecondsAlive[i]) + " / " + (DataStorage.treeMinutesOfLive[DataStorage.treeTypeID[i] - 1] * 60));
						DataStorage.plantPlaceAvailable[i] = false;
						DataStorage.treeIsDead[i] = true;
					}
					else
					{
						DataStorage.treeSecondsAlive[i] += totalTimeOfflineAdded;
						// A timer of 0 means no countdown is running, so it restarts at the type's
						// full production interval.
						if(DataStorage.plantTimeToProduceFruit[i] == 0)
						{
							DataStorage.plantTimeToProduceFruit[i] = (DataStorage.treeMinutesToProduceFruit[DataStorage.treeTypeID[i] - 1] * 60);
						}
						// If the countdown outlasts the offline time, it is simply shortened.
						// Otherwise at least one fruit is produced, and the remainder is traced in
						// the next branch.
						if(DataStorage.plantTimeToProduceFruit[i] > totalTimeOfflineAdded)
						{
							Debug.Log("ADD TIME TO FRUIT PRODUCTION " + DataStorage.plantTimeToProduceFruit[i] + " - " + totalTimeOfflineAdded + " = " + (DataStorage.plantTimeToProduceFruit[i] - totalTimeOfflineAdded));
							DataStorage.plantTimeToProduceFruit[i] -= totalTimeOfflineAdded;
						}
						else
						{
							Debug.Log("PRODUCED FRUIT " + totalTimeOfflineAdded + " - " + DataStorage.plantTimeToProduceFruit[i]);
							// Example: an interval of 600 s, a timer of 200 and 1500 s offline.
							// 1500 - 200 = 1300, so fruits = 1 + 1300/600 = 3, capped at the
							// type's fruit capacity. The new timer is |1300 - 1800| = 500, the
							// time left until the next fruit.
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

		// A stage of -1 covers a dragon that died above. Otherwise the main scene is requested.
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
