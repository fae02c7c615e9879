/*
 * Wraps a System.Drawing.Font together with drawing attributes a GDI+ font lacks (color,
 * underline, rim, shading and its hatch style, per-character justification, vertical writing,
 * superscript, subscript and a text effect), and turns the result into a Win32 LOGFONT. A Font's
 * properties are read-only, so every font-level setter builds a replacement Font from the current
 * one with one argument changed and the rest copied. Copy and Copy_Record produce new TFont
 * instances from this one. Equals, MyEquals and the == and != operators compare attribute by
 * attribute. ToLogFont, ToLogFont_CHS and SetLogFont start from Font.ToLogFont and, when Vertical
 * is set, override height, face name and rotation angles according to VerticalType.
 */
using System;
using System.Drawing;
using MyGraphics;

namespace MyGraphics
{
    /// <summary>
    /// フォント情報オブジェクト
    /// </summary>
    [Serializable]
    public class TFont
    {
        /// <summary>
        /// Rotation scheme for vertical text; the LOGFONT builders read it only while _bVertical is
        /// true, so changing it alone does not affect horizontal output.
        /// </summary>
        VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;

        /// <summary>
        /// Current font. The setters replace it instead of changing it, and both constructors
        /// assign it, so it is never null after construction unless BaseFont is set to null.
        /// </summary>
        private Font _font;

        /// <summary>
        /// 各属性
        /// </summary>
        private bool _bVertical = false;
        private bool _bSuperscript = false;
        private bool _bSubscript = false;
        private bool _bUnderLine = false;
        private bool _bRim = false;
        private bool _bShading = false;
        /// <summary>
        /// Stored, copied and compared separately from _bShading, so the chosen hatch keeps its
        /// value while shading is switched off.
        /// </summary>
        private WndAPI.HatchStyles _hsShadingStyle = WndAPI.HatchStyles.HS_BDIAGONAL;
        private Color _color = Color.Black;
        /// <summary>
        /// Per-character correction value; this class only stores, copies and compares it.
        /// </summary>
        private float _fTextJustification = 0f;
        //p@dd V2.3 文字飾りフィールド[S]
        private TextEffect _teEffect;
        //p@dd V2.3 文字飾りフィールド[E]

        /// <summary>
        /// フォントの取得・設定
        /// </summary>
        public Font BaseFont
        {
            get { return _font; }
            // Stores the given instance as it is, without rebuilding it. Unlike the constructors,
            // this keeps the caller's character set and GdiVerticalFont flag, and the object is
            // shared with whoever passed it in.
            set
            {
                if (_font != value)
                {
                    _font = value;
                }
            }
        }
        public string FamilyName
        {
            get { return _font.Name; }
            set
            {
                if (value != _font.Name)
                {
                    try
                    {
                        FontStyle fsTmpStyle;
                        // Vivaldi is forced to italic, matching the string constructor. Any other
                        // family keeps the current style unchanged, because OR-ing
                        // FontStyle.Regular, which is zero, adds no bits.
                        if (value == "Vivaldi")
                        {
                            //Vivaldiフォントの処理
                            fsTmpStyle = this._font.Style | FontStyle.Italic;
                        }
                        else
                        {
                            //Vivaldiの場合以外の処理
                            fsTmpStyle = this._font.Style | FontStyle.Regular;
                        }
                        // Size, unit, character set and vertical flag carry over from the current
                        // font. If construction throws, the empty catch below leaves the previous
                        // font and name in place.
                        Font fontTmp = new Font(value, this._font.Size, fsTmpStyle, this._font.Unit, this._font.GdiCharSet, this._font.GdiVerticalFont);
                        _font = fontTmp;
                    }
                    catch { ; }
                }
            }
        }
        public float FontSize
        {
            get { return _font.Size; }
            set
            {
                // Rebuilds only on a real change; name, style, unit, character set and vertical
                // flag are copied from the current font.
                if (value != _font.Size)
                {
                    _font = new Font(_font.Name, value, _font.Style
                        , _font.Unit, _font.GdiCharSet, _font.GdiVerticalFont);
                }
            }
        }
        public FontStyle Style
        {
            get { return _font.Style; }
            set
            {
                if (value != _font.Style)
                {
                    _font = new Font(_font.Name, _font.Size, value
                        , _font.Unit, _font.GdiCharSet, _font.GdiVerticalFont);
                }
            }
        }
        public bool Bold
        {
            get { return _font.Bold; }
            set
            {
                // Sets or clears only the Bold bit and then goes through Style, which skips
                // rebuilding when nothing changed. For example, Bold|Italic with Bold set to false
                // becomes Italic.
                FontStyle fsTmp = _font.Style;
                if (value == true)
                {
                    fsTmp |= FontStyle.Bold;
                }
                else
                {
                    fsTmp &= ~FontStyle.Bold;
                }
                this.Style = fsTmp;
            }
        }
        public bool Italic
        {
            get { return _font.Italic; }
            set
            {
                // Same bit edit as Bold, applied to the Italic flag, so other style bits such as
                // Bold or Underline are preserved.
                FontStyle fsTmp = _font.Style;
                if (value == true)
                {
                    fsTmp |= FontStyle.Italic;
                }
                else
                {
                    fsTmp &= ~FontStyle.Italic;
                }
                this.Style = fsTmp;
            }
        }
        public GraphicsUnit Unit
        {
            get { return _font.Unit; }
            set
            {
                // The numeric size is kept as is, so 12 in points becomes 12 in the new unit, not
                // a converted equivalent.
                if (value != _font.Unit)
                {
                    _font = new Font(_font.Name, _font.Size, _font.Style
                        , value, _font.GdiCharSet, _font.GdiVerticalFont);
                }
            }
        }
        /// <summary>
        /// 文字セットのみ設定する
        /// （通常は、BaseFontを設定して下さい）
        /// </summary>
        public byte  CharSet
        {
            get { return this._font.GdiCharSet; }
            set
            {
                // Rebuilds the font with the new GdiCharSet; Equals compares this value, so two
                // fonts differing only in character set are unequal.
                if (value != _font.GdiCharSet)
                {
                    _font = new Font(_font.Name, _font.Size, _font.Style
                        , _font.Unit, value, _font.GdiVerticalFont);
                }
            }

        }

