namespace SP_Editor
{
    partial class frmSpacing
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
            this.rbScale = new System.Windows.Forms.RadioButton();
            this.nudScale = new System.Windows.Forms.NumericUpDown();
            this.rbValue = new System.Windows.Forms.RadioButton();
            this.nudValue = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).BeginInit();
            this.SuspendLayout();
            // 
            // rbScale
            // 
            this.rbScale.AutoSize = true;
            this.rbScale.Location = new System.Drawing.Point(20, 20);
            this.rbScale.Name = "rbScale";
            this.rbScale.Size = new System.Drawing.Size(71, 16);
            this.rbScale.TabIndex = 0;
            this.rbScale.Text = "倍数(&S)";
            this.rbScale.UseVisualStyleBackColor = true;
            this.rbScale.CheckedChanged += new System.EventHandler(this.rbScale_CheckedChanged);
            // 
            // nudScale
            // 
            this.nudScale.Location = new System.Drawing.Point(120, 18);
            this.nudScale.Name = "nudScale";
            this.nudScale.Size = new System.Drawing.Size(80, 21);
            this.nudScale.TabIndex = 1;
            this.nudScale.DecimalPlaces = 1;
            this.nudScale.Increment = new decimal(new int[] {5, 0, 0, 65536});
            this.nudScale.Maximum = new decimal(new int[] {10, 0, 0, 0});
            this.nudScale.Minimum = new decimal(new int[] {1, 0, 0, 0});
            // 
            // rbValue
            // 
            this.rbValue.AutoSize = true;
            this.rbValue.Location = new System.Drawing.Point(20, 54);
            this.rbValue.Name = "rbValue";
            this.rbValue.Size = new System.Drawing.Size(83, 16);
            this.rbValue.TabIndex = 2;
            this.rbValue.Text = "固定值(&V)";
            this.rbValue.UseVisualStyleBackColor = true;
            this.rbValue.CheckedChanged += new System.EventHandler(this.rbScale_CheckedChanged);
            // 
            // nudValue
            // 
            this.nudValue.Location = new System.Drawing.Point(120, 52);
            this.nudValue.Name = "nudValue";
            this.nudValue.Size = new System.Drawing.Size(80, 21);
            this.nudValue.TabIndex = 3;
            this.nudValue.DecimalPlaces = 1;
            this.nudValue.Maximum = new decimal(new int[] {1000, 0, 0, 0});
            this.nudValue.Minimum = new decimal(new int[] {0, 0, 0, 0});
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(24, 94);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 26);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(124, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // frmSpacing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(228, 136);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.nudValue);
            this.Controls.Add(this.rbValue);
            this.Controls.Add(this.nudScale);
            this.Controls.Add(this.rbScale);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSpacing";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "间距";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.Load += new System.EventHandler(this.frmSpacing_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rbScale;
        private System.Windows.Forms.NumericUpDown nudScale;
        private System.Windows.Forms.RadioButton rbValue;
        private System.Windows.Forms.NumericUpDown nudValue;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
