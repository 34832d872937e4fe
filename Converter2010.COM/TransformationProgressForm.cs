using System;
using System.ComponentModel;
using System.Windows.Forms;
using Converter2010.Core;
using DevExpress.XtraEditors;

namespace Converter2010.COM
{
    /// <summary>
    /// Shows the progress of a transfer that the caller has started (or will start) on tf with
    /// runAsync, and closes itself when the transfer ends. ShowForm returns OK when the transfer
    /// completed, and Cancel when it was cancelled or failed; a failure is shown to the user.
    /// </summary>
    public class TransformationProgressForm : XtraForm
    {
        private readonly Transformation _tf;
        private readonly IWin32Window _owner;
        private readonly object _sync = new object();
        private bool _completed;
        private DialogResult _result = DialogResult.Cancel;
        private Exception _error;

        public TransformationProgressForm(Transformation tf, IWin32Window owner)
            : this(tf, owner, false)
        {
        }

        /// <summary>
        /// topMost keeps the window above the others: the transfer "on the fly" shows no dialog of
        /// this program before it, so the caller's window would otherwise cover it.
        /// </summary>
        public TransformationProgressForm(Transformation tf, IWin32Window owner, bool topMost)
        {
            _tf = tf;
            _owner = owner;
            InitializeComponent();
            TopMost = topMost;
            // Subscribed in the constructor: the callers create the form before they start the
            // transfer, so no event is missed.
            _tf.TransferProgressChanged += TransferProgressChanged;
            _tf.TransferCompleted += TransferCompleted;
        }

        /// <summary>
        /// Shows the form modally until the transfer ends (at once when it already has).
        /// </summary>
        public DialogResult ShowForm()
        {
            bool completed;
            lock (_sync)
                completed = _completed;
            if (!completed)
                ShowDialog(_owner);

            if (_error != null)
            {
                // The owner may be a window of another program, which cannot own a window of this
                // one here; the message then goes without an owner.
                IWin32Window owner = _owner != null && Control.FromHandle(_owner.Handle) != null ? _owner : null;
                XtraMessageBox.Show(owner, _error.Message, "Ошибка при переносе данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return _result;
        }

        // The transfer's BackgroundWorker raises its events through the synchronization context of
        // the thread that started it: on this form's thread when that thread runs Windows Forms,
        // otherwise on a pool thread, and then the form is reached through BeginInvoke.

        private void TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var message = e.UserState as string;
            if (message == null)
                return;
            if (!InvokeRequired)
                labelMessage.Text = message;
            else if (IsHandleCreated)
                BeginInvoke(new Action(() => labelMessage.Text = message));
        }

        private void TransferCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            lock (_sync)
            {
                _completed = true;
                _error = e.Error;
                _result = e.Error == null && !e.Cancelled ? DialogResult.OK : DialogResult.Cancel;
            }
            if (!InvokeRequired)
                CloseIfShown();
            else if (IsHandleCreated)
                BeginInvoke(new Action(CloseIfShown));
        }

        private void CloseIfShown()
        {
            if (Visible)
                DialogResult = _result;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The transfer may have ended between ShowForm's check and the window's creation.
            lock (_sync)
                if (_completed)
                    DialogResult = _result;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The transfer cannot be stopped, so the window stays until it ends.
            lock (_sync)
                if (!_completed && e.CloseReason == CloseReason.UserClosing)
                    e.Cancel = true;
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tf.TransferProgressChanged -= TransferProgressChanged;
                _tf.TransferCompleted -= TransferCompleted;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.AutoEllipsis = true;
            this.labelMessage.Location = new System.Drawing.Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(360, 20);
            this.labelMessage.Text = "Перенос данных...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(360, 18);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // TransformationProgressForm
            // 
            this.ClientSize = new System.Drawing.Size(384, 68);
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "TransformationProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Перенос данных";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.ProgressBar progressBar;
    }
}
