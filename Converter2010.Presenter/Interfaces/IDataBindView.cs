/*
 * Contract of a view that binds the columns of a DataTable to Excel cells. The presenter pushes
 * data, field descriptions and header values such as invoice number, date and currency code
 * through settable properties. It reads the grid's selection, sorting and row handles, and
 * receives user actions as events. Most events carry their payload in an EventArgs<T>; DataClear
 * and DoTransform carry none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Converter2010.Core;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// Привязка полей данных к ячейкам Excel.
    /// </summary>
    public interface IDataBindView : IView, IDisposable
    {
        // ДАННЫЕ
        DataTable DataSource { get; set; }
        IList<FieldInfo> FieldInfos { get; set; }
        
        // ГРУППОВЫЕ ДАННЫЕ
        string InvoiceNumber { get; set; }
        DateTime InvoiceDate { get; set; }
        string CurrencyCode { get; set; }

        int FirstDataRow { get; set; }

        // ГРИД
        GridCell[] SelectedCells { get; }
        GridColumnReadOnlyCollection SortedColumns { get; }
        int[] RowHandles { get; }

        // СОБЫТИЯ
        event EventHandler<EventArgs<List<ParamField>>> FormLoad;
        event EventHandler<EventArgs<ColumnBindInfo>> BindColumn;
        event EventHandler<EventArgs<string>> DeleteColumn;
        event EventHandler<EventArgs<string>> ClearColumn;
        event EventHandler<EventArgs<string[]>> ChangeSummaryDisplayFormat;
        event EventHandler<EventArgs<PastedData>> DataPasted;
        event EventHandler DataClear;

        event EventHandler DoTransform;

        event EventHandler<EventArgs<string>> OpenSchema;
        event EventHandler<EventArgs<string>> SaveSchema;
        event EventHandler<EventArgs<CalculateParam>> CalculateRule;
    }
}
