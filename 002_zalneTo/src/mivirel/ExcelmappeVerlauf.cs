/*
 * Builds an EPPlus workbook for one time-course evaluation from DataTables that the caller has
 * already aggregated. erstellePackage picks a branch by the evaluation key and adds pairs of chart
 * and table sheets. Each table is filled row by row from a DataTable, and a line chart is pointed
 * at that table's cell ranges by sheet name. The non-daily branches add extra pairs when weekday
 * or time-of-day tables are passed. Language, free percentile and interval length are stored in
 * fields at the start of erstellePackage, and every fill method reads them, so the helpers depend
 * on running inside that call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;

/// <summary>
/// Excelmappe mit allen Informationen zu Verläufen erstellen. 
/// </summary>
namespace zalneTo.mivirel
{
    /// <summary>
    /// Each erstellePackage call overwrites the package and settings fields, so two calls on one
    /// instance must not run at the same time.
    /// </summary>
    public class ExcelmappeVerlauf
    {
        /// <summary>
        /// The default applies only until erstellePackage overwrites it. Every fill method passes
        /// this value to the translator.
        /// </summary>
        private string selectedLanguage = "English";           // Verwendete Sprache definieren
        /// <summary>
        /// A new package is created on each call and returned to the caller. ExcelPackage is
        /// IDisposable and is not disposed here, so the caller owns it.
        /// </summary>
        private ExcelPackage package;

        ///<value>Percentil 0-100</value> 
        private decimal freiesPercentil;
        ///<value>Intervallauswertung in Minuten</value> 
        private int auflösung;
        /// <summary>
        /// All fill methods share this translator and pass it the German source text as the lookup
        /// key.
        /// </summary>
        Übersetzter translator = new Übersetzter();             // Übersetzungen einfügen
        /// <summary>
        /// Package erstellen: Diagrammblätter und Tabellenblätter je nach Auswertung
        /// </summary>
        public ExcelPackage erstellePackage(
            DataTable dtSequence, 
            List<double> listInfobox, 
            DataTable dtWeekday,
            DataTable dtTime,
            string sAuswertung,
            DataTable dtMessort,
            string sprache,
            decimal percentil,
            int intervallAuswertung,
            string km_mph
            )
        {
            // Übergabewerte verteilen
            freiesPercentil = percentil;
            // This is set before any sheet is filled, because the fill methods read the field and
            // do not take a parameter.
            selectedLanguage = sprache;
            // The interval length in minutes is added to each row's start time to build the
            // "from-to" labels. The non-summary chart y-axis titles also show it.
            auflösung = intervallAuswertung;
            
            package = new ExcelPackage();
            // These locals stay unassigned until a case assigns them. Only the branch that runs
            // uses them.
            ExcelWorksheet chartsheet, datasheetS, datasheetWD, datasheetZS, datasheetT;
            // These helper objects apply formatting and the info box after a sheet has been
            // filled.
            FormatierungDiagramm FaFD = new FormatierungDiagramm();
            FormatierungTabelle FaFT = new FormatierungTabelle();
            Infobox infobox = new Infobox();

            // The first and last rows of dtSequence give the period shown in the info box and the
            // date in the daily sheet names. An empty dtSequence throws here before any sheet is
            // added. The "Datum" column must hold DateTime values, or the cast fails.
            DateTime start = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime ende = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];

            // x, y and z are the row counts of the time, weekday and sequence tables, passed to
            // the table formatting. x and y stay 0 when their table is null, but then the branches
            // that use them are skipped.
            int x = 0,
                y = 0,
                z = dtSequence.Rows.Count;

            // Daten für Wochentag oder Zeit vorhanden?
            if (dtTime != null)
            {
                // Row count of the time-of-day summary, used only when dtTime is not null.
                x = dtTime.Rows.Count;
            }

            if (dtWeekday != null)
            {
                // Row count of the weekday summary, used only when dtWeekday is not null.
                y = dtWeekday.Rows.Count;

            }

            // A key that matches no case leaves the package with no worksheets, and it is still
            // returned.
            switch (sAuswertung)
            {
                // Anzahl Geschwindigkeitswerte
                case "anzGe":
                    // The chart sheet is added before the table sheet, so it comes first in the
                    // workbook. Both exist before either is filled, so the table sheet's Name can
                    // serve as the chart's data source.
                    chartsheet = package.Workbook.Worksheets.Add("anzGe(D)");
                    datasheetS = package.Workbook.Worksheets.Add("anzGe(T)");
                    // The chart only stores range strings into "anzGe(T)", so it can be built
                    // before the table cells are written.
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheetS.Name);
                    datasheetS = fülleTabellenblatt(datasheetS, dtSequence, "Anzahl der Geschwindigkeitswerte");
                    // The info box gets the complete list and location table, the same for every
                    // sheet of this package.
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);

                    // The weekday pair reuses the evaluation column name and labels column B from
                    // the "Wochentag" column.
                    if (dtWeekday != null)
                    {
                        // Here the table is filled before the chart, the opposite of the main
                        // pair. Both orders work because the chart holds only range references.
                        datasheetZS = package.Workbook.Worksheets.Add("anzGeW(D)");
                        datasheetWD = package.Workbook.Worksheets.Add("anzGeW(T)");
                        datasheetWD = fülleTabellenblattZusammenfassung(datasheetWD, dtWeekday, "Anzahl der Geschwindigkeitswerte", "Wochentag");
                        datasheetZS = fülleDiagrammblatt(datasheetZS, dtWeekday, datasheetWD.Name);
                        datasheetZS = FaFD.generalSettings(datasheetZS);
                        datasheetWD = FaFT.generalSettings(datasheetWD, y);
                        datasheetZS = infobox.addInfobox(datasheetZS, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    if (dtTime != null)
                    {
                        // Reassigning chartsheet to the time-of-day sheet does not remove the
                        // earlier chart sheet, because the workbook keeps it.
                        chartsheet = package.Workbook.Worksheets.Add("anzGeT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("anzGeT(T)");
                        chartsheet = fülleDiagrammblatt(chartsheet, dtTime, datasheetT.Name);
                        datasheetT = fülleTabellenblattZusammenfassung(datasheetT, dtTime, "Anzahl der Geschwindigkeitswerte", "Uhrzeit");
                        chartsheet = FaFD.generalSettings(chartsheet);
                        datasheetT = FaFT.generalSettings(datasheetT, x);
                        chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    // Without break, C# would reject the fall-through, so each case ends here.
                    break;

                // Anzahl Geschwindigkeitswerte getrennte Tage
                case "anzGeTäglich":
                    // Daily variants add the start date in the current culture's short date form
                    // to the sheet names. They never add weekday or time-of-day sheets, even when
                    // those tables are passed.
                    chartsheet = package.Workbook.Worksheets.Add("anzGe(D)_" + start.ToShortDateString());
                    datasheetS = package.Workbook.Worksheets.Add("anzGe(T)_" + start.ToShortDateString());
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheetS.Name);
                    datasheetS = fülleTabellenblatt(datasheetS, dtSequence, "Anzahl der Geschwindigkeitswerte");
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);

                    // The daily branch ends after the single chart and table pair.
                    break;

                // Anzahl Fahrzeuge
                case "anzFa":

                    // This branch has the same structure as "anzGe" but uses the vehicle count
                    // column and the "anzFa" sheet prefix. The chart picks its titles from that
                    // prefix.
                    chartsheet = package.Workbook.Worksheets.Add("anzFa(D)");
                    datasheetS = package.Workbook.Worksheets.Add("anzFa(T)");
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheetS.Name);
                    datasheetS = fülleTabellenblatt(datasheetS, dtSequence, "Anzahl der Fahrzeuge");
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);

                    // The weekday summary for vehicle counts uses the same label column as the
                    // speed-value count.
                    if (dtWeekday != null)
                    {
                        datasheetZS = package.Workbook.Worksheets.Add("anzFaW(D)");
                        datasheetWD = package.Workbook.Worksheets.Add("anzFaW(T)");
                        datasheetWD = fülleTabellenblattZusammenfassung(datasheetWD, dtWeekday, "Anzahl der Fahrzeuge", "Wochentag");
                        datasheetZS = fülleDiagrammblatt(datasheetZS, dtWeekday, datasheetWD.Name);
                        datasheetZS = FaFD.generalSettings(datasheetZS);
                        datasheetWD = FaFT.generalSettings(datasheetWD, y);
                        datasheetZS = infobox.addInfobox(datasheetZS, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    if (dtTime != null)
                    {
                        // The time-of-day pair again reuses the chartsheet variable. The first
                        // "anzFa(D)" sheet stays in the workbook.
                        chartsheet = package.Workbook.Worksheets.Add("anzFaT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("anzFaT(T)");
                        chartsheet = fülleDiagrammblatt(chartsheet, dtTime, datasheetT.Name);
                        datasheetT = fülleTabellenblattZusammenfassung(datasheetT, dtTime, "Anzahl der Fahrzeuge", "Uhrzeit");
                        chartsheet = FaFD.generalSettings(chartsheet);
                        datasheetT = FaFT.generalSettings(datasheetT, x);
                        chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    break;

                // Anzahl Fahrzeuge getrennte Tage
                case "anzFaTäglich":
                    // Vehicle counts per separate day use the start date in the sheet names, as in
                    // "anzGeTäglich".
                    chartsheet = package.Workbook.Worksheets.Add("anzFa(D)_" + start.ToShortDateString());
                    datasheetS = package.Workbook.Worksheets.Add("anzFa(T)_" + start.ToShortDateString());
                    chartsheet = fülleDiagrammblatt(chartsheet, dtSequence, datasheetS.Name);
                    datasheetS = fülleTabellenblatt(datasheetS, dtSequence, "Anzahl der Fahrzeuge");
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);
                    
                    break;

                // MidMax
                case "midmax":
                    // The MidMax branch uses its own fill methods because the table has two value
                    // columns, Mid and Max, instead of one.
                    chartsheet = package.Workbook.Worksheets.Add("midmax(D)");
                    datasheetS = package.Workbook.Worksheets.Add("midmax(T)");
                    // km_mph only goes into the y-axis title of the MidMax chart.
                    chartsheet = fülleDiagrammblattMidMax(chartsheet, dtSequence, datasheetS.Name, km_mph);
                    // The "MidMax" label argument is passed along, but the table reads the fixed
                    // "Mid" and "Max" columns.
                    datasheetS = fülleTabellenblattMidMax(datasheetS, dtSequence, "MidMax");
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);
                    
                    if (dtWeekday != null)
                    {
                        datasheetZS = package.Workbook.Worksheets.Add("midmaxW(D)");
                        datasheetWD = package.Workbook.Worksheets.Add("midmaxW(T)");
                        // Weekday MidMax rows are labelled from the "Wochentag" column as they
                        // stand.
                        datasheetWD = fülleTabellenblattMidMaxZusammenfassung(datasheetWD, dtWeekday, "MidMax", "Wochentag");
                        datasheetZS = fülleDiagrammblattMidMax(datasheetZS, dtWeekday, datasheetWD.Name, km_mph);
                        datasheetZS = FaFD.generalSettings(datasheetZS);
                        datasheetWD = FaFT.generalSettings(datasheetWD, y);
                        datasheetZS = infobox.addInfobox(datasheetZS, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }
                    
                    if (dtTime != null)
                    {
                        // The time-of-day MidMax pair replaces the chartsheet reference, and the
                        // previous chart sheet stays in the package.
                        chartsheet = package.Workbook.Worksheets.Add("midmaxT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("midmaxT(T)");
                        chartsheet = fülleDiagrammblattMidMax(chartsheet, dtTime, datasheetT.Name, km_mph);
                        datasheetT = fülleTabellenblattMidMaxZusammenfassung(datasheetT, dtTime, "MidMax", "Uhrzeit");
                        chartsheet = FaFD.generalSettings(chartsheet);
                        datasheetT = FaFT.generalSettings(datasheetT, x);
                        chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    break;

                // MidMax getrennte Tage
                case "midmaxTäglich":
                    // The daily MidMax pair is named with the start date and has no summary
                    // sheets.
                    chartsheet = package.Workbook.Worksheets.Add("midmax(D)_" + start.ToShortDateString());
                    datasheetS = package.Workbook.Worksheets.Add("midmax(T)_" + start.ToShortDateString());
                    chartsheet = fülleDiagrammblattMidMax(chartsheet, dtSequence, datasheetS.Name, km_mph);
                    datasheetS = fülleTabellenblattMidMax(datasheetS, dtSequence, "MidMax");
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);
                    
                    break;

                // The percentile table method takes no column name because its four value columns
                // are fixed. listInfobox goes to the chart for the series headers.
                case "per":
                    chartsheet = package.Workbook.Worksheets.Add("per(D)");
                    datasheetS = package.Workbook.Worksheets.Add("per(T)");
                    chartsheet = fülleDiagrammblattPer(chartsheet, dtSequence, datasheetS.Name, km_mph, listInfobox);
                    datasheetS = fülleTabellenblattPer(datasheetS, dtSequence);
                    // In the percentile branches, formatting runs before the info box is added,
                    // while the other branches add the info box first.
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);

                    if (dtWeekday != null)
                    {
                        datasheetZS = package.Workbook.Worksheets.Add("perW(D)");
                        datasheetWD = package.Workbook.Worksheets.Add("perW(T)");
                        // The weekday percentile chart gets the same listInfobox, so its series
                        // headers show the same values as the main chart.
                        datasheetZS = fülleDiagrammblattPer(datasheetZS, dtWeekday, datasheetWD.Name, km_mph, listInfobox);
                        datasheetWD = fülleTabellenblattPerZusammenfassung(datasheetWD, dtWeekday, "Wochentag");
                        datasheetZS = FaFD.generalSettings(datasheetZS);
                        datasheetWD = FaFT.generalSettings(datasheetWD, y);
                        datasheetZS = infobox.addInfobox(datasheetZS, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    if (dtTime != null)
                    {
                        // The time-of-day percentile chart reads from "perT(T)" and again reuses
                        // the chartsheet variable.
                        chartsheet = package.Workbook.Worksheets.Add("perT(D)");
                        datasheetT = package.Workbook.Worksheets.Add("perT(T)");
                        chartsheet = fülleDiagrammblattPer(chartsheet, dtTime, datasheetT.Name, km_mph, listInfobox);
                        datasheetT = fülleTabellenblattPerZusammenfassung(datasheetT, dtTime, "Uhrzeit");
                        chartsheet = FaFD.generalSettings(chartsheet);
                        datasheetT = FaFT.generalSettings(datasheetT, x);
                        chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);
                    }

                    break;
                // Percentiles per separate day produce one dated pair.
                case "perTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("per(D)_" + start.ToShortDateString());
                    datasheetS = package.Workbook.Worksheets.Add("per(T)_" + start.ToShortDateString());
                    chartsheet = fülleDiagrammblattPer(chartsheet, dtSequence, datasheetS.Name, km_mph, listInfobox);
                    datasheetS = fülleTabellenblattPer(datasheetS, dtSequence);
                    chartsheet = FaFD.generalSettings(chartsheet);
                    datasheetS = FaFT.generalSettings(datasheetS, z);
                    chartsheet = infobox.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, start, ende, km_mph, intervallAuswertung);

                    break;
            }
            // Every sheet added in the chosen case is held by package.Workbook, so returning the
            // package returns all of them.
            return package;
        }

        /// <summary>
        /// Tabellenblatt "anzGe", "anzFa" mit Werten füllen 
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtSequence, string auswertung)
        {
            // Function set the value inside the sheet
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            // Headers go in row 2 and data starts in row 3 of columns B and C. Every chart range
            // starts at row 3 for this reason.
            datasheet.Cells[2, 3].Value = translator.Translation("Anzahl", selectedLanguage);

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime time = (DateTime)dtSequence.Rows[i]["Datum"];
                // The label is the abbreviated weekday name, the start time, and the start time
                // plus the interval. For example, 08:00 with auflösung 15 gives "<day>
                // 08:00-08:15" in a 24-hour culture.
                datasheet.Cells[i + 3, 2].Value = time.ToString("ddd") + " " + time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();

                // DBNull.ToString() returns an empty string, so missing values leave the cell
                // empty instead of writing DBNull.
                if (dtSequence.Rows[i][auswertung].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i][auswertung];
                }
            }

            return datasheet;

        }

        /// <summary>
        /// Diagrammblatt "anzGe", "anzGeW", "anzGeT", "anzFaT", "anzFaW" 
        /// </summary>
        private ExcelWorksheet fülleDiagrammblatt(ExcelWorksheet chartsheet, DataTable dtSequence, string dtSequenceText)
        {
            // The cast gives access to line-chart members. The "LineChart" drawing name is used
            // once per sheet because each sheet gets only one chart.
            var lineChart = chartsheet.Drawings.AddChart("LineChart", eChartType.Line) as ExcelLineChart;
            // EPPlus SetSize takes pixels. SetPosition takes the top offset, then the left offset,
            // in pixels.
            lineChart.SetSize(832, 440);
            lineChart.SetPosition(20, 64);


            // Serie hinzufügen: Header, Werte und Datenpunkte
            lineChart.Series.Add("'" + dtSequenceText + "'!C3:C" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2));         
            // The series added above plots column C against the labels in column B, from row 3 to
            // row count + 2. For example, 24 rows give C3:C26 against B3:B26.
            lineChart.YAxis.Title.Font.Size = 12;

            // Hinzufügen Titel und y-Achse
            if (dtSequenceText.Contains("anzGe"))
            {
                // Titles are chosen by a substring of the table sheet name, so the names created
                // in erstellePackage decide which labels appear.
                lineChart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Anzahl der Geschwindigkeitswerte", selectedLanguage);
                // Summary sheets ("anzGeW(T)", "anzGeT(T)") get a plain axis title. "anzGe(T)" and
                // the dated "anzGe(T)_…" contain neither substring, so they get an interval
                // suffix, for example " (15 Minuten)" in translated form.
                if (dtSequenceText.Contains("anzGeW") || dtSequenceText.Contains("anzGeT"))
                {
                    lineChart.YAxis.Title.Text = translator.Translation("Geschwindigkeitswerte", selectedLanguage);
                }
                else
                {
                    lineChart.YAxis.Title.Text = translator.Translation("Geschwindigkeitswerte", selectedLanguage) + " (" + auflösung.ToString() + " " + translator.Translation("Minuten", selectedLanguage) + ")";
                }
            }
            // This test is separate, not an else. A name containing neither prefix leaves the
            // title and axis title unset.
            if (dtSequenceText.Contains("anzFa"))
            {
                lineChart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Anzahl der Fahrzeuge", selectedLanguage);
                if (dtSequenceText.Contains("anzFaW") || dtSequenceText.Contains("anzFaT"))
                {
                    lineChart.YAxis.Title.Text = translator.Translation("Fahrzeuge", selectedLanguage);
                }
                else
                {
                    // The non-summary vehicle chart adds the interval length to its axis title,
                    // matching the speed-value case.
                    lineChart.YAxis.Title.Text = translator.Translation("Fahrzeuge", selectedLanguage) + " (" + auflösung.ToString() + " " + translator.Translation("Minuten", selectedLanguage) + ")";
                }
            }

            // Only this single-series chart removes its legend. The MidMax and percentile charts
            // keep theirs so their series headers are shown.
            lineChart.Legend.Remove();
            lineChart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }

        /// <summary>
        /// Fills a summary table: translated header in C2, labels in column B and values in column
        /// C from row 3. The cell B2 above the label column gets no header.
        /// </summary>
        private ExcelWorksheet fülleTabellenblattZusammenfassung(ExcelWorksheet datasheet, DataTable dtSequence, string auswertung, string sZusammenfassung)
        {
            // Header
            datasheet.Cells[2, 3].Value = translator.Translation(auswertung, selectedLanguage);

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // Spezialfall: Uhrzeit als Zeitintervall darstellen
                if (sZusammenfassung == "Uhrzeit")
                {
                    // Time-of-day rows hold a DateTime and are shown as an interval. For example,
                    // 14:00 with auflösung 60 gives "14:00-15:00".
                    DateTime time = (DateTime)dtSequence.Rows[i][sZusammenfassung];
                    datasheet.Cells[i + 3, 2].Value = time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();
                }
                else
                {
                    // Other summary labels, such as the weekday, are copied as the raw cell value.
                    datasheet.Cells[i + 3, 2].Value = dtSequence.Rows[i][sZusammenfassung];
                }

                // Empty or DBNull values leave the cell blank, as in the sequence table.
                if (dtSequence.Rows[i][auswertung].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i][auswertung];
                }
            }

            return datasheet;

        }

        /// <summary>
        /// Tabellenblatt "midmax" mit Werten füllen 
        /// </summary>
        private ExcelWorksheet fülleTabellenblattMidMax(ExcelWorksheet datasheet, DataTable dtSequence, string auswertung)
        {
            // Function set the value inside the sheet
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            // Columns C and D hold Mid and Max, so the chart reads its two series from those
            // columns.
            datasheet.Cells[2, 3].Value = translator.Translation("Mid", selectedLanguage);
            datasheet.Cells[2, 4].Value = translator.Translation("Max", selectedLanguage);

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime time = (DateTime)dtSequence.Rows[i]["Datum"];
                // This uses the same "weekday start-end" label format as the count table.
                datasheet.Cells[i + 3, 2].Value = time.ToString("ddd") + " " + time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();

                // Mid and Max are checked separately, so a row can have one value without the
                // other.
                if (dtSequence.Rows[i]["Mid"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["Mid"];
                }

                if (dtSequence.Rows[i]["Max"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 4].Value = dtSequence.Rows[i]["Max"];
                }
            }

            return datasheet;

        }


        /// <summary>
        /// Diagrammblatt mit 2 Series erstellen: Mitelwert und Maximum Geschwindigkeit pro Intervall  
        /// </summary>  
        private ExcelWorksheet fülleDiagrammblattMidMax(ExcelWorksheet chartsheet, DataTable dtSequence, string dtSequenceText, string km_mph)
        {
            // Chart size and position match the count charts, so all chart sheets share one
            // layout.
            var lineChart = chartsheet.Drawings.AddChart("LineChart", eChartType.Line) as ExcelLineChart;
            lineChart.SetSize(832, 440);
            lineChart.SetPosition(20, 64);

            // Serie hinzufügen: Header, Werte und Datenpunkte
            ExcelChartSerie serie1 = lineChart.Series.Add("'" + dtSequenceText + "'!C3:C" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2));
            // The second series reads column D with the same column-B category range as the first
            // series in column C. For 7 weekday rows, both use rows 3 to 9.
            ExcelChartSerie serie2 = lineChart.Series.Add("'" + dtSequenceText + "'!D3:D" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2));

            lineChart.YAxis.Title.Font.Size = 12;

            // Hinzufügen Titel und y-Achse
            if (dtSequenceText.Contains("midmax"))
            {
                // All four table names passed from erstellePackage contain "midmax", so the title
                // and axis are set for each of these calls.
                lineChart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Mittlere und Maximale Geschwindigkeit", selectedLanguage);
                lineChart.YAxis.Title.Text = translator.Translation("Geschwindigkeit", selectedLanguage) + " (" + km_mph + ")";
            }

            // The series headers replace the range-based names in the legend with the translated
            // Mid and Max labels.
            serie1.Header = translator.Translation("Mid", selectedLanguage);
            serie2.Header = translator.Translation("Max", selectedLanguage);

            // The chart border fill is set to none, as on the other charts.
            lineChart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }

        /// <summary>
        /// Tabellenblatt "midmaxW", "midmaxT" mit Werten füllen 
        /// </summary>
        private ExcelWorksheet fülleTabellenblattMidMaxZusammenfassung(ExcelWorksheet datasheet, DataTable dtSequence, string auswertung, string sZusammenfassung)
        {
            // Header
            datasheet.Cells[2, 3].Value = translator.Translation("Mid", selectedLanguage);
            // Only the value headers are written. B2 above the label column stays empty.
            datasheet.Cells[2, 4].Value = translator.Translation("Max", selectedLanguage);

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // Spezialfall: Uhrzeit als Zeitintervall darstellen
                if (sZusammenfassung == "Uhrzeit")
                {
                    // Time-of-day labels become intervals built from auflösung, as in the count
                    // summaries.
                    DateTime time = (DateTime)dtSequence.Rows[i][sZusammenfassung];
                    datasheet.Cells[i + 3, 2].Value = time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();
                }
                else
                {
                    datasheet.Cells[i + 3, 2].Value = dtSequence.Rows[i][sZusammenfassung];
                }

                // Each value column is written only when the source field is not empty.
                if (dtSequence.Rows[i]["Mid"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["Mid"];
                }
                if (dtSequence.Rows[i]["Max"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 4].Value = dtSequence.Rows[i]["Max"];
                }
            }

            return datasheet;

        }
        
        /// <summary>
        /// Tabellenblatt "per" mit Werten füllen 
        /// </summary>
        private ExcelWorksheet fülleTabellenblattPer(ExcelWorksheet datasheet, DataTable dtSequence)
        {
            // The free percentile becomes part of the column F header. For example, 95 gives
            // "V95".
            string sPercentil = freiesPercentil.ToString();

            // Function set the value inside the sheet
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[2, 3].Value = "V85";
            datasheet.Cells[2, 4].Value = "V50";
            datasheet.Cells[2, 5].Value = "V30";
            // V85, V50 and V30 are fixed headers. Only column F depends on freiesPercentil.
            datasheet.Cells[2, 6].Value = "V" + sPercentil;

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime time = (DateTime)dtSequence.Rows[i]["Datum"];
                // This uses the same row-label format as the other sequence tables, starting at
                // row 3.
                datasheet.Cells[i + 3, 2].Value = time.ToString("ddd") + " " + time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();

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

                // Column F takes each row's "V10" field.
                if (dtSequence.Rows[i]["V10"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 6].Value = dtSequence.Rows[i]["V10"];
                }
            }

            return datasheet;

        }


        /// <summary>
        /// Diagrammblatt "per", "perW" "perT" mit 4 Series erstellen: V85, V50, V30 und Variable   
        /// </summary>     
        private ExcelWorksheet fülleDiagrammblattPer(ExcelWorksheet chartsheet, DataTable dtSequence, string dtSequenceText, string km_mph, List<double> listInfobox)
        {
            // Four series share one category range in column B.
            var lineChart = chartsheet.Drawings.AddChart("LineChart", eChartType.Line) as ExcelLineChart;
            lineChart.SetSize(832, 440);
            lineChart.SetPosition(20, 64);

            // Serie hinzufügen: Header, Werte und Datenpunkte
            ExcelLineChartSerie serie1 = lineChart.Series.Add("'" + dtSequenceText + "'!C3:C" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2)) as ExcelLineChartSerie;
            // The series read columns C to F in header order, so the table column layout and these
            // ranges must change together.
            ExcelLineChartSerie serie2 = lineChart.Series.Add("'" + dtSequenceText + "'!D3:D" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2)) as ExcelLineChartSerie;
            ExcelLineChartSerie serie3 = lineChart.Series.Add("'" + dtSequenceText + "'!E3:E" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2)) as ExcelLineChartSerie;
            ExcelLineChartSerie serie4 = lineChart.Series.Add("'" + dtSequenceText + "'!F3:F" + (dtSequence.Rows.Count + 2), "'" + dtSequenceText + "'!B3:B" + (dtSequence.Rows.Count + 2)) as ExcelLineChartSerie;

            // Formatierung Y-Achse: Titel setzen und Achsenbeschriftung vergrößern
            lineChart.YAxis.Title.Font.Size = 12;
            // The title and axis are set without any sheet-name test, so each call gets the
            // percentile labels.
            lineChart.Title.Text = translator.Translation("Verlauf", selectedLanguage) + " " + translator.Translation("Percentile der Geschwindigkeit", selectedLanguage);
            lineChart.YAxis.Title.Text = translator.Translation("Geschwindigkeit", selectedLanguage) + " (" + km_mph + ")";

            // Linien/Serien auf dem Chart beschriften
            serie1.Header = "V85 = " + listInfobox.ElementAt(9).ToString() + " " + km_mph;
            // Headers show overall values from listInfobox at indices 9 to 12, for example "V50 =
            // 48.5 km/h" if km_mph is "km/h". A list with fewer than 13 entries makes ElementAt
            // throw.
            serie2.Header = "V50 = " + listInfobox.ElementAt(10).ToString() + " " + km_mph;
            serie3.Header = "V30 = " + listInfobox.ElementAt(11).ToString() + " " + km_mph;
            serie4.Header = "V" + freiesPercentil.ToString() + " = " + listInfobox.ElementAt(12).ToString() + " " + km_mph;

            // The border fill is removed on the percentile chart as well.
            lineChart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }

        /// <summary>
        /// Fills a percentile summary: labels in column B and V85, V50, V30 and the free percentile
        /// in columns C to F from row 3.
        /// </summary>
        private ExcelWorksheet fülleTabellenblattPerZusammenfassung(ExcelWorksheet datasheet, DataTable dtSequence, string sZusammenfassung)
        {
            string sPercentil = freiesPercentil.ToString();

            // Header
            datasheet.Cells[2, 3].Value = "V85";
            datasheet.Cells[2, 4].Value = "V50";
            datasheet.Cells[2, 5].Value = "V30";
            // This header concatenates the decimal directly and gives the same text as the "V" +
            // sPercentil form in the sequence table.
            datasheet.Cells[2, 6].Value = "V" + freiesPercentil;

            // Schleife für Werte in Tabelle erstellen
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                // Only "Uhrzeit" is formatted as an interval. Any other label column is copied as
                // it stands.
                if (sZusammenfassung == "Uhrzeit")
                {
                    DateTime time = (DateTime)dtSequence.Rows[i][sZusammenfassung];
                    datasheet.Cells[i + 3, 2].Value = time.ToShortTimeString() + "-" + time.AddMinutes(auflösung).ToShortTimeString();
                }
                else
                {
                    datasheet.Cells[i + 3, 2].Value = dtSequence.Rows[i][sZusammenfassung];
                }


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
                // As in the sequence table, column F takes each row's "V10" field.
                if (dtSequence.Rows[i]["V10"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 6].Value = dtSequence.Rows[i]["V10"];
                }
            }

            return datasheet;

        }

    }

}
