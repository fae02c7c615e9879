/*
 * Reverses recorded text edits and answers geometry queries for a text graphic. Each Undo method
 * reads a JobRecord's Index, IndexAddtional, Range, RangeData and Data. It restores the caret,
 * selection and paragraph list, gathers the screen areas that change into one Region, invalidates
 * it in range-updating mode, and appends a matching record to _lsJobRecordRedo. The methods share
 * _ciCurrent, _urSelectedRange, _urInvalidateRange and the _bParagraphsUnited and
 * _bParagraphHeightChanged flags, which are checked right after PasteCharItemsSilent or
 * DeleteRange. The bound, region and hit-test methods derive the on-screen rectangle from
 * _ptTopLeft, the text size, ABC glyph widths and the vertical text type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SPData;
using TP80E_Editor;
using PrintSetup;


namespace MyGraphics
{
    public partial class GText : GBase
    {
        #region Undo & Redo Operations

        /// <summary>
        /// Undoes a paragraph merge by splitting again at the saved index. At a paragraph end an
        /// empty paragraph is inserted; otherwise Split moves the tail into a new paragraph. Either
        /// way the new paragraph sits one paragraph height past the current one along the flow
        /// direction, following paragraphs are realigned, and the caret moves to the new
        /// paragraph's start. A UnionParagraphs record holding that caret goes to the redo list.
        /// </summary>
        private void UndoUnionParagraphs(JobRecord jrUndo)
        {
            _ciCurrent = jrUndo.Index.Copy(); 
            // The region starts empty and collects every area that needs repainting, so that a
            // single Invalidate call covers them all at the end.
            Region rgn = new Region(Rectangle.Empty);
            // The restored state has a caret and no selection, so any current highlight is added
            // to the repaint area and then cleared.
            if (!_urSelectedRange.IsEmpty())
            {
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                _urSelectedRange.Clear();
            }
            ParagraphItem paragraphCurrent = _paragraphItems[_ciCurrent.ParagraphIndex];
            ParagraphItem paragraphNext = null;
            // When the caret is at the end of a row in the last paragraph, no text follows that
            // could move. Otherwise, everything from the caret to the last character is marked for
            // repaint.
            if (_ciCurrent.ParagraphIndex != _paragraphItems.Count -1 || !IsEndOfRow(_ciCurrent))
            {                
                _urInvalidateRange.StartIndex = _ciCurrent;
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            if (IsEndOfParagraph(_ciCurrent)) //  当前段落为空白段落,需重新定位新段落的位置
            {
                // In horizontal text the next paragraph goes directly below: a paragraph at
                // (10,20) with Height 30 puts the new one at (10,50). In vertical text, the two
                // 2700 escapements step left by Height, 0/0 and 900/2700 step down by Height, and
                // every other type steps right.
                if (!VerticalText)
                {
                    paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height));
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X - paragraphCurrent.Height, paragraphCurrent.Y));
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height));
                    }
                    else
                    {
                        paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X + paragraphCurrent.Height, paragraphCurrent.Y));
                    }
                }

                // Inserting at ParagraphIndex + 1 places the new paragraph directly after the
                // current one, raising the indices of all later paragraphs by one.
                _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paragraphNext);
            }
            else
            {
                // Split cuts the current paragraph at the caret and returns the cut-off remainder,
                // which is then positioned with the same direction rules as the empty-paragraph
                // case.
                paragraphNext = paragraphCurrent.Split(_ciCurrent);
              
                if (!VerticalText)
                {
                    paragraphNext.Location = new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        paragraphNext.Location = new Point(paragraphCurrent.X - paragraphCurrent.Height, paragraphCurrent.Y);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        paragraphNext.Location = new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height);
                    }
                    else
                    {
                        paragraphNext.Location = new Point(paragraphCurrent.X + paragraphCurrent.Height, paragraphCurrent.Y);
                    }                   
                }
            
                _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paragraphNext);
            }
            // Realignment starts at the inserted paragraph, because only it and the paragraphs
            // after it have moved.
            RealignParagraphs(_ciCurrent.ParagraphIndex + 1);
            // The caret moves to the first row of the new paragraph, with SubIndex -1, the same
            // value a fresh caret is given in OnReload.
            _ciCurrent.ParagraphIndex += 1;
            _ciCurrent.RowIndex = 0;
            _ciCurrent.SubIndex = -1;
            SetCaret(_ciCurrent);
            // The test is repeated with the caret now in the new paragraph. The range end is
            // recomputed because the split changed the paragraph layout, while the start keeps the
            // position set before the split.
            if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
            {                
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                _updatingMode = UpdatingMode.Range;
                Invalidate(rgn);
            }
            // Redo of this undo merges the paragraphs again, so the record carries the caret
            // position after the split.
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.UnionParagraphs;
            jr.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jr);
        }

        /// <summary>
        /// Restores characters removed by a range delete. The CharItem list saved in RangeData is
        /// pasted back at the saved index through the non-recording paste, the restored span
        /// becomes the selection with the caret hidden, and UpdateSN is called with true for that
        /// span. A DeleteRange record with the same range is queued for redo.
        /// </summary>
        private void UndoDeleteRange(JobRecord jrUndo)
        {
            // The repaint area starts from the object's whole region, which is the extent bound,
            // enlarged when the object is selected.
            Region rgn = GetRgn();
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear(); 
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            // When Data is non-null it is cast to int; the value 2 removes the paragraph at
            // position 1 before the characters are pasted back.
            if (jrUndo.Data != null && (int)jrUndo.Data == 2)
            {
                _paragraphItems.RemoveAt(1);
            }           
             _updatingMode = UpdatingMode.Range;
            _ciCurrent = jrUndo.Index.Copy();
            // The restored span is selected before pasting, so it covers the reinserted
            // characters.
            _urSelectedRange = jrUndo.Range.Copy();
            PasteCharItemsSilent(_ciCurrent, (List<CharItem>) jrUndo.RangeData);
            _urInvalidateRange.Union(_urSelectedRange);
            rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
            // If the paste merged paragraphs or changed a paragraph's height, text outside the
            // pasted span may move, so the clip rectangle _rtClip is repainted as well.
            if (_bParagraphsUnited)
            {
                rgn.Union(_rtClip);
            }
            if (_bParagraphHeightChanged)
            {
                rgn.Union(_rtClip);
            }
             Invalidate(rgn);
            HideCaret();
            UpdateSN(_urSelectedRange, true);
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.DeleteRange;
            jr.Range = jrUndo.Range.Copy();
            _lsJobRecordRedo.Add(jr);
        }// end UndoDeleteRange

        /// <summary>
        /// Undoes a paragraph split. UnionParagraphs joins the two paragraphs starting at the saved
        /// paragraph index. If the split replaced a selection (Range is set), the saved characters
        /// are pasted back and selected with the caret hidden; otherwise only the caret is placed.
        /// The redo record carries either the range or the index, matching the two cases.
        /// </summary>
        private void UndoSplitParagraph(JobRecord jrUndo)
        {
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            else
            {
                // With no prior selection, the repaint starts at the split point stored in the
                // record.
                _urInvalidateRange.StartIndex = jrUndo.Index;
            }
            UnionParagraphs(jrUndo.Index.ParagraphIndex, 2);
            // After merging, all text that followed the split shifts, so the clip rectangle is
            // repainted.
            rgn.Union(_rtClip);

            // The merge moves every later character, so the invalidate range is stretched to the
            // last character.
            _urInvalidateRange.EndIndex = GetLastCharIndex();
            _updatingMode = UpdatingMode.Range;
            _ciCurrent = jrUndo.Index.Copy();
            if (jrUndo.Range != null)
            {
                _urSelectedRange = jrUndo.Range.Copy();
                PasteCharItemsSilent(_ciCurrent, (List<CharItem>) jrUndo.RangeData);
                _urInvalidateRange.Union(_urSelectedRange);
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                if (_bParagraphsUnited)
                {
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    rgn.Union(_rtClip);
                }
                HideCaret();
            }
            else
            {
                SetCaret(_ciCurrent);
            }
            Invalidate(rgn);
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.SplitParagraph;
            if (jrUndo.Range != null)
            {
                jr.Range = jrUndo.Range.Copy();
            }
            else
            {
                jr.Index = jrUndo.Index.Copy();
            }
            _lsJobRecordRedo.Add(jr);
        }// end UndoSplitParagraph

        /// <summary>
        /// Restores text removed by a cut. It follows the same steps as UndoDeleteRange, except
        /// that the repaint region starts empty and the redo record is of type Cut.
        /// </summary>
        private void UndoCut(JobRecord jrUndo)
        {
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear(); 
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            // As in UndoDeleteRange, a Data value of 2 removes the paragraph at position 1 before
            // the saved characters are pasted back.
            if( jrUndo.Data != null && (int)jrUndo.Data == 2)
            {
                _paragraphItems.RemoveAt(1);
            }
            
            _updatingMode = UpdatingMode.Range;
            _ciCurrent = jrUndo.Index.Copy();
            _urSelectedRange = jrUndo.Range.Copy();
            PasteCharItemsSilent(_ciCurrent, (List<CharItem>) jrUndo.RangeData);
            _urInvalidateRange.Union(_urSelectedRange);
            rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
            if (_bParagraphsUnited)
            {
                rgn.Union(_rtClip);
            }
            if (_bParagraphHeightChanged)
            {
                rgn.Union(_rtClip);
            }
            Invalidate(rgn);
            HideCaret();
            UpdateSN(_urSelectedRange, true);
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Cut;
            jr.Range = jrUndo.Range.Copy();
            _lsJobRecordRedo.Add(jr);
        }// end UndoCut

        /// <summary>
        /// Undoes a paste. The pasted text runs from Index to IndexAddtional, or to the last
        /// character when the two compare equal. That text is captured, deleted and its SN state
        /// updated with false. If the paste had replaced a selection, the replaced characters in
        /// RangeData are pasted back and reselected. The redo record keeps the removed characters
        /// in Data and the caret in Index.
        /// </summary>
        private void UndoPaste(JobRecord jrUndo)
        {
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Paste;
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            if( jrUndo.Data != null && (int)jrUndo.Data == 2)
            {
                _paragraphItems.RemoveAt(1);
            }
            _updatingMode = UpdatingMode.Range;

            _urSelectedRange.StartIndex = jrUndo.Index.Copy();
            // Equal indices mean no distinct end was recorded, so everything from the paste start
            // to the end of the text is treated as pasted.
            if (jrUndo.Index == jrUndo.IndexAddtional)
            {                
                _urSelectedRange.EndIndex = GetLastCharIndex();
            }
            else
            {
                _urSelectedRange.EndIndex = jrUndo.IndexAddtional;
            }
            // The characters are read before DeleteRange removes them, so that the redo record can
            // paste them again.
            jr.Data = GetSelectedCharItems(_urSelectedRange);
            rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
            DeleteRange(_urSelectedRange);
            // UpdateSN gets false after removing characters and true after restoring them, as in
            // the other undo methods.
            UpdateSN(_urSelectedRange, false);
            _urInvalidateRange.Union(_urSelectedRange);
            // The caret returns to where the paste began, which is also where any replaced text is
            // put back.
            _ciCurrent = _urSelectedRange.StartIndex.Copy();
            _urSelectedRange.Clear();
            // A merge or height change from the deletion moves the text after it, so the
            // invalidate range is extended to the last character.
            if (_bParagraphsUnited)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(_rtClip);
            }
            if (_bParagraphHeightChanged)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();                
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                rgn.Union(_rtClip);
            }
            // A non-null Range means the paste overwrote a selection whose characters were saved
            // in RangeData.
            if (jrUndo.Range != null)
            {
                jr.Range = jrUndo.Range.Copy();
                _urSelectedRange = jrUndo.Range.Copy();
                PasteCharItemsSilent(_ciCurrent, (List<CharItem>) jrUndo.RangeData);
                _urInvalidateRange.Union(_urSelectedRange);
                rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
                if (_bParagraphsUnited)
                {
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    rgn.Union(_rtClip);
                }
                HideCaret();
                UpdateSN(_urSelectedRange, true);
            }
            else
            {
                SetCaret(_ciCurrent);
            }
            Invalidate(rgn);
            // The caret is copied after any restore, so redo pastes the removed text again at the
            // same start point.
            jr.Index = _ciCurrent.Copy();

            _lsJobRecordRedo.Add(jr);
        }// end UndoPaste

        /// <summary>
        /// Undoes a single delete. If Data holds a CharItem, that one character is reinserted at
        /// the saved index. Otherwise the deleted item was a paragraph break, and it is rebuilt by
        /// splitting at the index with the same placement rules as UndoUnionParagraphs. In that
        /// case the caret stays at the split point instead of moving into the new paragraph.
        /// </summary>
        private void UndoDelete(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear(); 
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            _ciCurrent = jrUndo.Index.Copy();
            // SN bookkeeping for the index is updated before anything is reinserted there.
            UpdateSN(_ciCurrent, true, true);
            if (jrUndo.Data != null)
            {
                List<CharItem> list = new List<CharItem>();
                list.Add((CharItem) jrUndo.Data);
                // PasteCharItemsSilent returns the span it filled, and the repaint covers just
                // that span plus any cleared selection.
                UpdateRange urTemp = PasteCharItemsSilent(_ciCurrent, list);
                rgn.Union(GetUpdateRangeRgn(urTemp));
                Invalidate(rgn);
                SetCaret(_ciCurrent);
            }
            else
            {
                ParagraphItem paragraphCurrent =_paragraphItems[_ciCurrent.ParagraphIndex];
                ParagraphItem paragraphNext = null;              
                // Text after the caret is repainted unless the caret is at a row end in the last
                // paragraph, where nothing follows.
                if (_ciCurrent.ParagraphIndex != _paragraphItems.Count -1 || !IsEndOfRow(_ciCurrent))
                {                
                    _urInvalidateRange.StartIndex = _ciCurrent;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                }
                if (IsEndOfParagraph(_ciCurrent))
                {
                    if (!VerticalText)
                    {
                        paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height));
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X - paragraphCurrent.Height, paragraphCurrent.Y));
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height));
                        }
                        else
                        {
                            paragraphNext = new ParagraphItem(this, new Point(paragraphCurrent.X + paragraphCurrent.Height, paragraphCurrent.Y));
                        }                   
                    }
                    _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paragraphNext);
                }
                else
                {
                    // Split returns the part of the paragraph after the caret as a new paragraph,
                    // which is then positioned along the flow direction.
                    paragraphNext = paragraphCurrent.Split(_ciCurrent);  
                    if (!VerticalText)
                    {
                        paragraphNext.Location = new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height);
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            paragraphNext.Location = new Point(paragraphCurrent.X - paragraphCurrent.Height, paragraphCurrent.Y);
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            paragraphNext.Location = new Point(paragraphCurrent.X, paragraphCurrent.Y + paragraphCurrent.Height);
                        }
                        else
                        {
                            paragraphNext.Location = new Point(paragraphCurrent.X + paragraphCurrent.Height, paragraphCurrent.Y);
                        }                   
                    }
                    _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, paragraphNext);                   
                }
                RealignParagraphs(_ciCurrent.ParagraphIndex + 1);
                // Unlike UndoUnionParagraphs, the caret is not advanced, so it stays at the end of
                // the first half.
                SetCaret(_ciCurrent);
                if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
                {                    
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    Invalidate(rgn);
                }
            }
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Delete;
            jr.Index = _ciCurrent.Copy();
            _lsJobRecordRedo.Add(jr);
        }// end UndoDelete

        /// <summary>
        /// Moves text back to where it was before a drag-move. Range is the text's current place,
        /// Index its original place, and RangeData its characters. Inserting or deleting shifts
        /// only the positions after the edit point. So when the original place lies at or after the
        /// current text, the text is pasted there first and then deleted; otherwise it is deleted
        /// first and then pasted. The redo record swaps Index and IndexAddtional.
        /// </summary>
        private void UndoMove(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Sorted();
                _urSelectedRange.Clear();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
            _urSelectedRange = jrUndo.Range.Copy();
            // A sorted copy gives a start-before-end view for comparisons, while _urSelectedRange
            // keeps the original direction, which is used later to orient the new selection.
            UpdateRange updateRange = jrUndo.Range.Sorted();
            List<CharItem> list = (List<CharItem>) jrUndo.RangeData;
            rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
            UpdateRange urTemp = null;
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.Move;
            jr.RangeData = list;
            jr.Index = jrUndo.IndexAddtional.Copy();
            jr.IndexAddtional = jrUndo.Index.Copy();
            CharIndex ci = jrUndo.Index.Copy();
            // Example: text now at paragraph 0 chars 2–5 with original index in paragraph 1.
            // Pasting into paragraph 1 first leaves chars 2–5 in place for the delete that
            // follows.
            if (ci >= updateRange.EndIndex)
            {
                urTemp = PasteCharItemsSilent(ci, list);
                _urInvalidateRange.Union(urTemp);
                if (_bParagraphsUnited)
                {
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    rgn.Union(_rtClip);
                }
                // The last pasted CharItem object is kept so its new position can be found with
                // GetCharItemIndex after DeleteRange shifts the indices.
                CharItem lastCi = GetCharItem(urTemp.EndIndex);
                DeleteRange(_urSelectedRange);
                _urInvalidateRange.Union(updateRange);
                if (_bParagraphsUnited)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    rgn.Union(_rtClip);
                }
                // The repaint start is pulled back to the paste point if that point comes before
                // the range already marked.
                if (ci < _urInvalidateRange.StartIndex)
                {
                    _urInvalidateRange.StartIndex = ci;
                }
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                // The returned span is rebuilt to cover the restored text, with its end found
                // again from the remembered last character.
                urTemp.StartIndex = jrUndo.Index;
                urTemp.EndIndex = GetCharItemIndex(lastCi);
            }
            else
            {
                DeleteRange( _urSelectedRange);
                _urInvalidateRange.Union(updateRange);
                // Deleting shortens the text, so an end beyond the new last character is clamped
                // to it before the region is computed.
                if(_urInvalidateRange.EndIndex>GetLastCharIndex())
                {
                    _urInvalidateRange.EndIndex =GetLastCharIndex();
                }
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                if (_bParagraphsUnited)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    rgn.Union(_rtClip);
                }
                
                if (ci < _urInvalidateRange.StartIndex)
                {
                    _urInvalidateRange.StartIndex = ci.Copy();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                }
                // The deletion happened after the paste point, so ci is still valid for the paste.
                urTemp = PasteCharItemsSilent(ci, list);
                if (_bParagraphsUnited)
                {
                    rgn.Union(_rtClip);
                }
                if (_bParagraphHeightChanged)
                {
                    rgn.Union(_rtClip);
                }
                _urInvalidateRange.Union(urTemp);
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            }
          
            // The new selection keeps the old direction. A forward selection uses the pasted span
            // as is. A backward one, such as Start (0,5) and End (0,2), is rebuilt with Start at
            // the span's end and End at its start.
            if (_urSelectedRange.EndIndex > _urSelectedRange.StartIndex)
            {
                _urSelectedRange = urTemp;
            }
            else
            {
                _urSelectedRange.StartIndex = urTemp.EndIndex;
                _urSelectedRange.EndIndex = urTemp.StartIndex;
            }
            Invalidate(rgn);
            HideCaret();
            jr.Range = _urSelectedRange.Copy();
            _lsJobRecordRedo.Add(jr);
        }// end UndoMove

        /// <summary>
        /// Restores previous fonts over a range. RangeData holds font indices, which SetFontIndex
        /// applies paragraph by paragraph. If a paragraph's height changes, later paragraphs inside
        /// the range are offset by the running height change, and ParagraphHeightChanged shifts
        /// what follows the range. The redo record swaps Data and RangeData.
        /// </summary>
        private void UndoSetFont(JobRecord jrUndo)
        { 
            _updatingMode = UpdatingMode.Range;
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
                rgn.Union(GetUpdateRangeRgn( _urInvalidateRange));
            }
            _urSelectedRange =jrUndo.Range.Copy();
            UpdateRange updateRange = _urSelectedRange.Sorted();
            int iStartPIndex = -1;
            int iParaHeightOld = 0;
            int iShift = 0;
            rgn.Union(GetUpdateRangeRgn(updateRange));
            List<int> list = (List<int>) jrUndo.RangeData;
            List<int> list3 = new List<int>();
            // SetFontIndex receives a separate list, so the record's own list stays as it was when
            // it is reused for the redo record.
            list3.AddRange(list.ToArray());
            for (int i = updateRange.StartParagraphIndex; i <= updateRange.EndParagraphIndex; i++)
            {
                // The variable first holds the old height and then the difference: a paragraph
                // growing from 40 to 52 yields 12.
                iParaHeightOld = _paragraphItems[i].Height;
                _paragraphItems[i].SetFontIndex(updateRange, list3); 
                iParaHeightOld = _paragraphItems[i].Height - iParaHeightOld;               
                // Shifting starts after the first paragraph whose height changed. Example: deltas
                // 0, 12 and 5 for paragraphs 3–5 set the start at 4 with a shift of 12; paragraph
                // 5 then moves by 12 and the shift becomes 17. The paragraph that changed is not
                // moved itself.
                if (iStartPIndex == -1 )
                {
                    if ( iParaHeightOld != 0)
                    {
                        iStartPIndex = i;
                        iShift += iParaHeightOld;
                    }
                }
                else
                {
                    // The shift follows the same direction rules as paragraph placement: down in Y
                    // for horizontal, 0/0 and 900/2700 text, left in X for the 2700 escapements,
                    // and right in X otherwise.
                    if (!VerticalText)
                    {
                        _paragraphItems[i].Y += iShift;
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _paragraphItems[i].X -= iShift;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _paragraphItems[i].Y += iShift;
                        }
                        else
                        {
                            _paragraphItems[i].X += iShift;
                        }                   
                    }
                    iShift += iParaHeightOld;
                }
            }
            rgn.Union(GetUpdateRangeRgn(_urSelectedRange));
            _updatingMode = UpdatingMode.Range;
            _urInvalidateRange.Union(_urSelectedRange);
            if (iStartPIndex != -1)
            {
                // The total shift is passed on, so that text beyond the range moves by the summed
                // height change.
                ParagraphHeightChanged(updateRange.EndIndex, iShift);
            }
            if (_bParagraphHeightChanged)
            {
                _urInvalidateRange.EndIndex = GetLastCharIndex();
                rgn.Union(_rtClip);
            }
            HideCaret();
            Invalidate(rgn);
            JobRecord jr = new JobRecord();
            jr.JobType = JobRecordTypes.SetFont;
            jr.Range = jrUndo.Range.Copy();
            jr.Data = jrUndo.RangeData;
            jr.RangeData = jrUndo.Data;
            _lsJobRecordRedo.Add(jr);
        }

        /// <summary>
        /// Restores row spacing either for one row (Index set, with a Spacing value in Data) or for
        /// a range (Range set, with a list of Spacing values in RangeData). Text from the
        /// invalidate start to the last character is repainted before and after the change, since
        /// spacing moves later rows. The undo record itself is appended to the redo list unchanged.
        /// </summary>
        private void UndoSetRowSpacing(JobRecord jrUndo)
        {
            _updatingMode = UpdatingMode.Range;
            Region rgn = new Region(Rectangle.Empty);
            if (!_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange = _urSelectedRange.Copy();
                _urSelectedRange.Clear();
            }
            // The current layout up to the last character is marked before the spacing changes, so
            // the old positions are erased.
            _urInvalidateRange.EndIndex = GetLastCharIndex();
            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            if (jrUndo.Index != null)
            {
                _ciCurrent = jrUndo.Index.Copy();
                _paragraphItems[_ciCurrent.ParagraphIndex].SetRowSpacing(_ciCurrent.RowIndex, (Spacing)jrUndo.Data);
                ShowCaret(_ciCurrent);
            }
            else if (jrUndo.Range != null)
            {
                _urSelectedRange = jrUndo.Range.Copy();
                HideCaret();
                _urInvalidateRange.Union(_urSelectedRange);
                _ciCurrent = _urSelectedRange.StartIndex.Copy();
                List<Spacing> list = (List<Spacing>) jrUndo.RangeData;
                for (int i = _urSelectedRange.StartParagraphIndex; i <= _urSelectedRange.EndParagraphIndex; i++)
                {
                    _paragraphItems[i].SetRowSpacing(_urSelectedRange, list);
                }
            }
            // Realignment starts at the caret's paragraph, which is the first paragraph the
            // spacing change can affect.
            RealignParagraphs(_ciCurrent.ParagraphIndex);
            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
            Invalidate(rgn);
            // Unlike the other undo methods, no new record is built here; the same record object
            // goes to the redo list.
            _lsJobRecordRedo.Add(jrUndo);
        }
        #endregion

        /// <summary>
        /// Stores a new zoom factor and returns early when it exactly equals the current one. Only
        /// the caret is repositioned here, and only when the control has focus and nothing is
        /// selected; no repaint is issued.
        /// </summary>
        public override void Zoom(float zoom)
        {
            if (zoom == _fZoom)
            {
                return;
            }
            _fZoom = zoom;

            if (_bFocused && _urSelectedRange.IsEmpty())
            {
                ShowCaret(_ciCurrent);
            }
        }

        /// <summary>
        /// Resets the editing state after a load: zoom 1, font index 0, and a new caret manager on
        /// the parent panel with the current vertical settings. It also sets a caret with SubIndex
        /// -1, empty selection and invalidate ranges, and new undo and redo lists. An existing
        /// _lsSNRange is kept and only created when null.
        /// </summary>
        public override void OnReload()
        {
            _fZoom = 1;
            _tfCurrentFont = GetFont(0);
            _cmCaret = new CaretManager(_pnlParent);
            _cmCaret.VerticalText = _bVerticalText;
            _cmCaret.VerticalType = _verticalType;
            _ciCurrent = new CharIndex();
            _ciCurrent.SubIndex = -1;
            try
            {
                // The cursors are loaded from resources embedded with the runtime type. If loading
                // fails, a garbage collection is forced and loading is tried once more. A second
                // failure is swallowed, leaving any cursor that was not assigned with its previous
                // value.
                _crsSelectRow = new Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                _crsDrag = new Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                _crsVertical = new Cursor(GetType(), "TextEditor.crsTextVertical.cur");
            }
            catch
            {
                System.GC.Collect();
                try
                {
                    _crsSelectRow = new Cursor(GetType(), "TextEditor.crsTextSelectRow.cur");
                    _crsDrag = new Cursor(GetType(), "TextEditor.crsTextDrag.cur");
                    _crsVertical = new Cursor(GetType(), "TextEditor.crsTextVertical.cur");
                }
                catch { }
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

        #region Get Values /Check Values

        /// <summary>
        /// Builds the rectangle from the top-left anchor and the text size. The 2700 escapements
        /// extend left of the anchor, so X moves back by the width; 0/0 and 900/2700 keep the
        /// anchor as the corner; other types extend upward. Example: anchor (100,50) with width 30
        /// under a 2700 type gives X = 70.
        /// </summary>
        public override Rectangle GetBound()
        {
            lock (this)
            {
                Rectangle rt = new Rectangle(_ptTopLeft, new Size(Width, Height));
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        rt.X -= rt.Width;
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                    }
                    else
                    {
                        rt.Y -= rt.Height;
                    }                   
                }
                return rt;
            }
        }//end GetBound

        /// <summary>
        /// 包含连笔部分的范围矩形
        /// </summary>
        /// <returns></returns>
        public Rectangle GetExtentBound()
        {
            // Uses the GDI ABC widths, where A is the leading overhang (may be negative), B the
            // glyph extent and C the trailing part. Example: A = -3, B = 100, C = 2 starts 3 px
            // before the anchor with a span of 105. Vertical types apply this along Y and then
            // shift like GetBound. The 900/2700 case applies only the X offset and keeps the plain
            // Width and Height.
            lock (this)
            {
                TextAPI.ABC abc = ABCWidth;
                Rectangle rt;
                if (!VerticalText)
                {
                    return new Rectangle(_ptTopLeft.X + System.Math.Min(0, abc.abcA), _ptTopLeft.Y,
                      (int)(System.Math.Abs(abc.abcA) + abc.abcB + System.Math.Abs(abc.abcC)), Height);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        rt = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y + System.Math.Min(0, abc.abcA), Width,
                          (int)(System.Math.Abs(abc.abcA) + abc.abcB + System.Math.Abs(abc.abcC)));
                        rt.X -= rt.Width;
                        return rt;
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        return new Rectangle(_ptTopLeft.X + System.Math.Min(0, abc.abcA), _ptTopLeft.Y,
                          (int)(System.Math.Abs(abc.abcA) + abc.abcB + System.Math.Abs(abc.abcC)), Height);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        return new Rectangle(_ptTopLeft.X + System.Math.Min(0, abc.abcA), _ptTopLeft.Y,
                         Width,
                         Height);
                    }
                    else
                    {
                        rt = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y + System.Math.Min(0, abc.abcA), Width,
                          (int)(System.Math.Abs(abc.abcA) + abc.abcB + System.Math.Abs(abc.abcC)));
                        rt.Y -= rt.Height;
                        return rt;
                    }                    
                }                
            }      
      
        }

        /// <summary>
        /// When the object is selected, the extent grows by 8 px on each side, making room for the
        /// corner handles that HitTest checks.
        /// </summary>
        public override Region GetRgn()
        {
            Rectangle rt = GetExtentBound();
            if (_bSelected)
            {
                rt.Inflate(8, 8);
            }
            return new Region(rt);
        }//end GetRgn

        /// <summary>
        /// Checks the same rectangle as GetRgn, using a direct Contains test instead of building a
        /// Region.
        /// </summary>
        public override bool PtInRgn(Point point)
        {
            Rectangle rect = GetExtentBound();
            if (_bSelected)
            {
                rect.Inflate(8, 8);
            }
            return rect.Contains(point);
        }//end PtInRgn

        /// <summary>
        /// Returns -1 for a point outside the region, 0 for a point on the body, and 1, 2, 4 or 3
        /// for a hit on the top-left, top-right, bottom-left or bottom-right handle of a selected
        /// object. The handles are checked in that order. Each handle is a square centred 4 px
        /// diagonally outside its corner of the extent bound, so it falls inside the 8 px
        /// enlargement that GetRgn adds.
        /// </summary>
        public override int HitTest(Point point)
        {
            Region rgn = GetRgn();
            
            if (!PointInRgn(rgn, point))
            {
                return -1;
            }

            if (this.IsSelected)
            {
                RectangleF rtf = GetExtentBound();
                SizeF szf = rtf.Size;
                PointF ptf = rtf.Location;
                // Each handle square is 8 * fFactor px wide, so 8 px at the current value of 1.
                float fFactor = 1;//控制活动点碰撞矩形

                RectangleF rtHit = RectangleF.Empty;
                //1                    
                ptf = rtf.Location;
                // Example: extent at (100,50) with size 200x40. Handle 1 is centred at (96,46) and
                // inflating the empty rectangle by 4 covers x 92–100 and y 42–50; handle 2 is
                // centred at (304,46).
                ptf.X -= (fFactor * 4);
                ptf.Y -= (fFactor * 4);
                rtHit = new RectangleF(ptf, new SizeF(0, 0));
                rtHit.Inflate(fFactor * 4, fFactor * 4);
                if (rtHit.Contains(point))
                {
                    return 1;
                }

                //2                
                ptf = rtf.Location;
                ptf.X += (szf.Width + fFactor * 4);
                ptf.Y -= (fFactor * 4);
                rtHit = new RectangleF(ptf, new SizeF(0, 0));
                rtHit.Inflate(fFactor * 4, fFactor * 4);
                if (rtHit.Contains(point))
                {
                    return 2;
                }

                //4                
                ptf = rtf.Location;
                ptf.X -= fFactor * 4;
                ptf.Y += (szf.Height + fFactor * 4);
                rtHit = new RectangleF(ptf, new SizeF(0, 0));
                rtHit.Inflate(fFactor * 4, fFactor * 4);
                if (rtHit.Contains(point))
                {
                    return 4;
                }
                //3                
                ptf = rtf.Location;
                ptf.X += (szf.Width + fFactor * 4);
                ptf.Y += (szf.Height + fFactor * 4);
                rtHit = new RectangleF(ptf, new SizeF(0, 0));
                rtHit.Inflate(fFactor * 4, fFactor * 4);
                if (rtHit.Contains(point))
                {
                    return 3;
                }
            }
            
            // The point is inside the region but not on any handle, or the object is not selected,
            // so it counts as a body hit.
            if (PointInRgn(rgn, point))
            {
                return 0;
            }
            return -1;
        }//end HitTest
        #endregion
    }
}
