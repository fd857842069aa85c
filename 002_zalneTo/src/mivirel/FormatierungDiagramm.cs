/*
 * Applies a fixed landscape A4 page layout to a chart worksheet. The print area and a page break
 * are derived from static start values, and the first column and row get the same size as on the
 * table sheets.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System.Linq;

namespace zalneTo.mivirel
{
    public class FormatierungDiagramm
    {
        private static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
        private static int ersteSpalte = 1;
        private static int ersteZeile = 2;

        /// <summary>
        /// With ersteSpalte 1 and ersteZeile 2, the print area runs from B2 to N37, N being index
        /// 13 of the letter array.
        /// </summary>
        private static string druckbereichstart = alpha.ElementAt(ersteSpalte).ToString() + ersteZeile.ToString();
        private static string druckbereichende = alpha.ElementAt(ersteSpalte + 12).ToString() + (ersteZeile + 35).ToString();

        public ExcelWorksheet generalSettings(ExcelWorksheet sheet)
        {
            sheet.PrinterSettings.Orientation = eOrientation.Landscape;
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.BottomMargin = 0;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            sheet.PrinterSettings.PrintArea = sheet.Cells[druckbereichstart + ":" + druckbereichende];
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;

            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;

            sheet.Row(1).Height = 78;
            
            // Columns 8 to 12, that is H to L, get a fixed width and centred text.
            for (int i = ersteSpalte + 7; i <= ersteSpalte + 11; i++)
            {
                sheet.Column(i).Width = 14;
                sheet.Column(i).Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            }
            sheet.Row(ersteZeile + 35).PageBreak = true;
            return sheet;
        }


    }
}
