/*
 * Loads scenes and carries a Params set across the load for the new scene to read. Teleport
 * soft-resets the game state, stores the params and sets the requested game state, then loads the
 * scene synchronously through LightTeleport. The params remain until Reset is called. LoadScene is
 * a separate asynchronous loader that reports progress through OnLoadProgress.
 */
using System;
using System.Collections;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TeleportManager
{

    private static Params teleportParams;
    /// <summary>
    /// Both accessors tolerate absent params. Param returns default(T) when the params or the key
    /// are missing.
    /// </summary>
    public static bool HasParam(string name) => teleportParams != null && teleportParams.ContainsKey(name);
    public static T Param<T>(string name) => (teleportParams == null || !teleportParams.ContainsKey(name)) ? default(T) : teleportParams.Get<T>(name);

	public static Action<float> OnLoadProgress = f => {};

    public static void Reset()
    {
        teleportParams = null;
    }

    static IEnumerator LoadScene(string mapName, Action onload = null)
    {
        var async = SceneManager.LoadSceneAsync(mapName);
        async.allowSceneActivation = false;
        // With activation held back, Unity's async load progress stops at 0.9. The first half of
        // the reported range maps 0 to 0.9 onto 0 to 0.5, so a progress of 0.45 reports 0.25.
        while (async.progress < 0.9f)
        {
            var progress = 0.5f * async.progress / 0.9f;
            OnLoadProgress(progress);
            Debug.Log($"<Loading Map : {(100 * progress).ToString("F0")}>");
            yield return null;
        }
        
        var perc = 0.5f;
        while (!async.isDone)
        {
            yield return null;
            // After one frame, the value eases 5% of the way to 1, so 0.5 becomes 0.525. Since
            // progress is already at least 0.9 here, the loop then runs onload, allows activation
            // and exits.
            perc = Mathf.Lerp(perc, 1, 0.05f);
            OnLoadProgress(perc);
            Debug.Log($"<Loading Map : {(100 * perc).ToString("F0")}>");
            if (async.progress >= 0.9f)
            {

                Debug.Log("<Loading Complete : 100>");
                onload?.Invoke();
                async.allowSceneActivation = true;
                break;
            }
        }
    }

    public static YieldInstruction LightTeleport(string mapName, Action onload = null)
    {
        // onload runs before the synchronous load is requested, so Teleport's params and state are
        // in place when the new scene starts. Null is returned, leaving nothing to wait on.
        onload?.Invoke();
        SceneManager.LoadScene(mapName);
        return null;
    }
        
    public static YieldInstruction Teleport(string mapName, Params parameters = null,
                                            GAMESTATES state = GAMESTATES.NONE)
    {
        return LightTeleport(mapName, () =>
        {
            GameStateHandler.Instance.SoftReset();
            teleportParams = parameters;
            GameStateHandler.Instance.State = state;
        });
    }
}
