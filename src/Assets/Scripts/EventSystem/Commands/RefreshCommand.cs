/*
 * Calls Refresh on IRefreshable components, or on the evaluator itself when the node text is
 * empty.
 */
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class RefreshCommand : ICommand
	{
    public string Name { get { return "refresh"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      var subject = node.InnerText;

      if (string.IsNullOrEmpty(subject))
      {
        evaluator.Refresh();
			}
      else
      {
				var obj = evaluator.GetBinding<GameObject>(evaluator.GetParameter<string>(subject));

        if (obj == null)
        {
          Debug.LogErrorFormat(evaluator.gameObject, "No such GameObject {0}", subject);
          return new BreakInstruction();
        }

        // With recursive, refreshables are gathered from the object and its children, and
        // otherwise from the object and its parents. A missing object returns BreakInstruction,
        // while finding no refreshables only logs a warning.
        var refreshers = node.Attributes["recursive"] != null ? obj.GetComponentsInChildren<IRefreshable>() : obj.GetComponentsInParent<IRefreshable>();

				if (refreshers.Length > 0)
				{
					foreach (var refreshable in refreshers)
						refreshable.Refresh();
				}
				else
				{
					Debug.LogWarningFormat(obj, "Nothing to refresh on {0}", obj.name);
				}
      }

			return null;
    }
  }
}
