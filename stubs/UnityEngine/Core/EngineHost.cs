// Stand-in for the Unity engine (the player loop, driven by the host): runs frames, resets the world, registers scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 60f;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static event Action FrameUpdate;
        public static event Action WorldReset;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly FrameSynchronizationContext context = new FrameSynchronizationContext();

        public static void Step()
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { RunFrame(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static void RunFrame()
        {
            Input.NextFrame();
            // Each frame advances the clock by exactly FrameTime, whereas Unity sets deltaTime
            // from the real time that has passed between frames.
            Time.frameDelta = FrameTime;
            Time.now += FrameTime;
            Time.frameCount++;
            World.RunStarts();
            while (Time.nextFixed <= Time.now + 1e-9)
            {
                Time.fixedNow = Time.nextFixed;
                Time.nextFixed += Time.fixedDeltaTime;
                Time.inFixed = true;
                Coroutine.fixedSteps++;
                try
                {
                    World.Broadcast("FixedUpdate");
                    Physics2DWorld.Step();
                    Coroutine.Resume(0);
                }
                finally { Time.inFixed = false; }
            }
            World.RunStarts();
            World.Broadcast("Update");
            context.RunPosted();
            Coroutine.Resume(1);
            try { FrameUpdate?.Invoke(); }
            catch (Exception e) { Messages.LogException(e, null); }
            World.Broadcast("LateUpdate");
            Coroutine.inEndOfFrame = true;
            try { Coroutine.Resume(2); }
            finally { Coroutine.inEndOfFrame = false; }
            World.ProcessDestroys();
            SceneManager.RunPendingLoads();
            World.ProcessDestroys();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        public static void Reset()
        {
            World.Clear();
            Coroutine.Clear();
            Physics2DWorld.Clear();
            context.Clear();
            Resources.Clear();
            SceneManager.Clear();
            scenes.Clear();
            Time.Reset();
            FrameTime = 1f / 60f;
            Input.ResetState();
            PlayerPrefs.DeleteAll();
            Screen.ResetState();
            WorldReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void StartScene(string name) => SceneManager.Activate(name, false);

        internal static Action SceneBuilder(string name) => scenes.TryGetValue(name, out var build) ? build : null;
    }
}
