/*
 * Represents an ellipse shape as a top-left point plus a size, along with line color, width, dash
 * style, a compound-line index and a fill color. Draw paints the shape with GDI+, and when the
 * shape is selected it also paints eight handles on the bounding box. GetRgn and HitTest turn the
 * same geometry into regions: HitTest returns handle codes 1 to 8, 0 for the ellipse itself and -1
 * for a miss. During a mouse gesture, DrawDragging and DrawSizing paint temporary outlines using
 * the shared _bFirstMove flag, and EndDrag and EndSize commit the offsets and set the flag again.
 * OnReload rebuilds the compound-line arrays, which are not serialized.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace MyGraphics
{
    /// <summary>
    /// 此类封装椭圆类（实现继承自GBase）
    /// </summary>
    [Serializable] public class GEllipse : GBase
    {
        /// <summary>
        /// Each compound array lists band edges as fractions of the pen width, taken in start/end
        /// pairs. Array 1 gives two bands, 0 to 0.35 and 0.65 to 1. Array 4 gives three bands. This
        /// array is a single full-width band.
        /// </summary>
        [NonSerialized] private float[] _fCompoundArray_0 = new float[]{ 0.0f, 1.0f};
        [NonSerialized] private float[] _fCompoundArray_1 = new float[]{ 0.0f,      //LINE_STYLE_PS_00
                                                                         0.35f,
                                                                         0.65f,
                                                                         1.0f};
        [NonSerialized] private float[] _fCompoundArray_2 = new float[]{ 0.0f,      //LINE_STYLE_PS_01
                                                                         0.2f,
                                                                         0.4f,
                                                                         1.0f};
        [NonSerialized] private float[] _fCompoundArray_3 = new float[]{ 0.0f,      //LINE_STYLE_PS_10
                                                                         0.6f,
                                                                         0.8f,
                                                                         1.0f};
        [NonSerialized] private float[] _fCompoundArray_4 = new float[]{ 0.0f,      //LINE_STYLE_PS_11
                                                                         0.15f,
                                                                         0.35f,
                                                                         0.65f,
                                                                         0.85f,
                                                                         1.0f};

        /// <summary>
        /// The width is clamped to at least 1 by both LineWidth and LineProperty, so code reading
        /// it can assume a value of 1 or more.
        /// </summary>
        private float _fLineWidth = 1f;     //线宽
        private Color _colorLine = Color.Black;     //线色
        private Color _colorFill = Color.Transparent;     //填充色
        private DashStyle _dashStyle = DashStyle.Solid;   //虚实线
        /// <summary>
        /// Together with _sfSize this defines the bounding box in unscaled coordinates.
        /// DrawDragging and DrawSizing multiply by _fZoom, and EndDrag and EndSize add raw offsets.
        /// </summary>
        private PointF _pfTopLeft = new PointF(0f, 0f);    //矩形框顶点
        private SizeF _sfSize = new SizeF(10f, 10f);       //矩形框大小
        /// <summary>
        /// Draw reads this value: 1 to 4 pick _fCompoundArray_1 to _fCompoundArray_4, and 0 or any
        /// other value leaves the pen as a single band.
        /// </summary>
        private int _nCompoundArrayIndex = 0;       //复合线

        public GEllipse()
        {
            // Each new instance carries the ellipse type ID, including the instances created by
            // Copy.
            _nID = ObjectIDs.Ellipse;
        }
        public override string Name
        {
            get
            {
                return "椭圆类";
            }
        }
        public float LineWidth
        {
            get
            {
                return _fLineWidth;
            }
            set
            {
                // Values below 1, including 0 and negatives, become 1. For example, 0.5 is stored
                // as 1 and 2.5 is stored as 2.5.
                if (value < 1.0f)
                    _fLineWidth = 1f;
                else
                    _fLineWidth = value;
            }
        }
        public Color ForeColor
        {
            get
            {
                return _colorLine;
            }
            set
            {
                _colorLine = value;
            }
        }
        public Color FillColor
        {
            get
            {
                return _colorFill;
            }
            set
            {
                _colorFill = value;
            }
        }
        public override bool HasFillColor
        {
            get
            {
                return true;
            }
        }
        public DashStyle DashStyle
        {
            get
            {
                return _dashStyle;
            }
            set
            {
                _dashStyle = value;
            }
        }
        /// <summary>
        /// Position, X, Y, Size, Width and Height store what they are given without any checks, so
        /// a caller can set a negative size here. EndSize keeps sizes non-negative only for the
        /// handle cases it handles.
        /// </summary>
        public PointF Position
        {
            get
            {
                return _pfTopLeft;
            }
            set
            {
                _pfTopLeft = value;
            }
        }
        public float X
        {
            get
            {
                return _pfTopLeft.X;
            }
            set
            {
                _pfTopLeft.X = value;
            }
        }
        public float Y
        {
            get
            {
                return _pfTopLeft.Y;
            }
            set
            {
                _pfTopLeft.Y = value;
            }
        }
        public SizeF Size
        {
            get
            {
                return _sfSize;
            }
            set
            {
                _sfSize = value;
            }
        }
        public float Width
        {
            get
            {
                return _sfSize.Width;
            }
            set
            {
                _sfSize.Width = value;
            }
        }
        public float Height
        {
            get
            {
                return _sfSize.Height;
            }
            set
            {
                _sfSize.Height = value;
            }

        }
        public override Point Center
        {
            get
            {
                // Each sum is truncated toward zero by the int cast. For example, a box at (0,0)
                // of size 5 by 3 gives (2,1).
                return new Point((int)(_pfTopLeft.X + _sfSize.Width / 2f), (int)(_pfTopLeft.Y + _sfSize.Height / 2f));
            }
        }
        public override LineProperties LineProperty
        {
            get
            {
                // The getter always reports a line and no line cap, because an ellipse has no open
                // ends.
                return new LineProperties()
                {
                    _bHasLine = true,
                    _clrLine = _colorLine,
                    _dashStyle = _dashStyle,
                    _nCompoundArrayIndex = _nCompoundArrayIndex,
                    _fWidth = _fLineWidth,
                    _bHasCap = false
                };
            }
            set
            {
                // A width of 0 or less leaves the current width unchanged, and a width between 0
                // and 1 becomes 1. For example, 0.3 gives 1 and 4 gives 4.
                if (value._fWidth > 0.0F)
                {
                    if (value._fWidth < 1.0F)
                    {
                        _fLineWidth = 1;
                    }
                    else
                    {
                        _fLineWidth = value._fWidth;
                    }
                }
                // Color.Empty means "keep the current color". The dash style and compound index
                // below are copied without any check.
                if (value._clrLine != Color.Empty)
                {
                    _colorLine = value._clrLine;
                }
                _dashStyle = value._dashStyle;
                _nCompoundArrayIndex = value._nCompoundArrayIndex;
            }
        }
        /// <summary>
        /// Draws a rubber-band ellipse between two raw mouse points while a new shape is being
        /// created. The points are scaled by zoom and rounded by adding 0.5 before truncating. For
        /// example, (3,7) at zoom 1.5 becomes (5,11).
        /// </summary>
        public static void DrawPreview(Graphics g, Point ptFirst, Point ptSecond, float zoom)
        {
            if (zoom != 1.0F)
            {
                ptFirst.X = (int)((float)(ptFirst.X * zoom) + 0.5F);
                ptFirst.Y = (int)((float)(ptFirst.Y * zoom) + 0.5F);
                ptSecond.X = (int)((float)(ptSecond.X * zoom) + 0.5F);
                ptSecond.Y = (int)((float)(ptSecond.Y * zoom) + 0.5F);
            }
            WndAPI.Ellipse32(g, ptFirst, ptSecond, 2);
        }
        public override void Draw(Rectangle Rect, Graphics g)
        {
            // The shape is skipped when its hit region does not overlap the current clip, so
            // redrawing a small area leaves shapes outside it alone.
            Region rgn = g.Clip;
            rgn.Intersect(this.GetRgn());
            if (!rgn.IsEmpty(g))
            {
                Pen pen = new Pen(_colorLine, _fLineWidth);
                // The pen takes its compound bands from _nCompoundArrayIndex. After
                // deserialization these arrays exist only if OnReload has run.
                switch (_nCompoundArrayIndex)
                {
                    case 0:
                        break;
                    case 1:
                        pen.CompoundArray = _fCompoundArray_1;
                        break;
                    case 2:
                        pen.CompoundArray = _fCompoundArray_2;
                        break;
                    case 3:
                        pen.CompoundArray = _fCompoundArray_3;
                        break;
                    case 4:
                        pen.CompoundArray = _fCompoundArray_4;
                        break;
                }
                pen.DashStyle = _dashStyle;
                // ToSize truncates the size to whole numbers, so a width of 10.8 is drawn as 10.
                // GetEllipseRgn uses the same truncation, so the drawn shape and the hit region
                // match.
                RectangleF rc = new RectangleF(_pfTopLeft, _sfSize.ToSize());
                // The fill is painted before the border so the border stays on top. With
                // Transparent as the fill color, this paints nothing visible.
                g.FillEllipse(new SolidBrush(_colorFill), rc);


                // draw ellipse border
                g.DrawEllipse(pen, rc);
                if (IsSelected)
                {
                    ShowSelectedPoint(g);
                }
            }

        }
        /// <summary>
        /// Paints eight handles at the corners and edge midpoints of the bounding box. Each handle
        /// is a zero-size rectangle inflated by 3, giving a 6 by 6 circle centered on the point,
        /// with a white fill and a black outline. The positions match those tested in HitTest and
        /// GetSelectedPointRegion, where the squares are larger by one unit on each side.
        /// </summary>
        private void ShowSelectedPoint(Graphics g)
        {
            SizeF size = this.Size;
            PointF pt = _pfTopLeft;
            float r = 1.0f;
            RectangleF rcEllipse = RectangleF.Empty;
            Pen pen = new Pen(Brushes.Black, r);

            pt = _pfTopLeft;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r*3, r*3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.Y += size.Height / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width / 2f;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            pt.Y += size.Height / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 3, r * 3);
            g.FillEllipse(Brushes.White, rcEllipse);
            g.DrawEllipse(pen, rcEllipse);
        }
        /// <summary>
        /// Paints the outline of the box moved by (cx,cy) and by ptTopLeft, scaling by _fZoom after
        /// the offset. So ptTopLeft, cx and cy are in unscaled units. When _bFirstMove is set, the
        /// same outline is drawn a second time and the flag is cleared.
        /// </summary>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // For example, a box (10,10,20,20) with cx=5, cy=0 and ptTopLeft (0,0) at zoom 2
            // becomes (30,20,40,40), which is drawn between (30,20) and (70,60).
            RectangleF rc = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            rc.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            if (_fZoom != 1.0F)
            {
                rc.X *= _fZoom;
                rc.Y *= _fZoom;
                rc.Width *= _fZoom;
                rc.Height *= _fZoom;
            }
            WndAPI.Ellipse32(g, Point.Truncate(rc.Location), new Point((int)rc.Right, (int)rc.Bottom), 2);
            if (_bFirstMove)
            {
                WndAPI.Ellipse32(g, Point.Truncate(rc.Location), new Point((int)rc.Right, (int)rc.Bottom), 2);
                _bFirstMove = false;
            }
        }
        /// <summary>
        /// Paints the outline of the box as it would look after resizing by (cx,cy) with handle
        /// nHitTest, using the same handle codes as HitTest. pt holds the corners top-left,
        /// top-right, bottom-right and bottom-left, but only pt[0] and pt[2] reach the drawing
        /// call.
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
        {
            RectangleF rc = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            rc.Offset(ptTopLeft.X, ptTopLeft.Y);
            PointF[] pt = new PointF[4];
            pt[0].X = rc.Left; pt[0].Y = rc.Top;
            pt[1].X = rc.Right; pt[1].Y = rc.Top;
            pt[2].X = rc.Right; pt[2].Y = rc.Bottom;
            pt[3].X = rc.Left; pt[3].Y = rc.Bottom;

            // For corner handles 1 to 4, the dragged corner moves by (cx,cy). When key equals
            // Keys.ShiftKey, the opposite corner moves by (-cx,-cy), so the box resizes about its
            // center. Handles 5 to 8 move one edge and ignore the key. For example, box
            // (0,0,10,10) with handle 3 and offset (5,-2) gives corners (0,0) and (15,8).
            switch (nHitTest)
            {
                case 1:
                    {
                        pt[0].X = rc.Left + cx;
                        pt[0].Y = rc.Top + cy;
                        pt[1].Y = rc.Top + cy;
                        pt[3].X = rc.Left + cx;

                        if (key == Keys.ShiftKey)
                        {
                            pt[2].X = rc.Right - cx;
                            pt[2].Y = rc.Bottom - cy;
                            pt[1].X = rc.Right - cx;
                            pt[3].Y = rc.Bottom - cy;
                        }
                    }
                    break;
                case 2:
                    {
                        pt[0].Y = rc.Top + cy;
                        pt[1].X = rc.Right + cx;
                        pt[1].Y = rc.Top + cy;
                        pt[2].X = rc.Right + cx;

                        if (key == Keys.ShiftKey)
                        {
                            pt[0].X = rc.Left - cx;
                            pt[3].X = rc.Left - cx;
                            pt[3].Y = rc.Bottom - cy;
                            pt[2].Y = rc.Bottom - cy;
                        }
                    }
                    break;
                case 3:
                    {
                        pt[1].X = rc.Right + cx;
                        pt[2].X = rc.Right + cx;
                        pt[2].Y = rc.Bottom + cy;
                        pt[3].Y = rc.Bottom + cy;

                        if (key == Keys.ShiftKey)
                        {
                            pt[1].Y = rc.Top - cy;
                            pt[0].X = rc.Left - cx;
                            pt[0].Y = rc.Top - cy;
                            pt[3].X = rc.Left - cx;
                        }
                    }
                    break;
                case 4:
                    {
                        pt[0].X = rc.Left + cx;
                        pt[3].X = rc.Left + cx;
                        pt[3].Y = rc.Bottom + cy;
                        pt[2].Y = rc.Bottom + cy;

                        if (key == Keys.ShiftKey)
                        {
                            pt[0].Y = rc.Top - cy;
                            pt[1].X = rc.Right - cx;
                            pt[1].Y = rc.Top - cy;
                            pt[2].X = rc.Right - cx;
                        }
                    }
                    break;
                case 5:
                    {
                        pt[0].Y = rc.Top + cy;
                        pt[1].Y = rc.Top + cy;
                    }
                    break;
                case 6:
                    {
                        pt[1].X = rc.Right + cx;
                        pt[2].X = rc.Right + cx;
                    }
                    break;
                case 7:
                    {
                        pt[2].Y = rc.Bottom + cy;
                        pt[3].Y = rc.Bottom + cy;
                    }
                    break;
                case 8:
                    {
                        pt[0].X = rc.Left + cx;
                        pt[3].X = rc.Left + cx;
                    }
                    break;
            }

            // Zoom is applied only after the handle offsets, so cx and cy are in unscaled units,
            // the same as in EndSize.
            for (int i = 0; i < pt.Length; i++)
            {
                pt[i].X *= _fZoom;
                pt[i].Y *= _fZoom;
            }

            // This uses raw GDI on the device context. R2_NOTXORPEN combines the dotted pen with
            // the pixels underneath, and drawing the same ellipse again with it restores those
            // pixels. TRANSPARENT keeps the gaps in the dotted line from being filled with the
            // background color.
            IntPtr hdc = g.GetHdc();
            IntPtr hPen = WndAPI.CreatePen(PenType.PS_DOT, 1, WndAPI.RGB(0,0,0));
            IntPtr hOldPen = IntPtr.Zero;
            int nOldR2Mode = WndAPI.SetROP2(hdc, (int)BinaryRasterOperation.R2_NOTXORPEN);
            int nOldMode = WndAPI.SetBkMode(hdc, (int)BackgroundType.TRANSPARENT);
            hOldPen = WndAPI.SelectObject(hdc, hPen);
            // The Win32 Ellipse call takes the bounding-box corners in device coordinates, so
            // float corners are truncated here.
            WndAPI.Ellipse(hdc, (int)pt[0].X, (int)pt[0].Y, (int)pt[2].X, (int)pt[2].Y);
            if (_bFirstMove)
            {
                WndAPI.Ellipse(hdc, (int)pt[0].X, (int)pt[0].Y, (int)pt[2].X, (int)pt[2].Y);
                _bFirstMove = false;
            }
            // The raster mode, background mode and old pen are restored before ReleaseHdc, and the
            // pen is deleted only after it has been deselected. Win32 requires this order for GDI
            // objects that are selected into a device context.
            WndAPI.SetROP2(hdc, nOldR2Mode);
            WndAPI.SetBkMode(hdc, nOldMode);
            WndAPI.SelectObject(hdc, hOldPen);
            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hPen);
            GC.Collect();
        }

        /// <summary>
        /// Builds a hit region from the truncated bounding box. The outer ellipse grows by half the
        /// line width plus fAdditional. For a Transparent fill, an inner ellipse shrunk by the full
        /// line width plus fAdditional is cut out, leaving a ring. For example, a box (0,0,100,50)
        /// with width 2 and fAdditional 1 gives an outer ellipse at (-2,-2,104,54) and a hole at
        /// (3,3,94,44).
        /// </summary>
        private Region GetEllipseRgn(float fLineWidth, float fAdditional)
        {
            RectangleF rcThis = new RectangleF(_pfTopLeft, _sfSize.ToSize());
            rcThis.Inflate(fLineWidth / 2f + fAdditional, fLineWidth / 2f + fAdditional);
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(rcThis);
            gp.CloseFigure();
            Region rgn = new Region(gp);
            if (_colorFill == Color.Transparent)
            {
                rcThis = new RectangleF(_pfTopLeft, _sfSize.ToSize());
                rcThis.Inflate(-(fLineWidth + fAdditional), -(fLineWidth + fAdditional));
                GraphicsPath gpExt = new GraphicsPath();
                gpExt.AddEllipse(rcThis);
                gpExt.CloseFigure();
                rgn.Exclude(gpExt);
            }
            return rgn;
        }
        /// <summary>
        /// Builds the handle hit area as the union of eight squares of size 8 by 8, each centered
        /// on a handle point. These are one unit larger on each side than the 6 by 6 circles that
        /// ShowSelectedPoint draws. The region starts empty, so unions only add to it.
        /// </summary>
        private Region GetSelectedPointRegion()
        {
            Region rgn = new Region(Rectangle.Empty);
            SizeF size = this.Size;
            PointF pt = _pfTopLeft;
            float r = 1.0f;
            RectangleF rcEllipse = RectangleF.Empty;
            pt = _pfTopLeft;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.Y += size.Height / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width / 2f;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            pt.Y += size.Height;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            pt = _pfTopLeft;
            pt.X += size.Width;
            pt.Y += size.Height / 2f;
            rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
            rcEllipse.Inflate(r * 4, r * 4);
            rgn.Union(rcEllipse);

            return rgn;
        }
        

        #region "Move and Size methods"

        /// <summary>
        /// Uses a margin of 1 around the stroke. Handle squares are added only while the shape is
        /// selected, so handles count as hits only when they are visible.
        /// </summary>
        public override Region GetRgn()
        {
            Region rgn = GetEllipseRgn(_fLineWidth, 1);
            if (IsSelected)
                rgn.Union(GetSelectedPointRegion());
            return rgn;
        }
        /// <summary>
        /// Delegates to the base class PointInRgn with the same region that Draw uses for its clip
        /// test.
        /// </summary>
        public override bool PtInRgn(Point point)
        {
            return this.PointInRgn(GetRgn(), point);
        }

        /// <summary>
        /// 上层类调用HitTest判断当前鼠标位于GEllipse类的哪个操作块内，将判断值返回
        /// </summary>
        /// <param name="point">鼠标位置</param>
        /// <returns></returns>
        public override int HitTest(Point point)
        {
            // Handles are tested in this order: top-left 1, top-middle 5, top-right 2, middle-left
            // 8, bottom-left 4, bottom-middle 7, bottom-right 3, middle-right 6. The first match
            // wins, which matters when the handles overlap on a very small ellipse. These codes
            // are the nHitTest values that DrawSizing and EndSize expect.
            Region rgn = GetRgn();
            if (IsSelected)
            {
                SizeF size = this.Size;
                PointF pt = _pfTopLeft;
                float r = 1.0f;
                RectangleF rcEllipse = RectangleF.Empty;
                pt = _pfTopLeft;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 1;

                pt = _pfTopLeft;
                pt.X += size.Width / 2f;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 5;

                pt = _pfTopLeft;
                pt.X += size.Width;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 2;

                pt = _pfTopLeft;
                pt.Y += size.Height / 2f;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 8;

                pt = _pfTopLeft;
                pt.Y += size.Height;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 4;

                pt = _pfTopLeft;
                pt.X += size.Width / 2f;
                pt.Y += size.Height;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 7;

                pt = _pfTopLeft;
                pt.X += size.Width;
                pt.Y += size.Height;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 3;

                pt = _pfTopLeft;
                pt.X += size.Width;
                pt.Y += size.Height / 2f;
                rcEllipse = new RectangleF(pt, new SizeF(0f, 0f));
                rcEllipse.Inflate(r * 4, r * 4);
                if (rcEllipse.Contains(point))
                    return 6;
            }
            // A point on the ring, or inside a filled ellipse, returns 0, which means move the
            // whole shape. Anything else returns -1.
            if (PointInRgn(GetEllipseRgn(this._fLineWidth, 1.0F), point))
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Commits a drag by adding the offset to the stored position. _bFirstMove is set again so
        /// the next gesture's first preview draws its double outline.
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {
            _pfTopLeft.X += cx;
            _pfTopLeft.Y += cy;
            _bFirstMove = true;
        }
        /// <summary>
        /// Applies a finished resize using the handle codes from HitTest. When a left or top edge
        /// is dragged past the opposite edge, or a right or bottom edge is dragged past the left or
        /// top, the box flips instead of getting a negative size. For example, width 10 with handle
        /// 8 and cx=15 moves X by 10 and sets the width to 5. Code 0 and unknown codes change
        /// nothing.
        /// </summary>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            RectangleF rcOld = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            switch (nHitTest)
            {
                case 0:
                    break;
                case 1:
                    {
                        if (cx <= _sfSize.Width)
                        {
                            _pfTopLeft.X += cx;
                            _sfSize.Width -= cx;
                        }
                        else
                        {
                            _pfTopLeft.X += _sfSize.Width;
                            _sfSize.Width = cx - _sfSize.Width;
                        }
                        if (cy <= _sfSize.Height)
                        {
                            _pfTopLeft.Y += cy;
                            _sfSize.Height -= cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += _sfSize.Height;
                            _sfSize.Height = cy - _sfSize.Height;
                        }
                    }
                    break;
                case 2:
                    {
                        // Dragging the right edge: the box flips when cx is less than minus the
                        // width. For example, width 10 with cx=-14 moves X by -4 and sets the
                        // width to 4, so the new box spans the old left edge minus 4 up to the old
                        // left edge.
                        if (cx >= -_sfSize.Width)
                        {
                            _sfSize.Width += cx;
                        }
                        else
                        {
                            _pfTopLeft.X += cx + _sfSize.Width;
                            _sfSize.Width = Math.Abs(cx + _sfSize.Width);
                        }
                        if (cy <= _sfSize.Height)
                        {
                            _pfTopLeft.Y += cy;
                            _sfSize.Height -= cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += _sfSize.Height;
                            _sfSize.Height = cy - _sfSize.Height;
                        }
                    }
                    break;
                case 3:
                    {
                        if (cx >= -_sfSize.Width)
                        {
                            _sfSize.Width += cx;
                        }
                        else
                        {
                            _pfTopLeft.X += cx + _sfSize.Width;
                            _sfSize.Width = Math.Abs(cx + _sfSize.Width);
                        }
                        if (cy >= -_sfSize.Height)
                        {
                            _sfSize.Height += cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += cy + _sfSize.Height;
                            _sfSize.Height = Math.Abs(cy + _sfSize.Height);
                        }
                    }
                    break;
                case 4:
                    {
                        if (cx <= _sfSize.Width)
                        {
                            _pfTopLeft.X += cx;
                            _sfSize.Width -= cx;
                        }
                        else
                        {
                            _pfTopLeft.X += _sfSize.Width;
                            _sfSize.Width = cx - _sfSize.Width;
                        }
                        if (cy >= -_sfSize.Height)
                        {
                            _sfSize.Height += cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += cy + _sfSize.Height;
                            _sfSize.Height = Math.Abs(cy + _sfSize.Height);
                        }
                    }
                    break;
                case 5:
                    {
                        if (cy <= _sfSize.Height)
                        {
                            _pfTopLeft.Y += cy;
                            _sfSize.Height -= cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += _sfSize.Height;
                            _sfSize.Height = cy - _sfSize.Height;
                        }
                    }
                    break;
                case 6:
                    {
                        if (cx >= -_sfSize.Width)
                        {
                            _sfSize.Width += cx;
                        }
                        else
                        {
                            _pfTopLeft.X += cx + _sfSize.Width;
                            _sfSize.Width = Math.Abs(cx + _sfSize.Width);
                        }
                    }
                    break;
                case 7:
                    {
                        if (cy >= -_sfSize.Height)
                        {
                            _sfSize.Height += cy;
                        }
                        else
                        {
                            _pfTopLeft.Y += cy + _sfSize.Height;
                            _sfSize.Height = Math.Abs(cy + _sfSize.Height);
                        }
                    }
                    break;
                case 8:
                    {
                        if (cx <= _sfSize.Width)
                        {
                            _pfTopLeft.X += cx;
                            _sfSize.Width -= cx;
                        }
                        else
                        {
                            _pfTopLeft.X += _sfSize.Width;
                            _sfSize.Width = cx - _sfSize.Width;
                        }
                    }
                    break;
            }
            // With Shift, the result of the switch above is discarded and recomputed from rcOld,
            // with the opposite corner mirrored. For example, rect (0,0,10,10) with handle 1 and
            // offset (3,2) gives corners (3,2) and (7,8), so the position is (3,2) and the size is
            // 4 by 6. Handles 5 to 8 keep the result of the switch.
            if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
            {
                PointF[] pt = new PointF[4];
                pt[0].X = rcOld.Left; pt[0].Y = rcOld.Top;
                pt[1].X = rcOld.Right; pt[1].Y = rcOld.Top;
                pt[2].X = rcOld.Right; pt[2].Y = rcOld.Bottom;
                pt[3].X = rcOld.Left; pt[3].Y = rcOld.Bottom;
                switch (nHitTest)
                {
                    case 1:
                        {
                            pt[0].X = rcOld.Left + cx;
                            pt[0].Y = rcOld.Top + cy;
                            pt[1].Y = rcOld.Top + cy;
                            pt[3].X = rcOld.Left + cx;

                            if (key == Keys.ShiftKey)
                            {
                                pt[2].X = rcOld.Right - cx;
                                pt[2].Y = rcOld.Bottom - cy;
                                pt[1].X = rcOld.Right - cx;
                                pt[3].Y = rcOld.Bottom - cy;
                            }
                        }
                        break;
                    case 2:
                        {
                            pt[0].Y = rcOld.Top + cy;
                            pt[1].X = rcOld.Right + cx;
                            pt[1].Y = rcOld.Top + cy;
                            pt[2].X = rcOld.Right + cx;

                            if (key == Keys.ShiftKey)
                            {
                                pt[0].X = rcOld.Left - cx;
                                pt[3].X = rcOld.Left - cx;
                                pt[3].Y = rcOld.Bottom - cy;
                                pt[2].Y = rcOld.Bottom - cy;
                            }
                        }
                        break;
                    case 3:
                        {
                            pt[1].X = rcOld.Right + cx;
                            pt[2].X = rcOld.Right + cx;
                            pt[2].Y = rcOld.Bottom + cy;
                            pt[3].Y = rcOld.Bottom + cy;

                            if (key == Keys.ShiftKey)
                            {
                                pt[1].Y = rcOld.Top - cy;
                                pt[0].X = rcOld.Left - cx;
                                pt[0].Y = rcOld.Top - cy;
                                pt[3].X = rcOld.Left - cx;
                            }
                        }
                        break;
                    case 4:
                        {
                            pt[0].X = rcOld.Left + cx;
                            pt[3].X = rcOld.Left + cx;
                            pt[3].Y = rcOld.Bottom + cy;
                            pt[2].Y = rcOld.Bottom + cy;

                            if (key == Keys.ShiftKey)
                            {
                                pt[0].Y = rcOld.Top - cy;
                                pt[1].X = rcOld.Right - cx;
                                pt[1].Y = rcOld.Top - cy;
                                pt[2].X = rcOld.Right - cx;
                            }
                        }
                        break;
                }
                // The new top-left is the smallest x and y among the four mirrored corners, and
                // the size is the distance between corners, so a mirror that passes through the
                // center still gives a non-negative size.
                _pfTopLeft = pt[0];
                foreach (PointF p in pt)
                {
                    _pfTopLeft.X = Math.Min(_pfTopLeft.X, p.X);
                    _pfTopLeft.Y = Math.Min(_pfTopLeft.Y, p.Y);
                }
                _sfSize.Width = Math.Abs(pt[0].X - pt[1].X);
                _sfSize.Height = Math.Abs(pt[0].Y - pt[3].Y);
            }

            // Set for every code, so the next drag or resize starts with the double-draw outline
            // behavior.
            _bFirstMove = true;
        }
        #endregion
        public override Color GetFillColor()
        {
            return _colorFill;
        }
        /// <summary>
        /// Color.Empty is ignored and keeps the current fill. Transparent is accepted, and it also
        /// makes GetEllipseRgn hollow.
        /// </summary>
        public override void SetFillColor(Color c)
        {
            if (c != Color.Empty)
                _colorFill = c;
        }


        #region "copy function"
        //copy函数
        /// <summary>
        /// 拷贝函数
        /// </summary>
        /// <returns>返回一个拷贝之后的对象</returns>
        public override GBase Copy()
        {
            // The copy is built from scratch, so it gets the default compound arrays and ID from
            // the constructor. The style, angle and geometry are then copied, and PointF and SizeF
            // are structs, so they are copied by value. The copy always starts unselected.
            GEllipse g = new GEllipse();
            g._bSelected = false;
            g._colorFill = this._colorFill;
            g._colorLine = this._colorLine;
            g._dashStyle = this._dashStyle;
            g._nCompoundArrayIndex = this._nCompoundArrayIndex;
            g._fAngle = this._fAngle;
            g._fLineWidth = this._fLineWidth;
            g._pfTopLeft = this._pfTopLeft;
            g._sfSize = this._sfSize;
            return g;
        }

        /// <summary>
        /// 判断两GEllipse类的对象是否属性值相等。
        /// </summary>
        /// <param name="ge">GEllipse类的对象</param>
        /// <param name="ge_b">另一个GEllipse类的对象</param>
        /// <returns>属性值相等，返回真，否则返回假。</returns>
        public bool MyEquals(GEllipse ge, GEllipse ge_b)
        {
            // Compares the two arguments and never the instance it is called on. Color equality in
            // System.Drawing also compares how a color was named, so Color.Red and
            // Color.FromArgb(255,0,0) count as different.
            if (ge.FillColor != ge_b.FillColor ||
                    ge.ForeColor != ge_b.ForeColor ||
                    ge.DashStyle != ge_b.DashStyle ||
                    ge.Angle != ge_b.Angle ||
                    (ge.LineWidth != ge_b.LineWidth) ||
                    (ge.Position != ge_b.Position) ||
                    (ge.Size != ge_b.Size))
                return false;
            return true;
        }
        #endregion
        public override Rectangle GetBound()
        {
            // Half the line width is rounded up to a whole margin on each side, with one more unit
            // added to the width and height. For example, width 3 gives LW=2, so a box
            // (10,10,20,10) yields (8,8,25,15).
            int LW = (int)(_fLineWidth / 2f + 0.5f);
            Rectangle rg = new Rectangle((int)(this._pfTopLeft.X - LW), (int)(this._pfTopLeft.Y - LW),
                (int)(this._sfSize.Width + LW * 2 + 1f), (int)(this._sfSize.Height + LW * 2 + 1f));

            return rg;
        }
        /// <summary>
        /// Fields marked NonSerialized come back null after binary deserialization because field
        /// initializers don't run then. This reassigns the arrays so that Draw can give compound
        /// indexes 1 to 4 a valid CompoundArray.
        /// </summary>
        public override void OnReload()
        {
            _fCompoundArray_0 = new float[] { 0.0f, 1.0f };

            _fCompoundArray_1 = new float[]{ 0.0f,      //LINE_STYLE_PS_00
                                            0.35f,
                                            0.65f,
                                            1.0f};
            _fCompoundArray_2 = new float[]{ 0.0f,      //LINE_STYLE_PS_01
                                            0.2f,
                                            0.4f,
                                            1.0f};
            _fCompoundArray_3 = new float[]{ 0.0f,      //LINE_STYLE_PS_10
                                            0.6f,
                                            0.8f,
                                            1.0f};
            _fCompoundArray_4 = new float[]{ 0.0f,      //LINE_STYLE_PS_11
                                            0.15f,
                                            0.35f,
                                            0.65f,
                                            0.85f,
                                            1.0f};
        }
        /// <summary>
        /// The path holds two ellipses, one grown and one shrunk by the full line width.
        /// GraphicsPath's default Alternate fill mode treats the area between them as inside. This
        /// method uses the float size without the truncation that GetEllipseRgn applies.
        /// </summary>
        public override GraphicsPath GetGraphicsPath()
        {
            RectangleF rcThis = new RectangleF(_pfTopLeft, _sfSize);
            rcThis.Inflate(_fLineWidth, _fLineWidth);
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(rcThis);
            rcThis = new RectangleF(_pfTopLeft, _sfSize);
            rcThis.Inflate(-_fLineWidth, -_fLineWidth);
            gp.AddEllipse(rcThis);
            return gp;
        }
    }
}
