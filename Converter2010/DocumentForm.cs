/*
 * Hosts a TDForm control showing the destination document's form. The presenter sets PpdFileName,
 * calls LoadDocumentForm to connect, and assigns PpdFormBinder and DstDocument. A drop or a
 * double-click on the form goes to the drop handler together with DstDocument. Any exception is
 * reported through ApplicationErrorHandler, and then the status line is refreshed, which raises
 * DocViewFieldChanged. Toolbar buttons raise PreviewData and UnbindField.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Converter2010.Core;
using Converter2010.Presenter;
using Converter2010.Presenter.Interfaces;
using DevExpress.XtraEditors;
using PPDFORMLib;

namespace Converter2010
{
    /// <summary>
    /// Форма документа: the destination document's form, on which Excel data dropped on a field is
    /// bound to it and a double-click makes a computed field (through the drop handler).
    /// DocumentFormPresenter sets it up.
    /// </summary>
    public class DocumentForm : XtraForm, IDocumentForm, IDocumentView
    {
        /// <summary>
        /// Must be assigned through PpdFormBinder before the user drops or double-clicks; otherwise
        /// the call fails inside HandleFormEvent and is reported as an error.
        /// </summary>
        private IConverterDropHandler _dropHandler;

        public DocumentForm()
        {
            InitializeComponent();
        }

        // IDocumentForm:
        public IDocumentView DocumentView
        {
            get { return this; }
        }

        /// <summary>
        /// The unbind button starts disabled and only this call enables it.
        /// </summary>
        public void SetBtnUnbindEnable(bool IsEnable)
        {
            bttnUnbind.Enabled = IsEnable;
        }

        // IDocumentView:
        public string PpdFileName
        {
            set { tdForm.FormPath = value; }
        }

        public string PreviewDocument
        {
            // The value is a file path whose whole text is passed to DataLoadXml, so a missing
            // file throws from File.ReadAllText.
            set { tdForm.DataLoadXml(File.ReadAllText(value)); }
        }

        public void LoadDocumentForm()
        {
            // Only connects the control; the form path comes from PpdFileName.
            tdForm.Connect();
        }

        public IConverterDropHandler PpdFormBinder
        {
            set { _dropHandler = value; }
        }

        public IDstDocument DstDocument { get; set; }

        public event EventHandler PreviewData;
        public event DocViewFieldChangedEventHandler DocViewFieldChanged;
        public event EventHandler UnbindField;

        public string CurrentField
        {
            get { return tdForm.DataField; }
            set { tdForm.DataField = value; }
        }

        private void tdForm_OnConverterDrop(string path, object dataObject)
        {
            HandleFormEvent(() => _dropHandler.OnConverterDrop(path, dataObject, DstDocument));
        }

        private void tdForm_OnDblClick(object sender, EventArgs e)
        {
            // Passes the field that is current on the control at the moment of the double-click.
            HandleFormEvent(() => _dropHandler.OnConverterDblClick(CurrentField, DstDocument));
        }

        /// <summary>
        /// A binding that fails is reported like any error of the program; either way the current
        /// field's state is shown again.
        /// </summary>
        private void HandleFormEvent(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ApplicationErrorHandler.HandleError(this, e);
            }
            // Runs whether the action succeeded or failed, because the exception is caught above.
            tdForm_StatusLineChanged(this, EventArgs.Empty);
        }

        private void tdForm_StatusLineChanged(object sender, EventArgs e)
        {
            statusLabel.Text = tdForm.StatusLine;
            // Raised on every status line change from the control, and also after each drop or
            // double-click through HandleFormEvent.
            if (DocViewFieldChanged != null)
                DocViewFieldChanged(this, new DocViewFieldChanged());
        }

        private void bttnPreview_Click(object sender, EventArgs e)
        {
            if (PreviewData != null)
                PreviewData(this, EventArgs.Empty);
        }

        private void bttnUnbind_Click(object sender, EventArgs e)
        {
            if (UnbindField != null)
                UnbindField(this, EventArgs.Empty);
        }

        private TDForm tdForm;
        private ToolStrip toolStrip;
        private ToolStripButton bttnPreview;
        private ToolStripButton bttnUnbind;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;

        private void InitializeComponent()
        {
            this.tdForm = new TDForm();
            this.toolStrip = new ToolStrip();
            this.bttnPreview = new ToolStripButton();
            this.bttnUnbind = new ToolStripButton();
            this.statusStrip = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.SuspendLayout();
            // 
            // tdForm
            // 
            this.tdForm.Dock = DockStyle.Fill;
            this.tdForm.Name = "tdForm";
            this.tdForm.OnConverterDrop += this.tdForm_OnConverterDrop;
            this.tdForm.OnDblClick += this.tdForm_OnDblClick;
            this.tdForm.StatusLineChanged += this.tdForm_StatusLineChanged;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.bttnPreview, this.bttnUnbind });
            this.toolStrip.Name = "toolStrip";
            this.bttnPreview.Name = "bttnPreview";
            this.bttnPreview.Text = "Просмотр данных";
            this.bttnPreview.Click += this.bttnPreview_Click;
            this.bttnUnbind.Name = "bttnUnbind";
            this.bttnUnbind.Text = "Отвязать поле";
            this.bttnUnbind.Enabled = false;
            this.bttnUnbind.Click += this.bttnUnbind_Click;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.Add(this.statusLabel);
            this.statusStrip.Name = "statusStrip";
            // 
            // DocumentForm
            // 
            this.ClientSize = new System.Drawing.Size(660, 420);
            this.Controls.Add(this.tdForm);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.statusStrip);
            this.Name = "DocumentForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
