/*
 * Edits a two-layer LED matrix. Each column of the grid, 28 wide and 16 high by default, is a
 * four-digit hex string in bitmapHexFarbe1 and bitmapHexFarbe2, and bit j of that value is row j
 * counted from the top. Mouse clicks and modifier-key drags change single bits through Mouseclick,
 * and the arrow buttons rotate rows or columns. Every change ends in createPaintstring, which
 * redraws the whole grid from both lists into pictureBox1. Saving renders a JPEG and writes both
 * lists plus the grid size as a text comment into its EXIF metadata; loading reads that text back
 * and replaces both lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
namespace elnoro.Kommunikation
{
    public partial class FensterVarioEditor : Form
    {
        /// <summary>
        /// The order matters here. The picture box is sized from the grid fields before the first
        /// createPaintstring, because that method makes its canvas at the picture box size. The
        /// lists are then padded so every column can be drawn and clicked.
        /// </summary>
        public FensterVarioEditor(string sprache)
        {
            InitializeComponent();

            this.selectedLanguage = sprache;
            // The Icon constructor throws if this file is missing, so the form is not created
            // without it.
            this.Icon = new Icon(Application.StartupPath + @"\System\Images\viaicon.ico");
            // Labels come from translator.Translation, keyed by a German word and the chosen
            // language. The colour radio buttons and colour menus get a digit appended.
            this.Text = translator.Translation("Bitmapeditor", this.selectedLanguage);
            this.button3.Text = this.translator.Translation("Löschen", this.selectedLanguage);
            this.radioButton1.Text = this.translator.Translation("Farbe", this.selectedLanguage) + "1";
            this.radioButton2.Text = this.translator.Translation("Farbe", this.selectedLanguage) + "2";
            this.radioButton3.Text = this.translator.Translation("Farbe", this.selectedLanguage) + "3";
            this.dateiToolStripMenuItem.Text = this.translator.Translation("Datei", this.selectedLanguage);
            this.extrasToolStripMenuItem.Text = this.translator.Translation("Extras", this.selectedLanguage);
            this.farbe1ToolStripMenuItem.Text = this.translator.Translation("Farbe", this.selectedLanguage) + "1";
            this.farbe2ToolStripMenuItem.Text = this.translator.Translation("Farbe", this.selectedLanguage) + "2";
            this.öffnenToolStripMenuItem.Text = this.translator.Translation("Laden", this.selectedLanguage);
            this.speichernToolStripMenuItem.Text = this.translator.Translation("Speichern", this.selectedLanguage);
            this.eigeneToolStripMenuItem.Text = this.translator.Translation("Eigene", this.selectedLanguage);
            this.vorlagenToolStripMenuItem.Text = this.translator.Translation("Vorlage", this.selectedLanguage);
            // Each colour item in the Farbe1 and Farbe2 menus shows its colour as a background
            // instead of text. These colours match the ones the click handlers at the end assign.
            this.gelbToolStripMenuItem.BackColor = this.gelbToolStripMenuItem1.BackColor = Color.Yellow;
            this.grünToolStripMenuItem.BackColor = this.grünToolStripMenuItem1.BackColor = Color.LightGreen;
            this.rotToolStripMenuItem.BackColor = this.rotToolStripMenuItem1.BackColor = Color.Red;
            this.blauToolStripMenuItem.BackColor = this.blauToolStripMenuItem1.BackColor = Color.Blue;
            this.weißToolStripMenuItem.BackColor = this.weißToolStripMenuItem1.BackColor = Color.White;
            // Each arrow image is scaled to 35 px high for the 50x50 buttons. The loaded file
            // image is disposed at once, because resizeImage draws into a new bitmap.
            Image image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move left.png"));
            this.button1.Image = resizeImage(image, 35);
            image.Dispose();
            image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move right.png"));
            this.button2.Image = resizeImage(image, 35);
            image.Dispose();
            image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move up.png"));
            this.button4.Image = resizeImage(image, 35);
            image.Dispose();
            image = Image.FromFile(Path.Combine(Application.StartupPath, "System", "Images", "move down.png"));
            this.button5.Image = resizeImage(image, 35);
            image.Dispose();
            // Gives 16 rows x 30 px = 480 px high and 28 columns x 30 px = 840 px wide, one
            // abstand cell per LED.
            this.pictureBox1.Height = this.höhePixel * this.abstand;
            this.pictureBox1.Width = this.breitePixel * this.abstand;
            

            // Both lists start empty, so each gets 28 entries of "0000", with every row off.
            while (this.bitmapHexFarbe1.Count < this.breitePixel)
            {
                this.bitmapHexFarbe1.Add("0000");
            }
            while (this.bitmapHexFarbe2.Count < this.breitePixel)
            {
                this.bitmapHexFarbe2.Add("0000");
            }
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        #region Vars
        string selectedLanguage = "English";
        zalneTo.Übersetzter translator = new zalneTo.Übersetzter();
        /// <summary>
        /// Layer 1 holds one hex string per column. The list index is the column, and bit j of the
        /// parsed value is row j. Loading replaces this list, so its length can differ from
        /// breitePixel.
        /// </summary>
        List<string> bitmapHexFarbe1 = new List<string>();
        /// <summary>
        /// Layer 2 uses the same layout. createPaintstring and Mouseclick index it with the layer-1
        /// column, so it needs at least as many entries as layer 1.
        /// </summary>
        List<string> bitmapHexFarbe2 = new List<string>();
        /// <summary>
        /// When true, every LED position of both layers gets a dark gray outline, lit or not.
        /// checkBox1 switches it.
        /// </summary>
        bool umrahmung = true;
        /// <summary>
        /// Fill colours for the set bits of layer 1 and layer 2. The Extras menus change them.
        /// </summary>
        Color farbe1 = Color.White;
        Color farbe2 = Color.Red;
        /// <summary>
        /// Number of rows per column, and also the length binary strings are padded to. Values are
        /// written back with x4, which holds 16 bits.
        /// </summary>
        int höhePixel = 16;
        int breitePixel = 28;
        /// <summary>
        /// Circle diameter in px. With the offsets of 5, the layer-1 circle (5,0 to 17,12) and the
        /// layer-2 circle (0,5 to 12,17) overlap inside a cell.
        /// </summary>
        int durchmesser = 12;
        /// <summary>
        /// The layer-1 circle sits 5 px right of the cell corner and the layer-2 circle 5 px down.
        /// Mouseclick uses the same offsets to decide which layer a point may change.
        /// </summary>
        int xOffsetFarbe1 = 5;
        int yOffsetFarbe1 = 0;
        int xOffsetFarbe2 = 0;
        int yOffsetFarbe2 = 5;
        /// <summary>
        /// Cell pitch in px. Dividing a mouse coordinate by it gives the column (from X) or the row
        /// (from Y).
        /// </summary>
        int abstand = 30;
        #endregion

        #region interface

        /// <summary>
        /// Scales the image to the given height and keeps the aspect ratio. For example, a 140x70
        /// source with height 35 gives factor 0.5 and a new 70x35 bitmap. Fractional sizes are
        /// truncated by the int casts.
        /// </summary>
        private static Image resizeImage(Image imgToResize, int height)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = (float)height / sourceHeight;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            Bitmap b = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(b);

            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }
        /// <summary>
        /// Redraws the whole grid from scratch. For each column k, both hex strings become
        /// 16-character bit strings, reversed so that index j is row j. Circles go at (k*abstand +
        /// offset, j*abstand + offset). For example, "0005" is binary 101, padded to
        /// 0000000000000101 and reversed to 1010000000000000, so rows 0 and 2 are lit. The loop
        /// count and empty check use the fields while the bits come from the parameters; every
        /// caller here passes the fields.
        /// </summary>
        void createPaintstring(List<string> bitmapHex1, List<string> bitmapHex2)
        {
            // One brush serves both layers, and its colour is set again before every fill.
            SolidBrush brush = new SolidBrush(Color.Yellow);
            Pen grau = new Pen(Color.DarkGray);

            // The image shown so far and the blank canvas are released once they are replaced.
            Image alt = pictureBox1.Image;
            pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            alt?.Dispose();
            // All drawing goes onto this copy. The blank canvas set above only supplies the size
            // and is released after the swap below.
            Bitmap bitmap = new Bitmap(pictureBox1.Image);

            Graphics g = Graphics.FromImage(bitmap);
            for (int k = 0; k <= this.bitmapHexFarbe1.Count - 1; k++)
            {
                // An empty entry, such as one produced by ";;" in a loaded comment, is skipped for
                // both layers and that column stays blank.
                if (this.bitmapHexFarbe1.ElementAt(k).Length > 0)
                {


                    // Base-16 parsing accepts upper or lower case. Reversing the padded string
                    // makes character j equal bit j, which is row j from the top.
                    string bitsFarbe1 = Convert.ToString(Convert.ToInt32(bitmapHex1.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                    char[] zeichenFarbe1 = bitsFarbe1.ToCharArray();
                    Array.Reverse(zeichenFarbe1);
                    bitsFarbe1 = new string(zeichenFarbe1);
                    Console.WriteLine(bitsFarbe1);


                    string bitsFarbe2 = Convert.ToString(Convert.ToInt32(bitmapHex2.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                    char[] zeichenFarbe2 = bitsFarbe2.ToCharArray();
                    Array.Reverse(zeichenFarbe2);
                    bitsFarbe2 = new string(zeichenFarbe2);


                    // The row count is the layer-1 string length, which is 16 after padding.
                    // Outlines are drawn before that row's fills.
                    for (int j = 0; j <= bitsFarbe1.Length - 1; j++)
                    {
                        if (this.umrahmung)
                        {

                            g.DrawEllipse(grau, k * this.abstand + this.xOffsetFarbe1, j * this.abstand + this.yOffsetFarbe1, this.durchmesser, this.durchmesser);
                            g.DrawEllipse(grau, k * this.abstand + this.xOffsetFarbe2, j * this.abstand + this.yOffsetFarbe2, this.durchmesser, this.durchmesser);
                        }
                        if (bitsFarbe1.ElementAt(j) == '1')
                        {
                            brush.Color = farbe1;
                            g.FillEllipse(brush, k * this.abstand + this.xOffsetFarbe1, j * this.abstand + this.yOffsetFarbe1, this.durchmesser, this.durchmesser);
                        }
                        if (bitsFarbe2.ElementAt(j) == '1')
                        {
                            brush.Color = farbe2;
                            g.FillEllipse(brush, k * this.abstand + this.xOffsetFarbe2, j * this.abstand + this.yOffsetFarbe2, this.durchmesser, this.durchmesser);
                        }
                    }
                }
            }
            // Swaps in the drawn bitmap and releases the blank canvas, which was never drawn on.
            Image leer = this.pictureBox1.Image;
            this.pictureBox1.Image = bitmap;
            leer.Dispose();
            g.Dispose();
            brush.Dispose();
            grau.Dispose();
        }

        #endregion
        #region Events
        /// <summary>
        /// A left click toggles the bit under the cursor through Mouseclick in its default toggle
        /// mode, then stores the column's two new hex strings. Other buttons do nothing. A point
        /// outside the grid makes an index throw, and the empty catch leaves the grid unchanged.
        /// </summary>
        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                if (e.Button == MouseButtons.Left)
                {
                    try
                    {
                        List<string> neu = this.Mouseclick(this.bitmapHexFarbe1, this.bitmapHexFarbe2, e);
                        // The column is e.X / abstand; for example, X = 95 gives column 3.
                        this.bitmapHexFarbe1[e.X / this.abstand] = neu.ElementAt(0);
                        this.bitmapHexFarbe2[e.X / this.abstand] = neu.ElementAt(1);
                        this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
                    }
                    catch
                    {
                    }


                }
            }
        }
        /// <summary>
        /// Computes the new layer-1 and layer-2 hex strings for the column under the cursor without
        /// touching the fields; the caller stores them. The row is e.Y / abstand. By default a bit
        /// is toggled. With löschen false, a set bit stays set, so the call can only set bits. With
        /// nurlöschen true, the call only clears bits.
        /// </summary>
        private List<string> Mouseclick(List<string> bitmapHex1, List<string> bitmapHex2, MouseEventArgs e, bool drittefarbe = false, bool löschen = true, bool nurlöschen=false)
        {
            List<string> neu = new List<string>();
            string bits = Convert.ToString(Convert.ToInt32(bitmapHex1.ElementAt(e.X / this.abstand), 16), 2).PadLeft(this.höhePixel, '0');
            char[] charArray = bits.ToCharArray();
            Array.Reverse(charArray);
            bits = new string(charArray);
            StringBuilder zeichenkette = new StringBuilder(bits);

            string bits2 = Convert.ToString(Convert.ToInt32(bitmapHex2.ElementAt(e.X / this.abstand), 16), 2).PadLeft(this.höhePixel, '0');
            char[] charArray2 = bits2.ToCharArray();
            Array.Reverse(charArray2);
            bits2 = new string(charArray2);

            StringBuilder zeichenkette2 = new StringBuilder(bits2);

            // This is the part of the cell past the layer offset, and it is positive only when the
            // position inside the cell is larger than the offset. For example, X = 64 gives
            // (64-5)/30 = 1.967 minus column 2 = -0.033, so layer 1 rejects it, while X = 70 gives
            // 0.167 and is accepted. With offset 0, only exact cell boundaries (X mod 30 = 0) are
            // rejected.
            double xAnteilFarbe1 = Convert.ToDouble(e.X - xOffsetFarbe1) / this.abstand - e.X / this.abstand;
            double yAnteilFarbe1 = Convert.ToDouble(e.Y - yOffsetFarbe1) / this.abstand - e.Y / this.abstand;
            double xAnteilFarbe2 = Convert.ToDouble(e.X - xOffsetFarbe2) / this.abstand - e.X / this.abstand;
            double yAnteilFarbe2 = Convert.ToDouble(e.Y - yOffsetFarbe2) / this.abstand - e.Y / this.abstand;





            // Colour 3 acts on both layers at once and skips the offset test. In toggle mode each
            // layer flips on its own, so a cell with only layer 1 lit ends with only layer 2 lit.
            if (this.radioButton3.Checked)
            {
                if (nurlöschen == true)
                {
                    zeichenkette[e.Y / this.abstand] = '0';
                    zeichenkette2[e.Y / this.abstand] = '0';
                }
                else
                {
                    if (zeichenkette2[e.Y / this.abstand] == '1')
                    {
                        if (löschen)
                        {
                            zeichenkette2[e.Y / this.abstand] = '0';
                        }
                    }
                    else
                    {
                        zeichenkette2[e.Y / this.abstand] = '1';
                    }
                    if (zeichenkette[e.Y / this.abstand] == '1')
                    {
                        if (löschen)
                        {

                            zeichenkette[e.Y / this.abstand] = '0';
                        }

                    }
                    else
                    {
                        zeichenkette[e.Y / this.abstand] = '1';
                    }
                }

            }
            // Colour 2 changes only layer 2, and only when the point passes the layer-2 offset
            // test.
            if (this.radioButton2.Checked)
            {
                if (xAnteilFarbe2 > 0 && yAnteilFarbe2 > 0)
                {
                    Console.WriteLine("X=" + (e.X / (this.durchmesser + this.xOffsetFarbe1)).ToString() + " Y=" + (e.Y / (this.durchmesser + this.yOffsetFarbe1)).ToString() + " X+Y=" + (e.X / (this.durchmesser + this.xOffsetFarbe1) + e.Y / (this.durchmesser + this.yOffsetFarbe1)).ToString());
                    if (nurlöschen == true)
                    {
                        zeichenkette2[e.Y / this.abstand] = '0';
                    }
                    else
                    {
                        // With löschen false a set bit stays set. Repeated MouseMove events inside
                        // one cell therefore do not switch it on and off.
                        if (zeichenkette2[e.Y / this.abstand] == '1')
                        {
                            if (löschen)
                            {
                                zeichenkette2[e.Y / this.abstand] = '0';
                            }
                        }
                        else
                        {
                            zeichenkette2[e.Y / this.abstand] = '1';
                        }
                    }
                }
            }
            // Colour 1 changes only layer 1 and uses the layer-1 offsets.
            if (this.radioButton1.Checked)
            {
                if (xAnteilFarbe1 > 0 && yAnteilFarbe1 > 0)
                {
                    Console.WriteLine("X=" + (e.X / (this.durchmesser + this.xOffsetFarbe1)).ToString() + " Y=" + (e.Y / (this.durchmesser + this.yOffsetFarbe1)).ToString() + " X+Y=" + (e.X / (this.durchmesser + this.xOffsetFarbe1) + e.Y / (this.durchmesser + this.yOffsetFarbe1)).ToString());
                    if (nurlöschen == true)
                    {
                        zeichenkette[e.Y / this.abstand] = '0';
                    }
                    else
                    {
                        if (zeichenkette[e.Y / this.abstand] == '1')
                        {
                            if (löschen)
                            {

                                zeichenkette[e.Y / this.abstand] = '0';
                            }

                        }
                        else
                        {
                            zeichenkette[e.Y / this.abstand] = '1';
                        }

                    }
                }
            }


            // Converts back to hex: reverse the string so bit 0 is last again, parse it in base 2
            // and format it as four lowercase hex digits. For example, 1010000000000000 becomes
            // 0000000000000101 = 5, written as "0005". Layer 1 is added first and layer 2 second.
            charArray = zeichenkette.ToString().ToCharArray();
            Array.Reverse(charArray);
            bits = new string(charArray);
            neu.Add(Convert.ToInt32(bits, 2).ToString("x4"));
            charArray = zeichenkette2.ToString().ToCharArray();
            Array.Reverse(charArray);
            bits = new string(charArray);
            neu.Add(Convert.ToInt32(bits, 2).ToString("x4"));

            return neu;
        }

        /// <summary>
        /// Drag editing depends only on the modifier keys, not on a mouse button. Ctrl alone paints
        /// with the selected colour (löschen false), and Shift alone clears (nurlöschen true).
        /// ModifierKeys is compared for equality, so Ctrl+Shift or other combinations do nothing.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (ModifierKeys == Keys.Control)
            {

                try
                {
                    Console.WriteLine("X=" + (e.X / this.durchmesser).ToString() + " Y=" + (e.Y / this.durchmesser).ToString() + " X+Y=" + (e.X / this.durchmesser * 8 + e.Y / this.durchmesser).ToString());
                    List<string> neu = this.Mouseclick(this.bitmapHexFarbe1, this.bitmapHexFarbe2, e,false,false);
                    this.bitmapHexFarbe1[e.X / this.abstand] = neu.ElementAt(0);
                    this.bitmapHexFarbe2[e.X / this.abstand] = neu.ElementAt(1);
                    this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
                }
                catch
                {
                }
            }
            else
            {
                if(ModifierKeys == Keys.Shift)
                {
                    try
                    {
                        List<string> neu = this.Mouseclick(this.bitmapHexFarbe1, this.bitmapHexFarbe2, e, false, false,true);
                        this.bitmapHexFarbe1[e.X / this.abstand] = neu.ElementAt(0);
                        this.bitmapHexFarbe2[e.X / this.abstand] = neu.ElementAt(1);
                        this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
                    }
                    catch
                    {
                    }
                }
                
            }

        }


        /// <summary>
        /// Sets every column of both layers to "0000" and keeps the column count.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            for (int i = 0; i <= this.bitmapHexFarbe1.Count - 1; i++)
            {
                this.bitmapHexFarbe1[i] = "0000";
            }
            for (int i = 0; i <= this.bitmapHexFarbe2.Count - 1; i++)
            {
                this.bitmapHexFarbe2[i] = "0000";
            }
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        
        /// <summary>
        /// Serialises both layers into text such as "0000;0005;..._0000;..._16;28": the layer-1
        /// columns joined by ';', then '_', the layer-2 columns, then '_' and height;width. With an
        /// empty list, removing the trailing ';' throws, and the message box reports it.
        /// </summary>
        private void speichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Application.StartupPath + @"\" + "Personal" + @"\" + "VARIO" + @"\" + "Images\\";
            dialog.Filter = "jpg|*.jpg";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string comment = "";
                    for (int i = 0; i <= this.bitmapHexFarbe1.Count - 1; i++)
                    {
                        comment = comment + this.bitmapHexFarbe1.ElementAt(i) + ";";
                    }
                    comment = comment.Remove(comment.Length - 1);
                    comment += "_";
                    for (int i = 0; i <= this.bitmapHexFarbe2.Count - 1; i++)
                    {
                        comment = comment + this.bitmapHexFarbe2.ElementAt(i) + ";";
                    }
                    comment = comment.Remove(comment.Length - 1);
                    comment = comment + "_" + this.höhePixel.ToString() + ";" + this.breitePixel.ToString();

                    BitmapMetadata metadata = null; 
                    BitmapFrame frame=null;
                    MemoryStream bitmapStream=new MemoryStream();
                    SymboleVario vario = new SymboleVario();
                    // The saved picture comes from SymboleVario.zeicheJpgVARIO, built from the
                    // lists and colours, not from pictureBox1.
                    Bitmap bitmap = vario.zeicheJpgVARIO(this.bitmapHexFarbe1, this.bitmapHexFarbe2, this.breitePixel, this.höhePixel,this.farbe1,this.farbe2);
                    // The image is encoded to JPEG in memory and the stream is rewound, so the WPF
                    // decoder reads it from the start and supplies a metadata block to edit.
                    bitmap.Save(bitmapStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    bitmapStream.Position = 0;
                    bitmap.Dispose();


                    // BitmapCacheOption.OnLoad reads the whole frame at once. The decoded frame's
                    // metadata is read-only, so a clone of it is edited below.
                    frame = new JpegBitmapDecoder(bitmapStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                    if (frame != null)
                    {
                        metadata = (BitmapMetadata)frame.Metadata.Clone();
                        if (metadata != null)
                        {
                            // Stores the whole serialised text in the EXIF tag named by the query.
                            // Both load handlers expect to find it as the file's first property
                            // item.
                            metadata.SetQuery("/app1/ifd/exif:{uint=40092}", comment);
                            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                            // Re-encodes the same frame with its thumbnail and colour contexts
                            // plus the edited metadata. FileMode.Create overwrites an existing
                            // file.
                            encoder.Frames.Add(BitmapFrame.Create(frame, frame.Thumbnail,
                                                      metadata, frame.ColorContexts));
                            using (Stream stream = File.Open(dialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                            {
                                encoder.Save(stream);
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
        /// Loads a layer pair from a JPEG in the personal folder. The first property item is
        /// decoded as UTF-8, NULs are removed and the text is split at '_'. Part 0 becomes layer 1
        /// and part 1 becomes layer 2; only these two parts are read. The lists replace the fields,
        /// so the column count follows the file. A file without property items or without a '_'
        /// throws and shows the message.
        /// </summary>
        private void eigeneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = Application.StartupPath + @"\" + "Personal" + @"\" + "VARIO" + @"\" + "Images\\";
            fileDialog.Filter = "jpg|*.jpg";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {

                try
                {
                    String myComment;
                    // Disposing releases the lock Image.FromFile keeps on the file, also when the
                    // file has no property item.
                    using (Image bitmap = Image.FromFile(fileDialog.FileName))
                    {
                        PropertyItem property = bitmap.PropertyItems.ElementAt(0);
                        // Removing any NUL characters leaves only the text for the splits below.
                        myComment = System.Text.Encoding.UTF8.GetString(property.Value).Replace("\0", "");
                    }
                    List<string> neu1 = myComment.Split('_').ElementAt(0).Split(';').ToList();
                    List<string> neu2 = myComment.Split('_').ElementAt(1).Split(';').ToList();

                    this.bitmapHexFarbe1 = neu1;
                    this.bitmapHexFarbe2 = neu2;
                    this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);

                }
                catch
                {
                    MessageBox.Show(this, "Not a valid image");
                }
            }
        }
        /// <summary>
        /// Works like the loader above, but the dialog starts in the System VARIO images folder
        /// instead of the personal one.
        /// </summary>
        private void vorlagenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = Application.StartupPath + @"\" + "System" + @"\" + "VARIO" + @"\" + "Images\\";
            fileDialog.Filter = "jpg|*.jpg";
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                
                try
                {
                    String myComment;
                    using (Image bitmap = Image.FromFile(fileDialog.FileName))
                    {
                        PropertyItem property = bitmap.PropertyItems.ElementAt(0);
                        myComment = System.Text.Encoding.UTF8.GetString(property.Value).Replace("\0", "");
                    }
                    List<string> neu1 = myComment.Split('_').ElementAt(0).Split(';').ToList();
                    List<string> neu2 = myComment.Split('_').ElementAt(1).Split(';').ToList();

                    this.bitmapHexFarbe1 = neu1;
                    this.bitmapHexFarbe2 = neu2;
                    this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
                    
                }
                catch
                {
                    MessageBox.Show(this, "Not a valid image");
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves every column of both layers up one row and wraps row 0 to row 15. In the
        /// unreversed bit string the last character is bit 0, so moving it to the front makes it
        /// bit 15. For example, "0002" (row 1) becomes 0000000000000001 = "0001", and "0001"
        /// becomes "8000".
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            for (int k = 0; k <= this.bitmapHexFarbe1.Count - 1; k++)
            {
                string bits = Convert.ToString(Convert.ToInt32(this.bitmapHexFarbe1.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                char letztesZeichen = bits.ElementAt(bits.Length - 1);
                bits = bits.Remove(bits.Length - 1, 1);
                bits = bits.Insert(0, letztesZeichen.ToString());
                this.bitmapHexFarbe1[k] = Convert.ToInt32(bits, 2).ToString("x4");

            }
            for (int k = 0; k <= this.bitmapHexFarbe2.Count - 1; k++)
            {
                string bits = Convert.ToString(Convert.ToInt32(this.bitmapHexFarbe2.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                char letztesZeichen = bits.ElementAt(bits.Length - 1);
                bits = bits.Remove(bits.Length - 1, 1);
                bits = bits.Insert(0, letztesZeichen.ToString());
                this.bitmapHexFarbe2[k] = Convert.ToInt32(bits, 2).ToString("x4");
            }
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// Moves every column down one row, the reverse of the handler above. The first character
        /// (bit 15) goes to the end as bit 0, so "0001" becomes "0002" and "8000" wraps to "0001".
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            for (int k = 0; k <= this.bitmapHexFarbe1.Count - 1; k++)
            {
                string bits = Convert.ToString(Convert.ToInt32(this.bitmapHexFarbe1.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                char erstesZeichen = bits.ElementAt(0);
                bits = bits.Remove(0, 1);
                bits = bits.Insert(bits.Length, erstesZeichen.ToString());
                this.bitmapHexFarbe1[k] = Convert.ToInt32(bits, 2).ToString("x4");
            }
            for (int k = 0; k <= this.bitmapHexFarbe2.Count - 1; k++)
            {
                string bits = Convert.ToString(Convert.ToInt32(this.bitmapHexFarbe2.ElementAt(k), 16), 2).PadLeft(this.höhePixel, '0');
                char erstesZeichen = bits.ElementAt(0);
                bits = bits.Remove(0, 1);
                bits = bits.Insert(bits.Length, erstesZeichen.ToString());
                this.bitmapHexFarbe2[k] = Convert.ToInt32(bits, 2).ToString("x4");
            }
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// Rotates the columns left: column 0 of both lists moves to the end. Each list needs at
        /// least one entry, or ElementAt(0) throws.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            string erster = this.bitmapHexFarbe1.ElementAt(0);
            this.bitmapHexFarbe1.RemoveAt(0);
            this.bitmapHexFarbe1.Add(erster);
            string erster2 = this.bitmapHexFarbe2.ElementAt(0);
            this.bitmapHexFarbe2.RemoveAt(0);
            this.bitmapHexFarbe2.Add(erster2);
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// Rotates the columns right: the last column of both lists moves to the front.
        /// </summary>
        private void button2_Click_1(object sender, EventArgs e)
        {
            string letzter = this.bitmapHexFarbe1.ElementAt(this.bitmapHexFarbe1.Count - 1);
            this.bitmapHexFarbe1.RemoveAt(this.bitmapHexFarbe1.Count - 1);
            this.bitmapHexFarbe1.Insert(0, letzter);
            string letzter2 = this.bitmapHexFarbe2.ElementAt(this.bitmapHexFarbe2.Count - 1);
            this.bitmapHexFarbe2.RemoveAt(this.bitmapHexFarbe2.Count - 1);
            this.bitmapHexFarbe2.Insert(0, letzter2);
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// The outline flag follows the check box, and the grid is redrawn with or without the gray
        /// circles.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.umrahmung = true;
            }
            else
            {
                this.umrahmung = false;
            }
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// The Farbe1 menu handlers set the layer-1 fill colour and redraw. The five handlers
        /// differ only in the colour they set.
        /// </summary>
        private void grünToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.farbe1 = Color.LightGreen;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void gelbToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.farbe1 = Color.Yellow;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void rotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.farbe1 = Color.Red;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void blauToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.farbe1 = Color.Blue;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void weißToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.farbe1 = Color.White;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        /// <summary>
        /// The Farbe2 menu handlers do the same for the layer-2 fill colour.
        /// </summary>
        private void gelbToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.farbe2 = Color.Yellow;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void rotToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.farbe2 = Color.Red;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void grünToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.farbe2 = Color.LightGreen;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void blauToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.farbe2 = Color.Blue;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }

        private void weißToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.farbe2 = Color.White;
            this.createPaintstring(this.bitmapHexFarbe1, this.bitmapHexFarbe2);
        }
    }
}
