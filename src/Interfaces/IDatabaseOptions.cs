/*
 * Contract with a single parameterless Init method for database options.
 */
namespace MimeDex.EventSystem {
    public interface IDatabaseOptions {
        void Init();
    }
}
