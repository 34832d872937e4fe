// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraTreeList.TreeList: data, nodes, focus, selection and events. Painting, mouse, keyboard,
// in-place editors and drag and drop are in TreeList.View.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// A tree with columns, drawn by itself. Nodes come from AppendNode (unbound), from a list
    /// DataSource (bound; KeyFieldName/ParentFieldName build the hierarchy) or from a DataSource
    /// implementing IVirtualTreeListData (virtual). Bound and virtual trees follow ListChanged of
    /// the lists they read and keep the node objects of data objects that are still there.
    /// </summary>
    public partial class TreeList : Control, ISupportInitialize
    {
        /// <summary>
        /// Virtual data: the tree asks for children and cell values. Requests for a data object go
        /// to that object if it implements the interface, else to the list holding it if that does,
        /// else to the DataSource. When DataSource is itself a list, its items are the top level;
        /// otherwise the top level is DataSource's children.
        /// </summary>
        public interface IVirtualTreeListData
        {
            void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info);
            void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info);
            void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info);
        }

        private readonly TreeListNodes _nodes;
        private readonly TreeListColumnCollection _columns;
        private readonly TreeListMultiSelection _selection;
        private readonly RepositoryItemCollection _repositoryItems = new RepositoryItemCollection();
        private readonly FilterConditionCollection _filterConditions;
        private readonly TreeListOptionsBehavior _optionsBehavior = new TreeListOptionsBehavior();
        private readonly TreeListOptionsMenu _optionsMenu = new TreeListOptionsMenu();
        private readonly TreeListOptionsSelection _optionsSelection = new TreeListOptionsSelection();
        private readonly TreeListOptionsView _optionsView = new TreeListOptionsView();
        private readonly TreeListAppearanceCollection _appearance = new TreeListAppearanceCollection();
        private readonly List<IBindingList> _hookedLists = new List<IBindingList>();

        private object _dataSource;
        private bool _bound;
        private string _keyFieldName = "ID";
        private string _parentFieldName = "ParentID";
        private object _rootValue = 0;
        private string _findFilterText = "";
        private TreeListNode _focused;
        private int _nextId;
        private int _updateCount;
        private bool _rebuilding;
        private bool _rebuildAgain;
        private bool _pendingAutoFocus;

        public TreeList()
        {
            _nodes = new TreeListNodes(this, null);
            _columns = new TreeListColumnCollection(this);
            _selection = new TreeListMultiSelection(this);
            _filterConditions = new FilterConditionCollection(this);
            InitView();
        }

        #region events

        public event NodeEventHandler AfterCheckNode;
        public event NodeEventHandler AfterCollapse;
        public event NodeEventHandler AfterExpand;
        public event NodeEventHandler AfterFocusNode;
        public event BeforeExpandEventHandler BeforeExpand;
        public event BeforeDragNodeEventHandler BeforeDragNode;
        public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex;
        public event CreateCustomNodeEventHandler CreateCustomNode;
        public event CustomDrawEmptyAreaEventHandler CustomDrawEmptyArea;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEditForEditing;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event GetPreviewTextEventHandler GetPreviewText;
        public event EventHandler HiddenEditor;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;

        #endregion

        #region properties

        public TreeListNodes Nodes { get { return _nodes; } }
        public TreeListColumnCollection Columns { get { return _columns; } }
        public TreeListMultiSelection Selection { get { return _selection; } }
        public RepositoryItemCollection RepositoryItems { get { return _repositoryItems; } }
        public FilterConditionCollection FilterConditions { get { return _filterConditions; } }
        public TreeListOptionsBehavior OptionsBehavior { get { return _optionsBehavior; } }
        public TreeListOptionsMenu OptionsMenu { get { return _optionsMenu; } }
        public TreeListOptionsSelection OptionsSelection { get { return _optionsSelection; } }
        public TreeListOptionsView OptionsView { get { return _optionsView; } }
        public TreeListAppearanceCollection Appearance { get { return _appearance; } }
        public LineStyle TreeLineStyle { get; set; }

        /// <summary>Shows only nodes with a cell containing this text (and their parents).</summary>
        public string FindFilterText
        {
            get { return _findFilterText; }
            set
            {
                _findFilterText = value ?? "";
                StructureChanged();
            }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (ReferenceEquals(_dataSource, value) && value != null) return;
                _dataSource = value;
                RefreshDataSource();
            }
        }

        public string KeyFieldName
        {
            get { return _keyFieldName; }
            set { _keyFieldName = value; if (_dataSource != null) RefreshDataSource(); }
        }

        public string ParentFieldName
        {
            get { return _parentFieldName; }
            set { _parentFieldName = value; if (_dataSource != null) RefreshDataSource(); }
        }

        /// <summary>Parent value of the top-level data objects.</summary>
        public object RootValue
        {
            get { return _rootValue; }
            set { _rootValue = value; if (_dataSource != null) RefreshDataSource(); }
        }

        /// <summary>The focused row; setting it expands its parents, scrolls to it and selects it alone.</summary>
        public TreeListNode FocusedNode
        {
            get { return _focused; }
            set { SetFocus(value, true); }
        }

        #endregion

        #region update batches

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0) _updateCount--;
            if (_updateCount == 0)
            {
                AutoFocusIfNeeded();
                LayoutChanged();
            }
        }

        public void BeginUnboundLoad()
        {
            BeginUpdate();
        }

        public void EndUnboundLoad()
        {
            EndUpdate();
        }

        public void BeginInit()
        {
            BeginUpdate();
        }

        public void EndInit()
        {
            EndUpdate();
        }

        internal bool IsUpdating { get { return _updateCount > 0; } }

        #endregion

        #region nodes

        /// <summary>Adds an unbound node; nodeData is an object[] of values in column order.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            var owner = parentNode == null ? _nodes : parentNode.Nodes;
            var node = CreateNode(owner);
            // Only an object[] fills the cells here; any other nodeData, such as a DataRow, which
            // the real control also accepts, is ignored and leaves the new node's cells empty.
            var values = nodeData as object[];
            if (values != null)
                for (int i = 0; i < values.Length; i++) node.SetUnboundValue(i, values[i]);
            owner.AddInternal(node);
            StructureChanged();
            _pendingAutoFocus = true;
            AutoFocusIfNeeded();
            return node;
        }

        private TreeListNode CreateNode(TreeListNodes owner)
        {
            var e = new CreateCustomNodeEventArgs(_nextId++, owner);
            if (CreateCustomNode != null) CreateCustomNode(this, e);
            return e.Node ?? new TreeListNode(e.NodeID, owner);
        }

        /// <summary>Called by TreeListNodes.Clear: drops focus and selection of removed nodes.</summary>
        internal void NodesRemoved(List<TreeListNode> removed)
        {
            var gone = new HashSet<TreeListNode>();
            foreach (var n in removed) Collect(n, gone);
            CancelEditor();
            _selection.RemoveAll(gone.Contains);
            StructureChanged();
            if (_focused != null && gone.Contains(_focused)) SetFocus(null, false);
            _pendingAutoFocus = true;
        }

        private static void Collect(TreeListNode node, HashSet<TreeListNode> into)
        {
            into.Add(node);
            foreach (var c in node.Nodes) Collect(c, into);
        }

        public List<TreeListNode> GetNodeList()
        {
            var list = new List<TreeListNode>();
            AddAll(_nodes, list);
            return list;
        }

        private static void AddAll(TreeListNodes nodes, List<TreeListNode> into)
        {
            foreach (var n in nodes)
            {
                into.Add(n);
                AddAll(n.Nodes, into);
            }
        }

        /// <summary>Index of the node among its siblings.</summary>
        public int GetNodeIndex(TreeListNode node)
        {
            return node == null || node.Owner == null ? -1 : node.Owner.IndexOf(node);
        }

        /// <summary>Row index of the node on screen, -1 when it is not shown.</summary>
        public int GetVisibleIndexByNode(TreeListNode node)
        {
            return Rows.IndexOf(node);
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            return node == null ? null : node.Record;
        }

        public void ExpandAll()
        {
            BeginUpdate();
            foreach (var n in GetNodeList()) if (n.HasChildren) SetExpanded(n, true);
            EndUpdate();
        }

        internal void SetExpanded(TreeListNode node, bool value)
        {
            if (node.ExpandedFlag == value) return;
            if (value)
            {
                if (!node.HasChildren) return;
                if (BeforeExpand != null) BeforeExpand(this, new BeforeExpandEventArgs(node));
                if (!node.HasChildren) return;
                node.ExpandedFlag = true;
                StructureChanged();
                if (AfterExpand != null) AfterExpand(this, new NodeEventArgs(node));
            }
            else
            {
                node.ExpandedFlag = false;
                StructureChanged();
                if (_focused != null && IsAncestor(node, _focused)) SetFocus(node, true);
                if (AfterCollapse != null) AfterCollapse(this, new NodeEventArgs(node));
            }
        }

        private static bool IsAncestor(TreeListNode ancestor, TreeListNode node)
        {
            for (var p = node.ParentNode; p != null; p = p.ParentNode) if (p == ancestor) return true;
            return false;
        }

        /// <summary>User check: children follow with AllowRecursiveNodeChecking, then AfterCheckNode.</summary>
        internal void ToggleCheck(TreeListNode node)
        {
            var state = node.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            node.CheckState = state;
            if (_optionsBehavior.AllowRecursiveNodeChecking)
            {
                foreach (var c in GetSubtree(node)) c.CheckState = state;
                for (var p = node.ParentNode; p != null; p = p.ParentNode)
                {
                    bool any = p.Nodes.Any(c => c.CheckState != CheckState.Unchecked);
                    bool all = p.Nodes.All(c => c.CheckState == CheckState.Checked);
                    p.CheckState = all ? CheckState.Checked : any ? CheckState.Indeterminate : CheckState.Unchecked;
                }
            }
            Invalidate();
            if (AfterCheckNode != null) AfterCheckNode(this, new NodeEventArgs(node));
        }

        private static IEnumerable<TreeListNode> GetSubtree(TreeListNode node)
        {
            foreach (var c in node.Nodes)
            {
                yield return c;
                foreach (var d in GetSubtree(c)) yield return d;
            }
        }

        #endregion

        #region focus and navigation

        public void SetFocusedNode(TreeListNode node)
        {
            FocusedNode = node;
        }

        internal void SetFocus(TreeListNode node, bool selectAlone)
        {
            if (node != null && node.TreeList != this) node = null;
            if (node != null)
            {
                for (var p = node.ParentNode; p != null; p = p.ParentNode)
                    if (!p.ExpandedFlag) SetExpanded(p, true);
            }
            if (selectAlone && node != null)
            {
                _selection.Clear();
                _selection.Add(node);
            }
            if (node == _focused)
            {
                MakeRowVisible(node);
                return;
            }
            CloseEditor();
            _focused = node;
            if (node == null) _pendingAutoFocus = true;
            StructureChanged();
            MakeRowVisible(node);
            if (FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(node));
            if (node != null && AfterFocusNode != null) AfterFocusNode(this, new NodeEventArgs(node));
        }

        /// <summary>After nodes appear, the first row gets the focus when nothing has it.</summary>
        private void AutoFocusIfNeeded()
        {
            if (!_pendingAutoFocus || _updateCount > 0 || _focused != null) return;
            var rows = Rows;
            if (rows.Count == 0) return;
            _pendingAutoFocus = false;
            SetFocus(rows[0], true);
        }

        internal TreeListNode RowAfter(TreeListNode node, int delta)
        {
            var rows = Rows;
            int i = rows.IndexOf(node);
            if (i < 0) return null;
            i += delta;
            return i >= 0 && i < rows.Count ? rows[i] : null;
        }

        private void MoveBy(int delta)
        {
            var rows = Rows;
            if (rows.Count == 0) return;
            int i = _focused == null ? -1 : rows.IndexOf(_focused);
            int target = i < 0 ? 0 : Math.Max(0, Math.Min(rows.Count - 1, i + delta));
            SetFocus(rows[target], true);
        }

        public void MoveNext()
        {
            MoveBy(1);
        }

        public void MovePrev()
        {
            MoveBy(-1);
        }

        public void MoveNextVisible()
        {
            MoveBy(1);
        }

        public void MovePrevVisible()
        {
            MoveBy(-1);
        }

        #endregion

        #region values

        internal object GetNodeValue(TreeListNode node, TreeListColumn column)
        {
            if (column == null) return null;
            if (node.Provider != null)
            {
                var info = new VirtualTreeGetCellValueInfo(node.Record, column);
                node.Provider.VirtualTreeGetCellValue(info);
                return info.CellData;
            }
            if (_bound)
            {
                if (node.Record == null || string.IsNullOrEmpty(column.FieldName)) return null;
                var pd = TypeDescriptor.GetProperties(node.Record)[column.FieldName];
                return pd == null ? null : pd.GetValue(node.Record);
            }
            return node.GetUnboundValue(_columns.IndexOf(column));
        }

        /// <summary>Stores a cell value in the node, the data object or the virtual source.</summary>
        internal void SetNodeValue(TreeListNode node, TreeListColumn column, object value)
        {
            if (column == null) return;
            if (_editNode == node && _editColumn == column) CancelEditor();
            if (node.Provider != null)
            {
                node.Provider.VirtualTreeSetCellValue(new VirtualTreeSetCellValueInfo(value, node.Record, column));
            }
            else if (_bound)
            {
                var pd = node.Record == null || string.IsNullOrEmpty(column.FieldName) ? null : TypeDescriptor.GetProperties(node.Record)[column.FieldName];
                if (pd != null && !pd.IsReadOnly) pd.SetValue(node.Record, ConvertTo(value, pd.PropertyType));
            }
            else
            {
                node.SetUnboundValue(_columns.IndexOf(column), value);
            }
            InvalidateNode(node);
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value)) return value;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                var s = value as string;
                if (s != null)
                {
                    if (s.Length == 0 && (!t.IsValueType || t != type)) return null;
                    return TypeDescriptor.GetConverter(t).ConvertFromString(s);
                }
                return Convert.ChangeType(value, t);
            }
            catch (Exception)
            {
                return value;
            }
        }

        internal string GetDisplayText(TreeListNode node, TreeListColumn column)
        {
            var v = GetNodeValue(node, column);
            var lookup = GetCellEdit(node, column) as RepositoryItemLookUpEdit;
            if (lookup != null) return lookup.GetDisplayText(v);
            return v == null || v == DBNull.Value ? "" : v.ToString();
        }

        /// <summary>The editor that paints a cell: ColumnEdit, replaceable in CustomNodeCellEdit.</summary>
        internal RepositoryItem GetCellEdit(TreeListNode node, TreeListColumn column)
        {
            var e = new GetCustomNodeCellEditEventArgs(column, node, column.ColumnEdit);
            if (CustomNodeCellEdit != null) CustomNodeCellEdit(this, e);
            return e.RepositoryItem;
        }

        /// <summary>The editor used to edit a cell: CustomNodeCellEditForEditing may replace the painting one.</summary>
        internal RepositoryItem GetCellEditForEditing(TreeListNode node, TreeListColumn column)
        {
            var e = new GetCustomNodeCellEditEventArgs(column, node, GetCellEdit(node, column));
            if (CustomNodeCellEditForEditing != null) CustomNodeCellEditForEditing(this, e);
            return e.RepositoryItem;
        }

        internal AppearanceObject GetCellStyle(TreeListNode node, TreeListColumn column, AppearanceObject appearance)
        {
            if (NodeCellStyle != null) NodeCellStyle(this, new GetCustomNodeCellStyleEventArgs(column, node, appearance));
            return appearance;
        }

        internal string GetNodePreviewText(TreeListNode node)
        {
            var e = new GetPreviewTextEventArgs(node, "");
            if (GetPreviewText != null) GetPreviewText(this, e);
            return e.PreviewText;
        }

        internal bool RaiseCustomDrawEmptyArea(CustomDrawEmptyAreaEventArgs e)
        {
            if (CustomDrawEmptyArea != null) CustomDrawEmptyArea(this, e);
            return e.Handled;
        }

        internal bool RaiseBeforeDragNode(TreeListNode node)
        {
            var e = new BeforeDragNodeEventArgs(node);
            if (BeforeDragNode != null) BeforeDragNode(this, e);
            if (e.CanDrag && CalcNodeDragImageIndex != null) CalcNodeDragImageIndex(this, new CalcNodeDragImageIndexEventArgs(node));
            return e.CanDrag;
        }

        internal void RaiseHiddenEditor()
        {
            if (HiddenEditor != null) HiddenEditor(this, EventArgs.Empty);
        }

        #endregion

        #region data source

        /// <summary>Reads the data source again, keeping the nodes of data objects that are still there.</summary>
        public void RefreshDataSource()
        {
            if (_rebuilding)
            {
                _rebuildAgain = true;
                return;
            }
            _rebuilding = true;
            try
            {
                do
                {
                    _rebuildAgain = false;
                    Rebuild();
                }
                while (_rebuildAgain);
            }
            finally
            {
                _rebuilding = false;
            }
            AutoFocusIfNeeded();
            LayoutChanged();
        }

        private void Rebuild()
        {
            CancelEditor();
            foreach (var l in _hookedLists) l.ListChanged -= OnListChanged;
            _hookedLists.Clear();
            var old = new Dictionary<object, TreeListNode>(new RefComparer());
            foreach (var n in GetNodeList())
                if (n.Record != null && !old.ContainsKey(n.Record)) old[n.Record] = n;

            if (_dataSource == null)
            {
                if (_bound) _nodes.ClearInternal();
                _bound = false;
            }
            else
            {
                _bound = true;
                _nodes.ClearInternal();
                var used = new HashSet<TreeListNode>();
                var virt = _dataSource as IVirtualTreeListData;
                if (virt != null)
                {
                    IEnumerable top = _dataSource as IList;
                    if (top == null) top = GetVirtualChildren(virt, _dataSource);
                    FillVirtual(_nodes, top, virt, old, used, 0);
                }
                else
                {
                    FillBound(old, used);
                }
            }

            var all = new HashSet<TreeListNode>(GetNodeList());
            _selection.RemoveAll(n => !all.Contains(n));
            StructureChanged();
            if (_focused != null && !all.Contains(_focused))
            {
                _focused = null;
                _pendingAutoFocus = true;
                if (FocusedNodeChanged != null) FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(null));
            }
            if (all.Count > 0) _pendingAutoFocus = true;
        }

        private static IEnumerable GetVirtualChildren(IVirtualTreeListData provider, object record)
        {
            var info = new VirtualTreeGetChildNodesInfo(record);
            provider.VirtualTreeGetChildNodes(info);
            return info.Children;
        }

        private void Hook(object list)
        {
            var bl = list as IBindingList;
            if (bl == null || _hookedLists.Contains(bl)) return;
            bl.ListChanged += OnListChanged;
            _hookedLists.Add(bl);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            bool virtualData = _dataSource is IVirtualTreeListData;
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null && !virtualData
                && e.PropertyDescriptor.Name != _keyFieldName && e.PropertyDescriptor.Name != _parentFieldName)
            {
                Invalidate();
                return;
            }
            RefreshDataSource();
        }

        private TreeListNode NodeFor(object record, TreeListNodes owner, Dictionary<object, TreeListNode> old, HashSet<TreeListNode> used)
        {
            TreeListNode node;
            if (record == null || !old.TryGetValue(record, out node) || used.Contains(node))
                node = CreateNode(owner);
            used.Add(node);
            node.Nodes.ClearInternal();
            owner.AddInternal(node);
            node.Record = record;
            return node;
        }

        private void FillVirtual(TreeListNodes owner, IEnumerable records, IVirtualTreeListData provider, Dictionary<object, TreeListNode> old,
            HashSet<TreeListNode> used, int depth)
        {
            if (records == null || depth > 64) return;
            Hook(records);
            var listProvider = records as IVirtualTreeListData ?? provider;
            foreach (var record in records)
            {
                var node = NodeFor(record, owner, old, used);
                node.Provider = record as IVirtualTreeListData ?? listProvider;
                FillVirtual(node.Nodes, GetVirtualChildren(node.Provider, record), node.Provider, old, used, depth + 1);
            }
        }

        private void FillBound(Dictionary<object, TreeListNode> old, HashSet<TreeListNode> used)
        {
            var list = ListBindingHelper.GetList(_dataSource) as IList;
            if (list == null) return;
            Hook(list);
            var props = ListBindingHelper.GetListItemProperties(_dataSource);
            if (_columns.Count == 0)
            {
                foreach (PropertyDescriptor pd in props)
                {
                    var c = new TreeListColumn { FieldName = pd.Name, Caption = pd.DisplayName, Name = "col" + pd.Name };
                    _columns.Add(c);
                    c.Visible = true;
                }
            }
            var keyProp = string.IsNullOrEmpty(_keyFieldName) ? null : props.Find(_keyFieldName, true);
            var parentProp = string.IsNullOrEmpty(_parentFieldName) ? null : props.Find(_parentFieldName, true);
            var items = list.Cast<object>().ToList();
            if (keyProp == null || parentProp == null)
            {
                foreach (var item in items) NodeFor(item, _nodes, old, used).Provider = null;
                return;
            }
            var keys = new HashSet<object>(items.Select(i => keyProp.GetValue(i)).Where(k => k != null));
            var children = new Dictionary<object, List<object>>();
            var roots = new List<object>();
            foreach (var item in items)
            {
                var p = parentProp.GetValue(item);
                if (p == null || Equals(p, _rootValue) || !keys.Contains(p) || Equals(p, keyProp.GetValue(item))) roots.Add(item);
                else
                {
                    List<object> l;
                    if (!children.TryGetValue(p, out l)) children[p] = l = new List<object>();
                    l.Add(item);
                }
            }
            var done = new HashSet<object>(new RefComparer());
            Action<TreeListNodes, List<object>> fill = null;
            fill = (owner, level) =>
            {
                foreach (var item in level)
                {
                    if (!done.Add(item)) continue;
                    var node = NodeFor(item, owner, old, used);
                    node.Provider = null;
                    var k = keyProp.GetValue(item);
                    List<object> l;
                    if (k != null && children.TryGetValue(k, out l)) fill(node.Nodes, l);
                }
            };
            fill(_nodes, roots);
        }

        private class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y) || (x != null && x.GetType().IsValueType && x.Equals(y));
            }

            public int GetHashCode(object obj)
            {
                return obj.GetType().IsValueType || obj is string ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
            }
        }

        #endregion

        #region layout persistence

        /// <summary>Saves each named column's width, position and visibility.</summary>
        public void SaveLayoutToXml(string xmlFile)
        {
            // This stub writes only each named column's width and visible index; the real
            // control's layout also holds settings such as options and other view state, which are
            // left out here.
            var cols = new XElement("property", new XAttribute("name", "Columns"));
            foreach (TreeListColumn c in _columns)
                if (!string.IsNullOrEmpty(c.Name))
                    cols.Add(new XElement("property", new XAttribute("name", c.Name),
                        new XAttribute("width", c.Width), new XAttribute("visibleIndex", c.VisibleIndex)));
            new XDocument(new XElement("XtraSerializer", new XAttribute("version", "1.0"), new XAttribute("application", "TreeList"), cols)).Save(xmlFile);
        }

        public void RestoreLayoutFromXml(string xmlFile)
        {
            var doc = XDocument.Load(xmlFile);
            // Every property element is matched to a column by its name attribute, and only the
            // width and the visible index are read back. Any other layout settings that the real
            // control restores from such a file are ignored in this stub.
            foreach (var el in doc.Root.Descendants("property"))
            {
                var c = _columns.ByName((string)el.Attribute("name"));
                if (c == null) continue;
                int v;
                if (int.TryParse((string)el.Attribute("width"), out v)) c.Width = v;
                if (int.TryParse((string)el.Attribute("visibleIndex"), out v)) c.VisibleIndex = v;
            }
        }

        #endregion
    }
}