        /// <summary>
        /// 各属性の取得・設定
        /// </summary>
        public bool Vertical
        {
            get { return _bVertical; }
            set { _bVertical = value; }
        }
        public bool Superscript
        {
            get { return this._bSuperscript; }
            set { this._bSuperscript = value; }
        }
        public bool Subscript
        {
            get { return this._bSubscript; }
            set { this._bSubscript = value; }
        }
       
        /// <summary>
        /// Has effect only while Vertical is true; ToLogFont and its variants pick the face name
        /// and angles from it.
        /// </summary>
        public VerticalTextType VerticalType
        {
            get { return _verticalType; }
            set { _verticalType = value; }
        }
        public bool UnderLine
        {
            get { return _bUnderLine; }
            set { _bUnderLine = value; }
        }
        public bool Rim
        {
            get { return _bRim; }
            set { _bRim = value; }
        }
        public bool Shading
        {
            get { return _bShading; }
            set { _bShading = value; }
        }
        public WndAPI.HatchStyles ShadingStyle
        {
            get { return _hsShadingStyle; }
            set { _hsShadingStyle = value; }
        }
        /// <summary>
        ///  フォント設定（文字色のみ設定）
        /// </summary>
        public Color FontColor
        {
            get { return _color; }
            set { _color = value; }

        }
        /// <summary>
        ///  フォント設定（1文字あたりの補正値のみ設定）
        /// </summary>
        public float TextJustification
        {
            get { return _fTextJustification; }
            set { _fTextJustification = value; }
        }
        //p@dd V2.3 文字飾りプロパティの追加[S]
        public TextEffect Effect
        {
            get { return _teEffect; }
            set { _teEffect = value; }
        }
        //p@dd V2.3 文字飾りプロパティの追加[E]

