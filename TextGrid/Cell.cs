/*
 * Holds one character of the grid together with its pixel rectangle, font and selection flag, and
 * paints itself. DrawCell returns at once if the cell lies outside the clip rectangle. Otherwise,
 * when the cell is selected, it fills a blue inset. It then writes the character centred on a
 * single line through the device context, in white when the cell is selected.
 */
using System;
using System.Drawing;
using MyGraphics;
using System.Windows.Forms;

namespace TextGrid
{
	/// <summary>
	/// Cell 的摘要说明。
	/// </summary>
	public class Cell
	{
		#region Private Members

		private char _cText = '\0';			//单元格表示的字符
		/// <summary>
		/// Used directly as the top-left pixel of the cell's rectangle.
		/// </summary>
		private Point _ptPosition = Point.Empty;	//在网格中的坐标(网格坐标系)
		private Size _szCellSize = Size.Empty;	//单元格大小
		private Font _font = new Font("宋体", 16);		//单元格显示的字体
		private bool _bIsSelected = false;		//单元格处于选中状态

		#endregion

		#region Construction

		public Cell()
		{
		}

		public Cell(char c, Point position, Size size, Font font)
		{
			_cText = c;
			_ptPosition = position;
			_szCellSize = size;
			_font = font;
		}

		#endregion

		#region Properties

		public char Text
		{
			get{return _cText;}
			set{_cText = value;}
		}

		public Point Position
		{
			get{return _ptPosition;}
			set{_ptPosition = value;}
		}

		public Size CellSize
		{
			get{return _szCellSize;}
			set{_szCellSize = value;}
		}

		public Font Font
		{
			get{return _font;}
			set{_font = value;}
		}

		public bool IsSelected
		{
			get{return _bIsSelected;}
			set{_bIsSelected = value;}
		}

		#endregion

		#region Public Method

		public void DrawCell(Rectangle rtClip, Graphics graphics)
		{
			//裁剪区域相交检测
			Region rgn = GetRgn();
			rgn.Intersect(rtClip);
			if(rgn.IsEmpty(graphics))
				return ;

			//合成绘制单元格
			Rectangle rt = new Rectangle( _ptPosition , _szCellSize);
			if(_bIsSelected)
			{
				//填充矩形
				Rectangle rect = rt;
				// The inset keeps the grid lines visible: a 32 by 32 cell at (1,1) is filled at
				// (3,3) with a size of 29 by 29.
				rect.X += 2;
				rect.Width -= 3;
				rect.Y += 2;
				rect.Height -= 3;
				graphics.FillRectangle(Brushes.RoyalBlue, rect);
			}
			//文字所用参数格式
			WndAPI.DrawTextFormatFlags format = WndAPI.DrawTextFormatFlags.DT_SINGLELINE | WndAPI.DrawTextFormatFlags.DT_NOPREFIX | WndAPI.DrawTextFormatFlags.DT_CENTER | WndAPI.DrawTextFormatFlags.DT_VCENTER;
			
			//设置文字输出环境
			IntPtr hdc = graphics.GetHdc();
			// The fill above is done before GetHdc, because the Graphics can't be drawn on again
			// until ReleaseHdc. ToHfont creates a GDI font that has to be freed with DeleteObject.
			IntPtr hFont = _font.ToHfont();
			IntPtr hFontOld = WndAPI.SelectObject(hdc, (IntPtr)hFont);
			WndAPI.RECT rectDraw = new WndAPI.RECT();
			rectDraw.left = rt.Left;
			rectDraw.right = rt.Right;
			rectDraw.top = rt.Top;
			rectDraw.bottom = rt.Bottom;

			int nOldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
			
			if(_bIsSelected)
			{
				//改变颜色 写文字
				int nColorNew = WndAPI.RGB(255,255,255);
				int nColorOld = WndAPI.SetTextColor(hdc, nColorNew);

				// A length of -1 makes DrawText measure the string itself.
				WndAPI.DrawText(hdc, _cText.ToString(), -1, ref rectDraw, (int)format);

				WndAPI.SetTextColor(hdc, nColorOld);
			}
			else
			{
				//写文字
				WndAPI.DrawText(hdc, _cText.ToString(), -1, ref rectDraw, (int)format);
			}

			//释放文字
			WndAPI.SetBkMode(hdc, nOldBkMode);
			// The original font is selected back before the created one is deleted, and every
			// setting is restored before ReleaseHdc.
			WndAPI.SelectObject(hdc, (IntPtr)hFontOld);
			WndAPI.DeleteObject((IntPtr)hFont);
			
			graphics.ReleaseHdc(hdc);			
		}

		public Region GetRgn()
		{
			 Rectangle rt = new Rectangle(_ptPosition, _szCellSize);
			 return new Region(rt);			
		}
		#endregion

		#region Private Method
			
		#endregion
	}
}
