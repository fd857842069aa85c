/*
 * Draws a user-defined dot-matrix symbol during a PictureBox paint event. A font number picks one
 * of eight entries from the passed symbol list. Each entry holds two semicolon-separated lists of
 * hex column values, split by an underscore: the first for normal dots and the second for
 * error-line dots. Each column is turned into bits and painted as 5-pixel circles, coloured by
 * which of the two lists set that bit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace elnoro.Kommunikation
{
    class Symbole
    {
        /**
         * Sie zeichnet benutzerdefinierte Symbole (Standardmäßig sind diese gelb, Fehlerzeilen rot)
         */
        public void zeicheSymbol(int fontnummer, PaintEventArgs e, PictureBox px, int höheZeilen, List<String> lBenutzerSymbole)
        {
            List<String> customSymbole = new List<String>();
            List<String> customSymboleFehlerzeilen = new List<String>();
            Color customSymbolFarbe = Color.Yellow;
            Color customSymbolFarbeFehlerzeile = Color.Red;
            SolidBrush customSymbolBrush = new SolidBrush(customSymbolFarbe);
            // Numbers from 1600 upward are shifted down by 400, so 1750 becomes 1350 and falls
            // into the custom range.
            if (fontnummer >= 1600) //Dynamische Fonts ausdünnen
                fontnummer -= 400;
            // Only 1350 to 1357 select an entry (index 0 to 7). Any other number leaves both lists
            // empty, so nothing is drawn.
            if (fontnummer >=1350 && fontnummer <= 1357) //Benutzerdefinierte Symbole
            {
                customSymbole = lBenutzerSymbole.ElementAt(fontnummer - 1350).Split('_').ElementAt(0).Split(';').ToList();
                customSymboleFehlerzeilen = lBenutzerSymbole.ElementAt(fontnummer - 1350).Split('_').ElementAt(1).Split(';').ToList();
            }
            for (int i = 0; i <= customSymbole.Count - 1; i++) // Horizontal
            {
                if (customSymbole.ElementAt(i).Length > 0)
                {
                    // The hex column becomes binary, left-padded to the row height, then reversed
                    // so the least significant bit is row 0 at the top. With height 4, "5" gives
                    // 101, padded to 0101 and reversed to 1010, lighting rows 0 and 2.
                    String bitmaskCustom = Convert.ToString(Convert.ToInt32(customSymbole.ElementAt(i), 16), 2).PadLeft(höheZeilen, '0');
                    char[] charSymbol = bitmaskCustom.ToCharArray();
                    Array.Reverse(charSymbol);
                    bitmaskCustom = new string(charSymbol);
                    String bitmaskCustomFehlerzeile = Convert.ToString(Convert.ToInt32(customSymboleFehlerzeilen.ElementAt(i), 16), 2).PadLeft(höheZeilen, '0');
                    char[] charSymbolFehlerzeile = bitmaskCustomFehlerzeile.ToCharArray();
                    Array.Reverse(charSymbolFehlerzeile);
                    bitmaskCustomFehlerzeile = new string(charSymbolFehlerzeile);
                    for (int j = 0; j <= bitmaskCustom.Length - 1; j++)
                    {
                        // A dot set in both masks is orange, only in the symbol mask yellow, and
                        // only in the error mask red. Each dot is a 5x5 circle at column i, row j.
                        if (bitmaskCustom.ElementAt(j) == '1' && bitmaskCustomFehlerzeile.ElementAt(j) == '1')
                        {
                            customSymbolBrush.Color = Color.Orange;
                            e.Graphics.FillEllipse(customSymbolBrush, i * 5, j * 5, 5, 5);
                        }
                        else if (bitmaskCustom.ElementAt(j) == '1')
                        {
                            customSymbolBrush.Color = customSymbolFarbe;
                            e.Graphics.FillEllipse(customSymbolBrush, i * 5, j * 5, 5, 5);
                        } else if (bitmaskCustomFehlerzeile.ElementAt(j) == '1'){
                            customSymbolBrush.Color = customSymbolFarbeFehlerzeile;
                            e.Graphics.FillEllipse(customSymbolBrush, i * 5, j * 5, 5, 5);
                        }
                    }
                }
            }
            customSymbolBrush.Dispose();
        }
    }
}
