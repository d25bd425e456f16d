using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork is 0, so an unset DataSource field means reading from cache or network.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }

    /// <summary>
    /// These match the Android Gravity constants and can be combined with bitwise OR into an int.
    /// For example, TOP | CENTER_HORIZONTAL gives 49. LEFT (3) and RIGHT (5) both contain the
    /// CENTER_HORIZONTAL bit (1), so a single AND test cannot tell them apart.
    /// </summary>
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }

    /// <summary>
    /// Values start at 1, so the default 0 is not a valid collection and must be set explicitly.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    /// <summary>
    /// Values start at 1, so the default 0 is neither start position.
    /// </summary>
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    /// <summary>
    /// Values start at 1, so the default 0 is not a valid time span.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    /// <summary>
    ///     Failures and results that require user interaction to be cleared are represented with
    ///     negative values.
    /// </summary>
    public enum UIStatus
    {
        /// <summary>
        /// Valid is the only success value. InternalError through Timeout (-2 to -5) use the same
        /// numbers as in ResponseStatus.
        /// </summary>
        Valid = 1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5,
        UserClosedUI = -6,
        UiBusy = -12,
        LeftRoom = -18
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Status code results for opening and committing saved games.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The operation completed successfully.
        /// </summary>
        Success = 1,

        /// <summary>
        /// Operation timed out,it may or may not have completed.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// An internal error occurred validating the user request or any data passed.
        /// </summary>
        InternalError = -2,

        /// <summary>
        ///  Authentication failed.  In this case it is recommended that the game simply stop
        /// trying to save.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The data passed was not valid probably because it exceeded the size limit.
        /// </summary>
        BadInputError = -4
    }

    /// <summary>
    ///     Defines what the strategy to be used when there is a conflict.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Open a saved game with the most recent playtime when there is a conflict.
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// Open a saved game with the original copy when there is a conflict.
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// Open a saved game with the unmerged copy when there is a conflict.
        /// </summary>
        UseUnmerged = 2,

        /// <summary>
        /// Specifies that the data should be opened for manual selection.
        /// </summary>
        UseManual = 3,

        /// <summary>
        /// Open a saved game with the copy that has the latest last known good copy
        /// when there is a conflict.
        /// </summary>
        UseLastKnownGood = 4,

        /// <summary>
        /// Open a saved game with the most recently saved copy when there is a conflict.
        /// </summary>
        UseMostRecentlySaved = 5
    }

    /// <summary>
    /// Status code result for selecting a UI.
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// Valid result when data has been selected.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user closed the UI without selecting an entry.
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// An internal error occurred validating the user request or any data passed.
        /// </summary>
        InternalError = -1,
        /// <summary>
        /// Here TimeoutError is -2 and InternalError is -1, the reverse of SavedGameRequestStatus.
        /// Convert between the two enums by name, not by casting the number. UserClosedUI is 2 here
        /// but -6 in UIStatus.
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// Authentication failed.  In this case it is recommended that the game simply stop
        /// trying to save.
        /// </summary>
        AuthenticationError = -3,
        /// <summary>
        /// Same number and meaning as SavedGameRequestStatus.BadInputError.
        /// </summary>
        BadInputError = -4
    }

    /// <summary>
    /// Defines the conflict resolver for saved game operations.  This is how the system
    /// communicates the current states to the client.  When the client is done with
    /// resolving the conflict, it must call Resolve() on this interface to proceed with the
    /// request.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Chooses the metadata specified as the resolved version.  This is used
        /// when the game implements applyUpdate by storing the metadata and ignoring
        /// the committed data.
        /// </summary>
        /// <param name="chosenMetadata">The chosen metadata to use for updating.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        /// <summary>
        /// Resolves the specified conflict by applying the changes passed to the chosen
        /// version of the saved game.
        /// </summary>
        /// <param name="chosenMetadata">The saved game to use when resolving the conflict.</param>
        /// <param name="metadataUpdate">The Metadata to apply to the chosen version.</param>
        /// <param name="updatedData">The data to apply to the chosen version.</param>
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
            SavedGameMetadataUpdate metadataUpdate,
            byte[] updatedData);
    }

    /// <summary>
    /// Metadata about a saved game that exists.  This includes all publicly known
    /// visible fields about the game.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Gets a value indicating whether this
        /// <see cref="GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata"/> is open.
        /// For use by SavedGameClient.  Indicates that someone has successfully opened
        /// the game.
        /// </summary>
        /// <value><c>true</c> if this is open; otherwise, <c>false</c>.</value>
        bool IsOpen { get; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        string Filename { get; }

        /// <summary>
        /// Gets the user specified description of this save.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Gets the cover image URL to be displayed to the user.
        /// </summary>
        /// <value>The cover image URL.</value>
        string CoverImageURL { get; }

        /// <summary>
        /// Gets the total time played on this save.
        /// </summary>
        /// <value>The total time played.</value>
        TimeSpan TotalTimePlayed { get; }

        /// <summary>
        /// Gets the last time the saved game was modified.
        /// </summary>
        /// <value>The last time the saved game was modified.</value>
        DateTime LastModifiedTimestamp { get; }
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Callbacks to indicate that a message arrived from a remote endpoint.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Indicates we have received a message from a remote endpoint.
        /// </summary>
        /// <param name="remoteEndpointId">The remote endpoint id that we received
        /// the message from.</param>
        /// <param name="data">The message payload.</param>
        /// <param name="isReliableMessage">If set to <c>true</c> the sender sent
        /// a reliable message, and wants a reliable reply if a reply is sent.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Raised when a remote endpoint is disconnected.
        /// </summary>
        /// <param name="remoteEndpointId">The remote endpoint that is disconnected.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    /// <summary>
    /// Callbacks that let clients know when other devices are visible from the local device.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Callback for when an Remote Endpont has been discovered.
        /// </summary>
        /// <param name="discoveredEndpoint">The discovered end point detials</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Callback for when a previously discovered endpoint goes off-line.
        /// </summary>
        /// <param name="lostEndpointId">The endpoint ID that is no longer reachable.</param>
        void OnEndpointLost(string lostEndpointId);
    }

    /// <summary>
    /// Defines the valid error codes that NearbyConnections can return when fetching/setting the
    /// advertising state.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The request completed successfully with fresh data. The request succeeded and is
        /// guaranteed to be the most recent data available.
        /// </summary>
        Success = 0,

        /// <summary>
        /// An error due to incompatible versions of game and service.
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// An internal error was encountered.
        /// </summary>
        InternalError = 2
    }
}
