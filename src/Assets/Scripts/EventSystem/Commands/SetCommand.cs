/*
 * Resolves the operation attribute through GetParameter, parses it as an assignment with
 * ConditionParser and applies it at once, returning null so no frame passes.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class SetCommand : ICommand
	{
    public string Name { get { return "set"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var operation = evaluator.GetParameter<string>(node.Attributes["operation"].Value);
      var assignment = ConditionParser.ParseAssignment(operation);
      assignment.Evaluate();

      return null;
    }
  }
}
