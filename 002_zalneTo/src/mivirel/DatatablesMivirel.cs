using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.Specialized;


using zalneTo;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Holds the tables and values for one report run; it is filled only by erstelleDatatables.
    /// </summary>
    public class DatatablesMivirel_JSON
    {
        // beinhaltet die einfache Datatabellen für die SpeedChart-Methode

        /// <summary>
        /// eine 1;1 Kopie der originalen Datatabelle aus dem Mivirel-Gerät
        /// bereits gefilter zur direction und zeitraum
        /// uhrzeit auf intervallgrenzen gerundet
        /// </summary>
        public DataTable dtMivirelCopy { get; set; }

        /// <summary>
        /// dt für die Sequenzdarstellung
        /// </summary>
        public DataTable dtSequence { get; set; }

        /// <summary>
        /// frequency im Aufkommen für das Balkendiagramm
        /// </summary>
        public DataTable dtFrequency { get; set; }

        /// <summary>
        /// Angabe der gemessenen Geschwindigkeiten, sortiert nach Aufkommen unabhängig vom Intervall
        /// </summary>
        public DataTable dtVelocity { get; set; }
        
        /// <summary>
        /// eine Liste aus doubles wie die Mittelwerte der Sequenzen/Goppel, Timagraph-Wert etc.
        /// </summary>
        public List<double> listInfobox { get; set; }


        /// <summary>
        /// Templatewerte für den Export
        /// </summary>
        public DataTable dtMessort { get; set; }
    }


    /// <summary>
    /// Turns the raw measurement table and the report options into the tables for the speed report.
    /// </summary>
    public static class DatatablesMivirel
    {
        /// <summary>
        /// Shared static state: every call overwrites the language, so concurrent calls with
        /// different languages affect each other.
        /// </summary>
        private static string selectedlanguage = "English";
        private static Übersetzter translator = new Übersetzter();



        // methode um events und graphs zu erstellen
        public static DatatablesMivirel_JSON erstelleDatatables(mivirel3003_JSON übergabeVariabeln)
        {
            DatatablesMivirel_JSON datatables = new DatatablesMivirel_JSON();

            // gefilterter Datatabelle
            DataTable dt = new DataTable();

            // für Zeitintervall-Filterung
            dt = übergabeVariabeln.dtRAW;
            DateTime datumAuswahlStart = übergabeVariabeln.datumAuswahlStart;
            DateTime datumAuswahlEnde = übergabeVariabeln.datumAuswahlEnde;
            int intervallAuswertung = übergabeVariabeln.intervallAuswertung; // int min

            // für Geschwindigkeits-Intervalle
            int vonSpeedLimit = Convert.ToInt32(übergabeVariabeln.mingeschwindigkeit);
            int bisSpeedLimit = Convert.ToInt32(übergabeVariabeln.maxgeschwindigkeit);

            // Informationen für globale Unter-Funktionen
            DateTime mindatum = übergabeVariabeln.mindatum;
            DateTime maxdatum = übergabeVariabeln.maxdatum;

            // Stored in the static field for use beyond this call, not only as a local value.
            selectedlanguage = übergabeVariabeln.selectedLanguage;



            //wird nur für die Infobox infobox gebraucht
            decimal percentil = übergabeVariabeln.percentil;
            decimal reichweite = übergabeVariabeln.reichweite;

            //für die Auswahl: für den Timagraph <----------------------M3---------------------->
            decimal messzyklus = übergabeVariabeln.messzyklus;

            // Zeit-Kategorien nicht berücksichtigt
            bool wochentage = übergabeVariabeln.wochentage;
            bool tageszeit = übergabeVariabeln.tageszeit;


            // für Messort-Tabelle im Bericht
            string bearbeiter = übergabeVariabeln.bearbeiter;
            string kommentar = übergabeVariabeln.kommentar;
            string messort = übergabeVariabeln.messort;
            string ankommend = übergabeVariabeln.ankommend;
            string abfahrend = übergabeVariabeln.abfahrend;


            int direction = übergabeVariabeln.direction; // Direction-Filter im ElnoRo 0,1 oder 2
            int tempolimit = Convert.ToInt32(übergabeVariabeln.tempolimit); //elnoro

            StringCollection abschnitte = new StringCollection();
            // Copied into a StringCollection; an empty source list yields an empty collection.
            abschnitte.AddRange(übergabeVariabeln.scAbschnitte.ToArray());

            // Bericht-Beschreibungen Bearbeiter, Mesort, Abschnitt...
            string km_mph = übergabeVariabeln.km_mph;
            // The factor is 3.6 by default and only becomes 2.237 when the unit string is exactly
            // "mph"; any other value keeps the km/h factor.
            double kmh_mph_factor = 3.6;
            if (km_mph == "mph")
            { kmh_mph_factor = 2.237; }


            string selectedOEM = übergabeVariabeln.selectedOEM; // für logoanzeige in
            bool täglicheAuswertung = übergabeVariabeln.täglicheAuswertung;

            //neue sGeschwindigkeitsklassen für das Balkendiagramm
            string sGeschwindigkeitsklassen = übergabeVariabeln.sGeschwindigkeitsklassen;


            // Pfade für logoanzeige in
            // Logo Anordnung: <--Firmenlogo--gui--OEM-->
            string viasislogo = übergabeVariabeln.viasislogo;
            string firmenlogo = übergabeVariabeln.firmenlogo;
            int gui = übergabeVariabeln.gui;



            // relevante Daten für Elnoro aus Datenbank vorfiltern
            // Speed- und Zeit-Limitierungen
            dt = BerechnungenMivirel.filterSpeedDate(dt, vonSpeedLimit, bisSpeedLimit, mindatum, maxdatum);


            // Returns null when no record survives the speed and date filter, so callers must
            // check for null before reading any table.
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            #region DT_Uhrzeit_Runden
            // tatsächliche Uhrzeiten zurücksetzen auf intervallgrenzen
            // str-zeit - diff-zeit-rundung -> neue date-zeit
            DataTable dtMivirelCopy = BerechnungenMivirel.uhrzeitRunden(dt, intervallAuswertung);
            #endregion




            //zu übergebenen Intervall zur Auswertung Sequenzen erstellen in eine Tabelle
            datatables.dtSequence = createSequenceDT(dtMivirelCopy, datumAuswahlStart, datumAuswahlEnde, reichweite, percentil, intervallAuswertung, direction, messzyklus, kmh_mph_factor);


            //frequency im Aufkommen für das Balkendiagramm
            datatables.dtFrequency = createFrequencyDT(dtMivirelCopy, datumAuswahlStart, datumAuswahlEnde, sGeschwindigkeitsklassen, direction);

            // NICHT ÜBER DEN INTERVALL: (intervallAuswertung); sondern Gesamt messung
            //Geschwindigkeiten im Aufkommen ermitteln für Datagrid View 
            datatables.dtVelocity = createVerlocityDT(dtMivirelCopy, datumAuswahlStart, datumAuswahlEnde, direction);

            //Infobox Werte
            datatables.listInfobox = createInfoboxList(dtMivirelCopy, datatables.dtSequence, datumAuswahlStart, datumAuswahlEnde, tempolimit, direction, percentil);


            //M3 SpecialNotes: OEM, Bearbeiter, Messort, Kommentar, Ankommend-Abfahrend
            datatables.dtMessort = createMessortDT(bearbeiter, kommentar, messort, ankommend, abfahrend);


            // The rounded copy is returned as well, so callers see the same rows the tables were
            // derived from.
            datatables.dtMivirelCopy = dtMivirelCopy;


            return datatables;

        }




        #region createSequenceDT

        //V10: Sequenzerstellung
        static DataTable createSequenceDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, decimal reichweite, decimal percentil, int intervallAuswertung, int direction, decimal messzyklus, double kmh_mph_factor)
        {
            DataTable dtSequence = new DataTable();

            // Direction 0 and 1 select one driving direction, 2 selects both; any other value
            // skips the first step, and the empty table is passed on to createSequenceFinalDT.
            if (direction == 0)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("Richtung = 0 ", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else
            if (direction == 1)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("Richtung = 1 ", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }
            else
            if (direction == 2)
            {
                dtSequence = BerechnungenMivirel.createSequenceDT(dt.Select("", "Datum"), reichweite, percentil, messzyklus, kmh_mph_factor);
            }

            //neue dt mit Interval-Rows und richtig gefüllt
            dtSequence = BerechnungenMivirel.createSequenceFinalDT(dtSequence, datumAuswahlStart, datumAuswahlEnde, intervallAuswertung);
            return dtSequence;

        }

        #endregion



        static DataTable createFrequencyDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, string sGeschwindigkeitsklassen, int direction)
        {
            DataTable dtFrequency = new DataTable();

                // Class bounds always begin at 1 and end at 1000, with the parsed values in
                // between; for "30,50,70,x" the list becomes 1,30,50,70,1000.
                List<int> klassen = new List<int>();
                klassen.Add(1);
                string[] klassenarray = sGeschwindigkeitsklassen.Split(',');
                // Every entry except the last is parsed as a class bound, so the last
                // comma-separated value is never read; a non-numeric entry among the parsed ones
                // throws here.
                for (int i = 0; i <= klassenarray.Count() - 2; i++)
                {
                    klassen.Add(Convert.ToInt32(klassenarray.ElementAt(i)));
                }
                klassen.Add(1000);



            // Same direction rule as the sequence table; any other value returns an empty table
            // without columns.
            if (direction == 0)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("Richtung = 0 ", "Datum"), klassen);
            }
            else
            if (direction == 1)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("Richtung = 1 ", "Datum"), klassen);
            }
            else
            if (direction == 2)
            {
                dtFrequency = BerechnungenMivirel.createFrequencyDT(dt.Select("", "Datum"), klassen);
            }

            return dtFrequency;
        }



        //Geschwindigkeiten im Aufkommen ermitteln für GridView 
        //NICHT ÜBER DEN INTERVALL: (intervallAuswertung); sondern Gesamt messung
        static DataTable createVerlocityDT(DataTable dt, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int direction)
        {
            //Anzahl der Messungen pro geschwindigkeit aus RAW ermitteln         
            DataTable tempvDT = new DataTable();
            tempvDT.Columns.Add("Geschwindigkeit", typeof(int));
            tempvDT.Columns.Add("Anzahl", typeof(double));


            List<int> qvList = new List<int>();

            DataRow[] drList = new DataRow[0];

            // With a direction other than 0, 1 or 2 the row array stays empty and the result is a
            // table with columns but no rows.
            if (direction == 0)
            {
                drList = dt.Select("Richtung = 0", "Geschwindigkeit");
            }
            else
            if (direction == 1)
            {
                drList = dt.Select("Richtung = 1", "Geschwindigkeit");
            }
            else
            if (direction == 2)
            {
                drList = dt.Select("", "Geschwindigkeit");
            }


            // Gefilter geordnete Velocity-Liste - 1mal
            for (int l = 0; l < drList.Count(); l++)
            {
                qvList.Add(Convert.ToInt32(drList.ElementAt(l)["Geschwindigkeit"]));
            }
            // The rows are already ordered by speed; the sort still matters because GroupBy keeps
            // first-occurrence order, which makes the rows come out in ascending speed.
            qvList.Sort();


            //Tabelleerstellung
            foreach (var group in qvList.GroupBy(j => j))
            {
                DataRow qvrow = tempvDT.NewRow();

                qvrow["Geschwindigkeit"] = group.Key;
                qvrow["Anzahl"] = group.Count();

                tempvDT.Rows.Add(qvrow);
            }


            return tempvDT;
        }



        //Infobox Werte erstellen
        //Zeitraum und Direction-Filter von StartEnde
        static List<double> createInfoboxList(DataTable dt, DataTable dtSequence, DateTime datumAuswahlStart, DateTime datumAuswahlEnde, int tempolimit, int direction, decimal wählbaresPercentil)
        {
            //Infobox Werte erstellen
            return BerechnungenMivirel.createChartInfoList(dt, dtSequence, datumAuswahlStart, datumAuswahlEnde, tempolimit, direction, wählbaresPercentil);
        }


        /// <summary>
        /// A one-row table whose column order must match the index writes below.
        /// </summary>
        static DataTable createMessortDT(string bearbeiter, string kommentar, string messort, string ankommend, string abfahrend)
        {
            //M3 SpecialNotes: Bearbeiter, Mesort, Kommentar, Ankommend-Abfahrend
            DataTable quickmeasureDT = new DataTable()
            {
                Columns =
                    {
                        { "Bearbeiter", typeof(string)},
                        { "Kommentar", typeof(string)},
                        { "Messort", typeof(string)},
                        { "Ankommend", typeof(string)},
                        { "Abfahrend", typeof(string)},
                                     }
            };

            DataRow durow = quickmeasureDT.NewRow();

            // Indices 0 to 4 follow the column order Bearbeiter, Kommentar, Messort, Ankommend,
            // Abfahrend.
            durow[0] = bearbeiter;
            durow[1] = kommentar;
            durow[2] = messort;
            durow[3] = ankommend;
            durow[4] = abfahrend;
            quickmeasureDT.Rows.Add(durow);

            return quickmeasureDT;
        }

    }
}
