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
		SpecailVeins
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
		DbBarcode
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
		Bottom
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
		Decentralization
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
		Escapement900_0rientation2700
	}
}
