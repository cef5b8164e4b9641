using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class InterpreterTests : SceneTest
{
    private readonly List<(string Text, object Probe)> log = new List<(string, object)>();
    private readonly Application.LogCallback watch;
    private Func<object> probe = () => null;

    public InterpreterTests()
    {
        watch = (text, stack, type) => log.Add((type + " " + text, probe()));
        Application.logMessageReceived += watch;
    }

    public override void Dispose() => Application.logMessageReceived -= watch;

    private static GameStateHandler Game => Global<GameStateHandler>.Instance;

    private static BindingDictionary Bindings(XMLInterpreter interpreter) => (BindingDictionary)typeof(XMLInterpreter)
        .GetField("Bindings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(interpreter);

    // the game state goes through an event and back to NONE
    private static void PassEvent()
    {
        Game.State = GAMESTATES.EVENT;
        Game.State = GAMESTATES.NONE;
    }

    [Fact]
    public void LastHoldingPageIsPickedAgainWhenTheStateReturnsToNone()
    {
        XMLInterpreter door = DemoScene.Build("<event name=\"Door\"><page c1=\"S[1]==1\"/>"
            + "<page c1=\"S[1]==1\" c2=\"V[2]&gt;=3\"><log>open</log></page><page c1=\"V[2]==\"/></event>");
        EngineHost.Step();
        Assert.Equal(-1, door.CurrentPageID);
        Assert.False(door.Interactible || door.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(log, e => e.Text.StartsWith("Error There was an error while parsing \"V[2]==\""));

        Game.SetSwitch(1, 1);
        PassEvent();
        Assert.Equal(0, door.CurrentPageID);
        Assert.True(door.Interactible && door.GetComponent<SpriteRenderer>().enabled);
        Game.SetVariable(2, 3);
        PassEvent();
        Assert.Equal(1, door.CurrentPageID);

        door.Run();
        Assert.True(EngineHost.RunUntil(() => log.Any(e => e.Text == "Log [EVENTS] open\n\nPage ID: 1"), 60));
    }

    [Fact]
    public void PageAttributesApplyWhenThePageIsPickedAndGoWithIt()
    {
        DemoScene.Build("<event name=\"Main\"><page/></event>");
        GameObject statue = new GameObject("Statue");
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.SetParent(statue.transform);
        SpriteRenderer renderer = sprite.AddComponent<SpriteRenderer>();
        Animator animator = sprite.AddComponent<Animator>();
        animator.AddState("Idle", 1f);
        animator.AddState("Wave", 1f);
        EventData data = ScriptableObject.CreateInstance<EventData>();
        data.EachLineValue = new[] { "<event><page flag=\"invisible_disabled_fixed_distance\" icon=\"watch\" animation=\"Wave\""
            + " position=\"5,1\" flip=\"8\" lookDirection=\"2\"/><page c1=\"S[1]==1\"/></event>" };
        data.Migrated = true;
        data.Refresh();
        XMLInterpreter statueEvent = statue.AddComponent<XMLInterpreter>();
        statueEvent.Data = data;
        CharacterMovementController movement = statue.AddComponent<CharacterMovementController>();
        EngineHost.Step(2);

        Assert.Equal(new[] { "disabled", "distance", "fixed", "invisible" }, statueEvent.Flags.OrderBy(f => f));
        Assert.False(renderer.enabled || statueEvent.Interactible);
        Assert.Equal(2, statueEvent.IconID);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        Assert.Equal(new Vector3(5, 1, 0), statue.transform.position);
        Assert.Equal(Directions.North, movement.CurrentDirection);
        Assert.Equal(Directions.South, statueEvent.LockChildrenOverride);

        Game.SetSwitch(1, 1);
        statueEvent.Refresh();
        Assert.Empty(statueEvent.Flags);
        Assert.True(renderer.enabled && statueEvent.Interactible);
        Assert.Equal(1, statueEvent.IconID);
        Assert.Equal(Directions.None, statueEvent.LockChildrenOverride);
    }

    [Fact]
    public void RunningAnEventGoesThroughItsLifecycleAndFacesThePlayer()
    {
        XMLInterpreter sign = DemoScene.Build("<event name=\"Sign\"><page><set operation=\"V[2]=1\" disabled=\"\"/>"
            + "<dance/><log>read</log></page></event>");
        List<string> seen = new List<string>();
        bool prevent = true;
        GameEventBus.OnEvent += (name, parameters) =>
        {
            if (name < GameEventBus.EventNames.EventStart || name > GameEventBus.EventNames.EventAfterEnd)
                return;
            seen.Add(name + ":" + Game.State);
            if (prevent)
                parameters.Get<InterpreterEvent>("event").Prevent();
        };
        EngineHost.Step();

        Assert.Null(sign.Run());
        prevent = false;
        sign.Run();
        Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, 60));

        Assert.Equal(new[] { "EventPrepare:NONE", "EventPrepare:NONE", "EventAdjustOrientation:EVENT", "EventStart:EVENT",
            "EventEnd:EVENT", "EventAfterEnd:NONE" }, seen);
        Assert.Equal(0, Game.GetVariable(2));
        Assert.Equal(new[] { "Log Skipped command set", "Warning Unknown command dance", "Log [EVENTS] read\n\nPage ID: 0" },
            log.Select(e => e.Text));
        Assert.Equal(Directions.East, Globals.Player.GetComponent<CharacterMovementController>().CurrentDirection);
        Assert.Equal(Directions.West, sign.GetComponent<CharacterMovementController>().CurrentDirection);
    }

    [Theory]
    [InlineData("auto", GAMESTATES.EVENT)]
    [InlineData("auto_parallel", GAMESTATES.NONE)]
    [InlineData("contact", GAMESTATES.EVENT)]
    public void AutoParallelAndContactPagesStartByThemselves(string flag, GAMESTATES during)
    {
        XMLInterpreter trap = DemoScene.Build("<event name=\"Trap\"><page flag=\"" + flag + "\"><log>sprung</log>"
            + "<set operation=\"V[5]+=1\"/></page><page c1=\"V[5]&gt;0\"/></event>");
        probe = () => Game.State;
        EngineHost.Step(5);
        if (flag == "contact")
        {
            Assert.Empty(log);
            Globals.Player.GetComponent<PlayerController>().WarpToPosition(trap.transform.position);
        }

        Assert.True(EngineHost.RunUntil(() => trap.CurrentPageID == 1, 60));
        EngineHost.Step(30);
        Assert.Equal(during, log.Single().Probe);
        Assert.Equal(1, Game.GetVariable(5));
    }

    [Fact]
    public void TaggedMethodsArePublicCallablesWithTheirOptions()
    {
        List<CallableInfo> methods = EventCallableAttribute.GetTaggedMethods();

        Assert.Equal(new[] { "true", "false" }, methods.First(m => m.Name == "SetRunning").GetOptions(null));
        Assert.Null(methods.Single(m => m.Name == "EnsureParallelUniqueEvent").GetOptions(null));
        Assert.DoesNotContain(methods, m => m.Name == "LockPlayer" || m.Name == "CallEvent");
    }

    [Fact]
    public void BindingsFallBackToTheModuleThenToObjectsByName()
    {
        XMLInterpreter box = DemoScene.Build("<event name=\"Box\"><page/></event>");
        GameObject player = Globals.Player;
        Bindings(box)["view"] = Camera.main.gameObject;

        Assert.Same(Camera.main, box.GetBinding<Camera>("view"));
        Assert.Same(player.GetComponent<PlayerController>(), box.GetBinding<PlayerController>("PlayerContainer"));
        Assert.Null(box.GetBinding<Transform>("Nobody", false));
        Assert.Empty(log);
        Assert.Null(box.GetBinding<Transform>("Nobody"));
        Assert.Equal("Error Missing binding for \"Nobody\"", log.Single().Text);
        EventModule module = ScriptableObject.CreateInstance<EventModule>();
        module.Bindings = new BindingDictionary { { "hero", player } };
        box.FallbackBindable = module;
        Assert.Same(player.transform, box.GetBinding<Transform>("hero"));
    }
}
