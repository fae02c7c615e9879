/*
 * Replays recorded edits on the GText text model while keeping its paragraphs, fonts and repaint
 * regions consistent. Redo pops the newest JobRecord from _lsJobRecordRedo and hands it to the
 * Redo method for its JobType. It then repositions the text block on the page, repaints it, and
 * reports both history counts through _undoRedoCallBack. The shown Redo methods drop any
 * selection, move _ciCurrent to the recorded index or range start, edit the paragraphs, and grow
 * _urInvalidateRange and a Region for repainting; all but one early-return path push a new
 * JobRecord onto _lsJobRecordUndo. UnionParagraphs merges a run of paragraphs into the first and
 * sets _bParagraphsUnited, which the redo methods read together with _bParagraphHeightChanged to
 * widen repainting to the end of the text and _rtClip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using SP_Editor;
namespace MyGraphics
{
	/// <summary>
	/// 文本对象
	/// </summary>
	public partial class GText : GBase
    {
		#region 私有方法
        /// <summary>
		/// 移除无用的字体
		/// </summary>
		private void RemoveUnusedFont()
		{
			// Holds the instance lock, the same monitor Redo and UnionParagraphs take; the monitor
			// is re-entrant, so calling this from inside those locks does not block.
			lock (this)
			{
				// temp holds the indexes returned by GetFontIndexsDistinct; a _fontSet slot whose
				// index is missing from it is treated as unused.
				List<int> temp = GetFontIndexsDistinct();
				// Equal counts are taken to mean every slot is referenced, so the scan is skipped
				// entirely.
				if (temp.Count != _fontSet.Count)
				{
					// Starts at 1, so slot 0 is never cleared. Slots are set to null rather than
					// removed, so the indexes of the remaining slots do not shift.
					for (int i = 1; i < _fontSet.Count; ++i)
					{
						if (temp.IndexOf(i) == -1)
							_fontSet[i] = null;
					}
				}
			}
		}
		/// <summary>
		/// 以指定字符为起始点，合并同一段落的若干行
		/// </summary>
		/// <param name="index">起始位置</param>
		/// <param name="count">行数</param>
		private void UnionRows(CharIndex index, int count)
		{
			// Delegates to the paragraph that holds index; how count is applied is up to
			// ParagraphItem.UnionRows.
			this._paragraphItems[index.ParagraphIndex].UnionRows(index, count);
		}
		/// <summary>
		/// 以指定段落为起始点，合并若干段落
		/// </summary>
		/// <param name="index">段落起始位置</param>
		/// <param name="count">段落数</param>
		private void UnionParagraphs(int index, int count)
		{
			lock (this)
			{
				// An out-of-range start paragraph is ignored without any change.
				if (index < 0 || index >= this._paragraphItems.Count)
				{
					return;
				}

				// Clamps count to the paragraphs that exist from index on; e.g. 5 paragraphs,
				// index 3 and count 4 give count 2. A count below two leaves nothing to merge.
				count = Math.Min(count, this._paragraphItems.Count - index);
				if (count <= 1)
				{
                    return;
				}
				//确保行长符合要求
				RealignParagraphs(index);
				// The RealignParagraphs call before this runs first so that the positions and
				// sizes read below reflect the current layout.
				int rows;   //合并前，第一个段落的行数
				Rectangle rt;   //更改范围

				#region 确定合并前第一个段落的行数和文本范围

				rows = this._paragraphItems[index].RowCount;
				// rt starts as a zero-size rectangle at the last row of the first paragraph, the
				// first row whose contents change. It is then stretched to cover every paragraph
				// from index to the end of the text.
				rt = new Rectangle(this._paragraphItems[index].GetRow(rows - 1).Location, Size.Empty);
                // In horizontal text the width is the widest paragraph from index on, and the
                // height runs down to the bottom of the last paragraph.
                if (!VerticalText)
				{
					for (int i = index; i < this._paragraphItems.Count; ++i)
					{
						rt.Width = Math.Max(this._paragraphItems[i].Width, rt.Width);
					}
					rt.Height = this._paragraphItems[this._paragraphItems.Count - 1].Y
									+ this._paragraphItems[this._paragraphItems.Count - 1].Height
									- rt.Y;
				}
                else
				{
					// For the two Escapement2700 types, paragraphs stack leftward: a paragraph's
					// Width lies along Y, so it bounds the height, and its Height is its extent
					// along X.
					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
					{
						for (int i = index; i < this._paragraphItems.Count; ++i)
						{
							rt.Height = Math.Max(this._paragraphItems[i].Width, rt.Height);
						}

						// Width spans from rt.X to the far edge of the last paragraph, and X then
						// moves left by that amount; e.g. rt.X 500, last paragraph X 300 and
						// Height 40 give width 240 and X 260.
						rt.Width = rt.X - this._paragraphItems[this._paragraphItems.Count - 1].X + this._paragraphItems[this._paragraphItems.Count - 1].Height;
						rt.X -= rt.Width;
					}
                    else if(VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{
						// These two types lay paragraphs out top to bottom like horizontal text,
						// so the same width and height rules apply.
						for (int i = index; i < this._paragraphItems.Count; ++i)
						{
							rt.Width = Math.Max(this._paragraphItems[i].Width, rt.Width);
						}
						rt.Height = this._paragraphItems[this._paragraphItems.Count - 1].Y
									+ this._paragraphItems[this._paragraphItems.Count - 1].Height
									- rt.Y;
					}
                    else
					{
						// The remaining vertical types measure like the 2700 types but move rt.X
						// right by the computed width.
						for (int i = index; i < this._paragraphItems.Count; ++i)
						{
							rt.Height = Math.Max(this._paragraphItems[i].Width, rt.Height);
						}

						rt.Width = rt.X - this._paragraphItems[this._paragraphItems.Count - 1].X + this._paragraphItems[this._paragraphItems.Count - 1].Height;
						rt.X += rt.Width;
					}
				}
				#endregion

				// The merged-away paragraphs leave _paragraphItems before their rows are moved, so
				// the paragraphs after them shift down by count - 1 at once.
				List<ParagraphItem> plis = new List<ParagraphItem>();   //后续需要删除的段落

				//将需要删除的段落生成独立的段落数组
				plis.AddRange(this._paragraphItems.GetRange(index + 1, count - 1));
				this._paragraphItems.RemoveRange(index + 1, count - 1);

				ParagraphItem pli1 = this._paragraphItems[index];   //第一个段落
				CharIndex startChar = new CharIndex();

				// startChar points at the last character of the first paragraph's last row; the
				// next paragraph's first row is pasted after it.
				startChar.ParagraphIndex = index;
				startChar.RowIndex = pli1.RowCount - 1;
				startChar.SubIndex = pli1.GetRowLength(startChar.RowIndex) - 1;

				ParagraphItem pliN = null;  //后面待合并的段落，pli1不为空后，每个段落均为该段落
				CharItem[] cis = null;  //保存可以复制的数据
				for (int i = 0; i < plis.Count; ++i)
				{
					pliN = plis[i];
					if (i == 0)
					{
						// Only the first removed paragraph's first row is pasted into pli1's last
						// row. Its later rows, and every row of later paragraphs, are appended
						// whole as separate rows.
						cis = pliN.GetRowCharItems(0);
						pli1.Paste(startChar, cis, 0, cis.Length);
						// Advances past the pasted characters; later paragraphs append rows
						// instead of pasting, so startChar is not read again.
						startChar.SubIndex += cis.Length;

						//将待合并段落的行加入到第一段落
						for (int j = 1; j < pliN.RowCount; ++j)
						{
							// RemoveRowItem(j) shifts the next row into position j, and j--
							// cancels the loop increment. Rows are therefore drained from index 1
							// until only row 0 is left.
							pli1.AddRowItem(pliN.GetRow(j));
							pliN.RemoveRowItem(j);
							j--;
						}
					}
					else
					{
						//将待合并段落的行加入到第一段落
						for (int j = 0; j < pliN.RowCount; ++j)
						{
							// Same draining pattern starting at row 0, so every row of this
							// paragraph moves to pli1 in order.
							pli1.AddRowItem(pliN.GetRow(j));
							pliN.RemoveRowItem(j);
							j--;
						}
					}
				}

				// Rewraps the merged paragraph after the rows are added; its new Width can exceed
				// the widths measured before the merge.
				pli1.RealignRows();	//合并行长

				#region 根据第一个段落的长度，计算文本范围

                // rt is widened along the same axis used above, in case the merged paragraph is
                // now wider than any paragraph was before.
                if (!VerticalText)
				{
					rt.Width = Math.Max(pli1.Width, rt.Width);
				}
                else
				{
					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
					{
						rt.Height = Math.Max(pli1.Width, rt.Height);
					}
                    else if(VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{
						rt.Width = Math.Max(pli1.Width, rt.Width);
					}
                    else
					{
						rt.Height = Math.Max(pli1.Width, rt.Height);
					}
				}
				// The change area accumulates in _rtClip. An empty _rtClip is replaced rather than
				// unioned, so an empty rectangle at the origin is not pulled into the union.
				if (this._rtClip == Rectangle.Empty)
				{
					this._rtClip = rt;
				}
				else
				{
					this._rtClip = Rectangle.Union(this._rtClip, rt);
				}
				#endregion

				// Realigns all paragraphs and then sets _bParagraphsUnited. RedoAddCharWithDelete,
				// RedoDeleteRange, RedoSplitParagraph, RedoCut and RedoPaste check this flag to
				// extend repainting to the last character and to _rtClip.
				RealignParagraphs();
				//设定段落合并属性
				this._bParagraphsUnited = true;
			}

		}
		#endregion
		#region 公共方法

		/// <summary>
		/// 恢复上次的状态,重做编辑操作
		/// </summary>
		public void Redo()
		{
			// The whole replay runs under the instance lock; the nested redo methods and
			// UnionParagraphs re-enter it without blocking.
			lock (this)
			{
				// With nothing to redo the method returns before the callback, so the listener is
				// not notified.
				if (_lsJobRecordRedo.Count == 0)
					return;
				try
				{
					// The redo list works as a stack: the last record is taken and removed before
					// it is replayed.
					int jobcount = _lsJobRecordRedo.Count - 1;
					JobRecord jobRec = _lsJobRecordRedo[jobcount];
					_lsJobRecordRedo.RemoveAt(jobcount);

					// Each listed JobType calls its own redo method. Any other value changes no
					// text, but the repositioning and repaint steps below still run.
					switch (jobRec.JobType)
					{
						case JobRecordTypes.AddChar:
							RedoAddChar(jobRec);
							break;
						case JobRecordTypes.AddCharWithDelete:
							RedoAddCharWithDelete(jobRec);
							break;
						case JobRecordTypes.BackSpace:
							RedoBackSpace(jobRec);
							break;
						case JobRecordTypes.Delete:
							RedoDelete(jobRec);
							break;
						case JobRecordTypes.UnionParagraphs:
							RedoUnionParagraphs(jobRec);
							break;
						case JobRecordTypes.DeleteRange:
							RedoDeleteRange(jobRec);
							break;
						case JobRecordTypes.SplitParagraph:
							RedoSplitParagraph(jobRec);
							break;
						case JobRecordTypes.Cut:
							RedoCut(jobRec);
							break;
						case JobRecordTypes.Paste:
							RedoPaste(jobRec);
							break;
						case JobRecordTypes.Move:
							RedoMove(jobRec);
							break;
						case JobRecordTypes.SetFont:
							RedoSetFont(jobRec);
							break;
						case JobRecordTypes.SetRowSpacing:
							RedoSetRowSpacing(jobRec);
							break;
					}

					// Centred text gets X and Y offsets that centre Width and Height within the
					// page's valid area, and these are passed to EndDrag. Left-aligned text gets X
					// offset 0 and a centred Y. Other alignments are not repositioned.
					if (_ntextalign == TextAlign.Center)
					{
						//double line case ,the offset is different

						if (isDline)
						{
							//计算特殊的偏移量
							doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
							// With isDline, each of the first two paragraphs gets its own centring
							// offset, measured from its current X instead of from the block's left
							// edge.
							doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5 - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

						}
						// Offset = page offset + margin + half the spare width - current left,
						// plus 0.5 so the truncating cast rounds positive values; e.g. 10 + 20 +
						// (400 - 100) / 2 + 0.5 - 50 = 130.5, cast to 130.
						EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5 - _ptTopLeft.X),
						(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5));
					}
					else if (_ntextalign == TextAlign.Left)
					{
						// Left alignment zeroes both double-line offsets.
						if (isDline)
						{
							doublelineOffsetWidth[0] = 0;
							doublelineOffsetWidth[1] = 0;
						}
						EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5));
					}

					// The page is repainted and focus restored only when the replay did not throw.
					InvalidatePage();
					ReFocus();
				}
				catch
				{
					// Any exception from the replay shows an error box in Chinese or English; for
					// any other language value, no message is shown.
					if (_ldLanguage == LanguageDef.Chinese)
					{
						MessageBox.Show(_pnlParent.FindForm(), "程序发生错误，操作被忽略！",
				"错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else if(_ldLanguage == LanguageDef.English){
						MessageBox.Show(_pnlParent.FindForm(), "System error, Operation is ignored", "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					
					// Both histories are dropped: the popped record is already gone and the text
					// may be partly changed, so the remaining records may no longer match it.
					this._lsJobRecordRedo.Clear();
					this._lsJobRecordUndo.Clear();
				}
				//调用回调函数
				if (_undoRedoCallBack != null)
				{
                   // Runs after both success and failure, passing the current undo and redo
                   // counts.
                   _undoRedoCallBack(this._lsJobRecordUndo.Count, this._lsJobRecordRedo.Count);
				}
			}
		}
		/// <summary>
		/// 重作增加字符
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoAddChar(JobRecord jrRedo)
		{
			// Replays one inserted character. The region collects every area to repaint and is
			// invalidated once after the insert.
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				// A leftover selection is dropped, and its sorted range becomes the repaint range
				// so its highlight is erased.
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;

				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			}
			// The recorded index is the character after which the new one goes; SubIndex -1 means
			// before the first character, as RedoSplitParagraph sets it.
			_ciCurrent = jrRedo.Index.Copy();
			UpdateSN(_ciCurrent, true, true);
			SetCaret(_ciCurrent);
			// The record's own CharItem is inserted into the paragraph, and the undo record below
			// stores a copy of it.
			CharItem ci = (CharItem)jrRedo.Data;
			try
			{
				(_paragraphItems[_ciCurrent.ParagraphIndex] as ParagraphItem).AddChar(ci, _ciCurrent);
			}
			catch (Exception ex)
			{
				// Both language branches throw a new Exception with the same message, so the
				// failure reaches the catch in Redo.
				if (Language == LanguageDef.Chinese)
				{
					throw new Exception(ex.Message);

				}
				else if (Language == LanguageDef.English)
				{
					throw new Exception(ex.Message);

				}
				return;
			}
			
			// Moves the index onto the inserted character; this is where the caret ends up and
			// what the undo record stores.
			_ciCurrent.SubIndex += 1;

			// When _bParagraphHeightChanged is set, everything from the caret to the last
			// character may move, so the range extends to the end.
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				if (_urInvalidateRange.IsEmpty())
				{
					_urInvalidateRange.StartIndex = _ciCurrent;
				}
				_urInvalidateRange.EndIndex = GetLastCharIndex();
			}
			// With no pending range, only the current row is updated (Row mode), with _rtClip as
			// the region. Otherwise the range is widened to include the caret.
			if (_urInvalidateRange.IsEmpty())
			{
				_updatingMode = UpdatingMode.Row;
				rgn.Union(_rtClip);    //添加必须通过paint处理的区域
			}
			else
			{
				_urInvalidateRange.Union(_ciCurrent);
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			}

			Invalidate(rgn);

			// The undo record carries a copy of the character and the index after the insert.
			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.AddChar;
			job.Data = ci.Copy();
			job.Index = this._ciCurrent.Copy();
			this._lsJobRecordUndo.Add(job);
		}

		/// <summary>
		/// 重作替换字符
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoAddCharWithDelete(JobRecord jrRedo)
		{
			// Replays typing over a selection: the recorded range is deleted, then the recorded
			// character is inserted at the recorded index.
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_updatingMode = UpdatingMode.Range;
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			}

			//替换
			this._urSelectedRange = jrRedo.Range.Copy();
			// The characters about to be deleted are captured into the redo record's RangeData.
			// The undo record below reuses that same list, so the deleted text travels with it.
			jrRedo.RangeData = GetSelectedCharItems(this._urSelectedRange);
			if (!this._urSelectedRange.IsEmpty())
			{
				_urInvalidateRange.Union(this._urSelectedRange);
				rgn.Union(GetUpdateRangeRgn(_urSelectedRange));    //添加必须通过paint处理的区域
				// DeleteRange may merge paragraphs or change their heights; the two flags checked
				// next then stretch the repaint range to the last character and add _rtClip.
				DeleteRange(_urSelectedRange);
				_urSelectedRange.Clear();

				if (_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(_rtClip);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
					rgn.Union(_rtClip);
					// The height flag is reset here, so the check after the insert reflects only
					// the insert.
					_bParagraphHeightChanged = false;
				}
			}

			UpdateSN(this._urSelectedRange);

			// The insert position comes from the record, not from where the deletion left the
			// caret.
			_ciCurrent = jrRedo.Index.Copy();
			SetCaret(this._ciCurrent);
			CharItem ci = (CharItem)jrRedo.Data;
			try
			{
				(_paragraphItems[_ciCurrent.ParagraphIndex] as ParagraphItem).AddChar(ci, _ciCurrent);
			}
			catch (Exception ex)
			{
				if (Language == LanguageDef.Chinese)
				{
					throw new Exception(ex.Message);

				}
				else if (Language == LanguageDef.English)
				{
					throw new Exception(ex.Message);

				}
				return;
			}
			_ciCurrent.SubIndex += 1;

			// The repaint range restarts at the caret only if the insert changed a paragraph
			// height. In every case _rtClip is added and Range mode is used.
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange.StartIndex = _ciCurrent;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
			}
			rgn.Union(_rtClip);
			_updatingMode = UpdatingMode.Range;
			Invalidate(rgn);

			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.AddCharWithDelete;
			job.Index = _ciCurrent.Copy();
			job.Range = jrRedo.Range.Copy();
			job.RangeData = jrRedo.RangeData;
			_lsJobRecordUndo.Add(job);
		}
		/// <summary>
		/// 重作删除单个字符
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoBackSpace(JobRecord jrRedo)
		{
			// The undo record is built first because its character must be read before DeleteChar
			// removes it.
			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.BackSpace;
			// The character is read at the recorded index, which is the one that is deleted.
			job.Data = GetCharItem(jrRedo.Index);

			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			_ciCurrent = jrRedo.Index.Copy();
			UpdateSN(_ciCurrent, false, true);

			// With no pending range, repainting covers only the caret position in Row mode.
			// Otherwise the existing range grows at one end to include the caret.
			if (_urInvalidateRange.IsEmpty())
			{
				_urInvalidateRange.EndIndex = _ciCurrent;
				_urInvalidateRange.StartIndex = _ciCurrent;
				_updatingMode = UpdatingMode.Row;
			}
			else
			{
				if (_urInvalidateRange.StartIndex > this._ciCurrent)
				{
					_urInvalidateRange.StartIndex = _ciCurrent;
				}
				else if (_urInvalidateRange.EndIndex < _ciCurrent)
				{
					_urInvalidateRange.EndIndex = _ciCurrent;
				}

				_updatingMode = UpdatingMode.Range;
			}

			rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域

			// The character at the index is removed and the index steps back to the one before it;
			// e.g. SubIndex 4 removes that character and leaves SubIndex 3.
			DeleteChar(_ciCurrent);

			//退一个位置
			_ciCurrent.SubIndex -= 1;

			// The region is taken again after the delete, so both the old and the shifted layout
			// are repainted.
			rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			if (_bParagraphHeightChanged)
			{
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(_rtClip);
			}
			Invalidate(rgn);
			SetCaret(_ciCurrent);

			// The undo record holds the deleted character and the index after the step back.
			job.Index = _ciCurrent.Copy();
			_lsJobRecordUndo.Add(job);

		}
		/// <summary>
		/// 重作删除一个段落
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoUnionParagraphs(JobRecord jrRedo)
		{
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择，从这里可以看出，执行删除段落之前，不能进行选择操作
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			_ciCurrent = jrRedo.Index.Copy();

			// The first row of the first paragraph has nothing before it to join, so the method
			// returns without pushing an undo record.
			if ((_ciCurrent.RowIndex == 0) && (_ciCurrent.ParagraphIndex == 0))
			{
				return;
			}

			#region Execute
			// Row 0 of a later paragraph: the whole paragraph is merged into the previous one.
			if ((_ciCurrent.ParagraphIndex != 0) && (_ciCurrent.RowIndex == 0))
			{
				// lastEndOfRow is the last character of the previous paragraph's last row, which
				// is where the joined text begins.
				CharIndex lastEndOfRow = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
				lastEndOfRow.RowIndex = this._paragraphItems[lastEndOfRow.ParagraphIndex].RowCount - 1;
				lastEndOfRow.SubIndex = this._paragraphItems[lastEndOfRow.ParagraphIndex].GetRowLength(lastEndOfRow.RowIndex) - 1;

				//需要更新的区
				if (_urInvalidateRange.StartIndex > lastEndOfRow)
				{
					_urInvalidateRange.StartIndex = lastEndOfRow;
				}
				// Repainting spans from the join point to the end of the text, because every
				// following paragraph moves.
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域

				//进行合并
				ParagraphItem thisPara = this._paragraphItems[this._ciCurrent.ParagraphIndex];
				// The paragraph is removed before pasting, and since it follows the previous one,
				// lastEndOfRow.ParagraphIndex still names the previous paragraph.
				this._paragraphItems.RemoveAt(this._ciCurrent.ParagraphIndex);
				ParagraphItem preParaLine = this._paragraphItems[lastEndOfRow.ParagraphIndex];
				// Its first row is pasted into the previous paragraph's last row. Its other rows
				// move as whole rows, using the same remove-and-step-back loop as UnionParagraphs.
				preParaLine.Paste(lastEndOfRow, thisPara.GetRowCharItems(0), 0, thisPara.GetRowLength(0));
				thisPara.RemoveRowItem(0);
				for (int i = 0; i < thisPara.RowCount; ++i)
				{
					preParaLine.AddRowItem(thisPara.GetRow(i));
					thisPara.RemoveRowItem(i);
					--i;
				}

				//垂直方向排列行
                if (!this.VerticalText)
				{
					// Following paragraphs are restacked edge to edge; e.g. previous at Y 100 with
					// Height 30, then heights 20 and 25, places them at Y 130 and 150.
					int rowY = preParaLine.Y + preParaLine.Height;
					for (int i = lastEndOfRow.ParagraphIndex + 1; i < this._paragraphItems.Count; ++i)
					{
						this._paragraphItems[i].Y = rowY;
						rowY += this._paragraphItems[i].Height;
					}
				}
				else
				{
					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
					{
						// In the 2700 types, paragraphs stack leftward, so X decreases by each
						// Height.
						int rowX = preParaLine.X - preParaLine.Height;
						for (int i = lastEndOfRow.ParagraphIndex + 1; i < this._paragraphItems.Count; ++i)
						{
							this._paragraphItems[i].X = rowX;
							rowX -= this._paragraphItems[i].Height;
						}
					}
                    else if(VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{
						int rowY = preParaLine.Y + preParaLine.Height;
						for (int i = lastEndOfRow.ParagraphIndex + 1; i < this._paragraphItems.Count; ++i)
						{
							this._paragraphItems[i].Y = rowY;
							rowY += this._paragraphItems[i].Height;
						}
					}
                    else
					{
						// The remaining vertical types stack rightward, so X increases by each
						// Height.
						int rowX = preParaLine.X + preParaLine.Height;
						for (int i = lastEndOfRow.ParagraphIndex + 1; i < this._paragraphItems.Count; ++i)
						{
							this._paragraphItems[i].X = rowX;
							rowX += this._paragraphItems[i].Height;
						}
					}
				}

				// The caret lands on the join point, and the repaint range runs from there to the
				// end.
				_ciCurrent = lastEndOfRow;
                this.SetCaret(this._ciCurrent);
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				_updatingMode = UpdatingMode.Range;
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
				Invalidate(rgn);
			}
			else
			{
				// For a row above 0, that row is joined onto the end of the row before it in the
				// same paragraph, located with GetPreviousCharIndex.
				CharIndex lastEndOfRow = GetPreviousCharIndex(this._ciCurrent);
				if (_urInvalidateRange.StartIndex > lastEndOfRow)
				{
					_urInvalidateRange.StartIndex = lastEndOfRow;
				}
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
				ParagraphItem paragraph = this._paragraphItems[this._ciCurrent.ParagraphIndex];
				paragraph.Paste(lastEndOfRow, paragraph.GetRowCharItems(this._ciCurrent.RowIndex), 0, paragraph.GetRowLength(this._ciCurrent.RowIndex));
				paragraph.RemoveRowItem(this._ciCurrent.RowIndex);
				// The paragraph rewraps its rows, and paragraphs from this one onward are
				// realigned.
				paragraph.RealignRows();
				RealignParagraphs(lastEndOfRow.ParagraphIndex);
				_ciCurrent = lastEndOfRow;
                this.SetCaret(this._ciCurrent);
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				_updatingMode = UpdatingMode.Range;
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
				Invalidate(rgn);
			}



			// The undo record stores only the join index.
			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.UnionParagraphs;
			job.Index = _ciCurrent.Copy();
			_lsJobRecordUndo.Add(job);
			#endregion
		}
		/// <summary>
		/// 重作删除区
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoDeleteRange(JobRecord jrRedo)
		{
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			// The sorted range makes StartIndex the earlier end. The deleted characters are
			// captured before DeleteRange removes them.
			_urSelectedRange = jrRedo.Range.Sorted();
			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.DeleteRange;
			job.Range = jrRedo.Range;
			job.RangeData = GetSelectedCharItems(this._urSelectedRange);
			// The row count before deletion is kept so a drop from two rows to one can be
			// detected.
			int tempRow = this.RowCount;
			rgn.Union(GetUpdateRangeRgn(_urSelectedRange));    //添加必须通过paint处理的区域		
			DeleteRange(this._urSelectedRange);

			_urInvalidateRange.Union(this._urSelectedRange);
			// The caret goes to the start of the deleted range.
			_ciCurrent = this._urSelectedRange.StartIndex.Copy();
			_urSelectedRange.Clear();
			_updatingMode = UpdatingMode.Range;
			if (_bParagraphsUnited)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(_rtClip);
			}
			if (_bParagraphHeightChanged)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
				rgn.Union(_rtClip);
			}
			Invalidate(rgn);
			SetCaret(_ciCurrent);
			ShowCaret();
			// When the deletion collapses two rows into one, job.Data is set to 2. An empty
			// paragraph is then appended one first-paragraph height below the top-left, using the
			// font at the end of the repaint range.
			if (tempRow == 2 && this.RowCount == 1)
			{
				job.Data = 2;
				Point ptRowLocation = this._ptTopLeft;
				ptRowLocation.Y = ptRowLocation.Y + this._paragraphItems[0].Height;
				ParagraphItem itemTemp = new ParagraphItem(this, ptRowLocation, GetFont(GetFontIndex(this._urInvalidateRange.EndIndex)));
				this._paragraphItems.Add(itemTemp);
			}
			job.Index = _ciCurrent.Copy();
			this._lsJobRecordUndo.Add(job);
		}

		/// <summary>
		/// 重作拆分段落
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoSplitParagraph(JobRecord jrRedo)
		{
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}

			//如果保留了要替换的区域，执行替换。
			//否则，不执行替换，仅插入段落。SplitParagraph要传入字符索引变量进行拆分，否则只能在插入的位置上拆分

			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.SplitParagraph;

			// A recorded range means a selection was replaced: the range is deleted first, and the
			// split happens at its start.
			if (jrRedo.Range != null)
			{
				_urSelectedRange = jrRedo.Range.Copy();

			}
			if (!this._urSelectedRange.IsEmpty())
			{
				job.Range = _urSelectedRange.Sorted();
				job.RangeData = GetSelectedCharItems(this._urSelectedRange);
				// The region is assigned rather than unioned, and it is emptied after this first
				// Invalidate so the split's repaint starts fresh.
				rgn = GetUpdateRangeRgn(_urSelectedRange);    //添加必须通过paint处理的区域		
				DeleteRange(this._urSelectedRange);

				_urInvalidateRange.Union(this._urSelectedRange);
				_urSelectedRange.Clear();
				this._ciCurrent = job.Range.StartIndex.Copy();
				_updatingMode = UpdatingMode.Range;
				if (_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(_rtClip);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
					rgn.Union(_rtClip);
				}
				Invalidate(rgn);
				SetCaret(_ciCurrent);
				ShowCaret();
				rgn.MakeEmpty();
			}
			else
			{
				this._ciCurrent = jrRedo.Index.Copy();
			}

			// The undo record is pushed before the split and holds the split point.
			job.Index = this._ciCurrent.Copy();
			this._lsJobRecordUndo.Add(job);


			ParagraphItem currentparagraphItem = this._paragraphItems[_ciCurrent.ParagraphIndex];
			ParagraphItem newparagraphItem = null;
			// Unless the caret sits at the end of the last row of the last paragraph, everything
			// from the caret to the end must be repainted.
			if (this._ciCurrent.ParagraphIndex != this._paragraphItems.Count - 1 || !IsEndOfRow(this._ciCurrent))
			{
				_urInvalidateRange.StartIndex = this._ciCurrent;
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			}
			// At the end of a paragraph, a new empty paragraph is placed next to it along the flow
			// direction. Otherwise Split moves the text after the caret into a new paragraph
			// placed there.
			if (this.IsEndOfParagraph(_ciCurrent))
			{
				//在文本的末尾敲回车
                if (!VerticalText)
				{
					// In horizontal text the new paragraph sits directly below, at Y plus the
					// current paragraph's height.
					newparagraphItem = new ParagraphItem(this, new Point(currentparagraphItem.X, currentparagraphItem.Y + currentparagraphItem.Height));

				}
				else
				{

					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
					{
						newparagraphItem = new ParagraphItem(this, new Point(currentparagraphItem.X - currentparagraphItem.Height, currentparagraphItem.Y));

					}
                    else if(VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{

						newparagraphItem = new ParagraphItem(this, new Point(currentparagraphItem.X, currentparagraphItem.Y + currentparagraphItem.Height));

					}
                    else
					{
						newparagraphItem = new ParagraphItem(this, new Point(currentparagraphItem.X + currentparagraphItem.Height, currentparagraphItem.Y));

					}
				}

				this._paragraphItems.Insert(this._ciCurrent.ParagraphIndex + 1, newparagraphItem);
			}
			else
			{
				newparagraphItem = currentparagraphItem.Split(this._ciCurrent);

                if (!VerticalText)
				{
					newparagraphItem.Location = new Point(currentparagraphItem.X, currentparagraphItem.Y + currentparagraphItem.Height);

				}
                else
				{

					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
					{
						newparagraphItem.Location = new Point(currentparagraphItem.X - currentparagraphItem.Height, currentparagraphItem.Y);

					}
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{
						newparagraphItem.Location = new Point(currentparagraphItem.X, currentparagraphItem.Y + currentparagraphItem.Height);

					}
                    else
					{
						newparagraphItem.Location = new Point(currentparagraphItem.X + currentparagraphItem.Height, currentparagraphItem.Y);

					}
				}

				_paragraphItems.Insert(this._ciCurrent.ParagraphIndex + 1, newparagraphItem);
			}

			// Paragraphs from the new one onward are realigned. The caret then moves to the new
			// paragraph's row 0 with SubIndex -1, before its first character.
			RealignParagraphs(this._ciCurrent.ParagraphIndex + 1);

			_ciCurrent.ParagraphIndex++;
			_ciCurrent.RowIndex = 0;
			_ciCurrent.SubIndex = -1;
			this.SetCaret(this._ciCurrent);

			// Checked again after the split, because the caret has moved into the new paragraph.
			if (this._ciCurrent.ParagraphIndex != this._paragraphItems.Count - 1 || !IsEndOfRow(this._ciCurrent))
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域		
				_updatingMode = UpdatingMode.Range;
				Invalidate(rgn);
			}
		}
		/// <summary>
		/// 重作剪切
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoCut(JobRecord jrRedo)
		{
			Region rgn = new Region(Rectangle.Empty);	//创建空区域

			//清除选择
			if (!_urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Sorted();
				_urSelectedRange.Clear();
				_updatingMode = UpdatingMode.Range;
			}
			// Follows the same steps as RedoDeleteRange, but first puts the cut characters on the
			// Windows Forms clipboard, which requires an STA thread.
			_urSelectedRange = jrRedo.Range.Sorted();

			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.Cut;
			job.Range = jrRedo.Range;
			job.RangeData = this.GetSelectedCharItems(this._urSelectedRange);
			int tempRow = this.RowCount;
			Clipboard.SetDataObject(GetCopyCharItems(job.Range));
			rgn.Union(GetUpdateRangeRgn(_urSelectedRange));    //添加必须通过paint处理的区域		
			DeleteRange(this._urSelectedRange);

			_urInvalidateRange.Union(this._urSelectedRange);
			_ciCurrent = this._urSelectedRange.StartIndex.Copy();
			this._urSelectedRange.Clear();
			_updatingMode = UpdatingMode.Range;
			if (_bParagraphsUnited)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(_rtClip);
			}
			if (_bParagraphHeightChanged)
			{
				_urInvalidateRange.EndIndex = GetLastCharIndex();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
				rgn.Union(_rtClip);
			}
			Invalidate(rgn);
			SetCaret(_ciCurrent);
			ShowCaret();
			// Same two-rows-to-one handling as in RedoDeleteRange, including the job.Data marker.
			if (tempRow == 2 && this.RowCount == 1)
			{
				job.Data = 2;
				Point ptRowLocation = this._ptTopLeft;
				ptRowLocation.Y = ptRowLocation.Y + this._paragraphItems[0].Height;
				ParagraphItem itemTemp = new ParagraphItem(this, ptRowLocation, GetFont(GetFontIndex(this._urInvalidateRange.EndIndex)));
				this._paragraphItems.Add(itemTemp);
			}
			job.Index = _ciCurrent.Copy();
			this._lsJobRecordUndo.Add(job);

		}
		/// <summary>
		/// 重作粘贴
		/// </summary>
		/// <param name="jrRedo"></param>
		private void RedoPaste(JobRecord jrRedo)
		{
			JobRecord job = new JobRecord();
			job.JobType = JobRecordTypes.Paste;
			// The row count is taken before any deletion, so the check after pasting compares
			// against the state before both steps.
			int tempRow = RowCount;
			Region rgn = new Region(Rectangle.Empty);	//创建空区域
			//清除选择
			if (!this._urSelectedRange.IsEmpty())
			{
				_urInvalidateRange = _urSelectedRange.Copy();

				this._urSelectedRange.Clear();
				rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
			}
			_updatingMode = UpdatingMode.Range;
			// A recorded range means the paste replaced a selection: the range is deleted and the
			// paste goes to its start. Otherwise the paste goes to the recorded index.
			if (jrRedo.Range != null)
			{
				_urSelectedRange = jrRedo.Range.Copy();
				job.Range = _urSelectedRange.Copy();
				job.RangeData = this.GetSelectedCharItems(this._urSelectedRange);
				rgn.Union(GetUpdateRangeRgn(_urSelectedRange));    //添加必须通过paint处理的区域		
				DeleteRange(this._urSelectedRange);

				_urInvalidateRange.Union(this._urSelectedRange);
				_urSelectedRange.Clear();

				this._ciCurrent = jrRedo.Range.Sorted().StartIndex.Copy();
				if (_bParagraphsUnited)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(_rtClip);
					// When the deletion merged paragraphs, the row count from before the paste is
					// stored in job.Data.
					job.Data = tempRow;
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));    //添加必须通过paint处理的区域
					rgn.Union(_rtClip);
				}
				Invalidate(rgn);
			}
			else
			{
				_ciCurrent = jrRedo.Index.Copy();
			}
			job.Index = _ciCurrent.Copy();
			// The recorded list of CharItems is pasted at the caret, after job.Index has captured
			// the paste position.
			PasteCharItems(this._ciCurrent, (List<CharItem>)jrRedo.Data);
			// As in RedoDeleteRange an empty paragraph is appended, but job.Data is not set to 2
			// here.
			if (tempRow == 2 && this.RowCount == 1)
			{
				Point ptRowLocation = this._ptTopLeft;
				ptRowLocation.Y = ptRowLocation.Y + this._paragraphItems[0].Height;
				ParagraphItem pli = new ParagraphItem(this, ptRowLocation, GetFont(GetFontIndex(this._urInvalidateRange.EndIndex)));
				this._paragraphItems.Add(pli);
			}
			// IndexAddtional takes the end index of _urSelectedRange as it stands after
			// PasteCharItems returns.
			job.IndexAddtional = this._urSelectedRange.EndIndex.Copy();
			this._lsJobRecordUndo.Add(job);
		}

		#endregion;
		
	}
}
