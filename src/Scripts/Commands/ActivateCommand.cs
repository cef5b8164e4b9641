/*
 * Handles the "activate" script command. It resolves the element's text to a bound Unity object
 * and switches that object on or off. The presence of an active attribute is the only flag; its
 * value is never read.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class ActivateCommand : ICommand
    {
        public string Name { get { return "activate"; } }

        /**
         * <activate active?>Object</activate>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            var target = evaluator.GetBinding<UnityEngine.Object>(node.InnerText, true);
            if (target == null)
            {
                Debug.LogError("Target is NULL", evaluator.gameObject);
                return null;
            }
            // A GameObject is toggled with SetActive and a Behaviour through enabled. Any other
            // Object type is only logged. Every path returns null, so the script never waits on
            // this command.
            if (target is GameObject)
                (target as GameObject).SetActive(node.Attributes["active"] != null);
            else if (target is Behaviour)
                (target as Behaviour).enabled = node.Attributes["active"] != null;
            else
                Debug.LogErrorFormat(evaluator.gameObject, "Target is of invalid type {0}", target);
            return null;
        }
    }
}
