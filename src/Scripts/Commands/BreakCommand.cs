/*
 * Leaves the innermost loop. It lowers the evaluator's nesting depth and flags BackToLoop, then
 * returns a BreakInstruction for the evaluator to act on.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class BreakCommand : ICommand
    {
        public string Name { get { return "break"; } }

        /**
         * <break/>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            evaluator.Nesting--;
            // A depth below zero is clamped back to 0 after a warning, so repeated breaks cannot
            // push it further negative.
            if (evaluator.Nesting < 0)
            {
                Debug.LogWarningFormat(evaluator.gameObject, "Nesting just got negative (Value = {0}) during break, auto-fixing...", evaluator.Nesting);
                evaluator.Nesting = 0;
            }
            evaluator.BackToLoop = true;
            return new BreakInstruction();
        }
    }
}
