using System;

namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// The dialog that creates or edits a computed field (a rule over a script). Callers create it
    /// through the view manager and set up the concrete dialog.
    /// </summary>
    public interface IScriptSelectionDlg : IView, IDisposable
    {
    }
}
