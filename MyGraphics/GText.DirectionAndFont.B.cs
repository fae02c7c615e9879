/*
 * Direction, font and caret handling for a multi-paragraph text object that keeps its text as a
 * list of paragraph items. Font, family, size and superscript changes follow one path: record the
 * old font indices for undo, apply the change paragraph by paragraph, and shift the paragraphs
 * that follow by the accumulated height change. The same path then widens the dirty region and the
 * invalidate range when any height changed, repaints, and pushes a job record. Public overloads
 * that take bAutoTruncation first try the change on a copy and throw a localized exception when it
 * no longer fits the valid page size. They then apply it for real and re-align the object on the
 * page through EndDrag. The methods lock on the instance and nest calls that lock again, which
 * works because Monitor locks are reentrant on the same thread.
 */
namespace MyGraphics
{
    using MyGraphics.UndoRedo;
    using SP_Editor;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class GText : GBase
    {
        /// <summary>
        /// Steps one character forward and always returns a new CharIndex, never the argument
        /// itself. At the end of a row it moves to the next row with SubIndex -1; at the end of a
        /// paragraph it moves to row 0 of the next paragraph. For example, with a row length of 5,
        /// SubIndex 3 becomes 4, while SubIndex 4 wraps to the following row.
        /// </summary>
        public CharIndex GetNextCharIndex(CharIndex index)
        {
            // The last index of the whole text is the stopping point: asking for the successor of
            // the final character returns a copy of the same position.
            CharIndex lastCharIndex = GetLastCharIndex();
            if ((index.ParagraphIndex == lastCharIndex.ParagraphIndex) && (index.RowIndex == lastCharIndex.RowIndex) && (index.SubIndex == lastCharIndex.SubIndex))
            {
                lastCharIndex = index.Copy();
                return lastCharIndex;
            }
            if (index.SubIndex < (_paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1))
            {
                lastCharIndex = index.Copy();
                lastCharIndex.SubIndex++;
                return lastCharIndex;
            }
            // The end of the row has been reached, so go to the start of the following row in this
            // paragraph if there is one. The object from GetLastCharIndex is reused here as the
            // result.
            if (index.RowIndex < (_paragraphItems[index.ParagraphIndex].RowCount - 1))
            {
                lastCharIndex.ParagraphIndex = index.ParagraphIndex;
                lastCharIndex.RowIndex = index.RowIndex + 1;
                lastCharIndex.SubIndex = -1;
                return lastCharIndex;
            }
            // The end of the last row of this paragraph falls through to row 0 of the next
            // paragraph. That paragraph exists because the end of the last paragraph was handled
            // above.
            lastCharIndex.ParagraphIndex = index.ParagraphIndex + 1;
            lastCharIndex.RowIndex = 0;
            lastCharIndex.SubIndex = -1;
            return lastCharIndex;
        }

        /// <summary>
        /// Indices whose paragraph lies outside the list are ignored silently. The current font is
        /// taken from the position before the paragraph item moves the caret there.
        /// </summary>
        public void SetCaret(CharIndex index)
        {
            if ((index.ParagraphIndex < 0) || (index.ParagraphIndex > (_paragraphItems.Count - 1)))
            {
                return;
            }
            SetCurrentFont(index);
            _paragraphItems[index.ParagraphIndex].SetCaret(index);
        }

        private void SetCurrentFont(CharIndex index)
        {
            if ((index.ParagraphIndex < 0) || (index.ParagraphIndex >= _paragraphItems.Count))
            {
                return;
            }
            _paragraphItems[index.ParagraphIndex].SetCurrentFont(index);
        }

        private void HideCaret()
        {
            _cmCaret.HideCaret();
        }

        /// <summary>
        /// Needs at least one paragraph, because ParagraphIndex is Count - 1. An empty last row
        /// gives SubIndex -1, the same value used for the start of a row.
        /// </summary>
        private CharIndex GetLastCharIndex()
        {
            CharIndex index = new CharIndex(_paragraphItems.Count - 1, 0, 0);
            index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
            index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
            return index;
        }

        /// <summary>
        /// Builds the screen region covered by a character range. A range inside one paragraph is
        /// delegated to that paragraph. Otherwise the region is the partial region of the start
        /// paragraph, plus one block for the paragraphs wholly inside the range, plus the partial
        /// region of the end paragraph.
        /// </summary>
        private System.Drawing.Region GetUpdateRangeRgn(UpdateRange range)
        {
            lock (this)
            {
                ParagraphItem item;
                System.Drawing.Region rgn = new System.Drawing.Region(Rectangle.Empty);
                item = null;
                // Sorting puts StartParagraphIndex at or before EndParagraphIndex, so the loops
                // below run forward.
                range = range.Sorted();
                if (range.StartParagraphIndex == range.EndParagraphIndex)
                {
                    rgn.Union(_paragraphItems[range.StartParagraphIndex].GetUpdateRangeRgn(range));
                    return rgn;
                }
                item = _paragraphItems[range.StartParagraphIndex];
                rgn.Union(item.GetUpdateRangeRgn(range));
                // The middle block starts at the location of the paragraph after the start one.
                // When the end paragraph directly follows the start, the loops do nothing and the
                // block stays zero-sized at that location.
                item = _paragraphItems[range.StartParagraphIndex + 1];
                Rectangle rectangle = new Rectangle(item.Location, Size.Empty);
                if (!VerticalText)
                {
                    // Horizontal text stacks paragraphs downward. Two middle paragraphs of width
                    // 100 and 80 and height 20 and 30 give a block 100 wide and 50 high.
                    for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                    {
                        item = _paragraphItems[i];
                        rectangle.Width = Math.Max(item.Width, rectangle.Width);
                        rectangle.Height += item.Height;
                    }
                }
                else
                {
                    // In both Escapement2700 layouts paragraphs stack leftward, so each
                    // paragraph's height is subtracted from the width and the block extends to the
                    // left of its start point.
                    if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                    {
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            item = _paragraphItems[i];
                            rectangle.Height = Math.Max(item.Width, rectangle.Height);
                            rectangle.Width -= item.Height;
                        }
                    }
                    else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        // These two vertical layouts stack paragraphs downward, the same way as
                        // horizontal text.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            item = _paragraphItems[i];
                            rectangle.Width = Math.Max(item.Width, rectangle.Width);
                            rectangle.Height += item.Height;
                        }
                    }
                    else
                    {
                        // Any remaining vertical layout stacks paragraphs rightward, so the width
                        // grows by each paragraph's height.
                        for (int i = range.StartParagraphIndex + 1; i < range.EndParagraphIndex; i++)
                        {
                            item = _paragraphItems[i];
                            rectangle.Height = Math.Max(item.Width, rectangle.Height);
                            rectangle.Width += item.Height;
                        }
                    }

                }
                rgn.Union(rectangle);
                item = _paragraphItems[range.EndParagraphIndex];
                rgn.Union(item.GetUpdateRangeRgn(range));
                return rgn;
            }
        }

        /// <summary>
        /// Unlike GetUpdateRangeRgn, this asks every paragraph in the range for its own character
        /// region. The loop stops early if the end index runs past the paragraph list.
        /// </summary>
        private System.Drawing.Region GetCharsRgn(UpdateRange range)
        {
            lock (this)
            {
                System.Drawing.Region rgn = new System.Drawing.Region(Rectangle.Empty);
                range = range.Sorted();
                if (range.StartParagraphIndex == range.EndParagraphIndex)
                {
                    rgn.Union(_paragraphItems[range.StartParagraphIndex].GetCharsRgn(range));
                    return rgn;
                }
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    if (i >= _paragraphItems.Count)
                    {
                        break;
                    }
                    rgn.Union(_paragraphItems[i].GetCharsRgn(range));
                }
                return rgn;
            }
        }

        /// <summary>
        /// Called after the paragraph at index changed its stacking size by cy. It moves every
        /// later paragraph by cy along the stacking axis. It then builds a rectangle from the
        /// changed row to the end of the text and merges it into _rtClip so that area gets
        /// repainted.
        /// </summary>
        internal void ParagraphHeightChanged(CharIndex index, int cy)
        {
            lock (this)
            {
                Rectangle empty = new Rectangle();
                if (!VerticalText)
                {
                    // Only paragraphs after the changed one are moved; the changed paragraph keeps
                    // its position and only its size differs.
                    for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].Y += cy;
                    }
                    empty = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                    // The repaint rectangle covers the changed paragraph and everything after it.
                    // Its width is the widest of those paragraphs.
                    for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                    {
                        empty.Height += _paragraphItems[i].Height;
                        empty.Width = Math.Max(empty.Width, _paragraphItems[i].Width);
                    }
                    // When the text shrank, the rectangle is extended by the lost amount so the
                    // area the moved paragraphs vacated is repainted as well. For example, cy =
                    // -12 adds 12 to the height.
                    if (cy < 0)
                    {
                        empty.Height += Math.Abs(cy);
                    }
                }
                else
                {

                    // In the leftward-stacking layouts a growth of cy moves later paragraphs left
                    // by cy. The rectangle's width runs negative, extending left from the row
                    // location.
                    if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                    {
                        for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X -= cy;
                        }
                        empty = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                        for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            empty.Width -= _paragraphItems[i].Height;
                            empty.Height = Math.Max(empty.Height, _paragraphItems[i].Width);
                        }
                        if (cy < 0)
                        {
                            empty.Width -= Math.Abs(cy);
                        }
                    }
                    else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Y += cy;
                        }
                        empty = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                        for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            empty.Height += _paragraphItems[i].Height;
                            empty.Width = Math.Max(empty.Width, _paragraphItems[i].Width);
                        }
                        if (cy < 0)
                        {
                            empty.Height += Math.Abs(cy);
                        }
                    }
                    else
                    {
                        // The rightward-stacking layout moves later paragraphs right by cy and
                        // widens the rectangle to the right.
                        for (int i = index.ParagraphIndex + 1; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X += cy;
                        }
                        empty = new Rectangle(_paragraphItems[index.ParagraphIndex].GetRow(index.RowIndex).Location, Size.Empty);
                        for (int i = index.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            empty.Width += _paragraphItems[i].Height;
                            empty.Height = Math.Max(empty.Height, _paragraphItems[i].Width);
                        }
                        if (cy < 0)
                        {
                            empty.Width += Math.Abs(cy);
                        }
                    }
                }
                // The flag tells the font setters that invalidation has to reach the end of the
                // text. An empty _rtClip is replaced outright, so the union never includes an
                // empty rectangle at the origin.
                _bParagraphHeightChanged = true;
                if (_rtClip == Rectangle.Empty)
                {
                    _rtClip = empty;
                }
                else
                {
                    _rtClip = Rectangle.Union(_rtClip, empty);
                }
            }
        }

        /// <summary>
        /// Switches horizontal or vertical layout and repaints both the old and the new area.
        /// Nothing happens when the direction and type are unchanged or when the object is not
        /// focused.
        /// </summary>
        public void SetDirection(bool bVertical, VerticalTextType type)
        {
            lock (this)
            {
                if (((_bVerticalText == bVertical) && (_verticalType == type)) || !_bFocused)
                {
                    return;
                }
                // The region is captured before the switch, because after DirectionChanged the old
                // layout's area can no longer be computed.
                System.Drawing.Region rgn = GetRgn();
                _bVerticalText = bVertical;
                _verticalType = type;
                _cmCaret.VerticalText = bVertical;
                _cmCaret.VerticalType = type;
                // Each font is read, changed and written back, so the set holds the updated value
                // even if TFont is a value type. The current font is updated as well so new typing
                // follows the new direction.
                for (int i = 0; i < _fontSet.Count; i++)
                {
                    TFont item = _fontSet[i];
                    item.Vertical = bVertical;
                    item.VerticalType = type;
                    _fontSet[i] = item;
                }
                _tfCurrentFont.Vertical = bVertical;
                _tfCurrentFont.VerticalType = type;

                if (!bVertical)
                {
                    _pnlParent.Cursor = Cursors.IBeam;
                }
                else
                {
                    _pnlParent.Cursor = _crsVertical;
                }
                DirectionChanged();
                // The caret is re-placed only when nothing is selected; with a selection the caret
                // is left as it is.
                if (_urSelectedRange.IsEmpty())
                {
                    SetCaret(_ciCurrent);
                }
                // The old region is joined with the new one so one Invalidate clears the old
                // glyphs and draws the new ones.
                rgn.Union(GetRgn());
                Invalidate(rgn);
            }
        }

        /// <summary>
        /// When bAutoTruncation is false, the direction change is first tried on a copy, and an
        /// exception is thrown if the result no longer fits the valid page size. The change is then
        /// applied without repainting, optionally truncated, and the object is re-aligned on the
        /// page.
        /// </summary>
        public void SetDirection(bool bVertical, VerticalTextType type, bool bAutoTruncation, int index)
        {
            if (!bAutoTruncation)
            {
                GText item = (GText)Copy();
                item.SetDirectionQuiet(bVertical, type);
                // When RowItem.selectauto[index] is 1, an oversized copy narrower than 389 on a
                // page whose valid width is at most 389 reports its width to RowItem.adddelegate
                // instead of failing. Any other oversized result throws.
                if (RowItem.selectauto[index] == 1)
                {
                    if ((item.Width > _sfPageValidSize.Width) || (item.Height > _sfPageValidSize.Height))
                    {
                        if ((item.Width < 389) && (_sfPageValidSize.Width <= 389))
                        {
                            if (item.Width < 389)
                                RowItem.adddelegate(item.Width);
                            else
                            {
                                RowItem.adddelegate(1000);
                                // The message follows _ldLanguage; for a language other than these
                                // two no exception is thrown here and the change goes ahead.
                                if (_ldLanguage == LanguageDef.Chinese)
                                {

                                    throw new Exception("设置竖排文本失败！");
                                }
                                else if (_ldLanguage == LanguageDef.English)
                                {
                                    throw new Exception("Set vertical font failed!");
                                }
                            }
                        }
                        else
                        {
                            if (_ldLanguage == LanguageDef.Chinese)
                            {

                                throw new Exception("设置竖排文本失败！");
                            }
                            else if (_ldLanguage == LanguageDef.English)
                            {
                                throw new Exception("Set vertical font failed!");
                            }
                        }
                    }

                }
                else
                {
                    // When selectauto for this index is not 1, any width or height beyond the
                    // valid page size throws.
                    if ((item.Width > _sfPageValidSize.Width) || (item.Height > _sfPageValidSize.Height))
                    {
                        if (_ldLanguage == LanguageDef.Chinese)
                        {

                            throw new Exception("设置竖排文本失败！");
                        }
                        else if (_ldLanguage == LanguageDef.English)
                        {
                            throw new Exception("Set vertical font failed!");
                        }
                    }
                }

                // The trial copy is disposed once it has passed the check.
                item.Dispose();
                item = null;
                GC.Collect();
            }

            // _pnlParent is held null while direction and position change and is put back only
            // after InvalidatePage. The checks above throw before this point, so they never leave
            // it null.
            System.Windows.Forms.Panel parent = _pnlParent;
            _pnlParent = null;
            SetDirectionQuiet(bVertical, type);
            // The instance field _bAutoTruncation decides truncation here, not the bAutoTruncation
            // argument.
            if (_bAutoTruncation)
            {
                AutoTruncation();
            }
            // Centered text is moved so its box sits in the middle of the valid page area. The x
            // move is page offset X + margin width + (valid width - Width) / 2 + 0.5 - top-left X,
            // truncated. For example, 10 + 20 + (300 - 100) / 2 + 0.5 - 50 = 80.5, and EndDrag
            // moves by 80.
            if (_ntextalign == TextAlign.Center)
            {
                // With isDline, each of the first two paragraphs also gets its own offset: its
                // centered x minus its current x, both measured from the top-left. This centers
                // each line separately within the moved block.
                if (isDline)
                {
                    doublelineOffsetWidth[0] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[0].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[0].Location.X - this._ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[1].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[1].Location.X - this._ptTopLeft.X));
                }
                EndDrag((int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.Width) / 2f)) + 0.5f) - this._ptTopLeft.X)), (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                // Left alignment does not move the text horizontally and clears the per-line
                // offsets; only the vertical centering is applied.
                if (isDline)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;
                }
                EndDrag(0, (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            this.InvalidatePage();
            this._pnlParent = parent;
        }

        /// <summary>
        /// Same state change as SetDirection but without the focus check, cursor change, caret
        /// placement or repaint. This lets the trial copy and the real object be switched quietly.
        /// </summary>
        public void SetDirectionQuiet(bool bVertical, VerticalTextType type)
        {
            lock (this)
            {
                if ((_bVerticalText != bVertical) || (_verticalType != type))
                {
                    _bVerticalText = bVertical;
                    _verticalType = type;
                    _cmCaret.VerticalText = bVertical;
                    _cmCaret.VerticalType = type;
                    for (int i = 0; i < _fontSet.Count; i++)
                    {
                        TFont item = _fontSet[i];
                        item.Vertical = bVertical;
                        item.VerticalType = type;
                        _fontSet[i] = item;
                    }
                    _tfCurrentFont.Vertical = bVertical;
                    _tfCurrentFont.VerticalType = type;
                    DirectionChanged();
                }
            }
        }

        /// <summary>
        /// Applies the font to the whole text. The range runs from SubIndex -1 of row 0 in
        /// paragraph 0, the row-start position GetNextCharIndex also uses, to the last character.
        /// </summary>
        public void SetFont(TFont font)
        {
            lock (this)
            {
                UpdateRange range = new UpdateRange();
                range.StartIndex = new CharIndex(0, 0, -1);
                range.EndIndex = GetLastCharIndex();
                SetFont(font, range);
            }
        }

        /// <summary>
        /// Tries the font on a copy and throws when the copy exceeds the valid page width or
        /// height. It then applies the font without repainting and re-aligns the object the same
        /// way as the direction overload.
        /// </summary>
        public void SetFont(TFont font, bool bAutoTruncation)
        {
            if (!bAutoTruncation)
            {
                GText item = (GText)Copy();
                item.SetFont(font);
                int i = this.FindRim(item);
                // The message depends on _ldLanguage; for any other language value no exception is
                // raised and the font is applied.
                if ((item.Width > _sfPageValidSize.Width) || (item.Height > _sfPageValidSize.Height))
                {
                    if (_ldLanguage == LanguageDef.Chinese)
                    {
                        
                        throw new Exception("字体设置过大！");
                    }
                    else if (_ldLanguage == LanguageDef.English)
                    {
                        throw new Exception("Set font failed!");
                    }
                }
                item.Dispose();
                item = null;
                GC.Collect();
            }

            // The panel is detached only after the trial check passed, and reattached after
            // InvalidatePage.
            System.Windows.Forms.Panel parent = _pnlParent;
            _pnlParent = null;
            SetFont(font);
            if (_bAutoTruncation)
            {
                AutoTruncation();
            }
            if (_ntextalign == TextAlign.Center)
            {
                if (isDline)
                {
                    doublelineOffsetWidth[0] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[0].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[0].Location.X - this._ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[1].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[1].Location.X - this._ptTopLeft.X));
                }
                EndDrag((int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.Width) / 2f)) + 0.5f) - this._ptTopLeft.X)), (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                if (isDline)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;
                }
                EndDrag(0, (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            InvalidatePage();
            _pnlParent = parent;
        }

        /// <summary>
        /// Like the two-argument overload, this variant rejects the text when either its width or
        /// its height exceeds the valid page size.
        /// </summary>
        public void SetFont(TFont font, bool bAutoTruncation, int index)
        {
            if (!bAutoTruncation)
            {
                GText item = (GText)Copy();
                
                item.SetFont(font);
                
                int i = this.FindRim(item);
                
                // With selectauto set for this index, an oversized copy that is narrower than 389
                // on a page whose valid width is at most 389 sends its width to
                // RowItem.adddelegate and does not throw.
                if (RowItem.selectauto[index] == 1)
                {
                    if ((item.Width > _sfPageValidSize.Width) || (item.Height > _sfPageValidSize.Height))
                    {
                        if ((item.Width < 389) && (_sfPageValidSize.Width <= 389))
                        {
                            if (item.Width < 389)
                                RowItem.adddelegate(item.Width);
                            else
                            {
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == LanguageDef.Chinese)
                                {

                                    throw new Exception("字体设置过大！");
                                }
                                else if (_ldLanguage == LanguageDef.English)
                                {
                                    throw new Exception("Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            // Every other oversized case with selectauto set sends 1000 to
                            // RowItem.adddelegate before throwing. The direction overload does not
                            // call adddelegate in this case.
                            RowItem.adddelegate(1000);
                            if (_ldLanguage == LanguageDef.Chinese)
                            {

                                throw new Exception("字体设置过大！");
                            }
                            else if (_ldLanguage == LanguageDef.English)
                            {
                                throw new Exception("Segment length exceeds limit!");
                            }
                        }
                    }
                }
                else
                {
                    // Without selectauto this follows the two-argument overload: any oversize
                    // throws, provided the language is one of the two handled.
                    if ((item.Width > _sfPageValidSize.Width) || (item.Height > _sfPageValidSize.Height))
                    {
                        if (_ldLanguage == LanguageDef.Chinese)
                        {

                            throw new Exception("字体设置过大！");
                        }
                        else if (_ldLanguage == LanguageDef.English)
                        {
                            throw new Exception("Segment length exceeds limit!");
                        }
                    }
                }
                item.SetFont(font);
                item.Dispose();
                item = null;
                GC.Collect();
            }
            // The rest is the same apply, truncate and re-align sequence as the other public
            // overloads.
            System.Windows.Forms.Panel parent = _pnlParent;
            _pnlParent = null;
            SetFont(font);
            if (_bAutoTruncation)
            {
                AutoTruncation();
            }
            if (_ntextalign == TextAlign.Center)
            {
                if (isDline)
                {
                    doublelineOffsetWidth[0] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[0].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[0].Location.X - this._ptTopLeft.X));
                    doublelineOffsetWidth[1] = (int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.paragraphitem[1].Width) / 2f)) + 0.5f) - this._ptTopLeft.X) - (this.paragraphitem[1].Location.X - this._ptTopLeft.X));
                }
                EndDrag((int)(((((this._pfPageOffset.X + this._sfPageMargin.Width) + ((this._sfPageValidSize.Width - this.Width) / 2f)) + 0.5f) - this._ptTopLeft.X)), (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            else if (_ntextalign == TextAlign.Left)
            {
                if (isDline)
                {
                    doublelineOffsetWidth[0] = 0;
                    doublelineOffsetWidth[1] = 0;
                }
                EndDrag(0, (int)((((this._pfPageOffset.Y + this._sfPageMargin.Height) + ((this._sfPageValidSize.Height - this.Height) / 2f)) - this._ptTopLeft.Y) + 0.5f));
            }
            InvalidatePage();
            _pnlParent = parent;
        }

        /// <summary>
        /// Applies a font to a range as one undoable step. RangeData holds the font indices before
        /// the change and Data holds them after, so undo and redo can restore either state. A new
        /// action clears the redo list.
        /// </summary>
        internal void SetFont(TFont font, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord item = new JobRecord();
                item.JobType = JobRecordTypes.SetFont;
                item.Range = range.Copy();
                item.RangeData = this.GetFontIndexs(range);
                // num is the first paragraph whose height changed (-1 while none has), num2 is the
                // change of the current paragraph, and num3 is the running total.
                int num = -1;
                int num2 = 0;
                int num3 = 0;
                // The region of the range is taken before any change, so the area of the old
                // glyphs is part of the repaint.
                System.Drawing.Region updateRangeRgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    num2 = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFont(font, range);
                    num2 = _paragraphItems[i].Height - num2;
                    // Paragraphs before the first height change stay put. Each paragraph after it
                    // is shifted by the total so far, before its own change is added. For example,
                    // changes of 0, +4 and +6 give num = 1; paragraph 2 moves by 4, and the total
                    // becomes 10.
                    if (num == -1)
                    {
                        if (num2 != 0)
                        {
                            num = i;
                            num3 += num2;
                        }
                    }
                    else
                    {
                        // The shift follows the same stacking axis and sign as in
                        // ParagraphHeightChanged for each layout.
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += num3;
                        }
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                            {
                                _paragraphItems[i].X -= num3;
                            }
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            {
                                _paragraphItems[i].Y += num3;
                            }
                            else
                            {
                                _paragraphItems[i].X += num3;
                            }
                        }
                        num3 += num2;
                    }
                }
                // The current selection's region, taken after the change, is added so the
                // selection highlight is redrawn at the new size.
                updateRangeRgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                // The total is passed on so paragraphs after the range move by it too. In the
                // example above they move by 10.
                if (num != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, num3);
                }
                // Once heights changed, the invalidate range is widened to start at row 0 of the
                // start paragraph and reach the last character. The clip rectangle covering the
                // moved text joins the dirty region.
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    updateRangeRgn.Union(_rtClip);
                }
                Invalidate(updateRangeRgn);
                // The new font indices are read only after the paragraphs have changed, so Data
                // reflects the result.
                item.Data = this.GetFontIndexs(range);
                _lsJobRecordUndo.Add(item);

                // The callback gets the undo and redo counts; the redo count is 0 here because the
                // list was cleared at the start.
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        /// <summary>
        /// Same record, apply, shift and invalidate sequence as SetFont, but only the family name
        /// changes, and the step is stored as a SetFont job.
        /// </summary>
        private void SetFontFamily(string familyName, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord item = new JobRecord();
                item.JobType = JobRecordTypes.SetFont;
                item.Range = range.Copy();
                item.RangeData = this.GetFontIndexs(range);
                int num = -1;
                int num2 = 0;
                int num3 = 0;
                System.Drawing.Region updateRangeRgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    num2 = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFontFamily(familyName, range);
                    num2 = _paragraphItems[i].Height - num2;
                    if (num == -1)
                    {
                        if (num2 != 0)
                        {
                            num = i;
                            num3 += num2;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += num3;
                        }
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                            {
                                _paragraphItems[i].X -= num3;
                            }
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            {
                                _paragraphItems[i].Y += num3;
                            }
                            else
                            {
                                _paragraphItems[i].X += num3;
                            }
                        }
                        num3 += num2;
                    }
                }
                updateRangeRgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (num != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, num3);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    updateRangeRgn.Union(_rtClip);
                }
                Invalidate(updateRangeRgn);
                item.Data = this.GetFontIndexs(range);
                _lsJobRecordUndo.Add(item);

                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        /// <summary>
        /// Sets the size across the whole text, using the same row-start to last-character range as
        /// SetFont(TFont), and records it as one SetFont job for undo.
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
                JobRecord item = new JobRecord();
                item.JobType = JobRecordTypes.SetFont;
                item.Range = range.Copy();
                item.RangeData = this.GetFontIndexs(range);
                int num = -1;
                int num2 = 0;
                int num3 = 0;
                System.Drawing.Region updateRangeRgn = GetUpdateRangeRgn(range);
                // Larger sizes make paragraphs taller, so later paragraphs are moved by the
                // running total exactly as in SetFont.
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    num2 = _paragraphItems[i].Height;
                    _paragraphItems[i].SetFontSize(fFontSize, range);
                    num2 = _paragraphItems[i].Height - num2;
                    if (num == -1)
                    {
                        if (num2 != 0)
                        {
                            num = i;
                            num3 += num2;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += num3;
                        }
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                            {
                                _paragraphItems[i].X -= num3;
                            }
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            {
                                _paragraphItems[i].Y += num3;
                            }
                            else
                            {
                                _paragraphItems[i].X += num3;
                            }
                        }
                        num3 += num2;
                    }
                }
                updateRangeRgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (num != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, num3);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    updateRangeRgn.Union(_rtClip);
                }
                Invalidate(updateRangeRgn);
                item.Data = this.GetFontIndexs(range);
                _lsJobRecordUndo.Add(item);
                // num4 is read from Length just before the comparison, so the callback runs
                // whenever one is set.
                int num4 = Length;
                if (num4 == Length && _undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }

        }

        /// <summary>
        /// Applies the superscript setting to the given range through each paragraph. Height
        /// changes are handled and the step is recorded the same way as for a font change.
        /// </summary>
        public void SetSup(UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord item = new JobRecord();
                item.JobType = JobRecordTypes.SetFont;
                item.Range = range.Copy();
                item.RangeData = this.GetFontIndexs(range);
                int num = -1;
                int num2 = 0;
                int num3 = 0;
                System.Drawing.Region updateRangeRgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    num2 = _paragraphItems[i].Height;
                    // Any height change caused by the setting shifts the paragraphs after the
                    // first changed one, then those after the range through
                    // ParagraphHeightChanged.
                    _paragraphItems[i].SetSup(range);
                    num2 = _paragraphItems[i].Height - num2;
                    if (num == -1)
                    {
                        if (num2 != 0)
                        {
                            num = i;
                            num3 += num2;
                        }
                    }
                    else
                    {
                        if (!VerticalText)
                        {
                            _paragraphItems[i].Y += num3;
                        }
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                            {
                                _paragraphItems[i].X -= num3;
                            }
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            {
                                _paragraphItems[i].Y += num3;
                            }
                            else
                            {
                                _paragraphItems[i].X += num3;
                            }
                        }
                        num3 += num2;
                    }
                }
                updateRangeRgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (num != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, num3);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    updateRangeRgn.Union(_rtClip);
                }
                Invalidate(updateRangeRgn);
                // Data captures the fonts after the change, so redo restores the superscript
                // state.
                item.Data = this.GetFontIndexs(range);
                _lsJobRecordUndo.Add(item);
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
    }
}
