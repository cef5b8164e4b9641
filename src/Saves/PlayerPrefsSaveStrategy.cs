/*
 * Keeps each save as a PlayerPrefs string under its name, and writes PlayerPrefs to disk after
 * each write and delete. A missing key is reported as FileNotFoundException, as in the file
 * strategy.
 */
using System.IO;
using UnityEngine;

namespace MimeDex.SaveStorage {
    public class PlayerPrefsSaveStrategy : ISaveManager {
        public void Write(string name, string text) {
            PlayerPrefs.SetString(name, text);
            PlayerPrefs.Save();
        }

        public string Read(string name) {
            if (!PlayerPrefs.HasKey(name)) {
                throw new FileNotFoundException("No save named " + name, name);
            }
            return PlayerPrefs.GetString(name);
        }

        public void Delete(string name) {
            PlayerPrefs.DeleteKey(name);
            PlayerPrefs.Save();
        }

        public bool Exists(string name) {
            return PlayerPrefs.HasKey(name);
        }
    }
}
