using UnityEngine;
using Xunit;

public class CoverTests : SceneTest
{
    [Fact]
    public void FadesMoveTheCoverColourAndFadeResetStopsThem()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Fades\"><page>"
            + "<fade_in color=\"#FF0000\">0.5</fade_in><log>faded</log><fade_out async=\"\">1</fade_out>"
            + "<fade_in async=\"\">1</fade_in><fade_reset>#00FF00</fade_reset></page></event>");
        SpriteRenderer cover = Object.FindObjectOfType<ScreenCover>().GetComponent<SpriteRenderer>();
        Color atLog = default;
        int errors = 0;
        Application.LogCallback watch = (text, stack, type) =>
        {
            if (text.Contains("faded")) atLog = cover.color;
            if (type == LogType.Error && text == "Fading already in process...") errors++;
        };
        Application.logMessageReceived += watch;
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => cover.color.a > 0.3f && cover.color.a < 0.7f, 60));
        Assert.True(EngineHost.RunUntil(() => interpreter.State == XMLInterpreter.StateMachine.None, 120));
        EngineHost.Step(90);
        Application.logMessageReceived -= watch;
        Assert.Equal(new Color(1, 0, 0, 1), atLog);
        Assert.Equal(1, errors);
        Assert.Equal(new Color(0, 1, 0, 1), cover.color);
    }
}
