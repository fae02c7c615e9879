/*
 * Edits the line width, dash style, line colour and fill colour of a set of shapes. The caller
 * passes the shapes with CopyData and sets Language before showing the form. Load fills the
 * controls from the first shape that has a line and the first that has a fill, and btnOK_Click
 * writes the chosen values into every shape that has them. A group with no matching shape stays
 * disabled and is skipped on OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// Line and fill of the selected shapes. The items given to CopyData are changed in place on
    /// OK: every item that has a line gets the line width, dash style and colour, every item that
    /// has a fill gets the fill colour (Transparent when "fill" is off). The first item supplies
    /// the values shown.
    /// </summary>
    public partial class frmItemSetup : Form
    {
        /// <summary>
        /// Index i matches the i-th entry of cmbDash in both languages, so the two lists must keep
        /// the same order.
        /// </summary>
        private static readonly DashStyle[] _dashStyles = new DashStyle[] {
            DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot };

        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        /// <summary>
        /// CopyData copies only the list; the GBase objects in it are the caller's, so OK changes
        /// them directly.
        /// </summary>
        private ArrayList _alItems = new ArrayList();

        public LanguageDef Language
        {
            set { this._ldLanguage = value; }
        }

        public frmItemSetup()
        {
            InitializeComponent();
        }

        public void CopyData(ArrayList items)
        {
            this._alItems = new ArrayList(items);
        }

        private void frmItemSetup_Load(object sender, EventArgs e)
        {
            bool bChs = this._ldLanguage == LanguageDef.LAN_CHS;
            this.Text = bChs ? "属性" : "Properties";
            this.grpLine.Text = bChs ? "线条" : "Line";
            this.lblLineWidth.Text = bChs ? "粗细：" : "Width:";
            this.lblDash.Text = bChs ? "线型：" : "Style:";
            this.lblLineColor.Text = bChs ? "颜色：" : "Color:";
            this.grpFill.Text = bChs ? "填充" : "Fill";
            this.chkFill.Text = bChs ? "填充" : "Fill";
            this.btnOK.Text = bChs ? "确定" : "OK";
            this.btnCancel.Text = bChs ? "取消" : "Cancel";
            this.cmbDash.Items.AddRange(bChs
                ? new object[] { "实线", "虚线", "点线", "点划线", "双点划线" }
                : new object[] { "Solid", "Dash", "Dot", "Dash dot", "Dash dot dot" });
            this.cmbDash.SelectedIndex = 0;
            this.btnLineColor.BackColor = Color.Black;
            this.btnFillColor.BackColor = Color.White;

            bool bHasLine = false, bHasFill = false;
            foreach (GBase item in this._alItems)
            {
                LineProperties lp = item.LineProperty;
                if (lp._bHasLine && !bHasLine)
                {
                    bHasLine = true;
                    // Clamped to the box's range of 1 to 50, since assigning an out-of-range Value
                    // throws; a width of 0.5 shows as 1 and 80 as 50.
                    this.nudLineWidth.Value = Math.Max(this.nudLineWidth.Minimum, Math.Min(this.nudLineWidth.Maximum, (decimal)lp._fWidth));
                    // A style missing from _dashStyles gives -1, which becomes 0, Solid.
                    this.cmbDash.SelectedIndex = Math.Max(0, Array.IndexOf(_dashStyles, lp._dashStyle));
                    this.btnLineColor.BackColor = lp._clrLine;
                }
                if (item.HasFillColor && !bHasFill)
                {
                    bHasFill = true;
                    Color c = item.GetFillColor();
                    // Alpha 0 means no fill, matching the Transparent that OK writes when Fill is
                    // off; the button then keeps its white default.
                    this.chkFill.Checked = c.A != 0;
                    if (c.A != 0)
                    {
                        this.btnFillColor.BackColor = c;
                    }
                }
            }
            this.grpLine.Enabled = bHasLine;
            this.grpFill.Enabled = bHasFill;
            // Called directly because setting Checked to its current value raises no event, so the
            // fill button would otherwise keep its old state.
            chkFill_CheckedChanged(null, null);
        }

        private void chkFill_CheckedChanged(object sender, EventArgs e)
        {
            this.btnFillColor.Enabled = this.chkFill.Checked;
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            // Shared by both colour buttons; the chosen colour lives in the button's BackColor and
            // is read from there on OK.
            Button btn = (Button)sender;
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.Color = btn.BackColor;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    btn.BackColor = dlg.Color;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (GBase item in this._alItems)
            {
                LineProperties lp = item.LineProperty;
                if (lp._bHasLine && this.grpLine.Enabled)
                {
                    lp._fWidth = (float)this.nudLineWidth.Value;
                    lp._dashStyle = _dashStyles[this.cmbDash.SelectedIndex];
                    lp._clrLine = this.btnLineColor.BackColor;
                    // Written back through the LineProperty setter so the change reaches the item.
                    item.LineProperty = lp;
                }
                if (item.HasFillColor && this.grpFill.Enabled)
                {
                    item.SetFillColor(this.chkFill.Checked ? this.btnFillColor.BackColor : Color.Transparent);
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
