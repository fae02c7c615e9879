/*
 * Describes a rectangular background fill, either a hatch pattern in one foreground colour or a
 * tiled bitmap, along with its visibility, bounds and index. Copy makes an independent duplicate,
 * including a new Bitmap. MyEquals compares two instances field by field and uses IsNotSameImg for
 * a pixel-level image comparison. Draw paints on screen, while DrawPrint paints for printing,
 * scaling the bounds by the page scale in a reset coordinate system.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MyGraphics
{
	[Serializable]
	public class GBackground
	{
		private bool      _bVisible;				   //是否显示
		private BKType    _bkType = BKType.Color;      //背景类型,默认为单色
		private HatchStyle _hsStyle = HatchStyle.Cross; //填充样式
		private Color      _cForeColor = Color.Black;   //前景色
		private PointF     _pfLocation;                 //位置
		private SizeF      _sfSize;						//大小
		/// <summary>
		/// Expected to be set whenever Type is not Color, since Draw and DrawPrint read it in that
		/// case.
		/// </summary>
		private Bitmap     _bmpImage;					//图像
		private int        _nIndex = 1;					//序号
		
		public bool Visible
		{
			get{return _bVisible;}
			set{_bVisible = value;}
		}

		public BKType Type
		{
			get{return _bkType;}
			set{_bkType = value;}
		}
		
		public HatchStyle Style
		{
			get{return _hsStyle;}
			set{_hsStyle = value;}
		}

		public Color ForeColor
		{
			get{return _cForeColor;}
			set{_cForeColor = value;}
		}


		public PointF Location
		{
			get{return _pfLocation;}
			set{_pfLocation  = value;}
		}

		public float X
		{
			get{return _pfLocation.X;}
			set{_pfLocation.X  = value;}
		}

		public float Y
		{
			get{return _pfLocation.Y;}
			set{_pfLocation.Y  = value;}
		}
		
		public SizeF Size
		{
			get{return _sfSize;}
			set{ _sfSize = value;}
		}

		public int Index
		{
			get{return _nIndex;}
			set{_nIndex = value;}
		}

		public Bitmap Image
		{
			get{return _bmpImage;}
			set{_bmpImage = value;}
		}

		public GBackground()
		{
		}

		public GBackground Copy() //复制自身
		{
			GBackground gb = new GBackground();
			gb._bVisible    = this._bVisible;
			gb._cForeColor  = this._cForeColor;
			gb._hsStyle     = this._hsStyle;
			gb._pfLocation  = this._pfLocation;
			gb._sfSize      = this._sfSize;
			gb._bkType      = this._bkType;
			gb._nIndex      = this._nIndex;        //序号
			if (this._bmpImage != null)
			{
				// A new Bitmap is made so the copy can be changed or disposed without touching the
				// original image.
				gb._bmpImage    = new Bitmap(this._bmpImage);//位图
			}
			return gb;
		}

		/// <summary>
		/// Works on the two arguments, not on this instance. Images are compared only when both are
		/// present; if one is null and the other isn't, the images do not affect the result.
		/// </summary>
		public bool MyEquals(GBackground gb,GBackground gb_b) //判断是否相等
		{
			if (gb.Visible != gb_b.Visible)
			{
				return false;
			}
			if (gb.ForeColor != gb_b.ForeColor)
			{
				return false;
			}
			if (gb.Style != gb_b.Style)
			{
				return false;
			}
			if (gb.Location != gb_b.Location)
			{
				return false;
			}
			if (gb.Size != gb_b.Size)
			{
				return false;
			}
			if (gb.Type != gb_b.Type)
			{
				return false;
			}
			if (gb.Index != gb_b.Index)
			{
				return false;
			}
			if (gb.Image != null && gb_b.Image != null)
			{
				if (IsNotSameImg(gb.Image,gb_b.Image))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when the sizes differ or any byte differs after both images are read as
		/// 24-bit RGB. Returns false only when every byte matches.
		/// </summary>
		public bool IsNotSameImg(Bitmap img,Bitmap bmp)
		{
			if (img.Width == bmp.Width && img.Height == bmp.Height)
			{
				BitmapData data1 = img.LockBits(new Rectangle(0,0,img.Width,img.Height),
					ImageLockMode.ReadOnly,
					PixelFormat.Format24bppRgb);
				IntPtr scan01 = data1.Scan0;
				// Only Width*3 bytes of each row are copied, skipping the padding up to Stride.
				// For a 5-pixel-wide image that is 15 of 16 bytes per row, so padding bytes never
				// take part in the comparison.
				int row1 = data1.Width * 3;
				int length1 = row1 * data1.Height;
				byte[] buf1 = new byte[length1];
				for (int y=0;y<data1.Height;y++)
					Marshal.Copy(new IntPtr(scan01.ToInt64() + (long)y * data1.Stride),buf1,y * row1,row1);
				img.UnlockBits(data1);

				BitmapData data2 = bmp.LockBits(new Rectangle(0,0,bmp.Width,bmp.Height),
					ImageLockMode.ReadOnly,
					PixelFormat.Format24bppRgb);
				IntPtr scan02 = data2.Scan0;
				int row2 = data2.Width * 3;
				int length2 = row2 * data2.Height;
				byte[] buf2 = new byte[length2];
				for (int y=0;y<data2.Height;y++)
					Marshal.Copy(new IntPtr(scan02.ToInt64() + (long)y * data2.Stride),buf2,y * row2,row2);
				bmp.UnlockBits(data2);

				if (length1 != length2)
				{
					return true;
				}
				else
				{
					for (int i=0;i<length1;i++)
					{
						if (buf1[i] != buf2[i])
						{
							return true;
						}
					}
					return false;
				}			
			}
			return true;
		}

		public void Draw(Graphics g)//绘制背景
		{
			if (_bVisible == false)
				return;
			if (_bkType == BKType.Color)
			{
				// The transparent background colour means only the hatch lines are painted,
				// leaving what is beneath visible between them.
				HatchBrush br = new HatchBrush(this._hsStyle,this._cForeColor,Color.Transparent);
				g.FillRectangle(br,new RectangleF(_pfLocation,_sfSize));
			}
			else
			{
				// The tile is built by scaling the 16x8-pixel area at the image's top-left down
				// into a 5x3 bitmap, which the TextureBrush then repeats across the bounds.
				Bitmap bmp = new Bitmap(5,3);
				Graphics graphics = Graphics.FromImage(bmp);
				graphics.DrawImage(_bmpImage,new Rectangle(0,0,5,3),
					new RectangleF(0,0,16,8),GraphicsUnit.Pixel);
				graphics.Dispose();
				TextureBrush br = new TextureBrush(bmp, WrapMode.Tile);//平铺
				g.FillRectangle(br,new RectangleF(_pfLocation,_sfSize));
				br.Dispose();
				bmp.Dispose();
			}
		}

		public void DrawPrint(Graphics g,Point ptOffset,PrintSetup.PTDatas _ptsetup)
		{
			if (_bVisible == false)
				return;
			if (_bkType == BKType.Color)
			{
				HatchBrush br = new HatchBrush(this._hsStyle,this._cForeColor,Color.Transparent);
				g.FillRectangle(br,new RectangleF(_pfLocation,_sfSize));
			}
			else
			{
				// The caller's state is saved and replaced by an identity transform and page scale
				// 1, so the fill is placed in device units. Bounds are multiplied by Page_Scale
				// and shifted by -ptOffset times Page_Scale: with Page_Scale 2, ptOffset (10,0)
				// and X 30, the fill starts at X 40.
				GraphicsState gs = g.Save();
				Matrix mtrx = new Matrix();
				mtrx.Scale(1, 1);
				g.Transform = mtrx;
				g.PageScale = 1;
				g.TranslateTransform(-ptOffset.X * _ptsetup.Page_Scale,-ptOffset.Y * _ptsetup.Page_Scale);
				// Unlike Draw, the whole image is tiled at its own size; g.Restore brings back the
				// caller's transform and page scale.
				TextureBrush br = new TextureBrush(_bmpImage, WrapMode.Tile);
				g.FillRectangle(br,new RectangleF(_pfLocation.X  * _ptsetup.Page_Scale, _pfLocation.Y * _ptsetup.Page_Scale, 
					_sfSize.Width * _ptsetup.Page_Scale, _sfSize.Height * _ptsetup.Page_Scale));
				g.Restore(gs);
			}
		}
	}
}
