/*
 * Marker for types that GameStateHandler instantiates in Awake, sorted by Priority.
 */
namespace MimeDex.EventSystem {
    public interface IStartupEvent {
        int Priority { get; }
    }
}
