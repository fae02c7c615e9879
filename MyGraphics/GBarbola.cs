using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
	/// <summary>
	/// A picture placed on the page. It is sized, moved and hit-tested like a sign (GSigns); in
	/// place of the sign's outline it draws its Image stretched into Location and Size.
	/// </summary>
	[Serializable]
	public class GBarbola : GSigns
	{
		protected Image _image = null;

		public GBarbola()
		{
			_nID = ObjectIDs.Barbola;
		}

		/// <summary>
		/// The picture itself; Size is the size it is drawn at.
		/// </summary>
		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
			}
		}

		protected void CopyTo(GBarbola item)
		{
			item._image      = _image;
			item._pfLocation = _pfLocation;
			item._sfSize     = _sfSize;
			item._foreColor  = _foreColor;
		}

		public override GBase Copy()
		{
			GBarbola item = new GBarbola();
			CopyTo(item);
			return item;
		}

		/// <summary>
		/// Like GSigns, only location and size are compared.
		/// </summary>
		public bool MyEquals(GBarbola item, GBarbola item_b)
		{
			return item.Location == item_b.Location && item.Size == item_b.Size;
		}

		public override void Draw(Rectangle Rect, Graphics g)
		{
			if (_image != null)
			{
				g.DrawImage(_image, new RectangleF(_pfLocation, _sfSize));
			}
			if (IsSelected)
			{
				ShowSelectedPoint(g);
			}
		}

		/// <summary>
		/// The picture is serialized with the object, so there is no outline to rebuild.
		/// </summary>
		public override void OnReload()
		{
		}

		public override GraphicsPath GetGraphicsPath()
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(new RectangleF(_pfLocation, _sfSize));
			return path;
		}
	}
}
