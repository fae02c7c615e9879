using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
	/// <summary>
	/// The blinking text caret, drawn on the panel after the panel has painted. Position and size
	/// are in the panel's zoomed page coordinates; the panel's scroll offset is added when drawing.
	/// Like the system caret there is one caret at a time: the caret last placed or shown is the
	/// one drawn, so a trial copy of a text cannot leave a second caret on the panel.
	/// </summary>
	public class CaretManager
	{
		private static CaretManager _cmActive = null;
		private static Timer _tmBlink = null;

		private Panel _pnlParent;
		private Point _ptPosition = Point.Empty;
		private Size _szCaret = new Size(1, 1);
		private bool _bVisible = false;
		private bool _bItalic = false;
		private bool _bVerticalText = false;
		private VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;
		private bool _bBlinkOn = true;

		public CaretManager(Panel parent)
		{
			_pnlParent = parent;
		}

		public Size CaretSize
		{
			get
			{
				return _szCaret;
			}
			set
			{
				Invalidate();
				_szCaret = value;
				Invalidate();
			}
		}

		public Point Position
		{
			get
			{
				return _ptPosition;
			}
		}

		public bool Visible
		{
			get
			{
				return _bVisible;
			}
		}

		public bool Italic
		{
			set
			{
				_bItalic = value;
			}
		}

		public bool VerticalText
		{
			set
			{
				_bVerticalText = value;
			}
		}

		public VerticalTextType VerticalType
		{
			set
			{
				_verticalType = value;
			}
		}

		public void SetCaret(Point pt, Size size)
		{
			Invalidate();
			_ptPosition = pt;
			_szCaret = size;
			Activate();
			_bBlinkOn = true;
			Invalidate();
		}

		public void ShowCaret()
		{
			_bVisible = true;
			Activate();
			_bBlinkOn = true;
			Invalidate();
		}

		public void HideCaret()
		{
			_bVisible = false;
			Invalidate();
		}

		/// <summary>
		/// Makes this the caret that is drawn, and moves the paint handler to its panel.
		/// </summary>
		private void Activate()
		{
			if (_cmActive == this || _pnlParent == null)
			{
				return;
			}
			if (_cmActive != null)
			{
				_cmActive.Invalidate();
				_cmActive._pnlParent.Paint -= _cmActive.Parent_Paint;
			}
			_cmActive = this;
			_pnlParent.Paint += Parent_Paint;
			if (_tmBlink == null)
			{
				_tmBlink = new Timer();
				_tmBlink.Interval = 530;
				_tmBlink.Tick += Blink_Tick;
				_tmBlink.Start();
			}
		}

		private static void Blink_Tick(object sender, EventArgs e)
		{
			if (_cmActive != null && _cmActive._bVisible)
			{
				_cmActive._bBlinkOn = !_cmActive._bBlinkOn;
				_cmActive.Invalidate();
			}
		}

		/// <summary>
		/// The four corners of the caret in client coordinates. An italic caret leans like italic
		/// glyphs (21 degrees, the angle GText uses for italic): a tall caret leans right at the
		/// top, and a wide caret of vertical text leans along the text's direction.
		/// </summary>
		private Point[] GetOutline()
		{
			Point pt = _ptPosition;
			if (_pnlParent != null)
			{
				pt.Offset(_pnlParent.AutoScrollPosition);
			}
			int w = Math.Max(1, _szCaret.Width);
			int h = Math.Max(1, _szCaret.Height);
			Point[] pts = new Point[] { pt, new Point(pt.X + w, pt.Y), new Point(pt.X + w, pt.Y + h), new Point(pt.X, pt.Y + h) };
			if (_bItalic)
			{
				double dTan = Math.Tan(21 / 180.0 * Math.PI);
				if (!_bVerticalText || h >= w)
				{
					int nLean = (int)(h * dTan + 0.5);
					pts[0].X += nLean;
					pts[1].X += nLean;
				}
				else if (_verticalType == VerticalTextType.Escapement900_Orientation900)
				{
					int nLean = (int)(w * dTan + 0.5);
					pts[0].Y -= nLean;
					pts[3].Y -= nLean;
				}
				else
				{
					int nLean = (int)(w * dTan + 0.5);
					pts[1].Y += nLean;
					pts[2].Y += nLean;
				}
			}
			return pts;
		}

		private void Invalidate()
		{
			if (_pnlParent == null || _cmActive != this || _pnlParent.IsDisposed)
			{
				return;
			}
			Point[] pts = GetOutline();
			Rectangle rt = Rectangle.FromLTRB(
				Math.Min(Math.Min(pts[0].X, pts[1].X), Math.Min(pts[2].X, pts[3].X)),
				Math.Min(Math.Min(pts[0].Y, pts[1].Y), Math.Min(pts[2].Y, pts[3].Y)),
				Math.Max(Math.Max(pts[0].X, pts[1].X), Math.Max(pts[2].X, pts[3].X)),
				Math.Max(Math.Max(pts[0].Y, pts[1].Y), Math.Max(pts[2].Y, pts[3].Y)));
			rt.Inflate(1, 1);
			_pnlParent.Invalidate(rt);
		}

		private void Parent_Paint(object sender, PaintEventArgs e)
		{
			if (_cmActive != this || !_bVisible || !_bBlinkOn)
			{
				return;
			}
			e.Graphics.FillPolygon(Brushes.Black, GetOutline());
		}
	}
}
