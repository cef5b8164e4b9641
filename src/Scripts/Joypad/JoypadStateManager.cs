/*
 * Tracks the gamepad interaction state, plus a list of interactable map events with one selected
 * entry. The State setter raises StateChanged(new, old) only on an actual change. Game events push
 * the state to Free, MapItemMenu or Freeing, and LateUpdate turns Freeing into Free. Register and
 * Unregister keep the list and a hash set in step, so each event appears once, and a scene change
 * clears both along with the selection. Every frame, the InControl input module is reconfigured
 * for the current control mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class JoypadStateManager : Global<JoypadStateManager>
{
    /// <summary>
    /// The ordered list serves index-based cycling through currentIndex, while the set mirrors it
    /// for duplicate checks.
    /// </summary>
    public List<MapEvent> Interactibles { get; } = new List<MapEvent>();
    private HashSet<MapEvent> interactiblesSet { get; } = new HashSet<MapEvent>();

    
    /// <summary>
    /// The static delegates start as empty lambdas so they can be invoked without null checks.
    /// </summary>
    public static Action<JoypadStates, JoypadStates> StateChanged = 
        (current, previous) => {}; 
    public static Action<MapEvent> OnRegister = (e) => {}; 
    public static Action<MapEvent> OnUnregister = (e) => {}; 
    public static Action<MapEvent> OnSelect = (e) => {}; 
    public static Action OnClear = () => {};
    
    private JoypadStates state;
    /// <summary>
    /// Is and IsAny read the singleton instance's State, so they depend on Instance being
    /// available.
    /// </summary>
    public static bool IsAny(params JoypadStates[] states) => states.Any(Is);
    public static bool Is(JoypadStates state) => Instance.State == state;
    private MapEvent _current;

    public bool IsCursorVisible { get; private set; }
    
    public JoypadStates State
    {
        get => state;
        set
        {
            if (value != state)
            {
                // Subscribers are called before the field is assigned, so State still returns the
                // old value during the callback.
                StateChanged(value, state);
                Debug.Log($"Changed from {state} to {value}");
            }
            // The assignment happens even when the value is equal; only the notification is
            // skipped.
            state = value;
        }
    }

    public MapEvent current
    {
        get => _current;
        private set
        {
            _current = value;
            // OnSelect fires on every assignment, including null and reselecting the same event.
            OnSelect(current);
        }
    }

    public int currentIndex
    {
        // Gives -1 when nothing is selected or the selection is not in the list.
        get => Interactibles.FindIndex(e => current == e);
        set
        {
            // Setting an index on an empty list is ignored and leaves the selection as it is.
            if (Interactibles.Count == 0)
                return;
            var index = value.DivMod(Interactibles.Count);
            current = Interactibles[index];
        }
    }

    public void Init()
    {
    }

    private void OnEnable()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnSceneChanged;
        GameEventBus.OnEvent += OnGameEvent;
        GameStateHandler.StateChanged += OnStateChanged;
        ConfigureMouseInputModule();
    }

    private void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnSceneChanged;
        GameEventBus.OnEvent -= OnGameEvent;
        GameStateHandler.StateChanged -= OnStateChanged;
    }

    void OnStateChanged(GAMESTATES value, GAMESTATES oldValue)
    {
    }

    private static void ConfigureMouseInputModule()
    {
        var inputModule = UnityEngine.EventSystems.EventSystem.current?.currentInputModule as InControlInputModule;
        if (inputModule)
        {
            // In MouseJoypad mode, touch and mouse input on the module are switched off; in every
            // other mode they are switched on.
            var hasMouse = IControl.Mode == IControl.Modes.MouseJoypad;
            inputModule.allowTouchInput = !hasMouse;
            inputModule.allowMouseInput = !hasMouse;
        }
    }
    
    private void OnGameEvent(GameEventBus.EventNames eventName, Params parameters)
    {
        // A starting event switches to Free unless its interpreter has the parallel flag. Opening
        // the item menu sets MapItemMenu, and closing it sets the transitional Freeing.
        if(eventName == GameEventBus.EventNames.EventStart &&  
           !parameters.Get<InterpreterEvent>("event").Interpreter.HasFlag("parallel"))
            State = JoypadStates.Free;
        else if (eventName == GameEventBus.EventNames.ItemMenu)
            State = JoypadStates.MapItemMenu;
        else if (eventName == GameEventBus.EventNames.ItemMenuClosed)
            State = JoypadStates.Freeing;
    }

    void Update()
    {
        //For some reason, when switching from keyboard to gamepad we drop back to mouse input
        //Hack to bludgeon it back to submission
        ConfigureMouseInputModule();
        
        // Control actions are force-updated only in MouseJoypad mode while the cursor is shown.
        if (IControl.Mode != IControl.Modes.MouseJoypad)
            return;
        if (IsCursorVisible)
        {
            //Force control updates
            IControl.Actions.Update();
        }
    }

    void LateUpdate()
    {
        // Freeing lasts only until the next LateUpdate, where it becomes Free and raises
        // StateChanged again.
        if (State == JoypadStates.Freeing)
            State = JoypadStates.Free;
    }

    public void ShowCursor()
    {
        IsCursorVisible = true;
        // Both ShowCursor and HideCursor reset the cursor through the controls after changing
        // visibility.
        IControl.Actions.ResetCursor();
    }
    
    public void HideCursor()
    {
        IsCursorVisible = false;
        IControl.Actions.ResetCursor();
    }
    

    public void Register(MapEvent mapEvent)
    {
        // When nothing is selected, the incoming event becomes current before it is added.
        // OnSelect therefore fires before OnRegister for the first event.
        if (current == null)
            current = mapEvent;
        // HashSet.Add returns false for a duplicate, so registering the same event twice neither
        // lists it again nor raises OnRegister.
        if(interactiblesSet.Add(mapEvent))
        {
            Interactibles.Add(mapEvent);
            OnRegister(mapEvent);
        }
    }
    
    public void Unregister(MapEvent mapEvent)
    {
        if (interactiblesSet.Remove(mapEvent))
        {
            Interactibles.Remove(mapEvent);
            OnUnregister(mapEvent);
        }
        
        // Removing the selected event moves the selection to the first remaining entry, or to null
        // when the list is empty.
        if(current == mapEvent)
            current = Interactibles.Count == 0 ? null : Interactibles[0];
    }

    private void OnSceneChanged(Scene from, Scene to)
    {
        // Clearing raises no OnUnregister per item; OnClear is the only notification, and it
        // follows the selection reset to null.
        Interactibles.Clear();
        interactiblesSet.Clear();
        current = null;
        OnClear();
    }
}
