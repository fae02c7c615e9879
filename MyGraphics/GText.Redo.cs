/*
 * Replays the most recently undone edit of a GText block. Redo takes the last JobRecord off the
 * redo list while holding a lock on the instance, and passes it to a Redo* method chosen by its
 * JobType. It then re-aligns the block, repaints the page and reports both list sizes through the
 * callback. Each Redo* method drops any current selection into _urInvalidateRange, places the
 * caret from the record, edits _paragraphItems, invalidates a Region built from the changed ranges
 * and, on most paths, pushes a fresh JobRecord onto the undo list. The flags _bParagraphsUnited
 * and _bParagraphHeightChanged are read straight after DeleteRange, DeleteChar or AddChar to
 * decide whether the repaint must reach the last character.
 */
namespace MyGraphics
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Security.Permissions;

	/// <summary>
	/// Graphic Text
	/// </summary>
	public partial class GText : GBase
	{
		/// <summary>
		/// The record comes from the end of _lsJobRecordRedo, so redo runs last-in, first-out. It
		/// is removed before its step runs and is not pushed back. Instead the Redo* method adds
		/// its own new record to the undo list.
		/// </summary>
		public void Redo()
		{
			lock (this)
			{
				// With nothing to redo, the method returns before the callback, so no count update
				// is reported.
				if (_lsJobRecordRedo.Count == 0)
					return;

				try
				{
					int nActionCount = _lsJobRecordRedo.Count - 1;
					JobRecord jrRedo = _lsJobRecordRedo[nActionCount];
					_lsJobRecordRedo.RemoveAt(nActionCount);

					// A JobType with no case here is still consumed, and the alignment and repaint
					// below still run.
					switch (jrRedo.JobType)
					{
						case JobRecordTypes.AddChar:
							RedoAddChar(jrRedo);
							break;
						case JobRecordTypes.AddCharWithDelete:
							RedoAddCharWithDelete(jrRedo);
							break;
						case JobRecordTypes.BackSpace:
							RedoBackSpace(jrRedo);
							break;
						case JobRecordTypes.Delete:
							RedoDelete(jrRedo);
							break;
						case JobRecordTypes.UnionParagraphs:
							RedoUnionParagraphs(jrRedo);
							break;
						case JobRecordTypes.DeleteRange:
							RedoDeleteRange(jrRedo);
							break;
						case JobRecordTypes.SplitParagraph:
							RedoSplitParagraph(jrRedo);
							break;
						case JobRecordTypes.Cut:
							RedoCut(jrRedo);
							break;
						case JobRecordTypes.Paste:
							RedoPaste(jrRedo);
							break;
						case JobRecordTypes.Move:
							RedoMove(jrRedo);
							break;

						case JobRecordTypes.SetFont:
							RedoSetFont(jrRedo);
							break;

						case JobRecordTypes.SetRowSpacing:
							RedoSetRowSpacing(jrRedo);
							break;
					}//End of switch (jrRedo.JobType)

					//对齐文本
				    if(_ntextalign == TextAlign.Center)
                    {
                        // For each of the two double-line items, the _ptTopLeft.X terms cancel,
                        // leaving its centred X minus its current Location.X. For example, page
                        // offset 10, margin 20, valid width 200, item width 80 and Location.X 60
                        // give 10+20+60+0.5-60 = 30.5, which is stored as 30.
                        if (isDline)
					    {
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5F - _ptTopLeft.X
                                                                - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5F - _ptTopLeft.X
                                                                - (paragraphitem[1].Location.X - _ptTopLeft.X));
					    }
                        // EndDrag gets, on each axis, the centred position minus _ptTopLeft.
                        // Adding 0.5 before the int cast rounds a non-negative result to the
                        // nearest integer. For example, offset 10, margin 20, valid width 200,
                        // Width 100 and _ptTopLeft.X 50 give 10+20+50+0.5-50 = 30.5, so 30.
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5F - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height)  / 2 - _ptTopLeft.Y + 0.5F));
                    }
                    else if(_ntextalign == TextAlign.Left)
                    {
                        if (isDline)
                        {
                            // Left alignment zeroes both double-line offsets and passes 0
                            // horizontally, so only the vertical axis is centred. Other alignment
                            // values skip EndDrag entirely.
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5F));
                    }

					InvalidatePage();
					ReFocus();
				}
				catch
				{
					// Any exception from a step or from the alignment lands here. A message is
					// shown only for the Chinese or English setting, and both history lists are
					// emptied, so no later undo or redo runs on records made before the failure.
					if (_ldLanguage == SP_Editor.LanguageDef.Chinese)
						MessageBox.Show(_pnlParent.FindForm(), "程序发生错误，操作被忽略！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else if (_ldLanguage == SP_Editor.LanguageDef.English)
						MessageBox.Show(_pnlParent.FindForm(), "System error, Operation is ignored", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					_lsJobRecordRedo.Clear();
					_lsJobRecordUndo.Clear();
				}

				// Runs after success and after failure alike; after a failure it reports 0 and 0.
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}//End of lock (this)
		}//End of method Redo()

		#region Private method

		/// <summary>
		/// Re-inserts one typed character. Data holds the CharItem and Index is the caret position
		/// before insertion. A caret index names the character just left of the caret; SubIndex -1
		/// is a row start, as RedoSplitParagraph sets it.
		/// </summary>
		private void RedoAddChar(JobRecord jrRedo)
		{
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			// A leftover selection is sorted, cleared and added to the repaint, so its area is
			// redrawn together with the edit.
			if (!_urSelectedRange.IsEmpty() )
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}

			_ciCurrent = jrRedo.Index.Copy();

			UpdateSN(_ciCurrent, true, true);

			SetCaret(_ciCurrent);

			CharItem item = (CharItem)jrRedo.Data;
			// For either language the error is rethrown with only its message and reaches Redo's
			// catch. For any other language value the method returns without pushing an undo
			// record.
			try
			{ _paragraphItems[_ciCurrent.ParagraphIndex].AddChar(item, _ciCurrent); }
			catch (Exception e)
			{
				if (Language == SP_Editor.LanguageDef.Chinese)
					throw new Exception(e.Message);
				else if (Language == SP_Editor.LanguageDef.English)
					throw new Exception(e.Message);
				return;
			}
			// The caret moves past the new character; for example, Index (0,0,4) leaves the caret
			// at (0,0,5).
			_ciCurrent.SubIndex += 1;

			// A change in paragraph height can move every later row, so the range is stretched to
			// the last character. It starts at the caret only when no earlier selection already
			// set a start.
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				if (_urInvalidateRange.IsEmpty())
					_urInvalidateRange.StartIndex = _ciCurrent;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
			}
			// With nothing else to redraw, only the current row is repainted through _rtClip in
			// Row mode. Otherwise the range is widened to include the caret and redrawn in Range
			// mode.
			if(_urInvalidateRange.IsEmpty() )
			{
				_updatingMode = UpdatingMode.Row; 
				rgnInvalidate.Union(_rtClip);
			}
			else
			{
				_urInvalidateRange.Union(_ciCurrent);
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}

			Invalidate(rgnInvalidate);
			// The undo record keeps a copy of the character and the caret after insertion, so undo
			// can remove the character to its left.
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.AddChar;
			jrUndo.Data = item.Copy();
            jrUndo.Index = _ciCurrent.Copy();

			_lsJobRecordUndo.Add(jrUndo);			
		}

		/// <summary>
		/// Use Regin to refresh
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoAddCharWithDelete(JobRecord jrRedo)
		{
			// Redoes typing over a selection: the characters in jrRedo.Range are deleted, then the
			// CharItem in Data is inserted at jrRedo.Index.
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_updatingMode = UpdatingMode.Range;
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}

			_urSelectedRange = jrRedo.Range.Copy();
			// The characters are captured before DeleteRange removes them. The list is written
			// back into the redo record and shared by reference with the undo record below.
			jrRedo.RangeData = GetSelectedCharItems(_urSelectedRange);
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange.Union(_urSelectedRange);
				rgnInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
	
				DeleteRange(_urSelectedRange);
				_urSelectedRange.Clear();
			
				// When the deletion merged paragraphs or changed a paragraph's height, later text
				// moves, so the range runs to the last character and the clip rectangle is added.
				if (_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(_rtClip);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
					rgnInvalidate.Union(_rtClip);
					// Resetting the flag means the check after the insertion sees true only if
					// something after this point sets it again.
					_bParagraphHeightChanged = false;
				}
			}

			UpdateSN(_urSelectedRange);

			_ciCurrent = jrRedo.Index.Copy();
			SetCaret(_ciCurrent);

			CharItem item = (CharItem)jrRedo.Data;
			try
			{ _paragraphItems[_ciCurrent.ParagraphIndex].AddChar(item, _ciCurrent); }
			catch (Exception e)
			{
				if (Language == SP_Editor.LanguageDef.Chinese)
					throw new Exception(e.Message);
				else if (Language == SP_Editor.LanguageDef.English)
					throw new Exception(e.Message);
				return;
			}
			_ciCurrent.SubIndex += 1;

			// Whatever the flags say, the clip rectangle is always added and the repaint is done
			// in Range mode.
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange.StartIndex = _ciCurrent;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
			}
			rgnInvalidate.Union(_rtClip);

			_updatingMode = UpdatingMode.Range;
			Invalidate(rgnInvalidate);

			// The undo record holds the caret after insertion plus the deleted range and its
			// characters, enough to remove the new character and restore the old text.
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.AddCharWithDelete;
			jrUndo.Index = _ciCurrent.Copy();
			jrUndo.Range = jrRedo.Range.Copy();
			jrUndo.RangeData = jrRedo.RangeData;

			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Use Regin to Refresh
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoBackSpace(JobRecord jrRedo)
		{
			// The undo record is created first so its Data can hold the character before
			// DeleteChar removes it.
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.BackSpace;

			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			// The old selection only widens _urInvalidateRange. Its area enters the Region through
			// the GetUpdateRangeRgn calls below.
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();

				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			_ciCurrent = jrRedo.Index.Copy();
			// The character is taken at the recorded index, where it is deleted, not at the caret.
			jrUndo.Data = GetCharItem(jrRedo.Index);
			UpdateSN(_ciCurrent, false, true);

			// With no prior range, only the caret position is invalidated in Row mode. Otherwise
			// whichever end lies short of the caret is moved out to it.
			if (_urInvalidateRange.IsEmpty())
			{
				_urInvalidateRange.EndIndex = _ciCurrent;
				_urInvalidateRange.StartIndex = _ciCurrent;
				_updatingMode = UpdatingMode.Row;
			}
			else
			{
				if (_urInvalidateRange.StartIndex > _ciCurrent)
					_urInvalidateRange.StartIndex = _ciCurrent;
				else if (_urInvalidateRange.EndIndex < _ciCurrent)
					_urInvalidateRange.EndIndex = _ciCurrent;
				_updatingMode = UpdatingMode.Range;
			}
			// The region is taken once before and once after DeleteChar, so both the old and the
			// new layout of the range are repainted.
			rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

			DeleteChar(_ciCurrent);
			// The caret ends left of the removed character; for example, index (0,0,3) deletes
			// character 3 and leaves the caret at (0,0,2).
			_ciCurrent.SubIndex -= 1;

            rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(_rtClip);
			}

			Invalidate(rgnInvalidate);
			SetCaret(_ciCurrent);
			jrUndo.Index = _ciCurrent.Copy();
			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Redoes joining a row onto the text before it; jrRedo.Index is the start of that row.
		/// </summary>
		private void RedoUnionParagraphs(JobRecord jrRedo)
		{
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();

				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			_ciCurrent = jrRedo.Index.Copy();
			// The first row of the first paragraph has nothing before it, so the method returns
			// without pushing an undo record.
			if (_ciCurrent.RowIndex == 0 && _ciCurrent.ParagraphIndex == 0)
				return;

			// At the first row of a later paragraph, the whole paragraph is merged into the
			// previous one. ciNext is the last character of the previous paragraph's last row; for
			// example, a last row of length 5 in row 1 gives (p-1, 1, 4).
			if (_ciCurrent.ParagraphIndex != 0 && _ciCurrent.RowIndex == 0)
			{
				CharIndex ciNext = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
				ciNext.RowIndex = _paragraphItems[ciNext.ParagraphIndex].RowCount - 1;
				ciNext.SubIndex = _paragraphItems[ciNext.ParagraphIndex].GetRowLength(ciNext.RowIndex) - 1;

				if (_urInvalidateRange.StartIndex > ciNext)
					_urInvalidateRange.StartIndex = ciNext;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

				ParagraphItem Paragraph1 = _paragraphItems[_ciCurrent.ParagraphIndex];

				_paragraphItems.RemoveAt(_ciCurrent.ParagraphIndex);

				ParagraphItem Paragraph0 = _paragraphItems[ciNext.ParagraphIndex];
				Paragraph0.Paste(ciNext, Paragraph1.GetRowCharItems(0), 0, Paragraph1.GetRowLength(0));
				Paragraph1.RemoveRowItem(0);
				// The loop never increments I: each RemoveRowItem(0) shifts the next row to index
				// 0, until the source paragraph has no rows left.
				for (int I = 0; I < Paragraph1.RowCount; )
				{
					Paragraph0.AddRowItem(Paragraph1.GetRow(I));
					Paragraph1.RemoveRowItem(I);
				}

                // The following paragraphs are restacked after the merged one. In horizontal
                // layout each Y is the running sum of heights; for example, Y 100 with height 40
                // puts the next paragraph at 140, and one of height 30 after it at 170.
                if (!VerticalText)
                {
				    int yLocation = Paragraph0.Y + Paragraph0.Height;
				    for (int I = ciNext.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
				    {
					    _paragraphItems[I].Y = yLocation;
					    yLocation += _paragraphItems[I].Height;
				    }
                }
                else
                {
                    // The two Escapement2700 layouts stack paragraphs leftwards on X, the
                    // Escapement0 and Escapement900 layouts downwards on Y, and all other vertical
                    // layouts rightwards on X. Height is the extent used along that axis.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        int xLocation = Paragraph0.X - Paragraph0.Height;
                        for (int I = ciNext.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                        {
                            _paragraphItems[I].X = xLocation;
                            xLocation -= _paragraphItems[I].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int yLocation = Paragraph0.Y + Paragraph0.Height;
                        for (int I = ciNext.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                        {
                            _paragraphItems[I].Y = yLocation;
                            yLocation += _paragraphItems[I].Height;
                        }
                    }
                    else
                    {
                        int xLocation = Paragraph0.X + Paragraph0.Height;
                        for (int I = ciNext.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                        {
                            _paragraphItems[I].X = xLocation;
                            xLocation += _paragraphItems[I].Height;
                        }
                    }
                }

				// The caret lands on the last character before the join, matching ciNext.
				_ciCurrent = ciNext;

				SetCaret(_ciCurrent);
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				_updatingMode = UpdatingMode.Range;
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				Invalidate(rgnInvalidate);
			}
			else
			{
				// For any row after the first, that row's characters are pasted after the previous
				// character within the same paragraph. The row is then removed, and rows and later
				// paragraphs are realigned.
				CharIndex ciNext = GetPreviousCharIndex(_ciCurrent);

				if (_urInvalidateRange.StartIndex > ciNext)
					_urInvalidateRange.StartIndex = ciNext;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
	
				ParagraphItem Paragraph = _paragraphItems[_ciCurrent.ParagraphIndex];

				Paragraph.Paste(ciNext, Paragraph.GetRowCharItems(_ciCurrent.RowIndex), 0, Paragraph.GetRowLength(_ciCurrent.RowIndex));
				Paragraph.RemoveRowItem(_ciCurrent.RowIndex);
				Paragraph.RealignRows();
                RealignParagraphs(ciNext.ParagraphIndex);
                
				_ciCurrent = ciNext;

				SetCaret(_ciCurrent);
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				_updatingMode = UpdatingMode.Range;
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				Invalidate(rgnInvalidate);
			}

			// The undo record stores the join point, where undo can split the text again.
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.UnionParagraphs;
			jrUndo.Index = _ciCurrent.Copy();

			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Redoes deleting a selection, recording the removed characters so undo can restore them.
		/// </summary>
		private void RedoDeleteRange(JobRecord jrRedo)
		{
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();

				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}
			_urSelectedRange = jrRedo.Range.Sorted();
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.DeleteRange;
			// The undo record holds the same Range object as the redo record, not a copy.
			jrUndo.Range = jrRedo.Range;
			// The characters are captured before DeleteRange removes them.
			jrUndo.RangeData = GetSelectedCharItems(_urSelectedRange);

			int nOldRowCount = RowCount;

			rgnInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));

			DeleteRange(_urSelectedRange);
			_urInvalidateRange.Union(_urSelectedRange);

			// After deletion the caret sits at the sorted start of the removed range.
			_ciCurrent = _urSelectedRange.StartIndex.Copy();

			_urSelectedRange.Clear();
			_updatingMode = UpdatingMode.Range;

			if (_bParagraphsUnited)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(_rtClip);
			}
			if (_bParagraphHeightChanged)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				rgnInvalidate.Union(_rtClip);
			}

			Invalidate(rgnInvalidate);		
			SetCaret(_ciCurrent);	
			ShowCaret();

			// When the deletion drops the row count from 2 to 1, a new paragraph is appended below
			// the first, at _ptTopLeft plus the first paragraph's height; for example, (10,20)
			// with height 30 gives (10,50). Data is set to 2 to mark this.
			if (nOldRowCount == 2 && RowCount == 1)
			{
				jrUndo.Data = 2;
				Point p = _ptTopLeft;
				p.Y += _paragraphItems[0].Height;
				ParagraphItem Paragraph = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
				_paragraphItems.Add(Paragraph);
			}
			jrUndo.Index = _ciCurrent.Copy();
			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Redoes Enter: any recorded selection is deleted first, then the paragraph is split at
		/// the caret and the caret moves to the start of the new paragraph.
		/// </summary>
		private void RedoSplitParagraph(JobRecord jrRedo)
		{
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();

				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.SplitParagraph;
			// A record without a Range leaves the selection empty, since it was cleared just
			// above.
			if (jrRedo.Range != null)
				_urSelectedRange = jrRedo.Range.Copy();
			if(!_urSelectedRange.IsEmpty())
			{
				jrUndo.Range = _urSelectedRange.Sorted();
				jrUndo.RangeData = GetSelectedCharItems(_urSelectedRange);

				// Assignment replaces the Region built so far rather than adding to it.
				rgnInvalidate = GetUpdateRangeRgn(_urSelectedRange);

				DeleteRange(_urSelectedRange);
				_urInvalidateRange.Union(_urSelectedRange);
				_urSelectedRange.Clear();

				_ciCurrent = jrUndo.Range.StartIndex.Copy();

				_updatingMode = UpdatingMode.Range;
				if(_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(_rtClip);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
					rgnInvalidate.Union(_rtClip);
				}

				Invalidate(rgnInvalidate);
				SetCaret(_ciCurrent);
				ShowCaret();
				// The region is emptied so the split below builds its own repaint area.
				rgnInvalidate.MakeEmpty();
			}
			else
				_ciCurrent = jrRedo.Index.Copy();
			
			// The undo record is pushed before the split and stores the caret position where the
			// split happens.
			jrUndo.Index = _ciCurrent.Copy();

			_lsJobRecordUndo.Add(jrUndo);

			ParagraphItem ParagraphSource = _paragraphItems[_ciCurrent.ParagraphIndex];

			ParagraphItem Paragraph = null;

			// The repaint from the caret onwards is skipped only when the caret is at the end of a
			// row in the last paragraph.
			if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
			{
				_urInvalidateRange.StartIndex = _ciCurrent;
				_urInvalidateRange.EndIndex =  GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}

			// At a paragraph end, an empty new ParagraphItem is placed after the source. Otherwise
			// Split moves the tail after the caret into a new paragraph. Either way the new
			// paragraph goes one place after the source, using the same orientation rules as
			// RedoUnionParagraphs.
			if (IsEndOfParagraph(_ciCurrent))
			{
                if (!VerticalText) // horizontal text 
                    Paragraph = new ParagraphItem(this, new Point(ParagraphSource.X, ParagraphSource.Y + ParagraphSource.Height));
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        Paragraph = new ParagraphItem(this, new Point(ParagraphSource.X - ParagraphSource.Height, ParagraphSource.Y));
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        Paragraph = new ParagraphItem(this, new Point(ParagraphSource.X, ParagraphSource.Y + ParagraphSource.Height));
                    else
                        Paragraph = new ParagraphItem(this, new Point(ParagraphSource.X + ParagraphSource.Height, ParagraphSource.Y));
                }
				_paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, Paragraph);
			}
			else
			{
                Paragraph = ParagraphSource.Split(_ciCurrent);
                if (!VerticalText) // horizontal text 
                    Paragraph.Location = new Point(ParagraphSource.X, ParagraphSource.Y + ParagraphSource.Height);
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        Paragraph.Location = new Point(ParagraphSource.X - ParagraphSource.Height, ParagraphSource.Y);
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        Paragraph.Location = new Point(ParagraphSource.X, ParagraphSource.Y + ParagraphSource.Height);
                    else
                        Paragraph.Location = new Point(ParagraphSource.X + ParagraphSource.Height, ParagraphSource.Y);
                }
                _paragraphItems.Insert(_ciCurrent.ParagraphIndex + 1, Paragraph);
			}

			// Paragraphs from the new one onwards are realigned.
			RealignParagraphs(_ciCurrent.ParagraphIndex + 1);

			// SubIndex -1 puts the caret before the first character of the new paragraph's first
			// row.
			_ciCurrent.ParagraphIndex += 1;
			_ciCurrent.RowIndex = 0;
			_ciCurrent.SubIndex = -1;
            SetCaret(_ciCurrent);

			// The same test as above, now with the new caret; the region built above is
			// invalidated only inside this block.
			if (_ciCurrent.ParagraphIndex != _paragraphItems.Count - 1 || !IsEndOfRow(_ciCurrent))
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				_updatingMode = UpdatingMode.Range;

				Invalidate(rgnInvalidate);                                                              
			}
		}

		/// <summary>
		/// Redoes a cut: the sorted recorded range is copied to the clipboard, then deleted,
		/// exactly as RedoDeleteRange does.
		/// </summary>
		private void RedoCut(JobRecord jrRedo)
		{
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}
	
			_urSelectedRange = jrRedo.Range.Sorted();
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.Cut;
			jrUndo.Range = jrRedo.Range;
			jrUndo.RangeData = GetSelectedCharItems(_urSelectedRange);
			int nOldRowCount = RowCount;
			// The copy must happen before DeleteRange removes the characters. SetDataObject
			// replaces whatever the clipboard held and requires an STA thread.
			Clipboard.SetDataObject(new DataObject(GetCopyCharItems(jrUndo.Range)));
			rgnInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
			DeleteRange(_urSelectedRange);
			_urInvalidateRange.Union(_urSelectedRange);
			_ciCurrent = _urSelectedRange.StartIndex.Copy();
			_urSelectedRange.Clear();

			_updatingMode = UpdatingMode.Range;
			if (_bParagraphsUnited)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(_rtClip);
			}
			if (_bParagraphHeightChanged)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				rgnInvalidate.Union(_rtClip);
			}


			Invalidate(rgnInvalidate);				
			SetCaret(_ciCurrent);
			ShowCaret();

			// The same 2-to-1 row rule as RedoDeleteRange applies; Data set to 2 marks the
			// appended paragraph.
			if (nOldRowCount == 2 && RowCount == 1)
			{
				jrUndo.Data = 2;
				Point p = _ptTopLeft;
				p.Y += _paragraphItems[0].Height;
				ParagraphItem Paragraph = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
				_paragraphItems.Add(Paragraph);
			}
			jrUndo.Index = _ciCurrent.Copy();
			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Redoes a paste. A recorded Range means the paste replaced a selection, which is deleted
		/// first. The List&lt;CharItem&gt; in Data is then pasted at the caret.
		/// </summary>
		private void RedoPaste(JobRecord jrRedo)
		{
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.Paste;

			// The row count is taken before both the deletion and the paste, and compared once the
			// paste is done.
			int nOldRowCount = RowCount;
			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				// This copy is not sorted, unlike in the other Redo* methods.
				_urInvalidateRange = _urSelectedRange.Copy();
				_urSelectedRange.Clear();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}
			_updatingMode = UpdatingMode.Range;

			if (jrRedo.Range != null)
			{
				_urSelectedRange = jrRedo.Range.Copy();
				jrUndo.Range = _urSelectedRange.Copy();
				jrUndo.RangeData = GetSelectedCharItems(_urSelectedRange);

				rgnInvalidate.Union(GetUpdateRangeRgn(_urSelectedRange));
				DeleteRange(_urSelectedRange);
				_urInvalidateRange.Union(_urSelectedRange);


				_urSelectedRange.Clear();
				_ciCurrent = jrRedo.Range.Sorted().StartIndex.Copy();

				if (_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(_rtClip);
					// When the deletion merged paragraphs, the old row count is kept in the undo
					// record's Data.
					jrUndo.Data = nOldRowCount;
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
					rgnInvalidate.Union(_rtClip);
				}
				Invalidate(rgnInvalidate);
			}
			else
				_ciCurrent = jrRedo.Index.Copy();

			// The undo index is the paste start, taken before PasteCharItems moves anything.
			jrUndo.Index = _ciCurrent.Copy();
			PasteCharItems(_ciCurrent, (List<CharItem>)jrRedo.Data);

			// Unlike RedoDeleteRange and RedoCut, the appended paragraph is not marked in the undo
			// record's Data here.
			if (nOldRowCount == 2 && RowCount == 1)
			{
				Point p = _ptTopLeft;
				p.Y += _paragraphItems[0].Height;
				ParagraphItem Paragraph = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
				_paragraphItems.Add(Paragraph);
			}
			// Read after PasteCharItems, so it holds whatever end index that call left in the
			// selection range.
			jrUndo.IndexAddtional = _urSelectedRange.EndIndex.Copy();
			_lsJobRecordUndo.Add(jrUndo);
		}

		/// <summary>
		/// Use regin to refresh
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoDelete(JobRecord jrRedo)
		{
			JobRecord jrUndo = new JobRecord();
			jrUndo.JobType = JobRecordTypes.Delete;

			_ciCurrent = jrRedo.Index.Copy();

			UpdateSN(_ciCurrent, false, false);

			// The caret does not move on a forward delete, so the undo index is the position
			// itself.
			jrUndo.Index = _ciCurrent.Copy();

			Region rgnInvalidate = new Region(Rectangle.Empty);
			
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Copy();
				_urSelectedRange.Clear();
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
			}

			// Within a row, the next character is stored in the undo record and then deleted. The
			// region is taken before and after, as in RedoBackSpace.
			if (!IsEndOfRow(_ciCurrent))
			{
				jrUndo.Data = GetCharItem(GetNextCharIndex(_ciCurrent));

				_urInvalidateRange.EndIndex = _ciCurrent;
				_urInvalidateRange.StartIndex = _ciCurrent;
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
				_updatingMode = UpdatingMode.Row;
                
				DeleteChar(GetNextCharIndex(_ciCurrent));
				rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

				if (_bParagraphHeightChanged)
				{
					_updatingMode = UpdatingMode.Range;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(_rtClip);
				}

				Invalidate(rgnInvalidate);
				SetCaret(_ciCurrent);
			}
			else
			{
				// At the end of the document nothing follows, so the method returns without
				// pushing an undo record.
				CharIndex ciLast = GetLastCharIndex();
				if (ciLast.Equals(_ciCurrent))
					return;

				CharIndex ciDel = GetNextCharIndex(_ciCurrent);
			
				// The next character lies in the following paragraph, so that paragraph's rows are
				// moved onto this one and later paragraphs are restacked, as in
				// RedoUnionParagraphs.
				if (ciDel.ParagraphIndex != _ciCurrent.ParagraphIndex)
				{
					_urInvalidateRange.StartIndex = _ciCurrent;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

					ParagraphItem Paragraph1 = _paragraphItems[ciDel.ParagraphIndex];
					_paragraphItems.RemoveAt(ciDel.ParagraphIndex);

					ParagraphItem Paragraph0 = _paragraphItems[_ciCurrent.ParagraphIndex];
					Paragraph0.Paste(_ciCurrent, Paragraph1.GetRowCharItems(0), 0, Paragraph1.GetRowLength(0));
					Paragraph1.RemoveRowItem(0);
					for (int I = 0; I < Paragraph1.RowCount; )
					{
						Paragraph0.AddRowItem(Paragraph1.GetRow(I));
						Paragraph1.RemoveRowItem(I);
					}

                    if (!VerticalText)
                    {
					    int yLocation = Paragraph0.Y + Paragraph0.Height;
					
					    for (int I = _ciCurrent.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
					    {
						    _paragraphItems[I].Y = yLocation;
						    yLocation += _paragraphItems[I].Height;
					    }
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            int xLocation = Paragraph0.X - Paragraph0.Height;

                            for (int I = _ciCurrent.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                            {
                                _paragraphItems[I].X = xLocation;
                                xLocation -= _paragraphItems[I].Height;
                            }
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            int yLocation = Paragraph0.Y + Paragraph0.Height;

                            for (int I = _ciCurrent.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                            {
                                _paragraphItems[I].Y = yLocation;
                                yLocation += _paragraphItems[I].Height;
                            }
                        }
                        else
                        {
                            int xLocation = Paragraph0.X + Paragraph0.Height;

                            for (int I = _ciCurrent.ParagraphIndex + 1; I < _paragraphItems.Count; I++)
                            {
                                _paragraphItems[I].X = xLocation;
                                xLocation += _paragraphItems[I].Height;
                            }
                        }
                    }

					SetCaret(_ciCurrent);

					_urInvalidateRange.EndIndex = GetLastCharIndex();
					_updatingMode = UpdatingMode.Range;
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
					Invalidate(rgnInvalidate);
				}
				else
				{
					// The next character is on the following row of the same paragraph, so
					// UnionRows joins the rows at the caret, and the paragraph and the paragraph
					// list are realigned.
					_urInvalidateRange.StartIndex = _ciCurrent;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));

					UnionRows(_ciCurrent, 2);
					_paragraphItems[_ciCurrent.ParagraphIndex].RealignRows();
					RealignParagraphs();
					SetCaret(_ciCurrent);

					_urInvalidateRange.EndIndex = GetLastCharIndex();
					_updatingMode = UpdatingMode.Range;
					rgnInvalidate.Union(GetUpdateRangeRgn(_urInvalidateRange));
					Invalidate(rgnInvalidate);
				}
			}
			// Only the within-row branch stores a character in Data. The join branches record the
			// index alone.
			_lsJobRecordUndo.Add(jrUndo);
		}
		#endregion

	}//End of class GText
}
