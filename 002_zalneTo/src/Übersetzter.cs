using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace zalneTo
{
    /// <summary>
    /// Translates the German texts of the windows and sheets. The table is the embedded file
    /// Übersetzungen.csv: a header line "Text" followed by the language names, then one line per
    /// text that the code passes with its wording in each language, separated by ';'.
    /// </summary>
    public class Übersetzter
    {
        static readonly List<string[]> tabelle = ladeTabelle();

        static List<string[]> ladeTabelle()
        {
            using (Stream stream = typeof(Übersetzter).Assembly.GetManifestResourceStream("zalneTo.Übersetzungen.csv"))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd().Replace("\r", "").Split('\n').Where(zeile => zeile.Length > 0).Select(zeile => zeile.Split(';')).ToList();
            }
        }

        /// <summary>
        /// Returns the text in the given language ("Deutsch" or "English"). A text or a language
        /// without an entry gives "", so the callers show the raw name instead.
        /// </summary>
        public string Translation(string text, string sprache)
        {
            int spalte = Array.IndexOf(tabelle[0], sprache);
            string[] zeile = tabelle.Skip(1).FirstOrDefault(z => z[0] == text);
            if (spalte < 0 || zeile == null)
            {
                return "";
            }
            return zeile[spalte];
        }
    }
}
