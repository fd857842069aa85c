/*
 * Builds an Excel workbook holding a speed-distribution line chart and its source table.
 * erstellePackage stores the language and the vehicle classes in fields, creates a fresh package,
 * adds a chart sheet and then a data sheet, and fills both through the two private helpers. The
 * chart's series are range references into the data sheet, so the data sheet is created first and
 * its name is passed in. The shared formatting helpers and the info box are then applied to the
 * finished sheets.
 */
using OfficeOpenXml.Drawing.Chart;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Collections.Generic;
using OfficeOpenXml;

namespace zalneTo.callerenII
{
    public class ExcelmappeVerteilung_Linie
    {
        /// <summary>
        /// Defaults to English but is overwritten at the start of every erstellePackage call; both
        /// fill methods read it for every translated label.
        /// </summary>
        string selectedLanguage = "English";
        /// <summary>
        /// Replaced by a new, empty package on each erstellePackage call, so one instance can build
        /// several workbooks one after another.
        /// </summary>
        private ExcelPackage package;
        private Übersetzter translator = new Übersetzter();
        private StringCollection fahrzeugklasse;

        public ExcelPackage erstellePackage
            (DataTable dtVelocity, DataTable dtSequence, DataTable dtInfobox, 
        List<double> listInfobox, string sAuswertung, DataTable dtMessort, 
        string sprache, System.Collections.Specialized.StringCollection fahrzeugklassenName,string km_mph, int intervallAuswertung)
        {
            // These fields must be set before the fill methods run, because those methods read the
            // language from the field rather than from a parameter.
            selectedLanguage = sprache;
            fahrzeugklasse = fahrzeugklassenName;
            package = new ExcelPackage();
            
            ExcelWorksheet datasheet;
            ExcelWorksheet chartsheet;
            FormatierungDiagramm diagrammFormatierung = new FormatierungDiagramm();
            FormatierungTabelle tabellenFormatierung = new FormatierungTabelle();
            Infobox addInfobox = new Infobox();
            // The date range comes from the first and last rows of dtSequence, so that table must
            // have at least one row. It is also assumed to be in date order.
            DateTime datumAuswahlStart = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime datumAuswahlEnde = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];
            // The number of speed classes, one per row of dtVelocity. The table formatter uses it
            // to size the data block.
            int anzahlEingaenge = dtVelocity.Rows.Count;

            // Any other evaluation key leaves both sheets unset and returns an empty package.
            switch (sAuswertung)
            {
                case "geLi":
                    // The chart sheet is added before the data sheet, so it becomes the first tab
                    // of the workbook.
                    chartsheet = package.Workbook.Worksheets.Add("geLi(D)");
                    datasheet = package.Workbook.Worksheets.Add("geLi(T)");
                    chartsheet = this.fülleDiagrammblatt(chartsheet, dtVelocity, datasheet.Name);
                    datasheet = this.fülleTabellenblatt(datasheet, dtVelocity);
                    chartsheet = diagrammFormatierung.generalSettings(chartsheet);
                    datasheet = tabellenFormatierung.generalSettings(datasheet, anzahlEingaenge);
                    chartsheet = addInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage
                        , datumAuswahlStart, datumAuswahlEnde, fahrzeugklasse,km_mph, intervallAuswertung);
                    break;
                case "geLiTäglich":
                    // The daily variant appends the start date in the current culture's short date
                    // format. This keeps the sheet names of different days distinct.
                    chartsheet = package.Workbook.Worksheets.Add("geLi(D)_" + datumAuswahlStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geLi(T)_" + datumAuswahlStart.ToShortDateString());
                    chartsheet = this.fülleDiagrammblatt(chartsheet, dtVelocity, datasheet.Name);
                    datasheet = this.fülleTabellenblatt(datasheet, dtVelocity);
                    chartsheet = diagrammFormatierung.generalSettings(chartsheet);
                    datasheet = tabellenFormatierung.generalSettings(datasheet, anzahlEingaenge);
                    chartsheet = addInfobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, datumAuswahlStart, datumAuswahlEnde, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
            }

            return package;
        }

        /// <summary>
        /// Writes headers in row 2 and one row per speed class from row 3 on. Column B holds the
        /// speed, C the value from column Prozent and D the value from column Anzahl. Ten input
        /// rows fill rows 3 to 12, which are exactly the ranges the chart references.
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtVelocity)
        {
            datasheet.Cells[2, 2].Value = translator.Translation("Geschwindigkeit",selectedLanguage);
            datasheet.Cells[2, 3].Value = translator.Translation("Kumuliert", selectedLanguage);
            datasheet.Cells[2, 4].Value = translator.Translation("Einzeln", selectedLanguage);
            for (int i = 0; i <= dtVelocity.Rows.Count - 1; i++)
            {
                datasheet.Cells[i + 3, 2].Value = dtVelocity.Rows[i]["Geschwindigkeit"];
                // The two-decimal format is applied to columns C and D before each value is
                // written.
                datasheet.Cells[i + 3, 3].Style.Numberformat.Format = "0.00";
                datasheet.Cells[i + 3, 3].Value = dtVelocity.Rows[i]["Prozent"];
                datasheet.Cells[i + 3, 4].Style.Numberformat.Format = "0.00";
                datasheet.Cells[i + 3, 4].Value = dtVelocity.Rows[i]["Anzahl"];
            }

            return datasheet;
        }

        private ExcelWorksheet fülleDiagrammblatt(ExcelWorksheet chartsheet, DataTable dtVelocity, string dtVelocityName)
        {
            ExcelLineChart lineChart = (ExcelLineChart)chartsheet.Drawings.AddChart("LineChart", OfficeOpenXml.Drawing.Chart.eChartType.Line);

            // Size and position are given in pixels, so the chart's place does not depend on
            // column widths.
            lineChart.SetSize(832, 440);
            lineChart.SetPosition(20, 64);
            // The sheet name is wrapped in single quotes because names such as "geLi(T)" contain
            // parentheses, which a range reference accepts only when quoted. Values come from
            // column C, categories from the speeds in column B, rows 3 to n + 2.
            OfficeOpenXml.Drawing.Chart.ExcelChartSerie serieCumu = lineChart.Series.Add("'" + dtVelocityName + "'!C3:C" + (dtVelocity.Rows.Count + 2).ToString(), "'" + dtVelocityName + "'!B3:B" + (dtVelocity.Rows.Count + 2).ToString());
            // With ten speed classes, this series reads 'name'!D3:D12 against categories
            // 'name'!B3:B12.
            OfficeOpenXml.Drawing.Chart.ExcelChartSerie serieSingle = lineChart.Series.Add("'" + dtVelocityName + "'!D3:D" + (dtVelocity.Rows.Count + 2).ToString(), "'" + dtVelocityName + "'!B3:B" + (dtVelocity.Rows.Count + 2).ToString());
           
            lineChart.Title.Text = translator.Translation("Verteilung Geschwindigkeit",selectedLanguage);
            lineChart.YAxis.Title.Text = translator.Translation("%",selectedLanguage);
            serieCumu.Header = translator.Translation("Kumuliert", selectedLanguage);
            serieSingle.Header = translator.Translation("Einzeln", selectedLanguage);
            // Removes the chart's outer border line.
            lineChart.Border.Fill.Style = eFillStyle.NoFill;     
            
            return chartsheet;
        }

    }
}
