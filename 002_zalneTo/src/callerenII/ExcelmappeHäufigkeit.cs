/*
 * Builds an Excel workbook with two sheets for one frequency analysis. The data sheet holds a
 * table of vehicle counts per speed range and vehicle class, followed by a percentage table. The
 * chart sheet holds a chart whose series point at the data sheet by name. erstellePackage stores
 * the class names, class count and language in fields, picks the chart type from the analysis key,
 * then calls one chart filler and the table filler, which read those fields. The last row of the
 * frequency table is treated everywhere as the totals row, and shared formatting and the info box
 * are applied after filling.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using OfficeOpenXml.Style;
using System.Drawing;


namespace zalneTo.callerenII
{
    public class ExcelmappeHäufigkeit
    {
        /// <summary>
        /// A new package is created on every erstellePackage call and returned to the caller, who
        /// owns it and its disposal; the field only keeps the latest one.
        /// </summary>
        private ExcelPackage package;
        /// <summary>
        /// Set from fahrzeugklasse.Count at the start of erstellePackage; every fill loop uses it
        /// as the number of class columns, starting at column 3.
        /// </summary>
        private int anzahlFahrzeugklassen;
        private StringCollection fahrzeugklasse;

        /// <summary>
        /// Language passed to every translator call; erstellePackage overwrites it on each call.
        /// </summary>
        private String selectedLanguage = "English";
        private Übersetzter translator = new Übersetzter();
        
        /// <summary>
        /// sAuswertung selects the sheet pair and the chart. geBa makes a clustered column chart
        /// per class, geKr makes a 3D pie of the totals per speed range, and faKr makes a 3D pie of
        /// the totals per vehicle class. The Täglich variants only add the start date to the sheet
        /// names. A key not listed adds no sheets, so an empty package is returned. dtSequence
        /// needs at least one row, because its first and last Datum values give the period shown in
        /// the info box.
        /// </summary>
        public ExcelPackage erstellePackage(DataTable dtFrequency, DataTable dtSequence, DataTable dtInfobox, List<double> listInfobox, DataTable dtWeekday, DataTable dtTime, String sAuswertung, DataTable dtMessort, String sprache, StringCollection fahrzeugklassenName, String km_mph, Int32 intervallAuswertung)
        {
            // These fields must be set before the fill methods run, because those methods read
            // them instead of taking parameters.
            fahrzeugklasse = fahrzeugklassenName;
            selectedLanguage = sprache;
            anzahlFahrzeugklassen = fahrzeugklasse.Count;

            package = new ExcelPackage();
            ExcelWorksheet datasheet, chartsheet;
            FormatierungDiagramm chartFormat = new FormatierungDiagramm();
            FormatierungTabelle dataFormat = new FormatierungTabelle();
            Infobox infobox = new Infobox();
            // Start and end come from the first and last rows as stored, so dtSequence is expected
            // in time order.
            DateTime dtStart = (DateTime)dtSequence.Rows[0]["Datum"];
            DateTime dtEnd = (DateTime)dtSequence.Rows[dtSequence.Rows.Count - 1]["Datum"];
            // Counts the totals row too; this count is passed to the table formatting helper.
            Int32 intRowNumber = dtFrequency.Rows.Count;

            switch (sAuswertung)
            {
                case "geBa":
                    // The chart sheet is added first, so it comes before the data sheet in the
                    // workbook. The chart only needs the data sheet's name, so filling the data
                    // sheet afterwards is fine.
                    chartsheet = package.Workbook.Worksheets.Add("geBa(D)");
                    datasheet = package.Workbook.Worksheets.Add("geBa(T)");

                    chartsheet = fülleDiagrammblattBalken(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);                    
                    break;

                case "geBaTäglich":
                    // ToShortDateString follows the current culture, so these sheet names depend
                    // on the machine's locale.
                    chartsheet = package.Workbook.Worksheets.Add("geBa(D)_" + dtStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geBa(T)_" + dtStart.ToShortDateString());
                                        
                    chartsheet = fülleDiagrammblattBalken(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
          
                case "geKr":
                    chartsheet = package.Workbook.Worksheets.Add("geKr(D)");
                    datasheet = package.Workbook.Worksheets.Add("geKr(T)");

                    chartsheet = fülleDiagrammblattKreis(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
      
                case "geKrTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("geKr(D)_" + dtStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("geKr(T)_" + dtStart.ToShortDateString());
                                        
                    chartsheet = fülleDiagrammblattKreis(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
      
                case "faKr":
                    chartsheet = package.Workbook.Worksheets.Add("faKr(D)");
                    datasheet = package.Workbook.Worksheets.Add("faKr(T)");

                    chartsheet = fülleDiagrammblattKreisFahrzeuge(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
      
                case "faKrTäglich":
                    chartsheet = package.Workbook.Worksheets.Add("faKr(D)_" + dtStart.ToShortDateString());
                    datasheet = package.Workbook.Worksheets.Add("faKr(T)_" + dtStart.ToShortDateString());
                                        
                    chartsheet = fülleDiagrammblattKreisFahrzeuge(chartsheet, dtFrequency, datasheet.Name);
                    datasheet = fülleTabellenblatt(datasheet, dtFrequency, km_mph);

                    chartsheet = chartFormat.generalSettings(chartsheet);
                    datasheet = dataFormat.generalSettingsHäufigkeit(datasheet, intRowNumber);
                    chartsheet = infobox.addInfobox(chartsheet, dtInfobox, listInfobox, dtMessort, selectedLanguage, dtStart, dtEnd, fahrzeugklasse, km_mph, intervallAuswertung);
                    break;
            }
            return package;
        }
        

        /// <summary>
        /// Writes two blocks, where N is the row count of dtFrequency. The absolute block has class
        /// headers on row 4, one row per speed range from row 5, and the totals row at N+4. The
        /// percentage block has headers on row N+7, ranges from row N+8, and totals at 2N+7. Class
        /// x goes to column x+3, and column 9 holds Gesamt. For N=4 the absolute rows are 5 to 8,
        /// and the percentage rows are 12 to 15 under headers on row 11.
        /// </summary>
        private ExcelWorksheet fülleTabellenblatt(ExcelWorksheet datasheet, DataTable dtFrequency, String km_mph)
        {
            for (Int32 x = 0; x <= anzahlFahrzeugklassen - 1; x++)
            {
                String name = translator.Translation(fahrzeugklasse[x],selectedLanguage);
                // An empty translation means none was found, so the untranslated class name is
                // written instead. The same header is repeated above the percentage block.
                if (name != "")
                {
                    datasheet.Cells[4, x + 3].Value = name;
                    datasheet.Cells[dtFrequency.Rows.Count + 7, x + 3].Value = name;

                }
                else
                {
                    datasheet.Cells[4, x + 3].Value = fahrzeugklasse[x];
                    datasheet.Cells[dtFrequency.Rows.Count + 7, x + 3].Value = fahrzeugklasse[x];
                }   
            }

            datasheet.Cells[4, 9].Value = translator.Translation("Total",selectedLanguage);
            datasheet.Cells[dtFrequency.Rows.Count + 4, 2].Value = translator.Translation("Total",selectedLanguage);
            datasheet.Cells[dtFrequency.Rows.Count + 7, 9].Value = translator.Translation("Total",selectedLanguage);
            // The Total labels go to row N+4 of the absolute block and row 2N+7 of the percentage
            // block, the rows where the last dtFrequency row lands.
            datasheet.Cells[dtFrequency.Rows.Count * 2 + 7, 2].Value = translator.Translation("Total",selectedLanguage);

            datasheet.Cells[3, 5].Value = translator.Translation("Absolut",selectedLanguage) + " (" + translator.Translation("Anzahl der Fahrzeuge",selectedLanguage) + ")";
            for (Int32 rowCounter = 0; rowCounter <= dtFrequency.Rows.Count - 1; rowCounter++)
            {

                // The last row is the totals row, so it gets no range label; the Total label
                // written above takes its place.
                if (rowCounter < dtFrequency.Rows.Count - 1)
                {
                    // Each label is the Bereich text followed by the unit, for example 50-60 km/h
                    // when Bereich holds 50-60 and km_mph is km/h.
                    datasheet.Cells[rowCounter + 5, 2].Value = dtFrequency.Rows[rowCounter]["Bereich"]?.ToString() + " " + km_mph;
                }

                for (Int32 columnCounter = 0; columnCounter <= anzahlFahrzeugklassen - 1; columnCounter++)
                {
                    // For the totals row, rowCounter + 5 equals N+4, so both branches address the
                    // same row. Empty cells are skipped and stay blank.
                    if (rowCounter == dtFrequency.Rows.Count - 1)
                    {
                        if (dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)].ToString() != "")
                        {
                            datasheet.Cells[dtFrequency.Rows.Count + 4, columnCounter + 3].Value = dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)];
                        }
                    }
                    else
                    {
                        if (dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)].ToString() != "")
                        {
                            datasheet.Cells[rowCounter + 5, columnCounter + 3].Value = dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)];
                        }
                    }
                }

                if (dtFrequency.Rows[rowCounter]["Gesamt"].ToString() != "")
                {
                    if (rowCounter == dtFrequency.Rows.Count - 1)
                    {
                        datasheet.Cells[dtFrequency.Rows.Count + 4, 9].Value = dtFrequency.Rows[rowCounter]["Gesamt"];
                    }
                    else
                    {
                        datasheet.Cells[rowCounter + 5, 9].Value = dtFrequency.Rows[rowCounter]["Gesamt"];
                    }
                }
            }
            
            // Percentages in this block are column shares: each range cell is divided by its class
            // total taken from the last row.
            datasheet.Cells[dtFrequency.Rows.Count + 6, 5].Value = translator.Translation("Prozentual",selectedLanguage) + " (" + translator.Translation("%",selectedLanguage) + ")";
            for (Int32 rowCounter = 0; rowCounter <= dtFrequency.Rows.Count - 1; rowCounter++)
            {

                if (rowCounter < dtFrequency.Rows.Count - 1)
                {
                    datasheet.Cells[rowCounter + dtFrequency.Rows.Count + 8, 2].Value = dtFrequency.Rows[rowCounter]["Bereich"]?.ToString() + " " + km_mph;
                }

                for (Int32 columnCounter = 0; columnCounter <= anzahlFahrzeugklassen - 1; columnCounter++)
                {
                    // In the totals row, each class total is divided by the grand Gesamt total,
                    // giving that class's share of all vehicles; 120 of 400 gives 30.
                    if (rowCounter == dtFrequency.Rows.Count - 1)
                    {
                        double boxA, boxB, boxC;
                        boxA = Convert.ToDouble(dtFrequency.Rows[dtFrequency.Rows.Count - 1]["Fahrzeugklasse" + (columnCounter + 1)].ToString());
                        boxB = Convert.ToDouble(dtFrequency.Rows[rowCounter]["Gesamt"]);
                        boxC = boxA / boxB;
                        
                        datasheet.Cells[dtFrequency.Rows.Count * 2 + 7, columnCounter + 3].Value = boxC * 100;
                    }
                    else
                    {
                        if (dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)].ToString() != "")
                        {

                            double boxA, boxB, boxC;
                            // A range cell of 30 with a class total of 120 gives 25. A class total
                            // of zero puts infinity or NaN in the cell.
                            boxA = Convert.ToDouble(dtFrequency.Rows[rowCounter]["Fahrzeugklasse" + (columnCounter + 1)].ToString());
                            boxB = Convert.ToDouble(dtFrequency.Rows[dtFrequency.Rows.Count - 1]["Fahrzeugklasse" + (columnCounter + 1)].ToString());
                            boxC = boxA / boxB;


                            datasheet.Cells[rowCounter + dtFrequency.Rows.Count + 8, columnCounter + 3].Value = boxC * 100;
                        }
                    }
                }
                if (dtFrequency.Rows[rowCounter]["Gesamt"].ToString() != "")
                {
                    // The Gesamt column is divided by the grand total in the last row, so the
                    // totals row itself shows 100 whenever the grand total is non-zero.
                    double zaehler = Convert.ToDouble(dtFrequency.Rows[rowCounter]["Gesamt"].ToString());
                    double nenner = Convert.ToDouble(dtFrequency.Rows[dtFrequency.Rows.Count - 1]["Gesamt"].ToString());
                    if (rowCounter == dtFrequency.Rows.Count - 1)
                    {
                        datasheet.Cells[dtFrequency.Rows.Count * 2 + 7, +9].Value = zaehler / nenner * 100;
                    }
                    else
                    {
                        datasheet.Cells[rowCounter + dtFrequency.Rows.Count + 8, +9].Value = zaehler / nenner * 100;
                    }
                }
                //Number of vehicles in all classes


            }

            return datasheet;
        }
        /// <summary>
        /// Adds one clustered column series per class plus one for Gesamt. Values come from
        /// absolute-block rows 5 to N+3, which leaves out the totals row at N+4, and categories
        /// come from the range labels in column B. Class x reads column alpha[x+2], matching column
        /// x+3 of the data sheet; with N=4 on sheet geBa(T), the first series reads
        /// 'geBa(T)'!C5:C7.
        /// </summary>
        private ExcelWorksheet fülleDiagrammblattBalken(ExcelWorksheet chartsheet, DataTable dtFrequency, String dtFrequencyText)
        {
            ExcelChart chart = chartsheet.Drawings.AddChart("ColumnChart", eChartType.ColumnClustered);
            // Size and position are in pixels: 832 wide by 440 high, placed 20 from the top and 64
            // from the left.
            chart.SetSize(832, 440);
            chart.SetPosition(20, 64);
            List<ExcelChartSerie> ecs = new List<ExcelChartSerie>();
            for (Int32 x = 0; x <= anzahlFahrzeugklassen - 1; x++)
            {
                ecs.Add(chart.Series.Add("'" + dtFrequencyText + "'!" + alpha[x + 2] + "5:" + alpha[x + 2] + (dtFrequency.Rows.Count + 3), "'" + dtFrequencyText + "'!B5:B" + (dtFrequency.Rows.Count + 3)));
                String name = translator.Translation(fahrzeugklasse[x], selectedLanguage);
                if (name != "")
                {
                    ecs[ecs.Count - 1].Header = name;

                }
                else
                {
                    ecs[ecs.Count - 1].Header = fahrzeugklasse[x];

                }
            }
            // The Gesamt series reads column I, the same column 9 the table filler writes totals
            // to.
            chart.Series.Add("'" + dtFrequencyText + "'!I5:I" + (dtFrequency.Rows.Count + 3), "'" + dtFrequencyText + "'!B5:B" + (dtFrequency.Rows.Count + 3)).Header = translator.Translation("Total",selectedLanguage);

            chart.YAxis.Title.Font.Size = 12;
            chart.Title.Text = (translator.Translation("Verteilung Geschwindigkeit",selectedLanguage));
            chart.YAxis.Title.Text = (translator.Translation("Fahrzeuge",selectedLanguage));
            chart.Border.Fill.Style = eFillStyle.NoFill;
            
            return chartsheet;
        }
        /// <summary>
        /// Draws one 3D pie of the Gesamt column over the speed ranges, stopping at row N+3 so the
        /// totals row is not a slice. Labels show both the count and the percentage.
        /// </summary>
        private ExcelWorksheet fülleDiagrammblattKreis(ExcelWorksheet chartsheet, DataTable dtFrequency, String dtFrequencyText)
        {
            ExcelPieChart chart = chartsheet.Drawings.AddChart("PieChart", OfficeOpenXml.Drawing.Chart.eChartType.Pie3D) as ExcelPieChart;
            chart.SetSize(832, 440);
            chart.SetPosition(20, 64);
            chart.Series.Add("'" + dtFrequencyText + "'!I5:I" + (dtFrequency.Rows.Count + 3), "'" + dtFrequencyText + "'!B5:B" + (dtFrequency.Rows.Count + 3));

            chart.Title.Text = (translator.Translation("Verteilung Geschwindigkeit",selectedLanguage));
            chart.DataLabel.ShowPercent = true;
            chart.DataLabel.ShowValue = true;
            chart.DataLabel.ShowLeaderLines = true;
            chart.Border.Fill.Style = eFillStyle.NoFill;
            return chartsheet;
        }
        /// <summary>
        /// Draws one 3D pie with one slice per vehicle class. Values are the class totals on row
        /// N+4, and categories are the class headers on row 4, each given as a single-cell range
        /// and joined by commas. With N=4, two classes and sheet faKr(T), the values read
        /// 'faKr(T)'!C8:C8,'faKr(T)'!D8:D8.
        /// </summary>
        private ExcelWorksheet fülleDiagrammblattKreisFahrzeuge(ExcelWorksheet chartsheet, DataTable dtFrequency, String dtFrequencyText)
        {
            ExcelPieChart chart = chartsheet.Drawings.AddChart("PieChart", OfficeOpenXml.Drawing.Chart.eChartType.Pie3D) as ExcelPieChart;
            chart.SetSize(832, 440);
            chart.SetPosition(20, 64);
            string xSerie = "";
            string ySerie = "";
            for (Int32 x = 0; x <= anzahlFahrzeugklassen - 1; x++)
            {
                xSerie += "'" + dtFrequencyText + "'!" + alpha[x + 2] + (dtFrequency.Rows.Count + 4) + ":" + alpha[x + 2] + (dtFrequency.Rows.Count + 4) + ",";
                ySerie += "'" + dtFrequencyText + "'!" + alpha[x + 2] + "4:" + alpha[x + 2] + "4,";

            }
            // Strips the trailing comma. This needs at least one class, because with none the
            // string is empty and Remove(-1) throws.
            xSerie = xSerie.Remove(xSerie.Length - 1);
            ySerie = ySerie.Remove(ySerie.Length - 1);
            chart.Series.Add(xSerie, ySerie);
            chart.Title.Text = (translator.Translation("Verteilung Fahrzeugart",selectedLanguage));
            chart.DataLabel.ShowPercent = true;
            chart.DataLabel.ShowValue = true;
            chart.DataLabel.ShowLeaderLines = true;
            chart.Border.Fill.Style = eFillStyle.NoFill;
            return chartsheet;
        }

        /// <summary>
        /// Column letters by zero-based index, used to turn class index x into the letter at
        /// position x+2.
        /// </summary>
        static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();


    }
}
