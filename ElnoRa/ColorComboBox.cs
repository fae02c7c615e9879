/*
 * Presents a drop-down list box whose list is replaced by a ColorDropDownProvider popup and whose
 * single face shows the chosen color with a transparency percentage applied. The provider keeps
 * the base color. This control keeps its own copy with alpha applied, and recomputes that copy
 * whenever the provider reports a change or Transparent is set. When the list would open, the
 * window procedure intercepts the reflected drop-down notification and shows the provider below
 * the box. OnDrawItem then paints the stored color, a label when it is transparent, and a border
 * that depends on focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;

namespace ElnoRa
{
    public class ColorComboBox : ComboBox
    {
        /// <summary>
        /// Created in the constructor and used by every color property, so none of them may be
        /// touched before construction finishes.
        /// </summary>
        private ColorDropDownProvider colorProvider = null;

        [Category("行为")]
        [Description("当选中的颜色发生变化时发生。")]
        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// Transparency as a percentage from 0 (opaque) to 100 (fully clear), turned into alpha by
        /// CalculateColor.
        /// </summary>
        private int _nTransparent = 0;
        [Browsable(false)]
        public int Transparent
        {
            get { return _nTransparent; }
            set
            {
                _nTransparent = value;
                // Works from the provider's base color rather than _selectedColor, so repeated
                // changes do not compound the alpha.
                _selectedColor = CalculateColor(_nTransparent, colorProvider.SelectedColor);
                this.Refresh();
            }
        }

        /// <summary>
        /// Base color with the transparency alpha already applied; this is what OnDrawItem paints.
        /// </summary>
        private Color _selectedColor = Color.Black;
        [Browsable(false)]
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                if(_selectedColor != Color.Transparent)
                {
                    // Converts alpha back to a rounded percentage. For example, A=128 gives
                    // 128*100/255 = 50.2, plus 0.5 is 50.7, truncated to 50, so Transparent
                    // becomes 50.
                    _nTransparent = 100 - (int)(_selectedColor.A * 100f / 255f + 0.5f);
                }
                else
                {
                    // Transparent keeps its own zero alpha, so its percentage is reset instead of
                    // derived.
                    _nTransparent = 0;
                }
                colorProvider.SelectedColor = _selectedColor;
            }
        }

        [Browsable(false)]
        public string SelectedColorName
        {
            get
            {
                return colorProvider.SelectedColorName;
            }
        }

        [Category("外观")]
        [Description("获取或设置颜色模式")]
        [DefaultValue(typeof(ColorMode), "Fill")]
        public ColorMode ColorMode
        {
            get { return colorProvider.ColorMode; }
            set { colorProvider.ColorMode = value; }
        }

        [Category("外观")]
        [Description("获取或设置是否显示“其他颜色”按钮")]
        [DefaultValue(typeof(bool), "false")]
        public bool MoreColors
        {
            get { return colorProvider.MoreColors; }
            set { colorProvider.MoreColors = value; }
        }

        public ColorComboBox()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // A 1-pixel native list effectively hides the built-in drop-down, because the provider
            // popup is shown in its place.
            this.DropDownHeight = this.DropDownWidth = 1;
            this.IntegralHeight = false;
            // Owner drawing makes OnDrawItem paint the face of the box.
            this.DrawMode = DrawMode.OwnerDrawFixed;

            colorProvider = new ColorDropDownProvider();
            colorProvider.SelectedColor = Color.Black;
            colorProvider.MoreColors = true;
            colorProvider.SelectedColorChanged += new EventHandler(ColorProvider_SelectedColorChanged);
        }

        private void ColorProvider_SelectedColorChanged(object sender, EventArgs e)
        {
            if(_selectedColor == Color.Empty)
            {
                // Only an explicitly empty previous color clears the transparency; otherwise the
                // current percentage is kept and applied to the new base color.
                _nTransparent = 0;
            }
            _selectedColor = CalculateColor(_nTransparent, colorProvider.SelectedColor);

            this.Refresh();

            if(SelectedColorChanged != null)
            {
                SelectedColorChanged.Invoke(this, e);
            }
        }

        private Color CalculateColor(int nTransparent, Color color)
        {
            if(color != Color.Transparent)
            {
                // Maps the percentage to alpha with rounding. For example, nTransparent=50 gives
                // 50*255/100 = 127.5, plus 0.5 is 128.
                color = Color.FromArgb((int)((100 - nTransparent) * 1f * 255f / 100f + 0.5f), color);
            }
            return color;
        }

        public void ShowDropDown()
        {
            // Left and Bottom are in the parent's coordinates, so the parent converts them to the
            // screen point just under the box. This needs a non-null Parent.
            Point point = this.Parent.PointToScreen(new Point(this.Left, this.Bottom));
            colorProvider.Show(point);
            colorProvider.Focus();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            const int CBN_DROPDOWN = 7;
            const int CBN_CLOSEUP = 8;
            // WM_REFLECT (0x2000) plus WM_COMMAND (0x0111): the parent's notification, reflected
            // back to this control.
            const int WM_REFLECT_COMMAND = 0x2000 + 0x0111;

            if (m.Msg == WM_REFLECT_COMMAND)
            {
                if (NativeMethods.HIWORD((int)m.WParam) == CBN_DROPDOWN)
                {
                    // Returning without calling base keeps the native list from handling the open
                    // request after the provider popup appears.
                    ShowDropDown();
                    return;
                }
                else if (NativeMethods.HIWORD((int)m.WParam) == CBN_CLOSEUP)
                {
                    // The close-up notice is swallowed as well, so the base ComboBox never sees
                    // either half of the native drop-down cycle.
                    return;
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if((e.State & DrawItemState.Disabled) != 0)
            {
                // A disabled item is left unpainted.
                return;
            }

            e.Graphics.FillRectangle(new SolidBrush(_selectedColor), e.Bounds);
            
            // Shrinks the rectangle by one pixel so DrawRectangle's outline stays inside e.Bounds.
            Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
            if(_selectedColor == Color.Transparent)
            {
                string strColor = string.Empty;
                // The label depends on ColorMode. Any mode other than Fill or Line leaves it
                // empty.
                if(this.ColorMode == ColorMode.Fill)
                {
                    strColor = "无填充颜色";
                }
                else if(this.ColorMode == ColorMode.Line)
                {
                    strColor = "无线条颜色";
                }
                SizeF size = e.Graphics.MeasureString(strColor, this.Font);
                // Centered horizontally at a fixed 5-pixel top offset.
                PointF point = new PointF(rect.X + (rect.Width - size.Width) / 2, 5);
                e.Graphics.DrawString(strColor, this.Font, Brushes.Black, point);
            }
            if((e.State & DrawItemState.Focus) == 0)
            {
                using(Pen pen = new Pen(CustomColors.ButtonBorder))
                {
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
            else
            {
                // Focus is shown by a thick border with a dotted border drawn on top of it.
                using(Pen pen = new Pen(CustomColors.ButtonBorder, 3))
                {
                    e.Graphics.DrawRectangle(pen, rect);
                }
                Pen penDotted = new Pen(CustomColors.FocusDashedBorder, 1);
                penDotted.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawRectangle(penDotted, rect);
                penDotted.Dispose();
            }
        }
    }
}
