/*
 * Drives the account and friends screens of the profile panel by exchanging static flags with
 * DatabaseManager and reading results from DataStorage. Button handlers write request values and
 * raise a request flag such as validateAvailableUsername, searchUsersOnDatabase,
 * sendFriendRequest, cancelFriendRequest or addFriend. Update polls the matching response flags
 * every frame and clears each one before showing its outcome, so every response is handled once.
 * Search results, sent requests and pending requests arrive as parallel DataStorage lists that are
 * shown in fixed pools of row objects, at most ten rows for search and pending lists.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountProfile : MonoBehaviour
{
    /// <summary>
    /// Checks a typed profile name in ClickOnSaveProfileName before any availability request is
    /// sent.
    /// </summary>
    public DragonNameValidator dragonNameValidatorScript;

    public GameObject accountProfilePanel;

    #region Account Profile
    [Space(5)]
    [Header("Account panel")]
    public GameObject accountPanel;

    public Text accountProfileUsername;
    public Text accountID;
    public Text accountDateCreated;
    public Text accountEmail;

    public GameObject setAccountProfileNamePanel;
    public Text accountProfileName;
    public GameObject editAccountProfileNamePanel;
    public InputField accountProfileNameInputfield;
    public Text accountProfileNameErrorDisplay;
    public Text accountPoints;
    public Text accountSpentCoins;
    public Text accountSpentEmeralds;
    public Text accountMinigamesPlayed;
    public Text accountMinigamesWon;
    public Text accountDuelsPlayed;
    public Text accountDuelsWon;

    public GameObject changeNameCostPanel;
    public Text changeNameCostDescription;
    public Button changeNameCostButton;
    /// <summary>
    /// Profile name shown when the edit panel opened; ClickOnSaveProfileName compares against it so
    /// an unchanged name closes the editor without a database request.
    /// </summary>
    string oldName;
    #endregion

    #region Friends Profile
    [Space(5)]
    [Header("Friends panel")]
    public GameObject friendsPanel;
    public GameObject friendsListPanel;
    public GameObject searchFriendsPanel;

    [Header("Friends list")]
    public GameObject[] friendsListGO;
    public Text[] friendsListCode;
    public Text[] friendsListProfileName;
    public Text[] friendsListPoints;
    public GameObject friendsListContentPanel;
    public GameObject notFriendsPanel;

    [Header("User Search")]
    public InputField searchUserInputfield;
    public Text erronOnSearchFriends;
    public GameObject userSearchPanel;
    /// <summary>
    /// Search result rows; the code, name, points and both button arrays are indexed by the same
    /// row number and are expected to be at least as long as this array.
    /// </summary>
    public GameObject[] searchUserGo;
    public Text[] searchUserCode;
    public Text[] searchUserProfileName;
    public Text[] searchUserPoints;
    public GameObject[] addFriendButton;
    public GameObject[] cancelFriendRequestButton;

    public GameObject limitReachedOfFriendsPanel;
    public GameObject confirmAddingFriendPanel;
    public Text addingFriendDescription;
    public GameObject friendRequestSentPanel;
    public Text friendRequestDescription;


    [Header("Pending Friends Request")]
    public GameObject pendingFriendRequestPanel;
    public GameObject pendingFriendsRequestsContentPanel;
    /// <summary>
    /// Pending request rows; DisplayPendingFriendRequestInfoPanel fills at most the first ten by
    /// index.
    /// </summary>
    public GameObject[] pendingFriendRequestUserGo;
    public Text[] pendingFriendRequestUserCode;
    public Text[] pendingFriendRequestUserProfileName;
    public Text[] pendingFriendRequestUserPoints;

    public GameObject friendAddedResponsePanel;
    public Text friendAddedResponseDescription;

    /// <summary>
    /// Search row whose request was last cancelled through ClickOnCancelFriendRequest; Update uses
    /// it to swap that row's buttons back when the cancel response arrives.
    /// </summary>
    int idSelected;
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Outcome of ClickOnConfirmFriendRequest; addFriendStatus chooses the success or error
        // text.
        if (DatabaseManager.addFriendResponse)
        {
            DatabaseManager.addFriendResponse = false;
            friendAddedResponsePanel.SetActive(true);
            if (DatabaseManager.addFriendStatus)
            {
                friendAddedResponseDescription.text = "A new friend has been added.";
            }
            else
            {
                friendAddedResponseDescription.text = "An error occurred, please try again.";
            }
        }

        // Pending requests have been loaded after DisplayPendingFriendRequestPanel asked for them,
        // so the rows can now be filled.
        if (DatabaseManager.loadPendingFriendRequestResponse)
        {
            DatabaseManager.loadPendingFriendRequestResponse = false;
            this.DisplayPendingFriendRequestInfoPanel();
        }

        //Change name verification
        if (DatabaseManager.validateAvailableUsernameResponse != -1)
        {
            if (DatabaseManager.validateAvailableUsernameResponse == 1)
            {
                //There is an error
                this.changeNameCostDescription.text = "An error occurred, please try again";
            }
            else if (DatabaseManager.validateAvailableUsernameResponse == 2)
            {
                //The name is already taken
                this.changeNameCostDescription.text = "The selected profile name is not available, please try with another name";
            }
            else if (DatabaseManager.validateAvailableUsernameResponse == 3)
            {
                //Name successfully changed, display again account panel
                this.ClickOnCancelSaveProfileName();
                // The name kept is the lowercased form the request sent.
                DataStorage.userProfileName = DatabaseManager.newUserProfileName;
                accountProfileName.text = DataStorage.userProfileName;
            }

            // Reset after every handled code so the same answer is not shown again next frame.
            DatabaseManager.validateAvailableUsernameResponse = -1;
        }


        #region Friends Info

        if (DatabaseManager.searchUsersOnDatabaseResponse)
        {
            DatabaseManager.searchUsersOnDatabaseResponse = false;
            if (DatabaseManager.searchUsersOnDatabaseStatus)
            {
                // A successful search with zero matches shows the message and hides the result
                // panel, so rows from an earlier search stay out of view.
                if (DataStorage.usersFoundID.Count == 0)
                {
                    //No users were found
                    this.erronOnSearchFriends.text = "There are no players found with that profile name or code.";
                    this.userSearchPanel.SetActive(false);
                }
                else
                {
                    this.userSearchPanel.SetActive(true);
                    this.DisplayUsersFoundInfo();
                }
            }
            else
            {
                //Manage error
                this.erronOnSearchFriends.text = "An error occurred while the search, please try again.";
                this.userSearchPanel.SetActive(false);
            }
        }

        // Code 0 means idle; 1 is an error, 2 an existing invitation and any other value a sent
        // request. For 2 and the sent case the row chosen in ClickOnAddFriend switches to its
        // cancel button.
        if (DatabaseManager.sendFriendRequestStatus != 0)
        {
            friendRequestSentPanel.SetActive(true);
            if (DatabaseManager.sendFriendRequestStatus == 1)
            {
                this.friendRequestDescription.text = "An error occurred, please try again.";
            }
            else if (DatabaseManager.sendFriendRequestStatus == 2)
            {
                this.friendRequestDescription.text = "This player is already invited.";
                // userFoundIdSelected is read here as a search row index, as written by
                // ClickOnAddFriend.
                this.addFriendButton[DatabaseManager.userFoundIdSelected].SetActive(false);
                this.cancelFriendRequestButton[DatabaseManager.userFoundIdSelected].SetActive(true);
            }
            else
            {
                this.friendRequestDescription.text = "Your friend request has been sent.";
                this.addFriendButton[DatabaseManager.userFoundIdSelected].SetActive(false);
                this.cancelFriendRequestButton[DatabaseManager.userFoundIdSelected].SetActive(true);
            }

            DatabaseManager.sendFriendRequestStatus = 0;
        }

        // idSelected is the row given to ClickOnCancelFriendRequest. The same cancel flag is used
        // for pending-request deletions, which do not set it, so the row swaps only when it holds
        // the cancelled player.
        if (DatabaseManager.cancelFriendRequestResponse)
        {
            DatabaseManager.cancelFriendRequestResponse = false;
            // The bounds check skips the swap when the result list has since become shorter.
            // Example: idSelected 3 after a new search returns two players gives 3 < 2 false, so
            // no row is touched.
            if (this.idSelected < DataStorage.usersFoundID.Count && DataStorage.usersFoundID[this.idSelected] == DatabaseManager.deleteFriendRequestID)
            {
                this.addFriendButton[this.idSelected].SetActive(true);
                this.cancelFriendRequestButton[this.idSelected].SetActive(false);
            }
        }

        #endregion
    }

    #region Account Profile Methods
    /// <summary>
    /// Opens the whole profile panel on its account tab.
    /// </summary>
    public void DisplayAccountPanel()
    {
        this.accountProfilePanel.SetActive(true);
        this.DisplayAccountProfilePanel();
    }

    public void DisableAccountPanel()
    {
        this.accountProfilePanel.SetActive(false);
    }

    /// <summary>
    /// Shows the account tab, hides the friends and pending tabs, and refills every label from
    /// DataStorage, so the values shown are those held when the tab opens. The name editor is reset
    /// to its read-only view.
    /// </summary>
    public void DisplayAccountProfilePanel()
    {

        this.accountPanel.SetActive(true);
        this.friendsPanel.SetActive(false);
        this.pendingFriendRequestPanel.SetActive(false);

        this.accountProfileUsername.text = "Username: " + DataStorage.username;
        this.accountID.text = "code: " + DataStorage.userProfileCode;
        this.accountDateCreated.text = "Date created: " + DataStorage.accountDateCreated;
        this.accountEmail.text = "Email: " + DataStorage.userEmail;


        this.setAccountProfileNamePanel.SetActive(true);
        this.editAccountProfileNamePanel.SetActive(false);
        this.changeNameCostPanel.SetActive(false);
        this.accountProfileName.text = DataStorage.userProfileName;
        this.accountPoints.text = "Points: " + DataStorage.userProfilePoints;
        this.accountSpentCoins.text = "Spent coint: " + DataStorage.coinsUsedAmount;
        this.accountSpentEmeralds.text = "Spent emeralds: " + DataStorage.emeraldsUsedAmount;
        this.accountMinigamesPlayed.text = "Mini games played: " + DataStorage.minigamesPlayedAmount;
        this.accountMinigamesWon.text = "Mini games won: " + DataStorage.minigamesWonAmount;
        this.accountDuelsPlayed.text = "Duels played: " + DataStorage.duelsPlayedAmount;
        this.accountDuelsWon.text = "Duels won: " + DataStorage.duelsWonAmount;
    }

    /// <summary>
    /// First step of renaming: shows the cost panel instead of the name view. The rename is free
    /// while the profile name still equals the profile code; otherwise the confirm button is
    /// enabled only with at least 750 coins, for example 749 coins disables it.
    /// </summary>
    public void ClickOnChangeProfileName()
    {
        this.setAccountProfileNamePanel.SetActive(false);
        this.editAccountProfileNamePanel.SetActive(false);
        this.changeNameCostPanel.SetActive(true);

        if (DataStorage.userProfileCode == DataStorage.userProfileName)
        {
            this.changeNameCostDescription.text = "You can change your profile name whenever you want, but it has a cost of 750 coins, for being this the first time it is free.";
        }
        else
        {

            if (DataStorage.userCoins >= 750)
            {
                this.changeNameCostDescription.text = "You can change your profile name whenever you want, but it has a cost of 750 coins.";
                this.changeNameCostButton.interactable = true;
            }
            else
            {
                this.changeNameCostButton.interactable = false;
                this.changeNameCostDescription.text = "You can change your profile name whenever you want, but it has a cost. You don't have enough coins. (750)";
            }
        }
    }

    /// <summary>
    /// Second step, reached from the cost panel: opens the editor prefilled with the current name
    /// and records it in oldName for the comparison in ClickOnSaveProfileName.
    /// </summary>
    public void ConfirmCostOfChangeName()
    {
        this.setAccountProfileNamePanel.SetActive(false);
        this.editAccountProfileNamePanel.SetActive(true);
        this.changeNameCostPanel.SetActive(false);

        this.accountProfileNameInputfield.text = DataStorage.userProfileName;
        this.oldName = this.accountProfileNameInputfield.text;
        this.accountProfileNameErrorDisplay.text = "This name will be shown to the other players, please choose an appropriate name";
    }

    /// <summary>
    /// Checks run in order: unchanged text closes the editor, then the validator, then a minimum of
    /// four characters. Only text that passes all three is sent, and Update shows the availability
    /// answer.
    /// </summary>
    public void ClickOnSaveProfileName()
    {
        if (this.accountProfileNameInputfield.text == this.oldName)
        {
            this.setAccountProfileNamePanel.SetActive(true);
            this.editAccountProfileNamePanel.SetActive(false);
            this.changeNameCostPanel.SetActive(false);
        }
        else if (dragonNameValidatorScript.ValidateUsername(this.accountProfileNameInputfield.text))
        {
            if (this.accountProfileNameInputfield.text.Length >= 4)
            {
                //If is valid UserName, verify that it is available in database
                DatabaseManager.newUserProfileName = this.accountProfileNameInputfield.text.ToLower();
                DatabaseManager.validateAvailableUsername = true;
            }
            else
            {
                this.accountProfileNameErrorDisplay.text = "The username must have at least 4 characters.";
            }
        }
        else
        {
            this.accountProfileNameErrorDisplay.text = "The username you entered is not suitable, please enter a valid name.";
        }
    }

    /// <summary>
    /// Returns to the read-only name view; Update also calls it after a successful rename.
    /// </summary>
    public void ClickOnCancelSaveProfileName()
    {
        this.setAccountProfileNamePanel.SetActive(true);
        this.editAccountProfileNamePanel.SetActive(false);
        this.changeNameCostPanel.SetActive(false);
    }



    #endregion

    #region Friends Info Methods


    /// <summary>
    /// Opens the friends tab on its list view and asks for the player's sent requests so
    /// DisplayUsersFoundInfo can mark players who are already invited. Every row is hidden first,
    /// then the first friendCode.Count rows are filled from the parallel friendCode,
    /// friendProfileName and friendPoints lists.
    /// </summary>
    public void DisplayFriendsPanel()
    {

        DatabaseManager.loadSentFriendRequests = true;
        this.accountPanel.SetActive(false);
        this.friendsPanel.SetActive(true);
        this.pendingFriendRequestPanel.SetActive(false);

        this.friendsListPanel.SetActive(true);
        this.searchFriendsPanel.SetActive(false);

        Debug.Log("NUM " + DataStorage.friendCode.Count);

        for (int a = 0; a < friendsListGO.Length; a++)
        {
            this.friendsListGO[a].SetActive(false);
        }

        // With no friends only the empty message is shown; with any friends the list content is
        // shown.
        if (DataStorage.friendCode.Count == 0)
        {
            this.notFriendsPanel.SetActive(true);
            this.friendsListContentPanel.SetActive(false);
        }
        else
        {
            this.notFriendsPanel.SetActive(false);
            this.friendsListContentPanel.SetActive(true);
        }


        for (int a = 0; a < DataStorage.friendCode.Count; a++)
        {
            this.friendsListGO[a].SetActive(true);
            this.friendsListCode[a].text = "code: " + DataStorage.friendCode[a];
            this.friendsListProfileName[a].text = DataStorage.friendProfileName[a];
            this.friendsListPoints[a].text = "points: " + DataStorage.friendPoints[a];
        }
    }

    public void ClickOnInboxButton(int id)
    {
    }

    public void ClickOnTradeButton(int id)
    {
    }

    public void ClickOnGiftButton(int id)
    {
    }

    public void ClickOnDeleteFriendButton(int id)
    {
    }

    /// <summary>
    /// Switches to the search view and clears the query, the error text and every result row so an
    /// earlier search is not shown again.
    /// </summary>
    public void DisplaySearchFriensPanel()
    {
        this.friendsListPanel.SetActive(false);
        this.searchFriendsPanel.SetActive(true);

        this.limitReachedOfFriendsPanel.SetActive(false);
        this.confirmAddingFriendPanel.SetActive(false);

        this.erronOnSearchFriends.text = string.Empty;
        this.userSearchPanel.SetActive(false);
        this.searchUserInputfield.text = string.Empty;
        for (int a = 0; a < this.searchUserGo.Length; a++)
        {
            this.searchUserGo[a].SetActive(false);
            this.searchUserCode[a].text = string.Empty;
            this.searchUserProfileName[a].text = string.Empty;
            this.searchUserPoints[a].text = string.Empty;
        }
    }

    /// <summary>
    /// Queries under four characters are rejected here without a request; longer ones go to
    /// DatabaseManager and come back through the search response in Update.
    /// </summary>
    public void ClickOnSearchUsers()
    {
        Debug.Log("Search on database " + this.searchUserInputfield.text);
        if (this.searchUserInputfield.text.Length >= 4)
        {
            Debug.Log("Success");
            DatabaseManager.searchValue = this.searchUserInputfield.text;
            DatabaseManager.searchUsersOnDatabase = true;
            this.erronOnSearchFriends.text = string.Empty;
        }
        else
        {
            this.erronOnSearchFriends.text = "Search values are too short, please search with at least 4 characters";
        }
    }

    /// <summary>
    /// Opens the confirmation for search row id, or the limit panel when the friend list holds
    /// exactly ten entries. The row index is stored in DatabaseManager.userFoundIdSelected so
    /// ConfirmAddFriend and Update act on the same row.
    /// </summary>
    public void ClickOnAddFriend(int id)
    {

        if (DataStorage.friendID.Count == 10)
        {
            //Display panel of user max found

            this.limitReachedOfFriendsPanel.SetActive(true);
            this.confirmAddingFriendPanel.SetActive(false);
        }
        else
        {
            //Enable confirmation
            this.limitReachedOfFriendsPanel.SetActive(false);
            this.confirmAddingFriendPanel.SetActive(true);

            this.addingFriendDescription.text = "Are you sure you want to send a friend request to " +
                DataStorage.usersFoundProfileName[id] + "?";

            DatabaseManager.userFoundIdSelected = id;
        }
    }

    /// <summary>
    /// Sends the request for the row picked in ClickOnAddFriend; the result is shown by Update
    /// through sendFriendRequestStatus.
    /// </summary>
    public void ConfirmAddFriend()
    {
        DatabaseManager.sendFriendRequest = true;
        this.limitReachedOfFriendsPanel.SetActive(false);
        this.confirmAddingFriendPanel.SetActive(false);
    }

    public void CloseAddingFriendsConfirmPanel()
    {
        this.limitReachedOfFriendsPanel.SetActive(false);
        this.confirmAddingFriendPanel.SetActive(false);
    }

    /// <summary>
    /// Resets every row to hidden with its add button, then fills up to ten rows, indices 0 to 9,
    /// from the found-users lists. A row whose found ID appears in playerSentFriendsRequestID shows
    /// the cancel button instead of add.
    /// </summary>
    public void DisplayUsersFoundInfo()
    {
        //reset each SEARCH FOUND
        for (int a = 0; a < searchUserGo.Length; a++)
        {
            this.addFriendButton[a].SetActive(true);
            this.cancelFriendRequestButton[a].SetActive(false);
            this.searchUserGo[a].SetActive(false);
        }

        for (int a = 0; a < DataStorage.usersFoundID.Count; a++)
        {
            if (a <= 9)
            {
                this.searchUserGo[a].SetActive(true);
                this.searchUserCode[a].text = "code: " +  DataStorage.usersFoundCode[a];
                this.searchUserProfileName[a].text = DataStorage.usersFoundProfileName[a];
                this.searchUserPoints[a].text = "points: " + DataStorage.usersFoundPoints[a];

                // Each found player is compared against every sent request. Example: sent IDs {12,
                // 40} and a found ID 40 turn that row to its cancel button.
                for (int b = 0; b < DataStorage.playerSentFriendsRequestID.Count; b++)
                {
                    if (DataStorage.playerSentFriendsRequestID[b] == DataStorage.usersFoundID[a])
                    {
                        Debug.Log("IDS SIMILAr " + DataStorage.playerSentFriendsRequestID[b]
                            + " " + DataStorage.usersFoundID[a]);

                        this.addFriendButton[a].SetActive(false);
                        this.cancelFriendRequestButton[a].SetActive(true);
                    }
                }
            }
        }
    }

    public void CloseFriendRequestPanel()
    {
        this.friendRequestSentPanel.SetActive(false);
    }

    /// <summary>
    /// Records the row so Update can restore its add button once the cancel response comes back.
    /// </summary>
    public void ClickOnCancelFriendRequest(int id)
    {
        this.idSelected = id;
        Debug.Log("Cancel Friend Request " + DataStorage.usersFoundID[id]);
        DatabaseManager.deleteFriendRequestID = DataStorage.usersFoundID[id];
        DatabaseManager.cancelFriendRequest = true;
    }

    /// <summary>
    /// Opens the pending tab with its content hidden; the rows appear only after the load response
    /// reaches Update.
    /// </summary>
    public void DisplayPendingFriendRequestPanel()
    {
        this.accountPanel.SetActive(false);
        this.friendsPanel.SetActive(false);
        this.pendingFriendRequestPanel.SetActive(true);
        this.pendingFriendsRequestsContentPanel.SetActive(false);

        DatabaseManager.loadPendingFriendRequests = true;
    }
    /// <summary>
    /// Called from Update after pending requests load. With an empty list the content panel stays
    /// hidden; otherwise every row is hidden and up to ten are filled from the parallel pending
    /// lists.
    /// </summary>
    private void DisplayPendingFriendRequestInfoPanel()
    {
        this.friendAddedResponsePanel.SetActive(false);
        if (DataStorage.pendingFriendRequestID.Count > 0)
        {
            this.pendingFriendsRequestsContentPanel.SetActive(true);
            for (int a = 0; a < this.pendingFriendRequestUserGo.Length; a++)
            {
                this.pendingFriendRequestUserGo[a].SetActive(false);
            }

            for (int a = 0; a < DataStorage.pendingFriendRequestID.Count; a++)
            {
                if (a <= 9)
                {
                    this.pendingFriendRequestUserGo[a].SetActive(true);
                    this.pendingFriendRequestUserCode[a].text = "code: " + DataStorage.pendingFriendRequestCode[a];
                    this.pendingFriendRequestUserProfileName[a].text = DataStorage.pendingFriendRequestProfileName[a];
                    this.pendingFriendRequestUserPoints[a].text = "point: " + DataStorage.pendingFriendRequestPoints[a];
                }
            }
        }
    }

    /// <summary>
    /// Deleting a received request uses the same cancel request as cancelling a sent one, with the
    /// pending request's ID. Update's row swap checks that ID against the search list.
    /// </summary>
    public void ClickOnDeleteFriendRequest(int id)
    {
        Debug.Log("DELETE " + DataStorage.pendingFriendRequestID[id] + " " + DataStorage.pendingFriendRequestProfileName[id]);
        DatabaseManager.deleteFriendRequestID = DataStorage.pendingFriendRequestID[id];
        DatabaseManager.cancelFriendRequest = true;
    }

    public void ClickOnConfirmFriendRequest(int id)
    {
        Debug.Log("CONFIRM " + DataStorage.pendingFriendRequestID[id] + " " + DataStorage.pendingFriendRequestProfileName[id]);
        // The same static field that ClickOnAddFriend fills with a search row index here receives
        // a pending request's ID.
        DatabaseManager.userFoundIdSelected = DataStorage.pendingFriendRequestID[id];
        DatabaseManager.addFriend = true;
    }
    #endregion
}
