/*
 * Restarts the required DOTweenPath and waits for its tween to complete. The tween is fetched
 * before the restart, and it is what the wait tracks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(DOTweenPath))]
public class TweenPathCallable: MonoBehaviour, IEventCallable
{
    protected DOTweenPath path;

    private void Awake()
    {
        path = GetComponent<DOTweenPath>();
    }

    [EventCallable]
    IEnumerator PlayTweenPath()
    {
		var tween = path.GetTween();
		path.DORestart(true);

		yield return tween.WaitForCompletion();
    }
}
