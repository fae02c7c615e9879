/*
 * Shows the images of an ImageList as a grid of cells in a popup and reports which one is clicked.
 * Changing a layout property (cell size, row or column direction, cells per group) either rebuilds
 * or moves the ImageItem cells, then resizes the popup through SetSize. Painting, hit testing,
 * hover tips and the checked cell all run over the _items list through ImageItem members instead
 * of ToolStrip items. SelectedIndexChanged is raised only when the list is reset or a click picks
 * a different cell, never when SelectedIndex is set from code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace ElnoRa
{
    public class ImageDropDownProvider : ToolStripDropDown
    {
        private ImageList _imlImages = null;
        private ContentAlignment _aliImageAlignment = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Cell size; the ItemSize setter never lets either side drop below 8.
        /// </summary>
        private Size _szItemSize = new Size(8, 8);
        private Orientation _orientation = Orientation.Horizontal;
        /// <summary>
        /// Cells per row in Horizontal orientation, or per column in Vertical; the setter keeps it
        /// at 1 or more because the layout divides by it.
        /// </summary>
        private int _nItemsCountInGroup = 3;
        private bool _bShowImageTip = true;

        
        [Category("自定义属性")]
        [Description("获取或设置图像列表")]
        [DefaultValue(typeof(ImageList), "null")]
        public ImageList Images
        {
            get
            {
                return _imlImages;
            }
            set
            {
                _imlImages = value;
                ResetItems();
            }
        }
        
        [Category("自定义属性")]
        [Description("获取或设置图像的对齐方式")]
        [DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public ContentAlignment ImageAlignment
        {
            get
            {
                return _aliImageAlignment;
            }
            set
            {
                _aliImageAlignment = value;
                // Existing cells take the new alignment at once; cells built later get it in
                // ResetItems.
                ResetImageAlignment(value);
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置项的大小")]
        [DefaultValue(typeof(Size), "8,8")]
        public Size ItemSize
        {
            get
            {
                return _szItemSize;
            }
            set
            {
                // Values under 8 are raised to 8 rather than rejected; the existing cells are then
                // moved and resized.
                if (value.Width < 8)
                {
                    value.Width = 8;
                }
                if (value.Height < 8)
                {
                    value.Height = 8;
                }
                _szItemSize = value;
                ResetItemsBound();
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置排列方向")]
        [DefaultValue(typeof(Orientation), "Horizontal")]
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                // Assigning the current orientation again does nothing, so no relayout takes
                // place.
                if (value != _orientation)
                {
                    _orientation = value;
                    ResetItemsBound();
                }
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置每组内元素的个数")]
        [DefaultValue(typeof(int), "3")]
        public int ItemsCountInGroup
        {
            get
            {
                return _nItemsCountInGroup;
            }
            set
            {
                // Clamped to 1 so that the divisions in the layout loops and in SetSize never
                // divide by zero.
                if (value < 1)
                {
                    value = 1;
                }
                _nItemsCountInGroup = value;
                ResetItemsBound();
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置是否显示图像提示信息")]
        [DefaultValue(typeof(bool), "true")]
        public bool ShowImageTip
        {
            get
            {
                return _bShowImageTip;
            }
            set
            {
                // Takes effect on the next change of hovered cell; a tip that is already showing
                // stays until then.
                _bShowImageTip = value;
            }
        }

        /// <summary>
        /// Cell under the mouse, or -1 for none; only SetHotTrackedItem updates it.
        /// </summary>
        private int _nHotTrackIndex = -1;
        private int _nSelectedIndex = -1;
        /// <summary>
        /// Copy of _items.Count taken after a rebuild; 0 when the image list is null or empty.
        /// </summary>
        private int _nItemsCount = 0;
        private List<ImageItem> _items = new List<ImageItem>();

        [Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                return _nSelectedIndex;
            }
            set
            {
                // Unchecks the old cell, checks the new one and repaints both, then stores the
                // value. Out-of-range values are stored but check no cell, and no event is raised.
                SetSelectedItem(_nSelectedIndex , value);
                _nSelectedIndex = value;
            }
        }

        [Browsable(false)]
        public int ItemsCount
        {
            get { return _nItemsCount; }
        }

        /// <summary>
        /// The popup's only ToolStrip item, an empty 1x1 label; the images are painted in OnPaint
        /// rather than hosted as items.
        /// </summary>
        private ToolStripLabel tsl = new ToolStripLabel();
        private ImageToolTip _imageTip = new ImageToolTip();
        
        public event EventHandler SelectedIndexChanged;

        public ImageDropDownProvider()
        {
            // The tip is closed explicitly in SetHotTrackedItem whenever the hovered cell changes.
            _imageTip.AutoClose = false;

            // AutoSize off keeps the size computed by SetSize; ResizeRedraw repaints the whole
            // grid after a size change.
            this.AutoSize = false;
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;

           

            tsl.AutoSize = false;
            tsl.Size = new Size(1, 1);
            tsl.Text = "";

            this.Items.Add(tsl);

            // With no cells yet, this gives an empty grid: for the defaults, 34 wide and 10 high.
            SetSize();
        }
        
        private void ResetImageAlignment(ContentAlignment alignment)
        {
            foreach (ImageItem item in _items)
            {
                item.ImageAlignment = alignment;
            }

            this.Invalidate();
        }
        
        private void ResetItems()
        {
            // Old cells are dropped before the image list is checked, so a null or empty list
            // leaves the popup with no cells.
            _items.Clear();
            _items.TrimExcess();
            GC.Collect();

            // Selection resets to -1 and the event fires even if the selection was already -1,
            // before the new cells exist.
            _nSelectedIndex = -1;
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, new EventArgs());
            
            // The null and empty paths return before SetSize, so the popup keeps its previous
            // size.
            if (_imlImages == null)
            {
                _nItemsCount = 0;
                this.Invalidate();
                return; 
            }

            if(_imlImages.Images.Count < 1)
            {
                _nItemsCount = 0;
                this.Invalidate();
                return;
            }

            // Cells are offset 5 pixels from the popup's top-left corner.
            Point pt = new Point(5, 5);
            if (_orientation == Orientation.Vertical)
            {
                #region	Vertical
                for (int i = 0; i < _imlImages.Images.Count; i++)
                {
                    // Vertical fills columns: i / group picks the column and i % group the row.
                    // With 8x8 cells and 3 per group, image 5 lands at (13,21).
                    pt.X = _szItemSize.Width * (i / _nItemsCountInGroup) + 5;
                    pt.Y = _szItemSize.Height * (i % _nItemsCountInGroup) + 5;

                    ImageItem item = new ImageItem((Bitmap)_imlImages.Images[i], pt, _szItemSize);
                    item.ImageAlignment = _aliImageAlignment;
                    _items.Add(item);
                }
                #endregion
            }
            else
            {
                #region	Normal
                for (int i = 0; i < _imlImages.Images.Count; i++)
                {
                    // Horizontal fills rows: i % group picks the column and i / group the row.
                    // With 8x8 cells and 3 per group, image 5 lands at (21,13).
                    pt.X = _szItemSize.Width * (i % _nItemsCountInGroup) + 5;
                    pt.Y = _szItemSize.Height * (i / _nItemsCountInGroup) + 5;

                    ImageItem item = new ImageItem((Bitmap)_imlImages.Images[i], pt, _szItemSize);
                    item.ImageAlignment = _aliImageAlignment;
                    _items.Add(item);
                }
                #endregion	
            }
            _items.TrimExcess();
            _nItemsCount = _items.Count;
            this.Invalidate();
            SetSize();
        }

        private void ResetItemsBound()
        {
            // Same placement as ResetItems, but it reuses the existing cells, so checked and
            // hovered state survive a change of size, direction or group count.
            Point pt = new Point(5, 5);
            if (_orientation == Orientation.Vertical)
            {
                // Vertical
                for (int i = 0; i < _items.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i / _nItemsCountInGroup) + 5;
                    pt.Y = _szItemSize.Height * (i % _nItemsCountInGroup) + 5;

                    _items[i].Position = pt;
                    _items[i].ItemSize = _szItemSize;
                }
            }
            else
            {
                //	Normal
                for (int i = 0; i < _items.Count; i++)
                {
                    pt.X = _szItemSize.Width * (i % _nItemsCountInGroup) + 5;
                    pt.Y = _szItemSize.Height * (i / _nItemsCountInGroup) + 5;

                    _items[i].Position = pt;
                    _items[i].ItemSize = _szItemSize;
                }
            }
            this.Invalidate();
            SetSize();
        }
        
        private void SetSize()
        {
            int nCount = _items.Count;
            int nWidth = 0;
            int nHeight = 0;
            if (_orientation == Orientation.Vertical)
            {
                // Groups are counted by rounding up, so 7 cells with 3 per group make 3 groups.
                // Vertical is that many columns wide and one group tall.
                nWidth = _szItemSize.Width * ((nCount + _nItemsCountInGroup - 1) / _nItemsCountInGroup);
                nHeight = _szItemSize.Height * _nItemsCountInGroup;
            }
            else
            {
                // Horizontal is one group wide and the rounded-up group count tall: 7 cells of 8x8
                // with 3 per group give 24x24 here.
                nWidth = _szItemSize.Width * (_nItemsCountInGroup);
                nHeight = _szItemSize.Height * ((nCount + _nItemsCountInGroup - 1) / _nItemsCountInGroup);
            }

            // The extra 10 pixels cover the 5-pixel margin on both sides, so the example above
            // becomes 34x34.
            nWidth += 10;
            nHeight += 10;

            // A top padding larger than the popup's own height pushes the label's layout area
            // below the painted grid.
            this.Padding = new Padding(0,nHeight + 10,0,0);
            this.Size = new Size(nWidth , nHeight);
        }
        
        /// <summary>
        /// Uses the stored index as the previous cell but leaves _nSelectedIndex unchanged.
        /// </summary>
        private void SetSelectedItem(int nNow)
        {
            SetSelectedItem(_nSelectedIndex, nNow);
        }
        private void SetSelectedItem(int nLast, int nNow)
        {
            // Starts from an empty region and adds only the affected cells, so only those are
            // repainted; indexes outside the list, such as -1, are skipped.
            Region region = new Region(Rectangle.Empty);
            if (nLast >= 0 && nLast < _items.Count)
            {
                _items[nLast].Checked = false;
                region.Union(_items[nLast].GetRgn());
            }

            if (nNow >= 0 && nNow < _items.Count)
            {
                _items[nNow].Checked = true;
                region.Union(_items[nNow].GetRgn());
            }

            this.Invalidate(region);
        }
        private void SetHotTrackedItem(int nLast, int nNow)
        {
            Region region = new Region(Rectangle.Empty);
            if (nLast >= 0 && nLast < _items.Count)
            {
                _items[nLast].Hovered = false;
                region.Union(_items[nLast].GetRgn());
            }
            // Any open tip closes on every change of hovered cell, including moving onto empty
            // space.
            if (_imageTip.Visible == true)
            {
                _imageTip.Close();
            }
            if (nNow >= 0 && nNow < _items.Count)
            {
                _items[nNow].Hovered = true;
                region.Union(_items[nNow].GetRgn());

                // The tip shows the hovered cell's image and is placed using that cell's bounds.
                if (_bShowImageTip == true)
                {
                    _imageTip.Image = _items[nNow].Image;
                    _imageTip.Show(this, _items[nNow].Bounds);
                }
            }
            this.Invalidate(region);

            // Stored even when -1, so that the next mouse move compares against it.
            _nHotTrackIndex = nNow;
        }
        /// <summary>
        /// Returns the first cell whose region contains the point, or -1 if none does, by scanning
        /// all cells in order.
        /// </summary>
        private int PointInCell(Point ptTest)
        {
            int nRet = -1;

            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].PtInRgn(ptTest) == true)
                {
                    nRet = i;
                    break;
                }
            }
            return nRet;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics gr = e.Graphics;
            RectangleF rectInval = e.ClipRectangle;
            // Grows the clip by one pixel on each side, for example (10,10,8,8) to (9,9,10,10),
            // and passes the rounded result to every cell's DrawItem.
            rectInval.Inflate(1.0f, 1.0f);

            foreach (ImageItem item in _items)
            {
                item.DrawItem(Rectangle.Round(rectInval), gr);
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Point pt = new Point(e.X, e.Y);
            int nIndex = PointInCell(pt);
            // A click on a different cell, or on empty space while a cell is selected, changes the
            // selection to that index (possibly -1), raises the event and closes the popup.
            if (nIndex != _nSelectedIndex)
            {
                SelectedIndex = nIndex;
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, new EventArgs());
                Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            else
            {
                // Clicking the cell that is already selected only closes the popup; clicking empty
                // space with nothing selected leaves it open.
                if (nIndex != -1)
                    Close(ToolStripDropDownCloseReason.ItemClicked);
            }
        }
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);

            Point pt = new Point(mea.X, mea.Y);
            int nIndex = PointInCell(pt);
            // Repainting and tip handling happen only when the mouse moves onto a different cell,
            // not on every move.
            if (nIndex != _nHotTrackIndex)
            {
                SetHotTrackedItem(_nHotTrackIndex, nIndex);
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving the popup clears the hovered cell and closes any open tip.
            SetHotTrackedItem(_nHotTrackIndex, -1);
        }
    }
}
