/*
 * Lets the user point the Excel source workbooks of a loaded Transformation at other files, and
 * map each sheet used by rules onto a sheet of the chosen workbook. RefreshDataSource mirrors the
 * transformation into a three-table DataSet: files, sheets used by rules, and sheets present in
 * each workbook, all linked by Files.Uri. It then accepts the DataSet, so later edits show up as
 * row changes. File choices edit only that DataSet. Nothing reaches the Transformation until the
 * view raises ApplyChangesEvent; ApplyChanges then validates, renames or replaces documents,
 * applies merges, and finally rewrites sheet names in rule ranges.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Converter2010.Core;
using Converter2010.Presenter.Interfaces;
using Converter2010.Presenter.UiTypeWrappers;
using Excel = Converter2010.Core.Excel;

namespace Converter2010.Presenter
{
    [RequiresParam(typeof(Transformation))]
    public class SourcesSelectionPresenter : PresenterBase<ISourcesSelectionView>
    {
        /// <summary>
        /// Names of the DataSet tables, columns and relations built in RefreshDataSource. The
        /// filter strings below spell out Uri and OwnerUri literally, so renaming those columns
        /// means editing those strings too.
        /// </summary>
        private const string FilesTableName = "Files";
        private const string Uri = "Uri";
        private const string Name = "Name";
        private const string UsedSheetsTableName = "UsedSheets";
        private const string OwnerUri = "OwnerUri";
        private const string OldName = "OldName";
        private const string NewName = "NewName";
        private const string SheetListRelation = "SheetList";
        private const string FileSheetsTableName = "FileSheets";
        private const string FileSheetListRelation = "FileSheetList";

        /// <summary>
        /// Rebuilt by each RefreshDataSource call. The three table properties read from whichever
        /// DataSet is current, so rows fetched before a refresh belong to the discarded one.
        /// </summary>
        private DataSet _ds;
        private DataTable FilesTable { get { return _ds.Tables[FilesTableName]; } }
        private DataTable UsedSheetsTable { get { return _ds.Tables[UsedSheetsTableName]; } }
        private DataTable FileSheetsTable { get { return _ds.Tables[FileSheetsTableName]; } }
        /// <summary>
        /// Set the first time a transformation file is loaded while preset Excel file names exist,
        /// and never reset. The first preset file is therefore applied from that handler at most
        /// once.
        /// </summary>
        private bool transFileChanged;

        /// <summary>
        /// These handlers are attached before RefreshDataSource builds the DataSet;
        /// TransformationFileChanged is attached later, in View_Loaded.
        /// </summary>
        internal SourcesSelectionPresenter(ISourcesSelectionView sourcesSelectionView, PresenterParam[] presenterParams)
            : base(sourcesSelectionView, presenterParams)
        {
            View.ChooseFileClicked += View_ChooseFileClicked;
            View.ApplyChangesEvent += View_ApplyChangesEvent;
            View.Loaded += View_Loaded;
            RefreshDataSource();
        }

        /// <summary>
        /// Shows the transformation's file name. When both that name and a preset Excel file list
        /// are present, it applies the first preset file to the current source row.
        /// </summary>
        private void View_Loaded(object sender, EventArgs e)
        {
            View.TransformationFileName = Transformation.FileName;

            if (!string.IsNullOrEmpty(View.TransformationFileName) && View.ExcelFileNames.Count>0)
            {
                ChangeExcelDocumentFile(View.ExcelFileNames[0]);
                SetDefaultSheetValues();
            }

            // Subscribing only now means the TransformationFileName assignment above is not
            // handled as a change that reloads the transformation.
            View.TransformationFileChanged += View_TransformationFileChanged;
        }

        private void View_TransformationFileChanged(object sender, EventArgs e)
        {
            // При изменении преобразования любым способом:
            // * перезагрузить источники
            // * подставить значения в новые листы.
            if (!string.IsNullOrEmpty(View.TransformationFileName))
            {
                Transformation.Load(View.TransformationFileName);
                // Rebuilds the DataSet from the freshly loaded transformation, which drops
                // unapplied file edits and pending merges.
                RefreshDataSource();

                if (View.ExcelFileNames.Count > 0 && !transFileChanged)
                {
                    ChangeExcelDocumentFile(View.ExcelFileNames[0]);
                    SetDefaultSheetValues();
                    transFileChanged = true;
                }

                View.TransformationFileLoaded();
            }
        }

        private Transformation Transformation
        {
            get { return Params.FindByType<Transformation>(); }
        }

        private void View_ApplyChangesEvent(object sender, CancelEventArgs e)
        {
            // Cancel is set only when the user declines the confirmation in ValidateData;
            // otherwise every change has been written to the Transformation.
            e.Cancel = !ApplyChanges();
        }

        /// <summary>
        /// Order matters: document replacements run first, merges next, and sheet renaming last.
        /// Merge lookups use Single, so each merge source and target must resolve to exactly one
        /// Excel document when ApplyMerges runs.
        /// </summary>
        private bool ApplyChanges()
        {
            if (!ValidateData())
            {
                return false;
            }

            ApplyDocumentReplacements();
            ApplyMerges();

            ApplySheetReplacements();

            return true;
        }

        /// <summary>
        /// Builds at most one question. Missing files take precedence, and the incomplete-sheets
        /// message is used only when every file exists. With no question the check passes silently;
        /// with one, any answer other than OK fails it.
        /// </summary>
        private bool ValidateData()
        {
            string question = String.Empty;
            
            string[] notFoundFiles = ValidateFiles();
            if (notFoundFiles.Length > 0)
            {
                question = FormatFilesNotFoundError(notFoundFiles) + "\nЧасть преобразования выполнена не будет. Продолжить?";
            }

            if (!ValidateSheets() && String.IsNullOrEmpty(question))
            {
                question = "Не все листы заданы. Часть преобразования выполнена не будет. Продолжить?";
            }

            if (!string.IsNullOrEmpty(question) && View.ViewManager.ShowDialog(
                question,
                "Подтверждение",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) != DialogResult.OK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts each path on its own line followed by a comma, then replaces the final comma and
        /// newline with a period. For a.xls and b.xls the list reads a.xls, newline, b.xls with a
        /// period. Callers pass at least one path.
        /// </summary>
        private static string FormatFilesNotFoundError(string[] notFoundFiles)
        {
            string res = "Не найдены файл(ы): \n";
            foreach (string uri in notFoundFiles) res += uri + ",\n";
            res = res.Remove(res.Length - 2, 2) + '.';
            return res;
        }

        /// <summary>
        /// Select() with no filter returns current rows only, so file rows deleted by a merge are
        /// not checked.
        /// </summary>
        private string[] ValidateFiles()
        {
            List<string> list = new List<string>();
            DataRow[] rows = FilesTable.Select();
            foreach (DataRow row in rows)
            {
                string uri = (string) row[Uri];
                if(!File.Exists(uri))
                    list.Add(uri);
            }

            return list.ToArray();
        }

        /// <summary>
        /// True when no used-sheet row has a null or empty NewName, meaning every sheet read by a
        /// rule is mapped to a sheet of its workbook.
        /// </summary>
        private bool ValidateSheets()
        {
            return UsedSheetsTable.Select(string.Format("ISNULL({0},'') = ''", NewName)).Length == 0;
        }

        /// <summary>
        /// Each key is the load-time Uri of a file row that was deleted because the user chose a
        /// file another row already used. The document with that ID is replaced by the document
        /// carrying the merged Uri.
        /// </summary>
        private void ApplyMerges()
        {
            foreach (string oldUri in _mergedUris.Keys)
            {
                Excel.ExcelSrcDocument docOld =
                    Transformation.GetSrcDocumentList()
                        .OfType<Excel.ExcelSrcDocument>()
                        .Single(d => d.ID == oldUri);

                Excel.ExcelSrcDocument docMerged =
                    Transformation.GetSrcDocumentList()
                        .OfType<Excel.ExcelSrcDocument>()
                        .Single(d => d.ID == _mergedUris[oldUri]);

                Transformation.ReplaceDocument(docOld, docMerged);
            }
        }

        /// <summary>
        /// Словарь: оригинал -> новый объединенный документ.
        /// </summary>
        private Dictionary<string, string> _mergedUris;

        private void ApplyDocumentReplacements()
        {
            foreach (DataRow fileRow in FilesTable.Select())
            {
                // Because RefreshDataSource accepts the loaded rows, Modified here means the user
                // chose another file for the row. Original holds the document ID before the
                // change, and Current holds the chosen path.
                if (fileRow.RowState == DataRowState.Modified)
                {
                    var originalUri = fileRow.Field<string>(Uri, DataRowVersion.Original);
                    var changedUri = fileRow.Field<string>(Uri, DataRowVersion.Current);
                    ReplaceDocument(originalUri, changedUri);
                }
            }
        }

        /// <summary>
        /// The target is the document that already has newUri, or else the first Excel document
        /// with originalUri. The target gets the new file name, and every other Excel document with
        /// originalUri is replaced by it. For example, with A1 and A2 both having ID a.xls and no
        /// document for b.xls, A1 is renamed to b.xls and A2 is replaced by A1. SingleOrDefault
        /// throws if more than one document has newUri.
        /// </summary>
        private void ReplaceDocument(string originalUri, string newUri)
        {
            SrcDocumentList srcDocs = Transformation.GetSrcDocumentList();
            List<Excel.ExcelSrcDocument> originalDocs = srcDocs.OfType<Excel.ExcelSrcDocument>().Where(doc => doc.ID == originalUri).ToList();
            ISrcDocument newSrcDocRef = srcDocs.SingleOrDefault(d => d.ID == newUri) ?? originalDocs.FirstOrDefault();

            if (newSrcDocRef != null)
            {
                newSrcDocRef.ChangeFileName(newUri);
            }

            foreach (ISrcDocument doc in originalDocs.Except(new[] {newSrcDocRef}))
            {
                Transformation.ReplaceDocument(doc, newSrcDocRef);
            }
        }

        private void ApplySheetReplacements()
        {
            DataRow[] filesRows = FilesTable.Select();
            foreach (DataRow fileRow in filesRows)
            {
                ApplySheetReplacements(fileRow);
            }
        }

        /// <summary>
        /// Collects parallel old and new sheet-name lists from the row's used sheets, skipping
        /// sheets left unmapped with a null NewName. Sheets mapped to their own name are included
        /// and rewritten to the same name.
        /// </summary>
        private void ApplySheetReplacements(DataRow fileRow)
        {
            string fileUri = (string) fileRow[Uri];
            DataRow[] childSheets = fileRow.GetChildRows(SheetListRelation);

            var replaceFrom = new List<string>();
            var replaceTo = new List<string>();

            foreach (DataRow sheet in childSheets)
            {
                if (!sheet.IsNull(NewName))
                {
                    replaceFrom.Add((string) sheet[OldName]);
                    replaceTo.Add((string) sheet[NewName]);
                }
            }

            if (replaceFrom.Count > 0)
            {
                ApplySheetReplacements(fileUri, replaceFrom.AsReadOnly(), replaceTo.AsReadOnly());
            }
        }

        private void ApplySheetReplacements(string fileUri, IList<string> replaceFrom, IList<string> replaceTo)
        {
            if (replaceFrom.Count > 0)
            {
                ApplySheetReplacements(Transformation, fileUri, replaceFrom, replaceTo);
            }
        }

        /// <summary>
        /// Walks the rule tree depth first from the Transformation. Only table rules are descended
        /// into, but each child's own source is checked whether or not that child is a table.
        /// </summary>
        private void ApplySheetReplacements(IRule parentRule, string fileUri, IList<string> replaceFrom, IList<string> replaceTo)
        {
            if (!parentRule.IsTable())
            {
                return;
            }

            foreach (var rule in parentRule.Childs)
            {
                ApplySheetReplacements(rule, fileUri, replaceFrom, replaceTo);

                if (rule.Source is Excel.ExcelRuleDataSource && rule.Source.Document.ID == fileUri)
                {
                    ApplySheetReplacements(rule.Source as Excel.ExcelRuleDataSource, replaceFrom, replaceTo);
                }
            }
        }

        /// <summary>
        /// Keeps the range's cells and base cell and swaps only the sheet, using the first matching
        /// OldName. With Sheet1 mapped to Data, a range on Sheet1 from A1 to C10 becomes A1 to C10
        /// on Data.
        /// </summary>
        private void ApplySheetReplacements(Excel.ExcelRuleDataSource excelRuleDataSource, IList<string> replaceFrom, IList<string> replaceTo)
        {
            Excel.ExcelRangeAddress originalAddress = excelRuleDataSource.ExcelRangeAddress;
            if (replaceFrom.Contains(originalAddress.SheetName))
            {
                string replacementSheet = replaceTo[replaceFrom.IndexOf(originalAddress.SheetName)];
                var newAddress = new Excel.ExcelRangeAddress(replacementSheet, originalAddress.TopLeftCellName, originalAddress.BottomRightCellName, originalAddress.BaseCellName);
                excelRuleDataSource.UpdateExcelRange(newAddress);
            }
        }

        /// <summary>
        /// Needs a selected source row; an empty result from the file dialog means the user
        /// cancelled. The chosen path goes through GetUNCPath before it is compared with the Uris
        /// already in the table.
        /// </summary>
        private void View_ChooseFileClicked(object sender, EventArgs e)
        {
            if (View.CurrentFileRow == null)
            {
                return;
            }

            string fileUri = View.ChooseFile("Файлы Excel  (*.xls; *.xlsx)|*.xls; *.xlsx|Все файлы (*.*)|*.*");
            if (string.IsNullOrEmpty(fileUri))
            {
                return;
            }

            fileUri = Excel.ExcelSrcDocument.GetUNCPath(fileUri);

            ChangeExcelDocumentFile(fileUri);
            SetDefaultSheetValues();
        }

        /// <summary>
        /// Points the current file row at newFileUri. If another current row already holds that
        /// Uri, the user must confirm the change. That row's used sheets are then moved onto this
        /// row, the pair is recorded for ApplyMerges, and that row is deleted, because Files.Uri is
        /// the unique parent key of both relations.
        /// </summary>
        private void ChangeExcelDocumentFile(string newFileUri)
        {
            var changedFileRow = View.CurrentFileRow as DataRow;
            // With no current source (a scheme without workbooks) a preset file has no row to go to.
            if (changedFileRow == null)
            {
                return;
            }

            var originalUri = changedFileRow.Field<string>(Uri);
            var newName = Path.GetFileNameWithoutExtension(newFileUri);

            // Quotes in the path are doubled to escape them in the DataTable filter expression.
            // The row being changed is excluded, so re-choosing its own file is not treated as a
            // clash.
            DataRow[] existedFileRows = FilesTable
                .Select("Uri = '" + newFileUri.Replace("'", "''") + "'", "", DataViewRowState.CurrentRows)
                .Where(r => r != changedFileRow).ToArray();
            DataRow existedFileRow = existedFileRows.SingleOrDefault();

            if (existedFileRow != null)
            {
                if (View.ViewManager.ShowDialog("Выбранный файл уже используется в схеме переноса. Продолжить?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                AttachUsedSheetsToChangedFileRow(newFileUri, originalUri);
                // The Original version is the document ID the deleted row had when the DataSet was
                // last accepted, which is the ID ApplyMerges looks up.
                AddMergedUri(existedFileRow.Field<string>(Uri, DataRowVersion.Original), newFileUri);
                // Deleting the row also removes its remaining child rows through the relations'
                // cascade delete, which is why its used sheets are re-owned first.
                existedFileRow.Delete();
            }

            // Changing Uri cascades to this row's child rows. Its old FileSheets rows then carry
            // newFileUri and are cleared by UpdateFileSheets before the new workbook's sheets are
            // added. Name is the file name without extension, e.g. report for C:\data\report.xlsx.
            changedFileRow[Uri] = newFileUri;
            changedFileRow[Name] = newName;
            UpdateFileSheets(FileSheetsTable, newFileUri);

            View.NotifyExcelFileChanged(newFileUri);
        }

        /// <summary>
        /// The used sheets of the existing row of the chosen file are re-owned to the changed row.
        /// Only the first row per OldName survives.
        /// </summary>
        private void AttachUsedSheetsToChangedFileRow(string existingFileUri, string changedFileRowUri)
        {
            // The rows are given the changed row's current Uri, so they satisfy the relation's
            // foreign key and then follow the Uri change the caller makes next.
            DataRow[] usedRows = UsedSheetsTable.Select("OwnerUri = '" + existingFileUri.Replace("'", "''") + "'");
            var lookupGroups = usedRows.GroupBy(r => r.Field<string>(OldName));
            foreach (var lookup in lookupGroups)
            {
                lookup.First()[OwnerUri] = changedFileRowUri;
                lookup.Skip(1).ToList().ForEach(r => r.Delete());
            }
        }

        private void AddMergedUri(string oldUri, string mergedUri)
        {
            // A later merge for the same old Uri overwrites the earlier target.
            _mergedUris[oldUri] = mergedUri;
        }

        /// <summary>
        /// Builds Files(Name, Uri), UsedSheets(OwnerUri, OldName, NewName) and FileSheets(OwnerUri,
        /// Name), and relates Files.Uri to both OwnerUri columns with default constraints. A Uri
        /// must therefore be unique, and child rows follow changes to it.
        /// </summary>
        private void RefreshDataSource()
        {
            _mergedUris = new Dictionary<string, string>();

            DataSet ds = new DataSet();

            var filesTable = new DataTable(FilesTableName);
            filesTable.Columns.Add(Name, typeof(string));
            DataColumn filesTableUriColumn =
                filesTable.Columns.Add(Uri, typeof(string));

            var usedSheetsTable = new DataTable(UsedSheetsTableName);
            DataColumn usedSheetsOwnerUriColumn = usedSheetsTable.Columns.Add(OwnerUri, typeof(string));
            usedSheetsTable.Columns.Add(OldName, typeof(string));
            usedSheetsTable.Columns.Add(NewName, typeof(string));

            var fileSheetsTable = new DataTable(FileSheetsTableName);
            DataColumn fileSheetsOwnerUriColumn = fileSheetsTable.Columns.Add(OwnerUri, typeof(string));
            fileSheetsTable.Columns.Add(Name, typeof(string));

            ds.Tables.AddRange(new [] { filesTable, usedSheetsTable, fileSheetsTable });

            ds.Relations.Add(SheetListRelation, filesTableUriColumn, usedSheetsOwnerUriColumn);
            ds.Relations.Add(FileSheetListRelation, filesTableUriColumn, fileSheetsOwnerUriColumn);

            FillDataSet(ds);

            // Accepting the loaded rows marks them Unchanged. Later edits then become Modified or
            // Deleted rows whose load-time values remain as the Original version, which
            // ApplyDocumentReplacements and AddMergedUri rely on. The defaults set by
            // SetDefaultSheetValues afterwards count as edits.
            ds.AcceptChanges();
            View.DataSource = ds;
            _ds = ds;

            SetDefaultSheetValues();
        }

        /// <summary>
        /// Only Excel source documents are listed. Each used sheet gets a row whose NewName stays
        /// null until SetDefaultSheetValues fills it.
        /// </summary>
        private void FillDataSet(DataSet ds)
        {
            SrcDocumentList srcDocs = Transformation.GetSrcDocumentList();
            foreach (ISrcDocument doc in srcDocs)
            {
                if (doc is Excel.ExcelSrcDocument)
                {
                    AddFile(ds, doc as Excel.ExcelSrcDocument);
                    IEnumerable<string> usedSheetList = GetUsedSheetList(doc);
                    foreach (string sheetName in usedSheetList)
                    {
                        AddSheet(ds.Tables[UsedSheetsTableName], doc.ID, sheetName);
                    }
                }
            }
        }

        private void AddFile(DataSet ds, Excel.ExcelSrcDocument excelDoc)
        {
            AddFile(ds.Tables[FilesTableName], excelDoc);
            AddFileSheets(ds.Tables[FileSheetsTableName], excelDoc);
        }

        private static void AddFile(DataTable filesTable, Excel.ExcelSrcDocument excelDoc)
        {
            DataRow dr = filesTable.NewRow();
            dr[Name] = excelDoc.Name;
            dr[Uri] = excelDoc.ID;
            filesTable.Rows.Add(dr);
        }

        /// <summary>
        /// If the workbook cannot be read, the error is shown and the file is treated as having no
        /// sheets. SetDefaultSheetValues then clears every sheet still at its default, and
        /// ValidateSheets will ask for confirmation.
        /// </summary>
        private void UpdateFileSheets(DataTable filesTable, string excelUri)
        {
            IList<string> sheetNames;

            try
            {
                sheetNames = Excel.ExcelSrcDocument.GetAvailableSheetNames(excelUri);
            }
            catch (Exception exc)
            {
                View.ViewManager.ShowError(exc.Message);
                sheetNames = new List<string>().AsReadOnly();
            }
            
            ClearFileSheets(filesTable, excelUri);
            AddFileSheets(filesTable, sheetNames, excelUri);
        }

        private static void ClearFileSheets(DataTable filesTable, string excelUri)
        {
            DataRow[] sheets = filesTable.Select("OwnerUri = '" + excelUri.Replace("'", "''") + "'");
            foreach (DataRow sheet in sheets)
            {
                sheet.Delete();
            }
        }

        /// <summary>
        /// Used while building the DataSet. An IOException is ignored silently, while other errors
        /// are shown; either way the workbook gets no sheet rows.
        /// </summary>
        private void AddFileSheets(DataTable dataTable, Excel.ExcelSrcDocument excelDoc)
        {
            IList<string> sheetNames;

            try
            {
                sheetNames = new List<string>(excelDoc.GetAvailableSheetNames()).AsReadOnly();
            }
            catch (Exception exc)
            {
                if (!(exc is IOException))
                {
                    View.ViewManager.ShowError(exc.Message);
                }

                sheetNames = new List<string>().AsReadOnly();
            }
            
            string excelUri = excelDoc.ID;

            AddFileSheets(dataTable, sheetNames, excelUri);
        }

        private static void AddFileSheets(DataTable dataTable, IEnumerable<string> sheetNames, string excelUri)
        {
            foreach (string sheetName in sheetNames)
            {
                DataRow dr = dataTable.NewRow();
                dr[OwnerUri] = excelUri;
                dr[Name] = sheetName;
                dataTable.Rows.Add(dr);
            }
        }

        private static void AddSheet(DataTable dataTable, string ownerUri, string sheetName)
        {
            DataRow dr = dataTable.NewRow();
            dr[OwnerUri] = ownerUri;
            dr[OldName] = sheetName;
            dataTable.Rows.Add(dr);
        }

        private IEnumerable<string> GetUsedSheetList(ISrcDocument doc)
        {
            string docId = doc.ID;
            var result = new List<string>();
            FillUsedSheetList(Transformation, docId, result);
            return result;
        }

        /// <summary>
        /// Collects the distinct sheet names of Excel sources that read document docId, in
        /// depth-first order of first use, descending only into table rules.
        /// </summary>
        private static void FillUsedSheetList(IRule parentRule, string docId, IList<string> result)
        {
            if (!parentRule.IsTable())
            {
                return;
            }

            foreach (var rule in parentRule.Childs)
            {
                FillUsedSheetList(rule, docId, result);

                if (rule.Source is Excel.ExcelRuleDataSource && 
                    rule.Source.Document.ID == docId)
                {
                    var shname = (rule.Source as Excel.ExcelRuleDataSource).ExcelRangeAddress.SheetName;
                    if (!result.Contains(shname))
                    {
                        result.Add(shname);
                    }
                }
            }
        }

        private void SetDefaultSheetValues()
        {
            DataRow[] filesRows = FilesTable.Select();
            foreach (DataRow fileRow in filesRows)
            {
                SetDefaultSheetValues(fileRow);
            }
        }

        /// <summary>
        /// Sets a default for each used sheet the user has not remapped: the same name if the
        /// workbook has such a sheet, otherwise null. With used sheets Sheet1 and Totals and a
        /// workbook holding Sheet1 and Data, Sheet1 maps to Sheet1 and Totals to null. A sheet the
        /// user mapped to Data is left as is.
        /// </summary>
        private static void SetDefaultSheetValues(DataRow fileRow)
        {
            IList<string> fileSheets = GetFileSheets(fileRow);
            DataRow[] usedSheetRows = fileRow.GetChildRows(SheetListRelation);

            foreach (DataRow sheet in usedSheetRows)
            {
                if (UsedSheetHasNonDefaultValue(sheet))
                {
                    continue;
                }

                if (fileSheets.Contains((string) sheet[OldName]))
                {
                    sheet[NewName] = sheet[OldName];
                }
                else
                {
                    sheet[NewName] = DBNull.Value;
                }
            }
        }

        private static IList<string> GetFileSheets(DataRow fileRow)
        {
            var result = new List<string>();
            DataRow[] childSheets = fileRow.GetChildRows(FileSheetListRelation);

            foreach (DataRow sheet in childSheets)
            {
                result.Add((string) sheet[Name]);
            }

            return result;
        }

        private static bool UsedSheetHasNonDefaultValue(DataRow usedSheet)
        {
            // A null NewName, or one equal to OldName, counts as default; Equals compares the
            // string values of the two cells.
            return !usedSheet.IsNull(NewName) && !Equals(usedSheet[NewName], usedSheet[OldName]);
        }
    }
}
