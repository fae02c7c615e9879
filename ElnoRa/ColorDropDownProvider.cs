/*
 * Draws a drop-down color palette on a ToolStripDropDown and turns mouse clicks into a selected
 * color. Initialize builds parallel lists by index: 0 is a wide top button, 1 to 40 are an
 * eight-by-five grid of 18-pixel swatches, and 41 is the optional "其它颜色..." button. _colors stops
 * at 40, while the rectangle and tip lists reach 41. OnPaint, OnMouseMove and OnMouseClick all
 * walk these lists by index and share _nSelectedIndex and _nHotTrackIndex. The mouse handlers
 * repaint only the rectangles whose state changed. A click on a palette entry stores its color,
 * raises SelectedColorChanged and closes the panel, while index 41 opens a ColorDialog instead.
 */
namespace ElnoRa
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    #endregion
    /// <summary>
    /// 描述ToolStripColorButton显示的颜色选取的面板控件
    /// </summary>
    public class ColorDropDownProvider : ToolStripDropDown
    {
        #region 属性变量

        /// <summary>
        /// Toggling this resizes the panel through SetSize, adding 35 pixels of height so the extra
        /// button at y 133 falls inside the client area.
        /// </summary>
        private bool _bMoreColors = false;
        /// <summary>
        /// 获取或设置是否显示“其他颜色”按钮
        /// </summary>
        [Category("外观")]
        [Description("获取或设置是否显示“其他颜色”按钮")]
        [DefaultValue(typeof(bool), "false")]
        public bool MoreColors
        {
            get { return _bMoreColors; }
            set
            {
                _bMoreColors = value;
                SetSize();
            }
        }

        /// <summary>
        /// Setting the mode rewrites entry 0 of _colors and _strTips and repaints, so the top
        /// button's label and sample follow the mode.
        /// </summary>
        private ColorMode _colorMode = ColorMode.Fill;
        /// <summary>
        /// 获取或设置颜色模式
        /// </summary>
        [Category("外观")]
        [Description("获取或设置颜色模式")]
        [DefaultValue(typeof(ColorMode), "Fill")]
        public ColorMode ColorMode
        {
            get { return _colorMode; }
            set
            {
                _colorMode = value;
                ColorModeChanged(_colorMode);
            }
        }

        /// <summary>
        /// -1 means nothing is selected, 0 is the top button and 1 to 40 are the swatches; this
        /// setter neither repaints nor raises SelectedColorChanged.
        /// </summary>
        private int _nSelectedIndex = -1;
        /// <summary>
        /// 获取或设置选中颜色的序号
        /// </summary>
        [Category("数据")]
        [Description("获取或设置选中颜色的序号")]
        [DefaultValue(typeof(int), "-1")]
        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set { _nSelectedIndex = value; }
        }

        private Color _selectedColor = Color.Empty;
        /// <summary>
        /// 获取或设置选中的颜色.
        /// </summary>
        [Category("数据")]
        [Description("获取或设置选中的颜色.")]
        [Browsable(false)]
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                // Transparent and Empty are kept as given; any other color is forced opaque, so a
                // color with alpha 128 is stored with alpha 255 before the lookup below.
                if (value == Color.Transparent || value == Color.Empty)
                {
                    _selectedColor = value;
                }
                else
                {
                    _selectedColor = Color.FromArgb(255, value);
                }
                // The index comes from searching CustomColors.GetSelectableColors(), so a color
                // outside that list leaves it at -1 and no swatch is highlighted; assigning here
                // raises no event.
                _nSelectedIndex = CustomColors.GetSelectableColors().IndexOf(_selectedColor);
            }
        }

        [Category("数据")]
        [Description("获取选中的颜色的描述.")]
        [Browsable(false)]
        public string SelectedColorName
        {
            get
            {
                // Only indices 0 to 40 yield a name; -1 and 41 give an empty string.
                if (_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                {
                    return _strTips[_nSelectedIndex];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        #region 字段变量

        //面板最小的大小
        private static Size MinmumProviderSize = new Size(144, 114);

        /// <summary>
        /// Hit-test and drawing rectangles in index order: 0 top button, 1 to 40 swatches, 41
        /// more-colors button.
        /// </summary>
        private List<Rectangle> _rtButtons = new List<Rectangle>(42);
        /// <summary>
        /// Colors for indices 0 to 40; entry 0 is replaced by ColorModeChanged.
        /// </summary>
        private List<Color> _colors = new List<Color>(41);
        /// <summary>
        /// Tooltip texts for indices 0 to 41, read by index in OnMouseMove, DrawFirstButton and
        /// SelectedColorName.
        /// </summary>
        private List<string> _strTips = new List<string>(42);

        /// <summary>
        /// Index of the rectangle under the mouse, or -1 when none.
        /// </summary>
        private int _nHotTrackIndex = -1;
        private ToolStripLabel tsl = new ToolStripLabel();
        private ToolTip colorToolTip = new ToolTip();

        /// <summary>
        /// One dialog instance is kept and shown again on each click of index 41.
        /// </summary>
        private ColorDialog colorDialog = new ColorDialog();

        #endregion

        #region 事件

        /// <summary>
        ///  当选中的颜色发生变化时发生。
        /// </summary>
        [Category("行为")]
        [Description("当选中的颜色发生变化时发生。")]
        public event EventHandler SelectedColorChanged;

        #endregion

        /// <summary>
        /// 初始化 ColorDropDownProvider 实例
        /// </summary>
        public ColorDropDownProvider()
        {
            //不自动调整大小
            this.AutoSize = false;
            //绘制双缓冲标志
            this.DoubleBuffered = true;
            //客户区需要重绘 
            this.ResizeRedraw = true;

            //初始化显示无颜色按钮高度
            this.Padding = new Padding(0, MinmumProviderSize.Height + 50, 0, 0);
            // Sets the size before anything else: 154 by 128 pixels, since MoreColors is still
            // false.
            SetSize();

            Initialize();

            // Initialize has to run first, because ColorModeChanged writes _colors[0] and
            // _strTips[0], and on the still-empty lists that indexer would throw
            // ArgumentOutOfRangeException.
            ColorModeChanged(_colorMode);
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void Initialize()
        {
            // The label gets a 1x1 size and no text, so it gives the drop-down an item without
            // taking visible space.
            tsl.AutoSize = false;
            tsl.Size = new Size(1, 1);
            tsl.Text = "";
            //tab转移到
            this.Items.Add(tsl);

            //调色板的左上角开始为 5,5
            Point ptLocation = new Point(5, 5);
            // The top button spans the grid width, 8 swatches of 18 pixels = 144, at (5,5) with
            // height 24, so it ends at y 29.
            Size buttonSize = new Size(18 * 8, 24);
            colorDialog.FullOpen = true;

            Rectangle rt = new Rectangle(ptLocation, buttonSize);
            _rtButtons.Add(rt);

            rt = new Rectangle(0, 0, 18, 18);
            // Places swatches row by row, eight per row, starting at y 33. For i = 9: x = 1*18+5 =
            // 23 and y = 1*18+33 = 51; the last one, i = 39, lands at (131, 105) and ends at y
            // 123.
            for (int i = 0; i < 40; i++)
            {
                rt.X = i % 8 * 18 + 5;
                rt.Y = i / 8 * 18 + 33;
                _rtButtons.Add(rt);
            }

            // The more-colors rectangle sits at y 133, below the separator at y 128, and is added
            // even when MoreColors is off; the panel is then 128 pixels high, so this rectangle
            // lies outside the client area.
            ptLocation.Y = 133;
            buttonSize = new Size(18 * 8, 24);
            rt = new Rectangle(ptLocation, buttonSize);
            _rtButtons.Add(rt);

            // Copies 41 palette colors and 42 names, so the order of CustomColors.SelectableColors
            // and SelectableColorsNames has to match the rectangle indices.
            for (int i = 0; i < 41; i++)
            {
                _colors.Add(CustomColors.SelectableColors[i]);
            }
            for (int i = 0; i < 42; i++)
            {
                _strTips.Add(CustomColors.SelectableColorsNames[i]);
            }
        }

        /// <summary>
        /// 设置面板的大小
        /// </summary>
        private void SetSize()
        {

            // Width is 144 + 10 = 154 and height is 114 + 14 = 128; with MoreColors the height
            // becomes 163, enough for the button that ends at y 157.
            this.Size = new Size(
            MinmumProviderSize.Width + 10,
            MinmumProviderSize.Height + 14);
            if (_bMoreColors)
            {
                this.Height += 35;
            }
        }

        private void ColorModeChanged(ColorMode cm)
        {
            // Only slot 0 changes; a mode not matched here leaves it as it was.
            switch (cm)
            {
                case ColorMode.Fill:
                    _colors[0] = CustomColors.None;
                    _strTips[0] = "无填充颜色";
                    break;
                case ColorMode.Text:
                    // In Text mode the top button shows a black sample square (drawn in
                    // DrawFirstButton) instead of a no-color entry.
                    _colors[0] = CustomColors.Black;
                    _strTips[0] = "自动";
                    break;
                case ColorMode.Line:
                    _colors[0] = CustomColors.None;
                    _strTips[0] = "无线条颜色";
                    break;
            }
            // The whole panel is repainted because the label and sample of index 0 have changed.
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            bool hotTrack = false;
            bool selected = false;

            // Index 0 is drawn by its own method because it is a wide text button; that method
            // reads its selected and hot states from the fields.
            DrawFirstButton(e.Graphics, _colors[0], _rtButtons[0]);

            // Swatches 1 to 40 take their hot and selected flags from the two shared indices.
            for (int i = 1; i < 41; i++)
            {
                hotTrack = (i == _nHotTrackIndex);
                selected = (i == _nSelectedIndex);
                DrawButton(e.Graphics, _colors[i], hotTrack, selected, _rtButtons[i]);
            }
            // Index 41 is drawn only when MoreColors is on, matching the height that SetSize
            // gives.
            if (_bMoreColors)
            {
                DrawMoreColorsButton(e.Graphics, _rtButtons[41]);
            }
        }

        private void DrawFirstButton(Graphics graphics, Color color, Rectangle rect)
        {
            // Shrinks by one pixel because DrawRectangle paints an outline one pixel wider and
            // taller than the size given; a 144x24 button is thus outlined exactly within its
            // 144x24 area.
            Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Font font = new Font("宋体", 9);

            bool sel = _nSelectedIndex == 0;
            bool hot = _nHotTrackIndex == 0;
            bool selandHot = sel & hot;

            using (Brush hover = new SolidBrush(CustomColors.ButtonHoverLight))
            using (Brush select = new SolidBrush(CustomColors.ButtonHoverDark))
            using (Pen pen = new Pen(CustomColors.SelectedBorder))
            using (Brush selecdtandHover = new SolidBrush(CustomColors.SelectedAndHover))
            using (Pen buttonPen = new Pen(CustomColors.ButtonBorder))
            {
                // Selected-and-hot wins over hot, and hot wins over selected; with neither, no
                // background is drawn.
                if (selandHot)
                {
                    graphics.FillRectangle(selecdtandHover, r);
                    graphics.DrawRectangle(pen, r);
                }
                else if (hot)
                {
                    graphics.FillRectangle(hover, r);
                    graphics.DrawRectangle(pen, r);
                }
                else if (sel)
                {
                    graphics.FillRectangle(select, r);
                    graphics.DrawRectangle(pen, r);
                }
                // Only Text mode shows an 11x11 sample of color 0, inset 7 pixels, beside the
                // centered label.
                if (_colorMode == ColorMode.Text)
                {
                    Rectangle recColor = new Rectangle(rect.X + 7, rect.Y + 7, 11, 11);
                    Brush buttonBrush = new SolidBrush(color);
                    graphics.FillRectangle(buttonBrush, recColor);
                    graphics.DrawRectangle(buttonPen, recColor);
                }
            }
            // The tip text is drawn last, centered over the whole button, so it stays on top of
            // any highlight.
            graphics.DrawString(_strTips[0], font, Brushes.Black, r, format);

            format.Dispose();
            font.Dispose();
        }

        private void DrawButton(Graphics graphics, Color color, bool hotTrack, bool selected, Rectangle rect)
        {
            // r is the 11x11 color square inset 3 pixels; r1 is 17x17 so its outline covers the
            // full 18x18 cell and neighboring highlights touch.
            Rectangle r = new Rectangle(rect.X + 3, rect.Y + 3, 11, 11);
            Rectangle r1 = new Rectangle(rect.X, rect.Y, 17, 17);

            bool selandHot = selected & hotTrack;

            using (Brush c = new SolidBrush(color))
            using (Brush hover = new SolidBrush(CustomColors.ButtonHoverLight))
            using (Brush select = new SolidBrush(CustomColors.ButtonHoverDark))
            using (Brush selecdtandHover = new SolidBrush(CustomColors.SelectedAndHover))
            using (Pen pen = new Pen(CustomColors.SelectedBorder))
            using (Pen buttonPen = new Pen(CustomColors.ButtonBorder))
            {
                if (selandHot)
                {
                    graphics.FillRectangle(selecdtandHover, r1);
                    graphics.DrawRectangle(pen, r1);
                }
                else if (hotTrack)
                {
                    graphics.FillRectangle(hover, r1);
                    graphics.DrawRectangle(pen, r1);
                }
                else if (selected)
                {
                    graphics.FillRectangle(select, r1);
                    graphics.DrawRectangle(pen, r1);
                }
                // The swatch and its border are drawn after the highlight so they stay visible
                // over it.
                graphics.FillRectangle(c, r);
                graphics.DrawRectangle(buttonPen, r);
            }
        }

        private void DrawMoreColorsButton(Graphics graphics, Rectangle rect)
        {
            //画分割线
            ControlPaint.DrawBorder3D(graphics, new Rectangle(3, 128, 148, 1));

            // The separator at y 128 lies between the last swatch row, which ends at y 123, and
            // this button, which starts at y 133.
            Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Font font = new Font("宋体", 9);

            // This button's drawing checks only the hover state.
            bool hot = _nHotTrackIndex == 41;
            using (Brush hover = new SolidBrush(CustomColors.ButtonHoverLight))
            using (Brush select = new SolidBrush(CustomColors.ButtonHoverDark))
            using (Pen pen = new Pen(CustomColors.SelectedBorder))
            using (Brush selecdtandHover = new SolidBrush(CustomColors.SelectedAndHover))
            using (Pen buttonPen = new Pen(CustomColors.ButtonBorder))
            {
                if (hot)
                {
                    graphics.FillRectangle(hover, r);
                    graphics.DrawRectangle(pen, r);
                }
            }
            graphics.DrawString("其它颜色...", font, Brushes.Black, r, format);
            format.Dispose();
            font.Dispose();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Hit-tests all 42 rectangles in index order; a click in the gaps between them matches
            // none and does nothing.
            for (int i = 0; i < _rtButtons.Count; i++)
            {
                if (_rtButtons[i].Contains(e.Location))
                {
                    // Clicking the entry that is already selected just closes the panel and raises
                    // no SelectedColorChanged.
                    if (_nSelectedIndex == i)
                    {
                        Close(ToolStripDropDownCloseReason.ItemClicked);
                        return;
                    }
                    // Repaints the old selection so its highlight is cleared; the range check
                    // skips -1.
                    if (_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                    {
                        this.Invalidate(_rtButtons[_nSelectedIndex]);
                    }

                    // Indices 0 to 40 are palette entries; the only other index is 41, the
                    // more-colors button.
                    if (i >= 0 && i <= 40)
                    {
                        _nSelectedIndex = i;
                        _selectedColor = _colors[i];
                        this.Invalidate(_rtButtons[_nSelectedIndex]);
                        if (SelectedColorChanged != null)
                        {
                            SelectedColorChanged(this, new EventArgs());
                        }
                        // Handlers run before Close is called.
                        Close(ToolStripDropDownCloseReason.ItemClicked);
                    }
                    else
                    {
                        //先关闭菜单
                        Close(ToolStripDropDownCloseReason.ItemClicked);
                        // The dialog starts from the current color; Cancel leaves color and index
                        // untouched and raises nothing.
                        colorDialog.Color = _selectedColor;
                        if (colorDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                        {
                            // As in the SelectedColor setter, alpha is forced to 255 and the index
                            // is looked up, so a color outside the palette gives -1; the event is
                            // raised in that case too.
                            _selectedColor = Color.FromArgb(255, colorDialog.Color);
                            _nSelectedIndex = CustomColors.GetSelectableColors().IndexOf(_selectedColor);
                            if (_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                            {
                                this.Invalidate(_rtButtons[_nSelectedIndex]);
                            }
                            if (SelectedColorChanged != null)
                            {
                                SelectedColorChanged(this, new EventArgs());
                            }
                        }
                    }
                    return;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);

            int index = 0;
            // index is declared outside the loop so it shows afterwards whether anything matched:
            // a break leaves it at 0 to 41, and no match leaves it at 42.
            for (index = 0; index < _rtButtons.Count; index++)
            {
                if (_rtButtons[index].Contains(mea.Location))
                {
                    // Staying on the same rectangle returns early, so plain mouse moves cause no
                    // repaint and do not reset the tooltip.
                    if (_nHotTrackIndex == index)
                    {
                        return;
                    }
                    if (_nHotTrackIndex >= 0 && _nHotTrackIndex <= 41)
                    {
                        this.Invalidate(_rtButtons[_nHotTrackIndex]);
                    }

                    _nHotTrackIndex = index;
                    this.Invalidate(_rtButtons[_nHotTrackIndex]);

                    // The tooltip shows the name for the hot index, including 41.
                    colorToolTip.SetToolTip(this, _strTips[_nHotTrackIndex]);
                    break;
                }
            }
            // Reached only when no rectangle matched (index 42); clears the hot state and hides
            // the tooltip.
            if (index > 41)
            {
                if (_nHotTrackIndex != -1)
                {
                    this.Invalidate(_rtButtons[_nHotTrackIndex]);
                    _nHotTrackIndex = -1;
                }
                colorToolTip.Hide(this);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the panel clears hot tracking, and the tooltip is hidden only if something
            // was hot.
            if (_nHotTrackIndex >= 0 && _nHotTrackIndex <= 41)
            {
                this.Invalidate(_rtButtons[_nHotTrackIndex]);
                _nHotTrackIndex = -1;
                colorToolTip.Hide(this);
            }
        }
    }
}
