/*
 * Points the main camera's follow component at a bound GameObject. The camera moves over the time
 * attribute (default 1 s) with InOutQuad easing.
 */
using DG.Tweening;
using MimeDex.Extensions;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class CenterCommand : ICommand
    {
        public string Name { get { return "center"; } }

        public const float DEFAULT_TIME = 1f;
        public const Ease DEFAULT_EASE = Ease.InOutQuad;
        
        /**
         * <center time="time" async?>target</center>
         */
        public YieldInstruction Evaluate(System.Xml.XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            var target = node.InnerText;
            var camera = Camera.main.GetComponent<CameraFollow>();
            // Blank text detaches the camera at once, with no tween and nothing to wait for.
            if (target.IsBlank())
            {
                camera.subject = null;
                return null;
            }
            
            var subject = evaluator.GetBinding<GameObject>(target, true);
            var time = node.Attributes["time"] != null
                ? node.Attributes["time"].Value.ToFloat()
                : DEFAULT_TIME;
            var coroutine = evaluator.StartCoroutine(camera.SetSubject(subject, time, DEFAULT_EASE));
            
            // With async, null is returned so the script goes on while the camera moves. Otherwise
            // the camera's coroutine is waited on.
            if (node.Attributes["async"] != null)
                return null;
            return coroutine;
        }
    }
}
