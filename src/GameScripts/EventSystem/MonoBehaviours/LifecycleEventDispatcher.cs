/*
 * Exposes Unity lifecycle messages as inspector events, so scene objects can react to their own
 * creation, activation, deactivation and destruction.
 */
using UnityEngine;
using UnityEngine.Events;

public class LifecycleEventDispatcher : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent OnTriggerAwake;
    [SerializeField]
    protected UnityEvent OnTriggerStart;
    [SerializeField]
    protected UnityEvent OnTriggerEnable;
    [SerializeField]
    protected UnityEvent OnTriggerDisable;
    [SerializeField]
    protected UnityEvent OnTriggerDestroy;

    private void Awake()
    {
        OnTriggerAwake.Invoke();
    }

    private void Start()
    {
        OnTriggerStart.Invoke();
    }

    /// <summary>
    /// Runs on every activation, including the first, where Unity calls it after Awake and before
    /// Start.
    /// </summary>
    private void OnEnable()
    {
        OnTriggerEnable.Invoke();
    }

    private void OnDisable()
    {
        OnTriggerDisable.Invoke();
    }

    private void OnDestroy()
    {
        OnTriggerDestroy.Invoke();
    }

}
