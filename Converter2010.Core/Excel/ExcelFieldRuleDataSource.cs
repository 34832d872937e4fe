/*
 * Exposes one column of an Excel-backed master data source as a rule data source. Name, path,
 * value and current-cell queries are forwarded to the master with the stored column index. The
 * constructor subscribes to the master's range-address change event and records the range's
 * absolute column offset. When that offset later changes, the handler shifts the column index by
 * the difference, so Dispose must be called to detach the handler. Lookups past the master's field
 * count yield empty strings instead of exceptions.
 */
using System;
using log4net;
using DevExpress.Spreadsheet;

namespace Converter2010.Core.Excel
{
    public class ExcelFieldRuleDataSource : IRuleDataSource, ISpreadsheetDataSource
    {
        private ExcelRuleDataSource _masterDataSource;
        /// <summary>
        /// Index of this field inside the master's range. It changes when the range moves.
        /// </summary>
        int _columnIndex;
        /// <summary>
        /// Column offset of the master range as seen at the last check. Each change notification
        /// compares against it.
        /// </summary>
        int _absoluteColumnOffset;

        public ExcelFieldRuleDataSource(ExcelRuleDataSource masterDataSource, int columnIndex)
        {
            if (masterDataSource == null)
                throw new ArgumentNullException("masterDataSource", "masterDataSource is null.");

            _masterDataSource = masterDataSource;
            // The subscription keeps this object referenced by the master until Dispose removes
            // the handler.
            _masterDataSource.NotifyFieldsRangeAddressChanged += MasterDataSourceOnNotifyFieldsRangeAddressChanged;
            _columnIndex = columnIndex;
            _absoluteColumnOffset = _masterDataSource.ExcelRangeAddress.GetAbsoluteColumnOffset();
        }

        private void MasterDataSourceOnNotifyFieldsRangeAddressChanged(
            object sender,
            EventArgs eventArgs)
        {
            int currentAbsoluteColumnOffset =
                _masterDataSource.
                    ExcelRangeAddress.
                    GetAbsoluteColumnOffset();
            // Shifting by old minus new offset keeps offset plus index constant. Example: offset 3
            // and index 4 (sum 7); the range moves to offset 5, so the index becomes 4 + 3 - 5 =
            // 2, still sum 7.
            if (currentAbsoluteColumnOffset !=
                _absoluteColumnOffset)
                _columnIndex +=
                    _absoluteColumnOffset -
                    currentAbsoluteColumnOffset;
            // Stored every time, so the next notification compares against the latest offset.
            _absoluteColumnOffset =
                currentAbsoluteColumnOffset;
        }

        #region Implementation of IRuleDataSource

        public string Name
        {
            get
            {
                try
                {
                    return _masterDataSource.GetFieldName(_columnIndex);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An index inside the field count means a real failure, so the exception is
                    // rethrown. An index beyond the count lies past the data and shows as an empty
                    // name.
                    if (_columnIndex < _masterDataSource.GetFieldCount())
                        throw;
                    #region Необходимо, чтобы отображалось имя пустой ячейки
                    else return "";
                    #endregion
                }
            }
        }

        public string NameFromStorage
        {
            get
            {
                try
                {
                    return _masterDataSource.GetFieldNameFromStorage(_columnIndex);
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (_columnIndex < _masterDataSource.GetFieldCount())
                        throw;
                    #region Необходимо, чтобы отображалось имя пустой ячейки
                    else return "";
                    #endregion
                }
            }
        }

        public void UpdateHeaderName(string newHeaderName)
        {
            _masterDataSource.UpdateHeaderFieldName(_columnIndex, newHeaderName);
        }

        public string Path
        {
            get
            {
                try
                {
                    // The path is the master's path, then '#', then the column name; for example,
                    // master path P and column name C give "P#C".
                    return _masterDataSource.Path + '#' + _masterDataSource.GetColumnName(_columnIndex);
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (_columnIndex < _masterDataSource.GetFieldCount())
                        throw;
                    #region Необходимо, чтобы отображалось имя пустой ячейки
                    else return "";
                    #endregion
                }
            }
        }

        /// <summary>
        /// The ID is the current column index as text, so it changes when the master range shifts.
        /// </summary>
        public string ID
        {
            get { return _columnIndex.ToString(); }
        }

        public ISrcDocument Document
        {
            get { return _masterDataSource.Document; }
        }

        /// <summary>
        /// Empty: Document always comes from the master.
        /// </summary>
        public void ChangeDocument(ISrcDocument newDoc)
        {
        }

        public string GetValue()
        {
            try
            {
                return _masterDataSource.GetFieldValue(_columnIndex);
            }
            catch (ArgumentOutOfRangeException)
            {
                // Same rule as for Name, tested the other way round: past the field count the
                // value is empty, otherwise the exception propagates.
                if (_columnIndex >= _masterDataSource.GetFieldCount())
                    return "";
                throw;
            }
        }

        public string GetCurrentCellName()
        {
            return _masterDataSource.GetCurrentCellName(_columnIndex);
        }

        public object GetCurrentCell()
        {
            return _masterDataSource.GetCurrentCell(_columnIndex);
        }

        public event EventHandler Modified;

        public void CleanTemporary()
        {
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Removing the handler stops the master from adjusting this instance or holding a
            // reference to it.
            _masterDataSource.NotifyFieldsRangeAddressChanged -= MasterDataSourceOnNotifyFieldsRangeAddressChanged;
        }

        #endregion

        #region Implementation of ISpreadsheetDataSource

        public string ColumnName
        {
            get
            {
                return _masterDataSource.GetColumnName(_columnIndex);
            }
        }

        public int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
        }

        public string SourceFileName
        {
            get
            {
                return _masterDataSource.SourceFileName;
            }
        }

        public string SourceSheetName
        {
            get
            {
                return _masterDataSource.SourceSheetName;
            }
        }

        /// <summary>
        /// For a single field, the range name is its column name.
        /// </summary>
        public string RangeName
        {
            get
            {
                return ColumnName;
            }
        }
        #endregion

        public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
        {
            // If the given master is not an ExcelRuleDataSource, the cast gives null and the
            // constructor throws ArgumentNullException. The clone keeps the current column index
            // but takes its offset from the new master.
            var excelDS = masterDataSource as ExcelRuleDataSource;
            return new ExcelFieldRuleDataSource(excelDS, ColumnIndex);
        }

    }

}
