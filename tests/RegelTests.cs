/*
 * Checks rules of the analysis on tiny tables: rounding times down to interval starts and
 * numbering days, sorting vehicle lengths into classes per direction with a heavy-load flag, and
 * counting speeds into bands from a settings string. Each test builds its table from text lines,
 * calls the routine under test and then compares single columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using zalneTo.callerenII;
using zalneTo.mivirel;

namespace elnoroKommunikation.Tests
{
    /// <summary>
    /// The rules the reports rest on, on tables that the analysis made from small files.
    /// </summary>
    public class RegelTests
    {
        /// <summary>
        /// Joins the lines with newlines, including one after the last, writes them as messung.txt
        /// in a fresh folder, and returns only the table that the analysis produced.
        /// </summary>
        static DataTable Tabelle(params string[] zeilen)
        {
            return Hilfen.Analysiere(Path.Combine(Hilfen.NeuerOrdner(), "messung.txt"), string.Join("\n", zeilen) + "\n").dt;
        }

        [Fact]
        public void IntervalsSnapToTheirStartAndCountTheDays()
        {
            // Fields are separated by semicolons, and the calleren rows carry one more field than
            // the mivirel rows.
            DataTable calleren = Tabelle("50;450;1.5;2024-03-04T08:37:20", "50;450;1.5;2024-03-05T00:05:00");
            DataTable mivirel = Tabelle("50;1.5;2024-03-04T08:37:20", "50;1.5;2024-03-04T08:55:10", "50;1.5;2024-03-06T23:30:59");

            BerechnungenCalleren.summarizeVehicles(calleren, 15);
            // 25 does not divide the hour: minutes 50 to 59 fall in no interval and stay as read.
            BerechnungenMivirel.uhrzeitRunden(mivirel, 25);

            // With 15-minute intervals, 08:37:20 drops to the 08:30 start and 00:05 drops to
            // midnight; Tag counts days from the first reading's date, so March 5 is day 2.
            Assert.Equal(new DateTime(2024, 3, 4, 8, 30, 0), calleren.Rows[0]["Datum"]);
            Assert.Equal(new DateTime(2024, 3, 5, 0, 0, 0), calleren.Rows[1]["Datum"]);
            Assert.Equal(new[] { 1L, 2L }, Hilfen.Spalte(calleren, "Tag"));
            // With 25 minutes the starts in each hour are :00 and :25, so 08:37 becomes 08:25 and
            // 23:30:59 becomes 23:25; March 6 is day 3 counted from March 4.
            Assert.Equal(new DateTime(2024, 3, 4, 8, 25, 0), mivirel.Rows[0]["Datum"]);
            Assert.Equal(new DateTime(2024, 3, 4, 8, 55, 10), mivirel.Rows[1]["Datum"]);
            Assert.Equal(new DateTime(2024, 3, 6, 23, 25, 0), mivirel.Rows[2]["Datum"]);
            Assert.Equal(3L, Convert.ToInt64(mivirel.Rows[2]["Tag"]));
        }

        [Fact]
        public void VehicleClassesFollowTheLengthPerDirection()
        {
            DataTable tabelle = Tabelle("50;250;1;2024-03-04T08:00:00", "50;251;1;2024-03-04T08:00:01", "50;550;1;2024-03-04T08:00:02", "50;551;1;2024-03-04T08:00:03",
                "50;800;1;2024-03-04T08:00:04", "50;2600;1;2024-03-04T08:00:05", "-50;900;1;2024-03-04T08:00:06");

            // The most frequent raw lengths 450 and 900 stand for the average of 4.5 m, so direction
            // 1 measures twice as long.
            BerechnungenCalleren.createVehiclesClasses(tabelle, new[] { 450.0, 900.0 }, new List<double> { 2.5, 5.5, 7.5, 12, 18, 25 }, 450, "750,2500");

            // Upper bounds are inclusive: 250 cm is class 1 but 251 is class 2, 551 passes 5.5 m
            // into class 3, 800 cm lies in (7.5, 12] m as class 4, and 2600 cm beyond 25 m gets no
            // class.
            Assert.Equal(new[] { "Fahrzeugklasse1", "Fahrzeugklasse2", "Fahrzeugklasse2", "Fahrzeugklasse3", "Fahrzeugklasse4", "Undefiniert", "Fahrzeugklasse2" },
                tabelle.Rows.Cast<DataRow>().Select(zeile => zeile["Fahrzeug"]));
            // Only the row with the negative first value is rescaled: 900 × 450 / 900 gives 450
            // cm.
            Assert.Equal(new[] { 250L, 251L, 550L, 551L, 800L, 2600L, 450L }, Hilfen.Spalte(tabelle, "Laenge_cm"));
            // Only 800 cm lies between the bounds 750 and 2500, which are given as text; 2600 is
            // above them.
            Assert.Equal(new[] { false, false, false, false, true, false, false }, tabelle.Rows.Cast<DataRow>().Select(zeile => (bool)zeile["Schwerlast"]));
        }

        [Fact]
        public void SpeedClassesAreBoundedByTheSettingsList()
        {
            mivirel3003_JSON einstellungen = new mivirel3003_JSON
            {
                dtRAW = Tabelle("1;1;2024-03-04T08:00:00", "30;1;2024-03-04T08:00:01", "31;1;2024-03-04T08:00:02", "90;1;2024-03-04T08:00:03", "91;1;2024-03-04T08:00:04"),
                datumAuswahlStart = new DateTime(2024, 3, 4),
                datumAuswahlEnde = new DateTime(2024, 3, 5),
                intervallAuswertung = 60,
                reichweite = 50,
                messzyklus = 1,
                mingeschwindigkeit = "0",
                maxgeschwindigkeit = "250",
                maxdatum = new DateTime(2024, 3, 4, 23, 59, 59),
                direction = 2,
                tempolimit = "50",
                scAbschnitte = new List<string>(),
                km_mph = "km/h",
                sGeschwindigkeitsklassen = "30,50,70,90,",
            };

            // Only the frequency table is checked here; the chosen dates span March 4, the day on
            // which all five readings fall.
            DataTable klassen = DatatablesMivirel.erstelleDatatables(einstellungen).dtFrequency;

            // The bands are (1, 30], (30, 50], (50, 70], (70, 90] and (90, 1000]; the last entry
            // of the list is not a bound, and 1 km/h lies in no band but counts in the total.
            Assert.Equal(new[] { 1L, 1L, 0L, 1L, 1L, 5L }, Hilfen.Spalte(klassen, "Geschwindigkeiten"));
        }
    }
}
