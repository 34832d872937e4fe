/*
 * Runs a modal dialog in which the user picks a conversion scheme (.cnvtx) and an Excel workbook,
 * ticks target documents and sheets, and sets write options, all read by a presenter through the
 * ITransformationPropertiesView members. The scheme lives in the Transformation held among
 * PresenterParams, and every read of that property searches for it anew. File names arrive by the
 * browse buttons, by typing and leaving a box, or by picking from the list. Scheme names end in
 * LoadTransformation and workbook names in NotifyExcelFileChanged, which compares against
 * _announcedExcelFile so each new existing workbook is raised once. On OK, ApplyChanges first
 * records the boxes, then checks them, and rewrites the scheme's Excel sources only if every check
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Core.Excel;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;

namespace Converter2010
{
    /// <summary>
    /// Свойства переноса: файл преобразования, книга Excel и её листы, документы для заполнения
    /// и параметры записи. Its presenter (TransformationPropertiesPresenter) fills the document
    /// and sheet lists; the view loads a scheme chosen here into the Transformation among its
    /// presenter params and, on OK, points the scheme's Excel sources at the chosen workbook.
    /// </summary>
    public class TransformationPropertiesForm : FormViewBase, ITransformationPropertiesForm, ITransformationPropertiesView
    {
        /// <summary>
        /// The workbook last announced through ExcelFileChanged (or the scheme's own one).
        /// </summary>
        private string _announcedExcelFile;

        public TransformationPropertiesForm()
        {
            InitializeComponent();
        }

        private Transformation Transformation
        {
            // Each read builds a new PresenterParamCollection and searches it, so the scheme is
            // looked up again on every use rather than cached.
            get { return new PresenterParamCollection(PresenterParams).FindByType<Transformation>(); }
        }

        /// <summary>
        /// The file of the scheme's first Excel source, or "" when it has none.
        /// </summary>
        private string SchemeExcelFile
        {
            get
            {
                var doc = Transformation.GetSrcDocumentList().OfType<ExcelSrcDocument>().FirstOrDefault();
                // A scheme with no Excel source yields an empty string, and NotifyExcelFileChanged
                // never raises that because no such file exists.
                return doc != null ? doc.ID : string.Empty;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            transformationFileName.Text = Transformation.FileName;
            // A workbook preset through ExcelFileNames wins over the scheme's own one.
            _announcedExcelFile = SchemeExcelFile;
            if (string.IsNullOrEmpty(excelFileName.Text))
                excelFileName.Text = _announcedExcelFile;
            // Creates the presenter, which fills the document and sheet lists from the scheme.
            base.OnLoad(e);
            // Runs after base.OnLoad, so a preset workbook that differs from the scheme's is
            // announced; the scheme's own workbook was marked announced above and is not raised.
            NotifyExcelFileChanged();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to OK rather than to the first box.
            FormShown();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Form_Closing is raised only when nothing in base.OnFormClosing cancelled the close.
            if (!e.Cancel && Form_Closing != null)
                Form_Closing(this, EventArgs.Empty);
        }

        // ITransformationPropertiesForm:
        public event EventHandler Form_Closing;

        public ITransformationPropertiesView TransformationPropertiesView
        {
            get { return this; }
        }

        // ITransformationPropertiesView:
        public string ExcelFileName
        {
            get { return excelFileName.Text; }
        }

        public string TransformationFileName
        {
            get { return transformationFileName.Text; }
        }

        public bool ConvertToExistent
        {
            get { return convertToExistent.Checked; }
            set { convertToExistent.Checked = value; }
        }

        public bool EveryDocumentInOwnPackage
        {
            get { return everyDocumentInOwnPackage.Checked; }
            set { everyDocumentInOwnPackage.Checked = value; }
        }

        public bool UpperCaseForAllFields
        {
            get { return upperCaseForAllFields.Checked; }
            set { upperCaseForAllFields.Checked = value; }
        }

        public bool FromMultipleSheets
        {
            // Reads false whenever the box is disabled, even if it was left checked.
            get { return fromMultipleSheets.Enabled && fromMultipleSheets.Checked; }
        }

        public bool FromMultipleSheetsEnabled
        {
            set
            {
                fromMultipleSheets.Enabled = value;
                // Disabling also unchecks, so the sheet list below is enabled only while
                // multiple-sheet input is both allowed and ticked.
                if (!value)
                    fromMultipleSheets.Checked = false;
                sheets.Enabled = FromMultipleSheets;
            }
        }

        /// <summary>
        /// Leaves the dialog open (false) when the scheme cannot be loaded or the workbook does not
        /// exist; otherwise points every Excel source of the scheme at the chosen workbook.
        /// </summary>
        public bool ApplyChanges()
        {
            // Recording first makes text typed but not yet left count: a new scheme name is loaded
            // and a new workbook announced before the checks below read them.
            RecordControl();
            if (string.IsNullOrEmpty(Transformation.FileName))
            {
                ViewManager.ShowError("Не выбран файл преобразования.");
                return false;
            }
            // With no workbook, the sources keep their own files and OK succeeds.
            if (string.IsNullOrEmpty(ExcelFileName))
                return true;
            if (!File.Exists(ExcelFileName))
            {
                ViewManager.ShowError(string.Format("Файл '{0}' не найден.", ExcelFileName));
                return false;
            }
            // Every Excel-type source gets the same workbook, whatever file each pointed at
            // before.
            foreach (var doc in Transformation.GetSrcDocumentList().Where(d => d.DocumentType == SrcDocumentType.Excel))
                doc.ChangeFileName(ExcelFileName);
            return true;
        }

        public bool TransformationFileNameTextBoxVisible
        {
            set
            {
                // Label, box and browse button are shown or hidden together.
                labelTransformationFile.Visible = value;
                transformationFileName.Visible = value;
                bttnTransformationFile.Visible = value;
            }
        }

        public void FormShown()
        {
            bttnOK.Select();
        }

        /// <summary>
        /// Each document of the scheme starts checked.
        /// </summary>
        public DstDocumentList DocumentList
        {
            set
            {
                documents.Items.Clear();
                foreach (var doc in value)
                    documents.Items.Add(doc, true);
            }
        }

        public IEnumerable<DstDocument> CheckedDocuments()
        {
            // ToList takes a snapshot, so later ticking does not change a list already handed out;
            // items that are not DstDocument are skipped.
            return documents.CheckedItems.OfType<DstDocument>().ToList();
        }

        public event EventHandler FileLoaded;

        /// <summary>
        /// Each sheet starts checked.
        /// </summary>
        public List<string> SheetList
        {
            set
            {
                sheets.Items.Clear();
                foreach (var sheet in value)
                    sheets.Items.Add(sheet, true);
            }
        }

        public string[] SelectedSheets
        {
            get { return sheets.CheckedItems.OfType<string>().ToArray(); }
        }

        public event EventHandler<ExcelFileChangedArgs> ExcelFileChanged;

        /// <summary>
        /// Takes over the file names typed into the boxes, as leaving a box does: loads a scheme
        /// typed in and announces a workbook typed in.
        /// </summary>
        public void RecordControl()
        {
            // The scheme is reloaded only when the typed name differs from the loaded one, so
            // leaving the box unchanged does not reload it, and an empty box is ignored.
            if (!string.IsNullOrEmpty(TransformationFileName) && TransformationFileName != Transformation.FileName)
                LoadTransformation();
            NotifyExcelFileChanged();
        }

        /// <summary>
        /// The workbooks offered in the list; the first is chosen.
        /// </summary>
        public List<string> ExcelFileNames
        {
            set
            {
                excelFileName.Items.Clear();
                excelFileName.Items.AddRange(value.ToArray());
                // An empty list clears the choices but keeps the text already in the box.
                if (value.Count > 0)
                    excelFileName.Text = value[0];
            }
        }

        /// <summary>
        /// Loads the scheme named in the box into the Transformation; a file that is not a scheme
        /// is refused with a message and the box gets the loaded scheme's name back.
        /// </summary>
        private void LoadTransformation()
        {
            string fileName = TransformationFileName;
            // A missing file is refused before IsValidCnvtxFile is asked about it.
            if (!File.Exists(fileName) || !Transformation.IsValidCnvtxFile(fileName))
            {
                ViewManager.ShowError(string.Format("Файл '{0}' не является файлом преобразования.", fileName));
                transformationFileName.Text = Transformation.FileName;
                return;
            }
            // After loading, the box takes the new scheme's workbook when it is empty or still
            // holds the last announced name; for example, a.xlsx announced earlier is replaced by
            // the scheme's b.xlsx, while a typed name that was never announced stays.
            Transformation.Load(fileName);
            // The scheme's own workbook is shown unless one was chosen here.
            if (string.IsNullOrEmpty(ExcelFileName) || ExcelFileName == _announcedExcelFile)
                excelFileName.Text = _announcedExcelFile = SchemeExcelFile;
            // The scheme's workbook was just marked announced, so the NotifyExcelFileChanged below
            // does not raise it; FileLoaded signals the new scheme, and only a different existing
            // workbook left in the box is still announced.
            if (FileLoaded != null)
                FileLoaded(this, EventArgs.Empty);
            NotifyExcelFileChanged();
        }

        /// <summary>
        /// Raises ExcelFileChanged once for each existing workbook chosen.
        /// </summary>
        private void NotifyExcelFileChanged()
        {
            // Example: with a.xlsx announced, choosing a.xlsx again raises nothing; a path that
            // does not exist raises nothing and leaves _announcedExcelFile unchanged, so it is
            // announced once the file exists and the form records it again.
            if (ExcelFileName == _announcedExcelFile || !File.Exists(ExcelFileName))
                return;
            // Updated before raising, so a handler that triggers another notification does not
            // announce the same workbook twice.
            _announcedExcelFile = ExcelFileName;
            if (ExcelFileChanged != null)
                ExcelFileChanged(this, new ExcelFileChangedArgs(ExcelFileName));
        }

        private static string ChooseFile(string filter, string fileName)
        {
            // The current name preselects the dialog; null means the user cancelled, and the
            // dialog is disposed either way.
            using (var dialog = new OpenFileDialog { Filter = filter, FileName = fileName })
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }

        private void bttnTransformationFile_Click(object sender, EventArgs e)
        {
            string fileName = ChooseFile("Файлы преобразования (*.cnvtx)|*.cnvtx", TransformationFileName);
            if (fileName == null)
                return;
            transformationFileName.Text = fileName;
            // Unlike RecordControl, a browsed scheme is loaded even when it is the one already
            // loaded.
            LoadTransformation();
        }

        private void bttnExcelFile_Click(object sender, EventArgs e)
        {
            string fileName = ChooseFile("Книги Excel (*.xls;*.xlsx)|*.xls;*.xlsx", ExcelFileName);
            if (fileName == null)
                return;
            excelFileName.Text = fileName;
            NotifyExcelFileChanged();
        }

        /// <summary>
        /// Shared by both boxes' Leave and the workbook list's SelectedIndexChanged, so a workbook
        /// picked from the list is taken in at once.
        /// </summary>
        private void fileName_Leave(object sender, EventArgs e)
        {
            RecordControl();
        }

        private void fromMultipleSheets_CheckedChanged(object sender, EventArgs e)
        {
            sheets.Enabled = FromMultipleSheets;
        }

        private void bttnOK_Click(object sender, EventArgs e)
        {
            // The button carries DialogResult.OK; None keeps the dialog open after a refusal.
            if (!ApplyChanges())
                DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Controls are built in code. The sheet list starts disabled until multiple-sheet input is
        /// ticked. AcceptButton sends Enter through bttnOK_Click so ApplyChanges runs, while Cancel
        /// closes without applying.
        /// </summary>
        private void InitializeComponent()
        {
            labelTransformationFile = new Label { Text = "Файл преобразования:", Location = new Point(12, 12), AutoSize = true };
            transformationFileName = new TextBox { Location = new Point(12, 30), Size = new Size(430, 20) };
            bttnTransformationFile = new Button { Text = "...", Location = new Point(448, 28), Size = new Size(30, 23) };
            labelExcelFile = new Label { Text = "Книга Excel:", Location = new Point(12, 58), AutoSize = true };
            excelFileName = new ComboBox { Location = new Point(12, 76), Size = new Size(430, 21) };
            bttnExcelFile = new Button { Text = "...", Location = new Point(448, 74), Size = new Size(30, 23) };
            labelDocuments = new Label { Text = "Документы для заполнения:", Location = new Point(12, 106), AutoSize = true };
            documents = new CheckedListBox { Location = new Point(12, 124), Size = new Size(466, 94), CheckOnClick = true };
            fromMultipleSheets = new CheckBox { Text = "Из нескольких листов:", Location = new Point(12, 226), AutoSize = true };
            sheets = new CheckedListBox { Location = new Point(12, 248), Size = new Size(466, 79), CheckOnClick = true, Enabled = false };
            convertToExistent = new CheckBox { Text = "Переносить в существующий документ", Location = new Point(12, 335), AutoSize = true };
            upperCaseForAllFields = new CheckBox { Text = "Все поля в верхнем регистре", Location = new Point(12, 358), AutoSize = true };
            everyDocumentInOwnPackage = new CheckBox { Text = "Каждый документ в отдельном пакете", Location = new Point(12, 381), AutoSize = true };
            bttnOK = new Button { Text = "OK", Location = new Point(322, 410), Size = new Size(75, 23), DialogResult = DialogResult.OK };
            bttnCancel = new Button { Text = "Отмена", Location = new Point(403, 410), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };

            bttnTransformationFile.Click += bttnTransformationFile_Click;
            transformationFileName.Leave += fileName_Leave;
            bttnExcelFile.Click += bttnExcelFile_Click;
            excelFileName.Leave += fileName_Leave;
            excelFileName.SelectedIndexChanged += fileName_Leave;
            fromMultipleSheets.CheckedChanged += fromMultipleSheets_CheckedChanged;
            bttnOK.Click += bttnOK_Click;

            SuspendLayout();
            Controls.AddRange(new Control[]
                {
                    labelTransformationFile, transformationFileName, bttnTransformationFile,
                    labelExcelFile, excelFileName, bttnExcelFile, labelDocuments, documents,
                    fromMultipleSheets, sheets, convertToExistent, upperCaseForAllFields,
                    everyDocumentInOwnPackage, bttnOK, bttnCancel
                });
            AcceptButton = bttnOK;
            CancelButton = bttnCancel;
            ClientSize = new Size(490, 445);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TransformationPropertiesForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Свойства переноса";
            ResumeLayout(false);
            PerformLayout();
        }

        private Label labelTransformationFile;
        private TextBox transformationFileName;
        private Button bttnTransformationFile;
        private Label labelExcelFile;
        private ComboBox excelFileName;
        private Button bttnExcelFile;
        private Label labelDocuments;
        /// <summary>
        /// Holds the DstDocument objects themselves, so CheckedDocuments can return them directly;
        /// the text shown comes from their ToString.
        /// </summary>
        private CheckedListBox documents;
        private CheckBox fromMultipleSheets;
        private CheckedListBox sheets;
        private CheckBox convertToExistent;
        private CheckBox upperCaseForAllFields;
        private CheckBox everyDocumentInOwnPackage;
        private Button bttnOK;
        private Button bttnCancel;
    }
}
