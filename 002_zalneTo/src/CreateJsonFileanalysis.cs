/*
 * Bundles text fields, a data table, a file name and a raw byte block as plain settable properties
 * with no logic.
 */
using System.Data;

namespace zalneTo
{
    public class CreateJsonFileanalysis
    {
        public string analyseErgebnis { get; set; }
        public string geräteTyp { get; set; }

        public DataTable dt { get; set; }

        public string dateiname { get; set; }

        /// <summary>
        /// Stays null until a caller assigns it, and the class neither checks nor copies the array.
        /// </summary>
        public byte[] parameterblock { get; set; }

        public string device { get; set; }
    }
}
