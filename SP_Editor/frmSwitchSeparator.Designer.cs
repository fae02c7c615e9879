namespace SP_Editor
{
    partial class frmSwitchSeparator
    {
        private System.ComponentModel.IContainer components = null;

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
            this.gbxSeparator = new System.Windows.Forms.GroupBox();
            this.rbnTab = new System.Windows.Forms.RadioButton();
            this.rbnComma = new System.Windows.Forms.RadioButton();
            this.rbnSemicolon = new System.Windows.Forms.RadioButton();
            this.rbnSpace = new System.Windows.Forms.RadioButton();
            this.rbnOther = new System.Windows.Forms.RadioButton();
            this.txtOther = new System.Windows.Forms.TextBox();
            this.dgvPreview = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbxSeparator.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // gbxSeparator
            // 
            this.gbxSeparator.Controls.Add(this.rbnTab);
            this.gbxSeparator.Controls.Add(this.rbnComma);
            this.gbxSeparator.Controls.Add(this.rbnSemicolon);
            this.gbxSeparator.Controls.Add(this.rbnSpace);
            this.gbxSeparator.Controls.Add(this.rbnOther);
            this.gbxSeparator.Controls.Add(this.txtOther);
            this.gbxSeparator.Location = new System.Drawing.Point(12, 12);
            this.gbxSeparator.Name = "gbxSeparator";
            this.gbxSeparator.Size = new System.Drawing.Size(560, 52);
            this.gbxSeparator.TabIndex = 0;
            this.gbxSeparator.TabStop = false;
            this.gbxSeparator.Text = "分隔符";
            // 
            // rbnTab
            // 
            this.rbnTab.AutoSize = true;
            this.rbnTab.Checked = true;
            this.rbnTab.Location = new System.Drawing.Point(12, 22);
            this.rbnTab.Name = "rbnTab";
            this.rbnTab.Size = new System.Drawing.Size(59, 16);
            this.rbnTab.TabIndex = 0;
            this.rbnTab.TabStop = true;
            this.rbnTab.Text = "制表符";
            this.rbnTab.UseVisualStyleBackColor = true;
            this.rbnTab.CheckedChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // rbnComma
            // 
            this.rbnComma.AutoSize = true;
            this.rbnComma.Location = new System.Drawing.Point(110, 22);
            this.rbnComma.Name = "rbnComma";
            this.rbnComma.Size = new System.Drawing.Size(47, 16);
            this.rbnComma.TabIndex = 1;
            this.rbnComma.Text = "逗号";
            this.rbnComma.UseVisualStyleBackColor = true;
            this.rbnComma.CheckedChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // rbnSemicolon
            // 
            this.rbnSemicolon.AutoSize = true;
            this.rbnSemicolon.Location = new System.Drawing.Point(208, 22);
            this.rbnSemicolon.Name = "rbnSemicolon";
            this.rbnSemicolon.Size = new System.Drawing.Size(47, 16);
            this.rbnSemicolon.TabIndex = 2;
            this.rbnSemicolon.Text = "分号";
            this.rbnSemicolon.UseVisualStyleBackColor = true;
            this.rbnSemicolon.CheckedChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // rbnSpace
            // 
            this.rbnSpace.AutoSize = true;
            this.rbnSpace.Location = new System.Drawing.Point(306, 22);
            this.rbnSpace.Name = "rbnSpace";
            this.rbnSpace.Size = new System.Drawing.Size(47, 16);
            this.rbnSpace.TabIndex = 3;
            this.rbnSpace.Text = "空格";
            this.rbnSpace.UseVisualStyleBackColor = true;
            this.rbnSpace.CheckedChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // rbnOther
            // 
            this.rbnOther.AutoSize = true;
            this.rbnOther.Location = new System.Drawing.Point(404, 22);
            this.rbnOther.Name = "rbnOther";
            this.rbnOther.Size = new System.Drawing.Size(47, 16);
            this.rbnOther.TabIndex = 4;
            this.rbnOther.Text = "其他";
            this.rbnOther.UseVisualStyleBackColor = true;
            this.rbnOther.CheckedChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // txtOther
            // 
            this.txtOther.Enabled = false;
            this.txtOther.Location = new System.Drawing.Point(470, 19);
            this.txtOther.MaxLength = 4;
            this.txtOther.Name = "txtOther";
            this.txtOther.Size = new System.Drawing.Size(60, 21);
            this.txtOther.TabIndex = 5;
            this.txtOther.TextChanged += new System.EventHandler(this.Separator_Changed);
            // 
            // dgvPreview
            // 
            this.dgvPreview.AllowUserToAddRows = false;
            this.dgvPreview.AllowUserToDeleteRows = false;
            this.dgvPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPreview.Location = new System.Drawing.Point(12, 76);
            this.dgvPreview.Name = "dgvPreview";
            this.dgvPreview.ReadOnly = true;
            this.dgvPreview.RowTemplate.Height = 23;
            this.dgvPreview.Size = new System.Drawing.Size(560, 260);
            this.dgvPreview.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(416, 348);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 348);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSwitchSeparator
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 383);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgvPreview);
            this.Controls.Add(this.gbxSeparator);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSwitchSeparator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择分隔符";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSwitchSeparator_FormClosing);
            this.Load += new System.EventHandler(this.frmSwitchSeparator_Load);
            this.gbxSeparator.ResumeLayout(false);
            this.gbxSeparator.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPreview)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbxSeparator;
        private System.Windows.Forms.RadioButton rbnTab;
        private System.Windows.Forms.RadioButton rbnComma;
        private System.Windows.Forms.RadioButton rbnSemicolon;
        private System.Windows.Forms.RadioButton rbnSpace;
        private System.Windows.Forms.RadioButton rbnOther;
        private System.Windows.Forms.TextBox txtOther;
        private System.Windows.Forms.DataGridView dgvPreview;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
