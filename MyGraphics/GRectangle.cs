/*
 * Models an axis-aligned rectangle shape that can be serialized. It keeps a top-left point and
 * size in unscaled units, together with line width, line and fill colors, dash style and a
 * compound-line choice, and paints itself with GDI+ in Draw. Hit testing builds regions from the
 * border band, or from the whole area when filled, plus eight handle spots while selected. HitTest
 * returns -1, 0 or a handle code 1–8, and DrawSizing and EndSize take the same codes. Moves and
 * resizes show outline previews first and are committed by EndDrag or EndSize, which both set
 * _bFirstMove again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
    [Serializable()]
    public class GRectangle : GBase
    {
        /// <summary>
        /// Stroke width; the LineWidth and LineProperty setters never store less than 1.
        /// </summary>
        private float _fLineWidth = 1;
        private Color _colorLine = Color.Black;
        /// <summary>
        /// Only a value equal to Color.Transparent counts as unfilled: GetBaseRgn then hollows out
        /// the interior so clicks inside miss the shape.
        /// </summary>
        private Color _colorFill = Color.Transparent;
        private DashStyle _dashStyle;

        /// <summary>
        /// Selects the compound array Draw gives the pen: 1 to 4 pick the arrays below, while 0 or
        /// any other value keeps one solid stroke.
        /// </summary>
        private int _nCompoundArrayIndex = 0;
        /// <summary>
        /// Compound arrays give, as fractions of the pen width, where each parallel strip starts
        /// and ends; this one is a single full-width strip. Being [NonSerialized], these fields
        /// stay null after binary deserialization, because field initializers do not run then,
        /// until OnReload builds them again.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_0 = new float[] { 0.0f, 1.0f };
        /// <summary>
        /// Two equal strips, 0–35% and 65–100% of the width, a double line.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_1 = new float[] { 0.0f, 0.35f, 0.65f, 1.0f };
        /// <summary>
        /// A thin strip at 0–20% and a wide one at 40–100%.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_2 = new float[] { 0.0f, 0.2f, 0.4f, 1.0f };
        /// <summary>
        /// A wide strip at 0–60% and a thin one at 80–100%.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_3 = new float[] { 0.0f, 0.6f, 0.8f, 1.0f };
        /// <summary>
        /// Three strips: 0–15%, 35–65% and 85–100%.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_4 = new float[] { 0.0f, 0.15f, 0.35f, 0.65f, 0.85f, 1.0f }; 

        /// <summary>
        /// Top-left corner and size in unscaled units; the dragging and sizing previews multiply
        /// them by _fZoom, while Draw uses them as stored. The default is a 10 by 10 square at the
        /// origin.
        /// </summary>
        PointF _pfTopLeft = new PointF(0, 0);
        SizeF _sfSize = new SizeF(10, 10);

        /// <summary>
        /// Copy creates its result through this constructor, so the copy gets the same _nID.
        /// </summary>
        public GRectangle() { _nID = ObjectIDs.Rectangle; }
        public string Name
        {
            get { return "GRectangle Class"; }
        }

        public float LineWidth
        {
            get { return _fLineWidth; }
            set 
            {
                // Values below 1 become 1, e.g. 0.3 or -2 store 1, while 2.5 is kept.
                if (value < 1)
                    _fLineWidth = 1;
                else
                    _fLineWidth = value;
            }
        }

        public Color ForeColor
        {
            get { return _colorLine; }
            set { _colorLine = value; }
        }

        public Color FillColor
        {
            get { return _colorFill; }
            set { _colorFill = value; }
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
            get { return _dashStyle; }
            set { _dashStyle = value; }
        }

        public PointF Position
        {
            get { return _pfTopLeft; }
            set { _pfTopLeft = value; }
        }

        public float X
        {
            get { return _pfTopLeft.X; }
            set { _pfTopLeft.X = value; }
        }

        public float Y
        {
            get { return _pfTopLeft.Y; }
            set { _pfTopLeft.Y = value; }
        }

        public SizeF Size 
        {
            get { return _sfSize; }
            set { _sfSize = value; }
        }

        public float Width 
        {
            get { return _sfSize.Width; }
            set { _sfSize.Width = value; }
        }

        public float Height
        {
            get { return _sfSize.Height; }
            set { _sfSize.Height = value; }
        }

        /// <summary>
        /// Center truncates to int: top-left (10, 20) with size 15 by 9 gives 17.5 and 24.5,
        /// returned as (17, 24).
        /// </summary>
        public override Point Center
        {
            get
            {
                return new Point( (int)(_pfTopLeft.X + _sfSize.Width / 2),
                                  (int)(_pfTopLeft.Y + _sfSize.Height / 2));
            }
        }

        public override LineProperties LineProperty
        {
            set
            {
                // A width of 0 or less leaves the current width alone; a width between 0 and 1 is
                // raised to 1. An empty line color is also ignored, but dash style and compound
                // index are always copied.
                if (value._fWidth > 0)
                {
                    if (value._fWidth < 1)
                        _fLineWidth = 1;
                    else
                        _fLineWidth = value._fWidth;
                }
                if (value._clrLine != Color.Empty)
                    _colorLine = value._clrLine;
                this._dashStyle = value._dashStyle;
                _nCompoundArrayIndex = value._nCompoundArrayIndex;
            }
            get
            {
                // Reports a present line without caps, carrying the current color, dash style,
                // compound index and width in the form the setter accepts.
                LineProperties p = new LineProperties();
                p._bHasLine         = true;
                p._clrLine          = _colorLine;
                p._dashStyle        = this._dashStyle;
                p._nCompoundArrayIndex = _nCompoundArrayIndex;
                p._fWidth           = this._fLineWidth;
                p._bHasCap          = false;
                return p;
            }
        }

        /// <summary>
        /// Scales both corners by zoom with rounding before drawing, e.g. 3 at zoom 1.5 gives 4.5 +
        /// 0.5 = 5. The cast truncates toward zero, so for negative coordinates the +0.5 does not
        /// round to nearest. A zoom of exactly 1 skips the scaling.
        /// </summary>
        static public void DrawPreview(Graphics g, Point ptFirst, Point ptSecond, float zoom)
        {
            if (zoom != 1)
            {
                ptFirst.X = (int)(ptFirst.X * zoom + 0.5f);
                ptFirst.Y = (int)(ptFirst.Y * zoom + 0.5f);
                ptSecond.X = (int)(ptSecond.X * zoom + 0.5f);
                ptSecond.Y = (int)(ptSecond.Y * zoom + 0.5f);
            }
            WndAPI.Rectangle32(g, ptFirst, ptSecond, 2);
        }

        public override void Draw(Rectangle Rect, Graphics g)
        {
            // Graphics.Clip returns a copy, so intersecting it with this shape's region leaves g's
            // own clip unchanged; an empty result means the shape lies outside the area being
            // painted and nothing is drawn.
            Region regionOld = g.Clip;
            regionOld.Intersect(this.GetRgn());
            if (!regionOld.IsEmpty(g))
            {
                Pen pen = new Pen(_colorLine, _fLineWidth);

                if (_nCompoundArrayIndex == 0)
                { }
                else if (_nCompoundArrayIndex == 1)
                    pen.CompoundArray = _fCompoundArray_1;
                else if (_nCompoundArrayIndex == 2)
                    pen.CompoundArray = _fCompoundArray_2;
                else if (_nCompoundArrayIndex == 3)
                    pen.CompoundArray = _fCompoundArray_3;
                else if (_nCompoundArrayIndex == 4)
                    pen.CompoundArray = _fCompoundArray_4;

                pen.DashStyle = _dashStyle;

                // Position and size are truncated to whole units: top-left (10.7, 5.2) with size
                // 20.9 by 8.6 paints at (10, 5) with size 20 by 8.
                Rectangle rect = new Rectangle( Point.Truncate( this._pfTopLeft), this._sfSize.ToSize());
                // The fill goes first so the outline, centered on the rectangle edge, is painted
                // over it.
                g.FillRectangle
                (
                    new SolidBrush( _colorFill),
                    rect
                );
                g.DrawRectangle
                (
                    pen,
                     rect
                );

                if (IsSelected)
                {
                    ShowSelectedPoint(g);
                }
            }
        }

        /// <summary>
        /// Draws eight handles, at the four corners and at the midpoint of each edge, as white
        /// circles with a one-unit black rim, at the same spots HitTest checks.
        /// </summary>
        private void ShowSelectedPoint(Graphics g)
        {
            SizeF size = this.Size;
            PointF ptTopLeft = this._pfTopLeft;
            float fLineWidth = 1;
            RectangleF rect = RectangleF.Empty;
            Pen pen = new Pen(Brushes.Black, fLineWidth);

            //左上
            ptTopLeft = _pfTopLeft;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            // Inflating a zero-size rectangle by 3 centers a 6 by 6 box on the point, so each
            // handle has radius 3; HitTest uses a larger 8 by 8 box around the same point.
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //上
            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //右上
            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //左
            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += size.Height / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //左下
            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += (size.Height);
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //下
            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //右下
            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            //右
            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += (size.Height / 2);
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(fLineWidth * 3, fLineWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);
        }

        /// <summary>
        /// Builds the clickable area around the border: the rectangle grown by fWidth + fAdditional
        /// on every side, minus, when the fill is transparent, the rectangle shrunk by the same
        /// amount. With top-left (0, 0), size 100 by 50, width 1 and extra 2 the outer box is (-3,
        /// -3, 106, 56) and the hole (3, 3, 94, 44), a 6-unit band centered on the edge.
        /// </summary>
        private Region GetBaseRgn(PointF ptTopLeft, SizeF size, float fWidth, float fAdditional)
        {
            RectangleF r = new RectangleF(ptTopLeft, size);
            r.Inflate(fWidth + fAdditional, fWidth + fAdditional);

            Region rgn = new Region(r);
            if (_colorFill == Color.Transparent)
            {
                r = new RectangleF(ptTopLeft, size);
                r.Inflate(-(fWidth + fAdditional), -(fWidth + fAdditional));

                rgn.Exclude(r);
            }
            return rgn;
        }

        /// <summary>
        /// Builds a frame of four 8-unit-wide strips, one along each edge, each reaching 4 units
        /// past both corners; GetRgn adds it while selected so the handles and the border between
        /// them count as part of the shape.
        /// </summary>
        Region GetSelectedPointRegion()
        {
            Region rgnNodes = new Region( Rectangle.Empty);

            float fLen = 8;
            float fTest = fLen / 2;

            // For top-left (0, 0) and size 100 by 50, the top strip is (-4, -4, 108, 8) and the
            // left strip is (-4, -4, 8, 58).
            RectangleF rect = new RectangleF( _pfTopLeft.X - fTest, _pfTopLeft.Y - fTest, _sfSize.Width + fLen, fLen);
            rgnNodes.Union(rect);

            rect = new RectangleF(_pfTopLeft.X - fTest, _pfTopLeft.Y - fTest, fLen, _sfSize.Height + fLen);
            rgnNodes.Union(rect);

            rect = new RectangleF( _pfTopLeft.X + _sfSize.Width - fTest, _pfTopLeft.Y - fTest, fLen, _sfSize.Height + fLen);
            rgnNodes.Union(rect);

            rect = new RectangleF( _pfTopLeft.X - fTest, _pfTopLeft.Y + _sfSize.Height - fTest, _sfSize.Width + fLen, fLen);
            rgnNodes.Union(rect);
            
            return rgnNodes;
        }

        /// <summary>
        /// Returns four 15 by 15 squares, each just outside a corner and pushed out a further half
        /// line width; HitTest adds them only to its first containment test.
        /// </summary>
        Region GetRotateControlPointsRgn()
        {
            Region rgnNodes = new Region(Rectangle.Empty);

            // With top-left (0, 0) and line width 2, the top-left square spans (-16, -16) to (-1,
            // -1).
            RectangleF rect 
                = new RectangleF( _pfTopLeft.X - _fLineWidth / 2 - 15, _pfTopLeft.Y - _fLineWidth / 2 - 15, 15, 15);
            Region r1 = new Region(rect);

            rect
                = new RectangleF(_pfTopLeft.X + _sfSize.Width + _fLineWidth / 2, _pfTopLeft.Y - _fLineWidth / 2 - 15, 15, 15);
            r1.Union(rect);


            rect  
                = new RectangleF(_pfTopLeft.X + _sfSize.Width + _fLineWidth / 2, _pfTopLeft.Y + _sfSize.Height + _fLineWidth / 2, 15, 15);
            r1.Union(rect);


            rect = new RectangleF(_pfTopLeft.X - _fLineWidth / 2 - 15, _pfTopLeft.Y + _sfSize.Height + _fLineWidth / 2, 15, 15);
            r1.Union(rect);

            return r1;
        }

        /// <summary>
        /// The region used for painting and PtInRgn: the base band with a 2-unit margin, plus the
        /// handle frame while IsSelected holds, so Draw's clip test covers the handles too.
        /// </summary>
        public override Region GetRgn()
        {
            Region rgnAll = this.GetBaseRgn(_pfTopLeft, _sfSize, _fLineWidth, 2);

            if (IsSelected)
            {
                rgnAll.Union(this.GetSelectedPointRegion());
            }
            return rgnAll;
        }

        /// <summary>
        /// 图形区域中是否包含该点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool PtInRgn(Point point)
        {
            Region r = this.GetRgn();
            return PointInRgn(r, point);
        }

        /// <summary>
        /// 活动检测
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override int HitTest(Point point)
        {
            // Returns -1 for a miss, 0 for the body, or a handle code: 1 top-left, 2 top-right, 3
            // bottom-right, 4 bottom-left, 5 top, 6 right, 7 bottom, 8 left. The first test
            // rejects points outside the shape region joined with the corner squares.
            Region r = GetRgn();
            r.Union(GetRotateControlPointsRgn());
            if (!PointInRgn(r, point))
            {
                return -1;
            }

            if (IsSelected)
            {
                SizeF size = this.Size;
                PointF  ptTopLeft = this._pfTopLeft;
                // Each handle box is the point inflated by 4, an 8 by 8 square. Boxes are tried
                // top-left, top, top-right, left, bottom-left, bottom, bottom-right, right, and
                // the first match wins, so on a rectangle narrower than 8 a point near the
                // top-left corner gets 1 rather than 5.
                float fLinewidth = 1;
                RectangleF rect = RectangleF.Empty;

                //左上
                ptTopLeft = _pfTopLeft;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 1;

                //上
                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width / 2;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 5;

                //右上
                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 2;

                //左
                ptTopLeft = _pfTopLeft;
                ptTopLeft.Y += size.Height / 2;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 8;

                //左下
                ptTopLeft = _pfTopLeft;
                ptTopLeft.Y += (size.Height);
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 4;

                //下
                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width / 2;
                ptTopLeft.Y += size.Height;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 7;

                //右下
                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                ptTopLeft.Y += size.Height;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 3;

                //右
                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                ptTopLeft.Y += (size.Height / 2);
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(fLinewidth * 4, fLinewidth * 4);
                if (rect.Contains(point))
                    return 6;
            }

            // The body test uses a 1-unit margin, narrower than GetRgn's 2, so a point that passed
            // the first test can still end up as -1.
            if (PointInRgn(this.GetBaseRgn(_pfTopLeft, _sfSize, this._fLineWidth, 1), point))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// 绘制移动状态
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // Shifts the stored rectangle by ptTopLeft plus the drag distance (cx, cy), all in
            // unscaled units, then scales position and size by _fZoom. E.g. (10, 10, 20, 20)
            // dragged by (5, -3) at zoom 2 becomes (30, 14, 40, 40).
            RectangleF rect = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            rect.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            if (_fZoom != 1)
            {
                rect.X *= _fZoom;
                rect.Y *= _fZoom;
                rect.Width *= _fZoom;
                rect.Height *= _fZoom;
            }

            WndAPI.Rectangle32(g, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom), 2);

            // On the first call after EndDrag or EndSize set _bFirstMove, the same outline is
            // drawn a second time; the flag is then cleared so later calls draw once.
            if (_bFirstMove)
            {
                WndAPI.Rectangle32(g, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom), 2);
                _bFirstMove = false;
            }
        }

        /// <summary>
        /// 结束移动
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {
            // Commits the drag by adding the unscaled distance to the top-left corner and sets
            // _bFirstMove so the next preview takes its first-call path.
            _pfTopLeft.X += cx;
            _pfTopLeft.Y += cy;
            _bFirstMove = true;
        }

        /// <summary>
        /// 显示调整大小
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        /// <param name="nHitTest"></param>
        /// <param name="key"></param>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
        {
            // Only offset by ptTopLeft here; the drag distance moves just the corners tied to the
            // grabbed handle below.
            RectangleF rect = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            rect.Offset(ptTopLeft.X, ptTopLeft.Y);

            // Corners in clockwise order: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left;
            // lines are drawn 0-1, 1-2, 2-3, 3-0.
            PointF[] aptNew = new PointF[4];
            aptNew[0].X = rect.Left;
            aptNew[0].Y = rect.Top;
            aptNew[1].X = rect.Right;
            aptNew[1].Y = rect.Top;
            aptNew[2].X = rect.Right;
            aptNew[2].Y = rect.Bottom;
            aptNew[3].X = rect.Left;
            aptNew[3].Y = rect.Bottom;

            //左上
            if (nHitTest == 1)
            {
                // The top-left handle moves corner 0 and the matching coordinates of corners 1 and
                // 3. With (0, 0, 100, 50) and (cx, cy) = (10, 5) the outline becomes 10 to 100 by
                // 5 to 50.
                aptNew[0].X = rect.Left + cx;
                aptNew[0].Y = rect.Top + cy;

                aptNew[1].Y = rect.Top + cy;

                aptNew[3].X = rect.Left + cx;

                // Shift also moves the opposite corner by the negated distance, so the rectangle
                // resizes about its center: the example above becomes 10 to 90 by 5 to 45, still
                // centered on (50, 25). Only a key equal to Keys.ShiftKey matches.
                if (key == Keys.ShiftKey)
                {
                    aptNew[2].X = rect.Right - cx;
                    aptNew[2].Y = rect.Bottom - cy;

                    aptNew[1].X = rect.Right - cx;
                    aptNew[3].Y = rect.Bottom - cy;
                }
            }
            //右上
            else if (nHitTest == 2)
            {
                aptNew[0].Y = rect.Top + cy;

                aptNew[1].X = rect.Right + cx;
                aptNew[1].Y = rect.Top + cy;

                aptNew[2].X = rect.Right + cx;

                if (key == Keys.ShiftKey)
                {
                    aptNew[0].X = rect.Left - cx;
                    aptNew[3].X = rect.Left - cx;
                    aptNew[3].Y = rect.Bottom - cy;
                    aptNew[2].Y = rect.Bottom - cy;
                }
            }
            //右下
            else if (nHitTest == 3)
            {
                aptNew[1].X = rect.Right + cx;

                aptNew[2].X = rect.Right + cx;
                aptNew[2].Y = rect.Bottom + cy;

                aptNew[3].Y = rect.Bottom + cy;
                if (key == Keys.ShiftKey)
                {
                    aptNew[1].Y = rect.Top - cy;

                    aptNew[0].X = rect.Left - cx;
                    aptNew[0].Y = rect.Top - cy;

                    aptNew[3].X = rect.Left - cx;
                }
            }
            //左下
            else if (nHitTest == 4)
            {
                aptNew[0].X = rect.Left + cx;

                aptNew[3].X = rect.Left + cx;
                aptNew[3].Y = rect.Bottom + cy;

                aptNew[2].Y = rect.Bottom + cy;

                if (key == Keys.ShiftKey)
                {
                    aptNew[0].Y = rect.Top - cy;

                    aptNew[1].X = rect.Right - cx;
                    aptNew[1].Y = rect.Top - cy;

                    aptNew[2].X = rect.Right - cx;

                }
            }
            //上
            else if (nHitTest == 5)
            {
                aptNew[0].Y = rect.Top + cy;
                aptNew[1].Y = rect.Top + cy;
            }
            //右
            else if (nHitTest == 6)
            {
                aptNew[1].X = rect.Right + cx;
                aptNew[2].X = rect.Right + cx;
            }
            //下
            else if (nHitTest == 7)
            {
                aptNew[2].Y = rect.Bottom + cy;
                aptNew[3].Y = rect.Bottom + cy;
            }
            //左
            else if (nHitTest == 8)
            {
                aptNew[0].X = rect.Left + cx;
                aptNew[3].X = rect.Left + cx;
            }

            // Scaling comes after the corners are moved, so cx and cy are in unscaled units, as in
            // DrawDragging.
            for (int i = 0; i < aptNew.Length; i++)
            {
                aptNew[i].X *= this._fZoom;
                aptNew[i].Y *= this._fZoom;
            }


            // While the HDC from GetHdc is held, the Graphics must not be used for drawing;
            // ReleaseHdc below ends that.
            IntPtr hdc = g.GetHdc();
            IntPtr hPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hPenOld = IntPtr.Zero;

            // R2_NOTXORPEN combines the pen with the screen so that drawing the same line twice
            // restores the pixels under it; the previous ROP2 and background mode are kept to be
            // put back.
            int iOldROP2 = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
            int iOldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
            hPenOld = WndAPI.SelectObject(hdc, hPen);

            WndAPI.MoveToEx(hdc, (int)aptNew[0].X, (int)aptNew[0].Y, 0);
            WndAPI.LineTo(hdc, (int)aptNew[1].X, (int)aptNew[1].Y);

            WndAPI.MoveToEx(hdc, (int)aptNew[1].X, (int)aptNew[1].Y, 0);
            WndAPI.LineTo(hdc, (int)aptNew[2].X, (int)aptNew[2].Y);

            WndAPI.MoveToEx(hdc, (int)aptNew[2].X, (int)aptNew[2].Y, 0);
            WndAPI.LineTo(hdc, (int)aptNew[3].X, (int)aptNew[3].Y);

            WndAPI.MoveToEx(hdc, (int)aptNew[3].X, (int)aptNew[3].Y, 0);
            WndAPI.LineTo(hdc, (int)aptNew[0].X, (int)aptNew[0].Y);

            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)aptNew[0].X, (int)aptNew[0].Y, 0);
                WndAPI.LineTo(hdc, (int)aptNew[1].X, (int)aptNew[1].Y);

                WndAPI.MoveToEx(hdc, (int)aptNew[1].X, (int)aptNew[1].Y, 0);
                WndAPI.LineTo(hdc, (int)aptNew[2].X, (int)aptNew[2].Y);

                WndAPI.MoveToEx(hdc, (int)aptNew[2].X, (int)aptNew[2].Y, 0);
                WndAPI.LineTo(hdc, (int)aptNew[3].X, (int)aptNew[3].Y);

                WndAPI.MoveToEx(hdc, (int)aptNew[3].X, (int)aptNew[3].Y, 0);
                WndAPI.LineTo(hdc, (int)aptNew[0].X, (int)aptNew[0].Y);

                _bFirstMove = false;
            }

            // The old ROP2, background mode and pen are restored before the HDC is released, and
            // the pen is deleted only after it has been deselected, as GDI requires for objects
            // selected into a DC.
            WndAPI.SetROP2(hdc, iOldROP2);
            WndAPI.SetBkMode(hdc, iOldBkMode);
            WndAPI.SelectObject(hdc, hPenOld);

            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hPen);

            //释放内存
            System.GC.Collect();
        }

        /// <summary>
        /// 结束调整大小
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        /// <param name="nHitTest"></param>
        /// <param name="key"></param>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            // The original geometry is copied first because the Shift branch below recomputes the
            // result from it after the per-handle code has already changed the fields.
            RectangleF rect = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
            if (nHitTest == 1)
            {
                // Moving the left edge by cx: if it stays left of the right edge, x += cx and
                // width -= cx; otherwise the rectangle flips. E.g. x = 0, width 100, cx = 130
                // gives x = 100, the old right edge, and width 30, so the edges are 100 and 130.
                // The top edge follows the same pattern with cy.
                if (cx <= _sfSize.Width) { _pfTopLeft.X += cx; _sfSize.Width -= cx; }
                else { _pfTopLeft.X += _sfSize.Width; _sfSize.Width = cx - _sfSize.Width; }

                if (cy <= _sfSize.Height) { _pfTopLeft.Y += cy; _sfSize.Height -= cy; }
                else { _pfTopLeft.Y += _sfSize.Height; _sfSize.Height = cy - _sfSize.Height; }
            }
            else if (nHitTest == 2)
            {
                // Moving the right edge by cx: width += cx unless that would go below zero, in
                // which case the rectangle flips. E.g. x = 0, width 100, cx = -130 gives x = -30
                // and width 30.
                if (cx >= -_sfSize.Width) _sfSize.Width += cx;
                else { _pfTopLeft.X += (cx + _sfSize.Width); _sfSize.Width = Math.Abs(cx + _sfSize.Width); }

                if (cy <= _sfSize.Height) { _pfTopLeft.Y += cy; _sfSize.Height -= cy; }
                else { _pfTopLeft.Y += _sfSize.Height; _sfSize.Height = cy - _sfSize.Height; }
            }
            else if (nHitTest == 3)
            {
                if (cx >= -_sfSize.Width) _sfSize.Width += cx;
                else { _pfTopLeft.X += (cx + _sfSize.Width); _sfSize.Width = Math.Abs(cx + _sfSize.Width); }

                if (cy >= -_sfSize.Height) _sfSize.Height += cy;
                else { _pfTopLeft.Y += (cy + _sfSize.Height); _sfSize.Height = Math.Abs(cy + _sfSize.Height); }
            }
            else if (nHitTest == 4)
            {
                if (cx <= _sfSize.Width) { _pfTopLeft.X += cx; _sfSize.Width -= cx; }
                else { _pfTopLeft.X += _sfSize.Width; _sfSize.Width = cx - _sfSize.Width; }

                if (cy >= -_sfSize.Height) _sfSize.Height += cy;
                else { _pfTopLeft.Y += (cy + _sfSize.Height); _sfSize.Height = Math.Abs(cy + _sfSize.Height); }

            }
            else if (nHitTest == 5)
            {
                if (cy <= _sfSize.Height) { _pfTopLeft.Y += cy; _sfSize.Height -= cy; }
                else { _pfTopLeft.Y += _sfSize.Height; _sfSize.Height = cy - _sfSize.Height; }

            }
            else if (nHitTest == 6)
            {
                if (cx >= -_sfSize.Width) _sfSize.Width += cx;
                else { _pfTopLeft.X += (cx + _sfSize.Width); _sfSize.Width = Math.Abs(cx + _sfSize.Width); }
            }
            else if (nHitTest == 7)
            {
                if (cy >= -_sfSize.Height) _sfSize.Height += cy;
                else { _pfTopLeft.Y += (cy + _sfSize.Height); _sfSize.Height = Math.Abs(cy + _sfSize.Height); }
            }
            else if (nHitTest == 8)
            {
                if (cx <= _sfSize.Width) { _pfTopLeft.X += cx; _sfSize.Width -= cx; }
                else { _pfTopLeft.X += _sfSize.Width; _sfSize.Width = cx - _sfSize.Width; }
            }



            // For corner handles with Shift, the per-handle result is overwritten and rebuilt from
            // the saved rectangle with the same center-anchored corners DrawSizing previews; edge
            // handles keep the result above.
            if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
            {
                PointF[] aptNew = new PointF[4];
                aptNew[0].X = rect.Left;
                aptNew[0].Y = rect.Top;
                aptNew[1].X = rect.Right;
                aptNew[1].Y = rect.Top;
                aptNew[2].X = rect.Right;
                aptNew[2].Y = rect.Bottom;
                aptNew[3].X = rect.Left;
                aptNew[3].Y = rect.Bottom;

                //左上
                if (nHitTest == 1)
                {
                    aptNew[0].X = rect.Left + cx;
                    aptNew[0].Y = rect.Top + cy;

                    aptNew[1].Y = rect.Top + cy;

                    aptNew[3].X = rect.Left + cx;
                    if (key == Keys.ShiftKey)
                    {
                        aptNew[2].X = rect.Right - cx;
                        aptNew[2].Y = rect.Bottom - cy;

                        aptNew[1].X = rect.Right - cx;
                        aptNew[3].Y = rect.Bottom - cy;
                    }
                }
                //右上
                else if (nHitTest == 2)
                {
                    aptNew[0].Y = rect.Top + cy;

                    aptNew[1].X = rect.Right + cx;
                    aptNew[1].Y = rect.Top + cy;

                    aptNew[2].X = rect.Right + cx;
                    if (key == Keys.ShiftKey)
                    {
                        aptNew[0].X = rect.Left - cx;
                        aptNew[3].X = rect.Left - cx;
                        aptNew[3].Y = rect.Bottom - cy;
                        aptNew[2].Y = rect.Bottom - cy;
                    }
                }
                //右下
                else if (nHitTest == 3)
                {
                    aptNew[1].X = rect.Right + cx;

                    aptNew[2].X = rect.Right + cx;
                    aptNew[2].Y = rect.Bottom + cy;

                    aptNew[3].Y = rect.Bottom + cy;
                    if (key == Keys.ShiftKey)
                    {
                        aptNew[1].Y = rect.Top - cy;

                        aptNew[0].X = rect.Left - cx;
                        aptNew[0].Y = rect.Top - cy;

                        aptNew[3].X = rect.Left - cx;
                    }
                }
                //左下
                else if (nHitTest == 4)
                {
                    aptNew[0].X = rect.Left + cx;

                    aptNew[3].X = rect.Left + cx;
                    aptNew[3].Y = rect.Bottom + cy;

                    aptNew[2].Y = rect.Bottom + cy;

                    if (key == Keys.ShiftKey)
                    {
                        aptNew[0].Y = rect.Top - cy;

                        aptNew[1].X = rect.Right - cx;
                        aptNew[1].Y = rect.Top - cy;

                        aptNew[2].X = rect.Right - cx;

                    }
                }

                // The new top-left is the smallest x and y over the four corners, which also
                // covers a drag that crossed the center.
                _pfTopLeft = aptNew[0];
                foreach (PointF p in aptNew)
                {
                    _pfTopLeft.X = Math.Min(_pfTopLeft.X, p.X);
                    _pfTopLeft.Y = Math.Min(_pfTopLeft.Y, p.Y);
                }

                // Width and height are absolute differences. E.g. (0, 0, 100, 50), handle 1,
                // Shift, (cx, cy) = (60, 5): corners 0 and 1 have x 60 and 40, giving x = 40 and
                // width 20.
                _sfSize.Width = Math.Abs(aptNew[0].X - aptNew[1].X);
                _sfSize.Height = Math.Abs(aptNew[0].Y - aptNew[3].Y);
            }


            _bFirstMove = true;
        }

        /// <summary>
        /// 显示图形旋转过程
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="fAngleAdd"></param>
        public override void DrawRotating(Graphics graphics, Point ptTopLeft, float fAngleAdd)
        {
            return;

        }

        /// <summary>
        /// 获得填充颜色
        /// </summary>
        /// <returns></returns>
        public override Color GetFillColor()
        {
            return FillColor;
        }

        /// <summary>
        /// 设置填充颜色
        /// </summary>
        /// <param name="c"></param>
        public override void SetFillColor(Color c)
        {
            // Color.Empty is ignored and the current fill stays; Color.Transparent is accepted and
            // makes the shape hollow for hit testing.
            if(c != Color.Empty)
                FillColor = c;
        }

        #region GRectangle

        /// <summary> 复制 </summary>
        /// <returns></returns>
        public override GBase Copy()
        {
            // Returns an unselected copy with the same geometry, colors, dash style, compound
            // index, angle and width; the compound arrays come from the new object's own
            // initializers.
            GRectangle r = new GRectangle();

            r._bSelected            = false;
            r._colorFill            = this._colorFill;
            r._colorLine            = this._colorLine;
            r._dashStyle            = this._dashStyle;
            r._nCompoundArrayIndex  = this._nCompoundArrayIndex;
            r._fAngle               = this._fAngle;
            r._fLineWidth           = this._fLineWidth;
            r._pfTopLeft            = this._pfTopLeft;
            r._sfSize = this._sfSize;
            return r;
        }

        /// <summary>
        /// 自定义图形比较方法
        /// </summary>
        /// <param name="r"></param>
        /// <param name="r_b"></param>
        /// <returns></returns>
        public bool MyEquals(GRectangle r, GRectangle r_b)
        {
            // Compares the two arguments, not this instance, field by field with exact equality;
            // the compound index is not compared, so shapes differing only in compound style count
            // as equal.
            if (r.FillColor != r_b.FillColor
                || r.ForeColor != r_b.ForeColor
                || r.DashStyle != r_b.DashStyle
                || r.Angle != r_b.Angle
                || r.LineWidth != r_b.LineWidth
                || r.Position != r_b.Position
                || r.Size != r_b.Size)
                return false;
            return true;
        }


        #endregion

        /// <summary>
        /// 获得图形的矩形外框
        /// </summary>
        public override Rectangle GetBound()
        {
            // Half the line width, rounded at .5, pads each side, plus one extra unit on width and
            // height: line width 3 gives pad 2, so (10, 10, 50, 20) bounds to (8, 8, 55, 25).
            // Coordinates are truncated to int.
            int nWidth = (int)(((float)_fLineWidth) / 2 + 0.5);
            return new Rectangle
            (
                (int)(_pfTopLeft.X - nWidth), (int)(_pfTopLeft.Y - nWidth),
                (int)(_sfSize.Width + nWidth * 2 + 1), (int)(_sfSize.Height + nWidth * 2 + 1)
            );
        }

        /// <summary>
        /// 还原图形
        /// </summary>
        public override void OnReload()
        {
            // Recreates the [NonSerialized] compound arrays with the same values as their
            // initializers; Draw assigns arrays 1 to 4 to the pen, so they need to exist before a
            // compound-styled rectangle is drawn.
            _fCompoundArray_0 = new float[] { 0.0f, 1.0f };
            _fCompoundArray_1 = new float[] { 0.0f, 0.35f, 0.65f, 1.0f };
            _fCompoundArray_2 = new float[] { 0.0f, 0.2f, 0.4f, 1.0f };
            _fCompoundArray_3 = new float[] { 0.0f, 0.6f, 0.8f, 1.0f };
            _fCompoundArray_4 = new float[] { 0.0f, 0.15f, 0.35f, 0.65f, 0.85f, 1.0f }; 
        }

        public override GraphicsPath GetGraphicsPath()
        {
            // Returns the outline band as two rectangles, one grown and one shrunk by the line
            // width; under a path's default alternate fill mode the area between them is the
            // inside. For (0, 0, 100, 50) and width 2 these are (-2, -2, 104, 54) and (2, 2, 96,
            // 46).
            RectangleF rect = new RectangleF(this._pfTopLeft, this._sfSize);
            rect.Inflate(_fLineWidth , _fLineWidth );

            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rect);

            rect  = new RectangleF( this._pfTopLeft, this._sfSize );
            rect.Inflate(-_fLineWidth, -_fLineWidth);
            path.AddRectangle(rect);

            return path;
        }
    }
}
