/*
 * Inspector settings sent with distance-area messages. SkipAnimation is an auto-property set at
 * runtime and is not serialized by Unity.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public sealed class CameraDistanceParams
{
    public float Distance = -5;
    public Vector2 Offset = Vector2.zero;
    public bool OffsetRelative = true;
    public float Time = 0.5f;
    public Ease Easing = Ease.InOutQuad;

    public bool SkipAnimation { get; set; }
}
