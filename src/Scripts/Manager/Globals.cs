/*
 * A singleton that keeps the mouse disabled at startup and after every active scene change. It
 * also caches lookups of the player container and its Player child, found by absolute hierarchy
 * path.
 */
using DG.Tweening;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using Game.Effects.PostProcessing;
using UnityEngine;

public class Globals : Global<Globals>
{
    private static GameObject playerSprite;
    private static GameObject player;
    
    public override void Awake()
    {
        base.Awake();
        IControl.EnsureMouseDisabled();
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += SceneChanged;
    }

    void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= SceneChanged;
    }
    
    private static void SceneChanged(UnityEngine.SceneManagement.Scene from, 
        UnityEngine.SceneManagement.Scene to)
    {
        IControl.EnsureMouseDisabled();
    }

    /// <summary>
    /// The cached object is looked up again whenever it compares equal to null. By Unity's object
    /// comparison this includes after it is destroyed, for example by a scene load.
    /// </summary>
    public static GameObject PlayerSprite => 
        playerSprite != null ? playerSprite : playerSprite = GameObject.Find("/PlayerContainer/Player");
    public static GameObject Player => 
        player != null ? player : player = GameObject.Find("/PlayerContainer");
    
}
