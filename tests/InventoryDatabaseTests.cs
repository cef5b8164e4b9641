using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class InventoryDatabaseTests : SceneTest
{
    [Fact]
    public void ItemConstantsCombinationsAndSoftResetComeFromTheDatabase()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Shop\"><page>"
            + "<set operation=\"V[3]=#GrapplingHook#\"/><set operation=\"V[4]=7\"/></page></event>");
        EngineHost.Step();
        interpreter.Run();
        GameStateHandler state = Global<GameStateHandler>.Instance;
        Assert.True(EngineHost.RunUntil(() => state.State == GAMESTATES.NONE, 120));

        Assert.Equal(3, state.GetVariable(3));
        Assert.Equal(3, InventoryDatabase.Instance.GetCombination(1, 2));
        Assert.Equal(3, InventoryDatabase.Instance.GetCombination(2, 1));
        Assert.Equal(-1, InventoryDatabase.Instance.GetCombination(1, 4));
        state.SoftReset();
        Assert.Equal(0, state.GetVariable(4));
        Assert.Equal(3, state.GetVariable(3));
    }
}
