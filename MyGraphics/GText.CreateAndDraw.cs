/*
 * Supplies the GText text object's formatting properties, constructors, copying, screen drawing
 * and print preparation. The bold, character-spacing and text-effect setters change a Copy of the
 * object first and measure it against the usable page width. They report the width through
 * RowItem.adddelegate and throw a Chinese or English exception when the copy is too wide. Only
 * after those checks do they format the live selection, reposition the text through EndDrag and
 * repaint. Draw and OnPreparePrinting lock the object and pass each ParagraphItem a GDIDraw set up
 * for zoom or for a scaled mapping mode, and Copy rebuilds fonts, paragraphs and serial-number
 * ranges in a new instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices; //interop
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PrintSetup;
using SP_Editor;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// Page offset added into both the centred and the left-aligned positions that the
        /// formatting setters pass to EndDrag.
        /// </summary>
        private PointF _pfPageOffset = PointF.Empty;
        /// <summary>
        /// Chooses how text is repositioned after a formatting change. Center centres both axes on
        /// the usable page area, Left pins X to 0 and centres only vertically, and any other value
        /// leaves the position unchanged.
        /// </summary>
        TextAlign _ntextalign = TextAlign.Center;       //段落对齐方式

        /// <summary>
        /// Margin added to the page offset before centring, so the centring area starts inside the
        /// margin.
        /// </summary>
        SizeF _sfPageMargin = SizeF.Empty;              //页边距
        /// <summary>
        /// Usable page area. Its width is the limit that trial copies are checked against, and its
        /// width and height are the box the text is centred in.
        /// </summary>
        SizeF _sfPageValidSize = SizeF.Empty;           //页面有效宽高
        /// <summary>
        /// Origin for this text. The first paragraph is placed here at construction, and it is
        /// subtracted from the computed page positions so the values given to EndDrag are relative
        /// to it.
        /// </summary>
        Point _ptTopLeft = new Point(0, 0);

        /// <summary>
        /// Ranges that DrawSNMark outlines with dashed rectangles after normal drawing; Copy
        /// duplicates each entry into the new object.
        /// </summary>
        public List<UpdateRange> _lsSNRange = new List<UpdateRange>();//用于管理序号更改范围

        /// <summary>
        /// With an empty selection the setter only updates the current font and clears _isbold.
        /// With a selection it validates a trial copy unless _bAutoTruncation is set, then applies
        /// bold to the selected range and realigns the text.
        /// </summary>
        public bool FontBold//文字加粗
        {
            get
            {
                return _tfCurrentFont.Bold;
            }
            set
            {
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        // The change is tried on a copy so the live text stays untouched if the
                        // width or height check throws; FindRim is run on the copy before its
                        // Width is read.
                        GText gtxTemp = (GText)Copy();
                        gtxTemp.SetFontBold(value, _urSelectedRange.Sorted());
                        FindRim(gtxTemp);
                        // Too wide for the page. When RowItem.selectauto for the current page is 1
                        // and both the copy width and the page width are within 389, the width is
                        // reported and the change goes ahead. Otherwise 1000 is reported (flag 1
                        // only) and an exception is thrown. Example: page 300, copy 350 and flag 1
                        // report 350 and continue; a copy of 400 reports 1000 and throws.
                        if (gtxTemp.Width > _sfPageValidSize.Width)
                        {
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                // Both limits must hold: a copy under 389 on a page wider than 389
                                // still reaches the rejecting branch below.
                                if (gtxTemp.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gtxTemp.Width < 389)
                                    {
                                        int isss = RowItem.adddelegate(gtxTemp.Width);
                                    }
                                    else
                                    {
                                        int isss = RowItem.adddelegate(1000);
                                        if (_ldLanguage == LanguageDef.Chinese)
                                            throw new Exception("设置粗体失败！内容超长！");
                                        if (_ldLanguage == LanguageDef.English)
                                            throw new Exception("Set font bold failed! Segment length exceeds limit!");
                                    }
                                }
                                else
                                {
                                    int isss = RowItem.adddelegate(1000);
                                    if (_ldLanguage == LanguageDef.Chinese)
                                        throw new Exception("设置粗体失败！内容超长！");
                                    if (_ldLanguage == LanguageDef.English)
                                        throw new Exception("Set font bold failed! Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                // With selectauto not equal to 1 there is no fallback, and an
                                // over-wide result is rejected without calling adddelegate.
                                if (_ldLanguage == LanguageDef.Chinese)
                                    throw new Exception("设置粗体失败！内容超长！");
                                if (_ldLanguage == LanguageDef.English)
                                    throw new Exception("Set font bold failed! Segment length exceeds limit!");
                            }
                        }
                        else if (gtxTemp.Width < 389)
                        {
                            // The copy fits the page and is under 389. A return of 0 from
                            // adddelegate abandons the change: the copy is released and _isbold is
                            // set, but the live selection is not made bold. Any other return value
                            // falls through and applies bold.
                            if (RowItem.adddelegate(gtxTemp.Width) == 0)
                            {
                                gtxTemp.Dispose();
                                gtxTemp = null;
                                GC.Collect();
                                _isbold = true;
                                return;
                            }
                        }
                        else
                        {
                            // Fits the page but is 389 or wider (possible only on a page wider
                            // than 389): 1000 is reported and the change is rejected.
                            int isss = RowItem.adddelegate(1000);
                            if (_ldLanguage == LanguageDef.Chinese)
                                throw new Exception("设置粗体失败！内容超长！");
                            if (_ldLanguage == LanguageDef.English)
                                throw new Exception("Set font bold failed! Segment length exceeds limit!");
                        }
                        // Extra height check, made only for vertical text in the
                        // Escapement900_0rientation2700 layout. For every paragraph between the
                        // selection's two paragraph indexes, each selected character in the copy's
                        // first row is measured against the copy's height.
                        if (VerticalText == true)
                        {
                            if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                            {
                                // Despite its name this is the table selector passed as type to
                                // GetCharExternABCWidth: 2 when italic, 1 otherwise, so column 0
                                // is not used by this check.
                                int FontSize = FontItalic == true ? 2 : 1;
                                for (int ia = Math.Max(_urSelectedRange.EndParagraphIndex, _urSelectedRange.StartParagraphIndex), io = Math.Min(_urSelectedRange.EndParagraphIndex, _urSelectedRange.StartParagraphIndex); io <= ia; io++)
                                {
                                    int widthRowItem = gtxTemp.paragraphitem[io]._rowItems[0].ExtentWidth;
                                    // Count of selected characters regardless of selection
                                    // direction; the loop starts one past the smaller sub-index.
                                    // Example: sub-indexes 2 and 5 give ib = 3 and check
                                    // characters 3, 4 and 5.
                                    int ib = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);
                                    if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex)
                                    {
                                        for (int ic = 0; ic < ib; ic++)
                                        {
                                            // The character's font size, cast to int, picks a row
                                            // of the lookup table; sizes not listed there use the
                                            // table's default entry.
                                            int CharsCale = GetCharExternABCWidth((int)gtxTemp.GetFont(gtxTemp.paragraphitem[io]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + ic].FontIndex).FontSize, FontSize);
                                            // Measured from the selection end with the smaller
                                            // sub-index: the row baseline Y, minus two and a half
                                            // times the descent, minus the copy's top Position.Y,
                                            // plus the character's table value. If this exceeds
                                            // the copy's Height the change is rejected.
                                            if (CharsCale + gtxTemp.GetRowBaseLine(_urSelectedRange.EndIndex).Y - gtxTemp.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - gtxTemp.Position.Y > gtxTemp.Height)
                                            {
                                                if (_ldLanguage == LanguageDef.Chinese)
                                                    throw new Exception("设置粗体失败！内容超高！");
                                                if (_ldLanguage == LanguageDef.English)
                                                    throw new Exception("Set font bold failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int ic = 0; ic < ib; ic++)
                                        {
                                            int CharsCale = GetCharExternABCWidth((int)gtxTemp.GetFont(gtxTemp.paragraphitem[io]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + ic].FontIndex).FontSize, FontSize);
                                            if (CharsCale + gtxTemp.GetRowBaseLine(_urSelectedRange.StartIndex).Y - gtxTemp.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - gtxTemp.Position.Y > gtxTemp.Height)
                                            {
                                                if (_ldLanguage == LanguageDef.Chinese)
                                                    throw new Exception("设置粗体失败！内容超高！");
                                                if (_ldLanguage == LanguageDef.English)
                                                    throw new Exception("Set font bold failed! Character size exceeds limit!");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Dispose releases the copy's _fcMain and its GDI handle, which the empty
                        // finalizer never does, so the copy must be disposed here before its
                        // reference is dropped.
                        gtxTemp.Dispose();
                        gtxTemp = null;
                        GC.Collect();
                    }
                    // Commit: the current font is updated, then the selected range in the order
                    // returned by Sorted() is reformatted on the live text.
                    _tfCurrentFont.Bold = value;
                    SetFontBold(value, _urSelectedRange.Sorted());
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline == true)
                        {
                            // For two-line text each paragraph gets its own shift: its centred X
                            // minus its current Location.X, so _ptTopLeft.X cancels out. Example:
                            // margin 20, usable width 300, paragraph width 80 and Location.X 50
                            // give 20 + 110 + 0.5 - 50 = 80.5, stored as 80. This needs at least
                            // two paragraphs.
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        // Centred position: offset + margin + (usable size - text size) / 2 -
                        // origin; the + 0.5 before the int cast rounds non-negative values.
                        // Example: offset 0, margin 20, usable width 300, Width 100 and origin X
                        // 10 give 110.5, passed as 110.
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5 - _ptTopLeft.X),
                              (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5 - _ptTopLeft.Y));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline == true)
                        {
                            // Left alignment puts both lines flush, so neither gets a per-line
                            // shift.
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // X is pinned to 0 while Y is still centred vertically on the usable page
                        // height.
                        EndDrag(0
                            , (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2  - _ptTopLeft.Y+0.5));
                    }
                    // Repaints after the text has been reformatted and moved.
                    InvalidatePage();
                }
                else
                {
                    // No text is reformatted. The flag is only stored on the current font, and
                    // _isbold is cleared.
                    _tfCurrentFont.Bold = value;_isbold = false;
                }
            }
        }

        /// <summary>
        /// Returns early when the flag already matches. No trial copy or width check is made, and
        /// the current font changes even when nothing is selected.
        /// </summary>
        public bool FontUnderLine//文字下划线
        {
            get
            {
                return _tfCurrentFont.UnderLine;
            }
            set
            {
                if (_tfCurrentFont.UnderLine == value)
                {
                    return;
                }
                _tfCurrentFont.UnderLine = value;
                if (!_urSelectedRange.IsEmpty())
                {
                    SetFontUnderLine(value, _urSelectedRange.Sorted());
                }
            }
        }

        /// <summary>
        /// Same flow as FontUnderLine: the flag is stored on the current font and is applied to the
        /// selection only when there is one.
        /// </summary>
        public bool FontRim//字体精细有边框
        {
            get
            {
                return _tfCurrentFont.Rim;
            }
            set
            {
                if (_tfCurrentFont.Rim == value)
                {
                    return;
                }
                _tfCurrentFont.Rim = value;
                if (!_urSelectedRange.IsEmpty())
                {
                    SetFontRim(value, _urSelectedRange.Sorted());
                }
            }
        }

        /// <summary>
        /// There is no early return for an unchanged value. A failure in SetFontSuperscript is
        /// shown in a message box instead of propagating, and the current font keeps the new flag
        /// even then.
        /// </summary>
        public bool FontSuperscript//字体上标
        {
            get
            {
                return _tfCurrentFont.Superscript;
            }
            set
            {
                _tfCurrentFont.Superscript =value;
                if (!_urSelectedRange.IsEmpty())
                {
                    try
                    {  
                        SetFontSuperscript(value, _urSelectedRange.Sorted());
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors FontSuperscript: errors are shown to the user and the current font keeps the new
        /// flag.
        /// </summary>
        public bool FontSubscript//字体下标
        {
            get
            {
                return _tfCurrentFont.Subscript;
            }
            set
            {
                _tfCurrentFont.Subscript = value;
                if (!_urSelectedRange.IsEmpty())
                {
                    try
                    {
                        SetFontSubscript(value, _urSelectedRange.Sorted());
                    }
                    catch (System.Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only view of the current font's shading flag.
        /// </summary>
        public bool FontShading//字体阴影
        {
            get
            {
                return _tfCurrentFont.Shading;
            }
        }

        /// <summary>
        /// Read-only view of the current font's shading hatch style.
        /// </summary>
        public WndAPI.HatchStyles FontShadingStyle//字体重影
        {
            get
            {
                return _tfCurrentFont.ShadingStyle;
            }
        }
        /// <summary>
        /// Same trial, limit and realignment flow as FontBold, but without FindRim or the vertical
        /// height check. A 0 from adddelegate abandons the change without touching _isbold.
        /// </summary>
        public float TextJustification//字符间距
        {
            get
            {
                return _tfCurrentFont.TextJustification;
            }
            set
            {
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        // Trial copy with the new spacing, so an over-wide result can be rejected
                        // before the live text changes.
                        GText gtxTemp = (GText)Copy();
                        gtxTemp.SetTextJustification(value, _urSelectedRange.Sorted());
                        if (gtxTemp.Width > _sfPageValidSize.Width)
                        {
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                if (gtxTemp.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gtxTemp.Width < 389)
                                    {
                                        int isss = RowItem.adddelegate(gtxTemp.Width);
                                    }
                                    else
                                    {
                                        int isss = RowItem.adddelegate(1000);
                                        if (_ldLanguage == LanguageDef.Chinese)
                                            throw new Exception("设置字符间隔失败！内容超长！");
                                        if (_ldLanguage == LanguageDef.English)
                                            throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                                    }
                                }
                                else
                                {
                                    int isss = RowItem.adddelegate(1000);
                                    if (_ldLanguage == LanguageDef.Chinese)
                                        throw new Exception("设置字符间隔失败！内容超长！");
                                    if (_ldLanguage == LanguageDef.English)
                                        throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                if (_ldLanguage == LanguageDef.Chinese)
                                    throw new Exception("设置字符间隔失败！内容超长！");
                                if (_ldLanguage == LanguageDef.English)
                                    throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                            }
                        }
                        else if (gtxTemp.Width < 389)
                        {
                            // A return of 0 abandons the spacing change after releasing the copy;
                            // the live selection keeps its old spacing.
                            if (RowItem.adddelegate(gtxTemp.Width) == 0)
                            {
                                gtxTemp.Dispose();
                                gtxTemp = null;
                                GC.Collect();
                                return;
                            }
                        }
                        else
                        {
                            int isss = RowItem.adddelegate(1000);
                            if (_ldLanguage == LanguageDef.Chinese)
                                throw new Exception("设置字符间隔失败！内容超长！");
                            if (_ldLanguage == LanguageDef.English)
                                throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                        }
                        gtxTemp.Dispose();
                        gtxTemp = null;
                        GC.Collect();
                    }
                    // Commit: the current font and the sorted selection receive the new spacing,
                    // and the text is then realigned as for bold.
                    _tfCurrentFont.TextJustification = value;
                    SetTextJustification(value, _urSelectedRange.Sorted());
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline == true)
                        {
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5 - _ptTopLeft.X),
                              (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5 - _ptTopLeft.Y));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline == true)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0
                            , (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2  - _ptTopLeft.Y+0.5));
                    }
                    InvalidatePage();
                }
                else
                {
                    _tfCurrentFont.TextJustification = value;
                }
            }
        }

        /// <summary>
        /// Returns early when the effect is already current. Otherwise it follows the FontBold
        /// flow, with FindRim on the copy but without the vertical height check.
        /// </summary>
        public TextEffect TextEffect//字体特效
        {
            get
            {
                return _tfCurrentFont.Effect;
            }
            set
            {
                if (_tfCurrentFont.Effect == value)
                {
                    return;
                }
                if (!_urSelectedRange.IsEmpty())
                {
                    if (!_bAutoTruncation)
                    {
                        // Trial copy with the effect applied, so its width can be measured before
                        // the live text changes.
                        GText gtxTemp = (GText)Copy();
                        gtxTemp.SetTextEffect(value, _urSelectedRange.Sorted());
                        FindRim(gtxTemp);
                        if (gtxTemp.Width > _sfPageValidSize.Width)
                        {
                            if (RowItem.selectauto[RowItem.currentpage] == 1)
                            {
                                if (gtxTemp.Width < 389 && _sfPageValidSize.Width <= 389)
                                {
                                    if (gtxTemp.Width < 389)
                                    {
                                        int isss = RowItem.adddelegate(gtxTemp.Width);
                                    }
                                    else
                                    {
                                        int isss = RowItem.adddelegate(1000);
                                        if (_ldLanguage == LanguageDef.Chinese)
                                            throw new Exception("设置文字特效失败！内容超长！");
                                        if (_ldLanguage == LanguageDef.English)
                                            throw new Exception("Set text effect failed! Segment length exceeds limit!");
                                    }
                                }
                                else
                                {
                                    int isss = RowItem.adddelegate(1000);
                                    if (_ldLanguage == LanguageDef.Chinese)
                                        throw new Exception("设置文字特效失败！内容超长！");
                                    if (_ldLanguage == LanguageDef.English)
                                        throw new Exception("Set text effect failed! Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                if (_ldLanguage == LanguageDef.Chinese)
                                    throw new Exception("设置文字特效失败！内容超长！");
                                if (_ldLanguage == LanguageDef.English)
                                    throw new Exception("Set text effect failed! Segment length exceeds limit!");
                            }
                        }
                        else if (gtxTemp.Width < 389)
                        {
                            // A return of 0 abandons the effect change after releasing the copy.
                            if (RowItem.adddelegate(gtxTemp.Width) == 0)
                            {
                                gtxTemp.Dispose();
                                gtxTemp = null;
                                GC.Collect();
                                return;
                            }
                        }
                        else
                        {
                            int isss = RowItem.adddelegate(1000);
                            if (_ldLanguage == LanguageDef.Chinese)
                                throw new Exception("设置文字特效失败！内容超长！");
                            if (_ldLanguage == LanguageDef.English)
                                throw new Exception("Set text effect failed! Segment length exceeds limit!");
                        }
                        gtxTemp.Dispose();
                        gtxTemp = null;
                        GC.Collect();
                    }
                    // Commit: the current font and the sorted selection receive the effect, and
                    // the text is then realigned.
                    _tfCurrentFont.Effect = value;
                    SetTextEffect(value, _urSelectedRange.Sorted());
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline == true)
                        {
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5 - _ptTopLeft.X),
                              (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5 - _ptTopLeft.Y + 0.5));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline == true)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0
                            , (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5 - _ptTopLeft.Y + 0.5));
                    }
                    InvalidatePage();
                }
                else
                {
                    _tfCurrentFont.Effect = value;
                }
            }
        }


        /// <summary>
        /// Read-only view of the vertical-layout flag that the caret manager is also given at
        /// construction.
        /// </summary>
        public bool VerticalText//文字排列
        {
            get
            {
                return _bVerticalText;
            }
        }

        /// <summary>
        /// Read-only view of the vertical layout type; Copy carries it over to the new object.
        /// </summary>
        public VerticalTextType VerticalType//文字排版类型
        {
            get
            {
                return _verticalType;
            }
        }


        /// <summary>
        /// Sum of the paragraph lengths, computed on every call; it is 0 only when all paragraphs
        /// are empty.
        /// </summary>
        public int Length
        {
            get
            {
                int nLength = 0;
                foreach (ParagraphItem pi in _paragraphItems)
                {
                    nLength += pi.Length;
                }
                return nLength;
            }
        }

        /// <summary>
        /// Write-only: stores the handler in _fontCallBack.
        /// </summary>
        public FontCallBackHandler FontCallBack
        {
            set
            {
                _fontCallBack = value;
            }
        }

        /// <summary>
        /// Write-only: stores the handler in _selectionChangedCallBack.
        /// </summary>
        public SelectionChangedCallBackHandler SelectionChangedCallBack
        {
            set
            {
                _selectionChangedCallBack = value;
            }
        }

        /// <summary>
        /// Write-only: stores the handler in _undoRedoCallBack.
        /// </summary>
        public UndoRedoCallBackHandler UndoRedoCallBack
        {
            set
            {
                _undoRedoCallBack = value;
            }
        }

        /// <summary>
        /// Plain read and write access to _bFocused.
        /// </summary>
        public bool Focused
        {
            get
            {
                return _bFocused;
            }
            set
            {
                _bFocused = value;
            }
        }

        /// <summary>
        /// Returns the object's own font list, so changes made by callers affect this text
        /// directly.
        /// </summary>
        public List<TFont> LSfontSet
        {
            get { return _fontSet; }
        }
        /// <summary>
        /// Not serialized. Each instance creates its own, and only Dispose releases it.
        /// </summary>
        [NonSerialized]
        FontCharacter _fcMain = new FontCharacter("黑体", 10);

        /// <summary>
        /// Caret position; every constructor sets its SubIndex to -1.
        /// </summary>
        [NonSerialized]
        public CharIndex _ciCurrent = new CharIndex();

        /// <summary>
        /// Counts paragraphs, not wrapped rows.
        /// </summary>
        public int RowCount
        {
            get
            {
                return _paragraphItems.Count;
            }
        }

        /// <summary>
        /// Returns the live _ciCurrent object rather than a snapshot.
        /// </summary>
        public CharIndex CurrentIndex
        {
            get
            {
                return _ciCurrent;
            }
        }

        /// <summary>
        /// Font table. Characters carry a FontIndex that is resolved through GetFont, so removing
        /// or reordering entries changes which font existing characters use.
        /// </summary>
        List<TFont> _fontSet = new List<TFont>();
        /// <summary>
        /// Paragraphs in top-to-bottom order. Draw, printing, Length and RowCount all walk this
        /// list, and every constructor leaves at least one entry.
        /// </summary>
        List<ParagraphItem> _paragraphItems = new List<ParagraphItem>();
        /// <summary>
        /// Passed to GDIDraw on each screen draw; printing always uses Normal instead.
        /// </summary>
        [NonSerialized]
        private UpdatingMode _updatingMode = UpdatingMode.Normal;
        [NonSerialized]
        private UpdateRange _urInvalidateRange = new UpdateRange();
        /// <summary>
        /// Current selection. Every formatting setter checks whether it is empty before doing
        /// anything, and Draw hands it to GDIDraw for highlighting.
        /// </summary>
        [NonSerialized]
        public UpdateRange _urSelectedRange = new UpdateRange();
        [NonSerialized]
        private Rectangle _rtDestMark = Rectangle.Empty;
        [NonSerialized]
        private CharIndex _ciDestIndex = new CharIndex();

        /// <summary>
        /// Undo and redo job lists; like the other NonSerialized fields they are not kept when the
        /// object is serialized.
        /// </summary>
        [NonSerialized]
        private List<JobRecord> _lsJobRecordUndo = new List<JobRecord>();
        [NonSerialized]
        private List<JobRecord> _lsJobRecordRedo = new List<JobRecord>();
        /// <summary>
        /// Default vertical layout, used until changed; Copy transfers it to the copy.
        /// </summary>
        public VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;

        public LanguageDef Language
        {
            get
            {
                return _ldLanguage;
            }
            set
            {
                _ldLanguage = value;
            }
        }



        public ScrollHandler ScrollCallBack
        {
            set
            {
                _ScrollCallBack = value;
            }
        }
        /// <summary>
        /// Per-line horizontal shifts for two-line text, written by the formatting setters: index 0
        /// for the first paragraph and index 1 for the second.
        /// </summary>
        public int[] doublelineOffsetWidth=new int[2];
        /// <summary>
        /// Passed to the copy's SNIndex in Copy; -1 until assigned.
        /// </summary>
        int snIndex = -1;


        /// <summary>
        /// Seeds the font table with a copy of the default current font, then Initialize adds the
        /// caret manager and one empty paragraph at ptTopLeft.
        /// </summary>
        public GText(Panel parent, Point ptTopLeft)
        {
            _nID = ObjectIDs.Text;
            _pnlParent = parent;
            _ptTopLeft = ptTopLeft;

            _tfCurrentFont = new TFont("黑体", 10.5f);
            _fontSet.Add(_tfCurrentFont.Copy());

            Initialize();
        }

        /// <summary>
        /// Lookup table from a font size (ff) and a column selector (type 0, 1 or 2) to a width
        /// value. Sizes not listed get the column's default entry, and a selector outside 0 to 2
        /// returns 23. Example: (10, 1) gives 8 and (12, 2) gives 23.
        /// </summary>
        public int GetCharExternABCWidth(int ff, int type)
        {
            int isItalic = 23;
            switch (type)
            {
                case 0:
                    switch (ff)
                    {
                        case 5:
                            isItalic = 5;
                            break;
                        case 7:
                            isItalic = 5;
                            break;
                        case 10:
                            isItalic = 9;
                            break;
                        case 11:
                            isItalic = 11;
                            break;
                        case 16:
                            isItalic = 15;
                            break;
                        case 18:
                            isItalic = 17;
                            break;
                        default:
                            isItalic = 22;
                            break;
                    }
                    break;
                case 1:
                    switch (ff)
                    {
                        case 5:
                            isItalic = 4;
                            break;
                        case 7:
                            isItalic = 6;
                            break;
                        case 10:
                            isItalic = 8;
                            break;
                        case 11:
                            isItalic = 8;
                            break;
                        case 16:
                            isItalic = 12;
                            break;
                        case 18:
                            isItalic = 14;
                            break;
                        default:
                            isItalic = 17;
                            break;
                    }
                    break;
                case 2:
                    switch (ff)
                    {
                        case 22:
                            isItalic = 23;
                            break;
                        case 18:
                            isItalic = 18;
                            break;
                        case 16:
                            isItalic = 16;
                            break;
                        case 11:
                            isItalic = 11;
                            break;
                        case 10:
                            isItalic = 9;
                            break;
                        case 7:
                            isItalic = 6;
                            break;
                        case 5:
                            isItalic = 5;
                            break;
                        default:
                            isItalic = 23; 
                            break;
                    }
                    break; 
            }
            return isItalic;
        }
        /// <summary>
        /// Unlike the first constructor, the font table gets the default font at index 0 and a copy
        /// of tf at index 1.
        /// </summary>
        public GText(Panel parent, Point ptTopLeft, TFont tf)
        {
            _nID = ObjectIDs.Text;
            _pnlParent = parent;
            _ptTopLeft = ptTopLeft;
            _fontSet.Add(new TFont("黑体", 10.5f));
            _tfCurrentFont = tf.Copy();
            _fontSet.Add(_tfCurrentFont.Copy());

            Initialize();
        }

        /// <summary>
        /// Builds nRowCnt empty paragraphs (at least one: 0 or less becomes 1), stacking each at
        /// the previous one's Y plus its Height. It does not call Initialize, so it sets up the
        /// caret and cursors itself.
        /// </summary>
        public GText(Panel parent, Point ptTopLeft, TFont tf, int nRowCnt)
        {
            _nID = ObjectIDs.Text;
            _pnlParent = parent;
            _ptTopLeft = ptTopLeft;

            _tfCurrentFont = tf.Copy();
            _fontSet.Add(_tfCurrentFont.Copy());

            _cmCaret = new CaretManager(_pnlParent);
            _cmCaret.VerticalText = _bVerticalText;
            _cmCaret.VerticalType = _verticalType;

            Point ptTemp = _ptTopLeft;
            nRowCnt = Math.Max(1, nRowCnt);
            for (int i = 0; i < nRowCnt; i++)
            {
                ParagraphItem pi = new ParagraphItem(this, ptTemp);
                _paragraphItems.Add(pi);
                ptTemp.Y += pi.Height;
            }

            _ciCurrent.SubIndex = -1;

            //加载自定义鼠标
            try
            {
                // Cursors are loaded from embedded resources. On failure a collection is forced
                // and the load is tried once more; a second failure is ignored and leaves the
                // cursor fields as they were.
                _crsSelectRow = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                _crsDrag = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                _crsVertical = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextVertical.cur");
            }
            catch
            {
                GC.Collect();
                try
                {
                    _crsSelectRow = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                    _crsDrag = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                    _crsVertical = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextVertical.cur");
                }
                catch { }
            }
        }
        /// <summary>
        /// The finalizer releases nothing, so _fcMain and _hZALVERO are freed only by Dispose.
        /// </summary>
        ~GText()
        {

        }
        /// <summary>
        /// Releases the shared font object and deletes the GDI handle in _hZALVERO; the formatting
        /// setters call this on their trial copies.
        /// </summary>
        public void Dispose()
        {
            _fcMain.Dispose();
            WndAPI.DeleteObject((IntPtr)(long)_hZALVERO);
        }
        /// <summary>
        /// Shared setup for the first two constructors: a caret manager that follows the current
        /// vertical settings and a single paragraph at the origin.
        /// </summary>
        private void Initialize()
        {
            _cmCaret = new CaretManager(_pnlParent);
            _cmCaret.VerticalText = _bVerticalText;
            _cmCaret.VerticalType = _verticalType;

            ParagraphItem pi = new ParagraphItem(this, _ptTopLeft);
            _paragraphItems.Add(pi);

            _ciCurrent.SubIndex = -1;

            //加载自定义鼠标
            try
            {
                // Cursors are loaded from embedded resources. On failure a collection is forced
                // and the load is tried once more; a second failure is ignored.
                _crsSelectRow = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                _crsDrag = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                _crsVertical = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextVertical.cur");
            }
            catch
            {
                GC.Collect();
                try
                {
                    _crsSelectRow = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                    _crsDrag = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                    _crsVertical = new System.Windows.Forms.Cursor(GetType(), "TextEditor.crsTextVertical.cur");
                }
                catch { }
            }
        }

        /// <summary>
        /// Locks this object while copying. The new GText is built with a null parent, and its
        /// constructor already adds a font and a paragraph, so both lists are cleared before this
        /// object's fonts and paragraphs are copied in. Each paragraph copy is bound to the new
        /// object, and the copy is returned unselected.
        /// </summary>
        public override GBase Copy()
        {
            lock (this)
            {
                GText gt = new GText(null, _ptTopLeft);

                gt._bVerticalText = _bVerticalText;
                gt._verticalType = _verticalType;

                gt._fontSet.Clear();
                foreach (TFont f in _fontSet)
                {
                    gt._fontSet.Add(f.Copy());
                }
                gt._paragraphItems.Clear();
                foreach (ParagraphItem pi in _paragraphItems)
                {
                    gt._paragraphItems.Add(pi.Copy(gt));
                }
                foreach (UpdateRange ur in _lsSNRange)
                {
                    gt._lsSNRange.Add(ur.Copy());
                }
                gt.IsSelected = false;
                gt._isitalic = _isitalic;
                gt._isbold = _isbold;
                gt.IsSelectSN = IsSelectSN;
                gt.SNTextList = SNTextList;
                gt.SNIndex = snIndex;
                return gt;
            }


        }
        /// <summary>
        /// Shallow comparison of its two arguments (not of this): vertical settings, font count and
        /// paragraph count. Texts with different characters but equal counts compare as equal.
        /// </summary>
        public bool MyEquals(GText gtx, GText gtx_b)
        {
            if (gtx.VerticalText !=gtx_b.VerticalText || gtx.VerticalType != gtx_b.VerticalType)
            {
                return false;
            }
            if (gtx.LSfontSet.Count != gtx_b.LSfontSet.Count)
            {
                return false;
            }
            if (gtx.paragraphitem.Count != gtx_b.paragraphitem.Count)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Window origin is the negated translation of the Graphics transform, divided by the zoom
        /// with rounding when zoom is not 1. Example: OffsetX -200 at zoom 2 gives 200, then 100.5,
        /// then 100. SetWindowOrgEx returns the previous origin, which is restored after all
        /// paragraphs are drawn.
        /// </summary>
        public override void Draw(Rectangle Rect, Graphics g)
        {
            lock (this)
            {
                Point ptWindow = new Point(-(int)g.Transform.OffsetX, -(int)g.Transform.OffsetY);
                if (_fZoom != 1.0f)
                {
                    ptWindow.X = (int)(ptWindow.X / _fZoom+0.5F);
                    ptWindow.Y = (int)(ptWindow.Y / _fZoom + 0.5F);
                }
                GDIDraw gd = new GDIDraw(g, _tfCurrentFont.BaseFont, Rect);
                gd.Zoom(_fZoom);
                ptWindow = gd.SetWindowOrgEx(ptWindow);
                gd.UpdatingMode = _updatingMode;
                gd.SelectedRange = _urSelectedRange;

                foreach (ParagraphItem pi in _paragraphItems)
                {
                    pi.DrawParagraph(gd);
                }
                gd.SetWindowOrgEx(ptWindow);
                gd.Zoom(1.0f);
                gd.Dispose();
                // Serial-number outlines are drawn with the plain Graphics after the GDI wrapper
                // has been disposed, so they sit on top of the text.
                DrawSNMark(g);
                _rtClip = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Draws one dashed rectangle per serial-number range, inset 3 from the paragraph top and 3
        /// from its bottom. Widths come from row 0 of the range's start paragraph. A character
        /// lookup that returns null ends all remaining drawing, not just the current range.
        /// </summary>
        private void DrawSNMark(Graphics g)
        {
            if (_lsSNRange.Count <= 0)
            {
                return;
            }
            Pen pen = new Pen(Color.Black, 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            RectangleF rectF = new RectangleF();
            foreach (UpdateRange ur in _lsSNRange)
            {
                rectF.Y = _paragraphItems[ur.StartParagraphIndex].Y + 3;
                // For a span, the box starts at the character after StartIndex and runs to the
                // right edge of the EndIndex character, less 1.
                if (ur.StartIndex != ur.EndIndex)
                {
                    if (GetCharItem(GetNextCharIndex(ur.StartIndex)) == null)
                    {
                        return;
                    }
                    if (GetCharItem(ur.EndIndex) == null)
                    {
                        return;
                    }
                    rectF.X = GetCharItem(GetNextCharIndex(ur.StartIndex)).X;
                    rectF.Width = GetCharItem(ur.EndIndex).X - rectF.X + _paragraphItems[ur.StartParagraphIndex].GetRow(0).GetCharWidth(ur.EndSubIndex) - 1;
                }
                else
                {
                    // A single-position range is boxed with just the width of the character at
                    // EndSubIndex.
                    if (GetCharItem(ur.StartIndex) == null)
                    {
                        return;
                    }
                    if (GetCharItem(ur.EndIndex) == null)
                    {
                        return;
                    }
                    rectF.X = GetCharItem(ur.StartIndex).X;
                    rectF.Width = _paragraphItems[ur.StartParagraphIndex].GetRow(0).GetCharWidth(ur.EndSubIndex) - 1;
                }
                rectF.Height = _paragraphItems[ur.StartParagraphIndex].Height - 6;
                if (VerticalText == true && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    g.DrawRectangle(pen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                }
                else
                {
                    g.DrawRectangle(pen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
                }
            }
        }
        
        /// <summary>
        /// Paints shading with the Graphics first, then draws the paragraphs through GDIDraw in
        /// anisotropic mapping, with the viewport equal to the window extent times Page_Scale.
        /// Example: window 1000 x 800 at scale 0.5 gives a 500 x 400 viewport. Origin, viewport and
        /// Graphics state are restored afterwards.
        /// </summary>
        public void OnPreparePrinting(Graphics g, Size szWindow, Point ptOffset, PTDatas ptsetup)
        {
            lock (this)
            {
                foreach (ParagraphItem pi in _paragraphItems)
                {
                    pi.DrawShading(g);
                }

                GraphicsState gs = g.Save();
                using (GDIDraw gd = new GDIDraw(g, _tfCurrentFont.BaseFont, Rectangle.Empty))
                {
                    gd.UpdatingMode = UpdatingMode.Normal;
                    gd.SetMapMode(WndAPI.MappingModes.MM_ANISOTROPIC);
                    gd.SetWindowExtEx(szWindow);
                    gd.SetViewportExtEx(new Size((int)(szWindow.Width * ptsetup.Page_Scale + 0.5F), (int)(szWindow.Height * ptsetup.Page_Scale + 0.5F)));
                    Point ptTemp = gd.SetWindowOrgEx(ptOffset);

                    foreach (ParagraphItem pi in _paragraphItems)
                    {

                        pi.OnPreparePrinting(gd);
                    }
                    gd.SetWindowOrgEx(ptTemp);
                    gd.SetViewportExtEx(szWindow);
                }
                g.Restore(gs);
            }
        }

        /// <summary>
        /// Hatches an 8-pixel band around the extent bound by filling the inflated rectangle minus
        /// the bound, then draws the selection points.
        /// </summary>
        private void ShowBorder(Graphics graphics)
        {
            Rectangle rtBound = GetExtentBound();
            Rectangle rtRim = rtBound;
            rtRim.Inflate(8, 8);
            Region rgRim = new Region(rtRim);
            rgRim.Exclude(rtBound);

            Brush br = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal,
                Color.Black, Color.Transparent);

            graphics.FillRegion(br, rgRim);

            ShowSelectedPoint(graphics);
        }
    }
}
