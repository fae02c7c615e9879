namespace SP_Editor
{
    partial class frmPageFrame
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
            this.grpType = new System.Windows.Forms.GroupBox();
            this.rbCommon = new System.Windows.Forms.RadioButton();
            this.rbNarrow = new System.Windows.Forms.RadioButton();
            this.rbWide = new System.Windows.Forms.RadioButton();
            this.rbSpecial = new System.Windows.Forms.RadioButton();
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpType.SuspendLayout();
            this.pnlPreview.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpType
            // 
            this.grpType.Controls.Add(this.rbCommon);
            this.grpType.Controls.Add(this.rbNarrow);
            this.grpType.Controls.Add(this.rbWide);
            this.grpType.Controls.Add(this.rbSpecial);
            this.grpType.Location = new System.Drawing.Point(12, 10);
            this.grpType.Name = "grpType";
            this.grpType.Size = new System.Drawing.Size(160, 130);
            this.grpType.TabIndex = 0;
            this.grpType.Text = "边框样式";
            // 
            // rbCommon
            // 
            this.rbCommon.AutoSize = true;
            this.rbCommon.Location = new System.Drawing.Point(16, 22);
            this.rbCommon.Name = "rbCommon";
            this.rbCommon.Size = new System.Drawing.Size(59, 16);
            this.rbCommon.TabIndex = 1;
            this.rbCommon.Text = "单线";
            this.rbCommon.UseVisualStyleBackColor = true;
            this.rbCommon.CheckedChanged += new System.EventHandler(this.rbType_CheckedChanged);
            // 
            // rbNarrow
            // 
            this.rbNarrow.AutoSize = true;
            this.rbNarrow.Location = new System.Drawing.Point(16, 48);
            this.rbNarrow.Name = "rbNarrow";
            this.rbNarrow.Size = new System.Drawing.Size(71, 16);
            this.rbNarrow.TabIndex = 2;
            this.rbNarrow.Text = "细双线";
            this.rbNarrow.UseVisualStyleBackColor = true;
            this.rbNarrow.CheckedChanged += new System.EventHandler(this.rbType_CheckedChanged);
            // 
            // rbWide
            // 
            this.rbWide.AutoSize = true;
            this.rbWide.Location = new System.Drawing.Point(16, 74);
            this.rbWide.Name = "rbWide";
            this.rbWide.Size = new System.Drawing.Size(71, 16);
            this.rbWide.TabIndex = 3;
            this.rbWide.Text = "粗三线";
            this.rbWide.UseVisualStyleBackColor = true;
            this.rbWide.CheckedChanged += new System.EventHandler(this.rbType_CheckedChanged);
            // 
            // rbSpecial
            // 
            this.rbSpecial.AutoSize = true;
            this.rbSpecial.Location = new System.Drawing.Point(16, 100);
            this.rbSpecial.Name = "rbSpecial";
            this.rbSpecial.Size = new System.Drawing.Size(71, 16);
            this.rbSpecial.TabIndex = 4;
            this.rbSpecial.Text = "粗细线";
            this.rbSpecial.UseVisualStyleBackColor = true;
            this.rbSpecial.CheckedChanged += new System.EventHandler(this.rbType_CheckedChanged);
            // 
            // pnlPreview
            // 
            this.pnlPreview.Location = new System.Drawing.Point(184, 16);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(120, 124);
            this.pnlPreview.TabIndex = 5;
            this.pnlPreview.BackColor = System.Drawing.Color.White;
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_Paint);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(128, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(224, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmPageFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(316, 192);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.grpType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPageFrame";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "边框";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Load += new System.EventHandler(this.frmPageFrame_Load);
            this.grpType.ResumeLayout(false);
            this.grpType.PerformLayout();
            this.pnlPreview.ResumeLayout(false);
            this.pnlPreview.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpType;
        private System.Windows.Forms.RadioButton rbCommon;
        private System.Windows.Forms.RadioButton rbNarrow;
        private System.Windows.Forms.RadioButton rbWide;
        private System.Windows.Forms.RadioButton rbSpecial;
        private System.Windows.Forms.Panel pnlPreview;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
