// Stand-in for I2 Localization (namespace I2.Loc): the terms are read from Localization.csv beside the
// program (header "Key,English", then one column per language); the chosen language is kept in the
// PlayerPrefs. Only what the scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The term's text in the current language; English when that cell is empty; the term itself when the file lacks it.</summary>
        public static string Get(string Term)
        {
            return LocalizationManager.GetTermText(Term);
        }
    }

    public static class LocalizationManager
    {
        private const string FileName = "Localization.csv";
        private const string LanguageKey = "Language";

        private static List<string> languages;
        private static Dictionary<string, string[]> terms;

        /// <summary>"English" until set; set to a language the file has a column for (kept in the PlayerPrefs), anything else is ignored.</summary>
        public static string CurrentLanguage
        {
            get { return UnityEngine.PlayerPrefs.GetString(LanguageKey, "English"); }
            set
            {
                Load();
                if (value != null && languages.Contains(value))
                    UnityEngine.PlayerPrefs.SetString(LanguageKey, value);
            }
        }

        internal static string GetTermText(string term)
        {
            if (term == null)
                return null;
            Load();
            string[] row;
            if (!terms.TryGetValue(term, out row))
                return term;
            int column = languages.IndexOf(CurrentLanguage);
            if (column >= 0 && column < row.Length && row[column].Length > 0)
                return row[column];
            int english = languages.IndexOf("English");
            if (english >= 0 && english < row.Length && row[english].Length > 0)
                return row[english];
            return term;
        }

        private static void Load()
        {
            if (terms != null)
                return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            string path = Path.Combine(AppContext.BaseDirectory, FileName);
            if (!File.Exists(path))
            {
                languages.Add("English");
                return;
            }
            List<List<string>> rows = ParseCsv(File.ReadAllText(path));
            if (rows.Count == 0)
            {
                languages.Add("English");
                return;
            }
            for (int i = 1; i < rows[0].Count; i++)
                languages.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || row[0].Length == 0)
                    continue;
                string[] texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++)
                    texts[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
                terms[row[0]] = texts;
            }
        }

        // RFC 4180 style: fields split by commas, rows by CR/LF/CRLF; a quoted field may hold commas,
        // line breaks and doubled quotes ("").
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool rowHasContent = false;
            int i = 0;
            if (text.Length > 0 && text[0] == '\uFEFF')
                i = 1;
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                    rowHasContent = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    if (rowHasContent || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    rowHasContent = false;
                }
                else
                {
                    field.Append(c);
                    rowHasContent = true;
                }
            }
            if (rowHasContent || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
