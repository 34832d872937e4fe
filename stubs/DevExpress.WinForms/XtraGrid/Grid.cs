// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraGrid: a grid control showing its DataSource in a DataGridView, with a footer of column
// sums, custom drawing of headers and footer cells, and hit testing of both.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    /// <summary>
    /// Only None and Sum exist in this stub, and only Sum fills the footer; DevExpress also offers
    /// Count, Min, Max, Average and Custom summaries.
    /// </summary>
    public enum SummaryItemType { None, Sum }
}

namespace DevExpress.XtraGrid
{
    /// <summary>Shows DataSource in a DataGridView; MainView is the GridView describing it.</summary>
    public class GridControl : Control
    {
        private readonly DataGridView _grid;
        private readonly Control _footer;
        private readonly GridView _view;

        public GridControl()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                BackgroundColor = SystemColors.Window,
            };
            _footer = new FooterPanel { Dock = DockStyle.Bottom, Height = 22, Visible = false };
            Controls.Add(_grid);
            Controls.Add(_footer);
            _view = new GridView(this);
        }

        /// <summary>Data given anew is shown unsorted: the sorted columns go with the old data.</summary>
        public object DataSource
        {
            get { return _grid.DataSource; }
            set
            {
                var view = value == null ? null : ListBindingHelper.GetList(value) as DataView;
                if (view != null) view.Sort = "";
                _grid.DataSource = value;
            }
        }

        /// <summary>
        /// MainView has no setter here and is always the one GridView made with the control; in
        /// DevExpress MainView can be set, and a grid control can hold several views.
        /// </summary>
        public GridView MainView { get { return _view; } }

        internal DataGridView Grid { get { return _grid; } }
        internal Control Footer { get { return _footer; } }

        private class FooterPanel : Panel
        {
            public FooterPanel()
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumnSummaryItem
    {
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridColumn
    {
        private readonly AppearanceObject _appearanceHeader = new AppearanceObject();
        private readonly GridColumnSummaryItem _summaryItem = new GridColumnSummaryItem();

        /// <summary>
        /// The constructor is internal in this stub, so a column only ever comes from a
        /// DataGridView column; DevExpress lets code create a GridColumn and add it to a view.
        /// </summary>
        internal GridColumn(DataGridViewColumn column)
        {
            GridViewColumn = column;
        }

        public string FieldName { get { return GridViewColumn.DataPropertyName; } }
        public string Caption
        {
            get { return GridViewColumn.HeaderText; }
            set { GridViewColumn.HeaderText = value; }
        }
        public object Tag { get; set; }
        public AppearanceObject AppearanceHeader { get { return _appearanceHeader; } }
        public GridColumnSummaryItem SummaryItem { get { return _summaryItem; } }

        internal DataGridViewColumn GridViewColumn { get; private set; }
    }

    public class GridColumnReadOnlyCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> _items;

        public GridColumnReadOnlyCollection(IEnumerable<GridColumn> columns)
        {
            _items = new List<GridColumn>(columns);
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A cell of a grid view: row handle and column.</summary>
    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Drawing
{
    /// <summary>A column header being drawn or hit-tested; Info is the header itself.</summary>
    public class GridColumnInfoArgs : HeaderObjectInfoArgs
    {
        internal GridColumnInfoArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; private set; }
        public GridColumnInfoArgs Info { get { return this; } }
    }

    public class GridFooterCellInfoArgs : ObjectInfoArgs
    {
        internal GridFooterCellInfoArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; private set; }
        internal string DisplayText { get; set; }
        internal AppearanceObject Appearance { get; set; }
    }

    /// <summary>Paints a footer cell: border and summary text.</summary>
    internal class FooterCellPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            var f = e as GridFooterCellInfoArgs;
            if (f == null || f.Cache == null) return;
            var g = f.Cache.Graphics;
            ControlPaint.DrawBorder3D(g, f.Bounds, Border3DStyle.SunkenOuter);
            var app = f.Appearance ?? new AppearanceObject();
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
            if (app.TextOptions.HAlignment != HorzAlignment.Near) flags |= TextFormatFlags.Right;
            TextRenderer.DrawText(g, f.DisplayText ?? "", app.Font, Rectangle.Inflate(f.Bounds, -3, 0), SystemColors.ControlText, flags);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>
    /// Only four kinds of hit exist in this stub; DevExpress names many more areas of a grid view,
    /// such as the row indicator and the group panel.
    /// </summary>
    public enum GridHitTest { None, ColumnButton, FooterCell, RowCell }

    public class GridHitInfo
    {
        internal GridHitInfo(GridHitTest hitTest, GridColumn column, GridFooterCellInfoArgs footerCell)
        {
            HitTest = hitTest;
            Column = column;
            FooterCell = footerCell;
        }

        public GridHitTest HitTest { get; private set; }
        public GridColumn Column { get; private set; }
        public GridFooterCellInfoArgs FooterCell { get; private set; }
    }

    public class GridColumnsInfo
    {
        private readonly Dictionary<GridColumn, GridColumnInfoArgs> _items = new Dictionary<GridColumn, GridColumnInfoArgs>();

        internal void Add(GridColumnInfoArgs info)
        {
            _items[info.Column] = info;
        }

        public GridColumnInfoArgs this[GridColumn column]
        {
            get
            {
                GridColumnInfoArgs a;
                return column != null && _items.TryGetValue(column, out a) ? a : null;
            }
        }
    }

    public class GridFooterCellInfoArgsCollection : IEnumerable
    {
        private readonly List<GridFooterCellInfoArgs> _items = new List<GridFooterCellInfoArgs>();

        internal void Add(GridFooterCellInfoArgs cell)
        {
            _items.Add(cell);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class GridFooterInfo
    {
        private readonly GridFooterCellInfoArgsCollection _cells = new GridFooterCellInfoArgsCollection();

        public GridFooterCellInfoArgsCollection Cells { get { return _cells; } }
    }

    /// <summary>Where headers and footer cells are, in GridControl coordinates.</summary>
    public class GridViewInfo
    {
        private readonly GridColumnsInfo _columns = new GridColumnsInfo();
        private readonly GridFooterInfo _footer = new GridFooterInfo();

        public GridColumnsInfo ColumnsInfo { get { return _columns; } }
        public GridFooterInfo FooterInfo { get { return _footer; } }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        internal ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, GridColumnInfoArgs info, AppearanceObject appearance)
        {
            Cache = cache;
            Info = info;
            Appearance = appearance;
        }

        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public GridColumnInfoArgs Info { get; private set; }
        public GridColumn Column { get { return Info.Column; } }
        public Rectangle Bounds { get { return Info.Bounds; } }
        public AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class FooterCellCustomDrawEventArgs : EventArgs
    {
        internal FooterCellCustomDrawEventArgs(GraphicsCache cache, GridFooterCellInfoArgs info, ObjectPainter painter)
        {
            Cache = cache;
            Info = info;
            Painter = painter;
        }

        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public GridFooterCellInfoArgs Info { get; private set; }
        public GridColumn Column { get { return Info.Column; } }
        public AppearanceObject Appearance { get { return Info.Appearance; } }
        public ObjectPainter Painter { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void FooterCellCustomDrawEventHandler(object sender, FooterCellCustomDrawEventArgs e);

    /// <summary>
    /// The view of a GridControl. Headers and footer cells can be custom drawn; mouse events carry
    /// GridControl coordinates and come as DXMouseEventArgs. The footer shows the sum of each column
    /// whose SummaryItem is Sum.
    /// </summary>
    public class GridView
    {
        private readonly GridControl _control;
        private readonly Dictionary<DataGridViewColumn, GridColumn> _columns = new Dictionary<DataGridViewColumn, GridColumn>();
        private readonly FooterCellPainter _footerPainter = new FooterCellPainter();
        private int _clickedHeader = -1;

        internal GridView(GridControl control)
        {
            _control = control;
            var grid = control.Grid;
            grid.CellPainting += OnCellPainting;
            grid.ColumnWidthChanged += delegate { InvalidateFooter(); };
            grid.Scroll += delegate { InvalidateFooter(); };
            grid.DataBindingComplete += delegate { InvalidateFooter(); };
            grid.MouseDown += (s, e) => Raise(MouseDown, e, 0);
            grid.MouseMove += (s, e) => Raise(MouseMove, e, 0);
            grid.MouseUp += OnGridMouseUp;
            // Columns are sorted here, by a left click only (Mono's grid sorts on any button).
            grid.ColumnAdded += (s, e) => e.Column.SortMode = DataGridViewColumnSortMode.Programmatic;
            grid.ColumnHeaderMouseClick += (s, e) => _clickedHeader = e.Button == MouseButtons.Left ? e.ColumnIndex : -1;
            var footer = control.Footer;
            footer.Paint += OnFooterPaint;
            footer.MouseDown += (s, e) => Raise(MouseDown, e, footer.Top);
            footer.MouseMove += (s, e) => Raise(MouseMove, e, footer.Top);
            footer.MouseUp += (s, e) => Raise(MouseUp, e, footer.Top);
        }

        public GridControl GridControl { get { return _control; } }

        public int ColumnPanelRowHeight
        {
            get { return _control.Grid.ColumnHeadersHeight; }
            set { _control.Grid.ColumnHeadersHeight = value; }
        }

        /// <summary>The column the user sorted the rows by, if any.</summary>
        public GridColumnReadOnlyCollection SortedColumns
        {
            get
            {
                // This stub returns at most one column, because the DataGridView sorts by a single
                // column; a DevExpress grid view can sort by several columns at once.
                var sorted = _control.Grid.SortedColumn;
                bool shown = sorted != null && _control.Grid.Columns.Contains(sorted);
                return new GridColumnReadOnlyCollection(shown ? new[] { Column(sorted) } : new GridColumn[0]);
            }
        }

        /// <summary>
        /// Columns is a read-only snapshot of the DataGridView's columns in this stub, so nothing
        /// can be added through it; in DevExpress, GridView.Columns is a collection that takes Add
        /// and AddField.
        /// </summary>
        public GridColumnReadOnlyCollection Columns
        {
            get
            {
                var list = new List<GridColumn>();
                foreach (DataGridViewColumn c in _control.Grid.Columns) list.Add(Column(c));
                return new GridColumnReadOnlyCollection(list);
            }
        }

        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event FooterCellCustomDrawEventHandler CustomDrawFooterCell;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;

        private GridColumn Column(DataGridViewColumn c)
        {
            GridColumn gc;
            if (!_columns.TryGetValue(c, out gc)) _columns[c] = gc = new GridColumn(c);
            return gc;
        }

        private DXMouseEventArgs Raise(MouseEventHandler handler, MouseEventArgs e, int dy)
        {
            var args = new DXMouseEventArgs(e.Button, e.Clicks, e.X, e.Y + dy, e.Delta);
            if (handler != null) handler(this, args);
            return args;
        }

        /// <summary>
        /// A left click on a header sorts by its column, ascending first, unless a MouseUp handler
        /// took the click (a button drawn in the header).
        /// </summary>
        private void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            int index = _clickedHeader;
            _clickedHeader = -1;
            if (Raise(MouseUp, e, 0).Handled || index < 0 || index >= _control.Grid.Columns.Count) return;
            var grid = _control.Grid;
            var column = grid.Columns[index];
            bool ascending = grid.SortedColumn == column && grid.SortOrder == SortOrder.Ascending;
            grid.Sort(column, ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        /// <summary>
        /// In this stub the footer shows whenever any column has a summary type other than None; in
        /// DevExpress it shows only when OptionsView.ShowFooter is set.
        /// </summary>
        private bool ShowFooter
        {
            get
            {
                foreach (DataGridViewColumn c in _control.Grid.Columns)
                    if (Column(c).SummaryItem.SummaryType != SummaryItemType.None) return true;
                return false;
            }
        }

        public GridViewInfo GetViewInfo()
        {
            var info = new GridViewInfo();
            var grid = _control.Grid;
            bool footer = ShowFooter;
            foreach (DataGridViewColumn c in grid.Columns)
            {
                if (!c.Visible) continue;
                var gc = Column(c);
                var r = grid.GetCellDisplayRectangle(c.Index, -1, false);
                if (r.Width > 0) info.ColumnsInfo.Add(HeaderInfo(gc, r));
                if (footer)
                {
                    var x = grid.GetColumnDisplayRectangle(c.Index, false);
                    if (x.Width > 0)
                        info.FooterInfo.Cells.Add(new GridFooterCellInfoArgs(gc) { Bounds = new Rectangle(x.X, _control.Footer.Top, x.Width, _control.Footer.Height) });
                }
            }
            return info;
        }

        private static GridColumnInfoArgs HeaderInfo(GridColumn column, Rectangle bounds)
        {
            return new GridColumnInfoArgs(column)
            {
                Bounds = bounds,
                Caption = column.GridViewColumn.HeaderText,
                CaptionRect = Rectangle.Inflate(bounds, -4, 0),
            };
        }

        /// <summary>
        /// Only footer cells, column headers and data cells are told apart in this stub; any other
        /// point gives None.
        /// </summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = GetViewInfo();
            foreach (GridFooterCellInfoArgs f in info.FooterInfo.Cells)
                if (f.Bounds.Contains(point)) return new GridHitInfo(GridHitTest.FooterCell, f.Column, f);
            var hit = _control.Grid.HitTest(point.X, point.Y);
            // A column header is reported as ColumnButton in this stub; DevExpress reports a
            // header as Column and keeps ColumnButton for the button where the header panel meets
            // the row indicator.
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                return new GridHitInfo(GridHitTest.ColumnButton, Column(_control.Grid.Columns[hit.ColumnIndex]), null);
            if (hit.Type == DataGridViewHitTestType.Cell)
                return new GridHitInfo(GridHitTest.RowCell, Column(_control.Grid.Columns[hit.ColumnIndex]), null);
            return new GridHitInfo(GridHitTest.None, null, null);
        }

        public void InvalidateColumnHeader(GridColumn column)
        {
            if (column == null) _control.Grid.Invalidate();
            else if (_control.Grid.Columns.Contains(column.GridViewColumn)) _control.Grid.InvalidateCell(column.GridViewColumn.Index, -1);
        }

        public void InvalidateFooter()
        {
            _control.Footer.Visible = ShowFooter;
            _control.Footer.Invalidate();
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0 || CustomDrawColumnHeader == null) return;
            var gc = Column(_control.Grid.Columns[e.ColumnIndex]);
            using (var cache = new GraphicsCache(e.Graphics))
            {
                var args = new ColumnHeaderCustomDrawEventArgs(cache, HeaderInfo(gc, e.CellBounds),
                    new AppearanceObject { Font = _control.Grid.ColumnHeadersDefaultCellStyle.Font ?? _control.Font, ForeColor = SystemColors.ControlText });
                CustomDrawColumnHeader(this, args);
                e.Handled = args.Handled;
            }
        }

        private void OnFooterPaint(object sender, PaintEventArgs e)
        {
            var grid = _control.Grid;
            var footer = _control.Footer;
            e.Graphics.FillRectangle(SystemBrushes.Control, footer.ClientRectangle);
            using (var cache = new GraphicsCache(e.Graphics))
            {
                foreach (DataGridViewColumn c in grid.Columns)
                {
                    if (!c.Visible) continue;
                    var x = grid.GetColumnDisplayRectangle(c.Index, false);
                    if (x.Width <= 0) continue;
                    var gc = Column(c);
                    var cell = new GridFooterCellInfoArgs(gc)
                    {
                        Bounds = new Rectangle(x.X, 0, x.Width, footer.Height),
                        Cache = cache,
                        DisplayText = SummaryText(gc),
                        Appearance = new AppearanceObject { Font = _control.Font },
                    };
                    var args = new FooterCellCustomDrawEventArgs(cache, cell, _footerPainter);
                    if (CustomDrawFooterCell != null) CustomDrawFooterCell(this, args);
                    if (!args.Handled) _footerPainter.DrawObject(cell);
                }
            }
        }

        private string SummaryText(GridColumn column)
        {
            if (column.SummaryItem.SummaryType != SummaryItemType.Sum) return "";
            // As the core reads numbers: both ',' and '.' stand for the decimal separator.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            decimal sum = 0;
            foreach (DataGridViewRow row in _control.Grid.Rows)
            {
                var v = row.Cells[column.GridViewColumn.Index].Value;
                decimal d;
                if (v != null && v != DBNull.Value && decimal.TryParse(Convert.ToString(v, CultureInfo.CurrentCulture).Replace(",", separator).Replace(".", separator),
                        NumberStyles.Number, CultureInfo.CurrentCulture, out d)) sum += d;
            }
            string format = column.SummaryItem.DisplayFormat;
            return string.IsNullOrEmpty(format) ? sum.ToString(CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, format, sum);
        }
    }
}
