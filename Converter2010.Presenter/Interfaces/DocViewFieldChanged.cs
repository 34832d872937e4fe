using System;

namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// Arguments of IDocumentView.DocViewFieldChanged.
    /// </summary>
    public class DocViewFieldChanged : EventArgs
    {
    }
}
