/*
 * Gives each subclass type a static Instance, found in the scene on first access and searched for
 * again whenever the cached one compares null.
 */
using UnityEngine;

namespace MimeDex.Extensions {
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType(typeof(T)) as T;
                }
                return instance;
            }
        }
    }
}
