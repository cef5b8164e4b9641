using System.Collections.Generic;
using DG.Tweening;
using Game.Effects.PostProcessing;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    [Fact]
    public void MoveCameraAndCenterMoveTheCameraAndSetItsSubject()
    {
        // async lets "started" log before the move. The offset is not applied until the camera has
        // a subject.
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Cut\"><page>"
            + "<move_camera position=\"2,1\" z=\"-8\" offset=\"0,2,0\" time=\"0.5\" ease=\"1\" async=\"\"/><log>started</log>"
            + "<wait>0.6</wait><log>moved</log><center time=\"0.5\">Cut</center><log>centered</log><center/></page></event>");
        CameraFollow camera = Camera.main.GetComponent<CameraFollow>();
        List<string> seen = Watch(() => camera.transform.position + " " + (camera.subject ? camera.subject.name : "free"));

        Run(interpreter);

        // Centring on Cut adds the 0,2,0 offset, so y is 2 above the event. The bare <center/>
        // then frees the camera.
        Assert.Equal(new[] { "(0.00, 0.00, -10.00) free", "(2.00, 1.00, -8.00) free", "(3.00, 2.00, -8.00) Cut" }, seen);
        Assert.Equal(new Vector3(0, 2, 0), camera.SubjectCurrentOffset);
        Assert.Null(camera.subject);
    }

    /// <summary>
    /// The camera starts at (0,0,-10). relative adds to the current position, e.g. z 3 gives -7.
    /// useCurrentZ ignores z. An empty z keeps the last value, and reset returns to -10.
    /// </summary>
    [Theory]
    [InlineData("<move_camera position=\"\" z=\"-6\"/>", 0, 0, -6)]
    [InlineData("<move_camera position=\"1,2\" z=\"\" relative=\"\"/>", 1, 2, -10)]
    [InlineData("<move_camera position=\"1,2\" z=\"3\" relative=\"\"/>", 1, 2, -7)]
    [InlineData("<move_camera position=\"\" z=\"3\" relative=\"\"/>", 0, 0, -7)]
    [InlineData("<move_camera position=\"\" z=\"-4\" useCurrentZ=\"\"/>", 0, 0, -10)]
    [InlineData("<move_camera position=\"\" z=\"-6\"/><move_camera position=\"\" z=\"\"/>", 0, 0, -6)]
    [InlineData("<move_camera position=\"\" z=\"-6\"/><move_camera position=\"\" z=\"\" reset=\"\"/>", 0, 0, -10)]
    public void MoveCameraTakesItsTargetFromPositionZAndTheirModifiers(string commands, float x, float y, float z)
    {
        // Every move_camera gets a 0.2 s time so it ends within Run.
        Run(DemoScene.Build("<event name=\"Cut\"><page>" + commands.Replace("/>", " time=\"0.2\" ease=\"1\"/>") + "</page></event>"));

        Assert.Equal(new Vector3(x, y, z), Camera.main.transform.position);
    }

    [Fact]
    public void CameraFollowKeepsItsSubjectInViewInsideTheMapAndItsAreas()
    {
        DemoScene.Build("<event name=\"None\"><page/></event>");
        Transform player = Globals.Player.transform, camera = Camera.main.transform;
        CameraFollow follow = camera.GetComponent<CameraFollow>();
        GameObject distance = new GameObject("Close", typeof(BoxCollider2D));
        distance.transform.position = new Vector3(-10, 0, 0);
        DemoScene.SetField(distance.AddComponent<CameraDistanceArea>(), "Params", new CameraDistanceParams { Offset = new Vector2(0, 1) });
        GameObject size = new GameObject("Wide");
        size.transform.position = new Vector3(20, 20, 0);
        size.AddComponent<BoxCollider2D>().isTrigger = true;
        CameraSizeArea area = size.AddComponent<CameraSizeArea>();
        DemoScene.SetField(area, "mapSize", new Rect(0, 0, 60, 40));
        DemoScene.SetField(area, "layers", (LayerMask)1);
        List<string> seen = new List<string>();
        EngineHost.Step();
        // 300 frames per stop lets the camera settle. (0.5,0.5) lies inside the margins, so the
        // camera stays at 0,0.
        foreach (Vector3 to in new[] { new Vector3(0.5f, 0.5f), new Vector3(20, 0), new Vector3(20, 20), new Vector3(-10, 0), new Vector3(1, 1) })
        {
            player.position = to;
            EngineHost.Step(300);
            seen.Add(camera.position.ToString());
            // The margins are zeroed after the first stop, so later stops are driven only by the
            // map bounds and areas.
            follow.xMargin = follow.yMargin = 0;
        }
        follow.StartCoroutine(follow.Shake(0.5f));
        EngineHost.Step(10);
        Vector3 shaken = camera.position;
        EngineHost.Step(30);

        // x stops at 6.11 at the map edge. The 60x40 size area lets the camera reach (20,20). The
        // distance area at -10 adds its y offset of 1 and brings z to -5.
        Assert.Equal(new[] { "(0.00, 0.00, -10.00)", "(6.11, 0.00, -10.00)", "(20.00, 20.00, -10.00)", "(-6.11, 1.00, -5.00)",
            "(1.00, 1.00, -10.00)" }, seen);
        // Ten frames into the 0.5 s shake, the camera is off its rest position. Thirty frames
        // later it is back exactly.
        Assert.NotEqual(seen[4], shaken.ToString());
        Assert.Equal(seen[4], camera.position.ToString());

        // a perspective camera teleported to a distance where the view is wider than the map stays at its centre
        TeleportManager.Teleport(DemoScene.SceneName, new Params { { "cameraZ", -20f } });
        EngineHost.Step();
        Camera.main.orthographic = false;
        // A 10x8 map from (-2,-2) has its centre at (3,2).
        DemoScene.SetField(Camera.main.GetComponent<CameraFollow>(), "MapSize", new Rect(-2, -2, 10, 8));
        EngineHost.Step(3);
        Assert.Equal("(3.00, 2.00, -20.00)", Camera.main.transform.position.ToString());
    }

    [Fact]
    public void BlurBlursTheBackgroundAndClearsIt()
    {
        XMLInterpreter interpreter = DemoScene.Build("<event name=\"Blur\"><page>"
            + "<blur active=\"\" time=\"0.5\"/><log>blurred</log><blur time=\"0.5\" async=\"\"/></page></event>");
        BackgroundBlurEffect blur = BackgroundBlurEffect.Instance;
        List<string> seen = Watch(() => blur.BlurAmount.ToString());

        Run(interpreter);
        float atEnd = blur.BlurAmount;
        EngineHost.Step(40);

        // The blur is at full 1 when its non-async fade ends.
        Assert.Equal(new[] { "1" }, seen);
        // The async clear has only just begun when the event ends; forty frames later it reaches
        // 0.
        Assert.True(atEnd > 0.5f, "blur at the end " + atEnd);
        Assert.Equal(0, blur.BlurAmount);
    }

    [Fact]
    public void TaggedTweensAreKilledAndUncountedByTagOrItem()
    {
        float value = 0;
        Tweener[] tweens = new Tweener[3];
        for (int i = 0; i < tweens.Length; i++)
            tweens[i] = DOTween.To(() => value, v => value = v, 1, 1);
        TaggableTweens tagged = new TaggableTweens();
        tagged.Add(tweens[0], "x", "y", "z");
        tagged.Add(tweens[1], "z");
        tagged.Add(tweens[2], new List<string> { "offset" });

        // Destroying by "x" kills tween 0 and drops it from every tag it held. That leaves "y"
        // empty and "z" with only tween 1.
        tagged.Destroy(new[] { "x" });
        Assert.Equal(new[] { false, true, true }, new[] { tweens[0].IsActive(), tweens[1].IsActive(), tweens[2].IsActive() });
        Assert.Equal(new[] { 0, 0, 1 }, new[] { tagged.Count("x"), tagged.Count("y"), tagged.Count("z") });
        tagged.Destroy(tweens[1]);
        Assert.Equal(0, tagged.Count("z"));
        Assert.False(tweens[1].IsActive());
        tagged.Destroy();
        Assert.Equal(0, tagged.Count("offset"));
        Assert.False(tweens[2].IsActive());
    }

    private Application.LogCallback watch;

    // the state at each log of the event
    private List<string> Watch(System.Func<string> state)
    {
        List<string> seen = new List<string>();
        // The handler is kept in a field so Dispose can remove it. A second Watch in one test
        // would replace the first, which would then never be removed.
        watch = (text, stack, type) => { if (text.StartsWith("[EVENTS]")) seen.Add(state()); };
        Application.logMessageReceived += watch;
        return seen;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= watch;
    }

    /// <summary>
    /// One frame is stepped before Run. The event must bring the game state back to NONE within 600
    /// frames.
    /// </summary>
    private static void Run(XMLInterpreter interpreter)
    {
        EngineHost.Step();
        interpreter.Run();
        Assert.True(EngineHost.RunUntil(() => Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, 600));
    }
}
