/*
 * Represents one page of a document: a page plus a strip to its left that shows the page number.
 * The page holds a list of graphic items and a page setup. The rectangles it draws with are worked
 * out from the offset and the setup, either by the PageSetup setter or by OnReload. Those
 * rectangles, the parent panel, the focus flag and the zoom are not serialized. After
 * deserialization, OnReload rebuilds the rectangles and passes the panel, the page geometry and
 * the zoom on to each item.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
	#region GPageItem
	//--------------------------------------------------------------//
	// 类		: GPageItem												//
	// 说明		: 一页													//
	//--------------------------------------------------------------//
	[Serializable()]
	public class GPageItem
	{
		#region Members
		// 页面遮障色
		private Color _colorMask=Color.FromArgb(125,Color.WhiteSmoke);
		// 追加的页面宽度,用于标识页号
		private int _nAppendWidth=45;
		/// <summary>
		/// Top-left corner of the whole item, strip included, in the parent's drawing coordinates.
		/// It is serialized, while the rectangles derived from it are not.
		/// </summary>
		private PointF _pfOffset=PointF.Empty;
		/// <summary>
		/// These three fields are recomputed from _pgSetup and _pfOffset by the PageSetup setter or
		/// by OnReload, so they are empty until one of those runs.
		/// </summary>
		[NonSerialized]
		private RectangleF _rfPageRect=RectangleF.Empty;
		[NonSerialized]
		private RectangleF _rfPageValidRect=RectangleF.Empty;
		[NonSerialized]
		private SizeF _sfPageSize=SizeF.Empty;
		#endregion

		#region Accessors
		public int AppendWidth
		{
			get{return _nAppendWidth;}
		}
		public PointF Offset
		{
			get{return _pfOffset;}
			// Moves both rectangles by the change in offset rather than rebuilding them. Example:
			// old offset (0,0), new offset (10,20), so each rectangle shifts by +10 and +20.
			set
			{
				_rfPageRect.X+=value.X - _pfOffset.X;
				_rfPageRect.Y+=value.Y - _pfOffset.Y;
				_rfPageValidRect.X+=value.X - _pfOffset.X;
				_rfPageValidRect.Y+=value.Y - _pfOffset.Y;
				_pfOffset=value;
			}
		}
		public RectangleF PageRect
		{
			get{return _rfPageRect;}
			set{_rfPageRect=value;}
		}
		public RectangleF PageValidRect
		{
			get{return _rfPageValidRect;}
			set{_rfPageValidRect=value;}
		}
		public SizeF PageSize
		{
			get{return _sfPageSize;}
		}
		public SizeF PageValidSize
		{
			get{return _rfPageValidRect.Size;}
		}
		public int Index
		{
			set{_nIndex=value;}
			get{return _nIndex;}
		}
		public int IsAuto
		{
			set{_nisauto=value;}
			get{return _nisauto;}
		}
		public ArrayList BP
		{
			set{_nbp=value;}
			get{return _nbp;}
		}
		public int RepRecord
		{
			set{_nreprecord=value;}
			get{return _nreprecord;}
		}
		public int DigitType
		{
			set{_ndigittype=value;}
			get{return _ndigittype;}
		}
		public ArrayList InsertZero
		{
			set{_ninserzeronum=value;}
			get{return _ninserzeronum;}
		}
		public int NupCount
		{
			set{_nnupcount=value;}
			get{return _nnupcount;}
		}
		public TFont RecordFont
		{
			set{_nrecordfont=value;}
			get{return _nrecordfont;}
		}
		public SizeF Size
		{
			// Sub-page size from the setup, widened by the number strip. It is used as the full
			// extent in Draw, GetRgn and PtInRgn.
			get
			{
				SizeF sf=_pgSetup.GetSubPageSizeInPoint();
				// 加上页码旁的宽度
				sf.Width+=_nAppendWidth;
				return sf;
			}
		}
		
		public ArrayList GraphicsItems
		{
			get{return _gItems;}
			set{_gItems=value;}
		}
		public Panel Parent
		{
			set{_parent=value;}
		}
		public bool Focused
		{
			set{_bFocused=value;}
			get{return _bFocused;}
		}
		public float Zoom
		{
			set{_fZoom=value;}
			get{return _fZoom;}
		}
		public PageSetup.PageSetupInfo PageSetup
		{
			// Assigning a setup rebuilds the page and body rectangles at the current offset, so
			// set Offset before this when both change.
			set
			{
				_pgSetup=value;
				_sfPageSize=_pgSetup.GetSubPageSizeInPoint();
				// Page width is PageSize.Length times 4 and height is PageSize.Width times 4,
				// placed just right of the number strip.
				_rfPageRect=new RectangleF(_pfOffset.X + _nAppendWidth,
					_pfOffset.Y,
					_pgSetup.PageSize.Length*4.0f,
					_pgSetup.PageSize.Width*4.0f);
				// Adding 0.5 and then casting rounds to whole units. Example: offset X 0, strip
				// 45, left margin 1.4 gives 45+5.6+0.5=51.1, which becomes 51.
				_rfPageValidRect.Location=new PointF((int)(_pfOffset.X + _nAppendWidth + _pgSetup.PageMargin.fLeft*4.0f+0.5f),(int)(_pfOffset.Y + _pgSetup.PageMargin.fTop*4.0f+0.5f));
				_rfPageValidRect.Size=(SizeF)_pgSetup.GetRealPageSeizeInPoint();
			}
			get{return _pgSetup;}
		}
		public Size PageMargin
		{
			get
			{
				// Margins scaled by 4 and rounded the same way as the body rectangle. OnReload
				// hands this to text items.
				return new Size((int)(_pgSetup.PageMargin.fLeft*4.0f+0.5f),(int)(_pgSetup.PageMargin.fTop*4.0f+0.5f));
			}
		}
		#endregion

		#region Variables
		// 文档的图形数组
		private ArrayList _gItems=new ArrayList();
		[NonSerialized]
		private Panel _parent=null;
		[NonSerialized]
		private bool _bFocused=false;
		[NonSerialized]
		private float _fZoom=1.0f;
		/// <summary>
		/// Default setup used until one is assigned. It is serialized with the page, and OnReload
		/// rebuilds geometry from it.
		/// </summary>
		private PageSetup.PageSetupInfo _pgSetup=new PageSetup.PageSetupInfo(new PageSetup.PageSizeDatas("一般格式",50,12),new PageSetup.PageMarginDatas(1.4f,1.4f,1.93f,1.93f),1,true); 
		private int _nIndex=1;
		private int _nisauto=0;
		private ArrayList _nbp=new ArrayList();
		private int _nreprecord=1;
		private int _ndigittype=0 ;
		private ArrayList _ninserzeronum=new ArrayList();
		private int _nnupcount=0 ;
		private TFont _nrecordfont=new TFont("黑体",22);
		#endregion
		
		#region Interface Function
		public GPageItem()
		{

		}
		/// <summary>
		/// Copies only the index, strip width, offset, a clone of the setup and copies of the
		/// items. Other settings keep their defaults. IsSelected is cleared on each source item
		/// before it is copied.
		/// </summary>
		public GPageItem Copy()
		{
			GPageItem pg=new GPageItem();
			pg._nIndex = this._nIndex;
			pg._nAppendWidth = this._nAppendWidth;
			pg._pfOffset = this._pfOffset;
			// Offset is copied first, so the setter places the rectangles at the copied position.
			pg.PageSetup=this._pgSetup.Clone();
			foreach(GBase item in _gItems)
			{
				item.IsSelected = false;
				pg._gItems.Add(item.Copy());
			}
			return pg;
		}
		/// <summary>
		/// Compares only the item counts of the two arguments and ignores this instance. Equal
		/// counts return true at once.
		/// </summary>
		public bool MyEquals(GPageItem gp, GPageItem gp_b)
		{
			int numcount=gp.GraphicsItems.Count;
			int numcount_b=gp_b.GraphicsItems.Count;
			if(gp.GraphicsItems.Count!=gp_b.GraphicsItems.Count)
			{
				// When counts differ, each count is reduced by one for every blank paragraph in
				// its text items. Example: 3 items against 2, where the first page has one blank
				// paragraph, gives 2 against 2, so the result is true.
				foreach(GBase gs in gp.GraphicsItems)
				{
					if(gs.ObjectID==ObjectIDs.Text)
					{
						GText gtext=(GText)gs;
						if(gtext.paragraphitem.Count>0)
						{
							foreach(ParagraphItem pi in gtext.paragraphitem)
							{
								if(pi.ToString().Trim()==""){numcount--;}
							}
						}
					}
				}
				foreach(GBase gs in gp_b.GraphicsItems)
				{
					if(gs.ObjectID==ObjectIDs.Text)
					{
						GText gtext=(GText)gs;
						if(gtext.paragraphitem.Count>0)
						{
							foreach(ParagraphItem pi in gtext.paragraphitem)
							{
								if(pi.ToString().Trim()==""){numcount_b--;}
							}
						}
					}
				}
				if(numcount!=numcount_b){return false;}
			}
			return true;
		}
		public void Draw(Graphics g)
		{
			// 画页码旁的颜色
			float h=Size.Height;
			RectangleF pageSeqNum = new RectangleF((PointF)_pfOffset, new SizeF((float)_nAppendWidth,h));
			g.FillRectangle(Brushes.LightBlue,pageSeqNum);
			// 画页码
			// 页码居中显示
			StringFormat sf=new StringFormat();
			sf.Alignment=StringAlignment.Center;
			sf.LineAlignment=StringAlignment.Center;
			// _nIndex is shown one-based. Up to index 98 (label "99") the font is half the strip
			// height. From index 99 on, labels of three digits get a third.
			if(_nIndex <= 98)
			{
				g.DrawString((_nIndex + 1).ToString(), new Font("黑体",h/2),Brushes.Black,pageSeqNum,sf);
			}
			else
			{
				g.DrawString((_nIndex + 1).ToString(), new Font("黑体",h/3),Brushes.Black,pageSeqNum,sf);
			}

			// 画页面
			g.FillRectangle(Brushes.White,_rfPageRect);
			g.DrawRectangle(Pens.Black,Rectangle.Round(_rfPageRect));
			// 画页面正文矩形
			Pen pen=new Pen(Color.Black,1);
			pen.DashStyle=DashStyle.Dash;
			g.DrawRectangle(pen,Rectangle.Round(_rfPageValidRect));
			// 画页面的图形元素
			foreach(GBase gs in _gItems)
			{
				// Items draw themselves with an empty rectangle. The mask below is filled after
				// them over page and strip, so an unfocused page shows everything dimmed.
				gs.Draw(Rectangle.Empty,g);
			}
			// 在页面上加上半透面罩
			if(!_bFocused)
				g.FillRectangle(new SolidBrush(_colorMask),new RectangleF(_pfOffset, Size));

		}
		public Region GetRgn()
		{
			return new Region(new RectangleF(_pfOffset, Size));
		}
		/// <summary>
		/// Covers only the page, not the strip, using the sub-page size with one extra unit in each
		/// direction.
		/// </summary>
		public Region GetPageRgn()
		{
			return new Region(
				new RectangleF(
					_pfOffset.X + _nAppendWidth,
					_pfOffset.Y,
					_sfPageSize.Width + 1.0f,
					_sfPageSize.Height + 1.0f
				));
		}
		/// <summary>
		/// Hit test over the same area as GetRgn, strip included.
		/// </summary>
		public bool PtInRgn(Point pt)
		{
			RectangleF rf = new RectangleF(_pfOffset, Size);
			return rf.Contains(pt);
		}
		/// <summary>
		/// Rebuilds state lost in serialization. It passes _parent and _fZoom to items, so set
		/// Parent and Zoom before calling this.
		/// </summary>
		public void OnReload()
		{
			foreach(GBase gs in _gItems)
			{
				if(gs.ObjectID==ObjectIDs.Text)
				{
					SizeF sf=(SizeF)this._pgSetup.GetRealPageSeizeInPoint();
					GText gtext=(GText)gs;
					gtext.Parent=_parent;
					gtext.PageOffset=new PointF(this.Offset.X+this.AppendWidth,this.Offset.Y);
					gtext.PageMargin=this.PageMargin;
					gtext.PageValidSize=sf;
				}
				gs.OnReload();
				gs.Zoom(_fZoom);
			}
			// Same geometry rules as the PageSetup setter, recomputed from the serialized offset
			// and setup.
			_sfPageSize=_pgSetup.GetSubPageSizeInPoint();
			_rfPageRect=new RectangleF(_pfOffset.X + _nAppendWidth,
				_pfOffset.Y,
				_pgSetup.PageSize.Length*4.0f,
				_pgSetup.PageSize.Width*4.0f);
			_rfPageValidRect.Location=new PointF((int)(_pfOffset.X + _nAppendWidth + _pgSetup.PageMargin.fLeft*4.0f+0.5f),(int)(_pfOffset.Y + _pgSetup.PageMargin.fTop*4.0f+0.5f));
			_rfPageValidRect.Size=(SizeF)_pgSetup.GetRealPageSeizeInPoint();
		}
		#endregion
	}
	#endregion
}
