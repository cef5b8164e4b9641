using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;

[RequireComponent(typeof(TranslationManager))]
public class XMLInterpreter : MapEvent, ITranslatable, ICommandEvaluator, IObjectBindable, IComponent, IRefreshable,
    ITemporaryStorage, IParameterizable, IEventCallable, CharacterInterface
{
    #region Public Behaviour
    /// <summary>
    /// Auto is picked up by UpdateAutostartCondition, which switches it to Running and starts the
    /// autostart routine.
    /// </summary>
    public enum StateMachine
    {
        None, Running, Auto
    }

    public StateMachine State { get; internal set; }

    /// <summary>
    ///   The current active page index.
    /// </summary>
    public int CurrentPageID { get; private set; }
    /// <summary>
    ///   Nesting value.
    /// </summary>
    public int Nesting { get; set; }

    /// <summary>
    ///   Whether or not the current event should stop executing further commands.
    /// </summary>
    public bool StopExecution { get; set; }

    /// <summary>
    ///   Whether or not the current event should stop executing further commands, typically due to a loop back.
    /// </summary>
    public bool BackToLoop { get; set; }

    /// <summary>
    ///   The frame count in which the event was started.
    /// </summary>
    public int StartFrameCount { get; private set; }
    #endregion
    #region Unity MonoBehaviour Callbacks
    protected override void Start()
    {
        originalIconID = IconID;
        // The registry must be ready before UpdatePage, which reads
        // CommandRegistry.PageAttributes.
        CommandRegistry.EnsureReady();
        StartFrameCount = Time.frameCount;
        base.Start();
        GameStateHandler.StateChanged += OnStateChanged;
        UpdatePage();
    }

    /// <summary>
    /// StateChanged is static, so without this a destroyed interpreter would keep receiving state
    /// changes.
    /// </summary>
    private void OnDestroy() => GameStateHandler.StateChanged -= OnStateChanged;

    private void OnNavigationStarted()
    {
        this.isNavigating = true;
        // ForcedMovement keeps UpdateSpeed at 1 while UpdateDirection steers toward
        // nextNavigationPoint.
        this.ForcedMovement = true;
        this.nextNavigationPoint = GetComponent<PolyNavAgent>().nextPoint;
    }

    private void OnDestinationReached()
    {
        this.isNavigating = false;
        this.ForcedMovement = false;
    }

    private void OnNavigationPointReached()
    {
        this.nextNavigationPoint = GetComponent<PolyNavAgent>().nextPoint;
    }

    private void OnDestinationInvalid()
    {
        this.isNavigating = false;
        this.ForcedMovement = false;
    }

    protected override void Update()
    {
        UpdateAutostartCondition();
        UpdateContactStartCondition();
        base.Update();
    }

    public override bool CanHaveIcon => Interactible && !HasFlag("contact");

    public float PlayerDistance
    {
        get
        {
            if (Globals.Player)
                return (transform.position - Globals.Player.transform.position).magnitude;
            // Without a player this returns 0, the same as standing on top of it.
            return 0f;
        }
    }
    #endregion

    public void Refresh()
    {
        UpdatePage();
        OnRefresh();
    }

    public Coroutine Evaluate(XmlNode node) => StartCoroutine(EvaluateCommandRoutine(node));

    public void RunEvent() => Run();

    /// <summary>
    ///   Starts the event.
    /// </summary>
    /// <param name="onEventStarted">
    ///   An action to be invoked after the event has been prepared but before it is evaluated.
    /// </param>
    public Coroutine Run(Action onEventStarted = null)
    {
        // If a subscriber prevents EventPrepare, nothing changes and null is returned. StartEvent
        // then resumes on the next frame.
        if (!DispatchEventOrFail(GameEventBus.EventNames.EventPrepare))
            return null;
        SetEventStateIfNeeded();
        onEventStarted?.Invoke();
        return StartCoroutine(RunInterpreterRoutine());
    }

    /// <summary>
    /// Subscribers set Prevented on the shared InterpreterEvent during dispatch, so the result
    /// reflects every handler. Returns true when none prevented it.
    /// </summary>
    private bool DispatchEventOrFail(GameEventBus.EventNames eventName)
    {
        InterpreterEvent eventRef = new InterpreterEvent { Interpreter = this };
        GameEventBus.DispatchEvent(eventName, Params.Put("event", eventRef));
        return !eventRef.Prevented;
    }

    public bool CanStart => Interactible && State == StateMachine.None;

    public void ResetIconID() => IconID = originalIconID;

    public IEnumerator StartEvent()
    {
        if (!HasInteractiveActivation())
            yield break;
        yield return Run();
    }

    /// <summary>
    ///   Checks whether this interpreter can start in an interactive manner (i.e. non-contact).
    /// </summary>
    public bool HasInteractiveActivation() => CanStart && !HasFlag("contact");

    public bool HasFlag(string flag) => Flags.Contains(flag);

    /// <summary>
    /// Any page attribute whose name starts with "c" counts as a condition. The match is a
    /// substring test on the resolved value, so "door" also matches "door2".
    /// </summary>
    public bool AcceptsCondition(string match)
    {
        if (currentPage == null)
            return false;
        foreach (XmlAttribute attribute in currentPage.Attributes)
            if (attribute.Name.StartsWith("c", StringComparison.Ordinal))
                if (DatabaseOptions.ResolveConstants(attribute.Value).Contains(match))
                    return true;
        return false;
    }

    public IObjectBindable FallbackBindable { get; set; }

    /// <summary>
    /// Lookup order is own Bindings, then FallbackBindable, then a scene search by name. The scene
    /// search is skipped when fallback is false. A bound GameObject is converted to the requested
    /// component.
    /// </summary>
    public T GetBinding<T>(string key, bool fallback = true) where T : UnityEngine.Object
    {
        if (Bindings.ContainsKey(key))
        {
            UnityEngine.Object obj = Bindings[key];
            if (obj is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
                return (obj as GameObject).GetComponent<T>();
            return obj as T;
        }
        if (FallbackBindable != null)
        {
            T result = FallbackBindable.GetBinding<T>(key);
            if (result != null) return result;
        }
        if (!fallback)
            return null;
        // Only GameObject and Component types reach a scene search. Any other type, or a component
        // whose object is not found, logs an error and returns null.
        if (typeof(T) == typeof(GameObject))
            return GameObject.Find(key) as T;
        else if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            GameObject gameObject = GameObject.Find(key);
            if (gameObject != null)
                return gameObject.GetComponent<T>();
        }
        Debug.LogErrorFormat(this, "Missing binding for \"{0}\"", key);
        return null;
    }
    #region Unity Editor
    [SerializeField] protected bool DebugEvent;

    [SerializeField] protected Directions LookDirection = Directions.None;

    [Header("Event Data")]
    [SerializeField] public EventData Data;

    [Header("Bindings")]
    [SerializeField] protected bool IsBindingReadonly;
    [SerializeField] protected BindingDictionary Bindings;

    [Header("Debug / Editor")]
    [SerializeField] protected bool LockChildren = true;
    public Directions LockChildrenOverride;

    public Action OnRefresh = delegate { };
    #endregion
    #region Private Behaviour
    private XmlNode currentPage;
    private int originalIconID;
    private bool isNavigating = false;
    private Vector2 nextNavigationPoint;

    /// <summary>
    ///   This set is used to carry out queries about the status of each XMLInterpreter, such as if the event has an
    ///   interactable aspect (i.e. starts interactively and not via contact), if the interpreter runs in parallel, or if
    ///   it is to be fixed on its place IN RELATION TO ITS PARENT.
    /// </summary>
    public readonly HashSet<string> Flags = new HashSet<string>();

    private IEnumerator RunInterpreterRoutine()
    {
        // Refreshes first so the page reflects conditions at start time. A null page resets the
        // game state because Run has already set EVENT.
        Refresh();
        if (currentPage == null)
        {
            Global<GameStateHandler>.Instance.State = GAMESTATES.NONE;
            Debug.LogFormat(this, "CurrentPage of {0} is null, stopping", gameObject.name);
            yield break;
        }
        if (!HasFlag("contact") && DispatchEventOrFail(GameEventBus.EventNames.EventAdjustOrientation))
        {
            // leave time for the player to stop if necessary
            yield return 0;
            AdjustOrientation();
        }
        // Contact events skip both waits, so they reach PrepareAndEvalCurrentPage in the same
        // frame.
        if (!HasFlag("contact"))
            yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(PrepareAndEvalCurrentPage());
        DispatchEventOrFail(GameEventBus.EventNames.EventAfterEnd);
    }

    private IEnumerator AutostartInterpreterRoutine()
    {
        // Non-parallel autostart events wait until a teleport finishes. Parallel ones start
        // immediately.
        while (Global<GameStateHandler>.Instance.State == GAMESTATES.TELEPORTING && !HasFlag("parallel"))
            yield return 0;
        SetEventStateIfNeeded();
        yield return StartCoroutine(PrepareAndEvalCurrentPage());
        DispatchEventOrFail(GameEventBus.EventNames.EventAfterEnd);
    }

    private IEnumerator PrepareAndEvalCurrentPage()
    {
        // Non-parallel events need state NONE or EVENT, while parallel events are blocked only
        // during LOAD, SING and MENU. On abort, State returns to None so the event can be
        // triggered again.
        if (!HasFlag("parallel") && !GameStateHandler.Is(GAMESTATES.NONE, GAMESTATES.EVENT)
            || HasFlag("parallel") && GameStateHandler.Is(GAMESTATES.LOAD, GAMESTATES.SING, GAMESTATES.MENU))
        {
            State = StateMachine.None;
            if (DebugEvent)
                Debug.LogFormat(this, "Start event aborted {0}", name);
            yield break;
        }
        State = StateMachine.Running;
        SetEventStateIfNeeded();
        OnEventStart();
        Data.CurrentCommand = null;
        // Each command's coroutine waits on the next sibling, so this returns only after the whole
        // page chain finishes.
        yield return Evaluate(currentPage.FirstChild);
        State = StateMachine.None;
        // Temporary storage is cleared after every run, so "$" parameters never carry over to the
        // next run.
        temporaryStorage.Clear();
        OnEventEnd();
    }

    private IEnumerator EvaluateCommandRoutine(XmlNode node)
    {
        // A null node marks the end of the page. BackToLoop or StopExecution abandons all
        // remaining siblings.
        if (node == null || BackToLoop || StopExecution)
        {
            if (DebugEvent)
                Debug.LogFormat(this, "EvaluateCommandRoutine failed in {0}. node = {1}, BackToLoop = {2}, StopExecution = {3}",
                    name, node, BackToLoop, StopExecution);
            yield break;
        }
        Data.CurrentCommand = node;
        if (DebugEvent)
            Debug.LogFormat(this, "Evaluating command {0} on {1}", node.Name, name);
        // Only the presence of the "disabled" attribute matters. Its value is ignored.
        if (node.Attributes["disabled"] == null)
        {
            ICommand currentCommand = CommandRegistry.Get(node.Name);
            if (currentCommand != null)
            {
                var instruction = currentCommand.Evaluate(node, this, this);
                // BreakInstruction ends this chain without evaluating the following siblings.
                if (instruction is BreakInstruction)
                    yield break;
                if (instruction != null)
                    yield return instruction;
            }
            else
                Debug.LogWarningFormat(this, "Unknown command {0}", node.Name);
        }
        else
            Debug.LogFormat(this, "Skipped command {0}", node.Name);
        // Recursion through EvaluateNext nests one coroutine per command, so nesting depth grows
        // with page length.
        yield return EvaluateNext(node);
    }

    private Coroutine EvaluateNext(XmlNode node) => Evaluate(node.NextSibling);

    [EventCallable]
    private IEnumerator CallEvent()
    {
        // Runs the current page without changing state or dispatching start or end events.
        // Afterwards it clears the stop flags so they cannot affect a later run.
        yield return Evaluate(currentPage.FirstChild);
        ClearInternalState();
    }

    /// <summary>
    /// Pages are checked from last to first and the first page that passes wins. For example, with
    /// three pages CurrentPageID starts at 2. If none pass, it ends at -1 and Enabled is false.
    /// </summary>
    private void UpdatePage()
    {
        currentPage = null;
        XmlNode it = Data.Root.LastChild;
        if (it == null)
        {
            Debug.LogError("Invalid XML!!!", this);
            return;
        }
        CurrentPageID = it.ParentNode.ChildNodes.Count - 1;
        do
        {
            if (EvaluateStartingConditions(it))
            {
                currentPage = it;
                Enabled = true;
                // update custom page attributes
                foreach (IPageAttribute attribute in CommandRegistry.PageAttributes)
                    if (!(attribute is PageConditions)) // skip conditions
                        attribute.Evaluate(this, currentPage);
                return;
            }
            CurrentPageID--;
            it = it.PreviousSibling;
        } while (it != null);
        Enabled = false;
    }

    private void UpdateAutostartCondition()
    {
        // only start event when conditions allow it
        if (GameStateHandler.IsIdling && !(HasFlag("parallel") && GameStateHandler.Is(GAMESTATES.TELEPORTING)))
            return;
        // check if this event is auto
        if (State != StateMachine.Auto)
            return;
        // Setting Running before starting the routine stops the next Update from starting it
        // again. StopAllCoroutines cancels anything this component was still running.
        State = StateMachine.Running;
        StopAllCoroutines();
        StartCoroutine(AutostartInterpreterRoutine());
    }

    private void UpdateContactStartCondition()
    {
        // only start event when conditions allow it
        if (GameStateHandler.IsIdling)
            return;
        // already started
        if (State == StateMachine.Running)
            return;
        // NPCs: check if player is near and is not in dialog, run event
        if (nearPlayer && Interactible && HasFlag("contact"))
            Run();
    }

    protected override void UpdateSpeed()
    {
        if (ForcedMovement)
        {
            ActualSpeed = 1f;
            return;
        }
        // Speed is only 0 or 1.
        ActualSpeed = CurrentDirection.sqrMagnitude > Mathf.Epsilon ? 1 : 0;
    }

    protected override void UpdateDirection()
    {
        if (this.isNavigating)
        {
            // Not normalised: the vector's length is the remaining distance to the next point.
            CurrentDirection = nextNavigationPoint - (Vector2)transform.position;
        }
        else
        {
            base.UpdateDirection();
        }
    }

    private void SetEventStateIfNeeded()
    {
        // Parallel events never take over the global game state.
        if (HasFlag("parallel"))
            return;
        // manually set state
        Global<GameStateHandler>.Instance.State = GAMESTATES.EVENT;
    }

    private void OnEventStart()
    {
        DispatchEventOrFail(GameEventBus.EventNames.EventStart);
    }

    private void OnEventEnd()
    {
        ClearInternalState();
        // Parallel events cause no state change to NONE, so OnStateChanged would not refresh them.
        // The page is refreshed here instead.
        if (HasFlag("parallel"))
        {
            Refresh();
            return;
        }
        // still within event state?
        if (Global<GameStateHandler>.Instance.State == GAMESTATES.EVENT)
        {
            DispatchEventOrFail(GameEventBus.EventNames.EventEnd);
            Global<GameStateHandler>.Instance.State = GAMESTATES.NONE;
        }
    }

    private void ClearInternalState()
    {
        BackToLoop = false;
        StopExecution = false;
    }

    private void OnStateChanged(GAMESTATES value, GAMESTATES oldValue)
    {
        // A running event keeps its page. Because State is None before OnEventEnd sets NONE, an
        // event's own end also refreshes its page.
        if (value == GAMESTATES.NONE && State != StateMachine.Running)
            Refresh();
    }

    /// <summary>
    /// Requires PageAttributes[0] to be the starting-condition evaluator.
    /// </summary>
    private bool EvaluateStartingConditions(XmlNode node)
        => CommandRegistry.PageAttributes[0].Evaluate(this, node);
    #endregion
    private void AdjustOrientation()
    {
        PlayerController player = Globals.Player.GetComponent<PlayerController>();
        // LockChildrenOverride takes precedence over LookDirection. When both are None, the two
        // characters face each other.
        Directions dir = LockChildrenOverride != Directions.None ? LockChildrenOverride : LookDirection;

        if (dir == Directions.None)
        {
            // diff points from the player to this object, so -diff turns this object back toward
            // the player.
            Vector2 diff = gameObject.transform.position - player.transform.position;
            // only change direction if player cannot move
            if (!player.Locked)
                CharacterMovementController.Flip(player, diff);
            // apply changes to self, by ignoring those with the "fixed" flag
            if (!HasFlag("fixed"))
                CharacterMovementController.Flip(this, -diff);
        }
        else
        {
            // only change direction if player cannot move
            if (!player.Locked)
                CharacterMovementController.Flip(player, dir);
            // apply changes to self, by ignoring those with the "fixed" flag
            if (!HasFlag("fixed"))
                CharacterMovementController.Flip(this, dir.Inverse());
        }
    }
    #region Temporary Storage Methods
    private Params temporaryStorage = new Params();
    public T GetTemporary<T>(string key) => temporaryStorage.Get<T>(key);
    public void SetTemporary<T>(string key, T value) => temporaryStorage[key] = value;
    #endregion
    #region Temporary Parameter Methods

    /// <summary>
    ///   The parameter prefix to use when getting/setting parameters. Useful for creating self-contained event pages.
    /// </summary>
    public string ParameterPrefix { get; set; }

    /// <summary>
    /// "$" keys read temporary storage under prefix + key, where an explicit prefix beats
    /// ParameterPrefix. For example, prefix "p1" and key "$x" read "p1$x". Other keys are parsed as
    /// literal values, and unsupported types throw.
    /// </summary>
    public T GetParameter<T>(string key, string prefix = null)
    {
        // temporary interpreter parameter
        if (key.StartsWith("$"))
            return this.GetTemporary<T>((prefix ?? this.ParameterPrefix ?? string.Empty) + key);
        // static constants
        //  -- custom implementations can be done, this implementation provides basic checks for primitive data types
        if (typeof(T) == typeof(string))
            return (T)(object)key;
        if (typeof(T) == typeof(float))
            return (T)(object)key.ToFloat();
        if (typeof(T) == typeof(Vector2))
            return (T)(object)key.AsVector2();
        if (typeof(T) == typeof(Vector3))
            return (T)(object)key.AsVector3();
        if (typeof(T) == typeof(Color))
            return (T)(object)key.AsColor();
        if (typeof(T) == typeof(int))
            return (T)(object)key.ToInteger();
        // error
        throw new NotSupportedException("Unsupported parameter type " + typeof(T).Name);
    }

    /// <summary>
    /// The key is given without "$". The "$" is inserted after the prefix so that
    /// GetParameter("$x") finds the value stored by SetParameter("x").
    /// </summary>
    public void SetParameter<T>(string key, T value)
        => this.SetTemporary("{0}{1}{2}".FormatWith(this.ParameterPrefix ?? string.Empty, "$", key), value);
    #endregion
}

