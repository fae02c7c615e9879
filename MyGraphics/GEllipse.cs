/*
 * Holds an ellipse as a top-left point and a size, plus line width, line and fill colours, dash
 * style and a compound-line choice. It paints itself with GDI+ and supplies the regions used to
 * hit-test it and its eight handles. A drag goes through three steps: HitTest reports which handle
 * or the body lies under the pointer. DrawDragging or DrawSizing then paint a temporary outline
 * for the offsets cx/cy. EndDrag or EndSize write those offsets into the stored geometry and set
 * _bFirstMove back to true for the next drag. After deserialization, OnReload must rebuild the
 * compound-line arrays, which are not serialized.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
	[Serializable]
	public class GEllipse : GBase
	{
        #region Fields
        /// <summary>
        /// Chooses the compound array used in Draw: 1 to 4 pick _fCompoundArray_1 to _4. Any other
        /// value, including 0, leaves the pen as a single solid band.
        /// </summary>
        int _nCompoundArrayIndex;
        /// <summary>
        /// Defaults to DashStyle.Solid, the enum's zero value. Draw copies it onto the pen and
        /// LineProperty reads it.
        /// </summary>
        DashStyle _dashStyle;
        /// <summary>
        /// Compound arrays list band edges as fractions of the pen width. For example { 0, 0.35,
        /// 0.65, 1 } paints 0–0.35 and 0.65–1, so the stroke shows as two parallel lines with a
        /// gap. These arrays are NonSerialized, so they are not written out and come back null
        /// after deserialization; OnReload recreates them.
        /// </summary>
        [NonSerialized]
        float[] _fCompoundArray_0 = new float[] { 0.0f, 1.0f };
        [NonSerialized]
        float[] _fCompoundArray_1 = new float[] { 0.000f, 0.35f, 0.65f, 1.000f };
        [NonSerialized]
        float[] _fCompoundArray_2 = new float[] { 0.000f, 0.20f, 0.40f, 1.000f };
        [NonSerialized]
        float[] _fCompoundArray_3 = new float[] { 0.000f, 0.60f, 0.80f, 1.000f };
        [NonSerialized]
        float[] _fCompoundArray_4 = new float[] { 0.000f, 0.15f, 0.35f , 0.65f, 0.85f, 1.00f };


        /// <summary>
        /// Kept at 1 or more by the LineWidth and LineProperty setters. GetEllipseRgn, GetBound and
        /// GetGraphicsPath all widen the shape by this value.
        /// </summary>
        float _fLineWidth = 1;
        Color _colorLine = Color.Black;
        /// <summary>
        /// Transparent by default, so GetEllipseRgn makes the hit area a ring around the outline
        /// rather than a filled disc.
        /// </summary>
        Color _colorFill = Color.Transparent;//填充的颜色
        /// <summary>
        /// Kept as fields so that X, Y, Width and Height can assign a component of the struct in
        /// place.
        /// </summary>
        PointF _pfTopLeft = new PointF(0, 0);//左上角坐标
        SizeF _sfSize = new SizeF(10, 10);//宽度高度
        #endregion

        #region Construction methods

        /// <summary>
        /// Only the type ID is set here; every other field keeps its initializer.
        /// </summary>
        public GEllipse()
		{			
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
            get { return _fLineWidth; }
            set 
            {
                // Widths below 1 become 1. For example, 0.5 is stored as 1, and 1.5 is kept as
                // given.
                if (value < 1)
                {
                    _fLineWidth = 1;
                }
                else
                {
                    _fLineWidth = value;
                }
                 
            }
        }

        public Color ForeColor
        {
            get { return _colorLine; }
            set { _colorLine = value; }
        }

        public Color FillColor
        {
            get
            {
                 
                return _colorFill;
            }
            set { _colorFill = value; }
        }

        /// <summary>
        /// Always true, since the ellipse keeps its own fill colour.
        /// </summary>
        public override bool HasFillColor
        {
            get { return true; }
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
        /// Each coordinate is truncated to an int. For example, X = 3 and Width = 5 give 3 + 2.5 =
        /// 5.5, which becomes 5.
        /// </summary>
        public override Point Center
        {
            get
            {
                return new Point
                    (
                        (int)(_pfTopLeft.X + _sfSize.Width / 2),
                        (int)(_pfTopLeft.Y + _sfSize.Height / 2)
                    );
            }
        }

        /// <summary>
        /// The getter returns a new snapshot of the line settings, with _bHasLine true and _bHasCap
        /// false.
        /// </summary>
        public override LineProperties LineProperty
        {
            get
            {
                LineProperties lp = new LineProperties();
                lp._bHasLine = true;
                lp._clrLine = this._colorLine;
                lp._dashStyle = this._dashStyle;
                lp._nCompoundArrayIndex = this._nCompoundArrayIndex;
                lp._fWidth = this._fLineWidth;
                lp._bHasCap = false;

                return lp;
            }
            set
            {
                // A width of zero or less means "leave the width as it is". Values between 0 and 1
                // are raised to 1, the same rule as the LineWidth setter.
                if (value._fWidth > 0)
                {
                    if (value._fWidth < 1) _fLineWidth = 1;
                    else _fLineWidth = value._fWidth;
                }
                // Color.Empty means "keep the current line colour". Dash style and compound index
                // have no such sentinel and are always overwritten.
                if (value._clrLine != Color.Empty)
                    _colorLine = value._clrLine;
                
                _dashStyle = value._dashStyle;
                _nCompoundArrayIndex = value._nCompoundArrayIndex;
            }
        }

        #endregion

        #region 绘图，雨滴的实现

        /// <summary>
        /// Scales both corner points by zoom, then passes them with the value 2 to
        /// WndAPI.Ellipse32. Adding 0.5 before the int cast rounds: 13 × 1.5 = 19.5 gives (int)20.0
        /// = 20.
        /// </summary>
        public static void DrawPreview(Graphics g, Point ptFirst, Point ptSecond, float zoom)
        {
            if (zoom != 1.0f)
            {
                ptFirst.X = (int)(ptFirst.X * zoom + 0.5f);
                ptFirst.Y = (int)(ptFirst.Y * zoom + 0.5f);
                ptSecond.X = (int)(ptSecond.X * zoom + 0.5f);
                ptSecond.Y = (int)(ptSecond.Y * zoom + 0.5f);

            }
            WndAPI.Ellipse32(g, ptFirst, ptSecond,2);
        }

        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="Rect"></param>
        /// <param name="g"></param>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            // g.Clip returns its own Region, so the intersection below leaves the Graphics clip
            // unchanged. If the clip does not overlap the ellipse's region, nothing is painted.
            Region ClipRegin = g.Clip;
            ClipRegin.Intersect(GetRgn());
            if (ClipRegin.IsEmpty(g))
                return;


            Pen pen = new Pen(_colorLine, _fLineWidth);

            // Indices other than 1 to 4 fall through the switch with no match, so the pen keeps
            // its default single band.
            if (_nCompoundArrayIndex != 0)
            {

                switch (_nCompoundArrayIndex)
                {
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
            }
            pen.DashStyle = _dashStyle;

            // SizeF.ToSize truncates, so a stored width of 10.7 is drawn as 10. GetEllipseRgn uses
            // the same truncation, which keeps the painted ellipse and its region in step.
            RectangleF rectf = new RectangleF(_pfTopLeft, _sfSize.ToSize());

            // The fill is painted before the outline so that the stroke stays visible on top of
            // it.
            g.FillEllipse(new SolidBrush(_colorFill), rectf);

            g.DrawEllipse(pen, rectf);


            // Handles are drawn last so they sit above both the fill and the outline.
            if(IsSelected)
            {
                this.ShowSelectedPoint(g);
            } 

        }


        /// <summary>
        /// 绘制被选择时的八个控制点
        /// </summary>
        /// <param name="g"></param>
        void ShowSelectedPoint( Graphics g)
        {
            // Draws eight handles: the four corners and the four edge midpoints of the bounding
            // box. Each one is a zero-size rectangle at the point, inflated by 3 to a 6×6 white
            // circle with a black outline. GetSelectedPointRegion and HitTest use 8×8 squares at
            // the same points, so a click can land one pixel outside a handle's drawn circle and
            // still hit it.
            SizeF size = this.Size;
            PointF ptTopLeft = _pfTopLeft;
            float lnWidth = 1;
            RectangleF rect = RectangleF.Empty;
            Pen pen = new Pen(Brushes.Black, lnWidth);

            ptTopLeft = _pfTopLeft;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += size.Height / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += size.Height / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 3, lnWidth * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);
 
        }

        /// <summary>
        /// 拖动时绘制顶点相对顶点坐标的偏移量
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // The rectangle is built from stored coordinates, moved by the drag origin plus the
            // offset, and only then scaled by _fZoom. For example, X = 10, W = 20, origin X = 5,
            // cx = 3 gives X = 18; with zoom 2 that becomes X = 36, W = 40, right edge 76.
            RectangleF rect = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y,
                    _sfSize.Width, _sfSize.Height);
            rect.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);

            if (_fZoom != 1.0f)
            {
                rect.X *= _fZoom;
                rect.Y *= _fZoom;
                rect.Width *= _fZoom;
                rect.Height *= _fZoom;
            }

            // The right and bottom edges are truncated separately from the location, so after
            // zooming the passed box can differ from the float width by one pixel.
            WndAPI.Ellipse32(g,Point.Truncate(rect.Location),new Point((int)rect.Right,(int)rect.Bottom),2);

            // On the first call after EndDrag or EndSize the same ellipse is drawn a second time,
            // and the flag is then cleared so later calls draw only once.
            if(_bFirstMove)
            {
                WndAPI.Ellipse32(g, Point.Truncate(rect.Location), new Point((int)rect.Right, (int)rect.Bottom), 2);
                _bFirstMove = false;
            }
        }

        /// <summary>
        /// 拖动坐标改变大小
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        /// <param name="nHitTest"></param>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
        {
            // pts holds the corners clockwise from top-left: 0 is top-left, 1 top-right, 2
            // bottom-right, 3 bottom-left. Each nHitTest case moves the corners that share the
            // dragged handle's edges, and only pts[0] and pts[2] are used to draw.
            RectangleF rectF = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y,
                        _sfSize.Width, _sfSize.Height);
            rectF.Offset(ptTopLeft.X, ptTopLeft.Y);

            PointF[] pts = new PointF[4];
            pts[0].X = rectF.Left;
            pts[0].Y = rectF.Top;
            pts[1].X = rectF.Right;
            pts[1].Y = rectF.Top;
            pts[2].X = rectF.Right;
            pts[2].Y = rectF.Bottom;
            pts[3].X = rectF.Left;
            pts[3].Y = rectF.Bottom;

            if (nHitTest == 1)  // 左上角
            {
                pts[0].X = rectF.Left + cx;
                pts[0].Y = rectF.Top + cy;
                pts[1].Y = rectF.Top + cy;
                pts[3].X = rectF.Left + cx;
                // With Shift held at a corner handle, the opposite corner moves by the negated
                // offset, so the ellipse grows or shrinks evenly about its centre. For example,
                // handle 3 with cx = 10, cy = 5 moves right +10 and bottom +5, and also left −10
                // and top −5, so the width grows by 20. Edge handles 5 to 8 ignore Shift.
                if (key == Keys.ShiftKey)
                {
                    pts[2].X = rectF.Right - cx;
                    pts[2].Y = rectF.Bottom - cy;
                    pts[1].X = rectF.Right - cx;
                    pts[3].Y = rectF.Bottom - cy;
                }
            }
            else if (nHitTest == 2)  // 右上角
            {
                pts[0].Y = rectF.Top + cy;
                pts[1].X = rectF.Right + cx;
                pts[1].Y = rectF.Top + cy;
                pts[2].X = rectF.Right + cx;
                if (key == Keys.ShiftKey)
                {
                    pts[0].X = rectF.Left - cx;
                    pts[3].X = rectF.Left - cx;
                    pts[3].Y = rectF.Bottom - cy;
                    pts[2].Y = rectF.Bottom - cy;
                }
            }
            else if (nHitTest == 3)  // 右下角
            {
                pts[1].X = rectF.Right + cx;
                pts[2].X = rectF.Right + cx;
                pts[2].Y = rectF.Bottom + cy;
                pts[3].Y = rectF.Bottom + cy;
                if (key == Keys.ShiftKey)
                {
                    pts[1].Y = rectF.Top - cy;
                    pts[0].X = rectF.Left - cx;
                    pts[0].Y = rectF.Top - cy;
                    pts[3].X = rectF.Left - cx;
                }
            }
            else if (nHitTest == 4)  // 左下角
            {
                pts[0].X = rectF.Left + cx;
                pts[3].X = rectF.Left + cx;
                pts[3].Y = rectF.Bottom + cy;
                pts[2].Y = rectF.Bottom + cy;
                if (key == Keys.ShiftKey)
                {
                    pts[0].Y = rectF.Top - cy;
                    pts[1].X = rectF.Right - cx;
                    pts[1].Y = rectF.Top - cy;
                    pts[2].X = rectF.Right - cx;
                }
            }
            else if (nHitTest == 5)  // Top
            {
                pts[0].Y = rectF.Top + cy;
                pts[1].Y = rectF.Top + cy;
            }
            else if (nHitTest == 6)  // Right
            {
                pts[1].X = rectF.Right + cx;
                pts[2].X = rectF.Right + cx;
            }
            else if (nHitTest == 7)  // Bottom
            {
                pts[2].Y = rectF.Bottom + cy;
                pts[3].Y = rectF.Bottom + cy;
            }
            else if (nHitTest == 8)  // Left
            {
                pts[0].X = rectF.Left + cx;
                pts[3].X = rectF.Left + cx;
            }
            // Scaling happens after the handle offsets are applied, so cx and cy are in stored,
            // unzoomed units. At zoom 1 the loop leaves the points unchanged.
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i].X *= _fZoom;
                pts[i].Y *= _fZoom;
            }


            // The outline is drawn through raw GDI on the Graphics' device context. The Graphics
            // object must not be used for drawing until ReleaseHdc is called below.
            IntPtr hdc = g.GetHdc();
            IntPtr pen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr oldPen = IntPtr.Zero;

            int iOldMode = 0;
            int iOldBkMode = 0;

            // R2_NOTXORPEN inverts the pixels under the pen, so drawing the same ellipse twice
            // restores them. When _bFirstMove is set, the two draws cancel each other out. A
            // TRANSPARENT background mode leaves the gaps of the PS_DOT pen unpainted.
            iOldMode = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
            iOldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
            oldPen = WndAPI.SelectObject(hdc, pen);

            WndAPI.Ellipse(hdc, (int)pts[0].X, (int)pts[0].Y, (int)pts[2].X, (int)pts[2].Y);
            if (_bFirstMove)
            {
                WndAPI.Ellipse(hdc, (int)pts[0].X, (int)pts[0].Y, (int)pts[2].X, (int)pts[2].Y);
                _bFirstMove = false;
            }
            

            // The old ROP mode, background mode and pen are restored before the DC is released.
            // The created pen is deleted only after it has been deselected, because a GDI object
            // must not be deleted while it is selected into a DC.
            WndAPI.SetROP2(hdc, iOldMode);
            WndAPI.SetBkMode(hdc, iOldBkMode);
            WndAPI.SelectObject(hdc, oldPen);
            g.ReleaseHdc(hdc);

            WndAPI.DeleteObject(pen);
            GC.Collect();

        }

        #endregion

        #region GetRgn

        /// <summary>
        /// 外环椭圆的区域
        /// </summary>
        /// <returns></returns>
        Region GetEllipseRgn(float fLineWidth,float fAdditional)
        {

            // The outer boundary lies half the line width plus fAdditional beyond the (truncated)
            // box, which covers the outer half of the stroke plus a margin. For example, width 4
            // and fAdditional 1 inflate the box by 3 on every side.
            RectangleF rect=new RectangleF(_pfTopLeft,_sfSize.ToSize());
            rect.Inflate((fLineWidth / 2)+fAdditional, (fLineWidth / 2)+fAdditional);

            GraphicsPath graphicspath = new GraphicsPath();
            graphicspath.AddEllipse(rect);
            graphicspath.CloseFigure();

            Region rgnEllipse = new Region(graphicspath);

            // Only an exactly Color.Transparent fill gets the inner ellipse removed, turning the
            // region into a ring. Any other fill colour keeps the whole interior, so clicks inside
            // the ellipse hit it.
            if (_colorFill == Color.Transparent)
            {

                rect = new RectangleF(_pfTopLeft, _sfSize.ToSize());
                // The inner ellipse shrinks by the full line width plus fAdditional. With width 4
                // and fAdditional 1, the ring runs from 5 inside the box edge to 3 outside it, so
                // it is 8 units wide.
                rect.Inflate(0 - (fLineWidth + fAdditional), 0 - (fLineWidth + fAdditional));
                GraphicsPath graphicspath2 = new GraphicsPath();
                graphicspath2.AddEllipse(rect);
                graphicspath2.CloseFigure();

                rgnEllipse.Exclude(graphicspath2);    

            }

            return rgnEllipse;

        }

        #region 获取快速选择点区域
        /// <summary>
        /// Starts from an empty region and unions an 8×8 square (inflated by 4 on each side)
        /// centred on each of the eight handle points. The points match the ones in
        /// ShowSelectedPoint and HitTest, so all three must change together.
        /// </summary>
        Region GetSelectedPointRegion()
        {
            Region rgn = new Region(Rectangle.Empty);

            SizeF size = this.Size;
            PointF ptTopLeft = _pfTopLeft;
            float lnWidth = 1;
            RectangleF rect = RectangleF.Empty;
            ptTopLeft = _pfTopLeft;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            rgn.Union(rect);


            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += size.Height / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width / 2;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += size.Height;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

            ptTopLeft = _pfTopLeft;
            ptTopLeft.X += size.Width;
            ptTopLeft.Y += size.Height / 2;
            rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
            rect.Inflate(lnWidth * 4, lnWidth * 4);
            rgn.Union(rect);

           
            return rgn;
        }
        #endregion

        /// <summary>
        /// 返回椭圆的外环区域
        /// </summary>
        /// <returns></returns>
        public override Region  GetRgn()
        {
            // A margin of 1 beyond the stroke widens the clickable and redraw area. Draw uses this
            // region for its early clip test, and PtInRgn tests points against it.
            Region rgn = GetEllipseRgn(_fLineWidth, 1);

            //如果被选中了，那么连同这八个点也要加进去
            if(IsSelected)
            {
                // While the ellipse is selected, the handle squares extend beyond the ellipse, so
                // they are added to the region to make Draw and hit tests cover them.
                rgn.Union(GetSelectedPointRegion());
            }

            return rgn;
        }
        #endregion


        #region HitTest
        public override bool PtInRgn(Point point)
        {
            return PointInRgn(GetRgn(), point);
        }

        /// <summary>
        /// 判断坐标的位置
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override int HitTest(Point point)
        {
            // Handles are checked in a fixed order: top-left, top, top-right, left, bottom-left,
            // bottom, bottom-right, right. The first square containing the point wins, which
            // matters when squares overlap. For example, with zero width and height all eight
            // handles coincide and the result is TopLeft.
            Region rgn = GetRgn();

            if(IsSelected)
            {
                SizeF size =this.Size;
                PointF ptTopLeft = _pfTopLeft;
                float lnWidth=1;
                RectangleF rect = RectangleF.Empty;


                ptTopLeft = _pfTopLeft;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if(rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.TopLeft);
                }
                

                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width / 2;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.Top);
                }


                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.TopRight);
                }

                ptTopLeft = _pfTopLeft;
                ptTopLeft.Y += size.Height / 2;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.Left);
                }

                ptTopLeft = _pfTopLeft;
                ptTopLeft.Y += size.Height;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.BottomLeft);
                }

                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width / 2;
                ptTopLeft.Y += size.Height;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.Bottom);
                }

                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                ptTopLeft.Y += size.Height;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.BottomRight);
                }

                ptTopLeft = _pfTopLeft;
                ptTopLeft.X += size.Width;
                ptTopLeft.Y += size.Height / 2;
                rect = new RectangleF(ptTopLeft, new SizeF(0, 0));
                rect.Inflate(lnWidth * 4, lnWidth * 4);
                if (rect.Contains(point))
                {
                    return ((int)DrawModes.HitTestLocations.Right);
                }

            }


            // Body hits use the ellipse region without the handle squares. A point only counts as
            // a move when it lies on the ring, or inside the ellipse when the fill is not
            // transparent.
            if (PointInRgn(GetEllipseRgn(_fLineWidth,1), point))
            {
                return ((int)DrawModes.HitTestLocations.Move);//可移动
            }
            return ((int)DrawModes.HitTestLocations.None);
        }



        #endregion

        #region EndDrag 和 EndSize
        /// <summary>
        /// Writes the drag offset into the stored position. Resetting _bFirstMove prepares the
        /// double draw for the next drag preview.
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {       
            _pfTopLeft.X += cx;
            _pfTopLeft.Y += cy;

            _bFirstMove = true;//避免出现移动时，设置_bFirstMove为false,准备为-1画线条，却画了一个画
        }


        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            // rectF keeps the rectangle from before any change. The Shift branch below rebuilds
            // the result from it rather than from the fields altered in the cases above.
            RectangleF rectF = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, 
                        _sfSize.Width, _sfSize.Height);

            if (nHitTest == 1)  // 左上角改变
            {
                // For a left or top handle, an offset up to the current size simply moves that
                // edge inward. A larger offset drags the edge past the opposite one, so the box
                // flips. For example, X = 10, W = 20 with cx = 30 gives X = 30, W = 10, which
                // covers 30 to 40.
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
            else if (nHitTest == 2)  // 右上角改变
            {
                // For a right or bottom handle, an offset of at least −size grows or shrinks the
                // box in place. A smaller offset crosses the opposite edge and flips the box. For
                // example, X = 10, W = 20 with cx = −30 gives X = 0, W = 10, which covers 0 to 10.
                if (cx >= -_sfSize.Width)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _pfTopLeft.X += cx + _sfSize.Width;
                    _sfSize.Width = (float)Math.Abs(cx + _sfSize.Width);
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
            else if (nHitTest == 3)  // 右下角改变
            {
                if (cx >= -_sfSize.Width)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _pfTopLeft.X += cx + _sfSize.Width;
                    _sfSize.Width = (float)Math.Abs(cx + _sfSize.Width);
                }

                if (cy >= -_sfSize.Height)
                {
                    _sfSize.Height += cy;
                }
                else
                {
                    _pfTopLeft.Y += cy + _sfSize.Height;
                    _sfSize.Height = (float)Math.Abs(cy + _sfSize.Height);
                }
            }
            else if (nHitTest == 4)  // 左下角改变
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
                    _sfSize.Height = (float)Math.Abs(cy + _sfSize.Height);
                }
            }
            else if (nHitTest == 5)  // Top改变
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
            else if (nHitTest == 6)  // Right改变
            {
                if (cx >= -_sfSize.Width)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _pfTopLeft.X += cx + _sfSize.Width;
                    _sfSize.Width = (float)Math.Abs(cx + _sfSize.Width);
                }
            }
            else if (nHitTest == 7)  // Bottom
            {
                if (cy >= -_sfSize.Height)
                {
                    _sfSize.Height += cy;
                }
                else
                {
                    _pfTopLeft.Y += cy + _sfSize.Height;
                    _sfSize.Height = (float)Math.Abs(cy + _sfSize.Height);
                }
            }
            else if (nHitTest == 8)  // Left改变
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

            // For corner handles with Shift held, the per-handle result above is replaced. The
            // corners are recomputed from rectF exactly as in DrawSizing, so the committed shape
            // matches the preview. The inner key tests are always true inside this branch.
            if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)//当有版shift时，等比例放大图形
            {
                PointF[] pts = new PointF[4];
                pts[0].X = rectF.Left;
                pts[0].Y = rectF.Top;
                pts[1].X = rectF.Right;
                pts[1].Y = rectF.Top;
                pts[2].X = rectF.Right;
                pts[2].Y = rectF.Bottom;
                pts[3].X = rectF.Left;
                pts[3].Y = rectF.Bottom;

                if (nHitTest == 1)  // 左上角
                {
                    pts[0].X = rectF.Left + cx;
                    pts[0].Y = rectF.Top + cy;
                    pts[1].Y = rectF.Top + cy;
                    pts[3].X = rectF.Left + cx;
                    if (key == Keys.ShiftKey)
                    {
                        pts[2].X = rectF.Right - cx;
                        pts[2].Y = rectF.Bottom - cy;
                        pts[1].X = rectF.Right - cx;
                        pts[3].Y = rectF.Bottom - cy;
                    }
                }
                else if (nHitTest== 2)  // 右上角
                {
                    pts[0].Y = rectF.Top + cy;
                    pts[1].X = rectF.Right + cx;
                    pts[1].Y = rectF.Top + cy;
                    pts[2].X = rectF.Right + cx;
                    if (key == Keys.ShiftKey)
                    {
                        pts[0].X = rectF.Left - cx;
                        pts[3].X = rectF.Left - cx;
                        pts[3].Y = rectF.Bottom - cy;
                        pts[2].Y = rectF.Bottom - cy;
                    }
                }
                else if (nHitTest== 3)  // 右下角
                {
                    pts[1].X = rectF.Right + cx;
                    pts[2].X = rectF.Right + cx;
                    pts[2].Y = rectF.Bottom + cy;
                    pts[3].Y = rectF.Bottom + cy;
                    if (key == Keys.ShiftKey)
                    {
                        pts[1].Y = rectF.Top - cy;
                        pts[0].X = rectF.Left - cx;
                        pts[0].Y = rectF.Top - cy;
                        pts[3].X = rectF.Left - cx;
                    }
                }
                else if (nHitTest== 4)  // 左下角
                {
                    pts[0].X = rectF.Left + cx;
                    pts[3].X = rectF.Left + cx;
                    pts[3].Y = rectF.Bottom + cy;
                    pts[2].Y = rectF.Bottom + cy;
                    if (key == Keys.ShiftKey)
                    {
                        pts[0].Y = rectF.Top - cy;
                        pts[1].X = rectF.Right - cx;
                        pts[1].Y = rectF.Top - cy;
                        pts[2].X = rectF.Right - cx;
                    }
                }

                // The new top-left is the smallest x and y among the four corners, and the size is
                // the absolute distance between corners. For example, handle 3 with cx = 10, cy =
                // 5 on (10, 10, 20, 20) gives position (0, 5) and size 40×30.
                _pfTopLeft = pts[0];
                foreach (PointF pt in pts)
                {
                    _pfTopLeft.X = Math.Min(_pfTopLeft.X, pt.X);
                    _pfTopLeft.Y = Math.Min(_pfTopLeft.Y, pt.Y);
                }
                _sfSize.Width = Math.Abs(pts[0].X - pts[1].X);
                _sfSize.Height = Math.Abs(pts[0].Y - pts[3].Y);
            }


            // Resets the first-move flag so the next sizing preview starts with the double draw
            // again.
            _bFirstMove = true;
        }
        #endregion

        #region Attribute methods

        public override Color GetFillColor()
        {
            return _colorFill;
        }

        public override void SetFillColor(Color c)
        {
            // Color.Empty is treated as "no change", matching the line-colour rule in
            // LineProperty.
            if (c != Color.Empty)
                _colorFill = c;
        }

        #endregion

        #region 克隆对象
        public override GBase Copy()
        {
            // The new instance gets its type ID from the constructor, is unselected, and receives
            // this shape's style, angle, position and size. The struct-valued fields are copied by
            // value, so later edits to one shape do not affect the other.
            GEllipse ellipse= new GEllipse();
            ellipse._bSelected = false;
            ellipse._colorFill = _colorFill;
            ellipse._colorLine = _colorLine;
            ellipse._dashStyle = _dashStyle;
            ellipse._nCompoundArrayIndex = _nCompoundArrayIndex;
            ellipse._fAngle = _fAngle;
            ellipse._fLineWidth = _fLineWidth;
            ellipse._pfTopLeft = _pfTopLeft;
            ellipse._sfSize = _sfSize;

            return ellipse;
        }
        #endregion

        //当放缩后，要判断放手前和放手后的图元
        //参数有
        //图元本身的位置大小
        //线条颜色
        //等等属性来判断两个椭圆 是否是 发生了位置变化
        public bool MyEquals(GEllipse ge, GEllipse ge_b)
        {

            // Compares the two arguments rather than this instance. Position, size, width and
            // angle use exact float equality, so any difference at all, even a tiny one, counts as
            // a change.
            if (ge.FillColor != ge_b.FillColor||
            ge.ForeColor != ge_b.ForeColor ||
            ge.DashStyle != ge_b.DashStyle ||
            ge.Angle != ge_b.Angle ||
            ge.LineWidth != ge_b.LineWidth ||
            ge.Position != ge_b.Position||
            ge.Size != ge_b.Size
                )
            {
                return false;
            }
            return true;
        }

        //利用Rectangle.Union求所有图元大小返回外接矩池我这个就不能用这个方法了啦
        //因为调用getRgn Selected为true时，还多包含 八个点哦
        public override Rectangle GetBound()
        {
            // n is half the line width, rounded. For example, width 3 gives 1.5 + 0.5 = 2. The box
            // is then grown by n on each side plus 1, so X = 10, W = 20 with width 3 gives (8, …,
            // 25, …).
            int n = (int)(_fLineWidth / 2 + 0.5f);
            Rectangle rect = new Rectangle(
                (int)(_pfTopLeft.X - n),
                (int)(_pfTopLeft.Y - n),
                (int)(_sfSize.Width + n * 2 + 1),
                (int)(_sfSize.Height + n * 2 + 1));
            return rect;
        }

        //读取文件时重置线条属性
        public override void OnReload()
        {
            // Rebuilds the NonSerialized compound arrays with the same values as their field
            // initializers. Field initializers do not run during deserialization, so Draw would
            // otherwise assign null arrays to the pen.
            _fCompoundArray_0 = new float[] { 0.0f, 1.0f };
            _fCompoundArray_1 = new float[] { 0.000f, 0.35f, 0.65f, 1.000f };
            _fCompoundArray_2 = new float[] { 0.000f, 0.20f, 0.40f, 1.000f };
            _fCompoundArray_3 = new float[] { 0.000f, 0.60f, 0.80f, 1.000f };
            _fCompoundArray_4 = new float[] { 0.000f, 0.15f, 0.35f, 0.65f, 0.85f, 1.00f };
        }


        /// <summary>
        /// 返回椭圆的外环区域
        /// </summary>
        /// <returns></returns>
        public override GraphicsPath GetGraphicsPath()
        {

            // Unlike GetEllipseRgn, this path does not truncate the size, and it offsets both
            // ellipses by the full line width rather than half of it. GraphicsPath's default
            // Alternate fill mode makes the area between the two ellipses the filled part.
            RectangleF rect = new RectangleF(this._pfTopLeft, this._sfSize);
            rect.Inflate(this._fLineWidth, this._fLineWidth);
            GraphicsPath graphicspath = new GraphicsPath();
            graphicspath.AddEllipse(rect);

            rect = new RectangleF(this._pfTopLeft, this._sfSize);
            rect.Inflate(-this._fLineWidth, -this._fLineWidth);
            graphicspath.AddEllipse(rect);

            return graphicspath;
        }
	}
}
