using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.Data;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using FieldInfo = Converter2010.Presenter.FieldInfo;
using UiDialogResult = Converter2010.Presenter.UiTypeWrappers.DialogResult;
using UiMessageBoxButtons = Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons;
using UiMessageBoxIcon = Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon;

namespace Converter2010
{
    /// <summary>
    /// Pasted data in a grid whose columns are bound to the declaration's fields (right click on a
    /// column header), with the invoice's number, date and currency; presented by DataBindPresenter.
    /// The header buttons delete or clear a column or recalculate its script, the footer buttons
    /// change the number of decimals of a column's sum.
    /// </summary>
    public partial class DataBindView : ControlViewBase, IDataBindView
    {
        private DataTable _data;
        private bool _transferSelected;
        private readonly ColumnHeaderFooterExtender _extender;

        public DataBindView()
        {
            InitializeComponent();
            // Two lines of caption (field, then column), and room for the header's buttons.
            gridView.ColumnPanelRowHeight = 40;
            gridView.MouseUp += GridViewOnMouseUp;
            _extender = new ColumnHeaderFooterExtender(gridView, OnExtenderButtonClick);
            _extender.AddCustomButton();
            _extender.AddCustomButtonFooter();
            _extender.SubscribeToEvents();
        }

        private GridView gridView
        {
            get { return (GridView)gridControl1.MainView; }
        }

        #region IDataBindView

        public DataTable DataSource
        {
            get { return _data; }
            set
            {
                _data = value;
                gridControl1.DataSource = value;
                UpdateColumns();
            }
        }

        public IList<FieldInfo> FieldInfos { get; set; }

        public string InvoiceNumber
        {
            get { return txtInvoiceNumber.Text; }
            set { txtInvoiceNumber.Text = value; }
        }

        /// <summary>
        /// DateTime.MinValue while no date is chosen.
        /// </summary>
        public DateTime InvoiceDate
        {
            get { return dateInvoice.Checked ? dateInvoice.Value.Date : DateTime.MinValue; }
            set
            {
                dateInvoice.Checked = value >= dateInvoice.MinDate;
                if (dateInvoice.Checked)
                    dateInvoice.Value = value;
            }
        }

        public string CurrencyCode
        {
            get { return txtCurrencyCode.Text; }
            set { txtCurrencyCode.Text = value; }
        }

        public int FirstDataRow
        {
            get { return (int)spinFirstDataRow.Value; }
            set { spinFirstDataRow.Value = Math.Min(Math.Max(value, 1), spinFirstDataRow.Maximum); }
        }

        /// <summary>
        /// The selected cells while a transfer of the selection runs; none otherwise, so that a
        /// transfer takes every row.
        /// </summary>
        public GridCell[] SelectedCells
        {
            get { return _transferSelected ? gridView.GetSelectedCells() : new GridCell[0]; }
        }

        public GridColumnReadOnlyCollection SortedColumns
        {
            get { return gridView.SortedColumns; }
        }

        /// <summary>
        /// The handles of the rows in the order they are shown.
        /// </summary>
        public int[] RowHandles
        {
            get { return Enumerable.Range(0, _data != null ? _data.Rows.Count : 0).Select(i => gridView.GetRowHandle(i)).ToArray(); }
        }

        public event EventHandler<EventArgs<List<ParamField>>> FormLoad;
        public event EventHandler<EventArgs<ColumnBindInfo>> BindColumn;
        public event EventHandler<EventArgs<string>> DeleteColumn;
        public event EventHandler<EventArgs<string>> ClearColumn;
        public event EventHandler<EventArgs<string[]>> ChangeSummaryDisplayFormat;
        public event EventHandler<EventArgs<PastedData>> DataPasted;
        public event EventHandler DataClear;
        public event EventHandler DoTransform;
        public event EventHandler<EventArgs<string>> OpenSchema;
        public event EventHandler<EventArgs<string>> SaveSchema;
        public event EventHandler<EventArgs<CalculateParam>> CalculateRule;

        #endregion

