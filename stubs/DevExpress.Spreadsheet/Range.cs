// Stand-in for the DevExpress Spreadsheet document API (v14.1), which cannot be had here.
// It hands on to NPOI through the sheet's SheetSource. Only the members that
// Converter2010.Core uses are provided.
using System;
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// A rectangular block of cells on one sheet, with zero-based inclusive bounds. Enumerating
    /// gives its cells row by row.
    /// </summary>
    public class Range : IEnumerable<Cell>
    {
        private readonly Worksheet _sheet;
        private readonly int _top, _left, _bottom, _right;

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
        {
            CheckCell(top, left);
            CheckCell(bottom, right);
            _sheet = sheet;
            _top = top;
            _left = left;
            _bottom = bottom;
            _right = right;
        }

        internal Worksheet Worksheet
        {
            get { return _sheet; }
        }

        public int TopRowIndex { get { return _top; } }
        public int BottomRowIndex { get { return _bottom; } }
        public int LeftColumnIndex { get { return _left; } }
        public int RightColumnIndex { get { return _right; } }
        public int RowCount { get { return _bottom - _top + 1; } }
        public int ColumnCount { get { return _right - _left + 1; } }

        /// <summary>The index-th cell, counting row by row from the top-left cell (index 0).</summary>
        public Cell this[int index]
        {
            get
            {
                if (index < 0 || index >= (long)RowCount * ColumnCount)
                    throw new ArgumentOutOfRangeException("index");
                return new Cell(_sheet, _top + index / ColumnCount, _left + index % ColumnCount);
            }
        }

        /// <summary>
        /// The cell at the given offsets from the top-left cell. The offsets may go past the range,
        /// and may be negative (cell[0, -1] is the left neighbour), as long as the cell is on the
        /// sheet; otherwise ArgumentOutOfRangeException.
        /// </summary>
        public Cell this[int rowOffset, int columnOffset]
        {
            get { return new Cell(_sheet, _top + rowOffset, _left + columnOffset); }
        }

        /// <summary>The merged regions of the sheet that overlap this range, in sheet order.</summary>
        public IList<Range> GetMergedRanges()
        {
            var result = new List<Range>();
            foreach (var m in _sheet.Source.MergedRegions)
            {
                if (m[0] <= _bottom && m[2] >= _top && m[1] <= _right && m[3] >= _left)
                    result.Add(new Range(_sheet, m[0], m[1], m[2], m[3]));
            }
            return result;
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            for (int row = _top; row <= _bottom; row++)
            {
                for (int column = _left; column <= _right; column++)
                    yield return new Cell(_sheet, row, column);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static void CheckCell(int row, int column)
        {
            if (row < 0 || row >= SheetSource.MaxRows)
                throw new ArgumentOutOfRangeException("row", row, "Row index is outside the sheet.");
            if (column < 0 || column >= SheetSource.MaxColumns)
                throw new ArgumentOutOfRangeException("column", column, "Column index is outside the sheet.");
        }
    }

    /// <summary>A single cell; as a Range its indexers take offsets from this cell.</summary>
    public class Cell : Range
    {
        internal Cell(Worksheet sheet, int row, int column)
            : base(sheet, row, column, row, column)
        {
        }

        /// <summary>True when the cell lies in a merged region (the top-left cell included).</summary>
        public bool IsMerged
        {
            get
            {
                foreach (var m in Worksheet.Source.MergedRegions)
                {
                    if (m[0] <= TopRowIndex && m[2] >= TopRowIndex && m[1] <= LeftColumnIndex && m[3] >= LeftColumnIndex)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The stored value. In a merged region only the top-left cell holds one; the others are
        /// empty.
        /// </summary>
        public CellValue Value
        {
            get { return Worksheet.Source.GetValue(TopRowIndex, LeftColumnIndex); }
        }
    }
}
