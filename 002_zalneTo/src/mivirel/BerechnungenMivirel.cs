using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Globalization;

namespace zalneTo.mivirel
{
    /// <summary>
    /// All methods in this class are static and keep no state. Every table they build uses the same
    /// German column names, and callers select on those names, so a renamed column breaks every
    /// later Select or indexer that uses it.
    /// </summary>
    public static class BerechnungenMivirel
    {
        // In dieser Klasse sind die wichtigsten (4-Block) Berechnungsmethoden enthalten. Dazu gehören die Berechnungen zur Uhrzeit, Datum, Wochentag, Häufigkeiten etc.

        // Diese Methode rundet die Uhrzeiten auf die gewünschten Intervallzeiten.
        // dt = die Datatable, die umgerechnet werden soll
        // Intervall: z.B. alle 5 Minuten, alle 10 Minuten etc. Also 5 oder 10
        public static DataTable uhrzeitRunden(DataTable dt, int intervallAuswertung)
        {
            // Für den Tag
            int Tag = 0;
            // The day counter "Tag" is measured from midnight of the first row's date, so the
            // first row must be the earliest day. Example: the first row on the 3rd and a row on
            // the 5th gives Tag = 3.
            DateTime tageszahl = (DateTime)dt.Rows[0]["Datum"]; // Das erste Datum
            tageszahl = new DateTime(tageszahl.Year, tageszahl.Month, tageszahl.Day, 0, 0, 0); // Nur nach Tag nehmen, Zeit löschen

            foreach (DataRow dr in dt.Rows)
            {
                // intvwert walks the upper bounds of the buckets (interval, 2*interval, ... up to
                // 60), and intv is the bucket width. Example with 5: bounds 5, 10, ..., 60, and
                // minute 7 lands in [5, 10).
                int intvwert = intervallAuswertung;
                int intv = intervallAuswertung;
                DateTime dtime = (DateTime)dr["Datum"];
                TimeSpan ts = new TimeSpan(0, intervallAuswertung, 0);

                // A minute is matched only if it falls below the last bound that is still <= 60.
                // With an interval that does not divide 60, for example 7, the last bound is 56,
                // so minutes 56 to 59 match no bucket and those rows keep their original Datum,
                // Uhrzeit and Tag.
                while (intvwert <= 60)
                {
                    // Wenn die Minute in den Intervallen enthalten ist
                    if ((intvwert - intv <= dtime.Minute) && dtime.Minute < intvwert)
                    {
                        // Hat gepasst, also Uhrzeit mit den runden Minuten neu erstellen
                        DateTime newDatum = new DateTime(dtime.Year, dtime.Month, dtime.Day, dtime.Hour, intvwert - intv, 0);

                        // Jetzt den Zähler berechnen und die Spalten bearbeiten
                        Tag = (newDatum - tageszahl).Days + 1;
                        // Seconds are dropped along with the minute remainder. Example: interval
                        // 5, 13:07:42 becomes 13:05:00.
                        dr["Datum"] = newDatum;
                        // Parsing the long time string keeps only the time of day. DateTime.Parse
                        // gives it the current date, so all Uhrzeit values from one run share the
                        // same date and can be compared and grouped by time alone.
                        dr["Uhrzeit"] = DateTime.Parse(newDatum.ToLongTimeString());
                        dr["Tag"] = Tag;
                        // Only the first matching bucket is applied. The buckets do not overlap,
                        // so at most one can match anyway.
                        break;
                    }

                    intvwert += intv;
                }
            }

            return dt;
        }

        // Diese Methode erstellt aus den Rohdaten eine Datatable für Berechnungen
        // drs = Die Datarows
        // reichweite = Die Reichweite die eigestellt wurde.
        // percentil = Das zu ermittelnde Percentil
        // messzyklus = Messintervall (Aufnahmeintervall der Daten) 
        // kmh_mph_factor = Meilen (0,62) oder KM (1) eingestellt
        public static DataTable createSequenceDT(DataRow[] drs, decimal reichweite, decimal percentil, decimal messzyklus, double kmh_mph_factor)
        {
            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            sequenceDT.Columns.Add("Datum", typeof(DateTime));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));

            // Variablen initialisieren
            DateTime Datumvergleich = new DateTime();
            // Collects the raw speeds of the current group. The list is flushed into a row
            // whenever Datum changes, and once more after the loop for the last group.
            List<int> speeded = new List<int>();

