/*
 * A named script command that evaluates one XML node and returns a YieldInstruction.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface ICommand {
        string Name { get; }
        YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable);
    }
}
