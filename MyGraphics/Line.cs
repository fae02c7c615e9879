/*
 * A straight-line shape that holds two endpoints and pen settings, paints itself with a GDI+ pen,
 * and builds regions and paths for hit testing and bounds. Interactive feedback takes a separate
 * path. DrawPreview, DrawDragging and DrawSizing draw a one-pixel dotted rubber-band line through
 * raw GDI in NOT-XOR mode, and EndDrag or EndSize then applies the same offsets to the stored
 * points. HitTest, PtInRgn, GetRgn and GetPreviewRgn all share GetLineBaseRgn and differ only in
 * the margin added around the stroke. The compound-line arrays are not serialized, so OnReload
 * rebuilds them; on a loaded line they are null until it runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

namespace MyGraphics
{
	/// <summary>
	/// Binary serialization stores the endpoints and pen settings. The fields marked NonSerialized
	/// come back null after deserialization, because field initializers do not run then.
	/// </summary>
	[Serializable()]	
	public class Line : GBase
	{
		private float _fLineWidth=1;
		private Color _color=Color.Black;
		private DashStyle _dashStyle;
		private DashCap _dashCap;
		private LineCap _StartCap;
		private LineCap _EndCap;
		/// <summary>
		/// Cap scales start at (1,1), which is the smallest value the LineProperty setter accepts
		/// in either dimension.
		/// </summary>
		private SizeF _sfStartCapScale=new SizeF(1,1);
		private SizeF _sfEndCapScale=new SizeF(1,1);	
		/// <summary>
		/// Selects the compound pattern: 1 to 4 pick _fCompoundArray_1 to _fCompoundArray_4 in
		/// Draw, and 0 or any other value leaves a plain solid stroke.
		/// </summary>
		int _nCompoundArrayIndex;
		[NonSerialized]	//不存檔
		float[] _fCompoundArray_0 = { 0f, 1f };
		[NonSerialized]	//不存檔
		float []_fCompoundArray_1 ={0f, 0.35f, 0.65f, 1f};
		[NonSerialized]	//不存檔
		float []_fCompoundArray_2 ={0f, 0.2f, 0.4f, 1f};
		[NonSerialized]	//不存檔
		float []_fCompoundArray_3 ={0f, 0.6f, 0.8f, 1f};
		[NonSerialized]	//不存檔
		float []_fCompoundArray_4 ={0f, 0.15f, 0.35f, 0.65f, 0.85f, 1f};
		Point _ptFirst=new Point(0,0);
		Point _ptSecond=new Point(0,0);
		/// <summary>
		/// Only the shape ID is set here. Points start at the origin with width 1, black, solid
		/// dashes, and LineCap's default value Flat at both ends, so a fresh line has no cap
		/// region.
		/// </summary>
		public Line()
		{
			_nID=ObjectIDs.Line;
		}
		public string Name 
		{
			get
			{
				return "Line Class";
			}
		}
		/// <summary>
		/// Widths below 1, including zero and negatives, are stored as 1. For example, 0.5 becomes
		/// 1 while 2.5 is kept.
		/// </summary>
		public float LineWidth
		{
			get 
			{
				return _fLineWidth;
			}
			set
			{
				if(value<1)
				{
					_fLineWidth=1;
				}
				else
				{
					_fLineWidth=value;
				}
			}
		}
		public Color Color
		{
			set
			{
				_color=value;
			}
			get
			{
				return _color;
			}
		}
		public override bool HasFillColor
		{
			get
			{
				return false;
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
				_dashStyle=value;
			}

		}
		public DashCap DashCap
		{
			get
			{
				return _dashCap;
			}
			set
			{
				_dashCap=value;
			}
		}

		/// <summary>
		/// Caps and their scales have no setter here; they are set by the LineProperty setter or
		/// carried over by Copy.
		/// </summary>
		public LineCap EndCap
		{
			get
			{
				return _EndCap;
			}

		}

		public LineCap StartCap
		{
			get
			{
				return _StartCap;
			}

		}

		public SizeF StartCapScale
		{
			get
			{
				return _sfStartCapScale;
			}
		}

		public SizeF EndCapScale
		{
			get
			{
				return _sfEndCapScale;
			}
		}
		public int CompoundArrayIndex
		{
			get
			{
				return _nCompoundArrayIndex;
			}

		}

		public Point FirstPoint
		{
			get
			{
				return _ptFirst;
			}
			set
			{
				_ptFirst=value;
			}
		}
		public Point SecondPoint
		{
			get
			{
				return _ptSecond;
			}
			set
			{
				_ptSecond=value;
			}
		}
		/// <summary>
		/// Integer division truncates the midpoint: endpoints (0,0) and (3,5) give (1,2).
		/// </summary>
		public override Point Center
		{
			get
			{
				return new Point((_ptFirst.X+_ptSecond.X)/2,
					(_ptFirst.Y+_ptSecond.Y)/2);
			}
		}

		/// <summary>
		/// The getter packs the pen settings into a new LineProperties and always flags both a line
		/// and caps. DashCap is not part of it.
		/// </summary>
		public override LineProperties LineProperty
		{
			get
			{
				return new LineProperties()
				{
					_bHasLine=true,
					_clrLine=_color,
					_dashStyle=_dashStyle,
					_nCompoundArrayIndex=_nCompoundArrayIndex,
					_fWidth=_fLineWidth,
					_bHasCap=true,
					_startCap=_StartCap,
					_scaleStartCap=_sfStartCapScale,
					_endCap=_EndCap,
					_scaleEndCap=_sfEndCapScale
				};
			}
			// The setter filters its input. A width of zero or less keeps the old width, and a
			// width between 0 and 1 becomes 1. Color.Empty keeps the old color, a Custom cap keeps
			// the old cap, and a cap scale is taken only when both sides are at least 1. Dash
			// style and compound index are copied unchecked.
			set
			{
				if(value._fWidth>0)
				{
					if(value._fWidth<1)
					{
						_fLineWidth=1;
					}
					else
					{
						_fLineWidth=value._fWidth;
					}
				}
				if(value._clrLine!=Color.Empty)
				{
					_color=value._clrLine;
				}
				_dashStyle=value._dashStyle;
				_nCompoundArrayIndex=value._nCompoundArrayIndex;
				if(value._startCap!=LineCap.Custom)
				{
					_StartCap=value._startCap;
				}
				if(value._scaleStartCap.Width>=1 && value._scaleStartCap.Height>=1)
				{
					_sfStartCapScale=value._scaleStartCap;
				}
				if(value._endCap!=LineCap.Custom)
				{
					_EndCap=value._endCap;
				}
				if(value._scaleEndCap.Width>=1 && value._scaleEndCap.Height>=1)
				{
					_sfEndCapScale=value._scaleEndCap;
				}
			}
		}
		/// <summary>
		/// Static, so it needs no Line instance. The points are scaled by zoom and rounded by
		/// adding 0.5 and truncating, so X = 7 at zoom 1.5 gives (int)(10.5 + 0.5) = 11.
		/// </summary>
		public static void DrawPreview(Graphics g,Point ptFirst,Point ptSecond,float zoom)
		{
			if(zoom!=1)
			{
				ptFirst.X=(int)(ptFirst.X*zoom+0.5f);
				ptFirst.Y=(int)(ptFirst.Y*zoom+0.5f);
				ptSecond.X=(int)(ptSecond.X*zoom+0.5f);
				ptSecond.Y=(int)(ptSecond.Y*zoom+0.5f);
			}

			IntPtr hdc;
	
			hdc=g.GetHdc();

			// A one-pixel dotted black GDI pen is used, regardless of the line's own color and
			// width.
			IntPtr hPen=WndAPI.CreatePen(WndAPI.PS_DOT,1,WndAPI.RGB(0,0,0));
			IntPtr hOldPen=IntPtr.Zero;

			// With a black pen, NOT-XOR inverts each pixel it touches, so drawing the same line
			// again restores the screen. Transparent background mode leaves the gaps between the
			// dots untouched.
			int nOldDrawMode=WndAPI.SetROP2(hdc,WndAPI.R2_NOTXORPEN);
			int nOldBkMode=WndAPI.SetBkMode(hdc,WndAPI.TRANSPARENT);
	
			hOldPen=WndAPI.SelectObject(hdc,hPen);

			WndAPI.MoveToEx(hdc,ptFirst.X,ptFirst.Y,0);
			WndAPI.LineTo(hdc,ptSecond.X,ptSecond.Y);
			
			// The old raster mode, background mode and pen are restored before the HDC goes back
			// to the Graphics. The pen is deleted only after it is no longer selected into the DC.
			WndAPI.SetROP2(hdc,nOldDrawMode);
			WndAPI.SetBkMode (hdc,nOldBkMode);
			WndAPI.SelectObject(hdc,hOldPen);
			g.ReleaseHdc(hdc);

			WndAPI.DeleteObject(hPen);
			System.GC.Collect();
		}
		/// <summary>
		/// Locks on the instance while it builds a fresh pen from the stored settings and strokes
		/// the segment in the Graphics' current transform. Selection handles are painted on top
		/// afterwards.
		/// </summary>
		public override void Draw(Rectangle Rect, Graphics g)
		{
			lock(this)
			{
				Pen p=new Pen(_color,_fLineWidth);
	
				if(_nCompoundArrayIndex!=0)
				{
					if(_nCompoundArrayIndex==1)
					{
						p.CompoundArray=_fCompoundArray_1;
					}
					else if(_nCompoundArrayIndex==2)
					{
						p.CompoundArray=_fCompoundArray_2;
					}
					else if(_nCompoundArrayIndex==3)
					{
						p.CompoundArray=_fCompoundArray_3;
					}
					else if(_nCompoundArrayIndex==4)
					{
						p.CompoundArray=_fCompoundArray_4;
					}
				}
				p.DashCap=_dashCap;
				p.DashStyle=_dashStyle;
				// Both ends go through CreateCustomCap with their own scale, and the result
				// becomes the pen's custom cap at that end.
				p.CustomStartCap=CreateCustomCap(_StartCap,_sfStartCapScale);
				p.CustomEndCap=CreateCustomCap(_EndCap,_sfEndCapScale);
				g.DrawLine(p,_ptFirst,_ptSecond);
				if(IsSelected)
				{
					ShowSelectedPoint(g);
				}
			}
		}
		/// <summary>
		/// Handle circles stay 7 device pixels across at any page scale. The diameter is 7 /
		/// PageScale world units, and each circle is shifted by half of that so it centers on its
		/// endpoint; at PageScale 2 the diameter is 3.5 and the shift 1.75. Each circle is filled
		/// white first and then outlined in black.
		/// </summary>
		void ShowSelectedPoint(Graphics g)
		{
			float PageScale=g.PageScale;
			float OnePixel=1;
			Pen p=new Pen(Color.Black,1);
			PointF ptPoint1=new PointF(0,0);
			PointF ptPoint2=new PointF(0,0);
			ptPoint1.X=FirstPoint.X-(7*OnePixel/PageScale)/2;
			ptPoint1.Y=FirstPoint.Y-(7*OnePixel/PageScale)/2;
			ptPoint2.X=SecondPoint.X-(7*OnePixel/PageScale)/2;
			ptPoint2.Y=SecondPoint.Y-(7*OnePixel/PageScale)/2;
			g.FillEllipse(new SolidBrush(Color.White),ptPoint1.X,ptPoint1.Y,7*OnePixel/PageScale,7*OnePixel/PageScale);
			g.DrawEllipse(p,ptPoint1.X,ptPoint1.Y,7*OnePixel/PageScale,7*OnePixel/PageScale);
			g.FillEllipse(new SolidBrush(Color.White),ptPoint2.X,ptPoint2.Y,7*OnePixel/PageScale,7*OnePixel/PageScale);
			g.DrawEllipse(p,ptPoint2.X,ptPoint2.Y,7*OnePixel/PageScale,7*OnePixel/PageScale);
			p.Dispose();
		}
		/// <summary>
		/// Uses a margin of 2 units beyond half the width, smaller than the 5 used by GetRgn and
		/// the 4 used by PtInRgn and HitTest.
		/// </summary>
		public static Region GetPreviewRgn(Point ptFirst,Point ptSecond,float fWidth)
		{
			return GetLineBaseRgn(ptFirst,ptSecond,fWidth);
		}
		/// <summary>
		/// The full region is the stroke band with a margin of 5, the two 10 by 10 handle squares
		/// when selected, and a square around each non-flat cap.
		/// </summary>
		public override Region GetRgn()
		{
			Region rgn=GetLineBaseRgn(FirstPoint,SecondPoint,LineWidth,5F);
			if(this.IsSelected)
			{
				rgn.Union(GetSelectedPointRegion());
			}
			rgn.Union(GetCapsRgn());
			return rgn;

		}
		static Region GetLineBaseRgn(Point ptFirst,Point ptSecond,float fWidth)
		{
			return GetLineBaseRgn(ptFirst,ptSecond,fWidth,2F);
		}
		/// <summary>
		/// Builds a quadrilateral around the segment. Each end is pushed outward along the line by
		/// m = fAdditional + dx, where dx is half the width rounded, and the corners lie m to
		/// either side. Because cos and sin are absolute values, the signs are chosen per branch:
		/// opposite-sign X/Y differences, same-sign differences, vertical, and horizontal. Every
		/// offset is truncated to an integer.
		/// </summary>
		static Region GetLineBaseRgn(Point ptFirst,Point ptSecond,float fWidth,float fAdditional)
		{
			int dx=(int)(fWidth/2+0.5f);
			float length=(float)Math.Sqrt((ptFirst.X-ptSecond.X)*(ptFirst.X-ptSecond.X)+(ptFirst.Y-ptSecond.Y)*(ptFirst.Y-ptSecond.Y));
			float cos=Math.Abs((ptFirst.X-ptSecond.X)/length);
			float sin=Math.Abs((ptFirst.Y-ptSecond.Y)/length);
			Point ptetmpFirst,ptTmpSecond;
			Point ptTmp=new Point(); 
			Point []gpPoints=new Point[4];
			// When the X and Y differences have opposite signs, the endpoint with the larger X is
			// taken as the start so the offsets below push both ends outward.
			if((ptFirst.X-ptSecond.X)*(ptFirst.Y-ptSecond.Y)<0)
			{
				if(ptFirst.X>ptSecond.X)
				{
					ptetmpFirst=ptFirst;
					ptTmpSecond=ptSecond;
				}
				else
				{
					ptetmpFirst=ptSecond;
					ptTmpSecond=ptFirst;
				}
				ptetmpFirst.Offset((int)((fAdditional+dx)*cos),-(int)((fAdditional+dx)*sin));
				ptTmpSecond.Offset(-(int)((fAdditional+dx)*cos),(int)((fAdditional+dx)*sin));
				ptTmp.X=ptetmpFirst.X-(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptetmpFirst.Y-(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X+(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptetmpFirst.Y+(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X+(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptTmpSecond.Y+(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X-(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptTmpSecond.Y-(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,3);
			}
			// Example with width 1 and fAdditional 4: dx = (int)(0.5 + 0.5) = 1, so m = 5. From
			// (0,0) to (3,4) the length is 5, cos 0.6 and sin 0.8, so the ends move to (-3,-4) and
			// (6,8) and the corners are (1,-7), (-7,-1), (2,11) and (10,5).
			if((ptFirst.X-ptSecond.X)*(ptFirst.Y-ptSecond.Y)>0)
			{
				if(ptFirst.X>ptSecond.X)
				{
					ptetmpFirst=ptSecond;
					ptTmpSecond=ptFirst;
				}
				else
				{
					ptetmpFirst=ptFirst;
					ptTmpSecond=ptSecond;
				}
				ptetmpFirst.Offset(-(int)((fAdditional+dx)*cos),-(int)((fAdditional+dx)*sin));
				ptTmpSecond.Offset((int)((fAdditional+dx)*cos),(int)((fAdditional+dx)*sin));
				ptTmp.X=ptetmpFirst.X+(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptetmpFirst.Y-(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X-(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptetmpFirst.Y+(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X-(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptTmpSecond.Y+(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X+(int)((fAdditional+dx)*sin);
				ptTmp.Y=ptTmpSecond.Y-(int)((fAdditional+dx)*cos);
				gpPoints.SetValue(ptTmp,3);
			}
			// A vertical line gets an axis-aligned box reaching m beyond each end and m to each
			// side, measured from the upper point.
			if((ptFirst.X-ptSecond.X)==0)
			{
				if(ptFirst.Y<ptSecond.Y)
				{
					ptetmpFirst=ptFirst;
					ptTmpSecond=ptSecond;
				}
				else
				{
					ptetmpFirst=ptSecond;
					ptTmpSecond=ptFirst;
				}
				ptTmp.X=(int)(ptetmpFirst.X-fAdditional-dx);
				ptTmp.Y=(int)(ptetmpFirst.Y-fAdditional-dx);
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=(int)(ptetmpFirst.X+fAdditional+dx);
				ptTmp.Y=(int)(ptetmpFirst.Y-fAdditional-dx);
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=(int)(ptTmpSecond.X+fAdditional+dx);
				ptTmp.Y=(int)(ptTmpSecond.Y+fAdditional+dx);
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=(int)(ptTmpSecond.X-fAdditional-dx);
				ptTmp.Y=(int)(ptTmpSecond.Y+fAdditional+dx);
				gpPoints.SetValue(ptTmp,3);
			}
			// Example with width 3 and fAdditional 5: dx = (int)(1.5 + 0.5) = 2 and m = 7, so
			// (0,0) to (10,0) gives corners (-7,-7), (-7,7), (17,7) and (17,-7).
			if((ptFirst.Y-ptSecond.Y)==0)
			{
				if(ptFirst.X<ptSecond.X)
				{
					ptetmpFirst=ptFirst;
					ptTmpSecond=ptSecond;
				}
				else
				{
					ptetmpFirst=ptSecond;
					ptTmpSecond=ptFirst;
				}
				ptTmp.X=(int)(ptetmpFirst.X-fAdditional-dx);
				ptTmp.Y=(int)(ptetmpFirst.Y-fAdditional-dx);
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=(int)(ptetmpFirst.X-fAdditional-dx);
				ptTmp.Y=(int)(ptetmpFirst.Y+fAdditional+dx);
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=(int)(ptTmpSecond.X+fAdditional+dx);
				ptTmp.Y=(int)(ptTmpSecond.Y+fAdditional+dx);
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=(int)(ptTmpSecond.X+fAdditional+dx);
				ptTmp.Y=(int)(ptTmpSecond.Y-fAdditional-dx);
				gpPoints.SetValue(ptTmp,3);
			}
			GraphicsPath gp=new GraphicsPath();
			gp.AddPolygon(gpPoints);
			return new Region(gp);
		}
		/// <summary>
		/// Returns two 10 by 10 squares, each a zero-size rectangle at an endpoint inflated by 5 on
		/// every side. These match the handle areas HitTest checks.
		/// </summary>
		Region GetSelectedPointRegion()
		{
			Region rgn=new Region(Rectangle.Empty);
			Rectangle rect=new Rectangle(this.FirstPoint,new Size(0,0));
			rect.Inflate(5,5);
			rgn.Union(new Region(rect));
			rect=new Rectangle(SecondPoint,new Size(0,0));
			rect.Inflate(5,5);
			rgn.Union(new Region(rect));
			return rgn;
		}
		/// <summary>
		/// Each end with a non-flat cap adds a square centered on its endpoint, with a half-side of
		/// 6 times the larger cap scale times the line width. Scale (1,2) with width 3 gives a
		/// half-side of 36, which is a 72 by 72 square.
		/// </summary>
		Region GetCapsRgn()
		{
			Region  rgn=new Region(Rectangle.Empty);
			float f=0;
			if(_StartCap!=LineCap.Flat)
			{
				RectangleF rect=new  RectangleF(_ptFirst,new System.Drawing.Size(0,0));
				if(_sfStartCapScale.Width>=_sfStartCapScale.Height)
				{
					f=_sfStartCapScale.Width;
				}
				else
				{
					f=_sfStartCapScale.Height;
				}
				rect.Inflate(6*f*_fLineWidth,6*f*_fLineWidth);
				rgn.Union(rect);
			}
			if(_EndCap!=LineCap.Flat)
			{
				RectangleF rect=new  RectangleF(_ptSecond,new System.Drawing.Size(0,0));
				if(_sfEndCapScale.Width>=_sfEndCapScale.Height)
				{
					f=_sfEndCapScale.Width;
				}
				else
				{
					f=_sfEndCapScale.Height;
				}
				rect.Inflate(6*f*_fLineWidth,6*f*_fLineWidth);
				rgn.Union(rect);
			}
			return rgn;
		}
		/// <summary>
		/// Tests the body with a margin of 4, plus the handle squares when selected. Unlike GetRgn,
		/// it leaves out the cap squares.
		/// </summary>
		public override bool PtInRgn(Point point,int nFlags)
		{
			Region rgn=GetLineBaseRgn(FirstPoint,SecondPoint,LineWidth,4F);
			if(this.IsSelected)
			{
				rgn.Union(GetSelectedPointRegion());
			}
			return PointInRgn(rgn,point);
		}
		/// <summary>
		/// Returns 1 for the first handle, 2 for the second handle, 0 for the line body and -1 for
		/// a miss. Handles are tried first and only while selected, so a point on both a handle and
		/// the body reports the handle.
		/// </summary>
		public override int HitTest(Point point)
		{			
			Region rgn=new Region(Rectangle.Empty);
			if(IsSelected)	
			{
				Rectangle rect=new Rectangle(FirstPoint,new Size(0,0));
				rect.Inflate(5,5);				
				rgn=new Region(rect);
				if(PointInRgn(rgn,point))
				{
					return 1;
				}
				rect=new Rectangle(SecondPoint,new Size(0,0));
				rect.Inflate(5,5);
				rgn=new Region(rect);
				if(PointInRgn(rgn,point))
				{
					return 2;
				}				
			}
			rgn=GetLineBaseRgn(FirstPoint,SecondPoint,LineWidth,4F);
			if(PointInRgn(rgn,point))
			{
				return 0;
			}
			return -1;
		}
		//==============================Draw Moving==============
		public override void DrawDragging(Graphics g,Point ptTopLeft,int cx,int cy)
		{
			// The preview position is the stored point plus the drag origin ptTopLeft plus the
			// current offset (cx, cy). It is then scaled by the base-class zoom with the same
			// rounding as DrawPreview.
			Point ptFirst=FirstPoint;
			ptFirst.Offset(ptTopLeft.X+cx,ptTopLeft.Y+cy);
			Point secondPoint=SecondPoint;
			secondPoint.Offset(ptTopLeft.X+cx,ptTopLeft.Y+cy);
			if(_fZoom!=1)
			{
				ptFirst.X=(int)(ptFirst.X*_fZoom+0.5f);
				ptFirst.Y=(int)(ptFirst.Y*_fZoom+0.5f);
				secondPoint.X=(int)(secondPoint.X*_fZoom+0.5f);
				secondPoint.Y=(int)(secondPoint.Y*_fZoom+0.5f);
			}
			IntPtr hdc;
	
			hdc=g.GetHdc();

			IntPtr hPen=WndAPI.CreatePen(WndAPI.PS_DOT,1,WndAPI.RGB(0,0,0));
			IntPtr hOldPen=IntPtr.Zero;

			int nOldDrawMode=WndAPI.SetROP2(hdc,WndAPI.R2_NOTXORPEN);
			int nOldBkMode=WndAPI.SetBkMode(hdc,WndAPI.TRANSPARENT);
	
			hOldPen=WndAPI.SelectObject(hdc,hPen);
			WndAPI.MoveToEx(hdc,ptFirst.X,ptFirst.Y,0);
			WndAPI.LineTo(hdc,secondPoint.X,secondPoint.Y);
			// While _bFirstMove is set, the same line is drawn a second time and the flag is
			// cleared. EndDrag and EndSize set the flag again for the next gesture.
			if(this._bFirstMove)
			{
				WndAPI.MoveToEx(hdc,ptFirst.X,ptFirst.Y,0);
				WndAPI.LineTo(hdc,secondPoint.X,secondPoint.Y);
				_bFirstMove=false;
			}
			WndAPI.SetROP2(hdc,nOldDrawMode);
			WndAPI.SetBkMode (hdc,nOldBkMode);
			WndAPI.SelectObject(hdc,hOldPen);
			g.ReleaseHdc(hdc);

			WndAPI.DeleteObject(hPen);
			System.GC.Collect();
		}
		/// <summary>
		/// Commits the drag by moving both stored points by (cx, cy); ptTopLeft and zoom only apply
		/// while previewing.
		/// </summary>
		public override void EndDrag(int cx,int cy)
		{
			_ptFirst.Offset(cx,cy);
			_ptSecond.Offset(cx,cy);
			_bFirstMove=true;
		}

		//========================= Sizing===============================
		public override void DrawSizing(Graphics g,Point ptTopLeft,int cx,int cy,int nHitTest)
		{
			// ptTopLeft is added to both points, but the sizing offset goes to only one of them.
			Point ptFirst=_ptFirst;
			ptFirst.Offset(ptTopLeft.X,ptTopLeft.Y);
			Point ptSecond=_ptSecond;
			ptSecond.Offset(ptTopLeft.X,ptTopLeft.Y);
			// Hit codes 1, 4, 7 and 8 move the first point. Any other code, including the 2 that
			// HitTest returns for the second handle, moves the second point.
			switch (nHitTest)
			{
				case 1:
				case 4:
				case 7:
				case 8:

					ptFirst.Offset(cx,cy);
					break;
				default:

					ptSecond.Offset(cx,cy);
					break;
			}
			if(_fZoom!=1)
			{
				ptFirst.X=(int)(ptFirst.X*_fZoom+0.5f);
				ptFirst.Y=(int)(ptFirst.Y*_fZoom+0.5f);
				ptSecond.X=(int)(ptSecond.X*_fZoom+0.5f);
				ptSecond.Y=(int)(ptSecond.Y*_fZoom+0.5f);
			}
			IntPtr hdc;
	
			hdc=g.GetHdc();

			IntPtr hPen=WndAPI.CreatePen(WndAPI.PS_DOT,1,WndAPI.RGB(0,0,0));
			IntPtr hOldPen=IntPtr.Zero;

			int nOldDrawMode=WndAPI.SetROP2(hdc,WndAPI.R2_NOTXORPEN);
			int nOldBkMode=WndAPI.SetBkMode(hdc,WndAPI.TRANSPARENT);
	
			hOldPen=WndAPI.SelectObject(hdc,hPen);
			WndAPI.MoveToEx(hdc,ptFirst.X,ptFirst.Y,0);
			WndAPI.LineTo(hdc,ptSecond.X,ptSecond.Y);
			if(this._bFirstMove)
			{
				WndAPI.MoveToEx(hdc,ptFirst.X,ptFirst.Y,0);
				WndAPI.LineTo(hdc,ptSecond.X,ptSecond.Y);
				_bFirstMove=false;
			}
			WndAPI.SetROP2(hdc,nOldDrawMode);
			WndAPI.SetBkMode (hdc,nOldBkMode);
			WndAPI.SelectObject(hdc,hOldPen);
			g.ReleaseHdc(hdc);

			WndAPI.DeleteObject(hPen);
			System.GC.Collect();
		}
		public override void EndSize(int cx,int cy,int nHitTest,Keys key)
		{
			// This split must stay the same as the switch in DrawSizing so the committed line
			// matches the preview.
			switch (nHitTest)
			{
				case 1:
				case 4:
				case 7:
				case 8:

					_ptFirst.Offset(cx,cy);
					break;
				default:

					_ptSecond.Offset(cx,cy);
					break;
			}
			_bFirstMove=true;
		}
		//========================================OnReload=========================================
		public override void OnReload()
		{
			//把沒存檔的array設成建構子effevt
			
			_fCompoundArray_0 = new float[]{0f, 1f};
			// These values must match the field initializers so a loaded line draws the same
			// compound patterns as a new one.
			_fCompoundArray_1 = new float[]{0f, 0.35f, 0.65f, 1f};
			_fCompoundArray_2 = new float[]{0f, 0.2f, 0.4f, 1f};
			_fCompoundArray_3 = new float[]{0f, 0.6f, 0.8f, 1f};
			_fCompoundArray_4 = new float[]{0f, 0.15f, 0.35f, 0.65f, 0.85f, 1f};
		}
		/// <summary>
		/// Builds an unselected Line with the same geometry and pen settings. Its ID comes from the
		/// constructor and its compound arrays from the field initializers, so the copy gets fresh
		/// arrays.
		/// </summary>
		public override GBase Copy()
		{
			return new Line()
			{
				_bSelected=false,
				_color=this._color,
				_dashCap=this._dashCap,
				_dashStyle=this._dashStyle,
				_EndCap=this._EndCap,
				_fAngle=this._fAngle,
				_fLineWidth=this._fLineWidth,
				_nCompoundArrayIndex=this._nCompoundArrayIndex,
				_ptFirst=this._ptFirst,
				_ptSecond=this._ptSecond,
				_sfEndCapScale=this._sfEndCapScale,
				_sfStartCapScale=this._sfStartCapScale,
				_StartCap=this._StartCap
			};
		}
		/// <summary>
		/// Compares the two arguments field by field, including Angle. The instance it is called on
		/// plays no part, and selection state is not compared.
		/// </summary>
		public bool MyEquals(Line l,Line l_b)
		{
			if(l.Color!=l_b.Color || l.DashCap!=l_b.DashCap  ||l.DashStyle!=l_b.DashStyle ||
				l.EndCap!=l_b.EndCap ||l.Angle!=l_b.Angle || l.LineWidth!=l_b.LineWidth ||
				l.CompoundArrayIndex!=l_b.CompoundArrayIndex || l.FirstPoint!=l_b.FirstPoint ||
				l.SecondPoint!=l_b.SecondPoint || l.EndCapScale!=l_b. EndCapScale||
				l.StartCapScale!=l_b.StartCapScale || l.StartCap!=l_b.StartCap)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Bounds come only from the two endpoints through WndAPI.RectAny, rounded to integers; pen
		/// width and caps are not added.
		/// </summary>
		public override Rectangle GetBound()
		{
			return Rectangle.Round(WndAPI.RectAny(_ptFirst,_ptSecond));
		}
		/// <summary>
		/// Float version of the GetLineBaseRgn outline with no extra margin and no truncation. A
		/// width-6 line gets a box reaching 3 beyond each end and 3 to each side.
		/// </summary>
		public override GraphicsPath  GetGraphicsPath()
		{
			// Half the width but at least 1, so a width-1 line still gets a box 2 units across.
			float dx=Math.Max(1,_fLineWidth/2);
			float length=(float)Math.Sqrt((_ptFirst.X-_ptSecond.X)*(_ptFirst.X-_ptSecond.X)+(_ptFirst.Y-_ptSecond.Y)*(_ptFirst.Y-_ptSecond.Y));
			float cos=Math.Abs((_ptFirst.X-_ptSecond.X)/length);
			float sin=Math.Abs((_ptFirst.Y-_ptSecond.Y)/length);
			float fAdditional=0;
			PointF ptetmpFirst,ptTmpSecond;
			PointF ptTmp=new PointF(); 
			PointF []gpPoints=new PointF[4];
			if((_ptFirst.X-_ptSecond.X)*(_ptFirst.Y-_ptSecond.Y)<0)
			{
				if(_ptFirst.X>_ptSecond.X)
				{
					ptetmpFirst=(PointF)_ptFirst;
					ptTmpSecond=(PointF)_ptSecond;
				}
				else
				{
					ptetmpFirst=(PointF)_ptSecond;
					ptTmpSecond=(PointF)_ptFirst;
				}
				ptetmpFirst.X+=(fAdditional+dx)*cos;
				ptetmpFirst.Y-=(fAdditional+dx)*sin;
				ptTmpSecond.X-=(fAdditional+dx)*cos;
				ptTmpSecond.Y+=(fAdditional+dx)*sin;
				ptTmp.X=ptetmpFirst.X-(fAdditional+dx)*sin;
				ptTmp.Y=ptetmpFirst.Y-(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X+(fAdditional+dx)*sin;
				ptTmp.Y=ptetmpFirst.Y+(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X+(fAdditional+dx)*sin;
				ptTmp.Y=ptTmpSecond.Y+(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X-(fAdditional+dx)*sin;
				ptTmp.Y=ptTmpSecond.Y-(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,3);
			}
			if((_ptFirst.X-_ptSecond.X)*(_ptFirst.Y-_ptSecond.Y)>0)
			{
				if(_ptFirst.X>_ptSecond.X)
				{
					ptetmpFirst=(PointF)_ptSecond;
					ptTmpSecond=(PointF)_ptFirst;
				}
				else
				{
					ptetmpFirst=(PointF)_ptFirst;
					ptTmpSecond=(PointF)_ptSecond;
				}
				ptetmpFirst.X-=(fAdditional+dx)*cos;
				ptetmpFirst.Y-=(fAdditional+dx)*sin;
				ptTmpSecond.X+=(fAdditional+dx)*cos;
				ptTmpSecond.Y+=(fAdditional+dx)*sin;
				ptTmp.X=ptetmpFirst.X+(fAdditional+dx)*sin;
				ptTmp.Y=ptetmpFirst.Y-(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X-(fAdditional+dx)*sin;
				ptTmp.Y=ptetmpFirst.Y+(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X-(fAdditional+dx)*sin;
				ptTmp.Y=ptTmpSecond.Y+(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X+(fAdditional+dx)*sin;
				ptTmp.Y=ptTmpSecond.Y-(fAdditional+dx)*cos;
				gpPoints.SetValue(ptTmp,3);
			}
			if((_ptFirst.X-_ptSecond.X)==0)
			{
				if(_ptFirst.Y<_ptSecond.Y)
				{
					ptetmpFirst=(PointF)_ptFirst;
					ptTmpSecond=(PointF)_ptSecond;
				}
				else
				{
					ptetmpFirst=(PointF)_ptSecond;
					ptTmpSecond=(PointF)_ptFirst;
				}
				ptTmp.X=ptetmpFirst.X-fAdditional-dx;
				ptTmp.Y=ptetmpFirst.Y-fAdditional-dx;
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X+fAdditional+dx;
				ptTmp.Y=ptetmpFirst.Y-fAdditional-dx;
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X+fAdditional+dx;
				ptTmp.Y=ptTmpSecond.Y+fAdditional+dx;
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X-fAdditional-dx;
				ptTmp.Y=ptTmpSecond.Y+fAdditional+dx;
				gpPoints.SetValue(ptTmp,3);
			}
			if((_ptFirst.Y-_ptSecond.Y)==0)
			{
				if(_ptFirst.X<_ptSecond.X)
				{
					ptetmpFirst=(PointF)_ptFirst;
					ptTmpSecond=(PointF)_ptSecond;
				}
				else
				{
					ptetmpFirst=(PointF)_ptSecond;
					ptTmpSecond=(PointF)_ptFirst;
				}
				ptTmp.X=ptetmpFirst.X-fAdditional-dx;
				ptTmp.Y=ptetmpFirst.Y-fAdditional-dx;
				gpPoints.SetValue(ptTmp,0);
				ptTmp.X=ptetmpFirst.X-fAdditional-dx;
				ptTmp.Y=ptetmpFirst.Y+fAdditional+dx;
				gpPoints.SetValue(ptTmp,1);
				ptTmp.X=ptTmpSecond.X+fAdditional+dx;
				ptTmp.Y=ptTmpSecond.Y+fAdditional+dx;
				gpPoints.SetValue(ptTmp,2);
				ptTmp.X=ptTmpSecond.X+fAdditional+dx;
				ptTmp.Y=ptTmpSecond.Y-fAdditional-dx;
				gpPoints.SetValue(ptTmp,3);
			}
			GraphicsPath gp=new GraphicsPath();
			// The corner array is cloned into the path, and CloseFigure joins the last corner back
			// to the first.
			gp.AddLines((PointF[])gpPoints.Clone());
			gp.CloseFigure();
			return gp;
		}
	}
}
