using System;
using System.Collections.Generic;

namespace zalneTo.mivirel
{
    /// <summary>
    /// One day of data, split into sections that each have their own start and stop times.
    /// </summary>
    public class DatasheetMivirel3003
    {
        public DateTime day { get; set; }
        public List<DatasheetMivirel3003OneSection> lSections { get; set; }
    }

    /// <summary>
    /// A section holds the speed ranges counted between abschnittStart and abschnittStop and its
    /// info list.
    /// </summary>
    public class DatasheetMivirel3003OneSection
    {
        public DateTime abschnittStart { get; set; }
        public DateTime abschnittStop { get; set; }
        public List<FrequencyMivirel3003> lFrequencyMivirel3003 { get; set; }
        public List<double> infolistMivirel3003 { get; set; }
    }
}
