/*
 * Writes a clickable table of contents into column A of every worksheet in the list, using EPPlus.
 * For each sheet that receives the list, the method walks all sheets in order. The first time a
 * sheet name contains one of the category keys, it inserts a bold, centered, translated heading.
 * It then adds a HYPERLINK formula that points at that sheet, with a label chosen from the name's
 * substrings and any part after a single underscore appended. The row layout depends only on the
 * names and their order, so every sheet receives the same list at the same rows; the sheets are
 * changed in place and the same list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;

namespace zalneTo.callerenII
{
    public class Navigationsleiste
    {
        /// <summary>
        /// A single instance is shared by all calls. Every heading and link label passes through
        /// its Translation method together with the language the caller chose.
        /// </summary>
        Übersetzter translator = new Übersetzter();
        /// <summary>
        /// Both loops run over the same list, so for n sheets n×n entries are written. An empty
        /// list is returned untouched. Existing content in column A at the affected rows is
        /// overwritten.
        /// </summary>
        public List<ExcelWorksheet> erstellePackage(List<ExcelWorksheet> lWorksheets, string selectedLanguage)
        {
            int i = 2; //Hier wird bestimmt, ab welcher Zeile mit dem Zeichnen der Inhaltsliste begonnen werden soll
            // The outer loop picks the sheet that receives the list. The heading counter and the
            // flags are reset for each such sheet, so every sheet gets the full set of headings.
            for (int w = 0; w < lWorksheets.Count; w++)
            {
                // Counts the headings written so far on this sheet. Each one pushes every later
                // entry down by one row, so an entry's row is r + i + zh.
                int zh = 0; // Ein Skalierungsfaktor für die Tablle
                //Boolean Variablen, die verhindern sollen, dass Kategorien doppelt abgehandelt werden
                bool läNaMiGe = false;
                // Each flag belongs to one key checked below. It blocks a second heading once the
                // first matching sheet has been seen, and it is declared anew for every target
                // sheet.
                bool läNaMaGe = false;
                bool läNaPerGe = false;
                bool läNaAnzEi = false;
                bool läNaGeBa = false;
                bool läNaGeKr = false;
                bool läNaFaKr = false;
                bool läNaGeLi = false;
                bool PeaKomaTabelle = false;
                bool RohdatenTabelle = false;
                bool läLogTa = false;
                for (int r = 0; r < lWorksheets.Count; r++) //alle Worksheets werden hier nacheinander durchlaufen
                {
                    // These are substring tests, so "mid" also matches names like "midW(T)" or
                    // "midT(D)", and whichever such sheet comes first triggers the heading. A name
                    // that matches several keys gets several headings on consecutive rows before
                    // its link.
                    if (lWorksheets[r].Name.Contains("mid") && !läNaMiGe)
                    {
                        // The heading takes the current row. The zh++ that follows moves this
                        // sheet's link to the next row.
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Mittlere Geschwindigkeit", selectedLanguage);
                        läNaMiGe = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("max") && !läNaMaGe)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Maximale Geschwindigkeit", selectedLanguage);
                        läNaMaGe = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("per") && !läNaPerGe)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Percentile der Geschwindigkeit", selectedLanguage);
                        läNaPerGe = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("anz") && !läNaAnzEi)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Anzahl der Fahrzeuge", selectedLanguage);
                        läNaAnzEi = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("geBa") && !läNaGeBa)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        // Distribution headings combine two translations: the translated
                        // "Verteilung Geschwindigkeit", then " (", the translated chart word, and
                        // ")".
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " (" + translator.Translation("Balken", selectedLanguage) + ")";
                        läNaGeBa = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("geKr") && !läNaGeKr)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " (" + translator.Translation("Kreis", selectedLanguage) + ")";
                        läNaGeKr = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("faKr") && !läNaFaKr)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Verteilung Fahrzeugart", selectedLanguage);
                        läNaFaKr = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("geLi") && !läNaGeLi)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " (" + translator.Translation("Linien", selectedLanguage) + ")";
                        läNaGeLi = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("peak") && !PeaKomaTabelle)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("spitzenwerte", selectedLanguage);
                        PeaKomaTabelle = true;
                        zh++;
                    }
                    // "raw" also matches "raw(T)" names, which then receive a table link in the
                    // first branch below.
                    if (lWorksheets[r].Name.Contains("raw") && !RohdatenTabelle)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Rohdaten", selectedLanguage);
                        RohdatenTabelle = true;
                        zh++;
                    }
                    if (lWorksheets[r].Name.Contains("taUe") && !läLogTa)
                    {
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Bold = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[w].Cells[r + i + zh, 1].Value = translator.Translation("Tabellarische Übersicht", selectedLanguage);
                        läLogTa = true;
                        zh++;
                    }

                    // Stays empty unless the name has exactly one underscore. For example,
                    // "mid(T)_3" yields "3", while "a_b_c" or a name with no underscore yields
                    // nothing.
                    string ZugeordneteLinie = "";
                    // This is an internal link to column A of the target sheet, at the same row
                    // this link occupies. The target sheet gets an identical layout, so that cell
                    // holds the target's entry for itself. Example with sheets mid(T)_1, mid(D)_1
                    // and max(T)_1: at r=0 the heading goes to row 2, zh becomes 1, and the link
                    // goes to row 3 with address #'mid(T)_1'!A3. At r=1 the link goes to row 4. At
                    // r=2 the max heading goes to row 5 and its link to row 6.
                    string Verlinkungsadresse = "#'" + lWorksheets[r].Name + "'!A" + (r + i + zh).ToString();
                    if (lWorksheets[r].Name.Split('_').Length == 2)
                    {
                        ZugeordneteLinie = lWorksheets[r].Name.Split('_').ElementAt(1);
                    }
                    // The first branch whose substrings match sets the label, so names containing
                    // "taUe" or "peak" always become table links, even if they also contain a
                    // later key.
                    if (lWorksheets[r].Name.Contains("mid(T)") || lWorksheets[r].Name.Contains("max(T)") || lWorksheets[r].Name.Contains("per(T)") || lWorksheets[r].Name.Contains("anz(T)") || lWorksheets[r].Name.Contains("raw(T)") || lWorksheets[r].Name.Contains("taUe") || lWorksheets[r].Name.Contains("peak"))
                    {
                        // The label is the translated word for table, a space and the suffix. For
                        // example, "mid(T)_3" gives the translation of "Tabelle" followed by " 3".
                        string Linkname = translator.Translation("Tabelle", selectedLanguage) + " " + ZugeordneteLinie;
                        // EPPlus stores formulas without the leading "=". The address and the
                        // label are spliced in as the two quoted string arguments of HYPERLINK.
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        // Underline and this fixed color are set in every branch, so all link
                        // entries look alike whatever their label.
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("mid(D)") || lWorksheets[r].Name.Contains("max(D)") || lWorksheets[r].Name.Contains("per(D)") || lWorksheets[r].Name.Contains("anz(D)"))
                    {
                        // Chart sheets of the plain statistics get the translated word for chart,
                        // a space and the suffix.
                        string Linkname = translator.Translation("Diagramm", selectedLanguage) + " " + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("midW(T)") || lWorksheets[r].Name.Contains("maxW(T)") || lWorksheets[r].Name.Contains("perW(T)") || lWorksheets[r].Name.Contains("anzW(T)"))
                    {
                        // This is the weekday table variant. The translated "Wochentage" is joined
                        // directly to the suffix, with no space between them.
                        string Linkname = translator.Translation("Tabelle", selectedLanguage) + " " + translator.Translation("Wochentage", selectedLanguage) + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("midW(D)") || lWorksheets[r].Name.Contains("maxW(D)") || lWorksheets[r].Name.Contains("perW(D)") || lWorksheets[r].Name.Contains("anzW(D)"))
                    {
                        // Weekday chart variant, built the same way as the weekday table label but
                        // starting with the translated word for chart.
                        string Linkname = translator.Translation("Diagramm", selectedLanguage) + " " + translator.Translation("Wochentage", selectedLanguage) + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("midT(T)") || lWorksheets[r].Name.Contains("maxT(T)") || lWorksheets[r].Name.Contains("perT(T)") || lWorksheets[r].Name.Contains("anzT(T)"))
                    {
                        // This is the time-of-day table variant. The translated "Tageszeit" is
                        // joined directly to the suffix, as in the weekday branches.
                        string Linkname = translator.Translation("Tabelle", selectedLanguage) + " " + translator.Translation("Tageszeit", selectedLanguage) + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("midT(D)") || lWorksheets[r].Name.Contains("maxT(D)") || lWorksheets[r].Name.Contains("perT(D)") || lWorksheets[r].Name.Contains("anzT(D)"))
                    {
                        // Time-of-day chart variant, built like the time-of-day table label but
                        // starting with the translated word for chart.
                        string Linkname = translator.Translation("Diagramm", selectedLanguage) + " " + translator.Translation("Tageszeit", selectedLanguage) + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("geBa(D)") || lWorksheets[r].Name.Contains("geKr(D)") || lWorksheets[r].Name.Contains("faKr(D)") || lWorksheets[r].Name.Contains("geLi(D)"))
                    {
                        // Distribution charts reuse the plain chart label, because the heading
                        // written above already carries the chart kind.
                        string Linkname = translator.Translation("Diagramm", selectedLanguage) + " " + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[r].Name.Contains("geBa(T)") || lWorksheets[r].Name.Contains("geKr(T)") || lWorksheets[r].Name.Contains("faKr(T)") || lWorksheets[r].Name.Contains("geLi(T)"))
                    {
                        // Distribution tables likewise reuse the plain table label with the
                        // suffix.
                        string Linkname = translator.Translation("Tabelle", selectedLanguage) + " " + ZugeordneteLinie;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Linkname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else
                    {
                        // A name that matches no pattern is used verbatim as the link text, with
                        // no translation and no suffix handling.
                        string Verlinkungsname = lWorksheets[r].Name;
                        lWorksheets[w].Cells[r + i + zh, 1].Formula = "HYPERLINK(\"" + Verlinkungsadresse + "\",\"" + Verlinkungsname + "\")";
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.UnderLine = true;
                        lWorksheets[w].Cells[r + i + zh, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                }
            }
            // This is the same list instance that was passed in; the worksheets in it were
            // modified in place.
            return lWorksheets;
        }
    }
}
