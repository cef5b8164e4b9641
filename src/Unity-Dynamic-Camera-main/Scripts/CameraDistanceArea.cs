/*
 * Each frame, checks whether the player's position lies inside this object's Collider2D. On entry
 * or exit, it sends the main camera OnEnterDistanceArea or OnExitDistanceArea with the shared
 * Params instance. Disabling the object while the player is inside sends the exit, so the camera
 * is not left with this area's settings.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class CameraDistanceArea : MonoBehaviour
{
    [SerializeField]
    protected CameraDistanceParams Params;

    Collider2D collider;
    bool wasOverlapping;
    int firstFrameCount;


    protected Vector3 CameraPosition => Camera.main.transform.position;
    protected Vector3 PlayerPosition => Globals.Player.transform.position;

    void Start()
    {
        collider = GetComponent<Collider2D>();
        firstFrameCount = Time.frameCount;
    }

    void OnDisable()
    {
        if (wasOverlapping)
        {
            if (Camera.main != null)
            {
                Camera.main.gameObject.SendMessage("OnExitDistanceArea", Params, SendMessageOptions.DontRequireReceiver);
            }
            wasOverlapping = false;
        }
    }

    void Update()
    {
        bool overlapping = collider.OverlapPoint(PlayerPosition);
        // True only on the first Update, which runs in the same frame as Start. A player already
        // inside on load therefore gets an entry flagged to skip animation.
        Params.SkipAnimation = firstFrameCount == Time.frameCount;

        if (wasOverlapping && !overlapping)
        {
            Camera.main.gameObject.SendMessage("OnExitDistanceArea", Params, SendMessageOptions.DontRequireReceiver);
        }
        else if (!wasOverlapping && overlapping)
        {
            Camera.main.gameObject.SendMessage("OnEnterDistanceArea", Params, SendMessageOptions.DontRequireReceiver);
        }

        wasOverlapping = overlapping;
    }
}
