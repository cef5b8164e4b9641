/*
 * Passes the node text to TeleportManager.Teleport in the TELEPORTING state, adding a spawnPoint
 * entry when a spawn attribute is present. It yields on whatever Teleport returns, inside a
 * coroutine started on the evaluator.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class TeleportCommand : ICommand
	{
    public string Name { get { return "teleport"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			return evaluator.StartCoroutine(InnerEvaluate(node, evaluator));
    }

		private IEnumerator InnerEvaluate(XmlNode node, ICommandEvaluator evaluator)
		{
			var parameters = Params.Put();

			var spawnAttribute = node.Attributes["spawn"];
			if (spawnAttribute != null)
				parameters["spawnPoint"] = spawnAttribute.Value;

			yield return TeleportManager.Teleport(node.InnerText, parameters, GAMESTATES.TELEPORTING);
		}
	}
}
