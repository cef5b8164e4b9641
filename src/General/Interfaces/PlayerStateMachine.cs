/*
 * Declares player control modes and a minimal component contract exposing gameObject and
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public enum PlayerStateMachine {
    None, ForcedMovement, Idling, KeyboardControl, MouseControl
}

public interface IComponent {
    UnityEngine.GameObject gameObject { get; }

    Coroutine StartCoroutine(IEnumerator enumerator);
}
