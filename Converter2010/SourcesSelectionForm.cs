/*
 * Lets the user pick, for each Excel source of a conversion scheme, the file it is read from, and
 * for each sheet the scheme uses, the sheet of that file it maps to. The files grid is bound to
 * the "Files" table. The sheets grid goes through sheetsSource, which is chained to filesSource,
 * so it always lists the used sheets of the current file row. Each change of current file, loaded
 * scheme or chosen Excel file refills the "Лист файла" combo choices from that file's sheets. OK
 * commits any open grid edit, raises ApplyChangesEvent and closes with DialogResult.OK unless a
 * handler cancels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Presenter.Interfaces;

namespace Converter2010
{
    /// <summary>
    /// Источники данных: each Excel workbook of the scheme with the file it is read from, and the
    /// sheets the scheme uses with the sheet of that file each is read from. SourcesSelectionPresenter
    /// fills it (a DataSet of Files, their UsedSheets and FileSheets) and applies the changes.
    /// </summary>
    public class SourcesSelectionForm : FormViewBase, ISourcesSelectionForm, ISourcesSelectionView
    {
        public SourcesSelectionForm()
        {
            InitializeComponent();
            ExcelFileNames = new List<string>();
            // The transformation-file row is hidden until the presenter sets this to true.
            TransformationFileNameTextBoxVisible = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Creates the presenter, which then hears Loaded.
            base.OnLoad(e);
            // Raised after base.OnLoad, so Loaded handlers run once the base class has done its
            // own load work.
            if (Loaded != null)
                Loaded(this, EventArgs.Empty);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            FormShown();
        }

        // ISourcesSelectionView:
        public object DataSource
        {
            set
            {
                // The value must be a DataSet with a "Files" table, or the cast or lookup fails;
                // filesSource is set first so that the "SheetList" member of the chained
                // sheetsSource can resolve against the current file row.
                filesSource.DataSource = ((DataSet)value).Tables["Files"];
                sheetsSource.DataMember = "SheetList";
                // Bound again: Mono's grid binds its columns only to the list its source has then.
                files.DataSource = null;
                files.DataSource = filesSource;
                sheets.DataSource = null;
                sheets.DataSource = sheetsSource;
            }
        }

        public string TransformationFileName
        {
            get { return transformationFileName.Text; }
            set { transformationFileName.Text = value; }
        }

        public event EventHandler TransformationFileChanged;

        public bool TransformationFileNameTextBoxVisible
        {
            set { transformationPanel.Visible = value; }
        }

        public string ChooseFile(string filter)
        {
            // An empty string means the dialog was cancelled; callers test it with
            // string.IsNullOrEmpty.
            using (var dialog = new OpenFileDialog { Filter = filter })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : "";
        }

        public event EventHandler ChooseFileClicked;

        public object CurrentFileRow
        {
            get
            {
                // Null when the files list is empty or has no current position.
                var row = filesSource.Current as DataRowView;
                return row != null ? row.Row : null;
            }
        }

        public event CancelEventHandler ApplyChangesEvent;
        public event EventHandler Loaded;

        public void FormShown()
        {
            bttnOK.Select();
        }

        public void TransformationFileLoaded()
        {
            // Choices are refilled before FileLoaded is raised, so handlers already see the sheets
            // of the current file.
            FillSheetNames();
            if (FileLoaded != null)
                FileLoaded(this, EventArgs.Empty);
        }

        public void NotifyExcelFileChanged(string newFileName)
        {
            // Same order as TransformationFileLoaded: new sheet choices first, then
            // ExcelFileChanged with the new path.
            FillSheetNames();
            if (ExcelFileChanged != null)
                ExcelFileChanged(this, new ExcelFileChangedArgs(newFileName));
        }

        public event EventHandler<ExcelFileChangedArgs> ExcelFileChanged;
        public event EventHandler FileLoaded;

        public List<string> ExcelFileNames { get; set; }

        /// <summary>
        /// The sheets of the current file are the choices for its used sheets.
        /// </summary>
        private void FillSheetNames()
        {
            // Cleared first, so with no current file the combo offers nothing; each child row's
            // "Name" over the FileSheetList relation becomes one choice.
            colNewName.Items.Clear();
            var fileRow = CurrentFileRow as DataRow;
            if (fileRow != null)
                colNewName.Items.AddRange(fileRow.GetChildRows("FileSheetList").Select(r => r["Name"]).ToArray());
        }

        private void bttnChooseFile_Click(object sender, EventArgs e)
        {
            if (ChooseFileClicked != null)
                ChooseFileClicked(this, EventArgs.Empty);
        }

        private void bttnTransformationFile_Click(object sender, EventArgs e)
        {
            string fileName = ChooseFile("Схемы переноса (*.cnvtx)|*.cnvtx");
            // A cancelled dialog leaves the name unchanged and raises no event.
            if (string.IsNullOrEmpty(fileName))
                return;
            TransformationFileName = fileName;
            if (TransformationFileChanged != null)
                TransformationFileChanged(this, EventArgs.Empty);
        }

        private void bttnOK_Click(object sender, EventArgs e)
        {
            // The grid and then the binding source finish the edit, so a combo value still being
            // edited reaches the DataRow before ApplyChangesEvent handlers read the DataSet.
            sheets.EndEdit();
            sheetsSource.EndEdit();
            var args = new CancelEventArgs();
            if (ApplyChangesEvent != null)
                ApplyChangesEvent(this, args);
            // Any handler that sets Cancel keeps the form open for corrections.
            if (!args.Cancel)
                DialogResult = DialogResult.OK;
        }

        private void sheets_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A sheet name the chosen file does not have is shown empty, not as an error.
            e.ThrowException = false;
        }

        private Panel transformationPanel;
        private TextBox transformationFileName;
        private Button bttnTransformationFile;
        private DataGridView files;
        private DataGridView sheets;
        private DataGridViewComboBoxColumn colNewName;
        private BindingSource filesSource;
        private BindingSource sheetsSource;
        private Panel buttons;
        private Button bttnChooseFile;
        private Button bttnOK;
        private Button bttnCancel;

        /// <summary>
        /// Only the columns passed in are shown, because AutoGenerateColumns is off; users cannot
        /// add or delete rows.
        /// </summary>
        private static DataGridView Grid(int height, params DataGridViewColumn[] columns)
        {
            var grid = new DataGridView
            {
                AutoGenerateColumns = false, Dock = DockStyle.Top, Height = height,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            grid.Columns.AddRange(columns);
            return grid;
        }

        private static Button NewButton(string text, int x, int width, EventHandler click)
        {
            // y = 6 centres the 23-pixel button in the 36-pixel panels; with a null click no
            // handler is attached, as for Cancel, which closes through its DialogResult.
            var button = new Button { Text = text, Location = new Point(x, 6), Size = new Size(width, 23) };
            if (click != null)
                button.Click += click;
            return button;
        }

        /// <summary>
        /// Sheets (Fill) is added first and the button panel last, so in WinForms dock order the
        /// buttons take the bottom, the transformation panel the top, the files grid the next
        /// strip, and the sheets grid fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.filesSource = new BindingSource();
            this.sheetsSource = new BindingSource { DataSource = this.filesSource };
            this.colNewName = new DataGridViewComboBoxColumn
            {
                DataPropertyName = "NewName", HeaderText = "Лист файла", Width = 260, FlatStyle = FlatStyle.Flat
            };
            this.files = Grid(160,
                new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "Источник", Width = 160, ReadOnly = true },
                new DataGridViewTextBoxColumn { DataPropertyName = "Uri", HeaderText = "Файл", Width = 420, ReadOnly = true });
            this.files.ReadOnly = true;
            this.sheets = Grid(160,
                new DataGridViewTextBoxColumn { DataPropertyName = "OldName", HeaderText = "Лист в схеме", Width = 260, ReadOnly = true },
                this.colNewName);
            this.sheets.Dock = DockStyle.Fill;
            this.sheets.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.sheets.EditMode = DataGridViewEditMode.EditOnEnter;
            this.sheets.DataError += new DataGridViewDataErrorEventHandler(this.sheets_DataError);
            this.filesSource.CurrentChanged += (sender, e) => FillSheetNames();

            this.transformationFileName = new TextBox { Location = new Point(130, 8), Width = 420, ReadOnly = true };
            this.bttnTransformationFile = NewButton("...", 556, 30, this.bttnTransformationFile_Click);
            this.transformationPanel = new Panel { Dock = DockStyle.Top, Height = 36 };
            this.transformationPanel.Controls.AddRange(new Control[]
            {
                new Label { Text = "Файл преобразования", Location = new Point(6, 11), AutoSize = true },
                this.transformationFileName, this.bttnTransformationFile
            });

            this.bttnChooseFile = NewButton("Выбрать файл...", 6, 120, this.bttnChooseFile_Click);
            this.bttnOK = NewButton("ОК", 440, 75, this.bttnOK_Click);
            this.bttnCancel = NewButton("Отмена", 521, 75, null);
            this.bttnCancel.DialogResult = DialogResult.Cancel;
            this.bttnOK.Anchor = this.bttnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttons = new Panel { Dock = DockStyle.Bottom, Width = 602, Height = 36 };
            this.buttons.Controls.AddRange(new Control[] { this.bttnChooseFile, this.bttnOK, this.bttnCancel });

            this.SuspendLayout();
            this.AcceptButton = this.bttnOK;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new Size(602, 400);
            this.Controls.Add(this.sheets);
            this.Controls.Add(this.files);
            this.Controls.Add(this.transformationPanel);
            this.Controls.Add(this.buttons);
            this.Name = "SourcesSelectionForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Источники данных";
            this.ResumeLayout(false);
        }
    }
}
