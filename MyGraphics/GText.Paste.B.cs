/*
 * Pastes text and character items into a GText at the caret, either with on-screen repainting or
 * silently for measuring and batch edits. The two public PasteString overloads lock the object and
 * register the font. When auto truncation is off, they trial-paste into a throwaway copy to reject
 * text that would be too wide. They then paste for real, re-centre or left-align the block, and
 * repaint the page; only the second overload deletes the selection first and records an undo job.
 * PasteCharItems and PasteCharItemsSilent each split incoming items into rows or paragraphs in one
 * of three cases, depending on which marks the items contain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;


namespace MyGraphics

{
    public partial class GText : GBase
    {
        /// <summary>
        /// 复制 IClipboardSupport，用于粘贴。（使用自动截断，可保证每列至少有一个字符，但其他行占用空间将被压缩。）
        /// </summary>   
        public void PasteString(TFont tf, String str, Boolean bInvalidate)
        {
            // The object itself is the lock, and finally releases it on every exit, including
            // thrown length errors and the early return after a failed paste. Monitor is
            // reentrant, so nested paste calls on the same thread that lock again do not block.
            Monitor.Enter(this);
            try
            {
                int nFontIndex;

                // The font index returned here is the one passed to both the trial paste and the
                // real paste, so both measure and render with the same font.
                nFontIndex = AddFont(tf);

                #region 自动截断检测

                // Width is only checked up front when auto truncation is off; with it on,
                // AutoTruncation runs after the paste instead.
                if (!this._bAutoTruncation)
                {
                    CharIndex ciTemp;
                    GText gbTemp;

                    // The caret and the whole GText are copied so the trial paste can move its own
                    // caret and grow its own content without touching the live text.
                    ciTemp = _ciCurrent.Copy();
                    gbTemp = (GText)Copy();
                    gbTemp.PasteStringSilent(nFontIndex, ciTemp, str);
                    #region 判断字符串长度
                    // The trial copy's Width after pasting is compared with the page's usable
                    // width. If it fits, no branch throws and the trial copy is simply discarded.
                    if (gbTemp.Width > this._sfPageValidSize.Width)//字文本超出报文长度范围
                    {
                        // The switch is read from a static array indexed by the static current
                        // page, so its value is shared across GText instances rather than stored
                        // on this one.
                        if (RowItem.selectauto[RowItem.currentpage] == 1)//检测到有效行开关被打开
                        {
                            // The paste is rejected when either the page's usable width or the
                            // trial width is above 389, even though the valid-row switch is on.
                            if (this._sfPageValidSize.Width > 389f || gbTemp.Width > 389)
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.En)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                // Example: usable width 300 and trial width 350. The trial is over
                                // the page width, but neither value exceeds 389, so
                                // adddelegate(350) is called and the paste goes ahead.
                                if (gbTemp.Width < 389)
                                    RowItem.adddelegate(gbTemp.Width);
                                else
                                {
                                    // This branch is reached only when the trial width is exactly
                                    // 389. The check above already caught anything larger, and the
                                    // test just before handled anything smaller. Here 1000 is
                                    // handed to adddelegate before the paste is refused.
                                    RowItem.adddelegate(1000);
                                    if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                                    {
                                        throw new Exception("无法粘贴！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.En)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
                                }
                            }
                        }
                        else//有效行开关未打开
                        {
                            // With the switch off, any trial width above the page width is
                            // refused. The exception only exists for the Zh and En languages; with
                            // any other language the paste continues.
                            if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                            {
                                throw new Exception("无法粘贴！内容超长！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.En)
                            {
                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                        }
                    }
                    // The trial copy is disposed and a collection forced once measurement is done.
                    // The thrown paths above leave this method before reaching these lines.
                    gbTemp.Dispose();
                    gbTemp = null;
                    GC.Collect();

                    #endregion
                }

                #endregion

                // Without invalidation the silent variant runs and its exceptions propagate to the
                // caller. With invalidation, the repainting int-font overload runs inside a try.
                if (!bInvalidate)
                {
                    PasteStringSilent(nFontIndex, _ciCurrent, str);
                }
                else
                {
                    try
                    {
                        // If the real paste throws, the message is shown and the method returns.
                        // It skips truncation, alignment and page repaint, but the finally block
                        // still releases the lock.
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }

                // AutoTruncation runs after the paste so it works on the final content.
                if (this._bAutoTruncation)
                {
                    this.AutoTruncation();
                }
                // Centre alignment moves the block so that it sits in the middle of the page's
                // valid area both horizontally and vertically. Adding 0.5 before the int cast
                // rounds positive values to the nearest pixel.
                if (this._ntextalign == TextAlign.Center)
                {
                    if (this.isDline)
                    {
                        // Each entry reduces to pageOffset.X + margin.Width + (validWidth −
                        // paragraphWidth)/2 + 0.5 − paragraph.Location.X, because the two
                        // _ptTopLeft.X terms cancel. The result is the shift that centres that one
                        // paragraph on its own line. Example: offset 0, margin 10, valid 200,
                        // paragraph width 80 at X 40 gives 10 + 60.5 − 40 = 30.
                        this.doublelineOffsetWidth[0] = (int)((float)_pfPageOffset.X + this._sfPageMargin.Width + (float)((this._sfPageValidSize.Width - (float)this.paragraphitem[0].Width) / 2f + 0.5) - (float)this._ptTopLeft.X - (float)((float)this.paragraphitem[0].Location.X - (float)this._ptTopLeft.X));
                        this.doublelineOffsetWidth[1] = (int)((float)_pfPageOffset.X + this._sfPageMargin.Width + (float)((this._sfPageValidSize.Width - (float)this.paragraphitem[1].Width) / 2f + 0.5) - (float)this._ptTopLeft.X - (float)((float)this.paragraphitem[1].Location.X - (float)this._ptTopLeft.X));
                    }
                    // Both arguments are the centred position minus the current top-left. Example:
                    // offset 0, margin 10, valid width 200, block width 100, top-left X 30 gives 0
                    // + 10 + 50.5 − 30 = 30.5, cast to 30, moving the left edge from 30 to 60. The
                    // vertical argument is built the same way from heights.
                    EndDrag((int)((float)_pfPageOffset.X + this._sfPageMargin.Width + ((float)((this._sfPageValidSize.Width - (float)this.Width) / 2f) + 0.5f) - (float)this._ptTopLeft.X), (int)((float)_pfPageOffset.Y + this._sfPageMargin.Height + ((float)((this._sfPageValidSize.Height - (float)this.Height) / 2f) - (float)this._ptTopLeft.Y + 0.5f)));
                }
                else if (this._ntextalign == TextAlign.Left)
                {
                    if (this.isDline)
                    {
                        this.doublelineOffsetWidth[0] = 0;
                        this.doublelineOffsetWidth[1] = 0;
                    }
                    // Left alignment passes 0 horizontally and clears both double-line offsets, so
                    // only vertical centring is applied.
                    EndDrag(0, (int)((float)_pfPageOffset.Y + this._sfPageMargin.Height + ((float)((this._sfPageValidSize.Height - (float)this.Height) / 2f) - (float)this._ptTopLeft.Y + 0.5f)));
                }
                // The page is repainted once, after alignment, so the moved position is what gets
                // drawn.
                this.InvalidatePage();
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 复制 IClipboardSupport，用于粘贴。
        /// </summary>   
        public void PasteString(TFont tf, String str, Boolean bInvalidate, bool bUndo)
        {
            // This overload adds selection replacement and undo recording to the same
            // trial-measure, paste and align sequence as the overload above. It holds the same
            // lock for the whole sequence.
            Monitor.Enter(this);

            try
            {
                // The job is filled in stages. The range and deleted items are stored now, type,
                // caret and row count when bUndo is set, and the end index after the paste. It is
                // only stored in the undo list if bUndo is true.
                JobRecord curJob = new JobRecord();
                // The row count before any deletion or paste is kept both for the undo record and
                // for the one-row check after pasting.
                int countrow = this.RowCount;
                int nFontIndex;
                // A non-empty selection is removed first. Its range and items are saved in the job
                // so an undo can restore them, as the note below says, before the pasted text is
                // removed.
                if (!_urSelectedRange.IsEmpty())
                {
                    //note: deletion must be undone before paste

                    curJob.Range = _urSelectedRange.Copy();
                    curJob.RangeData = GetSelectedCharItems(_urSelectedRange);

                    // The caret moves to the earlier end of the selection, using Sorted(), so the
                    // paste lands where the deleted text began regardless of the direction the
                    // selection was made in.
                    _ciCurrent = _urSelectedRange.Sorted().StartIndex.Copy();
                    DeleteRange(_urSelectedRange);
                    _urSelectedRange.Clear();

                }
                //records for undo action
                if (bUndo)
                {
                    // A new edit clears the redo list, so redo cannot replay jobs recorded before
                    // this paste.
                    _lsJobRecordRedo.Clear();

                    curJob.JobType = JobRecordTypes.Paste;
                    curJob.Index = _ciCurrent.Copy();
                    // The pre-paste row count is stored as the job's Data.
                    curJob.Data = countrow;

                    // UpdateSN is called at the caret position before the paste, only when undo is
                    // being recorded.
                    UpdateSN(_ciCurrent, true, true);
                }

                nFontIndex = AddFont(tf);

                #region 自动截断检测

                // The same trial-paste width check as the first overload. A rejection here is
                // thrown after any selection has already been deleted, and no undo job is added.
                if (!this._bAutoTruncation)
                {
                    CharIndex ciTemp;
                    GText gbTemp;

                    ciTemp = _ciCurrent.Copy();
                    gbTemp = (GText)Copy();
                    gbTemp.PasteStringSilent(nFontIndex, ciTemp, str);
                    #region 判断字符串长度
                    if (gbTemp.Width > this._sfPageValidSize.Width)//字文本超出报文长度范围
                    {
                        if (RowItem.selectauto[RowItem.currentpage] == 1)//检测到有效行开关被打开
                        {
                            if (this._sfPageValidSize.Width > 389f || gbTemp.Width > 389)
                            {
                                if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                                {
                                    throw new Exception("无法粘贴！内容超长！");
                                }
                                else if (_ldLanguage == SP_Editor.LanguageDef.En)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                if (gbTemp.Width < 389)
                                    RowItem.adddelegate(gbTemp.Width);
                                else
                                {
                                    RowItem.adddelegate(1000);
                                    if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                                    {
                                        throw new Exception("无法粘贴！内容超长！");
                                    }
                                    else if (_ldLanguage == SP_Editor.LanguageDef.En)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
                                }
                            }
                        }
                        else//有效行开关未打开
                        {
                            if (_ldLanguage == SP_Editor.LanguageDef.Zh)
                            {
                                throw new Exception("无法粘贴！内容超长！");
                            }
                            else if (_ldLanguage == SP_Editor.LanguageDef.En)
                            {
                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                        }
                    }
                    gbTemp.Dispose();
                    gbTemp = null;
                    GC.Collect();

                    #endregion
                }
                #endregion

                // Silent paste when bInvalidate is false. Otherwise the repainting overload runs,
                // and any exception it throws is shown to the user.
                if (!bInvalidate)
                {
                    PasteStringSilent(nFontIndex, _ciCurrent, str);
                }
                else
                {
                    try
                    {
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception ex)
                    {
                        // The early return skips the undo record below, so a failed paste leaves
                        // no Paste job on the undo list.
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
                //重绘字文本只有一行时段落末尾必须出现空白，和真实报文空白机制相同
                if (countrow == 2 && RowCount == 1)
                {
                    Point pt = _paragraphItems[0].Location;
                    pt.Y += _paragraphItems[0].Height;
                    ParagraphItem sp = new ParagraphItem(this, pt);
                    _paragraphItems.Add(sp);
                }
                //records for undo action                
                if (bUndo)
                {
                    // The job's second index is taken from the selection end after the paste.
                    curJob.IndexAddtional = _urSelectedRange.EndIndex.Copy();
                    _lsJobRecordUndo.Add(curJob);

                    // The callback receives the current undo and redo counts so the owner can
                    // update its state after the new job is added.
                    if (_undoRedoCallBack != null)
                    {
                        _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                    }
                }
                // Truncation and alignment below repeat the first overload's steps, after the undo
                // job is recorded.
                if (this._bAutoTruncation)
                {
                    this.AutoTruncation();
                }
                // Same centring formulas as the first overload: a per-paragraph shift for
                // double-line text, and a whole-block EndDrag to the middle of the valid area.
                if (this._ntextalign == TextAlign.Center)
                {
                    if (this.isDline)
                    {
                        this.doublelineOffsetWidth[0] = (int)((float)_pfPageOffset.X + this._sfPageMargin.Width + (float)((this._sfPageValidSize.Width - (float)this.paragraphitem[0].Width) / 2f + 0.5) - (float)this._ptTopLeft.X - (float)((float)this.paragraphitem[0].Location.X - (float)this._ptTopLeft.X));
                        this.doublelineOffsetWidth[1] = (int)((float)_pfPageOffset.X + this._sfPageMargin.Width + (float)((this._sfPageValidSize.Width - (float)this.paragraphitem[1].Width) / 2f + 0.5) - (float)this._ptTopLeft.X - (float)((float)this.paragraphitem[1].Location.X - (float)this._ptTopLeft.X));
                    }
                    EndDrag((int)((float)_pfPageOffset.X + this._sfPageMargin.Width + ((float)((this._sfPageValidSize.Width - (float)this.Width) / 2f) + 0.5f) - (float)this._ptTopLeft.X), (int)((float)_pfPageOffset.Y + this._sfPageMargin.Height + ((float)((this._sfPageValidSize.Height - (float)this.Height) / 2f) - (float)this._ptTopLeft.Y + 0.5f)));
                }
                else if (this._ntextalign == TextAlign.Left)
                {
                    if (this.isDline)
                    {
                        this.doublelineOffsetWidth[0] = 0;
                        this.doublelineOffsetWidth[1] = 0;
                    }
                    EndDrag(0, (int)((float)_pfPageOffset.Y + this._sfPageMargin.Height + ((float)((this._sfPageValidSize.Height - (float)this.Height) / 2f) - (float)this._ptTopLeft.Y + 0.5f)));
                }
                // A single page repaint after alignment.
                this.InvalidatePage();
            }
            finally
            {
                Monitor.Exit(this);
            }
        }




        /// <summary>
        /// 粘贴 CharItem 的内部实现
        /// </summary>
        private void PasteCharItems(CharIndex index, List<CharItem> lsItems)
        {
            int nFontIndex, nOffset;
            Region rgnEntire;
            List<CharItem> lsRowMarks;
            int nMarkIndex, i;
            List<CharItem> lsCharItems, lsItemsTemp;
            RowItem ri;
            int j;
            ParagraphItem pi;
            List<ParagraphItem> lsParagraphItems;

            // Holds the same lock as the public paste methods, so the three-way split below runs
            // without interleaving with other edits on this object.
            Monitor.Enter(this);
            try
            {
                // The selection starts at the insertion point, and each branch sets its end to the
                // caret after the paste. The font index taken next comes from the character just
                // before the insertion point.
                _urSelectedRange.StartIndex = index.Copy();

                // “[)”中的第一个字符的字体
                nFontIndex = GetFontIndex(GetPreviousCharIndex(index));

                // Three cases. Plain characters go into the current row. Row marks without
                // paragraph marks split the current paragraph into extra rows. Any paragraph mark
                // builds new paragraphs and splices them in.
                if (!lsItems.Exists(new Predicate<CharItem>(IsRowMark))
                    && !lsItems.Exists(new Predicate<CharItem>(IsParagraphMark)))
                {
                    // 粘贴新项至the current ParagraphItem; 采用先粘贴再计算的策略

                    nOffset = _paragraphItems[index.ParagraphIndex].GetRowHeight(index);

                    // Pastes first and measures afterwards: the row height is read before and
                    // after so the change can be propagated.
                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItems.ToArray(), 0, lsItems.Count);

                    // Example: a row 16 high that becomes 20 after pasting a larger font gives
                    // nOffset 4. A zero difference skips row realignment entirely.
                    nOffset = _paragraphItems[index.ParagraphIndex].GetRowHeight(index) - nOffset;

                    // The invalidate range runs from the insertion point to the index advanced by
                    // the item count. Example: SubIndex 3 plus 4 items ends at 7.
                    _urInvalidateRange.StartIndex = index;
                    index.SubIndex += lsItems.Count;
                    _urInvalidateRange.EndIndex = index;

                    rgnEntire = GetUpdateRangeRgn(_urInvalidateRange);

                    // 粘贴的内容引起行高变化
                    if (nOffset != 0)
                    {
                        // When the row height changed, rows are realigned and
                        // ParagraphHeightChanged shifts what follows by the offset. The repaint
                        // then extends to the last character and the clip rectangle.
                        _paragraphItems[index.ParagraphIndex].RealignRows();
                        ParagraphHeightChanged(index, nOffset);

                        _urInvalidateRange.EndIndex = GetLastCharIndex();
                        rgnEntire.Union(_rtClip);
                    }

                    // Range mode repaints only the computed region. The caret and the selection
                    // end both move to just past the pasted items.
                    _updatingMode = UpdatingMode.Range;
                    _ciCurrent = index.Copy();
                    _urSelectedRange.EndIndex = index.Copy();
                    Invalidate(rgnEntire);

                }
                else if (!lsItems.Exists(new Predicate<CharItem>(IsParagraphMark)))
                {
                    // 粘贴项需要若干行来完成，但还是在一个段落内

                    lsRowMarks = lsItems.FindAll(new Predicate<CharItem>(IsRowMark));
                    // The position of the first row mark divides the items into a part for the
                    // current row and a part for new rows. Removing that mark from the list makes
                    // the list's head the next mark to look for.
                    nMarkIndex = lsItems.IndexOf(lsRowMarks[0]);
                    lsRowMarks.RemoveAt(0);

                    // 先粘贴 RowMark 之前的字符

                    lsItemsTemp = new List<CharItem>();
                    // Copies of the items before the first mark are pasted into the current row,
                    // so the inserted rows hold separate objects from the clipboard list.
                    for (i = 0; i < nMarkIndex; ++i)
                    {
                        lsItemsTemp.Add(lsItems[i].Copy());
                    }

                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItemsTemp.ToArray(), 0, lsItemsTemp.Count);

                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = index;
                    rgnEntire = GetUpdateRangeRgn(_urInvalidateRange);

                    // After this, SubIndex points at the last character pasted into the current
                    // row.
                    index.SubIndex += lsItemsTemp.Count;

                    // 若参与粘贴的段落不止一段，则剩余字符应作为新段插入

                    lsItemsTemp.Clear();
                    // When the caret is mid-row, the rest of the row has to follow the pasted
                    // text. It is saved in lsItemsTemp and removed from the row here, then
                    // re-appended after the last new row.
                    if (!IsEndOfRow(index))
                    {
                        lsItemsTemp.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        // SubIndex + 1 characters sit at or before the caret. Example: row
                        // "wxabyz" with SubIndex 3 keeps "wxab" and saves "yz".
                        lsItemsTemp.RemoveRange(0, index.SubIndex + 1);
                        lsItemsTemp.TrimExcess();

                        UpdateRange urTemp;
                        urTemp = new UpdateRange();
                        urTemp.StartIndex = index;
                        urTemp.EndIndex = index;
                        // The deletion range covers from the caret through the saved tail's count,
                        // which removes exactly the characters saved above.
                        urTemp.EndSubIndex += lsItemsTemp.Count;
                        _paragraphItems[index.ParagraphIndex].DeleteRange(urTemp);

                        _urInvalidateRange.EndIndex = urTemp.EndIndex;
                        rgnEntire = GetUpdateRangeRgn(_urInvalidateRange);
                    }

                    // 从以 RowMark 开始的字符开始完成挂接
                    ri = null;
                    // The loop starts at a row mark, so ri is created before any text run is
                    // pasted into it.
                    for (i = nMarkIndex; i < lsItems.Count; ++i)
                    {
                        if (IsRowMark(lsItems[i]))
                        {
                            // Each new row takes its font from the item just before the mark, so
                            // an empty new row shows the same font as the text ending the previous
                            // row.
                            if (i > 0)
                            {
                                nFontIndex = lsItems[i - 1].FontIndex;
                            }
                            // 建立新的 RowItem
                            ri = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));

                            // The new row goes right after the current one. SubIndex −1 places the
                            // caret before its first character.
                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, ri);
                            ++index.RowIndex;
                            index.SubIndex = -1;
                        }
                        else
                        {
                            // A non-mark item starts a run that ends at the next remaining row
                            // mark, or at the end of the list. The whole run is pasted at the
                            // start of the new row (−1).
                            j = i;
                            if (lsRowMarks.Count > 0)
                            {
                                nMarkIndex = lsItems.IndexOf(lsRowMarks[0]);
                                lsRowMarks.RemoveAt(0);
                            }
                            else
                            {
                                nMarkIndex = lsItems.Count;
                            }
                            lsCharItems = new List<CharItem>();
                            for (; j < nMarkIndex; ++j)
                            {
                                lsCharItems.Add(lsItems[j].Copy());
                            }
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);

                            index.SubIndex += lsCharItems.Count;

                            // Setting i just before the next mark lets the loop's increment land
                            // exactly on that mark.
                            i = nMarkIndex - 1;
                        }
                    }
                    _urInvalidateRange.EndIndex = index;
                    rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // Rows are realigned before the saved tail is re-added. Example: pasting
                    // "ab|cd" at "wx^yz" gives rows "wxab" and "cdyz", and the caret ends after
                    // the tail at SubIndex 3.
                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    if (lsItemsTemp.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, lsItemsTemp.ToArray(), 0, lsItemsTemp.Count);
                        index.SubIndex += lsItemsTemp.Count;
                        _urInvalidateRange.EndIndex = index;
                        rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    }
                    // The caret ends after the re-appended tail, not directly after the pasted
                    // text.
                    _ciCurrent = index.Copy();

                    // If a paragraph's height changed during the edits, the whole clip rectangle
                    // is added to the repaint region.
                    if (_bParagraphHeightChanged)
                    {
                        rgnEntire.Union(_rtClip);
                    }

                    // Paragraph positions are recomputed before the range to the last character is
                    // measured, so the region covers text that moved.
                    RealignParagraphs();
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = index.Copy();

                    Invalidate(rgnEntire);
                }
                else
                {
                    // 粘贴项中包含 ParagraphMark，需建立新的段落或分割段落
                    lsParagraphItems = new List<ParagraphItem>();

                    // 第一段落依然保留
                    pi = new ParagraphItem(this, _ptTopLeft);
                    // The first new paragraph collects items up to the first paragraph mark. It is
                    // later merged into the paragraph at the insertion point.
                    ri = pi.GetRow(0);
                    lsParagraphItems.Add(pi);

                    lsCharItems = new List<CharItem>();

                    for (i = 0; i < lsItems.Count; ++i)
                    {
                        var item = lsItems[i];
                        // A carriage return ends the current row and starts a new row in the same
                        // new paragraph. That row uses nFontIndex, which in this method is not
                        // updated from the preceding item.
                        if (item.Data == '\r')
                        {
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);
                            lsCharItems.Clear();
                            ri = new RowItem(pi, _ptTopLeft, GetFont(nFontIndex));
                            pi.AddRowItem(ri);
                        }
                        else if (item.Data == '\n')
                        {
                            // A line feed flushes the pending characters and starts a new
                            // paragraph with its own first row.
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);
                            lsCharItems.Clear();
                            pi = new ParagraphItem(this, _ptTopLeft);
                            ri = pi.GetRow(0);

                            lsParagraphItems.Add(pi);
                        }
                        else
                        {
                            lsCharItems.Add(item.Copy());
                        }
                    }

                    // Characters after the last mark are flushed into the last row, so trailing
                    // text is not dropped.
                    if (lsCharItems.Count != 0)
                    {
                        ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);

                        lsCharItems.Clear();
                    }

                    // The caret is set from the built paragraphs: the paragraph index moves
                    // forward by the number of extra paragraphs, and the row and column come from
                    // the last built paragraph's last row.
                    _ciCurrent = index.Copy();
                    _ciCurrent.ParagraphIndex += lsParagraphItems.Count - 1;
                    _ciCurrent.RowIndex = lsParagraphItems[lsParagraphItems.Count - 1].RowCount - 1;
                    _ciCurrent.SubIndex = lsParagraphItems[lsParagraphItems.Count - 1].GetRowLength(_ciCurrent.RowIndex) - 1;

                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnEntire = GetUpdateRangeRgn(_urInvalidateRange);

                    // If the caret is mid-paragraph, everything after it is split off into its own
                    // paragraph right after the current one, so the pasted paragraphs can go
                    // between the two.
                    if (!IsEndOfParagraph(index))
                    {
                        // 若不在段末，则截断后面的字符作为新段
                        pi = _paragraphItems[index.ParagraphIndex].Split(index);
                        _paragraphItems.Insert(index.ParagraphIndex + 1, pi);
                    }
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // The built paragraphs go right after the insertion paragraph, ahead of any
                    // split-off tail.
                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, lsParagraphItems);

                    // Example with 3 built paragraphs and a tail: P, B1, B2, B3, T. The first
                    // union merges P with B1. The second then starts at P+2, which is now B3, and
                    // merges it with T.
                    UnionParagraphs(index.ParagraphIndex, 2);
                    UnionParagraphs(index.ParagraphIndex + lsParagraphItems.Count - 1, 2);

                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // Only middle paragraphs realign here, because the first and last were merged
                    // with existing text. With one or two built paragraphs the loop does not run.
                    for (i = 1; i < lsParagraphItems.Count - 1; ++i)
                    {
                        _paragraphItems[index.ParagraphIndex + i].RealignRows();
                    }
                    RealignParagraphs();

                    rgnEntire.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = _ciCurrent.Copy();
                    Invalidate(rgnEntire);
                }
                // The caret is hidden after any of the three cases.
                HideCaret();
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same three-way paste as PasteCharItems, but with no repaint, caret or selection changes.
        /// It returns the range from the insertion point to the end of the inserted content for the
        /// caller to use.
        /// </summary>
        UpdateRange PasteCharItemsSilent(CharIndex index, List<CharItem> lsItems)
        {
            UpdateRange urTemp;
            int nFontIndex, nOffset;

            Monitor.Enter(this);

            try
            {
                // The range starts and ends at the insertion point; each branch moves only the
                // end.
                urTemp = new UpdateRange(index, index);
                //  “[)”中的第一个字符的字体

                nFontIndex = GetFontIndex(GetPreviousCharIndex(index));

                // Plain characters: paste, compare the row height before and after, and realign
                // only when it changed.
                if (!lsItems.Exists(new Predicate<CharItem>(IsRowMark))
                    && !lsItems.Exists(new Predicate<CharItem>(IsParagraphMark)))
                {
                    //  粘贴新项至the current ParagraphItem; 采用先粘贴再计算的策略
                    nOffset = _paragraphItems[index.ParagraphIndex].GetRowHeight(index);

                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItems.ToArray(), 0, lsItems.Count);

                    nOffset = _paragraphItems[index.ParagraphIndex].GetRowHeight(index) - nOffset;

                    //  粘贴的内容引起行高变化
                    if (nOffset != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].RealignRows();
                        ParagraphHeightChanged(index, nOffset);
                    }
                    // Example: inserting 5 items at SubIndex 2 moves the end SubIndex to 7.
                    urTemp.EndSubIndex += lsItems.Count;
                }

                else if (!lsItems.Exists(new Predicate<CharItem>(IsParagraphMark)))
                {
                    //  粘贴项需要若干行来完成，但还是在一个段落内

                    List<CharItem> lsRowMarks;
                    int nMarkIndex, i;

                    // The first mark splits the items exactly as in PasteCharItems.
                    lsRowMarks = lsItems.FindAll(new Predicate<CharItem>(IsRowMark));
                    nMarkIndex = lsItems.IndexOf(lsRowMarks[0]);
                    lsRowMarks.RemoveAt(0);

                    //  先粘贴 RowMark 之前的字符
                    List<CharItem> lsItemsTemp;

                    lsItemsTemp = new List<CharItem>();
                    for (i = 0; i < nMarkIndex; ++i)
                    {
                        lsItemsTemp.Add(lsItems[i].Copy());
                    }

                    _paragraphItems[index.ParagraphIndex].Paste(index, lsItemsTemp.ToArray(), 0, lsItemsTemp.Count);

                    index.SubIndex += lsItemsTemp.Count;

                    //  若参与粘贴的段落不止一段，则剩余字符应作为新段插入
                    lsItemsTemp.Clear();

                    if (!IsEndOfRow(index))
                    {
                        lsItemsTemp.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        lsItemsTemp.RemoveRange(0, index.SubIndex + 1);
                        lsItemsTemp.TrimExcess();
                    }

                    //  从以 RowMark 开始的字符开始完成挂接
                    RowItem ri;
                    List<CharItem> lsCharItems;
                    int j;

                    ri = null;

                    // New rows here all use the font from before the insertion point, because
                    // nFontIndex is not updated from the preceding item in this branch.
                    for (i = nMarkIndex; i < lsItems.Count; ++i)
                    {
                        if (IsRowMark(lsItems[i]))
                        {
                            //  建立新的 RowItem
                            ri = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));

                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, ri);
                            ++index.RowIndex;
                            index.SubIndex = -1;
                        }
                        else
                        {
                            j = i;
                            if (lsRowMarks.Count > 0)
                            {
                                nMarkIndex = lsItems.IndexOf(lsRowMarks[0]);
                                lsRowMarks.RemoveAt(0);
                            }
                            else
                            {
                                nMarkIndex = lsItems.Count;
                            }
                            lsCharItems = new List<CharItem>();
                            for (; j < nMarkIndex; ++j)
                            {
                                lsCharItems.Add(lsItems[j].Copy());
                            }
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);

                            index.SubIndex += lsCharItems.Count;

                            // i jumps just before the next mark so the increment lands on it.
                            i = nMarkIndex - 1;
                        }
                    }

                    // Rows are realigned and then any saved text is appended after the last new
                    // row.
                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    if (lsItemsTemp.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, lsItemsTemp.ToArray(), 0, lsItemsTemp.Count);
                        index.SubIndex += lsItemsTemp.Count;
                    }

                    RealignParagraphs();

                    // The end index is copied so later changes to index do not alter the returned
                    // range.
                    urTemp.EndIndex = index.Copy();
                }
                else
                {
                    //  粘贴项中包含 ParagraphMark，需建立新的段落或分割段落

                    ParagraphItem pi;
                    List<ParagraphItem> lsParagraphItems;

                    lsParagraphItems = new List<ParagraphItem>();

                    //  第一段落依然保留
                    pi = new ParagraphItem(this, _ptTopLeft);
                    RowItem ri = pi.GetRow(0);
                    lsParagraphItems.Add(pi);

                    List<CharItem> lsCharItems = new List<CharItem>();

                    for (int i = 0; i < lsItems.Count; ++i)
                    {
                        var item = lsItems[i];
                        if (item.Data == '\r')
                        {
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);
                            lsCharItems.Clear();
                            // Here each new row or paragraph takes the font of the item just
                            // before its mark.
                            if (i > 0)
                            {
                                nFontIndex = lsItems[i - 1].FontIndex;
                            }
                            ri = new RowItem(pi, _ptTopLeft, GetFont(nFontIndex));
                            pi.AddRowItem(ri);
                        }
                        else if (item.Data == '\n')
                        {
                            ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);
                            lsCharItems.Clear();
                            if (i > 0)
                            {
                                nFontIndex = lsItems[i - 1].FontIndex;
                            }
                            pi = new ParagraphItem(this, _ptTopLeft);
                            ri = pi.GetRow(0);

                            lsParagraphItems.Add(pi);
                        }
                        else
                        {
                            lsCharItems.Add(item.Copy());
                        }
                    }

                    if (lsCharItems.Count != 0)
                    {
                        ri.Paste(-1, lsCharItems.ToArray(), 0, lsCharItems.Count);

                        lsCharItems.Clear();
                    }

                    // The end position is computed from the built paragraphs before they are
                    // spliced in: paragraph moved forward by the extras, last row, last column.
                    urTemp.EndParagraphIndex += lsParagraphItems.Count - 1;
                    urTemp.EndRowIndex = lsParagraphItems[lsParagraphItems.Count - 1].RowCount - 1;
                    urTemp.EndSubIndex = lsParagraphItems[lsParagraphItems.Count - 1].GetRowLength(urTemp.EndRowIndex) - 1;

                    //  截断后面的字符作为新段
                    pi = _paragraphItems[index.ParagraphIndex].Split(index);
                    // This splits at the insertion point without checking whether it is the end of
                    // the paragraph.
                    _paragraphItems.Insert(index.ParagraphIndex + 1, pi);

                    // The built paragraphs are inserted ahead of the split-off part, then the
                    // first and last are merged with their neighbours, as in PasteCharItems.
                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, lsParagraphItems);

                    UnionParagraphs(index.ParagraphIndex, 2);
                    UnionParagraphs(index.ParagraphIndex + lsParagraphItems.Count - 1, 2);

                    for (int i = 1; i < lsParagraphItems.Count - 1; ++i)
                    {
                        _paragraphItems[index.ParagraphIndex + i].RealignRows();
                    }
                    RealignParagraphs();

                }
                // The range is returned from inside try, and finally still releases the lock.
                return urTemp;
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
