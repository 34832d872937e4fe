/*
 * Holds a DataTable assigned by callers and hands out row-cursor data sources over it;
 * CreateDocument sets the identity strings, and Close drops the table for every source reading it.
 */
using System.Data;
using log4net;

namespace Converter2010.Core
{
    /// <summary>
    /// Документ DataTable, который являет внутренним представлением 
    /// результата магазина запроса к локальной базе данных
    /// </summary>
    public class DataTableSrcDocument : ISrcDocument
    {
        private DataTable _data;
        public DataTable Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public IRuleDataSource CreateRuleDataSource(string id)
        {
            // Each call gives a separate cursor over the same table.
            return new DataTableRuleDataSource(this);
        }

        public void CreateDocument(string id)
        {
            // Until this runs, ID, Name and the module strings are null.
            ModuleName = "DataTable";
            ModuleID = SrcDocumentType.DataTable.ToString();
            ID = id;
            Name = "DataTable";
        }

        public void Close()
        {
            Data = null;
        }

        public void ChangeFileName(string fileName)
        {
        }

        #region Implementation of ISrcDocument

        public SrcDocumentType DocumentType
        {
            // Fixed regardless of CreateDocument.
            get { return SrcDocumentType.DataTable; }
        }

        private string _id;
        public string ID
        {
            get { return _id; }
            private set { _id = value; }
        }

        public string ModuleName { get; private set; }

        public string ModuleID { get; private set; }

        public string Name { get; set; }

        #endregion
    }
}
