/*
 * Filters 2D trigger enter, stay and exit messages and forwards matching colliders to events set
 * in the inspector. All three handlers use the same test: a collider passes when its layer is in
 * Layers or its tag appears in Tags.
 */
using UnityEngine;

public class Collider2DEventDispatcher : MonoBehaviour
{
    [SerializeField]
    protected LayerMask Layers;
    [SerializeField]
    protected string[] Tags;
    [SerializeField]
    protected Collider2DEvent OnTriggerEntered2D;
    [SerializeField]
    protected Collider2DEvent OnTriggerExited2D;
    [SerializeField]
    protected Collider2DEvent OnTriggerStayed2D;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Either condition alone is enough, so an empty Tags array leaves only the layer check.
        if (Layers.Contains(collision.gameObject.layer) || System.Array.IndexOf(Tags, collision.tag) != -1)
        {
            OnTriggerEntered2D.Invoke(collision);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (Layers.Contains(collision.gameObject.layer) || System.Array.IndexOf(Tags, collision.tag) != -1)
        {
            OnTriggerStayed2D.Invoke(collision);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Layers.Contains(collision.gameObject.layer) || System.Array.IndexOf(Tags, collision.tag) != -1)
        {
            OnTriggerExited2D.Invoke(collision);
        }
    }
}