/// <summary>
///   Descriptor of a callable method in <see cref="IEventCallable"/>.
/// </summary>
public class CallableInfo
{
    private readonly System.Reflection.MethodInfo methodInfo;
    private readonly EventCallableAttribute attribute;

    public CallableInfo(System.Reflection.MethodInfo methodInfo, EventCallableAttribute attribute)
    {
        this.methodInfo = methodInfo;
        this.attribute = attribute;
    }

    public string Name => this.methodInfo.Name;

    public System.Reflection.ParameterInfo[] GetParameters() => this.methodInfo.GetParameters();
    
    public string[] GetOptions(IEventCallable callable)
    {
        // Null when the attribute was built without an options delegate.
        if (this.attribute.GetOptions == null)
            return null;
        return this.attribute.GetOptions(callable);
    }
}

/// <summary>
///   Indicates that this method can be called via XMLInterpreter via the "call" command.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class EventCallableAttribute : Attribute
{
    /// <summary>
    ///   Gets a set of predefined accessible method arguments.
    /// </summary>
    public OptionsDelegate GetOptions { get; private set; }

    /// <summary>
    ///   Atributes the method with predefined arguments.
    /// </summary>
    /// <param name="options">Method arguments.</param>
    public EventCallableAttribute(params string[] options)
    {
        // set delegate that returns the predefined options
        this.GetOptions = _ => options;
    }

    /// <summary>
    ///   Atributes the method with a parameter generator delegate. See <see cref="OptionsDelegate"/> for details.
    /// </summary>
    /// <param name="delegateType">Type where the delegate is defined.</param>
    /// <param name="delegateName">
    ///   Name of the public static function that returns a collection of strings with a single argument of type
    ///   <see cref="IEventCallable"/>.
    /// </param>
    public EventCallableAttribute(Type delegateType = null, string delegateName = null)
    {
        // no options delegate was defined, return
        if (delegateType == null || delegateName == null)
            return;
        // create the options delegate from static method in the given type
        this.GetOptions = (OptionsDelegate)Delegate.CreateDelegate(typeof(OptionsDelegate), delegateType, delegateName);
    }

    /// <summary>
    ///   Generates an argument collection based on the arguments set in the XML file.
    /// </summary>
    /// <param name="callable">Callable the arguments are generated for.</param>
    /// <returns>A string collection with values for the method arguments.</returns>
    public delegate string[] OptionsDelegate(IEventCallable callable);

    /// <summary>
    /// Scans MonoBehaviour types in every loaded assembly. Only public instance methods are listed,
    /// so private callables such as CallEvent are left out. Only the first attribute on each method
    /// is used.
    /// </summary>
    public static List<CallableInfo> GetTaggedMethods()
    {
        List<CallableInfo> callables = new List<CallableInfo>();
        Type monoBehaviourType = typeof(MonoBehaviour);
        foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes())
            .Where(monoBehaviourType.IsAssignableFrom))
        {
            foreach (System.Reflection.MethodInfo method in type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                Attribute attribute = Attribute.GetCustomAttributes(method, typeof(EventCallableAttribute)).FirstOrDefault();
                if (attribute != null)
                    callables.Add(new CallableInfo(method, attribute as EventCallableAttribute));
            }
        }
        return callables;
    }
}
