/*
 * Turns per-vehicle measurement rows (direction, raw length, speed, timestamp, gap) into vehicle
 * classes and time-bucketed speed statistics held in DataTables. The most frequent rounded raw
 * length per direction acts as a calibration value: it scales the configured class and heavy-load
 * lengths into raw-length thresholds, which then write Fahrzeug, Laenge_cm and Schwerlast into
 * each row. Timestamps are snapped to interval starts and numbered by day. Rows sorted by date,
 * time or weekday are then grouped into count, mean, maximum and percentile rows, and the
 * per-class results are merged onto a fixed grid of slots. Further helpers produce class totals,
 * rating figures, speed histograms and a single datasheet row. The class keeps no state;
 * everything passes through the tables, lists and arrays handed in, so classification has to run
 * before any step that reads Fahrzeug, Laenge_cm or Schwerlast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Collections.Specialized;
using System.Data;

namespace zalneTo.callerenII
{
    public static class BerechnungenCalleren
    {
        /// <summary>
        /// For each direction, returns the rounded raw length that occurs most often among lengths
        /// of at least 200. When no length reaches 200, it falls back to the most frequent length
        /// overall. Example with direction-0 lengths 180, 180, 180, 220, 220 and 250: the overall
        /// winner is 180 with three hits, but the restricted pass picks 220 with two hits, since
        /// 250 has only one, so 220 is returned. An empty direction yields 0 for that entry. Index
        /// 0 of the result belongs to Richtung 0 and index 1 to Richtung 1; createLängen divides
        /// these values into factors.
        /// </summary>
        public static double[] findMaxPing(DataTable dt)
        {
            int iAnzahlAuswärts = 0;
            int iLängeAuswärts = 0;
            int iAnzahlEinwärts = 0;
            int iLängeEinwärts = 0;
            int iMaxAnzahlAuswärts = 0;
            int iMaxAnzahlEinwärts = 0;
            int iMaxLängeAuswärts = 0;
            int iMaxLängeEinwärts = 0;
            // sortList drops lengths outside 0..5000, truncates the rest to multiples of ten and
            // sorts each direction ascending; the sorting matters for the tie rule below.
            List<List<int>> lLänge = sortList(dt);
            List<int> lLängeStadtauswärts = lLänge.ElementAt(0);
            List<int> lLängeStadteinwärts = lLänge.ElementAt(1);

            // GroupBy yields groups in order of first appearance, so over the sorted lists the
            // keys arrive in ascending order.
            IEnumerable<IGrouping<int, int>> gLängenAuswärts = lLängeStadtauswärts.GroupBy(i => i);
            IEnumerable<IGrouping<int, int>> gLängenEinwärts = lLängeStadteinwärts.GroupBy(i => i);

            foreach (var gLänge in gLängenAuswärts)
            {
                int iGruppenmenge = gLänge.Count();
                // The comparison uses >=, so on a tie in frequency the later, larger length wins:
                // with 220 and 250 both seen twice, 250 is chosen. This unrestricted maximum is
                // kept only as the fallback.
                if (iGruppenmenge >= iMaxAnzahlAuswärts)
                {
                    iMaxAnzahlAuswärts = iGruppenmenge;
                    iMaxLängeAuswärts = gLänge.Key;
                }

                // Only lengths of at least 200 compete in this pass. Its counter starts at 0, so
                // the first such group always qualifies, and ties again go to the larger length.
                if (iGruppenmenge >= iAnzahlAuswärts && gLänge.Key >= 200)
                {
                    iAnzahlAuswärts = iGruppenmenge;
                    iLängeAuswärts = gLänge.Key;
                }
            }

            // No key at or above 200 can be 0, so iLängeAuswärts is still 0 only when no group
            // qualified, and the overall most frequent length is used instead. If the direction
            // had no rows at all, both stay 0.
            if(iLängeAuswärts == 0)
            {
                iAnzahlAuswärts = iMaxAnzahlAuswärts;
                iLängeAuswärts = iMaxLängeAuswärts;
            }

            foreach (var gLänge in gLängenEinwärts)
            {
                int iGruppenmenge = gLänge.Count();
                if (iGruppenmenge >= iMaxAnzahlEinwärts)
                {
                    iMaxAnzahlEinwärts = iGruppenmenge;
                    iMaxLängeEinwärts = gLänge.Key;
                }

                // This pass is identical to the one above but runs over direction 1.
                if (iGruppenmenge >= iAnzahlEinwärts && gLänge.Key >= 200)
                {
                    iAnzahlEinwärts = iGruppenmenge;
                    iLängeEinwärts = gLänge.Key;
                }
            }

            // Same fallback for direction 1: a zero result means no length of at least 200 was
            // seen.
            if (iLängeEinwärts == 0)
            {
                iAnzahlEinwärts = iMaxAnzahlEinwärts;
                iLängeEinwärts = iMaxLängeEinwärts;
            }

            // Only the chosen lengths leave the method; the frequency counts are dropped, and the
            // int values are widened to double.
            return new double[] { iLängeAuswärts, iLängeEinwärts };
        }

        /// <summary>
        /// Splits the Laenge values of dt into two lists by Richtung, 0 first and 1 second. It
        /// keeps only lengths from 0 to 5000 inclusive, truncates each down to a multiple of ten
        /// and sorts both lists ascending. Rows with any other Richtung are skipped. Each row's
        /// Geschwindigkeit, Laenge and Richtung go through Convert.ToInt32, so a value that cannot
        /// be converted throws before any filtering.
        /// </summary>
        public static List<List<int>> sortList(DataTable dt)
        {
            List<int> lLänge1 = new List<int>();
            List<int> lLänge2 = new List<int>();

            foreach (DataRow dr in dt.Rows)
            {
                int iGeschwindigkeit = Convert.ToInt32(dr["Geschwindigkeit"]);
                int iLänge = Convert.ToInt32(dr["Laenge"]);

                if (Convert.ToInt32(dr["Richtung"]) == 0 && iLänge >= 0 && iLänge <= 5000)
                {
                    // Integer division then multiplication truncates to tens: 237 becomes 23 and
                    // then 230, and 5000 stays 5000. Negative lengths never get here because of
                    // the range test.
                    iLänge /= 10;
                    iLänge *= 10;
                    lLänge1.Add(iLänge);
                }
                if (Convert.ToInt32(dr["Richtung"]) == 1 && iLänge >= 0 && iLänge <= 5000)
                {
                    iLänge /= 10;
                    iLänge *= 10;
                    lLänge2.Add(iLänge);
                }
            }

            // Sorting gives findMaxPing ascending group keys, which its >= tie rule depends on.
            lLänge1.Sort();
            lLänge2.Sort();

            // findMaxPing reads this pair by position, so the direction order here must stay 0
            // then 1.
            List<List<int>> lLänge = new List<List<int>>()
                {
                    lLänge1, lLänge2
                };

            return lLänge;
        }

        /// <summary>
        /// Converts the configured lengths into raw-length thresholds per direction.
        /// durchschnittlichelänge and the two heavy-load bounds are divided by 100. Each
        /// direction's calibration length from commonPings is divided by that scaled average to get
        /// a factor, and every class length and heavy-load bound is multiplied by it. Example:
        /// commonPings[0] = 220 and durchschnittlichelänge = 440 give 4.4 and a factor of 50, so a
        /// class length of 5 becomes a threshold of 250. lFahrzeuglängen must hold at least six
        /// values and schwerlastlänge at least two comma-separated numbers. A zero
        /// durchschnittlichelänge makes the factors infinite or NaN.
        /// </summary>
        public static List<double> createLängen(double[] commonPings, List<double> lFahrzeuglängen, double durchschnittlichelänge, string schwerlastlänge)
        {
            List<double> lFahrzeugklassenlänge = new List<double>();
            double dMinLängeSchwerlast, dMaxLängeSchwerlast, dageKurzeStadtauswärts, dageMittelStadtauswärts, dageLangeStadtauswärts, dageUberlangeStadtauswärts, dbgeLangeStadtauswärts, dbgeUberlangeStadtauswärts, dageKurzeStadteinwärts, dageMittelStadteinwärts, dageLangeStadteinwärts, dageUberlangeStadteinwärts, dbgeLangeStadteinwärts, dbgeUberlangeStadteinwärts, dLängengeschätzt, dLängengeschätzt2, dLängengeschätzt3, dLängengeschätzt4;
            dMinLängeSchwerlast = dMaxLängeSchwerlast = 0;

            durchschnittlichelänge /= 100;
            dMinLängeSchwerlast = Convert.ToDouble(schwerlastlänge.Split(',').ElementAt(0)); dMinLängeSchwerlast /= 100;
            dMaxLängeSchwerlast = Convert.ToDouble(schwerlastlänge.Split(',').ElementAt(1)); dMaxLängeSchwerlast /= 100;

            // createVehiclesClasses divides raw lengths by this same factor and multiplies by 100
            // to fill Laenge_cm, so one number serves the conversion in both directions.
            double dCommon1 = commonPings[0] / durchschnittlichelänge;
            double dCommon2 = commonPings[1] / durchschnittlichelänge;

            dageKurzeStadtauswärts = dageMittelStadtauswärts = dageLangeStadtauswärts = dageUberlangeStadtauswärts = dbgeLangeStadtauswärts = dbgeUberlangeStadtauswärts = dageKurzeStadteinwärts = dageMittelStadteinwärts = dageLangeStadteinwärts = dageUberlangeStadteinwärts = dbgeLangeStadteinwärts = dbgeUberlangeStadteinwärts = dLängengeschätzt = dLängengeschätzt2 = dLängengeschätzt3 = dLängengeschätzt4 = 0;

            // The six class lengths are upper bounds for Fahrzeugklasse1 to 6 in that order.
            // Because one factor applies to all of them, they stay ascending only if
            // lFahrzeuglängen is ascending. The direction-1 block below repeats the same products
            // with dCommon2.
            dageKurzeStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(0);
            dageMittelStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(1);
            dageLangeStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(2);
            dageUberlangeStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(3);
            dbgeLangeStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(4);
            dbgeUberlangeStadtauswärts = dCommon1 * lFahrzeuglängen.ElementAt(5);
            // The heavy-load bounds use the same factor, so they compare directly with raw Laenge
            // values, just like the class bounds.
            dLängengeschätzt = dCommon1 * dMinLängeSchwerlast;
            dLängengeschätzt2 = dCommon1 * dMaxLängeSchwerlast;
            dageKurzeStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(0);
            dageMittelStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(1);
            dageLangeStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(2);
            dageUberlangeStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(3);
            dbgeLangeStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(4);
            dbgeUberlangeStadteinwärts = dCommon2 * lFahrzeuglängen.ElementAt(5);
            dLängengeschätzt3 = dCommon2 * dMinLängeSchwerlast;
            dLängengeschätzt4 = dCommon2 * dMaxLängeSchwerlast;

            // The append order fixes the positions createVehiclesClasses reads with ElementAt;
            // inserting or reordering an entry shifts every later index there.
            lFahrzeugklassenlänge.Add(dageKurzeStadtauswärts);
            lFahrzeugklassenlänge.Add(dageMittelStadtauswärts);
            lFahrzeugklassenlänge.Add(dageLangeStadtauswärts);
            lFahrzeugklassenlänge.Add(dageUberlangeStadtauswärts);
            lFahrzeugklassenlänge.Add(dbgeLangeStadtauswärts);
            lFahrzeugklassenlänge.Add(dbgeUberlangeStadtauswärts);
            lFahrzeugklassenlänge.Add(dLängengeschätzt);
            lFahrzeugklassenlänge.Add(dLängengeschätzt2);

            lFahrzeugklassenlänge.Add(dageKurzeStadteinwärts);
            lFahrzeugklassenlänge.Add(dageMittelStadteinwärts);
            lFahrzeugklassenlänge.Add(dageLangeStadteinwärts);
            lFahrzeugklassenlänge.Add(dageUberlangeStadteinwärts);
            lFahrzeugklassenlänge.Add(dbgeLangeStadteinwärts);
            lFahrzeugklassenlänge.Add(dbgeUberlangeStadteinwärts);
            lFahrzeugklassenlänge.Add(dLängengeschätzt3);
            lFahrzeugklassenlänge.Add(dLängengeschätzt4);

            // The two factors go last so that createVehiclesClasses can turn raw lengths back into
            // Laenge_cm.
            lFahrzeugklassenlänge.Add(dCommon1);
            lFahrzeugklassenlänge.Add(dCommon2);

            return lFahrzeugklassenlänge;
        }

        /// <summary>
        /// Returns the positions in fahrzeugklassenName whose names do not appear in the
        /// comma-separated filterFahrzeugklasse. The filter is expected to end with a comma,
        /// because its last piece is discarded. Example: names Fahrzeugklasse1, Fahrzeugklasse2 and
        /// Fahrzeugklasse3 with the filter Fahrzeugklasse2 plus a trailing comma split into two
        /// pieces; the empty last piece is removed, and the result is 0 and 2. An empty filter
        /// leaves nothing to exclude, so every index is returned. Matching is exact and
        /// case-sensitive.
        /// </summary>
        public static List<int> filterFahrzeugklassenGraph(StringCollection fahrzeugklassenName, string filterFahrzeugklasse)
        {
            List<string> lFahrzeugklassenName = new List<string>();
            List<int> lGültigeFahrzeugklassen = new List<int>();
            bool bFahrzeugklassenName;

            lFahrzeugklassenName = filterFahrzeugklasse.Split(',').ToList();
            // Split never returns an empty array, so this removal always has a piece to take. For
            // a filter without a trailing comma, the piece removed is the last real name.
            lFahrzeugklassenName.RemoveAt(lFahrzeugklassenName.Count - 1);

            for (int y = 0; y <= fahrzeugklassenName.Count - 1; y++)
            {
                bFahrzeugklassenName = false;
                string sFZgKlassenName = fahrzeugklassenName[y];

                for (int i = 0; i <= lFahrzeugklassenName.Count - 1; i++)
                {
                    if (sFZgKlassenName == lFahrzeugklassenName.ElementAt(i))
                    {
                        bFahrzeugklassenName = true;

                        break;
                    }
                }

                // A name counts as valid, and its index is kept, only when the inner loop found no
                // match for it in the filter.
                if (bFahrzeugklassenName == false)
                {
                    lGültigeFahrzeugklassen.Add(y);
                }
            }

            return lGültigeFahrzeugklassen;
        }

        /// <summary>
        /// Copies into a new table with the same schema every row whose Abstand, Laenge_cm,
        /// Geschwindigkeit and time of day all lie inside the given inclusive ranges; dt itself is
        /// not changed. Only the TimeOfDay parts of mindatum and maxdatum are compared, so their
        /// dates play no part. A window whose start is later than its end, such as 22:00 to 06:00,
        /// matches no row. Laenge_cm is read, so it must already be filled, as
        /// createVehiclesClasses does.
        /// </summary>
        public static DataTable filterLenghtSpeedDateGap(DataTable dt, int minlänge, int maxlänge, int mingeschwindigkeit, int maxgeschwindigkeit, double minfahrzeugabstand, double maxfahrzeugabstand, DateTime mindatum, DateTime maxdatum)
        {
            // Clone copies the columns and constraints but no rows; ImportRow then adds copies of
            // the rows that pass.
            DataTable dtFilter = dt.Clone();

            foreach (DataRow dr in dt.Rows)
            {
                // The direct cast requires Datum to hold a DateTime; DBNull throws
                // InvalidCastException here.
                DateTime dtDatum = (DateTime)dr["Datum"];

                if (Convert.ToDouble(dr["Abstand"]) >= Convert.ToDouble(minfahrzeugabstand) && Convert.ToDouble(dr["Abstand"]) <= Convert.ToDouble(maxfahrzeugabstand) && Convert.ToInt32(dr["Laenge_cm"]) >= minlänge && Convert.ToInt32(dr["Laenge_cm"]) <= maxlänge && Convert.ToInt32(dr["Geschwindigkeit"]) >= mingeschwindigkeit && Convert.ToInt32(dr["Geschwindigkeit"]) <= maxgeschwindigkeit && dtDatum.TimeOfDay >= mindatum.TimeOfDay && dtDatum.TimeOfDay <= maxdatum.TimeOfDay)
                {
                    dtFilter.ImportRow(dr);
                }
            }
            return dtFilter;
        }

        /// <summary>
        /// Classifies every row of direction 0 or 1 in place and returns the same table.
        /// createLängen supplies per-direction thresholds and factors. Each row gets Laenge_cm from
        /// its raw Laenge and the direction factor, a Fahrzeug class from the first range
        /// containing the raw length, and Schwerlast = true when the raw length falls in the
        /// heavy-load range. A row whose length lies in no class range keeps whatever Fahrzeug
        /// value it already had. Schwerlast is only ever set, never cleared, and rows with another
        /// Richtung are left untouched.
        /// </summary>
        public static DataTable createVehiclesClasses(DataTable dt, double[] commonPings, List<double> lFahrzeuglängen, double durchschnittlichelänge, string schwerlastlänge)
        {
            List<double> lFahrzeuglängenkorrigiert = createLängen(commonPings, lFahrzeuglängen, durchschnittlichelänge, schwerlastlänge);

            // The index layout of createLängen: 0..5 are the direction-0 classes, 8..13 the
            // direction-1 classes, 6..7 and 14..15 the heavy-load bounds, and 16..17 the factors.
            double dGrenzeKlasse1Auswärts = lFahrzeuglängenkorrigiert.ElementAt(0);
            double dGrenzeKlasse2Auswärts = lFahrzeuglängenkorrigiert.ElementAt(1);
            double dGrenzeKlasse3Auswärts = lFahrzeuglängenkorrigiert.ElementAt(2);
            double dGrenzeKlasse4Auswärts = lFahrzeuglängenkorrigiert.ElementAt(3);
            double dGrenzeKlasse5Auswärts = lFahrzeuglängenkorrigiert.ElementAt(4);
            double dGrenzeKlasse6Auswärts = lFahrzeuglängenkorrigiert.ElementAt(5);
            double dMinLängeSchwerlastAuswärts = lFahrzeuglängenkorrigiert.ElementAt(6);
            double dMaxLängeSchwerlastAuswärts = lFahrzeuglängenkorrigiert.ElementAt(7);
            double dGrenzeKlasse1Einwärts = lFahrzeuglängenkorrigiert.ElementAt(8);
            double dGrenzeKlasse2Einwärts = lFahrzeuglängenkorrigiert.ElementAt(9);
            double dGrenzeKlasse3Einwärts = lFahrzeuglängenkorrigiert.ElementAt(10);
            double dGrenzeKlasse4Einwärts = lFahrzeuglängenkorrigiert.ElementAt(11);
            double dGrenzeKlasse5Einwärts = lFahrzeuglängenkorrigiert.ElementAt(12);
            double dGrenzeKlasse6Einwärts = lFahrzeuglängenkorrigiert.ElementAt(13);
            double dMinLängeSchwerlastEinwärts = lFahrzeuglängenkorrigiert.ElementAt(14);
            double dMaxLängeSchwerlastEinwärts = lFahrzeuglängenkorrigiert.ElementAt(15);
            double dFaktorAuswärts = lFahrzeuglängenkorrigiert.ElementAt(16);
            double dFaktorEinwärts = lFahrzeuglängenkorrigiert.ElementAt(17);

            // These exact strings are compared later by createChartInfoDT, häufigkeitsliste and
            // datasheetDT, which look for Fahrzeugklasse1 to 6 and treat Undefiniert separately;
            // renaming one here changes those counts.
            string sFahrzeugklasse1 = "Fahrzeugklasse1";
            string sFahrzeugklasse2 = "Fahrzeugklasse2";
            string sFahrzeugklasse3 = "Fahrzeugklasse3";
            string sFahrzeugklasse4 = "Fahrzeugklasse4";
            string sFahrzeugklasse5 = "Fahrzeugklasse5";
            string sFahrzeugklasse6 = "Fahrzeugklasse6";

            foreach (DataRow dr in dt.Rows)
            {
                if (Convert.ToInt32(dr["Richtung"]) == 0)
                {
                    int iLaenge = Convert.ToInt32(dr["Laenge"]);
                    // Example: raw Laenge 250 with factor 50 gives 250 / 50 * 100 = 500.
                    // Math.Ceiling rounds any fractional result up.
                    dr["Laenge_cm"] = Math.Ceiling(((iLaenge) / dFaktorAuswärts) * 100);

                    // Each range excludes its lower bound and includes its upper one, and class 1
                    // starts above 0. With bounds 100 and 200, a raw length of 100 is
                    // Fahrzeugklasse1, 101 is Fahrzeugklasse2 and 200 is still Fahrzeugklasse2. A
                    // length of 0, or one above the sixth bound, matches no branch. The
                    // comparisons use the raw Laenge, not the Laenge_cm just computed.
                    if (iLaenge > 0 && iLaenge <= dGrenzeKlasse1Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse1;
                    }
                    else if (iLaenge > dGrenzeKlasse1Auswärts && iLaenge <= dGrenzeKlasse2Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse2;
                    }
                    else if (iLaenge > dGrenzeKlasse2Auswärts && iLaenge <= dGrenzeKlasse3Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse3;
                    }
                    else if (iLaenge > dGrenzeKlasse3Auswärts && iLaenge <= dGrenzeKlasse4Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse4;
                    }
                    else if (iLaenge > dGrenzeKlasse4Auswärts && iLaenge <= dGrenzeKlasse5Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse5;
                    }
                    else if (iLaenge > dGrenzeKlasse5Auswärts && iLaenge <= dGrenzeKlasse6Auswärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse6;
                    }

                    // This check runs independently of the class chain, so a row of any class can
                    // still be flagged. The range again excludes the minimum and includes the
                    // maximum.
                    if (iLaenge > dMinLängeSchwerlastAuswärts && iLaenge <= dMaxLängeSchwerlastAuswärts)
                    {
                        dr["Schwerlast"] = true;
                    }
                }

                else if (Convert.ToInt32(dr["Richtung"]) == 1)
                {
                    int iLaenge = Convert.ToInt32(dr["Laenge"]);
                    // Direction 1 uses its own factor and the bounds from the second block of
                    // createLängen; the ranges follow the same half-open rule as direction 0.
                    dr["Laenge_cm"] = Math.Ceiling(((iLaenge) / dFaktorEinwärts) * 100);

                    if (iLaenge > 0 && iLaenge <= dGrenzeKlasse1Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse1;
                    }
                    else if (iLaenge > dGrenzeKlasse1Einwärts && iLaenge <= dGrenzeKlasse2Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse2;
                    }
                    else if (iLaenge > dGrenzeKlasse2Einwärts && iLaenge <= dGrenzeKlasse3Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse3;
                    }
                    else if (iLaenge > dGrenzeKlasse3Einwärts && iLaenge <= dGrenzeKlasse4Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse4;
                    }
                    else if (iLaenge > dGrenzeKlasse4Einwärts && iLaenge <= dGrenzeKlasse5Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse5;
                    }
                    else if (iLaenge > dGrenzeKlasse5Einwärts && iLaenge <= dGrenzeKlasse6Einwärts)
                    {
                        dr["Fahrzeug"] = sFahrzeugklasse6;
                    }

                    // The bounds come from index 14 and 15, the heavy-load min and max for
                    // direction 1.
                    if (iLaenge > dMinLängeSchwerlastEinwärts && iLaenge <= dMaxLängeSchwerlastEinwärts)
                    {
                        dr["Schwerlast"] = true;
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Snaps each row's Datum down to the start of its intervallAuswertung-minute slot within
        /// the hour and drops the seconds. The slot goes into Datum and Uhrzeit, and a day number
        /// goes into Tag. Day 1 is the calendar day of the first row, so the first row must be the
        /// earliest. The table needs at least one row, since dt.Rows[0] is read.
        /// intervallAuswertung must be positive: with 0 the while loop never advances and never
        /// ends.
        /// </summary>
        public static DataTable summarizeVehicles(DataTable dt, int intervallAuswertung)
        {
            int day = 0;
            // Midnight of the first row's date is the reference for the Tag numbers: a row on that
            // day gets 1, a row on the next day gets 2.
            DateTime startdate = (DateTime)dt.Rows[0]["Datum"];
            startdate = new DateTime(startdate.Year, startdate.Month, startdate.Day, 0, 0, 0);

            foreach (DataRow dr in dt.Rows)
            {
                int intervallmaxglobal = intervallAuswertung;
                int intervallglobal = intervallAuswertung;
                DateTime currentdate = (DateTime)dr["Datum"];

                // Slots are tested in ascending order as [max - interval, max). Example with 15
                // minutes and minute 37: the tests are 0..15, 15..30 and 30..45, the third
                // matches, and the minute becomes 30. When the interval does not divide 60, such
                // as 25, only 0..25 and 25..50 are tested. A row at minute 55 then gets no slot
                // and keeps its original Datum, Uhrzeit and Tag.
                while (intervallmaxglobal <= 60)
                {
                    if (intervallmaxglobal - intervallglobal <= currentdate.Minute && currentdate.Minute < intervallmaxglobal)
                    {
                        // Year, month, day and hour are kept and the seconds are set to 0. With a
                        // 15-minute interval, 10:59:42 becomes 10:45:00.
                        DateTime date = new DateTime(currentdate.Year, currentdate.Month, currentdate.Day, currentdate.Hour, intervallmaxglobal - intervallglobal, 0);

                        // Days counts whole days between the snapped slot and the first row's
                        // midnight. A slot at 10:30 on the following day gives 1, so Tag becomes
                        // 2.
                        day = (date - startdate).Days + 1;

                        dr["Datum"] = date;
                        // Formatting the time and parsing it back drops the date part, and
                        // DateTime.Parse then supplies the current date. createTimeFinalDT builds
                        // its time grid the same way, so both sides carry the same date when they
                        // are compared.
                        dr["Uhrzeit"] = DateTime.Parse(date.ToLongTimeString());
                        dr["Tag"] = day;

                        // Once a slot matches, no later slot can, so the search stops.
                        break;
                    }
                    intervallmaxglobal += intervallglobal;
                }
            }

            return dt;
        }

        /// <summary>
        /// Aggregates rows per distinct Datum interval and tracks the peak day, peak interval and
        /// top speed. drs must be ordered by Datum, because groups are formed from consecutive
        /// equal values only. One PeakValuesCallerenII is always appended, even for an empty input;
        /// in that case it holds default dates and zeros.
        /// </summary>
        public static DataTable createSequenceVehicleDT(DataRow[] drs, decimal percentil, string fahrzeugklasse, List<PeakValuesCallerenII> peakValuesCallerens)
        {
            DataTable dTable = new DataTable();
            dTable.Columns.Add("Datum", typeof(DateTime));
            dTable.Columns.Add("Anzahl", typeof(int));
            dTable.Columns.Add("Mid", typeof(int));
            dTable.Columns.Add("Max", typeof(int));
            dTable.Columns.Add("V10", typeof(int));
            dTable.Columns.Add("V30", typeof(int));
            dTable.Columns.Add("V50", typeof(int));
            dTable.Columns.Add("V85", typeof(int));

            // dLastDate and lasttag remember the previous row. The first list collects speeds of
            // the current Datum group, the second those of the current Tag.
            DateTime dLastDate = new DateTime();
            int lasttag = 0;
            List<int> lGeschwindigkeiten = new List<int>();
            List<int> lGeschwindigkeiten2 = new List<int>();


            int maxDayCount = 0;
            DateTime maxDayDate = new DateTime();
            int maxHourCount = 0;
            DateTime maxHourDate = new DateTime();
            int maxVehicleSpeed = 0;
            DateTime maxVehicleDate = new DateTime();


            if (drs.Count() > 0)
            {
                // Starting with the first row's Datum keeps the first row from closing an empty
                // interval group. lasttag starts at 0 instead, so unless its Tag is 0 the first
                // row takes the day branch, where the empty day list is merely cleared.
                dLastDate = (DateTime)drs.ElementAt(0)["Datum"];
                int ID = int.Parse(drs.ElementAt(0)["Tag"].ToString());

                for (int i = 0; i < drs.Count(); i++)
                {
                    DateTime datumaktuell = (DateTime)drs.ElementAt(i)["Datum"];
                    int atag = int.Parse(drs.ElementAt(i)["Tag"].ToString());
                    // A new day is recognised only when Tag differs from the previous row's, so
                    // the rows of one day must be contiguous. The closed day is compared with
                    // strict >, so on equal counts the earlier day stays the peak. maxDayDate
                    // receives dLastDate, the Datum of the last row of the closed day.
                    if (atag != lasttag)
                    {
                        if (lGeschwindigkeiten2.Count != 0)
                        {
                            if (lGeschwindigkeiten2.Count > maxDayCount)
                            {
                                maxDayCount = lGeschwindigkeiten2.Count;
                                maxDayDate = dLastDate;
                            }
                            Console.WriteLine("Max Tag: " + dLastDate.ToShortDateString() + " " + lGeschwindigkeiten2.Count.ToString());
                        }
                        lGeschwindigkeiten2.Clear();
                        lGeschwindigkeiten2.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    else
                    {
                        lGeschwindigkeiten2.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }

                    lasttag = atag;

                    // A change of Datum closes the current interval group and writes one output
                    // row for it. A Datum that reappears after other values starts a separate
                    // group, which is why drs must be ordered.
                    if (datumaktuell != dLastDate)
                    {
                        if (lGeschwindigkeiten.Count != 0)
                        {
                            lGeschwindigkeiten.Sort();

                            int currentdaycount = lGeschwindigkeiten.Count();
                            int currentdaymax = lGeschwindigkeiten.Max();

                            DataRow newDr = dTable.NewRow();
                            newDr["Datum"] = dLastDate;
                            newDr["Anzahl"] = lGeschwindigkeiten.Count();
                            newDr["Mid"] = lGeschwindigkeiten.Average();
                            newDr["Max"] = lGeschwindigkeiten.Max();

                            // Percentile positions come from rounding (n - 1) * p. Convert.ToInt32
                            // rounds halves to the even integer, for decimal and double alike.
                            // Example with 11 sorted speeds and percentil 10: 10 * 0.1 = 1, the
                            // second value. With 4 speeds, V50 is 1.5, which rounds to 2, the
                            // third value. percentil is expected between 0 and 100; otherwise the
                            // index leaves the list and ElementAt throws.
                            int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                            if (index >= 0)
                            {
                                newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                            if (index >= 0)
                            {
                                newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                            if (index >= 0)
                            {
                                newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                            if (index >= 0)
                            {
                                newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                            }

                            dTable.Rows.Add(newDr);

                            // The interval with the most vehicles becomes the peak hour. Strict >
                            // keeps the earliest interval on ties, and the same rule applies to
                            // the top speed below.
                            if (currentdaycount > maxHourCount)
                            {
                                maxHourCount = currentdaycount;
                                maxHourDate = dLastDate;
                            }

                            if (currentdaymax > maxVehicleSpeed)
                            {
                                maxVehicleSpeed = currentdaymax;
                                maxVehicleDate = dLastDate;
                            }
                        }
                        // The row that triggered the change opens the new group, so its speed is
                        // added after the clear.
                        lGeschwindigkeiten.Clear();
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    else
                    {
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }

                    dLastDate = datumaktuell;
                }

                // The last interval and the last day are never closed inside the loop, so both are
                // finalised here. Every row's speed goes into both lists, so the day list is never
                // empty when this branch runs.
                if (lGeschwindigkeiten.Count != 0)
                {
                    lGeschwindigkeiten.Sort();

                    int currentdaycount = lGeschwindigkeiten.Count();
                    int currentdaymax = lGeschwindigkeiten.Max();

                    DataRow newDr = dTable.NewRow();
                    newDr["Datum"] = dLastDate;
                    newDr["Anzahl"] = lGeschwindigkeiten.Count();
                    newDr["Mid"] = lGeschwindigkeiten.Average();
                    newDr["Max"] = lGeschwindigkeiten.Max();

                    int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                    if (index >= 0)
                    {
                        newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                    if (index >= 0)
                    {
                        newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                    if (index >= 0)
                    {
                        newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                    if (index >= 0)
                    {
                        newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                    }

                    dTable.Rows.Add(newDr);

                    if (currentdaycount > maxHourCount)
                    {
                        maxHourCount = currentdaycount;
                        maxHourDate = dLastDate;
                    }

                    if (lGeschwindigkeiten2.Count > maxDayCount)
                    {
                        maxDayCount = lGeschwindigkeiten2.Count;
                        maxDayDate = dLastDate;
                    }

                    if (currentdaymax > maxVehicleSpeed)
                    {
                        maxVehicleSpeed = currentdaymax;
                        maxVehicleDate = dLastDate;
                    }

                    Console.WriteLine("Max Tag: " + dLastDate.ToShortDateString() + " " + lGeschwindigkeiten2.Count.ToString());
                }
            }

            // The caller's list is the only way the peaks leave the method. fahrzeugklasse is only
            // copied into the record and never used to filter rows.
            PeakValuesCallerenII peakValuesCalleren = new PeakValuesCallerenII();

            peakValuesCalleren.peakDay = maxDayDate; //Datum des Tages mit den meisten Fahrzeugen
            peakValuesCalleren.valuesDay = maxDayCount; //Anzahl Fahrzeuge
            peakValuesCalleren.peakHour = maxHourDate; //Datum der Stunde mit den meisten Fahrzeugen
            peakValuesCalleren.valuesHour = maxHourCount; //Anzahl Fahrzeuge
            peakValuesCalleren.peakSpeed = maxVehicleDate; //Datum mit schnellsten Fahrzeugen
            peakValuesCalleren.speed = maxVehicleSpeed; //Geschwindigkeit Schnellstes Fahrzeug
            peakValuesCalleren.vehicleClass = fahrzeugklasse; //Fahrzeugklasse

            peakValuesCallerens.Add(peakValuesCalleren);

            Console.WriteLine("Max Stunde: " + maxHourDate.ToString() + " " + maxHourCount.ToString());
            Console.WriteLine("Max Tag: " + maxDayDate.ToShortDateString() + " " + maxDayCount.ToString());
            return dTable;
        }

        /// <summary>
        /// Builds one row per slot from datedurchlaufstart (inclusive) to datedurchlaufende
        /// (exclusive), stepping intervallAuswertung minutes, and fills it from the seven per-slot
        /// tables. Example: 08:00 to 09:00 with 15 gives 08:00, 08:15, 08:30 and 08:45. Slots match
        /// only when the start lies on the same grid that summarizeVehicles snapped Datum to.
        /// Counts default to 0, while Mittel and Max stay DBNull when a table has no row for the
        /// slot. intervallAuswertung must be positive, or the loop never ends.
        /// </summary>
        public static DataTable createSequenceFinalDT(DataTable dtFahrzeugklasse1, DataTable dtFahrzeugklasse2, DataTable dtFahrzeugklasse3, DataTable dtFahrzeugklasse4, DataTable dtFahrzeugklasse5, DataTable dtFahrzeugklasse6, DataTable dtGesamt, DateTime datedurchlaufstart, DateTime datedurchlaufende, double intervallAuswertung)
        {
            DataTable dtFinal = new DataTable();
            dtFinal.Columns.Add("Datum", typeof(DateTime));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("AnzahlGesamt", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MittelGesamt", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MaxGesamt", typeof(int));
            dtFinal.Columns.Add("V85", typeof(int));
            dtFinal.Columns.Add("V50", typeof(int));
            dtFinal.Columns.Add("V30", typeof(int));
            dtFinal.Columns.Add("V10", typeof(int));

            // The loop advances the parameter itself; DateTime is a value type, so the caller's
            // variable is unchanged.
            for (; datedurchlaufstart < datedurchlaufende; datedurchlaufstart = datedurchlaufstart.AddMinutes(intervallAuswertung))
            {
                DataRow dr = dtFinal.NewRow();
                dr["Datum"] = datedurchlaufstart;
                dr["AnzahlFahrzeugklasse1"] = 0;
                dr["AnzahlFahrzeugklasse2"] = 0;
                dr["AnzahlFahrzeugklasse3"] = 0;
                dr["AnzahlFahrzeugklasse4"] = 0;
                dr["AnzahlFahrzeugklasse5"] = 0;
                dr["AnzahlFahrzeugklasse6"] = 0;
                dr["AnzahlGesamt"] = 0;

                // Each lookup filters on Datum equal to the slot rendered by DateTime.ToString, so
                // the DataTable expression parser must read that text back as the same instant.
                // Values are copied only when exactly one row matches; no match or several matches
                // leave the defaults.
                if (dtFahrzeugklasse1.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse2.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse3.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse4.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse5.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }

                if (dtFahrzeugklasse6.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                }

                // The percentile columns come only from the total table; the class tables
                // contribute counts, means and maxima.
                if (dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").Length == 1)
                {
                    dr["AnzahlGesamt"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxGesamt"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelGesamt"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["Mid"];
                    dr["V85"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["V85"];
                    dr["V50"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["V50"];
                    dr["V30"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["V30"];
                    dr["V10"] = dtGesamt.Select("Datum = '" + datedurchlaufstart.ToString() + "'").ElementAt(0)["V10"];
                }

                dtFinal.Rows.Add(dr);
            }

            return dtFinal;
        }

        /// <summary>
        /// Groups consecutive rows with the same Uhrzeit and writes count, mean, maximum and
        /// percentile speeds per time of day. Rows must be sorted by Uhrzeit, because a time that
        /// reappears after another starts a new group and yields a second row for that time.
        /// Fahrzeug is declared but never filled, and no peak values are collected.
        /// </summary>
        public static DataTable createSequenceTimeDT(DataRow[] drs, decimal percentil)
        {
            DataTable dTable = new DataTable();
            dTable.Columns.Add("Uhrzeit", typeof(DateTime));
            dTable.Columns.Add("Fahrzeug", typeof(string));
            dTable.Columns.Add("Anzahl", typeof(int));
            dTable.Columns.Add("Mid", typeof(int));
            dTable.Columns.Add("Max", typeof(int));
            dTable.Columns.Add("V10", typeof(int));
            dTable.Columns.Add("V30", typeof(int));
            dTable.Columns.Add("V50", typeof(int));
            dTable.Columns.Add("V85", typeof(int));

            DateTime dLastDate = new DateTime();
            List<int> lGeschwindigkeiten = new List<int>();
            if (drs.Count() > 0)
            {
                // Uhrzeit is cast to string and parsed, so the source column must hold text;
                // DBNull or a non-string value throws. Parsing a time-only text attaches the
                // current date, matching the grid in createTimeFinalDT.
                dLastDate = DateTime.Parse((string)drs.ElementAt(0)["Uhrzeit"]);
                for (int i = 0; i < drs.Count(); i++)
                {
                    DateTime datumaktuell = DateTime.Parse((string)drs.ElementAt(i)["Uhrzeit"]);
                    // A change of time closes the running group. The first row cannot close one,
                    // because dLastDate was set from it.
                    if (datumaktuell != dLastDate)
                    {
                        if (lGeschwindigkeiten.Count() != 0)
                        {
                            lGeschwindigkeiten.Sort();

                            DataRow newDr = dTable.NewRow();
                            newDr["Uhrzeit"] = dLastDate;
                            newDr["Anzahl"] = lGeschwindigkeiten.Count();
                            newDr["Mid"] = lGeschwindigkeiten.Average();
                            newDr["Max"] = lGeschwindigkeiten.Max();

                            int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                            // As in createSequenceVehicleDT, an index of 0 takes the lowest
                            // value, so a group of one reading has that reading as every
                            // percentile. 0.5 rounds to 0 by ties-to-even for n = 2.
                            if (index >= 0)
                            {
                                newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                            if (index >= 0)
                            {
                                newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                            if (index >= 0)
                            {
                                newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                            if (index >= 0)
                            {
                                newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                            }

                            dTable.Rows.Add(newDr);
                        }

                        // The row that changed the time starts the new group.
                        lGeschwindigkeiten.Clear();
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    else
                    {
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    dLastDate = datumaktuell;
                }

                // The last group is never closed inside the loop, so it is written here.
                if (lGeschwindigkeiten.Count() != 0)
                {
                    lGeschwindigkeiten.Sort();
                    DataRow newDr = dTable.NewRow();
                    newDr["Uhrzeit"] = dLastDate;
                    newDr["Anzahl"] = lGeschwindigkeiten.Count();
                    newDr["Mid"] = lGeschwindigkeiten.Average();
                    newDr["Max"] = lGeschwindigkeiten.Max();

                    int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                    if (index >= 0)
                    {
                        newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                    if (index >= 0)
                    {
                        newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                    if (index >= 0)
                    {
                        newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                    if (index >= 0)
                    {
                        newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                    }

                    dTable.Rows.Add(newDr);
                }
            }

            return dTable;
        }

        /// <summary>
        /// The time-of-day grid runs from 00:00 up to 23:59:59 in steps of intervallAuswertung
        /// minutes. With 15-minute steps the last slot is 23:45.
        /// </summary>
        public static DataTable createTimeFinalDT(DataTable dtFahrzeugklasse1, DataTable dtFahrzeugklasse2, DataTable dtFahrzeugklasse3, DataTable dtFahrzeugklasse4, DataTable dtFahrzeugklasse5, DataTable dtFahrzeugklasse6, DataTable dtGesamt, int intervallAuswertung)
        {
            DataTable dtFinal = new DataTable();
            DateTime startuhrzeitdt1 = new DateTime(2010, 1, 1, 0, 0, 0);
            // Formatting the fixed date's times and parsing them back keeps only the clock time
            // and attaches the current date. That is the same form summarizeVehicles and
            // createSequenceTimeDT produce, so Select can match slot by slot.
            DateTime startuhrzeitsave = DateTime.Parse(startuhrzeitdt1.ToLongTimeString());
            DateTime enduhrzeitdt1 = new DateTime(2010, 1, 1, 23, 59, 59);
            DateTime enduhrzeitsave = DateTime.Parse(enduhrzeitdt1.ToLongTimeString());

            dtFinal.Columns.Add("Uhrzeit", typeof(DateTime));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("AnzahlGesamt", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MittelGesamt", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MaxGesamt", typeof(int));
            dtFinal.Columns.Add("V85", typeof(int));
            dtFinal.Columns.Add("V50", typeof(int));
            dtFinal.Columns.Add("V30", typeof(int));
            dtFinal.Columns.Add("V10", typeof(int));

            // intervallAuswertung must be positive, or the loop never ends. With 60 it yields 24
            // rows, 00:00 to 23:00.
            for (; startuhrzeitsave <= enduhrzeitsave; startuhrzeitsave = startuhrzeitsave.AddMinutes(intervallAuswertung))
            {
                DataRow dr = dtFinal.NewRow();
                dr["Uhrzeit"] = startuhrzeitsave;
                dr["AnzahlFahrzeugklasse1"] = 0;
                dr["AnzahlFahrzeugklasse2"] = 0;
                dr["AnzahlFahrzeugklasse3"] = 0;
                dr["AnzahlFahrzeugklasse4"] = 0;
                dr["AnzahlFahrzeugklasse5"] = 0;
                dr["AnzahlFahrzeugklasse6"] = 0;
                dr["AnzahlGesamt"] = 0;
                // Lookups key on Uhrzeit. A table contributes only when exactly one of its rows
                // has that time, so duplicate times from unsorted input leave the defaults in
                // place.
                if (dtFahrzeugklasse1.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Uhrzeit = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse2.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse3.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse4.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse5.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }

                if (dtFahrzeugklasse6.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                }

                if (dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").Length == 1)
                {
                    dr["AnzahlGesamt"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxGesamt"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelGesamt"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["Mid"];
                    dr["V85"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["V85"];
                    dr["V50"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["V50"];
                    dr["V30"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["V30"];
                    dr["V10"] = dtGesamt.Select("Uhrzeit  = '" + startuhrzeitsave.ToString() + "'").ElementAt(0)["V10"];
                }

                dtFinal.Rows.Add(dr);
            }

            return dtFinal;
        }

        /// <summary>
        /// Groups consecutive rows by their Wochentag number, cast to DayOfWeek where 0 is Sunday
        /// and 6 is Saturday, and writes count, mean, maximum and percentile speeds per weekday.
        /// Rows must be sorted by Wochentag so that each weekday forms one run; a weekday appearing
        /// in two runs yields two rows.
        /// </summary>
        public static DataTable createSequenceWeekdayDT(DataRow[] drs, decimal percentil)
        {
            DataTable dTable = new DataTable();
            dTable.Columns.Add("Wochentag", typeof(DayOfWeek));
            dTable.Columns.Add("Fahrzeug", typeof(string));
            dTable.Columns.Add("Anzahl", typeof(int));
            dTable.Columns.Add("Mid", typeof(int));
            dTable.Columns.Add("Max", typeof(int));
            dTable.Columns.Add("V10", typeof(int));
            dTable.Columns.Add("V30", typeof(int));
            dTable.Columns.Add("V50", typeof(int));
            dTable.Columns.Add("V85", typeof(int));

            DayOfWeek day = DayOfWeek.Sunday;
            DayOfWeek lastDay = DayOfWeek.Sunday;
            List<int> lGeschwindigkeiten = new List<int>();
            if (drs.Count() > 0)
            {
                // Both trackers start at the first row's weekday, so the first row joins the
                // running group instead of closing an empty one. The Sunday defaults remain only
                // for an empty drs.
                int datum = Convert.ToInt32(drs.ElementAt(0)["Wochentag"]);
                lastDay = (DayOfWeek)datum;
                day = (DayOfWeek)datum;

                for (int i = 0; i < drs.Count(); i++)
                {
                    day = (DayOfWeek)Convert.ToInt32(drs.ElementAt(i)["Wochentag"]);
                    // On a change, the group being closed is lastDay's. The console lines report
                    // the new weekday and the Datum of the row that opened it.
                    if (day != lastDay)
                    {
                        if (lGeschwindigkeiten.Count() != 0)
                        {
                            Console.WriteLine("lGeschwindigkeiten.Count datumaktuell: " + day.ToString());
                            Console.WriteLine("lGeschwindigkeiten.Count Datum: " + drs.ElementAt(i)["Datum"].ToString());
                            Console.WriteLine(day);
                            Console.WriteLine(drs.ElementAt(i)["Datum"]);
                            lGeschwindigkeiten.Sort();

                            DataRow newDr = dTable.NewRow();
                            newDr["Wochentag"] = lastDay;
                            newDr["Anzahl"] = lGeschwindigkeiten.Count();
                            newDr["Mid"] = lGeschwindigkeiten.Average();
                            newDr["Max"] = lGeschwindigkeiten.Max();

                            int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                            // As in createSequenceTimeDT, an index of 0 takes the lowest value.
                            if (index >= 0)
                            {
                                newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                            if (index >= 0)
                            {
                                newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                            if (index >= 0)
                            {
                                newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                            if (index >= 0)
                            {
                                newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                            }
                            dTable.Rows.Add(newDr);
                        }
                        // The current row opens the next weekday's group.
                        lGeschwindigkeiten.Clear();
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    else
                    {
                        lGeschwindigkeiten.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    lastDay = day;
                }

                // The final weekday run is written here, because the loop closes a run only when
                // the next one starts.
                if (lGeschwindigkeiten.Count() != 0)
                {
                    lGeschwindigkeiten.Sort();
                    DataRow newDr = dTable.NewRow();
                    newDr["Wochentag"] = lastDay;
                    newDr["Anzahl"] = lGeschwindigkeiten.Count();
                    newDr["Mid"] = lGeschwindigkeiten.Average();
                    newDr["Max"] = lGeschwindigkeiten.Max();

                    int index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * (percentil / 100)));
                    if (index >= 0)
                    {
                        newDr["V10"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.3));
                    if (index >= 0)
                    {
                        newDr["V30"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.5));
                    if (index >= 0)
                    {
                        newDr["V50"] = lGeschwindigkeiten.ElementAt(index);
                    }
                    index = Convert.ToInt32(((lGeschwindigkeiten.Count - 1) * 0.85));
                    if (index >= 0)
                    {
                        newDr["V85"] = lGeschwindigkeiten.ElementAt(index);
                    }

                    dTable.Rows.Add(newDr);
                }
            }
            return dTable;
        }

        /// <summary>
        /// Merges the seven per-weekday tables into seven rows ordered Monday to Saturday and then
        /// Sunday, labelled with the current culture's day names. Counts default to 0, while Mittel
        /// and Max stay DBNull for a table without a row for that weekday. V85 to V10 come only
        /// from dtGesamt.
        /// </summary>
        public static DataTable createWeekdayFinalDT(DataTable dtFahrzeugklasse1, DataTable dtFahrzeugklasse2, DataTable dtFahrzeugklasse3, DataTable dtFahrzeugklasse4, DataTable dtFahrzeugklasse5, DataTable dtFahrzeugklasse6, DataTable dtGesamt)
        {
            DataTable dtFinal = new DataTable();
            int i = 1;
            int end = 7;
            dtFinal.Columns.Add("Wochentag", typeof(string));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("AnzahlFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("AnzahlGesamt", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MittelFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MittelGesamt", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse1", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse2", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse3", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse4", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse5", typeof(int));
            dtFinal.Columns.Add("MaxFahrzeugklasse6", typeof(int));
            dtFinal.Columns.Add("MaxGesamt", typeof(int));
            dtFinal.Columns.Add("V85", typeof(int));
            dtFinal.Columns.Add("V50", typeof(int));
            dtFinal.Columns.Add("V30", typeof(int));
            dtFinal.Columns.Add("V10", typeof(int));

            for (; i <= end; i++)
            {
                // i runs from 1 to 7, and mapping 7 to 0 puts Sunday (DayOfWeek 0) last. Trace: i
                // = 1 to 6 give Monday to Saturday. i = 7 becomes 0 for Sunday, is reset to 7
                // after the row is added, and the increment to 8 ends the loop, so exactly seven
                // rows are written.
                if (i == 7)
                {
                    i = 0;
                }

                DataRow dr = dtFinal.NewRow();
                DayOfWeek day = ((DayOfWeek)i);
                // DayNames is indexed by the DayOfWeek value, so the label follows
                // CultureInfo.CurrentCulture.
                dr["Wochentag"] = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)day];
                dr["AnzahlFahrzeugklasse1"] = 0;
                dr["AnzahlFahrzeugklasse2"] = 0;
                dr["AnzahlFahrzeugklasse3"] = 0;
                dr["AnzahlFahrzeugklasse4"] = 0;
                dr["AnzahlFahrzeugklasse5"] = 0;
                dr["AnzahlFahrzeugklasse6"] = 0;
                dr["AnzahlGesamt"] = 0;
                // The lookup compares Wochentag with the numeric day as text; values are copied
                // only when exactly one row matches.
                if (dtFahrzeugklasse1.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Wochentag = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse1"] = dtFahrzeugklasse1.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse2.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse2"] = dtFahrzeugklasse2.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse3.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse3"] = dtFahrzeugklasse3.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse4.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse4"] = dtFahrzeugklasse4.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }
                if (dtFahrzeugklasse5.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse5"] = dtFahrzeugklasse5.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }

                if (dtFahrzeugklasse6.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelFahrzeugklasse6"] = dtFahrzeugklasse6.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                }

                if (dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").Length == 1)
                {
                    dr["AnzahlGesamt"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Anzahl"];
                    dr["MaxGesamt"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Max"];
                    dr["MittelGesamt"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["Mid"];
                    dr["V85"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["V85"];
                    dr["V50"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["V50"];
                    dr["V30"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["V30"];
                    dr["V10"] = dtGesamt.Select("Wochentag  = '" + i.ToString() + "'").ElementAt(0)["V10"];
                }

                dtFinal.Rows.Add(dr);

                // Restoring 7 keeps the Sunday pass from restarting the loop at 1.
                if(i == 0)
                {
                    i = 7;
                }
            }

            return dtFinal;
        }

        /// <summary>
        /// Returns seven rows of count, mean, maximum and percentile speeds: rows 0 to 5 for
        /// Fahrzeugklasse1 to 6 and row 6 for all rows together. richtung 0 or 1 keeps that
        /// direction, 2 keeps both, and any other value leaves drs empty, giving all zeros. Rows
        /// whose Fahrzeug is Undefiniert are left out entirely. Rows with any other name outside
        /// the six classes count only in the total.
        /// </summary>
        public static DataTable createChartInfoDT(DataTable dt, DateTime startdatum, DateTime stopdatum, int richtung, decimal percentil)
        {
            DataTable dTable = new DataTable();
            dTable.Columns.Add("Anzahl", typeof(int));
            dTable.Columns.Add("Vd", typeof(double));
            dTable.Columns.Add("Vmax", typeof(int));
            dTable.Columns.Add("V85", typeof(int));
            dTable.Columns.Add("V50", typeof(int));
            dTable.Columns.Add("V30", typeof(int));
            dTable.Columns.Add("V10", typeof(int));

            List<int> lGeschwindigkeitenFahrzeugklasse1 = new List<int>();
            List<int> lGeschwindigkeitenFahrzeugklasse2 = new List<int>();
            List<int> lGeschwindigkeitenFahrzeugklasse3 = new List<int>();
            List<int> lGeschwindigkeitenFahrzeugklasse4 = new List<int>();
            List<int> lGeschwindigkeitenFahrzeugklasse5 = new List<int>();
            List<int> lGeschwindigkeitenFahrzeugklasse6 = new List<int>();
            List<int> lGeschwindigkeitenGesamt = new List<int>();
            List<int> lAnzahl = new List<int>();
            List<int> lDurchschnitt = new List<int>();
            List<int> lMax = new List<int>();
            List<int> lV85 = new List<int>();
            List<int> lV50 = new List<int>();
            List<int> lV30 = new List<int>();
            List<int> lV10 = new List<int>();

            DataRow[] drs = new DataRow[0];
            if (richtung == 0)
            {
                // The dates go into the filter as DateTime.ToString text, and both ends are
                // inclusive.
                drs = dt.Select("Richtung = 0 and Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }
            else if(richtung == 1)
            {
                drs = dt.Select("Richtung = 1 and Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }
            else if(richtung == 2)
            {
                drs = dt.Select("Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }


            for (int i = 0; i <= drs.Count() - 1; i++)
            {
                int iGeschwindigkeit = Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]);
                // The direct casts need Fahrzeug to be a string and Abstand a double. DBNull in
                // either throws InvalidCastException, so every selected row needs a class name
                // before this runs.
                string filterKlassen = (string)drs.ElementAt(i)["Fahrzeug"];
                double tabstand = (double)drs.ElementAt(i)["Abstand"];
                if (filterKlassen != "Undefiniert")
                {
                    lGeschwindigkeitenGesamt.Add(iGeschwindigkeit);
                    if (filterKlassen == "Fahrzeugklasse1")
                    {
                        lGeschwindigkeitenFahrzeugklasse1.Add(iGeschwindigkeit);
                    }
                    if (filterKlassen == "Fahrzeugklasse2")
                    {
                        lGeschwindigkeitenFahrzeugklasse2.Add(iGeschwindigkeit);
                    }
                    if (filterKlassen == "Fahrzeugklasse3")
                    {
                        lGeschwindigkeitenFahrzeugklasse3.Add(iGeschwindigkeit);
                    }
                    if (filterKlassen == "Fahrzeugklasse4")
                    {
                        lGeschwindigkeitenFahrzeugklasse4.Add(iGeschwindigkeit);
                    }
                    if (filterKlassen == "Fahrzeugklasse5")
                    {
                        lGeschwindigkeitenFahrzeugklasse5.Add(iGeschwindigkeit);
                    }
                    if (filterKlassen == "Fahrzeugklasse6")
                    {
                        lGeschwindigkeitenFahrzeugklasse6.Add(iGeschwindigkeit);
                    }
                }
            }

            // Sorting each list makes the positional percentile picks below valid.
            lGeschwindigkeitenFahrzeugklasse1.Sort();
            lGeschwindigkeitenFahrzeugklasse2.Sort();
            lGeschwindigkeitenFahrzeugklasse3.Sort();
            lGeschwindigkeitenFahrzeugklasse4.Sort();
            lGeschwindigkeitenFahrzeugklasse5.Sort();
            lGeschwindigkeitenFahrzeugklasse6.Sort();
            lGeschwindigkeitenGesamt.Sort();

            // Counts are taken before the zero placeholders are added, so an empty class reports 0
            // vehicles rather than 1.
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse1.Count());
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse2.Count());
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse3.Count());
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse4.Count());
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse5.Count());
            lAnzahl.Add(lGeschwindigkeitenFahrzeugklasse6.Count());
            lAnzahl.Add(lGeschwindigkeitenGesamt.Count());

            // Average, Max and ElementAt throw on an empty list. A single 0 lets an empty class
            // report 0 for every statistic.
            if (lGeschwindigkeitenFahrzeugklasse1.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse1.Add(0);
            }
            if (lGeschwindigkeitenFahrzeugklasse2.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse2.Add(0);
            }
            if (lGeschwindigkeitenFahrzeugklasse3.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse3.Add(0);
            }
            if (lGeschwindigkeitenFahrzeugklasse4.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse4.Add(0);
            }
            if (lGeschwindigkeitenFahrzeugklasse5.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse5.Add(0);
            }
            if (lGeschwindigkeitenFahrzeugklasse6.Count == 0)
            {
                lGeschwindigkeitenFahrzeugklasse6.Add(0);
            }
            if (lGeschwindigkeitenGesamt.Count == 0)
            {
                lGeschwindigkeitenGesamt.Add(0);
            }

            // Convert.ToInt32 rounds the mean half to even: an average of 52.5 becomes 52 and 53.5
            // becomes 54. The integer is then stored in the double Vd column.
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse1.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse2.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse3.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse4.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse5.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenFahrzeugklasse6.Average()));
            lDurchschnitt.Add(Convert.ToInt32(lGeschwindigkeitenGesamt.Average()));

            lMax.Add(lGeschwindigkeitenFahrzeugklasse1.Max());
            lMax.Add(lGeschwindigkeitenFahrzeugklasse2.Max());
            lMax.Add(lGeschwindigkeitenFahrzeugklasse3.Max());
            lMax.Add(lGeschwindigkeitenFahrzeugklasse4.Max());
            lMax.Add(lGeschwindigkeitenFahrzeugklasse5.Max());
            lMax.Add(lGeschwindigkeitenFahrzeugklasse6.Max());
            lMax.Add(lGeschwindigkeitenGesamt.Max());

            // The index is (n - 1) * 0.85 rounded to the nearest integer, halves to even. With 21
            // sorted speeds it is 17, the eighteenth value; with a one-element placeholder list it
            // is 0.
            lV85.Add(lGeschwindigkeitenFahrzeugklasse1.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse1.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenFahrzeugklasse2.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse2.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenFahrzeugklasse3.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse3.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenFahrzeugklasse4.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse4.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenFahrzeugklasse5.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse5.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenFahrzeugklasse6.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse6.Count - 1) * 0.85)));
            lV85.Add(lGeschwindigkeitenGesamt.ElementAt(Convert.ToInt32((lGeschwindigkeitenGesamt.Count - 1) * 0.85)));

            lV50.Add(lGeschwindigkeitenFahrzeugklasse1.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse1.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenFahrzeugklasse2.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse2.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenFahrzeugklasse3.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse3.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenFahrzeugklasse4.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse4.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenFahrzeugklasse5.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse5.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenFahrzeugklasse6.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse6.Count - 1) * 0.50)));
            lV50.Add(lGeschwindigkeitenGesamt.ElementAt(Convert.ToInt32((lGeschwindigkeitenGesamt.Count - 1) * 0.50)));

            lV30.Add(lGeschwindigkeitenFahrzeugklasse1.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse1.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenFahrzeugklasse2.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse2.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenFahrzeugklasse3.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse3.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenFahrzeugklasse4.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse4.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenFahrzeugklasse5.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse5.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenFahrzeugklasse6.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse6.Count - 1) * 0.30)));
            lV30.Add(lGeschwindigkeitenGesamt.ElementAt(Convert.ToInt32((lGeschwindigkeitenGesamt.Count - 1) * 0.30)));

            // V10 uses the caller's percentil rather than a fixed 10. Values above 100 push the
            // index past the end, and ElementAt throws.
            lV10.Add(lGeschwindigkeitenFahrzeugklasse1.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse1.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenFahrzeugklasse2.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse2.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenFahrzeugklasse3.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse3.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenFahrzeugklasse4.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse4.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenFahrzeugklasse5.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse5.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenFahrzeugklasse6.ElementAt(Convert.ToInt32((lGeschwindigkeitenFahrzeugklasse6.Count - 1) * (percentil / 100))));
            lV10.Add(lGeschwindigkeitenGesamt.ElementAt(Convert.ToInt32((lGeschwindigkeitenGesamt.Count - 1) * (percentil / 100))));

            // y walks the seven parallel lists in step: 0 to 5 for the classes and 6 for the
            // total.
            for (int y = 0; y <= 6; y++)
            {
                DataRow dr = dTable.NewRow();
                dr["Anzahl"] = lAnzahl.ElementAt(y);
                dr["Vd"] = lDurchschnitt.ElementAt(y);
                dr["Vmax"] = lMax.ElementAt(y);
                dr["V85"] = lV85.ElementAt(y);
                dr["V50"] = lV50.ElementAt(y);
                dr["V30"] = lV30.ElementAt(y);
                dr["V10"] = lV10.ElementAt(y);

                dTable.Rows.Add(dr);
            }
            return dTable;
        }

        /// <summary>
        /// Returns eight figures in fixed order: the speed limit, the percentage of counted
        /// vehicles above it, the mean Abstand, the percentage with a gap above 0 and below
        /// kolonnenLücke, vehicles per day, vehicles per year, the percentage flagged Schwerlast,
        /// and richtung. Direction filtering and the exclusion of Undefiniert rows work as in
        /// createChartInfoDT. With no counted rows, the three percentages and the mean are 0
        /// divided by 0, which is NaN.
        /// </summary>
        public static List<double> createChartInfoList(DataTable dt, DateTime startdatum, DateTime stopdatum, int tempolimit, double kolonnenLücke, int richtung)
        {
            double dAnzahlZuSchnell = 0;
            double dAnzahlKolonne = 0;
            int iCounter = 0;
            int iAnzahlTag = 0;
            int iAnzahlJahr = 0;
            double dAnzahlSchwerlast = 0;
            double dSummeAbstand = 0;
            List<double> sRatingListe = new List<double>();
            sRatingListe.Add(tempolimit);

            DataRow[] drs = new DataRow[0];
            if (richtung == 0)
            {
                drs = dt.Select("Richtung = 0 and Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }
            else if (richtung == 1)
            {
                drs = dt.Select("Richtung = 1 and Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }
            else if (richtung == 2)
            {
                drs = dt.Select("Datum >= '" + startdatum.ToString() + "' and Datum <= '" + stopdatum.ToString() + "'");
            }

            for (int i = 0; i <= drs.Count() - 1; i++)
            {
                int iLänge = Convert.ToInt32(drs.ElementAt(i)["Laenge"]);
                int iGeschwindigkeit = Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]);
                string filterKlassen = (string)drs.ElementAt(i)["Fahrzeug"];
                double tabstand = (double)drs.ElementAt(i)["Abstand"];
                // The direct cast needs Schwerlast to be a bool; DBNull throws, so the column must
                // be filled for every selected row.
                bool bSchwerlast = (bool)drs.ElementAt(i)["Schwerlast"];

                if (filterKlassen != "Undefiniert")
                {
                    iCounter += 1;
                    if (iGeschwindigkeit > tempolimit)
                    {
                        dAnzahlZuSchnell += 1;
                    }
                    // Only gaps strictly between 0 and kolonnenLücke count as queueing. A gap of 0
                    // is excluded here but still adds to the sum used for the mean.
                    if (tabstand > 0 && tabstand < kolonnenLücke)
                    {
                        dAnzahlKolonne += 1;
                    }
                    dSummeAbstand += tabstand;

                    if (bSchwerlast == true)
                    {
                        dAnzahlSchwerlast += 1;
                    }
                }
            }

            // The percentages are taken over iCounter, the rows not marked Undefiniert, not over
            // all selected rows.
            sRatingListe.Add(dAnzahlZuSchnell / iCounter * 100);
            sRatingListe.Add(dSummeAbstand / iCounter);
            sRatingListe.Add(dAnzahlKolonne / iCounter * 100);

            // Hours are built from the Days, Hours and Minutes of the span, so seconds are
            // ignored: 2 days, 3 hours and 30 minutes give 48 + 3 + 0.5 = 51.5.
            TimeSpan t = stopdatum - startdatum;
            double dStunden2 = (Convert.ToDouble(t.Minutes)) / 60;
            double dStundenanzahl = t.Days * 24 + t.Hours + dStunden2;
            Console.WriteLine(dStundenanzahl.ToString() + " " + iCounter.ToString());

            // The count is scaled to 24 hours: 200 vehicles over 48 hours give 200 / 48 * 24 = 100
            // a day and 36500 a year. A span shorter than one minute gives 0 hours; the quotient
            // becomes infinity or NaN, and Convert.ToInt32 throws OverflowException.
            iAnzahlTag = Convert.ToInt32((iCounter / dStundenanzahl) * 24);
            iAnzahlJahr = iAnzahlTag * 365;

            sRatingListe.Add(iAnzahlTag);
            sRatingListe.Add(iAnzahlJahr);
            sRatingListe.Add(dAnzahlSchwerlast / iCounter * 100);
            sRatingListe.Add(richtung);
            return sRatingListe;
        }

        /// <summary>
        /// Builds a speed histogram. lGeschwindigkeiten holds ascending bin edges; n edges give n -
        /// 1 bins, and bin x covers speeds above edge x up to and including edge x + 1. Each row
        /// counts vehicles per class in one bin. A final Gesamt row counts all rows not marked
        /// Undefiniert, including speeds outside every bin. Example with edges 0, 30, 50, 70 and
        /// 200: the bins are labelled &lt;= 30, 31-50, 51-70 and &gt; 70, and a speed of 0 or above
        /// 200 lands in no bin.
        /// </summary>
        public static DataTable createFrequencyVehicleDT(DataRow[] drs, List<int> lGeschwindigkeiten)
        {
            DataTable dTable = new DataTable();
            dTable.Columns.Add("Bereich", typeof(string));
            dTable.Columns.Add("Fahrzeugklasse1", typeof(int));
            dTable.Columns.Add("Fahrzeugklasse2", typeof(int));
            dTable.Columns.Add("Fahrzeugklasse3", typeof(int));
            dTable.Columns.Add("Fahrzeugklasse4", typeof(int));
            dTable.Columns.Add("Fahrzeugklasse5", typeof(int));
            dTable.Columns.Add("Fahrzeugklasse6", typeof(int));
            dTable.Columns.Add("Gesamt", typeof(int));

            List<List<string>> lSpeedbereiche = new List<List<string>>(); //List of Lists for the Speed Bereiche
            // There is one list per bin. With fewer than two edges there are no bins, and only the
            // Gesamt row is written.
            for (int y = 0; y < lGeschwindigkeiten.Count - 1; y++)
            {
                lSpeedbereiche.Add(new List<string>());
            }

            List<string> lSpeedbereicheAll = new List<string>(); //List for Speed "Gesamt"
            for (int i = 0; i <= drs.Count() - 1; i++)
            {
                int iGeschwindigkeit = Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]);
                string filterKlassen = (string)drs.ElementAt(i)["Fahrzeug"];

                for (int x = 0; x < lSpeedbereiche.Count; x++)
                {
                    // Each speed is checked against every bin; with ascending edges, at most one
                    // bin matches. The class name is stored, Undefiniert included, and
                    // häufigkeitsliste does the counting.
                    if (iGeschwindigkeit > lGeschwindigkeiten.ElementAt(x) && iGeschwindigkeit <= lGeschwindigkeiten.ElementAt(x + 1))
                    {
                        lSpeedbereiche[x].Add(filterKlassen);
                    }
                }

                if (filterKlassen != "Undefiniert")
                {
                    lSpeedbereicheAll.Add(filterKlassen);
                }
            }

            for (int y = 0; y <= lSpeedbereiche.Count - 1; y++)
            {
                string sBereich = "";
                // The first label wins when there is only one bin, so two edges give a single <=
                // row. The last label shows only the lower edge. A middle label adds 1 to the
                // lower edge, because that edge itself belongs to the bin below.
                if (y == 0)
                {
                    sBereich = "<= " + lGeschwindigkeiten.ElementAt(y + 1).ToString();
                }
                else if (y == lSpeedbereiche.Count - 1)
                {
                    sBereich = "> " + lGeschwindigkeiten.ElementAt(y).ToString();
                }
                else
                {
                    sBereich = (lGeschwindigkeiten.ElementAt(y) + 1).ToString() + "-" + lGeschwindigkeiten.ElementAt(y + 1).ToString();
                }

                dTable.Rows.Add(häufigkeitsliste(sBereich, lSpeedbereiche.ElementAt(y), dTable));
            }

            dTable.Rows.Add(häufigkeitsliste("Gesamt", lSpeedbereicheAll, dTable));
            return dTable;
        }

        /// <summary>
        /// Creates a row of dt that counts each exact class name in lFahrzeuge, but does not add
        /// it; the caller does. Gesamt counts every entry except Undefiniert, so a name outside the
        /// six classes raises Gesamt without appearing in any class column.
        /// </summary>
        public static DataRow häufigkeitsliste(string sBereich, List<string> lFahrzeuge, DataTable dt)
        {
            DataRow dr = dt.NewRow();
            dr["Bereich"] = sBereich;

            dr["Fahrzeugklasse1"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse1");
            dr["Fahrzeugklasse2"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse2");
            dr["Fahrzeugklasse3"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse3");
            dr["Fahrzeugklasse4"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse4");
            dr["Fahrzeugklasse5"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse5");
            dr["Fahrzeugklasse6"] = lFahrzeuge.Count(item => item == "Fahrzeugklasse6");
            dr["Gesamt"] = lFahrzeuge.Count(item => item != "Undefiniert");
            return dr;
        }

        /// <summary>
        /// Builds one row of table for the section from abschnittAnfang to abschnittEnde, without
        /// adding it. The row holds count, mean and maximum speed per class and for all
        /// non-Undefiniert rows, plus V10 and V85 of the total. table must already have the
        /// AbschnittStart, AbschnittStop, per-class and Gesamt Anzahl, Mittel and Max, V85 and V10
        /// columns. Statistics default to 0, so an empty class or an empty drs gives zeros instead
        /// of throwing.
        /// </summary>
        public static DataRow datasheetDT(DataRow[] drs, DataTable table, DateTime abschnittAnfang, DateTime abschnittEnde, decimal wählbaresPercentil)
        {
            string sAnzahl = "Anzahl";
            string sMittel = "Mittel";
            string sMax = "Max";
            List<int> lFahrzeugklasse1 = new List<int>();
            List<int> lFahrzeugklasse2 = new List<int>();
            List<int> lFahrzeugklasse3 = new List<int>();
            List<int> lFahrzeugklasse4 = new List<int>();
            List<int> lFahrzeugklasse5 = new List<int>();
            List<int> lFahrzeugklasse6 = new List<int>();
            List<int> lGesamt = new List<int>();

            if (drs.Count() > 0)
            {
                for (int i = 0; i < drs.Count(); i++)
                {
                    // A row's class is compared with each literal in turn. A name outside the six
                    // classes reaches only the total, and a DBNull Fahrzeug makes the string cast
                    // throw.
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse1")
                    {
                        lFahrzeugklasse1.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse2")
                    {
                        lFahrzeugklasse2.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse3")
                    {
                        lFahrzeugklasse3.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse4")
                    {
                        lFahrzeugklasse4.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse5")
                    {
                        lFahrzeugklasse5.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] == "Fahrzeugklasse6")
                    {
                        lFahrzeugklasse6.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                    if ((string)drs.ElementAt(i)["Fahrzeug"] != "Undefiniert")
                    {
                        lGesamt.Add(Convert.ToInt32(drs.ElementAt(i)["Geschwindigkeit"]));
                    }
                }
            }

            DataRow dr = table.NewRow();
            dr["AbschnittStart"] = abschnittAnfang;
            dr["AbschnittStop"] = abschnittEnde;
            dr[sAnzahl + "Fahrzeugklasse1"] = lFahrzeugklasse1.Count;
            dr[sAnzahl + "Fahrzeugklasse2"] = lFahrzeugklasse2.Count;
            dr[sAnzahl + "Fahrzeugklasse3"] = lFahrzeugklasse3.Count;
            dr[sAnzahl + "Fahrzeugklasse4"] = lFahrzeugklasse4.Count;
            dr[sAnzahl + "Fahrzeugklasse5"] = lFahrzeugklasse5.Count;
            dr[sAnzahl + "Fahrzeugklasse6"] = lFahrzeugklasse6.Count;
            dr[sAnzahl + "Gesamt"] = lGesamt.Count;
            dr[sMittel + "Fahrzeugklasse1"] = 0;
            dr[sMittel + "Fahrzeugklasse2"] = 0;
            dr[sMittel + "Fahrzeugklasse3"] = 0;
            dr[sMittel + "Fahrzeugklasse4"] = 0;
            dr[sMittel + "Fahrzeugklasse5"] = 0;
            dr[sMittel + "Fahrzeugklasse6"] = 0;
            dr[sMittel + "Gesamt"] = 0;
            dr[sMax + "Fahrzeugklasse1"] = 0;
            dr[sMax + "Fahrzeugklasse2"] = 0;
            dr[sMax + "Fahrzeugklasse3"] = 0;
            dr[sMax + "Fahrzeugklasse4"] = 0;
            dr[sMax + "Fahrzeugklasse5"] = 0;
            dr[sMax + "Fahrzeugklasse6"] = 0;
            dr[sMax + "Gesamt"] = 0;
            dr["V85"] = 0;
            dr["V10"] = 0;

            // Mean and maximum are computed only for non-empty lists, because Average and Max
            // throw on an empty sequence; otherwise the zeros set above remain.
            if (lFahrzeugklasse1.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse1"] = lFahrzeugklasse1.Average();
                dr[sMax + "Fahrzeugklasse1"] = lFahrzeugklasse1.Max();
            }

            if (lFahrzeugklasse2.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse2"] = lFahrzeugklasse2.Average();
                dr[sMax + "Fahrzeugklasse2"] = lFahrzeugklasse2.Max();
            }

            if (lFahrzeugklasse3.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse3"] = lFahrzeugklasse3.Average();
                dr[sMax + "Fahrzeugklasse3"] = lFahrzeugklasse3.Max();
            }

            if (lFahrzeugklasse4.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse4"] = lFahrzeugklasse4.Average();
                dr[sMax + "Fahrzeugklasse4"] = lFahrzeugklasse4.Max();
            }

            if (lFahrzeugklasse5.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse5"] = lFahrzeugklasse5.Average();
                dr[sMax + "Fahrzeugklasse5"] = lFahrzeugklasse5.Max();
            }

            if (lFahrzeugklasse6.Count > 0)
            {
                dr[sMittel + "Fahrzeugklasse6"] = lFahrzeugklasse6.Average();
                dr[sMax + "Fahrzeugklasse6"] = lFahrzeugklasse6.Max();
            }

            if (lGesamt.Count > 0)
            {
                // Only the total list is sorted, since only it feeds the positional percentiles;
                // the class statistics do not depend on order.
                lGesamt.Sort();
                dr[sMittel + "Gesamt"] = lGesamt.Average();
                dr[sMax + "Gesamt"] = lGesamt.Max();

                // The index is (n - 1) * percentile rounded half to even. Unlike the sequence
                // methods, an index of 0 leaves the 0 default in place. Example: 3 speeds with
                // wählbaresPercentil 10 give 0.2, index 0, so V10 stays 0; V85 gives 1.7, index 2,
                // the highest of the three. With a single speed, both stay 0.
                int index = Convert.ToInt32(((lGesamt.Count - 1) * (wählbaresPercentil / 100)));

                if (index != 0)
                {
                    dr["V10"] = lGesamt.ElementAt(index);
                }

                index = Convert.ToInt32(((lGesamt.Count - 1) * 0.85));
                if (index != 0)
                {
                    dr["V85"] = lGesamt.ElementAt(index);
                }
            }
            return dr;
        }
    }
}
