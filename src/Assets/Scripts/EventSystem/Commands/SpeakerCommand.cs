/*
 * Does nothing and returns null, so a speaker node never delays the script.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class SpeakerCommand : ICommand
	{
    public string Name { get { return "speaker"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return null;
    }
  }
}
