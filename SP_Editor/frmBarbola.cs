using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// Position and size of a picture on the page, in millimetres. Stored units are a quarter of
    /// a millimetre and the position is shown relative to PageMargin, as in frmInsertSigns. On OK
    /// Item is a changed copy; on Cancel it stays the item that was given.
    /// </summary>
    public partial class frmBarbola : Form
    {
        private Point _ptPageMargin = Point.Empty;
        private GBarbola _gbItem;

        public Point PageMargin
        {
            set { this._ptPageMargin = value; }
        }

        public GBarbola Item
        {
            get { return this._gbItem; }
            set { this._gbItem = value; }
        }

        public frmBarbola()
        {
            InitializeComponent();
        }

        internal static decimal Clamp(NumericUpDown nud, float f)
        {
            return Math.Max(nud.Minimum, Math.Min(nud.Maximum, (decimal)f));
        }

        /// <summary>
        /// The captions of the position and size boxes and the buttons, as frmInsPicBarbolas has them too.
        /// </summary>
        internal static void SetBoundsTexts(bool bChs, GroupBox grpPos, Label lblX, Label lblY, GroupBox grpSize, Label lblWidth, Label lblHeight, Button btnOK, Button btnCancel)
        {
            grpPos.Text = bChs ? "左上位置(单位:mm)" : "Upper left position (Unit: mm)";
            lblX.Text = bChs ? "水平：" : "Horizontal:";
            lblY.Text = bChs ? "垂直：" : "Vertical:";
            grpSize.Text = bChs ? "大小(单位:mm)" : "Size (Unit: mm)";
            lblWidth.Text = bChs ? "宽度：" : "Width:";
            lblHeight.Text = bChs ? "高度：" : "Height:";
            btnOK.Text = bChs ? "确定" : "OK";
            btnCancel.Text = bChs ? "取消" : "Cancel";
        }

        /// <summary>
        /// Shows the shape's position (relative to the page margin) and size in millimetres.
        /// </summary>
        internal static void ShowBounds(GSigns g, Point ptPageMargin, NumericUpDown nudX, NumericUpDown nudY, NumericUpDown nudWidth, NumericUpDown nudHeight)
        {
            nudX.Value = Clamp(nudX, (g.X - ptPageMargin.X) / 4);
            nudY.Value = Clamp(nudY, (g.Y - ptPageMargin.Y) / 4);
            nudWidth.Value = Clamp(nudWidth, g.Width / 4);
            nudHeight.Value = Clamp(nudHeight, g.Height / 4);
        }

        /// <summary>
        /// Sets the shape's position and size from the millimetres shown.
        /// </summary>
        internal static void TakeBounds(GSigns g, Point ptPageMargin, NumericUpDown nudX, NumericUpDown nudY, NumericUpDown nudWidth, NumericUpDown nudHeight)
        {
            g.Location = new PointF(ptPageMargin.X + (float)nudX.Value * 4, ptPageMargin.Y + (float)nudY.Value * 4);
            g.Size = new SizeF((float)nudWidth.Value * 4, (float)nudHeight.Value * 4);
        }

        private void frmBarbola_Load(object sender, EventArgs e)
        {
            bool bChs = frmMain.Language == LanguageDef.LAN_CHS;
            this.Text = bChs ? "图片" : "Picture";
            SetBoundsTexts(bChs, this.grpPos, this.lblX, this.lblY, this.grpSize, this.lblWidth, this.lblHeight, this.btnOK, this.btnCancel);
            if (this._gbItem != null)
            {
                ShowBounds(this._gbItem, this._ptPageMargin, this.nudX, this.nudY, this.nudWidth, this.nudHeight);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this._gbItem != null)
            {
                GBarbola item = (GBarbola)this._gbItem.Copy();
                TakeBounds(item, this._ptPageMargin, this.nudX, this.nudY, this.nudWidth, this.nudHeight);
                this._gbItem = item;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
