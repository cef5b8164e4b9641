/*
 * Value kinds that an emitted event can carry: string, integer, float or bool.
 */
namespace MimeDex.EventSystem {
    public enum EmitEventTypes {
        String,
        Integer,
        Float,
        Bool,
    }
}
