namespace SP_Editor
{
    partial class frmSelectSN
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
            this.lblSnType = new System.Windows.Forms.Label();
            this.combSNType = new System.Windows.Forms.ComboBox();
            this.lblStartVal = new System.Windows.Forms.Label();
            this.lblEndVal = new System.Windows.Forms.Label();
            this.txtStartVal = new System.Windows.Forms.TextBox();
            this.txtEndVal = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCanel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSnType
            // 
            this.lblSnType.AutoSize = true;
            this.lblSnType.Font = new System.Drawing.Font("宋体", 12F);
            this.lblSnType.Location = new System.Drawing.Point(36, 32);
            this.lblSnType.Name = "lblSnType";
            this.lblSnType.Size = new System.Drawing.Size(56, 16);
            this.lblSnType.TabIndex = 0;
            this.lblSnType.Text = "类型：";
            // 
            // combSNType
            // 
            this.combSNType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combSNType.Font = new System.Drawing.Font("宋体", 12F);
            this.combSNType.FormattingEnabled = true;
            this.combSNType.Items.AddRange(new object[] {
            "0-999",
            "000-999",
            "a-z",
            "A-Z"});
            this.combSNType.Location = new System.Drawing.Point(107, 29);
            this.combSNType.Name = "combSNType";
            this.combSNType.Size = new System.Drawing.Size(140, 24);
            this.combSNType.TabIndex = 36;
            this.combSNType.TextChanged += new System.EventHandler(this.combSNType_TextChanged);
            // 
            // lblStartVal
            // 
            this.lblStartVal.AutoSize = true;
            this.lblStartVal.Font = new System.Drawing.Font("宋体", 12F);
            this.lblStartVal.Location = new System.Drawing.Point(36, 73);
            this.lblStartVal.Name = "lblStartVal";
            this.lblStartVal.Size = new System.Drawing.Size(72, 16);
            this.lblStartVal.TabIndex = 37;
            this.lblStartVal.Text = "起始值：";
            // 
            // lblEndVal
            // 
            this.lblEndVal.AutoSize = true;
            this.lblEndVal.Font = new System.Drawing.Font("宋体", 12F);
            this.lblEndVal.Location = new System.Drawing.Point(36, 116);
            this.lblEndVal.Name = "lblEndVal";
            this.lblEndVal.Size = new System.Drawing.Size(72, 16);
            this.lblEndVal.TabIndex = 38;
            this.lblEndVal.Text = "结束值：";
            // 
            // txtStartVal
            // 
            this.txtStartVal.Font = new System.Drawing.Font("宋体", 12F);
            this.txtStartVal.Location = new System.Drawing.Point(107, 68);
            this.txtStartVal.Name = "txtStartVal";
            this.txtStartVal.Size = new System.Drawing.Size(140, 26);
            this.txtStartVal.TabIndex = 39;
            this.txtStartVal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStartVal_KeyPress);
            // 
            // txtEndVal
            // 
            this.txtEndVal.Font = new System.Drawing.Font("宋体", 12F);
            this.txtEndVal.Location = new System.Drawing.Point(107, 111);
            this.txtEndVal.Name = "txtEndVal";
            this.txtEndVal.Size = new System.Drawing.Size(140, 26);
            this.txtEndVal.TabIndex = 40;
            this.txtEndVal.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtEndVal_KeyPress);
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("宋体", 12F);
            this.btnOk.Location = new System.Drawing.Point(48, 169);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 31);
            this.btnOk.TabIndex = 41;
            this.btnOk.Text = "确认";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCanel
            // 
            this.btnCanel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCanel.Font = new System.Drawing.Font("宋体", 12F);
            this.btnCanel.Location = new System.Drawing.Point(157, 169);
            this.btnCanel.Name = "btnCanel";
            this.btnCanel.Size = new System.Drawing.Size(90, 31);
            this.btnCanel.TabIndex = 42;
            this.btnCanel.Text = "取消";
            this.btnCanel.UseVisualStyleBackColor = true;
            this.btnCanel.Click += new System.EventHandler(this.btnCanel_Click);
            // 
            // frmSelectSN
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(280, 218);
            this.Controls.Add(this.btnCanel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtEndVal);
            this.Controls.Add(this.txtStartVal);
            this.Controls.Add(this.lblEndVal);
            this.Controls.Add(this.lblStartVal);
            this.Controls.Add(this.combSNType);
            this.Controls.Add(this.lblSnType);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelectSN";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmSelectSN";
            this.Load += new System.EventHandler(this.frmSelectSN_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblSnType;
        private System.Windows.Forms.ComboBox combSNType;
        private System.Windows.Forms.Label lblStartVal;
        private System.Windows.Forms.Label lblEndVal;
        private System.Windows.Forms.TextBox txtStartVal;
        private System.Windows.Forms.TextBox txtEndVal;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCanel;
    }
}
