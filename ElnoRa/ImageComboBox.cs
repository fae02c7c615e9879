/*
 * Shows a picture chosen from an ImageList in a combo box whose list is replaced by a grid popup,
 * an ImageDropDownProvider. Most layout properties are forwarded straight to that popup. The
 * native combo holds only placeholder items, one per image, so its SelectedIndex can index the
 * image list. WndProc intercepts opening the combo and shows the popup instead.
 * DropDown_SelectedIndexChanged and OnSelectedIndexChanged keep the two selection indexes in step,
 * and OnDrawItem paints the selected image itself, optionally from a separate list of smaller
 * images.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
namespace ElnoRa
{
    public class ImageComboBox:ComboBox
    {
        [Category("自定义属性")]
        [Description("获取或设置图像列表")]
        [DefaultValue(typeof(ImageList) , "null")]
        public ImageList Images
        {
            get
            {
                // There is no backing field: the image list is held by the popup, which builds its
                // grid of cells from it.
                return dropDown.Images;
            }
            set
            {
                // The popup rebuilds first and reports a reset selection; only then are the
                // combo's placeholder items rebuilt to the same count.
                dropDown.Images = value;
                ResetItems();
            }
        }
        
        [Category("自定义属性")]
        [Description("获取或设置项的大小")]
        [DefaultValue(typeof(Size) , "8,8")]
        public Size ItemSize
        {
            get
            {
                return dropDown.ItemSize;
            }
            set
            {
                // The popup raises width and height below 8 up to 8 and then lays out its cells
                // again.
                dropDown.ItemSize = value;
            }
        }
        
        [Category("自定义属性")]
        [Description("获取或设置排列方向")]
        [DefaultValue(typeof(Orientation), "Horizontal")]
        public Orientation Orientation
        {
            get
            {
                return dropDown.Orientation;
            }
            set
            {
                dropDown.Orientation = value;
            }
        }
        
        [Category("自定义属性")]
        [Description("获取或设置图像的对齐方式")]
        [DefaultValue(typeof(ContentAlignment), "MiddleCenter")]
        public ContentAlignment ImageAlignment
        {
            get
            {
                return dropDown.ImageAlignment;
            }
            set
            {
                dropDown.ImageAlignment = value;
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置每组内元素的个数")]
        [DefaultValue(typeof(int) , "3")]
        public int ItemsCountInGroup
        {
            get
            {
                return dropDown.ItemsCountInGroup;
            }
            set
            {
                // The popup raises values below 1 to 1 before relaying out.
                dropDown.ItemsCountInGroup = value;
            }
        }

        [Category("自定义属性")]
        [Description("获取或设置是否显示图像提示信息")]
        [DefaultValue(typeof(bool), "true")]
        public bool ShowImageTip
        {
            get
            {
                return dropDown.ShowImageTip;
            }
            set
            {
                dropDown.ShowImageTip = value;
            }
        }
        
        [Category("自定义属性")]
        [Description("获取或设置用于显示在ComboBox上的图像")]
        [DefaultValue(typeof(ImageList), "null")]
        public ImageList SmallImages
        {
            get
            {
                return _imlSmallImages;
            }
            set
            {
                _imlSmallImages = value;
                // A repaint is needed because OnDrawItem draws from this list instead of Images
                // whenever it is not null.
                this.Invalidate();
            }
        }
        private ImageList _imlSmallImages = null;

        /// <summary>
        /// Created together with the control; every forwarded property above reads and writes this
        /// one instance.
        /// </summary>
        private ImageDropDownProvider dropDown = new ImageDropDownProvider();

        public ImageComboBox()
            : base()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // The native drop-down is reduced to one pixel in each direction; the popup is what
            // the user sees.
            this.DropDownHeight =
            this.DropDownWidth = 1;
            // With IntegralHeight off, the list is not resized to fit whole items, so the
            // one-pixel height stands.
            this.IntegralHeight = false;
            this.DrawMode = DrawMode.OwnerDrawFixed;

            // This subscription is the only path by which a click in the popup changes the combo's
            // selection.
            dropDown.SelectedIndexChanged += new EventHandler(DropDown_SelectedIndexChanged);
        }

        private void DropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Accepts the popup's index when the combo has that many items, including -1, which
            // clears the selection. Otherwise the popup is reset to the combo's index. Setting
            // SelectedIndex on the popup does not raise its event, so this cannot loop.
            if (dropDown.SelectedIndex < this.Items.Count)
            {
                this.SelectedIndex = dropDown.SelectedIndex;
            }
            else
            {
                dropDown.SelectedIndex = this.SelectedIndex;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // A combo index beyond the popup's cell count is pulled back to the last image. That
            // assignment re-enters this method, and returning here keeps the base event from
            // firing for the out-of-range value. Example: with 4 images, index 6 becomes 3.
            if (this.SelectedIndex >= dropDown.ItemsCount)
            {
                this.SelectedIndex = Images.Images.Count - 1;
                return;
            }
            // Mirrors the combo's index into the popup, which moves its check mark without raising
            // SelectedIndexChanged.
            dropDown.SelectedIndex = this.SelectedIndex;

            base.OnSelectedIndexChanged(e);
        }


        public void ShowDropDown()
        {
            // Left and Bottom are in the parent's coordinates, so converting through Parent gives
            // the screen point under the control's bottom-left corner. This requires the control
            // to have a parent.
            Point pt = this.Parent.PointToScreen(new Point(this.Left, this.Bottom));

            dropDown.Show(pt);
            dropDown.Focus();
        }
        
        protected override void WndProc(ref Message m)
        {
            // For this message the high word of WParam decides the outcome: 7 shows the popup and
            // skips base handling, 8 is swallowed, and everything else goes to the base.
            if (m.Msg == 0x2111)
            {
                if (NativeMethods.HIWORD((int)m.WParam) == 7)
                {
                    ShowDropDown();
                    return;
                }
                else if (NativeMethods.HIWORD((int)m.WParam) == 8)
                    return;
            }
            base.WndProc(ref m);
        }

        private Point GetImagePosition(ContentAlignment alignment, Size szImage)
        {
            Point pt = new Point(0, 0);
            // The usable area leaves out the rightmost 21 pixels of the client area. Example:
            // client 121x24 and image 16x16 with MiddleCenter give (42,4). An image larger than
            // the area gets negative offsets.
            Size sz = new Size(this.ClientSize.Width - 21, this.ClientSize.Height);
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    break;
                case ContentAlignment.TopCenter:
                    pt.X += (sz.Width - szImage.Width) / 2;
                    break;
                case ContentAlignment.TopRight:
                    pt.X += (sz.Width - szImage.Width);
                    break;
                case ContentAlignment.MiddleLeft:
                    pt.Y += (sz.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    pt.X += (sz.Width - szImage.Width) / 2;
                    pt.Y += (sz.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    pt.X += (sz.Width - szImage.Width);
                    pt.Y += (sz.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    pt.Y += (sz.Height - szImage.Height);
                    break;
                case ContentAlignment.BottomCenter:
                    pt.X += (sz.Width - szImage.Width) / 2;
                    pt.Y += (sz.Height - szImage.Height);
                    break;
                case ContentAlignment.BottomRight:
                    pt.X += (sz.Width - szImage.Width);
                    pt.Y += (sz.Height - szImage.Height);
                    break;
            }
            return pt;
        }
        private RectangleF GetPreviewRect(SizeF szDest , SizeF szImage)
        {
            // Scales by the smaller of the two ratios so the whole image fits with its proportions
            // kept, then centers it. Example: area 100x24 and image 48x48 give ratios 2.08 and
            // 0.5, scale 0.5, result (38,0,24,24).
            float minRatio = Math.Min(szDest.Width / szImage.Width , szDest.Height / szImage.Height);
            SizeF szNew = new SizeF(szImage.Width * minRatio , szImage.Height * minRatio);

            return new RectangleF((szDest.Width - szNew.Width)/2 , (szDest.Height - szNew.Height)/2 , szNew.Width , szNew.Height);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // A disabled control paints nothing here, not even a background.
            if ((e.State & DrawItemState.Disabled) != 0)
                return;

            // Only the current selection is drawn, whatever e.Index is, and only while it is a
            // valid index into the popup's cells.
            if ((SelectedIndex >= 0) && (SelectedIndex < dropDown.ItemsCount))
            {
                if (_imlSmallImages == null)
                {
                    Size sz = new Size(ClientSize.Width - 21, ClientSize.Height);
                    // Images taller than the area are scaled down to fit through GetPreviewRect;
                    // shorter ones are placed unscaled according to ImageAlignment.
                    if (Images.ImageSize.Height > sz.Height)
                    {
                        e.Graphics.DrawImage(Images.Images[this.SelectedIndex], GetPreviewRect(sz, Images.ImageSize));
                    }
                    else
                    {
                        e.Graphics.DrawImage(Images.Images[this.SelectedIndex], GetImagePosition(ImageAlignment, Images.ImageSize));
                    }
                }
                else
                {
                    // SmallImages is read with the same SelectedIndex, so it needs at least as
                    // many images as Images.
                    e.Graphics.DrawImage(_imlSmallImages.Images[SelectedIndex], GetImagePosition(ImageAlignment, _imlSmallImages.ImageSize));
                }
            }
            
            if ((e.State & DrawItemState.Focus) != 0)
            {
                // Reducing width and height by one keeps the dotted outline, which DrawRectangle
                // draws one pixel past its size, inside the item bounds.
                Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                Pen p = new Pen(CustomColors.FocusDashedBorder, 1.0f);
                p.DashStyle = DashStyle.Dot;
                e.Graphics.DrawRectangle(p, rect);
                p.Dispose();
            }
        }

        private void ResetItems()
        {
            // Items are only index strings: their count gives the combo a selectable range, while
            // the drawing uses the image lists. With no image list the combo stays empty.
            this.Items.Clear();

            if (dropDown.Images == null)
                return;

            for (int i = 0; i < dropDown.Images.Images.Count; i++)
            {
                this.Items.Add(i.ToString());
            }
        }
    }
}
