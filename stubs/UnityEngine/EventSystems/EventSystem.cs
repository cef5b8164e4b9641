// Stand-in for the Unity engine (UnityEngine.EventSystems: EventSystem, BaseInputModule, PointerEventData, RaycastResult):
// there is no UI here, so a raycast finds nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        // a destroyed event system is no longer current
        public static EventSystem current { get => s_Current == null ? null : s_Current; set => s_Current = value; }

        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();

        protected virtual void OnEnable() => s_Current = this;

        protected virtual void OnDisable()
        {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
        }
    }

    public abstract class BaseInputModule : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
    }
}
