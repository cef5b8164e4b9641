/*
 * Kinds of expression evaluation: condition, assignment, or any.
 */
namespace MimeDex.EventSystem {
    public enum EvaluationTypes {
        Condition,
        Assignment,
        Any,
    }
}
