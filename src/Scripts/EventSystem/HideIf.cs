/*
 * Shows or hides the renderers and behaviours found under this object according to Condition,
 * evaluated in Awake and again on each game state change. A true Condition hides them.
 */
using UnityEngine;

namespace MimeDex.EventSystem
{
  /// Hide/Show any child objects (will not change this object enabled status)
  public class HideIf : MonoBehaviour, IRefreshable
  {
    [EventCondition(EvaluationTypes.Condition)] public string Condition;

    private Renderer[] renderers;
    private Behaviour[] behaviours;

    private void Awake()
    {
      this.renderers = this.GetComponentsInChildren<Renderer>();
      this.behaviours = this.GetComponentsInChildren<Behaviour>();
      this.EvaluateCondition(GAMESTATES.NONE, GAMESTATES.NONE);
      GameStateHandler.StateChanged += this.EvaluateCondition;
    }

    private void OnDestroy()
    {
      // Unsubscribes from the static event so it no longer calls into a destroyed component.
      GameStateHandler.StateChanged -= this.EvaluateCondition;
    }

    public void EvaluateCondition(GAMESTATES value, GAMESTATES oldValue)
    {
      // Strict parsing keeps the condition read-only. The component arrays are fixed in Awake, so
      // components added later are not toggled.
      var visible = !ConditionParser.ParseExpression(this.Condition, true);
      this.SetBehaviours(visible);
      this.SetRenderers(visible);
    }

    public void Refresh()
    {
      this.EvaluateCondition(GAMESTATES.NONE, GAMESTATES.NONE);
    }

    private void SetBehaviours(bool value)
    {
      // Excludes this component, while other behaviours on the same object, which
      // GetComponentsInChildren includes, are toggled.
      foreach (var child in this.behaviours) if (child != this) child.enabled = value;
    }

    private void SetRenderers(bool value)
    {
      foreach (var child in this.renderers) child.enabled = value;
    }
  }
}
