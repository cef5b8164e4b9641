using System;
using System.Reflection;
using MimeDex.EventSystem;
using UnityEngine;

/// <summary>
/// Base of the tests: each starts from an empty engine world and from the project's own static state as a fresh game
/// has it.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        EngineHost.Reset();
        // handlers left by the previous test; the registry makes its commands anew (wait_event keeps the last bus event)
        GameEventBus.OnEvent = delegate { };
        GameEventBus.Disabled = false;
        SetStatic(typeof(CommandRegistry), "AvailableCommands", null);
        SetStatic(typeof(GameStateHandler), "StateChanged", null);
        SelectedCharacter.current = null;
        TeleportManager.Reset();
        IControl.Mode = IControl.Modes.KeyboardMouse;
        IControl.Actions.ResetCursor();
        SaveService.SwitchStrategy(null);
    }

    public virtual void Dispose()
    {
    }

    // adds a component as the scene file would hold it: fields set before it wakes
    protected static T Add<T>(GameObject owner, params object[] fields) where T : Component
    {
        bool active = owner.activeSelf;
        owner.SetActive(false);
        T component = owner.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            DemoScene.SetField(component, (string)fields[i], fields[i + 1]);
        owner.SetActive(active);
        return component;
    }

    private static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }
}
