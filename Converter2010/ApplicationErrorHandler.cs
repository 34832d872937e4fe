/*
 * Reports an exception by logging it through log4net, passing its message to logger and then
 * showing a modal error box. The constructor is private, so the static HandleError methods are the
 * only way to build an instance, and each call creates a new handler for one exception.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraEditors;
using log4net;

namespace Converter2010 {
    public class ApplicationErrorHandler {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        readonly IWin32Window _parentWindow;
        readonly Exception _exception;


        public static void HandleError(Exception e) {
            HandleError(null, e);
        }

        /// <summary>
        /// The box is owned by parentWindow when one is given; the one-argument overload passes
        /// null and so shows an unowned box.
        /// </summary>
        public static void HandleError(IWin32Window parentWindow, Exception e) {
            log.Error("Application Error", e);
            logger.AddMessage(e.Message, LogMessageType.ErrorMessage, LogMessageCreater.Program);
            var errorHandler = new ApplicationErrorHandler(parentWindow, e);
            errorHandler.ShowErrorMessage();
        }

        ApplicationErrorHandler(IWin32Window parentWindow, Exception exception) {
            _parentWindow = parentWindow;
            _exception = exception;
        }

        public void ShowErrorMessage() {
            if(IsExcelInteropMissingError()) {
                ShowMessageAboutExcelInterop();
                return;
            }
            ShowDefaultMessage();
        }

        bool IsExcelInteropMissingError() {
            // Matches exact types only: a TargetInvocationException whose inner exception is a
            // FileNotFoundException naming the Excel interop assembly; subclasses do not match.
            return _exception.GetType() == typeof(TargetInvocationException) &&
                   _exception.InnerException.GetType() == typeof(FileNotFoundException) &&
                   _exception.InnerException.Message.Contains("Microsoft.Office.Interop.Excel");
        }

        void ShowMessageAboutExcelInterop() {
            ShowErrorMessage("Произошла ошибка при открытии Excel.\n Возможная причина: не установлен компонент \"Поддержка программирования .Net\" из пакета Microsoft Office.");
        }

        void ShowDefaultMessage() {
            ShowErrorMessage(_exception.Message);
        }

        void ShowErrorMessage(string message) {
            if(_parentWindow != null) {
                XtraMessageBox.Show(_parentWindow, message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                XtraMessageBox.Show(message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
