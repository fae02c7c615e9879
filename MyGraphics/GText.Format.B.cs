/*
 * Applies character formatting (SetSub, size, italic, bold, underline, superscript, subscript,
 * rim, shading, character spacing, text effect) to a range of the text and lays the paragraphs out
 * again. Most ranged setters follow one sequence under lock(this): clear the redo list, snapshot
 * font indexes into a JobRecord, let each paragraph in the range apply the change, shift later
 * paragraphs by any height change, invalidate the affected region, then store the after-snapshot
 * on the undo list and notify the undo/redo callback. Superscript, subscript and whole-text
 * spacing also compare widths against the page's valid width and RowItem state, and may re-run
 * centre or left alignment through EndDrag. The two RealignParagraphs overloads restack paragraphs
 * from _ptTopLeft along the flow direction chosen by VerticalText and VerticalType.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
    public partial class GText
    {
        /// <summary>
        /// Applies SetSub to every paragraph the range touches and keeps layout and undo history
        /// consistent. SetFontSize, SetFontItalic, SetFontBold, SetFontSuperscript and
        /// SetFontSubscript repeat this body with only the per-paragraph call changed, so a change
        /// to this sequence has to be made in each of them.
        /// </summary>
        public void SetSub(UpdateRange range)
        {
            // Locking on the instance serializes this edit with the other locked members of GText.
            // The monitor is re-entrant, so nested locked calls on the same thread do not block.
            lock (this)
            {
                // A new edit ends the redo history, so it is emptied before anything else; the
                // callback at the end reports the cleared count.
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                // The range is copied so later changes to the caller's object do not alter the
                // recorded one. RangeData holds the font indexes before the change, and Data,
                // filled after it, holds them afterwards.
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                // nOffset stays -1 until the first paragraph whose height changes. nChangeOffset
                // is the running total of height change so far, which is how far each later
                // paragraph in the range must move.
                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                // Taken before the paragraphs change, so this region covers the old extent of the
                // range; the new extent is added after the loop.
                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    // The height is read before and after the paragraph applies the change,
                    // leaving the difference in nChangeHeight (positive when the paragraph grew).
                    nChangeHeight = _paragraphItems[i].Height;
                    _paragraphItems[i].SetSub(range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    // Example: paragraphs 2..4 change height by 0, +5 and +2. Paragraph 2 leaves
                    // nOffset at -1. Paragraph 3 sets nOffset to 3 and the total to 5, without
                    // moving itself. Paragraph 4 moves by 5, then the total becomes 7, which is
                    // passed to ParagraphHeightChanged.
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        // The shift follows the paragraph flow axis, as in RealignParagraphs: +Y
                        // for horizontal text, -X for the two Escapement2700 types, +Y for
                        // Escapement0_Orientation0 and Escapement900_0rientation2700, and +X for
                        // any other vertical type.
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                             if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        // The paragraph moves by the growth of the paragraphs before it, and only
                        // then is its own change added, so it never shifts by its own height
                        // difference.
                        nChangeOffset += nChangeHeight;
                    }
                }

                // Adds the selection's area as it is after the change, so both the old and the new
                // extents get repainted.
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                // Together with UpdatingMode.Range, this copy tells the repaint which characters
                // to redraw.
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    // Called only when at least one paragraph changed height. It receives the end
                    // of the range and the accumulated change, so the layout past the range can
                    // follow.
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                // When _bParagraphHeightChanged is set, the redraw is widened to run from row 0
                // through the last character of the text, and all of _rtClip joins the region,
                // since anything after a height change may have moved.
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                Invalidate(rgn);
                // The after-state snapshot is taken once every paragraph has applied the change,
                // so undo can restore RangeData and redo can reapply Data.
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                // The callback is invoked only when one is registered. It gets the undo count,
                // then the redo count, which reflects the clearing done at the start.
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Same sequence as SetSub, but each paragraph in the range applies fFontSize, and any
        /// height change it causes shifts the later paragraphs of the range.
        /// </summary>
        public void SetFontSize(float fFontSize, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                // The old extent of the range, captured before any paragraph is resized.
                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    nChangeHeight = _paragraphItems[i].Height;
                    // The paragraph applies the new size for the given range; its Height is
                    // compared before and after.
                    _paragraphItems[i].SetFontSize(fFontSize, range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            // First paragraph whose height changed: it anchors the shift, and
                            // later paragraphs move by the running total.
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                            // Same axis choice as in SetSub and RealignParagraphs.
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        nChangeOffset += nChangeHeight;
                    }
                }

                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    // Passes the total height change of the range, so content beyond
                    // range.EndIndex can be moved by the same amount.
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                Invalidate(rgn);
                // After-snapshot for redo, taken only once every paragraph has been updated.
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Same sequence as SetSub with italic turned on or off. Any height change is handled the
        /// same way.
        /// </summary>
        private void SetFontItalic(bool bItalic, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    nChangeHeight = _paragraphItems[i].Height;
                    // Height is measured around this call to detect whether italic changed the
                    // paragraph's size.
                    _paragraphItems[i].SetFontItalic(bItalic, range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        // Later paragraphs in the range are shifted along the flow axis by the
                        // accumulated change.
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        nChangeOffset += nChangeHeight;
                    }
                }

                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                Invalidate(rgn);
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Same sequence as SetSub with bold turned on or off.
        /// </summary>
        private void SetFontBold(bool bBold, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    nChangeHeight = _paragraphItems[i].Height;
                    // Height is measured around this call; a non-zero difference starts or extends
                    // the shift of later paragraphs.
                    _paragraphItems[i].SetFontBold(bBold, range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        // Later paragraphs in the range are shifted along the flow axis by the
                        // accumulated change.
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        nChangeOffset += nChangeHeight;
                    }
                }

                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                Invalidate(rgn);
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Toggles underline over the range. Unlike the setters above, it tracks no height change;
        /// it only nudges a lone paragraph vertically and repaints the range.
        /// </summary>
        private void SetFontUnderLine(bool bUnderLine, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                // Example: a single paragraph at (10, 40) with FontRim off moves to (10, 37) when
                // underline is turned on and to (10, 43) when it is turned off. SetFontRim applies
                // the opposite 3-unit move while underline is on, so the two nudges cancel.
                if (_paragraphItems.Count == 1)
                {
                    Point ptParagraphStart = new Point();
                    ptParagraphStart=_paragraphItems[0].Location;
                    // With FontRim set, the location is stored back unchanged.
                    if (FontRim == false)
                    {
                        if (bUnderLine)
                            ptParagraphStart.Offset(0, -3);
                        else
                            ptParagraphStart.Offset(0, 3);
                    }
                   
                    // Point is a value type, so the offset edited only the local copy; the
                    // assignment is what actually moves the paragraph.
                    paragraphitem[0].Location = ptParagraphStart;
                }

                // Each paragraph in the range applies the underline setting for the given range.
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    _paragraphItems[i].SetFontUnderLine(bUnderLine, range);
                    
                }

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                // Only the range's region after the change is invalidated; no selection region or
                // _rtClip is added here.
                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Same height-tracking sequence as SetSub for superscript. Afterwards it repaints through
        /// the parent panel, checks the width against the page, and re-runs alignment.
        /// </summary>
        private void SetFontSuperscript(bool bSuperscript, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    nChangeHeight = _paragraphItems[i].Height;
                    // Height is measured around this call, because superscript can change the
                    // paragraph's size.
                    _paragraphItems[i].SetFontSuperscript(bSuperscript, range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        // Later paragraphs in the range are shifted along the flow axis by the
                        // accumulated change.
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        nChangeOffset += nChangeHeight;
                    }
                }

                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                // Repaint is requested on _pnlParent with the region converted by RegionToClient,
                // rather than through this object's Invalidate.
                _pnlParent.Invalidate(RegionToClient(rgn));

                // The width check runs only when RowItem.selectauto is 1 for the entry of
                // RowItem.currentpage.
                if (RowItem.selectauto[RowItem.currentpage] == 1)
                {
                    // Example: Width 300 with a valid width of 350 meets every condition, so
                    // adddelegate(300) is called. Width 350 equal to the valid width, or Width
                    // 400, skips the call.
                    if ((this.Width < 389 && _sfPageValidSize.Width <= 389) && (this.Width != _sfPageValidSize.Width))
                    {
                        if (this.Width <389)
                        {
                            RowItem.adddelegate(this.Width);
                        }
                        else
                        {
                            RowItem.adddelegate(1000);
                            if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置上标失败！内容超长！");
                            if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set Superscript failed! Segment length exceeds limit!");
                        }
                    }
                }
                // Centre case: the target X is pageOffset.X + margin + (valid width - paragraph 0
                // width)/2 + 0.5 - _ptTopLeft.X, truncated to int. With 10, 20, 300, 100 and 50
                // this gives 130.5 - 50 = 80.5, so EndDrag gets 80.
                if (_ntextalign == TextAlign.Center)
                {
                    // The double-line branch reads paragraphs 0 and 1, so it needs at least two
                    // paragraphs.
                    if (isDline == true)
                    {
                        // Each entry is the centred X minus that paragraph's current Location.X.
                        // With a centred X of 130.5 and Location.X 60, the result is 70.5, stored
                        // as 70.
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X- (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X- (paragraphitem[1].Location.X - _ptTopLeft.X));
                    }

                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X), 0);
                }
                else if (_ntextalign == TextAlign.Left)
                {
                    // Left alignment zeroes both double-line offsets and calls EndDrag(0, 0). With
                    // any other _ntextalign value, EndDrag is not called.
                    if (isDline == true)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    EndDrag(0, 0);
                }

                // The undo entry is added only after alignment, so an exception thrown from the
                // steps above leaves this change without an undo record.
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Mirror of SetFontSuperscript for subscript, with the same height tracking, parent-panel
        /// repaint, width check and realignment.
        /// </summary>
        private void SetFontSubscript(bool bSubscript, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                int nOffset = -1;
                int nChangeHeight, nChangeOffset = 0;

                Region rgn = GetUpdateRangeRgn(range);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    nChangeHeight = _paragraphItems[i].Height;
                    // Height is measured around this call, because subscript can change the
                    // paragraph's size.
                    _paragraphItems[i].SetFontSubscript(bSubscript, range);
                    nChangeHeight = _paragraphItems[i].Height - nChangeHeight;
                    if (nOffset == -1)
                    {
                        if (nChangeHeight != 0)
                        {
                            nOffset = i;
                            nChangeOffset += nChangeHeight;
                        }
                    }
                    else
                    {
                        // Later paragraphs in the range are shifted along the flow axis by the
                        // accumulated change.
                        if (VerticalText == false)
                            _paragraphItems[i].Y += nChangeOffset;
                        else
                        {
                            if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                                _paragraphItems[i].X -= nChangeOffset;
                            else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                _paragraphItems[i].Y += nChangeOffset;
                            else
                                _paragraphItems[i].X += nChangeOffset;
                        }
                        nChangeOffset += nChangeHeight;
                    }
                }

                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                if (nOffset != -1)
                {
                    ParagraphHeightChanged(range.EndIndex, nChangeOffset);
                }

                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.StartRowIndex = 0;
                    _urInvalidateRange.StartSubIndex = -1;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }

                // Repaints through _pnlParent in client coordinates, as superscript does.
                _pnlParent.Invalidate(RegionToClient(rgn));

                // The width check applies only while RowItem.selectauto for RowItem.currentpage is
                // 1; it uses the same conditions as in SetFontSuperscript.
                if (RowItem.selectauto[RowItem.currentpage] == 1)
                {
                    if ((this.Width < 389 && _sfPageValidSize.Width <= 389) && (this.Width != _sfPageValidSize.Width))
                    {
                        if (this.Width < 389)
                        {
                            RowItem.adddelegate(this.Width);
                        }
                        else
                        {
                            RowItem.adddelegate(1000);
                            if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置下标失败！内容超长！");
                            if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set Subscript failed! Segment length exceeds limit!");
                        }
                    }
                }
                // Same centring formula as in SetFontSuperscript, applied to paragraph 0 and, for
                // double lines, to paragraphs 0 and 1.
                if (_ntextalign == TextAlign.Center)
                {
                    if (isDline==true)
                    {
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X -_ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X- (paragraphitem[1].Location.X - _ptTopLeft.X));
                    }

                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X), 0);
                }
                else if (_ntextalign == TextAlign.Left)
                {
                    // Left alignment clears both double-line offsets before calling EndDrag(0, 0).
                    if (isDline == true)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    EndDrag(0, 0);
                }
                // After-snapshot and undo entry are added only once realignment has finished.
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Toggles the rim over the range. Like underline, it tracks no height change; it only
        /// adjusts a lone paragraph when underline is also on.
        /// </summary>
        private void SetFontRim(bool bRim, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                if (_paragraphItems.Count == 1)
                {
                    Point ptParagraphStart = new Point();
                    ptParagraphStart = _paragraphItems[0].Location;
                    // Example: with underline on, a single paragraph at (10, 37) moves to (10, 40)
                    // when rim is turned on and back to (10, 37) when it is turned off. Without
                    // underline, the location is stored back unchanged.
                    if (bRim)
                    {
                        if (FontUnderLine) ptParagraphStart.Offset(0, 3);
                    }
                    else
                    {
                        if (FontUnderLine) ptParagraphStart.Offset(0, -3);
                    }
                    // Stored back because Point is a value type and the offset changed only the
                    // local copy.
                    paragraphitem[0].Location = ptParagraphStart;
                }

                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    // Each paragraph in the range applies the rim setting for the given range.
                    _paragraphItems[i].SetFontRim(bRim, range);
                }

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                // Only the range's region after the change is repainted.
                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Sets shading on _tfCurrentFont, the font for later input, on every call. The ranged
        /// change, with its undo record, happens only when there is a selection.
        /// </summary>
        public void SetFontShading(bool bShading, WndAPI.HatchStyles hsShadingStyle)
        {
            _tfCurrentFont.Shading = bShading;
            _tfCurrentFont.ShadingStyle = hsShadingStyle;

            if (_urSelectedRange.IsEmpty() == false)
            {
                // The selection is passed through Sorted() before it is used as the range.
                SetFontShading(bShading, hsShadingStyle, _urSelectedRange.Sorted());
            }
        }

        /// <summary>
        /// Applies shading over the range, with the usual undo record and a range repaint. Shading
        /// does not enter the height logic.
        /// </summary>
        private void SetFontShading(bool bShading, WndAPI.HatchStyles hsShadingStyle, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    // Each paragraph in the range applies the shading flag and hatch style for the
                    // given range.
                    _paragraphItems[i].SetFontShading(bShading, hsShadingStyle, range);
                     
                }

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                // Repaints the range's region as it is after the change.
                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Applies character spacing over the range with an undo record. It does no height tracking
        /// and no width check.
        /// </summary>
        private void SetTextJustification(float fTextJustification, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                // The region comes from the selection before the change; the same selection is
                // measured again after the loop, so both the old and the new extents are
                // repainted.
                Region rgn = GetUpdateRangeRgn(_urSelectedRange);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    // Each paragraph in the range applies the new spacing for the given range.
                    _paragraphItems[i].SetTextJustification(fTextJustification, range);
                }

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                Invalidate(rgn);
                // After-snapshot for redo, taken once every paragraph has the new spacing.
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }
        /// <summary>
        /// 复制gText添加文字后验证是否超长，不能修改本身，否则直接超出区域
        /// </summary>
        private void GTSetTextJustificationAll(GText gt, float fTextJustification, UpdateRange ur)
        {
            // Applies the spacing to the copy passed in, so an exception stops
            // SetTextJustificationAll before the real text changes. No exception is thrown when
            // the copy's Width fits within the valid width.
            gt.SetTextJustification(fTextJustification, ur);
            // Example: with selectauto 1 and a valid width of 350, a copy Width of 360 passes,
            // because both widths are under 389. A copy Width of 400 calls adddelegate(1000) and
            // throws.
            if (gt.Width > _sfPageValidSize.Width)
            {
                if (RowItem.selectauto[RowItem.currentpage] == 1)
                {
                    if ((gt.Width < 389 && _sfPageValidSize.Width <= 389))
                    {
                        if (gt.Width < 389)
                        {
                        }
                        else
                        {
                            if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置字符间隔失败！内容超长！");
                            if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                         }
                    }
                    else
                    {
                        // Reached when the copy is too wide and it or the page width is at or
                        // beyond 389. The message is chosen by _ldLanguage, and only CNS and ENU
                        // throw.
                        RowItem.adddelegate(1000);
                        if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置字符间隔失败！内容超长！");
                        if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                     }
                }
                else
                {
                    // Without selectauto set to 1 for the current page, any overflow past the
                    // valid width throws.
                    if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置字符间隔失败！内容超长！");
                    if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                }
            }
            // The copy is disposed only when no exception was thrown above.
            gt.Dispose();
            gt = null;
            System.GC.Collect();
        }
        /// <summary>
        /// Applies character spacing to the entire text, checks the width, and realigns. It creates
        /// no JobRecord and leaves the undo and redo lists untouched.
        /// </summary>
        public void SetTextJustificationAll(float fTextJustification)
        {
            lock (this)
            {
                UpdateRange ur = new UpdateRange();
                // From this start position to GetLastCharIndex(), the range covers the whole text.
                ur.StartIndex = new CharIndex(0, 0, -1);
                ur.EndIndex = GetLastCharIndex();

                // Region of the whole object before the change; it is joined with the region after
                // the change before repainting.
                Region rgn = GetRgn();
                // When _bAutoTruncation is false, the spacing is tried first on a copy. If that
                // trial throws, nothing in this instance has changed yet.
                if (_bAutoTruncation == false)
                {
                    GText gText = (GText)Copy();
                    GTSetTextJustificationAll(gText, fTextJustification, ur);
                }

                for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                {
                    // Each paragraph applies the new spacing across the whole-text range.
                    _paragraphItems[i].SetTextJustification(fTextJustification, ur);
                }

                

                if (RowItem.selectauto[RowItem.currentpage] == 1)
                {
                    // Unlike superscript, this triggers only when Width exceeds the valid width.
                    // Example: valid width 300 and Width 320 lead to adddelegate(320).
                    if ((this.Width < 389 && _sfPageValidSize.Width <= 389) && (this.Width > _sfPageValidSize.Width))
                    {
                        if (this.Width < 389)
                        {
                            RowItem.adddelegate(this.Width);
                        }
                        else
                        {
                            RowItem.adddelegate(1000);
                            if (_ldLanguage == SP_Editor.LanguageDef.CNS) throw new Exception("设置字符间隔失败！内容超长！");
                            if (_ldLanguage == SP_Editor.LanguageDef.ENU) throw new Exception("Set character spacing failed! Segment length exceeds limit!");
                        }
                    }
                }
                // Same centring and double-line offsets as in SetFontSuperscript, recomputed from
                // the new paragraph widths.
                if (_ntextalign == TextAlign.Center)
                {
                    if (isDline == true)
                    {
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X- (paragraphitem[0].Location.X -_ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X-(paragraphitem[1].Location.X - _ptTopLeft.X));
                    }

                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f- _ptTopLeft.X), 0);
                }
                else if (_ntextalign == TextAlign.Left)
                {
                    // Left alignment zeroes both double-line offsets and calls EndDrag(0, 0).
                    if (isDline == true)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }

                    EndDrag(0, 0);
                }

                // Repaints the union of the object's regions before and after the change.
                rgn.Union(GetRgn());
                Invalidate(rgn);

                // Reloads _tfCurrentFont from the font at the caret _ciCurrent, so later input
                // uses the font found there after the change.
                _tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
            
            }
        }






        /// <summary>
        /// Applies a TextEffect over the range, with the same selection-based repaint and undo
        /// record as SetTextJustification.
        /// </summary>
        private void SetTextEffect(TextEffect te, UpdateRange range)
        {
            lock (this)
            {
                _lsJobRecordRedo.Clear();
                JobRecord jr = new JobRecord();
                jr.JobType = JobRecordTypes.SetFont;
                jr.Range = range.Copy();
                jr.RangeData = GetFontIndexs(range);

                // Selection region before the change; it is joined with the same selection
                // measured after the paragraphs update.
                Region rgn = GetUpdateRangeRgn(_urSelectedRange);
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    // Each paragraph in the range applies the effect for the given range.
                    _paragraphItems[i].SetTextEffect(te, range);
                }

                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange = range.Copy();
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                Invalidate(rgn);
                jr.Data = GetFontIndexs(range);
                _lsJobRecordUndo.Add(jr);
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack((int)_lsJobRecordUndo.Count, (int)_lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Restacks every paragraph from _ptTopLeft, each one advanced along the flow axis by the
        /// heights of the paragraphs before it.
        /// </summary>
        private void RealignParagraphs()
        {
            lock (this)
            {
                // A single paragraph is simply placed at _ptTopLeft, whatever the text direction.
                if (_paragraphItems.Count == 1)
                {
                    _paragraphItems[0].Location = _ptTopLeft;
                }
                else
                {
                    // Point is copied by value, so advancing location does not move _ptTopLeft.
                    Point location = _ptTopLeft;
                    if (VerticalText == false)
                    {
                        // Example: heights 20 and 30 from a top-left of (5, 10) place the
                        // paragraphs at Y 10 and Y 30.
                        for (int i = 0; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Location = location;
                            location.Y += _paragraphItems[i].Height;
                        }
                    }
                    else
                    {
                        // For the two Escapement2700 types, paragraphs stack leftward, with X
                        // reduced by each paragraph's Height.
                        if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                        {
                            for (int i = 0; i < _paragraphItems.Count; i++)
                            {
                                _paragraphItems[i].Location = location;
                                location.X -= _paragraphItems[i].Height;
                            }
                        }
                        else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            // For these two vertical types, paragraphs stack downward, as in
                            // horizontal text.
                            for (int i = 0; i < _paragraphItems.Count; i++)
                            {
                                _paragraphItems[i].Location = location;
                                location.Y += _paragraphItems[i].Height;
                            }
                        }
                        else
                        {
                            // For any other vertical type, paragraphs stack rightward.
                            for (int i = 0; i < _paragraphItems.Count; i++)
                            {
                                _paragraphItems[i].Location = location;
                                location.X += _paragraphItems[i].Height;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restacks paragraphs from nStartIndex onward and leaves those before it where they are.
        /// </summary>
        private void RealignParagraphs(int nStartIndex)
        {
            lock (this)
            {
                // Nothing to restack with a single paragraph; a negative start index is also
                // ignored.
                if (_paragraphItems.Count == 1)
                {
                    return;
                }
                if (nStartIndex < 0)
                {
                    return;
                }

                Point location = _ptTopLeft;
                // For an index above 0, the paragraph's own current location is the anchor, so it
                // stays put and only later paragraphs move. The index must then be below
                // _paragraphItems.Count. Index 0 restarts from _ptTopLeft.
                if (nStartIndex > 0)
                {
                    location = _paragraphItems[nStartIndex].Location;
                }

                if (VerticalText == false)
                {
                    // Each paragraph takes the running location, which then advances by its Height
                    // along the flow axis.
                    for (int i = nStartIndex; i < _paragraphItems.Count; i++)
                    {
                        _paragraphItems[i].Location = location;
                        location.Y += _paragraphItems[i].Height;
                    }
                }
                else
                {
                    // For the two Escapement2700 types, paragraphs stack leftward from the anchor.
                    if ((VerticalType == VerticalTextType.Escapement2700_Orientation2700) || (VerticalType == VerticalTextType.Escapement2700_Orientation0))
                    {
                        for (int i = nStartIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Location = location;
                            location.X -= _paragraphItems[i].Height;
                        }
                    }
                    else if ((VerticalType == VerticalTextType.Escapement0_Orientation0) || (VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        // For these two vertical types, paragraphs stack downward from the anchor.
                        for (int i = nStartIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Location = location;
                            location.Y += _paragraphItems[i].Height;
                        }
                    }
                    else
                    {
                        // For any other vertical type, paragraphs stack rightward from the anchor.
                        for (int i = nStartIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Location = location;
                            location.X += _paragraphItems[i].Height;
                        }
                    }
                }
            }
        }
    }
}
