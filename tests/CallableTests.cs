/*
 * Runs one long scripted event against a scene fitted with every kind of callable and checks what
 * each call left behind, then checks a teleport into a spawn point. The first test points
 * EngineHost.ResourcesPath at a temporary folder that holds a cutscene file; Dispose puts the path
 * back and deletes the folder. A log listener takes a snapshot of the scene each time the event
 * logs a label, so the asserts can see state from the middle of the event. It also collects every
 * error, so the not-found messages can be checked in order.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DG.Tweening;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Video;
using Xunit;
using MixMode = Spine.Unity.SkeletonMecanim.MecanimTranslator.MixMode;

public class CallableTests : SceneTest
{
    /// <summary>
    /// The resources path in force when the test object is built, which Dispose restores after the
    /// first test redirects it.
    /// </summary>
    private readonly string resources = EngineHost.ResourcesPath;
    /// <summary>
    /// A fresh temporary directory for each test instance, since xUnit builds a new instance for
    /// every test; Dispose deletes it with its contents.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public override void Dispose()
    {
        EngineHost.ResourcesPath = resources;
        Directory.Delete(folder, true);
    }

    [Fact]
    public void CallRunsEachCallableOnItsTarget()
    {
        // A cutscene file of length 0.5 under Cutscenes/intro; PlayVideo names it by the parameter
        // intro once ResourcesPath points at this folder.
        Directory.CreateDirectory(Path.Combine(folder, "Cutscenes"));
        File.WriteAllText(Path.Combine(folder, "Cutscenes", "intro.json"), "{\"length\": 0.5}");
        EngineHost.ResourcesPath = folder;
        // Calls on this target reach the movement and warp callables added to Globals.Player
        // below; all other calls default to Props.
        const string pc = "PlayerContainer";
        // The calls run in order, and each log label marks a snapshot. Calls with wait false carry
        // a no_wait attribute, so the next step starts at once. PlayVideo works this way, and the
        // 0.1-second wait after it lets WaitVideoTime catch the video at 0.3. The four calls with
        // parameter none, or the missing position, give the expected errors.
        XMLInterpreter interpreter = DemoScene.Build("<event><page>"
            + Call("SetAnimationLayerWeight", "wave") + Call("SetAnimationLayerWeight", "none")
            + Call("AnimationTransitionToggle", "Open", wait: false) + Call("AnimationTransitionTrigger", "Go", wait: false)
            + Call("SetAnimationActive", "false") + Call("ChangeSortingOrder", "Sprites")
            + Call("PlayAnimation", "jump") + Call("ChangeSpineMixType", "hard")
            + Call("InvokeUnityEvent", "ring") + Call("InvokeUnityEvent", "none")
            + Call("DisableComponent", "box") + Call("EnableComponent", "none")
            + Call("PlayTimeline") + "<log>played</log>" + Call("TimelineGoToSecond", "0.2") + Call("PauseTimeline")
            + "<wait>0.1</wait><log>paused</log>" + Call("StopAndKeepTimeline")
            + Call("PlayTweenPath") + "<log>tweened</log>"
            + Call("PlayVideo", "intro", wait: false) + "<wait>0.1</wait>" + Call("WaitVideoTime", "0.3")
            + "<log>video</log>" + Call("WaitComplete") + "<log>complete</log>"
            + Call("SetCameraZ", "far") + Call("CameraSetSize", "small") + Call("CameraShake", "0.2")
            + Call("LockPlayer", "true", pc) + Call("PathfinderSpeed", "6", pc) + Call("StartPath", "walk", pc)
            + "<log>walked</log>" + Call("ResetPathfinder", "", pc) + Call("StartPath", "back", pc, false)
            + Call("WaitPathfinderDistance", "1", pc) + "<log>near</log>" + Call("StopPathfinder", "", pc)
            + Call("WarpTo", "spot", pc) + Call("WarpTo", "none", pc) + "<log>end</log></page></event>");
        GameObject player = Globals.Player;
        GameObject props = new GameObject("Props");
        // Props starts at (0, 5, 0) and the only tween waypoint is (2, 5, 0). The snapshots
        // therefore show (0.00, 5.00, 0.00) until PlayTweenPath and (2.00, 5.00, 0.00) after it.
        props.transform.position = new Vector3(0, 5, 0);
        Animator animator = props.AddComponent<Animator>();
        animator.AddState("Idle", 1);
        animator.AddState("Wave", 1, 1);
        animator.AddParameter("Open", AnimatorControllerParameterType.Bool);
        animator.AddParameter("Go", AnimatorControllerParameterType.Trigger);
        // Only the option wave exists, so SetAnimationLayerWeight wave puts layer 1 at 0.5 and the
        // call with none logs the first expected error.
        props.AddComponent<AnimationCallable>().AnimationWeights = new[]
        {
            new AnimationCallable.AnimationWeightOption { Name = "wave", LayerID = 1, Weight = 0.5f }
        };
        props.AddComponent<SpriteRenderer>();
        props.AddComponent<RendererSettingsCallable>();
        // The jump set maps the parameter jump to the Jump animation on track 1, which the
        // assertion reads back from the SkeletonAnimation on Props.
        DemoScene.SetField(props.AddComponent<SkeletonAnimationCallable>(), "Animations", new[]
        {
            new SkeletonAnimationCallable.AnimationSet { Name = "jump", Animation = "Jump", Track = 1, Loop = true }
        });
        props.AddComponent<SkeletonMecanimCallable>().LayerMixModes = new[]
        {
            new MixModesSet { Name = "hard", MixModes = new[] { MixMode.Hard } }
        };
        // rings counts listener calls. The event named ring must fire exactly once, while the call
        // with none only logs an error.
        int rings = 0;
        UnityEventName ring = new UnityEventName();
        DemoScene.SetField(ring, "name", "ring");
        UnityEvent onRing = new UnityEvent();
        onRing.AddListener(() => rings++);
        DemoScene.SetField(ring, "onEvent", onRing);
        DemoScene.SetField(props.AddComponent<UnityEventCallable>(), "events", new[] { ring });
        BoxCollider2D box = props.AddComponent<BoxCollider2D>();
        // The collider is registered under the id box, so DisableComponent box turns it off and
        // EnableComponent none only logs an error.
        props.AddComponent<ComponentManagerCallable>().Components = new BehaviourDictionary { { "box", box } };
        // A 0.5-second timeline with one animation track bound to Props. PlayTimeline waits to its
        // end, which is why the played snapshot shows t=0.5.
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.fixedDuration = 0.5;
        AnimationTrack track = ScriptableObject.CreateInstance<AnimationTrack>();
        timeline.AddTrack(track);
        PlayableDirector director = props.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        director.SetGenericBinding(track, props);
        props.AddComponent<TimelineCallable>();
        props.AddComponent<DOTweenPath>().wps.Add(new Vector3(2, 5, 0));
        props.AddComponent<TweenPathCallable>();
        VideoPlayer video = props.AddComponent<VideoPlayer>();
        props.AddComponent<VideoPlayerCallable>();
        CameraCallable cameraCallable = props.AddComponent<CameraCallable>();
        // far moves the camera to z = -20 over 0.2 seconds; small replaces the CameraFollow map
        // bounds with (-4, -3, 8, 6). Both are checked on Camera.main at the end.
        DemoScene.SetField(cameraCallable, "ZPositions", new[] { new CameraCallable.CameraPosition { Name = "far", Z = -20, Time = 0.2f } });
        DemoScene.SetField(cameraCallable, "Sizes", new[]
        {
            new CameraCallable.CameraSize { Name = "small", Size = new Rect(-4, -3, 8, 6) }
        });
        // StartPath waits for walk through (1, 0) then (1, 1), so walked shows the player at (1,
        // 1, 0) with 0 left. back to (-3, 1) starts without waiting, and WaitPathfinderDistance 1
        // lets the event go on once about 1 unit remains.
        DemoScene.SetField(player.AddComponent<MoveCharacterCallable>(), "Journeys", new[]
        {
            new MoveCharacterCallable.Journey { Name = "walk", Points = new[] { new Vector2(1, 0), new Vector2(1, 1) } },
            new MoveCharacterCallable.Journey { Name = "back", Points = new[] { new Vector2(-3, 1) } }
        });
        // WarpTo spot puts the player at (-2, -2, 0) after the pathfinder stops; WarpTo none logs
        // the last expected error.
        player.AddComponent<WarpToCallable>().WarpPoints = new[]
        {
            new WarpToCallable.WarpPosition { Name = "spot", Position = new Vector3(-2, -2, 0) }
        };
        // Snapshots keyed by log label, and the text of every error or exception in the order
        // logged.
        Dictionary<string, string> seen = new Dictionary<string, string>();
        List<string> errors = new List<string>();
        Application.LogCallback watch = (text, stack, type) =>
        {
            // Each [EVENTS] message is expected to have a newline after its label, and the label
            // is the text between the nine-character prefix and that newline. A snapshot holds the
            // position of Props, the director and video times to one decimal and whether the video
            // has a clip. It also holds the player position and the agent's remaining distance
            // rounded to a whole number.
            if (type == LogType.Error || type == LogType.Exception) errors.Add(text);
            else if (text.StartsWith("[EVENTS] ")) seen[text.Substring(9, text.IndexOf('\n') - 9)] = string.Format(
                "{0} t={1:0.#} v={2:0.#} {3} {4} {5:0}", props.transform.position, director.time, video.time,
                video.clip != null, player.transform.position, player.GetComponent<PolyNavAgent>().remainingDistance);
        };
        Application.logMessageReceived += watch;
        // One frame is stepped before the event starts; the event then has up to 1200 frames to
        // reach its end label.
        EngineHost.Step();
        interpreter.Run();

        Assert.True(EngineHost.RunUntil(() => seen.ContainsKey("end"), 1200));
        Application.logMessageReceived -= watch;
        // Layer weight 0.5 came from wave. Open was toggled from false to true, Go was triggered,
        // and SetAnimationActive false disabled the animator.
        Assert.Equal(0.5f, animator.GetLayerWeight(1));
        Assert.True(animator.GetBool("Open") && animator.GetBool("Go") && !animator.enabled);
        Assert.Equal("Sprites", props.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal("Jump", props.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(1).Animation.Name);
        Assert.Equal(new[] { MixMode.Hard }, props.GetComponent<SkeletonMecanim>().Translator.layerMixModes);
        Assert.Equal(1, rings);
        Assert.False(box.enabled);
        // paused still reads 0.2 after GoToSecond 0.2 and a 0.1-second wait, so PauseTimeline held
        // the director time.
        Assert.StartsWith("(0.00, 5.00, 0.00) t=0.5 v=0 False", seen["played"]);
        Assert.StartsWith("(0.00, 5.00, 0.00) t=0.2 v=0 False", seen["paused"]);
        // StopAndKeepTimeline put the director time back to 0, and PlayTweenPath waited until
        // Props reached (2, 5, 0).
        Assert.StartsWith("(2.00, 5.00, 0.00) t=0 v=0 False", seen["tweened"]);
        // video: WaitVideoTime returned with the player time at 0.3 to one decimal. complete:
        // after WaitComplete the player has no clip and its time is 0.
        Assert.StartsWith("(2.00, 5.00, 0.00) t=0 v=0.3", seen["video"]);
        Assert.StartsWith("(2.00, 5.00, 0.00) t=0 v=0 False", seen["complete"]);
        Assert.Equal(-20, Camera.main.transform.position.z);
        Assert.Equal(new Rect(-4, -3, 8, 6), Get<Rect>(Camera.main.GetComponent<CameraFollow>(), "MapSize"));
        Assert.True(Global<PlayerState>.Instance.Locked);
        Assert.EndsWith("(1.00, 1.00, 0.00) 0", seen["walked"]);
        // near ends with 1, the rounded distance that WaitPathfinderDistance waited for.
        Assert.EndsWith(" 1", seen["near"]);
        Assert.Equal(new Vector3(-2, -2, 0), player.transform.position);
        // PathfinderSpeed set 6 before walk, yet maxSpeed ends at 4, the value left after
        // ResetPathfinder.
        Assert.Equal(4, player.GetComponent<PolyNavAgent>().maxSpeed);
        // Exactly these four errors, in the order the calls ran; any other error or exception
        // during the event makes this fail.
        Assert.Equal(new[]
        {
            "Weight option with name none not found", "No such event with id none", "No such component with id none",
            "No such position none"
        }, errors);
    }

    [Fact]
    public void TeleportCallableLoadsTheMapAndTheSpawnPointWalksThePlayerIn()
    {
        // The Teleport parameter holds the scene name, the spawn object name and key=value
        // options. It is called on Gate, which carries a TeleportSpawnPoint.
        XMLInterpreter interpreter = DemoScene.Build("<event><page>"
            + Call("Teleport", DemoScene.SceneName + ",Spawn,stayBlack=true,freeCamera=true,music=off", "Gate")
            + "</page></event>");
        new GameObject("Gate").AddComponent<TeleportSpawnPoint>();
        EngineHost.Step();
        interpreter.Run();
        // Gate is gone within 60 frames, which shows the map was loaded again and its old objects
        // were removed.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Gate") == null, 60));
        GameObject spawn = new GameObject("Spawn");
        // The spawn is built inactive so that SpawnPoint and ArrivalPoint are already set when
        // SetActive(true) below wakes it.
        spawn.SetActive(false);
        spawn.transform.position = new Vector3(-2, 1, 0);
        TeleportSpawnPoint point = spawn.AddComponent<TeleportSpawnPoint>();
        DemoScene.SetField(point, "SpawnPoint", new Vector2(-1, 0));
        DemoScene.SetField(point, "ArrivalPoint", new Vector2(1, 0));
        spawn.SetActive(true);

        // The player is placed at the spawn position plus SpawnPoint: (-2, 1) + (-1, 0) = (-3, 1).
        Assert.Equal(new Vector3(-3, 1, 0), Globals.Player.transform.position);
        Assert.Equal(GAMESTATES.TELEPORTING, Global<GameStateHandler>.Instance.State);
        // Within 120 frames the teleport state ends. The player has walked to the spawn position
        // plus ArrivalPoint, (-2, 1) + (1, 0) = (-1, 1), and faces East, the way it moved.
        Assert.True(EngineHost.RunUntil(() => Global<GameStateHandler>.Instance.State == GAMESTATES.NONE, 120));
        Assert.Equal(new Vector3(-1, 1, 0), Globals.Player.transform.position);
        Assert.Equal(Directions.East, Globals.Player.GetComponent<CharacterMovementController>().CurrentDirection);
        // TeleportManager keeps the options with their types: stayBlack as a bool and music as a
        // string. freeCamera=true leaves CameraFollow without a subject.
        Assert.True(TeleportManager.Param<bool>("stayBlack"));
        Assert.Equal("off", TeleportManager.Param<string>("music"));
        Assert.Null(Camera.main.GetComponent<CameraFollow>().subject);
    }

    /// <summary>
    /// Builds one call element from target, parameter and method name. With wait false it also adds
    /// an empty no_wait attribute after the parameter.
    /// </summary>
    private static string Call(string method, string parameter = "", string target = "Props", bool wait = true)
        => "<call target=\"" + target + "\" parameter=\"" + parameter + (wait ? "" : "\" no_wait=\"") + "\">"
            + method + "</call>";

    private static T Get<T>(object target, string name) => (T)Field(target, name).GetValue(target);

    /// <summary>
    /// Looks up an instance field, public or not, on the runtime type. Private fields declared only
    /// on a base class are not found, and a name that matches nothing gives null, on which Get's
    /// GetValue throws.
    /// </summary>
    private static FieldInfo Field(object target, string name)
        => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
}
