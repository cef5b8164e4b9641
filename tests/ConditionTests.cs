using MimeDex.EventSystem;
using UnityEngine;
using Xunit;

public class ConditionTests : SceneTest
{
    private static GameStateHandler Game => GameStateHandler.Instance;

    [Fact]
    public void EventConditionsReadEveryLiteralAndConstant()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Sums\"><page>"
            + "<set operation=\"S[2]=1\"/><set operation=\"I[1]+=2\"/><set operation=\"C[1]=1\"/><set operation=\"N[1]=1\"/>"
            + "<set operation=\"V[5]=4\"/><if condition=\"S[2] and I[1]==2 and C[1] and N[1] and !X[1] and !Q[1]"
            + " and !RAND[1] and STATE[1] and Door and #Hook#==2\"><set operation=\"CurrentDay=V[5]*2-1\"/></if></page></event>");
        Add<SceneConstants>(new GameObject("Constants"), "constants", new StringDictionary { { "Door", "S[2]" } });
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, 120));
        Assert.Equal(7, Game.GetVariable(3));
    }

    [Theory]
    [InlineData("V[2]==5", 1)]
    [InlineData("V[2]!=5", 0)]
    [InlineData("V[2]>=5", 1)]
    [InlineData("V[2]<=4", 0)]
    [InlineData("V[2]>5", 0)]
    [InlineData("V[2]<6", 1)]
    [InlineData("S[1] && V[2]", 5)]
    [InlineData("S[1] and 0", 0)]
    [InlineData("0 || V[2]", 5)]
    [InlineData("0 or S[2]", 0)]
    [InlineData("(0 or 1) and V[2]>4", 1)]
    [InlineData("!S[1]", 0)]
    [InlineData("-V[2]", -5)]
    [InlineData("V[2] - 2 - 1", 2)]
    [InlineData("8/2/2", 2)]
    [InlineData("2+3*4-1", 13)]
    [InlineData("2*-3", -6)]
    [InlineData("10-(2-3)", 11)]
    [InlineData("(2-3)-1", -2)]
    [InlineData("(2+3)*(1+1)", 10)]
    public void OperatorsFollowArithmeticAndLogicRules(string condition, int value)
    {
        DemoScene.Build("<event><page/></event>");
        Game.SetSwitch(1, 1);
        Game.SetVariable(2, 5);

        Assert.Equal(value, ConditionParser.Parse(condition).Evaluate());
    }

    [Fact]
    public void MalformedConditionsRaiseTheirErrors()
    {
        DemoScene.Build("<event><page/></event>");

        Assert.Throws<ConditionParser.ParseError>(() => ConditionParser.Parse("W[1]"));
        Assert.Throws<ConditionParser.ParseError>(() => ConditionParser.Parse("V[x]==1"));
        Assert.Throws<ConditionParser.ParseError>(() => ConditionParser.ParseAssignment("V[1]"));
        Assert.Throws<ConditionParser.RuntimeError>(() => ConditionParser.ParseAssignment("3=V[1]").Evaluate());
    }

    [Fact]
    public void ConditionDrivenComponentsFollowTheGameState()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Lever\"><page><set operation=\"S[4]=1\"/></page></event>");
        GameObject target = interpreter.gameObject;
        GameObject lamp = new GameObject("Lamp");
        new GameObject("Light").AddComponent<SpriteRenderer>().transform.SetParent(lamp.transform);
        Add<HideIf>(lamp, "Condition", "S[4]");
        int finished = 0, continuous = 0, changes = 0;
        Add<ConditionEventDispatcher>(new GameObject("OnFinish"), "Condition", "S[4]").OnActive.AddListener(() => finished++);
        var watch = Add<ConditionEventDispatcher>(new GameObject("Watch"), "Condition", "V[7]>1", "UpdateType",
            ConditionEventDispatcher.UpdateTypes.Continuous);
        watch.OnActive.AddListener(() => continuous++);
        Add<ConditionVariableChangeDetector>(new GameObject("Detector"), "Condition", "V[7]").OnChange.AddListener(() => changes++);
        var baseZ = new ConditionalSpriteOrdering.ConditionalBaseZ();
        DemoScene.SetField(baseZ, "condition", "S[4]");
        DemoScene.SetField(baseZ, "value", 7);
        Add<ConditionalSpriteOrdering>(target, "conditionalBaseZs", new[] { baseZ });
        var config = new CharacterMovementConfig { condition = "S[4]", type = CharacterMovementController.DirectionTypes.Directions4 };
        Add<ConditionalCharacterMovementConfig>(target, "configurations", new[] { config });
        EngineHost.Step(2);
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        int order = sprite.sortingOrder;
        Assert.True(lamp.GetComponentInChildren<SpriteRenderer>().enabled);

        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, 120));
        EngineHost.Step();
        Assert.False(lamp.GetComponentInChildren<SpriteRenderer>().enabled);
        Assert.Equal(1, finished);
        Assert.Equal(order + 7, sprite.sortingOrder);
        Assert.Equal(CharacterMovementController.DirectionTypes.Directions4, target.GetComponent<CharacterMovementController>().Type);
        Assert.Equal(0, continuous + changes);

        new GameObject("Evaluator").AddComponent<ConditionEvaluator>().Evaluate("V[7]=3");
        EngineHost.Step();
        Assert.Equal(1, continuous);
        Assert.Equal(1, changes);
    }
}
