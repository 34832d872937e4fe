/*
 * Base user control for a view that gets its presenter when loaded and passes the shown notice
 * down to nested views. On load outside the designer, it takes ViewManager and the presenter
 * parameters from the hosting FormViewBase and keeps the presenter built by PresenterFactory.
 * OnShown visits nested views first, then raises ViewShown for itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraEditors;

namespace Converter2010 {
    public class ControlViewBase : XtraUserControl, IView {
        object _presenter;

        public IViewManager ViewManager { get; set; }

        public virtual string ViewName { get; set; }

        public event EventHandler ViewShown;

        protected virtual void RaiseViewShown() {
            if(ViewShown != null)
                ViewShown(this, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if(!IsDesignTime()) {
                InitializePresenter();
            }
        }

        bool IsDesignTime() {
            // Three checks are used, since DesignMode alone can be false for a control nested
            // inside another control in the designer.
            return DesignMode ||
                   LicenseManager.UsageMode == LicenseUsageMode.Designtime ||
                   Application.ExecutablePath.ToLower().IndexOf("devenv.exe") > -1;
        }

        void InitializePresenter() {
            // The control must sit on a FormViewBase at load time, because that form's ViewManager
            // and PresenterParams are read.
            var formView = (FindForm() as FormViewBase);
            ViewManager = formView.ViewManager;

            var presenterParams = formView.PresenterParams;
            _presenter = PresenterFactory.CreatePresenter(this, presenterParams);
        }

        IEnumerable<ControlViewBase> ChildViews {
            get { return ViewsIn(this); }
        }

        /// <summary>
        /// The views inside a control, also those in panels and other containers, down to the
        /// first view on each branch (which tells its own nested views).
        /// </summary>
        internal static IEnumerable<ControlViewBase> ViewsIn(Control parent) {
            return parent.Controls.Cast<Control>().SelectMany(c => c is ControlViewBase ? new[] { (ControlViewBase)c } : ViewsIn(c));
        }

        internal void OnShown() {
            foreach(var child in ChildViews) {
                child.OnShown();
            }
            RaiseViewShown();
        }
    }

}
