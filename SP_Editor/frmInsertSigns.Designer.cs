using System.Drawing.Printing;
namespace SP_Editor {
    partial class frmInsertSigns {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnResetSize;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown nudHeight;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown nudWidth;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown nudY;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown nudX;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ImageList imageList4;
        private System.Windows.Forms.ImageList imageList5;
        private System.Windows.Forms.ImageList imageList6;
        private System.Windows.Forms.ImageList imageList7;
        private System.Windows.Forms.ImageList imageList8;
        private System.Windows.Forms.ImageList imageList9;
        private System.Windows.Forms.ImageList imageList10;
        private System.Windows.Forms.ImageList imageList11;
        private System.Windows.Forms.CheckBox chkLock;
        private System.Windows.Forms.ImageList imageList3;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInsertSigns));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.listView = new System.Windows.Forms.ListView();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.btnResetSize = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkLock = new System.Windows.Forms.CheckBox();
            this.nudHeight = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.nudWidth = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nudY = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.nudX = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.imageList4 = new System.Windows.Forms.ImageList(this.components);
            this.imageList5 = new System.Windows.Forms.ImageList(this.components);
            this.imageList6 = new System.Windows.Forms.ImageList(this.components);
            this.imageList7 = new System.Windows.Forms.ImageList(this.components);
            this.imageList8 = new System.Windows.Forms.ImageList(this.components);
            this.imageList9 = new System.Windows.Forms.ImageList(this.components);
            this.imageList10 = new System.Windows.Forms.ImageList(this.components);
            this.imageList11 = new System.Windows.Forms.ImageList(this.components);
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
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
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(4, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(403, 264);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.listView);
            this.tabPage1.Controls.Add(this.cmbType);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(395, 239);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "  标识  ";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // listView
            // 
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(8, 50);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(386, 183);
            this.listView.TabIndex = 1;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDoubleClick);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            // 
            // cmbType
            // 
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            "安全标志",
            "包装储运图示标志",
            "常用邮政设备图形符号",
            "道路交通标志",
            "公共信息标志用图形符号",
            "机床设备用图形符号",
            "矿山安全标志",
            "旅游饭店用公共信息图形符号",
            "民用航空公共信息标志用图形符号",
            "铁路客运服务图形标志",
            "通用设备用图形符号"});
            this.cmbType.Location = new System.Drawing.Point(51, 7);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(240, 20);
            this.cmbType.TabIndex = 0;
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "标识列表：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(6, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "类型：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.btnResetSize);
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(395, 239);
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
            this.groupBox3.Controls.Add(this.chkLock);
            this.groupBox3.Controls.Add(this.nudHeight);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.nudWidth);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Location = new System.Drawing.Point(4, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(391, 75);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "大小(单位:mm)";
            // 
            // chkLock
            // 
            this.chkLock.AutoSize = true;
            this.chkLock.Checked = true;
            this.chkLock.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLock.Location = new System.Drawing.Point(8, 53);
            this.chkLock.Name = "chkLock";
            this.chkLock.Size = new System.Drawing.Size(198, 16);
            this.chkLock.TabIndex = 2;
            this.chkLock.Text = "锁定长宽比(相对于原始尺寸)(&L)";
            this.chkLock.UseVisualStyleBackColor = true;
            // 
            // nudHeight
            // 
            this.nudHeight.DecimalPlaces = 2;
            this.nudHeight.Location = new System.Drawing.Point(282, 21);
            this.nudHeight.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Size = new System.Drawing.Size(100, 21);
            this.nudHeight.TabIndex = 1;
            this.nudHeight.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.nudHeight.ValueChanged += new System.EventHandler(this.nudHeight_ValueChanged);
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
            this.nudWidth.DecimalPlaces = 2;
            this.nudWidth.Location = new System.Drawing.Point(74, 19);
            this.nudWidth.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Size = new System.Drawing.Size(100, 21);
            this.nudWidth.TabIndex = 0;
            this.nudWidth.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.nudWidth.ValueChanged += new System.EventHandler(this.nudWidth_ValueChanged);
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
            this.groupBox2.Location = new System.Drawing.Point(5, 87);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(388, 56);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "左上位置(单位:mm)";
            this.groupBox2.Visible = false;
            // 
            // nudY
            // 
            this.nudY.DecimalPlaces = 2;
            this.nudY.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.nudY.Location = new System.Drawing.Point(272, 21);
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
            this.nudY.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(204, 23);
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
            this.nudX.Location = new System.Drawing.Point(92, 21);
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
            this.nudX.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(6, 19);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(89, 21);
            this.label7.TabIndex = 0;
            this.label7.Text = "水平：(&H)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(326, 277);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "01.bmp");
            this.imageList1.Images.SetKeyName(1, "02.bmp");
            this.imageList1.Images.SetKeyName(2, "03.bmp");
            this.imageList1.Images.SetKeyName(3, "04.bmp");
            this.imageList1.Images.SetKeyName(4, "05.bmp");
            this.imageList1.Images.SetKeyName(5, "06.bmp");
            this.imageList1.Images.SetKeyName(6, "07.bmp");
            this.imageList1.Images.SetKeyName(7, "08.bmp");
            this.imageList1.Images.SetKeyName(8, "09.bmp");
            this.imageList1.Images.SetKeyName(9, "10.bmp");
            this.imageList1.Images.SetKeyName(10, "11.bmp");
            this.imageList1.Images.SetKeyName(11, "12.bmp");
            this.imageList1.Images.SetKeyName(12, "13.bmp");
            this.imageList1.Images.SetKeyName(13, "14.bmp");
            this.imageList1.Images.SetKeyName(14, "15.bmp");
            this.imageList1.Images.SetKeyName(15, "16.bmp");
            this.imageList1.Images.SetKeyName(16, "17.bmp");
            this.imageList1.Images.SetKeyName(17, "18.bmp");
            this.imageList1.Images.SetKeyName(18, "19.bmp");
            this.imageList1.Images.SetKeyName(19, "20.bmp");
            this.imageList1.Images.SetKeyName(20, "21.bmp");
            this.imageList1.Images.SetKeyName(21, "22.bmp");
            this.imageList1.Images.SetKeyName(22, "23.bmp");
            this.imageList1.Images.SetKeyName(23, "24.bmp");
            this.imageList1.Images.SetKeyName(24, "25.bmp");
            this.imageList1.Images.SetKeyName(25, "26.bmp");
            this.imageList1.Images.SetKeyName(26, "27.bmp");
            this.imageList1.Images.SetKeyName(27, "28.bmp");
            this.imageList1.Images.SetKeyName(28, "29.bmp");
            this.imageList1.Images.SetKeyName(29, "30.bmp");
            this.imageList1.Images.SetKeyName(30, "31.bmp");
            this.imageList1.Images.SetKeyName(31, "32.bmp");
            this.imageList1.Images.SetKeyName(32, "33.bmp");
            this.imageList1.Images.SetKeyName(33, "34.bmp");
            this.imageList1.Images.SetKeyName(34, "35.bmp");
            this.imageList1.Images.SetKeyName(35, "36.bmp");
            this.imageList1.Images.SetKeyName(36, "37.bmp");
            this.imageList1.Images.SetKeyName(37, "38.bmp");
            this.imageList1.Images.SetKeyName(38, "39.bmp");
            this.imageList1.Images.SetKeyName(39, "40.bmp");
            this.imageList1.Images.SetKeyName(40, "41.bmp");
            this.imageList1.Images.SetKeyName(41, "42.bmp");
            this.imageList1.Images.SetKeyName(42, "43.bmp");
            this.imageList1.Images.SetKeyName(43, "44.bmp");
            this.imageList1.Images.SetKeyName(44, "45.bmp");
            this.imageList1.Images.SetKeyName(45, "46.bmp");
            this.imageList1.Images.SetKeyName(46, "47.bmp");
            this.imageList1.Images.SetKeyName(47, "48.bmp");
            this.imageList1.Images.SetKeyName(48, "49.bmp");
            this.imageList1.Images.SetKeyName(49, "50.bmp");
            this.imageList1.Images.SetKeyName(50, "51.bmp");
            this.imageList1.Images.SetKeyName(51, "52.bmp");
            this.imageList1.Images.SetKeyName(52, "53.bmp");
            this.imageList1.Images.SetKeyName(53, "54.bmp");
            this.imageList1.Images.SetKeyName(54, "55.bmp");
            this.imageList1.Images.SetKeyName(55, "56.bmp");
            this.imageList1.Images.SetKeyName(56, "57.bmp");
            this.imageList1.Images.SetKeyName(57, "58.bmp");
            this.imageList1.Images.SetKeyName(58, "59.bmp");
            this.imageList1.Images.SetKeyName(59, "60.bmp");
            this.imageList1.Images.SetKeyName(60, "61.bmp");
            this.imageList1.Images.SetKeyName(61, "62.bmp");
            this.imageList1.Images.SetKeyName(62, "63.bmp");
            this.imageList1.Images.SetKeyName(63, "64.bmp");
            this.imageList1.Images.SetKeyName(64, "65.bmp");
            this.imageList1.Images.SetKeyName(65, "66.bmp");
            this.imageList1.Images.SetKeyName(66, "67.bmp");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "01.bmp");
            this.imageList2.Images.SetKeyName(1, "02.bmp");
            this.imageList2.Images.SetKeyName(2, "03.bmp");
            this.imageList2.Images.SetKeyName(3, "04.bmp");
            this.imageList2.Images.SetKeyName(4, "05.bmp");
            this.imageList2.Images.SetKeyName(5, "06.bmp");
            this.imageList2.Images.SetKeyName(6, "07.bmp");
            this.imageList2.Images.SetKeyName(7, "08.bmp");
            this.imageList2.Images.SetKeyName(8, "09.bmp");
            this.imageList2.Images.SetKeyName(9, "10.bmp");
            this.imageList2.Images.SetKeyName(10, "11.bmp");
            this.imageList2.Images.SetKeyName(11, "12.bmp");
            this.imageList2.Images.SetKeyName(12, "13.bmp");
            this.imageList2.Images.SetKeyName(13, "14.bmp");
            this.imageList2.Images.SetKeyName(14, "15.bmp");
            // 
            // imageList4
            // 
            this.imageList4.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList4.ImageStream")));
            this.imageList4.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList4.Images.SetKeyName(0, "001.bmp");
            this.imageList4.Images.SetKeyName(1, "002.bmp");
            this.imageList4.Images.SetKeyName(2, "003.bmp");
            this.imageList4.Images.SetKeyName(3, "004.bmp");
            this.imageList4.Images.SetKeyName(4, "005.bmp");
            this.imageList4.Images.SetKeyName(5, "006.bmp");
            this.imageList4.Images.SetKeyName(6, "007.bmp");
            this.imageList4.Images.SetKeyName(7, "008.bmp");
            this.imageList4.Images.SetKeyName(8, "009.bmp");
            this.imageList4.Images.SetKeyName(9, "010.bmp");
            this.imageList4.Images.SetKeyName(10, "011.bmp");
            this.imageList4.Images.SetKeyName(11, "012.bmp");
            this.imageList4.Images.SetKeyName(12, "013.bmp");
            this.imageList4.Images.SetKeyName(13, "014.bmp");
            this.imageList4.Images.SetKeyName(14, "015.bmp");
            this.imageList4.Images.SetKeyName(15, "016.bmp");
            this.imageList4.Images.SetKeyName(16, "017.bmp");
            this.imageList4.Images.SetKeyName(17, "018.bmp");
            this.imageList4.Images.SetKeyName(18, "019.bmp");
            this.imageList4.Images.SetKeyName(19, "020.bmp");
            this.imageList4.Images.SetKeyName(20, "021.bmp");
            this.imageList4.Images.SetKeyName(21, "022.bmp");
            this.imageList4.Images.SetKeyName(22, "023.bmp");
            this.imageList4.Images.SetKeyName(23, "024.bmp");
            this.imageList4.Images.SetKeyName(24, "025.bmp");
            this.imageList4.Images.SetKeyName(25, "026.bmp");
            this.imageList4.Images.SetKeyName(26, "027.bmp");
            this.imageList4.Images.SetKeyName(27, "028.bmp");
            this.imageList4.Images.SetKeyName(28, "029.bmp");
            this.imageList4.Images.SetKeyName(29, "030.bmp");
            this.imageList4.Images.SetKeyName(30, "031.bmp");
            this.imageList4.Images.SetKeyName(31, "032.bmp");
            this.imageList4.Images.SetKeyName(32, "033.bmp");
            this.imageList4.Images.SetKeyName(33, "034.bmp");
            this.imageList4.Images.SetKeyName(34, "035.bmp");
            this.imageList4.Images.SetKeyName(35, "036.bmp");
            this.imageList4.Images.SetKeyName(36, "037.bmp");
            this.imageList4.Images.SetKeyName(37, "038.bmp");
            this.imageList4.Images.SetKeyName(38, "039.bmp");
            this.imageList4.Images.SetKeyName(39, "040.bmp");
            this.imageList4.Images.SetKeyName(40, "041.bmp");
            this.imageList4.Images.SetKeyName(41, "042.bmp");
            this.imageList4.Images.SetKeyName(42, "043.bmp");
            this.imageList4.Images.SetKeyName(43, "044.bmp");
            this.imageList4.Images.SetKeyName(44, "045.bmp");
            this.imageList4.Images.SetKeyName(45, "046.bmp");
            this.imageList4.Images.SetKeyName(46, "047.bmp");
            this.imageList4.Images.SetKeyName(47, "048.bmp");
            this.imageList4.Images.SetKeyName(48, "049.bmp");
            this.imageList4.Images.SetKeyName(49, "050.bmp");
            this.imageList4.Images.SetKeyName(50, "051.bmp");
            this.imageList4.Images.SetKeyName(51, "052.bmp");
            this.imageList4.Images.SetKeyName(52, "053.bmp");
            this.imageList4.Images.SetKeyName(53, "054.bmp");
            this.imageList4.Images.SetKeyName(54, "055.bmp");
            this.imageList4.Images.SetKeyName(55, "056.bmp");
            this.imageList4.Images.SetKeyName(56, "057.bmp");
            this.imageList4.Images.SetKeyName(57, "058.bmp");
            this.imageList4.Images.SetKeyName(58, "059.bmp");
            this.imageList4.Images.SetKeyName(59, "060.bmp");
            this.imageList4.Images.SetKeyName(60, "061.bmp");
            this.imageList4.Images.SetKeyName(61, "062.bmp");
            this.imageList4.Images.SetKeyName(62, "063.bmp");
            this.imageList4.Images.SetKeyName(63, "064.bmp");
            this.imageList4.Images.SetKeyName(64, "065.bmp");
            this.imageList4.Images.SetKeyName(65, "066.bmp");
            this.imageList4.Images.SetKeyName(66, "067.bmp");
            this.imageList4.Images.SetKeyName(67, "068.bmp");
            this.imageList4.Images.SetKeyName(68, "069.bmp");
            this.imageList4.Images.SetKeyName(69, "070.bmp");
            this.imageList4.Images.SetKeyName(70, "071.bmp");
            this.imageList4.Images.SetKeyName(71, "072.bmp");
            this.imageList4.Images.SetKeyName(72, "073.bmp");
            this.imageList4.Images.SetKeyName(73, "074.bmp");
            this.imageList4.Images.SetKeyName(74, "075.bmp");
            this.imageList4.Images.SetKeyName(75, "076.bmp");
            this.imageList4.Images.SetKeyName(76, "077.bmp");
            this.imageList4.Images.SetKeyName(77, "078.bmp");
            this.imageList4.Images.SetKeyName(78, "079.bmp");
            this.imageList4.Images.SetKeyName(79, "080.bmp");
            this.imageList4.Images.SetKeyName(80, "081.bmp");
            this.imageList4.Images.SetKeyName(81, "082.bmp");
            this.imageList4.Images.SetKeyName(82, "083.bmp");
            this.imageList4.Images.SetKeyName(83, "084.bmp");
            this.imageList4.Images.SetKeyName(84, "085.bmp");
            this.imageList4.Images.SetKeyName(85, "086.bmp");
            this.imageList4.Images.SetKeyName(86, "087.bmp");
            this.imageList4.Images.SetKeyName(87, "088.bmp");
            this.imageList4.Images.SetKeyName(88, "089.bmp");
            this.imageList4.Images.SetKeyName(89, "090.bmp");
            this.imageList4.Images.SetKeyName(90, "091.bmp");
            this.imageList4.Images.SetKeyName(91, "092.bmp");
            this.imageList4.Images.SetKeyName(92, "093.bmp");
            this.imageList4.Images.SetKeyName(93, "094.bmp");
            this.imageList4.Images.SetKeyName(94, "095.bmp");
            this.imageList4.Images.SetKeyName(95, "096.bmp");
            this.imageList4.Images.SetKeyName(96, "097.bmp");
            this.imageList4.Images.SetKeyName(97, "098.bmp");
            this.imageList4.Images.SetKeyName(98, "099.bmp");
            this.imageList4.Images.SetKeyName(99, "100.bmp");
            this.imageList4.Images.SetKeyName(100, "101.bmp");
            this.imageList4.Images.SetKeyName(101, "102.bmp");
            this.imageList4.Images.SetKeyName(102, "103.bmp");
            this.imageList4.Images.SetKeyName(103, "104.bmp");
            this.imageList4.Images.SetKeyName(104, "105.bmp");
            this.imageList4.Images.SetKeyName(105, "106.bmp");
            this.imageList4.Images.SetKeyName(106, "107.bmp");
            this.imageList4.Images.SetKeyName(107, "108.bmp");
            this.imageList4.Images.SetKeyName(108, "109.bmp");
            this.imageList4.Images.SetKeyName(109, "110.bmp");
            this.imageList4.Images.SetKeyName(110, "111.bmp");
            this.imageList4.Images.SetKeyName(111, "112.bmp");
            this.imageList4.Images.SetKeyName(112, "113.bmp");
            this.imageList4.Images.SetKeyName(113, "114.bmp");
            this.imageList4.Images.SetKeyName(114, "115.bmp");
            this.imageList4.Images.SetKeyName(115, "116.bmp");
            this.imageList4.Images.SetKeyName(116, "117.bmp");
            this.imageList4.Images.SetKeyName(117, "118.bmp");
            this.imageList4.Images.SetKeyName(118, "119.bmp");
            this.imageList4.Images.SetKeyName(119, "120.bmp");
            this.imageList4.Images.SetKeyName(120, "121.bmp");
            this.imageList4.Images.SetKeyName(121, "122.bmp");
            this.imageList4.Images.SetKeyName(122, "123.bmp");
            this.imageList4.Images.SetKeyName(123, "124.bmp");
            this.imageList4.Images.SetKeyName(124, "125.bmp");
            this.imageList4.Images.SetKeyName(125, "126.bmp");
            this.imageList4.Images.SetKeyName(126, "127.bmp");
            // 
            // imageList5
            // 
            this.imageList5.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList5.ImageStream")));
            this.imageList5.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList5.Images.SetKeyName(0, "01.bmp");
            this.imageList5.Images.SetKeyName(1, "02.bmp");
            this.imageList5.Images.SetKeyName(2, "03.bmp");
            this.imageList5.Images.SetKeyName(3, "04.bmp");
            this.imageList5.Images.SetKeyName(4, "05.bmp");
            this.imageList5.Images.SetKeyName(5, "06.bmp");
            this.imageList5.Images.SetKeyName(6, "07.bmp");
            this.imageList5.Images.SetKeyName(7, "08.bmp");
            this.imageList5.Images.SetKeyName(8, "09.bmp");
            this.imageList5.Images.SetKeyName(9, "10.bmp");
            this.imageList5.Images.SetKeyName(10, "11.bmp");
            this.imageList5.Images.SetKeyName(11, "12.bmp");
            this.imageList5.Images.SetKeyName(12, "13.bmp");
            this.imageList5.Images.SetKeyName(13, "14.bmp");
            this.imageList5.Images.SetKeyName(14, "15.bmp");
            this.imageList5.Images.SetKeyName(15, "16.bmp");
            this.imageList5.Images.SetKeyName(16, "17.bmp");
            this.imageList5.Images.SetKeyName(17, "18.bmp");
            this.imageList5.Images.SetKeyName(18, "19.bmp");
            this.imageList5.Images.SetKeyName(19, "20.bmp");
            this.imageList5.Images.SetKeyName(20, "21.bmp");
            this.imageList5.Images.SetKeyName(21, "22.bmp");
            this.imageList5.Images.SetKeyName(22, "23.bmp");
            this.imageList5.Images.SetKeyName(23, "24.bmp");
            this.imageList5.Images.SetKeyName(24, "25.bmp");
            this.imageList5.Images.SetKeyName(25, "26.bmp");
            this.imageList5.Images.SetKeyName(26, "27.bmp");
            this.imageList5.Images.SetKeyName(27, "28.bmp");
            this.imageList5.Images.SetKeyName(28, "29.bmp");
            this.imageList5.Images.SetKeyName(29, "30.bmp");
            this.imageList5.Images.SetKeyName(30, "31.bmp");
            this.imageList5.Images.SetKeyName(31, "32.bmp");
            this.imageList5.Images.SetKeyName(32, "33.bmp");
            this.imageList5.Images.SetKeyName(33, "34.bmp");
            this.imageList5.Images.SetKeyName(34, "35.bmp");
            this.imageList5.Images.SetKeyName(35, "36.bmp");
            this.imageList5.Images.SetKeyName(36, "37.bmp");
            this.imageList5.Images.SetKeyName(37, "38.bmp");
            this.imageList5.Images.SetKeyName(38, "39.bmp");
            this.imageList5.Images.SetKeyName(39, "40.bmp");
            this.imageList5.Images.SetKeyName(40, "41.bmp");
            this.imageList5.Images.SetKeyName(41, "42.bmp");
            this.imageList5.Images.SetKeyName(42, "43.bmp");
            this.imageList5.Images.SetKeyName(43, "44.bmp");
            this.imageList5.Images.SetKeyName(44, "45.bmp");
            this.imageList5.Images.SetKeyName(45, "46.bmp");
            this.imageList5.Images.SetKeyName(46, "47.bmp");
            this.imageList5.Images.SetKeyName(47, "48.bmp");
            this.imageList5.Images.SetKeyName(48, "49.bmp");
            this.imageList5.Images.SetKeyName(49, "50.bmp");
            this.imageList5.Images.SetKeyName(50, "51.bmp");
            this.imageList5.Images.SetKeyName(51, "52.bmp");
            this.imageList5.Images.SetKeyName(52, "53.bmp");
            this.imageList5.Images.SetKeyName(53, "54.bmp");
            this.imageList5.Images.SetKeyName(54, "55.bmp");
            this.imageList5.Images.SetKeyName(55, "56.bmp");
            this.imageList5.Images.SetKeyName(56, "57.bmp");
            this.imageList5.Images.SetKeyName(57, "58.bmp");
            this.imageList5.Images.SetKeyName(58, "59.bmp");
            this.imageList5.Images.SetKeyName(59, "60.bmp");
            this.imageList5.Images.SetKeyName(60, "61.bmp");
            this.imageList5.Images.SetKeyName(61, "62.bmp");
            this.imageList5.Images.SetKeyName(62, "63.bmp");
            this.imageList5.Images.SetKeyName(63, "64.bmp");
            this.imageList5.Images.SetKeyName(64, "65.bmp");
            this.imageList5.Images.SetKeyName(65, "66.bmp");
            this.imageList5.Images.SetKeyName(66, "67.bmp");
            this.imageList5.Images.SetKeyName(67, "68.bmp");
            this.imageList5.Images.SetKeyName(68, "69.bmp");
            this.imageList5.Images.SetKeyName(69, "70.bmp");
            this.imageList5.Images.SetKeyName(70, "71.bmp");
            this.imageList5.Images.SetKeyName(71, "72.bmp");
            this.imageList5.Images.SetKeyName(72, "73.bmp");
            this.imageList5.Images.SetKeyName(73, "74.bmp");
            // 
            // imageList6
            // 
            this.imageList6.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList6.ImageStream")));
            this.imageList6.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList6.Images.SetKeyName(0, "001.bmp");
            this.imageList6.Images.SetKeyName(1, "002.bmp");
            this.imageList6.Images.SetKeyName(2, "003.bmp");
            this.imageList6.Images.SetKeyName(3, "004.bmp");
            this.imageList6.Images.SetKeyName(4, "005.bmp");
            this.imageList6.Images.SetKeyName(5, "006.bmp");
            this.imageList6.Images.SetKeyName(6, "007.bmp");
            this.imageList6.Images.SetKeyName(7, "008.bmp");
            this.imageList6.Images.SetKeyName(8, "009.bmp");
            this.imageList6.Images.SetKeyName(9, "010.bmp");
            this.imageList6.Images.SetKeyName(10, "011.bmp");
            this.imageList6.Images.SetKeyName(11, "012.bmp");
            this.imageList6.Images.SetKeyName(12, "013.bmp");
            this.imageList6.Images.SetKeyName(13, "014.bmp");
            this.imageList6.Images.SetKeyName(14, "015.bmp");
            this.imageList6.Images.SetKeyName(15, "016.bmp");
            this.imageList6.Images.SetKeyName(16, "017.bmp");
            this.imageList6.Images.SetKeyName(17, "018.bmp");
            this.imageList6.Images.SetKeyName(18, "019.bmp");
            this.imageList6.Images.SetKeyName(19, "020.bmp");
            this.imageList6.Images.SetKeyName(20, "021.bmp");
            this.imageList6.Images.SetKeyName(21, "022.bmp");
            this.imageList6.Images.SetKeyName(22, "023.bmp");
            this.imageList6.Images.SetKeyName(23, "024.bmp");
            this.imageList6.Images.SetKeyName(24, "025.bmp");
            this.imageList6.Images.SetKeyName(25, "026.bmp");
            this.imageList6.Images.SetKeyName(26, "027.bmp");
            this.imageList6.Images.SetKeyName(27, "028.bmp");
            this.imageList6.Images.SetKeyName(28, "029.bmp");
            this.imageList6.Images.SetKeyName(29, "030.bmp");
            this.imageList6.Images.SetKeyName(30, "031.bmp");
            this.imageList6.Images.SetKeyName(31, "032.bmp");
            this.imageList6.Images.SetKeyName(32, "033.bmp");
            this.imageList6.Images.SetKeyName(33, "034.bmp");
            this.imageList6.Images.SetKeyName(34, "035.bmp");
            this.imageList6.Images.SetKeyName(35, "036.bmp");
            this.imageList6.Images.SetKeyName(36, "037.bmp");
            this.imageList6.Images.SetKeyName(37, "038.bmp");
            this.imageList6.Images.SetKeyName(38, "039.bmp");
            this.imageList6.Images.SetKeyName(39, "040.bmp");
            this.imageList6.Images.SetKeyName(40, "041.bmp");
            this.imageList6.Images.SetKeyName(41, "042.bmp");
            this.imageList6.Images.SetKeyName(42, "043.bmp");
            this.imageList6.Images.SetKeyName(43, "044.bmp");
            this.imageList6.Images.SetKeyName(44, "045.bmp");
            this.imageList6.Images.SetKeyName(45, "046.bmp");
            this.imageList6.Images.SetKeyName(46, "047.bmp");
            this.imageList6.Images.SetKeyName(47, "048.bmp");
            this.imageList6.Images.SetKeyName(48, "049.bmp");
            this.imageList6.Images.SetKeyName(49, "050.bmp");
            this.imageList6.Images.SetKeyName(50, "051.bmp");
            this.imageList6.Images.SetKeyName(51, "052.bmp");
            this.imageList6.Images.SetKeyName(52, "053.bmp");
            this.imageList6.Images.SetKeyName(53, "054.bmp");
            this.imageList6.Images.SetKeyName(54, "055.bmp");
            this.imageList6.Images.SetKeyName(55, "056.bmp");
            this.imageList6.Images.SetKeyName(56, "057.bmp");
            this.imageList6.Images.SetKeyName(57, "058.bmp");
            this.imageList6.Images.SetKeyName(58, "059.bmp");
            this.imageList6.Images.SetKeyName(59, "060.bmp");
            this.imageList6.Images.SetKeyName(60, "061.bmp");
            this.imageList6.Images.SetKeyName(61, "062.bmp");
            this.imageList6.Images.SetKeyName(62, "063.bmp");
            this.imageList6.Images.SetKeyName(63, "064.bmp");
            this.imageList6.Images.SetKeyName(64, "065.bmp");
            this.imageList6.Images.SetKeyName(65, "066.bmp");
            this.imageList6.Images.SetKeyName(66, "067.bmp");
            this.imageList6.Images.SetKeyName(67, "068.bmp");
            this.imageList6.Images.SetKeyName(68, "069.bmp");
            this.imageList6.Images.SetKeyName(69, "070.bmp");
            this.imageList6.Images.SetKeyName(70, "071.bmp");
            this.imageList6.Images.SetKeyName(71, "072.bmp");
            this.imageList6.Images.SetKeyName(72, "073.bmp");
            this.imageList6.Images.SetKeyName(73, "074.bmp");
            this.imageList6.Images.SetKeyName(74, "075.bmp");
            this.imageList6.Images.SetKeyName(75, "076.bmp");
            this.imageList6.Images.SetKeyName(76, "077.bmp");
            this.imageList6.Images.SetKeyName(77, "078.bmp");
            this.imageList6.Images.SetKeyName(78, "079.bmp");
            this.imageList6.Images.SetKeyName(79, "080.bmp");
            this.imageList6.Images.SetKeyName(80, "081.bmp");
            this.imageList6.Images.SetKeyName(81, "082.bmp");
            this.imageList6.Images.SetKeyName(82, "083.bmp");
            this.imageList6.Images.SetKeyName(83, "084.bmp");
            this.imageList6.Images.SetKeyName(84, "085.bmp");
            this.imageList6.Images.SetKeyName(85, "086.bmp");
            this.imageList6.Images.SetKeyName(86, "087.bmp");
            this.imageList6.Images.SetKeyName(87, "088.bmp");
            this.imageList6.Images.SetKeyName(88, "089.bmp");
            this.imageList6.Images.SetKeyName(89, "090.bmp");
            this.imageList6.Images.SetKeyName(90, "091.bmp");
            this.imageList6.Images.SetKeyName(91, "092.bmp");
            this.imageList6.Images.SetKeyName(92, "093.bmp");
            this.imageList6.Images.SetKeyName(93, "094.bmp");
            this.imageList6.Images.SetKeyName(94, "095.bmp");
            this.imageList6.Images.SetKeyName(95, "096.bmp");
            this.imageList6.Images.SetKeyName(96, "097.bmp");
            this.imageList6.Images.SetKeyName(97, "098.bmp");
            this.imageList6.Images.SetKeyName(98, "099.bmp");
            this.imageList6.Images.SetKeyName(99, "100.bmp");
            this.imageList6.Images.SetKeyName(100, "101.bmp");
            this.imageList6.Images.SetKeyName(101, "102.bmp");
            this.imageList6.Images.SetKeyName(102, "103.bmp");
            this.imageList6.Images.SetKeyName(103, "104.bmp");
            this.imageList6.Images.SetKeyName(104, "105.bmp");
            this.imageList6.Images.SetKeyName(105, "106.bmp");
            this.imageList6.Images.SetKeyName(106, "107.bmp");
            this.imageList6.Images.SetKeyName(107, "108.bmp");
            this.imageList6.Images.SetKeyName(108, "109.bmp");
            this.imageList6.Images.SetKeyName(109, "110.bmp");
            this.imageList6.Images.SetKeyName(110, "111.bmp");
            this.imageList6.Images.SetKeyName(111, "112.bmp");
            this.imageList6.Images.SetKeyName(112, "113.bmp");
            this.imageList6.Images.SetKeyName(113, "114.bmp");
            // 
            // imageList7
            // 
            this.imageList7.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList7.ImageStream")));
            this.imageList7.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList7.Images.SetKeyName(0, "01.bmp");
            this.imageList7.Images.SetKeyName(1, "02.bmp");
            this.imageList7.Images.SetKeyName(2, "03.bmp");
            this.imageList7.Images.SetKeyName(3, "04.bmp");
            this.imageList7.Images.SetKeyName(4, "05.bmp");
            this.imageList7.Images.SetKeyName(5, "06.bmp");
            this.imageList7.Images.SetKeyName(6, "07.bmp");
            this.imageList7.Images.SetKeyName(7, "08.bmp");
            this.imageList7.Images.SetKeyName(8, "09.bmp");
            this.imageList7.Images.SetKeyName(9, "10.bmp");
            this.imageList7.Images.SetKeyName(10, "11.bmp");
            this.imageList7.Images.SetKeyName(11, "12.bmp");
            this.imageList7.Images.SetKeyName(12, "13.bmp");
            this.imageList7.Images.SetKeyName(13, "14.bmp");
            this.imageList7.Images.SetKeyName(14, "15.bmp");
            this.imageList7.Images.SetKeyName(15, "16.bmp");
            this.imageList7.Images.SetKeyName(16, "17.bmp");
            this.imageList7.Images.SetKeyName(17, "18.bmp");
            this.imageList7.Images.SetKeyName(18, "19.bmp");
            this.imageList7.Images.SetKeyName(19, "20.bmp");
            this.imageList7.Images.SetKeyName(20, "21.bmp");
            this.imageList7.Images.SetKeyName(21, "22.bmp");
            this.imageList7.Images.SetKeyName(22, "23.bmp");
            this.imageList7.Images.SetKeyName(23, "24.bmp");
            this.imageList7.Images.SetKeyName(24, "25.bmp");
            this.imageList7.Images.SetKeyName(25, "26.bmp");
            this.imageList7.Images.SetKeyName(26, "27.bmp");
            this.imageList7.Images.SetKeyName(27, "28.bmp");
            this.imageList7.Images.SetKeyName(28, "29.bmp");
            this.imageList7.Images.SetKeyName(29, "30.bmp");
            this.imageList7.Images.SetKeyName(30, "31.bmp");
            this.imageList7.Images.SetKeyName(31, "32.bmp");
            this.imageList7.Images.SetKeyName(32, "33.bmp");
            this.imageList7.Images.SetKeyName(33, "34.bmp");
            this.imageList7.Images.SetKeyName(34, "35.bmp");
            this.imageList7.Images.SetKeyName(35, "36.bmp");
            this.imageList7.Images.SetKeyName(36, "37.bmp");
            this.imageList7.Images.SetKeyName(37, "38.bmp");
            this.imageList7.Images.SetKeyName(38, "39.bmp");
            this.imageList7.Images.SetKeyName(39, "40.bmp");
            this.imageList7.Images.SetKeyName(40, "41.bmp");
            this.imageList7.Images.SetKeyName(41, "42.bmp");
            this.imageList7.Images.SetKeyName(42, "43.bmp");
            this.imageList7.Images.SetKeyName(43, "44.bmp");
            this.imageList7.Images.SetKeyName(44, "45.bmp");
            this.imageList7.Images.SetKeyName(45, "46.bmp");
            this.imageList7.Images.SetKeyName(46, "47.bmp");
            this.imageList7.Images.SetKeyName(47, "48.bmp");
            this.imageList7.Images.SetKeyName(48, "49.bmp");
            this.imageList7.Images.SetKeyName(49, "50.bmp");
            this.imageList7.Images.SetKeyName(50, "51.bmp");
            this.imageList7.Images.SetKeyName(51, "52.bmp");
            this.imageList7.Images.SetKeyName(52, "53.bmp");
            this.imageList7.Images.SetKeyName(53, "54.bmp");
            // 
            // imageList8
            // 
            this.imageList8.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList8.ImageStream")));
            this.imageList8.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList8.Images.SetKeyName(0, "01.bmp");
            this.imageList8.Images.SetKeyName(1, "02.bmp");
            this.imageList8.Images.SetKeyName(2, "03.bmp");
            this.imageList8.Images.SetKeyName(3, "04.bmp");
            this.imageList8.Images.SetKeyName(4, "05.bmp");
            this.imageList8.Images.SetKeyName(5, "06.bmp");
            this.imageList8.Images.SetKeyName(6, "07.bmp");
            this.imageList8.Images.SetKeyName(7, "08.bmp");
            this.imageList8.Images.SetKeyName(8, "09.bmp");
            this.imageList8.Images.SetKeyName(9, "10.bmp");
            this.imageList8.Images.SetKeyName(10, "11.bmp");
            this.imageList8.Images.SetKeyName(11, "12.bmp");
            this.imageList8.Images.SetKeyName(12, "13.bmp");
            this.imageList8.Images.SetKeyName(13, "14.bmp");
            this.imageList8.Images.SetKeyName(14, "15.bmp");
            this.imageList8.Images.SetKeyName(15, "16.bmp");
            this.imageList8.Images.SetKeyName(16, "17.bmp");
            this.imageList8.Images.SetKeyName(17, "18.bmp");
            this.imageList8.Images.SetKeyName(18, "19.bmp");
            this.imageList8.Images.SetKeyName(19, "20.bmp");
            this.imageList8.Images.SetKeyName(20, "21.bmp");
            this.imageList8.Images.SetKeyName(21, "22.bmp");
            this.imageList8.Images.SetKeyName(22, "23.bmp");
            this.imageList8.Images.SetKeyName(23, "24.bmp");
            this.imageList8.Images.SetKeyName(24, "25.bmp");
            this.imageList8.Images.SetKeyName(25, "26.bmp");
            this.imageList8.Images.SetKeyName(26, "27.bmp");
            this.imageList8.Images.SetKeyName(27, "28.bmp");
            this.imageList8.Images.SetKeyName(28, "29.bmp");
            this.imageList8.Images.SetKeyName(29, "30.bmp");
            this.imageList8.Images.SetKeyName(30, "31.bmp");
            this.imageList8.Images.SetKeyName(31, "32.bmp");
            this.imageList8.Images.SetKeyName(32, "33.bmp");
            this.imageList8.Images.SetKeyName(33, "34.bmp");
            this.imageList8.Images.SetKeyName(34, "35.bmp");
            this.imageList8.Images.SetKeyName(35, "36.bmp");
            this.imageList8.Images.SetKeyName(36, "37.bmp");
            this.imageList8.Images.SetKeyName(37, "38.bmp");
            this.imageList8.Images.SetKeyName(38, "39.bmp");
            this.imageList8.Images.SetKeyName(39, "40.bmp");
            this.imageList8.Images.SetKeyName(40, "41.bmp");
            this.imageList8.Images.SetKeyName(41, "42.bmp");
            this.imageList8.Images.SetKeyName(42, "43.bmp");
            this.imageList8.Images.SetKeyName(43, "44.bmp");
            this.imageList8.Images.SetKeyName(44, "45.bmp");
            this.imageList8.Images.SetKeyName(45, "46.bmp");
            this.imageList8.Images.SetKeyName(46, "47.bmp");
            this.imageList8.Images.SetKeyName(47, "48.bmp");
            this.imageList8.Images.SetKeyName(48, "49.bmp");
            this.imageList8.Images.SetKeyName(49, "50.bmp");
            this.imageList8.Images.SetKeyName(50, "51.bmp");
            this.imageList8.Images.SetKeyName(51, "52.bmp");
            this.imageList8.Images.SetKeyName(52, "53.bmp");
            this.imageList8.Images.SetKeyName(53, "54.bmp");
            this.imageList8.Images.SetKeyName(54, "55.bmp");
            this.imageList8.Images.SetKeyName(55, "56.bmp");
            this.imageList8.Images.SetKeyName(56, "57.bmp");
            this.imageList8.Images.SetKeyName(57, "58.bmp");
            this.imageList8.Images.SetKeyName(58, "59.bmp");
            this.imageList8.Images.SetKeyName(59, "60.bmp");
            this.imageList8.Images.SetKeyName(60, "61.bmp");
            this.imageList8.Images.SetKeyName(61, "62.bmp");
            this.imageList8.Images.SetKeyName(62, "63.bmp");
            this.imageList8.Images.SetKeyName(63, "64.bmp");
            this.imageList8.Images.SetKeyName(64, "65.bmp");
            this.imageList8.Images.SetKeyName(65, "66.bmp");
            this.imageList8.Images.SetKeyName(66, "67.bmp");
            this.imageList8.Images.SetKeyName(67, "68.bmp");
            this.imageList8.Images.SetKeyName(68, "69.bmp");
            this.imageList8.Images.SetKeyName(69, "70.bmp");
            this.imageList8.Images.SetKeyName(70, "71.bmp");
            this.imageList8.Images.SetKeyName(71, "72.bmp");
            this.imageList8.Images.SetKeyName(72, "73.bmp");
            this.imageList8.Images.SetKeyName(73, "74.bmp");
            this.imageList8.Images.SetKeyName(74, "75.bmp");
            this.imageList8.Images.SetKeyName(75, "76.bmp");
            this.imageList8.Images.SetKeyName(76, "77.bmp");
            this.imageList8.Images.SetKeyName(77, "78.bmp");
            this.imageList8.Images.SetKeyName(78, "79.bmp");
            this.imageList8.Images.SetKeyName(79, "80.bmp");
            this.imageList8.Images.SetKeyName(80, "81.bmp");
            // 
            // imageList9
            // 
            this.imageList9.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList9.ImageStream")));
            this.imageList9.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList9.Images.SetKeyName(0, "01.bmp");
            this.imageList9.Images.SetKeyName(1, "02.bmp");
            this.imageList9.Images.SetKeyName(2, "03.bmp");
            this.imageList9.Images.SetKeyName(3, "04.bmp");
            this.imageList9.Images.SetKeyName(4, "05.bmp");
            this.imageList9.Images.SetKeyName(5, "06.bmp");
            this.imageList9.Images.SetKeyName(6, "07.bmp");
            this.imageList9.Images.SetKeyName(7, "08.bmp");
            this.imageList9.Images.SetKeyName(8, "09.bmp");
            this.imageList9.Images.SetKeyName(9, "10.bmp");
            this.imageList9.Images.SetKeyName(10, "11.bmp");
            this.imageList9.Images.SetKeyName(11, "12.bmp");
            this.imageList9.Images.SetKeyName(12, "13.bmp");
            this.imageList9.Images.SetKeyName(13, "14.bmp");
            this.imageList9.Images.SetKeyName(14, "15.bmp");
            this.imageList9.Images.SetKeyName(15, "16.bmp");
            this.imageList9.Images.SetKeyName(16, "17.bmp");
            this.imageList9.Images.SetKeyName(17, "18.bmp");
            this.imageList9.Images.SetKeyName(18, "19.bmp");
            this.imageList9.Images.SetKeyName(19, "20.bmp");
            this.imageList9.Images.SetKeyName(20, "21.bmp");
            this.imageList9.Images.SetKeyName(21, "22.bmp");
            this.imageList9.Images.SetKeyName(22, "23.bmp");
            this.imageList9.Images.SetKeyName(23, "24.bmp");
            this.imageList9.Images.SetKeyName(24, "25.bmp");
            this.imageList9.Images.SetKeyName(25, "26.bmp");
            this.imageList9.Images.SetKeyName(26, "27.bmp");
            this.imageList9.Images.SetKeyName(27, "28.bmp");
            this.imageList9.Images.SetKeyName(28, "29.bmp");
            this.imageList9.Images.SetKeyName(29, "30.bmp");
            this.imageList9.Images.SetKeyName(30, "31.bmp");
            this.imageList9.Images.SetKeyName(31, "32.bmp");
            this.imageList9.Images.SetKeyName(32, "33.bmp");
            this.imageList9.Images.SetKeyName(33, "34.bmp");
            this.imageList9.Images.SetKeyName(34, "35.bmp");
            this.imageList9.Images.SetKeyName(35, "36.bmp");
            this.imageList9.Images.SetKeyName(36, "37.bmp");
            this.imageList9.Images.SetKeyName(37, "38.bmp");
            this.imageList9.Images.SetKeyName(38, "39.bmp");
            this.imageList9.Images.SetKeyName(39, "40.bmp");
            this.imageList9.Images.SetKeyName(40, "41.bmp");
            this.imageList9.Images.SetKeyName(41, "42.bmp");
            this.imageList9.Images.SetKeyName(42, "43.bmp");
            this.imageList9.Images.SetKeyName(43, "44.bmp");
            this.imageList9.Images.SetKeyName(44, "45.bmp");
            this.imageList9.Images.SetKeyName(45, "46.bmp");
            this.imageList9.Images.SetKeyName(46, "47.bmp");
            this.imageList9.Images.SetKeyName(47, "48.bmp");
            this.imageList9.Images.SetKeyName(48, "49.bmp");
            this.imageList9.Images.SetKeyName(49, "50.bmp");
            this.imageList9.Images.SetKeyName(50, "51.bmp");
            this.imageList9.Images.SetKeyName(51, "52.bmp");
            this.imageList9.Images.SetKeyName(52, "53.bmp");
            this.imageList9.Images.SetKeyName(53, "54.bmp");
            this.imageList9.Images.SetKeyName(54, "55.bmp");
            this.imageList9.Images.SetKeyName(55, "56.bmp");
            // 
            // imageList10
            // 
            this.imageList10.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList10.ImageStream")));
            this.imageList10.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList10.Images.SetKeyName(0, "01.bmp");
            this.imageList10.Images.SetKeyName(1, "02.bmp");
            this.imageList10.Images.SetKeyName(2, "03.bmp");
            this.imageList10.Images.SetKeyName(3, "04.bmp");
            this.imageList10.Images.SetKeyName(4, "05.bmp");
            this.imageList10.Images.SetKeyName(5, "06.bmp");
            this.imageList10.Images.SetKeyName(6, "07.bmp");
            this.imageList10.Images.SetKeyName(7, "08.bmp");
            this.imageList10.Images.SetKeyName(8, "09.bmp");
            this.imageList10.Images.SetKeyName(9, "10.bmp");
            this.imageList10.Images.SetKeyName(10, "11.bmp");
            this.imageList10.Images.SetKeyName(11, "12.bmp");
            this.imageList10.Images.SetKeyName(12, "13.bmp");
            this.imageList10.Images.SetKeyName(13, "14.bmp");
            this.imageList10.Images.SetKeyName(14, "15.bmp");
            this.imageList10.Images.SetKeyName(15, "16.bmp");
            this.imageList10.Images.SetKeyName(16, "17.bmp");
            this.imageList10.Images.SetKeyName(17, "18.bmp");
            this.imageList10.Images.SetKeyName(18, "19.bmp");
            this.imageList10.Images.SetKeyName(19, "20.bmp");
            this.imageList10.Images.SetKeyName(20, "21.bmp");
            this.imageList10.Images.SetKeyName(21, "22.bmp");
            this.imageList10.Images.SetKeyName(22, "23.bmp");
            this.imageList10.Images.SetKeyName(23, "24.bmp");
            this.imageList10.Images.SetKeyName(24, "25.bmp");
            this.imageList10.Images.SetKeyName(25, "26.bmp");
            this.imageList10.Images.SetKeyName(26, "27.bmp");
            this.imageList10.Images.SetKeyName(27, "28.bmp");
            this.imageList10.Images.SetKeyName(28, "29.bmp");
            this.imageList10.Images.SetKeyName(29, "30.bmp");
            this.imageList10.Images.SetKeyName(30, "31.bmp");
            this.imageList10.Images.SetKeyName(31, "32.bmp");
            this.imageList10.Images.SetKeyName(32, "33.bmp");
            this.imageList10.Images.SetKeyName(33, "34.bmp");
            this.imageList10.Images.SetKeyName(34, "35.bmp");
            this.imageList10.Images.SetKeyName(35, "36.bmp");
            this.imageList10.Images.SetKeyName(36, "37.bmp");
            this.imageList10.Images.SetKeyName(37, "38.bmp");
            this.imageList10.Images.SetKeyName(38, "39.bmp");
            this.imageList10.Images.SetKeyName(39, "40.bmp");
            this.imageList10.Images.SetKeyName(40, "41.bmp");
            this.imageList10.Images.SetKeyName(41, "42.bmp");
            this.imageList10.Images.SetKeyName(42, "43.bmp");
            // 
            // imageList11
            // 
            this.imageList11.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList11.ImageStream")));
            this.imageList11.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList11.Images.SetKeyName(0, "001.bmp");
            this.imageList11.Images.SetKeyName(1, "002.bmp");
            this.imageList11.Images.SetKeyName(2, "003.bmp");
            this.imageList11.Images.SetKeyName(3, "004.bmp");
            this.imageList11.Images.SetKeyName(4, "005.bmp");
            this.imageList11.Images.SetKeyName(5, "006.bmp");
            this.imageList11.Images.SetKeyName(6, "007.bmp");
            this.imageList11.Images.SetKeyName(7, "008.bmp");
            this.imageList11.Images.SetKeyName(8, "009.bmp");
            this.imageList11.Images.SetKeyName(9, "010.bmp");
            this.imageList11.Images.SetKeyName(10, "011.bmp");
            this.imageList11.Images.SetKeyName(11, "012.bmp");
            this.imageList11.Images.SetKeyName(12, "013.bmp");
            this.imageList11.Images.SetKeyName(13, "014.bmp");
            this.imageList11.Images.SetKeyName(14, "015.bmp");
            this.imageList11.Images.SetKeyName(15, "016.bmp");
            this.imageList11.Images.SetKeyName(16, "017.bmp");
            this.imageList11.Images.SetKeyName(17, "018.bmp");
            this.imageList11.Images.SetKeyName(18, "019.bmp");
            this.imageList11.Images.SetKeyName(19, "020.bmp");
            this.imageList11.Images.SetKeyName(20, "021.bmp");
            this.imageList11.Images.SetKeyName(21, "022.bmp");
            this.imageList11.Images.SetKeyName(22, "023.bmp");
            this.imageList11.Images.SetKeyName(23, "024.bmp");
            this.imageList11.Images.SetKeyName(24, "025.bmp");
            this.imageList11.Images.SetKeyName(25, "026.bmp");
            this.imageList11.Images.SetKeyName(26, "027.bmp");
            this.imageList11.Images.SetKeyName(27, "028.bmp");
            this.imageList11.Images.SetKeyName(28, "029.bmp");
            this.imageList11.Images.SetKeyName(29, "030.bmp");
            this.imageList11.Images.SetKeyName(30, "031.bmp");
            this.imageList11.Images.SetKeyName(31, "032.bmp");
            this.imageList11.Images.SetKeyName(32, "033.bmp");
            this.imageList11.Images.SetKeyName(33, "034.bmp");
            this.imageList11.Images.SetKeyName(34, "035.bmp");
            this.imageList11.Images.SetKeyName(35, "036.bmp");
            this.imageList11.Images.SetKeyName(36, "037.bmp");
            this.imageList11.Images.SetKeyName(37, "038.bmp");
            this.imageList11.Images.SetKeyName(38, "039.bmp");
            this.imageList11.Images.SetKeyName(39, "040.bmp");
            this.imageList11.Images.SetKeyName(40, "041.bmp");
            this.imageList11.Images.SetKeyName(41, "042.bmp");
            this.imageList11.Images.SetKeyName(42, "043.bmp");
            this.imageList11.Images.SetKeyName(43, "044.bmp");
            this.imageList11.Images.SetKeyName(44, "045.bmp");
            this.imageList11.Images.SetKeyName(45, "046.bmp");
            this.imageList11.Images.SetKeyName(46, "047.bmp");
            this.imageList11.Images.SetKeyName(47, "048.bmp");
            this.imageList11.Images.SetKeyName(48, "049.bmp");
            this.imageList11.Images.SetKeyName(49, "050.bmp");
            this.imageList11.Images.SetKeyName(50, "051.bmp");
            this.imageList11.Images.SetKeyName(51, "052.bmp");
            this.imageList11.Images.SetKeyName(52, "053.bmp");
            this.imageList11.Images.SetKeyName(53, "054.bmp");
            this.imageList11.Images.SetKeyName(54, "055.bmp");
            this.imageList11.Images.SetKeyName(55, "056.bmp");
            this.imageList11.Images.SetKeyName(56, "057.bmp");
            this.imageList11.Images.SetKeyName(57, "058.bmp");
            this.imageList11.Images.SetKeyName(58, "059.bmp");
            this.imageList11.Images.SetKeyName(59, "060.bmp");
            this.imageList11.Images.SetKeyName(60, "061.bmp");
            this.imageList11.Images.SetKeyName(61, "062.bmp");
            this.imageList11.Images.SetKeyName(62, "063.bmp");
            this.imageList11.Images.SetKeyName(63, "064.bmp");
            this.imageList11.Images.SetKeyName(64, "065.bmp");
            this.imageList11.Images.SetKeyName(65, "066.bmp");
            this.imageList11.Images.SetKeyName(66, "067.bmp");
            this.imageList11.Images.SetKeyName(67, "068.bmp");
            this.imageList11.Images.SetKeyName(68, "069.bmp");
            this.imageList11.Images.SetKeyName(69, "070.bmp");
            this.imageList11.Images.SetKeyName(70, "071.bmp");
            this.imageList11.Images.SetKeyName(71, "072.bmp");
            this.imageList11.Images.SetKeyName(72, "073.bmp");
            this.imageList11.Images.SetKeyName(73, "074.bmp");
            this.imageList11.Images.SetKeyName(74, "075.bmp");
            this.imageList11.Images.SetKeyName(75, "076.bmp");
            this.imageList11.Images.SetKeyName(76, "077.bmp");
            this.imageList11.Images.SetKeyName(77, "078.bmp");
            this.imageList11.Images.SetKeyName(78, "079.bmp");
            this.imageList11.Images.SetKeyName(79, "080.bmp");
            this.imageList11.Images.SetKeyName(80, "081.bmp");
            this.imageList11.Images.SetKeyName(81, "082.bmp");
            this.imageList11.Images.SetKeyName(82, "083.bmp");
            this.imageList11.Images.SetKeyName(83, "084.bmp");
            this.imageList11.Images.SetKeyName(84, "085.bmp");
            this.imageList11.Images.SetKeyName(85, "086.bmp");
            this.imageList11.Images.SetKeyName(86, "087.bmp");
            this.imageList11.Images.SetKeyName(87, "088.bmp");
            this.imageList11.Images.SetKeyName(88, "089.bmp");
            this.imageList11.Images.SetKeyName(89, "090.bmp");
            this.imageList11.Images.SetKeyName(90, "091.bmp");
            this.imageList11.Images.SetKeyName(91, "092.bmp");
            this.imageList11.Images.SetKeyName(92, "093.bmp");
            this.imageList11.Images.SetKeyName(93, "094.bmp");
            this.imageList11.Images.SetKeyName(94, "095.bmp");
            this.imageList11.Images.SetKeyName(95, "096.bmp");
            this.imageList11.Images.SetKeyName(96, "097.bmp");
            this.imageList11.Images.SetKeyName(97, "098.bmp");
            this.imageList11.Images.SetKeyName(98, "099.bmp");
            this.imageList11.Images.SetKeyName(99, "100.bmp");
            this.imageList11.Images.SetKeyName(100, "101.bmp");
            this.imageList11.Images.SetKeyName(101, "102.bmp");
            this.imageList11.Images.SetKeyName(102, "103.bmp");
            this.imageList11.Images.SetKeyName(103, "104.bmp");
            this.imageList11.Images.SetKeyName(104, "105.bmp");
            this.imageList11.Images.SetKeyName(105, "106.bmp");
            this.imageList11.Images.SetKeyName(106, "107.bmp");
            this.imageList11.Images.SetKeyName(107, "108.bmp");
            this.imageList11.Images.SetKeyName(108, "109.bmp");
            this.imageList11.Images.SetKeyName(109, "110.bmp");
            this.imageList11.Images.SetKeyName(110, "111.bmp");
            this.imageList11.Images.SetKeyName(111, "112.bmp");
            this.imageList11.Images.SetKeyName(112, "113.bmp");
            this.imageList11.Images.SetKeyName(113, "114.bmp");
            this.imageList11.Images.SetKeyName(114, "115.bmp");
            this.imageList11.Images.SetKeyName(115, "116.bmp");
            this.imageList11.Images.SetKeyName(116, "117.bmp");
            this.imageList11.Images.SetKeyName(117, "118.bmp");
            this.imageList11.Images.SetKeyName(118, "119.bmp");
            this.imageList11.Images.SetKeyName(119, "120.bmp");
            this.imageList11.Images.SetKeyName(120, "121.bmp");
            this.imageList11.Images.SetKeyName(121, "122.bmp");
            this.imageList11.Images.SetKeyName(122, "123.bmp");
            this.imageList11.Images.SetKeyName(123, "124.bmp");
            this.imageList11.Images.SetKeyName(124, "125.bmp");
            this.imageList11.Images.SetKeyName(125, "126.bmp");
            this.imageList11.Images.SetKeyName(126, "127.bmp");
            this.imageList11.Images.SetKeyName(127, "128.bmp");
            this.imageList11.Images.SetKeyName(128, "129.bmp");
            this.imageList11.Images.SetKeyName(129, "130.bmp");
            this.imageList11.Images.SetKeyName(130, "131.bmp");
            this.imageList11.Images.SetKeyName(131, "132.bmp");
            this.imageList11.Images.SetKeyName(132, "133.bmp");
            this.imageList11.Images.SetKeyName(133, "134.bmp");
            this.imageList11.Images.SetKeyName(134, "135.bmp");
            this.imageList11.Images.SetKeyName(135, "136.bmp");
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "01.bmp");
            this.imageList3.Images.SetKeyName(1, "02.bmp");
            this.imageList3.Images.SetKeyName(2, "03.bmp");
            this.imageList3.Images.SetKeyName(3, "04.bmp");
            this.imageList3.Images.SetKeyName(4, "05.bmp");
            this.imageList3.Images.SetKeyName(5, "06.bmp");
            this.imageList3.Images.SetKeyName(6, "07.bmp");
            this.imageList3.Images.SetKeyName(7, "08.bmp");
            this.imageList3.Images.SetKeyName(8, "09.bmp");
            this.imageList3.Images.SetKeyName(9, "10.bmp");
            this.imageList3.Images.SetKeyName(10, "11.bmp");
            this.imageList3.Images.SetKeyName(11, "12.bmp");
            this.imageList3.Images.SetKeyName(12, "13.bmp");
            this.imageList3.Images.SetKeyName(13, "14.bmp");
            this.imageList3.Images.SetKeyName(14, "15.bmp");
            this.imageList3.Images.SetKeyName(15, "16.bmp");
            this.imageList3.Images.SetKeyName(16, "17.bmp");
            this.imageList3.Images.SetKeyName(17, "18.bmp");
            this.imageList3.Images.SetKeyName(18, "19.bmp");
            this.imageList3.Images.SetKeyName(19, "20.bmp");
            this.imageList3.Images.SetKeyName(20, "21.bmp");
            this.imageList3.Images.SetKeyName(21, "22.bmp");
            this.imageList3.Images.SetKeyName(22, "23.bmp");
            this.imageList3.Images.SetKeyName(23, "24.bmp");
            this.imageList3.Images.SetKeyName(24, "25.bmp");
            this.imageList3.Images.SetKeyName(25, "26.bmp");
            this.imageList3.Images.SetKeyName(26, "27.bmp");
            this.imageList3.Images.SetKeyName(27, "28.bmp");
            this.imageList3.Images.SetKeyName(28, "29.bmp");
            this.imageList3.Images.SetKeyName(29, "30.bmp");
            this.imageList3.Images.SetKeyName(30, "31.bmp");
            this.imageList3.Images.SetKeyName(31, "32.bmp");
            this.imageList3.Images.SetKeyName(32, "33.bmp");
            this.imageList3.Images.SetKeyName(33, "34.bmp");
            this.imageList3.Images.SetKeyName(34, "35.bmp");
            this.imageList3.Images.SetKeyName(35, "36.bmp");
            this.imageList3.Images.SetKeyName(36, "37.bmp");
            this.imageList3.Images.SetKeyName(37, "38.bmp");
            this.imageList3.Images.SetKeyName(38, "39.bmp");
            this.imageList3.Images.SetKeyName(39, "40.bmp");
            this.imageList3.Images.SetKeyName(40, "41.bmp");
            this.imageList3.Images.SetKeyName(41, "42.bmp");
            this.imageList3.Images.SetKeyName(42, "43.bmp");
            this.imageList3.Images.SetKeyName(43, "44.bmp");
            this.imageList3.Images.SetKeyName(44, "45.bmp");
            this.imageList3.Images.SetKeyName(45, "46.bmp");
            this.imageList3.Images.SetKeyName(46, "47.bmp");
            this.imageList3.Images.SetKeyName(47, "48.bmp");
            this.imageList3.Images.SetKeyName(48, "49.bmp");
            this.imageList3.Images.SetKeyName(49, "50.bmp");
            this.imageList3.Images.SetKeyName(50, "51.bmp");
            this.imageList3.Images.SetKeyName(51, "52.bmp");
            this.imageList3.Images.SetKeyName(52, "53.bmp");
            this.imageList3.Images.SetKeyName(53, "54.bmp");
            this.imageList3.Images.SetKeyName(54, "55.bmp");
            this.imageList3.Images.SetKeyName(55, "56.bmp");
            this.imageList3.Images.SetKeyName(56, "57.bmp");
            this.imageList3.Images.SetKeyName(57, "58.bmp");
            this.imageList3.Images.SetKeyName(58, "59.bmp");
            this.imageList3.Images.SetKeyName(59, "60.bmp");
            this.imageList3.Images.SetKeyName(60, "61.bmp");
            this.imageList3.Images.SetKeyName(61, "62.bmp");
            this.imageList3.Images.SetKeyName(62, "63.bmp");
            this.imageList3.Images.SetKeyName(63, "64.bmp");
            this.imageList3.Images.SetKeyName(64, "65.bmp");
            this.imageList3.Images.SetKeyName(65, "66.bmp");
            this.imageList3.Images.SetKeyName(66, "67.bmp");
            this.imageList3.Images.SetKeyName(67, "68.bmp");
            this.imageList3.Images.SetKeyName(68, "69.bmp");
            this.imageList3.Images.SetKeyName(69, "70.bmp");
            this.imageList3.Images.SetKeyName(70, "71.bmp");
            this.imageList3.Images.SetKeyName(71, "72.bmp");
            this.imageList3.Images.SetKeyName(72, "73.bmp");
            this.imageList3.Images.SetKeyName(73, "74.bmp");
            this.imageList3.Images.SetKeyName(74, "75.bmp");
            this.imageList3.Images.SetKeyName(75, "76.bmp");
            this.imageList3.Images.SetKeyName(76, "77.bmp");
            this.imageList3.Images.SetKeyName(77, "78.bmp");
            this.imageList3.Images.SetKeyName(78, "79.bmp");
            this.imageList3.Images.SetKeyName(79, "80.bmp");
            this.imageList3.Images.SetKeyName(80, "81.bmp");
            this.imageList3.Images.SetKeyName(81, "82.bmp");
            this.imageList3.Images.SetKeyName(82, "83.bmp");
            this.imageList3.Images.SetKeyName(83, "84.bmp");
            this.imageList3.Images.SetKeyName(84, "85.bmp");
            this.imageList3.Images.SetKeyName(85, "86.bmp");
            // 
            // frmInsertSigns
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(407, 312);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInsertSigns";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "标识集";
            this.Load += new System.EventHandler(this.frmInsertSigns_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmInsertSigns_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudX)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
