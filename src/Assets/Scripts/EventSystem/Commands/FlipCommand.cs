/*
 * Turns a character to a requested facing and can first step through the facings in between so the
 * turn is visible. Evaluate finds the object and its CharacterMovementController. RunFlip chooses
 * a turning direction and step count on an eight-entry clockwise ring, Animate shows one step
 * every 0.07 seconds, and a last Flip sets the requested facing.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace MimeDex.EventSystem
{
	public class FlipCommand : ICommand
	{
    public string Name { get { return "flip"; } }

		/// <summary>
		/// The rotation arithmetic works on positions in this ring, not on the enum values.
		/// </summary>
		private readonly int[] ClockwiseDirections = new[]{(int)Directions.SouthWest, (int)Directions.West, (int)Directions.NorthWest, (int)Directions.North, (int)Directions.NorthEast, (int)Directions.East, (int)Directions.SouthEast, (int)Directions.South};

		public YieldInstruction Evaluate(XmlNode node, ICommandEvaluator evaluator, ITranslatable translatable)
    {
      var subject = node.InnerText;
      var direction = (Directions)node.Attributes["direction"].Value.ToInteger();

      // An empty body flips the evaluator's own object, and otherwise the text names a binding.
      var obj = subject.IsNullOrEmpty() ? evaluator.gameObject : evaluator.GetBinding<GameObject>(subject);

      if (obj == null)
      {
        Debug.LogErrorFormat(evaluator.gameObject, "No such GameObject {0}", subject);
        return new BreakInstruction();
      }

			var movementController = obj.GetComponentInParent<CharacterMovementController>();

			if (movementController == null)
      {
				Debug.LogErrorFormat(evaluator.gameObject, "Could not flip {0}", subject);
        return new BreakInstruction();
      }

			return evaluator.StartCoroutine(RunFlip(evaluator, movementController, direction, node.Attributes["animate"]?.Value ?? "none"));
    }

		private IEnumerator RunFlip(ICommandEvaluator evaluator, CharacterMovementController directionsController, Directions direction, string animation)
		{
			if (animation != "none")
			{
				var currentDirectionIndex = (int)directionsController.CurrentDirection;
        var toDirectionIndex = (int)direction;
        var currentClockwiseIndex = System.Array.IndexOf(ClockwiseDirections, currentDirectionIndex);
        var toClockwiseIndex = System.Array.IndexOf(ClockwiseDirections, toDirectionIndex);

        // These are the steps each way round the ring. When DivMod wraps negatives into 0..7,
        // going from ring index 1 to 6 gives 5 clockwise and 3 counterclockwise.
        var distance = (toClockwiseIndex - currentClockwiseIndex).DivMod(ClockwiseDirections.Length);
				var inverseDistance = (currentClockwiseIndex - toClockwiseIndex).DivMod(ClockwiseDirections.Length);

			  var rotationDirection = 1;
				var numberOfFlips = distance;

				if (ShouldRotateCounterClockwise(animation, distance, inverseDistance, currentClockwiseIndex, toClockwiseIndex))
				{
					numberOfFlips = inverseDistance;
					rotationDirection = -1;
				}

				yield return evaluator.StartCoroutine(Animate(directionsController, currentClockwiseIndex, numberOfFlips, rotationDirection));
			}

      directionsController.Flip(direction);
      yield return 0;
		}

    /// <summary>
    /// An explicit counterclockwise always wins. Auto takes the shorter way, and on a tie such as 4
    /// and 4 it turns counterclockwise unless the clockwise path touches South. Every other value
    /// turns clockwise.
    /// </summary>
    private bool ShouldRotateCounterClockwise(string animation, int distance, int inverseDistance, int fromIndex, int toIndex)
    {
      if (animation == "counterclockwise")
        return true;

      if (animation != "auto")
        return false;

      if (distance > inverseDistance)
        return true;

      if (distance == inverseDistance && !WillPassThroughDirection(fromIndex, toIndex, Directions.South))
        return true;

      return false;
    }

    /// <summary>
    /// Either endpoint counts as passing through, and otherwise it walks clockwise. South sits at
    /// ring index 7, so a walk from 5 to 1 visits 5, 6 and 7 and returns true.
    /// </summary>
    private bool WillPassThroughDirection(int fromIndex, int toIndex, Directions direction)
    {
      var directionIndex = System.Array.IndexOf(ClockwiseDirections, (int)direction);
      if (toIndex == directionIndex || fromIndex == directionIndex)
        return true;

      var currentIndex = fromIndex;
      while (currentIndex != toIndex)
      {
        if (currentIndex == directionIndex)
          return true;

        currentIndex = (currentIndex + 1).DivMod(ClockwiseDirections.Length);
      }

      return false;
    }

		/// <summary>
		/// Step i shows ring position startIndex plus i times direction, so the first step repeats
		/// the current facing and the last stops one short of the target, which RunFlip's final
		/// Flip then sets.
		/// </summary>
		private IEnumerator Animate(CharacterMovementController directionsController, int startIndex, int numberOfFlips, int direction)
		{
			for (var i = 0; i < numberOfFlips; i++)
			{
				var directionIndex = (startIndex + i * direction).DivMod(ClockwiseDirections.Length);

        directionsController.Flip((Directions)ClockwiseDirections[directionIndex]);
				yield return new WaitForSeconds(0.07f);
			}
		}
	}
}
