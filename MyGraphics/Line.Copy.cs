/*
 * Defines a serializable two-point line shape that draws itself with a GDI+ pen, builds regions
 * and a path for invalidation, hit testing and outlines, and draws dotted rubber-band feedback
 * while it is moved or resized. Style state (width, color, dash, caps and compound index) is set
 * mainly through LineProperty and read by Draw, GetCapsRgn and Copy, while the geometry is just
 * the two endpoints. GetLineBaseRgn and GetGraphicsPath build the same padded quadrilateral around
 * the segment, with different margins and precision. DrawDragging and DrawSizing draw a dotted
 * line in NOT-XOR mode from the offsets passed in, and EndDrag and EndSize then commit those same
 * offsets to the endpoints and set _bFirstMove again. After deserialization, OnReload has to
 * rebuild the compound arrays before Draw relies on them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics 
{	
	/// <summary>
	/// Endpoints are kept in unzoomed coordinates; only DrawPreview, DrawDragging and DrawSizing
	/// multiply by a zoom factor, while Draw, the regions and the hit tests use the stored values
	/// directly.
	/// </summary>
	[Serializable]
	public class Line : GBase 
	{
        //----------
		// Data Members
		//----------
		private float _fLineWidth       = 1.0f;
		private Color _color            = Color.Black;
		private DashStyle _dashStyle    = DashStyle.Solid;
		private DashCap _dashCap        = DashCap.Flat;
		/// <summary>
		/// Caps have no setters of their own; they change only through LineProperty, which refuses
		/// LineCap.Custom, or through Copy.
		/// </summary>
		private LineCap _StartCap       = LineCap.Flat;
		private LineCap _EndCap         = LineCap.Flat;
		/// <summary>
		/// Cap scales start at 1 by 1, and LineProperty accepts a scale only when both sides are at
		/// least 1, so stored scales stay at or above 1 in both dimensions.
		/// </summary>
		private SizeF _sfStartCapScale  = new SizeF( 1, 1 );
		private SizeF _sfEndCapScale    = new SizeF( 1, 1 );
		/// <summary>
		/// Picks the compound array Draw applies: values 1 to 4 select the matching array, while 0
		/// or any other value leaves the pen as a single solid band. LineProperty stores the
		/// incoming value without a range check.
		/// </summary>
		private int	_nCompoundArrayIndex= 0;
		/// <summary>
		/// Each compound array lists start/end pairs across the pen width as fractions from 0 to 1;
		/// for example {0, 0.35, 0.65, 1} draws two bands covering 0–35% and 65–100% with a gap
		/// between them. These arrays are not serialized and are rebuilt by OnReload.
		/// </summary>
		[NonSerialized]private float[] _fCompoundArray_0= new float[]{ 0.0f, 1.0f };
		[NonSerialized]private float[] _fCompoundArray_1= new float[]{ 0.0f,0.35f,0.65f, 1.0f };
		[NonSerialized]private float[] _fCompoundArray_2= new float[]{ 0.0f,0.2f, 0.4f, 1.0f };
		[NonSerialized]private float[] _fCompoundArray_3= new float[]{ 0.0f,0.6f, 0.8f, 1.0f };
		[NonSerialized]private float[] _fCompoundArray_4= new float[]{ 0.0f,0.15f,0.35f,0.65f, 0.85f, 1.0f };
		/// <summary>
		/// The order of the endpoints matters for caps: the start cap belongs to the first point
		/// and the end cap to the second, both in Draw and in GetCapsRgn.
		/// </summary>
		private Point _ptFirst = new Point( 0, 0 );
		private Point _ptSecond= new Point( 0, 0 );
		
        //----------
		// Constructor
		//----------
		public Line() 
		{ 
			_nID = ObjectIDs.Line; 
		}

        //----------
        // Properties
        //----------
		public string Name
		{
			get { return "Line Class"; }
		}
		public float LineWidth
		{
			get { return _fLineWidth; }
			set 
			{
				// Widths below 1 are raised to 1, so 0.5 or a negative value stores 1.0. Since
				// LineProperty and Copy keep the same floor, the getter always returns at least 1.
				if( value < 1.0f )
					_fLineWidth = 1.0f;
				else
					_fLineWidth = value; 
			}
		}
		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}
		/// <summary>
		/// A line has no interior, so it reports no fill color.
		/// </summary>
		public override bool HasFillColor
		{
			get { return false;	}
		}
		public DashStyle DashStyle
		{
			get { return _dashStyle;}
			set { _dashStyle = value;}
		}
		public DashCap DashCap
		{
			get { return _dashCap; }
			set { _dashCap = value;}
		}
		public LineCap EndCap
		{
			get { return _EndCap;	}
		}
		public LineCap StartCap
		{
			get	{ return _StartCap;	}
		}
		public SizeF StartCapScale
		{
			get { return _sfStartCapScale; }
		}
		public SizeF EndCapScale
		{
			get	{ return _sfEndCapScale;}
		}
		public int CompoundArrayIndex
		{
			get { return _nCompoundArrayIndex; }
		}
		public Point FirstPoint
		{
			get { return _ptFirst; }
			set { _ptFirst = value; }
		}
		public Point SecondPoint
		{
			get { return _ptSecond; }
			set { _ptSecond = value; }
		}
		public override Point Center
		{
			// Integer division truncates, so endpoints (0,0) and (3,5) give a center of (1,2).
			get { return new Point( (_ptFirst.X+_ptSecond.X)/2, (_ptFirst.Y+_ptSecond.Y)/2 );}
		}

        public override LineProperties LineProperty
        {
            get
            {
                // Builds a fresh snapshot on each call, with _bHasLine and _bHasCap set to true;
                // the dash cap is not part of it, so it changes only through the DashCap property
                // or Copy.
                return new LineProperties
                {
                    _bHasLine = true,
                    _clrLine = _color,
                    _dashStyle = _dashStyle,
                    _nCompoundArrayIndex = _nCompoundArrayIndex,
                    _fWidth = _fLineWidth,
                    _bHasCap = true,
                    _startCap = _StartCap,
                    _scaleStartCap = _sfStartCapScale,
                    _endCap = _EndCap,
                    _scaleEndCap = _sfEndCapScale
                };
            }
            // Setting performs a partial update. A width of 0 or less keeps the current width, and
            // a width between 0 and 1 becomes 1 (0.4 becomes 1.0). Color.Empty keeps the current
            // color, and LineCap.Custom keeps the current cap. A cap scale is taken only when both
            // its width and height are at least 1, so (2, 0.5) is ignored. Dash style and compound
            // index are always overwritten.
            set
            {
                //
                //	Line Width.
                //
                if ( value._fWidth <= 0.0f )
                {}
                else if ( value._fWidth < 1.0f )
                    _fLineWidth = 1.0f;
                else
                    _fLineWidth = value._fWidth;
                //
                //	Line Color.
                //
                if ( value._clrLine != Color.Empty )
                    _color = value._clrLine;
                //
                //	Line Style.
                //
                _dashStyle = value._dashStyle;
                _nCompoundArrayIndex = value._nCompoundArrayIndex;

                //
                //	Start Cap.
                //
                if ( value._startCap != LineCap.Custom )
                    _StartCap = value._startCap;
                if ( value._scaleStartCap.Width >= 1.0f && value._scaleStartCap.Height >= 1.0f )
                    _sfStartCapScale = value._scaleStartCap;
                //
                //	End Cap.
                //
                if ( value._endCap != LineCap.Custom )
                    _EndCap = value._endCap;
                if ( value._scaleEndCap.Width >= 1.0f && value._scaleEndCap.Height >= 1.0f )
                    _sfEndCapScale = value._scaleEndCap;
            }
        }

        //----------
		// Private Functions
		//----------
        public static void DrawPreview(Graphics g, Point ptFirst, Point ptSecond, float zoom)
        {
            // Points are scaled by zoom and rounded by adding 0.5 before the int cast truncates:
            // with zoom 1.5, x = 3 becomes 4.5 + 0.5 = 5, and x = 10 becomes 15.5, which truncates
            // to 15.
            if (zoom != 1.0f)
            {
                ptFirst.X = (int)(ptFirst.X * zoom + 0.5f);
                ptFirst.Y = (int)(ptFirst.Y * zoom + 0.5f);
                ptSecond.X = (int)(ptSecond.X * zoom + 0.5f);
                ptSecond.Y = (int)(ptSecond.Y * zoom + 0.5f);
            }

            // While the HDC is held, the Graphics object must not be drawn on; every call up to
            // ReleaseHdc goes through the raw handle instead.
            IntPtr hDC1 = g.GetHdc();

            IntPtr hPen1 = WndAPI.CreatePen((int)WndAPI.PenStyle.PS_DOT, 1, WndAPI.RGB(0, 0, 0));

            IntPtr hbrush = IntPtr.Zero;

            // NOT-XOR mode makes the dotted line reversible: drawing the same segment again in the
            // same place restores the pixels beneath it, so repeating the call with identical
            // points removes the preview. The previous raster mode and background mode are saved
            // so they can be put back.
            int nDrawMode = WndAPI.SetROP2(hDC1, (int)WndAPI.DrawMode.R2_NOTXORPEN);
            int nOldBkMode = WndAPI.SetBkMode(hDC1, (int)WndAPI.BackMode.TRANSPARENT);

            // SelectObject returns the object it replaces; that previous object, held in hbrush,
            // is selected back before the HDC is released so the DC is left as it was.
            hbrush = WndAPI.SelectObject(hDC1, hPen1);

            WndAPI.MoveToEx(hDC1, ptFirst.X, ptFirst.Y, 0);
            WndAPI.LineTo(hDC1, ptSecond.X, ptSecond.Y);

            WndAPI.SetROP2(hDC1, nDrawMode);
            WndAPI.SetBkMode(hDC1, nOldBkMode);

            WndAPI.SelectObject(hDC1, hbrush);
            g.ReleaseHdc(hDC1);

            // The pen is deleted only after the previous object has been reselected and the HDC
            // released, because a GDI object should not be deleted while it is selected into a DC.
            WndAPI.DeleteObject(hPen1);

            GC.Collect();
        }
		/// <summary>
		/// Creates a new GDI+ pen from the stored style on every call and draws between the stored
		/// endpoints without zoom; lock(this) keeps two threads from drawing the same line at once.
		/// </summary>
		public override void Draw( Rectangle Rect, Graphics g ) 
		{
			lock( this )
			{
				Pen pen = new Pen( _color, _fLineWidth );

				// These branches read the compound arrays, so OnReload must have restored them
				// after deserialization; index 0 or any value outside 1 to 4 leaves CompoundArray
				// unset.
				if( _nCompoundArrayIndex == 0 )
				{}
				else if( _nCompoundArrayIndex == 1 )
					pen.CompoundArray	= _fCompoundArray_1;
				else if( _nCompoundArrayIndex == 2 )
					pen.CompoundArray	= _fCompoundArray_2;
				else if( _nCompoundArrayIndex == 3 )
					pen.CompoundArray	= _fCompoundArray_3;
				else if( _nCompoundArrayIndex == 4 )
					pen.CompoundArray	= _fCompoundArray_4;

				pen.DashCap				= _dashCap;
				pen.DashStyle			= _dashStyle;
				// The stored cap kind and scale are turned into pen caps here; the start cap lands
				// on the first point and the end cap on the second.
				pen.CustomStartCap		= CreateCustomCap( _StartCap, _sfStartCapScale );
				pen.CustomEndCap		= CreateCustomCap( _EndCap, _sfEndCapScale ); 
			
				g.DrawLine( pen, _ptFirst, _ptSecond );

				// The handles are drawn after the line so they sit on top of it.
				if( IsSelected ) 
					ShowSelectedPoint( g );	   // 选择状态下显示选择点
			}
		}
        private void ShowSelectedPoint(Graphics g)
        {
            // Handle size is 7 divided by PageScale, so with PageScale 2 each circle is 3.5 world
            // units across and still 7 page units after scaling. Subtracting half the size from
            // each coordinate centers the circle on its endpoint.
            float fPoint = g.PageScale;
            float fLine = 1.0f;	//	在selected状态下，线宽不变
            Pen pen = new Pen(Color.Black, 1);
            PointF sPoint = new PointF(0.0f, 0.0f);
            PointF ePoint = new PointF(0.0f, 0.0f);

            sPoint.X = FirstPoint.X - 7.0f * fLine / fPoint / 2;
            sPoint.Y = FirstPoint.Y - 7.0f * fLine / fPoint / 2;
            ePoint.X = SecondPoint.X - 7.0f * fLine / fPoint / 2;
            ePoint.Y = SecondPoint.Y - 7.0f * fLine / fPoint / 2;
            //
            //	用黑色画圆
            //
            g.FillEllipse(new SolidBrush(Color.White), sPoint.X, sPoint.Y, 7 * fLine / fPoint, 7 * fLine / fPoint);
            g.DrawEllipse(pen, sPoint.X, sPoint.Y, 7 * fLine / fPoint, 7 * fLine / fPoint);

            g.FillEllipse(new SolidBrush(Color.White), ePoint.X, ePoint.Y, 7 * fLine / fPoint, 7 * fLine / fPoint);
            g.DrawEllipse(pen, ePoint.X, ePoint.Y, 7 * fLine / fPoint, 7 * fLine / fPoint);

            pen.Dispose();
        }
		//----------
		// Region Drawings
		//----------
		public static Region GetPreviewRgn( Point ptFirst, Point ptSecond, float fWidth )
		{
			// Previews use a 2-unit margin around the segment, narrower than the 5 used by GetRgn
			// and the 4 used by the hit tests.
			return GetLineBaseRgn( ptFirst, ptSecond, fWidth ); 
		}
		
		public override Region GetRgn() 
		{
			// The invalidation region joins three parts: the body padded by 5 units, the 10 by 10
			// handle squares when the line is selected, and a square around each cap that is not
			// Flat.
			Region rgn = GetLineBaseRgn( FirstPoint, SecondPoint, LineWidth, 5.0f ); 
			if( IsSelected )
				rgn.Union( GetSelectedPointRegion() );

			rgn.Union( GetCapsRgn() );
			return rgn;
		}


		private static Region GetLineBaseRgn( Point ptFirst, Point ptSecond, float fWidth )
		{
			return GetLineBaseRgn( ptFirst, ptSecond, fWidth, 2.0f ); 
		}

		private static Region GetLineBaseRgn( Point ptFirst, Point ptSecond, 
									 float fWidth, float fAdditional ) 
		{
			// This is half the width rounded to the nearest integer: width 3 gives 1.5 + 0.5 = 2,
			// and width 1 gives 1.
			int newLine = (int)( fWidth/2 + 0.5f );			// 四舍五入后的Line宽度的一半
			// When both endpoints coincide, fLen is 0 and the cosine and sine below are NaN. That
			// case enters both the vertical and the horizontal branch, neither of which reads
			// them, and the horizontal branch runs last, so its square is the result.
			float fLen = (float)System.Math.Sqrt( (ptFirst.X - ptSecond.X) * (ptFirst.X - ptSecond.X)  
					+ (ptFirst.Y - ptSecond.Y) * (ptFirst.Y - ptSecond.Y) );
			float fcosA = System.Math.Abs((ptFirst.X - ptSecond.X)/fLen);
			float fsinA = System.Math.Abs((ptFirst.Y - ptSecond.Y)/fLen);
            Point newFirstPoint;	// 使x小的端点在Y方向偏大的一端。
            Point newSecondPoint;
            Point ptPoint = new Point();
            Point[] ptResult = new Point[4];
	
			// 为画选择状态下的矩形留扩展, 扩大fAdditional个像素
			// 线型上为上左，上右，下右，下左，阔度为“扩展”+“线宽”的1/2
			
			// 第二第四象限静差值
			if( (ptFirst.X-ptSecond.X)*(ptFirst.Y-ptSecond.Y) < 0 ) //第二第四象限
			{
				// In this branch one coordinate rises while the other falls. The end with the
				// larger X becomes newFirstPoint. Both ends are pushed outward along the segment
				// by fAdditional + newLine, then each is split sideways into two corners by the
				// same distance, with each product truncated to int.
				if( ptFirst.X > ptSecond.X )
				{
					newFirstPoint = ptFirst;
					newSecondPoint= ptSecond;
				}
				else
				{
					newFirstPoint = ptSecond;
					newSecondPoint= ptFirst;
				}
				newFirstPoint.Offset( (int)((fAdditional+newLine)*fcosA), 
										-(int)((fAdditional+newLine)*fsinA) );
				newSecondPoint.Offset(-(int)((fAdditional+newLine)*fcosA),
										(int)((fAdditional+newLine)*fsinA) );

                ptPoint.X = newFirstPoint.X - (int)((fAdditional + newLine) * fsinA);
                ptPoint.Y = newFirstPoint.Y - (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 0 );

				ptPoint.X = newFirstPoint.X + (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newFirstPoint.Y + (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 1 );
				
				ptPoint.X = newSecondPoint.X + (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newSecondPoint.Y + (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 2 );
				
				ptPoint.X = newSecondPoint.X - (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newSecondPoint.Y - (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 3 );
 			}
			
			// 第一第三象限差值
			if( (ptFirst.X-ptSecond.X)*(ptFirst.Y-ptSecond.Y) > 0 ) //第一第三象限
			{
				// Example with margin 2 and width 1 (newLine 1, distance 3) for points (0,0) and
				// (30,40): the length is 50, cos is 0.6 and sin is 0.8, so the steps are (int)1.8
				// = 1 and (int)2.4 = 2. The ends extend to (-1,-2) and (31,42), and the corners
				// come out as (1,-3), (-3,-1), (29,43) and (33,41).
				if( ptFirst.X > ptSecond.X )
				{
					newFirstPoint = ptSecond;
					newSecondPoint= ptFirst;
				}
				else
				{
					newFirstPoint = ptFirst;
					newSecondPoint= ptSecond;
				}

				newFirstPoint.Offset( -(int)((fAdditional+newLine)*fcosA), 
										-(int)((fAdditional+newLine)*fsinA) );
				newSecondPoint.Offset( (int)((fAdditional+newLine)*fcosA), 
										(int)((fAdditional+newLine)*fsinA) );

                ptPoint.X = newFirstPoint.X + (int)((fAdditional + newLine) * fsinA);
                ptPoint.Y = newFirstPoint.Y - (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 0 );

				ptPoint.X = newFirstPoint.X - (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newFirstPoint.Y + (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 1 );
				
				ptPoint.X = newSecondPoint.X - (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newSecondPoint.Y + (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 2 );
				
				ptPoint.X = newSecondPoint.X + (int)((fAdditional + newLine) * fsinA);
				ptPoint.Y = newSecondPoint.Y - (int)((fAdditional + newLine) * fcosA);
				ptResult.SetValue( ptPoint, 3 );
			}
			
			// 当线为垂直线画，差值		
			if( ptFirst.X - ptSecond.X == 0 )
			{
				// For a vertical segment the box is axis-aligned, reaching fAdditional + newLine
				// past each side and past each end, with the lower-Y end taken as newFirstPoint.
				if( ptFirst.Y < ptSecond.Y )
				{
					newFirstPoint = ptFirst;
					newSecondPoint= ptSecond;
				}
				else
				{
					newFirstPoint = ptSecond;
					newSecondPoint= ptFirst;
				}

				ptPoint.X = (int)(newFirstPoint.X - fAdditional - newLine);
				ptPoint.Y = (int)(newFirstPoint.Y - fAdditional - newLine);
				ptResult.SetValue( ptPoint, 0 );

				ptPoint.X = (int)(newFirstPoint.X + fAdditional + newLine);
				ptPoint.Y = (int)(newFirstPoint.Y - fAdditional - newLine);
				ptResult.SetValue( ptPoint, 1 );
				
				ptPoint.X = (int)(newSecondPoint.X + fAdditional + newLine);
				ptPoint.Y = (int)(newSecondPoint.Y + fAdditional + newLine);
				ptResult.SetValue( ptPoint, 2 );
				
				ptPoint.X = (int)(newSecondPoint.X - fAdditional - newLine);
				ptPoint.Y = (int)(newSecondPoint.Y + fAdditional + newLine);
				ptResult.SetValue( ptPoint, 3 );
			}
			
			// 当线为水平画，差值
			if( ptFirst.Y - ptSecond.Y == 0)
			{ 
				// This mirrors the vertical case with the smaller-X end first: (0,0) to (10,0)
				// with margin 2 and width 1 gives corners (-3,-3), (-3,3), (13,3) and (13,-3).
				if( ptFirst.X < ptSecond.X )	
                {
					newFirstPoint = ptFirst;
                    newSecondPoint = ptSecond;
                }
				else
				{
					newFirstPoint = ptSecond;
					newSecondPoint= ptFirst;
				}

				ptPoint.X = (int)(newFirstPoint.X - fAdditional - newLine);
				ptPoint.Y = (int)(newFirstPoint.Y - fAdditional - newLine);
				ptResult.SetValue( ptPoint, 0 );

				ptPoint.X = (int)(newFirstPoint.X - fAdditional - newLine);
				ptPoint.Y = (int)(newFirstPoint.Y + fAdditional + newLine);
				ptResult.SetValue( ptPoint, 1 );
				
				ptPoint.X = (int)(newSecondPoint.X + fAdditional + newLine);
				ptPoint.Y = (int)(newSecondPoint.Y + fAdditional + newLine);
				ptResult.SetValue( ptPoint, 2 );
				
				ptPoint.X = (int)(newSecondPoint.X + fAdditional + newLine);
				ptPoint.Y = (int)(newSecondPoint.Y - fAdditional - newLine);
				ptResult.SetValue( ptPoint, 3 );			
			}    
                            

		    // The four corners are joined in order and the region covers the quadrilateral they
		    // enclose.
		    GraphicsPath gp = new GraphicsPath();
		    gp.AddLines( ptResult );
			return new Region( gp );
		}
		
		/// <summary>
		/// Builds two 10 by 10 squares centered on the endpoints, made by inflating an empty
		/// rectangle by 5 each way; HitTest uses the same squares to find the handles.
		/// </summary>
		private Region GetSelectedPointRegion()
		{
			Region rgn = new Region( Rectangle.Empty );
			Rectangle rect = new Rectangle( FirstPoint, new Size( 0, 0 ) );
			rect.Inflate( 5, 5 );
			rgn.Union( new Region( rect ) );
			rect = new Rectangle( SecondPoint, new Size( 0, 0 ) );
			rect.Inflate( 5, 5 );
			rgn.Union( new Region( rect ) );
			return rgn;
		}
		private Region GetCapsRgn() 
		{
			// Adds a square around each endpoint whose cap is not Flat, with a half-side of 6 ×
			// the larger cap scale × the line width. A start scale of (2, 1) at width 3 gives 36,
			// which is a 72 by 72 square around the first point. When both caps are Flat the
			// region stays empty.
			Region rgn = new Region( Rectangle.Empty );
			float fMaxScale = 0.0f;

			if( _StartCap != LineCap.Flat )
			{
				RectangleF rt = new RectangleF( _ptFirst, new Size( 0, 0 ) );
				if( _sfStartCapScale.Width >= _sfStartCapScale.Height )
					fMaxScale = _sfStartCapScale.Width;
				else
					fMaxScale = _sfStartCapScale.Height;
				rt.Inflate( 6*fMaxScale*_fLineWidth, 6*fMaxScale*_fLineWidth );
				rgn.Union( rt );
			}
			if( _EndCap != LineCap.Flat )
			{
				RectangleF rt = new RectangleF( _ptSecond, new Size( 0, 0 ) );
				if( _sfEndCapScale.Width >= _sfEndCapScale.Height )
					fMaxScale = _sfEndCapScale.Width;
				else
					fMaxScale = _sfEndCapScale.Height;
				rt.Inflate( 6*fMaxScale*_fLineWidth, 6*fMaxScale*_fLineWidth );
				rgn.Union( rt );
			}
			return rgn;
		}
		

		//----------
		// Hit Testing
		//----------
		public override bool PtInRgn( Point point, int nFlags )
		{
			// The body is padded by 4 units and the handle squares are added when the line is
			// selected; the cap area is not included, and nFlags is not read.
			Region rgn = GetLineBaseRgn( FirstPoint, SecondPoint, LineWidth, 4.0f ); 
			if( IsSelected )
				rgn.Union( GetSelectedPointRegion() );
			return PointInRgn( rgn, point );
		}
		

		/// <summary>
		/// Returns 1 or 2 when the line is selected and the point lies in the first or second
		/// handle square, 0 when it lies on the body padded by 4, and -1 otherwise. Handles are
		/// tested first and the first handle wins where the two overlap; code 1 maps to the first
		/// endpoint in DrawSizing and EndSize.
		/// </summary>
		public override int HitTest( Point point )
		{
            Region rgn = new Region(Rectangle.Empty);
			if( IsSelected )
			{
				Rectangle rect = new Rectangle( FirstPoint, new Size( 0, 0 ) );
				rect.Inflate( 5, 5 );
				rgn = new Region( rect );
				if( PointInRgn( rgn, point ) )
					return 1;
				else
				{
					rect = new Rectangle( SecondPoint, new Size( 0, 0 ) );
					rect.Inflate( 5, 5 );
					rgn= new Region( rect );
					if( PointInRgn( rgn, point ) )
						return 2;
				}
			}
							
			rgn = GetLineBaseRgn( FirstPoint, SecondPoint, LineWidth, 4.0f );
			
			if( PointInRgn( rgn, point ) )
				return 0;
		
			return -1;
		}

		//----------
		// Mouse Cursor
		//----------
		public override void DrawDragging( Graphics g, Point ptTopLeft, int cx, int cy )
		{
			// Both endpoints shift by the view origin ptTopLeft plus the drag offset (cx, cy)
			// before zooming, so both are in unzoomed units. The stored points stay unchanged
			// until EndDrag commits the move.
			Point ptFirst = FirstPoint;
			Point ptSecond = SecondPoint;
			ptFirst.Offset( ptTopLeft.X+cx, ptTopLeft.Y+cy );
			ptSecond.Offset( ptTopLeft.X+cx, ptTopLeft.Y+cy );
            if (_fZoom != 1.0f)
            {
                ptFirst.X = (int)(ptFirst.X * _fZoom + 0.5f);
                ptFirst.Y = (int)(ptFirst.Y * _fZoom + 0.5f);
                ptSecond.X = (int)(ptSecond.X * _fZoom + 0.5f);
                ptSecond.Y = (int)(ptSecond.Y * _fZoom + 0.5f);
            }
            //
			//	用DrawLine拉线
			//
			IntPtr hDC1 = g.GetHdc( );

			IntPtr hPen1 = WndAPI.CreatePen( (int)WndAPI.PenStyle.PS_DOT, 1, WndAPI.RGB( 0, 0, 0 ) );

			IntPtr hbrush = IntPtr.Zero;
			
			int nDrawMode = WndAPI.SetROP2( hDC1, (int)WndAPI.DrawMode.R2_NOTXORPEN );
			int nOldBkMode = WndAPI.SetBkMode( hDC1, (int)WndAPI.BackMode.TRANSPARENT );

			hbrush = WndAPI.SelectObject( hDC1, hPen1 );
			
			WndAPI.MoveToEx( hDC1, ptFirst.X, ptFirst.Y, 0 );
			WndAPI.LineTo( hDC1, ptSecond.X, ptSecond.Y ); 

			// When _bFirstMove is set, the same segment is drawn a second time straight away and
			// the flag is cleared; in NOT-XOR mode the two draws cancel on screen.
			if( _bFirstMove == true )
			{
				WndAPI.MoveToEx( hDC1, ptFirst.X, ptFirst.Y, 0);
				WndAPI.LineTo( hDC1, ptSecond.X, ptSecond.Y );
				_bFirstMove = false;
			}
			
			WndAPI.SetROP2( hDC1, nDrawMode );
			WndAPI.SetBkMode( hDC1, nOldBkMode );

			WndAPI.SelectObject( hDC1, hbrush );
			g.ReleaseHdc( hDC1 );

			WndAPI.DeleteObject( hPen1 );

			GC.Collect();
		}

		public override void EndDrag( int cx, int cy )
		{
			// Commits the same (cx, cy) that DrawDragging added, and sets _bFirstMove again for
			// the next rubber-band sequence.
			_ptFirst.Offset( cx, cy );
			_ptSecond.Offset( cx, cy );
			_bFirstMove = true;
		}


		//----------
		// Sizing
		//----------
		public override void DrawSizing( Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest )
		{
			// Both ends shift by ptTopLeft, but (cx, cy) moves only the endpoint chosen by
			// nHitTest, using the same mapping as EndSize; zoom is applied last.
			Point ptFirst = _ptFirst;
			Point ptSecond = _ptSecond;
			ptFirst.Offset( ptTopLeft.X , ptTopLeft.Y );
			ptSecond.Offset( ptTopLeft.X , ptTopLeft.Y );

			// Codes 1, 4, 7 and 8 move the first endpoint; every other code, including 0 and -1
			// from HitTest, moves the second.
			switch( nHitTest )
			{
			case 1 :
			case 4 :
			case 7 :
			case 8 :
				ptFirst.Offset( cx, cy );
				break;
			case 2 :
			case 3 :
			case 5 :
			case 6 :
				ptSecond.Offset( cx, cy );
				break;
			default:
				ptSecond.Offset( cx , cy );
				break;
			}

            if (_fZoom != 1.0f)
            {
                ptFirst.X = (int)(ptFirst.X * _fZoom + 0.5f);
                ptFirst.Y = (int)(ptFirst.Y * _fZoom + 0.5f);
                ptSecond.X = (int)(ptSecond.X * _fZoom + 0.5f);
                ptSecond.Y = (int)(ptSecond.Y * _fZoom + 0.5f);
            }
            //
			//	用DrawLine拉线
			//
			IntPtr hDC1 = g.GetHdc( );

			IntPtr hPen1 = WndAPI.CreatePen( (int)WndAPI.PenStyle.PS_DOT, 1, WndAPI.RGB( 0, 0, 0 ) );

			IntPtr hbrush = IntPtr.Zero;
			
			int nDrawMode = WndAPI.SetROP2( hDC1, (int)WndAPI.DrawMode.R2_NOTXORPEN );
			int nOldBkMode = WndAPI.SetBkMode( hDC1, (int)WndAPI.BackMode.TRANSPARENT );

			hbrush = WndAPI.SelectObject( hDC1, hPen1 );
			
			WndAPI.MoveToEx( hDC1, ptFirst.X, ptFirst.Y, 0 );
			WndAPI.LineTo( hDC1, ptSecond.X, ptSecond.Y ); 

			if( _bFirstMove == true )
			{
				WndAPI.MoveToEx( hDC1, ptFirst.X, ptFirst.Y, 0);
				WndAPI.LineTo( hDC1, ptSecond.X, ptSecond.Y );
				_bFirstMove = false;
			}
			
			WndAPI.SetROP2( hDC1, nDrawMode );
			WndAPI.SetBkMode( hDC1, nOldBkMode );

			WndAPI.SelectObject( hDC1, hbrush );
			g.ReleaseHdc( hDC1 );

			WndAPI.DeleteObject( hPen1 );

			GC.Collect();
		}
		public override void EndSize( int cx, int cy, int nHitTest, Keys key )
		{
			// This has to use the same mapping as DrawSizing so the committed endpoint matches the
			// one shown during sizing; the key argument is not read.
			switch( nHitTest )
			{
			case 1 :
			case 4 :
			case 7 :
			case 8 :
				_ptFirst.Offset( cx, cy );
				break;
			case 2 :
			case 3 :
			case 5 :
			case 6 :
				_ptSecond.Offset( cx, cy );
				break;
			default:
				_ptSecond.Offset( cx, cy );
				break;
			}
				_bFirstMove = true;
		}

        //----------
        // Functions
        //----------
        public override void OnReload()
        {
            // [NonSerialized] fields come back null after binary deserialization, because field
            // initializers do not run then. This restores them; Draw reads arrays 1 to 4.
            _fCompoundArray_0 = new float[] { 0.0f, 1.0f };
            _fCompoundArray_1 = new float[] { 0.0f, 0.35f, 0.65f, 1.0f };
            _fCompoundArray_2 = new float[] { 0.0f, 0.2f, 0.4f, 1.0f };
            _fCompoundArray_3 = new float[] { 0.0f, 0.6f, 0.8f, 1.0f };
            _fCompoundArray_4 = new float[] { 0.0f, 0.15f, 0.35f, 0.65f, 0.85f, 1.0f };
        }

		public override GBase Copy()
		{
			// Copies style, angle and both endpoints into a new Line that starts unselected. Its
			// compound arrays come from the new object's own initializers, so they are not shared
			// with this one.
			Line line		= new Line();
			line._bSelected	= false;
			line._color		= _color;
			line._dashCap	= _dashCap;
			line._dashStyle	= _dashStyle;
			line._EndCap	= _EndCap;
			line._fAngle	= _fAngle;
			line._fLineWidth= _fLineWidth;
			line._nCompoundArrayIndex	= _nCompoundArrayIndex;
			line._ptFirst	= _ptFirst;
			line._ptSecond	= _ptSecond;
			line._sfEndCapScale		= _sfEndCapScale;
			line._sfStartCapScale	= _sfStartCapScale;
			line._StartCap			= _StartCap;
			return line;
		}

		public bool MyEquals( Line l, Line l_b ) 
		{  
			// Compares twelve properties of the two arguments and never reads this instance; a
			// null argument throws a NullReferenceException. Points and scales compare by value,
			// and widths compare as exact floats.
			if( l.Color != l_b.Color || l.DashCap != l_b.DashCap || l.DashStyle != l_b.DashStyle || 
				l.EndCap != l_b.EndCap || l.Angle != l_b.Angle || l.LineWidth != l_b.LineWidth || 
				l.CompoundArrayIndex != l_b.CompoundArrayIndex || l.FirstPoint != l_b.FirstPoint || 
				l.SecondPoint != l_b.SecondPoint || l.EndCapScale != l_b.EndCapScale || 
				l.StartCapScale != l_b.StartCapScale || l.StartCap != l_b.StartCap )
				return false;
			return true;
		}

		public override Rectangle GetBound()
		{
			// The bound comes from the two endpoints alone, rounded to integers; width, caps and
			// handles are not included.
			return Rectangle.Round( WndAPI.RectAny( (PointF)_ptFirst, (PointF)_ptSecond ) );
		}

		public override GraphicsPath GetGraphicsPath()
		{
			// This uses the same corner construction as GetLineBaseRgn, but in floats, with no
			// margin and no rounding, and with a half width of at least 1: width 1 gives 1 and
			// width 6 gives 3. For (0,0) to (10,0) at width 4 the corners are (-2,-2), (-2,2),
			// (12,2) and (12,-2).
			float	fMinNewLine	= System.Math.Max( 1, _fLineWidth/2.0f );	
			// Coincident endpoints make this 0; as in GetLineBaseRgn, the horizontal branch then
			// supplies a square.
			float	fLen		= (float)System.Math.Sqrt( (_ptFirst.X - _ptSecond.X)*(_ptFirst.X - _ptSecond.X) + 
				(_ptFirst.Y - _ptSecond.Y)*(_ptFirst.Y - _ptSecond.Y) );
			float	fcosA		= System.Math.Abs((_ptFirst.X-_ptSecond.X)/fLen);
			float	fsinA		= System.Math.Abs((_ptFirst.Y-_ptSecond.Y)/fLen);
			float	fAdditional = 0.0f;
		
		    PointF[] ptResult = new PointF[4];
	
			// 为画选择状态下的矩形留扩展, 扩大fAdditional个像素
			// 线型上为上左，上右，下右，下左，阔度为“扩展”+“线宽”的1/2
			
			// 第二第四象限静差值
			if( (_ptFirst.X-_ptSecond.X)*(_ptFirst.Y-_ptSecond.Y) < 0 ) //第二第四象限
			{
				PointF newFirstPoint; // 使x小的端点在Y方向偏大的一端。
				PointF newSecondPoint;
				if( _ptFirst.X > _ptSecond.X )
				{
					newFirstPoint = _ptFirst;
					newSecondPoint= _ptSecond;
				}
				else
				{
					newFirstPoint = _ptSecond;
					newSecondPoint= _ptFirst;
				}
				newFirstPoint.X		+= (fAdditional + fMinNewLine )*fcosA;
				newFirstPoint.Y		-= (fAdditional + fMinNewLine )*fsinA;
				newSecondPoint.X	-= (fAdditional + fMinNewLine )*fcosA;
				newSecondPoint.Y	+= (fAdditional + fMinNewLine )*fsinA;
				
				PointF ptPoint = new PointF();
				ptPoint.X = newFirstPoint.X - (fAdditional + fMinNewLine )*fsinA; 
				ptPoint.Y = newFirstPoint.Y - (fAdditional + fMinNewLine )*fcosA;
				ptResult.SetValue( ptPoint, 0);
				
				ptPoint.X = newFirstPoint.X + (fAdditional + fMinNewLine )*fsinA;
				ptPoint.Y = newFirstPoint.Y + (fAdditional + fMinNewLine )*fcosA;
				ptResult.SetValue( ptPoint, 1);
				
				ptPoint.X = newSecondPoint.X + (fAdditional + fMinNewLine )*fsinA;
				ptPoint.Y = newSecondPoint.Y + (fAdditional + fMinNewLine )*fcosA;
				ptResult.SetValue( ptPoint, 2);
				
				ptPoint.X = newSecondPoint.X - (fAdditional + fMinNewLine )*fsinA;
				ptPoint.Y = newSecondPoint.Y - (fAdditional + fMinNewLine )*fcosA;
				ptResult.SetValue( ptPoint, 3);
			}		
			
			// 第一第三象限差值
			if( (_ptFirst.X-_ptSecond.X)*(_ptFirst.Y-_ptSecond.Y) > 0 ) //第一第三象限
			{
				PointF newFirstPoint;
				PointF newSecondPoint;
				if( _ptFirst.X > _ptSecond.X )
				{
					newFirstPoint = _ptSecond;
					newSecondPoint= _ptFirst;
				}
				else
				{
					newFirstPoint = _ptFirst;
					newSecondPoint= _ptSecond;
				}
				
				newFirstPoint.X  -= (fAdditional + fMinNewLine )*fcosA; 
				newFirstPoint.Y	 -= (fAdditional + fMinNewLine )*fsinA;
				newSecondPoint.X += (fAdditional + fMinNewLine )*fcosA;
				newSecondPoint.Y += (fAdditional + fMinNewLine )*fsinA;
				
				PointF ptPoint = new PointF();
				ptPoint.X = newFirstPoint.X + (fAdditional + fMinNewLine)*fsinA; 
				ptPoint.Y = newFirstPoint.Y - (fAdditional + fMinNewLine)*fcosA;
				ptResult.SetValue( ptPoint, 0);
				
				ptPoint.X = newFirstPoint.X - (fAdditional + fMinNewLine)*fsinA;
				ptPoint.Y = newFirstPoint.Y + (fAdditional + fMinNewLine)*fcosA;
				ptResult.SetValue( ptPoint, 1);
				
				ptPoint.X = newSecondPoint.X - (fAdditional + fMinNewLine)*fsinA;
				ptPoint.Y = newSecondPoint.Y + (fAdditional + fMinNewLine)*fcosA;
				ptResult.SetValue( ptPoint, 2);
				
				ptPoint.X = newSecondPoint.X + (fAdditional + fMinNewLine)*fsinA;
				ptPoint.Y = newSecondPoint.Y - (fAdditional + fMinNewLine)*fcosA;
				ptResult.SetValue( ptPoint, 3);
			}
			
			// 当线为垂直线画，差值		
			if( _ptFirst.X - _ptSecond.X == 0 )
			{
				PointF newFirstPoint;
				PointF newSecondPoint;
				if( _ptFirst.Y < _ptSecond.Y )
				{
					newFirstPoint  = _ptFirst;
					newSecondPoint = _ptSecond;
				}
				else
				{
					newFirstPoint  = _ptSecond;
					newSecondPoint = _ptFirst;
				}
				PointF ptPoint = new PointF();
				ptPoint.X = newFirstPoint.X - fAdditional - fMinNewLine;
				ptPoint.Y = newFirstPoint.Y - fAdditional - fMinNewLine;
				ptResult.SetValue( ptPoint, 0);
				
				ptPoint.X = newFirstPoint.X + fAdditional + fMinNewLine;
				ptPoint.Y = newFirstPoint.Y - fAdditional - fMinNewLine;
				ptResult.SetValue( ptPoint, 1);
				
				ptPoint.X = newSecondPoint.X + fAdditional + fMinNewLine;
				ptPoint.Y = newSecondPoint.Y + fAdditional + fMinNewLine;
				ptResult.SetValue( ptPoint, 2);
				
				ptPoint.X = newSecondPoint.X - fAdditional - fMinNewLine;
				ptPoint.Y = newSecondPoint.Y + fAdditional + fMinNewLine;
				ptResult.SetValue( ptPoint, 3);
			}
			
			// 当线为水平画，差值
			if( _ptFirst.Y - _ptSecond.Y == 0)
			{ 
				PointF newFirstPoint;
				PointF newSecondPoint;
				if( _ptFirst.X < _ptSecond.X )	
				{
					newFirstPoint = _ptFirst;
					newSecondPoint= _ptSecond;
				}
				else
				{
					newFirstPoint  = _ptSecond;
					newSecondPoint = _ptFirst;
				}
				PointF ptPoint = new PointF();
				ptPoint.X = newFirstPoint.X - fAdditional - fMinNewLine;
				ptPoint.Y = newFirstPoint.Y - fAdditional - fMinNewLine;
				ptResult.SetValue( ptPoint, 0);
				
				ptPoint.X = newFirstPoint.X - fAdditional - fMinNewLine;
				ptPoint.Y = newFirstPoint.Y + fAdditional + fMinNewLine;
				ptResult.SetValue( ptPoint, 1);
				
				ptPoint.X = newSecondPoint.X + fAdditional + fMinNewLine;
				ptPoint.Y = newSecondPoint.Y + fAdditional + fMinNewLine;
				ptResult.SetValue( ptPoint, 2);
				
				ptPoint.X = newSecondPoint.X + fAdditional + fMinNewLine;
				ptPoint.Y = newSecondPoint.Y - fAdditional - fMinNewLine;
				ptResult.SetValue( ptPoint, 3);			
			}
            GraphicsPath gpPath = new GraphicsPath();
            gpPath.AddLines(ptResult);
			// CloseFigure joins the last corner back to the first, so the outline is a closed
			// quadrilateral when it is stroked.
			gpPath.CloseFigure();
            return gpPath;
		}
	}
}
