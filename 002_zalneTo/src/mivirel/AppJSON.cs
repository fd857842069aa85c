using System;
using System.Collections.Generic;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Root object of the Mivirel app's JSON export: the run settings plus the data packets.
    /// </summary>
    public class AppJSON
    {
        //Settings
        public string language { get; set; }
        public DateTime start { get; set; }
        public DateTime ende { get; set; }
        public int intervall { get; set; }
        public string kmhMph { get; set; }

        //Pakets
        public List<SequenceMivirel3003> lSequenceMivirel3003 { get; set; }
        public List<FrequencyMivirel3003> lFrequencyMivirel3003 { get; set; }
        /// <summary>
        /// A positional list of numbers like the info box list; the meaning depends on its index.
        /// </summary>
        public List<double> infolistMivirel3003 { get; set; }
        public List<DatasheetMivirel3003> lDatasheetMivirel3003 { get; set; }
        public List<VelocityMivirel3003> lVelocityMivirel3003 { get; set; }
    }
}
