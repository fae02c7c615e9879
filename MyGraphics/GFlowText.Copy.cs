/*
 * Lays a string along an editable flow path (line, polyline, Bezier curve, rectangle, arc or
 * circle) and draws it as glyph outlines. MakeSymbolPathes builds one outline per character.
 * MakeSymbolOnFlow places each outline by arc length, with a size factor interpolated from
 * _lsSymbolFontSizes, which holds one factor per path point. UpdateVailBound then stores the
 * padded bound in ValidBoundF and Size. The mouse handlers edit the path, control points or
 * factors in path coordinates, the space Draw uses in design mode; otherwise Draw maps ValidBoundF
 * onto the Location/Size box, which sizing and dragging change. Copy and OnReload rebuild the
 * unserialized caches in the order outlines, matrices, control points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// 文本流对象
    /// </summary>
    [Serializable]
    public class GFlowText : GBase
    {
        /// <summary>
        /// 精度
        /// </summary>
        private const double _dPrecision = 2;

        /// <summary>
        /// 设计模式
        /// </summary>
        bool _bDesignMode = false;

        /// <summary>
        /// 设计模式
        /// </summary>
        public bool DesignMode
        {
            // Design mode makes Draw use raw path coordinates plus the editing overlay instead of
            // the Location/Size mapping. PointAt also compares pointer positions with path
            // coordinates directly.
            get { return _bDesignMode; }
            set { _bDesignMode = value; }
        }

        /// <summary>
        /// 路径类型
        /// </summary>
        private PathType _ptPathType = PathType.Line;

        /// <summary>
        /// 路径类型
        /// </summary>
        public PathType PathType
        {
            get { return _ptPathType; }
            set
            {
                _ptPathType = value;
                // Arc and Circle paths are rebuilt from ArcRectangle and AngleStart; Arc also uses
                // AngleSweep, while Circle always sweeps 360. Both go through the FlowPath setter,
                // so RefreshAll runs and every per-point size factor goes back to 1. For Line,
                // PolyLine, Curve and Rectangle the current path is kept, and only the type read
                // by layout, handles and hit tests changes.
                if (_ptPathType == PathType.Arc)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, _fAngleSweep);
                    FlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
                else if (_ptPathType == PathType.Circle)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, 360);
                    FlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
            }
        }

        /// <summary>
        /// 路径样式，缺省实线
        /// </summary>
        private DashStyle _dsPathStyle = DashStyle.Solid;

        /// <summary>
        /// 路径样式，缺省实线
        /// </summary>
        public DashStyle PathStyle
        {
            get { return _dsPathStyle; }
            set
            {
                _dsPathStyle = value;
                // The path pen is not serialized. The constructor, Copy and OnReload create it, so
                // after deserialization this setter needs OnReload to have run first. Only drawing
                // is affected; nothing is laid out again.
                _pPathPen.DashStyle = _dsPathStyle;
            }
        }

        /// <summary>
        /// 字体名
        /// </summary>
        private string _strFontName = "黑体";

        /// <summary>
        /// 字体名
        /// </summary>
        public string FontName
        {
            get { return _strFontName; }
            set
            {
                _strFontName = value;
                // System.Drawing.Font is immutable, so a change of name, style or size builds a
                // new Font. RefreshAll then rebuilds outlines, layout and handles, and resets
                // every per-point size factor to 1, which discards handle edits. The size here is
                // in points, while outline and spacing code uses Font.Height, the integer line
                // spacing in pixels.
                _ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);
                RefreshAll();
            }
        }

        /// <summary>
        /// 字体风格
        /// </summary>
        private FontStyle _fsFontStyle = FontStyle.Regular;

        /// <summary>
        /// 字体风格
        /// </summary>
        public FontStyle FontStyle
        {
            get { return _fsFontStyle; }
            set
            {
                _fsFontStyle = value;
                _ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);
                RefreshAll();
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        private float _fFontSize = 9;

        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize
        {
            get { return _fFontSize; }
            set
            {
                _fFontSize = value;
                _ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);
                RefreshAll();
            }
        }

        /// <summary>
        /// 文本内容
        /// </summary>
        private string _strText = "";

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text
        {
            get { return _strText; }
            set
            {
                _strText = value;
                // New text goes through RefreshAll, so per-point size factors return to 1 even
                // though the path itself has not changed.
                RefreshAll();
            }
        }

        /// <summary>
        /// 字符间隔
        /// </summary>
        private int _nCharacterInterval = 2;

        /// <summary>
        /// 字符间隔
        /// </summary>
        public int CharacterInterval
        {
            get { return _nCharacterInterval; }
            set
            {
                _nCharacterInterval = value;
                // Only placement depends on the spacing. MakeSymbolOnFlow adds it after each glyph
                // and CalculateTextLength adds it once per glyph, so the outlines are kept and
                // just the matrices and bound are rebuilt.
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 流路径
        /// </summary>
        private SPDATA.MyGraphicsPath2 _mgpFlowPath = new SPDATA.MyGraphicsPath2();

        /// <summary>
        /// 流路径
        /// </summary>
        public SPDATA.MyGraphicsPath2 FlowPath
        {
            get { return _mgpFlowPath; }
            set
            {
                _mgpFlowPath = value;
                // Assigning a path runs RefreshAll. It resizes the factor list to the new point
                // count with every factor at 1, then rebuilds outlines, placement and handles.
                RefreshAll();
            }
        }

        /// <summary>
        /// 字符方向
        /// </summary>
        private SymbolDirection _sbSymbolDirect = SymbolDirection.Auto;

        /// <summary>
        /// 字符方向
        /// </summary>
        public SymbolDirection SymbolDirect
        {
            get { return _sbSymbolDirect; }
            set
            {
                _sbSymbolDirect = value;
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 对齐
        /// </summary>
        private PathTextAlign _aAlign = PathTextAlign.Left;

        /// <summary>
        /// 对齐
        /// </summary>
        public PathTextAlign Align
        {
            get { return _aAlign; }
            set
            {
                _aAlign = value;
                // Alignment only changes where placement starts and how glyphs advance, so the
                // outlines stay and MakeSymbolMatrix places them again.
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 行对齐
        /// </summary>
        private PathTextLineAlign _laLineAlign = PathTextLineAlign.Top;

        /// <summary>
        /// 行对齐
        /// </summary>
        public PathTextLineAlign LineAlign
        {
            get { return _laLineAlign; }
            set
            {
                _laLineAlign = value;
                // Line alignment only shifts auto-oriented glyphs. Fixed directions centre each
                // glyph on its anchor instead, see MakeSymbolOnFlow.
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 偏移
        /// </summary>
        private float _fOffset = 0;

        /// <summary>
        /// 偏移
        /// </summary>
        public float Offset
        {
            get { return _fOffset; }
            set
            {
                _fOffset = value;
                // Offset moves glyphs off the path in unscaled glyph units. In the glyph matrix it
                // is prepended after the size factor, so it acts before scaling: Offset 5 at
                // factor 2 shifts a glyph 10 units.
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 开始位置
        /// </summary>
        private float _fStartPos = 0;

        /// <summary>
        /// 开始位置
        /// </summary>
        public float StartPos
        {
            get { return _fStartPos; }
            set
            {
                _fStartPos = value;
                // StartPos and EndPos are fractions of the measured path length. A start past the
                // end is pulled to 0.1 before the end, floored at 0: with EndPos 0.5, setting 0.8
                // stores 0.4, and with EndPos 0.05 it stores 0. A start equal to the end is
                // accepted, and neither value is otherwise held to 0..1.
                if (_fStartPos > _fEndPos)
                {
                    _fStartPos = Math.Max(_fEndPos - 0.1f, 0);
                }
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 结束位置
        /// </summary>
        private float _fEndPos = 1;

        /// <summary>
        /// 结束位置
        /// </summary>
        public float EndPos
        {
            get { return _fEndPos; }
            set
            {
                _fEndPos = value;
                // An end at or before the start is pushed 0.1 past it, capped at 1. With StartPos
                // 0.3, setting 0.2 stores 0.4; with StartPos 0.95 it stores 1.
                if (_fEndPos <= _fStartPos)
                {
                    _fEndPos = Math.Min(_fStartPos + 0.1f, 1);
                }
                MakeSymbolMatrix();
            }
        }

        /// <summary>
        /// 是否逆序
        /// </summary>
        private bool _bTextReverse = false;

        /// <summary>
        /// 是否逆序
        /// </summary>
        public bool TextReverse
        {
            get { return _bTextReverse; }
            set
            {
                _bTextReverse = value;
                // Reversal changes which character each outline holds, so outlines must be rebuilt
                // before MakeSymbolMatrix. MakeSymbolMatrix clones _lsSymbolPathes and picks each
                // glyph's character by the same reversed index to get its width.
                MakeSymbolPathes();
                MakeSymbolMatrix();    //重算外框
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        private PointF _pfLocation = PointF.Empty;

        /// <summary>
        /// 位置
        /// </summary>
        public PointF Location
        {
            get { return _pfLocation; }
            // Location and Size only describe the box Draw maps ValidBoundF into outside design
            // mode, so setting them does not lay out the glyphs again.
            set { _pfLocation = value; }
        }

        /// <summary>
        /// x位置
        /// </summary>
        public float X
        {
            get { return _pfLocation.X; }
            // _pfLocation is a field, so writing its X in place persists; the same holds for Y,
            // and for Width and Height on _sfSize below.
            set { _pfLocation.X = value; }
        }
        /// <summary>
        /// y位置
        /// </summary>
        public float Y
        {
            get { return _pfLocation.Y; }
            set { _pfLocation.Y = value; }
        }

        /// <summary>
        /// 缩放
        /// </summary>
        private SizeF _sfSize = SizeF.Empty;

        /// <summary>
        /// 缩放
        /// </summary>
        public SizeF Size
        {
            get { return _sfSize; }
            // UpdateVailBound overwrites Size with ValidBoundF's size whenever the path has
            // points. A stretch set here or by EndSize therefore lasts only until the next layout;
            // Copy and OnReload save and restore it around their rebuild.
            set { _sfSize = value; }
        }
        /// <summary>
        /// 宽度缩放
        /// </summary>
        public float Width
        {
            get { return _sfSize.Width; }
            set { _sfSize.Width = value; }
        }
        /// <summary>
        /// 高度缩放
        /// </summary>
        public float Height
        {
            get { return _sfSize.Height; }
            set { _sfSize.Height = value; }
        }

        /// <summary>
        /// 是否显示流路径
        /// </summary>
        private bool _bShowPath = false;

        /// <summary>
        /// 是否显示流路径
        /// </summary>
        public bool ShowPath
        {
            get { return _bShowPath; }
            set
            {
                _bShowPath = value;
                // ValidBoundF includes the flow path only while it is shown. Toggling this can
                // grow or shrink the bound, and because UpdateVailBound copies the bound into Size
                // it also resets Size.
                UpdateVailBound();
            }
        }

        /// <summary>
        /// 流路径颜色
        /// </summary>
        private Color _clrPathColor = Color.Black;

        /// <summary>
        /// 流路径颜色
        /// </summary>
        public Color PathColor
        {
            get { return _clrPathColor; }
            set
            {
                _clrPathColor = value;
                _pPathPen.Color = _clrPathColor;
            }
        }

        /// <summary>
        /// 流路径宽度
        /// </summary>
        private float _fPathWidth = 1;

        /// <summary>
        /// 流路径宽度
        /// </summary>
        public float PathWidth
        {
            get { return _fPathWidth; }
            set
            {
                _fPathWidth = value;
                _pPathPen.Width = value;
            }
        }

        /// <summary>
        /// 文本轮廓颜色
        /// </summary>
        private Color _clrTextOutLineColor = Color.Black;

        /// <summary>
        /// 文本轮廓颜色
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
        /// 文本轮廓宽度
        /// </summary>
        private float _fTextOutLineWidth = 1;

        /// <summary>
        /// 文本轮廓宽度
        /// </summary>
        public float TextOutLineWidth
        {
            get { return _fTextOutLineWidth; }
            set
            {
                _fTextOutLineWidth = value;
                // Besides the outline pen, this width sets the white ring of the Outline effect,
                // which Draw strokes at half of it.
                _pTextOutlinePen.Width = value;
            }
        }
        /// <summary>
        /// 文本填充色
        /// </summary>
        private Color _clrTextFillColor = Color.Black;

        /// <summary>
        /// 文本填充色
        /// </summary>
        public Color TextFillColor
        {
            get { return _clrTextFillColor; }
            set
            {
                _clrTextFillColor = value;
                _sbTextBrush.Color = value;
                // The outline pen takes the fill colour here, in the constructor, in Copy and in
                // OnReload, so glyph fill and stroke share one colour.
                _pTextOutlinePen.Color = value;
            }
        }

        /// <summary>
        /// 文本效果
        /// </summary>
        private TextEffect _teTextEffect = TextEffect.None;

        /// <summary>
        /// 文本效果
        /// </summary>
        public TextEffect TextEffect
        {
            get { return _teTextEffect; }
            // Read only when drawing; no layout depends on the effect.
            set { _teTextEffect = value; }
        }

        /// <summary>
        /// 有效矩形
        /// </summary>
        private RectangleF _rfValidBoundF = RectangleF.Empty;

        /// <summary>
        /// 有效矩形
        /// </summary>
        public RectangleF ValidBoundF
        {
            // Read-only. UpdateVailBound sets it to the bounds of the glyphs, plus the path when
            // shown, padded by 3 on every side; Copy copies it.
            get { return _rfValidBoundF; }
        }

        /// <summary>
        /// 椭圆区域矩形
        /// </summary>
        private RectangleF _rfArcRectangle = RectangleF.Empty;

        /// <summary>
        /// 椭圆区域矩形
        /// </summary>
        public RectangleF ArcRectangle
        {
            get { return _rfArcRectangle; }
            set
            {
                _rfArcRectangle = value;
                // Unlike PathType, this writes _mgpFlowPath directly, so RefreshAll does not run.
                // The factor list, glyph matrices, bound and control points stay as they were
                // until a later call rebuilds them. For other path types only the field changes.
                if (_ptPathType == PathType.Arc)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, _fAngleSweep);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
                else if (_ptPathType == PathType.Circle)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, 360);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
            }
        }

        /// <summary>
        /// 起始角度
        /// </summary>
        private float _fAngleStart = 0;

        /// <summary>
        /// 起始角度
        /// </summary>
        public float AngleStart
        {
            get { return _fAngleStart; }
            set
            {
                _fAngleStart = value;
                // Like ArcRectangle, this writes the path field directly, so layout and handles
                // keep the previous arc until something rebuilds them.
                if (_ptPathType == PathType.Arc)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, _fAngleSweep);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
                else if (_ptPathType == PathType.Circle)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, 360);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                }
            }
        }

        /// <summary>
        /// 扫掠角度
        /// </summary>
        private float _fAngleSweep = 0;

        /// <summary>
        /// 扫掠角度
        /// </summary>
        public float AngleSweep
        {
            get { return _fAngleSweep; }
            set
            {
                _fAngleSweep = value;
                // The sweep only matters for Arc; a Circle always sweeps 360 from AngleStart.
                if (_ptPathType == PathType.Arc)
                {
                    GraphicsPath gp = new GraphicsPath();
                    gp.AddArc(_rfArcRectangle, _fAngleStart, _fAngleSweep);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                    // The sweep can change how many points AddArc emits.
                    // CalculateFontScaleByDistance and MakeControlPoints index _lsSymbolFontSizes
                    // by path point, so the list is refilled with one factor of 1 per new point.
                    // Glyph matrices are not rebuilt here.
                    InitFontSizeScale();
                }
            }
        }

        /// <summary>
        /// 是否锁定高宽比
        /// </summary>
        [NonSerialized]
        private bool _bLockAspectRatio = false;

        /// <summary>
        /// 是否锁定高宽比
        /// </summary>
        public bool LockAspectRatio
        {
            // Write-only flag read by MoveControlPoint. For the corner points of Rectangle, Arc
            // and Circle, it first squares the box on its larger side and then moves the corner
            // diagonally by cx alone. It is not serialized, so it reads false after a reload.
            set { _bLockAspectRatio = value; }
        }

        /// <summary>
        /// 中心点
        /// </summary>
        public override Point Center
        {
            // Rounds to the nearest whole unit by adding 0.5 and truncating: Location (10.2, 5)
            // with Size (7, 3) gives (14, 7). Truncation goes toward zero, so negative coordinates
            // round differently.
            get { return new Point((int)(_pfLocation.X + _sfSize.Width / 2 + 0.5f), (int)(_pfLocation.Y + _sfSize.Height / 2 + 0.5f)); }
        }

        /// <summary>
        /// 符号轮廓，初始未经变换
        /// </summary>
        [NonSerialized]
        private List<GraphicsPath> _lsSymbolPathes = new List<GraphicsPath>();
        /// <summary>
        /// 变换后用于绘制的符号轮廓
        /// </summary>
        [NonSerialized]
        private List<GraphicsPath> _lsDrawSymbolPathes = new List<GraphicsPath>();
        /// <summary>
        /// 字符类型
        /// 0为半角空格，1为普通字符，2为全角空格
        /// </summary>
        [NonSerialized]
        private List<Byte> _lsSymbolTypes = new List<byte>();
        /// <summary>
        /// 符号变换矩阵
        /// </summary>
        [NonSerialized]
        private List<Matrix> _lsSymbolMatrix = new List<Matrix>();
        /// <summary>
        /// 符号字体比例尺
        /// </summary>
        private List<float> _lsSymbolFontSizes = new List<float>();

        /// <summary>
        /// 描点句柄
        /// </summary>
        [NonSerialized]
        private List<RectangleF> _lsFontSizeHandle = new List<RectangleF>();
        /// <summary>
        /// 控制点
        /// </summary>
        [NonSerialized]
        private List<PointF> _lsControlPoints = new List<PointF>();

        /// <summary>
        /// 文本填充色画刷
        /// </summary>
        [NonSerialized]
        private SolidBrush _sbTextBrush = null;

        /// <summary>
        /// 文本轮廓色画笔
        /// </summary>
        [NonSerialized]
        private Pen _pTextOutlinePen = null;

        /// <summary>
        /// 路径线画笔
        /// </summary>
        [NonSerialized]
        private Pen _pPathPen = null;

        /// <summary>
        /// 上一点
        /// </summary>
        [NonSerialized]
        private Point _ptPrevious = Point.Empty;
        /// <summary>
        /// 已击中物件索引
        /// </summary>
        [NonSerialized]
        private int _nHitIndex = -1;
        /// <summary>
        /// 击中方式
        /// 0代表击中本体
        /// 1代表击中控制点
        /// 2代表击中比例尺控制句柄
        /// </summary>
        [NonSerialized]
        private int _nHitType = -1;

        /// <summary>
        /// 用于计算字符的长宽(因为原先保存的图片字符宽度都为0)
        /// </summary>
        [NonSerialized]
        private Font _ftTextFont = null;
        #region 类成员相关
        /// <summary>
        /// Creates the drawing objects that are not serialized. Copy and OnReload repeat the same
        /// setup, and OnReload also applies the dash style, so a new pen or brush must be added in
        /// all three places. No layout runs here, so a new object has no outlines, matrices or
        /// handles until text, a font property or FlowPath is set.
        /// </summary>
        public GFlowText()
        {
            _nID = ObjectIDs.FlowText;

            // 构造画刷画笔
            _sbTextBrush = new SolidBrush(_clrTextFillColor);
            _pTextOutlinePen = new Pen(_clrTextFillColor, _fTextOutLineWidth);
            _pTextOutlinePen.LineJoin = LineJoin.Round;
            _pTextOutlinePen.Alignment = PenAlignment.Outset;
            _pPathPen = new Pen(_clrPathColor, _fPathWidth);

            // 构造文本字体
            _ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);
        }

        public override GBase Copy()
        {
            GFlowText m = new GFlowText();

            // 基本属性
            m._aAlign = _aAlign;
            // Fields are copied directly rather than through the setters. Each font, text or path
            // setter would call RefreshAll and reset the copied per-point factors to 1.
            m._bLockAspectRatio = _bLockAspectRatio;
            m._bShowPath = _bShowPath;
            m._bTextReverse = _bTextReverse;
            m._clrTextFillColor = _clrTextFillColor;
            m._clrTextOutLineColor = _clrTextOutLineColor;
            m._clrPathColor = _clrPathColor;
            m._fAngleStart = _fAngleStart;
            m._fAngleSweep = _fAngleSweep;
            m._fEndPos = _fEndPos;
            m._fFontSize = _fFontSize;
            m._fOffset = _fOffset;
            m._fsFontStyle = _fsFontStyle;
            m._fStartPos = _fStartPos;
            m._fTextOutLineWidth = _fTextOutLineWidth;
            m._laLineAlign = _laLineAlign;
            // The copy gets its own wrapper object, built from the source's current path.
            m._mgpFlowPath = new SPDATA.MyGraphicsPath2(_mgpFlowPath.TranslatedPath);
            m._nCharacterInterval = _nCharacterInterval;
            m._pfLocation = _pfLocation;
            m._ptPathType = _ptPathType;
            m._rfArcRectangle = _rfArcRectangle;
            m._rfValidBoundF = _rfValidBoundF;
            m._sbSymbolDirect = _sbSymbolDirect;
            m._strFontName = _strFontName;
            m._strText = _strText;
            m._teTextEffect = _teTextEffect;
            // The per-point factors are copied before layout, because MakeSymbolMatrix and
            // MakeControlPoints read them.
            m._lsSymbolFontSizes.AddRange(_lsSymbolFontSizes.ToArray());
            m._dsPathStyle = _dsPathStyle;
            m._fPathWidth = _fPathWidth;

            // 构造画刷画笔
            m._sbTextBrush = new SolidBrush(_clrTextFillColor);
            m._pTextOutlinePen = new Pen(_clrTextFillColor, _fTextOutLineWidth);
            m._pTextOutlinePen.LineJoin = LineJoin.Round;
            m._pTextOutlinePen.Alignment = PenAlignment.Outset;
            m._pPathPen = new Pen(_clrPathColor, _fPathWidth);
            m._pPathPen.DashStyle = _dsPathStyle;

            // 构造文本字体
            m._ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);

            // 构造路径、控制点以及绘制参数
            m.MakeSymbolPathes();
            // Order matters: placement clones the outlines built just before, and control points
            // read the factors and the font set above.
            m.MakeSymbolMatrix();
            m.MakeControlPoints();
            // Layout ends in UpdateVailBound, which overwrites _sfSize with the bound's size. The
            // source size is applied afterwards so a stretched box stays stretched.
            m._sfSize = _sfSize;
            return m;
        }

        /// <summary>
        /// 判定两个对象是否相等
        /// </summary>
        /// <param name="gft">对象A，要转成文本对象才能够用</param>
        /// <param name="gft_b">对象B，要转成文本对象才能够用</param>
        /// <returns>真代表相等，否则为不相等</returns>
        public bool MyEquals(GFlowText gft, GFlowText gft_b)
        {
            // Compares the two arguments, not this instance, with exact equality on each listed
            // property, so floats such as StartPos must match exactly. DesignMode, LockAspectRatio
            // and the per-point size factors are not compared, and a null argument throws.
            if (gft.ShowPath != gft_b.ShowPath ||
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
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 绘制与坐标变换
        /// <summary>
        /// In design mode, path and glyphs are drawn in their own path coordinates under the
        /// caller's transform. Otherwise ValidBoundF is stretched onto the Location/Size box.
        /// Transform, smoothing and graphics state are put back before return.
        /// </summary>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            GraphicsState gs_original = g.Save();   //保存原始图形状态
            SmoothingMode sm_original = g.SmoothingMode;
            Matrix m_original = g.Transform;        //保存原始变换矩阵
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // m_result keeps the caller's transform for the selection handles, which are placed in
            // Location/Size units. Outside design mode, m_original is replaced below by the object
            // mapping.
            Matrix m_result = g.Transform;

            if (!_bDesignMode)
            {
                // 位置与比例控制
                g.TranslateTransform(_pfLocation.X, _pfLocation.Y);
                // With the translations around it, this maps ValidBoundF onto Location/Size.
                // Example: ValidBoundF (50,40,100,20), Location (10,10), Size (200,20) sends point
                // (50,40) to (10,10) and (150,60) to (210,30). It needs a non-empty ValidBoundF,
                // which holds once UpdateVailBound has run on a path with points, thanks to its
                // padding.
                g.ScaleTransform(_sfSize.Width / _rfValidBoundF.Width, _sfSize.Height / _rfValidBoundF.Height);
                g.TranslateTransform(-_rfValidBoundF.X, -_rfValidBoundF.Y);
                // Saved after the object mapping, so resetting to m_original in the shadow loop
                // and at the end returns to this mapping rather than the caller's.
                m_original = g.Transform;
            }
            if (_bShowPath)
            {
                // The path shares the glyphs' coordinates, so it follows the same mapping.
                g.DrawPath(_pPathPen, _mgpFlowPath.TranslatedPath);  //可见则画流路径
            }
            // 字符变换
            int nCount = _lsDrawSymbolPathes.Count;
            // Only _lsDrawSymbolPathes is drawn. Layout can stop before the last character, but
            // the drawn list is a prefix of the outline list, so index i still matches
            // _lsSymbolTypes. Each effect skips types 0 and 2, the space placeholders.
            switch (_teTextEffect)
            {
                case TextEffect.Shadow:
                    {
                        // The shadow is black at half the fill alpha, by integer division: alpha
                        // 255 gives 127.
                        Brush bs = new SolidBrush(Color.FromArgb(_clrTextFillColor.A / 2, 0, 0, 0));
                        Pen p = new Pen(Color.FromArgb(_clrTextFillColor.A / 2, 0, 0, 0));
                        for (int i = 0; i < nCount; i++)
                        {
                            if (_lsSymbolTypes[i] == 0 || _lsSymbolTypes[i] == 2) continue;
                            // Each shadow is offset by one unit in the current, possibly scaled,
                            // coordinates. The transform then returns to m_original before the
                            // glyph is painted on top.
                            g.TranslateTransform(1, 1);
                            g.FillPath(bs, _lsDrawSymbolPathes[i]);
                            g.DrawPath(p, _lsDrawSymbolPathes[i]);
                            g.Transform = m_original;
                            g.FillPath(_sbTextBrush, _lsDrawSymbolPathes[i]);
                            g.DrawPath(_pTextOutlinePen, _lsDrawSymbolPathes[i]);
                        }
                        break;
                    }
                case TextEffect.Outline:
                    // Outline paints the glyph, strokes it with the outline pen, strokes it again
                    // with a white pen half as wide, then fills once more. The last fill puts the
                    // glyph body back over the parts of both strokes that fall inside it.
                    Pen pn = new Pen(Color.White, _fTextOutLineWidth / 2);
                    pn.LineJoin = LineJoin.Round;
                    pn.Alignment = PenAlignment.Outset;
                    for (int i = 0; i < nCount; i++)
                    {
                        if (_lsSymbolTypes[i] == 0 || _lsSymbolTypes[i] == 2) continue;
                        g.FillPath(_sbTextBrush, _lsDrawSymbolPathes[i]);
                        g.DrawPath(_pTextOutlinePen, _lsDrawSymbolPathes[i]);
                        g.DrawPath(pn, _lsDrawSymbolPathes[i]);
                        g.FillPath(_sbTextBrush, _lsDrawSymbolPathes[i]);
                    }
                    break;
                // Bound draws the glyphs plainly, then frames ValidBoundF, including its 3-unit
                // padding, with the path pen.
                case TextEffect.Bound:
                    for (int i = 0; i < nCount; i++)
                    {
                        if (_lsSymbolTypes[i] == 0 || _lsSymbolTypes[i] == 2) continue;
                        g.FillPath(_sbTextBrush, _lsDrawSymbolPathes[i]);
                        g.DrawPath(_pTextOutlinePen, _lsDrawSymbolPathes[i]);
                    }
                    // 画边界
                    g.DrawRectangle(_pPathPen, _rfValidBoundF.X, _rfValidBoundF.Y, _rfValidBoundF.Width, _rfValidBoundF.Height);
                    break;
                default:
                    for (int i = 0; i < nCount; i++)
                    {
                        if (_lsSymbolTypes[i] == 0 || _lsSymbolTypes[i] == 2) continue;
                        g.FillPath(_sbTextBrush, _lsDrawSymbolPathes[i]);
                        g.DrawPath(_pTextOutlinePen, _lsDrawSymbolPathes[i]);
                    }
                    break;
            }
            // Clears any leftover transform. In design mode m_original is still the caller's
            // transform, so the overlay below is drawn in path coordinates.
            g.Transform = m_original;
            if (_bDesignMode)
            {
                // A translucent wash marks the layout bound while editing, beneath the control
                // points and size handles.
                Brush bs = new SolidBrush(Color.FromArgb(32, 50, 50, 255));
                g.FillRectangle(bs, _rfValidBoundF.X, _rfValidBoundF.Y, _rfValidBoundF.Width, _rfValidBoundF.Height);
                ShowControlPoints(g);
            }
            else if (_bSelected)
            {
                // Selection handles use the caller's transform, because their positions come from
                // Location and Size, not from ValidBoundF.
                g.Transform = m_result;
                ShowSelectedPoint(g);
            }
            g.SmoothingMode = sm_original;
            g.Restore(gs_original);                    // 恢复原始图形状态
        }

        /// <summary>
        /// 画最后一次选中点
        /// </summary>
        /// <param name="g"></param>
        private void ShowSelectedPoint(Graphics g)
        {
            // Draws eight round handles, 6 units across, centred 4 units outside the Location/Size
            // box at the corners and edge midpoints, close to where HitTest looks for them.
            // Example: Location (100,50), Size (40,20) puts the top-left centre at (96,46), the
            // top-middle at (120,46) and the right-middle at (144,60).
            SizeF size = _sfSize;
            PointF pf = _pfLocation;
            float xm = 1;
            RectangleF re = RectangleF.Empty;
            Pen pen = new Pen(Brushes.Black, xm);
            pf = _pfLocation;
            pf.X -= xm * 4;
            pf.Y -= xm * 4;
            // A zero-size rectangle at pf, inflated by 3 each way, gives a 6 by 6 box centred on
            // pf.
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X += size.Width / 2;
            pf.Y -= xm * 4;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X += size.Width + xm * 4;
            pf.Y -= xm * 4;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X -= xm * 4;
            pf.Y += size.Height / 2;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X -= xm * 4;
            pf.Y += size.Height + xm * 4;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X += size.Width / 2;
            pf.Y += size.Height + xm * 4;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X += size.Width + xm * 4;
            pf.Y += size.Height + xm * 4;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
            pf = _pfLocation;
            pf.X += size.Width + xm * 4;
            pf.Y += size.Height / 2;
            re = new RectangleF(pf, new SizeF(0, 0));
            re.Inflate(xm * 3, xm * 3);
            g.FillEllipse(Brushes.White, re);
            g.DrawEllipse(pen, re);
        }

        /// <summary>
        /// Draws the outline of a resize in progress. Hit codes match HitTest: 1 top-left, 2
        /// top-right, 3 bottom-right, 4 bottom-left corner, 5 top, 6 right, 7 bottom, 8 left edge.
        /// cx and cy are the drag deltas and ptTopLeft an extra offset.
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest, Keys key)
        {
            //复制区,并动态修改它
            //此处修改为复制矩形相交的部分
            RectangleF special_clone = new RectangleF(_pfLocation, _sfSize);
            //先平移:物件复制区的平移
            special_clone.Offset((float)ptTopLeft.X, (float)ptTopLeft.Y);

            // Corners are kept as four points, top-left, top-right, bottom-right, bottom-left, so
            // each hit code moves only the edges it owns.
            PointF[] pts = new PointF[4];
            pts[0].X = special_clone.Left;
            pts[0].Y = special_clone.Top;
            pts[1].X = special_clone.Right;
            pts[1].Y = special_clone.Top;
            pts[2].X = special_clone.Right;
            pts[2].Y = special_clone.Bottom;
            pts[3].X = special_clone.Left;
            pts[3].Y = special_clone.Bottom;

            if (nHitTest == 1)
            {//鼠标左上角按下
                pts[0].X = special_clone.Left + cx;
                pts[0].Y = special_clone.Top + cy;
                pts[1].Y = special_clone.Top + cy;
                pts[3].X = special_clone.Left + cx;
                // key must equal Keys.ShiftKey exactly. With Shift, the opposite corner moves by
                // the negative delta, so the box grows about its centre. Example: box
                // (0,0)-(100,50), hit 1, cx 10, cy 5 gives (10,5)-(100,50) without Shift and
                // (10,5)-(90,45) with it.
                if (key == Keys.ShiftKey)
                {
                    //在按下shift键,右下角的同时拉伸
                    pts[2].X = special_clone.Right - cx;
                    pts[2].Y = special_clone.Bottom - cy;
                    pts[1].X = special_clone.Right - cx;
                    pts[3].Y = special_clone.Bottom - cy;
                }

            }
            else if (nHitTest == 2)
            {//鼠标右上角按下
                pts[0].Y = special_clone.Top + cy;
                pts[1].X = special_clone.Right + cx;
                pts[1].Y = special_clone.Top + cy;
                pts[2].X = special_clone.Right + cx;
                if (key == Keys.ShiftKey)
                {
                    //在按下shift键,左下角的同时拉伸
                    pts[0].X = special_clone.Left - cx;
                    pts[3].X = special_clone.Left - cx;
                    pts[3].Y = special_clone.Bottom - cy;
                    pts[2].Y = special_clone.Bottom - cy;
                }
            }
            else if (nHitTest == 3)
            {//鼠标右下角按下
                pts[1].X = special_clone.Right + cx;
                pts[2].X = special_clone.Right + cx;
                pts[2].Y = special_clone.Bottom + cy;
                pts[3].Y = special_clone.Bottom + cy;
                if (key == Keys.ShiftKey)
                {//在按下shift键,左上角的同时拉伸
                    pts[1].Y = special_clone.Top - cy;
                    pts[0].X = special_clone.Left - cx;
                    pts[0].Y = special_clone.Top - cy;
                    pts[3].X = special_clone.Left - cx;
                }
            }
            else if (nHitTest == 4)
            {//鼠标左下角按下
                pts[0].X = special_clone.Left + cx;
                pts[3].X = special_clone.Left + cx;
                pts[3].Y = special_clone.Bottom + cy;
                pts[2].Y = special_clone.Bottom + cy;
                if (key == Keys.ShiftKey)
                {//在按下shift键,右上角的同时拉伸
                    pts[0].Y = special_clone.Top - cy;
                    pts[1].X = special_clone.Right - cx;
                    pts[1].Y = special_clone.Top - cy;
                    pts[2].X = special_clone.Right - cx;
                }
            }
            else if (nHitTest == 5)
            {
                // Edge codes move one side only; Shift has no effect on them.
                pts[0].Y = special_clone.Top + cy;
                pts[1].Y = special_clone.Top + cy;
            }
            else if (nHitTest == 6)
            {
                pts[1].X = special_clone.Right + cx;
                pts[2].X = special_clone.Right + cx;
            }
            else if (nHitTest == 7)
            {
                pts[2].Y = special_clone.Bottom + cy;
                pts[3].Y = special_clone.Bottom + cy;
            }
            else if (nHitTest == 8)
            {
                pts[0].X = special_clone.Left + cx;
                pts[3].X = special_clone.Left + cx;
            }

            //按当前缩放比例进行坐标转换
            for (int i = 0; i < pts.Length; i++)
            {
                // Zoom is applied after the geometry, since the GDI calls below draw in device
                // units.
                pts[i].X *= _fZoom;
                pts[i].Y *= _fZoom;
            }

            IntPtr hdc;
            IntPtr hpen;
            IntPtr oldhpen = IntPtr.Zero;
            int oldROP = 0;
            int oldMode = 0;

            // Drawing goes through the raw device context with a temporary pen and raster
            // operation mode. Each setting is put back and the old pen reselected before the
            // handle is released and the pen deleted, as GDI requires an object to be deselected
            // before DeleteObject.
            hdc = g.GetHdc();
            hpen = WndAPI.CreatePen((int)2, (int)1, WndAPI.RGB(0, 0, 0));
            oldROP = WndAPI.SetROP2(hdc, 10);
            oldMode = WndAPI.SetBkMode(hdc, (int)1);
            oldhpen = WndAPI.SelectObject(hdc, hpen);
            WndAPI.MoveToEx(hdc, (int)pts[0].X, (int)pts[0].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[1].X, (int)pts[1].Y);
            WndAPI.MoveToEx(hdc, (int)pts[1].X, (int)pts[1].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[2].X, (int)pts[2].Y);
            WndAPI.MoveToEx(hdc, (int)pts[2].X, (int)pts[2].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[3].X, (int)pts[3].Y);
            WndAPI.MoveToEx(hdc, (int)pts[3].X, (int)pts[3].Y, 0);
            WndAPI.LineTo(hdc, (int)pts[0].X, (int)pts[0].Y);
            // When _bFirstMove is set, the same four edges are drawn a second time and the flag is
            // cleared. EndSize sets it again, so the next gesture starts the same way.
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)pts[0].X, (int)pts[0].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[1].X, (int)pts[1].Y);
                WndAPI.MoveToEx(hdc, (int)pts[1].X, (int)pts[1].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[2].X, (int)pts[2].Y);
                WndAPI.MoveToEx(hdc, (int)pts[2].X, (int)pts[2].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[3].X, (int)pts[3].Y);
                WndAPI.MoveToEx(hdc, (int)pts[3].X, (int)pts[3].Y, 0);
                WndAPI.LineTo(hdc, (int)pts[0].X, (int)pts[0].Y);
                _bFirstMove = false;
            }
            WndAPI.SetROP2(hdc, (int)oldROP);
            WndAPI.SetBkMode(hdc, (int)oldMode);
            WndAPI.SelectObject(hdc, oldhpen);
            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hpen);
            System.GC.Collect();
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
            // Applies a finished resize to Location and Size only. The flow path is untouched;
            // outside design mode, Draw stretches ValidBoundF into the new box. rfOriginal keeps
            // the starting box for the Shift branch at the end.
            RectangleF rfOriginal = new RectangleF(_pfLocation.X, _pfLocation.Y, _sfSize.Width, _sfSize.Height);
            //物件实际大小的调整,注意高宽比例不再工作!
            if (nHitTest == 1)
            {//鼠标左上角按下
                // Drags that move the left edge keep at least 20 units of width, pinning the right
                // edge. Example: width 100, cx 90: 90 is more than 80, so X grows by 80 and width
                // becomes 20.
                if (cx <= _sfSize.Width - 20)
                {
                    _pfLocation.X = _pfLocation.X + cx;
                    _sfSize.Width = _sfSize.Width - cx;
                }
                else
                {
                    _pfLocation.X += _sfSize.Width - 20;
                    _sfSize.Width = 20;
                }
                // The top-edge test accepts cy up to Height - 20, while the fallback leaves a
                // height of 10 with the bottom pinned. Example: height 50, cy 25 gives Y + 25 and
                // height 25; cy 35 fails the test and gives Y + 40 and height 10.
                if (cy <= _sfSize.Height - 20)
                {
                    _pfLocation.Y = _pfLocation.Y + cy;
                    _sfSize.Height = _sfSize.Height - cy;
                }
                else
                {
                    _pfLocation.Y += _sfSize.Height - 10;
                    _sfSize.Height = 10;
                }
            }
            else if (nHitTest == 2)
            {//鼠标右上角按下
                // Dragging the right edge changes only the width, with a floor of 20: width 30 and
                // cx -15 give 20.
                if (_sfSize.Width + cx >= 20)
                {
                    _sfSize.Width = _sfSize.Width + cx;
                }
                else
                {
                    _sfSize.Width = 20;
                }
                if (cy <= _sfSize.Height - 20)
                {
                    _pfLocation.Y = _pfLocation.Y + cy;
                    _sfSize.Height = _sfSize.Height - cy;
                }
                else
                {
                    _pfLocation.Y += _sfSize.Height - 10;
                    _sfSize.Height = 10;
                }
            }
            else if (nHitTest == 3)
            {//鼠标右下角按下
                if (_sfSize.Width + cx >= 20)
                {
                    _sfSize.Width = _sfSize.Width + cx;
                }
                else
                {
                    _sfSize.Width = 20;
                }
                // Dragging the bottom edge has a floor of 10: height 30 and cy -25 give 10.
                if (_sfSize.Height + cy >= 10)
                {
                    _sfSize.Height = _sfSize.Height + cy;
                }
                else
                {
                    _sfSize.Height = 10;
                }
            }
            else if (nHitTest == 4)
            {//鼠标左下角按下
                if (cx <= _sfSize.Width - 20)
                {
                    _pfLocation.X = _pfLocation.X + cx;
                    _sfSize.Width = _sfSize.Width - cx;
                }
                else
                {
                    _pfLocation.X += _sfSize.Width - 20;
                    _sfSize.Width = 20;
                }
                if (_sfSize.Height + cy >= 10)
                {
                    _sfSize.Height = _sfSize.Height + cy;
                }
                else
                {
                    _sfSize.Height = 10;
                }
            }
            else if (nHitTest == 5)
                if (cy <= _sfSize.Height - 20)
                {
                    // This if/else has no braces, so the next else pairs with nHitTest == 5 and
                    // the chain still reaches codes 6, 7 and 8. Adding a statement here would
                    // change that pairing.
                    _pfLocation.Y = _pfLocation.Y + cy;
                    _sfSize.Height = _sfSize.Height - cy;
                }
                else
                {
                    _pfLocation.Y += _sfSize.Height - 10;
                    _sfSize.Height = 10;
                }
            else if (nHitTest == 6)
            {
                if (_sfSize.Width + cx >= 20)
                {
                    _sfSize.Width = _sfSize.Width + cx;
                }
                else
                {
                    _sfSize.Width = 20;
                }
            }
            else if (nHitTest == 7)
                if (_sfSize.Height + cy >= 10)
                {
                    // As for code 5, the unbraced if/else lets the following else attach to
                    // nHitTest == 7.
                    _sfSize.Height = _sfSize.Height + cy;
                }
                else
                {
                    _sfSize.Height = 10;
                }
            else if (nHitTest == 8)
            {
                if (cx <= _sfSize.Width - 20)
                {
                    _pfLocation.X = _pfLocation.X + cx;
                    _sfSize.Width = _sfSize.Width - cx;
                }
                else
                {
                    _pfLocation.X += _sfSize.Width - 20;
                    _sfSize.Width = 20;
                }
            }
            // With Shift on a corner, the first result is discarded and the box is rebuilt from the
            // symmetric corner points. The minimum size clamps above do not apply in that case.
            if (key == Keys.ShiftKey && nHitTest >= 1 && nHitTest <= 4)
            {
                PointF[] pts = new PointF[4];
                pts[0].X = rfOriginal.Left;
                pts[0].Y = rfOriginal.Top;
                pts[1].X = rfOriginal.Right;
                pts[1].Y = rfOriginal.Top;
                pts[2].X = rfOriginal.Right;
                pts[2].Y = rfOriginal.Bottom;
                pts[3].X = rfOriginal.Left;
                pts[3].Y = rfOriginal.Bottom;

                if (nHitTest == 1)
                {//鼠标左上角按下
                    pts[0].X = rfOriginal.Left + cx;
                    pts[0].Y = rfOriginal.Top + cy;
                    pts[1].Y = rfOriginal.Top + cy;
                    pts[3].X = rfOriginal.Left + cx;
                    if (key == Keys.ShiftKey)
                    {
                        //在按下shift键,右下角的同时拉伸
                        pts[2].X = rfOriginal.Right - cx;
                        pts[2].Y = rfOriginal.Bottom - cy;
                        pts[1].X = rfOriginal.Right - cx;
                        pts[3].Y = rfOriginal.Bottom - cy;
                    }
                }
                else if (nHitTest == 2)
                {//鼠标右上角按下
                    pts[0].Y = rfOriginal.Top + cy;
                    pts[1].X = rfOriginal.Right + cx;
                    pts[1].Y = rfOriginal.Top + cy;
                    pts[2].X = rfOriginal.Right + cx;
                    if (key == Keys.ShiftKey)
                    {
                        //在按下shift键,左下角的同时拉伸
                        pts[0].X = rfOriginal.Left - cx;
                        pts[3].X = rfOriginal.Left - cx;
                        pts[3].Y = rfOriginal.Bottom - cy;
                        pts[2].Y = rfOriginal.Bottom - cy;
                    }
                }
                else if (nHitTest == 3)
                {//鼠标右下角按下
                    pts[1].X = rfOriginal.Right + cx;
                    pts[2].X = rfOriginal.Right + cx;
                    pts[2].Y = rfOriginal.Bottom + cy;
                    pts[3].Y = rfOriginal.Bottom + cy;
                    if (key == Keys.ShiftKey)
                    {//在按下shift键,左上角的同时拉伸
                        pts[1].Y = rfOriginal.Top - cy;
                        pts[0].X = rfOriginal.Left - cx;
                        pts[0].Y = rfOriginal.Top - cy;
                        pts[3].X = rfOriginal.Left - cx;
                    }
                }
                else if (nHitTest == 4)
                {//鼠标左下角按下
                    pts[0].X = rfOriginal.Left + cx;
                    pts[3].X = rfOriginal.Left + cx;
                    pts[3].Y = rfOriginal.Bottom + cy;
                    pts[2].Y = rfOriginal.Bottom + cy;
                    if (key == Keys.ShiftKey)
                    {//在按下shift键,右上角的同时拉伸
                        pts[0].Y = rfOriginal.Top - cy;
                        pts[1].X = rfOriginal.Right - cx;
                        pts[1].Y = rfOriginal.Top - cy;
                        pts[2].X = rfOriginal.Right - cx;
                    }
                }
                // The new box is the smallest rectangle around the moved corners, with width and
                // height taken as absolute differences, so dragging past the opposite side still
                // gives a positive size. Example: box (0,0,100,50), code 3 with Shift, cx 10, cy 5
                // gives Location (-10,-5) and Size (120,60). Code 1 with Shift and cx 60 gives X
                // 40 and width 20.
                _pfLocation = pts[0];
                foreach (PointF pf in pts)
                {
                    _pfLocation.X = Math.Min(_pfLocation.X, pf.X);
                    _pfLocation.Y = Math.Min(_pfLocation.Y, pf.Y);
                }
                _sfSize.Width = Math.Abs(pts[0].X - pts[1].X);
                _sfSize.Height = Math.Abs(pts[0].Y - pts[3].Y);
            }
            // Re-arms the double first draw for the next DrawSizing or DrawDragging gesture.
            _bFirstMove = true;
        }

        /// <summary>
        /// 创建控制点
        /// </summary>
        private void MakeControlPoints()   //判定原始形状用，不考虑此时可能已经发生变化
        {
            // Rebuilds, in path coordinates, the yellow size handles (_lsFontSizeHandle) and, for
            // Rectangle, Arc and Circle, the editing points (_lsControlPoints). It reads
            // _lsSymbolFontSizes by path point index, so that list must already hold at least one
            // factor per path point.
            _lsControlPoints.Clear();
            _lsFontSizeHandle.Clear();
            // An empty path leaves both lists empty, so Draw shows no handles and PointAt can only
            // match the body.
            if (!(_mgpFlowPath.TranslatedPath.PointCount > 0)) return;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            float fTextHeight = _ftTextFont.Height;       //文本高度
            double dAnalyseAngle = 0;
            PointF pf = PointF.Empty;
            int nIndex = 0;
            switch (_ptPathType)
            {
                case PathType.Line:
                case PathType.PolyLine:
                    // Each end handle sits one scaled text height from the end point, in a
                    // direction taken from CalculateAngle. Example: horizontal line (0,0)-(100,0),
                    // Font.Height 12, factor 1 gives angle pi/2, cos 0, sin 1, so the handle
                    // centre is (0,-12), straight above the start.
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[0], gp.PathPoints[1]);
                    pf = gp.PathPoints[0];
                    fTextHeight = _lsSymbolFontSizes[0] * _ftTextFont.Height;
                    // CalculateAngle drops the sign of the vertical step, so the Y order of the
                    // two points decides whether the horizontal offset is added or subtracted.
                    if (gp.PathPoints[1].Y >= gp.PathPoints[0].Y)
                    {
                        pf = new PointF(pf.X + (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    else
                    {
                        pf = new PointF(pf.X - (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));

                    // Inner points get a handle straight above them at their own scaled height;
                    // handle k belongs to path point k here.
                    nIndex = 1;
                    for (; nIndex < gp.PointCount - 1; nIndex++)
                    {
                        fTextHeight = _lsSymbolFontSizes[nIndex] * _ftTextFont.Height;
                        pf = new PointF(gp.PathPoints[nIndex].X, gp.PathPoints[nIndex].Y - fTextHeight);
                        _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    }
                    nIndex = gp.PointCount - 1;
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[nIndex - 1], gp.PathPoints[nIndex]);
                    pf = gp.PathPoints[nIndex];
                    fTextHeight = _lsSymbolFontSizes[nIndex] * _ftTextFont.Height;
                    if (gp.PathPoints[nIndex].Y >= gp.PathPoints[nIndex - 1].Y)
                    {
                        pf = new PointF(pf.X + (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    else
                    {
                        pf = new PointF(pf.X - (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    break;
                case PathType.Curve:
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[0], gp.PathPoints[1]);
                    pf = gp.PathPoints[0];
                    fTextHeight = _lsSymbolFontSizes[0] * _ftTextFont.Height;
                    if (gp.PathPoints[1].Y >= gp.PathPoints[0].Y)
                    {
                        pf = new PointF(pf.X + (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    else
                    {
                        pf = new PointF(pf.X - (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));

                    nIndex = 1;
                    for (; nIndex < gp.PointCount - 1; nIndex++)
                    {
                        // In a GDI+ Bezier chain, points 0, 3, 6 and so on lie on the curve and
                        // the others are tangent controls, so only every third point gets a
                        // handle. A 10-point curve has handles for points 0, 3, 6 and 9; inner
                        // handle k matches point 3k, the mapping MoveFontSizeHandle uses.
                        if (nIndex % 3 != 0)
                        {
                            continue;
                        }
                        fTextHeight = _lsSymbolFontSizes[nIndex] * _ftTextFont.Height;
                        pf = new PointF(gp.PathPoints[nIndex].X, gp.PathPoints[nIndex].Y - fTextHeight);
                        _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    }
                    nIndex = gp.PointCount - 1;
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[nIndex - 1], gp.PathPoints[nIndex]);
                    pf = gp.PathPoints[nIndex];
                    fTextHeight = _lsSymbolFontSizes[nIndex] * _ftTextFont.Height;
                    if (gp.PathPoints[nIndex].Y >= gp.PathPoints[nIndex - 1].Y)
                    {
                        pf = new PointF(pf.X + (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    else
                    {
                        pf = new PointF(pf.X - (float)(fTextHeight * Math.Cos(dAnalyseAngle)), pf.Y - (float)(fTextHeight * Math.Sin(dAnalyseAngle)));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    break;
                // Rectangle handles sit outside the first four path points by their scaled height:
                // above point 0, right of point 1, below point 2, left of point 3. This matches
                // the clockwise order from the top-left corner that MoveControlPoint works with.
                case PathType.Rectangle:
                    pf = gp.PathPoints[0];
                    pf.Y -= _lsSymbolFontSizes[0] * _ftTextFont.Height;
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    pf = gp.PathPoints[1];
                    pf.X += _lsSymbolFontSizes[1] * _ftTextFont.Height;
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    pf = gp.PathPoints[2];
                    pf.Y += _lsSymbolFontSizes[2] * _ftTextFont.Height;
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    pf = gp.PathPoints[3];
                    pf.X -= _lsSymbolFontSizes[3] * _ftTextFont.Height;
                    _lsFontSizeHandle.Add(new RectangleF(pf.X - 3, pf.Y - 3, 6, 6));
                    break;
                case PathType.Arc:
                    // Arc handles sit one scaled height outside the arc ends, away from the
                    // ellipse centre. Example: ArcRectangle (0,0,100,100), start point (100,50):
                    // the angle is asin(-1) = -pi/2, and the point is not below the centre, so the
                    // handle centre is (100 + h, 50).
                    pf = new PointF(_rfArcRectangle.Left + _rfArcRectangle.Width / 2, _rfArcRectangle.Top + _rfArcRectangle.Height / 2);
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[0], pf);
                    fTextHeight = _lsSymbolFontSizes[0] * _ftTextFont.Height;
                    PointF pf1 = gp.PathPoints[0];
                    //正处于上半段的话,需要增加左上角描点的高度
                    if (pf1.Y <= pf.Y)
                    {
                        pf1.X = pf1.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pf1.Y = pf1.Y - (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    //否则需要增加右上角描点高度
                    else
                    {
                        pf1.X = pf1.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pf1.Y = pf1.Y + (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf1.X - 3, pf1.Y - 3, 6, 6));
                    //同理左下和右下两个描点
                    dAnalyseAngle = CalculateAngle(gp.GetLastPoint(), pf);
                    fTextHeight = _lsSymbolFontSizes[_lsSymbolFontSizes.Count - 1] * _ftTextFont.Height;
                    pf1 = gp.GetLastPoint();
                    if (pf1.Y <= pf.Y)
                    {
                        pf1.X = pf1.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pf1.Y = pf1.Y - (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    else
                    {
                        pf1.X = pf1.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pf1.Y = pf1.Y + (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pf1.X - 3, pf1.Y - 3, 6, 6));
                    break;
                case PathType.Circle:
                    // A circle has one handle, at its start point, tied to the first factor.
                    pf = new PointF(_rfArcRectangle.Left + _rfArcRectangle.Width / 2, _rfArcRectangle.Top + _rfArcRectangle.Height / 2);
                    dAnalyseAngle = CalculateAngle(gp.PathPoints[0], pf);
                    fTextHeight = _lsSymbolFontSizes[0] * _ftTextFont.Height;
                    PointF pfa = gp.PathPoints[0];
                    if (pfa.Y <= pf.Y)
                    {
                        pfa.X = pfa.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pfa.Y = pfa.Y - (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    else
                    {
                        pfa.X = pfa.X - (float)(fTextHeight * Math.Sin(dAnalyseAngle));
                        pfa.Y = pfa.Y + (float)(fTextHeight * Math.Cos(dAnalyseAngle));
                    }
                    _lsFontSizeHandle.Add(new RectangleF(pfa.X - 3, pfa.Y - 3, 6, 6));
                    break;
            }
            // 创建控制点
            switch (_ptPathType)
            {
                case PathType.Rectangle:
                    // Rectangle control points alternate corner and edge midpoint: 0 top-left, 1
                    // top, 2 top-right, 3 right, 4 bottom-right, 5 bottom, 6 bottom-left, 7 left.
                    // These are the indices MoveControlPoint switches on.
                    for (nIndex = 0; nIndex < 3; nIndex++)
                    {
                        pf = gp.PathPoints[nIndex];
                        _lsControlPoints.Add(gp.PathPoints[nIndex]);
                        pf.X += (gp.PathPoints[nIndex + 1].X - pf.X) / 2;
                        pf.Y += (gp.PathPoints[nIndex + 1].Y - pf.Y) / 2;
                        _lsControlPoints.Add(pf);
                    }
                    pf = gp.PathPoints[3];
                    _lsControlPoints.Add(gp.PathPoints[3]);
                    // The left-edge midpoint changes only Y and keeps point 3's X, which equals
                    // point 0's X while the rectangle stays axis-aligned.
                    pf.Y += (gp.PathPoints[0].Y - pf.Y) / 2;
                    _lsControlPoints.Add(pf);
                    break;

                case PathType.Arc:
                    // Arc control points 0 to 7 run clockwise round ArcRectangle from its top-left
                    // corner, 8 is the centre, and 9 and 10 lie halfway from the centre to the arc
                    // start and end. ShowControlPoints doubles 9 and 10 back out to draw the two
                    // radii, and MoveControlPoint reads points 0, 4, 9 and 10.
                    RectangleF rf = _rfArcRectangle;
                    _lsControlPoints.Add(rf.Location);
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width / 2, rf.Y));
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width, rf.Y));
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width, rf.Y + rf.Height / 2));
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width, rf.Y + rf.Height));
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width / 2, rf.Y + rf.Height));
                    _lsControlPoints.Add(new PointF(rf.X, rf.Y + rf.Height));
                    _lsControlPoints.Add(new PointF(rf.X, rf.Y + rf.Height / 2));
                    _lsControlPoints.Add(new PointF(rf.X + rf.Width / 2, rf.Y + rf.Height / 2));

                    pf = gp.PathPoints[0];
                    pf.X = (float)Math.Round((pf.X + _lsControlPoints[8].X) / 2, 3);
                    pf.Y = (float)Math.Round((pf.Y + _lsControlPoints[8].Y) / 2, 3);
                    _lsControlPoints.Add(pf);
                    pf = gp.GetLastPoint();
                    pf.X = (float)Math.Round((pf.X + _lsControlPoints[8].X) / 2, 3);
                    pf.Y = (float)Math.Round((pf.Y + _lsControlPoints[8].Y) / 2, 3);
                    _lsControlPoints.Add(pf);
                    break;
                case PathType.Circle:
                    RectangleF rfc = _rfArcRectangle;
                    _lsControlPoints.Add(rfc.Location);
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width / 2, rfc.Y));
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width, rfc.Y));
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width, rfc.Y + rfc.Height / 2));
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width, rfc.Y + rfc.Height));
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width / 2, rfc.Y + rfc.Height));
                    _lsControlPoints.Add(new PointF(rfc.X, rfc.Y + rfc.Height));
                    _lsControlPoints.Add(new PointF(rfc.X, rfc.Y + rfc.Height / 2));
                    _lsControlPoints.Add(new PointF(rfc.X + rfc.Width / 2, rfc.Y + rfc.Height / 2));

                    // A circle adds only point 9, for its start angle.
                    pf = gp.PathPoints[0];
                    pf.X = (float)Math.Round((pf.X + _lsControlPoints[8].X) / 2, 3);
                    pf.Y = (float)Math.Round((pf.Y + _lsControlPoints[8].Y) / 2, 3);
                    _lsControlPoints.Add(pf);
                    break;
            }
        }

        /// <summary>
        /// Full rebuild after a path, font or text change. Factors are reset first because
        /// placement and handles index the list by path point; outlines come before placement,
        /// which clones them; handles come last.
        /// </summary>
        private void RefreshAll()
        {
            InitFontSizeScale();
            MakeSymbolPathes();
            MakeSymbolMatrix();
            MakeControlPoints();
        }

        /// <summary>
        /// 显示控制点
        /// </summary>
        /// <param name="g">画布</param>
        private void ShowControlPoints(Graphics g)
        {
            // Design-mode overlay in path coordinates: the path in dark blue, then the editing
            // points for the path type, then the size handles on top.
            if (!(_mgpFlowPath.TranslatedPath.PointCount > 0)) return;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            //图形框架
            g.DrawPath(Pens.DarkBlue, gp);
            int nIndex = 0;
            PointF ptaDraw;
            PointF ptaLast;
            Brush br = Brushes.White;
            //控制点
            switch (_ptPathType)
            {
                case PathType.Line:
                case PathType.PolyLine:
                    for (nIndex = 0; nIndex < gp.PointCount; nIndex++)
                    {
                        ptaDraw = gp.PathPoints[nIndex];
                        g.FillEllipse(br, new RectangleF(ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6));
                        g.DrawEllipse(Pens.Blue, ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6);
                    }
                    break;
                case PathType.Curve:
                    for (nIndex = 0; nIndex < gp.PointCount; nIndex++)
                    {
                        ptaDraw = gp.PathPoints[nIndex];
                        if (nIndex < gp.PointCount - 1 && (nIndex + 2) % 3 != 0)
                        {
                            g.DrawLine(Pens.Red, ptaDraw, gp.PathPoints[nIndex + 1]);
                        }
                        g.FillEllipse(br, new RectangleF(ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6));
                        g.DrawEllipse(Pens.Blue, ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6);
                    }
                    break;
                case PathType.Rectangle:
                    for (nIndex = 0; nIndex < _lsControlPoints.Count; nIndex++)
                    {
                        ptaDraw = _lsControlPoints[nIndex];
                        g.FillEllipse(br, new RectangleF(ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6));
                        g.DrawEllipse(Pens.Blue, ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6);
                    }
                    break;
                case PathType.Arc:
                    g.DrawRectangle(Pens.Red, _rfArcRectangle.Left, _rfArcRectangle.Top, _rfArcRectangle.Width, _rfArcRectangle.Height);
                    // Point 9 is halfway between centre 8 and the arc start, so 8 + 2 * (9 - 8)
                    // recovers the start, up to the three-decimal rounding, and the red line shows
                    // the starting radius; point 10 gives the end radius.
                    ptaLast = new PointF((_lsControlPoints[9].X - _lsControlPoints[8].X) * 2 + _lsControlPoints[8].X, (_lsControlPoints[9].Y - _lsControlPoints[8].Y) * 2 + _lsControlPoints[8].Y);
                    g.DrawLine(Pens.Red, _lsControlPoints[8], ptaLast);
                    ptaLast = new PointF((_lsControlPoints[10].X - _lsControlPoints[8].X) * 2 + _lsControlPoints[8].X, (_lsControlPoints[10].Y - _lsControlPoints[8].Y) * 2 + _lsControlPoints[8].Y);
                    g.DrawLine(Pens.Red, _lsControlPoints[8], ptaLast);
                    for (nIndex = 0; nIndex < _lsControlPoints.Count; nIndex++)
                    {
                        ptaDraw = _lsControlPoints[nIndex];
                        g.FillEllipse(br, new RectangleF(ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6));
                        g.DrawEllipse(Pens.Blue, ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6);
                    }
                    break;
                case PathType.Circle:
                    g.DrawRectangle(Pens.Red, _rfArcRectangle.Left, _rfArcRectangle.Top, _rfArcRectangle.Width, _rfArcRectangle.Height);
                    PointF ptFirst = new PointF((_lsControlPoints[9].X - _lsControlPoints[8].X) * 2 + _lsControlPoints[8].X, (_lsControlPoints[9].Y - _lsControlPoints[8].Y) * 2 + _lsControlPoints[8].Y);
                    g.DrawLine(Pens.Red, _lsControlPoints[8], ptFirst);
                    for (nIndex = 0; nIndex < _lsControlPoints.Count; nIndex++)
                    {
                        ptaDraw = _lsControlPoints[nIndex];
                        g.FillEllipse(br, new RectangleF(ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6));
                        g.DrawEllipse(Pens.Blue, ptaDraw.X - 3, ptaDraw.Y - 3, 6, 6);
                    }
                    break;
            }
            ShowFontSizeHandle(g);
        }
        #endregion
        #region 计算

        /// <summary>
        /// 显示调节器
        /// </summary>
        /// <param name="g"></param>
        private void ShowFontSizeHandle(Graphics g)
        {
            // Handles are drawn as the stored 6 by 6 squares, the same rectangles PointAt tests
            // with Contains.
            foreach (RectangleF rf in _lsFontSizeHandle)
            {
                g.FillRectangle(Brushes.Yellow, rf.Left, rf.Top, rf.Width, rf.Height);
                g.DrawRectangle(Pens.Black, rf.Left, rf.Top, rf.Width, rf.Height);
            }
        }

        /// <summary>
        /// 两点算距离公式
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private double Distance(PointF p1, PointF p2)
        {
            double ddist = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            return ddist;
        }

        /// <summary>
        /// 两点算弧度
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private double CalculateAngle(PointF p1, PointF p2)
        {
            // Returns asin(dx / distance), in -pi/2..pi/2. The sign of the horizontal step
            // survives but not that of the vertical one: (0,0)-(100,0) gives pi/2, while both
            // (0,0)-(0,100) and (0,0)-(0,-100) give 0. Coincident points divide 0 by 0 and give
            // NaN.
            double ddist = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
            return Math.Asin((p2.X - p1.X) / ddist);
        }

        /// <summary>
        /// 初始化字体比例尺
        /// </summary>
        private void InitFontSizeScale()
        {
            // A null path leaves the old list in place. Otherwise the list gets one factor of 1
            // per path point, discarding any handle edits.
            if (_mgpFlowPath.TranslatedPath == null) return;
            _lsSymbolFontSizes.Clear();
            for (int i = 0; i < _mgpFlowPath.TranslatedPath.PointCount; i++)
            {
                _lsSymbolFontSizes.Add(1);
            }
        }

        /// <summary>
        /// 创建单字路径
        /// </summary>
        private void MakeSymbolPathes()
        {
            // Outlines and types are cleared together so the two lists stay parallel by index;
            // empty text leaves both empty.
            _lsSymbolPathes.Clear();
            _lsSymbolTypes.Clear();
            if (_strText == "") return;
            // FontFamily throws when no family with this name is installed.
            FontFamily ff = new FontFamily(_strFontName);
            int nCount = _strText.Length;
            for (int i = 0; i < nCount; i++)
            {
                GraphicsPath gp = new GraphicsPath();
                string strChar = "";
                if (_bTextReverse)
                {
                    // With TextReverse, the i-th outline holds the i-th character from the end:
                    // "ABC" yields C, B, A. MakeSymbolOnFlow picks characters by the same index.
                    strChar = _strText.Substring(nCount - i - 1, 1);
                }
                else
                {
                    strChar = _strText.Substring(i, 1);
                }
                //放缩解决方案:路径保留原始大小,其后期变换补偿字体大小值
                gp.AddString(strChar, ff, (int)_fsFontStyle, (float)_ftTextFont.Height, new Point(0, 0), StringFormat.GenericDefault);

                SPDATA.MyGraphicsPath2 mgp;
                // Characters in U+4E00..U+9FFF go through the SPDATA wrapper and its
                // TranslatedPath is stored; other characters keep the raw outline.
                if (IsChineseLetter(strChar[0]))//是否是汉字
                {
                    mgp = new SPDATA.MyGraphicsPath2(gp);
                    _lsSymbolPathes.Add(mgp.TranslatedPath);
                }
                else
                {
                    // A half-width space becomes a Font.Height/2 by Font.Height rectangle and
                    // U+3000 a Font.Height square. Draw skips both by type, but they give
                    // CalculateTextLength a width and UpdateVailBound a box.
                    if (strChar == " ")
                    {
                        gp = new GraphicsPath();
                        gp.AddRectangle(new Rectangle(0, 0, _ftTextFont.Height / 2, _ftTextFont.Height));
                    }
                    else if (strChar == "　")
                    {
                        gp = new GraphicsPath();
                        gp.AddRectangle(new Rectangle(0, 0, _ftTextFont.Height, _ftTextFont.Height));
                    }
                    _lsSymbolPathes.Add(gp);
                }
                Byte bType = 1;
                if (strChar==" ")
                {
                    bType = 0;
                }
                else if (strChar == "　")
                {
                    bType = 2;
                }
                _lsSymbolTypes.Add(bType);
            }
        }

        /// <summary>
        /// 是否是中文
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool IsChineseLetter(char c)
        {
            // The range is the basic CJK Unified Ideographs block. Extension blocks, CJK
            // punctuation and full-width forms are reported as non-Chinese.
            if (c >= '\u4E00' && c <= '\u9FFF')
                return true;
            else return false;
        }

        /// <summary>
        /// 创建字符矩阵
        /// </summary>
        private void MakeSymbolMatrix()
        {
            // Rebuilds placement from the current outlines: clears matrices and drawn copies, lays
            // the outlines out, then recomputes ValidBoundF and Size. Callers must rebuild
            // outlines first whenever text, font or reversal change.
            _lsSymbolMatrix.Clear();
            _lsDrawSymbolPathes.Clear();

            if (_mgpFlowPath.TranslatedPath == null)
            {
                // With no path, MakeSymbolNonFlow fills matrices only and UpdateVailBound returns
                // at once, so nothing is drawn and the old bound stays.
                MakeSymbolNonFlow();
            }
            else
            {
                MakeSymbolOnFlow();
            }
            UpdateVailBound();
        }

        /// <summary>
        /// 计算总长度(从文字左边开始算)
        /// </summary>
        /// <returns></returns>
        private double CalculateTextLength()
        {
            // Estimates the text's length along the path. Each outline's width is multiplied by
            // the size factor at the running length; zero-width outlines add half the scaled font
            // height; one CharacterInterval is added per character. Example: widths 10, 0 and 12,
            // factor 1, Font.Height 16 (integer half 8), interval 2 give 10 + 8 + 12 + 6 = 36.
            // Factors are sampled from distance 0, ignoring StartPos.
            double fTextLength = 0;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            for (int i = 0; i < _lsSymbolPathes.Count; i++)
            {
                RectangleF rfSymbol = _lsSymbolPathes[i].GetBounds();
                float fScale = CalculateFontScaleByDistance(gp, fTextLength);
                fTextLength += rfSymbol.Width * fScale;
                if (rfSymbol.Width == 0)
                {
                    fTextLength += _ftTextFont.Height / 2 * fScale;
                }
            }
            // Spacing is counted once per character, the last one included.
            fTextLength += _nCharacterInterval * _lsSymbolPathes.Count;
            return fTextLength;
        }

        /// <summary>
        /// 计算路径总长度
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private double CalculatePathLength(GraphicsPath path)
        {
            // Measures the path by point type: line segments exactly, cubic Beziers as chords
            // stepped at 2 units per unit of control-polygon length. Example: a control polygon
            // 100 long gives step 0.02, about 50 chords. The implied closing side of a closed
            // figure is not measured, so a rectangle path counts three sides, and gaps between
            // figures count nothing.
            if (path == null) return 0;
            double dis = 0;
            int pointCount = path.PointCount;
            PointF[] points = new PointF[4];
            int index = 0;
            for (int i = 0; i < pointCount; i++)
            {
                // The values are GDI+ point types: 0 starts a figure, 1 is a line point and 3 a
                // Bezier point; 129 and 131 are 1 and 3 with the close-subpath bit 0x80. Types not
                // listed, such as those carrying the marker bit, match no case and the point is
                // ignored.
                switch (path.PathTypes[i])
                {
                    case 0:    //MoveTo
                        points[0] = path.PathPoints[i];
                        index = 1;
                        break;
                    case 1:    //LineTo
                    case 129:  //带标记的LineTo
                        points[1] = path.PathPoints[i];
                        dis += Distance(points[0], points[1]);
                        points[0] = path.PathPoints[i];
                        break;
                    case 3:   //三次方曲线的控制点或终点
                    case 131:
                        points[index] = path.PathPoints[i];
                        index++;
                        // Four collected points make one Bezier segment. Its end point becomes the
                        // next segment's start, so index restarts at 1 for a chain.
                        if (index >= 4)
                        {
                            double d = 0;
                            d += Math.Sqrt((points[0].X - points[1].X) * (points[0].X - points[1].X) + (points[0].Y - points[1].Y) * (points[0].Y - points[1].Y));
                            d += Math.Sqrt((points[1].X - points[2].X) * (points[1].X - points[2].X) + (points[1].Y - points[2].Y) * (points[1].Y - points[2].Y));
                            d += Math.Sqrt((points[2].X - points[3].X) * (points[2].X - points[3].X) + (points[2].Y - points[3].Y) * (points[2].Y - points[3].Y));
                            double step = _dPrecision / d;
                            for (double t = 0; t < 1; t += step)
                            {
                                double tLow = t, tNext = t + step;
                                PointF pfLeft = new PointF(), pfRight = new PointF();
                                pfLeft.X = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].X + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].X + 3 * (1 - tLow) * tLow * tLow * points[2].X + tLow * tLow * tLow * points[3].X);
                                pfLeft.Y = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].Y + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].Y + 3 * (1 - tLow) * tLow * tLow * points[2].Y + tLow * tLow * tLow * points[3].Y);
                                pfRight.X = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].X + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].X + 3 * (1 - tNext) * tNext * tNext * points[2].X + tNext * tNext * tNext * points[3].X);
                                pfRight.Y = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].Y + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].Y + 3 * (1 - tNext) * tNext * tNext * points[2].Y + tNext * tNext * tNext * points[3].Y);
                                dis += Distance(pfLeft, pfRight);
                            }
                            points[0] = points[3];
                            index = 1;
                        }
                        break;
                    case 2:  //一般的闭合而是指通过添加从当前点到该线的起始点的线段来使得二维闭合的封闭
                    case 130:
                        break;
                }
            }
            return dis;
        }

        /// <summary>
        /// 通过距离来计算点
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private PointF CalculatePointByDistance(GraphicsPath path, double pos)
        {
            // Walks the path with the same segment and chord rules as CalculatePathLength, so a
            // distance measured there maps back to the same place, and interpolates linearly
            // inside the piece holding pos. Example: polyline (0,0)-(100,0)-(100,50), pos 120
            // falls in [100,150) at 0.4 and gives (100,20). A pos below 0, or at or beyond the
            // total length, matches no piece and gives (0,0).
            PointF pf = new PointF();
            if (path == null) return pf;
            double dis = 0;
            int pointCount = path.PointCount;
            PointF[] points = new PointF[4];
            int index = 0;

            for (int i = 0; i < pointCount; i++)
            {
                double tLow, tNext;
                float cur;
                switch (path.PathTypes[i])
                {
                    case 0:
                        points[0] = path.PathPoints[i];
                        index = 1;
                        break;
                    case 1:
                    case 129:
                        points[1] = path.PathPoints[i];
                        tLow = dis;
                        tNext = dis + Distance(points[0], points[1]);
                        // Ranges are half-open, so the exact end of a piece belongs to the next
                        // one.
                        if (pos >= tLow && pos < tNext)
                        {
                            cur = (float)((pos - tLow) / (tNext - tLow));
                            pf.X = (1 - cur) * points[0].X + cur * points[1].X;
                            pf.Y = (1 - cur) * points[0].Y + cur * points[1].Y;
                            return pf;
                        }
                        dis = tNext;
                        points[0] = path.PathPoints[i];
                        break;
                    case 3:   //三次方曲线的控制点或终点
                    case 131:
                        points[index] = path.PathPoints[i];
                        index++;
                        if (index >= 4)
                        {
                            double d = 0;
                            d += Math.Sqrt((points[0].X - points[1].X) * (points[0].X - points[1].X) + (points[0].Y - points[1].Y) * (points[0].Y - points[1].Y));
                            d += Math.Sqrt((points[1].X - points[2].X) * (points[1].X - points[2].X) + (points[1].Y - points[2].Y) * (points[1].Y - points[2].Y));
                            d += Math.Sqrt((points[2].X - points[3].X) * (points[2].X - points[3].X) + (points[2].Y - points[3].Y) * (points[2].Y - points[3].Y));
                            double step = _dPrecision / d;
                            for (double t = 0; t < 1; t += step)
                            {
                                tLow = t;
                                tNext = t + step;
                                PointF pfLeft = new PointF(), pfRight = new PointF();
                                pfLeft.X = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].X + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].X + 3 * (1 - tLow) * tLow * tLow * points[2].X + tLow * tLow * tLow * points[3].X);
                                pfLeft.Y = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].Y + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].Y + 3 * (1 - tLow) * tLow * tLow * points[2].Y + tLow * tLow * tLow * points[3].Y);
                                pfRight.X = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].X + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].X + 3 * (1 - tNext) * tNext * tNext * points[2].X + tNext * tNext * tNext * points[3].X);
                                pfRight.Y = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].Y + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].Y + 3 * (1 - tNext) * tNext * tNext * points[2].Y + tNext * tNext * tNext * points[3].Y);
                                tLow = dis;
                                tNext = dis + Distance(pfLeft, pfRight);
                                if (pos >= tLow && pos < tNext)
                                {
                                    cur = (float)((pos - tLow) / (tNext - tLow));
                                    pf.X = (1 - cur) * pfLeft.X + cur * pfRight.X;
                                    pf.Y = (1 - cur) * pfLeft.Y + cur * pfRight.Y;
                                    return pf;
                                }
                                dis = tNext;
                            }
                            points[0] = points[3];
                            index = 1;
                        }
                        break;
                    case 2:  //一般的闭合而是指通过添加从当前点到该线的起始点的线段来使得二维闭合的封闭
                    case 130:
                        break;
                }
            }
            return pf;
        }

        /// <summary>
        /// 通过距离来计算该点比例尺
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private float CalculateFontScaleByDistance(GraphicsPath path, double pos)
        {
            // Same walk as CalculatePointByDistance, but it interpolates _lsSymbolFontSizes,
            // indexed by path point, so the list must be at least as long as the path. Lines blend
            // their two end factors linearly: factors 1 and 2 on a 100-long line give 1.25 at pos
            // 25. A pos off the path returns 1, not the nearest factor.
            float scale = 1;
            if (path == null)
            {
                return scale;
            }
            double dis = 0;
            int pointCount = path.PointCount;
            PointF[] points = new PointF[4];
            float[] fontSizeScales = new float[4];
            int index = 0;

            for (int i = 0; i < pointCount; i++)
            {
                double tLow, tNext;
                float cur;
                switch (path.PathTypes[i])
                {
                    case 0:
                        points[0] = path.PathPoints[i];
                        fontSizeScales[0] = _lsSymbolFontSizes[i];
                        index = 1;
                        break;
                    case 1:
                    case 129:
                        points[1] = path.PathPoints[i];
                        fontSizeScales[1] = _lsSymbolFontSizes[i];
                        tLow = dis;
                        tNext = dis + Distance(points[0], points[1]);
                        if (pos >= tLow && pos < tNext)
                        {
                            cur = (float)((pos - tLow) / (tNext - tLow));
                            scale = (1 - cur) * fontSizeScales[0] + cur * fontSizeScales[1];
                            return scale;
                        }
                        dis = tNext;
                        points[0] = path.PathPoints[i];
                        fontSizeScales[0] = _lsSymbolFontSizes[i];
                        break;
                    case 3:   //三次方曲线的控制点或终点
                    case 131:
                        points[index] = path.PathPoints[i];
                        fontSizeScales[index] = _lsSymbolFontSizes[i];
                        index++;
                        if (index >= 4)
                        {
                            double d = 0;
                            d += Math.Sqrt((points[0].X - points[1].X) * (points[0].X - points[1].X) + (points[0].Y - points[1].Y) * (points[0].Y - points[1].Y));
                            d += Math.Sqrt((points[1].X - points[2].X) * (points[1].X - points[2].X) + (points[1].Y - points[2].Y) * (points[1].Y - points[2].Y));
                            d += Math.Sqrt((points[2].X - points[3].X) * (points[2].X - points[3].X) + (points[2].Y - points[3].Y) * (points[2].Y - points[3].Y));
                            double step = _dPrecision / d;
                            for (double t = 0; t < 1; t += step)
                            {
                                tLow = t;
                                tNext = t + step;
                                PointF pfLeft = new PointF(), pfRight = new PointF();
                                float fFontLeft = 0f, fFontRight = 0f;
                                pfLeft.X = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].X + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].X + 3 * (1 - tLow) * tLow * tLow * points[2].X + tLow * tLow * tLow * points[3].X);
                                pfLeft.Y = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * points[0].Y + 3 * (1 - tLow) * (1 - tLow) * tLow * points[1].Y + 3 * (1 - tLow) * tLow * tLow * points[2].Y + tLow * tLow * tLow * points[3].Y);
                                // On a Bezier, the four points' factors are blended with the same
                                // cubic weights as the coordinates, so the factors stored on
                                // tangent control points also shape the size along the segment.
                                fFontLeft = (float)((1 - tLow) * (1 - tLow) * (1 - tLow) * fontSizeScales[0] + 3 * (1 - tLow) * (1 - tLow) * tLow * fontSizeScales[1] + 3 * (1 - tLow) * tLow * tLow * fontSizeScales[2] + tLow * tLow * tLow * fontSizeScales[3]);
                                pfRight.X = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].X + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].X + 3 * (1 - tNext) * tNext * tNext * points[2].X + tNext * tNext * tNext * points[3].X);
                                pfRight.Y = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * points[0].Y + 3 * (1 - tNext) * (1 - tNext) * tNext * points[1].Y + 3 * (1 - tNext) * tNext * tNext * points[2].Y + tNext * tNext * tNext * points[3].Y);
                                fFontRight = (float)((1 - tNext) * (1 - tNext) * (1 - tNext) * fontSizeScales[0] + 3 * (1 - tNext) * (1 - tNext) * tNext * fontSizeScales[1] + 3 * (1 - tNext) * tNext * tNext * fontSizeScales[2] + tNext * tNext * tNext * fontSizeScales[3]);
                                tLow = dis;
                                tNext = dis + Distance(pfLeft, pfRight);
                                if (pos >= tLow && pos < tNext)
                                {
                                    cur = (float)((pos - tLow) / (tNext - tLow));
                                    scale = (1 - cur) * fFontLeft + cur * fFontRight;
                                    return scale;
                                }
                                dis = tNext;
                            }
                            points[0] = points[3];
                            // The segment's end factor carries over as the next segment's start,
                            // in step with the point carry-over.
                            fontSizeScales[0] = fontSizeScales[3];
                            index = 1;
                        }
                        break;
                    case 2:  //一般的闭合而是指通过添加从当前点到该线的起始点的线段来使得二维闭合的封闭
                    case 130:
                        break;
                }
            }
            return scale;
        }

        /// <summary>
        /// 协助计算符号变换矩阵
        /// </summary>
        private void MakeSymbolOnFlow()
        {
            PointF pf = new PointF(0, 0);
            // Line alignment shifts auto-oriented glyphs before scaling. Top moves them up one
            // Font.Height so they sit above the path; Bottom keeps the outline's top-left on the
            // path, so glyphs hang below it; Center also leaves 0.
            switch (_laLineAlign)
            {
                case PathTextLineAlign.Top:
                    pf.Y = (float)_ftTextFont.Height;
                    pf.Y *= -1;
                    break;
                case PathTextLineAlign.Bottom:
                    pf.Y = 0;
                    break;
                case PathTextLineAlign.Center: break;
            }
            double angle = 0;
            // Fixed directions give every glyph one rotation: Left 270, Bottom 180, Right 90
            // degrees, and 0 for any other value until Auto replaces it per glyph.
            switch (_sbSymbolDirect)
            {
                case SymbolDirection.Left:
                    angle = 270;
                    break;
                case SymbolDirection.Bottom:
                    angle = 180;
                    break;
                case SymbolDirection.Right:
                    angle = 90;
                    break;
            }
            int nCount = _lsSymbolPathes.Count;    //字符数量
            float fPos = 0F;
            float fPathLength = (float)CalculatePathLength(_mgpFlowPath.TranslatedPath);
            float fTextLength = (float)CalculateTextLength();
            // Example: path length 400 with StartPos 0.25 and EndPos 0.75 gives start 100, end 300
            // and a span of 200.
            float start = fPathLength * _fStartPos;
            float end = fPathLength * _fEndPos;
            float sizeTmp = end - start;          //段长
            float divide = 0;
            bool average = false;
            //判定如果是平均对齐,段长大于字符串总长,或者对齐方式为拉伸对齐,都进入平均分布的对齐方式
            if (sizeTmp < fTextLength || _aAlign == PathTextAlign.Average)
            {
                // When the estimated text is longer than the span, alignment is ignored and glyphs
                // are spaced evenly over the span instead of by their widths, so none is cut off.
                average = true;
            }
            if (!average)
            {
                switch (_aAlign)
                {
                    case PathTextAlign.Middle:
                        // Middle centres the text on the StartPos..EndPos span.
                        start = start + (sizeTmp - fTextLength) * 0.5F;
                        break;
                    case PathTextAlign.Right:
                        // Right alignment ends the text half a Font.Height before the end, halving
                        // as integers: end 300, text 120, Height 15 give 300 - 120 - 7 = 173.
                        start = end - fTextLength - _ftTextFont.Height/2;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Even spacing leaves half a Font.Height free at the end: span 200, Height 16 and
                // 5 glyphs give a step of 38.4. With no glyphs the division gives infinity, but
                // the loop below does not run.
                divide = (sizeTmp - _ftTextFont.Height/2) / nCount;
            }
            fPos = start;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            // Advance widths come from FontCharacter for the current font, not from the outlines'
            // bounds.
            FontCharacter fc = new FontCharacter(_ftTextFont);
            for (int i = 0; i < nCount; i++)
            {
                Matrix m = new Matrix();
                Matrix ms = new Matrix();
                Matrix z = new Matrix();
                // The anchor and the size factor are both taken at the glyph's starting distance,
                // before it advances.
                PointF pt = CalculatePointByDistance(gp, fPos);     // 换算字符定位点
                RectangleF rf = _lsSymbolPathes[i].GetBounds();
                char chSymbol = _bTextReverse ? _strText[nCount - i - 1] : _strText[i];
                rf.Width = (float)fc.GetCharWidth(chSymbol);
                float dFontScale = CalculateFontScaleByDistance(gp, fPos);
                if (average)
                {
                    fPos = fPos + divide;
                }
                else
                {
                    // A fixed advance is width times factor plus CharacterInterval: width 10,
                    // factor 1.5, interval 2 moves 17. A zero or negative width adds a further
                    // Font.Height/2 times the factor, plus the interval again.
                    fPos += rf.Width * dFontScale + _nCharacterInterval;
                    if (rf.Width <= 0)
                    {
                        fPos += _ftTextFont.Height / 2 * dFontScale +_nCharacterInterval;
                    }
                }
                // Layout stops at the first glyph whose advance passes the end, and that glyph is
                // not placed, so _lsDrawSymbolPathes can be shorter than _lsSymbolPathes. Example:
                // end 300, position 295 and advance 10 reach 305 and end the loop.
                if (fPos > end)
                {
                    return;
                }
                if (_sbSymbolDirect == SymbolDirection.Auto)
                {
                    if (fPos > end)
                    {
                        fPos = end;
                    }
                    // Auto orientation follows the chord from this glyph's anchor to the next
                    // position: anchor (0,0) and next point (10,10) give 45 degrees, in screen
                    // coordinates where Y grows downward.
                    PointF pa = CalculatePointByDistance(gp, fPos);
                    PointF p = new PointF(pa.X - pt.X, pa.Y - pt.Y);
                    angle = Math.Atan2(p.Y, p.X);                       // 换算夹角
                    angle = angle * 180 / Math.PI;
                }

                float fcx = rf.Width / 2;       // 字符中心x
                float fcy = rf.Height / 2;      // 字符中心y
                // 字符定位到附着线上
                m.Translate(pt.X, pt.Y);        // 字符定位到流线上
                // Matrix calls prepend by default, so a glyph point goes through them last to
                // first: alignment shift or centring, then Offset, then size factor, then
                // rotation, then the move to the anchor. Alignment and Offset are therefore in
                // unscaled glyph units.
                m.Rotate((float)angle, MatrixOrder.Prepend);   // 字符对流线旋转
                m.Scale(dFontScale, dFontScale);// 字符按比例作缩放
                m.Translate(0,-_fOffset);  // 字符相对与流线作偏移
                if (_sbSymbolDirect == SymbolDirection.Auto)
                {
                    m.Translate(pf.X, pf.Y);   //按不同对齐方式作偏移
                }
                else
                {
                    // Fixed directions centre the glyph on its anchor, using its FontCharacter
                    // width and outline height, and skip the line alignment shift.
                    m.Translate(-fcx, -fcy);
                }
                // Drawing uses a transformed clone, which leaves the untransformed outline for the
                // next layout.
                GraphicsPath mgp = (GraphicsPath)_lsSymbolPathes[i].Clone();
                mgp.Transform(m);
                _lsDrawSymbolPathes.Add(mgp);
                _lsSymbolMatrix.Add(m);
            }
        }
        /// <summary>
        /// Fallback for a missing path: records only straight left-to-right translations on y = 0,
        /// advancing by outline width, plus half a Font.Height for empty outlines. It adds no drawn
        /// copies, so Draw paints no glyphs in this case.
        /// </summary>
        private void MakeSymbolNonFlow()
        {
            int nCount = _lsSymbolPathes.Count;    //字符数量
            float fPos = 0F;
            for (int i = 0; i < nCount; i++)
            {
                Matrix m = new Matrix();
                GraphicsPath gp = _lsSymbolPathes[i];
                // 换算字符定位点
                RectangleF rf = _lsSymbolPathes[i].GetBounds();
                PointF pf = new PointF(fPos, 0);
                m.Translate(pf.X, pf.Y);

                fPos += rf.Width;
                if (rf.Width == 0)
                {
                    fPos += _ftTextFont.Height/2;     //部分字母资料有问题,需要特殊偏移
                }
                _lsSymbolMatrix.Add(m);
            }
        }
        /// <summary>
        /// 更新有效矩形
        /// </summary>
        private void UpdateVailBound()
        {
            // Returns unchanged for a null or empty path. Otherwise the bound is the union of each
            // placed glyph's box and, when shown, the path, padded by 3 on every side: a glyph
            // union of (10,20,100,30) gives (7,17,106,36). The size is then copied into Size,
            // which replaces any stretch.
            if (_mgpFlowPath.TranslatedPath == null) return;
            if (!(_mgpFlowPath.TranslatedPath.PointCount > 0)) return;
            GraphicsPath gp = new GraphicsPath();
            if (_bShowPath)
            {
                gp.AddPath(_mgpFlowPath.TranslatedPath, false);
            }
            int nCount = _lsDrawSymbolPathes.Count;
            for (int i = 0; i < nCount; i++)
            {
                gp.AddRectangle(_lsDrawSymbolPathes[i].GetBounds());
            }
            _rfValidBoundF = gp.GetBounds();
            float fOffset = 3;
            _rfValidBoundF.X -= fOffset;
            _rfValidBoundF.Y -= fOffset;
            _rfValidBoundF.Width += fOffset * 2;
            _rfValidBoundF.Height += fOffset * 2;
            _sfSize = _rfValidBoundF.Size;
        }
        /// <summary>
        /// Classifies a press in path coordinates, in priority order. A size handle gives hit type
        /// 2 and an index into _lsFontSizeHandle. A point within 3 units gives type 1, with a path
        /// point index for Line, PolyLine and Curve and a _lsControlPoints index otherwise. The
        /// body inside ValidBoundF gives type 0 with index -1; anything else gives -1.
        /// </summary>
        private void PointAt(PointF pf)
        {
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            int nCount = _lsFontSizeHandle.Count;
            // The handle type is set before the search, so an early return leaves type 2 with the
            // matched index.
            _nHitType = 2;
            int nIndex = 0;
            for (; nIndex < nCount; nIndex++)
            {
                if (_lsFontSizeHandle[nIndex].Contains(pf))
                {
                    _nHitIndex = nIndex;
                    return;
                }
            }
            _nHitType = 1;
            double r;
            switch (_ptPathType)
            {
                case PathType.Line:
                case PathType.PolyLine:
                case PathType.Curve:
                    nCount = gp.PointCount;
                    for (nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        r = Distance(pf, gp.PathPoints[nIndex]);
                        if (r < 3)
                        {
                            _nHitIndex = nIndex;
                            return;
                        }
                    }
                    break;
                case PathType.Rectangle:
                    nCount = _lsControlPoints.Count;
                    for (nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        r = Distance(pf, _lsControlPoints[nIndex]);
                        if (r < 3)
                        {
                            _nHitIndex = nIndex;
                            return;
                        }
                    }
                    break;
                case PathType.Arc:
                case PathType.Circle:
                    nCount = _lsControlPoints.Count;
                    for (nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        r = Distance(pf, _lsControlPoints[nIndex]);
                        if (r < 3)
                        {
                            _nHitIndex = nIndex;
                            return;
                        }
                    }
                    break;
            }
            _nHitType = 0;
            _nHitIndex = -1;
            if (!_rfValidBoundF.Contains(pf))
            {
                _nHitType = -1;
            }
        }
        #endregion
        #region 鼠标操作
        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            // sender must be a Panel. AutoScrollPosition is negative while the panel is scrolled,
            // so subtracting it gives content coordinates: scrolled 50 to the right, a click at x
            // 10 becomes 60.
            Panel p = sender as Panel;
            _ptPrevious = new Point(e.X - p.AutoScrollPosition.X, e.Y - p.AutoScrollPosition.Y);
            PointAt(_ptPrevious);
        }
        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            Panel p = sender as Panel;
            // Only left-button drags edit. The delta is measured from _ptPrevious, which moves on
            // every such call, so each call applies just the step since the last one. The hit type
            // and index stay as the press set them for the whole drag.
            Point ptNow = new Point(e.X - p.AutoScrollPosition.X, e.Y - p.AutoScrollPosition.Y);
            if (e.Button == MouseButtons.Left)
            {
                switch (_nHitType)
                {
                    case 0:
                        MoveBlock(ptNow.X - _ptPrevious.X, ptNow.Y - _ptPrevious.Y);
                        ((Panel)sender).Invalidate();
                        break;
                    case 1:
                        MoveControlPoint(ptNow.X - _ptPrevious.X, ptNow.Y - _ptPrevious.Y);
                        ((Panel)sender).Invalidate();
                        break;
                    case 2:
                        // Size handles also get the current point, which tells which side of the
                        // handle the pointer is on.
                        MoveFontSizeHandle(ptNow, ptNow.X - _ptPrevious.X, ptNow.Y - _ptPrevious.Y);
                        ((Panel)sender).Invalidate();
                        break;
                    default:
                        break;
                }
                _ptPrevious = ptNow;
            }
        }
        /// <summary>
        /// 移动块
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        private void MoveBlock(float cx, float cy)
        {
            // 符号外框移动
            Matrix m = new Matrix();
            // Moves the whole design. The path is translated in place and wrapped again, and the
            // placed glyph copies get the same translation instead of a new layout. For Arc and
            // Circle the ellipse box follows, so later point edits start from it. Handles and
            // bound are rebuilt afterwards.
            m.Translate(cx, cy);
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            gp.Transform(m);
            _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
            foreach (GraphicsPath gmp in _lsDrawSymbolPathes)
            {
                // 符号移动
                gmp.Transform(m);
            }
            if (_ptPathType == PathType.Arc || _ptPathType == PathType.Circle)
            {
                _rfArcRectangle.Offset(cx, cy);
            }
            // 控制点重建
            MakeControlPoints();
            UpdateVailBound();
        }
        /// <summary>
        /// 移动控制点
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        private void MoveControlPoint(float cx, float cy)
        {
            // A drag that started on no editing point does nothing.
            if (_nHitIndex < 0) return;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            GraphicsPath gpN = null;
            PointF pf = PointF.Empty;
            double r = 0;
            PointF[] pfa = (PointF[])gp.PathPoints.Clone();
            switch (_ptPathType)
            {
                case PathType.Line:
                case PathType.PolyLine:
                    pf = gp.PathPoints[_nHitIndex];
                    pf.X += cx; pf.Y += cy;
                    // A line or polyline point moves only if it stays more than one Font.Height
                    // from each neighbour. With Height 16, a drag that would leave it 10 units
                    // from the next point is ignored.
                    if (_nHitIndex == 0)
                    {
                        r = Distance(pf, pfa[_nHitIndex + 1]);
                    }
                    else if (_nHitIndex == gp.PointCount - 1)
                    {
                        r = Distance(pfa[_nHitIndex - 1], pf);
                    }
                    else
                    {
                        r = Math.Min(Distance(pfa[_nHitIndex - 1], pf), Distance(pf, pfa[_nHitIndex + 1]));
                    }
                    if (r <= _ftTextFont.Height)
                    {
                        return;
                    }
                    pfa[_nHitIndex].X += cx;
                    pfa[_nHitIndex].Y += cy;
                    // The edited points are rebuilt with the original type bytes, copied back into
                    // the existing path object and wrapped again. The point count is unchanged, so
                    // the factor list still fits.
                    gpN = new GraphicsPath(pfa, gp.PathTypes);
                    gp.Reset();
                    gp.AddPath(gpN, false);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                    MakeSymbolMatrix();
                    break;
                case PathType.Curve:
                    pfa[_nHitIndex].X += cx;
                    pfa[_nHitIndex].Y += cy;
                    // An on-curve point, at an index divisible by 3, carries its neighbouring
                    // tangent controls with it, so the curve keeps its shape around the joint; a
                    // control point moves alone.
                    if (_nHitIndex % 3 == 0)
                    {
                        if (_nHitIndex > 0)
                        {
                            pfa[_nHitIndex - 1].X += cx;
                            pfa[_nHitIndex - 1].Y += cy;
                        }
                        if (_nHitIndex + 1 < pfa.Length)
                        {
                            pfa[_nHitIndex + 1].X += cx;
                            pfa[_nHitIndex + 1].Y += cy;
                        }
                    }
                    gpN = new GraphicsPath(pfa, gp.PathTypes);
                    gp.Reset();
                    gp.AddPath(gpN, false);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                    MakeSymbolMatrix();
                    break;
                case PathType.Rectangle:
                    switch (_nHitIndex)
                    {
                        case 0:
                            if (_bLockAspectRatio)
                            {
                                // With the ratio locked, the box is first squared on its larger
                                // side about the opposite corner, then the corner moves diagonally
                                // by cx only. Example: width 100 and height 60 give a 100 square,
                                // and cx 10 makes it 90. Each side is kept at least one
                                // Font.Height.
                                float f = Math.Max(pfa[1].X - pfa[0].X, pfa[3].Y - pfa[0].Y);
                                pfa[0].X = pfa[1].X - f;
                                pfa[0].Y = pfa[3].Y - f;
                                pfa[0].X += cx; pfa[0].Y += cx;
                                pfa[1].Y = pfa[0].Y;
                                pfa[3].X = pfa[0].X;
                                if (pfa[1].X - pfa[0].X < _ftTextFont.Height)
                                {
                                    pfa[0].X = pfa[1].X - _ftTextFont.Height;
                                    pfa[3].X = pfa[0].X;
                                    pfa[0].Y = pfa[3].Y - _ftTextFont.Height;
                                    pfa[1].Y = pfa[0].Y;
                                }
                            }
                            else
                            {
                                // Unlocked, the corner moves freely and drags its adjoining edges.
                                // A side shorter than Font.Height is set to exactly that, pinning
                                // the opposite side: width 100, Height 16, cx 95 leave width 16.
                                pfa[0].X += cx; pfa[0].Y += cy;
                                pfa[1].Y += cy;
                                pfa[3].X += cx;
                                if (pfa[1].X - pfa[0].X < _ftTextFont.Height)
                                {
                                    pfa[0].X = pfa[1].X - _ftTextFont.Height;
                                    pfa[3].X = pfa[0].X;
                                }
                                if (pfa[3].Y - pfa[0].Y < _ftTextFont.Height)
                                {
                                    pfa[0].Y = pfa[3].Y - _ftTextFont.Height;
                                    pfa[1].Y = pfa[0].Y;
                                }
                            }
                            break;
                        case 1:
                            pfa[0].Y += cy;
                            pfa[1].Y += cy;
                            if (pfa[3].Y - pfa[0].Y < _ftTextFont.Height)
                            {
                                pfa[0].Y = pfa[3].Y - _ftTextFont.Height;
                                pfa[1].Y = pfa[0].Y;
                            }
                            break;
                        case 2:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfa[1].X - pfa[0].X, pfa[3].Y - pfa[0].Y);
                                pfa[1].X = pfa[3].X + f;
                                pfa[1].Y = pfa[3].Y - f;
                                // For the top-right corner, Y moves by -cx, so dragging right
                                // grows the square upward; the bottom-left case mirrors this.
                                pfa[1].X += cx; pfa[1].Y -= cx;
                                pfa[0].Y = pfa[1].Y;
                                pfa[2].X = pfa[1].X;
                                if (pfa[1].X - pfa[0].X < _ftTextFont.Height)
                                {
                                    pfa[1].X = pfa[0].X + _ftTextFont.Height;
                                    pfa[2].X = pfa[1].X;
                                    pfa[1].Y = pfa[2].Y - _ftTextFont.Height;
                                    pfa[0].Y = pfa[1].Y;
                                }
                            }
                            else
                            {
                                pfa[1].X += cx; pfa[1].Y += cy;
                                pfa[0].Y += cy;
                                pfa[2].X += cx;
                                if (pfa[1].X - pfa[0].X < _ftTextFont.Height)
                                {
                                    pfa[1].X = pfa[0].X + _ftTextFont.Height;
                                    pfa[2].X = pfa[1].X;
                                }
                                if (pfa[2].Y - pfa[1].Y < _ftTextFont.Height)
                                {
                                    pfa[1].Y = pfa[2].Y - _ftTextFont.Height;
                                    pfa[0].Y = pfa[1].Y;
                                }
                            }
                            break;
                        case 3:
                            pfa[1].X += cx;
                            pfa[2].X += cx;
                            if (pfa[1].X - pfa[0].X < _ftTextFont.Height)
                            {
                                pfa[1].X = pfa[0].X + _ftTextFont.Height;
                                pfa[2].X = pfa[1].X;
                            }
                            break;
                        case 4:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfa[1].X - pfa[0].X, pfa[3].Y - pfa[0].Y);
                                pfa[2].X = pfa[0].X + f;
                                pfa[2].Y = pfa[0].Y + f;
                                pfa[2].X += cx; pfa[2].Y += cx;
                                pfa[3].Y = pfa[2].Y;
                                pfa[1].X = pfa[2].X;
                                if (pfa[2].X - pfa[3].X < _ftTextFont.Height)
                                {
                                    pfa[2].X = pfa[3].X + _ftTextFont.Height;
                                    pfa[1].X = pfa[2].X;
                                    pfa[2].Y = pfa[1].Y + _ftTextFont.Height;
                                    pfa[3].Y = pfa[2].Y;
                                }
                            }
                            else
                            {
                                pfa[2].X += cx; pfa[2].Y += cy;
                                pfa[3].Y += cy;
                                pfa[1].X += cx;
                                if (pfa[2].X - pfa[3].X < _ftTextFont.Height)
                                {
                                    pfa[2].X = pfa[3].X + _ftTextFont.Height;
                                    pfa[1].X = pfa[2].X;
                                }
                                if (pfa[2].Y - pfa[1].Y < _ftTextFont.Height)
                                {
                                    pfa[2].Y = pfa[1].Y + _ftTextFont.Height;
                                    pfa[3].Y = pfa[2].Y;
                                }
                            }
                            break;
                        case 5:
                            pfa[2].Y += cy;
                            pfa[3].Y += cy;
                            if (pfa[2].Y - pfa[1].Y < _ftTextFont.Height)
                            {
                                pfa[2].Y = pfa[1].Y + _ftTextFont.Height;
                                pfa[3].Y = pfa[2].Y;
                            }
                            break;
                        case 6:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfa[1].X - pfa[0].X, pfa[3].Y - pfa[0].Y);
                                pfa[3].X = pfa[1].X - f;
                                pfa[3].Y = pfa[1].Y + f;
                                pfa[3].X += cx; pfa[3].Y -= cx;
                                pfa[2].Y = pfa[3].Y;
                                pfa[0].X = pfa[3].X;
                                if (pfa[2].X - pfa[3].X < _ftTextFont.Height)
                                {
                                    pfa[3].X = pfa[2].X - _ftTextFont.Height;
                                    pfa[0].X = pfa[3].X;
                                    pfa[3].Y = pfa[0].Y + _ftTextFont.Height;
                                    pfa[2].Y = pfa[3].Y;
                                }
                            }
                            else
                            {
                                pfa[3].X += cx; pfa[3].Y += cy;
                                pfa[2].Y += cy;
                                pfa[0].X += cx;
                                if (pfa[2].X - pfa[3].X < _ftTextFont.Height)
                                {
                                    pfa[3].X = pfa[2].X - _ftTextFont.Height;
                                    pfa[0].X = pfa[3].X;
                                }
                                if (pfa[3].Y - pfa[0].Y < _ftTextFont.Height)
                                {
                                    pfa[3].Y = pfa[0].Y + _ftTextFont.Height;
                                    pfa[2].Y = pfa[3].Y;
                                }
                            }
                            break;
                        case 7:
                            pfa[3].X += cx;
                            pfa[0].X += cx;
                            if (pfa[2].X - pfa[3].X < _ftTextFont.Height)
                            {
                                pfa[3].X = pfa[2].X - _ftTextFont.Height;
                                pfa[0].X = pfa[3].X;
                            }
                            break;
                        default:
                            break;
                    }
                    // Rectangle edits rebuild control points here too, because the edge midpoints
                    // move with the corners.
                    gpN = new GraphicsPath(pfa, gp.PathTypes);
                    gp.Reset();
                    gp.AddPath(gpN, false);
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gp);
                    MakeSymbolMatrix();
                    MakeControlPoints();
                    break;
                case PathType.Arc:
                    // Arc editing works on the ellipse box corners, control points 0 and 4, and
                    // the half-radius points 9 and 10. The centre point 8 cannot be dragged.
                    if (_nHitIndex == 8) return;
                    PointF[] pfArc = new PointF[4];
                    pfArc[0] = _lsControlPoints[0];
                    pfArc[1] = _lsControlPoints[4];
                    pfArc[2] = _lsControlPoints[9];
                    pfArc[3] = _lsControlPoints[10];
                    float f_StartAngle = _fAngleStart;
                    // Start and sweep default to the current values, so edits of the box alone
                    // keep the arc's angles.
                    float f_EndAngle = _fAngleSweep;
                    switch (_nHitIndex)
                    {
                        case 0:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfArc[1].X - pfArc[0].X, pfArc[1].Y - pfArc[0].Y);
                                pfArc[0].X = pfArc[1].X - f;
                                pfArc[0].Y = pfArc[1].Y - f;
                                pfArc[0].X += cx; pfArc[0].Y += cx;
                            }
                            else
                            {
                                pfArc[0].X += cx;
                                pfArc[0].Y += cy;
                            }
                            break;
                        case 1:
                            pfArc[0].Y += cy;
                            break;
                        case 2:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfArc[1].X - pfArc[0].X, pfArc[1].Y - pfArc[0].Y);
                                pfArc[0].Y = pfArc[1].Y - f;
                                pfArc[1].X = pfArc[0].X + f;
                                pfArc[0].Y -= cx; pfArc[1].X += cx;
                            }
                            else
                            {
                                pfArc[0].Y += cy;
                                pfArc[1].X += cx;
                            }
                            break;
                        case 3:
                            pfArc[1].X += cx;
                            break;
                        case 4:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfArc[1].X - pfArc[0].X, pfArc[1].Y - pfArc[0].Y);
                                pfArc[1].X = pfArc[0].X + f;
                                pfArc[1].Y = pfArc[0].Y + f;
                                pfArc[1].X += cx; pfArc[1].Y += cx;
                            }
                            else
                            {
                                pfArc[1].X += cx;
                                pfArc[1].Y += cy;
                            }
                            break;
                        case 5:
                            pfArc[1].Y += cy;
                            break;
                        case 6:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfArc[1].X - pfArc[0].X, pfArc[1].Y - pfArc[0].Y);
                                pfArc[0].X = pfArc[1].X - f;
                                pfArc[1].Y = pfArc[0].Y + f;
                                pfArc[0].X += cx; pfArc[1].Y -= cx;
                            }
                            else
                            {
                                pfArc[0].X += cx;
                                pfArc[1].Y += cy;
                            }
                            break;
                        case 7:
                            pfArc[0].X += cx;
                            break;
                        case 9:
                            pfArc[2].X += cx;
                            pfArc[2].Y += cy;
                            // The new start angle is the direction of the dragged point 9 as seen
                            // from centre 8.
                            f_StartAngle = (float)Math.Atan2(pfArc[2].Y - _lsControlPoints[8].Y, pfArc[2].X - _lsControlPoints[8].X);
                            f_StartAngle *= 57.29747f;
                            break;
                        case 10:
                            pfArc[3].X += cx;
                            pfArc[3].Y += cy;
                            f_EndAngle = (float)Math.Atan2(pfArc[3].Y - _lsControlPoints[8].Y, pfArc[3].X - _lsControlPoints[8].X);
                            f_EndAngle *= 57.29747f;
                            // For point 10, the end direction minus the current start gives the
                            // new sweep.
                            f_EndAngle = f_EndAngle - f_StartAngle;
                            break;
                        default:
                            break;
                    }
                    // The new box is the bounding box of the edited points, so a corner dragged
                    // past its opposite still gives a positive width and height.
                    RectangleF rfn = BoundOfPoints(pfArc);
                    // A box narrower or lower than Font.Height is widened to it, pinned to the old
                    // right or bottom edge: old Right 200, Height 16 and new width 10 give X 184
                    // and width 16.
                    if (rfn.Width < _ftTextFont.Height)
                    {
                        rfn.Width = (float)_ftTextFont.Height;
                        rfn.X = _rfArcRectangle.Right - rfn.Width;
                    }
                    if (rfn.Height < _ftTextFont.Height)
                    {
                        rfn.Height = (float)_ftTextFont.Height;
                        rfn.Y = _rfArcRectangle.Bottom - rfn.Height;
                    }
                    // Angles are brought into 0..360 before the trial arc is built.
                    float fan = FormatAngle(f_StartAngle);
                    float fsn = FormatAngle(f_EndAngle);
                    gpN = new GraphicsPath();
                    gpN.AddArc(rfn, fan, fsn);
                    // The edit is rejected, leaving every field unchanged, if the trial arc has no
                    // points or measures less than one Font.Height.
                    if (!(gpN.PointCount > 0) || CalculatePathLength(gpN) < _ftTextFont.Height) return;
                    _fAngleStart = fan;
                    _fAngleSweep = fsn;
                    _rfArcRectangle = rfn;
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gpN);
                    // The new arc may have a different point count, so the factors are reset to 1
                    // before placement and handles are rebuilt.
                    InitFontSizeScale();
                    MakeSymbolMatrix();
                    MakeControlPoints();
                    break;
                case PathType.Circle:
                    // Circle editing follows the arc rules with a single angle point, 9; the sweep
                    // stays 360.
                    if (_nHitIndex == 8) return;
                    PointF[] pfCir = new PointF[3];
                    pfCir[0] = _lsControlPoints[0];
                    pfCir[1] = _lsControlPoints[4];
                    pfCir[2] = _lsControlPoints[9];
                    float fAngleT = _fAngleStart;
                    switch (_nHitIndex)
                    {
                        case 0:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfCir[1].X - pfCir[0].X, pfCir[1].Y - pfCir[0].Y);
                                pfCir[0].X = pfCir[1].X - f;
                                pfCir[0].Y = pfCir[1].Y - f;
                                pfCir[0].X += cx; pfCir[0].Y += cx;
                            }
                            else
                            {
                                pfCir[0].X += cx;
                                pfCir[0].Y += cy;
                            }
                            break;
                        case 1:
                            pfCir[0].Y += cy;
                            break;
                        case 2:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfCir[1].X - pfCir[0].X, pfCir[1].Y - pfCir[0].Y);
                                pfCir[0].Y = pfCir[1].Y - f;
                                pfCir[1].X = pfCir[0].X + f;
                                pfCir[0].Y -= cx; pfCir[1].X += cx;
                            }
                            else
                            {
                                pfCir[0].Y += cy;
                                pfCir[1].X += cx;
                            }
                            break;
                        case 3:
                            pfCir[1].X += cx;
                            break;
                        case 4:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfCir[1].X - pfCir[0].X, pfCir[1].Y - pfCir[0].Y);
                                pfCir[1].X = pfCir[0].X + f;
                                pfCir[1].Y = pfCir[0].Y + f;
                                pfCir[1].X += cx; pfCir[1].Y += cx;
                            }
                            else
                            {
                                pfCir[1].X += cx;
                                pfCir[1].Y += cy;
                            }
                            break;
                        case 5:
                            pfCir[1].Y += cy;
                            break;
                        case 6:
                            if (_bLockAspectRatio)
                            {
                                float f = Math.Max(pfCir[1].X - pfCir[0].X, pfCir[1].Y - pfCir[0].Y);
                                pfCir[0].X = pfCir[1].X - f;
                                pfCir[1].Y = pfCir[0].Y + f;
                                pfCir[0].X += cx; pfCir[1].Y -= cx;
                            }
                            else
                            {
                                pfCir[0].X += cx;
                                pfCir[1].Y += cy;
                            }
                            break;
                        case 7:
                            pfCir[0].X += cx;
                            break;
                        case 9:
                            pfCir[2].X += cx;
                            pfCir[2].Y += cy;
                            fAngleT = (float)Math.Atan2(pfCir[2].Y - _lsControlPoints[8].Y, pfCir[2].X - _lsControlPoints[8].X);
                            fAngleT *= 57.29747f;
                            break;
                        default:
                            break;
                    }
                    RectangleF rf = BoundOfPoints(pfCir);
                    if (rf.Width < _ftTextFont.Height)
                    {
                        rf.Width = (float)_ftTextFont.Height;
                        rf.X = _rfArcRectangle.Right - rf.Width;
                    }
                    if (rf.Height < _ftTextFont.Height)
                    {
                        rf.Height = (float)_ftTextFont.Height;
                        rf.Y = _rfArcRectangle.Bottom - rf.Height;
                    }
                    float fa = FormatAngle(fAngleT);
                    gpN = new GraphicsPath();
                    gpN.AddArc(rf, fa, 360);
                    if (!(gpN.PointCount > 0) || CalculatePathLength(gpN) < _ftTextFont.Height) return;
                    _fAngleStart = fAngleT;
                    _rfArcRectangle = rf;
                    _mgpFlowPath = new SPDATA.MyGraphicsPath2(gpN);
                    InitFontSizeScale();
                    MakeSymbolMatrix();
                    MakeControlPoints();
                    break;
                default:
                    break;
            }
            // Runs for every path type, so handles follow line and curve edits, whose branches do
            // not rebuild them themselves.
            MakeControlPoints();
        }
        /// <summary>
        /// 格式化角度
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private float FormatAngle(float a)
        {
            // Repeats (a + 360) % 360 until a lies in 0..360. C# % keeps the dividend's sign, so
            // -30 gives 330 at once, 400 gives 40, and -400 goes to -40 and then 320. Exactly 360
            // is left as it is.
            while (a < 0 || a > 360)
            {
                a = (a + 360) % 360;
            }
            return a;
        }
        /// <summary>
        /// 求特征矩形
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private RectangleF BoundOfPoints(PointF[] points)
        {
            return BoundOfPoints(points, 0, points.Length);
        }
        /// <summary>
        /// 求特征矩形
        /// </summary>
        /// <param name="points"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private RectangleF BoundOfPoints(PointF[] points, int start, int count)
        {
            // Fewer than two points give the fixed box (0,0,1,1). Otherwise min and max start from
            // points[0] and the scan covers start to start + count - 1; callers here use the
            // one-argument overload, which passes the whole array.
            RectangleF rf = new RectangleF(0, 0, 1, 1);
            if (!(points.Length > 1)) return rf;
            float maxX = points[0].X;
            float minX = points[0].X;
            float maxY = points[0].Y;
            float minY = points[0].Y;
            int end = start + count;
            for (int i = start; i < end; i++)
            {
                if (points[i].X > maxX) maxX = points[i].X;
                if (points[i].X < minX) minX = points[i].X;
                if (points[i].Y > maxY) maxY = points[i].Y;
                if (points[i].Y < minY) minY = points[i].Y;
            }
            rf.X = minX;
            rf.Y = minY;
            rf.Width = maxX - minX;
            rf.Height = maxY - minY;
            return rf;
        }
        /// <summary>
        /// 移动字体控制器
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        private void MoveFontSizeHandle(PointF pfNew, float cx, float cy)
        {
            // Changes one per-point size factor from a handle drag. The factor moves by the drag
            // distance over Font.Height and is kept at 0.1 or more; placement and handles are
            // rebuilt at the end. Example: Height 16 and an 8-unit drag change a factor by 0.5.
            if (_nHitIndex < 0) return;
            GraphicsPath gp = _mgpFlowPath.TranslatedPath;
            float fTextHeight = _ftTextFont.Height;       //文本高度
            double dAnalyseAngle = 0;
            double dAnalyseAngleSec = 0;
            PointF pf = PointF.Empty;
            int nIndex = 0;
            switch (_ptPathType)
            {
                case PathType.Line:
                case PathType.PolyLine:
                    if (_nHitIndex == 0)
                    {
                        dAnalyseAngle = CalculateAngle(gp.PathPoints[0], gp.PathPoints[1]);
                        // At an end handle, the step is the larger drag component, each weighted
                        // by the cos or sin of the end segment's angle, so motion along either
                        // axis counts.
                        double dMaxShift = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                        pf = new PointF(_lsFontSizeHandle[0].X + _lsFontSizeHandle[0].Width / 2, _lsFontSizeHandle[0].Y + _lsFontSizeHandle[0].Height / 2);
                        dAnalyseAngle = CalculateAngle(pf, gp.PathPoints[0]);
                        dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                        // The sign comes from comparing two CalculateAngle results, handle to path
                        // point and pointer to handle. When their horizontal steps point the same
                        // way, |a + b| equals |a| + |b| and the factor grows; otherwise it
                        // shrinks. A zero on either side also counts as the same way.
                        if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                        {
                            _lsSymbolFontSizes[0] += (float)(dMaxShift / _ftTextFont.Height);
                        }
                        else
                        {
                            _lsSymbolFontSizes[0] -= (float)(dMaxShift / _ftTextFont.Height);
                        }
                        _lsSymbolFontSizes[0] = Math.Max(0.1f, _lsSymbolFontSizes[0]);
                    }
                    else if (_nHitIndex == _lsFontSizeHandle.Count - 1)
                    {
                        nIndex = _lsSymbolFontSizes.Count - 1;
                        dAnalyseAngle = CalculateAngle(gp.PathPoints[nIndex - 1], gp.PathPoints[nIndex]);
                        double dMaxShift = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                        pf = new PointF(_lsFontSizeHandle[nIndex].X + _lsFontSizeHandle[nIndex].Width / 2, _lsFontSizeHandle[nIndex].Y + _lsFontSizeHandle[nIndex].Height / 2);
                        dAnalyseAngle = CalculateAngle(pf, gp.PathPoints[nIndex]);
                        dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                        if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                        {
                            _lsSymbolFontSizes[nIndex] += (float)(dMaxShift / _ftTextFont.Height);
                        }
                        else
                        {
                            _lsSymbolFontSizes[nIndex] -= (float)(dMaxShift / _ftTextFont.Height);
                        }
                        _lsSymbolFontSizes[nIndex] = Math.Max(0.1f, _lsSymbolFontSizes[nIndex]);
                    }
                    else
                    {
                        // Inner line handles sit straight above their points, so only vertical
                        // motion counts and dragging up enlarges: cy -8 with Height 16 adds 0.5.
                        _lsSymbolFontSizes[_nHitIndex] -= cy / _ftTextFont.Height;
                        _lsSymbolFontSizes[_nHitIndex] = Math.Max(0.1f, _lsSymbolFontSizes[_nHitIndex]);
                    }
                    break;
                case PathType.Curve:
                    if (_nHitIndex == 0)
                    {
                        dAnalyseAngle = CalculateAngle(gp.PathPoints[0], gp.PathPoints[1]);
                        double dMaxShift = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                        pf = new PointF(_lsFontSizeHandle[0].X + _lsFontSizeHandle[0].Width / 2, _lsFontSizeHandle[0].Y + _lsFontSizeHandle[0].Height / 2);
                        dAnalyseAngle = CalculateAngle(pf, gp.PathPoints[0]);
                        dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                        if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                        {
                            _lsSymbolFontSizes[0] += (float)(dMaxShift / _ftTextFont.Height);
                        }
                        else
                        {
                            _lsSymbolFontSizes[0] -= (float)(dMaxShift / _ftTextFont.Height);
                        }
                        _lsSymbolFontSizes[0] = Math.Max(0.1f, _lsSymbolFontSizes[0]);
                    }
                    else if (_nHitIndex == _lsFontSizeHandle.Count - 1)
                    {
                        nIndex = _lsFontSizeHandle.Count - 1;
                        dAnalyseAngle = CalculateAngle(gp.PathPoints[gp.PointCount - 2], gp.PathPoints[gp.PointCount - 1]);
                        double dMaxShift = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                        pf = new PointF(_lsFontSizeHandle[nIndex].X + _lsFontSizeHandle[nIndex].Width / 2, _lsFontSizeHandle[nIndex].Y + _lsFontSizeHandle[nIndex].Height / 2);
                        dAnalyseAngle = CalculateAngle(pf, gp.PathPoints[gp.PointCount - 1]);
                        dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                        nIndex = _lsSymbolFontSizes.Count - 1;
                        if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                        {
                            _lsSymbolFontSizes[nIndex] += (float)(dMaxShift / _ftTextFont.Height);
                        }
                        else
                        {
                            _lsSymbolFontSizes[nIndex] -= (float)(dMaxShift / _ftTextFont.Height);
                        }
                        _lsSymbolFontSizes[nIndex] = Math.Max(0.1f, _lsSymbolFontSizes[nIndex]);
                    }
                    else
                    {
                        // Inner curve handle k belongs to path point 3k, as MakeControlPoints lays
                        // them out.
                        _lsSymbolFontSizes[_nHitIndex * 3] -= cy / _ftTextFont.Height;
                        _lsSymbolFontSizes[_nHitIndex * 3] = Math.Max(0.1f, _lsSymbolFontSizes[_nHitIndex * 3]);
                    }
                    break;
                case PathType.Rectangle:
                    switch (_nHitIndex)
                    {
                        case 0:
                            // Rectangle handles grow when dragged outward: up for the top, right
                            // for the right, down for the bottom, left for the left.
                            _lsSymbolFontSizes[0] -= cy / _ftTextFont.Height;
                            _lsSymbolFontSizes[0] = Math.Max(0.1f, _lsSymbolFontSizes[0]);
                            break;
                        case 1:
                            _lsSymbolFontSizes[1] += cx / _ftTextFont.Height;
                            _lsSymbolFontSizes[1] = Math.Max(0.1f, _lsSymbolFontSizes[1]);
                            break;
                        case 2:
                            _lsSymbolFontSizes[2] += cy / _ftTextFont.Height;
                            _lsSymbolFontSizes[2] = Math.Max(0.1f, _lsSymbolFontSizes[2]);
                            break;
                        case 3:
                            _lsSymbolFontSizes[3] -= cx / _ftTextFont.Height;
                            _lsSymbolFontSizes[3] = Math.Max(0.1f, _lsSymbolFontSizes[3]);
                            break;
                        default:
                            break;
                    }
                    break;
                case PathType.Arc:
                    switch (_nHitIndex)
                    {
                        case 0:
                            {
                                // Arc end handles measure against the radius through point 9 or 10
                                // and centre 8, and change the first or the last factor.
                                dAnalyseAngle = CalculateAngle(_lsControlPoints[9], _lsControlPoints[8]);
                                double dMaxShift_1 = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                                pf = new PointF(_lsFontSizeHandle[0].X + _lsFontSizeHandle[0].Width / 2, _lsFontSizeHandle[0].Y + _lsFontSizeHandle[0].Height / 2);
                                dAnalyseAngle = CalculateAngle(pf, _lsControlPoints[8]);
                                dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                                if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                                {
                                    _lsSymbolFontSizes[0] += (float)(dMaxShift_1 / _ftTextFont.Height);
                                }
                                else
                                {
                                    _lsSymbolFontSizes[0] -= (float)(dMaxShift_1 / _ftTextFont.Height);
                                }
                                _lsSymbolFontSizes[0] = Math.Max(0.1f, _lsSymbolFontSizes[0]);
                            }
                            break;
                        case 1:
                            {
                                nIndex = _lsFontSizeHandle.Count - 1;
                                dAnalyseAngle = CalculateAngle(_lsControlPoints[10], _lsControlPoints[8]);
                                double dMaxShift_1 = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                                pf = new PointF(_lsFontSizeHandle[nIndex].X + _lsFontSizeHandle[nIndex].Width / 2, _lsFontSizeHandle[nIndex].Y + _lsFontSizeHandle[nIndex].Height / 2);
                                dAnalyseAngle = CalculateAngle(pf, _lsControlPoints[8]);
                                dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                                nIndex = _lsSymbolFontSizes.Count - 1;
                                if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                                {
                                    _lsSymbolFontSizes[nIndex] += (float)(dMaxShift_1 / _ftTextFont.Height);
                                }
                                else
                                {
                                    _lsSymbolFontSizes[nIndex] -= (float)(dMaxShift_1 / _ftTextFont.Height);
                                }
                                _lsSymbolFontSizes[nIndex] = Math.Max(0.1f, _lsSymbolFontSizes[nIndex]);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case PathType.Circle:
                    {
                    // A circle's single handle changes only the first factor; the other points
                    // keep their own factors.
                    dAnalyseAngle = CalculateAngle(_lsControlPoints[9], _lsControlPoints[8]);
                    double dMaxShift = Math.Max(Math.Abs(cx * Math.Cos(dAnalyseAngle)), Math.Abs(cy * Math.Sin(dAnalyseAngle)));
                    pf = new PointF(_lsFontSizeHandle[0].X + _lsFontSizeHandle[0].Width / 2, _lsFontSizeHandle[0].Y + _lsFontSizeHandle[0].Height / 2);
                    dAnalyseAngle = CalculateAngle(pf, _lsControlPoints[8]);
                    dAnalyseAngleSec = CalculateAngle(pfNew, pf);
                    if (Math.Abs(dAnalyseAngle + dAnalyseAngleSec) == (Math.Abs(dAnalyseAngle) + Math.Abs(dAnalyseAngleSec)))
                    {
                        _lsSymbolFontSizes[0] += (float)(dMaxShift / _ftTextFont.Height);
                    }
                    else
                    {
                        _lsSymbolFontSizes[0] -= (float)(dMaxShift / _ftTextFont.Height);
                    }
                    _lsSymbolFontSizes[0] = Math.Max(0.1f, _lsSymbolFontSizes[0]);
                    }
                    break;
                default:
                    break;
            }
            MakeSymbolMatrix();
            MakeControlPoints();
        }
        #endregion
        #region 获取区域，命中测试，绘制时的转换
        /// <summary>
        /// Integer box starting at the truncated Location, with width and height rounded to reach
        /// the true far edge: Location (10.6, 5.2) and Size (20.3, 8) give (10, 5, 21, 8).
        /// </summary>
        public override Rectangle GetBound()
        {
            Point ptF = new Point((int)_pfLocation.X, (int)_pfLocation.Y);
            return new Rectangle(ptF.X, ptF.Y, (int)(_sfSize.Width + _pfLocation.X - ptF.X + 0.5f), (int)(_sfSize.Height + _pfLocation.Y - ptF.Y + 0.5f));
        }

        public override Region GetRgn()
        {
            // While selected, the region grows by 8 on every side, so handles centred 4 units
            // outside the box can still be hit.
            RectangleF rf = new RectangleF(_pfLocation, _sfSize);
            if (_bSelected)
            {
                rf.Inflate(8, 8);
            }
            return new Region(rf);
        }

        public override bool PtInRgn(Point point)
        {
            // Uses the same region as GetRgn, so a selected object also answers in the 8-unit
            // margin.
            return PointInRgn(GetRgn(), point);
        }

        /// <summary>
        /// 判定是否打中某区域
        /// </summary>
        /// <param name="point">传入要判断的区域点</param>
        /// <returns>失败返回-1，成功按照从上往下依次返回0到8</returns>
        public override int HitTest(Point point)
        {
            // Returns 0 for the body, or, while selected, a code for one of eight 8 by 8 squares
            // centred outside the box: 1 top-left, 5 top, 2 top-right, 8 left, 4 bottom-left, 7
            // bottom, 3 bottom-right, 6 right. DrawSizing and EndSize take the same codes;
            // anything else gives -1.
            Region region = GetRgn();
            if (!PointInRgn(region, point))
            {
                return -1;
            }
            else
            {
                // The body test runs first, so where a handle square overlaps the box, the body
                // wins.
                region = new Region(new RectangleF(_pfLocation, _sfSize));
                if (PointInRgn(region, point))
                {

                    return 0;
                }
                else
                {
                    // Handle squares count only while selected; otherwise a point outside the box
                    // gives -1.
                    if (IsSelected)
                    {
                        SizeF size = _sfSize;
                        PointF pf = _pfLocation;
                        float xm = 1;
                        RectangleF re = RectangleF.Empty;
                        pf = _pfLocation;
                        pf.X -= xm * 4;
                        pf.Y -= xm * 4;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 1;
                        }
                        pf = _pfLocation;
                        pf.X += size.Width / 2;
                        // The top-middle square is centred 4.5 units above the box, half a unit
                        // higher than the drawn handle.
                        pf.Y -= xm * 4.5f;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 5;
                        }
                        pf = _pfLocation;
                        pf.X += size.Width + xm * 4;
                        pf.Y -= xm * 4;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 2;
                        }
                        pf = _pfLocation;
                        pf.X -= xm * 4;
                        pf.Y += size.Height / 2;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 8;
                        }
                        pf = _pfLocation;
                        pf.X -= xm * 4;
                        pf.Y += size.Height + xm * 4;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 4;
                        }
                        pf = _pfLocation;
                        pf.X += size.Width / 2;
                        pf.Y += size.Height + xm * 4;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 7;
                        }
                        pf = _pfLocation;
                        pf.X += size.Width + xm * 4;
                        pf.Y += size.Height + xm * 4;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 3;
                        }
                        pf = _pfLocation;
                        pf.X += size.Width + xm * 4;
                        pf.Y += size.Height / 2;
                        re = new RectangleF(pf, new SizeF(0, 0));
                        re.Inflate(xm * 4, xm * 4);
                        if (re.Contains(point))
                        {
                            return 6;
                        }
                    }
                    return -1;
                }
            }
        }
        #endregion
        #region 平移
        /// <summary>
        /// 拖拽绘图
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // Outline of a move in progress: the Location/Size box offset by ptTopLeft and the
            // drag, scaled by _fZoom when that is not 1. As in DrawSizing, the first call while
            // _bFirstMove is set draws it twice and clears the flag.
            RectangleF rect = new RectangleF(_pfLocation.X, _pfLocation.Y, _sfSize.Width, _sfSize.Height);
            //基于物件复制区移动
            rect.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            //渐进绘制时的lgc指针偏移动态翻译
            if (_fZoom != 1)
            {
                rect.X *= _fZoom;
                rect.Y *= _fZoom;
                rect.Width *= _fZoom;
                rect.Height *= _fZoom;
            }
            WndAPI.Rectangle32(g, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom), 2);
            if (_bFirstMove)
            {
                WndAPI.Rectangle32(g, new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Bottom), 2);
                _bFirstMove = false;
            }
        }

        /// <summary>
        /// 固定的翻译
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        public override void EndDrag(int cx, int cy)
        {
            // Moves only Location. The path and glyphs keep their coordinates, because outside
            // design mode Draw maps ValidBoundF onto the box wherever it is.
            _pfLocation.X += cx;
            _pfLocation.Y += cy;
            _bFirstMove = true;
        }
        #endregion
        #region 文件写入读出

        public override void OnReload()
        {
            // Runs after deserialization. With [Serializable] formatting no constructor or field
            // initializer runs, so the [NonSerialized] lists, pens, brush and font come back null
            // and are recreated as in the constructor. _lsSymbolFontSizes is serialized, so
            // per-point factors survive and are not reset here.
            _lsSymbolPathes = new List<GraphicsPath>();
            _lsDrawSymbolPathes = new List<GraphicsPath>();
            _lsSymbolTypes = new List<byte>();
            _lsSymbolMatrix = new List<Matrix>();
            _lsFontSizeHandle = new List<RectangleF>();
            _lsControlPoints = new List<PointF>();

            // 构造画刷画笔
            _sbTextBrush = new SolidBrush(_clrTextFillColor);
            _pTextOutlinePen = new Pen(_clrTextFillColor, _fTextOutLineWidth);
            _pTextOutlinePen.LineJoin = LineJoin.Round;
            _pTextOutlinePen.Alignment = PenAlignment.Outset;
            _pPathPen = new Pen(_clrPathColor, _fPathWidth);
            _pPathPen.DashStyle = _dsPathStyle;

            // 构造文本字体
            _ftTextFont = new Font(_strFontName, _fFontSize, _fsFontStyle, GraphicsUnit.Point);

            // 构造路径、控制点以及绘制参数
            SizeF sf = _sfSize;
            MakeSymbolPathes();
            MakeSymbolMatrix();
            MakeControlPoints();
            _sfSize = sf;

        }
        #endregion
        #region 准出方式,替换式的绘制路径(温泉绘制格式)

        public override GraphicsPath GetGraphicsPath()
        {
            // Builds one path from clones of the placed glyphs and shifts it so ValidBoundF's
            // top-left lands on Location: ValidBoundF at (7,17) and Location (100,50) send glyph
            // point (10,20) to (103,53). Only translation is applied, not Draw's Size stretch, and
            // the flow path is not included.
            GraphicsPath gp = new GraphicsPath();
            foreach (GraphicsPath graph in _lsDrawSymbolPathes)
            {
                gp.AddPath((GraphicsPath)graph.Clone(), false);
            }
            Matrix m = new Matrix();
            m.Translate(-_rfValidBoundF.Left, -_rfValidBoundF.Top, MatrixOrder.Append);
            m.Translate(_pfLocation.X, _pfLocation.Y, MatrixOrder.Append);
            gp.Transform(m);
            return gp;
        }
        #endregion
    }
}
