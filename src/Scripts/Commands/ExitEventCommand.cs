/*
 * Ends the whole running event. It sets StopExecution on the evaluator and returns a
 * BreakInstruction, whereas break and continue only affect the current loop.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class ExitEventCommand : ICommand
    {
        public string Name { get { return "exit_event"; } }

        /**
         * <exit_event/>
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            evaluator.StopExecution = true;
            return new BreakInstruction();
        }
    }
}
