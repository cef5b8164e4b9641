/*
 * Moves this object along named waypoint journeys and controls its PolyNavAgent by name. StartPath
 * visits the points in order and waits for each move to finish before the next. It hands moves to
 * a PlayerController when the GameObject has one; otherwise it sets the agent's destination
 * itself. The speed calls change maxSpeed, and ResetPathfinder restores the value read in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[RequireComponent( typeof(PolyNavAgent))]
public class MoveCharacterCallable : MonoBehaviour, IEventCallable
{
    [Serializable]
    public class Journey
    {
        public string Name;
        [DraggablePoint(DraggablePoint.Refs.Global)]
        public Vector2[] Points;
    }

    [SerializeField]
    protected Journey[] Journeys;

    PolyNavAgent polynavAgent;
    /// <summary>
    /// Awake overwrites this with the agent's configured maxSpeed, which ResetPathfinder later
    /// restores.
    /// </summary>
    float initialSpeed = 2;

    void Awake()
    {
        polynavAgent = GetComponent<PolyNavAgent>();
        initialSpeed = polynavAgent.maxSpeed;
    }

    IEnumerator StartPath(string journeyName)
    {
        // The agent is enabled before the lookup, so it stays enabled even when the journey name
        // is missing.
        polynavAgent.enabled = true;

        var journey = Array.Find(Journeys, e => e.Name == journeyName);

        if (journey != null)
        {
            var player = GetComponent<PlayerController>();
            foreach (var point in journey.Points)
            {
                if (player == null)
                {
                    yield return StartCoroutine(MoveToPoint(point));
                }
                else
                {
                    yield return StartCoroutine(player.MoveTo(point));
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogErrorFormat(this, "Missing journey {0}", journeyName);
        }
        yield return 0;
    }
	
	[EventCallable]
    IEnumerator PathfinderSpeed(string speed)
    {
        polynavAgent.maxSpeed = speed.ToFloat();
        yield return 0;
    }

    [EventCallable]
    IEnumerator StopPathfinder()
    {
        polynavAgent.Stop();
        // SendMessage reaches every component on this GameObject that has an OnDestinationReached
        // method, and DontRequireReceiver keeps it silent when none has one.
        gameObject.SendMessage("OnDestinationReached", SendMessageOptions.DontRequireReceiver);

        yield return 0;
    }

    [EventCallable]
    IEnumerator ResetPathfinder()
    {
        polynavAgent.maxSpeed = initialSpeed;
        yield return 0;
    }

    [EventCallable]
    IEnumerator WaitPathfinder()
    {
        while (polynavAgent.hasPath)
            yield return 0;
    }

    
    [EventCallable]
    IEnumerator WaitPathfinderDistance(string distance)
    {
        float distanceFloat = distance.ToFloat();
        while (polynavAgent.hasPath)
        {
            // Ends once the remaining distance is at or under the threshold, or when the path is
            // gone. For example, "1.5" keeps waiting at 3 and ends at 1.2.
            if (polynavAgent.remainingDistance <= distanceFloat)
            {
                Debug.Log(polynavAgent.remainingDistance);
                break;
            }

            yield return 0;
        }
    }

    IEnumerator MoveToPoint(Vector2 point)
    {
        if (!polynavAgent.SetDestination(point))
        {
            Debug.LogWarningFormat(this, "Count not find path for {0}", point);
        }
        // Waits while the agent reports a path, so a failed destination only warns and the journey
        // moves on.
        yield return new WaitWhile(() => polynavAgent.hasPath);
    }
}
