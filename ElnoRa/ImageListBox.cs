/*
 * Shows the images of an ImageList as a scrollable grid of cells and lets the user select one with
 * the mouse or the arrow keys. Setting Images rebuilds the item list. ItemSize, Orientation and
 * ItemsCountInGroup only move and resize the existing items, and both paths then recompute
 * AutoScrollMinSize. Items are placed in content coordinates from (0,0): painting translates the
 * Graphics by AutoScrollPosition, mouse points are shifted into content coordinates, and
 * invalidated regions are shifted back to client coordinates. Selection is held both in
 * _nSelectedIndex and in each item's IsSelected flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ElnoRa
{
    [ToolboxBitmap("res.ImageListBox.bmp")]
    public class ImageListBox : Panel
    {
        #region 常量
        private const int WM_KEYDOWN = 0x0100;
        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置图像集合
        /// </summary>
        [Category("自定义属性"), Description("获取或设置图像列表")]
        public ImageList Images
        {
            get { return _imlImages; }
            set
            {
                // Any assignment, even of the same list, rebuilds every item and clears the
                // selection without raising SelectedIndexChanged.
                _imlImages = value;
                ResetItems();
            }
        }

        /// <summary>
        /// 获取或设置图元选项大小
        /// </summary>
        [Category("自定义属性"), Description("获取或设置项的大小"), DefaultValue(typeof(Size), "8,8")]
        public Size ItemSize
        {
            get { return _szItemSize; }
            set
            {
                // Clamped to at least 8 by 8. Keyboard navigation probes 5 pixels beyond the
                // selected cell, and a cell at least 8 pixels across keeps that probe inside the
                // neighbouring cell instead of skipping over it.
                if (value.Width < 8) value.Width = 8;
                if (value.Height < 8) value.Height = 8;

                _szItemSize = value;
                ResetItemsBound();
            }
        }

        /// <summary>
        /// 获取或设置图元间的排列方向
        /// </summary>
        [Category("自定义属性"), Description("获取或设置排列方向"), DefaultValue(typeof(Orientation), "Horizontal")]
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                // An unchanged value returns early, so assigning the current orientation causes no
                // relayout.
                if (value == _orientation) return;

                _orientation = value;
                ResetItemsBound();
            }
        }

        /// <summary>
        /// 获取或设置每组中图元个数
        /// </summary>
        [Category("自定义属性"), Description("获取或设置每组内元素的个数"), DefaultValue(typeof(int), "3")]
        public int ItemsCountInGroup
        {
            get { return _nItemsCountInGroup; }
            set
            {
                // Clamped to at least 1 because the layout and scroll-range code divide by this
                // value.
                if (value < 1) value = 1;
                _nItemsCountInGroup = value;
                ResetItemsBound();
            }
        }

        /// <summary>
        /// 获取或设置已经选中的图元
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                return _nSelectedIndex;
            }
            set
            {
                // The old index is passed before the field is overwritten, so SetSelectedItem can
                // clear the old highlight and set the new one. A value outside 0 to ItemsCount-1
                // is stored but highlights no item. SelectedIndexChanged is not raised here.
                SetSelectedItem(_nSelectedIndex, value);
                _nSelectedIndex = value;
            }
        }

        /// <summary>
        /// 控件中图元的个数
        /// </summary>
        [Browsable(false)]
        public int ItemsCount
        {
            get { return _nItemsCount; }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 在选中的图元改变时触发此事件
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        #endregion

        #region 字段
        private ImageList _imlImages = null;
        private Size _szItemSize = new Size(8, 8);
        private Orientation _orientation = Orientation.Horizontal;
        private int _nItemsCountInGroup = 3;
        private int _nSelectedIndex = -1;
        private int _nItemsCount = 0;
        /// <summary>
        /// Item order matches ImageList order, and the list index is the value SelectedIndex uses.
        /// Each item stores its own content-coordinate position.
        /// </summary>
        private List<ImageListBoxItem> _items = new List<ImageListBoxItem>();
        #endregion

        #region 构造函数
        public ImageListBox()
            : base()
        {
            this.AutoScroll = true;
            this.BorderStyle = BorderStyle.Fixed3D;

            // Subscribing this empty handler gives the event a handler from construction on, so
            // the direct invocations in OnMouseDown and OnCmdKeyDown find it non-null.
            this.SelectedIndexChanged += new EventHandler(ImageListBox_SelectedIndexChanged);
        }
        #endregion

        #region 私有函数
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // ImageListBox
            this.ResumeLayout(false);
        }
        #endregion

        #region 坐标转换

        /// <summary>
        /// AutoScrollPosition is zero or negative when scrolled, so the ToView helpers add its
        /// absolute value to turn a client point into a content point, and the ToClient helpers
        /// subtract it. For example, when scrolled down 30 pixels, client y 10 is content y 40.
        /// </summary>
        private PointF PtToView(PointF pt)
        {
            return PtToView((PointF)this.AutoScrollPosition, pt);
        }

        private Point PtToView(Point pt)
        {
            int x = Math.Abs(this.AutoScrollPosition.X);
            int y = Math.Abs(this.AutoScrollPosition.Y);

            pt.X += x;
            pt.Y += y;
            return pt;
        }

        private PointF PtToView(PointF ptOffset, PointF pt)
        {
            float x = Math.Abs(ptOffset.X);
            float y = Math.Abs(ptOffset.Y);

            pt.X += x;
            pt.Y += y;
            return pt;
        }

        private Point PtToView(Point ptOffset, Point pt)
        {
            int x = Math.Abs(ptOffset.X);
            int y = Math.Abs(ptOffset.Y);

            pt.X += x;
            pt.Y += y;
            return pt;
        }  

        private Point PtToClient(Point pt)
        {
            int x = Math.Abs(this.AutoScrollPosition.X);
            int y = Math.Abs(this.AutoScrollPosition.Y);

            pt.X -= x;
            pt.Y -= y;
            return pt;
        }

        private PointF PtToClient(PointF pt)
        {
            int x = Math.Abs(this.AutoScrollPosition.X);
            int y = Math.Abs(this.AutoScrollPosition.Y);

            pt.X -= x;
            pt.Y -= y;
            return pt;
        }

        private RectangleF RectToView(RectangleF rf)
        {
            float x = Math.Abs(this.AutoScrollPosition.X);
            float y = Math.Abs(this.AutoScrollPosition.Y);

            rf.Offset(x, y);
            return rf;
        }

        private RectangleF RectToView(Point ptOffset, RectangleF rf)
        {
            rf.Offset(Math.Abs((float)ptOffset.X), Math.Abs((float)ptOffset.Y));
            return rf;
        }

        private Rectangle RectToView(Point ptOffset, Rectangle rt)
        {
            rt.Offset(Math.Abs(ptOffset.X), Math.Abs(ptOffset.Y));
            return rt;
        }

        private RectangleF RectToClient(RectangleF rf)
        {
            float x = Math.Abs(this.AutoScrollPosition.X);
            float y = Math.Abs(this.AutoScrollPosition.Y);

            rf.Offset(-x, -y);
            return rf;
        }

        /// <summary>
        /// Unlike the other helpers, this offsets by ptOffset as given, without taking the absolute
        /// value. Passing the non-positive AutoScrollPosition therefore moves the rectangle toward
        /// client coordinates.
        /// </summary>
        private Rectangle RectToClient(Point ptOffset, Rectangle rt)
        {
            rt.Offset(ptOffset);
            return rt;
        }

        private Region RegionToView(Region rg)
        {
            float x = Math.Abs(this.AutoScrollPosition.X);
            float y = Math.Abs(this.AutoScrollPosition.Y);

            rg.Translate(x, y);
            return rg;
        }

        private Region RegionToClient(Region rg)
        {
            float x = Math.Abs(this.AutoScrollPosition.X);
            float y = Math.Abs(this.AutoScrollPosition.Y);

            rg.Translate(-x, -y);
            return rg;
        }

        /// <summary>
        /// Translates by ptOffset with its sign kept, like RectToClient with an offset.
        /// </summary>
        private Region RgnToClient(Point ptOffset, Region rgn)
        {
            rgn.Translate(ptOffset.X, ptOffset.Y);
            return rgn;
        }

        #endregion

        #region 清空并创建新的索引表

        /// <summary>
        /// 根据Items集合的内容清空并重置索引表
        /// </summary>
        private void ResetItems()
        {
            // Drops all existing items and the selection before building new ones, so item indexes
            // always line up with ImageList indexes.
            _items.Clear();
            _items.TrimExcess();
            _nSelectedIndex = -1;

            System.GC.Collect();

            // A missing or empty image list leaves zero items and repaints. AutoScrollMinSize is
            // not recomputed on this path.
            if (_imlImages == null)
            {
                _nItemsCount = 0;
                this.Invalidate();
                return;
            }

            if (_imlImages.Images.Count < 1)
            {
                _nItemsCount = 0;
                this.Invalidate();
                return;
            }

            Point pt = new Point(0, 0);

            //根据排列方向调整图元的位置
            if (_orientation == Orientation.Vertical)
            {
                // A vertical layout fills columns (column i / group, row i % group), and a
                // horizontal layout fills rows the other way round. With 3 per group and 32 by 32
                // cells, item 5 sits at (32, 64) when vertical and at (64, 32) when horizontal.
                for (int i = 0; i < _imlImages.Images.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i / _nItemsCountInGroup);
                    pt.Y = _szItemSize.Height * (i % _nItemsCountInGroup);

                    // Each item takes the current ItemSize. Later size changes reach it only
                    // through ResetItemsBound.
                    ImageListBoxItem item = new ImageListBoxItem((Bitmap)_imlImages.Images[i], pt, _szItemSize);
                    _items.Add(item);
                }
            }
            else
            {
                for (int i = 0; i < _imlImages.Images.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i % _nItemsCountInGroup);
                    pt.Y = _szItemSize.Height * (i / _nItemsCountInGroup);

                    ImageListBoxItem item = new ImageListBoxItem((Bitmap)_imlImages.Images[i], pt, _szItemSize);
                    _items.Add(item);
                }
            }

            //还原选中图元的状态
            if (_nSelectedIndex != -1)
            {
                if (_nSelectedIndex < _imlImages.Images.Count)
                {
                    _items[_nSelectedIndex].IsSelected = true;
                }
                else
                {
                    _items[_items.Count - 1].IsSelected = true;
                }
            }
            _items.TrimExcess();

            _nItemsCount = _items.Count;
            this.Invalidate();

            ResetScrollRange();
        }

        /// <summary>
        /// 根据排列方向重新计算各图元的位置和大小
        /// </summary>
        private void ResetItemsBound()
        {
            // Uses the same placement rules as ResetItems but moves the existing items in place,
            // so their bitmaps and selected flags are kept.
            Point pt = new Point(0, 0);

            //根据排列方向调整图元的位置
            if (_orientation == Orientation.Vertical)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i / _nItemsCountInGroup);
                    pt.Y = _szItemSize.Height * (i % _nItemsCountInGroup);
                    _items[i].Position = pt;
                    _items[i].ItemSize = _szItemSize;
                }
            }
            else
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i % _nItemsCountInGroup);
                    pt.Y = _szItemSize.Height * (i / _nItemsCountInGroup);
                    _items[i].Position = pt;
                    _items[i].ItemSize = _szItemSize;
                }
            }

            this.Invalidate();

            ResetScrollRange();
        }

        /// <summary>
        /// 调整滚动条的最大范围
        /// </summary>
        private void ResetScrollRange()
        {
            int count = _items.Count;
            int width = 0;
            int height = 0;

            if (_orientation == Orientation.Vertical)
            {
                // The group count is rounded up with (count + group - 1) / group. With 4 items, 3
                // per group and 32 by 32 cells, a horizontal layout needs 96 by 64 and a vertical
                // one 64 by 96. The full group length is used even when there are fewer items than
                // that.
                width = _szItemSize.Width * ((count + _nItemsCountInGroup - 1) / _nItemsCountInGroup);
                height = _szItemSize.Height * _nItemsCountInGroup;
            }
            else
            {
                width = _szItemSize.Width * _nItemsCountInGroup;
                height = _szItemSize.Height * ((count + _nItemsCountInGroup - 1) / _nItemsCountInGroup);
            }

            this.AutoScrollMinSize = new Size(width, height);
        }
        #endregion

        #region 选中图元绘制
        private void SetSelectedItem(int nNow)
        {
            SetSelectedItem(_nSelectedIndex, nNow);
        }

        private void SetSelectedItem(int nLast, int nNow)
        {
            // Starts empty and adds only the old and new cells, so just those two are repainted.
            // Indexes outside the item list are ignored.
            Region rg = new Region(Rectangle.Empty);

            if ((nLast >= 0) && (nLast < _items.Count))
            {
                _items[nLast].IsSelected = false;
                rg.Union(_items[nLast].GetRgn());
            }

            if ((nNow >= 0) && (nNow < _items.Count))
            {
                _items[nNow].IsSelected = true;
                rg.Union(_items[nNow].GetRgn());
            }

            // Item regions are in content coordinates but Invalidate expects client coordinates,
            // hence the shift by the scroll offset.
            this.Invalidate(RegionToClient(rg));
        }
        #endregion

        #region 查找函数
        private int PointInCell(Point ptTest)
        {
            // A linear search that returns the first item containing the content-coordinate point,
            // or -1 when no cell contains it, such as in the empty area past the last item.
            int nIndex = -1;

            //查找图元
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].PtInRgn(ptTest))
                {
                    nIndex = i;
                    break;
                }
            }

            return nIndex;
        }
        #endregion

        #region 事件消息响应

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            // Translating the Graphics by the non-positive scroll offset lets items draw at their
            // content positions. The clip rectangle arrives in client coordinates, so it is moved
            // into content coordinates and widened by one pixel on each side before the items test
            // against it.
            int x = this.AutoScrollPosition.X;
            int y = this.AutoScrollPosition.Y;
            g.TranslateTransform(x, y);

            RectangleF rfClip = RectToView(e.ClipRectangle);
            rfClip.Inflate(1, 1);

            foreach (ImageListBoxItem item in _items)
            {
                item.DrawItem(Rectangle.Round(rfClip), g);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Mouse presses are ignored unless the form holding this control is the active form.
            if (System.Windows.Forms.Form.ActiveForm != this.FindForm()) return;

            base.OnMouseDown(e);

            Point pt = new Point(e.X, e.Y);
            pt = PtToView(pt);

            // A click outside every cell gives -1, which clears the selection and raises the event
            // like any other change. A click on the already selected cell does nothing.
            int index = PointInCell(pt);

            if (index != _nSelectedIndex)
            {
                SelectedIndex = index;
                SelectedIndexChanged(this, new EventArgs());
            }
        }

        private void ImageListBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == WM_KEYDOWN)
            {
                try
                {
                    // In a Win32 WM_KEYDOWN message, WParam is the virtual-key code and LParam
                    // holds the repeat count in its low 16 bits, with flags above. Any exception
                    // from converting or handling is written to the console, and the message still
                    // continues.
                    int nLParam = msg.LParam.ToInt32();
                    uint nRepeat = (uint)(nLParam & 0x0000FFFF);
                    uint nFlags = (uint)(nLParam & 0xFFFF0000);
                    OnCmdKeyDown((uint)msg.WParam.ToInt32(), nRepeat, nFlags); 
                }
                catch(System.Exception ex)
                {
                    Console.WriteLine("WM_KEYDOWN:" + ex.Message);
                }

                int nChar = msg.WParam.ToInt32();
                // Codes 37 to 40 are the virtual-key codes for the left, up, right and down
                // arrows, the same codes OnCmdKeyDown acts on.
                if ((nChar >= 37) && (nChar <= 40))
                {
                    return false;           //如果方向键则不让基类进行处理
                }
            }

            return base.PreProcessMessage(ref msg);
        }

        private void OnCmdKeyDown(uint nChar, uint nRepCnt, uint nFlags)
        {
            // Runs for every key-down, not only the arrows. With nothing selected, any key selects
            // index 0 and raises the event.
            if (_nSelectedIndex == -1)
            {
                SelectedIndex = 0;
                SelectedIndexChanged(this, new EventArgs());
            }
            else
            {
                // Moves by probing a point 5 pixels past the selected cell's left, top, right or
                // bottom edge and taking the cell that contains it. With 32 by 32 cells, Right
                // from the cell at (32, 0) probes (69, 0), which is inside the cell at (64, 0). At
                // the grid's edge the probe hits nothing and gives -1.
                Rectangle rt = _items[_nSelectedIndex].GetBound();
                int newsel = -1;
                switch (nChar)
                {
                    case 37: //left
                        newsel = PointInCell(new Point(rt.Left - 5, rt.Top));
                        break;
                    case 38: //up
                        newsel = PointInCell(new Point(rt.Left, rt.Top - 5));
                        break;
                    case 39: //right
                        newsel = PointInCell(new Point(rt.Right + 5, rt.Top));
                        break;
                    case 40: //down
                        newsel = PointInCell(new Point(rt.Left, rt.Bottom + 5));
                        break;
                }

                // Non-arrow keys and probes that miss leave newsel at -1, so only a successful
                // arrow move changes the selection.
                if ((newsel != _nSelectedIndex) && (newsel != -1))
                {
                    SelectedIndex = newsel;
                    SelectedIndexChanged(this, new EventArgs());
                }
            }
        }
        #endregion
    }
}
