/*
 * Maps game-wide bus events to UnityEvents set in the inspector, matching them by name. Awake
 * indexes Events by their Type string. The component listens to GameEventBus only while enabled
 * and turns each incoming enum value into its member name for the lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameEventDispatcher : MonoBehaviour
{
    [Serializable]
    public class EventCapture : IIdentifiable
    {
        public string Type;
        public UnityEvent OnEvent;

        public string ID { get { return Type; } }
    }

    public EventCapture[] Events;

    private Dictionary<string, EventCapture> EventsDic;

    void Awake()
    {
        EventsDic = Events.AsDictionary();
    }

    private void OnEnable()
    {
        GameEventBus.OnEvent += OnEvent;
    }

    private void OnDisable()
    {
        GameEventBus.OnEvent -= OnEvent;
    }

    private void OnEvent(GameEventBus.EventNames type, Params parameters)
    {
        // Type must match the enum member name exactly, and the event parameters are not passed on
        // to the UnityEvent.
        var name = Enum.GetName(typeof(GameEventBus.EventNames), type);
        if (EventsDic.ContainsKey(name))
        {
            EventsDic[name].OnEvent.Invoke();
        }
    }

}
