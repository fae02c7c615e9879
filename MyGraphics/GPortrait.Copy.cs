/*
 * Renders a face portrait from single font glyphs, one stored code per face part, and lets it be
 * moved and resized as a drawing object. Part codes and position fractions live in fields;
 * assigning Style loads a fixed set of fractions through InitPartsPosition, and Refresh renders
 * the whole face once into _bmpTmp through CreateImage, which dispatches to one of six per-style
 * layout methods that paste each part in a fixed layering order. Draw only stretches that cached
 * bitmap into Location and Size, so part setters need a Refresh before their change shows.
 * DrawPreview, DrawSinglePart, GetFeaturesNames and GetFeaturesRectangle serve a fixed 176-pixel
 * editing view, with names and rectangles paired by index. HitTest, DrawDragging, DrawSizing,
 * EndDrag and EndSize share the same handle codes, the 32-pixel size floor and the _bFirstMove
 * flag.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// Serializable portrait object. The brush and the cached bitmap are not serialized.
    /// CreateImage rebuilds the brush and Draw rebuilds the bitmap when either is null, so a
    /// deserialized instance recovers on its first draw.
    /// </summary>
    [Serializable]
    public class GPortrait : GBase
    {
        /// <summary>
        /// The other position fields start equal to the Wide preset, but nothing calls
        /// InitPartsPosition until Style is assigned, so a new instance keeps exactly the values
        /// written on these field initializers.
        /// </summary>
        private PortraitStyle _psStyle = PortraitStyle.Wide;

        /// <summary>
        /// Each part is a single glyph code in one of the "SP Face" fonts. Which code shows what
        /// comes from the font, not from this class.
        /// </summary>
        private char _cHair = '\x80';
        /// <summary>
        /// Code 0xF1 is 241, the low end of the 241..254 range that the ear setters treat
        /// specially, so the stored default background is 241 − 14 = 227, which is 0xE3.
        /// </summary>
        private char _cRightEar = '\xF1';
        /// <summary>
        /// Ear background defaults sit 14 codes below the ear glyph, following the rule enforced in
        /// RightEar/LeftEar.
        /// </summary>
        private char _cRightEarBackground = '\xE3';
        /// <summary>
        /// The left ear starts with the same code as the right; the two still render differently
        /// because the left ear is drawn in another font and pinned to the opposite edge of its
        /// bitmap.
        /// </summary>
        private char _cLeftEar = '\xF1';
        private char _cLeftEarBackground = '\xE3';
        /// <summary>
        /// 191 is not 0xC3, the one head code the layout methods draw with a fixed glyph pair, so
        /// the default head takes its white fill from the derived background field.
        /// </summary>
        private char _cHead = '\xBF';
        /// <summary>
        /// Head background default sits 63 codes below the head glyph, following the rule enforced
        /// in Head.
        /// </summary>
        private char _cHeadBackground = '\u0080';
        /// <summary>
        /// The remaining part codes have no derived companion glyph: their setters store any char
        /// unchecked, and the layout methods pass each one straight to DrawString as a
        /// one-character string.
        /// </summary>
        private char _cNeck = '}';
        private char _cBang = '!';
        private char _cNose = '!';
        private char _cMustache = 'L';
        private char _cBrow = '!';
        /// <summary>
        /// Both eye defaults are 0x80, not 0x84, so by default each eye is measured from its own
        /// glyph and drawn centred in its bitmap rather than from the top-left corner.
        /// </summary>
        private char _cRightEye = '\x80';
        private char _cLeftEye = '\x80';
        private char _cGlasses = 'g';
        private char _cMouth = '!';
        private char _cOther = 'm';
        private char _cRugae = 'v';
        /// <summary>
        /// A 120×120 portrait is below Refresh's 160 threshold, so its cache is rendered at 176×176
        /// and Draw scales that bitmap down into 120×120 on every paint.
        /// </summary>
        private SizeF _sfSize = new SizeF(120.0f, 120.0f);
        /// <summary>
        /// Location is in the same units as Size; GetBound, GetRgn, HitTest and the handle drawing
        /// all build their rectangles from these two fields together.
        /// </summary>
        private PointF _pfLocation = new PointF(0.0f, 0.0f);
        /// <summary>
        /// _foreColor is the value that is serialized; the brush below is only a drawing helper
        /// that ForeColor, CreateImage and DrawPreview rebuild from it.
        /// </summary>
        private Color _foreColor = Color.Black;
        /// <summary>
        /// This brush is null after deserialization. CreateImage recreates it from _foreColor
        /// before any part is drawn.
        /// </summary>
        [NonSerialized]
        private SolidBrush _sbForeColor = new SolidBrush(Color.Black);
        /// <summary>
        /// Part positions are fractions of the rendered square: 0.50 means half of its height (or
        /// width).
        /// </summary>
        private float _fNosePosition = 0.50f;
        /// <summary>
        /// Vertical fractions are multiplied by the rendered height to give each part's top edge;
        /// e.g. 0.38 in a 176 render puts the top of the brows at 66.88.
        /// </summary>
        private float _fBrowPosition = 0.38f;
        /// <summary>
        /// The two eye fractions straddle the centre line: at 176 the right eye's bitmap ends at
        /// 86.24 and the left eye's starts at 89.76 plus a small fixed offset added by the layouts.
        /// </summary>
        private SizeF _sfRightEyePosition = new SizeF(0.49f, 0.46f);
        private SizeF _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
        /// <summary>
        /// The right ear is placed by its top-left corner and the left ear by its top-right corner,
        /// so 0.05 and 0.95 leave margins of equal width on both sides of the render.
        /// </summary>
        private SizeF _sfRightEarPosition = new SizeF(0.05f, 0.50f);
        private SizeF _sfLeftEarPosition = new SizeF(0.95f, 0.50f);
        /// <summary>
        /// Mustache and mouth carry only a vertical fraction; every layout centres them
        /// horizontally on the render.
        /// </summary>
        private float _fMustachePosition = 0.66f;
        private float _fMouthPosition = 0.75f;
        /// <summary>
        /// Assigning Style overwrites this with the chosen preset's value, which ranges from 0.60
        /// to 0.64 horizontally across the presets.
        /// </summary>
        private SizeF _sfOtherPosition = new SizeF(0.60f, 0.60f);
        /// <summary>
        /// Glasses likewise carry only a vertical fraction, and every preset in InitPartsPosition
        /// sets it to 0.44.
        /// </summary>
        private float _fGlassesPosition = 0.44f;
        /// <summary>
        /// Cached rendering of the whole portrait. Draw stretches it into Location/Size. It is null
        /// until Refresh runs, including after deserialization.
        /// </summary>
        [NonSerialized]
        private Bitmap _bmpTmp = null;

        #region posprop...
        public PortraitStyle Style
        {
            get { return _psStyle; }
            set
            {
                // The field must be written before InitPartsPosition runs, because that method
                // switches on _psStyle to choose which preset to load.
                _psStyle = value;
                // Changing the style resets every part position to that style's preset, so custom
                // positions are lost. The cached bitmap is not refreshed here; the caller must
                // call Refresh to see the change.
                InitPartsPosition();
            }
        }
        /// <summary>
        /// Like every part setter except Size, this does not call Refresh; the cached bitmap keeps
        /// showing the old glyph until Refresh, Size or EndSize rebuilds it.
        /// </summary>
        public char Hair
        {
            get { return _cHair; }
            set { _cHair = value; }
        }
        public char RightEar
        {
            get { return _cRightEar; }
            set
            {
                // Ear codes 241..254 get a background glyph 14 codes lower, e.g. 241 gives 227.
                // Any other code uses itself as its own background.
                if ((int)value >= 241 && (int)value <= 254)
                {
                    // E.g. 254 gives 240 and 241 gives 227; because the range starts far above 14,
                    // the subtraction cannot go below zero.
                    _cRightEarBackground = (char)((int)value - 14);
                }
                else
                {
                    // With the same code as fill and outline, the white glyph has exactly the
                    // outline's shape, and the foreground pass then paints over it.
                    _cRightEarBackground = value;
                }

                // The background is derived before the ear is stored, so the two always change
                // together through this setter.
                _cRightEar = value;
            }
        }
        /// <summary>
        /// Read-only: the background is only ever derived from RightEar.
        /// </summary>
        public char RightEarBackground
        {
            get { return _cRightEarBackground; }
        }
        /// <summary>
        /// Kept separate from RightEar, so the two ears may carry different codes, each with its
        /// own derived background.
        /// </summary>
        public char LeftEar
        {
            get { return _cLeftEar; }
            set
            {
                // Same 241..254 minus-14 rule as RightEar.
                if ((int)value >= 241 && (int)value <= 254)
                {
                    // E.g. 250 gives 236, the same 14-code offset the right ear uses.
                    _cLeftEarBackground = (char)((int)value - 14);
                }
                else
                {
                    _cLeftEarBackground = value;
                }

                _cLeftEar = value;
            }
        }
        public char LeftEarBackground
        {
            get { return _cLeftEarBackground; }
        }
        /// <summary>
        /// Writing Head always rewrites the background too, so assigning the same code again is
        /// harmless and no stale background can remain after a head change.
        /// </summary>
        public char Head
        {
            get { return _cHead; }
            set
            {
                // The background is computed from the stored field after this assignment, so both
                // fields reflect the new code.
                _cHead = value;
                // Head background is always 63 codes below the head glyph, e.g. 191 gives 128. No
                // range check is made, so a code below 63 wraps when cast to char.
                _cHeadBackground = (char)(((int)this._cHead) - 63);
            }
        }
        /// <summary>
        /// Read-only; derived from Head in its setter.
        /// </summary>
        public char HeadBackgroun
        {
            get { return _cHeadBackground; }
        }
        public char Neck
        {
            get { return _cNeck; }
            set { _cNeck = value; }
        }
        public char Bang
        {
            get { return _cBang; }
            set { _cBang = value; }
        }
        public char Nose
        {
            get { return _cNose; }
            set { _cNose = value; }
        }
        public char Mustache
        {
            get { return _cMustache; }
            set { _cMustache = value; }
        }
        public char Brow
        {
            get { return _cBrow; }
            set { _cBrow = value; }
        }
        public char RightEye
        {
            get { return _cRightEye; }
            set { _cRightEye = value; }
        }
        public char LeftEye
        {
            get { return _cLeftEye; }
            set { _cLeftEye = value; }
        }
        public char Glasses
        {
            get { return _cGlasses; }
            set { _cGlasses = value; }
        }
        public char Mouth
        {
            get { return _cMouth; }
            set { _cMouth = value; }
        }
        public char Other
        {
            get { return _cOther; }
            set { _cOther = value; }
        }
        public char Rugae
        {
            get { return _cRugae; }
            set { _cRugae = value; }
        }
        /// <summary>
        /// Every assignment runs a full render through Refresh, even when the new value equals the
        /// old one.
        /// </summary>
        public SizeF Size
        {
            get { return _sfSize; }
            set
            {
                // Each dimension is clamped to at least 32, the same minimum the sizing code
                // enforces. E.g. (10, 50) becomes (32, 50).
                if (value.Width < 32.0f || value.Height < 32.0f)
                {
                    // Only the undersized dimension changes; e.g. (10, 10) becomes (32, 32) and
                    // (200, 5) becomes (200, 32).
                    value = new SizeF(Math.Max(32.0f, value.Width), Math.Max(32.0f, value.Height));
                }
                _sfSize = value;
                // Rebuilds the cached bitmap because its resolution depends on the larger side.
                Refresh();
            }
        }
        /// <summary>
        /// Draw reads _pfLocation on every paint, so a new location takes effect at the next
        /// repaint with no re-render.
        /// </summary>
        public PointF Location
        {
            get { return _pfLocation; }
            // Moving needs no Refresh, since the bitmap is only placed at the location when drawn.
            set { _pfLocation = value; }
        }
        public float X
        {
            get { return _pfLocation.X; }
            // Writes through the backing field because PointF is a struct; a property copy would
            // not change.
            set { _pfLocation.X = value; }
        }
        /// <summary>
        /// Writes the struct field in place, like X.
        /// </summary>
        public float Y
        {
            get { return _pfLocation.Y; }
            set { _pfLocation.Y = value; }
        }
        /// <summary>
        /// Changing the color does not call Refresh, so the cached bitmap keeps the old color until
        /// something rebuilds it.
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                // A new brush is made rather than changing the old one, so any instance sharing
                // the previous brush keeps its color.
                _sbForeColor = new SolidBrush(_foreColor);
            }
        }
        public override Point Center
        {
            get
            {
                // Center is rounded to whole pixels, e.g. location (10, 10) and size (25, 25) give
                // (23, 23).
                return Point.Round(new PointF(_pfLocation.X + _sfSize.Width / 2.0f, _pfLocation.Y + _sfSize.Height / 2.0f));
            }
        }
        /// <summary>
        /// No range check: a fraction above 1 or below 0 puts the part's top edge outside the
        /// rendered square, and the paste into the cache bitmap is clipped there.
        /// </summary>
        public float NosePosition
        {
            get { return _fNosePosition; }
            set { _fNosePosition = value; }
        }
        public float BrowPosition
        {
            get { return _fBrowPosition; }
            set { _fBrowPosition = value; }
        }
        /// <summary>
        /// Only the width is clamped: setting (0.75, 0.50) stores (0.60, 0.50), while smaller
        /// widths pass through unchanged.
        /// </summary>
        public SizeF RightEyePosition
        {
            get { return _sfRightEyePosition; }
            set
            {
                // The right eye's horizontal fraction is capped at 0.60, so it cannot cross far to
                // the left eye's side. The vertical value is taken as is.
                _sfRightEyePosition.Width = Math.Min(0.60f, value.Width);
                _sfRightEyePosition.Height = value.Height;
            }
        }
        /// <summary>
        /// E.g. setting (0.30, 0.46) stores (0.40, 0.46); widths of 0.40 or more are stored as
        /// given.
        /// </summary>
        public SizeF LeftEyePosition
        {
            get { return _sfLeftEyePosition; }
            set
            {
                // The left eye's horizontal fraction has a floor of 0.40, mirroring the right
                // eye's cap.
                _sfLeftEyePosition.Width = Math.Max(0.40f, value.Width);
                _sfLeftEyePosition.Height = value.Height;
            }
        }
        /// <summary>
        /// Ear positions take any value; the right ear uses the pair as its top-left corner and the
        /// left ear as its top-right corner.
        /// </summary>
        public SizeF RightEarPosition
        {
            get { return _sfRightEarPosition; }
            set { _sfRightEarPosition = value; }
        }
        public SizeF LeftEarPosition
        {
            get { return _sfLeftEarPosition; }
            set { _sfLeftEarPosition = value; }
        }
        public float MustachePosition
        {
            get { return _fMustachePosition; }
            set { _fMustachePosition = value; }
        }
        public float MouthPosition
        {
            get { return _fMouthPosition; }
            set { _fMouthPosition = value; }
        }
        /// <summary>
        /// Both fractions locate the top-left corner of the unscaled Other glyph's bitmap.
        /// </summary>
        public SizeF OtherPosition
        {
            get { return _sfOtherPosition; }
            set { _sfOtherPosition = value; }
        }
        public float GlassesPosition
        {
            get { return _fGlassesPosition; }
            set { _fGlassesPosition = value; }
        }
        #endregion

        #region 构造函数...
        /// <summary>
        /// Only the object ID is set; all part codes and positions keep their field defaults (the
        /// Wide preset).
        /// </summary>
        public GPortrait()
        {
            // No bitmap is built here; _bmpTmp stays null until Draw finds it missing or Refresh
            // is called.
            _nID = ObjectIDs.Portrait;
        }
        #endregion

        /// <summary>
        /// Fields are copied directly, bypassing the setters, so derived background glyphs are
        /// copied as they are rather than recomputed. Style is set without resetting positions. The
        /// brush instance is shared with the source.
        /// </summary>
        public override GBase Copy()
        {
            // The constructor supplies the ID; every field of this class except the cached bitmap
            // is then overwritten from the source.
            GPortrait gpt = new GPortrait();
            // Assigning the field instead of Style keeps InitPartsPosition from running, which
            // would replace the source's custom positions with the preset.
            gpt._psStyle = _psStyle;
            gpt._cBang = _cBang;
            gpt._cBrow = _cBrow;
            gpt._cHair = _cHair;
            gpt._cHead = _cHead;
            // The background is copied as stored rather than derived again through the Head
            // setter.
            gpt._cHeadBackground = _cHeadBackground;
            gpt._cRightEar = _cRightEar;
            gpt._cRightEarBackground = _cRightEarBackground;
            gpt._cRightEye = _cRightEye;
            gpt._cMouth = _cMouth;
            gpt._cMustache = _cMustache;
            gpt._cNeck = _cNeck;
            gpt._cNose = _cNose;
            gpt._cLeftEar = _cLeftEar;
            gpt._cLeftEarBackground = _cLeftEarBackground;
            gpt._cLeftEye = _cLeftEye;
            gpt._cOther = _cOther;
            gpt._cGlasses = _cGlasses;
            gpt._cRugae = _cRugae;
            // PointF and SizeF are structs, so the copy gets its own location, size and position
            // values; moving or resizing one object leaves the other unchanged.
            gpt._pfLocation = _pfLocation;
            gpt._sfSize = _sfSize;
            gpt._foreColor = _foreColor;
            // ForeColor and DrawPreview replace the brush rather than change it, so neither object
            // can recolour the other through the shared instance.
            gpt._sbForeColor = _sbForeColor;
            gpt._fNosePosition = _fNosePosition;
            gpt._fBrowPosition = _fBrowPosition;
            gpt._sfRightEyePosition = _sfRightEyePosition;
            gpt._sfLeftEyePosition = _sfLeftEyePosition;
            gpt._sfLeftEarPosition = _sfLeftEarPosition;
            gpt._sfRightEarPosition = _sfRightEarPosition;
            gpt._fMustachePosition = _fMustachePosition;
            gpt._fMouthPosition = _fMouthPosition;
            gpt._sfOtherPosition = _sfOtherPosition;
            gpt._fGlassesPosition = _fGlassesPosition;

            // The copy gets its own freshly rendered bitmap instead of sharing the source's.
            gpt.Refresh();

            return gpt;
        }

        /// <summary>
        /// Compares the two arguments only; the instance it is called on plays no part. Background
        /// glyphs are compared too, even though they are normally derived from Head and the ears.
        /// </summary>
        public bool MyEquals(GPortrait gpt, GPortrait gpt_b)
        {
            // Every comparison goes through the public properties. Color's != also compares
            // whether a colour is named, so Color.Black and an equal ARGB value from
            // Color.FromArgb count as different; float positions must match exactly. A null
            // argument throws NullReferenceException at its first property read.
            if (gpt.Style != gpt_b.Style || gpt.Bang != gpt_b.Bang || gpt.Brow != gpt_b.Brow || gpt.Hair != gpt_b.Hair ||
                gpt.Head != gpt_b.Head || gpt.HeadBackgroun != gpt_b.HeadBackgroun || gpt.RightEar != gpt_b.RightEar ||
                gpt.RightEarBackground != gpt_b.RightEarBackground || gpt.RightEye != gpt_b.RightEye || gpt.Mouth != gpt_b.Mouth ||
                gpt.Mustache != gpt_b.Mustache || gpt.Nose != gpt_b.Nose || gpt.LeftEar != gpt_b.LeftEar ||
                gpt.LeftEarBackground != gpt_b.LeftEarBackground || gpt.LeftEye != gpt_b.LeftEye || gpt.Other != gpt_b.Other ||
                gpt.Glasses != gpt_b.Glasses || gpt.Rugae != gpt_b.Rugae || gpt.Location != gpt_b.Location ||
                gpt.Size != gpt_b.Size  || gpt.ForeColor != gpt_b.ForeColor || gpt.NosePosition != gpt_b.NosePosition ||
                gpt.BrowPosition != gpt_b.BrowPosition || gpt.RightEarPosition != gpt_b.RightEarPosition ||
                gpt.LeftEyePosition != gpt_b.LeftEyePosition || gpt.LeftEarPosition != gpt_b.LeftEarPosition ||
                gpt.RightEyePosition != gpt_b.RightEyePosition || gpt.Neck != gpt_b.Neck || gpt.MustachePosition != gpt_b.MustachePosition ||
                gpt.MouthPosition != gpt_b.MouthPosition || gpt.OtherPosition != gpt_b.OtherPosition || gpt.GlassesPosition != gpt_b.GlassesPosition)
                return false;
            // Reached only when every listed property matches.
            return true;
        }

        /// <summary>
        /// Loads the fixed part positions for the current style. Only ear, eye and "other"
        /// positions vary across the non-child styles; Child also moves nose, mustache, brow and
        /// mouth down.
        /// </summary>
        private void InitPartsPosition()
        {
            // A style without a case leaves every position unchanged.
            switch (_psStyle)
            {
                #region wide
                case PortraitStyle.Wide:
                    // Ears sit 5% in from each side for Wide, 7% for Average, 9% for Narrow,
                    // following the head width.
                    _sfLeftEarPosition = new SizeF(0.95f, 0.50f);
                    // The right ear fraction is 1 minus the left one in every preset, here 0.05
                    // and 0.95, so both ears sit the same distance from their edges.
                    _sfRightEarPosition = new SizeF(0.05f, 0.50f);
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);
                    // Other moves left as the head narrows: 0.64 for Wide, 0.62 for Average, Child
                    // and both eyespace styles, 0.60 for Narrow; at 176 that is 112.64, 109.12 or
                    // 105.6.
                    _sfOtherPosition = new SizeF(0.64f, 0.60f);

                    // These five vertical fractions are identical in every preset except Child.
                    _fNosePosition = 0.50f;
                    _fMustachePosition = 0.66f;
                    _fBrowPosition = 0.38f;
                    _fMouthPosition = 0.75f;
                    // Glasses keep 0.44 in all six presets, Child included.
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion

                #region normal
                // Average is also the layout CreateImage and GetFeaturesRectangle use for a style
                // they do not list, but its positions are loaded here only when Style is exactly
                // Average.
                case PortraitStyle.Average:
                    _sfLeftEarPosition = new SizeF(0.93f, 0.50f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.50f);
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);
                    _sfOtherPosition = new SizeF(0.62f, 0.60f);

                    _fNosePosition = 0.50f;
                    _fMustachePosition = 0.66f;
                    _fBrowPosition = 0.38f;
                    _fMouthPosition = 0.75f;
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion

                #region narrow
                // Narrow moves the ears 9% in, e.g. 15.84 px from each side at 176.
                case PortraitStyle.Narrow:
                    _sfLeftEarPosition = new SizeF(0.91f, 0.50f);
                    _sfRightEarPosition = new SizeF(0.09f, 0.50f);
                    _sfLeftEyePosition = new SizeF(0.51f, 0.46f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.46f);
                    _sfOtherPosition = new SizeF(0.60f, 0.60f);

                    _fNosePosition = 0.50f;
                    _fMustachePosition = 0.66f;
                    _fBrowPosition = 0.38f;
                    _fMouthPosition = 0.75f;
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion

                #region child
                case PortraitStyle.Child:
                    // The child preset moves ears, eyes and features slightly lower to match the
                    // head that is shifted down in CreateImageChild.
                    _sfLeftEarPosition = new SizeF(0.93f, 0.52f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.52f);
                    _sfLeftEyePosition = new SizeF(0.51f, 0.47f);
                    _sfRightEyePosition = new SizeF(0.49f, 0.47f);
                    _sfOtherPosition = new SizeF(0.62f, 0.62f);

                    // E.g. at 176 the nose top moves from 88 to 93.28 and, below, the mouth top
                    // from 132 to 135.52.
                    _fNosePosition = 0.53f;
                    _fMustachePosition = 0.675f;
                    _fBrowPosition = 0.40f;
                    _fMouthPosition = 0.77f;
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion

                #region small_eyespace
                // Ears and Other match the Average preset; only the eye fractions differ.
                case PortraitStyle.SmallEyespace:
                    _sfLeftEarPosition = new SizeF(0.93f, 0.50f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.50f);
                    // Small eye spacing swaps the fractions (left 0.49, right 0.51). Because each
                    // eye is anchored on its inner edge, this pulls the eyes closer together.
                    _sfLeftEyePosition = new SizeF(0.49f, 0.46f);
                    // These fields are written directly, so the RightEyePosition cap and
                    // LeftEyePosition floor do not run; 0.51 and 0.49 lie inside both limits
                    // anyway.
                    _sfRightEyePosition = new SizeF(0.51f, 0.46f);
                    _sfOtherPosition = new SizeF(0.62f, 0.60f);

                    _fNosePosition = 0.50f;
                    _fMustachePosition = 0.66f;
                    _fBrowPosition = 0.38f;
                    _fMouthPosition = 0.75f;
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion

                #region large_eyespace
                // Ears and Other again match the Average preset.
                case PortraitStyle.LargeEyespace:
                    _sfLeftEarPosition = new SizeF(0.93f, 0.50f);
                    _sfRightEarPosition = new SizeF(0.07f, 0.50f);
                    // Large eye spacing widens the fractions to 0.47 / 0.53, pushing the eyes
                    // apart.
                    _sfLeftEyePosition = new SizeF(0.53f, 0.46f);
                    // At 176 the right eye now ends at 82.72 and the left starts at 93.28, 10.56
                    // px apart against 3.52 px with the Average fractions.
                    _sfRightEyePosition = new SizeF(0.47f, 0.46f);
                    _sfOtherPosition = new SizeF(0.62f, 0.60f);

                    _fNosePosition = 0.50f;
                    _fMustachePosition = 0.66f;
                    _fBrowPosition = 0.38f;
                    _fMouthPosition = 0.75f;
                    _fGlassesPosition = 0.44f;
                    break;
                #endregion
            }
        }

        #region CreateImage...
        /// <summary>
        /// Draws every part into gb within an sfSize area, using the style's own layout. An unknown
        /// style falls back to the Average layout.
        /// </summary>
        private void CreateImage(SizeF sfSize, Graphics gb)
        {
            // Restores the brush lost in deserialization before any part uses it.
            if (_sbForeColor == null)
            {
                _sbForeColor = new SolidBrush(_foreColor);
            }

            // Every case passes the same area and target through unchanged; the chosen layout
            // method derives all font sizes and placements from sfSize alone.
            switch (_psStyle)
            {
                #region wide
                case PortraitStyle.Wide:
                    CreateImageWide(sfSize, gb);
                    break;
                #endregion 

                #region normal
                case PortraitStyle.Average:
                    CreateImageAverage(sfSize, gb);
                    break;
                #endregion

                #region narrow
                case PortraitStyle.Narrow:
                    CreateImageNarrow(sfSize, gb);
                    break;
                #endregion 

                #region child
                case PortraitStyle.Child:
                    CreateImageChild(sfSize, gb);
                    break;
                #endregion 

                #region small_eyespace
                case PortraitStyle.SmallEyespace:
                    CreateImageSmallEyespace(sfSize, gb);
                    break;
                #endregion

                #region large_eyespace
                case PortraitStyle.LargeEyespace:
                    CreateImageLargeEyespace(sfSize, gb);
                    break;
                #endregion

                #region default...
                // Any style value without a case is drawn with the Average layout.
                default: //Common
                    CreateImageAverage(sfSize, gb);
                    break;
                #endregion
            }
        }

        #region CreateImageAverage
        /// <summary>
        /// Average layout. Each part is drawn into its own transparent bitmap and then pasted onto
        /// gb. Later parts paint over earlier ones, so the order of the steps is the layering
        /// order.
        /// </summary>
        private void CreateImageAverage(SizeF sfSize, Graphics gb)
        {
            // Horizontal squeeze applied to the wide parts (hair, neck, head, bangs, mouth): 0.94
            // of the glyph width.
            float fa = 0.94f; //调整宽
            // Font size base is three quarters of the larger side, e.g. 176 gives 132.
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            // With both alignments centred, DrawString at (width / 2, height / 2) puts each glyph
            // in the middle of its own bitmap; the ear steps change Alignment later and the neck
            // step sets it back.
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            // Locks on the instance. Monitor is reentrant, so DrawPreview can call in while
            // already holding the lock.
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                // The temporary bitmap is sized to the measured glyph box, rounded to whole
                // pixels.
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                // Each part gets its own Graphics on its own bitmap, so the smoothing and clearing
                // set here affect only that part, never gb.
                Graphics g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                // Clearing to transparent means only the glyph's own pixels land on gb when the
                // bitmap is pasted, so earlier parts stay visible around it.
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // This hair code is drawn with a different glyph, while _cHair keeps its own
                // value.
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    // The substitute glyph is still drawn inside the box measured from the stored
                    // hair code.
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                // The hair is scaled to 94% width and centered. E.g. area width 176 and glyph
                // width 160 give x = (176 - 150.4) / 2 = 12.8.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, 0.0f, sSize.Width * fa, sSize.Height);

                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                // Near alignment plus x = 0 pins the right ear glyph to the bitmap's left edge.
                fm.Alignment = StringAlignment.Near;
                // Ears use a third of the base size, e.g. 132 / 3 = 44. The box comes from the
                // background glyph, and ToSize drops the fractions, e.g. 30.7 × 52.4 becomes 30 ×
                // 52; the outline drawn over it must fit the same box.
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                // The white background glyph is drawn first and the outline over it, so the ear
                // covers whatever lies beneath it.
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                // Fill and outline share the same anchor point and alignment, so they line up
                // pixel for pixel.
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                // The ear's top-left corner is placed at its position fraction, e.g. 0.07 × 176 ≈
                // 12.3 px from the left.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                // Alignment is changed on the shared StringFormat, which is why the neck step must
                // reset it to Center before any centred part is drawn.
                fm.Alignment = StringAlignment.Far;
                // The left ear reuses the right ear's bitmap and size, only cleared. Its glyphs,
                // drawn in another font, must fit that box.
                g.Clear(Color.Transparent);
                // Clearing reuses the right ear's bitmap, so the right ear's pixels are already on
                // gb and are not affected.
                g.SmoothingMode = SmoothingMode.None;
                // Far alignment at x = bitmap width pins the left ear to the right edge, mirroring
                // the right ear.
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                // The left ear is anchored by its right edge: x = width × fraction − bitmap width.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //颈...
                fm.Alignment = StringAlignment.Center;
                // This font is kept for the neck, head, nose and mustache below.
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                // The neck and head font is 88% of the base size, e.g. 116.16 at a base of 132.
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // The neck is drawn in white only, with no outline, as a fill under the head.
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The neck's top sits 88% of its glyph height above the bottom, so 12% of the
                // glyph hangs below the area.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f, sSizeTmp.Width * fa, sSizeTmp.Height);
                
                //脸廓...
                if (_cHead == '\xc3')
                {
                    // This head code uses a fixed background/outline glyph pair instead of the
                    // derived background, and it is measured with that background glyph.
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    // Any other head code is measured from its derived background glyph, the white
                    // fill drawn beneath the outline.
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                // One box serves both glyphs, so the outline is centred on the fill.
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    // Background first, outline second, as for the ears.
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    // The outline code is fixed as well; for this head code _cHead itself is never
                    // drawn.
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    // The derived background is drawn in white and the head code in the foreground
                    // brush, both centred on the same point.
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // The head's top edge is kept so the bangs can be placed at the same top. E.g.
                // area height 176 and glyph height 180 give 176 − 162 = 14.
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f;
                // The destination width is squeezed by fa while the source rectangle takes the
                // whole bitmap, so the head is scaled and not cropped.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.90f, sSizeTmp.Width * fa, sSizeTmp.Height), new RectangleF(0,0,sSizeTmp.Width,sSizeTmp.Height), GraphicsUnit.Pixel);

                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                // Nose and mustache are measured with the head font still held in f and then
                // shrunk on paste.
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                // E.g. a 100 × 120 nose glyph lands 22 × 26.4 on gb, left edge at (176 − 22) / 2 =
                // 77 and top at 176 × 0.50 = 88.
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // The nose is drawn at full head-font size here and shrinks only when pasted.
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The nose is pasted at 22% of its glyph size, centered, with its top at the nose
                // fraction of the height.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f, sSizeTmp.Height * 0.22f), new RectangleF(0,0,sSizeTmp.Width,sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                // The mustache box also comes from the head font still held in f, so changing that
                // font size moves and resizes the nose and mustache too.
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // E.g. a 100-wide glyph lands 37.6 wide (100 × 0.4 × 0.94), left edge at (176 −
                // 37.6) / 2 = 69.2, top at 176 × 0.66 = 116.16.
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mustache is pasted at 40% (width also times fa), centered, with its top at
                // the mustache fraction.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f * fa) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f * fa, sSizeTmp.Height * 0.4f), new RectangleF(0,0,sSizeTmp.Width,sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                // Bangs use 43% of the base size, e.g. 132 × 0.43 = 56.76.
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The bangs share the head's top edge (fHeight), so they follow the head's
                // measured height, not a position fraction.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                // Brows use a fifth of the base size, e.g. 26.4 at a base of 132.
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // The left half always ends at width / 2 + 1.5 and the right half starts at width
                // / 2 + 2.5, so the gap between the brows is exactly 1 px whatever fW is; e.g. 176
                // and fW 48 give 65.5..89.5 and 90.5..114.5.
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);

                // The brow glyph is split into halves that are spread apart. fW = 1.2 × glyph
                // width, and each half is drawn fW/2 wide and 60% tall. E.g. glyph 40 gives fW 48:
                // two 24-wide halves, each taken from a 20-wide source half.
                float fW = sSizeTmp.Width * 1.2f;
                // Left half: its destination starts 1.5 px right of the centered fW box.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0,0,sSizeTmp.Width / 2.0f,sSizeTmp.Height), GraphicsUnit.Pixel);
                // Right half: starts 2.5 px right of the center, leaving a gap between the halves.
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0,sSizeTmp.Width / 2.0f,sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                // For this eye code the box is measured from glyph 128 and the eye is drawn at the
                // top-left corner instead of centered.
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    // Drawn at Point.Empty with no StringFormat, the glyph's layout box starts at
                    // the bitmap's top-left corner instead of being centred.
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    // Eyes use 11% of the base size, e.g. 14.52 at a base of 132.
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    // E.g. at 176 with a 20-wide bitmap, the right eye's left edge is 176 × 0.49 −
                    // 20 = 66.24, its right edge exactly on the fraction.
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // The right eye is anchored by its right edge: x = width × fraction − bitmap
                // width, so the fraction marks the inner corner.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width, sfSize.Height * _sfRightEyePosition.Height);

                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                // The left eye reuses the right eye's bitmap and box, so its glyph must fit the
                // right eye's measured size.
                g.Clear(Color.Transparent);
                // The 0x84 test is made separately for each eye, so one eye may take the corner
                // path and the other the centred path inside the same shared box.
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    // The centre comes from the right eye's box, so a left glyph of another size
                    // is still centred on that box.
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // The special eye code is shifted 1.5 px instead of 2.5 px, because it is drawn
                // from the corner rather than centered.
                if (_cLeftEye == '\x84')
                {
                    // The left eye is anchored by its left edge at the fraction, mirroring the
                    // right eye.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    // E.g. at 176 the centred left eye's left edge is 176 × 0.51 + 2.5 = 92.26.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                // The mouth uses 12% of the base size, e.g. 15.84 at a base of 132.
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // E.g. a 30-wide mouth lands 28.2 wide at x = (176 − 28.2) / 2 = 73.9, top at 176
                // × 0.75 = 132.
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mouth is squeezed by fa, centered, with its top at the mouth fraction.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height * _fMouthPosition, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                // Glasses use a fifth of the base size, like the brows.
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // E.g. a 40-wide glyph lands 72 wide at x = (176 − 72) / 2 = 52, top at 176 × 0.44
                // = 77.44.
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The glasses are stretched to 1.8× the glyph width, at natural height, centered.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                // Other shares the mouth's font and size.
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // E.g. with the Average fractions (0.62, 0.60) the corner lands at (109.12, 105.6)
                // in a 176 render.
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // "Other" is placed by its top-left corner at both fractions and is not scaled.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                // The texture uses the full base size, the largest font of any part.
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                // E.g. a 150-wide texture lands 120 wide at x = (176 − 120) / 2 = 28, top at 176 ×
                // 0.08 = 14.08.
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The texture is drawn last, on top of everything, at 80% width and with its top
                // at 8% of the height.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.80f) / 2.0f, sfSize.Height * 0.08f, sSizeTmp.Width * 0.8f, sSizeTmp.Height);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion

        #region CreateImageNarrow
        /// <summary>
        /// Narrow layout. Same steps as Average, with a stronger squeeze and a narrower brow
        /// spread.
        /// </summary>
        private void CreateImageNarrow(SizeF sfSize, Graphics gb)
        {
            // 0.88 squeeze (Average uses 0.94) gives the narrower head.
            float fa = 0.88f; //调整宽
            // Every layout derives the base size the same way, so only the squeeze factors, the
            // brow spread and the texture width set the layouts apart.
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            // The lock taken just before this try is released in finally, so a font, bitmap or
            // draw failure partway through cannot leave the instance locked for DrawPreview or a
            // later Refresh.
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                // From here the steps repeat the Average layout part by part with the same fonts
                // and anchors; only the squeeze factor and the values noted below differ.
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                Graphics g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                // E.g. a 160-wide hair glyph lands 140.8 wide at x = (176 − 140.8) / 2 = 17.6,
                // against 150.4 and 12.8 with Average's 0.94.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, 0.0f, sSize.Width * fa, sSize.Height);

                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Near;
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                // Ears are placed exactly as in Average; only the preset fractions differ, 9% in
                // for Narrow.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Far;
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //颈...
                fm.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Neck and head take the 0.88 squeeze, so they stay aligned with the narrower
                // hair.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f, sSizeTmp.Width * fa, sSizeTmp.Height);
                //脸廓...
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f;
                // E.g. a 130-wide head lands 114.4 wide (130 × 0.88) at x = 30.8.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.90f, sSizeTmp.Width * fa, sSizeTmp.Height), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f, sSizeTmp.Height * 0.22f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mustache lands at 0.4 × 0.88 = 0.352 of its glyph width, e.g. 35.2 px for a
                // 100-wide glyph.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f * fa) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f * fa, sSizeTmp.Height * 0.4f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Bangs share the head's top edge and its 0.88 squeeze.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The brow spread is 1.1× the glyph width here, against 1.2× in Average.
                float fW = sSizeTmp.Width * 1.1f;
                // E.g. glyph 40 gives fW 44: halves 22 wide, the left from 67.5 to 89.5 and the
                // right from 90.5 to 112.5.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // Eyes are not squeezed in any layout; they keep their glyph size and are placed
                // only by the fractions.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width, sfSize.Height * _sfRightEyePosition.Height);

                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                g.Clear(Color.Transparent);
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                if (_cLeftEye == '\x84')
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // E.g. a 30-wide mouth lands 26.4 wide at x = (176 − 26.4) / 2 = 74.8.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height * _fMouthPosition, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Glasses use the same fixed 1.8 stretch in every layout, independent of the
                // squeeze factor.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The texture is squeezed to 74% to match the narrower head.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.74f) / 2.0f, sfSize.Height * 0.08f, sSizeTmp.Width * 0.74f, sSizeTmp.Height);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion

        #region CreateImageWide
        /// <summary>
        /// Wide layout. Hair, neck, head, bangs and mouth are drawn at natural glyph width, with no
        /// squeeze factor.
        /// </summary>
        private void CreateImageWide(SizeF sfSize, Graphics gb)
        {
            // This layout defines no squeeze factor; widths are natural except the nose and
            // mustache, which keep their fixed 22% and 40% scales.
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                Graphics g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                // The hair is pasted unscaled and centered, e.g. (176 − 160) / 2 = 8.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width) / 2.0f, 0.0f);

                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Near;
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                // Ear placement matches the other layouts; Wide's preset puts the ears 5% in, e.g.
                // 8.8 px from each side at 176.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Far;
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //颈...
                fm.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The neck is pasted unscaled, e.g. a 120-wide neck at x = (176 − 120) / 2 = 28,
                // its top 88% of its height above the bottom edge.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f);
                //脸廓...
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f;
                // Source and destination are both the full glyph box, so the head is pasted at
                // natural size, centred.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.90f, sSizeTmp.Width, sSizeTmp.Height), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The nose uses the same 22% paste as the other layouts, none of which applies the
                // width squeeze to it.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f, sSizeTmp.Height * 0.22f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mustache is scaled to 40% without the width squeeze the other styles apply.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f, sSizeTmp.Height * 0.4f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Bangs keep their natural width and share the head's top edge.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width) / 2.0f, fHeight, sSizeTmp.Width, sSizeTmp.Height);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);

                // The brow spread matches Average's 1.2.
                float fW = sSizeTmp.Width * 1.2f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // Eyes are placed exactly as in Average.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width, sfSize.Height * _sfRightEyePosition.Height);

                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                g.Clear(Color.Transparent);
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                if (_cLeftEye == '\x84')
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mouth is pasted unscaled and centered.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width) / 2.0f, sfSize.Height * _fMouthPosition);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Glasses match the other layouts at 1.8 times the glyph width.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The texture is at 86% width, wider than in the other styles.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.86f) / 2.0f, sfSize.Height * 0.08f, sSizeTmp.Width * 0.86f, sSizeTmp.Height);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion

        #region CreateImageChild
        /// <summary>
        /// Child layout. It adds a vertical squeeze and moves the hair and head down by a fixed
        /// amount.
        /// </summary>
        private void CreateImageChild(SizeF sfSize, Graphics gb)
        {
            // The same horizontal squeeze as Average; the vertical squeeze and fixed shift below
            // are what this layout adds.
            float fa = 0.94f;//调整宽
            // Vertical squeeze applied to most parts in this layout.
            float fb = 0.95f;//调整高
            // Downward shift in absolute pixels. It does not scale with the render size.
            float fc = 7f;//头部形状位置纵坐标调整值
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                Graphics g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                    // The hair starts fc px down and is squeezed both ways, e.g. a height of 180
                    // becomes 171.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, fc, sSize.Width * fa, sSize.Height*fb);
                    
                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Near;
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                    // The ears keep their width and are squeezed to 95% height.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height,sSize.Width, sSize.Height*fb);
                    
                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Far;
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                    // The left ear also gets 95% height and is placed by its right edge as in the
                    // other layouts.
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height,sSize.Width,sSize.Height*fb);
                    
                //颈...
                fm.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    // The neck gets neither fc nor fb, so it stays where the other layouts put it
                    // while the head above moves 7 px down.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f, sSizeTmp.Width * fa, sSizeTmp.Height);

                //脸廓...
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // fc is added so the head, and the bangs placed at fHeight, move down with the
                // hair.
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f+fc;
                // E.g. area 176 and head glyph 180: top = 176 − 162 + 7 = 21, pasted height 180 ×
                // 0.95 = 171, so the head's bottom reaches 192.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height*fb), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);
                    
                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    // The nose shrinks to 0.22 × 0.94 = 0.2068 of its width and 0.22 × 0.95 =
                    // 0.209 of its height; its top uses the Child preset's lower 0.53.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f *fa) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f*fa, sSizeTmp.Height * 0.22f*fb), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    // The mustache gets the same double squeeze on top of its 40% scale, e.g. a
                    // 100 × 80 glyph lands 37.6 × 30.4.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f * fa) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f * fa, sSizeTmp.Height * 0.4f * fb), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    // Bangs start at fHeight, which already includes fc, and take the head's 95%
                    // height.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height*fb);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);

                // The brow spread is 1.1× the glyph width.
                float fW = sSizeTmp.Width * 1.1f;
                    // Unlike most parts here, the brows are not squeezed by fb; they keep the
                    // usual 60% height.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);
                    gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // Eyes keep their glyph size here as well; only the preset fractions move them
                // lower.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width ,sfSize.Height * _sfRightEyePosition.Height);
                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                g.Clear(Color.Transparent);
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                if (_cLeftEye == '\x84')
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The mouth is squeezed both ways, e.g. a 30 × 20 glyph lands 28.2 × 19.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height * _fMouthPosition, sSizeTmp.Width * fa, sSizeTmp.Height*fb);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // Glasses are squeezed neither by fa nor by fb in this layout.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                // The texture starts lower (16%) and is squeezed to 83% height to fit the shifted
                // head.
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.80f) / 2.0f, sfSize.Height * 0.16f, sSizeTmp.Width * 0.8f, sSizeTmp.Height*0.83f);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion

        #region CreateImageSmallEyespace
        /// <summary>
        /// SmallEyespace layout. Identical to Average apart from the brow spread; the eye spacing
        /// comes from InitPartsPosition.
        /// </summary>
        private void CreateImageSmallEyespace(SizeF sfSize, Graphics gb)
        {
            // Apart from the brow spread, every value here matches Average, including the 0.94
            // squeeze and the texture's 80% width.
            float fa = 0.94f; //调整宽
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                Graphics g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, 0.0f, sSize.Width * fa, sSize.Height);

                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Near;
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Far;
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //颈...
                fm.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f, sSizeTmp.Width * fa, sSizeTmp.Height);

                //脸廓...
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.90f, sSizeTmp.Width * fa, sSizeTmp.Height), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f, sSizeTmp.Height * 0.22f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f * fa) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f * fa, sSizeTmp.Height * 0.4f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);

                // The brow spread is 1.0×, so the halves are drawn no wider than the glyph,
                // matching the closer eyes.
                float fW = sSizeTmp.Width * 1.0f;
                // With fW equal to the glyph width, each half lands at its source width and only
                // the 60% height scales it; e.g. glyph 40 gives 20-wide halves at 69.5..89.5 and
                // 90.5..110.5.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // With the swapped fractions at 176 the right eye ends at 89.76 while the centred
                // left eye starts at 86.24 + 2.5 = 88.74, so the two eye bitmaps overlap by about
                // a pixel.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width, sfSize.Height * _sfRightEyePosition.Height);

                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                g.Clear(Color.Transparent);
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                if (_cLeftEye == '\x84')
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height * _fMouthPosition, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.8f) / 2.0f, sfSize.Height * 0.08f, sSizeTmp.Width * 0.8f, sSizeTmp.Height);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion

        #region CreateImageLargeEyespace
        /// <summary>
        /// LargeEyespace layout. Identical to Average apart from the brow spread; the eye spacing
        /// comes from InitPartsPosition.
        /// </summary>
        private void CreateImageLargeEyespace(SizeF sfSize, Graphics gb)
        {
            // Like SmallEyespace, this layout differs from Average only in the brow spread; the
            // eye spacing comes entirely from the preset fractions.
            float fa = 0.94f; //调整宽
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            //-----------------------------------------------------
            Monitor.Enter(this);
            try
            {
                //画头发...
                Font f = new Font("SP Face 3", fBorder);
                Size sSize = gb.MeasureString(_cHair.ToString(), f).ToSize(), sTmpSize;
                Bitmap bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                Graphics g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHair == '\x84')
                {
                    char cTmp = '\x80';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHair.ToString(), f, _sbForeColor, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                }
                gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, 0.0f, sSize.Width * fa, sSize.Height);

                f = null;

                //画右耳...
                f = new Font("SP Face 2", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Near;
                sSize = gb.MeasureString(_cRightEarBackground.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                g = Graphics.FromImage(bmpTmp);
                g.SmoothingMode = SmoothingMode.None;
                g.Clear(Color.Transparent);
                g.DrawString(_cRightEarBackground.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                g.DrawString(_cRightEar.ToString(), f, _sbForeColor, 0.0f, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEarPosition.Width, sfSize.Height * _sfRightEarPosition.Height);

                //画左耳...
                f = new Font("SP Face 4", fBorder / 3.0f);
                fm.Alignment = StringAlignment.Far;
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cLeftEarBackground.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                g.DrawString(_cLeftEar.ToString(), f, _sbForeColor, sSize.Width, sSize.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEarPosition.Width - sSize.Width, sfSize.Height * _sfLeftEarPosition.Height);

                //颈...
                fm.Alignment = StringAlignment.Center;
                f = new Font("SP Face 1", fBorder * 0.88f);
                Size sSizeTmp;
                sSizeTmp = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNeck.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.88f, sSizeTmp.Width * fa, sSizeTmp.Height);

                //脸廓...
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    sSizeTmp = gb.MeasureString(cTmp.ToString(), f).ToSize();
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cHeadBackground.ToString(), f).ToSize();
                }
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                if (_cHead == '\xc3')
                {
                    char cTmp = '\x90';
                    g.DrawString(cTmp.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    cTmp = '\xCF';
                    g.DrawString(cTmp.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                else
                {
                    g.DrawString(_cHeadBackground.ToString(), f, Brushes.White, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                    g.DrawString(_cHead.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                float fHeight = sfSize.Height - sSizeTmp.Height * 0.90f;
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height - sSizeTmp.Height * 0.90f, sSizeTmp.Width * fa, sSizeTmp.Height), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //鼻...
                sSizeTmp = gb.MeasureString(_cNose.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cNose.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.22f) / 2.0f, sfSize.Height * _fNosePosition, sSizeTmp.Width * 0.22f, sSizeTmp.Height * 0.22f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //胡须...
                sSizeTmp = gb.MeasureString(_cMustache.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMustache.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSizeTmp.Width * 0.4f * fa) / 2.0f, sfSize.Height * _fMustachePosition, sSizeTmp.Width * 0.4f * fa, sSizeTmp.Height * 0.4f), new RectangleF(0, 0, sSizeTmp.Width, sSizeTmp.Height), GraphicsUnit.Pixel);

                //刘海...
                f = new Font("SP Face 3", fBorder * 0.43f);
                sSizeTmp = gb.MeasureString(_cBang.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBang.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, fHeight, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眉毛...
                f = new Font("SP Face 2", fBorder * 0.20f);
                sSizeTmp = gb.MeasureString(_cBrow.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cBrow.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);

                // The brow spread is 1.3× the glyph width, the widest of all layouts, matching the
                // wider eye spacing.
                float fW = sSizeTmp.Width * 1.3f;
                // E.g. glyph 40 gives fW 52: halves 26 wide, each stretched from a 20-wide source
                // half, at 63.5..89.5 and 90.5..116.5.
                gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(0, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);
                gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * _fBrowPosition, fW / 2.0f, sSizeTmp.Height * 0.6f), new RectangleF(sSizeTmp.Width / 2.0f, 0, sSizeTmp.Width / 2.0f, sSizeTmp.Height), GraphicsUnit.Pixel);

                //右眼...
                f = new Font("SP Face 2", fBorder * 0.11f);
                if (_cRightEye == '\x84')
                {
                    sSizeTmp = gb.MeasureString(((char)128).ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    sSizeTmp = gb.MeasureString(_cRightEye.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(_cRightEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                // E.g. at 176 with a 20-wide bitmap the right eye spans 62.72 to 82.72 and the
                // centred left eye starts at 93.28 + 2.5 = 95.78.
                gb.DrawImage(bmpTmp, sfSize.Width * _sfRightEyePosition.Width - sSizeTmp.Width, sfSize.Height * _sfRightEyePosition.Height);

                //左眼...
                f = new Font("SP Face 4", fBorder * 0.11f);
                g.Clear(Color.Transparent);
                if (_cLeftEye == '\x84')
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, Point.Empty);
                }
                else
                {
                    g.DrawString(_cLeftEye.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                }
                if (_cLeftEye == '\x84')
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 1.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }
                else
                {
                    gb.DrawImage(bmpTmp, sfSize.Width * _sfLeftEyePosition.Width + 2.5f, sfSize.Height * _sfLeftEyePosition.Height);
                }

                //嘴...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cMouth.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cMouth.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * fa) / 2.0f, sfSize.Height * _fMouthPosition, sSizeTmp.Width * fa, sSizeTmp.Height);

                //眼镜...
                f = new Font("SP Face 2", fBorder * 0.2f);
                sSizeTmp = gb.MeasureString(_cGlasses.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cGlasses.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 1.8f) / 2.0f, sfSize.Height * _fGlassesPosition, sSizeTmp.Width * 1.8f, sSizeTmp.Height);

                //其他...
                f = new Font("SP Face 4", fBorder * 0.12f);
                sSizeTmp = gb.MeasureString(_cOther.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cOther.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, sfSize.Width * _sfOtherPosition.Width, sfSize.Height * _sfOtherPosition.Height);

                //纹理...
                f = new Font("SP Face 1", fBorder * 1f);
                sSizeTmp = gb.MeasureString(_cRugae.ToString(), f).ToSize();
                bmpTmp = new Bitmap(sSizeTmp.Width, sSizeTmp.Height);
                g = Graphics.FromImage(bmpTmp);
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.None;
                g.DrawString(_cRugae.ToString(), f, _sbForeColor, sSizeTmp.Width / 2.0f, sSizeTmp.Height / 2.0f, fm);
                gb.DrawImage(bmpTmp, (sfSize.Width - sSizeTmp.Width * 0.8f) / 2.0f, sfSize.Height * 0.08f, sSizeTmp.Width * 0.8f, sSizeTmp.Height);
            }
            finally { Monitor.Exit(this); }
        }
        #endregion
        #endregion

        #region Draw...
        /// <summary>
        /// Paints the cached bitmap stretched to Location/Size. Rect is not used.
        /// </summary>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            // The caller's smoothing mode is saved and put back after the paste.
            SmoothingMode sm = g.SmoothingMode;
            // Smoothing is switched off only for the paste of the cached bitmap.
            g.SmoothingMode = SmoothingMode.None;
            // Builds the cache on first draw, including after deserialization.
            if (_bmpTmp == null)
            {
                Refresh();
            }
            // The cache is square, so a non-square Size stretches it; e.g. 120 × 80 shrinks a 176
            // × 176 cache to about 0.68 of its width and 0.45 of its height.
            g.DrawImage(_bmpTmp, new RectangleF(_pfLocation, _sfSize));
            g.SmoothingMode = sm;

            // Handles are drawn outside the image, which is why GetRgn inflates by 8 when
            // selected.
            if (IsSelected)
            {
                // Handles are painted after the caller's smoothing mode is put back, so they use
                // that setting.
                ShowSelectedPoint(g);
            }
        }

        /// <summary>
        /// Draws a black preview at the fixed size 176, the same size GetFeaturesRectangle's
        /// coordinates assume.
        /// </summary>
        public void DrawPreview(Graphics g)
        {
            //画图像...
            Monitor.Enter(this);
            try
            {
                // Smoothing is set on the caller's Graphics, which CreateImage also uses for every
                // MeasureString call.
                g.SmoothingMode = SmoothingMode.None;
                // The brush is swapped to black for the preview, then rebuilt from ForeColor. The
                // lock keeps a concurrent render from seeing the black brush.
                _sbForeColor = new SolidBrush(Color.Black);
                // The preview is drawn straight into g at 176 × 176 and does not touch _bmpTmp, so
                // Draw keeps showing the cached colours.
                CreateImage(new SizeF(176.0f, 176.0f), g);
                // The brush is rebuilt from _foreColor, so after a preview this object no longer
                // shares its brush with any copy made from it.
                _sbForeColor = new SolidBrush(_foreColor);
            }
            finally { Monitor.Exit(this); }
        }

        /// <summary>
        /// Draws one part, named by one of the GetFeaturesNames strings, in black at fixed
        /// positions that match the Average/Wide defaults, not this instance's positions. With
        /// bBoth, ears and eyes are also drawn as a mirrored pair. An unknown name draws nothing.
        /// </summary>
        public void DrawSinglePart(Graphics gb, SizeF sfSize, string strPartName, char cPartData, bool bBoth)
        {
            // The squeeze and base size follow the Average layout, so a single part lines up with
            // an Average-style render of the same area.
            float fa = 0.94f; //调整宽
            float fBorder = Math.Max(sfSize.Width, sfSize.Height) * 3 / 4;
            // cTemp holds whichever derived or substitute glyph a case needs; cases that need none
            // leave it at its initial value.
            char cTemp = '\0';
            StringFormat fm = new StringFormat();
            fm.Alignment = StringAlignment.Center;
            fm.LineAlignment = StringAlignment.Center;

            // Every case that draws replaces this font; an unmatched name returns with nothing
            // drawn.
            Font f = new Font("SP Face 3", fBorder);
            Size sSize = new Size(0, 0), sSizeTmp;
            Bitmap bmpTmp = null;
            Graphics g = null;
            // The switch compares the exact strings that GetFeaturesNames returns; any other text
            // matches no case.
            switch (strPartName)
            {
                #region 画脸廓
                case "头部形状":
                    // The head uses the same 88% head font as the layouts.
                    f = new Font("SP Face 1", fBorder * 0.88f); ;
                    // The same minus-63 background rule as the Head setter; the special head code
                    // uses the fixed background glyph instead.
                    cTemp = (char)((int)cPartData - 63);
                    // For the special head code the computed background is discarded in favour of
                    // the fixed background glyph; the outline drawn below is cPartData itself.
                    if (cPartData == '\xC3')
                    {
                        cTemp = '\x90';
                    }
                    // The box is measured from the background glyph, as in the layouts.
                    sSize = gb.MeasureString(cTemp.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cTemp.ToString(), f, Brushes.White, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // Fill first, outline over it; the outline uses a black brush, not the
                    // instance's ForeColor.
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);

                    // Placement matches the Average head: centred, 94% wide, its top 90% of its
                    // height above the bottom edge.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSize.Width * fa) / 2.0f, sfSize.Height - sSize.Height * 0.90f, sSize.Width * fa, sSize.Height), new RectangleF(0, 0, sSize.Width, sSize.Height), GraphicsUnit.Pixel);
                    break;
                #endregion

                #region 画头发...
                case "头发":
                    f = new Font("SP Face 3", fBorder);
                    // The box is measured from cPartData even when the substitute glyph is what
                    // gets drawn.
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    if (cPartData == '\x84')
                    {
                        cTemp = '\x80';
                        g.DrawString(cTemp.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    }
                    else
                    {
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    }
                    // The extra 0.5 px shifts the hair half a pixel right of where the Average
                    // layout puts it.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f + 0.5f, 0.0f, sSize.Width * fa, sSize.Height);
                    // Except for this hair code, a default neck and head are drawn under the hair
                    // for context.
                    if (cPartData != '\xEE')
                    {
                        //颈...
                        f = new Font("SP Face 1", fBorder * 0.88f);
                        // The neck glyph comes from this instance's Neck, while the head pair
                        // below uses fixed codes.
                        sSize = gb.MeasureString(_cNeck.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(_cNeck.ToString(), f, Brushes.White, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                        gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, sfSize.Height - sSize.Height * 0.88f, sSize.Width * fa, sSize.Height);

                        //脸廓...
                        cTemp = '\x80';
                        // The head box is measured with the 88% font before f is swapped to 85%
                        // for the fill.
                        sSize = gb.MeasureString(cTemp.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        // The head's white fill uses a slightly smaller font (0.85) than its
                        // outline (0.88).
                        f = new Font("SP Face 1", fBorder * 0.85f);
                        g.DrawString(cTemp.ToString(), f, Brushes.White, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                        // The outline code is fixed too and is drawn back at 88% over the smaller
                        // fill.
                        cTemp = '\xBF';
                        f = new Font("SP Face 1", fBorder * 0.88f);
                        g.DrawString(cTemp.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                        // Pasted like the Average head, with the 0.94 squeeze.
                        gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSize.Width * fa) / 2.0f, sfSize.Height - sSize.Height * 0.90f, sSize.Width * fa, sSize.Height), new RectangleF(0, 0, sSize.Width, sSize.Height), GraphicsUnit.Pixel);
                    }
                    break;
                #endregion

                #region 画前刘海...
                case "前刘海":
                    f = new Font("SP Face 3", fBorder * 0.43f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    // E.g. bangs 76 px tall start 7.6 px from the top, whatever the area height.
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // Unlike the full portrait, the bangs' top is 10% of their own height, not
                    // tied to a head.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, sSize.Height * 0.10f, sSize.Width * fa, sSize.Height);
                    break;
                #endregion

                #region 画眉毛...
                case "眉毛":
                    f = new Font("SP Face 2", fBorder * 0.2f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    // The glyph is split and spread exactly as in the Average layout's brow step.
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);

                    //画左眉毛位置...
                    float fW;
                    // E.g. glyph 40 gives fW 48: halves 24 wide, the left from 65.5 and the right
                    // from 90.5 at 176.
                    fW = sSize.Width * 1.2f;
                    // The same split-brow drawing as the Average layout, with the position fixed
                    // at 0.38.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - fW) / 2.0f + 1.5f, sfSize.Height * 0.38f, fW / 2.0f, sSize.Height * 0.6f), new RectangleF(0, 0, sSize.Width / 2.0f, sSize.Height), GraphicsUnit.Pixel);
                    //画右眉毛位置...
                    gb.DrawImage(bmpTmp, new RectangleF(sfSize.Width / 2.0f + 2.5f, sfSize.Height * 0.38f, fW / 2.0f, sSize.Height * 0.6f), new RectangleF(sSize.Width / 2.0f, 0, sSize.Width / 2.0f, sSize.Height), GraphicsUnit.Pixel);
                    break;
                #endregion

                #region 画右眼...
                case "右眼":
                    f = new Font("SP Face 2", fBorder * 0.11f);
                    if (cPartData == '\x84')
                    {
                        sSize = gb.MeasureString(((char)128).ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        // Drawn from the corner as in the layouts, inside the box measured from
                        // code 128.
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                    }
                    else
                    {
                        sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    }
                    // The right eye is anchored by its right edge at 0.49, as in the full
                    // portrait.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.49f - sSize.Width, sfSize.Height * 0.46f);
                    if (bBoth)
                    {
                        // With bBoth, the mirrored eye reuses the same bitmap and box and is drawn
                        // in the other font.
                        f = new Font("SP Face 4", fBorder * 0.11f);
                        // The bitmap and box are those of the first eye, cleared, so the mirrored
                        // glyph must fit them.
                        g.Clear(Color.Transparent);
                        if (cPartData == '\x84')
                        {
                            g.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                            // E.g. at 176 the corner-drawn mirror lands at 176 × 0.51 + 1.5 =
                            // 91.26 and the centred one at 92.26.
                            gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 1.5f, sfSize.Height * 0.46f);
                        }
                        else
                        {
                            g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                            gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 2.5f, sfSize.Height * 0.46f);
                        }
                    }
                    break;
                #endregion

                #region 画左眼...
                case "左眼":
                    // The left-eye case draws its primary eye in the font the layouts use for the
                    // left eye, at the fixed 0.51 fraction.
                    f = new Font("SP Face 4", fBorder * 0.11f);
                    if (cPartData == '\x84')
                    {
                        sSize = gb.MeasureString(((char)128).ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 1.5f, sfSize.Height * 0.46f);
                    }
                    else
                    {
                        sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                        bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                        g = Graphics.FromImage(bmpTmp);
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.51f + 2.5f, sfSize.Height * 0.46f);
                    }
                    if (bBoth)
                    {
                        // The mirrored right eye uses the right-eye font inside the box measured
                        // for the left eye.
                        f = new Font("SP Face 2", fBorder * 0.11f);
                        g.Clear(Color.Transparent);
                        if (cPartData == '\x84')
                        {
                            g.DrawString(cPartData.ToString(), f, Brushes.Black, Point.Empty);
                        }
                        else
                        {
                            g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                        }
                        // Anchored by its right edge at 0.49, as the right eye is in every layout.
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.49f - sSize.Width, sfSize.Height * 0.46f);
                    }
                    break;
                #endregion

                #region 画右耳...
                // Unlike the ear setters, this case applies the 14-code offset to every code, not
                // only to 241..254.
                case "右耳":
                    // The background glyph is 14 codes below the ear glyph.
                    cTemp = (char)((int)cPartData - 14);
                    f = new Font("SP Face 2", fBorder / 3.0f);
                    fm.Alignment = StringAlignment.Near;
                    sSize = gb.MeasureString(cTemp.ToString(), f).ToSize();

                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.SmoothingMode = SmoothingMode.None;
                    g.Clear(Color.Transparent);
                    g.DrawString(cTemp.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, 0.0f, sSize.Height / 2.0f, fm);

                    // The ear's corner is fixed at (0.05, 0.50), e.g. (8.8, 88) at 176.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.05f, sfSize.Height * 0.50f);
                    if (bBoth)
                    {
                        // The same background value is computed again before the mirrored ear is
                        // drawn.
                        cTemp = (char)((int)cPartData - 14);
                        f = new Font("SP Face 4", fBorder / 3.0f);
                        fm.Alignment = StringAlignment.Far;
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(cTemp.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width, sSize.Height / 2.0f, fm);
                        // The mirrored ear is anchored by its right edge at 0.95.
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.95f - sSize.Width, sfSize.Height * 0.50f);
                    }
                    break;
                #endregion
                
                #region 画左耳...
                case "左耳":
                    // The left-ear case mirrors the right-ear case: far-aligned in the left-ear
                    // font first, then the near-aligned copy in the right-ear font.
                    cTemp = (char)((int)cPartData - 14);
                    f = new Font("SP Face 4", fBorder / 3.0f);
                    fm.Alignment = StringAlignment.Far;
                    sSize = gb.MeasureString(cTemp.ToString(), f).ToSize();

                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cTemp.ToString(), f, Brushes.White, sSize.Width, sSize.Height / 2.0f, fm);
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width, sSize.Height / 2.0f, fm);

                    // E.g. a 30-wide box at 176 puts the ear's left edge at 176 × 0.95 − 30 =
                    // 137.2.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.95f - sSize.Width, sfSize.Height * 0.50f);
                    if (bBoth)
                    {
                        cTemp = (char)((int)cPartData - 14);

                        f = new Font("SP Face 2", fBorder / 3.0f);
                        fm.Alignment = StringAlignment.Near;
                        g.Clear(Color.Transparent);
                        g.SmoothingMode = SmoothingMode.None;
                        g.DrawString(cTemp.ToString(), f, Brushes.White, 0.0f, sSize.Height / 2.0f, fm);
                        g.DrawString(cPartData.ToString(), f, Brushes.Black, 0.0f, sSize.Height / 2.0f, fm);
                        // The mirrored right ear lands at the right ear's fixed corner.
                        gb.DrawImage(bmpTmp, sfSize.Width * 0.05f, sfSize.Height * 0.50f);
                    }

                    break;
                #endregion

                #region 画鼻...
                case "鼻":
                    // Nose and mustache use the head font, as in the layouts, and shrink when
                    // pasted.
                    f = new Font("SP Face 1", fBorder * 0.88f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);

                    // Nose and mustache use the head font shrunk on paste, as in the full
                    // portrait.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSize.Width * 0.22f) / 2.0f, sfSize.Height * 0.50f, sSize.Width * 0.22f, sSize.Height * 0.22f), new RectangleF(0, 0, sSize.Width, sSize.Height), GraphicsUnit.Pixel);
                    break;
                #endregion

                #region 画嘴...
                case "嘴":
                    f = new Font("SP Face 4", fBorder * 0.12f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // The mouth sits at the fixed 0.75 fraction, squeezed to 94% width.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * fa) / 2.0f, sfSize.Height * 0.75f, sSize.Width * fa, sSize.Height);
                    break;
                #endregion

                #region 画胡须...
                case "胡须":
                    f = new Font("SP Face 1", fBorder * 0.88f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // The mustache sits at the fixed 0.66 fraction and is scaled by 0.4 × 0.94.
                    gb.DrawImage(bmpTmp, new RectangleF((sfSize.Width - sSize.Width * 0.4f * fa) / 2.0f, sfSize.Height * 0.66f, sSize.Width * 0.4f * fa, sSize.Height * 0.4f), new RectangleF(0, 0, sSize.Width, sSize.Height), GraphicsUnit.Pixel);
                    break;
                #endregion

                #region 画眼镜...
                case "眼镜":
                    f = new Font("SP Face 2", fBorder * 0.2f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // Glasses sit at the fixed 0.44 fraction, stretched to 1.8 times the glyph
                    // width.
                    gb.DrawImage(bmpTmp, (sfSize.Width - sSize.Width * 1.8f) / 2.0f, sfSize.Height * 0.44f, sSize.Width * 1.8f, sSize.Height);
                    break;
                #endregion

                #region 画其他...
                case "其他":
                    f = new Font("SP Face 4", fBorder * 0.12f);
                    sSize = gb.MeasureString(cPartData.ToString(), f).ToSize();
                    bmpTmp = new Bitmap(sSize.Width, sSize.Height);
                    g = Graphics.FromImage(bmpTmp);
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.None;
                    g.DrawString(cPartData.ToString(), f, Brushes.Black, sSize.Width / 2.0f, sSize.Height / 2.0f, fm);
                    // Other's corner is fixed at (0.60, 0.60), the field default, e.g. (105.6,
                    // 105.6) at 176.
                    gb.DrawImage(bmpTmp, sfSize.Width * 0.60f, sfSize.Height * 0.60f);
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Part names in the same order as the rectangles from GetFeaturesRectangle; index i of one
        /// list matches index i of the other. These strings are also the keys DrawSinglePart
        /// switches on.
        /// </summary>
        public List<string> GetFeaturesNames()
        {
            // A new list is built on every call, so a caller may change it without affecting later
            // calls.
            List<string> lsFeatures = new List<string>();
            // Small parts come first and the bangs, head and hair last; tested in index order
            // against the rectangles, a point reaches the enclosed parts before the large boxes
            // around them.
            lsFeatures.Add("其他");
            lsFeatures.Add("右眼");
            lsFeatures.Add("左眼");
            lsFeatures.Add("鼻");
            lsFeatures.Add("眉毛");
            lsFeatures.Add("眼镜");
            lsFeatures.Add("右耳");
            lsFeatures.Add("左耳");
            lsFeatures.Add("嘴");
            lsFeatures.Add("胡须");
            lsFeatures.Add("前刘海");
            lsFeatures.Add("头部形状");
            lsFeatures.Add("头发");
            return lsFeatures;
        }
        /// <summary>
        /// Per-part areas in 176×176 preview coordinates, in GetFeaturesNames order. They follow
        /// the current position fractions but not Size.
        /// </summary>
        public List<RectangleF> GetFeaturesRectangle()
        {
            // Every style's list has the same 13 entries in the same order; only some left edges,
            // widths and heights differ.
            switch (_psStyle)
            {
                //a standard,average
                case PortraitStyle.Average:
                    return GetFeaturesRectangleAverage();
                    //b narrow
                case PortraitStyle.Narrow:
                    return GetFeaturesRectangleNarrow();
                    //c wide
                case PortraitStyle.Wide:
                    return GetFeaturesRectangleWide();
                    //d child
                case PortraitStyle.Child:
                    return GetFeaturesRectangleChild();
                    //e small_eyespace
                case PortraitStyle.SmallEyespace:
                    return GetFeaturesRectangleSmallEyespace();
                    //f large_eyespace
                case PortraitStyle.LargeEyespace:
                    return GetFeaturesRectangleLargeEyespace();
                default:
                    // An unlisted style gets the Average boxes, matching CreateImage's fallback.
                    return GetFeaturesRectangleAverage();
            }
        }

        /// <summary>
        /// Fixed-size boxes placed from the position fractions at 176. E.g. right eye: x = 176 ×
        /// 0.49 − 39 ≈ 47.2, y = 176 × 0.46 ≈ 80.96, size 35×19.
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleAverage()
        {
            // Box sizes are fixed; only the small parts follow the fractions. E.g. with the
            // Average preset at 176: Other at (113.12, 105.6), right ear at (26.32, 88), left ear
            // at (129.68, 88), nose top at 88.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他

            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(68, 176 * _fNosePosition, 40, 34));
            //眉毛...
            lsFeatures.Add(new RectangleF(38, 176 * _fBrowPosition, 100, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(64, 176 * _fMouthPosition, 47, 20));
            //胡须...
            lsFeatures.Add(new RectangleF(50, 176 * _fMustachePosition, 76, 59));
            //前刘海...
            lsFeatures.Add(new RectangleF(36, 19, 104, 76));
            //脸廓...
            lsFeatures.Add(new RectangleF(36, 19, 104, 145));
            //头发...
            lsFeatures.Add(new RectangleF(7, 1, 162, 173));
            #endregion

            // Boxes with a fixed left edge, such as the nose at 68 with width 40 or the hair at 7
            // with width 162, are centred on or within half a pixel of 88, half of 176.
            return lsFeatures;
        }

        /// <summary>
        /// Narrow variant: the nose, brow, mouth, mustache, bangs, head and hair boxes are
        /// narrower.
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleNarrow()
        {
            // Narrow's fixed boxes are narrower but still centred near 88: nose 70..105, brow
            // 40..136, hair 13..163.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他
            
            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(70, 176 * _fNosePosition, 35, 34));
            //眉毛...
            lsFeatures.Add(new RectangleF(40, 176 * _fBrowPosition, 96, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(66, 176 * _fMouthPosition, 44, 20));
            //胡须...
            lsFeatures.Add(new RectangleF(52, 176 * _fMustachePosition, 72, 59));
            //前刘海...
            lsFeatures.Add(new RectangleF(38, 19, 99, 76));
            //脸廓...
            lsFeatures.Add(new RectangleF(38, 19, 99, 145));
            //头发...
            lsFeatures.Add(new RectangleF(13, 1, 150, 173));
            #endregion

            // Other and the ears follow the Narrow preset, e.g. the right ear box starts at 176 ×
            // 0.09 + 14 = 29.84.
            return lsFeatures;
        }

        /// <summary>
        /// Wide variant: the mouth, mustache, bangs, head and hair boxes are wider.
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleWide()
        {
            // Wide widens the mouth, mustache, bangs, head and hair boxes, e.g. hair 3..173 and
            // head 32..144, all still centred on 88.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他
            
            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(68, 176 * _fNosePosition, 40, 34));
            //眉毛...
            lsFeatures.Add(new RectangleF(38, 176 * _fBrowPosition, 100, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(63, 176 * _fMouthPosition, 50, 20));
            //胡须...
            lsFeatures.Add(new RectangleF(47, 176 * _fMustachePosition, 82, 59));
            //前刘海...
            lsFeatures.Add(new RectangleF(32, 19, 112, 76));
            //脸廓...
            lsFeatures.Add(new RectangleF(32, 19, 112, 145));
            //头发...
            lsFeatures.Add(new RectangleF(3, 1, 170, 173));
            #endregion

            // With the Wide preset the right ear box starts at 176 × 0.05 + 14 = 22.8 and Other at
            // 176 × 0.64 + 4 = 116.64.
            return lsFeatures;
        }

        /// <summary>
        /// Child variant: bangs, head and hair start lower (26 and 8) to follow the shifted head.
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleChild()
        {
            // The bangs, head and hair boxes start 7 px lower than Average's (26 against 19, 8
            // against 1), the same 7 as fc in CreateImageChild; the nose box is 40 × 0.94 = 37.6
            // wide.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他
            
            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(69, 176 * _fNosePosition, 37.6f, 32.6f));
            //眉毛...
            lsFeatures.Add(new RectangleF(40, 176 * _fBrowPosition, 96, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(64, 176 * _fMouthPosition, 47, 19));
            //胡须...
            lsFeatures.Add(new RectangleF(50, 176 * _fMustachePosition, 76, 56));
            //前刘海...
            lsFeatures.Add(new RectangleF(36, 26, 104, 69));
            //脸廓...
            lsFeatures.Add(new RectangleF(36, 26, 104, 138));
            //头发...
            lsFeatures.Add(new RectangleF(7, 8, 162, 168));
            #endregion

            // With the Child preset the nose box starts at 176 × 0.53 = 93.28 and the brow box at
            // 176 × 0.40 = 70.4.
            return lsFeatures;
        }

        /// <summary>
        /// Small-eyespace variant: only the brow box is narrower (90).
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleSmallEyespace()
        {
            // The 90-wide brow box, 43..133, is centred on 88 like the others.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他

            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(68, 176 * _fNosePosition, 40, 34));
            //眉毛...
            lsFeatures.Add(new RectangleF(43, 176 * _fBrowPosition, 90, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(64, 176 * _fMouthPosition, 47, 20));
            //胡须...
            lsFeatures.Add(new RectangleF(50, 176 * _fMustachePosition, 76, 59));
            //前刘海...
            lsFeatures.Add(new RectangleF(36, 19, 104, 76));
            //脸廓...
            lsFeatures.Add(new RectangleF(36, 19, 104, 145));
            //头发...
            lsFeatures.Add(new RectangleF(7, 1, 162, 173));
            #endregion

            // With the swapped eye fractions the right-eye box starts at 176 × 0.51 − 39 = 50.76
            // and the left at 176 × 0.49 + 4 = 90.24.
            return lsFeatures;
        }

        /// <summary>
        /// Large-eyespace variant: same boxes as Average.
        /// </summary>
        private List<RectangleF> GetFeaturesRectangleLargeEyespace()
        {
            // The brow box stays 100 wide although this layout spreads the brows to 1.3 times the
            // glyph width.
            List<RectangleF> lsFeatures = new List<RectangleF>();
            //其他

            #region
            //其他...
            lsFeatures.Add(new RectangleF(176 * _sfOtherPosition.Width + 4, 176 * _sfOtherPosition.Height, 19, 20));
            //右眼...
            lsFeatures.Add(new RectangleF(176 * _sfRightEyePosition.Width - 39, 176 * _sfRightEyePosition.Height, 35, 19));
            //左眼...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEyePosition.Width + 4, 176 * _sfLeftEyePosition.Height, 35, 19));
            //鼻...
            lsFeatures.Add(new RectangleF(68, 176 * _fNosePosition, 40, 34));
            //眉毛...
            lsFeatures.Add(new RectangleF(38, 176 * _fBrowPosition, 100, 20));
            //眼镜...
            lsFeatures.Add(new RectangleF(36, 176 * _fGlassesPosition + 5, 104, 28));
            //右耳...
            lsFeatures.Add(new RectangleF(176 * _sfRightEarPosition.Width + 14, 176 * _sfRightEarPosition.Height, 20, 50));
            //左耳...
            lsFeatures.Add(new RectangleF(176 * _sfLeftEarPosition.Width - 34, 176 * _sfLeftEarPosition.Height, 20, 50));
            //嘴...
            lsFeatures.Add(new RectangleF(64, 176 * _fMouthPosition, 47, 20));
            //胡须...
            lsFeatures.Add(new RectangleF(50, 176 * _fMustachePosition, 76, 59));
            //前刘海...
            lsFeatures.Add(new RectangleF(36, 19, 104, 76));
            //脸廓...
            lsFeatures.Add(new RectangleF(36, 19, 104, 145));
            //头发...
            lsFeatures.Add(new RectangleF(7, 1, 162, 173));
            #endregion

            // E.g. the right-eye box starts at 176 × 0.47 − 39 = 43.72 and the left at 176 × 0.53
            // + 4 = 97.28.
            return lsFeatures;
        }
        #endregion

        /// <summary>
        /// Rebuilds the cached bitmap. Below a larger side of 160 it renders at 176 and Draw scales
        /// it down; otherwise it renders a square of the larger side. E.g. a size of 200×150 gives
        /// a 200×200 bitmap, stretched into 200×150 when drawn.
        /// </summary>
        public void Refresh()
        {
            // Only the larger side matters, because both branches build a square cache.
            float fMax = Math.Max(_sfSize.Width, _sfSize.Height);
            // E.g. 120 × 120 or 150 × 100 takes this branch; 160 × 40 does not.
            if (fMax < 160f)
            {
                // Small portraits get a 176 render, the size DrawPreview and GetFeaturesRectangle
                // use, and Draw scales it down.
                _bmpTmp = new Bitmap(176, 176);
                Graphics g = Graphics.FromImage(_bmpTmp);
                // The Graphics draws into the new bitmap; CreateImage's layout method holds the
                // instance lock for the whole render.
                CreateImage(new SizeF(176.0f, 176.0f), g);
            }
            else
            {
                // Rounds to the nearest pixel, e.g. 200.6 gives 201.
                int iSize = (int)(fMax+0.5f);
                // The bitmap is a square of the larger side, so the shorter side is squeezed when
                // Draw stretches the cache.
                _bmpTmp = new Bitmap(iSize, iSize);
                Graphics g = Graphics.FromImage(_bmpTmp);
                // The unrounded fMax is passed as the layout size, so positions come from the
                // exact size while the bitmap holds whole pixels.
                CreateImage(new SizeF(fMax, fMax), g);
            }
        }

        public override Region GetRgn()
        {
            // The region is built from the current fields on every call, so one taken before a
            // move or resize no longer matches afterwards.
            RectangleF rf = new RectangleF(_pfLocation, _sfSize);
            // When selected, the region reaches 8 px out to cover the handles, whose centers are 4
            // px outside with a 3 px radius. Otherwise it gives 1 px of slack.
            if (IsSelected)
            {
                rf.Inflate(8.0f, 8.0f);
            }
            else
            {
                rf.Inflate(1.0f, 1.0f);
            }
            // A new Region is returned on each call; PtInRgn and HitTest each build their own.
            Region rgn = new Region(rf);
            return rgn;
        }

        public override Rectangle GetBound()
        {
            // X, Y, width and height are rounded separately, e.g. location (10.4, 20.7) and size
            // (120.2, 99.8) give (10, 21, 120, 100).
            return Rectangle.Round(new RectangleF(_pfLocation, _sfSize));
        }

        /// <summary>
        /// Eight handles centered 4 px outside the corners and edge midpoints, each a 6 px circle.
        /// </summary>
        private void ShowSelectedPoint(Graphics g)
        {
            // Copies of size and location; the method only reads them.
            SizeF sf = _sfSize;
            PointF pt = _pfLocation;
            // fContrast scales both the 4 px offset and the 3 px radius; at 1.0 every handle is a
            // 6 × 6 circle.
            float fContrast = 1.0f;
            RectangleF rfTmp = RectangleF.Empty;

            // A one-pixel black pen outlines each white-filled handle.
            Pen p = new Pen(Brushes.Black, fContrast);

            //左上...
            pt = _pfLocation;
            // E.g. location (10, 10) puts the top-left handle's centre at (6, 6).
            pt.X -= fContrast * 4.0f;
            pt.Y -= fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            // Inflating a zero-size rectangle at pt by 3 gives a 6 × 6 box centred on pt, e.g. (3,
            // 3, 6, 6) for centre (6, 6).
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            // Filled white before the outline, so the handle hides whatever lies under it.
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //顶部...
            pt = _pfLocation;
            // The top handle's centre is at the horizontal middle, 4 px above the top edge.
            pt.X += sf.Width / 2.0f;
            pt.Y -= fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //右上...
            pt = _pfLocation;
            // Right-side handles sit 4 px beyond the right edge; e.g. location (10, 10) and width
            // 120 give x = 134.
            pt.X += sf.Width + fContrast * 4.0f;
            pt.Y -= fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //左边...
            pt = _pfLocation;
            // Left edge handle: 4 px left of the edge, at half the height.
            pt.X -= fContrast * 4.0f;
            pt.Y += sf.Height / 2.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //左下...
            pt = _pfLocation;
            pt.X -= fContrast * 4.0f;
            // Bottom handles sit 4 px below the bottom edge.
            pt.Y += sf.Height + fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //底部...
            pt = _pfLocation;
            pt.X += sf.Width / 2.0f;
            pt.Y += sf.Height + fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //右下...
            pt = _pfLocation;
            pt.X += sf.Width + fContrast * 4.0f;
            pt.Y += sf.Height + fContrast * 4.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);

            //右边...
            pt = _pfLocation;
            pt.X += sf.Width + fContrast * 4.0f;
            pt.Y += sf.Height / 2.0f;
            rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rfTmp.Inflate(fContrast * 3.0f, fContrast * 3.0f);
            g.FillEllipse(Brushes.White, rfTmp);
            g.DrawEllipse(p, rfTmp);
        }

        public override bool PtInRgn(Point point)
        {
            // Uses GetRgn, so a selected portrait reports hits up to 8 px outside its image and an
            // unselected one up to 1 px.
            return PointInRgn(GetRgn(), point);
        }

        /// <summary>
        /// Returns 0 for the body, 1 top-left, 2 top-right, 3 bottom-right, 4 bottom-left, 5 top, 6
        /// right, 7 bottom, 8 left, or −1 for none. DrawSizing and EndSize use the same codes.
        /// </summary>
        public override int HitTest(Point point)
        {
            // The inflated region is checked first, so a point outside the image and all handle
            // areas returns −1 without testing each handle.
            Region rgn = GetRgn();
            if (!PointInRgn(rgn, point))
            {
                return -1;
            }

            // The body is tested before the handles, so a point inside the image always moves it
            // even where a handle overlaps.
            rgn = new Region(new RectangleF(_pfLocation, _sfSize));
            if (PointInRgn(rgn, point))
            {
                return 0;
            }

            // Handles are hit-tested only while selected, in 8×8 boxes slightly larger than the
            // drawn 6 px circles.
            if (IsSelected)
            {
                // The same handle centres as ShowSelectedPoint are rebuilt here; moving a handle
                // in one method without the other would make hits miss the drawn circles.
                SizeF sf = _sfSize;
                PointF pt = _pfLocation;
                float fContrast = 1.0f;
                RectangleF rfTmp = RectangleF.Empty;

                //左上...
                pt = _pfLocation;
                pt.X -= fContrast * 4.0f;
                pt.Y -= fContrast * 4.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                // Inflating by 4 gives an 8 × 8 box; RectangleF.Contains includes the left and top
                // edges but excludes the right and bottom ones.
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 1;
                }

                //顶部...
                pt = _pfLocation;
                pt.X += sf.Width / 2.0f;
                // The top-edge box is centred 4.5 px above the edge, half a pixel higher than the
                // drawn handle.
                pt.Y -= fContrast * 4.5f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 5;
                }

                //右上...
                pt = _pfLocation;
                // E.g. location (10, 10) and width 120: the top-right box spans x 130..138 and y
                // 2..10.
                pt.X += sf.Width + fContrast * 4.0f;
                pt.Y -= fContrast * 4.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 2;
                }

                //左边...
                pt = _pfLocation;
                pt.X -= fContrast * 4.0f;
                pt.Y += sf.Height / 2.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 8;
                }

                //左下...
                pt = _pfLocation;
                pt.X -= fContrast * 4.0f;
                pt.Y += sf.Height + fContrast * 4.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 4;
                }

                //底部...
                pt = _pfLocation;
                pt.X += sf.Width / 2.0f;
                pt.Y += sf.Height + fContrast * 4.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 7;
                }

                //右下...
                pt = _pfLocation;
                pt.X += sf.Width + fContrast * 4.0f;
                pt.Y += sf.Height + fContrast * 4.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 3;
                }

                //右边...
                pt = _pfLocation;
                pt.X += sf.Width + fContrast * 4.0f;
                pt.Y += sf.Height / 2.0f;
                rfTmp = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rfTmp.Inflate(fContrast * 4.0f, fContrast * 4.0f);
                if (rfTmp.Contains(point))
                {
                    return 6;
                }
            }

            // E.g. an unselected portrait and a point 1 px outside its edge: inside GetRgn's 1 px
            // slack but not the body, and handles are not tested, so −1.
            return -1;
        }

        /// <summary>
        /// Draws the move outline offset by (cx, cy) in XOR-style mode, so drawing the same outline
        /// again erases it. Zoom is applied after the offset.
        /// </summary>
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // The outline starts from the stored bounds in unzoomed units.
            RectangleF rfTmp = new RectangleF(_pfLocation, _sfSize);
            // ptTopLeft and the drag delta are both added before zoom, so all three are in
            // unzoomed units.
            rfTmp.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            if (_fZoom != 1.0f)
            {
                // E.g. zoom 2 turns a rectangle at (30, 40) of 120 × 80 into one at (60, 80) of
                // 240 × 160.
                rfTmp.X = rfTmp.X * _fZoom;
                rfTmp.Y = rfTmp.Y * _fZoom;
                rfTmp.Width = rfTmp.Width * _fZoom;
                rfTmp.Height = rfTmp.Height * _fZoom;
            }

            // Corners go clockwise from top-left, so the four segments below trace the rectangle.
            PointF[] pf = new PointF[4];
            pf[0].X = rfTmp.Left;
            pf[0].Y = rfTmp.Top;
            pf[1].X = rfTmp.Right;
            pf[1].Y = rfTmp.Top;
            pf[2].X = rfTmp.Right;
            pf[2].Y = rfTmp.Bottom;
            pf[3].X = rfTmp.Left;
            pf[3].Y = rfTmp.Bottom;

            // While the HDC is held the Graphics must not be used for drawing; ReleaseHdc below
            // hands it back.
            IntPtr hdc = g.GetHdc();
            // A one-pixel dotted black pen; its handle is deleted after the DC is released.
            IntPtr hPen = WndAPI.CreatePen((int)WndAPI.PenStyles.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hPenOld = IntPtr.Zero;
            // NOTXOR drawing leaves the image untouched once a line is drawn twice at the same
            // place.
            int nmode = WndAPI.SetROP2(hdc, (int)WndAPI.Drawing2Modes.R2_NOTXORPEN);
            // Background mode 1 is GDI's TRANSPARENT, so the gaps of the dotted pen leave the
            // screen untouched.
            int nBkMode = WndAPI.SetBkMode(hdc, 1);
            hPenOld = WndAPI.SelectObject(hdc, hPen);
            // Coordinates are truncated to ints for GDI, e.g. 60.9 becomes 60.
            WndAPI.MoveToEx(hdc, (int)pf[0].X, (int)pf[0].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[1].X, (int)pf[1].Y);
            WndAPI.MoveToEx(hdc, (int)pf[1].X, (int)pf[1].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[2].X, (int)pf[2].Y);
            WndAPI.MoveToEx(hdc, (int)pf[2].X, (int)pf[2].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[3].X, (int)pf[3].Y);
            WndAPI.MoveToEx(hdc, (int)pf[3].X, (int)pf[3].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[0].X, (int)pf[0].Y);
            // When the flag is set the outline is drawn a second time at the same place; under
            // NOTXOR the two passes cancel, so that call leaves the screen as it was and clears
            // the flag.
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)pf[0].X, (int)pf[0].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[1].X, (int)pf[1].Y);
                WndAPI.MoveToEx(hdc, (int)pf[1].X, (int)pf[1].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[2].X, (int)pf[2].Y);
                WndAPI.MoveToEx(hdc, (int)pf[2].X, (int)pf[2].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[3].X, (int)pf[3].Y);
                WndAPI.MoveToEx(hdc, (int)pf[3].X, (int)pf[3].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[0].X, (int)pf[0].Y);
                _bFirstMove = false;
            }
            // ROP mode, background mode and the old pen are restored before the DC goes back to
            // GDI+. The pen is deleted only after it is deselected.
            WndAPI.SetROP2(hdc, nmode);
            WndAPI.SetBkMode(hdc, nBkMode);
            WndAPI.SelectObject(hdc, hPenOld);
            g.ReleaseHdc(hdc);

            WndAPI.DeleteObject(hPen);
            System.GC.Collect();
        }

        /// <summary>
        /// Moving only shifts the location; the cached bitmap stays valid. It rearms the first-move
        /// flag for the next drag.
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {
            // cx and cy are added unscaled, in the same unzoomed units that DrawDragging adds
            // before applying zoom.
            _pfLocation.X += cx;
            _pfLocation.Y += cy;

            _bFirstMove = true;
        }

        /// <summary>
        /// Previews resizing: only the edges belonging to the dragged handle move. Each dimension
        /// is then held at 32 or more, keeping the opposite edge fixed, the same limit EndSize
        /// applies.
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest)
        {
            // Unlike DrawDragging, the delta is not applied to the whole rectangle; the switch
            // below moves only the corners tied to the dragged handle.
            RectangleF rfTmp = new RectangleF(_pfLocation, _sfSize);
            // ptTopLeft is added before zoom, as in DrawDragging.
            rfTmp.Offset(ptTopLeft.X, ptTopLeft.Y);

            PointF[] pf = new PointF[4];
            pf[0].X = rfTmp.Left;
            pf[0].Y = rfTmp.Top;
            pf[1].X = rfTmp.Right;
            pf[1].Y = rfTmp.Top;
            pf[2].X = rfTmp.Right;
            pf[2].Y = rfTmp.Bottom;
            pf[3].X = rfTmp.Left;
            pf[3].Y = rfTmp.Bottom;

            // Codes are HitTest's; 0, −1 or any other value matches no case, and the unchanged
            // outline is drawn.
            switch (nHitTest)
            {
                // Top-left moves the left edge (pf[0], pf[3]) and the top edge (pf[0], pf[1]).
                case 1:
                    pf[0].X = rfTmp.Left + cx;
                    pf[0].Y = rfTmp.Top + cy;
                    pf[1].Y = rfTmp.Top + cy;
                    pf[3].X = rfTmp.Left + cx;
                    break;

                // Top-right moves the top edge and the right edge (pf[1], pf[2]).
                case 2:
                    pf[0].Y = rfTmp.Top + cy;
                    pf[1].X = rfTmp.Right + cx;
                    pf[1].Y = rfTmp.Top + cy;
                    pf[2].X = rfTmp.Right + cx;
                    break;

                // Bottom-right moves the right edge and the bottom edge (pf[2], pf[3]).
                case 3:
                    pf[1].X = rfTmp.Right + cx;
                    pf[2].X = rfTmp.Right + cx;
                    pf[2].Y = rfTmp.Bottom + cy;
                    pf[3].Y = rfTmp.Bottom + cy;
                    break;

                // Bottom-left moves the left edge and the bottom edge.
                case 4:
                    pf[0].X = rfTmp.Left + cx;
                    pf[3].X = rfTmp.Left + cx;
                    pf[3].Y = rfTmp.Bottom + cy;
                    pf[2].Y = rfTmp.Bottom + cy;
                    break;

                // Top handle: only the top edge moves.
                case 5:
                    pf[0].Y = rfTmp.Top + cy;
                    pf[1].Y = rfTmp.Top + cy;
                    break;

                // Right handle: only the right edge moves.
                case 6:
                    pf[1].X = rfTmp.Right + cx;
                    pf[2].X = rfTmp.Right + cx;
                    break;

                // Bottom handle: only the bottom edge moves.
                case 7:
                    pf[2].Y = rfTmp.Bottom + cy;
                    pf[3].Y = rfTmp.Bottom + cy;
                    break;

                // Left handle: only the left edge moves.
                case 8:
                    pf[0].X = rfTmp.Left + cx;
                    pf[3].X = rfTmp.Left + cx;
                    break;
            }

            // Too narrow: a left-side handle moves the left edge back to right − 32; a right-side
            // handle moves the right edge to left + 32.
            if (pf[1].X - pf[0].X < 32.0f || pf[2].X - pf[3].X < 32.0f)
            {
                // E.g. left 10, right 130 and cx 110 on the left handle give a 10 px width, so the
                // left edge goes back to 130 − 32 = 98.
                if (nHitTest == 1 || nHitTest == 4 || nHitTest == 8)
                {
                    pf[0].X = pf[1].X - 32.0f;
                    pf[3].X = pf[2].X - 32.0f;
                }
                else if (nHitTest == 2 || nHitTest == 3 || nHitTest == 6)
                {
                    pf[1].X = pf[0].X + 32.0f;
                    pf[2].X = pf[3].X + 32.0f;
                }
            }
            // Too short: a top handle moves the top to bottom − 32; a bottom handle moves the
            // bottom to top + 32.
            if (pf[3].Y - pf[0].Y < 32.0f || pf[2].Y - pf[1].Y < 32.0f)
            {
                // E.g. top 10, bottom 90 and cy 70 on the top handle give 10 px, so the top goes
                // to 90 − 32 = 58.
                if (nHitTest == 1 || nHitTest == 2 || nHitTest == 5)
                {
                    pf[0].Y = pf[3].Y - 32.0f;
                    pf[1].Y = pf[2].Y - 32.0f;
                }
                else if (nHitTest == 3 || nHitTest == 4 || nHitTest == 7)
                {
                    pf[3].Y = pf[0].Y + 32.0f;
                    pf[2].Y = pf[1].Y + 32.0f;
                }
            }

            // Zoom is applied after clamping, so the 32 minimum is in unzoomed units.
            for (int i = 0; i < pf.Length; i++)
            {
                // Each corner is scaled by _fZoom, e.g. 98 at zoom 1.5 becomes 147.
                pf[i].X = pf[i].X * _fZoom;
                pf[i].Y = pf[i].Y * _fZoom;
            }

            // The outline is drawn with the same NOTXOR dotted pen and first-call double pass as
            // DrawDragging.
            IntPtr hdc = g.GetHdc();
            IntPtr hPen = WndAPI.CreatePen((int)WndAPI.PenStyles.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hPenOld = IntPtr.Zero;

            int nmode = WndAPI.SetROP2(hdc, (int)WndAPI.Drawing2Modes.R2_NOTXORPEN);
            int nBkMode = WndAPI.SetBkMode(hdc, 1);
            hPenOld = WndAPI.SelectObject(hdc, hPen);
            WndAPI.MoveToEx(hdc, (int)pf[0].X, (int)pf[0].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[1].X, (int)pf[1].Y);
            WndAPI.MoveToEx(hdc, (int)pf[1].X, (int)pf[1].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[2].X, (int)pf[2].Y);
            WndAPI.MoveToEx(hdc, (int)pf[2].X, (int)pf[2].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[3].X, (int)pf[3].Y);
            WndAPI.MoveToEx(hdc, (int)pf[3].X, (int)pf[3].Y, 0);
            WndAPI.LineTo(hdc, (int)pf[0].X, (int)pf[0].Y);
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hdc, (int)pf[0].X, (int)pf[0].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[1].X, (int)pf[1].Y);
                WndAPI.MoveToEx(hdc, (int)pf[1].X, (int)pf[1].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[2].X, (int)pf[2].Y);
                WndAPI.MoveToEx(hdc, (int)pf[2].X, (int)pf[2].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[3].X, (int)pf[3].Y);
                WndAPI.MoveToEx(hdc, (int)pf[3].X, (int)pf[3].Y, 0);
                WndAPI.LineTo(hdc, (int)pf[0].X, (int)pf[0].Y);
                _bFirstMove = false;
            }
            WndAPI.SetROP2(hdc, nmode);
            WndAPI.SetBkMode(hdc, nBkMode);
            WndAPI.SelectObject(hdc, hPenOld);
            g.ReleaseHdc(hdc);

            WndAPI.DeleteObject(hPen);
            System.GC.Collect();
        }

        /// <summary>
        /// Applies the resize. For left/top handles the location moves by the delta and the size
        /// shrinks by it, keeping the opposite edge fixed. Each dimension is clamped at 32. E.g.
        /// width 100 dragged left-edge by cx 90: 90 &gt; 68, so X moves by 68 and the width becomes
        /// 32.
        /// </summary>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            // Codes are HitTest's; for 0 or an unknown code no case runs and the size stays, but
            // Refresh still rebuilds the cache. Fields are written directly, so the Size setter
            // and its Refresh do not run as well.
            switch (nHitTest)
            {
                case 1:
                    // Left-edge rule: positive cx narrows and negative cx widens, e.g. width 100
                    // and cx −20 give X − 20 and width 120.
                    if (cx <= _sfSize.Width - 32.0f)
                    {
                        _pfLocation.X += cx;
                        _sfSize.Width -= cx;
                    }
                    else
                    {
                        _pfLocation.X += _sfSize.Width - 32.0f;
                        _sfSize.Width = 32.0f;
                    }
                    // The top edge follows the same rule, e.g. height 80 and cy 60: 60 > 48, so Y
                    // moves 48 and the height becomes 32.
                    if (cy <= _sfSize.Height - 32.0f)
                    {
                        _pfLocation.Y += cy;
                        _sfSize.Height -= cy;
                    }
                    else
                    {
                        _pfLocation.Y += _sfSize.Height - 32.0f;
                        _sfSize.Height = 32.0f;
                    }
                    break;

                case 2:
                    // Right/bottom handles change only the size; the location stays.
                    if (_sfSize.Width + cx >= 32.0f)
                    {
                        _sfSize.Width += cx;
                    }
                    else
                    {
                        // E.g. width 100 and cx −80 would leave 20, so the width becomes 32 and X
                        // stays.
                        _sfSize.Width = 32.0f;
                    }
                    if (cy <= _sfSize.Height - 32.0f)
                    {
                        _pfLocation.Y += cy;
                        _sfSize.Height -= cy;
                    }
                    else
                    {
                        _pfLocation.Y += _sfSize.Height - 32.0f;
                        _sfSize.Height = 32.0f;
                    }
                    break;

                // Bottom-right changes only the size, both dimensions clamped at 32.
                case 3:
                    if (_sfSize.Width + cx >= 32.0f)
                    {
                        _sfSize.Width += cx;
                    }
                    else
                    {
                        _sfSize.Width = 32.0f;
                    }
                    if (_sfSize.Height + cy >= 32.0f)
                    {
                        _sfSize.Height += cy;
                    }
                    else
                    {
                        _sfSize.Height = 32.0f;
                    }
                    break;

                // Bottom-left: the left edge by the left-edge rule, the height by the bottom rule.
                case 4:
                    if (cx <= _sfSize.Width - 32.0f)
                    {
                        _pfLocation.X += cx;
                        _sfSize.Width -= cx;
                    }
                    else
                    {
                        _pfLocation.X += _sfSize.Width - 32.0f;
                        _sfSize.Width = 32.0f;
                    }
                    if (_sfSize.Height + cy >= 32.0f)
                    {
                        _sfSize.Height += cy;
                    }
                    else
                    {
                        _sfSize.Height = 32.0f;
                    }
                    break;

                // Top handle only: the width is untouched.
                case 5:
                    if (cy <= _sfSize.Height - 32.0f)
                    {
                        _pfLocation.Y += cy;
                        _sfSize.Height -= cy;
                    }
                    else
                    {
                        _pfLocation.Y += _sfSize.Height - 32.0f;
                        _sfSize.Height = 32.0f;
                    }
                    break;

                // Right handle only: the height is untouched.
                case 6:
                    if (_sfSize.Width + cx >= 32.0f)
                    {
                        _sfSize.Width += cx;
                    }
                    else
                    {
                        _sfSize.Width = 32.0f;
                    }
                    break;

                // Bottom handle only: the width and location are untouched.
                case 7:
                    if (_sfSize.Height + cy >= 32.0f)
                    {
                        _sfSize.Height += cy;
                    }
                    else
                    {
                        _sfSize.Height = 32.0f;
                    }
                    break;

                // Left handle only: the height and Y are untouched.
                case 8:
                    if (cx <= _sfSize.Width - 32.0f)
                    {
                        _pfLocation.X += cx;
                        _sfSize.Width -= cx;
                    }
                    else
                    {
                        _pfLocation.X += _sfSize.Width - 32.0f;
                        _sfSize.Width = 32.0f;
                    }
                    break;
            }
            float fSize = _sfSize.Height * 12 / 16;
            if (fSize < 7f) { fSize = 7f; }
            else if (fSize > 72f) { fSize = 72f; }
            // The cached bitmap is rebuilt for the new size, and the first-move flag is rearmed
            // for the next sizing.
            Refresh();

            _bFirstMove = true;
        }

        /// <summary>
        /// Returns whatever the base class builds; this class adds nothing to the path.
        /// </summary>
        public override GraphicsPath GetGraphicsPath()
        {
            return base.GetGraphicsPath();
        }
    }
}
