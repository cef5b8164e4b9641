/*
 * Runs one XML event in a demo scene built entirely in code, then prints what the event left
 * behind. Main takes the event file from the first argument, or from demo.xml beside the program,
 * and passes its text to DemoScene.Run; Run's result becomes the exit code. Run sends the console
 * to the given writer and listens on the game event bus for the end of this event's interpreter.
 * It registers and starts the scene through EngineHost, then steps frames until the event has
 * ended and the game state is back to NONE, or until the frame limit runs out. On success it
 * prints the frame count, the player's position and facing, and the stored switches, variables,
 * collectibles, notes and items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Effects.PostProcessing;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;

/// <summary>
/// The engine host's part: builds the demo scene in code, as a scene file would hold it, and runs one event in it.
/// </summary>
public static class DemoScene
{
    public const string SceneName = "Demo";
    public const string EventName = "DemoEvent";
    /// <summary>
    /// 60 * 60 * 5 = 18000 frames that Run may step before it gives up.
    /// </summary>
    public const int DefaultFrameLimit = 60 * 60 * 5;

    /// <summary>
    /// Results of Run, which Main returns as the process exit code; Main itself returns 3 for a
    /// missing event file.
    /// </summary>
    public const int Ended = 0;
    public const int NoPage = 1;
    public const int FrameLimitReached = 2;

    /// <summary>
    /// Registers the scene under <see cref="SceneName"/>, makes it the active one and returns the event's interpreter.
    /// </summary>
    public static XMLInterpreter Build(string eventXml)
    {
        // The interpreter is set inside the scene factory. Build returns it only if StartScene
        // runs that factory before returning; otherwise Build returns null.
        XMLInterpreter interpreter = null;
        EngineHost.RegisterScene(SceneName, () => interpreter = BuildObjects(eventXml));
        EngineHost.StartScene(SceneName);
        return interpreter;
    }

    /// <summary>
    /// Builds the scene, starts its event the way the game would and steps frames until the event has ended and the
    /// game state is back to NONE. The engine's log goes to <paramref name="output"/> as it comes.
    /// </summary>
    public static int Run(string eventXml, int frameLimit, TextWriter output)
    {
        // The console is saved here so the finally block can put it back, even when the run
        // throws.
        TextWriter console = Console.Out;
        Console.SetOut(output);
        bool ended = false;
        XMLInterpreter interpreter = null;
        GameEventBus.Subscription subscription = GameEventBus.Subscribe(GameEventBus.EventNames.EventAfterEnd);
        // The handler reads the local interpreter when the event fires, so it can match only after
        // Build has assigned it. Because of |=, ended stays true once set.
        subscription.On(parameters => ended |= parameters.Get<InterpreterEvent>("event").Interpreter == interpreter);
        try
        {
            interpreter = Build(eventXml);
            // the first frame starts the scene: the interpreter picks its page, an auto page starts by itself
            EngineHost.Step();
            if (interpreter.CurrentPageID < 0)
            {
                // no page holds: the interpreter is disabled; started anyway, it says so and stops
                interpreter.Run();
                EngineHost.Step();
                return NoPage;
            }
            // A contact page is not started here; the player is warped onto the event's position
            // instead. An auto page has already started on the first frame. Any other page is
            // started directly as a coroutine on the interpreter.
            if (interpreter.HasFlag("contact"))
                Globals.Player.GetComponent<PlayerController>().WarpToPosition(interpreter.transform.position);
            else if (!interpreter.HasFlag("auto"))
                interpreter.StartCoroutine(interpreter.StartEvent());
            // Both checks must hold in the same frame. The first is the event's end, or the
            // interpreter's destruction, which Unity's == reports as null. The second is the game
            // state back at NONE. A false result from RunUntil means frameLimit was used up first.
            bool done = EngineHost.RunUntil(() => (ended || interpreter == null)
                && Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, frameLimit);
            if (!done)
            {
                output.WriteLine("Frame limit of {0} frames reached before the event ended", frameLimit);
                return FrameLimitReached;
            }
            // Time.frameCount counts every stepped frame, including the first one that started the
            // scene.
            output.WriteLine("The event ran to its end after {0} frames ({1:0.##} s)", Time.frameCount, Time.time);
            // The event may have destroyed its interpreter, and then no page is printed.
            if (interpreter != null)
                output.WriteLine("{0} now on page {1}", interpreter.name, interpreter.CurrentPageID);
            GameObject player = Globals.Player;
            output.WriteLine("Player at {0} facing {1}", (Vector2)player.transform.position,
                player.GetComponent<CharacterMovementController>().CurrentDirection);
            WriteState(output);
            return Ended;
        }
        finally
        {
            subscription.Off();
            Console.SetOut(console);
        }
    }

    private static void WriteState(TextWriter output)
    {
        GameStateHandler.MapData map = Global<GameStateHandler>.Instance.GetData();
        output.WriteLine("Switches and variables that are set:");
        WriteValues(output, "S", map.switches);
        WriteValues(output, "V", map.variables);
        WriteValues(output, "C", map.collectibles);
        WriteValues(output, "N", map.notes);
        WriteValues(output, "I", Global<PlayerState>.Instance.GetData().items);
    }

    private static void WriteValues(TextWriter output, string literal, IDictionary<int, int> values)
    {
        // Entries print in key order, and only keys that hold a stored value appear; an empty
        // dictionary adds no lines under the heading.
        foreach (KeyValuePair<int, int> entry in values.OrderBy(e => e.Key))
            output.WriteLine("  {0}[{1}] = {2}", literal, entry.Key, entry.Value);
    }

    /// <summary>
    /// Creates every object the event relies on: the global singletons and the player, which is a
    /// container with movement and input components and the animated sprite as its first child. It
    /// then adds a main camera, a transparent full-screen cover drawn over the UI, the blur and
    /// cursor objects, and last the event object that carries the interpreter.
    /// </summary>
    private static XMLInterpreter BuildObjects(string eventXml)
    {
        new GameObject("Globals").AddComponent<Globals>();
        new GameObject("PolyNav2D").AddComponent<PolyNav2D>();

        GameObject player = new GameObject("PlayerContainer");
        GameObject sprite = new GameObject("Player");
        sprite.transform.SetParent(player.transform);
        sprite.AddComponent<SpriteRenderer>();
        Animator animator = sprite.AddComponent<Animator>();
        animator.AddState("Idle", 1f);
        animator.AddParameter("Direction", AnimatorControllerParameterType.Int);
        animator.AddParameter("Speed", AnimatorControllerParameterType.Float);
        animator.AddParameter("Running", AnimatorControllerParameterType.Bool);
        player.AddComponent<PolyNavAgent>();
        player.AddComponent<PlayerController>().SpriteObject = sprite;
        player.AddComponent<CharacterMovementController>();
        player.AddComponent<PlayerMouseController>();
        player.AddComponent<BoxCollider2D>();

        GameObject view = new GameObject("Main Camera");
        // Camera.main finds a camera by the MainCamera tag, and ScreenCover and IControl look the
        // camera up that way.
        view.tag = "MainCamera";
        view.AddComponent<Camera>().orthographic = true;
        SetField(view.AddComponent<CameraFollow>(), "MapSize", new Rect(-15, -10, 30, 20));

        GameObject cover = new GameObject("Cover");
        cover.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        cover.AddComponent<ScreenCover>().SetOverUI(true);
        new GameObject("BackgroundBlur").AddComponent<BackgroundBlurEffect>();
        new GameObject("Cursor").AddComponent<CursorEventSelector>();

        EventData data = ScriptableObject.CreateInstance<EventData>();
        // The text is split on '\n' only, so a file with CRLF endings keeps a trailing '\r' on
        // each line.
        data.EachLineValue = eventXml.Split('\n');
        data.Migrated = true;
        data.Refresh();
        // The event object takes the root element's name attribute, or DemoEvent when the
        // attribute is absent.
        string name = data.Root.Attributes["name"]?.Value ?? EventName;
        GameObject target = new GameObject(name);
        target.transform.position = new Vector3(3, 0, 0);
        target.AddComponent<SpriteRenderer>();
        // With the default name, this gives the prefix Demo/DemoEvent.
        target.AddComponent<TranslationManager>().Prefix = SceneName + "/" + name;
        XMLInterpreter interpreter = target.AddComponent<XMLInterpreter>();
        interpreter.Data = data;
        SetField(interpreter, "Bindings", new BindingDictionary());
        target.AddComponent<CharacterMovementController>();
        target.AddComponent<BoxCollider2D>().isTrigger = true;
        // With the event at (3, 0, 0) and this offset, TalkPosition.Destination is (2, 0, 0) until
        // a page sets its own offset.
        SetField(target.AddComponent<TalkPosition>(), "offset", new Vector3(-1, 0, 0));
        return interpreter;
    }

    // a serialised field the scene file would fill
    public static void SetField(object component, string name, object value)
    {
        // GetField searches public and non-public instance fields. If no field has this name, it
        // returns null and SetValue throws NullReferenceException.
        component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SetValue(component, value);
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        // Without an argument, the event is read from demo.xml in the folder of the running
        // program.
        string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "demo.xml");
        if (!File.Exists(path))
        {
            Console.Error.WriteLine("No such event file: {0}", path);
            return 3;
        }
        return DemoScene.Run(File.ReadAllText(path), DemoScene.DefaultFrameLimit, Console.Out);
    }
}
