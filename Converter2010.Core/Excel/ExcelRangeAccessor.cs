/*
 * Declares range modes and a contract that turns an ExcelRangeAddress into a DevExpress
 * Spreadsheet range or its worksheet.
 */
using System.Data.OleDb;
using DevExpress.Spreadsheet;

namespace Converter2010.Core.Excel
{
  public enum ExcelRangeMode
  {
    Table,
    Cell,
    Column,
    Columns,
    Unknown,
  }

  public interface IExcelRangeAccessor
  {
    Range GetRange(ExcelRangeAddress excelRangeAddress);

    Worksheet GetSheet(ExcelRangeAddress excelRangeAddress);
  }
}
