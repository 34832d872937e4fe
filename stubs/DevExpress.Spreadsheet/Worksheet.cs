// Stand-in for the DevExpress Spreadsheet document API (v14.1), which cannot be had here.
// It hands on to NPOI: sheets, merged regions and cell values are read from NPOI's ISheet.
// Only the members that Converter2010.Core uses are provided.
using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;

namespace DevExpress.Spreadsheet
{
    /// <summary>One sheet of a loaded workbook (read-only).</summary>
    public class Worksheet
    {
        private readonly SheetSource _source;
        private readonly RangeProvider _range;

        internal Worksheet(SheetSource source)
        {
            _source = source;
            _range = new RangeProvider(this);
        }

        internal SheetSource Source
        {
            get { return _source; }
        }

        public string Name
        {
            get { return _source.Name; }
        }

        /// <summary>Ranges by A1 reference (Range["B2:D10"]) or by indices (Range.FromLTRB).</summary>
        public RangeProvider Range
        {
            get { return _range; }
        }

        /// <summary>
        /// The smallest range holding every stored cell (with a value or only formatting) and every
        /// merged region; A1 for an empty sheet.
        /// </summary>
        public Range GetUsedRange()
        {
            int[] b = _source.UsedBounds;
            return new Range(this, b[0], b[1], b[2], b[3]);
        }
    }

    /// <summary>Gives the ranges of one worksheet.</summary>
    public class RangeProvider
    {
        private readonly Worksheet _sheet;

        internal RangeProvider(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// A1 reference: a cell ("B3", "$B$3"), an area ("A1:C5", corners in any order), whole
        /// columns ("A:C") or whole rows ("2:4"). Case is ignored. A bad reference throws
        /// ArgumentException.
        /// </summary>
        public Range this[string reference]
        {
            get
            {
                if (reference == null)
                    throw new ArgumentNullException("reference");
                // Only plain A1 references are parsed here, so a defined name or a reference that
                // names a sheet throws ArgumentException, while the DevExpress indexer also takes
                // the name of a defined range.
                string[] parts = reference.Trim().Split(':');
                if (parts.Length > 2)
                    throw new ArgumentException("Invalid range reference '" + reference + "'.", "reference");
                int r1, c1, r2, c2;
                ParsePart(parts[0], reference, out r1, out c1);
                if (parts.Length == 2)
                    ParsePart(parts[1], reference, out r2, out c2);
                else
                {
                    r2 = r1;
                    c2 = c1;
                }
                if ((r1 < 0) != (r2 < 0) || (c1 < 0) != (c2 < 0) || (r1 < 0 && c1 < 0) || (parts.Length == 1 && (r1 < 0 || c1 < 0)))
                    throw new ArgumentException("Invalid range reference '" + reference + "'.", "reference");
                if (r1 < 0)
                {
                    r1 = 0;
                    r2 = SheetSource.MaxRows - 1;
                }
                if (c1 < 0)
                {
                    c1 = 0;
                    c2 = SheetSource.MaxColumns - 1;
                }
                return FromLTRB(c1, r1, c2, r2);
            }
        }

        /// <summary>Range from zero-based column and row indices, inclusive; swapped corners are put in order.</summary>
        public Range FromLTRB(int leftColumnIndex, int topRowIndex, int rightColumnIndex, int bottomRowIndex)
        {
            return new Range(_sheet,
                Math.Min(topRowIndex, bottomRowIndex), Math.Min(leftColumnIndex, rightColumnIndex),
                Math.Max(topRowIndex, bottomRowIndex), Math.Max(leftColumnIndex, rightColumnIndex));
        }

        // Splits "$AB$12" into zero-based row 11 and column 27; a missing part gives -1.
        private static void ParsePart(string part, string reference, out int row, out int column)
        {
            string s = part.Trim().Replace("$", "").ToUpperInvariant();
            int i = 0;
            long col = 0;
            while (i < s.Length && s[i] >= 'A' && s[i] <= 'Z')
            {
                col = col * 26 + (s[i] - 'A' + 1);
                if (col > SheetSource.MaxColumns)
                    throw new ArgumentException("Invalid range reference '" + reference + "'.", "reference");
                i++;
            }
            long r = 0;
            int digitsStart = i;
            while (i < s.Length && s[i] >= '0' && s[i] <= '9')
            {
                r = r * 10 + (s[i] - '0');
                if (r > SheetSource.MaxRows)
                    throw new ArgumentException("Invalid range reference '" + reference + "'.", "reference");
                i++;
            }
            bool hasRow = i > digitsStart;
            if (i != s.Length || (col == 0 && !hasRow) || (hasRow && r == 0))
                throw new ArgumentException("Invalid range reference '" + reference + "'.", "reference");
            column = (int)col - 1;
            row = hasRow ? (int)r - 1 : -1;
        }
    }

