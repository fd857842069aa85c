/*
 * Writes a fixed-layout summary box into an EPPlus worksheet. Medium borders frame a block of rows
 * offset from ersteZeile and columns offset from ersteSpalte. Translated labels fill one column,
 * and values from a positional list of doubles and from the first row of a location DataTable fill
 * the cells beside them. Every label goes through the shared Übersetzter instance with the chosen
 * language, while the unit string km_mph is written as given. The worksheet is changed in place
 * and the same object is returned.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;

namespace zalneTo.mivirel
{
    public class Infobox
    {
        //Infobox
        public ExcelWorksheet addInfobox(ExcelWorksheet sheet, List<double> listInfobox, DataTable dtMessort, string selectedLanguage, DateTime startdatum, DateTime stopdatum, string km_mph, int intervallAuswertung)
        {
            // The printed end time is one interval later than stopdatum: a stop of 10:00 with
            // intervallAuswertung 15 is shown as 10:15. DateTime is a value type, so the caller's
            // variable keeps its value.
            stopdatum = stopdatum.AddMinutes(intervallAuswertung);

            //Infobox
            //Styeling der Infobox
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 25, ersteSpalte + 12].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 25, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7, ersteZeile + 26, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7, ersteZeile + 30, ersteSpalte + 7].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 30, ersteSpalte + 2, ersteZeile + 30, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 25, ersteSpalte + 12, ersteZeile + 35, ersteSpalte + 12].Style.Border.Right.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 35, ersteSpalte + 2].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[ersteZeile + 35, ersteSpalte + 2, ersteZeile + 35, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;

            // Bolds the entire sheet column that holds the labels, not just the rows of the box.
            sheet.Column(ersteSpalte + 2).Style.Font.Bold = true;
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7, ersteZeile + 26, ersteSpalte + 12].Style.Font.Bold = true;

            // Labels run down rows 25 to 35, and the last five get a trailing colon.
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2].Value = translator.Translation("Auswertezeit", selectedLanguage);
            sheet.Cells[ersteZeile + 26, ersteSpalte + 2].Value = translator.Translation("Tempolimit", selectedLanguage);
            sheet.Cells[ersteZeile + 27, ersteSpalte + 2].Value = translator.Translation("Geschwindigkeitsübertretung", selectedLanguage);
            sheet.Cells[ersteZeile + 28, ersteSpalte + 2].Value = translator.Translation("DTV", selectedLanguage);
            sheet.Cells[ersteZeile + 29, ersteSpalte + 2].Value = translator.Translation("DJV", selectedLanguage);
            sheet.Cells[ersteZeile + 30, ersteSpalte + 2].Value = translator.Translation("Fahrtrichtung", selectedLanguage);
            sheet.Cells[ersteZeile + 31, ersteSpalte + 2].Value = translator.Translation("Bearbeiter", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 32, ersteSpalte + 2].Value = translator.Translation("Kommentar", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 33, ersteSpalte + 2].Value = translator.Translation("Messort", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 34, ersteSpalte + 2].Value = translator.Translation("Ankommende Fahrzeuge", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 35, ersteSpalte + 2].Value = translator.Translation("Abfahrende Fahrzeuge", selectedLanguage) + ":";

            // Header row of the sub-box; the V85 title is not passed through the translator.
            sheet.Cells[ersteZeile + 26, ersteSpalte + 6].Value = km_mph;
            sheet.Cells[ersteZeile + 27, ersteSpalte + 6].Value = translator.Translation("%", selectedLanguage);
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7].Value = translator.Translation("Werte", selectedLanguage);
            sheet.Cells[ersteZeile + 26, ersteSpalte + 8].Value = translator.Translation("Fahrzeuge", selectedLanguage);
            sheet.Cells[ersteZeile + 26, ersteSpalte + 9].Value = translator.Translation("Vd", selectedLanguage) + "[" + km_mph + "]";
            sheet.Cells[ersteZeile + 26, ersteSpalte + 10].Value = translator.Translation("Vmax", selectedLanguage) + "[" + km_mph + "]";
            sheet.Cells[ersteZeile + 26, ersteSpalte + 11].Value = "V85" + " [" + km_mph + "]";

            // listInfobox is read by position: indices 0 to 3 fill rows 26 to 29 here, index 4
            // picks the direction text, and indices 5 to 9 fill the sub-box. A list with fewer
            // than ten entries therefore throws ArgumentOutOfRangeException.
            sheet.Cells[ersteZeile + 26, ersteSpalte + 5].Value = listInfobox[0];
            sheet.Cells[ersteZeile + 26, ersteSpalte + 5].Style.Numberformat.Format = "0";

            sheet.Cells[ersteZeile + 27, ersteSpalte + 5].Value = listInfobox[1];
            // The format "0.00" shows two decimals here, while the other counts use "0" and show
            // whole numbers.
            sheet.Cells[ersteZeile + 27, ersteSpalte + 5].Style.Numberformat.Format = "0.00";

            sheet.Cells[ersteZeile + 28, ersteSpalte + 5].Value = listInfobox[2];
            sheet.Cells[ersteZeile + 28, ersteSpalte + 5].Style.Numberformat.Format = "0";

            sheet.Cells[ersteZeile + 29, ersteSpalte + 5].Value = listInfobox[3];
            sheet.Cells[ersteZeile + 29, ersteSpalte + 5].Style.Numberformat.Format = "0";

            // This is an exact double comparison; any value other than 0, 1 or 2 writes nothing
            // into this cell.
            if (listInfobox[4] == 0d) { sheet.Cells[ersteZeile + 30, ersteSpalte + 5].Value = translator.Translation("Ankommend", selectedLanguage); }
            if (listInfobox[4] == 1d) { sheet.Cells[ersteZeile + 30, ersteSpalte + 5].Value = translator.Translation("Abfahrend", selectedLanguage); }
            if (listInfobox[4] == 2d) { sheet.Cells[ersteZeile + 30, ersteSpalte + 5].Value = translator.Translation("Beide Richtungen", selectedLanguage); }

            // The row 27 values sit under the row 26 headers, and only the Vd value gets a
            // whole-number format.
            sheet.Cells[ersteZeile + 27, ersteSpalte + 7].Value = listInfobox[5];
            sheet.Cells[ersteZeile + 27, ersteSpalte + 8].Value = listInfobox[6];
            sheet.Cells[ersteZeile + 27, ersteSpalte + 9].Value = listInfobox[7];
            sheet.Cells[ersteZeile + 27, ersteSpalte + 9].Style.Numberformat.Format = "0";
            sheet.Cells[ersteZeile + 27, ersteSpalte + 10].Value = listInfobox[8];
            sheet.Cells[ersteZeile + 27, ersteSpalte + 11].Value = listInfobox[9];

            // Dates use the current culture's long date and short time formats.
            sheet.Cells[ersteZeile + 25, ersteSpalte + 4].Value = startdatum.ToLongDateString() + "," + startdatum.ToShortTimeString() + "  -  " + stopdatum.ToLongDateString() + "," + stopdatum.ToShortTimeString();
            // Only the first row of dtMessort is read; an empty table or a missing column name
            // throws.
            sheet.Cells[ersteZeile + 31, ersteSpalte + 4].Value = dtMessort.Rows[0]["Bearbeiter"].ToString();
            sheet.Cells[ersteZeile + 32, ersteSpalte + 4].Value = dtMessort.Rows[0]["Kommentar"].ToString();
            sheet.Cells[ersteZeile + 33, ersteSpalte + 4].Value = dtMessort.Rows[0]["Messort"].ToString();
            sheet.Cells[ersteZeile + 34, ersteSpalte + 6].Value = dtMessort.Rows[0]["Ankommend"].ToString();
            sheet.Cells[ersteZeile + 35, ersteSpalte + 6].Value = dtMessort.Rows[0]["Abfahrend"].ToString();


            return sheet;
        }

        //Konstruktoren
        Übersetzter translator = new Übersetzter();

        //Variablen
        private static int ersteSpalte = 1;
        /// <summary>
        /// Static offsets shared by all instances. Every cell address in addInfobox is relative to
        /// them, so changing either one moves the whole box.
        /// </summary>
        private static int ersteZeile = 0;
    }
}
