namespace Converter2010.Presenter.UiTypeWrappers
{
    /// <summary>
    /// The message box icons that presenters ask for; the view converts them to its own.
    /// </summary>
    public enum MessageBoxIcon
    {
        None,
        Asterisk,
        Exclamation,
        Hand,
        Question
    }
}
