/*
 * Writes throwaway workbooks into a shared temp folder for the tests. Every sheet repeats the same
 * rows, changed per sheet so that the sheets can be told apart.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Converter2010.Tests
{
    /// <summary>
    /// Small workbooks written with NPOI for the tests: a header row, then one row per record.
    /// </summary>
    internal static class Workbooks
    {
        public static string Create(string extension, params object[][] rows)
        {
            return CreateSheets(extension, new[] { "Sheet1" }, rows);
        }

        public static string CreateSheets(string extension, string[] sheetNames, params object[][] rows)
        {
            string dir = Path.Combine(Path.GetTempPath(), "conv2010tests");
            Directory.CreateDirectory(dir);
            string fileName = Path.Combine(dir, Guid.NewGuid().ToString("N") + extension);
            // ".xls" gets the binary HSSF format. Any other extension gets XSSF.
            IWorkbook workbook = extension == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            for (int s = 0; s < sheetNames.Length; s++)
            {
                ISheet sheet = workbook.CreateSheet(sheetNames[s]);
                for (int r = 0; r < rows.Length; r++)
                {
                    IRow row = sheet.CreateRow(r);
                    for (int c = 0; c < rows[r].Length; c++)
                    {
                        object value = rows[r][c];
                        // On sheet s, numbers are shifted by s × 100 and text gets "#s" appended,
                        // except on the first sheet. For example, 1 on the third sheet (s = 2)
                        // becomes 201 and "A" becomes "A#2". A null leaves no cell.
                        if (value is double || value is int)
                            row.CreateCell(c).SetCellValue(Convert.ToDouble(value) + s * 100);
                        else if (value != null)
                            row.CreateCell(c).SetCellValue(value + (s > 0 ? "#" + s : ""));
                    }
                }
            }
            // File.Create replaces any existing file, though each name here is a fresh GUID.
            using (var stream = File.Create(fileName))
                workbook.Write(stream);
            return fileName;
        }
    }
}
