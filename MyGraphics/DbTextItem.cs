/*
 * Represents one line of text with its own position, font, measured size and selection flag, and
 * provides drawing, dragging and hit testing for it. A caller sizes it with DefaultSize, paints it
 * with Draw and, when it is selected, ShowSelectedPoint. During a drag, DrawDragging paints a
 * dotted outline at the offset position on each call. EndDrag then adds the offset to the location
 * and resets the first-move flag, so the next drag starts fresh. HitTest and PtInRgn both build on
 * GetRgn: the bounding rectangle, widened more when selected so the handles outside it can be hit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
	[Serializable]
	public class DbTextItem
	{
		private string _strText = "";				//字符串文字
		private PointF _pfLocation;                 //位置
		/// <summary>
		/// Every instance starts with its own 12-point font, but Copy and the TextFont setter share
		/// the Font object rather than cloning it.
		/// </summary>
		private Font   _ftTextFont = new Font("黑体",12);//字体，初始为我喜欢的字体
		private SizeF  _sfSize;						//大小

		public string Text
		{
			get{return _strText;}
			set{_strText = value;}
		}

		public PointF Location
		{
			get{return _pfLocation;}
			set{_pfLocation  = value;}
		}

		public float X
		{
			get{return _pfLocation.X;}
			set{_pfLocation.X  = value;}
		}

		public float Y
		{
			get{return _pfLocation.Y;}
			set{_pfLocation.Y  = value;}
		}

		public Font TextFont
		{
			get{return _ftTextFont;}
			set{_ftTextFont  = value;}
		}

		public SizeF Size
		{
			get{return _sfSize;}
			set{ _sfSize = value;}
		}

		public bool IsSelected//是否被选中
		{
			get{return _bSelected;}
			set{_bSelected = value;}
		}
		private bool _bSelected;//是否被选中

		/// <summary>
		/// True until the first DrawDragging call of a drag; EndDrag sets it back to true.
		/// </summary>
		private bool   _bFirstMove = true;				//用于移动背景擦除时的绘制

		public DbTextItem()
		{
		}

		/// <summary>
		/// Carries over text, font, location and size. The selection and first-move flags keep
		/// their defaults, so the copy starts unselected. The Font reference is shared with the
		/// original.
		/// </summary>
		public DbTextItem Copy() //复制
		{
			DbTextItem dti = new DbTextItem();
			dti._ftTextFont = _ftTextFont;
			dti._pfLocation = _pfLocation;
			dti._sfSize     = _sfSize;
			dti._strText    = _strText;
			return dti;
		}

		/// <summary>
		/// Rect is not used here; text is painted in black at Location with no clipping to Size.
		/// </summary>
		public void Draw(Rectangle Rect,Graphics g)//绘制
		{
			g.DrawString(_strText,_ftTextFont,Brushes.Black,_pfLocation);
		}

		/// <summary>
		/// The offset is applied before zoom. With Location (10,20), Size (40,18), ptTopLeft (0,0),
		/// cx 5, cy 0 and fZoom 2, the outline spans (30,40) to (110,76). Coordinates are truncated
		/// to int for the GDI calls.
		/// </summary>
		public void DrawDragging(Graphics g,Point ptTopLeft,int cx,int cy,float fZoom) //移动绘制
		{
			RectangleF rf = GetBoundF();
			rf.Offset(ptTopLeft.X + cx,ptTopLeft.Y + cy);
			if (fZoom != 1.0)
			{
				rf.X *= fZoom;
				rf.Y *= fZoom;
				rf.Width *= fZoom;
				rf.Height *= fZoom;
			}
			PointF[] pts = new PointF[4];
			pts[0].X = rf.Left;pts[0].Y = rf.Top;
			pts[1].X = rf.Right;pts[1].Y = rf.Top;
			pts[2].X = rf.Right;pts[2].Y = rf.Bottom;
			pts[3].X = rf.Left;pts[3].Y = rf.Bottom;
			
			// The outline is drawn with raw GDI on the Graphics' device context, using a dotted
			// one-pixel pen and the R2_NOTXORPEN mix. Each pass inverts the pixels it covers, so
			// drawing the same outline again restores them without repainting the text.
			IntPtr hdc = g.GetHdc();
			IntPtr pen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0,0,0));
			IntPtr oldPen = IntPtr.Zero;
			int nOldRop = WndAPI.SetROP2(hdc,WndAPI.R2_NOTXORPEN);
			int nMode   = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
			oldPen = WndAPI.SelectObject(hdc,pen);
			
			WndAPI.MoveToEx(hdc,(int)pts[0].X,(int)pts[0].Y,0);
			WndAPI.LineTo(hdc,(int)pts[1].X,(int)pts[1].Y);
			
			WndAPI.MoveToEx(hdc,(int)pts[1].X,(int)pts[1].Y,0);
			WndAPI.LineTo(hdc,(int)pts[2].X,(int)pts[2].Y);
			
			WndAPI.MoveToEx(hdc,(int)pts[2].X,(int)pts[2].Y,0);
			WndAPI.LineTo(hdc,(int)pts[3].X,(int)pts[3].Y);
			
			WndAPI.MoveToEx(hdc,(int)pts[3].X,(int)pts[3].Y,0);
			WndAPI.LineTo(hdc,(int)pts[0].X,(int)pts[0].Y);

			// On the first call of a drag, the outline is drawn a second time, which cancels the
			// first pass and leaves the screen unchanged; later calls draw it once.
			if (_bFirstMove == true) //一次绘制擦除，这样做可以避免闪烁过大
			{
				WndAPI.MoveToEx(hdc,(int)pts[0].X,(int)pts[0].Y,0);
				WndAPI.LineTo(hdc,(int)pts[1].X,(int)pts[1].Y);
			
				WndAPI.MoveToEx(hdc,(int)pts[1].X,(int)pts[1].Y,0);
				WndAPI.LineTo(hdc,(int)pts[2].X,(int)pts[2].Y);
			
				WndAPI.MoveToEx(hdc,(int)pts[2].X,(int)pts[2].Y,0);
				WndAPI.LineTo(hdc,(int)pts[3].X,(int)pts[3].Y);
			
				WndAPI.MoveToEx(hdc,(int)pts[3].X,(int)pts[3].Y,0);
				WndAPI.LineTo(hdc,(int)pts[0].X,(int)pts[0].Y);

				_bFirstMove = false;
			}
			
			
			// The previous mix mode, background mode and pen are restored before the DC is
			// released, and the pen is deleted only after it has been deselected.
			WndAPI.SetROP2(hdc,nOldRop);
			WndAPI.SetBkMode(hdc,nMode);
			WndAPI.SelectObject(hdc,oldPen);
			g.ReleaseHdc(hdc);
			WndAPI.DeleteObject(pen);
			GC.Collect();
		}

		/// <summary>
		/// Adds the drag offset to Location. cx and cy are in unzoomed units, since DrawDragging
		/// multiplies location plus offset by the zoom.
		/// </summary>
		public void EndDrag(int cx,int cy)//结束移动
		{
			_pfLocation.X += cx; 
			_pfLocation.Y += cy;
			_bFirstMove = true;
		}

		/// <summary>
		/// Measures with TextRenderer. For empty text it uses the width of "A" and the font height,
		/// so an empty row still gets a nonzero box.
		/// </summary>
		public SizeF DefaultSize()     //默认大小
		{
			SizeF sf;
			if (_strText == "")
			{
				sf = new SizeF(TextRenderer.MeasureText("A",this._ftTextFont).Width,_ftTextFont.Height);
			}
			else	 
			sf = (SizeF)TextRenderer.MeasureText(_strText,this._ftTextFont);
			return sf;
		}

		private RectangleF GetBoundF() //获取外接矩形
		{
			return new RectangleF(_pfLocation,_sfSize);
		}

		/// <summary>
		/// Left and top are truncated while width and height are rounded: X 10.7 with Width 20.6
		/// gives X 10 and Width 21.
		/// </summary>
		public Rectangle GetBound() //获取外接矩形
		{
			RectangleF rf = GetBoundF();
			return new Rectangle((int)rf.X,(int)rf.Y,
				(int)(rf.Right - rf.Left + 0.5),(int)(rf.Bottom - rf.Top + 0.5));
		}

		/// <summary>
		/// Draws eight white circles with black outlines, each 6 units across (a zero-size rect
		/// inflated by 3). They are centred 4 units outside each corner and beside the middle of
		/// each edge; HitTest tests around nearly the same centres.
		/// </summary>
		public void ShowSelectedPoint(Graphics g)//显示可调节点
		{
			RectangleF rf = this.GetBoundF();
			SizeF sf = rf.Size;
			PointF pf = rf.Location;
			float  fScale = 1;//缩放因子

			RectangleF rfpoint = RectangleF.Empty;
			//根据大小绘制
			Pen pen = new Pen(Brushes.Black,fScale);

			pf = rf.Location;
			pf.X -= fScale * 4;
			pf.Y -= fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X += sf.Width / 2.0f;
			pf.Y -= fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X += sf.Width + fScale * 4;
			pf.Y -= fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X -= fScale * 4;
			pf.Y += sf.Height / 2.0f;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X -= fScale * 4;
			pf.Y += sf.Height + fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X += sf.Width / 2.0f;
			pf.Y += sf.Height + fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X += sf.Width + fScale * 4;
			pf.Y += sf.Height + fScale * 4;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);

			pf = rf.Location;
			pf.X += sf.Width + fScale * 4;
			pf.Y += sf.Height / 2.0f;
			rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
			rfpoint.Inflate(fScale * 3,fScale * 3);
			g.FillEllipse(Brushes.White,rfpoint);
			g.DrawEllipse(pen,rfpoint);
		}

		/// <summary>
		/// Returns -1 when the point misses GetRgn and 0 inside the text box. For a selected item
		/// it returns a handle code: 1 top-left, 2 top-right, 3 bottom-right, 4 bottom-left, 5
		/// top-middle, 6 right-middle, 7 bottom-middle, 8 left-middle. Otherwise it returns -1.
		/// </summary>
		public int HitTest(Point point)//考虑到文字的情况下，获取点在可调节图形的索引，为负为没被点中
		{
			Region rgn = GetRgn();
			if (PointInRgn(rgn,point) == false)
			{
				return -1;
			}

			// A new Region is built because PointInRgn intersects the region it is given, which
			// leaves the first one reduced to the area near the point.
			rgn = new Region(GetBoundF());
			if (PointInRgn(rgn,point))
			{
				return 0;
			}
			else if (IsSelected)
			{
				RectangleF rf = this.GetBoundF();
				SizeF sf  = rf.Size;
				PointF pf = rf.Location;
				
				float  f = 1;//缩放因子

				RectangleF rfpoint = RectangleF.Empty;
				//根据大小绘制
				pf = rf.Location;
				
				int    n1 = 4,n2 = 4;
				pf.X -= f * n1;
				pf.Y -= f * n1;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				// Each handle's hit area is an 8x8 square around its centre, slightly larger than
				// the 6-unit circle drawn for it.
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 1;
				}
			
				pf = rf.Location;
				pf.X += sf.Width / 2.0f;
				pf.Y -= f * 4.5F;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 5;
				}

				pf = rf.Location;
				pf.X += sf.Width + f * n1;
				pf.Y -= f * n1;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 2;
				}

				pf = rf.Location;
				pf.X -= f * n1;
				pf.Y += sf.Height / 2.0f;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 8;
				}

				pf = rf.Location;
				pf.X -= f * n1;
				pf.Y += sf.Height + f * n1;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 4;
				}

				pf = rf.Location;
				pf.X += sf.Width / 2.0f;
				pf.Y += sf.Height + f * n1;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 7;
				}

				pf = rf.Location;
				pf.X += sf.Width + f * n1;
				pf.Y += sf.Height + f * n1;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 3;
				}

				pf = rf.Location;
				pf.X += sf.Width + f * n1;
				pf.Y += sf.Height / 2.0f;
				rfpoint = new RectangleF(pf,new SizeF(0.0f,0.0f));
				rfpoint.Inflate(f * n2,f * n2);
				if (rfpoint.Contains(point))
				{
					return 6;
				}
			}
			return -1;
		}

		/// <summary>
		/// The 8-unit margin when selected covers the corner handles, whose hit squares reach 8
		/// units past the box (4 out plus 4 half-width). Otherwise a 1-unit margin is added.
		/// </summary>
		public Region GetRgn()//获取外接矩形
		{
			RectangleF rf = GetBoundF();
			if (IsSelected)
			{
				rf.Inflate(8,8);
			}
			else//加1使范围变大，避免放大出错
			{
				rf.Inflate(1,1);
			}
			return new Region(rf);
		}

		public bool PtInRgn(Point point)//检查点在区域内
		{
			return PointInRgn(GetRgn(),point);
		}

		/// <summary>
		/// Region.IsEmpty needs a Graphics, so one is made from the screen DC and disposed before
		/// the DC is released.
		/// </summary>
		protected bool PointInRgn(Region rgn, PointF point)
		{
			IntPtr dc = WndAPI.GetDC(IntPtr.Zero);
			Graphics graphics = Graphics.FromHdc(dc);

			bool bIsVisible = PointInRgn(rgn,point,graphics);
			graphics.Dispose();
			WndAPI.ReleaseDC(IntPtr.Zero,dc);

			return bIsVisible;
		}

		/// <summary>
		/// Tests a 2x2 square around the point rather than the bare point, so a point within 1 unit
		/// of the edge still counts. The passed region is modified in place by Intersect.
		/// </summary>
		protected bool PointInRgn(Region rgn, PointF point, Graphics graphics)
		{
			RectangleF rf = new RectangleF(point,new Size(0,0));
			rf.Inflate(1,1);//加1使范围扩大，保证能选中线
			rgn.Intersect(rf);
			if (rgn.IsEmpty(graphics))
			{
				return false;
			}
			return true;
		}
	}
}