        /// <summary>
	    /// コンストラクタとデストラクタ
	    /// </summary>
        /// <param name="font"></param>
        public TFont(Font font)
        {
            //フォント情報の入れ物を自分で作り直す
            _font = new Font(font.Name, font.Size, font.Style, font.Unit, 0x87, false);
        }
        /// <summary>
        /// Always takes the size in points. Vivaldi starts italic and every other family starts
        /// regular, with the same fixed character-set byte and false GdiVerticalFont as the Font
        /// constructor.
        /// </summary>
        public TFont(string familyName, float emSize)
        {
            //フォント情報の入れ物を作る
            if (familyName == "Vivaldi")
            {
                _font = new Font(familyName, emSize, FontStyle.Italic, GraphicsUnit.Point, 0x87, false);
            }
            else
            {
                _font = new Font(familyName, emSize, FontStyle.Regular, GraphicsUnit.Point, 0x87, false);
            }
        }
        /// <summary>
        /// Leaves _font to its own finalizer: one assigned through BaseFont is shared with a
        /// TFont still in use, and disposing it from the finalizer thread frees it under that one.
        /// </summary>
        ~TFont()
        {
            _font = null;
        }
        /// <summary>
        /// The font goes through the TFont(Font) constructor, so the copy gets the fixed
        /// character-set byte and a false GdiVerticalFont even if this instance holds other values.
        /// Every attribute field is then assigned from this instance.
        /// </summary>
        public TFont Copy()
        {
            TFont tfTmp = new TFont(_font);

            tfTmp.FontColor = this._color;
            tfTmp.Rim = this._bRim;
            tfTmp.Shading = this._bShading;
            tfTmp._hsShadingStyle = this._hsShadingStyle;
            tfTmp.UnderLine = this._bUnderLine;
            tfTmp.TextJustification = this._fTextJustification;
            tfTmp.Vertical = this._bVertical;
            tfTmp.VerticalType = this._verticalType;
            //p@dd V2.3 文字飾りプロパティのコピー追加[S]
            tfTmp._teEffect = this._teEffect;
            tfTmp._bSuperscript = this._bSuperscript;
            tfTmp._bSubscript = this._bSubscript;
            //p@dd V2.3 文字飾りプロパティのコピー追加[E]
            return tfTmp;
        }
        /// <summary>
        /// Compares the two arguments and never reads this instance. A null argument throws
        /// NullReferenceException. Unlike Equals it reads through the properties and does not
        /// compare character sets. It returns false at the first mismatch.
        /// </summary>
        public bool MyEquals(TFont tf, TFont tf_b)
        {
            if (tf.FontColor != tf_b.FontColor)
            {
                return (false);
            }
            if (tf.Rim != tf_b.Rim)
            {
                return (false);
            }
            if (tf.Shading != tf_b.Shading)
            {
                return (false);
            }
            if (tf.ShadingStyle != tf_b.ShadingStyle)
            {
                return (false);
            }
            if (tf.UnderLine != tf_b.UnderLine)
            {
                return (false);
            }
            if (tf.TextJustification != tf_b.TextJustification)
            {
                return (false);
            }
            if (tf.Vertical != tf_b.Vertical)
            {
                return (false);
            }
            if (tf.Subscript != tf_b.Subscript)
            {
                return (false);
            }
            if (tf.VerticalType != tf_b.VerticalType)
            {
                return (false);
            }

            //p@dd V2.3 文字飾りプロパティの比較追加[S]
            if (tf.Effect != tf_b.Effect)
            {
                return (false);
            }
            //p@dd V2.3 文字飾りプロパティの比較追加[E]

            //ボールド、イタリック属性
            if (tf.Bold != tf_b.Bold)
            {
                return (false);
            }
            if (tf.Superscript != tf_b.Superscript)
            {
                return (false);
            }
            if (tf.Italic != tf_b.Italic)
            {
                return (false);
            }

            //フォントファミリー名
            if (tf.FamilyName != tf_b.FamilyName)
            {
                return (false);
            }

            //フォントサイズ
            if (tf.FontSize != tf_b.FontSize)
            {
                return (false);
            }

            //スタイル
            if (tf.Style != tf_b.Style)
            {
                return (false);
            }

            //単位
            if (tf.Unit != tf_b.Unit)
            {
                return (false);
            }
            return (true);
        }
        /// <summary>
        /// The result takes its size and family from tf1, and its style, color and other attributes
        /// from this instance. The size is set before the family, so the family setter rebuilds
        /// with tf1's size.
        /// </summary>
        public TFont Copy_Record(TFont tf1)
        {
            //記録用のフォントも生成
            TFont tfTmp1 = new TFont(_font);
            tfTmp1.FontSize = tf1.FontSize;
            // If tf1's family is Vivaldi, the family setter also adds italic to the style copied
            // from this instance.
            tfTmp1.FamilyName = tf1.FamilyName;
            tfTmp1.FontColor = this._color;
            tfTmp1.Rim = this._bRim;
            tfTmp1.Shading = this._bShading;
            tfTmp1._hsShadingStyle = this._hsShadingStyle;
            tfTmp1.UnderLine = this._bUnderLine;
            tfTmp1.TextJustification = this._fTextJustification;
            tfTmp1.Vertical = this._bVertical;
            tfTmp1.VerticalType = this._verticalType;
            //p@dd V2.3 文字飾りプロパティのコピー追加[S]
            tfTmp1._teEffect = this._teEffect;
            //p@dd V2.3 文字飾りプロパティのコピー追加[E]

            return tfTmp1;
        }

