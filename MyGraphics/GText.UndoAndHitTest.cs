/*
 * Undoes recorded edits, answers hit tests on the text box, and draws and applies resize drags.
 * Each Undo method takes a JobRecord and first moves any current selection into _urInvalidateRange
 * and clears it. It then reapplies or removes the recorded characters, fonts or spacings,
 * collecting the screen area to repaint in a Region, and calls Invalidate. Finally it appends a
 * record to _lsJobRecordRedo so the step can be redone. The hit-test, region and sizing methods
 * all start from GetExtentBound. EndSize rescales every font from the dragged width and calls
 * RealignAllText, which empties both the undo and redo lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static MyGraphics.TextAPI;
using BkMode = MyGraphics.WndAPI.BkMode;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        #region 撤销的功能实现函数
        /// <summary>
        /// Undoes a cut by pasting the characters saved in RangeData back at the recorded Index and
        /// making the recorded Range the selection again.
        /// </summary>
        private void UndoCut(JobRecord jrUndo)
        {
            // The region starts empty, so only the areas unioned below get repainted.
            Region rgnTmp = new Region(Rectangle.Empty);
            // An old selection has to be repainted without its highlight, so its area is added to
            // the region before it is cleared.
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            // Data is optional. Only a boxed CutJobType.All removes the item at position 1 of
            // _paragraphItems before the paste.
            if (jrUndo.Data != null && (CutJobType)jrUndo.Data == CutJobType.All)
                _paragraphItems.RemoveAt(1);
            _updatingMode = UpdatingMode.Range;

            //对脚本的选中范围进行粘贴
            _ciCurrent = jrUndo.Index.Copy();
            _urSelectedRange = jrUndo.Range.Copy();
            // RangeData must hold a List<CharItem>; anything else makes the cast throw
            // InvalidCastException.
            PasteCharItemsSilent(_ciCurrent, (List<CharItem>)jrUndo.RangeData);

            // The repaint range now covers both the old selection and the restored text.
            _urInvalidateRange.Union(_urSelectedRange);
            rgnTmp.Union(GetUpdateRangeRgn(_urSelectedRange));
            // These flags are read after the paste, so they reflect what PasteCharItemsSilent did;
            // either one widens the repaint to the whole _rtClip.
            if (_bParagraphsUnited)
                rgnTmp.Union(_rtClip);
            if (_bParagraphHeightChanged)
                rgnTmp.Union(_rtClip);
            Invalidate(rgnTmp);
            // The restored text stays selected, so the caret is hidden rather than placed.
            HideCaret();

            // The restored range goes to UpdateSN with true; UndoPaste passes false after
            // deleting.
            UpdateSN(_urSelectedRange, true);

            //记录反向工作以重做（粘贴就是剪切的反向工作）
            JobRecord jr = new JobRecord();
            // The redo record holds only the type and a copy of the range, with no character data.
            jr.JobType = JobRecordTypes.Cut;
            jr.Range = jrUndo.Range.Copy();
            _lsJobRecordRedo.Add(jr);
        }
        /// <summary>
        /// Undoes a paste by deleting the pasted span. If the record has a Range, the text the
        /// paste had replaced is then put back from RangeData and selected again.
        /// </summary>
        private void UndoPaste(JobRecord jrUndo)
        {
            // The redo record is created first because its Data is filled midway, with the
            // characters about to be deleted.
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Paste;

            Region rgnTmp = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            if (jrUndo.Data != null && (PasteJobType)jrUndo.Data == PasteJobType.All)
                _paragraphItems.RemoveAt(1);
            _updatingMode = UpdatingMode.Range;

            //要返回被删除的段数据
            _urSelectedRange.StartIndex = jrUndo.Index.Copy();
            // When both recorded indexes compare equal, the deletion runs to GetLastCharIndex,
            // which removes everything from Index to the end of the text.
            if (jrUndo.Index == jrUndo.IndexAddtional)
                _urSelectedRange.EndIndex = GetLastCharIndex();//Go to end paragraph
            else
                _urSelectedRange.EndIndex = jrUndo.IndexAddtional;
            // The characters are captured before DeleteRange so that redo can paste them again.
            jr.Data = GetSelectedCharItems(_urSelectedRange);

            //删除段
            rgnTmp.Union(GetUpdateRangeRgn(_urSelectedRange));
            DeleteRange(_urSelectedRange);

            // This mirrors the UpdateSN call with true in UndoCut, here with false after the range
            // was removed.
            UpdateSN(_urSelectedRange, false);

            //记录一下改变和光标位置
            _urInvalidateRange.Union(_urSelectedRange);
            // The caret goes to the start of the deleted span, which is also where any replaced
            // text is pasted back.
            _ciCurrent = _urSelectedRange.StartIndex.Copy();
            _urSelectedRange.Clear();
            if (_bParagraphsUnited)
            {
                // A merge of paragraphs moves everything after the deletion, so the repaint range
                // is stretched to the last character.
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(_rtClip);
            }
            if (_bParagraphHeightChanged)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                rgnTmp.Union(_rtClip);
            }

            // Range is null when the paste had replaced no selection; in that case only the caret
            // is restored.
            if (jrUndo.Range != null) //还原段
            {
                jr.Range = jrUndo.Range.Copy();

                _urSelectedRange = jrUndo.Range.Copy();
                // The replaced text is inserted at the start of the deleted span, and the recorded
                // Range is selected.
                PasteCharItemsSilent(_ciCurrent, (List<CharItem>)jrUndo.RangeData);

                _urInvalidateRange.Union(_urSelectedRange);
                rgnTmp.Union(GetUpdateRangeRgn(_urSelectedRange));
                if (_bParagraphsUnited)
                    rgnTmp.Union(_rtClip);
                if (_bParagraphHeightChanged)
                    rgnTmp.Union(_rtClip);

                HideCaret();

                UpdateSN(_urSelectedRange, true);
            }
            else //还原光标
                SetCaret(_ciCurrent);

            // A single Invalidate covers both the deletion and any restored text.
            Invalidate(rgnTmp);

            //记录一下反向工作
            jr.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jr);
        }
        /// <summary>
        /// Undoes a Delete or Backspace. Data is either a single CharItem to reinsert, or null when
        /// a paragraph break was removed, in which case a paragraph is recreated after the one at
        /// the index.
        /// </summary>
        private void UndoDelete(JobRecord jrUndo)
        {
            //只有删除和退格才有撤销，而撤销也只能是插入
            _updatingMode = UpdatingMode.Range;
            Region rgnTmp = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }

            _ciCurrent = jrUndo.Index.Copy(); //Save the current position
            // UpdateSN runs at the index before either branch changes the text.
            UpdateSN(_ciCurrent, true, true);
            if (jrUndo.Data != null) //常规正文插入
            {
                // PasteCharItemsSilent takes a list, so the single character is wrapped; the range
                // it returns is what gets repainted.
                List<CharItem> lsPaste = new List<CharItem>();
                lsPaste.Add((CharItem)jrUndo.Data);
                UpdateRange urChanged = PasteCharItemsSilent(_ciCurrent, lsPaste);

                rgnTmp.Union(GetUpdateRangeRgn(urChanged));

                Invalidate(rgnTmp);

                SetCaret(_ciCurrent);
            }
            else //单出一个段落
            {//We had better set caret just a while after the drawing is finished
                ParagraphItem paraOriginal = _paragraphItems[_ciCurrent.ParagraphIndex];
                ParagraphItem paraCreate = null;
                // This is skipped only when the index is in the last paragraph and IsEndOfRow
                // holds. Otherwise everything from the index to the last character is marked for
                // repaint.
                if ((_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1) || !IsEndOfRow(_ciCurrent))
                {
                    _urInvalidateRange.StartIndex = _ciCurrent;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                }
                // At the end of a paragraph, an empty paragraph is inserted after it. Otherwise
                // Split(_ciCurrent) supplies the new paragraph, which is inserted after the
                // original.
                if (IsEndOfParagraph(_ciCurrent)) //在段尾Backspace
                {
                    // The new paragraph is placed next to the original along the flow direction.
                    // For a paragraph at (100,40) with Height 20: horizontal text,
                    // Escapement0_Orientation0 and Escapement900 place it at (100,60); the two
                    // Escapement2700 types at (80,40); any other vertical type at (120,40).
                    if (!VerticalText)
                    {
                        paraCreate = new ParagraphItem(this, new Point(paraOriginal.X, paraOriginal.Y + paraOriginal.Height));
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            paraCreate = new ParagraphItem(this, new Point(paraOriginal.X - paraOriginal.Height, paraOriginal.Y));
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            paraCreate = new ParagraphItem(this, new Point(paraOriginal.X, paraOriginal.Y + paraOriginal.Height));
                        }
                        else
                        {
                            paraCreate = new ParagraphItem(this, new Point(paraOriginal.X + paraOriginal.Height, paraOriginal.Y));
                        }
                    }
                    _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paraCreate);
                }
                else
                {
                    // The split-off paragraph is positioned with the same orientation rules as the
                    // empty paragraph above.
                    paraCreate = paraOriginal.Split(_ciCurrent);
                    if (!VerticalText)
                    {
                        paraCreate.Location = new Point(paraOriginal.X, paraOriginal.Y + paraOriginal.Height);
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            paraCreate.Location = new Point(paraOriginal.X - paraOriginal.Height, paraOriginal.Y);
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            paraCreate.Location = new Point(paraOriginal.X, paraOriginal.Y + paraOriginal.Height);
                        }
                        else
                        {
                            paraCreate.Location = new Point(paraOriginal.X + paraOriginal.Height, paraOriginal.Y);
                        }
                    }
                    _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paraCreate);
                }

                // Paragraphs from the new one onward are re-laid out, so later paragraphs shift by
                // its size.
                RealignParagraphs(_ciCurrent.ParagraphIndex + 1);

                SetCaret(_ciCurrent);
                // The same test runs again after layout, and the end index is read again because
                // the last character may have changed. When the test fails, this branch calls
                // Invalidate nowhere.
                if ((_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1) || !IsEndOfRow(_ciCurrent))
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    Invalidate(rgnTmp);
                }
            }

            //记录一下反向工作
            JobRecord jr = new JobRecord();
            // The redo record for a Delete carries only the index.
            jr.JobType = JobRecordTypes.Delete;
            jr.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jr);
        }
        /// <summary>
        /// Undoes a move: it deletes the characters at the recorded Range and pastes RangeData at
        /// the recorded Index. The two steps are ordered so that the first one does not shift the
        /// position the second one needs.
        /// </summary>
        private void UndoMove(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgnTmp = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                // Sorted() is used for position math, while _urSelectedRange keeps the recorded
                // direction, which the final selection step relies on.
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }

            _urSelectedRange = jrUndo.Range.Copy();
            // urMove is the sorted copy used for the before/after comparison and for invalidation.
            UpdateRange urMove = jrUndo.Range.Sorted();
            List<CharItem> lsCiSource = (List<CharItem>)jrUndo.RangeData;
            rgnTmp.Union(GetUpdateRangeRgn(_urSelectedRange));

            UpdateRange urChanged = null;
            //记录一下反向工作
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Move;
            jr.RangeData = lsCiSource;
            // Index and IndexAddtional are swapped in the redo record, so a redo moves the text
            // back the other way.
            jr.Index = jrUndo.IndexAddtional.Copy();
            jr.IndexAddtional = jrUndo.Index.Copy();

            CharIndex ciDest = jrUndo.Index.Copy();
            // When the destination is at or after the end of the moved range, pasting first leaves
            // the range's indexes valid for the deletion. Example: range 2..5 moved to 8; paste at
            // 8, then delete 2..5, and the pasted text slides left.
            if (ciDest >= urMove.EndIndex)
            {//移到目标被删了：要先粘贴在做删除，再用选中范围重绘
                urChanged = PasteCharItemsSilent(ciDest, lsCiSource);
                _urInvalidateRange.Union(urChanged);
                if (_bParagraphsUnited)
                    rgnTmp.Union(_rtClip);
                if (_bParagraphHeightChanged)
                    rgnTmp.Union(_rtClip);
                // The last pasted CharItem is held as an object so its new index can be found with
                // GetCharItemIndex once the deletion has shifted it.
                CharItem ciEndOfRange = GetCharItem(urChanged.EndIndex);
                DeleteRange(_urSelectedRange);
                _urInvalidateRange.Union(urMove);
                if (_bParagraphsUnited)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    rgnTmp.Union(_rtClip);
                }
                // The repaint start is pulled back to the destination when that comes earlier.
                if (ciDest < _urInvalidateRange.StartIndex)
                    _urInvalidateRange.StartIndex = ciDest;
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                urChanged.StartIndex = jrUndo.Index;
                urChanged.EndIndex = GetCharItemIndex(ciEndOfRange);
                //Union后_urChanged就一样了
            }
            else
            {//Dest在urMove之前啊，直接做吧……
                // The destination lies before the range, and deleting text after it does not move
                // it, so the deletion is done first and the paste second.
                DeleteRange(_urSelectedRange);
                _urInvalidateRange.Union(urMove);
                // The deletion shortened the text, so an end index past the new last character is
                // clamped to it.
                if (_urInvalidateRange.EndIndex > GetLastCharIndex())
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                if (_bParagraphsUnited)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    rgnTmp.Union(_rtClip);
                }
                if (ciDest < _urInvalidateRange.StartIndex)
                {
                    _urInvalidateRange.StartIndex = ciDest.Copy();
                    rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
                }

                urChanged = PasteCharItemsSilent(ciDest, lsCiSource);
                if (_bParagraphsUnited)
                    rgnTmp.Union(_rtClip);
                if (_bParagraphHeightChanged)
                    rgnTmp.Union(_rtClip);

                _urInvalidateRange.Union(urChanged);
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }

            // The selection direction is kept. A forward recorded range takes urChanged as it is;
            // a backward one gets its start and end swapped. Example: recorded start 9 and end 4
            // produce start = urChanged.EndIndex and end = urChanged.StartIndex.
            if (_urSelectedRange.EndIndex > _urSelectedRange.StartIndex)
                _urSelectedRange = urChanged;
            else
            {
                _urSelectedRange.StartIndex = urChanged.EndIndex;
                _urSelectedRange.EndIndex = urChanged.StartIndex;
            }

            Invalidate(rgnTmp);
            HideCaret();

            //记录一下反向工作
            jr.Range = _urSelectedRange.Copy();
            _lsJobRecordRedo.Add(jr);
        }
        /// <summary>
        /// Undoes a font change by applying the saved per-character font indexes over the recorded
        /// range. Paragraphs inside the range are shifted by any height change as it goes, and
        /// later paragraphs are left to ParagraphHeightChanged.
        /// </summary>
        private void UndoSetFont(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgnTmp = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }

            _urSelectedRange = jrUndo.Range.Copy();
            UpdateRange urChanged = _urSelectedRange.Sorted();
            // -1 means no paragraph in the range has changed height yet; otherwise it holds the
            // first one that did.
            int nHeightChanged = -1;
            int nCurParaHeight = 0;
            int nHeightIncrements = 0;
            rgnTmp.Union(GetUpdateRangeRgn(urChanged));

            List<int> lsFontIndex = (List<int>)jrUndo.RangeData;
            List<int> lsFontIndexBackup = new List<int>();
            // SetFontIndex receives a separate list, so the list in jrUndo.RangeData, which is
            // reused as the redo Data, is not modified through it.
            lsFontIndexBackup.AddRange(lsFontIndex.ToArray());

            // Each paragraph's height delta is measured around SetFontIndex. The first changed
            // paragraph starts the running total, and every later one is shifted by the total so
            // far and then adds its own delta. Example: deltas 0, 6, -2, 3 give shifts of none,
            // none, 6 and 4, with a final total of 7.
            for (int i = urChanged.StartParagraphIndex; i <= urChanged.EndParagraphIndex; i++)
            {
                nCurParaHeight = _paragraphItems[i].Height;
                _paragraphItems[i].SetFontIndex(urChanged, lsFontIndexBackup);
                nCurParaHeight = _paragraphItems[i].Height - nCurParaHeight;
                if (nHeightChanged == -1)
                {
                    if (nCurParaHeight != 0)
                    {
                        nHeightChanged = i;
                        nHeightIncrements += nCurParaHeight;
                    }
                }
                else//Ok,set current paragraph y coordinary
                {
                    // The shift follows the flow direction: Y for horizontal text and the
                    // Escapement0/Escapement900 types, minus X for the Escapement2700 types, plus
                    // X otherwise.
                    if (!VerticalText)
                        _paragraphItems[i].Y += nHeightIncrements;
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= nHeightIncrements;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += nHeightIncrements;
                        }
                        else
                        {
                            _paragraphItems[i].X += nHeightIncrements;
                        }
                    }
                    nHeightIncrements += nCurParaHeight;
                }

            }
            rgnTmp.Union(GetUpdateRangeRgn(_urSelectedRange));
            _updatingMode = UpdatingMode.Range;
            _urInvalidateRange.Union(_urSelectedRange);
            // This is entered once any paragraph changed height, even if the changes net to zero.
            // It passes the end of the range and the net total.
            if (nHeightChanged != -1)//Poor,we must set all paragraphs
                ParagraphHeightChanged(urChanged.EndIndex, nHeightIncrements);
            // The flag is read after ParagraphHeightChanged; when set, the repaint runs to the
            // last character and covers all of _rtClip.
            if (_bParagraphHeightChanged)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgnTmp.Union(_rtClip);
            }
            HideCaret();
            Invalidate(rgnTmp);

            //记录一下反向工作
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.SetFont;
            jr.Range = jrUndo.Range.Copy();
            // Data and RangeData are swapped in the redo record, so the list just applied becomes
            // Data and the record's Data becomes the list the redo will apply.
            jr.Data = jrUndo.RangeData;
            jr.RangeData = jrUndo.Data;
            _lsJobRecordRedo.Add(jr);
        }
        /// <summary>
        /// Undoes a row-spacing change, either for one row (Index set) or over a range (Range set).
        /// It then re-lays out paragraphs from the current one and repaints through to the end of
        /// the text.
        /// </summary>
        private void UndoSetRowSpacing(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgnTmp = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
            }
            // Spacing moves every row after it, so the repaint range always ends at the last
            // character. When there was no selection, it keeps whatever start it already held.
            _urInvalidateRange.EndIndex = GetLastCharIndex();
            rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));

            // When neither Index nor Range is set, no spacing is changed, but paragraphs are still
            // realigned from _ciCurrent.
            if (jrUndo.Index != null)//Single set
            {
                _ciCurrent = jrUndo.Index.Copy();
                // Data must be a boxed Spacing for this row.
                _paragraphItems[_ciCurrent.ParagraphIndex].SetRowSpacing
                    (_ciCurrent.RowIndex, (Spacing)jrUndo.Data);
                ShowCaret(_ciCurrent);
            }
            else if (jrUndo.Range != null)//Multi set
            {
                _urSelectedRange = jrUndo.Range.Copy();
                HideCaret();
                _urInvalidateRange.Union(_urSelectedRange);
                _ciCurrent = _urSelectedRange.StartIndex.Copy();

                List<Spacing> lsSpacings = (List<Spacing>)jrUndo.RangeData;
                for (int i = _urSelectedRange.StartParagraphIndex; i <= _urSelectedRange.EndParagraphIndex; i++)
                    _paragraphItems[i].SetRowSpacing(_urSelectedRange, lsSpacings);
            }
            RealignParagraphs(_ciCurrent.ParagraphIndex);

            rgnTmp.Union(GetUpdateRangeRgn(_urInvalidateRange));
            Invalidate(rgnTmp);

            // The undo record itself is appended to the redo list unchanged, with no swapped data.
            _lsJobRecordRedo.Add(jrUndo);
        }
        #endregion

        #region ResUIInterface
        /// <summary>
        /// An unchanged factor, by exact float comparison, returns at once. The caret is
        /// repositioned only when focused and nothing is selected.
        /// </summary>
        public override void Zoom(float zoom)
        {
            if (zoom == _fZoom)
                return;
            _fZoom = zoom;
            if (_bFocused && _urSelectedRange.IsEmpty())
                ShowCaret(_ciCurrent);
        }

        /// <summary>
        /// Resets runtime state: zoom 1, the first font, a new caret manager with the current
        /// orientation, new empty ranges, and new undo and redo lists. _lsSNRange is created only
        /// if it is null, so existing entries survive.
        /// </summary>
        public override void OnReload()
        {
            _fZoom = 1.0f;
            _tfCurrentFont = GetFont(0);
            _cmCaret = new CaretManager(_pnlParent);
            _cmCaret.VerticalText = _bVerticalText;
            _cmCaret.VerticalType = _verticalType;
            _ciCurrent = new CharIndex();
            _ciCurrent.SubIndex = -1; //默认光标在Paragraph开始处
            try
            {
                // These cursors come from resources located through GetType(). On failure the
                // loads are retried once after a collection, and a second failure is swallowed,
                // leaving the cursor fields unchanged.
                _crsSelectRow = new Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                _crsDrag = new Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                _crsVertical = new Cursor(GetType(), "TextEditor.crsTextVertical.cur");
            }
            catch
            {
                GC.Collect();
                try
                {
                    _crsSelectRow = new Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                    _crsDrag = new Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                    _crsVertical = new Cursor(GetType(), "TextEditor.crsTextVertical.cur");
                }
                catch
                {
                }
            }
            _fcMain = new FontCharacter("黑体", 10);
            _rtClip = new Rectangle();
            _updatingMode = UpdatingMode.Normal;
            _urInvalidateRange = new UpdateRange();
            _urSelectedRange = new UpdateRange();
            _ciDestIndex = new CharIndex();
            _lsJobRecordUndo = new List<JobRecord>();
            _lsJobRecordRedo = new List<JobRecord>();

            if (_lsSNRange == null)
            {
                _lsSNRange = new List<UpdateRange>();
            }
        }
        #endregion

        #region ResImageInterface
        /// <summary>
        /// Returns Width by Height anchored at _ptTopLeft. The two Escapement2700 types shift it
        /// left by Width, and vertical types other than Escapement0_Orientation0 and Escapement900
        /// shift it up by Height. Example: (200,100), 50x300, Escapement2700 gives
        /// (150,100,50,300).
        /// </summary>
        public override Rectangle GetBound()
        {
            // Takes the same lock as RealignAllText, so bounds are not read during a re-layout on
            // another thread.
            lock (this)
            {
                Rectangle rtDrawingBounds = new Rectangle(_ptTopLeft, new Size(Width, Height));
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        rtDrawingBounds.X -= rtDrawingBounds.Width;
                    }
                    else if (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                    {
                        rtDrawingBounds.Y -= rtDrawingBounds.Height;
                    }
                }
                return rtDrawingBounds;
            }
        }
        /// <summary>
        /// Widens the box along the text direction to the ABC extent, |A| + B + |C|, and starts it
        /// A earlier when A is negative. Example: X=10, A=-3, B=100, C=2 gives X=7 and a width of
        /// 105.
        /// </summary>
        public Rectangle GetExtentBound()
        {
            lock (this)
            {
                ABC abcWidth = ABCWidth;
                if (!VerticalText)
                {
                    return new Rectangle(_ptTopLeft.X + Math.Min(0, abcWidth.abcA), _ptTopLeft.Y,
                        (int)(Math.Abs(abcWidth.abcA) + abcWidth.abcB + Math.Abs(abcWidth.abcC)), Height);
                }
                else
                {
                    // Vertical types measure the extent along Y instead. The Escapement2700 types
                    // then shift left by Width, and the last branch shifts up by the extent
                    // height.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        Rectangle vBarResult = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y + Math.Min(0, abcWidth.abcA),
                            Width, (int)(Math.Abs(abcWidth.abcA) + abcWidth.abcB + Math.Abs(abcWidth.abcC)));
                        vBarResult.X -= vBarResult.Width;
                        return vBarResult;
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        return new Rectangle(_ptTopLeft.X + Math.Min(0, abcWidth.abcA), _ptTopLeft.Y,
                            (int)(Math.Abs(abcWidth.abcA) + abcWidth.abcB + Math.Abs(abcWidth.abcC)), Height);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // Escapement900 applies only the A offset and keeps the plain Width and
                        // Height.
                        return new Rectangle(_ptTopLeft.X + Math.Min(0, abcWidth.abcA), _ptTopLeft.Y,
                               Width, Height);
                    }
                    else
                    {
                        Rectangle vBarResult = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y + Math.Min(0, abcWidth.abcA),
                            Width, (int)(Math.Abs(abcWidth.abcA) + abcWidth.abcB + Math.Abs(abcWidth.abcC)));
                        vBarResult.Y -= vBarResult.Height;
                        return vBarResult;
                    }
                }
            }
        }
        public override Region GetRgn()
        {
            Rectangle rtExtentBound = GetExtentBound();
            // A selected box grows by 8 on every side. The handles are 8x8 squares centred 4
            // outside each corner, so they reach exactly 8 out and stay inside the region.
            if (_bSelected)
                rtExtentBound.Inflate(8, 8);
            return new Region(rtExtentBound);
        }
        /// <summary>
        /// Same rectangle as GetRgn, tested directly without building a Region.
        /// </summary>
        public override bool PtInRgn(Point point)
        {
            Rectangle rtExtentBound = GetExtentBound();
            if (_bSelected)
                rtExtentBound.Inflate(8, 8);
            return rtExtentBound.Contains(point);
        }
        /// <summary>
        /// Returns -1 outside, 1 to 4 for the top-left, top-right, bottom-right and bottom-left
        /// handles when selected, and 0 for the body. Example: bounds (10,10,100,50) give handle 1
        /// the square (2,2,8,8).
        /// </summary>
        public override int  HitTest(Point point)
        {
            Region rgnTmp = GetRgn();
            if (!PointInRgn(rgnTmp, point))
                return -1;

            // hit test for resize handles
            if (IsSelected)
            {
                // Handles are computed from the unzoomed extent; the same corner numbering is used
                // by DrawSizing and EndSize.
                RectangleF rtFBounds = GetExtentBound();
                SizeF szFSize = rtFBounds.Size;
                PointF ptFHandle = rtFBounds.Location;
                float fTmp = 1.0f;
                RectangleF rtFHandle = RectangleF.Empty;

                ptFHandle = rtFBounds.Location;
                ptFHandle.X -= fTmp * 4;
                ptFHandle.Y -= fTmp * 4;
                // A zero-size rectangle inflated by 4 becomes an 8x8 square centred on the handle
                // point.
                rtFHandle = new RectangleF(ptFHandle, new SizeF(0.0f, 0.0f));
                rtFHandle.Inflate(fTmp * 4, fTmp * 4);
                if (rtFHandle.Contains(point))
                    return 1;

                ptFHandle = rtFBounds.Location;
                ptFHandle.X += szFSize.Width + fTmp * 4;
                ptFHandle.Y -= fTmp * 4;
                rtFHandle = new RectangleF(ptFHandle, new SizeF(0.0f, 0.0f));
                rtFHandle.Inflate(fTmp * 4, fTmp * 4);
                if (rtFHandle.Contains(point))
                    return 2;

                ptFHandle = rtFBounds.Location;
                ptFHandle.X -= fTmp * 4;
                ptFHandle.Y += szFSize.Height + fTmp * 4;
                rtFHandle = new RectangleF(ptFHandle, new SizeF(0.0f, 0.0f));
                rtFHandle.Inflate(fTmp * 4, fTmp * 4);
                if (rtFHandle.Contains(point))
                    return 4;

                ptFHandle = rtFBounds.Location;
                ptFHandle.X += szFSize.Width + fTmp * 4;
                ptFHandle.Y += szFSize.Height + fTmp * 4;
                rtFHandle = new RectangleF(ptFHandle, new SizeF(0.0f, 0.0f));
                rtFHandle.Inflate(fTmp * 4, fTmp * 4);
                if (rtFHandle.Contains(point))
                    return 3;
            }

            // hittest for body
            if (PointInRgn(rgnTmp, point))
                return 0;

            return -1;
        }
        /// <summary>
        /// Draws the outline the box would have during a drag. Hit codes 1 to 4 move the two edges
        /// at that corner and 5 to 8 move the top, right, bottom or left edge by (cx, cy). Example:
        /// code 3 with cx=10 and cy=-5 moves the right edge by 10 and the bottom edge by -5.
        /// </summary>
        public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest)
        {
            RectangleF rtFBounds = GetExtentBound();
            // The offset is added before scaling, so ptTopLeft is multiplied by _fZoom along with
            // the bounds.
            rtFBounds.Offset(ptTopLeft.X, ptTopLeft.Y);
            PointF[] nodes = new PointF[4];
            nodes[0].X = rtFBounds.Left;
            nodes[0].Y = rtFBounds.Top;
            nodes[1].X = rtFBounds.Right;
            nodes[1].Y = rtFBounds.Top;
            nodes[2].X = rtFBounds.Right;
            nodes[2].Y = rtFBounds.Bottom;
            nodes[3].X = rtFBounds.Left;
            nodes[3].Y = rtFBounds.Bottom;
            if (nHitTest == 1)
            {
                nodes[0].X = rtFBounds.Left + cx;
                nodes[0].Y = rtFBounds.Top + cy;
                nodes[1].Y = rtFBounds.Top + cy;
                nodes[3].X = rtFBounds.Left + cx;
            }
            else if (nHitTest == 2)
            {
                nodes[0].Y = rtFBounds.Top + cy;
                nodes[1].X = rtFBounds.Right + cx;
                nodes[1].Y = rtFBounds.Top + cy;
                nodes[2].X = rtFBounds.Right + cx;
            }
            else if (nHitTest == 3)
            {
                nodes[1].X = rtFBounds.Right + cx;
                nodes[2].X = rtFBounds.Right + cx;
                nodes[2].Y = rtFBounds.Bottom + cy;
                nodes[3].Y = rtFBounds.Bottom + cy;
            }
            else if (nHitTest == 4)
            {
                nodes[0].X = rtFBounds.Left + cx;
                nodes[3].X = rtFBounds.Left + cx;
                nodes[3].Y = rtFBounds.Bottom + cy;
                nodes[2].Y = rtFBounds.Bottom + cy;
            }
            else if (nHitTest == 5)
            {
                nodes[0].Y = rtFBounds.Top + cy;
                nodes[1].Y = rtFBounds.Top + cy;
            }
            else if (nHitTest == 6)
            {
                nodes[1].X = rtFBounds.Right + cx;
                nodes[2].X = rtFBounds.Right + cx;
            }
            else if (nHitTest == 7)
            {
                nodes[2].Y = rtFBounds.Bottom + cy;
                nodes[3].Y = rtFBounds.Bottom + cy;
            }
            else if (nHitTest == 8)
            {
                nodes[0].X = rtFBounds.Left + cx;
                nodes[3].X = rtFBounds.Left + cx;
            }

            // draw xored rectangle
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].X *= _fZoom;
                nodes[i].Y *= _fZoom;
            }
            IntPtr dc = g.GetHdc();
            IntPtr hPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hOldPen = (IntPtr)0;
            // R2_NOTXORPEN makes a second identical drawing restore the pixels underneath, so an
            // outline can be erased by drawing it again.
            int nOldROP = WndAPI.SetROP2(dc, (int)WndAPI.R2_XORPEN.R2_NOTXORPEN);
            int nOldBkMode = WndAPI.SetBkMode(dc, (int)BkMode.Transparent);
            hOldPen = WndAPI.SelectObject(dc, hPen);
            WndAPI.MoveToEx(dc, (int)nodes[0].X, (int)nodes[0].Y, 0);
            WndAPI.LineTo(dc, (int)nodes[1].X, (int)nodes[1].Y);
            WndAPI.MoveToEx(dc, (int)nodes[1].X, (int)nodes[1].Y, 0);
            WndAPI.LineTo(dc, (int)nodes[2].X, (int)nodes[2].Y);
            WndAPI.MoveToEx(dc, (int)nodes[2].X, (int)nodes[2].Y, 0);
            WndAPI.LineTo(dc, (int)nodes[3].X, (int)nodes[3].Y);
            WndAPI.MoveToEx(dc, (int)nodes[3].X, (int)nodes[3].Y, 0);
            WndAPI.LineTo(dc, (int)nodes[0].X, (int)nodes[0].Y);
            if (_bFirstMove) //很诡异，手都只动了一下，两个缺口怎么出来呢？所以第一次的时候多画一次
            {
                WndAPI.MoveToEx(dc, (int)nodes[0].X, (int)nodes[0].Y, 0);
                WndAPI.LineTo(dc, (int)nodes[1].X, (int)nodes[1].Y);
                WndAPI.MoveToEx(dc, (int)nodes[1].X, (int)nodes[1].Y, 0);
                WndAPI.LineTo(dc, (int)nodes[2].X, (int)nodes[2].Y);
                WndAPI.MoveToEx(dc, (int)nodes[2].X, (int)nodes[2].Y, 0);
                WndAPI.LineTo(dc, (int)nodes[3].X, (int)nodes[3].Y);
                WndAPI.MoveToEx(dc, (int)nodes[3].X, (int)nodes[3].Y, 0);
                WndAPI.LineTo(dc, (int)nodes[0].X, (int)nodes[0].Y);
                // _bFirstMove is set again by EndSize, so the double pass happens once per drag.
                _bFirstMove = false;
            }
            // Every GDI state change is undone before the HDC is released, and the pen is deleted
            // only after it has been deselected.
            WndAPI.SetROP2(dc, nOldROP);
            WndAPI.SetBkMode(dc, nOldBkMode);
            WndAPI.SelectObject(dc, hOldPen);
            g.ReleaseHdc(dc);
            WndAPI.DeleteObject(hPen);
            GC.Collect();
        }
        /// <summary>
        /// Applies the drag to _ptTopLeft and the extent size, flipping the box when an edge is
        /// dragged past the opposite one. Example: width 100 from handle 1 with cx=30 gives X+30
        /// and width 70; with cx=130 it gives X+100 and width 30. Other hit codes leave the size
        /// unchanged.
        /// </summary>
        public override void EndSize(int cx, int cy, int nHitTest, Keys key)
        {
            Size szTotal = GetExtentBound().Size;
            if (nHitTest == 1)
            {
                if (cx <= szTotal.Width) //arbtrary boundary
                {
                    _ptTopLeft.X += cx;
                    szTotal.Width -= cx;
                }
                else
                {
                    _ptTopLeft.X += szTotal.Width;
                    szTotal.Width = cx - szTotal.Width;
                }
                if (cy <= szTotal.Height)
                {
                    _ptTopLeft.Y += cy;
                    szTotal.Height -= cy;
                }
                else
                {
                    _ptTopLeft.Y += szTotal.Height;
                    szTotal.Height = cy - szTotal.Height;
                }
            }
            else if (nHitTest == 2)
            {
                // For a right-side handle, dragging further left than the width flips the box.
                // Example: width 100 and cx=-130 give X-30 and width 30.
                if (cx >= -szTotal.Width)
                {
                    szTotal.Width += cx;
                }
                else
                {
                    _ptTopLeft.X += cx + szTotal.Width;
                    szTotal.Width = Math.Abs(cx + szTotal.Width);
                }
                if (cy <= szTotal.Height)
                {
                    _ptTopLeft.Y += cy;
                    szTotal.Height -= cy;
                }
                else
                {
                    _ptTopLeft.Y += szTotal.Height;
                    szTotal.Height = cy - szTotal.Height;
                }
            }
            else if (nHitTest == 3)
            {
                if (cx >= -szTotal.Width)
                {
                    szTotal.Width += cx;
                }
                else
                {
                    _ptTopLeft.X += cx + szTotal.Width;
                    szTotal.Width = Math.Abs(cx + szTotal.Width);
                }
                if (cy >= -szTotal.Height)
                {
                    szTotal.Height += cy;
                }
                else
                {
                    _ptTopLeft.Y += cy + szTotal.Height;
                    szTotal.Height = Math.Abs(cy + szTotal.Height);
                }
            }
            else if (nHitTest == 4)
            {
                if (cx <= szTotal.Width) //arbtrary boundary
                {
                    _ptTopLeft.X += cx;
                    szTotal.Width -= cx;
                }
                else
                {
                    _ptTopLeft.X += szTotal.Width;
                    szTotal.Width = cx - szTotal.Width;
                }
                if (cy >= -szTotal.Height)
                {
                    szTotal.Height += cy;
                }
                else
                {
                    _ptTopLeft.Y += cy + szTotal.Height;
                    szTotal.Height = Math.Abs(cy + szTotal.Height);
                }
            }
            //More Detail for sizing
            float fRatio =(float)szTotal.Width / (float)GetExtentBound().Width;
            for (int i = 0; i < _fontSet.Count; i++)
                _fontSet[i].FontSize = Math.Max(5, (float)Math.Round(_fontSet[i].FontSize * fRatio, 1));

            // Re-layout also clears the undo and redo histories, so a resize cannot be undone.
            RealignAllText();
            _bFirstMove = true;
        }
        #endregion

        #region 函数：RealignAllText
        //Desciption : 重新设置全部的文本，只调用在以下几个方面：快捷菜单的ZoomIn和ZoomOut、放大缩小拖动控制点后、属性对话框改变字体、HBoard改变字体、文档属性发生改变
        private void RealignAllText()
        {
            // Every paragraph re-lays out its own text before RealignParagraphs repositions the
            // paragraphs relative to one another.
            lock (this)
            {
                foreach (ParagraphItem item in _paragraphItems)
                    item.RealignAllText();
                RealignParagraphs();

                //清除撤销重做历史并更新状态
                _lsJobRecordRedo.Clear();
                _lsJobRecordUndo.Clear();
                // The callback is optional and is called with (0, 0) only when set.
                if (_undoRedoCallBack != null)
                    _undoRedoCallBack(0, 0);
            }
        }
        #endregion
    }
}
