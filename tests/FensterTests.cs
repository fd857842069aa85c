/*
 * Drives the bitmap editors, the symbol drawing and the schedule window without a user. Private
 * handlers are called with made-up mouse and event arguments through Hilfen.Rufe, and private
 * fields are read through Hilfen.Feld, so the tests depend on member names such as pictureBox1 and
 * bitmapHexFarbe1 exactly as they stand. Modal windows are answered by Hilfen.MitAntwort, whose
 * timer hands each new dialog to a callback. Laden uses it for file dialogs and message boxes, and
 * Zeitplanung uses it for the schedule window started through Program.Main. Modifier keys for
 * painting by mouse move are set in Mono's static keyboard table, so tests set them back to
 * Keys.None before they finish.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using elnoro.Kommunikation;
using IdentifiziereGerät;
using Xunit;

namespace elnoroKommunikation.Tests
{
    /// <summary>
    /// The windows under Xvfb: handlers and fields through reflection, dialogs answered by a timer.
    /// muster.jpg holds "0001;8000;0003_0000;0001;0000_16;28" as its only EXIF property; data/muster.py
    /// made it.
    /// </summary>
    public class FensterTests
    {
        public FensterTests()
        {
            // xUnit builds a new instance for each test, so this runs before every window is
            // created; files already copied are skipped.
            Hilfen.BilderBeimStart();
        }

        static void Klick(Form fenster, string handler, int x, int y)
        {
            // The sender is null and the button is a single left click at (x, y).
            Hilfen.Rufe(fenster, handler, null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        static List<string> Liste(Form fenster, string name)
        {
            // The cast throws if the field is not a List<string>. The list returned is the
            // window's own instance, so changing it changes what the window holds, as
            // VarioEditorArrowsRotateWithWrapAround relies on.
            return (List<string>)Hilfen.Feld(fenster, name);
        }

        static T Element<T>(Form fenster, string name)
        {
            return (T)Hilfen.Feld(fenster, name);
        }

        static Color Punkt(Form fenster, int x, int y)
        {
            // Reads the image the picture box holds now; redraws replace and release the old one,
            // so it is fetched fresh on each call rather than kept.
            return ((Bitmap)Element<PictureBox>(fenster, "pictureBox1").Image).GetPixel(x, y);
        }

        /// <summary>
        /// Opens a file through a menu handler while the timer picks the file in Mono's file dialog;
        /// returns the text of a message box that the handler shows, or null.
        /// </summary>
        static string Laden(Form fenster, string handler, string datei)
        {
            // Stays null when no message box appears, because the second answer then never runs.
            string meldung = null;
            // MitAntwort answers modal windows in the order they appear: the file dialog first,
            // then any message box the handler shows after loading.
            Hilfen.MitAntwort(() => Hilfen.Rufe(fenster, handler, null, EventArgs.Empty), dialog =>
            {
                Control[] alle = Nachfahren(dialog).ToArray();
                // In Mono's file dialog, the first ComboBox with DropDown style is taken as the
                // file name box.
                alle.OfType<ComboBox>().First(feld => feld.DropDownStyle == ComboBoxStyle.DropDown).Text = datei;
                // The "&" mnemonic marker is removed before the text is compared.
                alle.OfType<Button>().First(knopf => knopf.Text.Replace("&", "") == "Open").PerformClick();
            }, box =>
            {
                meldung = (string)Hilfen.Feld(box, "msgbox_text");
                // Closing the box lets the handler return, so the call started by MitAntwort can
                // finish.
                box.Close();
            });
            return meldung;
        }

        static IEnumerable<Control> Nachfahren(Control control)
        {
            // Depth first: each child comes before its own descendants, and the whole tree is
            // walked lazily.
            return control.Controls.Cast<Control>().SelectMany(kind => new[] { kind }.Concat(Nachfahren(kind)));
        }

        [Fact]
        public void VarioEditorSetsTheColourThatTheRadioButtonChooses()
        {
            using (FensterVarioEditor fenster = new FensterVarioEditor("English"))
            {
                Assert.Equal("Bitmap editor", fenster.Text);
                Assert.Equal("Clear", Element<Button>(fenster, "button3").Text);
                Assert.NotNull(fenster.Icon);

                // Each redraw releases the image that it replaces.
                Image vorher = Element<PictureBox>(fenster, "pictureBox1").Image;
                Klick(fenster, "pictureBox1_MouseClick", 40, 40);
                // Reading a property of a released GDI+ image throws ArgumentException, which
                // shows that the click released the old image.
                Assert.Throws<ArgumentException>(() => vorher.Width);
                // 33 px lies less than 5 px into the cell, left of the colour-1 dot.
                Klick(fenster, "pictureBox1_MouseClick", 33, 70);
                // Going by the asserts below, x / 30 gives the list index and y / 30 gives the
                // bit: (40,40) is index 1, bit 1 = 0002, and (70,100) is index 2, bit 3 = 0008.
                Element<RadioButton>(fenster, "radioButton2").Checked = true;
                Klick(fenster, "pictureBox1_MouseClick", 40, 40);
                Element<RadioButton>(fenster, "radioButton3").Checked = true;
                Klick(fenster, "pictureBox1_MouseClick", 70, 100);

                // Row 1 ends with bit 1 in both lists after the clicks with the first two buttons,
                // and the radioButton3 click sets bit 3 of row 2 in both lists at once.
                Assert.Equal(new[] { "0000", "0002", "0008" }, Liste(fenster, "bitmapHexFarbe1").Take(3));
                Assert.Equal(new[] { "0000", "0002", "0008" }, Liste(fenster, "bitmapHexFarbe2").Take(3));

                // With Control held, a move without a button paints colour 1: (100,10) is index 3,
                // bit 0 = 0001, while (40,40) was already set.
                Hilfen.Tasten(Keys.Control);
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 40, 40, 0));
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 100, 10, 0));
                Assert.Equal(new[] { "0000", "0002", "0008", "0001" }, Liste(fenster, "bitmapHexFarbe1").Take(4));
                // Shift erases: the move over (40,40) clears bit 1 of index 1 from both lists.
                Hilfen.Tasten(Keys.Shift);
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 40, 40, 0));
                // The key table is static Mono state, so it is set back here so that the keys do
                // not reach later clicks or tests.
                Hilfen.Tasten(Keys.None);
                Assert.Equal(new[] { "0000", "0000", "0008", "0001" }, Liste(fenster, "bitmapHexFarbe1").Take(4));
                Assert.Equal("0000", Liste(fenster, "bitmapHexFarbe2")[1]);

                Hilfen.Rufe(fenster, "button3_Click", null, EventArgs.Empty);
                // Clear empties every word of both lists, not only the first rows.
                Assert.All(Liste(fenster, "bitmapHexFarbe1").Concat(Liste(fenster, "bitmapHexFarbe2")), wort => Assert.Equal("0000", wort));
            }
        }

        [Fact]
        public void VarioEditorArrowsRotateWithWrapAround()
        {
            using (FensterVarioEditor fenster = new FensterVarioEditor("English"))
            {
                List<string> farbe1 = Liste(fenster, "bitmapHexFarbe1");
                farbe1[0] = "0001";
                farbe1[1] = "8000";

                // button4 rotates each word one bit right, and bit 0 wraps to bit 15: 0001 becomes
                // 8000 and 8000 becomes 4000. button5 rotates the other way.
                Hilfen.Rufe(fenster, "button4_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "8000", "4000" }, farbe1.Take(2));
                Hilfen.Rufe(fenster, "button5_Click", null, EventArgs.Empty);
                Hilfen.Rufe(fenster, "button5_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "0002", "0001" }, farbe1.Take(2));
                // Moves the rows up by one: the first word 0002 goes to the end, and the former
                // index 1 (0001) becomes index 0.
                Hilfen.Rufe(fenster, "button1_Click_1", null, EventArgs.Empty);
                Assert.Equal("0002", farbe1.Last());
                Assert.Equal("0001", farbe1[0]);
                // Moves the rows down twice: [0001, 0000, …, 0002] becomes [0002, 0001, …] and
                // then [0000, 0002, 0001, …].
                Hilfen.Rufe(fenster, "button2_Click_1", null, EventArgs.Empty);
                Hilfen.Rufe(fenster, "button2_Click_1", null, EventArgs.Empty);
                Assert.Equal(new[] { "0000", "0002", "0001" }, farbe1.Take(3));
            }
        }

        [Fact]
        public void VarioEditorDrawsOutlinesAndMenuColours()
        {
            using (FensterVarioEditor fenster = new FensterVarioEditor("Deutsch"))
            {
                // The constructor's language argument chooses the texts: "Deutsch" here against
                // "English" above.
                Assert.Equal("Löschen", Element<Button>(fenster, "button3").Text);
                // The top of the first colour-1 outline is at (11, 0).
                Assert.Equal(Color.DarkGray.ToArgb(), Punkt(fenster, 11, 0).ToArgb());
                // With checkBox1 off, the outline is not drawn, so the pixel stays fully
                // transparent.
                Element<CheckBox>(fenster, "checkBox1").Checked = false;
                Assert.Equal(0, Punkt(fenster, 11, 0).A);

                // The two menu items choose red for colour 1 and blue for colour 2, as the pixels
                // of the two clicks show.
                Hilfen.Rufe(fenster, "rotToolStripMenuItem_Click", null, EventArgs.Empty);
                Hilfen.Rufe(fenster, "blauToolStripMenuItem1_Click", null, EventArgs.Empty);
                Klick(fenster, "pictureBox1_MouseClick", 40, 40);
                Element<RadioButton>(fenster, "radioButton2").Checked = true;
                Klick(fenster, "pictureBox1_MouseClick", 70, 70);
                Assert.Equal(Color.Red.ToArgb(), Punkt(fenster, 41, 36).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), Punkt(fenster, 66, 71).ToArgb());
            }
        }

        [Fact]
        public void VarioEditorLoadsThePatternOfAJpeg()
        {
            // A JPEG written by System.Drawing, without the pattern property, in a fresh folder.
            string ohneMuster = Path.Combine(Hilfen.NeuerOrdner(), "leer.jpg");
            new Bitmap(8, 8).Save(ohneMuster, ImageFormat.Jpeg);
            using (FensterVarioEditor fenster = new FensterVarioEditor("English"))
            {
                // A null result means no message box appeared. The lists below are then replaced
                // as a whole, so they hold exactly three rows.
                Assert.Null(Laden(fenster, "eigeneToolStripMenuItem_Click", Hilfen.Daten("muster.jpg")));
                Assert.Equal(new[] { "0001", "8000", "0003" }, Liste(fenster, "bitmapHexFarbe1"));
                Assert.Equal(new[] { "0000", "0001", "0000" }, Liste(fenster, "bitmapHexFarbe2"));

                Assert.Equal("Not a valid image", Laden(fenster, "vorlagenToolStripMenuItem_Click", ohneMuster));
                // The failed load leaves the rows from muster.jpg in place.
                Assert.Equal(3, Liste(fenster, "bitmapHexFarbe1").Count);
            }
        }

        [Fact]
        public void VarioMonoEditorEditsTheRowsByHalfAndColour()
        {
            using (FensterVarioMonoEditor fenster = new FensterVarioMonoEditor("English"))
            {
                Assert.Equal("Bitmap editor", fenster.Text);
                // Left half, left in its cell: colour 1, bit 0 of row 1; right in the cell: colour 2.
                Klick(fenster, "pictureBox1_MouseClick", 10, 30);
                Klick(fenster, "pictureBox1_MouseClick", 30, 30);
                // Right half: bit 8 + 1 of row 1; the half starts at 368, with bit 8.
                Klick(fenster, "pictureBox1_MouseClick", 418, 30);
                Klick(fenster, "pictureBox1_MouseClick", 368, 75);

                // 0201 is bit 0 from (10,30) plus bit 9 from (418,30); 0100 at index 3 is bit 8
                // from (368,75).
                Assert.Equal("0201", Liste(fenster, "bitmapHexFarbe1")[1]);
                Assert.Equal("0001", Liste(fenster, "bitmapHexFarbe2")[1]);
                Assert.Equal("0100", Liste(fenster, "bitmapHexFarbe1")[3]);
                // The text boxes show the words separated by spaces from index 0 on: textBox2
                // shows colour 1 and textBox1 shows colour 2.
                Assert.StartsWith("0000 0201 0000", Element<TextBox>(fenster, "textBox2").Text);
                Assert.StartsWith("0000 0001 0000", Element<TextBox>(fenster, "textBox1").Text);

                Hilfen.Tasten(Keys.Control);
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 10, 30, 0));
                // Control paints colour 1: (56,50) sets bit 1 of index 2, giving 0002. The move
                // over (10,30) finds bit 0 already set.
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 56, 50, 0));
                Hilfen.Tasten(Keys.Shift);
                // Shift over (30,30), the colour-2 place of bit 0 in row 1, clears only that bit;
                // 0201 in colour 1 stays.
                Hilfen.Rufe(fenster, "pictureBox1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 30, 30, 0));
                Hilfen.Tasten(Keys.None);
                Assert.Equal(new[] { "0201", "0002" }, Liste(fenster, "bitmapHexFarbe1").Skip(1).Take(2));
                Assert.Equal("0000", Liste(fenster, "bitmapHexFarbe2")[1]);

                Hilfen.Rufe(fenster, "button3_Click", null, EventArgs.Empty);
                Assert.All(Liste(fenster, "bitmapHexFarbe1"), wort => Assert.Equal("0000", wort));
            }
        }

        [Fact]
        public void VarioMonoEditorMovesRowsAndLeds()
        {
            using (FensterVarioMonoEditor fenster = new FensterVarioMonoEditor("English"))
            {
                List<string> farbe1 = Liste(fenster, "bitmapHexFarbe1"), farbe2 = Liste(fenster, "bitmapHexFarbe2");
                farbe1[0] = "0001";

                // Right: the leftmost colour-1 LED moves into the colour-2 place beside it.
                Hilfen.Rufe(fenster, "button5_Click", null, EventArgs.Empty);
                Assert.Equal("0000/0001", farbe1[0] + "/" + farbe2[0]);
                // One step left brings the LED back to colour 1, bit 0. The next step wraps round
                // to the rightmost place, colour 2, bit 15 (8000).
                Hilfen.Rufe(fenster, "button4_Click", null, EventArgs.Empty);
                Hilfen.Rufe(fenster, "button4_Click", null, EventArgs.Empty);
                Assert.Equal("0000/8000", farbe1[0] + "/" + farbe2[0]);
                // Rows move up by one, so index 0 becomes the last row.
                Hilfen.Rufe(fenster, "button1_Click", null, EventArgs.Empty);
                Assert.Equal("8000", farbe2.Last());
                Hilfen.Rufe(fenster, "button2_Click", null, EventArgs.Empty);
                // Two moves down take the last row to index 0 and then to index 1.
                Hilfen.Rufe(fenster, "button2_Click", null, EventArgs.Empty);
                Assert.Equal("8000", farbe2[1]);
            }
        }

        [Fact]
        public void VarioMonoEditorLoadsBottomRowFirst()
        {
            using (FensterVarioMonoEditor fenster = new FensterVarioMonoEditor("English"))
            {
                // The same file as in VarioEditorLoadsThePatternOfAJpeg gives the rows in the
                // opposite order.
                Assert.Null(Laden(fenster, "vorlagenToolStripMenuItem_Click", Hilfen.Daten("muster.jpg")));
                Assert.Equal(new[] { "0003", "8000", "0001" }, Liste(fenster, "bitmapHexFarbe1"));
            }
        }

        [Fact]
        public void SavedImagesDrawThePatternInItsColours()
        {
            SymboleVario symbole = new SymboleVario();

            Bitmap vario = symbole.zeicheJpgVARIO(new List<string> { "0003", "0001" }, new List<string> { "0002", "0001" }, 28, 16, Color.Red, Color.Blue);
            Bitmap mono = symbole.zeicheJpgVARIOMONO(new List<string> { "0000", "0002" }, new List<string> { "0001", "0000" }, 32, 28, Color.Yellow);

            // Each cell is 20 px: 28 × 20 = 560 and 16 × 20 = 320. In the Vario image, x picks the
            // list index and y picks the bit.
            Assert.Equal(new Size(560, 320), vario.Size);
            Assert.Equal(Color.Red.ToArgb(), vario.GetPixel(10, 10).ToArgb());
            // A cell lit in both colours is drawn as 127, 0, 127. At (10,30), index 0, bit 1 is
            // set in 0003 and in 0002.
            Assert.Equal(Color.FromArgb(255, 127, 0, 127).ToArgb(), vario.GetPixel(10, 30).ToArgb());
            Assert.Equal(Color.FromArgb(255, 127, 0, 127).ToArgb(), vario.GetPixel(30, 10).ToArgb());
            // Index 1, bit 1 is clear in both lists, so the pixel stays transparent.
            Assert.Equal(0, vario.GetPixel(30, 30).A);
            Assert.Equal(new Size(640, 560), mono.Size);
            // In the Mono image, y picks the list index and x alternates colour 1 and colour 2 for
            // each bit. (30,10) is the colour-2 place of bit 0 in index 0 (0001), and (50,30) is
            // colour 1, bit 1 of index 1 (0002); both are drawn in the one colour.
            Assert.Equal(Color.Yellow.ToArgb(), mono.GetPixel(30, 10).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), mono.GetPixel(50, 30).ToArgb());
            Assert.Equal(0, mono.GetPixel(10, 10).A);
        }

        [Fact]
        public void UserSymbolsAreDrawnInTheirColours()
        {
            // The words before "_" are colour 1, and the words after it are colour 2.
            List<string> symbole = new List<string> { "0001;0002_0001;0004" };
            Bitmap vario = new Bitmap(40, 40), mono = new Bitmap(40, 40), monoGerät = new Bitmap(40, 40), einfach = new Bitmap(40, 40);

            new SymboleVario().zeicheSymbolVARIO(1750, new PaintEventArgs(Graphics.FromImage(vario), Rectangle.Empty), null, 8, symbole, 16, new GeräteInfo());
            new SymboleVario().zeicheSymbolVARIOMONO(1250, new PaintEventArgs(Graphics.FromImage(mono), Rectangle.Empty), null, 8, symbole, 16, new GeräteInfo());
            new SymboleVario().zeicheSymbolVARIOMONO(1850, new PaintEventArgs(Graphics.FromImage(monoGerät), Rectangle.Empty), null, 8, symbole, 16, new GeräteInfo { variomono = true });
            new Symbole().zeicheSymbol(1750, new PaintEventArgs(Graphics.FromImage(einfach), Rectangle.Empty), null, 8, symbole);

            // Vario draws colour 1 white, colour 2 red, and both together hot pink. For example,
            // index 0, bit 0 is set in 0001 of both parts.
            Assert.Equal(Color.HotPink.ToArgb(), vario.GetPixel(2, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), vario.GetPixel(7, 7).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), vario.GetPixel(7, 12).ToArgb());
            // VARIO MONO: colour 2 goes right of colour 1; a VARIO MONO device turns the rows
            // round and draws yellow.
            Assert.Equal(Color.White.ToArgb(), mono.GetPixel(2, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), mono.GetPixel(7, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), mono.GetPixel(12, 7).ToArgb());
            // With the rows turned round, index 0 is drawn in the lower row: bit 0 of 0001 appears
            // at (2,7), while (2,2) shows bit 0 of 0002, which is clear.
            Assert.Equal(Color.Yellow.ToArgb(), monoGerät.GetPixel(2, 7).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), monoGerät.GetPixel(12, 2).ToArgb());
            Assert.Equal(0, monoGerät.GetPixel(2, 2).A);
            // Symbole uses other colours: orange for both, yellow for colour 1 and red for colour
            // 2.
            Assert.Equal(Color.Orange.ToArgb(), einfach.GetPixel(2, 2).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), einfach.GetPixel(7, 7).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), einfach.GetPixel(7, 12).ToArgb());
        }

        static byte[] Parameterblock()
        {
            // All bytes are zero except the few set below. The tests expect two sets from this
            // block, and the Abbruch test compares every byte.
            byte[] block = new byte[7168];
            block[655] = 2;
            block[2966] = 0x41;
            block[2967] = 0x03;
            block[2974] = 194;
            block[2975] = 1;
            block[2990] = 56;
            block[2991] = 4;
            return block;
        }

        /// <summary>
        /// Runs "zeitplanung" on a parameter block while the timer edits the window and presses a
        /// button.
        /// </summary>
        static byte[] Zeitplanung(string knopf, Action<FensterZeitplanungVario> ändere)
        {
            // Each run writes to its own new folder, so runs do not share the file.
            string datei = Path.Combine(Hilfen.NeuerOrdner(), "block.par");
            File.WriteAllBytes(datei, Parameterblock());
            // The schedule window is answered once, so the pressed button must close it, or Main
            // and thus the test would not return.
            Hilfen.MitAntwort(() => Program.Main(new[] { "zeitplanung", datei, "Deutsch" }), fenster =>
            {
                ändere((FensterZeitplanungVario)fenster);
                Element<Button>(fenster, knopf).PerformClick();
            });
            // The file is read only after Main returns, so it holds whatever the window wrote.
            return File.ReadAllBytes(datei);
        }

        static Control Steuerelement(Form fenster, string name)
        {
            // Throws InvalidOperationException if no control has the name. The names carry the set
            // index as a prefix.
            return Nachfahren(fenster).First(control => control.Name == name);
        }

        [Fact]
        public void ZeitplanungWritesTheEditedSetsOnOk()
        {
            byte[] block = Zeitplanung("button1", fenster =>
            {
                Assert.Equal("Abbruch", Element<Button>(fenster, "button2").Text);
                Assert.Equal(2, Nachfahren(fenster).Count(control => control.Name.EndsWith("_PanelTage")));
                // 0x41: Saturday and Sunday, the boxes 5 and 6 of the first set.
                Panel tage = (Panel)Steuerelement(fenster, "0_PanelTage");
                Assert.Equal(new[] { false, false, false, false, false, true, true }, tage.Controls.Cast<CheckBox>().Select(box => box.Checked));
                Assert.Equal(new TimeSpan(7, 30, 0), ((DateTimePicker)Steuerelement(fenster, "0_Startzeit")).Value.TimeOfDay);
                Assert.Equal(new TimeSpan(18, 0, 0), ((DateTimePicker)Steuerelement(fenster, "0_Stopzeit")).Value.TimeOfDay);

                ((CheckBox)tage.Controls[0]).Checked = true;
                ((DateTimePicker)Steuerelement(fenster, "1_Startzeit")).Value = new DateTime(2000, 1, 1, 6, 15, 0);
            });

            // Ticking the first day box adds the 0x02 bit (0x41 becomes 0x43); the byte after it
            // stays as it was.
            Assert.Equal(0x43, block[2966]);
            Assert.Equal(0x03, block[2967]);
            // The second set's new start time fills bytes 2976–2977, while the first set's 194, 1
            // stay.
            Assert.Equal(new byte[] { 194, 1, 0x77, 1 }, block.Skip(2974).Take(4));
            Assert.Equal(new byte[] { 56, 4 }, block.Skip(2990).Take(2));
        }

        [Fact]
        public void ZeitplanungLeavesTheFileOnAbbruch()
        {
            byte[] block = Zeitplanung("button2", fenster => ((CheckBox)((Panel)Steuerelement(fenster, "0_PanelTage")).Controls[0]).Checked = true);

            // Abbruch after an edit leaves every byte as Parameterblock wrote it.
            Assert.Equal(Parameterblock(), block);
        }
    }
}
