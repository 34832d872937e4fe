/*
 * Base contract for views: disposable, named, tied to a view manager, and signalling when shown.
 */
using System;

namespace Converter2010.Presenter.Interfaces
{
    public interface IView : IDisposable
    {
        IViewManager ViewManager { get; }
        String ViewName { get; set; }

        event EventHandler ViewShown;
    }
}
