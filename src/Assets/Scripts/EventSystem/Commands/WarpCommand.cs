/*
 * Places a bound object at once at a Vector2 read from the node text, offset by a target object's
 * position when target is given. Objects with a MapEvent move through WarpToPosition. Any other
 * object has its transform set directly, and because the Vector2 converts with z set to 0, its z
 * becomes 0.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class WarpCommand : ICommand
	{
    public string Name { get { return "warp"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var subject = evaluator.GetParameter<string>(node.Attributes["subject"].Value);

      var obj = evaluator.GetBinding<GameObject>(subject);

      var position = evaluator.GetParameter<Vector2>(node.InnerText);

      if (node.Attributes["target"] != null)
      {
        var target = evaluator.GetBinding<GameObject>(node.Attributes["target"].Value);
        position += (Vector2)target.transform.position;
      }

      var mapEventForObject = obj.GetComponent<MapEvent>();
      
      if (mapEventForObject)
        mapEventForObject.WarpToPosition(position);
      else
        obj.transform.position = position;

      return null;
    }
  }
}
