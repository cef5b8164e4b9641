/*
 * Sets the screen cover's color instantly, using the element's text, or black when the text is
 * empty.
 */
using System.Xml;
using MimeDex.Extensions;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class FadeResetCommand : ICommand
    {
        public string Name { get { return "fade_reset"; } }

        /**
         * <fade_reset>color<fade_reset>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            // Stopping the cover's coroutines first cancels any running fade, so it cannot
            // overwrite the color set next.
            Cover.Instance.StopAllCoroutines();
            Cover.Instance.SetColor(node.InnerText.IsNullOrEmpty() ? Color.black : node.InnerText.AsColor(true));
            return null;
        }
    }
}
