using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using zalneTo;

namespace elnoroKommunikation.Tests
{
    /// <summary>
    /// Builds measurement files after the record layouts that AnalysiereDatei's comments give, and
    /// reaches what the tests need of the program's folders and private members.
    /// </summary>
    static class Hilfen
    {
        internal static string NeuerOrdner()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "elnoro-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(ordner, "Personal", "Para3003"));
            return ordner;
        }

        internal static string Daten(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        /// <summary>
        /// A .vtf file of the given size: the two header lines, then zeros.
        /// </summary>
        internal static byte[] Vtf(string gerät, int größe)
        {
            byte[] datei = new byte[größe];
            Schreibe(datei, 0, "VIA_TRAFFIC_FILE\r\n" + gerät + "\r\n");
            return datei;
        }

        internal static void Schreibe(byte[] datei, int stelle, string text)
        {
            Encoding.ASCII.GetBytes(text).CopyTo(datei, stelle);
        }

        /// <summary>
        /// A 10-byte record of SISMAZ, SISVARIO and MIVIREL_3003: signed speed in tenths and gap,
        /// both big endian, then day, month, year, hour, minute, second.
        /// </summary>
        internal static void Satz3003(byte[] datei, int stelle, int zehntel, int abstand, DateTime zeit)
        {
            byte[] satz = { (byte)(zehntel >> 8), (byte)zehntel, (byte)(abstand >> 8), (byte)abstand, (byte)zeit.Day, (byte)zeit.Month, (byte)(zeit.Year - 2000), (byte)zeit.Hour, (byte)zeit.Minute, (byte)zeit.Second };
            satz.CopyTo(datei, stelle);
        }

        /// <summary>
        /// A 12-byte Calleren II record: class and correction byte, length and hold time little
        /// endian, then day, month, year, hour, minute, second.
        /// </summary>
        internal static void SatzCalleren(byte[] datei, int stelle, int klasse, int korrektur, int länge, int halt, DateTime zeit)
        {
            byte[] satz = { (byte)klasse, (byte)korrektur, (byte)länge, (byte)(länge >> 8), (byte)halt, (byte)(halt >> 8), (byte)zeit.Day, (byte)zeit.Month, (byte)(zeit.Year - 2000), (byte)zeit.Hour, (byte)zeit.Minute, (byte)zeit.Second };
            satz.CopyTo(datei, stelle);
        }

        /// <summary>
        /// A 7-byte datagram of the Falcontrack and plain Mivirel files: the age in seconds, big
        /// endian, then day, month, year, hour, minute.
        /// </summary>
        internal static void Datagramm(byte[] datei, int stelle, int alter, DateTime zeit)
        {
            byte[] satz = { (byte)(alter >> 8), (byte)alter, (byte)zeit.Day, (byte)zeit.Month, (byte)(zeit.Year - 2000), (byte)zeit.Hour, (byte)zeit.Minute };
            satz.CopyTo(datei, stelle);
        }

        internal static CreateJsonFileanalysis Analysiere(byte[] daten, string dateiname, string ordner = "")
        {
            return JsonConvert.DeserializeObject<CreateJsonFileanalysis>(new AnalysiereDatei().doWork(daten, dateiname, ordner, 1));
        }

        internal static CreateJsonFileanalysis Analysiere(string dateiname, string inhalt)
        {
            File.WriteAllText(dateiname, inhalt);
            return Analysiere(File.ReadAllBytes(dateiname), dateiname);
        }

        internal static long[] Spalte(DataTable tabelle, string spalte)
        {
            return tabelle.Rows.Cast<DataRow>().Select(zeile => Convert.ToInt64(zeile[spalte])).ToArray();
        }

        internal static object Feld(object objekt, string name)
        {
            return objekt.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objekt);
        }

        internal static object Rufe(object objekt, string methode, params object[] argumente)
        {
            return objekt.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objekt, argumente);
        }

        /// <summary>
        /// The windows load their icon and button images from Application.StartupPath. Under
        /// dotnet test that is the test host's folder, so the images of the build output are
        /// copied there.
        /// </summary>
        internal static void BilderBeimStart()
        {
            string ziel = Path.Combine(Application.StartupPath, "System", "Images");
            Directory.CreateDirectory(ziel);
            foreach (string bild in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Images")))
            {
                if (!File.Exists(Path.Combine(ziel, Path.GetFileName(bild))))
                {
                    File.Copy(bild, Path.Combine(ziel, Path.GetFileName(bild)));
                }
            }
        }

        /// <summary>
        /// Sets the modifier keys that Control.ModifierKeys reports, in Mono's X11 keyboard state.
        /// </summary>
        internal static void Tasten(Keys tasten)
        {
            object tastatur = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            byte[] zustand = (byte[])Feld(tastatur, "key_state_table");
            zustand[0x10] = (byte)((tasten & Keys.Shift) != 0 ? 0x80 : 0);
            zustand[0x11] = (byte)((tasten & Keys.Control) != 0 ? 0x80 : 0);
        }

        /// <summary>
        /// Runs aktion while a timer answers the modal windows that it opens: the first window gets
        /// the first answer, the next the second, and each answer closes its window.
        /// </summary>
        internal static void MitAntwort(Action aktion, params Action<Form>[] antworten)
        {
            List<Form> beantwortet = new List<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form fenster = Application.OpenForms.Cast<Form>().FirstOrDefault(offen => offen.Modal && !beantwortet.Contains(offen));
                if (fenster != null && beantwortet.Count < antworten.Length)
                {
                    beantwortet.Add(fenster);
                    antworten[beantwortet.Count - 1](fenster);
                }
            };
            timer.Start();
            try
            {
                aktion();
            }
            finally
            {
                timer.Dispose();
            }
        }
    }
}
