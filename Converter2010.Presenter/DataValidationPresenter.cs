/*
 * Builds the rows of a validation grid from the scheme's rules. LoadData walks the top-level
 * rules, and CheckTable recurses into table rules, moving through each table's records once and
 * collecting its field values. CheckValues then summarises those values, and AddRow records each
 * rule with its source and binding. One TransferExecutionContext per load is shared by every
 * table. The grid is rebuilt whenever the view asks for an update, or after an Excel range changes
 * through the range dialog. Errors are caught per rule and shown as that row's Result, so one
 * failing rule does not stop the check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter.Interfaces;
using Converter2010.Presenter.UiTypeWrappers;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Reads the scheme's data through its rules, as a transfer reads it: the records of each
    /// table (after its filters) and the values of each field, and reports what cannot be read and
    /// the bound fields left empty.
    /// </summary>
    [RequiresParam(typeof(Transformation))]
    public class DataValidationPresenter : PresenterBase<IDataValidationView>
    {
        /// <summary>
        /// How many values of a field the view shows.
        /// </summary>
        private const int ShownValues = 5;

        internal DataValidationPresenter(IDataValidationView view, PresenterParam[] presenterParams)
            : base(view, presenterParams)
        {
            View.UpdateData += (sender, e) => LoadData();
            View.EditCurrentRule += View_EditCurrentRule;
            // The handlers are attached first, and the first load runs here, so the view has data
            // as soon as the presenter exists.
            LoadData();
        }

        private Transformation Transformation
        {
            get { return Params.FindByType<Transformation>(); }
        }

        private void LoadData()
        {
            var rows = new List<DataValidationRow>();
            // This context is passed down to every table, nested ones included, so all MoveFirst
            // calls of one load run in the same context.
            var context = new TransferExecutionContext(new RuleAccessor(Transformation), new ProgressReporter());
            foreach (IRule rule in Transformation.Childs)
            {
                if (rule.IsTable())
                {
                    CheckTable(rule, "", context, rows);
                    continue;
                }
                var row = AddRow(rule, "", rows);
                try
                {
                    // A top-level field rule gives a single value, so it is checked as a
                    // one-element list; an empty value yields "Пустое значение".
                    CheckValues(row, new List<string> { rule.GetValue() });
                }
                catch (Exception e)
                {
                    row.Result = e.Message;
                }
            }
            View.DataSource = new BindingList<DataValidationRow>(rows);
        }

        private static void CheckTable(IRule table, string indent, TransferExecutionContext context, List<DataValidationRow> rows)
        {
            var tableRow = AddRow(table, indent, rows);
            // Only direct field children are read in the record loop; nested tables get their own
            // pass through the recursion below.
            List<IRule> fields = table.Childs.Where(r => !r.IsTable()).ToList();
            var values = fields.ToDictionary(f => f, f => new List<string>());
            bool read = false;
            try
            {
                int count = 0;
                // count grows once per record, e.g. three records give "Записей: 3", and each
                // field's list then holds three values.
                for (table.MoveFirst(context); !table.EOF; table.MoveNext(), count++)
                {
                    foreach (IRule field in fields)
                        values[field].Add(field.GetValue());
                }
                tableRow.Values = "Записей: " + count;
                // read stays false when moving through the records throws, so the fields below are
                // listed without values instead of being checked against partial lists.
                read = true;
            }
            catch (Exception e)
            {
                tableRow.Result = e.Message;
            }

            // Child rows follow their table in Childs order, four spaces deeper per level, so the
            // flat list shows the rule tree.
            foreach (IRule child in table.Childs)
            {
                if (child.IsTable())
                    CheckTable(child, indent + "    ", context, rows);
                else if (read)
                    CheckValues(AddRow(child, indent + "    ", rows), values[child]);
                else
                    AddRow(child, indent + "    ", rows);
            }
        }

        private static void CheckValues(DataValidationRow row, List<string> values)
        {
            // For example, 7 values show the first five joined by "; ", followed by "; ...".
            row.Values = string.Join("; ", values.Take(ShownValues)) + (values.Count > ShownValues ? "; ..." : "");
            int empty = values.Count(string.IsNullOrEmpty);
            // BoundTo comes from DestinationPath in AddRow; rules without it only show values and
            // never report empties.
            if (row.Rule.BoundTo != null && empty > 0)
                row.Result = values.Count == 1 ? "Пустое значение" : "Пустых значений: " + empty;
        }

        private static DataValidationRow AddRow(IRule rule, string indent, List<DataValidationRow> rows)
        {
            var row = new DataValidationRow(rule, indent + rule.Name) { BoundTo = rule.DestinationPath };
            // SourcePath can throw; the row is still added, carrying the error as its Result.
            try
            {
                row.Source = rule.SourcePath;
            }
            catch (Exception e)
            {
                row.Result = e.Message;
            }
            rows.Add(row);
            return row;
        }

        /// <summary>
        /// Opens the range of the current rule's table (its file, sheet, range and base cell) and
        /// reads the data again once it is changed.
        /// </summary>
        private void View_EditCurrentRule(object sender, EventArgs e)
        {
            var row = View.CurrentRule as DataValidationRow;
            if (row == null)
                return;

            // For a field rule, the range belongs to its parent table, so that table is the one
            // edited.
            IRule table = row.Rule.IsTable() ? row.Rule : row.Rule.Parent;
            if (!(table is Rule) || !(table.Source is ExcelRuleDataSource))
            {
                View.ViewManager.ShowMessage("Диапазон можно изменить только у таблиц Excel и их полей.");
                return;
            }

            using (var view = View.ViewManager.CreateView<IRangeSelectionView>(PresenterParam.From<IRule>(table)))
            {
                // The data is read again only when the dialog closes with OK.
                if (View.ViewManager.ShowViewDialog(view) == DialogResult.OK)
                    LoadData();
            }
        }
    }
}
