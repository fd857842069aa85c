/*
 * Holds two Mivirel export packet shapes: a count for each speed range, and a raw sequence row
 * with its time, counts and the speed figures mid, max, v10, v30, v50 and v85.
 */
using System;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Number of speed values in one speed range.
    /// </summary>
    public class FrequencyMivirel3003
    {
        public string bereich { get; set; }
        public int speedvalues { get; set; }
    }

    //Sequency Rohdaten
    public class SequenceMivirel3003
    {
        public DateTime date { get; set; }
        public int speedvalues { get; set; }
        public int vehicles { get; set; }
        public int mid { get; set; }
        public int max { get; set; }
        public int v10 { get; set; }
        public int v30 { get; set; }
        public int v50 { get; set; }
        public int v85 { get; set; }
    }
}
