namespace Converter2010
{
  partial class SettingsDlg
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      if (disposing)
        foreach (var font in _styledFonts.Values) font.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDlg));
      this.panel1 = new System.Windows.Forms.Panel();
      this.treeList1 = new DevExpress.XtraTreeList.TreeList();
      this.FieldsTreeListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.panel2 = new System.Windows.Forms.Panel();
      this.bttnCancel = new System.Windows.Forms.Button();
      this.bttnOK = new System.Windows.Forms.Button();
      this.colorDialog1 = new System.Windows.Forms.ColorDialog();
      this.bttnLoadSettings = new DevExpress.XtraEditors.SimpleButton();
      this.bttnSaveSettings = new DevExpress.XtraEditors.SimpleButton();
      this.bttnGroupAdd = new DevExpress.XtraEditors.SimpleButton();
      this.bttnGroupDelete = new DevExpress.XtraEditors.SimpleButton();
      this.bttnClearSettings = new DevExpress.XtraEditors.SimpleButton();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panel1.Controls.Add(this.treeList1);
      this.panel1.Location = new System.Drawing.Point(0, 37);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(478, 385);
      this.panel1.TabIndex = 0;
      // 
      // treeList1
      // 
      this.treeList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.treeList1.ContextMenuStrip = this.FieldsTreeListContextMenu;
      this.treeList1.Location = new System.Drawing.Point(3, 3);
      this.treeList1.Name = "treeList1";
      this.treeList1.OptionsBehavior.AllowExpandOnDblClick = false;
      this.treeList1.OptionsBehavior.AllowRecursiveNodeChecking = true;
      this.treeList1.OptionsBehavior.DragNodes = true;
      this.treeList1.OptionsBehavior.Editable = false;
      this.treeList1.OptionsMenu.EnableColumnMenu = false;
      this.treeList1.OptionsMenu.EnableFooterMenu = false;
      this.treeList1.OptionsMenu.ShowAutoFilterRowItem = false;
      this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.treeList1.OptionsSelection.MultiSelect = true;
      this.treeList1.OptionsView.ShowCheckBoxes = true;
      this.treeList1.OptionsView.ShowColumns = false;
      this.treeList1.OptionsView.ShowIndicator = false;
      this.treeList1.Size = new System.Drawing.Size(472, 379);
      this.treeList1.TabIndex = 2;
      this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.treeList1_NodeCellStyle);
      this.treeList1.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList1_AfterExpand);
      this.treeList1.AfterCollapse += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList1_AfterCollapse);
      this.treeList1.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.treeList1_AfterCheckNode);
      this.treeList1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList1_FocusedNodeChanged);
      this.treeList1.HiddenEditor += new System.EventHandler(this.treeList1_HiddenEditor);
      this.treeList1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeList1_DragDrop);
      this.treeList1.DoubleClick += new System.EventHandler(this.treeList1_DoubleClick);
      this.treeList1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeList1_KeyUp);
      this.treeList1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList1_MouseDown);
      // 
      // FieldsTreeListContextMenu
      // 
      this.FieldsTreeListContextMenu.Name = "FieldsTreeListContextMenu";
      this.FieldsTreeListContextMenu.Size = new System.Drawing.Size(61, 4);
      this.FieldsTreeListContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.FieldsTreeListContextMenu_Opening);
      // 
      // panel2
      // 
      this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panel2.Controls.Add(this.bttnCancel);
      this.panel2.Controls.Add(this.bttnOK);
      this.panel2.Location = new System.Drawing.Point(0, 421);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(478, 30);
      this.panel2.TabIndex = 1;
      // 
      // bttnCancel
      // 
      this.bttnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bttnCancel.Location = new System.Drawing.Point(400, 7);
      this.bttnCancel.Name = "bttnCancel";
      this.bttnCancel.Size = new System.Drawing.Size(75, 23);
      this.bttnCancel.TabIndex = 1;
      this.bttnCancel.Text = "Отмена";
      this.bttnCancel.UseVisualStyleBackColor = true;
      // 
      // bttnOK
      // 
      this.bttnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bttnOK.Location = new System.Drawing.Point(319, 7);
      this.bttnOK.Name = "bttnOK";
      this.bttnOK.Size = new System.Drawing.Size(75, 23);
      this.bttnOK.TabIndex = 0;
      this.bttnOK.Text = "Сохранить";
      this.bttnOK.UseVisualStyleBackColor = true;
      this.bttnOK.Click += new System.EventHandler(this.bttnOK_Click);
      // 
      // bttnLoadSettings
      // 
      this.bttnLoadSettings.Image = ((System.Drawing.Image)(resources.GetObject("bttnLoadSettings.Image")));
      this.bttnLoadSettings.Location = new System.Drawing.Point(3, 8);
      this.bttnLoadSettings.Name = "bttnLoadSettings";
      this.bttnLoadSettings.Size = new System.Drawing.Size(24, 24);
      this.bttnLoadSettings.TabIndex = 5;
      this.bttnLoadSettings.ToolTip = "Загрузить настройки из файла";
      this.bttnLoadSettings.Click += new System.EventHandler(this.bttnLoadSettings_Click);
      // 
      // bttnSaveSettings
      // 
      this.bttnSaveSettings.Image = ((System.Drawing.Image)(resources.GetObject("bttnSaveSettings.Image")));
      this.bttnSaveSettings.Location = new System.Drawing.Point(33, 8);
      this.bttnSaveSettings.Name = "bttnSaveSettings";
      this.bttnSaveSettings.Size = new System.Drawing.Size(24, 24);
      this.bttnSaveSettings.TabIndex = 6;
      this.bttnSaveSettings.ToolTip = "Сохранить настройки в файл";
      this.bttnSaveSettings.Click += new System.EventHandler(this.bttnSaveSettings_Click);
      // 
      // bttnGroupAdd
      // 
      this.bttnGroupAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bttnGroupAdd.Image = ((System.Drawing.Image)(resources.GetObject("bttnGroupAdd.Image")));
      this.bttnGroupAdd.Location = new System.Drawing.Point(420, 8);
      this.bttnGroupAdd.Name = "bttnGroupAdd";
      this.bttnGroupAdd.Size = new System.Drawing.Size(24, 24);
      this.bttnGroupAdd.TabIndex = 3;
      this.bttnGroupAdd.ToolTip = "Добавить группу";
      this.bttnGroupAdd.Click += new System.EventHandler(this.bttnGroupAdd_Click);
      // 
      // bttnGroupDelete
      // 
      this.bttnGroupDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bttnGroupDelete.Image = ((System.Drawing.Image)(resources.GetObject("bttnGroupDelete.Image")));
      this.bttnGroupDelete.Location = new System.Drawing.Point(450, 8);
      this.bttnGroupDelete.Name = "bttnGroupDelete";
      this.bttnGroupDelete.Size = new System.Drawing.Size(24, 24);
      this.bttnGroupDelete.TabIndex = 4;
      this.bttnGroupDelete.ToolTip = "Удалить группу";
      this.bttnGroupDelete.Click += new System.EventHandler(this.bttnGroupDelete_Click);
      // 
      // bttnClearSettings
      // 
      this.bttnClearSettings.Image = ((System.Drawing.Image)(resources.GetObject("bttnClearSettings.Image")));
      this.bttnClearSettings.Location = new System.Drawing.Point(63, 8);
      this.bttnClearSettings.Name = "bttnClearSettings";
      this.bttnClearSettings.Size = new System.Drawing.Size(24, 24);
      this.bttnClearSettings.TabIndex = 7;
      this.bttnClearSettings.ToolTip = "Сбросить настройки";
      this.bttnClearSettings.Click += new System.EventHandler(this.bttnClearSettings_Click);
      // 
      // SettingsDlg
      // 
      this.AcceptButton = this.bttnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bttnCancel;
      this.ClientSize = new System.Drawing.Size(478, 463);
      this.Controls.Add(this.bttnClearSettings);
      this.Controls.Add(this.bttnGroupDelete);
      this.Controls.Add(this.bttnGroupAdd);
      this.Controls.Add(this.bttnSaveSettings);
      this.Controls.Add(this.bttnLoadSettings);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Name = "SettingsDlg";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Настройка отображения меню";
      this.Load += new System.EventHandler(this.SettingsDlg_Load);
      this.panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Button bttnCancel;
    private System.Windows.Forms.Button bttnOK;
    private DevExpress.XtraTreeList.TreeList treeList1;
    private System.Windows.Forms.ContextMenuStrip FieldsTreeListContextMenu;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private DevExpress.XtraEditors.SimpleButton bttnLoadSettings;
    private DevExpress.XtraEditors.SimpleButton bttnSaveSettings;
    private DevExpress.XtraEditors.SimpleButton bttnGroupAdd;
    private DevExpress.XtraEditors.SimpleButton bttnGroupDelete;
    private DevExpress.XtraEditors.SimpleButton bttnClearSettings;
  }
}
