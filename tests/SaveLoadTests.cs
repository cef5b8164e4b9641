using System.Collections.Generic;
using System.IO;
using MimeDex.EventSystem;
using MimeDex.SaveStorage;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveLoadTests : SceneTest
{
    private const string EventXml = "<document><event name=\"Idle\"><page/></event></document>";

    private static GameStateHandler Game => GameStateHandler.Instance;
    private static PlayerState Player => PlayerState.Instance;

    public override void Dispose()
    {
        SaveService.OnSaveComplete = SaveService.OnDelete = name => { };
    }

    [Fact]
    public void SavedGameComesBackUnderEachStrategy()
    {
        DemoScene.Build(EventXml);
        EngineHost.Step();
        var events = new List<string>();
        SaveService.OnSaveComplete = name => events.Add("saved " + name);
        SaveService.OnDelete = name => events.Add("deleted " + name);
        string file = Path.Combine(Application.persistentDataPath, "save-load-test.xml");
        var strategies = new (ISaveManager, string)[] {
            (SaveService.FileStrategy, file), (SaveService.StringStrategy, "slot"), (SaveService.PlayerPrefsStrategy, "slot") };
        for (int i = 0; i < strategies.Length; i++)
        {
            var (strategy, name) = strategies[i];
            SaveService.UsingStrategy(strategy, () =>
            {
                Game.SetSwitch(3, 1);
                Game.SetVariable(3, 7);
                Player.SetItem(5, 2);
                Player.Locked = true;
                GameObject oldPlayer = Globals.Player;
                oldPlayer.transform.position = new Vector3(2, -1, 0);
                oldPlayer.GetComponent<CharacterMovementController>().Flip(Directions.East);
                if (i == 1) SaveService.SaveAsync(name).Wait();
                else SaveService.Save(name);

                Game.SetSwitch(3, 0);
                Game.SetVariable(3, 1);
                Player.SetItem(5, 0);
                Player.Locked = false;
                oldPlayer.transform.position = Vector3.zero;
                if (i == 2) SaveService.Reload();
                else SaveService.Load(name);

                Assert.True(EngineHost.RunUntil(() => Globals.Player != null && Globals.Player != oldPlayer, 10));
                EngineHost.Step();
                Assert.Equal(DemoScene.SceneName, SceneManager.GetActiveScene().name);
                Assert.Equal(new Vector3(2, -1, 0), Globals.Player.transform.position);
                Assert.Equal(Directions.East, Globals.Player.GetComponent<CharacterMovementController>().CurrentDirection);
                Assert.Equal(1, Game.GetSwitch(3));
                Assert.Equal(7, Game.GetVariable(3));
                Assert.Equal(2, Player.GetItem(5));
                Assert.True(Player.Locked);
                Assert.True(TeleportManager.HasParam("justLoaded"));
                Assert.Equal(name, SaveService.CurrentFile);
                SaveService.Delete(name);
                Assert.False(strategy.Exists(name));
            });
        }
        Assert.Equal(new[] { "saved " + file, "deleted " + file, "saved slot", "deleted slot", "saved slot", "deleted slot" }, events);
    }

    [Fact]
    public void LoadingAMissingSaveThrowsAndChangesNothing()
    {
        DemoScene.Build(EventXml);
        EngineHost.Step();
        Game.SetSwitch(3, 1);
        GameObject player = Globals.Player;
        string current = SaveService.CurrentFile;

        SaveService.UsingStrategy(SaveService.StringStrategy, () =>
            Assert.Throws<FileNotFoundException>(() => SaveService.Load("missing")));
        EngineHost.Step(3);

        Assert.Same(player, Globals.Player);
        Assert.Equal(1, Game.GetSwitch(3));
        Assert.Equal(current, SaveService.CurrentFile);
        Assert.False(TeleportManager.HasParam("justLoaded"));
    }
}
