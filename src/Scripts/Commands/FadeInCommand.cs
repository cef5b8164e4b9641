/*
 * Fades the screen cover in over the element's text in seconds, or 0.5 s when the text is empty.
 * The color comes from the color attribute, or is black when that attribute is absent.
 */
using System.Xml;
using MimeDex.Extensions;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class FadeInCommand : ICommand
    {
        public string Name { get { return "fade_in"; } }

        /**
         * <fade_in color="color" async?>time<fade_in>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            var time = !node.InnerText.IsNullOrEmpty() ? node.InnerText.ToFloat() : .5f;
            var color = (node.Attributes["color"] == null) ? Color.black : node.Attributes["color"].Value.AsColor();
            
            
            // The fade runs on the evaluator. With async, null is returned so the script continues
            // during the fade.
            var coroutine = evaluator.StartCoroutine(Cover.Instance.FadeIn(time, color, true));
            return node.Attributes["async"] != null ? null : coroutine;
        }
    }
}
