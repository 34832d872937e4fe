/*
 * Lets a host process run an Excel-based transformation, either into the module or into an XML
 * string, with its own window as owner of all dialogs. Most entry points go through the
 * transformation properties dialog: the two private DoTransformTo overloads load the
 * transformation last saved under the caller's cookie, preset the dialog, build
 * TransformationProperties from it and hand them to an IDoTransform strategy. Other entry points
 * skip the dialog, load a given transformation file and point its Excel source documents at
 * caller-supplied paths before running the transfer. In every path a TransformationProgressForm is
 * created over the same Transformation before the transfer starts and is then shown to follow it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Converter2010.Core;
using log4net;

namespace Converter2010.COM
{
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;

    using Converter2010.Presenter;
    using Converter2010.Presenter.Interfaces;

    /// <summary>
    /// Fixed GUID and ProgId for COM registration; with ClassInterfaceType.None no class interface
    /// is generated, so COM clients reach the object only through IApplication.
    /// </summary>
    [Guid("E1FE1223-45C2-4872-9B1E-634FB850E753")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("Converter2010.COM.Application")]
    public class Application : ReferenceCountedObjectBase, IApplication
    {
        /// <summary>
        /// Adapts the raw HWND that COM callers pass as a long to IWin32Window, so WinForms and
        /// DevExpress dialogs can use the host window as their owner.
        /// </summary>
        class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            public IntPtr Handle
            {
                get
                {
                    return _hwnd;
                }
            }

            private IntPtr _hwnd;
        }
        
        public Application()
        {
            Console.WriteLine("SimpleCOMObject constructor.");
                
        }

        ~Application()
        {
            Console.WriteLine("SimpleCOMObject destructor.");
        }

        /// <summary>
        /// The logger is static and private to the outer class, and the nested strategy classes
        /// write through it as well.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Runs a transformation file against one Excel file without the properties dialog and
        /// returns the generated XML. Every Excel source document is redirected to the same
        /// excelFileName, so a transformation with several Excel sources reads all of them from
        /// this one file.
        /// </summary>
        private string DoTransformToString(string transformationFileName, string excelFileName, IWin32Window parentWindow)
        {
            var result = string.Empty;
            log.Info("got _TransformationFileName path = " + transformationFileName);
            log.Info("got _ExcelFileName path = " + excelFileName);

            using (var tf = new Transformation())
            using (var progressForm = new TransformationProgressForm(tf, parentWindow))
            {
                log.Info("Loading transformation");
                // загружаем файл преобразования и загружаем документы из исходного и целевого проекта    
                tf.Load(transformationFileName);
                log.Info("Transformation loaded");
                
                log.Info("Updating xls document in doc objects");
                // Read after tf.Load, which loads the source documents this list then holds;
                // reversing the order would redirect documents of a different transformation.
                var srcDocs = SrcDocumentManager.Documents;
                foreach (var srcDoc in srcDocs)
                {
                    if (srcDoc.DocumentType == SrcDocumentType.Excel)
                    {
                        srcDoc.ChangeFileName(excelFileName);
                    }
                }

                log.Info("Starting xml generation");
                // GetTempFileName already creates an empty file on disk, which is why the finally
                // block must delete it even when the transfer throws.
                var tempFileName = Path.GetTempFileName();
                log.Info("Xml filename: " + tempFileName);
                // The transfer is started before the progress form is shown, and the XML file is
                // read only when that form closes with OK. Otherwise the result stays empty; the
                // file is deleted either way.
                try
                {
                    tf.DoTransferToFile(new TransformationProperties(), tempFileName, true);

                    if (progressForm.ShowForm() == DialogResult.OK)
                    {
                        using (var fs = File.OpenText(tempFileName))
                        {
                            result = fs.ReadToEnd();
                            log.Info("Xml file read");
                        }
                    }
                }
                finally
                {
                    File.Delete(tempFileName);
                    log.Info("Xml file deleted");
                }
            }
            return result;
        }
        
        /// <summary>
        /// Final step after the properties dialog is accepted: it receives the loaded
        /// transformation, the properties built from the dialog and the window to own the progress
        /// form.
        /// </summary>
        private interface IDoTransform
        {
            void DoTransform(Transformation tf, TransformationProperties props, IWin32Window parentWindow);
        }

        /// <summary>
        /// Result stays empty unless the progress form closes with OK, so a cancelled or
        /// unsuccessful run reaches the COM caller as an empty string.
        /// </summary>
        private class DoTransformationToString : IDoTransform
        {
            public string Result = string.Empty;

            public void DoTransform(Transformation tf, TransformationProperties props, IWin32Window parentWindow)
            {
                using (var progressForm = new TransformationProgressForm(tf, parentWindow))
                {
                    log.Info("Starting xml generation");
                    var tempFileName = Path.GetTempFileName();
                    log.Info("Xml filename: " + tempFileName);
                    try
                    {
                        tf.DoTransferToFile(props, tempFileName, true);

                        if (progressForm.ShowForm() == DialogResult.OK)
                        {
                            using (var fs = File.OpenText(tempFileName))
                            {
                                Result = fs.ReadToEnd();
                                log.Info("Xml file read");
                            }
                        }
                    }
                    finally
                    {
                        File.Delete(tempFileName);
                        log.Info("Xml file deleted");
                    }
                }
            }
        }

        /// <summary>
        /// Transfers into the module and shows progress; the form's result is not checked because
        /// nothing is returned to the caller.
        /// </summary>
        private class DoTransformationToModule : IDoTransform
        {
            public void DoTransform(Transformation tf, TransformationProperties props, IWin32Window parentWindow)
            {
                using (var progressForm = new TransformationProgressForm(tf, parentWindow))
                {
                    tf.DoTransferToModule(props, true);

                    progressForm.ShowForm();
                }
            }
        }

        /// <summary>
        /// Возвращает XML строку полученную после преобразования исходного файла EXCEL.
        /// </summary>
        /// <param name="parentHwnd">HWND окна относительно которого будут рисоваться диалоги</param>
        public string DoTransformToString(long parentHwnd, string cookie)
        {
            // A failed initialization is shown to the user in an error box titled as a
            // registration check and is not rethrown.
            try
            {
                PriledorConverter.Initialize();
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(new WindowWrapper(new IntPtr(parentHwnd)), ex.Message, "Проверка регистрации", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // After a failed initialization the caller gets the same empty string as from a
            // cancelled dialog.
            if (!PriledorConverter.IsInitialized)
            {
                return string.Empty;
            }

            var doString = new DoTransformationToString();
            DoTransformTo(
                parentHwnd,
                cookie,
                doString);

            return doString.Result;
        }

        /// <summary>
        /// Only paths that exist on disk are kept, so ["a.xls", "missing.xls"] with just a.xls
        /// present becomes ["a.xls"]. The list is passed even when empty, which still replaces the
        /// dialog's Excel file list; a null array makes the foreach throw.
        /// </summary>
        public string DoTransformToString(long parentHwnd, string cookie, string[] excelFileNames)
        {
            var files = new List<string>();
            foreach (var file in excelFileNames)
            {
                if (File.Exists(file))
                {
                    files.Add(file);
                }
            }

            var doString = new DoTransformationToString();
            DoTransformTo(
                parentHwnd,
                cookie,
                doString,
                null,
                null,
                null,
                files);

            return doString.Result;
        }

        /// <summary>
        /// No presets are given, so the dialog options keep whatever the view starts with.
        /// </summary>
        public void DoTransformToModule(long parentHwnd, string cookie)
        {
            DoTransformTo(
                parentHwnd, 
                cookie, 
                new DoTransformationToModule());
        }

        /// <summary>
        /// The three flags only preset the dialog; the properties actually used are read back from
        /// the view after the dialog closes.
        /// </summary>
        public void DoTransformToModuleEx(
            long parentHwnd,
            string cookie,
            bool toExistentDocument,
            bool upperCaseForAllFields,
            bool everyDocumentIntoOwnPackage)
        {
            DoTransformTo(
                parentHwnd,
                cookie,
                new DoTransformationToModule(),
                toExistentDocument,
                upperCaseForAllFields,
                everyDocumentIntoOwnPackage);
        }

        /// <summary>
        /// Выполнить перенос в модуль "на лету".
        /// </summary>
        public void DoTransformToModule(long parentHwnd, string TransformFileName, string[,] excelFileNames, bool ShowDialogIfSheetOrFileNotFound)
        {
            // excelFileNames is an N×2 table: column 0 holds a file name as recorded in the
            // transformation, column 1 the path to use instead.
            using (var tf = new Transformation())
            {
                var parentWindow = new WindowWrapper(new IntPtr(parentHwnd));
                using (TransformationProgressForm progressForm = new TransformationProgressForm(tf, parentWindow, true))
                {
                    // A missing transformation file ends the call without a message or an
                    // exception.
                    if (File.Exists(TransformFileName))
                    {

                        // загружаем файл преобразования и загружаем документы из исходного и целевого проекта    
                        tf.Load(TransformFileName);


                        // Turns false only when a replacement path from column 1 does not exist;
                        // documents without a matching row keep their original path unchecked.
                        bool isAllSheetAndFilesIsCorrect = true;
                        var srcDocs = SrcDocumentManager.Documents;
                        foreach (var srcDoc in srcDocs)
                        {
                            if (srcDoc.DocumentType == SrcDocumentType.Excel)
                            {
                                // The first row whose column 0 matches the file-name part of
                                // srcDoc.ID wins. For example, ID "C:\old\data.xls" gives
                                // "data.xls"; the row ["data.xls", "D:\new\data.xls"] matches, the
                                // IDs differ, so the document is redirected to D:\new\data.xls and
                                // its existence is tested.
                                for (int i = 0; i < excelFileNames.GetLength(0); i++)
                                {
                                    string fileName = Path.GetFileName(srcDoc.ID);
                                    // Both sides are bare names here, so CompareTwoFilenames
                                    // resolves them against the same current directory and in
                                    // effect compares only the names.
                                    if (CompareTwoFilenames(fileName, excelFileNames[i, 0]))
                                    {
                                        if (CompareTwoFilenames(srcDoc.ID, excelFileNames[i, 1]))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            srcDoc.ChangeFileName(excelFileNames[i, 1]);
                                            if (!File.Exists(excelFileNames[i, 1]))
                                            {
                                                isAllSheetAndFilesIsCorrect = false;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }


                        // With a missing replacement file and the caller's consent, the user fixes
                        // things in the properties dialog; no storage is passed, so nothing is
                        // saved under a cookie.
                        if (!isAllSheetAndFilesIsCorrect && ShowDialogIfSheetOrFileNotFound == true)
                        {
                            var viewManager = new ViewManager(parentWindow);

                            viewManager.RegisterView<ITransformationPropertiesForm, TransformationPropertiesForm>();
                            var transformationPropertiesForm = viewManager.CreateView<ITransformationPropertiesForm>(PresenterParam.From(tf));

                            DoTransformTo(
                                viewManager,
                                transformationPropertiesForm,
                                new DoTransformationToModule(),
                                tf,
                                null);
                        }
                        else
                        {
                            // Reached when everything was found or the caller declined the dialog,
                            // so a transfer can start even with a missing replacement file.
                            tf.DoTransferToModule(new TransformationProperties(), true);
                            if (progressForm.ShowForm() == DialogResult.OK)
                            {
                                log.Info("Transformation finished");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both paths are expanded with GetFullPath and compared case-insensitively with trailing
        /// backslashes removed, so "C:\Data\" equals "c:\data".
        /// </summary>
        private bool CompareTwoFilenames(string filename1, string filename2)
        {
            if (String.Compare(Path.GetFullPath(filename1).TrimEnd('\\'), Path.GetFullPath(filename2).TrimEnd('\\'),
                               StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dialog-driven path. Each null option means leave the view's own value, and a null
        /// excelFileNames leaves the view's Excel file list untouched.
        /// </summary>
        private void DoTransformTo(
            long parentHwnd,
            string cookie,
            IDoTransform doTransform,
            bool? toExistentDocument = null,
            bool? upperCaseForAllFields = null,
            bool? everyDocumentIntoOwnPackage = null,
            List<string> excelFileNames = null)
        {
            using (var tf = new Transformation())
            {
                var storage = new TransformationParamsStorage(cookie);
                storage.Load();
                // The saved transformation is loaded only if it is named, exists and passes
                // IsValidCnvtxFile; otherwise tf stays empty and the dialog starts without one.
                if (!string.IsNullOrEmpty(storage.TransformationFile) &&
                    File.Exists(storage.TransformationFile) &&
                    Transformation.IsValidCnvtxFile(storage.TransformationFile))
                {
                    tf.Load(storage.TransformationFile);
                }

                IWin32Window parentWindow = new WindowWrapper(new IntPtr(parentHwnd));
                var viewManager = new ViewManager(parentWindow);

                viewManager.RegisterView<ITransformationPropertiesForm, TransformationPropertiesForm>();
                var transformationPropertiesForm = viewManager.CreateView<ITransformationPropertiesForm>(PresenterParam.From(tf));

                // Shows the transformation file name box so the user can choose the transformation
                // in this dialog.
                transformationPropertiesForm.TransformationPropertiesView.TransformationFileNameTextBoxVisible = true;

                if (excelFileNames != null)
                {
                    transformationPropertiesForm.TransformationPropertiesView.ExcelFileNames = excelFileNames;
                }

                if (toExistentDocument.HasValue)
                {
                    transformationPropertiesForm.TransformationPropertiesView.ConvertToExistent = toExistentDocument.Value;
                }

                if (upperCaseForAllFields.HasValue)
                {
                    transformationPropertiesForm.TransformationPropertiesView.UpperCaseForAllFields = upperCaseForAllFields.Value;
                }

                if (everyDocumentIntoOwnPackage.HasValue)
                {
                    transformationPropertiesForm.TransformationPropertiesView.EveryDocumentInOwnPackage = everyDocumentIntoOwnPackage.Value;
                }

                DoTransformTo(
                    viewManager,
                    transformationPropertiesForm,
                    doTransform,
                    tf,
                    storage);
            }
        }

        /// <summary>
        /// Shared by every dialog path: a cancelled dialog does nothing and shows nothing, and OK
        /// with no checked documents only shows a message.
        /// </summary>
        private void DoTransformTo(
            ViewManager viewManager, 
            ITransformationPropertiesForm propertiesForm,
            IDoTransform doTransform,            
            Transformation tf,
            TransformationParamsStorage transformationParamsStorage)
        {
            if (viewManager.ShowViewDialog(propertiesForm) == Presenter.UiTypeWrappers.DialogResult.OK)
            {
                if (propertiesForm.TransformationPropertiesView.CheckedDocuments().Any())
                {
                    // Every option is copied from the view after the dialog closes, so the user's
                    // final choices override any presets.
                    var props = new TransformationProperties();
                    props.ToExistentDocument = propertiesForm.TransformationPropertiesView.ConvertToExistent;
                    props.EveryDocumentIntoOwnPackage =
                        propertiesForm.TransformationPropertiesView.EveryDocumentInOwnPackage;
                    props.UpperCaseForAllFields = propertiesForm.TransformationPropertiesView.UpperCaseForAllFields;
                    props.FromMultipleSheets = propertiesForm.TransformationPropertiesView.FromMultipleSheets;
                    props.SelectedSheets = propertiesForm.TransformationPropertiesView.SelectedSheets;

                    // Only the documents checked in the dialog take part in the transfer.
                    foreach (var doc in propertiesForm.TransformationPropertiesView.CheckedDocuments())
                        props.DocumentFilter.Add(doc);

                    doTransform.DoTransform(tf, props, viewManager.Owner);

                    // Storage is null for the on-the-fly module transfer, so that path never
                    // overwrites the names saved under a cookie.
                    if (transformationParamsStorage != null)
                    {
                        // Saved only after the strategy returns; an exception from the transfer
                        // propagates and leaves the previously stored names in place.
                        transformationParamsStorage.Save(
                        propertiesForm.TransformationPropertiesView.TransformationFileName,
                        propertiesForm.TransformationPropertiesView.ExcelFileName);
                    }
                }
                else
                {
                    viewManager.ShowMessage("Не выбран ни один документ для переноса.");
                }
            }
        }

        /// <summary>
        /// Module counterpart of the private DoTransformToString: every Excel source document is
        /// redirected to the single excelFileName and nothing is returned.
        /// </summary>
        private void DoTransformToModule(string transformationFileName, string excelFileName, IWin32Window parentWindow)
        {
            log.Info("got _TransformationFileName path = " + transformationFileName);
            log.Info("got _ExcelFileName path = " + excelFileName);
            using (Transformation tf = new Transformation())
            using (TransformationProgressForm progressForm = new TransformationProgressForm(tf, parentWindow))
            {
                // загружаем файл преобразования и загружаем документы из исходного и целевого проекта    
                log.Info("Loading transformation");
                tf.Load(transformationFileName);
                log.Info("Transformation loaded");
                log.Info("Updating xls document in doc objects");
                var srcDocs = SrcDocumentManager.Documents;
                foreach (var srcDoc in srcDocs)
                {
                    if (srcDoc.DocumentType == SrcDocumentType.Excel)
                    {
                        srcDoc.ChangeFileName(excelFileName);
                    }
                }
                log.Info("Starting transformation");
                tf.DoTransferToModule(new TransformationProperties(), true);

                if (progressForm.ShowForm() == DialogResult.OK)
                {
                    log.Info("Transformation finished");
                }
            }
        }

        /// <summary>
        /// Any exception is logged and then rethrown with its original stack, so it still reaches
        /// the COM caller.
        /// </summary>
        public string DoTransformToStringWithoutSelectionDlg(long parentHwnd, string TransformFileName, string excelFileName)
        {
            try
            {
                IWin32Window parentWindow = new WindowWrapper(new IntPtr(parentHwnd));
                return DoTransformToString(TransformFileName, excelFileName, parentWindow);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Same log-and-rethrow wrapping as the string variant, around the module transfer.
        /// </summary>
        public void DoTransformToModuleWithoutSelectionDlg(long parentHwnd, string TransformFileName, string excelFileName)
        {
            try
            {
                IWin32Window parentWindow = new WindowWrapper(new IntPtr(parentHwnd));
                DoTransformToModule(TransformFileName, excelFileName, parentWindow);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
        }
    }
}
