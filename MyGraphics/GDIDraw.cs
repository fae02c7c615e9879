/*
 * Wraps a Win32 device context taken from a System.Drawing Graphics so text, rectangles and paths
 * can be drawn with GDI calls. A constructor grabs the HDC and runs Init, which selects the
 * starting font and sets the text colour, alignment, transparent background and three long-lived
 * brushes. The font setters and every drawing method then work on that same HDC. Text effects
 * record glyph outlines between BeginPath and EndPath, then stroke or fill them with temporary
 * pens and brushes that are restored and deleted afterwards. GetPath copies a recorded path into
 * unmanaged buffers kept on the instance, which PolyDraw later replays, and Dispose releases
 * everything and returns the HDC.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
    public class GDIDraw : IDisposable
    {
        #region 内部参数
        /// <summary>
        /// Obtained from _graphics.GetHdc in the constructors; every GDI call in the class targets
        /// it, and Dispose hands it back through ReleaseHdc.
        /// </summary>
        private IntPtr _hDC = IntPtr.Zero; //构图设备DC
        /// <summary>
        /// Kept so Dispose can call ReleaseHdc on it; when it is null, that release is skipped.
        /// </summary>
        private Graphics _graphics = null;

        /// <summary>
        /// Only stored and exposed through ClipRectangle; no method here applies it to the DC.
        /// </summary>
        private Rectangle _rtClip = Rectangle.Empty; //绘制操作的剪切域
        private UpdatingMode _upMode = UpdatingMode.Normal;
        
        public TFont _font = null; // 绘图的字体

        /// <summary>
        /// For vertical fonts this chooses ToLogFont_CHS over ToLogFont; CurrentFont also compares
        /// it with _isChinesechar_B to decide whether an equal font must still be rebuilt.
        /// </summary>
        private bool _isChinesechar = false;

        private bool _isChinesechar_B = false;
        /// <summary>
        /// 文本对齐模式
        /// </summary>
        private uint _nTextAlign =
            TextAPI.TextAlignOptions.TA_BASELINE
            | TextAPI.TextAlignOptions.TA_LEFT;

        /// <summary>
        /// Only stored and exposed; no method in this class passes it to GDI.
        /// </summary>
        private int _nTextJustification = 0;//文本两端对齐参数

        private int _nPenWidth = 1; //画笔宽度

        private Color _colorPen = Color.Black; //画笔颜色

        private UpdateRange _urSelectedRange = new UpdateRange(); //被选中的范围
        private UpdateRange _urInvalidateRange = new UpdateRange(); //无效的范围

        #region 路径处理变量
        /// <summary>
        /// Number of valid entries in the two path buffers. GetPath sets it, FreePathBuffers resets
        /// it to zero, and PolyDraw loops up to it.
        /// </summary>
        private int _nPathPointsCount = 0; //存储路径中的点数

        /// <summary>
        /// Unmanaged array from Marshal.AllocHGlobal, owned by this instance. It is replaced on
        /// each GetPath and freed by FreePathBuffers, which Dispose also calls.
        /// </summary>
        private unsafe WndAPI.POINT* _lpPathPoints = null;
        /// <summary>
        /// Parallel array holding one point-type byte per entry of _lpPathPoints (PT_MOVETO,
        /// PT_LINETO or PT_BEZIERTO, possibly combined with PT_CLOSEFIGURE).
        /// </summary>
        private unsafe byte* _lpPathBytes = null;
        #endregion

        #region 其他

        /// <summary>
        /// Created once in Init and deleted in Dispose; DrawBlackRectangle and DrawSelectedMask
        /// fill with this solid black brush.
        /// </summary>
        private IntPtr _hbSelectedMask = IntPtr.Zero;//选取范围的背景掩饰画刷
        /// <summary>
        /// Hatched black brush from Init, used by the four-argument DrawShading.
        /// </summary>
        private IntPtr _hbShading = IntPtr.Zero;//底纹背景掩饰画刷
        /// <summary>
        /// Null-style brush that DrawRectangle selects so only the outline is painted and the
        /// interior is left untouched.
        /// </summary>
        private IntPtr _hbNull = IntPtr.Zero;//空画刷
        /// <summary>
        /// The object that SelectObject returned when the current font went in, kept so it can be
        /// put back before the font handle is deleted.
        /// </summary>
        private IntPtr _hOldFont = IntPtr.Zero;//原有字体
        private IntPtr _hFont = IntPtr.Zero;//当前字体

        #endregion

        #region 内部属性
        public Rectangle ClipRectangle
        {
            get { return _rtClip; } set { _rtClip = value; }
        }

        public UpdatingMode UpdatingMode
        {
            get { return _upMode; } set { _upMode = value; }
        }

        public bool IsChineseChar
        {
            get { return _isChinesechar; }
            set { _isChinesechar = value; }
        }

        public bool IsChineseChar_B
        {
            get { return _isChinesechar_B; }
            set { _isChinesechar_B = value; }
        }

        /// <summary>
        /// Rebuilds the HFONT when the font changes. For horizontal fonts, a subscript or
        /// superscript is made from a copy at half size (12pt becomes 6pt). For vertical fonts,
        /// CreateFontIndirect is used, and a subscript or superscript copy is one third size (12pt
        /// becomes 4pt). Because the copy is scaled, _font keeps its full size.
        /// </summary>
        public TFont CurrentFont
        {
            get { return _font; }
            set
            {
                // Null is ignored. An equal font is skipped only when both Chinese flags match, so
                // flipping one flag forces a rebuild.
                if (value == null || (_font.Equals(value) && _isChinesechar == _isChinesechar_B)) return;

                _font = value;//设置新的字体

                // Puts the DC's earlier object back before the handles are deleted, so the DC is
                // not left holding a deleted font.
                if (_hOldFont != IntPtr.Zero || _hOldFont != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                {
                    WndAPI.SelectObject(_hDC, _hOldFont);
                    WndAPI.DeleteObject(_hOldFont);
                    _hOldFont = IntPtr.Zero;
                }

                if (_hFont != IntPtr.Zero)
                {
                    WndAPI.DeleteObject(_hFont);
                    _hFont = IntPtr.Zero;
                }

                if (!_font.Vertical)
                {
                    if (_font.Subscript || _font.Superscript)
                    {
                        TFont tf = _font.Copy();
                        tf.FontSize = tf.FontSize / 2.0f;
                        _hFont = tf.BaseFont.ToHfont();
                    }
                    else
                        _hFont = _font.BaseFont.ToHfont();
                }
                else
                {
                    if (!_font.Superscript && !_font.Subscript)
                    {
                        // 创建新的字体
                        _hFont = TextAPI.CreateFontIndirect(_isChinesechar ? _font.ToLogFont_CHS() : _font.ToLogFont());
                    }
                    else if (_font.Superscript || _font.Subscript)
                    {
                        TFont tf = _font.Copy();
                        tf.FontSize = tf.FontSize / 3.0f;
                        _hFont = TextAPI.CreateFontIndirect(_isChinesechar ? tf.ToLogFont_CHS() : tf.ToLogFont());
                    }
                }

                // Remembers what the new font displaced, so the next font change or Dispose can
                // restore it.
                _hOldFont = WndAPI.SelectObject(_hDC, _hFont);

                //选择字体并重新设置字体颜色
                ApplyTextColor();
            }
        }

        /// <summary>
        /// Same rebuild as CurrentFont, but it runs unconditionally, applies no subscript or
        /// superscript scaling, and builds vertical fonts from SetLogFont regardless of the Chinese
        /// flags. The value must not be null, because _font.Vertical is read right after
        /// assignment.
        /// </summary>
        public TFont SetCurrentFont
        {
            get
            { return _font; }
            set
            {
                _font = value;//设置新的字体

                if (_hOldFont != IntPtr.Zero || _hOldFont != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                {
                    WndAPI.SelectObject(_hDC, _hOldFont);
                    WndAPI.DeleteObject(_hOldFont);
                    _hOldFont = IntPtr.Zero;
                }

                if (_hFont != IntPtr.Zero)
                {
                    WndAPI.DeleteObject(_hFont);
                    _hFont = IntPtr.Zero;
                }

                if (!_font.Vertical)
                {
                    // 创建新的字体
                    _hFont = _font.BaseFont.ToHfont();
                }
                else
                {
                    // 创建新的字体
                    _hFont = TextAPI.CreateFontIndirect(_font.SetLogFont());
                }

                _hOldFont = WndAPI.SelectObject(_hDC, _hFont);


                //选择字体并重新设置字体颜色
                ApplyTextColor();
            }
        }

        /// <summary>
        /// The setter writes into _font.FontColor, so the TFont instance held here changes, and
        /// then it pushes the colour to the DC. Setting the same colour does nothing.
        /// </summary>
        public Color TextColor
        {
            get { return _font.FontColor; }
            set
            {
                if (value == _font.FontColor)
                {
                    return;
                }

                _font.FontColor = value;
                ApplyTextColor();
            }
        }

        /// <summary>
        /// Sets the DC's text colour to the current font's colour. SetTextColor returns
        /// CLR_INVALID (all bits set) on failure, so a failure surfaces as an exception instead of
        /// drawing in the wrong colour.
        /// </summary>
        private void ApplyTextColor()
        {
            if (TextAPI.SetTextColor(_hDC, TextAPI.CreateGDIColor(_font.FontColor.R, _font.FontColor.G, _font.FontColor.B)) == uint.MaxValue)
            {
                throw (new Exception("设置文本颜色失败!"));
            }
        }

        /// <summary>
        /// SetTextAlign is called only when the value differs. The starting value is baseline and
        /// left, which Init applies.
        /// </summary>
        public uint TextAlign
        {
            get { return _nTextAlign; }
            set
            {
                if (value == _nTextAlign)
                {
                    return;
                }
                _nTextAlign = value;
                TextAPI.SetTextAlign(_hDC, _nTextAlign);
            }
        }

        /// <summary>
        /// No GDI call happens on set; DrawLine and DrawRectangle read this value each time they
        /// create their pen.
        /// </summary>
        public int PenWidth
        {
            get { return _nPenWidth; }
            set
            {
                if (value == _nPenWidth)
                {
                    return;
                }
                _nPenWidth = value;
            }
        }


        /// <summary>
        /// Like PenWidth, this is read only when DrawLine or DrawRectangle builds a pen.
        /// </summary>
        public Color PenColor
        {
            get
            {
                return _colorPen;
            }
            set
            {
                if (value == _colorPen)
                {
                    return;
                }
                _colorPen = value;
            }
        }

        public UpdateRange SelectedRange
        {
            get { return _urSelectedRange; }
            set
            {
                _urSelectedRange = value;
            }
        }

        public UpdateRange InvalidateRange
        {
            get { return _urInvalidateRange; }
            set
            {
                _urInvalidateRange = value;
            }
        }

        /// <summary>
        /// 文本两端对齐宽度
        /// </summary>
        public int TextJustification
        {
            get
            {
                return _nTextJustification;
            }
            set
            {
                _nTextJustification = value;
            }
        }
        #endregion

        #region 路径处理属性

        /// <summary>
        /// Meaningful only after a successful GetPath; it is zero again after FreePathBuffers.
        /// </summary>
        public int PathPointsCount
        {
            get { return _nPathPointsCount; }
        }

        /// <summary>
        /// Points into the instance's own buffer, so the pointer is invalid after the next GetPath
        /// or after Dispose.
        /// </summary>
        public unsafe WndAPI.POINT* PathPoints
        {
            get { return _lpPathPoints; }
        }

        public unsafe byte* PathBytes
        {
            get { return _lpPathBytes; }
        }
        #endregion
        #endregion

        #region 构造函数

        /// <summary>
        /// Wraps the GDI+ font in a new TFont. From GetHdc until Dispose calls ReleaseHdc, the
        /// Graphics holds the HDC and should not be used for its own drawing.
        /// </summary>
        public unsafe GDIDraw(Graphics g, Font font, Rectangle rtClip)
        {
            _graphics = g;

            _hDC = g.GetHdc();
            _font = new TFont(font);
            _rtClip = rtClip;

            Init();
        }

        /// <summary>
        /// Keeps the given TFont instance itself, so TextColor changes made later also alter the
        /// caller's object.
        /// </summary>
        public unsafe GDIDraw(Graphics g, TFont font, Rectangle rtClip)
        {
            _graphics = g;
            _hDC = g.GetHdc();
            _font = font;
            _rtClip = rtClip;

            Init();
        }

        /// <summary>
        /// Must run after _hDC and _font are set. The first font is always created through ToHfont,
        /// even for a vertical TFont; only the font setters take the LOGFONT route.
        /// </summary>
        private unsafe void Init()
        {
            _hFont = _font.BaseFont.ToHfont();
            _hOldFont = WndAPI.SelectObject(_hDC, _hFont);

            //设置字体颜色
            if(TextAPI.SetTextColor(_hDC, TextAPI.CreateGDIColor(_font.FontColor.R, _font.FontColor.G, _font.FontColor.B))==uint.MaxValue)
            {
                throw (new Exception("设置文本颜色失败!"));
            }

            //设置文本对齐模式
            TextAPI.SetTextAlign(_hDC, _nTextAlign);

            // A transparent background mode keeps TextOut from painting opaque cell rectangles
            // behind the glyphs.
            TextAPI.SetBkMode(_hDC, TextAPI.TRANSPARENT);

            //创建背景掩饰刷
            #region
            WndAPI.LOGBRUSH lgbr = new WndAPI.LOGBRUSH();

            // One LOGBRUSH is reused for all three brushes. Each CreateBrushIndirect reads it at
            // call time, so the later field changes do not affect brushes already made.
            lgbr.lbColor = WndAPI.RGB(0, 0, 0);
            lgbr.lbHatch = 0;
            lgbr.lbStyle = WndAPI.BS_SOLID;
            _hbSelectedMask = WndAPI.CreateBrushIndirect(ref lgbr);

            //创建底纹掩饰刷
            lgbr.lbStyle = WndAPI.BS_HATCHED;
            lgbr.lbHatch = 3;
            _hbShading = WndAPI.CreateBrushIndirect(ref lgbr);

            lgbr.lbStyle = WndAPI.BS_NULL;
            lgbr.lbHatch = 0;
            _hbNull = WndAPI.CreateBrushIndirect(ref lgbr);
            #endregion
        }

        #endregion

        #region IDisposable 成员
        /// <summary>
        /// Restores the original font object and deletes the GDI objects, then frees the path
        /// buffers and finally releases the HDC. If any step throws, the error is printed, the HDC
        /// goes through ReleaseDC instead, and every handle field is zeroed.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                try
                {
                    if (_hOldFont != IntPtr.Zero || _hOldFont != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                    {
                        WndAPI.SelectObject(_hDC, _hOldFont);
                        WndAPI.DeleteObject(_hOldFont);
                    }
                    if (_hFont != IntPtr.Zero || _hFont != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                    {
                        WndAPI.DeleteObject(_hFont);
                    }
                    if (_hbSelectedMask != IntPtr.Zero || _hbSelectedMask != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                    {
                        WndAPI.DeleteObject(_hbSelectedMask);
                    }
                    if (_hbShading != IntPtr.Zero || _hbShading != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                    {
                        WndAPI.DeleteObject(_hbShading);
                    }
                    if (_hbNull != IntPtr.Zero || _hbNull != (IntPtr)WndAPI.INVALID_HANDLE_VALUE)
                    {
                        WndAPI.DeleteObject(_hbNull);
                    }

                    // Unmanaged path memory is not collected by the garbage collector, so it must
                    // be freed here.
                    FreePathBuffers();

                    if (_graphics != null)
                    {
                        _graphics.ReleaseHdc(_hDC);
                        _hDC = IntPtr.Zero;
                    }
                }
                catch (Exception err)
                {
                    Console.WriteLine(err.Message + "GDIDraw Dispose error!");
                    WndAPI.SelectObject(_hDC, _hOldFont);
                    WndAPI.ReleaseDC(IntPtr.Zero, _hDC);
                    _hDC = IntPtr.Zero;
                    _hOldFont = IntPtr.Zero;
                    _hFont = IntPtr.Zero;
                    _hbSelectedMask = IntPtr.Zero; ;
                    _hbShading = IntPtr.Zero; ;
                    _hbNull = IntPtr.Zero; ;
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// The explicit interface implementation forwards to the public Dispose, so both routes run
        /// the same cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion

        #region 绘图函数
        /// <summary>
        /// Dispatches on the font's Effect. Shadow, Outline and Surround draw through paths and
        /// always return true. Any other effect is a plain TextOut using the selected font, colour
        /// and alignment, and returns GDI's result.
        /// </summary>
        public bool TextOut(int nXStart, int nYStart, string lpString)
        {
            lock (this)
            {
                switch (_font.Effect)
                {
                    case TextEffect.Shadow: //阴影
                        return ShadowDraw(nXStart, nYStart, lpString);

                    case TextEffect.Outline: //勾边
                        return OutLineDraw(nXStart, nYStart, lpString);

                    case TextEffect.Surround: //环绕
                        return SurroundDraw(nXStart, nYStart, lpString);

                    default:
                        return TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
                }
            }
        }

        /// <summary>
        /// 阴影
        /// </summary>
        private bool ShadowDraw(int nXStart, int nYStart, string lpString)
        {
            // Tracks only the first object displaced by a pen, so the restore at the end brings
            // back the DC's original pen.
            IntPtr hOldObj = IntPtr.Zero;

            WndAPI.LOGBRUSH lgbr;
            IntPtr hbrNew;
            IntPtr hpenNew;
            IntPtr hpenOld;

            // Both passes record the text at the same +1,+1 offset and differ only in pen width, 1
            // then 2. The path is re-recorded each time because StrokePath discards it.
            for (int i = 1; i <= 2; i++) //水平和垂直方向移动
            {
                BeginPath();
                TextAPI.TextOut(_hDC, nXStart + 1, nYStart + 1, lpString, lpString.Length);
                EndPath();

                IntPtr hpen = WndAPI.CreatePen(256, i,_font.GetRGBColor());
                if (hOldObj == IntPtr.Zero)
                    hOldObj = SelectObject(hpen);
                else
                    SelectObject(hpen);
                StrokePath();
                DeleteObject(hpen);
            }
            SelectObject(hOldObj);

            // Second stage: the text at its real position is outlined in the font colour and
            // filled white, covering the inner part of the offset strokes.
            BeginPath();
            TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
            EndPath();

            lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = WndAPI.RGB(255, 255, 255);
            lgbr.lbStyle = WndAPI.BS_SOLID;

            hbrNew = WndAPI.CreateBrushIndirect(ref lgbr);
            hpenNew = WndAPI.CreatePen(256, 1, _font.GetRGBColor());

            hOldObj = SelectObject(hbrNew);
            hpenOld = SelectObject(hpenNew);

            StrokeAndFillPath();

            SelectObject(hOldObj);
            SelectObject(hpenOld);

            DeleteObject(hbrNew);
            DeleteObject(hpenNew);

            return true;
        }

        /// <summary>
        /// 勾边
        /// </summary>
        private bool OutLineDraw(int nXStart, int nYStart, string lpString)
        {
            WndAPI.LOGBRUSH lgbr;
            IntPtr hbrNew;
            IntPtr hpenNew;
            IntPtr hOldObj;
            IntPtr hpenOld;


            BeginPath();
            TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
            EndPath();

            lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = WndAPI.RGB(255, 255, 255);
            lgbr.lbStyle = WndAPI.BS_SOLID;

            hbrNew = WndAPI.CreateBrushIndirect(ref lgbr);
            hpenNew = WndAPI.CreatePen(256, 1, _font.GetRGBColor());
            hOldObj = SelectObject(hbrNew);
            hpenOld = SelectObject(hpenNew);

            StrokeAndFillPath();

            SelectObject(hOldObj);
            SelectObject(hpenOld);

            DeleteObject(hbrNew);
            DeleteObject(hpenNew);

            return true;
        }

        /// <summary>
        /// 环绕
        /// </summary>
        private bool SurroundDraw(int nXStart, int nYStart, string lpString)
        {
            BeginPath();
            TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
            EndPath();

            int penWidth = 2;
            if (_font.FontSize >= 12.0f)
            {
                penWidth = 3;
            }

            WndAPI.LOGBRUSH lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = _font.GetRGBColor();
            lgbr.lbStyle = WndAPI.BS_SOLID;

            IntPtr hbrNew = WndAPI.CreateBrushIndirect(ref lgbr);
            IntPtr hpenNew = WndAPI.CreatePen(256, penWidth, _font.GetRGBColor());
            IntPtr hOldObj = SelectObject(hbrNew);
            IntPtr hpenOld = SelectObject(hpenNew);

            StrokeAndFillPath();

            SelectObject(hOldObj);
            SelectObject(hpenOld);

            DeleteObject(hbrNew);
            DeleteObject(hpenNew);

            BeginPath();
            TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
            EndPath();

            // hOldObj and hpenOld still hold the objects the DC had before the first SelectObject,
            // so the restore that follows returns the DC to its starting state.
            hpenNew = WndAPI.CreatePen(256, 1, WndAPI.RGB(255, 255, 255));
            SelectObject(hpenNew);

            StrokePath();

            SelectObject(hOldObj);
            SelectObject(hpenOld);

            DeleteObject(hpenNew);

            return true;
        }

        /// <summary>
        /// Fills the glyph outline with a hatched brush in the font colour; TextOut's switch does
        /// not dispatch here.
        /// </summary>
        private bool HorizontalDraw(int nXStart, int nYStart, string lpString)
        {
            BeginPath();
            TextAPI.TextOut(_hDC, nXStart, nYStart, lpString, lpString.Length);
            EndPath();

            WndAPI.LOGBRUSH lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = _font.GetRGBColor();
            lgbr.lbStyle = WndAPI.BS_HATCHED;
            lgbr.lbHatch = 0;

            IntPtr hbrNew = WndAPI.CreateBrushIndirect(ref lgbr);
            IntPtr hOldObj = SelectObject(hbrNew);

            FillPath();

            SelectObject(hOldObj);

            return true;
        }

        /// <summary>
        /// The pen is built from _nPenWidth and _colorPen. The raster op is forced to R2_COPYPEN so
        /// the pen colour overwrites pixels. The old ROP and pen are restored before the pen is
        /// deleted, because a pen still selected in the DC cannot be deleted.
        /// </summary>
        public void DrawLine(int x1, int y1, int x2, int y2)
        {
            IntPtr hPen = WndAPI.CreatePen(69376, _nPenWidth, WndAPI.RGB(_colorPen.R, _colorPen.G, _colorPen.B));
            IntPtr hOldObj = WndAPI.SelectObject(_hDC, hPen);
            int nOldMode = WndAPI.SetROP2(_hDC, WndAPI.R2_COPYPEN);

            WndAPI.MoveToEx(_hDC, x1, y1, 0);
            WndAPI.LineTo(_hDC, x2, y2);

            WndAPI.SetROP2(_hDC, nOldMode);
            WndAPI.SelectObject(_hDC, hOldObj);
            WndAPI.DeleteObject(hPen);
            hPen = IntPtr.Zero;
        }

        /// <summary>
        /// Selecting _hbNull means only the border is drawn. Both the persistent brush and the
        /// temporary pen are swapped back before the pen is deleted.
        /// </summary>
        public void DrawRectangle(int x1, int y1, int x2, int y2)
        {
            IntPtr hPen = WndAPI.CreatePen(69376, _nPenWidth, WndAPI.RGB(_colorPen.R, _colorPen.G, _colorPen.B));
            IntPtr hOldObj = WndAPI.SelectObject(_hDC, hPen);
            IntPtr hOldObj2 = WndAPI.SelectObject(_hDC, _hbNull);
            int nOldMode = WndAPI.SetROP2(_hDC, WndAPI.R2_COPYPEN);

            WndAPI.Rectangle(_hDC, x1, y1, x2, y2);

            WndAPI.SetROP2(_hDC, nOldMode);
            WndAPI.SelectObject(_hDC, hOldObj2);
            WndAPI.SelectObject(_hDC, hOldObj);
            WndAPI.DeleteObject(hPen);
            hPen = IntPtr.Zero;
        }

        /// <summary>
        /// Draws a solid black rectangle: a 1-pixel black border filled with the shared black
        /// brush, copied over the existing pixels.
        /// </summary>
        public void DrawBlackRectangle(int x1, int y1, int x2, int y2)
        {
            IntPtr hPen = WndAPI.CreatePen(69376, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hOldObj = WndAPI.SelectObject(_hDC, hPen);
            IntPtr hOldObj2 = WndAPI.SelectObject(_hDC, _hbSelectedMask);
            int nOldMode = WndAPI.SetROP2(_hDC, WndAPI.R2_COPYPEN);

            WndAPI.Rectangle(_hDC, x1, y1, x2, y2);

            WndAPI.SetROP2(_hDC, nOldMode);
            WndAPI.SelectObject(_hDC, hOldObj2);
            WndAPI.SelectObject(_hDC, hOldObj);
            WndAPI.DeleteObject(hPen);
            hPen = IntPtr.Zero;
        }

        /// <summary>
        /// Uses the same pen and brush as DrawBlackRectangle, but raster op 2 instead of
        /// R2_COPYPEN, so the result depends on the pixels already there rather than simply
        /// overwriting them.
        /// </summary>
        public void DrawSelectedMask(int left, int top, int right, int bottom)
        {
            IntPtr hPen = WndAPI.CreatePen(69376, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hOldObj = WndAPI.SelectObject(_hDC, hPen);
            IntPtr hOldObj2 = WndAPI.SelectObject(_hDC, _hbSelectedMask);
            int nOldMode = WndAPI.SetROP2(_hDC, 2);

            WndAPI.Rectangle(_hDC, left, top, right, bottom);

            WndAPI.SetROP2(_hDC, nOldMode);
            WndAPI.SelectObject(_hDC, hOldObj2);
            WndAPI.SelectObject(_hDC, hOldObj);
            WndAPI.DeleteObject(hPen);
            hPen = IntPtr.Zero;
        }

        /// <summary>
        /// A null-style pen means only the hatched interior from _hbShading is painted, with no
        /// outline.
        /// </summary>
        public void DrawShading(int left, int top, int right, int bottom)
        {
            IntPtr hPen = WndAPI.CreatePen(WndAPI.PS_NULL, 1, 0);
            IntPtr hOldObj = WndAPI.SelectObject(_hDC, hPen);
            IntPtr hOldObj2 = WndAPI.SelectObject(_hDC, _hbShading);
            int nOldMode = WndAPI.SetROP2(_hDC, WndAPI.R2_COPYPEN);

            WndAPI.Rectangle(_hDC, left, top, right, bottom);

            WndAPI.SetROP2(_hDC, nOldMode);
            WndAPI.SelectObject(_hDC, hOldObj2);
            WndAPI.SelectObject(_hDC, hOldObj);
            WndAPI.DeleteObject(hPen);
            hPen = IntPtr.Zero;
        }

        /// <summary>
        /// Does nothing unless tf.Shading is set. tf.ShadingStyle is cast to int and used as the
        /// GDI hatch index for a temporary black brush, which is deleted after it is swapped out.
        /// </summary>
        public void DrawShading(TFont tf, int left, int top, int right, int bottom)
        {
            if (!tf.Shading) return;

            #region 创建底纹画刷
            WndAPI.LOGBRUSH lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = WndAPI.RGB(0, 0, 0);
            lgbr.lbStyle = WndAPI.BS_HATCHED;
            lgbr.lbHatch = (int)tf.ShadingStyle;
            IntPtr hb = WndAPI.CreateBrushIndirect(ref lgbr);
            #endregion

            #region 创建透明画笔
            IntPtr hp = WndAPI.CreatePen(WndAPI.PS_NULL, 1, 0);
            #endregion

            #region 选择对象
            IntPtr hp_old = WndAPI.SelectObject(_hDC, hp);
            IntPtr hb_old = WndAPI.SelectObject(_hDC, hb);
            #endregion

            #region 绘制底纹,画笔方式R2_COPYPEN
            int old_mode = WndAPI.SetROP2(_hDC, WndAPI.R2_COPYPEN);
            WndAPI.Rectangle(_hDC, left, top, right, bottom);
            WndAPI.SetROP2(_hDC, old_mode);
            #endregion

            WndAPI.SelectObject(_hDC, hb_old);
            WndAPI.SelectObject(_hDC, hp_old);

            #region 删除对象
            WndAPI.DeleteObject(hp);
            hp = IntPtr.Zero;
            WndAPI.DeleteObject(hb);
            hb = IntPtr.Zero;
            #endregion
        }

        /// <summary>
        /// Takes the GDI+ route: it wraps the HDC in a new Graphics. A HatchStyle of -1 means a
        /// plain fill with backColor; any other style fills with a hatch of foreColor over
        /// backColor. It returns early if the HDC is already released.
        /// </summary>
        public void DrawShading(Rectangle rt, HatchStyle hs, Color foreColor, Color backColor)
        {
            if (_hDC == IntPtr.Zero) return;

            Graphics g = Graphics.FromHdc(_hDC);
            g.SmoothingMode = SmoothingMode.Default;
            if (hs == (HatchStyle)(-1))
            {
                g.FillRectangle(new SolidBrush(backColor), rt);
                return;
            }

            HatchBrush hb = new HatchBrush(hs, foreColor, backColor);
            g.FillRectangle(hb, rt);
        }
        #endregion

        #region 与窗口相关的函数
        /// <summary>
        /// Returns the origin that was in effect before the change.
        /// </summary>
        public Point SetWindowOrgEx(Point ptNew)
        {
            WndAPI.POINT pt = new WndAPI.POINT();
            WndAPI.SetWindowOrgEx(_hDC, ptNew.X, ptNew.Y, ref pt);
            return new Point(pt.x, pt.y);
        }

        public Point GetWindowOrg()
        {
            WndAPI.POINT pt = new WndAPI.POINT();
            WndAPI.GetWindowOrgEx(_hDC, ref pt);
            return new Point(pt.x, pt.y);
        }

        /// <summary>
        /// Returns the previous window extent; SetViewportExtEx below likewise returns the previous
        /// viewport extent.
        /// </summary>
        public Size SetWindowExtEx(Size szWindow)
        {
            WndAPI.SIZE szNew = new WndAPI.SIZE();
            WndAPI.SetWindowExtEx(_hDC, szWindow.Width, szWindow.Height, ref szNew);
            return new Size(szNew.cx, szNew.cy);
        }

        public Size SetViewportExtEx(Size szViewPort)
        {
            WndAPI.SIZE szNew = new WndAPI.SIZE();
            WndAPI.SetViewportExtEx(_hDC, szViewPort.Width, szViewPort.Height, ref szNew);
            return new Size(szNew.cx, szNew.cy);
        }

        /// <summary>
        /// Returns the mapping mode that was in effect before.
        /// </summary>
        public WndAPI.MappingModes SetMapMode(WndAPI.MappingModes mm)
        {
            return (WndAPI.MappingModes)WndAPI.SetMapMode(_hDC, (int)mm);
        }

        /// <summary>
        /// The mode is set first because GDI ignores window and viewport extents unless the mode is
        /// isotropic or anisotropic. With zoom 1.5 the viewport becomes 1500 against a 1000 window,
        /// so one logical unit spans 1.5 device units; the int cast truncates, so 1.2345 gives
        /// 1234.
        /// </summary>
        public void Zoom(float zoom)
        {
            SetMapMode(WndAPI.MappingModes.MM_ISOTROPIC);
            SetWindowExtEx(new Size(1000, 1000));
            SetViewportExtEx(new Size((int)(1000 * zoom), (int)(1000 * zoom)));
        }
        #endregion

        #region 路径相关函数
        public void BeginPath()
        {
            WndAPI.BeginPath(_hDC);
        }

        /// <summary>
        /// The count is cleared first, so PolyDraw draws nothing even while the pointers are being
        /// freed. The null checks make repeated calls harmless.
        /// </summary>
        private unsafe void FreePathBuffers()
        {
            _nPathPointsCount = 0;
            if (_lpPathPoints != null)
            {
                Marshal.FreeHGlobal((IntPtr)_lpPathPoints);
                _lpPathPoints = null;
            }
            if (_lpPathBytes != null)
            {
                Marshal.FreeHGlobal((IntPtr)_lpPathBytes);
                _lpPathBytes = null;
            }
        }

        /// <summary>
        /// Call after EndPath. The recorded path is fetched with two calls to GDI's GetPath: one to
        /// get the point count, then one to fill newly allocated buffers. The buffers stay on the
        /// instance for PolyDraw, and null is returned when there is no path or a step fails.
        /// </summary>
        public unsafe GraphicsPath GetPath()
        {
            FreePathBuffers();

            // Null buffers with size zero ask GDI only for the number of points in the path.
            int nPointCount = WndAPI.GetPath(_hDC, null, null, 0);
            if (nPointCount <= 0)
            {
                return null;
            }

            WndAPI.POINT* lpPoints = (WndAPI.POINT*)Marshal.AllocHGlobal(nPointCount * sizeof(WndAPI.POINT));
            if (lpPoints == null)
            {
                return null;
            }

            byte* lpTypes = (byte*)Marshal.AllocHGlobal(nPointCount);
            if (lpTypes == null)
            {
                Marshal.FreeHGlobal((IntPtr)lpPoints);
                return null;
            }


            nPointCount = WndAPI.GetPath(_hDC, lpPoints, lpTypes, nPointCount);
            if (nPointCount == -1)
            {
                Marshal.FreeHGlobal((IntPtr)lpPoints);
                Marshal.FreeHGlobal((IntPtr)lpTypes);
                return null;
            }

            // Ownership of both buffers passes to the instance; they are freed on the next GetPath
            // or in Dispose.
            _nPathPointsCount = nPointCount;
            _lpPathPoints = lpPoints;
            _lpPathBytes = lpTypes;

            // ptBefore is the current point and ptFigure the figure's first point; Point.Empty,
            // i.e. (0,0), doubles as the no-point marker.
            Point ptBefore = new Point();
            Point ptFigure = new Point();

            GraphicsPath gp = new GraphicsPath();
            for (int i = 0; i < nPointCount; i++)
            {
                switch (lpTypes[i])
                {
                    case WndAPI.PT_MOVETO: //起始坐标
                        ptBefore = lpPoints[i].ToPoint();
                        ptFigure = ptBefore;
                        break;

                    // Example: MOVETO(5,5), LINETO(15,5), then LINETO|CLOSE(15,15) adds lines
                    // (5,5)-(15,5), (15,5)-(15,15), and the closing (15,15)-(5,5).
                    case (WndAPI.PT_LINETO | WndAPI.PT_CLOSEFIGURE): //闭合线段
                        gp.AddLine(ptBefore, lpPoints[i].ToPoint());
                        if (ptFigure != Point.Empty)
                        {
                            gp.AddLine(lpPoints[i].ToPoint(), ptFigure);
                        }
                        ptBefore = Point.Empty;
                        break;

                    case WndAPI.PT_LINETO: //线段
                        gp.AddLine(ptBefore, lpPoints[i].ToPoint());
                        break;

                    case (WndAPI.PT_BEZIERTO | WndAPI.PT_CLOSEFIGURE):
                        //闭合贝塞尔曲线
                        if ((i + 2) <= nPointCount)
                        {
                            // The Bezier starts at ptBefore and takes the next three points as two
                            // control points and an end point. Adding 2 makes the loop's i++ land
                            // after the curve, and i then indexes the end point.
                            gp.AddBezier(ptBefore, lpPoints[i].ToPoint(), lpPoints[i + 1].ToPoint(), lpPoints[i + 2].ToPoint());
                            i += 2;
                            if (ptFigure != Point.Empty)
                            {
                                gp.AddLine(lpPoints[i].ToPoint(), ptFigure);
                            }
                            ptBefore = Point.Empty;
                        }
                        break;

                    case WndAPI.PT_BEZIERTO: //贝塞尔曲线
                        if ((i + 2) <= nPointCount)
                        {
                            gp.AddBezier(ptBefore, lpPoints[i].ToPoint(), lpPoints[i + 1].ToPoint(), lpPoints[i + 2].ToPoint());
                            i += 2;
                        }
                        break;

                    default:
                        break;
                }
                // After each entry the last point consumed becomes the start of the next segment,
                // unless a close reset ptBefore.
                if (ptBefore != Point.Empty)
                {
                    ptBefore = lpPoints[i].ToPoint();
                }
            }
            return gp;
        }

        /// <summary>
        /// Replays the buffers from the last GetPath onto the DC using the currently selected pen
        /// and current position. MoveToEx starts a figure, LineTo draws lines, and PolyBezierTo
        /// draws three points at a time. Closing flags draw like their plain forms, with no segment
        /// back to the figure's start.
        /// </summary>
        public unsafe void PolyDraw()
        {
            Point ptStart = Point.Empty;

            for (int i = 0; i < _nPathPointsCount; i++)
            {
                switch (_lpPathBytes[i])
                {
                    case WndAPI.PT_MOVETO:
                        WndAPI.MoveToEx(_hDC, _lpPathPoints[i].x, _lpPathPoints[i].y, 0);
                        ptStart = _lpPathPoints[i].ToPoint();
                        break;
                    case WndAPI.PT_LINETO:
                        WndAPI.LineTo(_hDC, _lpPathPoints[i].x, _lpPathPoints[i].y);
                        break;
                    case (WndAPI.PT_LINETO | WndAPI.PT_CLOSEFIGURE):
                        WndAPI.LineTo(_hDC, _lpPathPoints[i].x, _lpPathPoints[i].y);
                        ptStart = Point.Empty;
                        break;
                    case (WndAPI.PT_BEZIERTO | WndAPI.PT_CLOSEFIGURE):
                        if ((i + 2) > _nPathPointsCount) break;
                        // Pointer arithmetic hands GDI points i, i+1 and i+2 directly from the
                        // unmanaged buffer.
                        WndAPI.PolyBezierTo(_hDC, _lpPathPoints + i, 3);
                        i += 2;
                        ptStart = Point.Empty;
                        break;
                    case WndAPI.PT_BEZIERTO:
                        if ((i + 2) > _nPathPointsCount) break;
                        WndAPI.PolyBezierTo(_hDC, _lpPathPoints + i, 3);
                        i += 2;
                        break;
                    default:
                        break;
                }
            }
        }

        public void EndPath()
        {
            WndAPI.EndPath(_hDC);
        }

        /// <summary>
        /// Strokes with the selected pen and discards the path, so a fresh BeginPath/EndPath is
        /// needed before another path operation; StrokeAndFillPath and FillPath behave the same
        /// way.
        /// </summary>
        public void StrokePath()
        {
            WndAPI.StrokePath(_hDC);
        }

        public void StrokeAndFillPath()
        {
            WndAPI.StrokeAndFillPath(_hDC);
        }

        public void FillPath()
        {
            WndAPI.FillPath(_hDC);
        }
        //nMode为剪切模式
        public void SelectClipPath(int nMode)
        {
            WndAPI.SelectClipPath(_hDC, nMode);
        }

        /// <summary>
        /// Turns curves in the recorded path into line segments, so a later GetPath yields only
        /// move and line entries.
        /// </summary>
        public void FlattenPath()
        {
            WndAPI.FlattenPath(_hDC);
        }

        public bool CloseFigure()
        {
            return WndAPI.CloseFigure(_hDC);
        }

        /// <summary>
        /// Temporarily selects a 20-unit-wide solid white pen, because WidenPath uses the selected
        /// pen's width to turn the path into the outline of the area that pen would paint. The
        /// previous pen is restored and the temporary one deleted before WidenPath's result is
        /// returned.
        /// </summary>
        public unsafe bool WidenPath()
        {
            WndAPI.LOGBRUSH lgbr = new WndAPI.LOGBRUSH();
            lgbr.lbColor = WndAPI.RGB(255, 255, 255);
            lgbr.lbStyle = WndAPI.BS_SOLID;
            IntPtr hPen = WndAPI.CreatePen(WndAPI.PS_SOLID, 20, ref lgbr, 0, null);

            IntPtr hOld = WndAPI.SelectObject(_hDC, hPen);
            bool hr = WndAPI.WidenPath(_hDC);
            WndAPI.SelectObject(_hDC, hOld);
            WndAPI.DeleteObject(hPen);
            return hr;
        }

        /// <summary>
        /// Thin wrapper over the DC; callers must restore what they select before deleting it, as
        /// the text-effect methods do.
        /// </summary>
        public IntPtr SelectObject(IntPtr o)
        {
            return WndAPI.SelectObject(_hDC, o);
        }

        public bool DeleteObject(IntPtr o)
        {
            return WndAPI.DeleteObject(o);
        }
        #endregion
    }
}
