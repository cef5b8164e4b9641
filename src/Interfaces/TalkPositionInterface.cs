/*
 * Sets or resets a talk position and exposes a Destination point.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface TalkPositionInterface {
        void SetTalkPosition(Vector3 position);
        void ResetTalkPosition();


        Vector3 Destination { get; }
    }
}
