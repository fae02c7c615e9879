/*
 * Pastes text into a GText block and then repositions and redraws it. The public PasteString
 * overloads register the font and, unless auto truncation is on, trial the paste on a throwaway
 * copy to check its width against the page's valid width. They then paste for real, either
 * silently or with redraw, and recentre the block according to _ntextalign. The overload with an
 * undo flag also replaces any selection and records a JobRecord. The private PasteCharItems and
 * PasteCharItemsSilent insert CharItems at a CharIndex, taking one of three paths depending on
 * whether the items hold row marks or paragraph marks. All of these methods update
 * _paragraphItems, _ciCurrent and the selection and invalidate ranges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SPDATA;
using System.Windows.Forms;


namespace MyGraphics
{
    public partial class GText : GBase
    {
        #region paste string and chars
        /// <summary>
        /// Pastes str with font tf at the caret, with no undo record. A width overflow found by the
        /// trial paste throws out of this method, while an exception from the real paste is shown
        /// in a message box and ends the method early.
        /// </summary>
        public void PasteString(TFont tf, string str, bool bInvalidate)
        {
            lock (this)
            {
                // AddFont gives the font-table index that the pasted characters are tagged with.
                int nFontIndex = AddFont(tf);
                // The trial paste runs only when auto truncation is off; when it is on,
                // AutoTruncation runs after the real paste instead.
                if (!_bAutoTruncation)
                {
                    CharIndex ciCopy;
                    // The caret and the whole text are copied so that the trial paste leaves this
                    // object and _ciCurrent unchanged.
                    ciCopy = _ciCurrent.Copy();
                    GText textCopy = (GText)Copy();
                    textCopy.PasteStringSilent(nFontIndex, ciCopy, str);
                    if (textCopy.Width > _sfPageValidSize.Width)
                    {
                        // RowItem.selectauto is a static array indexed by the current page, so
                        // this branch depends on a page-level setting and not on this text object.
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            // Throws whenever either the valid page width or the trial width is
                            // above 389.
                            if (_sfPageValidSize.Width > 389 || textCopy.Width > 389)
                            {
                                // Only the Chinese and English language values throw here; with
                                // any other _ldLanguage the check falls through and the paste goes
                                // ahead.
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                            else if (textCopy.Width < 389)
                            {
                                // Reached only when both widths are at most 389 and the trial
                                // width is below 389, for example 300; that width is passed to
                                // RowItem.adddelegate.
                                RowItem.adddelegate(textCopy.Width);
                            }
                            else
                            {
                                // Reached only when the trial width equals exactly 389:
                                // RowItem.adddelegate gets 1000 before the exception is thrown.
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                            {
                                throw new Exception("无法粘贴！内容超长！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.English)
                            {
                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                        }
                    }
                    // Reached only if no exception was thrown; the trial copy is disposed, and a
                    // collection is forced before the real paste.
                    textCopy.Dispose();
                    textCopy = null;
                    GC.Collect();
                }
                // bInvalidate picks the silent paste or the redrawing paste; only the redrawing
                // path catches exceptions.
                if (!bInvalidate)
                {
                    //修改游标位置
                    PasteStringSilent(nFontIndex, _ciCurrent, str);
                }
                else
                {
                    //修改游标位置
                    try
                    {
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception e)
                    {
                        // Returning here skips AutoTruncation, realignment and InvalidatePage, so
                        // the text is left as the failed call left it.
                        MessageBox.Show(e.Message);
                        return;
                    }
                }
                if (_bAutoTruncation)
                {
                    AutoTruncation();
                }
                // Only Center and Left reposition the block; any other alignment leaves the
                // position as it is.
                if (_ntextalign == TextAlign.Center)
                {
                    if (isDline)
                    {
                        // The _ptTopLeft terms cancel out, so each offset is the centred left edge
                        // of that row minus its own Location.X. For example, page offset 0, margin
                        // 10, valid width 300, row width 100 at X 40 gives 10 + 100 + 0.5 − 40 =
                        // 70.5, truncated to 70.
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                    }
                    // Both arguments are the centred position minus _ptTopLeft. For example, page
                    // offset 0, margin 10, valid width 300, block width 100, _ptTopLeft.X 50 gives
                    // 10 + 100 + 0.5 − 50 = 60.5, which becomes 60. The added 0.5 rounds before
                    // the int cast.
                    EndDrag(
                        (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                else if (_ntextalign == TextAlign.Left)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    
                    // With Left alignment the horizontal argument is 0, but the block is still
                    // centred vertically by the same formula as above.
                    EndDrag(
                        0,
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                InvalidatePage();
            }
        }
        /// <summary>
        /// Does the same as the overload above, but first replaces any selection, and when bUndo is
        /// set records the paste as an undoable JobRecord.
        /// </summary>
        public void PasteString(TFont tf, string str, bool bInvalidate, bool bUndo)
        {
            lock (this)
            {
                // The job collects the deleted selection even when bUndo is false; it is only
                // added to the undo list when bUndo is set.
                JobRecord job = new JobRecord();
                // The row count before any change is saved for the undo record and for the
                // two-rows-to-one check after the paste.
                int nOldRowCount = RowCount;
                if (!_urSelectedRange.IsEmpty())
                {
                    job.Range = _urSelectedRange.Copy();
                    job.RangeData = GetSelectedCharItems(_urSelectedRange);
                    // Sorted() orders the range, so the caret lands on the earlier end even when
                    // the selection was made backwards.
                    _ciCurrent = _urSelectedRange.Sorted().StartIndex.Copy();
                    // The selection is deleted before the width trial, so the trial measures the
                    // text without the selected characters.
                    DeleteRange(_urSelectedRange);
                    _urSelectedRange.Clear();
                }
                if (bUndo)
                {
                    // Any new recorded edit empties the redo list.
                    _lsJobRecordRedo.Clear();

                    job.JobType = JobRecordTypes.Paste;
                    job.Index = _ciCurrent.Copy();
                    job.Data = nOldRowCount;
                    UpdateSN(_ciCurrent, true, true);
                }
                int nFontIndex = AddFont(tf);
                if (!_bAutoTruncation)
                {
                    CharIndex ciCopy;
                    ciCopy = _ciCurrent.Copy();
                    GText textCopy = (GText)Copy();
                    textCopy.PasteStringSilent(nFontIndex, ciCopy, str);
                    // Uses the same limits as the other overload. An exception thrown here leaves
                    // this method uncaught, and the selection deleted above stays deleted.
                    if (textCopy.Width > _sfPageValidSize.Width)
                    {
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            if (_sfPageValidSize.Width > 389||(textCopy.Width > 389))
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                            else if (textCopy.Width < 389)
                            {
                                RowItem.adddelegate(textCopy.Width);
                            }
                            else
                            {
                                RowItem.adddelegate(1000);
                                if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.English)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                        }
                        else
                        {
                            if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
                            {
                                throw new Exception("无法粘贴！内容超长！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.English)
                            {
                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                        }
                        
                    }
                    textCopy.Dispose();
                    textCopy = null;
                    GC.Collect();

                }
                if (!bInvalidate)
                {
                    //修改游标位置
                    PasteStringSilent(nFontIndex, _ciCurrent, str);
                }
                else
                {
                    //修改游标位置
                    try
                    {
                        // As in the other overload, a failure here returns before the undo record
                        // is stored or the undo callback runs.
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                        return;
                    }
                }
                // When the paste brings the row count from 2 down to 1, a new ParagraphItem is
                // appended directly below the first one, at its Location shifted down by its
                // Height.
                if (nOldRowCount == 2 && RowCount == 1)
                {
                    Point pt = _paragraphItems[0].Location;
                    pt.Y += _paragraphItems[0].Height;
                    ParagraphItem newitem = new ParagraphItem(this, pt);
                    _paragraphItems.Add(newitem);
                }
                if (bUndo)
                {
                    // The job's additional index is whatever end the selection range holds after
                    // the paste.
                    job.IndexAddtional = _urSelectedRange.EndIndex.Copy();
                    _lsJobRecordUndo.Add(job);
                }
                if (bUndo)
                {
                    if (_undoRedoCallBack != null)
                    {
                        // The callback receives the current sizes of the undo and redo lists.
                        _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                    }
                }
                if (_bAutoTruncation)
                {
                    AutoTruncation();
                }
                if (_ntextalign == TextAlign.Center)
                {
                    if(isDline)
                    {
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                    }
                    // Same centring as in the other overload, applied after the undo bookkeeping.
                    EndDrag(
                        (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                else if (_ntextalign == TextAlign.Left)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    
                    EndDrag(
                        0,
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                InvalidatePage();
            }
        }

        /// <summary>
        /// Inserts lsItems at index and redraws only the affected region. Items with no row or
        /// paragraph marks go into the current row. Row marks alone split the content into new rows
        /// of the same paragraph. Any paragraph mark builds new paragraphs. In every path the
        /// pasted span becomes the selection and the caret ends after it.
        /// </summary>
        private void PasteCharItems(CharIndex index, List<CharItem> lsItems)
        {
            lock (this)
            {
                // The selection starts at the insertion point; its end is set when the path
                // finishes.
                _urSelectedRange.StartIndex = index.Copy();
                // The font of the character before the insertion point is used for any new rows
                // created below.
                int nFontIndex = GetFontIndex(GetPreviousCharIndex(index));
                if (!lsItems.Exists(IsRowMark) && !lsItems.Exists(IsParagraphMark))
                {
                    #region paste text in a row
                    // The row height is read before and after the insert, so a taller or shorter
                    // row can push the following content.
                    int nRowHeight = _paragraphItems[index.ParagraphIndex].GetRowHeight(index);
                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItems.ToArray(), 0, lsItems.Count);
                    nRowHeight = _paragraphItems[index.ParagraphIndex].GetRowHeight(index) - nRowHeight;

                    _urInvalidateRange.StartIndex = index;
                    index.SubIndex += lsItems.Count;
                    _urInvalidateRange.EndIndex = index;
                    Region rgnInvalidate = GetUpdateRangeRgn(_urInvalidateRange);

                    // A height change realigns the paragraph's rows, shifts what follows, and
                    // extends the redraw to the last character and the clip rectangle.
                    if (nRowHeight != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].RealignRows();
                        ParagraphHeightChanged(index, nRowHeight);
                        _urInvalidateRange.EndIndex = GetLastCharIndex();
                        rgnInvalidate.Union(_rtClip);
                    }

                    // The update mode is set to Range before Invalidate so the repaint covers the
                    // computed region.
                    _updatingMode = UpdatingMode.Range;
                    _ciCurrent = index.Copy();
                    _urSelectedRange.EndIndex = index.Copy();
                    Invalidate(rgnInvalidate);
                    #endregion paste text in a row
                }
                else if (!lsItems.Exists(IsParagraphMark))
                {
                    #region paste rows
                    List<CharItem> lsRowMarks = lsItems.FindAll(IsRowMark);
                    // The first row mark splits the items: everything before it goes into the
                    // current row.
                    int nIndexTemp = lsItems.IndexOf(lsRowMarks[0]);
                    lsRowMarks.RemoveAt(0);
                    int n = 0;
                    List<CharItem> lsCharItemsTemp = new List<CharItem>();

                    #region paste the chars before the first row mark
                    for (n = 0; n < nIndexTemp; n++)
                    {
                        lsCharItemsTemp.Add(lsItems[n].Copy());
                    }
                    _paragraphItems[index.ParagraphIndex].Paste(index, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);

                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = index;
                    Region rgnInvalidate = GetUpdateRangeRgn(_urInvalidateRange);

                    index.SubIndex += lsCharItemsTemp.Count;

                    lsCharItemsTemp.Clear();
                    // SubIndex is the index of the character just before the caret, with −1
                    // meaning start of row. For example, row "abcdef" with SubIndex 2, pasting
                    // "XY" then a row mark gives "abcXYdef" with SubIndex 4, and RemoveRange(0, 5)
                    // keeps the tail "def", which is then cut from the row.
                    if (!IsEndOfRow(index))
                    {
                        lsCharItemsTemp.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        lsCharItemsTemp.RemoveRange(0, index.SubIndex + 1);
                        lsCharItemsTemp.TrimExcess();
                        UpdateRange ur = new UpdateRange();
                        ur.StartIndex = index;
                        ur.EndIndex = index;
                        ur.EndSubIndex += lsCharItemsTemp.Count;
                        _paragraphItems[index.ParagraphIndex].DeleteRange(ur);
                        _urInvalidateRange.EndIndex = ur.EndIndex;
                        rgnInvalidate = GetUpdateRangeRgn(_urInvalidateRange);
                    }
                    #endregion paste the chars before the first row mark

                    RowItem riTemp = null;

                    #region paste row mark and the following chars one by one
                    // The loop starts at the first row mark, so riTemp is always created before
                    // the else branch pastes into it.
                    for (n = nIndexTemp; n < lsItems.Count; n++)
                    {
                        if (IsRowMark(lsItems[n]))
                        {
                            if (n > 0)
                            { 
                                // Each new row takes the font of the item just before its row
                                // mark.
                                nFontIndex = lsItems[n-1].FontIndex;
                            }
                            riTemp = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));
                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, riTemp);
                            index.RowIndex += 1;
                            // A new row starts with SubIndex −1, meaning before its first
                            // character.
                            index.SubIndex = -1;

                        }
                        else
                        {
                            // Collects the run up to the next row mark, which is taken in order
                            // from lsRowMarks, and pastes it into the new row. Setting n to
                            // nIndexTemp − 1 makes the loop's n++ land on that mark.
                            int nIndex = n;

                            if (lsRowMarks.Count > 0)
                            {
                                nIndexTemp = lsItems.IndexOf(lsRowMarks[0]);
                                lsRowMarks.RemoveAt(0);
                            }
                            else
                            {
                                nIndexTemp = lsItems.Count;
                            }
                            List<CharItem> lsRowCharItems = new List<CharItem>();
                            for (; nIndex < nIndexTemp; nIndex++)
                            {
                                lsRowCharItems.Add(lsItems[nIndex].Copy());
                            }
                            riTemp.Paste(-1, lsRowCharItems.ToArray(), 0, lsRowCharItems.Count);

                            index.SubIndex += lsRowCharItems.Count;
                            n = nIndexTemp - 1;
                        }
                    }
                    _urInvalidateRange.EndIndex = index;
                    rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    #endregion paste row mark and the following chars one by one

                    #region paste the chars after the last row mark
                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    // The tail cut from the original row is appended after the last pasted run. In
                    // the example above it gives "Zdef" for pasted "Z", and the caret ends after
                    // the tail.
                    if (lsCharItemsTemp.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                        index.SubIndex += lsCharItemsTemp.Count;

                        _urInvalidateRange.EndIndex = index;
                        rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    }
                    #endregion paste the chars after the last row mark

                    _ciCurrent = index.Copy();

                    // Redraws the clip rectangle too when a paragraph height changed during the
                    // paste.
                    if (_bParagraphHeightChanged)
                    {
                        rgnInvalidate.Union(_rtClip);
                    }

                    // The final redraw region runs to the last character because realigning
                    // paragraphs can move everything after the paste.
                    RealignParagraphs();

                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = index.Copy();
                    Invalidate(rgnInvalidate);
                    #endregion paste rows
                }
                else
                {
                    #region paste paragraphs
                    // The items are rebuilt into standalone paragraphs: '\r' starts a new row in
                    // the current paragraph and '\n' starts a new paragraph. Any other item is
                    // copied into the pending row.
                    List<ParagraphItem> lsParagraphItemsTemp = new List<ParagraphItem>();

                    ParagraphItem newparagraph = new ParagraphItem(this, _ptTopLeft);
                    RowItem newRow = newparagraph.GetRow(0);
                    lsParagraphItemsTemp.Add(newparagraph);
                    List<CharItem> lsCharItemsTemp = new List<CharItem>();

                    #region paste chars and rows
                    for (int n = 0; n < lsItems.Count; n++)
                    {
                        CharItem ciTemp = lsItems[n];
                        if (ciTemp.Data == '\r')
                        {
                            newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                            lsCharItemsTemp.Clear();
                            newRow = new RowItem(newparagraph, _ptTopLeft, GetFont(nFontIndex));
                            newparagraph.AddRowItem(newRow);
                        }
                        else if (ciTemp.Data == '\n')
                        {
                            newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                            lsCharItemsTemp.Clear();
                            newparagraph = new ParagraphItem(this, _ptTopLeft);
                            newRow = newparagraph.GetRow(0);
                            lsParagraphItemsTemp.Add(newparagraph);
                        }
                        else
                        {
                            lsCharItemsTemp.Add(ciTemp.Copy());
                        }
                    }
                    // Characters after the last mark are flushed into the last row.
                    if (lsCharItemsTemp.Count != 0)
                    {
                        newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                        lsCharItemsTemp.Clear();
                    }
                    #endregion paste chars and rows

                    // The caret goes to the last character of the last built paragraph, counted
                    // from the insertion paragraph.
                    _ciCurrent = index.Copy();
                    _ciCurrent.ParagraphIndex += lsParagraphItemsTemp.Count - 1;
                    _ciCurrent.RowIndex = lsParagraphItemsTemp[lsParagraphItemsTemp.Count - 1].RowCount - 1;
                    _ciCurrent.SubIndex = lsParagraphItemsTemp[lsParagraphItemsTemp.Count - 1].GetRowLength(_ciCurrent.RowIndex) - 1;


                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();

                    Region rgnInvalidate = GetUpdateRangeRgn(_urInvalidateRange);

                    // Splits the target paragraph at the caret only when text follows it; the
                    // remainder becomes the next paragraph.
                    if (!IsEndOfParagraph(index))
                    {
                        newparagraph = _paragraphItems[index.ParagraphIndex].Split(index);
                        _paragraphItems.Insert(index.ParagraphIndex + 1, newparagraph);
                    }
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    // For example, pasting "A\nB" into paragraph P split into Phead and Ptail
                    // gives [Phead, A, B, Ptail].
                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, lsParagraphItemsTemp);

                    // The two UnionParagraphs calls act on the pairs (Phead, first built
                    // paragraph) and (last built paragraph, Ptail), giving [Phead+A, B+Ptail],
                    // with the caret in paragraph index+1 after "B".
                    UnionParagraphs(index.ParagraphIndex, 2);
                    UnionParagraphs(index.ParagraphIndex + lsParagraphItemsTemp.Count - 1, 2);

                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // Only the built paragraphs between the first and the last are left unjoined,
                    // so these are realigned one by one.
                    for (int n = 1; n < lsParagraphItemsTemp.Count - 1; n++)
                    {
                        _paragraphItems[index.ParagraphIndex + n].RealignRows();
                    }
                    RealignParagraphs();
                    rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = _ciCurrent.Copy();
                    Invalidate(rgnInvalidate);
                    #endregion paste paragraphs
                }
                // The caret is hidden after every path.
                HideCaret();
            }
        }
        /// <summary>
        /// Does the same three-path insert as PasteCharItems but with no redraw, selection or caret
        /// change. It returns the range from index to the end of the pasted content.
        /// </summary>
        private UpdateRange PasteCharItemsSilent(CharIndex index, List<CharItem> lsItems)
        {
            lock (this)
            {
                // The range starts and ends at index; each path then pushes its end forward.
                UpdateRange ur = new UpdateRange(index, index);
                int nFontIndex = GetFontIndex(GetPreviousCharIndex(index));

                if (!lsItems.Exists(IsRowMark) && !lsItems.Exists(IsParagraphMark))
                {
                    #region paste text in a row
                    int nRowHeight = _paragraphItems[index.ParagraphIndex].GetRowHeight(index);
                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItems.ToArray(), 0, lsItems.Count);
                    nRowHeight = _paragraphItems[index.ParagraphIndex].GetRowHeight(index) - nRowHeight;

                    if (nRowHeight != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].RealignRows();
                        ParagraphHeightChanged(index, nRowHeight);
                    }
                    // In the single-row path only the end SubIndex moves, by the number of items
                    // pasted.
                    ur.EndSubIndex += lsItems.Count;
                    #endregion paste text in a row
                }
                else if (!lsItems.Exists(IsParagraphMark))
                {
                    #region paste rows
                    List<CharItem> lsRowMarks = lsItems.FindAll(IsRowMark);
                    int nIndexTemp = lsItems.IndexOf(lsRowMarks[0]);
                    lsRowMarks.RemoveAt(0);
                    int n = 0;
                    List<CharItem> lsCharItemsTemp = new List<CharItem>();

                    #region paste the chars before the first row mark
                    for (n = 0; n < nIndexTemp; n++)
                    {
                        lsCharItemsTemp.Add(lsItems[n].Copy());
                    }
                    _paragraphItems[index.ParagraphIndex].Paste(index, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                    index.SubIndex += lsCharItemsTemp.Count;

                    lsCharItemsTemp.Clear();
                    // Here the characters after the insertion point are only copied into
                    // lsCharItemsTemp, and are pasted again after the last new row.
                    if (!IsEndOfRow(index))
                    {
                        lsCharItemsTemp.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        lsCharItemsTemp.RemoveRange(0, index.SubIndex + 1);
                        lsCharItemsTemp.TrimExcess();
                    }
                    #endregion paste the chars before the first row mark

                    RowItem riTemp = null;

                    #region paste row mark and the following chars one by one
                    for (n = nIndexTemp; n < lsItems.Count; n++)
                    {
                        if (IsRowMark(lsItems[n]))
                        {
                            // Unlike PasteCharItems, every new row uses the font of the character
                            // before the insertion point.
                            riTemp = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));
                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, riTemp);
                            index.RowIndex += 1;
                            index.SubIndex = -1;
                        }
                        else
                        {
                            int nIndex = n;

                            if (lsRowMarks.Count > 0)
                            {
                                nIndexTemp = lsItems.IndexOf(lsRowMarks[0]);
                                lsRowMarks.RemoveAt(0);
                            }
                            else
                            {
                                nIndexTemp = lsItems.Count;
                            }
                            List<CharItem> lsRowCharItems = new List<CharItem>();
                            for (; nIndex < nIndexTemp; nIndex++)
                            {
                                lsRowCharItems.Add(lsItems[nIndex].Copy());
                            }
                            riTemp.Paste(-1, lsRowCharItems.ToArray(), 0, lsRowCharItems.Count);

                            index.SubIndex += lsRowCharItems.Count;
                            n = nIndexTemp - 1;

                        }

                    }
                    #endregion paste row mark and the following chars one by one
                    #region paste the chars after the last row mark
                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    if (lsCharItemsTemp.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                        index.SubIndex += lsCharItemsTemp.Count;
                    }
                    #endregion paste the chars after the last row mark

                    RealignParagraphs();

                    ur.EndIndex = index.Copy();
                    #endregion paste rows

                }
                else
                {
                    #region paste paragraphs
                    List<ParagraphItem> lsParagraphItemsTemp = new List<ParagraphItem>();

                    ParagraphItem newparagraph = new ParagraphItem(this, _ptTopLeft);
                    RowItem newRow = newparagraph.GetRow(0);
                    lsParagraphItemsTemp.Add(newparagraph);
                    List<CharItem> lsCharItemsTemp = new List<CharItem>();

                    #region paste chars and rows
                    for (int n = 0; n < lsItems.Count; n++)
                    {
                        CharItem ciTemp = lsItems[n];
                        if (ciTemp.Data == '\r')
                        {
                            newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                            lsCharItemsTemp.Clear();
                            // Here the font of the item before each mark is used for rows created
                            // after it.
                            if (n > 0)
                            {
                                nFontIndex = lsItems[n - 1].FontIndex;
                            }
                            newRow = new RowItem(newparagraph, _ptTopLeft, GetFont(nFontIndex));
                            newparagraph.AddRowItem(newRow);
                        }
                        else if (ciTemp.Data == '\n')
                        {
                            newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                            lsCharItemsTemp.Clear();
                            if (n > 0)
                            {
                                nFontIndex = lsItems[n - 1].FontIndex;
                            }
                            newparagraph = new ParagraphItem(this, _ptTopLeft);
                            newRow = newparagraph.GetRow(0);
                            lsParagraphItemsTemp.Add(newparagraph);
                        }
                        else
                        {
                            lsCharItemsTemp.Add(ciTemp.Copy());
                        }
                    }
                    if (lsCharItemsTemp.Count != 0)
                    {
                        newRow.Paste(-1, lsCharItemsTemp.ToArray(), 0, lsCharItemsTemp.Count);
                        lsCharItemsTemp.Clear();
                    }
                    #endregion paste chars and rows

                    // The end of the range moves to the last character of the last built
                    // paragraph.
                    ur.EndParagraphIndex += lsParagraphItemsTemp.Count - 1;
                    ur.EndRowIndex = lsParagraphItemsTemp[lsParagraphItemsTemp.Count - 1].RowCount - 1;
                    ur.EndSubIndex = lsParagraphItemsTemp[lsParagraphItemsTemp.Count - 1].GetRowLength(ur.EndRowIndex) - 1;


                    // The target paragraph is split at index whether or not text follows the
                    // insertion point.
                    newparagraph = _paragraphItems[index.ParagraphIndex].Split(index);
                    _paragraphItems.Insert(index.ParagraphIndex + 1, newparagraph);
                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, lsParagraphItemsTemp);

                    UnionParagraphs(index.ParagraphIndex, 2);
                    UnionParagraphs(index.ParagraphIndex + lsParagraphItemsTemp.Count - 1, 2);

                    for (int n = 1; n < lsParagraphItemsTemp.Count - 1; n++)
                    {
                        _paragraphItems[index.ParagraphIndex + n].RealignRows();
                    }

                    RealignParagraphs();

                    #endregion paste paragraphs
                }
                // The returned range is copied from index and the built paragraphs and does not
                // hold the lists used while pasting.
                return ur;
            }
        }
        #endregion paste string and chars
    }

}
