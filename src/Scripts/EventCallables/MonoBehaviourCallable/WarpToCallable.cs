/*
 * Teleports this object to named inspector positions, and can return it to where it stood at
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class WarpToCallable : MonoBehaviour, IEventCallable
{
    [Serializable]
    public class WarpPosition
    {
        public string Name;
        [DraggablePoint(DraggablePoint.Refs.Global)]
        public Vector3 Position;
    }

    public WarpPosition[] WarpPoints;

    Vector3 initialPosition;

    private void Awake()
    {
        initialPosition = transform.position;
    }

	IEnumerator WarpTo(string positionName)
    {
        var option = WarpPoints.FirstOrDefault(e => e.Name == positionName);

        if (option != null)
        {
            var mapEvent = GetComponent<MapEvent>();
            // When a MapEvent is present, the warp goes through its WarpToPosition; otherwise the
            // transform is set directly.
            if (mapEvent)
            {
                mapEvent.WarpToPosition(option.Position);
            }
            else
            {
                transform.position = option.Position;
            }
        }
        else
        {
            // An unknown name logs but still yields one frame.
            Debug.LogErrorFormat(this, "No such position {0}", positionName);
        }

        yield return 0;
    }

	[EventCallable]
	IEnumerator ResetWarp()
    {
        // The reset always sets the transform directly, even when a MapEvent is present.
        transform.position = initialPosition;
        yield return 0;
    }

}
