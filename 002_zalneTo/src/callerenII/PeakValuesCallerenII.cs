/*
 * Holds the peak times of one vehicleClass for hour, speed and day, each beside an integer value.
 */
using System;
using System.ComponentModel.Design;
using zalneTo.callerenII;

namespace zalneTo.callerenII
{
    public class PeakValuesCallerenII
    {
        public string vehicleClass { get; set; }
        public DateTime peakHour { get; set; }
        /// <summary>
        /// new int() is 0, so all three integer fields start at zero.
        /// </summary>
        public int valuesHour = new int();
        public DateTime peakSpeed { get; set; }
        public int speed = new int();
        public DateTime peakDay { get; set; }
        public int valuesDay = new int();
    }
}
