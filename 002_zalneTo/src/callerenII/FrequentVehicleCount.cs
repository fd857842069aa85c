/*
 * Plain data holders with no logic: FrequencyCallerenII pairs a string bereich with per-class
 * counts, and SequenceCallerenII pairs a date with per-class sequence figures.
 */
using System;
using System.Collections.Generic;

namespace zalneTo.callerenII
{
    public class FrequencyCallerenII
    {

        public string bereich { get; set; }
        /// <summary>
        /// Nothing initializes this list, so it stays null until assigned.
        /// </summary>
        public List<VehicleClass> vehicles { get; set; }

        public class VehicleClass
        {
            public string vehicleClass { get; set; }
            public int count { get; set; }

        }




    }



    //Sequency Rohdaten
    public class SequenceCallerenII
    {

        public DateTime date { get; set; }

        /// <summary>
        /// Like FrequencyCallerenII.vehicles, this list is null unless assigned.
        /// </summary>
        public List<SequenceVehicle> vehicles { get; set; }

        public class SequenceVehicle
        {
            public string vehicleClass { get; set; }
            public int anzahl { get; set; }
            public int mid { get; set; }
            public int max { get; set; }
            public int v10 { get; set; }
            public int v30 { get; set; }
            public int v50 { get; set; }
            public int v85 { get; set; }


        }



    }


}
