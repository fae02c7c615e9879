/*
 * Changes the text direction and the font attributes (font, family, size, superscript, subscript)
 * of a GText and works out which screen areas must be repainted afterward. Each attribute change
 * walks the paragraphs of a range, compares each paragraph's height before and after, and shifts
 * the paragraphs that follow along the direction in which paragraphs stack. ParagraphHeightChanged
 * then moves the paragraphs past the range and grows the shared _rtClip rectangle. Each ranged
 * change stores the old and new font indexes in a JobRecord on the undo list, clears the redo list
 * and reports both counts to _undoRedoCallBack. The overloads taking bAutoTruncation can first try
 * the change on a Copy and throw a localized exception if it would overflow _sfPageValidSize; they
 * then apply it with _pnlParent set aside, realign through EndDrag and repaint the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SP_Editor;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// Builds the repaint region for a range in three parts: the first paragraph's own partial
        /// region, one rectangle covering every whole paragraph strictly between the first and
        /// last, and the last paragraph's partial region. The middle rectangle starts at the
        /// location of the paragraph after the first and grows along the stacking direction. For
        /// example, in horizontal text with a range over paragraphs 2 to 5, where paragraphs 3 and
        /// 4 are 100 and 80 wide and 20 and 30 high, it starts at paragraph 3's location and is 100
        /// wide and 50 high.
        /// </summary>
        private Region GetUpdateRangeRgn(UpdateRange range)
        {
            lock (this)
            {
                // Starts from an empty region so each Union only adds area the parts actually
                // cover.
                Region regionUpdate = new Region(Rectangle.Empty);
                ParagraphItem paraItem = null;
                // Sorting lets a range selected backwards still be walked from the lower paragraph
                // index upward. The sorted copy is also what the paragraph items receive.
                range = range.Sorted();
                if (range.StartParagraphIndex != range.EndParagraphIndex)
                {
                    paraItem = _paragraphItems[range.StartParagraphIndex];
                    regionUpdate.Union(paraItem.GetUpdateRangeRgn(range));

                    // When the range spans only two adjacent paragraphs, the loops below do not
                    // run and this rectangle keeps a zero size, so it adds no area to the region.
                    paraItem = _paragraphItems[range.StartParagraphIndex + 1];
                    Rectangle rt = new Rectangle(paraItem.Location, Size.Empty);
                    if (!VerticalText)
                    {
                        // Horizontal layout stacks paragraphs downward: the width is the widest
                        // paragraph and the height is the sum of the paragraph heights.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            paraItem = _paragraphItems[i];
                            rt.Width = Math.Max(paraItem.Width, rt.Width);
                            rt.Height += paraItem.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // In these two vertical types paragraphs stack toward smaller X, so each
                        // paragraph's height is subtracted from the width and the rectangle
                        // extends left of its anchor. This matches the X -= shifts used for the
                        // same types elsewhere in the file.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            paraItem = _paragraphItems[i];
                            rt.Height = Math.Max(paraItem.Width, rt.Height);
                            rt.Width -= paraItem.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // These vertical types are laid out like horizontal text here: the widest
                        // paragraph gives the width and the heights add down the Y axis.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            paraItem = _paragraphItems[i];
                            rt.Width = Math.Max(paraItem.Width, rt.Width);
                            rt.Height += paraItem.Height;
                        }
                    }
                    else
                    {
                        // In the remaining vertical types paragraphs stack toward larger X, so
                        // paragraph heights add to the width and the widest paragraph sets the
                        // height.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            paraItem = _paragraphItems[i];
                            rt.Height = Math.Max(paraItem.Width, rt.Height);
                            rt.Width += paraItem.Height;
                        }
                    }
                    regionUpdate.Union(rt);

                    paraItem = _paragraphItems[range.EndParagraphIndex];
                    regionUpdate.Union(paraItem.GetUpdateRangeRgn(range));
                }
                else
                {
                    // If the range starts and ends in the same paragraph, that paragraph alone
                    // supplies the region.
                    regionUpdate.Union(_paragraphItems[range.StartParagraphIndex].GetUpdateRangeRgn(range));
                }
                return regionUpdate;
            }
        }
        /// <summary>
        /// Unions the character region of every paragraph from the first to the last of the sorted
        /// range, including both ends. Unlike GetUpdateRangeRgn, it asks each paragraph for its own
        /// part and does not merge middle paragraphs into one rectangle.
        /// </summary>
        private Region GetCharsRgn(UpdateRange range)
        {
            lock (this)
            {
                Region regionChars = new Region(Rectangle.Empty);
                UpdateRange rng = range.Sorted();
                if (rng.StartParagraphIndex != rng.EndParagraphIndex)
                {
                    for (int i = rng.StartParagraphIndex; i <= rng.EndParagraphIndex; i++)
                    {
                        // Stops early if the range's end paragraph index is at or past the
                        // paragraph count, so an end beyond the list does not index out of range.
                        if (i >= _paragraphItems.Count)
                            break;

                        regionChars.Union(_paragraphItems[i].GetCharsRgn(rng));
                    }
                }
                else
                {
                    regionChars.Union(_paragraphItems[rng.StartParagraphIndex].GetCharsRgn(rng));
                }
                return regionChars;
            }
        }
        /// <summary>
        /// Called after the paragraph at index.ParagraphIndex changed its height by cy (positive
        /// means it grew). Every later paragraph is moved by cy along the stacking direction. A
        /// rectangle is then built from the changed row's location over that paragraph and all
        /// later ones, and it is merged into _rtClip so the area can be repainted.
        /// </summary>
        internal void ParagraphHeightChanged(CharIndex index, int cy)
        {
            lock (this)
            {
                Rectangle rt;
                if (!VerticalText)
                {
                    // Horizontal text: paragraphs after the changed one move down by cy.
                    for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].Y += cy;
                    }

                    // The rectangle is anchored at the changed row rather than at the paragraph's
                    // start, so rows above the change inside the same paragraph are not included.
                    rt = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                    for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                    {
                        rt.Height += _paragraphItems[i].Height;
                        rt.Width = Math.Max(rt.Width, _paragraphItems[i].Width);
                    }
                    // When the text shrank, the area below the new bottom edge still shows the old
                    // text, so the rectangle is extended by the amount lost. For example, if cy is
                    // -10 and the remaining heights add up to 50, the height becomes 60.
                    if (cy < 0)
                        rt.Height += Math.Abs(cy);
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    // In these vertical types paragraphs stack toward smaller X, so growth pushes
                    // later paragraphs left by cy.
                    for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].X -= cy;
                    }

                    rt = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                    for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                    {
                        rt.Width -= _paragraphItems[i].Height;
                        rt.Height = Math.Max(rt.Height, _paragraphItems[i].Width);
                    }
                    // Shrinking also extends the rectangle further toward smaller X, so the strip
                    // the text left behind is repainted.
                    if (cy < 0)
                        rt.Width -= Math.Abs(cy);
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    // These vertical types shift along Y, the same way horizontal text does.
                    for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].Y += cy;
                    }

                    rt = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                    for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                    {
                        rt.Height += _paragraphItems[i].Height;
                        rt.Width = Math.Max(rt.Width, _paragraphItems[i].Width);
                    }
                    if (cy < 0)
                        rt.Height += Math.Abs(cy);
                }
                else
                {
                    // In the remaining vertical types paragraphs stack toward larger X, so later
                    // paragraphs move right by cy.
                    for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].X += cy;
                    }

                    rt = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                    for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                    {
                        rt.Width += _paragraphItems[i].Height;
                        rt.Height = Math.Max(rt.Height, _paragraphItems[i].Width);
                    }
                    if (cy < 0)
                        rt.Width += Math.Abs(cy);
                }
                // This flag tells the ranged font setters that the repaint must reach past their
                // own range, up to the last character and across _rtClip.
                _bParagraphHeightChanged = true;

                // Rectangle.Union with an empty rectangle at the origin would stretch the result
                // to include (0,0), so the first rectangle is stored directly and later ones are
                // merged.
                if (_rtClip == Rectangle.Empty)
                {
                    _rtClip = rt;
                }
                else
                {
                    _rtClip = Rectangle.Union(_rtClip, rt);
                }
            }
        }
        /// <summary>
        /// Switches between horizontal and a vertical layout type, then repaints. It does nothing
        /// if both the direction and the type are unchanged, or if the element does not have focus.
        /// </summary>
        public void SetDirection(bool bVertical, VerticalTextType type)
        {
            lock (this)
            {
                if ((_bVerticalText == bVertical) && (_verticalType == type))
                    return;
                if (!_bFocused)
                {
                    return;
                }
                // The region is captured before any state changes, so the area the text leaves is
                // repainted along with the area it moves into.
                Region regionUpdate = GetRgn();

                this._bVerticalText = bVertical;
                this._verticalType = type;
                _cmCaret.VerticalText = bVertical;
                _cmCaret.VerticalType = type;
                // Each font entry is read, updated and stored back at the same index, so every
                // font in the set takes the new direction and type.
                for (int i = 0; i < _fontSet.Count; i++)
                {
                    TFont fontI = _fontSet[i];
                    fontI.Vertical = bVertical;
                    fontI.VerticalType = type;
                    _fontSet[i] = fontI;
                }

                this._tfCurrentFont.Vertical = bVertical;
                this._tfCurrentFont.VerticalType = type;
                // The I-beam cursor is used for horizontal text and _crsVertical for any vertical
                // type.
                if (!bVertical)
                {
                    this._pnlParent.Cursor = Cursors.IBeam;
                }
                else
                {
                    this._pnlParent.Cursor = _crsVertical;
                }
                // DirectionChanged runs after the caret, fonts and current font carry the new
                // direction, so it works with the updated settings.
                DirectionChanged();

                // The caret is only re-placed when there is no selection; with a selection the
                // caret is left as it is.
                if (_urSelectedRange.IsEmpty())
                    SetCaret(_ciCurrent);

                // The old and new regions are combined so a single Invalidate covers both.
                regionUpdate.Union(GetRgn());
                this.Invalidate(regionUpdate);
            }
        }
        /// <summary>
        /// Direction change with optional overflow check, followed by alignment on the page. Unlike
        /// the two-argument overload, it does not require focus, does not set the cursor or caret,
        /// and does not invalidate a region; it calls SetDirectionQuiet and then InvalidatePage.
        /// </summary>
        public void SetDirection(bool bVertical, VerticalTextType type, bool bAutoTruncation, int index)
        {
            // With bAutoTruncation false, the change is first tried on a copy so the real text is
            // left untouched if the result would not fit on the page.
            if (!bAutoTruncation)
            {
                GText gtemp = (GText)this.Copy();
                gtemp.SetDirectionQuiet(bVertical, type);
                // When the RowItem.selectauto entry for index is 1, some oversized results are
                // reported instead of rejected. For example, on a page 300 wide, a copy 350 wide
                // passes both checks against 389, so adddelegate receives 350 and no exception is
                // thrown. A copy 400 wide fails the first check and throws.
                if (RowItem.selectauto[index] == 1)
                {
                    if (gtemp.Width > _sfPageValidSize.Width || gtemp.Height > _sfPageValidSize.Height)
                    {
                        if (gtemp.Width < 389 && _sfPageValidSize.Width <= 389)
                        {
                            if (gtemp.Width < 389)
                            {
                                RowItem.adddelegate(gtemp.Width);
                            }
                            else
                            {
                                RowItem.adddelegate(1000);
                                // An exception is thrown only for zhCN and enUS; for any other
                                // _ldLanguage nothing is thrown and the change goes on.
                                if (_ldLanguage == LanguageDef.zhCN)
                                    throw new Exception("设置竖排文本失败！");
                                else if (_ldLanguage == LanguageDef.enUS)
                                    throw new Exception("Set vertical font failed!");
                            }
                        }
                        else
                        {
                            if (_ldLanguage == LanguageDef.zhCN)
                                throw new Exception("设置竖排文本失败！");
                            else if (_ldLanguage == LanguageDef.enUS)
                                throw new Exception("Set vertical font failed!");
                        }


                    }
                }
                else
                {
                    // Without the flag, any copy wider or taller than the valid page size is
                    // rejected.
                    if (gtemp.Width > _sfPageValidSize.Width || gtemp.Height > _sfPageValidSize.Height)
                    {
                        if (_ldLanguage == LanguageDef.zhCN)
                            throw new Exception("设置竖排文本失败！");
                        else if (_ldLanguage == LanguageDef.enUS)
                            throw new Exception("Set vertical font failed!");
                    }
                }

                // The trial copy is disposed and a collection forced before the real change is
                // made.
                gtemp.Dispose();
                gtemp = null;
                GC.Collect();
            }
            // The parent panel is set aside for the direction change, truncation and EndDrag, and
            // restored at the end of the method.
            Panel panelParent = _pnlParent;
            _pnlParent = null;
            SetDirectionQuiet(bVertical, type);

            // This reads the field _bAutoTruncation, not the parameter, so truncation depends on
            // the element's own setting.
            if (_bAutoTruncation)
                AutoTruncation();
            
            // Center alignment moves the text so it sits in the middle of the page's valid area.
            // Adding .5 before the int cast rounds non-negative offsets to the nearest integer.
            // For example, with page offset X 10, margin 20, valid width 300, Width 100 and
            // _ptTopLeft.X 50, the X shift is 10+20+100+.5-50 = 80.5, which becomes 80.
            if (_ntextalign == TextAlign.Center)
            {
                // For double-line text, each of the first two paragraphs gets its own centering
                // offset: the centered X for that paragraph's width, minus how far the paragraph
                // already sits from _ptTopLeft. For example, a paragraph 80 wide at X 60, with the
                // numbers above, gives 10+20+110+.5-50-10 = 80.5, which becomes 80. This needs at
                // least two entries in paragraphitem.
                if (isDline == true)
                {
                    doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[0].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[0].Location.X - _ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[1].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[1].Location.X - _ptTopLeft.X));
                }
                EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + .5f - _ptTopLeft.X),
                    (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                // Left alignment clears the double-line offsets and only centers vertically; the X
                // shift passed to EndDrag is 0.
                if (isDline==true)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;
                    
                }
                // Alignments other than Center and Left do not call EndDrag, so the text stays
                // where the layout put it.
                EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }

            

            InvalidatePage();
            _pnlParent = panelParent;
        }
        /// <summary>
        /// Applies the same direction state as SetDirection to the text, caret and every font, and
        /// calls DirectionChanged. It does not check focus, change the cursor, move the caret or
        /// invalidate anything, and it returns at once if nothing changes. The trial copies and the
        /// page-aligning overload use it.
        /// </summary>
        public void SetDirectionQuiet(bool bVertical, VerticalTextType type)
        {
            lock (this)
            {
                if ((_bVerticalText == bVertical) && (_verticalType == type))
                    return;

                this._bVerticalText = bVertical;
                this._verticalType = type;
                _cmCaret.VerticalText = bVertical;
                _cmCaret.VerticalType = type;
                for (int i = 0; i < _fontSet.Count; i++)
                {
                    TFont fontI = _fontSet[i];
                    fontI.Vertical = bVertical;
                    fontI.VerticalType = type;
                    _fontSet[i] = fontI;
                }

                this._tfCurrentFont.Vertical = bVertical;
                this._tfCurrentFont.VerticalType = type;
                DirectionChanged();
            }
        }
        /// <summary>
        /// Applies the font to the whole text: the range runs from paragraph 0, row 0, sub index -1
        /// up to GetLastCharIndex. The ranged overload does the work and records the undo entry.
        /// </summary>
        public void SetFont(TFont font)
        {
            lock (this)
            {
                UpdateRange rng = new UpdateRange();
                rng.StartIndex = new CharIndex(0, 0, -1);
                rng.EndIndex = GetLastCharIndex();
                this.SetFont(font, rng);
            }
        }
        /// <summary>
        /// Font change with an optional fit check on a trial copy, then the same page alignment and
        /// repaint steps as the direction overload. Any copy wider or taller than _sfPageValidSize
        /// is rejected here; there is no RowItem exception path.
        /// </summary>
        public void SetFont(TFont font, bool bAutoTruncation)
        {
            if (!bAutoTruncation)
            {
                GText gtemp = (GText)this.Copy();
                gtemp.SetFont(font);
                this.FindRim(gtemp);
                if (gtemp.Width > _sfPageValidSize.Width || gtemp.Height > _sfPageValidSize.Height)
                {
                    // As elsewhere, only zhCN and enUS produce an exception; other languages let
                    // the oversized font through.
                    if (_ldLanguage == LanguageDef.zhCN)
                        throw new Exception("字体设置过大！");
                    else if (_ldLanguage == LanguageDef.enUS)
                        throw new Exception("Set font failed!");
                }
                gtemp.Dispose();
                gtemp = null;
                GC.Collect();
            }
            // The parent panel is set aside for the font change, truncation and EndDrag, and
            // restored at the end.
            Panel panelParent = _pnlParent;
            _pnlParent = null;
            this.SetFont(font);

            if (_bAutoTruncation)
                AutoTruncation();

            // The centering arithmetic is the same as in SetDirection: page offset plus margin
            // plus half the free space, minus _ptTopLeft, rounded by adding .5 before the int
            // cast.
            if (_ntextalign == TextAlign.Center)
            {
                if (isDline == true)
                {
                    doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[0].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[0].Location.X - _ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[1].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[1].Location.X - _ptTopLeft.X));
                }
                EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + .5f - _ptTopLeft.X),
                    (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                if (isDline == true)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;

                }
                EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }
            InvalidatePage();
            _pnlParent = panelParent;
        }
        /// <summary>
        /// Font change that also consults RowItem.selectauto[index]. It follows the checks of the
        /// direction overload with one difference: when the flag is set and the copy is too wide
        /// for the 389 exception, adddelegate still receives 1000 before the exception is thrown.
        /// </summary>
        public void SetFont(TFont font, bool bAutoTruncation, int index)
        {
            if (!bAutoTruncation)
            {
                GText gtemp = (GText)this.Copy();
                gtemp.SetFont(font);
                this.FindRim(gtemp);
                // As in the overload above, the copy is rejected when either its width or its
                // height exceeds the valid page size.
                if (RowItem.selectauto[index] == 1)
                {
                    // For example, with the flag set on a page 300 wide, a copy 350 wide sends 350
                    // to adddelegate and the font is applied. A copy 400 wide sends 1000 and then
                    // throws for zhCN or enUS.
                    if (gtemp.Width > _sfPageValidSize.Width || gtemp.Height > _sfPageValidSize.Height)
                    {
                        if (gtemp.Width < 389 && _sfPageValidSize.Width <= 389)
                        {
                            if (gtemp.Width < 389)
                            {
                                RowItem.adddelegate(gtemp.Width);
                            }
                            else
                            {
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == LanguageDef.zhCN)
                                    throw new Exception("字体设置过大！");
                                else if (_ldLanguage == LanguageDef.enUS)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            RowItem.adddelegate(1000);
                            if (_ldLanguage == LanguageDef.zhCN)
                                throw new Exception("字体设置过大！");
                            else if (_ldLanguage == LanguageDef.enUS)
                                throw new Exception("Segment length exceeds limit!");
                        }
                    }
                }
                else
                {
                    // Without the flag, an oversized copy is rejected and RowItem is not notified.
                    if (gtemp.Width > _sfPageValidSize.Width || gtemp.Height > _sfPageValidSize.Height)
                    {
                        if (_ldLanguage == LanguageDef.zhCN)
                            throw new Exception("字体设置过大！");
                        else if (_ldLanguage == LanguageDef.enUS)
                            throw new Exception("Segment length exceeds limit!");
                    }
                }
                gtemp.SetFont(font);
                gtemp.Dispose();
                gtemp = null;
                GC.Collect();
            }
            // From here on the steps match the other SetFont overload: the panel is set aside, the
            // font applied, truncation done if enabled, the text aligned and the page invalidated.
            Panel panelParent = _pnlParent;
            _pnlParent = null;
            this.SetFont(font);
            if (_bAutoTruncation)
                AutoTruncation();

            if (_ntextalign == TextAlign.Center)
            {
                if (isDline == true)
                {
                    doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[0].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[0].Location.X - _ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.paragraphitem[1].Width) / 2 + .5f - _ptTopLeft.X
             - (this.paragraphitem[1].Location.X - _ptTopLeft.X));
                }
                EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + .5f - _ptTopLeft.X),
                    (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                if (isDline == true)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;

                }
                EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + .5f));
            }
            InvalidatePage();
            _pnlParent = panelParent;
        }
        /// <summary>
        /// Core font setter for a range; the other whole-text and checked overloads end up here. It
        /// records the old font indexes for undo, applies the font paragraph by paragraph, pushes
        /// later paragraphs by the change in height, repaints the affected area, then records the
        /// new indexes and notifies the undo/redo listener.
        /// </summary>
        internal void SetFont(TFont font, UpdateRange range)
        {
            lock (this)
            {
                // Clearing the redo list before recording makes this change the newest history
                // entry; redo steps left from earlier undos are dropped.
                _lsJobRecordRedo.Clear();
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                // The old font indexes are read before any paragraph changes; Data, read at the
                // end, holds the new ones.
                rcd.RangeData = GetFontIndexs(range);//Old Font

                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                // The region is taken before the change so text that becomes smaller or moves
                // still has its old area repainted.
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                // Paragraphs before the first one whose height changes stay where they are. From
                // that paragraph on, each later paragraph in the range moves by the total growth
                // of the earlier ones, then adds its own. For example, if paragraph 0 grows by 5,
                // paragraph 1 by 3 and paragraph 2 by 0, paragraph 1 moves 5, paragraph 2 moves 8,
                // and cyOffset ends at 8.
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFont(font, range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        // The shift follows the stacking direction, just as in
                        // ParagraphHeightChanged: down in Y, left in X, or right in X depending on
                        // the layout.
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                // The current selection's area is added so the selection highlight is redrawn too.
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                // The update mode and invalidate range are set before Invalidate is called, so the
                // repaint is limited to the changed range unless widened below.
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    // cyOffset is the total height change in the range; passing the range's end
                    // position moves every paragraph after the end paragraph by that amount.
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                // When paragraph heights changed, the invalidate range is widened to run from the
                // start paragraph's first row to the last character, and _rtClip is added so moved
                // paragraphs are redrawn.
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);

                // The listener receives the undo and redo counts, for example to enable or disable
                // undo and redo commands.
                if (this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        /// <summary>
        /// Same steps as SetFont(TFont, UpdateRange), but each paragraph changes only its font
        /// family. It is recorded as a SetFont job, so undo restores the full old font indexes.
        /// </summary>
        private void SetFontFamily(string familyName, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                rcd.RangeData = GetFontIndexs(range);//Old Font

                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                // Changing the family can change line heights, so the same running-offset shift is
                // applied to later paragraphs in the range.
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFontFamily(familyName, range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                // The selection area is added in the same way as in the other setters, so the
                // highlight is redrawn.
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                // The invalidate range is widened to the end of the text only when paragraph
                // heights changed.
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);

                if (this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        /// <summary>
        /// Applies one font size to the whole text, from paragraph 0, row 0, sub index -1 to the
        /// last character. It does the work inline instead of calling the ranged overload, but
        /// follows the same record, shift, repaint and undo steps.
        /// </summary>
        public void SetFontSize(float fFontSize)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                UpdateRange range = new UpdateRange();
                range.StartParagraphIndex = range.StartRowIndex = 0;
                range.StartSubIndex = -1;
                range.EndIndex = GetLastCharIndex();
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                // The old indexes are read over the full range before any paragraph is resized.
                rcd.RangeData = GetFontIndexs(range);//Old Font


                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                // Because the range covers every paragraph, the running offset here moves all
                // paragraphs after the first one whose height changes.
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFontSize(fFontSize, range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    // With the range ending at the last character, ParagraphHeightChanged finds no
                    // paragraphs after it to move; it only builds the repaint rectangle and sets
                    // the flag.
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                // The new font indexes are read after all paragraphs are resized, so undo and redo
                // can switch between the two sets.
                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);
                if(Length==Length &&this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        /// <summary>
        /// Sets superscript on a range with the same steps as the other ranged setters: old indexes
        /// recorded, paragraphs changed and shifted by height growth, area repainted, new indexes
        /// pushed to undo.
        /// </summary>
        public void SetSup( UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                rcd.RangeData = GetFontIndexs(range);//Old Font

                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    // Superscript can change a paragraph's height, and the before and after
                    // heights around this call feed the running offset.
                    _paragraphItems[i].SetSup(range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    // Paragraphs past the range move by the total height change.
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                // Superscript is recorded as a SetFont job, so undo restores the stored font
                // indexes.
                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);

                if (this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        /// <summary>
        /// Sets subscript on a range, following the same pattern as SetSup.
        /// </summary>
        public void SetSub(UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
               
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                rcd.RangeData = GetFontIndexs(range);//Old Font

                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    // Subscript can change a paragraph's height as well; the difference is
                    // measured around this call.
                    _paragraphItems[i].SetSub(range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    // Paragraphs after the range move by the total height change, and _rtClip
                    // grows to cover them.
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                // Subscript is recorded as a SetFont job with the new indexes, like superscript.
                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);

                if (this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        /// <summary>
        /// Applies a font size to the given range only, with the same record, shift, repaint and
        /// undo steps as SetFont(TFont, UpdateRange).
        /// </summary>
        public void SetFontSize(float fFontSize, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord rcd = new JobRecord();
                rcd.JobType = JobRecordTypes.SetFont;
                rcd.Range = range.Copy();
                rcd.RangeData = GetFontIndexs(range);//Old Font

                int iEffectedPragIdx = -1;
                int cyOffset = 0;
                int cyTemp = 0;
                Region regionUpdate = this.GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    cyTemp = _paragraphItems[i].Height;
                    // Each paragraph applies the size to its part of the range, and the height
                    // difference around this call drives the shift of later paragraphs.
                    _paragraphItems[i].SetFontSize(fFontSize, range);
                    cyTemp = _paragraphItems[i].Height - cyTemp;
                    if (iEffectedPragIdx == -1)
                    {
                        if (cyTemp != 0)
                        {
                            iEffectedPragIdx = i;
                            cyOffset += cyTemp;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= cyOffset;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += cyOffset;
                        }
                        else
                        {
                            _paragraphItems[i].X += cyOffset;
                        }

                        cyOffset += cyTemp;
                    }
                }
                regionUpdate.Union(this.GetUpdateRangeRgn(_urSelectedRange));//For Selected part

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (iEffectedPragIdx != -1)
                {
                    // A size change that alters any paragraph's height moves the paragraphs after
                    // the range and sets the flag that widens the repaint below.
                    ParagraphHeightChanged(range.EndIndex, cyOffset);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionUpdate.Union(this._rtClip);
                }
                Invalidate(regionUpdate);

                // The new indexes are read after all changes, so the undo record holds both old
                // and new sets for this range.
                rcd.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(rcd);

                if (this._undoRedoCallBack != null)
                {
                    this._undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
    }
}
