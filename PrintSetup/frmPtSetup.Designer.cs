namespace PrintSetup
{
    partial class frmPtSetup
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPtSetup));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPrinterOther = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblPrinterType = new System.Windows.Forms.Label();
            this.lable13 = new System.Windows.Forms.Label();
            this.lblPrinterState = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblPrinterName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbxRange = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rdoPart = new System.Windows.Forms.RadioButton();
            this.rdoCurentPage = new System.Windows.Forms.RadioButton();
            this.rdoAll = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblOBO = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cbxOneByOne = new System.Windows.Forms.CheckBox();
            this.nudCopy = new System.Windows.Forms.NumericUpDown();
            this.lblcopy = new System.Windows.Forms.Label();
            this.gbxSN = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.nudCount = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cmbTurn = new System.Windows.Forms.ComboBox();
            this.cmbDeepness = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.btnPageSetup = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopy)).BeginInit();
            this.gbxSN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCount)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblPrinterOther);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.lblPrinterType);
            this.groupBox1.Controls.Add(this.lable13);
            this.groupBox1.Controls.Add(this.lblPrinterState);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblPrinterName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnRefresh);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(424, 114);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "打印机";
            // 
            // lblPrinterOther
            // 
            this.lblPrinterOther.Location = new System.Drawing.Point(55, 86);
            this.lblPrinterOther.Name = "lblPrinterOther";
            this.lblPrinterOther.Size = new System.Drawing.Size(282, 23);
            this.lblPrinterOther.TabIndex = 1;
            this.lblPrinterOther.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(6, 86);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 23);
            this.label6.TabIndex = 1;
            this.label6.Text = "备注：";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrinterType
            // 
            this.lblPrinterType.Location = new System.Drawing.Point(55, 63);
            this.lblPrinterType.Name = "lblPrinterType";
            this.lblPrinterType.Size = new System.Drawing.Size(282, 23);
            this.lblPrinterType.TabIndex = 1;
            this.lblPrinterType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lable13
            // 
            this.lable13.Location = new System.Drawing.Point(6, 63);
            this.lable13.Name = "lable13";
            this.lable13.Size = new System.Drawing.Size(43, 23);
            this.lable13.TabIndex = 1;
            this.lable13.Text = "类型：";
            this.lable13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrinterState
            // 
            this.lblPrinterState.Location = new System.Drawing.Point(55, 40);
            this.lblPrinterState.Name = "lblPrinterState";
            this.lblPrinterState.Size = new System.Drawing.Size(282, 23);
            this.lblPrinterState.TabIndex = 1;
            this.lblPrinterState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "状态：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrinterName
            // 
            this.lblPrinterName.Location = new System.Drawing.Point(55, 17);
            this.lblPrinterName.Name = "lblPrinterName";
            this.lblPrinterName.Size = new System.Drawing.Size(282, 23);
            this.lblPrinterName.TabIndex = 1;
            this.lblPrinterName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "名称：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(343, 17);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbxRange);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.rdoPart);
            this.groupBox2.Controls.Add(this.rdoCurentPage);
            this.groupBox2.Controls.Add(this.rdoAll);
            this.groupBox2.Location = new System.Drawing.Point(12, 132);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(207, 137);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "页码范围";
            // 
            // tbxRange
            // 
            this.tbxRange.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tbxRange.Location = new System.Drawing.Point(97, 68);
            this.tbxRange.Name = "tbxRange";
            this.tbxRange.Size = new System.Drawing.Size(100, 21);
            this.tbxRange.TabIndex = 1;
            this.tbxRange.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbxRange_KeyPress);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 95);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(189, 28);
            this.label3.TabIndex = 1;
            this.label3.Text = "请键入页码或用逗号分割的页码范围(例如：1,3,5-12)。";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rdoPart
            // 
            this.rdoPart.AutoSize = true;
            this.rdoPart.Location = new System.Drawing.Point(8, 70);
            this.rdoPart.Name = "rdoPart";
            this.rdoPart.Size = new System.Drawing.Size(83, 16);
            this.rdoPart.TabIndex = 0;
            this.rdoPart.TabStop = true;
            this.rdoPart.Text = "页码范围：";
            this.rdoPart.UseVisualStyleBackColor = true;
            this.rdoPart.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // rdoCurentPage
            // 
            this.rdoCurentPage.AutoSize = true;
            this.rdoCurentPage.Location = new System.Drawing.Point(8, 45);
            this.rdoCurentPage.Name = "rdoCurentPage";
            this.rdoCurentPage.Size = new System.Drawing.Size(59, 16);
            this.rdoCurentPage.TabIndex = 0;
            this.rdoCurentPage.TabStop = true;
            this.rdoCurentPage.Text = "当前页";
            this.rdoCurentPage.UseVisualStyleBackColor = true;
            this.rdoCurentPage.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // rdoAll
            // 
            this.rdoAll.AutoSize = true;
            this.rdoAll.Location = new System.Drawing.Point(8, 20);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.Size = new System.Drawing.Size(47, 16);
            this.rdoAll.TabIndex = 0;
            this.rdoAll.TabStop = true;
            this.rdoAll.Text = "全部";
            this.rdoAll.UseVisualStyleBackColor = true;
            this.rdoAll.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblOBO);
            this.groupBox3.Controls.Add(this.cbxOneByOne);
            this.groupBox3.Controls.Add(this.nudCopy);
            this.groupBox3.Controls.Add(this.lblcopy);
            this.groupBox3.Location = new System.Drawing.Point(229, 132);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(207, 114);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "副本";
            // 
            // lblOBO
            // 
            this.lblOBO.ImageIndex = 1;
            this.lblOBO.ImageList = this.imageList1;
            this.lblOBO.Location = new System.Drawing.Point(6, 57);
            this.lblOBO.Name = "lblOBO";
            this.lblOBO.Size = new System.Drawing.Size(100, 48);
            this.lblOBO.TabIndex = 4;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "one by one1.bmp");
            this.imageList1.Images.SetKeyName(1, "one by one2.bmp");
            // 
            // cbxOneByOne
            // 
            this.cbxOneByOne.AutoSize = true;
            this.cbxOneByOne.Checked = true;
            this.cbxOneByOne.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxOneByOne.Location = new System.Drawing.Point(129, 56);
            this.cbxOneByOne.Name = "cbxOneByOne";
            this.cbxOneByOne.Size = new System.Drawing.Size(72, 16);
            this.cbxOneByOne.TabIndex = 3;
            this.cbxOneByOne.Text = "逐份打印";
            this.cbxOneByOne.UseVisualStyleBackColor = true;
            this.cbxOneByOne.CheckedChanged += new System.EventHandler(this.cbxOneByOne_CheckedChanged);
            // 
            // nudCopy
            // 
            this.nudCopy.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.nudCopy.Location = new System.Drawing.Point(81, 18);
            this.nudCopy.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudCopy.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCopy.Name = "nudCopy";
            this.nudCopy.Size = new System.Drawing.Size(120, 21);
            this.nudCopy.TabIndex = 2;
            this.nudCopy.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCopy.Validated += new System.EventHandler(this.nudCopy_Validated);
            // 
            // lblcopy
            // 
            this.lblcopy.Location = new System.Drawing.Point(6, 17);
            this.lblcopy.Name = "lblcopy";
            this.lblcopy.Size = new System.Drawing.Size(43, 23);
            this.lblcopy.TabIndex = 1;
            this.lblcopy.Text = "份数：";
            this.lblcopy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gbxSN
            // 
            this.gbxSN.Controls.Add(this.label7);
            this.gbxSN.Controls.Add(this.nudCount);
            this.gbxSN.Location = new System.Drawing.Point(12, 275);
            this.gbxSN.Name = "gbxSN";
            this.gbxSN.Size = new System.Drawing.Size(207, 51);
            this.gbxSN.TabIndex = 3;
            this.gbxSN.TabStop = false;
            this.gbxSN.Text = "序号";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(6, 17);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 23);
            this.label7.TabIndex = 1;
            this.label7.Text = "计数：";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudCount
            // 
            this.nudCount.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.nudCount.Location = new System.Drawing.Point(77, 18);
            this.nudCount.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCount.Name = "nudCount";
            this.nudCount.Size = new System.Drawing.Size(120, 21);
            this.nudCount.TabIndex = 2;
            this.nudCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCount.Validated += new System.EventHandler(this.nudCount_Validated);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cmbTurn);
            this.groupBox4.Controls.Add(this.cmbDeepness);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(229, 252);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(207, 74);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "高级";
            // 
            // cmbTurn
            // 
            this.cmbTurn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTurn.FormattingEnabled = true;
            this.cmbTurn.Items.AddRange(new object[] {
            "无",
            "水平翻转",
            "垂直翻转",
            "水平加垂直翻转"});
            this.cmbTurn.Location = new System.Drawing.Point(67, 44);
            this.cmbTurn.Name = "cmbTurn";
            this.cmbTurn.Size = new System.Drawing.Size(134, 20);
            this.cmbTurn.TabIndex = 0;
            this.cmbTurn.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // cmbDeepness
            // 
            this.cmbDeepness.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDeepness.FormattingEnabled = true;
            this.cmbDeepness.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.cmbDeepness.Location = new System.Drawing.Point(67, 18);
            this.cmbDeepness.Name = "cmbDeepness";
            this.cmbDeepness.Size = new System.Drawing.Size(134, 20);
            this.cmbDeepness.TabIndex = 0;
            this.cmbDeepness.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(6, 43);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(43, 23);
            this.label9.TabIndex = 1;
            this.label9.Text = "翻转：";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(6, 17);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 23);
            this.label8.TabIndex = 1;
            this.label8.Text = "浓度：";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnPageSetup
            // 
            this.btnPageSetup.Location = new System.Drawing.Point(12, 343);
            this.btnPageSetup.Name = "btnPageSetup";
            this.btnPageSetup.Size = new System.Drawing.Size(99, 23);
            this.btnPageSetup.TabIndex = 5;
            this.btnPageSetup.Text = "材料选项...";
            this.btnPageSetup.UseVisualStyleBackColor = true;
            this.btnPageSetup.Click += new System.EventHandler(this.btnPageSetup_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(361, 343);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(280, 343);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label10
            // 
            this.label10.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label10.Location = new System.Drawing.Point(10, 335);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(426, 1);
            this.label10.TabIndex = 8;
            // 
            // tmrMain
            // 
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // frmPtSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(448, 376);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPageSetup);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.gbxSN);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPtSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmPtSetup_FormClosed);
            this.Load += new System.EventHandler(this.frmPtSetup_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopy)).EndInit();
            this.gbxSN.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudCount)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblPrinterName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblPrinterOther;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblPrinterType;
        private System.Windows.Forms.Label lable13;
        private System.Windows.Forms.Label lblPrinterState;
        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox tbxRange;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rdoPart;
        private System.Windows.Forms.RadioButton rdoAll;
        private System.Windows.Forms.CheckBox cbxOneByOne;
        private System.Windows.Forms.NumericUpDown nudCopy;
        private System.Windows.Forms.Label lblcopy;

        private System.Windows.Forms.GroupBox gbxSN;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nudCount;

        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox cmbDeepness;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cmbTurn;
        private System.Windows.Forms.Label label9;

        private System.Windows.Forms.Button btnPageSetup;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.RadioButton rdoCurentPage;
        private System.Windows.Forms.Label lblOBO;
        private System.Windows.Forms.ImageList imageList1;
    }
}
