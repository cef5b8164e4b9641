/*
 * Tweens the main camera's CameraFollow to a position, a z distance or both, over a set time and
 * ease. Only the axes to change go into a Params map. Running moves on those same keys are stopped
 * before MoveAll starts, and its coroutine is returned unless async is set.
 */
using System.Xml;
using DG.Tweening;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class MoveCameraCommand : ICommand
	{
    public string Name { get { return "move_camera"; } }

    public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
			var cameraFollow = Camera.main.GetComponent<CameraFollow>();

      bool hasZ = !node.Attributes["z"].Value.IsBlank();
      // A blank z falls back to InitialDistance, while reset or useCurrentZ replace it with
      // OriginalDistance or the current z.
      var zValueSet = hasZ ? node.Attributes["z"].Value.ToFloat() : cameraFollow.InitialDistance;

      if (node.Attributes["reset"] != null)
      {
        zValueSet = cameraFollow.OriginalDistance;
      }
      else if (node.Attributes["useCurrentZ"] != null)
      {
        zValueSet = cameraFollow.transform.position.z;
      }

      var timeToMove = node.Attributes["time"].Value.ToFloat();
			var ease = (Ease)node.Attributes["ease"].Value.ToInteger();

			var parameters = Params.Put();

			if (node.Attributes["position"].Value.IsBlank())
      {
				// A relative z is added to the current z only when z was given.
				if (node.Attributes["relative"] != null && hasZ)
				{
          zValueSet += cameraFollow.transform.position.z;
				}
        parameters.Add("z", zValueSet);
      }
			else
      {
        var position = node.Attributes["position"].Value.AsVector2();
        
				var target = new Vector3(position.x, position.y, zValueSet);

				if (node.Attributes["relative"] != null)
        {
          if (hasZ)
          {
					  target += cameraFollow.transform.position;
          }
          else
          {
					  // Without an explicit z only x and y become relative, and z is then left out
					  // of the parameters entirely.
					  target += new Vector3(cameraFollow.transform.position.x, cameraFollow.transform.position.y);
          }
        }

				parameters.Add("x", target.x);
				parameters.Add("y", target.y);

        if (hasZ)
        {
				  parameters.Add("z", target.z);
        }
      }

			if (node.Attributes["offset"] != null)
			{
				parameters.Add("offset", node.Attributes["offset"].Value.AsVector3());
			}

      cameraFollow.StopMove(parameters.Keys);
      var coroutine = evaluator.StartCoroutine(cameraFollow.MoveAll(parameters, timeToMove, ease));

      if (node.Attributes["async"] != null)
				return null;

			return coroutine;
    }
  }
}
