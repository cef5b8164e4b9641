/*
 * Base behaviour for map objects that the player can meet and that report how they move. Awake
 * fetches the animator wrapper and Start records the starting position. Each frame, Update sets
 * ActualSpeed, then LateUpdate turns the position change since the previous LateUpdate into
 * CurrentDirection before storing the new position. Trigger callbacks track whether the player is
 * close and, in joypad mode, register the object with the shared JoypadStateManager. Enabled,
 * SetInteractible and OnDisable undo that registration.
 */
using MimeDex.EventSystem;
using MimeDex.Extensions;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MapEvent : MonoBehaviour, IMovingObject
{
    /// <summary>
    /// This array and the popup labels on IconID both hold 13 entries in the same order, so add or
    /// reorder entries in both together.
    /// </summary>
    public readonly static string[] ICONS = new string[] { "use", "talk", "watch", "default",
    "Arrow_N",
    "Arrow_NW",
    "Arrow_W",
    "Arrow_SW",
    "Arrow_S",
    "Arrow_SE",
    "Arrow_E",
    "Arrow_NE",
    "take"};

    [ListPopup(new string[] { "Use", "Talk", "Watch", "Default", "Arrow N", "Arrow NW", "Arrow W", "Arrow SW", "Arrow S", "Arrow SE", "Arrow E", "Arrow NE", "Pick" })]
    public int IconID = 1;
    /// <summary>
    /// MoveTo moves by MoveSpeed per second on physics steps; at a 0.02 s fixed step, 4 gives 0.08
    /// units per step.
    /// </summary>
    public float MoveSpeed = 4;
    public bool Interactible = true;

    public IAnimatorWrapper animator { get; private set; }

    /// <summary>
    /// Write-only: it switches every Renderer on this object and its children, and nothing keeps
    /// the last value.
    /// </summary>
    public bool Visible
    {
        set
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
                r.enabled = value;
        }
    }

    public bool Enabled
    {
        set
        {
            // This covers the interaction flag and renderers; the colliders are handled below.
            // Enabling never registers with the joypad manager; only OnTriggerEnter2D does.
            Interactible = value;
            Visible = value;
            Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in colliders)
                col.enabled = value;
            if (!value)
            {
                // Unregisters whatever the input mode is, unlike OnTriggerExit2D, which only does
                // so in joypad mode.
                Global<JoypadStateManager>.Instance.Unregister(this);
                nearPlayer = false;
            }
        }
    }

    /// <summary>
    /// Subclasses can override this to stop the joypad icon even while interaction is allowed;
    /// OnTriggerEnter2D checks it before registering.
    /// </summary>
    public virtual bool CanHaveIcon => Interactible;

    public float ActualSpeed { get; set; }
    public bool ForcedMovement { get; set; }
    protected bool nearPlayer;
    protected Vector3 oldPosition;

    public virtual IEnumerator MoveTo(Vector3 position)
    {
        ForcedMovement = true;

        // Vector3 != uses Unity's approximate comparison. MoveTowards lands exactly on the target
        // once the remaining distance is no more than one step, which ends the loop.
        while (transform.position != position)
        {
            transform.position = Vector3.MoveTowards(transform.position, position, MoveSpeed * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        ForcedMovement = false;
    }

    public virtual void WarpToPosition(Vector3 position)
    {
        transform.position = position;
        // Resetting oldPosition keeps the next LateUpdate from reading the jump as movement.
        oldPosition = position;
        CurrentDirection = Vector3.zero;
        ActualSpeed = 0;
    }

    /// <summary>
    /// Active or deactive joypad functions for the event.
    /// </summary>
    public void SetInteractible(bool enabled)
    {
        // These are the same steps as the Enabled setter without the renderer change, so the event
        // stays visible while it cannot be used.
        Interactible = enabled;
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
            col.enabled = enabled;
        if (!enabled)
        {
            Global<JoypadStateManager>.Instance.Unregister(this);
            nearPlayer = false;
        }
    }

    /// <summary>
    /// Gets the <see cref="IAnimatorWrapper"/> wrapper.
    /// </summary>
    private void Awake()
    {
        animator = CharacterAnimatorWrapper.GetWrapper(transform);
    }

    protected virtual void Start()
    {
        // Seeds the reference position, so the first LateUpdate measures only movement made since
        // Start.
        oldPosition = transform.position;
    }

    protected virtual void Update()
    {
        UpdateSpeed();
    }

    protected virtual void LateUpdate()
    {
        // LateUpdate runs after every Update, so the delta includes this frame's movement;
        // oldPosition is stored afterwards for the next frame.
        UpdateDirection();
        oldPosition = transform.position;
    }

    protected virtual void UpdateDirection()
    {
        // This is a raw delta that is not normalized. For example, moving from (1,1,0) to
        // (1.1,1,0) gives (0.1,0,0).
        CurrentDirection = transform.position - oldPosition;
    }

    protected virtual void UpdateSpeed()
    {
        // This is a moving/not-moving flag of 1 or 0, not a real speed.
        ActualSpeed = (ForcedMovement ? 1 : 0);
    }

    protected void OnPositionReset()
    {
        // Lets subclasses that move the transform themselves clear the direction, in the same way
        // as WarpToPosition.
        oldPosition = transform.position;
        CurrentDirection = Vector3.zero;
    }

    public virtual Vector3 CurrentDirection { get; protected set; }

    //===============================================
    // Listeners for joypad interface
    //===============================================

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject != Globals.Player) return;

        nearPlayer = true;
        // nearPlayer is set in every mode, but registration needs both CanHaveIcon and joypad
        // mode.
        if (CanHaveIcon && IControl.Mode == IControl.Modes.Joypad)
            Global<JoypadStateManager>.Instance.Register(this);
    }
    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject != Globals.Player) return;

        nearPlayer = false;
        // Unregisters without checking CanHaveIcon, so objects that were never registered are
        // unregistered too.
        if (IControl.Mode == IControl.Modes.Joypad)
            Global<JoypadStateManager>.Instance.Unregister(this);
    }

    private void OnDisable()
    {
        // Clears proximity so a disabled object does not stay listed as near the player.
        nearPlayer = false;
        if (IControl.Mode == IControl.Modes.Joypad)
            Global<JoypadStateManager>.Instance.Unregister(this);
    }

}
