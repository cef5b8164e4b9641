using System.Collections.Generic;
using System.Linq;
using MimeDex.EventSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class EventBusTests : SceneTest
{
    private readonly List<string> heard = new List<string>();

    [Fact]
    public void SubscribersAndDispatchersHearTheGame()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Bell\"><page><set operation=\"S[5]=1\"/></page></event>");
        GameEventBus.Subscription subscription = GameEventBus.Subscribe(GameEventBus.EventNames.Switch);
        subscription.On(data => heard.Add("sub " + data.Get<int>("ID")));
        GameObject hub = new GameObject("Hub");
        var captures = new[] { "Switch", "EventEnd" }.Select(type =>
            new GameEventDispatcher.EventCapture { Type = type, OnEvent = Hear(type) }).ToArray();
        Add<GameEventDispatcher>(hub, "Events", captures);
        var states = hub.AddComponent<GameStateDispatcher>();
        states.OnStateEvent = Hear("EVENT");
        states.OnStateNone = Hear("NONE");
        GameObject life = new GameObject("Life");
        Add<LifecycleEventDispatcher>(life, "OnTriggerAwake", Hear("awake"), "OnTriggerStart", Hear("start"),
            "OnTriggerEnable", Hear("enable"), "OnTriggerDisable", Hear("disable"), "OnTriggerDestroy", Hear("destroy"));
        EngineHost.Step();
        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => GameStateHandler.Instance.State == GAMESTATES.NONE, 120));

        subscription.Off();
        GameStateHandler.Instance.SetSwitch(6, 1);
        GameEventBus.Disabled = true;
        GameStateHandler.Instance.SetSwitch(7, 1);
        Object.Destroy(life);
        EngineHost.Step();
        Assert.Equal(new[] { "awake", "enable", "start", "EVENT", "sub 5", "Switch", "EventEnd", "NONE", "Switch",
            "disable", "destroy" }, heard);
    }

    [Fact]
    public void ColliderDispatcherHearsOnlyItsLayersAndTags()
    {
        DemoScene.Build("<event><page/></event>");
        GameObject gate = new GameObject("Gate");
        gate.transform.position = new Vector3(0, 8, 0);
        gate.AddComponent<BoxCollider2D>().isTrigger = true;
        Add<Collider2DEventDispatcher>(gate, "Layers", (LayerMask)(1 << 8), "Tags", new[] { "Npc" },
            "OnTriggerEntered2D", HearCollider("in"), "OnTriggerExited2D", HearCollider("out"));
        GameObject[] bodies = { Body("ByLayer", 8, "Untagged"), Body("ByTag", 0, "Npc"), Body("Other", 3, "Item") };
        EngineHost.Step(3);

        foreach (GameObject body in bodies) body.transform.position = gate.transform.position;
        EngineHost.Step(3);
        foreach (GameObject body in bodies) body.transform.position = new Vector3(0, 20, 0);
        EngineHost.Step(3);
        Assert.Equal(new[] { "in ByLayer", "in ByTag", "out ByLayer", "out ByTag" }, heard.OrderBy(line => line));
    }

    [Fact]
    public void EventControllerStopsTheOtherParallelEvents()
    {
        XMLInterpreter director = DemoScene.Build("<event name=\"Director\"><page>"
            + "<call target=\"\">EnsureParallelUniqueEvent</call></page></event>");
        XMLInterpreter first = NewEvent("First"), second = NewEvent("Second");
        Add<EventControllerCallable>(director.gameObject, "eventsToConsider", new List<XMLInterpreter> { first, second });
        EngineHost.Step();
        first.Run();
        EngineHost.Step(3);
        second.Run();
        Assert.True(EngineHost.RunUntil(() => second.State == XMLInterpreter.StateMachine.Running, 30));

        director.Run();
        Assert.True(EngineHost.RunUntil(() => GameStateHandler.Instance.State == GAMESTATES.NONE, 120));
        EngineHost.Step(5);
        Assert.Equal(XMLInterpreter.StateMachine.None, first.State);
        Assert.Equal(XMLInterpreter.StateMachine.Running, second.State);
    }

    [Fact]
    public void CameraMoveReadsItsAbsentKeysAsDefaults()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Pan\"><page>"
            + "<move_camera position=\"4,2\" z=\"\" time=\"0.1\" ease=\"1\"/>"
            + "<move_camera position=\"\" z=\"-3\" time=\"0.1\" ease=\"1\"/></page></event>");
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => GameStateHandler.Instance.State == GAMESTATES.NONE, 120));
        Assert.Equal(new Vector3(4, 2, -3), Camera.main.transform.position);
    }

    private UnityEvent Hear(string text)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(() => heard.Add(text));
        return unityEvent;
    }

    private Collider2DEvent HearCollider(string text)
    {
        var unityEvent = new Collider2DEvent();
        unityEvent.AddListener(other => heard.Add(text + " " + other.name));
        return unityEvent;
    }

    private static GameObject Body(string name, int layer, string tag)
    {
        GameObject body = new GameObject(name) { layer = layer, tag = tag };
        body.transform.position = new Vector3(0, 20, 0);
        body.AddComponent<BoxCollider2D>();
        return body;
    }

    private static XMLInterpreter NewEvent(string name)
    {
        EventData data = ScriptableObject.CreateInstance<EventData>();
        data.EachLineValue = new[] { "<event name=\"" + name + "\"><page flag=\"parallel_fixed\"><loop><wait>0.05</wait></loop></page></event>" };
        data.Migrated = true;
        data.Refresh();
        XMLInterpreter interpreter = new GameObject(name).AddComponent<XMLInterpreter>();
        interpreter.Data = data;
        return interpreter;
    }
}
