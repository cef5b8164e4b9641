/*
 * Writes the node text and the current page ID to the Unity console with an [EVENTS] prefix, and
 * returns null so the script goes on without waiting.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class LogCommand : ICommand
	{
    public string Name { get { return "log"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			Debug.LogFormat(evaluator as Object, "[EVENTS] {0}\n\nPage ID: {1}", node.InnerText, evaluator.CurrentPageID);

      return null;
    }
  }
}
