/*
 * Runs each entry point of COM.Application the way a calling program does and checks what it
 * returns and which windows it opens. Each test first builds its inputs with Scheme and Book, and
 * some also store a cookie with Cookie. Call then invokes the member on a thread of its own and
 * answers the dialogs from a timer. The Run it returns holds the result string, the windows in the
 * order they opened and the message texts. The source document list in SrcDocumentManager is
 * process-wide state, so the constructor clears it before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Converter2010.COM;
using Converter2010.Core;
using Converter2010.Presenter.Interfaces;
using Xunit;

namespace Converter2010.Tests
{
    /// <summary>
    /// Each IApplication member, called the way a calling program calls it: it creates
    /// Converter2010.COM.Application itself and calls it on its UI thread, with its own window's
    /// handle. The windows that open are answered from a timer on that thread.
    /// </summary>
    public class ApplicationTests
    {
        /// <summary>
        /// Text fragment that each refusal test expects in the one message it collects.
        /// </summary>
        private const string NotRegistered = "не зарегистрировано";

        public ApplicationTests()
        {
            // The source documents are kept process-wide; a calling program's process holds only
            // those of its own schemes, not what the other tests left (e.g. an unparsable one).
            SrcDocumentManager.Documents.Clear();
        }

        [Fact]
        public void StringWithoutSelectionDlgReadsTheGivenWorkbook()
        {
            // The scheme's own book holds records 1 and 2, so getting only record 7 shows the
            // transfer read the workbook passed in.
            string scheme = Scheme(out string book);
            string other = Book(7, "винты");

            var run = Call((app, hwnd) => app.DoTransformToStringWithoutSelectionDlg(hwnd, scheme, other));

            Assert.Empty(run.Windows);
            Assert.Equal(new[] { "7|винты" }, Records(run.Result));
        }

        [Fact]
        public void ModuleWithoutSelectionDlgReportsConvRefusal()
        {
            string scheme = Scheme(out string book);

            // The member returns nothing, so the lambda returns "" to fit the Func that Call
            // takes.
            var run = Call((app, hwnd) => { app.DoTransformToModuleWithoutSelectionDlg(hwnd, scheme, book); return ""; });

            Assert.Equal(new[] { "message: Ошибка при переносе данных" }, run.Windows);
            Assert.Contains(NotRegistered, run.Messages.Single());
        }

        [Fact]
        public void ModuleWithFilePairsRepointsWithoutDialogAndReportsConvRefusal()
        {
            string scheme = Scheme(out string book);
            string other = Book(7, "винты");
            // Each pair maps the scheme's workbook file name to a replacement path; the document
            // list check below shows the replacement was used without asking.
            var pairs = new[,] { { Path.GetFileName(book), other } };

            var run = Call((app, hwnd) => { app.DoTransformToModule(hwnd, scheme, pairs, true); return ""; });

            Assert.Contains(SrcDocumentManager.Documents, d => d.ID == other);
            Assert.Equal(new[] { "message: Ошибка при переносе данных" }, run.Windows);
            Assert.Contains(NotRegistered, run.Messages.Single());
        }

        [Fact]
        public void ModuleWithFilePairsAsksWhenAFileIsMissing()
        {
            string scheme = Scheme(out string book);
            // The replacement path does not exist, so the properties dialog opens; cancelling it
            // ends the call there.
            var pairs = new[,] { { Path.GetFileName(book), book + ".missing.xlsx" } };

            var run = Call((app, hwnd) => { app.DoTransformToModule(hwnd, scheme, pairs, true); return ""; }, cancel: true);

            Assert.Equal(new[] { "properties" }, run.Windows);
        }

        [Fact]
        public void StringWithCookieStopsAtRegistrationCheck()
        {
            // The cookie alone makes DoTransformToString stop at the registration message, return
            // "" and leave PriledorConverter uninitialized.
            string cookie = Cookie(Scheme(out string book), book);

            var run = Call((app, hwnd) => app.DoTransformToString(hwnd, cookie));

            Assert.Equal("", run.Result);
            Assert.Equal(new[] { "message: Проверка регистрации" }, run.Windows);
            Assert.Contains(NotRegistered, run.Messages.Single());
            Assert.False(PriledorConverter.IsInitialized);
        }

        [Fact]
        public void StringWithFilesShowsDialogWithFirstFileAndKeepsChoiceForCookie()
        {
            string scheme = Scheme(out string book);
            string cookie = Cookie(scheme, book);
            string other = Book(7, "винты");
            string[] shown = null;

            // onProperties takes its snapshot before the timer presses OK, so it records what the
            // dialog first showed; of the three paths, only the first appears as the Excel file.
            var run = Call((app, hwnd) => app.DoTransformToString(hwnd, cookie, new[] { other, book, "missing.xlsx" }),
                onProperties: v => shown = new[] { v.TransformationFileName, v.ExcelFileName }.Concat(v.CheckedDocuments().Select(d => d.DocTypeId)).ToArray());

            Assert.Equal(new[] { "properties" }, run.Windows);
            Assert.Equal(new[] { scheme, other, "gcGTD" }, shown);
            Assert.Equal(new[] { "7|винты" }, Records(run.Result));
            // A fresh storage under the same cookie reads back what the dialog's OK saved.
            var storage = new TransformationParamsStorage(cookie);
            storage.Load();
            Assert.Equal(scheme, storage.TransformationFile);
        }

        [Fact]
        public void ModuleWithCookieShowsDialogAndReportsConvRefusal()
        {
            string cookie = Cookie(Scheme(out string book), book);

            var run = Call((app, hwnd) => { app.DoTransformToModule(hwnd, cookie); return ""; });

            Assert.Equal(new[] { "properties", "message: Ошибка при переносе данных" }, run.Windows);
            Assert.Contains(NotRegistered, run.Messages.Single());
        }

        [Fact]
        public void ModuleExPresetsDialogOptions()
        {
            string cookie = Cookie(Scheme(out string book), book);
            bool[] options = null;

            // The three flags reach the dialog in the same order as ConvertToExistent,
            // UpperCaseForAllFields and EveryDocumentInOwnPackage.
            var run = Call((app, hwnd) => { app.DoTransformToModuleEx(hwnd, cookie, true, true, false); return ""; },
                onProperties: v => options = new[] { v.ConvertToExistent, v.UpperCaseForAllFields, v.EveryDocumentInOwnPackage });

            Assert.Equal(new[] { true, true, false }, options);
            Assert.Equal(new[] { "properties", "message: Ошибка при переносе данных" }, run.Windows);
        }

        [Fact]
        public void CancelledDialogTransfersNothing()
        {
            string cookie = Cookie(Scheme(out string book), book);

            // With cancel set, the timer sets DialogResult to Cancel, and the call then returns
            // "".
            var run = Call((app, hwnd) => app.DoTransformToString(hwnd, cookie, new[] { book }), cancel: true);

            Assert.Equal(new[] { "properties" }, run.Windows);
            Assert.Equal("", run.Result);
        }

        /// <summary>A scheme (.cnvtx) carrying A1:B3 of book to /GTD/Goods (number, description).</summary>
        private static string Scheme(out string book)
        {
            book = Book(1, "болты", 2, "гайки");
            var tf = new Transformation();
            Schemes.Goods(tf, book, "A1:B3", "GoodsNumber", "Description");
            // A fresh GUID name in a shared temp folder keeps files from different tests and runs
            // apart.
            string file = Path.Combine(Path.GetTempPath(), "conv2010tests", Guid.NewGuid() + ".cnvtx");
            tf.Save(file, UnbindedRuleShowing.Hide);
            return file;
        }

        /// <summary>A workbook with a header row and up to two records (number, description).</summary>
        private static string Book(int number, string description, int number2 = 0, string description2 = null)
        {
            // Row 1 is the header, so A1:B3 spans the header and up to two records; with one
            // record, row 3 is empty.
            var rows = new List<object[]> { new object[] { "Номер", "Описание" }, new object[] { number, description } };
            if (description2 != null)
                rows.Add(new object[] { number2, description2 });
            return Workbooks.Create(".xlsx", rows.ToArray());
        }

        /// <summary>The test's cookie, whose last transfer was scheme on book.</summary>
        private static string Cookie(string scheme, string book, [CallerMemberName] string test = null)
        {
            // CallerMemberName supplies the calling test's name, so each test stores its
            // parameters under its own cookie.
            string cookie = "Converter2010.Tests." + test;
            new TransformationParamsStorage(cookie).Save(scheme, book);
            return cookie;
        }

        private static string[] Records(string xml)
        {
            // Loads the returned XML so that Schemes.Records can turn each /GTD/Goods element into
            // a "number|description" string, such as "7|винты".
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return Schemes.Records(doc, "/GTD/Goods");
        }

        /// <summary>
        /// Hands what the transfer's worker posts to the calling program's UI thread, as Windows
        /// Forms does in a program with one UI thread. (Mono's own context posts to the first
        /// thread that used Windows Forms in the process, which here is not the caller's.)
        /// </summary>
        private class CallerContext : SynchronizationContext
        {
            /// <summary>
            /// Form owned by the calling thread; BeginInvoke and Invoke queue work onto that
            /// thread's message loop.
            /// </summary>
            private readonly Control _caller;

            public CallerContext(Control caller)
            {
                _caller = caller;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _caller.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _caller.Invoke(d, state);
            }

            /// <summary>
            /// The context holds only the form, so handing out the same instance marshals the same
            /// way a copy would.
            /// </summary>
            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        private class Run
        {
            /// <summary>
            /// The member's return value, or "" for members that return nothing.
            /// </summary>
            public string Result;
            /// <summary>"properties" or "message: caption", in the order they opened.</summary>
            public readonly List<string> Windows = new List<string>();
            /// <summary>
            /// Body text of each message box, in the same order as the "message:" entries.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
        }

        /// <summary>
        /// Calls a new Application on a thread of its own that owns a shown window (the calling
        /// program's), answering the properties dialog with OK (or Cancel) and closing message
        /// boxes; the progress window closes by itself.
        /// </summary>
        private static Run Call(Func<IApplication, long, string> call, bool cancel = false,
            Action<ITransformationPropertiesView> onProperties = null)
        {
            var run = new Run();
            Exception error = null;
            var thread = new Thread(() =>
            {
                // The timer ticks every 100 ms while a window stays open, so this set makes each
                // form handled only once.
                var answered = new HashSet<Form>();
                using (var caller = new Form { Text = "caller", ShowInTaskbar = false })
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                        {
                            // Skips the caller itself, the progress window, which closes on its
                            // own, and forms that are not shown yet.
                            if (form == caller || form is TransformationProgressForm || !form.Visible || !answered.Add(form))
                                continue;
                            var view = form as ITransformationPropertiesView;
                            if (view != null)
                            {
                                run.Windows.Add("properties");
                                if (onProperties != null)
                                    onProperties(view);
                                // Setting DialogResult closes the modal dialog as Cancel; clicking
                                // AcceptButton runs the dialog's own OK handling instead.
                                if (cancel)
                                    form.DialogResult = DialogResult.Cancel;
                                else
                                    ((Button)form.AcceptButton).PerformClick();
                            }
                            else
                            {
                                run.Windows.Add("message: " + form.Text);
                                // A message box keeps its body text in a private msgbox_text
                                // field; a form without that field logs its caption instead.
                                var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                                run.Messages.Add(text != null ? (string)text.GetValue(form) : form.Text);
                                form.Close();
                            }
                        }
                    };
                    caller.Show();
                    timer.Start();
                    // Turning AutoInstall off stops Windows Forms from replacing CallerContext
                    // when the call creates controls; the finally block restores the old setting.
                    bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    SynchronizationContext.SetSynchronizationContext(new CallerContext(caller));
                    try
                    {
                        // The dialogs run nested message loops on this thread, so the timer keeps
                        // ticking while the call blocks.
                        run.Result = call(new COM.Application(), caller.Handle.ToInt64());
                    }
                    catch (Exception ex)
                    {
                        // An exception on this thread would not fail the test, so it is kept and
                        // rethrown on the test thread after Join.
                        error = ex;
                    }
                    finally
                    {
                        WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                    }
                    timer.Stop();
                }
            });
            // As a background thread, a call that hangs cannot keep the test process alive;
            // Windows Forms dialogs and COM calls need an STA thread.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Fails the test if the call has not returned within two minutes, for example when a
            // window was never answered.
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the call did not return");
            if (error != null)
                throw new Exception("the call failed", error);
            return run;
        }
    }
}
