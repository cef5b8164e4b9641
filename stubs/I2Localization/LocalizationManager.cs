// Stand-in for the I2 Localization plug-in (I2.Loc.LocalizationManager): terms read from the CSV resource "I2Languages"
// (a Key column, then one column per language; the first language is the default).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, List<string>> terms;
        static string currentLanguage;

        static LocalizationManager()
        {
            EngineHost.WorldReset += () => { languages = null; terms = null; currentLanguage = null; };
        }

        // Setting a language the CSV does not hold leaves the current one.
        public static string CurrentLanguage
        {
            get { Load(); return currentLanguage; }
            // Unlike I2 Localization, this stub ignores the RTL and parameter arguments. The term
            // text comes back unchanged, with no right-to-left fixing and no parameters filled in.
            set { Load(); if (languages.Contains(value)) currentLanguage = value; }
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            Translation = null;
            List<string> row;
            int column = languages.IndexOf(overrideLanguage ?? currentLanguage) + 1;
            if (Term == null || column == 0 || !terms.TryGetValue(Term, out row) || column >= row.Count || row[column].Length == 0)
                return false;
            Translation = row[column];
            return true;
        }

        static void Load()
        {
            if (terms != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, List<string>>();
            var asset = Resources.Load<TextAsset>("I2Languages");
            var rows = asset != null ? ParseCsv(asset.text) : new List<List<string>>();
            if (rows.Count > 0) languages.AddRange(rows[0].GetRange(1, rows[0].Count - 1));
            for (int i = 1; i < rows.Count; i++)
                if (rows[i][0].Length > 0) terms[rows[i][0]] = rows[i];
            currentLanguage = languages.Count > 0 ? languages[0] : string.Empty;
        }

        // RFC 4180 fields: quoted fields may hold commas, line breaks and doubled quotes.
        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            text = text.TrimStart('\uFEFF');
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            rows.RemoveAll(r => r.Count == 1 && r[0].Length == 0);
            return rows;
        }
    }
}
