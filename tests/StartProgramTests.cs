using System;
using System.IO;
using Xunit;

public class StartProgramTests : SceneTest
{
    [Fact]
    public void DemoRunsToItsEndAndLogsEachCommand()
    {
        StringWriter output = new StringWriter();

        int code = DemoScene.Run(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "demo.xml")), 3000, output);

        string log = output.ToString();
        Assert.Equal(DemoScene.Ended, code);
        foreach (string command in new[] { "loop", "else", "call", "journey", "flip", "fade_in", "wait", "fade_out", "set" })
            Assert.Contains("[EVENTS] " + command + ":", log);
        Assert.DoesNotContain("[Error]", log);
        Assert.Contains("S[1] = 1", log);
        Assert.Contains("V[4] = 3", log);
        Assert.Contains("DemoEvent now on page 1", log);
        Assert.Contains("Player at (2.00, 0.00) facing South", log);
    }

    [Fact]
    public void EventWithoutValidPageStopsWithTheInterpretersMessage()
    {
        StringWriter output = new StringWriter();

        int code = DemoScene.Run("<document><event name=\"Closed\"><page c1=\"S[1]==1\"/></event></document>", 600, output);

        Assert.Equal(DemoScene.NoPage, code);
        Assert.EndsWith("CurrentPage of Closed is null, stopping (context: Closed)", output.ToString().TrimEnd());
    }
}
