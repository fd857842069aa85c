/*
 * Runs a Windows Forms editor for an LED pattern of 28 rows. Each row has 16 cells, each with a
 * colour-1 and a colour-2 LED, and the pattern is kept as two lists of four-digit hex strings, one
 * string per row. Mouse clicks and Ctrl or Shift drags go through Mouseclick_32_28. The clear
 * button, the four shift buttons, the colour menu, the LED checkbox and both load handlers also
 * change the lists or how they look, and all of them end by calling createPaintstring, which
 * redraws the whole picture box from the lists. Saving renders the lists to a JPEG and stores them
 * as text in its EXIF data in reverse row order, and loading reads that text back from the first
 * property item and reverses it again. The constructor fills both lists to höhePixel entries
 * before the first redraw, because drawing and hit testing index rows that must already exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using zalneTo;

namespace elnoro.Kommunikation;

public class FensterVarioMonoEditor : Form
{
    /// <summary>
    /// Top-left offsets of the colour-1 and colour-2 circles inside a cell. These three stay 0, so
    /// both circles sit on the row's top edge and colour 1 starts at the cell's left edge.
    /// </summary>
    private int xOffsetFarbe1;
    private int yOffsetFarbe1;
    private int yOffsetFarbe2;

    private readonly Übersetzter translator = new Übersetzter();

    private IContainer components;

    /// <summary>
    /// Colour-1 pattern, one entry per row, top row first. Bit j of an entry lights the LED in
    /// column j counted from the left; for example "0003" lights columns 0 and 1.
    /// </summary>
    private List<string> bitmapHexFarbe1 = new List<string>();

    /// <summary>
    /// Colour-2 pattern with the same layout. Drawing and editing index both lists by the same row,
    /// so they must have equal length.
    /// </summary>
    private List<string> bitmapHexFarbe2 = new List<string>();

    /// <summary>
    /// When true, every LED position gets a dark grey outline, so unlit LEDs stay visible on the
    /// picture box's black background.
    /// </summary>
    private bool umrahmung = true;

    private Button button3;

    private PictureBox pictureBox1;

    private GroupBox groupBox2;

    private MenuStrip menuStrip1;

    private ToolStripMenuItem dateiToolStripMenuItem;

    private ToolStripMenuItem öffnenToolStripMenuItem;

    private ToolStripMenuItem speichernToolStripMenuItem;

    private ToolStripMenuItem eigeneToolStripMenuItem;

    private ToolStripMenuItem vorlagenToolStripMenuItem;

    private Button button2;

    private Button button1;

    private CheckBox checkBox1;

    private ToolStripMenuItem extrasToolStripMenuItem;

    private ToolStripMenuItem farbe1ToolStripMenuItem;

    private ToolStripMenuItem gelbToolStripMenuItem;

    private ToolStripMenuItem rotToolStripMenuItem;

    private ToolStripMenuItem grünToolStripMenuItem;

    private ToolStripMenuItem blauToolStripMenuItem;

    private ToolStripMenuItem weißToolStripMenuItem;

    /// <summary>
    /// Fill colour for lit LEDs of both lists, on screen and in the JPEG rendered on save. Only the
    /// colour menu changes it.
    /// </summary>
    private Color farbe1 = Color.Yellow;

    private TextBox textBox1;

    private TextBox textBox2;

    /// <summary>
    /// Grid size. There are 28 rows, and breitePixel counts LEDs per row: 32, that is 16 cells of
    /// two LEDs each. This is why the code uses breitePixel / 2 as the bit count of one hex entry.
    /// </summary>
    private int höhePixel = 28;

    private int breitePixel = 32;

    /// <summary>
    /// Circle diameter in pixels. At 12 it fits inside the 23-pixel half cell and the 23-pixel row
    /// height.
    /// </summary>
    private int durchmesser = 12;

    /// <summary>
    /// Horizontal offset of colour-2 circles, half of abstandX. In cell j colour 1 is drawn at x =
    /// 46j and colour 2 at x = 46j + 23.
    /// </summary>
    private int xOffsetFarbe2 = 23;

    /// <summary>
    /// Cell width (two LEDs) and row height in pixels. The mouse handlers convert positions back to
    /// cells with the same numbers, so changing these moves drawing and hit testing together.
    /// </summary>
    private int abstandX = 46;

    private int abstandY = 23;

    /// <summary>
    /// Language name passed to every translator call. It holds "English" until the constructor
    /// replaces it.
    /// </summary>
    private string selectedLanguage = "English";

    private Button button5;

    private Button button4;

    /// <summary>
    /// Builds the form in the given language, sizes it to the LED grid and starts with an all-dark
    /// pattern.
    /// </summary>
    public FensterVarioMonoEditor(string sprache)
    {
        InitializeComponent();
        selectedLanguage = sprache;
        Icon = new Icon(Application.StartupPath + "\\System\\Images\\viaicon.ico");
        // Each visible caption goes through the translator with the chosen language. The five
        // colour items get only a back colour and no text.
        Text = translator.Translation("Bitmapeditor", selectedLanguage);
        button3.Text = translator.Translation("Löschen", selectedLanguage);
        dateiToolStripMenuItem.Text = translator.Translation("Datei", selectedLanguage);
        extrasToolStripMenuItem.Text = translator.Translation("Extras", selectedLanguage);
        farbe1ToolStripMenuItem.Text = translator.Translation("Farbe", selectedLanguage) + "1";
        öffnenToolStripMenuItem.Text = translator.Translation("Laden", selectedLanguage);
        speichernToolStripMenuItem.Text = translator.Translation("Speichern", selectedLanguage);
        eigeneToolStripMenuItem.Text = translator.Translation("Eigene", selectedLanguage);
        vorlagenToolStripMenuItem.Text = translator.Translation("Vorlage", selectedLanguage);
        gelbToolStripMenuItem.BackColor = Color.Yellow;
        grünToolStripMenuItem.BackColor = Color.LightGreen;
        rotToolStripMenuItem.BackColor = Color.Red;
        blauToolStripMenuItem.BackColor = Color.Blue;
        weißToolStripMenuItem.BackColor = Color.White;
        // Each arrow image is scaled to 35 pixels high into a new bitmap, so the file-backed
        // original can be disposed at once, which also releases the file that Image.FromFile keeps
        // open.
        Image image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move up.png"));
        button1.Image = resizeImage(image, 35);
        image.Dispose();
        image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move down.png"));
        button2.Image = resizeImage(image, 35);
        image.Dispose();
        image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move left.png"));
        button4.Image = resizeImage(image, 35);
        image.Dispose();
        image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move right.png"));
        button5.Image = resizeImage(image, 35);
        image.Dispose();
        // Sizes the picture box to the grid: 28 × 23 = 644 pixels high and 32 × 46 / 2 = 736 wide.
        // Each half is then 368 pixels, the eight cells of one byte, and Mouseclick_32_28 relies
        // on that half width.
        pictureBox1.Height = höhePixel * abstandY;
        pictureBox1.Width = breitePixel * abstandX / 2;
        // Adds fixed margins for the group box, menu and text boxes: 736 + 207 = 943 wide and 644
        // + 145 = 789 high. The designer anchors move the group box with the right edge and the
        // text boxes with the bottom edge during this resize.
        Width = pictureBox1.Width + 207;
        Height = pictureBox1.Height + 145;
        // Both hex text boxes span the form width minus 30 pixels, 913 at the sizes above.
        textBox1.Width = (textBox2.Width = Width - 30);
        // Pads both lists with "0000" until they hold one entry per row. createPaintstring and the
        // mouse handlers index rows that must already exist.
        while (bitmapHexFarbe1.Count < höhePixel)
        {
            bitmapHexFarbe1.Add("0000");
        }
        while (bitmapHexFarbe2.Count < höhePixel)
        {
            bitmapHexFarbe2.Add("0000");
        }
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Scales an image to the given height and keeps its aspect ratio, truncating to whole pixels.
    /// For example, a 140 × 70 source with height 35 gives factor 0.5 and a 70 × 35 result. The
    /// caller still owns the source and owns the returned bitmap.
    /// </summary>
    private static Image resizeImage(Image imgToResize, int height)
    {
        var sourceWidth = imgToResize.Width;
        var sourceHeight = imgToResize.Height;
        var nPercent = (float)height / sourceHeight;
        var destWidth = (int)(sourceWidth * nPercent);
        var destHeight = (int)(sourceHeight * nPercent);
        var bitmap = new Bitmap(destWidth, destHeight);
        var graphics = Graphics.FromImage(bitmap);
        graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
        graphics.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
        graphics.Dispose();
        return bitmap;
    }

    /// <summary>
    /// Redraws the whole grid from the lists passed in. For row i and column j it outlines both LED
    /// positions when umrahmung is set and fills each one whose bit is 1. The number of rows drawn
    /// follows the length of bitmapHex1.
    /// </summary>
    private void createPaintstring(List<string> bitmapHex1, List<string> bitmapHex2)
    {
        var brush = new SolidBrush(Color.Yellow);
        var pen = new Pen(Color.DarkGray);
        // A blank canvas of the current box size, so pixels from the previous drawing do not
        // remain. The image shown so far and the blank canvas are released once replaced.
        var alt = pictureBox1.Image;
        pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
        alt?.Dispose();
        // Drawing goes onto a copy of the blank canvas, and the finished copy replaces it in a
        // single assignment.
        var bitmap = new Bitmap(pictureBox1.Image);
        var graphics = Graphics.FromImage(bitmap);
        for (var i = 0; i <= bitmapHex1.Count - 1; i++)
        {
            // An empty colour-1 entry leaves its row dark, and the colour-2 entry of that row is
            // then not parsed at all.
            if (bitmapHex1.ElementAt(i).Length <= 0)
            {
                continue;
            }

            // Converts the hex entry to a zero-padded 16-character binary string and reverses it
            // so index j is bit j. For example, "0005" gives 0000000000000101, which reversed is
            // 1010000000000000, so columns 0 and 2 are lit.
            var bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHex1.ElementAt(i), 16), 2).PadLeft(breitePixel / 2, '0');
            var zeichenFarbe1 = bitsFarbe1.ToCharArray();
            Array.Reverse(zeichenFarbe1);
            bitsFarbe1 = new string(zeichenFarbe1);
            // Reads the colour-2 entry of the same row, so bitmapHex2 needs at least as many
            // entries as bitmapHex1.
            var bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHex2.ElementAt(i), 16), 2)
                .PadLeft(breitePixel / 2, '0');
            var zeichenFarbe2 = bitsFarbe2.ToCharArray();
            Array.Reverse(zeichenFarbe2);
            bitsFarbe2 = new string(zeichenFarbe2);
            // Cell j spans x = 46j to 46j + 45. Colour 1 is drawn at its left edge and colour 2 23
            // pixels further right, both at y = 23i.
            for (var j = 0; j <= bitsFarbe1.Length - 1; j++)
            {
                if (umrahmung)
                {
                    graphics.DrawEllipse(pen, j * abstandX + xOffsetFarbe1, i * abstandY + yOffsetFarbe1, durchmesser, durchmesser);

                    graphics.DrawEllipse(pen, j * abstandX + xOffsetFarbe2, i * abstandY + yOffsetFarbe2, durchmesser, durchmesser);
                }

                if (bitsFarbe1.ElementAt(j) == '1')
                {
                    brush.Color = farbe1;
                    graphics.FillEllipse(brush, j * abstandX + xOffsetFarbe1, i * abstandY + yOffsetFarbe1, durchmesser, durchmesser);
                }

                // The colour-2 LED is filled with farbe1 as well, so on screen the two lists
                // differ only in position.
                if (bitsFarbe2.ElementAt(j) == '1')
                {
                    brush.Color = farbe1;
                    graphics.FillEllipse(brush, j * abstandX + xOffsetFarbe2, i * abstandY + yOffsetFarbe2, durchmesser, durchmesser);
                }
            }
        }

        var leer = pictureBox1.Image;
        pictureBox1.Image = bitmap;
        leer.Dispose();
        graphics.Dispose();
        brush.Dispose();
        pen.Dispose();
    }

    /// <summary>
    /// A left click toggles the single LED under the pointer and writes the returned entries back
    /// at row Y / 23 of both lists. Only this handler refreshes the hex text boxes, so shifts,
    /// drags and loads leave them as they were until the next click. Any exception, such as a row
    /// beyond a shorter loaded list or a malformed entry, is swallowed without a message.
    /// </summary>
    private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
    {
        // Only the left button edits.
        if (e.Button != MouseButtons.Right && e.Button == MouseButtons.Left)
        {
            try
            {
                var neu = Mouseclick_32_28(bitmapHexFarbe1, bitmapHexFarbe2, e);
                bitmapHexFarbe1[e.Y / abstandY] = neu.ElementAt(0);
                bitmapHexFarbe2[e.Y / abstandY] = neu.ElementAt(1);
                textBox1.Clear();
                textBox2.Clear();
                // Rows are written space-separated, top row first. textBox2, the upper box, shows
                // colour 1 and textBox1 below it shows colour 2.
                for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
                {
                    textBox2.AppendText(bitmapHexFarbe1.ElementAt(i) + " ");
                    textBox1.AppendText(bitmapHexFarbe2.ElementAt(i) + " ");
                }

                createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Column-oriented variant of the click edit. It picks the entry at index X / 46, widens it to
    /// a 28-bit string and toggles bit Y / 23 in both colours at once, so it does not choose a
    /// colour by horizontal position. With löschen false a lit bit stays lit, and nurlöschen clears
    /// bits in both strings instead of toggling. It returns colour 1 then colour 2, each with at
    /// least four hex digits.
    /// </summary>
    private List<string> Mouseclick(List<string> bitmapHex1, List<string> bitmapHex2, MouseEventArgs e,
        bool drittefarbe = false, bool löschen = true, bool nurlöschen = false)
    {
        var neu = new List<string>();
        // Reverses the padded binary string so index k is bit k, the same convention
        // createPaintstring uses.
        var zeichenFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHex1.ElementAt(e.X / abstandX), 16), 2).PadLeft(höhePixel, '0')
            .ToCharArray();
        Array.Reverse(zeichenFarbe1);
        var bits = new string(zeichenFarbe1);
        var zeichenkette = new StringBuilder(bits);
        var zeichenFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHex2.ElementAt(e.X / abstandX), 16), 2)
            .PadLeft(höhePixel, '0').ToCharArray();
        Array.Reverse(zeichenFarbe2);
        bits = new string(zeichenFarbe2);
        var zeichenkette2 = new StringBuilder(bits);
        // With nurlöschen, both colours are cleared and no toggle happens.
        if (nurlöschen)
        {
            zeichenkette[e.Y / abstandX] = '0';
            zeichenkette2[e.Y / abstandX] = '0';
        }
        else
        {
            if (zeichenkette2[e.Y / abstandY] == '1')
            {
                if (löschen)
                {
                    zeichenkette2[e.Y / abstandY] = '0';
                }
            }
            else
            {
                zeichenkette2[e.Y / abstandY] = '1';
            }

            if (zeichenkette[e.Y / abstandY] == '1')
            {
                if (löschen)
                {
                    zeichenkette[e.Y / abstandY] = '0';
                }
            }
            else
            {
                zeichenkette[e.Y / abstandY] = '1';
            }
        }

        var neuFarbe1 = zeichenkette.ToString().ToCharArray();
        Array.Reverse(neuFarbe1);
        bits = new string(neuFarbe1);
        neu.Add(Convert.ToInt32(bits, 2).ToString("x4"));
        var neuFarbe2 = zeichenkette2.ToString().ToCharArray();
        Array.Reverse(neuFarbe2);
        bits = new string(neuFarbe2);
        neu.Add(Convert.ToInt32(bits, 2).ToString("x4"));
        return neu;
    }

    /// <summary>
    /// Computes new hex entries for the clicked row, colour 1 first, without touching the lists;
    /// the caller stores them at row Y / 23. Each row is split into a low byte for columns 0–7 in
    /// the left half and a high byte for columns 8–15 in the right half. One bit of the hit byte is
    /// edited and the bytes are joined again. By default the bit toggles; with löschen false it is
    /// only set; with nurlöschen it is only cleared.
    /// </summary>
    private List<string> Mouseclick_32_28(List<string> bitmapHex1, List<string> bitmapHex2, MouseEventArgs e,
        bool drittefarbe = false, bool löschen = true, bool nurlöschen = false)
    {
        var hälfte = 0;
        // Index into the byte lists built below, which hold two entries per row with the low byte
        // first. Example: Y=30, X=400 gives row 1 in the right half, so byteIndex = 1*2 + 1 = 3, the
        // high byte of row 1.
        var byteIndex = e.Y / abstandY * 2 + e.X / (pictureBox1.Width / 2);
        var bytesFarbe1 = new List<string>();
        var bytesFarbe2 = new List<string>();
        // Every row of both lists is split, so an entry shorter than four characters anywhere
        // makes Substring throw. The mouse handlers swallow that, and the edit does nothing.
        for (var i = 0; i <= bitmapHex1.Count - 1; i++)
        {
            var hexByte = bitmapHex1.ElementAt(i).Substring(2, 2);
            bytesFarbe1.Add(hexByte);
            hexByte = bitmapHex1.ElementAt(i).Substring(0, 2);
            bytesFarbe1.Add(hexByte);
        }

        for (var j = 0; j <= bitmapHex2.Count - 1; j++)
        {
            var hexByte = bitmapHex2.ElementAt(j).Substring(2, 2);
            bytesFarbe2.Add(hexByte);
            hexByte = bitmapHex2.ElementAt(j).Substring(0, 2);
            bytesFarbe2.Add(hexByte);
        }

        var neu = new List<string>();
        // Turns the hit byte into an 8-character binary string, reversed so index b is column b
        // within its half. For example, "ab" is 10101011 and reversed 11010101, so bits 0, 1, 3, 5
        // and 7 are set.
        var zeichenFarbe1 = Convert.ToString(Convert.ToInt32(bytesFarbe1.ElementAt(byteIndex), 16), 2).PadLeft(8, '0').ToCharArray();
        Array.Reverse(zeichenFarbe1);
        var bitsFarbe1 = new string(zeichenFarbe1);
        var zeichenkette = new StringBuilder(bitsFarbe1);
        var zeichenFarbe2 = Convert.ToString(Convert.ToInt32(bytesFarbe2.ElementAt(byteIndex), 16), 2).PadLeft(8, '0').ToCharArray();
        Array.Reverse(zeichenFarbe2);
        var bitsFarbe2 = new string(zeichenFarbe2);
        var zeichenkette2 = new StringBuilder(bitsFarbe2);
        var xInHälfte = e.X;
        // Bits 8..15 of a row are drawn in the right half of the picture. xInHälfte becomes the X
        // inside that half, so xInHälfte / abstandX is the bit within the byte (0..7). hälfte
        // records which half was hit.
        if (e.X >= pictureBox1.Width / 2)
        {
            xInHälfte = e.X - pictureBox1.Width / 2;
            hälfte = 1;
        }

        // spalte and rest are only written to the console. The edit below recomputes the column by
        // integer division.
        var spalte = Convert.ToDouble(xInHälfte) / Convert.ToDouble(abstandX);
        var rest = xInHälfte % abstandX;
        Console.WriteLine(spalte.ToString() + "+" + rest);
        if (nurlöschen)
        {
            // Each 46-pixel cell has its colour-1 LED at the left edge and its colour-2 LED 23
            // pixels further right. A remainder above 23 selects colour 2. Example: xInHälfte=32 gives
            // bit 0 with remainder 32, so the colour-2 byte is changed.
            if (xInHälfte % abstandX > abstandX / 2)
            {
                zeichenkette2[xInHälfte / abstandX] = '0';
            }
            else
            {
                zeichenkette[xInHälfte / abstandX] = '0';
            }
        }
        else if (xInHälfte % abstandX > abstandX / 2)
        {
            // Toggles colour 2. A lit LED is cleared only when löschen is set, so a Ctrl drag over
            // lit LEDs leaves them on, while a dark LED in this branch is always lit.
            if (zeichenkette2[xInHälfte / abstandX] == '1')
            {
                if (löschen)
                {
                    zeichenkette2[xInHälfte / abstandX] = '0';
                }
            }
            else
            {
                zeichenkette2[xInHälfte / abstandX] = '1';
            }
        }
        else if (zeichenkette[xInHälfte / abstandX] == '1')
        {
            if (löschen)
            {
                zeichenkette[xInHälfte / abstandX] = '0';
            }
        }
        else
        {
            // Colour-1 hit on a dark LED: it is lit.
            zeichenkette[xInHälfte / abstandX] = '1';
        }

        var neuFarbe1 = zeichenkette.ToString().ToCharArray();
        Array.Reverse(neuFarbe1);
        var bits = new string(neuFarbe1);
        // A left-half hit rebuilt the low byte, so the unchanged high byte at byteIndex + 1 goes
        // in front. A right-half hit puts the new high byte before the low byte at byteIndex − 1.
        // For example, row "12ab", left half, colour-1 bit 0 cleared gives "aa", so the result is
        // "12aa".
        if (hälfte == 0)
        {
            neu.Add(bytesFarbe1.ElementAt(byteIndex + 1) + Convert.ToInt32(bits, 2).ToString("x2"));
        }

        if (hälfte == 1)
        {
            neu.Add(Convert.ToInt32(bits, 2).ToString("x2") + bytesFarbe1.ElementAt(byteIndex - 1));
        }

        // Colour 2 goes through the same rebuild. When colour 1 was hit, the colour-2 byte keeps
        // its bits and is only reformatted in lowercase.
        var neuFarbe2 = zeichenkette2.ToString().ToCharArray();
        Array.Reverse(neuFarbe2);
        bits = new string(neuFarbe2);
        if (hälfte == 0)
        {
            neu.Add(bytesFarbe2.ElementAt(byteIndex + 1) + Convert.ToInt32(bits, 2).ToString("x2"));
        }

        if (hälfte == 1)
        {
            neu.Add(Convert.ToInt32(bits, 2).ToString("x2") + bytesFarbe2.ElementAt(byteIndex - 1));
        }

        return neu;
    }

    /// <summary>
    /// While the pointer moves over the picture box, holding Ctrl alone paints and Shift alone
    /// erases the LED under it, whether or not a mouse button is pressed; any other modifier
    /// combination does nothing. Each move event edits at most one LED and redraws the whole grid.
    /// Exceptions are swallowed, as in the click handler.
    /// </summary>
    private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
    {
        if (ModifierKeys == Keys.Control)
        {
            try
            {
                // This console line divides by durchmesser and has no effect on the edit.
                Console.WriteLine("X=" + (e.X / durchmesser).ToString() + " Y=" + (e.Y / durchmesser).ToString() +
                                  " X+Y=" + (e.X / durchmesser * 8 + e.Y / durchmesser));
                // With löschen false the LED is only turned on, so passing over the same LED on
                // later move events does not switch it off again.
                var neu = Mouseclick_32_28(bitmapHexFarbe1, bitmapHexFarbe2, e, löschen: false);
                bitmapHexFarbe1[e.Y / abstandY] = neu.ElementAt(0);
                bitmapHexFarbe2[e.Y / abstandY] = neu.ElementAt(1);
                createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
            }
            catch
            {
            }
        }
        else if (ModifierKeys == Keys.Shift)
        {
            try
            {
                // nurlöschen clears only the colour under the pointer within its cell.
                var neu = Mouseclick_32_28(bitmapHexFarbe1, bitmapHexFarbe2, e, löschen: false, nurlöschen: true);
                bitmapHexFarbe1[e.Y / abstandY] = neu.ElementAt(0);
                bitmapHexFarbe2[e.Y / abstandY] = neu.ElementAt(1);
                createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Clears the pattern by setting every row of both lists to "0000". The row count stays as it
    /// is.
    /// </summary>
    private void button3_Click(object sender, EventArgs e)
    {
        for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
        {
            bitmapHexFarbe1[i] = "0000";
        }

        for (var j = 0; j <= bitmapHexFarbe2.Count - 1; j++)
        {
            bitmapHexFarbe2[j] = "0000";
        }

        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Shifts every row one LED position (23 pixels) to the right, with wrap-around. The 32 LEDs of
    /// a row are laid out in screen order, rotated by one and split back into the two colours. For
    /// example, only colour 1 of column 0 lit ("0001", "0000") becomes colour 2 of column 0
    /// ("0000", "0001"), and colour 2 of column 15 wraps to colour 1 of column 0.
    /// </summary>
    private void button5_Click(object sender, EventArgs e)
    {
        for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
        {
            var leds = new List<char>();
            var bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe1.ElementAt(i), 16), 2)
                .PadLeft(breitePixel / 2, '0');
            var bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe2.ElementAt(i), 16), 2)
                .PadLeft(breitePixel / 2, '0');
            // Index 15 − j of the most-significant-first string is bit j, so leds runs colour 1,
            // colour 2 of column 0, then of column 1, and so on, matching the drawing order left
            // to right.
            for (var j = 0; j <= bitsFarbe1.Length - 1; j++)
            {
                leds.Add(bitsFarbe1[bitsFarbe1.Length - 1 - j]);
                leds.Add(bitsFarbe2[bitsFarbe1.Length - 1 - j]);
            }

            // Moving the last LED to the front shifts every LED one place to the right.
            var letzte = leds.Last();
            leds.RemoveAt(leds.Count - 1);
            leds.Insert(0, letzte);
            // After reversing, odd positions hold the new colour-1 LEDs and even positions the new
            // colour-2 LEDs, each from column 15 down to 0. Joining each set therefore gives a
            // most-significant-first binary string for Convert.
            leds.Reverse();
            var neuFarbe1 = "";
            var neuFarbe2 = "";
            for (var k = 0; k <= leds.Count - 1; k++)
            {
                if (k % 2 != 0)
                {
                    neuFarbe1 += leds.ElementAt(k);
                }
                else
                {
                    neuFarbe2 += leds.ElementAt(k);
                }
            }

            bitmapHexFarbe1[i] = Convert.ToInt32(neuFarbe1, 2).ToString("x4");
            bitmapHexFarbe2[i] = Convert.ToInt32(neuFarbe2, 2).ToString("x4");
        }

        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Shifts every row one LED position to the left, with wrap-around, by moving the first LED of
    /// the screen-order sequence to its end. For example, colour 2 of column 0 becomes colour 1 of
    /// column 0, and colour 1 of column 0 wraps to colour 2 of column 15.
    /// </summary>
    private void button4_Click(object sender, EventArgs e)
    {
        for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
        {
            var leds = new List<char>();
            var bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe1.ElementAt(i), 16), 2)
                .PadLeft(breitePixel / 2, '0');
            var bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHexFarbe2.ElementAt(i), 16), 2)
                .PadLeft(breitePixel / 2, '0');
            for (var j = 0; j <= bitsFarbe1.Length - 1; j++)
            {
                leds.Add(bitsFarbe1[bitsFarbe1.Length - 1 - j]);
                leds.Add(bitsFarbe2[bitsFarbe1.Length - 1 - j]);
            }

            var erste = leds.First();
            leds.RemoveAt(0);
            leds.Add(erste);
            // The same reverse and odd/even split as in button5_Click turns the rotated sequence
            // back into most-significant-first strings.
            leds.Reverse();
            var neuFarbe1 = "";
            var neuFarbe2 = "";
            for (var k = 0; k <= leds.Count - 1; k++)
            {
                if (k % 2 != 0)
                {
                    neuFarbe1 += leds.ElementAt(k);
                }
                else
                {
                    neuFarbe2 += leds.ElementAt(k);
                }
            }

            bitmapHexFarbe1[i] = Convert.ToInt32(neuFarbe1, 2).ToString("x4");
            bitmapHexFarbe2[i] = Convert.ToInt32(neuFarbe2, 2).ToString("x4");
        }

        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Moves every row down by one. The bottom row of each list is removed and inserted at the top,
    /// so the pattern wraps vertically.
    /// </summary>
    private void button2_Click(object sender, EventArgs e)
    {
        var letzter = bitmapHexFarbe1.ElementAt(bitmapHexFarbe1.Count - 1);
        bitmapHexFarbe1.RemoveAt(bitmapHexFarbe1.Count - 1);
        bitmapHexFarbe1.Insert(0, letzter);
        var letzter2 = bitmapHexFarbe2.ElementAt(bitmapHexFarbe2.Count - 1);
        bitmapHexFarbe2.RemoveAt(bitmapHexFarbe2.Count - 1);
        bitmapHexFarbe2.Insert(0, letzter2);
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Asks for a target file and writes a JPEG rendered by SymboleVario, with the pattern as text
    /// in its metadata. The text holds the colour-1 entries in reverse row order joined by ';',
    /// then '_', the colour-2 entries the same way, then '_' and height;width, ending in "_28;32".
    /// Errors are shown in a message box.
    /// </summary>
    private void speichernToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var saveFileDialog = new SaveFileDialog
        {
            InitialDirectory = Application.StartupPath + "\\Personal\\VARIO MONO\\Images\\",
            Filter = "jpg|*.jpg"
        };
        if (saveFileDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        try
        {
            // Reverse works in place on the fields. The second pair of Reverse calls below
            // restores the editor's row order, so the two pairs must stay together.
            bitmapHexFarbe1.Reverse();
            bitmapHexFarbe2.Reverse();
            var comment = "";
            for (var i = 0; i <= bitmapHexFarbe1.Count - 1; i++)
            {
                comment = comment + bitmapHexFarbe1.ElementAt(i) + ";";
            }

            // Drops the separator after the last entry before the next part is appended.
            comment = comment.Remove(comment.Length - 1);
            comment += "_";
            for (var j = 0; j <= bitmapHexFarbe2.Count - 1; j++)
            {
                comment = comment + bitmapHexFarbe2.ElementAt(j) + ";";
            }

            comment = comment.Remove(comment.Length - 1);
            comment = comment + "_" + höhePixel + ";" + breitePixel;
            bitmapHexFarbe1.Reverse();
            bitmapHexFarbe2.Reverse();
            // The rendered bitmap passes through a memory stream so the JPEG decoder can supply a
            // frame whose metadata can be edited and re-encoded.
            BitmapFrame bitmapFrame = null;
            var memoryStream = new MemoryStream();
            var symboleVario = new SymboleVario();
            var bitmap = symboleVario.zeicheJpgVARIOMONO(bitmapHexFarbe1, bitmapHexFarbe2, breitePixel, höhePixel,
                farbe1);
            bitmap.Save(memoryStream, ImageFormat.Jpeg);
            memoryStream.Position = 0L;
            bitmap.Dispose();
            bitmapFrame = new JpegBitmapDecoder(memoryStream, BitmapCreateOptions.PreservePixelFormat,
                BitmapCacheOption.OnLoad).Frames[0];
            if (bitmapFrame != null)
            {
                // Decoded metadata is frozen, so it is cloned before SetQuery writes the pattern
                // text into the EXIF tag with id 40092.
                var metadata = ((BitmapMetadata)bitmapFrame.Metadata).Clone();
                if (metadata != null)
                {
                    metadata.SetQuery("/app1/ifd/exif:{uint=40092}", comment);
                    var jpegBitmapEncoder = new JpegBitmapEncoder();
                    // The new frame combines the decoded pixels, thumbnail, edited metadata and
                    // colour contexts. FileMode.Create overwrites an existing file of that name.
                    jpegBitmapEncoder.Frames.Add(
                        BitmapFrame.Create(bitmapFrame, bitmapFrame.Thumbnail, metadata,
                            bitmapFrame.ColorContexts));
                    using (Stream stream = File.Open(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                    {
                        jpegBitmapEncoder.Save(stream);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message);
        }
    }

    /// <summary>
    /// Loads a pattern from a JPEG chosen in the personal images folder. The text of the file's
    /// first property item is split at '_' into the colour-1 and colour-2 parts and at ';' into row
    /// entries, then both lists are reversed to undo the save order. The height;width part is not
    /// read back. Any failure shows "Not a valid image".
    /// </summary>
    private void eigeneToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var openFileDialog = new OpenFileDialog
        {
            InitialDirectory = Application.StartupPath + "\\Personal\\VARIO MONO\\Images\\",
            Filter = "jpg|*.jpg"
        };
        if (openFileDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        try
        {
            string comment;
            // Image.FromFile keeps the file open until the image is disposed, also when the file
            // has no property item.
            using (var image = Image.FromFile(openFileDialog.FileName))
            {
                // Only the first property item is read, so the pattern text must be the first tag
                // the image reports. A file without property items throws here.
                var propertyItem = image.PropertyItems.ElementAt(0);
                // The bytes are read as UTF-8 and every NUL is removed. For text stored two bytes
                // per character with a zero high byte, as ASCII in UTF-16LE, that leaves the plain
                // characters.
                comment = Encoding.UTF8.GetString(propertyItem.Value).Replace("\0", "");
            }
            // The lists are replaced, not refilled, so afterwards their row count is whatever the
            // file held, and drawing and editing follow that count.
            bitmapHexFarbe1 =
                comment.Split('_').ElementAt(0).Split(';').ToList();
            bitmapHexFarbe2 =
                comment.Split('_').ElementAt(1).Split(';').ToList();
            bitmapHexFarbe1.Reverse();
            bitmapHexFarbe2.Reverse();
            createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
        }
        catch
        {
            MessageBox.Show(this, "Not a valid image");
        }
    }

    /// <summary>
    /// Same loading steps as the personal handler, but the dialog opens in the template folder
    /// under System.
    /// </summary>
    private void vorlagenToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var openFileDialog = new OpenFileDialog
        {
            InitialDirectory = Application.StartupPath + "\\System\\VARIO MONO\\Images\\",
            Filter = "jpg|*.jpg"
        };
        if (openFileDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        try
        {
            string comment;
            using (var image = Image.FromFile(openFileDialog.FileName))
            {
                var propertyItem = image.PropertyItems.ElementAt(0);
                comment = Encoding.UTF8.GetString(propertyItem.Value).Replace("\0", "");
            }
            bitmapHexFarbe1 =
                comment.Split('_').ElementAt(0).Split(';').ToList();
            bitmapHexFarbe2 =
                comment.Split('_').ElementAt(1).Split(';').ToList();
            bitmapHexFarbe1.Reverse();
            bitmapHexFarbe2.Reverse();
            createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
        }
        catch
        {
            MessageBox.Show(this, "Not a valid image");
        }
    }

    /// <summary>
    /// Moves every row up by one. The top row of each list is appended at the bottom, so the
    /// pattern wraps vertically.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        var erster = bitmapHexFarbe1.ElementAt(0);
        bitmapHexFarbe1.RemoveAt(0);
        bitmapHexFarbe1.Add(erster);
        var erster2 = bitmapHexFarbe2.ElementAt(0);
        bitmapHexFarbe2.RemoveAt(0);
        bitmapHexFarbe2.Add(erster2);
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Copies the LED checkbox into umrahmung and redraws. The checkbox starts checked, which
    /// matches the field's initial true.
    /// </summary>
    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
        if (checkBox1.Checked)
        {
            umrahmung = true;
        }
        else
        {
            umrahmung = false;
        }

        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Each colour item sets farbe1 and redraws without touching the lists. The chosen colour is
    /// also used for the next saved JPEG.
    /// </summary>
    private void grünToolStripMenuItem_Click(object sender, EventArgs e)
    {
        farbe1 = Color.LightGreen;
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    private void gelbToolStripMenuItem_Click(object sender, EventArgs e)
    {
        farbe1 = Color.Yellow;
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    private void rotToolStripMenuItem_Click(object sender, EventArgs e)
    {
        farbe1 = Color.Red;
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    private void blauToolStripMenuItem_Click(object sender, EventArgs e)
    {
        farbe1 = Color.Blue;
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    private void weißToolStripMenuItem_Click(object sender, EventArgs e)
    {
        farbe1 = Color.White;
        createPaintstring(bitmapHexFarbe1, bitmapHexFarbe2);
    }

    /// <summary>
    /// Rewrites every file in the template folder. It reads each file's pattern text as the load
    /// handlers do, renders a new JPEG with the current farbe1, and overwrites the file with that
    /// image and a rebuilt text. A failure while reading a file happens outside the try and ends
    /// the whole loop; a failure while writing is shown, and the next file follows.
    /// </summary>
    private void redesignJPG()
    {
        var directoryInfo = new DirectoryInfo(Application.StartupPath + "\\System\\VARIO MONO\\Images\\");
        foreach (var fileInfo in directoryInfo.GetFiles())
        {
            Console.WriteLine("Datei: " + fileInfo.Name);
            var image = Image.FromFile(fileInfo.FullName);
            var propertyItem = image.PropertyItems.ElementAt(0);
            var comment = Encoding.UTF8.GetString(propertyItem.Value).Replace("\0", "");
            // Disposed before the same path is reopened with FileMode.Create below, since
            // Image.FromFile holds the file open until then.
            image.Dispose();
            var bitmapHex1 = comment.Split('_').ElementAt(0).Split(';').ToList();
            var bitmapHex2 = comment.Split('_').ElementAt(1).Split(';').ToList();
            bitmapHex1.Reverse();
            bitmapHex2.Reverse();
            try
            {
                // The text is built from the lists as they stand after the reverse above, with no
                // second reverse as in the save handler. The rows are therefore stored in the
                // opposite order from the one read.
                var neuerComment = "";
                for (var j = 0; j <= bitmapHex1.Count - 1; j++)
                {
                    neuerComment = neuerComment + bitmapHex1.ElementAt(j) + ";";
                }

                neuerComment = neuerComment.Remove(neuerComment.Length - 1);
                neuerComment += "_";
                for (var k = 0; k <= bitmapHex2.Count - 1; k++)
                {
                    neuerComment = neuerComment + bitmapHex2.ElementAt(k) + ";";
                }

                neuerComment = neuerComment.Remove(neuerComment.Length - 1);
                neuerComment = neuerComment + "_" + höhePixel + ";" + breitePixel;
                BitmapFrame bitmapFrame = null;
                var memoryStream = new MemoryStream();
                var symboleVario = new SymboleVario();
                var bitmap = symboleVario.zeicheJpgVARIOMONO(bitmapHex1, bitmapHex2, breitePixel, höhePixel, farbe1);
                bitmap.Save(memoryStream, ImageFormat.Jpeg);
                memoryStream.Position = 0L;
                bitmap.Dispose();
                bitmapFrame = new JpegBitmapDecoder(memoryStream, BitmapCreateOptions.PreservePixelFormat,
                        BitmapCacheOption.OnLoad)
                    .Frames[0];
                if (bitmapFrame != null)
                {
                    var metadata = ((BitmapMetadata)bitmapFrame.Metadata).Clone();
                    if (metadata != null)
                    {
                        metadata.SetQuery("/app1/ifd/exif:{uint=40092}", neuerComment);
                        var jpegBitmapEncoder = new JpegBitmapEncoder();
                        jpegBitmapEncoder.Frames.Add(
                            BitmapFrame.Create(bitmapFrame, bitmapFrame.Thumbnail, metadata,
                                bitmapFrame.ColorContexts));
                        // Writes back under the same file name in the template folder, replacing
                        // the file that was read.
                        using (Stream stream = File.Open(
                                   Application.StartupPath + "\\System\\VARIO MONO\\Images\\" + fileInfo.Name,
                                   FileMode.Create, FileAccess.ReadWrite))
                        {
                            jpegBitmapEncoder.Save(stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
            }
        }
    }

    /// <summary>
    /// Releases the designer's component container when disposing explicitly, then lets Form
    /// dispose itself and its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, wires the click, mouse and checkbox events, and sets starting sizes
    /// and captions. The constructor later replaces the picture box and form sizes and re-texts the
    /// menu items and button3, so the designer's 840 × 480 box and captions show only until then.
    /// The bottom-left anchors on the text boxes and the top-right anchor on the group box make
    /// them follow that resize.
    /// </summary>
    private void InitializeComponent()
    {
        this.button3 = new System.Windows.Forms.Button();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.button5 = new System.Windows.Forms.Button();
        this.button4 = new System.Windows.Forms.Button();
        this.checkBox1 = new System.Windows.Forms.CheckBox();
        this.button2 = new System.Windows.Forms.Button();
        this.button1 = new System.Windows.Forms.Button();
        this.menuStrip1 = new System.Windows.Forms.MenuStrip();
        this.dateiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.öffnenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.eigeneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.vorlagenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.speichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.extrasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.farbe1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.gelbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.rotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.grünToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.blauToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.weißToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.textBox1 = new System.Windows.Forms.TextBox();
        this.textBox2 = new System.Windows.Forms.TextBox();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.groupBox2.SuspendLayout();
        this.menuStrip1.SuspendLayout();
        this.SuspendLayout();
        // 
        // button3
        // 
        this.button3.Location = new System.Drawing.Point(8, 263);
        this.button3.Name = "button3";
        this.button3.Size = new System.Drawing.Size(148, 23);
        this.button3.TabIndex = 5;
        this.button3.Text = "button3";
        this.button3.UseVisualStyleBackColor = true;
        this.button3.Click += new System.EventHandler(this.button3_Click);
        // 
        // pictureBox1
        // 
        this.pictureBox1.BackColor = System.Drawing.Color.Black;
        this.pictureBox1.Location = new System.Drawing.Point(12, 27);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(840, 480);
        this.pictureBox1.TabIndex = 0;
        this.pictureBox1.TabStop = false;
        this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
        this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
        // 
        // groupBox2
        // 
        this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox2.Controls.Add(this.button5);
        this.groupBox2.Controls.Add(this.button4);
        this.groupBox2.Controls.Add(this.checkBox1);
        this.groupBox2.Controls.Add(this.button2);
        this.groupBox2.Controls.Add(this.button1);
        this.groupBox2.Controls.Add(this.button3);
        this.groupBox2.Location = new System.Drawing.Point(867, 27);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(165, 292);
        this.groupBox2.TabIndex = 19;
        this.groupBox2.TabStop = false;
        // 
        // button5
        // 
        this.button5.Location = new System.Drawing.Point(106, 120);
        this.button5.Name = "button5";
        this.button5.Size = new System.Drawing.Size(50, 50);
        this.button5.TabIndex = 20;
        this.button5.UseVisualStyleBackColor = true;
        this.button5.Click += new System.EventHandler(this.button5_Click);
        // 
        // button4
        // 
        this.button4.Location = new System.Drawing.Point(8, 120);
        this.button4.Name = "button4";
        this.button4.Size = new System.Drawing.Size(50, 50);
        this.button4.TabIndex = 19;
        this.button4.UseVisualStyleBackColor = true;
        this.button4.Click += new System.EventHandler(this.button4_Click);
        // 
        // checkBox1
        // 
        this.checkBox1.AutoSize = true;
        this.checkBox1.Checked = true;
        this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
        this.checkBox1.Location = new System.Drawing.Point(6, 20);
        this.checkBox1.Name = "checkBox1";
        this.checkBox1.Size = new System.Drawing.Size(48, 17);
        this.checkBox1.TabIndex = 18;
        this.checkBox1.Text = "LED";
        this.checkBox1.UseVisualStyleBackColor = true;
        this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
        // 
        // button2
        // 
        this.button2.Location = new System.Drawing.Point(56, 176);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(50, 50);
        this.button2.TabIndex = 15;
        this.button2.UseVisualStyleBackColor = true;
        this.button2.Click += new System.EventHandler(this.button2_Click);
        // 
        // button1
        // 
        this.button1.Location = new System.Drawing.Point(56, 64);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(50, 50);
        this.button1.TabIndex = 14;
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // menuStrip1
        // 
        this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dateiToolStripMenuItem,
            this.extrasToolStripMenuItem});
        this.menuStrip1.Location = new System.Drawing.Point(0, 0);
        this.menuStrip1.Name = "menuStrip1";
        this.menuStrip1.Size = new System.Drawing.Size(1044, 24);
        this.menuStrip1.TabIndex = 20;
        this.menuStrip1.Text = "menuStrip1";
        // 
        // dateiToolStripMenuItem
        // 
        this.dateiToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.öffnenToolStripMenuItem,
            this.speichernToolStripMenuItem});
        this.dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
        this.dateiToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
        this.dateiToolStripMenuItem.Text = "Datei";
        // 
        // öffnenToolStripMenuItem
        // 
        this.öffnenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.eigeneToolStripMenuItem,
            this.vorlagenToolStripMenuItem});
        this.öffnenToolStripMenuItem.Name = "öffnenToolStripMenuItem";
        this.öffnenToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
        this.öffnenToolStripMenuItem.Text = "Öffnen";
        // 
        // eigeneToolStripMenuItem
        // 
        this.eigeneToolStripMenuItem.Name = "eigeneToolStripMenuItem";
        this.eigeneToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
        this.eigeneToolStripMenuItem.Text = "Eigene";
        this.eigeneToolStripMenuItem.Click += new System.EventHandler(this.eigeneToolStripMenuItem_Click);
        // 
        // vorlagenToolStripMenuItem
        // 
        this.vorlagenToolStripMenuItem.Name = "vorlagenToolStripMenuItem";
        this.vorlagenToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
        this.vorlagenToolStripMenuItem.Text = "Vorlagen";
        this.vorlagenToolStripMenuItem.Click += new System.EventHandler(this.vorlagenToolStripMenuItem_Click);
        // 
        // speichernToolStripMenuItem
        // 
        this.speichernToolStripMenuItem.Name = "speichernToolStripMenuItem";
        this.speichernToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
        this.speichernToolStripMenuItem.Text = "Speichern";
        this.speichernToolStripMenuItem.Click += new System.EventHandler(this.speichernToolStripMenuItem_Click);
        // 
        // extrasToolStripMenuItem
        // 
        this.extrasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.farbe1ToolStripMenuItem});
        this.extrasToolStripMenuItem.Name = "extrasToolStripMenuItem";
        this.extrasToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
        this.extrasToolStripMenuItem.Text = "Extras";
        // 
        // farbe1ToolStripMenuItem
        // 
        this.farbe1ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gelbToolStripMenuItem,
            this.rotToolStripMenuItem,
            this.grünToolStripMenuItem,
            this.blauToolStripMenuItem,
            this.weißToolStripMenuItem});
        this.farbe1ToolStripMenuItem.Name = "farbe1ToolStripMenuItem";
        this.farbe1ToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
        this.farbe1ToolStripMenuItem.Text = "Farbe1";
        // 
        // gelbToolStripMenuItem
        // 
        this.gelbToolStripMenuItem.Name = "gelbToolStripMenuItem";
        this.gelbToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
        this.gelbToolStripMenuItem.Click += new System.EventHandler(this.gelbToolStripMenuItem_Click);
        // 
        // rotToolStripMenuItem
        // 
        this.rotToolStripMenuItem.Name = "rotToolStripMenuItem";
        this.rotToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
        this.rotToolStripMenuItem.Click += new System.EventHandler(this.rotToolStripMenuItem_Click);
        // 
        // grünToolStripMenuItem
        // 
        this.grünToolStripMenuItem.Name = "grünToolStripMenuItem";
        this.grünToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
        this.grünToolStripMenuItem.Click += new System.EventHandler(this.grünToolStripMenuItem_Click);
        // 
        // blauToolStripMenuItem
        // 
        this.blauToolStripMenuItem.Name = "blauToolStripMenuItem";
        this.blauToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
        this.blauToolStripMenuItem.Click += new System.EventHandler(this.blauToolStripMenuItem_Click);
        // 
        // weißToolStripMenuItem
        // 
        this.weißToolStripMenuItem.Name = "weißToolStripMenuItem";
        this.weißToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
        this.weißToolStripMenuItem.Click += new System.EventHandler(this.weißToolStripMenuItem_Click);
        // 
        // textBox1
        // 
        this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.textBox1.Location = new System.Drawing.Point(12, 560);
        this.textBox1.Name = "textBox1";
        this.textBox1.ReadOnly = true;
        this.textBox1.Size = new System.Drawing.Size(840, 21);
        this.textBox1.TabIndex = 21;
        // 
        // textBox2
        // 
        this.textBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.textBox2.Location = new System.Drawing.Point(12, 533);
        this.textBox2.Name = "textBox2";
        this.textBox2.ReadOnly = true;
        this.textBox2.Size = new System.Drawing.Size(840, 21);
        this.textBox2.TabIndex = 22;
        // 
        // FensterVarioMonoEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.ControlLightLight;
        this.ClientSize = new System.Drawing.Size(1044, 607);
        this.Controls.Add(this.textBox2);
        this.Controls.Add(this.textBox1);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.groupBox2);
        this.Controls.Add(this.menuStrip1);
        this.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.MainMenuStrip = this.menuStrip1;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(500, 260);
        this.Name = "FensterVarioMonoEditor";
        this.Text = "FensterMatrixEditor";
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.groupBox2.ResumeLayout(false);
        this.groupBox2.PerformLayout();
        this.menuStrip1.ResumeLayout(false);
        this.menuStrip1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
