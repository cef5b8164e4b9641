using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public class ElseCommand : ICommand
    {
        public string Name { get { return "else"; } }

        /**
         * <else>
         *  ...
         * </else>
         *
         * Else is interpreted by the parent if's evaluationitself.
         */
        public YieldInstruction Evaluate(XmlNode node,
            ICommandEvaluator evaluator, ITranslatable translatable)
        {
            // Does nothing when reached directly; its children run only through the enclosing if.
            return null;
        }
    }
}
