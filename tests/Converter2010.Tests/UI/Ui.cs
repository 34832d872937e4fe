using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Tests
{
    /// <summary>
    /// Screens opened by the tests as the main window opens them, on a thread of their own.
    /// </summary>
    internal static class Ui
    {
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new TargetInvocationException(error.Message, error);
        }

        /// <summary>
        /// Creates the view through the view manager (as MainForm does) and shows it, which makes its
        /// presenter.
        /// </summary>
        public static TView Open<TView>(PresenterParam[] presenterParams) where TView : IView
        {
            var viewManager = new ViewManager(null);
            ViewRegistrationHelper.RegisterViews(viewManager);
            var view = viewManager.CreateView<TView>(presenterParams);
            ((Form)(object)view).Show();
            Application.DoEvents();
            return view;
        }

        /// <summary>
        /// The first dialog of type T that opens from now on is handed to onShown (it is left to close it);
        /// a failure there closes the dialog and is thrown by Rethrow.
        /// </summary>
        public static Action WhenShown<T>(Action<T> onShown) where T : Form
        {
            Exception error = null;
            var open = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !open.Contains(f));
                if (form == null)
                    return;
                timer.Stop();
                try { onShown(form); }
                catch (Exception exception) { error = exception; form.DialogResult = DialogResult.Cancel; }
            };
            timer.Start();
            return () => { timer.Dispose(); if (error != null) throw new TargetInvocationException(error.Message, error); };
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    
        /// <summary>The "Link" data object that Excel puts on the clipboard for a copied range.</summary>
        public static DataObject ExcelLink(string workbook, string sheet, string r1c1Range)
        {
            string link = "Excel\0" + System.IO.Path.GetDirectoryName(workbook) + "/[" + System.IO.Path.GetFileName(workbook) + "]" + sheet + "\0" + r1c1Range + "\0\0";
            var data = new DataObject();
            data.SetData("Link", new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(link)));
            return data;
        }
    }
}
