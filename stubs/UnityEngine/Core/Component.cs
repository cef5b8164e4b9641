// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): components forward to their
// GameObject; Behaviour.enabled raises OnEnable / OnDisable; MonoBehaviour runs coroutines.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Lacks CompareTag, TryGetComponent, BroadcastMessage and SendMessageUpwards, all of which are
    /// members of Unity's Component.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }

        internal override string NameValue
        {
            get => go != null ? go.name : base.NameValue;
            set { if (go != null) go.name = value; else base.NameValue = value; }
        }

        // Running: gets Start / Update (a Behaviour between OnEnable and OnDisable, any other component on an active object).
        internal bool Running => this is Behaviour b ? b.live : !destroyed && go != null && go.activeInHierarchy;

        // Calls Awake, OnEnable or OnDisable as the object's activity and `enabled` require now.
        internal void SyncState()
        {
            if (destroyed || go == null) return;
            if (!awoken && go.activeInHierarchy)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (this is Behaviour b)
            {
                bool want = awoken && b.enabledValue && !destroyed && go.activeInHierarchy;
                if (want && !b.live) { b.live = true; Messages.Send(this, "OnEnable"); }
                else if (!want && b.live) { b.live = false; Messages.Send(this, "OnDisable"); }
            }
            if (!go.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal void DestroyComponent()
        {
            if (destroyed) return;
            if (this is Behaviour b && b.live) { b.live = false; Messages.Send(this, "OnDisable"); }
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (awoken) Messages.Send(this, "OnDestroy");
            destroyed = true;
            go?.components.Remove(this);
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => go.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => go.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => go.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => go.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    /// <summary>
    /// Has no isActiveAndEnabled property, which Unity's Behaviour provides.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool enabledValue = true, live;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                SyncState();
            }
        }

    }

    /// <summary>
    /// Offers no Invoke, InvokeRepeating, CancelInvoke or IsInvoking, which Unity's MonoBehaviour
    /// has.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = null;
            for (var t = GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length <= 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (Exception e) { Messages.LogException(e, this); return null; }
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => Coroutine.StopWhere(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Coroutine.StopWhere(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c.root, routine));
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) Coroutine.StopWhere(c => c == routine); }
        public void StopAllCoroutines() => Coroutine.StopWhere(c => ReferenceEquals(c.owner, this));

    }
}
