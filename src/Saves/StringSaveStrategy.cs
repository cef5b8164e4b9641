/*
 * Keeps saves in an in-memory dictionary that lives only as long as the instance. Writing a name
 * again replaces its text, deleting a missing name does nothing, and reading a missing name throws
 * FileNotFoundException.
 */
using System.Collections.Generic;
using System.IO;

namespace MimeDex.SaveStorage {
    public class StringSaveStrategy : ISaveManager {
        private readonly Dictionary<string, string> saves = new Dictionary<string, string>();

        public void Write(string name, string text) {
            this.saves[name] = text;
        }

        public string Read(string name) {
            string text;
            if (!this.saves.TryGetValue(name, out text)) {
                throw new FileNotFoundException("No save named " + name, name);
            }
            return text;
        }

        public void Delete(string name) {
            this.saves.Remove(name);
        }

        public bool Exists(string name) {
            return this.saves.ContainsKey(name);
        }
    }
}
