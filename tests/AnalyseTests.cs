/*
 * Builds measurement files in each format AnalysiereDatei reads, mostly as byte arrays through the
 * Hilfen helpers, and runs doWork on them. The tests check the device type, the rows of the result
 * table, the two error texts and the parameter block saved under Personal/Para3003. That block is
 * named after the text written into the file, and a name that would leave the folder is refused.
 * The last test covers doWorkMulti, which skips unreadable files and merges the rest by date.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using zalneTo;

namespace elnoroKommunikation.Tests
{
    /// <summary>
    /// AnalysiereDatei.doWork on every format it reads, its error results, the parameter block it
    /// saves and doWorkMulti.
    /// </summary>
    public class AnalyseTests
    {
        /// <summary>
        /// One shared timestamp, so records can be placed seconds apart and their Datum values
        /// compared exactly.
        /// </summary>
        static readonly DateTime Zeit = new DateTime(2024, 3, 4, 8, 0, 5);

        [Fact]
        public void CallerenTextDateGivesOneRowPerLine()
        {
            string datei = Path.Combine(Hilfen.NeuerOrdner(), "messung.txt");

            // The second line's negative first field comes back as direction 1 in the second row.
            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "52;450;1.5;2024-03-04T08:01:10\n-48;1200;2.5;2024-03-04T08:02:20\n");

            Assert.Equal("calleren II", analyse.geräteTyp);
            Assert.Equal(2, analyse.dt.Rows.Count);
            Assert.Equal(1L, analyse.dt.Rows[1]["Richtung"]);
        }

        [Fact]
        public void NeosensCsvSkipsItsHeader()
        {
            string datei = Path.Combine(Hilfen.NeuerOrdner(), "neosens.csv");

            // The header line gives no row, and the dotted time of day is still read as a time.
            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "date;Richtung;Gesamt;Neoklasse1;Neoklasse2\n2024-03-04 08.15.00;0;12;10;2\n2024-03-04 08.30.00;1;7;5;2\n");

            Assert.Equal("neosens", analyse.geräteTyp);
            Assert.Equal(2, analyse.dt.Rows.Count);
            Assert.Equal(new DateTime(2024, 3, 4, 8, 15, 0), analyse.dt.Rows[0]["Datum"]);
            Assert.Equal(7L, analyse.dt.Rows[1]["Gesamt"]);
        }

        [Fact]
        public void VcxReadsTheSpdElementsAfterTheFirst()
        {
            string datei = Path.Combine(Hilfen.NeuerOrdner(), "messung.vcx");

            // The first spd element is skipped. 52.4 and -47.6 come back as 52 and 48, with the
            // minus sign turned into direction 1.
            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "<?xml version=\"1.0\"?>\n<messung>\n<spd v=\"30\" t=\"2024-03-04T08:00:00\"/>\n<spd v=\"52.4\" t=\"2024-03-04T08:00:05\"/>\n<spd v=\"-47.6\" t=\"2024-03-04T08:00:09\"/>\n</messung>\n");

            Assert.Equal("mivirel3003", analyse.geräteTyp);
            Assert.Equal(new[] { 52L, 48L }, Hilfen.Spalte(analyse.dt, "Geschwindigkeit"));
            Assert.Equal(1L, analyse.dt.Rows[1]["Richtung"]);
            Assert.Equal(new DateTime(2024, 3, 4, 8, 0, 9), analyse.dt.Rows[1]["Datum"]);
        }

        [Fact]
        public void Mivirel3003VtfDecodesItsRecordsAndSavesTheBlock()
        {
            string ordner = Hilfen.NeuerOrdner();
            // Records sit 10 bytes apart from offset 5120, so a 5170-byte file holds five of them.
            byte[] datei = Hilfen.Vtf("MIVIREL_3003", 5170);
            Hilfen.Schreibe(datei, 1039, "SN3003");
            Hilfen.Satz3003(datei, 5120, 523, 258, Zeit);
            Hilfen.Satz3003(datei, 5130, -100, 7, Zeit.AddSeconds(5));
            Hilfen.Satz3003(datei, 5140, 500, 9, new DateTime(2099, 1, 1));
            Hilfen.Satz3003(datei, 5150, -15, 9, Zeit.AddSeconds(9));
            Hilfen.Satz3003(datei, 5160, 0, 9, Zeit.AddSeconds(12));

            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "messung.vtf", ordner);

            // Sign means direction and the tenths are cut off; the future record and the zero
            // speed are left out.
            Assert.Equal("mivirel3003 vtf", analyse.geräteTyp);
            // Trace: 523 gives 52 in direction 0, -100 gives 10 in direction 1, and -15 gives 1 in
            // direction 1, while the records with 500 and 0 give no row.
            Assert.Equal(new[] { 52L, 10L, 1L }, Hilfen.Spalte(analyse.dt, "Geschwindigkeit"));
            Assert.Equal(new[] { 0L, 1L, 1L }, Hilfen.Spalte(analyse.dt, "Richtung"));
            // The third argument of Satz3003 comes back unchanged as Abstand.
            Assert.Equal(258.0, Convert.ToDouble(analyse.dt.Rows[0]["Abstand"]));
            Assert.Equal(Zeit, analyse.dt.Rows[0]["Datum"]);
            // The block is the 2048 bytes after the first 1024. It is written to disk as
            // "SN3003.par", using the text placed at 1039, and it is also returned in the result.
            Assert.Equal(datei.Skip(1024).Take(2048), File.ReadAllBytes(Path.Combine(ordner, "Personal", "Para3003", "SN3003.par")));
            Assert.Equal(datei.Skip(1024).Take(2048), analyse.parameterblock);
        }

        [Fact]
        public void SisvarioVtfSavesItsBlockWithOrWithoutMeasurements()
        {
            string ordner = Hilfen.NeuerOrdner();
            byte[] datei = Hilfen.Vtf("SISVARIO", 10250);
            Hilfen.Schreibe(datei, 1048, "VARIO-7");
            datei[5120] = 1;
            // Here the block spans 7168 bytes from 1024, and the record follows at 10240. 612
            // comes back as 61.
            Hilfen.Satz3003(datei, 10240, 612, 30, Zeit);

            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "messung.vtf", ordner);
            // The same bytes cut before the record hold only the block. The result is then
            // "Parameterblock", and the block is saved under the same name again.
            CreateJsonFileanalysis nurBlock = Hilfen.Analysiere(datei.Take(10240).ToArray(), "block.vtf", ordner);

            Assert.Equal("mivirel3003 vtf", analyse.geräteTyp);
            Assert.Equal(61L, analyse.dt.Rows[0]["Geschwindigkeit"]);
            Assert.Equal("Parameterblock", nurBlock.analyseErgebnis);
            Assert.Equal(datei.Skip(1024).Take(7168), File.ReadAllBytes(Path.Combine(ordner, "Personal", "Para3003", "VARIO-7.par")));
        }

        [Fact]
        public void SismazVtfMovesPastAnEmptyBlockToItsRecords()
        {
            string ordner = Hilfen.NeuerOrdner();
            // This layout has a 3072-byte block, and its record sits at 12288. -377 comes back as
            // 37 in direction 1.
            byte[] datei = Hilfen.Vtf("SISMAZ", 12298);
            Hilfen.Schreibe(datei, 1039, "MAZ-1");
            datei[4000] = 7;
            Hilfen.Satz3003(datei, 12288, -377, 30, Zeit);
            // A 6144-byte file holds no record, only the block.
            byte[] nurBlock = Hilfen.Vtf("SISMAZ", 6144);
            Hilfen.Schreibe(nurBlock, 1039, "MAZ-2");

            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "messung.vtf", ordner);

            Assert.Equal("mivirel3003 vtf", analyse.geräteTyp);
            Assert.Equal(37L, analyse.dt.Rows[0]["Geschwindigkeit"]);
            Assert.Equal(datei.Skip(1024).Take(3072), File.ReadAllBytes(Path.Combine(ordner, "Personal", "Para3003", "MAZ-1.par")));
            Assert.Equal(datei.Skip(1024).Take(3072), analyse.parameterblock);
            // A file that only holds the block saves it in the same layout.
            Assert.Equal("Parameterblock", Hilfen.Analysiere(nurBlock, "block.vtf", ordner).analyseErgebnis);
            Assert.Equal(nurBlock.Skip(1024).Take(3072), File.ReadAllBytes(Path.Combine(ordner, "Personal", "Para3003", "MAZ-2.par")));
        }

        [Fact]
        public void Calleren2VtfReadsLittleEndianLengthAndHoldTime()
        {
            // Calleren records are 12 bytes apart from offset 2048, so 2072 bytes hold two.
            byte[] datei = Hilfen.Vtf("CALLEREN_2", 2072);
            Hilfen.SatzCalleren(datei, 2048, 60, 0, 450, 1234, Zeit);
            Hilfen.SatzCalleren(datei, 2060, 3, 5, 800, 100, Zeit.AddSeconds(4));

            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "messung.vtf");

            Assert.Equal("calleren II vtf", analyse.geräteTyp);
            Assert.Equal(new[] { 450L, 800L }, Hilfen.Spalte(analyse.dt, "Laenge"));
            // The stored 1234 comes back as 12.34, a division by 100.
            Assert.Equal(12.34, Convert.ToDouble(analyse.dt.Rows[0]["Abstand"]), 3);
            // 3 - 5 is negative, so one more is taken off: direction 1 at 3 km/h.
            Assert.Equal(3L, analyse.dt.Rows[1]["Geschwindigkeit"]);
            Assert.Equal(1L, analyse.dt.Rows[1]["Richtung"]);
        }

        [Fact]
        public void FalcontrackVtfGivesEachSpeedTheDateOfItsDatagram()
        {
            // The speeds are written high byte first as four 16-bit values from 1032, after the 4
            // set at 1031. Two datagrams follow 7 bytes apart.
            byte[] datei = Hilfen.Vtf("FMT_FALCONTRACK_M", 1054);
            datei[1031] = 4;
            short[] geschwindigkeiten = { 50, 0, -60, 70 };
            for (int i = 0; i < 4; i++)
            {
                datei[1032 + 2 * i] = (byte)(geschwindigkeiten[i] >> 8);
                datei[1033 + 2 * i] = (byte)geschwindigkeiten[i];
            }
            Hilfen.Datagramm(datei, 1040, 2, new DateTime(2024, 3, 4, 10, 0, 0));
            Hilfen.Datagramm(datei, 1047, 4, new DateTime(2024, 3, 4, 10, 1, 0));

            CreateJsonFileanalysis analyse = Hilfen.Analysiere(datei, "messung.vtf");

            Assert.Equal("mivirel 3002", analyse.geräteTyp);
            // The zero speed gives no row, and -60 comes back as 60 in direction 1.
            Assert.Equal(new[] { 50L, 60L, 70L }, Hilfen.Spalte(analyse.dt, "Geschwindigkeit"));
            Assert.Equal(new[] { 0L, 1L, 0L }, Hilfen.Spalte(analyse.dt, "Richtung"));
            // The row for 70 gets a time one second before the second datagram's minute.
            Assert.Equal(new DateTime(2024, 3, 4, 10, 0, 59), analyse.dt.Rows[2]["Datum"]);
        }

        /// <summary>
        /// Files without a known header and with the neutral name "messung.dat" make the analysis
        /// try each format in turn. Each row gives a label, the bytes, the expected type and the
        /// expected row count.
        /// </summary>
        public static TheoryData<string, byte[], string, int> AndereDateien()
        {
            byte[] viasis = new byte[21];
            viasis[3] = 3;
            viasis[4] = 40;
            viasis[6] = 55;
            Hilfen.Datagramm(viasis, 7, 1, new DateTime(2024, 3, 4, 11, 0, 0));
            Hilfen.Datagramm(viasis, 14, 3, new DateTime(2024, 3, 4, 11, 1, 0));
            byte[] calleren = new byte[24];
            Hilfen.SatzCalleren(calleren, 0, 60, 0, 450, 150, Zeit);
            Hilfen.SatzCalleren(calleren, 12, 44, 0, 460, 150, Zeit.AddSeconds(3));
            return new TheoryData<string, byte[], string, int>
            {
                { "viasis binary", viasis, "mivirel 3002", 2 },
                { "viasis text", System.Text.Encoding.ASCII.GetBytes(" 40; 0; 55;\n\n1;2024-03-04T11:00:00\n3;2024-03-04T11:01:00\n"), "mivirel 3002", 2 },
                { "calleren binary", calleren, "calleren II", 2 },
                { "mivirel3003 text", System.Text.Encoding.ASCII.GetBytes("52;3.5;2024-03-04T08:00:05\n-61;1.2;2024-03-04T08:00:09\n"), "mivirel3003", 2 },
            };
        }

        [Theory]
        [MemberData(nameof(AndereDateien))]
        public void OtherFilesAreTriedInTurn(string form, byte[] daten, string geräteTyp, int zeilen)
        {
            CreateJsonFileanalysis analyse = Hilfen.Analysiere(daten, "messung.dat");

            // The label is the assertion message, so a failing row names its format.
            Assert.True(geräteTyp == analyse.geräteTyp, form);
            Assert.Equal(zeilen, analyse.dt.Rows.Count);
        }

        [Fact]
        public void ErrorResultsTellFormatFromMissingMeasurements()
        {
            byte[] ohneKopf = Hilfen.Vtf("SISVARIO", 64);
            // Writing at offset 0 replaces the header name, giving "Fehler Datenformat". A known
            // CALLEREN_2 header with no records instead gives "Fehler Messdaten".
            Hilfen.Schreibe(ohneKopf, 0, "VIA_OTHER_FILE__");

            Assert.Equal("Fehler Datenformat", Hilfen.Analysiere(ohneKopf, "messung.vtf").analyseErgebnis);
            Assert.Equal("Fehler Messdaten", Hilfen.Analysiere(Hilfen.Vtf("CALLEREN_2", 2072), "messung.vtf").analyseErgebnis);
        }

        [Fact]
        public void SerialNumberLeavingTheFolderIsRefused()
        {
            string ordner = Hilfen.NeuerOrdner();
            byte[] vario = Hilfen.Vtf("SISVARIO", 10250);
            // Both serial numbers hold ".." segments, so the block file would land outside
            // Para3003.
            Hilfen.Schreibe(vario, 1048, "../../block");
            vario[5120] = 1;
            Hilfen.Satz3003(vario, 10240, 612, 30, Zeit);
            byte[] mivirel = Hilfen.Vtf("MIVIREL_3003", 5130);
            Hilfen.Schreibe(mivirel, 1039, "../block");
            Hilfen.Satz3003(mivirel, 5120, 612, 30, Zeit);

            // The measurements still come back, only the block is not saved.
            Assert.Equal(1, Hilfen.Analysiere(vario, "messung.vtf", ordner).dt.Rows.Count);
            Assert.Equal(1, Hilfen.Analysiere(mivirel, "messung.vtf", ordner).dt.Rows.Count);
            // The search covers every subfolder, so a block written anywhere under the folder
            // would fail the test.
            Assert.Empty(Directory.GetFiles(ordner, "*.par", SearchOption.AllDirectories));
        }

        [Fact]
        public void DoWorkMultiMergesFilesOfTheFirstTypeByDate()
        {
            string ordner = Hilfen.NeuerOrdner();
            string später = Path.Combine(ordner, "a.txt"), früher = Path.Combine(ordner, "b.txt"), andere = Path.Combine(ordner, "c.txt");
            string einzeilig = Path.Combine(ordner, "kopf.vtf"), block = Path.Combine(ordner, "block.vtf");
            // später and früher are Calleren text lines. andere has the three-field Mivirel text
            // layout.
            File.WriteAllText(später, "52;450;1.5;2024-03-05T08:00:00\n50;450;1.5;2024-03-05T09:00:00\n");
            File.WriteAllText(früher, "41;450;1.5;2024-03-04T08:00:00\n");
            File.WriteAllText(andere, "52;3.5;2024-03-03T08:00:05\n");
            // A file whose analysis throws, and one with only a parameter block, are skipped.
            File.WriteAllText(einzeilig, "VIA_TRAFFIC_FILE");
            File.WriteAllBytes(block, Hilfen.Vtf("SISVARIO", 10240));

            // einzeilig and block are skipped, and the first readable file sets the type to
            // "calleren II". andere is of another type and gives no rows. The rest is ordered by
            // date, so früher's 41 comes before später's 52 and 50.
            CreateJsonFileanalysis analyse = JsonConvert.DeserializeObject<CreateJsonFileanalysis>(new AnalysiereDatei().doWorkMulti(new[] { einzeilig, block, später, früher, andere }, "", 1));

            Assert.Equal("calleren II", analyse.geräteTyp);
            Assert.Equal(new[] { 41L, 52L, 50L }, Hilfen.Spalte(analyse.dt, "Geschwindigkeit"));
        }
    }
}
