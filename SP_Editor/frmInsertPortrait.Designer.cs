namespace SP_Editor
{
	partial class frmInsertPortrait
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInsertPortrait));
			this.pnlPreview = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbStyle = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbParts = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.hsbSelect = new System.Windows.Forms.HScrollBar();
			this.btnList = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkBoth = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbRugas = new System.Windows.Forms.ComboBox();
			this.lblInfo = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.btnResetSize = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.nudHeight = new System.Windows.Forms.NumericUpDown();
			this.label9 = new System.Windows.Forms.Label();
			this.nudWidth = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.nudY = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.nudX = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudX)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlPreview
			// 
			this.pnlPreview.BackColor = System.Drawing.Color.White;
			this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlPreview.Location = new System.Drawing.Point(6, 29);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Size = new System.Drawing.Size(180, 180);
			this.pnlPreview.TabIndex = 2;
			this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_Paint);
			this.pnlPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlPreview_MouseMove);
			this.pnlPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlPreview_MouseDown);
			this.pnlPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlPreview_MouseUp);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(6, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "预览：";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(210, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "面部特征(&F)：";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbStyle
			// 
			this.cmbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStyle.FormattingEnabled = true;
			this.cmbStyle.Items.AddRange(new object[] {
			"平均",
			"窄",
			"宽",
			"儿童",
			"眼距小",
			"眼距大"});
			this.cmbStyle.Location = new System.Drawing.Point(212, 29);
			this.cmbStyle.Name = "cmbStyle";
			this.cmbStyle.Size = new System.Drawing.Size(180, 20);
			this.cmbStyle.TabIndex = 3;
			this.cmbStyle.SelectedIndexChanged += new System.EventHandler(this.cmbStyle_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(210, 52);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 23);
			this.label3.TabIndex = 2;
			this.label3.Text = "局部(&P)：";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbParts
			// 
			this.cmbParts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbParts.FormattingEnabled = true;
			this.cmbParts.Items.AddRange(new object[] {
			"头部形状",
			"头发",
			"前刘海",
			"眉毛",
			"右眼",
			"左眼",
			"右耳",
			"左耳",
			"鼻",
			"嘴",
			"胡须",
			"眼镜",
			"其他"});
			this.cmbParts.Location = new System.Drawing.Point(212, 78);
			this.cmbParts.Name = "cmbParts";
			this.cmbParts.Size = new System.Drawing.Size(180, 20);
			this.cmbParts.TabIndex = 4;
			this.cmbParts.SelectedIndexChanged += new System.EventHandler(this.cmbParts_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(210, 101);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 23);
			this.label4.TabIndex = 2;
			this.label4.Text = "局部偏差(&V)：";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// hsbSelect
			// 
			this.hsbSelect.Location = new System.Drawing.Point(212, 126);
			this.hsbSelect.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
			this.hsbSelect.Maximum = 118;
			this.hsbSelect.Name = "hsbSelect";
			this.hsbSelect.Size = new System.Drawing.Size(150, 23);
			this.hsbSelect.TabIndex = 5;
			this.hsbSelect.Value = 1;
			this.hsbSelect.ValueChanged += new System.EventHandler(this.hsbSelect_ValueChanged);
			// 
			// btnList
			// 
			this.btnList.ImageIndex = 0;
			this.btnList.ImageList = this.imageList1;
			this.btnList.Location = new System.Drawing.Point(368, 126);
			this.btnList.Name = "btnList";
			this.btnList.Size = new System.Drawing.Size(24, 23);
			this.btnList.TabIndex = 6;
			this.btnList.UseVisualStyleBackColor = true;
			this.btnList.Click += new System.EventHandler(this.btnList_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			this.imageList1.Images.SetKeyName(0, "list.bmp");
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(327, 277);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(245, 277);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkBoth);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.cmbRugas);
			this.groupBox1.Location = new System.Drawing.Point(212, 155);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(180, 72);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "选项";
			// 
			// chkBoth
			// 
			this.chkBoth.AutoSize = true;
			this.chkBoth.Checked = true;
			this.chkBoth.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkBoth.Location = new System.Drawing.Point(8, 49);
			this.chkBoth.Name = "chkBoth";
			this.chkBoth.Size = new System.Drawing.Size(114, 16);
			this.chkBoth.TabIndex = 1;
			this.chkBoth.Text = "改变左右两边(&B)";
			this.chkBoth.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(6, 18);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(42, 20);
			this.label6.TabIndex = 2;
			this.label6.Text = "皱纹：";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbRugas
			// 
			this.cmbRugas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRugas.FormattingEnabled = true;
			this.cmbRugas.Items.AddRange(new object[] {
			"无",
			"少许",
			"一些",
			"许多",
			"大量"});
			this.cmbRugas.Location = new System.Drawing.Point(54, 18);
			this.cmbRugas.Name = "cmbRugas";
			this.cmbRugas.Size = new System.Drawing.Size(120, 20);
			this.cmbRugas.TabIndex = 0;
			this.cmbRugas.SelectedIndexChanged += new System.EventHandler(this.cmbRugas_SelectedIndexChanged);
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(317, 101);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(69, 20);
			this.lblInfo.TabIndex = 2;
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(4, 5);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(408, 264);
			this.tabControl1.TabIndex = 10;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.pnlPreview);
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.lblInfo);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.label3);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.btnList);
			this.tabPage1.Controls.Add(this.cmbStyle);
			this.tabPage1.Controls.Add(this.hsbSelect);
			this.tabPage1.Controls.Add(this.cmbParts);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(400, 239);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "  肖像  ";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.btnResetSize);
			this.tabPage2.Controls.Add(this.groupBox3);
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(400, 239);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "  属性  ";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// btnResetSize
			// 
			this.btnResetSize.Location = new System.Drawing.Point(310, 210);
			this.btnResetSize.Name = "btnResetSize";
			this.btnResetSize.Size = new System.Drawing.Size(84, 23);
			this.btnResetSize.TabIndex = 0;
			this.btnResetSize.Text = "重设大小(&R)";
			this.btnResetSize.UseVisualStyleBackColor = true;
			this.btnResetSize.Click += new System.EventHandler(this.btnResetSize_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.nudHeight);
			this.groupBox3.Controls.Add(this.label9);
			this.groupBox3.Controls.Add(this.nudWidth);
			this.groupBox3.Controls.Add(this.label10);
			this.groupBox3.Location = new System.Drawing.Point(6, 68);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(388, 56);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "大小(单位:mm)";
			// 
			// nudHeight
			// 
			this.nudHeight.Location = new System.Drawing.Point(282, 21);
			this.nudHeight.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.nudHeight.Minimum = new decimal(new int[] {
			8,
			0,
			0,
			0});
			this.nudHeight.Name = "nudHeight";
			this.nudHeight.Size = new System.Drawing.Size(100, 21);
			this.nudHeight.TabIndex = 3;
			this.nudHeight.Value = new decimal(new int[] {
			25,
			0,
			0,
			0});
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(214, 21);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(62, 21);
			this.label9.TabIndex = 2;
			this.label9.Text = "高度：(&E)";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudWidth
			// 
			this.nudWidth.Location = new System.Drawing.Point(74, 19);
			this.nudWidth.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.nudWidth.Minimum = new decimal(new int[] {
			8,
			0,
			0,
			0});
			this.nudWidth.Name = "nudWidth";
			this.nudWidth.Size = new System.Drawing.Size(100, 21);
			this.nudWidth.TabIndex = 1;
			this.nudWidth.Value = new decimal(new int[] {
			25,
			0,
			0,
			0});
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(6, 19);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(62, 21);
			this.label10.TabIndex = 0;
			this.label10.Text = "宽度：(&W)";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.nudY);
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.nudX);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Location = new System.Drawing.Point(6, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(388, 56);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "左上位置(单位:mm)";
			// 
			// nudY
			// 
			this.nudY.DecimalPlaces = 2;
			this.nudY.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.nudY.Location = new System.Drawing.Point(282, 21);
			this.nudY.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.nudY.Minimum = new decimal(new int[] {
			1000,
			0,
			0,
			-2147483648});
			this.nudY.Name = "nudY";
			this.nudY.Size = new System.Drawing.Size(100, 21);
			this.nudY.TabIndex = 3;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(214, 21);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(62, 21);
			this.label8.TabIndex = 2;
			this.label8.Text = "垂直：(&V)";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudX
			// 
			this.nudX.DecimalPlaces = 2;
			this.nudX.Increment = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.nudX.Location = new System.Drawing.Point(74, 19);
			this.nudX.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.nudX.Minimum = new decimal(new int[] {
			1000,
			0,
			0,
			-2147483648});
			this.nudX.Name = "nudX";
			this.nudX.Size = new System.Drawing.Size(100, 21);
			this.nudX.TabIndex = 1;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(6, 19);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(62, 21);
			this.label7.TabIndex = 0;
			this.label7.Text = "水平：(&H)";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmInsertPortrait
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(414, 312);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInsertPortrait";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "合成肖像";
			this.Load += new System.EventHandler(this.frmInsertPortrait_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInsertPortrait_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel pnlPreview;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbStyle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbParts;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.HScrollBar hsbSelect;
		private System.Windows.Forms.Button btnList;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkBoth;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cmbRugas;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.NumericUpDown nudY;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown nudX;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button btnResetSize;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.NumericUpDown nudHeight;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.NumericUpDown nudWidth;
		private System.Windows.Forms.Label label10;
	}
}
