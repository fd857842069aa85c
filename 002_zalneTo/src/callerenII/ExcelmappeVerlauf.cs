/*
 * Builds an Excel workbook in memory from vehicle speed and count tables, for one evaluation
 * chosen by a key string. erstellePackage first copies the class names, class count, language and
 * free percentile into fields, then creates a new ExcelPackage and adds sheets to it. Each
 * evaluation adds a chart sheet and a table sheet for the interval sequence, and the non-daily
 * keys also add pairs for the weekday and time-of-day summaries when those tables are given. The
 * chart series are text references into the table sheet, built from its name, so each table sheet
 * is created before its chart is filled. The helpers read the fields that erstellePackage sets, so
 * they only give correct output inside that call.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using zalneTo.callerenII;

namespace zalneTo.callerenII
{
    /// <summary>
    /// An instance can be reused, because each erstellePackage call overwrites every field and
    /// creates a new package. Calls on one instance must not overlap, since all helpers read the
    /// same shared fields.
    /// </summary>
    public class ExcelmappeVerlauf
    {
        /// <summary>
        /// Maps a zero-based index to a single column letter. fülleDiagrammblatt reads alpha[i +
        /// 2], so class index 0 gives C and index 1 gives D. This matches the sheet column i + 3
        /// that the table writers use for class i.
        /// </summary>
        private static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
        /// <summary>
        /// Replaced by a new package on every erstellePackage call and returned from it. The field
        /// keeps a reference to the last package built.
        /// </summary>
        private ExcelPackage package;
        /// <summary>
        /// The default is overwritten by erstellePackage before any helper runs. Every Translation
        /// call in this class passes this value.
        /// </summary>
        private string selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        /// <summary>
        /// Class names in the same order as the DataTable columns ending in Fahrzeugklasse1,
        /// Fahrzeugklasse2 and so on. Index i pairs with column suffix i + 1 and with sheet column
        /// i + 3.
        /// </summary>
        private StringCollection fahrzeugklasse;
        /// <summary>
        /// Cached Count of fahrzeugklasse. It bounds every class loop in the table writers and the
        /// series loop in fülleDiagrammblatt.
        /// </summary>
        private int anzahlFahrzeugklassen;
        /// <summary>
        /// Used only as header and series-name text, for example 90 gives "V90". The values under
        /// that header are read from the V10 column.
        /// </summary>
        private decimal freiesPercentil;

        /// <summary>
        /// Sets no state. The helpers depend on fields that only erstellePackage fills.
        /// </summary>
        public ExcelmappeVerlauf()
        {
        }

        /// <summary>
        /// Erstellung der Excelmappe
        /// </summary>
        /// <param name="dtSequence">Datatable - Geschwindigkeitsverlauf im zeitlichen Abstand des Auflösungsintervalls</param>
        /// <param name="dtInfobox">Datatable - Zusammenfassung der Auswertung (wird bei Graphen und Tabellen rechts daneben angefügt)</param>
        /// <param name="listInfobox">StringListe - Fahrzeugklassenliste für das Pie Chart</param>
        /// <param name="dtWeekday">Datatable - Zusammenfassung pro Wochentag (muss passend zum Sequence sein)</param>
        /// <param name="dtTime">Datatable - Zusammenfassung pro Uhrzeit (muss passend zum Sequence sein)</param>
        /// <param name="sAuswertung">String - kennzeichnet welche Auswertung exportiert werden soll</param>
        /// <param name="dtMessort">Datatable - zur Informationsweitergabe in die Infobox</param>
        /// <returns></returns>
        public ExcelPackage erstellePackage(DataTable dtSequence, DataTable dtInfobox, List<double> listInfobox, DataTable dtWeekday, DataTable dtTime, String sAuswertung, DataTable dtMessort, List<int> listGültigeFahrzeugklassenGraph, String sprache, StringCollection fahrzeugklassenName, int intervallAuswertung, decimal percentil, String km_mph)
        {
            // uebergebene Liste aus der Auswertung in die opbjektlokale variable kopieren
            fahrzeugklasse = fahrzeugklassenName;
            // Reading Count here throws when fahrzeugklassenName is null, before any sheet exists.
            anzahlFahrzeugklassen = fahrzeugklasse.Count;
            selectedLanguage = sprache;
            freiesPercentil = percentil;
            // Interval length in minutes. It is added to each start time to build the end of the
            // row labels and is shown in the count chart's y-axis title.
            int iAuflösung = intervallAuswertung;
            package = new ExcelPackage();
            // Only the branch that is taken assigns these. The W and T variables stay unassigned
            // when their summary table is null.
            ExcelWorksheet datasheet, datasheetW, datasheetT;
            ExcelWorksheet chartsheet, chartsheetW, chartsheetT;

            // hier erzeugen wir erst einmal nur einen leeren Workbook, in den wir Schritt für Schritt die Worksheets einfuegen
            // uebergebene Objekte für Übersetzung und Formatierung anlegen
            FormatierungDiagramm formatierungDiagramm = new FormatierungDiagramm();
            FormatierungTabelle formatierungTabelle = new FormatierungTabelle();
            Infobox createInfobox = new Infobox();

            // Zeiträume aus Datatable auslesen, um diese in Infobox zu schreiben
            DateTime dtValueStart = (DateTime)dtSequence.Rows[0]["Datum"];
            // The first and last Datum values bound the period passed to every info box. An empty
            // dtSequence throws here. The period is only right when the rows are in time order,
            // since only the two ends are read.
            DateTime dtValueEnd = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];

            // Basisvariablenwerte
            int iRowCountTime = 0;     // Initialisierung, wenn dtTime == NULL ist dieses ungenutzt
            // Stays 0 when dtWeekday is null. The zero is never used then, because the weekday
            // branch is skipped as well.
            int iRowCountWeekday = 0;  // wird für die Berechnung der Tabellen verwendet (nur, wenn Data Table existiert -> im else widrigfalls 0)
            // Passed to the table formatter as the number of data rows written to each sequence
            // table sheet.
            int iRowCountSequence = dtSequence.Rows.Count;

            #region Auswertungsauswahl
            if (dtTime != null)
            { iRowCountTime = dtTime.Rows.Count; }
            if (dtWeekday != null)
            { iRowCountWeekday = dtWeekday.Rows.Count; }

            // The key must match exactly, including case. An unknown key adds no sheets, and the
            // empty package is returned. Plain keys add up to three chart/table pairs. Keys ending
            // in Täglich add one pair, whose names carry the first day's date.
            switch (sAuswertung)
            {
                #region Mittel (Mid)
                // Mean speed. The "mid" prefix in the table sheet name is what fülleDiagrammblatt
                // uses to choose the mean-speed chart title.
                case "mid":
                    // erzeuge Sequencediagramm, Weekdaydiagramm und Timediagramm
                    chartsheet = package.Workbook.Worksheets.Add("mid(D)");
                    // The table sheet is added before the chart is filled so its name can go into
                    // the series references. The chart sheet was added first, so it comes first in
                    // tab order.
                    datasheet = package.Workbook.Worksheets.Add("mid(T)");
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    // Reads the columns named Mittel plus Fahrzeugklasse plus a number, and
                    // MittelGesamt, from dtSequence.
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Mittel", iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    // The table formatter gets the number of rows that fülleTabellenblatt just
                    // wrote.
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);

                    // The weekday pair exists only when dtWeekday was given. Its rows must carry
                    // the same Mittel class columns as dtSequence, plus a Wochentag column.
                    if (dtWeekday != null)
                    {
                        chartsheetW = package.Workbook.Worksheets.Add("midW(D)");
                        datasheetW = package.Workbook.Worksheets.Add("midW(T)");
                        chartsheetW = fülleDiagrammblatt(chartsheetW, dtWeekday, datasheetW.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        datasheetW = fülleTabellenblattZusammenfassung(datasheetW, dtWeekday, "Mittel", "Wochentag", iAuflösung);
                        chartsheetW = formatierungDiagramm.generalSettings(chartsheetW);
                        datasheetW = formatierungTabelle.generalSettings(datasheetW, iRowCountWeekday);
                        // Every chart sheet gets the same info box: the overall dtInfobox,
                        // dtMessort and the full sequence period. The weekday data does not change
                        // it.
                        chartsheetW = createInfobox.addInfobox(chartsheetW, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }

                    // The time-of-day pair exists only when dtTime was given. It needs an Uhrzeit
                    // column holding DateTime values.
                    if (dtTime != null)
                    {
                        chartsheetT = package.Workbook.Worksheets.Add("midT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("midT(T)");
                        chartsheetT = fülleDiagrammblatt(chartsheetT, dtTime, datasheetT.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        // Passing "Uhrzeit" makes the writer print each row's Uhrzeit as a
                        // start–end time range instead of copying the cell.
                        datasheetT = fülleTabellenblattZusammenfassung(datasheetT, dtTime, "Mittel", "Uhrzeit", iAuflösung);
                        chartsheetT = formatierungDiagramm.generalSettings(chartsheetT);
                        datasheetT = formatierungTabelle.generalSettings(datasheetT, iRowCountTime);
                        chartsheetT = createInfobox.addInfobox(chartsheetT, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }
                    break;
                #endregion Mittel (Mid)

                #region Mittel (Mid) Einzeltage
                // Single-day variant. Only one pair is added, and dtWeekday and dtTime are ignored
                // even when they are given. The sheet names append ToShortDateString of the first
                // Datum, which follows the current culture.
                case "midTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("mid(D)_" + dtValueStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("mid(T)_" + dtValueStart.ToShortDateString());
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    // Same table layout as the plain mid key, so the daily chart references work
                    // the same way.
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Mittel", iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
                #endregion Mittel (Mid) Einzeltage

                #region Maximum (Max)
                // Maximum speed. The table reads the Max class columns and MaxGesamt, and the
                // "max" prefix selects the maximum-speed chart title.
                case "max":
                    // erzeuge Sequencediagramm, Weekdaydiagramm und Timediagramm
                    chartsheet = package.Workbook.Worksheets.Add("max(D)");
                    datasheet = package.Workbook.Worksheets.Add("max(T)");
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Max", iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);

                    // Weekday pair for maxima, built only when dtWeekday is present. It needs the
                    // same Max columns.
                    if (dtWeekday != null)
                    {
                        chartsheetW = package.Workbook.Worksheets.Add("maxW(D)");
                        datasheetW = package.Workbook.Worksheets.Add("maxW(T)");
                        chartsheetW = fülleDiagrammblatt(chartsheetW, dtWeekday, datasheetW.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        datasheetW = fülleTabellenblattZusammenfassung(datasheetW, dtWeekday, "Max", "Wochentag", iAuflösung);
                        chartsheetW = formatierungDiagramm.generalSettings(chartsheetW);
                        datasheetW = formatierungTabelle.generalSettings(datasheetW, iRowCountWeekday);
                        chartsheetW = createInfobox.addInfobox(chartsheetW, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }

                    // Time-of-day pair for maxima. It reads DateTime values from the Uhrzeit
                    // column.
                    if (dtTime != null)
                    {
                        chartsheetT = package.Workbook.Worksheets.Add("maxT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("maxT(T)");
                        chartsheetT = fülleDiagrammblatt(chartsheetT, dtTime, datasheetT.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        datasheetT = fülleTabellenblattZusammenfassung(datasheetT, dtTime, "Max", "Uhrzeit", iAuflösung);
                        chartsheetT = formatierungDiagramm.generalSettings(chartsheetT);
                        datasheetT = formatierungTabelle.generalSettings(datasheetT, iRowCountTime);
                        chartsheetT = createInfobox.addInfobox(chartsheetT, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }
                    break;
                #endregion Maximum (Max)

                #region Maximum (Max) Einzeltage
                // Daily maxima. There is one pair, named with the first day's short date, and the
                // summary tables are ignored.
                case "maxTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("max(D)_" + dtValueStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("max(T)_" + dtValueStart.ToShortDateString());
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Max", iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
                #endregion Maximum (Max) Einzeltage

                #region v85 (Per)
                // Percentile evaluation. It uses its own writers with the fixed columns V85, V50,
                // V30 and V10 instead of one column per class. listGültigeFahrzeugklassenGraph
                // plays no part here.
                case "per":
                    // erzeuge Sequencediagramm, Weekdaydiagramm und Timediagramm
                    chartsheet = package.Workbook.Worksheets.Add("per(D)");
                    datasheet = package.Workbook.Worksheets.Add("per(T)");
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblattPer(chartsheet, dtSequence, dtInfobox, datasheet.Name, km_mph);
                    // fülleTabellenblattPer ignores the class list. dtSequence must contain Datum,
                    // V85, V50, V30 and V10, or the column indexer throws.
                    datasheet = fülleTabellenblattPer(datasheet, dtSequence, iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);

                    if (dtWeekday != null)
                    {
                        chartsheetW = package.Workbook.Worksheets.Add("perW(D)");
                        datasheetW = package.Workbook.Worksheets.Add("perW(T)");
                        // The weekday chart also takes its series names from the overall
                        // dtInfobox, not from the weekday rows.
                        chartsheetW = fülleDiagrammblattPer(chartsheetW, dtWeekday, dtInfobox, datasheetW.Name, km_mph);
                        // Summary rows take their label straight from the Wochentag column.
                        datasheetW = fülleTabellenblattPerZusammenfassung(datasheetW, dtWeekday, "Wochentag", iAuflösung);
                        chartsheetW = formatierungDiagramm.generalSettings(chartsheetW);
                        datasheetW = formatierungTabelle.generalSettings(datasheetW, iRowCountWeekday);
                        chartsheetW = createInfobox.addInfobox(chartsheetW, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }

                    if (dtTime != null)
                    {
                        chartsheetT = package.Workbook.Worksheets.Add("perT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("perT(T)");
                        chartsheetT = fülleDiagrammblattPer(chartsheetT, dtTime, dtInfobox, datasheetT.Name, km_mph);
                        // The time-of-day percentile table shows Uhrzeit plus iAuflösung minutes
                        // as the row label.
                        datasheetT = fülleTabellenblattPerZusammenfassung(datasheetT, dtTime, "Uhrzeit", iAuflösung);
                        chartsheetT = formatierungDiagramm.generalSettings(chartsheetT);
                        datasheetT = formatierungTabelle.generalSettings(datasheetT, iRowCountTime);
                        chartsheetT = createInfobox.addInfobox(chartsheetT, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }
                    break;
                #endregion v85 (Per)

                #region v85 (Per) Einzeltage
                // Daily percentile variant. It adds one pair, named with the first day's short
                // date.
                case "perTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("per(D)_" + dtValueStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("per(T)_" + dtValueStart.ToShortDateString());
                    // fülle die einzelnen Worksheets
                    chartsheet = fülleDiagrammblattPer(chartsheet, dtSequence, dtInfobox, datasheet.Name, km_mph);
                    datasheet = fülleTabellenblattPer(datasheet, dtSequence, iAuflösung);
                    // Tabellenblätter formatieren
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    // befülle die Infobox rechts neben jedem der Worksheets
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
                #endregion v85 (Per) Einzeltage

                #region Anzahl Fahrzeuge (Anz)
                // Vehicle counts. The table reads the Anzahl columns. This sheet's name has no W
                // or T after "anz", so the chart's y-axis title includes the interval in minutes.
                case "anz":
                    chartsheet = package.Workbook.Worksheets.Add("anz(D)");
                    datasheet = package.Workbook.Worksheets.Add("anz(T)");
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Anzahl", iAuflösung);
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);

                    if (dtWeekday != null)
                    {
                        // Weekday count sheets are named anzW. That name makes fülleDiagrammblatt
                        // drop the minutes from the y-axis title.
                        chartsheetW = package.Workbook.Worksheets.Add("anzW(D)");
                        datasheetW = package.Workbook.Worksheets.Add("anzW(T)");
                        chartsheetW = fülleDiagrammblatt(chartsheetW, dtWeekday, datasheetW.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        datasheetW = fülleTabellenblattZusammenfassung(datasheetW, dtWeekday, "Anzahl", "Wochentag", iAuflösung);
                        chartsheetW = formatierungDiagramm.generalSettings(chartsheetW);
                        datasheetW = formatierungTabelle.generalSettings(datasheetW, iRowCountWeekday);
                        chartsheetW = createInfobox.addInfobox(chartsheetW, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }

                    if (dtTime != null)
                    {
                        // Time-of-day count sheets are named anzT. Like anzW, their axis title
                        // carries no minutes.
                        chartsheetT = package.Workbook.Worksheets.Add("anzT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("anzT(T)");
                        chartsheetT = fülleDiagrammblatt(chartsheetT, dtTime, datasheetT.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                        datasheetT = fülleTabellenblattZusammenfassung(datasheetT, dtTime, "Anzahl", "Uhrzeit", iAuflösung);
                        chartsheetT = formatierungDiagramm.generalSettings(chartsheetT);
                        datasheetT = formatierungTabelle.generalSettings(datasheetT, iRowCountTime);
                        chartsheetT = createInfobox.addInfobox(chartsheetT, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    }
                    break;
                #endregion Anzahl Fahrzeuge (Anz)

                #region Anzahl Fahrzeuge (Anz) Einzeltage
                // Daily count sheet names start with "anz(", not "anzW" or "anzT", so this chart
                // keeps the minutes in its axis title.
                case "anzTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("anz(D)_" + dtValueStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("anz(T)_" + dtValueStart.ToShortDateString());
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheet.Name, iAuflösung, listGültigeFahrzeugklassenGraph, km_mph);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence, "Anzahl", iAuflösung);
                    chartsheet = formatierungDiagramm.generalSettings(chartsheet);
                    datasheet = formatierungTabelle.generalSettings(datasheet, iRowCountSequence);
                    chartsheet = createInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtValueStart, dtValueEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
                    #endregion Anzahl Fahrzeuge (Anz) Einzeltage
            }
            #endregion Auswertungsauswahl

            // Nothing is written to disk here. The package is returned in memory, with sheets only
            // for the branch that ran.
            return package;
        }

        #region Hilfsfunktionen Tabellenblatt, Diagrammblatt

        /// <summary>
        /// für die Datenblätter
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtSequence, String auswertung, int iAuflösung)
        {
            // Überschriften aus Stringliste
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);

            // Class headers go in row 2 starting at column C (i + 3), so the first class is in C2
            // and the second in D2. Datum sits in B2, so column A and row 1 stay empty.
            for (int i = 0; i <= anzahlFahrzeugklassen - 1; i++)
            {
                String fahrzeugklassenname = fahrzeugklasse[i];
                String name = translator.Translation(fahrzeugklassenname, selectedLanguage);
                // When the translation comes back empty, the raw class name is written instead, so
                // every class still gets a header.
                if (name != "") // check ob hierüber die Eintragung erfolgt oder ob ein neuer Eintrag erstellt werden muss!
                {
                    datasheet.Cells[2, i + 3].Value = name;
                } else
                {
                    datasheet.Cells[2, i + 3].Value = fahrzeugklassenname;
                }
            }
            // Total is always written to column I, however many classes there are.
            // fülleDiagrammblatt reads the Total series from I3 onward.
            datasheet.Cells[2, 9].Value = translator.Translation("Total", selectedLanguage);
            // Inhalte
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // Source row i goes to sheet row i + 3, below the header row 2. The chart ranges
                // ending at row Count + 2 rely on that offset. Datum must hold a DateTime, or the
                // cast throws.
                DateTime datum = (DateTime)dtSequence.Rows[i]["Datum"];
                // The label is the abbreviated day, the start time, and the start plus iAuflösung
                // minutes. With 15 minutes and a start at 08:00, the range ends at 08:15. Both
                // times use the current culture's short time format.
                datasheet.Cells[i + 3, 2].Value = datum.ToString("ddd") + " " + datum.ToShortTimeString() + "-" + datum.AddMinutes(iAuflösung).ToShortTimeString();
                for (int j = 0; j <= (anzahlFahrzeugklassen - 1); j++)
                {
                    // The column name is the evaluation prefix plus "Fahrzeugklasse" plus a
                    // one-based index, so Mittel with j = 1 reads MittelFahrzeugklasse2. A value
                    // whose text is empty, such as DBNull, is skipped and its cell stays empty.
                    if (dtSequence.Rows[i][auswertung + "Fahrzeugklasse" + (j + 1).ToString()].ToString() != "")
                    {
                        datasheet.Cells[i + 3, j + 3].Value = dtSequence.Rows[i][auswertung + "Fahrzeugklasse" + (j + 1).ToString()];
                    }
                }
                if (dtSequence.Rows[i][auswertung + "Gesamt"].ToString() != "")
                {
                    // The DataRow value is stored as its own object, not as text, so numbers stay
                    // numeric for the chart.
                    datasheet.Cells[i + 3, 9].Value = dtSequence.Rows[i][auswertung + "Gesamt"];
                }
            }

            return datasheet;
        }

        /// <summary>
        /// Für die Chartblätter
        /// </summary>
        private ExcelWorksheet fülleDiagrammblatt(ExcelWorksheet chartsheet, DataTable dtSequence, String dtSequenceText, int iAuflösung, List<int> listGültigeFahrzeugklassenGraph, String km_mph)
        {
            // Chart erstellen
            ExcelChart chart = chartsheet.Drawings.AddChart("LineChart", eChartType.Line);
            // Größe Chart
            chart.SetSize(832, 440);
            // The chart is 832 by 440 pixels and sits 20 pixels from the top and 64 from the left
            // of the chart sheet.
            chart.SetPosition(20, 64);
            // List of Series
            List<ExcelChartSerie> lineCharts = new List<ExcelChartSerie>();

            // The outer loop walks the classes in sheet order. The inner loop checks whether the
            // zero-based class index appears in listGültigeFahrzeugklassenGraph. Series therefore
            // come out in class order whatever the list order, and the break keeps a duplicate
            // index down to one series.
            for (int i = 0; i <= anzahlFahrzeugklassen - 1; i++)
            {
                for (int j = 0; j <= listGültigeFahrzeugklassenGraph.Count - 1; j++)
                {
                    if (i == listGültigeFahrzeugklassenGraph.ElementAt(j))
                    {
                        // Values come from the class's column letter, and categories always come
                        // from column B of the same rows. For class index 1 and 96 rows on sheet
                        // mid(T), this gives 'mid(T)'!D3:D98 against 'mid(T)'!B3:B98. The quotes
                        // let sheet names with parentheses or a date be read as one name.
                        lineCharts.Add(chart.Series.Add(
                            "'" + dtSequenceText + "'!" + alpha[i + 2] + "3:" + alpha[i + 2] + (dtSequence.Rows.Count + 2).ToString(),
                            "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString())
                            );

                        String fahrzeugklassenname = fahrzeugklasse[i];
                        String name = translator.Translation(fahrzeugklassenname, selectedLanguage);

                        if (name != "") // check ob hierüber die Eintragung erfolgt oder ob ein neuer Eintrag erstellt werden muss!
                        {
                            // The header goes on the series just added, which is always the last
                            // entry of lineCharts.
                            lineCharts[lineCharts.Count - 1].Header = name;
                        } else
                        {
                            lineCharts[lineCharts.Count - 1].Header = fahrzeugklassenname;
                        }
                        break;
                    }
                }
            }
            // The Total line is drawn only when the number of chosen indices equals the class
            // count. With 5 classes and 4 chosen indices there is no Total line. Its range is
            // fixed to column I, where the table writers put Total.
            if (listGültigeFahrzeugklassenGraph.Count == anzahlFahrzeugklassen)
            {
                chart.Series.Add(
                    "'" + dtSequenceText + "'!I3:I" + (dtSequence.Rows.Count + 2).ToString(),
                    "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString()).Header = translator.Translation("Total", selectedLanguage);
            }

            // diagramm formatierungen
            chart.YAxis.Title.Font.Size = 12;
            // The title comes from the table sheet name passed in, so mid(T), midW(T) and the
            // dated mid(T) sheets all get the mean-speed title. The three checks are independent,
            // and a later match overwrites an earlier title.
            if (dtSequenceText.Contains("mid"))
            {
                chart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Mittlere Geschwindigkeit", selectedLanguage);
                chart.YAxis.Title.Text = translator.Translation("Geschwindigkeit", selectedLanguage) + " (" + km_mph + ")";
            }
            if (dtSequenceText.Contains("max"))
            {
                chart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Maximale Geschwindigkeit", selectedLanguage);
                chart.YAxis.Title.Text = translator.Translation("Geschwindigkeit", selectedLanguage) + " (" + km_mph + ")";
            }
            if (dtSequenceText.Contains("anz"))
            {
                chart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Anzahl der Fahrzeuge", selectedLanguage);
                // Summary sheets get the translated Fahrzeuge alone. Interval sheets append the
                // resolution, so with iAuflösung 15 the axis reads Fahrzeuge followed by "(15 "
                // and the translated Minuten.
                if (dtSequenceText.Contains("anzW") || dtSequenceText.Contains("anzT"))
                {
                    chart.YAxis.Title.Text = translator.Translation("Fahrzeuge", selectedLanguage);
                } else
                {
                    chart.YAxis.Title.Text = translator.Translation("Fahrzeuge", selectedLanguage) + " (" + iAuflösung.ToString() + " " + translator.Translation("Minuten", selectedLanguage) + ")";
                }
            }
            // Sets the chart's outer border to no fill, so no frame is drawn around it.
            chart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }

        /// <summary>
        /// für die v85-Datenblätter
        /// </summary>
        private ExcelWorksheet fülleTabellenblattPer(ExcelWorksheet datasheet, DataTable dtSequence, int iAuflösung)
        {
            // dynamische Variable
            string dynamischesPercentil = freiesPercentil.ToString();
            // Überschriften
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            // Fixed layout: the date label in B, V85 in C, V50 in D, V30 in E and the free
            // percentile in F. This matches the C to F ranges that fülleDiagrammblattPer reads.
            datasheet.Cells[2, 3].Value = "V85";
            datasheet.Cells[2, 4].Value = "V50";
            datasheet.Cells[2, 5].Value = "V30";
            // The header text is built from freiesPercentil, so 90 gives "V90" in F2.
            datasheet.Cells[2, 6].Value = "V" + dynamischesPercentil;
            // Inhalte
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime datum = (DateTime)dtSequence.Rows[i]["Datum"];
                // Same row label as the class tables: the day abbreviation, the start time and the
                // start plus iAuflösung minutes.
                datasheet.Cells[i + 3, 2].Value = datum.ToString("ddd") + " " + datum.ToShortTimeString() + "-" + datum.AddMinutes(iAuflösung).ToShortTimeString();
                // Each percentile is copied only when its text is non-empty, so a missing value
                // leaves its cell blank and makes a gap in that row.
                if (dtSequence.Rows[i]["V85"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["V85"];
                }
                if (dtSequence.Rows[i]["V50"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 4].Value = dtSequence.Rows[i]["V50"];
                }
                if (dtSequence.Rows[i]["V30"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 5].Value = dtSequence.Rows[i]["V30"];
                }
                // Column F is filled from the V10 column, under the header built from
                // freiesPercentil.
                if (dtSequence.Rows[i]["V10"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 6].Value = dtSequence.Rows[i]["V10"];
                }
            }

            return datasheet;
        }

        /// <summary>
        /// für die v85-Diagrammblätter
        /// </summary>
        private ExcelWorksheet fülleDiagrammblattPer(ExcelWorksheet chartsheet, DataTable dtSequence, DataTable dtInfobox, String dtSequenceText, String km_mph)
        {
            // Chart erstellen
            ExcelChart chart = chartsheet.Drawings.AddChart("LineChart", eChartType.Line);
            // Größe Chart
            chart.SetSize(832, 440);
            // Same size and position as the class chart, so every chart sheet has the same layout.
            chart.SetPosition(20, 64);

            // Four fixed series over columns C to F, from row 3 to row Count + 2, with column B as
            // categories. With 24 rows this reads C3:C26 against B3:B26, and likewise for D, E and
            // F.
            ExcelChartSerie series1 = chart.Series.Add("'" + dtSequenceText + "'!C3:C" + (dtSequence.Rows.Count + 2).ToString(), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString());
            ExcelChartSerie series2 = chart.Series.Add("'" + dtSequenceText + "'!D3:D" + (dtSequence.Rows.Count + 2).ToString(), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString());
            ExcelChartSerie series3 = chart.Series.Add("'" + dtSequenceText + "'!E3:E" + (dtSequence.Rows.Count + 2).ToString(), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString());
            ExcelChartSerie series4 = chart.Series.Add("'" + dtSequenceText + "'!F3:F" + (dtSequence.Rows.Count + 2).ToString(), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2).ToString());

            // The title and axis text do not depend on the sheet name, unlike the class chart. The
            // unit comes from km_mph.
            chart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Percentile der Geschwindigkeit", selectedLanguage);
            chart.YAxis.Title.Text = translator.Translation("Geschwindigkeit", selectedLanguage) + " (" + km_mph + ")";
            chart.YAxis.Title.Font.Size = 12;
            // Series names show the overall value from dtInfobox row index 6, columns 3 to 6. If
            // that cell holds 52 and km_mph is "km/h", the name is "V85 = 52 km/h". dtInfobox
            // needs at least seven rows and seven columns.
            series1.Header = "V85 = " + dtInfobox.Rows[6][3] + " " + km_mph;
            series2.Header = "V50 = " + dtInfobox.Rows[6][4] + " " + km_mph;
            series3.Header = "V30 = " + dtInfobox.Rows[6][5] + " " + km_mph;
            // The fourth series name uses freiesPercentil for its label and dtInfobox column 6 for
            // its value.
            series4.Header = "V" + freiesPercentil.ToString() + " = " + dtInfobox.Rows[6][6] + " " + km_mph;
            chart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }

        /// <summary>
        /// für die Datenblätter
        /// </summary>
        private ExcelWorksheet fülleTabellenblattZusammenfassung(ExcelWorksheet datasheet, DataTable dtSequence, String auswertung, String sZusammenfassung, int iAuflösung)
        {
            //Überschriften
            for (int i = 0; i <= anzahlFahrzeugklassen - 1; i++)
            {
                // Same class header layout as fülleTabellenblatt, starting at C2, but nothing is
                // written to B2.
                String fahrzeugklassenname = fahrzeugklasse[i];
                String name = translator.Translation(fahrzeugklassenname, selectedLanguage);
                if (name != "") // check ob hierüber die Eintragung erfolgt oder ob ein neuer Eintrag erstellt werden muss!
                {
                    datasheet.Cells[2, i + 3].Value = name;
                } else
                {
                    datasheet.Cells[2, i + 3].Value = fahrzeugklassenname;
                }
            }
            datasheet.Cells[2, 9].Value = translator.Translation("Total", selectedLanguage);
            // Inhalte
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // For Uhrzeit, the row's DateTime is shown as a time range; 13:00 with a 30-minute
                // resolution ends at 13:30. Any other value, here Wochentag, is copied from that
                // column unchanged.
                if (sZusammenfassung == "Uhrzeit")
                {
                    DateTime datum = (DateTime)dtSequence.Rows[i][sZusammenfassung];
                    datasheet.Cells[i + 3, 2].Value = datum.ToShortTimeString() + "-" + datum.AddMinutes(iAuflösung).ToShortTimeString();
                } else
                {
                    // bei den anderen beiden stehen schon die Strings zur Verfügung, die in den Tabellen verwendet werden
                    // entweder mit freiem Zugriff auf die Option oder auch über den Name in einer Liste verfügbar
                    datasheet.Cells[i + 3, 2].Value = dtSequence.Rows[i][sZusammenfassung];
                }
                for (int j = 0; j <= (anzahlFahrzeugklassen - 1); j++)
                {
                    // Same column naming as the sequence table: the evaluation prefix plus
                    // "Fahrzeugklasse" plus a one-based index. Empty values are skipped.
                    if (dtSequence.Rows[i][auswertung + "Fahrzeugklasse" + (j + 1).ToString()].ToString() != "")
                    {
                        datasheet.Cells[i + 3, j + 3].Value = dtSequence.Rows[i][auswertung + "Fahrzeugklasse" + (j + 1).ToString()];
                    }
                }
                if (dtSequence.Rows[i][auswertung + "Gesamt"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 9].Value = dtSequence.Rows[i][auswertung + "Gesamt"];
                }
            }
            return datasheet; ;
        }

        /// <summary>
        /// für die v85-Datenblätter
        /// </summary>
        private ExcelWorksheet fülleTabellenblattPerZusammenfassung(ExcelWorksheet datasheet, DataTable dtSequence, String sZusammenfassung, int iAuflösung)
        {
            // dynamische Variable
            string dynamischesPercentil = freiesPercentil.ToString();
            // Überschriften
            datasheet.Cells[2, 3].Value = "V85";
            // No B2 header is written here, unlike fülleTabellenblattPer. C2 to F2 match the
            // sequence layout.
            datasheet.Cells[2, 4].Value = "V50";
            datasheet.Cells[2, 5].Value = "V30";
            datasheet.Cells[2, 6].Value = "V" + dynamischesPercentil;
            // Inhalte
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // For Uhrzeit the label is built from a DateTime plus iAuflösung minutes. For
                // Wochentag the stored value is written as it is.
                if (sZusammenfassung == "Uhrzeit")
                {
                    DateTime datum = (DateTime)dtSequence.Rows[i][sZusammenfassung];
                    datasheet.Cells[i + 3, 2].Value = datum.ToShortTimeString() + "-" + datum.AddMinutes(iAuflösung).ToShortTimeString();
                } else
                {
                    // bei den anderen beiden stehen schon die Strings zur Verfügung, die in den Tabellen verwendet werden
                    // entweder mit freiem Zugriff auf die Option oder auch über den Name in einer Liste verfügbar
                    datasheet.Cells[i + 3, 2].Value = dtSequence.Rows[i][sZusammenfassung];
                }
                // The V85, V50, V30 and V10 columns must exist in the summary table. Empty values
                // leave their cells blank.
                if (dtSequence.Rows[i]["V85"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["V85"];
                }
                if (dtSequence.Rows[i]["V50"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 4].Value = dtSequence.Rows[i]["V50"];
                }
                if (dtSequence.Rows[i]["V30"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 5].Value = dtSequence.Rows[i]["V30"];
                }
                // Column F takes the V10 values, under the header built from freiesPercentil.
                if (dtSequence.Rows[i]["V10"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 6].Value = dtSequence.Rows[i]["V10"];
                }
            }

            return datasheet;
        }
        #endregion Hilfsfunktionen Tabellenblatt, Diagrammblatt

        /// <summary>
        /// Aus einem DataTable wird ein CSV-File
        /// </summary>
        /// <param name="path">path und filename (.csv)</param>
        /// <param name="datatable">Datatable</param>
        /// <param name="seperator">Zeichen Komma oder Semikolon</param>
        private void WriteDataTable(string path, DataTable datatable, char seperator)
        {
            // The file at path is created or overwritten (append false) using Encoding.Default,
            // whose code page depends on runtime and system. The using block disposes the writer,
            // which flushes and closes the file, also on an exception.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, false, Encoding.Default))
            {
                int icolcount = datatable.Columns.Count;
                // The header line is the text of each DataColumn, which is its column name for
                // ordinary columns.
                for (int i = 0; i < icolcount; i++)
                {
                    sw.Write(datatable.Columns[i]);
                    // A separator goes only between fields, so three columns give a;b;c with ';'
                    // and no trailing separator.
                    if (i < icolcount - 1)
                        sw.Write(seperator);
                }
                // Ends the header line with the writer's NewLine before any data rows.
                sw.Write(sw.NewLine);
                foreach (DataRow drow in datatable.Rows)
                {
                    // Columns are read by index in the same order as the header, so each value
                    // lines up with its name.
                    for (int i = 0; i < icolcount; i++)
                    {
                        // Values are written as their ToString text in the current culture. DBNull
                        // gives an empty field.
                        sw.Write(drow[i].ToString());
                        if (i < icolcount - 1)
                            sw.Write(seperator);
                    }
                    // One line per DataRow. An empty table produces a file with only the header
                    // line.
                    sw.Write(sw.NewLine);
                }
            }
        }
    }
}
