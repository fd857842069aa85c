/*
 * Builds an Excel workbook that shows a speed distribution as a line chart. One worksheet holds
 * the chart, and a second holds the speed and count table the chart reads from. erstellePackage
 * creates both sheets and fills the table from dtVelocity. It then adds a chart whose series
 * points at the table sheet by name, and applies the shared sheet formatting and the info box. The
 * chosen language is kept in a field that the fill methods read, so they only give the right text
 * when called through erstellePackage.
 */
using System;
using System.Collections.Generic;
using OfficeOpenXml.Drawing.Chart;
using System.Data;
using OfficeOpenXml;



namespace zalneTo.mivirel
{
    public class ExcelmappeVerteilung_Linie
    {
        private string selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        private ExcelPackage package;
        public ExcelPackage erstellePackage(DataTable dtVelocity, DataTable dtSequence, List<double> listInfobox, string sAuswertung, DataTable dtMessort, string sprache, string km_mph, int intervallAuswertung)
        {
            // Stored in the field because fülleTabellenblatt and fülleDiagrammblatt translate
            // their headers with it; each call also replaces the package held by this object.
            selectedLanguage = sprache;
            package = new ExcelPackage();

            ExcelWorksheet chartSheet, datasheet;
            FormatierungDiagramm fDiagramm = new FormatierungDiagramm();
            FormatierungTabelle fTabelle = new FormatierungTabelle();

            Infobox infobox = new Infobox();

            // Only the first and last Datum of dtSequence are used, as the period shown in the
            // info box, so dtSequence needs at least one row or the row index throws.
            DateTime datumAuswahlStart = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime datumAuswahlEnde = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];

            // Passed as the table length so the print area ends at row letzteZeile + 2, which is
            // the last data row.
            int letzteZeile = dtVelocity.Rows.Count;

            // Only these two evaluation names add sheets; any other value returns an empty
            // package.
            switch(sAuswertung)
            {
                case "geLi":
                    
                    chartSheet = package.Workbook.Worksheets.Add("geLi(D)");
                    datasheet = package.Workbook.Worksheets.Add("geLi(T)");

                    // Both sheets are added before filling because the chart series is written as
                    // a text reference to the table sheet's name.
                    chartSheet = fülleDiagrammblatt(chartSheet, dtVelocity, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtVelocity);

                    chartSheet = fDiagramm.generalSettings(chartSheet);
                    datasheet = fTabelle.generalSettings(datasheet, letzteZeile);
                    chartSheet = infobox.addInfobox(chartSheet, listInfobox, dtMessort, selectedLanguage, datumAuswahlStart, datumAuswahlEnde, km_mph, intervallAuswertung);

                    break;

                case "geLiTäglich":

                    // The daily variant differs only in the sheet names, which carry the start
                    // date in the current culture's short date format.
                    chartSheet = package.Workbook.Worksheets.Add("geLi(D)_" + datumAuswahlStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geLi(T)_" + datumAuswahlStart.ToShortDateString());

                    chartSheet = fülleDiagrammblatt(chartSheet, dtVelocity, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtVelocity);

                    chartSheet = fDiagramm.generalSettings(chartSheet);
                    datasheet = fTabelle.generalSettings(datasheet, letzteZeile);
                    chartSheet = infobox.addInfobox(chartSheet, listInfobox, dtMessort, selectedLanguage, datumAuswahlStart, datumAuswahlEnde, km_mph, intervallAuswertung);

                    break;
            }
                       

            return package;
        }
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtVelocity)
        {
            datasheet.Cells[2, 2].Value = translator.Translation("Geschwindigkeit", selectedLanguage);
            datasheet.Cells[2, 3].Value = translator.Translation("Anzahl", selectedLanguage);
            // Row i of dtVelocity goes to sheet row i + 3, with speed in column B and count in
            // column C; row 2 holds the headers.
            for (int i = 0; i <= dtVelocity.Rows.Count - 1; i++)
            {
                datasheet.Cells[i + 3, 2].Value = dtVelocity.Rows[i]["Geschwindigkeit"];
                datasheet.Cells[i + 3, 3].Value = dtVelocity.Rows[i]["Anzahl"];
            }

            return datasheet;
        }
        private ExcelWorksheet fülleDiagrammblatt(ExcelWorksheet chartsheet, DataTable dtVelocity, string dtVelocityText)
        {
            ExcelLineChart chartVelocity = chartsheet.Drawings.AddChart("LineChart", OfficeOpenXml.Drawing.Chart.eChartType.Line) as ExcelLineChart;
            chartVelocity.SetSize(832, 440);
            chartVelocity.SetPosition(20, 64);
            // The data starts at row 3, so n rows end at row n + 2, and so does the range. With 10
            // rows the series covers C3:C12. Sheet names are quoted so that names with
            // parentheses or dates stay valid in the reference.
            chartVelocity.Series.Add("'" + dtVelocityText + "'!C3:C" + (dtVelocity.Rows.Count + 2).ToString(), "'" + dtVelocityText + "'!B3:B" + (dtVelocity.Rows.Count + 2).ToString());
            chartVelocity.Title.Text = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage);
            chartVelocity.YAxis.Title.Text = translator.Translation("Geschwindigkeitswerte", selectedLanguage);
            chartVelocity.Legend.Remove();
            chartVelocity.Border.Fill.Style = eFillStyle.NoFill;

            return chartsheet;
        }
    }
}
