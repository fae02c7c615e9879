using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MyGraphics
{
	/// <summary>
	/// The gdi32, user32 and kernel32 calls the editor makes, with their constants, enums and
	/// structs, and the few managed helpers built on them. Under Mono the three libraries are
	/// mapped (App.config, dllmap) to the stand-in built from stubs/winapi.
	/// </summary>
	public static partial class WndAPI
	{
		#region Constants
		// SetROP2 drawing modes.
		public const int R2_NOTXORPEN = 10;
		public const int R2_COPYPEN = 13;

		// SetBkMode background mode.
		public const int TRANSPARENT = 1;

		// Pen styles.
		public const int PS_SOLID = 0;
		public const int PS_DOT = 2;
		public const int PS_NULL = 5;

		// LOGBRUSH styles.
		public const int BS_SOLID = 0;
		public const int BS_NULL = 1;
		public const int BS_HATCHED = 2;

		// GetPath point types.
		public const byte PT_CLOSEFIGURE = 1;
		public const byte PT_LINETO = 2;
		public const byte PT_BEZIERTO = 4;
		public const byte PT_MOVETO = 6;

		public const int INVALID_HANDLE_VALUE = -1;

		// IME composition window placed at a point.
		public const uint CFS_POINT = 2;

		/// <summary>
		/// Page units per millimetre: the page setup converts at 4 points per millimetre, and at
		/// zoom 1 one point is one pixel.
		/// </summary>
		public const float POINTTOPIXEL = 4f;
		#endregion

		#region Enums
		/// <summary>
		/// GDI hatch styles. The editor names them two ways; both names carry the GDI value, and
		/// HS_SOLIDCLEAR is the old wingdi HS_SOLIDCLR.
		/// </summary>
		public enum HatchStyles
		{
			HS_HORIZONTAL = 0,
			HS_VERTICAL = 1,
			HS_FDIAGONAL = 2,
			HS_BDIAGONAL = 3,
			HS_CROSS = 4,
			HS_DIAGCROSS = 5,
			HS_SOLIDCLEAR = 6,
			Horizontal = HS_HORIZONTAL,
			Vertical = HS_VERTICAL,
			ForwardDiagonal = HS_FDIAGONAL,
			BackwardDiagonal = HS_BDIAGONAL,
			Cross = HS_CROSS,
			DiagonalCross = HS_DIAGCROSS
		}

		public enum MappingModes
		{
			MM_TEXT = 1,
			MM_LOMETRIC = 2,
			MM_HIMETRIC = 3,
			MM_LOENGLISH = 4,
			MM_HIENGLISH = 5,
			MM_TWIPS = 6,
			MM_ISOTROPIC = 7,
			MM_ANISOTROPIC = 8
		}

		public enum PenStyle
		{
			PS_SOLID = 0,
			PS_DOT = 2,
			PS_NULL = 5
		}

		public enum DrawMode
		{
			R2_NOTXORPEN = 10,
			R2_COPYPEN = 13
		}

		public enum R2_XORPEN
		{
			R2_NOTXORPEN = 10
		}

		public enum BkMode
		{
			TRANSPARENT = 1,
			Transparent = 1
		}

		[Flags]
		public enum DrawTextFormatFlags
		{
			DT_CENTER = 0x1,
			DT_VCENTER = 0x4,
			DT_SINGLELINE = 0x20,
			DT_NOPREFIX = 0x800
		}
		#endregion

		#region Structs
		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;

			public Point ToPoint()
			{
				return new Point(x, y);
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int cx;
			public int cy;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct LOGBRUSH
		{
			public int lbStyle;
			public int lbColor;
			public int lbHatch;
		}
		#endregion

		#region gdi32
		[DllImport("gdi32.dll")]
		public static extern bool MoveToEx(IntPtr hdc, int x, int y, int lpPoint);
		[DllImport("gdi32.dll")]
		public static extern bool LineTo(IntPtr hdc, int x, int y);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
		[DllImport("gdi32.dll")]
		public static extern int SetROP2(IntPtr hdc, int fnDrawMode);
		[DllImport("gdi32.dll")]
		public static extern int SetBkMode(IntPtr hdc, int iBkMode);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, int crColor);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor);
		/// <summary>
		/// ExtCreatePen: a geometric pen from a LOGBRUSH, with optional custom dash lengths.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint = "ExtCreatePen")]
		public static extern IntPtr CreatePen(int dwPenStyle, int dwWidth, ref LOGBRUSH lplb, int dwStyleCount, int[] lpStyle);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateBrushIndirect(ref LOGBRUSH lplb);
		[DllImport("gdi32.dll")]
		public static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
		[DllImport("gdi32.dll")]
		public static extern bool Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int crColor);
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight,
			uint fdwItalic, uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet, uint fdwOutputPrecision,
			uint fdwClipPrecision, uint fdwQuality, uint fdwPitchAndFamily, string lpszFace);

		[DllImport("gdi32.dll")]
		public static extern bool BeginPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool EndPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool FlattenPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool WidenPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool StrokePath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool FillPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool StrokeAndFillPath(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool CloseFigure(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern bool SelectClipPath(IntPtr hdc, int iMode);
		[DllImport("gdi32.dll")]
		public static extern unsafe int GetPath(IntPtr hdc, POINT* lpPoints, byte* lpTypes, int nSize);
		[DllImport("gdi32.dll")]
		public static extern unsafe bool PolyBezierTo(IntPtr hdc, POINT* lppt, int cCount);

		[DllImport("gdi32.dll")]
		public static extern int SetMapMode(IntPtr hdc, int fnMapMode);
		[DllImport("gdi32.dll")]
		public static extern bool SetWindowOrgEx(IntPtr hdc, int X, int Y, ref POINT lpPoint);
		[DllImport("gdi32.dll")]
		public static extern bool GetWindowOrgEx(IntPtr hdc, ref POINT lpPoint);
		[DllImport("gdi32.dll")]
		public static extern bool SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent, ref SIZE lpSize);
		[DllImport("gdi32.dll")]
		public static extern bool SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent, ref SIZE lpSize);
		#endregion

		#region user32, kernel32
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("user32.dll")]
		public static extern short GetKeyState(int nVirtKey);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int DrawText(IntPtr hdc, string lpString, int nCount, ref RECT lpRect, int uFormat);

		[DllImport("kernel32.dll")]
		public static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
		#endregion

		#region Helpers
		public static int RGB(int r, int g, int b)
		{
			return (r & 0xFF) | ((g & 0xFF) << 8) | ((b & 0xFF) << 16);
		}

		public static double GetDistance(Point pt1, Point pt2)
		{
			int dx = pt2.X - pt1.X;
			int dy = pt2.Y - pt1.Y;
			return Math.Sqrt((double)dx * dx + (double)dy * dy);
		}

		/// <summary>
		/// The rectangle spanned by two opposite corners given in any order.
		/// </summary>
		public static RectangleF RectAny(Point pt1, Point pt2)
		{
			return RectangleF.FromLTRB(Math.Min(pt1.X, pt2.X), Math.Min(pt1.Y, pt2.Y),
				Math.Max(pt1.X, pt2.X), Math.Max(pt1.Y, pt2.Y));
		}

		/// <summary>
		/// Rubber-band outline of the rectangle between two corners: a black pen of the given width
		/// in R2_NOTXORPEN mode, so drawing it a second time erases it.
		/// </summary>
		public static void Rectangle32(Graphics g, Point pt1, Point pt2, int width)
		{
			DrawPreview(g, pt1, pt2, width, false);
		}

		public static void Rectangle32(Graphics g, PointF pt1, PointF pt2, int width)
		{
			DrawPreview(g, Point.Round(pt1), Point.Round(pt2), width, false);
		}

		/// <summary>
		/// Rubber-band outline of the ellipse inside two corners, drawn like Rectangle32.
		/// </summary>
		public static void Ellipse32(Graphics g, Point pt1, Point pt2, int width)
		{
			DrawPreview(g, pt1, pt2, width, true);
		}

		public static void Ellipse32(Graphics g, PointF pt1, PointF pt2, int width)
		{
			DrawPreview(g, Point.Round(pt1), Point.Round(pt2), width, true);
		}

		private static void DrawPreview(Graphics g, Point pt1, Point pt2, int width, bool bEllipse)
		{
			LOGBRUSH lb = new LOGBRUSH();
			lb.lbStyle = BS_NULL;
			IntPtr hdc = g.GetHdc();
			IntPtr hPen = CreatePen(PS_SOLID, width, RGB(0, 0, 0));
			IntPtr hBrush = CreateBrushIndirect(ref lb);
			IntPtr hOldPen = SelectObject(hdc, hPen);
			IntPtr hOldBrush = SelectObject(hdc, hBrush);
			int nOldRop = SetROP2(hdc, R2_NOTXORPEN);
			int nOldBkMode = SetBkMode(hdc, TRANSPARENT);
			if (bEllipse)
				Ellipse(hdc, pt1.X, pt1.Y, pt2.X, pt2.Y);
			else
				Rectangle(hdc, pt1.X, pt1.Y, pt2.X, pt2.Y);
			SetBkMode(hdc, nOldBkMode);
			SetROP2(hdc, nOldRop);
			SelectObject(hdc, hOldBrush);
			SelectObject(hdc, hOldPen);
			g.ReleaseHdc(hdc);
			DeleteObject(hBrush);
			DeleteObject(hPen);
		}
		#endregion
	}
}
