/*
 * A filled vector symbol whose outline is kept as a GraphicsPath plus its fill mode, point array
 * and type array, drawn stretched into the rectangle given by _pfLocation and _sfSize. Draw and
 * GetGraphicsPath rebuild a path from the stored arrays through GetScaledPath, which scales the
 * original path bounds to the current size. Mouse editing runs in pairs: HitTest reports the body
 * (0) or one of eight handles (1 to 8), DrawDragging or DrawSizing paint an XOR outline while the
 * mouse moves, and EndDrag or EndSize commit the change and set _bFirstMove again. The path object
 * is not serialized, so OnReload has to run after loading to rebuild it from the arrays.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
	/// <summary>
	/// GSigns 的摘要说明。
	/// </summary>
	[Serializable]
	public class GSigns:GBase
	{
		/// <summary>
		/// These are GDI values. PS_DOT selects a dotted pen style. R2_NOTXORPEN makes each drawn
		/// pixel combine with the screen, so a second identical draw restores it. TRANSPARENT keeps
		/// the gaps between the dots from being painted.
		/// </summary>
		private const int PS_DOT       = 2;
		private const int R2_NOTXORPEN = 10;
		private const int TRANSPARENT  = 1;

		/// <summary>
		/// The fill mode, point array and type array are the serializable form of the path;
		/// GetScaledPath and OnReload build paths from these, not from _gpGPath.
		/// </summary>
		protected FillMode _fillMode     = FillMode.Alternate;
		protected PointF[] _pfPathPoints = null;
		protected byte[]   _btPathTypes  = null;

		/// <summary>
		/// Excluded from serialization, so it is null after loading until OnReload recreates it;
		/// Draw returns early while it is null.
		/// </summary>
		[NonSerialized]
		protected GraphicsPath   _gpGPath=null;
			/// <summary>
	   /// 获取符号以为一条路径
		/// </summary>
		public GraphicsPath GPath
		{
			get
			{
				return _gpGPath;
			}
		}

		protected PointF _pfLocation=new PointF(0f,0f);
			/// <summary>
	   /// 左上角的点
		/// </summary>
		public PointF Location
		{
			get
			{
				return _pfLocation;
			}
			set
			{
				_pfLocation=value;
			}

		}
		/// <summary>
	   /// 横坐标
		/// </summary>
		public float X
		{
			get
			{
				return _pfLocation.X;
			}
			set
			{
				_pfLocation.X=value;
			}
		}
		/// <summary>
	   /// 纵坐标
		/// </summary>
		public float Y
		{
			get
			{
				return _pfLocation.Y;
			}
			set
			{
				_pfLocation.Y=value;
			}
		}

		/// <summary>
	   /// 符号自己本身的最小矩形
		/// </summary>
		public	 SizeF PhysicsSize
		{
			get
			{
				// These are the bounds of the unscaled path and serve as the divisor for the scale
				// factors in GetScaledPath; a null path yields SizeF.Empty instead of an
				// exception.
				try
				{
					return _gpGPath.GetBounds().Size;
				}
				catch
				{
					return SizeF.Empty;
				}
			}
		}

		/// <summary>
		/// The minimum size is 4 by 4, which the Size, Width and Height setters and EndSize all
		/// enforce.
		/// </summary>
		protected SizeF _sfSize=new SizeF(4f,4f);
	/// <summary>
	   /// 符号的宽和高
	/// </summary>
		public SizeF Size
		{
			get
			{
				return _sfSize;
			}
			set
			{
				// Each side is clamped on its own, e.g. setting (2, 30) stores (4, 30).
				_sfSize=new SizeF(Math.Max(4f,value.Width),Math.Max(4f,value.Height));
			}
		}
		/// <summary>
	   /// 宽度
		/// </summary>
		public float Width
		{
			get
			{
				return _sfSize.Width;
			}
			set
			{
				_sfSize.Width=Math.Max(4f,value);
			}
		}
		/// <summary>
	   /// 高度
		/// </summary>
		public float Height
		{
			get
			{
				return _sfSize.Height;
			}
			set
			{
				_sfSize.Height=Math.Max(4f,value);
			}
		}

		protected Color _foreColor=Color.Black;
		/// <summary>
	   /// 符号的颜色
		/// </summary>
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				_foreColor=value;
			}
		}
		
		protected string _strGroupName="";
		/// <summary>
		/// 字型名
		/// </summary>
		public string GroupName
		{
			get
			{
				return _strGroupName;
			}
			set
			{
				_strGroupName=value;
			}
		}

		protected string _strItemName="";
		/// <summary>
		/// 符号图形名称
		/// </summary>
		public string ItemName
		{
			get
			{
				return _strItemName;
			}
			set
			{
				_strItemName=value;
			}
		}
		/// <summary>
		/// 获取图元的中心点
		/// </summary>
		public override Point Center
		{
			get
			{
				// The midpoint of the rectangle, rounded to whole pixels; for example, location
				// (10, 20) and size (6, 8) give (13, 24).
				return Point.Round(new PointF(_pfLocation.X+_sfSize.Width/2f,_pfLocation.Y+_sfSize.Height/2f));
			}
		}


		public GSigns()
		{
			_nID=ObjectIDs.Signs;
		}
		/// <summary>
	   /// 初始化这个符号
		/// </summary>
		/// <param name="strGroupName"></param>
		/// <param name="strItemName"></param>
		/// <param name="gp"></param>
		public GSigns(string strGroupName,string strItemName,GraphicsPath gp)
		{
			_nID           = ObjectIDs.Signs;
			_strGroupName  = strGroupName;
			_strItemName   = strItemName;
			_gpGPath       = gp;

			// If reading the path fails, for example when gp is null, the fields keep their
			// defaults: Alternate fill mode and null point and type arrays.
			try
			{
				_fillMode     = gp.FillMode;
				_pfPathPoints = gp.PathPoints;
				_btPathTypes  = gp.PathTypes;
			}
			catch { }
		}

		/// <summary>
	   /// 请求对当前图元进行拷贝
		/// </summary>
		/// <returns></returns>
		public override GBase Copy()
		{
			// The clone is built from the same GraphicsPath object, so both symbols share it; only
			// the point and type arrays get fresh copies below.
			GSigns sign=new GSigns(_strGroupName,_strItemName,_gpGPath);

			sign._pfLocation  = _pfLocation;
			sign._sfSize      = _sfSize;
			sign._foreColor   = _foreColor;

			// The arrays are copied element by element, so later changes to one symbol's arrays do
			// not show in the other's.
			sign._pfPathPoints= new PointF[_pfPathPoints.Length];

			for( int i=0 ; i<_pfPathPoints.Length ; i++ )
			{
				sign._pfPathPoints[i] = _pfPathPoints[i];
			}


			sign._btPathTypes = new byte[_btPathTypes.Length];

			for( int i=0 ; i<_btPathTypes.Length ; i++ )
			{
				sign._btPathTypes[i] = _btPathTypes[i];
			}

			return sign;
		}
		/// <summary>
		/// Compares only the location and size of the two arguments; path, color and names are not
		/// checked, and the instance it is called on plays no part.
		/// </summary>
		public bool MyEquals(GSigns gs,GSigns gs_b)
		{
			if(!gs.Location.Equals(gs_b.Location)||!gs.Size.Equals(gs_b.Size))
				return false;
			else
				return true;
		}
		/// <summary>
		/// 请求对当前图元进行绘制
		/// </summary>
		/// <param name="Rect"></param>
		/// <param name="g"></param>
		public override void Draw(Rectangle Rect,Graphics g)
		{
			// There is nothing to draw until a path exists, e.g. after loading and before
			// OnReload.
			if(_gpGPath==null)
				return;

			// Any exception from building or filling the scaled path is swallowed; that frame
			// shows no symbol, but the selection handles are still drawn.
			try
			{
				g.FillPath(new SolidBrush(_foreColor),GetScaledPath());
				
			}
			catch
			{
			}


			if(IsSelected)
			{
				ShowSelectedPoint(g);
			}

		}
			/// <summary>
	   /// 获得放大或缩小后的符号
			/// </summary>
			/// <returns></returns>
		protected GraphicsPath GetScaledPath()
		{
			// The scale factors stretch the original path bounds to the stored size: a path 20 by
			// 10 drawn at size 40 by 40 gives factors 2 and 4.
			SizeF        sfSize=PhysicsSize;
			Matrix       m=new Matrix();

			// Translate is prepended first and Scale, which also prepends by default, second, so
			// each point is scaled first and then moved by the location. With factor 2 and
			// location (100, 50), the point (5, 5) ends at (110, 60).
			m.Translate(_pfLocation.X,_pfLocation.Y,MatrixOrder.Prepend);
			m.Scale(_sfSize.Width/sfSize.Width,_sfSize.Height/sfSize.Height);
			
			// A new path is built from the stored arrays on each call, so transforming it leaves
			// the stored data unchanged.
			GraphicsPath gpPath=new GraphicsPath(_pfPathPoints,_btPathTypes,_fillMode);
			gpPath.Transform(m);//对整个图形进行放大或缩小

			return gpPath;
		}

		/// <summary>
		/// 请求对当前图原手动挪动时进行绘制
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
		{
			// This is the symbol's outline, moved by the view origin plus the current drag offset,
			// then multiplied by the zoom so it lines up with the zoomed view.
			RectangleF rcItem=new RectangleF(_pfLocation,_sfSize);
			rcItem.Offset(ptTopLeft.X+cx,ptTopLeft.Y+cy);

			if(_fZoom!=1)
			{
				rcItem.X*=_fZoom;
				rcItem.Y*=_fZoom;
				rcItem.Width*=_fZoom;
				rcItem.Height*=_fZoom;
			}

			// The corners run top-left, top-right, bottom-right, bottom-left; the lines below join
			// them in that order and back to the first, with coordinates truncated to int.
			PointF[] ppt=new PointF[4];

			ppt[0].X=rcItem.Left;
			ppt[0].Y=rcItem.Top;
			ppt[1].X=rcItem.Right; 
			ppt[1].Y=rcItem.Top;
			ppt[2].X=rcItem.Right; 
			ppt[2].Y=rcItem.Bottom;
			ppt[3].X=rcItem.Left;
			ppt[3].Y=rcItem.Bottom;


			//用Win32API来进行绘制
			IntPtr hDC   = g.GetHdc();

			// The dotted pen, raster mode and background mode are set while the previous values
			// are kept, so they can be put back before the device context is released.
			IntPtr hPen  = WndAPI.CreatePen(PS_DOT,1,WndAPI.RGB(0,0,0));
			IntPtr hOldPen=IntPtr.Zero;
			int nOldROP = WndAPI.SetROP2(hDC, R2_NOTXORPEN);
            
			int nOldBkMode = WndAPI.SetBkMode(hDC,TRANSPARENT );
			hOldPen = WndAPI.SelectObject(hDC, hPen);
			
			WndAPI.MoveToEx(hDC,(int)ppt[0].X,(int)ppt[0].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[1].X,(int)ppt[1].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[1].X,(int)ppt[1].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[2].X,(int)ppt[2].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[2].X,(int)ppt[2].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[3].X,(int)ppt[3].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[3].X,(int)ppt[3].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[0].X,(int)ppt[0].Y);

			// Under R2_NOTXORPEN a second identical outline restores the pixels. So on the first
			// call after EndDrag or EndSize set the flag, the outline is drawn and undone in the
			// same call; later calls draw it once.
			if(_bFirstMove)
			{
			    WndAPI.MoveToEx(hDC,(int)ppt[0].X,(int)ppt[0].Y,0);
			    WndAPI.LineTo(  hDC,(int)ppt[1].X,(int)ppt[1].Y);
			    WndAPI.MoveToEx(hDC,(int)ppt[1].X,(int)ppt[1].Y,0);
			    WndAPI.LineTo(  hDC,(int)ppt[2].X,(int)ppt[2].Y);
			    WndAPI.MoveToEx(hDC,(int)ppt[2].X,(int)ppt[2].Y,0);
			    WndAPI.LineTo(  hDC,(int)ppt[3].X,(int)ppt[3].Y);
			    WndAPI.MoveToEx(hDC,(int)ppt[3].X,(int)ppt[3].Y,0);
			    WndAPI.LineTo(  hDC,(int)ppt[0].X,(int)ppt[0].Y);
			    
				_bFirstMove=false;
			}

			// The old pen goes back into the device context before hPen is deleted, and the device
			// context is released before the Graphics object is used again.
			WndAPI.SelectObject(hDC, hOldPen);
                
			WndAPI.SetROP2(hDC, nOldROP);
			WndAPI.SetBkMode(hDC, nOldBkMode);
			g.ReleaseHdc(hDC);

			WndAPI.DeleteObject(hPen);
			GC.Collect();
		}

		/// <summary>
		/// 挪动时当鼠标弹起
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void EndDrag(int cx,int cy)
		{
			// Commits the drag offset to the location; the size is unchanged.
			_pfLocation.X+=cx;
			_pfLocation.Y+=cy;
			// Sets the first-move flag again for the next drag or resize outline.
			_bFirstMove=true;
		}

		/// <summary>
		/// 放缩图元时候进行绘制
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy,int nHitTest,Keys key)
		{
			// Unlike dragging, the rectangle is offset only by the view origin; cx and cy move the
			// edges that belong to the grabbed handle.
			RectangleF rcItem=new RectangleF(_pfLocation,_sfSize);
			rcItem.Offset(ptTopLeft.X,ptTopLeft.Y);

			PointF[] ppt=new PointF[4];

			ppt[0].X=rcItem.Left;
			ppt[0].Y=rcItem.Top;
			ppt[1].X=rcItem.Right; 
			ppt[1].Y=rcItem.Top;
			ppt[2].X=rcItem.Right; 
			ppt[2].Y=rcItem.Bottom;
			ppt[3].X=rcItem.Left;
			ppt[3].Y=rcItem.Bottom;

			// Handle numbers match HitTest: 1 top-left, 2 top-right, 3 bottom-right, 4
			// bottom-left, 5 top, 6 right, 7 bottom, 8 left. Corner handles move two edges and
			// side handles move one.
			if(nHitTest==1)//左上
			{
				ppt[0].X=rcItem.Left+cx; 
				ppt[0].Y=rcItem.Top +cy;
				ppt[1].Y=rcItem.Top +cy;
				ppt[3].X=rcItem.Left+cx;

				// With Shift on a corner handle, the opposite edges move by the negated offset, so
				// the outline grows or shrinks around its center. For a 100 by 50 rectangle at (0,
				// 0), handle 3 with cx 10 and cy 5 gives corners from (-10, -5) to (110, 55).
				if(key==Keys.ShiftKey)
				{
					ppt[2].X=rcItem.Right-cx;
					ppt[2].Y=rcItem.Bottom-cy;
					ppt[1].X=rcItem.Right-cx;
					ppt[3].Y=rcItem.Bottom-cy;
				}
			}
			else if(nHitTest==2)
			{
				ppt[0].Y=rcItem.Top +cy;				
				ppt[1].X=rcItem.Right+cx;
				ppt[1].Y=rcItem.Top +cy;
				ppt[2].X=rcItem.Right+cx;

				if(key==Keys.ShiftKey)
				{
					ppt[0].X=rcItem.Left-cx;
					ppt[3].X=rcItem.Left-cx;
					ppt[3].Y=rcItem.Bottom-cy;
					ppt[2].Y=rcItem.Bottom-cy;
				}

			}
			else if(nHitTest==3)
			{			
				ppt[1].X=rcItem.Right+cx;
				ppt[2].X=rcItem.Right+cx;				
				ppt[2].Y=rcItem.Bottom+cy;
				ppt[3].Y=rcItem.Bottom+cy;

				if(key==Keys.ShiftKey)
				{
					ppt[1].Y=rcItem.Top-cy;
					ppt[0].X=rcItem.Left-cx;
					ppt[0].Y=rcItem.Top-cy;
					ppt[3].X=rcItem.Left-cx;
				}

			}
			else if(nHitTest==4)
			{
				ppt[0].X=rcItem.Left+cx;
				ppt[3].X=rcItem.Left+cx;
				ppt[3].Y=rcItem.Bottom+cy;
				ppt[2].Y=rcItem.Bottom+cy;

				if(key==Keys.ShiftKey)
				{
					ppt[0].Y=rcItem.Top-cy;
					ppt[1].X=rcItem.Right-cx;
					ppt[1].Y=rcItem.Top-cy;
					ppt[2].X=rcItem.Right-cx;
				}
			}
			else if(nHitTest==5)
			{
				ppt[0].Y=rcItem.Top+cy;
				ppt[1].Y=rcItem.Top+cy;
			}
			else if(nHitTest==6)
			{
				ppt[1].X=rcItem.Right+cx;
				ppt[2].X=rcItem.Right+cx;
			}
			else if(nHitTest==7)
			{
				ppt[2].Y=rcItem.Bottom+cy;
				ppt[3].Y=rcItem.Bottom+cy;
			}
			else if(nHitTest==8)
			{		
				ppt[0].X=rcItem.Left+cx;
				ppt[3].X=rcItem.Left+cx;
			}

			// The zoom is applied after the offsets, to all four corners alike.
			for (int i=0;i<ppt.Length;i++)
			{
				ppt[i].X*=_fZoom;
				ppt[i].Y*=_fZoom;
			}


			//用Win32API来进行绘制
			IntPtr hDC   = g.GetHdc();
			
			IntPtr hPen  = WndAPI.CreatePen(PS_DOT,1,WndAPI.RGB(0,0,0));
			IntPtr hOldPen=IntPtr.Zero;
			int nOldROP = WndAPI.SetROP2(hDC, R2_NOTXORPEN);
			int nOldBkMode = WndAPI.SetBkMode(hDC,TRANSPARENT );
			hOldPen = WndAPI.SelectObject(hDC, hPen);
			
			WndAPI.MoveToEx(hDC,(int)ppt[0].X,(int)ppt[0].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[1].X,(int)ppt[1].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[1].X,(int)ppt[1].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[2].X,(int)ppt[2].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[2].X,(int)ppt[2].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[3].X,(int)ppt[3].Y);
			WndAPI.MoveToEx(hDC,(int)ppt[3].X,(int)ppt[3].Y,0);
			WndAPI.LineTo(  hDC,(int)ppt[0].X,(int)ppt[0].Y);

			if(_bFirstMove)
			{
				WndAPI.MoveToEx(hDC,(int)ppt[0].X,(int)ppt[0].Y,0);
				WndAPI.LineTo(  hDC,(int)ppt[1].X,(int)ppt[1].Y);
				WndAPI.MoveToEx(hDC,(int)ppt[1].X,(int)ppt[1].Y,0);
				WndAPI.LineTo(  hDC,(int)ppt[2].X,(int)ppt[2].Y);
				WndAPI.MoveToEx(hDC,(int)ppt[2].X,(int)ppt[2].Y,0);
				WndAPI.LineTo(  hDC,(int)ppt[3].X,(int)ppt[3].Y);
				WndAPI.MoveToEx(hDC,(int)ppt[3].X,(int)ppt[3].Y,0);
				WndAPI.LineTo(  hDC,(int)ppt[0].X,(int)ppt[0].Y);
			    
				_bFirstMove=false;
			}

			WndAPI.SelectObject(hDC, hOldPen);
                
			WndAPI.SetROP2(hDC, nOldROP);
			WndAPI.SetBkMode(hDC, nOldBkMode);
			g.ReleaseHdc(hDC);

			WndAPI.DeleteObject(hPen);
			GC.Collect();
		}
		/// <summary>
        /// 放缩图元时鼠标弹起的相应事件
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		public override void EndSize(int cx, int cy, int nHitTest,Keys key)
		{
			// A snapshot of the rectangle before any edge moves; the Shift branch below works from
			// this snapshot, not from the updated fields.
			RectangleF rcItem=new RectangleF(_pfLocation.X,_pfLocation.Y,_sfSize.Width,_sfSize.Height);

			if(nHitTest==1)
			{
				// Dragging the left edge to the right shrinks the width, but never below 4. With
				// width 20 and cx 30, 30 exceeds 16, so the location moves by 16, the width
				// becomes 4 and the right edge stays where it was.
				if(cx<=(_sfSize.Width-4))
				{
					_pfLocation.X+=cx;
					_sfSize.Width-=cx;
				}
				else
				{
					_pfLocation.X+=_sfSize.Width-4;
					_sfSize.Width=4;
				}
				if(cy<=(_sfSize.Height-4))
				{
					_pfLocation.Y+=cy;
					_sfSize.Height-=cy;
				}
				else
				{
					_pfLocation.Y+=_sfSize.Height-4;
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==2)
			{
				// For the right edge, the width grows by cx but is held at 4 when cx would make it
				// smaller; for example, width 20 and cx -25 give 4, with the location unchanged.
				if(_sfSize.Width+cx>=4)
				{
					_sfSize.Width+=cx;
				}
				else
				{
					_sfSize.Width=4;
				}
				if(cy<=(_sfSize.Height-4))
				{
					_pfLocation.Y+=cy;
					_sfSize.Height-=cy;
				}
				else
				{
					_pfLocation.Y+=_sfSize.Height-4;
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==3)
			{
				if(_sfSize.Width+cx>=4)
				{
					_sfSize.Width+=cx;
				}
				else
				{
					_sfSize.Width=4;
				}
				if(_sfSize.Height+cy>=4)
				{
					_sfSize.Height+=cy;
				}
				else
				{
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==4)
			{
				if(cx<=(_sfSize.Width-4))
				{
					_pfLocation.X+=cx;
					_sfSize.Width-=cx;
				}
				else
				{
					_pfLocation.X+=_sfSize.Width-4;
					_sfSize.Width=4;
				}
				if(_sfSize.Height+cy>=4)
				{
					_sfSize.Height+=cy;
				}
				else
				{
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==5)
			{
				if(cy<=(_sfSize.Height-4))
				{
					_pfLocation.Y+=cy;
					_sfSize.Height-=cy;
				}
				else
				{
					_pfLocation.Y+=_sfSize.Height-4;
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==6)
			{
				if(_sfSize.Width+cx>=4)
				{
					_sfSize.Width+=cx;
				}
				else
				{
					_sfSize.Width=4;
				}
			}
			else if(nHitTest==7)
			{
				if(_sfSize.Height+cy>=4)
				{
					_sfSize.Height+=cy;
				}
				else
				{
					_sfSize.Height=4;
				}
			}
			else if(nHitTest==8)
			{
				if(cx<=(_sfSize.Width-4))
				{
					_pfLocation.X+=cx;
					_sfSize.Width-=cx;
				}
				else
				{
					_pfLocation.X+=_sfSize.Width-4;
					_sfSize.Width=4;
				}
			}


			// With Shift on a corner handle, the result above is replaced by the mirrored corners
			// computed from the snapshot, the same points DrawSizing showed.
			if(key==Keys.ShiftKey && nHitTest>=1 && nHitTest<=4)
			{
				PointF[] ppt= new PointF[4];
				ppt[0].X=rcItem.Left;
				ppt[0].Y=rcItem.Top;
				ppt[1].X=rcItem.Right;
				ppt[1].Y=rcItem.Top;
				ppt[2].X=rcItem.Right;
				ppt[2].Y=rcItem.Bottom;
				ppt[3].X=rcItem.Left;
				ppt[3].Y=rcItem.Bottom;


				
				if(nHitTest==1)//左上
				{
					ppt[0].X=rcItem.Left+cx; 
					ppt[0].Y=rcItem.Top +cy;
					ppt[1].Y=rcItem.Top +cy;
					ppt[3].X=rcItem.Left+cx;

					if(key==Keys.ShiftKey)
					{
						ppt[2].X=rcItem.Right-cx;
						ppt[2].Y=rcItem.Bottom-cy;
						ppt[1].X=rcItem.Right-cx;
						ppt[3].Y=rcItem.Bottom-cy;
					}
				}
				else if(nHitTest==2)
				{
					ppt[0].Y=rcItem.Top +cy;				
					ppt[1].X=rcItem.Right+cx;
					ppt[1].Y=rcItem.Top +cy;
					ppt[2].X=rcItem.Right+cx;

					if(key==Keys.ShiftKey)
					{
						ppt[0].X=rcItem.Left-cx;
						ppt[3].X=rcItem.Left-cx;
						ppt[3].Y=rcItem.Bottom-cy;
						ppt[2].Y=rcItem.Bottom-cy;
					}

				}
				else if(nHitTest==3)
				{			
					ppt[1].X=rcItem.Right+cx;
					ppt[2].X=rcItem.Right+cx;				
					ppt[2].Y=rcItem.Bottom+cy;
					ppt[3].Y=rcItem.Bottom+cy;

					if(key==Keys.ShiftKey)
					{
						ppt[1].Y=rcItem.Top-cy;
						ppt[0].X=rcItem.Left-cx;
						ppt[0].Y=rcItem.Top-cy;
						ppt[3].X=rcItem.Left-cx;
					}

				}
				else if(nHitTest==4)
				{
					ppt[0].X=rcItem.Left+cx;
					ppt[3].X=rcItem.Left+cx;
					ppt[3].Y=rcItem.Bottom+cy;
					ppt[2].Y=rcItem.Bottom+cy;

					if(key==Keys.ShiftKey)
					{
						ppt[0].Y=rcItem.Top-cy;
						ppt[1].X=rcItem.Right-cx;
						ppt[1].Y=rcItem.Top-cy;
						ppt[2].X=rcItem.Right-cx;
					}
				}



				// The new location is the smallest X and Y of the four corners, and width and
				// height are absolute differences, so an edge dragged past its opposite edge still
				// gives a positive size. For a 100 by 50 rectangle at (0, 0), handle 3 with cx -60
				// puts the left edge at 60 and the right edge at 40, giving X 40 and width 20.
				_pfLocation=ppt[0];

				foreach(PointF pfPoint in ppt)
				{
					_pfLocation.X=Math.Min(_pfLocation.X,pfPoint.X);
					_pfLocation.Y=Math.Min(_pfLocation.Y,pfPoint.Y);
				}

				_sfSize.Width =Math.Abs((ppt[0].X-ppt[1].X));
				_sfSize.Height=Math.Abs((ppt[0].Y-ppt[3].Y));


			}


			// Sets the first-move flag again for the next outline.
			_bFirstMove=true;
		}

		/// <summary>
	    /// 返回用来包含这个符号的一个区域。当它被选中时也是求包含点块的一个区域
		/// </summary>
		/// <returns></returns>
		public override Region GetRgn()
		{
			// When selected, the area grows by 8 on each side, which covers the handle hit boxes:
			// they are centered 4 outside the edges and reach 4 further. Otherwise there is a
			// 1-unit margin.
			RectangleF rcItem=new RectangleF(_pfLocation,_sfSize);
			if(IsSelected)
			{
				rcItem.Inflate(8,8);
			}
			else
			{
				rcItem.Inflate(1,1);
			}
			Region rgn=new Region(rcItem);

			return rgn;
		}
		/// <summary>
		/// 返回这个符号的包含区域
		/// </summary>
		/// <returns></returns>
		public override Rectangle GetBound()
		{
			// Rounds the float rectangle to whole pixels.
			return Rectangle.Round(new RectangleF(_pfLocation,_sfSize));
		}
		/// <summary>
	   /// 在符号被选中时，绘制符号的相应点块
		/// </summary>
		/// <param name="g"></param>
		protected void ShowSelectedPoint(Graphics g)
		{		
			SizeF sfSize=_sfSize;
			PointF pfTopLeft=_pfLocation;

			// Handle offsets and sizes are multiples of this factor, which is fixed at 1 here.
			float fScale=1f;//现有改变值

			RectangleF rcItem=RectangleF.Empty;

			Pen penPath=new Pen(Brushes.Black,fScale);

			pfTopLeft=_pfLocation;
			//第一个
			pfTopLeft.X-=fScale*4;pfTopLeft.Y-=fScale*4;
			// Each handle is a white circle of radius 3 (a 6 by 6 ellipse) centered 4 units
			// outside its corner or edge midpoint, filled before its black outline is drawn.
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);
			//中间的
			pfTopLeft=_pfLocation;
			pfTopLeft.X+=sfSize.Width/2;pfTopLeft.Y-=fScale*4;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
            g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);

			//第二个
			pfTopLeft=_pfLocation;
			pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y-=fScale*4;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);

			//第三个
			pfTopLeft=_pfLocation;
			pfTopLeft.X-=fScale*4;pfTopLeft.Y+=sfSize.Height/2;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);

			//第四个
			pfTopLeft=_pfLocation;
			pfTopLeft.X-=fScale*4;pfTopLeft.Y+=sfSize.Height+fScale*4;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
            g.DrawEllipse(penPath,rcItem);

			//底中间一个
			pfTopLeft=_pfLocation;
			pfTopLeft.X+=sfSize.Width/2;pfTopLeft.Y+=sfSize.Height+fScale*4;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);

			//底右边一个
			pfTopLeft=_pfLocation;
			pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y+=sfSize.Height+fScale*4;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);			
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);

			//第八个，右边中间一个
			pfTopLeft=_pfLocation;
			pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y+=sfSize.Height/2;
			rcItem=new RectangleF(pfTopLeft,new SizeF(0,0));
			rcItem.Inflate(fScale*3,fScale*3);
			g.FillEllipse(System.Drawing.Brushes.White,rcItem);
			g.DrawEllipse(penPath,rcItem);
		}
		/// <summary>
		/// 判断某点是否在符号包含区域内
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override bool PtInRgn(Point point)
		{
			// Uses the same area as GetRgn, so a selected symbol also counts as hit near its
			// handles.
			return PointInRgn(GetRgn(),point);
		}
		/// <summary>
		/// 是否点击图元
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override int HitTest(Point point)
		{		
			// Returns -1 outside GetRgn, 0 inside the symbol's own rectangle, a handle number when
			// the symbol is selected and the point is on a handle, and -1 otherwise.
			Region _rgn=GetRgn();

			if(!PointInRgn(_rgn,point))
				return -1;

			RectangleF rcItem=new RectangleF(_pfLocation,_sfSize);
			_rgn=new Region(rcItem);
		
			
			if(PointInRgn(_rgn,point))
				return 0;

			if(IsSelected)
			{
				SizeF sfSize=_sfSize;
				PointF pfTopLeft=_pfLocation;

				float fScale=1f;//现有改变值

				RectangleF rc=RectangleF.Empty;

				pfTopLeft=_pfLocation;
				//第一个，左上角
				pfTopLeft.X-=fScale*4;pfTopLeft.Y-=fScale*4;
				// Each hit box is 8 by 8 and centered where ShowSelectedPoint draws the circle;
				// the top-middle box sits half a unit higher. The first matching box wins, so on a
				// 4-wide symbol the overlapping top-left and top-middle boxes resolve to 1.
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 1;
				//中间的
				pfTopLeft=_pfLocation;
				pfTopLeft.X+=sfSize.Width/2;pfTopLeft.Y-=fScale*4.5f;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 5;

				//第二个
				pfTopLeft=_pfLocation;
				pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y-=fScale*4;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 2;

				//第三个
				pfTopLeft=_pfLocation;
				pfTopLeft.X-=fScale*4;pfTopLeft.Y+=sfSize.Height/2;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 8;

				//第四个
				pfTopLeft=_pfLocation;
				pfTopLeft.X-=fScale*4;pfTopLeft.Y+=sfSize.Height+fScale*4;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 4;

				//底中间一个
				pfTopLeft=_pfLocation;
				pfTopLeft.X+=sfSize.Width/2;pfTopLeft.Y+=sfSize.Height+fScale*4;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 7;

				//底右边一个
				pfTopLeft=_pfLocation;
				pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y+=sfSize.Height+fScale*4;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 3;

				//第八个，右边中间一个
				pfTopLeft=_pfLocation;
				pfTopLeft.X+=sfSize.Width+fScale*4;pfTopLeft.Y+=sfSize.Height/2;
				rc=new RectangleF(pfTopLeft,new SizeF(0,0));
				rc.Inflate(fScale*4,fScale*4);
				if(rc.Contains(point))
					return 6;
			}

			return -1;
		}

		/// <summary>
		/// 图元还原调用
		/// </summary>
		public override void OnReload()
		{
			   // Rebuilds the non-serialized path from the stored arrays and fill mode; this is
			   // needed after loading before Draw or PhysicsSize can work.
			   _gpGPath=new GraphicsPath(_pfPathPoints,_btPathTypes,_fillMode);
		}

		public override GraphicsPath GetGraphicsPath()
		{
			// Returns a new path, scaled and positioned, on each call rather than the stored one.
			return GetScaledPath();
		}
	}
}
