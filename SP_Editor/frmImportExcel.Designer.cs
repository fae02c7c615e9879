namespace SP_Editor
{
    partial class frmImportExcel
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
            this.lblSheet = new System.Windows.Forms.Label();
            this.cmbSheet = new System.Windows.Forms.ComboBox();
            this.pnlTable = new System.Windows.Forms.Panel();
            this.dgvRows = new System.Windows.Forms.DataGridView();
            this.gbxType = new System.Windows.Forms.GroupBox();
            this.rbnText = new System.Windows.Forms.RadioButton();
            this.rbnBarCode = new System.Windows.Forms.RadioButton();
            this.gbxBarCode = new System.Windows.Forms.GroupBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRows)).BeginInit();
            this.gbxType.SuspendLayout();
            this.gbxBarCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSheet
            // 
            this.lblSheet.AutoSize = true;
            this.lblSheet.Location = new System.Drawing.Point(12, 16);
            this.lblSheet.Name = "lblSheet";
            this.lblSheet.Size = new System.Drawing.Size(53, 12);
            this.lblSheet.TabIndex = 0;
            this.lblSheet.Text = "工作表：";
            // 
            // cmbSheet
            // 
            this.cmbSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSheet.FormattingEnabled = true;
            this.cmbSheet.Location = new System.Drawing.Point(80, 12);
            this.cmbSheet.Name = "cmbSheet";
            this.cmbSheet.Size = new System.Drawing.Size(200, 20);
            this.cmbSheet.TabIndex = 1;
            this.cmbSheet.SelectedIndexChanged += new System.EventHandler(this.cmbSheet_SelectedIndexChanged);
            // 
            // pnlTable
            // 
            this.pnlTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTable.Controls.Add(this.dgvRows);
            this.pnlTable.Location = new System.Drawing.Point(12, 44);
            this.pnlTable.Name = "pnlTable";
            this.pnlTable.Size = new System.Drawing.Size(560, 260);
            this.pnlTable.TabIndex = 2;
            // 
            // dgvRows
            // 
            this.dgvRows.AllowUserToAddRows = false;
            this.dgvRows.AllowUserToDeleteRows = false;
            this.dgvRows.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRows.Location = new System.Drawing.Point(0, 0);
            this.dgvRows.Name = "dgvRows";
            this.dgvRows.ReadOnly = true;
            this.dgvRows.RowTemplate.Height = 23;
            this.dgvRows.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRows.Size = new System.Drawing.Size(560, 260);
            this.dgvRows.TabIndex = 0;
            this.dgvRows.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvRows_DataBindingComplete);
            // 
            // gbxType
            // 
            this.gbxType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbxType.Controls.Add(this.rbnText);
            this.gbxType.Controls.Add(this.rbnBarCode);
            this.gbxType.Location = new System.Drawing.Point(12, 314);
            this.gbxType.Name = "gbxType";
            this.gbxType.Size = new System.Drawing.Size(170, 76);
            this.gbxType.TabIndex = 3;
            this.gbxType.TabStop = false;
            this.gbxType.Text = "导入为";
            // 
            // rbnText
            // 
            this.rbnText.AutoSize = true;
            this.rbnText.Checked = true;
            this.rbnText.Location = new System.Drawing.Point(14, 22);
            this.rbnText.Name = "rbnText";
            this.rbnText.Size = new System.Drawing.Size(47, 16);
            this.rbnText.TabIndex = 0;
            this.rbnText.TabStop = true;
            this.rbnText.Text = "文本";
            this.rbnText.UseVisualStyleBackColor = true;
            // 
            // rbnBarCode
            // 
            this.rbnBarCode.AutoSize = true;
            this.rbnBarCode.Location = new System.Drawing.Point(14, 48);
            this.rbnBarCode.Name = "rbnBarCode";
            this.rbnBarCode.Size = new System.Drawing.Size(59, 16);
            this.rbnBarCode.TabIndex = 1;
            this.rbnBarCode.Text = "条形码";
            this.rbnBarCode.UseVisualStyleBackColor = true;
            this.rbnBarCode.CheckedChanged += new System.EventHandler(this.rbnBarCode_CheckedChanged);
            // 
            // gbxBarCode
            // 
            this.gbxBarCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbxBarCode.Controls.Add(this.radioButton3);
            this.gbxBarCode.Controls.Add(this.radioButton4);
            this.gbxBarCode.Controls.Add(this.radioButton5);
            this.gbxBarCode.Controls.Add(this.radioButton6);
            this.gbxBarCode.Enabled = false;
            this.gbxBarCode.Location = new System.Drawing.Point(194, 314);
            this.gbxBarCode.Name = "gbxBarCode";
            this.gbxBarCode.Size = new System.Drawing.Size(378, 76);
            this.gbxBarCode.TabIndex = 4;
            this.gbxBarCode.TabStop = false;
            this.gbxBarCode.Text = "条形码标签长度";
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(14, 34);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(53, 16);
            this.radioButton3.TabIndex = 0;
            this.radioButton3.Text = "85 mm";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(104, 34);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(53, 16);
            this.radioButton4.TabIndex = 1;
            this.radioButton4.Text = "61 mm";
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(194, 34);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(53, 16);
            this.radioButton5.TabIndex = 2;
            this.radioButton5.Text = "42 mm";
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Checked = true;
            this.radioButton6.Location = new System.Drawing.Point(284, 34);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(53, 16);
            this.radioButton6.TabIndex = 3;
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "32 mm";
            this.radioButton6.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(416, 402);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 402);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmImportExcel
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 437);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbxBarCode);
            this.Controls.Add(this.gbxType);
            this.Controls.Add(this.pnlTable);
            this.Controls.Add(this.cmbSheet);
            this.Controls.Add(this.lblSheet);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImportExcel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "导入Excel";
            this.Load += new System.EventHandler(this.frmImportExcel_Load);
            this.Shown += new System.EventHandler(this.frmImportExcel_Shown);
            this.pnlTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRows)).EndInit();
            this.gbxType.ResumeLayout(false);
            this.gbxType.PerformLayout();
            this.gbxBarCode.ResumeLayout(false);
            this.gbxBarCode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSheet;
        private System.Windows.Forms.ComboBox cmbSheet;
        private System.Windows.Forms.Panel pnlTable;
        private System.Windows.Forms.DataGridView dgvRows;
        private System.Windows.Forms.GroupBox gbxType;
        public System.Windows.Forms.RadioButton rbnText;
        public System.Windows.Forms.RadioButton rbnBarCode;
        private System.Windows.Forms.GroupBox gbxBarCode;
        public System.Windows.Forms.RadioButton radioButton3;
        public System.Windows.Forms.RadioButton radioButton4;
        public System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
