// Stand-in for the Unity engine (UnityEngine.Renderer, UnityEngine.SpriteRenderer): nothing is drawn; the host gives
// the size of the bounds (boundsSize, around the transform's position).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Vector3 boundsSize;

        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, boundsSize);
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
