/*
 * Holds one image cell at a fixed position and size, with checked and hovered flags that choose
 * its background. DrawItem first tests the cell against the clip rectangle. It then paints the
 * state background and outline, and draws the bitmap either unscaled at the point from
 * GetImagePosition or stretched over the whole cell. The same rectangle built from Position and
 * ItemSize is also the hit area for GetRgn and PtInRgn, so moving or resizing the cell changes
 * drawing and hit testing together.
 */
using System;
using System.Drawing;

namespace ElnoRa
{
    internal class ImageItem
    {
        /// <summary>
        /// These colours are static and writable, so a change here affects every item. DrawItem
        /// creates its brushes and pen from them on each call, so a new colour shows at the next
        /// repaint.
        /// </summary>
        internal static Color ButtonHoverLight = Color.FromArgb(255, 240, 207);
        internal static Color ButtonHoverDark = Color.FromArgb(249, 179, 48);
        internal static Color SelectedAndHover = Color.FromArgb(254, 128, 62);

        internal static Color ButtonBorder = Color.FromArgb(172, 168, 153);
        internal static Color FocusDashedBorder = Color.FromArgb(83, 87, 102);
        internal static Color SelectedBorder = Color.FromArgb(0, 0, 128);

        private Bitmap _bmpImage = null;
        private Point _ptPosition = Point.Empty;
        private Size _szItemSize = new Size(8, 8);
        private ContentAlignment _aliImageAlignment = ContentAlignment.MiddleCenter;

        private bool _bChecked = false;
        private bool _bHovered = false;

        /// <summary>
        /// ImageItem类的构造函数
        /// </summary>
        public ImageItem() 
        { 
        }

        /// <summary>
        /// ImageItem类的构造函数
        /// </summary>
        /// <param name="bmp">指定图元图像</param>
        /// <param name="pt">指定图元位置</param>
        /// <param name="size">指定图元大小</param>
        public ImageItem(Bitmap bmp, Point pt, Size size)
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
        /// 获取图元的可视区域
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                // Rebuilt from the current position and size on every read, so it follows later
                // changes to Position or ItemSize.
                return new Rectangle(_ptPosition, _szItemSize);
            }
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
        /// 是否 Checked
        /// </summary>
        public bool Checked
        {
            get { return _bChecked; }
            set { _bChecked = value; }
        }

        /// <summary>
        /// 是否已经 Hovered
        /// </summary>
        public bool Hovered
        {
            get { return _bHovered; }
            set { _bHovered = value; }
        }

        /// <summary>
        /// 绘制图像元
        /// </summary>
        /// <param name="rtClip">指定裁切区</param>
        /// <param name="graphics">指定图形渲染器对象</param>
        public void DrawItem(Rectangle rtClip, Graphics graphics)
        {
            // Nothing is drawn when the cell lies wholly outside rtClip, so repainting a small
            // invalidated area skips the cells outside it.
            Region rg = GetRgn();
            rg.Intersect(rtClip);
            if (rg.IsEmpty(graphics)) return;

            // One pixel smaller in each direction because DrawRectangle covers width plus one
            // pixels. A 32 by 32 cell gives a 31 by 31 rectangle whose outline spans exactly the
            // cell's 32 pixels.
            Rectangle rcItem = new Rectangle(_ptPosition.X, _ptPosition.Y, _szItemSize.Width - 1, _szItemSize.Height - 1);
            using (Brush brushHover = new SolidBrush(ButtonHoverLight))
            {
                using (Brush brushChecked = new SolidBrush(ButtonHoverDark))
                {
                    using (Pen penBorder = new Pen(SelectedBorder))
                    {
                        using (Brush brushBaseColor = new SolidBrush(SelectedAndHover))
                        {
                            // Checked and hovered together takes priority over either flag alone.
                            // With neither flag set, no background or outline is drawn, only the
                            // image.
                            if (_bHovered && _bChecked)
                            {
                                //被选中并且在鼠标下
                                graphics.FillRectangle(brushBaseColor, rcItem);
                                graphics.DrawRectangle(penBorder, rcItem);
                            }
                            else if (_bChecked)
                            {
                                //只被选中
                                graphics.FillRectangle(brushChecked, rcItem);
                                graphics.DrawRectangle(penBorder, rcItem);
                            }
                            else if (_bHovered)
                            {
                                //只在鼠标下
                                graphics.FillRectangle(brushHover, rcItem);
                                graphics.DrawRectangle(penBorder, rcItem);
                            }
                        }
                    }
                }
            }

            // The image keeps its own size only when it fits in both directions; otherwise it is
            // stretched over Bounds. For example, a 48 by 16 bitmap in a 32 by 32 cell is too wide
            // and is scaled to 32 by 32. Because of this test, GetImagePosition only receives
            // images that fit here, so its offsets are never negative.
            if (_szItemSize.Width >= _bmpImage.Size.Width && _szItemSize.Height >= _bmpImage.Size.Height)
            {
                graphics.DrawImage(_bmpImage, GetImagePosition(_aliImageAlignment));
            }
            else
            {
                graphics.DrawImage(_bmpImage, Bounds);
            }
        }

        /// <summary>
        /// 按指定尺寸获取图像居中显示的一个矩形区域
        /// </summary>
        /// <param name="szDest">指定要绘制图像的显示区域的尺寸</param>
        /// <param name="szImage">指定图像的尺寸</param>
        /// <returns></returns>
        private RectangleF GetPreviewRect(SizeF szDest, SizeF szImage)
        {
            float scaleH;
            float scaleV;

            // The two scale factors cancel out, so the returned size equals szDest, centred in the
            // cell. For example, szDest 20 by 10 in a 32 by 32 cell at the origin gives (6, 11,
            // 20, 10).
            scaleH = szDest.Width / szImage.Width;
            scaleV = szDest.Height / szImage.Height;

            SizeF sz = new SizeF(szImage.Width * scaleH, szImage.Height * scaleV);

            return new RectangleF(_ptPosition.X + (_szItemSize.Width - sz.Width) / 2, _ptPosition.Y + (_szItemSize.Height - sz.Height) / 2, sz.Width, sz.Height);
        }

        /// <summary>
        /// 获取按对齐方式绘制图像的起始坐标
        /// </summary>
        /// <param name="alignment">图像的对齐方式</param>
        /// <returns></returns>
        private Point GetImagePosition(ContentAlignment alignment)
        {
            // Starts from the cell's top-left corner and adds, on each axis, none, half or all of
            // the space the image leaves over. Integer halving puts an odd spare pixel on the
            // right or bottom; a 16 pixel image in a 33 pixel cell is offset by 8. Alignments not
            // listed keep the corner.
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
        /// 获取图元的热区域
        /// </summary>
        /// <returns>System.Drawing.Region</returns>
        public Region GetRgn()
        {
            // Returns a new Region on each call, covering the whole cell rather than only the
            // image. The caller may change it, as DrawItem does by intersecting it.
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
            // Rectangle.Contains includes the left and top edges but not the right and bottom
            // ones. A point on the border between two adjacent cells therefore belongs only to the
            // cell on the right or below.
            Rectangle rt = new Rectangle(_ptPosition, _szItemSize);
            return rt.Contains(pt);
        }
    }
}
