/*
 * Builds one Excel workbook of traffic count and speed reports from an AppJSON package and returns
 * it as a MemoryStream. erstelleAuswertungenServer first turns the package's sequence, frequency,
 * datasheet and velocity lists into DataTables through the erstelle helpers. It then calls a
 * report builder for each enabled report and collects every worksheet they return, passes that
 * list through the navigation bar builder, and copies each sheet into one EPPlus package with page
 * footers and a logo. The chosen language is kept in a thread-static field, which the method sets
 * first and passes to every builder. The table helpers place data by time: they create empty slots
 * or day windows first, then copy each data row onto the slot its timestamp maps to.
 */
#region usings

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.Specialized;
using System.IO;
using System.Drawing;
using OfficeOpenXml.Drawing;
using OfficeOpenXml;

#endregion

namespace zalneTo.callerenII
{
    /// <summary>
     /// ExcelCallerenApp Dokument zum Erstellen aller Excel-Dateien innerhalb der Calleren - App
     /// Stand: 09.08.2021
     /// </summary>
    public static class ExceldokumentCallerenApp
    {
        /// <summary>
        /// Returns the finished workbook as a stream. appPackage.lSequenceCallerenII must not be
        /// empty: its first and last entries give the date range and erstelleInfoTable reads its
        /// last entry, so an empty list makes First throw before anything is built.
        /// </summary>
        public static MemoryStream erstelleAuswertungenServer(AppJSON appPackage)
        {
            MemoryStream PackageMemoryStream = new MemoryStream();
            // Opened on an empty stream, the package starts with no sheets. Save at the end writes
            // the workbook into PackageMemoryStream, which is the stream this method returns.
            ExcelPackage myPackage = new ExcelPackage(PackageMemoryStream);

            List<bool> auswertungen = new List<bool>();

            // These are the first and last entries by list position, not the smallest and largest
            // dates, so the list has to be in time order for this to be the real range shown in
            // the overview table.
            DateTime datumAnfang = appPackage.lSequenceCallerenII.First().date;
            DateTime datumEnde = appPackage.lSequenceCallerenII.Last().date;

            // This is a new callerenII_JSON with gui set to 2. The email fields, the vehicle class
            // names and the report settings below are all read from this object, not from
            // appPackage.
            callerenII_JSON callerenIIJSON = new callerenII_JSON();
            callerenIIJSON.gui = 2;
            // This field is static per thread, so calls running at the same time each keep their
            // own language.
            selectedLanguage = appPackage.language;

            // The selected time window; the Verlauf and day-window helpers lay out their slots
            // from it, so they can place only data that falls inside it.
            DateTime datumAuswahlStart = appPackage.start;
            DateTime datumAuswahlEnde = appPackage.ende;

            #region Auswertung1

            #region Parameter Datensatz
            // One row per slot of appPackage.intervall minutes between the window start and end,
            // each filled from the sequence entry that falls into it.
            DataTable verlaufsTable = erstelleVerlaufsTabellen(appPackage.lSequenceCallerenII, datumAuswahlStart, datumAuswahlEnde, appPackage.intervall);
            // One row per frequency range, with a count per vehicle class and a Gesamt count.
            DataTable frequenzTable = erstelleFrequenzTabellen(appPackage.lFrequencyCallerenII);
            // One row per vehicle entry of the last sequence entry, with a filler row before its
            // final entry.
            DataTable infoTable = erstelleInfoTable(appPackage.lSequenceCallerenII);
            #endregion

            #region Geschwindigkeitsverteilung

            // Five day windows for each day of the selection, filled from the datasheet sections.
            DataTable verteilungTable = erstelleVerteilungGeschwindigkeitTabelle(appPackage.lDatasheetCallerenII, datumAuswahlStart, datumAuswahlEnde);
            #endregion

            #region Geschindigkeits Tabellen

            // The velocity table is read only by the non-daily line distribution report (case 7).
            DataTable geschwindigkeitsTable = erstelleVelocityTabelle(appPackage.lVelocityCallerenII);

            #endregion

            // Passed as it is to the builders as velocityParameter; in daily mode each day's list
            // replaces it.
            List<double> velocityParameter = appPackage.infolistCallerenII;

            #region Email Info etc
            // A one-row table of five text fields from callerenIIJSON. The same table goes to
            // every builder call except the overview table.
            DataTable emailTable = new DataTable();
            emailTable.Columns.Add("Bearbeiter", typeof(string));
            emailTable.Columns.Add("Kommentar", typeof(string));
            emailTable.Columns.Add("Messort", typeof(string));
            emailTable.Columns.Add("Ankommend", typeof(string));
            emailTable.Columns.Add("Abfahrend", typeof(string));

            DataRow row = emailTable.NewRow();
            row["Bearbeiter"] = callerenIIJSON.bearbeiter;
            row["Kommentar"] = callerenIIJSON.kommentar;
            row["Messort"] = callerenIIJSON.messort;
            row["Ankommend"] = callerenIIJSON.ankommend;
            row["Abfahrend"] = callerenIIJSON.abfahrend;

            emailTable.Rows.Add(row);
            #endregion
            #endregion

            // Nine report flags, one for each case of the switch below. All nine are switched on,
            // so every report is built and the sheets are collected in case order.
            for (int i = 0; i <= 8; i++)
            {
                auswertungen.Add(false);
            }

            auswertungen[0] = true;
            auswertungen[1] = true;
            auswertungen[2] = true;
            auswertungen[3] = true;
            auswertungen[4] = true;
            auswertungen[5] = true;
            auswertungen[6] = true;
            auswertungen[7] = true;
            auswertungen[8] = true;

            #region graphFahrzeugklassen

            // The indexes of the vehicle classes whose lines the time course charts draw: the first
            // five. With fewer entries than classes, the charts draw no Total line.
            List<int> graphFahrzeugklassen = new List<int>() { 0, 1, 2, 3, 4 };

            #endregion

            // Worksheets from every builder's package, in the order they are produced. The list
            // holds references; the sheets are copied into myPackage only after the switch loop.
            List<ExcelWorksheet> lPackageWorksheets = new List<ExcelWorksheet>();
            ExcelPackage datenPackage = new ExcelPackage();
            ExcelmappeVerlauf excelmappeVerlauf = new ExcelmappeVerlauf();
            ExcelmappeÜbersichtstabelle excelmappeÜbersichtstabelle = new ExcelmappeÜbersichtstabelle();
            ExcelmappeHäufigkeit excelmappeHäufigkeit = new ExcelmappeHäufigkeit();
            ExcelmappeVerteilung_Linie excelmappeVerteilung_Linie = new ExcelmappeVerteilung_Linie();
            ExcelmappeRohdaten excelmappeRohdaten = new ExcelmappeRohdaten();
            Navigationsleiste navigationsleiste = new Navigationsleiste();

            // These stay null in this method. The non-daily calls pass velocityTable and
            // verteilungGeschwinigkeitsTable to the builders as they stand.
            List<DataTable> lVerlaufsTable = null;
            List<DataTable> lFrequenzTable = null;
            List<DataTable> lVelocityTable = null;
            List<DataTable> lInfoTable = null;
            List<List<double>> llInfoTable = null;
            DataTable verteilungGeschwinigkeitsTable = null;
            DataTable velocityTable = null;

            StringCollection fahrzeugklassenName = new StringCollection();

            // The vehicle class names are passed to every package.
            fahrzeugklassenName.AddRange(callerenIIJSON.scFahrzeugklassenName.ToArray());

            // Report settings from callerenIIJSON. The time grid built above uses
            // appPackage.intervall, while the builders receive this intervall value.
            bool täglicheAuswertung = callerenIIJSON.täglicheAuswertung;
            decimal percentil = callerenIIJSON.percentil;
            string logo = callerenIIJSON.firmenlogo;
            string km_mph = callerenIIJSON.km_mph;
            int intervall = callerenIIJSON.intervallAuswertung;

            #region Auswahl

            // Walks the flags by index. Each case calls one builder with a mode key, which gets
            // Täglich appended when täglicheAuswertung is set, and then appends all sheets of the
            // returned package in their order.
            for (int i = 0; i < auswertungen.Count; i++)
            {
                if (auswertungen.ElementAt(i) == true)
                {
                    switch (i)
                    {
                        // Cases 0 to 3 call the same Verlauf builder and differ only in the mode
                        // key: mid, max, per or anz.
                        case 0:
                            if (täglicheAuswertung)
                            {
                                // Daily mode builds one package per day and reads that day's
                                // Verlauf, info and parameter tables at the same index, so
                                // lInfoTable and llInfoTable need at least as many entries as
                                // lVerlaufsTable.
                                for (int tag = 0; tag < lVerlaufsTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "midTäglich", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                // Non-daily mode builds one package from the whole-selection
                                // tables made at the start of the method.
                                datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "mid", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 1:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lVerlaufsTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "maxTäglich", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "max", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 2:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lVerlaufsTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "perTäglich", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "per", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 3:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lVerlaufsTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "anzTäglich", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeVerlauf.erstellePackage(verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "anz", emailTable, graphFahrzeugklassen, selectedLanguage, fahrzeugklassenName, intervall, percentil, km_mph);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 4:
                            // The overview runs once in either mode, using the day-window table
                            // and the first and last sequence dates. velocityParameter is whatever
                            // the earlier cases left in it: the package list in non-daily mode,
                            // the last day's list in daily mode.
                            datenPackage = excelmappeÜbersichtstabelle.erstellePackage(verteilungTable, "taUe", datumAnfang, datumEnde, velocityParameter, selectedLanguage, fahrzeugklassenName, percentil);
                            for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                            {
                                lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                            }
                            break;
                        // Cases 5, 6 and 8 share the Häufigkeit builder with the keys geBa, geKr
                        // and faKr, and each passes the frequency table together with the Verlauf
                        // and info tables.
                        case 5:
                            if (täglicheAuswertung)
                            {
                                // The loop bound here is the count of lFrequenzTable, but the
                                // Verlauf, info and parameter lists are read at the same index, so
                                // each of them must be at least that long.
                                for (int tag = 0; tag < lFrequenzTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    frequenzTable = lFrequenzTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "geBaTäglich", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "geBa", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 6:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lFrequenzTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    frequenzTable = lFrequenzTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "geKrTäglich", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "geKr", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        // The line distribution builder takes the velocity table in place of a
                        // frequency table; in daily mode each day's entry of lVelocityTable
                        // replaces geschwindigkeitsTable.
                        case 7:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lFrequenzTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    geschwindigkeitsTable = lVelocityTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeVerteilung_Linie.erstellePackage(geschwindigkeitsTable, verlaufsTable, infoTable, velocityParameter, "geLiTäglich", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeVerteilung_Linie.erstellePackage(geschwindigkeitsTable, verlaufsTable, infoTable, velocityParameter, "geLi", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        case 8:
                            if (täglicheAuswertung)
                            {
                                for (int tag = 0; tag < lFrequenzTable.Count(); tag++)
                                {
                                    verlaufsTable = lVerlaufsTable.ElementAt(tag);
                                    frequenzTable = lFrequenzTable.ElementAt(tag);
                                    infoTable = lInfoTable.ElementAt(tag);
                                    velocityParameter = llInfoTable.ElementAt(tag);
                                    datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "faKrTäglich", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                    for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                    {
                                        lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                    }
                                }
                            }
                            else
                            {
                                datenPackage = excelmappeHäufigkeit.erstellePackage(frequenzTable, verlaufsTable, infoTable, velocityParameter, velocityTable, verteilungGeschwinigkeitsTable, "faKr", emailTable, selectedLanguage, fahrzeugklassenName, km_mph, intervall);
                                for (int k = 0; k < datenPackage.Workbook.Worksheets.Count; k++)
                                {
                                    lPackageWorksheets.Add(datenPackage.Workbook.Worksheets.ElementAt(k));
                                }
                            }
                            break;
                        default:
                            // Returning here drops the sheets already collected and leaves
                            // myPackage unsaved, so the caller gets null instead of a stream.
                            return null;
                    }
                }
            }
            // The navigation bar builder receives every collected sheet along with the language.
            // The list it returns, in its order, is what gets written to the workbook.
            lPackageWorksheets = navigationsleiste.erstellePackage(lPackageWorksheets, selectedLanguage);
            for (int i = 0; i < lPackageWorksheets.Count; i++)
            {
                // &P and &N are Excel footer codes for the current page and the page count, so
                // page 3 of 12 prints as "3 - 12". The same text is set for first, even and odd
                // pages so that it appears on every printed page.
                lPackageWorksheets.ElementAt(i).HeaderFooter.FirstFooter.CenteredText = String.Format("{0} - {1}", "&P", "&N");
                lPackageWorksheets.ElementAt(i).HeaderFooter.EvenFooter.CenteredText = String.Format("{0} - {1}", "&P", "&N");
                lPackageWorksheets.ElementAt(i).HeaderFooter.OddFooter.CenteredText = String.Format("{0} - {1}", "&P", "&N");

                // Adds a copy of the collected sheet under its own name. Names must be unique
                // within one workbook, so if two builders return the same sheet name this Add
                // throws.
                ExcelWorksheet newSheet = myPackage.Workbook.Worksheets.Add(lPackageWorksheets.ElementAt(i).Name, lPackageWorksheets.ElementAt(i));
                // Only the first sheet has its selection set, to cell A3.
                if(i == 0)
                {
                    newSheet.Select("A3");                   
                }

                // Any failure in the logo step, such as a null or non-Base64 firmenlogo, is
                // swallowed. The sheet is then kept without a logo and the loop goes on.
                try
                {
                    // The logo is decoded and scaled to 50 pixels high for every sheet, even for
                    // sheets whose names match none of the cases below; on those it is only
                    // disposed again.
                    Image image = StringToImage(logo);
                    image = resizeImage(image, 50);
                    // The sheet name picks the placement: a name containing (D) or (T), or exactly
                    // taUe. SetPosition takes top and left offsets in pixels, and subtracting the
                    // logo width right-aligns it at a fixed x: a logo 100 pixels wide on a (D)
                    // sheet starts at 1148 and ends at 1248.
                    if (lPackageWorksheets.ElementAt(i).Name.Contains("(D)"))
                    {
                        ExcelPicture excelPicture = newSheet.Drawings.AddPicture("logoD", image);
                        excelPicture.SetPosition(104, 1248 - image.Width);
                    }
                    else if (lPackageWorksheets.ElementAt(i).Name.Contains("(T)"))
                    {
                        ExcelPicture excelPicture = newSheet.Drawings.AddPicture("logoT", image);
                        excelPicture.SetPosition(10, 1008 - image.Width);
                    }
                    else if (lPackageWorksheets.ElementAt(i).Name == "taUe")
                    {
                        // resizeImage disposed the decoded logo, so the 100-pixel version has to
                        // be decoded again from the string. The 50-pixel image is released first.
                        image.Dispose();
                        image = StringToImage(logo);
                        image = resizeImage(image, 100);

                        ExcelPicture excelPicture = newSheet.Drawings.AddPicture("logotaUe", image);
                        // The logo's right edge sits at 2933 pixels, and it is twice as tall as on
                        // the other sheets.
                        excelPicture.SetPosition(10, 2933 - image.Width);

                    }
                    image.Dispose();
                }
                catch { 
                }
            }
            // Writes the whole workbook into PackageMemoryStream; without this call the returned
            // stream would stay empty.
            myPackage.Save();

            #endregion

            return PackageMemoryStream;
        }


        /// <summary>
        /// One row per velocity entry, in list order. An empty list gives an empty table that still
        /// has the three columns.
        /// </summary>
        public static DataTable erstelleVelocityTabelle(List<VelocityCallerenII> lVelocityCallerenII)
        {
            DataTable velocityTable = new DataTable();

            velocityTable.Columns.Add("Prozent", typeof(double));
            velocityTable.Columns.Add("Geschwindigkeit", typeof(int));
            velocityTable.Columns.Add("Anzahl", typeof(double));

            for (int j = 0; j <= lVelocityCallerenII.Count - 1; j++)
            {
                VelocityCallerenII velocityCalleren = lVelocityCallerenII.ElementAt(j);
                DataRow velRow = velocityTable.NewRow();
                velRow["Geschwindigkeit"] = velocityCalleren.geschwindigkeit;
                velRow["Anzahl"] = velocityCalleren.anzahl;
                velRow["Prozent"] = velocityCalleren.prozent;
                velocityTable.Rows.Add(velRow);
            }
            return velocityTable;
        }



        /// <summary>
        /// Builds a fixed grid of five day windows for each day of the selection and copies each
        /// datasheet section onto its window's row. Sections are matched by position, so section j
        /// of a day must belong to the j-th window in the list below, and a day can have at most
        /// five sections.
        /// </summary>
        public static DataTable erstelleVerteilungGeschwindigkeitTabelle(List<DatasheetCallerenII> lDatasheetCallerenII, DateTime datumAuswahlStart, DateTime datumAuswahlEnde)
        {
            #region Kombinationen erstellen
            // Each pair is a start and an end hour. The windows overlap (15 to 19 lies inside 6 to
            // 20, and 0 to 24 covers the whole day), and their order here fixes each window's row
            // offset within a day.
            List<List<int>> kombinationenInterval = new List<List<int>>();

            //Tagesauswertung
            kombinationenInterval.Add(new List<int>() { 0, 9 });               //Vormittags
            kombinationenInterval.Add(new List<int>() { 6, 20 });              //Arbeitstag
            kombinationenInterval.Add(new List<int>() { 15, 19 });             //Nachmittags
            kombinationenInterval.Add(new List<int>() { 19, 24 });             //Abends
            kombinationenInterval.Add(new List<int>() { 0, 24 });              //Gesamter Tag
            #endregion

            #region Datum auswerten
            DateTime auswertungsstart = datumAuswahlStart;
            TimeSpan zeitDifferenz = datumAuswahlEnde - datumAuswahlStart;
            // Convert.ToInt32 rounds TotalDays to the nearest whole number, with halves going to
            // the even number, so a 2.5-day span counts as 2 and a 3.5-day span as 4.
            int days = Convert.ToInt32(zeitDifferenz.TotalDays);
            #endregion
            #region DataTable erstellen

            string strAnzahl = "Anzahl";
            string strMittel = "Mittel";
            string strMax = "Max";
            DataTable datenSet = new DataTable();

            datenSet.Columns.Add("AbschnittStart", typeof(DateTime));
            datenSet.Columns.Add("AbschnittStop", typeof(DateTime));

            // Six class columns plus Gesamt for each measure. The vehicleClass values in the
            // section data must match these suffixes.
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse1", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse2", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse3", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse4", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse5", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Fahrzeugklasse6", typeof(int));
            datenSet.Columns.Add(strAnzahl + "Gesamt", typeof(int));

            datenSet.Columns.Add(strMittel + "Fahrzeugklasse1", typeof(int));
            datenSet.Columns.Add(strMittel + "Fahrzeugklasse2", typeof(int));
            datenSet.Columns.Add(strMittel + "Fahrzeugklasse3", typeof(int));
            datenSet.Columns.Add(strMittel + "Fahrzeugklasse4", typeof(int));
            datenSet.Columns.Add(strMittel + "Fahrzeugklasse5", typeof(int));
            datenSet.Columns.Add(strMittel + "Fahrzeugklasse6", typeof(int));
            datenSet.Columns.Add(strMittel + "Gesamt", typeof(int));

            datenSet.Columns.Add(strMax + "Fahrzeugklasse1", typeof(int));
            datenSet.Columns.Add(strMax + "Fahrzeugklasse2", typeof(int));
            datenSet.Columns.Add(strMax + "Fahrzeugklasse3", typeof(int));
            datenSet.Columns.Add(strMax + "Fahrzeugklasse4", typeof(int));
            datenSet.Columns.Add(strMax + "Fahrzeugklasse5", typeof(int));
            datenSet.Columns.Add(strMax + "Fahrzeugklasse6", typeof(int));
            datenSet.Columns.Add(strMax + "Gesamt", typeof(int));

            datenSet.Columns.Add("V85", typeof(int));
            datenSet.Columns.Add("V10", typeof(int));

            #region Rows hinzufügen
            // i runs up to days inclusive, so the grid has days + 1 days of five rows each: from
            // the 1st at midnight to the 3rd at midnight gives 2 days, so 3 days and 15 rows.
            for (int i = 0; i <= days; i++)
            {
                for (int j = 0; j <= kombinationenInterval.Count - 1; j++)
                {
                    DataRow row = datenSet.NewRow();
                    // The window starts at its hour on the current day; the time of day of
                    // datumAuswahlStart is dropped.
                    DateTime abschnittStart = new DateTime(auswertungsstart.Year, auswertungsstart.Month, auswertungsstart.Day, kombinationenInterval.ElementAt(j).ElementAt(0), 00, 00);
                    // The end is built as the last second of the hour before and then moved on by
                    // one second, because DateTime rejects hour 24. For the 19 to 24 window this
                    // gives 23:59:59, stored as midnight of the next day.
                    DateTime abschnittStop = new DateTime(auswertungsstart.Year, auswertungsstart.Month, auswertungsstart.Day, kombinationenInterval.ElementAt(j).ElementAt(1) - 1, 59, 59);
                    row["AbschnittStart"] = abschnittStart;
                    row["AbschnittStop"] = abschnittStop.AddSeconds(1);

                    // Every count, mean and maximum starts at 0, so windows without data show
                    // zeros.
                    row[strAnzahl + "Fahrzeugklasse1"] = 0;
                    row[strAnzahl + "Fahrzeugklasse2"] = 0;
                    row[strAnzahl + "Fahrzeugklasse3"] = 0;
                    row[strAnzahl + "Fahrzeugklasse4"] = 0;
                    row[strAnzahl + "Fahrzeugklasse5"] = 0;
                    row[strAnzahl + "Fahrzeugklasse6"] = 0;
                    row[strAnzahl + "Gesamt"] = 0;

                    row[strMittel + "Fahrzeugklasse1"] = 0;
                    row[strMittel + "Fahrzeugklasse2"] = 0;
                    row[strMittel + "Fahrzeugklasse3"] = 0;
                    row[strMittel + "Fahrzeugklasse4"] = 0;
                    row[strMittel + "Fahrzeugklasse5"] = 0;
                    row[strMittel + "Fahrzeugklasse6"] = 0;
                    row[strMittel + "Gesamt"] = 0;

                    row[strMax + "Fahrzeugklasse1"] = 0;
                    row[strMax + "Fahrzeugklasse2"] = 0;
                    row[strMax + "Fahrzeugklasse3"] = 0;
                    row[strMax + "Fahrzeugklasse4"] = 0;
                    row[strMax + "Fahrzeugklasse5"] = 0;
                    row[strMax + "Fahrzeugklasse6"] = 0;
                    row[strMax + "Gesamt"] = 0;

                    row["V85"] = 0;
                    row["V10"] = 0;
                    datenSet.Rows.Add(row);
                }
                // Nächster Tag
                auswertungsstart = auswertungsstart.AddDays(1);
            }
            #endregion

            #region Daten einfügen
            // Each datasheet covers one day. tage is its rounded distance in days from the
            // selection start, and section j goes to row tage * 5 + j: a day two days after the
            // start puts its fourth section on row 13. A day before the start or past the grid
            // gives an index outside the rows and throws.
            for (int i = 0; i <= lDatasheetCallerenII.Count - 1; i++)
            {
                DatasheetCallerenII callerenDatasheet = lDatasheetCallerenII.ElementAt(i);
                // Differenz zum anfang in Tage umrechnen

                TimeSpan zeitDifferenzDatensatz = callerenDatasheet.day - datumAuswahlStart;
                int tage = Convert.ToInt32(zeitDifferenzDatensatz.TotalDays);
                for (int j = 0; j <= callerenDatasheet.lSections.Count - 1; j++)
                {
                    DatasheetCallerenII.DatasheetCallerenIIOneSection callerenDatasheetDetail = callerenDatasheet.lSections.ElementAt(j);
                    // A scratch row that is never added; only its ItemArray is copied onto the
                    // grid row. Columns it leaves unset stay DBNull, and the copy carries them
                    // into the grid, replacing the zeros there.
                    DataRow row = datenSet.NewRow();
                    row["AbschnittStart"] = callerenDatasheetDetail.abschnittStart;
                    row["AbschnittStop"] = callerenDatasheetDetail.abschnittStop;
                    // Only the first sequence of each section is read. Each vehicle's vehicleClass
                    // is appended to Anzahl, Mittel and Max to form the column name, so it must be
                    // one of the suffixes above, such as Fahrzeugklasse3 or Gesamt, or the column
                    // lookup throws.
                    for (int k = 0; k <= callerenDatasheetDetail.lSequenceCallerenII.First().vehicles.Count - 1; k++)
                    {
                        SequenceCallerenII.SequenceVehicle classDetail = callerenDatasheetDetail.lSequenceCallerenII.First().vehicles.ElementAt(k);
                        row[strAnzahl + classDetail.vehicleClass] = classDetail.anzahl;
                        row[strMittel + classDetail.vehicleClass] = classDetail.mid;
                        row[strMax + classDetail.vehicleClass] = classDetail.max;
                    }
                    // V85 and V10 come from the last vehicle entry of that sequence.
                    row["V85"] = callerenDatasheetDetail.lSequenceCallerenII.First().vehicles.Last().v85;
                    row["V10"] = callerenDatasheetDetail.lSequenceCallerenII.First().vehicles.Last().v10;
                    // Einfügen in DataTable
                    datenSet.Rows[tage * kombinationenInterval.Count + j].ItemArray = row.ItemArray;
                }
            }
            #endregion
            #endregion

            return datenSet;
        }


        /// <summary>
        /// Turns the vehicle entries of the last sequence into one row each, in their order. An
        /// empty vehicle list gives an empty table, and an empty sequence list makes Last throw.
        /// </summary>
        public static DataTable erstelleInfoTable(List<SequenceCallerenII> lSequenceCallerenII)
        {
            List<SequenceCallerenII.SequenceVehicle> vehicles = lSequenceCallerenII.Last().vehicles;
            DataTable infoTable = new DataTable();
            infoTable.Columns.Add("Anzahl", typeof(int));
            infoTable.Columns.Add("Vd", typeof(double));
            infoTable.Columns.Add("Vmax", typeof(int));
            infoTable.Columns.Add("V85", typeof(int));
            infoTable.Columns.Add("V50", typeof(int));
            infoTable.Columns.Add("V30", typeof(int));
            infoTable.Columns.Add("V10", typeof(int));

            for (int i = 0; i <= vehicles.Count - 1; i++)
            {
                // Just before the final entry, a row with only Anzahl set to 0 is inserted and its
                // other columns stay DBNull. So n entries give n + 1 rows: with 7 entries, rows 0
                // to 5 hold the first six, row 6 is the filler and row 7 is the last entry.
                if (i == vehicles.Count - 1)
                {
                    var row0 = infoTable.NewRow();
                    row0["Anzahl"] = 0;
                    infoTable.Rows.Add(row0);
                }
                SequenceCallerenII.SequenceVehicle vehicleInfo = vehicles.ElementAt(i);
                var row = infoTable.NewRow();
                row["Anzahl"] = vehicleInfo.anzahl;
                row["Vd"] = vehicleInfo.mid;
                row["Vmax"] = vehicleInfo.max;
                row["V85"] = vehicleInfo.v85;
                row["V50"] = vehicleInfo.v50;
                row["V30"] = vehicleInfo.v30;
                row["V10"] = vehicleInfo.v10;
                infoTable.Rows.Add(row);
            }
            return infoTable;
        }


        /// <summary>
        /// Builds one row per interval slot from datumAuswahlStart up to, but not including,
        /// datumAuswahlEnde, then copies each sequence entry onto the slot its timestamp falls in.
        /// </summary>
        public static DataTable erstelleVerlaufsTabellen(List<SequenceCallerenII> lSequenceCallerenII, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int intervallAuswertung)
        {
            DateTime auswertungsstart = datumAuswahlStart;
            DataTable velocityTable = new DataTable();
            velocityTable.Columns.Add("Datum", typeof(DateTime));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse1", typeof(int));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse2", typeof(int));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse3", typeof(int));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse4", typeof(int));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse5", typeof(int));
            velocityTable.Columns.Add("AnzahlFahrzeugklasse6", typeof(int));
            velocityTable.Columns.Add("AnzahlGesamt", typeof(int));

            velocityTable.Columns.Add("MittelFahrzeugklasse1", typeof(int));
            velocityTable.Columns.Add("MittelFahrzeugklasse2", typeof(int));
            velocityTable.Columns.Add("MittelFahrzeugklasse3", typeof(int));
            velocityTable.Columns.Add("MittelFahrzeugklasse4", typeof(int));
            velocityTable.Columns.Add("MittelFahrzeugklasse5", typeof(int));
            velocityTable.Columns.Add("MittelFahrzeugklasse6", typeof(int));
            velocityTable.Columns.Add("MittelGesamt", typeof(int));

            velocityTable.Columns.Add("MaxFahrzeugklasse1", typeof(int));
            velocityTable.Columns.Add("MaxFahrzeugklasse2", typeof(int));
            velocityTable.Columns.Add("MaxFahrzeugklasse3", typeof(int));
            velocityTable.Columns.Add("MaxFahrzeugklasse4", typeof(int));
            velocityTable.Columns.Add("MaxFahrzeugklasse5", typeof(int));
            velocityTable.Columns.Add("MaxFahrzeugklasse6", typeof(int));
            velocityTable.Columns.Add("MaxGesamt", typeof(int));

            velocityTable.Columns.Add("V85", typeof(int));
            velocityTable.Columns.Add("V50", typeof(int));
            velocityTable.Columns.Add("V30", typeof(int));
            velocityTable.Columns.Add("V10", typeof(int));

            #region DataTable erstellen

            // intervallAuswertung must be positive: with zero or less the time never passes the
            // end and the loop does not finish. From 00:00 to 02:00 at 15 minutes it makes 8 rows,
            // 00:00 to 01:45, and a partial last interval still gets a row.
            while (auswertungsstart < datumAuswahlEnde)
            {
                var row = velocityTable.NewRow();
                row["Datum"] = auswertungsstart;
                // Alle Einträge auf 0 setzen
                row["AnzahlFahrzeugklasse1"] = 0;
                row["AnzahlFahrzeugklasse2"] = 0;
                row["AnzahlFahrzeugklasse3"] = 0;
                row["AnzahlFahrzeugklasse4"] = 0;
                row["AnzahlFahrzeugklasse5"] = 0;
                row["AnzahlFahrzeugklasse6"] = 0;
                row["AnzahlGesamt"] = 0;

                // Only the Anzahl columns are zeroed; in an empty slot the Mittel, Max and V
                // columns stay DBNull.
                velocityTable.Rows.Add(row);
                // um die Intervalllänge erhöhen
                auswertungsstart = auswertungsstart.AddMinutes(Convert.ToDouble(intervallAuswertung));
            }

            #endregion

            // Werte auslesen und einfügen
            #region Einträge einfügen

            for (int j = 0; j <= lSequenceCallerenII.Count - 2; j++)
            {
                // The loop stops one entry short, so the last sequence entry is not placed here;
                // erstelleInfoTable reads that entry instead.
                SequenceCallerenII callerenVelocity = lSequenceCallerenII.ElementAt(j);
                // The cast applies to the minutes before the integer division, so the index is
                // whole minutes since the start divided by the interval. An entry at 01:20 with a
                // 15-minute interval goes to 80 / 15 = 5, the 01:15 slot. An index at or past the
                // row count throws, so entries must lie inside the window.
                var spalte = (int)(callerenVelocity.date - datumAuswahlStart).TotalMinutes / intervallAuswertung;
                var row = velocityTable.NewRow();

                // Datum takes the entry's own time, which replaces the slot's start time when the
                // row is copied.
                row["Datum"] = callerenVelocity.date;
                // Every vehicle entry except the last maps to class columns 1, 2, 3 and so on, so
                // there can be at most six of them; the last entry fills the Gesamt and V columns.
                for (int k = 0; k <= callerenVelocity.vehicles.Count - 2; k++)
                {
                    SequenceCallerenII.SequenceVehicle vehicle = callerenVelocity.vehicles.ElementAt(k);
                    row["AnzahlFahrzeugklasse" + (k + 1)] = vehicle.anzahl;
                    // Mean and maximum are set only for classes that have vehicles. With anzahl 0
                    // they stay DBNull, while the Gesamt mean and maximum are copied whatever the
                    // count.
                    if (vehicle.anzahl > 0)
                    {
                        row["MittelFahrzeugklasse" + (k + 1)] = vehicle.mid;
                        row["MaxFahrzeugklasse" + (k + 1)] = vehicle.max;
                    }

                }
                row["AnzahlGesamt"] = callerenVelocity.vehicles.Last().anzahl;
                row["MittelGesamt"] = callerenVelocity.vehicles.Last().mid;
                row["MaxGesamt"] = callerenVelocity.vehicles.Last().max;

                row["V85"] = callerenVelocity.vehicles.Last().v85;
                row["V50"] = callerenVelocity.vehicles.Last().v50;
                row["V30"] = callerenVelocity.vehicles.Last().v30;
                row["V10"] = callerenVelocity.vehicles.Last().v10;

                // This overwrites the whole slot row, so two entries in the same slot do not add
                // up: the later one in the list replaces the earlier.
                velocityTable.Rows[spalte].ItemArray = row.ItemArray;
            }
            #endregion
            return velocityTable;
        }


        /// <summary>
        /// One row per frequency entry, with Bereich as text. All vehicle counts but the last go to
        /// Fahrzeugklasse1 onward, and the last goes to Gesamt. With fewer than six class entries
        /// the remaining class columns stay DBNull; more than six make the column lookup throw, and
        /// an empty vehicle list makes Last throw.
        /// </summary>
        public static DataTable erstelleFrequenzTabellen(List<FrequencyCallerenII> lFrequencyCallerenII)
        {
            DataTable frequenzTable = new DataTable();
            frequenzTable.Columns.Add("Bereich", typeof(string));
            frequenzTable.Columns.Add("Fahrzeugklasse1", typeof(int));
            frequenzTable.Columns.Add("Fahrzeugklasse2", typeof(int));
            frequenzTable.Columns.Add("Fahrzeugklasse3", typeof(int));
            frequenzTable.Columns.Add("Fahrzeugklasse4", typeof(int));
            frequenzTable.Columns.Add("Fahrzeugklasse5", typeof(int));
            frequenzTable.Columns.Add("Fahrzeugklasse6", typeof(int));
            frequenzTable.Columns.Add("Gesamt", typeof(int));


            #region DataTable erstellen

            for (int j = 0; j <= lFrequencyCallerenII.Count - 1; j++)
            {
                FrequencyCallerenII frequencyCalleren = lFrequencyCallerenII.ElementAt(j);
                DataRow row = frequenzTable.NewRow();
                row["Bereich"] = frequencyCalleren.bereich;
                for (int i = 0; i <= frequencyCalleren.vehicles.Count - 2; i++)
                {
                    FrequencyCallerenII.VehicleClass classCount = frequencyCalleren.vehicles.ElementAt(i);
                    row["Fahrzeugklasse" + (i + 1)] = classCount.count;
                }
                row["Gesamt"] = frequencyCalleren.vehicles.Last().count;
                frequenzTable.Rows.Add(row);
            }
            #endregion
            return frequenzTable;
        }

        /// <summary>
        /// Decodes a Base64 string into a GDI+ image. Null input throws ArgumentNullException and
        /// text that is not Base64 throws FormatException; the caller's catch handles both.
        /// </summary>
        private static Image StringToImage(string imageString)
        {
            byte[] imageBytes = Convert.FromBase64String(imageString);
            // The stream is not disposed here, because an image loaded by Image.FromStream needs
            // its stream open for as long as the image is used.
            MemoryStream stream = new MemoryStream(imageBytes);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Scales the image to the given height in pixels and keeps the aspect ratio. The source
        /// image, a decoded logo, is released.
        /// </summary>
        private static Image resizeImage(Image imgToResize, int height)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            // The scale factor comes from the target height: a 400 by 200 logo at height 50 gives
            // 0.25 and a 100 by 50 result. The casts cut off fractions, so a width of 333 at
            // factor 0.5 becomes 166.
            float heightFaktor = (float)height / sourceHeight;

            int destWidth = (int)(sourceWidth * heightFaktor);
            int destHeight = (int)(sourceHeight * heightFaktor);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            imgToResize.Dispose();

            return b;
        }
        /// <summary>
        /// With ThreadStatic, the initializer runs only once, on the thread that first touches the
        /// class, so any other thread sees null until the field is assigned there.
        /// erstelleAuswertungenServer assigns the field before reading it, so its calls do not
        /// depend on the initializer.
        /// </summary>
        [ThreadStatic]
        private static string selectedLanguage = "Deutsch";
    }
}
