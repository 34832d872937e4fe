// Stand-in for the DevExpress WinForms controls (v14.1), which cannot be had here; built on Mono's own Windows Forms.
// DevExpress.XtraTreeList: options, event arguments, hit information and virtual-data request objects of the TreeList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Declares the TreeList's option settings, its event argument and delegate types, hit and drag
    /// results, its filter conditions, and the request objects the tree passes when it asks for
    /// virtual data. The filter collection calls its owner's StructureChanged after each Add or
    /// Clear. A node is hidden when, for any condition, the node's value in that condition's column
    /// equals the condition's value.
    /// </summary>
    public enum LineStyle { None, Percent50 }

    public enum DragInsertPosition { None, AsChild, Before, After }

    public enum HitInfoType { None, Empty, Column, RowIndicator, Button, NodeCheckBox, Cell, RowPreview }

    /// <summary>
    /// Only Equal exists in this stub; the library's enum also has other conditions, such as
    /// Greater, Less and Between.
    /// </summary>
    public enum FilterConditionEnum { Equal }

    public class TreeListOptionsBehavior
    {
        public TreeListOptionsBehavior()
        {
            AllowExpandOnDblClick = true;
            Editable = true;
        }

        public bool AllowExpandOnDblClick { get; set; }
        public bool AllowRecursiveNodeChecking { get; set; }
        public bool DragNodes { get; set; }
        public bool Editable { get; set; }
        public bool EnableFiltering { get; set; }
    }

    /// <summary>
    /// Every option here starts as false, whereas the library turns the column and footer menus on
    /// by default.
    /// </summary>
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
        public bool ShowAutoFilterRowItem { get; set; }
    }

    /// <summary>
    /// EnableAppearanceFocusedCell starts as false in this stub, whereas the library defaults it to
    /// true.
    /// </summary>
    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool MultiSelect { get; set; }
    }

    public class TreeListOptionsView
    {
        public TreeListOptionsView()
        {
            ShowColumns = true;
            ShowHorzLines = true;
            ShowIndicator = true;
            ShowRoot = true;
        }

        public bool ShowCheckBoxes { get; set; }
        public bool ShowColumns { get; set; }
        public bool ShowHorzLines { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowRoot { get; set; }

        /// <summary>Shows, under each row, the text supplied by the GetPreviewText event.</summary>
        public bool ShowPreview { get; set; }
    }

    public class TreeListAppearanceCollection
    {
        private readonly AppearanceObject _empty = new AppearanceObject { BackColor = SystemColors.Window, ForeColor = SystemColors.GrayText };

        /// <summary>Appearance of the area below the last row.</summary>
        public AppearanceObject Empty { get { return _empty; } }
    }

    /// <summary>A condition of FilterConditions; nodes whose column value meets it are hidden.</summary>
    public class FilterCondition
    {
        public FilterCondition(FilterConditionEnum condition, TreeListColumn column, object val1)
        {
            Condition = condition;
            Column = column;
            Value1 = val1;
        }

        public FilterConditionEnum Condition { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object Value1 { get; private set; }

        internal bool Matches(TreeListNode node)
        {
            return Equals(node.GetValue(Column), Value1);
        }
    }

    public class FilterConditionCollection : IEnumerable
    {
        private readonly TreeList _owner;
        private readonly List<FilterCondition> _items = new List<FilterCondition>();

        internal FilterConditionCollection(TreeList owner)
        {
            _owner = owner;
        }

        public int Count { get { return _items.Count; } }

        public int Add(FilterCondition condition)
        {
            _items.Add(condition);
            _owner.StructureChanged();
            return _items.Count - 1;
        }

        public void Clear()
        {
            _items.Clear();
            _owner.StructureChanged();
        }

        internal bool Hides(TreeListNode node)
        {
            foreach (var c in _items) if (c.Matches(node)) return true;
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class TreeListHitInfo
    {
        internal TreeListHitInfo(HitInfoType type, TreeListNode node, TreeListColumn column)
        {
            HitInfoType = type;
            Node = node;
            Column = column;
        }

        public HitInfoType HitInfoType { get; private set; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
    }

    /// <summary>Where a dragged node would go relative to the node under the pointer.</summary>
    public class DXDragEventArgs
    {
        internal DXDragEventArgs(TreeListNode targetNode, DragInsertPosition position)
        {
            TargetNode = targetNode;
            DragInsertPosition = position;
        }

        public TreeListNode TargetNode { get; private set; }
        public DragInsertPosition DragInsertPosition { get; private set; }
    }

    public static class TreeListDragExtensions
    {
        public static DXDragEventArgs GetDXDragEventArgs(this DragEventArgs e, TreeList treeList)
        {
            return treeList.GetDXDragEventArgs(e);
        }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class BeforeExpandEventArgs : NodeEventArgs
    {
        public BeforeExpandEventArgs(TreeListNode node) : base(node)
        {
        }
    }

    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

    public class BeforeDragNodeEventArgs : NodeEventArgs
    {
        public BeforeDragNodeEventArgs(TreeListNode node) : base(node)
        {
            CanDrag = true;
        }

        public bool CanDrag { get; set; }
    }

    public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);

    public class CalcNodeDragImageIndexEventArgs : NodeEventArgs
    {
        public CalcNodeDragImageIndexEventArgs(TreeListNode node) : base(node)
        {
        }

        public int ImageIndex { get; set; }
    }

    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    public class CreateCustomNodeEventArgs : EventArgs
    {
        public CreateCustomNodeEventArgs(int nodeID, TreeListNodes owner)
        {
            NodeID = nodeID;
            Owner = owner;
        }

        public int NodeID { get; private set; }
        public TreeListNodes Owner { get; private set; }
        public TreeListNode Node { get; set; }
    }

    public delegate void CreateCustomNodeEventHandler(object sender, CreateCustomNodeEventArgs e);

    public class CustomDrawEmptyAreaEventArgs : EventArgs
    {
        public CustomDrawEmptyAreaEventArgs(GraphicsCache cache, Rectangle bounds)
        {
            Cache = cache;
            Bounds = bounds;
        }

        public GraphicsCache Cache { get; private set; }
        public Rectangle Bounds { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawEmptyAreaEventHandler(object sender, CustomDrawEmptyAreaEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode node) : base(node)
        {
        }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class GetCustomNodeCellEditEventArgs : EventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node, RepositoryItem item)
        {
            Column = column;
            Node = node;
            RepositoryItem = item;
        }

        public TreeListColumn Column { get; private set; }
        public TreeListNode Node { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);

    public class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListColumn column, TreeListNode node, AppearanceObject appearance)
        {
            Column = column;
            Node = node;
            Appearance = appearance;
        }

        public TreeListColumn Column { get; private set; }
        public TreeListNode Node { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public class GetPreviewTextEventArgs : NodeEventArgs
    {
        public GetPreviewTextEventArgs(TreeListNode node, string previewText) : base(node)
        {
            PreviewText = previewText;
        }

        public string PreviewText { get; set; }
    }

    public delegate void GetPreviewTextEventHandler(object sender, GetPreviewTextEventArgs e);

    /// <summary>Request for the children of Node (a data object, or the data source for the top level).</summary>
    public class VirtualTreeGetChildNodesInfo
    {
        internal VirtualTreeGetChildNodesInfo(object node)
        {
            Node = node;
        }

        public object Node { get; private set; }
        public IEnumerable Children { get; set; }
    }

    /// <summary>Request for the value of Node's cell in Column.</summary>
    public class VirtualTreeGetCellValueInfo
    {
        internal VirtualTreeGetCellValueInfo(object node, TreeListColumn column)
        {
            Node = node;
            Column = column;
        }

        public object Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object CellData { get; set; }
    }

    /// <summary>Request to store an edited value of Node's cell in Column.</summary>
    public class VirtualTreeSetCellValueInfo
    {
        internal VirtualTreeSetCellValueInfo(object newValue, object node, TreeListColumn column)
        {
            NewCellData = newValue;
            Node = node;
            Column = column;
        }

        public object NewCellData { get; private set; }
        public object Node { get; private set; }
        public TreeListColumn Column { get; private set; }
    }
}
