using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(XMLInterpreter))]
public class EventControllerCallable: MonoBehaviour, IEventCallable
{
    [SerializeField]
    protected List<XMLInterpreter> eventsToConsider;

    void Awake()
    {
        events = new HashSet<XMLInterpreter>(eventsToConsider);
    }

    GameEventBus.Subscription subscription;
    GameEventBus.Subscription subscription2;

    XMLInterpreter lastEvent;

    HashSet<XMLInterpreter> events;

    void OnEnable()
    {
        subscription = GameEventBus.Subscribe(GameEventBus.EventNames.EventStart);
        subscription.On((Params par) => {
            var ev = par.Get<InterpreterEvent>("event")?.Interpreter;

            if (!events.Contains(ev))
                return;

            lastEvent = par.Get<InterpreterEvent>("event")?.Interpreter;
        });

        subscription2 = GameEventBus.Subscribe(GameEventBus.EventNames.EventEnd);
        subscription2.On((Params par) =>
        {
            var ev = par.Get<InterpreterEvent>("event")?.Interpreter;

            if (!events.Contains(ev))
                return;

            if (lastEvent == ev)
                lastEvent = null;
        });
    }

    void OnDisable()
    {
        subscription.Off();
        subscription2.Off();
    }

    [EventCallable]
    public IEnumerator EnsureParallelUniqueEvent()
    {
        Debug.Log("Current Event: "  + lastEvent?.gameObject?.name, lastEvent);

        foreach (var ev in events)
        {
            if (ev == lastEvent)
                continue;

            if (ev.State == XMLInterpreter.StateMachine.Running)
            {
                Debug.Log("Stopped event " + ev.gameObject.name);
                ev.StopExecution = true;
            }

            yield return 0;
        }
    }
}
