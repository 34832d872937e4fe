/*
 * Dialog that asks where to put the data. Each button has DialogResult OK, so a click both records
 * its choice and closes the dialog, and the caller reads DataBindingLocation afterwards.
 */
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraEditors;

namespace Converter2010 {

    public partial class LocationDlg : XtraForm {

        /// <summary>
        /// Keeps its default value when the dialog is closed without a button click, for example
        /// through the close box.
        /// </summary>
        DataBindingLocation _bindingLocation;

        public LocationDlg() {
            InitializeComponent();
        }

        public DataBindingLocation DataBindingLocation {
            get { return _bindingLocation; }
        }

        #region Event Handlers

        private void bttnReplace_Click( object sender, System.EventArgs e ) {
            _bindingLocation = DataBindingLocation.Replace;
        }

        private void bttnLeft_Click( object sender, System.EventArgs e ) {
            _bindingLocation = DataBindingLocation.Left;
        }

        private void bttnRight_Click( object sender, System.EventArgs e ) {
            _bindingLocation = DataBindingLocation.Right;
        }

        private void bttnTop_Click( object sender, System.EventArgs e ) {
            _bindingLocation = DataBindingLocation.Top;
        }

        private void bttnBottom_Click( object sender, System.EventArgs e ) {
            _bindingLocation = DataBindingLocation.Bottom;
        }
        
        #endregion
    }
}
