namespace Converter2010
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.moduleListSource = new System.Windows.Forms.BindingSource(this.components);
			this.documentListSource = new System.Windows.Forms.BindingSource(this.components);
			this._helpProvider = new System.Windows.Forms.HelpProvider();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.ToolStripMenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemFileNew = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemFileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemFileSave = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemSaveBackup = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemSaveBackupDisabled = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemSaveBackupInterval1 = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemSaveBackupInterval2 = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemSaveBackupInterval3 = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemService = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemServiceRegister = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemServiceOrderRenew = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemServiceRequestToSupport = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemServiceStationSetup = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemServiceCheckVersion = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemHelpGettingStarted = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemShowNews = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripPaste = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripCheckExcel = new System.Windows.Forms.ToolStripButton();
			this.ruleContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SimpleScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RulePropertyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripMenuItemChangeRange = new System.Windows.Forms.ToolStripMenuItem();
			this._toolStripMenuItemRuleDuplicate = new System.Windows.Forms.ToolStripMenuItem();
			this._toolStripMenuItemRuleCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.convLayoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.ruleTreeList = new DevExpress.XtraTreeList.TreeList();
			this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colSourcePath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colFilter = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colGroupBy = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colSum = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colOrderBy = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colOrderByDesc = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colDestinationPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.colButtons = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.ruleTreeListRuleEditButtons = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.ruleTreeListFilterEditButtons = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.ruleTreeListDestinationClearButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.ruleTreeListSourcePathEditButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.txtPath = new DevExpress.XtraEditors.TextEdit();
			this.modules = new DevExpress.XtraEditors.LookUpEdit();
			this.documents = new DevExpress.XtraEditors.LookUpEdit();
			this.showDocButton = new DevExpress.XtraEditors.SimpleButton();
			this.filterTextBox = new DevExpress.XtraEditors.TextEdit();
			this.checkBoxCurrentTableOnly = new System.Windows.Forms.CheckBox();
			this.checkBoxMainFieldOnly = new System.Windows.Forms.CheckBox();
			this.dstTreeList = new Converter2010.DstTreeList();
			this.boundRulesListBox = new DevExpress.XtraEditors.ListBoxControl();
			this.btMoveRuleUp = new DevExpress.XtraEditors.SimpleButton();
			this.btMoveRuleDown = new DevExpress.XtraEditors.SimpleButton();
			this.layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemPath = new DevExpress.XtraLayout.LayoutControlItem();
			this.splitterItem3 = new DevExpress.XtraLayout.SplitterItem();
			this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItemModules = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemDocuments = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemShowDoc = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemFilter = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemCurrentTable = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemMainField = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemUp = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItemDown = new DevExpress.XtraLayout.LayoutControlItem();
			this.logView = new Converter2010.LogView();
			this.mainMenu.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.ruleContextMenu.SuspendLayout();
			this.SuspendLayout();
			//
			// mainMenu
			//
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripMenuItemFile, this.ToolStripMenuItemService, this.ToolStripMenuItemHelp});
			this.mainMenu.Name = "mainMenu";
			this.ToolStripMenuItemFile.Text = "Файл";
			this.ToolStripMenuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripMenuItemFileNew, this.ToolStripMenuItemFileOpen, this.ToolStripMenuItemFileSave,
				this.ToolStripMenuItemFileSaveAs, this.ToolStripMenuItemSaveBackup});
			this.ToolStripMenuItemFileNew.Text = "Новая схема";
			this.ToolStripMenuItemFileNew.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
			this.ToolStripMenuItemFileNew.Click += new System.EventHandler(this.ToolStripMenuItemFileNew_Click);
			this.ToolStripMenuItemFileOpen.Text = "Открыть...";
			this.ToolStripMenuItemFileOpen.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
			this.ToolStripMenuItemFileOpen.Click += new System.EventHandler(this.ToolStripMenuItemFileOpen_Click);
			this.ToolStripMenuItemFileSave.Text = "Сохранить";
			this.ToolStripMenuItemFileSave.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
			this.ToolStripMenuItemFileSave.Click += new System.EventHandler(this.ToolStripMenuItemFileSave_Click);
			this.ToolStripMenuItemFileSaveAs.Text = "Сохранить как...";
			this.ToolStripMenuItemFileSaveAs.Click += new System.EventHandler(this.ToolStripMenuItemFileSaveAs_Click);
			this.ToolStripMenuItemSaveBackup.Text = "Автосохранение";
			this.ToolStripMenuItemSaveBackup.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripMenuItemSaveBackupDisabled, this.ToolStripMenuItemSaveBackupInterval1,
				this.ToolStripMenuItemSaveBackupInterval2, this.ToolStripMenuItemSaveBackupInterval3});
			this.ToolStripMenuItemSaveBackupDisabled.Text = "Отключено";
			this.ToolStripMenuItemSaveBackupDisabled.Click += new System.EventHandler(this.ToolStripMenuItemSaveBackupDisabled_Click);
			this.ToolStripMenuItemSaveBackupInterval1.Text = "Каждые 5 минут";
			this.ToolStripMenuItemSaveBackupInterval1.Click += new System.EventHandler(this.ToolStripMenuItemSaveBackupInterval1_Click);
			this.ToolStripMenuItemSaveBackupInterval2.Text = "Каждые 15 минут";
			this.ToolStripMenuItemSaveBackupInterval2.Click += new System.EventHandler(this.ToolStripMenuItemSaveBackupInterval2_Click);
			this.ToolStripMenuItemSaveBackupInterval3.Text = "Каждые 30 минут";
			this.ToolStripMenuItemSaveBackupInterval3.Click += new System.EventHandler(this.ToolStripMenuItemSaveBackupInterval3_Click);
			this.ToolStripMenuItemService.Text = "Сервис";
			this.ToolStripMenuItemService.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripMenuItemServiceRegister, this.ToolStripMenuItemServiceOrderRenew,
				this.ToolStripMenuItemServiceRequestToSupport, this.ToolStripMenuItemServiceStationSetup,
				this.ToolStripMenuItemServiceCheckVersion});
			this.ToolStripMenuItemServiceRegister.Text = "Регистрация";
			this.ToolStripMenuItemServiceRegister.Click += new System.EventHandler(this.ToolStripMenuItemServiceRegister_Click);
			this.ToolStripMenuItemServiceOrderRenew.Name = "ToolStripMenuItemServiceOrderRenew";
			this.ToolStripMenuItemServiceOrderRenew.Text = "Заказ обновления";
			this.ToolStripMenuItemServiceOrderRenew.Enabled = false;
			this.ToolStripMenuItemServiceRequestToSupport.Name = "ToolStripMenuItemServiceRequestToSupport";
			this.ToolStripMenuItemServiceRequestToSupport.Text = "Запрос в службу поддержки";
			this.ToolStripMenuItemServiceRequestToSupport.Enabled = false;
			this.ToolStripMenuItemServiceStationSetup.Name = "ToolStripMenuItemServiceStationSetup";
			this.ToolStripMenuItemServiceStationSetup.Text = "Настройка станции";
			this.ToolStripMenuItemServiceStationSetup.Enabled = false;
			this.ToolStripMenuItemServiceCheckVersion.Name = "ToolStripMenuItemServiceCheckVersion";
			this.ToolStripMenuItemServiceCheckVersion.Text = "Проверка версии";
			this.ToolStripMenuItemServiceCheckVersion.Enabled = false;
			this.ToolStripMenuItemHelp.Text = "Справка";
			this.ToolStripMenuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ToolStripMenuItemHelpGettingStarted, this.ToolStripMenuItemShowNews, this.ToolStripMenuItemHelpAbout});
			this.ToolStripMenuItemHelpGettingStarted.Text = "Начало работы";
			this.ToolStripMenuItemHelpGettingStarted.Click += new System.EventHandler(this.ToolStripMenuItemHelpGettingStarted_Click);
			this.ToolStripMenuItemShowNews.Name = "ToolStripMenuItemShowNews";
			this.ToolStripMenuItemShowNews.Text = "Последние изменения";
			this.ToolStripMenuItemShowNews.Enabled = false;
			this.ToolStripMenuItemHelpAbout.Name = "ToolStripMenuItemHelpAbout";
			this.ToolStripMenuItemHelpAbout.Text = "О программе";
			this.ToolStripMenuItemHelpAbout.Enabled = false;
			//
			// toolStrip
			//
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripPaste, this.toolStripButton1, this.toolStripCheckExcel});
			this.toolStrip.Name = "toolStrip";
			this.toolStripPaste.Text = "Вставить из Excel";
			this.toolStripPaste.Click += new System.EventHandler(this.toolStripPaste_Click);
			this.toolStripButton1.Text = "Источники данных";
			this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
			this.toolStripCheckExcel.Text = "Проверка данных";
			this.toolStripCheckExcel.Click += new System.EventHandler(this.toolStripCheckExcel_Click);
			//
			// ruleContextMenu
			//
			this.ruleContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.SimpleScriptToolStripMenuItem, this.RulePropertyToolStripMenuItem, this.ToolStripMenuItemChangeRange,
				this._toolStripMenuItemRuleDuplicate, this._toolStripMenuItemRuleCopy});
			this.SimpleScriptToolStripMenuItem.Text = "Вычисляемое поле";
			this.RulePropertyToolStripMenuItem.Text = "Свойства правила...";
			this.RulePropertyToolStripMenuItem.Click += new System.EventHandler(this.RulePropertyToolStripMenuItem_Click);
			this.ToolStripMenuItemChangeRange.Text = "Изменить диапазон...";
			this.ToolStripMenuItemChangeRange.Click += new System.EventHandler(this.ToolStripMenuItemChangeRange_Click);
			this._toolStripMenuItemRuleDuplicate.Text = "Дублировать";
			this._toolStripMenuItemRuleDuplicate.Click += new System.EventHandler(this._toolStripMenuItemRuleDuplicate_Click);
			this._toolStripMenuItemRuleCopy.Text = "Копировать";
			this._toolStripMenuItemRuleCopy.Click += new System.EventHandler(this._toolStripMenuItemRuleCopy_Click);
			//
			// repository items of the rule tree
			//
			this.ruleTreeListRuleEditButtons.Name = "ruleTreeListRuleEditButtons";
			this.ruleTreeListRuleEditButtons.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
			this.ruleTreeListRuleEditButtons.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ruleTreeListEditButtons_ButtonClick);
			this.ruleTreeListFilterEditButtons.Name = "ruleTreeListFilterEditButtons";
			this.ruleTreeListFilterEditButtons.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
			this.ruleTreeListFilterEditButtons.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ruleTreeListFilterEditButtons_ButtonClick);
			this.ruleTreeListDestinationClearButton.Name = "ruleTreeListDestinationClearButton";
			this.ruleTreeListDestinationClearButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
			this.ruleTreeListDestinationClearButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ruleTreeListDestinationClearButton_ButtonClick);
			this.ruleTreeListSourcePathEditButton.Name = "ruleTreeListSourcePathEditButton";
			this.ruleTreeListSourcePathEditButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
			this.ruleTreeListSourcePathEditButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ruleTreeListSourcePathEditButton_ButtonClick);
			//
			// ruleTreeList
			//
			this.colName.Name = "colName";
			this.colName.Caption = "Правило";
			this.colName.VisibleIndex = 0;
			this.colName.Width = 160;
			this.colSourcePath.Name = "colSourcePath";
			this.colSourcePath.Caption = "Источник";
			this.colSourcePath.VisibleIndex = 1;
			this.colSourcePath.Width = 140;
			this.colSourcePath.OptionsColumn.AllowEdit = false;
			this.colSourcePath.ColumnEdit = this.ruleTreeListSourcePathEditButton;
			this.colFilter.Name = "colFilter";
			this.colFilter.Caption = "Фильтр";
			this.colFilter.VisibleIndex = 2;
			this.colFilter.Width = 80;
			this.colFilter.ColumnEdit = this.ruleTreeListFilterEditButtons;
			this.colGroupBy.Name = "colGroupBy";
			this.colGroupBy.Caption = "Группировать";
			this.colGroupBy.VisibleIndex = 3;
			this.colGroupBy.Width = 40;
			this.colSum.Name = "colSum";
			this.colSum.Caption = "Сумма";
			this.colSum.VisibleIndex = 4;
			this.colSum.Width = 40;
			this.colOrderBy.Name = "colOrderBy";
			this.colOrderBy.Caption = "По возр.";
			this.colOrderBy.VisibleIndex = 5;
			this.colOrderBy.Width = 40;
			this.colOrderByDesc.Name = "colOrderByDesc";
			this.colOrderByDesc.Caption = "По убыв.";
			this.colOrderByDesc.VisibleIndex = 6;
			this.colOrderByDesc.Width = 40;
			this.colDestinationPath.Name = "colDestinationPath";
			this.colDestinationPath.Caption = "Поле документа";
			this.colDestinationPath.VisibleIndex = 7;
			this.colDestinationPath.Width = 160;
			this.colDestinationPath.OptionsColumn.AllowEdit = false;
			this.colDestinationPath.ColumnEdit = this.ruleTreeListDestinationClearButton;
			this.colButtons.Name = "colButtons";
			this.colButtons.Caption = " ";
			this.colButtons.VisibleIndex = 8;
			this.colButtons.Width = 20;
			this.colButtons.OptionsColumn.FixedWidth = true;
			this.colButtons.OptionsColumn.AllowEdit = false;
			this.colButtons.ColumnEdit = this.ruleTreeListRuleEditButtons;
			this.ruleTreeList.Name = "ruleTreeList";
			this.ruleTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
				this.colName, this.colSourcePath, this.colFilter, this.colGroupBy, this.colSum,
				this.colOrderBy, this.colOrderByDesc, this.colDestinationPath, this.colButtons});
			this.ruleTreeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				this.ruleTreeListRuleEditButtons, this.ruleTreeListFilterEditButtons,
				this.ruleTreeListDestinationClearButton, this.ruleTreeListSourcePathEditButton});
			this.ruleTreeList.OptionsBehavior.DragNodes = true;
			this.ruleTreeList.OptionsView.ShowPreview = true;
			this.ruleTreeList.AllowDrop = true;
			this.ruleTreeList.ContextMenuStrip = this.ruleContextMenu;
			this.ruleTreeList.DragEnter += new System.Windows.Forms.DragEventHandler(this.ruleTreeList_DragEnter);
			this.ruleTreeList.DragOver += new System.Windows.Forms.DragEventHandler(this.ruleTreeList_DragOver);
			this.ruleTreeList.DragDrop += new System.Windows.Forms.DragEventHandler(this.ruleTreeList_DragDrop);
			this.ruleTreeList.DragLeave += new System.EventHandler(this.ruleTreeList_DragLeave);
			this.ruleTreeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ruleTreeList_MouseDown);
			this.ruleTreeList.DoubleClick += new System.EventHandler(this.ruleTreeList_DoubleClick);
			this.ruleTreeList.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.ruleTreeList_BeforeDragNode);
			this.ruleTreeList.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.ruleTreeList_AfterFocusNode);
			this.ruleTreeList.AfterExpand += new DevExpress.XtraTreeList.NodeEventHandler(this.ruleTreeList_AfterExpand);
			this.ruleTreeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.ruleTreeList_CustomNodeCellEdit);
			this.ruleTreeList.CustomNodeCellEditForEditing += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.ruleTreeList_CustomNodeCellEditForEditing);
			this.ruleTreeList.GetPreviewText += new DevExpress.XtraTreeList.GetPreviewTextEventHandler(this.ruleTreeList_GetPreviewText);
			this.ruleTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.ruleTreeList_NodeCellStyle);
			this.ruleTreeList.CustomDrawEmptyArea += new DevExpress.XtraTreeList.CustomDrawEmptyAreaEventHandler(this.ruleTreeList_CustomDrawEmptyArea);
			this.ruleTreeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.ruleTreeList_FocusedNodeChanged);
			//
			// txtPath, module and document pickers, filter
			//
			this.txtPath.Name = "txtPath";
			this.txtPath.ReadOnly = true;
			this.modules.Name = "modules";
			this.modules.Properties.DataSource = this.moduleListSource;
			this.modules.Properties.DisplayMember = "Name";
			this.modules.Properties.EditValueChanged += new System.EventHandler(this.modules_Properties_EditValueChanged);
			this.documents.Name = "documents";
			this.documents.Properties.DataSource = this.documentListSource;
			this.documents.Properties.DisplayMember = "Name";
			this.documents.EditValueChanged += new System.EventHandler(this.documents_EditValueChanged);
			this.showDocButton.Name = "showDocButton";
			this.showDocButton.Text = "Форма";
			this.showDocButton.Enabled = false;
			this.showDocButton.Click += new System.EventHandler(this.showDocButton_Click);
			this.filterTextBox.Name = "filterTextBox";
			this.filterTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterTextBox_KeyDown);
			this.filterTextBox.TextChanged += new System.EventHandler(this.filterTextBox_TextChanged);
			this.checkBoxCurrentTableOnly.Name = "checkBoxCurrentTableOnly";
			this.checkBoxCurrentTableOnly.Text = "Только текущая таблица";
			this.checkBoxCurrentTableOnly.CheckedChanged += new System.EventHandler(this.checkBoxCurrentTableOnly_CheckedChanged);
			this.checkBoxMainFieldOnly.Name = "checkBoxMainFieldOnly";
			this.checkBoxMainFieldOnly.Text = "Только основные поля";
			this.checkBoxMainFieldOnly.Checked = true;
			this.checkBoxMainFieldOnly.CheckedChanged += new System.EventHandler(this.checkBoxMainFieldOnly_CheckedChanged);
			//
			// dstTreeList
			//
			this.dstTreeList.Name = "dstTreeList";
			this.dstTreeList.OptionsBehavior.DragNodes = true;
			this.dstTreeList.AllowDrop = true;
			this.dstTreeList.DragEnter += new System.Windows.Forms.DragEventHandler(this.dstTreeList_DragEnter);
			this.dstTreeList.DragOver += new System.Windows.Forms.DragEventHandler(this.dstTreeList_DragOver);
			this.dstTreeList.DragDrop += new System.Windows.Forms.DragEventHandler(this.dstTreeList_DragDrop);
			this.dstTreeList.DragLeave += new System.EventHandler(this.dstTreeList_DragLeave);
			this.dstTreeList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.dstTreeList_NodeCellStyle);
			//
			// bound rules of a table element
			//
			this.boundRulesListBox.Name = "boundRulesListBox";
			this.boundRulesListBox.SelectedIndexChanged += new System.EventHandler(this.boundRulesListBox_SelectedIndexChanged);
			this.btMoveRuleUp.Name = "btMoveRuleUp";
			this.btMoveRuleUp.Text = "Выше";
			this.btMoveRuleUp.Enabled = false;
			this.btMoveRuleUp.Click += new System.EventHandler(this.btMoveRuleUp_Click);
			this.btMoveRuleDown.Name = "btMoveRuleDown";
			this.btMoveRuleDown.Text = "Ниже";
			this.btMoveRuleDown.Enabled = false;
			this.btMoveRuleDown.Click += new System.EventHandler(this.btMoveRuleDown_Click);
			//
			// convLayoutControl: the rule tree on the left, the destination document on the right
			//
			this.layoutControlItem1.Control = this.ruleTreeList;
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.TextVisible = false;
			this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem1.Size = new System.Drawing.Size(640, 536);
			this.layoutControlItemPath.Control = this.txtPath;
			this.layoutControlItemPath.Name = "layoutControlItemPath";
			this.layoutControlItemPath.Text = "Путь";
			this.layoutControlItemPath.Location = new System.Drawing.Point(0, 536);
			this.layoutControlItemPath.Size = new System.Drawing.Size(640, 24);
			this.splitterItem3.Name = "splitterItem3";
			this.splitterItem3.Location = new System.Drawing.Point(640, 0);
			this.splitterItem3.Size = new System.Drawing.Size(5, 560);
			this.layoutControlItemModules.Control = this.modules;
			this.layoutControlItemModules.Name = "layoutControlItemModules";
			this.layoutControlItemModules.Text = "Модуль";
			this.layoutControlItemModules.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItemModules.Size = new System.Drawing.Size(455, 24);
			this.layoutControlItemDocuments.Control = this.documents;
			this.layoutControlItemDocuments.Name = "layoutControlItemDocuments";
			this.layoutControlItemDocuments.Text = "Документ";
			this.layoutControlItemDocuments.Location = new System.Drawing.Point(0, 24);
			this.layoutControlItemDocuments.Size = new System.Drawing.Size(375, 24);
			this.layoutControlItemShowDoc.Control = this.showDocButton;
			this.layoutControlItemShowDoc.Name = "layoutControlItemShowDoc";
			this.layoutControlItemShowDoc.TextVisible = false;
			this.layoutControlItemShowDoc.Location = new System.Drawing.Point(375, 24);
			this.layoutControlItemShowDoc.Size = new System.Drawing.Size(80, 24);
			this.layoutControlItemFilter.Control = this.filterTextBox;
			this.layoutControlItemFilter.Name = "layoutControlItemFilter";
			this.layoutControlItemFilter.Text = "Фильтр";
			this.layoutControlItemFilter.Location = new System.Drawing.Point(0, 48);
			this.layoutControlItemFilter.Size = new System.Drawing.Size(455, 24);
			this.layoutControlItemCurrentTable.Control = this.checkBoxCurrentTableOnly;
			this.layoutControlItemCurrentTable.Name = "layoutControlItemCurrentTable";
			this.layoutControlItemCurrentTable.TextVisible = false;
			this.layoutControlItemCurrentTable.Location = new System.Drawing.Point(0, 72);
			this.layoutControlItemCurrentTable.Size = new System.Drawing.Size(228, 24);
			this.layoutControlItemMainField.Control = this.checkBoxMainFieldOnly;
			this.layoutControlItemMainField.Name = "layoutControlItemMainField";
			this.layoutControlItemMainField.TextVisible = false;
			this.layoutControlItemMainField.Location = new System.Drawing.Point(228, 72);
			this.layoutControlItemMainField.Size = new System.Drawing.Size(227, 24);
			this.layoutControlItem5.Control = this.dstTreeList;
			this.layoutControlItem5.Name = "layoutControlItem5";
			this.layoutControlItem5.TextVisible = false;
			this.layoutControlItem5.Location = new System.Drawing.Point(0, 96);
			this.layoutControlItem5.Size = new System.Drawing.Size(455, 344);
			this.layoutControlItem7.Control = this.boundRulesListBox;
			this.layoutControlItem7.Name = "layoutControlItem7";
			this.layoutControlItem7.Text = "Строки таблицы";
			this.layoutControlItem7.TextLocation = DevExpress.Utils.Locations.Top;
			this.layoutControlItem7.Location = new System.Drawing.Point(0, 440);
			this.layoutControlItem7.Size = new System.Drawing.Size(455, 96);
			this.layoutControlItemUp.Control = this.btMoveRuleUp;
			this.layoutControlItemUp.Name = "layoutControlItemUp";
			this.layoutControlItemUp.TextVisible = false;
			this.layoutControlItemUp.Location = new System.Drawing.Point(0, 536);
			this.layoutControlItemUp.Size = new System.Drawing.Size(228, 24);
			this.layoutControlItemDown.Control = this.btMoveRuleDown;
			this.layoutControlItemDown.Name = "layoutControlItemDown";
			this.layoutControlItemDown.TextVisible = false;
			this.layoutControlItemDown.Location = new System.Drawing.Point(228, 536);
			this.layoutControlItemDown.Size = new System.Drawing.Size(227, 24);
			this.layoutControlGroup5.Name = "layoutControlGroup5";
			this.layoutControlGroup5.Text = "Документ приемник";
			this.layoutControlGroup5.Location = new System.Drawing.Point(645, 0);
			this.layoutControlGroup5.Size = new System.Drawing.Size(455, 560);
			this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
				this.layoutControlItemModules, this.layoutControlItemDocuments, this.layoutControlItemShowDoc,
				this.layoutControlItemFilter, this.layoutControlItemCurrentTable, this.layoutControlItemMainField,
				this.layoutControlItem5, this.layoutControlItem7, this.layoutControlItemUp, this.layoutControlItemDown});
			this.layoutControlGroup6.Name = "layoutControlGroup6";
			this.layoutControlGroup6.GroupBordersVisible = false;
			this.layoutControlGroup6.TextVisible = false;
			this.layoutControlGroup6.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup6.Size = new System.Drawing.Size(1100, 560);
			this.layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
				this.layoutControlItem1, this.layoutControlItemPath, this.splitterItem3, this.layoutControlGroup5});
			this.convLayoutControl.Name = "convLayoutControl";
			this.convLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.convLayoutControl.LayoutVersion = "3";
			this.convLayoutControl.Root = this.layoutControlGroup6;
			this.convLayoutControl.LayoutUpgrade += new DevExpress.Utils.LayoutUpgradeEventHandler(this.convLayoutControl_LayoutUpgrade);
			//
			// logView
			//
			this.logView.Name = "logView";
			this.logView.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.logView.Height = 120;
			//
			// MainForm
			//
			this.ClientSize = new System.Drawing.Size(1100, 760);
			this.Controls.Add(this.convLayoutControl);
			this.Controls.Add(this.logView);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.mainMenu);
			this.MainMenuStrip = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Конвертер";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ruleContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.BindingSource moduleListSource;
		private System.Windows.Forms.BindingSource documentListSource;
		private System.Windows.Forms.HelpProvider _helpProvider;
		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFile;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFileNew;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFileOpen;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFileSave;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemFileSaveAs;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSaveBackup;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSaveBackupDisabled;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSaveBackupInterval1;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSaveBackupInterval2;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSaveBackupInterval3;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemService;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServiceRegister;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServiceOrderRenew;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServiceRequestToSupport;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServiceStationSetup;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemServiceCheckVersion;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemHelp;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemHelpGettingStarted;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemShowNews;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemHelpAbout;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton toolStripPaste;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripButton toolStripCheckExcel;
		private System.Windows.Forms.ContextMenuStrip ruleContextMenu;
		private System.Windows.Forms.ToolStripMenuItem SimpleScriptToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem RulePropertyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemChangeRange;
		private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemRuleDuplicate;
		private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemRuleCopy;
		private DevExpress.XtraLayout.LayoutControl convLayoutControl;
		private DevExpress.XtraTreeList.TreeList ruleTreeList;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colSourcePath;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colFilter;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colGroupBy;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colSum;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colOrderBy;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colOrderByDesc;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colDestinationPath;
		private DevExpress.XtraTreeList.Columns.TreeListColumn colButtons;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ruleTreeListRuleEditButtons;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ruleTreeListFilterEditButtons;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ruleTreeListDestinationClearButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ruleTreeListSourcePathEditButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit invisibleCloseEditButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit readonlyFilterEditButtons;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit invisibleDestinationClearButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit invisibleSourcePathButton;
		private DevExpress.XtraEditors.Repository.RepositoryItem emptyEditor;
		private DevExpress.XtraEditors.TextEdit txtPath;
		private DevExpress.XtraEditors.LookUpEdit modules;
		private DevExpress.XtraEditors.LookUpEdit documents;
		private DevExpress.XtraEditors.SimpleButton showDocButton;
		private DevExpress.XtraEditors.TextEdit filterTextBox;
		private System.Windows.Forms.CheckBox checkBoxCurrentTableOnly;
		private System.Windows.Forms.CheckBox checkBoxMainFieldOnly;
		private Converter2010.DstTreeList dstTreeList;
		private DevExpress.XtraEditors.ListBoxControl boundRulesListBox;
		private DevExpress.XtraEditors.SimpleButton btMoveRuleUp;
		private DevExpress.XtraEditors.SimpleButton btMoveRuleDown;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPath;
		private DevExpress.XtraLayout.SplitterItem splitterItem3;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemModules;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDocuments;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemShowDoc;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemFilter;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemCurrentTable;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemMainField;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemUp;
		private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDown;
		private Converter2010.LogView logView;
	}
}
