/*
 * Keeps the pasted grid data in a DataTable and builds a Transformation tree over it, shown in the
 * grid and used by the transform. The tree's first child is a root rule over that table, and its
 * children are one field rule per column plus any script rules. View events drive everything. A
 * paste parses the text and either replaces the table or merges it in, then builds rules and
 * refreshes them. Binding a column stores its field info and refreshes rule names and colours.
 * Script rules are evaluated row by row and written back into the column that holds them. Most
 * handlers need a prior paste, because they read _data and _tf.Childs[0].
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using System;
using System.Collections.Generic;
using System.Linq;
using Converter2010.Core;
using System.Data;
using System.IO;
using GenericParsing;
using Converter2010.Presenter.Interfaces;
using Rule = Converter2010.Core.Rule;

namespace Converter2010.Presenter
{
    public class DataBindPresenter : PresenterBase<Interfaces.IDataBindView>
    {
        /*** ключ, кторый хранит информацию о сколонке ***/
        public const string FieldInfoKey = "FieldInfo";
        public const string FieldRuleKey = "FieldRule";

        #region start
        /// <summary>
        /// The grid's table. It is null until the first paste and again after DataClear. Merges
        /// replace it with a new table built by JoinTables.
        /// </summary>
        private DataTable _data;

        // трансформатор конвертера 
        private readonly Transformation _tf = new Transformation();

        // документ для генерации правил
        private IDstDocument _dstDocument;
        #endregion

        /// <summary>
        /// Maps each element path of the destination document to the field names offered for
        /// binding. The keys are the elements scanned by GenerateFieldInfos, and each array filters
        /// that element's items.
        /// </summary>
        readonly Dictionary<string, string[]> UsedFields = new Dictionary<string, string[]>
        {
            {
                "/DCL",
                new[]
                {
                    "G221"
                }
            },

            {
                "/DCL/DCL_LOAD",
                new[]
                {
                    "G31_1","G31_13","G31_14","G31_14_2","G31_15","G31_1_1","G31_1_2","G31_1_3",
                    "G31_1_4","G31_1_5","G31_1_6","G31_1_7","G31_1_8","G31_1_9","G31_1_10",
                    "G31_2","G31_20","G31_7","G31_71","G31_8","G31_8_1","G31_81","G31_82",
                    "G3111","G3112","G32","G33","G34","G35","G36","G38","G38_2","G41A","G42",
                    "G45","G46","ITEM_CODE","ITEM_NAME1","ITEM_PRICE","ITEM_WEIGHT","PACK_CODE",
                    "PACKCOUNTFULL","PACKCOUNTPART", "PLATUSL"
                }
            }, 

            {
                "/DCL/DCL_LOAD/DCL_LOAD_ITEM",
                new[]
                {
                    "QUANTITY", "ADDINFO", "UNIT_CODE", "UNIT_NAME",
                    "G31_16","G31_17","G31_18","G31_19", "ISSUEDATE", "SERIALNUMBERS"
                }
            }

        };

        /// <summary>
        /// Wires every view event to its handler. It also listens to the shared ParamFields
        /// instance, so parameter changes reach UpdateRules.
        /// </summary>
        internal DataBindPresenter(IDataBindView view, PresenterParam[] presenterParams)
            : base(view, presenterParams)
        {
            View.FormLoad += ViewOnLoad;
            View.BindColumn += ViewOnBindColumn;
            View.DeleteColumn += ViewOnDeleteColumn;
            View.ClearColumn += ViewOnClearColumn;
            View.ChangeSummaryDisplayFormat += ViewOnChangeSummaryDisplayFormat;
            View.DataPasted += ViewOnDataPasted;
            View.DataClear += ViewOnDataClear;
            View.DoTransform += ViewOnDoTransform;
            View.OpenSchema += ViewOnOpenSchema;
            View.SaveSchema += ViewOnSaveSchema;
            View.CalculateRule += ViewOnCalculateRule;

            ParamFields.Instance.OnSetParams += ParamFieldsOnSetParams;
        }

        /// <summary>
        /// The rule is taken from the column before the column is removed, because the rule can no
        /// longer be reached through the column afterwards. All script rules are then recomputed
        /// over every row.
        /// </summary>
        void ViewOnDeleteColumn(object sender, Interfaces.EventArgs<string> eventArgs)
        {
            _tf.Childs[0].Childs.Remove(_data.Columns[eventArgs.Arg].GetFieldRule());
            _data.Columns.Remove(eventArgs.Arg);

            CalculateRule(null, -1);
        }

        /// <summary>
        /// Parameter changes may change field colours, so rule colours are reapplied.
        /// </summary>
        void ParamFieldsOnSetParams(object sender, EventArgs eventArgs)
        {
            UpdateRules();
        }

        /// <summary>
        /// When the grid has no sorted columns, this returns the live _data itself rather than a
        /// copy. Otherwise it returns a new table whose rows follow the grid's display order.
        /// </summary>
        private DataTable GetSortedData()
        {
            if (View.SortedColumns == null || !View.SortedColumns.Any())
                return _data;

            var t = _data.Copy();
            var rowHandles = View.RowHandles;
            var dw = t.DefaultView;
            // The helper column is added to the copy only, so _data keeps its columns. A row whose
            // index is missing from RowHandles gets -1 and sorts first.
            dw.Table.Columns.Add("rowId", typeof(int));

            // Tags each copied row with the position the grid shows it at (RowHandles lists the
            // handles in the order shown), so sorting by that tag rebuilds the on-screen order.
            foreach (DataRow row in dw.Table.Rows)
                row["rowId"] = Array.IndexOf(rowHandles, dw.Table.Rows.IndexOf(row));

            // Example: RowHandles [2,0,1] tags rows 0, 1 and 2 with 1, 2 and 0. Sorting by the tag
            // and calling ToTable gives the rows in the order 2, 0, 1.
            dw.Sort = "rowId";
            dw.Table.Columns.Remove("rowId");

            return dw.ToTable();
        }

        /// <summary>
        /// Empties every cell of the named column, then reruns all script rules over all rows. A
        /// column holding a script rule is therefore refilled.
        /// </summary>
        void ViewOnClearColumn(object sender, Interfaces.EventArgs<string> eventArgs)
        {
            foreach (DataRow row in _data.Rows)
                row[eventArgs.Arg] = null;

            CalculateRule(null, -1);
        }

        /// <summary>
        /// Arg[0] is the column name and Arg[1] the mask. The mask is stored in ParamFields against
        /// the FullId of the field bound to that column.
        /// </summary>
        void ViewOnChangeSummaryDisplayFormat(object sender, Interfaces.EventArgs<string[]> eventArgs)
        {
            ParamFields.Instance.SetSummaryMask(
                _data.Columns[eventArgs.Arg[0]].GetFieldInfo().FullId,
                eventArgs.Arg[1]);
        }

        /// <summary>
        /// Passes the event argument, the table, the first data row and the currency code to the
        /// schema helper.
        /// </summary>
        void ViewOnSaveSchema(object sender, Interfaces.EventArgs<string> eventArgs)
        {
            if (_data == null)
                throw new Exception("Необходимо сначала вставить данные из Excel");

            var schemaManager = new ConverterLiteSchemaHelper(View.ViewManager);
            schemaManager.SaveSchema(eventArgs.Arg, _data, View.FirstDataRow, View.CurrencyCode);
        }

        /// <summary>
        /// The helper loads the schema into the existing _data instance and returns the first data
        /// row and currency code. Captions and rules are refreshed before those two values are
        /// pushed back to the view.
        /// </summary>
        void ViewOnOpenSchema(object sender, Interfaces.EventArgs<string> eventArgs)
        {
            if (_data == null)
                throw new Exception("Необходимо сначала вставить данные из Excel");

            var schemaManager = new ConverterLiteSchemaHelper(View.ViewManager);

            int firstDataRow;
            string currencyCode;

            schemaManager.OpenSchema(eventArgs.Arg, _data, out firstDataRow, out currencyCode);


            foreach (DataColumn column in _data.Columns)
                UpdateColumnCaption(_data.Columns.IndexOf(column));

            UpdateRules();

            View.FirstDataRow = firstDataRow;
            View.CurrencyCode = currencyCode;
        }

        /// <summary>
        /// Hands the form's parameter field list to the shared ParamFields, which then raises
        /// OnSetParams.
        /// </summary>
        void ViewOnLoad(object sender, Interfaces.EventArgs<List<ParamField>> eventArgs)
        {
            ParamFields.Instance.SetParams(eventArgs.Arg);
        }

        /// <summary>
        /// Stores the chosen field on the column and refreshes its caption. UpdateRules then
        /// renames and recolours the column's rule to match.
        /// </summary>
        void ViewOnBindColumn(object sender, Interfaces.EventArgs<ColumnBindInfo> eventArgs)
        {
            UpdateColumnFieldInfo(eventArgs.Arg.ColumnId, eventArgs.Arg.FieldInfo);
            UpdateRules();
        }

        /// <summary>
        /// The order of steps matters. FillDataSource must set _data before GenerateRules reads it,
        /// and GenerateRules must create the root before UpdateRules reads _tf.Childs[0]. When the
        /// paste carries a script rule, only that rule is evaluated, over all rows.
        /// </summary>
        void ViewOnDataPasted(object sender, Interfaces.EventArgs<PastedData> eventArgs)
        {
            string csvData = eventArgs.Arg.Data;

            var reader = new StringReader(csvData);

            DataTable newData;

            using (var parser = new GenericParserAdapter(reader))
            {
                // With no header row, every pasted line becomes data. Column names are overwritten
                // later by SetColumnNames or JoinTables.
                parser.FirstRowHasHeader = false;
                parser.ColumnDelimiter = ';';
                // The last parsed data row is dropped.
                parser.SkipEndingDataRows = 1;

                newData = parser.GetDataTable();
            }

            FillDataSource(newData, eventArgs.Arg.BindingLocation);

            GenerateRules(eventArgs.Arg.Rule);

            UpdateRules();

            if (eventArgs.Arg.Rule != null)
                CalculateRule(eventArgs.Arg.Rule, -1);
        }

        /// <summary>
        /// A grid row handle is turned into its position in RowHandles. Example: RowHandles [3,1,2]
        /// with handle 1 gives rowId 1. A handle of -1, or one not found, leaves rowId at -1, so
        /// every row is computed.
        /// </summary>
        void ViewOnCalculateRule(object sender, Interfaces.EventArgs<CalculateParam> eventArgs)
        {
            var rowId = -1;
            if (eventArgs.Arg.RowHandle > -1)
                rowId = Array.IndexOf(View.RowHandles, eventArgs.Arg.RowHandle);

            CalculateRule(eventArgs.Arg.Rule, rowId);

            UpdateColumnCaption(eventArgs.Arg.Rule);
        }

        /// <summary>
        /// Evaluates script rules and writes each value into the column whose stored rule has the
        /// same Guid. A null rule means every root child with a ScriptRuleDataSource. A rowId of -1
        /// means all rows, and any other value means just that row.
        /// </summary>
        private void CalculateRule(IRule rule, int rowId)
        {
            var rules = new List<IRule>();

            if (rule == null)
            {
                rules =
                    _tf.Childs[0].Childs
                       .Where(c => c.Source is ScriptRuleDataSource)
                       .ToList();
            }
            else
                rules.Add(rule);

            // With no script rules there is nothing to write, so the root source is left
            // untouched.
            if (!rules.Any())
                return;

            var sds = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, "");
            sds.Data = _data;
            // Points the root source at the current _data. A merge replaces _data with a new
            // table, so the source could otherwise still iterate the earlier one.
            _tf.Childs[0].Source.ChangeDocument(sds);

            var rowNum = -1;

            // Each call builds a fresh execution context over the transformation, so nothing
            // carries over between runs.
            var context = new TransferExecutionContext(new RuleAccessor(_tf), new ProgressReporter());

            _tf.Childs[0].MoveFirst(context);

            while (!_tf.Childs[0].EOF)
            {
                rowNum++;

                // Example with rowId 2: rows 0 and 1 are skipped with MoveNext, row 2 is
                // evaluated, and the method returns once rowNum reaches 3.
                if (rowId > -1)
                {
                    if (rowNum < rowId)
                    {
                        _tf.Childs[0].MoveNext();
                        continue;
                    }
                    else if (rowNum > rowId)
                        return;
                }

                // rowNum is used as an index into _data.Rows, so the source's row order must match
                // the table's own row order.
                foreach (var currentRule in rules)
                {
                    // find column with defined rule
                    var column =
                        _data
                        .Columns
                        .Cast<DataColumn>()
                        .FirstOrDefault(c =>
                            (c.GetFieldRule() != null && c.GetFieldRule().Guid == currentRule.Guid));

                    // A script rule that never got a free column has nowhere to write and is
                    // skipped.
                    if (column == null)
                        continue;

                    var columnId = _data.Columns.IndexOf(column);

                    // Any exception from GetValue writes an empty string into the cell instead of
                    // stopping the loop.
                    try
                    {
                        _data.Rows[rowNum][columnId] = currentRule.GetValue();
                    }
                    catch
                    {
                        _data.Rows[rowNum][columnId] = "";
                    }
                }

                // перемещаемся к следующей строе источника данных
                _tf.Childs[0].MoveNext();
            }
        }

        /// <summary>
        /// Dropping both the table and the whole rule tree makes the next paste take the
        /// first-paste path in FillDataSource.
        /// </summary>
        void ViewOnDataClear(object sender, EventArgs eventArgs)
        {
            _data = null;
            _tf.Childs.Clear();
        }

        /// <summary>
        /// The field list is filled once the view is shown, and that step also creates
        /// _dstDocument.
        /// </summary>
        protected override void OnViewShown()
        {
            base.OnViewShown();
            FillFieldInfos();
        }

        /// <summary>
        /// FieldInfo.Empty is put first so that a column can be left unbound.
        /// </summary>
        void FillFieldInfos()
        {
            var items = GenerateFieldInfos();

            View.FieldInfos = new[] { FieldInfo.Empty }.Concat(items).ToList();
        }
        /**
         * Заполнить список доступных полей
         * */
        IEnumerable<FieldInfo> GenerateFieldInfos()
        {
            // The destination document is kept in _dstDocument for later use by ViewOnDoTransform.
            // Both the SelectMany and the OrderBy are lazy, so they run when FillFieldInfos calls
            // ToList.
            _dstDocument = DstDocumentManager.CreateDocument("DclConv.App", "cddl");

            var itemsAll = UsedFields.Keys.SelectMany(GenerateFieldInfos);

            return itemsAll.OrderBy(fi => fi.FieldName);
        }

        /// <summary>
        /// Keeps the element's non-table items whose names are listed in UsedFields for this path.
        /// Each one becomes a FieldInfo of the path, name and description. The result is sorted
        /// here and again after all paths are combined.
        /// </summary>
        IEnumerable<FieldInfo> GenerateFieldInfos(string table)
        {
            var itmAll = _dstDocument.GetElement(table).Items;

            var itm = itmAll.Where(i => !i.IsTable() && UsedFields[table].Contains(i.Name)).ToList();

            var items = itm
                .Select(f => new FieldInfo(table, f.Name, f.Description));

            return items.OrderBy(f => f.FieldName).ToList();
        }

        void FillDataSource(DataTable newData, DataBindingLocation location)
        {
            // A first paste or a Replace paste replaces the table and drops all rules. Other
            // pastes are merged, using the current display order of the existing rows.
            if (_data == null || location == DataBindingLocation.Replace)
            {
                _data = newData;
                _tf.Childs.Clear();

                // Columns are named "0", "1", "2" and so on. GetMaxColumnName depends on these
                // numeric names, and field sources are matched to columns by name.
                SetColumnNames(_data, 0);
                // The default clear=true resets every column to FieldInfo.Empty.
                FillTableHeader();
            }
            else
            {
                // Merging with the display-ordered data means new rows or columns line up with
                // what the grid shows. The result is a new table.
                _data = JoinTables(GetSortedData(), newData, location, JoinType.Left);
                // With clear=false, only columns without extended properties are reset to
                // FieldInfo.Empty. Columns copied from the main table keep their binding.
                FillTableHeader(false);
            }

            View.DataSource = _data;
        }

        /// <summary>
        /// Top and Bottom stack the pasted rows onto the existing ones, matching cells by column
        /// position. Left and Right place the pasted columns beside the existing ones, pairing rows
        /// by index.
        /// </summary>
        DataTable JoinTables(DataTable mainTable, DataTable joinedTable, DataBindingLocation location, JoinType joinType)
        {

            // The highest numeric column name is the base for naming any added columns.
            var maxColumnName = GetMaxColumnName(mainTable);

            switch (location)
            {
                case DataBindingLocation.Top:
                case DataBindingLocation.Bottom:
                    {
                        var result = mainTable.Clone();

                        // Example: main columns "0" to "2" and a 5-column paste add "3" and "4". A
                        // paste with fewer columns leaves the remaining cells of its rows at their
                        // defaults.
                        if (result.Columns.Count < joinedTable.Columns.Count)
                        {
                            while (result.Columns.Count < joinedTable.Columns.Count)
                                result.Columns.Add((++maxColumnName).ToString());
                        }

                        foreach (var row in mainTable.Rows.Cast<DataRow>())
                            result.Rows.Add(row.ItemArray);

                        if (location == DataBindingLocation.Bottom)
                            foreach (DataRow row in joinedTable.Rows)
                                result.Rows.Add(row.ItemArray);
                        else
                        {
                            // Each pasted row is inserted at the next index, so the pasted block
                            // keeps its own order above the old rows.
                            var rowid = 0;
                            foreach (DataRow row in joinedTable.Rows)
                            {
                                var newRow = result.NewRow();
                                newRow.ItemArray = row.ItemArray;
                                result.Rows.InsertAt(newRow, rowid++);
                            }
                        }

                        return result;
                    }
                case DataBindingLocation.Left:
                case DataBindingLocation.Right:
                    {
                        // Pasted columns continue the numbering. Example: with main columns "0" to
                        // "2", the pasted ones become "3", "4" and so on.
                        SetColumnNames(joinedTable, ++maxColumnName);

                        // Temporary index columns let rows be paired by position. The clone and
                        // the copied columns include them, and they are removed before returning.
                        mainTable.Columns.Add("mainID");
                        joinedTable.Columns.Add("joinedID");

                        var rowid = 0;
                        foreach (DataRow row in mainTable.Rows)
                            row["mainID"] = rowid++;

                        rowid = 0;
                        foreach (DataRow row in joinedTable.Rows)
                            row["joinedID"] = rowid++;

                        var result = mainTable.Clone();

                        var joinedColumns =
                            joinedTable.Columns
                                .OfType<DataColumn>()
                                .Select(dc => new DataColumn(dc.ColumnName, dc.DataType, dc.Expression, dc.ColumnMapping));

                        result.Columns.AddRange(joinedColumns.ToArray());

                        IEnumerable<object[]> itemLeftArrays;

                        if (joinType == JoinType.Left)
                        {
                            // The longer table drives the join so no row is lost. Example: 3 main
                            // rows and a 5-row paste. The paste drives, and rows 3 and 4 get empty
                            // main values from a NewRow.
                            if (mainTable.Rows.Count >= joinedTable.Rows.Count)
                            {
                                itemLeftArrays =
                                    mainTable.AsEnumerable()
                                        .GroupJoin(joinedTable.AsEnumerable(),
                                            rowLeft => rowLeft["mainID"],
                                            rowRight => rowRight["joinedID"],
                                            (rowLeft, gj) => new { rowLeft, gj })
                                        .SelectMany(
                                            c => c.gj.DefaultIfEmpty(),
                                            (c, subRight) => c.rowLeft.ItemArray.Concat(subRight == null ? joinedTable.NewRow().ItemArray : subRight.ItemArray).ToArray()
                                        );
                            }
                            else
                            {
                                // Main values are still concatenated first, so the cells line up
                                // with result's column order, which puts the main columns before
                                // the pasted ones.
                                itemLeftArrays =
                                    joinedTable.AsEnumerable()
                                        .GroupJoin(mainTable.AsEnumerable(),
                                            rowLeft => rowLeft["joinedID"],
                                            rowRight => rowRight["mainID"],
                                            (rowLeft, gj) => new { rowLeft, gj })
                                        .SelectMany(
                                            c => c.gj.DefaultIfEmpty(),
                                            (c, subRight) => (subRight == null ? mainTable.NewRow().ItemArray : subRight.ItemArray).Concat(c.rowLeft.ItemArray).ToArray()
                                        );
                            }
                        }
                        else
                        {
                            // Any other join type keeps only rows present in both tables.
                            itemLeftArrays =
                                mainTable.AsEnumerable()
                                    .Join(joinedTable.AsEnumerable(),
                                        rowLeft => rowLeft["mainID"],
                                        rowRight => rowRight["joinedID"],
                                        (rowLeft, rowRight) => rowLeft.ItemArray.Concat(rowRight.ItemArray).ToArray()
                                    );
                        }

                        foreach (var item in itemLeftArrays)
                            result.Rows.Add(item);

                        // For Left, the pasted columns are moved to the front in their own order.
                        // The main columns follow.
                        if (location == DataBindingLocation.Left)
                        {
                            var ordinal = -1;
                            foreach (DataColumn col in joinedTable.Columns)
                                result.Columns[col.ColumnName].SetOrdinal(++ordinal);

                        }

                        result.Columns.Remove("mainID");
                        result.Columns.Remove("joinedID");

                        return result;
                    }
            }

            // Any other location returns the pasted table unchanged.
            return joinedTable;
        }

        /// <summary>
        /// Renames columns in their current order to consecutive numbers starting at startIndex.
        /// </summary>
        void SetColumnNames(DataTable table, int startIndex)
        {
            if (table == null)
                return;

            foreach (DataColumn dataColumn in table.Columns)
            {
                dataColumn.ColumnName = startIndex.ToString();
                startIndex++;
            }
        }

        /// <summary>
        /// Names that fail to convert to an integer are ignored. Example: "0", "1", "7" and
        /// "mainID" give 7. A table with no numeric names gives 0.
        /// </summary>
        int GetMaxColumnName(DataTable table)
        {
            var maxColumnName = 0;

            foreach (DataColumn dataColumn in table.Columns)
                try
                {
                    var columnName = Convert.ToInt32(dataColumn.ColumnName);
                    if (columnName > maxColumnName)
                        maxColumnName = columnName;
                }
                catch { }

            return maxColumnName;
        }

        void FillTableHeader(bool clear = true)
        {
            foreach (DataColumn col in _data.Columns)
            {
                if (col.ExtendedProperties.Count == 0 || clear)
                    col.SetFieldInfo(FieldInfo.Empty);

                UpdateColumnCaption(_data.Columns.IndexOf(col));
            }
        }

        void UpdateColumnFieldInfo(int columnId, FieldInfo fieldInfo)
        {
            var col = _data.Columns[columnId];
            col.SetFieldInfo(fieldInfo);
            UpdateColumnCaption(columnId);
        }

        /// <summary>
        /// The caption is the bound field name, a line break, the column name in brackets and, for
        /// a script rule, the rule's name. Example: "G31_1\r\n[3] ".
        /// </summary>
        void UpdateColumnCaption(int columnId)
        {

            if (columnId < 0)
                return;

            var col = _data.Columns[columnId];

            if (col == null)
                return;

            var fieldInfo = col.GetFieldInfo();
            col.Caption =
                string.Format("{0}\r\n[{1}] {2}",
                    fieldInfo.FieldName,
                    col.ColumnName,
                    col.GetFieldRule() != null && col.GetFieldRule().Source is ScriptRuleDataSource ? col.GetFieldRule().Name : "");
        }

        /// <summary>
        /// A rule held by no column maps to -1, which the index overload ignores.
        /// </summary>
        void UpdateColumnCaption(IRule rule)
        {
            var col = GetColumnByRule(rule);
            var colId = col != null ? _data.Columns.IndexOf(col) : -1;
            UpdateColumnCaption(colId);
        }

        DataColumn GetColumnByRule(IRule rule)
        {
            if (rule == null)
                return null;

            return
                _data.Columns.Cast<DataColumn>()
                    .FirstOrDefault(c => c.GetFieldRule() != null && c.GetFieldRule().Guid == rule.Guid);
        }

        /// <summary>
        /// With a script rule, it gets a script context over the transformation, is added under the
        /// root, and goes to the first column without a rule. Its colour comes from that column's
        /// field. Without a rule, one field rule is created for each field source whose column has
        /// no rule yet.
        /// </summary>
        void GenerateRules(IRule rule)
        {
            if (_data == null)
                return;

            if (rule != null)
            {
                var rds = (ScriptRuleDataSource)rule.Source;
                rds.SetScriptContext(new ScriptExecutionContext(new RuleDataAccessor(_tf)));

                // A first or Replace paste has just dropped the root: it is made over the table as below.
                if (!_tf.Childs.Any())
                {
                    var rootSds = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, "");
                    rootSds.Data = _data;
                    _tf.AddChildRule(new Rule(_tf, rootSds.CreateRuleDataSource(""), false), true);
                }
                _tf.Childs[0].AddChildRule(rule, true);

                var freeColumn = _data.Columns
                    .Cast<DataColumn>()
                        .FirstOrDefault(c => c.GetFieldRule() == null);

                // When every column already has a rule, the script rule stays in the tree but no
                // column shows its values.
                if (freeColumn == null)
                    return;

                // An unbound column gives colour 0. Otherwise the colour comes from ParamFields
                // for the bound field.
                rule.ColorARGB = freeColumn.GetFieldInfo() == FieldInfo.Empty ? 0 : ParamFields.Instance[freeColumn.GetFieldInfo().FullId].ColorARGB;

                freeColumn.SetFieldRule(rule);
                UpdateColumnCaption(rule);

                return;
            }

            var sds = (DataTableSrcDocument)SrcDocumentManager.CreateDocument(SrcDocumentType.DataTable, "");
            sds.Data = _data;

            var rootSource = sds.CreateRuleDataSource("");
            IRule root;

            //Создадим корневое правило
            if (!_tf.Childs.Any())
            {
                root = new Rule(_tf, rootSource, false);
                _tf.AddChildRule(root, true);
            }
            else
                root = _tf.Childs[0];

            // Field sources are addressed by column name, so fieldSource.ID indexes _data.Columns
            // directly.
            foreach (var fieldSource in ((ITableDataSource)root.Source).GetFieldDataSources())
            {
                // создать правила (если их нет)
                if (_data.Columns[fieldSource.ID].GetFieldRule() == null)
                {
                    var fieldRule = new Rule(root, fieldSource, true);
                    root.AddChildRule(fieldRule, true);
                }
            }
        }

        /// <summary>
        /// For each column, the rule is the root child whose source ID equals the column name,
        /// falling back to the rule stored on the column, which is how script rules are found.
        /// Field rules get the caption-style name. All found rules get the bound field's colour, or
        /// 0, and are stored back on the column.
        /// </summary>
        void UpdateRules()
        {
            if (_data == null)
                return;

            foreach (DataColumn column in _data.Columns)
            {
                var rule = _tf.Childs[0].Childs.FirstOrDefault(c => c.Source.ID == column.ColumnName);

                if (rule == null)
                    rule = column.GetFieldRule();

                if (rule != null)
                {
                    if (rule.Source is DataTableFieldRuleDataSource)
                        rule.Name = string.Format("{0}\r\n[{1}]", column.GetFieldInfo().FieldName, column.ColumnName);

                    rule.ColorARGB = column.GetFieldInfo() == FieldInfo.Empty ? 0 : ParamFields.Instance[column.GetFieldInfo().FullId].ColorARGB;

                    column.SetFieldRule(rule);
                }
            }
        }

        /// <summary>
        /// Passes the display-ordered data, the destination document built when the view was shown,
        /// the custom values and the grid state to the helper. The helper is disposed when the
        /// transform finishes.
        /// </summary>
        void ViewOnDoTransform(object sender, EventArgs eventArgs)
        {
            var customFields = GetCustomFields();

            using (var tr = new ConverterLiteTransformatioHelper(
                GetSortedData(),
                _dstDocument,
                customFields,
                View.FirstDataRow,
                View.SortedColumns,
                View.SelectedCells,
                View.RowHandles
                ))
            {
                tr.DoTransform();
            }
        }

        /// <summary>
        /// Maps destination paths to values taken from the view. Each value is added only when the
        /// view supplies one, and the date is written as yyyy.MM.dd.
        /// </summary>
        Dictionary<string, string> GetCustomFields()
        {
            var customFields = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(View.CurrencyCode))
            {
                customFields["/DCL/G221"] = View.CurrencyCode.Trim();
            }

            if (!string.IsNullOrWhiteSpace(View.InvoiceNumber))
            {
                customFields["/DCL/DCL_LOAD/DCL_LOAD_DOC/G442"] = View.InvoiceNumber.Trim();
            }

            if (View.InvoiceDate != DateTime.MinValue)
            {
                customFields["/DCL/DCL_LOAD/DCL_LOAD_DOC/G443"] = View.InvoiceDate.ToString("yyyy.MM.dd");
            }

            // The fixed G441 code is added only when at least one of the other values was set.
            if (customFields.Any())
            {
                customFields["/DCL/DCL_LOAD/DCL_LOAD_DOC/G441"] = "04021";
            }

            return customFields;
        }
    }
}
