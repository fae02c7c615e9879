/*
 * Renders a portrait built from font glyphs. Each facial part is a character code drawn from one
 * of four fonts into its own small transparent bitmap, and those bitmaps are stretched and layered
 * onto one square image. Refresh sizes that square: 176 pixels when the larger side is under 160,
 * otherwise the rounded larger side. CreateImage then picks one of six per-style layouts, and Draw
 * stretches the cached image into Location and Size. The part codes and the fractional part
 * positions are state that every layout reads; Style resets the positions through
 * InitPartsPosition, and most setters only store values, so the cached image changes only when
 * Refresh runs. Selection handles, hit testing, NOT-XOR outlines during drag or resize and a
 * 32-pixel minimum size make up the editing side, while GetFeaturesNames and GetFeaturesRectangle
 * return index-matched part names and hit boxes on the 176 layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// 人像图
    /// </summary>
    [Serializable]
    public class GPortrait : GBase
    {
        #region 构造函数

        /// <summary>
        /// 图物对象构造函数
        /// </summary>
        public GPortrait()
        {
            // Only the id is set here. InitPartsPosition is not called, so the part positions keep
            // their field initializer values until Style is assigned, and no image exists until
            // Refresh runs or the first Draw finds _bmpTmp null.
            _nID = ObjectIDs.Portrait;
        }


        #endregion

        #region 私有成员

        // 节点命中测试的返回值
        private const int HT_TOPLEFT = 1;
        /// <summary>
        /// HitTest returns these codes for the eight handles, and DrawSizing and EndSize branch on
        /// them. They must stay distinct from 0, which HitTest returns for a click on the body, and
        /// from -1, which it returns for a miss.
        /// </summary>
        private const int HT_TOPRIGHT = 2;
        private const int HT_BOTTOMRIGHT = 3;
        private const int HT_BOTTOMLEFT = 4;
        private const int HT_TOP = 5;
        private const int HT_RIGHT = 6;
        private const int HT_BOTTOM = 7;
        private const int HT_LEFT = 8;

        /// <summary>
        /// Cached square rendering of the whole portrait, built by Refresh and stretched into
        /// Location and Size by Draw. It is not serialized, so after loading it is null and the
        /// next Draw rebuilds it.
        /// </summary>
        [NonSerialized]
        private Bitmap _bmpTmp = null;		///< 临时存放图像

        /// <summary>
        /// 人像头发类型，也也即人像样式，共有6种样式：
        /// </summary>
        private PortraitStyle _psStyle = PortraitStyle.Wide;

        /// <summary>
        /// 头发
        /// </summary>
        private char _cHair = (char)0x80;
        /// <summary>
        /// 右耳
        /// </summary>
        private char _cRightEar = (char)0xF1;
        /// <summary>
        /// 右耳背景色
        /// </summary>
        private char _cRightEarBackground = (char)0xE3;
        /// <summary>
        /// 左耳
        /// </summary>
        private char _cLeftEar = (char)0xF1;
        /// <summary>
        /// 左耳背景色
        /// </summary>
        private char _cLeftEarBackground = (char)0xE3;
        /// <summary>
        /// 头部形状
        /// </summary>
        private char _cHead = (char)0xBF;
        /// <summary>
        /// 头部形状的背景色
        /// </summary>
        private char _cHeadBackground = (char)0x80;
        /// <summary>
        /// 脖子
        /// </summary>
        private char _cNeck = (char)0x7D;
        /// <summary>
        /// 前刘海
        /// </summary>
        private char _cBang = (char)0x21;
        /// <summary>
        /// 鼻子
        /// </summary>
        private char _cNose = (char)0x21;
        /// <summary>
        /// 胡须
        /// </summary>
        private char _cMustache = (char)0x4C;
        /// <summary>
        /// 眉毛
        /// </summary>
        private char _cBrow = (char)0x21;
        /// <summary>
        /// 右眼
        /// </summary>
        private char _cRightEye = (char)0x80;
        /// <summary>
        /// 左眼
        /// </summary>
        private char _cLeftEye = (char)0x80;
        /// <summary>
        /// 眼镜
        /// </summary>
        private char _cGlasses = (char)0x67;
        /// <summary>
        /// 嘴
        /// </summary>
        private char _cMouth = (char)0x21;
        /// <summary>
        /// 其他
        /// </summary>
        private char _cOther = (char)0x6D;
        /// <summary>
        /// 额纹
        /// </summary>
        private char _cRugae = (char)0x76;

        /// <summary>
        /// 大小
        /// </summary>
        private SizeF _sfSize = new SizeF(120, 120);
        /// <summary>
        /// 位置
        /// </summary>
        private PointF _pfLocation = new PointF(0, 0);
        /// <summary>
        /// 人像的前景色
        /// </summary>
        private Color _foreColor = Color.Black;
        /// <summary>
        /// Brush used for every foreground glyph in the layouts. ForeColor replaces it, DrawPreview
        /// swaps in black for the preview and then rebuilds it, and CreateImage recreates it from
        /// _foreColor when it is null after deserialization.
        /// </summary>
        [NonSerialized]
        private SolidBrush _sbForeColor = new SolidBrush(Color.Black);

        /// <summary>
        /// 鼻子的位置参数
        /// </summary>
        private float _fNosePosition = 0.5f;
        /// <summary>
        /// 眉毛的位置参数
        /// </summary>
        private float _fBrowPosition = 0.38f;
        /// <summary>
        /// 右眼的水平位置和垂直位置参数
        /// </summary>
        private SizeF _sfRightEyePosition = new SizeF(0.49f, 0.46f);
        /// <summary>
        /// 左眼的水平位置和垂直位置参数
        /// </summary>
        private SizeF _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
        /// <summary>
        /// 右耳的水平位置和垂直位置参数
        /// </summary>
        private SizeF _sfRightEarPosition = new SizeF(0.05f, 0.5f);
        /// <summary>
        /// 左耳的水平位置和垂直位置参数
        /// </summary>
        private SizeF _sfLeftEarPosition = new SizeF(0.95f, 0.5f);
        /// <summary>
        /// 胡须的位置参数
        /// </summary>
        private float _fMustachePosition = 0.66f;
        /// <summary>
        /// 嘴的位置参数
        /// </summary>
        private float _fMouthPosition = 0.75f;
        /// <summary>
        /// 其他的水平位置和垂直位置参数
        /// </summary>
        private SizeF _sfOtherPosition = new SizeF(0.6f, 0.6f);
        /// <summary>
        /// 眼镜的位置参数
        /// </summary>
        private float _fGlassesPosition = 0.44f;

        #endregion

        #region 属性

        /// <summary>
        /// 实例化和重现人像的依据
        /// </summary>
        public PortraitStyle Style
        {
            get
            {
                return _psStyle;
            }
            set
            {
                _psStyle = value;
                // Assigning Style, even to the value it already has, overwrites every position
                // parameter with that style's defaults and discards custom eye, ear, nose and
                // other values. The cached image is not rebuilt here, so the new style appears
                // only after Refresh.
                this.InitPartsPosition();
            }
        }

        /// <summary>
        /// 头发
        /// </summary>
        public char Hair
        {
            get { return _cHair; }
            set { _cHair = value; }
        }

        /// <summary>
        /// 右耳
        /// </summary>
        public char RightEar
        {
            get { return _cRightEar; }
            set
            {
                // Codes 0xF1 through 0xFE get a background code 0x0E lower. For example 0xF1 gives
                // 0xE3, which is also the default pair of fields.
                if (value >= (char)0xF1 && value <= (char)0xFE)
                {
                    _cRightEarBackground = (char)((int)value - 0x0E);
                }
                else
                {
                    // Outside that range the background is the ear code itself, so the white pass
                    // and the foreground pass draw the same glyph and the foreground covers it.
                    _cRightEarBackground = value;
                }
                _cRightEar = value;
            }
        }

        /// <summary>
        /// 右耳背景
        /// </summary>
        public char RightEarBackground
        {
            get
            {
                // Read-only here. Within this class the value changes only through the RightEar
                // setter or Copy.
                return _cRightEarBackground;
            }
        }

        /// <summary>
        /// 左耳
        /// </summary>
        public char LeftEar
        {
            get { return _cLeftEar; }
            set
            {
                // Same mapping as RightEar: 0xFE gives 0xF0, while a code such as 0x41 is stored
                // as its own background.
                if (value >= (char)0xF1 && value <= (char)0xFE)
                {
                    _cLeftEarBackground = (char)((int)value - 0x0E);
                }
                else
                {
                    _cLeftEarBackground = value;
                }
                _cLeftEar = value;
            }
        }

        /// <summary>
        /// 左耳背景
        /// </summary>
        public char LeftEarBackground
        {
            get
            {
                // Read-only; only the LeftEar setter and Copy write the field behind it.
                return _cLeftEarBackground;
            }
        }

        /// <summary>
        /// 头部形状
        /// </summary>
        public char Head
        {
            get { return _cHead; }
            set
            {
                _cHead = value;
                // The background code is the head code minus 0x3F, so the default 0xBF yields the
                // default background 0x80. In an unchecked context a code below 0x3F wraps to a
                // value near 0xFFFF. The layouts ignore both stored codes when the head is 0xC3.
                _cHeadBackground = (char)((int)value - 0x3F);
            }
        }

        /// <summary>
        /// 头部形状背景
        /// </summary>
        public char HeadBackgroun
        {
            // Read-only; only the Head setter and Copy write the field behind it.
            get { return _cHeadBackground; }
        }

        /// <summary>
        /// 脖子
        /// </summary>
        public char Neck
        {
            get { return _cNeck; }
            // The neck code is stored as given. The layouts paint it only in white, so it masks
            // what lies beneath rather than adding visible lines.
            set { _cNeck = value; }
        }

        /// <summary>
        /// 前刘海
        /// </summary>
        public char Bang
        {
            get { return _cBang; }
            set { _cBang = value; }
        }

        /// <summary>
        /// 鼻子
        /// </summary>
        public char Nose
        {
            get { return _cNose; }
            set { _cNose = value; }
        }

        /// <summary>
        /// 胡须
        /// </summary>
        public char Mustache
        {
            get { return _cMustache; }
            set { _cMustache = value; }
        }

        /// <summary>
        /// 眉毛
        /// </summary>
        public char Brow
        {
            get { return _cBrow; }
            set { _cBrow = value; }
        }

        /// <summary>
        /// 右眼
        /// </summary>
        public char RightEye
        {
            get { return _cRightEye; }
            set { _cRightEye = value; }
        }

        /// <summary>
        /// 左眼
        /// </summary>
        public char LeftEye
        {
            get { return _cLeftEye; }
            set { _cLeftEye = value; }
        }

        /// <summary>
        /// 眼镜
        /// </summary>
        public char Glasses
        {
            get { return _cGlasses; }
            set { _cGlasses = value; }
        }

        /// <summary>
        /// 嘴
        /// </summary>
        public char Mouth
        {
            get { return _cMouth; }
            set { _cMouth = value; }
        }

        /// <summary>
        /// 其他
        /// </summary>
        public char Other
        {
            get { return _cOther; }
            set { _cOther = value; }
        }

        /// <summary>
        /// 额纹
        /// </summary>
        public char Rugae
        {
            get { return _cRugae; }
            set
            {
                _cRugae = value;
            }
        }

        /// <summary>
        /// 获取/设置人像的大小
        /// </summary>
        public SizeF Size
        {
            get
            {
                return _sfSize;
            }
            set
            {
                // Each side is raised to at least 32 on its own, so (20, 50) becomes (32, 50).
                // This is the same floor that DrawSizing and EndSize apply to handle drags.
                if (value.Width < 32f || value.Height < 32f)
                {
                    value = new SizeF(Math.Max(32f, value.Width), Math.Max(32f, value.Height));
                }
                _sfSize = value;
                // Unlike most setters, Size rebuilds the image at once, because Refresh chooses
                // the bitmap size from the larger side.
                Refresh();
            }
        }

        /// <summary>
        /// 获取/设置人像的位置
        /// </summary>
        public PointF Location
        {
            get
            {
                return _pfLocation;
            }
            set
            {
                // Only the stored position moves. The cached image does not depend on position, so
                // no Refresh is needed.
                _pfLocation = value;
            }
        }

        /// <summary>
        /// 获取/设置人像的横坐标
        /// </summary>
        public Single X
        {
            get
            {
                return _pfLocation.X;
            }
            set
            {
                // The PointF field is changed in place, so X and Y never touch Size or the cached
                // image.
                _pfLocation.X = value;
            }
        }

        /// <summary>
        /// 获取/设置人像的纵坐标
        /// </summary>
        public Single Y
        {
            get
            {
                return _pfLocation.Y;
            }
            set
            {
                _pfLocation.Y = value;
            }
        }

        /// <summary>
        /// 获取/设置图物的前景色
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
                // A new brush replaces the old reference. The cached image keeps the previous
                // color until Refresh runs.
                _sbForeColor = new SolidBrush(_foreColor);
            }
        }

        /// <summary>
        /// 返回人像中心的坐标位置
        /// </summary>
        public override Point Center
        {
            get
            {
                // Rounds the middle of the bounds to whole pixels; location (10, 20) with size
                // (120, 120) gives (70, 80).
                return Point.Round(new PointF(_pfLocation.X + _sfSize.Width / 2f, _pfLocation.Y + _sfSize.Height / 2f));
            }

        }

        /// <summary>
        /// 鼻子的位置参数
        /// </summary>
        public Single NosePosition
        {
            get
            {
                return _fNosePosition;
            }
            set
            {
                // Fraction of the image height at which the nose top is drawn. No range check is
                // applied, and InitPartsPosition replaces the value whenever Style is assigned.
                _fNosePosition = value;
            }
        }

        /// <summary>
        /// 眉毛的位置参数
        /// </summary>
        public Single BrowPosition
        {
            get
            {
                return _fBrowPosition;
            }
            set
            {
                // Fraction of the height for the top of both brow halves; 0.38 on a 176 image puts
                // them at y 66.88.
                _fBrowPosition = value;
            }
        }

        /// <summary>
        /// 右眼的水平位置和垂直位置参数
        /// </summary>
        public SizeF RightEyePosition
        {
            get
            {
                return _sfRightEyePosition;
            }
            set
            {
                // The horizontal fraction is capped at 0.6, so 0.7 is stored as 0.6, and the
                // vertical fraction is taken unchanged. The horizontal value marks the right edge
                // of the right-eye glyph in every layout.
                _sfRightEyePosition.Width = Math.Min(0.6f, value.Width);
                _sfRightEyePosition.Height = value.Height;
            }
        }

        /// <summary>
        /// 左眼的水平位置和垂直位置参数
        /// </summary>
        public SizeF LeftEyePosition
        {
            get
            {
                return _sfLeftEyePosition;
            }
            set
            {
                // The horizontal fraction is raised to at least 0.4, so 0.3 becomes 0.4. It marks
                // the left edge of the left eye, and the layouts add 1.5 or 2.5 pixels to it.
                _sfLeftEyePosition.Width = Math.Max(0.4f, value.Width);
                _sfLeftEyePosition.Height = value.Height;
            }
        }

        /// <summary>
        /// 右耳的水平位置和垂直位置参数
        /// </summary>
        public SizeF RightEarPosition
        {
            get
            {
                return _sfRightEarPosition;
            }
            set
            {
                // Stored without limits. The layouts put the top-left corner of the right ear
                // bitmap at these fractions, and GetFeaturesRectangle adds 14 units to the scaled
                // x.
                _sfRightEarPosition = value;
            }
        }

        /// <summary>
        /// 左耳的水平位置和垂直位置参数
        /// </summary>
        public SizeF LeftEarPosition
        {
            get
            {
                return _sfLeftEarPosition;
            }
            set
            {
                // Marks the right edge of the left ear, because the layouts subtract the bitmap
                // width from the scaled x.
                _sfLeftEarPosition = value;
            }
        }

        /// <summary>
        /// 胡须的位置参数
        /// </summary>
        public Single MustachePosition
        {
            get
            {
                return _fMustachePosition;
            }
            set
            {
                // Only the top of the mustache follows this fraction; the layouts always center it
                // horizontally. 0.66 on 176 gives y 116.16.
                _fMustachePosition = value;
            }
        }

        /// <summary>
        /// 嘴的位置参数
        /// </summary>
        public Single MouthPosition
        {
            get
            {
                return _fMouthPosition;
            }
            set
            {
                // Top of the mouth as a fraction of the height; 0.75 on 176 gives y 132, and the
                // mouth is centered horizontally.
                _fMouthPosition = value;
            }
        }

        /// <summary>
        /// 其他的水平位置和垂直位置参数
        /// </summary>
        public SizeF OtherPosition
        {
            get
            {
                return _sfOtherPosition;
            }
            set
            {
                // Top-left corner of the other part as fractions of width and height; the part is
                // not centered. Its hit box in GetFeaturesRectangle starts 4 units further right.
                _sfOtherPosition = value;
            }
        }

        /// <summary>
        /// 眼镜的位置参数
        /// </summary>
        public Single GlassesPosition
        {
            get
            {
                return _fGlassesPosition;
            }
            set
            {
                // Top of the glasses as a fraction of the height. The matching hit box starts 5
                // units lower than the drawn top.
                _fGlassesPosition = value;
            }
        }

        #endregion

        #region 虚方法实现

        /// <summary>
        /// 实现虚方法 <see cref="MyGraphics.GBase.Copy"/>
        /// </summary>
        public override GBase Copy()
        {
            // Every field is copied directly rather than through the setters. The Style setter
            // therefore does not reset the copied positions, and the ear and head backgrounds keep
            // their stored values instead of being derived again.
            GPortrait gPortrait = new GPortrait();
            gPortrait._psStyle = _psStyle;
            gPortrait._cBang = _cBang;
            gPortrait._cBrow = _cBrow;
            gPortrait._cHair = _cHair;
            gPortrait._cHead = _cHead;
            gPortrait._cHeadBackground = _cHeadBackground;
            gPortrait._cRightEar = _cRightEar;
            gPortrait._cRightEarBackground = _cRightEarBackground;
            gPortrait._cRightEye = _cRightEye;
            gPortrait._cMouth = _cMouth;
            gPortrait._cMustache = _cMustache;
            gPortrait._cNeck = _cNeck;
            gPortrait._cNose = _cNose;
            gPortrait._cLeftEar = _cLeftEar;
            gPortrait._cLeftEarBackground = _cLeftEarBackground;
            gPortrait._cLeftEye = _cLeftEye;
            gPortrait._cOther = _cOther;
            gPortrait._cGlasses = _cGlasses;
            gPortrait._cRugae = _cRugae;

            gPortrait._pfLocation = _pfLocation;
            gPortrait._sfSize = _sfSize;
            gPortrait._foreColor = _foreColor;
            // The brush object is shared with the source rather than recreated. ForeColor on
            // either instance replaces only that instance's reference.
            gPortrait._sbForeColor = _sbForeColor;
            gPortrait._fNosePosition = _fNosePosition;
            gPortrait._fBrowPosition = _fBrowPosition;
            gPortrait._sfRightEyePosition = _sfRightEyePosition;
            gPortrait._sfLeftEyePosition = _sfLeftEyePosition;
            gPortrait._sfLeftEarPosition = _sfLeftEarPosition;
            gPortrait._sfRightEarPosition = _sfRightEarPosition;
            gPortrait._fMustachePosition = _fMustachePosition;
            gPortrait._fMouthPosition = _fMouthPosition;
            gPortrait._sfOtherPosition = _sfOtherPosition;
            gPortrait._fGlassesPosition = _fGlassesPosition;

            //复制时立刻创建人像
            gPortrait.Refresh();

            // The copy holds its own freshly built _bmpTmp, so it can be drawn at once and does
            // not share the source bitmap.
            return gPortrait;
        }

        /// <summary>
        /// 用于比较两个人像图对象信息是否相等。
        /// </summary>
        public bool MyEquals(GPortrait gpt, GPortrait gpt_b)
        {
            // Compares the two arguments, not this instance, and a null argument throws on its
            // first property read. Every field that Copy transfers except the brush is compared,
            // so a fresh copy equals its source. Fractions use exact float equality, and Color
            // equality also compares how a color was created, so a named color differs from the
            // same ARGB value built numerically.
            if (gpt.Style != gpt_b.Style ||
                gpt.Bang != gpt_b.Bang ||
                gpt.Brow != gpt_b.Brow ||
                gpt.Hair != gpt_b.Hair ||
                gpt.Head != gpt_b.Head ||
                gpt.HeadBackgroun != gpt_b.HeadBackgroun ||
                gpt.RightEar != gpt_b.RightEar ||
                gpt.RightEarBackground != gpt_b.RightEarBackground ||
                gpt.RightEye != gpt_b.RightEye ||
                gpt.Mouth != gpt_b.Mouth ||
                gpt.Mustache != gpt_b.Mustache ||
                gpt.Nose != gpt_b.Nose ||
                gpt.LeftEar != gpt_b.LeftEar ||
                gpt.LeftEarBackground != gpt_b.LeftEarBackground ||
                gpt.LeftEye != gpt_b.LeftEye ||
                gpt.Other != gpt_b.Other ||
                gpt.Glasses != gpt_b.Glasses ||
                gpt.Rugae != gpt_b.Rugae ||

                gpt.Location != gpt_b.Location ||
                gpt.Size != gpt_b.Size ||
                gpt.ForeColor != gpt_b.ForeColor ||
                gpt.NosePosition != gpt_b.NosePosition ||
                gpt.BrowPosition != gpt_b.BrowPosition ||
                gpt.RightEarPosition != gpt_b.RightEarPosition ||
                gpt.LeftEyePosition != gpt_b.LeftEyePosition ||
                gpt.LeftEarPosition != gpt_b.LeftEarPosition ||
                gpt.RightEyePosition != gpt_b.RightEyePosition ||
                gpt.Neck != gpt_b.Neck ||
                gpt.MustachePosition != gpt_b.MustachePosition ||
                gpt.MouthPosition != gpt_b.MouthPosition ||
                gpt.OtherPosition != gpt_b.OtherPosition ||
                gpt.GlassesPosition != gpt_b.GlassesPosition)
            {
                // One mismatch is enough; the order of the tests does not affect the result.
                return false;
            }

            return true;

        }

        #endregion	// 虚方法实现

        #region 虚方法重载

        /// <summary>
        /// 重载虚方法 <see cref="MyGraphics.GBase.Draw(System.Drawing.Rectangle,Graphics)"/>
        /// </summary>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            //用SPFACE字体保证人像显示清晰效果和像素的整数倍，就必须把SmoothingMode属性设置为None
            SmoothingMode smTmp = g.SmoothingMode;
            // Glyph edges stay unsmoothed while the cached image is stretched, and the caller's
            // previous mode is put back afterwards so later drawing on g is unaffected.
            g.SmoothingMode = SmoothingMode.None;
            // Builds the image on the first draw or after deserialization. Once the bitmap exists
            // it is reused, so changes to part codes, positions, style or color show only after an
            // explicit Refresh.
            if (_bmpTmp == null)
            {
                Refresh();
            }
            // The square bitmap is stretched into Location and Size, so a 120 × 80 portrait shows
            // a 176 × 176 render squeezed vertically.
            g.DrawImage(_bmpTmp, new RectangleF(_pfLocation, _sfSize));
            g.SmoothingMode = smTmp;
            // Handles are drawn after the image and lie outside its bounds; GetRgn inflates by 8
            // when selected so that they fall inside the object's region.
            if (IsSelected)
            {
                ShowSelectedPoint(g);
            }
        }

        #endregion	// 虚方法重载

        #region 其他方法
        /// <summary>
        /// 样式预览
        /// </summary>
        public void DrawPreview(Graphics g)
        {
            // Locks the same monitor that the layout methods lock. The lock is re-entrant for the
            // same thread, so their nested lock does not block.
            lock (this)
            {
                // The smoothing mode of g is left at None after the preview.
                g.SmoothingMode = SmoothingMode.None;
                // The preview always renders in black at 176 × 176 from g's origin, whatever
                // ForeColor and Size hold. The foreground brush is rebuilt from _foreColor right
                // after.
                _sbForeColor = new SolidBrush(Color.Black);
                CreateImage(new SizeF(176f, 176f), g);
                _sbForeColor = new SolidBrush(_foreColor);
            }
        }

        /// <summary>
        /// 绘制人像中的某一个特征
        /// </summary>
        /// <param name="gb">由绘制的目的对象创建的</param>
        /// <param name="sfSize">人像图物的原始大小</param>
        /// <param name="strPartName">特征的名称</param>
        /// <param name="cPartData">特征的字符数据</param>
        /// <param name="bBoth">对于五官而言，是否绘制双侧的特征；对于耳朵而言，是否绘制右侧的耳朵</param>
        public void DrawSinglePart(Graphics gb, SizeF sfSize, string strPartName, char cPartData, bool bBoth)
        {
            // Draws one part in black, with white for backgrounds, at fixed fractions of sfSize:
            // 0.38 for the brow, 0.46 for the eyes, 0.05 and 0.95 for the ears and 0.6 for the
            // other part. The instance's position parameters are not used. strPartName must equal
            // one of the names from GetFeaturesNames.
            float fNeckRatio = 0.94f;
            // fRatio is three quarters of the larger side, 132 points for a 176 square; every part
            // font is a fraction of it.
            float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            char cBackground = (char)0;

            // Centering on both axes lets each glyph be drawn at the middle of a bitmap measured
            // to its own size.
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center; ;
            sf.LineAlignment = StringAlignment.Center;

            Font f = new Font("SP Face 3", fRatio);
            Size sz = new Size(0, 0);	//头发的大小

            Bitmap bmpTmp = null;
            Graphics gTmp = null;

            switch (strPartName)
            {
                // The background is the head code minus 0x3F, as in the Head setter, and 0xC3 maps
                // to 0x90. The foreground drawn is the passed code itself.
                case "头部形状":
                    //字母-脖子
                    f = new Font("SP Face 1", fRatio * 0.88f);

                    cBackground = (char)((int)cPartData - 0x3F);
                    if (cPartData == (char)0xC3)
                    {
                        cBackground = (char)0x90;
                    }
                    // The bitmap is sized to the background glyph, and the white background and
                    // black outline are both centered on it.
                    sz = gb.MeasureString(cBackground.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Width is squeezed to 94 percent and centered. The top is at the target
                    // height minus 90 percent of the glyph height, so the lowest tenth of the
                    // glyph falls below the target.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height), new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                    break;

                // Hair is drawn first; unless the code is 0xEE, a neck and a default face follow
                // so the part is shown on a head.
                case "头发":
                    f = new Font("SP Face 3", fRatio);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    // Code 0x84 is drawn with the 0x80 glyph, while the bitmap keeps the size
                    // measured for 0x84.
                    if (cPartData == (char)0x84)
                    {
                        cBackground = (char)0x80;
                        gTmp.DrawString(cBackground.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    }
                    else
                    {
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    }
                    // Hair top is at y 0; the extra half pixel shifts it right of exact centering.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f + 0.5f, 0, sz.Width * fNeckRatio, sz.Height);

                    //字母-脖子
                    if (cPartData != (char)0xEE)
                    {
                        // The neck font is 0.88 of fRatio, 116.16 points on 176.
                        f = new Font("SP Face 1", fRatio * 0.88f);
                        // Uses this instance's stored neck code, not a passed value.
                        sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                        gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                        //字母-前脖子
                        cBackground = (char)(0x80);
                        // The face bitmap is measured with the 0.88 font, and the font then drops
                        // to 0.85 for the white background, so that glyph is slightly smaller
                        // inside the bitmap.
                        sz = gb.MeasureString(cBackground.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        f = new Font("SP Face 1", fRatio * 0.85f);
                        gTmp.DrawString(cBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);

                        //字母-脸型
                        cBackground = (char)0xBF;
                        // The outline 0xBF, the default head code, is drawn at 0.88 over the
                        // background.
                        f = new Font("SP Face 1", fRatio * 0.88f);
                        gTmp.DrawString(cBackground.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                        // Placed like the head part: 94 percent width, centered, top at the height
                        // minus 90 percent of the glyph.
                        gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height), new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);
                    }
                    break;

                case "前刘海":
                    f = new Font("SP Face 3", fRatio * 0.43f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // The top is placed at a tenth of the bang's own glyph height, a fixed offset
                    // that does not depend on any head glyph.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sz.Height * 0.1f, sz.Width * fNeckRatio, sz.Height);

                    break;

                case "眉毛":
                    f = new Font("SP Face 2", fRatio * 0.2f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // The bitmap is split into halves. With fOffset at 1.2 times the glyph width,
                    // each half is stretched 1.2 times horizontally and squashed to 60 percent
                    // height. For a 40-pixel glyph on 176 the left half starts at x 65.5 and the
                    // right at 90.5, each 24 wide, leaving a 1-pixel gap in the middle.
                    float fOffset = sz.Width * 1.2f;
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * 0.38f, fOffset * 0.5f, sz.Height * 0.6f),
                        new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                    gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * 0.38f, fOffset * 0.5f, sz.Height * 0.6f),
                        new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                    break;

                case "右眼":
                    f = new Font("SP Face 2", fRatio * 0.11f);
                    // For 0x84 the bitmap is measured with 0x80 and the glyph is drawn unaligned
                    // at the bitmap origin; other codes are measured and centered on their own
                    // size.
                    if (cPartData == (char)0x84)
                    {
                        sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                    }
                    else
                    {
                        sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    }
                    // The right eye's right edge sits at 49 percent of the width, x 86.24 on 176.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.49f - sz.Width, sfSize.Height * 0.46f);

                    // With bBoth the left eye is drawn in the same bitmap after clearing, in a
                    // different font, so it takes the right eye's bitmap size.
                    if (bBoth)
                    {
                        f = new Font("SP Face 4", fRatio * 0.11f);
                        gTmp.Clear(Color.Transparent);
                        if (cPartData == (char)0x84)
                        {
                            gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                            // 0x84 leaves a 1.5-pixel gap from 51 percent of the width; other
                            // codes leave 2.5.
                            gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 1.5f, sfSize.Height * 0.46f);
                        }
                        else
                        {
                            gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                            gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 2.5f, sfSize.Height * 0.46f);
                        }
                    }

                    break;

                case "左眼":
                    // Counterpart of the right-eye case: the left edge is at 51 percent plus 1.5
                    // or 2.5 pixels, and bBoth adds the right eye with its right edge at 49
                    // percent.
                    f = new Font("SP Face 4", fRatio * 0.11f);
                    if (cPartData == (char)0x84)
                    {
                        sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 1.5f, sfSize.Height * 0.46f);
                    }
                    else
                    {
                        sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                        gTmp = Graphics.FromImage(bmpTmp);
                        gTmp.Clear(Color.Transparent);
                        gTmp.SmoothingMode = SmoothingMode.None;
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 2.5f, sfSize.Height * 0.46f);
                    }

                    if (bBoth)
                    {
                        f = new Font("SP Face 2", fRatio * 0.11f);
                        gTmp.Clear(Color.Transparent);
                        if (cPartData == (char)0x84)
                        {
                            gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                        }
                        else
                        {
                            gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                        }
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.49f - sz.Width, sfSize.Height * 0.46f);
                    }

                    break;

                case "右耳":
                    // The background is always the ear code minus 0x0E here; for 0xF1 that is
                    // 0xE3.
                    cBackground = (char)((int)cPartData - 0x0E);
                    f = new Font("SP Face 2", fRatio / 3);
                    // Near alignment at x 0 keeps the glyph on the bitmap's left edge, so the
                    // ear's outer side lands at 5 percent of the width.
                    sf.Alignment = StringAlignment.Near;
                    sz = gb.MeasureString(cBackground.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.Clear(Color.Transparent);
                    gTmp.DrawString(cBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, 0, sz.Height * 0.5f, sf);
                    // On a 176 square the top-left corner lands at (8.8, 88).
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.05f, sfSize.Height * 0.5f);

                    // With bBoth the left ear is drawn in the same bitmap, right-aligned, so its
                    // right edge is at 95 percent of the width (167.2 on 176).
                    if (bBoth)
                    {
                        cBackground = (char)((int)cPartData - 0x0E);
                        f = new Font("SP Face 4", fRatio / 3);
                        sf.Alignment = StringAlignment.Far;
                        gTmp.Clear(Color.Transparent);
                        gTmp.DrawString(cBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width, sz.Height * 0.5f, sf);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.95f - sz.Width, sfSize.Height * 0.5f);
                    }

                    break;

                case "左耳":
                    cBackground = (char)((int)cPartData - 0x0E);
                    f = new Font("SP Face 4", fRatio / 3);
                    // Far alignment at x sz.Width holds the glyph to the bitmap's right edge,
                    // which the placement at 95 percent minus the bitmap width relies on. bBoth
                    // adds the right ear at 5 percent.
                    sf.Alignment = StringAlignment.Far;
                    sz = gb.MeasureString(cBackground.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.95f - sz.Width, sfSize.Height * 0.5f);

                    if (bBoth)
                    {
                        cBackground = (char)((int)cPartData - 0x0E);
                        f = new Font("SP Face 2", fRatio / 3);
                        sf.Alignment = StringAlignment.Near;
                        gTmp.Clear(Color.Transparent);
                        gTmp.DrawString(cBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                        gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, 0, sz.Height * 0.5f, sf);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.05f, sfSize.Height * 0.5f);
                    }

                    break;

                case "鼻":
                    f = new Font("SP Face 1", fRatio * 0.88f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Drawn at 22 percent of its glyph size in both directions, centered, with its
                    // top at half the height (88 on 176).
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * 0.5f, sz.Width * 0.22f, sz.Height * 0.22f),
                        new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                    break;

                case "嘴":
                    f = new Font("SP Face 4", fRatio * 0.12f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Width squeezed by 0.94 and centered; top at 75 percent of the height (132 on
                    // 176).
                    gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * 0.75f, sz.Width * fNeckRatio, sz.Height);

                    break;

                case "胡须":
                    f = new Font("SP Face 1", fRatio * 0.88f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Scaled to 40 percent height and 0.4 × 0.94 = 37.6 percent width, centered,
                    // with its top at 66 percent (116.16 on 176).
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * 0.66f, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f),
                        new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                    break;

                case "眼镜":
                    f = new Font("SP Face 2", fRatio * 0.2f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Stretched to 1.8 times the glyph width and centered; top at 44 percent
                    // (77.44 on 176).
                    gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * 0.44f, sz.Width * 1.8f, sz.Height);

                    break;

                case "其他":
                    f = new Font("SP Face 4", fRatio * 0.12f);
                    sz = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(cPartData.ToString(), f, Brushes.Black, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // Placed by its top-left corner at 60 percent in both directions, not
                    // centered, so larger glyphs extend right and down from (105.6, 105.6) on 176.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.6f, sfSize.Height * 0.6f);

                    break;

                // Any name not in the list from GetFeaturesNames, including a near spelling, draws
                // nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取图物特征组成的列表
        /// </summary>
        public List<string> GetFeaturesNames()
        {
            // The order is the contract with GetFeaturesRectangle: index i names the part whose
            // hit box is the i-th rectangle there. These strings are also the cases that
            // DrawSinglePart switches on.
            List<string> lstString = new List<string>();
            lstString.Add("其他");
            lstString.Add("右眼");
            lstString.Add("左眼");
            lstString.Add("鼻");
            lstString.Add("眉毛");
            lstString.Add("眼镜");
            lstString.Add("右耳");
            lstString.Add("左耳");
            lstString.Add("嘴");
            lstString.Add("胡须");
            lstString.Add("前刘海");
            lstString.Add("头部形状");
            // Hair comes last, and its box covers almost the whole 176 square, so scanning both
            // lists in order tests the smaller parts before the larger boxes that contain them.
            lstString.Add("头发");

            return lstString;
        }

        /// <summary>
        /// 依据人像的实际大小，获取组成部位的对应矩形
        /// </summary>
        public List<RectangleF> GetFeaturesRectangle()
        {
            // Boxes are laid out on a 176-unit square, the size DrawPreview renders, whatever Size
            // holds. In every style the eye, ear, other and glasses boxes follow the position
            // parameters; the styles differ, if at all, only in the fixed boxes.
            switch (_psStyle)
            {
                case PortraitStyle.Average:
                    return this.GetFeaturesRectangleAverage();
                case PortraitStyle.Narrow:
                    return this.GetFeaturesRectangleNarrow();
                case PortraitStyle.Wide:
                    return this.GetFeaturesRectangleWide();
                case PortraitStyle.Child:
                    return this.GetFeaturesRectangleChild();
                case PortraitStyle.SmallEyespace:
                    return this.GetFeaturesRectangleSmallEyespace();
                case PortraitStyle.LargeEyespace:
                    return this.GetFeaturesRectangleLargeEyespace();
                default:
                    // An unlisted style value falls back to the Average boxes, just as CreateImage
                    // falls back to the Average layout.
                    return this.GetFeaturesRectangleAverage();
            }
        }

        private List<RectangleF> GetFeaturesRectangleAverage()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            // Other: 4 units right of its scaled position, 19 × 20. With the Average default 0.62
            // it starts at x 113.12, y 105.6.
            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            // Right eye: x is 39 less than the scaled fraction and the width 35, so the box ends 4
            // units before the eye's right edge; at 0.49 it spans x 47.24 to 82.24.
            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            // Left eye: starts 4 units after the scaled fraction; at 0.51 it spans x 93.76 to
            // 128.76, from y 80.96.
            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            // Nose: fixed x 68 and width 40 center it on 88; only the top follows NosePosition,
            // giving 88 at 0.5.
            RectangleF rcF8 = new RectangleF(68, 176 * _fNosePosition, 40, 34);
            lstRectangleF.Add(rcF8);

            // Brow: 100 wide from x 38, centered on 88; the top is at 176 × BrowPosition, 66.88 at
            // 0.38.
            RectangleF rcF7 = new RectangleF(38, 176 * _fBrowPosition, 100, 20);
            lstRectangleF.Add(rcF7);

            // Glasses: 5 units below the scaled top, 82.44 at 0.44, and 104 wide from x 36.
            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            // Right ear: 14 units inside the scaled fraction; the Average default 0.07 gives x
            // 26.32, y 88.
            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            // Left ear: starts 34 units left of the scaled fraction, so the 20-wide box ends 14
            // units inside it; 0.93 gives x 129.68.
            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            // Mouth: 47 wide from x 64, top at 132 with MouthPosition 0.75.
            RectangleF rcF3 = new RectangleF(64, 176 * _fMouthPosition, 47, 20);
            lstRectangleF.Add(rcF3);

            // Mustache: top at 116.16 for 0.66, and its 59-unit height overlaps the mouth box
            // below it.
            RectangleF rcF2 = new RectangleF(50, 176 * _fMustachePosition, 76, 59);
            lstRectangleF.Add(rcF2);

            // Bang: a fixed box forming the upper part of the head box; both start at y 19.
            RectangleF rcF1 = new RectangleF(36, 19, 104, 76);
            lstRectangleF.Add(rcF1);

            // Head: same left, top and width as the bang box but 145 high, reaching y 164.
            RectangleF rcF0 = new RectangleF(36, 19, 104, 145);
            lstRectangleF.Add(rcF0);

            // Hair: nearly the whole 176 square, from (7, 1) to (169, 174).
            RectangleF rcFn1 = new RectangleF(7, 1, 162, 173);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private List<RectangleF> GetFeaturesRectangleNarrow()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            // Narrow shrinks the fixed boxes: nose 35 wide from 70, brow 96 from 40, mouth 44 from
            // 66, mustache 72 from 52, bang and head 99 from 38, and hair 150 from 13.
            RectangleF rcF8 = new RectangleF(70, 176 * _fNosePosition, 35, 34);
            lstRectangleF.Add(rcF8);

            RectangleF rcF7 = new RectangleF(40, 176 * _fBrowPosition, 96, 20);
            lstRectangleF.Add(rcF7);

            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            // With the Narrow ear default 0.91 the left ear box starts at x 126.16, and with 0.09
            // the right ear box starts at 29.84.
            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            RectangleF rcF3 = new RectangleF(66, 176 * _fMouthPosition, 44, 20);
            lstRectangleF.Add(rcF3);

            RectangleF rcF2 = new RectangleF(52, 176 * _fMustachePosition, 72, 59);
            lstRectangleF.Add(rcF2);

            RectangleF rcF1 = new RectangleF(38, 19, 99, 76);
            lstRectangleF.Add(rcF1);

            RectangleF rcF0 = new RectangleF(38, 19, 99, 145);
            lstRectangleF.Add(rcF0);

            // The hair box runs from x 13 to 163, the narrowest of the six styles.
            RectangleF rcFn1 = new RectangleF(13, 1, 150, 173);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private List<RectangleF> GetFeaturesRectangleWide()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            // With the Wide default Other of 0.64 this box starts at x 116.64.
            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            // Wide keeps the Average nose and brow boxes but widens the rest: mouth 50 from 63,
            // mustache 82 from 47, bang and head 112 from 32, and hair 170 from 3.
            RectangleF rcF8 = new RectangleF(68, 176 * _fNosePosition, 40, 34);
            lstRectangleF.Add(rcF8);

            RectangleF rcF7 = new RectangleF(38, 176 * _fBrowPosition, 100, 20);
            lstRectangleF.Add(rcF7);

            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            RectangleF rcF3 = new RectangleF(63, 176 * _fMouthPosition, 50, 20);
            lstRectangleF.Add(rcF3);

            RectangleF rcF2 = new RectangleF(47, 176 * _fMustachePosition, 82, 59);
            lstRectangleF.Add(rcF2);

            RectangleF rcF1 = new RectangleF(32, 19, 112, 76);
            lstRectangleF.Add(rcF1);

            RectangleF rcF0 = new RectangleF(32, 19, 112, 145);
            lstRectangleF.Add(rcF0);

            RectangleF rcFn1 = new RectangleF(3, 1, 170, 173);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private List<RectangleF> GetFeaturesRectangleChild()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            // Child uses a nose box of 37.6 × 32.6 from x 69, which keeps its center at 87.8; with
            // the Child default 0.53 its top is at 93.28.
            RectangleF rcF8 = new RectangleF(69, 176 * _fNosePosition, 37.6f, 32.6f);
            lstRectangleF.Add(rcF8);

            RectangleF rcF7 = new RectangleF(40, 176 * _fBrowPosition, 96, 20);
            lstRectangleF.Add(rcF7);

            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            RectangleF rcF3 = new RectangleF(64, 176 * _fMouthPosition, 47, 19);
            lstRectangleF.Add(rcF3);

            RectangleF rcF2 = new RectangleF(50, 176 * _fMustachePosition, 76, 56);
            lstRectangleF.Add(rcF2);

            // Child bang and head boxes start at y 26, 7 units below the other styles, the same 7
            // as iHairDownOffset in the Child layout; both still end at the same bottoms as in
            // Average.
            RectangleF rcF1 = new RectangleF(36, 26, 104, 69);
            lstRectangleF.Add(rcF1);

            RectangleF rcF0 = new RectangleF(36, 26, 104, 138);
            lstRectangleF.Add(rcF0);

            // Hair from (7, 8), 168 high, reaching y 176, the bottom of the square.
            RectangleF rcFn1 = new RectangleF(7, 8, 162, 168);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private List<RectangleF> GetFeaturesRectangleSmallEyespace()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            // SmallEyespace swaps the eye defaults to right 0.51 and left 0.49, so the right-eye
            // box spans x 50.76 to 85.76 and the left-eye box starts at 90.24.
            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            RectangleF rcF8 = new RectangleF(68, 176 * _fNosePosition, 40, 34);
            lstRectangleF.Add(rcF8);

            // Only the brow box differs from Average: 90 wide from x 43, still centered on 88.
            RectangleF rcF7 = new RectangleF(43, 176 * _fBrowPosition, 90, 20);
            lstRectangleF.Add(rcF7);

            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            RectangleF rcF3 = new RectangleF(64, 176 * _fMouthPosition, 47, 20);
            lstRectangleF.Add(rcF3);

            RectangleF rcF2 = new RectangleF(50, 176 * _fMustachePosition, 76, 59);
            lstRectangleF.Add(rcF2);

            RectangleF rcF1 = new RectangleF(36, 19, 104, 76);
            lstRectangleF.Add(rcF1);

            RectangleF rcF0 = new RectangleF(36, 19, 104, 145);
            lstRectangleF.Add(rcF0);

            RectangleF rcFn1 = new RectangleF(7, 1, 162, 173);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private List<RectangleF> GetFeaturesRectangleLargeEyespace()
        {
            List<RectangleF> lstRectangleF = new List<RectangleF>();

            RectangleF rcF11 = new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20);
            lstRectangleF.Add(rcF11);

            // With the LargeEyespace defaults 0.47 and 0.53 the right-eye box starts at x 43.72
            // and the left at 97.28; every fixed box equals its Average counterpart.
            RectangleF rcF10 = new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF10);

            RectangleF rcF9 = new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19);
            lstRectangleF.Add(rcF9);

            RectangleF rcF8 = new RectangleF(68, 176 * _fNosePosition, 40, 34);
            lstRectangleF.Add(rcF8);

            RectangleF rcF7 = new RectangleF(38, 176 * _fBrowPosition, 100, 20);
            lstRectangleF.Add(rcF7);

            RectangleF rcF6 = new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28);
            lstRectangleF.Add(rcF6);

            RectangleF rcF5 = new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF5);

            RectangleF rcF4 = new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50);
            lstRectangleF.Add(rcF4);

            RectangleF rcF3 = new RectangleF(64, 176 * _fMouthPosition, 47, 20);
            lstRectangleF.Add(rcF3);

            RectangleF rcF2 = new RectangleF(50, 176 * _fMustachePosition, 76, 59);
            lstRectangleF.Add(rcF2);

            RectangleF rcF1 = new RectangleF(36, 19, 104, 76);
            lstRectangleF.Add(rcF1);

            RectangleF rcF0 = new RectangleF(36, 19, 104, 145);
            lstRectangleF.Add(rcF0);

            RectangleF rcFn1 = new RectangleF(7, 1, 162, 173);
            lstRectangleF.Add(rcFn1);

            return lstRectangleF;
        }

        private void InitPartsPosition()
        {
            // Writes every position parameter for the current style and replaces any values set
            // through the position properties. The eye values go straight to the fields, bypassing
            // the 0.6 and 0.4 limits of the eye setters, though every value written here lies
            // within them.
            switch (_psStyle)
            {
                // Wide puts the ears farthest apart, at 0.05 and 0.95, and sets Other to 0.64.
                case PortraitStyle.Wide:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.95f, 0.5f);
                    _sfRightEarPosition = new SizeF(0.05f, 0.5f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.64f, 0.60f);

                    //鼻子的位置值
                    _fNosePosition = 0.50f;

                    //胡须的位置值
                    _fMustachePosition = 0.66f;

                    //眉毛的位置值
                    _fBrowPosition = 0.38f;

                    //嘴的位置值
                    _fMouthPosition = 0.75f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // Average brings the ears in to 0.07 and 0.93 and sets Other to 0.62; every
                // vertical fraction matches Wide.
                case PortraitStyle.Average:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.93f, 0.5f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.5f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.62f, 0.6f);

                    //鼻子的位置值
                    _fNosePosition = 0.50f;

                    //胡须的位置值
                    _fMustachePosition = 0.66f;

                    //眉毛的位置值
                    _fBrowPosition = 0.38f;

                    //嘴的位置值
                    _fMouthPosition = 0.75f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // Narrow sets the ears at 0.09 and 0.91 and Other at 0.60.
                case PortraitStyle.Narrow:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.91f, 0.5f);
                    _sfRightEarPosition = new SizeF(0.09f, 0.5f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.60f, 0.6f);

                    //鼻子的位置值
                    _fNosePosition = 0.50f;

                    //胡须的位置值
                    _fMustachePosition = 0.66f;

                    //眉毛的位置值
                    _fBrowPosition = 0.38f;

                    //嘴的位置值
                    _fMouthPosition = 0.75f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // Child moves most parts down: ears by 0.02, eyes by 0.01, nose to 0.53, mustache
                // to 0.675, brow to 0.40 and mouth to 0.77. The glasses stay at 0.44.
                case PortraitStyle.Child:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.93f, 0.52f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.52f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.51f, 0.47f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.47f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.62f, 0.62f);

                    //鼻子的位置值
                    _fNosePosition = 0.53f;

                    //胡须的位置值
                    _fMustachePosition = 0.675f;

                    //眉毛的位置值
                    _fBrowPosition = 0.40f;

                    //嘴的位置值
                    _fMouthPosition = 0.77f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // SmallEyespace swaps the horizontal eye fractions, putting the right eye's right
                // edge at 0.51 and the left eye's left edge at 0.49. On 176 each eye moves 3.52
                // pixels inward compared with Average.
                case PortraitStyle.SmallEyespace:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.93f, 0.5f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.5f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.49f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.51f, 0.46f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.62f, 0.60f);

                    //鼻子的位置值
                    _fNosePosition = 0.50f;

                    //胡须的位置值
                    _fMustachePosition = 0.66f;

                    //眉毛的位置值
                    _fBrowPosition = 0.38f;

                    //嘴的位置值
                    _fMouthPosition = 0.75f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // LargeEyespace spreads the eyes to 0.47 and 0.53, 3.52 pixels farther out on each
                // side at 176.
                case PortraitStyle.LargeEyespace:
                    //耳朵的位置值
                    _sfLeftEarPosition = new SizeF(0.93f, 0.5f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.5f);

                    //眼睛的位置值
                    _sfLeftEyePosition = new SizeF(0.53f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.47f, 0.46f);

                    //其他的位置值
                    _sfOtherPosition = new SizeF(0.62f, 0.6f);

                    //鼻子的位置值
                    _fNosePosition = 0.50f;

                    //胡须的位置值
                    _fMustachePosition = 0.66f;

                    //眉毛的位置值
                    _fBrowPosition = 0.38f;

                    //嘴的位置值
                    _fMouthPosition = 0.75f;

                    //眼镜的位置值
                    _fGlassesPosition = 0.44f;
                    break;

                // Any other style value leaves every position unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取并刷新人像
        /// </summary>
        public void Refresh()
        {
            // The bitmap is always square and sized from the larger side; Draw stretches it to a
            // non-square Size.
            float fTmp = Math.Max(_sfSize.Width, _sfSize.Height);

            Graphics gTmp = null;
            // Below 160 the image is rendered on a fixed 176 square and scaled down when drawn, so
            // Size 120 × 120 still renders 176 × 176. Size never goes below 32 through the setter
            // or EndSize.
            if (fTmp < 160)
            {
                _bmpTmp = new Bitmap(176, 176);
                gTmp = Graphics.FromImage(_bmpTmp);
                CreateImage(new SizeF(176f, 176f), gTmp);
            }
            else
            {
                // Adding 0.5 before truncation rounds the larger side, so 200.4 gives 200 and
                // 200.6 gives 201. The layout itself is computed at the unrounded fTmp.
                int nNewSize =  (int)(fTmp + 0.5f);
                _bmpTmp = new Bitmap(nNewSize, nNewSize);
                gTmp = Graphics.FromImage(_bmpTmp);
                CreateImage(new SizeF(fTmp, fTmp), gTmp);
            }
        }

        /// <summary>
        /// 由图物自己在<paramref name="gb"/>上创建出人像，而无需自己的Draw进行绘制物体。
        /// </summary>
        /// <param name="sfSize">创建的人像图像的大小</param>
        /// <param name="gb">由绘制的目的对象创建的</param>
        private void CreateImage(SizeF sfSize, Graphics gb)
        {
            // Each part is drawn on a bitmap the size of its glyph. Where the SP Face fonts are
            // absent, a fallback font measures a code such as 0xAD (soft hyphen) 0 wide, so those
            // bitmaps are at least 1 pixel wide.
            // _sbForeColor is not serialized. After loading it is null until it is rebuilt here
            // from _foreColor.
            if (_sbForeColor == null)
            {
                _sbForeColor = new SolidBrush(_foreColor);
            }

            // Dispatch by style; unknown values use the Average layout, matching the fallback in
            // GetFeaturesRectangle.
            switch (_psStyle)
            {
                case PortraitStyle.Wide:
                    CreateImageWide(sfSize, gb);
                    break;
                case PortraitStyle.Average:
                    CreateImageAverage(sfSize, gb);
                    break;
                case PortraitStyle.Narrow:
                    CreateImageNarrow(sfSize, gb);
                    break;
                case PortraitStyle.Child:
                    CreateImageChild(sfSize, gb);
                    break;
                case PortraitStyle.SmallEyespace:
                    CreateImageSmallEyespace(sfSize, gb);
                    break;
                case PortraitStyle.LargeEyespace:
                    CreateImageLargeEyespace(sfSize, gb);
                    break;
                default:
                    CreateImageAverage(sfSize, gb);
                    break;
            }
        }

        private void CreateImageAverage(SizeF sfSize, Graphics gb)
        {
            // Draws the parts back to front: hair, ears, neck, head, nose, mustache, bang, brow,
            // eyes, mouth, glasses, other, rugae. Each part is a glyph drawn into a transparent
            // bitmap measured to its size and then stretched onto gb, so later parts paint over
            // earlier ones; the head's white background hides the hair over the face.
            lock (this)
            {
                // At 176 this is 132 points, so the hair font is 132, the ear font 44, the neck,
                // head, nose and mustache font 116.16 and the eye font 14.52.
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
                // Horizontal squeeze for hair, neck, head, bang, mustache and mouth: 0.94 here,
                // 0.88 in Narrow, and none in Wide.
                float fNeckRatio = 0.94f;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                Font f = new Font("SP Face 3", fRatio);
                // The hair bitmap is sized from _cHair even when another glyph is drawn in its
                // place.
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                // Code 0x84 is rendered with the 0x80 glyph inside the bitmap measured for 0x84.
                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // Hair is centered at 94 percent of its width with its top at y 0.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, 0, sz.Width * fNeckRatio, sz.Height);

                //右耳下的背景
                f = null;
                // The ear font is a third of fRatio. The bitmap is measured from the right ear
                // background glyph, and the left ear reuses this same bitmap, so both ears take
                // this size.
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                // White background first, then the ear over it, both left-aligned at x 0, so the
                // ear hides the hair beneath it.
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                // Top-left of the right ear at the position fractions; the Average default (0.07,
                // 0.5) gives (12.32, 88) on 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                // Clearing reuses the right ear's bitmap and graphics, so the left ear must be
                // drawn after the right ear and inherits its size.
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                // Right edge at the left-ear fraction: 0.93 × 176 = 163.68, minus the bitmap
                // width.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                // This 0.88 font also serves the head, nose and mustache below, since f is not
                // reassigned until the bang.
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                // The neck is painted only in white, masking whatever lies beneath before the head
                // outline is drawn over it.
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Neck top at the height minus 88 percent of its glyph height, so the lowest 12
                // percent of the glyph falls below the image.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    // Head code 0xC3 is rendered as background 0x90 with outline 0xCF in place of
                    // both stored codes; the bitmap is measured from the background glyph in
                    // either branch.
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // f_C is the head's top edge; the bang is later drawn at this y, so it sits on the
                // head whatever the head glyph's height.
                float f_C = sfSize.Height - sz.Height * 0.9f;
                // The whole bitmap is the source, squeezed to 94 percent width and centered
                // horizontally.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height), new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                // The nose uses the 0.88 font left over from the neck and is then shrunk to 22
                // percent.
                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // With NosePosition 0.5 the nose top is at y 88 on 176, centered horizontally.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f, sz.Height * 0.22f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Mustache scaled to 0.4 × 0.94 of its width and 0.4 of its height; top at 116.16
                // for 0.66.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                // The bang font is 43 percent of fRatio, 56.76 points at 176.
                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The bang goes at f_C, the head's top edge, squeezed like the hair.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height);

                // The brow font is 0.2 of fRatio; the glyph is split into two halves drawn
                // separately.
                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // fOffset 1.2 stretches each half horizontally. The left half always ends at the
                // center plus 1.5 and the right half begins at the center plus 2.5, so this factor
                // changes only how far outward they reach.
                float fOffset = sz.Width * 1.2f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                // The eye font is 11 percent of fRatio.
                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    // For 0x84 the bitmap size comes from 0x80 and the glyph is drawn at the
                    // bitmap origin without centering.
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // The right eye's right edge is at the right-eye fraction: 0.49 × 176 = 86.24,
                // minus the bitmap width.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                // The left eye reuses the right eye's bitmap and graphics after clearing, in a
                // different font, so its size follows the right-eye glyph and the right-eye branch
                // must run first.
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    // Left edge at the left-eye fraction plus 1.5 for 0x84 or 2.5 otherwise; 0.51
                    // × 176 + 2.5 = 92.26.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                // The mouth font is 12 percent of fRatio, 15.84 points at 176.
                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Mouth squeezed to 94 percent and centered; top at 132 for 0.75.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * _fMouthPosition, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Glasses stretched to 1.8 times their glyph width and centered; top at 77.44 for
                // 0.44.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The other part is placed by its top-left corner, not centered.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                // The rugae use the full hair-size font and are drawn last, over every other part.
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Squeezed to 80 percent width and centered, with the top fixed at 8 percent of
                // the height (14.08 on 176), independent of any position parameter.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.8f) / 2f, sfSize.Height * 0.08f, sz.Width * 0.8f, sz.Height);
            }
        }

        private void CreateImageNarrow(SizeF sfSize, Graphics gb)
        {
            // Same part order and fonts as the Average layout; the differences are the 0.88
            // squeeze, the brow factor 1.1 and a rugae squeeze of 0.74.
            lock (this)
            {
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
                // 0.88 narrows hair, neck, head, bang, mustache and mouth; a 150-pixel head glyph
                // is drawn 132 wide.
                float fNeckRatio = 0.88f;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                Font f = new Font("SP Face 3", fRatio);
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                // The hair bitmap is still measured from _cHair, and 0x84 is drawn as 0x80 in it.
                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, 0, sz.Width * fNeckRatio, sz.Height);

                //右耳下的背景
                f = null;
                // Ear glyphs keep their full width in Narrow; only the ear positions change.
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                // The Narrow ear default (0.09, 0.5) puts the right ear at (15.84, 88) on 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                // 0.91 × 176 = 160.16 is the left ear's right edge in Narrow.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The neck top follows the same 88-percent rule, but its width is squeezed to 88
                // percent.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                float f_C = sfSize.Height - sz.Height * 0.9f;
                // The head is squeezed by 0.88 around the center; f_C above is still its top edge
                // for the bang.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height), new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f, sz.Height * 0.22f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The bang takes the same 0.88 squeeze as the head it sits on.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Brow factor 1.1: for a 40-pixel glyph each half is 22 wide, the left from 67.5
                // and the right from 90.5.
                float fOffset = sz.Width * 1.1f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mouth is squeezed by 0.88 as well, centered, top at 132 for 0.75.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * _fMouthPosition, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // With the Narrow default Other at 0.60, the top-left corner is (105.6, 105.6) on
                // 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The rugae are squeezed to 74 percent width in Narrow.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.74f) * 0.5f, sfSize.Height * 0.08f, sz.Width * 0.74f, sz.Height);
            }
        }

        private void CreateImageWide(SizeF sfSize, Graphics gb)
        {
            // Wide has no horizontal squeeze: hair, neck, head, bang and mouth keep their measured
            // width, and the mustache is scaled to 40 percent without an extra factor.
            lock (this)
            {
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                Font f = new Font("SP Face 3", fRatio);
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                // The hair bitmap is measured from _cHair exactly as in the other layouts.
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // Drawn with only a position, so the hair is not squeezed; half the width
                // difference centers it.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width) * 0.5f, 0);

                //右耳下的背景
                f = null;
                // The ear glyphs and background pass match the other layouts; only the positions
                // differ.
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                // The Wide default (0.05, 0.5) puts the right ear at (8.8, 88) on 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                // The left ear's right edge is at 0.95 × 176 = 167.2.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The neck top follows the 88-percent rule of the other layouts, but the neck
                // keeps its full width.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width) * 0.5f, sfSize.Height - sz.Height * 0.88f);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                float f_C = sfSize.Height - sz.Height * 0.9f;
                // The head is drawn at full glyph width from the whole source bitmap.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width, sz.Height),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f, sz.Height * 0.22f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Mustache at 40 percent in both directions, centered, top at 116.16 for 0.66.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f, sz.Height * 0.4f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Full-width bang with its top at f_C.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width) * 0.5f, f_C, sz.Width, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                float fOffset = sz.Width * 1.2f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mouth is drawn at its own width, centered, top at 132 for 0.75.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width) * 0.5f, sfSize.Height * _fMouthPosition);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The rugae are squeezed to 86 percent width in Wide.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.86f) * 0.5f, sfSize.Height * 0.08f, sz.Width * 0.86f, sz.Height);
            }
        }

        private void CreateImageChild(SizeF sfSize, Graphics gb)
        {
            // The Child layout moves the hair, head and bang down by a fixed 7 pixels and shortens
            // most parts to 95 percent height; otherwise it follows the Average pattern, with brow
            // factor 1.1.
            lock (this)
            {
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
                float fNeckRatio = 0.94f;
                // Height factor 0.95 for hair, ears, head, nose, mustache, bang and mouth.
                float fNeckBorderMove = 0.95f;
                // A fixed 7 pixels that does not scale with sfSize: about 4 percent of a 176
                // square but about 2.3 percent of a 300 square.
                int iHairDownOffset = 7;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                // The hair font is 0.75 of the larger side, as in every layout.
                Font f = new Font("SP Face 3", fRatio);
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // Hair top at y 7, squeezed to 94 percent width and 95 percent height.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, iHairDownOffset, sz.Width * fNeckRatio, sz.Height * fNeckBorderMove);

                //右耳下的背景
                f = null;
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                // The Child ear default (0.07, 0.52) puts the right ear at (12.32, 91.52) on 176,
                // drawn at 95 percent height.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height, sz.Width, sz.Height * fNeckBorderMove);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height, sz.Width, sz.Height * fNeckBorderMove);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The neck is not moved down by the 7-pixel offset; only the head and bang follow
                // the hair.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // f_C adds the 7-pixel offset, so the head, and the bang drawn at the same y, move
                // down with the hair.
                float f_C = sfSize.Height - sz.Height * 0.9f + iHairDownOffset;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height * fNeckBorderMove),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The nose is shrunk to 22 percent and further by 0.94 in width and 0.95 in
                // height; its top is at 93.28 for the Child default 0.53.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f * fNeckRatio) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f * fNeckRatio, sz.Height * 0.22f * fNeckBorderMove),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mustache top is at 118.8 for the Child default 0.675.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f * fNeckBorderMove),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The bang shares the lowered f_C and the 95-percent height.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height * fNeckBorderMove);

                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Brow factor 1.1, with the top at 70.4 for the Child default 0.40.
                float fOffset = sz.Width * 1.1f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // The right eye top is at 82.72 for the Child default 0.47.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mouth is scaled to 94 by 95 percent; top at 135.52 for 0.77.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * _fMouthPosition, sz.Width * fNeckRatio, sz.Height * fNeckBorderMove);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // With the Child default Other at (0.62, 0.62) the corner is at (109.12, 109.12)
                // on 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Child rugae sit lower, at 16 percent of the height (28.16 on 176), and are
                // squashed to 83 percent height as well as 80 percent width.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.8f) / 2f, sfSize.Height * 0.16f, sz.Width * 0.8f, sz.Height * 0.83f);
            }
        }

        private void CreateImageSmallEyespace(SizeF sfSize, Graphics gb)
        {
            // Same drawing as the Average layout apart from brow factor 1.00. The closer eyes come
            // from the swapped eye fractions that InitPartsPosition sets, not from this method.
            lock (this)
            {
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
                float fNeckRatio = 0.94f;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                Font f = new Font("SP Face 3", fRatio);
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // Hair is squeezed by 0.94, as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, 0, sz.Width * fNeckRatio, sz.Height);

                //右耳下的背景
                f = null;
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The neck is placed as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                float f_C = sfSize.Height - sz.Height * 0.9f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f, sz.Height * 0.22f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The bang sits at f_C, the head's top edge.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Factor 1.00 draws each brow half at its own width; for a 40-pixel glyph the left
                // half starts at 69.5 and the right at 90.5.
                float fOffset = sz.Width * 1.00f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // With the SmallEyespace default 0.51, the right eye's right edge is at 89.76 on
                // 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    // With the default 0.49 the left eye starts at 86.24 + 2.5 = 88.74 on 176.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mouth is placed as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * _fMouthPosition, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.8f) / 2f, sfSize.Height * 0.08f, sz.Width * 0.8f, sz.Height);
            }
        }

        private void CreateImageLargeEyespace(SizeF sfSize, Graphics gb)
        {
            // Same drawing as Average apart from brow factor 1.30; eye spacing comes from the 0.47
            // and 0.53 fractions.
            lock (this)
            {
                float fRatio = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
                float fNeckRatio = 0.94f;

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center; ;
                sf.LineAlignment = StringAlignment.Center;

                Font f = new Font("SP Face 3", fRatio);
                Size sz = gb.MeasureString(_cHair.ToString(), f).ToSize();

                Bitmap bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                Graphics gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;

                if (_cHair == (char)0x84)
                {
                    char cTmp = (char)0x80;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHair.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // Hair is squeezed by 0.94, as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, 0, sz.Width * fNeckRatio, sz.Height);

                //右耳下的背景
                f = null;
                f = new Font("SP Face 2", fRatio / 3);
                sf.Alignment = StringAlignment.Near;
                sz = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.Clear(Color.Transparent);
                gTmp.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //左耳
                f = new Font("SP Face 4", fRatio / 3);
                sf.Alignment = StringAlignment.Far;
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sz.Width, sz.Height * 0.5f, sf);
                gTmp.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sz.Width, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sz.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //字母-脖子
                sf.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fRatio * 0.88f);
                sz = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNeck.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The neck is placed as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.88f, sz.Width * fNeckRatio, sz.Height);

                //字母-脸型
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    sz = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sz = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                if (_cHead == (char)0xC3)
                {
                    char cTmp = (char)0x90;
                    gTmp.DrawString(cTmp.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    cTmp = (char)0xCF;
                    gTmp.DrawString(cTmp.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                else
                {
                    gTmp.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    gTmp.DrawString(_cHead.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                float f_C = sfSize.Height - sz.Height * 0.9f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height - sz.Height * 0.9f, sz.Width * fNeckRatio, sz.Height),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cNose.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.22f) * 0.5f, sfSize.Height * _fNosePosition, sz.Width * 0.22f, sz.Height * 0.22f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                sz = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMustache.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sz.Width * 0.4f * fNeckRatio) * 0.5f, sfSize.Height * _fMustachePosition, sz.Width * 0.4f * fNeckRatio, sz.Height * 0.4f),
                    new RectangleF(0, 0, sz.Width, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 3", fRatio * 0.43f);
                sz = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBang.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The bang sits at f_C, the head's top edge.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, f_C, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.2f);
                sz = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cBrow.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // Factor 1.30: a 40-pixel brow glyph gives halves 26 wide, the left from 63.5 and
                // the right from 90.5.
                float fOffset = sz.Width * 1.30f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fOffset) * 0.5f + 1.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(0, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width * 0.5f + 2.5f, sfSize.Height * _fBrowPosition, fOffset * 0.5f, sz.Height * 0.6f),
                    new RectangleF(sz.Width * 0.5f, 0, sz.Width * 0.5f, sz.Height), GraphicsUnit.Pixel);

                f = new Font("SP Face 2", fRatio * 0.11f);
                if (_cRightEye == (char)0x84)
                {
                    sz = gb.MeasureString(((char)0x80).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sz = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                    gTmp = Graphics.FromImage(bmpTmp);
                    gTmp.Clear(Color.Transparent);
                    gTmp.SmoothingMode = SmoothingMode.None;
                    gTmp.DrawString(_cRightEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                }
                // The right eye's right edge is at 0.47 × 176 = 82.72.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sz.Width, sfSize.Height * _sfRightEyePosition.Height);

                f = new Font("SP Face 4", fRatio * 0.11f);
                gTmp.Clear(Color.Transparent);
                if (_cLeftEye == (char)0x84)
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gTmp.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                    // The left eye starts at 0.53 × 176 + 2.5 = 95.78.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cMouth.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                // The mouth is placed as in Average.
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * fNeckRatio) * 0.5f, sfSize.Height * _fMouthPosition, sz.Width * fNeckRatio, sz.Height);

                f = new Font("SP Face 2", fRatio * 0.20f);
                sz = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cGlasses.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 1.8f) * 0.5f, sfSize.Height * _fGlassesPosition, sz.Width * 1.8f, sz.Height);

                f = new Font("SP Face 4", fRatio * 0.12f);
                sz = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cOther.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //额纹
                f = new Font("SP Face 1", fRatio);
                sz = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(Math.Max(sz.Width, 1), sz.Height);
                gTmp = Graphics.FromImage(bmpTmp);
                gTmp.Clear(Color.Transparent);
                gTmp.SmoothingMode = SmoothingMode.None;
                gTmp.DrawString(_cRugae.ToString(), f, _sbForeColor, sz.Width * 0.5f, sz.Height * 0.5f, sf);
                gb.DrawImage(bmpTmp, (sfSize.Width - sz.Width * 0.8f) / 2f, sfSize.Height * 0.08f, sz.Width * 0.8f, sz.Height);
            }
        }

        /// <summary>
        /// 获取图物所在的区域
        /// </summary>
        public override Region GetRgn()
        {
            // The bounds are inflated by 8 on each side when selected, so the handles (centered 4
            // pixels outside with radius 3, reaching 7 pixels out) fall inside the region;
            // otherwise by 1.
            RectangleF rc = new RectangleF(_pfLocation, _sfSize);

            if (IsSelected)
            {
                // A selected portrait at (10, 10) with size 100 × 100 gives the region (2, 2, 116,
                // 116).
                rc.Inflate(8, 8);
            }
            else
            {
                rc.Inflate(1, 1);
            }

            return new Region(rc);
        }

        public override Rectangle GetBound()
        {
            // Rounds the float bounds to whole pixels, without the margin that GetRgn adds.
            RectangleF rc = new RectangleF(_pfLocation, _sfSize);
            return Rectangle.Round(rc);
        }

        private void ShowSelectedPoint(Graphics g)
        {
            // Draws eight 6 × 6 white circles with a black 1-pixel outline, centered 4 pixels
            // outside the corners and edge midpoints, at the same centers that HitTest tests.
            SizeF SizeTmp = _sfSize;
            PointF ptTmp = _pfLocation;
            // Fixed at 1 and scaling every offset. HitTest keeps its own variable set to 1, so
            // both must change together for the handles and hit boxes to stay aligned.
            float fZaomFactor = 1;
            System.Drawing.RectangleF rc1 = System.Drawing.RectangleF.Empty;

            Pen curPen;
            curPen = new Pen(Brushes.Black, fZaomFactor);

            ptTmp = _pfLocation;
            ptTmp.X -= (float)(fZaomFactor * 4);
            ptTmp.Y -= (float)(fZaomFactor * 4);
            // A zero-size rectangle at the center, inflated by 3 on each side, gives a 6 × 6 box
            // centered on that point.
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X += SizeTmp.Width / 2;
            ptTmp.Y -= (float)(fZaomFactor * 4);
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            // Top-right handle: x at the right edge plus 4.
            ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
            ptTmp.Y -= (float)(fZaomFactor * 4);
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X -= (float)(fZaomFactor * 4);
            ptTmp.Y += SizeTmp.Height / 2;
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X -= (float)(fZaomFactor * 4);
            // Bottom-left handle: both offsets put the center 4 pixels out, below and to the left.
            ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X += SizeTmp.Width / 2;
            ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
            ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);

            ptTmp = _pfLocation;
            ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
            ptTmp.Y += SizeTmp.Height / 2;
            rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
            rc1.Inflate((float)(fZaomFactor * 3), (float)(fZaomFactor * 3));
            g.FillEllipse(Brushes.White, rc1);
            g.DrawEllipse(curPen, rc1);
        }

        /// <summary>
        /// 判断点point是否落在图物上
        /// </summary>
        public override bool PtInRgn(Point point)
        {
            // Uses the inflated region, so a selected portrait also counts clicks up to 8 pixels
            // outside its bounds.
            Region rgn = GetRgn();
            return PointInRgn(rgn, point);
        }

        /// <summary>
        /// 判断点point是否落在被选的图物上，是指落在哪一个节点上
        /// </summary>
        public override int HitTest(Point point)
        {
            Region rgn;
            rgn = GetRgn();		// 命中测试先落于 GetRgn，然后再检查细节
            if (!PointInRgn(rgn, point))
            {
                // Outside the inflated region nothing is hit.
                return -1;
            }

            //人像本身所占的区域
            rgn = new Region(new RectangleF(_pfLocation, _sfSize));
            // Inside the bounds the body is hit and 0 is returned; the handle boxes lie outside
            // the bounds, so this test does not hide them.
            if (PointInRgn(rgn, point))
            {
                return 0;
            }

            // Only a selected portrait reports handles. An unselected one that passes the 1-pixel
            // margin but misses the body returns -1.
            if (IsSelected)
            {
                SizeF SizeTmp = _sfSize;
                PointF ptTmp = _pfLocation;
                RectangleF rc1 = RectangleF.Empty;
                float fZaomFactor = 1;

                //四周的8个节点
                ptTmp = _pfLocation;
                ptTmp.X -= (float)(fZaomFactor * 4);
                ptTmp.Y -= (float)(fZaomFactor * 4);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                // Hit boxes are 8 × 8, two pixels larger each way than the drawn 6 × 6 handles.
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    // Checks run top-left, top, top-right, left, bottom-left, bottom,
                    // bottom-right, right. With both sides at least 32 the boxes do not overlap,
                    // so the first match is the only match.
                    return HT_TOPLEFT;
                }
                ptTmp = _pfLocation;
                ptTmp.X += SizeTmp.Width / 2;
                // The top box is centered 4.5 above the edge, so it spans from 8.5 to 0.5 above
                // the top.
                ptTmp.Y -= (float)(fZaomFactor * 4.5);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_TOP;
                }
                ptTmp = _pfLocation;
                ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
                ptTmp.Y -= (float)(fZaomFactor * 4);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_TOPRIGHT;
                }
                ptTmp = _pfLocation;
                ptTmp.X -= (float)(fZaomFactor * 4);
                ptTmp.Y += SizeTmp.Height / 2;
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_LEFT;
                }
                ptTmp = _pfLocation;
                ptTmp.X -= (float)(fZaomFactor * 4);
                ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_BOTTOMLEFT;
                }
                ptTmp = _pfLocation;
                ptTmp.X += SizeTmp.Width / 2;
                ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_BOTTOM;
                }
                ptTmp = _pfLocation;
                ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
                ptTmp.Y += SizeTmp.Height + (float)(fZaomFactor * 4);
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_BOTTOMRIGHT;
                }
                ptTmp = _pfLocation;
                ptTmp.X += SizeTmp.Width + (float)(fZaomFactor * 4);
                ptTmp.Y += SizeTmp.Height / 2;
                rc1 = new RectangleF(ptTmp, new SizeF(0, 0));
                rc1.Inflate((float)(fZaomFactor * 4), (float)(fZaomFactor * 4));
                if (rc1.Contains(point))
                {
                    return HT_RIGHT;
                }
            }

            // A selected portrait clicked inside its inflated region but between the handles
            // returns -1.
            return -1;
        }

        #endregion	//方法实现

        /// <summary>
        /// 图物自己的拖动
        /// </summary>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // Draws the outline the portrait would have after moving by (cx, cy) plus ptTopLeft,
            // in a dotted NOT-XOR pen, so drawing the same outline again erases it.
            RectangleF rc = new RectangleF(_pfLocation, _sfSize);
            // Offsets are applied before zooming, so with _fZoom 2 and ptTopLeft at the origin, a
            // rectangle at x 10 moved by cx 5 is drawn at x 30.
            rc.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);

            //放大的时候，对坐标值也要进行放大
            if (_fZoom != 1.0f)
            {
                rc.X *= _fZoom;
                rc.Y *= _fZoom;
                rc.Width *= _fZoom;
                rc.Height *= _fZoom;
            }

            // Corners run clockwise from the top-left, and lines join consecutive corners.
            PointF[] ptList = new PointF[4];	//前4个点，组成矩形
            ptList[0].X = rc.Left;
            ptList[0].Y = rc.Top;
            ptList[1].X = rc.Right;
            ptList[1].Y = rc.Top;
            ptList[2].X = rc.Right;
            ptList[2].Y = rc.Bottom;
            ptList[3].X = rc.Left;
            ptList[3].Y = rc.Bottom;

            IntPtr hdc;
            IntPtr hPen;
            IntPtr hOld;
            int nOldRop2;
            int nOldBkMode;

            // GDI drawing goes through g's device context, and g cannot be used for drawing until
            // the handle is released below.
            hdc = g.GetHdc();

            hPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            hOld = IntPtr.Zero;
            // In NOT-XOR raster mode each line combines with the pixels beneath, so drawing the
            // same line twice leaves them unchanged.
            nOldRop2 = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
            nOldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
            hOld = WndAPI.SelectObject(hdc, hPen);

            // GDI takes integers, so coordinates are truncated; 10.9 becomes 10.
            WndAPI.MoveToEx(hdc, (int)ptList[0].X, (int)ptList[0].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[1].X, (int)ptList[1].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[1].X, (int)ptList[1].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[2].X, (int)ptList[2].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[2].X, (int)ptList[2].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[3].X, (int)ptList[3].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[3].X, (int)ptList[3].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[0].X, (int)ptList[0].Y);
            // While _bFirstMove is set, as EndDrag and EndSize leave it, the outline is drawn a
            // second time in the same mode and the flag is then cleared; two identical NOT-XOR
            // passes leave the pixels as they were.
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)ptList[0].X, (int)ptList[0].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[1].X, (int)ptList[1].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[1].X, (int)ptList[1].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[2].X, (int)ptList[2].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[2].X, (int)ptList[2].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[3].X, (int)ptList[3].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[3].X, (int)ptList[3].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[0].X, (int)ptList[0].Y);
                _bFirstMove = false;
            }

            // The raster mode, background mode and previous pen are restored before the device
            // context is released.
            WndAPI.SetROP2(hdc, nOldRop2);
            WndAPI.SetBkMode(hdc, nOldBkMode);

            WndAPI.SelectObject(hdc, hOld);
            g.ReleaseHdc(hdc);

            // The pen is deleted only after it has been deselected from the device context.
            WndAPI.DeleteObject(hPen);

            GC.Collect();
        }

        public override void EndDrag(int cx, int cy)
        {
            // Only the location moves. The cached image does not depend on position, so no Refresh
            // is needed, and setting _bFirstMove prepares the next outline.
            _pfLocation.X += cx;
            _pfLocation.Y += cy;
            _bFirstMove = true;
        }

        /// <summary>
        /// 拖动手柄
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest)
        {
            // Offset by ptTopLeft only; cx and cy move just the edges that belong to the handle.
            RectangleF rc = new RectangleF(_pfLocation, _sfSize);
            rc.Offset(ptTopLeft.X, ptTopLeft.Y);

            PointF[] ptList = new PointF[4];	//前4个点，组成矩形
            ptList[0].X = rc.Left;
            ptList[0].Y = rc.Top;
            ptList[1].X = rc.Right;
            ptList[1].Y = rc.Top;
            ptList[2].X = rc.Right;
            ptList[2].Y = rc.Bottom;
            ptList[3].X = rc.Left;
            ptList[3].Y = rc.Bottom;

            //以下条件语句不能相互包含
            if (nHitTest == HT_TOPLEFT)
            {
                // Each branch moves only the corners on the dragged edges: top-left moves point 0
                // fully, the top of point 1 and the left of point 3.
                ptList[0].X = rc.Left + cx;
                ptList[0].Y = rc.Top + cy;
                ptList[1].Y = rc.Top + cy;
                ptList[3].X = rc.Left + cx;
            }
            else if (nHitTest == HT_TOPRIGHT)
            {
                ptList[0].Y = rc.Top + cy;
                ptList[1].X = rc.Right + cx;
                ptList[1].Y = rc.Top + cy;
                ptList[2].X = rc.Right + cx;
            }
            else if (nHitTest == HT_BOTTOMRIGHT)
            {
                ptList[1].X = rc.Right + cx;
                ptList[2].X = rc.Right + cx;
                ptList[2].Y = rc.Bottom + cy;
                ptList[3].Y = rc.Bottom + cy;
            }
            else if (nHitTest == HT_BOTTOMLEFT)
            {
                ptList[0].X = rc.Left + cx;
                ptList[3].X = rc.Left + cx;
                ptList[3].Y = rc.Bottom + cy;
                ptList[2].Y = rc.Bottom + cy;
            }
            else if (nHitTest == HT_TOP)
            {
                ptList[0].Y = rc.Top + cy;
                ptList[1].Y = rc.Top + cy;
            }
            else if (nHitTest == HT_RIGHT)
            {
                ptList[1].X = rc.Right + cx;
                ptList[2].X = rc.Right + cx;
            }
            else if (nHitTest == HT_BOTTOM)
            {
                ptList[2].Y = rc.Bottom + cy;
                ptList[3].Y = rc.Bottom + cy;
            }
            else if (nHitTest == HT_LEFT)
            {
                ptList[0].X = rc.Left + cx;
                ptList[3].X = rc.Left + cx;
            }

            //判断边界，大小不能小于32
            if ((ptList[1].X - ptList[0].X < 32) || (ptList[2].X - ptList[3].X < 32))
            {
                // When the width drops below 32, the dragged side is pulled back to 32 from the
                // fixed side. A left drag of 80 on a 100-wide box at x 10 would leave 20, so the
                // left edge is set to 110 − 32 = 78.
                if ((nHitTest == HT_TOPLEFT) || (nHitTest == HT_LEFT) || (nHitTest == HT_BOTTOMLEFT))
                {
                    ptList[0].X = ptList[1].X - 32;
                    ptList[3].X = ptList[2].X - 32;
                }
                else if ((nHitTest == HT_TOPRIGHT) || (nHitTest == HT_RIGHT) || (nHitTest == HT_BOTTOMRIGHT))
                {
                    ptList[1].X = ptList[0].X + 32;
                    ptList[2].X = ptList[3].X + 32;
                }
            }

            if ((ptList[3].Y - ptList[0].Y < 32) || (ptList[2].Y - ptList[1].Y < 32))
            {
                // Height is limited the same way, keeping the edge opposite the handle fixed.
                if ((nHitTest == HT_TOPLEFT) || (nHitTest == HT_TOP) || (nHitTest == HT_TOPRIGHT))
                {
                    ptList[0].Y = ptList[3].Y - 32;
                    ptList[1].Y = ptList[2].Y - 32;
                }
                else if ((nHitTest == HT_BOTTOMLEFT) || (nHitTest == HT_BOTTOM) || (nHitTest == HT_BOTTOMRIGHT))
                {
                    ptList[3].Y = ptList[0].Y + 32;
                    ptList[2].Y = ptList[1].Y + 32;
                }
            }

            //放大的时候，对坐标值也要进行放大
            for (int i = 0; i < ptList.Length; i++)
            {
                // Zoom is applied after the 32 limit, so the limit is in unzoomed units; at _fZoom
                // 2 the narrowest outline is 64 pixels.
                ptList[i].X *= _fZoom;
                ptList[i].Y *= _fZoom;
            }

            IntPtr hdc;
            IntPtr hPen;
            IntPtr hOld;
            int nOldRop2;
            int nOldBkMode;

            hdc = g.GetHdc();

            hPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            hOld = IntPtr.Zero;
            nOldRop2 = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
            nOldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
            hOld = WndAPI.SelectObject(hdc, hPen);

            WndAPI.MoveToEx(hdc, (int)ptList[0].X, (int)ptList[0].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[1].X, (int)ptList[1].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[1].X, (int)ptList[1].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[2].X, (int)ptList[2].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[2].X, (int)ptList[2].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[3].X, (int)ptList[3].Y);
            WndAPI.MoveToEx(hdc, (int)ptList[3].X, (int)ptList[3].Y, 0);
            WndAPI.LineTo(hdc, (int)ptList[0].X, (int)ptList[0].Y);
            // The same double pass as in DrawDragging runs while _bFirstMove is set.
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)ptList[0].X, (int)ptList[0].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[1].X, (int)ptList[1].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[1].X, (int)ptList[1].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[2].X, (int)ptList[2].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[2].X, (int)ptList[2].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[3].X, (int)ptList[3].Y);
                WndAPI.MoveToEx(hdc, (int)ptList[3].X, (int)ptList[3].Y, 0);
                WndAPI.LineTo(hdc, (int)ptList[0].X, (int)ptList[0].Y);
                _bFirstMove = false;
            }

            WndAPI.SetROP2(hdc, nOldRop2);
            WndAPI.SetBkMode(hdc, nOldBkMode);
            WndAPI.SelectObject(hdc, hOld);
            g.ReleaseHdc(hdc);

            WndAPI.DeleteObject(hPen);

            GC.Collect();
        }

        /// <summary>
        /// 状态为ST_SIZING的图物，发现鼠标释放时，函数从这儿开始。
        /// 结束拖动，图形位置(大小)要发生改变
        /// </summary>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            //以下条件语句不能相互包含
            if (nHitTest == HT_TOPLEFT)
            {
                // Top-left handle: a positive cx moves the left edge right and narrows by the same
                // amount until only 32 remains. For width 120 and cx 100 the edge moves 88 and the
                // width becomes 32.
                if (cx <= (_sfSize.Width - 32))
                {
                    _pfLocation.X += cx;
                    _sfSize.Width -= cx;
                }
                else
                {
                    // The left edge stops where exactly 32 remains to the unchanged right edge.
                    _pfLocation.X += (_sfSize.Width - 32);
                    _sfSize.Width = 32;
                }
                if (cy <= (_sfSize.Height - 32))
                {
                    _pfLocation.Y += cy;
                    _sfSize.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += (_sfSize.Height - 32);
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_TOPRIGHT)
            {
                // Right-side handles change only the width, never the location, and the result is
                // at least 32.
                if ((_sfSize.Width + cx) >= 32)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _sfSize.Width = 32;
                }
                // The top edge follows the same rule as the left edge: y moves by cy and the
                // height shrinks by cy, stopping at 32.
                if (cy <= (_sfSize.Height - 32))
                {
                    _pfLocation.Y += cy;
                    _sfSize.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += (_sfSize.Height - 32);
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_BOTTOMRIGHT)
            {
                if ((_sfSize.Width + cx) >= 32)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _sfSize.Width = 32;
                }
                // Bottom edge: height plus cy, floored at 32; for height 40 and cy −20 the height
                // becomes 32.
                if (_sfSize.Height + cy >= 32)
                {
                    _sfSize.Height += cy;
                }
                else
                {
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_BOTTOMLEFT)
            {
                if (cx <= (_sfSize.Width - 32))
                {
                    _pfLocation.X += cx;
                    _sfSize.Width -= cx;
                }
                else
                {
                    _pfLocation.X += (_sfSize.Width - 32);
                    _sfSize.Width = 32;
                }
                if (_sfSize.Height + cy >= 32)
                {
                    _sfSize.Height += cy;
                }
                else
                {
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_TOP)
            {
                if (cy <= (_sfSize.Height - 32))
                {
                    _pfLocation.Y += cy;
                    _sfSize.Height -= cy;
                }
                else
                {
                    _pfLocation.Y += (_sfSize.Height - 32);
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_RIGHT)
            {
                if ((_sfSize.Width + cx) >= 32)
                {
                    _sfSize.Width += cx;
                }
                else
                {
                    _sfSize.Width = 32;
                }
            }
            else if (nHitTest == HT_BOTTOM)
            {
                if (_sfSize.Height + cy >= 32)
                {
                    _sfSize.Height += cy;
                }
                else
                {
                    _sfSize.Height = 32;
                }
            }
            else if (nHitTest == HT_LEFT)
            {
                if (cx <= (_sfSize.Width - 32))
                {
                    _pfLocation.X += cx;
                    _sfSize.Width -= cx;
                }
                else
                {
                    _pfLocation.X += (_sfSize.Width - 32);
                    _sfSize.Width = 32;
                }
            }

            // The fields were changed directly rather than through the Size setter, so the image
            // is rebuilt here; a larger side crossing 160 also changes the bitmap size Refresh
            // chooses.
            this.Refresh();
            _bFirstMove = true;
        }

        public override System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath()
        {
            // There is no portrait-specific path; the base implementation is returned.
            return base.GetGraphicsPath();
        }
    }
}
