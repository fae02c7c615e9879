/*
 * Wraps a System.Drawing.Font together with typesetting attributes (vertical writing, sub- and
 * superscript, underline, rim, shading, color, justification and effect) and turns them into a
 * LOGFONT for GDI text output. A Font's properties cannot be changed in place, so each font setter
 * builds a new Font from the current one with one value changed and swaps it into _font. The
 * _bShared flag records that _font was handed out or taken in through BaseFont, and the finalizer
 * disposes _font only while that flag is clear. Equality compares fields one by one, and Copy
 * rebuilds the Font so the copy gets a Font object of its own.
 */
using System;
using System.Drawing;

namespace MyGraphics
{
  /// <summary>
  /// Fontクラスのように扱えるが写植文字に必要な情報を新たに付け加えたクラス
  /// </summary>
  [Serializable]
  public class TFont
  {
    ~TFont()
    {
      // _fontincludes unmanaged resources that are wrapped in Font;
      // Its Dispose method might take a long time to complete.
      try
      {
        // Runs on the finalizer thread. A Font handed out or taken in through BaseFont is left
        // to its other holders. Any exception is written to the console so it never escapes the finalizer.
        if (!_bShared)
          _font.Dispose();
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
      }
      finally
      {
        _font = null;
      }
    }
    
    /// <summary>
    /// 従来のFontクラスのインスタンス
    /// </summary>
    private System.Drawing.Font _font=null;
    /// <summary>
    /// BaseFontを通して外部と共有されたかどうか
    /// </summary>
    [NonSerialized]
    private bool _bShared=false;
    /// <summary>
    /// 縦書きかどうか
    /// </summary>
    private bool _bVertical=false;
    
    /// <summary>
    /// 上付きかどうか
    /// </summary>
    private bool _bSuperscript=false;
    
    /// <summary>
    /// 下付きかどうか
    /// </summary>
    private bool _bSubscript=false;
    
    /// <summary>
    /// //縦書きの時のタイプ
    /// </summary>
    private VerticalTextType _verticalType=VerticalTextType.Escapement2700_Orientation2700;
    
    /// <summary>
    /// アンダーラインをつけるかどうか
    /// </summary>
    private bool _bUnderLine=false;
    
    /// <summary>
    /// 袋文字にするかどうか
    /// </summary>
    private bool _bRim=false;
    
    /// <summary>
    /// 網掛けにするかどうか
    /// </summary>
    private bool _bShading=false;
    
    /// <summary>
    /// 網掛ける時の模様
    /// </summary>
    private WndAPI.HatchStyles _hsShadingStyle=WndAPI.HatchStyles.HS_BDIAGONAL;
    
    /// <summary>
    /// 文字の色
    /// </summary>	  
    private Color _color=Color.Black;

    /// <summary>
    /// 文字の倍角
    /// </summary>	
    private float _fTextJustification=0;
    
    /// <summary>
    /// 文字の飾り効果
    /// </summary>
    private TextEffect _teEffect=TextEffect.None;
    
    /// <summary>
    /// Fontクラスのように扱えるが写植文字に必要な情報を新たに付け加えたクラス
    /// </summary>
    /// <param name="font">従来Fontクラスのインスタンス</param>
    public TFont(Font font)
    {
      // The caller's Font is not kept: a new Font is built from its name, size, style and unit,
      // with the GDI charset fixed at 135 and the vertical-font flag off. The argument's own
      // charset and vertical flag are therefore dropped, and _bShared stays false.
      this._font=new Font(font.Name,font.Size,font.Style,font.Unit,135,false);
    }
    
    /// <summary>
    /// Fontクラスのように扱えるが写植文字に必要な情報を新たに付け加えたクラス
    /// </summary>
    /// <param name="familyName">フォント名</param>
    /// <param name="emSize">フォントサイズ</param>
    public TFont(string familyName, float emSize)
    {
      // Only the face named Vivaldi starts as Italic; every other face starts Regular. Both are in
      // points, with the same fixed charset as the Font-based constructor.
      if (familyName == "Vivaldi")
        this._font = new Font(familyName, emSize, FontStyle.Italic, GraphicsUnit.Point,135,false);
      else
        this._font = new Font(familyName, emSize, FontStyle.Regular, GraphicsUnit.Point,135,false);
    }

