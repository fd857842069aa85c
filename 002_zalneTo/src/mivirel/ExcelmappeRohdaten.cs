/*
 * Exports the raw measurement sequence to a workbook with a single sheet, raw(T), one row per
 * measurement with date, speed and driving direction. The shared table formatting is then applied
 * using the sequence's row count.
 */
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Data;
using zalneTo.mivirel;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Ermöglicht die Erstellung von Excel-Mappen mit der Extraktion der Rohdaten im Tabellenformat
    /// </summary>
    public class ExcelmappeRohdaten
    {
        private string selectedLanguage = "English";
        Übersetzter translator = new Übersetzter();

        private ExcelPackage package;
        public ExcelPackage erstellePackage(DataTable dtSequence, DataTable dtInOut, string sprache)
        {
            selectedLanguage = sprache;
            package = new ExcelPackage();
            FormatierungTabelle formatTable = new FormatierungTabelle();
            ExcelWorksheet datasheet;
            int rowscount = dtSequence.Rows.Count;

            datasheet = package.Workbook.Worksheets.Add("raw(T)");
            datasheet = fülleTabellenblatt(datasheet, dtSequence, dtInOut);
            datasheet = formatTable.generalSettings(datasheet, rowscount);

            return package;
        }

        /// <summary>
        /// Headers go in row 2, columns B to D, and data starts at row 3, the same layout as the
        /// frequency table sheet.
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtSequence, DataTable dtInOut)
        {
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[2, 3].Value = translator.Translation("Geschwindigkeit", selectedLanguage);
            datasheet.Cells[2, 4].Value = translator.Translation("Fahrtrichtung", selectedLanguage);
            // The direction labels are translated once, before the loop, rather than for every
            // row.
            String ank = translator.Translation("Ankommend", selectedLanguage);
            String abf = translator.Translation("Abfahrend", selectedLanguage);

            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime rowDate = (DateTime)dtSequence.Rows[i]["Datum"];
                // The date is written as text in the current culture's format, not as an Excel
                // date value.
                datasheet.Cells[i + 3, 2].Value = rowDate.ToString();
                if (dtSequence.Rows[i]["Geschwindigkeit"].ToString() != "") datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["Geschwindigkeit"];
                if (dtSequence.Rows[i]["Richtung"].ToString() != "")
                {
                    // Richtung 0 marks arriving traffic and 1 departing traffic. Any other number
                    // leaves the direction cell empty, and a non-numeric value makes
                    // Convert.ToInt32 throw.
                    if (Convert.ToInt32(dtSequence.Rows[i]["Richtung"]) == 0)
                    {
                        datasheet.Cells[i + 3, 4].Value = ank;
                    }
                    else if (Convert.ToInt32(dtSequence.Rows[i]["Richtung"]) == 1)
                    {
                        datasheet.Cells[i + 3, 4].Value = abf;
                    }
                    if (dtSequence.Rows[i]["Geschwindigkeit"].ToString() != "") datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["Geschwindigkeit"];
                }
            }
            return datasheet;
        }
    }
}
