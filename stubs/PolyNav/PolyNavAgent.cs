// Stand-in for the PolyNav 2D plug-in (PolyNavAgent, global namespace): with no obstacle map the path is the straight line
// to the goal, walked at maxSpeed in Update; the agent sends PolyNav's messages to its GameObject.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;
    [SerializeField] float stoppingDistance = 0.1f;

    bool moving;
    Vector2 goal;
    Action<bool> reachedCallback;

    public PolyNav2D polyNav => PolyNav2D.Current;

    public bool hasPath => moving;

    // The last goal asked for; kept after arriving or stopping.
    public Vector2 primeGoal { get; set; }

    public Vector2 nextPoint => moving ? goal : (Vector2)transform.position;

    public float remainingDistance => moving ? (goal - (Vector2)transform.position).magnitude : 0;

    public Vector2 movingDirection
    {
        get
        {
            if (!moving) return Vector2.zero;
            var delta = goal - (Vector2)transform.position;
            float length = delta.magnitude;
            return length > 0 ? delta / length : Vector2.zero;
        }
    }

    public bool SetDestination(Vector2 goal)
    {
        return SetDestination(goal, null);
    }

    // Every point is reachable on an empty map: the path starts at once and the callback is told true on arrival.
    public bool SetDestination(Vector2 goal, Action<bool> callback)
    {
        primeGoal = goal;
        this.goal = goal;
        moving = true;
        reachedCallback = callback;
        gameObject.SendMessage("OnNavigationStarted", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public void Stop()
    {
        moving = false;
        reachedCallback = null;
    }

    void Update()
    {
        if (!moving) return;
        var position = transform.position;
        var delta = goal - (Vector2)position;
        float distance = delta.magnitude, step = maxSpeed * Time.deltaTime;
        if (distance - step > stoppingDistance)
        {
            transform.position = new Vector3(position.x + delta.x / distance * step, position.y + delta.y / distance * step, position.z);
            return;
        }
        transform.position = new Vector3(goal.x, goal.y, position.z);
        // the straight path's only point is the goal
        gameObject.SendMessage("OnNavigationPointReached", SendMessageOptions.DontRequireReceiver);
        var callback = reachedCallback;
        Stop();
        if (callback != null) callback(true);
        gameObject.SendMessage("OnDestinationReached", SendMessageOptions.DontRequireReceiver);
    }
}
