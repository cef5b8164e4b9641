/*
 * Marks where the player appears when a scene is entered by teleport. In Awake, if the game state
 * is TELEPORTING and the "spawnPoint" parameter equals this object's name, it places the player at
 * SpawnPoint relative to itself. Then it either walks the player to ArrivalPoint or ends the
 * teleport state at once; either way the state returns to NONE. The Teleport event command splits
 * its comma-separated argument string, turns it into Params and calls TeleportManager.Teleport in
 * the TELEPORTING state.
 */
using MimeDex.EventSystem;
using MimeDex.Extensions;
using System.Collections;
using UnityEngine;

public class TeleportSpawnPoint : MonoBehaviour, IEventCallable
{
    /// <summary>
    /// SpawnPoint and ArrivalPoint are offsets from this object's position, not world coordinates.
    /// </summary>
    [DraggablePoint()]
    [SerializeField] protected Vector2 SpawnPoint;

    [SerializeField] protected bool HasArrival = true;
    [DraggablePoint()]
    [SerializeField] protected Vector2 ArrivalPoint;

    private void Awake()
    {
        if (Global<GameStateHandler>.Instance.State != GAMESTATES.TELEPORTING)
            return;
        // When several spawn points exist in a scene, only the one whose name matches acts; the
        // rest return.
        if (TeleportManager.Param<string>("spawnPoint") != gameObject.name)
            return;

        // For an object at (10,5) with SpawnPoint (0,-1), the player goes to (10,4) and keeps its
        // own z.
        Vector2 spawnPoint = SpawnPoint + (Vector2)transform.position;
        Globals.Player.transform.position = new Vector3(spawnPoint.x, spawnPoint.y, Globals.Player.transform.position.z);

        // With an arrival walk, AnimateArrival clears the teleport state once the walk ends;
        // without one, it is cleared here.
        if (HasArrival)
            StartCoroutine(AnimateArrival());
        else
            Global<GameStateHandler>.Instance.State = GAMESTATES.NONE;
    }

    private IEnumerator AnimateArrival()
    {
        Vector2 position = ArrivalPoint + (Vector2)transform.position;
        // Turns the player toward the arrival point before any movement starts.
        Globals.Player.GetComponent<CharacterMovementController>().OnUpdateDirection(position - (Vector2)Globals.Player.transform.position);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        PlayerController player = Globals.Player.GetComponent<PlayerController>();
        // Uses the pathfinding MoveTo; the state stays TELEPORTING until it finishes, so the
        // player's direction comes from position deltas.
        yield return StartCoroutine(player.MoveTo(position));
        Global<GameStateHandler>.Instance.State = GAMESTATES.NONE;
    }

    [EventCallable()]
    private IEnumerator Teleport(string arguments)
    {
        // For "A,B,stayBlack=true", "A" is the first argument to Teleport, "B" becomes spawnPoint,
        // and stayBlack becomes true. Pieces are not trimmed, so "A, B" gives " B", which matches
        // no object name.
        string[] parameters = arguments.Split(',');
        yield return TeleportManager.Teleport(parameters[0], ParseParams(parameters), GAMESTATES.TELEPORTING);
    }

    private Params ParseParams(string[] parameters)
    {
        // With only the first piece, an empty Params is returned.
        if (parameters.Length == 1)
            return Params.Put();
        Params parsedParams = Params.Put();
        for (int i = 1; i < parameters.Length; i++)
        {
            string[] param = parameters[i].Split('=');
            // Pieces with "=" become key/value pairs, and only the second part is kept, so "a=b=c"
            // stores "b". Pieces without "=" set spawnPoint, and a later one overwrites an earlier
            // one.
            if (param.Length > 1)
            {
                switch (param[0])
                {
                    case "stayBlack":
                        // stayBlack and freeCamera become booleans, true only for the exact string
                        // "true"; other keys stay strings.
                        parsedParams[param[0]] = (param[1] == "true");
                        break;
                    case "freeCamera":
                        parsedParams[param[0]] = (param[1] == "true");
                        break;
                    default:
                        parsedParams[param[0]] = param[1];
                        break;
                }
            }
            else
            {
                parsedParams["spawnPoint"] = parameters[i];
            }
        }

        return parsedParams;
    }
}
