/*
 * Asks the user for a transformation file and an Excel file through a parameters form, runs the
 * transfer into the module and stores the chosen values under a cookie. The storage object shares
 * the form: Load runs before the form is shown, and Save, called without arguments, runs only
 * after a confirmed form and a transfer that did not throw.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Converter2010.Core;
using log4net;

namespace Converter2010.COM
{
    /// <summary>
    /// Owns the parameters form and must be disposed to release it.
    /// </summary>
    internal class TransferExecutor : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IWin32Window _parentWindow;
        private readonly TransformationParamsForm _transformationParamsForm;
        private readonly TransformationParamsStorage _transformationParamsStorage;

        class WindowWrapper : IWin32Window
        {
            #region IWin32Window Members

            public WindowWrapper(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }

            #endregion
        }

        public TransferExecutor(long parentHwnd, string cookie)
        {
            _parentWindow = new WindowWrapper(new IntPtr(parentHwnd));
            _transformationParamsForm = new TransformationParamsForm(_parentWindow);
            // The storage is built around the form, which is how Load and the argument-less Save
            // reach the form's file names.
            _transformationParamsStorage = new TransformationParamsStorage(cookie, _transformationParamsForm);
        }

        public void DoTransformToModule()
        {
            // A cancelled form skips both the transfer and the save.
            if (RequestTransferParams())
            {
                DoTransformToModuleInner();

                SaveTransferParams();
            }
        }

        private bool RequestTransferParams()
        {
            _transformationParamsStorage.Load();

            return _transformationParamsForm.ShowForm() == DialogResult.OK;
        }

        private void SaveTransferParams()
        {
            _transformationParamsStorage.Save();
        }

        private void DoTransformToModuleInner()
        {
            log.Info("got _TransformationFileName path = " + _transformationParamsForm.TransformationFileName);
            log.Info("got _ExcelFileName path = " + _transformationParamsForm.ExcelFileName);
            using (Transformation tf = new Transformation())
            using (TransformationProgressForm progressForm = new TransformationProgressForm(tf, _parentWindow))
            {
                // загружаем файл преобразования и загружаем документы из исходного и целевого проекта    
                log.Info("Loading transformation");
                tf.Load(_transformationParamsForm.TransformationFileName);
                log.Info("Transformation loaded");
                log.Info("Updating xls document in doc objects");
                // Source documents come from this transformation's own list, and every Excel
                // document is redirected to the one Excel file chosen in the form.
                var srcDocs = tf.GetSrcDocumentList();
                foreach (var srcDoc in srcDocs)
                {
                    if (srcDoc.DocumentType == SrcDocumentType.Excel)
                    {
                        srcDoc.ChangeFileName(_transformationParamsForm.ExcelFileName);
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

        #region IDisposable Members

        /// <summary>
        /// Only the parameters form is disposed; the storage and window wrapper hold nothing to
        /// release here.
        /// </summary>
        public void Dispose()
        {
            if (_transformationParamsForm != null)
            {
                _transformationParamsForm.Dispose();
            }
        }

        #endregion
    }
}
