/*
 * Builds an Excel evaluation workbook in memory from a JSON request of measurement rows, and
 * returns it as a MemoryStream, or null when there is nothing to build or the run is cancelled.
 * erstelleAuswertungen deserializes the request and filters the rows by speed and date. It takes
 * the base tables from DatatablesMivirel and, when the options ask for them, derives per-day,
 * weekday, time-of-day and datasheet tables through the private helpers, which select rows by
 * Richtung (0 or 1 for one direction, 2 for both) and hand them to BerechnungenMivirel. Each flag
 * set in lDiagramme picks one sheet builder, and the worksheets of every returned package are
 * gathered in order, followed by a raw-data sheet and a navigation bar. These are then copied into
 * the package that writes into the returned stream, with translated page footers and logos decoded
 * from base64. Between stages the method reports progress through Progress and stops with null as
 * soon as a cancellation is pending.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System.IO;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace zalneTo.mivirel
{
    public static class ExceldokumentMivirel
    {
        /// <summary>
        /// Language key for the current run. erstelleAuswertungen overwrites it from the request at
        /// every call, and the footer translation and every sheet builder read it from here. Being
        /// static, it is shared by all calls of the class.
        /// </summary>
        static string selectedlanguage = "English";
        /// <summary>
        /// One Übersetzter instance shared by all calls; in this class it only translates the
        /// footer word passed as "Seite".
        /// </summary>
        static Übersetzter translator = new Übersetzter();
        /// <summary>
        /// Returns a stream holding the saved workbook. It returns null when no row survives the
        /// speed and date filter, when a cancellation is pending at any progress checkpoint, or
        /// when a diagram flag beyond index 8 is set.
        /// </summary>
        public static MemoryStream erstelleAuswertungen(string json)
        {
            mivirel3003_JSON mivirelInput = JsonConvert.DeserializeObject<mivirel3003_JSON>(json);
            MemoryStream mem = new MemoryStream();
            // epp is the output package backed by mem. The sheets made by the individual builders
            // live in their own packages and are copied into epp near the end, and mem receives
            // the workbook when epp.Save runs.
            ExcelPackage epp = new ExcelPackage(mem);
            DataTable dt = mivirelInput.dtRAW;
            DateTime datumAuswahlStart = mivirelInput.datumAuswahlStart;
            DateTime datumAuswahlEnde = mivirelInput.datumAuswahlEnde;
            int intervallAuswertung = mivirelInput.intervallAuswertung;
            int mingeschwindigkeit = Convert.ToInt32(mivirelInput.mingeschwindigkeit);
            int maxgeschwindigkeit = Convert.ToInt32(mivirelInput.maxgeschwindigkeit);
            DateTime mindatum = mivirelInput.mindatum;
            DateTime maxdatum = mivirelInput.maxdatum;
            selectedlanguage = mivirelInput.selectedLanguage;
            decimal percentil = mivirelInput.percentil;
            decimal reichweite = mivirelInput.reichweite;
            decimal messzyklus = mivirelInput.messzyklus;
            bool wochentage = mivirelInput.wochentage;
            bool tageszeit = mivirelInput.tageszeit;
            string bearbeiter = mivirelInput.bearbeiter;
            string kommentar = mivirelInput.kommentar;
            string messort = mivirelInput.messort;
            string ankommend = mivirelInput.ankommend;
            string abfahrend = mivirelInput.abfahrend;
            int direction = mivirelInput.direction;
            int tempolimit = Convert.ToInt32(mivirelInput.tempolimit);
            StringCollection scAbschnitte = new StringCollection();
            scAbschnitte.AddRange(mivirelInput.scAbschnitte.ToArray());
            string km_mph = mivirelInput.km_mph;
            string selectedOEM = mivirelInput.selectedOEM;
            // The factor is 3.6 unless km_mph is exactly "mph" (case-sensitive), in which case it
            // is 2.237; any other unit string keeps 3.6. The factor is only forwarded to the
            // sequence, weekday and time-of-day builders, while the km_mph string itself goes to
            // the sheet builders for labelling.
            double kmh_mph_factor = 3.6;
            if (km_mph == "mph")
                kmh_mph_factor = 2.237;
            bool täglicheAuswertung = mivirelInput.täglicheAuswertung;
            string sGeschwindigkeitsklassen = mivirelInput.sGeschwindigkeitsklassen;
            string viasislogo = mivirelInput.viasislogo;
            string firmenlogo = mivirelInput.firmenlogo;
            // The positions of the flags matter, not only their values: the switch below maps
            // index 0 to 8 to specific sheets.
            List<bool> lDiagramme = new List<bool>(mivirelInput.lDiagramme);
            int gui = mivirelInput.gui;
            // Rows outside the requested speed range or date range are dropped first. The raw-data
            // copy taken below therefore also contains only rows that passed this filter.
            dt = BerechnungenMivirel.filterSpeedDate(dt, mingeschwindigkeit, maxgeschwindigkeit, mindatum, maxdatum);

            // With no rows left, no workbook is built and the caller receives null instead of a
            // stream, so the caller must handle that case.
            if(dt.Rows.Count == 0)
            {
                return null;
            }
            // The copy taken here, before uhrzeitRunden, is what the raw-data sheet receives at
            // the end. That sheet therefore shows the filtered rows with times not rounded to the
            // evaluation interval.
            DataTable dtRaw = dt.Copy();
            dt = BerechnungenMivirel.uhrzeitRunden(dt, intervallAuswertung);
            // Each call reports a percentage for the component identified by gui. A cancellation
            // pending afterwards ends the run with null before anything has been saved. The same
            // pattern repeats at 20, 40, 50, 55, 60, 65, 70, 80, 90 and 100 percent.
            Progress.progress(10, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }

            // Workbook und Klassenerstellung
            List<ExcelWorksheet> excelsheets = new List<ExcelWorksheet>();
            // neu is reassigned by every builder call. Only the worksheets of each returned
            // package are kept, appended to excelsheets in the order the builders run.
            ExcelPackage neu = new ExcelPackage();
            ExcelmappeVerlauf excelmappeVerlauf = new ExcelmappeVerlauf();
            ExcelmappeÜbersichtstabelle excelmappeÜbersichtstabelle = new ExcelmappeÜbersichtstabelle();
            ExcelmappeHäufigkeit excelmappeHäufigkeit = new ExcelmappeHäufigkeit();
            ExcelmappeVerteilung_Linie excelmappeVerteilung_Linie = new ExcelmappeVerteilung_Linie();
            ExcelmappeÜbersichtstabelleGeschwindigkeit excelmappeÜbersichtstabelleGeschwindigkeit = new ExcelmappeÜbersichtstabelleGeschwindigkeit();
            ExcelmappeRohdaten excelmappeRohdaten = new ExcelmappeRohdaten();
            Navigationsleiste navigationsleiste = new Navigationsleiste();

            Progress.progress(20, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }

            // erstelleDatatables works from the deserialized request rather than from the filtered
            // dt. It supplies the whole-range sequence, frequency and velocity tables, the infobox
            // values and the measurement-site table used by the non-daily sheets.
            DatatablesMivirel_JSON datTab = DatatablesMivirel.erstelleDatatables(mivirelInput);
            // From here on dt is the table prepared by DatatablesMivirel, and all per-day,
            // weekday, time-of-day and datasheet tables below are derived from it.
            dt = datTab.dtMivirelCopy;
            DataTable dtSequence = datTab.dtSequence;
            DataTable dtFrequency = datTab.dtFrequency;
            DataTable dtVelocity = datTab.dtVelocity;
            Progress.progress(40, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }


            // The datasheet table is built for the whole selection on every run, whatever the
            // flags say; only the sheet for index 8 reads it.
            DataTable dtDataSheet = createDatasheetDT(dt, datumAuswahlStart, datumAuswahlEnde, percentil, scAbschnitte, direction, sGeschwindigkeitsklassen);
            List<double> listInfobox = datTab.listInfobox;

            DataTable dtMessort = datTab.dtMessort;

            Progress.progress(50, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }
            // These lists stay null unless the daily evaluation is enabled. The switch reads them
            // only in its daily branches, which run under the same condition.
            List<DataTable> dtSequenceDaily = null;
            List<DataTable> dtFrequencyDaily = null;
            List<DataTable> dtVelocityDaily = null;
            List<List<double>> infoboxlistDaily = null;
            if (täglicheAuswertung)
            {
                // All four daily helpers walk the same Tag range of the same dt and skip the same
                // empty days. Position j in each list therefore refers to the same calendar day,
                // which the switch relies on when it indexes several lists with one j.
                dtSequenceDaily = createSequenceDTEachDay(dt, datumAuswahlStart, datumAuswahlEnde, reichweite, percentil, intervallAuswertung, direction, messzyklus, kmh_mph_factor);
                Progress.progress(55, gui);
                if (Progress.cancelProgress())
                {
                    return null;
                }
                dtFrequencyDaily = createFrequencyDTEachDay(dt, datumAuswahlStart, datumAuswahlEnde, sGeschwindigkeitsklassen, direction);
                Progress.progress(60, gui);
                if (Progress.cancelProgress())
                {
                    return null;
                }
                dtVelocityDaily = createVerlocityDTEachDay(dt, datumAuswahlStart, datumAuswahlEnde, direction);
                Progress.progress(65, gui);
                if (Progress.cancelProgress())
                {
                    return null;
                }

                // Each day's infobox values are computed from that day's rows, but every day is
                // given the whole-range dtSequence.
                infoboxlistDaily = createInfoboxListEachDay(dt, dtSequence, datumAuswahlStart, datumAuswahlEnde, tempolimit, direction, percentil);
            }
            Progress.progress(70, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }
            // dtWeekday and dtTime remain null when their options are off and are then passed to
            // the builders as null.
            DataTable dtWeekday = null;
            if (wochentage)
            {
                dtWeekday = createWeekdaysDT(dt, datumAuswahlStart, datumAuswahlEnde, reichweite, percentil, messzyklus, direction, kmh_mph_factor);
            }
            DataTable dtTime = null;
            if (tageszeit)
            {
                dtTime = createTimeDT(dt, datumAuswahlStart, datumAuswahlEnde, reichweite, percentil, intervallAuswertung, direction, messzyklus, kmh_mph_factor);
            }
            Progress.progress(80, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }
            // Flag positions map to sheets as follows. Index 0 to 3 go to ExcelmappeVerlauf with
            // keys "anzGe", "midmax", "per" and "anzFa". Index 4 goes to the overview table, 5 and
            // 6 to the frequency builder with "geBa" and "geKr", 7 to the line distribution and 8
            // to the speed overview table. In daily mode each of 0 to 7 uses the key with
            // "Täglich" appended and yields one package per day, so sheets appear in flag order,
            // then day order.
            for (int i = 0; i < lDiagramme.Count; i++)
            {
                if (lDiagramme.ElementAt(i))
                {
                    switch (i)
                    {
                        case 0:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtSequenceDaily.Count(); j++)
                                {
                                    // In daily mode dtSequence and listInfobox are overwritten
                                    // with the current day's values. Every case takes its daily
                                    // branch under the same flag, so no later case expects the
                                    // whole-range values in these variables, and case 8 reads
                                    // datTab.listInfobox directly.
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    // The key string selects the chart variant. Each day gets its
                                    // own sequence and infobox values, but the weekday and
                                    // time-of-day tables passed along still cover the whole
                                    // selection.
                                    neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "anzGeTäglich", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "anzGe", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 1:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtSequenceDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "midmaxTäglich", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "midmax", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 2:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtSequenceDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "perTäglich", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "per", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 3:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtSequenceDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "anzFaTäglich", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeVerlauf.erstellePackage(dtSequence, listInfobox, dtWeekday, dtTime, "anzFa", dtMessort, selectedlanguage, percentil, intervallAuswertung, km_mph);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 4:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtSequenceDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    // The overview table needs only the day's sequence table;
                                    // neither infobox values nor the weekday and time-of-day
                                    // tables are passed.
                                    neu = excelmappeÜbersichtstabelle.erstellePackage(dtSequence, "taUeTäglich", selectedlanguage, intervallAuswertung);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeÜbersichtstabelle.erstellePackage(dtSequence, "taUe", selectedlanguage, intervallAuswertung);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 5:
                            if (täglicheAuswertung)
                            {
                                // The loop is bounded by the frequency list but also indexes the
                                // sequence and infobox lists. They have the same length because
                                // every daily list is built over the same days.
                                for (int j = 0; j < dtFrequencyDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    dtFrequency = dtFrequencyDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, listInfobox, dtWeekday, dtTime, "geBaTäglich", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                // Indices 5 and 6 use the same builder and differ only in the key,
                                // "geBa" or "geKr". Both receive the frequency table together with
                                // the sequence table and infobox values.
                                neu = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, listInfobox, dtWeekday, dtTime, "geBa", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 6:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtFrequencyDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    dtFrequency = dtFrequencyDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, listInfobox, dtWeekday, dtTime, "geKrTäglich", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                neu = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, listInfobox, dtWeekday, dtTime, "geKr", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 7:
                            if (täglicheAuswertung)
                            {
                                // Bounded by the frequency list while reading the velocity list;
                                // both hold one entry per non-empty day, so the counts match.
                                for (int j = 0; j < dtFrequencyDaily.Count(); j++)
                                {
                                    dtSequence = dtSequenceDaily.ElementAt(j);
                                    dtVelocity = dtVelocityDaily.ElementAt(j);
                                    listInfobox = infoboxlistDaily.ElementAt(j);
                                    neu = excelmappeVerteilung_Linie.erstellePackage(dtVelocity, dtSequence, listInfobox, "geLiTäglich", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                    for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                    {
                                        excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                    }
                                }
                            }
                            else
                            {
                                // The line-distribution builder takes the velocity table instead
                                // of the frequency table, and no weekday or time-of-day tables.
                                neu = excelmappeVerteilung_Linie.erstellePackage(dtVelocity, dtSequence, listInfobox, "geLi", dtMessort, selectedlanguage, km_mph, intervallAuswertung);
                                for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                                {
                                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                                }
                            }
                            break;
                        case 8:
                            // This sheet is built once, from the datasheet table and the infobox
                            // values for the whole selected range, which the daily cases do not
                            // change.
                            neu = excelmappeÜbersichtstabelleGeschwindigkeit.erstellePackage(dtDataSheet, "geTa", datumAuswahlStart, datumAuswahlEnde, datTab.listInfobox, selectedlanguage, percentil);
                            for (int x = 0; x < neu.Workbook.Worksheets.Count; x++)
                            {
                                excelsheets.Add(neu.Workbook.Worksheets.ElementAt(x));
                            }
                            break;
                        // A true flag at any position beyond 8 ends the whole run with null, even
                        // after earlier sheets were already built.
                        default:
                            return null;
                    }
                }
            }
            // If building the raw-data sheet throws, the exception is swallowed and the workbook
            // is produced without that sheet.
            try
            {
                neu = excelmappeRohdaten.erstellePackage(dtRaw, null, selectedlanguage);
                for (int j = 0; j < neu.Workbook.Worksheets.Count; j++)
                {
                    excelsheets.Add(neu.Workbook.Worksheets.ElementAt(j));
                }
            }
            catch
            {

            }
            Progress.progress(90, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }
            // The navigation step returns the list used from here on, so its sheets and their
            // order are what end up in the output.
            excelsheets = navigationsleiste.erstellePackage(excelsheets, selectedlanguage);

            for (int i = 0; i < excelsheets.Count; i++)
            {
                // The footer reads the translated word followed by the EPPlus page-number and
                // page-count codes, separated by " - ". It is set on the first, even and odd
                // footers so that every printed page carries it, whichever footer the sheet's
                // layout uses.
                excelsheets.ElementAt(i).HeaderFooter.FirstFooter.CenteredText = String.Format(translator.Translation("Seite", selectedlanguage) + @" {0} - {1}", ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);
                excelsheets.ElementAt(i).HeaderFooter.EvenFooter.CenteredText = String.Format(translator.Translation("Seite", selectedlanguage) + @" {0} - {1}", ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);
                excelsheets.ElementAt(i).HeaderFooter.OddFooter.CenteredText = String.Format(translator.Translation("Seite", selectedlanguage) + @" {0} - {1}", ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);
                // Add with an existing worksheet copies that sheet, under the same name, into epp.
                // Sheet names must therefore be unique across all builders, since EPPlus rejects a
                // duplicate worksheet name.
                ExcelWorksheet WS2 = epp.Workbook.Worksheets.Add(excelsheets.ElementAt(i).Name, excelsheets.ElementAt(i));
                if (i == 0)
                {
                    // Only the first copied sheet gets A3 as its selected cell.
                    WS2.Select("A3");
                }
                // This logo is only added when selectedOEM is exactly "meldavia". Any failure
                // while decoding, resizing or placing it is swallowed, and the sheet is left
                // without that logo.
                if (selectedOEM == "meldavia")
                {
                    try
                    {
                        Image imgmeldavia = StringToImage(viasislogo);
                        imgmeldavia = resizeImage(imgmeldavia, 80);
                        // The logo is scaled to 80 pixels high and centred horizontally within the
                        // first 280 pixels. For example, a 120-pixel-wide image gets a left offset
                        // of (280 - 120) / 2 = 80, and an image wider than 280 pixels gets a
                        // negative offset.
                        WS2.Drawings.AddPicture("logo", imgmeldavia).SetPosition(0, (280 - imgmeldavia.Width) / 2);
                        imgmeldavia.Dispose();
                    }
                    catch
                    { }
                }
                try
                {
                    // The company logo is scaled to 50 pixels high and added at most once per
                    // sheet. Any exception skips it for that sheet only; later sheets still try
                    // again.
                    Image imgfirmenlogo = StringToImage(firmenlogo);
                    imgfirmenlogo = resizeImage(imgfirmenlogo, 50);
                    // The first marker found in the sheet name decides the placement, with the
                    // logo's right edge aligned to a fixed x coordinate. On a "(D)" sheet a
                    // 100-pixel-wide logo sits 104 pixels from the top with left offset 1282 - 100
                    // = 1182. A name with none of the markers gets no company logo, and the image
                    // is only disposed.
                    if(excelsheets.ElementAt(i).Name.Contains("(D)"))
                    WS2.Drawings.AddPicture("logoD", imgfirmenlogo).SetPosition(104, 1282 - imgfirmenlogo.Width);
                    else if (excelsheets.ElementAt(i).Name.Contains("(T)"))
                        WS2.Drawings.AddPicture("logoT", imgfirmenlogo).SetPosition(10, 965 - imgfirmenlogo.Width);
                    else if (excelsheets.ElementAt(i).Name.Contains("taUe"))
                        WS2.Drawings.AddPicture("logotaUe", imgfirmenlogo).SetPosition(10, 1652 - imgfirmenlogo.Width);
                    else if (excelsheets.ElementAt(i).Name.Contains("geTa"))
                        WS2.Drawings.AddPicture("logotaUe", imgfirmenlogo).SetPosition(10, 3064 - imgfirmenlogo.Width);
                    imgfirmenlogo.Dispose();
                }
                catch
                { }
            }
            Progress.progress(100, gui);
            if (Progress.cancelProgress())
            {
                return null;
            }
            // Save writes the assembled workbook into mem, which is returned without being
            // disposed, so the caller owns the stream.
            epp.Save();
            return mem;
        }
        /// <summary>
        /// The string must be base64; invalid input throws, and the logo code catches that. The
        /// MemoryStream is left open because GDI+ needs an Image's source stream for as long as the
        /// image is used.
        /// </summary>
        private static Image StringToImage(string imageString)
        {
            return Image.FromStream(new MemoryStream(Convert.FromBase64String(imageString)));
        }

        /// <summary>
        /// Scales proportionally so that the result is height pixels high. A 200 x 100 image with
        /// height 50 gives nPercent 0.5 and a 100 x 50 bitmap. The int casts truncate, so a
        /// computed width of 99.9 becomes 99.
        /// </summary>
        private static Image resizeImage(Image imgToResize, int height)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
            float nPercent = (float)height / sourceHeight;
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            // The returned Bitmap is owned by the caller. The source image, a decoded logo, is
            // released.
            g.Dispose();
            imgToResize.Dispose();

            return b;
        }
        /// <summary>
        /// Rows are selected by Datum with both bounds inclusive, the bounds written into the
        /// filter expression with DateTime.ToString(). The matching rows are handed to
        /// createEintrittAustrittDT.
        /// </summary>
        private static DataTable createInOutDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde)
        {
            DataRow[] finalRows = dt.Select("Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'");
            return BerechnungenMivirel.createEintrittAustrittDT(finalRows);
        }
        /// <summary>
        /// This routine creates the DataTable for the sequence diagram. 
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="intervallAuswertung">int intervallAuswertung</param>
        /// <param name="direction">int direction</param>
        /// <returns>The complete DataTable for the sequence diagram.</returns>
        private static DataTable createSequenceDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal reichweite, decimal percentil, int intervallAuswertung, int direction, decimal messzyklus,  double kmh_mph_factor)
        {
            DataTable dtSequence = new DataTable();
            // Rows are ordered by Datum before BerechnungenMivirel builds the sequence. A
            // direction other than 0, 1 or 2 leaves the empty table, which is still passed to
            // createSequenceFinalDT together with the date range and interval.
            if(direction == 0)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("Richtung = 0 ", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if(direction == 1)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("Richtung = 1 ", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if(direction == 2)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            dtSequence = BerechnungenMivirel.createSequenceFinalDT(dtSequence, datumAuswahlStart, datumAuswahlEnde, intervallAuswertung);

            return dtSequence;
        }
        private static List<DataTable> createSequenceDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal reichweite, decimal percentil, int intervallAuswertung, int direction, decimal messzyklus, double kmh_mph_factor)
        {
            // The day range runs from the Tag of the first row to that of the last, so dt must
            // have at least one row and days outside that span are never visited. A Tag value with
            // no rows is skipped rather than producing an empty table.
            int minday = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int maxday = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            List<DataTable> dtsequencedaily = new List<DataTable>();
            for(int i = minday; i <= maxday; i++)
            {
                DataRow[] days = dt.Select("Tag = '" + i + "'");
                if(days.Length != 0)
                {
                    // Each day's window starts at midnight of its first row's date and ends at the
                    // next midnight. A first row at 14:05 gives 00:00 that day to 00:00 the
                    // following day.
                    DateTime firstday = (DateTime)days.ElementAt(0)["Datum"];
                    DateTime startday = new DateTime(firstday.Year, firstday.Month, firstday.Day, 0, 0, 0);
                    DateTime endday = startday.AddDays(1);
                    dtsequencedaily.Add(createSequenceDT(days.CopyToDataTable(), startday, endday, reichweite, percentil, intervallAuswertung, direction, messzyklus, kmh_mph_factor));
                }
            }
            return dtsequencedaily;
        }
        /// <summary>
        /// This routine creates the DataTable for the frequence diagram.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="sGeschwindigkeitsklassen">string sGeschwindigkeitsklassen</param>
        /// <param name="direction">int direction</param>
        /// <returns>DataTable for the frequency diagram.</returns>
        private static DataTable createFrequencyDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, string sGeschwindigkeitsklassen, int direction)
        {
            DataTable dtFrequency = new DataTable();
            // The bounds are 1, then every speed class except the last, then 1000. "30,50,70,90"
            // yields [1, 30, 50, 70, 1000], matching the datasheet columns "<= 30", "31-50",
            // "51-70" and "> 70". An empty string yields only [1, 1000], and a non-numeric entry
            // other than the last throws.
            List<int> categories = new List<int>();
            categories.Add(1);
            string[] speedclasses = sGeschwindigkeitsklassen.Split(',');
            for (int i = 0; i <= speedclasses.Count() - 2; i++)
            {
                categories.Add(Convert.ToInt32(speedclasses.ElementAt(i)));
            }
            categories.Add(1000);
            // As in the other helpers, 0 and 1 keep one Richtung and 2 keeps both. Any other value
            // returns the empty table without columns.
            if(direction == 0)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("Richtung = 0 ", "Datum"), categories);
            }
            else if(direction == 1)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("Richtung = 1 ", "Datum"), categories);
            }
            else if(direction == 2)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("", "Datum"), categories);
            }

            return dtFrequency;
        }
        /// <summary>
        /// Uses the same day walk as createSequenceDTEachDay, so the resulting list lines up with
        /// it day by day.
        /// </summary>
        private static List<DataTable> createFrequencyDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, string sGeschwindigkeitsklassen, int direction)
        {
            int minday = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int maxday = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);
            List<DataTable> dtfrequencydaily = new List<DataTable>();

            for (int i = minday; i <= maxday; i++)
            {
                DataRow[] days = dt.Select("Tag = '" + i + "'");
                if (days.Length != 0)
                {
                    DateTime firstday = (DateTime)days.ElementAt(0)["Datum"];
                    DateTime startday = new DateTime(firstday.Year, firstday.Month, firstday.Day, 0, 0, 0);
                    DateTime endday = startday.AddDays(1);
                    dtfrequencydaily.Add(createFrequencyDT(days.CopyToDataTable(), startday, endday, sGeschwindigkeitsklassen, direction));
                }
            }
            return dtfrequencydaily;
        }
        /// <summary>
        /// This routine creates the DataTable for the infobox in the diagrams.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="dtSequence">DataTable dtSequence</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="tempolimit">int tempolimit</param>
        /// <param name="direction">int direction</param>
        /// <param name="wählbaresPercentil">decimal wählbaresPercentil</param>
        /// <returns></returns>
        private static List<double> createInfoboxList(DataTable dt, DataTable dtSequence, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int tempolimit, int direction, decimal wählbaresPercentil)
        {
            return BerechnungenMivirel.createChartInfoList(dt, dtSequence, datumAuswahlStart, datumAuswahlEnde, tempolimit, direction, wählbaresPercentil);
        }
        /// <summary>
        /// Uses the same day walk as the other daily helpers. The day's midnight-to-midnight window
        /// is passed to createChartInfoList as its start and end.
        /// </summary>
        private static List<List<double>> createInfoboxListEachDay(DataTable dt, DataTable dtSequence, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int tempolimit, int direction, decimal wählbaresPercentil)
        {
            int minday = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int maxday = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            List<List<double>> infoboxlist = new List<List<double>>();

            for (int i = minday; i <= maxday; i++)
            {
                DataRow[] days = dt.Select("Tag = '" + i + "'");
                if (days.Length != 0)
                {
                DateTime firstday = (DateTime)days.ElementAt(0)["Datum"];
                DateTime startday = new DateTime(firstday.Year, firstday.Month, firstday.Day, 0, 0, 0);
                DateTime endday = startday.AddDays(1);
                    infoboxlist.Add(BerechnungenMivirel.createChartInfoList(days.CopyToDataTable(), dtSequence, startday, endday, tempolimit, direction, wählbaresPercentil));
                }
            }
            return infoboxlist;
        }
        /// <summary>
        /// This routine creates the DataTable for the sequence by time diagram.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="intervallAuswertung">int intervallAuswertung</param>
        /// <param name="direction">int direction</param>
        /// <returns>DataTable for the sequence by time</returns>
        private static DataTable createTimeDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal reichweite, decimal percentil, int intervallAuswertung, int direction, decimal messzyklus, double kmh_mph_factor)
        {
            // Rows of all selected days are filtered by direction and by Datum between inclusive
            // bounds, then sorted by Uhrzeit alone. Readings from different days with the same
            // time of day therefore lie next to each other when createSequenceTimeDT receives
            // them. createTimeFinalDT then applies the evaluation interval.
            DataTable dtTime = new DataTable();
            if(direction == 0)
            {
                dtTime = BerechnungenMivirel.createSequenceTimeDT(dt.Select("Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if(direction == 1)
            {
                dtTime = BerechnungenMivirel.createSequenceTimeDT(dt.Select("Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if(direction == 2)
            {
                dtTime = BerechnungenMivirel.createSequenceTimeDT(dt.Select("Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            dtTime = BerechnungenMivirel.createTimeFinalDT(dtTime, intervallAuswertung);

            return dtTime;
        }
        /// <summary>
        /// This routine creates the DataTable for the datasheet needed for the infobox and Daten/Uhrzeiten sheet.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="wählbaresPercentil">decimal wählbaresPercentil</param>
        /// <param name="scAbschnitte">Contains the interval bounds (hours) for the datasheet.
        /// 0: Lower bound of the first interval.
        /// 1: Upper bound of the first interval.
        /// 2: Lower bound of the second interval.
        /// 3: Upper bound of the second interval.
        /// 4: Lower bound of the third interval.
        /// 5: Upper bound of the third interval.
        /// 6: Lower bound of the fourth interval.
        /// 7: Upper bound of the fourth interval.
        /// </param>
        /// <param name="direction">int direction</param>
        /// <param name="sGeschwindigkeitsklassen">string sGeschwindigkeitsklassen</param>
        /// <returns>DataTable for the datasheet</returns>
        private static DataTable createDatasheetDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal wählbaresPercentil, StringCollection scAbschnitte, int direction, string sGeschwindigkeitsklassen)
        {
            DataTable dtDataSheet = new DataTable();

            // scAbschnitte must hold at least eight entries, each an hour. A start hour must be 0
            // to 23 and an end hour 1 to 24, because the end is built as hour minus one at 59:59;
            // an end of 0 makes that hour -1 and the DateTime constructor throws.
            int infoboxanfangtag = Convert.ToInt32(scAbschnitte[0]);
            int infoboxendetag = Convert.ToInt32(scAbschnitte[1]);
            int infoboxanfangabend = Convert.ToInt32(scAbschnitte[2]);
            int infoboxendeabend = Convert.ToInt32(scAbschnitte[3]);
            int infoboxanfangspäabend = Convert.ToInt32(scAbschnitte[4]);
            int infoboxendespäabend = Convert.ToInt32(scAbschnitte[5]);
            int infoboxanfangnacht = Convert.ToInt32(scAbschnitte[6]);
            int infoboxendenacht = Convert.ToInt32(scAbschnitte[7]);

            // The fifth window is fixed to the whole day, 00:00:00 to 23:59:59, whatever
            // scAbschnitte holds.
            int infoboxanfangweitere = 0;
            int infoboxendeweitere = 24;

            // Built by the same rule as in createFrequencyDT, so the counting bounds match the
            // column labels added below.
            List<int> categories = new List<int>();
            categories.Add(1);
            string[] speedclasses = sGeschwindigkeitsklassen.Split(',');
            for (int i = 0; i <= speedclasses.Count() - 2; i++)
            {
                categories.Add(Convert.ToInt32(speedclasses.ElementAt(i)));
            }
            categories.Add(1000);
            DataRow[] finalRowsTag = null;
            DataRow[] finalRowsAbendVordr = null;
            DataRow[] finalRowsAbendPendr = null;
            DataRow[] finalRowsSpätAbendVordr = null;
            DataRow[] finalRowsNacht = null;

            dtDataSheet = new DataTable();
            dtDataSheet.Columns.Add("AbschnittStart", typeof(DateTime));
            dtDataSheet.Columns.Add("AbschnittStop", typeof(DateTime));
            // One column per speed class, labelled from the class string: "30,50,70,90" gives "<=
            // 30", "31-50", "51-70" and "> 70". The last entry's own value appears in no label.
            // These columns are added without a type, so they hold strings.
            for (int i = 0; i <= speedclasses.Length - 1; i++)
            {
                string anzahlgeschwindigkeiten = "";
                if (i == 0)
                    anzahlgeschwindigkeiten = "<= " + speedclasses.ElementAt(i).ToString();
                else if (i == speedclasses.Length - 1)
                    anzahlgeschwindigkeiten = "> "+ speedclasses.ElementAt(i - 1).ToString();
                else
                {
                    anzahlgeschwindigkeiten = (Convert.ToInt32(speedclasses.ElementAt(i - 1)) + 1).ToString() + "-" + speedclasses.ElementAt(i).ToString();
                }

                dtDataSheet.Columns.Add(anzahlgeschwindigkeiten);
            }
            dtDataSheet.Columns.Add("Gesamt", typeof(int));
            dtDataSheet.Columns.Add("Vmin", typeof(int));
            dtDataSheet.Columns.Add("Vd", typeof(int));
            dtDataSheet.Columns.Add("Vmax", typeof(int));
            dtDataSheet.Columns.Add("V85", typeof(int));
            dtDataSheet.Columns.Add("V10", typeof(int));

            int mintag = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int maxtag = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);
            DateTime anfangstag = datumAuswahlStart;
            // dauer is TotalDays passed through Convert.ToInt32, which rounds to the nearest whole
            // number, halves to even, and the loop runs dauer + 1 times. Monday 00:00 to Wednesday
            // 00:00 gives 2 and rows for Monday, Tuesday and Wednesday; 2.5 days also round to 2.
            TimeSpan dauerAnalyse = datumAuswahlEnde - datumAuswahlStart;
            int dauer = Convert.ToInt32(dauerAnalyse.TotalDays);
            for (int j = 0; j <= dauer; j++)
            {
                // Every window lies inside one calendar day. With hours 6 and 22 the window is
                // 06:00:00 to 21:59:59, and a start hour later than its end hour selects no rows
                // instead of spanning midnight.
                DateTime startTimeTag = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxanfangtag, 0, 0);
                DateTime endTimeTag = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxendetag - 1, 59, 59);

                DateTime startTimeAbendVordr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxanfangabend, 0, 0);
                DateTime endTimeAbendVordr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxendeabend - 1, 59, 59);

                DateTime startTimeAbendPendr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxanfangspäabend, 0, 0);
                DateTime endTimeAbendPendr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxendespäabend - 1, 59, 59);

                DateTime startTimeSpätAbendVordr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxanfangnacht, 0, 0);
                DateTime endTimeSpätAbendVordr = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxendenacht - 1, 59, 59);

                DateTime startTimeNacht = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxanfangweitere, 0, 0);
                DateTime endTimeNacht = new DateTime(anfangstag.Year, anfangstag.Month, anfangstag.Day, infoboxendeweitere - 1, 59, 59);


                // The direction picks the Richtung filter as in the other helpers. For any other
                // value the arrays are not reassigned and keep what they held before.
                if (direction == 0)
                {
                    finalRowsTag = dt.Select("Datum >= '" + startTimeTag.ToString() + "' and Datum <= '" + (endTimeTag).ToString() + "' and Richtung = 0", "Datum");
                    finalRowsAbendVordr = dt.Select("Datum >= '" + startTimeAbendVordr.ToString() + "' and Datum <= '" + (endTimeAbendVordr).ToString() + "' and Richtung = 0", "Datum");
                    finalRowsAbendPendr = dt.Select("Datum >= '" + startTimeAbendPendr.ToString() + "' and Datum <= '" + (endTimeAbendPendr).ToString() + "' and Richtung = 0", "Datum");
                    finalRowsSpätAbendVordr = dt.Select("Datum >= '" + startTimeSpätAbendVordr.ToString() + "' and Datum <= '" + (endTimeSpätAbendVordr).ToString() + "' and Richtung = 0", "Datum");
                    finalRowsNacht = dt.Select("Datum >= '" + startTimeNacht.ToString() + "' and Datum <= '" + (endTimeNacht).ToString() + "' and Richtung = 0", "Datum");
                }
                else if (direction == 1)
                {
                    finalRowsTag = dt.Select("Datum >= '" + startTimeTag.ToString() + "' and Datum <= '" + (endTimeTag).ToString() + "' and Richtung = 1", "Datum");
                    finalRowsAbendVordr = dt.Select("Datum >= '" + startTimeAbendVordr.ToString() + "' and Datum <= '" + (endTimeAbendVordr).ToString() + "' and Richtung = 1", "Datum");
                    finalRowsAbendPendr = dt.Select("Datum >= '" + startTimeAbendPendr.ToString() + "' and Datum <= '" + (endTimeAbendPendr).ToString() + "' and Richtung = 1", "Datum");
                    finalRowsSpätAbendVordr = dt.Select("Datum >= '" + startTimeSpätAbendVordr.ToString() + "' and Datum <= '" + (endTimeSpätAbendVordr).ToString() + "' and Richtung = 1", "Datum");
                    finalRowsNacht = dt.Select("Datum >= '" + startTimeNacht.ToString() + "' and Datum <= '" + (endTimeNacht).ToString() + "' and Richtung = 1", "Datum");
                }
                else if (direction == 2)
                {
                    finalRowsTag = dt.Select("Datum >= '" + startTimeTag.ToString() + "' and Datum <= '" + (endTimeTag).ToString() + "'", "Datum");
                    finalRowsAbendVordr = dt.Select("Datum >= '" + startTimeAbendVordr.ToString() + "' and Datum <= '" + (endTimeAbendVordr).ToString() + "'", "Datum");
                    finalRowsAbendPendr = dt.Select("Datum >= '" + startTimeAbendPendr.ToString() + "' and Datum <= '" + (endTimeAbendPendr).ToString() + "'", "Datum");
                    finalRowsSpätAbendVordr = dt.Select("Datum >= '" + startTimeSpätAbendVordr.ToString() + "' and Datum <= '" + (endTimeSpätAbendVordr).ToString() + "'", "Datum");
                    finalRowsNacht = dt.Select("Datum >= '" + startTimeNacht.ToString() + "' and Datum <= '" + (endTimeNacht).ToString() + "'", "Datum");
                }
                    // Five rows are appended per day in a fixed order: the four configured
                    // windows, then the whole day. Each stop value is the end time plus one
                    // second, so 21:59:59 is stored as 22:00:00.
                    dtDataSheet.Rows.Add(BerechnungenMivirel.createDatasheetDT(finalRowsTag, dtDataSheet, startTimeTag, endTimeTag.AddSeconds(1), wählbaresPercentil, categories));
                    dtDataSheet.Rows.Add(BerechnungenMivirel.createDatasheetDT(finalRowsAbendVordr, dtDataSheet, startTimeAbendVordr, endTimeAbendVordr.AddSeconds(1), wählbaresPercentil, categories));
                    dtDataSheet.Rows.Add(BerechnungenMivirel.createDatasheetDT(finalRowsAbendPendr, dtDataSheet, startTimeAbendPendr, endTimeAbendPendr.AddSeconds(1), wählbaresPercentil, categories));
                    dtDataSheet.Rows.Add(BerechnungenMivirel.createDatasheetDT(finalRowsSpätAbendVordr, dtDataSheet, startTimeSpätAbendVordr, endTimeSpätAbendVordr.AddSeconds(1), wählbaresPercentil, categories));
                    dtDataSheet.Rows.Add(BerechnungenMivirel.createDatasheetDT(finalRowsNacht, dtDataSheet, startTimeNacht, endTimeNacht.AddSeconds(1), wählbaresPercentil, categories));
                
                // anfangstag keeps the time of day of datumAuswahlStart, but only its date is used
                // when the windows are built.
                anfangstag = anfangstag.AddDays(1);
            }
            return dtDataSheet;
        }
        /// <summary>
        /// This routine creates the DataTable for the sequence by weekday diagram.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="reichweite">decimal reichweite</param>
        /// <param name="percentil">decimal percentil</param>
        /// <param name="messzyklus">decimal messzyklus</param>
        /// <param name="direction">int direction</param>
        /// <returns>DataTable for the sequence by weekday</returns>
        private static DataTable createWeekdaysDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal reichweite, decimal percentil, decimal messzyklus, int direction, double kmh_mph_factor)
        {
            DataTable dtWeekday = new DataTable();

            // Rows filtered by direction and inclusive Datum bounds are sorted by Wochentag.
            // Readings of the same weekday from different weeks therefore come together when
            // createSequenceWeekdayDT receives them, and createWeekdayFinalDT produces the final
            // table.
            if (direction == 0)
            {
                dtWeekday = BerechnungenMivirel.createSequenceWeekdayDT(dt.Select("Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if (direction == 1)
            {
                dtWeekday = BerechnungenMivirel.createSequenceWeekdayDT(dt.Select("Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else if (direction == 2)
            {
                dtWeekday = BerechnungenMivirel.createSequenceWeekdayDT(dt.Select("Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            dtWeekday = BerechnungenMivirel.createWeekdayFinalDT(dtWeekday);

            return dtWeekday;
        }
        /// <summary>
        /// This routine creates the DataTable for the velocity diagram.
        /// </summary>
        /// <param name="dt">DataTable dt</param>
        /// <param name="datumAuswahlStart">DateTime datumAuswahlStart</param>
        /// <param name="datumAuswahlEnde">DateTime datumAuswahlEnde</param>
        /// <param name="direction">int direction</param>
        /// <returns>DataTable for the velocity diagram.</returns>
        private static DataTable createVerlocityDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction)
        {
            // Produces one row per distinct whole-number speed with the number of rows that had
            // it. Speeds 48, 50, 48 give the rows (48, 2) and (50, 1).
            DataTable dtVelocity = new DataTable();
            dtVelocity.Columns.Add("Geschwindigkeit", typeof(int));
            dtVelocity.Columns.Add("Anzahl", typeof(double));
            List<int> speedrecord = new List<int>();
            DataRow[] finalRows = new DataRow[0];
            if(direction == 0)
            {
                finalRows = dt.Select("Richtung = 0", "Geschwindigkeit");
            }
            else if(direction == 1)
            {
                finalRows = dt.Select("Richtung = 1", "Geschwindigkeit");
            }
            else if(direction == 2)
            {
                finalRows = dt.Select("", "Geschwindigkeit");
            }
            
            //Creates a list and inserts every speed of every record so we got the full speed record for this calculation
            for (int i = 0; i < finalRows.Count(); i++)
            {
                // Each speed is converted to int, so counting happens per whole value.
                speedrecord.Add(Convert.ToInt32(finalRows.ElementAt(i)["Geschwindigkeit"]));
            }
            //Sorts the list ascendingly
            speedrecord.Sort();
            //Groups the list by every speed contained (so we're getting the amount of each speed)
            foreach (var g in speedrecord.GroupBy(j => j))
            {
                DataRow dtrow = dtVelocity.NewRow();
                dtrow["Geschwindigkeit"] = g.Key;
                dtrow["Anzahl"] = g.Count();
                dtVelocity.Rows.Add(dtrow);
            }

            return dtVelocity;
        }
        /// <summary>
        /// Uses the same day walk as the other daily helpers, so its list has one velocity table
        /// per non-empty day in the same order.
        /// </summary>
        private static List<DataTable> createVerlocityDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction)
        {
            int minday = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int maxday = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);
            List<DataTable> dtveloctiydaily = new List<DataTable>();

            for (int i = minday; i <= maxday; i++)
            {
                DataRow[] days = dt.Select("Tag = '" + i + "'");
                if (days.Length != 0)
                {
                    DateTime firstday = (DateTime)days.ElementAt(0)["Datum"];
                    DateTime startday = new DateTime(firstday.Year, firstday.Month, firstday.Day, 0, 0, 0);
                    DateTime endday = startday.AddDays(1);
                    dtveloctiydaily.Add(createVerlocityDT(days.CopyToDataTable(), startday, endday, direction));
                }
            }
            return dtveloctiydaily;
        }
        private static DataTable createMessortDT(string bearbeiter, string kommentar, string messort, string ankommend, string abfahrend)
        {
            // Returns a table with exactly one row and five text columns holding the given values.
            DataTable dtMessort = new DataTable() {Columns = {
                { "Bearbeiter", typeof(string) },
                { "Kommentar", typeof(string) },
                { "Messort", typeof(string) },
                { "Ankommend", typeof(string) },
                { "Abfahrend", typeof(string) } } };
            DataRow dtRow = dtMessort.NewRow();
            dtRow["Bearbeiter"] = bearbeiter;
            dtRow["Kommentar"] = kommentar;
            dtRow["Messort"] = messort;
            dtRow["Ankommend"] = ankommend;
            dtRow["Abfahrend"] = abfahrend;
            dtMessort.Rows.Add(dtRow);


            return dtMessort;
        }
    }
}
