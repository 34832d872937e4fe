// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraTreeList.Nodes: the nodes of a TreeList and their collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>
    /// A row of a TreeList. Subclasses are created through TreeList.CreateCustomNode with the id and
    /// the collection the node goes into.
    /// </summary>
    public class TreeListNode
    {
        private readonly TreeListNodes _nodes;
        private object[] _values = new object[0];
        private bool _visible = true;
        private CheckState _checkState;

        public TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            Owner = owner;
            TreeList = owner == null ? null : owner.TreeList;
            _nodes = new TreeListNodes(TreeList, this);
        }

        public int Id { get; private set; }

        public TreeList TreeList { get; private set; }

        public TreeListNodes Nodes { get { return _nodes; } }

        public TreeListNode ParentNode { get { return Owner == null ? null : Owner.ParentNode; } }

        /// <summary>
        /// HasChildren here only reports whether child nodes exist and cannot be set, unlike
        /// DevExpress, where it can also be set to show an expand button on a node whose children
        /// are loaded later.
        /// </summary>
        public bool HasChildren { get { return _nodes.Count > 0; } }

        /// <summary>Whether the node lies anywhere below the given node.</summary>
        public bool HasAsParent(TreeListNode node)
        {
            for (var p = ParentNode; p != null; p = p.ParentNode)
                if (p == node) return true;
            return false;
        }

        public int Level
        {
            get
            {
                int level = 0;
                for (var p = ParentNode; p != null; p = p.ParentNode) level++;
                return level;
            }
        }

        /// <summary>Expanding raises BeforeExpand (which may fill the children) and AfterExpand.</summary>
        public bool Expanded
        {
            get { return ExpandedFlag; }
            set { if (TreeList != null) TreeList.SetExpanded(this, value); else ExpandedFlag = value; }
        }

        /// <summary>A hidden node and its children are not shown.</summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (TreeList != null) TreeList.StructureChanged();
            }
        }

        public bool Selected
        {
            get { return TreeList != null && TreeList.Selection.Contains(this); }
            set
            {
                if (TreeList == null) return;
                if (value) TreeList.Selection.Add(this);
                else TreeList.Selection.Remove(this);
            }
        }

        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                _checkState = value;
                if (TreeList != null) TreeList.InvalidateNode(this);
            }
        }

        public bool Checked
        {
            get { return _checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>Next sibling.</summary>
        public TreeListNode NextNode
        {
            get
            {
                if (Owner == null) return null;
                int i = Owner.IndexOf(this);
                return i >= 0 && i + 1 < Owner.Count ? Owner[i + 1] : null;
            }
        }

        /// <summary>Previous sibling.</summary>
        public TreeListNode PrevNode
        {
            get
            {
                if (Owner == null) return null;
                int i = Owner.IndexOf(this);
                return i > 0 ? Owner[i - 1] : null;
            }
        }

        /// <summary>Next row on screen (nodes under collapsed or hidden parents are skipped).</summary>
        public TreeListNode NextVisibleNode
        {
            get { return TreeList == null ? null : TreeList.RowAfter(this, 1); }
        }

        public TreeListNode PrevVisibleNode
        {
            get { return TreeList == null ? null : TreeList.RowAfter(this, -1); }
        }

        public object this[TreeListColumn column]
        {
            get { return GetValue(column); }
            set { if (TreeList != null) TreeList.SetNodeValue(this, column, value); }
        }

        public object GetValue(TreeListColumn column)
        {
            return TreeList == null ? null : TreeList.GetNodeValue(this, column);
        }

        public string GetDisplayText(TreeListColumn column)
        {
            return TreeList == null ? "" : TreeList.GetDisplayText(this, column);
        }

        internal TreeListNodes Owner { get; set; }
        internal bool ExpandedFlag { get; set; }
        internal object Record { get; set; }
        internal TreeList.IVirtualTreeListData Provider { get; set; }

        internal object GetUnboundValue(int index)
        {
            return index >= 0 && index < _values.Length ? _values[index] : null;
        }

        internal void SetUnboundValue(int index, object value)
        {
            if (index < 0) return;
            if (index >= _values.Length) Array.Resize(ref _values, index + 1);
            _values[index] = value;
        }
    }

    /// <summary>The child nodes of a node, or the top-level nodes of a TreeList.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> _items = new List<TreeListNode>();

        internal TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        public TreeList TreeList { get; private set; }

        public TreeListNode ParentNode { get; private set; }

        public int Count { get { return _items.Count; } }

        public TreeListNode this[int index] { get { return _items[index]; } }

        /// <summary>The auto-filter row; this tree list has none, so it is always null.</summary>
        public TreeListNode AutoFilterNode { get { return null; } }

        public void Clear()
        {
            if (_items.Count == 0) return;
            var removed = new List<TreeListNode>(_items);
            _items.Clear();
            if (TreeList != null) TreeList.NodesRemoved(removed);
        }

        internal int IndexOf(TreeListNode node)
        {
            return _items.IndexOf(node);
        }

        internal void AddInternal(TreeListNode node)
        {
            node.Owner = this;
            _items.Add(node);
        }

        internal void ClearInternal()
        {
            _items.Clear();
        }

        internal List<TreeListNode> List { get { return _items; } }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTreeList
{
    using DevExpress.XtraTreeList.Nodes;

    /// <summary>The selected nodes, in the order they were selected.</summary>
    public class TreeListMultiSelection : IEnumerable
    {
        private readonly TreeList _owner;
        private readonly List<TreeListNode> _items = new List<TreeListNode>();

        internal TreeListMultiSelection(TreeList owner)
        {
            _owner = owner;
        }

        public int Count { get { return _items.Count; } }

        public TreeListNode this[int index] { get { return _items[index]; } }

        public int Add(TreeListNode node)
        {
            if (node != null && !_items.Contains(node))
            {
                _items.Add(node);
                _owner.Invalidate();
            }
            return _items.IndexOf(node);
        }

        public void Clear()
        {
            if (_items.Count == 0) return;
            _items.Clear();
            _owner.Invalidate();
        }

        public bool Contains(TreeListNode node)
        {
            return node != null && _items.Contains(node);
        }

        internal void Remove(TreeListNode node)
        {
            if (_items.Remove(node)) _owner.Invalidate();
        }

        internal void RemoveAll(Predicate<TreeListNode> match)
        {
            if (_items.RemoveAll(match) > 0) _owner.Invalidate();
        }

        public IEnumerator GetEnumerator()
        {
            return new List<TreeListNode>(_items).GetEnumerator();
        }
    }
}
