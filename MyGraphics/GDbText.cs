/*
 * Groups several DbTextItem rows, stacked top to bottom, into one GBase shape whose bound and
 * region are the unions of the rows'. HitTest scans rows from last to first and records the first
 * row hit in _nIndex. While that is set, IsSelected reads and writes only that row; otherwise it
 * covers all rows, and PtInRgn clears _nIndex on a miss. Dragging and SetFont act on selected
 * rows, while SetText, AutoAdjust and Disperse refill or rearrange all rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MyGraphics
{
	[Serializable]
	public class GDbText : GBase
	{
		private List<DbTextItem> _lsItems = new List<DbTextItem>();//所有数据
		private int              _nRowIndex;                       //行标
		private bool             _bIsConnected = true;	           //是否连接数据文件
		private bool             _bHasTitle;                //是否包含标题
		/// <summary>
		/// -1 means no row is targeted. HitTest sets it and clears it before each scan, and PtInRgn
		/// clears it on a miss.
		/// </summary>
		private int _nIndex = -1; //用于记录被选中的

		public List<DbTextItem> Items
		{
			get{return _lsItems;}
		}

		public PointF Location
		{
			// Returns the top-left of the union of all rows.
			get
			{
				return GetBound().Location;
			}
			set
			{
			}
		}

		public int RowCnt
		{
			get{return _lsItems.Count;}
		}

		public override bool IsSelected
		{
			// With a targeted row, reports only that row. Otherwise it returns true as soon as any
			// row is selected, and false for an empty list.
			get 
			{
				if (_nIndex != -1)
				{
					return _lsItems[_nIndex].IsSelected;
				}
				else
				{
					bool bIssel = false;
					foreach (DbTextItem item in this._lsItems)
					{
						bIssel = item.IsSelected;
						if (bIssel)
						{
							break;
						}
					}
					return bIssel;
				}
			}
			set
			{
				if (_nIndex != -1)
				{
					_lsItems[_nIndex].IsSelected = value;
				}
				else
				{
					for (int i=0;i<_lsItems.Count; i++)
					{
						_lsItems[i].IsSelected = value;
					}
				}
			}
		}

		public bool IsConnected
		{
			get{ return _bIsConnected;}
			set{ _bIsConnected = value;}
		}

		public override Point Center
		{
			get
			{
				Rectangle rcBound = GetBound();
				return new Point(rcBound.Left + rcBound.Width / 2 , rcBound.Top + rcBound.Height / 2);
			}
		}

		public int RowIndex
		{
			get{return _nRowIndex;}
			set{_nRowIndex = value;}
		}

		public bool HasTitle
		{
			get{return _bHasTitle;}
			set{_bHasTitle = value;}
		}

		/// <summary>
		/// Each string becomes a row at the running location, then Y advances by that row's
		/// measured height: starting at Y 100 with rows 18 high gives Y 100, 118, 136. All rows
		/// share the Font object f.
		/// </summary>
		public GDbText(string[] array,PointF pfLocation, Font f)
		{
			_nID = ObjectIDs.DbText;
			//一组数据
			foreach (string str in array)
			{
				DbTextItem dti = new DbTextItem();
				dti.Location = pfLocation;
				dti.Text = str;
				dti.TextFont = f;
				dti.Size = dti.DefaultSize();
				_lsItems.Add(dti);
				pfLocation.Y += dti.Size.Height;
			}
		}

		/// <summary>
		/// Each row is duplicated with DbTextItem.Copy, so the new group's rows start unselected.
		/// </summary>
		public GDbText(DbTextItem[] array) //复制
		{
			_nID = ObjectIDs.DbText;
			if (array.Length == 0)
			{
				return ;
			}
			for (int i=0;i<array.Length;i++)
			{
				_lsItems.Add(array[i].Copy());
			}
		}

		/// <summary>
		/// _nIndex is not carried over, so the copy starts with no targeted row.
		/// </summary>
		public override GBase Copy()
		{
			GDbText db = new GDbText(_lsItems.ToArray());
			db._nRowIndex    = this._nRowIndex;
			db._bIsConnected = this._bIsConnected;
			db._bHasTitle    = this._bHasTitle;
			return db;
		}

		/// <summary>
		/// Rows are painted from last to first, so row 0 is painted last; handles are shown for
		/// each selected row.
		/// </summary>
		public override void Draw(Rectangle Rect, Graphics g)
		{
			//绘制每个text
			for (int i= _lsItems.Count - 1;i>=0;i--)
			{
				DbTextItem item = _lsItems[i];
				item.Draw(Rect,g);
				if (item.IsSelected)
				{
					item.ShowSelectedPoint(g);
				}
			}
		}

		private bool IsALlSelected()
		{
			foreach (DbTextItem item in this._lsItems)
			{
				if (item.IsSelected == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Outlines only the selected rows, or every row when all are selected; the zoom from GBase
		/// is passed through.
		/// </summary>
		public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
		{
			if (IsALlSelected() == false)
			{
				//依次绘制被选中的
				foreach (DbTextItem item in this._lsItems)
				{
					if (item.IsSelected == false)
					{
						continue;
					}
					item.DrawDragging(g, ptTopLeft, cx, cy, this._fZoom);
				}
			}
			else
			{
				foreach (DbTextItem item in this._lsItems)
				{
					item.DrawDragging(g, ptTopLeft, cx, cy, this._fZoom);
				}
			}
		}

		public override void EndDrag(int cx, int cy)
		{
			if (IsALlSelected() == false)
			{
				//依次移动被选中的
				foreach (DbTextItem item in this._lsItems)
				{
					if (item.IsSelected == false)
					{
						continue;
					}
					item.EndDrag(cx, cy);
				}
			}
			else
			{
				foreach (DbTextItem item in this._lsItems)
				{
					item.EndDrag(cx, cy);
				}
			}
		}

		/// <summary>
		/// Needs at least one row, since row 0 seeds the union.
		/// </summary>
		public override Rectangle GetBound()
		{
			Rectangle rcRet = _lsItems[0].GetBound();
			//依次叠加
			foreach (DbTextItem item in this._lsItems)
			{
				Rectangle rcCurrent = item.GetBound();
				rcRet = Rectangle.Union(rcRet, rcCurrent);
			}
			return rcRet;
		}

		/// <summary>
		/// Starts from an empty region, so the result is just the union of the rows' regions, each
		/// widened by 8 when selected and 1 otherwise.
		/// </summary>
		public override Region GetRgn()
		{
			Region rgnRet = new Region(Rectangle.Empty);
			//依次叠加
			foreach (DbTextItem item in this._lsItems)
			{
				rgnRet.Union(item.GetRgn());
			}
			return rgnRet;
		}

		/// <summary>
		/// On a hit, _nIndex keeps whatever HitTest set. On a miss it is cleared, so IsSelected
		/// covers all rows again.
		/// </summary>
		public override bool PtInRgn(Point point)
		{
			bool bIn = false;
			for (int i=this._lsItems.Count - 1;i>=0;i--)
			{
				bIn = _lsItems[i].PtInRgn(point);
				if (bIn)
					break;
			}
			if (!bIn)
			{
				this._nIndex = -1;
			}
			return bIn;
		}

		/// <summary>
		/// Scanning from the last row, returns the code of the first row whose HitTest isn't -1 (0
		/// for the body, 1 to 8 for handles) and makes that row the targeted one.
		/// </summary>
		public override int HitTest(Point point)
		{
			int nhtRet = -1;
			this._nIndex = -1;
			for (int i=this._lsItems.Count - 1;i>=0;i--)
			{
				nhtRet = _lsItems[i].HitTest(point);
				if (nhtRet != -1)
				{
					this._nIndex = i;
					break;
				}
			}
			return nhtRet;
		}

		/// <summary>
		/// An array whose length differs from the row count is ignored entirely, including
		/// nRowIndex. Otherwise each row gets its text and is resized to fit.
		/// </summary>
		public void SetText(int nRowIndex,string[] array)    //设置文字
		{
			if (array.Length != this._lsItems.Count)
			{
				return ;
			}
			this._nRowIndex = nRowIndex;
			for (int i=0;i<this._lsItems.Count;i++)
			{
				this._lsItems[i].Text = array[i];
				this._lsItems[i].Size = this._lsItems[i].DefaultSize();
			}
		}

		/// <summary>
		/// Only selected rows change. Positions stay as they are, so rows may overlap or leave gaps
		/// until AutoAdjust is called.
		/// </summary>
		public void SetFont(Font f)
		{
			foreach (DbTextItem item in this._lsItems)
			{
				if (item.IsSelected)
				{
					item.TextFont = f;
					item.Size = item.DefaultSize();
				}				
			}
		}

		public void SetFontAll(Font f)
		{
			foreach (DbTextItem item in this._lsItems)
			{
				item.TextFont = f;
				item.Size = item.DefaultSize();
			}
		}

		/// <summary>
		/// Keeps row 0 in place and stacks the rest directly under it by height; needs at least one
		/// row.
		/// </summary>
		public void AutoAdjust() //自动调节位置
		{
			//以顶端的为基础
			PointF pfLocation = _lsItems[0].Location;
			//依次对齐
			for (int i=0;i<this._lsItems.Count;i++)
			{
				_lsItems[i].Location = pfLocation;
				pfLocation.Y += _lsItems[i].Size.Height;
			}
		}
		/// <summary>
		/// Spreads rows over rf with equal gaps: three rows 20 high in a height of 100 give a gap
		/// of 20 and tops at rf.Y, +40 and +80. The gap is clamped at 0 when the rows don't fit.
		/// With one row the divisor is zero, but the gap is added only after that row is placed at
		/// rf.Location.
		/// </summary>
		public void Disperse(RectangleF rf)		//平均放置
		{
			float  f = 0;//先计算总高度
			foreach (DbTextItem item in this._lsItems)
			{
				f += item.Size.Height;
			}
			float  fIntvl = Math.Max(0.0f,(rf.Height - f) / (this._lsItems.Count - 1));//计算间距
			PointF pfLocation = rf.Location;
			for (int i=0;i<this._lsItems.Count;i++)
			{
				this._lsItems[i].Location = pfLocation;
				pfLocation.Y += _lsItems[i].Size.Height;
				pfLocation.Y += fIntvl;
			}
		}
	}
}
