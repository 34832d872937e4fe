// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// Two GridView methods that the data-binding view (DataBindView) calls, given here as extension methods
// because GridView is declared in XtraGrid/Grid.cs: the calls read as the DevExpress instance methods.
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public static class GridViewRowMethods
    {
        /// <summary>
        /// The handle of the row shown at visibleIndex: the index of its row in the bound DataTable
        /// (sorting changes the order rows are shown in, not their handles).
        /// </summary>
        public static int GetRowHandle(this GridView view, int visibleIndex)
        {
            var grid = view.GridControl.Grid;
            if (visibleIndex < 0 || visibleIndex >= grid.Rows.Count)
                return int.MinValue;
            var row = grid.Rows[visibleIndex].DataBoundItem as DataRowView;
            return row != null ? row.Row.Table.Rows.IndexOf(row.Row) : visibleIndex;
        }

        /// <summary>The selected cells, in the order they are shown.</summary>
        public static GridCell[] GetSelectedCells(this GridView view)
        {
            var columns = view.Columns.ToDictionary(c => c.GridViewColumn);
            return view.GridControl.Grid.SelectedCells.Cast<DataGridViewCell>()
                .OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex)
                .Select(c => new GridCell(view.GetRowHandle(c.RowIndex), columns[c.OwningColumn]))
                .ToArray();
        }
    }
}
