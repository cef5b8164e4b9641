using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class CommandTests : SceneTest
{
    private readonly List<(string Text, float Time, object Probe)> log = new List<(string, float, object)>();
    private readonly Application.LogCallback watch;
    private Func<object> probe = () => null;

    public CommandTests()
    {
        watch = (text, stack, type) => log.Add((type + " " + text, Time.time, probe()));
        Application.logMessageReceived += watch;
    }

    public override void Dispose() => Application.logMessageReceived -= watch;

    private static GameStateHandler Game => Global<GameStateHandler>.Instance;

    private (string Text, float Time, object Probe) Logged(string text) => log.FirstOrDefault(e => e.Text.StartsWith("Log [EVENTS] " + text));

    // builds the scene with an event of one page, sets it up as the scene file would, and starts it
    private static XMLInterpreter Start(string page, Action<XMLInterpreter> setUp = null)
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Test\"><page>" + page + "</page></event>");
        setUp?.Invoke(interpreter);
        EngineHost.Step();
        interpreter.Run();
        return interpreter;
    }

    private static void RunToEnd(int frames = 120) => Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, frames));

    private static int Value(string literal) => ConditionParser.Parse(literal).Evaluate();

    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 2)]
    [InlineData(3, 3)]
    [InlineData(0, 9)]
    public void IfChainsRunOnlyTheFirstHoldingBranch(int value, int branch)
    {
        Game.SetVariable(2, value);
        Start("<if condition=\"V[2]==1\"><set operation=\"V[3]+=1\"/></if><elseif condition=\"V[2]==2\"><set operation=\"V[3]+=2\"/>"
            + "</elseif><elseif condition=\"V[2]&gt;=2\"><set operation=\"V[3]+=3\"/></elseif><else><set operation=\"V[3]+=9\"/></else>"
            + "<set operation=\"V[4]=1\"/>");
        RunToEnd();

        Assert.Equal(branch, Game.GetVariable(3));
        Assert.Equal(1, Game.GetVariable(4));
    }

    [Fact]
    public void LoopsContinueBreakFromAnIfAndExitEventLeavesThemAll()
    {
        XMLInterpreter loops = Start("<loop><loop><set operation=\"V[2]+=1\"/><if condition=\"V[2]==2\"><continue/></if>"
            + "<set operation=\"V[3]+=V[2]\"/><if condition=\"V[2]&gt;=4\"><break/></if></loop>"
            + "<comment><set operation=\"V[4]=V[3]\"/></comment><exit_event/></loop><set operation=\"S[1]=1\"/>");
        RunToEnd();

        Assert.Equal(XMLInterpreter.StateMachine.None, loops.State);
        Assert.Equal(4, Game.GetVariable(2));
        Assert.Equal(8, Game.GetVariable(4));
        Assert.Equal(0, Game.GetSwitch(1));
    }

    [Fact]
    public void AsyncBranchRunsAlongsideUntilWaitAsync()
    {
        probe = () => Game.GetSwitch(1);
        Start("<async id=\"a\"><wait>0.5</wait><set operation=\"S[1]=1\"/></async><log>on</log><wait_async>a</wait_async>"
            + "<set operation=\"V[2]=S[1]+1\"/>");
        RunToEnd();

        Assert.Equal(0, Logged("on").Probe);
        Assert.Equal(2, Game.GetVariable(2));
    }

    [Fact]
    public void ModuleGetsTypedParametersAndRunsItsSlot()
    {
        EventModule module = ScriptableObject.CreateInstance<EventModule>();
        module.EachLineValue = new[] { "<document><params><param name=\"say\" type=\"0\"/><param name=\"speed\" type=\"1\"/>"
            + "<param name=\"at\" type=\"2\"/><param name=\"to\" type=\"3\"/><param name=\"who\" type=\"4\"/><param name=\"test\" type=\"5\"/>"
            + "<param name=\"body\" type=\"6\"/></params><module><log>in</log><warp subject=\"$who\">$at</warp>"
            + "<if condition=\"$test\"><slot>$body</slot></if><if condition=\"0\"/><elseif condition=\"$test\"><set operation=\"S[2]=1\"/></elseif>"
            + "<wait_until>$test</wait_until></module></document>" };
        module.Refresh();
        XMLInterpreter interpreter = Start("<module id=\"m\"><param name=\"say\">Hi</param><param name=\"speed\">2.5</param>"
            + "<param name=\"at\">4,1</param><param name=\"to\">1,2,3</param><param name=\"who\">hero</param>"
            + "<param name=\"test\">V[2]==0</param><param name=\"body\"><set operation=\"S[1]=1\"/></param></module>", e =>
            {
                module.Bindings = new BindingDictionary { { "hero", Globals.Player } };
                ((BindingDictionary)typeof(XMLInterpreter).GetField("Bindings", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(e))["m"] = module;
            });
        probe = () => (interpreter.GetParameter<string>("$say"), interpreter.GetParameter<float>("$speed"),
            interpreter.GetParameter<Vector2>("$at"), interpreter.GetParameter<Vector3>("$to"));
        RunToEnd();

        Assert.Equal(("Hi", 2.5f, new Vector2(4, 1), new Vector3(1, 2, 3)), Logged("in").Probe);
        Assert.Equal(new Vector3(4, 1, 0), Globals.Player.transform.position);
        Assert.Equal(1, Game.GetSwitch(1));
        Assert.Equal(1, Game.GetSwitch(2));
        Assert.DoesNotContain(log, e => e.Text.StartsWith("Exception ParseError"));
        Assert.Null(interpreter.FallbackBindable);
    }

    [Theory]
    [InlineData("V[2]=7", "V[2]", 7)]
    [InlineData("V[2]+=3", "V[2]", 8)]
    [InlineData("V[2]-=3", "V[2]", 2)]
    [InlineData("V[2]*=3", "V[2]", 15)]
    [InlineData("V[2]/=2", "V[2]", 2)]
    [InlineData("V[2]%=3", "V[2]", 2)]
    [InlineData("$op", "V[2]", 4)]
    [InlineData("S[3]=1", "S[3]", 1)]
    [InlineData("I[2]+=2", "I[2]", 2)]
    [InlineData("C[4]=1", "C[4]", 1)]
    [InlineData("N[5]=1", "N[5]", 1)]
    [InlineData("S[3]=2", "S[3]", 0)]
    public void SetChangesTheLiteralAndSwitchesTakeOnlyZeroOrOne(string operation, string literal, int expected)
    {
        Game.SetVariable(2, 5);
        Start("<set operation=\"" + operation + "\"/>", e => e.SetParameter("op", "V[2]=4"));
        RunToEnd();

        Assert.Equal(expected, Value(literal));
        Assert.Equal(operation == "S[3]=2", log.Any(e => e.Text.StartsWith("Exception ArgumentException: Parameter cannot be 2 for switch 3")));
    }

    [Fact]
    public void WaitsForSecondsConditionsAndBusEventsAndEmitsTypedData()
    {
        Params emitted = null;
        GameEventBus.Subscribe(GameEventBus.EventNames.AnyKey).On(parameters => emitted = parameters);
        Start("<log>start</log><wait>0.5</wait><log>waited</log><wait_until>S[1]==1</wait_until><wait_event>Tap</wait_event>"
            + "<emit_event id=\"AnyKey\"><data key=\"s\" type=\"string\">hi</data><data key=\"i\" type=\"integer\">4</data>"
            + "<data key=\"f\" type=\"float\">1.5</data><data key=\"b\" type=\"bool\">yes</data></emit_event>");
        EngineHost.Step(60);

        Assert.InRange(Logged("waited").Time - Logged("start").Time, 0.5f, 0.55f);
        Game.SetSwitch(1, 1);
        GameEventBus.DispatchEvent(GameEventBus.EventNames.Tap);
        EngineHost.Step(10);
        Assert.Null(emitted);
        GameEventBus.DispatchEvent(GameEventBus.EventNames.Tap);
        RunToEnd(10);
        Assert.Equal(new Params { { "s", "hi" }, { "i", 4 }, { "f", 1.5f }, { "b", true } }, emitted);
    }

    [Fact]
    public void CallRunsACoroutineOfTheTargetOrOfTheEventAndWaitsUnlessNoWait()
    {
        XMLInterpreter interpreter = Start("<log>start</log><call target=\"Main Camera\" parameter=\"0.5\">CameraShake</call>"
            + "<log>shaken</log><call target=\"Main Camera\" parameter=\"0.5\" no_wait=\"\">CameraShake</call><log>left</log>"
            + "<call target=\"PlayerContainer\" parameter=\"true\">LockPlayer</call><call target=\"\" parameter=\"true\">SetRunning</call>"
            + "<call target=\"PlayerContainer\">Dance</call>", e => Camera.main.gameObject.AddComponent<CameraCallable>());
        RunToEnd();

        Assert.InRange(Logged("shaken").Time - Logged("start").Time, 0.5f, 0.6f);
        Assert.InRange(Logged("left").Time - Logged("shaken").Time, 0f, 0.05f);
        Assert.True(Globals.Player.GetComponent<PlayerController>().Locked);
        Assert.True(interpreter.GetComponent<CharacterMovementController>().IsRunning);
        Assert.Equal("Error Method Dance not found in PlayerContainer, page 0", log.Last().Text);
    }
}
