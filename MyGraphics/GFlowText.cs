/*
 * Lays a string of glyph outlines along a flow path (line, polyline, Bezier curve, rectangle, arc
 * or ellipse) and paints it with an optional path stroke and a shadow, outline or bound effect.
 * Setters drive a rebuild chain whose order matters: InitFontSizeScale resets one size factor per
 * path point, MakeSymbolPathes makes origin-based glyph outlines, MakeSymbolMatrix places clones
 * along the path and sets the padded bound and Size, and MakeControlPoints lays out the editing
 * handles. Draw maps that bound onto Location and Size, or in design mode shows path coordinates
 * where the mouse handlers edit the path, box, angles and size factors. OnReload rebuilds every
 * NonSerialized cache after loading.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SPDATA;

namespace MyGraphics
{
	/// <summary>
	/// 实现图片文字, 绑定在图形上
	/// </summary>
	[Serializable()]
	public class GFlowText : GBase
	{
		#region var defination
		/// <summary>
		/// 位置判断精度
		/// </summary>
		private const double _dPrecision = 2;
		/// <summary>
		/// 设计状态
		/// </summary>
		bool _bDesignMode = false;
		/// <summary>
		/// 路径类型
		/// </summary>
		PathType _ptPathType;
		/// <summary>
		/// 路径线型
		/// </summary>
		DashStyle _dsPathStyle;
		/// <summary>
		/// 字体名称
		/// </summary>
		string _strFontName = "黑体";
		/// <summary>
		/// 字体风格
		/// </summary>
		FontStyle _fsFontStyle;
		/// <summary>
		/// 字符方向
		/// </summary>
		SymbolDirection _sbSymbolDirect;
		/// <summary>
		/// 文字排列方式
		/// </summary>
		PathTextAlign _aAlign;
		/// <summary>
		/// 文本上下关系
		/// </summary>
		PathTextLineAlign _laLineAlign;
		/// <summary>
		/// 字体大小
		/// </summary>
		float _fFontSize = 9;
		/// <summary>
		/// 中心偏移
		/// </summary>
		float _fOffset = 0;
		/// <summary>
		/// 开始位置
		/// </summary>
		float _fStartPos = 0;
		/// <summary>
		/// 结束位置
		/// </summary>
		float _fEndPos = 1;
		/// <summary>
		/// 是否反向
		/// </summary>
		bool _bTextReverse = false;
		/// <summary>
		/// 文字内容
		/// </summary>
		string _strText = "";
		/// <summary>
		/// 是否显示线条自身
		/// </summary>
		bool _bShowPath = false;
		/// <summary>
		/// 特殊效果
		/// </summary>
		TextEffect _teTextEffect;
		/// <summary>
		/// 字符间隔
		/// </summary>
		int _nCharacterInterval = 2;
		/// <summary>
		/// 流动变形线条
		/// </summary>
		MyGraphicsPath2 _mgpFlowPath = new MyGraphicsPath2();
		/// <summary>
		/// 流动圆半径角度横向起始
		/// </summary>
		float _fAngleStart = 0f;
		/// <summary>
		/// 流动圆弧扫过角度
		/// </summary>
		float _fAngleSweep;
		/// <summary>
		/// Location
		/// </summary>
		PointF _pfLocation = PointF.Empty;
		/// <summary>
		/// Size
		/// </summary>
		SizeF _sfSize = SizeF.Empty;
		/// <summary>
		/// Path color
		/// </summary>
		Color _clrPathColor = Color.Black;
		/// <summary>
		/// Path width
		/// </summary>
		float _fPathWidth = 1;
		/// <summary>
		/// 文字描边色
		/// </summary>
		Color _clrTextOutLineColor = Color.Black;
		/// <summary>
		/// 文字描边宽度
		/// </summary>
		float _fTextOutLineWidth = 1;
		/// <summary>
		/// 文字填充色
		/// </summary>
		Color _clrTextFillColor = Color.Black;
		/// <summary>
		/// FontSize Handle
		/// </summary>
		[NonSerialized()]
		List<RectangleF> _lsFontSizeHandle = new List<RectangleF>();
		/// <summary>
		/// 有效显示区
		/// </summary>
		RectangleF _rfValidBoundF = RectangleF.Empty;
		/// <summary>
		/// Symbol Pathes before transform
		/// </summary>
		[NonSerialized()]
		List<GraphicsPath> _lsSymbolPathes = new List<GraphicsPath>();
		/// <summary>
		/// Symbol Pathes after transform
		/// </summary>
		[NonSerialized()]
		List<GraphicsPath> _lsDrawSymbolPathes = new List<GraphicsPath>();
		/// <summary>
		/// Symbol Character Type (0: Space, 1: Symbol, 2: Chinese Space)
		/// </summary>
		[NonSerialized()]
		List<byte> _lsSymbolTypes = new List<byte>();
		/// <summary>
		/// Symbol Matrix
		/// </summary>
		[NonSerialized()]
		List<Matrix> _lsSymbolMatrix = new List<Matrix>();
		/// <summary>
		/// Font Size Scale of Symbol
		/// </summary>
		List<float> _lsSymbolFontSizes = new List<float>();
		/// <summary>
		/// Control Points
		/// </summary>
		[NonSerialized()]
		List<PointF> _lsControlPoints = new List<PointF>();
		/// <summary>
		/// Out rectangle
		/// </summary>
		RectangleF _rfArcRectangle = RectangleF.Empty;
		/// <summary>
		/// Last mouse position in scrolled panel content coordinates. OnMouseMove subtracts it from
		/// the new position to get an incremental drag delta and then replaces it.
		/// </summary>
		[NonSerialized()]
		private Point _ptPrevious = Point.Empty;
		/// <summary>
		/// Index chosen by PointAt. For hit type 2 it is a font-size handle index. For Line,
		/// PolyLine and Curve control points it is a path point index. For Rectangle, Arc and
		/// Circle it is an _lsControlPoints index. It is -1 when no specific point is hit.
		/// </summary>
		[NonSerialized()]
		private int _nHitIndex = -1;
		/// <summary>
		/// Set by PointAt on mouse down. -1 means the press missed the object, so OnMouseMove
		/// ignores the drag.
		/// </summary>
		[NonSerialized()]
		private int _nHitType = -1;	// 0：块, 1：控制点, 2：大小
		/// <summary>
		/// When set, corner drags in MoveControlPoint first square the rectangle or ellipse box and
		/// then follow only the horizontal mouse delta.
		/// </summary>
		[NonSerialized()]
		bool _bLockAspectRatio = false;
		/// <summary>
		/// Drawing objects are not serialized, so the constructor, Copy and OnReload each recreate
		/// them from the stored colors, widths and font settings.
		/// </summary>
		[NonSerialized()]
		private SolidBrush _sbTextBrush;
		[NonSerialized()]
		private Pen _pTextOutlinePen;
		[NonSerialized()]
		private Pen _pPathPen;
		/// <summary>
		/// Cached font whose integer Height is the unit for glyph size, handle distances, space
		/// widths and the minimum sizes enforced while editing.
		/// </summary>
		[NonSerialized()]
		private Font _ftTextFont;
		#endregion
		#region Constructor
		public GFlowText()
		{
			// Sets up only the drawing objects. The glyph, placement and handle lists stay empty
			// until a setter such as Text or FlowPath runs RefreshAll.
			this._nID = ObjectIDs.FlowText;
			this._sbTextBrush = new SolidBrush(this._clrTextFillColor);
			// The outline pen starts with the fill color, the same color the TextFillColor setter
			// later writes to both brush and pen.
			this._pTextOutlinePen = new Pen(this._clrTextFillColor, this._fTextOutLineWidth);
			// Round joins keep sharp glyph corners from producing long miter spikes where the
			// outline stroke turns.
			this._pTextOutlinePen.LineJoin = LineJoin.Round;
			this._pTextOutlinePen.Alignment = PenAlignment.Outset;
			this._pPathPen = new Pen(this._clrPathColor, this._fPathWidth);
			this._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
		}
		#endregion
		#region Copy, Equal
		/// <summary>
		/// 拷贝对象
		/// </summary>
		/// <returns></returns>
		public override GBase Copy()
		{
			// Builds a fresh instance through the constructor, then copies settings field by
			// field. The cached lists are not copied; they are regenerated from the copied
			// settings further down.
			GFlowText gft = new GFlowText();
			gft._aAlign = this._aAlign;
			gft._bLockAspectRatio = this._bLockAspectRatio;
			gft._bShowPath = this._bShowPath;
			gft._bTextReverse = this._bTextReverse;
			gft._clrTextFillColor = this._clrTextFillColor;
			gft._clrTextOutLineColor = this._clrTextOutLineColor;
			gft._fAngleStart = this._fAngleStart;
			gft._fAngleSweep = this._fAngleSweep;
			gft._fEndPos = this._fEndPos;
			gft._fFontSize = this._fFontSize;
			gft._fOffset = this._fOffset;
			gft._fsFontStyle = this._fsFontStyle;
			gft._fStartPos = this._fStartPos;
			gft._fTextOutLineWidth = this._fTextOutLineWidth;
			gft._laLineAlign = this._laLineAlign;
			// The copy is given a new MyGraphicsPath2 built from this path's TranslatedPath, not
			// this instance's wrapper object. A later wrapper replacement on either instance
			// therefore does not reach the other.
			gft._mgpFlowPath = new MyGraphicsPath2(this._mgpFlowPath.TranslatedPath);
			gft._nCharacterInterval = this._nCharacterInterval;
			gft._pfLocation = this._pfLocation;
			gft._ptPathType = this._ptPathType;
			gft._rfArcRectangle = this._rfArcRectangle;
			gft._rfValidBoundF = this._rfValidBoundF;
			gft._sbSymbolDirect = this._sbSymbolDirect;
			gft._strFontName = this._strFontName;
			gft._strText = this._strText;
			gft._teTextEffect = this._teTextEffect;
			// Per-point size factors are plain floats, so AddRange gives the copy its own values.
			// They must still match the path's point count, because no InitFontSizeScale runs
			// here.
			gft._lsSymbolFontSizes.AddRange(this._lsSymbolFontSizes.ToArray());
			gft._dsPathStyle = this._dsPathStyle;
			gft._clrPathColor = this._clrPathColor;
			gft._fPathWidth = this._fPathWidth;
			// Pens, brush and font are created anew rather than shared, so changing colors or
			// widths on the copy leaves this instance untouched.
			gft._sbTextBrush = new SolidBrush(this._clrTextFillColor);
			gft._pTextOutlinePen = new Pen(this._clrTextFillColor, this._fTextOutLineWidth);
			gft._pTextOutlinePen.LineJoin = LineJoin.Round;
			gft._pTextOutlinePen.Alignment = PenAlignment.Outset;
			gft._pPathPen = new Pen(this._clrPathColor, this._fPathWidth);
			gft._pPathPen.DashStyle = this._dsPathStyle;
			gft._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
			// Rebuild order follows the data. Glyph outlines come first, then their placement,
			// which also computes the valid bound. Handles come last because they read the placed
			// path and the size factors.
			gft.MakeSymbolPathes();
			gft.MakeSymbolMatrix();
			gft.MakeControlPoints();
			// Size is assigned last because MakeSymbolMatrix ends in UpdateVailBound, which
			// overwrites Size with the bound's size. Setting it earlier would lose a size the
			// source had been resized to.
			gft._sfSize = this._sfSize;
			return gft;
		}
		/// <summary>
		/// 自定义的比较方法
		/// </summary>
		/// <param name="gft"></param>
		/// <param name="gft_b"></param>
		/// <returns></returns>
		public bool MyEquals(GFlowText gft, GFlowText gft_b)
		{
			// Compares the two given instances through their public properties and ignores this
			// instance; any difference among the listed values returns false. DesignMode,
			// LockAspectRatio and the per-point size factors are not part of the comparison.
			if(gft.ShowPath != gft_b.ShowPath ||
				gft.TextReverse != gft_b.TextReverse ||
				gft.TextFillColor != gft_b.TextFillColor ||
				gft.TextOutLineColor != gft_b.TextOutLineColor ||
				gft.PathColor != gft_b.PathColor ||
				gft.Align != gft_b.Align ||
				gft.AngleStart != gft_b.AngleStart ||
				gft.AngleSweep != gft_b.AngleSweep ||
				gft.EndPos != gft_b.EndPos ||
				gft.FontSize != gft_b.FontSize ||
				gft.Offset != gft_b.Offset ||
				gft.FontStyle != gft_b.FontStyle ||
				gft.StartPos != gft_b.StartPos ||
				gft.TextOutLineWidth != gft_b.TextOutLineWidth ||
				gft.LineAlign != gft_b.LineAlign ||
				gft.FlowPath != gft_b.FlowPath ||
				gft.CharacterInterval != gft_b.CharacterInterval ||
				gft.Location != gft_b.Location ||
				gft.PathType != gft_b.PathType ||
				gft.ArcRectangle != gft_b.ArcRectangle ||
				gft.ValidBoundF != gft_b.ValidBoundF ||
				gft.SymbolDirect != gft_b.SymbolDirect ||
				gft.FontName != gft_b.FontName ||
				gft.Text != gft_b.Text ||
				gft.TextEffect != gft_b.TextEffect ||
				gft.PathStyle != gft_b.PathStyle ||
				gft.PathWidth != gft_b.PathWidth ||
				gft.Size != gft_b.Size)
				return false;
			return true;
		}
		#endregion
		#region Props
		/// <summary>
		/// 设计模式
		/// </summary>
		public bool DesignMode
		{
			get { return _bDesignMode; }
			// Only changes how Draw maps coordinates and which overlays it paints; nothing is
			// rebuilt.
			set { _bDesignMode = value; }
		}
		/// <summary>
		/// 路径类型
		/// </summary>
		public PathType PathType
		{
			get { return _ptPathType; }
			set
			{
				// For Arc and Circle the path is regenerated from ArcRectangle and the angles and
				// assigned through FlowPath, which runs RefreshAll. For the other types only the
				// tag changes, so the current path must already have the matching shape.
				_ptPathType = value;

				if(_ptPathType == PathType.Arc)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(_rfArcRectangle, _fAngleStart, _fAngleSweep);
					this.FlowPath = new MyGraphicsPath2(gp);
				}
				else if(_ptPathType == PathType.Circle)
				{
					GraphicsPath gp = new GraphicsPath();
					// Circle ignores AngleSweep and always sweeps 360 degrees from AngleStart, so
					// AngleStart only decides where the text begins on the ellipse.
					gp.AddArc(_rfArcRectangle, _fAngleStart, 360);
					this.FlowPath = new MyGraphicsPath2(gp);
				}
			}
		}
		/// <summary>
		/// 路径线型
		/// </summary>
		public DashStyle PathStyle
		{
			get { return this._dsPathStyle; }
			set 
			{ 
				_dsPathStyle = value;
				// Dash style lives on the shared path pen, so no geometry needs rebuilding.
				this._pPathPen.DashStyle = _dsPathStyle;
			}
		}
		/// <summary>
		/// 字体名称
		/// </summary>
		public string FontName
		{
			get { return _strFontName; }
			set { 
				_strFontName = value;
				// Font objects cannot be changed in place, so a new one is made. RefreshAll
				// follows because outlines are generated at this font's Height and handles sit at
				// multiples of it. RefreshAll also resets every per-point size factor to 1.
				this._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
				this.RefreshAll();
			}
		}
		/// <summary>
		/// 字体风格
		/// </summary>
		public FontStyle FontStyle
		{
			get { return _fsFontStyle; }
			set { 
				_fsFontStyle = value;
				// Same rebuild as FontName, because the style changes outline shapes and widths
				// and therefore placement and bound.
				this._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
				this.RefreshAll();
			}
		}
		/// <summary>
		/// 字体大小
		/// </summary>
		public float FontSize
		{
			get { return _fFontSize; }
			set 
			{ 
				_fFontSize = value;
				// Font.Height grows with the point size. Every derived length therefore changes
				// (glyph size, space width, handle distance, minimum edit size), and the whole
				// chain reruns.
				this._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
				this.RefreshAll();
			}
		}
		/// <summary>
		/// 文字内容
		/// </summary>
		public string Text
		{
			get { return _strText; }
			set 
			{ 
				// Any text change rebuilds all derived lists. Through InitFontSizeScale it also
				// resets size factors set by dragging handles back to 1.
				_strText = value;
				this.RefreshAll();
			}
		}
		/// <summary>
		/// 字符间隔
		/// </summary>
		public int CharacterInterval
		{
			get { return _nCharacterInterval; }
			set 
			{ 
				// Spacing affects only placement, so outlines are kept and only MakeSymbolMatrix
				// reruns, which also refreshes the bound and Size.
				_nCharacterInterval = value;
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 流动变形线条
		/// </summary>
		public MyGraphicsPath2 FlowPath
		{
			get { return _mgpFlowPath; }
			set 
			{ 
				// Replacing the path resizes the size factor list to the new point count before
				// placement. Without that, CalculateFontScaleByDistance would index factors sized
				// for the old path.
				_mgpFlowPath = value;
				this.RefreshAll();
			}
		}
		/// <summary>
		/// 字符方向
		/// </summary>
		public SymbolDirection SymbolDirect
		{
			get { return _sbSymbolDirect; }
			set 
			{ 
				// Direction changes only the rotation applied to each glyph, so placement is
				// redone without regenerating outlines.
				_sbSymbolDirect = value;
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 文字排列方式
		/// </summary>
		public PathTextAlign Align
		{
			get { return _aAlign; }
			set
			{
				// Alignment only changes the starting distance or the spacing along the path, so
				// only placement reruns.
				_aAlign = value;
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 文本上下关系
		/// </summary>
		public PathTextLineAlign LineAlign
		{
			get { return _laLineAlign; }
			set
			{
				// Line alignment shifts glyphs only in the mode where glyphs follow the path
				// tangent; the fixed directions center each glyph instead.
				_laLineAlign = value;
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 中心偏移
		/// </summary>
		public float Offset
		{
			get { return _fOffset; }
			set 
			{ 
				// The offset is applied inside each glyph's transform after rotation and scaling.
				// It therefore moves glyphs off the path in their own up direction and grows with
				// the local size factor.
				_fOffset = value;
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 开始位置
		/// </summary>
		public float StartPos
		{
			get { return _fStartPos; }
			set
			{
				_fStartPos = value;

				// StartPos and EndPos are fractions of the path length. A start beyond the end is
				// pulled back to 0.1 before the end, but not below 0. With EndPos 0.5, setting 0.8
				// stores 0.4; with EndPos 0.05 it stores 0. Equal values are left alone.
				if (_fStartPos > _fEndPos)
				{
					_fStartPos = Math.Max(_fEndPos - 0.1f, 0f);
				}

				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 结束位置
		/// </summary>
		public float EndPos
		{
			get { return _fEndPos; }
			set 
			{ 
				_fEndPos = value;

				// An end at or before the start is pushed 0.1 past the start, capped at 1. With
				// StartPos 0.95, setting 0.9 stores 1.0, so the two can end up only 0.05 apart.
				if (_fEndPos <= _fStartPos)
				{
					_fEndPos = Math.Min(_fStartPos + 0.1f, 1f);
				}

				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// 是否反向
		/// </summary>
		public bool TextReverse
		{
			get { return _bTextReverse; }
			set 
			{ 
				// Reversal changes the order of the outline list itself, so outlines are
				// regenerated before placement.
				_bTextReverse = value;
				this.MakeSymbolPathes();
				this.MakeSymbolMatrix();
			}
		}
		/// <summary>
		/// Location
		/// </summary>
		public PointF Location
		{
			get { return _pfLocation; }
			// Location only moves where Draw, selection handles and hit testing put the object;
			// path coordinates and the bound are unchanged.
			set { this._pfLocation = value; }
		}
		/// <summary>
		/// X
		/// </summary>
		public float X
		{
			get { return _pfLocation.X; }
			set { _pfLocation.X = value; }
		}
		/// <summary>
		/// Y
		/// </summary>
		public float Y
		{
			get { return _pfLocation.Y; }
			set { _pfLocation.Y = value; }
		}
		/// <summary>
		/// Size
		/// </summary>
		public SizeF Size
		{
			get { return _sfSize; }
			// UpdateVailBound overwrites Size each time placement is rebuilt, so a size set here
			// lasts only until the next rebuild.
			set { _sfSize = value; }
		}
		/// <summary>
		/// Width
		/// </summary>
		public float Width
		{
			get { return _sfSize.Width; }
			set { _sfSize.Width = value; }
		}
		/// <summary>
		/// Height
		/// </summary>
		public float Height
		{
			get { return _sfSize.Height; }
			set { _sfSize.Height = value; }
		}
		/// <summary>
		/// 是否显示线条自身
		/// </summary>
		public bool ShowPath
		{
			get { return _bShowPath; }
			set 
			{ 
				// Showing the path adds its outline to the valid bound, so the bound and Size are
				// recomputed without touching glyphs.
				_bShowPath = value;
				this.UpdateVailBound();
			}
		}
		/// <summary>
		/// Path color
		/// </summary>
		public Color PathColor
		{
			get { return _clrPathColor; }
			set
			{
				_clrPathColor = value;
				// The path pen strokes both the path and the Bound effect rectangle, so both pick
				// up the color.
				this._pPathPen.Color = this._clrPathColor;
			}
		}
		/// <summary>
		/// Path width
		/// </summary>
		public float PathWidth
		{
			get { return _fPathWidth; }
			set
			{
				_fPathWidth = value;
				this._pPathPen.Width = value;
			}
		}
		/// <summary>
		/// 文字描边色
		/// </summary>
		public Color TextOutLineColor
		{
			get { return _clrTextOutLineColor; }
			set
			{
				_clrTextOutLineColor = value;
			}
		}
		/// <summary>
		/// 文字描边宽度
		/// </summary>
		public float TextOutLineWidth
		{
			get { return _fTextOutLineWidth; }
			set 
			{ 
				_fTextOutLineWidth = value;
				// Only the pen width changes. The valid bound is built from glyph boxes, so a
				// wider stroke is not counted in it.
				this._pTextOutlinePen.Width = value;
			}
		}
		/// <summary>
		/// 文字填充色
		/// </summary>
		public Color TextFillColor
		{
			get { return _clrTextFillColor; }
			set
			{
				_clrTextFillColor = value;
				// Brush and outline pen both take the fill color, so in the default and Shadow
				// effects the glyph stroke matches its fill.
				this._sbTextBrush.Color = value;
				this._pTextOutlinePen.Color = value;
			}
		}
		/// <summary>
		/// 特殊效果
		/// </summary>
		public TextEffect TextEffect
		{
			get { return _teTextEffect; }
			// Read by Draw on every paint, so no rebuild is needed.
			set { _teTextEffect = value; }
		}
		/// <summary>
		/// 有效显示区
		/// </summary>
		public RectangleF ValidBoundF
		{
			// Updated only by UpdateVailBound, and empty until a path with points has been placed.
			get { return this._rfValidBoundF; }
		}
		/// <summary>
		/// 外边框
		/// </summary>
		public RectangleF ArcRectangle
		{
			get { return _rfArcRectangle; }
			set 
			{ 
				// Writes the path field directly instead of going through FlowPath, so no
				// RefreshAll runs here. Glyph placement, handles, size factors and bound keep
				// their old state until a later rebuild.
				_rfArcRectangle = value;
				if (this._ptPathType == PathType.Arc)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(this._rfArcRectangle, this._fAngleStart, this._fAngleSweep);
					this._mgpFlowPath = new MyGraphicsPath2(gp);
				}
				else if (this._ptPathType == PathType.Circle)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(this._rfArcRectangle, this._fAngleStart, 360);
					this._mgpFlowPath = new MyGraphicsPath2(gp);
				}
			}
		}
		/// <summary>
		/// 流动圆半径角度横向起始
		/// </summary>
		public float AngleStart
		{
			get { return _fAngleStart; }
			set 
			{ 
				// Same direct path update as ArcRectangle. For Circle this sets the point where
				// the full 360-degree path starts.
				_fAngleStart = value;
				if (this._ptPathType == PathType.Arc)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(this._rfArcRectangle, this._fAngleStart, this._fAngleSweep);
					this._mgpFlowPath = new MyGraphicsPath2(gp);
				}
				else if (this._ptPathType == PathType.Circle)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(this._rfArcRectangle, this._fAngleStart, 360);
					this._mgpFlowPath = new MyGraphicsPath2(gp);
				}
			}
		}
		/// <summary>
		/// 流动圆弧扫过角度
		/// </summary>
		public float AngleSweep
		{
			get { return _fAngleSweep; }
			set 
			{ 
				// Only Arc uses the sweep. The size factor list is resized to the new arc's point
				// count, but placement and handles are not rebuilt here.
				_fAngleSweep = value;
				if (this._ptPathType == PathType.Arc)
				{
					GraphicsPath gp = new GraphicsPath();
					gp.AddArc(this._rfArcRectangle, this._fAngleStart, this._fAngleSweep);
					this._mgpFlowPath = new MyGraphicsPath2(gp);
					this.InitFontSizeScale();
				}
			}
		}
		/// <summary>
		/// Lock aspect ratio
		/// </summary>
		public bool LockAspectRatio
		{
			// Write-only; MoveControlPoint reads the field for corner drags of rectangles, arcs
			// and circles.
			set { this._bLockAspectRatio = value; }
		}
		/// <summary>
		/// Center
		/// </summary>
		public override Point Center
		{
			get
			{
				// Adding 0.5 before the int cast rounds non-negative coordinates to the nearest
				// pixel. Location.X 10 and Width 25 give 10 + 12.5 + 0.5 = 23.
				return new Point((int)(_pfLocation.X + _sfSize.Width / 2 + 0.5f), (int)(_pfLocation.Y + _sfSize.Height / 2 + 0.5f));
			}
		}
		#endregion
		#region IGraphObject Members
		/// <summary>
		/// 绘制实体
		/// </summary>
		/// <param name="Rect"></param>
		/// <param name="g"></param>
		public override void Draw(System.Drawing.Rectangle Rect, System.Drawing.Graphics g)
		{
			// The caller's whole graphics state is saved, so the transform and smoothing changes
			// below are undone by Restore at the end.
			GraphicsState pszSaveDC = g.Save();
			SmoothingMode szMode = g.SmoothingMode;
			// szMx is the transform glyphs are drawn with. The shadow pass shifts the transform
			// and then resets to it.
			Matrix szMx = g.Transform;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// mxDrawDC keeps the caller's transform, so selection handles can later be drawn in
			// Location/Size coordinates without the object mapping.
			Matrix	mxDrawDC = g.Transform;
			if (!this._bDesignMode)
			{
				// Outside design mode the padded bound is mapped onto the Location/Size box.
				// Example: bound (97,47,206,56), Size (412,112) and Location (10,20) give scale 2
				// on both axes, and path point (97,47) lands at (10,20).
				g.TranslateTransform(this._pfLocation.X, this._pfLocation.Y);
				g.ScaleTransform(this._sfSize.Width / this._rfValidBoundF.Width, this._sfSize.Height / this._rfValidBoundF.Height);
				g.TranslateTransform(-this._rfValidBoundF.X, -this._rfValidBoundF.Y);
				// Capturing the combined transform lets the shadow pass restore the object mapping
				// rather than the caller's plain transform.
				szMx = g.Transform;
			}
			// The path is stroked before the glyphs, so text lies on top of it.
			if (this._bShowPath)	// 显示线条自身
				g.DrawPath(this._pPathPen, this._mgpFlowPath.TranslatedPath);
			// The placed list can be shorter than the character list when text runs past EndPos.
			// It is always a prefix of that list, so _lsSymbolTypes[i] still describes glyph i.
			int nCount = this._lsDrawSymbolPathes.Count;
			switch (this._teTextEffect)
			{
				case TextEffect.Shadow: // 浅阴影
					// Shadow effect: a black copy at half the fill alpha is painted one unit down
					// and right, then the transform is reset and the real glyph is painted over
					// it. Only type 1 entries are painted; the rectangles built for spaces exist
					// only to give those characters width.
					Brush brButton = new SolidBrush(Color.FromArgb(this._clrTextFillColor.A / 2, 0, 0, 0));
					Pen penButton = new Pen(Color.FromArgb(this._clrTextFillColor.A / 2, 0, 0, 0));
					for (int i = 0; i < nCount; i++)
					{
						if (this._lsSymbolTypes[i] == 1)
						{
							g.TranslateTransform(1, 1);
							g.FillPath(brButton, this._lsDrawSymbolPathes[i]);
							g.DrawPath(penButton, this._lsDrawSymbolPathes[i]);
							g.Transform = szMx;
							g.FillPath(this._sbTextBrush, this._lsDrawSymbolPathes[i]);
							g.DrawPath(this._pTextOutlinePen, this._lsDrawSymbolPathes[i]);
						}
					}
					break;
				case TextEffect.Outline:	// 空心
					// Outline effect draws in a fixed order: fill, stroke with the outline pen,
					// stroke again with a white pen half as wide, then fill again. The last fill
					// paints over any part of the white stroke that lies inside the glyph.
					Pen penTemp = new Pen(Color.White, this._fTextOutLineWidth / 2f);
					penTemp.LineJoin = LineJoin.Round;
					penTemp.Alignment = PenAlignment.Outset;
					for (int i = 0; i < nCount; i++)
					{
						if (this._lsSymbolTypes[i] == 1)
						{
							g.FillPath(this._sbTextBrush, this._lsDrawSymbolPathes[i]);
							g.DrawPath(this._pTextOutlinePen, this._lsDrawSymbolPathes[i]);
							g.DrawPath(penTemp, this._lsDrawSymbolPathes[i]);
							g.FillPath(this._sbTextBrush, this._lsDrawSymbolPathes[i]);
						}
					}
					break;
				case TextEffect.Bound:	// 有效显示区
					for (int i = 0; i < nCount; i++)
					{
						if (this._lsSymbolTypes[i] == 1)
						{
							g.FillPath(this._sbTextBrush, this._lsDrawSymbolPathes[i]);
							g.DrawPath(this._pTextOutlinePen, this._lsDrawSymbolPathes[i]);
						}
					}
					// Bound effect also outlines the padded valid bound with the path pen, showing
					// the area that Draw maps onto Location and Size.
					g.DrawRectangle(this._pPathPen, this._rfValidBoundF.X, this._rfValidBoundF.Y, this._rfValidBoundF.Width, this._rfValidBoundF.Height);
					break;
				default:
					for (int i = 0; i < nCount; i++)
					{
						if (this._lsSymbolTypes[i] == 1)
						{
							g.FillPath(this._sbTextBrush, this._lsDrawSymbolPathes[i]);
							g.DrawPath(this._pTextOutlinePen, this._lsDrawSymbolPathes[i]);
						}
					}
					break;
			}
			// Returns to the object mapping (or to the caller's transform in design mode) before
			// the overlays, undoing any shadow offset.
			g.Transform = szMx;
			if (this._bDesignMode)
			{
				// Design mode works in unscaled path coordinates, so the tint and handles line up
				// with the positions the mouse handlers test.
				Brush brKind = new SolidBrush(Color.FromArgb(32, 50, 50, 255));
				// 设计状态下填充有效显示区背景，让其更醒目
				g.FillRectangle(brKind, this._rfValidBoundF.X, this._rfValidBoundF.Y, this._rfValidBoundF.Width, this._rfValidBoundF.Height);
				this.ShowControlPoints(g);
			}
			else if (this._bSelected)
			{
				// Selection handles use Location and Size, which are already in the caller's
				// coordinates, so the object scaling must not apply to them.
				g.Transform = mxDrawDC;
				this.ShowSelectedPoint(g);
			}
			g.SmoothingMode = szMode;
			g.Restore(pszSaveDC);
		}
		/// <summary>
		/// 显示选中点
		/// </summary>
		/// <param name="g"></param>
		private void ShowSelectedPoint(Graphics g)
		{
			// Draws eight round handles of radius 3, centered 4 units outside the box corners and
			// edge midpoints. fZoom stays 1, so handles keep their screen size. GetRgn's 8-unit
			// inflation covers their 7-unit reach.
			SizeF sfSize = this._sfSize;
			PointF pfLocation = this._pfLocation;
			float fZoom = 1f;
			RectangleF rfPoint = RectangleF.Empty;
			Pen p = new Pen(Brushes.Black, fZoom);
			// 左上
			pfLocation = this._pfLocation;
			// HitTest numbers these handles as follows: 1 top-left, 5 top, 2 top-right, 8 left, 4
			// bottom-left, 7 bottom, 3 bottom-right and 6 right. DrawSizing and EndSize receive
			// these codes.
			pfLocation.X -= fZoom * 4;
			pfLocation.Y -= fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 上
			pfLocation = this._pfLocation;
			pfLocation.X += sfSize.Width / 2;
			pfLocation.Y -= fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 右上
			pfLocation = this._pfLocation;
			pfLocation.X += sfSize.Width + fZoom * 4;
			pfLocation.Y -= fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 左
			pfLocation = this._pfLocation;
			pfLocation.X -= fZoom * 4;
			pfLocation.Y += sfSize.Height / 2;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 左下
			pfLocation = this._pfLocation;
			pfLocation.X -= fZoom * 4;
			pfLocation.Y += sfSize.Height + fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 下
			pfLocation = this._pfLocation;
			pfLocation.X += sfSize.Width / 2;
			pfLocation.Y += sfSize.Height + fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 右下
			pfLocation = this._pfLocation;
			pfLocation.X += sfSize.Width + fZoom * 4;
			pfLocation.Y += sfSize.Height + fZoom * 4;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
			// 右
			pfLocation = this._pfLocation;
			pfLocation.X += sfSize.Width + fZoom * 4;
			pfLocation.Y += sfSize.Height / 2;
			rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
			rfPoint.Inflate(fZoom * 3, fZoom * 3);
			g.FillEllipse(Brushes.White, rfPoint);
			g.DrawEllipse(p, rfPoint);
		}
		/// <summary>
		/// 绘制缩放状态
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		/// <param name="key"></param>
		public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
		{
			// Builds the resize preview from the four corners of the Location/Size box shifted by
			// ptTopLeft. The corners named by the HitTest code then move by the drag delta.
			RectangleF rfNewRect = new RectangleF(this._pfLocation, this._sfSize);
			rfNewRect.Offset(ptTopLeft);
			PointF[] ptPoints = new PointF[4];
			ptPoints[0].X = rfNewRect.Left;
			ptPoints[0].Y = rfNewRect.Top;
			ptPoints[1].X = rfNewRect.Right;
			ptPoints[1].Y = rfNewRect.Top;
			ptPoints[2].X = rfNewRect.Right;
			ptPoints[2].Y = rfNewRect.Bottom;
			ptPoints[3].X = rfNewRect.Left;
			ptPoints[3].Y = rfNewRect.Bottom;
			switch (nHitTest)
			{
				case 1: // 左上块
					ptPoints[0].X = rfNewRect.Left + cx;
					ptPoints[0].Y = rfNewRect.Top + cy;
					ptPoints[1].Y = rfNewRect.Top + cy;
					ptPoints[3].X = rfNewRect.Left + cx;
					// Only the exact Keys.ShiftKey value selects the mirrored form. In that form
					// the opposite corner moves by the negated delta, so the box center stays
					// fixed.
					if (key == Keys.ShiftKey)
					{
						ptPoints[2].X = rfNewRect.Right - cx;
						ptPoints[2].Y = rfNewRect.Bottom - cy;
						ptPoints[1].X = rfNewRect.Right - cx;
						ptPoints[3].Y = rfNewRect.Bottom - cy;
					}
					break;
				case 2: // 右上块
					ptPoints[0].Y = rfNewRect.Top + cy;
					ptPoints[1].X = rfNewRect.Right + cx;
					ptPoints[1].Y = rfNewRect.Top + cy;
					ptPoints[2].X = rfNewRect.Right + cx;
					if (key == Keys.ShiftKey)
					{
						ptPoints[0].X = rfNewRect.Left - cx;
						ptPoints[3].X = rfNewRect.Left - cx;
						ptPoints[3].Y = rfNewRect.Bottom - cy;
						ptPoints[2].Y = rfNewRect.Bottom - cy;
					}
					break;
				case 3: // 右下块
					ptPoints[1].X = rfNewRect.Right + cx;
					ptPoints[2].X = rfNewRect.Right + cx;
					ptPoints[2].Y = rfNewRect.Bottom + cy;
					ptPoints[3].Y = rfNewRect.Bottom + cy;
					// Example of the mirrored form: box (0,0,100,50), code 3 and drag (10,5) with
					// Shift give corners from (-10,-5) to (110,55).
					if (key == Keys.ShiftKey)
					{
						ptPoints[1].Y = rfNewRect.Top - cy;
						ptPoints[0].X = rfNewRect.Left - cx;
						ptPoints[0].Y = rfNewRect.Top - cy;
						ptPoints[3].X = rfNewRect.Left - cx;
					}
					break;
				case 4: // 左下块
					ptPoints[0].X = rfNewRect.Left + cx;
					ptPoints[3].X = rfNewRect.Left + cx;
					ptPoints[3].Y = rfNewRect.Bottom + cy;
					ptPoints[2].Y = rfNewRect.Bottom + cy;
					if (key == Keys.ShiftKey)
					{
						ptPoints[0].Y = rfNewRect.Top - cy;
						ptPoints[1].X = rfNewRect.Right - cx;
						ptPoints[1].Y = rfNewRect.Top - cy;
						ptPoints[2].X = rfNewRect.Right - cx;
					}
					break;
				// Edge codes 5 to 8 move a single side and ignore Shift.
				case 5:	// 上
					ptPoints[0].Y = rfNewRect.Top + cy;
					ptPoints[1].Y = rfNewRect.Top + cy;
					break;
				case 6:	// 右
					ptPoints[1].X = rfNewRect.Right + cx;
					ptPoints[2].X = rfNewRect.Right + cx;
					break;
				case 7:	// 下
					ptPoints[2].Y = rfNewRect.Bottom + cy;
					ptPoints[3].Y = rfNewRect.Bottom + cy;
					break;
				case 8:	// 左
					ptPoints[0].X = rfNewRect.Left + cx;
					ptPoints[3].X = rfNewRect.Left + cx;
					break;
			}
			// Corners are scaled by the base zoom, so the preview matches the zoomed screen.
			for (int i = 0; i < ptPoints.Length; i++)
			{
				ptPoints[i].X *= this._fZoom;
				ptPoints[i].Y *= this._fZoom;
			}
			// The preview is drawn with raw GDI in not-XOR mode. Drawing the same dotted outline
			// twice returns the pixels to what they were, so any outline drawn a second time
			// disappears.
			IntPtr hDC = g.GetHdc();
			IntPtr hPen = WndAPI.CreatePen((int)WndAPI.PenStyle.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
			IntPtr hOldPen = IntPtr.Zero;
			int nRop = WndAPI.SetROP2(hDC, (int)WndAPI.DrawMode.R2_NOTXORPEN);
			int nBkMode = WndAPI.SetBkMode(hDC, (int)WndAPI.BkMode.TRANSPARENT);
			hOldPen = WndAPI.SelectObject(hDC, hPen);
			WndAPI.MoveToEx(hDC, (int)ptPoints[0].X, (int)ptPoints[0].Y, 0);
			WndAPI.LineTo(hDC, (int)ptPoints[1].X, (int)ptPoints[1].Y);
			WndAPI.MoveToEx(hDC, (int)ptPoints[1].X, (int)ptPoints[1].Y, 0);
			WndAPI.LineTo(hDC, (int)ptPoints[2].X, (int)ptPoints[2].Y);
			WndAPI.MoveToEx(hDC, (int)ptPoints[2].X, (int)ptPoints[2].Y, 0);
			WndAPI.LineTo(hDC, (int)ptPoints[3].X, (int)ptPoints[3].Y);
			WndAPI.MoveToEx(hDC, (int)ptPoints[3].X, (int)ptPoints[3].Y, 0);
			WndAPI.LineTo(hDC, (int)ptPoints[0].X, (int)ptPoints[0].Y);
			// On the first call after a drag ends, the outline is drawn a second time and cancels
			// itself, so that call leaves the screen unchanged. The flag is then cleared; EndSize
			// and EndDrag set it again.
			if (this._bFirstMove)
			{
				WndAPI.MoveToEx(hDC, (int)ptPoints[0].X, (int)ptPoints[0].Y, 0);
				WndAPI.LineTo(hDC, (int)ptPoints[1].X, (int)ptPoints[1].Y);
				WndAPI.MoveToEx(hDC, (int)ptPoints[1].X, (int)ptPoints[1].Y, 0);
				WndAPI.LineTo(hDC, (int)ptPoints[2].X, (int)ptPoints[2].Y);
				WndAPI.MoveToEx(hDC, (int)ptPoints[2].X, (int)ptPoints[2].Y, 0);
				WndAPI.LineTo(hDC, (int)ptPoints[3].X, (int)ptPoints[3].Y);
				WndAPI.MoveToEx(hDC, (int)ptPoints[3].X, (int)ptPoints[3].Y, 0);
				WndAPI.LineTo(hDC, (int)ptPoints[0].X, (int)ptPoints[0].Y);
				this._bFirstMove = false;
			}
			// The old raster mode, background mode and pen are put back before the DC is released.
			// The created pen is deleted only after it is no longer selected.
			WndAPI.SetROP2(hDC, nRop);
			WndAPI.SetBkMode(hDC, nBkMode);
			WndAPI.SelectObject(hDC, hOldPen);
			g.ReleaseHdc(hDC);
			WndAPI.DeleteObject(hPen);
			GC.Collect();
		}
		/// <summary>
		/// 缩放结束
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		/// <param name="key"></param>
		public override void EndSize(int cx, int cy, int nHitTest, Keys key)
		{
			// Applies the final resize to Location and Size. Width never ends below 20: dragging
			// the left edge of a 100-wide box by 90 moves Location.X by 80 and sets Width to 20.
			RectangleF rfOldRect = new RectangleF(this._pfLocation.X, this._pfLocation.Y, this._sfSize.Width, this._sfSize.Height);
			switch (nHitTest)
			{
				case 1: // 左上块
					if (cx <= this._sfSize.Width - 20)
					{
						this._pfLocation.X += cx;
						this._sfSize.Width -= cx;
					}
					else
					{
						this._pfLocation.X += this._sfSize.Width - 20;
						this._sfSize.Width = 20;
					}
					if (cy <= this._sfSize.Height - 20)
					{
						this._pfLocation.Y += cy;
						this._sfSize.Height -= cy;
					}
					else
					{
						this._pfLocation.Y += this._sfSize.Height - 10;
						this._sfSize.Height = 10;
					}
					break;
				// Right-side drags change only Width, and a shrink below 20 pins it at 20.
				case 2: // 右上块
					if (this._sfSize.Width + cx >= 20)
						this._sfSize.Width += cx;
					else
						this._sfSize.Width = 20;
					if (cy <= this._sfSize.Height - 20)
					{
						this._pfLocation.Y += cy;
						this._sfSize.Height -= cy;
					}
					else
					{
						this._pfLocation.Y += this._sfSize.Height - 10;
						this._sfSize.Height = 10;
					}
					break;
				case 3: // 右下块
					if (this._sfSize.Width + cx >= 20)
						this._sfSize.Width += cx;
					else
						this._sfSize.Width = 20;
					// Bottom drags keep Height at least 10 and leave Location unchanged.
					if (this._sfSize.Height + cy >= 10)
						this._sfSize.Height += cy;
					else
						this._sfSize.Height = 10;
					break;
				case 4: // 左下块
					if (cx <= this._sfSize.Width - 20)
					{
						this._pfLocation.X += cx;
						this._sfSize.Width -= cx;
					}
					else
					{
						this._pfLocation.X += this._sfSize.Width - 20;
						this._sfSize.Width = 20;
					}
					if (this._sfSize.Height + cy >= 10)
						this._sfSize.Height += cy;
					else
						this._sfSize.Height = 10;
					break;
				case 5: // 上
					if (cy <= this._sfSize.Height - 20)
					{
						this._pfLocation.Y += cy;
						this._sfSize.Height -= cy;
					}
					else
					{
						this._pfLocation.Y += this._sfSize.Height - 10;
						this._sfSize.Height = 10;
					}
					break;
				case 6: // 右
					if (this._sfSize.Width + cx >= 20)
						this._sfSize.Width += cx;
					else
						this._sfSize.Width = 20;
					break;
				case 7: // 下
					if (this._sfSize.Height + cy >= 10)
						this._sfSize.Height += cy;
					else
						this._sfSize.Height = 10;
					break;
				case 8: // 左
					if (cx <= this._sfSize.Width - 20)
					{
						this._pfLocation.X += cx;
						this._sfSize.Width -= cx;
					}
					else
					{
						this._pfLocation.X += this._sfSize.Width - 20;
						this._sfSize.Width = 20;
					}
					break;
			}
			// With Shift on a corner code, the per-edge results above are replaced by the mirrored
			// quad computed from the old box. The corner with the smallest X and Y becomes
			// Location and absolute differences give Size, so dragging past the center flips the
			// box instead of going negative. The minimum sizes above do not apply here.
			if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
			{
				PointF[] ptPoints = new PointF[4];
				ptPoints[0].X = rfOldRect.Left;
				ptPoints[0].Y = rfOldRect.Top;
				ptPoints[1].X = rfOldRect.Right;
				ptPoints[1].Y = rfOldRect.Top;
				ptPoints[2].X = rfOldRect.Right;
				ptPoints[2].Y = rfOldRect.Bottom;
				ptPoints[3].X = rfOldRect.Left;
				ptPoints[3].Y = rfOldRect.Bottom;
				switch (nHitTest)
				{
					case 1: // 左上块
						ptPoints[0].X = rfOldRect.Left + cx;
						ptPoints[0].Y = rfOldRect.Top + cy;
						ptPoints[1].Y = rfOldRect.Top + cy;
						ptPoints[3].X = rfOldRect.Left + cx;
						if (key == Keys.ShiftKey)
						{
							ptPoints[2].X = rfOldRect.Right - cx;
							ptPoints[2].Y = rfOldRect.Bottom - cy;
							ptPoints[1].X = rfOldRect.Right - cx;
							ptPoints[3].Y = rfOldRect.Bottom - cy;
						}
						break;
					case 2: // 右上块
						ptPoints[0].Y = rfOldRect.Top + cy;
						ptPoints[1].X = rfOldRect.Right + cx;
						ptPoints[1].Y = rfOldRect.Top + cy;
						ptPoints[2].X = rfOldRect.Right + cx;
						if (key == Keys.ShiftKey)
						{
							ptPoints[0].X = rfOldRect.Left - cx;
							ptPoints[3].X = rfOldRect.Left - cx;
							ptPoints[3].Y = rfOldRect.Bottom - cy;
							ptPoints[2].Y = rfOldRect.Bottom - cy;
						}
						break;
					case 3: // 右下块
						ptPoints[1].X = rfOldRect.Right + cx;
						ptPoints[2].X = rfOldRect.Right + cx;
						ptPoints[2].Y = rfOldRect.Bottom + cy;
						ptPoints[3].Y = rfOldRect.Bottom + cy;
						if (key == Keys.ShiftKey)
						{
							ptPoints[1].Y = rfOldRect.Top - cy;
							ptPoints[0].X = rfOldRect.Left - cx;
							ptPoints[0].Y = rfOldRect.Top - cy;
							ptPoints[3].X = rfOldRect.Left - cx;
						}
						break;
					case 4: // 左下块
						ptPoints[0].X = rfOldRect.Left + cx;
						ptPoints[3].X = rfOldRect.Left + cx;
						ptPoints[3].Y = rfOldRect.Bottom + cy;
						ptPoints[2].Y = rfOldRect.Bottom + cy;
						if (key == Keys.ShiftKey)
						{
							ptPoints[0].Y = rfOldRect.Top - cy;
							ptPoints[1].X = rfOldRect.Right - cx;
							ptPoints[1].Y = rfOldRect.Top - cy;
							ptPoints[2].X = rfOldRect.Right - cx;
						}
						break;
				}
				this._pfLocation = ptPoints[0];
				foreach (PointF pfP in ptPoints)
				{
					this._pfLocation.X = Math.Min(this._pfLocation.X, pfP.X);
					this._pfLocation.Y = Math.Min(this._pfLocation.Y, pfP.Y);
				}
				this._sfSize.Width = Math.Abs(ptPoints[0].X - ptPoints[1].X);
				this._sfSize.Height = Math.Abs(ptPoints[0].Y - ptPoints[3].Y);
			}
			// Re-arms the first-move flag for the next preview.
			this._bFirstMove = true;
		}
		/// <summary>
		/// 构造控制点
		/// </summary>
		private void MakeControlPoints()
		{
			// Both lists are cleared first. An empty path leaves them empty, which PointAt and
			// ShowFontSizeHandle simply treat as having no handles.
			this._lsControlPoints.Clear();
			this._lsFontSizeHandle.Clear();
			if (this._mgpFlowPath.TranslatedPath.PointCount <= 0)
				return;
			GraphicsPath gpPath = this._mgpFlowPath.TranslatedPath;
			// Font.Height, an integer, is the base distance of every size handle from the path,
			// multiplied by the size factor of its point.
			float fHandleDis = this._ftTextFont.Height;
			double fAngle = 0;
			PointF pfPoint = PointF.Empty;
			int nP = 0;
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine:
					// End handles are offset using CalculateAngle, which returns asin(dx /
					// length). For points (0,0) and (100,0) the angle is pi/2, so the handle goes
					// to (0, -h), straight above the start. With height 12 its square spans
					// (-3,-15) to (3,-9).
					fAngle = CalculateAngle(gpPath.PathPoints[0], gpPath.PathPoints[1]);
					pfPoint = gpPath.PathPoints[0];
					// Reads size factor 0, so the factor list must already hold at least
					// PointCount entries; RefreshAll and InitFontSizeScale provide that.
					fHandleDis = this._lsSymbolFontSizes[0] * this._ftTextFont.Height;
					if (gpPath.PathPoints[1].Y >= gpPath.PathPoints[0].Y)
						pfPoint = new PointF(pfPoint.X + (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					else
						pfPoint = new PointF(pfPoint.X - (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					// Interior points get a handle straight above them at factor times height, so
					// for Line and PolyLine handle k lines up with path point k.
					for (nP = 1; nP < gpPath.PointCount - 1; nP++)
					{
						fHandleDis = this._lsSymbolFontSizes[nP] * this._ftTextFont.Height;
						pfPoint = new PointF(gpPath.PathPoints[nP].X, gpPath.PathPoints[nP].Y - fHandleDis);
						this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					}
					// The end handle uses the last segment's direction, just as the start handle
					// uses the first, so the path needs at least two points.
					nP = gpPath.PointCount - 1;
					fAngle = CalculateAngle(gpPath.PathPoints[nP - 1], gpPath.PathPoints[nP]);
					pfPoint = gpPath.PathPoints[nP];
					fHandleDis = this._lsSymbolFontSizes[nP] * this._ftTextFont.Height;
					if (gpPath.PathPoints[nP].Y >= gpPath.PathPoints[nP - 1].Y)
						pfPoint = new PointF(pfPoint.X + (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					else
						pfPoint = new PointF(pfPoint.X - (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					break;
				case PathType.Curve:
					fAngle = CalculateAngle(gpPath.PathPoints[0], gpPath.PathPoints[1]);
					pfPoint = gpPath.PathPoints[0];
					fHandleDis = this._lsSymbolFontSizes[0] * this._ftTextFont.Height;
					if (gpPath.PathPoints[1].Y >= gpPath.PathPoints[0].Y)
						pfPoint = new PointF(pfPoint.X + (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					else
						pfPoint = new PointF(pfPoint.X - (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					for (nP = 1; nP < gpPath.PointCount - 1; nP++)
					{
						// Only every third interior point (3, 6, and so on) gets a handle; these
						// are the points shared by adjacent Bezier segments. Handle k therefore
						// belongs to path point 3k, the mapping MoveFontSizeHandle relies on.
						if (nP % 3 == 0)
						{
							fHandleDis = this._lsSymbolFontSizes[nP] * this._ftTextFont.Height;
							pfPoint = new PointF(gpPath.PathPoints[nP].X, gpPath.PathPoints[nP].Y - fHandleDis);
							this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						}
					}
					nP = gpPath.PointCount - 1;
					fAngle = CalculateAngle(gpPath.PathPoints[nP - 1], gpPath.PathPoints[nP]);
					pfPoint = gpPath.PathPoints[nP];
					fHandleDis = this._lsSymbolFontSizes[nP] * this._ftTextFont.Height;
					if (gpPath.PathPoints[nP].Y >= gpPath.PathPoints[nP - 1].Y)
						pfPoint = new PointF(pfPoint.X + (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					else
						pfPoint = new PointF(pfPoint.X - (float)(fHandleDis * Math.Cos(fAngle)), pfPoint.Y - (float)(fHandleDis * Math.Sin(fAngle)));
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					break;
				// Four handles are pushed outward from the first four path points, each by its
				// factor times height. Point 0 goes up, point 1 right, point 2 down and point 3
				// left. This follows the top-left, top-right, bottom-right, bottom-left order that
				// MoveControlPoint assumes for rectangles.
				case PathType.Rectangle:
					pfPoint = gpPath.PathPoints[0];
					pfPoint.Y -= this._lsSymbolFontSizes[0] * this._ftTextFont.Height;
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					pfPoint = gpPath.PathPoints[1];
					pfPoint.X += this._lsSymbolFontSizes[1] * this._ftTextFont.Height;
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					pfPoint = gpPath.PathPoints[2];
					pfPoint.Y += this._lsSymbolFontSizes[2] * this._ftTextFont.Height;
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					pfPoint = gpPath.PathPoints[3];
					pfPoint.X -= this._lsSymbolFontSizes[3] * this._ftTextFont.Height;
					this._lsFontSizeHandle.Add(new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
					break;
				case PathType.Arc:
					// Arc handles sit at the first and last arc points, offset by factor times
					// height along the direction CalculateAngle gives between the arc point and
					// the box center. That angle drops the sign of dy, so the Y comparison decides
					// whether the vertical offset goes up or down.
					pfPoint = new PointF(this._rfArcRectangle.Left + this._rfArcRectangle.Width / 2, this._rfArcRectangle.Top + this._rfArcRectangle.Height / 2);
					fAngle = CalculateAngle(gpPath.PathPoints[0], pfPoint);
					fHandleDis = this._lsSymbolFontSizes[0] * this._ftTextFont.Height;
					PointF pf = gpPath.PathPoints[0];
					if (pf.Y <= pfPoint.Y)
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y -= (float)(fHandleDis * Math.Cos(fAngle));
					}
					else
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y += (float)(fHandleDis * Math.Cos(fAngle));
					}
					this._lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
					fAngle = CalculateAngle(gpPath.GetLastPoint(), pfPoint);
					// The end handle uses the last entry of the factor list, which
					// InitFontSizeScale keeps equal in length to the arc's point count.
					fHandleDis = this._lsSymbolFontSizes[this._lsSymbolFontSizes.Count - 1] * this._ftTextFont.Height;
					pf = gpPath.GetLastPoint();
					if (pf.Y <= pfPoint.Y)
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y -= (float)(fHandleDis * Math.Cos(fAngle));
					}
					else
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y += (float)(fHandleDis * Math.Cos(fAngle));
					}
					this._lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
					break;
				case PathType.Circle:
					// Circle has a single size handle, at the start point of the ellipse.
					pfPoint = new PointF(this._rfArcRectangle.Left + this._rfArcRectangle.Width / 2, this._rfArcRectangle.Top + this._rfArcRectangle.Height / 2);
					fAngle = CalculateAngle(gpPath.PathPoints[0], pfPoint);
					fHandleDis = this._lsSymbolFontSizes[0] * this._ftTextFont.Height;
					pf = gpPath.PathPoints[0];
					if (pf.Y <= pfPoint.Y)
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y -= (float)(fHandleDis * Math.Cos(fAngle));
					}
					else
					{
						pf.X -= (float)(fHandleDis * Math.Sin(fAngle));
						pf.Y += (float)(fHandleDis * Math.Cos(fAngle));
					}
					this._lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
					break;
			}
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine:
				case PathType.Curve:
					break;
				case PathType.Rectangle:
					{
						// Rectangle control points alternate corner and edge midpoint: 0 top-left,
						// 1 top, 2 top-right, 3 right, 4 bottom-right, 5 bottom, 6 bottom-left, 7
						// left. MoveControlPoint switches on this numbering.
						for (nP = 0; nP < 3; nP++)
						{
							pfPoint = gpPath.PathPoints[nP];
							this._lsControlPoints.Add(gpPath.PathPoints[nP]);
							pfPoint.X += (gpPath.PathPoints[nP + 1].X - pfPoint.X) / 2;
							pfPoint.Y += (gpPath.PathPoints[nP + 1].Y - pfPoint.Y) / 2;
							this._lsControlPoints.Add(pfPoint);
						}
						{
							// The last side closes back to point 0. Points 3 and 0 share X, so
							// only Y is averaged.
							pfPoint = gpPath.PathPoints[3];
							this._lsControlPoints.Add(gpPath.PathPoints[3]);
							pfPoint.Y += (gpPath.PathPoints[0].Y - pfPoint.Y) / 2;
							this._lsControlPoints.Add(pfPoint);
						}
					}
					break;
				case PathType.Arc:
					{
						// Arc control points 0 to 7 walk clockwise around ArcRectangle from the
						// top-left corner, and 8 is the center. Points 9 and 10 lie halfway from
						// the center to the arc's first and last points, rounded to three
						// decimals. MoveControlPoint and ShowControlPoints index these positions
						// directly.
						RectangleF pfRect = this._rfArcRectangle;
						this._lsControlPoints.Add(pfRect.Location);
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y + pfRect.Height / 2));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X, pfRect.Y + pfRect.Height / 2));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y + pfRect.Height / 2));
						pfPoint = gpPath.PathPoints[0];
						pfPoint.X = (float)Math.Round((pfPoint.X + this._lsControlPoints[8].X) / 2, 3);
						pfPoint.Y = (float)Math.Round((pfPoint.Y + this._lsControlPoints[8].Y) / 2, 3);
						this._lsControlPoints.Add(pfPoint);
						pfPoint = gpPath.GetLastPoint();
						pfPoint.X = (float)Math.Round((pfPoint.X + this._lsControlPoints[8].X) / 2, 3);
						pfPoint.Y = (float)Math.Round((pfPoint.Y + this._lsControlPoints[8].Y) / 2, 3);
						this._lsControlPoints.Add(pfPoint);
					}
					break;
				case PathType.Circle:
					{
						// Circle uses the same 0 to 8 layout plus one halfway handle, index 9,
						// toward the start point.
						RectangleF pfRect = this._rfArcRectangle;
						this._lsControlPoints.Add(pfRect.Location);
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y + pfRect.Height / 2));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X, pfRect.Y + pfRect.Height));
						this._lsControlPoints.Add(new PointF(pfRect.X, pfRect.Y + pfRect.Height / 2));
						this._lsControlPoints.Add(new PointF(pfRect.X + pfRect.Width / 2, pfRect.Y + pfRect.Height / 2));
						pfPoint = gpPath.PathPoints[0];
						pfPoint.X = (float)Math.Round((pfPoint.X + this._lsControlPoints[8].X) / 2, 3);
						pfPoint.Y = (float)Math.Round((pfPoint.Y + this._lsControlPoints[8].Y) / 2, 3);
						this._lsControlPoints.Add(pfPoint);
					}
					break;
			}
		}
		/// <summary>
		/// 刷新
		/// </summary>
		private void RefreshAll()
		{
			// The order is required. Factors must match the current path's point count before
			// placement reads them, and outlines must exist before they are placed. Handles come
			// last because they read both the placed path and the factors. Running this discards
			// any size factors set by dragging handles.
			this.InitFontSizeScale();
			this.MakeSymbolPathes();
			this.MakeSymbolMatrix();
			this.MakeControlPoints();
		}
		/// <summary>
		/// 显示控制点
		/// </summary>
		/// <param name="g">绘制对象</param>
		private void ShowControlPoints(Graphics g)
		{
			// Nothing is drawn for an empty path, matching MakeControlPoints, which then creates
			// no handles.
			if (this._mgpFlowPath.TranslatedPath.PointCount <= 0)
				return;
			GraphicsPath gpPath = this._mgpFlowPath.TranslatedPath;
			// The raw path is always outlined here, whether or not ShowPath is set.
			g.DrawPath(Pens.DarkBlue, gpPath);
			PointF pfPoint, pfPivot;
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine: // 引用2种类型的控制点相同
					for (int i = 0; i < gpPath.PointCount; i++)
					{
						pfPoint = gpPath.PathPoints[i];
						g.FillEllipse(Brushes.White, new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						g.DrawEllipse(Pens.Blue, pfPoint.X - 3, pfPoint.Y - 3, 6, 6);
					}
					break;
				case PathType.Curve:
					for (int i = 0; i < gpPath.PointCount; i++)
					{
						pfPoint = gpPath.PathPoints[i];
						// Red lines join each point to the next except from index 1, 4, 7 and so
						// on. Each Bezier end point is thus linked to its adjacent control points,
						// never one control point to another.
						if (i < gpPath.PointCount - 1 && (i + 2) % 3 != 0)
							g.DrawLine(Pens.Red, pfPoint, gpPath.PathPoints[i + 1]);
						g.FillEllipse(Brushes.White, new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						g.DrawEllipse(Pens.Blue, pfPoint.X - 3, pfPoint.Y - 3, 6, 6);
					}
					break;
				case PathType.Rectangle:
					for (int i = 0; i < this._lsControlPoints.Count; i++)
					{
						pfPoint = this._lsControlPoints[i];
						g.FillEllipse(Brushes.White, new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						g.DrawEllipse(Pens.Blue, pfPoint.X - 3, pfPoint.Y - 3, 6, 6);
					}
					break;
				case PathType.Arc:
					g.DrawRectangle(Pens.Red, this._rfArcRectangle.Left, this._rfArcRectangle.Top, this._rfArcRectangle.Width, this._rfArcRectangle.Height);
					// Point 9 lies halfway from the center to the arc start, so center + 2 × (9 −
					// center) lands back on the arc start, up to rounding. The two red lines are
					// the radii to both arc ends.
					pfPoint = new PointF((this._lsControlPoints[9].X - this._lsControlPoints[8].X) * 2 + this._lsControlPoints[8].X, (this._lsControlPoints[9].Y - this._lsControlPoints[8].Y) * 2 + this._lsControlPoints[8].Y);
					g.DrawLine(Pens.Red, this._lsControlPoints[8], pfPoint);
					pfPoint = new PointF((this._lsControlPoints[10].X - this._lsControlPoints[8].X) * 2 + this._lsControlPoints[8].X, (this._lsControlPoints[10].Y - this._lsControlPoints[8].Y) * 2 + this._lsControlPoints[8].Y);
					g.DrawLine(Pens.Red, this._lsControlPoints[8], pfPoint);
					for (int i = 0; i < this._lsControlPoints.Count; i++)
					{
						pfPoint = this._lsControlPoints[i];
						g.FillEllipse(Brushes.White, new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						g.DrawEllipse(Pens.Blue, pfPoint.X - 3, pfPoint.Y - 3, 6, 6);
					}
					break;
				case PathType.Circle:
					g.DrawRectangle(Pens.Red, this._rfArcRectangle.Left, this._rfArcRectangle.Top, this._rfArcRectangle.Width, this._rfArcRectangle.Height);
					// Draws the same radius line to the circle's start point.
					pfPivot = new PointF((this._lsControlPoints[9].X - this._lsControlPoints[8].X) * 2 + this._lsControlPoints[8].X, (this._lsControlPoints[9].Y - this._lsControlPoints[8].Y) * 2 + this._lsControlPoints[8].Y);
					g.DrawLine(Pens.Red, this._lsControlPoints[8], pfPivot);
					for (int i = 0; i < this._lsControlPoints.Count; i++)
					{
						pfPoint = this._lsControlPoints[i];
						g.FillEllipse(Brushes.White, new RectangleF(pfPoint.X - 3, pfPoint.Y - 3, 6, 6));
						g.DrawEllipse(Pens.Blue, pfPoint.X - 3, pfPoint.Y - 3, 6, 6);
					}
					break;
			}
			// Size handles are drawn last so they stay visible over the control points.
			this.ShowFontSizeHandle(g);
		}
		/// <summary>
		/// 显示字体缩放控制手柄
		/// </summary>
		/// <param name="g"></param>
		private void ShowFontSizeHandle(Graphics g)
		{
			RectangleF rfHandle;
			foreach (RectangleF rf in this._lsFontSizeHandle)
			{
				rfHandle = rf;
				g.FillRectangle(Brushes.Yellow, rfHandle.Left, rfHandle.Top, rfHandle.Width, rfHandle.Height);
				g.DrawRectangle(Pens.Black, rfHandle.Left, rfHandle.Top, rfHandle.Width, rfHandle.Height);
			}
		}
		/// <summary>
		/// 计算距离
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		private double Distance(PointF p1, PointF p2)
		{
			return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}
		/// <summary>
		/// 计算角度
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		private double CalculateAngle(PointF p1, PointF p2)
		{
			// Returns asin(dx / distance) in radians, between -pi/2 and pi/2. The sign of dy is
			// lost, so callers compare Y values to pick a vertical direction. Coincident points
			// give 0/0 and a NaN angle.
			double dR = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
			return Math.Asin((p2.X - p1.X) / dR);
		}
		/// <summary>
		/// 设置控制点的字体缩放
		/// </summary>
		private void InitFontSizeScale()
		{
			// A null path leaves the factor list as it is.
			if (this._mgpFlowPath.TranslatedPath == null)
				return;
			// Adds one factor of 1 per path point, indexed like PathPoints;
			// CalculateFontScaleByDistance and the size handles read it by point index. The list
			// is serialized, so a loaded object keeps its factors without this call.
			this._lsSymbolFontSizes.Clear();
			for (int i = 0; i < this._mgpFlowPath.TranslatedPath.PointCount; i++)
				this._lsSymbolFontSizes.Add(1f);
		}
		/// <summary>
		/// 构造字符路径组
		/// </summary>
		private void MakeSymbolPathes()
		{
			// Both lists are rebuilt in step, one entry per character. Empty text leaves them
			// empty, so placement and drawing then have nothing to do.
			this._lsSymbolPathes.Clear();
			this._lsSymbolTypes.Clear();
			if (this._strText == "")
				return;
			// Each character is outlined separately at the origin, with the font Height in pixels,
			// not points, as em size. Placement can then transform each one on its own.
			FontFamily ff = new FontFamily(this._strFontName);
			int nCount = this._strText.Length;
			for (int i = 0; i < nCount; i++)
			{
				GraphicsPath gp = new GraphicsPath();
				string sz = "";
				// With TextReverse the i-th outline comes from the i-th character counted from the
				// end. Later code that indexes the string must reverse the index the same way.
				if (this._bTextReverse)	// 生成反向文字
					sz = this._strText.Substring(nCount - i - 1, 1);
				else
					sz = this._strText.Substring(i, 1);
				gp.AddString(sz, ff, (int)this._fsFontStyle, 
					this._ftTextFont.Height, new Point(0, 0), StringFormat.GenericDefault);
				// Characters for which IsChineseLetter is true are stored through
				// MyGraphicsPath2's TranslatedPath; all others keep the raw AddString outline.
				if (this.IsChineseLetter(sz[0]))	// 中文字符
				{
					MyGraphicsPath2 mgp2 = new MyGraphicsPath2(gp);
					this._lsSymbolPathes.Add(mgp2.TranslatedPath);
				}
				else
				{
					// An ordinary space is given a rectangle Height/2 wide and Height tall, and
					// the ideographic space a full Height square. These shapes give the characters
					// a width in GetBounds and are never painted, because their type is not 1.
					if (sz == " ")
					{
						gp = new GraphicsPath();
						gp.AddRectangle(new Rectangle(0, 0, this._ftTextFont.Height / 2, this._ftTextFont.Height));
					}
					else if (sz == "\u3000")
					{
						gp = new GraphicsPath();
						gp.AddRectangle(new Rectangle(0, 0, this._ftTextFont.Height, this._ftTextFont.Height));
					}
					this._lsSymbolPathes.Add(gp);
				}
				// Type codes run parallel to the outline list, and Draw paints only entries of
				// type 1.
				byte b = 1;			// 非空格、非中文空格为默认类型1
				if (sz == " ")	// 空格
					b = 0;
				else if (sz == "\u3000")	// 中文空格
					b = 2;
				this._lsSymbolTypes.Add(b);
			}
		}
		/// <summary>
		/// 是否为中文
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private bool IsChineseLetter(char c)
		{
			// 0x4e00----0x9fff
			// 19968-40959
			if (c >= 0x4e00 && c <= 0x9fff)
				return true;
			else
				return false;
		}
		/// <summary>
		/// 构造字符矩阵组
		/// </summary>
		private void MakeSymbolMatrix()
		{
			// Both lists are cleared first, so placement always starts from the unplaced outlines
			// and never transforms placed ones twice.
			this._lsSymbolMatrix.Clear();
			this._lsDrawSymbolPathes.Clear();
			// Without a path only matrices are laid out in a row and no placed outlines are
			// produced, so Draw has nothing to paint. With a path, glyphs are placed along it.
			if (this._mgpFlowPath.TranslatedPath == null)
				this.MakeSymbolNonFlow();
			else
				this.MakeSymbolOnFlow();
			// The bound is refreshed after every placement and also overwrites Size.
			this.UpdateVailBound();
		}
		/// <summary>
		/// 计算文本长度
		/// </summary>
		/// <returns></returns>
		private double CalculateTextLength()
		{
			// Estimates the path length the text needs. Each outline's bound width is multiplied
			// by the size factor at the running total, measured from the path start, not from
			// StartPos. Zero-width outlines add half a font height, and each character adds
			// CharacterInterval. Widths 10, 10 and 0 with factors 1, height 12 and interval 2 give
			// 10 + 10 + 6 + 6 = 32.
			double dRet = 0;
			GraphicsPath gpPath = this._mgpFlowPath.TranslatedPath;
			for (int i = 0; i < this._lsSymbolPathes.Count; i++)
			{
				RectangleF rfBound = this._lsSymbolPathes[i].GetBounds();
				float fF = this.CalculateFontScaleByDistance(gpPath, dRet);
				dRet += rfBound.Width * fF;
				if (rfBound.Width == 0)
					dRet += this._ftTextFont.Height / 2 * fF;
			}
			dRet += this._nCharacterInterval * this._lsSymbolPathes.Count;	// 字符间隔
			return dRet;
		}
		/// <summary>
		/// 计算路径长度
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private double CalculatePathLength(GraphicsPath path)
		{
			// Walks the points by PathPointType: 0 starts a figure, 1 is a line point and 3 a
			// Bezier point, and 0x80 adds the close-subpath flag. Line points add straight
			// distances, and Bezier points are collected four at a time together with the previous
			// end point. Type 2 is skipped.
			if (path == null)
				return 0;
			double dRet = 0;
			int nCount = path.PointCount;
			PointF[] pf = new PointF[4];
			int n = 0;
			for (int i = 0; i < nCount; i++)
			{
				byte nType = path.PathTypes[i];
				switch (nType)
				{
					case 0x02:
						break;
					case 0x00: // Start
						pf[0] = path.PathPoints[i];
						n = 1;
						break;
					case 0x01:
					case 0x80 + 0x01:
						pf[1] = path.PathPoints[i];
						dRet += Distance(pf[0], pf[1]);
						pf[0] = path.PathPoints[i];
						break;
					case 0x03:
					case 0x80 + 0x03:
						pf[n] = path.PathPoints[i];
						n++;
						if (n >= 4)	// 贝兹曲线的长度，按分段折线的距离累加近似求出
						{
							double dL = 0;
							dL += Math.Sqrt((pf[0].X - pf[1].X) * (pf[0].X - pf[1].X) + (pf[0].Y - pf[1].Y) * (pf[0].Y - pf[1].Y));
							dL += Math.Sqrt((pf[1].X - pf[2].X) * (pf[1].X - pf[2].X) + (pf[1].Y - pf[2].Y) * (pf[1].Y - pf[2].Y));
							dL += Math.Sqrt((pf[2].X - pf[3].X) * (pf[2].X - pf[3].X) + (pf[2].Y - pf[3].Y) * (pf[2].Y - pf[3].Y));
							// Each cubic is sampled in steps of 2 / (control polygon length) in t.
							// A polygon 100 long gives step 0.02 and 50 chords whose lengths are
							// summed. The segment's end point becomes the start of the next one.
							double dD = 2 / dL;
							for (double j = 0; j < 1; j += dD)
							{
								double da = j;
								double db = j + dD;
								PointF p1 = new PointF();
								PointF p2 = new PointF();
								p1.X = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].X + 3 * (1 - da) * (1 - da) * da * pf[1].X + 3 * (1 - da) * da * da * pf[2].X + da * da * da * pf[3].X);
								p1.Y = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].Y + 3 * (1 - da) * (1 - da) * da * pf[1].Y + 3 * (1 - da) * da * da * pf[2].Y + da * da * da * pf[3].Y);
								p2.X = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].X + 3 * (1 - db) * (1 - db) * db * pf[1].X + 3 * (1 - db) * db * db * pf[2].X + db * db * db * pf[3].X);
								p2.Y = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].Y + 3 * (1 - db) * (1 - db) * db * pf[1].Y + 3 * (1 - db) * db * db * pf[2].Y + db * db * db * pf[3].Y);
								dRet += this.Distance(p1, p2);
							}
							pf[0] = pf[3];
							n = 1;
						}
						break;
				}
			}
			return dRet;
		}
		/// <summary>
		/// 计算线条定位
		/// </summary>
		/// <param name="path"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		private PointF CalculatePointByDistance(GraphicsPath path, double pos)
		{
			// Walks the path like CalculatePathLength and returns the point at distance pos,
			// interpolating inside the line segment or Bezier chord that contains it. Line
			// (0,0)–(100,0) with pos 25 gives f = 0.25 and (25,0). Intervals are half-open, so a
			// negative pos, a pos at or past the total length, or a null path returns (0,0).
			PointF pfRet = new PointF();
			if (path == null)
				return pfRet;
			double dPos = 0;
			int nCount = path.PointCount;
			PointF[] pf = new PointF[4];
			int n = 0;
			for (int i = 0; i < nCount; i++)
			{
				byte nType = path.PathTypes[i];
				switch (nType)
				{
					case 0x02:
						break;
					case 0x00:// Start
						pf[0] = path.PathPoints[i];
						n = 1;
						break;
					case 0x01:
					case 0x80 + 0x01:
						pf[1] = path.PathPoints[i];
						double dS = dPos;
						double dE = dPos + this.Distance(pf[0], pf[1]);
						if (pos >= dS && pos < dE)
						{
							float f = (float)((pos - dS) / (dE - dS));
							pfRet.X = (1 - f) * pf[0].X + f * pf[1].X;
							pfRet.Y = (1 - f) * pf[0].Y + f * pf[1].Y;
							return pfRet;
						}
						dPos = dE;
						pf[0] = path.PathPoints[i];
						break;
					case 0x03:
					case 0x80 + 0x03:
						pf[n] = path.PathPoints[i];
						n++;
						if (n >= 4)	// 贝兹曲线分段
						{
							double dL = 0;
							dL += Math.Sqrt((pf[0].X - pf[1].X) * (pf[0].X - pf[1].X) + (pf[0].Y - pf[1].Y) * (pf[0].Y - pf[1].Y));
							dL += Math.Sqrt((pf[1].X - pf[2].X) * (pf[1].X - pf[2].X) + (pf[1].Y - pf[2].Y) * (pf[1].Y - pf[2].Y));
							dL += Math.Sqrt((pf[2].X - pf[3].X) * (pf[2].X - pf[3].X) + (pf[2].Y - pf[3].Y) * (pf[2].Y - pf[3].Y));
							// Uses the same t step as CalculatePathLength, so distances here agree
							// with the computed path length.
							double dD = 2 / dL;
							for (double j = 0; j < 1; j += dD)
							{
								double da = j;
								double db = j + dD;
								PointF p1 = new PointF();
								PointF p2 = new PointF();
								p1.X = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].X + 3 * (1 - da) * (1 - da) * da * pf[1].X + 3 * (1 - da) * da * da * pf[2].X + da * da * da * pf[3].X);
								p1.Y = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].Y + 3 * (1 - da) * (1 - da) * da * pf[1].Y + 3 * (1 - da) * da * da * pf[2].Y + da * da * da * pf[3].Y);
								p2.X = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].X + 3 * (1 - db) * (1 - db) * db * pf[1].X + 3 * (1 - db) * db * db * pf[2].X + db * db * db * pf[3].X);
								p2.Y = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].Y + 3 * (1 - db) * (1 - db) * db * pf[1].Y + 3 * (1 - db) * db * db * pf[2].Y + db * db * db * pf[3].Y);
								double dS1 = dPos;
								double dE1 = dPos + this.Distance(p1, p2);
								if (pos >= dS1 && pos < dE1)
								{
									float f = (float)((pos - dS1) / (dE1 - dS1));
									pfRet.X = (1 - f) * p1.X + f * p2.X;
									pfRet.Y = (1 - f) * p1.Y + f * p2.Y;
									return pfRet;
								}
								dPos = dE1;
							}
							pf[0] = pf[3];
							n = 1;
						}
						break;
				}
			}
			return pfRet;
		}
		/// <summary>
		/// 定位计算
		/// </summary>
		/// <param name="path"></param>
		/// <param name="pos"></param>
		/// <returns></returns>
		private float CalculateFontScaleByDistance(GraphicsPath path, double pos)
		{
			// Same walk again, but it interpolates the per-point size factors instead of
			// positions, reading _lsSymbolFontSizes at each point's index; the list must be at
			// least as long as the path. A 100-long line with factors 1 and 2 gives 1.25 at pos
			// 25. An out-of-range pos or a null path gives 1.
			float s, fS = 1;
			if (path == null)
				return fS;
			double dPos = 0;
			int nCount = path.PointCount;
			PointF[] pf = new PointF[4];
			float[] f = new float[4];
			int n = 0;
			for (int i = 0; i < nCount; i++)
			{
				byte nType = path.PathTypes[i];
				switch (nType)
				{
					case 0x02:
						break;
					case 0x00: // Start
						pf[0] = path.PathPoints[i];
						f[0] = this._lsSymbolFontSizes[i];
						n = 1;
						break;
					case 0x01:
					case 0x80 + 0x01:
						pf[1] = path.PathPoints[i];
						f[1] = this._lsSymbolFontSizes[i];
						double dS = dPos;
						double dE = dPos + this.Distance(pf[0], pf[1]);
						if (pos >= dS && pos < dE)
						{
							s = (float)((pos - dS) / (dE - dS));
							fS = (1 - s) * f[0] + s * f[1];
							return fS;
						}
						dPos = dE;
						pf[0] = path.PathPoints[i];
						f[0] = this._lsSymbolFontSizes[i];
						break;
					case 0x03:
					case 0x80 + 0x03:
						pf[n] = path.PathPoints[i];
						f[n] = this._lsSymbolFontSizes[i];
						n++;
						if (n >= 4)
						{
							double dL = 0;
							dL += Math.Sqrt((pf[0].X - pf[1].X) * (pf[0].X - pf[1].X) + (pf[0].Y - pf[1].Y) * (pf[0].Y - pf[1].Y));
							dL += Math.Sqrt((pf[1].X - pf[2].X) * (pf[1].X - pf[2].X) + (pf[1].Y - pf[2].Y) * (pf[1].Y - pf[2].Y));
							dL += Math.Sqrt((pf[2].X - pf[3].X) * (pf[2].X - pf[3].X) + (pf[2].Y - pf[3].Y) * (pf[2].Y - pf[3].Y));
							double dD = 2 / dL;
							for (double j = 0; j < 1; j += dD)
							{
								double da = j;
								double db = j + dD;
								PointF p1 = new PointF();
								PointF p2 = new PointF();
								float f1 = 0, f2 = 0;
								p1.X = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].X + 3 * (1 - da) * (1 - da) * da * pf[1].X + 3 * (1 - da) * da * da * pf[2].X + da * da * da * pf[3].X);
								p1.Y = (float)((1 - da) * (1 - da) * (1 - da) * pf[0].Y + 3 * (1 - da) * (1 - da) * da * pf[1].Y + 3 * (1 - da) * da * da * pf[2].Y + da * da * da * pf[3].Y);
								// For Beziers the factors are blended with the same cubic weights
								// as the coordinates, then interpolated linearly along the chord,
								// so the size changes smoothly through the control points'
								// factors.
								f1 = (float)((1 - da) * (1 - da) * (1 - da) * f[0] + 3 * (1 - da) * (1 - da) * da * f[1] + 3 * (1 - da) * da * da * f[2] + da * da * da * f[3]);
								p2.X = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].X + 3 * (1 - db) * (1 - db) * db * pf[1].X + 3 * (1 - db) * db * db * pf[2].X + db * db * db * pf[3].X);
								p2.Y = (float)((1 - db) * (1 - db) * (1 - db) * pf[0].Y + 3 * (1 - db) * (1 - db) * db * pf[1].Y + 3 * (1 - db) * db * db * pf[2].Y + db * db * db * pf[3].Y);
								f2 = (float)((1 - db) * (1 - db) * (1 - db) * f[0] + 3 * (1 - db) * (1 - db) * db * f[1] + 3 * (1 - db) * db * db * f[2] + db * db * db * f[3]);
								double dS1 = dPos;
								double dE1 = dPos + this.Distance(p1, p2);
								if (pos >= dS1 && pos < dE1)
								{
									s = (float)((pos - dS1) / (dE1 - dS1));
									fS = (1 - s) * f1 + s * f2;
									return fS;
								}
								dPos = dE1;
							}
							pf[0] = pf[3];
							// The end factor carries over with the end point, so the next segment
							// continues from it.
							f[0] = f[3];
							n = 1;
						}
						break;
				}
			}
			return fS;
		}
		/// <summary>
		/// 沿轮廓线构造字符矩阵组
		/// </summary>
		private void MakeSymbolOnFlow()
		{
			// Top alignment lifts each glyph by one font height in its own frame. Outlines start
			// at the origin and extend downward, so this puts the glyph box above the path. Center
			// and Bottom leave the shift at 0 and place glyphs alike. The shift applies only in
			// the tangent-following direction mode.
			PointF pfLineAlign = new PointF(0, 0);	// 线条对齐方式下的偏移
			switch (this._laLineAlign)
			{
				case PathTextLineAlign.Top:
					pfLineAlign.Y = this._ftTextFont.Height;
					pfLineAlign.Y *= -1;
					break;
				case PathTextLineAlign.Center:
					break;
				case PathTextLineAlign.Bottom:
					pfLineAlign.Y = 0;
					break;
			}
			// Fixed directions rotate every glyph by a constant number of degrees. When the
			// direction's numeric value is 0, this value is replaced for each glyph by its tangent
			// angle.
			double dOffsetAngle = 0;
			switch (this._sbSymbolDirect)
			{
				case SymbolDirection.Left:
					dOffsetAngle = 270;
					break;
				case SymbolDirection.Top:
					break;
				case SymbolDirection.Bottom:
					dOffsetAngle = 180;
					break;
				case SymbolDirection.Right:
					dOffsetAngle = 90;
					break;
			}
			int nCount = this._lsSymbolPathes.Count;
			float fTemp = 0;
			// Positions are distances along the path. A 400-long path with StartPos 0.25 and
			// EndPos 1 gives a usable stretch from 100 to 400, 300 long.
			float fPathLength = (float)this.CalculatePathLength(this._mgpFlowPath.TranslatedPath);	// 路径长度可变
			float fTextLength = (float)this.CalculateTextLength();	// 文本长度可变
			float fStartPos = fPathLength * this._fStartPos;		// 文本起始位置协定
			float fEndPos = fPathLength * this._fEndPos;			// 文本结束位置协定
			float fCurLength = fEndPos - fStartPos;					// 可用线的长度
			float fDis = 0;											// 间距
			bool bDis = false;										// 判断是否间距对齐
			if (fCurLength < fTextLength || this._aAlign == PathTextAlign.Average)	// 文本超长或平均排列时按间距对齐
				bDis = true;
			if (!bDis)
			{
				switch (this._aAlign)
				{
					case PathTextAlign.Middle:
						// Shifts the start by half the spare length of the usable stretch. A 300-unit
						// stretch with 100 units of text and StartPos 0 puts the text at 100.
						fStartPos += (fCurLength - fTextLength) * 0.5f;
						break;
					case PathTextAlign.Right:
						// Right alignment ends the text half a font height before the end. End
						// 400, text 100 and height 12 give a start of 294.
						fStartPos = fEndPos - fTextLength - this._ftTextFont.Height / 2;
						break;
				}
			}
			else
			{
				// Even spacing ignores glyph widths: each glyph advances by the usable length
				// minus half a font height (integer division), divided by the character count. 300
				// usable, height 12 and 5 characters give glyphs 58.8 apart, and the last advance
				// ends 6 before fEndPos.
				fDis = (fCurLength - this._ftTextFont.Height / 2) / nCount;
			}
			fTemp = fStartPos;
			GraphicsPath gpPath = this._mgpFlowPath.TranslatedPath;
			// 增加等宽字符处理
			FontCharacter fcCharacter = new FontCharacter(this._ftTextFont);
			// Each glyph starts at the current distance fTemp, which is advanced before the glyph
			// is committed. The break below therefore drops the first glyph whose end would pass
			// fEndPos, and every glyph after it.
			for (int i = 0; i < nCount; i++)
			{
				Matrix mxDraw = new Matrix();
				Matrix mxScale = new Matrix();
				Matrix mxMove = new Matrix();
				// A distance outside the path gives (0,0) from CalculatePointByDistance.
				PointF pfFirst = this.CalculatePointByDistance(gpPath, fTemp);
				RectangleF rfBound = this._lsSymbolPathes[i].GetBounds();
				// 按字符宽度设置宽度
				rfBound.Width = (float)fcCharacter.GetCharWidth(this._bTextReverse ? this._strText[nCount - i - 1] : this._strText[i]);
				// The size factor is sampled at the glyph's start distance and scales the whole
				// glyph.
				float fFontScale = this.CalculateFontScaleByDistance(gpPath, fTemp);
				if (bDis)
					fTemp += fDis;
				else
				{
					fTemp += rfBound.Width * fFontScale + this._nCharacterInterval;	// 文本排列首对齐，字符间距根据每个字符的有效宽度定位
					if (rfBound.Width <= 0)
						fTemp += this._ftTextFont.Height / 2 * fFontScale + this._nCharacterInterval;
				}
				if (fTemp > fEndPos)
					break;
				if ((int)this._sbSymbolDirect == 0)
				{
					if (fTemp > fEndPos)
						fTemp = fEndPos;
					// The glyph is rotated to the chord from its start point to its end point.
					// Start (0,0) and end (10,10) give atan2(10,10), which is 45 degrees.
					PointF pf1 = this.CalculatePointByDistance(gpPath, fTemp);
					PointF pfD = new PointF(pf1.X - pfFirst.X, pf1.Y - pfFirst.Y);
					dOffsetAngle = Math.Atan2(pfD.Y, pfD.X);
					dOffsetAngle = dOffsetAngle * 180 / Math.PI;
				}
				float fWidth = rfBound.Width / 2;
				float fHeight = rfBound.Height / 2;
				// Matrix calls prepend by default, so they act on glyph points in reverse order:
				// alignment or centering shift first, then Offset, then the size factor, then
				// rotation, then the move to the path point. Offset is therefore measured in the
				// glyph's rotated frame and scales with the factor.
				mxDraw.Translate(pfFirst.X, pfFirst.Y);
				mxDraw.Rotate((float)dOffsetAngle, MatrixOrder.Prepend);
				mxDraw.Scale(fFontScale, fFontScale);
				mxDraw.Translate(0, -this._fOffset);
				// 调整其位置：沿线方向时按行对齐偏移，否则以字符中心定位
				if ((int)this._sbSymbolDirect == 0)
					mxDraw.Translate(pfLineAlign.X, pfLineAlign.Y);
				else
					mxDraw.Translate(-fWidth, -fHeight);
				// Placement works on a clone, so the origin-based outline stays untouched for the
				// next rebuild.
				GraphicsPath gSymbol = (GraphicsPath)this._lsSymbolPathes[i].Clone();
				gSymbol.Transform(mxDraw);
				this._lsDrawSymbolPathes.Add(gSymbol);
				this._lsSymbolMatrix.Add(mxDraw);
			}
		}
		/// <summary>
		/// 非轮廓线构造字符矩阵组
		/// </summary>
		private void MakeSymbolNonFlow()
		{
			// Only fills _lsSymbolMatrix, with translations that place outlines side by side from
			// x = 0. Each step uses the bound width, or half a font height for empty outlines, and
			// no placed outlines are produced. Widths 10 and 0 with height 12 put the third
			// outline at x = 16.
			int nCount = this._lsSymbolPathes.Count;
			float f = 0;
			for (int i = 0; i < nCount; i++)
			{
				Matrix mx = new Matrix();
				GraphicsPath g = this._lsSymbolPathes[i];
				RectangleF rfBound = this._lsSymbolPathes[i].GetBounds();
				PointF pf = new PointF(f, 0);
				mx.Translate(pf.X, pf.Y);
				// 排列位置
				f += rfBound.Width;
				if (rfBound.Width == 0)
					f += this._ftTextFont.Height / 2;
				this._lsSymbolMatrix.Add(mx);
			}
		}
		/// <summary>
		/// 刷新有效显示区
		/// </summary>
		private void UpdateVailBound()
		{
			// A null or empty path returns early, keeping the previous bound and Size.
			if (this._mgpFlowPath.TranslatedPath == null)
				return;
			if (this._mgpFlowPath.TranslatedPath.PointCount <= 0)
				return;
			GraphicsPath gpVaild = new GraphicsPath();
			if (this._bShowPath)
				gpVaild.AddPath(this._mgpFlowPath.TranslatedPath, false);
			// Glyph bounding boxes are unioned rather than outlines, plus the path when shown;
			// stroke widths are not included.
			int nCount = this._lsDrawSymbolPathes.Count;
			for (int i = 0; i < nCount; i++)
				gpVaild.AddRectangle(this._lsDrawSymbolPathes[i].GetBounds());
			this._rfValidBoundF = gpVaild.GetBounds();
			// A 3-unit margin is added on every side, so a union of (100,50,200,50) becomes
			// (97,47,206,56).
			float fOffset = 3;
			this._rfValidBoundF.X -= fOffset;
			this._rfValidBoundF.Y -= fOffset;
			this._rfValidBoundF.Width += fOffset * 2;
			this._rfValidBoundF.Height += fOffset * 2;
			// Size is reset to the bound's size. Draw's scale is therefore 1 after every rebuild,
			// and any resize from EndSize is dropped.
			this._sfSize = this._rfValidBoundF.Size;
		}
		#endregion
		#region Mouse Events
		/// <summary>
		/// 鼠标按下事件（编辑器内部）
		/// </summary>
		/// <param name="pf"></param>
		private void PointAt(PointF pf)
		{
			// Classifies a press in path coordinates in priority order: size handle (type 2), then
			// control point within 3 units (type 1), then inside the valid bound (type 0, index
			// -1), otherwise -1. Size handles win even where they overlap control points.
			GraphicsPath gp = this._mgpFlowPath.TranslatedPath;
			int nCount = this._lsFontSizeHandle.Count;
			this._nHitType = 2;
			for (int i = 0; i < nCount; i++)
			{
				if (this._lsFontSizeHandle[i].Contains(pf))
				{
					this._nHitIndex = i;
					return;
				}
			}
			this._nHitType = 1;
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine:
				case PathType.Curve:
					// For these types the control points are the path points themselves, so the
					// hit index is a PathPoints index.
					nCount = gp.PointCount;
					for (int i = 0; i < nCount; i++)
					{
						if (this.Distance(pf, gp.PathPoints[i]) < 3)
						{
							this._nHitIndex = i;
							return;
						}
					}
					break;
				case PathType.Rectangle:
					// Rectangle hit indexes refer to _lsControlPoints in the layout built by
					// MakeControlPoints.
					nCount = this._lsControlPoints.Count;
					for (int i = 0; i < nCount; i++)
					{
						if (this.Distance(pf, this._lsControlPoints[i]) < 3)
						{
							this._nHitIndex = i;
							return;
						}
					}
					break;
				case PathType.Arc:
				case PathType.Circle:
					nCount = this._lsControlPoints.Count;
					for (int i = 0; i < nCount; i++)
					{
						if (this.Distance(pf, this._lsControlPoints[i]) < 3)
						{
							this._nHitIndex = i;
							return;
						}
					}
					break;
			}
			this._nHitType = 0;
			this._nHitIndex = -1;
			if (this._rfValidBoundF.Contains(pf))
				return;
			this._nHitType = -1;
		}
		/// <summary>
		/// 鼠标按下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Expects a Panel as sender. AutoScrollPosition is negative when scrolled, so
			// subtracting it turns client coordinates into content coordinates: scrolled 50 down,
			// e.Y 10 becomes 60.
			Panel p = sender as Panel;
			this._ptPrevious = new Point(e.X - p.AutoScrollPosition.X, e.Y - p.AutoScrollPosition.Y);
			this.PointAt(this._ptPrevious);	// 鼠标按下，先确定目前点中的控制点类型
		}
		/// <summary>
		/// Left-button drags are dispatched by the hit type from the last press, each with the
		/// delta since the previous event, and the panel is invalidated so Draw shows the change.
		/// Other buttons do nothing and do not update the previous point.
		/// </summary>
		public void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Panel p = sender as Panel;
			Point ptMove = new Point(e.X - p.AutoScrollPosition.X, e.Y - p.AutoScrollPosition.Y);
			if (e.Button == MouseButtons.Left)
			{
				switch (this._nHitType)
				{
					case 0: // 选区
						this.MoveBlock(ptMove.X - this._ptPrevious.X, ptMove.Y - this._ptPrevious.Y);
						(sender as Panel).Invalidate();
						break;
					case 1: // 控制点
						this.MoveControlPoint(ptMove.X - this._ptPrevious.X, ptMove.Y - this._ptPrevious.Y);
						(sender as Panel).Invalidate();
						break;
					case 2: // FontSize
						this.MoveFontSizeHandle(ptMove, ptMove.X - this._ptPrevious.X, ptMove.Y - this._ptPrevious.Y);
						(sender as Panel).Invalidate();
						break;
					default:
						break;
				}
				// Storing the new point keeps each delta incremental, so handlers never receive
				// the total drag.
				this._ptPrevious = ptMove;
			}
		}
		/// <summary>
		/// 鼠标移动选区
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		private void MoveBlock(float cx, float cy)
		{
			// Moves the whole design. The path is transformed in place through TranslatedPath and
			// rewrapped, and placed outlines are shifted directly rather than re-placed, which
			// keeps the glyph layout unchanged.
			Matrix mxTrans = new Matrix();
			mxTrans.Translate(cx, cy);
			GraphicsPath g = this._mgpFlowPath.TranslatedPath;
			g.Transform(mxTrans);
			this._mgpFlowPath = new MyGraphicsPath2(g);
			foreach (GraphicsPath gp in this._lsDrawSymbolPathes)
			{
				gp.Transform(mxTrans);
			}
			// Arc and Circle handles are rebuilt from ArcRectangle, so the box must move too or
			// the handles would stay behind.
			if (this._ptPathType == PathType.Arc || this._ptPathType == PathType.Circle)
			{
				this._rfArcRectangle.Offset(cx, cy);
			}
			// Handles and bound are rebuilt to follow the moved geometry.
			this.MakeControlPoints();
			this.UpdateVailBound();
		}
		/// <summary>
		/// 鼠标移动控制点
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		private void MoveControlPoint(float cx, float cy)
		{
			// Acts only when PointAt found a control point.
			if (this._nHitIndex < 0)
				return;
			GraphicsPath gpFlow = this._mgpFlowPath.TranslatedPath, gp = null;
			PointF pf = PointF.Empty;
			double dDis = 0;
			// Edits are made on a copy of the points, and the path is rebuilt from it only once
			// the edit is accepted.
			PointF[] ptPoints = (PointF[])gpFlow.PathPoints.Clone();
			PointF[] ptArcControl;
			float fAngleStart, fAngleSweep;
			RectangleF rfTemp;
			PointF[] ptRoundAll;
			float fRoundAngleStart;
			RectangleF rfRoundTemp;
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine:
					pf = gpFlow.PathPoints[this._nHitIndex];
					pf.X += cx;
					pf.Y += cy;
					// Line and PolyLine reject the move when the dragged point would come within
					// one font height of a neighbour. With height 12, a neighbour exactly 12 units
					// away after the move blocks it.
					if (this._nHitIndex == 0)
						dDis = Distance(pf, ptPoints[this._nHitIndex + 1]);
					else if (this._nHitIndex == gpFlow.PointCount - 1)
						dDis = Distance(ptPoints[this._nHitIndex - 1], pf);
					else
						dDis = Math.Min(Distance(ptPoints[this._nHitIndex - 1], pf), Distance(pf, ptPoints[this._nHitIndex + 1]));
					if (dDis <= this._ftTextFont.Height)
						return;
					ptPoints[this._nHitIndex].X += cx;
					ptPoints[this._nHitIndex].Y += cy;
					// The new points keep the old PathTypes, and the same path object is reset,
					// refilled and rewrapped. The point count does not change, so the size factors
					// stay valid and only placement is redone.
					gp = new GraphicsPath(ptPoints, gpFlow.PathTypes);
					gpFlow.Reset();
					gpFlow.AddPath(gp, false);
					this._mgpFlowPath = new MyGraphicsPath2(gpFlow);
					this.MakeSymbolMatrix();
					break;
				case PathType.Curve:
					ptPoints[this._nHitIndex].X += cx;
					ptPoints[this._nHitIndex].Y += cy;
					// Dragging a Bezier end point (an index that is a multiple of 3) carries its
					// neighbouring control points along, keeping the curve's tangents. Control
					// points move alone.
					if (this._nHitIndex % 3 == 0)
					{
						if (this._nHitIndex > 0)
						{
							ptPoints[this._nHitIndex - 1].X += cx;
							ptPoints[this._nHitIndex - 1].Y += cy;
						}
						if (this._nHitIndex + 1 < ptPoints.Length)
						{
							ptPoints[this._nHitIndex + 1].X += cx;
							ptPoints[this._nHitIndex + 1].Y += cy;
						}
					}
					gp = new GraphicsPath(ptPoints, gpFlow.PathTypes);
					gpFlow.Reset();
					gpFlow.AddPath(gp, false);
					this._mgpFlowPath = new MyGraphicsPath2(gpFlow);
					this.MakeSymbolMatrix();
					break;
				case PathType.Rectangle:
					// Rectangle cases follow the control point layout 0 to 7. Every drag keeps
					// width and height at least one font height.
					switch (this._nHitIndex)
					{
						case 0:	// 左上块
							// A locked corner drag first squares the box to side max(width,
							// height), measured from the opposite corner's coordinates. It then
							// adds the horizontal delta to both coordinates and ignores cy. Width
							// 100 and height 60 square to 100 by 100 before the move.
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptPoints[1].X - ptPoints[0].X, ptPoints[3].Y - ptPoints[0].Y);
								ptPoints[0].X = ptPoints[1].X - xy;
								ptPoints[0].Y = ptPoints[3].Y - xy;
								ptPoints[0].X += cx;
								ptPoints[0].Y += cx;
								ptPoints[1].Y = ptPoints[0].Y;
								ptPoints[3].X = ptPoints[0].X;
								if (ptPoints[1].X - ptPoints[0].X < this._ftTextFont.Height)
								{
									ptPoints[0].X = ptPoints[1].X - this._ftTextFont.Height;
									ptPoints[3].X = ptPoints[0].X;
									ptPoints[0].Y = ptPoints[3].Y - this._ftTextFont.Height;
									ptPoints[1].Y = ptPoints[0].Y;
								}
							}
							else
							{
								ptPoints[0].X += cx;
								ptPoints[0].Y += cy;
								ptPoints[1].Y += cy;
								ptPoints[3].X += cx;
								if (ptPoints[1].X - ptPoints[0].X < this._ftTextFont.Height)
								{
									ptPoints[0].X = ptPoints[1].X - this._ftTextFont.Height;
									ptPoints[3].X = ptPoints[0].X;
								}
								if (ptPoints[3].Y - ptPoints[0].Y < this._ftTextFont.Height)
								{
									ptPoints[0].Y = ptPoints[3].Y - this._ftTextFont.Height;
									ptPoints[1].Y = ptPoints[0].Y;
								}
							}
							break;
						case 1:	// 上块
							ptPoints[0].Y += cy;
							ptPoints[1].Y += cy;
							if (ptPoints[3].Y - ptPoints[0].Y < this._ftTextFont.Height)
							{
								ptPoints[0].Y = ptPoints[3].Y - this._ftTextFont.Height;
								ptPoints[1].Y = ptPoints[0].Y;
							}
							break;
						case 2:	// 右上块
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptPoints[1].X - ptPoints[0].X, ptPoints[3].Y - ptPoints[0].Y);
								ptPoints[1].X = ptPoints[3].X + xy;
								ptPoints[1].Y = ptPoints[3].Y - xy;
								ptPoints[1].X += cx;
								ptPoints[1].Y -= cx;
								ptPoints[0].Y = ptPoints[1].Y;
								ptPoints[2].X = ptPoints[1].X;
								if (ptPoints[1].X - ptPoints[0].X < this._ftTextFont.Height)
								{
									ptPoints[1].X = ptPoints[0].X + this._ftTextFont.Height;
									ptPoints[2].X = ptPoints[1].X;
									ptPoints[1].Y = ptPoints[2].Y - this._ftTextFont.Height;
									ptPoints[0].Y = ptPoints[1].Y;
								}
							}
							else
							{
								ptPoints[1].X += cx;
								ptPoints[1].Y += cy;
								ptPoints[0].Y += cy;
								ptPoints[2].X += cx;
								if (ptPoints[1].X - ptPoints[0].X < this._ftTextFont.Height)
								{
									ptPoints[1].X = ptPoints[0].X + this._ftTextFont.Height;
									ptPoints[2].X = ptPoints[1].X;
								}
								if (ptPoints[2].Y - ptPoints[1].Y < this._ftTextFont.Height)
								{
									ptPoints[1].Y = ptPoints[2].Y - this._ftTextFont.Height;
									ptPoints[0].Y = ptPoints[1].Y;
								}
							}
							break;
						case 3:	// 右块
							ptPoints[1].X += cx;
							ptPoints[2].X += cx;
							if (ptPoints[1].X - ptPoints[0].X < this._ftTextFont.Height)
							{
								ptPoints[1].X = ptPoints[0].X + this._ftTextFont.Height;
								ptPoints[2].X = ptPoints[1].X;
							}
							break;
						case 4:	// 右下块
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptPoints[1].X - ptPoints[0].X, ptPoints[3].Y - ptPoints[0].Y);
								ptPoints[2].X = ptPoints[0].X + xy;
								ptPoints[2].Y = ptPoints[0].Y + xy;
								ptPoints[2].X += cx;
								ptPoints[2].Y += cx;
								ptPoints[3].Y = ptPoints[2].Y;
								ptPoints[1].X = ptPoints[2].X;
								if (ptPoints[2].X - ptPoints[3].X < this._ftTextFont.Height)
								{
									ptPoints[2].X = ptPoints[3].X + this._ftTextFont.Height;
									ptPoints[1].X = ptPoints[2].X;
									ptPoints[2].Y = ptPoints[1].Y + this._ftTextFont.Height;
									ptPoints[3].Y = ptPoints[2].Y;
								}
							}
							else
							{
								ptPoints[2].X += cx;
								ptPoints[2].Y += cy;
								ptPoints[3].Y += cy;
								ptPoints[1].X += cx;
								if (ptPoints[2].X - ptPoints[3].X < this._ftTextFont.Height)
								{
									ptPoints[2].X = ptPoints[3].X + this._ftTextFont.Height;
									ptPoints[1].X = ptPoints[2].X;
								}
								if (ptPoints[2].Y - ptPoints[1].Y < this._ftTextFont.Height)
								{
									ptPoints[2].Y = ptPoints[1].Y + this._ftTextFont.Height;
									ptPoints[3].Y = ptPoints[2].Y;
								}
							}
							break;
						case 5:	// 下块
							ptPoints[2].Y += cy;
							ptPoints[3].Y += cy;
							if (ptPoints[2].Y - ptPoints[1].Y < this._ftTextFont.Height)
							{
								ptPoints[2].Y = ptPoints[1].Y + this._ftTextFont.Height;
								ptPoints[3].Y = ptPoints[2].Y;
							}
							break;
						case 6:	// 左下块
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptPoints[1].X - ptPoints[0].X, ptPoints[3].Y - ptPoints[0].Y);
								ptPoints[3].X = ptPoints[1].X - xy;
								ptPoints[3].Y = ptPoints[1].Y + xy;
								ptPoints[3].X += cx;
								ptPoints[3].Y -= cx;
								ptPoints[2].Y = ptPoints[3].Y;
								ptPoints[0].X = ptPoints[3].X;
								if (ptPoints[2].X - ptPoints[3].X < this._ftTextFont.Height)
								{
									ptPoints[3].X = ptPoints[2].X - this._ftTextFont.Height;
									ptPoints[0].X = ptPoints[3].X;
									ptPoints[3].Y = ptPoints[0].Y + this._ftTextFont.Height;
									ptPoints[2].Y = ptPoints[3].Y;
								}
							}
							else
							{
								ptPoints[3].X += cx;
								ptPoints[3].Y += cy;
								ptPoints[2].Y += cy;
								ptPoints[0].X += cx;
								if (ptPoints[2].X - ptPoints[3].X < this._ftTextFont.Height)
								{
									ptPoints[3].X = ptPoints[2].X - this._ftTextFont.Height;
									ptPoints[0].X = ptPoints[3].X;
								}
								if (ptPoints[3].Y - ptPoints[0].Y < this._ftTextFont.Height)
								{
									ptPoints[3].Y = ptPoints[0].Y + this._ftTextFont.Height;
									ptPoints[2].Y = ptPoints[3].Y;
								}
							}
							break;
						case 7:	// 左块
							ptPoints[3].X += cx;
							ptPoints[0].X += cx;
							if (ptPoints[2].X - ptPoints[3].X < this._ftTextFont.Height)
							{
								ptPoints[3].X = ptPoints[2].X - this._ftTextFont.Height;
								ptPoints[0].X = ptPoints[3].X;
							}
							break;
					}
					// After a rectangle edit both placement and handles are rebuilt, since the
					// midpoints move with the corners.
					gp = new GraphicsPath(ptPoints, gpFlow.PathTypes);
					gpFlow.Reset();
					gpFlow.AddPath(gp, false);
					this._mgpFlowPath = new MyGraphicsPath2(gpFlow);
					this.MakeSymbolMatrix();
					this.MakeControlPoints();
					break;
				case PathType.Arc:
					// The arc's center handle (8) cannot be dragged.
					if (this._nHitIndex == 8)
						return;
					// The arc is edited through its box corners (control points 0 and 4) and its
					// two angle handles (9 and 10). Edge handles move one coordinate of one
					// corner.
					ptArcControl = new PointF[4];
					ptArcControl[0] = this._lsControlPoints[0];
					ptArcControl[1] = this._lsControlPoints[4];
					ptArcControl[2] = this._lsControlPoints[9];
					ptArcControl[3] = this._lsControlPoints[10];
					fAngleStart = this._fAngleStart;
					fAngleSweep = this._fAngleSweep;
					switch (this._nHitIndex)
					{
						case 0:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptArcControl[1].X - ptArcControl[0].X, ptArcControl[1].Y - ptArcControl[0].Y);
								ptArcControl[0].X = ptArcControl[1].X - xy;
								ptArcControl[0].Y = ptArcControl[1].Y - xy;
								ptArcControl[0].X += cx;
								ptArcControl[0].Y += cx;
							}
							else
							{
								ptArcControl[0].X += cx;
								ptArcControl[0].Y += cy;
							}
							break;
						case 1:
							ptArcControl[0].Y += cy;
							break;
						case 2:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptArcControl[1].X - ptArcControl[0].X, ptArcControl[1].Y - ptArcControl[0].Y);
								ptArcControl[0].Y = ptArcControl[1].Y - xy;
								ptArcControl[1].X = ptArcControl[0].X + xy;
								ptArcControl[0].Y -= cx;
								ptArcControl[1].X += cx;
							}
							else
							{
								ptArcControl[0].Y += cy;
								ptArcControl[1].X += cx;
							}
							break;
						case 3:
							ptArcControl[1].X += cx;
							break;
						case 4:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptArcControl[1].X - ptArcControl[0].X, ptArcControl[1].Y - ptArcControl[0].Y);
								ptArcControl[1].X = ptArcControl[0].X + xy;
								ptArcControl[1].Y = ptArcControl[0].Y + xy;
								ptArcControl[1].X += cx;
								ptArcControl[1].Y += cx;
							}
							else
							{
								ptArcControl[1].X += cx;
								ptArcControl[1].Y += cy;
							}
							break;
						case 5:
							ptArcControl[1].Y += cy;
							break;
						case 6:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptArcControl[1].X - ptArcControl[0].X, ptArcControl[1].Y - ptArcControl[0].Y);
								ptArcControl[0].X = ptArcControl[1].X - xy;
								ptArcControl[1].Y = ptArcControl[0].Y + xy;
								ptArcControl[0].X += cx;
								ptArcControl[1].Y -= cx;
							}
							else
							{
								ptArcControl[0].X += cx;
								ptArcControl[1].Y += cy;
							}
							break;
						case 7:
							ptArcControl[0].X += cx;
							break;
						case 9: // 起始角度块
							ptArcControl[2].X += cx;
							ptArcControl[2].Y += cy;
							// The start angle is measured from the center to the dragged handle
							// with Atan2, which is positive clockwise in screen coordinates, as
							// AddArc angles are.
							fAngleStart = (float)Math.Atan2(ptArcControl[2].Y - this._lsControlPoints[8].Y, ptArcControl[2].X - this._lsControlPoints[8].X);
							fAngleStart *= 57.29747f;
							break;
						case 10: // 结束角度块
							ptArcControl[3].X += cx;
							ptArcControl[3].Y += cy;
							fAngleSweep = (float)Math.Atan2(ptArcControl[3].Y - this._lsControlPoints[8].Y, ptArcControl[3].X - this._lsControlPoints[8].X);
							fAngleSweep *= 57.29747f;
							// The end handle gives an absolute angle; subtracting the start turns
							// it into the sweep AddArc expects.
							fAngleSweep -= fAngleStart;
							break;
					}
					// The new box is the bounding rectangle of the edited points. A side below one
					// font height is set to the font height and anchored at the old right or
					// bottom edge: width 5 with height 12 and old right 200 gives X 188 and width
					// 12.
					rfTemp = this.BoundOfPoints(ptArcControl);
					if (rfTemp.Width < this._ftTextFont.Height)
					{
						rfTemp.Width = (float)this._ftTextFont.Height;
						rfTemp.X = this._rfArcRectangle.Right - rfTemp.Width;
					}
					if (rfTemp.Height < this._ftTextFont.Height)
					{
						rfTemp.Height = (float)this._ftTextFont.Height;
						rfTemp.Y = this._rfArcRectangle.Bottom - rfTemp.Height;
					}
					// Angles are normalised to the 0 to 360 range before the trial arc is built.
					fAngleStart = this.FormatAngle(fAngleStart);
					fAngleSweep = this.FormatAngle(fAngleSweep);
					gpFlow = new GraphicsPath();
					gpFlow.AddArc(rfTemp, fAngleStart, fAngleSweep);
					// The edit is dropped and everything stays unchanged when the trial arc has no
					// points or is shorter than one font height.
					if (gpFlow.PointCount <= 0 || CalculatePathLength(gpFlow) < _ftTextFont.Height)
						return;
					// A committed arc can have a different point count, so the size factors are
					// reset before placement.
					this._fAngleStart = fAngleStart;
					this._fAngleSweep = fAngleSweep;
					this._rfArcRectangle = rfTemp;
					this._mgpFlowPath = new MyGraphicsPath2(gpFlow);
					this.InitFontSizeScale();
					this.MakeSymbolMatrix();
					this.MakeControlPoints();
					break;
				case PathType.Circle:
					// Circle mirrors the arc logic with a single angle handle (9), which rotates
					// where the full ellipse starts; its center handle cannot be dragged either.
					if (this._nHitIndex == 8)
						return;
					ptRoundAll = new PointF[3];
					ptRoundAll[0] = this._lsControlPoints[0];
					ptRoundAll[1] = this._lsControlPoints[4];
					ptRoundAll[2] = this._lsControlPoints[9];
					fRoundAngleStart = this._fAngleStart;
					switch (this._nHitIndex)
					{
						case 0:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptRoundAll[1].X - ptRoundAll[0].X, ptRoundAll[1].Y - ptRoundAll[0].Y);
								ptRoundAll[0].X = ptRoundAll[1].X - xy;
								ptRoundAll[0].Y = ptRoundAll[1].Y - xy;
								ptRoundAll[0].X += cx;
								ptRoundAll[0].Y += cx;
							}
							else
							{
								ptRoundAll[0].X += cx;
								ptRoundAll[0].Y += cy;
							}
							break;
						case 1:
							ptRoundAll[0].Y += cy;
							break;
						case 2:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptRoundAll[1].X - ptRoundAll[0].X, ptRoundAll[1].Y - ptRoundAll[0].Y);
								ptRoundAll[0].Y = ptRoundAll[1].Y - xy;
								ptRoundAll[1].X = ptRoundAll[0].X + xy;
								ptRoundAll[0].Y -= cx;
								ptRoundAll[1].X += cx;
							}
							else
							{
								ptRoundAll[0].Y += cy;
								ptRoundAll[1].X += cx;
							}
							break;
						case 3:
							ptRoundAll[1].X += cx;
							break;
						case 4:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptRoundAll[1].X - ptRoundAll[0].X, ptRoundAll[1].Y - ptRoundAll[0].Y);
								ptRoundAll[1].X = ptRoundAll[0].X + xy;
								ptRoundAll[1].Y = ptRoundAll[0].Y + xy;
								ptRoundAll[1].X += cx;
								ptRoundAll[1].Y += cx;
							}
							else
							{
								ptRoundAll[1].X += cx;
								ptRoundAll[1].Y += cy;
							}
							break;
						case 5:
							ptRoundAll[1].Y += cy;
							break;
						case 6:
							if (_bLockAspectRatio)
							{
								float xy = Math.Max(ptRoundAll[1].X - ptRoundAll[0].X, ptRoundAll[1].Y - ptRoundAll[0].Y);
								ptRoundAll[0].X = ptRoundAll[1].X - xy;
								ptRoundAll[1].Y = ptRoundAll[0].Y + xy;
								ptRoundAll[0].X += cx;
								ptRoundAll[1].Y -= cx;
							}
							else
							{
								ptRoundAll[0].X += cx;
								ptRoundAll[1].Y += cy;
							}
							break;
						case 7:
							ptRoundAll[0].X += cx;
							break;
						case 9: // 旋转角度块
							ptRoundAll[2].X += cx;
							ptRoundAll[2].Y += cy;
							fRoundAngleStart = (float)Math.Atan2(ptRoundAll[2].Y - this._lsControlPoints[8].Y, ptRoundAll[2].X - this._lsControlPoints[8].X);
							fRoundAngleStart *= 57.29747f;
							break;
					}
					rfRoundTemp = this.BoundOfPoints(ptRoundAll);
					if (rfRoundTemp.Width < this._ftTextFont.Height)
					{
						rfRoundTemp.Width = (float)this._ftTextFont.Height;
						rfRoundTemp.X = this._rfArcRectangle.Right - rfRoundTemp.Width;
					}
					if (rfRoundTemp.Height < this._ftTextFont.Height)
					{
						rfRoundTemp.Height = (float)this._ftTextFont.Height;
						rfRoundTemp.Y = this._rfArcRectangle.Bottom - rfRoundTemp.Height;
					}
					fAngleStart = this.FormatAngle(fRoundAngleStart);
					gpFlow = new GraphicsPath();
					gpFlow.AddArc(rfRoundTemp, fAngleStart, 360);
					if (gpFlow.PointCount <= 0 || CalculatePathLength(gpFlow) < _ftTextFont.Height)
						return;
					this._fAngleStart = fRoundAngleStart;
					this._rfArcRectangle = rfRoundTemp;
					this._mgpFlowPath = new MyGraphicsPath2(gpFlow);
					this.InitFontSizeScale();
					this.MakeSymbolMatrix();
					this.MakeControlPoints();
					break;
			}
			// Handles are refreshed for every type, including Line, PolyLine and Curve, whose
			// cases do not rebuild them.
			this.MakeControlPoints();
		}
		/// <summary>
		/// 旋转角度标准化（0～360°）
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private float FormatAngle(float a)
		{
			// C#'s remainder keeps the sign, so the loop may run more than once: -30 becomes 330,
			// -400 becomes -40 and then 320, and 450 becomes 90. 360 itself is kept.
			while (a < 0 || a > 360)
				a = (a + 360) % 360;
			return a;
		}
		/// <summary>
		/// 返回点集合最外侧的矩形框
		/// </summary>
		/// <param name="points">点集合数组</param>
		/// <returns></returns>
		private RectangleF BoundOfPoints(PointF[] points)
		{
			return BoundOfPoints(points, 0, points.Length);
		}
		/// <summary>
		/// 返回点集合最外侧的矩形框
		/// </summary>
		/// <param name="points"></param>
		/// <param name="start"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		private RectangleF BoundOfPoints(PointF[] points, int start, int count)
		{
			// Fewer than two points yield a 1 by 1 rectangle at the origin.
			RectangleF rectRet = new RectangleF(0, 0, 1, 1);
			if (points.Length <= 1)
				return rectRet;
			// x1 and y1 track the maxima, x2 and y2 the minima.
			float x1 = points[0].X, x2 = points[0].X, y1 = points[0].Y, y2 = points[0].Y;
			for (int i = start, iMax = start + count; i < iMax; i++)
			{
				if (points[i].X > x1)
					x1 = points[i].X;
				if (points[i].X < x2)
					x2 = points[i].X;
				if (points[i].Y > y1)
					y1 = points[i].Y;
				if (points[i].Y < y2)
					y2 = points[i].Y;
			}
			rectRet.X = x2;
			rectRet.Y = y2;
			rectRet.Width = x1 - x2;
			rectRet.Height = y1 - y2;
			return rectRet;
		}

		/// <summary>
		/// 鼠标移动字体尺寸控制手柄
		/// </summary>
		/// <param name="pfNew"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		private void MoveFontSizeHandle(PointF pfNew, float cx, float cy)
		{
			// Changes one per-point size factor by the drag, in units of font height, and never
			// lets a factor drop below 0.1. Outlines are unchanged; only placement and handles are
			// rebuilt at the end.
			if (this._nHitIndex < 0)
				return;
			GraphicsPath gpFlow = this._mgpFlowPath.TranslatedPath;
			float fHandleDis = this._ftTextFont.Height;
			double fAngle = 0;
			double fScale = 0;
			double fAngleNew = 0;
			PointF pfPoint = PointF.Empty;
			int nP = 0;
			RectangleF rfHandle;
			switch (this._ptPathType)
			{
				case PathType.Line:
				case PathType.PolyLine:
					if (this._nHitIndex == 0)
					{
						fAngle = CalculateAngle(gpFlow.PathPoints[0], gpFlow.PathPoints[1]);
						// End handles use the drag component along the end segment, max(|cx·cos
						// a|, |cy·sin a|). The sign comes from comparing the handle-to-anchor
						// angle with the mouse-to-handle angle: equal signs grow the factor,
						// opposite signs shrink it. With height 12, a component of 6 changes the
						// factor by 0.5.
						fScale = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
						rfHandle = this._lsFontSizeHandle[0];
						pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
						fAngle = CalculateAngle(pfPoint, gpFlow.PathPoints[0]);
						fAngleNew = CalculateAngle(pfNew, pfPoint);
						if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
							this._lsSymbolFontSizes[0] += (float)(fScale / this._ftTextFont.Height);
						else
							this._lsSymbolFontSizes[0] -= (float)(fScale / this._ftTextFont.Height);
						this._lsSymbolFontSizes[0] = Math.Max(0.1f, this._lsSymbolFontSizes[0]);
					}
					else if (this._nHitIndex == this._lsFontSizeHandle.Count - 1)
					{
						// For Line and PolyLine there is one handle per point, so the last handle
						// index and the last factor index agree.
						nP = this._lsSymbolFontSizes.Count - 1;
						fAngle = CalculateAngle(gpFlow.PathPoints[nP - 1], gpFlow.PathPoints[nP]);
						fScale = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
						rfHandle = this._lsFontSizeHandle[nP];
						pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
						fAngle = CalculateAngle(pfPoint, gpFlow.PathPoints[nP]);
						fAngleNew = CalculateAngle(pfNew, pfPoint);
						if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
							this._lsSymbolFontSizes[nP] += (float)(fScale / this._ftTextFont.Height);
						else
							this._lsSymbolFontSizes[nP] -= (float)(fScale / this._ftTextFont.Height);
						this._lsSymbolFontSizes[nP] = Math.Max(0.1f, this._lsSymbolFontSizes[nP]);
					}
					else
					{
						// Interior handles sit above their point, so dragging up (negative cy)
						// enlarges. A cy of -6 with height 12 adds 0.5.
						this._lsSymbolFontSizes[this._nHitIndex] -= cy / this._ftTextFont.Height;
						this._lsSymbolFontSizes[this._nHitIndex] = Math.Max(0.1f, this._lsSymbolFontSizes[this._nHitIndex]);
					}
					break;
				case PathType.Curve:
					if (this._nHitIndex == 0)
					{
						fAngle = CalculateAngle(gpFlow.PathPoints[0], gpFlow.PathPoints[1]);
						double fDis = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
						rfHandle = this._lsFontSizeHandle[0];
						pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
						fAngle = CalculateAngle(pfPoint, gpFlow.PathPoints[0]);
						fAngleNew = CalculateAngle(pfNew, pfPoint);
						if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
							this._lsSymbolFontSizes[0] += (float)(fDis / this._ftTextFont.Height);
						else
							this._lsSymbolFontSizes[0] -= (float)(fDis / this._ftTextFont.Height);
						this._lsSymbolFontSizes[0] = Math.Max(0.1f, this._lsSymbolFontSizes[0]);
					}
					else if (this._nHitIndex == this._lsFontSizeHandle.Count - 1)
					{
						// Curve handles skip points, so here the handle index and the factor index
						// differ: the handle is the last in the handle list, the factor the last
						// in the factor list.
						nP = this._lsFontSizeHandle.Count - 1;
						fAngle = CalculateAngle(gpFlow.PathPoints[gpFlow.PointCount - 2], gpFlow.PathPoints[gpFlow.PointCount - 1]);
						double fDis = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
						rfHandle = this._lsFontSizeHandle[nP];
						pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
						fAngle = CalculateAngle(pfPoint, gpFlow.PathPoints[gpFlow.PointCount - 1]);
						fAngleNew = CalculateAngle(pfNew, pfPoint);
						nP = this._lsSymbolFontSizes.Count - 1;
						if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
							this._lsSymbolFontSizes[nP] += (float)(fDis / this._ftTextFont.Height);
						else
							this._lsSymbolFontSizes[nP] -= (float)(fDis / this._ftTextFont.Height);
						this._lsSymbolFontSizes[nP] = Math.Max(0.1f, this._lsSymbolFontSizes[nP]);
					}
					else
					{
						// Interior curve handle k belongs to path point 3k, as laid out by
						// MakeControlPoints.
						this._lsSymbolFontSizes[this._nHitIndex * 3] -= cy / this._ftTextFont.Height;
						this._lsSymbolFontSizes[this._nHitIndex * 3] = Math.Max(0.1f, this._lsSymbolFontSizes[this._nHitIndex * 3]);
					}
					break;
				case PathType.Rectangle:
					switch (this._nHitIndex)
					{
						// Each rectangle handle grows its factor when dragged outward: up for 0,
						// right for 1, down for 2 and left for 3.
						case 0:
							this._lsSymbolFontSizes[0] -= cy / this._ftTextFont.Height;
							this._lsSymbolFontSizes[0] = Math.Max(0.1f, this._lsSymbolFontSizes[0]);
							break;
						case 1:
							this._lsSymbolFontSizes[1] += cx / this._ftTextFont.Height;
							this._lsSymbolFontSizes[1] = Math.Max(0.1f, this._lsSymbolFontSizes[1]);
							break;
						case 2:
							this._lsSymbolFontSizes[2] += cy / this._ftTextFont.Height;
							this._lsSymbolFontSizes[2] = Math.Max(0.1f, this._lsSymbolFontSizes[2]);
							break;
						case 3:
							this._lsSymbolFontSizes[3] -= cx / this._ftTextFont.Height;
							this._lsSymbolFontSizes[3] = Math.Max(0.1f, this._lsSymbolFontSizes[3]);
							break;
					}
					break;
				case PathType.Arc:
					switch (this._nHitIndex)
					{
						case 0:
							// Arc handle 0 belongs to the first arc point and handle 1 to the
							// last. Each takes its direction from the radius through control point
							// 9 or 10.
							fAngle = CalculateAngle(this._lsControlPoints[9], this._lsControlPoints[8]);
							fScale = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
							rfHandle = this._lsFontSizeHandle[0];
							pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
							fAngle = CalculateAngle(pfPoint, this._lsControlPoints[8]);
							fAngleNew = CalculateAngle(pfNew, pfPoint);
							if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
								this._lsSymbolFontSizes[0] += (float)(fScale / this._ftTextFont.Height);
							else
								this._lsSymbolFontSizes[0] -= (float)(fScale / this._ftTextFont.Height);
							this._lsSymbolFontSizes[0] = Math.Max(0.1f, this._lsSymbolFontSizes[0]);
							break;
						case 1:
							nP = this._lsFontSizeHandle.Count - 1;
							fAngle = CalculateAngle(this._lsControlPoints[10], this._lsControlPoints[8]);
							fScale = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
							rfHandle = this._lsFontSizeHandle[nP];
							pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
							fAngle = CalculateAngle(pfPoint, this._lsControlPoints[8]);
							fAngleNew = CalculateAngle(pfNew, pfPoint);
							nP = this._lsSymbolFontSizes.Count - 1;
							if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
								this._lsSymbolFontSizes[nP] += (float)(fScale / this._ftTextFont.Height);
							else
								this._lsSymbolFontSizes[nP] -= (float)(fScale / this._ftTextFont.Height);
							this._lsSymbolFontSizes[nP] = Math.Max(0.1f, this._lsSymbolFontSizes[nP]);
							break;
					}
					break;
				case PathType.Circle:
					// Circle has only one size handle, so the hit index is not consulted.
					fAngle = CalculateAngle(this._lsControlPoints[9], this._lsControlPoints[8]);
					double fDisRound = Math.Max(Math.Abs(cx * Math.Cos(fAngle)), Math.Abs(cy * Math.Sin(fAngle)));
					rfHandle = this._lsFontSizeHandle[0];
					pfPoint = new PointF(rfHandle.X + rfHandle.Width / 2, rfHandle.Y + rfHandle.Height / 2);
					fAngle = CalculateAngle(pfPoint, this._lsControlPoints[8]);
					fAngleNew = CalculateAngle(pfNew, pfPoint);
					if (Math.Abs(fAngle + fAngleNew) == Math.Abs(fAngle) + Math.Abs(fAngleNew))
						this._lsSymbolFontSizes[0] += (float)(fDisRound / this._ftTextFont.Height);
					else
						this._lsSymbolFontSizes[0] -= (float)(fDisRound / this._ftTextFont.Height);
					this._lsSymbolFontSizes[0] = Math.Max(0.1f, this._lsSymbolFontSizes[0]);
					break;
			}
			// Placement and handles are rebuilt so glyphs and handles follow the new factors.
			this.MakeSymbolMatrix();
			this.MakeControlPoints();
		}
		#endregion
		#region Mouse Move Draging
		/// <summary>
		/// 取得外接矩形
		/// </summary>
		/// <returns></returns>
		public override Rectangle GetBound()
		{
			// Produces integer bounds that still cover the fractional box. X 10.7 and width 20.2
			// give left 10 and width (int)(20.2 + 0.7 + 0.5) = 21, reaching 31.
			Point pt1 = new Point((int)(this._pfLocation.X), (int)(this._pfLocation.Y));
			return new Rectangle(pt1.X, pt1.Y, (int)(this._sfSize.Width + this._pfLocation.X - pt1.X + 0.5f), (int)(this._sfSize.Height + this._pfLocation.Y - pt1.Y + 0.5f));
		}
		/// <summary>
		/// 取得优化矩形
		/// </summary>
		/// <returns></returns>
		public override Region GetRgn()
		{
			RectangleF rfRect = new RectangleF(this._pfLocation, this._sfSize);
			// When selected, the region grows by 8 to take in the handles, which reach 7 units
			// outside the box (centers 4 out, radius 3).
			if (this._bSelected)
				rfRect.Inflate(8, 8);
			return new Region(rfRect);
		}
		/// <summary>
		/// 判断点是否在绘制区域内
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override bool PtInRgn(Point point)
		{
			return PointInRgn(GetRgn(), point);
		}
		/// <summary>
		/// 命中测试
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override int HitTest(Point point)
		{
			// Returns -1 outside the region and 0 inside the box. Otherwise it returns a handle
			// code when the point falls in one of the 8 by 8 squares around the selection handles;
			// handle codes are returned only while selected.
			Region rgn = this.GetRgn();
			if (!PointInRgn(rgn, point))
			{
				return -1;
			}

			// The box test runs before the handle tests, so any point inside the box is reported
			// as a move.
			rgn = new Region(new RectangleF(this._pfLocation, this._sfSize));
			if (PointInRgn(rgn, point))
			{
				return 0;
			}

			if (this.IsSelected)
			{
				SizeF sfSize = this._sfSize;
				PointF pfLocation = this._pfLocation;
				float fZoom = 1f;
				RectangleF rfPoint = RectangleF.Empty;

				// 左上
				pfLocation = this._pfLocation;
				pfLocation.X -= fZoom * 4;
				pfLocation.Y -= fZoom * 4;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 1;

				// 上
				pfLocation = this._pfLocation;
				pfLocation.X += sfSize.Width / 2;
				pfLocation.Y -= fZoom * 4.5f;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 5;

				// 右上
				pfLocation = this._pfLocation;
				pfLocation.X += sfSize.Width + fZoom * 4;
				pfLocation.Y -= fZoom * 4;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 2;

				// 左
				pfLocation = this._pfLocation;
				pfLocation.X -= fZoom * 4;
				pfLocation.Y += sfSize.Height / 2;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 8;

				// 左下
				pfLocation = this._pfLocation;
				pfLocation.X -= fZoom * 4;
				pfLocation.Y += sfSize.Height + fZoom * 4;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 4;

				// 下
				pfLocation = this._pfLocation;
				pfLocation.X += sfSize.Width / 2;
				pfLocation.Y += sfSize.Height + fZoom * 4;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 7;

				// 右下
				pfLocation = this._pfLocation;
				pfLocation.X += sfSize.Width + fZoom * 4;
				pfLocation.Y += sfSize.Height + fZoom * 4;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 3;

				// 右
				pfLocation = this._pfLocation;
				pfLocation.X += sfSize.Width + fZoom * 4;
				pfLocation.Y += sfSize.Height / 2;
				rfPoint = new RectangleF(pfLocation, new SizeF(0, 0));
				rfPoint.Inflate(fZoom * 4, fZoom * 4);
				if (rfPoint.Contains(point))
					return 6;
			}
			return -1;
		}
		/// <summary>
		/// 绘制拖动状态
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
		{
			// The preview rectangle is the box shifted by the screen offset and the drag delta,
			// then zoomed. As in DrawSizing, it is drawn a second time on the first move after a
			// drag ends.
			RectangleF rfNewRect = new RectangleF(this._pfLocation.X, this._pfLocation.Y
				, this._sfSize.Width, this._sfSize.Height);
			rfNewRect.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
			if (this._fZoom != 1)
			{
				rfNewRect.X *= this._fZoom;
				rfNewRect.Y *= this._fZoom;
				rfNewRect.Width *= this._fZoom;
				rfNewRect.Height *= this._fZoom;
			}
			WndAPI.Rectangle32(g, new PointF(rfNewRect.Left, rfNewRect.Top),
				new PointF(rfNewRect.Right, rfNewRect.Bottom), 2);
			if (this._bFirstMove)
			{
				WndAPI.Rectangle32(g, new PointF(rfNewRect.Left, rfNewRect.Top),
					new PointF(rfNewRect.Right, rfNewRect.Bottom), 2);
				this._bFirstMove = false;
			}
		}
		/// <summary>
		/// 结束拖动
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void EndDrag(int cx, int cy)
		{
			// Dragging changes only Location. Path coordinates stay put because Draw maps the
			// bound onto Location.
			this._pfLocation.X += cx;
			this._pfLocation.Y += cy;
			// Re-arms the first-move flag for the next preview.
			this._bFirstMove = true;
		}
		/// <summary>
		/// 重装载
		/// </summary>
		public override void OnReload()
		{
			// Field initializers do not run for NonSerialized fields when the object is
			// deserialized. Every cached list, pen, brush and font is therefore recreated before
			// the rebuild.
			this._lsSymbolPathes = new List<GraphicsPath>();
			this._lsDrawSymbolPathes = new List<GraphicsPath>();
			this._lsSymbolTypes = new List<byte>();
			this._lsSymbolMatrix = new List<Matrix>();
			this._lsFontSizeHandle = new List<RectangleF>();
			this._lsControlPoints = new List<PointF>();
			this._sbTextBrush = new SolidBrush(this._clrTextFillColor);
			this._pTextOutlinePen = new Pen(this._clrTextFillColor, this._fTextOutLineWidth);
			this._pTextOutlinePen.LineJoin = LineJoin.Round;
			this._pTextOutlinePen.Alignment = PenAlignment.Outset;
			this._pPathPen = new Pen(this._clrPathColor, this._fPathWidth);
			this._pPathPen.DashStyle = this._dsPathStyle;
			this._ftTextFont = new Font(this._strFontName, this._fFontSize, this._fsFontStyle, GraphicsUnit.Point);
			// Size is saved and restored around the rebuild because UpdateVailBound would replace
			// a stored resize with the bound size. InitFontSizeScale is not called, so the
			// serialized per-point factors survive.
			SizeF sz = this._sfSize;
			this.MakeSymbolPathes();
			this.MakeSymbolMatrix();
			this.MakeControlPoints();
			this._sfSize = sz;
		}
		#endregion
		#region Others
		public override GraphicsPath GetGraphicsPath()
		{
			// Combines clones of the placed outlines into one path, translated so the bound's
			// top-left corner sits at Location, with no scale applied.
			GraphicsPath gpRet = new GraphicsPath();
			foreach (GraphicsPath g in this._lsDrawSymbolPathes)
			{
				gpRet.AddPath((GraphicsPath)g.Clone(), false);
			}
			Matrix mx = new Matrix();
			// Append order applies the bound shift first and the Location move second. With bound
			// left 97 and Location.X 10, x = 100 moves to 13.
			mx.Translate(-this._rfValidBoundF.Left, -this._rfValidBoundF.Top, MatrixOrder.Append);
			mx.Translate(this._pfLocation.X, this._pfLocation.Y, MatrixOrder.Append);
			gpRet.Transform(mx);
			return gpRet;
		}
		#endregion
	}
}
