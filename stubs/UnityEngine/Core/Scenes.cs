// Stand-in for the Unity engine (UnityEngine.SceneManagement, UnityEngine.Events delegates): the host registers how each
// scene is built; a load at the end of the frame destroys what DontDestroyOnLoad does not keep and builds the next scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int handleValue;
        readonly string sceneName;
        internal Scene(int handle, string name) { handleValue = handle; sceneName = name; }

        public string name => sceneName ?? "";
        public int handle => handleValue;
        public bool IsValid() => handleValue != 0;

        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object other) => other is Scene s && s.handleValue == handleValue;
        public override int GetHashCode() => handleValue;
    }

    public class SceneManager
    {
        static Scene active;
        static int handles;
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (EngineHost.SceneBuilder(sceneName) == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            // Progress is set to 0.9 from the start and is not advanced here, whereas Unity
            // reports loading progress that climbs until it stops at 0.9 while activation is held
            // back.
            var op = new AsyncOperation { progressValue = 0.9f };
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        // End of the frame: carries out the loads that may activate, in the order they were asked for.
        internal static void RunPendingLoads()
        {
            int count = pending.Count;
            while (count-- > 0 && pending.Count > 0 && pending[0].Value.allowSceneActivation)
            {
                var load = pending[0];
                pending.RemoveAt(0);
                Activate(load.Key, true);
                load.Value.done = true;
            }
        }

        internal static void Activate(string sceneName, bool unloadCurrent)
        {
            if (unloadCurrent)
            {
                foreach (var go in World.objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Object.DestroyNow(go);
            }
            var previous = active;
            active = new Scene(++handles, sceneName);
            var build = EngineHost.SceneBuilder(sceneName);
            if (build != null)
            {
                try { build(); }
                catch (Exception e) { Messages.LogException(e, null); }
            }
            activeSceneChanged?.Invoke(previous, active);
        }

        internal static void Clear()
        {
            pending.Clear();
            active = new Scene(0, "");
            activeSceneChanged = null;
        }
    }
}
