/*
 * Localization lookup by key, with a settable current language, try-get, get and key check.
 */
namespace MimeDex.EventSystem {
    public interface ILocalizationAdapter {
        string CurrentLanguage { get; set; }

        bool TryGetTerm(string key, out string value);

        string GetTerm(string key);

        bool ContainsKey(string key);
    }
}
