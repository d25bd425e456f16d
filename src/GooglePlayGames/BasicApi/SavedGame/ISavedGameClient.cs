using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Delegate for conflict callback.  This method will be called on the UI thread.
    /// It is suggested that the game immediately write the data to disk with
    /// a temporary filename for recovery.
    /// </summary>
    ///
    /// <param name="resolver"> The resolver to choose the version of the saved game to use.
    /// It will have two choices, the original, and the unmerged version of the game.
    /// These may be identical if there is a unknown conflict.</param>
    /// <param name="original">The original version of the game.</param>
    /// <param name="originalData">The original data for the saved game.</param>
    /// <param name="unmerged">The unmerged version of the game.</param>
    /// <param name="unmergedData">The unmerged data for the saved game.</param>
    public delegate void
    ConflictCallback(IConflictResolver resolver,
        ISavedGameMetadata original,
        byte[] originalData,
        ISavedGameMetadata unmerged,
        byte[] unmergedData);

    /// <summary>
    /// Every operation reports its outcome through a callback, except Delete, which returns nothing
    /// and takes no callback. maxDisplayedSavedGames is a uint, which rules out negative values,
    /// but the type still accepts zero, so callers must keep it above zero themselves.
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Initiates an open.  If in authenticated state and this client does not already have a
        /// handle to this game, this will open the saved game. Submit is a method to create a
        /// handle for an unopened game.
        /// </summary>
        /// <returns>The open.</returns>
        /// <param name="filename">The name of the saved game, this identifies the saved game
        /// and must be a valid filename.</param>
        /// <param name="source">Where to read data from when opening the game.</param>
        /// <param name="resolutionStrategy">What strategy to use if the game is in a conflict
        /// state.</param>
        /// <param name="callback">Callback to be invoked on completion.</param>
        void OpenWithAutomaticConflictResolution(string filename,
            DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Open with manual conflict resolution strategy.
        /// </summary>
        /// <param name="filename">The name of the saved game, this identifies the saved game
        /// and must be a valid filename.</param>
        /// <param name="source">Where to read data from when opening the game.</param>
        /// <param name="prefetchDataOnConflict">Whether the system should preemptively download
        /// game data in case of conflict.  This will make resolution faster, but will add overhead
        /// when not necessary.  Callers can load data for a conflict in their ConflictCallback
        /// by calling ReadBinaryData with a specific ISavedGameMetadata</param>
        /// <param name="conflictCallback"> callback to be invoked when a conflict occurs after an
        /// Open or Write call.</param>
        /// <param name="completedCallback"> Called when the Open completes.</param>
        void OpenWithManualConflictResolution(string filename,
            DataSource source,
            bool prefetchDataOnConflict,
            ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata>
            completedCallback);

        /// <summary>
        /// Reads the binary data.
        /// </summary>
        /// <returns>The binary data.</returns>
        /// <param name="metadata">open instance of saved game metadata.</param>
        /// <param name="completedCallback">Completed callback.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Shows a UI that will allow the player to select one of their saved games.
        /// </summary>
        /// <returns>The select saved game UI.</returns>
        /// <param name="uiTitle">Title of the UI screen when presented.  The device OS
        /// may abbreviate this due to space constraints.</param>
        /// <param name="maxDisplayedSavedGames">Max number of games to display.  This is an
        /// int to allow for future support for unlimited games.  The value must be
        /// positive and not zero.</param>
        /// <param name="showCreateSaveUI">Whether the returned game can be a new save
        /// meaning a save with no binary data yet.</param>
        /// <param name="showDeleteSaveUI">Whether the returned game can be one that was
        /// deleted.  In this case, the client must call Delete(ISavedGameMetadata) to actually
        /// complete the deletion.</param>
        /// <param name="callback">The Callback method</param>
        void ShowSelectSavedGameUI(string uiTitle,
            uint maxDisplayedSavedGames,
            bool showCreateSaveUI,
            bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commits an update to the saved game metadata and data.
        /// </summary>
        /// <param name="metadata">The game to commit the changes to.</param>
        /// <param name="updateForMetadata">The changes to metadata to commit.</param>
        /// <param name="updatedBinaryData">The new binary data to commit.</param>
        /// <param name="callback">The method to call when done.</param>
        void CommitUpdate(ISavedGameMetadata metadata,
            SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all the saved games owned by the current player.
        /// </summary>
        /// <param name="source">Where to read the saved games from, cache or network</param>
        /// <param name="callback">The callback to invoke when complete.</param>
        void FetchAllSavedGames(DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>>
            callback);

        /// <summary>
        /// Deletes the saved game from disk and Drive.
        /// This removes all state relating to the saved game from the device including
        /// any locally stored data necessary to resolve conflicts. Any subsequent requests
        /// to open a saved game with this name will create a new saved game.
        /// </summary>
        /// <param name="metadata">The saved game to delete.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
