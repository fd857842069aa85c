using System;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using Xunit;
using zalneTo;

namespace elnoroKommunikation.Tests
{
    public class AnalyseTests
    {
        [Fact]
        public void CallerenTextDateGivesOneRowPerLine()
        {
            string datei = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(datei, "52;450;1.5;2024-03-04T08:01:10\n-48;1200;2.5;2024-03-04T08:02:20\n");
            byte[] daten = File.ReadAllBytes(datei);

            CreateJsonFileanalysis analyse = JsonConvert.DeserializeObject<CreateJsonFileanalysis>(new AnalysiereDatei().doWork(daten, datei, "", 1));

            Assert.Equal("calleren II", analyse.geräteTyp);
            Assert.Equal(2, analyse.dt.Rows.Count);
        }
    }
}
