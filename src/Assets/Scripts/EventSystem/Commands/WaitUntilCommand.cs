/*
 * Resolves the node text to a condition string once, then parses and tests that string with
 * ConditionParser every frame until it is true.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class WaitUntilCommand : ICommand
	{
    public string Name { get { return "wait_until"; } }

		public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return evaluator.StartCoroutine(Wait(evaluator.GetParameter<string>(node.InnerText)));
    }

		private IEnumerator Wait(string condition)
		{
			yield return new WaitUntil(() => ConditionParser.ParseExpression(condition));
		}
  }
}
