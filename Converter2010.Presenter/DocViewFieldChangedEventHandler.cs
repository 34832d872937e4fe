/*
 * Delegate for the document view's field-change event, which passes a DocViewFieldChanged
 * argument.
 */
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    public delegate void DocViewFieldChangedEventHandler(object sender, DocViewFieldChanged e);
}
