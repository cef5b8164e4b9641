/*
 * Save backend contract: load the current data or a path, save synchronously or asynchronously,
 * and delete.
 */
using System.Threading.Tasks;

namespace MimeDex.EventSystem {
    public interface ISaveAdapter {
        void Load();

        void Load(string path);

        void Save(string path);

        Task SaveAsync(string path);

        void Delete(string path);
    }
}
