/*
 * Evaluates the element's first child without waiting on it. Whatever instruction that child
 * returns is stored as a temporary named "async_binding_" plus the required id attribute; for
 * example, id "door" gives "async_binding_door".
 */
using MimeDex.Extensions;
using UnityEngine;
using XmlNode = System.Xml.XmlNode;

namespace MimeDex.EventSystem
{
    public class AsyncCommand : ICommand
    {
        public string Name { get { return "async"; } }

        /**
         * <async id="etc">...</async>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            evaluator.SetTemporary("async_binding_{0}".FormatWith(node.Attributes["id"].Value), evaluator.Evaluate(node.FirstChild));
            return null;
        }
    }
}
