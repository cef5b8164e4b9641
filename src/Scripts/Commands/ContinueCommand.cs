/*
 * Jumps back to the enclosing loop. It sets BackToLoop and returns a BreakInstruction, but unlike
 * break it leaves the nesting depth unchanged.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class ContinueCommand : ICommand
    {
        public string Name { get { return "continue"; } }

        /**
         * <continue/>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            evaluator.BackToLoop = true;
            return new BreakInstruction();
        }
    }
}
