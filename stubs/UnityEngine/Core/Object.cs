// Stand-in for the Unity engine (UnityEngine.Object and the plain asset types): a destroyed object equals null,
// Destroy is carried out at the end of the frame, FindObjectOfType searches the live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlways : Attribute { }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName;
        internal bool destroyed, destroyPending;

        internal virtual string NameValue { get => objName ?? ""; set => objName = value; }
        public string name { get => NameValue; set => NameValue = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other)
        {
            if (other == null) return !this;
            return other is Object o && this == o;
        }
        public override int GetHashCode() => id;

        public static void Destroy(Object obj)
        {
            if (!obj || obj.destroyPending) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            obj.destroyPending = true;
            World.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in World.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (c && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (var so in World.scriptableObjects) if (so && type.IsInstanceOfType(so)) found.Add(so);
            return found.ToArray();
        }

        // Carries out a destroy now: OnDisable / OnDestroy, then the object counts as null.
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else if (obj is ScriptableObject so)
            {
                Messages.Send(so, "OnDisable");
                Messages.Send(so, "OnDestroy");
                so.destroyed = true;
                World.scriptableObjects.Remove(so);
            }
            else obj.destroyed = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Create(type);
            if (so != null) Awaken(so);
            return so;
        }

        internal static ScriptableObject Create(Type type)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("Instance of " + type + " couldn't be created because it is not a concrete ScriptableObject."); return null; }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void Awaken(ScriptableObject so)
        {
            World.scriptableObjects.Add(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
        public override string ToString() => content;
    }

    public sealed class Sprite : Object { }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Here length is a writable field, whereas in Unity AnimationClip.length is a read-only
        /// property.
        /// </summary>
        public float length;
    }
}
