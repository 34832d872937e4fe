// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraTreeList.Columns: the columns of a TreeList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public TreeListOptionsColumn()
        {
            AllowEdit = true;
            AllowSize = true;
        }

        public bool AllowEdit { get; set; }
        public bool AllowSize { get; set; }

        /// <summary>The column keeps its Width when the other columns are stretched to fill the tree.</summary>
        public bool FixedWidth { get; set; }
    }

    /// <summary>
    /// A column. Bound trees read the data object's FieldName property; virtual trees are asked
    /// for the value with the column itself (callers key on Name); unbound nodes keep one value per
    /// column position.
    /// </summary>
    public class TreeListColumn
    {
        private readonly TreeListOptionsColumn _options = new TreeListOptionsColumn();
        private int _visibleIndex = -1;
        private int _width = 75;

        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public StringAlignment ImageAlignment { get; set; }
        public int ImageIndex { get; set; }
        public int MinWidth { get; set; }

        public TreeListOptionsColumn OptionsColumn { get { return _options; } }

        internal TreeList TreeList { get; set; }

        public int Width
        {
            get { return _width; }
            set { _width = Math.Max(value, 0); Changed(); }
        }

        /// <summary>Position among the shown columns; -1 hides the column.</summary>
        public int VisibleIndex
        {
            get { return _visibleIndex; }
            set { _visibleIndex = value < 0 ? -1 : value; Changed(); }
        }

        public bool Visible
        {
            get { return _visibleIndex >= 0; }
            set
            {
                if (value == Visible) return;
                if (!value) VisibleIndex = -1;
                else
                {
                    int max = -1;
                    if (TreeList != null)
                        foreach (TreeListColumn c in TreeList.Columns) max = Math.Max(max, c._visibleIndex);
                    VisibleIndex = max + 1;
                }
            }
        }

        internal string DisplayCaption
        {
            get { return !string.IsNullOrEmpty(Caption) ? Caption : FieldName ?? ""; }
        }

        private void Changed()
        {
            if (TreeList != null) TreeList.LayoutChanged();
        }
    }

    public class TreeListColumnCollection : IEnumerable
    {
        private readonly TreeList _owner;
        private readonly List<TreeListColumn> _items = new List<TreeListColumn>();

        internal TreeListColumnCollection(TreeList owner)
        {
            _owner = owner;
        }

        public int Count { get { return _items.Count; } }

        public TreeListColumn this[int index] { get { return _items[index]; } }

        /// <summary>Adds a new hidden column.</summary>
        public TreeListColumn Add()
        {
            var c = new TreeListColumn();
            Add(c);
            return c;
        }

        internal void Add(TreeListColumn column)
        {
            column.TreeList = _owner;
            _items.Add(column);
            _owner.LayoutChanged();
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var c in columns) Add(c);
        }

        internal int IndexOf(TreeListColumn column)
        {
            return _items.IndexOf(column);
        }

        internal TreeListColumn ByName(string name)
        {
            return _items.Find(c => c.Name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
