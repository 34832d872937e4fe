/*
 * Reads an Excel range as a table: the columns of the range's first row become fields, with a
 * horizontally merged header cell counting as one field, and the rows below become records whose
 * height follows vertical merges. Callers call MoveFirst, then MoveNext until EOF, reading values
 * with GetFieldValue; reading before MoveFirst or after EOF throws. Each record's starting row is
 * stored so that a second pass after MoveFirst replays the same positions without re-measuring
 * merges, until CleanTemporary clears them. Cells are read through a cached range reaching from
 * the table's top row to the bottom of the sheet's used area, which lets EndOfData and EndOfSheet
 * read past the declared range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Spreadsheet;
using System.Text.RegularExpressions;
using log4net;
using priledor.common.Interop;
using System.Reflection;

namespace Converter2010.Core.Excel
{
    public class ExcelTable : ExcelRangeWrapper, ICustomSettingsSerializer
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private EOFCriteriaEnum _eofCriteria;
        private bool _eof;
        /// <summary>
        /// Row count of the declared range, relative to its top row; EndOfRange stops at this row.
        /// </summary>
        private int _firstNonRangeRowIndex;

        /// <summary>
        /// Start row of the current record, relative to the range's top row.
        /// </summary>
        private int _currentRowIndex;
        private bool _isMoveFirstCalled = false;
        //с 0 для диапазона
        private int _firstNonSheetRowIndex;

        // This is a cache to speed up GetValue()
        private Range _cachedUsedCellRange;
        private Range _cachedMaxRowsRange;

        /// <summary>
        /// Range-relative column index of each field; entry i is the first column of field i.
        /// </summary>
        List<int> _excelFieldsIndices = new List<int>();
        /// <summary>
        /// Start row of each record reached by MoveNext, in order; entry k is the row after k+1
        /// steps.
        /// </summary>
        List<int> _recordPositions = new List<int>();
        /// <summary>
        /// Number of MoveNext steps taken since MoveFirst, which is also the index of the next
        /// entry in _recordPositions.
        /// </summary>
        int _recordPositionsCurrent;
        /// <summary>
        /// Field index whose merge height alone decides record height; -1 means every field takes
        /// part.
        /// </summary>
        int _baseCellIndex = -1 ;

        public ExcelTable(IExcelRangeAccessor excelRangeAccessor, ExcelRangeAddress excelRangeAddress)
            : base(excelRangeAccessor, excelRangeAddress)
        {
            _baseCellIndex = ExcelRangeAddress.GetBaseCellIndex();
        }

        /// <summary>
        /// Forces record heights to be measured again and drops the cached ranges; the field map is
        /// kept.
        /// </summary>
        public override void CleanTemporary()
        {
            _recordPositions.Clear();
            ResetCachedObjects();
        }

        /// <summary>
        /// Cached ranges are dropped so a changed used area is seen. With a header, row 0 is left
        /// for the caller to skip with MoveNext and EOF stays false; otherwise row 0 is the first
        /// record and may already be EOF. Recorded positions are kept, so a repeated pass reuses
        /// them.
        /// </summary>
        public override void MoveFirst(EOFCriteriaEnum EOFCriteria, bool firstRecordIsHeader)
        {
            ResetCachedObjects();

            _eofCriteria = EOFCriteria;
            _isMoveFirstCalled = true;
            EOF = false;
            _currentRowIndex = 0;
            _firstNonRangeRowIndex = _currentRowIndex + this.Range.RowCount;

            // Relative index of the first row below the used area. Example: a range starting at
            // sheet row 4 and a used area starting at row 0 with 20 rows give 0 - 4 + 20 = 16,
            // which is sheet row 20.
            _firstNonSheetRowIndex = GetUsedCellRange().TopRowIndex - Range.TopRowIndex + GetUsedCellRange().RowCount;

            _recordPositionsCurrent = 0;
            if (!firstRecordIsHeader)
                EOF = CheckEOF();
        }

        public override void MoveNext()
        {
            if (!this._isMoveFirstCalled)
                throw new ConverterException();

            if (EOF)
                throw new ConverterException();
            
            // A step not taken before is measured from the current row and recorded; otherwise the
            // recorded position is reused, including one stored ahead of time by
            // GetMergedRowBounds.
            if (_recordPositionsCurrent >= _recordPositions.Count)
            {
                _currentRowIndex += GetMinimalNextRowOffset();
                _recordPositions.Add(_currentRowIndex);
            }
            else
                _currentRowIndex = _recordPositions[_recordPositionsCurrent];

            _recordPositionsCurrent ++;
            
            EOF = CheckEOF();
        }

        /// <summary>
        /// Получение минимального смещения до следующей записи.
        /// для различный позиций на листе
        /// </summary>
        private int GetMinimalNextRowOffset()
        {
            int minRowsOffset = int.MaxValue;
            // With a base cell only that field is checked, otherwise every field is. The result is
            // the smallest vertical merge height at the current row, counting 1 for an unmerged
            // cell. Example: field A merged over 3 rows and field B over 2 give 2; an unmerged
            // cell ends the loop at once with 1.
            int firstColumn = _baseCellIndex >= 0 ? _baseCellIndex : 0;
            int lastColumn = (_baseCellIndex >= 0 ? _baseCellIndex : ExcelFieldsIndices.Count - 1);
            for (int excelColumnIndex = firstColumn; excelColumnIndex <= lastColumn; excelColumnIndex++)
            {
                int rowCount = GetMaxRowsRange()[_currentRowIndex, ExcelFieldsIndices[excelColumnIndex]].IsMerged ?
                    GetMaxRowsRange()[_currentRowIndex, ExcelFieldsIndices[excelColumnIndex]].GetMergedRanges()[0].RowCount : 1;

                minRowsOffset = Math.Min(minRowsOffset, rowCount);
                if (minRowsOffset == 1)
                    break;
            }
            return minRowsOffset;
        }

        public override bool EOF { get { return _eof; } protected set { _eof = value; } }

        private bool CheckEOF()
        {
            switch (_eofCriteria)
            {
                case EOFCriteriaEnum.EndOfRange:
                    return CheckInRangeEOF();
                case EOFCriteriaEnum.EndOfData:
                    return CheckDataEOF();
                case EOFCriteriaEnum.EndOfSheet:
                    return CheckInSheetEOF();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool CheckInRangeEOF()
        {
            return (_currentRowIndex >= _firstNonRangeRowIndex);
        }

        private bool CheckInSheetEOF()
        {
            return (_currentRowIndex >= _firstNonSheetRowIndex);
        }

        /// <summary>
        /// The row is EOF when it lies below the used area or when every field in it is empty; one
        /// non-empty field is enough to continue. GetFieldValue can be called here because EOF is
        /// still false while the check runs.
        /// </summary>
        private bool CheckDataEOF()
        {
            if (!CheckInSheetEOF())
            {
                for (int i = 0; i < GetFieldCount(); i++)
                {
                    if (!string.IsNullOrEmpty(GetFieldValue(i)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override int GetFieldCount()
        {
            return ExcelFieldsIndices.Count;
        }

        /// <summary>
        /// Built on first use from the header row; an empty list, including one restored from XML,
        /// triggers detection again.
        /// </summary>
        private List<int> ExcelFieldsIndices
        {
            get
            {
                if (_excelFieldsIndices.Count == 0)
                    SetupFieldsIndices();
                return _excelFieldsIndices;
            }
        }

        private int LastExcelFieldIndex()
        {
            return ExcelFieldsIndices[ExcelFieldsIndices.Count - 1];
        }

        /// <summary>
        /// Walks the first row of the declared range; a merged cell adds one field and skips the
        /// rest of its columns. Example: five columns with cell 1 merged over columns 1 to 3 give
        /// indices 0, 1 and 4.
        /// </summary>
        private void SetupFieldsIndices()
        {
            int columnCount = this.Range.ColumnCount;
            for (int fieldIndex = 0; fieldIndex < columnCount; fieldIndex++)
            {
                Cell cell = this.Range[0, fieldIndex];
                _excelFieldsIndices.Add(fieldIndex);
                if (cell.IsMerged)
                {
                    fieldIndex += cell.GetMergedRanges()[0].ColumnCount - 1;
                }
            }
        }

        /// <summary>
        /// The field maps to a range column through the field map; the row is the current record's
        /// start row, read from the extended range so rows below the declared range can be reached.
        /// </summary>
        public override string GetFieldValue(int fieldIndex)
        {
            if (!_isMoveFirstCalled)
                throw new ConverterException(
                    string.Format("Невозможно получить значение поля '{0}'. Таблица '{1}' не проинициализирована.",
                    GetFieldName(fieldIndex),
                    GetName()));

            if (EOF)
                throw new ConverterException(
                    string.Format("Невозможно получить значение поля '{0}'. Закончились данные в таблице '{1}'.",
                    GetFieldName(fieldIndex),
                    GetName()));

            int nativeIndex = ExcelFieldsIndices[fieldIndex];
            return GetMergedCellValue(_currentRowIndex, nativeIndex);
        }

        private Cell GetCell(int rangeRowIndex, int rangeColumnIndex)
        {
            return GetMaxRowsRange()[rangeRowIndex, rangeColumnIndex];
        }

        private string GetMergedCellValue(int rangeRowIndex, int rangeColumnIndex)
        {
            return GetValue(GetCell(rangeRowIndex, rangeColumnIndex));
        }

        /// <summary>
        /// Throws ConverterException for an index outside the field map; otherwise returns the
        /// column name for the sum of the range's absolute column offset, the field's column and
        /// one.
        /// </summary>
        public override string GetFieldName(int fieldIndex)
        {
            if (fieldIndex < 0 || fieldIndex >= GetFieldCount())
            {
                var errorMessage = string.Format("Заданный аргумент находится вне диапазона " +
                    "'{0}' допустимых значений." +
                    "\nИмя параметра: fieldIndex." +
                    "\nВозможно в таблице появились объединенные ячейки.",
                    GetName());
                throw new ConverterException(errorMessage);
            }
            return priledor.common.Interop.Excel.RangeName.GetColumnName(ExcelRangeAddress.GetAbsoluteColumnOffset() + ExcelFieldsIndices[fieldIndex] + 1);
        }

        /// <summary>
        /// Example: corners A2 and D20 with base cell B2 give "A2:D20,B2"; without a base cell the
        /// result is "A2:D20".
        /// </summary>
        public override string GetName()
        {
            return ExcelRangeAddress.TopLeftCellName+":"+ ExcelRangeAddress.BottomRightCellName
                + (ExcelRangeAddress.BaseCellName.Length == 0 ? "" : "," + ExcelRangeAddress.BaseCellName);
        }

        /// <summary>
        /// Получение имени текущей ячейки диапазона. 
        /// </summary>
        /// <returns>Имя ячейки таблицы Excel. </returns>
        internal string GetCurrentCellName(int columnIndex)
        {
            string aColumn = GetFieldName(columnIndex);
            // The row number is the digits of the top-left cell name plus the count of MoveNext
            // steps, so it counts records rather than sheet rows. Example: top-left "B3" after two
            // steps gives row 5 with the field's column letter.
            int aRow = GetRowIndex(ExcelRangeAddress.TopLeftCellName);
            return aColumn + (aRow + _recordPositionsCurrent).ToString();
        }

        /// <summary>
        /// Получение ячейки текущей записи. 
        /// </summary>
        /// <returns>Ячейка таблицы Excel. </returns>
        public Cell GetCurrentCell(int columnIndex)
        {
            return GetCell(_currentRowIndex, ExcelFieldsIndices[columnIndex]);
        }

        /// <summary>
        /// Получение номера строки по имени ячейки таблицы Excel. 
        /// </summary>
        /// <returns>Номер строки таблицы Excel. </returns>
        private int GetRowIndex(string aRowName)
        {
            // Strips every non-digit; a name with no digits leaves an empty string, and
            // Convert.ToInt32 then throws.
            Regex regex = new Regex(@"\D");
            string aStringName = regex.Replace(aRowName, "");
            try
            {
                return Convert.ToInt32(aStringName);
            }
            catch { throw; }
        }

        public override RangeTypes RangeType
        {
            get { return RangeTypes.Table; }
        }

        /// <summary>
        /// Returns the first and last range-relative rows of the current record. If the next
        /// record's start is not yet known, it is measured and stored, and MoveNext later reuses
        /// it. Example: current row 4 with a minimal merge height of 3 stores 7 and returns 4 and
        /// 6.
        /// </summary>
        internal override int[] GetMergedRowBounds()
        {
            if (!_isMoveFirstCalled)
                throw new ConverterException();

            if (EOF)
                throw new ConverterException();

            int aStartRow = _currentRowIndex;
            if (_recordPositionsCurrent >= _recordPositions.Count)
            {
                _recordPositions.Add(_currentRowIndex + GetMinimalNextRowOffset());
            }
            int aEndRow = _recordPositions[_recordPositionsCurrent] - 1;
            return new int[] { aStartRow, aEndRow };
        }

        #region ICustomSerializer implementation

        /// <summary>
        /// Serializes the field map, detecting it first if it is empty.
        /// </summary>
        public string CustomSettingsToXML()
        {
            System.Xml.Serialization.XmlSerializer serializer =
        new System.Xml.Serialization.XmlSerializer(typeof(List<int>));
            System.IO.StringWriter writer = new System.IO.StringWriter();
            serializer.Serialize(writer, ExcelFieldsIndices);
            return writer.ToString();
        }

        /// <summary>
        /// Replaces the field map with the stored one, so detection from the header row is skipped
        /// while the list is non-empty; leading whitespace is trimmed before parsing.
        /// </summary>
        public void CustomSettingsFromXML(string xml)
        {
            System.Xml.Serialization.XmlSerializer serializer =
        new System.Xml.Serialization.XmlSerializer(typeof(List<int>));
            _excelFieldsIndices = (List<int>)serializer.Deserialize(
            new System.IO.StringReader(xml.TrimStart()));
        }

        #endregion

        private void ResetCachedObjects()
        {
            _cachedMaxRowsRange = null;
            _cachedUsedCellRange = null;
        }

        private Range GetUsedCellRange()
        {
            if (_cachedUsedCellRange == null)
                _cachedUsedCellRange = Sheet.GetUsedRange();
            return _cachedUsedCellRange;
        }

        /// <summary>
        /// Spans the declared columns from the table's top row down to the used area's last row;
        /// its indexer takes rows relative to the table's top, matching _currentRowIndex.
        /// </summary>
        private Range GetMaxRowsRange()
        {
            if (_cachedMaxRowsRange == null)
            {
                int firstRow = Range.TopRowIndex;
                int firstCol = Range.LeftColumnIndex;
                int lastCol = Range.RightColumnIndex;
                int lastRow = GetUsedCellRange().BottomRowIndex;
                _cachedMaxRowsRange = Sheet.Range.FromLTRB(firstCol, firstRow, lastCol, lastRow);
            }
            return _cachedMaxRowsRange;
        }
    }
}
