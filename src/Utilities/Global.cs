/*
 * Singleton base. Instance finds an existing T in the loaded scenes, or else creates a GameObject
 * named after T with T added. Awake destroys the GameObject of any later duplicate and keeps the
 * first instance across scene loads.
 */
using UnityEngine;

namespace MimeDex.Extensions {
    public class Global<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<T>();
                    if (instance == null) {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public virtual void Awake() {
            if (instance != null && instance != this) {
                Destroy(gameObject);
                return;
            }
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }
}
