using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class ElseIfCommand : ICommand
    {
        public string Name { get { return "elseif"; } }

        /**
         * <elseif condition>
         *  ...
         * </elseif>
         *
         * Else is interpreted by the parent if's evaluation itself.
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            // A no-op on its own; the enclosing if tests the condition and runs the children.
            return null;
        }
    }
}
