namespace Converter2010
{
    public partial class DataBindView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel panelButtons;
        private System.Windows.Forms.FlowLayoutPanel panelInvoice;
        private DevExpress.XtraEditors.SimpleButton bttnPaste;
        private DevExpress.XtraEditors.SimpleButton bttnClear;
        private DevExpress.XtraEditors.SimpleButton bttnOpenSchema;
        private DevExpress.XtraEditors.SimpleButton bttnSaveSchema;
        private DevExpress.XtraEditors.SimpleButton bttnSettings;
        private DevExpress.XtraEditors.SimpleButton bttnTransfer;
        private DevExpress.XtraEditors.TextEdit txtInvoiceNumber;
        private System.Windows.Forms.DateTimePicker dateInvoice;
        private DevExpress.XtraEditors.TextEdit txtCurrencyCode;
        private System.Windows.Forms.NumericUpDown spinFirstDataRow;
        private DevExpress.XtraGrid.GridControl gridControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.panelInvoice = new System.Windows.Forms.FlowLayoutPanel();
            this.bttnPaste = new DevExpress.XtraEditors.SimpleButton();
            this.bttnClear = new DevExpress.XtraEditors.SimpleButton();
            this.bttnOpenSchema = new DevExpress.XtraEditors.SimpleButton();
            this.bttnSaveSchema = new DevExpress.XtraEditors.SimpleButton();
            this.bttnSettings = new DevExpress.XtraEditors.SimpleButton();
            this.bttnTransfer = new DevExpress.XtraEditors.SimpleButton();
            this.txtInvoiceNumber = new DevExpress.XtraEditors.TextEdit();
            this.dateInvoice = new System.Windows.Forms.DateTimePicker();
            this.txtCurrencyCode = new DevExpress.XtraEditors.TextEdit();
            this.spinFirstDataRow = new System.Windows.Forms.NumericUpDown();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            ((System.ComponentModel.ISupportInitialize)(this.spinFirstDataRow)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.panelInvoice.SuspendLayout();
            this.SuspendLayout();
            //
            // panelButtons
            //
            this.panelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.bttnPaste, this.bttnClear, this.bttnOpenSchema, this.bttnSaveSchema, this.bttnSettings, this.bttnTransfer });
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(914, 32);
            this.panelButtons.TabIndex = 0;
            SetButton(this.bttnPaste, "bttnPaste", "Вставить", 110, this.bttnPaste_Click);
            SetButton(this.bttnClear, "bttnClear", "Очистить", 90, this.bttnClear_Click);
            SetButton(this.bttnOpenSchema, "bttnOpenSchema", "Открыть схему...", 120, this.bttnOpenSchema_Click);
            SetButton(this.bttnSaveSchema, "bttnSaveSchema", "Сохранить схему...", 130, this.bttnSaveSchema_Click);
            SetButton(this.bttnSettings, "bttnSettings", "Настройка полей...", 130, this.bttnSettings_Click);
            SetButton(this.bttnTransfer, "bttnTransfer", "Перенести в ДТ", 120, this.bttnTransfer_Click);
            //
            // panelInvoice
            //
            this.panelInvoice.Controls.AddRange(new System.Windows.Forms.Control[] {
                Label("Инвойс №"), this.txtInvoiceNumber, Label("от"), this.dateInvoice,
                Label("Валюта"), this.txtCurrencyCode, Label("Данные со строки"), this.spinFirstDataRow });
            this.panelInvoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInvoice.Name = "panelInvoice";
            this.panelInvoice.Size = new System.Drawing.Size(914, 30);
            this.panelInvoice.TabIndex = 1;
            this.txtInvoiceNumber.Name = "txtInvoiceNumber";
            this.txtInvoiceNumber.Size = new System.Drawing.Size(140, 20);
            this.dateInvoice.Name = "dateInvoice";
            this.dateInvoice.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateInvoice.ShowCheckBox = true;
            this.dateInvoice.Size = new System.Drawing.Size(120, 20);
            this.txtCurrencyCode.Name = "txtCurrencyCode";
            this.txtCurrencyCode.Size = new System.Drawing.Size(50, 20);
            this.spinFirstDataRow.Name = "spinFirstDataRow";
            this.spinFirstDataRow.Minimum = new decimal(1);
            this.spinFirstDataRow.Maximum = new decimal(100000);
            this.spinFirstDataRow.Size = new System.Drawing.Size(60, 20);
            //
            // gridControl1
            //
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.TabIndex = 2;
            //
            // DataBindView
            //
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.panelInvoice);
            this.Controls.Add(this.panelButtons);
            this.Name = "DataBindView";
            this.Size = new System.Drawing.Size(914, 448);
            ((System.ComponentModel.ISupportInitialize)(this.spinFirstDataRow)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.panelInvoice.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private static void SetButton(DevExpress.XtraEditors.SimpleButton button, string name, string text, int width, System.EventHandler click)
        {
            button.Name = name;
            button.Text = text;
            button.Size = new System.Drawing.Size(width, 24);
            button.Click += click;
        }

        private static System.Windows.Forms.Label Label(string text)
        {
            return new System.Windows.Forms.Label { Text = text, AutoSize = true, Padding = new System.Windows.Forms.Padding(0, 6, 0, 0) };
        }

        #endregion
    }
}
