/*
 * Stores each save as a text file at its name, under the given folder or, with no folder, relative
 * to the process's current directory.
 */
using System.IO;

namespace MimeDex.SaveStorage {
    public class FileSaveStrategy : ISaveManager {
        private readonly string folder;

        public FileSaveStrategy() : this(null) {
        }

        public FileSaveStrategy(string folder) {
            this.folder = folder;
        }

        private string PathOf(string name) {
            return this.folder == null ? name : Path.Combine(this.folder, name);
        }

        public void Write(string name, string text) {
            var path = this.PathOf(name);
            // Missing folders are created first, including any folder inside the name, such as
            // slots for slots/1.xml.
            var directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            File.WriteAllText(path, text);
        }

        public string Read(string name) {
            var path = this.PathOf(name);
            // Reading a missing save throws, while Delete below skips a missing one silently.
            if (!File.Exists(path)) {
                throw new FileNotFoundException("No save named " + name, path);
            }
            return File.ReadAllText(path);
        }

        public void Delete(string name) {
            var path = this.PathOf(name);
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }

        public bool Exists(string name) {
            return File.Exists(this.PathOf(name));
        }
    }
}
