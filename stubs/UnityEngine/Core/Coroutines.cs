// Stand-in for the Unity engine (UnityEngine.Coroutine and the yield instructions): a coroutine runs at once up to its
// first yield, then resumes in the frame phase its yield asks for; it stops with its object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's YieldInstruction has no keepWaiting: custom waits derive from
    /// CustomYieldInstruction, which this stub lacks. Here any instruction, including WaitUntil and
    /// WaitWhile, is polled through this property.
    /// </summary>
    public class YieldInstruction
    {
        // The engine waits while this is true (checked when yielded, then every frame).
        public virtual bool keepWaiting => false;
    }

    /// <summary>
    /// There is no WaitForSecondsRealtime beside this class, unlike in Unity.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : YieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal int doneFrame = -1;
        public bool isDone => done || (doneFrame >= 0 && Time.frameCount >= doneFrame);
        public float progress => isDone ? 1f : progressValue;
        /// <summary>
        /// This value is only stored and never read, so loading still finishes when it is false. In
        /// Unity, a scene load then halts at progress 0.9, and isDone stays false until the value
        /// is set to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object loaded;
        internal ResourceRequest(Object loaded) { this.loaded = loaded; doneFrame = Time.frameCount + 1; }
        public Object asset => loaded;
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, Frame, Seconds, Fixed, EndOfFrame, Poll, Child, Async }

        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static int fixedSteps;
        internal static bool inEndOfFrame;

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> continuations = new List<Coroutine>();
        internal bool ended;
        Wait wait;
        int waitFrame;
        double waitTime;
        YieldInstruction poll;

        Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            running.Add(co);
            co.Run();
            return co;
        }

        internal static void StopWhere(Func<Coroutine, bool> which)
        {
            var stopped = running.Where(c => !c.ended && which(c)).ToList();
            foreach (var c in stopped) c.ended = true;
            foreach (var c in stopped) c.Release();
        }

        // Runs the routine until it yields something to wait for, or ends.
        void Run()
        {
            wait = Wait.None;
            while (!ended)
            {
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count == 0) { End(); return; }
                        continue;
                    }
                    if (ended || WaitFor(top.Current)) return;
                }
                catch (Exception e)
                {
                    Messages.LogException(e, owner);
                    End();
                    return;
                }
            }
        }

        // Sets up the wait for a yielded value; false when the routine goes on at once.
        bool WaitFor(object yielded)
        {
            waitFrame = Time.frameCount;
            switch (yielded)
            {
                case WaitForSeconds s:
                    wait = Wait.Seconds;
                    waitTime = Time.now + s.seconds;
                    return true;
                case WaitForFixedUpdate _:
                    wait = Wait.Fixed;
                    waitFrame = fixedSteps;
                    return true;
                case WaitForEndOfFrame _:
                    wait = Wait.EndOfFrame;
                    if (inEndOfFrame) waitFrame++;
                    return true;
                case Coroutine c:
                    if (c.ended) { wait = Wait.Frame; return true; }
                    wait = Wait.Child;
                    c.continuations.Add(this);
                    return true;
                case IEnumerator e:
                    stack.Push(e);
                    return false;
                case AsyncOperation op:
                    wait = Wait.Async;
                    poll = op;
                    return true;
                case YieldInstruction y:
                    if (!y.keepWaiting) return false;
                    wait = Wait.Poll;
                    poll = y;
                    return true;
                default:
                    wait = Wait.Frame;
                    return true;
            }
        }

        void End()
        {
            ended = true;
            Release();
        }

        // A coroutine that waits for this one goes on as soon as this one has ended.
        void Release()
        {
            var waiting = continuations.ToArray();
            continuations.Clear();
            foreach (var c in waiting)
                if (!c.ended && c.wait == Wait.Child && Alive(c)) c.Run();
        }

        static bool Alive(Coroutine c) => c.owner && c.owner.gameObject && c.owner.gameObject.activeInHierarchy;

        bool Ready(int phase)
        {
            switch (wait)
            {
                case Wait.Fixed: return phase == 0 && fixedSteps > waitFrame;
                case Wait.EndOfFrame: return phase == 2 && Time.frameCount >= waitFrame;
                case Wait.Frame: return phase == 1 && Time.frameCount > waitFrame;
                case Wait.Seconds: return phase == 1 && Time.frameCount > waitFrame && Time.now >= waitTime;
                case Wait.Async: return phase == 1 && Time.frameCount > waitFrame && ((AsyncOperation)poll).isDone;
                case Wait.Poll: return phase == 1 && Time.frameCount > waitFrame && !poll.keepWaiting;
                default: return false;
            }
        }

        // Resumes the coroutines whose wait is over in a frame phase: 0 after a fixed step, 1 after Update, 2 at the end of the frame.
        internal static void Resume(int phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.ended) continue;
                if (!Alive(c)) { c.ended = true; c.Release(); continue; }
                bool ready;
                try { ready = c.Ready(phase); }
                catch (Exception e) { Messages.LogException(e, c.owner); c.End(); continue; }
                if (ready) c.Run();
            }
            running.RemoveAll(c => c.ended);
        }

        internal static void Clear()
        {
            foreach (var c in running) c.ended = true;
            running.Clear();
            fixedSteps = 0;
            inEndOfFrame = false;
        }
    }
}
