/*
 * Runs the first child of an if node when its condition holds. Otherwise it scans the following
 * sibling nodes for an elseif whose condition holds, or for an else, and runs at most one branch.
 * Each condition attribute is resolved through GetParameter before ConditionParser reads it.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class IfCommand : ICommand
	{
    public string Name { get { return "if"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      return evaluator.StartCoroutine(InnerEvaluate(node, evaluator, translatable));
    }

    private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      var conditionText = evaluator.GetParameter<string>(node.Attributes["condition"].Value);
      var condition = ConditionParser.ParseExpression(conditionText);

			if (condition)
      {
        yield return evaluator.Evaluate(node.FirstChild);
      }
      else
      {
        var nextSibling = node.NextSibling;
        // The chain ends at the first sibling named neither elseif nor else, or as soon as one
        // branch has run.
        while (nextSibling != null)
        {
          if (nextSibling.Name == "elseif")
          {
            conditionText = evaluator.GetParameter<string>(nextSibling.Attributes["condition"].Value);
            condition = ConditionParser.ParseExpression(conditionText);
            if (condition)
            {
              yield return evaluator.Evaluate(nextSibling.FirstChild);
              break;
            }
            nextSibling = nextSibling.NextSibling;
            continue;
          }
          else if (nextSibling.Name == "else")
          {
            yield return evaluator.Evaluate(nextSibling.FirstChild);
            break;
          }

          break;
        }
      }
    }
  }
}
