/*
 * Invokes inspector-configured UnityEvents by name; UnityEventName pairs each event with its name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventName
{
    [SerializeField]
    protected string name;

    [SerializeField]
    protected UnityEvent onEvent;

    public string Name => name;

    public void Invoke()
    {
        onEvent.Invoke();
    }
}

public class UnityEventCallable: MonoBehaviour, IEventCallable
{
    [SerializeField]
    protected UnityEventName[] events;

    protected IEnumerator InvokeUnityEvent(string eventName)
    {
        // The first match wins on duplicate names, and an unknown name logs and ends without
        // invoking anything. Listeners run synchronously before the one-frame yield.
        var e = events.FirstOrDefault((arg) => arg.Name == eventName);
        if (e == null)
        {
            Debug.LogErrorFormat(this, "No such event with id {0}", eventName);
            yield break;
        }

        e.Invoke();
        yield return 0;
    }
}
