/*
 * Shows the program's log as a read-only tree list and lets the user copy, open in Notepad, clear,
 * select and filter its rows. Each row has an icon, a time, a source and the text. Messages arrive
 * through the logger's OnNewMessage event, possibly from other threads. NewLogMessage marshals
 * each one onto the control's thread, where AddLogMessage appends it as a row, and the
 * subscription is dropped when the handle is destroyed. A hidden creator column keeps each row's
 * LogMessageCreater for the Show submenu filters. Each node also keeps its LogMessageType for
 * HasErrorMessages.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Converter2010.Core;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils;

namespace Converter2010
{
    public partial class LogView : DevExpress.XtraEditors.XtraUserControl
    {
        public LogView()
        {
            InitializeComponent();
            // The window is made now, on the thread that creates the view and runs its message
            // loop, so that messages raised on other threads are invoked there.
            CreateHandle();
            // Subscribing only after CreateHandle means the first incoming message already has a
            // window to invoke on.
            AttachEvents();
        }

        void AttachEvents()
        {
            logger.OnNewMessage += NewLogMessage;
            HandleDestroyed += LogView_HandleDestroyed;
        }

        void NewLogMessage(object sender, LogMessageEventArgs e)
        {
            // Invoke needs a window handle; the constructor has made it on the view's own thread.
            if (!IsHandleCreated)
               CreateHandle();
                
            // Invoke is synchronous, so the logging thread waits until the row is added; the time
            // is taken inside the lambda, on the control's thread.
            Invoke(new MethodInvoker(() =>
            {
                AddLogMessage(DateTime.Now.ToString("HH:mm:ss"), e.CreaterOfMessage, e.TypeOfMessage, e.Message);
            }));
        }
       
        /// <summary>
        /// Appends one top-level row, selects it and scrolls; used both for live logger messages
        /// and for lines parsed from the log file.
        /// </summary>
        private void AddLogMessage(string time, LogMessageCreater messageCreater, LogMessageType messageType, string message)
        {
            // An unlisted creator value leaves the source column empty rather than failing.
            string creater = "";

            switch (messageCreater)
            {
                case LogMessageCreater.Program: creater = "QUADEVAN Конвертер"; break;
                case LogMessageCreater.ConverterLog: creater = "converter.log"; break;
                case LogMessageCreater.ConvDllLog: creater = "log.log"; break;
                case LogMessageCreater.DocTransfer: creater = "Перенос данных"; break;
            }

            int picture = GetMessagePicture(messageType);
            
            // The value order follows the column order set up in InitializeComponent: icon index,
            // time, source text, message, and the raw enum in the hidden creator column that the
            // filter conditions match on.
            var node = logTreeList.AppendNode(new object[] { picture, time, creater, message, messageCreater }, null);
            var logTreeListNode = node as LogTreeListNode;
            // The type is kept on the node because the icon column holds only an image index, and
            // HasErrorMessages reads this property.
            logTreeListNode.TypeOfMessage = messageType;

            logTreeList.Selection.Clear();
            logTreeList.Selection.Add(node);
            // Scrolls down one row per appended message so the newest rows stay in view.
            logTreeList.TopVisibleNodeIndex += 1;
        }

        /// <summary>
        /// The returned index picks the item with the same value in repositoryItemImageComboBox1,
        /// which shows image 0, 1 or 2 of imageCollection1, so the numbers must stay in step with
        /// that item list.
        /// </summary>
        private int GetMessagePicture(LogMessageType messageType)
        {
            switch (messageType)
            {
                case LogMessageType.ErrorMessage: return 0;
                case LogMessageType.SimpleMessage: return 1;
                case LogMessageType.WarningMessage: return 2;
                default: throw new ArgumentException("messageType");
            }
        }

        private void menuItemToClipboard_Click(object sender, EventArgs e)
        {
            // The text goes through the static field because the thread entry point takes no
            // argument; it is built here, on the control's thread, before the thread starts.
            _logText = CreateLogTextForClipboard();

            Thread thread = new Thread(LogToClipboard);
            // Clipboard calls need a single-threaded apartment, so a separate STA thread does the
            // copy.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
        
        static void LogToClipboard()
        {
            try
            {
                Clipboard.Clear();
                Clipboard.SetText(_logText, TextDataFormat.UnicodeText);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {

            }
            catch (Exception ex)
            {
                ApplicationErrorHandler.HandleError(ex);
            }
        }

        /// <summary>
        /// Joins time, source and message of each selected row, for example "12:03:45 - log.log -
        /// Started\r\n"; with no selection the result is an empty string.
        /// </summary>
        private string CreateLogTextForClipboard()
        {
            string sTextForClipboard = "";
            
            foreach (TreeListNode node in logTreeList.Selection)
                sTextForClipboard += node.GetDisplayText(logTreeList.Columns[1]) + " - " +
                                     node.GetDisplayText(logTreeList.Columns[2]) + " - " +
                                     node.GetDisplayText(logTreeList.Columns[3]) + "\r\n";

            return sTextForClipboard;
        }

         private void menuItemToNotepad_Click(object sender, EventArgs e)
        {
            string str = CreateLogTextForClipboard();
            try
            {
                using (Process proc = new Process())
                {
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.FileName = "Notepad.exe";
                    proc.StartInfo.CreateNoWindow = true;
                    proc.Start();
                    // Waiting for input idle lets Notepad create its main window before its child
                    // "Edit" control is looked up.
                    proc.WaitForInputIdle();
                    IntPtr ptrEdit = FindWindowEx(proc.MainWindowHandle, IntPtr.Zero, "Edit", null);
                    // 0x0C is WM_SETTEXT, which replaces the Edit control's whole text with the
                    // selected rows; disposing the Process object does not close Notepad.
                    SendMessage(ptrEdit, 0x0C, 0, str);
                }
            }
            catch (Exception exp)
            {
                ApplicationErrorHandler.HandleError(exp);
            }
          }

        private void menuItemOpenLog_Click(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            // DoEvents lets the wait cursor appear before the file is read on this thread.
            Application.DoEvents();

            try
            {
                string logFilePath = LogFileControler.GetLogFile();
                if (File.Exists(logFilePath))
                {
                    // The existing rows are cleared only when the file exists, so the view then
                    // shows just the file's contents.
                    logTreeList.Nodes.Clear();
                    using (StreamReader reader = new StreamReader(logFilePath, Encoding.Default))
                    {
                        string line;

                        while ((line = reader.ReadLine()) != null)
                        {
                            try
                            {
                                // For a line such as "12:03:45 1 Started", the patterns match the
                                // time "12:03:45", the text "Started" from the first Latin or
                                // Cyrillic letter on, and " 1", a digit after whitespace, which is
                                // trimmed and cast to LogMessageCreater.
                                string dateTime = LogFileControler.GetMatch(line, "([0-2][0-9]):([0-5][0-9]):([0-5][0-9])");
                                string message = LogFileControler.GetMatch(line, "([а-яА-Яa-zA-Z].*)");
                                string messageCreater = LogFileControler.GetMatch(line, @"(\s[0-9])");
                                messageCreater = messageCreater.Trim();
                                LogMessageCreater loggerCreater = (LogMessageCreater)Convert.ToInt32(messageCreater);

                                AddLogMessage(dateTime,
                                              loggerCreater,
                                              LogMessageType.SimpleMessage,
                                              message);
                            }
                            catch
                            {
                                // Any exception while parsing a line adds an error row stamped
                                // with the current time, and reading goes on with the next line.
                                AddLogMessage(DateTime.Now.ToString("HH:mm:ss"),
                                              LogMessageCreater.Program,
                                              LogMessageType.ErrorMessage,
                                              "Ошибка чтения log-файла");
                                continue;
                            }
                        }
                        reader.Close();
                    }
                }

                // File.Delete does nothing when the file is missing, so this runs whether or not
                // the file was read.
                File.Delete(logFilePath);
            }
            finally
            {
                UseWaitCursor = false;
                Application.DoEvents();
            }
        }

        private void menuItemClear_Click(object sender, EventArgs e)
        {
            logTreeList.Nodes.Clear();
        }

        private void menuItemSelectAll_Click(object sender, EventArgs e)
        {
            logTreeList.Selection.Clear();
            foreach (TreeListNode node in logTreeList.Nodes)
                logTreeList.Selection.Add(node);
        }

        private void menuItemShowFilteringLog_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            menuItem.Checked = !menuItem.Checked;

            SetFilterForLog();
        }

        private void SetFilterForLog()
        {
            logTreeList.FilterConditions.Clear();
            AddFilterConditionForLog(menuItemShowConverterMessage, LogMessageCreater.Program);
            AddFilterConditionForLog(menuItemShowTransferMessage, LogMessageCreater.DocTransfer);
            AddFilterConditionForLog(menuItemShowConverterLogMessage, LogMessageCreater.ConverterLog);
            AddFilterConditionForLog(menuItemShowConvDllLogMessage, LogMessageCreater.ConvDllLog);

        }

        private void AddFilterConditionForLog(ToolStripMenuItem menuItem, LogMessageCreater messageCreater)
        {
            FilterCondition condition = GetFilterCondition(menuItem, messageCreater);
            if (condition != null)
                logTreeList.FilterConditions.Add(condition);

        }

        /// <summary>
        /// Only an unchecked source yields a condition, matched against the hidden creator column;
        /// SetFilterForLog clears the list first, so the conditions always match the current check
        /// marks.
        /// </summary>
        private FilterCondition GetFilterCondition(ToolStripMenuItem menuItem, LogMessageCreater messageCreater)
        {
            if (!menuItem.Checked)
                return new FilterCondition(FilterConditionEnum.Equal, tlColumnCreater, messageCreater);

            return null;
        }

        void LogView_HandleDestroyed(object sender, EventArgs e)
        {
            // Unsubscribing stops the logger from invoking into a control whose window no longer
            // exists.
            logger.OnNewMessage -= NewLogMessage;
        }

        /// <summary>
        /// Returns true at the first error or warning row; all rows are top-level because
        /// AddLogMessage appends them with no parent.
        /// </summary>
        public bool HasErrorMessages()
        {
            foreach (LogTreeListNode node in logTreeList.Nodes)
            {
                if ((node.TypeOfMessage == LogMessageType.ErrorMessage) ||
                    (node.TypeOfMessage == LogMessageType.WarningMessage))
                    return true;
            }
            return false;
        }
    }
}
