/*
 * Keeps a screen device context with a GDI font selected into it so that characters can be
 * measured in device units. Setting the Font property or calling SetFont copies the TFont, builds
 * an HFONT with Font.ToHfont, selects it into the DC and refreshes the cached TEXTMETRIC. The
 * width methods then query that DC, and the height methods read the cache. Character widths are
 * adjusted for the Surround effect and for a justification value that widens (positive) or
 * compresses (negative) each glyph. Dispose puts the previous object back, releases the DC and
 * deletes the font handles; the finalizer also calls it.
 */
namespace MyGraphics
{
	using PageSetup;
    using System;
    using System.Drawing;
    using SPDATA;
	/// <summary>
	/// 字体字符类
	/// </summary>
	public class FontCharacter :IDisposable
	{
        /// <summary>
        /// The DC is taken from the screen when field initializers run, before either constructor
        /// body, and is released only in Dispose.
        /// </summary>
        IntPtr _hdc      = WndAPI.GetDC(IntPtr.Zero);                 // Handle to device context
		TFont  _tfFont   = null;                                // 一个字体实例，描述该字符的
        /// <summary>
        /// Refreshed by GetTextMetrics after each font change; the height getters below read only
        /// this cached copy.
        /// </summary>
        public TextAPI.TEXTMETRIC _textMetric = new TextAPI.TEXTMETRIC();
        private float  _fTextJustification = 0.0F; // 文本与文本框之间的两端的空白距离: greater than or equal 0:扩大, less than 0:压缩
        TextEffect _teEffect = TextEffect.None;		     

        IntPtr _hFont    = IntPtr.Zero;                     // Handle to logical font
        /// <summary>
        /// Holds what SelectObject returned, i.e. the object that was in the DC before _hFont, so
        /// it can be selected back.
        /// </summary>
        IntPtr _hOldFont = IntPtr.Zero;                  // Handle to previous logical font

		/// <summary>
		/// 字体类构造函数
		/// </summary>
		public FontCharacter(Font font)
		{
			// The property setter has already selected a font; this call selects the full-size
			// base font again, even for sub- or superscripts, and leaves the cached metrics from
			// the setter unchanged.
			this.Font = new TFont(font);
            this.SetFont(font);
		}
		public FontCharacter(string familyName,float fSize)
		{
			this.Font = new TFont(familyName, fSize);
            this.SetFont(_tfFont.BaseFont);
		}