    /// <summary>
    /// 従来のFontクラスのインスタンス
    /// </summary>
    public Font BaseFont
    {
      get 
      {
        // Handing out _font marks it shared, so the finalizer will not dispose it even after the
        // caller is done with it.
        this._bShared=true;
        return this._font;
      }
      set 
      {
        // The comparison is by reference, so assigning the same Font again changes nothing, while
        // a different Font replaces the current one and is marked shared.
        if (this._font != value)
        {
          this._font=value;
          // No code here ever clears _bShared, so once it is set, every Font later built by the
          // other setters is also left undisposed by the finalizer.
          this._bShared=true;
        }
      }
    }

    /// <summary>
    /// The face name of this Font. 
    /// </summary>
    public string FamilyName
    {
      get
      {
        return this._font.Name;	
      }
      set
      {
        // Only a changed name rebuilds the Font; size, style, unit, charset and vertical flag are
        // carried over from the current one.
        if ( value != this._font.Name)
        {
          // If the Font constructor throws for this name, the exception is swallowed and the old
          // Font stays, so FamilyName reads back unchanged.
          try
          {
            FontStyle fs = this._font.Style;
            // Switching to Vivaldi adds Italic, but switching away does not remove it: setting
            // Vivaldi and then Arial leaves the font italic.
            if (  value == "Vivaldi")
              fs |= FontStyle.Italic;
            Font f=new Font(value,this._font.Size,fs,this._font.Unit,this._font.GdiCharSet,this._font.GdiVerticalFont);
            this._font=f;
          }
          catch
          {
          }
        }
      }
    }

    
    /// <summary>
    ///  Gets the em-size of this Font measured in the unit of this Font.
    ///  To totally support number values, chanded the return value from int into float
    /// </summary>
    public float FontSize
    {
      get
      {
        return this._font.Size;
      }
      set
      {
        // An equal size is skipped so no needless Font is built; the new Font keeps every other
        // attribute of the old one.
        if (value!=this._font.Size)
        {
          this._font=new Font(this._font.Name,value,this._font.Style,this._font.Unit,this._font.GdiCharSet,this._font.GdiVerticalFont);
        }
      }
    }
    
    /// <summary>
    ///  Gets the style information for this Font.
    /// </summary>
    public System.Drawing.FontStyle Style
    {
      get
      {
        return this._font.Style;
      }
      set
      {
        // Follows the same pattern as FontSize: only a real change of style creates a new Font.
        if (value!=this._font.Style)
        {
          this._font=new Font(this._font.Name,this._font.Size,value,this._font.Unit,this._font.GdiCharSet,this._font.GdiVerticalFont);
        }
      }
    }

    /// <summary>
    /// 太字にするかどうか
    /// </summary>
    public bool Bold
    {
      get
      {
        return this._font.Bold;
      }
      set
      { 
        // Works on a copy of the style flags. With Bold|Italic and value false, the mask leaves
        // only Italic, and Style then rebuilds the Font only if the flags actually changed.
        FontStyle fs = this._font.Style;
        if (value)
        {
          fs |=FontStyle.Bold;
        }
        else
        {
          fs &=(~FontStyle.Bold);      
        }
        this.Style=fs;
      }
    }

    /// <summary>
    /// 斜体にするかどうか
    /// </summary>
    public bool Italic
    {
      get
      {
        return this._font.Italic;
      }
      set
      {
        // Works the same way as Bold, but with the Italic flag; setting it to its current state
        // leaves the Font untouched because Style skips equal values.
        FontStyle fs = this._font.Style;
        if (value)
        {
          fs |=FontStyle.Italic;
        }
        else
        {
          fs &=(~FontStyle.Italic);
        }
        this.Style=fs;
      }
    }
    
    /// <summary>
    /// A GraphicsUnit representing the unit of measure for this Font 
    /// </summary>
    public System.Drawing.GraphicsUnit Unit
    {
      get
      {
        return this._font.Unit;
      }
      set
      {
        // A new Font is created only when the unit differs; the size number is kept as is, so 12
        // in points becomes 12 in the new unit.
        if (value!=this._font.Unit)
        {
          this._font=new Font(this._font.Name,this._font.Size,this._font.Style,value,this._font.GdiCharSet, this._font.GdiVerticalFont);
        }
      }
    }

    /// <summary>
    /// A byte representing the GDI character set to use for this font. 
    /// </summary>
    public byte CharSet
    {
      get
      {
        return this._font.GdiCharSet;
      }
      set
      {
        // Rebuilds the Font with the new GDI charset and keeps the current vertical-font flag.
        if (value!=this._font.GdiCharSet)
        {
          this._font=new Font(this._font.Name,this._font.Size,this._font.Style,this._font.Unit,value, this._font.GdiVerticalFont);
        }
      }
    }
    
