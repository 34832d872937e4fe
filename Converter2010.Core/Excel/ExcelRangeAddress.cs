/*
 * A value type that describes an Excel range on a named sheet by its top-left and bottom-right
 * cell names, plus an optional base cell and a range mode. Both constructors pass through one
 * initializer that rejects null names. The column helpers drop the row digits from a cell name and
 * turn the letters into a number with RangeName.GetColumnNumber, so the base cell index is
 * measured from the range's first column. Equality, hashing and ToString use only the four names
 * and ignore RangeMode.
 */
#region Using Directives

using System;
using System.Text;
using System.Text.RegularExpressions;
using priledor.common.Interop.Excel;

#endregion

namespace Converter2010.Core.Excel
{
    public struct ExcelRangeAddress : IEquatable<ExcelRangeAddress>
    {
        /// <summary>
        /// All four names are empty, so IsTable is false and GetBaseCellIndex returns -1.
        /// </summary>
        public static readonly ExcelRangeAddress Empty = new ExcelRangeAddress("", "", "", "");

        #region Constructors

        public ExcelRangeAddress(string sheetName,
                                string topLeftCellName,
                                string bottomRightCellName,
                                string baseCellName,
                                  ExcelRangeMode excelRangeMode)
            : this()
        {
            // The : this() initializer first sets every field to its default, which a struct
            // constructor needs before it may call an instance method.
            this.InitExcelRangeAddress(sheetName, topLeftCellName, bottomRightCellName, baseCellName, excelRangeMode);
        }

        public ExcelRangeAddress(string sheetName,
                                 string topLeftCellName,
                                 string bottomRightCellName,
                                 string baseCellName)
            : this()
        {
            // A range created without a mode gets ExcelRangeMode.Unknown.
            this.InitExcelRangeAddress(sheetName, topLeftCellName, bottomRightCellName, baseCellName, ExcelRangeMode.Unknown);
        }


        #endregion

        private void InitExcelRangeAddress(string sheetName,
                                         string topLeftCellName,
                                         string bottomRightCellName,
                                         string baseCellName,
                                           ExcelRangeMode excelRangeMode)
        {
            // Only null is rejected here; empty strings are accepted, as Empty shows.
            if (sheetName == null) throw new ArgumentNullException("sheetName");
            if (topLeftCellName == null) throw new ArgumentNullException("topLeftName");
            if (bottomRightCellName == null) throw new ArgumentNullException("bottomRightName");
            if (baseCellName == null) throw new ArgumentNullException("baseCellName");

            SheetName = sheetName;
            TopLeftCellName = topLeftCellName;
            BottomRightCellName = bottomRightCellName;
            BaseCellName = baseCellName;
            RangeMode = excelRangeMode;

        }

        #region Properties

        public string SheetName { get; set; }

        public string TopLeftCellName { get; set; }

        public string BottomRightCellName { get; set; }

        public string BaseCellName { get; set; }

        public ExcelRangeMode RangeMode { get; set; }

        public string RangeName
        {
            get
            {
                // This gives "A1:C5" for a multi-cell range and just "A1" for a single cell.
                return IsTable() ? TopLeftCellName + ":" + BottomRightCellName : TopLeftCellName;
            }
        }

        #endregion

        #region Public methods

        public int GetAbsoluteColumnOffset()
        {
            // Splitting on any digit keeps the letters before the first digit, so "C5" becomes
            // "C". One is subtracted from the number returned for those letters.
            return priledor.common.Interop.Excel.RangeName.GetColumnNumber(Regex.Split(TopLeftCellName, @"\d")[0]) - 1;
        }

        public int GetLastColumnIndex()
        {
            // Unlike GetAbsoluteColumnOffset, one is not subtracted here.
            return priledor.common.Interop.Excel.RangeName.GetColumnNumber(Regex.Split(BottomRightCellName, @"\d")[0]);
        }

        public int GetBaseCellIndex()
        {
            // An empty base cell name means there is no base cell and returns -1.
            if (BaseCellName.Length == 0) return -1;

            int absoluteColumnOffset = GetAbsoluteColumnOffset();
            int absoluteColumnBaseCellColumn = priledor.common.Interop.Excel.RangeName.GetColumnNumber(Regex.Split(BaseCellName, @"\d")[0]) - 1;
            // Both column numbers are reduced by one, so the result is the base column minus the
            // first column. For a range starting in column B with base cell D7, this is the number
            // for D minus the number for B.
            int relativeColumnBaseCellColumn = absoluteColumnBaseCellColumn - absoluteColumnOffset;

            return relativeColumnBaseCellColumn;
        }

        public bool IsTable()
        {
            // The comparison is ordinal and case-sensitive, so "a1" and "A1" count as a table.
            return TopLeftCellName != BottomRightCellName;
        }

        #endregion

        #region Operators

        public static bool operator ==(ExcelRangeAddress a, ExcelRangeAddress b)
        {
            // default(ExcelRangeAddress) has all names null, so comparing it with == or Equals
            // throws instead of returning false.
            if (a.SheetName == null ||
                b.SheetName == null ||
                a.TopLeftCellName == null ||
                b.TopLeftCellName == null ||
                a.BottomRightCellName == null ||
                b.BottomRightCellName == null ||
                a.BaseCellName == null ||
                b.BaseCellName == null)
            {
               throw new ConverterException("Invalid range address");
            }
            // RangeMode is not compared, so two ranges that differ only in mode are equal.
            return a.SheetName == b.SheetName &&
                    a.TopLeftCellName == b.TopLeftCellName &&
                    a.BottomRightCellName == b.BottomRightCellName &&
                    a.BaseCellName == b.BaseCellName;
        }

        public static bool operator !=(ExcelRangeAddress a, ExcelRangeAddress b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return (obj is ExcelRangeAddress) && this == (ExcelRangeAddress)obj;
        }

        public override int GetHashCode()
        {
            // Equal names build the same string, so the hash agrees with ==.
            return new StringBuilder(SheetName).
                Append(TopLeftCellName).
                Append(BottomRightCellName).
                Append(BaseCellName).ToString().GetHashCode();
        }

        public override string ToString()
        {
            // This gives, for example, "Sheet1!A1:C5#B2", or "Sheet1!A1" for a single cell with no
            // base cell.
            return new StringBuilder(SheetName).
                Append("!").
                Append(TopLeftCellName).
                Append(IsTable() ? ":" + BottomRightCellName : string.Empty).
                Append(string.IsNullOrEmpty(BaseCellName) ? string.Empty : "#" + BaseCellName).
                ToString();
        }

        #endregion

        public bool Equals(ExcelRangeAddress other)
        {
            // Typed overload of IEquatable that avoids boxing; it follows the same rules as ==,
            // including the throw on null names.
            return this == other;
        }
    }
}
