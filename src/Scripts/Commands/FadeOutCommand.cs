/*
 * Fades the screen cover out over the element's text in seconds, or 0.5 s when the text is empty.
 * The color attribute is used, or black when it is missing.
 */
using System.Xml;
using MimeDex.Extensions;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class FadeOutCommand : ICommand
    {
        public string Name { get { return "fade_out"; } }

        /**
         * <fade_out color="color" async?>time<fade_out>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            var time = !node.InnerText.IsNullOrEmpty() ? node.InnerText.ToFloat() : .5f;
            var color = (node.Attributes["color"] == null) ? Color.black : node.Attributes["color"].Value.AsColor();
            
            // The fade coroutine runs on the evaluator and is returned for waiting unless async is
            // present.
            var coroutine = evaluator.StartCoroutine(Cover.Instance.FadeOut(time, color, true));
            return node.Attributes["async"] != null ? null : coroutine;
        }
    }
}
