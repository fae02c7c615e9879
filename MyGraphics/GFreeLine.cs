/*
 * Implements a freehand line shape and a polygon shape that reuses its drawing, dragging, sizing
 * and hit-testing code. A GFreeLine keeps a GraphicsPath plus a separate location. Draw translates
 * a copy of the path by that location and strokes it with a pen built from the width, color, dash
 * style and compound index. While the user drags or resizes, a dotted outline is drawn in NOTXOR
 * mode on the raw device context. EndDrag then moves the location, and EndSize or SetBound rescale
 * the stored path. GetBoundF and GetBound derive the box that Center, the selection handles,
 * GetRgn and HitTest all share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SPDATA;
using System.Windows.Forms;
using PrintSetup;

namespace MyGraphics
{
    #region GFreeLine
    /// <summary>
    /// Shape state lives in the protected fields below; GetBound is the common source for handles,
    /// region, center and resize targets, so any change to how bounds are computed moves all of
    /// them together.
    /// </summary>
    [Serializable]
    public class GFreeLine : GBase
    {
        override public string Name { get { return "自由曲线"; } }
        public PointF Location
        {
            get { return _pfLocation; }
            set { _pfLocation = value; }
        }
        public float LineWidth
        {
            get { return w; }
            set { w = value; }
        }
        public Color LineColor
        {
            get { return _cLineColor; }
            set { _cLineColor = value; }
        }
        public DashStyle DashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }
        /// <summary>
        /// Integer midpoint of GetBound; with a bound of (8, 18, 105, 54) this gives (8 + 52, 18 +
        /// 27) = (60, 45), since the half sizes are truncated.
        /// </summary>
        public override Point Center
        {
            get
            {
                Rectangle rt = GetBound();
                return new Point(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2);
            }
        }
        public override bool HasFillColor
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The getter always reports a visible line without caps, packaging the current pen
        /// settings; the setter merges incoming values instead of copying them blindly.
        /// </summary>
        override public LineProperties LineProperty
        {
            get
            {
                LineProperties ls = new LineProperties();
                ls._bHasLine = true;
                ls._clrLine = _cLineColor;
                ls._dashStyle = _dashStyle;
                ls._nCompoundArrayIndex = _nCompoundArrayIndex;
                ls._fWidth = w;
                ls._bHasCap = false;
                return ls;
            }
            set
            {
                // Width rules: zero or negative keeps the old width, a value between 0 and 1 is
                // raised to 1, anything else is taken as is; e.g. 0.4 becomes 1 and -2 leaves w
                // unchanged. Color.Empty likewise keeps the old color, while dash style and
                // compound index are always overwritten.
                if (value._fWidth <= 0)
                {
                    //do nothing
                }
                else if (value._fWidth < 1f)
                {
                    w = 1f;
                }
                else
                {
                    w = value._fWidth;
                }
                if (value._clrLine != Color.Empty)
                {
                    _cLineColor = value._clrLine;
                }
                _dashStyle = value._dashStyle;
                _nCompoundArrayIndex = value._nCompoundArrayIndex;
            }
        }
        /// <summary>
        /// Pen compound arrays as fractions of the pen width, read in start/end pairs; { 0, 0.35f,
        /// 0.65f, 1f } draws two bands, 0–0.35 and 0.65–1, with a gap between them. Draw picks one
        /// by _nCompoundArrayIndex.
        /// </summary>
        protected static readonly float[] _fCompoundArray_0 = { 0, 1 };
        protected static readonly float[] _fCompoundArray_1 = { 0, 0.35f, 0.65f, 1f };
        protected static readonly float[] _fCompoundArray_2 = { 0, 0.2f, 0.4f, 1f };
        protected static readonly float[] _fCompoundArray_3 = { 0, 0.6f, 0.8f, 1f };
        protected static readonly float[] _fCompoundArray_4 = { 0, 0.15f, 0.35f, 0.65f, 0.85f, 1f };
  
        /// <summary>
        /// Path in its own coordinates; it is never translated in place, only cloned and offset at
        /// draw time, and replaced by a scaled copy when resized.
        /// </summary>
        protected MyGraphicsPath2 _mgpPath = null;
        /// <summary>
        /// Top-left offset added to the path when drawing, and the origin of the bound, the handles
        /// and the drag/size results.
        /// </summary>
        protected PointF _pfLocation = new PointF();
        protected float w = 1.0f;//宽度
        protected Color _cLineColor = Color.Black;
        protected DashStyle _dashStyle = DashStyle.Solid;
        /// <summary>
        /// 0 means a plain pen; 1 to 4 select the arrays above in Draw, and any other value also
        /// leaves the pen plain.
        /// </summary>
        protected int _nCompoundArrayIndex = 0;

        public GFreeLine()
        {
            _nID = ObjectIDs.FreeLine;
        }
        /// <summary>
        /// Takes the given path as the shape and starts the location at the path's bounding corner
        /// pulled back by half the line width.
        /// </summary>
        public GFreeLine(GraphicsPath gp)
        {
            _nID = ObjectIDs.FreeLine;
            _mgpPath = new MyGraphicsPath2(gp);
            _pfLocation = gp.GetBounds().Location;
            // At this point w still holds its initial 1, so the offset is always half a unit here,
            // whatever width is set later.
            _pfLocation.X -= w / 2;
            _pfLocation.Y -= w / 2;
        }

        /// <summary>
        /// Builds the copy from a clone of the path so the two shapes never share one GraphicsPath,
        /// then overwrites the location the constructor derived and copies the pen settings.
        /// </summary>
        public override GBase Copy()
        {
            GFreeLine fl = new GFreeLine((GraphicsPath)_mgpPath.GPath.Clone());
            // Needed because the constructor recomputes the location from the path bounds, which
            // would lose any drag offset already applied to this shape.
            fl._pfLocation = _pfLocation;
            fl.w = w;
            fl._cLineColor = _cLineColor;
            fl._dashStyle = _dashStyle;
            fl._nCompoundArrayIndex = _nCompoundArrayIndex;
            return fl;
        }

        /// <summary>
        /// Compares the two arguments, not this instance, on location, width, color and dash style
        /// only; the path and compound index are not compared, so differently shaped lines with
        /// equal pen settings count as equal.
        /// </summary>
        public bool MyEquals(GFreeLine gfl, GFreeLine gfl_b)
        {
            if (gfl.Location != gfl_b.Location || gfl.LineWidth != gfl_b.LineWidth ||
                gfl.LineColor != gfl_b.LineColor || gfl.DashStyle != gfl_b.DashStyle
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws a polyline through the points straight on the device context with a black GDI pen,
        /// scaling each point by zoom. An empty list draws nothing but still creates, selects and
        /// frees the pen.
        /// </summary>
        public static void DrawPreview(Graphics g, List<PointF> lsPoints, float zoom)
        {
            IntPtr hdc = g.GetHdc();
            // Pen width is zoom rounded, never below 1: zoom 2.3 gives (int)2.8 = 2, zoom 0.4
            // gives max(1, 0.9) = 1.
            int wid = (int)Math.Max(1, (zoom + 0.5));
            IntPtr hBluePen = WndAPI.CreatePen(WndAPI.PS_SOLID, wid, WndAPI.RGB(0, 0, 0));
            IntPtr oldPen = IntPtr.Zero;
            oldPen = WndAPI.SelectObject(hdc, hBluePen);

            for (int i = 0; i < lsPoints.Count; ++i)
            {
                PointF pt = lsPoints[i];
                if (i == 0)
                {
                    // Coordinates are rounded by adding 0.5 before truncation; point (10.2, 4.7)
                    // at zoom 2 becomes (int)20.9, (int)9.9 = (20, 9).
                    WndAPI.MoveToEx(hdc, (int)(pt.X * zoom + 0.5), (int)(pt.Y * zoom + 0.5), 0);
                }
                else
                {
                    WndAPI.LineTo(hdc, (int)(pt.X * zoom + 0.5), (int)(pt.Y * zoom + 0.5));
                }
            }
            // The old pen has to be selected back before the handle is released and before
            // DeleteObject, because a pen still selected into a DC cannot be deleted.
            WndAPI.SelectObject(hdc, oldPen);
            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hBluePen);
            GC.Collect();
        }

        /// <summary>
        /// Renders the path at _pfLocation with the configured pen, then adds the selection handles
        /// when the shape is selected.
        /// </summary>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            // Transforming a clone keeps _mgpPath in its own coordinates; transforming the stored
            // path would add the location again on every repaint.
            GraphicsPath gp = (GraphicsPath)_mgpPath.GPath.Clone();
            Matrix mt = new Matrix();//平移
            mt.Translate(_pfLocation.X, _pfLocation.Y);
            gp.Transform(mt);

            //设置画笔属性
            Pen p = new Pen(_cLineColor, w);
            p.DashStyle = _dashStyle;
            // Index 0 and any unknown index keep the default single band of a solid pen.
            if (_nCompoundArrayIndex == 0)
            {

            }
            else if (_nCompoundArrayIndex == 1)
            {
                p.CompoundArray = _fCompoundArray_1;
            }
            else if (_nCompoundArrayIndex == 2)
            {
                p.CompoundArray = _fCompoundArray_2;
            }
            else if (_nCompoundArrayIndex == 3)
            {
                p.CompoundArray = _fCompoundArray_3;
            }
            else if (_nCompoundArrayIndex == 4)
            {
                p.CompoundArray = _fCompoundArray_4;
            }
            g.DrawPath(p, gp);
            if (_bSelected == true)
            {
                ShowSelectedPoint(g);
            }
        }

        /// <summary>
        /// Draws eight small white circles with black outlines at the corners and edge midpoints of
        /// a box whose origin is _pfLocation and whose size is GetBound's size, matching the
        /// positions HitTest checks.
        /// </summary>
        protected void ShowSelectedPoint(Graphics g)
        {
            SizeF sizeBound = GetBound().Size;
            PointF pt = _pfLocation;
            float Penwid = 1.0f;//对象框的线宽度
            RectangleF ellise = RectangleF.Empty;
            Pen p = new Pen(Brushes.Black, Penwid);
            pt = _pfLocation;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            // Inflating a zero-size rectangle by 3 on each side gives a 6×6 circle centred on pt.
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.X += sizeBound.Width / 2;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.X += sizeBound.Width;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.Y += sizeBound.Height / 2;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.Y += sizeBound.Height;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.X += sizeBound.Width / 2;
            pt.Y += sizeBound.Height;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.X += sizeBound.Width;
            pt.Y += sizeBound.Height;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);
            pt = _pfLocation;
            pt.X += sizeBound.Width;
            pt.Y += sizeBound.Height / 2;
            ellise = new RectangleF(pt, new SizeF(0, 0));
            ellise.Inflate(Penwid * 3, Penwid * 3);
            g.FillEllipse(Brushes.White, ellise);
            g.DrawEllipse(p, ellise);

        }

        /// <summary>
        /// Draws a dotted outline of the bound moved by the drag offset, used as feedback while
        /// moving; the shape itself is only moved later in EndDrag.
        /// </summary>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            RectangleF rf = GetBound();
            // The offset is added before zooming, so the drag offset is scaled by _fZoom together
            // with the bound; bound (0,0,100,50) dragged by (10,5) at zoom 2 gives an outline at
            // (20,10) sized 200×100.
            rf.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            if (_fZoom != 1.0f)
            {
                rf.X *= _fZoom;
                rf.Y *= _fZoom;
                rf.Width *= _fZoom;
                rf.Height *= _fZoom;
            }
            PointF[] pts = new PointF[4];

            //生成四个点
            pts[0].X = rf.Left;
            pts[0].Y = rf.Top;
            pts[1].X = rf.Right;
            pts[1].Y = rf.Top;
            pts[2].X = rf.Right;
            pts[2].Y = rf.Bottom;
            pts[3].X = rf.Left;
            pts[3].Y = rf.Bottom;

            //设置GDI透明画线
            IntPtr hdc = g.GetHdc();
            IntPtr hBluePen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr oldPen = IntPtr.Zero;
            // In NOTXOR mode drawing the same line twice restores the original pixels, so an
            // outline can be erased by drawing it again. SetROP2 and SetBkMode return the previous
            // settings, which are restored after drawing.
            int newmode = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
            int newBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
            oldPen = WndAPI.SelectObject(hdc, hBluePen);

            //用四条线画一个矩形
            WndAPI.MoveToEx(hdc, (int)pts[0].X, (int)pts[0].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[1].X, (int)pts[1].Y);
            WndAPI.MoveToEx(hdc, (int)pts[1].X, (int)pts[1].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[2].X, (int)pts[2].Y);
            WndAPI.MoveToEx(hdc, (int)pts[2].X, (int)pts[2].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[3].X, (int)pts[3].Y);
            WndAPI.MoveToEx(hdc, (int)pts[3].X, (int)pts[3].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[0].X, (int)pts[0].Y);
            // On the first call after EndDrag or EndSize the outline is drawn a second time, which
            // in NOTXOR mode undoes it, so that call leaves the surface unchanged; the flag is
            // then cleared.
            if (_bFirstMove == true)
            {
                WndAPI.MoveToEx(hdc, (int)pts[0].X, (int)pts[0].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[1].X, (int)pts[1].Y);
                WndAPI.MoveToEx(hdc, (int)pts[1].X, (int)pts[1].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[2].X, (int)pts[2].Y);
                WndAPI.MoveToEx(hdc, (int)pts[2].X, (int)pts[2].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[3].X, (int)pts[3].Y);
                WndAPI.MoveToEx(hdc, (int)pts[3].X, (int)pts[3].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[0].X, (int)pts[0].Y);
                _bFirstMove = false;
            }

            //切回原模式和原来的笔
            WndAPI.SetROP2(hdc, newmode);
            // Restores the background mode, then the pen, before the DC handle goes back to
            // Graphics and the pen is deleted.
            WndAPI.SetBkMode(hdc, newBkMode);
            WndAPI.SelectObject(hdc, oldPen);
            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hBluePen);


            GC.Collect();
        }

        /// <summary>
        /// Commits the drag by adding the raw offset to the location, without zoom, and re-arms the
        /// first-move handling for the next outline.
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {
            _pfLocation.X += cx;
            _pfLocation.Y += cy;
            _bFirstMove = true;
        }

        /// <summary>
        /// Draws the dotted outline of the rectangle being resized. pts holds the corners in the
        /// order top-left, top-right, bottom-right, bottom-left; nHitTest 1–4 move corners in that
        /// order and 5–8 move the top, right, bottom and left edges. Any other value draws the
        /// bound unchanged.
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
        {
            RectangleF rf = GetBound();
            rf.Offset(ptTopLeft);
            PointF[] pts = new PointF[4];
            //生成四个点
            pts[0].X = rf.Left;
            pts[0].Y = rf.Top;
            pts[1].X = rf.Right;
            pts[1].Y = rf.Top;
            pts[2].X = rf.Right;
            pts[2].Y = rf.Bottom;
            pts[3].X = rf.Left;
            pts[3].Y = rf.Bottom;

            //根据拖动的类型选择调整大小方式
            //重新调整矩形
            if (nHitTest == 1)//左上
            {
                // With Shift (key compared by equality to Keys.ShiftKey), the opposite corner
                // moves by the negated offset so the rectangle grows about its centre; e.g. bound
                // (0,0,100,50), handle 3, offset (10,5) gives right 110 and bottom 55, and with
                // Shift also left -10 and top -5, i.e. 120×60.
                pts[0].X = rf.Left + cx;
                pts[0].Y = rf.Top + cy;
                pts[1].Y = rf.Top + cy;
                pts[3].X = rf.Left + cx;
                //判断是否按下SHIFT键 
                if (key == Keys.ShiftKey)
                {
                    pts[2].X = rf.Right - cx;
                    pts[2].Y = rf.Bottom - cy;
                    pts[1].X = rf.Right - cx;
                    pts[3].Y = rf.Bottom - cy;
                }
            }
            else if (nHitTest == 2)//右上
            {
                pts[0].Y = rf.Top + cy;
                pts[1].X = rf.Right + cx;
                pts[1].Y = rf.Top + cy;
                pts[2].X = rf.Right + cx;
                //判断是否按下SHIFT键 
                if (key == Keys.ShiftKey)
                {
                    pts[0].X = rf.Left - cx;
                    pts[3].X = rf.Left - cx;
                    pts[3].Y = rf.Bottom - cy;
                    pts[2].Y = rf.Bottom - cy;
                }
            }
            else if (nHitTest == 3)//右下
            {
                pts[1].X = rf.Right + cx;
                pts[2].X = rf.Right + cx;
                pts[2].Y = rf.Bottom + cy;
                pts[3].Y = rf.Bottom + cy;
                //判断是否按下SHIFT键 
                if (key == Keys.ShiftKey)
                {
                    pts[1].Y = rf.Top - cy;
                    pts[0].X = rf.Left - cx;
                    pts[0].Y = rf.Top - cy;
                    pts[3].X = rf.Left - cx;
                }
            }
            else if (nHitTest == 4)//左下
            {
                pts[0].X = rf.Left + cx;
                pts[3].X = rf.Left + cx;
                pts[3].Y = rf.Bottom + cy;
                pts[2].Y = rf.Bottom + cy;
                //判断是否按下SHIFT键 
                if (key == Keys.ShiftKey)
                {
                    pts[0].Y = rf.Top - cy;
                    pts[1].X = rf.Right - cx;
                    pts[1].Y = rf.Top - cy;
                    pts[2].X = rf.Right - cx;
                }
            }
            else if (nHitTest == 5)//上
            {
                pts[0].Y = rf.Top + cy;
                pts[1].Y = rf.Top + cy;
            }
            else if (nHitTest == 6)//右
            {
                pts[1].X = rf.Right + cx;
                pts[2].X = rf.Right + cx;
            }
            else if (nHitTest == 7)//下
            {
                pts[2].Y = rf.Bottom + cy;
                pts[3].Y = rf.Bottom + cy;
            }
            else if (nHitTest == 8)//左
            {
                pts[0].X = rf.Left + cx;
                pts[3].X = rf.Left + cx;
            }
            // Zoom is applied to the already offset corners, so both the bound and the mouse
            // offset are scaled.
            for (int i = 0; i < pts.Length; ++i)//缩放变形
            {
                pts[i].X *= _fZoom;
                pts[i].Y *= _fZoom;
            }
            //设置GDI
            IntPtr dc = g.GetHdc();
            IntPtr hBluePen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr oldPen = IntPtr.Zero;
            //设置绘图模式
            int newmode = WndAPI.SetROP2(dc, WndAPI.R2_NOTXORPEN);
            int newBkMode = WndAPI.SetBkMode(dc, WndAPI.TRANSPARENT);
            oldPen = WndAPI.SelectObject(dc, hBluePen);
            //画矩形
            WndAPI.MoveToEx(dc, (int)pts[0].X, (int)pts[0].Y, 0);
            WndAPI.LineTo(dc, (int)pts[1].X, (int)pts[1].Y);
            WndAPI.MoveToEx(dc, (int)pts[1].X, (int)pts[1].Y, 0);
            WndAPI.LineTo(dc, (int)pts[2].X, (int)pts[2].Y);
            WndAPI.MoveToEx(dc, (int)pts[2].X, (int)pts[2].Y, 0);
            WndAPI.LineTo(dc, (int)pts[3].X, (int)pts[3].Y);
            WndAPI.MoveToEx(dc, (int)pts[3].X, (int)pts[3].Y, 0);
            WndAPI.LineTo(dc, (int)pts[0].X, (int)pts[0].Y);
            if (_bFirstMove == true)
            {
                WndAPI.MoveToEx(dc, (int)pts[0].X, (int)pts[0].Y, 0);
                WndAPI.LineTo(dc, (int)pts[1].X, (int)pts[1].Y);
                WndAPI.MoveToEx(dc, (int)pts[1].X, (int)pts[1].Y, 0);
                WndAPI.LineTo(dc, (int)pts[2].X, (int)pts[2].Y);
                WndAPI.MoveToEx(dc, (int)pts[2].X, (int)pts[2].Y, 0);
                WndAPI.LineTo(dc, (int)pts[3].X, (int)pts[3].Y);
                WndAPI.MoveToEx(dc, (int)pts[3].X, (int)pts[3].Y, 0);
                WndAPI.LineTo(dc, (int)pts[0].X, (int)pts[0].Y);
                _bFirstMove = false;
            }
            //释放GDI资源
            WndAPI.SetROP2(dc, newmode);
            WndAPI.SetBkMode(dc, newBkMode);
            WndAPI.SelectObject(dc, oldPen);
            g.ReleaseHdc(dc);
            WndAPI.DeleteObject(hBluePen);

            GC.Collect();
        }

        /// <summary>
        /// Commits a resize: computes the new location and integer size from the handle and offset,
        /// applies the Shift rules for corners, clamps the size to at least 10×10, then scales the
        /// stored path to fit. The location is updated directly, while the path itself is only
        /// scaled.
        /// </summary>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            Size size = GetBound().Size;
            // Unmoved rectangle at the current location with the integer bound size, used only by
            // the Shift corner rebuild below.
            RectangleF rf = new RectangleF(_pfLocation.X, _pfLocation.Y, size.Width, size.Height);
            if (nHitTest == 1)//左上
            {
                // Dragging a left edge past the right edge flips the box: width 100 with cx = 130
                // moves X by 100 and leaves width 30, so the new left sits on the old right edge.
                if (cx <= size.Width)
                {
                    _pfLocation.X += cx;
                    size.Width -= cx;
                }
                else
                {
                    _pfLocation.X += size.Width;
                    size.Width = cx - size.Width;
                }
                if (cy <= size.Height)
                {
                    _pfLocation.Y += cy;
                    size.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += size.Height;
                    size.Height = cy - size.Height;
                }
            }
            else if (nHitTest == 2)//右上
            {
                // Dragging a right edge past the left edge also flips: width 100 with cx = -130
                // fails -130 >= -100, so X moves by -30 and width becomes |-30| = 30.
                if (cx >= -size.Width)
                {
                    size.Width += cx;
                }
                else
                {
                    _pfLocation.X += cx + size.Width;
                    size.Width = Math.Abs(cx + size.Width);
                }
                if (cy <= size.Height)
                {
                    _pfLocation.Y += cy;
                    size.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += size.Height;
                    size.Height = cy - size.Height;
                }
            }
            else if (nHitTest == 3)//右下
            {
                if (cx >= -size.Width)
                {
                    size.Width += cx;
                }
                else
                {
                    _pfLocation.X += cx + size.Width;
                    size.Width = Math.Abs(cx + size.Width);
                }
                if (cy >= -size.Height)
                {
                    size.Height += cy;
                }
                else
                {
                    _pfLocation.Y += cy + size.Height;
                    size.Height = Math.Abs(cy + size.Height);
                }
            }
            else if (nHitTest == 4)//左下
            {
                if (cx <= size.Width)
                {
                    _pfLocation.X += cx;
                    size.Width -= cx;
                }
                else
                {
                    _pfLocation.X += size.Width;
                    size.Width = cx - size.Width;
                }

                if (cy >= -size.Height)
                {
                    size.Height += cy;
                }
                else
                {
                    _pfLocation.Y += cy + size.Height;
                    size.Height = Math.Abs(cy + size.Height);
                }
            }
            else if (nHitTest == 5)//上
            {
                if (cy <= size.Height)
                {
                    _pfLocation.Y += cy;
                    size.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += size.Height;
                    size.Height = cy - size.Height;
                }
            }
            else if (nHitTest == 6)//右
            {
                if (cx >= -size.Width)
                {
                    size.Width += cx;
                }
                else
                {
                    _pfLocation.X += cx + size.Width;
                    size.Width = Math.Abs(cx + size.Width);
                }
            }
            else if (nHitTest == 7)//下
            {
                if (cy >= -size.Height)
                {
                    size.Height += cy;
                }
                else
                {
                    _pfLocation.Y += cy + size.Height;
                    size.Height = Math.Abs(cy + size.Height);
                }
            }
            else if (nHitTest == 8)//左
            {
                if (cx <= size.Width)
                {
                    _pfLocation.X += cx;
                    size.Width -= cx;
                }
                else
                {
                    _pfLocation.X += size.Width;
                    size.Width = cx - size.Width;
                }
            }
            // With Shift on a corner, the size and location are rebuilt from the symmetric
            // rectangle, replacing the results above. Edge handles 5 to 8 keep their result.
            if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
            {
                // Corners are rebuilt from rf exactly as in DrawSizing; the inner Shift tests are
                // always true here. E.g. rf (0,0,100,50), handle 1, offset (10,5) gives corners
                // (10,5), (90,5), (90,45), (10,45).
                PointF[] pts = new PointF[4];
                pts[0].X = rf.Left;
                pts[0].Y = rf.Top;
                pts[1].X = rf.Right;
                pts[1].Y = rf.Top;
                pts[2].X = rf.Right;
                pts[2].Y = rf.Bottom;
                pts[3].X = rf.Left;
                pts[3].Y = rf.Bottom;
                //根据拖动的类型选择调整大小方式
                //重新调整矩形
                if (nHitTest == 1)//左上
                {
                    pts[0].X = rf.Left + cx;
                    pts[0].Y = rf.Top + cy;
                    pts[1].Y = rf.Top + cy;
                    pts[3].X = rf.Left + cx;
                    //判断是否按下SHIFT键 
                    if (key == Keys.ShiftKey)
                    {
                        pts[2].X = rf.Right - cx;
                        pts[2].Y = rf.Bottom - cy;
                        pts[1].X = rf.Right - cx;
                        pts[3].Y = rf.Bottom - cy;
                    }
                }
                else if (nHitTest == 2)//右上
                {
                    pts[0].Y = rf.Top + cy;
                    pts[1].X = rf.Right + cx;
                    pts[1].Y = rf.Top + cy;
                    pts[2].X = rf.Right + cx;
                    //判断是否按下SHIFT键 
                    if (key == Keys.ShiftKey)
                    {
                        pts[0].X = rf.Left - cx;
                        pts[3].X = rf.Left - cx;
                        pts[3].Y = rf.Bottom - cy;
                        pts[2].Y = rf.Bottom - cy;
                    }
                }
                else if (nHitTest == 3)//右下
                {
                    pts[1].X = rf.Right + cx;
                    pts[2].X = rf.Right + cx;
                    pts[2].Y = rf.Bottom + cy;
                    pts[3].Y = rf.Bottom + cy;
                    //判断是否按下SHIFT键 
                    if (key == Keys.ShiftKey)
                    {
                        pts[1].Y = rf.Top - cy;
                        pts[0].X = rf.Left - cx;
                        pts[0].Y = rf.Top - cy;
                        pts[3].X = rf.Left - cx;
                    }
                }
                else if (nHitTest == 4)//左下
                {
                    pts[0].X = rf.Left + cx;
                    pts[3].X = rf.Left + cx;
                    pts[3].Y = rf.Bottom + cy;
                    pts[2].Y = rf.Bottom + cy;
                    //判断是否按下SHIFT键 
                    if (key == Keys.ShiftKey)
                    {
                        pts[0].Y = rf.Top - cy;
                        pts[1].X = rf.Right - cx;
                        pts[1].Y = rf.Top - cy;
                        pts[2].X = rf.Right - cx;
                    }
                }
                // The location becomes the smallest X and Y over the four corners, so a rectangle
                // turned inside out by a large offset still gets its true top-left; in the example
                // above it is (10,5).
                _pfLocation = pts[0];
                foreach (PointF pt in pts)
                {
                    _pfLocation.X = Math.Min(_pfLocation.X, pt.X);
                    _pfLocation.Y = Math.Min(_pfLocation.Y, pt.Y);
                }
                // Sizes come from the top edge and left edge and are truncated to int: in the
                // example 80×40.
                size.Width = (int)Math.Abs(pts[0].X - pts[1].X);
                size.Height = (int)Math.Abs(pts[0].Y - pts[3].Y);
            }
            // A floor of 10 in each direction keeps the scale factor below from collapsing the
            // path to nothing.
            if (size.Width < 10)
            {
                size.Width = 10;
            }
            if (size.Height < 10)
            {
                size.Height = 10;
            }
            // Scale factor is target size over GetBoundF's size, which includes the width
            // inflation on both sides; with a 100×50 path, w = 1 and a 120×60 target, bf is 102×52
            // and the factors are about 1.176 and 1.154. Scaling is about the path's own origin,
            // the location being handled separately above.
            SizeF bf = GetBoundF().Size;
            Matrix mt = new Matrix();
            mt.Scale(size.Width / bf.Width, size.Height / bf.Height);
            GraphicsPath gp = (GraphicsPath)_mgpPath.GPath.Clone();
            gp.Transform(mt);
            _mgpPath = new MyGraphicsPath2(gp);
            // Re-arms the first-move handling so the next dragging or sizing outline starts fresh.
            _bFirstMove = true;
        }
        /// <summary>
        /// Bound in floating point: the location plus the path size, inflated by the line width on
        /// every side; location (10,20), path 100×50, w = 2 gives (8, 18, 104, 54).
        /// </summary>
        protected RectangleF GetBoundF()
        {
            RectangleF rf = new RectangleF(_pfLocation, _mgpPath.GPath.GetBounds().Size);
            rf.Inflate(w, w);
            return rf;
        }
        /// <summary>
        /// Integer form of GetBoundF used across the class; X and Y are truncated, and width and
        /// height are measured from the truncated left/top to the far edge and rounded.
        /// </summary>
        public override Rectangle GetBound()
        {
            RectangleF rf = GetBoundF();
            // E.g. X = 8.4 and width 104.3 give right 112.7, so width = (int)(112.7 - 8 + 0.5) =
            // 105 and the box still reaches the far edge after truncating X.
            return new Rectangle((int)rf.X, (int)rf.Y, (int)(rf.Right - (int)rf.Left + 0.5f),
                (int)(rf.Bottom - (int)rf.Top + 0.5f));
        }
        /// <summary>
        /// Rescales the path so the bound becomes the given size, using the same factor as EndSize
        /// but with no minimum size, no location change and no first-move reset. SetBound(200, 100)
        /// on a 102×52 bound scales by about 1.96 and 1.92.
        /// </summary>
        public void SetBound(int withd, int height)
        {
            Size size = GetBound().Size;
            size.Width = withd;
            size.Height = height;
            SizeF bf = GetBoundF().Size;
            Matrix mt = new Matrix();
            mt.Scale(size.Width / bf.Width, size.Height / bf.Height);
            GraphicsPath gp = (GraphicsPath)_mgpPath.GPath.Clone();
            gp.Transform(mt);
            _mgpPath = new MyGraphicsPath2(gp);
        }
        /// <summary>
        /// Region in pixels used for hit tests; when selected it is grown by 8 on every side so
        /// handles, which extend past the bound, can still be hit.
        /// </summary>
        public override Region GetRgn()
        {
            //unit is pix
            Rectangle rt = GetBound();
            if (_bSelected)
            {
                rt.Inflate(8, 8);
            }
            return new Region(rt);
        }
        public override bool PtInRgn(Point point)
        {
            Region rgn = GetRgn();
            return PointInRgn(rgn, point);
        }
        /// <summary>
        /// Returns the handle under the point when selected, else HTCAPTION inside the bound, else
        /// HTNONE. Handles are tested in a fixed order, so on a very small shape where handles
        /// overlap, the earlier test wins. A point in the selected 8-pixel margin but on no handle
        /// returns HTNONE.
        /// </summary>
        public override int HitTest(Point point)
        {
            // The region test comes first, so an unselected shape never reports anything outside
            // its plain bound.
            if (PointInRgn(GetRgn(), point) == false)
            {
                return (int)HTFLAG.HTNONE;
            }
            RectangleF rt = GetBound();
            //is selected
            if (_bSelected)
            {
                SizeF size = rt.Size;
                PointF pt = _pfLocation;
                float Penwid = 1.0f;//对象框的线宽度
                pt = _pfLocation;
                rt = new RectangleF(pt, new SizeF(0, 0));
                // Handles hit as 8×8 squares (inflate by 4), slightly larger than the 6×6 circles
                // ShowSelectedPoint draws, which makes them easier to grab.
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTTOPLEFT;
                }
                pt = _pfLocation;
                pt.X += size.Width / 2;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTTOP;
                }
                pt = _pfLocation;
                pt.X += size.Width;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTTOPRIGHT;
                }
                pt = _pfLocation;
                pt.Y += size.Height / 2;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTLEFT;
                }
                pt = _pfLocation;
                pt.Y += size.Height;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTBOTTOMLEFT;
                }
                pt = _pfLocation;
                pt.X += size.Width / 2;
                pt.Y += size.Height;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTBOTTOM;
                }
                pt = _pfLocation;
                pt.X += size.Width;
                pt.Y += size.Height;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTBOTTOMRIGHT;
                }
                pt = _pfLocation;
                pt.X += size.Width;
                pt.Y += size.Height / 2;
                rt = new RectangleF(pt, new SizeF(0, 0));
                rt.Inflate(Penwid * 4, Penwid * 4);
                if (rt.Contains(point))
                {
                    return (int)HTFLAG.HTRIGHT;
                }
            }
            // Whole-bound test after the handles: a click inside the shape but off any handle is
            // reported as a move.
            rt = GetBound();
            if (rt.Contains(point))
            {
                return (int)HTFLAG.HTCAPTION;
            }
            return (int)HTFLAG.HTNONE;
        }
        /// <summary>
        /// Defers entirely to GBase; the shape's own path is not returned here.
        /// </summary>
        public override GraphicsPath GetGraphicsPath()
        {
            return base.GetGraphicsPath();
        }
    }
    #endregion

    #region GPolygon
    /// <summary>
    /// Polygon variant that reuses GFreeLine's drawing, dragging, sizing and hit testing and adds
    /// its own width field for bounds. GetBound is overridden, so inherited code calling GetBound
    /// uses _fLineWidth, while GetBoundF, LineWidth and SetBound are hidden rather than overridden,
    /// so inherited code calling them still uses w. GPolygon does not override Name, so it reports
    /// the same name as GFreeLine.
    /// </summary>
    [Serializable]
    public class GPolygon : GFreeLine
    {
        /// <summary>
        /// Used by this class's bound methods and LineWidth; Draw and LineProperty still work with
        /// the inherited w.
        /// </summary>
        protected float _fLineWidth = 1.0f;//宽度
        public GPolygon()
            : base()
        {
            _nID = ObjectIDs.Polygon;
        }
        /// <summary>
        /// Calls the base parameterless constructor first, so _nID is set to FreeLine and then
        /// replaced with Polygon. The location offset uses _fLineWidth, which is 1 at this point.
        /// </summary>
        public GPolygon(GraphicsPath gp)
        {
            _nID = ObjectIDs.Polygon;
            _mgpPath = new MyGraphicsPath2(gp);
            _pfLocation = gp.GetBounds().Location;
            _pfLocation.X -= _fLineWidth / 2;
            _pfLocation.Y -= _fLineWidth / 2;
        }
        /// <summary>
        /// Same scaling as GFreeLine.SetBound, but here GetBoundF resolves to this class's version,
        /// so the inflation uses _fLineWidth.
        /// </summary>
        public void SetBound(int withd, int height)
        {
            Size size = GetBound().Size;
            size.Width = withd;
            size.Height = height;
            SizeF bf = GetBoundF().Size;
            Matrix mt = new Matrix();
            mt.Scale(size.Width / bf.Width, size.Height / bf.Height);
            GraphicsPath gp = (GraphicsPath)_mgpPath.GPath.Clone();
            gp.Transform(mt);
            _mgpPath = new MyGraphicsPath2(gp);
        }
        /// <summary>
        /// Hides GFreeLine.LineWidth; callers holding a GFreeLine reference get w, callers holding
        /// a GPolygon reference get _fLineWidth.
        /// </summary>
        public float LineWidth
        {
            get
            {
                return _fLineWidth;
            }
            set
            {
                _fLineWidth = value;
            }
        }
        /// <summary>
        /// Same layout as GFreeLine.GetBoundF, inflated by _fLineWidth instead of w.
        /// </summary>
        protected RectangleF GetBoundF()
        {
            RectangleF rf = new RectangleF(_pfLocation, _mgpPath.GPath.GetBounds().Size);
            rf.Inflate(_fLineWidth, _fLineWidth);
            return rf;
        }
        /// <summary>
        /// Same rounding as GFreeLine.GetBound; being an override, it also feeds the inherited
        /// Center, handles, region, HitTest and EndSize.
        /// </summary>
        public override Rectangle GetBound()
        {
            RectangleF rf = GetBoundF();
            return new Rectangle((int)rf.X, (int)rf.Y, (int)(rf.Right - (int)rf.Left + 0.5f), 
                (int)(rf.Bottom - (int)rf.Top + 0.5f));
        }
        /// <summary>
        /// Compares the two arguments, not this instance, on location, Angle, dash style, color,
        /// this class's LineWidth and Name; the path and compound index are not compared.
        /// </summary>
        public bool MyEquals(GPolygon gpy, GPolygon gpy_b)
        {
            if (gpy.Location != gpy_b.Location || gpy.Angle != gpy_b.Angle ||
                gpy.DashStyle != gpy_b.DashStyle || gpy.LineColor != gpy_b.LineColor ||
                gpy.LineWidth != gpy_b.LineWidth || gpy.Name != gpy_b.Name)
            {
                return false;
            }
            return true;
        }
    }
    #endregion
}
