/*
 * Holds the layout state of an editable text object made of paragraphs on a page, and the setters
 * that change the font name, size and italic style of the selected characters. Width, Height,
 * Center and ExtentWidth are computed from the paragraph list, and what they measure switches with
 * the vertical text type. Each font setter follows one order: apply the change to a copy, compare
 * the copy with the page's valid size and report widths through RowItem.adddelegate, then apply
 * the change to this text, re-align it with EndDrag and redraw the page. A failing check throws an
 * Exception whose Chinese or English message is chosen by _ldLanguage, before this text is
 * touched. Position hands each move's delta to PositionChanged, and for double-line text it only
 * accepts a move under the offset, alignment and flag rules.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using SPDATA;
namespace MyGraphics
{
    [Serializable]
    public partial class GText : GBase
    {
        #region 成员变量
        /// <summary>
        /// Fields marked NonSerialized hold runtime editing state. They come back at their type
        /// defaults after deserialization.
        /// </summary>
        [NonSerialized]
        //文本Parent
        private Panel _pnlParent;
        /// <summary>
        /// Serialized with the object, unlike the NonSerialized fields around it, and read and
        /// written through InsertCurrentPage without any checks.
        /// </summary>
        private int _insertCurrentPage;
        /// <summary>
        /// This is a one-shot flag that lets the next double-line position assignment through. The
        /// Position setter clears it after every applied move.
        /// </summary>
        private bool _ismoveSit;
        [NonSerialized]
        //当前字体
        private TFont _tfCurrentFont;
        /// <summary>
        /// This field is non-serialized, so a deserialized object starts with auto truncation off,
        /// meaning the fit checks are active.
        /// </summary>
        [NonSerialized]
        private bool _bAutoTruncation = false;
        /// <summary>
        /// This is read when the caret is created in the Parent setter. Later changes are not
        /// pushed to an existing caret.
        /// </summary>
        public   bool _bVerticalText = false;

        /// <summary>
        /// Serialized. FontItalic sets it to true when the width report hands back 0 and the change
        /// is dropped, and clears it when italic is set with no selection. Is_Italic exposes it.
        /// </summary>
        private bool _isitalic = false;
        /// <summary>
        /// Serialized and exposed read-only through Is_Bold.
        /// </summary>
        private bool _isbold = false;

        [NonSerialized]
        private FontCallBackHandler _fontCallBack;
        [NonSerialized]
        private SelectionChangedCallBackHandler _selectionChangedCallBack;
        [NonSerialized]
        private UndoRedoCallBackHandler _undoRedoCallBack;

        [NonSerialized]
        //是否文本控件获得鼠标焦点
        private bool _bFocused;
        /// <summary>
        /// Replaced by the Parent setter each time a different panel is assigned, and it takes the
        /// vertical settings at that moment.
        /// </summary>
        [NonSerialized]
        //光标
        private CaretManager _cmCaret;
        [NonSerialized]
        //剪切区域
        private Rectangle _rtClip;
        [NonSerialized]
        //是否文本控件处于活动状态
        private bool _bActivity;
        [NonSerialized]
        //鼠标是否移动
        private bool _bMouseMoved;
        [NonSerialized]
        //纪录当前处理编辑文本的模式
        private TextJobModes _tjCurrentJob;
        [NonSerialized]
        //用于设定行选择区域的鼠标指针
        private Cursor _crsSelectRow;
        [NonSerialized]
        //用于设定文本拖拽的鼠标指针
        private Cursor _crsDrag;
        [NonSerialized]
        //垂直文本鼠标移动用Cursor
        private Cursor _crsVertical;
        [NonSerialized]
        //滚动处理
        private ScrollHandler _ScrollCallBack;
        [NonSerialized]
        //当前所编辑段落的模式
        private bool _bParagraphHeightChanged;

        [NonSerialized]
        private bool _bParagraphsUnited;
        [NonSerialized]
        //中文输入是否取得Focus
        private bool _bCompositing;

        [NonSerialized]
        //输入法的监控对象
        private uint _hZALVERO;

        [NonSerialized]
        //输入法定位参数，与字体高度有关
        private int _nCompositionWindowTop;

        [NonSerialized]
        //是否整体刷新
        private bool _bInvalidateAll = false;

        /// <summary>
        /// This field is non-serialized, so it is not restored with the object. Because binary
        /// deserialization does not run field initializers, it is left at the enum's default rather
        /// than re-read from SP_Editor.frmMain.Language.
        /// </summary>
        [NonSerialized]
        //当前语言类别
        private SP_Editor.LanguageDef _ldLanguage=SP_Editor.frmMain.Language;

        /// <summary>
        /// Serialized. The Position setter treats it as a standing permission for double-line
        /// moves, and unlike _ismoveSit it is not cleared when a move is applied.
        /// </summary>
        private bool _isInportDobline = false;
        /// <summary>
        /// Serialized. When true, the Position setter drops its equal-value skip and uses the
        /// double-line gate on both line offsets, the alignment and the two flags instead.
        /// </summary>
        private bool isDoubleLine = false;
        private bool _isSelectSN = false;
        #endregion

        #region 属性
        /// <summary>
        /// A new caret is built only when the panel actually changes. The panel is stored even if
        /// building the caret throws, because that exception is swallowed.
        /// </summary>
        public Panel Parent
        {
            set
            {
                // Assigning the same panel again, including null twice in a row, keeps the
                // existing caret and its vertical settings untouched.
                if (_pnlParent == value) return;
                _pnlParent = value;

                try
                {
                    // If the constructor throws, the assignment never happens and _cmCaret keeps
                    // its previous caret or null. If a later setting throws, the new caret stays
                    // with only the settings made before the failure.
                    _cmCaret = new CaretManager(value);
                    // The vertical settings are copied into the caret only here, when the panel
                    // changes.
                    _cmCaret.VerticalText = _bVerticalText;
                    _cmCaret.VerticalType = _verticalType;
                }
                catch (Exception)
                {
                }
            }
        }

        public int InsertCurrentPage
        {
            get
            {
                return _insertCurrentPage;
            }
            set
            {
                _insertCurrentPage = value;
            }
        }

        //当前页偏移
        public PointF PageOffset
        {
            // The font setters add this offset to the page margin when they compute where centred
            // text should start, across in X and down in Y.
            get
            {
                return _pfPageOffset;
            }
            set
            {
                _pfPageOffset = value;
            }
        }

        //横式排版方式
        public TextAlign textalign
        {
            // Reads and writes the same _ntextalign that the font setters test for Center and Left
            // re-alignment and that the Position setter compares with Left.
            get
            {
                return _ntextalign;
            }
            set
            {
                _ntextalign = value;
            }
        }

        /// 页左上留白
        public SizeF PageMargin
        {
            // In the centring formulas the Width is added to X and the Height to Y, ahead of half
            // the free space in PageValidSize.
            get
            {
                return _sfPageMargin;
            }
            set
            {
                _sfPageMargin = value;
            }
        }

        /// 页有效区域
        public SizeF PageValidSize
        {
            // Its Height and Width are the limits a trial copy is compared with, and the area
            // inside which the font setters centre the text.
            get
            {
                return _sfPageValidSize;
            }
            set
            {
                _sfPageValidSize = value;
            }
        }
        public Point Position
        {
            // Returns the stored top-left point. Center is derived from it using the current Width
            // and Height.
            get
            {
                return _ptTopLeft;
            }
            set
            {
                // For double-line text, an assignment is ignored while both line offsets are 0,
                // the alignment is not Left, and neither the move flag nor the import flag is set.
                // Equal values are not skipped in this mode.
                if (isDoubleLine)
                {
                    // With both offsets 0, Center alignment and both flags false, assigning
                    // (10,20) changes nothing and PositionChanged is not called.
                    if (doublelineOffsetWidth[0] == 0 && doublelineOffsetWidth[1] == 0 && textalign != TextAlign.Left && !_ismoveSit && !_isInportDobline)
                    {
                        return;
                    }
                }
                else
                {
                    // An equal point returns early here, so outside double-line mode
                    // PositionChanged is not called with a zero delta.
                    if (value == _ptTopLeft) return;
                }
                // PositionChanged receives the delta from the old top-left, so it must run before
                // _ptTopLeft is overwritten. The move flag is then cleared, making each move
                // permission good for one assignment only.
                PositionChanged(value.X - _ptTopLeft.X, value.Y - _ptTopLeft.Y);
                _ismoveSit = false;
                _ptTopLeft = value;
            }
        }
        public bool IsMoveSit
        {
            get
            {
                return _ismoveSit;
            }
            // Callers set this just before assigning Position. After an applied move it reads
            // false again, while a move that the double-line gate blocks leaves it as set.
            set
            {
                _ismoveSit = value;
            }
        }

        /// <summary>
        /// The Escapement2700 types place the centre left of X, and the Escapement0 and
        /// Escapement900 types place it right and below. All other vertical types place it above Y.
        /// Halving is integer division, so a width of 7 adds 3.
        /// </summary>
        public override Point Center
        {
            get
            {
                //横向
                if (!VerticalText)
                {
                    // With top-left (100,50), width 40 and height 21, the centre is (120,60),
                    // because 21 / 2 is 10.
                    return new Point(_ptTopLeft.X + this.Width / 2, _ptTopLeft.Y + this.Height / 2);
                }
                //竖向
                else
                {

                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // For these types with top-left (100,50), width 40 and height 20, the
                        // centre is (80,60).
                        return new Point(_ptTopLeft.X - this.Width / 2, _ptTopLeft.Y + this.Height / 2);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        return new Point(_ptTopLeft.X + this.Width / 2, _ptTopLeft.Y + this.Height / 2);
                    }
                    else
                    {
                        // With top-left (100,50), width 40 and height 20, the centre is (120,40).
                        return new Point(_ptTopLeft.X + this.Width / 2, _ptTopLeft.Y - this.Height / 2);
                    }
                }
            }

        }

        /// <summary>
        /// Horizontal text and the Escapement0 and Escapement900 types stack paragraphs, so height
        /// is their sum. Other vertical types lay paragraphs across, so height is the largest
        /// paragraph width. Without paragraphs it is 0.
        /// </summary>
        public int Height
        {
            get
            {
                //横向
                if (!VerticalText)
                {
                    // Paragraph heights 20, 30 and 25 give 75.
                    int nHeight = 0;
                    foreach (ParagraphItem item in _paragraphItems)
                        nHeight += item.Height;
                    return nHeight;
                }
                //竖向
                else
                {
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int nHeight = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                            nHeight += item.Height;
                        return nHeight;
                    }
                    else
                    {
                        int nHeight = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {

                            // Paragraph widths 30, 45 and 20 give 45.
                            nHeight = Math.Max(nHeight, item.Width);
                        }
                        return nHeight;
                    }
                }
            }
        }
        /// <summary>
        /// This returns the ABC widths of the paragraph with the largest extent width, taking the
        /// first on a tie because the comparison is strict. With no paragraphs, or only zero extent
        /// widths, it returns a default ABC.
        /// </summary>
        public TextAPI.ABC ABCWidth
        {
            get
            {
                TextAPI.ABC abc = new TextAPI.ABC();
                int tmp = 0;
                foreach (ParagraphItem item in _paragraphItems)
                {
                    if (item.ExtentWidth > tmp)
                    {
                        tmp = item.ExtentWidth;
                        abc = item.ABCWidth;
                    }
                }
                return abc;
            }
        }
        /// 文本宽度，取每个段落宽度中的最大值
        public int Width
        {
            // Width mirrors Height: where Height sums paragraph heights, Width takes the largest
            // paragraph width, and where Height takes the largest width, Width sums paragraph
            // heights. With no paragraphs it is 0.
            get
            {


                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int nWidth = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            nWidth = Math.Max(nWidth, item.Width);
                        }
                        return nWidth;
                    }
                    else
                    {
                        int nWidth = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            // Two paragraphs with heights 20 and 30 give a width of 50 for these
                            // types.
                            nWidth += item.Height;
                        }
                        return nWidth;
                    }
                }
                else
                {
                    int nWidth = 0;
                    foreach (ParagraphItem item in _paragraphItems)
                    {
                        nWidth = Math.Max(nWidth, item.Width);
                    }
                    return nWidth;
                }
            }
        }
        /// <summary>
        /// This is the largest paragraph extent width, or 0 without paragraphs.
        /// </summary>
        public int ExtentWidth
        {
            get
            {
                int nExtentWidth = 0;
                foreach (ParagraphItem item in _paragraphItems)
                {
                    nExtentWidth = Math.Max(nExtentWidth, item.ExtentWidth);
                }
                return nExtentWidth;
            }
        }

        public TFont CurrentFont
        {
            get
            {
                return _tfCurrentFont;
            }
            set
            {
                // The stored font is replaced whether or not text is selected.
                _tfCurrentFont = value;
                // This applies the font to a non-empty selection directly, without the fit checks
                // the FamilyName, FontSize and FontItalic setters run.
                if (!_urSelectedRange.IsEmpty())
                {
                    SetFont(_tfCurrentFont, _urSelectedRange.Sorted());
                }
            }
        }

        public List<ParagraphItem> paragraphitem
        {
            get
            {
                // The same list object held in _paragraphItems is returned, so adding or removing
                // items through it changes this text directly, and the setter swaps the whole list
                // reference.
                return _paragraphItems;
            }
            set
            {
                _paragraphItems = value;
            }
        }
        //设置是否允许自动Check
        public bool AutoTruncationFlag
        {
            get
            {
                return _bAutoTruncation;
            }
            // Setting true skips the trial-copy checks in FamilyName, FontSize and FontItalic.
            // FamilyName's final height check runs either way.
            set
            {
                _bAutoTruncation = value;
            }
        }
        public bool Is_Italic
        {
            get
            {
                return _isitalic;
            }
        }
        public bool Is_Bold
        {
            get
            {
                return _isbold;
            }
        }
        //是否存在SrialNumber标记
        public bool HasSN
        {
            get
            {
                // This is true when at least one serial number range is recorded.
                if (_lsSNRange.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Only the first row of each paragraph is read, so every paragraph must have at least one
        /// row. It returns 0 when there are no paragraphs.
        /// </summary>
        private int FindRim(GText gt)
        {
            int maxrow = 0;
            for (int i = 0; i < gt.paragraphitem.Count; i++)
            {
                // Reads the text passed in, not this one. First rows with 2, 5 and 1 rim
                // rectangles give 5.
                maxrow = Math.Max(gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count, maxrow);
            }
            return maxrow;
        }
        #region 设置当前字体名称
        public string FamilyName
        {
            get
            {
                // Returns the name of the current font, which is not necessarily the font of the
                // selected characters.
                return _tfCurrentFont.FamilyName;
            }
            set
            {

                // Every check below runs before anything on this text changes, so a throw leaves
                // the fonts, the characters and the position as they were.
                if (!_urSelectedRange.IsEmpty())
                {
                    /*--------------添加之前进行文字高度限定检测-----------*/
                    if (!_bAutoTruncation)
                    {
                       
                        // The new font name is first tried on a copy, so the text itself is
                        // untouched if any check below throws.
                        GText gt=(GText)this.Copy();
                        gt.SetFontFamily(value, _urSelectedRange.Sorted());
                        // Only the Chinese and English language values raise here. Any other
                        // language value falls through to the next check.
                        if (gt.Height > _sfPageValidSize.Height)
                        {
                            if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                            {
                                throw new Exception("设置字体名失败！内容超高！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.English)
                            {
                                throw new Exception("Set font name faild !Character size exceeds limit!");
                            }
                        }
                        // When the trial width exceeds the page width and selectauto for the
                        // current page is 1, a width under 389 on a page at most 389 wide is
                        // reported through adddelegate and the change goes on. Every other
                        // over-wide case reports 1000 and throws.
                        if (gt.Width > _sfPageValidSize.Width)
                        {
                               // The relaxed rule is taken only when the RowItem.selectauto entry
                               // at RowItem.currentpage is 1. Any other value throws for Chinese
                               // or English without calling adddelegate.
                               if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                // With a page width of 300, a trial width of 350 passes both
                                // tests, 350 is reported and the change goes on. A trial width of
                                // 400 fails the first test, so 1000 is reported and the setter
                                // throws.
                                if (gt.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gt.Width < 389)
                                    {
                                        // The return value of adddelegate is ignored here, unlike
                                        // the fitting case below, where 0 cancels the change.
                                        RowItem.adddelegate(gt.Width);
                                    }
                                    else
                                    {
                                        RowItem.adddelegate( 1000);
                                        if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                        {
                                            throw new Exception("设置字体名失败！内容超长！");
                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                        {
                                            throw new Exception("Set font name failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    RowItem.adddelegate(1000);
                                    if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                    {
                                        throw new Exception("设置字体名失败！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                    {
                                        throw new Exception("Set font name failed! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置字体名失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set font name failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            // When the text fits, a width under 389 is reported through
                            // adddelegate. If that call returns 0, the copy is released and the
                            // setter returns without changing the font. A width of 389 or more
                            // reports 1000 and throws.
                            if (gt.Width < 389)
                            {

                                if (RowItem.adddelegate(gt.Width) == 0)
                                {
                                    gt.Dispose();
                                    gt = null;
                                    System.GC.Collect();
                                    return;
                                }
                               
                            }
                            else
                            {
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置字体名失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set font name failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        //粗体以及斜体字体设置限定
                        if (VerticalText && (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            if (FontBold || FontItalic)
                            {
                                // The style code comes from this text's current bold and italic
                                // state, not from the copy: 2 for both, 1 for bold only and 0 for
                                // italic only.
                                int temp = 0;
                                if (FontBold && FontItalic)
                                {
                                    temp = 2;
                                }
                                else if (FontItalic)
                                {
                                    temp = 0;
                                }
                                else if (FontBold)
                                {
                                    temp = 1;
                                }
                                // Paragraph indices run from the first selected paragraph up to
                                // the last, inclusive.
                                int iparacount = Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex);
                                // For a selection from paragraph 3 back to paragraph 1, iparafirst
                                // is 1 and iparacount is 2, so paragraphs 1, 2 and 3 are checked.
                                int iparafirst = Math.Min(_urSelectedRange.StartParagraphIndex, _urSelectedRange.EndParagraphIndex);
                                for (int iparaindex = iparafirst; iparaindex <= iparafirst + iparacount; iparaindex++)
                                {
                                    int extensionWidth = gt.paragraphitem[iparaindex]._rowItems[0].ExtentWidth;
                                    // The sub index difference is the same for every paragraph in
                                    // the range. Equal start and end sub indices make it 0, so no
                                    // character is checked.
                                    int iRowcoaunt = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);
                                    // The selection may run backwards, with its start after its
                                    // end. The character loop always starts one past the smaller
                                    // sub index and covers the difference. For start 5 and end 2
                                    // it reads characters 3, 4 and 5.
                                    if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                    {
                                        for (int i = 0; i < iRowcoaunt; i++)
                                        {
                                            // For each selected character on the copy, this adds
                                            // the character's extent width (for its font size and
                                            // style code) to the row baseline Y. It then subtracts
                                            // two and a half descents and the text's top, and
                                            // compares the result with the text height. The
                                            // descent product is truncated as an integer, so a
                                            // descent of 3 gives 3 * 5 / 2 = 7.
                                            if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - gt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - gt.Position.Y)>gt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                                {
                                                    throw new Exception("设置字体名失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                                {
                                                    throw new Exception("Set font name failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int i = 0; i < iRowcoaunt; i++)
                                        {
                                            // Here the selection runs forward, so characters from
                                            // StartSubIndex + 1 are read and the baseline and
                                            // descent come from StartIndex. For start 2 and end 5
                                            // it reads characters 3, 4 and 5.
                                            if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - gt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - gt.Position.Y) > gt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                                {
                                                    throw new Exception("设置字体名失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                                {
                                                    throw new Exception("Set font name failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Reached only when every check passed or did not apply. The copy is
                        // disposed and a garbage collection is forced before the real change.
                        gt.Dispose();
                        gt = null;
                        System.GC.Collect();
                    }
                    /*--------------添加之前进行文字高度限定检测-----------*/
                    GText copy = (GText)this.Copy();
                    copy.SetFontFamily(value, _urSelectedRange.Sorted());
                    if (copy.Height > _sfPageValidSize.Height)
                    {
                        if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                        {
                            throw new Exception("设置字体名失败！内容超高！");
                        }
                        else if (_ldLanguage == SP_Editor.LanguageDef.English)
                        {
                            throw new Exception("Set font name faild !Character size exceeds limit!");
                        }
                    }
                    copy.Dispose();
                    System.GC.Collect();
                    // The current font takes the name first, then SetFontFamily applies it to the
                    // sorted selection range. Width and Height below are therefore measured with
                    // the new font.
                    _tfCurrentFont.FamilyName = value;
                    SetFontFamily(value, _urSelectedRange.Sorted());
                    //重新排列
                    if (_ntextalign == TextAlign.Center)
                    {
                        // For double-line text, each of the first two paragraphs is centred on its
                        // own. The expression reduces to the centred X minus that paragraph's
                        // Location.X, so with margin 10, valid width 300, paragraph width 80 and
                        // location 95 the offset is (int)120.5 - 95 = 25. This needs at least two
                        // paragraphs.
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[0].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[1].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        // Both arguments are offsets from the current top-left to the centred
                        // spot. With PageOffset (0,0), margin (10,20), valid size (300,400), Width
                        // 80, Height 100 and top-left (40,50), X is (int)(10 + 110 + 0.5 - 40) =
                        // 80 and Y is (int)(20 + 150 - 50 + 0.5) = 120.
                        EndDrag((int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - Width) / 2.0f + 0.5f - _ptTopLeft.X), (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        // Left alignment moves nothing horizontally and clears both line offsets.
                        // The text is only re-centred vertically.
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // Only the Y term is non-zero. With margin height 20, valid height 400,
                        // Height 100 and top Y 50, the text moves down by 120.
                        EndDrag(0, (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    // The page is redrawn only when a selection was changed.
                    InvalidatePage();
                }
                else
                {
                    // With no selection, only the current font's name changes. The text is not
                    // modified, checked or redrawn.
                    _tfCurrentFont.FamilyName = value;
                }
            }
        }
        #endregion

        #region 设置当前字体大小
        public float FontSize
        {
            get
            {
                // Returns the size of the current font, not of the selected characters.
                return _tfCurrentFont.FontSize;
            }
            set
            {
                // The same order as for the font name applies: try on a copy, check the width, run
                // the vertical style check, then apply and re-align. Here the copy check covers
                // the width but not the overall height.
                if (!_urSelectedRange.IsEmpty())
                {
                    /*--------------添加之前进行文字高度限定检测-----------*/
                    if (!_bAutoTruncation)
                    {
                        // The copy gets the new size on the same sorted range that the real change
                        // will use, so the measured Width matches what applying it would produce.
                        GText gt = (GText)this.Copy();
                        gt.SetFontSize(value, _urSelectedRange.Sorted());
                        // A copy that fits reports its width when that is under 389, and a report
                        // of 0 cancels the change. A width of 389 or more reports 1000 and throws.
                        if (gt.Width > _sfPageValidSize.Width)
                        {
                            // Same gate as for the font name: the relaxed path needs the
                            // RowItem.selectauto entry for RowItem.currentpage to be 1, and
                            // otherwise the setter throws without any report.
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                // A trial width of 350 on a page 300 wide passes and reports 350.
                                // On a page 390 wide the second test fails, so 1000 is reported
                                // and the setter throws.
                                if (gt.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gt.Width < 389)
                                    {
                                        RowItem.adddelegate(gt.Width);
                                    }
                                    else
                                    {
                                        RowItem.adddelegate(1000);
                                        if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                        {
                                            throw new Exception("设置字号失败！内容超长！");

                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                        {
                                            throw new Exception("Set character size failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    RowItem.adddelegate(1000);
                                    if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                    {
                                        throw new Exception("设置字号失败！内容超长！");

                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                    {
                                        throw new Exception("Set character size failed! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置字号失败！内容超长！");

                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set character size failed! Segment length exceeds limit!");
                                }
                            }

                        }
                        else
                        {
                            if (gt.Width < 389)
                            {
                                // A non-zero return lets the change go on to the vertical style
                                // check and then be applied.
                                if (RowItem.adddelegate(gt.Width) == 0)
                                {
                                    gt.Dispose();
                                    gt = null;
                                    System.GC.Collect();
                                    return;
                                }
                            }
                            else
                            {
                                RowItem.adddelegate( 1000);
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置字号失败！内容超长！");

                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set character size failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        //粗体以及斜体字体设置限定
                        if (VerticalText && (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            // The per-character check runs only for this vertical type and only
                            // when bold or italic is already on. Plain text skips it.
                            if (FontBold || FontItalic)
                            {
                                int temp = 0;
                                if (FontBold && FontItalic)
                                {
                                    temp = 2;
                                }
                                else if (FontItalic)
                                {
                                    temp = 0;
                                }
                                else if (FontBold)
                                {
                                    temp = 1;
                                }
                                // A forward selection from paragraph 0 to paragraph 2 gives
                                // iparafirst 0 and iparacount 2, the same paragraphs a backward
                                // one from 2 to 0 gives.
                                int iparacount = Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex);
                                int iparafirst = Math.Min(_urSelectedRange.StartParagraphIndex, _urSelectedRange.EndParagraphIndex);
                                for (int iparaindex = iparafirst; iparaindex <= iparafirst + iparacount; iparaindex++)
                                {
                                    int extensionWidth = gt.paragraphitem[iparaindex]._rowItems[0].ExtentWidth;
                                    // Only the first row of each paragraph is indexed, so the same
                                    // sub index span is read from row 0 of each paragraph in the
                                    // range.
                                    int iRowcoaunt = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);
                                    if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                    {
                                        for (int i = 0; i < iRowcoaunt; i++)
                                        {
                                            // The character size comes from the copy, so the check
                                            // uses the new font size, cast to int before the width
                                            // lookup. A size of 10.5 is looked up as 10.
                                            if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - gt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - gt.Position.Y) > gt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                                {
                                                    throw new Exception("设置字号失败！内容超高！");

                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                                {
                                                    throw new Exception("Set character size failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int i = 0; i < iRowcoaunt; i++)
                                        {
                                            if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - gt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - gt.Position.Y) > gt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                                {
                                                    throw new Exception("设置字号失败！内容超高！");

                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                                {
                                                    throw new Exception("Set character size failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Releases the copy once all checks have passed and forces a collection.
                        // No height check follows here, unlike the font name setter.
                        gt.Dispose();
                        gt = null;
                        System.GC.Collect();
                    }
                    /*--------------添加之前进行文字高度限定检测-----------*/

                    _tfCurrentFont.FontSize = value;
                    // The size is stored and applied only after every check above has passed.
                    SetFontSize(value, _urSelectedRange.Sorted());
                    // Centring is recomputed from the new Width and Height, so a larger size moves
                    // the text up and left by half of its growth.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[0].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[1].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        // The cast truncates toward zero, so a raw offset of 12.7 gives 12 and a
                        // raw offset of -3.2 gives -2.
                        EndDrag((int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - Width) / 2.0f + 0.5f - _ptTopLeft.X), (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {

                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // Clearing both line offsets lets the Position setter's double-line gate
                        // accept the next move only through the flags or a non-Center alignment.
                        EndDrag(0, (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    // Redraws the page after any selection change, whether or not the text was
                    // moved.
                    InvalidatePage();
                }
                else
                {
                    // The new size is kept in the current font only. No check runs, so it can be
                    // larger than the page allows.
                    _tfCurrentFont.FontSize = value;
                }
            }
        }
        #endregion

        #region 设置是否是斜体字
        public bool FontItalic
        {
            get
            {
                // Returns the italic flag of the current font, which can differ from _isitalic.
                return _tfCurrentFont.Italic;
            }
            set
            {
                // The same trial-copy checks guard italic changes on a non-empty selection.
                if (!_urSelectedRange.IsEmpty())
                {
                    // With AutoTruncationFlag set, italic is applied with no size check at all,
                    // since this setter has no final height check.
                    if (!_bAutoTruncation)
                    {
                        /*--------------添加之前进行文字高度限定检测-----------*/
                        GText gt = (GText)this.Copy();
                        // The copy receives the italic change on the sorted selection range before
                        // anything is measured.
                        gt.SetFontItalic(value, _urSelectedRange.Sorted());
                        if (gt.Width > _sfPageValidSize.Width)
                        {
                            // Same gate as the other setters: only a RowItem.selectauto entry of 1
                            // at RowItem.currentpage allows the relaxed rule.
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                if (gt.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gt.Width < 389)
                                    {
                                        RowItem.adddelegate(gt.Width);
                                    }
                                    else
                                    {
                                        RowItem.adddelegate(1000);
                                        if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                        {
                                            throw new Exception("设置斜体失败！内容超长！");

                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                        {
                                            throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    RowItem.adddelegate(1000);
                                    if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                    {
                                        throw new Exception("设置斜体失败！内容超长！");

                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                    {
                                        throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置斜体失败！内容超长！");

                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                }
                            }

                        }
                        else
                        {
                            // When the text fits, a width under 389 is reported and a return of 0
                            // drops the change. A width of 389 or more reports 1000 and throws.
                            if (gt.Width < 389)
                            {
                                // When adddelegate returns 0, the change is dropped but _isitalic
                                // is still set to true before returning.
                                if (RowItem.adddelegate(gt.Width) == 0)
                                {
                                    // The early return skips the vertical style check and the
                                    // re-alignment, so nothing on this text moves.
                                    gt.Dispose();
                                    gt = null;
                                    System.GC.Collect();
                                    _isitalic = true;
                                    return;
                                }
                            }
                            else
                            {
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("设置斜体失败！内容超长！");

                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        //粗体以及斜体字体设置限定
                        if (VerticalText && (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            // Italic is the style being set, so bold gives the bold-with-italic
                            // code 2 used by the other setters. Without bold the code is 0, the
                            // italic-only code.
                            int temp = 0;
                            if (FontBold)
                            {
                                temp = 2;
                            }
                            // Selected paragraphs are walked inclusively from the smaller to the
                            // larger index, as in the other setters.
                            int iparacount = Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex);
                            int iparafirst = Math.Min(_urSelectedRange.StartParagraphIndex, _urSelectedRange.EndParagraphIndex);
                            for (int iparaindex = iparafirst; iparaindex <= iparafirst + iparacount; iparaindex++)
                            {
                                int extensionWidth = gt.paragraphitem[iparaindex]._rowItems[0].ExtentWidth;
                                int iRowcoaunt = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);
                                // A backward selection from sub index 6 to 3 reads characters 4, 5
                                // and 6 and takes the baseline and descent from EndIndex.
                                if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                {
                                    for (int i = 0; i < iRowcoaunt; i++)
                                    {
                                        if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - gt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - gt.Position.Y) > gt.Height)
                                        {
                                            if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                            {
                                                throw new Exception("设置斜体失败！内容超高！");

                                            }
                                            else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                            {
                                                throw new Exception("Set font italic failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < iRowcoaunt; i++)
                                    {
                                        // For each character, its extent width for its size and
                                        // style code, plus the baseline Y, minus two and a half
                                        // descents and the copy's top Y, must not exceed the
                                        // copy's height.
                                        if ((GetCharExternABCWidth((int)gt.GetFont(gt.paragraphitem[iparaindex]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + i].FontIndex).FontSize, temp) + gt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - gt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - gt.Position.Y) > gt.Height)
                                        {
                                            if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                            {
                                                throw new Exception("设置斜体失败！内容超高！");

                                            }
                                            else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                            {
                                                throw new Exception("Set font italic failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // Reached when every check passed. The copy is released and a collection
                        // is forced before italic is applied to this text.
                        gt.Dispose();
                        gt = null;
                        System.GC.Collect();
                    }
                    /*--------------添加之前进行文字高度限定检测-----------*/

                    _tfCurrentFont.Italic = value;
                    // Italic is stored and applied only after the checks pass, then the text is
                    // re-aligned and redrawn.
                    SetFontItalic(value, _urSelectedRange.Sorted());
                    // Italic can change a paragraph's width, so centred text and each double-line
                    // paragraph are re-centred with the new widths.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[0].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - paragraphitem[1].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        // With Width 80 on a page 300 wide, margin 10 and top-left X 40, the X
                        // offset is 80. A Width of 90 after italic gives 75.
                        EndDrag((int)(PageOffset.X + PageMargin.Width + (PageValidSize.Width - Width) / 2.0f + 0.5f - _ptTopLeft.X), (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {

                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // Left-aligned text keeps its X and only shifts vertically to the centred
                        // Y.
                        EndDrag(0, (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                    }
                    // The redraw covers the page after italic has been applied and the text
                    // re-aligned.
                    InvalidatePage();
                }
                else
                {
                    // With no selection, only the current font's italic flag changes, and
                    // _isitalic is cleared.
                    _tfCurrentFont.Italic = value;
                    _isitalic = false;
                }
            }
        }
        #endregion

    }
}
