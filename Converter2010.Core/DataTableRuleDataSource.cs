/*
 * Walks the rows of the DataTable held by a DataTableSrcDocument with a row cursor, and hands out
 * per-column field sources that read the cursor's row through GetFieldValue. Callers call
 * MoveFirst, read, then MoveNext until EOF; the cursor is also 0 right after construction. The
 * table is fetched from the document on every access, so ChangeDocument redirects all existing
 * field sources at once. The two transfer settings are only stored here and carried over by Clone.
 */
namespace Converter2010.Core
{
    using System;
    using System.Collections.Generic;

    using System.Data;

    public class DataTableRuleDataSource : ITableDataSource
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private DataTableSrcDocument _document;
        /// <summary>
        /// Read through the document each time; after the document's Close the table is null and
        /// every read throws NullReferenceException.
        /// </summary>
        private DataTable Data 
        {
            get { return _document.Data; }
        }

        /// <summary>
        /// Valid rows are 0 to Rows.Count - 1; Rows.Count itself means EOF.
        /// </summary>
        private int _currentRowIndex;

        /// <summary>
        /// Defaults are one record and no first-records limit.
        /// </summary>
        private int _recordsNumberToTransfer = 1;
        private int? _firstRecordsToTransfer = null;

        #region Конструкторы

        public DataTableRuleDataSource(DataTableSrcDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            _document = document;

        }

        #endregion

        #region Свойства
        public int RecordsNumberToTransfer
        {
            get { return _recordsNumberToTransfer; }
            set { _recordsNumberToTransfer = value; }
        }
        public int? FirstRecordsToTransfer
        {
            get { return _firstRecordsToTransfer; }
            set { _firstRecordsToTransfer = value; }
        }
        #endregion

        #region Реализация интерфейса IRuleDataSource

        public string Name
        {
            // Name, Path and ID all equal the document's ID, which stays null until the document's
            // CreateDocument runs.
            get { return Path; }
        }

        public string Path
        {
            get { return Document.ID; }
        }

        public string ID
        {
            get { return Path; }
        }

        public int GetFieldCount()
        {
            return Data.Columns.Count;
        }

        /// <summary>
        /// An unknown column name gives IndexOf -1, which makes ItemArray throw; reading past the
        /// last row also throws.
        /// </summary>
        public string GetFieldValue(string columnName)
        {
            return Data.Rows[_currentRowIndex].ItemArray[Data.Columns.IndexOf(columnName)].ToString();
        }

        public string GetValue(int row, int fieldIndex)
        {
            // Reads any row and column by position, independent of the cursor.
            return Data.Rows[row].ItemArray[fieldIndex].ToString();
        }

        internal string GetFieldName(string columnName)
        {
            // Returns the Caption, which may differ from ColumnName; an unknown name throws
            // NullReferenceException.
            return Data.Columns[columnName].Caption;
        }

        public ISrcDocument Document
        {
            get { return _document; }
        }

        public void ChangeDocument(ISrcDocument newDoc)
        {
            if (newDoc == null)
            {
                throw new ArgumentNullException("newDoc", "newDoc is null.");
            }

            if (_document == newDoc)
            {
                // Returning early keeps the current document from being closed when it is passed
                // in again.
                return;
            }

            // The old document is closed first, which drops its table; the new one must be a
            // DataTableSrcDocument or the cast throws.
            _document.Close();
            _document = (DataTableSrcDocument)newDoc;
        }

        #endregion

        #region Реализация интерфейса ITableDataSource

        public bool EOF
        {
            // True only when the cursor equals the row count, so an empty table is at EOF right
            // after MoveFirst.
            get { return _currentRowIndex == Data.Rows.Count; }
        }

        public bool IsTable()
        {
            return true;
        }

        public string GetValue()
        {
            // Uses the first column of the current row.
            return Data.Rows[_currentRowIndex].ItemArray[0].ToString();
        }

        public string GetCurrentCellName()
        {
            return "";
        }

        internal string GetCurrentCellName(string columnName)
        {
            return Data.Columns[columnName].ColumnName;
        }

        public object GetCurrentCell()
        {
            return GetCurrentCell("0");
        }

        internal object GetCurrentCell(string columnName)
        {
            return Data.Rows[_currentRowIndex].ItemArray[Data.Columns.IndexOf(columnName)].ToString();
        }

        public string GetColumnName(string columnName)
        {
            return Data.Columns[columnName].ColumnName;
        }

        public IList<IRuleDataSource> GetFieldDataSources()
        {
            var listOfFields = new List<IRuleDataSource>();
            for (var colIter = 0; colIter < GetFieldCount(); colIter++)
            {
                // One field source per column, in column order, keyed by ColumnName.
                listOfFields.Add(new DataTableFieldRuleDataSource(this, Data.Columns[colIter].ColumnName));
            }

            return listOfFields;
        }

        public void MoveFirst()
        {
            _currentRowIndex = 0;
        }

        public void MoveNext()
        {
            _currentRowIndex++;
        }

        public IRuleDataSource CreateFieldRuleDataSource(string id)
        {
            try
            {
                return new DataTableFieldRuleDataSource(this, id);
            }
            catch (Exception e)
            {
                throw new ConverterException("Can't create FieldRuleDataSource with ID=" + id);
            }
        }

        #endregion

        #region Реализация интерфейса IDataSource

        public event EventHandler FieldsChanged;
        public event EventHandler Modified;

        protected virtual void OnFieldsChanged(EventArgs e)
        {
            if (FieldsChanged != null)
            {
                FieldsChanged(this, e);
            }
        }

        protected virtual void OnModified(EventArgs e)
        {
            if (Modified != null)
            {
                Modified(this, e);
            }
        }

        public void CleanTemporary()
        {
        }

        #endregion

        #region ITableDataSource Members


        public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
        {
            // Создать копию меня
            var newDoc = Document as DataTableSrcDocument;
            // The copy shares the same document and transfer settings but has its own cursor,
            // starting at row 0.
            return new DataTableRuleDataSource(newDoc)
                                  {
                                      RecordsNumberToTransfer = _recordsNumberToTransfer,
                                      FirstRecordsToTransfer = _firstRecordsToTransfer
                                  };
        }

        #endregion
    }
}
