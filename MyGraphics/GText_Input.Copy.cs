/*
 * Handles one keyboard character for a GText editor, either as a control code (backspace, enter,
 * copy, paste, cut, escape) or as a printable character to insert. Edits read and move the caret
 * _ciCurrent and the selection _urSelectedRange. They call DeleteChar, DeleteRange, AddChar,
 * PasteString or PasteCharItems, then build the repaint region from _urInvalidateRange and the
 * flags _bParagraphsUnited and _bParagraphHeightChanged left by the delete calls. Most edits push
 * a JobRecord onto _lsJobRecordUndo and clear _lsJobRecordRedo. Paste and typing first try the
 * edit on a Copy() of this GText, so a too-wide or failing result can be refused. After an edit,
 * EndDrag moves the text block to stay centered or left-aligned on the page, and the undo/redo
 * callback gets both stack sizes unless a branch returned early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SP_Editor;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// nChar is the character code. alist and alist1 are read only by Ctrl-V: when both are
        /// non-null they replace the clipboard as the paste source, with alist giving the TFont of
        /// each item and alist1 the matching CharItem at the same index. alist1 must hold at least
        /// alist.Count items, or the ArrayList indexer throws ArgumentOutOfRangeException out of
        /// this method.
        /// </summary>
        public void OnChar(UInt32 nChar, System.Collections.ArrayList alist1, System.Collections.ArrayList alist)
        {
            // The codes handled below (3, 8, 13, 22, 24 and 27) all lie in the control range, so
            // char.IsControl routes them into this branch. Any other control code matches no
            // branch and only reaches the final undo/redo callback.
            char ch = (char)nChar;
            //edit begin:
            //如果是控制字符,做有关处理:backspace,delete等
            if (char.IsControl(ch))
            {
                // Backspace. With no selection it removes the character before the caret or joins
                // a row onto the one above; with a selection it removes the whole selection. Redo
                // is dropped first, so even the early returns below leave the redo stack empty.
                if (nChar == 8)//退格键
                {
                    //关闭undo/redo功能
                    _lsJobRecordRedo.Clear();
                    //如果有选择区域,就是删除区域内所有字符;
                    //如果没有选择区域,就删除光标前一个字符
                    if (_urSelectedRange.IsEmpty())
                    {
                        // The record is filled in stages: its type and deleted character now, and
                        // its caret Index only after the edit, so undo knows where the caret ended
                        // up. On the early returns further down it is discarded and no undo entry
                        // is made.
                        JobRecord jr = new JobRecord();		//backspace是一种记录
                        //判断是否要将两个段落合并成一个
                        if (_ciCurrent.SubIndex == -1)//要合并
                        {
                            // SubIndex -1 marks the caret in front of the first character of its
                            // row, so this row has no character to remove and must be joined to
                            // the one before.
                            jr.JobType = JobRecordTypes.UnionParagraphs;	//jrType不是字符,也不带数据
                        }
                        else//不用合并,是删除一个字符
                        {
                            jr.JobType = JobRecordTypes.BackSpace;
                            // Taken before DeleteChar runs, because afterwards the character at
                            // this index is gone; undo needs it to put the character back.
                            jr.Data = GetCharItem(_ciCurrent);		//jrdata保存被删除的字符
                        }
                        // Called on the caret while the text is still unchanged, so it sees the
                        // positions as they stood before the delete.
                        UpdateSN(_ciCurrent, false, true);
                        //不需要段落合并
                        if (_ciCurrent.SubIndex != -1)
                        {
                            // The invalidate range is narrowed to the single character at the
                            // caret. Its region is taken now, before the delete, so the area the
                            // old glyph covered is repainted.
                            _urInvalidateRange.EndIndex = _ciCurrent;
                            _urInvalidateRange.StartIndex = _ciCurrent;
                            Region rgn = GetUpdateRangeRgn(_urInvalidateRange);//重画这个字符，准备滚动
                            // Row mode is used for a one-character delete; it is widened to Range
                            // below only if the paragraph height changed.
                            _updatingMode = UpdatingMode.Row;
                            // Height is saved so a change after the delete can be detected. A
                            // changed height means the block must be re-centered vertically as
                            // well as horizontally.
                            int h = Height;
                            DeleteChar(_ciCurrent);//删除字符

                            // After DeleteChar the caret steps back one, onto the character before
                            // the removed one. A caret at SubIndex 3 deletes character 3 and ends
                            // at 2; one at 0 ends at -1, the row start.
                            _ciCurrent.SubIndex--;
                            // The same range is measured again after the delete, so the repaint
                            // region holds both the old and the new layout of that spot.
                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));	//重画这个字符,准备滚动
                            // When the delete changed the paragraph's height, everything after the
                            // caret may shift, so the range is stretched to the last character and
                            // the clip rectangle is added.
                            if (_bParagraphHeightChanged)
                            {
                                _updatingMode = UpdatingMode.Range;
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgn.Union(_rtClip);
                            }


                            // The four positioning cases below differ only in which axes move. A
                            // changed Height re-centers vertically too, while an unchanged one
                            // keeps dy at 0. Center alignment moves horizontally, while Left keeps
                            // dx at 0.
                            if (h != Height)//页面发生滚动
                            {
                                if (_ntextalign == TextAlign.Center )
                                {
                                    if (isDline)
                                    {
                                        // Each of the two paragraph lines gets its own horizontal
                                        // shift, so it is centered on its own width. The
                                        // _ptTopLeft.X terms cancel, leaving page offset plus
                                        // margin plus half the spare width plus 0.5, minus the
                                        // line's Location.X. With offset 10, margin 20, valid
                                        // width 300, line width 100 and Location.X 50, that is
                                        // (int)(10 + 20 + 100 + 0.5 - 50) = 80.
                                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                                    }
                                    // dx is the left edge that centers the whole block minus the
                                    // block's current left edge, and dy does the same for the top
                                    // edge; the 0.5 rounds to nearest before the int cast. With
                                    // offset 10, margin 20, valid width 300, Width 120 and
                                    // _ptTopLeft.X 60, dx is (int)(10 + 20 + 90 + 0.5 - 60) = 60.
                                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height-Height)/2-_ptTopLeft.Y + 0.5f));//滚动
                                }
                                else if (_ntextalign == TextAlign.Left)
                                {
                                    if (isDline)
                                    {
                                        // Left alignment needs no per-line shift, so both
                                        // double-line offsets are cleared.
                                        doublelineOffsetWidth[0] = 0;
                                        doublelineOffsetWidth[1] = 0;
                                    }
                                    // dx 0 leaves the horizontal position alone, while dy
                                    // re-centers the block for its new height.
                                    EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                                }
                            }
                            else
                            {
                                if (_ntextalign == TextAlign.Center)
                                {
                                    if (isDline)
                                    {
                                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                                    }
                                    // Height is unchanged, so only the horizontal center is
                                    // restored and dy stays 0.
                                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), 0);//滚动
                                }
                                else if (_ntextalign == TextAlign.Left)
                                {
                                    if (isDline)
                                    {
                                        doublelineOffsetWidth[0] = 0;
                                        doublelineOffsetWidth[1] = 0;
                                    }
                                    // Left alignment with unchanged height: EndDrag is still
                                    // called, with zero movement on both axes.
                                    EndDrag(0, 0);//滚动
                                }
                            }

                            // The block's whole area after the move is added, so both the old and
                            // the new positions are repainted in one Invalidate.
                            rgn.Union(GetRgn());
                            Invalidate(rgn);

                            // The caret is placed after EndDrag, so it uses the block's moved
                            // position.
                            SetCaret(_ciCurrent);

                        }
                        else		//需要合并段落(当前位置在一个段落的行头)
                        {
                            // The caret is in front of the very first character of the text: there
                            // is nothing to delete, and no undo record is pushed.
                            if (_ciCurrent.RowIndex == 0 && _ciCurrent.ParagraphIndex == 0)//在整个文件的起始
                            {
                                return;
                            }
                            //当前位置不是文件头,并且不是本段落的行头
                            else if (_ciCurrent.ParagraphIndex != 0 && _ciCurrent.RowIndex == 0)
                            {
                                //将光标置为上一行末尾(本段落和上一段落要合并,这是一个特殊情况)
                                CharIndex ci = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
                                // A caret at the start of any later paragraph is not merged. It
                                // only jumps to the last character of the previous paragraph's
                                // last row, and no undo record is made. If that paragraph has 2
                                // rows and its last row holds 5 characters, the caret becomes row
                                // 1, SubIndex 4; an empty last row gives SubIndex -1.
                                ci.RowIndex = _paragraphItems[ci.ParagraphIndex].RowCount - 1;
                                ci.SubIndex = _paragraphItems[ci.ParagraphIndex].GetRowLength(ci.RowIndex) - 1;
                                _ciCurrent = ci;
                                SetCaret(_ciCurrent);
                                return;
                            }

                            // The remaining case is a caret at the start of a row after the first
                            // in its paragraph. GetPreviousCharIndex steps back onto the end of
                            // the previous row, and the current row is joined onto it.
                            CharIndex ci1 = GetPreviousCharIndex(_ciCurrent);//光标借位,取到上一行末尾
                            // Everything from the join point to the end can reflow, so the region
                            // is taken over that whole span before the change.
                            _urInvalidateRange.StartIndex = ci1;//准备重画
                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            Region rgn = GetUpdateRangeRgn(_urInvalidateRange);

                            ParagraphItem pi = _paragraphItems[_ciCurrent.ParagraphIndex];
                            // The row's characters are pasted after ci1 before the row is removed;
                            // in the reverse order they would be lost. Paste receives the row's
                            // items with start 0 and the full row length, so the whole row moves.
                            pi.Paste(ci1, pi.GetRowCharItems(_ciCurrent.RowIndex), 0, pi.GetRowLength(_ciCurrent.RowIndex));	//准备删除index原来所在行
                            pi.RemoveRowItem(_ciCurrent.RowIndex);

                            // This paragraph's rows are re-laid out first, then the paragraphs
                            // from ci1's paragraph on, because a paragraph's new size moves the
                            // ones after it.
                            pi.RealignRows();
                            RealignParagraphs(ci1.ParagraphIndex);	//复位

                            // The caret lands on the join point, the old end of the previous row.
                            _ciCurrent = ci1;
                            SetCaret(_ciCurrent);

                            // The span is measured again after realignment, so the region covers
                            // both the old and the new layout to the end of the text.
                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            _updatingMode = UpdatingMode.Range;
                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                            Invalidate(rgn);//刷新
                        }
                        // Index is the caret after the edit. For a join, Data is left unset and
                        // the type alone tells undo what was done.
                        jr.Index = _ciCurrent.Copy();
                        _lsJobRecordUndo.Add(jr);
                    }
                    else	//有选定区域
                    {
                        // Selection case: UpdateSN sees the selection before it is removed.
                        UpdateSN(_urSelectedRange);
                        JobRecord jr = new JobRecord();		//jrType是Delte Range
                        jr.JobType = JobRecordTypes.DeleteRange;	//带有三个参数,选择区域,选择区域的内容,执行后的光标位置
                        // The range and its characters are copied before DeleteRange, so undo can
                        // restore them at the same place.
                        jr.Range = _urSelectedRange.Copy();			//要删除的区域
                        jr.RangeData = GetSelectedCharItems(_urSelectedRange);		//被删除的字符串
                        // This is the row count before the delete. It is compared with the count
                        // afterwards to detect the text collapsing from two rows to one.
                        int nrc = RowCount;
                        Region rgn = GetUpdateRangeRgn(_urSelectedRange);//重画这些区域

                        // DeleteRange acts on the selection as given. Sorted then orders its ends,
                        // so StartIndex is the earlier end whichever direction the selection was
                        // made in, and the caret goes there.
                        DeleteRange(_urSelectedRange);//删除字符
                        _urInvalidateRange = _urSelectedRange.Sorted();//准备重画
                        _urSelectedRange.Clear();//取消选择，caret到区域首端
                        _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                        _updatingMode = UpdatingMode.Range;
                        // When the delete joined paragraphs, everything after the cut moves, so
                        // the range runs to the last character and the clip rectangle is
                        // repainted.
                        if (_bParagraphsUnited)
                        {
                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            rgn.Union(_rtClip);
                        }
                        // A height change also shifts what follows: the range is stretched to the
                        // end, and both its region and the clip rectangle are added.
                        if (_bParagraphHeightChanged)
                        {
                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                            rgn.Union(_rtClip);
                        }
                        Invalidate(rgn);
                        SetCaret(_ciCurrent);

                        // When two rows became one, a blank ParagraphItem is appended right below
                        // the first. It sits at _ptTopLeft moved down by the first paragraph's
                        // height and uses the font found at the end of the invalidated range. This
                        // keeps the second paragraph that the Enter branch reads through
                        // _paragraphItems[1], and Data 2 marks the record.
                        if (nrc == 2 && RowCount == 1)
                        {
                            jr.Data = 2;
                            Point p = _ptTopLeft;
                            p.Y += _paragraphItems[0].Height;

                            ParagraphItem pi = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                            _paragraphItems.Add(pi);
                        }

                        // The record is pushed only after the paragraph repair, carrying the
                        // caret's final position.
                        jr.Index = _ciCurrent.Copy();
                        _lsJobRecordUndo.Add(jr);

                        // AutoTruncation runs after the record is already on the undo stack.
                        if (_bAutoTruncation)
                        {
                            AutoTruncation();
                        }

                        // Here the block is repositioned on both axes whatever the height did:
                        // centered text also gets per-line offsets, and left-aligned text keeps dx
                        // at 0.
                        if (_ntextalign == TextAlign.Center)
                        {
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                            }
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                        }
                        else if (_ntextalign == TextAlign.Left)
                        {
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }
                            EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                        }
                        // The whole page is repainted after the move, on top of the region
                        // invalidated above.
                        InvalidatePage();
                    }
                    // With no SN and Conl_nupcount set, the current page's nupcountvalue entry is
                    // reset to 0.
                    if (!this.HasSN && this.Conl_nupcount)
                    {
                        nupcountvalue[RowItem.currentpage] = 0;
                    }
                    // The measurement uses a copy of this GText, which is handed to FindRim; the
                    // copy's Width is the value reported below.
                    GText gtext1 = (GText)Copy();
                    int ti = this.FindRim(gtext1);
                    //更新自动下划线右边缘
                    if (_sfPageValidSize.Width > 13 && gtext1.Width > 13)
                    {
                        // Both the page's valid width and the copy's width must exceed 13. Then,
                        // when the current page's selectauto entry is 1, the copy's width goes to
                        // RowItem.adddelegate.
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            RowItem.adddelegate.Invoke(gtext1.Width);
                        }
                    }
                    else if (gtext1.Width == 0)
                    {
                        // A copy with Width 0 reports the fixed value 2000 instead, under the same
                        // selectauto check. Widths above 0 up to 13 report nothing.
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            RowItem.adddelegate.Invoke(2000);
                        }
                    }
                    // The copy is disposed and a full garbage collection is forced right away,
                    // before the vertical-text repaint.
                    gtext1.Dispose();
                    gtext1 = null;
                    GC.Collect();
                    // Vertical text repaints the whole page, beyond the regions invalidated above.
                    if (this.VerticalText)
                    {
                        InvalidatePage();
                    }
                }
                else if (nChar == 13)		//回车键
                {
                    //edit begin
                    //1,	只有一行的情况
                    if (_paragraphItems.Count == 1)
                    {
                        return;
                    }
                    //2,光标的所有位置换到结束位置，而不是开始位置
                    if (_ciCurrent.ParagraphIndex == 1)
                    {
                        return;			//到最后一行也不变
                    }
                    // The caret goes to the last character of the second paragraph's first row: a
                    // row of 4 characters gives SubIndex 3, and an empty row gives -1.
                    _ciCurrent.ParagraphIndex = 1;
                    _ciCurrent.RowIndex = 0;
                    _ciCurrent.SubIndex = _paragraphItems[1].GetRowLength(0) - 1;
                    SetCaret(_ciCurrent);

                    // Any selection is dropped and the whole control repainted to remove its
                    // highlight.
                    if (!_urSelectedRange.IsEmpty())
                    {
                        _urSelectedRange.Clear();
                        Invalidate();
                    }
                }

                //edit end
                if (nChar == 3)		//Ctrl-C
                {
                    // This chain is separate from the backspace/enter chain, but the codes differ,
                    // so at most one branch in either chain runs. Copy with nothing selected
                    // leaves the clipboard as it was.
                    if (_urSelectedRange.IsEmpty())
                    {
                        return;
                    }
                    // The selection is kept and no undo record is made; only the clipboard
                    // changes.
                    Clipboard.SetDataObject(GetCopyCharItems(_urSelectedRange));
                }
                else if (nChar == 22)		//Ctrl-V
                {
                    // Once the source is chosen, al holds font/char pairs and s holds plain text;
                    // either may be null.
                    ArrayList al = null;
                    string s = null;

                    // Supplied lists are interleaved as font, char, font, char to match the
                    // clipboard layout decoded below. The placeholder string is empty, so the
                    // checks further down let the paste go on only when the lists give items.
                    if (alist1 != null && alist != null)
                    {
                        // The loop length comes from alist, and alist1 is indexed in step with it.
                        al = new ArrayList();
                        for (int n = 0; n < alist.Count; n++)
                        {
                            al.Add(alist[n]);
                            al.Add(alist1[n]);
                        }
                        s = "";
                    }
                    else
                    {
                        // In the clipboard case, the ArrayList format carries font/char pairs and
                        // the "System.String" format carries plain text. GetData returns null for
                        // a format that is not present, so that source goes unused.
                        al = (System.Collections.ArrayList)Clipboard.GetDataObject().GetData(typeof(System.Collections.ArrayList));
                        s = (string)Clipboard.GetDataObject().GetData("System.String");
                    }
                    List<CharItem> lsci = null;
                    List<TFont> lsf = null;
                    if (al != null && al.Count > 0)
                    {
                        lsci = new List<CharItem>();
                        lsf = new List<TFont>();
                        try
                        {
                            // The body advances n once more, so together with the loop's own step
                            // it reads pairs: with 4 items, (0, 1) and then (2, 3).
                            for (int n = 0; n < al.Count; n++)
                            {
                                // An odd-length list makes the last al[n] read throw, and a
                                // non-CharItem makes ci null so the FontIndex assignment throws;
                                // both land in the catch.
                                TFont f = al[n] as TFont;
                                n++;
                                CharItem ci = al[n] as CharItem;
                                // Each font is registered through AddFont and its index stored on
                                // the character, so the item refers to this text's font table.
                                ci.FontIndex = AddFont(f);
                                lsci.Add(ci);
                                lsf.Add(f);
                            }
                        }
                        catch
                        {
                            // A bad list is dropped as a whole, so the paste falls back to s; lsf
                            // keeps any fonts gathered before the failure.
                            lsci = null;
                        }
                    }
                    // With neither source, the paste stops. With text only, it stops if the text
                    // is empty; with a list only, it stops if the list is empty. With both, a
                    // non-empty list is preferred over the text, and the paste stops if the text
                    // is empty too. On the supplied-list path s is "", so an empty alist ends the
                    // paste here.
                    if (lsci == null && s == null)
                    {
                        return;
                    }
                    else if (lsci == null && s != null)
                    {
                        if (s == "")
                        {
                            return;
                        }
                    }
                    else if (lsci != null && s == null)
                    {
                        if (lsci.Count == 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (lsci.Count == 0)
                        {
                            lsci = null;
                        }
                        if (lsci == null && s == "")
                        {
                            return;
                        }
                    }

                    // Redo is dropped only once the paste is known to proceed, so the early
                    // returns above keep it.
                    _lsJobRecordRedo.Clear();		//只能Undo一次
                    JobRecord jr = new JobRecord();

                    // This type is provisional. It changes to DeleteRange if a selection is
                    // replaced below, and is set back to Paste at the end.
                    jr.JobType = JobRecordTypes.Paste;

                    // Row count before the paste, for the two-rows-to-one check after it.
                    int nrc = RowCount;
                    if (!_urSelectedRange.IsEmpty())			//删掉被选择的文本
                    {
                        // UpdateSN sees the selection before either the trial delete or the real
                        // delete.
                        UpdateSN(_urSelectedRange);
                        //自动下划线           
                        if (!_bAutoTruncation)//处理自动下划线的话为0则表示自动截断，为1表示自动下划线、手工截断、手工下划线
                        {
                            // The trial runs on a copy: the selection is removed there and the
                            // width checked before this GText changes. CheckVer(lsf) decides
                            // whether the copy is measured as vertical text of that one type.
                            GText gText = (GText)this.Copy();
                            gText.DeleteRange(_urSelectedRange);
                            if (this.CheckVer(lsf))
                            {
                                gText._bVerticalText = true;
                                gText._verticalType = VerticalTextType.Escapement900_0rientation2700;
                            }
                            // If the current page's selectauto entry is 1 and either the page
                            // width or the trial width exceeds 389, the paste is refused with an
                            // exception that leaves OnChar. Otherwise a width under 389 is
                            // reported to RowItem.adddelegate, so page width 300 with trial width
                            // 320 reports 320 and continues. A width of exactly 389 reports 1000
                            // and then throws. When selectauto is not 1, any overrun throws. Each
                            // throw fires only for Chinese or English; any other _ldLanguage lets
                            // the paste go on.
                            if (gText.Width > _sfPageValidSize.Width)//长度超限时(删除之后粘贴可以不超出,所以只判断粘贴过后是否超长)
                            {
                                if (RowItem.selectauto[RowItem.currentpage] == 1)
                                {
                                    if (_sfPageValidSize.Width > 389 || gText.Width > 389)
                                    {
                                        if (_ldLanguage == LanguageDef.Chinese)
                                        {
                                            throw new Exception("无法粘贴！内容超长！");
                                        }
                                        else if (_ldLanguage == LanguageDef.English)
                                        {
                                            throw new Exception("Unable to paste! Segment length exceeds limit!");
                                        }
                                    }
                                    else
                                    {
                                        if (gText.Width < 389)
                                            RowItem.adddelegate.Invoke(gText.Width);
                                        else
                                        {
                                            RowItem.adddelegate.Invoke(1000);
                                            if (_ldLanguage == LanguageDef.Chinese)
                                            {
                                                throw new Exception("无法粘贴！内容超长！");
                                            }
                                            else if (_ldLanguage == LanguageDef.English)
                                            {
                                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                                            }
                                        }
                                    }
                                }
                                else//当自动下划线不进行
                                {
                                    if (_ldLanguage == LanguageDef.Chinese)
                                    {
                                        throw new Exception("无法粘贴！内容超长！");
                                    }
                                    else if (_ldLanguage == LanguageDef.English)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else//长度不超限时
                            {
                                // Within the limit, the trial width is reported only when HasSN is
                                // set.
                                if (this.HasSN)
                                {
                                    RowItem.adddelegate.Invoke(gText.Width);
                                }
                            }
                            // The trial copy is released and a collection forced before the real
                            // delete.
                            gText.Dispose();
                            gText = null;
                            GC.Collect();
                        }
                        // Range and characters are recorded before DeleteRange removes them.
                        jr.Range = _urSelectedRange.Copy();
                        jr.RangeData = GetSelectedCharItems(_urSelectedRange);

                        Region rgn = GetUpdateRangeRgn(_urSelectedRange);
                        DeleteRange(_urSelectedRange);
                        // Until the paste completes, the delete is kept as its own undo step so the
                        // selection can be restored if the paste is refused.
                        jr.JobType = JobRecordTypes.DeleteRange;
                        // The delete is pushed as a DeleteRange record, with its Index at the
                        // selection's earlier end.
                        jr.Index = _urSelectedRange.Sorted().StartIndex.Copy();
                        _lsJobRecordUndo.Add(jr);
                        // Same caret and range bookkeeping as the other deletes; this path
                        // finishes with a full Invalidate of the control.
                        _urInvalidateRange = _urSelectedRange.Sorted();
                        _urSelectedRange.Clear();
                        _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                        _updatingMode = UpdatingMode.Range;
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
                        Invalidate();
                    }
                    //edit begin
                    else
                    {
                        // No selection: UpdateSN works from the caret instead.
                        UpdateSN(_ciCurrent, true, true);
                    }
                    //edit end

                    jr.Index = _ciCurrent.Copy();

                    if (lsci == null)	//保存文件的内容都是字符,不会是两个列表,所以没有换行符号/r/n
                    {
                        // Line breaks are stripped so the text stays in the current row:
                        // "ab\r\ncd" becomes "abcd".
                        s = s.Replace("\n", "");
                        s = s.Replace("\r", "");
                        if (!_bAutoTruncation)//处理自动下划线的话为0则表示自动截断，为1表示自动下划线、手工截断、手工下划线
                        {
                            // A second trial pastes the text into a fresh copy at the caret, using
                            // the caret's font. The copy's width is then checked under the same
                            // rules and thresholds as the delete trial above.
                            CharIndex cir = _ciCurrent.Copy();
                            GText gText = (GText)this.Copy();
                            if (this.CheckVer(lsf))
                            {
                                gText._bVerticalText = true;
                                gText._verticalType = VerticalTextType.Escapement900_0rientation2700;
                            }
                            gText.PasteString(GetFontIndex(cir), cir, s);
                            if (gText.Width > _sfPageValidSize.Width)//长度超限时
                            {
                                if (RowItem.selectauto[RowItem.currentpage] == 1)
                                {
                                    if (_sfPageValidSize.Width > 389 || gText.Width > 389)
                                    {
                                        if (_ldLanguage == LanguageDef.Chinese)
                                        {
                                            throw new Exception("无法粘贴！内容超长！");
                                        }
                                        else if (_ldLanguage == LanguageDef.English)
                                        {
                                            throw new Exception("Unable to paste! Segment length exceeds limit!");
                                        }
                                    }
                                    else
                                    {
                                        if (gText.Width < 389)
                                            RowItem.adddelegate.Invoke(gText.Width);
                                        else
                                        {
                                            RowItem.adddelegate.Invoke(1000);
                                            if (_ldLanguage == LanguageDef.Chinese)
                                            {
                                                throw new Exception("无法粘贴！内容超长！");
                                            }
                                            else if (_ldLanguage == LanguageDef.English)
                                            {
                                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                                            }
                                        }
                                    }
                                }
                            else//当自动下划线不进行
                                {
                                    if (_ldLanguage == LanguageDef.Chinese)
                                    {
                                        throw new Exception("无法粘贴！内容超长！");
                                    }
                                    else if (_ldLanguage == LanguageDef.English)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else//长度不超限时
                            {
                                if (this.HasSN)
                                {
                                    RowItem.adddelegate.Invoke(gText.Width);
                                }
                            }
                            gText.Dispose();
                            gText = null;
                            GC.Collect();
                        }
                        var currentfont = CurrentFont.Copy();
                        try
                        {
                            // The real paste uses the font registered from RecordFont for the
                            // current page, not the caret font the trial measured with.
                            PasteString(AddFont(RecordFont[RowItem.currentpage]), _ciCurrent, s);			//使用当前字体
                        }
                        catch (Exception ex)
                        {
                            // A failed paste is shown in a message box with a caption in the
                            // current language, and the method returns. That return skips the undo
                            // push, truncation, repositioning and callbacks below.
                            if (_ldLanguage == LanguageDef.Chinese)
                            {
                                MessageBox.Show(_pnlParent.FindForm(), ex.Message, "警告", MessageBoxButtons.OK);
                            }
                            else if (_ldLanguage == LanguageDef.English)
                            {
                                MessageBox.Show(_pnlParent.FindForm(), ex.Message, "Error", MessageBoxButtons.OK);
                            }
                            return;
                        }
                    }
                    else
                    {
                        // Line-break items are removed walking backwards, so a removal never
                        // shifts an index still to be visited. For items a, \r, \n, b, index 2 and
                        // then index 1 go, leaving a, b.
                        for (int n = lsci.Count - 1; n >= 0; n--)
                        {
                            if (lsci[n].Data == '\n' || lsci[n].Data == '\r')
                            {
                                lsci.RemoveAt(n);
                            }
                        }
                        // Same trial as for plain text, pasting the items into a copy before the
                        // real paste; CheckVer gets the fonts decoded from the list.
                        if (!_bAutoTruncation)//处理自动下划线的话为0则表示自动截断，为1表示自动下划线、手工截断、手工下划线
                        {
                            CharIndex cir = _ciCurrent.Copy();
                            GText gText = (GText)this.Copy();
                            if (this.CheckVer(lsf))
                            {
                                gText._bVerticalText = true;
                                gText._verticalType = VerticalTextType.Escapement900_0rientation2700;
                            }
                            gText.PasteCharItems(cir, lsci);
                            if (gText.Width > _sfPageValidSize.Width)//长度超限时
                            {
                                if (RowItem.selectauto[RowItem.currentpage] == 1)
                                {
                                    if (_sfPageValidSize.Width > 389 || gText.Width > 389)
                                    {
                                        if (_ldLanguage == LanguageDef.Chinese)
                                        {
                                            throw new Exception("无法粘贴！内容超长！");
                                        }
                                        else if (_ldLanguage == LanguageDef.English)
                                        {
                                            throw new Exception("Unable to paste! Segment length exceeds limit!");
                                        }
                                    }
                                    else
                                    {
                                        if (gText.Width < 389)
                                            RowItem.adddelegate.Invoke(gText.Width);
                                        else
                                        {
                                            RowItem.adddelegate.Invoke(1000);
                                            if (_ldLanguage == LanguageDef.Chinese)
                                            {
                                                throw new Exception("无法粘贴！内容超长！");
                                            }
                                            else if (_ldLanguage == LanguageDef.English)
                                            {
                                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                                            }
                                        }
                                    }
                                }
                            else//当自动下划线不进行
                                {
                                    if (_ldLanguage == LanguageDef.Chinese)
                                    {
                                        throw new Exception("无法粘贴！内容超长！");
                                    }
                                    else if (_ldLanguage == LanguageDef.English)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
                                }
                            }
                            else//长度不超限时
                            {
                                if (this.HasSN)
                                {
                                    RowItem.adddelegate.Invoke(gText.Width);
                                }
                            }
                            gText.Dispose();
                            gText = null;
                            GC.Collect();
                        }
                        // The real paste inserts the decoded items at the caret.
                        PasteCharItems(_ciCurrent, lsci);
                    }
                    // UpdateSN now runs on _urSelectedRange as the paste left it; the same range's
                    // EndIndex is stored in the record below.
                    UpdateSN(_urSelectedRange, true);
                    //edit end

                    if (nrc == 2 && RowCount == 1)
                    {
                        // Same two-rows-to-one repair as in the backspace branch, marked by Data
                        // 2.
                        jr.Data = 2;
                        Point p = _ptTopLeft;
                        p.Y += _paragraphItems[0].Height;

                        ParagraphItem pi = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                        _paragraphItems.Add(pi);
                    }
                    jr.IndexAddtional = _urSelectedRange.EndIndex.Copy();		//加作用了添加区域后的索引
                    jr.JobType = JobRecordTypes.Paste;
                    // Range is set only when a selection was replaced, and that path already
                    // pushed jr at its delete step, so this push covers a plain paste.
                    if (jr.Range == null)
                    {
                        _lsJobRecordUndo.Add(jr);
                    }

                    // Truncation runs on the pasted result before the block is repositioned.
                    if (_bAutoTruncation)
                    {
                        AutoTruncation();
                    }
                    if (this.VerticalText)
                    {
                        // All six branches below apply the same positioning: centered text is
                        // re-centered on both axes, with per-line offsets for double lines, while
                        // left-aligned text keeps dx 0 and re-centers vertically. VerticalText and
                        // VerticalType only choose the route.
                        if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 || this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            if (_ntextalign == TextAlign.Center)
                            {
                                if (isDline)
                                {
                                    doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                    doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                                }
                                EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                            }
                            else if (_ntextalign == TextAlign.Left)
                            {
                                if (isDline)
                                {
                                    doublelineOffsetWidth[0] = 0;
                                    doublelineOffsetWidth[1] = 0;
                                }
                                EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                            }
                        }
                        else
                        {
                            if (_ntextalign == TextAlign.Center)
                            {
                                if (isDline)
                                {
                                    doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                    doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                                }
                                EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                            }
                            else if (_ntextalign == TextAlign.Left)
                            {
                                if (isDline)
                                {
                                    doublelineOffsetWidth[0] = 0;
                                    doublelineOffsetWidth[1] = 0;
                                }
                                EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                            }
                        }
                    }
                    else
                    {
                        if (_ntextalign == TextAlign.Center)
                        {
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                            }
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                        }
                        else if (_ntextalign == TextAlign.Left)
                        {
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }
                            EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                        }
                    }
                    // Whole-page repaint after the move.
                    InvalidatePage();

                    if (_selectionChangedCallBack != null)
                    {
                        // When a handler is set, it receives the fonts now in the selection.
                        _selectionChangedCallBack(GetFontsInSelection());
                    }
                }
                else if (nChar == 24)		//Ctrl-X
                {
                    // Cut with nothing selected returns without touching the clipboard or the undo
                    // stack.
                    if (_urSelectedRange.IsEmpty())
                    {
                        return;
                    }

                    _lsJobRecordRedo.Clear();
                    UpdateSN(_urSelectedRange);
                    // The characters are read before anything changes, so the record can restore
                    // them on undo.
                    List<CharItem> lci = GetSelectedCharItems(_urSelectedRange);
                    JobRecord jr = new JobRecord();		//修改操作才是一种记录--jrType
                    jr.JobType = JobRecordTypes.Cut;
                    jr.Range = _urSelectedRange.Copy();
                    jr.RangeData = lci;

                    int nrc = RowCount;
                    // The text goes to the clipboard before DeleteRange, while the selection still
                    // holds it.
                    Clipboard.SetDataObject(GetCopyCharItems(_urSelectedRange));

                    // Same delete and repaint bookkeeping as backspace over a selection, followed
                    // by ShowCaret.
                    Region rgn = GetUpdateRangeRgn(_urSelectedRange);//重画这些区域
                    DeleteRange(_urSelectedRange);//删除字符
                    _urInvalidateRange = _urSelectedRange.Sorted();//准备重画
                    _urSelectedRange.Clear();//取消选择，caret到区域首端
                    _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                    _updatingMode = UpdatingMode.Range;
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
                    Invalidate();
                    SetCaret(_ciCurrent);
                    ShowCaret();

                    if (nrc == 2 && RowCount == 1)
                    {
                        // Same two-rows-to-one repair as in the other deletes.
                        jr.Data = 2;
                        Point p = _ptTopLeft;
                        p.Y += _paragraphItems[0].Height;

                        ParagraphItem pi = new ParagraphItem(this, p, GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                        _paragraphItems.Add(pi);
                    }

                    // The record is pushed with the caret's position after the cut.
                    jr.Index = _ciCurrent.Copy();//加作用了添加区域后的索引
                    _lsJobRecordUndo.Add(jr);

                    // Same positioning as the other deletes: centered text on both axes,
                    // left-aligned text only vertically.
                    if (_ntextalign == TextAlign.Center)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));//滚动
                    }
                    InvalidatePage();
                    // Focus is requested again after the clipboard and repaint work.
                    ReFocus();
                }
                else if (nChar == 27)		//escape
                {
                }
            }
            else
            {//edit begin
                // Printable character: it replaces any selection, or else it is inserted at the
                // caret.
                JobRecord jr = new JobRecord();
                // Records whether a selection was deleted; the SN update after AddChar depends on
                // it.
                bool bneeddelete = false;

                if (!_urSelectedRange.IsEmpty()) //如果有选择文本，删除区域内字符
                {
                    try
                    {
                        // The trial copy is given this object's parent, language, page margin,
                        // valid size and font, so it lays out like the real text. The selection is
                        // passed as a copy, leaving this one untouched. If AddChar throws there,
                        // the character is refused before anything here changes.
                        GText gText = (GText)this.Copy();
                        gText.Parent = _pnlParent;
                        gText.Language = Language;
                        gText.PageMargin = PageMargin;
                        gText.PageValidSize = PageValidSize;
                        gText.CurrentFont = CurrentFont;
                        gText.DeleteRange(_urSelectedRange.Copy());
                        gText.AddChar(ch);
                    }
                    catch (Exception ex)
                    {
                        // On refusal, the whole control is marked for repaint and the message is
                        // shown with a localized caption. The current font is reset to the caret's
                        // and reported through _fontCallBack. This catch and the one below are the
                        // only places here that set CheckAddCharRet.
                        _bInvalidateAll = true;
                        if (_ldLanguage == LanguageDef.Chinese)
                        {
                            MessageBox.Show(_pnlParent.FindForm(), ex.Message, "警告", MessageBoxButtons.OK);
                        }
                        else if (_ldLanguage == LanguageDef.English)
                        {
                            MessageBox.Show(_pnlParent.FindForm(), ex.Message, "Error", MessageBoxButtons.OK);
                        }
                        _tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
                        _fontCallBack(_tfCurrentFont);
                        CheckAddCharRet = true;
                        return;
                    }

                    // From here the real delete runs, as in the other selection deletes; redo is
                    // dropped, and the range plus its characters are kept for undo.
                    bneeddelete = true;
                    _lsJobRecordRedo.Clear();		//只能Undo一次
                    jr.Range = _urSelectedRange.Copy();
                    jr.RangeData = GetSelectedCharItems(_urSelectedRange);

                    Region rgn = GetUpdateRangeRgn(_urSelectedRange);//重画这些区域
                    DeleteRange(_urSelectedRange);//删除字符
                    _urInvalidateRange = _urSelectedRange.Sorted();//准备重画
                    _urSelectedRange.Clear();//取消选择，caret到区域首端
                    _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                    _updatingMode = UpdatingMode.Range;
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
                    Invalidate();
                    SetCaret(_ciCurrent);
                    ShowCaret();
                }
                else	//没有有选择文本，清空重做队列
                {
                    // Without a selection, only redo is cleared.
                    _lsJobRecordRedo.Clear();
                }

                try
                {
                    AddChar(ch);	//会修改_ciCurrent
                }
                catch (Exception ex)
                {
                    // Same refusal handling as the trial above, for a failure of the real insert.
                    _bInvalidateAll = true;
                    if (_ldLanguage == LanguageDef.Chinese)
                    {
                        MessageBox.Show(_pnlParent.FindForm(), ex.Message, "警告", MessageBoxButtons.OK);
                    }
                    else if (_ldLanguage == LanguageDef.English)
                    {
                        MessageBox.Show(_pnlParent.FindForm(), ex.Message, "Error", MessageBoxButtons.OK);
                    }
                    _tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
                    _fontCallBack(_tfCurrentFont);
                    CheckAddCharRet = true;
                    return;
                }


                // When a selection was replaced, UpdateSN works on the selection range.
                if (bneeddelete)  //处理光标的位置
                {
                    //edit begin
                    //按照下划线的数量的索引进行删除下划线
                    UpdateSN(_urSelectedRange);
                    //edit end
                }
                else
                {
                    //edit begin
                    CharIndex ci = _ciCurrent.Copy();
                    // Otherwise UpdateSN works from one position before the caret. The record
                    // below treats the caret as the new character's index, so ci is the character
                    // ahead of it: a caret at SubIndex 5 gives ci 4.
                    ci.SubIndex--;
                    UpdateSN(ci, true, true);
                    //edit end
                }

                // The type tells undo whether to remove just the character or also restore the
                // range it replaced.
                if (jr.Range == null)	//直接增加字符,按BackSpace时就相反操作
                {
                    jr.JobType = JobRecordTypes.AddChar;
                }
                else			//替换几个字符,按BackSpace时也相反
                {
                    jr.JobType = JobRecordTypes.AddCharWithDelete;
                }
                jr.Index = _ciCurrent.Copy();					//_index指向当前字符
                jr.Data = GetCharItem(_ciCurrent);		//jr中只存字符,不存在字号等信息（只能改变字符后的光标,但不能修改字体）

                // Each typed character becomes its own undo entry.
                _lsJobRecordUndo.Add(jr);
            }
            //edit end

            //通知编辑菜单切换状态
            if (_undoRedoCallBack != null)
            {
                // Reached only when no branch returned early; it gets the undo and redo counts as
                // they stand after the edit.
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }
        }
    }
}
