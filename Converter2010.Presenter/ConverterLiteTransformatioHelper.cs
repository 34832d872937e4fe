using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Converter2010.Core;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Rule = Converter2010.Core.Rule;

// The tests check the scheme that a transfer carries (CONV refuses the transfer itself here).
[assembly: InternalsVisibleTo("Converter2010.Tests")]

namespace Converter2010.Presenter
{
    /// <summary>
    /// Carries the pasted table into the document through the core: it builds a scheme of DataTable
    /// rules over the rows to transfer, binds each bound column to its field, and transfers the
    /// scheme into the document's module (which opens the filled declaration).
    /// </summary>
    public class ConverterLiteTransformatioHelper : IDisposable
    {
        /// <summary>
        /// Column added to the copied rows: the row's index in the pasted table. The rule of a nested
        /// table (DCL_LOAD_ITEM in DCL_LOAD) keeps, by a filter on it, only the row its parent table
        /// rule stands on, so each goods record gets the item of its own row.
        /// </summary>
        private const string RowNumberColumn = "RowNumber";

        private readonly DataTable _data;
        private readonly IDstDocument _dstDocument;
        private readonly Dictionary<string, string> _customFields;
        private readonly int _firstDataRow;
        private readonly GridCell[] _selectedCells;
        private readonly int[] _rowHandles;
        private Transformation _tf;

        /// <summary>
        /// data comes in the order the grid shows it (sortedColumns already applied by the caller),
        /// rowHandles[i] being the grid handle of row i. customFields maps field paths to fixed
        /// values. firstDataRow (from 1) is the first row that is data. With selected cells, only the
        /// rows holding them are transferred.
        /// </summary>
        public ConverterLiteTransformatioHelper(DataTable data, IDstDocument dstDocument,
            Dictionary<string, string> customFields, int firstDataRow,
            GridColumnReadOnlyCollection sortedColumns, GridCell[] selectedCells, int[] rowHandles)
        {
            _data = data;
            _dstDocument = dstDocument;
            _customFields = customFields ?? new Dictionary<string, string>();
            _firstDataRow = firstDataRow;
            _selectedCells = selectedCells;
            _rowHandles = rowHandles;
        }

        public void DoTransform()
        {
            _tf = CreateTransformation();
            _tf.DoTransferToModule(new TransformationProperties(), false);
        }

        /// <summary>
        /// Fields of the document's root table are filled from the first row to transfer; a fixed
        /// value wins over a column bound to the same field.
        /// </summary>
        internal Transformation CreateTransformation()
        {
            if (_data == null)
                throw new Exception("Необходимо сначала вставить данные из Excel");

            var bound = _data.Columns.Cast<DataColumn>()
                .Where(c => c.GetFieldInfo() != null && c.GetFieldInfo().FullId != "" && !_customFields.ContainsKey(c.GetFieldInfo().FullId))
                .ToList();
            if (!bound.Any() && !_customFields.Any())
                throw new Exception("Ни одна колонка не привязана к полю документа");

            // A new scheme closes every source and destination document, so the documents below
            // are filled after it.
            var tf = new Transformation();

            var rows = _data.Clone();
            rows.Columns.Add(RowNumberColumn);
            foreach (var index in GetRowIndexes())
                rows.Rows.Add(_data.Rows[index].ItemArray.Concat(new object[] { index.ToString() }).ToArray());
            if (rows.Rows.Count == 0)
                throw new Exception("Нет строк данных для переноса");

            var rowsDocument = CreateSource("ConverterLite", rows);
            var tableRules = new Dictionary<IElement, IRule>();

            foreach (var column in bound)
            {
                var element = GetElement(column.GetFieldInfo().FullId);
                if (element == null)
                    continue;
                var table = GetTableRule(tf, rowsDocument, element.Parent, tableRules);
                var source = table != null ? (ITableDataSource)table.Source : (ITableDataSource)rowsDocument.CreateRuleDataSource("");
                AddFieldRule(table ?? tf, source, column.ColumnName).Bind(element, RuleBindingDirection.ToNewRow);
            }

            var values = new DataTable();
            var paths = _customFields.Keys.Where(p => GetElement(p) != null).ToList();
            paths.ForEach(p => values.Columns.Add(p));
            values.Rows.Add(paths.Select(p => (object)_customFields[p]).ToArray());
            var valuesSource = (ITableDataSource)CreateSource("ConverterLite.Values", values).CreateRuleDataSource("");
            foreach (var path in paths)
                AddFieldRule(tf, valuesSource, path).Bind(GetElement(path), RuleBindingDirection.ToNewRow);

            return tf;
        }

        /// <summary>
        /// The rule bound to a table of the document, made with the rules of the tables above it;
        /// null for the document's root table, whose fields are rules of the scheme itself.
        /// </summary>
        private static IRule GetTableRule(Transformation tf, DataTableSrcDocument rowsDocument, IElement table, Dictionary<IElement, IRule> tableRules)
        {
            if (table == null || table.Parent == null)
                return null;

            IRule rule;
            if (tableRules.TryGetValue(table, out rule))
                return rule;

            var parent = GetTableRule(tf, rowsDocument, table.Parent, tableRules);
            rule = new Rule(parent ?? tf, rowsDocument.CreateRuleDataSource(""), false);
            (parent ?? tf).AddChildRule(rule, true);
            rule.Bind(table, RuleBindingDirection.ToNewRow);

            var rowNumber = AddFieldRule(rule, (ITableDataSource)rule.Source, RowNumberColumn);
            if (parent != null)
                rowNumber.SetFilter(parent.Childs.First(r => r.Source.ID == RowNumberColumn).Guid);

            tableRules[table] = rule;
            return rule;
        }

        private static IRule AddFieldRule(IRule parent, ITableDataSource source, string column)
        {
            var rule = new Rule(parent, source.CreateFieldRuleDataSource(column), false);
            parent.AddChildRule(rule, true);
            return rule;
        }

        private static DataTableSrcDocument CreateSource(string id, DataTable data)
        {
            var document = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, id);
            document.Data = data;
            return document;
        }

        private IElement GetElement(string path)
        {
            var element = _dstDocument.GetElement(path);
            if (element == null)
                logger.AddMessage(string.Format("В документе '{0}' нет поля {1}", _dstDocument.Name, path),
                    LogMessageType.WarningMessage, LogMessageCreater.Program);
            return element;
        }

        /// <summary>
        /// Rows from the first data row on; with selected cells, only their rows.
        /// </summary>
        private IEnumerable<int> GetRowIndexes()
        {
            var first = Math.Max(_firstDataRow - 1, 0);
            var indexes = Enumerable.Range(first, Math.Max(_data.Rows.Count - first, 0));

            if (_selectedCells == null || _selectedCells.Length == 0)
                return indexes;

            var selected = new HashSet<int>(_selectedCells.Select(c => _rowHandles != null ? Array.IndexOf(_rowHandles, c.RowHandle) : c.RowHandle));
            return indexes.Where(selected.Contains);
        }

        public void Dispose()
        {
            if (_tf != null)
                _tf.Dispose();
            _tf = null;
        }
    }
}
