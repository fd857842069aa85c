/*
 * Turns measurement files into a DataTable of speed records and returns it as a JSON-serialised
 * CreateJsonFileanalysis, together with a status text, a device type and, for some .vtf devices, a
 * parameter block. doWork chooses the parser from the file name, the extension and, for .vtf
 * files, the device name on the second header line. Files of any other extension are tried against
 * three parsers in a fixed order. Each konvertiere method either decodes binary data into
 * semicolon-separated text lines with a BinToAsc method or splits plain text directly, and a
 * createDataTable method then builds rows from those lines. doWorkMulti runs doWork on several
 * files and merges the tables that share the first file's device type.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;

namespace zalneTo
{
    public class AnalysiereDatei
    {
        /// <summary>
        /// Set from doWork's grafikoberfläche and passed to every Progress.progress call in the
        /// conversion helpers, so doWork must assign it before any helper runs. doWorkMulti reaches
        /// the helpers only through doWork, so the value from its own parameter is the one used.
        /// </summary>
        int gui = 1;

        /// <summary>
        /// Files whose device type differs from the first one read are silently left out of the
        /// merge. A file that cannot be read or analysed is skipped through the catch.
        /// </summary>
        public string doWorkMulti(string[] sDateinamen, string pathParameterblock, int grafikoberfläche)
        {
            string geräteTypMerge = "";
            // Starts with no columns. The first Merge gives it the schema of that file's table,
            // and later merges append rows; DataTable.Merge adds any columns it does not have yet.
            DataTable dtgesamt = new DataTable();
            List<string> dateigesamt = new List<string>();
            for (int i = 0; i<sDateinamen.Length; i++)
            {
                try
                {
                    // Each file is read whole and passed to doWork both as bytes and by name.
                    // doWork's JSON result is deserialised straight back to recover the table, the
                    // device type and the file name.
                    byte[] byteReadDateien = File.ReadAllBytes(sDateinamen.ElementAt(i));
                    CreateJsonFileanalysis cjfile = JsonConvert.DeserializeObject<CreateJsonFileanalysis>(doWork(byteReadDateien, sDateinamen.ElementAt(i), pathParameterblock, grafikoberfläche));

                    string geräteTypeinzeln = cjfile.geräteTyp;
                    DataTable eineDatei = cjfile.dt;
                    string dateiname = cjfile.dateiname;
                    // The first successful file fixes the device type, and only files of that same
                    // type are added. A file without a device type fixes nothing.
                    if (string.IsNullOrEmpty(geräteTypMerge))
                    {
                        geräteTypMerge = geräteTypeinzeln;
                    }
                    if (geräteTypMerge == geräteTypeinzeln)
                    {
                        // Collected only to supply the result's dateiname, and only the last name
                        // that was merged is kept there.
                        dateigesamt.Add(dateiname);
                        dtgesamt.Merge(eineDatei);
                    }
                    // Und am Ende muss nach Datum sortiert werden
                }catch { }
            }

            // Keeps its default values if the block below throws. For example, when no file was
            // merged the table has no Datum column, the sort throws, and the default object is
            // serialised.
            CreateJsonFileanalysis cjfilemulti = new CreateJsonFileanalysis();

            try
            {
                
                // The view sorts ascending by Datum, and ToTable copies the rows into a new table
                // in that order, so rows from several files end up interleaved by time rather than
                // grouped by file.
                DataView view = dtgesamt.DefaultView;
                view.Sort = "Datum";
                dtgesamt = view.ToTable();
               

               

                cjfilemulti.geräteTyp = geräteTypMerge;
                cjfilemulti.dt = dtgesamt;
                // Lists the last merged file only. The full list of merged names is not part of
                // the result.
                cjfilemulti.dateiname = dateigesamt.Last();

            }
            catch { }
            
            return JsonConvert.SerializeObject(cjfilemulti);
        }


        public string doWork(byte[] rawData, string sDateiname, string pathParameterblock, int grafikoberfläche)
        {
            gui = grafikoberfläche;

            DataTable dt = new DataTable();
            CreateJsonFileanalysis cjfile = new CreateJsonFileanalysis();
            // Holds the text of the most recently caught exception. At the end, an empty table
            // with an empty analyseError is reported as "no measurements", and any other outcome
            // as a format error.
            string analyseError = "";
            string device = string.Empty;

            // The name is compared in lower case. This branch reads the file again from disk by
            // name instead of using rawData, drops the first line, and reports success even when
            // no row could be parsed.
            if (Path.GetFileName(sDateiname).ToLower() == "neosens.csv")
            {
                List<string> neorohdaten = File.ReadLines(sDateiname).ToList();
                neorohdaten.RemoveAt(0);
                dt = createDataTableNeosense(neorohdaten.ToArray());

                cjfile.analyseErgebnis = "Erfolgreich";
                cjfile.geräteTyp = "neosens";
                cjfile.dt = dt;
                cjfile.dateiname = sDateiname;
                return JsonConvert.SerializeObject(cjfile);
            }
            else if (Path.GetExtension(sDateiname).ToLower() == ".vcx")
            {
                List<string> vcxrohdaten = new List<string>();
                // The reader is closed when the block ends, also when the XML is malformed.
                using (XmlReader input = XmlReader.Create(sDateiname))
                {
                    input.ReadToFollowing("spd");
                    // The loop visits every node after the first spd element. It reads the node's
                    // first and second attribute values, in that order, as speed and time, so
                    // attribute position matters and attribute names do not. An XML or number
                    // conversion error here is not caught inside doWork and reaches the caller.
                    while (input.Read())
                    {
                        input.MoveToFirstAttribute();
                        var spd = input.Value.Trim().Replace("\n", "");
                        input.MoveToNextAttribute();
                        var dzeit = input.Value.Trim().Replace("\n", "");
                        if (spd != "" && dzeit != "")
                        {
                            // Produces "speed;0;time", the speed;gap;date order that
                            // createDataTableMivirel3003 expects, with the speed rounded to whole
                            // km/h.
                            vcxrohdaten.Add(Convert.ToInt32(Convert.ToDouble(spd, CultureInfo.InvariantCulture)).ToString() + ";0;" + dzeit);
                        }
                    }
                }

                Progress.progress(70, gui);
                dt = createDataTableMivirel3003(vcxrohdaten.ToArray());
                Progress.progress(90, gui);

                // When there are no rows this branch does not return. Because the extension is not
                // .vtf, control falls through to the generic chain below, which retries the same
                // bytes as other formats.
                if (dt.Rows.Count > 0)
                {
                    cjfile.analyseErgebnis = "Erfolgreich";
                    cjfile.geräteTyp = "mivirel3003";
                    cjfile.dt = dt;
                    cjfile.dateiname = sDateiname;
                    return JsonConvert.SerializeObject(cjfile);
                }
            }

            if (Path.GetExtension(sDateiname).ToLower() == ".vtf")
            {
                string[] headerTestArray = Encoding.ASCII.GetString(rawData).Replace("\r\n", "\n").Split('\n');
                // Overwritten by each matched branch. It reaches the result only from branches
                // that return success.
                device = headerTestArray.ElementAt(1);

                if (!headerTestArray.ElementAt(0).Contains("VIA_TRAFFIC_FILE"))
                    {
                        cjfile.analyseErgebnis = "Fehler Datenformat";
                        return JsonConvert.SerializeObject(cjfile);
                    }

                // SISMAZ and SISVARIO are tested with separate ifs. So when a SISMAZ attempt ends
                // without returning, the SISVARIO check and the MIVIREL_3003, CALLEREN_2 and
                // FALCONTRACK chain still run against the same header line.
                if (headerTestArray.ElementAt(1).Contains("SISMAZ"))
                {
                    device = "SISMAZ";
                    // The offset counts hex characters, not bytes, so 12288 skips the first 6144
                    // bytes. This call is not inside a try, so a conversion exception leaves
                    // doWork.
                    dt = konvertiereMivirel3003datei(rawData, 12288);
                        
                    if (dt.Rows.Count > 0)
                    {
                        // As for MIVIREL_3003, a block that cannot be saved does not stop the
                        // measurements from being returned.
                        try
                        {
                            speicherParameterblockSISMAZ(rawData, pathParameterblock);
                        }
                        catch (Exception ex)
                        {
                            analyseError = ex.ToString();
                        }
                        // The block returned here is the one written for SISMAZ, bytes 1024 to
                        // 4095.
                        byte[] parameterblock = rawData.ToList().GetRange(1024, 3072).ToArray();

                        cjfile.analyseErgebnis = "Erfolgreich";
                        cjfile.geräteTyp = "mivirel3003 vtf";
                        cjfile.dt = dt;
                        cjfile.dateiname = sDateiname;
                        cjfile.parameterblock = parameterblock;
                        cjfile.device = device;
                        return JsonConvert.SerializeObject(cjfile);
                    }
                    else
                    {
                        // A SISMAZ file with no measurements is treated as a file that only holds
                        // a parameter block, and that block is saved with the SISMAZ layout.
                        try
                        {
                            speicherParameterblockSISMAZ(rawData, pathParameterblock);
                            cjfile.analyseErgebnis = "Parameterblock";
                            // With an empty pathParameterblock the save writes nothing, and
                            // "Parameterblock" is still reported. If the save throws, the
                            // exception text is kept and the remaining header checks run; the
                            // method then reports a format error.
                            return JsonConvert.SerializeObject(cjfile);
                        }
                        catch (Exception ex)
                        {
                            analyseError = ex.ToString();
                        }
                    }
                }

                if (headerTestArray.ElementAt(1).Contains("SISVARIO"))
                {
                    device = "SISVARIO";
                    // 20480 hex characters skip the first 10240 bytes. As with SISMAZ, this call
                    // is outside a try.
                    dt = konvertiereMivirel3003datei(rawData, 20480);
                    if (dt.Rows.Count > 0)
                    {
                        try
                        {
                            // Writes bytes 1024 to 8191 under the serial number read at text
                            // offset 1048.
                            speicherParameterblockVARIO(rawData, pathParameterblock);
                        }
                        catch (Exception ex)
                        {
                            analyseError = ex.ToString();
                        }
                        // The same slice as for SISMAZ, bytes 1024 to 4095. Rows imply the data
                        // starts past byte 10240, so the slice exists.
                        byte[] parameterblock = rawData.ToList().GetRange(1024, 3072).ToArray();

                        cjfile.analyseErgebnis = "Erfolgreich";
                        cjfile.geräteTyp = "mivirel3003 vtf";
                        cjfile.dt = dt;
                        cjfile.dateiname = sDateiname;
                        cjfile.parameterblock = parameterblock;
                        cjfile.device = device;
                        return JsonConvert.SerializeObject(cjfile);
                    }
                    else
                    {
                        try
                        {
                            speicherParameterblockVARIO(rawData, pathParameterblock);
                            cjfile.analyseErgebnis = "Parameterblock";
                            // As for SISMAZ, an empty path gives "Parameterblock" without writing
                            // anything.
                            return JsonConvert.SerializeObject(cjfile);
                        }
                        catch (Exception ex)
                        {
                            analyseError = ex.ToString();
                        }
                    }
                }

                // This check and the two else-if checks after it form one chain, so at most one of
                // MIVIREL_3003, CALLEREN_2 and FALCONTRACK is tried. The outer try turns
                // conversion errors into analyseError.
                if (headerTestArray.ElementAt(1).Contains("MIVIREL_3003"))
                {
                    try
                    {
                        device = "MIVIREL_3003";
                        // 10240 hex characters skip the first 5120 bytes.
                        dt = konvertiereMivirel3003datei(rawData, 10240);
                        
                        if (dt.Rows.Count > 0)
                        {
                            try
                            {
                                speicherParameterblock3003(rawData, pathParameterblock);
                            }
                            catch (Exception ex)
                            {
                                analyseError = ex.ToString();
                            }
                            // Bytes 1024 to 3071, the same range speicherParameterblock3003
                            // writes. Rows imply the file is longer than 5120 bytes, so the slice
                            // exists.
                            byte[] parameterblock = rawData.ToList().GetRange(1024, 2048).ToArray();

                            cjfile.analyseErgebnis = "Erfolgreich";
                            cjfile.geräteTyp = "mivirel3003 vtf";
                            cjfile.dt = dt;
                            cjfile.dateiname = sDateiname;
                            cjfile.parameterblock = parameterblock;
                            cjfile.device = device;
                            return JsonConvert.SerializeObject(cjfile);
                        }
                        else
                        {
                            try
                            {
                                speicherParameterblock3003(rawData, pathParameterblock);
                                cjfile.analyseErgebnis = "Parameterblock";
                                return JsonConvert.SerializeObject(cjfile);
                            }
                            catch (Exception ex)
                            {
                                analyseError = ex.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        analyseError = e.ToString();
                    }
                }
                else if (headerTestArray.ElementAt(1).Contains("CALLEREN_2"))
                {
                    try
                    {
                        device = "CALLEREN_2";
                        // The offset of 4096 hex characters (2048 bytes) only applies when
                        // konvertiereCallerendatei detects binary data. A text file is split from
                        // its start.
                        dt = konvertiereCallerendatei(rawData, 4096);
                        if (dt.Rows.Count > 0)
                        {
                            cjfile.analyseErgebnis = "Erfolgreich";
                            cjfile.geräteTyp = "calleren II vtf";
                            cjfile.dt = dt;
                            cjfile.dateiname = sDateiname;
                            cjfile.device = device;
                            return JsonConvert.SerializeObject(cjfile);
                        }
                    }
                    catch (Exception e)
                    {
                        analyseError = e.ToString();
                    }
                }
                else if (headerTestArray.ElementAt(1).Contains("FMT_FALCONTRACK_M"))
                {
                    try
                    {
                        device = "FMT_FALCONTRACK_M";
                        // Falcontrack data goes through the same table builder as the generic
                        // binary format and is reported under the type "mivirel 3002".
                        dt = konvertiereFalkontrackdatei(rawData);
                        if (dt.Rows.Count > 0)
                        {
                            cjfile.analyseErgebnis = "Erfolgreich";
                            cjfile.geräteTyp = "mivirel 3002";
                            cjfile.dt = dt;
                            cjfile.dateiname = sDateiname;
                            cjfile.device = device;
                            return JsonConvert.SerializeObject(cjfile);
                        }
                    }
                    catch (Exception e)
                    {
                        analyseError = e.ToString();
                    }
                }
            }
            else
            {
                try
                {
                    // The three parsers are tried in fixed order, and the first one that yields
                    // rows wins. Each failure only overwrites analyseError, so the exception kept
                    // is the one from the last parser that threw.
                    dt = konvertiereViasisdatei(rawData);
                    if (dt.Rows.Count > 0)
                    {
                        cjfile.analyseErgebnis = "Erfolgreich";
                        cjfile.geräteTyp = "mivirel 3002";
                        cjfile.dt = dt;
                        cjfile.dateiname = sDateiname;
                        return JsonConvert.SerializeObject(cjfile);
                    }
                    
                }
                catch (Exception e)
                {
                    analyseError = e.ToString();
                }
                
                try
                {
                    // Offset 0 means that in binary mode the records start at the first byte, and
                    // in text mode it has no effect.
                    dt = konvertiereCallerendatei(rawData, 0);
                    if (dt.Rows.Count > 0)
                    {
                        cjfile.analyseErgebnis = "Erfolgreich";
                        cjfile.geräteTyp = "calleren II";
                        cjfile.dt = dt;
                        cjfile.dateiname = sDateiname;
                        return JsonConvert.SerializeObject(cjfile);
                    }
                }
                catch (Exception e)
                {
                    analyseError = e.ToString();
                }
                
                try
                {
                    // Offset 0 selects the plain-text path of konvertiereMivirel3003datei, so
                    // binary data in this layout is not decoded here.
                    dt = konvertiereMivirel3003datei(rawData, 0);
                    if (dt.Rows.Count > 0)
                    {
                        cjfile.analyseErgebnis = "Erfolgreich";
                        cjfile.geräteTyp = "mivirel3003";
                        cjfile.dt = dt;
                        cjfile.dateiname = sDateiname;
                        return JsonConvert.SerializeObject(cjfile);
                    }
                    
                }
                catch (Exception e)
                {
                    analyseError = e.ToString();
                }
            }
            // Reaching this point means no branch returned a table. An empty table with no
            // recorded exception gives "Fehler Messdaten", for example a .vtf file whose second
            // line names none of the known devices. Every other case gives "Fehler Datenformat".
            if(dt.Rows.Count <= 0 && analyseError == "")
            {
                cjfile.analyseErgebnis = "Fehler Messdaten";
                return JsonConvert.SerializeObject(cjfile); ;
            }
            else
            {
                cjfile.analyseErgebnis = "Fehler Datenformat";
                return JsonConvert.SerializeObject(cjfile); ;
            }
        }


        #region private functions
        private DataTable konvertiereFalkontrackdatei(byte[] rawData)
        {
            DataTable dt;
            string[] dwdRohdaten;

            Progress.progress(10, gui);
            // Produces speed lines, an empty separator line and then "seconds;timestamp" lines,
            // which is the layout createDataTableMivirel reads.
            dwdRohdaten = falconTrackBinToAsc(rawData);
            Progress.progress(70, gui);
            dt = createDataTableMivirel(dwdRohdaten);
            Progress.progress(90, gui);

            return dt;
        }

        private DataTable konvertiereCallerendatei(byte[] rawData, int startNutzdaten)
        {
            DataTable dt;
            string[] dwdRohdaten;

            Progress.progress(10, gui);

            // The scan stops at the first byte below 0x20 that is neither LF nor CR, and that byte
            // marks the data as binary; tab and NUL therefore count as binary. Empty data, or data
            // made only of line ends and bytes of 0x20 and above, is treated as text.
            bool isBinär = false;
            for (int i = 0; i < rawData.Length; i++)
            {
                if (rawData[i] == 0x0a || rawData[i] == 0x0d || rawData[i] >= 0x20)
                {
                    isBinär = false;
                }
                else
                {
                    isBinär = true;
                    break;
                }
            }

            if (isBinär)
            {
                dwdRohdaten = callerenBinToAsc(rawData, startNutzdaten);
            }
            else
            {
                // Text mode drops every CR and splits on LF, so CRLF and LF files give the same
                // lines. startNutzdaten is ignored on this path.
                dwdRohdaten = Encoding.ASCII.GetString(rawData).Replace("\r", "").Split('\n');
                
            }

            Progress.progress(70, gui);
            dt = createDataTableCalleren(dwdRohdaten);
            Progress.progress(90, gui);

            return dt;
        }

        private DataTable konvertiereMivirel3003datei(byte[] rawData, int startNutzdaten)
        {
            DataTable dt;
            string[] dwdRohdaten;

            // A positive offset selects binary decoding, and 0 means the bytes are already text
            // lines of the form speed;gap;date. Unlike the other two konvertiere methods, there is
            // no byte scan here.
            if (startNutzdaten > 0)
            {
                Progress.progress(10, gui);
                dwdRohdaten = mivirel3003BinToAsc(rawData, startNutzdaten);
            }
            else
            {
                dwdRohdaten = Encoding.ASCII.GetString(rawData).Replace("\r", "").Split('\n');
                
            }
            Progress.progress(70, gui);
            dt = createDataTableMivirel3003(dwdRohdaten);
            Progress.progress(90, gui);

            return dt;
        }

        private DataTable konvertiereViasisdatei(byte[] rawData)
        {
            DataTable dt;
            string[] dwdRohdaten;

            Progress.progress(10, gui);

            bool isBinär = false;
            for(int i=0; i<rawData.Length; i++)
            {
                if (rawData[i] == 0x0a || rawData[i] == 0x0d || rawData[i] >= 0x20)
                {
                    isBinär = false;
                }
                else
                {
                    isBinär = true;
                    break;
                }
            }

            if (isBinär)
            {
                // Binary data in this layout carries its own length header, so no start offset is
                // passed.
                dwdRohdaten = mivirelBinToAsc(rawData);
            }
            else
            {
                dwdRohdaten = Encoding.ASCII.GetString(rawData).Replace("\r", "").Split('\n');
            }
            
            Progress.progress(70, gui);
            dt = createDataTableMivirel(dwdRohdaten);
            Progress.progress(90, gui);

            return dt;
        }

        /// <summary>
        /// Works on the hex string of the bytes, with two hex characters per byte, so every offset
        /// and length below counts characters rather than bytes.
        /// </summary>
        private string[] falconTrackBinToAsc(byte[] rawData)
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;

            string hexRohdatenString = BitConverter.ToString(rawData);
            hexRohdatenString = hexRohdatenString.Replace("-", "");
            // Skips the first 2056 hex characters, which is 1028 bytes. The next 8 characters are
            // read as a big-endian 32-bit count.
            hexRohdatenString = hexRohdatenString.Substring(2056);
            int anzahlBytesUmPhysDaten = Convert.ToInt32(hexRohdatenString.Substring(0, 8), 16);

            //
            //rekonstruktion der Physikalischen Daten
            //
            var dwdKlasse = new StringBuilder("");
            // Reads count 16-bit big-endian values starting at character 8, right after the count:
            // for i = 4 the start is (4 - 2) * 4 = 8. Values of 0x8000 and above become negative,
            // so 0xFFFE gives -2. Each value is written as " v;", and (i - 3) % 10 == 0 first
            // holds at i = 13, which ends a line after every ten values.
            for (int i = 4; i < (anzahlBytesUmPhysDaten + 4); i++) 
            {
                string wert = hexRohdatenString.Substring((i - 2) * 4, 4);
                int intwert = Convert.ToInt32(wert, 16);
                if (intwert >= 0x8000) { intwert -= 0x10000; }
                
                dwdKlasse.Append(" ");// addiert abstand 
                dwdKlasse.Append(intwert.ToString());
                dwdKlasse.Append(";");
                if ((i - 3) % 10 == 0) // gibts ne newline ein
                {
                    dwdKlasse.Append("\n");
                }
            }

            var hex8String = new StringBuilder("");
            var rohdatenString = new StringBuilder("");
            rohdatenString.Append(dwdKlasse);
            // The blank line ends the speed section for createDataTableMivirel. If the count is a
            // multiple of ten, a second empty line follows, and that reader skips it.
            rohdatenString.Append("\n\n");
            int maxAgeSeconds = 0;
            int lastSeconds = 0;
            int overflows = 0;

            // Here j counts bytes. The values took 2 * count bytes after the 4-byte count, so
            // datagrams start at byte 2 * count + 4. Bytes are gathered seven at a time (14 hex
            // characters), and a shorter tail is dropped.
            for (int j = anzahlBytesUmPhysDaten * 2 + 4; j < hexRohdatenString.Length / 2; j++)
            {
                string teilwert = hexRohdatenString.Substring(j * 2, 2);
                hex8String.Append(teilwert);
                if (hex8String.Length == 14)
                {
                    var wert = hex8String.ToString();
                    int achtbittime1 = Convert.ToInt32(wert.Substring(0, 2), 16);
                    int achtbittime2 = Convert.ToInt32(wert.Substring(2, 2), 16);
                    // The first two bytes are a big-endian 16-bit second counter, and overflows
                    // adds 65536 for each wrap seen so far.
                    int datagramAge = (0x10000 * overflows + 0x100 * achtbittime1 + achtbittime2);

                    // A counter lower than the highest one seen so far is taken as a wrap.
                    // Example: with maxAgeSeconds 65530, a raw 10 gives 10, so overflows becomes 1
                    // and lastSeconds becomes 65546. maxAgeSeconds stays 65530, so a following raw
                    // 20 gives 65556 and becomes the new maximum.
                    if (maxAgeSeconds - datagramAge <= 0)
                    { maxAgeSeconds = datagramAge; }
                    else
                    { 
                        overflows += 1;
                    }

                    lastSeconds = 0x10000 * overflows + 0x100 * achtbittime1 + achtbittime2;

                    // The remaining five bytes are day, month, two-digit year, hour and minute,
                    // with seconds set to 0. An impossible date such as month 0 throws from the
                    // DateTime constructor, which this method does not catch.
                    int tag = Convert.ToInt32(wert.Substring(4, 2), 16);
                    int monat = Convert.ToInt32(wert.Substring(6, 2), 16);
                    int jahr = Convert.ToInt32(wert.Substring(8, 2), 16);
                    int stunde = Convert.ToInt32(wert.Substring(10, 2), 16);
                    int minute = Convert.ToInt32(wert.Substring(12, 2), 16);
                    
                    // erstelle dwd Sätze
                    rohdatenString.Append(lastSeconds.ToString());
                    rohdatenString.Append(";");
                    var zeitpunkt = new DateTime(2000 + jahr, monat, tag, stunde, minute, 0);
                    rohdatenString.Append(zeitpunkt.ToString("s", culture));
                    rohdatenString.Append("\n");
                    hex8String.Clear();
                }
            }
            // The last array element is empty because the text ends with a newline.
            return rohdatenString.ToString().Split('\n');
        }

        /// <summary>
        /// Decodes 10-byte records (20 hex characters) into "speed;gap;timestamp" lines, starting
        /// at the hex-character offset startNutzdaten.
        /// </summary>
        private string[] mivirel3003BinToAsc(byte[] rawData, int startNutzdaten)
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;
            var dwdKlasse = new List<string>();
            //unschöner ... muss aber sein, wegen neusten vario datein
            //check ob nullenblock
            if (rawData.Count() > 6144)
            {
                // Only for data longer than 6144 bytes: if bytes 5120 to 6143 are all zero, the
                // start moves a further 12288 hex characters, which is 6144 bytes. The checked
                // positions are fixed and do not depend on startNutzdaten.
                bool nullerblock = true;
                for (int i = 0; i <= 1023; i++)
                {
                    if (rawData.ElementAt(i + 5120) != 0)
                    {
                        nullerblock = false;
                        break;
                    }
                }
                if(nullerblock)
                {
                    Console.WriteLine("Nullerblock");
                    startNutzdaten += 12288;
                }
            }
            string hexRohdatenString = BitConverter.ToString(rawData);
            hexRohdatenString = hexRohdatenString.Replace("-", "");
            hexRohdatenString = hexRohdatenString.Substring(startNutzdaten);
            // Record layout: bytes 0-1 are a signed big-endian speed value, bytes 2-3 a big-endian
            // gap, then day, month, two-digit year, hour, minute and second. A trailing part
            // shorter than 20 characters is ignored.
            for (int intRawDatenByte = 0; intRawDatenByte < hexRohdatenString.Length / 20; intRawDatenByte++)
            {
                // json wird in der .net funktion erzeugt

                string rdString = hexRohdatenString.Substring(intRawDatenByte * 20, 20);
                string tmpstr;
                int intwert = Convert.ToInt32(rdString.Substring(0, 4), 16);
                if (intwert >= 32768)
                {
                    intwert -= 65536;
                }
                // Integer division truncates toward zero. Example: 0xFF38 is 65336, minus 65536
                // gives -200, and dividing by ten gives -20; 0x04D7 (1239) gives 123.
                intwert /= 10; // weise der kmh

                tmpstr = rdString.Substring(4, 2);
                tmpstr += rdString.Substring(6, 2);
                int _abstand = Convert.ToInt32(tmpstr, 16);
                tmpstr = rdString.Substring(8, 2);
                int tag = Convert.ToInt32(tmpstr, 16);
                tmpstr = rdString.Substring(10, 2);
                int monat = Convert.ToInt32(tmpstr, 16);
                tmpstr = rdString.Substring(12, 2);
                int jahr = Convert.ToInt32(tmpstr, 16);


                tmpstr = rdString.Substring(14, 2);
                int stunde = Convert.ToInt32(tmpstr, 16);
                tmpstr = rdString.Substring(16, 2);
                int minute = Convert.ToInt32(tmpstr, 16);
                tmpstr = rdString.Substring(18, 2);
                int sekunde = Convert.ToInt32(tmpstr, 16);

                try
                {

                    // Records outside these ranges, with speed 0, or with a time after
                    // DateTime.Now are dropped. A date the checks let through but DateTime
                    // rejects, such as day 0 or month 0, is dropped by the empty catch.
                    if (intwert >= -250 && intwert <= 250 && intwert != 0 && monat <= 12 && tag <= 31 && stunde <= 23 && minute <= 59 && sekunde <= 59)
                    {
                        var zeitpunkt = new DateTime(jahr + 2000, monat, tag, stunde, minute, sekunde);

                        if (zeitpunkt.CompareTo(DateTime.Now) <= 0)
                        {

                            rdString = Convert.ToString(intwert, 10);
                            rdString += ";";
                            rdString += Convert.ToString(_abstand, 10);
                            rdString += ";";
                            rdString += zeitpunkt.ToString("s", culture);
                            dwdKlasse.Add(rdString);
                        }
                    }

                }
                catch { }
            }

            return dwdKlasse.ToArray();
        }

        private string[] callerenBinToAsc(byte[] rawData, int startNutzdaten)
        {
            // Counts records whose date could not be built, summed over the whole file, not in a
            // row.
            int fehler = 0;
            var dwdKlasse = new List<string>();

            IFormatProvider culture = CultureInfo.InvariantCulture;

            string hexRohdatenString = BitConverter.ToString(rawData);
            hexRohdatenString = hexRohdatenString.Replace("-", "");
            hexRohdatenString = hexRohdatenString.Substring(startNutzdaten);


            for (int intRawDatenByte = 0; intRawDatenByte < hexRohdatenString.Length / 24; intRawDatenByte++)
            {
                // Each record is 12 bytes (24 hex characters), and a shorter tail is ignored.
                string rdString = hexRohdatenString.Substring(intRawDatenByte * 24, 24);
                string tmpstr;
                tmpstr = rdString.Substring(0, 2);
                int  _klasse = Convert.ToInt32(tmpstr, 16);
                int _rk = Convert.ToInt32(rdString.Substring(2, 2), 16);
                int _geschwindigkeit;
                // The speed is the first byte minus the second; when that comes out
                // negative, one more is taken off. Example: 3 - 5 gives -2, which becomes -3.
                if (_klasse - _rk<0)
                {
                    _geschwindigkeit = _klasse - _rk - 1;
                }
                else
                {
                    _geschwindigkeit = _klasse - _rk;
                }

                tmpstr = rdString.Substring(4, 2);
                // Length and the value after it are little-endian, with byte 3 as the high byte:
                // bytes 2C 01 give 0x012C = 300. The second value is divided by 100, so E8 03
                // (1000) becomes 10.
                int _länge =  Convert.ToInt32(rdString.Substring(6, 2) + tmpstr, 16);
                tmpstr = rdString.Substring(8, 2);
                double _halt =  Convert.ToInt32(rdString.Substring(10, 2) + tmpstr, 16);
                _halt = _halt / 100;
                int tag =  Convert.ToInt32(rdString.Substring(12, 2), 16);
                int monat =  Convert.ToInt32(rdString.Substring(14, 2), 16);
                int jahr =  Convert.ToInt32(rdString.Substring(16, 2), 16);
                int stunde =  Convert.ToInt32(rdString.Substring(18, 2), 16);
                int minute =  Convert.ToInt32(rdString.Substring(20, 2), 16);
                int sekunde =  Convert.ToInt32(rdString.Substring(22, 2), 16);

                try
                {
                    
                    // Records with speed 0, speed above 250, or time fields out of range are
                    // skipped without counting as errors. Only a DateTime constructor exception,
                    // such as day 0 or month 0, raises fehler.
                    if (_geschwindigkeit != 0 && _geschwindigkeit <= 250 && monat <= 12 && tag <= 31 && stunde <= 23 && minute <= 59 && sekunde <= 59)
                    {
                        var zeitpunkt = new DateTime(jahr + 2000, monat, tag, stunde, minute, sekunde);

                        rdString = Convert.ToString(_geschwindigkeit, 10);
                        rdString += ";";
                        rdString += Convert.ToString(_länge, 10);
                        rdString += ";";
                        rdString += _halt.ToString();
                        rdString += ";";
                        rdString += zeitpunkt.ToString("s", culture);
                        dwdKlasse.Add(rdString);
                        
                    }
                }
                catch
                {
                    fehler++;
                }
                // After 20 records that throw, the method returns null in place of an array, and
                // createDataTableCalleren then fails on sRohdaten.Length. doWork's catch records
                // this as a format error.
                if (fehler >= 20) { return null; }
            }

            return dwdKlasse.ToArray();
        }

        /// <summary>
        /// Expects lines of five fields in the order date, Richtung, Gesamt, Neoklasse1,
        /// Neoklasse2. Lines with any other field count are skipped. The first line that throws
        /// ends the loop, and the rows added before it are returned.
        /// </summary>
        private DataTable createDataTableNeosense(string[] sRohdaten)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Neoklasse1", typeof(int));
            dt.Columns.Add("Neoklasse2", typeof(int));
            dt.Columns.Add("Gesamt", typeof(int));
            dt.Columns.Add("Datum", typeof(DateTime));
            dt.Columns.Add("Richtung", typeof(int));
            // Uhrzeit is declared but never assigned in this or the other builders, so it stays
            // DBNull in every row.
            dt.Columns.Add("Uhrzeit", typeof(DateTime));
            dt.Columns.Add("Wochentag", typeof(DayOfWeek));
            dt.Columns.Add("Tag", typeof(int));

            for (int i = 0; i <= sRohdaten.Length - 1; i++)
            {
                try
                {
                    string[] strTmp = sRohdaten.ElementAt(i).Split(';');

                    if(strTmp.Length == 5)
                    { 
                        DataRow _newRow = dt.NewRow(); ;

                        // Every '.' in the date field is replaced by ':' before DateTime.Parse,
                        // which uses the current culture.
                        DateTime datum = DateTime.Parse(strTmp.ElementAt(0).Replace('.',':'));

                        // The fields are stored as strings, and the row converts them to the int
                        // column type. A value that cannot be converted throws into the catch
                        // below.
                        _newRow["Richtung"] = strTmp.ElementAt(1);
                        _newRow["Gesamt"] = strTmp.ElementAt(2);
                        _newRow["Neoklasse1"] = strTmp.ElementAt(3);
                        _newRow["Neoklasse2"] = strTmp.ElementAt(4);
                        _newRow["Datum"] = datum;
                        _newRow["Wochentag"] = datum.DayOfWeek;
                        _newRow["Tag"] = 0;
                        dt.Rows.Add(_newRow);

                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    break;
                }
            }
            Console.WriteLine("lenght neosens: "+dt.Rows.Count);
            return dt;
        }

        /// <summary>
        /// Reads "speed;gap;date" lines, where any other field count is skipped. The sign of the
        /// speed gives the direction: 37 gives speed 37 with Richtung 0, -37 gives speed 37 with
        /// Richtung 1, and 0 skips the line.
        /// </summary>
        private DataTable createDataTableMivirel3003(string[] sRohdaten)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Geschwindigkeit", typeof(int));
            dt.Columns.Add("Abstand", typeof(double));
            dt.Columns.Add("Datum", typeof(DateTime));
            dt.Columns.Add("Richtung", typeof(int));
            dt.Columns.Add("Uhrzeit", typeof(DateTime));
            dt.Columns.Add("Wochentag", typeof(DayOfWeek));
            dt.Columns.Add("Tag", typeof(int));

            for (int i = 0; i <= sRohdaten.Length - 1; i++)
            {
                try
                {
                    string[] strTmp = sRohdaten.ElementAt(i).Split(';');
                    if (strTmp.Length == 3)
                    {
                        DataRow _newRow = dt.NewRow();

                        int intTmp = Convert.ToInt32(strTmp.ElementAt(0));
                        if (intTmp > 0) {
                            _newRow["Geschwindigkeit"] = intTmp;
                            _newRow["Richtung"] = 0;
                        }
                        else if(intTmp < 0)
                        {
                            intTmp *= -1;
                            _newRow["Geschwindigkeit"] = intTmp;
                            _newRow["Richtung"] = 1;
                        }
                        else { continue; }
                        
                        
                        _newRow["Abstand"] = Convert.ToDouble(strTmp.ElementAt(1));

                        DateTime datum = DateTime.Parse(strTmp.ElementAt(2));

                        _newRow["Datum"] = datum;           //Datum_Uhrzeit neuer split in Datum & Uhrzeit
                        _newRow["Wochentag"] = datum.DayOfWeek;
                        _newRow["Tag"] = 0;
                        // A time after DateTime.Now ends the whole loop, so every later line is
                        // dropped as well. A parse error also stops the loop, and the rows added
                        // before it are kept.
                        if (datum.CompareTo(DateTime.Now) > 0) { break; }

                        dt.Rows.Add(_newRow);

                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    break;
                }
            }
            return dt;
        }

        /// <summary>
        /// The first four bytes are a big-endian count; the four substrings just rebuild the first
        /// 8 characters. The count is followed by that many single unsigned bytes (0 to 255), so
        /// speeds from this path are never negative and always get Richtung 0.
        /// </summary>
        private string[] mivirelBinToAsc(byte[] rawData)
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;

            string hexRohdatenString = BitConverter.ToString(rawData);
            hexRohdatenString = hexRohdatenString.Replace("-", "");
            string hexUmPhysDaten = hexRohdatenString.Substring(0, 2) + hexRohdatenString.Substring(2, 2) + hexRohdatenString.Substring(4, 2) + hexRohdatenString.Substring(6, 2);
            int anzahlBytesUmPhysDaten = Convert.ToInt32(hexUmPhysDaten, 16);

            var dwdKlasse = new StringBuilder("");

            // Line breaks follow the same rule as in falconTrackBinToAsc, after every ten values.
            for (int i = 4; i < (anzahlBytesUmPhysDaten + 4); i++) //ab 4 überspringt den header-stream
            {
                string wert = hexRohdatenString.Substring(i * 2, 2);
                int intwert = Convert.ToInt32(wert, 16);
                
                dwdKlasse.Append(" ");// addiert abstand 
                dwdKlasse.Append(intwert.ToString());
                dwdKlasse.Append(";");
                if ((i - 3) % 10 == 0) // gibts ne newline ein
                {
                    dwdKlasse.Append("\n");
                    
                }
            }

            var hex8String = new StringBuilder("");
            var rohdatenString = new StringBuilder("");
            rohdatenString.Append(dwdKlasse);
            rohdatenString.Append("\n\n");
            int _lastMaxSeconds = 0;
            int _maxSeconds = 0;
            int overflows = 0;

            // Datagrams start right after the values, at byte count + 4. They are seven bytes
            // each, with the same field order as in falconTrackBinToAsc.
            for (int j = anzahlBytesUmPhysDaten + 4; j < hexRohdatenString.Length / 2; j++)
            {
                string teilwert = hexRohdatenString.Substring(j * 2, 2);
                hex8String.Append(teilwert);
                if (hex8String.Length == 14)
                {
                    var wert = hex8String.ToString();
                    int achtbittime1 = Convert.ToInt32(wert.Substring(0, 2), 16);
                    int achtbittime2 = Convert.ToInt32(wert.Substring(2, 2), 16);
                    int datagramAge = (0x10000 * overflows + 0x100 * achtbittime1 + achtbittime2);

                    // A counter up to 1000 below the current maximum counts as a step back and
                    // lowers _maxSeconds, while a larger drop counts as a wrap. Example:
                    // _maxSeconds 65000 with a raw 100 gives 64900 > 1000, so overflows becomes 1
                    // and the value used is 65636. With _maxSeconds 5000 and a raw 4500, the
                    // maximum drops to 4500, and if 5000 was already written the check below skips
                    // it.
                    if (_maxSeconds - datagramAge <= 1000)
                    { _maxSeconds = datagramAge; }
                    else
                    { 
                        overflows += 1;
                    }

                    // Only datagrams that do not go back in time are written, which keeps the
                    // second ages in the date list non-decreasing; createDataTableMivirel uses them
                    // as indices into the speed list and needs them in order.
                    if (0x10000 * overflows + 0x100 * achtbittime1 + achtbittime2 >= _lastMaxSeconds)
                    {
                        _lastMaxSeconds = 0x10000 * overflows + 0x100 * achtbittime1 + achtbittime2;

                        int tag = Convert.ToInt32(wert.Substring(4, 2), 16);
                        int monat = Convert.ToInt32(wert.Substring(6, 2), 16);
                        int jahr = Convert.ToInt32(wert.Substring(8, 2), 16);
                        int stunde = Convert.ToInt32(wert.Substring(10, 2), 16);
                        int minute = Convert.ToInt32(wert.Substring(12, 2), 16);
                        // erstelle dwd Sätze
                        DateTime zeitpunkt = new DateTime();
                        // An invalid date skips only this output line, because _lastMaxSeconds has
                        // already advanced.
                        try
                        {
                            zeitpunkt = new DateTime(2000 + jahr, monat, tag, stunde, minute, 0);
                            rohdatenString.Append(_lastMaxSeconds.ToString());
                            rohdatenString.Append(";");
                            rohdatenString.Append(zeitpunkt.ToString("s", culture));
                            rohdatenString.Append("\n");
                        }
                        catch
                        {
                        }
                    }
                    hex8String.Clear();
                }
            }
            return rohdatenString.ToString().Split('\n');

        }

        /// <summary>
        /// Reads the two-part text from mivirelBinToAsc or falconTrackBinToAsc, or a text file in
        /// the same layout: speed lines up to the first empty line, then "seconds;timestamp" lines.
        /// </summary>
        private DataTable createDataTableMivirel(string[] sRohdaten)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Geschwindigkeit", typeof(int));
            dt.Columns.Add("Datum", typeof(DateTime));
            dt.Columns.Add("Richtung", typeof(int));
            dt.Columns.Add("Uhrzeit", typeof(DateTime));
            dt.Columns.Add("Wochentag", typeof(DayOfWeek));
            dt.Columns.Add("Tag", typeof(int));

            List<string> bereich = new List<string>();
            List<string> datumZeilen = new List<string>();
            List<int> spd = new List<int>();


            // boundary is the number of lines before the first empty one. With no empty line,
            // every line counts as a speed line and no date lines remain, so the table stays
            // empty.
            int boundary = 0;
            for (int i = 0; i <= sRohdaten.Length - 1; i++)
            {
                if (sRohdaten[i].Length == 0)
                {
                    break;
                }
                else { boundary += 1; }
            }

            //Wir stellen hier die ersten X in die geschwindigkeitenliste.
            //von 0 bis <boundary.> ist jeweils ein Paket.

            for (int i = 0; i <= boundary - 1; i++)
            {
                bereich.Add(sRohdaten.ElementAt(i));
            }

            for (int i = 0; i <= bereich.Count - 1; i++)
            {
                string[] strTmp = bereich.ElementAt(i).Split(';');
                // Stopping at Length - 2 skips the empty piece after each line's trailing ';'. Int
                // conversion accepts the leading space written before each value.
                for (int j = 0; j <= strTmp.Length - 2; j++)
                {
                    if (strTmp.ElementAt(j).Length > 0)
                    {
                        spd.Add(Convert.ToInt32(strTmp.ElementAt(j)));
                    }
                }
            }

            //Datum wird in diese Liste eingelesen
            for (int i = boundary + 1; i <= sRohdaten.Length - 1; i++)
            {

                if (sRohdaten.ElementAt(i).Length > 0)
                {
                    datumZeilen.Add(sRohdaten.ElementAt(i));
                }
            }
            


            int pos = 0;
            // Each date line closes a run of speeds: indices pos to sekundenAlter - 1 all get that
            // line's timestamp minus one second. Example: date lines with 60 and 120 give indices
            // 0-59 the first timestamp and 60-119 the second. Zero speeds add no row. An index
            // past the end of the speed list throws, and the catch stops the loop while keeping
            // rows already added.
            for (int i = 0; i <= datumZeilen.Count - 1; i++)
            {
                try
                {
                    string[] strTmp = datumZeilen.ElementAt(i).Split(';');
                    int sekundenAlterTmp = Convert.ToInt32(strTmp.ElementAt(0));

                    for (int j = pos; j <= sekundenAlterTmp - 1; j++)
                    {
                        int geschwindigkeit = spd.ElementAt(j);
                        if (geschwindigkeit != 0)
                        {
                            DataRow _newRow = dt.NewRow();
                            if (geschwindigkeit > 0)
                            {
                                _newRow["Geschwindigkeit"] = geschwindigkeit;
                                _newRow["Richtung"] = 0;
                            }
                            else
                            {
                                if (geschwindigkeit < 0)
                                {
                                    geschwindigkeit *= -1;
                                    _newRow["Geschwindigkeit"] = geschwindigkeit;
                                    _newRow["Richtung"] = 1;
                                }
                                else { continue; }
                            }
                            // The date text is split and parsed again for every speed in the run.
                            // The ISO "s" format parses in any culture.
                            DateTime datum = DateTime.Parse(datumZeilen.ElementAt(i).Split(';')[1]);
                            datum = datum.AddSeconds(-1);
                            _newRow["Datum"] = datum;
                            _newRow["Wochentag"] = datum.DayOfWeek;
                            _newRow["Tag"] = 0;
                            dt.Rows.Add(_newRow);
                        }

                    }
                    pos = sekundenAlterTmp;
                }
                catch
                {
                    break;
                }
            }

            return dt;
        }

        /// <summary>
        /// Reads "speed;length;gap;date" lines with exactly four fields. Laenge_cm, Fahrzeug and
        /// Schwerlast always get the fixed values set below. A time after DateTime.Now or any parse
        /// error ends the loop, and earlier rows are kept.
        /// </summary>
        private DataTable createDataTableCalleren(string[] sRohdaten)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("Geschwindigkeit", typeof(int));
            dt.Columns.Add("Laenge", typeof(int));
            dt.Columns.Add("Laenge_cm", typeof(int));
            dt.Columns.Add("Fahrzeug", typeof(string));
            dt.Columns.Add("Schwerlast", typeof(bool));
            dt.Columns.Add("Abstand", typeof(double));
            dt.Columns.Add("Datum", typeof(DateTime));
            dt.Columns.Add("Richtung", typeof(int));
            dt.Columns.Add("Uhrzeit", typeof(DateTime));
            dt.Columns.Add("Wochentag", typeof(DayOfWeek));
            dt.Columns.Add("Tag", typeof(int));

            for (int i = 0; i <= sRohdaten.Length - 1; i++)
            {
                try
                {
                    string[] strTmp = sRohdaten.ElementAt(i).Split(';');
                    if (strTmp.Length == 4)
                    {
                        DataRow _newRow = dt.NewRow();

                        // A speed of 0 sets neither Geschwindigkeit nor Richtung, and the row is
                        // still added.
                        int intTmp = Convert.ToInt32(strTmp.ElementAt(0));
                        if (intTmp > 0)
                        {
                            _newRow["Geschwindigkeit"] = intTmp;
                            _newRow["Richtung"] = 0;
                        }
                        else if (intTmp < 0)
                        {
                            intTmp *= -1;
                            _newRow["Geschwindigkeit"] = intTmp;
                            _newRow["Richtung"] = 1;
                        }

                        _newRow["Laenge"] = Convert.ToInt32(strTmp.ElementAt(1));
                        _newRow["Laenge_cm"] = 0;
                        _newRow["Fahrzeug"] = "Undefiniert";
                        _newRow["Schwerlast"] = false;
                        _newRow["Abstand"] = Convert.ToDouble(strTmp.ElementAt(2));

                        DateTime datum = DateTime.Parse(strTmp.ElementAt(3));
                        _newRow["Datum"] = datum;
                        _newRow["Wochentag"] = datum.DayOfWeek;
                        _newRow["Tag"] = 0;
                        if (datum.CompareTo(DateTime.Now) > 0) { break; }

                        dt.Rows.Add(_newRow);

                    }
                }
                catch { break; }
            }
            return dt;
        }

        private void speicherParameterblock3003(byte[] rawData, string pathParameterblock)
        {
            // An empty path turns saving off, so the method returns without writing.
            if (pathParameterblock != "")
            {
                string rohdatenText = Encoding.ASCII.GetString(rawData);
                // Takes 17 characters at text offset 1039, removes trailing NULs and keeps the
                // part before the first remaining NUL. A file shorter than 1056 bytes throws at
                // Substring, and doWork records that exception.
                string serialNumberPara = rohdatenText.Substring(1039, 17).TrimEnd('\0').Split('\0').ToList().ElementAt(0);
                // FileMode.Create replaces an earlier block stored under the same serial.
                // FileStream does not create folders, so the target folder must already exist.
                BinaryWriter par = new BinaryWriter(new FileStream(parameterblockPfad(pathParameterblock, serialNumberPara), FileMode.Create, FileAccess.Write));
                for (int i = 0; i <= rawData.Length - 1; i++)
                {
                    if (i >= 1024 && i <= 3071)
                    {
                        par.Write(rawData[i]);
                    }
                }
                par.Close();
            }
        }



        private void speicherParameterblockVARIO(byte[] rawData, string pathParameterblock)
        {
            // Same steps as speicherParameterblock3003, with a longer block and the serial at a
            // different text offset.
            if (pathParameterblock != "")
            {
                string rohdatenText = Encoding.ASCII.GetString(rawData);
                // Takes 24 characters at text offset 1048, so the file must be at least 1072 bytes
                // long.
                string serialNumberPara = rohdatenText.Substring(1048, 24).TrimEnd('\0').Split('\0').ToList().ElementAt(0);
                BinaryWriter par = new BinaryWriter(new FileStream(parameterblockPfad(pathParameterblock, serialNumberPara), FileMode.Create, FileAccess.Write));
                for (int i = 0; i <= rawData.Length - 1; i++)
                {
                    if (i >= 1024 && i <= 8191)
                    {
                        par.Write(rawData[i]);
                    }
                }
                par.Close();
            }


        }

        private void speicherParameterblockSISMAZ(byte[] rawData, string pathParameterblock)
        {
            // Uses the same serial position as speicherParameterblock3003 but writes 3072 bytes,
            // 1024 to 4095.
            if (pathParameterblock != "")
            {
                string rohdatenText = Encoding.ASCII.GetString(rawData);
                string serialNumberPara = rohdatenText.Substring(1039, 17).TrimEnd('\0').Split('\0').ToList().ElementAt(0);
                BinaryWriter par = new BinaryWriter(new FileStream(parameterblockPfad(pathParameterblock, serialNumberPara), FileMode.Create, FileAccess.Write));
                for (int i = 0; i <= rawData.Length - 1; i++)
                {
                    if (i >= 1024 && i <= 4095)
                    {
                        par.Write(rawData[i]);
                    }
                }
                par.Close();
            }
        }

        /// <summary>
        /// Builds pathParameterblock + "\Personal\Para3003\" + serial + ".par". For example, serial
        /// AB12 gives a file named AB12.par in that folder.
        /// </summary>
        private static string parameterblockPfad(string pathParameterblock, string serialNumberPara)
        {
            string ordner = pathParameterblock + "\\Personal\\Para3003\\";
            string datei = ordner + serialNumberPara + ".par";
            string vollerOrdner = Path.GetFullPath(ordner).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // Throws if the serial contains characters not allowed in file names, or if the
            // resolved file does not lie directly in the resolved folder, compared
            // case-insensitively. The callers in doWork turn this exception into analyseError.
            if (serialNumberPara.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || !string.Equals(Path.GetDirectoryName(Path.GetFullPath(datei)), vollerOrdner, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Ungültige Seriennummer im Parameterblock: " + serialNumberPara);
            }
            return datei;
        }
        #endregion
    }

}
