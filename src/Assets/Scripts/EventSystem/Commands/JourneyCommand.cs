/*
 * Walks a bound agent through waypoints, one child node per point, each resolved to a Vector2
 * through GetParameter. Players move through PlayerController.MoveTo. Other agents use PolyNav
 * and, with precise, snap exactly onto each point once its path succeeds. Without async the caller
 * waits for the whole journey.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class JourneyCommand : ICommand
	{
    public string Name { get { return "journey"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var evaluationCoroutine = evaluator.StartCoroutine(StartJourney(node, evaluator));

			if (node.Attributes["async"] == null)
				return evaluationCoroutine;
			else
				return null;
    }

		private IEnumerator StartJourney(XmlNode node, ICommandEvaluator evaluator)
    {
      var subject = node.Attributes["subject"].Value;
      var polynavAgent = evaluator.GetBinding<PolyNavAgent>(evaluator.GetParameter<string>(subject));
      var player = polynavAgent.GetComponent<PlayerController>();

      foreach (XmlNode child in node.ChildNodes)
      {
        // This is checked before each waypoint, so a stop request ends the journey between legs
        // rather than during a move.
        if (evaluator.StopExecution) break;

				var targetPoint = evaluator.GetParameter<Vector2>(child.InnerText);

        if (player == null)
          yield return evaluator.StartCoroutine(GoToPoint(polynavAgent, targetPoint, node.Attributes["precise"] != null));
        else
          yield return evaluator.StartCoroutine(player.MoveTo(targetPoint));
      }
    }

    /// <summary>
    /// The callback records whether the path succeeded. The snap to the exact point happens only
    /// then, after hasPath turns false.
    /// </summary>
    private IEnumerator GoToPoint(PolyNavAgent polynavAgent, Vector2 point, bool precise = true)
    {
			bool pathSuccess = false;
      if (polynavAgent.SetDestination(point, (success) => {pathSuccess = success;}))
      {
        yield return new WaitWhile(() => polynavAgent.hasPath);
        
        if (pathSuccess && precise) 
          polynavAgent.transform.position = point;
      }
			else
			{
        Debug.LogWarningFormat(polynavAgent.gameObject, "Could not find path for {0}", point);
			}
    }
  }
}
