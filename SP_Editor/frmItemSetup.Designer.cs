namespace SP_Editor
{
    partial class frmItemSetup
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
            this.grpLine = new System.Windows.Forms.GroupBox();
            this.lblLineWidth = new System.Windows.Forms.Label();
            this.nudLineWidth = new System.Windows.Forms.NumericUpDown();
            this.lblDash = new System.Windows.Forms.Label();
            this.cmbDash = new System.Windows.Forms.ComboBox();
            this.lblLineColor = new System.Windows.Forms.Label();
            this.btnLineColor = new System.Windows.Forms.Button();
            this.grpFill = new System.Windows.Forms.GroupBox();
            this.chkFill = new System.Windows.Forms.CheckBox();
            this.btnFillColor = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudLineWidth)).BeginInit();
            this.grpLine.SuspendLayout();
            this.grpFill.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpLine
            // 
            this.grpLine.Controls.Add(this.lblLineWidth);
            this.grpLine.Controls.Add(this.nudLineWidth);
            this.grpLine.Controls.Add(this.lblDash);
            this.grpLine.Controls.Add(this.cmbDash);
            this.grpLine.Controls.Add(this.lblLineColor);
            this.grpLine.Controls.Add(this.btnLineColor);
            this.grpLine.Location = new System.Drawing.Point(12, 8);
            this.grpLine.Name = "grpLine";
            this.grpLine.Size = new System.Drawing.Size(220, 112);
            this.grpLine.TabIndex = 0;
            this.grpLine.Text = "线条";
            // 
            // lblLineWidth
            // 
            this.lblLineWidth.AutoSize = true;
            this.lblLineWidth.Location = new System.Drawing.Point(12, 24);
            this.lblLineWidth.Name = "lblLineWidth";
            this.lblLineWidth.Size = new System.Drawing.Size(41, 12);
            this.lblLineWidth.TabIndex = 1;
            this.lblLineWidth.Text = "粗细：";
            // 
            // nudLineWidth
            // 
            this.nudLineWidth.Location = new System.Drawing.Point(96, 20);
            this.nudLineWidth.Name = "nudLineWidth";
            this.nudLineWidth.Size = new System.Drawing.Size(80, 21);
            this.nudLineWidth.TabIndex = 2;
            this.nudLineWidth.DecimalPlaces = 1;
            this.nudLineWidth.Maximum = new decimal(new int[] {50, 0, 0, 0});
            this.nudLineWidth.Minimum = new decimal(new int[] {1, 0, 0, 0});
            // 
            // lblDash
            // 
            this.lblDash.AutoSize = true;
            this.lblDash.Location = new System.Drawing.Point(12, 54);
            this.lblDash.Name = "lblDash";
            this.lblDash.Size = new System.Drawing.Size(41, 12);
            this.lblDash.TabIndex = 3;
            this.lblDash.Text = "线型：";
            // 
            // cmbDash
            // 
            this.cmbDash.Location = new System.Drawing.Point(96, 50);
            this.cmbDash.Name = "cmbDash";
            this.cmbDash.Size = new System.Drawing.Size(110, 20);
            this.cmbDash.TabIndex = 4;
            this.cmbDash.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDash.FormattingEnabled = true;
            // 
            // lblLineColor
            // 
            this.lblLineColor.AutoSize = true;
            this.lblLineColor.Location = new System.Drawing.Point(12, 84);
            this.lblLineColor.Name = "lblLineColor";
            this.lblLineColor.Size = new System.Drawing.Size(41, 12);
            this.lblLineColor.TabIndex = 5;
            this.lblLineColor.Text = "颜色：";
            // 
            // btnLineColor
            // 
            this.btnLineColor.Location = new System.Drawing.Point(96, 78);
            this.btnLineColor.Name = "btnLineColor";
            this.btnLineColor.Size = new System.Drawing.Size(60, 24);
            this.btnLineColor.TabIndex = 6;
            this.btnLineColor.Text = "";
            this.btnLineColor.UseVisualStyleBackColor = true;
            this.btnLineColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // grpFill
            // 
            this.grpFill.Controls.Add(this.chkFill);
            this.grpFill.Controls.Add(this.btnFillColor);
            this.grpFill.Location = new System.Drawing.Point(12, 126);
            this.grpFill.Name = "grpFill";
            this.grpFill.Size = new System.Drawing.Size(220, 56);
            this.grpFill.TabIndex = 7;
            this.grpFill.Text = "填充";
            // 
            // chkFill
            // 
            this.chkFill.AutoSize = true;
            this.chkFill.Location = new System.Drawing.Point(14, 24);
            this.chkFill.Name = "chkFill";
            this.chkFill.Size = new System.Drawing.Size(48, 16);
            this.chkFill.TabIndex = 8;
            this.chkFill.Text = "填充";
            this.chkFill.UseVisualStyleBackColor = true;
            this.chkFill.CheckedChanged += new System.EventHandler(this.chkFill_CheckedChanged);
            // 
            // btnFillColor
            // 
            this.btnFillColor.Location = new System.Drawing.Point(96, 18);
            this.btnFillColor.Name = "btnFillColor";
            this.btnFillColor.Size = new System.Drawing.Size(60, 24);
            this.btnFillColor.TabIndex = 9;
            this.btnFillColor.Text = "";
            this.btnFillColor.UseVisualStyleBackColor = true;
            this.btnFillColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(56, 194);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(152, 194);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmItemSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(244, 232);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpFill);
            this.Controls.Add(this.grpLine);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmItemSetup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "属性";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Load += new System.EventHandler(this.frmItemSetup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudLineWidth)).EndInit();
            this.grpLine.ResumeLayout(false);
            this.grpLine.PerformLayout();
            this.grpFill.ResumeLayout(false);
            this.grpFill.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpLine;
        private System.Windows.Forms.Label lblLineWidth;
        private System.Windows.Forms.NumericUpDown nudLineWidth;
        private System.Windows.Forms.Label lblDash;
        private System.Windows.Forms.ComboBox cmbDash;
        private System.Windows.Forms.Label lblLineColor;
        private System.Windows.Forms.Button btnLineColor;
        private System.Windows.Forms.GroupBox grpFill;
        private System.Windows.Forms.CheckBox chkFill;
        private System.Windows.Forms.Button btnFillColor;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
