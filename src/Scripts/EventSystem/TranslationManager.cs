/*
 * Looks up localized text for keys under a per-component Prefix, falling back to a shared path,
 * and wraps the global current language through a static adapter. GetTerm serves the indexer,
 * ContainsKey and StringByIndex, and records the last resolved path in LastKey.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;

namespace MimeDex.EventSystem
{
  /// Class used to wrap any calls to translations using a prefix
  /// this make it easier to consolidate keys between scenes
  public class TranslationManager : MonoBehaviour
  {
    public string[] UsedKeys;
    public string Prefix;

    private static readonly ILocalizationAdapter Adapter = new I2LocalizationAdapter();

    public delegate void LanguageChangedDelegate(string languageName);

    public static event LanguageChangedDelegate LanguageChanged;

    public static string CurrentLanguage
    {
      get
      {
        return Adapter.CurrentLanguage;
      }

      set
      {
        // LanguageChanged fires only on an actual change and passes the adapter's language as it
        // reads after the set.
        if (value != Adapter.CurrentLanguage)
        {
          Adapter.CurrentLanguage = value;
          if (LanguageChanged != null) LanguageChanged(Adapter.CurrentLanguage);
        }
      }
    }

    public static string LastKey { get; private set; }

    /// <summary>
    /// Prefers a Controller or Mouse variant of the key when one exists for the active input mode.
    /// </summary>
    public static string TranslationByPlatform(TranslationManager translation, string key)
    {
      if (IControl.Mode == IControl.Modes.Joypad && IControl.HasJoypad && translation.ContainsKey(key + "Controller")) return key + "Controller";
      if (IControl.Mode == IControl.Modes.KeyboardMouse && translation.ContainsKey(key + "Mouse")) return key + "Mouse";
      return key;
    }

    public string this[string key]
    {
      get
      {
        return this.GetTerm(key) ?? "Missing Key \"" + key + "\"";
      }
    }

    private string GetTerm(string key, bool errorOnMissing = true)
    {
      string value;
      // Keys containing both /Q and /S, or starting with UI/, are used as full paths. Other keys
      // try Prefix/key and then UI/Shared/key: Prefix Town and key Hello try Town/Hello, then
      // UI/Shared/Hello.
      var specialKey = (key.Contains("/Q") && key.Contains("/S")) || key.StartsWith("UI/");

      var keyPath = key;
      if (!specialKey)
      {
        keyPath = "{0}/{1}".FormatWith(this.Prefix, key);
        if (Adapter.TryGetTerm(keyPath, out value))
        {
          LastKey = keyPath;
          return value;
        }

        keyPath = "UI/Shared/{0}".FormatWith(key);
      }

      if (Adapter.TryGetTerm(keyPath, out value))
      {
        LastKey = keyPath;
        return value;
      }

      if (errorOnMissing)
      {
        if (specialKey) Debug.LogErrorFormat(this, "Missing Translation: {0}", key);
        else Debug.LogErrorFormat(this, "Missing Translation: {0}/{1} and fallback UI/Shared/{2}", this.Prefix, key, key);
      }

      return null;
    }

    public bool ContainsKey(string key)
    {
      // Passes errorOnMissing false, so probing a key logs nothing.
      return this.GetTerm(key, false) != null;
    }

    public List<string> Keys
    {
      get
      {
        return new List<string>(this.UsedKeys);
      }
    }

    public List<string> StringByIndex
    {
      get
      {
        // Missing terms become null entries and log an error.
        return this.Keys.Select((e) => {
          return this.GetTerm(e);
        }).ToList();
      }
    }
  }
}
