/*
 * Holds an integer geschwindigkeit with two double values, anzahl and prozent, and has no
 * behaviour.
 */
using System.ComponentModel.Design;
using zalneTo.callerenII;

namespace zalneTo.callerenII
{
    public class VelocityCallerenII
    {
        public int geschwindigkeit { get; set; }
        public double anzahl { get; set; }
        public double prozent { get; set; }
    }
}
