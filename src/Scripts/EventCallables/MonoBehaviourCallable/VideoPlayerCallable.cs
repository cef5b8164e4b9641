/*
 * Loads a clip from Resources under Cutscenes, plays it to the end, then releases it. The wait
 * calls poll the same VideoPlayer and treat a non-null clip as playback still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[System.Obsolete("This is an old component, use Addressables instead")]
[RequireComponent( typeof(VideoPlayer))]
public class VideoPlayerCallable: MonoBehaviour, IEventCallable
{
	VideoPlayer videoPlayer;

	private void Awake()
	{
		videoPlayer = GetComponent<VideoPlayer>();
	}

	IEnumerator PlayVideo(string filename)
	{
		string path = "Cutscenes/{0}".FormatWith(filename);
		ResourceRequest request = Resources.LoadAsync<VideoClip>(path);

		yield return new WaitUntil(() => request.isDone);

		videoPlayer.clip = request.asset as VideoClip;
		if (videoPlayer.clip == null)
			yield break;
		videoPlayer.Play();

		// Play can take some frames to start, so waiting for isPlaying first keeps the next wait
		// from ending before playback begins.
		yield return new WaitUntil(() => videoPlayer.isPlaying);
		yield return new WaitWhile(() => videoPlayer.isPlaying);

		videoPlayer.clip = null;
		Resources.UnloadAsset(request.asset);
	}

	[EventCallable]
	IEnumerator WaitVideoTime(string timeString)
	{
		var time = timeString.ToFloat();
		while (videoPlayer.clip != null && videoPlayer.time < time)
			yield return 0;
	}

	[EventCallable]
	IEnumerator WaitComplete()
	{
		yield return new WaitWhile(() => videoPlayer.clip != null);
	}
}
