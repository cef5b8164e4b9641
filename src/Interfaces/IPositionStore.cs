/*
 * Exposes whether a position store is currently running.
 */
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface IPositionStore {
        bool IsRunning { get; }
    }
}
