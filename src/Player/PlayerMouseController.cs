using MimeDex.EventSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using static PlayerController;

/// <summary>
/// Player controller for mouse movement.
/// </summary>
[RequireComponent(typeof(PlayerController))]
public class PlayerMouseController : MonoBehaviour
{
    private PlayerController player;
    private IEnumerator onPlayerArrived;

    /// <summary>
    /// Subscriptions live in Start/OnDestroy rather than OnEnable/OnDisable. OnInputChanged toggles
    /// enabled, so this component must keep hearing input changes while disabled.
    /// </summary>
    private void Start()
    {
        player = GetComponent<PlayerController>();
        PlayerController.OnMoveCancel += OnMoveCancel;
        IControl.OnInputChanged += OnInputChanged;
        GameStateHandler.StateChanged += OnStateChange;
        // The current input mode is applied once at startup.
        OnInputChanged();
    }

    private void OnDestroy()
    {
        PlayerController.OnMoveCancel -= OnMoveCancel;
        IControl.OnInputChanged -= OnInputChanged;
        GameStateHandler.StateChanged -= OnStateChange;
    }

    // Cancel the walking towards an event.
    private void OnMoveCancel()
    {
        onPlayerArrived = null;
    }

    // Cancel the walking state when changing states.
    private void OnStateChange(GAMESTATES value, GAMESTATES oldValue)
    {
        // Entering an event state drops any event queued for arrival.
        if (value == GAMESTATES.EVENT)
            onPlayerArrived = null;
    }

    /// <summary>
    /// Enables or disable this player controller based on the actual mouse input configuration.
    /// </summary>
    private void OnInputChanged()
    {
        enabled = IControl.Mode == IControl.Modes.KeyboardMouse;
    }

    private void Update()
    {
        UpdateClick();
    }

    private static bool IsOverMenuIcon => EventSystemUtilities.IsOverUI;

    /// <summary>
    /// Updates the input click.
    /// </summary>
    private void UpdateClick()
    {
        // Clicks are ignored while idling, during scripted movement or while the stick drives the
        // player.
        if (player.State == PlayerStateMachine.Idling ||
            player.State == PlayerStateMachine.ForcedMovement ||
            player.State == PlayerStateMachine.KeyboardControl)
            return;

        if (IControl.GetMouseButtonDown(0) && !IsOverMenuIcon)
            StartCoroutine(StartClickMovement());
    }

    /// <summary>
    /// This click is a coroutine because it needs to wait 1 frame when clicking over an event
    /// so the CharacterInterface can be loaded via onTrigger
    /// </summary>
    private IEnumerator StartClickMovement()
    {
        yield return 0;

        // State is checked again after the one-frame wait, because it may have changed in between.
        if (player.State == PlayerStateMachine.Idling ||
            player.State == PlayerStateMachine.ForcedMovement)
            yield break;

        if (GameStateHandler.IsIdling)
            yield break;

        //Start event on click
        CharacterInterface clickedEvent = SelectedCharacter.current;
        Vector3 mousePosition = IControl.cursorWorldPoint;

        if (clickedEvent != null)
        {
            GoAndStartEvent(mousePosition, clickedEvent);
            // The selection is consumed so the same event is not started by the next click.
            SelectedCharacter.current = null;
        }
        else if (!player.Locked)
        {
            //Movement
            onPlayerArrived = null;
            player.SetDestination(mousePosition, mousePosition);
        }
    }

    /// <summary>
    /// Starts an event for the player character controller.
    /// </summary>
    /// <param name="mousePosition">The coordinate of the mouse.</param>
    /// <param name="currentEvent">The principal character.</param>
    public void GoAndStartEvent(Vector3 mousePosition, CharacterInterface currentEvent)
    {
        // A locked player, or an event flagged "distance", starts the event at once without
        // walking to it.
        if (player.Locked || currentEvent.HasFlag("distance"))
        {
            player.agent.Stop();
            StartCoroutine(currentEvent.StartEvent());
            return;
        }

        // The clicked event's object must carry a TalkPositionInterface.
        Vector3 talkPosition = currentEvent.gameObject.GetComponent<TalkPositionInterface>().Destination;
        //Cancel event load for new event
        onPlayerArrived = currentEvent.StartEvent();
        player.SetDestination(talkPosition, mousePosition);
    }

    /// <summary>
    /// Called when the player arrive in an event. Starts the event with the onPlayerArrived existing.
    /// </summary>
    private void OnDestinationReached()
    {
        // The queued event runs once and is then cleared.
        if (onPlayerArrived != null)
        {
            StartCoroutine(onPlayerArrived);
            onPlayerArrived = null;
        }
    }
}
