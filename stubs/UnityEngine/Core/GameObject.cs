// Stand-in for the Unity engine (UnityEngine.GameObject, UnityEngine.Transform): objects in a hierarchy, their components,
// activation with Awake / OnEnable / OnDisable, Find by name or path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;
        string tagName = "Untagged";
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform { go = this, awoken = true, started = true };
            this.components.Add(tr);
            World.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is kept as the layer here, whereas Unity logs an error and rejects a layer
        /// outside the range 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as the tag here, and null becomes Untagged, whereas Unity reports an
        /// error for a tag that is not defined in its tag manager.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            SyncTree();
        }

        // Brings every component of this object and its children in line with its activity (Awake, OnEnable, OnDisable).
        internal void SyncTree()
        {
            foreach (var go in Tree().ToArray())
                foreach (var c in go.components.ToArray()) c.SyncState();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }

        public T AddComponent<T>() where T : Component => AddComponent(typeof(T)) as T;

        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != componentType && !req.IsAbstract && typeof(Component).IsAssignableFrom(req) && GetComponent(req) == null)
                        AddComponent(req);
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (Exception e) { Messages.LogException(e, this); return null; }
            c.go = this;
            Serialized.Fill(c, 0);
            components.Add(c);
            World.unstarted.Add(c);
            c.SyncState();
            return c;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            var tree = Tree().ToList();
            foreach (var g in tree) g.active = false;
            foreach (var g in tree)
                foreach (var c in g.components.ToArray()) c.SyncState();
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c.awoken && !(c is Transform)) Messages.Send(c, "OnDestroy");
            if (tr.parent != null) tr.parent.children.Remove(tr);
            foreach (var g in tree)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.components.Clear();
                g.destroyed = true;
                World.objects.Remove(g);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        public Component GetComponentInChildren(Type type) => GetComponentsInChildren<Component>().FirstOrDefault(type.IsInstanceOfType);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.tr.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
            return found.ToArray();
        }
        public Component GetComponentInParent(Type type) => GetComponentsInParent<Component>().FirstOrDefault(type.IsInstanceOfType);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (!c.destroyed && Messages.Send(c, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
                return World.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            bool rooted = name[0] == '/';
            var path = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 0) return null;
            foreach (var g in World.objects.ToArray())
            {
                if (g.name != path[0] || (rooted && g.tr.parent != null)) continue;
                var t = g.tr.FindPath(path, 1);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Vector3 scale = new Vector3(1, 1, 1);

        internal Transform() { }

        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => parentTransform == null ? scale : Mul(parentTransform.lossyScale, scale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        /// <summary>
        /// Points are mapped with the position and the lossy scale only, because this stub has no
        /// rotation, whereas Unity's TransformPoint and InverseTransformPoint also apply the
        /// rotation of the transform and its parents.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + Mul(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = p - position, s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform) return;
            for (var t = parent; t != null; t = t.parentTransform)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            var world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.SyncTree();
        }

        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return children[index];
        }
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentTransform) if (t == parent) return true;
            return false;
        }

        public Transform Find(string n) => string.IsNullOrEmpty(n) ? null : FindPath(n.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), 0);

        internal Transform FindPath(string[] path, int i)
        {
            if (i >= path.Length) return this;
            foreach (var c in children)
            {
                if (c.name != path[i]) continue;
                var found = c.FindPath(path, i + 1);
                if (found != null) return found;
            }
            return null;
        }

    }

}