        /// <summary>
        /// 释放 Windows 资源
        /// </summary>
        public void Dispose()
        {
            // Serializes cleanup, since both an explicit call and the finalizer reach this method;
            // fields zeroed here make a second run skip the GDI calls.
            lock(this)
            {
                try
                {
                    // Treats both zero and -1 as no usable DC.
                    if(_hdc != IntPtr.Zero && _hdc != new IntPtr(-1)) //ready to selectobject,release the dc    
                    {
                        // Selecting the previous object back detaches _hFont from the DC before it
                        // is deleted below.
                        WndAPI.SelectObject(_hdc, _hOldFont);
                        WndAPI.ReleaseDC(IntPtr.Zero,_hdc); //IntPtr.Zero
                        _hdc = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hdc = IntPtr.Zero;
                }

                // Each handle is freed in its own try block, so one failure still lets the others
                // run; a failure just clears that field.
                try
                {
                    if(_hOldFont != IntPtr.Zero)//delete the old one ,new one is active
                    {
                        WndAPI.DeleteObject(_hOldFont);
                        _hOldFont = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hOldFont = IntPtr.Zero;
                }		

                try
                {
                    if(_hFont != IntPtr.Zero) //delete the new one to release memory
                    {
                        WndAPI.DeleteObject(_hFont);
                        _hFont        = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hFont = IntPtr.Zero;
                }

                try
                {
                    if(_tfFont.BaseFont != null)
                        this._tfFont.BaseFont.Dispose();
                }
                catch
                {
                    _tfFont.BaseFont = null;
                }

                GC.Collect();   //强制系统回收
            }
        }

        public TFont Font
        {
            get
            {
                return _tfFont;
            }
            set 
            {
                // Null or the same instance is ignored; otherwise a copy is stored so later edits
                // to the caller's TFont do not reach this object.
                if ((value == null) || (_tfFont == value))
                    return;
                _tfFont = value.Copy();
                // 对一个字体进行上角标或下角标相关的处理
                if (_tfFont.Superscript || _tfFont.Subscript)
                {
                    // Sub- and superscripts are measured with a half-size copy (12pt becomes 6pt)
                    // while _tfFont keeps the full size.
                    TFont tf = _tfFont.Copy();
                    tf.FontSize /= 2;
                    this.SetFont(tf.BaseFont);	
                }
                else
                    this.SetFont(_tfFont.BaseFont);	
                _fTextJustification = value.TextJustification;
                _teEffect = value.Effect;				
                // Read after selection, so the metrics describe the half-size font for sub- and
                // superscripts.
                TextAPI.GetTextMetrics(_hdc,ref this._textMetric);														
            }
        }	
        public TextAPI.TEXTMETRIC TEXTMETRIC
        {
            get 
            {
                return _textMetric;	
            }
        }		
        public float TextJustification
        {
            get { return _fTextJustification; }
            set { _fTextJustification = value; }
        }
        public TextEffect Effect
        {
            get { return _teEffect; }
        }

		// 创建logical font
		private IntPtr CreateFont(Font f)
		{
			// Converts points to logical height using the vertical DPI (GetDeviceCaps index 90);
			// the negative sign asks for character height rather than cell height. Example: 12pt
			// at 96 dpi gives -MulDiv(12, 96, 72) = -16. The size is truncated first, so 10.5pt is
			// treated as 10.
			int lfHeight = -WndAPI.MulDiv((int) f.Size, WndAPI.GetDeviceCaps(this._hdc, 90), 72);									
			// 700 and 400 are the standard bold and normal GDI weights.
			int lfWeight = ((f.Style & FontStyle.Bold) == FontStyle.Bold) ? 700 : 400;
			uint lfItalic = (uint) (((f.Style & FontStyle.Italic) == FontStyle.Italic) ? 1 : 0);				
			uint lfUnderline = (uint) (((f.Style & FontStyle.Underline) == FontStyle.Underline) ? 1 : 0);
			uint lfStrikeOut = (uint) (((f.Style & FontStyle.Strikeout) == FontStyle.Strikeout) ? 1 : 0);			
					
			IntPtr hFont = WndAPI.CreateFont(
				lfHeight,						//高度
				0,								//宽度
				0,
				0,
				lfWeight,						//粗细
				lfItalic,						//斜体
				lfUnderline,					//下划线
				lfStrikeOut,					//删除线
				135,
				0,
				0,
				1,
				0,
				f.Name);        //字体名称
			return hFont;
		}

        // Set dc font
		private void SetFont(Font font)
		{	
			try
			{
				// Restores and deletes the earlier handles before creating a new one, so each call
				// leaves a single created font handle in the DC.
				if (_hOldFont != IntPtr.Zero)
				{
					WndAPI.SelectObject(_hdc,_hOldFont);
					WndAPI.DeleteObject(_hOldFont);
					_hOldFont = IntPtr.Zero;
				}
				if(this._hFont!=IntPtr.Zero)
				{
					WndAPI.DeleteObject(this._hFont);
					_hFont = IntPtr.Zero;
				}
				GC.Collect();
				
				_hFont = font.ToHfont();
				// SelectObject returns the previously selected object, which is kept for restoring
				// in Dispose or on the next call.
				_hOldFont = WndAPI.SelectObject(_hdc, _hFont);
			}
			catch(Exception)
			{
			}
		}

        // Set dc font
        public void SetFont(TFont tf)
        {
            // The font is rebuilt only when the base Font differs by reference; justification and
            // effect are copied in every case.
            if (_tfFont.BaseFont != tf.BaseFont)
            {
                Font oldFont = _tfFont.BaseFont;
                // Cloned so this instance owns its Font; the old one is disposed only after the
                // new one has been selected.
                _tfFont.BaseFont = (tf.BaseFont == null) ? null : (Font)tf.BaseFont.Clone();
                SetFont(_tfFont.BaseFont);	
                if (oldFont != null)
                    oldFont.Dispose();
                TextAPI.GetTextMetrics(_hdc,ref this._textMetric);																								
            }
            _fTextJustification = tf.TextJustification;
            _teEffect = tf.Effect;				
        }

		private int PointSize2Logical(int points,int divisor)
		{
			TextAPI.POINT[] apt = new TextAPI.POINT[2];
			apt[0].x = 0;
			apt[0].y = 0;
			apt[1].x = 0;
			apt[1].y = TextAPI.GetDeviceCaps(this._hdc, 90) * points;					
			TextAPI.DPtoLP(this._hdc, apt, 2);
			// Scales points by DPI in device units, maps them to logical units, then divides by 72
			// and by divisor. Example: 12 points at 96 dpi with a 1:1 mapping and divisor 1 gives
			// 1152 / 72 = 16.
			return Math.Abs(apt[1].y - apt[0].y) /72/ divisor;
		}

        // 测量一个DC中字体数目为多少磅
		private float Logical2Point(int points)
		{
			TextAPI.POINT[] apt = new TextAPI.POINT[2];
			apt[0].x = 0;
			apt[0].y = 0;
			apt[1].x = 0;
			apt[1].y = 72 * points;
			TextAPI.LPtoDP(this._hdc, apt, 2);
			// Inverse of the above: 16 logical units at 96 dpi with a 1:1 mapping gives 1152 / 96
			// = 12 points.
			return Math.Abs(apt[1].y - apt[0].y) * 1.0F / TextAPI.GetDeviceCaps(this._hdc,90);
		}

        /// <summary>
        /// 字体析构函数
        /// </summary>
        ~FontCharacter() 
        {
            Dispose();
        }

        // 脚本下取得一个字符的宽度
		public TextAPI.ABC GetCharAbcWidths(char c)
		{
			TextAPI.ABC abc = new TextAPI.ABC();			
			TextAPI.GetCharABCWidthsW(this._hdc,c,c,ref abc);
			if (_teEffect == TextEffect.Surround) // indent 0.025 inch two side
				abc.abcB += 4; // 600 * 0.025 = 15 pixels, ->tmp add 2*2=4                
			if(_fTextJustification < 0 ) // 两端空白距离的大小是一个负数: 压缩了
			{
				// Total advance A+B+C. Example: A=1, B=8, C=1 gives 10. With a justification of
				// -3, the else branch sets B=9 and C=-3, for an advance of 7. With -12 the advance
				// is reduced to 0.
				int nTemp = (int)(abc.abcA + abc.abcB + abc.abcC);
				float floatTemp = Math.Abs(_fTextJustification); 
				if(nTemp-floatTemp <= 0)
				{
					abc.abcA = 0;
					abc.abcB = (uint)(nTemp); //不除以72，因为textJustiFion存储为设定值的72倍
					abc.abcC = -(nTemp); //   已开启字体压缩功能，但压缩值过大，字符宽度已为0
				}
				else
				{
					abc.abcB = (uint)(nTemp - abc.abcA);
					abc.abcC = (int)_fTextJustification; // textJustiFion存储为设定值的72倍
					// 上也启了压缩字符的功能，但压缩值没有压缩掉这个字符的宽度不为0!!!!!!
				}
			} // 字符扩大了
			else if (_fTextJustification != 0.0F)
				abc.abcB += (uint) _fTextJustification; // 添加字符之间的空白。_fTextJustification存储为设定值的72倍
			return abc;
        }

        /// <summary>
        /// Same adjustment as above, but it uses the fj argument instead of the stored
        /// justification, which stays unchanged.
        /// </summary>
        public TextAPI.ABC GetCharAbcWidths(char c, float fj)
        {
            TextAPI.ABC abc = new TextAPI.ABC();
            TextAPI.GetCharABCWidthsW(this._hdc, c, c, ref abc);
            if (_teEffect == TextEffect.Surround) // indent 0.025 inch two side
                abc.abcB += 4; // 600 * 0.025 = 15 pixels, ->tmp add 2*2=4                
            if (fj < 0) // 两端空白距离的大小是一个负数: 压缩了
            {
                int nTemp = (int)(abc.abcA + abc.abcB + abc.abcC);
                float floatTemp = Math.Abs(fj);
                if (nTemp - floatTemp <= 0)
                {
                    abc.abcA = 0;
                    abc.abcB = (uint)(nTemp); //不除以72，因为textJustiFion存储为设定值的72倍
                    abc.abcC = -(nTemp); //   已开启字体压缩功能，但压缩值过大，字符宽度已为0
                }
                else
                {
                    abc.abcB = (uint)(nTemp - abc.abcA);
                    abc.abcC = (int)fj; // textJustiFion存储为设定值的72倍
                    // 上也启了压缩字符的功能，但压缩值没有压缩掉这个字符的宽度不为0!!!!!!
                }
            } // 字符扩大了
            else if (fj != 0.0F)
                abc.abcB += (uint)fj; // 添加字符之间的空白。_fTextJustification存储为设定值的72倍
            return abc;
        }
		public int GetCharWidth(char c)
		{
			TextAPI.ABC abc = new TextAPI.ABC();
			TextAPI.GetCharABCWidthsW(this._hdc,c,c,ref abc);						
			// Plain advance width, with no effect or justification applied.
			return (int)(abc.abcA + abc.abcB + abc.abcC);
		}

		public int GetCharExtentWidth(char c)
		{
			TextAPI.ABC abc = new TextAPI.ABC();
			TextAPI.GetCharABCWidthsW(this._hdc,c,c,ref abc);
			// Absolute A and C make overhangs count toward the extent instead of reducing it.
			return (int)(System.Math.Abs(abc.abcA)+ abc.abcB + System.Math.Abs(abc.abcC));
		}

        public int GetCharHeight()
        {
            // Cell height minus internal leading, i.e. the visible character height.
            return this._textMetric.tmHeight - this._textMetric.tmInternalLeading;
        }
		// 得到包含虚高度在内的字体高度，用于计算行高
		public int GetFontInternalHeight()
		{
			return this._textMetric.tmHeight;
		}

		// 返回虚高度在内的基线以上的高度
		public int GetFontInternalAscent()
		{
			return this._textMetric.tmAscent;
		}

		// 返回包含虚高度在内的基线以下的高度
		public int GetFontInternalDescent()
		{
			return this._textMetric.tmDescent;
		}
		
		// 取得OpenType脚本下的某个字符的描述符
		public TextAPI.GLYPHMETRICS GetTextGlyphMetrics(char c)
		{
			TextAPI.MAT2 mat = new TextAPI.MAT2();	// Transformation matrix
			//	the original coordinate space to the destination coordinate space.
			// 转换为合适的格式
			mat.eM11.value = 1;
			// Sets the diagonal to 1, making the matrix an identity transform.
			mat.eM22.value = 1;
			TextAPI.GLYPHMETRICS lpgm = new TextAPI.GLYPHMETRICS();
			return lpgm;
		}

        void IDisposable.Dispose()
        {
            // Explicit interface implementation forwarding to the public Dispose.
            this.Dispose();
        }

	}
}