        /// <summary>
        /// Pastes the clipboard's table: the first paste fills the grid, a later one goes where
        /// LocationDlg says (in place of the data, or beside it).
        /// </summary>
        public void NotifyPaste()
        {
            var text = GetClipboardTable();
            if (string.IsNullOrEmpty(text))
                return;

            var location = DataBindingLocation.Replace;
            if (_data != null)
            {
                using (var dlg = new LocationDlg())
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    location = dlg.DataBindingLocation;
                }
            }

            Raise(DataPasted, new PastedData(text, location, null));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The field settings saved by the settings dialog last time.
            if (!DesignMode)
                Raise(FormLoad, new AppConfig().ReadLite());
        }

        /// <summary>
        /// Raises a view event, then shows what the presenter changed in the columns.
        /// </summary>
        private void Raise<T>(EventHandler<EventArgs<T>> handler, T arg)
        {
            if (handler != null)
                handler(this, new EventArgs<T>(arg));
            UpdateColumns();
        }

        /// <summary>
        /// Captions come from the data's columns; a column bound to a field whose settings show a
        /// sum gets one in the footer, in the field's format.
        /// </summary>
        private void UpdateColumns()
        {
            foreach (GridColumn column in gridView.Columns)
            {
                var dataColumn = _data != null ? _data.Columns[column.FieldName] : null;
                if (dataColumn == null)
                    continue;
                column.Caption = dataColumn.Caption;
                var field = dataColumn.GetFieldInfo();
                var sum = field != null && field != FieldInfo.Empty && field.ShowSummary;
                column.SummaryItem.SummaryType = sum ? SummaryItemType.Sum : SummaryItemType.None;
                column.SummaryItem.DisplayFormat = sum ? field.SummaryMask : "";
            }
            gridView.InvalidateColumnHeader(null);
            gridView.InvalidateFooter();
        }

        /// <summary>
        /// Excel's table in CSV (cells separated by ';', the list separator); otherwise text with
        /// tab-separated cells, turned into the same form.
        /// </summary>
        private static string GetClipboardTable()
        {
            var data = Clipboard.GetDataObject();
            if (data == null)
                return null;

            var csv = data.GetData(DataFormats.CommaSeparatedValue);
            var stream = csv as Stream;
            if (stream != null)
                using (var reader = new StreamReader(stream, Encoding.Default))
                    csv = reader.ReadToEnd();
            if (csv is string)
                return (string)csv;

            var text = data.GetData(DataFormats.UnicodeText) as string ?? data.GetData(DataFormats.Text) as string;
            if (string.IsNullOrEmpty(text))
                return null;
            if (!text.EndsWith("\n"))
                text += "\r\n";
            return string.Join("\r\n", text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                .Select(line => string.Join(";", line.Split('\t').Select(cell =>
                    cell.IndexOfAny(new[] { ';', '"' }) < 0 ? cell : "\"" + cell.Replace("\"", "\"\"") + "\""))));
        }

        #region Columns

