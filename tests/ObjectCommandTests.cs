using System.Collections.Generic;
using System.Reflection;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class ObjectCommandTests : SceneTest
{
    private readonly List<string> seen = new List<string>();
    private Application.LogCallback watch;

    [Fact]
    public void ActivateAndRefreshSwitchObjectsAndRefreshTheirRefreshables()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Room\"><page>"
            + "<activate>Lamp</activate><activate>Switch</activate><activate>Shade</activate><activate>Nothing</activate><log>off</log>"
            + "<activate active=\"\">Lamp</activate><set operation=\"S[2]=1\"/><refresh recursive=\"\">Hall</refresh><log>on</log>"
            + "<set operation=\"S[2]=0\"/><refresh>Leaf</refresh><refresh>Hall</refresh><log>leaf</log>"
            + "<set operation=\"S[1]=1\"/><refresh/><log>self</log></page><page c1=\"S[1]==1\"/></event>");
        GameObject lamp = new GameObject("Lamp");
        BoxCollider2D button = lamp.AddComponent<BoxCollider2D>();
        GameObject hall = new GameObject("Hall"), hidden = new GameObject("Hidden");
        hidden.transform.SetParent(hall.transform);
        hidden.SetActive(false);
        SpriteRenderer shade = hidden.AddComponent<SpriteRenderer>();
        new GameObject("Leaf").transform.SetParent(hidden.transform);
        hidden.AddComponent<HideIf>().Condition = "S[2]==1";
        hidden.SetActive(true);
        Dictionary<string, Object> bindings = (Dictionary<string, Object>)typeof(XMLInterpreter)
            .GetField("Bindings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(interpreter);
        bindings.Add("Lamp", lamp);
        bindings.Add("Switch", button);
        bindings.Add("Shade", shade);
        Watch(() => lamp.activeSelf + " " + button.enabled + " " + shade.enabled + " " + interpreter.CurrentPageID);

        Run(interpreter);

        Assert.Equal(new[] { "False False True 0", "True False False 0", "True False True 0", "True False True 1" }, seen);
        Assert.Equal(new[] { "Target is of invalid type Hidden (UnityEngine.SpriteRenderer)", "Missing binding for \"Nothing\"",
            "Target is NULL", "Nothing to refresh on Hall" }, Logged(LogType.Error, LogType.Warning));
    }

    [Fact]
    public void AnimatePlaysAStateWaitsForItAndGoesBackToIdle()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Wave\"><page>"
            + "<animate name=\"Npc_Wave\" mix=\"0.2\" seconds=\"\" waitmix=\"\" autoidle=\"\">Npc</animate><log>waved</log>"
            + "<animate name=\"Npc_Wave\" async=\"\">Npc</animate><log>async</log><animate name=\"Npc_Jump\">Npc</animate></page></event>");
        Animator animator = new GameObject("Npc").AddComponent<Animator>();
        animator.AddState("Npc_Idle", 1);
        animator.AddState("Npc_Wave", 0.5f);
        float start = 0;
        Watch(() => Name(animator.GetCurrentAnimatorStateInfo(0)) + ">" + Name(animator.GetNextAnimatorStateInfo(0))
            + " " + (Time.time - start).ToString("0.0"));
        EngineHost.Step();
        start = Time.time;

        Run(interpreter);

        Assert.Equal(new[] { "Wave>Idle 0.6", "Wave>- 0.6" }, seen);
        Assert.Contains("No such animation Npc_Jump for \"Npc\"", Logged(LogType.Warning));
    }

    [Fact]
    public void SpriteOrderingOrdersByHeightAndBaseZ()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Grove\"><page>"
            + "<log>low</log><call target=\"Tree\" parameter=\"5\">SetBaseZ</call><wait>0.1</wait><log>based</log></page></event>");
        GameObject tree = new GameObject("Tree");
        tree.transform.position = new Vector3(0, 1.5f, 0);
        SpriteRenderer sprite = tree.AddComponent<SpriteRenderer>();
        sprite.boundsSize = new Vector3(1, 1, 0);
        tree.AddComponent<SpriteOrdering>();
        Watch(() => sprite.sortingOrder.ToString());

        Run(interpreter);

        Assert.Equal(new[] { "-100", "-95" }, seen);
    }

    private static string Name(AnimatorStateInfo state)
    {
        return state.IsName("Npc_Wave") ? "Wave" : state.IsName("Npc_Idle") ? "Idle" : "-";
    }

    private readonly List<KeyValuePair<LogType, string>> log = new List<KeyValuePair<LogType, string>>();

    private List<string> Logged(params LogType[] types)
    {
        return log.FindAll(e => System.Array.IndexOf(types, e.Key) >= 0).ConvertAll(e => e.Value);
    }

    // the state at each log of the event
    private void Watch(System.Func<string> state)
    {
        watch = (text, stack, type) =>
        {
            if (text.StartsWith("[EVENTS]")) seen.Add(state());
            else log.Add(new KeyValuePair<LogType, string>(type, text));
        };
        Application.logMessageReceived += watch;
    }

    private static void Run(XMLInterpreter interpreter)
    {
        EngineHost.Step();
        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, 600));
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= watch;
    }
}