    /// <summary>Reads one NPOI sheet; merged regions and used bounds are worked out once.</summary>
    internal sealed class SheetSource
    {
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        private readonly ISheet _sheet;
        private readonly bool _date1904;
        private List<int[]> _merged;
        private int[] _usedBounds;

        internal SheetSource(ISheet sheet, bool date1904)
        {
            _sheet = sheet;
            _date1904 = date1904;
        }

        internal string Name
        {
            get { return _sheet.SheetName; }
        }

        /// <summary>Merged regions as {top, left, bottom, right}, in the sheet's order.</summary>
        internal List<int[]> MergedRegions
        {
            get
            {
                if (_merged == null)
                {
                    var list = new List<int[]>();
                    for (int i = 0; i < _sheet.NumMergedRegions; i++)
                    {
                        var a = _sheet.GetMergedRegion(i);
                        if (a == null)
                            continue;
                        list.Add(new[]
                        {
                            Math.Min(a.FirstRow, a.LastRow), Math.Min(a.FirstColumn, a.LastColumn),
                            Math.Max(a.FirstRow, a.LastRow), Math.Max(a.FirstColumn, a.LastColumn),
                        });
                    }
                    _merged = list;
                }
                return _merged;
            }
        }

        /// <summary>{top, left, bottom, right} of the used area.</summary>
        internal int[] UsedBounds
        {
            get
            {
                if (_usedBounds == null)
                {
                    int top = int.MaxValue, left = int.MaxValue, bottom = -1, right = -1;
                    var rows = _sheet.GetRowEnumerator();
                    while (rows.MoveNext())
                    {
                        var row = rows.Current as IRow;
                        if (row == null || row.FirstCellNum < 0 || row.LastCellNum <= row.FirstCellNum)
                            continue;
                        top = Math.Min(top, row.RowNum);
                        bottom = Math.Max(bottom, row.RowNum);
                        left = Math.Min(left, row.FirstCellNum);
                        right = Math.Max(right, row.LastCellNum - 1);
                    }
                    foreach (var m in MergedRegions)
                    {
                        top = Math.Min(top, m[0]);
                        left = Math.Min(left, m[1]);
                        bottom = Math.Max(bottom, m[2]);
                        right = Math.Max(right, m[3]);
                    }
                    _usedBounds = bottom < 0 ? new[] { 0, 0, 0, 0 } : new[] { top, left, bottom, right };
                }
                return _usedBounds;
            }
        }

        internal CellValue GetValue(int row, int column)
        {
            IRow r = _sheet.GetRow(row);
            ICell cell = r == null ? null : r.GetCell(column);
            if (cell == null)
                return CellValue.Empty;

            CellType type = cell.CellType;
            // A formula cell gives the result saved in the file, as NPOI reads it, and nothing is
            // recalculated here; a DevExpress workbook calculates its formulas itself.
            if (type == CellType.Formula)
                type = cell.CachedFormulaResultType;
            switch (type)
            {
                case CellType.Numeric:
                    double number = cell.NumericCellValue;
                    bool isDate;
                    try
                    {
                        isDate = DateUtil.IsCellDateFormatted(cell);
                    }
                    catch (Exception)
                    {
                        isDate = false;
                    }
                    return CellValue.FromNumber(number, isDate, _date1904);
                case CellType.String:
                    string text = cell.StringCellValue;
                    return string.IsNullOrEmpty(text) ? CellValue.Empty : CellValue.FromText(text);
                case CellType.Boolean:
                    return CellValue.FromBoolean(cell.BooleanCellValue);
                case CellType.Error:
                    return CellValue.FromError(ErrorText(cell.ErrorCellValue));
                default:
                    return CellValue.Empty;
            }
        }

        private static string ErrorText(byte code)
        {
            try
            {
                return FormulaError.ForInt(code).String;
            }
            catch (Exception)
            {
                return "#VALUE!";
            }
        }
    }
}
