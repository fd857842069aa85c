/*
 * Plain data holder that bundles run settings (language, start and ende times, intervall,
 * filename, device) with the result lists produced for them; it has no logic of its own.
 */
using System;
using System.Collections.Generic;

namespace zalneTo.callerenII
{
    public class AppJSON
    {
        //Settings
        public string language { get; set; }
        public DateTime start { get; set; }
        public DateTime ende { get; set; }
        public int intervall { get; set; }
        public string filename { get; set; }
        public string device { get; set; }

        //Pakets
        public List<SequenceCallerenII> lSequenceCallerenII { get; set; }
        public List<FrequencyCallerenII> lFrequencyCallerenII { get; set; }
        /// <summary>
        /// Bare doubles: the meaning of each value rests only on its index in the list.
        /// </summary>
        public List<double> infolistCallerenII { get; set; }
        public List<DatasheetCallerenII> lDatasheetCallerenII { get; set; }
        public List<VelocityCallerenII> lVelocityCallerenII { get; set; }
        public List<PeakValuesCallerenII> lPeakValues { get; set; }
    }
}
