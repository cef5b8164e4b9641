/*
 * Repeats the loop body until the evaluator's Nesting moves away from the level this loop claimed,
 * or until StopExecution is raised.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class LoopCommand : ICommand
	{
    public string Name { get { return "loop"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      return evaluator.StartCoroutine(InnerEvaluate(node, evaluator));
    }

    private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator)
    {
      // Each loop claims a new Nesting level, and anything that changes Nesting away from that
      // level ends this loop. BackToLoop is cleared after every pass.
      evaluator.Nesting++;
      var currentNesting = evaluator.Nesting;
      while (evaluator.Nesting == currentNesting && !evaluator.StopExecution)
      {
        yield return evaluator.Evaluate(node.FirstChild);
				evaluator.BackToLoop = false;
      }
    }
  }
}
