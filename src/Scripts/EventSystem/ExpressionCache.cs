/*
 * Stores parsed expressions keyed by their text. The getter returns null for unseen text instead
 * of throwing, and the setter adds or replaces the entry.
 */
using System.Collections.Generic;

namespace MimeDex.EventSystem
{
  public class ExpressionCache : IExpressionCache
  {
    private Dictionary<string, ConditionParser.Expression> expressionCache = new Dictionary<string, ConditionParser.Expression>();

    public ConditionParser.Expression this[string expression]
    {
      get
      {
        if (this.expressionCache.ContainsKey(expression) == false) return null;
        return this.expressionCache[expression];
      }
      set
      {
        this.expressionCache[expression] = value;
      }
    }
  }
}
