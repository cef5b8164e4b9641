/*
 * Evaluates only the element's first child inside a coroutine on the evaluator. The coroutine is
 * returned, so the script waits for whatever that child yields.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class CommentCommand : ICommand
    {
        public string Name { get { return "comment"; } }

        /**
         * <comment>text<comment>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            return evaluator.StartCoroutine(InnerEvaluate(node, evaluator, translatable));
        }

        private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
        {
            // Any siblings after the first child are never evaluated.
            yield return evaluator.Evaluate(node.FirstChild);
        }
    }
}
