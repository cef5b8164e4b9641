/*
 * Looks up named UnityEngine.Object bindings, optionally falling back to another bindable.
 */
using UnityEngine;

public interface IObjectBindable {
    IObjectBindable FallbackBindable { get; set; }

    T GetBinding<T>(string key, bool fallback = true) where T : UnityEngine.Object;
}
