/*
 * Keeps a character's facing direction in a game-data variable. While RunIf is nonzero, Update
 * writes the controller's direction to the variable every frame, and Start can restore the stored
 * direction. Awake must bind the condition and the variable before Start and Update use them.
 */
using UnityEngine;

namespace MimeDex.EventSystem
{
  [RequireComponent(typeof(CharacterMovementController))]
  public class FlipVariableStore : MonoBehaviour, IPositionStore
  {
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string RunIf = "1";
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string FlipVariable;
    [SerializeField] protected bool ApplyOnLoad = false;

    private ConditionParser.Expression runIfBinding;
    private ConditionParser.Literal flipVariableBinding;
    private CharacterMovementController controller;

    public bool IsRunning
    {
      get { return !FlipVariable.IsNullOrEmpty() && this.runIfBinding.Evaluate() != 0; }
    }

    public bool CanApplyOnStart
    {
      // With ApplyOnLoad set, restoring happens only when TeleportManager reports the justLoaded
      // parameter. Without it, restoring always happens.
      get { return this.ApplyOnLoad ? TeleportManager.HasParam("justLoaded") : true; }
    }

    private void Awake()
    {
      this.controller = this.GetComponent<CharacterMovementController>();
      this.runIfBinding = ConditionParser.Parse(this.RunIf);
      this.flipVariableBinding = new ConditionParser.Literal(this.FlipVariable);
    }

    private void Start()
    {
      if (this.CanApplyOnStart && this.IsRunning) this.controller.Flip((Directions)this.flipVariableBinding.Evaluate());
    }

    private void Update()
    {
      if (!this.IsRunning) return;
      this.flipVariableBinding.Assign((int)this.controller.CurrentDirection);
    }
  }
}
