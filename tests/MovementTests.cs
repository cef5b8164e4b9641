using System.Collections.Generic;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MovementTests : SceneTest
{
    [Fact]
    public void JourneyFollowMoveObjectAndWarpMoveTheirSubjects()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Moves\"><page>"
            + "<journey subject=\"Npc\" precise=\"\"><point>-2,2</point><point>-4,0</point></journey>"
            + "<follow subject=\"PlayerContainer\" target=\"Npc\" distance=\"2\" arrivalOffset=\"1\"/>"
            + "<follow subject=\"PlayerContainer\" target=\"Npc\" distance=\"5\"/>"
            + "<warp subject=\"Crate\" target=\"Npc\">0,1</warp>"
            + "<move_object subject=\"Box\" time=\"0.5\" ease=\"1\"><point>4,3,0</point><point>0,3,0</point></move_object>"
            + "<move_object subject=\"Box\" time=\"0.5\" ease=\"1\" relative=\"\" async=\"\"><point>1,-1,0</point></move_object>"
            + "<flip direction=\"2\">Box</flip><log>flipped</log></page></event>");
        new GameObject("Npc").AddComponent<PolyNavAgent>();
        GameObject box = new GameObject("Box");
        box.transform.position = new Vector3(4, 0, 0);
        GameObject crate = new GameObject("Crate");
        List<string> logged = new List<string>();
        Application.LogCallback watch = (text, stack, type) => logged.Add(text);
        Application.logMessageReceived += watch;
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, 600));
        Application.logMessageReceived -= watch;
        Assert.Equal(new[] { "Could not flip Box" }, logged);
        Near(new Vector3(-4, 0, 0), GameObject.Find("Npc"));
        Near(new Vector3(-3, 0, 0), Globals.Player);
        Near(new Vector3(-4, 1, 0), crate);
        Assert.True(Vector3.Distance(new Vector3(1, 2, 0), box.transform.position) > 1);
        EngineHost.Step(40);
        Near(new Vector3(1, 2, 0), box);

        interpreter.StartCoroutine(interpreter.MoveTo(new Vector3(1, 1, 2)));
        Assert.True(EngineHost.RunUntil(() => !interpreter.ForcedMovement, 300));
        Near(new Vector3(1, 1, 2), interpreter.gameObject);
    }

    [Theory]
    [InlineData(4, 6, "auto", "41236")]
    [InlineData(6, 4, "auto", "63214")]
    [InlineData(8, 6, "auto", "896")]
    [InlineData(8, 4, "auto", "874")]
    [InlineData(8, 6, "counterclockwise", "8741236")]
    [InlineData(8, 4, "clockwise", "8963214")]
    [InlineData(8, 2, "none", "82")]
    public void FlipTurnsThroughTheDirectionsOfItsAnimation(int from, int to, string animation, string turns)
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Flip\"><page><flip direction=\"" + from + "\">PlayerContainer</flip>"
            + "<flip direction=\"" + to + "\" animate=\"" + animation + "\">PlayerContainer</flip></page></event>");
        CharacterMovementController player = Globals.Player.GetComponent<CharacterMovementController>();
        string seen = "";
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() =>
        {
            string direction = ((int)player.CurrentDirection).ToString();
            if (!seen.EndsWith(direction)) seen += direction;
            return Global<GameStateHandler>.Instance.State == GAMESTATES.NONE;
        }, 300));
        Assert.EndsWith(turns, seen);
    }

    [Fact]
    public void TeleportPutsThePlayerOnTheSpawnPointOfTheNextSceneAndWalksItToTheArrival()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Door\"><page><teleport spawn=\"Exit\">Cellar</teleport></page></event>");
        GameObject oldPlayer = Globals.Player;
        EngineHost.RegisterScene("Cellar", () =>
        {
            GameObject player = new GameObject("PlayerContainer");
            new GameObject("Player").transform.SetParent(player.transform);
            player.AddComponent<PolyNavAgent>();
            player.AddComponent<PlayerController>().SpriteObject = player.transform.GetChild(0).gameObject;
            player.AddComponent<CharacterMovementController>();
            foreach (string name in new[] { "Entry", "Exit" })
            {
                GameObject point = new GameObject(name);
                point.SetActive(false);
                point.transform.position = new Vector3(5, 0, 0);
                TeleportSpawnPoint spawn = point.AddComponent<TeleportSpawnPoint>();
                DemoScene.SetField(spawn, "SpawnPoint", new Vector2(1, name.Length));
                DemoScene.SetField(spawn, "ArrivalPoint", new Vector2(-1, 0));
                point.SetActive(true);
            }
        });
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Cellar", 60));
        Assert.NotSame(oldPlayer, Globals.Player);
        Near(new Vector3(6, 4, 0), Globals.Player);
        Assert.Equal(GAMESTATES.TELEPORTING, Global<GameStateHandler>.Instance.State);
        Assert.True(EngineHost.RunUntil(() => Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, 600));
        Near(new Vector3(4, 0, 0), Globals.Player);
    }

    private static void Near(Vector3 expected, GameObject subject)
    {
        Assert.True(Vector3.Distance(expected, subject.transform.position) < 0.01f, subject.name + " at " + subject.transform.position);
    }
}
