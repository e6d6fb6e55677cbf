using System.Collections.Generic;


namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The API for Google Play Game Services Events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetch all events visible to the currently authenticated
        /// player.
        /// </summary>
        /// <param name="source">Source to load from.</param>
        /// <param name="callback">Callback to invoke when data is loaded or
        /// fails to load.  Called on the main Unity thread.</param>
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Load data for the specified event.
        /// </summary>
        /// <param name="source">Source to load from.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback to invoke when data is loaded or
        /// fails to load.  Called on the main Unity thread.</param>
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event asynchronously by the specified amount.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
