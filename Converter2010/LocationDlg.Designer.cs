using System;
using System.Windows.Forms;

namespace Converter2010 {

    public partial class LocationDlg : DevExpress.XtraEditors.XtraForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton bttnReplace;
        private DevExpress.XtraEditors.SimpleButton bttnLeft;
        private DevExpress.XtraEditors.SimpleButton bttnRight;
        private DevExpress.XtraEditors.SimpleButton bttnTop;
        private DevExpress.XtraEditors.SimpleButton bttnBottom;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }
        

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent() {
            this.panel1 = new System.Windows.Forms.Panel();
            this.bttnBottom = new DevExpress.XtraEditors.SimpleButton();
            this.bttnTop = new DevExpress.XtraEditors.SimpleButton();
            this.bttnRight = new DevExpress.XtraEditors.SimpleButton();
            this.bttnLeft = new DevExpress.XtraEditors.SimpleButton();
            this.bttnReplace = new DevExpress.XtraEditors.SimpleButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.bttnBottom);
            this.panel1.Controls.Add(this.bttnTop);
            this.panel1.Controls.Add(this.bttnRight);
            this.panel1.Controls.Add(this.bttnLeft);
            this.panel1.Controls.Add(this.bttnReplace);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(260, 210);
            this.panel1.TabIndex = 0;
            // 
            // bttnBottom
            // 
            this.bttnBottom.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bttnBottom.Appearance.Options.UseFont = true;
            this.bttnBottom.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.bttnBottom.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnBottom.Location = new System.Drawing.Point(64, 159);
            this.bttnBottom.Name = "bttnBottom";
            this.bttnBottom.Size = new System.Drawing.Size(131, 44);
            this.bttnBottom.TabIndex = 4;
            this.bttnBottom.Text = "Снизу";
            this.bttnBottom.Click += new System.EventHandler(this.bttnBottom_Click);
            // 
            // bttnTop
            // 
            this.bttnTop.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bttnTop.Appearance.Options.UseFont = true;
            this.bttnTop.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.bttnTop.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnTop.Location = new System.Drawing.Point(64, 7);
            this.bttnTop.Name = "bttnTop";
            this.bttnTop.Size = new System.Drawing.Size(131, 44);
            this.bttnTop.TabIndex = 3;
            this.bttnTop.Text = "Сверху";
            this.bttnTop.Click += new System.EventHandler(this.bttnTop_Click);
            // 
            // bttnRight
            // 
            this.bttnRight.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bttnRight.Appearance.Options.UseFont = true;
            this.bttnRight.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.bttnRight.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnRight.Location = new System.Drawing.Point(201, 57);
            this.bttnRight.Name = "bttnRight";
            this.bttnRight.Size = new System.Drawing.Size(50, 96);
            this.bttnRight.TabIndex = 2;
            this.bttnRight.Text = "Справа";
            this.bttnRight.Click += new System.EventHandler(this.bttnRight_Click);
            // 
            // bttnLeft
            // 
            this.bttnLeft.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bttnLeft.Appearance.Options.UseFont = true;
            this.bttnLeft.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.bttnLeft.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnLeft.Location = new System.Drawing.Point(8, 57);
            this.bttnLeft.Name = "bttnLeft";
            this.bttnLeft.Size = new System.Drawing.Size(50, 96);
            this.bttnLeft.TabIndex = 1;
            this.bttnLeft.Text = "Слева";
            this.bttnLeft.Click += new System.EventHandler(this.bttnLeft_Click);
            // 
            // bttnReplace
            // 
            this.bttnReplace.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.bttnReplace.Appearance.Options.UseFont = true;
            this.bttnReplace.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.bttnReplace.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnReplace.Location = new System.Drawing.Point(64, 57);
            this.bttnReplace.Name = "bttnReplace";
            this.bttnReplace.Size = new System.Drawing.Size(131, 96);
            this.bttnReplace.TabIndex = 0;
            this.bttnReplace.Text = "Заменить";
            this.bttnReplace.Click += new System.EventHandler(this.bttnReplace_Click);
            // 
            // LocationDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(260, 210);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocationDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Как вставить данные?";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
