/*
 * Writes an overview table with one row per time interval, holding counts, mean and maximum speed
 * and the V85, V50 and V30 values from dtSequence. erstellePackage stores the language and
 * interval length in fields, formats a single worksheet, then fills it. fülleTabellenblatt relies
 * on those fields being set first. The headers sit in row 2, columns B to I, matching the print
 * area set by the formatting.
 */
using System;
using System.Data;
using OfficeOpenXml;

namespace zalneTo.mivirel
{
    public class ExcelmappeÜbersichtstabelle
    {
        private string selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        private ExcelPackage package;
        private int auflösung = 0;
                
        public ExcelPackage erstellePackage(DataTable dtSequence, string sAuswertung, string sprache, int intervallAuswertung)
        {
            selectedLanguage = sprache;
            // Interval length in minutes, used to print the end time of each row.
            auflösung = intervallAuswertung;
            package = new ExcelPackage();


            ExcelWorksheet datasheet;
            FormatierungTabelle fTabelle = new FormatierungTabelle();

            // Row count of dtSequence; the print area then reaches row letzteZeile + 2, the last
            // data row.
            int letzteZeile = dtSequence.Rows.Count;

            DateTime datumAuswahlStart = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime datumAuswahlEnde = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];
            TimeSpan anzahlTage = datumAuswahlEnde - datumAuswahlStart;

            // Only "taUe" and "taUeTäglich" add a sheet, and the daily one appends the start date
            // to the sheet name; any other value returns an empty package.
            switch (sAuswertung)
            {
                case "taUe":

                    datasheet = package.Workbook.Worksheets.Add("taUe");
                    datasheet = fTabelle.generalSettingsÜbersichtstabelle(datasheet, letzteZeile);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence);

                    break;

                case "taUeTäglich":

                    datasheet = package.Workbook.Worksheets.Add("taUe_" + datumAuswahlStart.ToShortDateString());
                    datasheet = fTabelle.generalSettingsÜbersichtstabelle(datasheet, letzteZeile);
                    datasheet = fülleTabellenblatt(datasheet, dtSequence);

                    break;
            }




            return package;
        }
                
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtSequence)
        {
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[2, 3].Value = translator.Translation("Anzahl der Geschwindigkeitswerte", selectedLanguage);
            datasheet.Cells[2, 4].Value = translator.Translation("Anzahl der Fahrzeuge", selectedLanguage);
            datasheet.Cells[2, 5].Value = translator.Translation("Mittlere Geschwindigkeit", selectedLanguage);
            datasheet.Cells[2, 6].Value = translator.Translation("Maximale Geschwindigkeit", selectedLanguage);
            datasheet.Cells[2, 7].Value = "V85";
            datasheet.Cells[2, 8].Value = "V50";
            datasheet.Cells[2, 9].Value = "V30";
            for (int i = 0; i <= dtSequence.Rows.Count - 1; i++)
            {
                DateTime datum = (DateTime)dtSequence.Rows[i]["Datum"];
                // Each interval is labelled with its start and with start plus auflösung minutes;
                // with 15 and a start of 08:00 the label reads 08:00-08:15 after the date, in the
                // current culture's formats.
                datasheet.Cells[i + 3, 2].Value = datum.ToShortDateString() + " " + datum.ToShortTimeString() + "-" + datum.AddMinutes(auflösung).ToShortTimeString();
                // A DBNull cell turns into an empty string, so missing values leave the sheet cell
                // blank. The same check guards each of the following columns.
                if (dtSequence.Rows[i]["Anzahl der Geschwindigkeitswerte"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 3].Value = dtSequence.Rows[i]["Anzahl der Geschwindigkeitswerte"];
                }
                if (dtSequence.Rows[i]["Anzahl der Fahrzeuge"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 4].Value = dtSequence.Rows[i]["Anzahl der Fahrzeuge"];
                }
                if (dtSequence.Rows[i]["Mid"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 5].Value = dtSequence.Rows[i]["Mid"];
                }
                if (dtSequence.Rows[i]["Max"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 6].Value = dtSequence.Rows[i]["Max"];
                }
                if (dtSequence.Rows[i]["V85"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 7].Value = dtSequence.Rows[i]["V85"];
                }
                if (dtSequence.Rows[i]["V50"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 8].Value = dtSequence.Rows[i]["V50"];
                }
                if (dtSequence.Rows[i]["V30"].ToString() != "")
                {
                    datasheet.Cells[i + 3, 9].Value = dtSequence.Rows[i]["V30"];
                }
            }

            return datasheet;
        }
    }
}
