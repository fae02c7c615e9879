/*
 * Applies character formatting (italic, bold, underline, superscript, subscript, rim, shading,
 * spacing and effects) to a range of a GText's paragraphs, and also restacks paragraphs, drops
 * unused fonts, merges paragraphs and deletes text. Each range setter locks the object, clears the
 * redo list, and fills a SetFont JobRecord with the range's font indexes before and after the
 * change. It forwards the change to every ParagraphItem in the range, switches to range
 * repainting, invalidates, and then pushes the record onto the undo list. Setters that can change
 * a paragraph's height shift the later paragraphs along the stacking axis that VerticalText and
 * VerticalType select; RealignParagraphs and UnionParagraphs use the same four-way choice.
 * Deleting across paragraphs ends in UnionParagraphs, which widens _rtClip for a later repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace MyGraphics
{
	public partial class GText : GBase
	{
		#region 字体操作
		/// <summary>
		/// 设置字体斜体
		/// </summary>
		/// <param name="bItalic">true为斜体,false为非</param>
		/// <param name="range">执行操作的范围</param>
		private void SetFontItalic(bool bItalic, UpdateRange range)
		{
			lock (this)
			{
				// A new edit makes every redone step stale, so the redo list is emptied before
				// anything changes.
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				// RangeData keeps the font indexes from before the change and Data gets the ones
				// from after it, so the one record can be used in both directions.
				jr.RangeData = GetFontIndexs(range);
				// nStartParagraph is the first paragraph whose height changed, or -1 while none
				// has; nHeightPluse is one paragraph's height change; nHeightSum is the running
				// total used to shift the paragraphs after it.
				int nStartParagraph = -1, nHeightPluse = 0, nHeightSum = 0;
				// The region is taken before the change so that the repaint also covers the area
				// the old glyphs filled.
				Region rgnTemp = GetUpdateRangeRgn(range);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					// Height is read before and after the paragraph applies the style, so the
					// difference is that paragraph's growth; a negative value means it shrank.
					nHeightPluse = _paragraphItems[i].Height;
					_paragraphItems[i].SetFontItalic(bItalic, range);
					nHeightPluse = _paragraphItems[i].Height - nHeightPluse;
					// Paragraphs up to and including the first one that changes keep their
					// position. Each paragraph after it moves by the growth of all changed
					// paragraphs before it. Example: paragraphs 2..4 where 2 grows by 4 and 3 by
					// 2. Paragraph 3 moves by 4, making the sum 6, and paragraph 4 moves by 6.
					if (nStartParagraph == -1)
					{
						if (nHeightPluse != 0)
						{
							nStartParagraph = i;
							nHeightSum += nHeightPluse;
						}
					}
					else
					{
						// Horizontal text stacks paragraphs downward. The two Escapement2700 types
						// stack them to the left, so X falls. Escapement0_Orientation0 and
						// Escapement900 stack them downward, and any other vertical type stacks
						// them to the right.
						if (!VerticalText)
						{
							_paragraphItems[i].Y += nHeightSum;
						}else
							if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
						{
							_paragraphItems[i].X -= nHeightSum;
						}else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else
						{
							_paragraphItems[i].X += nHeightSum;
						}
						// The total is updated only after this paragraph has moved, because a
						// paragraph is shifted by the growth of the ones before it and not by its
						// own.
						nHeightSum += nHeightPluse;
					}
				}
				// The current selection's area is added so that its highlight is redrawn together
				// with the changed text.
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				// ParagraphHeightChanged is called only when some paragraph in the range changed
				// height; it gets the end of the range and the total change.
				if (nStartParagraph != -1)
				{
					ParagraphHeightChanged(range.EndIndex, nHeightSum);
				}
				// When _bParagraphHeightChanged is set, the invalidate range is widened to run
				// from row 0 to the last character, and _rtClip joins the repaint region.
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.StartRowIndex = 0;
					_urInvalidateRange.StartSubIndex = -1;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnTemp.Union(_rtClip);
				}
				Invalidate(rgnTemp);
				// The font indexes are read again after the change, so Data holds the new state
				// for redo.
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				// The callback gets the undo and redo counts after the push, for example (5, 0)
				// after the fifth edit.
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置粗体
		/// </summary>
		/// <param name="bBold">是否是粗体</param>
		/// <param name="range">范围</param>
		private void SetFontBold(bool bBold, UpdateRange range)
		{
			// Follows the same steps as SetFontItalic, except that each paragraph applies bold,
			// which can likewise change its height and shift the paragraphs that follow.
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				int nStartParagraph = -1, nHeightPluse = 0, nHeightSum = 0;
				Region rgnTemp = GetUpdateRangeRgn(range);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					nHeightPluse = _paragraphItems[i].Height;
					_paragraphItems[i].SetFontBold(bBold, range);
					nHeightPluse = _paragraphItems[i].Height - nHeightPluse;
					if (nStartParagraph == -1)
					{
						if (nHeightPluse != 0)
						{
							nStartParagraph = i;
							nHeightSum += nHeightPluse;
						}
					}
					else
					{
						if (!VerticalText)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
						{
							_paragraphItems[i].X -= nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else
						{
							_paragraphItems[i].X += nHeightSum;
						}
						nHeightSum += nHeightPluse;
					}
				}
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				if (nStartParagraph != -1)
				{
					ParagraphHeightChanged(range.EndIndex, nHeightSum);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.StartRowIndex = 0;
					_urInvalidateRange.StartSubIndex = -1;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnTemp.Union(_rtClip);
				}
				Invalidate(rgnTemp);
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置字体下划线
		/// </summary>
		/// <param name="bUnderLine">是否是下划线</param>
		/// <param name="range">范围</param>
		private void SetFontUnderLine(bool bUnderLine, UpdateRange range)
		{
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				// With a single paragraph in paragraphitem and FontRim off, the block moves up 3
				// when the underline is turned on and back down 3 when it is turned off.
				// SetFontRim does the opposite, so the net 3-pixel lift is present only while the
				// underline is on and the rim is off.
				if (paragraphitem.Count == 1)
				{
					Point pt = new Point();
					pt = paragraphitem[0].Location;
					if (FontRim == false)
						if (bUnderLine)
						{
							pt.Offset(0, -3);
						}
						else
						{
							pt.Offset(0, 3);
						}
					paragraphitem[0].Location = pt;
				}
				// Underlining does not change paragraph heights, so no paragraphs are shifted and
				// only the range itself is repainted.
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					_paragraphItems[i].SetFontUnderLine(bUnderLine, range);
				}
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置字体上标
		/// </summary>
		/// <param name="bSuperscript">false|true</param>
		/// <param name="range">范围</param>
		private void SetFontSuperscript(bool bSuperscript, UpdateRange range)
		{
			// Performs the same height and shift steps as SetFontItalic with superscript, and then
			// re-checks the page width and re-applies the alignment.
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				int nStartParagraph = -1, nHeightPluse = 0, nHeightSum = 0;
				Region rgnTemp = GetUpdateRangeRgn(range);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					nHeightPluse = _paragraphItems[i].Height;
					_paragraphItems[i].SetFontSuperscript(bSuperscript, range);
					nHeightPluse = _paragraphItems[i].Height - nHeightPluse;
					if (nStartParagraph == -1)
					{
						if (nHeightPluse != 0)
						{
							nStartParagraph = i;
							nHeightSum += nHeightPluse;
						}
					}
					else
					{
						if (!VerticalText)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
						{
							_paragraphItems[i].X -= nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else
						{
							_paragraphItems[i].X += nHeightSum;
						}
						nHeightSum += nHeightPluse;
					}
				}
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				if (nStartParagraph != -1)
				{
					ParagraphHeightChanged(range.EndIndex, nHeightSum);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.StartRowIndex = 0;
					_urInvalidateRange.StartSubIndex = -1;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnTemp.Union(_rtClip);
				}
				// The repaint goes through _pnlParent with the region converted to client
				// coordinates, not through this object's own Invalidate.
				_pnlParent.Invalidate(RegionToClient(rgnTemp));
				//设置上标、下标时自动加减完超出后会跳页造成数据混乱，故设置上下标时加判断
				if (RowItem.selectauto[RowItem.currentpage] == 1 && Width < 389 && _sfPageValidSize.Width <= 389 && Width != _sfPageValidSize.Width)  //SP3 、SP4系列的主页面最大宽度都是389像素
				{
					if (Width < 389)
					{
						RowItem.adddelegate(Width);
					}
					else
					{
						RowItem.adddelegate(1000);//多段字符太多
						if (_ldLanguage == SP_Editor.LanguageDef.chinese)
							throw new Exception("设置上标失败！内容超长！");
						if (_ldLanguage == SP_Editor.LanguageDef.english)
							throw new Exception("Set Superscript failed! Segment length exceeds limit!");
					}
				}
				// For centered text, the offset given to EndDrag is page offset plus margin plus
				// half the free width, plus 0.5 so that the int cast rounds, minus _ptTopLeft.X.
				// Example: 10 + 5 + (200 - 120) / 2 + 0.5 - 30 = 25.5, which becomes 25.
				if (_ntextalign == TextAlign.Center)
				{
					// Each of the two lines of a double line gets the same centered position,
					// minus how far that line already starts from _ptTopLeft.X, so its value is
					// its own remaining shift.
					if (isDline)
					{
						doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
						doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
					}
					EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X), 0);
				}
				else if (_ntextalign == TextAlign.Left)
				{
					if (isDline)
					{
						doublelineOffsetWidth[0] = 0;
						doublelineOffsetWidth[1] = 0;
					}
					EndDrag(0, 0);
				}
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置字体下标
		/// </summary>
		/// <param name="bSubscript">false|true</param>
		/// <param name="range">范围</param>
		private void SetFontSubscript(bool bSubscript, UpdateRange range)
		{
			// Mirrors SetFontSuperscript with subscript: height-driven shifts, a repaint through
			// _pnlParent, the width check and re-alignment.
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				int nStartParagraph = -1, nHeightPluse = 0, nHeightSum = 0;
				Region rgnTemp = GetUpdateRangeRgn(range);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					nHeightPluse = _paragraphItems[i].Height;
					_paragraphItems[i].SetFontSubscript(bSubscript, range);
					nHeightPluse = _paragraphItems[i].Height - nHeightPluse;
					if (nStartParagraph == -1)
					{
						if (nHeightPluse != 0)
						{
							nStartParagraph = i;
							nHeightSum += nHeightPluse;
						}
					}
					else
					{
						if (!VerticalText)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
						{
							_paragraphItems[i].X -= nHeightSum;
						}
						else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							_paragraphItems[i].Y += nHeightSum;
						}
						else
						{
							_paragraphItems[i].X += nHeightSum;
						}
						nHeightSum += nHeightPluse;
					}
				}
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				if (nStartParagraph != -1)
				{
					ParagraphHeightChanged(range.EndIndex, nHeightSum);
				}
				if (_bParagraphHeightChanged)
				{
					_urInvalidateRange.StartRowIndex = 0;
					_urInvalidateRange.StartSubIndex = -1;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgnTemp.Union(_rtClip);
				}
				_pnlParent.Invalidate(RegionToClient(rgnTemp));
				//设置上标、下标时自动加减完超出后会跳页造成数据混乱，故设置上下标时加判断
				if (RowItem.selectauto[RowItem.currentpage] == 1 && Width < 389 && _sfPageValidSize.Width <= 389 && Width != _sfPageValidSize.Width)
				{
					if (Width < 389)
					{
						RowItem.adddelegate(Width);
					}
					else
					{
						RowItem.adddelegate(1000);//多段字符太多
						if (_ldLanguage == SP_Editor.LanguageDef.chinese)
							throw new Exception("设置下标失败！内容超长！");
						if (_ldLanguage == SP_Editor.LanguageDef.english)
							throw new Exception("Set Subscript failed! Segment length exceeds limit!");
					}
				}
				if (_ntextalign == TextAlign.Center)
				{
					if (isDline)
					{
						doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
						doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
					}
					EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X), 0);
				}
				else if (_ntextalign == TextAlign.Left)
				{
					if (isDline)
					{
						doublelineOffsetWidth[0] = 0;
						doublelineOffsetWidth[1] = 0;
					}
					EndDrag(0, 0);
				}
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置字体镶边
		/// </summary>
		/// <param name="bRim">是否是镶边字体</param>
		/// <param name="range">执行操作的范围</param>
		private void SetFontRim(bool bRim, UpdateRange range)
		{
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				// With a single paragraph and the underline on, turning the rim on moves the block
				// down 3 and turning it off moves it up 3. This undoes or restores the lift that
				// SetFontUnderLine applies to underlined text without a rim.
				if (paragraphitem.Count == 1)
				{
					Point pt = new Point();
					pt = paragraphitem[0].Location;
					if (bRim)
					{
						if (FontUnderLine)
							pt.Offset(0, 3);
					}
					else
						if (FontUnderLine)
						pt.Offset(0, -3);
					paragraphitem[0].Location = pt;

				}
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					_paragraphItems[i].SetFontRim(bRim, range);
				}
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// 设置阴影
		/// </summary>
		/// <param name="bShading">是否设置阴影</param>
		/// <param name="hsShadingStyle">阴影样式</param>
		public void SetFontShading(bool bShading, WndAPI.HatchStyles hsShadingStyle)
		{
			// The current font is the style for new typing. When it already has this shading and
			// style, nothing happens, not even on the selection.
			if (_tfCurrentFont.Shading == bShading && _tfCurrentFont.ShadingStyle == hsShadingStyle)
			{
				return;
			}
			else
			{
				_tfCurrentFont.Shading = bShading;
				_tfCurrentFont.ShadingStyle = hsShadingStyle;
			}
			// The selection is restyled only when it is non-empty. It is passed sorted so that
			// start comes before end for the paragraph loop.
			if (!_urSelectedRange.IsEmpty())
				SetFontShading(bShading, hsShadingStyle, _urSelectedRange.Sorted());
		}
		/// <summary>
		/// 设置阴影
		/// </summary>
		/// <param name="bShading">是否设置阴影</param>
		/// <param name="hsShadingStyle">阴影样式</param>
		/// <param name="range">要设置的范围</param>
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
					// Shading does not change heights, so no paragraphs are shifted and only the
					// range is repainted.
					_paragraphItems[i].SetFontShading(bShading, hsShadingStyle, range);
				}
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		#endregion
		#region 字符操作
		#region 全选设置(过时代码,指定段内的全选间隔功能采用 如下代码的思路!)
		/// <summary>
		/// 设置文字间隔
		/// </summary>
		/// <param name="fTextJustification">间隔值</param>
		/// <param name="range">范围</param>
		private void SetTextJustification(float fTextJustification, UpdateRange range)
		{
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				// The selection's region before and after the change is combined, because spacing
				// changes the width and the highlight must be redrawn at both sizes.
				Region rgnTemp = GetUpdateRangeRgn(_urSelectedRange);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					_paragraphItems[i].SetTextJustification(fTextJustification, range);
				}
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				Invalidate(rgnTemp);
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		/// <summary>
		/// Trial run on a copy, gt. The spacing is applied to the copy first, and the method throws
		/// if the result is wider than the page's valid width under the page's selectauto setting.
		/// The exceptions are thrown only when _ldLanguage is chinese or english. The copy is
		/// disposed only when no exception is thrown.
		/// </summary>
		private void GTSetTextJustificationAll(GText gt, float fTextJustification, UpdateRange ur)
		{
			gt.SetTextJustification(fTextJustification, ur);
			if (gt.Width > _sfPageValidSize.Width)
			{
				if (RowItem.selectauto[RowItem.currentpage] == 1)
				{
					if (gt.Width < 389 && _sfPageValidSize.Width <= 389)  //SP4四通道系列的主页面最大宽度是389像素
					{
						if (gt.Width >= 389)
						{
							if (_ldLanguage == SP_Editor.LanguageDef.chinese)
								throw new Exception("设置字符间隔失败！内容超长！");
							if (_ldLanguage == SP_Editor.LanguageDef.english)
								throw new Exception("Set character spacing failed! Segment length exceeds limit!");
						}
					}
					else  //宽度需要分段
					{
						RowItem.adddelegate(1000);//多段字符太多!两段同时分
						if (_ldLanguage == SP_Editor.LanguageDef.chinese)
							throw new Exception("设置字符间隔失败！内容超长！");
						if (_ldLanguage == SP_Editor.LanguageDef.english)
							throw new Exception("Set character spacing failed! Segment length exceeds limit!");
					}
				}
				else  //主窗口分段为0
				{
					if (_ldLanguage == SP_Editor.LanguageDef.chinese)
						throw new Exception("设置字符间隔失败！内容超长！");
					if (_ldLanguage == SP_Editor.LanguageDef.english)
						throw new Exception("Set character spacing failed! Segment length exceeds limit!");
				}
			}
			gt.Dispose();
			gt = null;
			System.GC.Collect();
		}
		/// <summary>
		/// 本图文框所有字符的设置字符间隔功能
		/// </summary>
		/// <param name="fTextJustification">间隔值</param>
		public void SetTextJustificationAll(float fTextJustification)
		{
			lock (this)
			{
				// The range covers the whole text, from paragraph 0, row 0, sub-index -1 (before
				// the first character) to the last character.
				UpdateRange range = new UpdateRange();
				range.StartIndex = new CharIndex(0, 0, -1);
				range.EndIndex = this.GetLastCharIndex();
				Region rgnTemp = this.GetRgn();
				// Without automatic truncation, the trial on a copy can throw before this object
				// is changed, which leaves the text as it was.
				if (!_bAutoTruncation)
				{
					GText gt = (GText)Copy();
					GTSetTextJustificationAll(gt, fTextJustification, range);
				}
				// The spacing is applied to each paragraph. Unlike the range setters, this adds no
				// undo record and leaves the redo list untouched.
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					_paragraphItems[i].SetTextJustification(fTextJustification, range);
				}
				// Here the width is passed to RowItem.adddelegate only when it grows past the
				// valid page width while staying under 389.
				if (RowItem.selectauto[RowItem.currentpage] == 1 && Width < 389 && _sfPageValidSize.Width <= 389 && Width > _sfPageValidSize.Width)  //SP3 、SP4系列的主页面最大宽度都是389像素
				{
					if (Width < 389)
					{
						RowItem.adddelegate(Width);
					}
					else
					{
						RowItem.adddelegate(1000);//多段字符太多
						if (_ldLanguage == SP_Editor.LanguageDef.chinese)
							throw new Exception("设置字符间隔失败！内容超长！");
						if (_ldLanguage == SP_Editor.LanguageDef.english)
							throw new Exception("Set character spacing failed! Segment length exceeds limit!");
					}
				}
				if (_ntextalign == TextAlign.Center)
				{
					if (isDline)
					{
						doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
						doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
					}
					EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X), 0);
				}
				else if (_ntextalign == TextAlign.Left)
				{
					if (isDline)
					{
						doublelineOffsetWidth[0] = 0;
						doublelineOffsetWidth[1] = 0;
					}
					EndDrag(0, 0);
				}
				// The region of the whole object before and after the change is repainted, since
				// its size may have changed.
				rgnTemp.Union(this.GetRgn());
				Invalidate(rgnTemp);
				// The typing font is read again from the caret's position, because the font under
				// the caret may have been replaced.
				_tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
			}
		}
		#endregion
		#region 相同字体之间的设置,指定字符选择后的范围选择(新代码)
		/// <summary>
		/// 设置特效
		/// </summary>
		/// <param name="te">特效</param>
		/// <param name="range">范围</param>
		private void SetTextEffect(TextEffect te, UpdateRange range)
		{
			lock (this)
			{
				_lsJobRecordRedo.Clear();
				JobRecord jr = new JobRecord();
				jr.JobType = JobRecordTypes.SetFont;
				jr.Range = range.Copy();
				jr.RangeData = GetFontIndexs(range);
				// Takes the same steps as SetTextJustification: a new text effect changes no
				// paragraph positions, and the selection's region is repainted before and after
				// the change.
				Region rgnTemp = GetUpdateRangeRgn(_urSelectedRange);
				for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
				{
					_paragraphItems[i].SetTextEffect(te, range);
				}
				_updatingMode = UpdatingMode.Range;
				_urInvalidateRange = range.Copy();
				rgnTemp.Union(GetUpdateRangeRgn(_urSelectedRange));
				Invalidate(rgnTemp);
				jr.Data = GetFontIndexs(range);
				_lsJobRecordUndo.Add(jr);
				if (_undoRedoCallBack != null)
					_undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
			}
		}
		#endregion
		#endregion
		#region 段落操作
		/// <summary>
		/// 段落对齐
		/// </summary>
		private void RealignParagraphs()
		{
			lock (this)
			{
				// A single paragraph is just placed at _ptTopLeft. Otherwise each paragraph starts
				// where the one before it ends along the stacking axis, beginning at _ptTopLeft.
				if (_paragraphItems.Count == 1)
				{
					_paragraphItems[0].Location = _ptTopLeft;
					return;
				}
				Point ptTemp = _ptTopLeft;
				if (!VerticalText)
				{
					for (int i = 0; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.Y += _paragraphItems[i].Height;
					}
				}
				else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
				{
					for (int i = 0; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.X -= _paragraphItems[i].Height;
					}
				}
				else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
				{
					for (int i = 0; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.Y += _paragraphItems[i].Height;
					}
				}
				else
				{
					for (int i = 0; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.X += _paragraphItems[i].Height;
					}
				}
			}
		}
		/// <summary>
		/// 段落对齐指定从某一段开始
		/// </summary>
		/// <param name="nStartIndex">段落起始索引</param>
		private void RealignParagraphs(int nStartIndex)
		{
			lock (this)
			{
				// Nothing is done for a single paragraph or a negative start.
				if (_paragraphItems.Count == 1 || nStartIndex < 0)
				{
					return;
				}
				Point ptTemp = _ptTopLeft;
				// Start 0 is anchored at _ptTopLeft. A later start keeps that paragraph's current
				// location and restacks only the paragraphs after it.
				if (nStartIndex > 0)
				{
					ptTemp = _paragraphItems[nStartIndex].Location;
				}
				if (!VerticalText)
				{
					for (int i = nStartIndex; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.Y += _paragraphItems[i].Height;
					}
				}
				else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
				{
					for (int i = nStartIndex; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.X -= _paragraphItems[i].Height;
					}
				}
				else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
				{
					for (int i = nStartIndex; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.Y += _paragraphItems[i].Height;
					}
				}
				else
				{
					for (int i = nStartIndex; i < _paragraphItems.Count; i++)
					{
						_paragraphItems[i].Location = ptTemp;
						ptTemp.X += _paragraphItems[i].Height;
					}
				}
			}
		}
		#endregion
		#region 字体操作
		/// <summary>
		/// 删除不使用的字体
		/// </summary>
		private void RemoveUnusedFont()
		{
			lock (this)
			{
				// When every font slot is in use, the distinct index count equals _fontSet.Count
				// and the loop is skipped.
				List<int> ls = GetFontIndexsDistinct();
				if (ls.Count != _fontSet.Count)
					for (int i = 1; i < _fontSet.Count; i++)
					{
						if (ls.IndexOf(i) == -1)
						{
							_fontSet[i] = null;
						}
					}
			}
		}
		#endregion
		#region 合并操作
		/// <summary>
		/// 合并行
		/// </summary>
		/// <param name="index">起始索引</param>
		/// <param name="count">行数</param>
		private void UnionRows(CharIndex index, int count)
		{
			// The whole request goes to the paragraph that contains index.
			_paragraphItems[index.ParagraphIndex].UnionRows(index, count);
		}
		/// <summary>
		/// 合并段落
		/// </summary>
		/// <param name="index">段落起始索引</param>
		/// <param name="count">段数</param>
		private void UnionParagraphs(int index, int count)
		{
			lock (this)
			{
				if (index < 0 || index >= _paragraphItems.Count)
				{
					return;
				}
				// count is clamped to the paragraphs left from index. Example: index 3 and count 5
				// with 6 paragraphs gives min(5, 3) = 3. A count of 1 or less means there is
				// nothing to merge.
				count = Math.Min(count, _paragraphItems.Count - index);
				if (count <= 1)
				{
					return;
				}
				// The paragraphs are first restacked from index, so that their locations are
				// current before the dirty rectangle is measured.
				RealignParagraphs(index);
				int RowCount = _paragraphItems[index].RowCount;
				// The dirty rectangle starts at the last row of the first paragraph and reaches to
				// the far edge of the last paragraph along the stacking axis. Its cross size is
				// the widest paragraph from index onward.
				Rectangle rtTemp = new Rectangle(_paragraphItems[index].GetRow(RowCount - 1).Location, Size.Empty);
				if (!VerticalText)
				{
					for (int i = index; i < _paragraphItems.Count; i++)
					{
						rtTemp.Width = Math.Max(_paragraphItems[i].Width, rtTemp.Width);
					}
					rtTemp.Height = _paragraphItems[_paragraphItems.Count - 1].Y - rtTemp.Y + _paragraphItems[_paragraphItems.Count - 1].Height;
				}
				else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
				{
					for (int i = index; i < _paragraphItems.Count; i++)
					{
						rtTemp.Height = Math.Max(_paragraphItems[i].Width, rtTemp.Height);
					}
					rtTemp.Width = rtTemp.X - _paragraphItems[_paragraphItems.Count - 1].X + _paragraphItems[_paragraphItems.Count - 1].Height;
					// For stacks that grow leftward, the rectangle's X moves left by its width, so
					// the rectangle covers the paragraphs to its left.
					rtTemp.X -= rtTemp.Width;
				}
				else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
				{
					for (int i = index; i < _paragraphItems.Count; i++)
					{
						rtTemp.Width = Math.Max(_paragraphItems[i].Width, rtTemp.Width);
					}
					rtTemp.Height = _paragraphItems[_paragraphItems.Count - 1].Y - rtTemp.Y + _paragraphItems[_paragraphItems.Count - 1].Height;
				}
				else
				{
					for (int i = index; i < _paragraphItems.Count; i++)
					{
						rtTemp.Height = Math.Max(_paragraphItems[i].Width, rtTemp.Height);
					}
					rtTemp.Width = rtTemp.X - _paragraphItems[_paragraphItems.Count - 1].X + _paragraphItems[_paragraphItems.Count - 1].Height;
					rtTemp.X += rtTemp.Width;
				}
				List<ParagraphItem> new_p = new List<ParagraphItem>();
				// The paragraphs to be merged are taken out of the list before their rows are
				// moved into paragraph index.
				new_p.AddRange(_paragraphItems.GetRange(index + 1, count - 1));
				_paragraphItems.RemoveRange(index + 1, count - 1);
				ParagraphItem p = _paragraphItems[index];
				CharIndex ci = new CharIndex();
				ci.ParagraphIndex = index;
				ci.RowIndex = p.RowCount - 1;
				// ci points at the last character of p's last row, where the first merged
				// paragraph's first row is pasted. SubIndex then moves on by the pasted length.
				ci.SubIndex = p.GetRowLength(ci.RowIndex) - 1;
				ParagraphItem p_item = null;
				CharItem[] ci_item = null;
				for (int i = 0; i < new_p.Count; i++)
				{
					p_item = new_p[i];
					if (i == 0)
					{
						ci_item = p_item.GetRowCharItems(0);
						p.Paste(ci, ci_item, 0, ci_item.Length);
						ci.SubIndex += ci_item.Length;
						// j-- followed by j++ leaves j unchanged. Removing row j moves the next
						// row into its place, so the loop moves rows in order until only rows
						// before j remain: row 0 was pasted as characters, and the later rows are
						// appended whole.
						for (int j = 1; j < p_item.RowCount; j--, j++)
						{
							p.AddRowItem(p_item.GetRow(j));
							p_item.RemoveRowItem(j);
						}
					}
					else
					{
						// For later paragraphs every row, starting at row 0, is appended whole as
						// a new row of p.
						for (int j = 0; j < p_item.RowCount; j--, j++)
						{
							p.AddRowItem(p_item.GetRow(j));
							p_item.RemoveRowItem(j);
						}
					}
				}
				// After the rows are re-laid out, the rectangle is widened to the merged
				// paragraph's new width, in case the joined row became the longest.
				p.RealignRows();
				if (!VerticalText)
				{
					rtTemp.Width = Math.Max(p.Width, rtTemp.Width);
				}
				else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
				{
					rtTemp.Height = Math.Max(p.Width, rtTemp.Height);
				}
				else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
				{
					rtTemp.Width = Math.Max(p.Width, rtTemp.Width);
				}
				else
				{
					rtTemp.Height = Math.Max(p.Width, rtTemp.Height);
				}
				// The rectangle is added to _rtClip, which the font setters repaint when
				// _bParagraphHeightChanged is set.
				if (_rtClip == Rectangle.Empty)
				{
					_rtClip = rtTemp;
				}
				else
				{
					_rtClip = Rectangle.Union(_rtClip, rtTemp);
				}
				// All paragraphs are restacked from _ptTopLeft because the list has shrunk.
				RealignParagraphs();
				_bParagraphsUnited = true;
			}
		}		
		#endregion
		#region 删除操作
		/// <summary>
		/// 删除范围内的字符
		/// Inside one paragraph the paragraph deletes the range itself. Across paragraphs the last
		/// paragraph loses its part first and then the first one, the paragraphs between are removed
		/// and what is left of the last is joined onto the first. Each paragraph takes its part of the
		/// range as GetSelectedCharItems reads it, so undo puts back exactly what was deleted.
		/// </summary>
		private void DeleteRange(UpdateRange range)
		{
			lock (this)
			{
				// Sorting makes start come before end, so the paragraph indexes below run forward.
				UpdateRange ur = range.Sorted();
				if (ur.IsEmpty())
				{
					return;
				}
				if (ur.StartParagraphIndex == ur.EndParagraphIndex)
				{
					_paragraphItems[ur.StartParagraphIndex].DeleteRange(ur);
					return;
				}
				// Deleting from the end paragraph first leaves the start paragraph's index
				// unchanged. Example: start 2 and end 5 remove paragraphs 3 and 4 (count 5 - 2 - 1
				// = 2). The old paragraph 5 then sits at index 3, and UnionParagraphs(2, 2) joins
				// it onto paragraph 2.
				_paragraphItems[ur.EndParagraphIndex].DeleteRange(ur);
				_paragraphItems[ur.StartParagraphIndex].DeleteRange(ur);
				_paragraphItems.RemoveRange(ur.StartParagraphIndex + 1, ur.EndParagraphIndex - ur.StartParagraphIndex - 1);
				UnionParagraphs(ur.StartParagraphIndex, 2);
			}
		}
		/// <summary>
		/// 删除一个字符: the character at index.SubIndex, the one left of a caret at index.
		/// </summary>
		private void DeleteChar(CharIndex index)
		{
			// Goes straight to the paragraph; unlike the range methods it takes no lock and
			// records no undo step.
			_paragraphItems[index.ParagraphIndex].DelecteChar(index);
		}
		#endregion
	}
	
}
