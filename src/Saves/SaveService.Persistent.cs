/*
 * Part of SaveService that gives a file strategy rooted at Application.persistentDataPath. The
 * strategy is created on first use and kept in the shared persistentFileStrategy field.
 */
using MimeDex.SaveStorage;
using UnityEngine;

namespace MimeDex.EventSystem
{
    public static partial class SaveService
    {
        private static ISaveManager PersistentFileStrategy {
            get {
                if (persistentFileStrategy == null) {
                    persistentFileStrategy = new FileSaveStrategy(Application.persistentDataPath);
                }
                return persistentFileStrategy;
            }
        }
    }
}
