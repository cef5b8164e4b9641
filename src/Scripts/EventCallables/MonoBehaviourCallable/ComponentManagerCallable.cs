/*
 * Lets named calls switch inspector-listed Behaviours on or off by string key. An unknown key is
 * logged against this component, and the coroutine ends without changing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.CustomSerialization;

/// <summary>
/// Closed string-to-Behaviour dictionary type, so the Components field can use a serializable,
/// non-generic type.
/// </summary>
[Serializable]
public class BehaviourDictionary : SerializableDictionary<string, Behaviour> {}

public class ComponentManagerCallable : MonoBehaviour, IEventCallable
{
    public BehaviourDictionary Components;

    IEnumerator EnableComponent(string componentName)
    {
        if (!Components.ContainsKey(componentName))
        {
            Debug.LogErrorFormat(this, "No such component with id {0}", componentName);
            yield break;
        }

        Components[componentName].enabled = true;
        yield return 0;
    }

    IEnumerator DisableComponent(string componentName)
    {
        if (!Components.ContainsKey(componentName))
        {
            Debug.LogErrorFormat(this, "No such component with id {0}", componentName);
            yield break;
        }

        Components[componentName].enabled = false;
        yield return 0;
    }
}
