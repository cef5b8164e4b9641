/*
 * Extension shortcuts that fetch the TranslationManager component from an ITranslatable; the keyed
 * overload indexes that manager with the given key.
 */
using UnityEngine;
using MimeDex.Extensions;
using MimeDex.EventSystem;

namespace MimeDex.EventSystem {
    public static class ITranslatableExtension {
        public static TranslationManager Translation(this ITranslatable translatable) {
            return translatable.GetComponent<TranslationManager>();
        }
        public static string Translation(this ITranslatable translatable, string key) {
            return translatable.GetComponent<TranslationManager>()[key];
        }
    }
}
