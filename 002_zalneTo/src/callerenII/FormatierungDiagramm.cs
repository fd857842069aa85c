/*
 * Applies a fixed landscape A4 print setup and sheet sizing to a chart worksheet and returns the
 * same sheet. The print area is computed once in static fields from the letter table: column index
 * 1 gives B, index 13 gives N, and rows 2 to 38 give B2:N38. It also hides gridlines, sets widths
 * and heights for the first column and row and for columns J to M, and adds a page break at row
 * 38.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Linq;

namespace zalneTo.callerenII
{
    public class FormatierungDiagramm
    {
        private static char[] alpha = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
        private static int ersteSpalte = 1, ersteZeile = 2;
        /// <summary>
        /// Static initializers run in textual order, so ersteSpalte and ersteZeile are already set
        /// when these strings are built.
        /// </summary>
        private static string druckbereichstart = alpha.ElementAt(ersteSpalte).ToString() + ersteZeile.ToString();
        private static string druckbereichende = alpha.ElementAt(ersteSpalte + 12).ToString() + (ersteZeile + 36).ToString();

        public ExcelWorksheet generalSettings(ExcelWorksheet sheet)
        {
            sheet.PrinterSettings.Orientation = OfficeOpenXml.eOrientation.Landscape;
            sheet.PrinterSettings.LeftMargin = (decimal)0.2;
            sheet.PrinterSettings.RightMargin = (decimal)0.2;
            sheet.PrinterSettings.TopMargin = 0;
            sheet.PrinterSettings.BottomMargin = 0;
            sheet.PrinterSettings.PaperSize = OfficeOpenXml.ePaperSize.A4;
            sheet.PrinterSettings.PrintArea = sheet.Cells[druckbereichstart + ":" + druckbereichende];
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;

            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;

            // Centres rows 27 to 33 in columns J to M, the same columns the loop below widens to
            // 14.
            sheet.Cells[27, ersteSpalte + 9, 33, ersteSpalte + 12].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            for (int i = ersteSpalte + 9; i <= ersteSpalte + 12; i++)
            {
                sheet.Column(i).Width = 14;
            }
            // A page break at row 38, the last row of the print area.
            sheet.Row(ersteZeile + 36).PageBreak = true;   

            return sheet;
        }
      

        
    }

   
}
