namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Status code for operations.
    /// </summary>
    public enum ResponseStatus
    {
        /// <summary>
        /// The request completed successfully with fresh data. The request succeeded and is
        /// guaranteed to be the most recent data available.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The request completed successfully with all or partial stale data. The request
        /// succeeded, but the data may or may not be current. This is expected if the device is
        /// offline.
        /// </summary>
        SuccessWithStale = 2,

        /// <summary>
        /// An error occurred validating your game's identity.
        /// </summary>
        LicenseCheckFailed = -1,

        /// <summary>
        /// An internal error was encountered.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// An authentication error was encountered.
        /// </summary>
        NotAuthorized = -3,

        /// <summary>
        /// An error due to incompatible versions of game and service.
        /// </summary>
        VersionUpdateRequired = -4,

        /// <summary>
        /// A timeout was encountered.
        /// </summary>
        Timeout = -5
    }

    // The video quality.
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Unknown is -1, so the implicit values that follow start at 0: SD 0, HD 1, XHD 2, FullHD
        /// 3.
        /// </summary>
        Unknown = -1,
        SD,
        HD,
        XHD,
        FullHD
    }

    // Video capture mode.
    public enum VideoCaptureMode
    {
        /// <summary>
        /// File is 0 and Stream is 1, because they follow Unknown at -1.
        /// </summary>
        Unknown = -1,
        File,
        Stream
    }

    /// <summary>
    /// No member has the value 0, so default(VideoCaptureOverlayState) matches none of the names.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4
    }
}

namespace GooglePlayGames.BasicApi.Video
{
    /// <summary>
    /// The asynchronous queries pass a ResponseStatus together with the result to their callback.
    /// Only IsCaptureSupported answers directly.
    /// </summary>
    public interface IVideoClient
    {
        void GetCaptureCapabilities(System.Action<ResponseStatus, VideoCapabilities> callback);

        void ShowCaptureOverlay();

        void GetCaptureState(System.Action<ResponseStatus, VideoCaptureState> callback);

        void IsCaptureAvailable (VideoCaptureMode captureMode,
                                          System.Action<ResponseStatus, bool> callback);

        bool IsCaptureSupported();

        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);

        void UnregisterCaptureOverlayStateChangedListener ();
    }

    /// <summary>
    /// Receives overlay state changes once registered through
    /// RegisterCaptureOverlayStateChangedListener.
    /// </summary>
    public interface CaptureOverlayStateListener
    {
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
