/*
 * Builds an Excel report in memory from one measurement package and returns it as a stream. The
 * four table builders turn the package's lists into DataTables: a per-interval time series, speed
 * bands, per-day section distributions and velocity counts. erstelleAuswertungenServer calls those
 * builders first. It then runs nine selection cases in order, each handing the tables and a
 * one-row site table to a sheet builder whose worksheets are collected. The collected list goes
 * through a navigation builder, gets page footers, and is copied into one ExcelPackage bound to a
 * MemoryStream and saved. The thread-static selectedLanguage is set at the start of that call and
 * passed to every builder; two private helpers decode and scale images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Remoting.Messaging;
using System.Reflection.Emit;

namespace zalneTo.mivirel
{
    public static class ExceldokumentMivirelApp
    {
        /// <summary>
        /// ThreadStatic makes the initializer run only on the first thread that touches the class,
        /// so other threads start with null here; erstelleAuswertungenServer assigns it before any
        /// builder reads it, which keeps that null from reaching them.
        /// </summary>
        [ThreadStatic]
        private static string selectedLanguage = "English";

        //Tabellen-erstellung für Betriebsdatenerfassung
        public static DataTable erstelleVelocityTabelle(List<VelocityMivirel3003> lVelocityMivirel3003)
        {
            //Tabelle erstellen
            DataTable tabelleDaten = new DataTable();

            // Columns are created before any row so that NewRow below returns rows with this exact
            // schema; a column that is never assigned stays DBNull in every row.
            tabelleDaten.Columns.Add("Prozent", typeof(double));
            tabelleDaten.Columns.Add("Geschwindigkeit", typeof(int));
            tabelleDaten.Columns.Add("Anzahl", typeof(double));

            // One row is appended per list element, in list order; an empty list yields a table
            // with its columns and no rows.
            for (int i = 0; i <= lVelocityMivirel3003.Count - 1; i++)
            {
                VelocityMivirel3003 velocity = lVelocityMivirel3003.ElementAt(i);

                DataRow row = tabelleDaten.NewRow();

                row["Geschwindigkeit"] = velocity.geschwindigkeit;
                row["Anzahl"] = velocity.anzahl;

                tabelleDaten.Rows.Add(row);
            }

            return tabelleDaten;
        }

        /// <summary>
        /// Two passes: first a grid of empty time slots from datumAuswahlStart up to, but not
        /// including, datumAuswahlEnde, then each sequence is copied into the slot its date falls
        /// into. intervallAuswertung must be positive, because a zero step never advances DatumZeit
        /// and the first loop does not end.
        /// </summary>
        public static DataTable erstelleVerlaufsTabellen(List<SequenceMivirel3003> lSequenceMivirel3003, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int intervallAuswertung)
        {
            DateTime DatumZeit = datumAuswahlStart;
            //Tabelle erstellen
            DataTable tabelleDaten = new DataTable();

            // Column order here is also the order of ItemArray, which the overlay step at the end
            // copies as a whole.
            tabelleDaten.Columns.Add("Datum", typeof(DateTime));
            tabelleDaten.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            tabelleDaten.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            tabelleDaten.Columns.Add("Mid", typeof(int));
            tabelleDaten.Columns.Add("Max", typeof(int));
            tabelleDaten.Columns.Add("V10", typeof(int));
            tabelleDaten.Columns.Add("V30", typeof(int));
            tabelleDaten.Columns.Add("V50", typeof(int));
            tabelleDaten.Columns.Add("V85", typeof(int));

            // Only the two count columns are set to 0; Mid, Max and the V columns of a slot with
            // no sequence stay DBNull. Example: start 00:00, end 01:00, interval 15 gives four
            // rows, 00:00, 00:15, 00:30 and 00:45.
            while (DatumZeit < datumAuswahlEnde) //erstellt eine mit 0 gefüllte Tabelle, in der von der SQL-Abfrage Werte eingetragen werden.
            {
                DataRow row = tabelleDaten.NewRow();
                row["Datum"] = DatumZeit;
                row["Anzahl der Geschwindigkeitswerte"] = 0;
                row["Anzahl der Fahrzeuge"] = 0;
                tabelleDaten.Rows.Add(row);
                DatumZeit = DatumZeit.AddMinutes(intervallAuswertung);
            }

            for (int i = 0; i <= lSequenceMivirel3003.Count - 1; i++)
            {
                SequenceMivirel3003 sequenz = lSequenceMivirel3003.ElementAt(i);
                // The cast binds to TotalMinutes before the integer division, so the minutes are
                // truncated first and the quotient rounds down. Example: a sequence at 00:40 with
                // start 00:00 and interval 15 gives 40 / 15 = 2, the 00:30 slot. A date before the
                // start or at or after the end gives an index outside Rows and throws.
                int zeilennummer = (int)(sequenz.date - datumAuswahlStart).TotalMinutes / intervallAuswertung;
                // This row is never added to the table; it only serves as a template whose
                // ItemArray is copied into the slot row.
                DataRow row = tabelleDaten.NewRow();
                row["Datum"] = sequenz.date;
                row["Anzahl der Geschwindigkeitswerte"] = sequenz.speedvalues;
                row["Anzahl der Fahrzeuge"] = sequenz.vehicles;
                row["Max"] = sequenz.max;
                row["Mid"] = sequenz.mid;
                row["V85"] = sequenz.v85;
                row["V50"] = sequenz.v50;
                row["V30"] = sequenz.v30;
                row["V10"] = sequenz.v10;
                // ItemArray replaces every column of the slot, including Datum, which then holds
                // the sequence's own time (00:40 in the example) instead of the slot time. A
                // second sequence in the same slot overwrites the first.
                tabelleDaten.Rows[zeilennummer].ItemArray = row.ItemArray;
            }

            return tabelleDaten;
        }

        /// <summary>
        /// One row per speed band, in the order of the list; the band label goes into Bereich and
        /// its count into Geschwindigkeiten.
        /// </summary>
        public static DataTable erstelleFrequenzTabellen(List<FrequencyMivirel3003> lFrequencyMivirel3003)
        {
            //Tabelle erstellen
            DataTable tabelleDaten = new DataTable();

            tabelleDaten.Columns.Add("Bereich", typeof(string));
            tabelleDaten.Columns.Add("Geschwindigkeiten", typeof(int));

            for (int i = 0; i <= lFrequencyMivirel3003.Count - 1; i++)
            {
                FrequencyMivirel3003 frequency = lFrequencyMivirel3003.ElementAt(i);

                DataRow row = tabelleDaten.NewRow();

                row["Bereich"] = frequency.bereich;
                row["Geschwindigkeiten"] = frequency.speedvalues;

                tabelleDaten.Rows.Add(row);
            }

            return tabelleDaten;
        }

        /// <summary>
        /// Builds a grid with five time windows per day and one column per speed band, then fills
        /// each window from the matching datasheet section. Days and windows are addressed purely
        /// by position, so the row for day d and window j is d * 5 + j.
        /// </summary>
        public static DataTable erstelleVerteilungGeschwindigkeitTabelle(List<DatasheetMivirel3003> lDatasheetMivirel3003, List<FrequencyMivirel3003> lFrequencyMivirel3003, DateTime datumAuswahlStart, DateTime datumAuswahlEnde)
        {
            //0 bis 9 Uhr, 6 bis 20 Uhr, 15 bis 19 Uhr, 19 bis 24 Uhr, 0 bis 24 Uhr.
            List<List<int>> lIntervall = new List<List<int>>();
            // Each pair is a start hour and an end hour, the end being exclusive; the order of
            // these five pairs fixes the window index j used both when building the grid and when
            // placing sections.
            lIntervall.Add(new List<int> { 0, 9 });
            lIntervall.Add(new List<int> { 6, 20 });
            lIntervall.Add(new List<int> { 15, 19 });
            lIntervall.Add(new List<int> { 19, 24 });
            lIntervall.Add(new List<int> { 0, 24 });

            DateTime letzterErstellterTag = datumAuswahlStart;
            TimeSpan span = datumAuswahlEnde - datumAuswahlStart;
            // Convert.ToInt32 rounds the day count to the nearest integer, with halves going to
            // the even number. Example: 1 Jan 00:00 to 3 Jan 00:00 gives 2, and the loop below
            // then runs for days 0 to 2, making 3 days and 15 rows.
            int anzTage = Convert.ToInt32(span.TotalDays);

            DataTable tabelleDaten = new DataTable();

            tabelleDaten.Columns.Add("AbschnittStart", typeof(DateTime));
            tabelleDaten.Columns.Add("AbschnittStop", typeof(DateTime));
            for (int i = 0; i <= lFrequencyMivirel3003.Count - 1; i++)
            {
                FrequencyMivirel3003 Frequency = lFrequencyMivirel3003.ElementAt(i);
                // Add with only a name creates a string-typed column named after the band, so band
                // cells hold text. Two bands with the same name make this Add throw a
                // DuplicateNameException.
                tabelleDaten.Columns.Add(Frequency.bereich);
            }
            tabelleDaten.Columns.Add("Vmin", typeof(int));
            tabelleDaten.Columns.Add("Vd", typeof(int));
            tabelleDaten.Columns.Add("Vmax", typeof(int));
            tabelleDaten.Columns.Add("V85", typeof(int));
            tabelleDaten.Columns.Add("V10", typeof(int));

            // The loop bound is inclusive, so the grid covers anzTage + 1 days, the last one
            // containing datumAuswahlEnde itself.
            for (int i = 0; i <= anzTage; i++)
            {
                for (int j = 0; j <= lIntervall.Count - 1; j++)
                {
                    DataRow row = tabelleDaten.NewRow();
                    // Only year, month and day of the running date are kept, so any time of day in
                    // datumAuswahlStart is dropped and each window starts on the full hour.
                    DateTime start = new DateTime(letzterErstellterTag.Year, letzterErstellterTag.Month, letzterErstellterTag.Day, lIntervall.ElementAt(j).ElementAt(0), 0, 0);
                    // DateTime does not accept hour 24, so the stop is built as one second before
                    // the end hour and moved forward by one second when stored. Example: the
                    // window 19 to 24 gives 23:59:59, stored as 00:00 of the next day.
                    DateTime stopp = new DateTime(letzterErstellterTag.Year, letzterErstellterTag.Month, letzterErstellterTag.Day, (lIntervall.ElementAt(j).ElementAt(1) - 1), 59, 59);

                    row["AbschnittStart"] = start;
                    row["AbschnittStop"] = stopp.AddSeconds(1);
                    row["Vd"] = 0;
                    row["Vmax"] = 0;
                    row["Vmin"] = 0;
                    row["V85"] = 0;
                    row["V10"] = 0;
                    // Every band column and every speed column starts at 0 in the grid, so a
                    // window with no section still shows zeros.
                    for (int k = 0; k <= lFrequencyMivirel3003.Count - 1; k++)
                    {
                        FrequencyMivirel3003 Frequency = lFrequencyMivirel3003.ElementAt(k);
                        row[Frequency.bereich] = 0;
                    }
                    tabelleDaten.Rows.Add(row);
                }
                letzterErstellterTag = letzterErstellterTag.AddDays(1);
            }

            for (int i = 0; i <= lDatasheetMivirel3003.Count - 1; i++)
            {
                DatasheetMivirel3003 datasheet = lDatasheetMivirel3003.ElementAt(i);
                // The offset in days is rounded the same way as anzTage. Example: a datasheet for
                // 2 Jan 00:00 with start 1 Jan 00:00 gives 1, which addresses rows 5 to 9.
                TimeSpan differenz = datasheet.day - datumAuswahlStart;
                int anzTage1 = Convert.ToInt32(differenz.TotalDays);
                // Section j is written into window j of its day, so sections must come in the
                // order of lIntervall. A sixth section would land in window 0 of the following
                // day's rows.
                for (int j = 0; j <= datasheet.lSections.Count - 1; j++)
                {
                    DatasheetMivirel3003OneSection section = datasheet.lSections.ElementAt(j);

                    DataRow row = tabelleDaten.NewRow();
                    row["AbschnittStart"] = section.abschnittStart;
                    row["AbschnittStop"] = section.abschnittStop;
                    if (section.lFrequencyMivirel3003.Count<FrequencyMivirel3003>() > 0)
                    {
                        for (int k = 0; k <= section.lFrequencyMivirel3003.Count<FrequencyMivirel3003>() - 1; k++)
                        {
                            // Each band value goes into the column with the band's name; a name
                            // that is not among the columns created above makes the indexer throw
                            // an ArgumentException.
                            row[section.lFrequencyMivirel3003.ElementAt(k).bereich] = section.lFrequencyMivirel3003.ElementAt(k).speedvalues;
                        }
                    }
                    // Values are read from fixed positions of the section's info list: 7 for Vd, 8
                    // for Vmax, 13 for Vmin, 9 for V85 and 12 for V10. The list therefore needs at
                    // least 14 entries.
                    row["Vd"] = section.infolistMivirel3003.ElementAt(7);
                    row["Vmax"] = section.infolistMivirel3003.ElementAt(8);
                    row["Vmin"] = section.infolistMivirel3003.ElementAt(13);
                    row["V85"] = section.infolistMivirel3003.ElementAt(9);
                    row["V10"] = section.infolistMivirel3003.ElementAt(12);

                    // The whole grid row is replaced, so any band the section does not list
                    // becomes DBNull rather than keeping its 0. Example: day 1, section 3 goes to
                    // row 1 * 5 + 3 = 8.
                    tabelleDaten.Rows[anzTage1 * lIntervall.Count + j ].ItemArray = row.ItemArray;
                }
            }

            return tabelleDaten;
        }

        /// <summary>
        /// Builds every table first, then fills worksheets case by case, and finally merges
        /// everything into one workbook written to the returned stream.
        /// </summary>
        public static MemoryStream erstelleAuswertungenServer(AppJSON appPackage)
        {
            MemoryStream memoryStreamMivirel = new MemoryStream();

            List<bool> lAuswahl = new List<bool>();
            // First and Last throw on an empty sequence list. These two dates reach only the case
            // 8 sheet, while the tables below are sized from appPackage.start and appPackage.ende.
            DateTime datumAuswahlStart = appPackage.lSequenceMivirel3003.First().date;
            DateTime datumAuswahlEnde = appPackage.lSequenceMivirel3003.Last().date;

            // A fresh object is created here; the site fields, täglich and percentil below are
            // read from it, not from appPackage.
            mivirel3003_JSON gui_json = new mivirel3003_JSON();
            gui_json.gui = 2;

            // Written on every call. The field is static per thread, so a call running beside
            // another one keeps its own language.
            selectedLanguage = appPackage.language;
            string appKmhMph = appPackage.kmhMph;
            int appIntervall = appPackage.intervall;

            List<double> infolistMivirel3003 = appPackage.infolistMivirel3003;
            // These whole-period tables are what the non-daily branches pass to the builders; the
            // daily branches replace the local variables per day.
            DataTable Verlaufstabelle = erstelleVerlaufsTabellen(appPackage.lSequenceMivirel3003, appPackage.start, appPackage.ende, appPackage.intervall);
            DataTable Frequenztabelle = erstelleFrequenzTabellen(appPackage.lFrequencyMivirel3003);
            DataTable VerteilungGeschwindigkeit = erstelleVerteilungGeschwindigkeitTabelle(appPackage.lDatasheetMivirel3003, appPackage.lFrequencyMivirel3003, appPackage.start, appPackage.ende);
            DataTable ZeitabstandFahrzeuge = erstelleVelocityTabelle(appPackage.lVelocityMivirel3003);

            // A single-row table with the site and editor details, handed to most chart builders
            // together with the data.
            DataTable dtMessort = new DataTable();

            dtMessort.Columns.Add("Bearbeiter", typeof(string));
            dtMessort.Columns.Add("Kommentar", typeof(string));
            dtMessort.Columns.Add("Messort", typeof(string));
            dtMessort.Columns.Add("Ankommend", typeof(string));
            dtMessort.Columns.Add("Abfahrend", typeof(string));


            DataRow messortZeile = dtMessort.NewRow();

            messortZeile["Bearbeiter"] = gui_json.bearbeiter;
            messortZeile["Kommentar"] = gui_json.kommentar;
            messortZeile["Messort"] = gui_json.messort;
            messortZeile["Ankommend"] = gui_json.ankommend;
            messortZeile["Abfahrend"] = gui_json.abfahrend;

            dtMessort.Rows.Add(messortZeile);

            // Nine flags are created and all set to true, so every case 0 to 8 runs exactly once
            // and in index order, which fixes the order of the sheets in the workbook.
            for (int i = 0; i <= 8; i++)
            {
                lAuswahl.Add(false);
            }

            lAuswahl[0] = true;
            lAuswahl[1] = true;
            lAuswahl[2] = true;
            lAuswahl[3] = true;
            lAuswahl[4] = true;
            lAuswahl[5] = true;
            lAuswahl[6] = true;
            lAuswahl[7] = true;
            lAuswahl[8] = true;

            List<DataTable> listTabellenNachProtokoll        = null;
            List<DataTable> listTabellenNachProtokollHaeufigkeit = null;
            List<DataTable> listTabellenNachProtokollLinie   = null;
            List<List<double>> listInfolisten                = null;
            DataTable tabelleFrequenzTäglich    = null;
            DataTable tabelleVerteilungTäglich  = null;

            // This package writes into memoryStreamMivirel when Save is called at the end.
            ExcelPackage pkgTemp = new ExcelPackage(memoryStreamMivirel);
            List<ExcelWorksheet> worksheetsPkg = new List<ExcelWorksheet>();

            // Diagramm Sheets Tage
            ExcelPackage pkgDiagrTag = new ExcelPackage();
            // One builder per sheet kind, reused across cases; pkgVerlauf serves cases 0 to 3, and
            // pkgHaeufigkeit serves cases 5 and 6, with only the mode string differing.
            ExcelmappeVerlauf pkgVerlauf = new ExcelmappeVerlauf();
            ExcelmappeÜbersichtstabelle pkgOverview = new ExcelmappeÜbersichtstabelle();
            ExcelmappeHäufigkeit pkgHaeufigkeit = new ExcelmappeHäufigkeit();
            ExcelmappeVerteilung_Linie pkgVerteilungLinie = new ExcelmappeVerteilung_Linie();
            ExcelmappeÜbersichtstabelleGeschwindigkeit pkgOverviewSpeed = new ExcelmappeÜbersichtstabelleGeschwindigkeit();

            Navigationsleiste navleiste = new Navigationsleiste();

            bool täglich = gui_json.täglicheAuswertung;
            decimal percentil = gui_json.percentil;

            // The switch index, not the flag value, picks the sheet kind; a false flag skips its
            // case entirely.
            for (int i = 0; i < lAuswahl.Count; i++) //je nachdem welche checkebox in der guiDB angehakt wurde, wird die funktion ausgefülrt.
            {
                if (lAuswahl.ElementAt(i))
                {
                    switch (i)
                    {
                        // Cases 0 to 3 call the same builder with the same arguments and differ
                        // only in the mode string, whose daily form carries the suffix Täglich.
                        case 0:
                            if (täglich) //die Funktionen "erstellePackages..." holen das für die Auswertung vorgesehene Blatt und erstellen es für das EPPlus-Package.
                            {
                                for (int j = 0; j < listTabellenNachProtokoll.Count; j++) //für jeden Tag soll ein Bericht erstellt werden.
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "anzGeTäglich", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);

                                    // Only references to the builder's worksheets are collected
                                    // here; the copy into the final workbook happens after the
                                    // navigation step.
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++) //in unser letztendliches package kopieren wir alle einzelworksheets.
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "anzGe", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);

                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 1:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokoll.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "midmaxTäglich", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "midmax", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 2:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokoll.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "perTäglich", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "per", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 3:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokoll.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "anzFaTäglich", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgVerlauf.erstellePackage(Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "anzFa", dtMessort, selectedLanguage, percentil, appIntervall, appKmhMph);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 4:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokoll.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    // The overview builder takes just the time-series table, the
                                    // mode, the language and the interval, with no site table or
                                    // info list.
                                    pkgDiagrTag = pkgOverview.erstellePackage(Verlaufstabelle, "taUeTäglich", selectedLanguage, appIntervall);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgOverview.erstellePackage(Verlaufstabelle, "taUe", selectedLanguage, appIntervall);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 5:
                            if (täglich)
                            {
                                // The count comes from the frequency list, but the same index j is
                                // also used on the time-series list and the info list, so all
                                // three must hold one entry per day in the same order.
                                for (int j = 0; j < listTabellenNachProtokollHaeufigkeit.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    Frequenztabelle = listTabellenNachProtokollHaeufigkeit.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgHaeufigkeit.erstellePackage(Frequenztabelle, Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "geBaTäglich", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgHaeufigkeit.erstellePackage(Frequenztabelle, Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "geBa", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 6:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokollHaeufigkeit.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    Frequenztabelle = listTabellenNachProtokollHaeufigkeit.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgHaeufigkeit.erstellePackage(Frequenztabelle, Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "geKrTäglich", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                pkgDiagrTag = pkgHaeufigkeit.erstellePackage(Frequenztabelle, Verlaufstabelle, infolistMivirel3003, tabelleVerteilungTäglich, tabelleFrequenzTäglich, "geKr", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                            }
                            break;
                        case 7:
                            if (täglich)
                            {
                                for (int j = 0; j < listTabellenNachProtokollHaeufigkeit.Count; j++)
                                {
                                    Verlaufstabelle = listTabellenNachProtokoll.ElementAt(j);
                                    // Case 7 also replaces the velocity table with the day's entry
                                    // from the line list, again at the same index j.
                                    ZeitabstandFahrzeuge = listTabellenNachProtokollLinie.ElementAt(j);
                                    infolistMivirel3003 = listInfolisten.ElementAt(j);
                                    pkgDiagrTag = pkgVerteilungLinie.erstellePackage(ZeitabstandFahrzeuge, Verlaufstabelle, infolistMivirel3003, "geLiTäglich", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                    for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                    {
                                        worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                    };
                                }
                            }
                            else
                            {
                                // In the non-daily path the velocity table built from
                                // appPackage.lVelocityMivirel3003 is passed as it is.
                                pkgDiagrTag = pkgVerteilungLinie.erstellePackage(ZeitabstandFahrzeuge, Verlaufstabelle, infolistMivirel3003, "geLi", dtMessort, selectedLanguage, appKmhMph, appIntervall);
                                for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                                {
                                    worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                                };
                                break;
                            }
                            break;
                        case 8:
                            // Case 8 has no daily variant; it uses the day-window table together
                            // with the first and last sequence dates from the top of this method.
                            pkgDiagrTag = pkgOverviewSpeed.erstellePackage(VerteilungGeschwindigkeit, "geTa", datumAuswahlStart, datumAuswahlEnde, infolistMivirel3003, selectedLanguage, percentil);
                            for (int k = 0; k < pkgDiagrTag.Workbook.Worksheets.Count; k++)
                            {
                                worksheetsPkg.Add(pkgDiagrTag.Workbook.Worksheets.ElementAt(k));
                            };
                            break;
                        // Only an index above 8 reaches this case; it would return null without
                        // saving anything, which the nine flags above never allow.
                        default:
                            return null;
                    }
                }
            }

            // The returned list replaces the collected one, so whatever order and sheets the
            // navigation builder hands back is what gets written.
            worksheetsPkg = navleiste.erstellePackage(worksheetsPkg, selectedLanguage); //hier wird unsere navigationsleiste mithilfe der Methode "erstellePackage" quer in die Mappe gehauen.

            for (int i = 0; i < worksheetsPkg.Count; i++)
            {
                // &P and &N are Excel footer codes for the current page and the total page count,
                // printing for example "3 - 7". Setting the first, even and odd footers puts the
                // number on every printed page.
                worksheetsPkg.ElementAt(i).HeaderFooter.FirstFooter.CenteredText = string.Format("{0} - {1}", "&P", "&N");
                worksheetsPkg.ElementAt(i).HeaderFooter.EvenFooter.CenteredText = string.Format("{0} - {1}", "&P", "&N");
                worksheetsPkg.ElementAt(i).HeaderFooter.OddFooter.CenteredText = string.Format("{0} - {1}", "&P", "&N");
                // EPPlus copies the given sheet under the given name into pkgTemp; a name that is
                // already present in pkgTemp makes the Add call throw.
                ExcelWorksheet copySheet = pkgTemp.Workbook.Worksheets.Add(worksheetsPkg.ElementAt(i).Name, worksheetsPkg.ElementAt(i)); //auch hier wird das Package in die pkgTemp kopiert.
                if (i == 0) //im ersten Blatt wird auf die Zelle A3 geselektiert.
                {
                    copySheet.Select("A3");
                }
            }

            // Save writes the finished workbook into memoryStreamMivirel, the stream given to
            // pkgTemp's constructor, which is then returned to the caller.
            pkgTemp.Save();

            return memoryStreamMivirel;
        }

        /// <summary>
        /// A string that is not valid base64 makes FromBase64String throw a FormatException. The
        /// stream is left open because GDI+ needs it to stay readable for as long as the returned
        /// image is used.
        /// </summary>
        private static System.Drawing.Image StringToImage(string imageString)
        {
            byte[] bytes = Convert.FromBase64String(imageString);
            MemoryStream memoryStream = new MemoryStream(bytes);
            return System.Drawing.Image.FromStream(memoryStream);
        }

        /// <summary>
        /// Scales the image to the given height and derives the width with the same factor, keeping
        /// the aspect ratio. Example: 400×200 scaled to height 100 gives a factor of 0.5 and a
        /// 200×100 bitmap.
        /// </summary>
        private static System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, int height)
        {
            //Get the image current width  
            int sourceWidth = imgToResize.Width;
            //Get the image current height  
            int sourceHeight = imgToResize.Height;
            //Calculate  width with new desired size  
            float nPercent = (float)height / sourceHeight;
            // The int casts truncate, so a fractional width is rounded down. A result of 0 makes
            // the Bitmap constructor throw an ArgumentException.
            int destWidth = (int)(sourceWidth * nPercent);
            //Calculate height with new desired size  
            int destHeight = (int)(sourceHeight * nPercent);
            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            // Draw image with new width and height  
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            // Only the Graphics object is released here; the new bitmap goes to the caller, who
            // then owns it, while the source image is left untouched.
            g.Dispose();
            return b;
        }
    }
}
