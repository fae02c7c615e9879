/*
 * Replays and reverses editing steps on the text object. Each handler moves any current selection
 * into the repaint range, changes the paragraph list, gathers the screen area to repaint in a
 * Region, and pushes an inverse JobRecord onto the opposite list: redo handlers add to
 * _lsJobRecordUndo, undo handlers add to _lsJobRecordRedo. The handlers share _ciCurrent (caret),
 * _urSelectedRange, _urInvalidateRange and _updatingMode. They read _bParagraphsUnited and
 * _bParagraphHeightChanged right after a paste or delete to widen the repaint to _rtClip. Undo
 * pops the newest record, dispatches on its type, re-centres the block for the current alignment,
 * repaints, and reports both list sizes to the callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SP_Editor;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// Redoes a move of a character range. jrRedo.Range is the source, jrRedo.Index the paste
        /// target, jrRedo.IndexAddtional the position recorded for the reverse move, and RangeData
        /// the moved CharItems. Pasting and deleting are ordered so the index that is used second
        /// is not shifted by the first change.
        /// </summary>
        private void RedoMove(JobRecord jrRedo)
        {
            // Range mode is set first so every GetUpdateRangeRgn call below measures whole ranges,
            // not a single row.
            _updatingMode = UpdatingMode.Range;
            // Starts as an empty region; each affected area is unioned in and the total is painted
            // once near the end.
            Region regionInvalidate = new Region(Rectangle.Empty);
            //update region
            if (!_urSelectedRange.IsEmpty())
            {
                // The old selection is kept as the first repaint range before it is cleared, so
                // its highlight is erased.
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            //move up
            _urSelectedRange = jrRedo.Range.Copy();
            // The sorted copy gives start-before-end order for the comparison with the paste
            // target, whatever direction the selection was dragged in.
            UpdateRange urRanges = jrRedo.Range.Sorted();
            List<CharItem> lsCharItem = (List<CharItem>)jrRedo.RangeData;
            regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
            UpdateRange urNewRange = null;
            //job record
            JobRecord jrUndo = new JobRecord();
            jrUndo.JobType = JobRecordTypes.Move;
            jrUndo.RangeData = lsCharItem;
            // Index and IndexAddtional are swapped in the inverse record, so undoing moves the
            // text from the new place back to the old one.
            jrUndo.Index = jrRedo.IndexAddtional.Copy();
            jrUndo.IndexAddtional = jrRedo.Index.Copy();
            CharIndex ciPaste = jrRedo.Index.Copy();

            // Target at or after the source end: pasting first leaves the source indices
            // unchanged, so the source can still be deleted by its recorded range. Otherwise the
            // source is deleted first, because removing later text does not shift an earlier
            // target.
            if (ciPaste >= urRanges.EndIndex)
            {
                // The returned range is where the pasted characters now sit; its indices shift
                // once the source before it is deleted below.
                urNewRange = PasteCharItemsSilent(ciPaste, lsCharItem);
                if (_bParagraphsUnited)
                {
                    regionInvalidate.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    regionInvalidate.Union(_rtClip);
                }

                //log after modified
                CharItem ciBegin = GetCharItem(urNewRange.StartIndex);
                // A start SubIndex of -1 means the range begins before the first character of a
                // row, so the character just before it is remembered instead.
                if (urNewRange.StartSubIndex == -1)
                {
                    ciBegin = GetCharItem(GetPreviousCharIndex(urNewRange.StartIndex));
                }
                CharItem ciEnd = GetCharItem(urNewRange.EndIndex);
                // Deleting the source, which lies before the pasted text in this branch, moves the
                // pasted characters toward the start.
                DeleteRange(_urSelectedRange);
                _urInvalidateRange.Union(urRanges);
                if (_bParagraphsUnited)
                {
                    // Merged paragraphs or a height change move everything after, so the repaint
                    // range is stretched to the last character.
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    regionInvalidate.Union(_rtClip);
                }
                //union update area
                if (ciPaste < _urInvalidateRange.StartIndex)
                {
                    _urInvalidateRange.StartIndex = ciPaste;
                }
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                //job record

                if (urNewRange.StartSubIndex == -1 && ciBegin != null)
                {
                    urNewRange.StartIndex = GetNextCharIndex(GetCharItemIndex(ciBegin));
                }
                else
                {
                    urNewRange.StartIndex = GetCharItemIndex(ciBegin);
                }
                urNewRange.EndIndex = GetCharItemIndex(ciEnd);
            }
            else
            {
                // Target before the source: the source is deleted first, and the earlier target
                // index stays valid for the paste that follows.
                DeleteRange(_urSelectedRange);
                _urInvalidateRange.Union(urRanges);
                // The deletion can leave the old range end past the new last character, so it is
                // clamped before the region is measured.
                if (_urInvalidateRange.EndIndex > GetLastCharIndex())
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                }
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                if (_bParagraphsUnited)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    regionInvalidate.Union(_rtClip);
                }
                urNewRange = PasteCharItemsSilent(ciPaste, lsCharItem);
                if (_bParagraphsUnited)
                {
                    regionInvalidate.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    regionInvalidate.Union(_rtClip);
                }
                //union update rect
                _urInvalidateRange.Union(urNewRange);
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            // When the recorded selection ran forward, the new range is used as is. For a backward
            // selection, start and end are swapped so the reselected text keeps its direction.
            if (_urSelectedRange.EndIndex > _urSelectedRange.StartIndex)
            {
                _urSelectedRange = urNewRange;
            }
            else
            {
                _urSelectedRange.StartIndex = urNewRange.EndIndex;
                _urSelectedRange.EndIndex = urNewRange.StartIndex;
            }
            Invalidate(regionInvalidate);
            HideCaret();
            // The inverse record takes the selection as it is after the move, so undo starts from
            // the moved text.
            jrUndo.Range = _urSelectedRange.Copy();
            _lsJobRecordUndo.Add(jrUndo);
        }

        /// <summary>
        /// Redoes a font change. RangeData holds the font index list to apply and Data the list the
        /// record swaps in for the reverse step. Paragraph heights that change push the following
        /// paragraphs along the stacking axis.
        /// </summary>
        private void RedoSetFont(JobRecord jrRedo)
        {
            _updatingMode = UpdatingMode.Range;
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            _urSelectedRange = jrRedo.Range.Copy();
            // Paragraph loops need ascending order, so a sorted copy is walked while the selection
            // keeps its recorded direction.
            UpdateRange urSorted = _urSelectedRange.Sorted();
            // iBegin stays -1 until some paragraph in the range changes height; iDeltaHeight is
            // the running sum of height changes so far.
            int iBegin = -1;
            int iHeight = 0;
            int iDeltaHeight = 0;
            regionInvalidate.Union(GetUpdateRangeRgn(urSorted));

            List<int> lsFontIndex = (List<int>)jrRedo.RangeData;
            List<int> lsFontIndexUndo = new List<int>();
            // SetFontIndex gets a new list of the same values, so whatever it does to that list
            // leaves the record's own list as stored.
            lsFontIndexUndo.AddRange(lsFontIndex.ToArray());
            for (int i = urSorted.StartParagraphIndex; i <= urSorted.EndParagraphIndex; i++)
            {
                // Height is read before and after applying fonts; the difference is this
                // paragraph's growth (negative when it shrinks).
                iHeight = _paragraphItems[i].Height;
                _paragraphItems[i].SetFontIndex(urSorted, lsFontIndexUndo);
                iHeight = _paragraphItems[i].Height - iHeight;
                // Paragraphs before the first height change keep their place. From the first
                // change on, each later paragraph moves by the summed change of those above it.
                // Example: changes +5, 0, +3 move the second paragraph by 5, the third by 5, and
                // leave iDeltaHeight at 8.
                if (iBegin == -1)
                {
                    if (iHeight != 0)
                    {
                        iBegin = i;
                        iDeltaHeight += iHeight;
                    }
                }
                else
                {
                    if (VerticalText == false)
                    {
                        _paragraphItems[i].Y += iDeltaHeight;
                    }
                    else
                    {
                        // In these two vertical layouts paragraphs stack toward smaller X, so the
                        // offset is subtracted. The next two layouts stack along Y like horizontal
                        // text, and any other vertical type stacks toward larger X.
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= iDeltaHeight;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += iDeltaHeight;
                        }
                        else
                        {
                            _paragraphItems[i].X += iDeltaHeight;
                        }
                    }
                    iDeltaHeight += iHeight;
                }
            }
            regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
            _updatingMode = UpdatingMode.Range;
            _urInvalidateRange.Union(_urSelectedRange);
            // Paragraphs after the changed range are shifted by the total change, but only when
            // some height did change.
            if (iBegin != -1)
            {
                ParagraphHeightChanged(urSorted.EndIndex, iDeltaHeight);
            }
            if (_bParagraphHeightChanged)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                regionInvalidate.Union(_rtClip);
            }
            HideCaret();
            Invalidate(regionInvalidate);
            JobRecord jrUndo = new JobRecord();
            jrUndo.JobType = JobRecordTypes.SetFont;
            // The reverse record keeps the same range and swaps Data and RangeData, so undo
            // applies the font list that is stored in Data here.
            jrUndo.Range = jrRedo.Range.Copy();
            jrUndo.Data = jrRedo.RangeData;
            jrUndo.RangeData = jrRedo.Data;
            _lsJobRecordUndo.Add(jrUndo);
        }

        /// <summary>
        /// Redoes a row spacing change in one of two forms. A non-null Index means one row at that
        /// caret position, with a single Spacing in RangeData. A Range means every paragraph in it,
        /// with a Spacing list in Data.
        /// </summary>
        private void RedoSetRowSpacing(JobRecord jrRedo)
        {
            _updatingMode = UpdatingMode.Range;
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
            }
            //union update region
            _urInvalidateRange.EndIndex = GetLastCharIndex();
            regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

            if (jrRedo.Index != null)
            {
                _ciCurrent = jrRedo.Index.Copy();
                _paragraphItems[_ciCurrent.ParagraphIndex].SetRowSpacing(_ciCurrent.RowIndex, (Spacing)(jrRedo.RangeData));
                // The single-row form has no selection, so the caret is shown at the changed row.
                ShowCaret(_ciCurrent);
            }
            else if (jrRedo.Range != null)
            {
                _urSelectedRange = jrRedo.Range.Copy();
                HideCaret();
                _urInvalidateRange.Union(_urSelectedRange);
                // The caret is placed at the range start so the realignment below begins at the
                // first affected paragraph.
                _ciCurrent = _urSelectedRange.StartIndex.Copy();
                List<Spacing> lsSpacing = (List<Spacing>)(jrRedo.Data);
                for (int i = _urSelectedRange.StartParagraphIndex; i <= _urSelectedRange.EndParagraphIndex; i++)
                {
                    _paragraphItems[i].SetRowSpacing(_urSelectedRange, lsSpacing);
                }
            }

            // Spacing changes row heights, so paragraphs from the caret's paragraph onward are
            // laid out again.
            RealignParagraphs(_ciCurrent.ParagraphIndex);

            regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            Invalidate(regionInvalidate);
            // The same record is pushed back onto the undo list; an undo of it reads the same
            // fields the redo just used.
            _lsJobRecordUndo.Add(jrRedo);
        }


        /// <summary>
        /// execute a undo operation
        /// </summary>
        public void Undo()
        {
            // The lock is on this instance, so two Undo calls on one object run one at a time.
            lock (this)
            {//lock by this.

                // An empty undo list does nothing, and the callback below is not called.
                if (_lsJobRecordUndo.Count == 0)
                {
                    return;
                }
                try
                {
                    //get last undo record
                    int iCount = _lsJobRecordUndo.Count - 1;
                    JobRecord jrUndo = _lsJobRecordUndo[iCount];
                    _lsJobRecordUndo.RemoveAt(iCount);
                    switch (jrUndo.JobType)
                    {
                        // For AddChar and AddCharWithDelete the caret is set here from the record;
                        // the other handlers read their position from the record themselves.
                        case JobRecordTypes.AddChar:
                            _ciCurrent = jrUndo.Index.Copy();
                            UndoAddChar();
                            break;
                        case JobRecordTypes.AddCharWithDelete:
                            _ciCurrent = jrUndo.Index.Copy();
                            UndoAddCharWithDelete(jrUndo);
                            break;
                        case JobRecordTypes.BackSpace:
                            UndoBackSpace(jrUndo);
                            break;
                        case JobRecordTypes.Delete:
                            UndoDelete(jrUndo);
                            break;
                        case JobRecordTypes.UnionParagraphs:
                            UndoUnionParagraphs(jrUndo);
                            break;
                        case JobRecordTypes.DeleteRange:
                            UndoDeleteRange(jrUndo);
                            break;
                        case JobRecordTypes.SplitParagraph:
                            UndoSplitParagraph(jrUndo);
                            break;
                        case JobRecordTypes.Cut:
                            UndoCut(jrUndo);
                            break;
                        case JobRecordTypes.Paste:
                            UndoPaste(jrUndo);
                            break;
                        case JobRecordTypes.Move:
                            UndoMove(jrUndo);
                            break;
                        case JobRecordTypes.SetFont:
                            UndoSetFont(jrUndo);
                            break;
                        case JobRecordTypes.SetRowSpacing:
                            UndoSetRowSpacing(jrUndo);
                            break;
                    }
                    // Centre alignment places the block in the middle of the page's usable area.
                    // The +0.5 before the int cast rounds positive values to the nearest pixel.
                    // Example: offset 10, margin 20, usable width 300, block width 100, top-left X
                    // 5 gives 10+20+100+0.5-5 = 125.5, so X 125.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            // In double-line mode each of the two lines gets its own centring
                            // offset: its centred X minus its current left edge.
                            doublelineOffsetWidth[0] = (int)(this._pfPageOffset.X + this._sfPageMargin.Width + (this._sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5 - this._ptTopLeft.X - (paragraphitem[0].Location.X - this._ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(this._pfPageOffset.X + this._sfPageMargin.Width + (this._sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5 - this._ptTopLeft.X - (paragraphitem[1].Location.X - this._ptTopLeft.X));
                        }
                        EndDrag((int)(this._pfPageOffset.X + this._sfPageMargin.Width + (this._sfPageValidSize.Width - this.Width) / 2 + 0.5 - this._ptTopLeft.X), (int)(this._pfPageOffset.Y + this._sfPageMargin.Height + (this._sfPageValidSize.Height - this.Height) / 2 - this._ptTopLeft.Y + 0.5));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        // Left alignment resets both line offsets to 0, keeps X at 0 and still
                        // centres the block vertically.
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(this._pfPageOffset.Y + this._sfPageMargin.Height + (this._sfPageValidSize.Height - this.Height) / 2 - this._ptTopLeft.Y + 0.5));
                    }
                    InvalidatePage();
                    ReFocus();
                }
                catch
                {
                    if (_ldLanguage == LanguageDef.Chinese)
                    {
                        MessageBox.Show(_pnlParent.FindForm(), "程序发生错误，操作被忽略！", "错误"
                        , MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (_ldLanguage == LanguageDef.English)
                    {
                        MessageBox.Show(_pnlParent.FindForm(), "System error, Operation is ignored"
                        , "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    _lsJobRecordRedo.Clear();
                    _lsJobRecordUndo.Clear();
                }
                // The callback is told the new list sizes even after an error, when both are zero.
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        /// <summary>
        /// Reverses a typed character at _ciCurrent, which Undo sets first, and records the removed
        /// item so redo can type it again. A caret on a character deletes that character; a caret
        /// at a row start merges that row into the text before it. On the very first row nothing
        /// changes and no redo record is added.
        /// </summary>
        public void UndoAddChar()
        {
            JobRecord jrRedo = new JobRecord();
            jrRedo.JobType = JobRecordTypes.AddChar;
            // The item under the caret is the character being undone, and it is stored in the redo
            // record.
            jrRedo.Data = GetCharItem(_ciCurrent);
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
            }
            UpdateSN(_ciCurrent, false, true);
            // SubIndex -1 is the position before a row's first character; any other value means
            // the caret sits on a character that can be deleted directly.
            if (_ciCurrent.SubIndex != -1)
            {
                // With no pending repaint, only the caret's row is repainted (Row mode); otherwise
                // the pending range is widened to include the caret and repainted as a range.
                if (_urInvalidateRange.IsEmpty())
                {
                    _urInvalidateRange.EndIndex = _ciCurrent;
                    _urInvalidateRange.StartIndex = _ciCurrent;
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Row;
                }
                else
                {
                    if (_urInvalidateRange.StartIndex > _ciCurrent)
                    {
                        _urInvalidateRange.StartIndex = _ciCurrent;
                    }
                    else if (_urInvalidateRange.EndIndex < _ciCurrent)
                    {
                        _urInvalidateRange.EndIndex = _ciCurrent;
                    }
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                }
                //delete char
                DeleteChar(_ciCurrent);
                // After the delete the caret moves back one place, to the character before the
                // removed one or to -1 at a row start.
                _ciCurrent.SubIndex -= 1;
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                if (_bParagraphHeightChanged)
                {
                    _updatingMode = UpdatingMode.Range;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(_rtClip);
                }
                Invalidate(regionInvalidate);
                SetCaret(_ciCurrent);
            }
            else
            {
                // The first row of the first paragraph has nothing before it to merge into, so the
                // method returns without a redo record.
                if (_ciCurrent.RowIndex == 0 && _ciCurrent.ParagraphIndex == 0)
                {
                    return;
                }
                if (_ciCurrent.ParagraphIndex != 0 && _ciCurrent.RowIndex == 0)
                {
                    // Position of the last character of the previous paragraph's last row, found
                    // from its RowCount and row length; the merge appends after it.
                    CharIndex ciNew = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
                    ciNew.RowIndex = _paragraphItems[ciNew.ParagraphIndex].RowCount - 1;
                    ciNew.SubIndex = _paragraphItems[ciNew.ParagraphIndex].GetRowLength(ciNew.RowIndex) - 1;
                    if (_urInvalidateRange.IsEmpty())
                    {
                        _urInvalidateRange.StartIndex = ciNew;
                    }
                    else if (_urInvalidateRange.StartIndex > ciNew)
                    {
                        _urInvalidateRange.StartIndex = ciNew;
                    }
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    //union paragraphs
                    ParagraphItem pi1 = _paragraphItems[_ciCurrent.ParagraphIndex];
                    // The current paragraph is removed from the list first, so the index of the
                    // previous paragraph stays valid for pi2.
                    _paragraphItems.RemoveAt(_ciCurrent.ParagraphIndex);
                    ParagraphItem pi2 = _paragraphItems[ciNew.ParagraphIndex];

                    // Row 0 of the removed paragraph is pasted onto the end of the previous
                    // paragraph, and then that row is dropped from the removed one.
                    pi2.Paste(ciNew, pi1.GetRowCharItems(0), 0, pi1.GetRowLength(0));
                    pi1.RemoveRowItem(0);
                    // The i++, i-- pair leaves i at 0, so each pass moves the current first row of
                    // pi1 to the end of pi2 until pi1 has none. Example: with 2 rows left the loop
                    // runs twice and stops when RowCount is 0.
                    for (int i = 0; i < pi1.RowCount; i++, i--)
                    {
                        pi2.AddRowItem(pi1.GetRow(i));
                        pi1.RemoveRowItem(i);
                    }

                    // Paragraphs after the merged one are re-stacked from the merged paragraph's
                    // far edge, each placed after the one before it along the layout's stacking
                    // direction.
                    if (VerticalText == false)
                    {
                        //update heights of paragraphitems after current
                        int iY = pi2.Y + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Y = iY;
                            iY += _paragraphItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // These vertical layouts stack toward smaller X, so each later paragraph
                        // starts one height further left.
                        int iX = pi2.X - pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X = iX;
                            iX -= _paragraphItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int iY = pi2.Y + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Y = iY;
                            iY += _paragraphItems[i].Height;
                        }
                    }
                    else
                    {
                        int iX = pi2.X + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X = iX;
                            iX += _paragraphItems[i].Height;
                        }
                    }


                    _ciCurrent = ciNew;
                    SetCaret(_ciCurrent);
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    _updatingMode = UpdatingMode.Range;
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    Invalidate(regionInvalidate);
                }
                else
                {
                    // Caret at the start of a later row in the same paragraph: that row's
                    // characters are pasted onto the end of the previous row, the row is removed,
                    // and the rows are realigned.
                    CharIndex ciNew = GetPreviousCharIndex(_ciCurrent);
                    if (_urInvalidateRange.IsEmpty())
                    {
                        _urInvalidateRange.StartIndex = ciNew;
                    }
                    else if (_urInvalidateRange.StartIndex > ciNew)
                    {
                        _urInvalidateRange.StartIndex = ciNew;
                    }
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    ParagraphItem pi = _paragraphItems[_ciCurrent.ParagraphIndex];
                    pi.Paste(ciNew, pi.GetRowCharItems(_ciCurrent.RowIndex), 0, pi.GetRowLength(_ciCurrent.RowIndex));
                    pi.RemoveRowItem(_ciCurrent.RowIndex);
                    pi.RealignRows();
                    _ciCurrent = ciNew;
                    SetCaret(_ciCurrent);
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    _updatingMode = UpdatingMode.Range;
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    Invalidate(regionInvalidate);
                }
            }
            // The redo record takes the caret after the removal, so redo types the character back
            // at that place.
            jrRedo.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jrRedo);
        }

        /// <summary>
        /// Reverses typing over a selection. The typed character is removed the same way as in
        /// UndoAddChar, then the characters it replaced (RangeData) are pasted back at the caret
        /// and the old selection (Range) is shown again.
        /// </summary>
        private void UndoAddCharWithDelete(JobRecord jrUndo)
        {
            JobRecord jrRedo = new JobRecord();
            jrRedo.JobType = JobRecordTypes.AddCharWithDelete;
            // The character under the caret is the one that was typed, and it is stored so redo
            // can type it again.
            jrRedo.Data = GetCharItem(_ciCurrent);
            jrRedo.Range = jrUndo.Range.Copy();
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                // Here the old selection's area is repainted directly, and the repaint range is
                // set from the caret instead of from the selection.
                regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
                _urSelectedRange.Clear();
            }
            if (_ciCurrent.SubIndex != -1)
            {
                _urInvalidateRange.EndIndex = _ciCurrent;
                _urInvalidateRange.StartIndex = _ciCurrent;
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                _updatingMode = UpdatingMode.Row;
                //delete char
                DeleteChar(_ciCurrent);
                _ciCurrent.SubIndex -= 1;
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                if (_bParagraphHeightChanged)
                {
                    _updatingMode = UpdatingMode.Range;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(_rtClip);
                }
                Invalidate(regionInvalidate);
                SetCaret(_ciCurrent);
            }
            else
            {
                // Before the first row there is nothing to remove, so the method returns and does
                // not restore the replaced text.
                if (_ciCurrent.RowIndex == 0 && _ciCurrent.ParagraphIndex == 0)
                {
                    return;
                }
                if (_ciCurrent.ParagraphIndex != 0 && _ciCurrent.RowIndex == 0)
                {
                    CharIndex ciNew = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
                    ciNew.RowIndex = _paragraphItems[ciNew.ParagraphIndex].RowCount - 1;
                    ciNew.SubIndex = _paragraphItems[ciNew.ParagraphIndex].GetRowLength(ciNew.RowIndex) - 1;
                    // Unlike UndoAddChar, the repaint range is reset to start at the merge point
                    // instead of being widened.
                    _urInvalidateRange.StartIndex = ciNew;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    //union paragraphs
                    ParagraphItem pi1 = _paragraphItems[_ciCurrent.ParagraphIndex];
                    _paragraphItems.RemoveAt(_ciCurrent.ParagraphIndex);
                    ParagraphItem pi2 = _paragraphItems[ciNew.ParagraphIndex];

                    pi2.Paste(ciNew, pi1.GetRowCharItems(0), 0, pi1.GetRowLength(0));
                    pi1.RemoveRowItem(0);
                    // i stays 0, so the remaining rows of the removed paragraph are moved one by
                    // one, in order, until it is empty.
                    for (int i = 0; i < pi1.RowCount; i++, i--)
                    {
                        pi2.AddRowItem(pi1.GetRow(i));
                        pi1.RemoveRowItem(i);
                    }

                    if (VerticalText == false)
                    {
                        //update heights of paragraphitems after current
                        int iY = pi2.Y + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Y = iY;
                            iY += _paragraphItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        int iX = pi2.X - pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X = iX;
                            iX -= _paragraphItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int iY = pi2.Y + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].Y = iY;
                            iY += _paragraphItems[i].Height;
                        }
                    }
                    else
                    {
                        int iX = pi2.X + pi2.Height;
                        for (int i = _ciCurrent.ParagraphIndex; i < _paragraphItems.Count; i++)
                        {
                            _paragraphItems[i].X = iX;
                            iX += _paragraphItems[i].Height;
                        }
                    }


                    _ciCurrent = ciNew;
                    SetCaret(_ciCurrent);
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    _updatingMode = UpdatingMode.Range;
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    Invalidate(regionInvalidate);
                }
                else
                {
                    CharIndex ciNew = GetPreviousCharIndex(_ciCurrent);
                    _urInvalidateRange.StartIndex = ciNew;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    ParagraphItem pi = _paragraphItems[_ciCurrent.ParagraphIndex];
                    pi.Paste(ciNew, pi.GetRowCharItems(_ciCurrent.RowIndex), 0, pi.GetRowLength(_ciCurrent.RowIndex));
                    pi.RemoveRowItem(_ciCurrent.RowIndex);
                    pi.RealignRows();
                    _ciCurrent = ciNew;
                    SetCaret(_ciCurrent);
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    _updatingMode = UpdatingMode.Range;
                    regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    Invalidate(regionInvalidate);
                }
            }
            jrRedo.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jrRedo);
            // UpdateSN runs on the recorded range before the replaced characters are pasted back
            // at the caret.
            UpdateSN(jrRedo.Range);
            PasteCharItems(_ciCurrent, (List<CharItem>)(jrUndo.RangeData));
            HideCaret();
            // The recorded range is shown as the selection again, and only its area is repainted.
            _urSelectedRange = jrUndo.Range;
            _urInvalidateRange = _urSelectedRange.Copy();
            Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
        }

        /// <summary>
        /// Reverses a backspace by inserting the stored character (Data) again at the recorded
        /// Index and moving the caret one place past it.
        /// </summary>
        private void UndoBackSpace(JobRecord jrUndo)
        {
            _ciCurrent = jrUndo.Index.Copy();
            UpdateSN(_ciCurrent, true, true);
            SetCaret(_ciCurrent);
            _updatingMode = UpdatingMode.Row;
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _updatingMode = UpdatingMode.Range;
                regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
            }
            // A copy of the stored item is inserted, so the record's item is not the one placed in
            // the paragraph.
            CharItem ciPaste = ((CharItem)(jrUndo.Data)).Copy();
            try
            {
                // A failure while inserting is raised again with its message, which Undo's catch
                // turns into the error box and cleared histories.
                _paragraphItems[_ciCurrent.ParagraphIndex].AddChar(ciPaste, _ciCurrent);
            }
            catch (Exception ex)
            {
                if (Language == LanguageDef.Chinese)
                {
                    throw new Exception(ex.Message);
                }
                if (Language == LanguageDef.English)
                {
                    throw new Exception(ex.Message);
                }
                return;
            }
            // The caret moves onto the inserted character, and the repaint range ends there unless
            // a height change means repainting to the end.
            _ciCurrent.SubIndex += 1;
            _urInvalidateRange.EndIndex = _ciCurrent.Copy();
            if (_bParagraphHeightChanged)
            {
                _updatingMode = UpdatingMode.Range;
                _urInvalidateRange.EndIndex = GetLastCharIndex();
            }
            // The whole clip rectangle is always added, so the insertion is repainted even when
            // the range computed above is small.
            regionInvalidate.Union(_rtClip);
            Invalidate(regionInvalidate);
            //add job record to redo list
            JobRecord jrRedo = new JobRecord();
            jrRedo.JobType = JobRecordTypes.BackSpace;
            // Redo later deletes at this caret position, after the inserted character.
            jrRedo.Index = _ciCurrent.Copy();
            jrRedo.Data = jrUndo.Data;
            _lsJobRecordRedo.Add(jrRedo);
        }

        /// <summary>
        /// Reverses a paragraph merge by splitting again at the recorded Index. At a paragraph end
        /// an empty paragraph is inserted; otherwise the tail from the caret becomes a new
        /// paragraph. The caret then moves to the start of that new paragraph.
        /// </summary>
        private void UndoUnionParagraphs(JobRecord jrUndo)
        {
            _ciCurrent = jrUndo.Index.Copy();
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
                _urSelectedRange.Clear();
            }
            ParagraphItem pi = _paragraphItems[_ciCurrent.ParagraphIndex];
            ParagraphItem piNew = null;
            //if is not end of text
            if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
            {
                _urInvalidateRange.StartIndex = _ciCurrent;
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            if (IsEndOfParagraph(_ciCurrent))
            {
                //new paragraph placed right after the current one
                if (VerticalText == false)
                {
                    // The new paragraph is placed right after the current one on the stacking
                    // axis, with the same axis rules used for re-stacking elsewhere.
                    piNew = new ParagraphItem(this, new Point(pi.X, pi.Y + pi.Height));
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    piNew = new ParagraphItem(this, new Point(pi.X - pi.Height, pi.Y));
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    piNew = new ParagraphItem(this, new Point(pi.X, pi.Y + pi.Height));
                }
                else
                {
                    piNew = new ParagraphItem(this, new Point(pi.X + pi.Height, pi.Y));
                }

                _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, piNew);
            }
            else
            {
                // Split returns the part of the paragraph after the caret as its own paragraph,
                // which is then positioned and inserted after the current one.
                piNew = pi.Split(_ciCurrent);

                if (VerticalText == false)
                {
                    piNew.Location = new Point(pi.X, pi.Y + pi.Height);
                }
                else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    piNew.Location = new Point(pi.X - pi.Height, pi.Y);
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    piNew.Location = new Point(pi.X, pi.Y + pi.Height);
                }
                else
                {
                    piNew.Location = new Point(pi.X + pi.Height, pi.Y);
                }

                _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, piNew);
            }
            // Paragraphs from the new one onward are laid out again, because one more paragraph
            // now takes space.
            RealignParagraphs(_ciCurrent.ParagraphIndex + 1);
            _ciCurrent.ParagraphIndex += 1;
            _ciCurrent.RowIndex = 0;
            // Row 0 with SubIndex -1 puts the caret before the first character of the new
            // paragraph.
            _ciCurrent.SubIndex = -1;
            SetCaret(_ciCurrent);

            if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                _updatingMode = UpdatingMode.Range;
                Invalidate(regionInvalidate);
            }
            JobRecord jrRedo = new JobRecord();
            jrRedo.JobType = JobRecordTypes.UnionParagraphs;
            // The redo record holds the caret at the start of the new paragraph, where redo merges
            // the two paragraphs again.
            jrRedo.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jrRedo);
        }

        /// <summary>
        /// Reverses a range deletion by pasting the stored characters (RangeData) back at Index and
        /// selecting the recorded Range. The repaint starts from GetRgn().
        /// </summary>
        private void UndoDeleteRange(JobRecord jrUndo)
        {
            Region regionForInvalidate = GetRgn();
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                regionForInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            // When Data holds 2, the paragraph at list index 1 is removed before the stored
            // characters are pasted back.
            if (jrUndo.Data != null && (int)(jrUndo.Data) == 2)
            {
                _paragraphItems.RemoveAt(1);
            }
            //add char
            _updatingMode = UpdatingMode.Range;
            _ciCurrent = jrUndo.Index.Copy();
            _urSelectedRange = jrUndo.Range.Copy();
            // Pasting without the caret and selection updates of the non-silent form; the
            // selection is set from the record just before.
            PasteCharItemsSilent(_ciCurrent, (List<CharItem>)(jrUndo.RangeData));
            _urInvalidateRange.Union(_urSelectedRange);
            regionForInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
            if (_bParagraphsUnited)
            {
                regionForInvalidate.Union(_rtClip);
            }
            if (_bParagraphHeightChanged)
            {
                regionForInvalidate.Union(_rtClip);
            }
            Invalidate(regionForInvalidate);
            HideCaret();
            // UpdateSN runs on the restored selection after the repaint has been queued.
            UpdateSN(_urSelectedRange, true);
            //job record
            JobRecord jrRedo = new JobRecord();
            // Only the range goes into the redo record, since redoing the delete needs just the
            // span to remove.
            jrRedo.JobType = JobRecordTypes.DeleteRange;
            jrRedo.Range = jrUndo.Range.Copy();
            _lsJobRecordRedo.Add(jrRedo);
        }

        /// <summary>
        /// Reverses a paragraph split made at the recorded Index by merging that paragraph with the
        /// next one. When the split had replaced a selection (Range present), the replaced
        /// characters are pasted back and selected; otherwise only the caret is restored.
        /// </summary>
        private void UndoSplitParagraph(JobRecord jrUndo)
        {
            Region regionInvalidate = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
                regionInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            else
            {
                // With no selection, repainting starts at the split point and runs to the last
                // character after the merge.
                _urInvalidateRange.StartIndex = jrUndo.Index;
            }
            // The merge starts at the paragraph that holds the recorded split point.
            UnionParagraphs(jrUndo.Index.ParagraphIndex, 2);
            // The whole clip rectangle is repainted, because merging moves every later paragraph.
            regionInvalidate.Union(_rtClip);
            _urInvalidateRange.EndIndex = GetLastCharIndex();
            _updatingMode = UpdatingMode.Range;
            //add char
            _ciCurrent = jrUndo.Index.Copy();
            if (jrUndo.Range != null)
            {
                _urSelectedRange = jrUndo.Range.Copy();
                PasteCharItemsSilent(_ciCurrent, (List<CharItem>)(jrUndo.RangeData));
                _urInvalidateRange.Union(_urSelectedRange);
                regionInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
                if (_bParagraphsUnited)
                {
                    regionInvalidate.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    regionInvalidate.Union(_rtClip);
                }
                HideCaret();
            }
            else
            {
                // Without restored text the caret is shown at the split point; with restored text
                // the caret is hidden behind the selection.
                SetCaret(_ciCurrent);
            }
            Invalidate(regionInvalidate);
            //job record
            JobRecord jrRedo = new JobRecord();
            jrRedo.JobType = JobRecordTypes.SplitParagraph;
            // The redo record keeps the range when text was restored and the caret position
            // otherwise, following what this undo put back.
            if (jrUndo.Range != null)
            {
                jrRedo.Range = jrUndo.Range.Copy();
            }
            else
            {
                jrRedo.Index = jrUndo.Index.Copy();
            }
            _lsJobRecordRedo.Add(jrRedo);
        }
    }
}
