/*
 * Contract for flipping an object toward a given Directions value.
 */
namespace MimeDex.EventSystem {
    public interface IDirectionHandler {
        void Flip(Directions direction);
    }
}
