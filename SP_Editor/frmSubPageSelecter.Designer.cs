namespace SP_Editor
{
    partial class frmSubPageSelecter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblSubPage = new System.Windows.Forms.Label();
            this.lstSubPages = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSubPage
            // 
            this.lblSubPage.AutoSize = true;
            this.lblSubPage.Location = new System.Drawing.Point(16, 14);
            this.lblSubPage.Name = "lblSubPage";
            this.lblSubPage.Size = new System.Drawing.Size(65, 12);
            this.lblSubPage.TabIndex = 0;
            this.lblSubPage.Text = "选择子页：";
            // 
            // lstSubPages
            // 
            this.lstSubPages.Location = new System.Drawing.Point(18, 34);
            this.lstSubPages.Name = "lstSubPages";
            this.lstSubPages.Size = new System.Drawing.Size(160, 112);
            this.lstSubPages.TabIndex = 1;
            this.lstSubPages.FormattingEnabled = true;
            this.lstSubPages.ItemHeight = 12;
            this.lstSubPages.DoubleClick += new System.EventHandler(this.lstSubPages_DoubleClick);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(196, 34);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(196, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmSubPageSelecter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 164);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lstSubPages);
            this.Controls.Add(this.lblSubPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSubPageSelecter";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "子页";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Load += new System.EventHandler(this.frmSubPageSelecter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSubPage;
        private System.Windows.Forms.ListBox lstSubPages;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
