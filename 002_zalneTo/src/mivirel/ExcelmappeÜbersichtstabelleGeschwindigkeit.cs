/*
 * Builds a speed-distribution overview with one block per day. Each block has a header row and
 * five time-slot rows holding the counts per speed class, their total and five speed statistics.
 * erstellePackage works out the number of days, applies the sheet layout for that many blocks and
 * then calls fülleTabellenblatt. That method reads dt strictly by position: five rows per day,
 * columns 0 and 1 as slot start and end, the speed-class columns up to the one named Gesamt, and
 * five statistic columns after it. The value in listInfobox[4] picks the sheet title.
 */
using System;
using System.Collections.Generic;
using OfficeOpenXml.Drawing.Chart;
using System.Data;
using OfficeOpenXml.Style;
using OfficeOpenXml;

namespace zalneTo.mivirel
{
    public class ExcelmappeÜbersichtstabelleGeschwindigkeit
    {
        private string selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        private ExcelPackage package;
        /// <summary>
        /// Percentile shown in the last header of each block, written as V followed by this value.
        /// </summary>
        private decimal freiersPercentil;

        public ExcelPackage erstellePackage(DataTable dt, string sAuswertung, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, List<double> listInfobox, string sprache, decimal percentil)
        {
            selectedLanguage = sprache;
            freiersPercentil = percentil;
            package = new ExcelPackage();


            ExcelWorksheet datasheet;
            FormatierungTabelle fTabelle = new FormatierungTabelle();

            TimeSpan timeSpanAnzahlTage = datumAuswahlEnde - datumAuswahlStart;
            // Rounded to the nearest whole day. A start of day 1 00:00 and an end of day 3 00:00
            // give 2, so three day blocks are written and the layout is sized for anzahlTage + 1 =
            // 3 of them.
            int anzahlTage = Convert.ToInt32(timeSpanAnzahlTage.TotalDays);


            // Only "geTa" adds a sheet; any other value returns an empty package.
            switch (sAuswertung)
            {

                

                case "geTa":

                    datasheet = package.Workbook.Worksheets.Add("geTa");
                    datasheet = fTabelle.generalSettingsÜbersichtstabelleGeschwindigkeit(datasheet, anzahlTage + 1);
                    datasheet = fülleTabellenblatt(datasheet, dt, anzahlTage, listInfobox);
                    break;
     
            }

          

            return package;
        }

        private static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dt, int anzahlTage, List<double> listInfobox)
        {            //merge
            // The merged C3:W3 cell spans the speed-class columns and the Total column of every
            // block below it.
            datasheet.Cells["C3:W3"].Merge = true;
            datasheet.Cells[3, 2].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            datasheet.Cells["C3:W3"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

            datasheet.Cells[2, 2].Style.Font.Bold = true;
            datasheet.Cells[2, 2].Style.Font.Size = 26;
            // listInfobox[4] is compared with 0, 1 and 2 for arriving, departing and both
            // directions; any other value leaves B2 empty.
            if (listInfobox[4] == 0)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Ankommend", selectedLanguage);
            }
            if (listInfobox[4] == 1)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Abfahrend", selectedLanguage);
            }
            if (listInfobox[4] == 2)
            {
                datasheet.Cells[2, 2].Value = translator.Translation("Beide Richtungen", selectedLanguage);
            }
            datasheet.Cells[3, 2].Value = translator.Translation("Zeit", selectedLanguage);
            datasheet.Cells[3, 2].Style.Font.Bold = true;
            datasheet.Cells[3, 2].Style.Font.Size = 20;

