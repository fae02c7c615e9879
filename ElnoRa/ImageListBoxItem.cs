/*
 * Represents one cell of the image grid: a bitmap, a content-coordinate position and size, an
 * alignment and a selected flag. DrawItem skips cells outside the clip rectangle, draws the bitmap
 * unscaled at its aligned position and, when the cell is selected, adds a 2-pixel outline.
 * GetBound, GetRgn and PtInRgn all return the same rectangle built from Position and ItemSize,
 * which the list box uses for arrow-key moves, invalidation and hit testing.
 */
using System;
using System.Drawing;

namespace ElnoRa
{
    /// <summary>
    /// 图像元素
    /// </summary>
    public class ImageListBoxItem
    {
        private Bitmap _bmpImage = null;
        private Point _ptPosition = Point.Empty;
        private Size _szItemSize = new Size(8, 8);
        private ContentAlignment _aliImageAlignment = ContentAlignment.MiddleCenter;

        private bool _bIsSelected = false;

        /// <summary>
        /// ImageItem类的构造函数
        /// </summary>
        public ImageListBoxItem()
        {
        }

        /// <summary>
        /// ImageItem类的构造函数
        /// </summary>
        /// <param name="bmp">指定图元图像</param>
        /// <param name="pt">指定图元位置</param>
        /// <param name="size">指定图元大小</param>
        public ImageListBoxItem(Bitmap bmp, Point pt, Size size)
        {
            _bmpImage = bmp;
            _ptPosition = pt;
            _szItemSize = size;
        }

        /// <summary>
        /// 图元图像
        /// </summary>
        public Bitmap Image
        {
            get { return _bmpImage; }
            set { _bmpImage = value; }
        }

        /// <summary>
        /// 图元位置
        /// </summary>
        public Point Position
        {
            get { return _ptPosition; }
            set { _ptPosition = value; }
        }

        /// <summary>
        /// 图元大小
        /// </summary>
        public Size ItemSize
        {
            get { return _szItemSize; }
            set { _szItemSize = value; }
        }

        /// <summary>
        /// 图像对齐方式
        /// </summary>
        public ContentAlignment ImageAlignment
        {
            get { return _aliImageAlignment; }
            set { _aliImageAlignment = value; }
        }

        /// <summary>
        /// 是否已经被选中
        /// </summary>
        public bool IsSelected
        {
            get { return _bIsSelected; }
            set { _bIsSelected = value; }
        }

        /// <summary>
        /// 绘制图像元
        /// </summary>
        /// <param name="rtClip">指定裁切区</param>
        /// <param name="graphics">指定图形渲染器对象</param>
        public void DrawItem(Rectangle rtClip, Graphics graphics)
        {
            // Nothing is drawn when the cell lies outside rtClip, so repainting a small
            // invalidated area touches only the cells inside it.
            Region rg = GetRgn();
            rg.Intersect(rtClip);
            if (rg.IsEmpty(graphics)) return;

            // The bitmap is never scaled here. One larger than the cell gets negative offsets from
            // GetImagePosition and extends past the cell's edges.
            graphics.DrawImage(_bmpImage, GetImagePosition(_aliImageAlignment));

            if (_bIsSelected)
            {
                Rectangle rc = new Rectangle(_ptPosition, _szItemSize);
                // Drawn after the image so the outline lies on top. Inset alignment keeps the
                // 2-pixel line inside the cell rectangle rather than straddling its edge.
                Pen pen = new Pen(Brushes.RoyalBlue, 2);
                pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

                graphics.DrawRectangle(pen, rc);
            }
        }

        /// <summary>
        /// 获取按对齐方式绘制图像的起始坐标
        /// </summary>
        /// <param name="alignment">图像的对齐方式</param>
        /// <returns></returns>
        private Point GetImagePosition(ContentAlignment alignment)
        {
            // On each axis, adds none, half or all of the space the image leaves in the cell. A 16
            // by 16 bitmap in a 32 by 32 cell with MiddleCenter starts 8 pixels right of and below
            // the corner. Alignments not listed keep the corner.
            Point pt = _ptPosition;
            Size szImage = _bmpImage.Size;

            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    break;
                case ContentAlignment.TopCenter:
                    pt.X += (_szItemSize.Width - szImage.Width) / 2;
                    break;
                case ContentAlignment.TopRight:
                    pt.X += _szItemSize.Width - szImage.Width;
                    break;
                case ContentAlignment.MiddleLeft:
                    pt.Y += (_szItemSize.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    pt.X += (_szItemSize.Width - szImage.Width) / 2;
                    pt.Y += (_szItemSize.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    pt.X += _szItemSize.Width - szImage.Width;
                    pt.Y += (_szItemSize.Height - szImage.Height) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    pt.Y += _szItemSize.Height - szImage.Height;
                    break;
                case ContentAlignment.BottomCenter:
                    pt.X += (_szItemSize.Width - szImage.Width) / 2;
                    pt.Y += _szItemSize.Height - szImage.Height;
                    break;
                case ContentAlignment.BottomRight:
                    pt.X += _szItemSize.Width - szImage.Width;
                    pt.Y += _szItemSize.Height - szImage.Height;
                    break;
            }

            return pt;
        }

        /// <summary>
        /// 获取图元的可视区域
        /// </summary>
        /// <returns></returns>
        public Rectangle GetBound()
        {
            // Arrow-key navigation in the list box reads this to find the edges it probes from.
            return new Rectangle(_ptPosition, _szItemSize);
        }

        /// <summary>
        /// 获取图元的热区域
        /// </summary>
        /// <returns>System.Drawing.Region</returns>
        public Region GetRgn()
        {
            // Returns a new Region on each call. SetSelectedItem unions it into its invalidation
            // region, and DrawItem intersects it with the clip.
            Region rg = new Region(new Rectangle(_ptPosition, _szItemSize));
            return rg;
        }

        /// <summary>
        /// 点 pt 点是否位于图元的热区域
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public bool PtInRgn(Point pt)
        {
            // Left and top edges count as inside, right and bottom as outside, so a point on the
            // border between adjacent cells hits only the cell to the right or below.
            Rectangle rt = new Rectangle(_ptPosition, _szItemSize);
            return rt.Contains(pt);
        }
    }
}
