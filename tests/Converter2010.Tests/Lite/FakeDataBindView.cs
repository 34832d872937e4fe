using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using Converter2010.Presenter.UiTypeWrappers;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Converter2010.Tests
{
    /// <summary>
    /// The data-binding view without a screen, presented by DataBindPresenter: a test raises the
    /// events a user would and reads what the presenter puts into the view.
    /// </summary>
    internal class FakeDataBindView : IDataBindView, IViewManager
    {
        public FakeDataBindView()
        {
            FirstDataRow = 1;
            CurrencyCode = "";
            SelectedCells = new GridCell[0];
            Messages = new List<string>();
            Presenter = PresenterFactory.CreatePresenter(this, null);
            ViewShown(this, EventArgs.Empty);
        }

        public object Presenter { get; private set; }
        public List<string> Messages { get; private set; }

        public DataTable DataSource { get; set; }
        public IList<FieldInfo> FieldInfos { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public string CurrencyCode { get; set; }
        public int FirstDataRow { get; set; }
        public GridCell[] SelectedCells { get; set; }
        public GridColumnReadOnlyCollection SortedColumns { get { return null; } }
        public int[] RowHandles { get { return Enumerable.Range(0, DataSource.Rows.Count).ToArray(); } }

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
        public event EventHandler ViewShown;

        public void Paste(string text, DataBindingLocation location = DataBindingLocation.Replace)
        {
            DataPasted(this, new EventArgs<PastedData>(new PastedData(text, location, null)));
        }

        /// <summary>Binds a column to the field of the offered list whose path ends with path.</summary>
        public void Bind(int column, string path)
        {
            BindColumn(this, new EventArgs<ColumnBindInfo>(new ColumnBindInfo(column, FieldInfos.Single(f => f.FullId.EndsWith(path)))));
        }

        public string[] Bindings()
        {
            return DataSource.Columns.Cast<DataColumn>().Select(c => c.GetFieldInfo().FullId).ToArray();
        }

        public void Save(string file) { SaveSchema(this, new EventArgs<string>(file)); }
        public void Open(string file) { OpenSchema(this, new EventArgs<string>(file)); }
        public void Transfer() { DoTransform(this, EventArgs.Empty); }

        public IViewManager ViewManager { get { return this; } }
        public string ViewName { get; set; }
        public void Dispose() { }

        #region IViewManager: messages are collected
        public TView CreateView<TView>(PresenterParam[] presenterParamsItems) where TView : IView { throw new NotSupportedException(); }
        public TView CreateView<TView>() where TView : IView { throw new NotSupportedException(); }
        public void ShowView<TView>(TView view) where TView : IView { throw new NotSupportedException(); }
        public DialogResult ShowViewDialog<TView>(TView view) where TView : IView { throw new NotSupportedException(); }
        public void ShowMessage(string message) { Messages.Add(message); }
        public void ShowError(string message) { Messages.Add(message); }
        public DialogResult ShowDialog(string message, string caption, MessageBoxButtons buttons) { Messages.Add(message); return DialogResult.OK; }
        public DialogResult ShowDialog(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { Messages.Add(message); return DialogResult.OK; }
        public DialogResult ShowDialog(string message, MessageBoxButtons buttons) { Messages.Add(message); return DialogResult.OK; }
        public DialogResult ShowDialog(string message, MessageBoxButtons buttons, MessageBoxIcon icon) { Messages.Add(message); return DialogResult.OK; }
        #endregion
    }
}
