/*
 * Renders two-plane LED symbols from hex-encoded lines, either into a new Bitmap or straight onto
 * a paint event's Graphics. Each hex string is turned into binary, left-padded with zeros and
 * reversed, so character j is bit j counted from the least significant end. The VARIO methods read
 * each string as a column, with bit j running downward, and choose one of three colours depending
 * on which planes are set. The MONO methods read each string as a row and interleave the two
 * planes as alternating dot columns in one colour. The symbol methods take their plane data from
 * lBenutzerSymbole by turning the font number into a list index.
 */
using IdentifiziereGerät;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace elnoro.Kommunikation
{
    internal class SymboleVario
    {
        /// <summary>
        /// Draws 20 px dots in farbe1 on an image whose size comes only from the constants below:
        /// (32*40)/2 = 640 by 28*20 = 560 px. List entry i is row i at y = i*20, so rows after the
        /// 28th fall outside the image.
        /// </summary>
        public Bitmap zeicheJpgVARIOMONO(List<string> bitmapHexFarbe1, List<string> bitmapHexFarbe2, int breite, int höhe, Color farbe1)
        {
            int zeilen = 28;
            int leds = 32;
            int größePixel = 20;
            int startX = 0;
            int startY = 0;
            int xOffsetFarbe2 = 20;
            int yOffsetFarbe2 = 0;
            int zellenbreite = 40;
            int zellenhöhe = 20;
            SolidBrush brush = new SolidBrush(Color.Yellow);
            var bitmap = new Bitmap((leds * zellenbreite) / 2, zeilen * zellenhöhe);
            var graphics = Graphics.FromImage(bitmap);
            for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
            {
                if (bitmapHexFarbe1.ElementAt(i).Length > 0)
                {
                    // Rows are padded to 16 bits, one bit per double column. The first plane is
                    // drawn at the left of each 40 px column and the second plane is offset by
                    // xOffsetFarbe2 = 20 to the right.
                    var bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe1.ElementAt(i), 16), 2).PadLeft(leds / 2, '0');
                    // Reversing puts bit 0 first: "0003" gives "0000000000000011", which reversed
                    // is "1100000000000000". That lights j = 0 and j = 1, at x = 0 and x = 40 for
                    // the first plane.
                    var zeichenFarbe1 = bitsFarbe1.ToCharArray();
                    Array.Reverse(zeichenFarbe1);
                    bitsFarbe1 = new string(zeichenFarbe1);
                    var bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe2.ElementAt(i), 16), 2).PadLeft(leds / 2, '0');
                    var zeichenFarbe2 = bitsFarbe2.ToCharArray();
                    Array.Reverse(zeichenFarbe2);
                    bitsFarbe2 = new string(zeichenFarbe2);
                    for (var j = 0; j <= bitsFarbe1.Length - 1; j++)
                    {
                        if (bitsFarbe1.ElementAt(j) == '1')
                        {
                            brush.Color = farbe1;
                            graphics.FillEllipse(brush, j * zellenbreite + startX, i * zellenhöhe + startY, größePixel, größePixel);
                        }
                        if (bitsFarbe2.ElementAt(j) == '1')
                        {
                            brush.Color = farbe1;
                            graphics.FillEllipse(brush, j * zellenbreite + xOffsetFarbe2, i * zellenhöhe + yOffsetFarbe2, größePixel, größePixel);
                        }
                    }
                }
            }
            // Only the Graphics and the brush are released here; the returned Bitmap stays with
            // the caller, who disposes it.
            graphics.Dispose();
            brush.Dispose();
            return bitmap;
        }