        /// <summary>
        /// クラスの比較関数群
        /// </summary>

        //普通の比較
        public bool Equals(TFont tf)
        {
            // Every nested test must hold to reach true; any mismatch or a null argument falls
            // through to the final false. Font data is compared property by property (name, size,
            // style, character set, unit) rather than by Font object, so two separately built
            // identical fonts still compare equal.
            if ((object)tf != null)
            {
                if (tf._bRim == this._bRim)
                {
                    if (tf._bShading == this._bShading)
                    {
                        if (tf._hsShadingStyle == this._hsShadingStyle)
                        {
                            if (tf._bUnderLine == this._bUnderLine)
                            {
                                if (tf._fTextJustification == this._fTextJustification)
                                {
                                    if (tf._color == this._color)
                                    {
                                        // Name comparison is ordinal and case-sensitive.
                                        if (tf._font.Name == this._font.Name)
                                        {
                                            if (tf._font.Size == this._font.Size)
                                            {
                                                if (tf._font.Style == this._font.Style)
                                                {
                                                    if (tf._font.GdiCharSet == this._font.GdiCharSet)
                                                    {
                                                        if (tf.Vertical == this._bVertical)
                                                        {
                                                            if (tf.VerticalType == this._verticalType)
                                                            {
                                                                if (tf._font.Unit == this._font.Unit)
                                                                {
                                                                    //p@dd V2.3 文字飾り比較条件の追加[S]
                                                                    if (tf._teEffect == this._teEffect)
                                                                    {
                                                                        if (tf._bSubscript == this._bSubscript)
                                                                        {
                                                                            if (tf._bSuperscript == this._bSuperscript)
                                                                            {
                                                                                //p@dd V2.3 文字飾り比較条件の追加[E]
                                                                                return (true);
                                                                            }//if (tf._bSuperscript == this._bSuperscript)
                                                                        }//if (tf._bSubscript == this._bSubscript)
                                                                    }//if (tf._teEffect == this._teEffect)
                                                                }//if (tf._font.Unit == this._font.Unit)
                                                            }//if (tf.VerticalType == this._verticalType)
                                                        }//if (tf.Vertical == this._bVertical)
                                                    }//if (tf._font.GdiCharSet == this._font.GdiCharSet)
                                                }//if (tf._font.Style == this._font.Style)
                                            }//if (tf._font.Size == this._font.Size)
                                        }//if (tf._font.Name == this._font.Name)
                                    }//if (tf._color == this._color)
                                }//if (tf._fTextJustification == this._fTextJustification)
                            }//if (tf._bUnderLine == this._bUnderLine)
                        }//if (tf._hsShadingStyle == this._hsShadingStyle)
                    }//if (tf._bShading == this._bShading)
                }//if (tf._bRim == this._bRim)
            }//if (tf != null)

            return (false);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a TFont, including null, returns false; otherwise the typed
            // Equals decides and anything it throws is rethrown.
            if (obj is TFont)
            {
                try
                {
                    TFont tf1 = obj as TFont;

                    if (this.Equals(tf1))
                    {
                        return (true);
                    }
                }
                catch (Exception ea)
                {
                    throw (ea);
                }
            }

            //メモ：明示的にfalseを返す必要がある。
            return false;
        }

