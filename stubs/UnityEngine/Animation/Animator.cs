// Stand-in for the Unity engine (UnityEngine.Animator and its state info / parameter types): the host declares the
// states (AddState: name, length in seconds, layer) and parameters (AddParameter); the first state of a layer is its
// default. Play / CrossFade switch states (a cross-fade shows the target as the next state for its duration) and the
// normalized time of the states advances with Time.deltaTime. No transitions, curves or clips.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float length, float normalizedTime)
        {
            this.fullPathHash = fullPathHash;
            this.shortNameHash = shortNameHash;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float length { get; }
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }

    public class Animator : Behaviour
    {
        private class State
        {
            public string name;
            public int shortHash, fullHash;
            public float length;
        }

        private class Layer
        {
            public readonly List<State> states = new List<State>();
            public float weight;
            public State current, next;
            public float currentTime, nextTime;            // normalized
            public float fadeElapsed, fadeDuration;        // seconds
        }

        private readonly List<Layer> layers = new List<Layer>();
        private readonly Dictionary<string, AnimatorControllerParameterType> parameterTypes = new Dictionary<string, AnimatorControllerParameterType>();
        private readonly Dictionary<string, float> parameterValues = new Dictionary<string, float>();

        // host setup
        public void AddState(string name, float length, int layer = 0)
        {
            while (layers.Count <= layer) layers.Add(new Layer { weight = layers.Count == 0 ? 1f : 0f });
            string layerName = layer == 0 ? "Base Layer" : "Layer " + layer;
            var state = new State { name = name, length = length, shortHash = StringToHash(name), fullHash = StringToHash(layerName + "." + name) };
            Layer l = layers[layer];
            l.states.Add(state);
            if (l.current == null) l.current = state;
        }

        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            parameterTypes[name] = type;
            parameterValues[name] = 0f;
        }

        public int layerCount => layers.Count;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var p in parameterTypes) list.Add(new AnimatorControllerParameter { name = p.Key, type = p.Value });
                return list.ToArray();
            }
        }

        // CRC32 of the UTF-8 text, as Unity hashes state and parameter names
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        public bool HasState(int layerIndex, int stateID) => Find(layerIndex, stateID) != null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            return l == null ? default : Info(l.current, l.currentTime);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Layer l = GetLayer(layerIndex);
            return l == null ? default : Info(l.next, l.nextTime);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!Target(stateNameHash, ref layer, out State state)) return;
            Layer l = layers[layer];
            bool same = l.current == state && l.next == null;
            l.next = null;
            l.current = state;
            if (!float.IsNegativeInfinity(normalizedTime)) l.currentTime = normalizedTime;
            else if (!same) l.currentTime = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
        {
            int hash = StringToHash(stateName);
            if (!Target(hash, ref layer, out State state)) return;
            State current = layers[layer].current;
            Fade(layers[layer], state, normalizedTransitionDuration * (current != null ? current.length : 0f));
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1)
        {
            int hash = StringToHash(stateName);
            if (Target(hash, ref layer, out State state)) Fade(layers[layer], state, fixedTransitionDuration);
        }

        private static void Fade(Layer l, State state, float seconds)
        {
            if (seconds <= 0f)
            {
                l.next = null;
                l.current = state;
                l.currentTime = 0f;
                return;
            }
            l.next = state;
            l.nextTime = 0f;
            l.fadeElapsed = 0f;
            l.fadeDuration = seconds;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Layer l in layers)
            {
                if (l.current != null) l.currentTime += Advance(l.current, dt);
                if (l.next == null) continue;
                l.nextTime += Advance(l.next, dt);
                l.fadeElapsed += dt;
                if (l.fadeElapsed >= l.fadeDuration)
                {
                    l.current = l.next;
                    l.currentTime = l.nextTime;
                    l.next = null;
                }
            }
        }

        private static float Advance(State s, float dt) => s.length > 0f ? dt / s.length : 1f;

        private static AnimatorStateInfo Info(State s, float time) =>
            s == null ? default : new AnimatorStateInfo(s.fullHash, s.shortHash, s.length, time);

        private Layer GetLayer(int layerIndex)
        {
            if (layerIndex >= 0 && layerIndex < layers.Count) return layers[layerIndex];
            Debug.Write(LogType.Warning, "Invalid Layer Index '" + layerIndex + "'", null, this);
            return null;
        }

        private State Find(int layerIndex, int hash)
        {
            Layer l = GetLayer(layerIndex);
            return l?.states.Find(s => s.shortHash == hash || s.fullHash == hash);
        }

        // layer -1: the first layer holding the state
        private bool Target(int hash, ref int layer, out State state)
        {
            state = null;
            if (layer < 0)
            {
                for (int i = 0; i < layers.Count && state == null; i++)
                    if ((state = layers[i].states.Find(s => s.shortHash == hash || s.fullHash == hash)) != null) layer = i;
            }
            else state = Find(layer, hash);
            if (state == null) Debug.Write(LogType.Warning, "Animator.GotoState: State could not be found", null, this);
            return state != null;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            Layer l = GetLayer(layerIndex);
            if (l != null) l.weight = weight;
        }

        public float GetLayerWeight(int layerIndex) => GetLayer(layerIndex)?.weight ?? 0f;

        public bool GetBool(string name) => Get(name) != 0f;
        public float GetFloat(string name) => Get(name);
        public int GetInteger(string name) => (int)Get(name);
        public void SetBool(string name, bool value) => Set(name, value ? 1f : 0f);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);
        /// <summary>
        /// With no transitions, nothing consumes the trigger. It stays at 1 until a setter changes
        /// it, whereas Unity clears a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => Set(name, 1f);

        private float Get(string name)
        {
            if (parameterValues.TryGetValue(name, out float v)) return v;
            Missing(name);
            return 0f;
        }

        private void Set(string name, float value)
        {
            if (parameterValues.ContainsKey(name)) parameterValues[name] = value;
            else Missing(name);
        }

        private void Missing(string name) =>
            Debug.Write(LogType.Warning, "Parameter '" + name + "' does not exist.", null, this);
    }
}
