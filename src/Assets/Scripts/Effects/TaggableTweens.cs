/*
 * Specializes TaggableItem for DOTween tweeners, giving the base class a callback that kills a
 * tween.
 */
using DG.Tweening;
using UnityEngine;

public class TaggableTweens : TaggableItem<Tweener>
{
    public TaggableTweens() : base(t => t.Kill())
    {

    }
}
