using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Presenter of a form that only hosts other views (MainFormLite): each hosted view has its own
    /// presenter, so this one has nothing to do.
    /// </summary>
    public class EmptyPresenter : PresenterBase<IView>
    {
        internal EmptyPresenter(IView view, PresenterParam[] presenterParams)
            : base(view, presenterParams)
        {
        }
    }
}
