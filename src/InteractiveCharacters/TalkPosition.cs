using UnityEngine;

namespace MimeDex.EventSystem {
    /// <summary>
    /// Where the player goes to talk to the event: an offset from the event's position.
    /// </summary>
    public class TalkPosition : MonoBehaviour, TalkPositionInterface {
        [SerializeField] private Vector3 offset;
        private Vector3? pageOffset;

        public Vector3 Destination {
            get { return transform.position + (pageOffset ?? offset); }
        }

        public void SetTalkPosition(Vector3 position) {
            pageOffset = position;
        }

        public void ResetTalkPosition() {
            pageOffset = null;
        }
    }
}
