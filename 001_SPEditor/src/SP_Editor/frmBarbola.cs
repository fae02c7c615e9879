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

        private static decimal Clamp(NumericUpDown nud, float f)
        {
            return Math.Max(nud.Minimum, Math.Min(nud.Maximum, (decimal)f));
        }

        private void frmBarbola_Load(object sender, EventArgs e)
        {
            if (frmMain.Language == LanguageDef.LAN_CHS)
            {
                this.Text = "图片";
                this.grpPos.Text = "左上位置(单位:mm)";
                this.lblX.Text = "水平：";
                this.lblY.Text = "垂直：";
                this.grpSize.Text = "大小(单位:mm)";
                this.lblWidth.Text = "宽度：";
                this.lblHeight.Text = "高度：";
                this.btnOK.Text = "确定";
                this.btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Picture";
                this.grpPos.Text = "Upper left position (Unit: mm)";
                this.lblX.Text = "Horizontal:";
                this.lblY.Text = "Vertical:";
                this.grpSize.Text = "Size (Unit: mm)";
                this.lblWidth.Text = "Width:";
                this.lblHeight.Text = "Height:";
                this.btnOK.Text = "OK";
                this.btnCancel.Text = "Cancel";
            }
            if (this._gbItem != null)
            {
                this.nudX.Value = Clamp(this.nudX, (this._gbItem.X - this._ptPageMargin.X) / 4);
                this.nudY.Value = Clamp(this.nudY, (this._gbItem.Y - this._ptPageMargin.Y) / 4);
                this.nudWidth.Value = Clamp(this.nudWidth, this._gbItem.Width / 4);
                this.nudHeight.Value = Clamp(this.nudHeight, this._gbItem.Height / 4);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this._gbItem != null)
            {
                GBarbola item = (GBarbola)this._gbItem.Copy();
                item.Location = new PointF(this._ptPageMargin.X + (float)this.nudX.Value * 4,
                    this._ptPageMargin.Y + (float)this.nudY.Value * 4);
                item.Size = new SizeF((float)this.nudWidth.Value * 4, (float)this.nudHeight.Value * 4);
                this._gbItem = item;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