    /// <summary>
    /// 縦書きに設定するかどうか
    /// </summary>
    public bool Vertical
    {
      get
      {
        return this._bVertical;
      }
      set
      {
        this._bVertical=value;
      }
    }

    /// <summary>
    /// 上付きに設定するかどうか
    /// </summary>
    public bool Superscript
    {
      get
      {
        return this._bSuperscript;
      }
      set
      {
        this._bSuperscript=value;
      }
    }

    /// <summary>
    /// 下付きに設定するかどうか
    /// </summary>
    public bool Subscript
    {
      get
      {
        return this._bSubscript;
      }
      set
      {
        this._bSubscript=value;
      }
    }

    
    /// <summary>
    /// 縦書きにした際の文字送り方向
    /// </summary>
    public VerticalTextType VerticalType
    {
      get
      {
        return this._verticalType;
      }
      set
      {
        this._verticalType=value;
      }
    }
    
    /// <summary>
    /// アンダーラインを引くかどうか
    /// </summary>
    public bool UnderLine
    {
      get
      {
        return this._bUnderLine;
      }
      set
      {
        this._bUnderLine=value;
      }
    }
    
    /// <summary>
    /// 袋文字にするかどうか
    /// </summary>
    public bool Rim
    {
      get
      {
        return this._bRim;
      }
      set
      {
        this._bRim=value;
      }
    }
    
    /// <summary>
    /// 網掛けにするかどうか
    /// </summary>
    public bool Shading
    {
      get
      {
        return this._bShading;
      }
      set
      {
        this._bShading=value;
      }
    }
    
    /// <summary>
    /// 網掛けの模様
    /// </summary>
    public WndAPI.HatchStyles ShadingStyle
    {
      get
      {
        return this._hsShadingStyle;
      }
      set
      {
        this._hsShadingStyle=value;
      }
      
    }
    
    /// <summary>
    /// 文字の色
    /// </summary>
    public Color FontColor
    {
      get
      {
        return _color;
      }
      set
      {
        this._color=value;
      }
    }

    
    /// <summary>
    /// 文字の倍角
    /// </summary>
    public float TextJustification
    {
      get
      {
        return this._fTextJustification;
      }
      set
      {
        this._fTextJustification=value;
      }
    }
    
    /// <summary>
    /// 文字の飾り効果
    /// </summary>
    public TextEffect Effect
    {
      get
      {
        return this._teEffect;
      }
      set
      {
        this._teEffect=value;
      }
    }

    /// <summary>
    /// 複製を作成するメソッド
    /// </summary>
    /// <returns>複製</returns>
    public TFont Copy()
    {
       
      // The new TFont is built from this font's properties, and its Font is rebuilt so the charset
      // and vertical flag are copied too. Private fields are written directly where no setter is used.
      TFont t=new TFont(this._font);
      t._font=new Font(this._font.Name,this._font.Size,this._font.Style,this._font.Unit,this._font.GdiCharSet,this._font.GdiVerticalFont);
      t.FontColor=this._color;
      t.Rim=this._bRim;
      t.Shading=this._bShading;
      t._hsShadingStyle=this._hsShadingStyle;
      t.UnderLine=this._bUnderLine;
      t.TextJustification=this._fTextJustification;
      t.Vertical=this._bVertical;
      t.VerticalType=this._verticalType;
      t._teEffect=this._teEffect;
      t._bSuperscript=this._bSuperscript;
      t._bSubscript=this._bSubscript;
      return t;
    }

    /// <summary>
    /// 生成情報も含めて同じTFont情報か否かを判断する
    /// </summary>
    public bool MyEquals(TFont tf, TFont tf_b) {
      // Compares the two arguments, not this instance, through their public properties; a null
      // argument throws on the first property read. CharSet is not among the compared values, so
      // fonts that differ only in charset count as equal here, while Equals(TFont) tells them
      // apart.
      if (tf.FontColor != tf_b.FontColor || tf.Rim != tf_b.Rim
        || tf.Shading != tf_b.Shading || tf.ShadingStyle != tf_b.ShadingStyle
        || tf.UnderLine != tf_b.UnderLine || tf.TextJustification != tf_b.TextJustification
        || tf.Vertical != tf_b.Vertical || tf.Subscript != tf_b.Subscript
        || tf.VerticalType != tf_b.VerticalType || tf.Effect != tf_b.Effect
        || tf.Bold != tf_b.Bold || tf.Superscript != tf_b.Superscript
        || tf.Italic != tf_b.Italic || tf.FamilyName != tf_b.FamilyName
        || tf.FontSize != tf_b.FontSize || tf.Style != tf_b.Style || tf.Unit != tf_b.Unit)
      {
        return false;
      }
      else return true;
    }

