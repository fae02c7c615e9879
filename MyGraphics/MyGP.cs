/*
 * Models one page of a layout. A strip AppendWidth points wide on the left is drawn with the
 * page's number, followed by the page area, a dashed rectangle for the area inside the margins,
 * and the page's GBase items. All geometry comes from PageSetupInfo at 4 points per centimetre:
 * the PageSetup setter and OnReload build the rectangles, and the Offset setter only shifts them.
 * The rectangles, parent and zoom are not serialized, so after a binary load, Parent and Zoom are
 * set before OnReload relinks GText items and rebuilds geometry. GPolygon is a GFreeLine whose
 * path can be rescaled to a requested size and whose bounds include the line width.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using SPDATA;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using PrintSetup;
using PageSetup;

namespace MyGraphics
{
    [Serializable]
    public class GPageItem
    {
        /// <summary>
        /// Width of the numbered strip; every page rectangle and Size starts or grows by this
        /// amount.
        /// </summary>
        private int _nAppendWidth = 45;//附加宽度
        /// <summary>
        /// Top-left corner of the whole item, strip included; the page rectangle starts AppendWidth
        /// points to the right of it.
        /// </summary>
        private PointF _pfOffset = PointF.Empty;//偏移量：没有附加宽度的起始坐标
        /// <summary>
        /// BinaryFormatter runs no constructors or field initializers, so after loading, these
        /// non-serialized fields hold default values (Empty rectangles, zoom 0, not focused) until
        /// set again.
        /// </summary>
        [NonSerialized]
        private RectangleF _rfPageRect = RectangleF.Empty;//图元矩型范围
        [NonSerialized]
        private RectangleF _rfPageValidRect = RectangleF.Empty;//图元矩型的有效范围
        [NonSerialized]
        private SizeF _sfPageSize = SizeF.Empty;
        private int _nIndex = 1;//页序号
        private Color _colorMask = Color.FromArgb(125, Color.WhiteSmoke);//图层的颜色
        private int _nisauto;//号是否自动增长
        private ArrayList _nbp = new ArrayList();//补片
        private int _nreprecord = 1;//每站几印几条记录
        private int _ndigittype;//零位数
         private ArrayList _ninserzeronum = new ArrayList();//需要插入的0
        private TFont _nrecordfont = new TFont("黑体", 22f);

        private int _nnupcount;//联多少印

        private ArrayList _gItems = new ArrayList();//页下的控件
        [NonSerialized]
        private Panel _parent;//此页的父容器
        [NonSerialized]
        private float _fZoom = 1f;//缩放比例
        [NonSerialized]
        private bool _bFocused;//标识是否接受控件下来的消息
        /// <summary>
        /// The constructor does not go through the PageSetup setter, so a new page's rectangles
        /// stay empty until PageSetup is assigned or OnReload runs.
        /// </summary>
        private PageSetupInfo _pgSetup = new PageSetupInfo(new PageSizeDatas("一般格式", 50, 12), new PageMarginDatas(1.4f, 1.4f, 1.93f, 1.93f), 1, true);//页面设置

        public GPageItem()
        {

        }
        
        /// <summary>
        /// 附加宽度
        /// </summary>
        public int AppendWidth
        {
            get
            {
                return _nAppendWidth;
            }
        }

        /// <summary>
        /// 偏移量：没有附加宽度的起始坐标
        /// </summary>
        public PointF Offset
        {
            get
            {
                return _pfOffset;
            }
            set
            {
                // Moves both rectangles by the change in offset instead of recomputing them, so
                // they must already be built. Moving from (0,0) to (10,20) moves a page rectangle
                // at X 45 to X 55 and from Y 0 to Y 20; sizes stay unchanged.
                _rfPageRect.X += value.X - _pfOffset.X;
                _rfPageRect.Y += value.Y - _pfOffset.Y;
                _rfPageValidRect.X += value.X - _pfOffset.X;
                _rfPageValidRect.Y += value.Y - _pfOffset.Y;
                _pfOffset = value;

            }
        }

        /// <summary>
        /// 图元矩型范围
        /// </summary>
        public RectangleF PageRect
        {
            get
            {
                return _rfPageRect;
            }
            set
            {
                _rfPageRect = value;
            }
        }
        /// <summary>
        /// 图元矩型的有效范围
        /// </summary>
        public RectangleF PageValidRect
        {
            get
            {
                return _rfPageValidRect;
            }
            set
            {
                _rfPageValidRect = value;
            }
        }

        /// <summary>
        /// 页面大小
        /// </summary>
        public SizeF PageSize
        {
            get
            {
                return _sfPageSize;
            }
        }

        /// <summary>
        /// 页面的有效范围的大小
        /// </summary>
        public SizeF PageValidSize
        {
            // Empty until the valid rectangle has been built by the PageSetup setter or OnReload.
            get
            {
                return _rfPageValidRect.Size;
            }
        }

        /// <summary>
        /// 页序号
        /// </summary>
        public int Index
        {
            get
            {
                return _nIndex;
            }
            set
            {
                _nIndex = value;
            }
        }

        /// <summary>
        /// 号是否自动增长
        /// </summary>
        public int IsAuto
        {
            get 
            {
                return _nisauto; 
            }
            set
            {
                _nisauto = value;
            }
        }

        /// <summary>
        /// 补片
        /// </summary>
        public ArrayList BP
        {
            // Getters in this class hand back the live lists, so callers that change them change
            // the page itself, and setters replace the reference without copying.
            get
            {
                return _nbp;
            }
            set
            {
                _nbp = value;
            }
        }

        /// <summary>
        /// 每站几印几条记录
        /// </summary>
        public int RepRecord
        {
            get
            {
                return _nreprecord;
            }
            set
            {
                _nreprecord = value;
            }
        }

        /// <summary>
        /// 零位数
        /// </summary>
        public int DigitType
        {
            get
            {
                return _ndigittype;
            }
            set
            {
                _ndigittype = value;
            }
        }

        /// <summary>
        /// 插入多少个零
        /// </summary>
        public ArrayList InsertZero
        {
            get
            {
                return _ninserzeronum;
            }
            set
            {
                _ninserzeronum = value;
            }
        }

        /// <summary>
        /// 联多少印
        /// </summary>
        public int NupCount
        {
            get
            {
                return _nnupcount;
            }
            set
            {
                _nnupcount = value;
            }
        }

        /// <summary>
        /// 记录号的字体
        /// </summary>
        public TFont RecordFont
        {
            set
            {
                _nrecordfont = value;
            }
            get
            {
                return _nrecordfont;
            }
        }

        /// <summary>
        /// 页大小面大小+附加宽度
        /// </summary>
        public SizeF Size
        {
            get
            {
                // Only the width grows by the strip width; Draw, GetRgn and PtInRgn all use this
                // total size.
                SizeF sz = _pgSetup.GetSubPageSizeInPoint();
                sz.Width += _nAppendWidth;
                return sz;
            }
        }

        /// <summary>
        /// 页下的图形
        /// </summary>
        public ArrayList GraphicsItems
        {
            // Draw, Copy and OnReload cast every entry to GBase, so adding any other type leads to
            // an InvalidCastException there.
            get
            {
                return _gItems;
            }
            set
            {
                _gItems = value;
            }
        }

        /// <summary>
        /// 设置此页的父容器
        /// </summary>
        public Panel Parent
        {
            // Write-only; used only when OnReload passes it on to text items.
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// 标识是否接受控件下来的消息
        /// </summary>
        public bool Focused
        {
            get
            {
                return _bFocused;
            }
            set
            {
                _bFocused = value;
            }
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        public float Zoom
        {
            get
            {
                return _fZoom;
            }
            set
            {
                _fZoom = value;
            }
        }

        /// <summary>
        /// 页面设置
        /// </summary>
        public PageSetupInfo PageSetup
        {
            get
            {
                return _pgSetup;
            }
            set
            {
                _pgSetup = value;
                // The page rectangle uses Length×4 as width and Width×4 as height. The valid
                // rectangle origin is rounded to a whole point: with offset 0, the left margin 1.4
                // gives (int)(0+45+5.6+0.5)=51, and the top margin 1.93 gives (int)(7.72+0.5)=8.
                _sfPageSize = _pgSetup.GetSubPageSizeInPoint();
                _rfPageRect = new RectangleF(_pfOffset.X + _nAppendWidth,
                                             _pfOffset.Y,
                                             _pgSetup.PageSize.Length * 4f,
                                             _pgSetup.PageSize.Width * 4f);
                _rfPageValidRect.Location =  new PointF((int)(_pfOffset.X + _nAppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5f),
                                                        (int)(_pfOffset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5f));
                _rfPageValidRect.Size = _pgSetup.GetRealPageSeizeInPoint();
            }
        }

        /// <summary>
        /// 页的边距转换为Size结构
        /// </summary>
        public Size PageMargin
        {
            get
            {//4f:表示1cm等于4个点
                // Same rounding as the valid rectangle origin: a left margin of 1.4 gives
                // (int)(5.6+0.5)=6, and a top margin of 1.93 gives 8.
                return new Size((int)(_pgSetup.PageMargin.fLeft * 4 + 0.5f), (int)(_pgSetup.PageMargin.fTop * 4 + 0.5f));
            }
        }

        /// <summary>
        /// Only index, strip width and offset are copied; the cloned setup goes through the
        /// PageSetup setter so geometry is rebuilt at the copied offset. Numbering, patch, zero,
        /// record font and zoom fields keep new-instance defaults. Source items are deselected
        /// before copying, so both pages end up with nothing selected.
        /// </summary>
        public GPageItem Copy()
        {
            GPageItem gp = new GPageItem();
            gp._nIndex = this._nIndex;
            gp._nAppendWidth = this._nAppendWidth;
            gp._pfOffset = this._pfOffset;
            gp.PageSetup = this._pgSetup.Clone();
  
            foreach (GBase o in this._gItems)
            {
                o.IsSelected = false;
                gp._gItems.Add(o.Copy());
            }
            return gp;
        }

        /// <summary>
        /// 画页面
        /// </summary>
        public void Draw(Graphics g)
        {
            // Drawing order matters: strip, number, white page, solid outline, dashed margin
            // outline, then items painted on top.
            float height = Size.Height;
            RectangleF rfAppendRect = new RectangleF(_pfOffset, new SizeF(_nAppendWidth, height));//附加数据矩型
            //绘制附加数据区

            g.FillRectangle(Brushes.LightBlue, rfAppendRect);


            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            // The number shown is Index+1. Up to Index 98 (two digits, up to 99) the font is half
            // the height; beyond that it is a third, so three digits fit. A height of 100 gives 50
            // against about 33.3.
            if (_nIndex <= 98)
            {
                g.DrawString((_nIndex + 1).ToString(), new Font("黑体", height / 2f), Brushes.Black, rfAppendRect, sf);//添加数据区的数据

            }
            else
            {
                g.DrawString((_nIndex + 1).ToString(), new Font("黑体", height / 3f), Brushes.Black, rfAppendRect, sf);//添加数据区的数据
} 
            g.FillRectangle(Brushes.White, _rfPageRect);//绘制页面区
            g.DrawRectangle(Pens.Black, Rectangle.Round(_rfPageRect));
            Pen p = new Pen(Color.Black, 1.0f);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            g.DrawRectangle(p, Rectangle.Round(_rfPageValidRect));
            //绘制页下的图元
            foreach (GBase o in _gItems)
            {
                o.Draw(Rectangle.Empty, g);
            }
        }
  
        /// <summary>
        /// 得到页的区域
        /// </summary>
        public Region GetRgn()
        {
            // Covers strip plus page; GetPageRgn covers only the page, one point larger than the
            // page size in each direction.
            return new Region(new RectangleF(_pfOffset, Size));//用矩型创建区域
        }

        /// <summary>
        /// 得到页面的区域
        /// </summary>
        public Region GetPageRgn()
        {
            return new Region(new RectangleF(_pfOffset.X + _nAppendWidth,
                                             _pfOffset.Y,
                                             _sfPageSize.Width + 1,
                                             _sfPageSize.Height + 1));//用矩型创建区域
        }

        public bool PtInRgn(Point pt)
        {
            // Same rectangle as GetRgn; RectangleF.Contains excludes the right and bottom edges.
            RectangleF rf = new RectangleF(_pfOffset, Size);
            return rf.Contains(pt);
        }

        /// <summary>
        /// 给这个类的对象重新赋值时调用，使一些没有序列号的对象得到有用的值
        /// </summary>
        public void OnReload()
        {
            foreach (GBase o in _gItems)//遍历页下所有的控件
            {
                // Text items get parent, page origin (right of the strip), rounded margins and the
                // size inside the margins before their own OnReload runs.
                if (o.ObjectID == ObjectIDs.Text)//是文字控件是处理
                {
                    SizeF szPageSize = _pgSetup.GetRealPageSeizeInPoint();//得到除边距后的页面面积
                    GText text = (GText)o;
                    text.Parent = this._parent;
                    text.PageOffset = new PointF(Offset.X + this.AppendWidth, Offset.Y);//页的偏移量
                    text.PageMargin = PageMargin;//页边距
                    text.PageValidSize = szPageSize;//减去页边距后的页面大小
                }
                o.OnReload();
                // Passes the page's current zoom, which is 0 after loading unless Zoom was set
                // first.
                o.Zoom(_fZoom);//调用此方法的原因：用于缩入印刷文件编辑器时，里面的文字警界点没有
            }
            // Rebuilds the same geometry as the PageSetup setter, because these fields are not
            // serialized.
            _sfPageSize = _pgSetup.GetSubPageSizeInPoint();
            _rfPageRect = new RectangleF(_pfOffset.X + _nAppendWidth,
                                             _pfOffset.Y,
                                             _pgSetup.PageSize.Length*4f,
                                             _pgSetup.PageSize.Width*4f);
            _rfPageValidRect.Location = new PointF((int)(_pfOffset.X + _nAppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5f),
                                                    (int)(_pfOffset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5f));
            _rfPageValidRect.Size = _pgSetup.GetRealPageSeizeInPoint();
        }

        /// <summary>
        /// Uses only its two arguments, not this instance, and compares counts only. When the
        /// counts match, it returns true without looking at contents. When they differ, each blank
        /// paragraph inside a text item lowers its page's count by one. For example, three items
        /// including one text with two blank paragraphs count as 1 and match a page with one item.
        /// </summary>
        public bool MyEquals(GPageItem gp, GPageItem gp_b)
        {
            int count_a = gp.GraphicsItems.Count;
            int count_b = gp_b.GraphicsItems.Count;
            if (gp.GraphicsItems.Count != gp_b.GraphicsItems.Count)
            {

                foreach (GBase ge in gp.GraphicsItems)
                {
                    if (ge.ObjectID == ObjectIDs.Text)
                    {
                        if ((ge as GText).paragraphitem.Count > 0)
                        {
                            foreach (ParagraphItem pi in (ge as GText).paragraphitem)
                            {
                                if (pi.ToString().Trim() == "") count_a--;
                            }
                        }
                    }
                }
                foreach (GBase ge in gp_b.GraphicsItems)
                {
                    if (ge.ObjectID == ObjectIDs.Text)
                    {
                        if ((ge as GText).paragraphitem.Count > 0)
                        {
                            foreach (ParagraphItem pi in (ge as GText).paragraphitem)
                            {
                                if (pi.ToString().Trim() == "") count_b--;
                            }
                        }
                    }
                }
                if (count_a != count_b)
                { return false; }
            }
            return true;

        }
    }

    [Serializable]
    public class GPolygon : GFreeLine
    {
        protected float _fLineWidth = 1.0f;//线宽

        public GPolygon()
        {
            _nID = ObjectIDs.Polygon;
        }
        /// <summary>
        /// Location is the path's bounding corner moved up-left by half the line width, which is
        /// 0.5 with the default width of 1.
        /// </summary>
        public GPolygon(GraphicsPath gp)
        {
            _nID = ObjectIDs.Polygon;
            _mgpPath = new MyGraphicsPath2(gp);
            _pfLocation = gp.GetBounds().Location;
            _pfLocation.X -= _fLineWidth / 2;
            _pfLocation.Y -= _fLineWidth / 2;

        }

        /// <summary>
        /// 设置图片的大小
        /// </summary>
        public void SetBound(int withd, int height)
        {
            // The integer size is read from GetBound but then fully overwritten by the arguments.
            Size sz = GetBound().Size;
            sz.Width = withd;
            sz.Height = height;

            //解决像素误差变形
            //取得原图片大小
            SizeF szOldF = GetBoundF().Size;
            Matrix m = new Matrix();
            // Scale factors compare the requested size with the bounds inflated by line width. The
            // matrix scales about the origin, so path points move, but _pfLocation is left
            // unchanged.
            m.Scale(sz.Width / szOldF.Width, sz.Height / szOldF.Height);
            GraphicsPath gp = (GraphicsPath)_mgpPath.GPath.Clone();
            gp.Transform(m);
            this._mgpPath = new MyGraphicsPath2(gp);
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public float LineWidth
        {
            get
            {
                return _fLineWidth;
            }
            set
            {
                _fLineWidth = value;
            }
        }

        /// <summary>
        /// 获取截取矩形并解决小数部分
        /// </summary>
        protected RectangleF GetBoundF()
        {
            // Pairs the stored location with the path's size, then grows each side by the line
            // width. A 100×40 path at (9.5,19.5) with width 1 gives (8.5,18.5,102,42).
            RectangleF rf = new RectangleF(_pfLocation, _mgpPath.GPath.GetBounds().Size);
            rf.Inflate(_fLineWidth, _fLineWidth);
            return rf;
        }

        public override Rectangle GetBound()
        {
            RectangleF rf = GetBoundF();
            // Truncates the corner and measures from it, rounded, so fractional edges stay
            // covered. For X 8.5 and right edge 110.5, the width is (int)(110.5-8+0.5)=103.
            return new Rectangle((int)rf.X, (int)rf.Y, 
                               (int)(rf.Right - ((int)rf.Left) + 0.5f) , (int)(rf.Bottom - ((int)rf.Top) + 0.5f));
        }

        /// <summary>
        /// 判断两个多边线对象是否相同
        /// </summary>
        public bool MyEquals(GPolygon gpy, GPolygon gpy_b)
        {
            // Compares these properties of its two arguments only; the path points themselves are
            // not compared.
            if (gpy.Location != gpy_b.Location || gpy.Angle != gpy_b.Angle || gpy.DashStyle != gpy_b.DashStyle || gpy.LineColor != gpy_b.LineColor
                || gpy.LineWidth != gpy_b.LineWidth || gpy.Name != gpy_b.Name)
            { return false; }
            return true;
        }
    }
}
