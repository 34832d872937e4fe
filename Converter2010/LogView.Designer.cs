using System;

namespace Converter2010
{
    public partial class LogView 
    {
        #region Components

#pragma warning disable 169
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, string lParam);
#pragma warning restore 169

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private LogTreeList logTreeList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private System.Windows.Forms.ContextMenuStrip logTreeListContextMenu;
        private System.Windows.Forms.ToolStripMenuItem menuItemToClipboard;
        private System.Windows.Forms.ToolStripMenuItem menuItemToNotepad;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem menuItemOpenLog;
        private System.Windows.Forms.ToolStripSeparator menuItemSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuItemClear;
        private System.Windows.Forms.ToolStripMenuItem menuItemSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowMessage;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowConverterMessage;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowTransferMessage;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowConverterLogMessage;
        private System.Windows.Forms.ToolStripMenuItem menuItemShowConvDllLogMessage;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlColumnIndication;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
        private DevExpress.Utils.ImageCollection imageCollection1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlColumnTime;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlColumnOwner;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlColumnMessage;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlColumnCreater;
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        private static string _logText = "";

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogView));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.logTreeList = new LogTreeList();
            this.tlColumnIndication = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.tlColumnTime = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlColumnOwner = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlColumnMessage = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlColumnCreater = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.logTreeListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemToNotepad = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemOpenLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemClear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemShowMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemShowConverterMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemShowTransferMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemShowConverterLogMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemShowConvDllLogMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.logTreeListContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomizationMenu = false;
            this.layoutControl1.Controls.Add(this.logTreeList);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(604, 302);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // logTreeList
            // 
            this.logTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlColumnIndication,
            this.tlColumnTime,
            this.tlColumnOwner,
            this.tlColumnMessage,
            this.tlColumnCreater});
            this.logTreeList.ContextMenuStrip = this.logTreeListContextMenu;
            this.logTreeList.Location = new System.Drawing.Point(2, 2);
            this.logTreeList.Name = "logTreeList";
            this.logTreeList.OptionsBehavior.Editable = false;
            this.logTreeList.OptionsBehavior.EnableFiltering = true;
            this.logTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.logTreeList.OptionsSelection.MultiSelect = true;
            this.logTreeList.OptionsView.ShowColumns = false;
            this.logTreeList.OptionsView.ShowHorzLines = false;
            this.logTreeList.OptionsView.ShowIndicator = false;
            this.logTreeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1});
            this.logTreeList.Size = new System.Drawing.Size(600, 298);
            this.logTreeList.TabIndex = 4;
            this.logTreeList.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
            // 
            // tlColumnIndication
            // 
            this.tlColumnIndication.ColumnEdit = this.repositoryItemImageComboBox1;
            this.tlColumnIndication.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.tlColumnIndication.ImageIndex = 0;
            this.tlColumnIndication.MinWidth = 50;
            this.tlColumnIndication.Name = "tlColumnIndication";
            this.tlColumnIndication.OptionsColumn.AllowSize = false;
            this.tlColumnIndication.OptionsColumn.FixedWidth = true;
            this.tlColumnIndication.Visible = true;
            this.tlColumnIndication.VisibleIndex = 0;
            this.tlColumnIndication.Width = 50;
            // 
            // repositoryItemImageComboBox1
            // 
            this.repositoryItemImageComboBox1.AutoHeight = false;
            this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemImageComboBox1.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 0, 0),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 1, 1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", 2, 2)});
            this.repositoryItemImageComboBox1.LargeImages = this.imageCollection1;
            this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
            this.repositoryItemImageComboBox1.ReadOnly = true;
            this.repositoryItemImageComboBox1.SmallImages = this.imageCollection1;
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.Images.SetKeyName(0, "cross-circle.png");
            this.imageCollection1.Images.SetKeyName(1, "information-white.png");
            this.imageCollection1.Images.SetKeyName(2, "exclamation.png");
            // 
            // tlColumnTime
            // 
            this.tlColumnTime.MinWidth = 70;
            this.tlColumnTime.Name = "tlColumnTime";
            this.tlColumnTime.OptionsColumn.AllowSize = false;
            this.tlColumnTime.OptionsColumn.FixedWidth = true;
            this.tlColumnTime.Visible = true;
            this.tlColumnTime.VisibleIndex = 1;
            // 
            // tlColumnOwner
            // 
            this.tlColumnOwner.Name = "tlColumnOwner";
            this.tlColumnOwner.OptionsColumn.AllowSize = false;
            this.tlColumnOwner.OptionsColumn.FixedWidth = true;
            this.tlColumnOwner.Visible = true;
            this.tlColumnOwner.VisibleIndex = 2;
            this.tlColumnOwner.Width = 90;
            // 
            // tlColumnMessage
            // 
            this.tlColumnMessage.Name = "tlColumnMessage";
            this.tlColumnMessage.Visible = true;
            this.tlColumnMessage.VisibleIndex = 3;
            this.tlColumnMessage.Width = 605;
            // 
            // tlColumnCreater
            // 
            this.tlColumnCreater.Name = "tlColumnCreater";
            // 
            // logTreeListContextMenu
            // 
            this.logTreeListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemToClipboard,
            this.menuItemToNotepad,
            this.toolStripSeparator8,
            this.menuItemOpenLog,
            this.menuItemSeparator1,
            this.menuItemClear,
            this.menuItemSelectAll,
            this.toolStripSeparator10,
            this.menuItemShowMessage});
            this.logTreeListContextMenu.Name = "logTreeListcontextMenu";
            this.logTreeListContextMenu.Size = new System.Drawing.Size(278, 154);
            // 
            // menuItemToClipboard
            // 
            this.menuItemToClipboard.Name = "menuItemToClipboard";
            this.menuItemToClipboard.Size = new System.Drawing.Size(277, 22);
            this.menuItemToClipboard.Text = "Копировать в буфер обмена";
            this.menuItemToClipboard.Click += new System.EventHandler(this.menuItemToClipboard_Click);
            // 
            // menuItemToNotepad
            // 
            this.menuItemToNotepad.Name = "menuItemToNotepad";
            this.menuItemToNotepad.Size = new System.Drawing.Size(277, 22);
            this.menuItemToNotepad.Text = "Открыть в блокноте";
            this.menuItemToNotepad.Click += new System.EventHandler(this.menuItemToNotepad_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(274, 6);
            // 
            // menuItemOpenLog
            // 
            this.menuItemOpenLog.Name = "menuItemOpenLog";
            this.menuItemOpenLog.Size = new System.Drawing.Size(277, 22);
            this.menuItemOpenLog.Text = "Показать техническую информацию";
            this.menuItemOpenLog.Click += new System.EventHandler(this.menuItemOpenLog_Click);
            // 
            // menuItemSeparator1
            // 
            this.menuItemSeparator1.Name = "menuItemSeparator1";
            this.menuItemSeparator1.Size = new System.Drawing.Size(274, 6);
            // 
            // menuItemClear
            // 
            this.menuItemClear.Name = "menuItemClear";
            this.menuItemClear.Size = new System.Drawing.Size(277, 22);
            this.menuItemClear.Text = "Очистить протокол работы";
            this.menuItemClear.Click += new System.EventHandler(this.menuItemClear_Click);
            // 
            // menuItemSelectAll
            // 
            this.menuItemSelectAll.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.menuItemSelectAll.Name = "menuItemSelectAll";
            this.menuItemSelectAll.Size = new System.Drawing.Size(277, 22);
            this.menuItemSelectAll.Text = "Выделить все";
            this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(274, 6);
            // 
            // menuItemShowMessage
            // 
            this.menuItemShowMessage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemShowConverterMessage,
            this.menuItemShowTransferMessage,
            this.menuItemShowConverterLogMessage,
            this.menuItemShowConvDllLogMessage});
            this.menuItemShowMessage.Name = "menuItemShowMessage";
            this.menuItemShowMessage.Size = new System.Drawing.Size(277, 22);
            this.menuItemShowMessage.Text = "Показывать";
            // 
            // menuItemShowConverterMessage
            // 
            this.menuItemShowConverterMessage.Checked = true;
            this.menuItemShowConverterMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemShowConverterMessage.Name = "menuItemShowConverterMessage";
            this.menuItemShowConverterMessage.Size = new System.Drawing.Size(238, 22);
            this.menuItemShowConverterMessage.Text = "Сообщения QUADEVAN Конвертера";
            this.menuItemShowConverterMessage.Click += new System.EventHandler(this.menuItemShowFilteringLog_Click);
            // 
            // menuItemShowTransferMessage
            // 
            this.menuItemShowTransferMessage.Checked = true;
            this.menuItemShowTransferMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemShowTransferMessage.Name = "menuItemShowTransferMessage";
            this.menuItemShowTransferMessage.Size = new System.Drawing.Size(238, 22);
            this.menuItemShowTransferMessage.Text = "Сообщения переноса данных";
            this.menuItemShowTransferMessage.Click += new System.EventHandler(this.menuItemShowFilteringLog_Click);
            // 
            // menuItemShowConverterLogMessage
            // 
            this.menuItemShowConverterLogMessage.Checked = true;
            this.menuItemShowConverterLogMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemShowConverterLogMessage.Name = "menuItemShowConverterLogMessage";
            this.menuItemShowConverterLogMessage.Size = new System.Drawing.Size(238, 22);
            this.menuItemShowConverterLogMessage.Text = " Сообщения ConverterLog";
            this.menuItemShowConverterLogMessage.Click += new System.EventHandler(this.menuItemShowFilteringLog_Click);
            // 
            // menuItemShowConvDllLogMessage
            // 
            this.menuItemShowConvDllLogMessage.Checked = true;
            this.menuItemShowConvDllLogMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemShowConvDllLogMessage.Name = "menuItemShowConvDllLogMessage";
            this.menuItemShowConvDllLogMessage.Size = new System.Drawing.Size(238, 22);
            this.menuItemShowConvDllLogMessage.Text = "Сообщения ConvDllLog";
            this.menuItemShowConvDllLogMessage.Click += new System.EventHandler(this.menuItemShowFilteringLog_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(604, 302);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.logTreeList;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(604, 302);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // LogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.Name = "LogView";
            this.Size = new System.Drawing.Size(604, 302);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.logTreeListContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
