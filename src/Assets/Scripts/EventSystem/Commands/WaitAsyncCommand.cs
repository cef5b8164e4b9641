/*
 * Waits on the Coroutine the evaluator holds as a temporary under async_binding_ followed by the
 * node text. For example, the text walk reads async_binding_walk.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class WaitAsyncCommand : ICommand
	{
    public string Name { get { return "wait_async"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
		{
			return evaluator.StartCoroutine(WaitRoutine(node, evaluator, translatable));
		}

		private IEnumerator WaitRoutine(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
		{
			yield return evaluator.GetTemporary<Coroutine>($"async_binding_{node.InnerText}");
		}
  }
}
