/*
 * A fixed-size WinForms colour picker that paints a grid of swatches and two full-width buttons,
 * and reports choices through two events. Initialize fills three parallel lists: hit rectangles,
 * colours and tips. All three use the same slot number, and OnPaint, the mouse handlers and the
 * selection properties all read them by that index. The selection lives in both _nSelectedIndex
 * and _selectedColor; clicks and the two selection setters update both, repaint, then raise
 * SelectedColorChanged before SelectedIndexChanged. Hover state in _nHotTrackIndex only drives
 * painting and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElnoRa
{
    /// <summary>
    /// Palette laid out by fixed pixel positions: index 0 is the "none/automatic" button, 1 to 40
    /// the 8x5 swatches, 41 the "more colours" button, which opens a dialog and is never kept as a
    /// selection.
    /// </summary>
    public class ColorPanel : Panel
    {
        /// <summary>
        /// Controls the panel height through SetSize and whether OnPaint draws slot 41; it does not
        /// change which slots are clickable.
        /// </summary>
        private bool _bMoreColors = false;

        [Category("行为")]
        [Description("当选中的颜色发生变化时发生。")]
        public event EventHandler SelectedColorChanged;

        [Category("行为")]
        [Description("当选中的颜色的序号发生变化时发生。")]
        public event EventHandler SelectedIndexChanged;

        [Category("外观")]
        [Description("获取或设置是否显示“其他颜色”按钮")]
        [DefaultValue(typeof(bool), "false")]
        public bool MoreColors
        {
            get { return _bMoreColors; }
            set 
            { 
                _bMoreColors = value;
                // Resizing right away makes the panel grow or shrink by 35 pixels, and
                // ResizeRedraw then repaints it with or without the extra button.
                SetSize();
            }
        }

        private ColorMode _colorMode = ColorMode.Fill;
        [Category("外观")]
        [Description("获取或设置颜色模式")]
        [DefaultValue(typeof(ColorMode), "Fill")]
        public ColorMode ColorMode
        {
            get { return _colorMode; }
            set
            { 
                _colorMode = value;
                // Rewrites slot 0's colour and tip and repaints, so switching modes changes how
                // the first button looks and what it selects.
                ColorModeChanged(_colorMode);
            }
        }

        private int _nSelectedIndex = -1;
        [Category("数据")]
        [Description("获取或设置选中颜色的序号")]
        [DefaultValue(typeof(int), "-1")]
        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set
            {
                // Only indexes 0 to 40 have a selectable swatch; -1 means a colour outside the
                // palette.
                if(_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                {
                    this.Invalidate(_rtButtons[_nSelectedIndex]);
                }
                // A value outside 0 to 40 is stored as given, and _selectedColor keeps whatever it
                // held before.
                _nSelectedIndex = value;
                if(_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                {
                    // Keeps the colour in step with the index, including slot 0, whose colour
                    // depends on the current ColorMode.
                    _selectedColor = _colors[_nSelectedIndex];
                }
                // Repaints everything, and both events fire even if the index is unchanged.
                this.Invalidate();
                if(SelectedColorChanged != null)
                {
                    SelectedColorChanged(this, new EventArgs());
                }
                if(SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, new EventArgs());
                }
            }
        }

        private Color _selectedColor = Color.Empty;
        [Category("数据")]
        [Description("获取或设置选中的颜色.")]
        [Browsable(false)]
        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                // These two are kept as given because forcing alpha would change them:
                // Color.Transparent is white with alpha 0, so FromArgb(255, Transparent) gives
                // opaque white, and Empty would become opaque black.
                if(value == Color.Transparent || value == Color.Empty)
                {
                    _selectedColor = value;
                }
                else
                {
                    // Palette colours are opaque, so alpha is forced to 255 before the lookup; the
                    // transparency percentage lives in the combo box instead.
                    _selectedColor = Color.FromArgb(255, value);
                }
                // Gives -1 when the colour is not in the list, and then no swatch is drawn as
                // selected.
                _nSelectedIndex = CustomColors.GetSelectableColors().IndexOf(_selectedColor);
                // A full repaint both removes the old highlight and draws the new one, so the old
                // swatch needs no separate invalidation here.
                this.Invalidate();
                if(SelectedColorChanged != null)
                {
                    SelectedColorChanged(this, new EventArgs());
                }
                if(SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, new EventArgs());
                }
            }
        }

        [Browsable(false)]
        public string SelectedColorName
        {
            get
            {
                // Index -1, and 41 if it was set through SelectedIndex, give an empty name; slot 0
                // returns the tip set for the current ColorMode.
                if(_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                {
                    return _strTips[_nSelectedIndex];
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Capacities match the layout: 42 hit rectangles and tips, 41 colours because the "more
        /// colours" button has none.
        /// </summary>
        private List<Rectangle> _rtButtons = new List<Rectangle>(42);
        private List<Color> _colors = new List<Color>(41);
        private List<string> _strTips = new List<string>(42);

        /// <summary>
        /// -1 means nothing is hovered; 0 to 41 index both _rtButtons and _strTips.
        /// </summary>
        private int _nHotTrackIndex = -1;

        /// <summary>
        /// The tooltip and the dialog belong to this control and are reused on every hover and
        /// every "more colours" click.
        /// </summary>
        private ToolTip colorToolTip = new ToolTip();
        private ColorDialog colorDialog = new ColorDialog();

        /// <summary>
        /// 144 is the width of both full-width buttons and also of one swatch row, 8 cells of 18
        /// pixels.
        /// </summary>
        private static readonly Size MinmumProviderSize = new Size(144, 114);

        public ColorPanel()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
            this.AutoSize = false;
            // Hover and click handlers invalidate single rectangles many times, and double
            // buffering keeps those partial repaints from flickering.
            this.DoubleBuffered = true;
            // Makes a change of size, such as toggling MoreColors, repaint the whole panel rather
            // than only the newly exposed strip.
            this.ResizeRedraw = true;
            SetSize();

            // Must run before ColorModeChanged, which writes _colors[0] and _strTips[0] and would
            // throw on the still-empty lists.
            Initialize();

            ColorModeChanged(_colorMode);
        }

        private void Initialize()
        {
            // Opens the dialog with its custom-colour section already expanded.
            colorDialog.FullOpen = true;

            int i = 0;
            // Full-width first button; swatches start at y = 33, just under it (5 + 24 + 4).
            Rectangle rtNone = new Rectangle(5, 5, 144, 24);
            // Slot 0 is added first so that each list position equals its slot number.
            _rtButtons.Add(rtNone);

            // Rectangle is a struct, so every Add below stores a copy and reusing rtTemp across
            // iterations is correct.
            Rectangle rtTemp = new Rectangle(0, 0, 18, 18);
            for(i = 0; i < 40; i++)
            {
                // 18-pixel cells, 8 per row: i = 9 goes to X = 1 * 18 + 5 = 23, Y = 1 * 18 + 33 =
                // 51. The last row ends at 33 + 5 * 18 = 123.
                rtTemp.X = i % 8 * 18 + 5;
                rtTemp.Y = i / 8 * 18 + 33;
                _rtButtons.Add(rtTemp);
            }

            // Placed at 133, below the separator drawn at y = 128; it is hit-tested even while
            // hidden.
            Rectangle rtMoreColors = new Rectangle(5, 133, 144, 24);
            _rtButtons.Add(rtMoreColors);

            // Expects at least 41 entries in CustomColors.SelectableColors and 42 in
            // SelectableColorsNames.
            for(i = 0; i < 41; i++)
            {
                _colors.Add(CustomColors.SelectableColors[i]);
            }

            // _strTips gets one more entry than _colors, so slot 41 has a tip but no colour, and
            // every read of _colors is guarded to at most 40.
            for(i = 0; i < 42; i++)
            {
                _strTips.Add(CustomColors.SelectableColorsNames[i]);
            }
        }

        private void SetSize()
        {
            // 154 x 128 without the extra button; MoreColors adds 35 pixels so the button at 133
            // to 157 fits.
            this.Size = new Size(MinmumProviderSize.Width + 10, MinmumProviderSize.Height + 14);
            if(_bMoreColors)
            {
                this.Height += 35;
            }
        }

        /// <summary>
        /// Slot 0 changes its meaning with the mode: "no colour" for fill and line, black
        /// "automatic" for text.
        /// </summary>
        private void ColorModeChanged(ColorMode cm)
        {
            // A mode not matched below leaves slot 0 as it was, but the panel is still repainted.
            switch(cm)
            {
                case ColorMode.Fill:
                    {
                        _colors[0] = CustomColors.None;
                        _strTips[0] = "无填充颜色";
                    }
                    break;
                case ColorMode.Text:
                    {
                        _colors[0] = CustomColors.Black;
                        _strTips[0] = "自动";
                    }
                    break;
                case ColorMode.Line:
                    {
                        _colors[0] = CustomColors.None;
                        _strTips[0] = "无线条颜色";
                    }
                    break;
            }
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            bool Hottrack = false;
            bool selected = false;

            // Slot 0 reads the selection and hover fields itself, so it gets no flags passed in.
            DrawFirstButton(e.Graphics,_colors[0],_rtButtons[0]);
            // Starts at 1 because slot 0 has its own layout; 41 is drawn only when enabled.
            for(int i = 1; i < 41; i++)
            {
                Hottrack = i == _nHotTrackIndex;
                selected = i == _nSelectedIndex ;
                DrawButton(e.Graphics, _colors[i], Hottrack, selected, _rtButtons[i]);
            }

            if(_bMoreColors)
            {
                DrawMoreColorsButton(e.Graphics, _rtButtons[41]);
            }
            
            
        }

        private void DrawFirstButton(Graphics graphics, Color color, Rectangle rect)
        {
            // DrawRectangle covers width + 1 and height + 1 pixels, so shrinking by one keeps the
            // 144x24 outline inside the button's own area.
            Rectangle Rect = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            StringFormat strForm = new StringFormat();
            strForm.Alignment = StringAlignment.Center;
            strForm.LineAlignment = StringAlignment.Center;
            // A font, a string format and a border pen are created on every paint; the first two
            // are disposed at the end.
            Font font = new Font("宋体", 9);

            bool selected = _nSelectedIndex == 0;
            bool hotTrack = _nHotTrackIndex == 0;
            bool selectedAndHover = selected & hotTrack;

            Pen penBorder = new Pen(CustomColors.ButtonBorder);

            using(Brush brushHoverLight = new SolidBrush(CustomColors.ButtonHoverLight))
            using(Brush brushHoverDark = new SolidBrush(CustomColors.ButtonHoverDark))
            using(Pen penSelectBorder = new Pen(CustomColors.SelectedBorder))
            using(Brush brushSelectedAndHover = new SolidBrush(CustomColors.SelectedAndHover))
            {
                // Selected and hovered takes priority, then hover alone, then selection alone;
                // with neither, the button stays as the panel background.
                if(selectedAndHover)
                {
                    graphics.FillRectangle(brushSelectedAndHover, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
                else if(hotTrack)
                {
                    graphics.FillRectangle(brushHoverLight, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
                else if(selected)
                {
                    graphics.FillRectangle(brushHoverDark, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
            }

            // Only Text mode shows a sample, because in the other modes slot 0 is "no colour".
            if(_colorMode == ColorMode.Text)
            {
                // The 11x11 sample sits at offset 7 near the left edge, while the text below is
                // centred across the whole button.
                Rectangle ColorRect = new Rectangle(rect.X + 7, rect.Y + 7, 11, 11);
                Brush brushColor = new SolidBrush(color);
                graphics.FillRectangle(brushColor, ColorRect);
                graphics.DrawRectangle(penBorder, ColorRect);
            }
            graphics.DrawString(_strTips[0], font, Brushes.Black, Rect, strForm);
            strForm.Dispose();
            font.Dispose();
        }

        private void DrawButton(Graphics graphics, Color color, bool hotTrack, bool selected, Rectangle rect)
        {
            // The swatch is centred in the 17-pixel cell: 3 + 11 + 3 = 17.
            Rectangle ColorRect = new Rectangle(rect.X + 3, rect.Y + 3, 11, 11);
            // Cells are 18 wide, so 17x17 keeps each border in its own cell.
            Rectangle Rect = new Rectangle(rect.X, rect.Y, 17, 17);

            bool selectedAndHover = selected & hotTrack;

            using(Brush brushColor = new SolidBrush(color))
            using(Brush brushHoverLight = new SolidBrush(CustomColors.ButtonHoverLight))
            using(Brush brushHoverDark = new SolidBrush(CustomColors.ButtonHoverDark))
            using(Brush brushSelectedAndHover = new SolidBrush(CustomColors.SelectedAndHover))
            using(Pen penSelectBorder = new Pen(CustomColors.SelectedBorder))
            using(Pen penBorder = new Pen(CustomColors.ButtonBorder))
            {
                if(selectedAndHover)
                {
                    graphics.FillRectangle(brushSelectedAndHover, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
                else if(hotTrack)
                {
                    graphics.FillRectangle(brushHoverLight, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
                else if(selected)
                {
                    graphics.FillRectangle(brushHoverDark, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }

                // The colour square is drawn after the highlight so it sits on top of the fill and
                // stays visible in every state.
                graphics.FillRectangle(brushColor, ColorRect);
                graphics.DrawRectangle(penBorder, ColorRect);
            }
        }

        private void DrawMoreColorsButton(Graphics graphics, Rectangle rect)
        {
            // The sunken separator at y = 128 runs from x = 3 to 151 and is drawn only together
            // with the button.
            ControlPaint.DrawBorder3D(graphics, new Rectangle(3, 128, 148, 1));
            Rectangle Rect = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            StringFormat strForm = new StringFormat();
            strForm.Alignment = StringAlignment.Center;
            strForm.LineAlignment = StringAlignment.Center;
            Font font = new Font("宋体", 9);

            // This button shows only a hover state, with no selected look.
            bool hotTrack = _nHotTrackIndex == 41;

            Pen penBorder = new Pen(CustomColors.ButtonBorder);

            using(Brush brushHoverLight = new SolidBrush(CustomColors.ButtonHoverLight))
            using(Brush brushHoverDark = new SolidBrush(CustomColors.ButtonHoverDark))
            using(Pen penSelectBorder = new Pen(CustomColors.SelectedBorder))
            using(Brush brushSelectedAndHover = new SolidBrush(CustomColors.SelectedAndHover))
            {
                if(hotTrack)
                {
                    graphics.FillRectangle(brushHoverLight, Rect);
                    graphics.DrawRectangle(penSelectBorder, Rect);
                }
            }

            graphics.DrawString("其它颜色...", font, Brushes.Black, Rect, strForm);
            strForm.Dispose();
            font.Dispose();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
           

            base.OnMouseClick(e);

            int i = 0;
            // Hit rectangles do not overlap (slot 0 spans y 5 to 29, swatches y 33 to 123, the
            // extra button y 133 to 157), so the first hit is the only hit.
            for(i = 0; i < _rtButtons.Count; i++)
            {
                if(_rtButtons[i].Contains(e.Location))
                {
                    // Clicking the selected entry again does nothing, so no event fires.
                    if(_nSelectedIndex == i)
                    {
                        return;
                    }
                    //原选中按钮设为未选中状态
                    if(_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                    {
                        // The old highlight is cleared first, whatever the new click leads to,
                        // including a dialog that is then cancelled.
                        this.Invalidate(_rtButtons[_nSelectedIndex]);
                    }
                    // Index 41 leads to the custom dialog; the other hits select directly.
                    if(i >= 0 && i <= 40)
                    {
                        //新的按钮设为选中状态
                        _nSelectedIndex = i;
                        // Like the SelectedIndex setter, this fires both SelectedColorChanged
                        // and SelectedIndexChanged.
                        _selectedColor = _colors[i];
                        this.Invalidate(_rtButtons[_nSelectedIndex]);

                        //选中色变化事件
                        if(SelectedColorChanged != null)
                        {
                            SelectedColorChanged(this, new EventArgs());
                        }
                        if(SelectedIndexChanged != null)
                        {
                            SelectedIndexChanged(this, new EventArgs());
                        }
                    }
                    else
                    {
                        // Seeding the dialog with the current colour opens it on what is already
                        // chosen.
                        colorDialog.Color = _selectedColor;
                        if(colorDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                        {
                            // Alpha is forced to 255 here, as in the SelectedColor setter, so the
                            // lookup below compares opaque colours.
                            _selectedColor = Color.FromArgb(255, colorDialog.Color);
                            // A dialog colour that matches a swatch selects it; otherwise the
                            // index becomes -1 and no swatch is drawn as selected.
                            _nSelectedIndex = CustomColors.GetSelectableColors().IndexOf(_selectedColor);
                            // With -1 nothing new is invalidated, and the earlier invalidation of
                            // the old swatch is enough to clear its highlight.
                            if(_nSelectedIndex >= 0 && _nSelectedIndex <= 40)
                            {
                                this.Invalidate(_rtButtons[_nSelectedIndex]);
                            }
                            //选中色变化事件
                            if(SelectedColorChanged != null)
                            {
                                SelectedColorChanged(this, new EventArgs());
                            }
                            if(SelectedIndexChanged != null)
                            {
                                SelectedIndexChanged(this, new EventArgs());
                            }
                        }
                    }
                    break;//只选中一个按钮
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);

            int i = 0;
            // The same first-hit scan as in OnMouseClick; a move inside the hovered slot returns
            // early, so nothing repaints and the tooltip text is not reset.
            for(i = 0; i < _rtButtons.Count; i++)
            {
                if(_rtButtons[i].Contains(mea.Location))
                {
                    //判断上次悬停的颜色按钮的序号
                    if(_nHotTrackIndex == i)
                    {
                        return;
                    }

                    //取消上次悬停的颜色按钮
                    if(_nHotTrackIndex >= 0 && _nHotTrackIndex <= 41)
                    {
                        this.Invalidate(_rtButtons[_nHotTrackIndex]);
                    }

                    _nHotTrackIndex = i;
                    this.Invalidate(_rtButtons[_nHotTrackIndex]);
                    // The tooltip text follows the hovered slot, so slot 0 shows the
                    // mode-dependent tip and slot 41 its own name.
                    colorToolTip.SetToolTip(this, _strTips[_nHotTrackIndex]);

                    break;
                }
            }
            // The loop leaves with i = 42 only when nothing was hit, so the hover is cleared only
            // then.
            if(i > 41)
            {
                // The gaps between the areas count as misses: with the pointer at y = 31, between
                // slot 0 (ending at 29) and the first swatch row (starting at 33), the hover is
                // cleared.
                if(_nHotTrackIndex != -1)
                {
                    //取消上次悬停的颜色按钮
                    this.Invalidate(_rtButtons[_nHotTrackIndex]);
                    _nHotTrackIndex = -1;
                }
                // The tooltip is hidden on every miss, even when nothing was hovered before.
                colorToolTip.Hide(this);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            //取消上次悬停的颜色按钮
            if(_nHotTrackIndex >= 0 && _nHotTrackIndex <= 41)
            {
                this.Invalidate(_rtButtons[_nHotTrackIndex]);
                _nHotTrackIndex = -1;
                colorToolTip.Hide(this);
            }
        }
    }
}
