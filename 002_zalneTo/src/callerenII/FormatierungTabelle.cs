/*
 * Applies page setup and fixed table styling to EPPlus worksheets, with one method per report
 * layout: a general table, raw data, peak values, frequency and an overview sheet. Each method
 * receives the sheet and the last data row count `letzteZeile`, derives the print area and styled
 * ranges from that count, sets A4 paper with 0.2 margins, and returns the same sheet instance so
 * calls can be chained. The methods share no state and can be called in any order after the
 * sheet's content is laid out. Column A is made 40 wide and row 1 78 high in every layout.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Linq;

namespace zalneTo.callerenII
{
    public class FormatierungTabelle
    {
        public ExcelWorksheet generalSettings(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            // The print area starts at row 1 in column B, so column A is not printed; with
            // letzteZeile = 20 it covers B1:I22.
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile + 2, 9];
            sheet.PrinterSettings.Scale = 95;

            // Alignment uses the same range as the print area, so every printed cell is centred.
            sheet.Cells[1, 2, letzteZeile + 2, 9].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            
            sheet.Column(2).Width = 20;
            for (int i = 3; i <= 9; i++)
            {
                sheet.Column(i).Width = 12;
            }
            //Remove Gridlines
            sheet.View.ShowGridLines = false;
            // Column A and row 1 get the same fixed sizes in every method of this class.
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            return sheet;
        }

        /// <summary>
        /// Same as generalSettings but one column narrower (B to H), with the data columns widened
        /// to 15.
        /// </summary>
        public ExcelWorksheet generalSettingsRohdaten(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            // With letzteZeile = 20 the print area is B1:H22.
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile + 2, 8];
            sheet.PrinterSettings.Scale = 95;

            sheet.Cells[1, 2, letzteZeile + 2, 8].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            
            sheet.Column(2).Width = 20;
            for (int i = 3; i <= 8; i++)
            {
                sheet.Column(i).Width = 15;
            }
            //Remove Gridlines
            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            return sheet;
        }

        /// <summary>
        /// Peak-value layout in landscape: the data spans two blocks, so row ranges are derived
        /// from letzteZeile * 2.
        /// </summary>
        public ExcelWorksheet generalSettingsSpitzenwert(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;
            sheet.PrinterSettings.Orientation = eOrientation.Landscape;
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            // The print area reaches one row past the centred range; for letzteZeile = 5 it is
            // B1:I18, while alignment stops at row 17.
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile * 2 + 8, 9];
            sheet.PrinterSettings.Scale = 95;

            sheet.Cells[1, 2, letzteZeile * 2 + 7, 9].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            
            sheet.Column(2).Width = 30;
            for (int i = 3; i <= 9; i++)
            {
                sheet.Column(i).Width = 12;
            }
            sheet.Cells["E3:E3"].Style.Font.Bold = true;
            sheet.Cells["E" + (letzteZeile + 6).ToString() + ":E" + (letzteZeile + 6).ToString()].Style.Font.Bold = true;
            sheet.Cells["I4:I" + (letzteZeile * 2 + 7).ToString()].Style.Font.Bold = true;
            // The medium and hair borders below use fixed rows 4 to 15, so they do not move with
            // letzteZeile; the blocks framed are rows 4–7, 9–10 and 12–14.
            sheet.Cells[4, 2, 7, 9].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[4, 2, 7, 9].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[9, 2, 10, 9].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[9, 2, 10, 9].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[12, 2, 14, 9].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[12, 2, 14, 9].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            // Hair top borders on single rows are set after the medium ones, so on rows 4, 9 and
            // 12 the hair style replaces the medium top edge.
            sheet.Cells[4, 2, 4, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[5, 2, 5, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[8, 2, 8, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[9, 2, 9, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[11, 2, 11, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[12, 2, 12, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[15, 2, 15, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 2, 7, 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 3, 7, 3].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 9, 7, 9].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            sheet.Cells[9, 2, 10, 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[9, 3, 10, 3].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[9, 9, 10, 9].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            sheet.Cells[12, 2, 14, 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[12, 3, 14, 3].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[12, 9, 14, 9].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            //Remove Gridlines
            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            return sheet;
        }

        /// <summary>
        /// Frequency layout in portrait with two stacked blocks: the first spans rows 4 to
        /// letzteZeile + 4, the second rows letzteZeile + 7 to letzteZeile * 2 + 7.
        /// </summary>
        public ExcelWorksheet generalSettingsHäufigkeit(ExcelWorksheet sheet, int letzteZeile)
        {
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;
            sheet.PrinterSettings.Orientation = eOrientation.Portrait;
            sheet.PrinterSettings.LeftMargin = 0.2m;
            sheet.PrinterSettings.RightMargin = 0.2m;
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            // For letzteZeile = 10 the blocks are rows 4–14 and 17–27, and the print area is
            // B1:I28.
            sheet.PrinterSettings.PrintArea = sheet.Cells[1, 2, letzteZeile * 2 + 8, 9];
            sheet.PrinterSettings.Scale = 95;

            sheet.Cells[1, 2, letzteZeile * 2 + 7, 9].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            
            sheet.Column(2).Width = 20;
            for (int i = 3; i <= 9; i++)
            {
                sheet.Column(i).Width = 12;
            }
            // Only the second block's data rows get two decimals; with letzteZeile = 10 that is
            // C18:I27.
            sheet.Cells["C" + (letzteZeile + 8).ToString() + ":I" + (letzteZeile * 2 + 7).ToString()].Style.Numberformat.Format = "0.00";
            sheet.Cells["E3:E3"].Style.Font.Bold = true;
            sheet.Cells["E" + (letzteZeile + 6).ToString() + ":E" + (letzteZeile + 6).ToString()].Style.Font.Bold = true;
            sheet.Cells["I4:I" + (letzteZeile * 2 + 7).ToString()].Style.Font.Bold = true;
            // Bolds the last row of the first block through the second block's heading row, and
            // the final row of the second block.
            sheet.Cells["B" + (letzteZeile + 4).ToString() + ":I" + (letzteZeile + 6).ToString()].Style.Font.Bold = true;
            sheet.Cells["B" + (letzteZeile * 2 + 7).ToString() + ":I" + (letzteZeile * 2 + 7).ToString()].Style.Font.Bold = true;
            // Medium top and left borders frame both blocks; the hair borders set afterwards on
            // rows 4, letzteZeile + 7 and letzteZeile + 8 replace the medium top edges there.
            sheet.Cells[4, 2, letzteZeile + 4, 9].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[4, 2, letzteZeile + 4, 9].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[letzteZeile + 7, 2, letzteZeile * 2 + 7, 9].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            sheet.Cells[letzteZeile + 7, 2, letzteZeile * 2 + 7, 9].Style.Border.Left.Style = ExcelBorderStyle.Medium;
            sheet.Cells[4, 2, 4, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[5, 2, 5, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 5, 2, letzteZeile + 5, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 2, letzteZeile + 4, 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 3, letzteZeile + 4, 3].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[4, 9, letzteZeile + 4, 9].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 7, 2, letzteZeile + 7, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 8, 2, letzteZeile + 8, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile * 2 + 8, 2, letzteZeile * 2 + 8, 9].Style.Border.Top.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 7, 2, letzteZeile * 2 + 7, 2].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 7, 3, letzteZeile * 2 + 7, 3].Style.Border.Left.Style = ExcelBorderStyle.Hair;
            sheet.Cells[letzteZeile + 7, 9, letzteZeile * 2 + 7, 9].Style.Border.Right.Style = ExcelBorderStyle.Hair;
            //Remove Gridlines
            sheet.View.ShowGridLines = false;
            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            return sheet;
        }

        /// <summary>
        /// Overview layout in landscape at 35 % scale, printing columns B to Z and inserting page
        /// breaks at a fixed row pitch.
        /// </summary>
        public ExcelWorksheet generalSettingsÜbersichtstabelle(ExcelWorksheet sheet, int letzteZeile)
        {
            #region Gernerelle Einstellungen Sheet
            // The first cell is letter index 1 ('B') in row 1, and the last is index 25 ('Z') in
            // row letzteZeile * 7 + 2; for letzteZeile = 4 the area is B1:Z30.
            char[] buchstaben = "ABCDEFGHIJKLMNOPQRSTUVQXYZ".ToCharArray();
            int int1 = 1;
            int int2 = 1;

            string printArea1 = buchstaben.ElementAt(int1).ToString() + (int2).ToString();
            string printArea2 = buchstaben.ElementAt(int1 + 24).ToString() + (letzteZeile * 7 + 2).ToString();


            sheet.PrinterSettings.Orientation = eOrientation.Landscape;
            // Top and bottom margins are zero here, unlike the other layouts.
            sheet.PrinterSettings.LeftMargin = ((decimal)0.2);
            sheet.PrinterSettings.RightMargin = ((decimal)0.2);
            sheet.PrinterSettings.TopMargin = ((decimal)0.0);
            sheet.PrinterSettings.BottomMargin = ((decimal)0.0);
            sheet.PrinterSettings.PaperSize = ePaperSize.A4;
            sheet.PrinterSettings.PrintArea = sheet.Cells[printArea1 + ":" + printArea2];

            sheet.PrinterSettings.Scale = 35;
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;

            sheet.Column(1).Width = 40;
            sheet.Row(1).Height = 78;
            // Columns B to W are widened to 16; columns X to Z keep their default width although
            // they are printed.
            for (int i = 2; i <= 23; i++)
            {
                sheet.Column(i).Width = 16;
            }
            #endregion
            //PageBreak
            sheet.PrinterSettings.HorizontalCentered = true;
            sheet.PrinterSettings.VerticalCentered = true;
            // The first break follows row 52, and further breaks follow every 49 rows.
            sheet.Row(52).PageBreak = true;
            // Integer division sets the loop count; for letzteZeile = 14 the loop runs for i = 0,
            // 1 and 2 and breaks after rows 101, 150 and 199.
            for (int i = 0; i <= (letzteZeile / 7); i++)
            {
                sheet.Row(52 + i * 49 + 49).PageBreak = true;
            }
            return sheet;
        }
    }
}
