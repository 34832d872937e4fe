/*
 * Handles the rule tree of the main form: drag-and-drop onto it, context-menu and button commands
 * on the focused rule, the choice of cell editor per row, preview text, and the list of bound
 * rules with its up/down buttons. Drag events are split by what the data object carries. A
 * DstTreeListNode binds the rule under the drop point, a TreeListNode moves, reorders or filters
 * rules, and clipboard-valid external data is pasted. DragOver sets the allowed effect through a
 * chain of predicate helpers. Every node-to-rule lookup goes through
 * ruleTreeList_GetRuleByTreeListNode, which reads the data record behind a node. Focus changes
 * refresh the path box, the report, the destination selection and the bound rules list.
 */
using System;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using DevExpress.XtraEditors;
using System.ComponentModel;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using System.Data;
using Rule = Converter2010.Core.Rule;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using log4net;
using Converter2010.Core.Excel;

namespace Converter2010
{
	public partial class MainForm : FormViewBase
	{
		/// <summary>
		/// Adds a script rule named by the menu item's Tag. The new rule becomes a sibling of the
		/// focused rule, under the focused rule's parent, and the script's first input parameter is
		/// set to the focused rule's Guid. Nothing happens when the sender is not a
		/// ToolStripMenuItem or when no rule is focused.
		/// </summary>
		private void SimpleScriptToolStripMenuItem_Click(object sender, EventArgs e)
		{
            ToolStripMenuItem scriptMenuItem = sender as ToolStripMenuItem;
            if (scriptMenuItem != null)
            {
                Script targetScript = ScriptManager.CreateScript(scriptMenuItem.Tag.ToString());
                IRule parentRule = GetCurrentRule();
                if (parentRule != null)
                {
                    // The preview text later resolves a Guid parameter back to "Поле" plus the
                    // FQName of that rule, so this is what the user sees as the script's input
                    // field.
                    targetScript.InputParams[0].Value = parentRule.Guid;

					var srcDocument = SrcDocumentManager.CreateDocument(
                        SrcDocumentType.Script, "Built-in");
                    IRuleDataSource ruleDataSource = srcDocument.CreateRuleDataSource(targetScript.Name);
                    ScriptRuleDataSource scriptRuleDataSource = ruleDataSource as ScriptRuleDataSource;

                    // CreateRuleDataSource receives only the script name, so the focused rule's
                    // Guid is copied explicitly into the data source's own script parameters.
                    scriptRuleDataSource.Script.InputParams[0].Value = targetScript.InputParams[0].Value;
                    Rule newRule = new Rule(parentRule.Parent, ruleDataSource, false);
                    (newRule.Source as ScriptRuleDataSource).SetScriptContext(
                        new ScriptExecutionContext(new RuleDataAccessor(_tf)));
                    AddScriptRule(newRule, parentRule);
                }
            }
		}

		/// <summary>
		/// Opens the rule editor for the focused rule. It does nothing when no node is focused or
		/// the focused row has no rule record.
		/// </summary>
		private void RulePropertyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			IRule rule = GetCurrentRule();
            if (rule != null)
            {
                EditRule(rule);
            }
		}

		private void _toolStripMenuItemRuleDuplicate_Click(object sender, EventArgs e)
		{
            // BeginUpdate and EndUpdate bracket the model change so the tree redraws once, after
            // the duplicate is in place.
            ruleTreeList.BeginUpdate();
			_tf.DuplicateRule(GetCurrentRule());
			ruleTreeList.EndUpdate();
		}

		private void _toolStripMenuItemRuleCopy_Click(object sender, EventArgs e)
		{
            ruleTreeList.BeginUpdate();
			_tf.CopyRule(GetCurrentRule());
            ruleTreeList.EndUpdate();  
		}

        #region Операции Drag'n'Drop

