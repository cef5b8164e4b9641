/*
 * Pauses the script for the number of seconds given in the node text, using Unity's
 * WaitForSeconds.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class WaitCommand : ICommand
	{
    public string Name { get { return "wait"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return new WaitForSeconds(node.InnerText.ToFloat());
    }
  }
}
