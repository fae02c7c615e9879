/*
 * Defines a serializable rectangle shape that keeps a float top-left corner, a size, outline pen
 * settings and a fill color, and draws, hit-tests, moves and resizes itself. Draw paints the fill,
 * then the outline, and when selected eight round handles. HitTest maps a mouse point to 0 for the
 * body, 1 to 8 for a handle, or -1 for a miss, and that handle number then drives DrawSizing
 * during a drag and EndSize on release. Drag and size feedback uses inverting drawing, and the
 * shared _bFirstMove flag decides whether a feedback call draws its outline twice: the first
 * feedback call clears it and EndDrag and EndSize set it again. The compound pen arrays are not
 * serialized, so OnReload rebuilds them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace MyGraphics
{
	[Serializable]
	public class GRectangle : GBase
	{
		/// <summary>
		/// Compound arrays give stripe boundaries as fractions of the pen width, from 0 at one side
		/// to 1 at the other, taken in pairs; for example {0, 0.35, 0.65, 1} paints two stripes, 0
		/// to 0.35 and 0.65 to 1, leaving a gap in the middle. Being NonSerialized, these arrays
		/// are not restored by binary deserialization, and OnReload must refill them before Draw
		/// picks one.
		/// </summary>
		[NonSerialized]
		private float[] _fCompoundArray_0 = new float[]{0f,1f};
		[NonSerialized]
		private float[] _fCompoundArray_1 = new float[]{0f,0.35f,0.65f,1f};
		[NonSerialized]
		private float[] _fCompoundArray_2 = new float[]{0f,0.2f,0.4f,1f};
		[NonSerialized]
		private float[] _fCompoundArray_3 = new float[]{0f,0.6f,0.8f,1f};
		/// <summary>
		/// Six boundaries make three stripes: 0 to 0.15, 0.35 to 0.65 and 0.85 to 1.
		/// </summary>
		[NonSerialized]
		private float[] _fCompoundArray_4 = new float[]{0f,0.15f,0.35f,0.65f,0.85f,1f};
		/// <summary>
		/// Both setters keep this at 1 or more, so a hollow hit band in GetBaseRgn is never thinner
		/// than 1 on each side of the outline plus its margin.
		/// </summary>
		private float _fLineWidth = 1.0f;
		private Color _colorLine = Color.Black;
		/// <summary>
		/// Exactly Color.Transparent makes GetBaseRgn treat the interior as empty, so clicks inside
		/// a hollow rectangle miss it.
		/// </summary>
		private Color _colorFill = Color.Transparent;
		private System.Drawing.Drawing2D.DashStyle _dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
		private PointF _pfTopLeft = new PointF(0f,0f);
		private SizeF _sfSize = new SizeF(10f,10f);
		/// <summary>
		/// 0 draws a plain pen; 1 to 4 select _fCompoundArray_1 to _fCompoundArray_4 in Draw; any
		/// other value also leaves the pen plain.
		/// </summary>
		private int _nCompoundArrayIndex = 0;

		public GRectangle()
		{
			// _nID is inherited from GBase and tags the object's kind.
			_nID = ObjectIDs.Rectangle;
		}

		public string Name
		{
			get
			{
				return "GRectangle Class";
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
				// Anything below 1, including 0 and negatives, is raised to 1, so 0.5 becomes 1
				// and 2.5 is kept.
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

		public System.Drawing.Drawing2D.DashStyle DashStyle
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

		public PointF Position	//upper left position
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
				// Writes the X member of the stored point in place; Position replaces both
				// coordinates at once.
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
				// Each coordinate is truncated to an int, so X 10 with width 5 gives 12.5 and then
				// 12.
				return new Point((int)(_pfTopLeft.X + _sfSize.Width / 2), (int)(_pfTopLeft.Y + _sfSize.Height / 2));
			}
		}

		public override LineProperties LineProperty
		{
			get
			{
				// A new snapshot on each get; changing it does not change this shape until it is
				// assigned back through the setter.
				return new LineProperties
				{
					_bHasLine = true,
					_clrLine = this._colorLine,
					_dashStyle = this._dashStyle,
					_nCompoundArrayIndex = this._nCompoundArrayIndex,
					_fWidth = this._fLineWidth,
					_bHasCap = false,
				};
			}
			set
			{
				// A width of 0 or less leaves the current width alone, a width between 0 and 1
				// becomes 1, and Color.Empty leaves the line color alone, so a caller can send
				// only dash and compound changes; those two are always copied.
				if (value._fWidth <= 0)
				{
					//nop
				}
				else if (value._fWidth < 1)
				{
					this._fLineWidth = 1;
				}
				else
				{
					this._fLineWidth = value._fWidth;
				}
				if (value._clrLine != Color.Empty)
				{
					this._colorLine = value._clrLine;
				}
				this._dashStyle = value._dashStyle;
				this._nCompoundArrayIndex = value._nCompoundArrayIndex;
			}
		}

		public static void DrawPreview(Graphics g, Point ptFirst, Point ptSecond, float zoom)
		{
			// Scales into device pixels, rounding by adding 0.5 before truncating: 3 at zoom 1.5
			// is 4.5, plus 0.5 is 5.
			if (zoom != 1f)
			{
				ptFirst.X = (int)(ptFirst.X * zoom + 0.5f);
				ptFirst.Y = (int)(ptFirst.Y * zoom + 0.5f);
				ptSecond.X = (int)(ptSecond.X * zoom + 0.5f);
				ptSecond.Y = (int)(ptSecond.Y * zoom + 0.5f);
			}
			WndAPI.Rectangle32(g, ptFirst, ptSecond, 2);	//- reverse color
			return;
		}

		public override void Draw(Rectangle Rect, Graphics g)
		{
			// Drawing is skipped when the clip does not touch this shape's hit region, which
			// already includes the outline margin and, when selected, the handle strips.
			Region rgn = g.Clip;
			rgn.Intersect(GetRgn());
			if (rgn.IsEmpty(g))
			{
				return;
			}
			Pen pen = new Pen(_colorLine, _fLineWidth);
			// Index 0 and any index outside 1 to 4 leave the pen without a compound array.
			if (_nCompoundArrayIndex != 0)
			{
				if (_nCompoundArrayIndex == 1)
				{
					pen.CompoundArray = _fCompoundArray_1;
				}
				else if (_nCompoundArrayIndex == 2)
				{
					pen.CompoundArray = _fCompoundArray_2;
				}
				else if (_nCompoundArrayIndex == 3)
				{
					pen.CompoundArray = _fCompoundArray_3;
				}
				else if (_nCompoundArrayIndex == 4)
				{
					pen.CompoundArray = _fCompoundArray_4;
				}
			}
			pen.DashStyle = _dashStyle;
			// Position and size are truncated separately: top-left (10.7, 5.2) with size (20.9,
			// 8.4) becomes (10, 5) with size 20 by 8.
			Rectangle rect = new Rectangle((Point.Truncate(_pfTopLeft)), _sfSize.ToSize());
			// Filling comes first so the outline is painted over the fill's edge; a Transparent
			// fill still goes through FillRectangle.
			g.FillRectangle(new SolidBrush(_colorFill), rect);
			g.DrawRectangle(pen, rect);
			
			if(IsSelected)
			{
				ShowSelectedPoint(g);
			}
			return;
		}

		private void ShowSelectedPoint(Graphics g)
		{
			SizeF sfSize = Size;
			PointF pf = _pfTopLeft;
			// Each handle is a zero-size rectangle at the handle point inflated by 3 times this
			// radius, giving a 6 by 6 circle centred on that point.
			float fRadius = 1;	//point radius
			
			//draw points
			RectangleF rectPoint = RectangleF.Empty;
			Pen p = new Pen(Brushes.Black,fRadius);
			
			//upper left
			pf = _pfTopLeft;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//middle upper
			pf = _pfTopLeft;
			pf.X += sfSize.Width / 2;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//upper right
			pf = _pfTopLeft;
			pf.X += sfSize.Width;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//middle left
			pf = _pfTopLeft;
			pf.Y += sfSize.Height / 2;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//bottom left
			pf = _pfTopLeft;
			pf.Y += sfSize.Height;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//bottom middle
			pf = _pfTopLeft;
			pf.X += sfSize.Width / 2;
			pf.Y += sfSize.Height;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//bottom right
			pf = _pfTopLeft;
			pf.X += sfSize.Width;
			pf.Y += sfSize.Height;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
			
			//middle right
			pf = _pfTopLeft;
			pf.X += sfSize.Width;
			pf.Y += sfSize.Height / 2;
			rectPoint = new RectangleF(pf, new SizeF(0,0));
			rectPoint.Inflate(fRadius*3,fRadius*3);
			g.FillEllipse(Brushes.White, rectPoint);
			g.DrawEllipse(p, rectPoint);
		}
		
		private Region GetBaseRgn(PointF ptTopLeft, SizeF size, float fWidth, float fAdditional)
		{
			// The region is a band reaching fWidth + fAdditional outside the rectangle and, for a
			// Transparent fill, the same distance inside; any other fill keeps the whole inflated
			// rectangle. With width 1 and additional 2, a 100 by 50 rectangle at (0, 0) gives the
			// area from (-3, -3) to (103, 53), minus (3, 3) to (97, 47) when hollow.
			RectangleF rectf = new RectangleF(ptTopLeft, size);	//treat area
			rectf.Inflate(fWidth + fAdditional, fWidth + fAdditional);
			Region rgn = new Region(rectf);
			if (_colorFill == Color.Transparent)
			{
				rectf = new RectangleF(ptTopLeft, size);	//treat area
				rectf.Inflate(-(fWidth + fAdditional), -(fWidth + fAdditional));
				rgn.Exclude(rectf);
			}
			return rgn;
		}		
		
		private Region GetSelectedPointRegion()
		{
			//add rect and top left
			Region rgn = new Region(Rectangle.Empty);
			// Strips 8 wide starting 4 before each edge cover every handle box, since HitTest
			// tests handles within 4 of their points.
			float fAppend = 8;
			float fMargin = 4;
			
			// Top strip: from left - 4 to right + 4 across, top - 4 to top + 4 down; the next
			// three do the same for the left, right and bottom edges.
			RectangleF rectf = new RectangleF(_pfTopLeft.X - fMargin, _pfTopLeft.Y - fMargin, _sfSize.Width + fAppend, fAppend);
			rgn.Union(rectf);
			
			RectangleF rectf2 = new RectangleF(_pfTopLeft.X - fMargin, _pfTopLeft.Y - fMargin, fAppend, _sfSize.Height + fAppend);
			rgn.Union(rectf2);
			
			RectangleF rectf3 = new RectangleF(_pfTopLeft.X + _sfSize.Width - fMargin, _pfTopLeft.Y - fMargin, fAppend, _sfSize.Height + fAppend);
			rgn.Union(rectf3);
			
			RectangleF rectf4 = new RectangleF(_pfTopLeft.X - fMargin, _pfTopLeft.Y + _sfSize.Height - fMargin, _sfSize.Width + fAppend, fAppend);
			rgn.Union(rectf4);
			return rgn;
		}
		
		private Region GetRotateControlPointsRgn()
		{
			Region rgn = new Region(Rectangle.Empty);
			
			// Four 15 by 15 squares sit diagonally outside the corners, just beyond half the line
			// width; this first one starts the region and the rest are unioned in.
			RectangleF rectLT = new RectangleF(_pfTopLeft.X - _fLineWidth/2 - 15, _pfTopLeft.Y - _fLineWidth/2 - 15, 15, 15);
			rgn = new Region(rectLT);
			
			RectangleF rectRT = new RectangleF(_pfTopLeft.X + _sfSize.Width + _fLineWidth/2, _pfTopLeft.Y - _fLineWidth/2 - 15, 15, 15);
			rgn.Union(rectRT);
			
			RectangleF rectRD = new RectangleF(_pfTopLeft.X + _sfSize.Width + _fLineWidth/2, _pfTopLeft.Y + _sfSize.Height + _fLineWidth/2, 15, 15);
			rgn.Union(rectRD);
			
			RectangleF rectLD = new RectangleF(_pfTopLeft.X - _fLineWidth/2 - 15, _pfTopLeft.Y + _sfSize.Height + _fLineWidth/2, 15, 15);
			rgn.Union(rectLD);
			
			return rgn;
		}
		
		public override Region GetRgn() //- Get Region of GBase to determine whether it is hit
		{
			// A margin of 2 beyond the line width; HitTest's final body check uses 1, so a point
			// between the two margins passes this region but can still end as -1.
			Region rgn = GetBaseRgn(_pfTopLeft, _sfSize, _fLineWidth, 2f);
			if (IsSelected)
			{
				rgn.Union(GetSelectedPointRegion());
			}
			return rgn;
		}
		
		public override bool PtInRgn(Point point)	//- Determine whether point is in Region of GBase
		{
			Region rgn = this.GetRgn();
			return PointInRgn(rgn, point);
		}

		public override int HitTest(Point point)
		{
			Region rgn = this.GetRgn();
			// The rotation squares only widen this first gate; the returned value still comes from
			// the handle and body checks below.
			rgn.Union(GetRotateControlPointsRgn());
			if (!PointInRgn(rgn, point))
			{
				return -1;
			}
			// Handles are tested in a fixed order and the first box containing the point wins; in
			// a rectangle 4 wide the upper-left and middle-upper boxes overlap, and upper-left (1)
			// is returned. Codes: 1 upper left, 2 upper right, 3 bottom right, 4 bottom left, 5
			// middle upper, 6 middle right, 7 middle bottom, 8 middle left.
			if(IsSelected)
			{
				SizeF sfSize = Size;
				PointF pf = _pfTopLeft;
				float fRadius = 1;	//point radius
				
				//draw points
				RectangleF rectPoint = RectangleF.Empty;
			
				//upper left
				pf = _pfTopLeft;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				// Inflating by 4 makes an 8 by 8 box, a little larger than the 6 by 6 circle drawn
				// for the handle.
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 1;
				}
				
				//middle upper
				pf = _pfTopLeft;
				pf.X += sfSize.Width / 2;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 5;
				}
				
				//upper right
				pf = _pfTopLeft;
				pf.X += sfSize.Width;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 2;
				}
				
				//middle left
				pf = _pfTopLeft;
				pf.Y += sfSize.Height / 2;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 8;
				}
				
				//bottom left
				pf = _pfTopLeft;
				pf.Y += sfSize.Height;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 4;
				}
				
				//bottom middle
				pf = _pfTopLeft;
				pf.X += sfSize.Width / 2;
				pf.Y += sfSize.Height;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 7;
				}
				
				//bottom right
				pf = _pfTopLeft;
				pf.X += sfSize.Width;
				pf.Y += sfSize.Height;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 3;
				}
				
				//middle right
				pf = _pfTopLeft;
				pf.X += sfSize.Width;
				pf.Y += sfSize.Height / 2;
				rectPoint = new RectangleF(pf, new SizeF(0,0));
				rectPoint.Inflate(fRadius*4,fRadius*4);
				if (rectPoint.Contains(point))
				{
					return 6;
				}
			}
			
			// With width 1, a point 2.5 outside the top edge lies in GetRgn, which reaches 3 out,
			// but not in this band, which reaches 2 out, so it returns -1.
			if(PointInRgn(GetBaseRgn(_pfTopLeft, _sfSize, _fLineWidth, 1f), point))
			{
				return 0;
			}
			else
				return -1;
		}
		
		public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
		{
			RectangleF rectf = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
			// The stored rectangle is moved by ptTopLeft plus the mouse delta and only then scaled
			// by the zoom, so the offset is also scaled.
			rectf.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
			
			if(_fZoom != 1)
			{
				rectf.X *= _fZoom;
				rectf.Y *= _fZoom;
				rectf.Width *= _fZoom;
				rectf.Height *= _fZoom;
			}
			
			WndAPI.Rectangle32(g, new PointF(rectf.Left, rectf.Top), new PointF(rectf.Right, rectf.Bottom),2);
			// Same two-pass pattern as DrawSizing: with inverting drawing the second pass cancels
			// the first, so the first call after EndDrag or EndSize leaves no outline and clears
			// the flag, and later calls draw once each.
			if(_bFirstMove)
			{
				WndAPI.Rectangle32(g, new PointF(rectf.Left, rectf.Top), new PointF(rectf.Right, rectf.Bottom),2);
				_bFirstMove = false;
			}
			return;
		}

		
		//Release Mouse
		public override void EndDrag(int cx, int cy)
		{
			//cx, cy are delta of mouse position
			//move object by D(cx,cy)
			_pfTopLeft.X += cx;
			// cx and cy are added unscaled, while DrawDragging multiplies by _fZoom only for
			// display.
			_pfTopLeft.Y += cy;
			// Rearms the two-pass first feedback call for the next gesture.
			_bFirstMove = true;
			return;
		}
		
		public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
		{
			//cx, cy, Mouse Relative Positions
			RectangleF rectf = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
			rectf.Offset(ptTopLeft.X, ptTopLeft.Y);
			// Vertices go clockwise from the top-left: 0 top-left, 1 top-right, 2 bottom-right, 3
			// bottom-left; each handle moves only the vertices on its edges.
			PointF[] vertex = new PointF[4];		//four points
			vertex[0].X = rectf.Left;
			vertex[0].Y = rectf.Top;
			vertex[1].X = rectf.Right;
			vertex[1].Y = rectf.Top;
			vertex[2].X = rectf.Right;
			vertex[2].Y = rectf.Bottom;
			vertex[3].X = rectf.Left;
			vertex[3].Y = rectf.Bottom;
			if (nHitTest == 1)		//Upper left corner
			{
				vertex[0].X = rectf.Left + cx;
				vertex[0].Y = rectf.Top + cy;
				vertex[1].Y = rectf.Top + cy;
				vertex[3].X = rectf.Left + cx;
				// With Shift the opposite vertices move by the negated delta, so the box grows
				// about its centre: rectangle (0, 0, 100, 50) on handle 3 with cx 10, cy 5 gives
				// left -10, top -5, right 110, bottom 55, so 120 by 60 with the same centre. key
				// must equal Keys.ShiftKey exactly.
				if(key == Keys.ShiftKey)
				{
					vertex[2].X = rectf.Right - cx;
					vertex[2].Y = rectf.Bottom - cy;
					vertex[1].X = rectf.Right - cx;
					vertex[3].Y = rectf.Bottom - cy;
				}
			}
			else if (nHitTest == 2)	//Upper right corner
			{
				vertex[0].Y = rectf.Top + cy;
				vertex[1].X = rectf.Right + cx;
				vertex[1].Y = rectf.Top + cy;
				vertex[2].X = rectf.Right + cx;
				if(key == Keys.ShiftKey)
				{
					vertex[0].X = rectf.Left - cx;
					vertex[3].X = rectf.Left - cx;
					vertex[3].Y = rectf.Bottom - cy;
					vertex[2].Y = rectf.Bottom - cy;
				}
			}
			else if (nHitTest == 3)	//bottom right
			{
				vertex[1].X = rectf.Right + cx;
				vertex[2].X = rectf.Right + cx;
				vertex[2].Y = rectf.Bottom + cy;
				vertex[3].Y = rectf.Bottom + cy;
				if(key == Keys.ShiftKey)
				{
					vertex[1].Y = rectf.Top - cy;
					vertex[0].X = rectf.Left - cx;
					vertex[0].Y = rectf.Top - cy;
					vertex[3].X = rectf.Left - cx;
				}
			}
			else if (nHitTest == 4)	//bottom left
			{
				vertex[0].X = rectf.Left + cx;
				vertex[3].X = rectf.Left + cx;
				vertex[3].Y = rectf.Bottom + cy;
				vertex[2].Y = rectf.Bottom + cy;
				if(key == Keys.ShiftKey)
				{
					vertex[0].Y = rectf.Top - cy;
					vertex[1].X = rectf.Right - cx;
					vertex[1].Y = rectf.Top - cy;
					vertex[2].X = rectf.Right - cx;
				}
			}
			else if (nHitTest == 5)	//middle upper
			{
				vertex[0].Y = rectf.Top + cy;
				vertex[1].Y = rectf.Top + cy;
			}
			else if (nHitTest == 6)	//middle right
			{
				vertex[1].X = rectf.Right + cx;
				vertex[2].X = rectf.Right + cx;
			}
			else if (nHitTest == 7) //middle bottom
			{
				vertex[2].Y = rectf.Bottom + cy;
				vertex[3].Y = rectf.Bottom + cy;
			}
			else if (nHitTest == 8)	//middle left
			{
				vertex[0].X = rectf.Left + cx;
				vertex[3].X = rectf.Left + cx;
			}
			
			//zoom
			for (int i = 0; i < vertex.Length; ++i)
			{
				// The zoom is applied after the handle offsets, and each vertex is truncated to
				// int when drawn.
				vertex[i].X *= _fZoom;
				vertex[i].Y *= _fZoom;
			}
			
			IntPtr hDC = g.GetHdc();
			IntPtr hPen = WndAPI.CreatePen((int)PenStyle.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
			IntPtr hOldPen = IntPtr.Zero;
			// R2_NOTXORPEN makes drawing the same line twice leave the pixels as they were, which
			// both this call's erase pass and the next call's redraw depend on; TRANSPARENT keeps
			// the dotted pen's gaps unpainted.
			int oldMode = WndAPI.SetROP2(hDC, (int)ROP2.R2_NOTXORPEN);
			int oldBkMode = WndAPI.SetBkMode(hDC, (int)SetBkMode.TRANSPARENT);
			hOldPen = WndAPI.SelectObject(hDC, hPen);
			//draw new
			WndAPI.MoveToEx(hDC, (int)vertex[0].X, (int)vertex[0].Y, 0);
			WndAPI.LineTo(hDC, (int)vertex[1].X, (int)vertex[1].Y);
			WndAPI.MoveToEx(hDC, (int)vertex[1].X, (int)vertex[1].Y, 0);
			WndAPI.LineTo(hDC, (int)vertex[2].X, (int)vertex[2].Y);
			WndAPI.MoveToEx(hDC, (int)vertex[2].X, (int)vertex[2].Y, 0);
			WndAPI.LineTo(hDC, (int)vertex[3].X, (int)vertex[3].Y);
			WndAPI.MoveToEx(hDC, (int)vertex[3].X, (int)vertex[3].Y, 0);
			WndAPI.LineTo(hDC, (int)vertex[0].X, (int)vertex[0].Y);
			
			if(_bFirstMove)
			{
				//erase old
				WndAPI.MoveToEx(hDC, (int)vertex[0].X, (int)vertex[0].Y, 0);
				WndAPI.LineTo(hDC, (int)vertex[1].X, (int)vertex[1].Y);
				WndAPI.MoveToEx(hDC, (int)vertex[1].X, (int)vertex[1].Y, 0);
				WndAPI.LineTo(hDC, (int)vertex[2].X, (int)vertex[2].Y);
				WndAPI.MoveToEx(hDC, (int)vertex[2].X, (int)vertex[2].Y, 0);
				WndAPI.LineTo(hDC, (int)vertex[3].X, (int)vertex[3].Y);
				WndAPI.MoveToEx(hDC, (int)vertex[3].X, (int)vertex[3].Y, 0);
				WndAPI.LineTo(hDC, (int)vertex[0].X, (int)vertex[0].Y);
				_bFirstMove = false;
			}
			
			// Mode, background mode and pen are restored before the HDC goes back to the Graphics,
			// and the pen is deselected before DeleteObject so no GDI object in use is deleted.
			WndAPI.SetROP2(hDC, oldMode);
			WndAPI.SetBkMode(hDC, oldBkMode);
			WndAPI.SelectObject(hDC, hOldPen);
			g.ReleaseHdc(hDC);
			WndAPI.DeleteObject(hPen);
			GC.Collect();
			
			return;
		}
		
		public override void EndSize(int cx, int cy, int nHitTest, Keys key)
		{
			RectangleF rectf = new RectangleF(_pfTopLeft.X, _pfTopLeft.Y, _sfSize.Width, _sfSize.Height);
			if (nHitTest == 1)		//Upper left corner
			{
				// Left-edge rule: within the width the left edge moves by cx; past the right edge
				// the box flips. Width 100 with cx 30 gives X + 30 and width 70; with cx 130 X
				// moves to the old right edge and the width becomes 30.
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
			else if (nHitTest == 2)	//Upper right corner
			{
				// Right-edge rule: a drag left past the left edge flips the box. Width 100 with cx
				// -130 gives X - 30 and width 30, so the size stays non-negative.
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
			else if (nHitTest == 3)	//bottom right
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
			else if (nHitTest == 4)	//bottom left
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
			else if (nHitTest == 5)	//middle upper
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
			else if (nHitTest == 6)	//middle right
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
			else if (nHitTest == 7) //middle bottom
				if (cy >= -_sfSize.Height)
				{
					_sfSize.Height += cy;
				}
				else
				{
					_pfTopLeft.Y += cy + _sfSize.Height;
					_sfSize.Height = Math.Abs(cy + _sfSize.Height);
				}
			else if (nHitTest == 8)	//middle left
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
			
			// With Shift held the corner result above is replaced: the box is rebuilt from the
			// original rectangle, with the opposite corner mirrored about the centre, so both
			// sides move by the delta. Edge handles 5 to 8 keep the unmirrored size.
			if(key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
			{
				PointF[] vertex = new PointF[4];		//four points
				vertex[0].X = rectf.Left;
				vertex[0].Y = rectf.Top;
				vertex[1].X = rectf.Right;
				vertex[1].Y = rectf.Top;
				vertex[2].X = rectf.Right;
				vertex[2].Y = rectf.Bottom;
				vertex[3].X = rectf.Left;
				vertex[3].Y = rectf.Bottom;

				if (nHitTest == 1)		//Upper left corner
				{
					vertex[0].X = rectf.Left + cx;
					vertex[0].Y = rectf.Top + cy;
					vertex[1].Y = rectf.Top + cy;
					vertex[3].X = rectf.Left + cx;
					if(key == Keys.ShiftKey)
					{
						vertex[2].X = rectf.Right - cx;
						vertex[2].Y = rectf.Bottom - cy;
						vertex[1].X = rectf.Right - cx;
						vertex[3].Y = rectf.Bottom - cy;
					}
				}
				else if (nHitTest == 2)	//Upper right corner
				{
					vertex[0].Y = rectf.Top + cy;
					vertex[1].X = rectf.Right + cx;
					vertex[1].Y = rectf.Top + cy;
					vertex[2].X = rectf.Right + cx;
					if(key == Keys.ShiftKey)
					{
						vertex[0].X = rectf.Left - cx;
						vertex[3].X = rectf.Left - cx;
						vertex[3].Y = rectf.Bottom - cy;
						vertex[2].Y = rectf.Bottom - cy;
					}
				}
				else if (nHitTest == 3)	//bottom right
				{
					vertex[1].X = rectf.Right + cx;
					vertex[2].X = rectf.Right + cx;
					vertex[2].Y = rectf.Bottom + cy;
					vertex[3].Y = rectf.Bottom + cy;
					if(key == Keys.ShiftKey)
					{
						vertex[1].Y = rectf.Top - cy;
						vertex[0].X = rectf.Left - cx;
						vertex[0].Y = rectf.Top - cy;
						vertex[3].X = rectf.Left - cx;
					}
				}
				else if (nHitTest == 4)	//bottom left
				{
					vertex[0].X = rectf.Left + cx;
					vertex[3].X = rectf.Left + cx;
					vertex[3].Y = rectf.Bottom + cy;
					vertex[2].Y = rectf.Bottom + cy;
					if(key == Keys.ShiftKey)
					{
						vertex[0].Y = rectf.Top - cy;
						vertex[1].X = rectf.Right - cx;
						vertex[1].Y = rectf.Top - cy;
						vertex[2].X = rectf.Right - cx;
					}
				}
				
				// The new top-left is the smallest X and Y among the vertices, which handles a
				// mirrored drag past the centre: handle 1 on (0, 0, 100, 50) with cx 60 puts the
				// left at 60 and the right at 40, so X becomes 40.
				_pfTopLeft = vertex[0];
				foreach (PointF pfWalk in vertex)
				{
					_pfTopLeft.X = Math.Min(_pfTopLeft.X, pfWalk.X);
					_pfTopLeft.Y = Math.Min(_pfTopLeft.Y, pfWalk.Y);
				}
				// Width comes from vertices 0 and 1 and height from vertices 0 and 3, with Abs
				// keeping both non-negative after a crossover; in the example above the width is
				// 20.
				_sfSize.Width = Math.Abs(vertex[0].X - vertex[1].X);
				_sfSize.Height = Math.Abs(vertex[0].Y - vertex[3].Y);
			}
			_bFirstMove = true;
			return;
		}
		
		public override void DrawRotating(Graphics graphics, Point ptTopLeft, float fAngleAdd)
		{
			//we do not have to rotate rectangle
			return;
		}

		public override Color GetFillColor()
		{
			return this.FillColor;
		}

		public override void SetFillColor(Color c)
		{
			// Color.Empty is ignored so a caller can pass it to mean no change; every other color,
			// Transparent included, is stored.
			if (c != Color.Empty)
			{
				this.FillColor = c;
			}
		}

		public override GBase Copy()
		{
			// The copy starts unselected with a fresh constructor state, so its ID and compound
			// arrays come from the constructor; fields not set here, such as _fZoom and
			// _bFirstMove, keep a new object's values.
			GRectangle R = new GRectangle();
			R._bSelected = false;
			R._colorFill = this._colorFill;
			R._colorLine = this._colorLine;
			R._dashStyle = this._dashStyle;
			R._nCompoundArrayIndex = this._nCompoundArrayIndex;
			R._fAngle = this._fAngle;
			R._fLineWidth = this._fLineWidth;
			R._pfTopLeft = this._pfTopLeft;
			R._sfSize = this._sfSize;
			return R;
		}
		
		public bool MyEquals(GRectangle r, GRectangle r_b)
		{
			// Compares the two arguments, not this instance; the compound array index is not part
			// of the comparison, and angle, position and size must match exactly as floats.
			if( (r.FillColor != r_b.FillColor) ||
				(r.ForeColor != r_b.ForeColor) ||
				(r.DashStyle != r_b.DashStyle) ||
				(r.Angle != r_b.Angle) ||
				(r.LineWidth != r_b.LineWidth) ||
				(r.Position != r_b.Position) ||
				(r.Size != r_b.Size)
			  )
			  return false;
			return true;	//equal
		}

		public override Rectangle GetBound()
		{
			// Adding 0.5 before truncating rounds half the line width up: width 1 gives 1 extra
			// pixel on each side, and width 4 gives 2.5, truncated to 2.
			float fAppend = _fLineWidth / 2 + 0.5f;
			int nAppend = (int)fAppend;	//nAppend pixel(s) outside
			// The extra 1 in width and height covers the pixel column and row at X + Width and Y +
			// Height, where the outline stroke also lands.
			Rectangle rect = new Rectangle((int)(_pfTopLeft.X - nAppend), (int)(_pfTopLeft.Y - nAppend), (int)(_sfSize.Width + nAppend * 2 + 1), (int)(_sfSize.Height + nAppend * 2 + 1));
			return rect;
		}
		
		public override void OnReload()
		{
			// Called after deserialization, because NonSerialized fields come back empty without
			// their initializers; without this, Draw would hand a missing array to the pen for
			// indexes 1 to 4.
			_fCompoundArray_0 = new float[2]{0f,1f};
			this._fCompoundArray_1 = new float[]{0f,0.35f,0.65f,1f};
			this._fCompoundArray_2 = new float[]{0f,0.2f,0.4f,1f};
			this._fCompoundArray_3 = new float[]{0f,0.6f,0.8f,1f};
			this._fCompoundArray_4 = new float[]{0f,0.15f,0.35f,0.65f,0.85f,1f};
		}
		
		public override System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath()
		{
			RectangleF rectf = new RectangleF(_pfTopLeft, _sfSize);	//treat area
			rectf.Inflate(_fLineWidth, _fLineWidth);
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// The outer rectangle is inflated by the line width and the inner one is deflated by
			// it; under the path's default alternate fill mode the enclosed area is the band
			// between them, 2 line widths thick, whatever the fill color.
			path.AddRectangle(rectf);
			rectf = new RectangleF(_pfTopLeft, _sfSize);	//treat area
			rectf.Inflate(-_fLineWidth, -_fLineWidth);
			path.AddRectangle(rectf);
			return path;
		}
	}
}
