/*
 * Holds page and column layout for three kinds of table sheet: the two-column speed table, the
 * interval overview and the per-day speed-class overview. Each method sets A4 margins, a print
 * area sized from the row or block count it is given, and column widths. Each returns the same
 * sheet so callers can reassign it.
 */
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace zalneTo.mivirel
{
    public class FormatierungTabelle
    {/// <summary>
     /// Um das Sheet einzurichten
     /// </summary>
        public ExcelWorksheet generalSettings(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            // letzteZeile is the number of data rows and data starts at row 3, so row letzteZeile
            // + 2 is the last one; the area spans columns B to H.
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile + 2, 8];    

            sheet.Cells[1, 2, letzteZeile + 2, 8].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

            sheet.Column(2).Width = 20;
            sheet.Column(3).Width = 17;
            sheet.Column(4).Width = 17;
            for (int i = 5; i <= 8; i++)
            {
                sheet.Column(i).Width = 11;

            }

            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;

            return sheet;
        }

        public ExcelWorksheet generalSettingsÜbersichtstabelle(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.Orientation = eOrientation.Landscape;

            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.BottomMargin = 0;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            sheet.PrinterSettings.Scale = 70;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile + 2, 9];
            sheet.PrinterSettings.HorizontalCentered = true;

            sheet.View.ShowGridLines = false;
          
            sheet.Cells[1, 2, letzteZeile + 2, 9].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            for (int i = 2; i <= 6; i++)
            {
                        sheet.Column(i).Width = 32;
            }
            for (int i = 7; i <= 9; i++)
            {
                sheet.Column(i).Width = 12;
            }

            return sheet;
        }
        public ExcelWorksheet generalSettingsÜbersichtstabelleGeschwindigkeit(ExcelWorksheet sheet, int letzteZeile)
        {

            char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
            int ersteSpalte = 1;
            int ersteZeile = 1;
            //EINSTELLUNG PRINT RANGE
            string druckbereichstart = alpha.ElementAt(ersteSpalte).ToString() + ersteZeile.ToString();
            // Here letzteZeile counts day blocks of seven rows. With 3 blocks the area ends at
            // AC23, the bottom of the third block (rows 18 to 23), and AC is the column whose left
            // border closes each block.
            string druckbereichende = "AC" + (letzteZeile * 7 + 2).ToString();

            sheet.PrinterSettings.Orientation = eOrientation.Landscape;

            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.TopMargin = 0;
            sheet.PrinterSettings.BottomMargin = 0;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            sheet.PrinterSettings.PrintArea = sheet.Cells[druckbereichstart + ":" + druckbereichende];
            sheet.PrinterSettings.Scale = 35;
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;

            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;

            for (int i = 2; i <= 23; i++)
            {
                sheet.Column(i).Width = 16;

            }

            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;

            // Page breaks fall after row 51 and then every 49 rows. The loop runs letzteZeile / 7
            // + 1 times with integer division, so 3 blocks give only the extra break at row 100.
            sheet.Row(51).PageBreak = true;

            //ROW PAGEBREAK
            for (int i = 0; i <= letzteZeile / 7; i++)
            {
                sheet.Row(51 + i * 49 + 49).PageBreak = true;
            }

            return sheet;

        }
    }
}
