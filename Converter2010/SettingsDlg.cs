/*
 * Shows a checkable tree of fields and user-made groups and lets the user rename groups, move and
 * reorder entries by drag and drop, tint entries and hide them, then hands back the layout as a
 * list of ParamField. The caller sets Fields and Params before the form loads. LoadParams then
 * merges them into FieldNode records through CreateFieldNodes, binds that list to the tree by
 * Field and Parent, and copies each record's visibility and expansion onto the nodes. Edits change
 * FieldNode records or the bound list and are redrawn through RefreshNodes, which rebinds and
 * restores state and selection. On save or OK, each tree node is turned back into a ParamField by
 * GetParamFieldByFieldNode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Converter2010.Presenter;
using FieldInfo = Converter2010.Presenter.FieldInfo;

namespace Converter2010
{
  public partial class SettingsDlg : DevExpress.XtraEditors.XtraForm
  {
    /// <summary>
    /// The menu items have to exist before RebuildContextMenu runs, because SetupMenuItems sets
    /// their Enabled flags and AddItemsToContextMenu adds them to the menu.
    /// </summary>
    public SettingsDlg()
    {
      InitializeComponent();
      CreateAddDeleteToolStripMenuItems();
      CreateColorToolStripMenuItems();
      RebuildContextMenu();
    }

    #region CtxMenuItems

    /// <summary>
    /// These items are built once in the constructor. Each time the menu opens they are taken out
    /// of the context menu and added back, so their click handlers are attached only once.
    /// </summary>
    private ToolStripMenuItem _toolStripMenuItemFieldColor;
    private ToolStripMenuItem _toolStripMenuItemFieldSetColor;
    private ToolStripMenuItem _toolStripMenuItemFieldClearColor;
    private ToolStripMenuItem _toolStripMenuItemFieldAdd;
    private ToolStripMenuItem _toolStripMenuItemFieldDelete;

    #endregion
    #region Word Params

    /// <summary>
    /// Saved layout entries. Set this before the form loads, since CreateFieldNodes reads it during
    /// Load. Loading a file or resetting the settings replaces it.
    /// </summary>
    public List<ParamField> Params 
    { 
      set 
      { 
        _params = value; 
      } 
    }

    #endregion

    #region FieldDictionary

    /// <summary>
    /// Available fields. Set this before the form loads. A loaded settings file only changes the
    /// saved layout and leaves this list as it is.
    /// </summary>
    public IList<Presenter.FieldInfo> Fields
    {
      set
      {
        _fields = value;
      }
    }

    private IList<Presenter.FieldInfo> _fields;
    private List<ParamField> _params;
    /// <summary>
    /// Fields plus one FieldInfo for each saved group. Every FieldNode keeps a reference to this
    /// same list and uses it to resolve its saved parent, and GroupAdd appends new groups to it.
    /// </summary>
    private List<Presenter.FieldInfo> _allFields;

    /// <summary>
    /// Null until OK is pressed. After that it holds a List&lt;ParamField&gt; with one entry per
    /// tree node, in the order the tree lists its nodes.
    /// </summary>
    public object Result
    {
      get { return _result; }
    }

    private object _result;
    #endregion

    private void SettingsDlg_Load(object sender, EventArgs e)
    {
      LoadParams();
    }

    /// <summary>
    /// Group entries exist only in _params, so they get a FieldInfo here before any FieldNode is
    /// built; otherwise a field saved under a group could not find its parent. Records without a
    /// saved entry have Index -1, so they sort ahead of saved ones. For example, new field "B" and
    /// saved fields with Index 0 and 1 come out as B, then 0, then 1.
    /// </summary>
    public List<FieldNode> CreateFieldNodes()
    {
      _allFields = _fields
        .Concat(_params
          .Where(p => p.IsGroup)
          .Select(g => new FieldInfo(g.FieldFullId, g.Name))).ToList();
      // List.Remove drops only the first entry equal to FieldInfo.Empty, if there is one.
      _allFields.Remove(FieldInfo.Empty);
      return _allFields.Select(f => new FieldNode(f, _allFields, _params)).OrderBy(f => f.Index).ThenBy(f=>f.Field.FieldName).ToList();
    }

    private void bttnOK_Click(object sender, EventArgs e)
    {
      // A ParamField refers to its parent by position in this list, so the same list is used for
      // every conversion.
      var nodes = treeList1.GetNodeList();
      _result = nodes.Select(n => GetParamFieldByFieldNode(n, nodes)).ToList();
      // Setting DialogResult closes the modal dialog. The Cancel button leaves _result unchanged.
      DialogResult = DialogResult.OK;
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
    }

    private void treeList1_DragDrop(object sender, DragEventArgs e)
    {
      // DevExpress reports where the drop lands relative to the node under the cursor.
      var de = treeList1.GetDXDragEventArgs(e);
      var insertPosition = de.DragInsertPosition;
      var targetNode = de.TargetNode;

      // exit if the drag operation cannot be performed
      if (targetNode == null)
      {
        return;
      }

      // cancel the drag operation if the target node is already selected or lies inside a
      // selected node, which would then become its own parent
      if (treeList1.Selection.Count > 1 && treeList1.Selection.Contains(targetNode)
          || treeList1.Selection.Cast<TreeListNode>().Any(targetNode.HasAsParent))
      {
        e.Effect = DragDropEffects.None;
        return;
      }
      var targetFieldNode = GetFieldByTreeListNode(targetNode);
      if (targetFieldNode == null)
      {
        return;
      }

      // Each handled branch below sets Effect to None, so the tree does not move nodes by itself.
      // The move comes only from changing FieldNode.Parent or the bound list and then rebinding.
      if (insertPosition == DragInsertPosition.AsChild)
      {
        if (!targetFieldNode.isGroup)
        {
          e.Effect = DragDropEffects.None;
          return;
        }
        // An AsChild drop with no selection falls through and changes nothing.
        if (treeList1.Selection.Count > 0)
        {
          // Only the selected nodes at the shallowest selected level are re-parented. Deeper
          // selected nodes keep their parent. For selected levels 2, 1 and 3, only the level-1
          // nodes move under the target. nodesList still collects every selected record so that
          // all of them are selected again after the refresh.
          var level = -1;
          var nodesList = new List<FieldNode>();
          foreach (TreeListNode node in treeList1.Selection)
          {
            if (node.Level < level || level == -1)
            {
              level = node.Level;
            }
            var fieldNode = treeList1.GetDataRecordByNode(node) as FieldNode;
            if (fieldNode != null)
            {
              nodesList.Add(fieldNode);
            }
          }
          foreach (TreeListNode node in treeList1.Selection)
          {
            if (node.Level <= level)
            {
              var field = GetFieldByTreeListNode(node);
              field.Parent = targetFieldNode.Field;
            }
          }
          e.Effect = DragDropEffects.None;
          RefreshNodes(nodesList);
          return;
        }
      }
      else if (treeList1.Selection.Count > 0)
      {
        if (insertPosition == DragInsertPosition.After || insertPosition == DragInsertPosition.Before)
        {
          // Sibling order follows the order of records in the bound list, so a Before or After
          // drop reorders that list and gives the moved records the target's parent.
          var nodesList = treeList1.DataSource as List<FieldNode>;
          int level = -1;
          var selectedNodesList = new List<FieldNode>();
          foreach (TreeListNode node in treeList1.Selection)
          {
            if (node.Level < level || level == -1)
            {
              level = node.Level;
            }
            var fieldNode = treeList1.GetDataRecordByNode(node) as FieldNode;
            if (fieldNode != null)
            {
              selectedNodesList.Add(fieldNode);
            }
          }
          var selectedFieldNodesList = new List<FieldNode>();
          foreach (TreeListNode node in treeList1.Selection)
          {
            if (node.Level <= level)
            {
              var fieldNode = treeList1.GetDataRecordByNode(node) as FieldNode;
              if (fieldNode != null)
              {
                selectedFieldNodesList.Add(fieldNode);
              }
            }
          }

          // Each record is taken out and the target is looked up again, because removing a record
          // can shift the target's position. Before: each record goes in at the target's index,
          // pushing the target right, so [X,T,Y] with X and Y dropped before T becomes [X,Y,T].
          // After: j places the n-th record n slots past the target, so [A,T,B] with A and B
          // dropped after T becomes [T,A,B].
          int j = 0;
          foreach (var fieldNode in selectedFieldNodesList)
          {
            nodesList.Remove(fieldNode);
            int ind = nodesList.IndexOf(targetFieldNode);
            fieldNode.Parent = targetFieldNode.Parent;
            if (insertPosition == DragInsertPosition.Before)
            {
              nodesList.Insert(ind, fieldNode);
            }
            else
            {
              nodesList.Insert(ind + ++j, fieldNode);
            }
          }
          e.Effect = DragDropEffects.None;
          RefreshNodes(selectedNodesList);
        }
      }
    }

    private void treeList1_DoubleClick(object sender, EventArgs e)
    {
      var tree = sender as TreeList;
      if (tree == null) return;
      // Hit-testing at the cursor finds the node that was clicked. Double-click expansion is
      // turned off, so a double-click only starts an edit.
      var info = tree.CalcHitInfo(tree.PointToClient(Control.MousePosition));
      EditNode(info.Node);
    }

    private void treeList1_HiddenEditor(object sender, EventArgs e)
    {
      // prevent edit value of field node
      treeList1.OptionsBehavior.Editable = false;
    }

    /// <summary>
    /// Only group names can be edited. Editable is switched on just long enough for ShowEditor, and
    /// the HiddenEditor handler switches it off again when the editor closes.
    /// </summary>
    private void EditNode(TreeListNode node)
    {
      if (node == null)
      {
        return;
      }
      var field = GetFieldByTreeListNode(node);
      if (field != null && field.isGroup)
      {
        treeList1.OptionsBehavior.Editable = true;
        treeList1.ShowEditor();
      }
    }

    private void treeList1_KeyUp(object sender, KeyEventArgs e)
    {
      // F2 renames only when exactly one node is selected.
      if (e.KeyCode == Keys.F2 && treeList1.Selection.Count == 1)
      {
        EditNode(treeList1.Selection[0]);
      }
    }

    /// <summary>
    /// Returns the record of the focused node, or null when no node has focus. The menu setup,
    /// GroupAdd and FieldNodeDelete all use this.
    /// </summary>
    private FieldNode GetCurrentField()
    {
      var node = treeList1.FocusedNode;
      if (node == null)
      {
        return null;
      }
      return GetFieldByTreeListNode(node);
    }

    /// <summary>
    /// Returns null when the node is bound to something other than a FieldNode. The node itself
    /// must not be null.
    /// </summary>
    private FieldNode GetFieldByTreeListNode(TreeListNode node)
    {
      return node.TreeList.GetDataRecordByNode(node) as FieldNode;
    }

    private void button1_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Takes the last '/'-separated part of the id as a number. "/FIELD_GROUPS/7" gives 7. A part
    /// that is empty, not a number or too large for an int gives -1.
    /// </summary>
    private int GetGroupNumberByFullId(string fullId)
    {
      int result = -1;
      var lastField = fullId.Split('/').LastOrDefault();
      try
      {
        result = Convert.ToInt32(lastField);
      }
      catch
      {
      }
      return result;
    }

    private void treeList1_MouseDown(object sender, MouseEventArgs e)
    {
      var tree = (TreeList)sender;
      if (tree == null) return;
      // A right-click focuses the node under the cursor, so that SetupMenuItems enables the menu
      // items for that node. A right-click on empty space leaves the focus where it was.
      if (e.Button == MouseButtons.Right)
      {
        var hInfo = tree.CalcHitInfo(new Point(e.X, e.Y));
        if (hInfo.Node == null) return;
        hInfo.Node.TreeList.FocusedNode = hInfo.Node;
      }
    }

    /// <summary>
    /// Groups are drawn bold and unchecked nodes italic, and both together for an unchecked group.
    /// A stored colour is used as the background only when it is non-zero and the node is not
    /// selected, so the selection highlight stays visible.
    /// </summary>
    private void treeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
      var field = GetFieldByTreeListNode(e.Node);
      if (field != null)
      {
        var fStyle = FontStyle.Regular;
        if (field.isGroup)
        {
          fStyle = FontStyle.Bold;
          e.Appearance.Font = StyledFont(e.Appearance.Font, fStyle);
        }
        if (!e.Node.Checked)
        {
          e.Appearance.Font = StyledFont(e.Appearance.Font, fStyle | FontStyle.Italic);
        }
        if (field.ColorARGB != 0 && !e.Node.Selected)
        {
          e.Appearance.BackColor = Color.FromArgb(field.ColorARGB);
        }
      }
    }

    // One font per style, made at the first paint that needs it and disposed with the dialog.
    private readonly Dictionary<FontStyle, Font> _styledFonts = new Dictionary<FontStyle, Font>();

    /// <summary>
    /// Fonts are cached by style alone. The font passed on the first call for a style is the base
    /// for every later use of that style.
    /// </summary>
    private Font StyledFont(Font font, FontStyle style)
    {
      if (!_styledFonts.ContainsKey(style))
        _styledFonts[style] = new Font(font, style);
      return _styledFonts[style];
    }

    /// <summary>
    /// Builds a nested menu: a colour item with a "set" and a "clear" submenu. Each submenu acts
    /// either on the selected nodes or on the group around the focused node.
    /// </summary>
    private void CreateColorToolStripMenuItems()
    {
      _toolStripMenuItemFieldColor = new ToolStripMenuItem();
      _toolStripMenuItemFieldColor.Text = "Выделение цветом";
      _toolStripMenuItemFieldSetColor = new ToolStripMenuItem();
      _toolStripMenuItemFieldSetColor.Text = "Задать цвет";
      _toolStripMenuItemFieldColor.DropDownItems.Add(_toolStripMenuItemFieldSetColor);
      var submenuItem = _toolStripMenuItemFieldSetColor.DropDownItems.Add("Выделенным элементам");
      submenuItem.Click += ToolStripMenuItemFieldSetColor1_Click;
      submenuItem = _toolStripMenuItemFieldSetColor.DropDownItems.Add("Текущей группе элементов");
      submenuItem.Click += ToolStripMenuItemFieldSetColor2_Click;
      _toolStripMenuItemFieldClearColor = new ToolStripMenuItem();
      _toolStripMenuItemFieldClearColor.Text = "Отменить цвет";
      _toolStripMenuItemFieldColor.DropDownItems.Add(_toolStripMenuItemFieldClearColor);
      submenuItem = _toolStripMenuItemFieldClearColor.DropDownItems.Add("Выделенным элементам");
      submenuItem.Click += ToolStripMenuItemFieldClearColor1_Click;
      submenuItem = _toolStripMenuItemFieldClearColor.DropDownItems.Add("Текущей группе элементов");
      submenuItem.Click += ToolStripMenuItemFieldClearColor2_Click;
    }

    private void CreateAddDeleteToolStripMenuItems()
    {
      _toolStripMenuItemFieldAdd = new ToolStripMenuItem();
      _toolStripMenuItemFieldAdd.Text = "Новая группа";
      _toolStripMenuItemFieldAdd.Click += _toolStripMenuItemFieldAdd_Click;

      _toolStripMenuItemFieldDelete = new ToolStripMenuItem();
      _toolStripMenuItemFieldDelete.Text = "Удалить";
      _toolStripMenuItemFieldDelete.Click += _toolStripMenuItemFieldDelete_Click;
    }
    
    void _toolStripMenuItemFieldAdd_Click(object sender, EventArgs e)
    {
      GroupAdd();
    }

    void _toolStripMenuItemFieldDelete_Click(object sender, EventArgs e)
    {
      FieldNodeDelete();
    }


    private void AddItemsToContextMenu()
    {
      FieldsTreeListContextMenu.Items.Add(_toolStripMenuItemFieldAdd);
      FieldsTreeListContextMenu.Items.Add(_toolStripMenuItemFieldDelete);
      FieldsTreeListContextMenu.Items.Add(new ToolStripSeparator());
      FieldsTreeListContextMenu.Items.Add(_toolStripMenuItemFieldColor);
    }

    /// <summary>
    /// Add is always enabled. Delete needs a focused group, and the colour menu needs any focused
    /// node.
    /// </summary>
    private void SetupMenuItems()
    {
      var field = GetCurrentField();

      _toolStripMenuItemFieldAdd.Enabled = true;
      if (field != null && field.isGroup)
      {
        _toolStripMenuItemFieldDelete.Enabled = true;
      }
      else
      {
        _toolStripMenuItemFieldDelete.Enabled = false;
      }
      if (field != null)
      {
        _toolStripMenuItemFieldColor.Enabled = true;
      }
      else
      {
        _toolStripMenuItemFieldColor.Enabled = false;
      }
    }

    private void FieldsTreeListContextMenu_Opening(object sender, CancelEventArgs e)
    {
      RebuildContextMenu();
    }

    /// <summary>
    /// Runs from the constructor and again each time the menu opens, so the enabled states match
    /// the node focused at that moment.
    /// </summary>
    private void RebuildContextMenu()
    {
      SetupMenuItems();
      ClearContextMenuItems();
      AddItemsToContextMenu();
    }

    private void ClearContextMenuItems()
    {
      FieldsTreeListContextMenu.Items.Clear();
    }

    private void ToolStripMenuItemFieldSetColor1_Click(object sender, EventArgs e)
    {
      if (colorDialog1.ShowDialog() == DialogResult.OK)
      {
        SetFieldTreeListSelectedNodesColor(colorDialog1.Color, treeList1.Nodes);
      }
    }

    /// <summary>
    /// Walks the whole tree depth first and tints each selected node. Children of unselected nodes
    /// are visited too, so a selected node inside a collapsed or unselected group is still found.
    /// </summary>
    private void SetFieldTreeListSelectedNodesColor(Color color, TreeListNodes nodes)
    {
      foreach (TreeListNode node in nodes)
      {
        if (treeList1.Selection.Contains(node))
        {
          SetColorForFieldTreeListNode(color, node);
        }
        if (node.Nodes.Count > 0)
        {
          SetFieldTreeListSelectedNodesColor(color, node.Nodes);
        }
      }
    }

    private void SetColorForFieldTreeListNode(Color color, TreeListNode node)
    {
      var field = node.TreeList.GetDataRecordByNode(node) as FieldNode;
      if (field == null) return;
      // Color.Empty is stored as 0, and NodeCellStyle treats 0 as no colour. Any other colour is
      // stored as colorDialog1.Color, which is the colour every caller of this method passes when
      // it is not clearing.
      field.ColorARGB = color == Color.Empty ? 0 : colorDialog1.Color.ToArgb();
    }

    private void ToolStripMenuItemFieldSetColor2_Click(object sender, EventArgs e)
    {
      if (colorDialog1.ShowDialog() == DialogResult.OK)
      {
        FieldNode field = GetFieldByTreeListNode(treeList1.FocusedNode);
        if (field == null)
        {
          return;
        }
        // For a focused group the target is that group. For a focused field it is the field's
        // parent node, or the whole top level when the field has no parent node.
        SetFieldTreeListCurrentTableNodesColor(colorDialog1.Color, field.isGroup ? treeList1.FocusedNode : treeList1.FocusedNode.ParentNode);
        treeList1.Refresh();
      }
    }

    /// <summary>
    /// With no group node, the top-level non-group nodes are tinted. Otherwise the group itself and
    /// its direct non-group children are tinted. Nested groups and their contents are left alone.
    /// </summary>
    private void SetFieldTreeListCurrentTableNodesColor(Color color, TreeListNode node)
    {
      if (node == null)
      {
        SetColorForNodesOfTable(color, treeList1.Nodes);
        return;
      }
      SetColorForFieldTreeListNode(color, node);
      SetColorForNodesOfTable(color, node.Nodes);
    }

    private void SetColorForNodesOfTable(Color color, TreeListNodes nodes)
    {
      foreach (TreeListNode node in nodes)
      {
        var field = GetFieldByTreeListNode(node);
        if (field != null && !field.isGroup)
        {
          SetColorForFieldTreeListNode(color, node);
        }
      }
    }

    private void ToolStripMenuItemFieldClearColor1_Click(object sender, EventArgs e)
    {
      SetFieldTreeListSelectedNodesColor(Color.Empty, treeList1.Nodes);
    }

    private void ToolStripMenuItemFieldClearColor2_Click(object sender, EventArgs e)
    {
      FieldNode field = GetFieldByTreeListNode(treeList1.FocusedNode);
      if (field == null)
      {
        return;
      }
      if (field.isGroup)
      {
        SetFieldTreeListCurrentTableNodesColor(Color.Empty, treeList1.FocusedNode);
      }
      else
      {
        SetFieldTreeListCurrentTableNodesColor(Color.Empty, treeList1.FocusedNode.ParentNode);
      }
      treeList1.Refresh();
    }

    /// <summary>
    /// Copies FieldNode state onto the tree and works out check states from the leaves up. A node
    /// with children gets its state from them, and a leaf gets it from Visible. All children
    /// checked gives Checked, none checked gives Unchecked, and a mix gives Indeterminate. For
    /// children (Checked, Unchecked) the result is Indeterminate. An empty collection returns
    /// Unchecked.
    /// </summary>
    private CheckState SetNodesStatus(TreeListNodes nodes)
    {
      bool isChecked = false, isUnchecked = false;
      foreach (TreeListNode node in nodes)
      {
        FieldNode field = GetFieldByTreeListNode(node);
        if (node.Nodes.Count > 0)
        {
          node.CheckState = SetNodesStatus(node.Nodes);
          node.Expanded = field.Expanded;
        }
        else
        {
          // Leaves without a FieldNode are skipped and do not affect the parent's state.
          if (field == null) continue;
          node.Checked = field.Visible;
        }
        // A partly checked child counts as both checked and unchecked.
        if (node.CheckState != CheckState.Unchecked && !isChecked)
        {
          isChecked = true;
        }
        if (node.CheckState != CheckState.Checked && !isUnchecked)
        {
          isUnchecked = true;
        }
      }
      if (isChecked && !isUnchecked)
      {
        return CheckState.Checked;
      }
      else if (!isChecked)
      {
        return CheckState.Unchecked;
      }
      else
      {
        return CheckState.Indeterminate;
      }
    }

    private void GroupAdd()
    {
      if (treeList1.DataSource == null)
      {
        return;
      }
      // The new group's number is one more than the highest existing one. With groups
      // /FIELD_GROUPS/0 and /FIELD_GROUPS/3 the new one is /FIELD_GROUPS/4, and with no groups it
      // is /FIELD_GROUPS/0. Groups whose number cannot be read count as -1.
      var maxGroupNumber = -1;
      var groups = (treeList1.DataSource as List<FieldNode>)
        .Where(f => f.isGroup).ToList();
      if (groups.Any())
      {
        maxGroupNumber = groups.Select(f => GetGroupNumberByFullId(f.Field.FullId)).Max();
      }
      var newGroupField = new FieldInfo(string.Format("/FIELD_GROUPS/{0}", (maxGroupNumber+1)), "Новая группа");
      _allFields.Add(newGroupField);

      var currentField = GetCurrentField();
      // The new group goes inside a focused group, beside a focused field, or, with nothing
      // focused, keeps the root parent the constructor gives it.
      FieldInfo parentField = currentField != null
        ? !currentField.isGroup ? currentField.Parent : currentField.Field
        : null;

      var newFieldNode = new FieldNode(newGroupField, _allFields, _params, parentField, true);
      var nodes = treeList1.DataSource as List<FieldNode>;
      // The new group is placed just after a focused group, at a focused field's position (so
      // before it), or at the end of the list.
      nodes.Insert(currentField != null ? nodes.IndexOf(currentField)+(currentField.isGroup?1:0) : nodes.Count, newFieldNode);
      RefreshNodes(new List<FieldNode>{newFieldNode});
      // After the rebind the new group is looked up by its id among the siblings it should have,
      // then checked, focused and opened for renaming.
      TreeListNodes currentNodes = currentField != null && currentField.isGroup 
        ? treeList1.FocusedNode.Nodes 
        : treeList1.FocusedNode != null && treeList1.FocusedNode.ParentNode != null 
          ? treeList1.FocusedNode.ParentNode.Nodes 
          : treeList1.Nodes;
      var nodeForEdit = currentNodes.FirstOrDefault(n => (n.TreeList.GetDataRecordByNode(n) as FieldNode).Field.FullId == string.Format("/FIELD_GROUPS/{0}", (maxGroupNumber + 1)));
      if (nodeForEdit != null)
      {
        nodeForEdit.Checked = true;
        treeList1.SetFocusedNode(nodeForEdit);
        EditNode(nodeForEdit);
      }
    }

    /// <summary>
    /// Only groups can be deleted. Their contents move up to the deleted group's parent before the
    /// group is taken out of the bound list.
    /// </summary>
    private void FieldNodeDelete()
    {
      var field = GetCurrentField();
      if (field == null || !field.isGroup)
      {
        return;
      }
      var parentField = field.Parent;
      SetFieldParentId(treeList1.FocusedNode.Nodes, parentField);
      var nodes = treeList1.DataSource as List<FieldNode>;
      if (nodes != null)
      {
        nodes.Remove(field);
      }
      treeList1.RefreshDataSource();
    }

    /// <summary>
    /// Nested groups are flattened too. If group G holds group H, which holds field f, deleting G
    /// moves f to G's parent and removes H from the list as well.
    /// </summary>
    private void SetFieldParentId(TreeListNodes nodes, FieldInfo parentField)
    {
      foreach (TreeListNode node in nodes)
      {
        var field = GetFieldByTreeListNode(node);
        if (field != null)
        {
          if (field.isGroup)
          {
            if (node.Nodes.Count > 0)
            {
              SetFieldParentId(node.Nodes, parentField);
            }
            var fieldNodes = treeList1.DataSource as List<FieldNode>;
            if (fieldNodes != null)
            {
              fieldNodes.Remove(field);
            }
          }
          field.Parent = parentField;
        }
      }
    }

    /// <summary>
    /// Returns null when there is no node or no FieldNode record, and that null is kept in the
    /// resulting list. With nodes [G, f1] and f1 under G, G gets Index 0 and ParentId -1, and f1
    /// gets Index 1 and ParentId 0.
    /// </summary>
    private ParamField GetParamFieldByFieldNode(TreeListNode node, List<TreeListNode> nodes)
    {
      if (node == null)
      {
        return null;
      }
      var field = GetFieldByTreeListNode(node);
      if (field == null)
      {
        return null;
      }
      // Index and ParentId are row positions in nodes, the whole tree at save time, folded
      // groups' rows included. FieldNode's constructor later matches ParentId against saved
      // Index values. A partly checked group is saved as visible.
      return new ParamField(
        nodes.IndexOf(node),
        node.ParentNode != null ? nodes.IndexOf(node.ParentNode) : -1,
        field.isGroup,
        field.Name,
        field.Field.FullId,
        field.Field.ShowSummary,
        field.Field.SummaryMask,
        field.ColorARGB,
        (node.Checked || node.CheckState == CheckState.Indeterminate), node.Expanded);
    }

    /// <summary>
    /// Stores each node's index from GetNodeIndex in its record, children before their parent.
    /// Every node must be bound to a FieldNode.
    /// </summary>
    private void UpdateFieldIndexes(TreeListNodes nodes)
    {
      foreach (TreeListNode node in nodes)
      {
        if (node.Nodes.Count > 0)
        {
          UpdateFieldIndexes(node.Nodes);
        }
        var field = treeList1.GetDataRecordByNode(node) as FieldNode;
        field.Index = treeList1.GetNodeIndex(node);
      }
    }

    private void SelectNodes(TreeListNodes nodes, List<FieldNode> fieldNodes)
    {
      foreach (TreeListNode node in nodes)
      {
        if (node.Nodes.Count > 0)
        {
          SelectNodes(node.Nodes, fieldNodes);
        }
        if (fieldNodes.Contains(node.TreeList.GetDataRecordByNode(node) as FieldNode))
        {
          node.Selected = true;
        }
      }
    }

    /// <summary>
    /// Rebinding creates new nodes, so check and expansion states are pushed back from the records
    /// and the selection is restored from the given records. Without this, moved nodes would show
    /// default states and lose their selection.
    /// </summary>
    private void RefreshNodes(List<FieldNode> selectedFieldNodes)
    {
      treeList1.RefreshDataSource();
      SetNodesStatus(treeList1.Nodes);
      treeList1.Selection.Clear();
      SelectNodes(treeList1.Nodes, selectedFieldNodes);
    }

    private void treeList1_AfterCheckNode(object sender, NodeEventArgs e)
    {
      // While _onLoad is set, changes made by LoadParams are not written back into the records.
      if (_onLoad || e.Node == null) return;
      var field = treeList1.GetDataRecordByNode(e.Node) as FieldNode;
      if (field == null) return;
      field.Visible = e.Node.Checked;
    }

    private void treeList1_AfterExpand(object sender, NodeEventArgs e)
    {
      if (_onLoad || e.Node == null) return;
      var field = treeList1.GetDataRecordByNode(e.Node) as FieldNode;
      if (field == null) return;
      field.Expanded = e.Node.Expanded;
    }

    void treeList1_AfterCollapse(object sender, NodeEventArgs e)
    {
      if (_onLoad || e.Node == null) return;
      var field = treeList1.GetDataRecordByNode(e.Node) as FieldNode;
      if (field == null) return;
      field.Expanded = e.Node.Expanded;
    }

    private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      if (e.Node == null) return;
      // The group delete button follows the focused node and is enabled only for a group.
      bttnGroupDelete.Enabled = GetFieldByTreeListNode(e.Node).isGroup;
    }

    #region Dialog functions

    private void OpenFile()
    {
      using (OpenFileDialog dlg = new OpenFileDialog { Filter = "ConverterLite Settings|*.xml" })
      {
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          OpenFile(dlg.FileName);
        }
      }
    }

    /// <summary>
    /// When ReadLite returns null the current layout is kept. Otherwise the loaded entries replace
    /// _params and the tree is rebuilt against the same Fields.
    /// </summary>
    private void OpenFile(string fileName)
    {
      var param = new AppConfig().ReadLite(fileName);

      if (param == null)
      {
        return;
      }

      _params = param;
      LoadParams();
    }

    /// <summary>
    /// Starts true, so node events raised before the first LoadParams are ignored.
    /// </summary>
    private bool _onLoad = true;

    private void LoadParams()
    {
      _onLoad = true;
      // The data source is detached while the key field, parent field and root value are changed,
      // so the next bind builds the hierarchy from FieldNode.Field and FieldNode.Parent. Nodes
      // whose Parent matches RootValue appear at the top level.
      treeList1.Nodes.Clear();
      treeList1.DataSource = null;
      treeList1.KeyFieldName = "Field";
      treeList1.ParentFieldName = "Parent";
      treeList1.RootValue = new FieldInfo("/FIELD_ROOT", "root");
      treeList1.DataSource = CreateFieldNodes();
      // Of the bound FieldNode properties, only Name is shown as a column.
      foreach (TreeListColumn column in treeList1.Columns)
      {
        if (column.FieldName != "Name")
        {
          column.Visible = false;
        }
      }
      // Check states have to be set after binding, because the new nodes start without them. Index
      // values are recomputed from the tree that was just built.
      SetNodesStatus(treeList1.Nodes);
      UpdateFieldIndexes(treeList1.Nodes);
      _onLoad = false;
    }

    private void bttnLoadSettings_Click(object sender, EventArgs e)
    {
      OpenFile();
    }

    private void bttnGroupAdd_Click(object sender, EventArgs e)
    {
      GroupAdd();
    }

    private void bttnGroupDelete_Click(object sender, EventArgs e)
    {
      FieldNodeDelete();
    }

    private void bttnSaveSettings_Click(object sender, EventArgs e)
    {
      // Writes the same ParamField list that OK produces, but keeps the dialog open.
      using (SaveFileDialog dlg = new SaveFileDialog { Filter = "ConverterLite Settings|*.xml" })
      {
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          var config = new AppConfig();
          var nodes = treeList1.GetNodeList();
          config.WriteLite(nodes.Select(n => GetParamFieldByFieldNode(n, nodes)).ToList(), dlg.FileName);
        }
      }
    }

    #endregion

    #region Cancel

    private void bttnClearSettings_Click(object sender, EventArgs e)
    {
      // With no saved entries, every field falls back to the FieldNode defaults, and saved groups
      // disappear, because groups come only from _params.
      _params = new List<ParamField>();
      LoadParams();
    }

    #endregion

    #region Field Node Class
    /// <summary>
    /// One row of the tree. Field is the key and Parent is the parent key used by the binding, Name
    /// is the only visible column, and the other properties carry the visibility, expansion and
    /// colour that GetParamFieldByFieldNode saves.
    /// </summary>
    public class FieldNode
    {
      /// <summary>
      /// Used for new groups. It forces the group flag and replaces the parent only when one is
      /// given, otherwise keeping what the main constructor resolved.
      /// </summary>
      public FieldNode(FieldInfo field, List<FieldInfo> fields, List<ParamField> paramList, FieldInfo parent, bool isGroup)
        : this(field, fields, paramList)
      {
        _isGroup = isGroup;
        if (parent != null)
        {
          _parent = parent;
        }
      }

      public FieldNode(FieldInfo field, List<FieldInfo> fields, List<ParamField> paramList)
      {
        _info = field;
        _fields = fields;
        // The first saved entry with the same FullId supplies the stored state. A group takes its
        // saved name, while a plain field always shows its current FieldName.
        var param = paramList.FirstOrDefault(p => p.FieldFullId == field.FullId);
        if (param != null)
        {
          _index = param.Index;
          _isGroup = param.IsGroup;
          _visible = param.Visible;
          _expanded = param.Expanded;
          if (_isGroup)
          {
            _name = param.Name;
          }
          else
          {
            _name = _info.FieldName;
          }
          _colorARGB = param.ColorARGB;
          // ParentId refers to another entry's Index. That entry's FullId is then looked up in
          // fields. Example: ParentId 2, the entry with Index 2 has FullId "/FIELD_GROUPS/0", and
          // the group FieldInfo that CreateFieldNodes added becomes the parent. If any step finds
          // nothing, the node goes to the root.
          if (param.ParentId > -1)
          {
            var parentParam = paramList.FirstOrDefault(p => p.Index == param.ParentId);
            _parent = parentParam == null
              ? new FieldInfo("/FIELD_ROOT", "root")
              : _fields.FirstOrDefault(f => f.FullId == parentParam.FieldFullId)
                ?? new FieldInfo("/FIELD_ROOT", "root");
          }
          else
          {
            _parent = new FieldInfo("/FIELD_ROOT", "root");
          }
        }
        else
        {
          // A field with no saved entry starts visible, expanded, at the root, tinted
          // CornflowerBlue, and with Index -1, which sorts it first in CreateFieldNodes.
          _index = -1;
          _isGroup = false;
          _visible = true;
          _expanded = true;
          _name = _info.FieldName;
          _colorARGB = Color.CornflowerBlue.ToArgb();
          _parent = new FieldInfo("/FIELD_ROOT", "root");
        }
      }

      private readonly FieldInfo _info;
      private readonly List<FieldInfo> _fields;
      private int _index;

      public string Name
      {
        get { return _name; }
        set { _name = value; }
      }

      private readonly bool _isGroup;

      private FieldInfo _parent;
      private string _name;

      public FieldInfo Parent
      {
        get { return _parent; }
        set { _parent = value; }
      }

      public int Index
      {
        get { return _index; }
        set { _index = value; }
      }

      public FieldInfo Field
      {
        get { return _info; }
      }

      public bool isGroup
      {
        get { return _isGroup; }
      }

      public int ColorARGB
      {
        get { return _colorARGB; }
        set { _colorARGB = value; }
      }

      public bool Visible
      {
        get { return _visible; }
        set { _visible = value; }
      }
      private int _colorARGB;
      private bool _visible;

      public bool Expanded
      {
        get { return _expanded; }
        set { _expanded = value; }
      }
      private bool _expanded;
    }
    #endregion
  }
}
