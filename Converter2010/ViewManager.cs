/*
 * Maps view interfaces to Windows Forms classes and creates, shows and runs them as dialogs owned
 * by one parent window, and routes message boxes through ViewHelper. RegisterView must run for an
 * interface before CreateView is called for it. The mapping is static, so every ViewManager
 * instance shares it, and registering the same interface again replaces the earlier form type.
 * CreateView builds the form through its parameterless constructor and hands it the presenter
 * parameters and the interface's full name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using Converter2010.Presenter.UiTypeWrappers;
using Converter2010.Utils;
using DialogResult = Converter2010.Presenter.UiTypeWrappers.DialogResult;
using MessageBoxButtons = Converter2010.Presenter.UiTypeWrappers.MessageBoxButtons;
using MessageBoxIcon = Converter2010.Presenter.UiTypeWrappers.MessageBoxIcon;

namespace Converter2010
{
    public class ViewManager : IViewManager
    {
        /// <summary>
        /// Static, so registrations made through any instance apply to all instances.
        /// </summary>
        private static readonly Dictionary<Type, Type> _registeredViews = new Dictionary<Type, Type>();

        private readonly IWin32Window _owner;

        public ViewManager(IWin32Window owner)
        {
            _owner = owner;
        }

        public IWin32Window Owner
        {
            get { return _owner; }
        }

        public void RegisterView<TView, TForm>()
            where TView : IView
            where TForm : FormViewBase, TView
        {
            _registeredViews[typeof (TView)] = typeof (TForm);
        }

        private Type GetRegisteredViewType<TView>()
        {
            if (!_registeredViews.ContainsKey(typeof (TView)))
            {
                // An unregistered interface fails here with ArgumentException before any form is
                // created.
                throw new ArgumentException("View " + typeof (TView) + " is not registered.");
            }

            return _registeredViews[typeof (TView)];
        }

        public TView CreateView<TView>()
            where TView : IView
        {
            return CreateView<TView>(new PresenterParam[0]);
        }

        public TView CreateView<TView>(PresenterParam[] presenterParams)
            where TView : IView
        {
            var viewType = GetRegisteredViewType<TView>();

            // The form type needs a public parameterless constructor. The constraints on
            // RegisterView ensure the instance is both TView and FormViewBase.
            TView view = (TView) Activator.CreateInstance(viewType);
            (view as FormViewBase).PresenterParams = presenterParams;
            (view as FormViewBase).ViewName = typeof(TView).FullName;
            // ViewName is the interface's full name, for example "A.B.IFoo" for interface IFoo in
            // namespace A.B.
            return view;
        }

        /// <summary>
        /// Shows the form modelessly and returns at once, with _owner as its owner window.
        /// </summary>
        public void ShowView<TView>(TView view) where TView : IView
        {
            (view as FormViewBase).Show(_owner);
        }

        public DialogResult ShowViewDialog<TView>(TView view) where TView : IView
        {
            // ShowDialog blocks until the form closes. The Windows Forms result is converted to
            // the presenter-layer DialogResult that callers receive.
            return DialogResultConverter.Convert((view as FormViewBase).ShowDialog(_owner));
        }

        /// <summary>
        /// Virtual, so a subclass can replace how messages and errors are shown.
        /// </summary>
        public virtual void ShowMessage(string message)
        {
            ViewHelper.ShowMessage(message);
        }

        public virtual void ShowError(string message)
        {
            ViewHelper.ShowError(message);
        }

        public DialogResult ShowDialog(string message, string caption, MessageBoxButtons messageBoxButtons)
        {
            return ViewHelper.ShowDialog(message, caption, messageBoxButtons);
        }

        public DialogResult ShowDialog(string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            return ViewHelper.ShowDialog(message, caption, messageBoxButtons, messageBoxIcon);
        }

        public DialogResult ShowDialog(string message, MessageBoxButtons messageBoxButtons)
        {
            return ViewHelper.ShowDialog(message, messageBoxButtons);
        }

        public DialogResult ShowDialog(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            return ViewHelper.ShowDialog(message, messageBoxButtons, messageBoxIcon);

        }
    }
}
