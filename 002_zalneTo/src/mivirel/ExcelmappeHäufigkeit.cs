/*
 * Builds an EPPlus workbook with a speed frequency table on one worksheet and a chart of it on
 * another. erstellePackage uses the evaluation key to choose a column chart or a 3D pie chart, and
 * to decide whether the sheet names carry the first date. It then fills both sheets, applies the
 * shared formatting and adds the info box. The chart series address the table sheet's cells, so
 * they depend on the row layout that fülleTabellenblatt writes.
 */
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using zalneTo.mivirel;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Ermöglicht die Erstellung von Excel-Mappen mit Häufigkeitstabellen von Geschwindigkeitswerten
    /// </summary>
    public class ExcelmappeHäufigkeit
    {
        /// <summary>
        /// Assigned from sprache at the start of erstellePackage and read by every fill method for
        /// its translated labels, so those methods must run after this assignment.
        /// </summary>
        private string selectedLanguage = "English";
        Übersetzter translator = new Übersetzter();
        private ExcelPackage package;
        /// <summary>
        /// Hilfsfunktion zur Erstellung einer vollständige Excel-Mappe
        /// </summary>
        public ExcelPackage erstellePackage(DataTable dtFrequency, DataTable dtSequence, List<double> listInfobox, DataTable dtWeekday, DataTable dtTime, string sAuswertung, DataTable dtMessort, string sprache, string km_mph, int intervallAuswertung)
        {
            selectedLanguage = sprache;
            package = new ExcelPackage();
            ExcelWorksheet datasheet, chartsheet;
            FormatierungDiagramm formatChart = new FormatierungDiagramm();
            FormatierungTabelle formatTable = new FormatierungTabelle();
            Infobox infotable = new Infobox();
            // The first and last rows of dtSequence give the period shown in the info box.
            // dtSequence needs at least one row with a DateTime in Datum, or these casts and
            // lookups throw.
            DateTime firstDate = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime lastDate = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];
            int rowscount = dtFrequency.Rows.Count;

            // An sAuswertung other than these four keys adds no worksheet, and the package comes
            // back empty.
            switch (sAuswertung)
            {
                case "geBa":
                    chartsheet = package.Workbook.Worksheets.Add("geBa(D)");
                    datasheet = package.Workbook.Worksheets.Add("geBa(T)");
                    // The chart sheet is added first so it is the first tab. Its series refer to
                    // the data sheet by name, so that sheet must exist before the chart is built,
                    // even though its cells are filled afterwards.
                    chartsheet = fülleDiagrammblattBalken(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);
                    chartsheet = formatChart.generalSettings(chartsheet);
                    datasheet = formatTable.generalSettings(datasheet, rowscount);
                    chartsheet = infotable.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, firstDate, lastDate, km_mph, intervallAuswertung);
                    break;
                case "geBaTäglich":
                    // Daily variants append the first date in the current culture's short date
                    // format, so the sheet names depend on that culture.
                    chartsheet = package.Workbook.Worksheets.Add("geBa(D)_" + firstDate.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geBa(T)_" + firstDate.ToShortDateString());
                    chartsheet = fülleDiagrammblattBalken(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);
                    chartsheet = formatChart.generalSettings(chartsheet);
                    datasheet = formatTable.generalSettings(datasheet, rowscount);
                    chartsheet = infotable.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, firstDate, lastDate, km_mph, intervallAuswertung);
                    break;
                case "geKr":
                    chartsheet = package.Workbook.Worksheets.Add("geKr(D)");
                    datasheet = package.Workbook.Worksheets.Add("geKr(T)");
                    chartsheet = fülleDiagrammblattKreis(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);
                    chartsheet = formatChart.generalSettings(chartsheet);
                    datasheet = formatTable.generalSettings(datasheet, rowscount);
                    chartsheet = infotable.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, firstDate, lastDate, km_mph, intervallAuswertung);
                    break;
                case "geKrTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("geKr(D)_" + firstDate.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geKr(T)_" + firstDate.ToShortDateString());
                    chartsheet = fülleDiagrammblattKreis(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);
                    chartsheet = formatChart.generalSettings(chartsheet);
                    datasheet = formatTable.generalSettings(datasheet, rowscount);
                    chartsheet = infotable.addInfobox(chartsheet, listInfobox, dtMessort, selectedLanguage, firstDate, lastDate, km_mph, intervallAuswertung);
                    break;
            }

            return package;
        }

        /// <summary>
        /// Writes the count header to C2. Each dtFrequency row then goes to one sheet row, starting
        /// at row 3, with the range label and unit in column B and the count in column C.
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtFrequency, string km_mph)
        {
            datasheet.Cells[2, 3].Value = translator.Translation("Anzahl", selectedLanguage);

            for (int i = 0; i <= dtFrequency.Rows.Count - 1; i++)
            {
                // The last dtFrequency row is treated as the total and labelled Total instead of a
                // range. For example, with 5 rows the ranges fill sheet rows 3 to 6 and the total
                // goes in row 7.
                if (i < dtFrequency.Rows.Count - 1)
                {
                    datasheet.Cells[i + 3, 2].Value = dtFrequency.Rows[i]["Bereich"]?.ToString() + " " + km_mph;
                    // A count that prints as empty, such as DBNull, leaves the cell blank.
                    if (dtFrequency.Rows[i]["Geschwindigkeiten"].ToString() != "") datasheet.Cells[i + 3, 3].Value = dtFrequency.Rows[i]["Geschwindigkeiten"];
                }
                else
                {
                    datasheet.Cells[i + 3, 2].Value = translator.Translation("Total", selectedLanguage);
                    if (dtFrequency.Rows[i]["Geschwindigkeiten"].ToString() != "") datasheet.Cells[i + 3, 3].Value = dtFrequency.Rows[i]["Geschwindigkeiten"];
                }
            }
            return datasheet;
        }
        private ExcelWorksheet fülleDiagrammblattBalken(ExcelWorksheet chartsheet, DataTable dtFrequency, string dtFrequencyText)
        {
            var chart = chartsheet.Drawings.AddChart("ColumnChart", eChartType.ColumnClustered);
            chart.SetSize(832, 440);
            chart.SetPosition(20, 64);
            // With n rows the table spans rows 3 to n+2, so ending the range at n+1 excludes the
            // total. For n = 5 the series is C3:C6 with labels B3:B6. The sheet name is quoted
            // because it contains parentheses.
            chart.Series.Add("'" + dtFrequencyText + "'!C3:C" + (dtFrequency.Rows.Count + 1).ToString(), "'" + dtFrequencyText + "'!B3:B" + (dtFrequency.Rows.Count + 1).ToString());
            chart.YAxis.Title.Font.Size = 12;
            chart.Title.Text = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage);
            chart.YAxis.Title.Text = translator.Translation("Geschwindigkeitswerte", selectedLanguage);
            chart.Legend.Remove();
            chart.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }
        private ExcelWorksheet fülleDiagrammblattKreis(ExcelWorksheet chartsheet, DataTable dtFrequency, string dtFrequencyText)
        {
            // The cast exposes the pie-only data label settings, so each slice shows its
            // percentage, its count and a leader line.
            var chart = chartsheet.Drawings.AddChart("PieChart", eChartType.Pie3D) as ExcelPieChart;
            chart.Series.Add("'" + dtFrequencyText + "'!C3:C" + (dtFrequency.Rows.Count + 1).ToString(), "'" + dtFrequencyText + "'!B3:B" + (dtFrequency.Rows.Count + 1).ToString());
            chart.Title.Text = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage);
            chart.DataLabel.ShowPercent = true;
            chart.DataLabel.ShowValue = true;
            chart.DataLabel.ShowLeaderLines = true;
            chart.Border.Fill.Style = eFillStyle.NoFill;
            // Uses the same size and pixel offset as the column chart, so both chart types occupy
            // the same area.
            chart.SetSize(832, 440);
            chart.SetPosition(20, 64);
            return chartsheet;
        }
    }
}