        /// <summary>
        /// A right click on a column header offers the fields (as the settings group and show them)
        /// to bind the column to.
        /// </summary>
        private void GridViewOnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || _data == null || FieldInfos == null)
                return;
            var hit = gridView.CalcHitInfo(e.Location);
            if (hit.HitTest != GridHitTest.ColumnButton || hit.Column == null)
                return;

            var columnId = _data.Columns.IndexOf(hit.Column.FieldName);
            var menu = new ContextMenuStrip();
            AddFieldItems(menu.Items, null, columnId, _data.Columns[columnId].GetFieldInfo());
            menu.Show(gridControl1, e.Location);
        }

        private void AddFieldItems(ToolStripItemCollection items, ParamField group, int columnId, FieldInfo current)
        {
            var groups = ParamFields.Instance.Groups;
            Func<int, bool> inGroup = parentId => group != null ? parentId == group.Index : groups.All(g => g.Index != parentId);

            foreach (var subgroup in groups.Where(g => g != group && inGroup(g.ParentId) && g.Visible).OrderBy(g => g.Index))
            {
                var item = new ToolStripMenuItem(subgroup.Name);
                AddFieldItems(item.DropDownItems, subgroup, columnId, current);
                if (item.DropDownItems.Count > 0)
                    items.Add(item);
            }

            foreach (var field in FieldInfos.Where(f => (group == null && f == FieldInfo.Empty) || (f != FieldInfo.Empty && f.Visible && inGroup(f.ParentId)))
                         .OrderBy(f => f == FieldInfo.Empty ? 0 : 1).ThenBy(f => f.Index))
            {
                var bound = field;
                var item = new ToolStripMenuItem(field.FieldName) { Checked = field.Equals(current) };
                item.Click += delegate { Raise(BindColumn, new ColumnBindInfo(columnId, bound)); };
                items.Add(item);
            }
        }

        private void OnExtenderButtonClick(object buttonType, GridColumn column)
        {
            var dataColumn = _data != null ? _data.Columns[column.FieldName] : null;
            if (dataColumn == null)
                return;

            switch ((ExtenderButtonType)buttonType)
            {
                case ExtenderButtonType.Delete:
                    Raise(DeleteColumn, column.FieldName);
                    // The grid takes the data again, to drop the deleted column's header.
                    gridControl1.DataSource = null;
                    DataSource = _data;
                    break;
                case ExtenderButtonType.Clear:
                    Raise(ClearColumn, column.FieldName);
                    break;
                case ExtenderButtonType.Rule:
                    // Recalculates the column's script rule over every row.
                    var rule = dataColumn.GetFieldRule();
                    if (rule != null && rule.Source is ScriptRuleDataSource)
                        Raise(CalculateRule, new CalculateParam(rule, -1));
                    break;
                case ExtenderButtonType.Up:
                case ExtenderButtonType.Down:
                    var mask = dataColumn.GetFieldInfo().SummaryMask ?? "{0:0}";
                    mask = (ExtenderButtonType)buttonType == ExtenderButtonType.Up
                        ? DisplayFormatExtensions.DisplayFormatPlusZero(mask)
                        : DisplayFormatExtensions.DisplayFormatMinusZero(mask);
                    Raise(ChangeSummaryDisplayFormat, new[] { column.FieldName, mask });
                    break;
            }
        }

        #endregion

        #region Buttons

        private void bttnPaste_Click(object sender, EventArgs e)
        {
            NotifyPaste();
        }

        private void bttnClear_Click(object sender, EventArgs e)
        {
            if (DataClear != null)
                DataClear(this, EventArgs.Empty);
            DataSource = null;
        }

        private void bttnOpenSchema_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { Filter = SchemaFilter })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Raise(OpenSchema, dlg.FileName);
        }

        private void bttnSaveSchema_Click(object sender, EventArgs e)
        {
            using (var dlg = new SaveFileDialog { Filter = SchemaFilter })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    Raise(SaveSchema, dlg.FileName);
        }

        private const string SchemaFilter = "Схема привязки (*.xml)|*.xml";

        /// <summary>
        /// Which fields the column menu shows, and in which groups; kept for the next start.
        /// </summary>
        private void bttnSettings_Click(object sender, EventArgs e)
        {
            if (FieldInfos == null)
                return;
            using (var dlg = new SettingsDlg { Fields = FieldInfos, Params = ParamFields.Instance.Fields })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                var settings = (List<ParamField>)dlg.Result;
                new AppConfig().WriteLite(settings);
                Raise(FormLoad, settings);
            }
        }

        /// <summary>
        /// With more than one cell selected, asks whether only their rows go.
        /// </summary>
        private void bttnTransfer_Click(object sender, EventArgs e)
        {
            _transferSelected = false;
            if (gridView.GetSelectedCells().Length > 1)
            {
                UiDialogResult answer;
                var localizer = Localizer.Active;
                Localizer.Active = new LocalizerTransform();
                try
                {
                    answer = ViewManager.ShowDialog("Перенести в ДТ только выделенные строки (Да) или все строки (Нет)?",
                        UiMessageBoxButtons.YesNoCancel, UiMessageBoxIcon.Question);
                }
                finally
                {
                    Localizer.Active = localizer;
                }
                if (answer == UiDialogResult.Cancel)
                    return;
                _transferSelected = answer == UiDialogResult.Yes;
            }

            try
            {
                if (DoTransform != null)
                    DoTransform(this, EventArgs.Empty);
            }
            finally
            {
                _transferSelected = false;
            }
        }

        #endregion
    }
}
