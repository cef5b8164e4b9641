using System;
using System.Collections.Generic;
using System.Linq;
using MimeDex.EventSystem;
using MimeDex.SaveStorage;
using UnityEngine;
using Xunit;

public class GameStateTests : SceneTest
{
    private static GameStateHandler Game => GameStateHandler.Instance;
    private static PlayerState Player => PlayerState.Instance;

    private readonly List<string> seen = new List<string>();

    public GameStateTests()
    {
        GameStateHandler.StateChanged += (state, old) => seen.Add(old + ">" + state);
        GameEventBus.OnEvent += (name, data) =>
        {
            if (name < GameEventBus.EventNames.EventStart) seen.Add(name + " " + string.Join(",", data.Values));
        };
    }

    [Fact]
    public void StateChangesFirstSetsKeysAndItemSelectionAreAnnounced()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Chest\"><page><set operation=\"S[3]=1\"/>"
            + "<set operation=\"S[3]=0\"/><set operation=\"S[3]=1\"/><set operation=\"C[1]=1\"/><set operation=\"N[1]=1\"/>"
            + "<set operation=\"N[1]=1\"/></page></event>");
        EngineHost.Step();
        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, 120));
        Game.SetItem(2);
        Assert.Equal(2, ConditionParser.Parse("CurrentItem").Evaluate());
        Game.UnsetItem();
        Game.Reset();

        Assert.Equal(new[] { "NONE>EVENT", "Switch 3", "Collectibles 1", "Notes 1", "EVENT>NONE", "ItemSelected 2",
            "ItemDeselected 2", "ItemDeselected 0" }, seen);
        Assert.Equal(0, Game.GetSwitch(3) + Game.GetCollectible(1) + Game.GetNote(1));

        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Assert.Equal(new[] { 1, 0, 0 }, Keys());
        Input.SetButton("Submit", true);
        EngineHost.Step();
        Assert.Equal(new[] { 0, 1, 0 }, Keys());
        EngineHost.Step();
        IControl.Mode = IControl.Modes.MouseJoypad;
        Assert.Equal(new[] { 0, 0, 1 }, Keys());
    }

    [Fact]
    public void SwitchesRefuseValuesOtherThanZeroAndOne()
    {
        DemoScene.Build("<event><page/></event>");
        Game.SetSwitch(3, 1);

        Assert.Throws<ArgumentException>(() => ConditionParser.ParseAssignment("S[3]=2").Evaluate());
        Assert.Equal(1, Game.GetSwitch(3));
    }

    [Fact]
    public void ItemsKeepTheirQuantitiesAndEmptyOnesAreDropped()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Shop\"><page><set operation=\"I[2]+=3\"/>"
            + "<set operation=\"I[4]=1\"/><set operation=\"I[4]-=1\"/></page></event>");
        EngineHost.Step();
        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => Game.State == GAMESTATES.NONE, 120));
        Game.SetItem(4);
        Player.SetItem(1, 0);
        Assert.Equal(4, Game.GetItem());
        Game.SetItem(2);
        Player.SetItem(2, 0);

        Assert.Equal(0, Game.GetItem());
        Assert.Empty(Player.GetData().items);
        Assert.Equal(new[] { 2, 4 }, Player.GetData().totalGainedItems);
        Assert.Equal(new[] { "NONE>EVENT", "Item 2", "Item 4", "EVENT>NONE", "ItemSelected 4", "ItemSelected 2",
            "ItemDeselected 2" }, seen);
    }

    [Fact]
    public void VariableStoresWritePositionsAndRestoreThemOnLoad()
    {
        EngineHost.RegisterScene("Room", BuildRoom);
        EngineHost.StartScene("Room");
        EngineHost.Step();
        GameObject box = GameObject.Find("Box");
        box.transform.position = new Vector3(1.5f, -2, 0);
        GameObject.Find("Walker").GetComponent<CharacterMovementController>().Flip(Directions.East);
        CameraFollow view = Camera.main.GetComponent<CameraFollow>();
        view.ResetSubject();
        view.transform.position = new Vector3(2, 1, -10);
        EngineHost.Step();
        Assert.Equal(new[] { 150, -200, (int)Directions.East, 200, 100, 0 }, Variables());

        SaveService.UsingStrategy(SaveService.StringStrategy, () =>
        {
            SaveService.Save("room");
            SaveService.Load("room");
        });
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Box") != box, 10));
        EngineHost.Step();
        Assert.Equal(new Vector3(1.5f, -2, 0), GameObject.Find("Box").transform.position);
        Assert.Equal(Directions.East, GameObject.Find("Walker").GetComponent<CharacterMovementController>().CurrentDirection);
        Assert.Equal(new Vector3(2, 1, -10), Camera.main.transform.position);
        Assert.Equal(new[] { 150, -200, (int)Directions.East, 200, 100, 0 }, Variables());
    }

    private static int[] Keys()
    {
        return new[] { "K[0]", "K[1]", "K[99]" }.Select(key => ConditionParser.Parse(key).Evaluate()).ToArray();
    }

    private static int[] Variables()
    {
        return new[] { 11, 12, 13, 14, 15, 16 }.Select(Game.GetVariable).ToArray();
    }

    private static void BuildRoom()
    {
        GameObject player = new GameObject("PlayerContainer");
        new GameObject("Player").transform.SetParent(player.transform);
        GameObject view = new GameObject("Main Camera");
        view.tag = "MainCamera";
        view.AddComponent<Camera>().orthographic = true;
        Add<CameraVariableStore>(view, "XVariable", "V[14]", "YVariable", "V[15]", "IsFollowingPlayer", "V[16]", "ApplyOnLoad", true);
        Add<PositionVariableStore>(new GameObject("Box"), "XVariable", "V[11]", "YVariable", "V[12]", "ApplyOnLoad", true);
        GameObject walker = new GameObject("Walker");
        walker.AddComponent<MapEvent>();
        Add<FlipVariableStore>(walker, "FlipVariable", "V[13]", "ApplyOnLoad", true);
    }
}
