/*
 * Watches a condition expression and fires OnActive when it turns true and OnInactive when it
 * turns false. Awake evaluates it once and fires one event to set the starting state. After that,
 * Refresh fires only when the result differs from the cached conditionValid. UpdateType chooses
 * whether Refresh runs every frame or on each GameStateHandler state change.
 */
using MimeDex.EventSystem;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Event that triggers events on condition true and condition false
/// </summary>
public class ConditionEventDispatcher : MonoBehaviour, IRefreshable
{
    [EventCondition(EvaluationTypes.Condition)]
    public string Condition;

    public UpdateTypes UpdateType;

    public UnityEvent OnActive;
    public UnityEvent OnInactive;

    bool conditionValid;

    void Awake()
    {
        conditionValid = ConditionParser.ParseExpression(Condition, true);
        if (conditionValid)
        {
            OnActive.Invoke();
        } else
        {
            OnInactive.Invoke();
        }
    }

    private void OnEnable()
    {
        // Catches any change that happened while the component was disabled.
        Refresh();
        GameStateHandler.StateChanged += StateChanged;
    }

    private void OnDisable()
    {
        // Unsubscribing keeps the static event from calling back into a disabled or destroyed
        // component.
        GameStateHandler.StateChanged -= StateChanged;
    }

    private void Update()
    {
        if (UpdateType == UpdateTypes.Continuous)
        {
            Refresh();
        }
    }

    private void StateChanged(GAMESTATES value, GAMESTATES oldValue)
    {
        if (UpdateType == UpdateTypes.EventFinish)
        {
            Refresh();
        }
    }

    public void Refresh()
    {
        var result = ConditionParser.ParseExpression(Condition, true);
        // An unchanged result fires nothing, so repeated evaluations never fire the same event
        // twice in a row.
        if(result == conditionValid)
        {
            return;
        }
        conditionValid = result;
        if (conditionValid)
        {
            OnActive.Invoke();
        }
        else
        {
            OnInactive.Invoke();
        }
    }

    public enum UpdateTypes
    {
        EventFinish,
        Continuous
    }
}
