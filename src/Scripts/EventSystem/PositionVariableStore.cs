/*
 * Persists an object's position in up to three game-data variables. Awake can restore the position
 * from them, and while RunIf is nonzero, Update writes the current coordinates back every frame.
 * Restoring runs in Awake, before the first Update overwrites the variables with the scene
 * position.
 */
using UnityEngine;

namespace MimeDex.EventSystem
{
  public class PositionVariableStore : MonoBehaviour, IPositionStore
  {
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string RunIf = "1";
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string XVariable;
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string YVariable;
    [EventCondition(EvaluationTypes.Condition)] [SerializeField] protected string ZVariable;
    [SerializeField] protected bool ApplyOnLoad = false;

    private ConditionParser.Expression runIfBinding;
    private AssignmentWrapper xVariableBinding;
    private AssignmentWrapper yVariableBinding;
    private AssignmentWrapper zVariableBinding;

    public bool IsRunning
    {
      get { return this.runIfBinding.Evaluate() != 0; }
    }

    public bool CanApplyOnStart
    {
      get { return this.ApplyOnLoad ? TeleportManager.HasParam("justLoaded") : true; }
    }

    private void Awake()
    {
      this.runIfBinding = ConditionParser.Parse(this.RunIf);
      this.xVariableBinding = new AssignmentWrapper(this.XVariable);
      this.yVariableBinding = new AssignmentWrapper(this.YVariable);
      this.zVariableBinding = new AssignmentWrapper(this.ZVariable);
      // With ApplyOnLoad set, restoring happens only when the justLoaded parameter is present.
      // Otherwise every Awake restores.
      if (this.CanApplyOnStart) this.Apply();
    }

    private void Apply()
    {
      if (!this.IsRunning) return;
      // Each axis passes its current coordinate as the default.
      this.transform.position = new Vector3(
        this.xVariableBinding.GetOrDefault(this.transform.position.x),
        this.yVariableBinding.GetOrDefault(this.transform.position.y),
        this.zVariableBinding.GetOrDefault(this.transform.position.z)
      );
      // Lets other components on this object react through an OnPositionReset method.
      // DontRequireReceiver avoids an error when no component has one.
      this.SendMessage("OnPositionReset", SendMessageOptions.DontRequireReceiver);
    }

    private void Update()
    {
      if (!this.IsRunning) return;
      this.xVariableBinding.Assign(this.transform.position.x);
      this.yVariableBinding.Assign(this.transform.position.y);
      this.zVariableBinding.Assign(this.transform.position.z);
    }
  }
}
