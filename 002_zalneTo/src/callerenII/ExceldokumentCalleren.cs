/*
 * Turns a JSON request holding vehicle measurement rows and report settings into one Excel
 * workbook written to a MemoryStream. erstelleAuswertungen deserializes and parses the settings,
 * classifies and filters the rows through BerechnungenCalleren, summarizes them by the evaluation
 * interval, and derives tables for course, frequency, speed distribution, info boxes, the summary
 * datasheet, weekdays and time of day, with optional per-day variants. Builder objects then turn
 * those tables into worksheets for each enabled diagram, followed by peak-value and raw-data
 * sheets and a navigation pass. Finally footers and logos are set and every sheet is copied into
 * the package opened over the returned stream. Progress is reported from 5 to 100 between steps,
 * and a cancel request at any checkpoint makes the whole call return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Drawing;
using Newtonsoft.Json;
using System.Collections.Generic;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using System.Collections.Specialized;

namespace zalneTo.callerenII
{
    /// <summary>
    /// Stateless apart from the two static fields below, so the language chosen by the latest call
    /// is what the private helpers and footers see.
    /// </summary>
    public static class ExceldokumentCalleren
    {
        /// <summary>
        /// Static and overwritten at the start of every erstelleAuswertungen call from the request,
        /// so calls running at the same time share whichever value was written last; "English"
        /// applies only before the first call.
        /// </summary>
        private static String selectedLanguage = "English";

        /// <summary>
        /// One shared translator instance, used here only to translate the footer word for the page
        /// numbering.
        /// </summary>
        private static Übersetzter translator = new Übersetzter();

        /// <summary>
        /// Returns the finished workbook stream, or null when no rows survive filtering, when the
        /// user cancels at any checkpoint, or when an enabled diagram flag sits at index 9 or
        /// above. Parsing errors in the JSON or in the numeric settings are not caught and
        /// propagate to the caller.
        /// </summary>
        public static MemoryStream erstelleAuswertungen(String json)
        {
            // Every setting below is read from this one object, so a missing property shows up
            // later as a null or conversion failure rather than here.
            callerenII_JSON rawData = JsonConvert.DeserializeObject<callerenII_JSON>(json);

            // The final package is opened over ms, so package.Save at the end writes the workbook
            // into the stream this method returns; the builder packages created later are only
            // sources that sheets are copied from.
            MemoryStream ms = new MemoryStream();
            OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(ms);

            var dtRAW = rawData.dtRAW;

            var datumAuswahlStart = rawData.datumAuswahlStart;
            var datumAuswahlEnde = rawData.datumAuswahlEnde;
            double[] sDurchschnittlicheProfilwerte = new double[2];
            string profilwerte = rawData.sDurchschnittlicheProfilwerte;
            sDurchschnittlicheProfilwerte[0] = Convert.ToDouble(profilwerte.Split(';').ElementAt(0));
            sDurchschnittlicheProfilwerte[1] = Convert.ToDouble(profilwerte.Split(';').ElementAt(1));
            // This and the following Convert calls all parse using the current culture; ToInt32 on
            // a fractional string fails rather than rounding.
            var durchschnittlichelänge = Convert.ToDouble(rawData.durchschnittlichelänge);
            var schwerlastlänge = rawData.schwerlastlänge;
            var intervallAuswertung = rawData.intervallAuswertung;
            var filterFahrzeugklasse = rawData.filterFahrzeugklasse;
            var scFahrzeugklassenName = new StringCollection();
            // The class names are copied into a StringCollection because the builders and
            // filterFahrzeugklassenGraph take that type.
            scFahrzeugklassenName.AddRange(rawData.scFahrzeugklassenName.ToArray());
            var minlänge = Convert.ToInt32(rawData.minlänge);
            var maxlänge = Convert.ToInt32(rawData.maxlänge);
            var mingeschwindigkeit = Convert.ToInt32(rawData.mingeschwindigkeit);
            var maxgeschwindigkeit = Convert.ToInt32(rawData.maxgeschwindigkeit);
            var minfahrzeugabstand = Convert.ToDouble(rawData.minfahrzeugabstand);
            var maxfahrzeugabstand = Convert.ToDouble(rawData.maxfahrzeugabstand);
            var mindatum = rawData.mindatum;
            var maxdatum = rawData.maxdatum;
            // Writes the shared static field, which all later translation and builder calls in
            // this method read.
            selectedLanguage = rawData.selectedLanguage;
            var percentil = rawData.percentil;
            var wochentage = rawData.wochentage;
            var tageszeit = rawData.tageszeit;
            var bearbeiter = rawData.bearbeiter;
            var kommentar = rawData.kommentar;
            var messort = rawData.messort;
            var ankommend = rawData.ankommend;
            var abfahrend = rawData.abfahrend;
            var direction = rawData.direction;
            // tempolimit and kolonne are only forwarded to the info-box list helpers.
            var tempolimit = Convert.ToInt32(rawData.tempolimit);
            var kolonne = Convert.ToDouble(rawData.kolonne);
            var scAbschnitte = new StringCollection();
            // scAbschnitte needs at least eight entries when the summary table is enabled, because
            // createDatasheetDT reads indices 0 to 7.
            scAbschnitte.AddRange(rawData.scAbschnitte.ToArray());
            var km_mph = rawData.km_mph;
            // selectedOEM only decides whether the extra device logo is placed on each sheet.
            var selectedOEM = rawData.selectedOEM;
            var täglicheAuswertung = rawData.täglicheAuswertung;
            // lDiagramme is a list of flags, one per sheet kind; the switch further down maps
            // index 0 to 8 to a builder and mode string.
            var lDiagramme = rawData.lDiagramme;
            var gui = rawData.gui;
            // A comma-separated list of speed limits; createFrequencyDT turns it into class
            // boundaries.
            var sGeschwindigkeitsklassen = rawData.sGeschwindigkeitsklassen;
            // Both logos arrive as Base64 text and are decoded per sheet by StringToImage.
            var callerenlogo = rawData.callerenlogo;
            var firmenlogo = rawData.firmenlogo;

            //Fahrzeugklassen

            List<String> lFahrzeugklassen = new List<string>();

            // Six fixed internal class keys; the filters in the sequence, time and weekday helpers
            // match the Fahrzeug column against these exact strings, so they must agree with what
            // createVehiclesClasses writes.
            for (int i = 0; i <= 5; i++)
            {
                lFahrzeugklassen.Add("");
            }
            lFahrzeugklassen[0] = "Fahrzeugklasse1";
            lFahrzeugklassen[1] = "Fahrzeugklasse2";
            lFahrzeugklassen[2] = "Fahrzeugklasse3";
            lFahrzeugklassen[3] = "Fahrzeugklasse4";
            lFahrzeugklassen[4] = "Fahrzeugklasse5";
            lFahrzeugklassen[5] = "Fahrzeugklasse6";

            //Definierte Fahrzeugklassenlängen

            List<double> sGrenzlängen = new List<double>();

            // Six boundaries prefilled with 0 so that a request with fewer limits still yields a
            // six-entry list, the unset ones staying 0.
            for (int i = 0; i <= 5; i++)
            {
                sGrenzlängen.Add(0);
            }

            // Each limit is divided by 100, so "550" becomes 5.5. At most six entries fit; a
            // seventh would index past the prefilled list and throw.
            var sGrenzen = new List<string>(rawData.scFahrzeugklassenLänge);
            for (int i = 0; i <= sGrenzen.Count - 1; i++)
            {
                sGrenzlängen[i] = Convert.ToDouble(sGrenzen[i]) / 100;
            }

            // Classification runs before filtering, so the length, speed, gap and date filters act
            // on rows that already carry their class.
            dtRAW = BerechnungenCalleren.createVehiclesClasses(dtRAW, sDurchschnittlicheProfilwerte, sGrenzlängen, durchschnittlichelänge, schwerlastlänge);
            dtRAW = BerechnungenCalleren.filterLenghtSpeedDateGap(dtRAW, minlänge, maxlänge, mingeschwindigkeit, maxgeschwindigkeit, minfahrzeugabstand, maxfahrzeugabstand, mindatum, maxdatum);
            // An empty result stops here before any progress is reported, so a null return can
            // mean either no data or a cancel.
            if (dtRAW.Rows.Count == 0)
            {
                return null;
            }

            // Used only by the course builder in cases 0 to 3 to choose which classes appear in
            // the chart.
            List<int> graphFahrzeugklassen = BerechnungenCalleren.filterFahrzeugklassenGraph(scFahrzeugklassenName, filterFahrzeugklasse);

            // Taken before summarizing so the peak-value and raw-data sheets get a table of their
            // own, separate from the one handed to summarizeVehicles.
            DataTable dtRawUnsummarized = dtRAW.Copy();
            // Progress checkpoints follow fixed values 5, 10, 20, 30, 40, 50, 80, 90 and 100;
            // createDatasheetDT fills the range from 50 to 70.
            Progress.progress(5, gui);

            // Every cancel check returns null and drops all work done so far, including sheets
            // already collected.
            if (Progress.cancelProgress()) return null;
            // Almost every derived table below is built from this summarized table; only dtSpeed
            // and the two final sheets use other inputs.
            DataTable dtSummarized = BerechnungenCalleren.summarizeVehicles(dtRAW, intervallAuswertung);

            Progress.progress(10, gui);

            if (Progress.cancelProgress())
                return null;

            // Collects sheets from all builders in the order they are produced; that order becomes
            // the sheet order of the output workbook.
            List<ExcelWorksheet> lWorksheet = new List<ExcelWorksheet>();

            // Scratch variable: each builder call returns a fresh package whose worksheets are
            // copied into lWorksheet, and the instance assigned here is replaced before it is
            // read.
            ExcelPackage p = new ExcelPackage();
            // One builder of each kind is reused for every sheet and day that needs it.
            ExcelmappeVerlauf excelmappeVerlauf = new ExcelmappeVerlauf();
            ExcelmappeÜbersichtstabelle excelmappeÜbersichtstabelle = new ExcelmappeÜbersichtstabelle();
            ExcelmappeHäufigkeit excelmappeHäufigkeit = new ExcelmappeHäufigkeit();
            ExcelmappeVerteilung_Linie excelmappeVerteilung_Linie = new ExcelmappeVerteilung_Linie();
            ExcelmappeRohdaten excelmappeRohdaten = new ExcelmappeRohdaten();
            ExcelmappeSpitzenwert excelmappeSpitzenwert = new ExcelmappeSpitzenwert();
            Navigationsleiste nav = new Navigationsleiste();

            // Whole-period info box table and value list; in daily mode the loops below replace
            // dtInfobox and liInfoboxLower with each day's values.
            DataTable dtInfobox = createInfoboxDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, direction, percentil);
            List<double> liInfoboxLower = createInfoboxList(dtSummarized, datumAuswahlStart, datumAuswahlEnde, tempolimit, kolonne, direction);
            // The summary table (case 4) keeps the whole period's list.
            List<double> liInfoboxLowerGesamt = liInfoboxLower;

            // A one-row metadata table passed to the course, frequency and speed-line builders;
            // the summary table, peak and raw sheets do not receive it.
            DataTable dtMessort = createMessortDT(bearbeiter, kommentar, messort, ankommend, abfahrend);

            // Returns a two-element list: index 0 is the course table and index 1 the peak values
            // gathered while building it, so the casts below depend on that order.
            var sequence = createSequenceDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, percentil, intervallAuswertung, direction, lFahrzeugklassen);
            // Non-daily course sheets read this whole-period table; in daily mode it is
            // overwritten per day.
            DataTable dtSequence = (DataTable)sequence.ElementAt(0);
            List<PeakValuesCallerenII> liPeakvalues = (List<PeakValuesCallerenII>)sequence.ElementAt(1);

            Progress.progress(20, gui);

            if (Progress.cancelProgress())
                return null;

            // Whole-period speed-band table for the non-daily frequency sheets in cases 5, 6 and
            // 8.
            DataTable dtFrequency = createFrequencyDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, sGeschwindigkeitsklassen, direction);

            Progress.progress(30, gui);

            if (Progress.cancelProgress())
                return null;

            // Built from dtRAW rather than dtSummarized, while its per-day counterpart further
            // down uses dtSummarized.
            DataTable dtSpeed = createVerlocityDT(dtRAW, datumAuswahlStart, datumAuswahlEnde, direction);
            Progress.progress(40, gui);

            if (Progress.cancelProgress())
                return null;

            Progress.progress(50, gui);

            if (Progress.cancelProgress())
                return null;

            // Stays null unless flag 4 is set, and case 4 is the only reader.
            DataTable dtDatasheet = null;

            // ElementAt(4) requires the flag list to hold at least five entries even when the
            // summary table is not wanted.
            if (lDiagramme.ElementAt(4))
            {
                dtDatasheet = createDatasheetDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, percentil, scAbschnitte, direction, gui);
            }

            if (Progress.cancelProgress())
                return null;

            // Empty lists rather than null, so the non-daily path can skip them without extra
            // checks.
            List<DataTable> dtTägig = new List<DataTable>();
            List<DataTable> dtTägigFrequency = new List<DataTable>();
            List<DataTable> dtTägigSpeed = new List<DataTable>();
            List<DataTable> dtTägigInfobox = new List<DataTable>();
            List<List<double>> liTägigInfoboxLower = new List<List<double>>();

            // Each per-day helper walks days from the first row's Tag to the last row's Tag and
            // skips days without rows, all over the same dtSummarized. That gives every list below
            // one entry per day in the same order, which the loops in the switch rely on when they
            // index all of them with the same j.
            if (täglicheAuswertung)
            {
                // Like createSequenceDT, this returns a pair: index 0 the list of daily course
                // tables and index 1 the list of daily peak-value lists.
                var sequences = createSequenceDTEachDay(dtSummarized, datumAuswahlStart, datumAuswahlEnde, percentil, intervallAuswertung, direction, lFahrzeugklassen);
                dtTägig = (List<DataTable>)sequences.ElementAt(0);
                List<List<PeakValuesCallerenII>> liTägigPeakvalues = (List<List<PeakValuesCallerenII>>)sequences.ElementAt(1);


                if (Progress.cancelProgress())
                    return null;

                // Daily speed-band tables; cases 5, 6 and 8 index them together with the daily
                // course and info box lists.
                dtTägigFrequency = createFrequencyDTEachDay(dtSummarized, datumAuswahlStart, datumAuswahlEnde, sGeschwindigkeitsklassen, direction);

                if (Progress.cancelProgress())
                    return null;

                // Daily speed distributions; only case 7 reads them.
                dtTägigSpeed = createVerlocityDTEachDay(dtSummarized, datumAuswahlStart, datumAuswahlEnde, direction);

                if (Progress.cancelProgress())
                    return null;

                // Daily info box tables; every daily builder call receives one.
                dtTägigInfobox = createInfoboxDTEachDay(dtSummarized, datumAuswahlStart, datumAuswahlEnde, direction, percentil);

                if (Progress.cancelProgress())
                    return null;

                // Daily info box value lists, indexed alongside the tables above.
                liTägigInfoboxLower = createInfoboxListEachDay(dtSummarized, datumAuswahlStart, datumAuswahlEnde, tempolimit, kolonne, direction);

            }

            if (Progress.cancelProgress())
                return null;

            // Null when weekday analysis is off; the course and frequency builders receive it
            // either way.
            DataTable dtWeekday = null;

            if (wochentage)
            {
                dtWeekday = createWeekdaysDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, percentil, direction, lFahrzeugklassen);
            }

            // Null when time-of-day analysis is off, passed on the same way as dtWeekday.
            DataTable dtTime = null;

            if (tageszeit)
            {
                dtTime = createTimeDT(dtSummarized, datumAuswahlStart, datumAuswahlEnde, percentil, intervallAuswertung, direction, lFahrzeugklassen);
            }

            Progress.progress(80, gui);

            if (Progress.cancelProgress())
                return null;

            // Walks the flags in index order, so sheets appear grouped by kind: 0 to 3 course
            // variants, 4 summary table, 5, 6 and 8 frequency variants, 7 speed line. In daily
            // mode each kind adds one set of sheets per day before the next kind starts.
            for (int i = 0; i < lDiagramme.Count; i++)
            {
                if (lDiagramme.ElementAt(i))
                {
                    // Any set flag beyond 8 reaches default and returns null, discarding every
                    // sheet built so far.
                    switch (i)
                    {
                        case 0:
                            // The mode string tells the shared course builder which variant to
                            // draw; the suffix "Täglich" marks the per-day form, which is called
                            // once per day.
                            if (täglicheAuswertung)
                            {
                                // Counts days from the daily course list; the other daily lists
                                // have the same length because they are built over the same days.
                                for (int j = 0; j < dtTägig.Count(); j++)
                                {
                                    // The loop variables dtSequence, dtInfobox and liInfoboxLower
                                    // are reassigned here. After a daily case they keep the values
                                    // of the last day; case 4 uses liInfoboxLowerGesamt.
                                    dtSequence = dtTägig.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    // Every builder returns its own package; only the worksheets
                                    // are kept and copied later, so nothing else from p survives.
                                    p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "midTäglich", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                    // Copies every sheet a builder produced, since one call may
                                    // yield more than one worksheet.
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                // Non-daily path: uses the whole-period tables, unless an earlier
                                // daily case has already overwritten them with the last day's
                                // values.
                                p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "mid", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Same structure as case 0, differing only in the mode string handed to
                        // the course builder.
                        case 1:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägig.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "maxTäglich", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "max", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Same structure again; the mode string is the only difference.
                        case 2:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägig.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "perTäglich", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "per", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Last course variant; after it the summary table follows if enabled.
                        case 3:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägig.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "anzTäglich", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                p = excelmappeVerlauf.erstellePackage(dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "anz", dtMessort, graphFahrzeugklassen, selectedLanguage, scFahrzeugklassenName, intervallAuswertung, percentil, km_mph);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 4:

                            // dtDatasheet is non-null here because case 4 is reached only when
                            // lDiagramme[4] is true, the same flag that triggered its creation.
                            // The daily cases before it replace liInfoboxLower, so the whole
                            // period's list is taken from liInfoboxLowerGesamt.
                            p = excelmappeÜbersichtstabelle.erstellePackage(dtDatasheet, "taUe", datumAuswahlStart, datumAuswahlEnde, liInfoboxLowerGesamt, selectedLanguage, scFahrzeugklassenName, percentil);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            break;
                        // Speed-band sheet; the loop bound is the daily frequency list, which has
                        // the same length as the other daily lists.
                        case 5:
                            if (täglicheAuswertung)
                            {
                                // For each day the course, frequency and info box entries at the
                                // same index belong to that day.
                                for (int j = 0; j < dtTägigFrequency.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    DataTable dtFreq = dtTägigFrequency.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeHäufigkeit.erstellePackage(dtFreq, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "geBaTäglich", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                // The speed band sheet and the speed curve and class sheets share
                                // builder excelmappeHäufigkeit. Only the mode string decides which
                                // sheet is drawn.
                                p = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "geBa", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Same builder and data as case 5 but a different mode string, so a
                        // different sheet comes out.
                        case 6:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägigFrequency.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    DataTable dtFreq = dtTägigFrequency.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeHäufigkeit.erstellePackage(dtFreq, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "geKrTäglich", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                p = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "geKr", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Speed-line sheet, the only kind that uses the speed distribution tables.
                        case 7:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägigFrequency.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    // The speed-line sheet takes the per-day speed table in the
                                    // dtFreq slot. Builder excelmappeVerteilung_Linie gets no
                                    // weekday or time-of-day table.
                                    DataTable dtFreq = dtTägigSpeed.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeVerteilung_Linie.erstellePackage(dtFreq, dtSequence, dtInfobox, liInfoboxLower, "geLiTäglich", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                // The non-daily speed line takes the whole-period dtSpeed built
                                // from dtRAW.
                                p = excelmappeVerteilung_Linie.erstellePackage(dtSpeed, dtSequence, dtInfobox, liInfoboxLower, "geLi", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Class-frequency sheet, again through the shared frequency builder with
                        // its own mode string.
                        case 8:
                            if (täglicheAuswertung)
                            {
                                for (int j = 0; j < dtTägigFrequency.Count(); j++)
                                {
                                    dtSequence = dtTägig.ElementAt(j);
                                    DataTable dtFreq = dtTägigFrequency.ElementAt(j);
                                    dtInfobox = dtTägigInfobox.ElementAt(j);
                                    liInfoboxLower = liTägigInfoboxLower.ElementAt(j);

                                    p = excelmappeHäufigkeit.erstellePackage(dtFreq, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "faKrTäglich", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                    for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                    {
                                        lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                p = excelmappeHäufigkeit.erstellePackage(dtFrequency, dtSequence, dtInfobox, liInfoboxLower, dtWeekday, dtTime, "faKr", dtMessort, selectedLanguage, scFahrzeugklassenName, km_mph, intervallAuswertung);
                                for (int k = 0; k < p.Workbook.Worksheets.Count; k++)
                                {
                                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // Returns null for an unknown sheet index instead of skipping it.
                        default:
                            return null;
                    }
                }
            }

            //Spitzenwerttabelle Generierung
            try
            {
                // Built from the unsummarized copy and the whole-period peak values. Any exception
                // from this builder is swallowed by the empty catch, so the sheet is left out and
                // the workbook is still produced.
                p = excelmappeSpitzenwert.erstellePackage(dtRawUnsummarized, selectedLanguage, scFahrzeugklassenName, liPeakvalues);
                for (int i = 0; i < p.Workbook.Worksheets.Count; i++)
                {
                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(i));
                }
            }
            catch { }

            //Rohdaten Generierung
            try
            {
                // The raw-data sheet likewise uses the unsummarized copy, and a failure only drops
                // this sheet.
                p = excelmappeRohdaten.erstellePackage(dtRawUnsummarized, selectedLanguage, scFahrzeugklassenName);
                for (int i = 0; i < p.Workbook.Worksheets.Count; i++)
                {
                    lWorksheet.Add(p.Workbook.Worksheets.ElementAt(i));
                }
            }
            catch { }

            // Checkpoint after all sheet content is built and before navigation and copying.
            Progress.progress(90, gui);

            if (Progress.cancelProgress())
                return null;

            // The navigation pass gets the full list and its result replaces it, so later steps
            // work on whatever list it returns.
            lWorksheet = nav.erstellePackage(lWorksheet, selectedLanguage);
            for (int i = 0; i < lWorksheet.Count; i++)
            {
                // &P and &N are Excel footer codes for the current page and the total page count,
                // so page 2 of 5 reads as the translated word followed by "2 - 5". The same text
                // is set for first, even and odd pages so every printed page shows it.
                lWorksheet.ElementAt(i).HeaderFooter.FirstFooter.CenteredText = String.Format((translator.Translation("Seite", selectedLanguage) + " {0} - {1}"), "&P", "&N");
                lWorksheet.ElementAt(i).HeaderFooter.EvenFooter.CenteredText = String.Format((translator.Translation("Seite", selectedLanguage) + " {0} - {1}"), "&P", "&N");
                lWorksheet.ElementAt(i).HeaderFooter.OddFooter.CenteredText = String.Format((translator.Translation("Seite", selectedLanguage) + " {0} - {1}"), "&P", "&N");

                // Worksheets.Add with a source sheet copies it into the output package under the
                // same name; Excel needs sheet names to be unique, so the builders' names must not
                // clash.
                ExcelWorksheet newWorkSheet = package.Workbook.Worksheets.Add(lWorksheet.ElementAt(i).Name, lWorksheet.ElementAt(i));

                // Only the first sheet gets a selected cell, A3.
                if (i == 0)
                    newWorkSheet.Select("A3");

                // The device logo is added only for one specific OEM value; all other values skip
                // it.
                if (selectedOEM == "meldavia")
                {
                    try
                    {
                        // Decoded anew for every sheet because resizeImage disposes the decoded
                        // image and the copy is disposed after placement.
                        Image callerenlogo2 = StringToImage(callerenlogo);
                        callerenlogo2 = resizeImage(callerenlogo2, 80);
                        ExcelPicture picLogoZählung = newWorkSheet.Drawings.AddPicture("devicelogo", callerenlogo2);
                        // Centres the logo in a 280 pixel wide band at the top: a width of 160
                        // gives a left offset of (280 - 160) / 2 = 60.
                        picLogoZählung.SetPosition(0, (280 - callerenlogo2.Width) / 2); //Top, Left
                        callerenlogo2.Dispose();
                    }
                    catch { }
                }
                // Any failure while decoding or placing the company logo is swallowed, so that
                // sheet just has no logo.
                try
                {
                    Image firmenlogo2 = StringToImage(firmenlogo);
                    // Scaled to 50 pixels high for most sheet kinds; the summary table below uses
                    // 100.
                    firmenlogo2 = resizeImage(firmenlogo2, 50);
                    // The position depends on a marker in the sheet name; a sheet whose name
                    // matches none of the four checks gets no company logo.
                    if (lWorksheet.ElementAt(i).Name.Contains("(D)"))
                    {
                        ExcelPicture picLogoZählungD = newWorkSheet.Drawings.AddPicture("logoD", firmenlogo2);
                        // Right-aligned against 1248 pixels: a 100 pixel wide logo starts at 1148,
                        // 104 pixels from the top.
                        picLogoZählungD.SetPosition(104, 1248 - firmenlogo2.Width);
                    }
                    else if (lWorksheet.ElementAt(i).Name.Contains("(T)"))
                    {
                        ExcelPicture picLogoZählung = newWorkSheet.Drawings.AddPicture("logoT", firmenlogo2);
                        // Right-aligned against 1008 pixels, 10 pixels from the top.
                        picLogoZählung.SetPosition(10, 1008 - firmenlogo2.Width);
                    }
                    else if (lWorksheet.ElementAt(i).Name.Contains("peak"))
                    {
                        ExcelPicture picLogoZählung = newWorkSheet.Drawings.AddPicture("logoT", firmenlogo2);
                        // Right-aligned against 1078 pixels; it reuses the drawing name of the
                        // "(T)" case, which is fine because these are different sheets.
                        picLogoZählung.SetPosition(10, 1078 - firmenlogo2.Width);
                    }
                    else if (lWorksheet.ElementAt(i).Name == "taUe")
                    {
                        // The 50 pixel copy is thrown away and the logo decoded again from the
                        // string, because resizeImage already disposed the first decode; the 100
                        // pixel version is then scaled from the original pixels rather than the
                        // small copy.
                        firmenlogo2.Dispose();
                        firmenlogo2 = StringToImage(firmenlogo);
                        firmenlogo2 = resizeImage(firmenlogo2, 100);
                        ExcelPicture picLogoZählungtaUe = newWorkSheet.Drawings.AddPicture("logotaUe", firmenlogo2);
                        picLogoZählungtaUe.SetPosition(10, 2933 - firmenlogo2.Width);
                    }
                    // Disposes whichever image is current, including the unused one on sheets that
                    // matched no name.
                    firmenlogo2.Dispose();
                }
                catch { }
            }

            // A cancel seen even at this last checkpoint still discards the finished workbook.
            Progress.progress(100, gui);

            if (Progress.cancelProgress())
                return null;

            package.Save();
            // The stream holds the workbook written by Save because the package was opened on it;
            // the caller owns and must dispose it.
            return ms;
        }

        /// <summary>
        /// Throws FormatException for text that is not valid Base64, and the logo code above
        /// catches that. The MemoryStream is left open because Image.FromStream needs its stream to
        /// stay open as long as the image is used.
        /// </summary>
        private static Image StringToImage(string imageString)
        {
            byte[] bb = Convert.FromBase64String(imageString);
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bb);
            return Image.FromStream(ms);
        }

        /// <summary>
        /// Builds the course table for one direction. For each of the six class keys and for all
        /// rows except 'Undefiniert' it selects the matching rows sorted by Datum, lets
        /// createSequenceVehicleDT build a per-class table, then merges the seven into one table
        /// over the given period. Direction 0 or 1 filters on Richtung; 2 takes both directions.
        /// Any other direction returns an empty table and an empty peak list.
        /// </summary>
        private static List<object> createSequenceDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal percentil, double intervallAuswertung, int direction, List<string> lFahrzeugklassen)
        {
            DataTable dtSequence = new DataTable();
            // One list shared by all seven calls, so every class and the overall total add their
            // peak values to it.
            List<PeakValuesCallerenII> peakValues = new List<PeakValuesCallerenII>();

            if (direction == 0)
            {
                // The class key is placed inside the filter text in quotes, so it must not contain
                // a quote character.
                DataTable dtSequenceClass0 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 0 ", "Datum"), percentil, lFahrzeugklassen.ElementAt(0), peakValues);
                DataTable dtSequenceClass1 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 0", "Datum"), percentil, lFahrzeugklassen.ElementAt(1), peakValues);
                DataTable dtSequenceClass2 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 0", "Datum"), percentil, lFahrzeugklassen.ElementAt(2), peakValues);
                DataTable dtSequenceClass3 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 0", "Datum"), percentil, lFahrzeugklassen.ElementAt(3), peakValues);
                DataTable dtSequenceClass4 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 0", "Datum"), percentil, lFahrzeugklassen.ElementAt(4), peakValues);
                DataTable dtSequenceClass5 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 0", "Datum"), percentil, lFahrzeugklassen.ElementAt(5), peakValues);
                // The total excludes only rows marked 'Undefiniert', so it covers every other
                // class value in the table.
                DataTable dtSequenceClassGesamt = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 0", "Datum"), percentil, "Gesamt", peakValues);

                // The period bounds and the interval are only used here when merging, not when
                // selecting the rows.
                dtSequence = BerechnungenCalleren.createSequenceFinalDT(dtSequenceClass0, dtSequenceClass1, dtSequenceClass2, dtSequenceClass3, dtSequenceClass4, dtSequenceClass5, dtSequenceClassGesamt, datumAuswahlStart, datumAuswahlEnde, intervallAuswertung);
            }
            else if (direction == 1)
            {
                DataTable dtSequenceClass0 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(0), peakValues);
                DataTable dtSequenceClass1 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(1), peakValues);
                DataTable dtSequenceClass2 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(2), peakValues);
                DataTable dtSequenceClass3 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(3), peakValues);
                DataTable dtSequenceClass4 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(4), peakValues);
                DataTable dtSequenceClass5 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 1", "Datum"), percentil, lFahrzeugklassen.ElementAt(5), peakValues);
                DataTable dtSequenceClassGesamt = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 1", "Datum"), percentil, "Gesamt", peakValues);

                dtSequence = BerechnungenCalleren.createSequenceFinalDT(dtSequenceClass0, dtSequenceClass1, dtSequenceClass2, dtSequenceClass3, dtSequenceClass4, dtSequenceClass5, dtSequenceClassGesamt, datumAuswahlStart, datumAuswahlEnde, intervallAuswertung);
            }
            else if (direction == 2)
            {
                // Direction 2 drops the Richtung condition, so both directions fall into the same
                // class tables.
                DataTable dtSequenceClass0 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(0), peakValues);
                DataTable dtSequenceClass1 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(1), peakValues);
                DataTable dtSequenceClass2 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(2), peakValues);
                DataTable dtSequenceClass3 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(3), peakValues);
                DataTable dtSequenceClass4 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(4), peakValues);
                DataTable dtSequenceClass5 = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "'", "Datum"), percentil, lFahrzeugklassen.ElementAt(5), peakValues);
                DataTable dtSequenceClassGesamt = BerechnungenCalleren.createSequenceVehicleDT(dt.Select("Fahrzeug <>'Undefiniert'", "Datum"), percentil, "Gesamt", peakValues);

                dtSequence = BerechnungenCalleren.createSequenceFinalDT(dtSequenceClass0, dtSequenceClass1, dtSequenceClass2, dtSequenceClass3, dtSequenceClass4, dtSequenceClass5, dtSequenceClassGesamt, datumAuswahlStart, datumAuswahlEnde, intervallAuswertung);
            }

            // Returned as an untyped pair; callers cast index 0 to DataTable and index 1 to the
            // peak list.
            var returnList = new List<object>();
            returnList.Add(dtSequence);
            returnList.Add(peakValues);

            return returnList;
        }

        /// <summary>
        /// Splits the table by its Tag column and runs createSequenceDT once per day with a
        /// midnight-to-midnight window. The period passed in is not used; each day's window comes
        /// from its own first row.
        /// </summary>
        private static List<object> createSequenceDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal percentil, double intervallAuswertung, int direction, List<string> lFahrzeugklassen)
        {
            // Day numbers come from the first and last rows, so the rows must be ordered by Tag
            // for these to be the lowest and highest. An empty table makes Rows[0] throw.
            var lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            var highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            List<DataTable> dtSequences = new List<DataTable>();
            List<List<PeakValuesCallerenII>> dtPeakvalues = new List<List<PeakValuesCallerenII>>();

            // Steps through every day number in between, including gaps that have no rows.
            for (int i = lowestDay; i <= highestDay; i++)
            {
                // Tag is compared to a quoted number, which the DataTable expression engine
                // converts for the comparison.
                var filteredDay = dt.Select("Tag = '" + i.ToString() + "'");

                // Days without rows are skipped, which also keeps CopyToDataTable from throwing on
                // an empty set.
                if (filteredDay.Count() == 0)
                    continue;

                // The window starts at midnight of the first row's date and ends at the next
                // midnight, so a first row at 14:37 still gives a full 00:00 to 24:00 day.
                DateTime firstDatetimeRow = (DateTime)filteredDay.ElementAt(0)["Datum"];
                var filteredDateStart = new DateTime(firstDatetimeRow.Year, firstDatetimeRow.Month, firstDatetimeRow.Day, 0, 0, 0);
                var filteredDateStop = filteredDateStart.AddDays(1);

                // Only the day's rows are copied into a new table, so the sequence helper sees
                // nothing outside that day.
                var sequences =  createSequenceDT(filteredDay.CopyToDataTable(), filteredDateStart, filteredDateStop, percentil, intervallAuswertung, direction, lFahrzeugklassen);

                dtSequences.Add((DataTable)sequences.ElementAt(0));
                dtPeakvalues.Add((List<PeakValuesCallerenII>)sequences.ElementAt(1));
            }

            var returnList = new List<object>();
            returnList.Add(dtSequences);
            returnList.Add(dtPeakvalues);

            return returnList;
        }

        /// <summary>
        /// Per-day counterpart of createFrequencyDT with the same day walk and skip rule, so its
        /// list lines up with the other daily lists.
        /// </summary>
        private static List<DataTable> createFrequencyDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, string sGeschwindigkeitsklassen, int direction)
        {
            var lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            var highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            var Frequencies = new List<DataTable>();

            for (int i = lowestDay; i <= highestDay; i++)
            {
                var filteredDay = dt.Select("Tag = '" + i.ToString() + "'");

                if (filteredDay.Count() == 0)
                    continue;

                DateTime firstDatetimeRow = (DateTime)filteredDay.ElementAt(0)["Datum"];
                var filteredDateStart = new DateTime(firstDatetimeRow.Year, firstDatetimeRow.Month, firstDatetimeRow.Day, 0, 0, 0);
                var filteredDateStop = filteredDateStart.AddDays(1);

                // Receives only that day's rows; the window dates are passed but createFrequencyDT
                // does not use them.
                Frequencies.Add(createFrequencyDT(filteredDay.CopyToDataTable(), filteredDateStart, filteredDateStop, sGeschwindigkeitsklassen, direction));
            }

            return Frequencies;
        }

        /// <summary>
        /// Builds the time-of-day table in the same pattern as createSequenceDT: six class
        /// selections plus the total, each restricted to the given period with both bounds included
        /// and sorted by Uhrzeit, then merged by createTimeFinalDT. No peak values are collected
        /// here. An unknown direction returns an empty table.
        /// </summary>
        private static DataTable createTimeDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal percentil, int intervallAuswertung, int direction, List<string> lFahrzeugklassen)
        {
            DataTable dtTime = new DataTable();

            if (direction == 0)
            {
                // Date bounds are inserted as their ToString text, so the filter relies on the
                // expression engine reading that text back as a date.
                DataTable dtTimeClass0 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass1 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass2 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass3 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass4 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass5 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClassGesamt = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);

                // The interval is only used in the merge step.
                dtTime = BerechnungenCalleren.createTimeFinalDT(dtTimeClass0, dtTimeClass1, dtTimeClass2, dtTimeClass3, dtTimeClass4, dtTimeClass5, dtTimeClassGesamt, intervallAuswertung);
            }
            else if (direction == 1)
            {
                DataTable dtTimeClass0 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass1 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass2 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass3 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass4 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass5 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClassGesamt = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);

                dtTime = BerechnungenCalleren.createTimeFinalDT(dtTimeClass0, dtTimeClass1, dtTimeClass2, dtTimeClass3, dtTimeClass4, dtTimeClass5, dtTimeClassGesamt, intervallAuswertung);
            }
            else if (direction == 2)
            {
                // Direction 2 keeps the date bounds but drops the Richtung condition.
                DataTable dtTimeClass0 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "'and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass1 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass2 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass3 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass4 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClass5 = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);
                DataTable dtTimeClassGesamt = BerechnungenCalleren.createSequenceTimeDT(dt.Select("Fahrzeug <>'Undefiniert' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Uhrzeit ASC"), percentil);

                dtTime = BerechnungenCalleren.createTimeFinalDT(dtTimeClass0, dtTimeClass1, dtTimeClass2, dtTimeClass3, dtTimeClass4, dtTimeClass5, dtTimeClassGesamt, intervallAuswertung);
            }

            return dtTime;
        }

        /// <summary>
        /// Same pattern as createTimeDT but sorted by Wochentag and merged without an interval,
        /// giving one table of per-weekday values for the six classes and the total.
        /// </summary>
        private static DataTable createWeekdaysDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal percentil, int direction, List<string> lFahrzeugklassen)
        {
            DataTable dtWeekday = new DataTable();


            if (direction == 0)
            {
                // Each selection covers one class and direction inside the period, both bounds
                // included.
                DataTable dtWeekdayClass0 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass1 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass2 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass3 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass4 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass5 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClassGesamt = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 0 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);

                // An unknown direction skips every branch and returns the empty table created
                // above.
                dtWeekday = BerechnungenCalleren.createWeekdayFinalDT(dtWeekdayClass0, dtWeekdayClass1, dtWeekdayClass2, dtWeekdayClass3, dtWeekdayClass4, dtWeekdayClass5, dtWeekdayClassGesamt);
            }
            else if (direction == 1)
            {
                DataTable dtWeekdayClass0 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass1 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass2 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass3 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass4 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass5 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClassGesamt = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 1 and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);

                dtWeekday = BerechnungenCalleren.createWeekdayFinalDT(dtWeekdayClass0, dtWeekdayClass1, dtWeekdayClass2, dtWeekdayClass3, dtWeekdayClass4, dtWeekdayClass5, dtWeekdayClassGesamt);
            }
            else if (direction == 2)
            {
                DataTable dtWeekdayClass0 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(0) + "'and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass1 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(1) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass2 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(2) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass3 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(3) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass4 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(4) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClass5 = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug = '" + lFahrzeugklassen.ElementAt(5) + "' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);
                DataTable dtWeekdayClassGesamt = BerechnungenCalleren.createSequenceWeekdayDT(dt.Select("Fahrzeug <>'Undefiniert' and Datum >= '" + datumAuswahlStart.ToString() + "' and Datum <= '" + datumAuswahlEnde.ToString() + "'", "Wochentag ASC"), percentil);

                dtWeekday = BerechnungenCalleren.createWeekdayFinalDT(dtWeekdayClass0, dtWeekdayClass1, dtWeekdayClass2, dtWeekdayClass3, dtWeekdayClass4, dtWeekdayClass5, dtWeekdayClassGesamt);
            }

            return dtWeekday;
        }

        /// <summary>
        /// Builds the speed-band frequency table over all classes except 'Undefiniert' for the
        /// chosen direction; the date arguments are not used. Unknown directions return an empty
        /// table.
        /// </summary>
        private static DataTable createFrequencyDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, string sGeschwindigkeitsklassen, int direction)
        {
            DataTable dtFrequency = new DataTable();

            List<int> grenzen = new List<int>();
            // The lowest boundary is fixed at 1 and the highest at 1000, framing the requested
            // limits.
            grenzen.Add(1);

            // Every value except the last is used: "30,50,70" gives boundaries 1, 30, 50, 1000,
            // while "30,50,70," gives 1, 30, 50, 70, 1000 because the last split part is then
            // empty.
            string[] speedvalues = sGeschwindigkeitsklassen.Split(',');

            // A single value yields only the two fixed boundaries; a non-numeric value before the
            // last makes Convert.ToInt32 throw.
            for (int i = 0; i <= speedvalues.Count() - 2; i++)
            {
                grenzen.Add(Convert.ToInt32(speedvalues.ElementAt(i)));
            }
            grenzen.Add(1000);

            // Only the direction selects rows here; the class filter is the same in all three
            // branches.
            if (direction == 0)
            {
                dtFrequency = BerechnungenCalleren.createFrequencyVehicleDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 0", "Datum"), grenzen);
            }
            else if (direction == 1)
            {
                dtFrequency = BerechnungenCalleren.createFrequencyVehicleDT(dt.Select("Fahrzeug <>'Undefiniert' and Richtung = 1", "Datum"), grenzen);
            }
            else if (direction == 2)
            {
                dtFrequency = BerechnungenCalleren.createFrequencyVehicleDT(dt.Select("Fahrzeug <>'Undefiniert'", "Datum"), grenzen);
            }

            return dtFrequency;
        }

        /// <summary>
        /// Builds the summary table: for every day of the period five rows, one per time block,
        /// each holding counts, means and maxima for the six classes and the total plus V85 and
        /// V10, filled by datasheetDT. Four blocks come from the request as start and end hours;
        /// the fifth always covers the whole day. Progress moves from 50 to 70 while it runs, and a
        /// cancel returns the rows built so far.
        /// </summary>
        private static DataTable createDatasheetDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal wählbaresPercentil, StringCollection scAbschnitte, int direction, int gui)
        {
            // Pairs of start and end hours: entries 0 and 1 are block 1, 2 and 3 block 2, and so
            // on up to 7. Starts must be 0 to 23 and ends 1 to 24, because the stop time uses end
            // minus 1 as its hour and DateTime rejects hours outside 0 to 23.
            int Block1_1 = Convert.ToInt32(scAbschnitte[0]);
            int Block1_2 = Convert.ToInt32(scAbschnitte[1]);
            int Block2_1 = Convert.ToInt32(scAbschnitte[2]);
            int Block2_2 = Convert.ToInt32(scAbschnitte[3]);
            int Block3_1 = Convert.ToInt32(scAbschnitte[4]);
            int Block3_2 = Convert.ToInt32(scAbschnitte[5]);
            int Block4_1 = Convert.ToInt32(scAbschnitte[6]);
            int Block4_2 = Convert.ToInt32(scAbschnitte[7]);

            // Block 5 is fixed from hour 0 to the end of hour 23, the whole day.
            int Block5_1 = 0;
            int Block5_2 = 24;

            String spalteAnzahl = "Anzahl";
            String spalteMittel = "Mittel";
            String spalteMax = "Max";

            DataRow[] selectedRowsB1 = null;
            DataRow[] selectedRowsB2 = null;
            DataRow[] selectedRowsB3 = null;
            DataRow[] selectedRowsB4 = null;
            DataRow[] selectedRowsB5 = null;

            // The column names are built from the same prefixes and class keys, so the builder
            // reading this table must use the same names.
            DataTable dtDatasheet = new DataTable();
            dtDatasheet.Columns.Add("AbschnittStart", typeof(DateTime));
            dtDatasheet.Columns.Add("AbschnittStop", typeof(DateTime));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse1", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse2", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse3", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse4", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse5", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Fahrzeugklasse6", typeof(int));
            dtDatasheet.Columns.Add(spalteAnzahl + "Gesamt", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse1", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse2", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse3", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse4", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse5", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Fahrzeugklasse6", typeof(int));
            dtDatasheet.Columns.Add(spalteMittel + "Gesamt", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse1", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse2", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse3", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse4", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse5", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Fahrzeugklasse6", typeof(int));
            dtDatasheet.Columns.Add(spalteMax + "Gesamt", typeof(int));
            // V85 and V10 are filled per row by datasheetDT along with the other values.
            dtDatasheet.Columns.Add("V85", typeof(int));
            dtDatasheet.Columns.Add("V10", typeof(int));

            int lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            int highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            // Only the year, month and day of tag are used, so the start time of day does not
            // shift the blocks.
            DateTime tag = datumAuswahlStart;
            TimeSpan zeitraum = datumAuswahlEnde - datumAuswahlStart;

            // The number of days is rounded up, and the loop below includes that value, so one
            // more day is processed. For example a range of 2.5 days gives AnzahlTage 3, and four
            // days, tag to tag+3, are evaluated.
            int AnzahlTage = Convert.ToInt32(Math.Ceiling(zeitraum.TotalDays));

            // Kept as a double so the progress division below is not an integer division.
            double dAnzahlTage = AnzahlTage;

            // Runs AnzahlTage + 1 times; a period ending before it starts gives a negative count
            // and no rows.
            for (int i = 0; i <= AnzahlTage; i++)
            {
                // Cancelling returns the partly filled table, and the caller then makes its own
                // cancel check and returns null.
                if (Progress.cancelProgress())
                    return dtDatasheet;

                // Skipped for periods under one day, where i / 0 would give NaN or infinity and
                // Convert.ToInt32 would throw. Otherwise it maps i onto 50 to 70: with 4 days, i =
                // 2 reports 50 + 2 / 4 * 20 = 60.
                if (dAnzahlTage >= 1)
                    Progress.progress(Convert.ToInt32(Convert.ToInt64(i) / dAnzahlTage * 20) + 50, gui);

                // Each block is selected as start to hh:59:59, both included: a block from 6 to 9
                // selects 06:00:00 to 08:59:59.
                var filterdDateB1Start = new DateTime(tag.Year, tag.Month, tag.Day, Block1_1, 0, 0);
                var filterdDateB1Stop = new DateTime(tag.Year, tag.Month, tag.Day, Block1_2 - 1, 59, 59);
                var filterdDateB2Start = new DateTime(tag.Year, tag.Month, tag.Day, Block2_1, 0, 0);
                var filterdDateB2Stop = new DateTime(tag.Year, tag.Month, tag.Day, Block2_2 - 1, 59, 59);
                var filterdDateB3Start = new DateTime(tag.Year, tag.Month, tag.Day, Block3_1, 0, 0);
                var filterdDateB3Stop = new DateTime(tag.Year, tag.Month, tag.Day, Block3_2 - 1, 59, 59);
                var filterdDateB4Start = new DateTime(tag.Year, tag.Month, tag.Day, Block4_1, 0, 0);
                var filterdDateB4Stop = new DateTime(tag.Year, tag.Month, tag.Day, Block4_2 - 1, 59, 59);
                var filterdDateB5Start = new DateTime(tag.Year, tag.Month, tag.Day, Block5_1, 0, 0);
                var filterdDateB5Stop = new DateTime(tag.Year, tag.Month, tag.Day, Block5_2 - 1, 59, 59);

                // All five blocks use the same direction condition; an unknown direction leaves
                // the previous arrays, null on the first day, in place.
                if (direction == 0)
                {
                    selectedRowsB1 = dt.Select("Datum >= '" + filterdDateB1Start.ToString() + "' and Datum <= '" + filterdDateB1Stop.ToString() + "' and Richtung = 0", "Datum");
                    selectedRowsB2 = dt.Select("Datum >= '" + filterdDateB2Start.ToString() + "' and Datum <= '" + filterdDateB2Stop.ToString() + "' and Richtung = 0", "Datum");
                    selectedRowsB3 = dt.Select("Datum >= '" + filterdDateB3Start.ToString() + "' and Datum <= '" + filterdDateB3Stop.ToString() + "' and Richtung = 0", "Datum");
                    selectedRowsB4 = dt.Select("Datum >= '" + filterdDateB4Start.ToString() + "' and Datum <= '" + filterdDateB4Stop.ToString() + "' and Richtung = 0", "Datum");
                    selectedRowsB5 = dt.Select("Datum >= '" + filterdDateB5Start.ToString() + "' and Datum <= '" + filterdDateB5Stop.ToString() + "' and Richtung = 0", "Datum");
                }
                else if (direction == 1)
                {
                    selectedRowsB1 = dt.Select("Datum >= '" + filterdDateB1Start.ToString() + "' and Datum <= '" + filterdDateB1Stop.ToString() + "' and Richtung = 1", "Datum");
                    selectedRowsB2 = dt.Select("Datum >= '" + filterdDateB2Start.ToString() + "' and Datum <= '" + filterdDateB2Stop.ToString() + "' and Richtung = 1", "Datum");
                    selectedRowsB3 = dt.Select("Datum >= '" + filterdDateB3Start.ToString() + "' and Datum <= '" + filterdDateB3Stop.ToString() + "' and Richtung = 1", "Datum");
                    selectedRowsB4 = dt.Select("Datum >= '" + filterdDateB4Start.ToString() + "' and Datum <= '" + filterdDateB4Stop.ToString() + "' and Richtung = 1", "Datum");
                    selectedRowsB5 = dt.Select("Datum >= '" + filterdDateB5Start.ToString() + "' and Datum <= '" + filterdDateB5Stop.ToString() + "' and Richtung = 1", "Datum");
                }
                else if (direction == 2)
                {
                    selectedRowsB1 = dt.Select("Datum >= '" + filterdDateB1Start.ToString() + "' and Datum <= '" + filterdDateB1Stop.ToString() + "'", "Datum");
                    selectedRowsB2 = dt.Select("Datum >= '" + filterdDateB2Start.ToString() + "' and Datum <= '" + filterdDateB2Stop.ToString() + "'", "Datum");
                    selectedRowsB3 = dt.Select("Datum >= '" + filterdDateB3Start.ToString() + "' and Datum <= '" + filterdDateB3Stop.ToString() + "'", "Datum");
                    selectedRowsB4 = dt.Select("Datum >= '" + filterdDateB4Start.ToString() + "' and Datum <= '" + filterdDateB4Stop.ToString() + "'", "Datum");
                    selectedRowsB5 = dt.Select("Datum >= '" + filterdDateB5Start.ToString() + "' and Datum <= '" + filterdDateB5Stop.ToString() + "'", "Datum");
                }

                // The stop is moved forward one second so the row records the block as 06:00 to
                // 09:00 rather than ending at 08:59:59.
                dtDatasheet.Rows.Add(BerechnungenCalleren.datasheetDT(selectedRowsB1, dtDatasheet, filterdDateB1Start, filterdDateB1Stop.AddSeconds(1), wählbaresPercentil));
                dtDatasheet.Rows.Add(BerechnungenCalleren.datasheetDT(selectedRowsB2, dtDatasheet, filterdDateB2Start, filterdDateB2Stop.AddSeconds(1), wählbaresPercentil));
                dtDatasheet.Rows.Add(BerechnungenCalleren.datasheetDT(selectedRowsB3, dtDatasheet, filterdDateB3Start, filterdDateB3Stop.AddSeconds(1), wählbaresPercentil));
                dtDatasheet.Rows.Add(BerechnungenCalleren.datasheetDT(selectedRowsB4, dtDatasheet, filterdDateB4Start, filterdDateB4Stop.AddSeconds(1), wählbaresPercentil));
                dtDatasheet.Rows.Add(BerechnungenCalleren.datasheetDT(selectedRowsB5, dtDatasheet, filterdDateB5Start, filterdDateB5Stop.AddSeconds(1), wählbaresPercentil));

                // Advances by whole days from the start date; the block hours are rebuilt from it
                // on every pass.
                tag = tag.AddDays(1);
            }

            return dtDatasheet;
        }

        /// <summary>
        /// Builds a speed distribution for one direction: one row per distinct speed in ascending
        /// order with its share in percent (Anzahl) and the running cumulative share (Prozent). The
        /// date arguments are not used. An unknown direction or no rows gives an empty table.
        /// </summary>
        private static DataTable createVerlocityDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction)
        {
            DataTable dtSpeed = new DataTable();
            dtSpeed.Columns.Add("Prozent", typeof(double));
            dtSpeed.Columns.Add("Geschwindigkeit", typeof(int));
            dtSpeed.Columns.Add("Anzahl", typeof(double));


            List<int> speed = new List<int>();
            DataRow[] dFiltered = new DataRow[0];

            if (direction == 0)
            {
                dFiltered = dt.Select("Richtung = 0", "Geschwindigkeit");
            }
            else if (direction == 1)
            {
                dFiltered = dt.Select("Richtung = 1", "Geschwindigkeit");
            }
            else if (direction == 2)
            {
                // An empty filter selects every row, sorted by speed.
                dFiltered = dt.Select("", "Geschwindigkeit");
            }

            // Convert.ToInt32 rounds fractional speeds to the nearest integer, halves to even, so
            // 49.5 and 50.5 both count as 50.
            for (int i = 0; i < dFiltered.Count(); i++)
            {
                speed.Add(Convert.ToInt32(dFiltered.ElementAt(i)["Geschwindigkeit"]));
            }

            // GroupBy keeps keys in the order they first appear, so sorting first is what puts the
            // groups in ascending speed order for the running total.
            speed.Sort();
            var queryGroup = speed.GroupBy(j => j);

            double counter = 0;

            foreach (var groupOfSpeed in queryGroup)
            {
                DataRow rw = dtSpeed.NewRow();

                // counter is the running number of vehicles up to and including this speed.
                counter = counter + groupOfSpeed.Count();

                // For speeds 40, 40, 50, 60 the rows are 40 with Prozent 50, then 50 with 75, then
                // 60 with 100.
                double percentage = (counter / speed.Count() * 100);
                rw["Prozent"] = percentage;
                rw["Geschwindigkeit"] = groupOfSpeed.Key;
                // In that example Anzahl is 50 for 40 and 25 each for 50 and 60; the shares always
                // add up to 100 when there are rows.
                rw["Anzahl"] = (double)groupOfSpeed.Count() / (double)speed.Count() * 100;
                dtSpeed.Rows.Add(rw);
            }

            return dtSpeed;
        }

        /// <summary>
        /// Per-day speed distributions with the same day walk and skip rule as the other daily
        /// helpers, each fed only that day's rows.
        /// </summary>
        private static List<DataTable> createVerlocityDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction)
        {
            var lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            var highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            var speedTables = new List<DataTable>();

            for (int i = lowestDay; i <= highestDay; i++)
            {
                var filteredDay = dt.Select("Tag = '" + i.ToString() + "'");

                if (filteredDay.Count() == 0)
                    continue;

                DateTime firstDatetimeRow = (DateTime)filteredDay.ElementAt(0)["Datum"];
                var filteredDateStart = new DateTime(firstDatetimeRow.Year, firstDatetimeRow.Month, firstDatetimeRow.Day, 0, 0, 0);
                var filteredDateStop = filteredDateStart.AddDays(1);

                // CopyToDataTable gives each day a separate table, so the distribution covers that
                // day only.
                speedTables.Add(createVerlocityDT(filteredDay.CopyToDataTable(), filteredDateStart, filteredDateStop, direction));
            }

            return speedTables;
        }

        /// <summary>
        /// Thin wrapper passing the whole table and period to createChartInfoDT.
        /// </summary>
        private static DataTable createInfoboxDT(DataTable dtVehiclesClasses, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction, decimal wählbaresPercentil)
        {
            return BerechnungenCalleren.createChartInfoDT(dtVehiclesClasses, datumAuswahlStart, datumAuswahlEnde, direction, wählbaresPercentil);
        }

        /// <summary>
        /// Per-day info box tables built with the same day walk as the other daily helpers.
        /// </summary>
        private static List<DataTable> createInfoboxDTEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction, decimal wählbaresPercentil)
        {
            var lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            var highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            var InfoBoxTables = new List<DataTable>();

            for (int i = lowestDay; i <= highestDay; i++)
            {
                var filteredDay = dt.Select("Tag = '" + i.ToString() + "'");

                if (filteredDay.Count() == 0)
                    continue;

                DateTime firstDatetimeRow = (DateTime)filteredDay.ElementAt(0)["Datum"];
                var filteredDateStart = new DateTime(firstDatetimeRow.Year, firstDatetimeRow.Month, firstDatetimeRow.Day, 0, 0, 0);
                var filteredDateStop = filteredDateStart.AddDays(1);

                // Unlike the frequency and speed variants, this passes the whole table together
                // with the day's window instead of a copy of the day's rows.
                InfoBoxTables.Add(BerechnungenCalleren.createChartInfoDT(dt, filteredDateStart, filteredDateStop, direction, wählbaresPercentil));
            }

            return InfoBoxTables;
        }


        /// <summary>
        /// Delegates to createChartInfoList for the whole period; tempolimit and kolonne pass
        /// through unchanged.
        /// </summary>
        private static List<double> createInfoboxList(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int tempolimit, double kolonne, int direction)
        {
            List<double> sTieferBel = new List<double>();

            return BerechnungenCalleren.createChartInfoList(dt, datumAuswahlStart, datumAuswahlEnde, tempolimit, kolonne, direction);
        }

        /// <summary>
        /// Per-day info box value lists, one per day that has rows, in the same order as the other
        /// daily lists.
        /// </summary>
        private static List<List<double>> createInfoboxListEachDay(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int tempolimit, double kolonne, int direction)
        {
            var lowestDay = Convert.ToInt32(dt.Rows[0]["Tag"]);
            var highestDay = Convert.ToInt32(dt.Rows[dt.Rows.Count - 1]["Tag"]);

            var InfoboxLists = new List<List<double>>();

            for (int i = lowestDay; i <= highestDay; i++)
            {
                var filteredDay = dt.Select("Tag = '" + i.ToString() + "'");

                if (filteredDay.Count() == 0)
                    continue;

                DateTime firstDatetimeRow = (DateTime)filteredDay.ElementAt(0)["Datum"];
                var filteredDateStart = new DateTime(firstDatetimeRow.Year, firstDatetimeRow.Month, firstDatetimeRow.Day, 0, 0, 0);
                var filteredDateStop = filteredDateStart.AddDays(1);

                // Passes the whole table with the day's midnight-to-midnight window, the same way
                // as createInfoboxDTEachDay.
                InfoboxLists.Add(BerechnungenCalleren.createChartInfoList(dt, filteredDateStart, filteredDateStop, tempolimit, kolonne, direction));
            }

            return InfoboxLists;
        }

        /// <summary>
        /// Scales an image proportionally to the given height in pixels. The width is truncated.
        /// For example 200 x 100 scaled to height 50 gives 100 x 50. An image with height 0 cannot
        /// be scaled this way. The source image, a decoded logo, is released.
        /// </summary>
        private static Image resizeImage(Image imgToResize, int height)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            // A float ratio of target to source height; the same factor is applied to both sides
            // so the aspect ratio is kept.
            float nPercent = (float)height / sourceHeight;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            // The new bitmap is owned by the caller, which disposes it after placing it on a
            // sheet.
            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            // After this the passed image is unusable, so a caller needing another size must
            // decode the source again.
            imgToResize.Dispose();

            return b;
        }

        /// <summary>
        /// Packs the five free-text report fields into a one-row table so the builders can read
        /// them like any other DataTable input.
        /// </summary>
        private static DataTable createMessortDT(String bearbeiter, String kommentar, String messort, String ankommend, String abfahrend)
        {
            DataTable dtMessort = new DataTable()
            {
                Columns =
                {
                    { "Bearbeiter", typeof(String) },
                    { "Kommentar", typeof(string) },
                    { "Messort", typeof(string) },
                    { "Ankommend", typeof(string) },
                    { "Abfahrend", typeof(string) }
                }
            };

            // Exactly one row is added; the builders read the values from it.
            DataRow rw = dtMessort.NewRow();
            rw["Bearbeiter"] = bearbeiter;
            rw["Kommentar"] = kommentar;
            rw["Messort"] = messort;
            rw["Ankommend"] = ankommend;
            rw["Abfahrend"] = abfahrend;

            dtMessort.Rows.Add(rw);

            return dtMessort;
        }
    }

}
