/*
 * Drives the player character on top of MapEvent. Each Update first picks a State in a fixed
 * priority: forced movement, game idling, directional axis input, agent path, none. UpdateSpeed
 * then moves the transform directly under axis input, and the agent is stopped while idling or
 * under axis control. Clicks and scripted moves go through the PolyNavAgent, and
 * FixPathfinderDestination snaps the final position onto the goal. CurrentDirection comes from the
 * axis or the agent, not from position deltas, except while teleporting. The lock flag lives in
 * the shared PlayerState.
 */
using MimeDex.EventSystem;
using MimeDex.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class that handles the player. This class allows player actions 
/// and interprets the player controls as events and callbacks.
/// </summary>
[RequireComponent(typeof(PolyNavAgent))]
public class PlayerController : MapEvent, IEventCallable
{
    /// <summary>
    /// These start as empty delegates, so they can be invoked without a null check while listeners
    /// use += and -=.
    /// </summary>
    public static Action OnMoveStart = delegate { };
    public static Action OnMoveCancel = delegate { };
    public static Action OnMoveEnd = delegate { };
    public GameObject SpriteObject;

    public float RunSpeed = 3;
    public PlayerStateMachine State { get; private set; }
    /// <summary>
    /// The value is stored in Global&lt;PlayerState&gt;, so every reader of that state sees it; the
    /// private setter limits writes here to LockPlayer.
    /// </summary>
    public bool Locked
    {
        private set { Global<PlayerState>.Instance.Locked = value; }
        get { return Global<PlayerState>.Instance.Locked; }
    }

    public Vector2 InputAxis
    {
        get
        {
            // In keyboard/mouse mode the axis always reads zero, so the KeyboardControl state
            // cannot be entered in that mode.
            if (IControl.Mode == IControl.Modes.KeyboardMouse)
                return Vector2.zero;
            return IControl.Actions.Direction.Value;
        }
    }

    public PolyNavAgent agent
    {
        get
        {
            // The implicit Unity bool check also treats a destroyed agent as missing and fetches
            // it again.
            if (!_agent) _agent = GetComponent<PolyNavAgent>();
            return _agent;
        }
    }

    private PolyNavAgent _agent;

    /// <summary>
    /// Called when the player change its pathfinding destination.
    /// </summary>
    public static event OnPlayerChangeDestinationHandler OnPlayerChangeDestination;

    /// <summary>
    /// Teleport parameters are applied before base.Start, so oldPosition is seeded at the warped
    /// position and no false direction appears.
    /// </summary>
    protected override void Start()
    {
        //Calls the teleportation point params based on old map
        if (TeleportManager.HasParam("playerPosition"))
            WarpToPosition(TeleportManager.Param<Vector3>("playerPosition"));
        if (TeleportManager.HasParam("playerFlip"))
            CharacterMovementController.Flip(this, TeleportManager.Param<Directions>("playerFlip"));
        if (TeleportManager.HasParam("playerAnimation"))
        {
            int animation = TeleportManager.Param<int>("playerAnimation");
            // A value of 0 is skipped; any other value is played as a state hash on animator layer
            // 0.
            if (animation != 0)
            {
                // This relies on the visual sprite being the first child.
                Animator spriteAnimator = transform.GetChild(0).GetComponent<Animator>(); //Visual child has the animator
                spriteAnimator.Play(animation, 0);
            }
        }
        base.Start();
    }

    protected override void Update()
    {
        // The state is computed first so UpdateSpeed and UpdateAgentState both act on this frame's
        // state.
        UpdateStateMachine();
        base.Update();
        UpdateAgentState();
    }

    /// <summary>
    /// Eventcallable that handles the player using the lockPlayer command from the game events.
    /// </summary>
    [EventCallable("true", "false")]
    private IEnumerator LockPlayer(string value)
    {
        // Only the exact string "true" locks; anything else, such as "True", unlocks.
        Locked = (value == "true");
        yield return 0;
    }

    /// <summary>
    /// Separates the player actions and states, defining easily its current state.
    /// </summary>
    private void UpdateStateMachine()
    {
        // The order sets priority. For example, pushing the stick while a click path is active
        // gives KeyboardControl, and UpdateAgentState then stops that path.
        if (ForcedMovement)
            State = PlayerStateMachine.ForcedMovement;
        else if (GameStateHandler.IsIdling)
            State = PlayerStateMachine.Idling;
        else if (InputAxis != Vector2.zero)
            State = PlayerStateMachine.KeyboardControl;
        else if (agent.hasPath)
            State = PlayerStateMachine.MouseControl;
        else
            State = PlayerStateMachine.None;
    }

    /// <summary>
    /// Replaces MapEvent's version entirely and does not call base.
    /// </summary>
    protected override void UpdateSpeed()
    {
        switch (State)
        {
            case PlayerStateMachine.ForcedMovement:
                //Return one so directions still get calculated
                ActualSpeed = 1;
                break;
            case PlayerStateMachine.Idling:
                ActualSpeed = 0;
                break;
            case PlayerStateMachine.MouseControl:
                ActualSpeed = 1;
                break;
            case PlayerStateMachine.KeyboardControl:
                //If something changes, this don't forget to update CurrentDirection getter
                ActualSpeed = InputAxis.magnitude;
                // This moves the transform directly, bypassing the agent. An axis of (1,0) with
                // MoveSpeed 4 moves 4 units per second and sets ActualSpeed to 1.
                transform.position += (Vector3)(InputAxis * MoveSpeed * Time.deltaTime);
                break;
            default:
                ActualSpeed = 0;
                break;
        }
    }

