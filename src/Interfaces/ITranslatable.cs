/*
 * Anything that can supply a component of type T.
 */
namespace MimeDex.EventSystem {
    public interface ITranslatable {
        T GetComponent<T>();
    }
}
