/*
 * Builds a workbook with one sheet named peak that summarises, per vehicle class, the busiest
 * hour, the busiest day and the fastest vehicle. erstellePackage stores the class names, their
 * count and the language in fields, fills the sheet from the list of peak values, then applies the
 * shared peak formatting. Each list entry supplies one column of the table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using OfficeOpenXml;

namespace zalneTo.callerenII
{
    public class ExcelmappeSpitzenwert
    {
        private String selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();

        private ExcelPackage package;
        StringCollection fahrzeugklasse;

        private Int32 anzahlFahrzeugklassen;

        static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();

        public ExcelPackage erstellePackage(DataTable dtCallerenCopy, String sprache, StringCollection fahrzeugklassenName, List<PeakValuesCallerenII> peakValuesCallerens)
        {
            fahrzeugklasse = fahrzeugklassenName;
            anzahlFahrzeugklassen = fahrzeugklasse.Count;
            selectedLanguage = sprache;

            package = new ExcelPackage();
            FormatierungTabelle dataFormat = new FormatierungTabelle();
            ExcelWorksheet datasheet;
            // Fixed at 5 and passed to the formatting helper, not derived from the data.
            Int32 intRowNumber = 5;

            datasheet = package.Workbook.Worksheets.Add("peak");
            datasheet = fülleTabellenblattSpitzenwert(datasheet, dtCallerenCopy, peakValuesCallerens);
            datasheet = dataFormat.generalSettingsSpitzenwert(datasheet, intRowNumber);

            return package;
        }

        /// <summary>
        /// Labels sit in column 2 in three groups. Rows 5 to 7 hold the peak hour's date, time and
        /// count. Rows 9 and 10 hold the peak day and its count. Rows 12 to 14 hold the date, time
        /// and value of the highest speed. Class headers are on row 4 from column 3, with Total in
        /// column 9.
        /// </summary>
        private ExcelWorksheet fülleTabellenblattSpitzenwert(ExcelWorksheet datasheet, DataTable dtFrequency, List<PeakValuesCallerenII> peakValuesCallerens)
        {
            for (Int32 x = 0; x <= anzahlFahrzeugklassen - 1; x++)
            {
                String name = translator.Translation(fahrzeugklasse[x], selectedLanguage);
                if (name != "")
                {
                    datasheet.Cells[4, x + 3].Value = name;
                }
                else
                {
                    datasheet.Cells[4, x + 3].Value = fahrzeugklasse[x];
                }
            }
            datasheet.Cells[4, 9].Value = translator.Translation("Total", selectedLanguage);
            datasheet.Cells[5, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[6, 2].Value = translator.Translation("Zeit", selectedLanguage);
            datasheet.Cells[7, 2].Value = translator.Translation("maximale_Anzahl", selectedLanguage);
            datasheet.Cells[9, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[10, 2].Value = translator.Translation("maximaler_Tageswert", selectedLanguage);
            datasheet.Cells[12, 2].Value = translator.Translation("Datum", selectedLanguage);
            datasheet.Cells[13, 2].Value = translator.Translation("Zeit", selectedLanguage);
            datasheet.Cells[14, 2].Value = translator.Translation("Maximale Geschwindigkeit", selectedLanguage);
            datasheet.Cells[3, 5].Value = translator.Translation("spitzenwerte", selectedLanguage);

            // Entry i of peakValuesCallerens fills column i+3, so the list is expected to follow
            // the same order as the class headers on row 4.
            for (Int32 columnCounter = 0; columnCounter <= peakValuesCallerens.Count - 1; columnCounter++)
            {
                // A peakHour in year 1 is the DateTime default, so an entry whose peak hour was
                // never set leaves its whole column blank, including the day and speed rows.
                if (peakValuesCallerens.ElementAt(columnCounter).peakHour.Year != 1)
                {
                    datasheet.Cells[5, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).peakHour.ToShortDateString();
                    datasheet.Cells[6, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).peakHour.ToShortTimeString();
                    datasheet.Cells[7, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).valuesHour;
                    datasheet.Cells[9, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).peakDay.ToShortDateString();
                    datasheet.Cells[10, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).valuesDay;
                    datasheet.Cells[12, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).peakSpeed.ToShortDateString();
                    datasheet.Cells[13, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).peakSpeed.ToShortTimeString();
                    datasheet.Cells[14, columnCounter + 3].Value = peakValuesCallerens.ElementAt(columnCounter).speed;
                }
            }
            return datasheet;

        }
    }
}
