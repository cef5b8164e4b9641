/*
 * Tracks the most recently started event among a chosen set of XMLInterpreters and, on request,
 * tells every other running one in that set to stop. Bus subscriptions made in OnEnable record an
 * event when it starts and clear it when it ends. Awake builds the set first, which works because
 * Awake runs before OnEnable.
 */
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

    GameEventBus.Subscription eventStartSubscription;
    GameEventBus.Subscription eventEndSubscription;

    XMLInterpreter lastEvent;

    HashSet<XMLInterpreter> events;

    void OnEnable()
    {
        eventStartSubscription = GameEventBus.Subscribe(GameEventBus.EventNames.EventStart);
        eventStartSubscription.On((Params par) => {
            var ev = par.Get<InterpreterEvent>("event")?.Interpreter;

            if (!events.Contains(ev))
                return;

            lastEvent = ev;
        });

        eventEndSubscription = GameEventBus.Subscribe(GameEventBus.EventNames.EventEnd);
        eventEndSubscription.On((Params par) =>
        {
            var ev = par.Get<InterpreterEvent>("event")?.Interpreter;

            if (!events.Contains(ev))
                return;

            // Only the tracked event's own end clears it, so another event in the set ending
            // leaves lastEvent in place.
            if (lastEvent == ev)
                lastEvent = null;
        });
    }

    void OnDisable()
    {
        eventStartSubscription.Off();
        eventEndSubscription.Off();
    }

    [EventCallable]
    public IEnumerator EnsureParallelUniqueEvent()
    {
        Debug.Log("Current Event: "  + lastEvent?.gameObject?.name, lastEvent);

        // Example: with set {A,B,C}, A last started, B running and C idle, B gets StopExecution.
        // The loop yields once each for B and C, so it spans two frames.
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
