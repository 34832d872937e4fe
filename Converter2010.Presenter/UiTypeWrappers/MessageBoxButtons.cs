/*
 * Lists the six button sets a message dialog can offer.
 */
namespace Converter2010.Presenter.UiTypeWrappers
{
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }
}
