using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace zalneTo.callerenII
{
    /// <summary>
    /// Settings and measurement table of one Calleren II report. Numbers that the report converts
    /// itself are kept as text. The members an app export reads without settings carry working
    /// defaults.
    /// </summary>
    public class callerenII_JSON
    {
        public DataTable dtRAW { get; set; }
        public DateTime datumAuswahlStart { get; set; }
        public DateTime datumAuswahlEnde { get; set; }
        /// <summary>
        /// The two most frequent raw lengths, one per direction, joined by ';'.
        /// </summary>
        public string sDurchschnittlicheProfilwerte { get; set; }
        public string durchschnittlichelänge { get; set; }
        /// <summary>
        /// Minimum and maximum length of a heavy vehicle in centimetres, joined by ','.
        /// </summary>
        public string schwerlastlänge { get; set; }
        /// <summary>
        /// Interval in minutes, at most 60.
        /// </summary>
        public int intervallAuswertung { get; set; } = 60;
        /// <summary>
        /// The class names left out of the charts, each followed by ','.
        /// </summary>
        public string filterFahrzeugklasse { get; set; }
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<string> scFahrzeugklassenName { get; set; } = new List<string> { "Motorrad", "PKW", "Lieferwagen", "LKW", "Lastzug", "Überlänge" };
        public List<string> scFahrzeugklassenLänge { get; set; }
        public string minlänge { get; set; }
        public string maxlänge { get; set; }
        public string mingeschwindigkeit { get; set; }
        public string maxgeschwindigkeit { get; set; }
        public string minfahrzeugabstand { get; set; }
        public string maxfahrzeugabstand { get; set; }
        public DateTime mindatum { get; set; }
        public DateTime maxdatum { get; set; }
        public string selectedLanguage { get; set; }
        public decimal percentil { get; set; } = 10;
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
        public string kolonne { get; set; }
        public List<string> scAbschnitte { get; set; }
        public string km_mph { get; set; } = "km/h";
        public string selectedOEM { get; set; }
        public bool täglicheAuswertung { get; set; }
        public List<bool> lDiagramme { get; set; }
        public int gui { get; set; } = 1;
        public string sGeschwindigkeitsklassen { get; set; }
        /// <summary>
        /// Base64 images.
        /// </summary>
        public string callerenlogo { get; set; }
        public string firmenlogo { get; set; } = "";
    }
}
