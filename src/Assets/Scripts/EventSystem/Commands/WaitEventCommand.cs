/*
 * Waits until GameEventBus raises an event whose enum name matches the node text exactly.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class WaitEventCommand : ICommand
	{
    public string Name { get { return "wait_event"; } }

		/// <summary>
		/// This holds the name of the most recent event seen by this instance's handler. WaitEvent
		/// clears it first, so only events raised after the wait starts can end it.
		/// </summary>
		private string lastEvent;

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return evaluator.StartCoroutine(WaitEvent(node.InnerText));
    }

    public WaitEventCommand() : base()
    {
      GameEventBus.OnEvent += OnEvent;
    }

    ~WaitEventCommand()
    {
      GameEventBus.OnEvent -= OnEvent;
    }

    private void OnEvent(GameEventBus.EventNames eventName, Params param)
    {
			lastEvent = System.Enum.GetName(typeof(GameEventBus.EventNames), eventName);
    }

    private IEnumerator WaitEvent(string eventName)
    {
			lastEvent = null;
			yield return new WaitUntil(() => lastEvent == eventName);
    }
	}
}
