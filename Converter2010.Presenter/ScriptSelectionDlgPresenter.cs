using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Presenter of the computed-field dialog. The dialog builds and edits its script rule itself
    /// from the script catalogue and the rule its caller gives it, so there is nothing left here.
    /// </summary>
    public class ScriptSelectionDlgPresenter : PresenterBase<IScriptSelectionDlg>
    {
        internal ScriptSelectionDlgPresenter(IScriptSelectionDlg view, PresenterParam[] presenterParams)
            : base(view, presenterParams)
        {
        }
    }
}
