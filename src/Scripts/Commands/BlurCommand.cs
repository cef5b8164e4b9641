/*
 * Blurs the background in or out over the time attribute in seconds. The shared blur effect's
 * coroutine runs on the evaluator.
 */
using MimeDex.Extensions;
using Game.Effects.PostProcessing;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class BlurCommand : ICommand
    {
        public string Name { get { return "blur"; } }

        /**
         * <blur active? time="time" async?/>
         */
        public YieldInstruction Evaluate(System.Xml.XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            Coroutine coroutine = null;
            // The presence of active selects StartBlur and its absence selects EndBlur. time is
            // read in both branches, so it is required.
            if (node.Attributes["active"] != null)
                coroutine = evaluator.StartCoroutine(BackgroundBlurEffect.Instance.StartBlur(node.Attributes["time"].Value.ToFloat()));
            else
                coroutine = evaluator.StartCoroutine(BackgroundBlurEffect.Instance.EndBlur(node.Attributes["time"].Value.ToFloat()));
            // Without async, the coroutine is returned so the script waits for the blur to finish.
            return node.Attributes["async"] == null ? coroutine : null;
        }
    }
}
