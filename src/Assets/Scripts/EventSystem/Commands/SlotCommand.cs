/*
 * Runs the XML node that a module call supplied for the named slot parameter, starting from its
 * first child. An unfilled slot, where GetParameter returns null, is skipped without error.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class SlotCommand : ICommand
	{
    public string Name { get { return "slot"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      return evaluator.StartCoroutine(InnerEvaluate(node, evaluator, translatable));
    }

    private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      var slot = evaluator.GetParameter<XmlNode>(node.InnerText);

      if (slot == null)
        yield break;

      yield return evaluator.Evaluate(slot.FirstChild);
    }
  }
}
