/*
 * Cache of parsed ConditionParser expressions, indexed by their source string.
 */
namespace MimeDex.EventSystem {
    public interface IExpressionCache {
        ConditionParser.Expression this[string expression] { get; set; }
    }
}
