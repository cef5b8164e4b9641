/*
 * Tweens a bound object with DOTween: one child point gives a straight DOMove, and several give a
 * linear DOPath through them in order. Points are resolved as Vector3 through GetParameter, and
 * relative makes them offsets from the starting position. Without async the caller waits for the
 * tween to complete.
 */
using System.Xml;
using DG.Tweening;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class MoveObjectCommand : ICommand
	{
    public string Name { get { return "move_object"; } }

		public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var points = new Vector3[node.ChildNodes.Count];

      for (int i = 0; i < node.ChildNodes.Count; i++)
				points[i] = evaluator.GetParameter<Vector3>(node.ChildNodes[i].InnerText);

			var subject = evaluator.GetParameter<string>(node.Attributes["subject"].Value);

			var agentObject = evaluator.GetBinding<GameObject>(subject);
			var ease = (Ease)node.Attributes["ease"].Value.ToInteger();
      
      Tweener tween;
      if (points.Length == 1)
      {
        tween = agentObject.transform.DOMove(points[0], node.Attributes["time"].Value.ToFloat()).SetEase(ease);
      }
      else
      {
        // The 10 is DOPath's path resolution argument.
        tween = agentObject.transform.DOPath(points, node.Attributes["time"].Value.ToFloat(), PathType.Linear, PathMode.Full3D, 10).SetEase(ease);
      }

			if (node.Attributes["relative"] != null)
        tween.SetRelative(true);

      if (node.Attributes["async"] == null)
        return tween.WaitForCompletion();
			else 
				return null;
    }
  }
}
