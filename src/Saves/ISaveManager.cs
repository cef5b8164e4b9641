/*
 * Text storage keyed by save name, with write, read, delete and exists.
 */
namespace MimeDex.SaveStorage {
    public interface ISaveManager {
        void Write(string name, string text);

        string Read(string name);

        void Delete(string name);

        bool Exists(string name);
    }
}
