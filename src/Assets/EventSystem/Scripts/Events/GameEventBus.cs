using System;

/// <summary>
///   Dispatches game events to subscribed handlers.
/// </summary>
public static class GameEventBus
{
    /// <summary>
    ///   Event names dispatched through the bus.
    /// </summary>
    public enum EventNames
    {
        Switch,
        Variable,
        Item,
        Achievement,
        Collectibles,
        Notes,
        /// <summary>
        /// Explicit values start each group and the members after them count up by one. For
        /// example, ItemMenu = 100 makes ItemMenuClosed 109. Inserting a member shifts the values
        /// of the members after it in that group.
        /// </summary>
        GameMenuOpening = 20,
        GameMenuOpened,
        GameMenuClosing,
        GameMenuClosed,
        AchievementCollect = 40,
        AchievementReset,
        ItemMenu = 100,
        ItemSelect,
        ItemSelected,
        ItemCombination,
        ItemUsed,
        ItemUsedFailure,
        ItemDeselected,
        ItemCombinationFailure,
        CloseItemMenu,
        ItemMenuClosed,
        InventoryBoxCollect = 50,
        MapMenuVisibility,
        OpenItemPreview,
        ItemPreviewOpened,
        ItemPreviewClosed,
        SongMenu = 200,
        Singing,
        NoteUnlocked,
        SongUsedFailure,
        SongSelect,
        SongMinigameStart,
        SongChildrenPathAdd,
        SongDeselect,
        SongIconTransform,
        SongIconTransformComplete,
        Tap = 300,
        AnyKey,
        EventStart = 400,
        EventEnd,
        EventPrepare,
        EventAdjustOrientation,
        EventAfterEnd,
        TutorialClosing = 500,
        None = 2000
    }

    /// <summary>
    /// While true, DispatchEvent drops every event without queueing it, so subscribers never see it
    /// later.
    /// </summary>
    public static bool Disabled { get; set; }

    /// <summary>
    /// Filters the shared OnEvent stream down to a single event name.
    /// </summary>
    public class Subscription
    {
        private readonly EventNames EventName;
        private Action<Params> Action;
        public Subscription(EventNames eventName) => EventName = eventName;

        /// <summary>
        /// Each call adds Callback again, so calling On twice makes each matching dispatch run the
        /// action twice.
        /// </summary>
        public void On(Action<Params> action)
        {
            Action = action;
            OnEvent += Callback;
        }

        private void Callback(EventNames name, Params parameters)
        {
            if (name == EventName)
                Action(parameters);
        }

        public void Off()
        {
            Action = null;
            OnEvent -= Callback;
        }
    }

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check. Assigning to it with
    /// = replaces every existing subscriber.
    /// </summary>
    public static Action<EventNames, Params> OnEvent = delegate { };

    public static Subscription Subscribe(EventNames eventName)
        => new Subscription(eventName);

    /// <summary>
    ///   <para>
    ///     Dispatch an event of the desired <paramref name="type"/> and optional parameters.
    ///   </para>
    ///   <para>
    ///     The event is dispatched to all subscribers of <see cref="OnEvent"/>.
    ///   </para>
    /// </summary>
    /// <param name="type">Event type.</param>
    /// <param name="parameters">
    ///   Optional dynamic data dictionary with parameters for the subscribers.
    /// </param>
    public static void DispatchEvent(EventNames type, Params parameters = null)
    {
        if (Disabled)
            return;
        OnEvent(type, parameters);
    }
}
