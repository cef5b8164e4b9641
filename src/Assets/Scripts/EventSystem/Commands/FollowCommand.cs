/*
 * Moves a bound agent toward a bound target object, through PlayerController.MoveTo when the agent
 * has one and through PolyNav pathing otherwise. A static AttractionPoint, when set, replaces the
 * destination for every follow. With a distance attribute the agent stops short of the target, and
 * it does not move at all if it is already closer than that distance.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class FollowCommand : ICommand
	{
    /// <summary>
    /// This is shared by all follow commands, and while it has a value the distance calculation is
    /// skipped.
    /// </summary>
    public static Vector2? AttractionPoint { get; set; }

    public string Name { get { return "follow"; } }

		public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var coroutine = evaluator.StartCoroutine(FollowTarget(node, evaluator));

			// With async the coroutine keeps running, but the caller does not wait for it.
			if (node.Attributes["async"] != null)
				return null;

			return coroutine;
    }

		private IEnumerator FollowTarget(XmlNode node, ICommandEvaluator evaluator)
    {
      var subject = node.Attributes["subject"].Value;

			var polynavAgent = evaluator.GetBinding<PolyNavAgent>(evaluator.GetParameter<string>(subject));
			var target = evaluator.GetBinding<GameObject>(node.Attributes["target"].Value);
      var player = polynavAgent.GetComponent<PlayerController>();

      var destination = (Vector2)target.transform.position;
			if (node.Attributes["distance"] != null)
			{
				if (!AttractionPoint.HasValue)
				{
					var distance = evaluator.GetParameter<float>(node.Attributes["distance"].Value);
					var arrivalOffset = node.Attributes["arrivalOffset"] != null ? evaluator.GetParameter<float>(node.Attributes["arrivalOffset"].Value) : distance;
					
					var point = (Vector2)polynavAgent.transform.position;
					var delta = (Vector2)target.transform.position - point;
					var deltaDistance = delta.magnitude;

					if (deltaDistance < distance)
						yield break;

					var angle = Mathf.Atan2(delta.y, delta.x);
					// The destination lies on the line to the target, arrivalOffset short of it.
					// For example, a target 10 units away with distance 3 and no arrivalOffset
					// gives a point 7 units along that line.
					destination = point + new Vector2((deltaDistance - arrivalOffset) * Mathf.Cos(angle), (deltaDistance - arrivalOffset) * Mathf.Sin(angle));
				}
			}

			if (AttractionPoint.HasValue)
				destination = AttractionPoint.Value;

			if (player == null)
				yield return evaluator.StartCoroutine(GoToPoint(polynavAgent, destination));
			else
				yield return evaluator.StartCoroutine(player.MoveTo(destination));

		}

    private IEnumerator GoToPoint(PolyNavAgent polynavAgent, Vector2 point)
    {
			// Pathing is skipped when the agent's primeGoal already equals this point.
			if (polynavAgent.primeGoal == point)
				yield break;

      if (!polynavAgent.SetDestination(point))
        Debug.LogWarningFormat(polynavAgent.gameObject, "Count not find path for {0}", point);

      yield return new WaitWhile(() => polynavAgent.hasPath);
    }
  }
}
