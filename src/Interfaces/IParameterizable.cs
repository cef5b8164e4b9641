/*
 * Small contracts for refreshing, typed temporary storage, prefixed typed parameters and
 * animators; GetParameter's prefix defaults to null, and PlayAndWait returns an IEnumerator for
 * coroutine use.
 */
using System.Collections;
using UnityEngine;

namespace MimeDex.EventSystem {
    public interface IRefreshable {
        void Refresh();        
    }

    public interface ITemporaryStorage {
        T GetTemporary<T>(string key);
        void SetTemporary<T>(string key, T value);
    }

    public interface IParameterizable {
        string ParameterPrefix { get; set; }

        T GetParameter<T>(string key, string prefix = null);

        void SetParameter<T>(string key, T value);
    }

    public interface IPlayableAnimator {
        void Play(string animationName);

        IEnumerator PlayAndWait(string animationName);
    }
}
