/*
 * Pairs five view interfaces with their concrete form classes by calling RegisterView on the given
 * ViewManager, which decides how each pair is later used.
 */
using System.Windows.Forms;

using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;

namespace Converter2010
{
    // some aggregation of known views
    public static class ViewRegistrationHelper
    {
        /// <summary>
        /// viewManager must be non-null, since each call dereferences it.
        /// </summary>
        public static void RegisterViews(ViewManager viewManager)
        {
            viewManager.RegisterView<IDataValidationView, DataValidationView>();
            viewManager.RegisterView<IRangeSelectionView, RangeSelectionView>();
            viewManager.RegisterView<IScriptSelectionDlg, ScriptSelectionDlg>();
            viewManager.RegisterView<ISourcesSelectionForm, SourcesSelectionForm>();
            viewManager.RegisterView<ITransformationPropertiesForm, TransformationPropertiesForm>();
        }
    }
}
