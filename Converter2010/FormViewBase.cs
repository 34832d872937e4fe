/*
 * Base form for views in a presenter pattern: it owns a ViewManager, and when the form loads
 * outside the designer it asks PresenterFactory for a presenter, passing itself and
 * PresenterParams. When shown, it forwards the event to every nested ControlViewBase before
 * raising ViewShown, so subscribers run after the child views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraEditors;

namespace Converter2010
{
    public class FormViewBase : XtraForm, IView, IDisposable
    {
        public FormViewBase()
        {
            ViewManager = new ViewManager(this);
            // Starts as an empty array, so parameters are optional; they must be assigned before
            // OnLoad to reach the presenter.
            PresenterParams = new PresenterParam[] { };
        }

        public PresenterParam[] PresenterParams { get; set; }

        public ViewManager ViewManager { get; private set; }
        IViewManager IView.ViewManager
        {
            get { return ViewManager; }
        }

        public virtual string ViewName { get; set; }

        /// <summary>
        /// The same name as the public ViewName.
        /// </summary>
        string IView.ViewName
        {
            get { return ViewName; }
            set { ViewName = value; }
        }

        public event EventHandler ViewShown;

        protected virtual void RaiseViewShown()
        {
            var handler = ViewShown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer loads the form too; returning here keeps presenter creation out of
            // design mode.
            if (DesignMode)
                return;
            InitializePresenter();
        }

        /// <summary>
        /// все вложенные контролы
        /// </summary>
        protected IEnumerable<ControlViewBase> ChildViews
        {
            // Views nested inside panels and other containers are included.
            get { return ControlViewBase.ViewsIn(this); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            foreach (var control in ChildViews)
                control.OnShown();

            RaiseViewShown();
        }

        /// <summary>
        /// Holds the presenter created on load.
        /// </summary>
        private object _presenter;

        private void InitializePresenter()
        {
            _presenter = PresenterFactory.CreatePresenter(this, PresenterParams);
        }

        void IDisposable.Dispose()
        {
            // Explicit interface member that forwards to the form's own Dispose.
            Dispose();
        }
    }
}
