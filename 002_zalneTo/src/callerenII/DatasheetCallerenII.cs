/*
 * Groups sequences by day and section: each datasheet holds a day and its sections, and each
 * section holds a start and stop time and its own SequenceCallerenII list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using zalneTo.callerenII;

namespace zalneTo.callerenII
{
    public class DatasheetCallerenII
    {
        public DateTime day { get; set; }
        public List<DatasheetCallerenII.DatasheetCallerenIIOneSection> lSections { get; set; }
        public class DatasheetCallerenIIOneSection
        {
            public DateTime abschnittStart { get; set; }
            public DateTime abschnittStop { get; set; }
            public List<SequenceCallerenII> lSequenceCallerenII { get; set; }
        }
    }
}