            // Wenn mindestens eine Datenzeile in DrS gefunden wurde
            if (drs.Count() > 0)
            {
                // Das erste Datum
                Datumvergleich = (DateTime)drs.ElementAt(0)["Datum"];

                // Die Liste mit den Zeilen durchlaufen
                for (int j = 0; j < drs.Count(); j++)
                {
                    // Den Spaltenwert mit dem Wert der Vorgänger-Zeile vergleichen
                    DateTime Newdatum = (DateTime)drs.ElementAt(j)["Datum"];

                    // Wenn der Datumswert des letzten Durchlaufes nicht gleich ist, den gesammelten Geschwindigkeitswert verarbeiten.
                    if (Newdatum != Datumvergleich)
                    {
                        // Wenn Geschwindigkeitswerte gesammelt wurden
                        if (speeded.Count != 0)
                        {
                            // Und Datenzeile hinzufügen
                            speeded.Sort();

                            // The same row-building steps follow again after the loop for the
                            // final group. Any change to the statistics here has to be made in
                            // both places.
                            DataRow seqrow = sequenceDT.NewRow();
                            seqrow["Datum"] = Datumvergleich; // Das Datum hinzufügen
                            seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen

                            // Anzahl der Fahrzeuge berechnen
                            // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                            double dblavg = speeded.Average() / kmh_mph_factor;

                            // The division is done in decimal before converting, so fractional
                            // cycles survive. Example: 500 ms gives 0.5 s.
                            double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                            // Die Anzahl der Fahrzeuge
                            double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                            // Estimated vehicles = readings / (reichweite / average speed / cycle
                            // seconds). Example: reichweite 50, average 36 with factor 1, cycle
                            // 1000 ms gives 50 / 36 / 1 ≈ 1.389, and 10 readings / 1.389 ≈ 7.2,
                            // which becomes 7. Convert.ToInt32 rounds half to even.
                            int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                            // A group with at least one reading always counts as at least one
                            // vehicle, even when the estimate rounds to 0.
                            if (fahrzeuge == 0)
                                fahrzeuge = 1;
                            seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                            // The average is a double but the column is typed int, so the stored
                            // value is rounded by the column conversion.
                            seqrow["Mid"] = speeded.Average(); // Durchschnitt
                            seqrow["Max"] = speeded.Max(); // Max

                            // Hier wird nur die neue Zeile gefüllt
                            int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                            // The index is never negative for a non-empty group and a percentile
                            // from 0 to 100, so in this method all four percentile columns are
                            // always filled.
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.3);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V30"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V50"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V85"] = speeded.ElementAt(vPerformance1);
                            }

                            sequenceDT.Rows.Add(seqrow);

                        }

                        // Liste zurücksetzen
                        speeded.Clear();

                        // Den aktuellen Wert in die Liste hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }
                    else
                    {
                        // Der Datum ist gleich, daher dem Geschwindigkeitswert hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }


                    // Den Datumswert zurückspeichern
                    Datumvergleich = Newdatum;
                }

                // Prüfen, ob ein Verkehr gezählt wurde und dann die letzte Zeile zusätzlich zur Tabelle hinzufügen.
                if (speeded.Count != 0)
                {
                    // Und Datenzeile hinzufügen
                    speeded.Sort();

                    DataRow seqrow = sequenceDT.NewRow();
                    seqrow["Datum"] = Datumvergleich; // Das Datum hinzufügen
                    seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen


                    // Anzahl der Fahrzeuge berechnen
                    // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                    double dblavg = speeded.Average() / kmh_mph_factor;
                    double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                    // Die Anzahl der Fahrzeuge
                    double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                    int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                    if (fahrzeuge == 0)
                        fahrzeuge = 1;
                    seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                    seqrow["Mid"] = speeded.Average(); // Durchschnitt
                    seqrow["Max"] = speeded.Max(); // Max

                    // Hier wird nur die neue Zeile gefüllt
                    int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.30);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V30"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V50"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V85"] = speeded.ElementAt(vPerformance1);
                    }

