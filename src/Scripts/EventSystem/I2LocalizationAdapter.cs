/*
 * Forwards language and term lookups to the I2 localization manager. GetTerm returns null for a
 * missing translation, and ContainsKey reports presence by running the same lookup and discarding
 * the text.
 */
using UnityEngine;

namespace MimeDex.EventSystem
{
  // Instead of direct calls on `TranslationManager` using I2
  public class I2LocalizationAdapter : ILocalizationAdapter
  {
    public string CurrentLanguage
    {
      get
      {
        return I2.Loc.LocalizationManager.CurrentLanguage;
      }

      set
      {
        I2.Loc.LocalizationManager.CurrentLanguage = value;
      }
    }

    public string GetTerm(string key)
    {
      string value;
      return this.TryGetTerm(key, out value) ? value : null;
    }

    public bool TryGetTerm(string key, out string value)
    {
      return I2.Loc.LocalizationManager.TryGetTranslation(key, out value);
    }

    public bool ContainsKey(string key)
    {
      string value;
      return this.TryGetTerm(key, out value);
    }
  }
}
