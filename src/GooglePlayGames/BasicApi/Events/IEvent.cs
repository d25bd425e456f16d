namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    ///   An event.
    /// </summary>
    public interface IEvent
    {
        /// <summary>Returns the id of the event.</summary>
        /// <returns>The event id.</returns>
        string Id { get;}

        /// <summary>Returns the name of the event.</summary>
        /// <returns>The event name.</returns>
        string Name { get;}

        /// <summary>Returns the description of the event.</summary>
        /// <returns>The event description.</returns>
        string Description { get;}

        /// <summary>Returns the image url of the event.</summary>
        /// <returns>The event image url.</returns>
        string ImageUrl { get;}

        /// <summary>Returns the current number of times this event has been incremented.</summary>
        /// <returns>The current number of times this event has been incremented.</returns>
        ulong CurrentCount { get;}

        /// <summary>Returns the visibility of this event.</summary>
        /// <returns>The visibility of this event.</returns>
        EventVisibility Visibility { get;}
    }

    /// <summary>
    ///   Visibility of the event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>Specifies that the event is only visible to a targeted group of users.</summary>
        Hidden = 1,

        /// <summary>Specifies that the event is visible to all users.</summary>
        Revealed = 2,
    }
}
