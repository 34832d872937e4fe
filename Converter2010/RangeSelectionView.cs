/*
 * A dialog that maps an old spreadsheet range onto a new one. On the left it shows the old file,
 * sheet, range and base cell read-only, above a tree of rules; on the right the user picks the new
 * file, sheet, range and base cell, above the new table's columns. The view keeps no data logic of
 * its own. A presenter sets its data-source properties and listens for ChooseNewFileNameClicked,
 * NewSheetNameChanged, NewRangeNameChanged and ApplyChangesEvent. Editing the sheet or range
 * raises these events through EditValueChanged handlers, and the presenter then pushes new lists,
 * usually between BeginUpdate and EndUpdate. The OK button runs ApplyChanges, and a subscriber's
 * veto keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using System.Collections.Generic;

namespace Converter2010
{
    /// <summary>
    /// The attribute names the presenter type that goes with this view; the view talks to it only
    /// through the IRangeSelectionView members and events below.
    /// </summary>
    [PresenterType(typeof(RangeSelectionPresenter))]
    public class RangeSelectionView : FormViewBase, IRangeSelectionView
    {
        public RangeSelectionView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it attaches the popup to
            // newAddress, which InitializeComponent creates.
            CreateRangeEditControl();
        }

        /// <summary>
        /// Builds the range editor's popup in code rather than in InitializeComponent. It creates a
        /// masked text box and two buttons and hosts them in a PopupContainerControl attached to
        /// newAddress. It then hooks QueryResultValue, which supplies the accepted value, and
        /// CloseUp, which restores the text when the popup is dismissed.
        /// </summary>
        private void CreateRangeEditControl()
        {
            // These local ok and cancel buttons hide the form's ok and cancel fields inside this
            // method. They belong to the popup and close or cancel only the popup, not the dialog.
            SimpleButton ok = new SimpleButton { Location = new System.Drawing.Point(4, 30), Name = "okButton", Text = "OK" };
            ok.Click += RangeEditOkClick;

            SimpleButton cancel = new SimpleButton { Location = new System.Drawing.Point(85, 30), Name = "cancelButton", Text = "Cancel" };
            cancel.Click += RangeEditCancelClick;

            _newAddressPopupTextEdit = new TextEdit();
            // BeginInit and EndInit bracket the mask settings so the properties are applied as one
            // batch.
            _newAddressPopupTextEdit.Properties.BeginInit();
            _newAddressPopupTextEdit.Location = new System.Drawing.Point(3, 3);
            _newAddressPopupTextEdit.Name = "newAddressPopupTextEdit";
            // The RegEx mask accepts only a range of two cell references joined by a colon, with
            // uppercase column letters followed by row digits, for example "B2:F40". A lowercase
            // reference or a single cell such as "B2" does not match.
            _newAddressPopupTextEdit.Properties.Mask.EditMask = @"([A-Z]+\d+):([A-Z]+\d+)";
            _newAddressPopupTextEdit.Properties.Mask.MaskType = MaskType.RegEx;
            _newAddressPopupTextEdit.Properties.Mask.AutoComplete = AutoCompleteType.Default;
            _newAddressPopupTextEdit.Size = new System.Drawing.Size(163, 20);
            _newAddressPopupTextEdit.Properties.EndInit();


            // The popup control is never added to the form's Controls. newAddress shows it in its
            // own popup window when the drop-down button is pressed.
            _rangeEditPopupControl = new PopupContainerControl();
            _rangeEditPopupControl.BeginInit();
            _rangeEditPopupControl.SuspendLayout();
            _rangeEditPopupControl.Controls.Add(_newAddressPopupTextEdit);
            _rangeEditPopupControl.Controls.Add(ok);
            _rangeEditPopupControl.Controls.Add(cancel);
            _rangeEditPopupControl.Name = "popupContainerControl1";
            _rangeEditPopupControl.ResumeLayout(false);
            _rangeEditPopupControl.EndInit();
            newAddress.Properties.PopupControl = _rangeEditPopupControl;

            newAddress.Properties.PopupSizeable = false;
            // The popup has a fixed 169 by 80 size, which holds the text edit at y 3 and the
            // buttons at y 30.
            newAddress.Properties.PopupFormSize = new System.Drawing.Size(169, 80);
            newAddress.Properties.PopupFormMinSize = new System.Drawing.Size(169, 80);

            // On an accepted close, QueryResultValue copies the popup text into newAddress.
            // CloseUp then restores the popup text when the close was not accepted.
            newAddress.QueryResultValue += NewAddressQueryResultValue;
            newAddress.CloseUp += NewAddressCloseUp;
        }

        /// <summary>
        /// ClosePopup closes with acceptance, so QueryResultValue runs and the typed range becomes
        /// newAddress's value.
        /// </summary>
        private void RangeEditOkClick(object sender, EventArgs e)
        {
            newAddress.ClosePopup();
        }
        private void RangeEditCancelClick(object sender, EventArgs e)
        {
            // Cancel resets the popup text to the value already committed, so the next time the
            // popup opens it shows that value and not the abandoned input.
            _newAddressPopupTextEdit.Text = (string)newAddress.EditValue;
            newAddress.CancelPopup();
        }
        private void NewAddressCloseUp(object sender, CloseUpEventArgs e)
        {
            // If the popup closes without acceptance, for example by Escape or a click outside,
            // the popup text is reset the same way Cancel resets it.
            if (!e.AcceptValue)
                _newAddressPopupTextEdit.Text = (string)newAddress.EditValue;
        }
        private void NewAddressQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            // When the popup closes with acceptance, the popup editor's text becomes newAddress's
            // value. That change fires EditValueChanged, which raises NewRangeNameChanged.
            e.Value = _newAddressPopupTextEdit.Text;
        }

        /// <summary>
        /// Created in CreateRangeEditControl; the cancel handler, CloseUp and the NewRangeName
        /// setter all keep its text in step with newAddress.
        /// </summary>
        private PopupContainerControl _rangeEditPopupControl;
        private TextEdit _newAddressPopupTextEdit;

        /// <summary>
        /// The file name box has a single plain button; pressing it only notifies the presenter,
        /// which may call ChooseExcelFile and then set NewFileName.
        /// </summary>
        private void newFileName_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            RaiseChooseNewFileNameClicked();
        }

        /// <summary>
        /// The IsMappedTo column is hidden but still bound, so its value can be read here.
        /// Convert.ToBoolean turns a null value into false, so such a row stays uncoloured.
        /// </summary>
        private void newFields_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // A field in the new table is shown green once some rule maps to it.
            if (Convert.ToBoolean(e.Node.GetValue(colNewFieldIsMappedTo)))
                e.Appearance.BackColor = System.Drawing.Color.PaleGreen;
        }

        private void rules_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Only the new-address column is coloured.
            if (e.Column != colNewAddress) return;

            // A cell is marked salmon when its new column is also used by another rule, or when no
            // column has been chosen yet.
            if (Convert.ToBoolean(e.Node.GetValue(colIsDuplicatedByNewAddress)) || string.IsNullOrEmpty(e.Node.GetDisplayText(colNewAddress)))
                e.Appearance.BackColor = System.Drawing.Color.LightSalmon;
        }

        /// <summary>
        /// The sheet combo disables typing, so this fires only when a listed sheet is picked or set
        /// in code, as NewSheetListDataSource does.
        /// </summary>
        private void newSheet_Properties_EditValueChanged(object sender, EventArgs e)
        {
            RaiseNewSheetNameChanged();
        }
        private void newAddress_Properties_EditValueChanged(object sender, EventArgs e)
        {
            RaiseNewRangeNameChanged();
        }

        // IRangeSelectionView:
        public string NewFileName
        {
            get
            {
                return newFileName.Text;
            }
            set
            {
                newFileName.Text = value;
            }
        }
        public event EventHandler ChooseNewFileNameClicked;
        /// <summary>
        /// The null check lets the view run with no presenter subscribed; the same pattern is used
        /// for every Raise method here.
        /// </summary>
        private void RaiseChooseNewFileNameClicked()
        {
            if (ChooseNewFileNameClicked != null)
                ChooseNewFileNameClicked(this, EventArgs.Empty);
        }
        public string NewSheetName
        {
            get
            {
                return newSheet.Text;
            }
        }
        public string[] NewSheetListDataSource
        {
            set
            {
                // The items are cleared first, so a new list replaces the old one rather than
                // adding to it.
                newSheet.Properties.Items.Clear();

                // A null array leaves the sheet list empty with nothing selected.
                if (value == null) return;

                newSheet.Properties.Items.AddRange(value);

                // Selecting the first sheet changes EditValue, which fires NewSheetNameChanged. So
                // assigning a non-empty list also triggers a sheet reload.
                if (newSheet.Properties.Items.Count > 0)
                    newSheet.SelectedIndex = 0;
            }
        }
        public event EventHandler NewSheetNameChanged;
        private void RaiseNewSheetNameChanged()
        {
            if (NewSheetNameChanged != null)
                NewSheetNameChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The getter reads newAddress.Text, the committed value, not the popup text the user may
        /// still be typing.
        /// </summary>
        public string NewRangeName
        {
            get
            {
                return newAddress.Text;
            }
            set
            {
                newAddress.Text = value;
                // The popup editor is set together with newAddress so that opening the popup
                // starts from the value the presenter set.
                _newAddressPopupTextEdit.Text = value;
            }
        }
        public event EventHandler NewRangeNameChanged;
        /// <summary>
        /// The value is cast straight to string because the lookup's ValueMember is ColumnAddress.
        /// </summary>
        public string NewBaseCell
        {
            get
            {
                // A null EditValue is returned as an empty string, so callers never receive null.
                return (string)newBaseCell.EditValue ?? string.Empty;
            }
            set
            {
                newBaseCell.EditValue = value;
            }
        }
        private void RaiseNewRangeNameChanged()
        {
            if (NewRangeNameChanged != null)
                NewRangeNameChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Setting this rebinds the field tree and both lookups to a new BindingSource around the
        /// given list.
        /// </summary>
        public object NewFieldListDataSource
        {
            set
            {
                // One BindingSource is shared by the field tree, the rule lookup and the base-cell
                // lookup, so all three read the same list of new columns.
                BindingSource bindingSource = new BindingSource { DataSource = value };
                newFields.DataSource = bindingSource;
                // По непонятной причине следующая строка не работает, если располагать ее в UI редакторе компонентов
                newCellsAvailable.DataSource = bindingSource;
                newCellsAvailable.DisplayMember = "ColumnAddress";
                // The lookup's value member is the row's "This" property, so a rule's NewAddress
                // holds whatever that property returns, not the ColumnAddress string.
                newCellsAvailable.ValueMember = "This";
                newBaseCell.Properties.DataSource = bindingSource;
                newBaseCell.Properties.DisplayMember = "ColumnAddress";
                // The base cell, unlike the rule lookup, stores the plain ColumnAddress string.
                newBaseCell.Properties.ValueMember = "ColumnAddress";
            }
        }
        /// <summary>
        /// The old-side editors are read-only, so these values change only through these setters.
        /// </summary>
        public string OldFileName
        {
            get
            {
                return oldFileName.Text;
            }
            set
            {
                oldFileName.Text = value;
            }
        }
        /// <summary>
        /// Write-only. The presenter fills the read-only old-side boxes and never reads them back.
        /// </summary>
        public string OldSheetName
        {
            set
            {
                oldSheetName.Text = value;
            }
        }
        public string OldRangeName
        {
            set
            {
                oldAddress.Text = value;
            }
        }
        public string OldBaseCell
        {
            set
            {
                oldBaseCell.Text = value;
            }
        }
        public object RuleListDataSource
        {
            set
            {
                // A new BindingSource is created on every assignment, so any earlier binding is
                // dropped.
                rules.DataSource = new BindingSource { DataSource = value };
            }
        }

        /// <summary>
        /// Shows a modal file dialog filtered to .xls and .xlsx files. The using block disposes the
        /// dialog on both the OK and the dismissed path.
        /// </summary>
        public string ChooseExcelFile()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog { DefaultExt = "*.xls", Filter = "Файлы Excel (*.xls;*.xlsx)|*.xls;*.xlsx" })
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                    return openFileDialog.FileName;
            }
            // Returns null when the user dismisses the dialog without choosing a file.
            return null;
        }

        /// <summary>
        /// Raised by ApplyChanges. A CancelEventArgs is used so a handler can refuse the changes by
        /// setting Cancel.
        /// </summary>
        public event CancelEventHandler ApplyChangesEvent;

        public object RemovingRuleListDataSource
        {
            set
            {
                // Rows that have children show them as child nodes, and each row's removal reason
                // is shown in the RemovingReasonString column.
                removingRules.DataSource = new BindingSource { DataSource = value };
                // All nodes are expanded so that the rules that depend on an unmatched rule are
                // visible under it.
                removingRules.ExpandAll();
            }
        }

        /// <summary>
        /// Each BeginUpdate here must be matched by a call to EndUpdate. Otherwise the controls
        /// stop repainting.
        /// </summary>
        public void BeginUpdate()
        {
            // Suspends repainting of the three trees and the base-cell lookup while the presenter
            // rebinds several data sources at once.
            rules.BeginUpdate();
            newFields.BeginUpdate();
            removingRules.BeginUpdate();
            newBaseCell.Properties.BeginUpdate();
        }
        public void EndUpdate()
        {
            // Resumes the same four controls that BeginUpdate suspended, so the two methods must
            // be called as a pair.
            rules.EndUpdate();
            newFields.EndUpdate();
            removingRules.EndUpdate();
            newBaseCell.Properties.EndUpdate();
        }
        public bool ApplyChanges()
        {
            if (ApplyChangesEvent != null)
            {
                CancelEventArgs eventArgs = new CancelEventArgs();
                ApplyChangesEvent(this, eventArgs);
                // A subscriber vetoes the apply by setting Cancel. With no subscribers the changes
                // count as applied.
                return !eventArgs.Cancel;
            }
            return true;
        }

        /// <summary>
        /// The rule lookup has two buttons, Delete at index 0 and Combo at index 1.
        /// ActionButtonIndex 1 makes Combo open the list, so only the Delete kind needs handling
        /// here.
        /// </summary>
        private void newCellsAvailable_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == ButtonPredefines.Delete)
            {
                // The Delete button removes the mapping for the focused rule. CloseEditor then
                // posts the null value to the node, so its cell turns salmon right away.
                rules.FocusedNode[colNewAddress] = null;
                rules.CloseEditor();
            }
        }

        private void newCellsAvailable_EditValueChanged(object sender, EventArgs e)
        {
            // The editor is closed as soon as a column is picked, so the value reaches the node
            // without the user having to leave the cell.
            rules.CloseEditor();
        }

        /// <summary>
        /// KeyUp is used because the lookup only allows choosing from its list, so clearing it
        /// needs its own handler.
        /// </summary>
        private void newBaseCell_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Pressing Delete clears the base cell to an empty string, the same value the
                // getter returns for null.
                newBaseCell.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// The dialog closes with OK unless ApplyChanges returns false.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            // The ok button carries DialogResult.OK. Resetting DialogResult to None after a veto
            // keeps the dialog open.
            if (!ApplyChanges())
                DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Passed to nothing in the shown code, so Dispose cleans it up only if it is ever
        /// assigned.
        /// </summary>
        private IContainer components;
        private PanelControl panelControl2;
        private PopupContainerEdit newAddress;
        private TreeList newFields;
        private TreeListColumn treeListColumn4;
        private ComboBoxEdit newSheet;
        private ButtonEdit newFileName;
        private PanelControl panelControl1;
        private TreeList rules;
        private TreeListColumn treeListColumn1;
        private TreeListColumn treeListColumn2;
        private TreeListColumn treeListColumn3;
        private TextEdit oldAddress;
        private TextEdit oldSheetName;
        private TextEdit oldFileName;
        private LayoutControl Form1ConvertedLayout;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private SplitterItem splitterItem1;
        private TreeListColumn treeListColumn5;
        /// <summary>
        /// Edited through newCellsAvailable and checked by rules_NodeCellStyle, which colours only
        /// this column.
        /// </summary>
        private TreeListColumn colNewAddress;
        private RepositoryItemLookUpEdit newCellsAvailable;
        /// <summary>
        /// Hidden column bound to IsMappedTo; it exists only so newFields_NodeCellStyle can read
        /// that value.
        /// </summary>
        private TreeListColumn colNewFieldIsMappedTo;
        /// <summary>
        /// Hidden column bound to IsDuplicatedByNewAddress; it exists only so rules_NodeCellStyle
        /// can read that value.
        /// </summary>
        private TreeListColumn colIsDuplicatedByNewAddress;
        private PanelControl panelControl3;
        private SplitterItem splitterItem2;
        private LayoutControlItem layoutControlItem4;
        private TreeList removingRules;
        private TreeListColumn treeListColumn6;
        private TreeListColumn treeListColumn7;
        private TreeListColumn treeListColumn8;
        private TreeListColumn treeListColumn9;
        private TreeListColumn treeListColumn10;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private LabelControl labelControl5;
        private LabelControl labelControl6;
        private LabelControl labelControl7;
        /// <summary>
        /// Bound in NewFieldListDataSource to the same list as newFields. It shows one
        /// ColumnAddress column with no header or footer, and its empty NullText shows nothing when
        /// no cell is chosen.
        /// </summary>
        private LookUpEdit newBaseCell;
        private LabelControl labelControl8;
        private TextEdit oldBaseCell;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlGroup layoutControlGroup3;
        private LayoutControlGroup layoutControlGroup4;
        private SimpleButton ok;
        private SimpleButton cancel;
        private EmptySpaceItem emptySpaceItem1;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem5;

        /// <summary>
        /// Disposes the components container only when Dispose is called explicitly, then lets the
        /// base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, then calls BeginInit and suspends layout on each one. It sets
        /// their properties and ends initialisation in the same order, so property changes do not
        /// trigger layout partway through. The layout root places the old table at the left and the
        /// new table at the right, with a splitter between them. The removing-rules tree sits below
        /// a second splitter, and OK and Cancel are at the bottom right. OK and Cancel are also the
        /// form's Accept and Cancel buttons, so Enter and Escape trigger them.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl2 = new PanelControl();
            this.labelControl8 = new LabelControl();
            this.labelControl5 = new LabelControl();
            this.labelControl6 = new LabelControl();
            this.labelControl7 = new LabelControl();
            this.newAddress = new PopupContainerEdit();
            this.newFields = new TreeList();
            this.treeListColumn4 = new TreeListColumn();
            this.treeListColumn5 = new TreeListColumn();
            this.colNewFieldIsMappedTo = new TreeListColumn();
            this.newSheet = new ComboBoxEdit();
            this.newFileName = new ButtonEdit();
            this.newBaseCell = new LookUpEdit();
            this.panelControl1 = new PanelControl();
            this.oldBaseCell = new TextEdit();
            this.labelControl4 = new LabelControl();
            this.labelControl3 = new LabelControl();
            this.labelControl2 = new LabelControl();
            this.labelControl1 = new LabelControl();
            this.rules = new TreeList();
            this.treeListColumn1 = new TreeListColumn();
            this.treeListColumn2 = new TreeListColumn();
            this.colNewAddress = new TreeListColumn();
            this.newCellsAvailable = new RepositoryItemLookUpEdit();
            this.treeListColumn3 = new TreeListColumn();
            this.colIsDuplicatedByNewAddress = new TreeListColumn();
            this.oldAddress = new TextEdit();
            this.oldSheetName = new TextEdit();
            this.oldFileName = new TextEdit();
            this.Form1ConvertedLayout = new LayoutControl();
            this.ok = new SimpleButton();
            this.cancel = new SimpleButton();
            this.panelControl3 = new PanelControl();
            this.removingRules = new TreeList();
            this.treeListColumn6 = new TreeListColumn();
            this.treeListColumn7 = new TreeListColumn();
            this.treeListColumn8 = new TreeListColumn();
            this.treeListColumn9 = new TreeListColumn();
            this.treeListColumn10 = new TreeListColumn();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.splitterItem1 = new SplitterItem();
            this.splitterItem2 = new SplitterItem();
            this.layoutControlGroup2 = new LayoutControlGroup();
            this.layoutControlItem4 = new LayoutControlItem();
            this.layoutControlGroup3 = new LayoutControlGroup();
            this.layoutControlItem1 = new LayoutControlItem();
            this.layoutControlGroup4 = new LayoutControlGroup();
            this.layoutControlItem2 = new LayoutControlItem();
            this.emptySpaceItem1 = new EmptySpaceItem();
            this.layoutControlItem3 = new LayoutControlItem();
            this.layoutControlItem5 = new LayoutControlItem();
            ((ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((ISupportInitialize)(this.newAddress.Properties)).BeginInit();
            ((ISupportInitialize)(this.newFields)).BeginInit();
            ((ISupportInitialize)(this.newSheet.Properties)).BeginInit();
            ((ISupportInitialize)(this.newFileName.Properties)).BeginInit();
            ((ISupportInitialize)(this.newBaseCell.Properties)).BeginInit();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)(this.oldBaseCell.Properties)).BeginInit();
            ((ISupportInitialize)(this.rules)).BeginInit();
            ((ISupportInitialize)(this.newCellsAvailable)).BeginInit();
            ((ISupportInitialize)(this.oldAddress.Properties)).BeginInit();
            ((ISupportInitialize)(this.oldSheetName.Properties)).BeginInit();
            ((ISupportInitialize)(this.oldFileName.Properties)).BeginInit();
            ((ISupportInitialize)(this.Form1ConvertedLayout)).BeginInit();
            this.Form1ConvertedLayout.SuspendLayout();
            ((ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((ISupportInitialize)(this.removingRules)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((ISupportInitialize)(this.splitterItem1)).BeginInit();
            ((ISupportInitialize)(this.splitterItem2)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl2
            // 
            this.panelControl2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.panelControl2.Controls.Add(this.labelControl8);
            this.panelControl2.Controls.Add(this.labelControl5);
            this.panelControl2.Controls.Add(this.labelControl6);
            this.panelControl2.Controls.Add(this.labelControl7);
            this.panelControl2.Controls.Add(this.newAddress);
            this.panelControl2.Controls.Add(this.newFields);
            this.panelControl2.Controls.Add(this.newSheet);
            this.panelControl2.Controls.Add(this.newFileName);
            this.panelControl2.Controls.Add(this.newBaseCell);
            this.panelControl2.Location = new System.Drawing.Point(443, 26);
            this.panelControl2.MinimumSize = new System.Drawing.Size(420, 60);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(420, 279);
            this.panelControl2.TabIndex = 13;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(8, 9);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(26, 13);
            this.labelControl8.TabIndex = 20;
            this.labelControl8.Text = "Файл";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(278, 35);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(80, 13);
            this.labelControl5.TabIndex = 18;
            this.labelControl5.Text = "Базовая ячейка";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(151, 35);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(42, 13);
            this.labelControl6.TabIndex = 17;
            this.labelControl6.Text = "Таблица";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(10, 35);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(24, 13);
            this.labelControl7.TabIndex = 16;
            this.labelControl7.Text = "Лист";
            // 
            // newAddress
            // 
            this.newAddress.EditValue = "";
            this.newAddress.Location = new System.Drawing.Point(199, 32);
            this.newAddress.Name = "newAddress";
            this.newAddress.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.newAddress.Properties.EditValueChanged += new EventHandler(this.newAddress_Properties_EditValueChanged);
            this.newAddress.Size = new System.Drawing.Size(73, 20);
            this.newAddress.TabIndex = 15;
            // 
            // newFields
            // 
            this.newFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.newFields.Columns.AddRange(new TreeListColumn[] { this.treeListColumn4, this.treeListColumn5, this.colNewFieldIsMappedTo });
            this.newFields.Location = new System.Drawing.Point(10, 58);
            this.newFields.Name = "newFields";
            this.newFields.OptionsBehavior.DragNodes = true;
            this.newFields.OptionsView.ShowIndicator = false;
            this.newFields.OptionsView.ShowRoot = false;
            this.newFields.Size = new System.Drawing.Size(402, 213);
            this.newFields.TabIndex = 14;
            this.newFields.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.newFields_NodeCellStyle);
            // 
            // treeListColumn4
            // 
            this.treeListColumn4.Caption = "Адрес колонки";
            this.treeListColumn4.FieldName = "ColumnAddress";
            this.treeListColumn4.Name = "treeListColumn4";
            this.treeListColumn4.OptionsColumn.AllowEdit = false;
            this.treeListColumn4.Visible = true;
            this.treeListColumn4.VisibleIndex = 0;
            // 
            // treeListColumn5
            // 
            this.treeListColumn5.Caption = "Название колонки";
            this.treeListColumn5.FieldName = "ColumnHeader";
            this.treeListColumn5.Name = "treeListColumn5";
            this.treeListColumn5.Visible = true;
            this.treeListColumn5.VisibleIndex = 1;
            // 
            // colNewFieldIsMappedTo
            // 
            this.colNewFieldIsMappedTo.FieldName = "IsMappedTo";
            this.colNewFieldIsMappedTo.Name = "colNewFieldIsMappedTo";
            // 
            // newSheet
            // 
            this.newSheet.Location = new System.Drawing.Point(40, 32);
            this.newSheet.Name = "newSheet";
            this.newSheet.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.newSheet.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.newSheet.Properties.EditValueChanged += new EventHandler(this.newSheet_Properties_EditValueChanged);
            this.newSheet.Size = new System.Drawing.Size(105, 20);
            this.newSheet.TabIndex = 13;
            // 
            // newFileName
            // 
            this.newFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.newFileName.Location = new System.Drawing.Point(40, 6);
            this.newFileName.Name = "newFileName";
            this.newFileName.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            this.newFileName.Size = new System.Drawing.Size(374, 20);
            this.newFileName.TabIndex = 12;
            this.newFileName.ButtonClick += new ButtonPressedEventHandler(this.newFileName_ButtonClick);
            // 
            // newBaseCell
            // 
            this.newBaseCell.Location = new System.Drawing.Point(364, 32);
            this.newBaseCell.Name = "newBaseCell";
            this.newBaseCell.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.newBaseCell.Properties.Columns.AddRange(new LookUpColumnInfo[] { new LookUpColumnInfo("ColumnAddress", "Name1") });
            this.newBaseCell.Properties.NullText = "";
            this.newBaseCell.Properties.PopupSizeable = false;
            this.newBaseCell.Properties.ShowFooter = false;
            this.newBaseCell.Properties.ShowHeader = false;
            this.newBaseCell.Size = new System.Drawing.Size(53, 20);
            this.newBaseCell.TabIndex = 19;
            this.newBaseCell.KeyUp += new KeyEventHandler(this.newBaseCell_KeyUp);
            // 
            // panelControl1
            // 
            this.panelControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelControl1.Controls.Add(this.oldBaseCell);
            this.panelControl1.Controls.Add(this.labelControl4);
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.labelControl2);
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.rules);
            this.panelControl1.Controls.Add(this.oldAddress);
            this.panelControl1.Controls.Add(this.oldSheetName);
            this.panelControl1.Controls.Add(this.oldFileName);
            this.panelControl1.Location = new System.Drawing.Point(6, 26);
            this.panelControl1.MinimumSize = new System.Drawing.Size(420, 60);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(420, 279);
            this.panelControl1.TabIndex = 14;
            // 
            // oldBaseCell
            // 
            this.oldBaseCell.Location = new System.Drawing.Point(360, 32);
            this.oldBaseCell.Name = "oldBaseCell";
            this.oldBaseCell.Properties.ReadOnly = true;
            this.oldBaseCell.Size = new System.Drawing.Size(53, 20);
            this.oldBaseCell.TabIndex = 17;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(274, 35);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(80, 13);
            this.labelControl4.TabIndex = 16;
            this.labelControl4.Text = "Базовая ячейка";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(154, 35);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(42, 13);
            this.labelControl3.TabIndex = 14;
            this.labelControl3.Text = "Таблица";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(10, 35);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(24, 13);
            this.labelControl2.TabIndex = 13;
            this.labelControl2.Text = "Лист";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 9);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(26, 13);
            this.labelControl1.TabIndex = 12;
            this.labelControl1.Text = "Файл";
            // 
            // rules
            // 
            this.rules.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rules.Columns.AddRange(new TreeListColumn[] { this.treeListColumn1, this.treeListColumn2, this.colNewAddress, this.treeListColumn3, this.colIsDuplicatedByNewAddress });
            this.rules.Location = new System.Drawing.Point(10, 58);
            this.rules.Name = "rules";
            this.rules.OptionsBehavior.DragNodes = true;
            this.rules.OptionsView.ShowIndicator = false;
            this.rules.OptionsView.ShowRoot = false;
            this.rules.RepositoryItems.AddRange(new RepositoryItem[] { this.newCellsAvailable });
            this.rules.Size = new System.Drawing.Size(403, 213);
            this.rules.TabIndex = 11;
            this.rules.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(this.rules_NodeCellStyle);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "Имя";
            this.treeListColumn1.FieldName = "Name";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.OptionsColumn.AllowEdit = false;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "Колонка";
            this.treeListColumn2.FieldName = "Address";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.OptionsColumn.AllowEdit = false;
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 1;
            // 
            // colNewAddress
            // 
            this.colNewAddress.Caption = "Колонка в новом файле";
            this.colNewAddress.ColumnEdit = this.newCellsAvailable;
            this.colNewAddress.FieldName = "NewAddress";
            this.colNewAddress.Name = "colNewAddress";
            this.colNewAddress.Visible = true;
            this.colNewAddress.VisibleIndex = 2;
            // 
            // newCellsAvailable
            // 
            this.newCellsAvailable.ActionButtonIndex = 1;
            this.newCellsAvailable.AutoHeight = false;
            this.newCellsAvailable.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Delete), new EditorButton(ButtonPredefines.Combo) });
            this.newCellsAvailable.Columns.AddRange(new LookUpColumnInfo[] { new LookUpColumnInfo("ColumnAddress", 10, "Колонка"), new LookUpColumnInfo("ColumnHeader", "Название колонки") });
            this.newCellsAvailable.Name = "newCellsAvailable";
            this.newCellsAvailable.NullText = "Не выбрана";
            this.newCellsAvailable.ButtonClick += new ButtonPressedEventHandler(this.newCellsAvailable_ButtonClick);
            this.newCellsAvailable.EditValueChanged += new EventHandler(this.newCellsAvailable_EditValueChanged);
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.Caption = "Привязана";
            this.treeListColumn3.FieldName = "BoundTo";
            this.treeListColumn3.Name = "treeListColumn3";
            this.treeListColumn3.OptionsColumn.AllowEdit = false;
            this.treeListColumn3.Visible = true;
            this.treeListColumn3.VisibleIndex = 3;
            // 
            // colIsDuplicatedByNewAddress
            // 
            this.colIsDuplicatedByNewAddress.Caption = "treeListColumn6";
            this.colIsDuplicatedByNewAddress.FieldName = "IsDuplicatedByNewAddress";
            this.colIsDuplicatedByNewAddress.Name = "colIsDuplicatedByNewAddress";
            // 
            // oldAddress
            // 
            this.oldAddress.Location = new System.Drawing.Point(202, 32);
            this.oldAddress.Name = "oldAddress";
            this.oldAddress.Properties.ReadOnly = true;
            this.oldAddress.Size = new System.Drawing.Size(66, 20);
            this.oldAddress.TabIndex = 10;
            // 
            // oldSheetName
            // 
            this.oldSheetName.Location = new System.Drawing.Point(42, 32);
            this.oldSheetName.Name = "oldSheetName";
            this.oldSheetName.Properties.ReadOnly = true;
            this.oldSheetName.Size = new System.Drawing.Size(106, 20);
            this.oldSheetName.TabIndex = 9;
            // 
            // oldFileName
            // 
            this.oldFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.oldFileName.Location = new System.Drawing.Point(42, 6);
            this.oldFileName.Name = "oldFileName";
            this.oldFileName.Properties.ReadOnly = true;
            this.oldFileName.Size = new System.Drawing.Size(369, 20);
            this.oldFileName.TabIndex = 8;
            // 
            // Form1ConvertedLayout
            // 
            this.Form1ConvertedLayout.Controls.Add(this.ok);
            this.Form1ConvertedLayout.Controls.Add(this.cancel);
            this.Form1ConvertedLayout.Controls.Add(this.panelControl3);
            this.Form1ConvertedLayout.Controls.Add(this.panelControl1);
            this.Form1ConvertedLayout.Controls.Add(this.panelControl2);
            this.Form1ConvertedLayout.Dock = DockStyle.Fill;
            this.Form1ConvertedLayout.Location = new System.Drawing.Point(0, 0);
            this.Form1ConvertedLayout.Name = "Form1ConvertedLayout";
            this.Form1ConvertedLayout.Root = this.layoutControlGroup1;
            this.Form1ConvertedLayout.Size = new System.Drawing.Size(869, 536);
            this.Form1ConvertedLayout.TabIndex = 15;
            // 
            // ok
            // 
            this.ok.DialogResult = DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(721, 512);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(71, 22);
            this.ok.StyleController = this.Form1ConvertedLayout;
            this.ok.TabIndex = 18;
            this.ok.Text = "ОК";
            this.ok.Click += new EventHandler(this.ok_Click);
            // 
            // cancel
            // 
            this.cancel.DialogResult = DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(796, 512);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(71, 22);
            this.cancel.StyleController = this.Form1ConvertedLayout;
            this.cancel.TabIndex = 17;
            this.cancel.Text = "Отмена";
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.removingRules);
            this.panelControl3.Location = new System.Drawing.Point(6, 342);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(857, 162);
            this.panelControl3.TabIndex = 16;
            // 
            // removingRules
            // 
            this.removingRules.Columns.AddRange(new TreeListColumn[] { this.treeListColumn6, this.treeListColumn7, this.treeListColumn8, this.treeListColumn9, this.treeListColumn10 });
            this.removingRules.Dock = DockStyle.Fill;
            this.removingRules.Location = new System.Drawing.Point(2, 2);
            this.removingRules.Name = "removingRules";
            this.removingRules.Size = new System.Drawing.Size(853, 158);
            this.removingRules.TabIndex = 0;
            // 
            // treeListColumn6
            // 
            this.treeListColumn6.Caption = "Имя";
            this.treeListColumn6.FieldName = "Name";
            this.treeListColumn6.Name = "treeListColumn6";
            this.treeListColumn6.Visible = true;
            this.treeListColumn6.VisibleIndex = 0;
            this.treeListColumn6.Width = 108;
            // 
            // treeListColumn7
            // 
            this.treeListColumn7.Caption = "Тип";
            this.treeListColumn7.FieldName = "Type";
            this.treeListColumn7.Name = "treeListColumn7";
            this.treeListColumn7.Visible = true;
            this.treeListColumn7.VisibleIndex = 1;
            this.treeListColumn7.Width = 105;
            // 
            // treeListColumn8
            // 
            this.treeListColumn8.Caption = "Источник";
            this.treeListColumn8.FieldName = "Address";
            this.treeListColumn8.Name = "treeListColumn8";
            this.treeListColumn8.Visible = true;
            this.treeListColumn8.VisibleIndex = 2;
            this.treeListColumn8.Width = 213;
            // 
            // treeListColumn9
            // 
            this.treeListColumn9.Caption = "Привязано";
            this.treeListColumn9.FieldName = "BoundTo";
            this.treeListColumn9.Name = "treeListColumn9";
            this.treeListColumn9.Visible = true;
            this.treeListColumn9.VisibleIndex = 3;
            this.treeListColumn9.Width = 212;
            // 
            // treeListColumn10
            // 
            this.treeListColumn10.Caption = "Причина";
            this.treeListColumn10.FieldName = "RemovingReasonString";
            this.treeListColumn10.Name = "treeListColumn10";
            this.treeListColumn10.Visible = true;
            this.treeListColumn10.VisibleIndex = 4;
            this.treeListColumn10.Width = 212;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { this.splitterItem1, this.splitterItem2, this.layoutControlGroup2, this.layoutControlGroup3, this.layoutControlGroup4, this.emptySpaceItem1, this.layoutControlItem3, this.layoutControlItem5 });
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(869, 536);
            this.layoutControlGroup1.Text = "Root";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // splitterItem1
            // 
            this.splitterItem1.AllowHotTrack = true;
            this.splitterItem1.CustomizationFormText = "splitterItem1";
            this.splitterItem1.Location = new System.Drawing.Point(432, 0);
            this.splitterItem1.Name = "splitterItem1";
            this.splitterItem1.Size = new System.Drawing.Size(5, 311);
            // 
            // splitterItem2
            // 
            this.splitterItem2.AllowHotTrack = true;
            this.splitterItem2.CustomizationFormText = "splitterItem2";
            this.splitterItem2.Location = new System.Drawing.Point(0, 311);
            this.splitterItem2.Name = "splitterItem2";
            this.splitterItem2.Size = new System.Drawing.Size(869, 5);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = "Непривязанные правила и зависящие от них";
            this.layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem4 });
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 316);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutControlGroup2.Size = new System.Drawing.Size(869, 194);
            this.layoutControlGroup2.Text = "Непривязанные правила и зависящие от них";
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.panelControl3;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(104, 24);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(861, 166);
            this.layoutControlItem4.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem4.Text = "layoutControlItem4";
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextToControlDistance = 0;
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.CustomizationFormText = "Исходная таблица";
            this.layoutControlGroup3.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem1 });
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutControlGroup3.Size = new System.Drawing.Size(432, 311);
            this.layoutControlGroup3.Text = "Исходная таблица";
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.panelControl1;
            this.layoutControlItem1.CustomizationFormText = "panelControl1item";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "panelControl1item";
            this.layoutControlItem1.Size = new System.Drawing.Size(424, 283);
            this.layoutControlItem1.Text = "panelControl1item";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.CustomizationFormText = "Новая таблица";
            this.layoutControlGroup4.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem2 });
            this.layoutControlGroup4.Location = new System.Drawing.Point(437, 0);
            this.layoutControlGroup4.Name = "layoutControlGroup4";
            this.layoutControlGroup4.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutControlGroup4.Size = new System.Drawing.Size(432, 311);
            this.layoutControlGroup4.Text = "Новая таблица";
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.panelControl2;
            this.layoutControlItem2.CustomizationFormText = "panelControl2item";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "panelControl2item";
            this.layoutControlItem2.Size = new System.Drawing.Size(424, 283);
            this.layoutControlItem2.Text = "panelControl2item";
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextToControlDistance = 0;
            this.layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 510);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(719, 26);
            this.emptySpaceItem1.Text = "emptySpaceItem1";
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.cancel;
            this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3.Location = new System.Drawing.Point(794, 510);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(75, 26);
            this.layoutControlItem3.Text = "layoutControlItem3";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextToControlDistance = 0;
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.ok;
            this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem5.Location = new System.Drawing.Point(719, 510);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(75, 26);
            this.layoutControlItem5.Text = "layoutControlItem5";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // RangeSelectionView
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(869, 536);
            this.Controls.Add(this.Form1ConvertedLayout);
            this.Name = "RangeSelectionView";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор источника данных";
            ((ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((ISupportInitialize)(this.newAddress.Properties)).EndInit();
            ((ISupportInitialize)(this.newFields)).EndInit();
            ((ISupportInitialize)(this.newSheet.Properties)).EndInit();
            ((ISupportInitialize)(this.newFileName.Properties)).EndInit();
            ((ISupportInitialize)(this.newBaseCell.Properties)).EndInit();
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((ISupportInitialize)(this.oldBaseCell.Properties)).EndInit();
            ((ISupportInitialize)(this.rules)).EndInit();
            ((ISupportInitialize)(this.newCellsAvailable)).EndInit();
            ((ISupportInitialize)(this.oldAddress.Properties)).EndInit();
            ((ISupportInitialize)(this.oldSheetName.Properties)).EndInit();
            ((ISupportInitialize)(this.oldFileName.Properties)).EndInit();
            ((ISupportInitialize)(this.Form1ConvertedLayout)).EndInit();
            this.Form1ConvertedLayout.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((ISupportInitialize)(this.removingRules)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((ISupportInitialize)(this.splitterItem1)).EndInit();
            ((ISupportInitialize)(this.splitterItem2)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem5)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
