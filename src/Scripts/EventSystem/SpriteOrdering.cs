/*
 * Sets the renderer's sorting order every frame, in the editor too, from its world y, so lower
 * sprites draw in front. baseZ shifts the order and can be set by events.
 */
using System.Collections;
using UnityEngine;

namespace MimeDex.EventSystem
{
  /// Offset sprites based on y orders them back to front
  [ExecuteAlways]
  public class SpriteOrdering : MonoBehaviour, IEventCallable
  {
    [Range(0.0f, 1.0f)][SerializeField] protected float BoundsAnchor = 0.5f;
    [SerializeField] protected int baseZ;

    private Renderer orderingRenderer;
    private int defaultBaseZ;

    private void Start()
    {
      this.orderingRenderer = this.GetComponent<Renderer>();
      this.defaultBaseZ = this.baseZ;
    }

    private void Update()
    {
      var bottomY = this.orderingRenderer.bounds.size.y * this.BoundsAnchor;
      // For bounds height 2, anchor 0.5, y 3 and baseZ 0, the order is -round(0 + (3-1)*100) =
      // -200.
      this.orderingRenderer.sortingOrder =
        Mathf.RoundToInt(-this.baseZ + (this.transform.position.y - bottomY) * 100.0f) * -1;
    }

    public void SetBase(int value)
    {
      this.baseZ = value;
    }

    public void ResetBase()
    {
      this.baseZ = this.defaultBaseZ;
    }

    [EventCallable]
    private IEnumerator SetBaseZ(string value)
    {
      this.SetBase(value.ToInteger());
      yield return 0;
    }
  }
}
