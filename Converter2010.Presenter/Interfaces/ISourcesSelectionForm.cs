using System;

namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// The dialog that re-points the Excel sources of a scheme; its content is an
    /// ISourcesSelectionView.
    /// </summary>
    public interface ISourcesSelectionForm : IView, IDisposable
    {
    }
}
