/*
 * Collects Win32 text, font, caret and coordinate functions from GDI32 and User32 as P/Invoke
 * declarations, together with the constants and marshaling layouts they take. LOGFONT is a
 * sequential class, so it is passed to native code by pointer; TFont hands an instance to
 * Font.ToLogFont to fill. The remaining structures and constant groups mirror the native layouts
 * and flags used with GetGlyphOutline, GetTextMetrics, the ABC-width calls, SetTextAlign and
 * DrawText. A few helpers do managed-side work: CopyLogFont copies a LOGFONT, PointSize2Logical
 * converts a point size to logical units, and CreateGDIColor packs a COLORREF.
 */
using System;
using System.Drawing;

namespace MyGraphics
{
    /// <summary>
    /// GDI API等のAPI関数がまとまっているクラスの処理
    /// </summary>
    public class TextAPI
    {
        #region 各種定数等
        /// <summary>
        /// Byte forms of the Win32 boolean and null values, for byte-sized fields such as lfItalic
        /// and lfUnderline.
        /// </summary>
        public const Byte TRUE = 1;
        public const Byte FALSE = 0;
        public const Byte NULL = 0;

        /// <summary>
        /// Face-name length in characters including the terminator; LOGFONT.lfFaceName uses it as
        /// SizeConst, and ENUMLOGFONTEX doubles it for byte buffers.
        /// </summary>
        public const Int32 LF_FACESIZE = 32;
        public const Int32 LF_FULLFACESIZE = 64;

        public const Int32 MM_MAX_NUMAXES = 16;
        /// <summary>
        /// Packs 'd' into the low byte and 'v' into the next byte above the 0x8000000 base.
        /// </summary>
        public const Int32 STAMP_DESIGNVECTOR = (0x8000000 + 'd' + ('v' << 8));

        /// <summary>
        /// Index values for GetDeviceCaps that return pixels per logical inch horizontally and
        /// vertically; PointSize2Logical uses the vertical one.
        /// </summary>
        public const Int32 LOGPIXELSX = 88;
        public const Int32 LOGPIXELSY = 90;

        /// <summary>
        /// All bits set, the value these GDI calls return on failure instead of a color or result.
        /// </summary>
        public const uint CLR_INVALID = 0xffffffff;

        /// <summary>
        /// Background modes for SetBkMode: TRANSPARENT leaves the background behind text untouched,
        /// and OPAQUE fills it with the background color.
        /// </summary>
        public const Int32 TRANSPARENT = 1;
        public const Int32 OPAQUE = 2;

        public const uint GDI_ERROR = 0xffffffff;

        #endregion

        #region 各種メソッド(通常API)
        /// <summary>
        /// With CharSet.Auto, string and character data are marshaled as UTF-16 on current Windows.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Int32 GetDeviceCaps(IntPtr hdc, Int32 nIndex);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool DPtoLP(IntPtr hdc, POINT[] lpPoints, Int32 nCount);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool LPtoDP(IntPtr hdc, POINT[] lpPoints, Int32 nCount);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetCharABCWidthsW(IntPtr hdc, uint uFirstChar, uint uLastChar, ref ABC lpabc);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetCharABCWidthsFloatW(IntPtr hdc, uint uFirstChar, uint uLastChar, ref ABCFLOAT lpABCF);
        /// <summary>
        /// Fills the TEXTMETRIC passed by reference with metrics of the font currently selected
        /// into hdc.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetTextMetrics(IntPtr hdc, ref TEXTMETRIC lptm);
        /// <summary>
        /// Fills lpBuffer with one width per character from iFirstChar to iLastChar, so the array
        /// needs at least iLastChar - iFirstChar + 1 entries.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetCharWidth(IntPtr hdc, uint iFirstChar, uint iLastChar, System.Int32[] lpBuffer);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern uint SetTextColor(IntPtr hdc, uint crColor);
        /// <summary>
        /// Returns the previously selected object, which the caller should select back when
        /// finished.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool TextOut(IntPtr hdc, Int32 nXStart, Int32 nYStart, string lpString, Int32 cbString);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern uint SetTextAlign(IntPtr hdc, uint fMode);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool SetTextJustification(IntPtr hdc, Int32 nBreakExtra, Int32 nBreakCount);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int SetTextCharacterExtra(IntPtr hdc, Int32 nCharExtra);
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int SetBkMode(IntPtr hdc, Int32 iBkMode);
        /// <summary>
        /// A count of -1 tells DrawText the string is null-terminated; the rectangle is passed by
        /// reference because DT_CALCRECT writes the measured bounds into it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Int32 DrawText(IntPtr hdc, string lpString, Int32 nCount, ref WndAPI.RECT lpRect, uint uFormat);
        /// <summary>
        /// With a zero cbBuffer and null lpvBuffer, GDI fills only the metrics and returns the
        /// buffer size the outline needs; lpmat2 must hold a transform, usually the identity.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("GDI32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Int32 GetGlyphOutline(IntPtr hdc, uint uChar, uint uFormat, out GLYPHMETRICS lpgm, uint cbBuffer, IntPtr lpvBuffer, ref MAT2 lpmat2);
        #endregion

