/*
 * Starts the desktop converter by routing UI-thread exceptions to a shared error handler, loading
 * libraries and showing a splash screen while logging and the main form are set up. It then opens
 * any .cnvtx files given on the command line and runs the message loop. The exception handler is
 * attached first and detached only after the loop ends.
 */
using System;
using System.Windows.Forms;
using Priledor;
using System.Threading;

namespace Converter2010
{
    internal static class Program
    {
        /// <summary>
        /// Used only to record failures while opening command-line files.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // fuegt die Abarbeitung der Uncatched Fehler hinzu
            Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
            ThreadExceptionEventHandler threadExceptionHandler = new ThreadExceptionHandler().ApplicationThreadException;
            Application.ThreadException += threadExceptionHandler;
            

            Priledor.Utils.LoadDlls();

            // The splash stays up through log-file checks, logging setup and form construction,
            // and is hidden right after the form exists.
            PriledorTools.SplashShow(Application.ProductName, 1u, 0);

            LogFileControler.CheckLogFiles();
            log4net.Config.XmlConfigurator.Configure();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm f = new MainForm();
            PriledorTools.SplashHide();
            // Files are opened before Application.Run, so they are loaded before the form first
            // appears.
            OpenFileFromArgs(args, f);

            Application.Run(f);

            GC.GetTotalMemory(true);

            // entfernt die Abarbeitung der Uncatched Fehler beim Beenden
            Application.ThreadException -= threadExceptionHandler;
        }

        private static void OpenFileFromArgs(string[] args, MainForm form)
        {
            // One failing argument ends the loop, so later files are skipped; the error is logged,
            // not shown.
            try
            {
                foreach (string arg in args)
                {
                    // Matches existing paths whose extension is .cnvtx in any case, e.g.
                    // "Data.CNVTX"; other arguments are ignored.
                    if (System.IO.File.Exists(arg) && System.IO.Path.GetExtension(arg).ToLower() == ".cnvtx")
                    {
                        form.OpenFile(arg);
                    }
                }
            }
            catch (Exception exp)
            {
                log.Error("OpenFileFromArgs", exp);
            }
        }

        private class ThreadExceptionHandler
        {
            //---------------------------------------------------------------------
            public void ApplicationThreadException(
                    object sender,
                    ThreadExceptionEventArgs e)
            {
                // Because CatchException mode is set, UI-thread exceptions arrive here instead of
                // ending the process directly.
                ApplicationErrorHandler.HandleError(e.Exception);

            }
        }
    }
}
