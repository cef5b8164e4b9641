using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class ClickToTalkTests : SceneTest
{
    [Fact]
    public void ClickOnEventWalksToItsTalkPositionAndRunsIt()
    {
        // The first page sets switch 1, which moves the event to page 1 with its talk position
        // 3,2,0.
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Talk\"><page><log>talked</log><set operation=\"S[1]=1\"/></page>"
            + "<page c1=\"S[1]==1\" talk=\"3,2,0\"><log>again</log></page></event>");
        GameObject player = Globals.Player;
        Vector3 atTalk = Vector3.zero;
        Application.LogCallback watch = (text, stack, type) => { if (text.Contains("talked")) atTalk = player.transform.position; };
        Application.logMessageReceived += watch;
        EngineHost.Step();
        // The pointer rests over the event for 5 frames before the one-frame press.
        Input.mousePosition = Camera.main.WorldToScreenPoint(interpreter.transform.position);
        EngineHost.Step(5);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);

        Assert.True(EngineHost.RunUntil(() => interpreter.CurrentPageID == 1, 600));
        Application.logMessageReceived -= watch;
        // Page 0 has no talk attribute; the player still walks to (2,0,0) before it runs.
        Assert.True(Vector3.Distance(new Vector3(2, 0, 0), atTalk) < 0.2f, "player was at " + atTalk);
        TalkPositionInterface talk = interpreter.GetComponent<TalkPositionInterface>();
        Assert.Equal(new Vector3(3, 2, 0), talk.Destination);
        // Clearing the switch and refreshing returns the event to page 0 and its (2,0,0)
        // destination.
        Global<GameStateHandler>.Instance.SetSwitch(1, 0);
        interpreter.Refresh();
        Assert.Equal(new Vector3(2, 0, 0), talk.Destination);
    }

    [Fact]
    public void ClickElsewhereWalksThereAndADistanceEventStartsWithoutWalking()
    {
        // A distance page starts where the player stands, with no walk to the event.
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Far\"><page flag=\"distance\"><log>far</log></page></event>");
        GameObject player = Globals.Player;
        // Vector3.one means "not logged yet"; the player always has z 0, so it can never be at
        // this point.
        Vector3 atTalk = Vector3.one;
        Application.LogCallback watch = (text, stack, type) => { if (text.Contains("far")) atTalk = player.transform.position; };
        Application.logMessageReceived += watch;
        EngineHost.Step();
        Click(new Vector3(-2, 1, 0));
        Assert.True(EngineHost.RunUntil(() => Vector3.Distance(player.transform.position, new Vector3(-2, 1, 0)) < 0.01f, 600));
        Click(interpreter.transform.position);
        Assert.True(EngineHost.RunUntil(() => atTalk != Vector3.one, 60));
        Application.logMessageReceived -= watch;
        Assert.True(Vector3.Distance(new Vector3(-2, 1, 0), atTalk) < 0.01f, "player was at " + atTalk);
    }

    private static void Click(Vector3 worldPoint)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(worldPoint);
        EngineHost.Step(5);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Input.SetMouseButton(0, false);
    }
}
