/*
 * Describes a rectangular background that is either filled with a hatch pattern (Computer type) or
 * tiled with a bitmap, and draws it for screen or for print. Location and Size give the filled
 * rectangle, and Visible gates both draw paths. Copy makes an independent clone that includes its
 * own bitmap. MyEquals and IsNotSameImg compare two instances field by field and, when both have
 * images, pixel by pixel.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
    [Serializable]
    public class GBackground
    {
        /// <summary>
        /// Draw and DrawPrint return at once while this is false, and a new instance starts hidden.
        /// </summary>
        private bool _bVisible = false;
        public bool Visible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }

        /// <summary>
        /// Computer selects the hatch fill; any other value selects the bitmap texture fill, which
        /// needs Image to be set.
        /// </summary>
        private BKType _bkType = BKType.Computer;
        public BKType Type
        {
            get { return _bkType; }
            set { _bkType = value; }
        }

        private System.Drawing.Drawing2D.HatchStyle _hsStyle = System.Drawing.Drawing2D.HatchStyle.Cross;
        public System.Drawing.Drawing2D.HatchStyle Style
        {
            get { return _hsStyle; }
            set { _hsStyle = value; }
        }

        private Color _cForeColor = Color.Black;
        public Color ForeColor
        {
            get { return _cForeColor; }
            set { _cForeColor = value; }
        }

        private PointF _pfLocation = new PointF();
        public PointF Location
        {
            get { return _pfLocation; }
            set { _pfLocation = value; }
        }
        /// <summary>
        /// X and Y write straight into the PointF field, so setting one coordinate keeps the other.
        /// </summary>
        public float X
        {
            get { return _pfLocation.X; }
            set { _pfLocation.X = value; }
        }
        public float Y
        {
            get { return _pfLocation.Y; }
            set { _pfLocation.Y = value; }
        }

        private SizeF _sfSize = new SizeF();
        public SizeF Size
        {
            get { return _sfSize; }
            set { _sfSize = value; }
        }

        /// <summary>
        /// Index is copied and compared but not used by either draw method.
        /// </summary>
        private int _nIndex = 1;
        public int Index
        {
            get { return _nIndex; }
            set { _nIndex = value; }
        }

        private Bitmap _bmpImage = null;
        public Bitmap Image
        {
            get { return _bmpImage; }
            set { _bmpImage = value; }
        }

        public GBackground()
        { }

        /// <summary>
        /// Value-type fields are copied directly. The bitmap is duplicated with new Bitmap so the
        /// copy owns a separate image, and a null image stays null.
        /// </summary>
        public GBackground Copy()
        {
            GBackground objNew = new GBackground();
            objNew._bVisible = this._bVisible;
            objNew._cForeColor = this._cForeColor;
            objNew._hsStyle = this._hsStyle;
            objNew._pfLocation = this._pfLocation;
            objNew._sfSize = this._sfSize;
            objNew._bkType = this._bkType;
            objNew._nIndex = this._nIndex;
            if (_bmpImage != null)
            {
                objNew._bmpImage = new Bitmap(this._bmpImage);
            }
            return objNew;
        }

        /// <summary>
        /// Uses only its two arguments, never this instance. Images are compared only when both are
        /// non-null; if one or both are null the image plays no part, so two instances that differ
        /// only in one having an image still compare equal.
        /// </summary>
        public bool MyEquals(GBackground gb, GBackground gb_b)
        {
            if (gb.Visible != gb_b.Visible ||
                gb.ForeColor != gb_b.ForeColor ||
                gb.Style != gb_b.Style ||
                gb.Location != gb_b.Location ||
                gb.Size != gb_b.Size ||
                gb.Type != gb_b.Type ||
                gb.Index != gb_b.Index)
                return false;
            else
            {
                if (gb.Image != null && gb_b.Image != null)
                {
                    if (IsNotSameImg(gb.Image, gb_b.Image))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true when the bitmaps differ. Each image is locked as 24bpp RGB, so differing
        /// source pixel formats are converted before the comparison and alpha is ignored. Rows are
        /// copied one at a time into a packed array of Width*3 bytes per row, skipping the Stride
        /// padding; for example a 5x2 image gives 15-byte rows and 30 bytes in total even when
        /// Stride is 16.
        /// </summary>
        public bool IsNotSameImg(Bitmap img, Bitmap bmp)
        {
            if (img.Width == bmp.Width && img.Height == bmp.Height)
            {
                System.Drawing.Imaging.BitmapData bData = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                IntPtr bmpData = bData.Scan0;
                int nRow = bData.Width * 3;
                int nBytes = nRow * bData.Height;
                byte[] rgb = new byte[nBytes];
                for (int y = 0; y < bData.Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(bmpData.ToInt64() + (long)y * bData.Stride), rgb, y * nRow, nRow);
                img.UnlockBits(bData);

                System.Drawing.Imaging.BitmapData bData_b = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                IntPtr bmpData_b = bData_b.Scan0;
                int nRow_b = bData_b.Width * 3;
                int nImg2Bytes = nRow_b * bData_b.Height;
                byte[] rgb_b = new byte[nImg2Bytes];
                for (int y = 0; y < bData_b.Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(bmpData_b.ToInt64() + (long)y * bData_b.Stride), rgb_b, y * nRow_b, nRow_b);
                bmp.UnlockBits(bData_b);

                if (nBytes != nImg2Bytes)
                    return true;

                // The scan stops at the first differing byte.
                for (int i = 0; i < nBytes; i++)
                {
                    if (rgb[i] != rgb_b[i])
                        return true;
                }
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Fills the rectangle given by Location and Size under the Graphics object's current
        /// transform.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (!_bVisible)
                return;

            //绘制背景
            if (_bkType == BKType.Computer)
            {
                HatchBrush hBrush = new HatchBrush(_hsStyle, _cForeColor, Color.Transparent);
                g.FillRectangle(hBrush, new RectangleF(_pfLocation, _sfSize));
            }
            else
            {
                // The top-left 16x8 pixel area of Image is scaled down into a 5x3 bitmap, which
                // the texture brush then repeats across the rectangle, so the pattern appears at a
                // reduced size. The temporary graphics, brush and bitmap are disposed after use.
                Bitmap img = new Bitmap(5, 3);
                Graphics _img = System.Drawing.Graphics.FromImage(img);
                _img.DrawImage(_bmpImage, new Rectangle(0, 0, 5, 3),
                    new RectangleF(0, 0, 16, 8), System.Drawing.GraphicsUnit.Pixel);
                _img.Dispose();
                TextureBrush tBrush = new TextureBrush(img, System.Drawing.Drawing2D.WrapMode.Tile);

                g.FillRectangle(tBrush, new RectangleF(_pfLocation, _sfSize));
                tBrush.Dispose();
                img.Dispose();
            }
        }

        /// <summary>
        /// The hatch branch draws exactly as Draw does, with no scaling or offset. The image branch
        /// saves the graphics state, resets to an identity transform with page scale 1, shifts by
        /// the offset, and scales location and size by Page_Scale. For example, Page_Scale 2,
        /// offset (10,5), Location (3,4) and Size (20,10) fill a 40x20 rectangle at (-14,-2).
        /// Restore then returns the caller's transform and page scale.
        /// </summary>
        public void DrawPrint(Graphics g, System.Drawing.Point ptOffset, PrintSetup.PTDatas _ptsetup)
        {
            if (!_bVisible)
                return;

            //绘制背景
            if (_bkType == BKType.Computer)
            {
                HatchBrush hBrush = new HatchBrush(_hsStyle, _cForeColor, Color.Transparent);
                g.FillRectangle(hBrush, new RectangleF(_pfLocation, _sfSize));
            }
            else
            {
                System.Drawing.Drawing2D.GraphicsState gsPrint = g.Save();
                System.Drawing.Drawing2D.Matrix pprintmatrix = new System.Drawing.Drawing2D.Matrix();
                pprintmatrix.Scale(1.0f, 1.0f);     //定义比例

                g.Transform = pprintmatrix;
                g.PageScale = 1.0f;
                g.TranslateTransform(-ptOffset.X * _ptsetup.Page_Scale, -ptOffset.Y * _ptsetup.Page_Scale);
                // Unlike Draw, this tiles the full Image at its own size, without the 5x3
                // reduction.
                TextureBrush tBrush = new TextureBrush(_bmpImage, System.Drawing.Drawing2D.WrapMode.Tile);
                g.FillRectangle(tBrush, new RectangleF(
                    _pfLocation.X * _ptsetup.Page_Scale,
                    _pfLocation.Y * _ptsetup.Page_Scale,
                    _sfSize.Width * _ptsetup.Page_Scale,
                    _sfSize.Height * _ptsetup.Page_Scale));
                g.Restore(gsPrint);
            }
        }
    }
}
