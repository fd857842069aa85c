/*
 * Writes a summary box into rows 25 to 38 of an EPPlus worksheet: translated labels,
 * per-vehicle-class counts and speeds, evaluation parameters and measuring-site details. A single
 * call to addInfobox draws the borders, translates the labels through Übersetzter into the chosen
 * language, copies values from the caller's DataTables and list into fixed cells, and returns the
 * sheet. The vehicle class count held in the fields is overwritten on every call.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.Specialized;

namespace zalneTo.callerenII
{
    /// <summary>
    /// Positions are offsets from a fixed origin, so the box always sits in rows 25–38 and columns
    /// C to M.
    /// </summary>
    public class Infobox
    {
        /// <summary>
        /// With ersteSpalte = 1, the offset +2 is column C, +7 is H and +9 to +12 are J to M.
        /// </summary>
        private static int ersteSpalte = 1;
        private static int ersteZeile = 0;
        private int anzahlFahrzeugklassen;
        private StringCollection fahrzeugklasse;
        /// <summary>
        /// Every label and the vehicle class names go through this translator.
        /// </summary>
        private Übersetzter translator = new Übersetzter();

        /// <summary>
        /// Expects dtInfobox to have at least seven rows of four columns, listInfobox at least
        /// eight values, and a first row in dtMessort with the columns Bearbeiter, Kommentar,
        /// Messort, Ankommend and Abfahrend.
        /// </summary>
        public ExcelWorksheet addInfobox(ExcelWorksheet sheet, DataTable dtInfobox, List<double> listInfobox, DataTable dtMessort, string selectedLanguage, DateTime startdatum, DateTime stopdatum, StringCollection fahrzeugklassenName, string km_mph, int intervallAuswertung)
        {
             fahrzeugklasse = fahrzeugklassenName;
            // The end time is pushed forward by one interval so the printed range ends where the
            // last interval ends; a 10:00 stop with 15-minute intervals shows 10:15.
            stopdatum = stopdatum.AddMinutes(intervallAuswertung);

            anzahlFahrzeugklassen = fahrzeugklasse.Count;
            #region Border

            // Hair lines outline rows 25–38 in columns C to M, with a divider left of column H
            // from row 26 to 33 and a rule under row 33.
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 25, ersteSpalte + 12].Style.Border.Top.Style = ExcelBorderStyle.Hair;// Tabellenueberschrift
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 25, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Hair;
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7, ersteZeile + 26, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Hair;
            sheet.Cells[ersteZeile + 26, ersteSpalte + 7, ersteZeile + 33, ersteSpalte + 7].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[ersteZeile + 33, ersteSpalte + 2, ersteZeile + 33, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Hair;
            sheet.Cells[ersteZeile + 25, ersteSpalte + 12, ersteZeile + 38, ersteSpalte + 12].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2, ersteZeile + 38, ersteSpalte + 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;

            sheet.Cells[ersteZeile + 38, ersteSpalte + 2, ersteZeile + 38, ersteSpalte + 12].Style.Border.Bottom.Style = ExcelBorderStyle.Hair;//letzte zeile der tabelle
            #endregion

            #region Description
            // Whole columns C and H are bolded, so their labels and class names appear bold.
            sheet.Column(ersteSpalte + 2).Style.Font.Bold = true;
            sheet.Column(ersteSpalte + 7).Style.Font.Bold = true;

            //Ueberschriften
            sheet.Cells[ersteZeile + 26, ersteSpalte + 9, ersteZeile + 26, ersteSpalte + 12].Style.Font.Bold = true;//Ueberschriften VD, V85...
            //ueberschriften infobox
            sheet.Cells[ersteZeile + 25, ersteSpalte + 2].Value = translator.Translation("Auswertezeit", selectedLanguage);
            // The labels in column C, rows 25 to 38, pair with values in column F and units in
            // column G.
            sheet.Cells[ersteZeile + 26, ersteSpalte + 2].Value = translator.Translation("Tempolimit", selectedLanguage);
            sheet.Cells[ersteZeile + 27, ersteSpalte + 2].Value = translator.Translation("Geschwindigkeitsübertretung", selectedLanguage);
            sheet.Cells[ersteZeile + 28, ersteSpalte + 2].Value = translator.Translation("Durchschnittl. Abstand", selectedLanguage);
            sheet.Cells[ersteZeile + 29, ersteSpalte + 2].Value = translator.Translation("Kolonnenverkehr", selectedLanguage);
            sheet.Cells[ersteZeile + 30, ersteSpalte + 2].Value = translator.Translation("DTV", selectedLanguage);
            sheet.Cells[ersteZeile + 31, ersteSpalte + 2].Value = translator.Translation("DJV", selectedLanguage);
            sheet.Cells[ersteZeile + 32, ersteSpalte + 2].Value = translator.Translation("Schwerlast", selectedLanguage);
            sheet.Cells[ersteZeile + 33, ersteSpalte + 2].Value = translator.Translation("Fahrtrichtung", selectedLanguage);
            sheet.Cells[ersteZeile + 34, ersteSpalte + 2].Value = translator.Translation("Bearbeiter", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 35, ersteSpalte + 2].Value = translator.Translation("Kommentar", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 36, ersteSpalte + 2].Value = translator.Translation("Messort", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 37, ersteSpalte + 2].Value = translator.Translation("Ankommende Fahrzeuge", selectedLanguage) + ":";
            sheet.Cells[ersteZeile + 38, ersteSpalte + 2].Value = translator.Translation("Abfahrende Fahrzeuge", selectedLanguage) + ":";


            // The speed unit is passed through unchanged; the other unit cells are translated.
            sheet.Cells[ersteZeile + 26, ersteSpalte + 6].Value = km_mph;
            sheet.Cells[ersteZeile + 27, ersteSpalte + 6].Value = translator.Translation("%", selectedLanguage);
            sheet.Cells[ersteZeile + 28, ersteSpalte + 6].Value = translator.Translation("s", selectedLanguage);
            sheet.Cells[ersteZeile + 29, ersteSpalte + 6].Value = translator.Translation("%", selectedLanguage);
            sheet.Cells[ersteZeile + 32, ersteSpalte + 6].Value = translator.Translation("%", selectedLanguage);

            #region Fahrzeugklassen
            // Class names fill column H from row 27 downward, one row per entry in
            // fahrzeugklassenName.
            for (int i = 0; i <= anzahlFahrzeugklassen - 1; i++)
            {
                string wert=translator.Translation(fahrzeugklasse[i], selectedLanguage);
                // An empty translation counts as no translation, and the raw class name is written
                // instead.
                if (wert != "")
                {
                    sheet.Cells[ersteZeile + 27 + i, ersteSpalte + 7].Value = wert;
                }
                else
                {
                    sheet.Cells[ersteZeile + 27 + i, ersteSpalte + 7].Value = fahrzeugklasse[i];
                }
            }
            //Total
            sheet.Cells[ersteZeile + 33, ersteSpalte + 7].Value = translator.Translation("Total", selectedLanguage);
            #endregion Fahrzeugklassen
            #endregion Description

            sheet.Cells[ersteZeile + 26, ersteSpalte + 9].Value = translator.Translation("Anzahl", selectedLanguage);
            sheet.Cells[ersteZeile + 26, ersteSpalte + 10].Value = translator.Translation("Vd", selectedLanguage) + "[" + km_mph + "]";
            sheet.Cells[ersteZeile + 26, ersteSpalte + 11].Value = translator.Translation("Vmax", selectedLanguage) + "[" + km_mph + "]";
            sheet.Cells[ersteZeile + 26, ersteSpalte + 12].Value = "V85 [" + km_mph + "]";

            #region Zellennamen
            //Werte aus Infoboxberechnungen eintragen
            for (int i = ersteSpalte + 9; i <= ersteSpalte + 12; i++)
            {
                // Row ii of the sheet maps to data row ii − 27 and sheet column i to data column i
                // − 10, so dtInfobox row 0, column 0 ends up in J27.
                for (int ii = ersteZeile + 27; ii <= ersteZeile + 27 + anzahlFahrzeugklassen - 1; ii++)
                {
                    sheet.Cells[ii, i].Value = dtInfobox.Rows[ii - (ersteZeile + 27)][i - (ersteSpalte + 9)];
                }
            }
            //Total
            for (int i = ersteSpalte + 9; i <= ersteSpalte + 12; i++)
            {
                // The Total row is always sheet row 33 and is read from dtInfobox row index 6,
                // whatever the number of classes.
                sheet.Cells[33, i].Value = dtInfobox.Rows[33 - (ersteZeile + 27)][i - (ersteSpalte + 9)];
            }
            #endregion

            #region Auswerteparameter
           

            // Values 0 to 6 of listInfobox go into column F, rows 26 to 32; the speed limit and
            // the two traffic volumes are shown as integers, the rest with two decimals.
            sheet.Cells[ersteZeile + 26, ersteSpalte + 5].Value = listInfobox[0];
            sheet.Cells[ersteZeile + 26, ersteSpalte + 5].Style.Numberformat.Format = "0";

            sheet.Cells[ersteZeile + 27, ersteSpalte + 5].Value = listInfobox[1];
            sheet.Cells[ersteZeile + 27, ersteSpalte + 5].Style.Numberformat.Format = "0.00";

            sheet.Cells[ersteZeile + 28, ersteSpalte + 5].Value = listInfobox[2];
            sheet.Cells[ersteZeile + 28, ersteSpalte + 5].Style.Numberformat.Format = "0.00";

            sheet.Cells[ersteZeile + 29, ersteSpalte + 5].Value = listInfobox[3];
            sheet.Cells[ersteZeile + 29, ersteSpalte + 5].Style.Numberformat.Format = "0.00";

            sheet.Cells[ersteZeile + 30, ersteSpalte + 5].Value = listInfobox[4];
            sheet.Cells[ersteZeile + 30, ersteSpalte + 5].Style.Numberformat.Format = "0";

            sheet.Cells[ersteZeile + 31, ersteSpalte + 5].Value = listInfobox[5];
            sheet.Cells[ersteZeile + 31, ersteSpalte + 5].Style.Numberformat.Format = "0";

            sheet.Cells[ersteZeile + 32, ersteSpalte + 5].Value = listInfobox[6];
            sheet.Cells[ersteZeile + 32, ersteSpalte + 5].Style.Numberformat.Format = "0.00";

            // Value 7 selects the direction label: 0 gives incoming, 1 outgoing and 2 both; any
            // other value leaves F34 empty.
            if (listInfobox[7] == 0)
            {
                sheet.Cells[ersteZeile + 33, ersteSpalte + 5].Value = translator.Translation("Ankommend", selectedLanguage);
            }
            if (listInfobox[7] == 1)
            {
                sheet.Cells[ersteZeile + 33, ersteSpalte + 5].Value = translator.Translation("Abfahrend", selectedLanguage);
            }
            if (listInfobox[7] == 2)
            {
                sheet.Cells[ersteZeile + 33, ersteSpalte + 5].Value = translator.Translation("Beide Richtungen", selectedLanguage);
            }
            #endregion Auswerteparameter

            // Dates use the current culture's long date and short time formats, so the text
            // changes with the machine's regional settings.
            sheet.Cells[ersteZeile + 25, ersteSpalte + 4].Value = startdatum.ToLongDateString() + "," + startdatum.ToShortTimeString() + "  -  " + stopdatum.ToLongDateString() + "," + stopdatum.ToShortTimeString();
            // Only the first row of dtMessort is read; the incoming and outgoing names go in
            // column G, next to their labels.
            sheet.Cells[ersteZeile + 34, ersteSpalte + 4].Value = dtMessort.Rows[0]["Bearbeiter"].ToString();
            sheet.Cells[ersteZeile + 35, ersteSpalte + 4].Value = dtMessort.Rows[0]["Kommentar"].ToString();
            sheet.Cells[ersteZeile + 36, ersteSpalte + 4].Value = dtMessort.Rows[0]["Messort"].ToString();
            sheet.Cells[ersteZeile + 37, ersteSpalte + 6].Value = dtMessort.Rows[0]["Ankommend"].ToString();
            sheet.Cells[ersteZeile + 38, ersteSpalte + 6].Value = dtMessort.Rows[0]["Abfahrend"].ToString();
            return sheet;
        }
    }
}
