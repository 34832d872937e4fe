/*
 * Exposes one column of a DataTableRuleDataSource as a rule data source of its own, holding only
 * the master and a column name. Every read goes through the master with that name, so values
 * follow the master's current row and its current document. Name and GetValue turn lookup failures
 * into an empty string, while the cell and column-name reads let them propagate.
 */
namespace Converter2010.Core
{
    using System;

    public class DataTableFieldRuleDataSource : IRuleDataSource
    {
        private readonly DataTableRuleDataSource _masterDataSource;
        private readonly string _columnName;

        private int _absoluteColumnOffset;
        /// <summary>
        /// columnName is only checked when a value is read.
        /// </summary>
        public DataTableFieldRuleDataSource(DataTableRuleDataSource masterDataSource, string columnName)
        {
            if (masterDataSource == null)
            {
                throw new ArgumentNullException("masterDataSource", "masterDataSource is null.");
            }

            _masterDataSource = masterDataSource;
            _columnName = columnName;
            _absoluteColumnOffset = 0;
        }

        #region IRuleDataSource Members

        public string Name
        {
            get
            {
                try
                {
                    // An unknown column makes the master's column lookup yield null, so reading
                    // its Caption throws the NullReferenceException caught here.
                    return _masterDataSource.GetFieldName(_columnName);
                }
                catch (NullReferenceException)
                {
                    return "";
                }
            }
        }

        public string Path
        {
            get
            {
                try
                {
                    // For a master path "doc" and column "Qty" this gives "doc#Qty".
                    return _masterDataSource.Path + '#' + _columnName;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return "";
                }
            }
        }

        public string ID
        {
            // The same stored name serves as both ID and ColumnIndex.
            get { return _columnName; }
        }

        public ISrcDocument Document
        {
            // Only the master owns a document, so switching documents is done on the master and
            // this field follows it.
            get { return _masterDataSource.Document; }
        }

        public void ChangeDocument(ISrcDocument newDoc)
        {
        }

        /// <summary>
        /// Returns the cell of this column in the master's current row, or "" when the lookup
        /// throws IndexOutOfRangeException (an unknown column or a row past the last).
        /// </summary>
        public string GetValue()
        {
            try
            {
                return _masterDataSource.GetFieldValue(_columnName);
            }
            catch (IndexOutOfRangeException)
            {
                return "";
            }
        }


        public string GetCurrentCellName()
        {
            // Gives the column's name, not a row position; unlike Name, an unknown column throws
            // here.
            return _masterDataSource.GetCurrentCellName(_columnName);
        }

        public object GetCurrentCell()
        {
            return _masterDataSource.GetCurrentCell(_columnName);
        }

        public event EventHandler Modified;

        public void CleanTemporary()
        {
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        public string ColumnName
        {
            get
            {
                // Resolved through the master's DataColumn.ColumnName, whereas Name returns its
                // Caption.
                return _masterDataSource.GetColumnName(_columnName);
            }
        }

        public string ColumnIndex
        {
            get { return _columnName; }
        }

        #region IRuleDataSource Members


        public IRuleDataSource Clone(IRuleDataSource masterDataSource, Transformation tr)
        {
            // Создать копию меня, используя в качестве родителя masterDataSource
            var newparent = masterDataSource as DataTableRuleDataSource;
            // A master of another type makes the as-cast yield null, and the constructor then
            // throws ArgumentNullException.
            return new DataTableFieldRuleDataSource(newparent, ColumnIndex);
        }

        #endregion
    }
}