    /// <summary>
    /// Record速度向上のための簡易Copy命令
    /// </summary>
    public TFont Copy_Record(TFont tf1)
    {
      // Starts from this instance's Font, rebuilt with the fixed charset and the vertical flag
      // off, then takes size and family from tf1; each of those setters builds a new Font only
      // when the value differs. Style, unit and the other attributes come from this instance, and
      // super- and subscript are not set, so they stay false.
      TFont t = new TFont(this._font);
      t.FontSize = tf1.FontSize;
      t.FamilyName = tf1.FamilyName;
      t.FontColor = this._color;
      t.Rim = this._bRim;
      t.Shading = this._bShading;
      t._hsShadingStyle = this._hsShadingStyle;
      t.UnderLine = this._bUnderLine;
      t.TextJustification = this._fTextJustification;
      t.Vertical = this._bVertical;
      t.VerticalType = this._verticalType;
      t._teEffect = this._teEffect;
      return t;
    }
    
    /// <summary>
    /// 等しいかを判定する
    /// </summary>
    /// <param name="tf">判定する文字属性</param>
    /// <returns>等しいかどうか</returns>
    public bool Equals(TFont tf)
    {
      // The cast to object makes this a reference null check rather than a call to the overloaded
      // == operator, which itself calls this method.
      if ((object)tf!=null)
      {
        // Compares every attribute field plus the Font's name, size, style, charset and unit; the
        // Font's vertical flag is not compared. Colors use Color equality, so Color.Black and
        // Color.FromArgb(255,0,0,0) differ because a named color is not equal to an unnamed one.
        if (tf._bRim==this._bRim && 
          tf._bShading==this._bShading && 
          tf._hsShadingStyle==this._hsShadingStyle &&
          tf._bUnderLine==this._bUnderLine &&
          tf._fTextJustification==this._fTextJustification &&
          tf._color==this._color &&
          tf._font.Name==this._font.Name &&
          tf._font.Size==this._font.Size &&
          tf._font.Style==this._font.Style &&
          tf._font.GdiCharSet==this._font.GdiCharSet &&
          tf.Vertical==this._bVertical &&
          tf.VerticalType==this._verticalType &&
          tf._font.Unit==this._font.Unit &&
          tf._teEffect==this._teEffect &&
          tf._bSubscript==this._bSubscript &&
          tf._bSuperscript==this._bSuperscript)
          {
            return true;
          }
      
      }
      return false;
    }

    /// <summary>
    /// objが等しいかどうか比較する
    /// </summary>
    /// <param name="obj">比較対象</param>
    /// <returns>等しいかどうか</returns>
    public override bool Equals(object obj)
    {
      // Null and any object that is not a TFont give false; a TFont is compared through
      // Equals(TFont).
      if (obj is TFont)
      {
        try
        {
          TFont tf = obj as TFont;
          if (this.Equals(tf))
          {
            return true;
          }
        }
        catch(Exception e)
        {
          throw e;
        }
      }	
      return false;
    }
    /// <summary>
    /// 多分Font情報と色情報のハッシュを返す
    /// </summary>
    public override int GetHashCode()
    {
      return this._font.GetHashCode()^this._color.GetHashCode();
    }


    /// <summary>
    /// Two nulls are equal, one null is unequal, and two instances are compared with Equals(TFont).
    /// The object casts keep these null checks from calling this operator again.
    /// </summary>
    public static bool operator == (TFont tf1,TFont tf2)
    {
      if ((object)tf1!=null && (object)tf2!=null)
      {
        if (!tf1.Equals(tf2))
        {
          return false;
        }
      }
      else if ((object)tf1!=null || (object)tf2!=null)
      {
        return false;
      }
      return true;
    }
    
    /// <summary>
    /// Gives the exact opposite of == for every combination of null and non-null arguments.
    /// </summary>
    public static bool operator != (TFont tf1,TFont tf2)
    {
      if ((object)tf1!=null && (object)tf2!=null)
      {
        if (!tf1.Equals(tf2))
        {
          return true;
        }
      }
      else if ((object)tf1!=null || (object)tf2!=null)
      {
        return true;
      }
      
      return false;
    }
    
