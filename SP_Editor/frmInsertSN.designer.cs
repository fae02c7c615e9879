using System;

namespace SP_Editor
{
    public partial class frmInsertSN
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox cb_numtype;
        private System.Windows.Forms.ComboBox cb_letter;
        private System.Windows.Forms.RadioButton rb_letter;
        private System.Windows.Forms.RadioButton rb_digit;
        private System.Windows.Forms.NumericUpDown NupCount_Value;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.NumericUpDown NupCount_SValue;
        private System.Windows.Forms.Label lbl_Start;
        private System.Windows.Forms.Label lbl_End;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbl_Start = new System.Windows.Forms.Label();
            this.NupCount_SValue = new System.Windows.Forms.NumericUpDown();
            this.cb_numtype = new System.Windows.Forms.ComboBox();
            this.cb_letter = new System.Windows.Forms.ComboBox();
            this.rb_letter = new System.Windows.Forms.RadioButton();
            this.rb_digit = new System.Windows.Forms.RadioButton();
            this.NupCount_Value = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lbl_End = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_SValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_Value)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox3.Controls.Add(this.lbl_Start);
            this.groupBox3.Controls.Add(this.NupCount_SValue);
            this.groupBox3.Controls.Add(this.lbl_End);
            this.groupBox3.Controls.Add(this.cb_numtype);
            this.groupBox3.Controls.Add(this.cb_letter);
            this.groupBox3.Controls.Add(this.rb_letter);
            this.groupBox3.Controls.Add(this.rb_digit);
            this.groupBox3.Controls.Add(this.NupCount_Value);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.groupBox3.Location = new System.Drawing.Point(12, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(341, 92);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            // 
            // lbl_Start
            // 
            this.lbl_Start.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lbl_Start.Location = new System.Drawing.Point(105, 95);
            this.lbl_Start.Name = "lbl_Start";
            this.lbl_Start.Size = new System.Drawing.Size(31, 20);
            this.lbl_Start.TabIndex = 41;
            this.lbl_Start.Text = "开始";
            this.lbl_Start.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lbl_Start.Visible = false;
            // 
            // NupCount_SValue
            // 
            this.NupCount_SValue.Location = new System.Drawing.Point(148, 92);
            this.NupCount_SValue.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.NupCount_SValue.Name = "NupCount_SValue";
            this.NupCount_SValue.Size = new System.Drawing.Size(63, 21);
            this.NupCount_SValue.TabIndex = 40;
            this.NupCount_SValue.Visible = false;
            // 
            // cb_numtype
            // 
            this.cb_numtype.FormattingEnabled = true;
            this.cb_numtype.Items.AddRange(new object[] {
            "0-999",
            "000-999"});
            this.cb_numtype.Location = new System.Drawing.Point(148, 60);
            this.cb_numtype.Name = "cb_numtype";
            this.cb_numtype.Size = new System.Drawing.Size(63, 20);
            this.cb_numtype.TabIndex = 37;
            // 
            // cb_letter
            // 
            this.cb_letter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_letter.Enabled = false;
            this.cb_letter.FormattingEnabled = true;
            this.cb_letter.Items.AddRange(new object[] {
            "a/A",
            "b/B",
            "c/C",
            "d/D",
            "e/E",
            "f/F",
            "g/G",
            "h/H",
            "i/I",
            "j/J",
            "k/K",
            "l/L",
            "m/M",
            "n/N",
            "o/O",
            "p/P",
            "q/Q",
            "r/R",
            "s/S",
            "t/T",
            "u/U",
            "v/V",
            "w/W",
            "x/X",
            "y/Y",
            "z/Z"});
            this.cb_letter.Location = new System.Drawing.Point(148, 16);
            this.cb_letter.Name = "cb_letter";
            this.cb_letter.Size = new System.Drawing.Size(63, 20);
            this.cb_letter.TabIndex = 35;
            // 
            // rb_letter
            // 
            this.rb_letter.AutoSize = true;
            this.rb_letter.Location = new System.Drawing.Point(89, 20);
            this.rb_letter.Name = "rb_letter";
            this.rb_letter.Size = new System.Drawing.Size(47, 16);
            this.rb_letter.TabIndex = 36;
            this.rb_letter.Text = "字母";
            this.rb_letter.UseVisualStyleBackColor = true;
            this.rb_letter.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // rb_digit
            // 
            this.rb_digit.AutoSize = true;
            this.rb_digit.Checked = true;
            this.rb_digit.Location = new System.Drawing.Point(89, 61);
            this.rb_digit.Name = "rb_digit";
            this.rb_digit.Size = new System.Drawing.Size(47, 16);
            this.rb_digit.TabIndex = 25;
            this.rb_digit.TabStop = true;
            this.rb_digit.Text = "数字";
            this.rb_digit.UseVisualStyleBackColor = true;
            this.rb_digit.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // NupCount_Value
            // 
            this.NupCount_Value.Location = new System.Drawing.Point(231, 61);
            this.NupCount_Value.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.NupCount_Value.Name = "NupCount_Value";
            this.NupCount_Value.Size = new System.Drawing.Size(63, 21);
            this.NupCount_Value.TabIndex = 35;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(6, 88);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(135, 20);
            this.label11.TabIndex = 32;
            this.label11.Text = "结束序号";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label11.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(197, 110);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(278, 110);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lbl_End
            // 
            this.lbl_End.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lbl_End.Location = new System.Drawing.Point(28, 40);
            this.lbl_End.Name = "lbl_End";
            this.lbl_End.Size = new System.Drawing.Size(31, 20);
            this.lbl_End.TabIndex = 39;
            this.lbl_End.Text = "结束";
            this.lbl_End.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmInsertSN
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(362, 144);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox3);
            this.Name = "frmInsertSN";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmInsertSN";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInsertSN_FormClosing);
            this.Load += new System.EventHandler(this.frmInsertSN_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_SValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NupCount_Value)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
