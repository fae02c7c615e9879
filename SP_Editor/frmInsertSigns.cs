/*
 * Runs a dialog where the user picks a sign from one of eleven categories and sets its size in
 * millimetres (position controls exist but their group box is hidden). The caller sets PageMargin,
 * Input and Language before showing the form and reads Output afterwards. Load translates the UI
 * and either selects the first category or copies an existing sign into the controls. Choosing a
 * category fills the list from an image list, and choosing an item fetches that sign's path from
 * SPDATA into _mgp. FormClosing checks that a path and an item are chosen, then builds Output,
 * converting millimetres to stored units at four per millimetre.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SP_Editor {
    public partial class frmInsertSigns : Form{
        /// <summary>
        /// Path of the sign now chosen, filled either from Input on load or from SPDATA when a list
        /// item is selected. FormClosing refuses to close while it or its GPath is null, and the
        /// width and height handlers read its bounds to keep the aspect ratio.
        /// </summary>
        private SPDATA.MyGraphicsPath _mgp;

        /// <summary>
        /// Offset subtracted on load and added back on close, so nudX and nudY are relative to the
        /// margin. Example: margin X 40 and stored X 80 give nudX = (80 - 40) / 4 = 10 mm, and on
        /// close 40 + 10 * 4 = 80 again.
        /// </summary>
        public Point PageMargin {
            set {
                this._ptPageMargin = value;
            }
        }
        private Point _ptPageMargin = Point.Empty;

        /// <summary>
        /// Sign being edited; null means a new sign is being inserted. This decides whether Load
        /// reflects existing values and whether the list preselects the first item or the matching
        /// one.
        /// </summary>
        public MyGraphics.GSigns Input {
            set {
                this._gsInput = value;
            }
        }
        private MyGraphics.GSigns _gsInput;

        /// <summary>
        /// Built in FormClosing for any close that gets past its checks, whether OK or Cancel, so
        /// DialogResult tells the caller whether to use it.
        /// </summary>
        public MyGraphics.GSigns Output {
            get {
               return _gsOutput; 
            }
        }
        private MyGraphics.GSigns _gsOutput;

        public LanguageDef Language {
            set { this._ldLanguage = value; }
        }
        /// <summary>
        /// Defaults to Chinese; SetLan handles only LAN_CHS and LAN_EN and leaves the designer
        /// texts for any other value.
        /// </summary>
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;

        /// <summary>
        /// Re-entry guard. Code that sets control values clears it so the ValueChanged and
        /// SelectedIndexChanged handlers it triggers do nothing, then sets it back to true. During
        /// Load with an Input, it keeps the list selection from replacing the copied path with one
        /// from SPDATA, and stops the width change from rescaling the height.
        /// </summary>
        bool _bNeedReflect = true;
        /// <summary>
        /// File names returned by SPDATA for the current category, indexed by list position, so
        /// their order has to match the image list's key order.
        /// </summary>
        string[] Names;

        /// <summary>
        /// Chinese category names in the same order as the combo items and the switch in
        /// cmbType_SelectedIndexChanged. They stay the key passed to SPDATA and stored as GroupName
        /// even when the combo shows English, so only the selected index links the two.
        /// </summary>
        string [] cmbName =new string [] { "安全标志",
				"包装储运图示标志",
				"常用邮政设备图形符号",
				"道路交通标志",
				"公共信息标志用图形符号",
				"机床设备用图形符号",
				"矿山安全标志",
				"旅游饭店用公共信息图形符号",
				"民用航空公共信息标志用图形符号",
				"铁路客运服务图形标志",
				"通用设备用图形符号"};

        public frmInsertSigns() {
            this.InitializeComponent();
            this.btnOK.NotifyDefault(true);
        }

        private void frmInsertSigns_Load(object sender, EventArgs e) {
            this.SetLan();
            // Setting index 0 fires cmbType_SelectedIndexChanged, which fills the list and selects
            // its first item, and that selection loads _mgp.
            if (this._gsInput == null) {
                this.cmbType.SelectedIndex = 0;
            } else {
                this._bNeedReflect = false;
                this._gsOutput = (MyGraphics.GSigns)this._gsInput.Copy();
                this._mgp = new SPDATA.MyGraphicsPath(this._gsInput.GPath);
                // IndexOf gives -1 when GroupName is not in cmbName, which leaves the combo with
                // no category selected.
                this.cmbType.SelectedIndex = Array.IndexOf<string>(this.cmbName,
                    this._gsInput.GroupName);
                // Each value must fall within its control's range: X and Y from -1000 to 100000,
                // width and height from 1 to 100000. Otherwise the Value setter throws.
                this.nudX.Value = (decimal)(this._gsInput.X - this._ptPageMargin.X) / 4;
                this.nudY.Value = (decimal)(this._gsInput.Y - this._ptPageMargin.Y) / 4;
                this.nudWidth.Value = (decimal)this._gsInput.Width / 4;
                this.nudHeight.Value = (decimal)this._gsInput.Height / 4;
                this._bNeedReflect = true;
            }
        }
        /// <summary>
        /// Sets every visible text for the chosen language. The combo items are cleared and
        /// refilled in the same order as cmbName, so indices keep their meaning in both languages.
        /// </summary>
        private void SetLan() {
            if (this._ldLanguage == LanguageDef.LAN_CHS) {
                this.Text = "标识集";
            } else if (this._ldLanguage == LanguageDef.LAN_EN) {
                this.Text = "Logo set";
            }
            if (this._ldLanguage == LanguageDef.LAN_CHS) {
                this.tabPage1.Text = "  标识  ";
                this.cmbType.Items.Clear();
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
                this.label2.Text = "标识列表：";
                this.label1.Text = "类型：";
                this.tabPage2.Text = "  属性  ";
                this.btnResetSize.Text = "重设大小(&R)";
                this.groupBox3.Text = "大小(单位:mm)";
                this.chkLock.Text = "锁定长宽比(相对于原始尺寸)(&L)";
                this.label9.Text = "高度：(&E)";
                this.label10.Text = "宽度：(&W)";
                this.groupBox2.Text = "左上位置(单位:mm)";
                this.label8.Text = "垂直：(&V)";
                this.label7.Text = "水平：(&H)";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            } else if (this._ldLanguage == LanguageDef.LAN_EN) {
                this.tabPage1.Text = "  Logo  ";
                this.cmbType.Items.Clear();
                this.cmbType.Items.AddRange(new object[] { 
                    "Safety signs", 
				    "Graphic signs for packaging, storage and transportation", 
				    "Graphic symbols for common used postal equipment", 
				    "Road traffic signs", 
				    "Graphical symbols for public information signs", 
				    "Graphical symbols for machine tool equipment", 
				    "Mine safety signs",
				    "Graphical symbols for public information of tourist hotel", 
				    "Graphical symbols for public information signs of civil aviation", 
				    "Graphical signs for rail passenger service ", 
				    "Graphical symbols for general equipment"});
                this.label2.Text = "Logo list:";
                this.label1.Text = "Type:";
                this.tabPage2.Text = "  Attribute  ";
                this.btnResetSize.Text = "Reset size(&R)";
                this.groupBox3.Text = "Size (Unit: mm)";
                this.chkLock.Text = "Locking length-width ratio (relative to the original size)(&L)";
                this.label9.Text = "Height:(&E)";
                this.label10.Text = "Width:(&W)";
                this.groupBox2.Text = "Upper left position (Unit: mm)";
                this.label8.Text = "Vertical:(&V)";
                this.label7.Text = "Horizontal:";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
        }
        /// <summary>
        /// Rebuilds the list for the chosen category. Combo index n uses imageList(n+1). Each item
        /// is labelled with its image key minus ".bmp" and uses image index i, so "05.bmp" becomes
        /// item "05" showing image 4.
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e) {
            this.listView.BeginUpdate();
            this.listView.Items.Clear();
            switch (this.cmbType.SelectedIndex) { 
                case 0:
                    this.listView.LargeImageList = this.imageList1;
                    for (int i = 0; i < this.imageList1.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList1.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 1:
                    this.listView.LargeImageList = this.imageList2;
                    for (int i = 0; i < this.imageList2.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList2.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 2:
                    this.listView.LargeImageList = this.imageList3;
                    for (int i = 0; i < this.imageList3.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList3.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 3:
                    this.listView.LargeImageList = this.imageList4;
                    for (int i = 0; i < this.imageList4.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList4.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 4:
                    this.listView.LargeImageList = this.imageList5;
                    for (int i = 0; i < this.imageList5.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList5.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 5:
                    this.listView.LargeImageList = this.imageList6;
                    for (int i = 0; i < this.imageList6.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList6.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 6:
                    this.listView.LargeImageList = this.imageList7;
                    for (int i = 0; i < this.imageList7.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList7.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 7:
                    this.listView.LargeImageList = this.imageList8;
                    for (int i = 0; i < this.imageList8.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList8.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 8:
                    this.listView.LargeImageList = this.imageList9;
                    for (int i = 0; i < this.imageList9.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList9.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 9:
                    this.listView.LargeImageList = this.imageList10;
                    for (int i = 0; i < this.imageList10.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList10.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                case 10:
                    this.listView.LargeImageList = this.imageList11;
                    for (int i = 0; i < this.imageList11.Images.Count; i++) {
                        this.listView.Items.Add(
                            this.imageList11.Images.Keys[i].Replace(".bmp", ""), i);
                    }
                    break;
                default:
                    break;
            }
            // New inserts select the first item. When editing, the sign's ItemName plus ".bmp" is
            // looked up among the keys. A missing name gives -1, the resulting exception from
            // Items[-1] or the selection goes to the catch, and the first item is selected
            // instead.
            if (this.listView.Items.Count > 0) {
                if (this._gsInput == null) {
                    this.listView.SelectedIndices.Add(0);
                } else {
                    try {
                        int iIndex = this.listView.LargeImageList.Images.Keys.IndexOf(
                            this._gsOutput.ItemName + ".bmp");
                        this.listView.SelectedIndices.Add(iIndex);
                        this.listView.Items[iIndex].EnsureVisible();
                    } catch {
                        this.listView.SelectedIndices.Add(0);
                    }
                }
            }
            this.listView.EndUpdate();
        }
        /// <summary>
        /// ListView also raises this event when the old item is deselected, with nothing selected,
        /// which the early return skips.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e) {
            if (this.listView.SelectedItems.Count <= 0) {
                return;
            }
            if (this._bNeedReflect) {
                this._bNeedReflect = false;
                try {
                    // Takes the name at the selected position and cuts it at its first '.', so a
                    // name such as "04.bmp" asks SPDATA for item "04" of the Chinese category.
                    // Exceptions are swallowed and _mgp keeps its earlier value, which FormClosing
                    // then checks.
                    this.Names = SPDATA.SPDataController.GetNames(
                        this.cmbName[this.cmbType.SelectedIndex]);
                    int iIndex = this.listView.SelectedIndices[0];
                    this._mgp = (SPDATA.MyGraphicsPath)SPDATA.SPDataController.GetItem(
                        this.cmbName[this.cmbType.SelectedIndex],
                        this.Names[iIndex].Split(new char[] { '.' })[0]);
                } catch {
                }
                this._bNeedReflect = true;
            }
        }
        private void frmInsertSigns_FormClosing(object sender, FormClosingEventArgs e) {
            // This runs for every close, including Cancel and the window's close box, so closing
            // is refused whenever no path is loaded.
            if (this._mgp == null || this._mgp.GPath == null) {
                MessageBox.Show(this, "加载数据出错，请尝试选择其他项！", "错误",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
                return;
            }
            try {
                // With nothing selected, OK is refused. Any other close is marked Cancel, and
                // SelectedItems[0] then throws into the catch, which keeps it Cancel.
                if (this.listView.SelectedItems.Count <= 0) {
                    if (this.DialogResult == DialogResult.OK) {
                        MessageBox.Show(this, "未选中任何项，请先选择一项！", "错误",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true;
                        return;
                    } else {
                        this.DialogResult = DialogResult.Cancel;
                    }
                }
                this._gsOutput = new MyGraphics.GSigns(this.cmbName[this.cmbType.SelectedIndex],
                    this.listView.SelectedItems[0].Text, this._mgp.GPath);
                // Converts millimetres back to stored units. Example: a 25 mm width becomes 100,
                // and X = 10 mm with margin 40 becomes 80.
                this._gsOutput.Location = new PointF(
                    this._ptPageMargin.X + (float)this.nudX.Value * 4,
                    this._ptPageMargin.Y + (float)this.nudY.Value * 4);
                this._gsOutput.Size = new SizeF(
                    (float)this.nudWidth.Value * 4, (float)this.nudHeight.Value * 4);
            } catch {
                this.DialogResult = DialogResult.Cancel;
            }
        }
        private void btnResetSize_Click(object sender, EventArgs e) {
            this._mgp.GPath.GetBounds();
            // The guard stops the aspect-lock handlers from reacting to these assignments, so the
            // result is exactly 25 × 25 mm whatever the path's bounds are.
            this._bNeedReflect = false;
            try {
                this.nudWidth.Value = 25;
                this.nudHeight.Value = 25;
            } catch {
                this.nudWidth.Value = this.nudWidth.Minimum;
                this.nudHeight.Value = this.nudHeight.Minimum;
            }
            this._bNeedReflect = true;
        }
        /// <summary>
        /// Keeps the height-to-width ratio of the path's bounds. Example: bounds 40 × 20 and width
        /// 30 give height 20 / 40 * 30 = 15. Clearing the guard stops nudHeight_ValueChanged from
        /// recomputing the width in turn. A zero bound makes the ratio infinite or NaN, and the
        /// decimal cast throws, as does a result outside the range, so the height falls back to its
        /// Minimum.
        /// </summary>
        private void nudWidth_ValueChanged(object sender, EventArgs e) {
            if (this.chkLock.Checked && this._bNeedReflect) {
                SizeF size = this._mgp.GPath.GetBounds().Size;
                this._bNeedReflect = false;
                try {
                    this.nudHeight.Value = (decimal)(size.Height / size.Width) * this.nudWidth.Value;
                } catch {
                    this.nudHeight.Value = this.nudHeight.Minimum;
                }
                this._bNeedReflect = true;
            }
        }
        /// <summary>
        /// Mirror of nudWidth_ValueChanged: bounds 40 × 20 and height 15 give width 40 / 20 * 15 =
        /// 30. Zero or out-of-range results fall back to the width's Minimum.
        /// </summary>
        private void nudHeight_ValueChanged(object sender, EventArgs e) {
            if (this.chkLock.Checked && this._bNeedReflect) {
                SizeF size = this._mgp.GPath.GetBounds().Size;
                this._bNeedReflect = false;
                try {
                    this.nudWidth.Value = (decimal)(size.Width / size.Height) * this.nudHeight.Value;
                } catch {
                    this.nudWidth.Value = this.nudWidth.Minimum;
                }
                this._bNeedReflect = true;
            }
        }
        /// <summary>
        /// Setting DialogResult closes the modal dialog as OK, so FormClosing runs the same checks
        /// as the OK button.
        /// </summary>
        private void listView_MouseDoubleClick(object sender, MouseEventArgs e) {
            this.DialogResult = DialogResult.OK;
        }
    }
}