        /// <summary>
        /// Gives Copy for destination-tree nodes and for valid external data, and None otherwise.
        /// Because the tree-node check runs last, a dragged rule row always gets Move here.
        /// DragOver then narrows the effect for each position.
        /// </summary>
        private void ruleTreeList_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (DroppedDataIsDstTargetNode(e.Data) || DroppedDataIsExternalAndValid(e.Data))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }

                if (DroppedDataIsTreeListNode(e.Data))
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
            catch (Exception ex)
            {
                ApplicationErrorHandler.HandleError(ex);
            }
        }

        /// <summary>
        /// Data types are checked in a fixed order: destination node, then rule-tree node, then
        /// external data. Only the first match is handled. The hot-track highlight set during
        /// DragOver is cleared first, whatever was dropped. Exceptions go to
        /// ApplicationErrorHandler, so a failing drop does not escape the drag loop.
        /// </summary>
        private void ruleTreeList_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                HotTrackNode = null;
                if (DroppedDataIsDstTargetNode(e.Data))
                {
                    HandleDstNodeDrop(e);
                }
                else if (DroppedDataIsTreeListNode(e.Data))
                {
                    HandleRuleTreeListNodeDrop(e);
                }
                else if (DroppedDataIsExternalAndValid(e.Data))
                {
                    PasteFromClipboard(e.Data);
                }
            }
            catch (Exception ex)
            {
                ApplicationErrorHandler.HandleError(ex);
            }
        }

        private void HandleDstNodeDrop(DragEventArgs e)
        {
            log.Debug("Dst drop");
            // e.X and e.Y are screen coordinates, and PointToClient converts them into the tree's
            // client space that CalcHitInfo expects.
            Point targetPoint = this.ruleTreeList.PointToClient(new Point(e.X, e.Y));
            this.ruleTreeList_OnDstTargetNodeDrop(targetPoint);
        }

        /// <summary>
        /// Chooses one of three cases. For nodes on the same level, a drop AsChild onto a table
        /// moves the dropped rule into that table, and any other drop reorders it next to the
        /// target. When the dropped rule is a table on another level, it is moved under the
        /// target's parent. When neither node is a table and the levels differ, the deeper rule
        /// gets a filter on the other rule's Guid.
        /// </summary>
        private void HandleRuleTreeListNodeDrop(DragEventArgs e)
        {
            this.ruleTreeList.BeginUpdate();
            try
            {
                log.Debug("tree list drop");
                Point targetPoint = this.ruleTreeList.PointToClient(new Point(e.X, e.Y));

                TreeListNode DroppedNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
                TreeListNode targetNode = treeList_GetNodeByClientPoint(ruleTreeList, targetPoint);

                // Check Dragged Node is not equal Dropped Node
                if (DroppedNode != targetNode)
                {
                    // After is the default, so only an explicit Before position becomes Before.
                    // AsChild and every other position reorder as After.
                    RuleInsertDirection ruleInsertDirection = RuleInsertDirection.After;
                    DragInsertPosition dragInsertPosition = e.GetDXDragEventArgs(this.ruleTreeList).DragInsertPosition;
                    if (dragInsertPosition == DragInsertPosition.Before)
                    {
                        ruleInsertDirection = RuleInsertDirection.Before;
                    }
                    if (DroppedNode.Level == targetNode.Level)
                    {
                        IRule TargetRule = ruleTreeList_GetRuleByTreeListNode(targetNode);
                        IRule DroppedRule = ruleTreeList_GetRuleByTreeListNode(DroppedNode);
                        if (TargetRule.IsTable() && (dragInsertPosition == DragInsertPosition.AsChild))
                        {
                            DroppedRule.MoveToAnotherRuleChilds(TargetRule);
                        }
                        else
                        {
                            // A table dropped beside a row of another table leaves its own table
                            // first, as MoveChildRule only reorders the target's list.
                            if (DroppedRule.Parent != TargetRule.Parent)
                            {
                                DroppedRule.MoveToAnotherRuleChilds(TargetRule.Parent);
                            }
                            TargetRule.Parent.MoveChildRule(DroppedRule, TargetRule, ruleInsertDirection);
                            SelectDroppedNodeByTarget(targetNode, ruleInsertDirection);
                        }
                    }
                    else if (IsTableRuleNode(DroppedNode))
                    {
                        // Example: dragging table T onto one of its own fields F leaves everything
                        // unchanged, because F is not a table and F.Parent is T. The reorder runs
                        // only if, after the move, both rules share a parent.
                        IRule TargetRule = ruleTreeList_GetRuleByTreeListNode(targetNode);
                        IRule DroppedRule = ruleTreeList_GetRuleByTreeListNode(DroppedNode);
                        if (TargetRule.IsTable() || TargetRule.Parent != DroppedRule)
                        {
                            DroppedRule.MoveToAnotherRuleChilds(TargetRule.Parent);
                            if (TargetRule.Parent == DroppedRule.Parent)
                            {
                                TargetRule.Parent.MoveChildRule(DroppedRule, TargetRule, ruleInsertDirection);
                            }
                            SelectDroppedNodeByTarget(targetNode, ruleInsertDirection);
                        }
                    }
                    else if (!IsTableRuleNode(targetNode))
                    {
                        IRule TargetRule = ruleTreeList_GetRuleByTreeListNode(targetNode);
                        IRule DroppedRule = ruleTreeList_GetRuleByTreeListNode(DroppedNode);
                        // Example: a level-2 field dragged onto a level-1 field gets a filter on
                        // the level-1 field's Guid. Dragging the other way filters the target by
                        // the dropped field instead.
                        if (DroppedNode.Level > targetNode.Level)
                        {
                            DroppedRule.SetFilter(TargetRule.Guid);
                        }
                        else
                        {
                            TargetRule.SetFilter(DroppedRule.Guid);
                        }
                    }
                }
                // The model calls above have already done the move, so the effect is reset to None
                // once they finish.
                e.Effect = DragDropEffects.None;
            }
            finally
            {
                // In finally, so a failed model call does not leave the tree locked.
                this.ruleTreeList.EndUpdate();
            }
        }

        /// <summary>
        /// Focuses the visible row on the insert side of the target: the previous row for Before,
        /// the next row for After. If that row does not exist, the current selection and focus stay
        /// as they are.
        /// </summary>
        private void SelectDroppedNodeByTarget(TreeListNode targetNode, RuleInsertDirection insertDirection)
        {
            TreeListNode nextFocusedNode;
            if (insertDirection == RuleInsertDirection.Before)
            {
                nextFocusedNode = targetNode.PrevVisibleNode;
            }
            else
            {
                nextFocusedNode = targetNode.NextVisibleNode;
            }
            if (nextFocusedNode != null)
            {
                ruleTreeList.Selection.Clear();
                ruleTreeList.FocusedNode = nextFocusedNode;
                ruleTreeList.FocusedNode.Selected = true;
            }
        }

        /// <summary>
        /// While a destination node is dragged, HotTrackNode follows the row indicator under the
        /// cursor and is null anywhere else. Dragged rule rows are checked separately.
        /// </summary>
        private void ruleTreeList_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                if (DroppedDataIsDstTargetNode(e.Data))
                {
                    Point targetPoint = this.ruleTreeList.PointToClient(new Point(e.X, e.Y));
                    TreeListHitInfo hitInfo = ruleTreeList.CalcHitInfo(targetPoint);
                    if (hitInfo.HitInfoType == HitInfoType.RowIndicator)
                    {
                        HotTrackNode = hitInfo.Node;
                    }
                    else
                    {
                        HotTrackNode = null;
                    }
                }

                if (DroppedDataIsTreeListNode(e.Data))
                {
                    HandleRuleTreeListNodeDragOver(e);
                }
            }
            catch (Exception ex)
            {
                ApplicationErrorHandler.HandleError(ex);
            }
        }

        /// <summary>
        /// Each DragOver starts from the effect the last one left, so an allowed position sets
        /// Move again. The null check must stay first, because the later checks dereference
        /// targetNode.
        /// </summary>
        private void HandleRuleTreeListNodeDragOver(DragEventArgs e)
        {
            Point targetPoint = this.ruleTreeList.PointToClient(new Point(e.X, e.Y));
            TreeListNode DroppedNode = (e.Data.GetData(typeof(TreeListNode)) as TreeListNode);
            TreeListNode targetNode = treeList_GetNodeByClientPoint(ruleTreeList, targetPoint);
            DragInsertPosition dragInsertPosition = e.GetDXDragEventArgs(this.ruleTreeList).DragInsertPosition;

            if (targetNode == null
                || DroppedAndTargetNodesAreSame(DroppedNode, targetNode)
                || DroppedTargetPlaceIsSameAsNow(DroppedNode, targetNode, dragInsertPosition)
                || DroppedAndTargetLevelsAreSameButParentsAreDifferent(DroppedNode, targetNode)
                || TargetIsChildOfDropped(DroppedNode, targetNode)
                || TargetIsTableAndDroppedIsNotTable(DroppedNode, targetNode))
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Keeps non-table rules from being dropped onto a table row.
        /// </summary>
        private bool TargetIsTableAndDroppedIsNotTable(TreeListNode Dropped_Node, TreeListNode Target_Node)
        {
            return IsTableRuleNode(Target_Node) && !IsTableRuleNode(Dropped_Node);
        }

        /// <summary>
        /// Checks every parent up the tree, so a node at any depth below the dragged node counts.
        /// </summary>
        private bool TargetIsChildOfDropped(TreeListNode Dropped_Node, TreeListNode Target_Node)
        {
            for (TreeListNode parent = Target_Node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (parent == Dropped_Node)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks non-table rules from moving between parents on the same level. Tables are exempt,
        /// because the drop handler first moves a table under the target's parent.
        /// </summary>
        private bool DroppedAndTargetLevelsAreSameButParentsAreDifferent(TreeListNode Dropped_Node, TreeListNode Target_Node)
        {
            return (Dropped_Node.Level == Target_Node.Level)
                && Dropped_Node.ParentNode != Target_Node.ParentNode
                && !IsTableRuleNode(Dropped_Node);
        }

        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, this reads as (After, or AsChild between two
        /// non-table nodes, with the target as the dropped node's previous sibling) or (Before with
        /// the target as its next sibling). Example: for siblings A then B, dragging B After A
        /// finds that B.PrevNode is A, so the drop is blocked as a no-op.
        /// </summary>
        private bool DroppedTargetPlaceIsSameAsNow(TreeListNode Dropped_Node, TreeListNode Target_Node, DragInsertPosition dragInsertPosition)
        {
            return ((dragInsertPosition == DragInsertPosition.AsChild) && !IsTableRuleNode(Target_Node) && !IsTableRuleNode(Dropped_Node) || (dragInsertPosition == DragInsertPosition.After)) && Dropped_Node.PrevNode == Target_Node
                || dragInsertPosition == DragInsertPosition.Before && Dropped_Node.NextNode == Target_Node;
        }

        private bool DroppedAndTargetNodesAreSame(TreeListNode Dropped_Node, TreeListNode Target_Node)
        {
            return Dropped_Node == Target_Node;
        }

        /// <summary>
        /// Returns false for rows without a rule record instead of throwing.
        /// </summary>
        private bool IsTableRuleNode(TreeListNode Node)
        {
            IRule rule = ruleTreeList_GetRuleByTreeListNode(Node);
            return rule != null && rule.IsTable();
        }

        /// <summary>
        /// Returns the table a row belongs to. For a table row that is its own rule, and for a
        /// field row it is the parent's rule. A top-level non-table row returns its own rule. A
        /// null node or the auto-filter row gives null.
        /// </summary>
        private IRule ruleTreeList_GetTargetTableRule(TreeListNode Target_Node)
        {
            IRule resultRule = null;
            if (Target_Node != null && Target_Node != this.ruleTreeList.Nodes.AutoFilterNode)
            {
                resultRule = ruleTreeList_GetRuleByTreeListNode(Target_Node);
                if (!resultRule.IsTable()
                    && Target_Node.ParentNode != null)
                {
                    resultRule = ruleTreeList_GetRuleByTreeListNode(Target_Node.ParentNode);
                }
            }
            return resultRule;
        }

        private bool DroppedDataIsTreeListNode(IDataObject iDataObject)
        {
            return iDataObject.GetDataPresent(typeof(TreeListNode));
        }

        /// <summary>
        /// Only rows backed by a rule record can start a drag.
        /// </summary>
        private void ruleTreeList_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            IRule rule = ruleTreeList_GetRuleByTreeListNode(e.Node);
            if (rule != null)
            {
                e.CanDrag = true;
            }
            else
            {
                e.CanDrag = false;
            }
        }

        /// <summary>
        /// A DstTreeListNode in the data object means the drag came from the destination tree,
        /// whose focused node is cast to that type elsewhere in this form.
        /// </summary>
        private static bool DroppedDataIsDstTargetNode(IDataObject droppedData)
        {
            return droppedData.GetDataPresent(typeof(DstTreeListNode));
        }

        /// <summary>
        /// The validity check for external data is left to ClipboardHandler. The same check guards
        /// the toolbar paste.
        /// </summary>
        private static bool DroppedDataIsExternalAndValid(IDataObject droppedData)
        {
            return ClipboardHandler.CheckDataIsValid(droppedData);
        }

        /// <summary>
        /// Binds the rule under the drop point. A drop on empty space does nothing, because
        /// ruleTreeList_BindNode ignores a null node.
        /// </summary>
        private void ruleTreeList_OnDstTargetNodeDrop(Point dropPoint)
        {
            TreeListNode targetNode = treeList_GetNodeByClientPoint(this.ruleTreeList, dropPoint);
            this.ruleTreeList_BindNode(targetNode);
        }

        #endregion // Операции Drag'n'Drop

        #region Helper methods

        /// <summary>
        /// The explicit cast yields null only when sender is null; any other non-TreeList sender
        /// throws. The result is null when the point hits no row.
        /// </summary>
        private TreeListNode treeList_GetNodeByClientPoint(object sender, Point point)
        {
            TreeList tl = (TreeList)sender;
            if (tl == null)
            {
                return null;
            }

            TreeListHitInfo hitInfo = tl.CalcHitInfo(point);
            return hitInfo.Node;
        }

        private void ruleTreeList_BindNode(TreeListNode nodeToBind)
        {
            if (nodeToBind != null)
            {
                IRule ruleToBind = ruleTreeList_GetRuleByTreeListNode(nodeToBind);
                SetBind(ruleToBind);
            }
        }

        /// <summary>
        /// Static because the tree is reached through node.TreeList. Rows whose data record is not
        /// a TreeListRuleNode give null.
        /// </summary>
        private static IRule ruleTreeList_GetRuleByTreeListNode(TreeListNode node)
        {
            TreeListRuleNode tlrn = node.TreeList.GetDataRecordByNode(node) as TreeListRuleNode;
            if (tlrn != null)
            {
                return tlrn.Rule;
            }
            return null;
        }

        /// <summary>
        /// Depth-first, pre-order search that compares rules by reference and returns the first
        /// matching node, or null.
        /// </summary>
        private TreeListNode ruleTreeList_GetNodeByRule(IRule rule, TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                if (ruleTreeList_GetRuleByTreeListNode(node) == rule)
                {
                    return node;
                }

                if (node.HasChildren)
                {
                    TreeListNode anotherFoundNode = ruleTreeList_GetNodeByRule(rule, node.Nodes);
                    if (anotherFoundNode != null)
                    {
                        return anotherFoundNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Recurses through every node. Only non-table rules with no BoundTo get their Visible flag
        /// set, to true exactly when UnbindedRuleKind is Show. All other rows keep their current
        /// visibility.
        /// </summary>
        private void ruleTreeList_SetNodeVisible(TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                IRule nodeRule = ruleTreeList_GetRuleByTreeListNode(node);
                if (!nodeRule.IsTable())
                {
                    if (nodeRule.BoundTo == null)
                    {
                        node.Visible = (_unbindedRuleHelper.UnbindedRuleKind == UnbindedRuleShowing.Show);
                    }
                }

                if (node.HasChildren)
                {
                    ruleTreeList_SetNodeVisible(node.Nodes);
                }
            }
        }


        /// <summary>
        /// The path box is cleared first so it stays empty when focus moves to nothing or to a row
        /// without a rule. The bound rules list is refilled only when both the focused rule and the
        /// focused destination node are tables, using the focused rule's parent Guid.
        /// </summary>
        private void ruleTreeList_AfterFocusNode(object sender, NodeEventArgs e)
        {
            txtPath.Text = "";
            if (e.Node == null)
            {
                return;
            }

            IRule focusedRule = ruleTreeList_GetRuleByTreeListNode(e.Node);
            if (focusedRule == null)
            {
                return;
            }
            SetReportAboutRule(focusedRule);
            this.SelectRuleTargetInDstTreeList(focusedRule);
            if (focusedRule.IsTable()
                && dstTreeList.FocusedNode != null
                && ((DstTreeListNode)dstTreeList.FocusedNode).Element.IsTable())
            {
                Guid ruleParentGuid = focusedRule.Parent.Guid;
                IElement targetElement = ((DstTreeListNode)dstTreeList.FocusedNode).Element;
                FillBoundRulesList(targetElement, ruleParentGuid);
            }

            txtPath.Text = focusedRule.FQName;
		}

		/// <summary>
		/// A right click focuses the row under the cursor. The context-menu commands act on
		/// GetCurrentRule, so they then target the clicked row.
		/// </summary>
		private void ruleTreeList_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
                TreeListNode targetNode = treeList_GetNodeByClientPoint(ruleTreeList, new Point(e.X, e.Y));
                if (targetNode == null)
                {
                    return;
                }
                targetNode.TreeList.FocusedNode = targetNode;
            }
		}
        
        #endregion

        #region Изменения правила

		/// <summary>
		/// Uses the focused node, not the multi-row selection, and returns null when nothing is
		/// focused.
		/// </summary>
		private IRule GetCurrentRule()
		{
            TreeListNode currentNode = this.ruleTreeList.FocusedNode;
            if (currentNode == null)
            {
                return null;
            }
            return ruleTreeList_GetRuleByTreeListNode(currentNode);
		}

		/// <summary>
		/// A left double-click opens the editor only for tables and for rules whose source is a
		/// script or Excel data source. Other rules are ignored.
		/// </summary>
		private void ruleTreeList_DoubleClick(object sender, EventArgs e)
		{
			MouseEventArgs ea = e as MouseEventArgs;
			if (ea.Button == MouseButtons.Left)
			{
                TreeListNode hitNode = treeList_GetNodeByClientPoint(ruleTreeList, ea.Location);
				if (hitNode != null)
				{
					IRule rule = ruleTreeList_GetRuleByTreeListNode(hitNode);

                    if (rule != null)
					{
                        if (rule.IsTable() || rule.Source is Converter2010.Core.ScriptRuleDataSource || rule.Source is ExcelRuleDataSource)
						{
							EditRule(rule);
						}
                    }
				}
			}
		}

        /// <summary>
        /// Only the Delete button kind is handled, and the rule is removed only after the user
        /// confirms with Yes.
        /// </summary>
        private void ruleTreeListEditButtons_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                if (MessageBox.Show("Удалить правило переноса данных?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    RemoveRule(GetCurrentRule());
                }
            }
		}

        private void ruleTreeListDestinationClearButton_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            ClearDestination(GetCurrentRule());
        }

        /// <summary>
        /// Throws on null. A rule its parent reports as not independent is skipped silently;
        /// ruleTreeList_CustomNodeCellEdit also hides the delete button for such rules.
        /// </summary>
        private void RemoveRule(IRule rule)
        {
            if (rule == null)
            {
                throw new ArgumentNullException();
            }

            if (!rule.Parent.CheckChildRuleIsIndependend(rule))
            {
                return;
            }
            rule.Parent.RemoveChildRule(rule);
        }

        #endregion

        #region Ячейки дерева данных

		/// <summary>
		/// Builds variants of the designer's repository items for ruleTreeList_CustomNodeCellEdit
		/// to swap in per cell: clones with the first button hidden, a read-only filter editor, and
		/// a blank editor registered with the tree.
		/// </summary>
		private void SetupRuleTreeListCellEditors()
		{
			invisibleCloseEditButton = ruleTreeList.RepositoryItems[ruleTreeListRuleEditButtons.Name].Clone() as RepositoryItemButtonEdit;
			invisibleCloseEditButton.Buttons[0].Visible = false;

			readonlyFilterEditButtons = ruleTreeList.RepositoryItems[ruleTreeListFilterEditButtons.Name].Clone() as RepositoryItemButtonEdit;
			readonlyFilterEditButtons.ReadOnly = true;

			invisibleDestinationClearButton = ruleTreeList.RepositoryItems[ruleTreeListDestinationClearButton.Name].Clone() as RepositoryItemButtonEdit;
			invisibleDestinationClearButton.Buttons[0].Visible = false;

			invisibleSourcePathButton = ruleTreeList.RepositoryItems[ruleTreeListSourcePathEditButton.Name].Clone() as RepositoryItemButtonEdit;
			invisibleSourcePathButton.Buttons[0].Visible = false;

            emptyEditor = new RepositoryItem();
            ruleTreeList.RepositoryItems.Add(emptyEditor);
        }

        /// <summary>
        /// Chooses an editor for each cell. The buttons column hides delete for dependent rules.
        /// The destination path hides its clear button when the value is an empty string; a null
        /// value is not a string, so it keeps the button. The source path button appears only for
        /// Excel sources. Group, sum and order columns get the blank editor on table rows. The
        /// auto-filter row keeps the default editors.
        /// </summary>
        private void ruleTreeList_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (e.Node == ruleTreeList.Nodes.AutoFilterNode)
            {
                return;
            }

            if (e.Column == this.colButtons)
            {
                IRule rule = ruleTreeList_GetRuleByTreeListNode(e.Node);
                if (rule.Parent != null && !rule.Parent.CheckChildRuleIsIndependend(rule))
                {
                    e.RepositoryItem = invisibleCloseEditButton;
                    return;
                }
            }
            else if (e.Column == this.colDestinationPath)
            {
                if ((e.Node[colDestinationPath] as string) == string.Empty)
                {
                    e.RepositoryItem = invisibleDestinationClearButton;
                    return;
                }
            }
            else if (e.Column == this.colSourcePath)
            {
                if (!(ruleTreeList_GetRuleByTreeListNode(e.Node).Source is ExcelRuleDataSource))
                {
                    e.RepositoryItem = invisibleSourcePathButton;
                    return;
                }
            }
            else if (e.Column == colGroupBy
                || e.Column == colSum
                || e.Column == colOrderBy
                || e.Column == colOrderByDesc)
            {
                if (ruleTreeList_GetRuleByTreeListNode(e.Node).IsTable())
                {
                    e.RepositoryItem = emptyEditor;
                }
            }
        }
        #endregion

        #region Подсказки в дереве данных

        /// <summary>
        /// Starts from empty text. For the focused script rule it writes the script description,
        /// then one line per input parameter: "- description :  value". A Guid value is shown as
        /// "Поле" plus that rule's FQName, and an unknown Guid adds nothing after the colon.
        /// Example: one parameter holding a rule X.Y gives "desc\n- param :  Поле X.Y". A filter
        /// note is appended for rules that have a table context.
        /// </summary>
        private void ruleTreeList_GetPreviewText(object sender, GetPreviewTextEventArgs e)
        {
			e.PreviewText = "";

			IRule rule = ruleTreeList_GetRuleByTreeListNode(e.Node);

			if (this.ruleTreeList.FocusedNode == e.Node
                && rule != null && rule.Source is ScriptRuleDataSource)
			{
                ScriptRuleDataSource ds = rule.Source as ScriptRuleDataSource;
                string previewText = ds.Script.Description;
				foreach(var param in ds.Script.InputParams)
				{
					previewText += "\n- "+ param.Description+ " :  " ;
					if (param.Value != null)
					{
                        if (param.Value.GetType() == typeof(Guid))
                        {
                            Guid paramValueAsGuid = (Guid)param.Value;
                            IRule tempRule = _tf.GetRuleByGuid(paramValueAsGuid);
                            if (tempRule != null)
                            {
                                previewText += "Поле "+tempRule.FQName;
                            }
                        }
                        else
                        {
                            previewText += param.Value;

                        }
					}
				}
				e.PreviewText = previewText;
			}
			
			// Non-null for any rule row other than the auto-filter row, since a field row falls
			// back to its own rule or its parent's.
			var targetTableRule = ruleTreeList_GetTargetTableRule(e.Node);
			
			if (targetTableRule != null)
			{
                if (rule.FieldFilter is GuidFieldFilter)
                {
                    var foundRule = this._tf.GetRuleByGuid((rule.FieldFilter as GuidFieldFilter).Guid);
                    if (foundRule != null)
                    {
                        e.PreviewText += "Установлен фильтр по полю:" + foundRule.Name;
                    }
                }
			}
        }
        
		#endregion

		/// <summary>
		/// When checked, the destination view is rooted at the selected element if it is a table,
		/// or at its parent otherwise. When unchecked, the root is cleared. The view is redrawn and
		/// the element captured before the change is selected again. The wait cursor is restored in
		/// finally even if redrawing throws.
		/// </summary>
		private void checkBoxCurrentTableOnly_CheckedChanged(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				var targetElement = this.dstTreeList.SelectedElement;
				if (checkBoxCurrentTableOnly.Checked)
				{
					if (this.dstTreeList.SelectedElement != null)
					{
						this.dstTreeList.DetailsRoot = this.dstTreeList.SelectedElement.IsTable() ?
							this.dstTreeList.SelectedElement : this.dstTreeList.SelectedElement.Parent;
					}

				}
				else
				{
					this.dstTreeList.DetailsRoot = null;
				}
                this.dstTreeList.ShowSelectedDocument(this.documentListSource.Current as Converter2010.Core.IDstDocument);
				this.dstTreeList.SelectNodeByElement(targetElement);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Creates a new data source on every call and subscribes ListChanged on that instance, so
		/// reorders in the list keep the up/down buttons current.
		/// </summary>
		private void FillBoundRulesList(IElement tableElement, Guid ruleParentGuid)
		{
            _boundRulesList = new BoundRulesListDataSource(tableElement as TableElement, new RuleAccessor(_tf), ruleParentGuid);
            this.boundRulesListBox.DataSource = _boundRulesList;
            this.boundRulesListBox.DisplayMember = "DisplayValue";
            _boundRulesList.ListChanged += new ListChangedEventHandler(_boundRulesList_ListChanged);
            this.UpdateUpDownButtons();
        }

        private void _boundRulesList_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.UpdateUpDownButtons();
        }

		/// <summary>
		/// With fewer than two items both buttons are off. The last item enables only Up and the
		/// first only Down. Example: three items with index 0 selected enable Down only. An index
		/// of -1 with two or more items falls through to enabling both.
		/// </summary>
		private void UpdateUpDownButtons()
        {
            if (boundRulesListBox.ItemCount < 2)
            {
                this.btMoveRuleDown.Enabled = false;
                this.btMoveRuleUp.Enabled = false;
            }
            else
            {
                if (boundRulesListBox.SelectedIndex == boundRulesListBox.ItemCount - 1)
                {
                    this.btMoveRuleDown.Enabled = false;
                    this.btMoveRuleUp.Enabled = true;
                }
                else if (boundRulesListBox.SelectedIndex == 0)
                {
                    this.btMoveRuleDown.Enabled = true;
                    this.btMoveRuleUp.Enabled = false;
                }
                else
                {
                    this.btMoveRuleUp.Enabled = true;
                    this.btMoveRuleDown.Enabled = true;
                }
            }
		}

		/// <summary>
		/// Moves the selected item up, then selects the same item again so the selection follows it
		/// to its new position.
		/// </summary>
		private void btMoveRuleUp_Click(object sender, EventArgs e)
		{
			if (_boundRulesList != null)
			{
				var selectedItem = (BoundRulesListItem)this.boundRulesListBox.SelectedItem;
				_boundRulesList.MoveItemUp(selectedItem);
				this.boundRulesListBox.SelectedItem = selectedItem;
			}
			this.UpdateUpDownButtons();
		}

		/// <summary>
		/// Mirrors the Up handler: moves the item down and selects it again.
		/// </summary>
		private void btMoveRuleDown_Click(object sender, EventArgs e)
		{
            if (_boundRulesList != null)
            {
                var selectedItem = (BoundRulesListItem)this.boundRulesListBox.SelectedItem;
                _boundRulesList.MoveItemDown(selectedItem);
                this.boundRulesListBox.SelectedItem = selectedItem;
            }
            this.UpdateUpDownButtons();
		}

		private void boundRulesListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.UpdateUpDownButtons();
		}

        /// <summary>
        /// Pastes only when the clipboard holds data that passes the same external-data check used
        /// for drops.
        /// </summary>
        private void toolStripPaste_Click(object sender, EventArgs e)
        {
            if (DroppedDataIsExternalAndValid(Clipboard.GetDataObject()))
            {
                PasteFromClipboard(Clipboard.GetDataObject());
            }
        }

		/// <summary>
		/// Switches the main-field-only filter and redraws the currently selected destination
		/// document.
		/// </summary>
		private void checkBoxMainFieldOnly_CheckedChanged(object sender, EventArgs e)
		{
			this.dstTreeList.ShowMainFieldOnly = checkBoxMainFieldOnly.Checked;
            this.dstTreeList.ShowSelectedDocument(this.documentListSource.Current as Converter2010.Core.IDstDocument);
		}

        /// <summary>
        /// The setter repaints both the old and the new node, so the highlight leaves one row and
        /// appears on the other. Assigning the same node causes no repaint.
        /// </summary>
        private TreeListNode HotTrackNode
        {
            set
            {
                if (_hotTrackNode != value)
                {
                    TreeListNode oldHotTrackNode = _hotTrackNode;
                    _hotTrackNode = value;
                    this.ruleTreeList.InvalidateNode(oldHotTrackNode);
                    this.ruleTreeList.InvalidateNode(_hotTrackNode);
                }
            }
            get
            {
                return _hotTrackNode;
            }
        }
    }
}