        /// <summary>
        /// Combines only the font's and color's hashes with XOR, so instances that differ only in
        /// other attributes share a hash code; Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return (this._font.GetHashCode() ^ this._color.GetHashCode());
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator again. Two nulls are
        /// equal, exactly one null is unequal, and otherwise Equals(TFont) decides.
        /// </summary>
        public static bool operator ==(TFont tf1, TFont tf2)
        {
            if (((object)tf1 != null) && ((object)tf2 != null))
            {
                if (tf1.Equals(tf2) == false)
                {
                    return (false);
                }
            }
            else if (((object)tf1 != null) || ((object)tf2 != null))
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// Mirrors ==: in each of the same three cases it returns the opposite result.
        /// </summary>
        public static bool operator !=(TFont tf1, TFont tf2)
        {
            if (((object)tf1 != null) && ((object)tf2 != null))
            {
                if (tf1.Equals(tf2) == false)
                {
                    return (true);
                }
            }
            else if (((object)tf1 != null) || ((object)tf2 != null))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
	    /// 論理フォントへの変換
	    /// </summary>
      	/// <returns>論理フォント</returns>
        public TextAPI.LOGFONT ToLogFont()
        {
            //this._font.ToLogFont()で組み込まれない処理

            TextAPI.LOGFONT lfTmp = new TextAPI.LOGFONT();
            
            //一番手抜きが少ない方法
            this._font.ToLogFont(lfTmp);

            // Without Vertical, the result is exactly what Font.ToLogFont filled in. With
            // Vertical, the height is recomputed and the face name and angles depend on
            // VerticalType. A type matching no branch keeps the angles from Font.ToLogFont.
            if (this._bVertical == true)
            {
                // Treats FontSize as points whatever Unit says and converts at 96 pixels per inch,
                // truncating. The negative sign makes GDI read it as character height. For
                // example, 12 gives -16 and 11 gives -(int)14.67 = -14.
                lfTmp.lfHeight = -(Int32)(Math.Abs(FontSize * 96f /72f)); //点の大きさから、論理点の大きさに変更。

                // The @ prefix selects GDI's vertical variant of the face. Angles are in tenths of
                // a degree, so 2700 means 270 degrees.
                if (VerticalType == VerticalTextType.Escapement2700_Orientation2700)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 2700;
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 0;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 900;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    // This case keeps the face name from Font.ToLogFont, without the @ prefix.
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == 0)
                {
                    lfTmp.lfEscapement = 900;
                    lfTmp.lfOrientation = 900;
                }
            }
            return lfTmp;
        }

        /// <summary>
        /// Same as ToLogFont except in the Escapement900_0rientation2700 case, where both angles
        /// are set to 0 instead of escapement 900.
        /// </summary>
        public TextAPI.LOGFONT ToLogFont_CHS()
        {
            //this._font.ToLogFont()で組み込まれない処理

            TextAPI.LOGFONT lfTmp = new TextAPI.LOGFONT();
            
            //一番手抜きが少ない方法
            this._font.ToLogFont(lfTmp);

            if (this._bVertical == true)
            {
                lfTmp.lfHeight = -(Int32)(Math.Abs(FontSize * 96f /72f)); //点の大きさから、論理点の大きさに変更。

                if (VerticalType == VerticalTextType.Escapement2700_Orientation2700)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 2700;
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 0;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 0;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == 0)
                {
                    lfTmp.lfEscapement = 900;
                    lfTmp.lfOrientation = 900;
                }
            }
            return lfTmp;
        }
		/// <summary>
		/// フォントの取得
		/// </summary>
		/// <returns></returns>
		public TextAPI.LOGFONT SetLogFont()
		{
			//this._font.ToLogFont()で組み込まれない処理
  
			TextAPI.LOGFONT lfTmp = new TextAPI.LOGFONT();
            
			//一番手抜きが少ない方法
			this._font.ToLogFont(lfTmp);

			// Builds the same LOGFONT as ToLogFont: each branch assigns the same face name and
			// angles, and it changes nothing on this instance.
			if (this._bVertical == true)
			{
				lfTmp.lfHeight = -(Int32)(Math.Abs(FontSize * 96f /72f)); //点の大きさから、論理点の大きさに変更。

                if (VerticalType == VerticalTextType.Escapement2700_Orientation2700)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 2700;
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    //縦書き用フォントの設定
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 0;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    lfTmp.lfFaceName = "@" + FamilyName;
                    lfTmp.lfEscapement = 900;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    lfTmp.lfEscapement = 2700;
                    lfTmp.lfOrientation = 0;
                }
                else if (VerticalType == 0)
                {
                    lfTmp.lfEscapement = 900;
                    lfTmp.lfOrientation = 900;
                }
			}
			return lfTmp;
		}

        public int GetRGBColor()
        {
            // Passes only R, G and B, so the color's alpha is dropped; the value WndAPI.RGB
            // returns is converted to Int32 through Convert.
            return (Convert.ToInt32(WndAPI.RGB(_color.R, _color.G, _color.B)));
        }
    }
}