                    sequenceDT.Rows.Add(seqrow);

                
                }
            }
        
          

            // Rows appear in input order, and timestamps without readings are absent.
            // createSequenceFinalDT fills those gaps.
            return sequenceDT;
        }

        // Fügt fehlende Zeiten (Datum) hinzu, die existieren müssen, die aber kein Wert haben.
        // dt = Die Quell-Datatable 
        // datedurchlaufstart = Das Anfangsdatum
        // datedurchlaufende = Das Enddatum
        // intervallAuswertung = das Intervall (z.B. alle 5 Minuten)
        public static DataTable createSequenceFinalDT(DataTable dt, DateTime datedurchlaufstart, DateTime datedurchlaufende, int intervallAuswertung)
        {
            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            sequenceDT.Columns.Add("Datum", typeof(DateTime));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));

            // Example: start 08:00, end 09:00, interval 15 gives 08:00, 08:15, 08:30 and 08:45.
            // 09:00 is not included.
            for (DateTime d = datedurchlaufstart; d < datedurchlaufende; d = d.AddMinutes(intervallAuswertung))
            {
                DataRow seqRow = sequenceDT.NewRow();
                seqRow["Datum"] = d;
                seqRow["Anzahl der Geschwindigkeitswerte"] = 0;
                seqRow["Anzahl der Fahrzeuge"] = 0;

                // The filter builds a date literal from d.ToString() in the current culture.
                // Values are copied only when exactly one source row has this timestamp, so
                // duplicate timestamps in dt are treated like a gap.
                if (dt.Select("Datum = '" + d.ToString() + "'").Length == 1)
                {
                    seqRow["Anzahl der Geschwindigkeitswerte"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["Anzahl der Geschwindigkeitswerte"];
                    seqRow["Anzahl der Fahrzeuge"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["Anzahl der Fahrzeuge"];
                    seqRow["Max"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["Max"];
                    seqRow["Mid"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["Mid"];

                    seqRow["V85"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["V85"];
                    seqRow["V50"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["V50"];
                    seqRow["V30"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["V30"];
                    seqRow["V10"] = dt.Select("Datum = '" + d.ToString() + "'").ElementAt(0)["V10"];
                }

                sequenceDT.Rows.Add(seqRow);
            }



            return sequenceDT;
        }

        // Diese Methode erstellt aus den Rohdaten eine Datatable für Berechnungen
        // drs = Die Datarows
        // reichweite = Die Reichweite die eigestellt wurde.
        // percentil = Das zu ermittelnde Percentil
        // messzyklus = Messintervall (Aufnahmeintervall der Daten) 
        // kmh_mph_factor = Meilen (0,62) oder KM (1) eingestellt
        public static DataTable createSequenceTimeDT(DataRow[] drs, decimal reichweite, decimal percentil, decimal messzyklus, double kmh_mph_factor)
        {
            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            sequenceDT.Columns.Add("Uhrzeit", typeof(DateTime));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));

            // Variablen initialisieren
            DateTime Datumvergleich = new DateTime();
            List<int> speeded = new List<int>();

            // Wenn mindestens eine Datenzeile in DrS gefunden wurde
            if (drs.Count() > 0)
            {
                // Das erste Datum
                Datumvergleich = DateTime.Parse((string)drs.ElementAt(0)["Uhrzeit"]);

                // Die Liste mit den Zeilen durchlaufen
                for (int j = 0; j < drs.Count(); j++)
                {
                    // Den Spaltenwert mit dem Wert der Vorgänger-Zeile vergleichen
                    DateTime Newdatum = DateTime.Parse((string)drs.ElementAt(j)["Uhrzeit"]);

                    // Wenn der Datumswert des letzten Durchlaufes nicht gleich ist, den gesammelten Geschwindigkeitswert verarbeiten.
                    if (Newdatum != Datumvergleich)
                    {
                        // Wenn Geschwindigkeitswerte gesammelt wurden
                        if (speeded.Count != 0)
                        {
                            // Und Datenzeile hinzufügen
                            speeded.Sort();

                            DataRow seqrow = sequenceDT.NewRow();
                            seqrow["Uhrzeit"] = Datumvergleich; // Das Datum hinzufügen
                            seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen

                            // Anzahl der Fahrzeuge berechnen
                            // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                            double dblavg = speeded.Average() / kmh_mph_factor;

                            double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                            // Die Anzahl der Fahrzeuge
                            double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                            int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                            if (fahrzeuge == 0)
                                fahrzeuge = 1;
                            seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                            seqrow["Mid"] = speeded.Average(); // Durchschnitt
                            seqrow["Max"] = speeded.Max(); // Max

                            // Hier wird nur die neue Zeile gefüllt
                            int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                            // As in createSequenceDT, a percentile index of 0 takes the lowest
                            // value. Example: 2 readings at 30 % gives (2 - 1) * 0.3 = 0.3, which
                            // becomes index 0, so V30 is the lower reading.
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.3);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V30"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V50"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V85"] = speeded.ElementAt(vPerformance1);
                            }

                            sequenceDT.Rows.Add(seqrow);

                        }

                        // Liste zurücksetzen
                        speeded.Clear();

                        // Den aktuellen Wert in die Liste hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }
                    else
                    {
                        // Der Datum ist gleich, daher dem Geschwindigkeitswert hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }


                    // Den Datumswert zurückspeichern
                    Datumvergleich = Newdatum;
                }

                // Prüfen, ob ein Verkehr gezählt wurde und dann die letzte Zeile zusätzlich zur Tabelle hinzufügen.
                if (speeded.Count != 0)
                {
                    // Und Datenzeile hinzufügen
                    speeded.Sort();

                    DataRow seqrow = sequenceDT.NewRow();
                    seqrow["Uhrzeit"] = Datumvergleich; // Das Datum hinzufügen
                    seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen

                    // Anzahl der Fahrzeuge berechnen
                    // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                    double dblavg = speeded.Average() / kmh_mph_factor;
                    double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                    // Die Anzahl der Fahrzeuge
                    double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                    int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                    if (fahrzeuge == 0)
                        fahrzeuge = 1;
                    seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                    seqrow["Mid"] = speeded.Average(); // Durchschnitt
                    seqrow["Max"] = speeded.Max(); // Max

                    // Hier wird nur die neue Zeile gefüllt
                    int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                    // Same index-0 rule as for the groups flushed inside the loop.
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.3);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V30"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V50"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V85"] = speeded.ElementAt(vPerformance1);
                    }

                    sequenceDT.Rows.Add(seqrow);
                }
            }



            return sequenceDT;
        }

        // Diese Methode fügt fehlende Zeiten bzgl Intervall hinzu. (Auch 0 -Zeiten)
        // dt = Die Quell-Datatable (Intervallzeit-Datatable)
        // intervallAuswertung = das Intervall (z.B. alle 5 Minuten)
        public static DataTable createTimeFinalDT(DataTable dt, int intervallAuswertung)
        {
            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            // The fixed date only supplies the clock times 00:00 and 23:59:59. Parsing the long
            // time string moves them to the current date, which matches the Uhrzeit values created
            // by uhrzeitRunden and createSequenceTimeDT when they run on the same day.
            DateTime datedurchlaufstart = new DateTime(2010,1,1,0,0,0);
            datedurchlaufstart = DateTime.Parse(datedurchlaufstart.ToLongTimeString());
            DateTime datedurchlaufende = new DateTime(2010, 1, 1, 23, 59, 59);
            datedurchlaufende = DateTime.Parse(datedurchlaufende.ToLongTimeString());


            sequenceDT.Columns.Add("Uhrzeit", typeof(DateTime));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));

            // The end is 23:59:59, so every slot of the day gets a row. Example: with 5 minutes
            // this gives 00:00 to 23:55, which is 288 rows.
            for (DateTime d = datedurchlaufstart; d <= datedurchlaufende; d = d.AddMinutes(intervallAuswertung))
            {
                DataRow seqRow = sequenceDT.NewRow();
                seqRow["Uhrzeit"] = d;
                seqRow["Anzahl der Geschwindigkeitswerte"] = 0;
                seqRow["Anzahl der Fahrzeuge"] = 0;

                // Matching goes through a culture-formatted literal, and only a single exact match
                // is copied, as in createSequenceFinalDT.
                if (dt.Select("Uhrzeit = '" + d.ToString() + "'").Length == 1)
                {
                    seqRow["Anzahl der Geschwindigkeitswerte"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["Anzahl der Geschwindigkeitswerte"];
                    seqRow["Anzahl der Fahrzeuge"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["Anzahl der Fahrzeuge"];
                    seqRow["Max"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["Max"];
                    seqRow["Mid"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["Mid"];

                    seqRow["V85"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["V85"];
                    seqRow["V50"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["V50"];
                    seqRow["V30"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["V30"];
                    seqRow["V10"] = dt.Select("Uhrzeit = '" + d.ToString() + "'").ElementAt(0)["V10"];
                }

                sequenceDT.Rows.Add(seqRow);
            }



            return sequenceDT;
        }

        // Diese Methode erstellt aus den Rohdaten eine Datatable für Berechnungen
        // drs = Die Datarows
        // reichweite = Die Reichweite die eigestellt wurde.
        // percentil = Das zu ermittelnde Percentil
        // messzyklus = Messintervall (Aufnahmeintervall der Daten) 
        // kmh_mph_factor = Meilen (0,62) oder KM (1) eingestellt
        public static DataTable createSequenceWeekdayDT(DataRow[] drs, decimal reichweite, decimal percentil, decimal messzyklus, double kmh_mph_factor)
        {

            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            sequenceDT.Columns.Add("Wochentag", typeof(DayOfWeek));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));

            // Variablen initialisieren
            DayOfWeek Datumvergleich = DayOfWeek.Sunday;
            List<int> speeded = new List<int>();

            // Wenn mindestens eine Datenzeile in DrS gefunden wurde
            if (drs.Count() > 0)
            {
                // Das erste Datum
                Datumvergleich = (DayOfWeek)Convert.ToInt32(drs.ElementAt(0)["Wochentag"]);

                // Die Liste mit den Zeilen durchlaufen
                for (int j = 0; j < drs.Count(); j++)
                {
                    // Den Spaltenwert mit dem Wert der Vorgänger-Zeile vergleichen
                    int Newdatum = Convert.ToInt32(drs.ElementAt(j)["Wochentag"]);

                    // Wenn der Datumswert des letzten Durchlaufes nicht gleich ist, den gesammelten Geschwindigkeitswert verarbeiten.
                    if (Newdatum != (int)Datumvergleich)
                    {
                        // Wenn Geschwindigkeitswerte gesammelt wurden
                        if (speeded.Count != 0)
                        {
                            // Und Datenzeile hinzufügen
                            speeded.Sort();

                            DataRow seqrow = sequenceDT.NewRow();
                            seqrow["Wochentag"] = Datumvergleich; // Das Datum hinzufügen
                            seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen

                            // Anzahl der Fahrzeuge berechnen
                            // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                            double dblavg = speeded.Average() / kmh_mph_factor;

                            double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                            // Die Anzahl der Fahrzeuge
                            double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                            int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                            if (fahrzeuge == 0)
                                fahrzeuge = 1;
                            seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                            seqrow["Mid"] = speeded.Average(); // Durchschnitt
                            seqrow["Max"] = speeded.Max(); // Max

                            // Hier wird nur die neue Zeile gefüllt
                            int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                            // As in createSequenceTimeDT, a percentile index of 0 takes the
                            // lowest value.
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.3);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V30"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V50"] = speeded.ElementAt(vPerformance1);
                            }

                            vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                            if (vPerformance1 >= 0)
                            {
                                seqrow["V85"] = speeded.ElementAt(vPerformance1);
                            }

                            sequenceDT.Rows.Add(seqrow);

                        }

                        // Liste zurücksetzen
                        speeded.Clear();

                        // Den aktuellen Wert in die Liste hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }
                    else
                    {
                        // Der Datum ist gleich, daher dem Geschwindigkeitswert hinzufügen
                        speeded.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                    }


                    // Den Datumswert zurückspeichern
                    Datumvergleich = (DayOfWeek)Newdatum;
                }

                // Prüfen, ob ein Verkehr gezählt wurde und dann die letzte Zeile zusätzlich zur Tabelle hinzufügen.
                if (speeded.Count != 0)
                {
                    // Und Datenzeile hinzufügen
                    speeded.Sort();

                    DataRow seqrow = sequenceDT.NewRow();
                    seqrow["Wochentag"] = Datumvergleich; // Das Datum hinzufügen
                    seqrow["Anzahl der Geschwindigkeitswerte"] = speeded.Count(); // Anzahl der Geschwindigkeitswerte hinzufügen

                    // Anzahl der Fahrzeuge berechnen
                    // Wir brauchen den Durchschnitt der Geschwindigkeiten im Intervall, da man um die zurückzulegende Strecke zu ermitteln die Reichweite durch die durchschnittliche Geschwindigkeit bzw Zeit teilen muss
                    double dblavg = speeded.Average() / kmh_mph_factor;
                    double messdauer = Convert.ToDouble(messzyklus / 1000); // Messzyklus von Millisekunden in Sekunden

                    // Die Anzahl der Fahrzeuge
                    double fahrzeugzahlrechnung = Convert.ToDouble(reichweite) / dblavg / messdauer;

                    int fahrzeuge = Convert.ToInt32(speeded.Count() / fahrzeugzahlrechnung);
                    if (fahrzeuge == 0)
                        fahrzeuge = 1;
                    seqrow["Anzahl der Fahrzeuge"] = fahrzeuge;

                    seqrow["Mid"] = speeded.Average(); // Durchschnitt
                    seqrow["Max"] = speeded.Max(); // Max

                    // Hier wird nur die neue Zeile gefüllt
                    int vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * (percentil / 100));
                    // Same index-0 rule for the last weekday group.
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V10"] = speeded.ElementAt(vPerformance1); // Wählbares Percentil
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.3);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V30"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.50);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V50"] = speeded.ElementAt(vPerformance1);
                    }

                    vPerformance1 = Convert.ToInt32((speeded.Count() - 1) * 0.85);
                    if (vPerformance1 >= 0)
                    {
                        seqrow["V85"] = speeded.ElementAt(vPerformance1);
                    }

                    sequenceDT.Rows.Add(seqrow);
                   
                }
            }

            return sequenceDT;
        }

        // Diese Methode fügt fehlende Werte (auch 0-Werte) an der Wochentag-Stelle in der DT hinzu
        // dt = Die Ursprungs-Datatable
        public static DataTable createWeekdayFinalDT(DataTable dt)
        {
            // Erstellen der DatenTable
            DataTable sequenceDT = new DataTable();
            // The loop runs Monday (1) to Saturday (6), then handles Sunday (0) last, so Sunday
            // appears at the end of the week instead of the start.
            int i = (int)DayOfWeek.Monday;
            int END = (int)DayOfWeek.Saturday + 1;
            
            sequenceDT.Columns.Add("Wochentag", typeof(string));
            sequenceDT.Columns.Add("Anzahl der Geschwindigkeitswerte", typeof(int));
            sequenceDT.Columns.Add("Anzahl der Fahrzeuge", typeof(int));
            sequenceDT.Columns.Add("Mid", typeof(int));
            sequenceDT.Columns.Add("Max", typeof(int));
            sequenceDT.Columns.Add("V10", typeof(int));
            sequenceDT.Columns.Add("V30", typeof(int));
            sequenceDT.Columns.Add("V50", typeof(int));
            sequenceDT.Columns.Add("V85", typeof(int));


            // The loop counter is reset inside the body. When it reaches 7 it becomes 0 for
            // Sunday. After Sunday it is set to 7, and the i++ then moves it to 8, which ends the
            // loop.
            for (; i <= END; i++)
            {
                // Wenn ganze Woche geprüft wurde, nun SONNTAG hinzufügen
                if (i == 7)
                {
                    i = 0;
                }
                
                DataRow seqRow = sequenceDT.NewRow();
                DayOfWeek day = (DayOfWeek)i;
                seqRow["Wochentag"] = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)day];
                seqRow["Anzahl der Geschwindigkeitswerte"] = 0;
                seqRow["Anzahl der Fahrzeuge"] = 0;

                // The filter compares against the numeric weekday from createSequenceWeekdayDT.
                // Only a single match is copied.
                if (dt.Select("Wochentag = '" + i.ToString() + "'").Length == 1)
                {
                    seqRow["Anzahl der Geschwindigkeitswerte"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["Anzahl der Geschwindigkeitswerte"];
                    seqRow["Anzahl der Fahrzeuge"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["Anzahl der Fahrzeuge"];
                    seqRow["Max"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    seqRow["Mid"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["Mid"];

                    seqRow["V85"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["V85"];
                    seqRow["V50"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["V50"];
                    seqRow["V30"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["V30"];
                    seqRow["V10"] = dt.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["V10"];
                }


                sequenceDT.Rows.Add(seqRow);
                
                // Nach Sonntag die Schleife beenden
                if (i == 0)
                {
                    // Without this reset the loop would continue from 0 to Monday again and never
                    // end.
                    i = 7;
                }
            }



            return sequenceDT;
        }

        // Erstellt aus den Rohdaten einer Messung eine Frequenz-Datatable
        // drs = DataRows
        // lGeschwindigkeiten = Liste der eingegebenen Geschwindigkeiten (Z.B. 0,20,30,40,50 = 5 Einträge)
        public static DataTable createFrequencyDT(DataRow[] drs, List<int> lGeschwindigkeiten)
        {
            // Erstellen der DatenTable
            DataTable frequencyDT = new DataTable();
            frequencyDT.Columns.Add("Bereich", typeof(string));
            frequencyDT.Columns.Add("Geschwindigkeiten", typeof(int));

            // Variablen initialisieren.
            // frequency ist die Liste, die die Anzahl der Frequenzen enthält.
            // Die Liste ist immer um einen Eintrag kleiner als die Eingaben in Liste lGeschwindigkeiten
            // frequency[0] = Anzahl der Geschwidingkeiten, die > Geschwindigkeit[0] && <= Geschwindigkeit[1] (20) sind
            // frequency[1] = Anzahl der Geschwindigkeiten, die > Geschwindigkeit[1] (20 km/h) && <= Geschwindigkeit[2] (30 km/h) 
            // .....
            // frequency[n-1] = Anzahl der Geschwindigkeiten, die > Geschwindigkeit[n-1] && <= Geschwindigkeit[n]                    

            List<int> frequency = new List<int>();

            // Die Liste frequency mit 0 vorbelegen

            for (int i = 0; i < lGeschwindigkeiten.Count - 1; i++)
            {
                // One counter per pair of neighbouring bounds, so n bounds give n - 1 classes.
                frequency.Add(0);
            }


            // Alle Datenzeilen durchlaufen
            for (int j = 0; j <= drs.Count() - 1; j++)
            {
                // Zwischenspeichern des Geschwindigkeitswertes
                int newDestinyZero = Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]);

                // Die Frequenzbereiche durchlaufen
                for (int i = 0; i < frequency.Count; i++)
                {
                    // Wenn der Geschwindigkeits-Wert größer als der Wert in [i] der Liste ist, und kleiner als der nächst größere Eintrag,
                    // dann wird der entsprechende Eintrag in frequency um einen erhöht
                    if (newDestinyZero > lGeschwindigkeiten.ElementAt(i) && newDestinyZero <= lGeschwindigkeiten.ElementAt(i + 1))
                    {
                        // The ranges do not overlap, so each speed increments at most one class.
                        frequency[i] = frequency[i] + 1;
                    }
                }
            }

            // Die Frequenz-Zeilen erstellen
            for (int i = 0; i < frequency.Count; i++)
            {
                string bereich = ""; // "Bereich"

                // Die erste Frequenz-Zeile benennen
                if (i == 0)
                {
                    // The first label shows only the upper bound, although values at or below l[0]
                    // are not counted. With exactly two bounds this branch wins over the "last"
                    // branch.
                    bereich = "<= " + lGeschwindigkeiten.ElementAt(i + 1).ToString();
                }
                else if (i == frequency.Count - 1)
                {
                    // Die letzte Frequenz-Zeile benennen
                    bereich = "> " + lGeschwindigkeiten.ElementAt(i).ToString();
                }
                else
                {
                    // Die dazwischen liegenden Frequenzen
                    bereich = (lGeschwindigkeiten.ElementAt(i) + 1).ToString() + "-" + lGeschwindigkeiten.ElementAt(i + 1).ToString();
                }

                // DataZeile hinzufügen, mit den Werten aus der Frequenzliste
                DataRow freqRow = frequencyDT.NewRow();
                // These label strings double as column names in createDatasheetDT, so the target
                // table must have a column for each label.
                freqRow["Bereich"] = bereich;
                freqRow["Geschwindigkeiten"] = frequency.ElementAt(i);

                // Zeile hinzufügen
                frequencyDT.Rows.Add(freqRow);
            }

            // Gesamt-Zeile hinzufügen
            DataRow fRow = frequencyDT.NewRow();
            fRow["Bereich"] = "Gesamt";
            // Gesamt is the number of rows in drs, including speeds that fell into no class.
            fRow["Geschwindigkeiten"] = drs.Count();

            // Zeile hinzufügen
            frequencyDT.Rows.Add(fRow);


            return frequencyDT;
        }

        // Die Messwertliste erstellen.
        // drs = Die "Rough Data"
        // table= Leere Datatable mit den nötiogen Spalten
        // abschnittAnfang = Beginn der Messung
        // abschnittEnde = Ende der Messung
        // wählbaresPercentil = Eingegebenes Percentil
        // lGeschwindigkeitsklassen = Frequenzliste
        public static DataRow createDatasheetDT(DataRow[] drs, DataTable table, DateTime abschnittAnfang, DateTime abschnittEnde, decimal wählbaresPercentil, List<int> lGeschwindigkeitsklassen)
        {
            // Variablen initialisieren
            List<int> lSpeed = new List<int>();

            // Tabelle erstellen
            DataTable dt = createFrequencyDT(drs, lGeschwindigkeitsklassen);

            // Erstellen der DatenTables mit Hilfe der Tabelle dt
            DataRow[] drsFreq = dt.Select();
            DataRow dr = table.NewRow();
            dr["AbschnittStart"] = abschnittAnfang;
            dr["AbschnittStop"] = abschnittEnde;



            if (drsFreq.Count() > 0)
            {
                //Das Datenblatt durchlaufen und Daten aus der Frequenztabelle dt füllen.
                for (int j = 0; j <= drsFreq.Count() - 1; j++)
                {
                    // Each frequency row is written into the datasheet column whose name equals
                    // its "Bereich" label. A missing column throws an exception.
                    dr[drsFreq.ElementAt(j)["Bereich"].ToString()] = drsFreq.ElementAt(j)["Geschwindigkeiten"];
                }
            }

            // Die gemessenen Geschwindigkeitswerte in die Liste speichern.
            if (drs.Count() > 0)
            {
                for (int j = 0; j < drs.Count(); j++)
                {
                    lSpeed.Add(Convert.ToInt32(drs.ElementAt(j)["Geschwindigkeit"]));
                }
            }

            // Die Statistik ausrechnen
            if (lSpeed.Count > 0)
            {
                // Sorting is required because the percentile values below are taken by index.
                lSpeed.Sort(); // Die neu zusammengesetzte Liste sortieren

                dr["Vd"] = lSpeed.Average(); // Durchschnitt
                dr["Vmax"] = lSpeed.Max(); // Max
                dr["Vmin"] = lSpeed.Min(); // Min
                // Nearest rank with half-to-even rounding. Example: 21 speeds give (21 - 1) * 0.85
                // = 17, so V85 is the 18th smallest value.
                dr["V85"] = lSpeed.ElementAt(Convert.ToInt32((lSpeed.Count() - 1) * 0.85)); // 85. Percentil
                // The selectable percentile goes into the V10 column, as in the sequence tables.
                dr["V10"] = lSpeed.ElementAt(Convert.ToInt32((lSpeed.Count() - 1) * (wählbaresPercentil / 100))); // Percentil
            }
            else
            {
                // With no readings, every statistic is written as 0 instead of DBNull.
                dr["Vd"] = 0; // Durchschnitt
                dr["Vmax"] = 0; // Max
                dr["Vmin"] = 0; // Min
                dr["V85"] = 0;
                dr["V10"] = 0;
            }

            return dr;
        }
        
        // Gibt die Eintritte und Austritte der Daten zurück
        // dr = De Datarow, die die Geschwindigkeitsauflistung enthält.
        public static DataTable createEintrittAustrittDT(DataRow[] dr)
        {
            DataTable dtInOut = new DataTable();
            dtInOut.Columns.Add("Datum", typeof(DateTime));
            dtInOut.Columns.Add("Geschwindigkeit", typeof(int));
            dtInOut.Columns.Add("InOrOut", typeof(string));
            dtInOut.Columns.Add("Differenz", typeof(int));

            List<int> speedsIn = new List<int>();
            List<int> speedsOut = new List<int>();

            // Each gap adds one line to each file: Eintritt.txt receives the speed and time of the
            // row after the gap, and Austritt.txt those of the row before it. The last line of
            // each file is the average of speedsIn or speedsOut.
            StreamWriter swIN = new StreamWriter("Eintritt.txt");
            StreamWriter swOUT = new StreamWriter("Austritt.txt");

            // Wird ja mit false belegt, sobald der erste Eintritt stattfindet
            bool firstrun = true;

            // Exactly one output row is added per input row, so dtInOut.Rows[i - 1] always refers
            // to the previous input row.
            for (int i = 0; i <= dr.Count() - 1; i++)
            {
                DataRow drt = dtInOut.NewRow();
                drt["InOrOut"] = "";
                
                DateTime dtLast = new DateTime();
                int speedlast = 0;

                drt["Datum"] = dr.ElementAt(i)["Datum"]; //Schreibe das Datum des aktuellen Geschwindigkeitswertes
                drt["Geschwindigkeit"] = dr.ElementAt(i)["Geschwindigkeit"];
                if (i > 0)
                {
                    dtLast = (DateTime)dr.ElementAt(i - 1)["Datum"]; // Datum des vorherigen Geschwindigkeitswertes

                    speedlast = Convert.ToInt32(dr.ElementAt(i - 1)["Geschwindigkeit"]);
                    DateTime dtNew = (DateTime)dr.ElementAt(i)["Datum"];
                    int speednew = Convert.ToInt32(dr.ElementAt(i)["Geschwindigkeit"]);
                    // Wenn eine Differenz vorhanden ist:
                    if ((dtNew - dtLast).TotalSeconds > 5) // Wenn mehr als 5 Sekunden Unterschied sind
                    {
                        // Eintritte - Austritterkennung
                        // Sobald die Differenz größer als 5 Sekunden ist

                        // Es fand kein Eintritt statt, der Wagen fährt schon (Dauerbetrieb)
                        if (!firstrun && (string)dtInOut.Rows[i-1]["InOrOut"] != "Eintritt")
                        {
                            dtInOut.Rows[i-1]["InOrOut"] = "Austritt"; // Vorherigen Geschwindigkeitswert als Austritt deklarieren.
                        }

                        drt["InOrOut"] = "Eintritt"; // Eintritt schreiben
                        firstrun = false; // Keine Eintritt mehr in Reihe schalten (da Austritt beim vorherigen Datum)
                        speedsOut.Add(speedlast);
                        speedsIn.Add(speednew);

                        swIN.WriteLine(speednew.ToString() + ";" + dtNew.ToString());
                        swOUT.WriteLine(speedlast.ToString() + ";" + dtLast.ToString());
                    }
                }
                
                dtInOut.Rows.Add(drt);
            }

            // Bestimmen des Durchschnitts
            Double speedavgIn = 0;
            Double speedavgOut = 0;

            if (speedsIn.Count > 0)
            {
                speedavgIn = speedsIn.Average();
            }
            if (speedsOut.Count > 0)
            {
                speedavgOut = speedsOut.Average();
            }

            swIN.WriteLine(speedavgIn.ToString());
            swOUT.WriteLine(speedavgOut.ToString());
            swIN.Close();
            swOUT.Close();

            // "Differenz" is written as an empty field in the CSV because it is never filled.
            WriteDataTable("InOut.csv", dtInOut, ';');
            
            return dtInOut;
        }

        // Erstellung der Chart-Info, welche aus bestimmten Informationen besteht
        // dt = DataTable
        // dtSequence = DataTable (die für die Anzahl der Fahrzeuge verantwortlich ist)
        // startdatum = Anfangsdatum der Messung
        // stopdatum = Enddatum der Messung
        // tempolizit = Erlaubtes Tempolimit
        // Richtung = Richtung 0, Richtung 1 oder beide Richtungen (2)
        // percentil = Die anzusprechende Percentil
        public static List<double> createChartInfoList(DataTable dt, DataTable dtSequence, DateTime startdatum, DateTime stopdatum, int tempolimit, int richtung, decimal percentil)
        {
            // Liste und weitere Variablen initialisieren
            // Hier werden die Info Kästen gefüllt
            double zuschnell = 0;
            int durchschnittEinseitig = 0;
            int durchschnittGesamt = 0;
            List<double> chartinfoList = new List<double>();
            List<int> speedlist = new List<int>();
            int anzahlderFahrzeuge = 0;

            // Tempolimit hinzufügen
            chartinfoList.Add(tempolimit);

            // Alle Bedingungen für die Datarows, die für die Datarows durchlaufen werden
            // wird die Anzahl der Fahrzeuge angehängt
            DataRow[] drSequence = new DataRow[0];
            DataRow[] dr;

            // Only the vehicle counts are limited to the date range, and both bounds are
            // inclusive. The speed rows from dt are filtered by direction only.
            drSequence = dtSequence.Select("Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");

            // Die Tempodaten von Rechts oder Links sind getrennt
            if (richtung == 0)
            {
                dr = dt.Select("Richtung = 0", "Datum");
            }
            else if (richtung == 1)
            {
                dr = dt.Select("Richtung = 1", "Datum");
            }
            else if (richtung == 2)
            {
                // An empty filter selects all rows, which here means both directions. Any other
                // direction value gives no speed rows.
                dr = dt.Select("", "Datum");
            }
            else
                dr = new DataRow[0];

            // Die Anzahl der Fahrzeuge im drsequence
            for (int i = 0; i <= drSequence.Count() - 1; i++)
            {
                anzahlderFahrzeuge += Convert.ToInt32(drSequence.ElementAt(i)["Anzahl der Fahrzeuge"]);
            }

            // Die Rows durchlaufen
            for (int i = 0; i <= dr.Count() - 1; i++)
            {
                // Die Geschwindigkeiten in passender Form umrechnen
                int speed = Convert.ToInt32(dr.ElementAt(i)["Geschwindigkeit"]);

                // Die Geschwindigkeiten werden in die Liste geschrieben, falls sie nicht 0 sind
                if (speed != 0)
                    speedlist.Add(speed);

                // Die Anzahl der Geschwindigkeitswerte wird erhöht, falls sie über dem aktuell erlaubten Tempolimit sind.
                if (speed > tempolimit)
                    zuschnell++;
            }

            // Berechnung der Überschreitung (in %).
            chartinfoList.Add(speedlist.Count > 0 ? zuschnell / speedlist.Count * 100 : 0);

            // Berechnung der Anzahl der Fahrzeuge
            TimeSpan tsd = stopdatum - startdatum;

            // Only the whole-minute component counts, so seconds are ignored. Example: 2 days 3 h
            // 30 min gives 48 + 3 + 0.5 = 51.5 hours.
            double minuteDouble = Convert.ToDouble(tsd.Minutes) / 60;
            double hoursDouble = (tsd.Days * 24 + tsd.Hours + minuteDouble);

            // Vehicles per day = total / hours * 24. Example: 1030 vehicles over 51.5 h gives 480
            // per day, and 480 * 365 = 175200 per year. A range under one minute divides by zero
            // and makes Convert.ToInt32 throw an OverflowException.
            durchschnittEinseitig = Convert.ToInt32(anzahlderFahrzeuge / (hoursDouble) * 24);
            durchschnittGesamt = durchschnittEinseitig * 365;

            // die Anzahl der Fahrzeuge hinzufügen
            chartinfoList.Add(durchschnittEinseitig);
            chartinfoList.Add(durchschnittGesamt);

            // Der Wert der Richtungsvariablen wird an das Frontend übergeben
            chartinfoList.Add(richtung);
            // Reported before the placeholder 0 below is added, so with no speeds this entry is 0.
            chartinfoList.Add(speedlist.Count);
            chartinfoList.Add(anzahlderFahrzeuge);

            
            // Die Statistik berechnen
            speedlist.Sort();

            // Falls keine Geschwindigkeiten vorhanden sind
            if (speedlist.Count==0)
            {
                // The placeholder keeps Average, Max and ElementAt from failing, so all speed
                // statistics become 0.
                speedlist.Add(0);
            }

            chartinfoList.Add(speedlist.Average());
            chartinfoList.Add(speedlist.Max()); // Max
            // The same nearest-rank percentile as in the other methods, rounded half to even.
            chartinfoList.Add(speedlist.ElementAt(Convert.ToInt32((speedlist.Count() - 1) * 0.85))); // 85. Percentil
            chartinfoList.Add(speedlist.ElementAt(Convert.ToInt32((speedlist.Count() - 1) * 0.5)));
            chartinfoList.Add(speedlist.ElementAt(Convert.ToInt32((speedlist.Count() - 1) * 0.3)));
            chartinfoList.Add(speedlist.ElementAt(Convert.ToInt32((speedlist.Count() - 1) * (percentil / 100))));

            return chartinfoList;
        }

        // Diese Methode nimmt eine DataTable und filtert so die DT nach der Geschwindigkeit ab (Min/max) und der Datum DT nach der maximalen Uhrzeitbeschränkung Min/Max
        // dt = DataTable
        // mingeschwindigkeit = min gesch
        // maxgeschwindigkeit = max gesch
        // mindatum = mindatum
        // maxdatum = max datum
        public static DataTable filterSpeedDate(DataTable dt, int mingeschwindigkeit, int maxgeschwindigkeit, DateTime mindatum, DateTime maxdatum)
        {

            DataTable dtnew = dt.Clone();
                 
            // Pro Row
            foreach (DataRow drv in dt.Rows)
            {
                // Var speichern
                DateTime d = (DateTime)drv["Datum"];

                // Wenn die Geschwindigkeit in der Filterliste liegt...
                if (Convert.ToInt32(drv["Geschwindigkeit"]) >= mingeschwindigkeit &&
                    Convert.ToInt32(drv["Geschwindigkeit"]) <= maxgeschwindigkeit &&
                    d.TimeOfDay >= mindatum.TimeOfDay &&
                    d.TimeOfDay <= maxdatum.TimeOfDay)
                {
                    dtnew.ImportRow(drv); // ...diese Row dem Return hinzufügen.
                }
            }

            dt = dtnew;
            return dt;
        }

        // Diese Methode schreibt die Tabelle in eine .CSV-Datei.
        // path = Pfad der .csv-Datei
        // datatable = Die Tabelle mit den Daten
        // seperator = Welcher Spaltentrenner genutzt werden soll.
        private static void WriteDataTable(string path, DataTable datatable, char seperator)
        {
            // Encoding.Default is the system ANSI code page, so umlauts in column names depend on
            // the machine's settings.
            using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.Default))
            {
                int iColCount = datatable.Columns.Count;

                for (int i = 0; i < iColCount; i++)
                {
                    // A DataColumn prints as its ColumnName, which gives the header text.
                    sw.Write(datatable.Columns[i]);
                    if (i < iColCount - 1)
                    {
                        sw.Write(seperator);
                    }
                }
                sw.Write(sw.NewLine);

                // Now write all the rows.
                foreach (DataRow dr in datatable.Rows)
                {
                    for (int i = 0; i < iColCount; i++)
                    {
                        sw.Write(dr[i].ToString());
                        if (i < iColCount - 1)
                        {
                            sw.Write(seperator);
                        }
                    }
                    sw.Write(sw.NewLine);
                }
            }
        }

    }
}