            datasheet.Cells["C3:W3"].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage);
            datasheet.Cells["C3:W3"].Style.Font.Bold = true;
            datasheet.Cells["C3:W3"].Style.Font.Size = 20;

            int lastC;
            //ERSTE ZEILE == 4
            int spaltenzaehler = 2;
            int ersteZeile = 4;
            // Ordinal of the Gesamt column. Speed classes are the columns from 2 to lastC - 1, and
            // the five statistics sit at lastC + 1 to lastC + 5.
            lastC = dt.Columns["Gesamt"].Ordinal;
            
            // Each day takes seven sheet rows: a header row at 4 + 7i, five data rows and one
            // empty spacer. For i = 1 the header is row 11, the data rows are 12 to 16, and row 17
            // stays empty.
            for (int i = 0; i <= anzahlTage; i++)
            {
                //font uebrige
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 1, ersteZeile + 7 * i, spaltenzaehler + 26].Style.Font.Bold = true;
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 1, ersteZeile + 7 * i, spaltenzaehler + 26].Style.Font.Size = 20;

                //oben
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler, ersteZeile + 7 * i, spaltenzaehler + 26].Style.Border.Top.Style = ExcelBorderStyle.Medium;
                //unten
                datasheet.Cells[ersteZeile + 5 + 7 * i, spaltenzaehler, ersteZeile + 5 + 7 * i, spaltenzaehler + 26].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
                //links
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler, ersteZeile + 7 * i + 5, spaltenzaehler].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                // These vertical lines do three jobs. They separate the time column from the speed
                // classes at C and the Total column from the statistics at X, and they close the
                // right edge at AC, one past the last header in AB.
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 1, ersteZeile + 7 * i + 5, spaltenzaehler + 1].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 22, ersteZeile + 7 * i + 5, spaltenzaehler + 22].Style.Border.Left.Style = ExcelBorderStyle.Medium;
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 27, ersteZeile + 7 * i + 5, spaltenzaehler + 27].Style.Border.Left.Style = ExcelBorderStyle.Medium;

                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 1, ersteZeile + 7 * i, spaltenzaehler + 26].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                //total
                
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 21].Value = translator.Translation("Total", selectedLanguage);
                //header
                for (int x = (2); x <= (lastC - 1); x++)
                {
                    //ohne data column 
                    datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + x - 1].Value = dt.Columns[x].ColumnName;
                }
                // Speed-class headers take dt's column names, with column x landing in sheet
                // column x + 1, so the first class (x = 2) sits in C. The statistic headers follow
                // Total: Vmin in X through the free percentile in AB, matching dt columns lastC +
                // 1 to lastC + 5.
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 22].Value = ("Vmin");
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 23].Value = ("Vd");
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 24].Value = ("Vmax");
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 25].Value = ("V85");
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler + 26].Value = ("V" + freiersPercentil.ToString());

                //erste Spalte
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler].Style.Font.Size = 16;
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler].Style.Font.Bold = true;

                // The date for the block header comes from the first of the day's five rows, row
                // 5i of dt, so dt must hold five rows for each of the anzahlTage + 1 days.
                DateTime dtPlus = (DateTime)dt.Rows[(i) * 5][0];
                datasheet.Cells[ersteZeile + 7 * i, spaltenzaehler].Value = dtPlus.Date.ToShortDateString();

                for (int j = 0; j <= 4; j++)
                {
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler].Style.Font.Size = 15;
                    DateTime tempVon = (DateTime)dt.Rows[(i) * 5 + j][0];
                    DateTime tempBis = (DateTime)dt.Rows[(i) * 5 + j][1];
                    // The slot label is written only when start is not after end; otherwise the
                    // time cell stays empty while the counts are still written.
                    if (tempVon <= tempBis)
                    {
                        datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler].Value = tempVon.ToShortTimeString() + " - " + tempBis.ToShortTimeString();
                    }
                    //datacolumns
                    for (int x = (2); x <= (lastC - 1); x++)
                    {
                        

                        datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + x - 1].Style.Font.Size = 16;
                        // Each value is converted to int, so every cell in these columns must be
                        // convertible. Convert.ToInt32 rounds fractional values to the nearest
                        // even integer on a tie, for example 52.5 to 52 and 53.5 to 54.
                        datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + x - 1].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][x]);
                    }
                    //gesamt
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 21].Style.Font.Size = 16;
                    // Total always lands in column W; it sits right after the classes only when
                    // lastC is 22, that is with 20 class columns.
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 21].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC]); ;
                    //vmin
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 22].Style.Font.Size = 16;
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 22].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC + 1]);
                    //vd
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 23].Style.Font.Size = 16;
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 23].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC + 2]);
                    //vmax
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 24].Style.Font.Size = 16;
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 24].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC + 3]);
                    //v85
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 25].Style.Font.Size = 16;
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 25].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC + 4]);
                    //vpercentil
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 26].Style.Font.Size = 16;
                    datasheet.Cells[ersteZeile + 7 * i + 1 + j, spaltenzaehler + 26].Value = Convert.ToInt32(dt.Rows[(i) * 5 + j][lastC + 5]);
                }
            }
            return datasheet;
        }
    }
}
