/*
 * Builds a workbook with a single sheet listing every raw measurement row: date, speed, direction,
 * gap, two lengths and vehicle class. erstellePackage stores the class names, their count and the
 * language in fields, then fills the sheet and applies the shared raw-data formatting with the row
 * count. Headers are translated, and so are direction codes and class keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using OfficeOpenXml;

namespace zalneTo.callerenII
{
    public class ExcelmappeRohdaten
    {
        private String selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();

        private ExcelPackage package;
        StringCollection fahrzeugklasse;

        private Int32 anzahlFahrzeugklassen;

        static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();

        /// <summary>
        /// Returns a new package on each call, and the caller owns it and its disposal.
        /// dtCallerenCopy must contain the columns Datum, Geschwindigkeit, Richtung, Abstand,
        /// Laenge, Laenge_cm and Fahrzeug, or the row indexer throws.
        /// </summary>
        public ExcelPackage erstellePackage(DataTable dtCallerenCopy, String sprache, StringCollection fahrzeugklassenName)
        {
            fahrzeugklasse = fahrzeugklassenName;
            anzahlFahrzeugklassen = fahrzeugklasse.Count;
            selectedLanguage = sprache;

            package = new ExcelPackage();
            FormatierungTabelle dataFormat = new FormatierungTabelle();
            ExcelWorksheet rohdatenTabelle;
            Int32 intRowNumber = dtCallerenCopy.Rows.Count;

            rohdatenTabelle = package.Workbook.Worksheets.Add("raw(T)");
            rohdatenTabelle = fülleTabellenblatt(rohdatenTabelle, dtCallerenCopy);
            rohdatenTabelle = dataFormat.generalSettingsRohdaten(rohdatenTabelle, intRowNumber);

            return package;
        }

        /*Diese Methode füllt die Tabelle mit Daten*/
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtCallerenCopy)
        {

            // Headers go on row 2, columns 2 to 8; each data row r is written to row r+3 below
            // them.
            datasheet.Cells[2, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[2, 3].Value = translator.Translation("Geschwindigkeit", selectedLanguage);
            datasheet.Cells[2, 4].Value = translator.Translation("Fahrtrichtung", selectedLanguage);
            datasheet.Cells[2, 5].Value = translator.Translation("Abstand", selectedLanguage);
            datasheet.Cells[2, 6].Value = translator.Translation("Länge", selectedLanguage) + " (" + translator.Translation("Radar", selectedLanguage) + ")";
            datasheet.Cells[2, 7].Value = translator.Translation("Länge", selectedLanguage) + " (" + translator.Translation("cm", selectedLanguage) + ")";
            datasheet.Cells[2, 8].Value = translator.Translation("Fahrzeug", selectedLanguage);

            // Maps the keys stored in the Fahrzeug column, Fahrzeugklasse1 upward by position, to
            // the displayed class name, falling back to the untranslated name when the translation
            // is empty. The map is built once, so the row loop does a lookup instead of a
            // translation per row. Keys come from distinct indexes, so Add never meets a
            // duplicate.
            Dictionary<String, String> FahrzeugklasseTranslated = new Dictionary<String, String>();
            String ComingTranslated, LeavingTranslated;
            for (Int32 x = 0; x <= anzahlFahrzeugklassen - 1; x++)
            {
                String name = fahrzeugklasse[x];
                String translatedName = translator.Translation(name, selectedLanguage);
                if (translatedName != "")
                {
                    FahrzeugklasseTranslated.Add("Fahrzeugklasse" + (x + 1), translatedName);
                }
                else
                {
                    FahrzeugklasseTranslated.Add("Fahrzeugklasse" + (x + 1), name);
                }
            }
            ComingTranslated = translator.Translation("Ankommend", selectedLanguage);
            LeavingTranslated = translator.Translation("Abfahrend", selectedLanguage);

            for (Int32 rowCounter = 0; rowCounter <= dtCallerenCopy.Rows.Count - 1; rowCounter++)
            {

                // DBNull converts to an empty string, so null cells fail each of these checks and
                // stay blank.
                if (dtCallerenCopy.Rows[rowCounter]["Datum"].ToString() != "")
                {
                    DateTime date = (DateTime)dtCallerenCopy.Rows[rowCounter]["Datum"];
                    // The date is written as text in the current culture's format, not as an Excel
                    // date value.
                    datasheet.Cells[rowCounter + 3, 2].Value = date.ToString();
                }
                if (dtCallerenCopy.Rows[rowCounter]["Geschwindigkeit"].ToString() != "")
                {
                    datasheet.Cells[rowCounter + 3, 3].Value = dtCallerenCopy.Rows[rowCounter]["Geschwindigkeit"];
                }
                if (dtCallerenCopy.Rows[rowCounter]["Richtung"].ToString() != "")
                {
                    // Richtung 0 is written as coming and 1 as leaving; any other value leaves the
                    // cell blank.
                    if (Convert.ToInt32(dtCallerenCopy.Rows[rowCounter]["Richtung"]) == 0) 
                    {
                        datasheet.Cells[rowCounter + 3, 4].Value = ComingTranslated;
                    }
                    else if (Convert.ToInt32(dtCallerenCopy.Rows[rowCounter]["Richtung"]) == 1)
                        {
                        datasheet.Cells[rowCounter + 3, 4].Value = LeavingTranslated;
                    }

                }
                if (dtCallerenCopy.Rows[rowCounter]["Abstand"].ToString() != "")
                {
                    datasheet.Cells[rowCounter + 3, 5].Value = dtCallerenCopy.Rows[rowCounter]["Abstand"];
                }
                if (dtCallerenCopy.Rows[rowCounter]["Laenge"].ToString() != "")
                {
                    datasheet.Cells[rowCounter + 3, 6].Value = dtCallerenCopy.Rows[rowCounter]["Laenge"];
                }
                if (dtCallerenCopy.Rows[rowCounter]["Laenge_cm"].ToString() != "")
                {
                    datasheet.Cells[rowCounter + 3, 7].Value = dtCallerenCopy.Rows[rowCounter]["Laenge_cm"];
                }
                // A value that is not a known class key, for example Fahrzeugklasse7 with six
                // classes, leaves the cell blank.
                if (dtCallerenCopy.Rows[rowCounter]["Fahrzeug"].ToString() != "" && FahrzeugklasseTranslated.ContainsKey(dtCallerenCopy.Rows[rowCounter]["Fahrzeug"].ToString()))
                {
                    datasheet.Cells[rowCounter + 3, 8].Value = FahrzeugklasseTranslated[dtCallerenCopy.Rows[rowCounter]["Fahrzeug"].ToString()];
                }

            }
            return datasheet;
        }
    }
}
