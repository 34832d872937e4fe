/*
 * Entry point of the lite program: routes UI-thread exceptions to ApplicationErrorHandler, checks
 * the log files, configures log4net, then runs MainFormLite until it closes and finally detaches
 * the handler.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Converter2010
{
    /// <summary>
    /// The start of the data-binding screen's own program (ConverterLite.exe), set up as Program.Main.
    /// </summary>
    internal static class ProgramLite
    {
        [STAThread]
        static void Main()
        {
            // CatchException sends UI-thread exceptions to the ThreadException handler instead of
            // ending the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            ThreadExceptionEventHandler handler = (sender, e) => ApplicationErrorHandler.HandleError(e.Exception);
            Application.ThreadException += handler;

            LogFileControler.CheckLogFiles();
            log4net.Config.XmlConfigurator.Configure();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new MainFormLite());

            Application.ThreadException -= handler;
        }
    }
}
