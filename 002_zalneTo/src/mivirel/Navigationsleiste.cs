/*
 * Writes the same navigation list into column A of every worksheet in the list. For each target
 * sheet it walks all sheets in order. It inserts a bold, centred group heading the first time a
 * sheet name contains a given key, then a HYPERLINK formula to that sheet, labelled from
 * substrings of its name and suffixed with the part after an underscore. The row of each entry
 * depends only on the sheet's index and the headings inserted before it, never on the target
 * sheet. So every sheet receives an identical column, and each link lands on the destination's own
 * copy of that entry. Sheets are modified in place and the same list is returned.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace zalneTo.mivirel
{
    /// <summary>
    /// Each instance owns one Übersetzter, created by the field initializer, which supplies every
    /// heading and link label.
    /// </summary>
    public class Navigationsleiste
    {
        //Navigationsleiste
        public List<ExcelWorksheet> erstellePackage(List<ExcelWorksheet> lWorksheets, string selectedLanguage)
        {
            // Entries start at row step: sheet 0 with no heading before it goes to row 2, and row
            // 1 of column A is never written.
            int step = 2;

            //Schleife durch alle Worksheets
            for (int j = 0; j < lWorksheets.Count; j++)
            {
                // Counts the headings inserted so far for this target sheet; each heading pushes
                // all later entries down one row. This counter and the flags below reset for every
                // target sheet, which keeps every sheet's layout identical.
                int zähler = 0;
                string linkDisplay;
                // One flag per heading key, so each heading appears at most once, just above the
                // first sheet whose name contains its key.
                bool anzGe = false;
                bool midmax = false;
                bool perc = false;
                bool anzFa = false;
                bool geBa = false;
                bool geKr = false;
                bool geTa = false;
                bool geLi = false;
                bool rohdaten = false;
                bool tabelle = false;

                //Navigationsleiste erste Zeile
                for (int i = 0; i < lWorksheets.Count; i++)
                {
                    //Überschriften einfügen
                    if (lWorksheets[i].Name.Contains("anzGe") && anzGe == false)
                    {
                        // Worked layout with step 2 for sheets anzGe(T)_1, anzGe(D)_1 and raw(T).
                        // The heading goes to row 2 and zähler becomes 1, so the link to
                        // anzGe(T)_1 sits in row 3. anzGe(D)_1 gets row 4 with no new heading.
                        // raw(T) adds a heading in row 5, and its link lands in row 6.
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Anzahl der Geschwindigkeitswerte", selectedLanguage);
                        anzGe = true;
                        zähler++;
                    }
                    // The checks run in this fixed order, so a name that matches several keys
                    // stacks its headings in this order within one iteration.
                    if (lWorksheets[i].Name.Contains("midmax") && midmax == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Mittlere und Maximale Geschwindigkeit", selectedLanguage);
                        midmax = true;
                        zähler++;
                    }
                    // Contains is a plain substring test, so "per" also matches perW and perT
                    // names and any other name that holds those letters.
                    if (lWorksheets[i].Name.Contains("per") && perc == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Percentile der Geschwindigkeit", selectedLanguage);
                        perc = true;
                        zähler++;
                    }
                    if (lWorksheets[i].Name.Contains("anzFa") && anzFa == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Anzahl der Fahrzeuge", selectedLanguage);
                        anzFa = true;
                        zähler++;
                    }
                    // The taUe heading uses the same translated word as the table links, while its
                    // own link text below is different.
                    if (lWorksheets[i].Name.Contains("taUe") && tabelle == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Tabelle", selectedLanguage);
                        tabelle = true;
                        zähler++;
                    }
                    if (lWorksheets[i].Name.Contains("geBa") && geBa == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " " + "(" + translator.Translation("Balken", selectedLanguage) + ")";
                        geBa = true;
                        zähler++;
                    }
                    if (lWorksheets[i].Name.Contains("geKr") && geKr == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " " + "(" + translator.Translation("Kreis", selectedLanguage) + ")";
                        geKr = true;
                        zähler++;
                    }
                    if (lWorksheets[i].Name.Contains("geTa") && geTa == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " " + "(" + translator.Translation("Tabelle", selectedLanguage) + ")";
                        geTa = true;
                        zähler++;
                    }
                    // Raw-data sheets get their heading from the raw key; their link falls into
                    // the first table branch only for names that contain raw(T).
                    if (lWorksheets[i].Name.Contains("raw") && rohdaten == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Rohdaten", selectedLanguage);
                        rohdaten = true;
                        zähler++;
                    }
                    if (lWorksheets[i].Name.Contains("geLi") && geLi == false)
                    {
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Bold = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        lWorksheets[j].Cells[i + step + zähler, 1].Value = translator.Translation("Verteilung Geschwindigkeit", selectedLanguage) + " " + "(" + translator.Translation("Linien", selectedLanguage) + ")";
                        geLi = true;
                        zähler++;
                    }

                    //Links erstellen
                    string flag = "";
                    // The target cell is column A at the link's own row. Because that row never
                    // depends on j, it is where the destination sheet holds its own link to
                    // itself. Single quotes around the name let names with spaces or parentheses
                    // form a reference.
                    string address = "#'" + lWorksheets[i].Name + "'!A" + (i + step + zähler).ToString();

                    // flag is the text after the underscore only when the name splits into exactly
                    // two parts: mid(T)_A gives A, while a_b_c, or a name without an underscore,
                    // leaves flag empty.
                    if (lWorksheets[i].Name.Split('_').Length == 2)
                    {
                        flag = lWorksheets[i].Name.Split('_').ElementAt(1);
                    }

                    // The first matching branch wins. These plain tests do not catch weekday or
                    // time-of-day names, because a W or T sits before the parenthesis; for
                    // example, midW(T) does not contain mid(T).
                    if (lWorksheets[i].Name.Contains("mid(T)") || lWorksheets[i].Name.Contains("max(T)") || lWorksheets[i].Name.Contains("per(T)") || lWorksheets[i].Name.Contains("anzGe(T)")
                        || lWorksheets[i].Name.Contains("raw(T)") || lWorksheets[i].Name.Contains("anzFa(T)"))
                    {
                        // For example, mid(T)_2 gives the translated Tabelle plus " 2"; with an
                        // empty flag the text keeps a trailing space.
                        linkDisplay = translator.Translation("Tabelle", selectedLanguage) + " " + flag;

                        // Every branch writes the same formula text, with no leading equals sign,
                        // and the same underline and colour; only linkDisplay differs between
                        // them.
                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[i].Name.Contains("mid(D)") || lWorksheets[i].Name.Contains("max(D)") || lWorksheets[i].Name.Contains("per(D)") || lWorksheets[i].Name.Contains("anzGe(D)")
                        || lWorksheets[i].Name.Contains("anzFa(D)"))
                    {
                        // Diagram counterpart of the table branch above, chosen by the (D) marker
                        // in the name.
                        linkDisplay = translator.Translation("Diagramm", selectedLanguage) + " " + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[i].Name.Contains("midW(T)") || lWorksheets[i].Name.Contains("maxW(T)") || lWorksheets[i].Name.Contains("perW(T)") || lWorksheets[i].Name.Contains("anzGeW(T)")
                        || lWorksheets[i].Name.Contains("anzFaW(T)"))
                    {
                        // Here the flag follows the translated Wochentage word with no space
                        // between them.
                        linkDisplay = translator.Translation("Tabelle", selectedLanguage) + " " + translator.Translation("Wochentage", selectedLanguage) + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else if (lWorksheets[i].Name.Contains("midW(D)") || lWorksheets[i].Name.Contains("maxW(D)") || lWorksheets[i].Name.Contains("perW(D)") || lWorksheets[i].Name.Contains("anzGeW(D)")
                        || lWorksheets[i].Name.Contains("anzFaW(D)"))
                    {
                        linkDisplay = translator.Translation("Diagramm", selectedLanguage) + " " + translator.Translation("Wochentage", selectedLanguage) + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else if (lWorksheets[i].Name.Contains("midT(T)") || lWorksheets[i].Name.Contains("maxT(T)") || lWorksheets[i].Name.Contains("perT(T)") || lWorksheets[i].Name.Contains("anzGeT(T)")
                        || lWorksheets[i].Name.Contains("anzFaT(T)"))
                    {
                        // Same pattern for time-of-day names: the flag is appended directly after
                        // the translated Tageszeit word.
                        linkDisplay = translator.Translation("Tabelle", selectedLanguage) + " " + translator.Translation("Tageszeit", selectedLanguage) + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else if (lWorksheets[i].Name.Contains("midT(D)") || lWorksheets[i].Name.Contains("maxT(D)") || lWorksheets[i].Name.Contains("perT(D)") || lWorksheets[i].Name.Contains("anzGeT(D)")
                        || lWorksheets[i].Name.Contains("anzFaT(D)"))
                    {
                        linkDisplay = translator.Translation("Diagramm", selectedLanguage) + " " + translator.Translation("Tageszeit", selectedLanguage) + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else if (lWorksheets[i].Name.Contains("geBa(D)") || lWorksheets[i].Name.Contains("geKr(D)") || lWorksheets[i].Name.Contains("faKr(D)")
                        || lWorksheets[i].Name.Contains("geLi(D)"))
                    {
                        // faKr names have link branches here but no heading key above, so their
                        // links appear under the nearest earlier heading, if there is one.
                        linkDisplay = translator.Translation("Diagramm", selectedLanguage) + " " + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else if (lWorksheets[i].Name.Contains("geBa(T)") || lWorksheets[i].Name.Contains("geKr(T)") || lWorksheets[i].Name.Contains("faKr(T)")
                        || lWorksheets[i].Name.Contains("geLi(T)"))
                    {
                        linkDisplay = translator.Translation("Tabelle", selectedLanguage) + " " + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[i].Name.Contains("taUe"))
                    {
                        // Overview sheets are labelled Tabellarische Übersicht, not the Tabelle
                        // word used for their heading.
                        linkDisplay = translator.Translation("Tabellarische Übersicht", selectedLanguage) + " " + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                    else if (lWorksheets[i].Name.Contains("geTa"))
                    {
                        // geTa names have no earlier branch, so any name containing geTa that the
                        // checks above miss is labelled as a table.
                        linkDisplay = translator.Translation("Tabelle", selectedLanguage) + " " + flag;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + linkDisplay + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }

                    else
                    {
                        // Fallback: a name that matches no branch is shown as its own sheet name.
                        linkDisplay = lWorksheets[i].Name;

                        lWorksheets[j].Cells[i + step + zähler, 1].Formula = "HYPERLINK(\"" + address + "\",\"" + lWorksheets[i].Name + "\")";
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.UnderLine = true;
                        lWorksheets[j].Cells[i + step + zähler, 1].Style.Font.Color.SetColor(Color.FromArgb(110, 117, 145));
                    }
                }
            }
            // The list and its worksheets are the ones passed in, now carrying the navigation
            // column.
            return lWorksheets;
        }

        //Konstruktoren
        Übersetzter translator = new Übersetzter();
    }
}
