namespace Converter2010.Presenter.UiTypeWrappers
{
    /// <summary>
    /// Names and order match System.Windows.Forms.DialogResult.
    /// </summary>
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