    private void UpdateAgentState()
    {
        // Stopping the agent here keeps a leftover click path from competing with idling or stick
        // movement.
        if (State == PlayerStateMachine.Idling || State == PlayerStateMachine.KeyboardControl)
            agent.Stop();
    }

    public override Vector3 CurrentDirection
    {
        get
        {
            // While teleporting, the base per-frame position delta is used.
            if (Global<GameStateHandler>.Instance.State == GAMESTATES.TELEPORTING)
                return base.CurrentDirection;

            if (State == PlayerStateMachine.KeyboardControl)
                return ActualSpeed == 0 ? new Vector2(0, 0) : InputAxis;
            else if (State == PlayerStateMachine.MouseControl)
                return agent.movingDirection;
            else if (State == PlayerStateMachine.ForcedMovement)
                return agent.movingDirection;
            return Vector2.zero;
        }
    }

    private void OnRun()
    {
        // Raises the agent's top speed to RunSpeed; OnWalk below restores MoveSpeed.
        agent.maxSpeed = RunSpeed;
    }

    private void OnWalk()
    {
        agent.maxSpeed = MoveSpeed;
    }

    /// <summary>
    /// The caller keeps the Movement and can call Stop to interrupt it. IsRunning becomes false
    /// when the move ends, whether it arrived, was interrupted or SetDestination returned false.
    /// </summary>
    public IEnumerator RunMovement(Movement movement)
    {
        ForcedMovement = true;
        if (agent.SetDestination(movement.Destination))
            yield return StartCoroutine(WaitMovement(movement));
        movement.IsRunning = false;
        ForcedMovement = false;
    }

    private IEnumerator WaitMovement(Movement movement)
    {
        // Polls once per frame until the agent has no path.
        while (agent.hasPath)
        {
            if (movement.IsInterrupted)
            {
                agent.Stop();
                yield break;
            }
            yield return 0;
        }
        // The snap only happens after an uninterrupted finish; an interrupted move stops where it
        // is.
        FixPathfinderDestination(movement.Destination);
    }

    /// <summary>
    /// Unlike the base straight-line move, this walks along the pathfinder, and ForcedMovement
    /// keeps the state at ForcedMovement meanwhile.
    /// </summary>
    public override IEnumerator MoveTo(Vector3 position)
    {
        ForcedMovement = true;
        if (agent.SetDestination(position))
        {
            while (agent.hasPath)
                yield return 0;
            FixPathfinderDestination(position);
        }
        ForcedMovement = false;
    }

    /// <summary>
    /// A handle for one scripted move, shared between RunMovement and whoever may stop it.
    /// </summary>
    public class Movement
    {
        public Vector3 Destination { get; private set; }
        public bool IsInterrupted { get; private set; }
        public bool IsRunning = true;

        public Movement(Vector3 destination)
        {
            Destination = destination;
        }

        public void Stop()
        {
            IsInterrupted = true;
        }
    }

    /// <summary>
    /// Call this when the player press the cancel key.
    /// </summary>
    public void OnCancelMovement()
    {
        agent.Stop();
        // Listeners such as the mouse controller clear any event queued to start on arrival.
        OnMoveCancel();
    }

    /// <summary>
    /// The agent heads for realGoal, while clickedPoint is only passed to
    /// OnPlayerChangeDestination. The mouse controller passes a talk position and the click point
    /// here.
    /// </summary>
    public void SetDestination(Vector2 realGoal, Vector2 clickedPoint)
    {
        OnMoveStart();
        agent.Stop();
        // The callback returns early when canGo is false; otherwise it applies the same snap used
        // after scripted moves.
        agent.SetDestination(realGoal, delegate (bool canGo)
        {
            if (!canGo)
                return;
            FixPathfinderDestination(realGoal);
        });
        if (OnPlayerChangeDestination != null)
            OnPlayerChangeDestination(clickedPoint);
    }

    /// <summary>
    /// The snap runs only with line of sight and a valid goal, and it keeps z. For example, a stop
    /// at (2.98,1.01) with goal (3,1) becomes (3,1,z).
    /// </summary>
    private void FixPathfinderDestination(Vector2 goal)
    {
        if ((Vector2)transform.position == goal)
            return;
        if (agent.polyNav.CheckLOS(transform.position, goal) && agent.polyNav.PointIsValid(goal))
            transform.position = new Vector3(goal.x, goal.y, transform.position.z);
    }

    private void OnNavigationStarted()
    {

    }

    private void OnNavigationPointReached()
    {

    }

    private void OnDestinationReached()
    {
        // Forwards arrival to the static OnMoveEnd listeners.
        OnMoveEnd();
    }

    private void OnDestinationInvalid()
    {

    }

}
