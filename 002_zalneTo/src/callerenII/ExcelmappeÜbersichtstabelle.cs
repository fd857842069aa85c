/*
 * Writes the "taUe" overview sheet, one block per day with vehicle counts, mean speeds, maximum
 * speeds and two percentile speeds. Each day takes seven sheet rows: a header row, five interval
 * rows and an empty spacer row. In the source table each day takes five consecutive rows, with
 * start and end times in the first two columns and the values from column index 2 on. Columns are
 * laid out in three groups of seven, holding the vehicle classes plus a Total, followed by two
 * percentile columns. Other evaluation keys return an empty package.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using OfficeOpenXml;
using Style = OfficeOpenXml.Style;
using System.Data;

namespace zalneTo.callerenII
{
    public class ExcelmappeÜbersichtstabelle
    {
        private ExcelPackage package;
        private int anzahlFahrzeugklassen;
        private static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
        string selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        private StringCollection fahrzeugklasse;
        /// <summary>
        /// Only shown in the header of the second percentile column, for example 50 becomes "V50".
        /// </summary>
        private decimal freiersPercentil;

        public ExcelPackage erstellePackage(DataTable dt, string sAuswertung, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, List<double> listInfobox, string sprache, StringCollection fahrzeugklassenName, decimal percentil)
        {
            fahrzeugklasse = fahrzeugklassenName;
            selectedLanguage = sprache;
            freiersPercentil = percentil;
            // Each group of seven columns leaves room for the class columns before the Total
            // column at offset 7.
            anzahlFahrzeugklassen = fahrzeugklasse.Count;
            package = new ExcelPackage();
           
            ExcelWorksheet datasheet;
            FormatierungTabelle tabellenFormatierung = new FormatierungTabelle();
            TimeSpan intervall;
            intervall = datumAuswahlEnde - datumAuswahlStart;
            // Partial days round up. For example, a range of two days and six hours gives 2.25,
            // which becomes 3 day blocks.
            int anzahlTage = Convert.ToInt32(Math.Ceiling(intervall.TotalDays));

            if (sAuswertung == "taUe") //Anzahl, mittlere Geschwindigkeit, 85 Perzentil
            {
                datasheet = package.Workbook.Worksheets.Add("taUe");
                datasheet = tabellenFormatierung.generalSettingsÜbersichtstabelle(datasheet, anzahlTage + 1);
                datasheet = fülleTabellenblatt(datasheet, dt, anzahlTage, listInfobox);
            }

            return package;
        }

        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dt, int anzahlTage, List<double> listInfobox)
        {
            datasheet.Cells["C3:I3"].Merge = true;
            datasheet.Cells["J3:P3"].Merge = true;
            datasheet.Cells["Q3:W3"].Merge = true;
            datasheet.Cells["X3:Y3"].Merge = true;
            
            datasheet.Cells[3, 2].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
            datasheet.Cells["C3:I3"].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
            datasheet.Cells["J3:P3"].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
            datasheet.Cells["Q3:W3"].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
            datasheet.Cells["X3:Y3"].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;

            datasheet.Cells[2, 2].Style.Font.Bold = true;
            datasheet.Cells[2, 2].Style.Font.Size = 26;
            // Element 7 of listInfobox selects the direction title, so the list must have at least
            // eight entries. Any value other than 0, 1 or 2 leaves B2 empty.
            if (listInfobox[7] == 0)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Ankommend",selectedLanguage);
            }
            if (listInfobox[7] == 1)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Abfahrend",selectedLanguage);
            }
            if (listInfobox[7] == 2)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Beide Richtungen",selectedLanguage);
            }

            datasheet.Cells[3, 2].Value = translator.Translation("Zeit",selectedLanguage);
            datasheet.Cells[3, 2].Style.Font.Bold = true;
            datasheet.Cells[3, 2].Style.Font.Size = 20;

            datasheet.Cells["C3:I3"].Value = translator.Translation("Anzahl der Fahrzeuge",selectedLanguage);
            datasheet.Cells["C3:I3"].Style.Font.Bold = true;
            datasheet.Cells["C3:I3"].Style.Font.Size = 20;

            datasheet.Cells["J3:P3"].Value = translator.Translation("Mittlere Geschwindigkeit",selectedLanguage);
            datasheet.Cells["J3:P3"].Style.Font.Bold = true;
            datasheet.Cells["J3:P3"].Style.Font.Size = 20;

            datasheet.Cells["Q3:W3"].Value = translator.Translation("Maximale Geschwindigkeit",selectedLanguage);
            datasheet.Cells["Q3:W3"].Style.Font.Bold = true;
            datasheet.Cells["Q3:W3"].Style.Font.Size = 20;

            datasheet.Cells["X3:Y3"].Value = translator.Translation("Percentile",selectedLanguage);
            datasheet.Cells["X3:Y3"].Style.Font.Bold = true;
            datasheet.Cells["X3:Y3"].Style.Font.Size = 20;

            // Column 2 is B. Day blocks start at row 4, just below the group headers in row 3.
            int ersteSpalte = 2;
            int ersteZeile = 4;
            // Day i starts at row 4 + 7i. For example, i = 1 puts the header row at 11, the
            // intervals at rows 12 to 16, and leaves row 17 empty.
            for (int i = 0; i < anzahlTage; i++)
            {
                // Top border on the day's header row and bottom border on its fifth interval row,
                // both across columns B to Y.
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte, (ersteZeile) + i * 7, ersteSpalte + 23].Style.Border.Top.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + 5 + i * 7, ersteSpalte, (ersteZeile) + 5 + i * 7, ersteSpalte + 23].Style.Border.Bottom.Style = Style.ExcelBorderStyle.Medium;

                // Vertical borders at B, C, J, Q and X separate the label column, the three groups
                // and the percentiles. The border at column 26 closes column Y on the right.
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte, (ersteZeile) + i * 7 + 5, ersteSpalte].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte + 1, (ersteZeile) + i * 7 + 5, ersteSpalte + 1].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte + 8, (ersteZeile) + i * 7 + 5, ersteSpalte + 8].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte + 15, (ersteZeile) + i * 7 + 5, ersteSpalte + 15].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte + 22, (ersteZeile) + i * 7 + 5, ersteSpalte + 22].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                datasheet.Cells[(ersteZeile) + i * 7, ersteSpalte + 22 + 2, (ersteZeile) + i * 7 + 5, ersteSpalte + 22 + 2].Style.Border.Left.Style = Style.ExcelBorderStyle.Medium;
                // j = 0, 1 and 2 select the count, mean speed and maximum speed groups. Each group
                // starts at sheet column 3 + 7j.
                for (int j = 0; j <= 2; j++)
                {
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 1 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 2 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 3 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 4 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 5 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    datasheet.Cells[(ersteZeile) + i * 7, (ersteSpalte + 6 + 1) + j * 7].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                    for (int k = 0; k <= anzahlFahrzeugklassen - 1; k++)
                    {
                        datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 1 + k].Style.Font.Bold = true;
                        datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 1 + k].Style.Font.Size = 16;
                        // If the translator returns an empty string, the raw class name is shown
                        // instead.
                        string myTranslation = translator.Translation(fahrzeugklasse[k], selectedLanguage);
                        if (myTranslation != "")
                        { datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 1 + k].Value = myTranslation; }
                        else
                        { datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 1 + k].Value = fahrzeugklasse[k]; }
                    }
                    
                    datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 7].Value = translator.Translation("Total",selectedLanguage);
                    datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 7].Style.Font.Bold = true;
                    datasheet.Cells[ersteZeile + i * 7, ersteSpalte + j * 7 + 7].Style.Font.Size = 16;

                    for (int k = 0; k <= anzahlFahrzeugklassen - 1; k++)
                    {
                        for (int w = 0; w <= 4; w++)
                        {
                            datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + j * 7 + 1 + k].Style.Font.Size = 20;
                           
                            // Day i uses source rows 5i to 5i + 4, so dt needs at least five rows
                            // per day. Interval cells whose start lies after their end stay blank.
                            DateTime start = (DateTime)dt.Rows[i * 5 + w][0];
                            DateTime ende = (DateTime)dt.Rows[i * 5 + w][1];
                            if (start <= ende)
                            {
                                // The source column is one left of the sheet column. For example,
                                // the mean speed of class 0 (j = 1) comes from dt column 9 and
                                // goes to sheet column 10, which is J.
                                datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + j * 7 + 1 + k].Value = dt.Rows[i * 5 + w][ersteSpalte + j * 7 + k];
                            }
                        }

                    }
                    for (int w = 0; w <= 4; w++)
                    {
                        datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + j * 7 + 7].Style.Font.Size = 20;

                        DateTime start = (DateTime)dt.Rows[i * 5 + w][0];
                        DateTime ende = (DateTime)dt.Rows[i * 5 + w][1];
                        if (start <= ende)
                        {
                            // The group's total comes from dt column 8 + 7j and lands in sheet
                            // column 9 + 7j (I, P or W).
                            datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + j * 7 + 7].Value = dt.Rows[i * 5 + w][ersteSpalte + j * 7 + 6];
                        }
                    }
                }
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 21].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 22].Style.HorizontalAlignment = Style.ExcelHorizontalAlignment.Center;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 21].Style.Font.Bold = true;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 22].Style.Font.Bold = true;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 21].Style.Font.Size = 20;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 22].Style.Font.Size = 20;
                // The first percentile header is fixed at V85. The second shows the percentile
                // passed to erstellePackage.
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 21].Value = "V85";
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte + 1 + 22].Value = "V" + freiersPercentil.ToString();
                for (int w = 0; w <= 4; w++)
                {
                    datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + 1 + 21].Style.Font.Size = 20;
                    datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + 1 + 22].Style.Font.Size = 20;
                    DateTime start = (DateTime)dt.Rows[i * 5 + w][0];
                    DateTime ende = (DateTime)dt.Rows[i * 5 + w][1];
                    if (start <= ende)
                    {
                        // dt columns 23 and 24 fill sheet columns X and Y.
                        datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + 1 + 21].Value = dt.Rows[i * 5 + w][ersteSpalte + 1 + 20];
                        datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte + 1 + 22].Value = dt.Rows[i * 5 + w][ersteSpalte + 1 + 21];
                    }
                }

                datasheet.Cells[ersteZeile + i * 7, ersteSpalte].Style.Font.Size = 16;
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte].Style.Font.Bold = true;

                // The day label comes from the start time in the day's first source row, reduced
                // to its date.
                DateTime tag = (DateTime)dt.Rows[i * 5][ersteSpalte - 2];
                
                datasheet.Cells[ersteZeile + i * 7, ersteSpalte].Value = tag.Date.ToShortDateString();

                for (int w = 0; w <= 4; w++)
                {
                    datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte].Style.Font.Size = 15;
                    
                    DateTime start = (DateTime)dt.Rows[i * 5 + w][ersteSpalte - 2];
                    DateTime ende = (DateTime)dt.Rows[i * 5 + w][ersteSpalte - 1];
                    if (start <= ende)
                    {
                        // Each interval is labelled as "start - end" in the current culture's
                        // short time format, and only when start does not come after end.
                        datasheet.Cells[ersteZeile + i * 7 + 1 + w, ersteSpalte].Value = start.ToShortTimeString() + " - " + ende.ToShortTimeString();
                    }
                }

            }
            return datasheet;
        }

    }
}