/// <summary>
/// The layout is transposed compared with zeicheJpgVARIOMONO: entry i is column i at x = i*20, and
/// bit j is the dot at y = j*20, with bits padded to höhe. The image is breite*20 by höhe*20, so
/// breite needs to cover the entry count.
/// </summary>
public Bitmap zeicheJpgVARIO(List<string> bitmapHexFarbe1, List<string> bitmapHexFarbe2, int breite, int höhe, Color farbe1, Color farbe2)
        {
            // Each channel is averaged with integer division. Color.Red (255,255,0,0) with
            // Color.Green (255,0,128,0) gives (255,127,64,0).
            int a = (farbe1.A + farbe2.A) / 2;
            int r = (farbe1.R + farbe2.R) / 2;
            int g = (farbe1.G + farbe2.G) / 2;
            int b = (farbe1.B + farbe2.B) / 2;
            Color mischfarbe = Color.FromArgb(a, r, g, b);
            int abstand = 20;
            int durchmesser = 20;
            SolidBrush brush = new SolidBrush(Color.Yellow);
            Bitmap bitmap = new Bitmap(breite * abstand, höhe * abstand);
            Graphics graphics = Graphics.FromImage(bitmap);
            for (int i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
            {
                if (bitmapHexFarbe1.ElementAt(i).Length > 0)
                {
                    string bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe1.ElementAt(i), 16), 2).PadLeft(höhe, '0');
                    var zeichenFarbe1 = bitsFarbe1.ToCharArray();
                    Array.Reverse(zeichenFarbe1);
                    bitsFarbe1 = new string(zeichenFarbe1);
                    string bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe2.ElementAt(i), 16), 2).PadLeft(höhe, '0');
                    var zeichenFarbe2 = bitsFarbe2.ToCharArray();
                    Array.Reverse(zeichenFarbe2);
                    bitsFarbe2 = new string(zeichenFarbe2);
                    for (var j = 0; j <= bitsFarbe1.Length - 1; j++)
                    {
                        // The else-if order gives a dot set in both planes the blend, a
                        // single-plane dot its own colour, and leaves a dot set in neither
                        // untouched.
                        if (bitsFarbe1.ElementAt(j) == '1' && bitsFarbe2.ElementAt(j) == '1')
                        {
                            brush.Color = mischfarbe;
                            graphics.FillEllipse(brush, i * abstand, j * abstand, durchmesser, durchmesser);
                        }
                        else if (bitsFarbe1.ElementAt(j) == '1')
                        {
                            brush.Color = farbe1;
                            graphics.FillEllipse(brush, i * abstand, j * abstand, durchmesser, durchmesser);
                        }
                        else if (bitsFarbe2.ElementAt(j) == '1')
                        {
                            brush.Color = farbe2;
                            graphics.FillEllipse(brush, i * abstand, j * abstand, durchmesser, durchmesser);
                        }
                    }
                }
            }
            graphics.Dispose();
            brush.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Paints a user symbol with 5 px dots. The selected entry holds plane 1 and plane 2
        /// separated by '_', and each plane is a ';'-separated list of hex columns. Column i is
        /// drawn at x = i*5, and bit j at y = j*5, padded to höheZeilen.
        /// </summary>
        public void zeicheSymbolVARIO(int fontnummer, PaintEventArgs e, PictureBox px, int höheZeilen,
          List<string> lBenutzerSymbole, int breitePixel, GeräteInfo gerät)
        {
            List<string> ebene1 = new List<string>();
            List<string> ebene2 = new List<string>();

            var colorpixelweiß = Color.White;
            var colorpixelrot = Color.Red;
            var colorpixelbeide = Color.HotPink;

            SolidBrush myBrush = new SolidBrush(colorpixelweiß);
            // Example: 1750 becomes 1350 (index 0). 1950 becomes 1550, which the next step then
            // moves to 1350 as well.
            if (fontnummer >= 1600) { fontnummer -= 400; }
            // Ids 1550 to 1581 are shifted down by 200 into 1350 to 1381. Any id that ends outside
            // 1350 to 1381 leaves ebene1 empty, and nothing is drawn.
            if (fontnummer >= 1550 && fontnummer <= 1581) { fontnummer -= 200; }
           if (fontnummer >= 1350 && fontnummer <= 1381)
            {
                // The list needs an entry at index fontnummer - 1350, and that entry must contain
                // '_', or ElementAt throws.
                ebene1 = lBenutzerSymbole.ElementAt(fontnummer - 1350).Split('_').ElementAt(0).Split(';').ToList();
                ebene2 = lBenutzerSymbole.ElementAt(fontnummer - 1350).Split('_').ElementAt(1).Split(';').ToList();
            }

            for (int i = 0; i <= ebene1.Count - 1; i++)
            {
                // An empty field, such as one after a trailing ';', is skipped, but i still
                // advances, so the following columns keep their x positions.
                if (ebene1.ElementAt(i).Length > 0)
                {
                    var bits1 = Convert.ToString(Convert.ToInt32(
                        ebene1.ElementAt(i), 16), 2).PadLeft(höheZeilen, '0');
                    var zeichen1 = bits1.ToCharArray();
                    Array.Reverse(zeichen1);
                    bits1 = new string(zeichen1);

                    // The second plane must have at least as many rows as ebene1, and each of its
                    // rows must be at least as long as the matching ebene1 row. Otherwise ElementAt
                    // throws.
                    var bits2 = Convert.ToString(Convert.ToInt32(
                        ebene2.ElementAt(i), 16), 2).PadLeft(höheZeilen, '0');
                    var zeichen2 = bits2.ToCharArray();
                    Array.Reverse(zeichen2);
                    bits2 = new string(zeichen2);

                    for (var j = 0; j <= bits1.Length - 1; j++)
                    {
                        // A dot set in both planes is HotPink, plane 1 alone is white, and plane 2
                        // alone is red.
                        if (bits1.ElementAt(j) == '1' && bits2.ElementAt(j) == '1')
                        {
                            myBrush.Color = colorpixelbeide;
                            e.Graphics.FillEllipse(myBrush, i * 5, (j * (5)), 5, 5);
                        }
                        else if (bits1.ElementAt(j) == '1')
                        {
                            myBrush.Color = colorpixelweiß;
                            e.Graphics.FillEllipse(myBrush, i * 5, (j * (5)), 5, 5);
                        }
                        else if (bits2.ElementAt(j) == '1')
                        {
                            myBrush.Color = colorpixelrot;
                            e.Graphics.FillEllipse(myBrush, i * 5, (j * (5)), 5, 5);
                        }

                    }
                }
            }
            myBrush.Dispose();
        }

        /// <summary>
        /// Mono variant: entries are rows at y = i*5, and each plane is padded to breitePixel/2
        /// bits. Plane 1 fills the even dot columns at x = j*10 and plane 2 the odd ones at x =
        /// j*10+5, so together they span breitePixel dots. For example, breitePixel 32 gives 16
        /// bits per plane.
        /// </summary>
        public void zeicheSymbolVARIOMONO(int fontnummer, PaintEventArgs e, PictureBox px, int höheZeilen,
    List<string> lBenutzerSymbole, int breitePixel, GeräteInfo gerät)
        {
            List<string> ebene1 = new List<string>();
            List<string> ebene2 = new List<string>();

            var colorpixel = Color.White;
            SolidBrush myBrush = new SolidBrush(colorpixel);
            // 1850 becomes 1250 (index 0), and ids 1250 to 1265 are used as they are. 1600 becomes
            // 1000, which is outside the range, so nothing is drawn.
            if (fontnummer >= 1600) { fontnummer -= 600; }
            if (fontnummer >= 1250 && fontnummer <= 1265)
            {
                ebene1 = lBenutzerSymbole.ElementAt(fontnummer - 1250).Split('_').ElementAt(0).Split(';').ToList();
                ebene2 = lBenutzerSymbole.ElementAt(fontnummer - 1250).Split('_').ElementAt(1).Split(';').ToList();
            }
            // When the flag is set, the rows are reversed, so the last stored row is drawn at the
            // top. colorpixel is assigned to the brush before every fill, so the change to yellow
            // takes effect even though the brush was created white.
            if (gerät.variomono == true)
            {
                ebene1.Reverse();
                ebene2.Reverse();
                colorpixel = Color.Yellow;
            }

            for (int i = 0; i <= ebene1.Count - 1; i++)
            {
                if (ebene1.ElementAt(i).Length > 0)
                {
                    var bits1 = Convert.ToString(Convert.ToInt32(
                        ebene1.ElementAt(i), 16), 2).PadLeft(breitePixel / 2, '0');
                    var zeichen1 = bits1.ToCharArray();
                    Array.Reverse(zeichen1);
                    bits1 = new string(zeichen1);

                    var bits2 = Convert.ToString(Convert.ToInt32(
                        ebene2.ElementAt(i), 16), 2).PadLeft(breitePixel / 2, '0');
                    var zeichen2 = bits2.ToCharArray();
                    Array.Reverse(zeichen2);
                    bits2 = new string(zeichen2);

                    for (var j = 0; j <= bits1.Length - 1; j++)
                    {
                        if (bits1.ElementAt(j) == '1')
                        {
                            myBrush.Color = colorpixel;
                            e.Graphics.FillEllipse(myBrush, (j * 10), i * (5), 5, 5);
                        }
                        if (bits2.ElementAt(j) == '1')
                        {
                            myBrush.Color = colorpixel;
                            e.Graphics.FillEllipse(myBrush, (j * 10) + 5, i * (5), 5, 5);
                        }
                    }
                }
            }
            // Only the brush is disposed; e.Graphics belongs to the paint event.
            myBrush.Dispose();
        }
    }
}
