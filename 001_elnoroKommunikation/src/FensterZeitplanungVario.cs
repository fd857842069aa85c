/*
 * Lets the user edit, for each parameter set, a weekday mask and a start and stop time stored at
 * fixed offsets in a parameter byte block. The constructor reads the number of sets from byte 655
 * and builds one table row per set: a label, seven weekday check boxes and two HH:mm pickers. Each
 * control's name carries the set index as a prefix. TageAnAusParameterblock fills these controls
 * from the block, and on OK speicherParameterblock writes them back with the inverse encoding.
 * Both methods find controls only by name substrings and the number before the first '_', so the
 * naming scheme ties construction, loading and saving together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using zalneTo;

namespace elnoro.Kommunikation
{
    public partial class FensterZeitplanungVario : Form
    {
        /// <summary>
        /// Holds the same array reference the caller passed in, so saving edits the caller's array
        /// in place rather than a copy.
        /// </summary>
        byte[] bParameterblock; 
        /// <summary>
        /// Bei einem positiven Close der Zeitplanung wird hier der aktuelle Parameterblock mitgeliefert
        /// </summary>
        public byte[] ReturnParameterblock { get; set; }
        /// <summary>
        /// The default is replaced in the constructor by the language passed in, and that value is
        /// used for every translated text.
        /// </summary>
        string selectedLanguage = "English";
        Übersetzter translator = new Übersetzter();

        /// <summary>
        /// Builds the rows before loading values, because TageAnAusParameterblock only reads and
        /// writes controls that already exist in tableLayoutPanel1.
        /// </summary>
        public FensterZeitplanungVario(byte[] parameterblock, string sprache)
        {
            InitializeComponent();
            bParameterblock = parameterblock;
            selectedLanguage = sprache;

            this.Text = translator.Translation("Zeitplanung", selectedLanguage);
            button1.Text = translator.Translation("OK", selectedLanguage);
            button2.Text = translator.Translation("Abbruch", selectedLanguage);

            // Byte 655 gives the number of parameter sets and so the number of rows; with 0 the
            // loop does not run and the table stays empty.
            byte anzahl = bParameterblock.ElementAt(655);

            for(int i=0; i<=anzahl-1 ; i++)
            {
                // This label panel gets no name, so the name-based searches in the load and save
                // methods skip it.
                Panel p0 = new Panel();
                p0.Dock = DockStyle.Fill;                
                Label text1 = new Label();
                text1.AutoSize = false;
                text1.Width = 220;
                text1.Height = 100;
                text1.Top = 28;
                text1.Text = translator.Translation("Parametersatz", selectedLanguage) + " " + (i+1).ToString();
                text1.Font = new System.Drawing.Font("Verdana", 10);
                p0.Controls.Add(text1);
                tableLayoutPanel1.Controls.Add(p0, 0, i);

                Panel p1 = new Panel();
                // The prefix before '_' is parsed back as the set index when loading and saving,
                // so it must remain the leading number.
                p1.Name = i.ToString() + "_PanelTage";
                p1.Dock = DockStyle.Fill;
                // The first box is therefore Monday, and the following boxes go through to Sunday
                // at j = 6, with names shown in the current culture's short form.
                DateTime Day = new DateTime(2000,1,3); //2.1.2000 ist Sonntag
                for(int j=0 ; j<=6 ; j++)
                {
                    CheckBox box = new CheckBox();
                    box.Name = j.ToString() + "_Checkbox";
                    box.Width = 49;
                    box.Height = 17;
                    box.Text = Day.ToString("ddd");
                    Day = Day.AddDays(1);
                    // Monday to Friday (j 0 to 4) sit on the first line at left 3, 58, 113, 168
                    // and 223; Saturday and Sunday move to a second line at left 3 and 58.
                    if(j<=4)
                    {
                        box.Top = 17;
                        box.Left = j*55+3;
                    }
                    else
                    {
                        box.Top = 45;
                        box.Left = (j-5)*55+3;
                    }
                    p1.Controls.Add(box);
                }
                tableLayoutPanel1.Controls.Add(p1, 1, i);

                Panel p2 = new Panel();
                p2.Name = i.ToString() + "_PanelUhrzeit";
                // The pickers show only hours and minutes; the date part is ignored when the time
                // is saved.
                DateTimePicker StartTime = new DateTimePicker();
                StartTime.Name = i.ToString() + "_Startzeit";
                StartTime.Top = 17;
                StartTime.Width = 60;
                StartTime.Format = DateTimePickerFormat.Custom;
                StartTime.CustomFormat = "HH:mm";
                StartTime.ShowUpDown = true;
                DateTimePicker StopTime = new DateTimePicker();
                StopTime.Name = i.ToString() + "_Stopzeit";
                StopTime.Top = 45;
                StopTime.Width = 60;
                StopTime.Format = DateTimePickerFormat.Custom;
                StopTime.CustomFormat = "HH:mm";
                StopTime.ShowUpDown = true;
                p2.Controls.Add(StartTime);
                p2.Controls.Add(StopTime);
                tableLayoutPanel1.Controls.Add(p2, 2, i);
                
            }

            // Loading runs once, after all rows exist.
            TageAnAusParameterblock(bParameterblock);
        }

        /// <summary>
        /// For each set, clears its day boxes and then ticks them from the mask byte at 2966 + set,
        /// and sets the pickers from 16-bit little-endian minute counts.
        /// </summary>
        void TageAnAusParameterblock(byte[] bParameterblock)
        {
            //Einstellungen aus dem Bestehenden Parameterblock entnehmen und setzen:
            foreach(Control panel in tableLayoutPanel1.Controls)
            {
                if (panel.Name.Contains("PanelTage") == true)
                {
                    foreach (Control box in ((Panel)panel).Controls)
                    {
                        if (box.Name.Contains("Checkbox") == true)
                        {
                            ((CheckBox)box).Checked = false;
                        }
                    }
                }                
                if(panel.Name.Contains("PanelTage") == true)
                {
                    Panel panelTage = (Panel)panel;
                    // Reads the set index from the panel name prefix, e.g. "2_PanelTage" gives 2,
                    // which selects mask byte 2968.
                    int ParameterSatz = Convert.ToInt32(panelTage.Name.Split('_').ElementAt(0));
                    string binaryTage_String = Convert.ToString(bParameterblock.ElementAt(2966+ParameterSatz),2);
                    // Pads to 7 characters so that each bit 6..0 has a fixed position, e.g. 3
                    // becomes "0000011".
                    while (binaryTage_String.Length < 7)
                    {
                        binaryTage_String = binaryTage_String.Insert(0, "0");
                    }
                    // Moving the last character to the front, dropping the end and reversing
                    // leaves index 0..5 for bits 1..6 and index 6 for bit 0. So bit 0 maps to
                    // Sunday and bit 1 to Monday; 3 gives "1000001", which ticks Monday and
                    // Sunday.
                    char last = binaryTage_String.Last();
                    binaryTage_String = binaryTage_String.Insert(0, last.ToString());
                    binaryTage_String = binaryTage_String.Remove(binaryTage_String.Length - 1, 1);
                    binaryTage_String = new string(binaryTage_String.Reverse().ToArray());
                    foreach(Control box in panelTage.Controls)
                    {
                        if (box.Name.Contains("Checkbox") == true)
                        {
                            CheckBox ch1 = (CheckBox)box;
                            // A box is ticked when the character at the index in its own name is
                            // '1'; the clearing above means a 0 bit leaves it unticked.
                            for(int i=0; i<=binaryTage_String.Length-1 ; i++)
                            {
                                if((binaryTage_String.ElementAt(i) == '1') && (ch1.Name == i.ToString() + "_Checkbox"))
                                {
                                    ch1.Checked = true;
                                }
                            }                            
                        }
                    }
                }
                //Uhrzeit:
                if(panel.Name.Contains("PanelUhrzeit") == true)
                {
                    Panel panelTime = (Panel)panel;
                    int ParameterSatz = Convert.ToInt32(panelTime.Name.Split('_').ElementAt(0));
                    foreach(Control dateTime in panelTime.Controls)
                    {
                        if(dateTime.Name.Contains("Startzeit") == true)
                        {
                            DateTimePicker dtp = (DateTimePicker)dateTime;

                            // Start times for all sets occupy consecutive byte pairs from 2974,
                            // and stop times from 2990, low byte first.
                            int LowByteStartzeit = bParameterblock.ElementAt(2974 + ParameterSatz * 2);
                            int HighByteStartzeit = bParameterblock.ElementAt(2975 + ParameterSatz * 2);
                            // E.g. low 30 and high 2 give 542 minutes, which the picker shows as
                            // 09:02. Counts of 1440 or more roll into the next day, and only the
                            // clock time is displayed.
                            int StartzeitKumuliert = LowByteStartzeit + HighByteStartzeit * 256;
                            DateTime StartTime = new DateTime(2000, 1, 1, 0, 0, 0);
                            StartTime = StartTime.AddMinutes(StartzeitKumuliert);
                            dtp.Value = StartTime;
                        }
                        if (dateTime.Name.Contains("Stopzeit") == true)
                        {
                            DateTimePicker dtp = (DateTimePicker)dateTime;

                            int LowByteStopzeit = bParameterblock.ElementAt(2990 + ParameterSatz * 2);
                            int HighByteStopzeit = bParameterblock.ElementAt(2991 + ParameterSatz * 2);
                            int StopzeitKumuliert = LowByteStopzeit + HighByteStopzeit * 256;
                            DateTime StopTime = new DateTime(2000, 1, 1, 0, 0, 0);
                            StopTime = StopTime.AddMinutes(StopzeitKumuliert);
                            dtp.Value = StopTime;
                        }
                    }
                }
            }           
        }

        /// <summary>
        /// Inverse of TageAnAusParameterblock. It writes each set's mask byte and both minute
        /// counts back into bParameterblock at the same offsets.
        /// </summary>
        void speicherParameterblock()
        {
            foreach(Control panel in tableLayoutPanel1.Controls)
            {
                //Gewählte Tage der aktuellen Parametersatznummer:
                if(panel.Name.Contains("PanelTage") == true)
                {
                    Panel panelTage = (Panel)panel;
                    int ParameterSatz = Convert.ToInt32(panelTage.Name.Split('_').ElementAt(0));

                    //String erstellen:
                    string binaryTage_String = "";
                    // Controls keep the order they were added in, so the string runs Monday to
                    // Sunday, c0 to c6.
                    foreach(Control box in panelTage.Controls)
                    {
                        if(box.Name.Contains("Checkbox") == true)
                        {
                            if(((CheckBox)box).Checked == true)
                            {
                                binaryTage_String = binaryTage_String + "1";
                            }
                            else
                            {
                                binaryTage_String = binaryTage_String + "0";
                            }
                        }
                    }
                    // The same rotate-and-reverse turns c0..c6 into c5 c4 c3 c2 c1 c0 c6, so
                    // Sunday lands in bit 0. Monday plus Sunday gives "0000011", which is 3,
                    // matching how loading reads it.
                    char last = binaryTage_String.Last();
                    binaryTage_String = binaryTage_String.Insert(0, last.ToString());
                    binaryTage_String = binaryTage_String.Remove(binaryTage_String.Length - 1);
                    binaryTage_String = new string(binaryTage_String.Reverse().ToArray());


                    int BinaryInt = Convert.ToInt32(binaryTage_String, 2);
                    bParameterblock[2966 + ParameterSatz] = (byte)BinaryInt;
                }
                //Uhrzeit Parametersatznummer:
                if (panel.Name.Contains("PanelUhrzeit") == true)
                {
                    Panel panelTime = (Panel)panel;
                    int ParameterSatz = Convert.ToInt32(panelTime.Name.Split('_').ElementAt(0));
                    foreach (Control dateTime in panelTime.Controls)
                    {
                        if (dateTime.Name.Contains("Startzeit") == true)
                        {
                            DateTimePicker dtp = (DateTimePicker)dateTime;

                            // Only hour and minute count, so the result lies in 0..1439 and always
                            // fits two bytes.
                            int StartzeitKumuliert = dtp.Value.Hour * 60 + dtp.Value.Minute;
                            // E.g. 17:45 is 1065 minutes, which is stored as low 41 and high 4 (4
                            // * 256 + 41).
                            int LowByteStartzeit = StartzeitKumuliert % 256;
                            int HighByteStartzeit = StartzeitKumuliert / 256;                            
                            bParameterblock[2974 + ParameterSatz * 2] = (byte)LowByteStartzeit;
                            bParameterblock[2975 + ParameterSatz * 2] = (byte)HighByteStartzeit;
                        }
                        if (dateTime.Name.Contains("Stopzeit") == true)
                        {
                            DateTimePicker dtp = (DateTimePicker)dateTime;

                            int StopzeitKumuliert = dtp.Value.Hour * 60 + dtp.Value.Minute;
                            int LowByteStopzeit = StopzeitKumuliert % 256;
                            int HighByteStopzeit = StopzeitKumuliert / 256;                            
                            bParameterblock[2990 + ParameterSatz * 2] = (byte)LowByteStopzeit;
                            bParameterblock[2991 + ParameterSatz * 2] = (byte)HighByteStopzeit;
                        }
                    }
                }
            }
        }

        //Button "OK"
        private void button1_Click(object sender, EventArgs e)
        {
            //Einstellungen in den Parameterblock speichern:
            speicherParameterblock();
            // Returns the same array that was edited in place; a caller can read either reference.
            ReturnParameterblock = bParameterblock;
            // Setting DialogResult on a modally shown form closes it and reports OK to the
            // ShowDialog caller.
            this.DialogResult = DialogResult.OK;
        }

        //Button "Abbruch"
        private void button2_Click(object sender, EventArgs e)
        {
            // Cancel skips speicherParameterblock, so the passed block stays unchanged and
            // ReturnParameterblock keeps its previous value.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
