/*
 * Picks a mode from the first command-line word: an editor window, the schedule dialog that
 * rewrites a parameter block file in place, an evaluation of measurement files into a workbook, or
 * an app JSON export into a workbook; any other input prints the usage. The evaluation runs
 * AnalysiereDatei, reads its JSON result, puts the measurement table and derived values into
 * device-specific settings read from a file, and hands the reserialized settings to the workbook
 * builder. Both workbook modes end in speichere, which writes a file only when a stream came back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using zalneTo;
using zalneTo.callerenII;
using zalneTo.mivirel;

namespace elnoro.Kommunikation
{
    /// <summary>
    /// Start of the program: opens one of the windows or runs an evaluation into a workbook.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms windows and dialogs need a single-threaded apartment on the thread that
        /// shows them, and this attribute sets that for the main thread.
        /// </summary>
        [STAThread]
        internal static void Main(string[] args)
        {
            // An optional last word chooses the language of the windows.
            string sprache = args.Length > 1 && (args.Last() == "English" || args.Last() == "Deutsch") ? args.Last() : "English";
            // No arguments give "", which matches no mode and leads to the usage text. For
            // "zeitplanung file.par" without a language, the last word is the file name, so the
            // language falls back to English.
            string befehl = args.Length > 0 ? args[0] : "";
            if (befehl == "vario")
            {
                Application.Run(new FensterVarioEditor(sprache));
            }
            else if (befehl == "variomono")
            {
                Application.Run(new FensterVarioMonoEditor(sprache));
            }
            else if (befehl == "zeitplanung" && args.Length > 1)
            {
                FensterZeitplanungVario fenster = new FensterZeitplanungVario(File.ReadAllBytes(args[1]), sprache);
                // The dialog works on the file's bytes in memory, and only OK writes
                // ReturnParameterblock back over the same path, so cancelling leaves the file as
                // it was.
                if (fenster.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllBytes(args[1], fenster.ReturnParameterblock);
                }
            }
            else if (befehl == "auswertung" && args.Length > 3)
            {
                // Every word from the fourth on is a measurement file, so the length check demands
                // at least one.
                auswertung(args[1], args[2], args.Skip(3).ToArray());
            }
            else if (befehl == "app" && args.Length > 2)
            {
                string export = File.ReadAllText(args[1]);
                // The export type is chosen by a plain substring search of the raw text: a file
                // containing "lSequenceCallerenII" anywhere goes to the Calleren builder, and any
                // other file is read as a Mivirel export.
                MemoryStream mappe = export.Contains("lSequenceCallerenII")
                    ? ExceldokumentCallerenApp.erstelleAuswertungenServer(JsonConvert.DeserializeObject<zalneTo.callerenII.AppJSON>(export))
                    : ExceldokumentMivirelApp.erstelleAuswertungenServer(JsonConvert.DeserializeObject<zalneTo.mivirel.AppJSON>(export));
                speichere(mappe, args[2]);
            }
            else
            {
                Console.WriteLine("elnoroKommunikation vario [Sprache]");
                Console.WriteLine("elnoroKommunikation variomono [Sprache]");
                Console.WriteLine("elnoroKommunikation zeitplanung <parameterblock.par> [Sprache]");
                Console.WriteLine("elnoroKommunikation auswertung <einstellungen.json> <ausgabe.xlsx> <messdatei>...");
                Console.WriteLine("elnoroKommunikation app <export.json> <ausgabe.xlsx>");
                Console.WriteLine("Sprache: English (default) or Deutsch");
            }
        }

        /// <summary>
        /// Analyses the measurement files and, for a device type with a report, writes the report
        /// with the given settings.
        /// </summary>
        static void auswertung(string einstellungen, string ausgabe, string[] messdateien)
        {
            // One file is analysed alone, so that the start can say what the analysis found.
            string ergebnis = messdateien.Length == 1
                ? new AnalysiereDatei().doWork(File.ReadAllBytes(messdateien[0]), messdateien[0], Application.StartupPath, 1)
                : new AnalysiereDatei().doWorkMulti(messdateien, Application.StartupPath, 1);
            // doWork and doWorkMulti return their result as JSON text, which is turned back into
            // an object here.
            CreateJsonFileanalysis analyse = JsonConvert.DeserializeObject<CreateJsonFileanalysis>(ergebnis);
            // Prints the non-empty parts of the result and device type, then the row count, with 0
            // for a missing table. A file in an unknown format prints "Fehler Datenformat: 0".
            Console.WriteLine(string.Join(" ", new[] { analyse.analyseErgebnis, analyse.geräteTyp }.Where(teil => !string.IsNullOrEmpty(teil))) + ": " + (analyse.dt == null ? 0 : analyse.dt.Rows.Count));
            // The settings file is read before the device type is checked, so a missing file
            // throws even for a type that gets no report.
            string json = File.ReadAllText(einstellungen);
            // Only these device types produce a workbook. Other types, such as "neosens", stop
            // after the printed line.
            if (analyse.geräteTyp == "calleren II" || analyse.geräteTyp == "calleren II vtf")
            {
                callerenII_JSON settings = JsonConvert.DeserializeObject<callerenII_JSON>(json);
                // The analysed table replaces any dtRAW held in the settings file.
                settings.dtRAW = analyse.dt;
                settings.sDurchschnittlicheProfilwerte = string.Join(";", BerechnungenCalleren.findMaxPing(analyse.dt));
                // erstelleAuswertungen takes JSON text, so the filled settings are serialized
                // again.
                speichere(ExceldokumentCalleren.erstelleAuswertungen(JsonConvert.SerializeObject(settings)), ausgabe);
            }
            else if (analyse.geräteTyp == "mivirel3003" || analyse.geräteTyp == "mivirel3003 vtf" || analyse.geräteTyp == "mivirel 3002")
            {
                mivirel3003_JSON settings = JsonConvert.DeserializeObject<mivirel3003_JSON>(json);
                settings.dtRAW = analyse.dt;
                speichere(ExceldokumentMivirel.erstelleAuswertungen(JsonConvert.SerializeObject(settings)), ausgabe);
            }
        }

        /// <summary>
        /// A null stream means the filters left no rows, so no file is written. Otherwise the whole
        /// buffer is written, whatever its position, and the path is printed.
        /// </summary>
        static void speichere(MemoryStream mappe, string ausgabe)
        {
            if (mappe == null)
            {
                Console.WriteLine("Keine Daten nach den Filtern: keine Mappe geschrieben");
                return;
            }
            File.WriteAllBytes(ausgabe, mappe.ToArray());
            Console.WriteLine(ausgabe);
        }
    }
}