        #region キャレット操作関数
        /// <summary>
        /// The caret functions take no strings, so they need no CharSet setting.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool CreateCaret(IntPtr hwnd, IntPtr hBitmap, Int32 nWidth, Int32 nHeight);
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool DestroyCaret();
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool GetCaretPos(ref POINT lpPoint);
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool HideCaret(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool SetCaretPos(Int32 X, Int32 Y);
        [System.Runtime.InteropServices.DllImport("user32")]
        public static extern bool ShowCaret(IntPtr hWnd);
        #endregion

        #region フォント（物理属性、論理属性）
        /// <summary>
        /// Passes the LOGFONT by pointer as the message's lParam.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, LOGFONT IParam);

        /// <summary>
        /// Returns an HFONT that must be selected into a device context to take effect and released
        /// with GDI's DeleteObject once no longer used.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr CreateFontIndirect(LOGFONT lplf);

        /// <summary>
        /// LOGFONT is a class, so plain assignment would only alias it. This helper builds a new
        /// instance field by field; sharing lfFaceName is harmless because strings are immutable.
        /// </summary>
        public static LOGFONT CopyLogFont(LOGFONT lf)
        {
            return new LOGFONT() { lfCharSet = lf.lfCharSet, lfClipPrecision = lf.lfClipPrecision, lfEscapement = lf.lfEscapement, lfFaceName = lf.lfFaceName, lfHeight = lf.lfHeight, lfItalic = lf.lfItalic, lfOrientation = lf.lfOrientation, lfOutPrecision = lf.lfOutPrecision, lfPitchAndFamily = lf.lfPitchAndFamily, lfQuality = lf.lfQuality, lfStrikeOut = lf.lfStrikeOut, lfUnderline = lf.lfUnderline, lfWeight = lf.lfWeight, lfWidth = lf.lfWidth };
        }

        /// <summary>
        /// Maps the vertical span of the requested size from device to logical units through
        /// DPtoLP, then divides by 72 and by divisor using integer division. For example, at 96 dpi
        /// with identity mapping, 12 points gives 96 * 12 = 1152, 1152 / 72 = 16, and with divisor
        /// 1 the result is 16. A zero divisor throws DivideByZeroException.
        /// </summary>
        public Int32 PointSize2Logical(IntPtr hdc, Int32 points, Int32 divisor)
        {
            POINT[] aryPoint = new POINT[2];

            aryPoint[0].x = 0; aryPoint[0].y = 0;
            aryPoint[1].x = 0; aryPoint[1].y = GetDeviceCaps(hdc, LOGPIXELSY) * points;
            TextAPI.DPtoLP(hdc, aryPoint, 2);
            return (Int32)(System.Math.Abs(aryPoint[1].y - aryPoint[0].y) / 72 / divisor);
        }
        #endregion

        #region 論理フォント属性定数
        //属性定数
        public class LFOutPrecision
        {
            /// <summary>
            /// Values for lfOutPrecision. They are declared Int32, so they must be cast to byte
            /// before assignment.
            /// </summary>
            public const Int32 OUT_DEFAULT_PRECIS = 0;
            public const Int32 OUT_STRING_PRECIS = 1;
            public const Int32 OUT_CHARACTER_PRECIS = 2;
            public const Int32 OUT_STROKE_PRECIS = 3;
            public const Int32 OUT_TT_PRECIS = 4;
            public const Int32 OUT_DEVICE_PRECIS = 5;
            public const Int32 OUT_RASTER_PRECIS = 6;
            public const Int32 OUT_TT_ONLY_PRECIS = 7;
            public const Int32 OUT_OUTLINE_PRECIS = 8;
            /// <summary>
            ///  Win98/2000以降のみ
            /// </summary>
            public const Int32 OUT_SCREEN_OUTLINE_PRECIS = 9;       
        }

        public class LFClipPrecision
        {
            /// <summary>
            /// The low four bits hold the base precision (CLIP_MASK); the shifted values are flags
            /// above them, combined with OR.
            /// </summary>
            public const Int32 CLIP_DEFAULT_PRECIS = 0;
            public const Int32 CLIP_CHARACTER_PRECIS = 1;
            public const Int32 CLIP_STROKE_PRECIS = 2;
            public const Int32 CLIP_MASK = 0xf;
            public const Int32 CLIP_LH_ANGLES = (1 << 4);
            public const Int32 CLIP_TT_ALWAYS = (2 << 4);
            public const Int32 CLIP_EMBEDDED = (8 << 4);
        } 
        
        public class LFQuality
        {
            public const Int32 DEFAULT_QUALITY = 0;
            public const Int32 DRAFT_QUALITY = 1;
            public const Int32 PROOF_QUALITY = 2;
            public const Int32 NONANTIALIASED_QUALITY = 3;
            public const Int32 ANTIALIASED_QUALITY = 4;
        }
        
        public class LFCharSet
        {
            /// <summary>
            /// Byte values for lfCharSet; HANGEUL and HANGUL are two spellings of the same value.
            /// </summary>
            public const byte ANSI_CHARSET = 0;
            public const byte DEFAULT_CHARSET = 1;
            public const byte SYMBOL_CHARSET = 2;
            public const byte SHIFTJIS_CHARSET = 128;
            public const byte HANGEUL_CHARSET = 129;
            public const byte HANGUL_CHARSET = 129;
            public const byte GB2312_CHARSET = 134;
            public const byte CHINESEBIG5_CHARSET = 136;
            public const byte OEM_CHARSET = 255;
            public const byte JOHAB_CHARSET = 130;
            public const byte HEBREW_CHARSET = 177;
            public const byte ARABIC_CHARSET = 178;
            public const byte GREEK_CHARSET = 161;
            public const byte TURKISH_CHARSET = 162;
            public const byte VIETNAMESE_CHARSET = 163;
            public const byte THAI_CHARSET = 222;
            public const byte EASTEUROPE_CHARSET = 238;
            public const byte RUSSIAN_CHARSET = 204;
            public const byte MAC_CHARSET = 77;
            public const byte BALTIC_CHARSET = 186;
        }
        
        public class LFFontFamilies
        {
            /// <summary>
            /// Family values sit in the high nibble and LFPitch values in the low bits; OR them
            /// together for lfPitchAndFamily, for example FF_SWISS | VARIABLE_PITCH = 32 | 2 = 34.
            /// </summary>
            public const byte FF_DONTCARE = 0;
            public const byte FF_ROMAN = (1 << 4);
            public const byte FF_SWISS = (2 << 4);
            public const byte FF_MODERN = (3 << 4);
            public const byte FF_SCRIPT = (4 << 4);
            public const byte FF_DECORATIVE = (5 << 4);
        }
        
        public class LFPitch
        {
            public const byte DEFAULT_PITCH = 0;
            public const byte FIXED_PITCH = 1;
            public const byte VARIABLE_PITCH = 2;
            public const byte MONO_FONT = 8;
        }
        
        public class LFWeights
        {
            /// <summary>
            /// Values for lfWeight; the later names are aliases sharing values with earlier ones,
            /// such as FW_REGULAR and FW_NORMAL at 400.
            /// </summary>
            public const Int32 FW_DONTCARE = 0;
            public const Int32 FW_THIN = 100;
            public const Int32 FW_EXTRALIGHT = 200;
            public const Int32 FW_LIGHT = 300;
            public const Int32 FW_NORMAL = 400;
            public const Int32 FW_MEDIUM = 500;
            public const Int32 FW_SEMIBOLD = 600;
            public const Int32 FW_BOLD = 700;
            public const Int32 FW_EXTRABOLD = 800;
            public const Int32 FW_HEAVY = 900;
            public const Int32 FW_ULTRALIGHT = 200;
            public const Int32 FW_REGULAR = 400;
            public const Int32 FW_DEMIBOLD = 600;
            public const Int32 FW_ULTRABOLD = 800;
            public const Int32 FW_BLACK = 900;
        }
        #endregion

        #region 論理フォント属性構造体
        //属性定義
        [System.Runtime.InteropServices.StructLayout(
              System.Runtime.InteropServices.LayoutKind.Sequential,
              CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public class LOGFONT    
        {
            //主に指定すべきメンバ
            public Int32 lfHeight;                  //高さ
            /// <summary>
            /// A width of 0 lets GDI choose one matching the height's aspect.
            /// </summary>
            public Int32 lfWidth;                   //幅
            public Int32 lfEscapement;              //文字送りの角度(1/10度単位で設定)
            public Int32 lfOrientation;             //文字の角度(1/10度単位で設定)
            public Int32 lfWeight;                  //文字の太さ
            public byte lfItalic;                   //斜体
            public byte lfUnderline;                //下線
            public byte lfStrikeOut;                //打ち消し線
            public byte lfCharSet;                  //文字セット
            public byte lfOutPrecision;             //出力精度
            public byte lfClipPrecision;            //クリッピング精度
            public byte lfQuality;                  //出力品質
            public byte lfPitchAndFamily;           //字幅の指定と字族の指定

            /// <summary>
            /// Marshaled as a fixed 32-character buffer whose last slot is the terminator, so at
            /// most 31 characters reach native code.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = TextAPI.LF_FACESIZE)]
            public string lfFaceName;               //フォント名
        }
        #endregion

        #region EnumFontFamilies付随定義・構造体

        //フォント列挙用構造体
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class ENUMLOGFONTEX
        {
            /// <summary>
            /// The LOGFONT instance and byte arrays are created up front so that native code has
            /// storage to write into.
            /// </summary>
            public LOGFONT elfLogFont = new LOGFONT();
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = TextAPI.LF_FULLFACESIZE * 2)]
            public byte[] elfFullName = new byte[TextAPI.LF_FULLFACESIZE * 2];
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = TextAPI.LF_FACESIZE * 2)]
            public byte[] elfStyle = new byte[TextAPI.LF_FACESIZE * 2];
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = TextAPI.LF_FACESIZE * 2)]
            public byte[] elfScript = new byte[TextAPI.LF_FACESIZE * 2];
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class DESIGNVECTOR
        {
            public uint dvResereved;
            public uint dvNumAxes;

            /// <summary>
            /// Sixteen entries, matching MM_MAX_NUMAXES.
            /// </summary>
            public Int32[] dvValues = new Int32[16];
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class ENUMLOGFONTEXDV
        {
            /// <summary>
            /// Both parts are created up front for the same reason as in ENUMLOGFONTEX.
            /// </summary>
            public ENUMLOGFONTEX elfEnumLogFontEx = new ENUMLOGFONTEX();

            public DESIGNVECTOR elfDesigVector = new DESIGNVECTOR();
        }
        #endregion

        #region テキストアラインのオプション
        public class TextAlignOptions
        {
            /// <summary>
            /// Flags for SetTextAlign, combined with one horizontal and one vertical value by OR.
            /// TA_CENTER (6) contains TA_RIGHT's bit 2, and TA_BASELINE (24) contains TA_BOTTOM's
            /// bit 8, so test them against a mask rather than by a single bit.
            /// </summary>
            public const uint TA_NOUPDATECP = 0;
            public const uint TA_UPDATECP = 1;
            // 横方向に揃える
            public const uint TA_LEFT = 0;
            public const uint TA_RIGHT = 2;
            public const uint TA_CENTER = 6;
            // 縦方向に揃える
            public const uint TA_TOP = 0;
            public const uint TA_BOTTOM = 8;
            public const uint TA_BASELINE = 24;
            // アラビア文字やヘブライ文字では右から左へ書くこともある。
            // そのような場合はこれをORする必要がある。通常は0で構わない。
            public const uint TA_RTLREADING = 256;
            // 縦書きのときは、TA_TOPの代わりにこれを使う。
            public const uint VTA_BASELINE = TA_BASELINE;
            public const uint VTA_LEFT = TA_BOTTOM;
            public const uint VTA_RIGHT = TA_TOP;
            public const uint VTA_CENTER = TA_CENTER;
            public const uint VTA_BOTTOM = TA_RIGHT;
            public const uint VTA_TOP = TA_LEFT;
        }
        #endregion

        #region DrawTextのオプション
        public class DTFormat
        {
            /// <summary>
            /// DrawText format flags are combined with OR; DT_TOP and DT_LEFT are zero, so they are
            /// the defaults when no other alignment bit is set.
            /// </summary>
            public const UInt32 DT_TOP = 0 ;
            public const UInt32 DT_LEFT = 0 ;
            public const UInt32 DT_CENTER = 1 ;
            public const UInt32 DT_RIGHT = 2 ;
            public const UInt32 DT_VCENTER = 4 ;
            public const UInt32 DT_BOTTOM = 8 ;
            public const UInt32 DT_WORDBREAK = 16 ;
            public const UInt32 DT_SINGLELINE = 32 ;
            public const UInt32 DT_EXPANDTABS = 64 ;
            public const UInt32 DT_TABSTOP = 128 ;
            public const UInt32 DT_NOCLIP = 256 ;
            public const UInt32 DT_EXTERNALLEADING = 512 ;
            public const UInt32 DT_CALCRECT = 1024 ;
            public const UInt32 DT_NOPREFIX = 2048 ;
            public const UInt32 DT_INTERNAL = 4096 ;
            public const UInt32 DT_EDITCONTROL = 8192 ;
            public const UInt32 DT_PATH_ELLIPSIS = 16384 ;
            public const UInt32 DT_END_ELLIPSIS = 32768 ;
            public const UInt32 DT_MODIFYSTRING = 65536 ;
            public const UInt32 DT_RTLREADING = 131072 ;
            public const UInt32 DT_WORD_ELLIPSIS = 262144 ;
        }
        #endregion

        #region アウトライン取得用の構造体と定数
        /// <summary>
        /// The field order puts fract before value, matching the native 16.16 fixed-point layout.
        /// </summary>
        public struct FIXED
        {
            public ushort fract;
            public short value;

            public float ToFloat()
            {
                // Adds the fraction scaled by 0xffff to the integer part. For example, value 1
                // with fract 32768 gives about 1.5, and value -1 with fract 32768 gives about
                // -0.5.
                return ((float)this.value) + ((float)this.fract) / (0xffff * 1.0f);
            }
        }

        public struct POINTFX
        {
            [System.Runtime.InteropServices.MarshalAs(
               System.Runtime.InteropServices.UnmanagedType.Struct)]
            public FIXED x;
            [System.Runtime.InteropServices.MarshalAs(
               System.Runtime.InteropServices.UnmanagedType.Struct)] 
            public FIXED y;

            /// <summary>
            /// Converts both fixed-point coordinates with FIXED.ToFloat.
            /// </summary>
            public PointF ToPointF()
            {
                return new PointF(this.x.ToFloat(), this.y.ToFloat());
            }
        }

        //アウトライン取得フラグ定数
        public class GGOConstants
        {
            /// <summary>
            /// Values for GetGlyphOutline's uFormat; GGO_GLYPH_INDEX is OR-ed with one of the
            /// others to treat uChar as a glyph index. They are int while the parameter is uint, so
            /// a cast is needed.
            /// </summary>
            public const int GGO_METRICS = 0;
            public const int GGO_BITMAP = 1;
            public const int GGO_NATIVE = 2;
            public const int GGO_BEZIER = 3;
            public const int GGO_GRAY2_BITMAP = 4;
            public const int GGO_GRAY4_BITMAP = 5;
            public const int GGO_GRAY8_BITMAP = 6;
            public const int GGO_GLYPH_INDEX = 0x0080;
        }
        #endregion

        #region GDIAPI用構造体
        [Serializable]
        public struct ABC
        {
            /// <summary>
            /// A and C are signed spacings that can be negative for overhangs, and B is the
            /// unsigned width of the glyph's ink; the full advance is A + B + C.
            /// </summary>
            public int abcA;
            public uint abcB;
            public int abcC;
        }

        [System.Runtime.InteropServices.StructLayout(
                System.Runtime.InteropServices.LayoutKind.Sequential,
                CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public struct ABCFLOAT
        {
            /// <summary>
            /// Floating-point counterpart of ABC, filled by GetCharABCWidthsFloatW.
            /// </summary>
            public float   abcfA;
            public float   abcfB;
            public float   abcfC;
        };

        public struct GLYPHMETRICS
        {
            public uint gmBlackBoxX;    //字形を囲む四角形の幅(文字のビットマップを格納するために必要な幅)
            public uint gmBlackBoxY;    //字形を囲む四角形の高さ(文字のビットマップを格納するために必要な高さ)
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public POINT gmptGlyphOrigin;//字形を囲む四角形の左上隅の座標
            /// <summary>
            /// Distance to the next glyph's origin; for horizontal text the Y part is usually 0.
            /// </summary>
            public short gmCellIncX;    //次の文字を描画する位置までの横方向の距離
            public short gmCellIncY;    //次の文字を描画する位置までの縦方向の距離
        }

        public struct MAT2
        {

            /// <summary>
            /// Transform applied by GetGlyphOutline; the identity has eM11 and eM22 equal to value
            /// 1 with fract 0, and eM12 and eM21 equal to zero.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public FIXED eM11;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public FIXED eM12;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public FIXED eM21;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public FIXED eM22;

        }

        public struct POINT
        {
            /// <summary>
            /// Used for the DPtoLP and LPtoDP arrays, caret positions and
            /// GLYPHMETRICS.gmptGlyphOrigin.
            /// </summary>
            public Int32 x;
            public Int32 y;
        }

        public struct TEXTMETRIC
        {
            public Int32 tmHeight;
            public Int32 tmAscent;
            public Int32 tmDescent;
            public Int32 tmInternalLeading;
            public Int32 tmExternalLeading;
            public Int32 tmAveCharWidth;
            public Int32 tmMaxCharWidth;
            public Int32 tmWeight;
            public Int32 tmOverhang;
            public Int32 tmDigitizedAspectX;
            public Int32 tmDigitizedAspectY;
            /// <summary>
            /// ushort fields match the wide-character TEXTMETRIC that GetTextMetrics fills under
            /// CharSet.Auto.
            /// </summary>
            public ushort tmFirstChar;
            public ushort tmLastChar;
            public ushort tmDefaultChar;
            public ushort tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        }

        public struct TTPOLYCURVEHEAD
        {
            /// <summary>
            /// Kind of curve record; cpfx is the number of POINTFX points that follow it in the
            /// outline buffer.
            /// </summary>
            public short wType;
            public short cpfx;
        }

        public struct TTPOLYGONHEADER
        {
            /// <summary>
            /// Byte size of this polygon's whole record, used to step to the next polygon header in
            /// a GetGlyphOutline buffer.
            /// </summary>
            public Int32 cb;
            public Int32 dwType;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            public POINTFX pfxStart;
        }
        #endregion

        #region 色指定API(GDI32のCOLORREF互換関数)
        public static uint CreateGDIColor(byte r, byte g, byte b)
        {
            // Packs red into the low byte, green into the next and blue into the third, as
            // COLORREF expects. For example, r 255, g 128, b 0 gives 255 + 32768 = 33023
            // (0x0080FF). The maximum is 0xFFFFFF, so the result always fits in uint.
            return Convert.ToUInt32(r + (g * 256) + (b * 256 * 256));
        }
        #endregion
    }
}
