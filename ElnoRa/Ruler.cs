/*
 * Draws a vertical and a horizontal ruler plus a labelled corner box along the top-left padding of
 * a Panel, all from the Panel's Paint event. Each area is rendered into a transparent bitmap and
 * then copied onto the panel. Tick spacing in those bitmaps depends on the zoom, and the ticks
 * shift with the start offset. Setting StartPoint, Margin or Zoom does not draw anything itself;
 * it invalidates an area, and the drawing happens in the next Paint. OrientationLine works
 * differently: it draws dotted marker lines straight onto the panel with an inverting raster
 * operation, erasing the previous marker as it draws the new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;
using System.Drawing.Drawing2D;
using ElnoRa;
 

namespace ElnoRa    
{
	/// <summary>
	/// Ruler 的摘要说明。
	/// </summary>
	public class Ruler
	{
		private Control _ctlParent = null;
		private  Label _lblCorner = null;

		/// <summary>
		/// Scroll offset in pixels that is subtracted from every tick position; X shifts the top
		/// ruler and Y shifts the left one.
		/// </summary>
		private Point _ptStart = new Point(0,0);		//问题从哪一点开始绘制
		
		/// <summary>
		/// These flags are set by the StartPoint setter and cleared in StartPointChanged, so only
		/// the strip whose coordinate changed is invalidated.
		/// </summary>
		private bool _xChanged = false;
		private bool _yChanged = false;

		private Point _ptMargin = new Point(0,0);	//页边距
		
		/// <summary>
		/// A component of -1 means there is no marker on that axis, and OrientationLineChanged
		/// leaves such a component unshifted.
		/// </summary>
		private Point _ptOrientationLine = new Point(-1 ,-1);


		private float _fZoom = 1.0F;

		public Point StartPoint			//标尺起点
		{
			get{return _ptStart;}
			// Example: going from (0,0) to (0,40) sets only _yChanged, so only the left strip is
			// invalidated.
			set
			{
				Point pt = _ptStart;//保存原始数据
				_ptStart = value;
				if(pt.X != _ptStart.X)
				{
					_xChanged = true;
				}
				if(pt.Y != _ptStart.Y)
				{
					_yChanged = true;
				}
				StartPointChanged();
			}
		}

		public Point Margin
		{
			get{return _ptMargin;}
			set
			{
				// A negative component discards the whole value, so both coordinates stay as they
				// were.
				if(value.X <0 || value.Y <0)
					return ;
				_ptMargin = value;
				MarginChanged();
			}
		}

		public Point OrientationLine	
		{
			get{return _ptOrientationLine;}
			set
			{
				// Components that fall inside the margin become -1; with Margin (10,10), a value
				// of (5,30) is stored as (-1,30).
				if(value.X<Margin.X)
				{
					value.X = -1;
				}
				if(value.Y<Margin.Y)
				{
					value.Y = -1;
				}
				// This is called before the field is stored, because the old position has to be
				// passed in so that its marker can be erased.
				OrientationLineChanged(_ptOrientationLine, value);				
				_ptOrientationLine = value;
			}
		}

		public float Zoom
		{
			// Write-only; tick spacing is 4 pixels times this value, and the whole panel is
			// invalidated.
			set
			{
				_fZoom= value;
				this._ctlParent.Invalidate();
			}
		}
		public Ruler(object face)
		{
			// The argument must be a Panel; any other type throws InvalidCastException here.
			_ctlParent = (Panel)face;
			
			_ctlParent.Paint += new PaintEventHandler(Ruler_Paint);		//重绘事件
		}

		private void CreateLabelCorner()
		{
			this._lblCorner = new Label();
			this._lblCorner.Parent = this._ctlParent;
			this._lblCorner.Location = new Point(-2,-2);
			this._lblCorner.Width = 22+4;
			this._lblCorner.Height = 22+4;
			this._lblCorner.BorderStyle = BorderStyle.FixedSingle;
			this._lblCorner.TextAlign =  ContentAlignment.MiddleCenter;
			Font f = new Font("宋体",5);
			this._lblCorner.Font = f;
			this._lblCorner.Text = "";
		}

		private void Ruler_Paint(object sender, PaintEventArgs e)
		{
			// Each area is drawn only if the clip rectangle overlaps it, so an invalidation
			// limited to one strip need not repaint the others.
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Region rgn = new Region(e.ClipRectangle);
			rgn.Intersect(GetCornerRgn());
			if(!rgn.IsEmpty(e.Graphics))
				DrawCorner(e.Graphics);

			rgn = new Region(e.ClipRectangle);
			rgn.Intersect(GetLeftRgn());
			if(!rgn.IsEmpty(e.Graphics))
				DrawLeft(e.Graphics);

			rgn = new Region(e.ClipRectangle);
			rgn.Intersect(GetTopRgn());
			if(!rgn.IsEmpty(e.Graphics))
				DrawTop(e.Graphics);
		}

		private Size GetCornerSize()
		{
			Size sz;
			// The corner size is the padding plus 2; with 20-pixel padding the corner is 22 by 22.
			sz = new Size(_ctlParent.Padding.Left  + 2,  _ctlParent.Padding.Top  + 2);
			return sz;
		}

		private Region GetCornerRgn()
		{
			Region rgn = new Region(new Rectangle(Point.Empty, GetCornerSize()));
			return rgn;
		}

		private void DrawCorner(Graphics graphics)
		{
			Size sz = GetCornerSize();
			Bitmap bmp = new Bitmap(sz.Width, sz.Height);
			Graphics g = Graphics.FromImage(bmp);
			
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Center;
			fmt.FormatFlags = StringFormatFlags.NoWrap;
			fmt.LineAlignment = StringAlignment.Center;
			
			Pen pen = new Pen(Color.Black);
			pen.DashStyle = DashStyle.Dash;
			// The dashed guides run 6 pixels inside the corner's right and bottom edges, and the
			// label is centred in the area that ends 4 pixels short of those edges.
			g.DrawLine(pen,sz.Width-6,0,sz.Width-6, sz.Height);
			g.DrawLine(pen,0,sz.Height-6,sz.Width, sz.Height-6);

			g.DrawString("MM", new Font("宋体",12),new SolidBrush(Color.Black),new Rectangle(0, 0 , sz.Width-4, sz.Height-4),fmt);

			graphics.DrawImage(bmp, Point.Empty);

			bmp.Dispose();
			pen.Dispose();
		}

		private void  StartPointChanged()
		{
			if(_yChanged)
			{
				_ctlParent.Invalidate(GetLeftRgn());
				_yChanged = false;
			}
			if(_xChanged)
			{
				_ctlParent.Invalidate(GetTopRgn());
				_xChanged = false;
			}

		}

		private void MarginChanged()
		{
			_ctlParent.Invalidate();
		}

		private Region GetLeftRgn()
		{
			Rectangle rect = new Rectangle(0, _ctlParent.Padding.Left + 1, _ctlParent.Padding.Left + 1, _ctlParent.Height);
			return new Region(rect);
		}

		private void DrawLeft(Graphics graphics)
		{
			int nY = _ptStart.Y;
			int nHeight = _ctlParent.Height;
			Size sz = GetCornerSize();
			// Pixels between adjacent ticks; the label n sits on tick 10n.
			float DIV = 4.0F * _fZoom; // zoom

			Bitmap bmp = new Bitmap(sz.Width, nHeight);
			Graphics g = Graphics.FromImage(bmp);
			g.SmoothingMode = SmoothingMode.None;

			//标尺线

			float fLineY = sz.Height + _ptMargin.Y * _fZoom;
			// This is the ruler's zero line: the corner height plus the margin scaled by zoom,
			// e.g. 22 + 10 * 1.5 = 37 for a margin of 10 at zoom 1.5.
			g.DrawLine(Pens.Black,0,fLineY,sz.Width,fLineY);

			//轴坐标
			Font fontCode = new Font("宋体",9);
			
			// Labels use a smaller font below 100% zoom.
			if(_fZoom < 1.0F)
			{
				fontCode = new Font("宋体",7);
			}

			// The scan covers ticks across the panel height plus the offset, while nPageRuler caps
			// how many ticks are drawn at one panel height's worth.
			int nYCount = (int)((nHeight + Math.Abs(nY)) / DIV );				
			int nPageRuler = (int)((float)(nHeight) / DIV);	//计算页面显示高度
			
			for(int nyyy=0; nyyy<nYCount; nyyy++)
			{
				// Trace at zoom 1 with offset 10: ticks 0, 1 and 2 give fy of -10, -6 and -2 and
				// are skipped; tick 3 lands at 2, and tick 10 lands at 30 with the label 1.
				float fy = nyyy * DIV - nY;
				
				if(fy < 0)
				{
					continue;
				}
				if(nPageRuler == 0)
				{
					break;
				}
				nPageRuler --;

				// Every 10th tick is long and starts at x 16; at zoom 0.25 or below only every
				// 20th tick stays long, and the others start at 22.
				if(nyyy % 10 == 0)
				{
						if(_fZoom > 0.25F )
						{
							g.DrawLine(Pens.Black,16,fLineY+fy,sz.Width,fLineY+fy);
						}
						else
						{
							if(nyyy % 20 == 0)
							{
								g.DrawLine(Pens.Black,16,fLineY+fy,sz.Width,fLineY+fy);
							}
							else
							{
								g.DrawLine(Pens.Black,22,fLineY+fy,sz.Width,fLineY+fy);
							}
						}
						
						string strCode = string.Format("{0}" ,nyyy/10);
						
						// All major ticks are labelled above zoom 0.25; at exactly 0.25 only every
						// 20th tick is labelled, and below that there are no labels.
						if(_fZoom > 0.25F )
						{
							g.DrawString(strCode,fontCode,new SolidBrush(Color.Black), 4 , fLineY + fy + 2);
						}
						else if(_fZoom == 0.25F)
						{
							if(nyyy % 20 == 0)
							{
								g.DrawString(strCode,fontCode,new SolidBrush(Color.Black), 4 , fLineY + fy + 2);
							}
						}
				}
				else if(nyyy % 5 == 0)
				{
						// Middle ticks, on every 5th tick, appear only above zoom 0.25.
						if(_fZoom > 0.25F )
						{
							g.DrawLine(Pens.Black,22,fLineY+fy,sz.Width,fLineY+fy);
						}
				}
				else
				{
						// Minor ticks appear only at 100% zoom or more.
						if(_fZoom>=1.0F)
						{
							g.DrawLine(Pens.Black,28,fLineY+fy,sz.Width,fLineY+fy);
						}
				}
			}
			
			// The source rectangle is in the bitmap's pixels; a screen Graphics' PageUnit is Display,
			// which libgdiplus refuses as a source unit.
			graphics.DrawImage(bmp,new Rectangle(0,0,sz.Width, nHeight),new Rectangle(0,0,sz.Width, nHeight),GraphicsUnit.Pixel);
			bmp.Dispose();
		}

		private Region GetTopRgn()
		{
			Rectangle rect = new Rectangle(24, 0, _ctlParent.Width, _ctlParent.Padding.Top + 1);
			return new Region(rect);
		}

		private void DrawTop(Graphics graphics)
		{
			// This mirrors DrawLeft with X and Y swapped; the same tick, label and zoom rules
			// apply.
			int nX = _ptStart.X;
			int nWidth = _ctlParent.Width;
			Size sz = GetCornerSize();
			float DIV = 4.0F * _fZoom;   //   zoom
			
			Bitmap bmp = new Bitmap(nWidth, sz.Height);
			Graphics g = Graphics.FromImage(bmp);
			g.SmoothingMode = SmoothingMode.None;

			float fLineX = sz.Width + _ptMargin.X * _fZoom;
			g.DrawLine(Pens.Black,fLineX,0,fLineX,sz.Height);

			Font fontCode = new Font("宋体", 9);
            if (_fZoom < 1.0F)
			{
				fontCode = new Font("宋体", 7);
			}

			int nXCount = (int)((nWidth + Math.Abs(nX)) / DIV );				//计算绘制点数(-P～width+P)
			int nPageRuler = (int)((float)(nWidth) / DIV);					//计算页面显示宽度
			for(int nxxx=0;nxxx<nXCount;nxxx++)
			{
				float fx = nxxx * DIV - nX;
				
				if(fx< 0)
				{
					continue;
				}
				if(nPageRuler == 0)
				{
					break;
				}
				nPageRuler --;

				if(nxxx % 10 == 0)
				{
						if( _fZoom > 0.25F )
						{
							g.DrawLine(Pens.Black,fLineX + fx,16,fLineX+ fx,sz.Height);
						}
						else
						{
							if(nxxx % 20 == 0)
							{
								g.DrawLine(Pens.Black,fLineX + fx,16,fLineX+ fx,sz.Height);
							}
							else
							{
								g.DrawLine(Pens.Black,fLineX + fx,22,fLineX+ fx,sz.Height);
							}
						}
						
						string strCode = string.Format("{0}", nxxx/10);
						if(_fZoom > 0.25F)
						{
							g.DrawString(strCode,fontCode,new SolidBrush(Color.Black),fLineX + fx + 2,4);
						}
						else if(_fZoom == 0.25F)
						{
							if(nxxx % 20 == 0)
							{
								g.DrawString(strCode,fontCode,new SolidBrush(Color.Black),fLineX + fx + 2,4);
							}
						}
				}
				else if(nxxx % 5 == 0)
				{
						if(_fZoom > 0.25F )
						{
							g.DrawLine(Pens.Black, fLineX + fx, 22, fLineX + fx , sz.Height);
						}
				}
				else
				{
					if(_fZoom >= 1.0F)
					{
						g.DrawLine(Pens.Black, fLineX + fx, 28, fLineX + fx ,sz.Height);
					}
				}
			}
			graphics.DrawImage(bmp,new Rectangle(0,0,nWidth, sz.Height), new Rectangle(0,0,nWidth, sz.Height), GraphicsUnit.Pixel);
			bmp.Dispose();
		}
		
		private void OrientationLineChanged(Point ptOld, Point ptNew)
		{
			// Each marker coordinate is shifted by the padding plus 2; components equal to -1 are
			// not shifted, so those lines are drawn at -1, off the panel.
			int nOffsetX = ((Panel)_ctlParent).DockPadding.Left + 2;
			int nOffsetY = ((Panel)_ctlParent).DockPadding.Top + 2 ;
			if(ptOld.X != -1)
			{
				ptOld.Offset(nOffsetX, 0);
			}
			if(ptOld.Y != -1)
			{
				ptOld.Offset(0, nOffsetY);
			}
			if(ptNew.X != -1)
			{
				ptNew.Offset(nOffsetX, 0);
			}
			if(ptNew.Y != -1)
			{
				ptNew.Offset(0, nOffsetY);
			}
			
			//画虚线
			Graphics	lineGraphics = this._ctlParent.CreateGraphics() ; //创建一个绘制对象
			IntPtr hdc = lineGraphics.GetHdc(); //获取对象句柄
			IntPtr hpen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0)); //创建画笔1像素
			IntPtr hpenOld = WndAPI.SelectObject(hdc, hpen);

			// With NOT-XOR, drawing the same dotted line twice restores the original pixels, so
			// redrawing the old position erases its marker while the new position is drawn.
			int nRop = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN); //设置画图属性指针
			int nPaintMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT); //设置背景透明

			// Each marker is a short segment inside a ruler strip: a horizontal one from x 0 to
			// nOffsetX at the Y value, and a vertical one from y 0 to nOffsetY at the X value.
			WndAPI.MoveToEx(hdc, 0, ptOld.Y, 0);
			WndAPI.LineTo(hdc, nOffsetX, ptOld.Y);
			WndAPI.MoveToEx(hdc, ptOld.X, 0, 0);
			WndAPI.LineTo(hdc, ptOld.X, nOffsetY);

			WndAPI.MoveToEx(hdc, 0, ptNew.Y, 0);
			WndAPI.LineTo(hdc, nOffsetX, ptNew.Y);
			WndAPI.MoveToEx(hdc, ptNew.X, 0, 0);
			WndAPI.LineTo(hdc, ptNew.X, nOffsetY);

			// The previous raster mode, background mode and pen are restored before the HDC is
			// released, and the pen is deleted only once it is no longer selected.
			WndAPI.SetROP2(hdc, nRop);
			WndAPI.SetBkMode(hdc, nPaintMode);
			WndAPI.SelectObject(hdc, hpenOld);			
			lineGraphics.ReleaseHdc(hdc);

			WndAPI.DeleteObject(hpen); //释放画笔
			System.GC.Collect(); //垃圾收集
		}		
	}
}
