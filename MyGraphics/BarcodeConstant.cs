using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace MyGraphics
{
	/// <summary>
	/// The count passed is the collection's size after the change.
	/// </summary>
	public delegate void CollectionChangedCallBackHandler(int count);
	public delegate void FontCallBackHandler(TFont tf);
	public delegate void ScrollHandler(Point pt);
	public delegate void SelectionChangedCallBackHandler(List<TFont> ls);
	[Serializable]
	public enum FrameType
	{
		Common,
		NarrowVeins,
		WideVeins,
		SpecailVeins,
		// Frame kinds frmMain.MouseDown.cs tests for (frames that fit themselves); no frame is made with them.
		AUTOZOOM,
		AUTOFITCOMPLETE
	}
	/// <summary>
	/// Bit of SetCutCopyPasteState's mask that touches only the paste commands.
	/// </summary>
	public enum CopyCutEnum
	{
		INS = 0x04
	}
	/// <summary>
	/// The model's own hit-test codes (not the Win32 WM_NCHITTEST values): -1 nothing, 0 the body,
	/// 1 to 4 the corners from top-left clockwise, 5 to 8 the edges top, right, bottom, left.
	/// </summary>
	public enum HTFLAG
	{
		HTNONE = -1,
		HTCAPTION = 0,
		HTTOPLEFT = 1,
		HTTOPRIGHT = 2,
		HTBOTTOMRIGHT = 3,
		HTBOTTOMLEFT = 4,
		HTTOP = 5,
		HTRIGHT = 6,
		HTBOTTOM = 7,
		HTLEFT = 8
	}
	public class DrawModes
	{
		/// <summary>
		/// The same codes as HTFLAG.
		/// </summary>
		public enum HitTestLocations
		{
			None = -1,
			Move = 0,
			TopLeft = 1,
			TopRight = 2,
			BottomRight = 3,
			BottomLeft = 4,
			Top = 5,
			Right = 6,
			Bottom = 7,
			Left = 8
		}
	}
	public enum JobRecordTypes
	{
		AddChar,
		AddCharWithDelete,
		BackSpace,
		Delete,
		DeleteRange,
		UnionParagraphs,
		SplitParagraph,
		Cut,
		Paste,
		Move,
		SetFont,
		SetRowSpacing
	}
	public struct LineProperties
	{
		public bool _bHasLine;
		public Color _clrLine;
		public DashStyle _dashStyle;
		public float _fWidth;
		public int _nCompoundArrayIndex;
		public bool _bHasCap;
		public LineCap _startCap;
		public SizeF _scaleStartCap;
		public LineCap _endCap;
		public SizeF _scaleEndCap;
	}
	public enum MouseEventType
	{
		MouseDown,
		MouseMove,
		MouseUp,
		MouseDoubleClick
	}
	/// <summary>
	/// Values run by position from GBase = 0 to DbBarcode = 22. Serialized objects store these
	/// numbers, so add new kinds only at the end.
	/// </summary>
	[Serializable]
	public enum ObjectIDs
	{
		GBase,
		Line,
		Text,
		BarCode,
		PageFrame,
		SerialNumber,
		DateTime,
		Rectangle,
		Ellipse,
		Table,
		Image,
		Barbola,
		Portrait,
		Signs,
		Calendar,
		MakePicture,
		FlowText,
		FreeLine,
		Polygon,
		Barbolas,
		Word,
		DbText,
		DbBarcode,
		// Other names the editor's files give these kinds (aliases, no new values).
		TEXT = Text, objTEXT = Text, GText = Text, GTEXT = Text, goTextObj = Text, Element_String = Text,
		ID__TEXT = Text, ID_Text = Text, OT_TEXT = Text, GFormula = Text, SealTextObject = Text, SN = Text,
		LINE = Line, GLINE = Line, GLine = Line, XLINE = Line, objVLINE = Line,
		RECTANGLE = Rectangle, GRectangle = Rectangle, Rectangel = Rectangle, SQUARE = Rectangle,
		ELLIPSE = Ellipse, GEllipse = Ellipse, CIRCLE = Ellipse, ARC = Ellipse,
		FREELINE = FreeLine, GFreeLine = FreeLine, Freehand = FreeLine, Wave = FreeLine,
		POLYGON = Polygon, GPolygon = Polygon, LightDot = Polygon,
		BARCODE = BarCode, Scan = BarCode,
		PAGEFRAME = PageFrame, GPAGEFRAME = PageFrame, Frame = PageFrame,
		Picture = Image, PICTURE = Image, IMAGE = Image, GIMAGE = Image, GImage = Image, ImageSPText = Image, GSHEIN = Image,
		BARBOLA = Barbola, GBARBOLA = Barbola,
		BARBOLAS = Barbolas, GBarbolas = Barbolas, GPICBARBOLAS = Barbolas, FontSpark = Barbolas, GGAGE = Barbolas,
		PORTRAIT = Portrait, GPORTRAIT = Portrait,
		SIGN = Signs, SIGNS = Signs, Sign = Signs, GSign = Signs, GSIGN = Signs, GSIGNS = Signs, Icon = Signs, Page = Signs, GROUP = Signs,
		FLOWTEXT = FlowText, FontTrill = FlowText,
		TABLE = Table,
		GDBContext = DbText,
		goRowObj = DateTime
	}
	public enum PathTextAlign
	{
		Left,
		Middle,
		Right,
		Average
	}
	public enum PathTextLineAlign
	{
		Top,
		Middle,
		Bottom,
		Center = Middle
	}
	public enum PathType
	{
		Line,
		PolyLine,
		Curve,
		Rectangle,
		Arc,
		Circle
	}
	[Serializable]
	public enum PortraitStyle
	{
		Average,
		Narrow,
		Wide,
		Child,
		SmallEyespace,
		LargeEyespace
	}
	public struct SizeProperties
	{
		public bool _bHasSize;
		public SizeF _sfSize;
		public bool _bHasAngle;
		/// <summary>
		/// Despite the b prefix this is a float, not a flag.
		/// </summary>
		public float _bAngle;
		public bool _bHasZoom;
		public float _fZoomWidth;
		public float _fZoomHeight;
	}
	public enum SymbolDirection
	{
		Auto,
		Top,
		Left,
		Bottom,
		Right
	}
	public enum TextAlign
	{
		Left,
		Center,
		Right,
		Decentralization,
		None,
		// Other names the editor's files give these alignments (aliases, no new values).
		LEFT = Left, left = Left, TextAlignLeft = Left, goAlignLeft = Left, LeftAlign = Left, TA_LEFT = Left,
		NORMAL = Left, Vertical = Left, PrintPositive = Left,
		CENTER = Center, center = Center, TextAlignCenter = Center, goAlignCenter = Center, CenterAlign = Center,
		MIDDLE = Center, Middle = Center, Horizon = Center, Horizonal = Center,
		RIGHT = Right, TA_RIGHT = Right
	}
	public enum TextEffect
	{
		None,
		Shadow,
		Bound,
		Outline,
		Horizontal,
		Surround
	}
	public enum TextJobModes
	{
		SelectingChar,
		SelectingRow,
		MovingSelection,
		None
	}
	/// <summary>
	/// Both counts are passed together so undo and redo controls can update in one call.
	/// </summary>
	public delegate void UndoRedoCallBackHandler(int nUndo, int nRedo);
	public enum UpdatingMode
	{
		None,
		Normal,
		Paragraph,
		Row,
		Selection,
		Range,
		Clip
	}
	/// <summary>
	/// Values are stored by position, so reordering members changes how saved data reads back.
	/// </summary>
	[Serializable]
	public enum VerticalTextType
	{
		Escapement900_Orientation900,
		Escapement2700_Orientation2700,
		Escapement2700_Orientation0,
		Escapement0_Orientation0,
		Escapement900_0rientation2700,
		HTOVRotate = Escapement900_0rientation2700,
		// Other names the editor's files give these types (aliases, no new values): horizontal text
		// keeps the default type, vertical text from the toolbar takes the default vertical type,
		// Chinese vertical text stands its characters upright.
		HORIZONTAL_TEXT = Escapement2700_Orientation2700, NonVertical = Escapement2700_Orientation2700,
		Default = Escapement2700_Orientation2700, VTT_SCANLINE_4 = Escapement2700_Orientation2700,
		VERTICAL_TEXT_RIGHT2LEFT = Escapement2700_Orientation2700,
		VerticalChinese = Escapement2700_Orientation0
	}
}
