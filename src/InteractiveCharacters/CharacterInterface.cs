/*
 * Interactive character contract: condition and flag checks, an activation query, a CanStart gate,
 * and an event coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MimeDex.EventSystem {
    public interface CharacterInterface : IComponent {
        bool AcceptsCondition(string condition);

        bool HasFlag(string flag);

        bool HasInteractiveActivation();

        bool CanStart { get; }

        IEnumerator StartEvent();
    }
}
