/*
 * Modal dialog that picks the value of one computed-field parameter: either a non-table rule from
 * a tree built from CurrentRuleList, or free text. The caller sets the properties before showing
 * it. OnLoad fills the tree, preselects the current parameter's rule (or else ParentRule) and
 * checks the matching radio button. After that the radio buttons follow the user's last action:
 * selecting a node checks the field option, and typing checks the value option. On OK, Result
 * holds the IRule or the string; after Cancel it stays null.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraEditors;

namespace Converter2010
{
    /// <summary>
    /// Выбор значения параметра вычисляемого поля: a field of the rule tree (Result is its Rule)
    /// or a value typed in (Result is the text).
    /// </summary>
    public class ScrTargetDlg : XtraForm
    {
        public ScrTargetDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rule being edited; in edit mode it cannot be its own parameter.
        /// </summary>
        public IRule CurrentRule { get; set; }

        /// <summary>
        /// The rule the computed field belongs to; the tree opens at it.
        /// </summary>
        public IRule ParentRule { get; set; }

        public RuleList CurrentRuleList { get; set; }

        /// <summary>
        /// The parameter's value: a rule's Guid or a value.
        /// </summary>
        public object CurrentParamValue { get; set; }

        /// <summary>
        /// The script's type; the C# body of a "range" script is typed on several lines.
        /// </summary>
        public string ScriptType { get; set; }

        public ScriptSelectionDlg.DialogMode WorkMode { get; set; }

        public object Result { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In multiline mode AcceptsReturn lets Enter insert a new line in the script body
            // instead of pressing the OK button.
            valueText.Multiline = ScriptType == "range";
            valueText.AcceptsTab = valueText.AcceptsReturn = valueText.Multiline;
            if (CurrentRuleList != null)
                AddRules(ruleTree.Nodes, CurrentRuleList);

            TreeNode current = FindNode(ruleTree.Nodes, CurrentParamValue is Guid ? CurrentParamValue : ParentRule);
            if (current != null)
                ruleTree.SelectedNode = current;
            fieldRadio.Checked = CurrentParamValue is Guid;
            valueRadio.Checked = !fieldRadio.Checked;
            // Filling the text raises TextChanged, which checks valueRadio; this agrees with the
            // line above only because it runs for non-Guid values alone.
            if (CurrentParamValue != null && !(CurrentParamValue is Guid))
                valueText.Text = CurrentParamValue.ToString();
        }

        private void AddRules(TreeNodeCollection nodes, RuleList rules)
        {
            // In edit mode the edited rule is left out, and with it its whole subtree, because the
            // recursion never reaches its children.
            foreach (IRule rule in rules.Where(r => WorkMode != ScriptSelectionDlg.DialogMode.Edit || r != CurrentRule))
            {
                TreeNode node = nodes.Add(rule.Name);
                node.Tag = rule;
                AddRules(node.Nodes, rule.Childs);
            }
        }

        /// <summary>
        /// The node of a rule, given as the rule or as its Guid.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, object rule)
        {
            foreach (TreeNode node in nodes)
            {
                // Depth-first search that matches by reference or by Guid. A null target matches
                // no node, so no node is selected.
                if (node.Tag == rule || ((IRule)node.Tag).Guid.Equals(rule))
                    return node;
                TreeNode found = FindNode(node.Nodes, rule);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void bttnOK_Click(object sender, EventArgs e)
        {
            var rule = ruleTree.SelectedNode != null ? ruleTree.SelectedNode.Tag as IRule : null;
            // Field mode needs a selected non-table rule; on failure the dialog stays open. In
            // value mode empty text is still accepted.
            if (fieldRadio.Checked && (rule == null || rule.IsTable()))
            {
                XtraMessageBox.Show(this, "Выберите поле (не таблицу).", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Result = fieldRadio.Checked ? (object)rule : valueText.Text;
            DialogResult = DialogResult.OK;
        }

        private void ruleTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            fieldRadio.Checked = true;
        }

        private void valueText_TextChanged(object sender, EventArgs e)
        {
            valueRadio.Checked = true;
        }

        private RadioButton fieldRadio;
        private RadioButton valueRadio;
        private TreeView ruleTree;
        private TextBox valueText;
        private Button bttnOK;
        private Button bttnCancel;

        private void InitializeComponent()
        {
            this.fieldRadio = new RadioButton();
            this.ruleTree = new TreeView();
            this.valueRadio = new RadioButton();
            this.valueText = new TextBox();
            this.bttnOK = new Button();
            this.bttnCancel = new Button();
            this.SuspendLayout();
            // 
            // fieldRadio
            // 
            this.fieldRadio.AutoSize = true;
            this.fieldRadio.Location = new System.Drawing.Point(12, 10);
            this.fieldRadio.Name = "fieldRadio";
            this.fieldRadio.Text = "Поле";
            // 
            // ruleTree
            // 
            this.ruleTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ruleTree.HideSelection = false;
            this.ruleTree.Location = new System.Drawing.Point(12, 32);
            this.ruleTree.Name = "ruleTree";
            this.ruleTree.Size = new System.Drawing.Size(400, 230);
            this.ruleTree.AfterSelect += new TreeViewEventHandler(this.ruleTree_AfterSelect);
            // 
            // valueRadio
            // 
            this.valueRadio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.valueRadio.AutoSize = true;
            this.valueRadio.Location = new System.Drawing.Point(12, 270);
            this.valueRadio.Name = "valueRadio";
            this.valueRadio.Text = "Значение";
            // 
            // valueText
            // 
            this.valueText.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.valueText.Location = new System.Drawing.Point(12, 292);
            this.valueText.Name = "valueText";
            this.valueText.ScrollBars = ScrollBars.Vertical;
            this.valueText.Size = new System.Drawing.Size(400, 60);
            this.valueText.TextChanged += new EventHandler(this.valueText_TextChanged);
            // 
            // bttnOK
            // 
            this.bttnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bttnOK.Location = new System.Drawing.Point(256, 362);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(75, 23);
            this.bttnOK.Text = "Выбрать";
            this.bttnOK.Click += new EventHandler(this.bttnOK_Click);
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bttnCancel.DialogResult = DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(337, 362);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(75, 23);
            this.bttnCancel.Text = "Отмена";
            // 
            // ScrTargetDlg
            // 
            this.AcceptButton = this.bttnOK;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new System.Drawing.Size(424, 397);
            this.Controls.AddRange(new Control[] { this.fieldRadio, this.ruleTree, this.valueRadio, this.valueText, this.bttnOK, this.bttnCancel });
            this.Name = "ScrTargetDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Значение параметра";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
