/*
 * Read-only current speed and direction of a moving object.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface IMovingObject {
        float ActualSpeed { get; }

        Vector3 CurrentDirection { get; }
    }
}
