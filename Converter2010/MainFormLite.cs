/*
 * Hosts the data binding view above the log view, registers the views with the form's ViewManager,
 * and routes paste keystrokes to the data binding view.
 */
using System.Linq;
using System.Windows.Forms;
using Converter2010.Presenter;


namespace Converter2010
{
    [PresenterType(typeof(EmptyPresenter))]
    public partial class MainFormLite : FormViewBase
    {
        public MainFormLite()
        {
            InitializeComponent();
            ViewRegistrationHelper.RegisterViews(ViewManager);
            KeyPreview = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (((e.Modifiers == Keys.Control) && (e.KeyCode == Keys.V)) ||
                ((e.Modifiers == Keys.Shift) && (e.KeyCode == Keys.Insert)))
            {
                // SingleOrDefault throws if more than one DataBindView is a child view, so the
                // form expects at most one.
                var bindView =  ChildViews.OfType<DataBindView>().SingleOrDefault();

                if (bindView != null)
                {
                    // The keystroke is consumed only when a DataBindView takes the paste;
                    // otherwise it falls through to the base handling.
                    e.SuppressKeyPress = true;
                    bindView.NotifyPaste();
                    return;
                }
            }

            base.OnKeyDown(e);
        }
  }
}
