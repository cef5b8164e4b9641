// Stand-in for the Unity engine (UnityEngine.Time, the live objects, message dispatch): the host steps frames with a fixed
// simulated deltaTime; messages are found by name on every component, at any access level; async continuations come back
// on the thread that steps the frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static double now, fixedNow, nextFixed;
        internal static float frameDelta;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Reset()
        {
            now = fixedNow = nextFixed = 0;
            frameDelta = 0;
            inFixed = false;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    // The live objects of the world.
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        internal static readonly List<Component> unstarted = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        internal static void RunStarts()
        {
            foreach (var c in unstarted.ToArray())
            {
                if (c.destroyed) { unstarted.Remove(c); continue; }
                if (c.started || !c.Running) continue;
                c.started = true;
                unstarted.Remove(c);
                Messages.Send(c, "Start");
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c.started && !c.destroyed && c.Running && !(c is Transform)) Messages.Send(c, message);
            }
        }

        internal static void SendToAll(GameObject go, string message, object arg)
        {
            if (!go) return;
            foreach (var c in go.components.ToArray())
                if (!c.destroyed) Messages.Send(c, message, arg, true);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) Object.DestroyNow(o);
            }
        }

        internal static void Clear()
        {
            // What OnDisable / OnDestroy create while the world is cleared is destroyed too.
            for (int round = 0; round < 5 && (objects.Count > 0 || scriptableObjects.Count > 0); round++)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null) Object.DestroyNow(go);
                foreach (var go in objects.ToArray()) Object.DestroyNow(go);
                foreach (var so in scriptableObjects.ToArray()) Object.DestroyNow(so);
            }
            foreach (var go in objects) go.destroyed = true;
            foreach (var so in scriptableObjects) so.destroyed = true;
            objects.Clear();
            scriptableObjects.Clear();
            unstarted.Clear();
            pendingDestroy.Clear();
        }
    }

    // Finds and calls messages by name; the lookup is cached per type.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Lookup(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            found = new MethodInfo[0];
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (declared.Length > 0) { found = declared; break; }
            }
            cache[(type, name)] = found;
            return found;
        }

        // Calls the message on the target; true when the target has it. With hasArg, a one-parameter method gets arg.
        internal static bool Send(Object target, string name, object arg = null, bool hasArg = false)
        {
            var methods = Lookup(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo method = null;
            if (hasArg)
                method = methods.FirstOrDefault(m =>
                {
                    var ps = m.GetParameters();
                    return ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
                });
            if (method == null) method = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name, target);
                return true;
            }
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { LogException(e, target); }
            return true;
        }

        internal static void LogException(Exception e, Object context)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e, context);
        }
    }

    // Brings `async` continuations back to the main thread: posted callbacks run during a frame.
    internal sealed class FrameSynchronizationContext : SynchronizationContext
    {
        readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
        /// <summary>
        /// Send runs the callback at once on the calling thread, even off the frame thread. Unity's
        /// context makes a caller on another thread wait until the main thread has run it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;

        internal void RunPosted()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
            {
                try { item.Key(item.Value); }
                catch (Exception e) { Messages.LogException(e, null); }
            }
        }

        internal void Clear()
        {
            while (queue.TryDequeue(out _)) { }
        }
    }
}
