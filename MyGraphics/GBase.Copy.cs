/*
 * Base class for serializable drawable shapes. It holds shared state (rotation angle, selection,
 * zoom, and the changed and first-move flags) and declares virtual hooks for drawing, dragging,
 * sizing, rotating and hit testing, whose base versions do nothing or return empty values.
 * Protected helpers build custom line caps from nested outlines and test a point against a region
 * by intersecting the region with a small square.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Binary;


namespace MyGraphics
{
	/// <summary>
	/// GBase
	/// </summary>
	[Serializable()]
	public class GBase
	{
		protected ObjectIDs _nID = ObjectIDs.GBase;
		protected float  _fAngle = 0;
		/// <summary>
		/// BinaryFormatter runs no field initializers on deserialization, so after a reload this
		/// field is false and _fZoom is 0 rather than 1.
		/// </summary>
		[NonSerialized] protected bool _bSelected = true;
		[NonSerialized] protected float _fZoom = 1.0f;
		protected bool  _bChanged = false;
		protected bool  _bFirstMove = true;
		[NonSerialized] private bool _bInDrawSizing = false;

		public GBase()
		{
		}


		public ObjectIDs ObjectID => _nID;
		
		public virtual Point Center
		{
			get { return new Point(-1,-1); }
		}

		public float Angle
		{
			get { return _fAngle; }
			// The remainder keeps the sign, so the result lies in (-360, 360): 370 gives 10 and
			// -30 stays -30.
			set	{_fAngle = value%360;}
		} 

		public virtual SizeF SizeInPoint
		{ 
			get { return SizeF.Empty; }
		}                            

		public virtual bool IsSelected
		{
			get { return _bSelected; }
			set { _bSelected = value; }
		}

		public bool PropertyIsChanged
		{
			get { return _bChanged; }
		}
     
		public virtual bool HasFillColor			// set by the properties of inherited class if true
		{
			get {return true;}
		}
		public virtual LineProperties LineProperty	// set by the properties of inherited class
		{
			get {return  new LineProperties(){_bHasLine = false, _bHasCap = false};}
			set {}
		}

		///
		/// virtual methods
		///
		public virtual string Name
		{
			get{return "Graphic Base Class";}
		}
		public virtual GBase Copy()
		{
			// The base returns null, so a type that does not override Copy yields null.
			return null;
		}
		#region Line Cap
		/// <summary>
		/// Each cap is drawn as a 6x6 shape filled with shrinking nested outlines. Because
		/// Matrix.Scale prepends by default, points are scaled before they are translated, which
		/// moves the shape's centre to the cap origin. Cap types without a case here produce an
		/// empty path.
		/// </summary>
		protected CustomLineCap CreateCustomCap(LineCap capType, SizeF scale)
		{
			GraphicsPath aCapPath = new GraphicsPath();
			Matrix transform = new Matrix();
			int i=0;
			switch(capType)
			{
				case  LineCap.Round:
					float nDia = 6;
					float nShift = 0.31f;
					// Each pass shrinks the circle by 0.62 and shifts it 0.31, keeping it
					// concentric. Diameters 6, 5.38, and so on down to 0.42 give ten circles.
					while (nDia > 0)
					{
						aCapPath.AddEllipse(nShift*i,nShift*i,nDia,nDia);
						aCapPath.CloseFigure();
						nDia -= nShift*2; i++;
					}
					aCapPath.AddLine(2.9f,2.9f,3.1f,3.1f);
					transform.Translate(- 3*scale.Width,- 3*scale.Height);
					break;
				case  LineCap.DiamondAnchor:
					float n = 0.47f;
					PointF[] pt = new PointF[4];
					// With n = 0.47, i runs 0 to 6 (3 - 2.82 = 0.18), giving seven nested
					// diamonds.
					while ( 3-n*i> 0 )
					{
						pt[0] = new PointF(3, 6-n*i);
						pt[1] = new PointF(0+n*i, 3);
						pt[2] = new PointF(3, 0+n*i);
						pt[3] = new PointF(6-n*i, 3);
						aCapPath.AddLines( pt );
						aCapPath.CloseFigure();
						i++;
					}
					transform.Translate(- 3*scale.Width,- 3*scale.Height);
					break;
				case LineCap.Triangle:
					float m = 0.33f;
					PointF[] pt2 = new PointF[3];
					float dx,dy;
					// With m = 0.33, i runs 0 to 9, giving ten shrinking triangles. The apex
					// height 6·cos30° ≈ 5.196 is the height of an equilateral triangle of side 6.
					while ( 3-m*i> 0 )
					{
						dx = m*i*(float)Math.Cos(Math.PI/6);
						dy = m*i*(float)Math.Sin(Math.PI/6);
						pt2[0] = new PointF(0+dx, 0+dy);
						pt2[1] = new PointF(6-dx, 0+dy);
						pt2[2] = new PointF(3, 6*(float)Math.Cos(Math.PI/6) - m*i);
						aCapPath.AddLines( pt2 );
						aCapPath.CloseFigure();
						i++;
					}
					// Shifts by half the triangle's height so it is centred vertically.
					transform.Translate(- 3*scale.Width, - 6*(float)Math.Cos(Math.PI/6)/2*scale.Height);
					break;
				case  LineCap.ArrowAnchor:
					float d = 0.2f;
					PointF[] pt3 = new PointF[4];
					// With d = 0.2, i runs 0 to 7 (1.5 - 1.4 = 0.1), giving eight nested arrow
					// outlines.
					while ( 1.5-d*i> 0 )
					{
						dx = d*i*(float)Math.Cos(Math.PI/4);//45°
						dy = d*i*(float)Math.Sin(Math.PI/4);
						pt3[0] = new PointF(0+dx*2.3f, 0+dy*2.8f);
						pt3[1] = new PointF(3, 2+d*i);
						pt3[2] = new PointF(6-dx*2.3f, 0+dy*2.8f);
						pt3[3] = new PointF(3, 6*(float)Math.Cos(Math.PI/6) - d*i);
						aCapPath.AddLines( pt3 );
						aCapPath.CloseFigure();
						i++;
					}
					transform.Translate(- 3*scale.Width, - 3*(float)Math.Cos(Math.PI/6)*scale.Height);
					break;
				case  LineCap.NoAnchor:
					PointF[] pt4 = new PointF[3];
					pt4[0]=new PointF(0,0);
					pt4[1]=new PointF(3,6*(float)Math.Cos(Math.PI/6));
					pt4[2]=new PointF(6,0);
					aCapPath.StartFigure();
					// The stem runs from the tip of the V down toward its middle, and
					// CloseAllFigures ends it as a separate figure before the open V is added.
					aCapPath.AddLine(3,6*(float)Math.Cos(Math.PI/6),3,3*(float)Math.Cos(Math.PI/6)-0.5f);
					aCapPath.CloseAllFigures();
					transform.Translate(-3*scale.Width,-3*(float)Math.Cos(Math.PI/6)*scale.Height);
					aCapPath.AddLines( pt4 );
					break;
				case LineCap.SquareAnchor:
					break;
				case LineCap.RoundAnchor :
					break;
			}
			transform.Scale(scale.Width,scale.Height);
			aCapPath.Transform(transform);
			CustomLineCap aCustomCap = new CustomLineCap(null, aCapPath);
			System.Drawing.Drawing2D.LineCap  baseCap;
			baseCap = LineCap.Flat;
			aCustomCap.SetStrokeCaps(baseCap, baseCap);
			baseCap = LineCap.Round;
			// This second call replaces the first, so the cap's stroke caps end up Round.
			aCustomCap.SetStrokeCaps(baseCap, baseCap);
			return aCustomCap;
		}
		#endregion
		#region ---Drawing---
		public virtual void Draw(Rectangle Rect,Graphics g)
		{
		}
		public virtual void DrawDragging(Graphics g, Point ptTopLeft,int cx, int cy)
		{
		}
		public virtual void DrawSizing(Graphics g, Point ptTopLeft,int cx, int cy, int nHitTest)
		{
			// The two overloads call each other, and this flag stops the call that comes back. In
			// the base class, calling either one only sets and clears the flag, while a subclass
			// that overrides one overload is reached through the other.
			if (_bInDrawSizing) return;
			_bInDrawSizing = true;
			try { DrawSizing(g, ptTopLeft, cx, cy, nHitTest, Keys.None); }
			finally { _bInDrawSizing = false; }
		}
		public virtual void DrawSizing(Graphics g, Point ptTopLeft,int cx, int cy, int nHitTest, Keys key)
		{
			// key == Keys.shift, Keys.None
			if (_bInDrawSizing) return;
			_bInDrawSizing = true;
			try { DrawSizing(g, ptTopLeft, cx, cy, nHitTest); }
			finally { _bInDrawSizing = false; }
		}
		public virtual float GetRotatedAngle(Point ptPre, Point ptOrg)
		{
			return 0;
		}
		public virtual void DrawRotating(Graphics graphics, Point ptTopLeft, float fAngleAdd)
		{
		}
		public virtual void SetCursor(int n)
		{
		}
		public virtual bool  PtInRgn(Point point)
		{
			return PtInRgn(point,0);
		}
		public virtual bool PtInRgn(Point point, int nFlags)
		{
			return false;
		}
		protected bool PointInRgn(Region rgn, PointF point)
		{
			// A screen DC gives a Graphics for Region.IsEmpty. The Graphics is disposed before the
			// DC is released back.
			IntPtr desktopHwnd = WndAPI.GetDC(IntPtr.Zero);
			Graphics desktopGraphics = Graphics.FromHdc(desktopHwnd);
			bool bResult = PointInRgn(rgn, point, desktopGraphics);
			desktopGraphics.Dispose();
			WndAPI.ReleaseDC(IntPtr.Zero, desktopHwnd);
			return bResult;
		}
		protected bool PointInRgn(Region rgn, PointF point, Graphics graphics)
		{
			RectangleF rc = new RectangleF(point, new Size(0,0));
			rc.Inflate(1,1);
			// Intersect changes rgn in place, so the caller's region is narrowed to the 2x2 square
			// around the point.
			rgn.Intersect(rc);
			if ( rgn.IsEmpty(graphics) )	return false;
			else return true;
		}
		#endregion
		public virtual void OnReload()
		{ }
		public virtual void EndDrag(int cx, int cy)
		{}
		public virtual void EndSize(int cx, int cy, int nHitTest, Keys key)
		{
		}
		public virtual void  EndRotate(float fAngleAdd)
		{}
		public virtual int  HitTest(Point point)
		{// no selected point
			return -1;
		}
		private void ShowSelectedPoint(Graphics g)
		{} 
		public virtual Region GetRgn()
		{
			return new Region();
		}
		public virtual void SetFillColor(Color c)
		{}
		public virtual Color GetFillColor()
		{
			return Color.Empty;
		}
		public virtual Rectangle GetBound()
		{
			return Rectangle.Empty;
		}  
		public virtual void Zoom(float zoom)
		{
			_fZoom = zoom;
		}
		public virtual GraphicsPath GetGraphicsPath()
		{
			return new GraphicsPath();
		}
		public void  ResetFirstMove()
		{
			_bFirstMove = true;
		}
		public void ForbidFirstMove()	// when shapes are copied/cut to be added ,this shall be called
		{
			_bFirstMove = false;
		}
	}
}
