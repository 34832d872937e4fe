using System;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    public class PresenterBase<TView> where TView : IView
    {
        private readonly TView _view;
        private readonly PresenterParamCollection _presenterParams;
        protected PresenterBase(TView view, PresenterParam[] presenterParams)
        {
            _view = view;
            _presenterParams = new PresenterParamCollection(presenterParams);
            // Subscribing here makes OnViewShown run each time the view raises ViewShown; nothing
            // unsubscribes, so the view's event keeps this presenter reachable.
            _view.ViewShown += ViewOnShown;
        }

        private void ViewOnShown(object sender, EventArgs eventArgs)
        {
            OnViewShown();
        }

        /// <summary>
        /// Empty hook for derived presenters to override, since the private handler above only
        /// forwards to it when the view is shown.
        /// </summary>
        protected virtual void OnViewShown()
        {
        }

        protected TView View { get { return _view; } }
        protected PresenterParamCollection Params { get { return _presenterParams; } }
    }
}
