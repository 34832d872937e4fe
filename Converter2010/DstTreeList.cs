/*
 * A DevExpress TreeList subclass that shows the IElement hierarchy of a destination document as a
 * one-column tree and loads children lazily. FillNode adds one node per element and, for a table,
 * a blank placeholder child so the node can be expanded. BeforeExpand replaces that placeholder
 * with real children through FillChildNodes, which applies the details-only, main-field-only and
 * text filters. CreateCustomNode makes every node a DstTreeListNode carrying its element, and
 * focus changes or left clicks copy that element into SelectedElement. The filter and main-field
 * setters only mark the tree for rebuilding; the change shows on the next ShowSelectedDocument.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Converter2010
{
    public class DstTreeList : TreeList
    {
        /// <summary>
        /// True exactly when DetailsRoot is non-null. In that mode the tree is rooted at the
        /// details element and table children are hidden.
        /// </summary>
        private bool _showDetailsOnly;
        private bool _showMainFieldOnly = true;
        private IElement _detailsRoot;
        public IElement SelectedElement;
        /// <summary>
        /// Records whether the last ShowSelectedDocument built the full document tree rather than
        /// the details tree, so switching modes forces a rebuild.
        /// </summary>
        private bool _loadedFullDoc = false;
        /// <summary>
        /// Set by the filter and main-field setters and cleared by ShowSelectedDocument. It forces
        /// FillRootNode to rebuild even when the root element is unchanged.
        /// </summary>
        private bool _reloadDoc = false;
        private string filterText = "";
        private Font _tableNodeFont;

        public DstTreeList()
            : base()
        {
            // The single column holds the description text that FillNode passes as each node's
            // only value.
            BeginUpdate();
            Columns.Add();
            Columns[0].VisibleIndex = 0;
            EndUpdate();

            BeforeExpand += dstTreeList_BeforeExpand;
            AfterFocusNode += dstTreeList_AfterFocusNode;
            KeyDown += dstTreeList_KeyDown;
            // Every node, including placeholders, is created as a DstTreeListNode. The casts to
            // DstTreeListNode elsewhere rely on this.
            CreateCustomNode += dstTreeList_CreateCustomNode;
            MouseDown += dstTreeList_MouseDown;
            CalcNodeDragImageIndex += dstTreeList_CalcNodeDragImageIndex;
            // A bold copy of the control font owned by this control and released in Dispose.
            _tableNodeFont = new Font(Font.Name, Font.Size, Font.Style | FontStyle.Bold, Font.Unit);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _tableNodeFont.Dispose();
            base.Dispose(disposing);
        }

        public IElement DetailsRoot
        {
            set
            {
                _detailsRoot = value;
                _showDetailsOnly = _detailsRoot != null;
            }
        }

        public bool ShowMainFieldOnly
        {
            set
            {
                _showMainFieldOnly = value;
                _reloadDoc = true;
            }
        }

        public string FilterText
        {
            set
            {
                filterText = value;
                _reloadDoc = true;
            }
        }

        public Font TableNodeFont
        {
            get
            {
                return _tableNodeFont;
            }
        }

        void dstTreeList_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            // A table node that was never expanded still holds its placeholder child, whose
            // Element is null because SetElementToNode only ran for the real node. Children are
            // therefore loaded only on the first expand.
            var child = e.Node.Nodes[0] as DstTreeListNode;
            if (child.Element == null)
            {
                var node = e.Node as DstTreeListNode;
                FillChildNodes(e.Node, node.Element);
            }
        }

        void dstTreeList_AfterFocusNode(object sender, NodeEventArgs e)
        {
            SelectElement(e.Node);
        }

        void dstTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move to the next or previous visible node and are marked handled. Left
            // and Right are left unhandled, so the default behaviour applies.
            switch (e.KeyCode)
            {
                case Keys.Down:
                    MoveNextVisible();
                    e.Handled = true;
                    break;
                case Keys.Up:
                    MovePrevVisible();
                    e.Handled = true;
                    break;
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
            }
        }

        void dstTreeList_CreateCustomNode(object sender, CreateCustomNodeEventArgs e)
        {
            e.Node = new DstTreeListNode(e.NodeID, e.Owner); 
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "DevExpress.XtraTreeList.TreeList.SetToolTip(System.String,DevExpress.XtraTreeList.Nodes.TreeListNode)"), SuppressMessage("Microsoft.Globalization", "CA1310:Specify StringComparison for correctness")]
        void dstTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var hitInfo = CalcHitInfo(e.Location);
                var hitNode = hitInfo.Node;
                if (hitNode == null)
                {
                    return;
                }
                FocusedNode = hitNode;
                // SelectElement is called directly, so SelectedElement is updated even when the
                // clicked node was already focused.
                SelectElement(hitNode);
            }
        }

        private void SelectElement(TreeListNode node)
        {
            var treeListNode = node as DstTreeListNode;
            SelectedElement = treeListNode.Element;
        }

        void dstTreeList_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            e.ImageIndex = -1;
        }

        public void ShowSelectedDocument(IDstDocument doc)
        {
            // A document with ID "dummy" is not opened; the tree is only cleared.
            if (doc.ID != "dummy")
            {
                doc.Open();
                if (_showDetailsOnly)
                {
                    // Details mode forces a rebuild when the previous call had loaded the full
                    // document. Example: with the full document shown, the flag is true, so
                    // FillRootNode clears the tree and the flag becomes false.
                    FillRootNode(_loadedFullDoc, _detailsRoot);
                    _loadedFullDoc = false;
                }
                else
                {
                    // The negated flag forces a rebuild when coming from the details tree.
                    // Repeated full-document calls rebuild only when the root element changed or
                    // _reloadDoc is set.
                    FillRootNode(!_loadedFullDoc, doc.Root);
                    _loadedFullDoc = true;
                }
                _reloadDoc = false;

                // Relies on FillRootNode having left a root node. For a table root, expanding
                // replaces its placeholder with the first level of children.
                Nodes[0].Expanded = true;
                var rootNode = Nodes[0] as DstTreeListNode;
                SelectedElement = rootNode.Element;
            }
            else
            {
                Nodes.Clear();
            }
        }

        private void FillRootNode(bool loadedFullDoc, IElement root)
        {
            if (Nodes.Count > 0)
            {
                var oldRoot = Nodes[0] as DstTreeListNode;

                // The old tree is kept only when the mode is unchanged, the root is the same
                // element and no filter or main-field change is pending.
                if (loadedFullDoc || (oldRoot.Element != root) || _reloadDoc)
                {
                    Nodes.Clear();
                    FillNode(null, root);
                }
            }
            else
            {
                FillNode(null, root);
            }
        }

        /// <summary>
        /// Appends one node under node, or at root level when node is null. A table also gets an
        /// empty placeholder child, and the element is attached to the new node only after
        /// EndUnboundLoad.
        /// </summary>
        private TreeListNode FillNode(TreeListNode node, IElement element)
        {
            string text = MakeNodeDescription(element);
            BeginUnboundLoad();
            TreeListNode newNode = AppendNode(new object[] { text }, node);
            if (element.IsTable())
            {
                AppendNode(new object[] { }, newNode);
            }
            EndUnboundLoad();

            SetElementToNode(newNode, element);
            return newNode;
        }

        private void SetElementToNode(TreeListNode node, IElement element)
        {
            if (node != null)
            {
                var dstNode = node as DstTreeListNode;
                if (dstNode != null)
                {
                    dstNode.Element = element;
                }
            }
        }

        private string MakeNodeDescription(IElement element)
        {
            // Gives for example "Sum [S1]" for description "Sum" and name "S1". This is also the
            // text the filter matches against.
            return element.Description + " [" + element.Name + "]";

        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void FillChildNodes(TreeListNode rootnode, IElement rootelement)
        {
            // Removes the placeholder or any children loaded earlier before filling again.
            rootnode.Nodes.Clear();
            foreach (var item in rootelement.Items)
            {
                if (_showDetailsOnly && item.IsTable())
                {
                    continue;
                }

                // A field that fails the filter is skipped; tables are never filtered.
                if (!item.IsTable() && IsFilteredOut(item))
                {
                    continue;
                }

                if (IsShowMainField(item))
                {
                    var node = FillNode(rootnode, item);
                    // With a filter active, each shown table is expanded at once, which raises
                    // BeforeExpand and fills it the same way. Filtering therefore opens every
                    // table to full depth, so matching fields become visible.
                    if ((filterText.Length != 0) && (item.IsTable()))
                    {
                        node.Expanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Показывать ли узел в дереве
        /// </summary>
        private bool IsShowMainField(IElement element)
        {
            if (element.IsTable())
            {
                return true;
            }

            // A field passes when main-field-only mode is off or the field is marked main.
            return (!_showMainFieldOnly || element.IsMainField);
        }

        private bool IsFilteredOut(IElement element)
        {
            if (filterText == "")
            {
                return false;
            }

            // Case-insensitive substring test using current-culture lowercasing. Example: filter
            // "sum" keeps "Total Sum [S1]".
            return !MakeNodeDescription(element).ToLower().Contains(filterText.ToLower());
        }

        public void SelectNodeByElement(IElement element)
        {
            // Focus changes only when the element is found; otherwise it stays where it was.
            var node = FindNodeByElement(element, null, null);
            if (node != null)
            {
                FocusedNode = node;
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private TreeListNode FindNodeByElement(IElement element, 
            TreeListNode root, List<IElement> parentElementList)
        {
            // Ancestors are collected once on the top call and passed down, so recursion descends
            // only into tables on the element's parent chain.
            if (parentElementList == null)
            {
                parentElementList = new List<IElement>();
                for (var e = element.Parent; e != null; e = e.Parent)
                {
                    parentElementList.Add(e);    
                }
            }

            if (root == null)
            {
                // Requires at least one root node.
                root = this.Nodes[0];
                if (((root as DstTreeListNode).Element == element))
                {
                    return Nodes[0];
                }
            }

            foreach (DstTreeListNode node in root.Nodes)
            {
                if (node.Element == element)
                {
                    return node;
                }

                if (node.Element.IsTable() && parentElementList.Contains(node.Element))
                {
                    // Expanding loads the table's children through BeforeExpand first. If the
                    // element is not found below, the table is collapsed again, but its loaded
                    // children remain.
                    node.Expanded = true;
                    var resNode = FindNodeByElement(element, node, parentElementList);
                    if (resNode != null)
                    {
                        return resNode;
                    }
                    node.Expanded = false;
                }
            }
            return null;
        }
    }
}
