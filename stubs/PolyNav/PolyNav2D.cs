// Stand-in for the PolyNav 2D plug-in (PolyNav2D, global namespace): the navigation map, here always empty, so every
// point is valid and every line of sight is clear.
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
    static PolyNav2D current;

    // The map of the scene: the last one that woke up, or a new empty one.
    internal static PolyNav2D Current
    {
        get
        {
            if (!current) current = new GameObject("PolyNav2D").AddComponent<PolyNav2D>();
            return current;
        }
    }

    void Awake()
    {
        current = this;
    }

    public bool CheckLOS(Vector2 posA, Vector2 posB)
    {
        return true;
    }

    public bool PointIsValid(Vector2 point)
    {
        return true;
    }
}
