/*
 * Holds the geometry and font-editing members of the text graphic. Size, centre and extent values
 * are recomputed on each read from _paragraphItems, and VerticalText with VerticalType decides
 * whether paragraphs stack downwards or sit side by side. The FamilyName, FontSize and FontItalic
 * setters first check whether a selection exists. With a selection and auto-truncation off, each
 * tries the change on a Copy(), tests that copy against the page's valid area, calls
 * RowItem.adddelegate and may throw. Only then does it update _tfCurrentFont, apply the change to
 * the sorted selection, realign through EndDrag and call InvalidatePage. The realignment reads
 * PageOffset, PageMargin and PageValidSize, so those must be set before any font change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SP_DataApi;
using SPDATA;
using SP_EditorInterface;




namespace MyGraphics
{
    [Serializable]
    /// <summary>
    /// 文本图类
    /// </summary>
    public partial class GText : GBase
    {
        /// <summary>
        /// Write-only. When the panel changes, it builds a new CaretManager for that panel and
        /// copies the current _bVerticalText and _verticalType into it. Assigning the same panel
        /// again keeps the existing caret manager.
        /// </summary>
        public System.Windows.Forms.Panel Parent
        {
            set
            {
                if (_pnlParent == value) return;
                _pnlParent = value;
                // The manager must exist before the two orientation flags are copied onto it.
                // Later changes to the orientation fields are not pushed to it by this setter.
                _cmCaret = new CaretManager(value);
                _cmCaret.VerticalText = _bVerticalText;
                _cmCaret.VerticalType = _verticalType;
            }
        }
        /// <summary>
        /// 插入文本时的当前页数（用于区分同一页中在修改页面的两个按键中：上一页，下一页）
        /// </summary>
        public int InsertCurrentPage
        {
            get
            {
                return _insertCurrentPage;
            }
            // Stored as given, with no range check against the page count.
            set
            {
                _insertCurrentPage = value;
            }
        }
        /// <summary>
        ///文本位置的页偏移量
        /// </summary>
        public PointF PageOffset
        {
            get
            {
                return _pfPageOffset;
            }
            // The font setters read this as the page origin when they recentre text. Set it before
            // changing a font so the realignment targets the right page.
            set
            {
                _pfPageOffset = value;
            }
        }
        /// <summary>
        /// 对齐方式
        /// </summary>
        public TextAlign textalign
        {
            get
            {
                return _ntextalign;
            }
            set
            {
                _ntextalign = value;
            }
        }
        /// <summary>
        ///页空白（页大小减去有效区域后的那两份空白）
        /// </summary>
        public SizeF PageMargin
        {
            get
            {
                return _sfPageMargin;
            }
            // The font setters add this margin to PageOffset to find where the valid area begins.
            // For example, offset X 10 and margin width 20 put the valid area's left edge at 30.
            set
            {
                _sfPageMargin = value;
            }
        }
        /// <summary>
        ///页的有效区域
        /// </summary>
        public SizeF PageValidSize
        {
            get
            {
                return _sfPageValidSize;
            }
            // Compared against the Width and Height of the trial copy in the font setters.
            // Exceeding it either throws or goes through the auto-break path.
            set
            {
                _sfPageValidSize = value;
            }
        }
        /// <summary>
        /// 文本的位置
        /// </summary>
        public Point Position
        {
            get
            {
                return _ptTopLeft;
            }
            set
            {
                // For double-line text, a move is skipped only when both line offsets are zero,
                // alignment is not Left, and neither _ismoveSit nor _isInportDobline is set. In
                // every other double-line case the move runs, even to the same point.
                if (isDoubleLine)
                {
                    if (doublelineOffsetWidth[0] == 0 && doublelineOffsetWidth[1] == 0 && textalign != TextAlign.Left && !_ismoveSit && !_isInportDobline)
                        return;
                }
                else
                {
                    // A single-line text ignores assignment of its current position, so
                    // PositionChanged is not called with a zero delta.
                    if (value == _ptTopLeft)
                    {
                        return;
                    }
                }
                // PositionChanged gets the delta, not the target, so it must run while _ptTopLeft
                // still holds the old point. For example, a move from (10,20) to (15,18) passes
                // (5,-2).
                PositionChanged(value.X - _ptTopLeft.X, value.Y - _ptTopLeft.Y);
                // Cleared after each applied move, so setting IsMoveSit lets exactly one
                // double-line move past the early return.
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
            // Read and cleared by the Position setter.
            set
            {
                _ismoveSit = value;
            }
        }
        /// <summary>
        /// 文本的中心点
        /// </summary>
        public override Point Center
        {
            get
            {
                // For horizontal text, and for the Escapement0_Orientation0 and Escapement900
                // types, the centre lies right and below the anchor. For example, with anchor
                // (100,50), Width 40 and Height 20, the centre is (120,60). Integer halving drops
                // the remainder, so Width 41 also adds 20.
                if (!VerticalText)
                {
                    return new Point(_ptTopLeft.X + Width / 2, _ptTopLeft.Y + Height / 2);
                }
                else
                {
                    // The two Escapement2700 types place the body to the left of the anchor, so
                    // Width is subtracted. With the numbers above the centre is (80,60). Any other
                    // vertical type subtracts Height instead and gives (120,40).
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        return new Point(_ptTopLeft.X - Width / 2, _ptTopLeft.Y + Height / 2);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        return new Point(_ptTopLeft.X + Width / 2, _ptTopLeft.Y + Height / 2);
                    }
                    else
                    {
                        return new Point(_ptTopLeft.X + Width / 2, _ptTopLeft.Y - Height / 2);
                    }
                }
            }
        }
        /// <summary>
        /// 文本的高度
        /// </summary>
        public int Height
        {
            get
            {
                // Horizontal text stacks paragraphs downwards, so height is the sum of paragraph
                // heights. An empty list gives 0.
                if (!VerticalText)
                {
                    int HeightSum = 0;
                    foreach (ParagraphItem item in _paragraphItems)
                    {
                        HeightSum += item.Height;
                    }
                    return HeightSum;
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int HeightSum = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            HeightSum += item.Height;
                        }
                        return HeightSum;
                    }
                    else
                    {
                        // In the remaining vertical types, paragraphs lie side by side rather than
                        // stacked, so the height is the widest paragraph's Width. For example,
                        // widths 30 and 50 give 50.
                        int max = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            max = Math.Max(max, item.Width);
                        }
                        return max;
                    }
                }

            }
        }
        public TextAPI.ABC ABCWidth
        {
            get
            {
                // Returns the ABC of the paragraph with the largest ExtentWidth. The strict
                // comparison keeps the first paragraph on ties. If the list is empty or every
                // ExtentWidth is 0 or less, a default ABC is returned.
                TextAPI.ABC charabc = new TextAPI.ABC();
                int maxwidth = 0;
                foreach (ParagraphItem item in _paragraphItems)
                {
                    if (item.ExtentWidth > maxwidth)
                    {
                        maxwidth = item.ExtentWidth;
                        charabc = item.ABCWidth;
                    }
                }
                return charabc;
            }
        }
        /// <summary>
        /// 文本的宽度
        /// </summary>
        public int Width
        {
            get
            {
                if (!VerticalText)
                {
                    // The widest paragraph sets the width. An empty list gives 0.
                    int max = 0;
                    foreach (ParagraphItem item in _paragraphItems)
                    {
                        max = Math.Max(max, item.Width);
                    }
                    return max;
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int max = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            max = Math.Max(max, item.Width);
                        }
                        return max;
                    }
                    else
                    {
                        // This is the mirror of Height. Side-by-side paragraphs add their Height
                        // values to form the width, so heights 12 and 14 give 26.
                        int WidthSum = 0;
                        foreach (ParagraphItem item in _paragraphItems)
                        {
                            WidthSum += item.Height;
                        }
                        return WidthSum;
                    }
                }
            }
        }
        /// <summary>
        /// 文本最大超出基准线的宽度
        /// </summary>
        public int ExtentWidth
        {
            get
            {
                // Starts at 0, so an empty list or all-negative extents yield 0.
                int maxExtent = 0;
                foreach (ParagraphItem item in _paragraphItems)
                {
                    maxExtent = Math.Max(maxExtent, item.ExtentWidth);
                }
                return maxExtent;
            }
        }
        /// <summary>
        /// 获取或设置当前新插入字符的字体信息
        /// </summary>
        public TFont CurrentFont
        {
            get
            {
                return _tfCurrentFont;
            }
            set
            {
                // The new font is stored for future insertion. It is also applied straight to a
                // non-empty selection through SetFont, without the trial-copy checks the other
                // font setters run.
                _tfCurrentFont = value;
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
                return _paragraphItems;
            }
            // Replaces the list reference that every size, centre and extent property reads.
            set
            {
                _paragraphItems = value;
            }
        }
        /// <summary>
        /// 获取或设置是否自动截断
        /// </summary>
        public bool AutoTruncationFlag
        {
            get
            {
                return _bAutoTruncation;
            }
            // When true, the three font setters skip the trial copy and its width and height
            // checks and apply the change directly.
            set
            {
                _bAutoTruncation = value;
            }
        }

        public bool Is_Italic
        {
            // Set to true only on the FontItalic early-return path and to false when FontItalic is
            // set with no selection.
            get { return _isitalic; }
        }
        public bool Is_Bold
        {
            get { return _isbold; }
        }

        public bool HasSN
        {
            get
            {
                // True as soon as _lsSNRange holds at least one range.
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

        private int FindRim(GText gt)
        {
            // Takes the largest LsRimRects count found in row 0 of each paragraph of gt, so every
            // paragraph must have at least one row. A text with no paragraphs gives 0.
            int rim = 0;
            for (int i = 0; i < gt.paragraphitem.Count; i++)
            {
                rim = Math.Max(gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count, rim);
            }
            return rim;
        }



        public string FamilyName
        {
            get
            {
                return _tfCurrentFont.FamilyName;
            }
            set
            {
                // With no selection, only _tfCurrentFont changes, in the else branch below. With a
                // selection, the new family is tried, checked, applied and then realigned.
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        // The trial runs on the object returned by Copy(). The exceptions below
                        // are raised before SetFontFamily is called on this instance.
                        GText _gtSimulateIt = (GText)Copy();
                        _gtSimulateIt.SetFontFamily(value, _urSelectedRange.Sorted());

                        //检查设置是否越界
                        if (_gtSimulateIt.Height > _sfPageValidSize.Height)
                        {
                            // Each failure throws only for Chinese or English. Under any other
                            // _ldLanguage no exception is raised and the setter carries on.
                            if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                            {
                                throw new Exception("设置字体名失败！内容超高！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                            {
                                throw new Exception("Set font name faild !Character size exceeds limit!");
                            }
                        }

                        // Wider than the valid area: the outcome depends on whether auto-break is
                        // chosen for the current page.
                        if (_gtSimulateIt.Width > _sfPageValidSize.Width)
                        {
                            // A value of 1 in selectauto at index RowItem.currentpage selects the
                            // auto-break handling. Any other value throws.
                            if (RowItem.selectauto[RowItem.currentpage] == 1)//判断是否选择自动截断      
                            {
                                // When the trial width and the valid width are both within 389,
                                // the trial width is handed to adddelegate and execution falls
                                // through to the vertical check and the real change. Otherwise
                                // adddelegate gets 1000 and an exception follows.
                                if (_gtSimulateIt.Width < 389 && _sfPageValidSize.Width <= 389)//判断是否在文本框范围内
                                {
                                    if (_gtSimulateIt.Width < 389)
                                        Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width));
                                    else
                                    {
                                        Convert.ToInt32(RowItem.adddelegate(1000));

                                        if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                        {
                                            throw new Exception("设置字体名失败！内容超长！");
                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                        {
                                            throw new Exception("Set font name failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    Convert.ToInt32(RowItem.adddelegate(1000));//不能插入也要变成断开的
                                    if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                    {
                                        throw new Exception("设置字体名失败！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                    {
                                        throw new Exception("Set font name failed! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else    //没有选择自动截断
                            {
                                // Without auto-break, any overflow of the valid width aborts the
                                // change.
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置字体名失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set font name failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            // The width fits. Below 389 the width goes to adddelegate, and a
                            // result of 0 discards the copy and leaves the whole setter with the
                            // font unchanged. A result other than 0 continues.
                            if (_gtSimulateIt.Width < 389)
                            {
                                if (Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width)) == 0)
                                {
                                    _gtSimulateIt.Dispose();
                                    _gtSimulateIt = null;
                                    GC.Collect();
                                    return;
                                }
                            }
                            else
                            {
                                // Within the valid width but at or above 389: adddelegate receives
                                // 1000, then the change is rejected.
                                Convert.ToInt32(RowItem.adddelegate(1000));
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置字体名失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set font name failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        // An extra per-character test runs only for the
                        // Escapement900_0rientation2700 layout and only when the current font is
                        // bold or italic.
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            //当纵向竖向的文本是加粗或者是斜体的时候
                            if (FontBold || FontItalic)
                            {
                                // The flag passed to GetCharExternABCWidth is 2 for bold and
                                // italic, 1 for bold only and 0 for italic only.
                                int isBold = 0;
                                if (FontBold && FontItalic)
                                    isBold = 2;
                                else if (FontItalic)
                                    isBold = 0;
                                else if (FontBold)
                                    isBold = 1;
                                // Visits as many paragraphs of the copy as the selection spans,
                                // indexed from 0. For each one it checks content characters of row
                                // 0.
                                for (int i = 0; i <= Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex); i++)
                                {
                                    int rowHeight = _gtSimulateIt.paragraphitem[i]._rowItems[0].ExtentWidth;//行的高度
                                    int content = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);//选择的范围增加用于竖向竖排文本的文本长度
                                    // Characters are read from the smaller sub-index plus one. For
                                    // example, StartSubIndex 7 and EndSubIndex 3 give content 4
                                    // and check characters 4, 5, 6 and 7.
                                    if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                    {
                                        for (int j = 0; j < content; j++)
                                        {
                                            // A character fails when its extra ABC extent, plus
                                            // the row baseline Y, minus two and a half times the
                                            // descent, minus the copy's top Y, exceeds the copy's
                                            // Height.
                                            if (GetCharExternABCWidth((int)_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + j].FontIndex).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                                {
                                                    throw new Exception("设置字体名失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                                {
                                                    throw new Exception("Set font name failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = 0; j < content; j++)
                                        {
                                            if (GetCharExternABCWidth((int)_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + j].FontIndex).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                                {
                                                    throw new Exception("设置字体名失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                                {
                                                    throw new Exception("Set font name failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The trial copy is disposed and a collection is forced before the real
                        // change begins.
                        _gtSimulateIt.Dispose();
                        _gtSimulateIt = null;
                        GC.Collect();
                    }


                    // This second trial runs whether auto-truncation is on or off, and checks only
                    // height against the valid area.
                    GText _gtSimulateIt2 = (GText)Copy();
                    _gtSimulateIt2.SetFontFamily(value, _urSelectedRange.Sorted());

                    //检查设置是否越界
                    if (_gtSimulateIt2.Height > _sfPageValidSize.Height)
                    {
                        if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                        {
                            throw new Exception("设置字体名失败！内容超高！");
                        }
                        else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                        {
                            throw new Exception("Set font name faild !Character size exceeds limit!");
                        }
                    }
                    _gtSimulateIt2.Dispose();
                    _gtSimulateIt2 = null;

                    GC.Collect();

                    // The stored current font is updated before the selection is changed, so later
                    // insertions use the new family.
                    _tfCurrentFont.FamilyName = value;

                    ///实际修改字体名
                    SetFontFamily(value, _urSelectedRange.Sorted());

                    // Centre alignment moves X by the page's centred left edge minus the current
                    // left. For example, offset X 10, margin 20, valid width 300, Width 100 and
                    // top-left X 50 give 10+20+100+0.5-50, truncated to 80. Y is centred the same
                    // way: offset 0, margin 15, valid height 200, Height 60 and top Y 40 give
                    // 15+70-40+0.5, truncated to 45.
                    if (_ntextalign == TextAlign.Center)
                    {
                        // The two _ptTopLeft.X terms cancel, so each line offset is that
                        // paragraph's centred left edge minus its current Location.X. For example,
                        // 10+20+(300-120)/2+0.5-50 truncates to 70. Paragraph items 0 and 1 must
                        // both exist.
                        if (isDline)
                        {
                            //计算偏移量
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        //修改完字体后，文件中存储的动态坐标必然需要改变，计算实际需要移动的量：（对齐的大小位置 - 已存储的大小位置）
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2f + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));

                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        // Left alignment clears both line offsets.
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // Left alignment passes an X delta of 0, so only the vertical centring
                        // formula is applied.
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                    }
                    // Redraw happens only after the text has been moved to its realigned place.
                    InvalidatePage();
                }
                else
                {
                    // With nothing selected, only the font used for the next insertion changes. No
                    // trial or realignment takes place.
                    _tfCurrentFont.FamilyName = value;
                }
            }
        }
        public float FontSize
        {
            get
            {
                return _tfCurrentFont.FontSize;
            }
            set
            {
                // Follows the same selection, trial, apply and realign sequence as FamilyName.
                // Here only the trial width and the vertical per-character test gate the change
                // before SetFontSize.
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        GText _gtSimulateIt = (GText)Copy();
                        _gtSimulateIt.SetFontSize(value, _urSelectedRange.Sorted());


                        // The auto-break rules and the value 389 are the same as in FamilyName.
                        // The messages name the size change instead.
                        if (_gtSimulateIt.Width > _sfPageValidSize.Width)
                        {
                            if (RowItem.selectauto[RowItem.currentpage] == 1)//选择自动断开
                            {
                                if (_gtSimulateIt.Width < 389 && _sfPageValidSize.Width <= 389)//判断是否又超长，文本框内
                                {
                                    if (_gtSimulateIt.Width < 389)
                                        Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width));
                                    else
                                    {

                                        Convert.ToInt32(RowItem.adddelegate(1000));
                                        if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                        {
                                            throw new Exception("设置字号失败！内容超长！");
                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                        {
                                            throw new Exception("Set character size failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    Convert.ToInt32(RowItem.adddelegate(1000));//不能插入也要变成断开的
                                    if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                    {
                                        throw new Exception("设置字号失败！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                    {
                                        throw new Exception("Set character size failed! Segment length exceeds limit!");
                                    }
                                }
                            }

                            else
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置字号失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set character size failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            if (_gtSimulateIt.Width < 389)
                            {
                                // A result of 0 from adddelegate abandons the size change.
                                // _tfCurrentFont.FontSize keeps its old value.
                                if (Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width)) == 0)
                                {
                                    _gtSimulateIt.Dispose();
                                    _gtSimulateIt = null;
                                    GC.Collect();
                                    return;
                                }
                            }
                            else
                            {
                                Convert.ToInt32(RowItem.adddelegate(1000));
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置字号失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set character size failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {//当纵向竖向的文本是加粗或者是斜体的时候
                            // The flag mapping is the same as in FamilyName: 2 for bold and
                            // italic, 1 for bold, 0 for italic only. It is read from the current
                            // font before the new size is stored.
                            if (FontBold || FontItalic)
                            {
                                int isBold = 0;
                                if (FontBold && FontItalic)
                                    isBold = 2;
                                else if (FontItalic)
                                    isBold = 0;
                                else if (FontBold)
                                    isBold = 1;
                                for (int i = 0; i <= Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex); i++)
                                {
                                    int rowHeight = _gtSimulateIt.paragraphitem[i]._rowItems[0].ExtentWidth;//行的高度
                                    int content = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);//选择的范围增加用于竖向竖排文本的文本长度
                                    // Again the check starts one past the smaller sub-index and
                                    // runs for the number of characters between the two
                                    // sub-indexes.
                                    if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                    {
                                        for (int j = 0; j < content; j++)
                                        {
                                            if (GetCharExternABCWidth((int)(_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + j].FontIndex)).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                                {
                                                    throw new Exception("设置字号失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                                {
                                                    throw new Exception("Set character size failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = 0; j < content; j++)
                                        {
                                            if (GetCharExternABCWidth((int)_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + j].FontIndex).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                            {
                                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                                {
                                                    throw new Exception("设置字号失败！内容超高！");
                                                }
                                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                                {
                                                    throw new Exception("Set character size failed! Character size exceeds limit!");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        _gtSimulateIt.Dispose();
                        _gtSimulateIt = null;
                        GC.Collect();
                    }

                    // The current font takes the size before SetFontSize changes the selection, so
                    // that new insertions match.
                    _tfCurrentFont.FontSize = value;
                    //实际修改字号
                    SetFontSize(value, _urSelectedRange.Sorted());
                    // The realignment arithmetic is the same as in FamilyName and now uses the
                    // Width and Height produced by the new size.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            //计算偏移量
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2f + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                    }
                    InvalidatePage();
                }
                else
                {
                    // Empty selection: only the insertion font's size is updated.
                    _tfCurrentFont.FontSize = value;
                }
            }
        }
        /// <summary>
        /// 获取或设置是否为斜体
        /// </summary>
        public bool FontItalic
        {
            get { return _tfCurrentFont.Italic; }
            set
            {
                // Follows the same trial and realign sequence as the other font setters. It also
                // keeps _isitalic, the value reported by Is_Italic, on two of its paths.
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        GText _gtSimulateIt = (GText)Copy();
                        _gtSimulateIt.SetFontItalic(value, _urSelectedRange.Sorted());

                        // The width rules and adddelegate calls match FamilyName. The messages
                        // name italic.
                        if (_gtSimulateIt.Width > _sfPageValidSize.Width)
                        {
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                if (_gtSimulateIt.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (_gtSimulateIt.Width < 389)
                                        Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width));
                                    else
                                    {

                                        Convert.ToInt32(RowItem.adddelegate(1000));
                                        if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                        {
                                            throw new Exception("设置斜体失败！内容超长！");
                                        }
                                        else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                        {
                                            throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                        }
                                    }
                                }
                                else
                                {
                                    Convert.ToInt32(RowItem.adddelegate(1000));//不能插入也要变成断开的
                                    if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                    {
                                        throw new Exception("设置斜体失败！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                    {
                                        throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置斜体失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            if (_gtSimulateIt.Width < 389)
                            {
                                // When adddelegate returns 0 here, the copy is discarded,
                                // _isitalic is set to true and the setter returns without applying
                                // italic.
                                if (Convert.ToInt32(RowItem.adddelegate(_gtSimulateIt.Width)) == 0)
                                {
                                    _gtSimulateIt.Dispose();
                                    _gtSimulateIt = null;
                                    GC.Collect();
                                    _isitalic = true;
                                    return;
                                }
                            }
                            else
                            {
                                Convert.ToInt32(RowItem.adddelegate(1000));
                                if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                {
                                    throw new Exception("设置斜体失败！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                {
                                    throw new Exception("Set font italic failed! Segment length exceeds limit!");
                                }
                            }
                        }
                        // This vertical test does not depend on the current bold or italic state
                        // and runs for every trial in this layout.
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            // Only FontBold is read: bold gives 2 and otherwise 0. So a bold font
                            // is measured the same way as bold-italic in the other setters, and a
                            // non-bold one as italic only.
                            int isBold = 0;
                            if (FontBold)
                                isBold = 2;
                            for (int i = 0; i <= Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex); i++)
                            {
                                int rowHeight = _gtSimulateIt.paragraphitem[i]._rowItems[0].ExtentWidth;//行的高度
                                int content = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);//选择的范围增加用于竖向竖排文本的文本长度
                                // The characters examined are chosen as in FamilyName, starting
                                // one past the smaller of StartSubIndex and EndSubIndex.
                                if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                {
                                    for (int j = 0; j < content; j++)
                                    {
                                        if (GetCharExternABCWidth((int)(_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + j].FontIndex)).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.EndIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                        {
                                            if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                            {
                                                throw new Exception("设置斜体失败！内容超高！");
                                            }
                                            else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                            {
                                                throw new Exception("Set font italic failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < content; j++)
                                    {
                                        if (GetCharExternABCWidth((int)(_gtSimulateIt.GetFont(_gtSimulateIt.paragraphitem[i]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + j].FontIndex)).FontSize, isBold) + _gtSimulateIt.GetRowBaseLine(_urSelectedRange.StartIndex).Y - _gtSimulateIt.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - _gtSimulateIt.Position.Y > _gtSimulateIt.Height)
                                        {
                                            if (_ldLanguage == SP_Editor.LanguageDef.Language_Chinese)
                                            {
                                                throw new Exception("设置斜体失败！内容超高！");
                                            }
                                            else if (_ldLanguage == SP_Editor.LanguageDef.Language_English)
                                            {
                                                throw new Exception("Set font italic failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        _gtSimulateIt.Dispose();
                        _gtSimulateIt = null;
                        GC.Collect();
                    }
                    // Updating the insertion font first means text typed after this change
                    // inherits the italic choice.
                    _tfCurrentFont.Italic = value;

                    SetFontItalic(value, _urSelectedRange.Sorted());
                    // The realignment is recomputed because slanting can change the Width and
                    // Height read by EndDrag.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            //计算偏移量
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2f + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));

                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                    }
                    // Redraw follows the move.
                    InvalidatePage();
                }
                else
                {
                    _tfCurrentFont.Italic = value;
                    // With no selection, the insertion font changes and _isitalic is cleared.
                    _isitalic = false;
                }
            }
        }
    }
}
