using System.ComponentModel;

namespace Converter2010
{
    public partial class MainFormLite
    {
        #region Components
        private IContainer components;
        private DataBindView dataBindView1;
        private LogView logView1;
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataBindView1 = new Converter2010.DataBindView();
            this.logView1 = new Converter2010.LogView();
            this.SuspendLayout();
            // 
            // dataBindView1
            // 
            this.dataBindView1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataBindView1.CurrencyCode = "";
            this.dataBindView1.DataSource = null;
            this.dataBindView1.FieldInfos = null;
            this.dataBindView1.FirstDataRow = 1;
            this.dataBindView1.InvoiceDate = new System.DateTime(((long)(0)));
            this.dataBindView1.InvoiceNumber = "";
            this.dataBindView1.Location = new System.Drawing.Point(0, 0);
            this.dataBindView1.Name = "dataBindView1";
            this.dataBindView1.Size = new System.Drawing.Size(914, 448);
            this.dataBindView1.TabIndex = 0;
            this.dataBindView1.ViewManager = null;
            this.dataBindView1.ViewName = null;
            // 
            // logView1
            // 
            this.logView1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logView1.Location = new System.Drawing.Point(0, 448);
            this.logView1.Name = "logView1";
            this.logView1.Size = new System.Drawing.Size(914, 78);
            this.logView1.TabIndex = 1;
            // 
            // MainFormLite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 526);
            this.Controls.Add(this.logView1);
            this.Controls.Add(this.dataBindView1);
            this.KeyPreview = true;
            this.Name = "MainFormLite";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Перенос данных в ДТ";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