    /// <summary>
    /// LOGFONT構造体に変換するメソッド
    /// </summary>
    /// <returns>LOGFONT構造体</returns>
    public TextAPI.LOGFONT ToLogFont()
    {
      // Font.ToLogFont fills lf from the Font first, so horizontal text keeps that result
      // unchanged and only vertical text is rewritten below.
      TextAPI.LOGFONT lf=new TextAPI.LOGFONT();
      
      this._font.ToLogFont(lf);
      if (this._bVertical)
      {
        // The height is the point size scaled by 96/72 and negated, using FontSize whatever Unit
        // the Font has: 12 becomes -16, and 10.5 gives 14 and then -14. A negative LOGFONT height
        // is matched against character height rather than cell height.
        lf.lfHeight = -(int)Math.Abs(this.FontSize * 96f / 72f);
        // Escapement and orientation are in tenths of a degree, so 2700 means 270 degrees. The '@'
        // prefix asks GDI for the face's vertical form; the first three cases add it and the last
        // two keep the plain face name. A VerticalType that matches no branch keeps the angles
        // from Font.ToLogFont.
        if (this.VerticalType==VerticalTextType.Escapement2700_Orientation2700)
        {
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=2700;
          lf.lfOrientation=2700;
        }
        else if (this.VerticalType==VerticalTextType.Escapement0_Orientation0)
        {
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=0;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement900_0rientation2700)
        {
          // The orientation written here is 0, with an escapement of 900.
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=900;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement2700_Orientation0)
        {
          lf.lfEscapement=2700;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement900_Orientation900)
        {
          lf.lfEscapement=900;
          lf.lfOrientation=900;
        }
      }
      
      return lf;
    }

    /// <summary>
    /// Works like ToLogFont except in the Escapement900_0rientation2700 case, where both angles are
    /// 0 instead of escapement 900; every other case gives the same values.
    /// </summary>
    public TextAPI.LOGFONT ToLogFont_CHS()
    {
      TextAPI.LOGFONT lf = new TextAPI.LOGFONT();

      this._font.ToLogFont(lf);
      if (this._bVertical)
      {
        lf.lfHeight = -(int)Math.Abs(this.FontSize * 96f / 72f);
        if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700)
        {
          lf.lfFaceName = "@" + this.FamilyName;
          lf.lfEscapement = 2700;
          lf.lfOrientation = 2700;
        }
        else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0)
        {
          lf.lfFaceName = "@" + this.FamilyName;
          lf.lfEscapement = 0;
          lf.lfOrientation = 0;
        }
        else if (this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
        {
          lf.lfFaceName = "@" + this.FamilyName;
          lf.lfEscapement = 0;
          lf.lfOrientation = 0;
        }
        else if (this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
        {
          lf.lfEscapement = 2700;
          lf.lfOrientation = 0;
        }
        else if (this.VerticalType == VerticalTextType.Escapement900_Orientation900)
        {
          lf.lfEscapement = 900;
          lf.lfOrientation = 900;
        }
      }

      return lf;
    }
    /// <summary>
    /// Produces the same LOGFONT as ToLogFont for every VerticalType.
    /// </summary>
    public TextAPI.LOGFONT SetLogFont()//縦書き横書きはLOGFONT構造体で制御する
    {
      TextAPI.LOGFONT lf=new TextAPI.LOGFONT();
      
      this._font.ToLogFont(lf);
      if (this._bVertical)
      {
        lf.lfHeight = -(int)Math.Abs(this.FontSize * 96f / 72f);
        if (this.VerticalType==VerticalTextType.Escapement2700_Orientation2700)
        {
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=2700;
          lf.lfOrientation=2700;
        }
        else if (this.VerticalType==VerticalTextType.Escapement0_Orientation0)
        {
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=0;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement900_0rientation2700)
        {
          lf.lfFaceName="@"+this.FamilyName;
          lf.lfEscapement=900;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement2700_Orientation0)
        {
          lf.lfEscapement=2700;
          lf.lfOrientation=0;
        }
        else if (this.VerticalType==VerticalTextType.Escapement900_Orientation900)
        {
          lf.lfEscapement=900;
          lf.lfOrientation=900;
        }
      }
      
      return lf;
    }
    
    /// <summary>
    /// 色情報をBGRの情報に変換するメソッド
    /// </summary>
    /// <returns>BGR情報</returns>
    public int GetRGBColor()
    {
      // Passes only the R, G and B components, so the alpha of _color plays no part in the result.
      return WndAPI.RGB(this._color.R,this._color.G,this._color.B);
    }
    
  }
}
