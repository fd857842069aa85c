/*
 * Runs Program.Main in its "auswertung" and "app" modes on sample files and a settings example
 * next to the test binaries. It opens the written workbooks with EPPlus and checks sheet names and
 * their order, column sums, percentile cells, chart ranges and translated texts. It also calls the
 * app workbook builders directly on several threads at once, and calls Übersetzter.
 */
using System;
using System.IO;
using System.Linq;
using elnoro.Kommunikation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using Xunit;
using zalneTo;

namespace elnoroKommunikation.Tests
{
    /// <summary>
    /// The reports as the start joins them: analysis, settings, workbook, read back with EPPlus.
    /// </summary>
    public class BerichtTests
    {
        /// <summary>
        /// Each stem gets the parts "", "W" and "T", each as a (D) and (T) pair, in this order,
        /// which the sheet order must match.
        /// </summary>
        static readonly string[] SätzeCalleren = { "mid", "max", "per", "anz" };

        /// <summary>
        /// Runs "auswertung" with the settings example, changed by ändere, and returns the
        /// workbook, or null where none was written.
        /// </summary>
        static ExcelPackage Auswertung(string messdatei, Action<JObject> ändere = null)
        {
            // Each call gets a fresh folder, so settings and workbooks from different calls never
            // meet.
            string ordner = Hilfen.NeuerOrdner();
            JObject einstellungen = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "einstellungen.json")));
            ändere?.Invoke(einstellungen);
            string datei = Path.Combine(ordner, "einstellungen.json"), mappe = Path.Combine(ordner, "bericht.xlsx");
            File.WriteAllText(datei, einstellungen.ToString());

            Program.Main(new[] { "auswertung", datei, mappe, messdatei });

            // A missing workbook, after filters left no rows or for a file without a report, gives
            // null. The caller disposes any package it gets.
            return File.Exists(mappe) ? new ExcelPackage(new FileInfo(mappe)) : null;
        }

        static ExcelPackage App(string export, Action<JObject> ändere = null)
        {
            string ordner = Hilfen.NeuerOrdner();
            JObject inhalt = JObject.Parse(File.ReadAllText(Hilfen.Daten(export)));
            ändere?.Invoke(inhalt);
            string datei = Path.Combine(ordner, export), mappe = Path.Combine(ordner, "app.xlsx");
            File.WriteAllText(datei, inhalt.ToString());
            Program.Main(new[] { "app", datei, mappe });
            // Unlike Auswertung, this opens the workbook path without checking that a file was
            // written.
            return new ExcelPackage(new FileInfo(mappe));
        }

        static string[] Blätter(ExcelPackage mappe)
        {
            return mappe.Workbook.Worksheets.Select(blatt => blatt.Name).ToArray();
        }

        /// <summary>
        /// Sum of the numbers in one column from row 3 down.
        /// </summary>
        static double Summe(ExcelWorksheet blatt, int spalte)
        {
            // Rows 3 to Dimension.End.Row make End.Row - 2 rows. For example, End.Row 26 gives
            // rows 3 to 26, and empty cells count as 0.
            return Enumerable.Range(3, blatt.Dimension.End.Row - 2).Sum(zeile => Convert.ToDouble(blatt.Cells[zeile, spalte].Value ?? 0.0));
        }

        static string MivirelDatei()
        {
            // Three readings fall on the first day and two on the next. The -61 reading has
            // direction 1.
            return Messdatei("mivirel.txt", "52;3.5;2024-03-04T08:00:05", "-61;1.2;2024-03-04T08:20:09", "47;2.0;2024-03-04T09:10:00", "38;2.0;2024-03-05T07:10:00", "44;1.0;2024-03-05T07:40:00");
        }

        static string Messdatei(string name, params string[] zeilen)
        {
            string datei = Path.Combine(Hilfen.NeuerOrdner(), name);
            File.WriteAllLines(datei, zeilen);
            return datei;
        }

        static object[] Zellen(ExcelWorksheet blatt, int zeile, int von, int bis)
        {
            // Both ends are included: columns 3 to 6 give the four cells C to F.
            return Enumerable.Range(von, bis - von + 1).Select(spalte => blatt.Cells[zeile, spalte].Value).ToArray();
        }

        /// <summary>
        /// The speed line chart takes its rows from row 3 to the last speed in column B.
        /// </summary>
        static void LinieEndetBeiDerLetztenGeschwindigkeit(ExcelPackage mappe)
        {
            ExcelWorksheet tabelle = mappe.Workbook.Worksheets["geLi(T)"];
            int letzte = 3;
            // Walks down column B from row 3 to the last filled row before the first empty cell.
            while (tabelle.Cells[letzte + 1, 2].Value != null)
            {
                letzte++;
            }
            ExcelChart linie = (ExcelChart)mappe.Workbook.Worksheets["geLi(D)"].Drawings[0];
            // Every series must be a C or D range from row 3 that ends exactly at that row, for
            // example "!C3:C27".
            Assert.All(linie.Series.Cast<ExcelChartSerie>(), serie => Assert.Matches("!(C3:C|D3:D)" + letzte + "$", serie.Series));
        }

        [Fact]
        public void CallerenReportHoldsEverySelectedSheet()
        {
            using (ExcelPackage mappe = Auswertung(Hilfen.Daten("calleren.txt")))
            {
                // For "mid" this gives mid(D), mid(T), midW(D), midW(T), midT(D) and midT(T), then
                // the same for the other stems, then the fixed sheets.
                string[] erwartet = SätzeCalleren.SelectMany(satz => new[] { "", "W", "T" }.SelectMany(teil => new[] { satz + teil + "(D)", satz + teil + "(T)" }))
                    .Concat(new[] { "taUe", "geBa(D)", "geBa(T)", "geKr(D)", "geKr(T)", "geLi(D)", "geLi(T)", "faKr(D)", "faKr(T)", "peak", "raw(T)" }).ToArray();
                Assert.Equal(erwartet, Blätter(mappe));
                ExcelWorksheet roh = mappe.Workbook.Worksheets["raw(T)"];
                Assert.Equal("Speed", roh.Cells[2, 3].Value);
                // Column C of the raw sheet holds one speed per reading, 24 in this sample.
                Assert.Equal(24, Enumerable.Range(3, roh.Dimension.End.Row - 2).Count(zeile => roh.Cells[zeile, 3].Value != null));
                // A 450 cm vehicle in direction 0 is a car: the class limits are 2.5 m and 5.5 m.
                Assert.Equal("32;450", roh.Cells[5, 3].Value + ";" + roh.Cells[5, 7].Value);
                Assert.Equal("Car", roh.Cells[5, 8].Value);
                // Column 9 of anz(T) adds up to the same 24 readings.
                Assert.Equal(24.0, Summe(mappe.Workbook.Worksheets["anz(T)"], 9));
                // The navigation bar in column A links the sheets with their translated names.
                Assert.Equal("Mean speed", mappe.Workbook.Worksheets["anz(T)"].Cells[2, 1].Value);
                LinieEndetBeiDerLetztenGeschwindigkeit(mappe);
                // V85, V50, V30 and V10 of 09:00; an index of 0 is the lowest of the six speeds.
                Assert.Equal(new object[] { 52.0, 35.0, 35.0, 33.0 }, Zellen(mappe.Workbook.Worksheets["perT(T)"], 12, 3, 6));
            }
        }

        [Fact]
        public void CallerenDailyReportSplitsTheDays()
        {
            // A daily evaluation adds one anz(T)_ sheet per day, and each of the two days holds 12
            // readings.
            using (ExcelPackage mappe = Auswertung(Hilfen.Daten("calleren.txt"), einstellungen => einstellungen["täglicheAuswertung"] = true))
            {
                ExcelWorksheet[] anzahl = mappe.Workbook.Worksheets.Where(blatt => blatt.Name.StartsWith("anz(T)_")).ToArray();
                Assert.Equal(2, anzahl.Length);
                Assert.All(anzahl, blatt => Assert.Equal(12.0, Summe(blatt, 9)));
            }
        }

        [Fact]
        public void ReportIsNullWhenTheFiltersLeaveNoRow()
        {
            // A minimum speed of 200 leaves no row, so speichere writes nothing and Auswertung
            // returns null.
            Assert.Null(Auswertung(Hilfen.Daten("calleren.txt"), einstellungen => einstellungen["mingeschwindigkeit"] = "200"));
            Assert.Null(Auswertung(MivirelDatei(), einstellungen => einstellungen["mingeschwindigkeit"] = "200"));
        }

        [Fact]
        public void SingleFileThatIsNoMeasurementIsNamedAndGivesNoReport()
        {
            byte[] ohneKopf = Hilfen.Vtf("SISVARIO", 64);
            Hilfen.Schreibe(ohneKopf, 0, "VIA_OTHER_FILE__");
            string datei = Path.Combine(Hilfen.NeuerOrdner(), "falsch.vtf");
            File.WriteAllBytes(datei, ohneKopf);
            TextWriter konsole = Console.Out;
            StringWriter ausgabe = new StringWriter();
            // Console output is captured to read the summary line, and the finally block restores
            // it even when the assertion fails.
            Console.SetOut(ausgabe);
            try
            {
                Assert.Null(Auswertung(datei));
            }
            finally
            {
                Console.SetOut(konsole);
            }
            Assert.Contains("Fehler Datenformat: 0", ausgabe.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void MivirelReportCountsTheSpeedValues()
        {
            using (ExcelPackage mappe = Auswertung(MivirelDatei()))
            {
                string[] erwartet = new[] { "anzGe", "midmax", "per", "anzFa" }.SelectMany(satz => new[] { "", "W", "T" }.SelectMany(teil => new[] { satz + teil + "(D)", satz + teil + "(T)" }))
                    .Concat(new[] { "taUe", "geBa(D)", "geBa(T)", "geKr(D)", "geKr(T)", "geLi(D)", "geLi(T)", "geTa", "raw(T)" }).ToArray();
                Assert.Equal(erwartet, Blätter(mappe));
                // Column 3 of anzGe(T) counts all five readings.
                Assert.Equal(5.0, Summe(mappe.Workbook.Worksheets["anzGe(T)"], 3));
                LinieEndetBeiDerLetztenGeschwindigkeit(mappe);
                // A group of one reading has it as every percentile, and the lower of two is the
                // percentile whose index rounds to 0.
                Assert.Equal(new object[] { 47.0, 47.0, 47.0, 47.0 }, Zellen(mappe.Workbook.Worksheets["perT(T)"], 12, 3, 6));
                Assert.Equal(new object[] { 44.0, 38.0, 38.0, 38.0 }, Zellen(mappe.Workbook.Worksheets["perW(T)"], 4, 3, 6));
            }
        }

        [Fact]
        public void TimeOfDaySheetsReachTheLastSlotOfTheDay()
        {
            // With 15-minute slots, the 23:40 reading falls near the end of the day, and the sum
            // of 2 shows it is not lost.
            Action<JObject> viertelstunden = einstellungen => einstellungen["intervallAuswertung"] = 15;

            using (ExcelPackage calleren = Auswertung(Messdatei("calleren.txt", "50;450;1.5;2024-03-04T08:00:00", "50;450;1.5;2024-03-04T23:40:00"), viertelstunden))
            using (ExcelPackage mivirel = Auswertung(Messdatei("mivirel.txt", "52;3.5;2024-03-04T08:00:05", "44;1.0;2024-03-04T23:40:00"), viertelstunden))
            {
                Assert.Equal(2.0, Summe(calleren.Workbook.Worksheets["anzT(T)"], 9));
                Assert.Equal(2.0, Summe(mivirel.Workbook.Worksheets["anzGeT(T)"], 3));
            }
        }

        [Fact]
        public void MivirelDailyReportSplitsTheDays()
        {
            using (ExcelPackage mappe = Auswertung(MivirelDatei(), einstellungen => einstellungen["täglicheAuswertung"] = true))
            {
                double[] jeTag = mappe.Workbook.Worksheets.Where(blatt => blatt.Name.StartsWith("anzGe(T)_")).Select(blatt => Summe(blatt, 3)).ToArray();
                // The daily sheets split the five readings as 3 and 2, following the dates in
                // MivirelDatei.
                Assert.Equal(new[] { 3.0, 2.0 }, jeTag);
            }
        }

        [Fact]
        public void AppExportsGiveTheirWorkbooks()
        {
            using (ExcelPackage calleren = App("app_calleren.json"))
            using (ExcelPackage mivirel = App("app_mivirel.json"))
            {
                Assert.Equal(new[] { "mid(D)", "mid(T)", "max(D)", "max(T)", "per(D)", "per(T)", "anz(D)", "anz(T)", "taUe", "geBa(D)", "geBa(T)", "geKr(D)", "geKr(T)", "geLi(D)", "geLi(T)", "faKr(D)", "faKr(T)" }, Blätter(calleren));
                // Three hourly sequences of 17 vehicles; the last sequence is the whole period.
                Assert.Equal(51.0, Summe(calleren.Workbook.Worksheets["anz(T)"], 9));
                Assert.Equal(new[] { "anzGe(D)", "anzGe(T)", "midmax(D)", "midmax(T)", "per(D)", "per(T)", "anzFa(D)", "anzFa(T)", "taUe", "geBa(D)", "geBa(T)", "geKr(D)", "geKr(T)", "geLi(D)", "geLi(T)", "geTa" }, Blätter(mivirel));
                // The four sequences of the Mivirel export add up to 28 + 29 + 30 + 31 = 118.
                Assert.Equal(28.0 + 29 + 30 + 31, Summe(mivirel.Workbook.Worksheets["anzGe(T)"], 3));
            }
        }

        [Fact]
        public void AppSequenceSecondsBeforeTheEndFillTheLastSlot()
        {
            // One sequence is moved to 20 seconds before midnight. The total stays at 51, and row
            // 26, the 24th row from row 3, holds its 17 vehicles.
            using (ExcelPackage calleren = App("app_calleren.json", export => export["lSequenceCallerenII"][2]["date"] = "2024-03-04T23:59:40"))
            using (ExcelPackage mivirel = App("app_mivirel.json", export => export["lSequenceMivirel3003"][3]["date"] = "2024-03-04T23:59:40"))
            {
                Assert.Equal(51.0, Summe(calleren.Workbook.Worksheets["anz(T)"], 9));
                Assert.Equal(17.0, calleren.Workbook.Worksheets["anz(T)"].Cells[26, 9].Value);
                Assert.Equal(28.0 + 29 + 30 + 31, Summe(mivirel.Workbook.Worksheets["anzGe(T)"], 3));
            }
        }

        /// <summary>
        /// Every text of a workbook, sheet by sheet.
        /// </summary>
        static string Texte(MemoryStream mappe)
        {
            // The buffer is copied into a new stream, so the package reads it from the start
            // whatever the position of mappe.
            using (ExcelPackage paket = new ExcelPackage(new MemoryStream(mappe.ToArray())))
            {
                // Each cell becomes "sheet name, address = value", so two workbooks match only if
                // every cell does.
                return string.Join("\n", paket.Workbook.Worksheets.SelectMany(blatt => blatt.Cells.Select(zelle => blatt.Name + zelle.Address + "=" + zelle.Value)));
            }
        }

        [Fact]
        public void AppExportsRunningTogetherKeepTheirLanguages()
        {
            string calleren = File.ReadAllText(Hilfen.Daten("app_calleren.json")), mivirel = File.ReadAllText(Hilfen.Daten("app_mivirel.json"));
            Func<string, string>[] berichte =
            {
                sprache =>
                {
                    zalneTo.callerenII.AppJSON export = JsonConvert.DeserializeObject<zalneTo.callerenII.AppJSON>(calleren);
                    export.language = sprache;
                    return Texte(zalneTo.callerenII.ExceldokumentCallerenApp.erstelleAuswertungenServer(export));
                },
                sprache =>
                {
                    zalneTo.mivirel.AppJSON export = JsonConvert.DeserializeObject<zalneTo.mivirel.AppJSON>(mivirel);
                    export.language = sprache;
                    return Texte(zalneTo.mivirel.ExceldokumentMivirelApp.erstelleAuswertungenServer(export));
                },
            };
            foreach (Func<string, string> bericht in berichte)
            {
                string englisch = bericht("English"), deutsch = bericht("Deutsch");
                // English and German must differ, or the concurrent check below could not tell the
                // languages apart.
                Assert.NotEqual(englisch, deutsch);

                string[] sprachen = Enumerable.Range(0, 8).Select(i => i % 2 == 0 ? "English" : "Deutsch").ToArray();
                string[] gleichzeitig = new string[sprachen.Length];
                // Eight builds alternating between English and German run at once. Each captures
                // its own i and writes only its own slot of gleichzeitig.
                System.Threading.Thread[] threads = Enumerable.Range(0, sprachen.Length).Select(i => new System.Threading.Thread(() => gleichzeitig[i] = bericht(sprachen[i]))).ToArray();
                Array.ForEach(threads, thread => thread.Start());
                Array.ForEach(threads, thread => thread.Join());

                // Each concurrent result must equal the single-threaded workbook of its language,
                // so no language leaks from one build into another.
                Assert.Equal(sprachen.Select(sprache => sprache == "English" ? englisch : deutsch), gleichzeitig);
            }
        }

        [Fact]
        public void SheetsShowTheTextsOfTheirLanguage()
        {
            Übersetzter übersetzter = new Übersetzter();
            Assert.Equal("Löschen", übersetzter.Translation("Löschen", "Deutsch"));
            Assert.Equal("Clear", übersetzter.Translation("Löschen", "English"));
            // A text without an entry gives "", and callers then show the raw text.
            Assert.Equal("", übersetzter.Translation("Kleinwagen", "English"));

            // A class name without an entry is shown as it is.
            using (ExcelPackage mappe = Auswertung(Hilfen.Daten("calleren.txt"), einstellungen =>
            {
                einstellungen["selectedLanguage"] = "Deutsch";
                // The second class name is replaced with a text that has no translation.
                einstellungen["scFahrzeugklassenName"][1] = "Kleinwagen";
            }))
            {
                ExcelWorksheet roh = mappe.Workbook.Worksheets["raw(T)"];
                Assert.Equal("Geschwindigkeit", roh.Cells[2, 3].Value);
                // The untranslated name appears as written, while the class names left unchanged,
                // such as Lieferwagen, keep their German wording.
                Assert.Equal("Kleinwagen", roh.Cells[5, 8].Value);
                Assert.Equal("Lieferwagen", mappe.Workbook.Worksheets["anz(T)"].Cells[2, 5].Value);
            }
        }
    }
}
