using System;
using System.Collections.Generic;
using System.Data;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Settings and measurement table of one Mivirel report. Numbers that the report converts
    /// itself are kept as text. The members an app export reads without settings carry working
    /// defaults.
    /// </summary>
    public class mivirel3003_JSON
    {
        public DataTable dtRAW { get; set; }
        public DateTime datumAuswahlStart { get; set; }
        public DateTime datumAuswahlEnde { get; set; }
        /// <summary>
        /// Interval in minutes.
        /// </summary>
        public int intervallAuswertung { get; set; }
        public string mingeschwindigkeit { get; set; }
        public string maxgeschwindigkeit { get; set; }
        public DateTime mindatum { get; set; }
        public DateTime maxdatum { get; set; }
        public string selectedLanguage { get; set; }
        public decimal percentil { get; set; } = 10;
        public decimal reichweite { get; set; }
        public decimal messzyklus { get; set; }
        public bool wochentage { get; set; }
        public bool tageszeit { get; set; }
        public string bearbeiter { get; set; } = "";
        public string kommentar { get; set; } = "";
        public string messort { get; set; } = "";
        public string ankommend { get; set; } = "";
        public string abfahrend { get; set; } = "";
        /// <summary>
        /// 0 or 1 for one direction, 2 for both.
        /// </summary>
        public int direction { get; set; }
        public string tempolimit { get; set; }
        public List<string> scAbschnitte { get; set; }
        public string km_mph { get; set; }
        public string selectedOEM { get; set; }
        public bool täglicheAuswertung { get; set; }
        public string sGeschwindigkeitsklassen { get; set; }
        /// <summary>
        /// Base64 images.
        /// </summary>
        public string viasislogo { get; set; }
        public string firmenlogo { get; set; }
        public List<bool> lDiagramme { get; set; }
        public int gui { get; set; } = 1;
    }
}
