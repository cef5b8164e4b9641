/*
 * Drives the animator wrappers through an interpreted event and through direct calls. It checks
 * that parameter setters reach the right Animator, that the wait calls last as long as their
 * states, and that a transform without an Animator gets a wrapper that does nothing. Frames counts
 * the frames until a coroutine ends, using the done field that Await sets, so only one such wait
 * can run at a time.
 */
using System.Collections;
using System.Reflection;
using MimeDex.EventSystem;
using UnityEngine;
using Xunit;

public class AnimationTests : SceneTest
{
    /// <summary>
    /// Set by Await once the awaited coroutine has finished; Frames clears it before each wait.
    /// </summary>
    private bool done;

    [Fact]
    public void WrappersSetTestAndWaitForTheirAnimators()
    {
        // SetTriggerAllAnimations on Band sets Knock on both animators, then PlayAndWait Open
        // holds the event until the played log.
        XMLInterpreter interpreter = DemoScene.Build("<event><page>"
            + "<call target=\"Band\" parameter=\"Knock\">SetTriggerAllAnimations</call>"
            + "<call target=\"Band\" parameter=\"Open\">PlayAndWait</call><log>played</log></page></event>");
        Animator door = NewAnimator("Door", 0.5f);
        Animator gate = NewAnimator("Gate", 1f);
        // The Band wrapper's private Animators field is filled by reflection with door, whose Open
        // lasts 0.5, and gate, whose Open lasts 1.
        typeof(MultiAnimatorWrapper).GetField("Animators", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(new GameObject("Band").AddComponent<MultiAnimatorWrapper>(), new[] { door, gate });
        AnimatorWrapper wrapper = door.gameObject.AddComponent<AnimatorWrapper>();
        float gateTime = 0;
        // When played is logged, gate's normalized time shows how far its Open state ran while the
        // event waited.
        Application.LogCallback watch = (text, stack, type) =>
        {
            if (text.Contains("played")) gateTime = gate.GetCurrentAnimatorStateInfo(0).normalizedTime;
        };
        Application.logMessageReceived += watch;
        EngineHost.Step();
        interpreter.Run();
        // gateTime stays 0 until the log arrives, so this waits up to 200 frames for the event to
        // get there.
        Assert.True(EngineHost.RunUntil(() => gateTime > 0, 200));
        Application.logMessageReceived -= watch;

        Assert.True(door.GetBool("Knock") && gate.GetBool("Knock") && wrapper.IsPlaying("Open"));
        // A value from 1 to 1.05 means PlayAndWait let go only after gate, the longer animator,
        // finished its 1-second Open, not after door's 0.5 seconds.
        Assert.InRange(gateTime, 1, 1.05f);
        // Open is false before this call, so ToggleBool makes it true; DeactivateBool and
        // ActivateBool then set it directly on door.
        wrapper.ToggleBool("Open");
        Assert.True(wrapper.GetBool("Open"));
        wrapper.DeactivateBool("Open");
        Assert.False(door.GetBool("Open"));
        wrapper.ActivateBool("Open");
        wrapper.SetFloat("Speed", 2.5f);
        wrapper.SetInteger("Count", 3);
        Assert.True(door.GetBool("Open") && wrapper.GetFloat("Speed") == 2.5f && wrapper.GetInteger("Count") == 3);
        Assert.True(wrapper.HasParameter("Count") && !wrapper.HasParameter("Nope"));
        Assert.Same(wrapper, CharacterAnimatorWrapper.GetWrapper(door.transform));
        // Closed lasts 1 and Open lasts 0.5, so the bounds of 59 to 62 frames here and 29 to 32
        // below differ by the same factor of two.
        Assert.InRange(Frames(wrapper, wrapper.CrossFadeAndWait("Closed", 0.5f)), 59, 62);
        Assert.True(wrapper.IsPlaying("Closed"));
        AnimatorBehaviour behaviour = door.gameObject.AddComponent<AnimatorBehaviour>();
        Assert.InRange(Frames(behaviour, behaviour.PlayAndWait("Open")), 29, 32);

        // For the player, GetWrapper finds the Animator on Globals.PlayerSprite rather than on the
        // player object itself.
        Assert.Same(Globals.PlayerSprite.GetComponent<Animator>(),
            CharacterAnimatorWrapper.GetWrapper(Globals.Player.transform).Animator);
        // A transform with no Animator still gets a wrapper: setters do nothing, reads give 0 or
        // false, and PlayAndWait returns null.
        IAnimatorWrapper empty = CharacterAnimatorWrapper.GetWrapper(new GameObject("Empty").transform);
        empty.SetInteger("Direction", 2);
        Assert.True(empty.GetInteger("Direction") == 0 && !empty.HasParameter("Direction") && !empty.IsPlaying("Idle"));
        Assert.Null(empty.PlayAndWait("Idle"));
    }

    /// <summary>
    /// Each animator gets Closed (length 1) and Open (openLength) plus one parameter of each type
    /// the wrapper calls use.
    /// </summary>
    private static Animator NewAnimator(string name, float openLength)
    {
        Animator animator = new GameObject(name).AddComponent<Animator>();
        animator.AddState("Closed", 1);
        animator.AddState("Open", openLength);
        animator.AddParameter("Open", AnimatorControllerParameterType.Bool);
        animator.AddParameter("Speed", AnimatorControllerParameterType.Float);
        animator.AddParameter("Count", AnimatorControllerParameterType.Int);
        animator.AddParameter("Knock", AnimatorControllerParameterType.Trigger);
        return animator;
    }

    /// <summary>
    /// Counts the frames from starting wait on host until it ends, and fails if that takes more
    /// than 200 frames.
    /// </summary>
    private int Frames(MonoBehaviour host, IEnumerator wait)
    {
        int start = Time.frameCount;
        done = false;
        host.StartCoroutine(Await(wait));
        Assert.True(EngineHost.RunUntil(() => done, 200));
        return Time.frameCount - start;
    }

    /// <summary>
    /// Yielding the enumerator runs it as a nested coroutine, so done is set only after it has
    /// finished.
    /// </summary>
    private IEnumerator Await(IEnumerator wait)
    {
        yield return wait;
        done = true;
    }
}
