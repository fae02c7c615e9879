namespace SP_Editor
{
    partial class frmInsPicBarbolas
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
            this.lblType = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.lblList = new System.Windows.Forms.Label();
            this.lstItems = new System.Windows.Forms.ListBox();
            this.grpPos = new System.Windows.Forms.GroupBox();
            this.lblX = new System.Windows.Forms.Label();
            this.nudX = new System.Windows.Forms.NumericUpDown();
            this.lblY = new System.Windows.Forms.Label();
            this.nudY = new System.Windows.Forms.NumericUpDown();
            this.grpSize = new System.Windows.Forms.GroupBox();
            this.lblWidth = new System.Windows.Forms.Label();
            this.nudWidth = new System.Windows.Forms.NumericUpDown();
            this.lblHeight = new System.Windows.Forms.Label();
            this.nudHeight = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            this.grpPos.SuspendLayout();
            this.grpSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(12, 14);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(41, 12);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "类型：";
            // 
            // cmbType
            // 
            this.cmbType.Location = new System.Drawing.Point(64, 10);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(320, 20);
            this.cmbType.TabIndex = 1;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // lblList
            // 
            this.lblList.AutoSize = true;
            this.lblList.Location = new System.Drawing.Point(12, 42);
            this.lblList.Name = "lblList";
            this.lblList.Size = new System.Drawing.Size(41, 12);
            this.lblList.TabIndex = 2;
            this.lblList.Text = "列表：";
            // 
            // lstItems
            // 
            this.lstItems.Location = new System.Drawing.Point(14, 60);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(370, 100);
            this.lstItems.TabIndex = 3;
            this.lstItems.FormattingEnabled = true;
            this.lstItems.ItemHeight = 12;
            this.lstItems.MultiColumn = true;
            this.lstItems.DoubleClick += new System.EventHandler(this.lstItems_DoubleClick);
            // 
            // grpPos
            // 
            this.grpPos.Controls.Add(this.lblX);
            this.grpPos.Controls.Add(this.nudX);
            this.grpPos.Controls.Add(this.lblY);
            this.grpPos.Controls.Add(this.nudY);
            this.grpPos.Location = new System.Drawing.Point(12, 168);
            this.grpPos.Name = "grpPos";
            this.grpPos.Size = new System.Drawing.Size(180, 84);
            this.grpPos.TabIndex = 4;
            this.grpPos.Text = "左上位置(单位:mm)";
            // 
            // lblX
            // 
            this.lblX.AutoSize = true;
            this.lblX.Location = new System.Drawing.Point(12, 24);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(41, 12);
            this.lblX.TabIndex = 5;
            this.lblX.Text = "水平：";
            // 
            // nudX
            // 
            this.nudX.Location = new System.Drawing.Point(80, 20);
            this.nudX.Name = "nudX";
            this.nudX.Size = new System.Drawing.Size(80, 21);
            this.nudX.TabIndex = 6;
            this.nudX.DecimalPlaces = 1;
            this.nudX.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.nudX.Minimum = new decimal(new int[] {1000, 0, 0, -2147483648});
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.Location = new System.Drawing.Point(12, 54);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(41, 12);
            this.lblY.TabIndex = 7;
            this.lblY.Text = "垂直：";
            // 
            // nudY
            // 
            this.nudY.Location = new System.Drawing.Point(80, 50);
            this.nudY.Name = "nudY";
            this.nudY.Size = new System.Drawing.Size(80, 21);
            this.nudY.TabIndex = 8;
            this.nudY.DecimalPlaces = 1;
            this.nudY.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.nudY.Minimum = new decimal(new int[] {1000, 0, 0, -2147483648});
            // 
            // grpSize
            // 
            this.grpSize.Controls.Add(this.lblWidth);
            this.grpSize.Controls.Add(this.nudWidth);
            this.grpSize.Controls.Add(this.lblHeight);
            this.grpSize.Controls.Add(this.nudHeight);
            this.grpSize.Location = new System.Drawing.Point(204, 168);
            this.grpSize.Name = "grpSize";
            this.grpSize.Size = new System.Drawing.Size(180, 84);
            this.grpSize.TabIndex = 9;
            this.grpSize.Text = "大小(单位:mm)";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(12, 24);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(41, 12);
            this.lblWidth.TabIndex = 10;
            this.lblWidth.Text = "宽度：";
            // 
            // nudWidth
            // 
            this.nudWidth.Location = new System.Drawing.Point(80, 20);
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Size = new System.Drawing.Size(80, 21);
            this.nudWidth.TabIndex = 11;
            this.nudWidth.DecimalPlaces = 1;
            this.nudWidth.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.nudWidth.Minimum = new decimal(new int[] {1, 0, 0, 0});
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(12, 54);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(41, 12);
            this.lblHeight.TabIndex = 12;
            this.lblHeight.Text = "高度：";
            // 
            // nudHeight
            // 
            this.nudHeight.Location = new System.Drawing.Point(80, 50);
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Size = new System.Drawing.Size(80, 21);
            this.nudHeight.TabIndex = 13;
            this.nudHeight.DecimalPlaces = 1;
            this.nudHeight.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.nudHeight.Minimum = new decimal(new int[] {1, 0, 0, 0});
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(208, 264);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(304, 264);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmInsPicBarbolas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 302);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpSize);
            this.Controls.Add(this.grpPos);
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.lblList);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.lblType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInsPicBarbolas";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "图标";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Load += new System.EventHandler(this.frmInsPicBarbolas_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            this.grpPos.ResumeLayout(false);
            this.grpPos.PerformLayout();
            this.grpSize.ResumeLayout(false);
            this.grpSize.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.Label lblList;
        private System.Windows.Forms.ListBox lstItems;
        private System.Windows.Forms.GroupBox grpPos;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.NumericUpDown nudX;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.NumericUpDown nudY;
        private System.Windows.Forms.GroupBox grpSize;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.NumericUpDown nudWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.NumericUpDown nudHeight;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
