/*
 * Exposes camera actions by name and forwards each one to the shared CameraFollow.Instance. It
 * yields that call's result, so the caller waits for the move to finish. Z moves and size changes
 * come from inspector presets looked up by name. The subject calls still run but log an error
 * every time they are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

public class CameraCallable : MonoBehaviour, IEventCallable
{
	[Serializable]
	public class CameraPosition
	{
		public string Name;
		public float Z;
		public float Time;
		public Ease Easing;
	}

	[Serializable]
	public class CameraSize
	{
		public string Name;
		[DraggablePoint(DraggablePoint.Refs.Global)]
		public Rect Size;
	}

	[SerializeField]
	protected CameraPosition[] ZPositions;

	[SerializeField]
	protected CameraSize[] Sizes;

	[EventCallable]
	IEnumerator CameraToSubject(string parameters)
	{
		UnityEngine.Debug.LogErrorFormat(this, "CameraToSubject Deprecated! Use Center. Parameters: {0}", parameters);

		var parms = parameters.Split(',');
		string id = parms[0];
		// Parameters are "id" or "id,seconds". For example, "Door,2" finds the object named Door
		// and uses 2 as parsed by ToFloat, while "Door" alone uses 1 second.
		float sec = parms.Length > 1 ? parms[1].ToFloat() : 1;

		yield return CameraFollow.Instance.SetSubject(GameObject.Find(id), sec, Ease.InOutQuad);
	}

    [EventCallable]
	IEnumerator CameraNoSubject()
	{
		UnityEngine.Debug.LogError("CameraNoSubject Deprecated!", this);
        CameraFollow.Instance.subject = null;
		yield return 0;
	}

	[EventCallable]
	IEnumerator CameraShake(string seconds)
	{
		yield return CameraFollow.Instance.Shake(seconds.ToFloat());
	}

	IEnumerator SetCameraZ(string positionName)
	{
		var option = Array.Find(ZPositions, e => e.Name == positionName);
		if (option != null)
		{
			yield return CameraFollow.Instance.MoveZTo(option.Z, option.Time, option.Easing);
		}
		else
		{
			// Unlike the other lookups here, this one throws. Because the method is an iterator,
			// the exception surfaces on the first step of enumeration, not when the method is
			// called.
			throw new Exception($"No such z position {positionName}");
		}
	}

	IEnumerator CameraSetSize(string sizeName)
	{
		var option = Array.Find(Sizes, e => e.Name == sizeName);
		if (option != null)
		{
			// Size changes always take a fixed 0.5 seconds.
			yield return CameraFollow.Instance.SetSize(option.Size, 0.5f);
		}
		else
		{
			throw new Exception($"No such size {sizeName}");
		}
	}
}
