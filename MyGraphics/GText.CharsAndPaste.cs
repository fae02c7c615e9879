/*
 * Handles typed characters and pasted strings for a GText object. OnChar hands a keystroke to the
 * three-argument OnChar overload and then scrolls the parent panel so the text's bounds stay in
 * view. AddChar inserts one CharItem at _ciCurrent, moves the text block through EndDrag and
 * places the IME composition window at the insertion point. The two public paste methods first
 * paste into a copy made by Copy, through PasteStringSilent, to measure the resulting width, and
 * throw when a limit is passed. They then paste for real, either silently or through the private
 * PasteString, which also sets the selection, _ciCurrent and the repaint region. Every method
 * except the two IME handlers locks on the instance, and they share _ciCurrent,
 * _urInvalidateRange, _urSelectedRange and _updatingMode.
 */
#region Include Area

using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

using MyGraphics;
using SP_Editor;

#endregion // Include Area

namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// Passes the character and the two lists to the other OnChar overload, then scrolls
        /// _pnlParent so that the right and bottom edges of GetBound stay at least 9 pixels inside
        /// the visible client area. If the text has grown past AutoScrollMinSize, that minimum is
        /// widened or heightened first, so the scroll position can be set that far. Any exception
        /// thrown while scrolling is caught, so a keystroke is never rejected by this step.
        /// </summary>
        public void OnChar(uint nChar, uint nRepCnt, uint nFlags,ArrayList alist1,ArrayList alist)
        {
            lock (this)
            {
                this.OnChar(nChar, alist1, alist);

                #region cal scroll pos and region

                try
                {
                    RectangleF rt = (RectangleF)GetBound();
                    Point ptPos = _pnlParent.AutoScrollPosition;

                    // The AutoScrollPosition getter returns negative offsets, so Abs gives the
                    // scrolled distance. Example: width 300, scrolled 100 (ptPos.X is -100) and
                    // rt.Right is 395; 395 >= 300 + 100 - 9 = 391, so the panel scrolls.
                    if (rt.Right >= (_pnlParent.Width + (float)System.Math.Abs(ptPos.X) - 9))
                    {
                        // The scrollable area is enlarged to 9 pixels past the text's right edge
                        // before scrolling, so the new position is not clamped. With rt.Right 395
                        // and a minimum width of 400, 395 >= 391, so the width becomes 404.
                        if (rt.Right >= _pnlParent.AutoScrollMinSize.Width - 9)
                        {
                            Size size = _pnlParent.AutoScrollMinSize;
                            size.Width = (int)rt.Right + 9;
                            _pnlParent.AutoScrollMinSize = size;
                        }
                        // The setter takes a positive offset. It is computed as the distance that
                        // leaves rt.Right 9 pixels inside the right edge: 395 - 300 + 9 = 104.
                        ptPos.X = (int)(rt.Right - _pnlParent.Width + 9f);

                        _pnlParent.AutoScrollPosition = ptPos;

                    }

                    // Same test for the bottom edge against panel height plus vertical scroll
                    // distance, with the same 9-pixel gap.
                    if (rt.Bottom >= (_pnlParent.Height + (float)System.Math.Abs(ptPos.Y) - 9))
                    {
                        if (rt.Bottom >= _pnlParent.AutoScrollMinSize.Height - 9)
                        {
                            Size size = _pnlParent.AutoScrollMinSize;
                            size.Height = (int)rt.Bottom + 9;
                            _pnlParent.AutoScrollMinSize = size;
                        }
                        // Vertical offset putting rt.Bottom 9 pixels above the lower edge, in the
                        // positive form the setter expects.
                        ptPos.Y = (int)(rt.Bottom - _pnlParent.Height + 9f);
                        // If the horizontal branch did not run, ptPos.X still holds the negative
                        // getter value. Abs turns it into the positive value the setter needs, so
                        // horizontal scrolling is kept while the vertical one changes.
                        ptPos.X = System.Math.Abs(ptPos.X);

                        _pnlParent.AutoScrollPosition = ptPos;

                    }

                    // The callback gets ptPos as it stands here. When neither branch ran, it still
                    // holds the negative values read from AutoScrollPosition.
                    if (_ScrollCallBack != null)
                        _ScrollCallBack(ptPos);
                }
                catch { }

                #endregion
            }
        }
        /// <summary>
        /// Inserts one character after _ciCurrent, moves the index onto it and then moves the text
        /// block according to _ntextalign and VerticalType. Repainting starts in Row mode. It
        /// widens to a range reaching GetLastCharIndex when the paragraph height changed, because
        /// every following row then shifts.
        /// </summary>
        public void AddChar(char c)
        {
            lock (this)
            {
                _updatingMode = UpdatingMode.Row;

                // Height is read before the insert so that growth caused by the new character can
                // be detected afterwards.
                int nOldHeight = Height;

                int nFontIndex = 0;
                // Without SNOprator the font is the RecordFont entry for RowItem.currentpage. With
                // SNOprator, Tf_Insert is used when set, else the RecordFont entry for
                // _insertCurrentPage. AddFont returns the index the new CharItem stores.
                if (!SNOprator)
                {
                    nFontIndex = this.AddFont(RecordFont[RowItem.currentpage]);
                }
                else
                {
                    if (Tf_Insert == null)
                        nFontIndex = this.AddFont(RecordFont[_insertCurrentPage]);
                    else
                        nFontIndex = this.AddFont(Tf_Insert);
                }

                CharItem charitem = new CharItem(c, nFontIndex);

                try
                {
                    // Any exception from the paragraph insert is replaced by a localized message
                    // about segment length, after RowItem.NotSetCaret is reset. When Language is
                    // neither Chinese nor English, the method returns with the index unmoved and
                    // nothing repositioned.
                    _paragraphItems[_ciCurrent.ParagraphIndex].AddChar(charitem, _ciCurrent);
                }
                catch (Exception ex)
                {
                    RowItem.NotSetCaret = false;
                    if (this.Language == LanguageDef.Chinese)
                        throw new Exception("段长超长！");
                    else if (this.Language == LanguageDef.English)
                        throw new Exception("Segment length exceeds limit!");
                    return;
                }
                // SubIndex names the character left of the caret (-1 before the first one), so
                // after inserting it moves onto the new character.
                _ciCurrent.SubIndex += 1;

                if (_bParagraphHeightChanged)
                {
                    _updatingMode = UpdatingMode.Range;
                    _urInvalidateRange.StartIndex = _ciCurrent;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                }
                // When the block's height or the paragraph height changed, both alignments also
                // recompute the vertical offset so the block stays vertically centred in
                // _sfPageValidSize. The branches below pass 0 for y instead.
                if (nOldHeight != this.Height || _bParagraphHeightChanged)
                {
                    switch (_ntextalign)
                    {
                        // None alignment keeps the horizontal position (x offset 0) and clears the
                        // per-line offsets used when isDline is set.
                        case TextAlign.None:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }

                            // The y offset is the distance from _ptTopLeft.Y to the vertically
                            // centred top, and +0.5 rounds before the int cast. Example: page
                            // offset 10, margin 5, valid height 200, Height 50, top 40 gives 10 +
                            // 5 + 75 - 40 + 0.5 = 50.5, which becomes 50.
                            EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));

                            break;
                        case TextAlign.Center:

                            if (isDline)
                            {
                                // With isDline, each of the first two paragraphitem lines gets its
                                // own shift: its centred left edge minus its current Location.X.
                                // Example: offset 0, margin 10, valid width 300, line width 100
                                // gives a target of 110.5; with Location.X 60 the shift is 50.
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                            }
                            // The whole block is moved so that it is centred horizontally and
                            // vertically inside the page's valid area.
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));
                            break;
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    // With an unchanged height in this text type, only the horizontal position is
                    // recomputed. Alignments other than None and Center leave the block where it
                    // is.
                    switch (_ntextalign)
                    {
                        case TextAlign.None:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }

                            EndDrag(0, 0);

                            break;
                        case TextAlign.Center:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                            }
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), 0);


                            break;
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    // Same handling as the branch above: a horizontal shift for Center, none for
                    // None, and vertical offset 0 in both.
                    switch (_ntextalign)
                    {
                        case TextAlign.None:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }

                            EndDrag(0, 0);

                            break;
                        case TextAlign.Center:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                            }
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), 0);


                            break;
                    }
                }
                else
                {
                    // Every remaining VerticalType value, handled the same way as the two branches
                    // above.
                    switch (_ntextalign)
                    {
                        case TextAlign.None:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }

                            EndDrag(0, 0);

                            break;
                        case TextAlign.Center:

                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                            }
                            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), 0);


                            break;
                    }
                }

                // The page is repainted after the block has been moved, so the old and new
                // positions are both redrawn.
                InvalidatePage();

                #region Composition window
                // During an IME composition the caret is hidden and the composition window follows
                // the insertion point. CFS_POINT means only ptCurrentPos is used. rcArea is still
                // filled in because a struct passed by ref must have every field assigned.
                if (_bCompositing)
                {
                    HideCaret();

                    ImeController.COMPOSITIONFORM form;

                    form.dwStyle = WndAPI.CFS_POINT;
                    form.rcArea = new WndAPI.RECT();
                    form.ptCurrentPos = new WndAPI.POINT();

                    // Horizontal text: x is the caret's character position, and the top is the row
                    // baseline minus the font ascent, which is the top of the character cell.
                    if (!VerticalText)
                    {
                        form.ptCurrentPos.x = GetCharPosition(_ciCurrent).X;
                        _nCompositionWindowTop = GetRowBaseLine(_ciCurrent).Y - _fcMain.TEXTMETRIC.tmAscent;
                    }
                    else
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700)
                        {
                            // For this rotated layout, x lies past the baseline by the ascent, the
                            // internal leading and one pixel, and y follows the character position
                            // down the column.
                            form.ptCurrentPos.x = GetRowBaseLine(_ciCurrent).X + _fcMain.TEXTMETRIC.tmAscent + 1 + _fcMain.TEXTMETRIC.tmInternalLeading;
                            _nCompositionWindowTop = GetCharPosition(_ciCurrent).Y;
                        }
                        else
                            if (VerticalType == VerticalTextType.Escapement2700_Orientation0)
                            {
                                // Same placement as the Escapement2700_Orientation2700 case.
                                form.ptCurrentPos.x = GetRowBaseLine(_ciCurrent).X + _fcMain.TEXTMETRIC.tmAscent + 1 + _fcMain.TEXTMETRIC.tmInternalLeading;
                                _nCompositionWindowTop = GetCharPosition(_ciCurrent).Y;

                            }
                            else
                                if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                                {
                                    // This vertical type places the window like horizontal text.
                                    form.ptCurrentPos.x = GetCharPosition(_ciCurrent).X;
                                    _nCompositionWindowTop = GetRowBaseLine(_ciCurrent).Y - _fcMain.TEXTMETRIC.tmAscent;

                                }
                                else
                                    if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                                    {
                                        form.ptCurrentPos.x = GetCharPosition(_ciCurrent).X;
                                        _nCompositionWindowTop = GetRowBaseLine(_ciCurrent).Y - _fcMain.TEXTMETRIC.tmAscent;

                                    }
                                    else
                                    {
                                        // All remaining vertical types put the window on the other
                                        // side of the baseline, ascent pixels before it.
                                        form.ptCurrentPos.x = GetRowBaseLine(_ciCurrent).X - _fcMain.TEXTMETRIC.tmAscent;
                                        _nCompositionWindowTop = GetCharPosition(_ciCurrent).Y;
                                    }
                    // The computed top is also kept in _nCompositionWindowTop for use outside this
                    // method.
                    form.ptCurrentPos.y = _nCompositionWindowTop;

                    // Sends the position to the IME for the window handle held in _hZALVERO.
                    ImeController.ImmSetCompositionWindow(_hZALVERO, ref form);
                }
                #endregion
            }
        }

        /// <summary>
        /// The panel reports the start and end of an IME composition. While it lasts AddChar hides
        /// the caret and moves the composition window to the insertion point; at its end the caret
        /// comes back.
        /// </summary>
        public void OnImeStartComposition()
        {
            _bCompositing = true;
        }

        public void OnImeEndComposition()
        {
            _bCompositing = false;
            // The caret is shown at _ciCurrent only when the text has focus and nothing is
            // selected, so a selection is not covered by a caret.
            if (_bFocused && _urSelectedRange.IsEmpty())
            {
                ShowCaret(_ciCurrent);
            }
        }

        /// <summary>
        /// Inserts str at index and returns an UpdateRange from index to the last inserted
        /// character. It does not touch the caret, the selection or the repaint state, which lets
        /// it run on a trial copy. There are three cases: no line breaks, so one run goes into the
        /// current row; '\r' without '\n', so new rows are added to the same paragraph; or any
        /// '\n', so paragraphs are built separately and spliced in. In every run, control
        /// characters are dropped.
        /// </summary>
        private UpdateRange PasteStringSilent(int nFontIndex, CharIndex index, string str)
        {

            lock (this)
            {
                UpdateRange range = new UpdateRange(index, index);

                // Single-run case: "abc" becomes three CharItems pasted after index, and
                // EndSubIndex grows by 3.
                if (!str.Contains("\n") && !str.Contains("\r"))
                {
                    List<CharItem> charitemlist = new List<CharItem>();

                    foreach (char c in str)
                        if (!char.IsControl(c))
                        {
                            CharItem charitem = new CharItem(c, nFontIndex);
                            charitemlist.Add(charitem);
                        }

                    _paragraphItems[index.ParagraphIndex].Paste(index, charitemlist.ToArray(), 0, charitemlist.Count);
                    range.EndSubIndex += charitemlist.Count;

                }
                else if (!str.Contains("\n"))
                {

                    // Rows-only case. The part before the first '\r' goes into the current row
                    // after index, and index is then advanced past it. Example: "ab\rcd" typed at
                    // XY|Z pastes "ab" first, giving XYab|Z.
                    int nR0_Index = str.IndexOf('\r');
                    int i = 0;

                    List<CharItem> tempCharItem = new List<CharItem>();

                    for (i = 0; i < nR0_Index; i++)
                        if (!char.IsControl(str[i]))
                        {
                            CharItem charitem = new CharItem(str[i], nFontIndex);
                            tempCharItem.Add(charitem);
                        }

                    _paragraphItems[index.ParagraphIndex].Paste(index, tempCharItem.ToArray(), 0, tempCharItem.Count);
                    index.SubIndex += tempCharItem.Count;
                    tempCharItem.Clear();

                    // Characters right of the caret are taken out of the row and kept in
                    // tempCharItem, so they can be put back after the last pasted row. RemoveRange
                    // drops entries 0 to SubIndex. For a five-character row with SubIndex 2, the
                    // last two stay in the list, and DeleteRange removes those two from the row.
                    if ((!IsEndOfRow(index)))
                    {
                        tempCharItem.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        tempCharItem.RemoveRange(0, index.SubIndex + 1);
                        tempCharItem.TrimExcess();

                        UpdateRange tailRange = new UpdateRange();
                        tailRange.StartIndex = index;
                        tailRange.EndIndex = index;
                        tailRange.EndSubIndex += tempCharItem.Count;
                        _paragraphItems[index.ParagraphIndex].DeleteRange(tailRange);
                    }

                    RowItem row = null;

                    // Each '\r' inserts an empty row after the current one, using the paste font,
                    // and sets SubIndex to -1 (before the first character). Any other character
                    // starts a run that reaches the next '\r' and is appended to that new row.
                    for (i = nR0_Index; i < str.Length; i++)
                    {
                        char c = str[i];
                        if (c == '\r')
                        {
                            row = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));
                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, row);
                            index.RowIndex += 1;
                            index.SubIndex = -1;
                        }
                        else
                        {
                            int j = i;

                            nR0_Index = str.IndexOf('\r', i);

                            // Without a further '\r', the run reaches the end of the string.
                            if (nR0_Index == -1)
                                nR0_Index = str.Length;

                            List<CharItem> tempCharItem2 = new List<CharItem>();

                            for (; j < nR0_Index; j++)
                            {
                                c = str[j];
                                if (!char.IsControl(c))
                                {
                                    CharItem charitem = new CharItem(c, nFontIndex);
                                    tempCharItem2.Add(charitem);
                                }
                            }

                            row.Paste(-1, tempCharItem2.ToArray(), 0, tempCharItem2.Count);
                            index.SubIndex += tempCharItem2.Count;

                            // i is set one before the next '\r' so the loop's increment lands on
                            // it. In "ab\rcd\ref", the run "cd" sets i to 4, and the next step
                            // reads the '\r' at 5.
                            i = nR0_Index - 1;
                        }
                    }

                    // Rows are realigned before the held tail is put back at index, which is now
                    // the end of the last pasted row. In the XY|Z example, Z follows cd.
                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    if (tempCharItem.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, tempCharItem.ToArray(), 0, tempCharItem.Count);
                        index.SubIndex += tempCharItem.Count;
                    }
                    RealignParagraphs();
                    // The end is taken as a copy, so later changes to index do not alter the
                    // returned range.
                    range.EndIndex = index.Copy();
                }
                else
                {
                    // Paragraph case. New paragraphs are built apart from the document: '\r' adds
                    // a row to the paragraph being built and '\n' starts a new one. "ab\ncd\r\nef"
                    // gives three paragraphs: "ab"; "cd" followed by an empty row; and "ef".
                    List<ParagraphItem> paragraphs = new List<ParagraphItem>();
                    ParagraphItem paragraph = new ParagraphItem(this, _ptTopLeft);
                    RowItem row = paragraph.GetRow(0);
                    paragraphs.Add(paragraph);
                    List<CharItem> tempCharItem = new List<CharItem>();
                    for (int i = 0; i < str.Length; i++)
                    {
                        char c = str[i];
                        if (c == '\r')
                        {
                            row = new RowItem(paragraph, _ptTopLeft, GetFont(nFontIndex));
                            paragraph.AddRowItem(row);
                        }
                        else if (c == '\n')
                        {
                            paragraph = new ParagraphItem(this, _ptTopLeft);
                            row = paragraph.GetRow(0);
                            paragraphs.Add(paragraph);
                        }
                        else
                        {
                            // A run is cut at the next '\r' or '\n', or at the end of the string.
                            // The run's control characters are dropped.
                            int nindex = str.IndexOfAny(new char[] { '\r', '\n' }, i);

                            if (nindex == -1)
                            {
                                nindex = str.Length;
                            }
                            for (int j = i; j < nindex; j++)
                            {
                                c = str[j];
                                if (!char.IsControl(c))
                                {
                                    CharItem charitem = new CharItem(c, nFontIndex);
                                    tempCharItem.Add(charitem);
                                }
                            }
                            row.Paste(-1, tempCharItem.ToArray(), 0, tempCharItem.Count);
                            i = nindex - 1;
                            tempCharItem.Clear();
                            tempCharItem.TrimExcess();
                        }
                    }
                    if (tempCharItem.Count != 0)
                    {
                        row.Paste(-1, tempCharItem.ToArray(), 0, tempCharItem.Count);
                        tempCharItem.Clear();
                    }

                    // The end index counts from index.ParagraphIndex. With three built paragraphs
                    // it lies two paragraphs further on, at the last row and last character of the
                    // last built paragraph (SubIndex -1 if that row is empty).
                    range.EndParagraphIndex += paragraphs.Count - 1;
                    range.EndRowIndex = paragraphs[paragraphs.Count - 1].RowCount - 1;
                    range.EndSubIndex = paragraphs[paragraphs.Count - 1].GetRowLength(range.EndRowIndex) - 1;

                    // The target paragraph is split at index. Its tail is inserted after it, and
                    // the built paragraphs are inserted before the tail, giving head, P1, P2, P3,
                    // tail. UnionParagraphs is then called on head+P1, and after that shift on
                    // P3+tail, which now sits at index.ParagraphIndex + count - 1 (with three,
                    // index + 2).
                    paragraph = _paragraphItems[index.ParagraphIndex].Split(index);
                    _paragraphItems.Insert(index.ParagraphIndex + 1, paragraph);
                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, paragraphs);
                    UnionParagraphs(index.ParagraphIndex, 2);
                    UnionParagraphs(index.ParagraphIndex + paragraphs.Count - 1, 2);
                    // Only the paragraphs between the first and last pasted lines are realigned
                    // here. With one or two built paragraphs the loop does not run.
                    for (int i = 1; i < paragraphs.Count - 1; i++)
                    {
                        _paragraphItems[index.ParagraphIndex + i].RealignRows();
                    }
                    RealignParagraphs();
                }
                return range;
            }
        }

        /// <summary>
        /// PasteString进行精简修改
        /// </summary>
        /// <param name="nFontIndex"></param>
        /// <param name="index"></param>
        /// <param name="str"></param>
        private void PasteString(int nFontIndex, CharIndex index, string str)
        {
            // Same three cases as PasteStringSilent. In addition, it sets _urSelectedRange from
            // index to the end of the pasted text, moves _ciCurrent there, builds a Region from
            // the state before and after each step, and invalidates it in Range mode. It ends by
            // hiding the caret in every case.
            lock (this)
            {
                // The selection start is copied before index is advanced by the paste.
                _urSelectedRange.StartIndex = index.Copy();

                if (!str.Contains("\n") && !str.Contains("\r"))
                {
                    List<CharItem> charitemlist = new List<CharItem>();

                    foreach (char c in str)
                        if (!char.IsControl(c))
                        {
                            CharItem charitem = new CharItem(c, nFontIndex);
                            charitemlist.Add(charitem);
                        }

                    _paragraphItems[index.ParagraphIndex].Paste(index, charitemlist.ToArray(), 0, charitemlist.Count);
                    _urInvalidateRange.StartIndex = index;
                    index.SubIndex += charitemlist.Count;
                    _urInvalidateRange.EndIndex = index;

                    _updatingMode = UpdatingMode.Range;
                    // The caret and the selection end are separate copies, so they do not change
                    // together with index.
                    _ciCurrent = index.Copy();
                    _urSelectedRange.EndIndex = index.Copy();
                    Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                }
                else if (!str.Contains("\n"))
                {
                    int nR0_Index = str.IndexOf('\r');
                    int i = 0;
                    List<CharItem> tempCharItem = new List<CharItem>();

                    for (i = 0; i < nR0_Index; i++)
                        if (!char.IsControl(str[i]))
                        {
                            CharItem charitem = new CharItem(str[i], nFontIndex);
                            tempCharItem.Add(charitem);
                        }

                    _paragraphItems[index.ParagraphIndex].Paste(index, tempCharItem.ToArray(), 0, tempCharItem.Count);
                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = index;
                    // rg starts from the layout before the tail is cut and rows are added. Each
                    // later step unions in the region at that moment, so both the old and new
                    // layouts are repainted.
                    Region rg = GetUpdateRangeRgn(_urInvalidateRange);
                    index.SubIndex += tempCharItem.Count;
                    tempCharItem.Clear();

                    if (!IsEndOfRow(index))
                    {
                        tempCharItem.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
                        tempCharItem.RemoveRange(0, index.SubIndex + 1);
                        tempCharItem.TrimExcess();

                        UpdateRange range = new UpdateRange();
                        range.StartIndex = index;
                        range.EndIndex = index;
                        range.EndSubIndex += tempCharItem.Count;
                        _paragraphItems[index.ParagraphIndex].DeleteRange(range);

                        // Widened to cover the characters just removed from the right of the
                        // caret.
                        _urInvalidateRange.EndIndex = range.EndIndex;
                        rg = GetUpdateRangeRgn(_urInvalidateRange);
                    }

                    RowItem row = null;

                    for (i = nR0_Index; i < str.Length; i++)
                    {
                        char c = str[i];
                        if (c == '\r')
                        {
                            row = new RowItem(_paragraphItems[index.ParagraphIndex], _ptTopLeft, GetFont(nFontIndex));
                            _paragraphItems[index.ParagraphIndex].InsertRowItem(index.RowIndex + 1, row);
                            index.RowIndex += 1;
                            index.SubIndex = -1;
                        }

                        else
                        {
                            int j = i;
                            nR0_Index = str.IndexOf('\r', i);
                            if (nR0_Index == -1)
                                nR0_Index = str.Length;

                            List<CharItem> tempCharItem2 = new List<CharItem>();
                            for (; j < nR0_Index; j++)
                            {
                                c = str[j];
                                if (!char.IsControl(c))
                                {
                                    CharItem charitem = new CharItem(c, nFontIndex);
                                    tempCharItem2.Add(charitem);
                                }
                            }

                            row.Paste(-1, tempCharItem2.ToArray(), 0, tempCharItem2.Count);
                            index.SubIndex += tempCharItem2.Count;
                            i = nR0_Index - 1;
                        }
                    }

                    // Covers every row inserted from the '\r' runs.
                    _urInvalidateRange.EndIndex = index;
                    rg.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    _paragraphItems[index.ParagraphIndex].RealignRows();
                    if (tempCharItem.Count != 0)
                    {
                        _paragraphItems[index.ParagraphIndex].Paste(index, tempCharItem.ToArray(), 0, tempCharItem.Count);
                        index.SubIndex += tempCharItem.Count;
                        _urInvalidateRange.EndIndex = index;
                        rg.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    }
                    _ciCurrent = index.Copy();

                    // When the paragraph height changed, the rows below shift, so _rtClip is added
                    // as well.
                    if (_bParagraphHeightChanged)
                        rg.Union(_rtClip);

                    RealignParagraphs();

                    // After RealignParagraphs, everything from the start to the last character is
                    // included, since later paragraphs may have moved.
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rg.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = index.Copy();
                    Invalidate(rg);
                }
                else
                {
                    List<ParagraphItem> paragraphs = new List<ParagraphItem>();
                    ParagraphItem paragraph = new ParagraphItem(this, _ptTopLeft);
                    RowItem row = paragraph.GetRow(0);
                    paragraphs.Add(paragraph);
                    List<CharItem> tempCharItem = new List<CharItem>();
                    for (int i = 0; i < str.Length; i++)
                    {
                        char c = str[i];
                        if (c == '\r')
                        {
                            row = new RowItem(paragraph, _ptTopLeft, GetFont(nFontIndex));
                            paragraph.AddRowItem(row);
                        }
                        else if (c == '\n')
                        {
                            paragraph = new ParagraphItem(this, _ptTopLeft);
                            row = paragraph.GetRow(0);
                            paragraphs.Add(paragraph);
                        }
                        else
                        {
                            int nindex = str.IndexOfAny(new char[] { '\r', '\n' }, i);
                            if (nindex == -1)
                            {
                                nindex = str.Length;
                            }
                            for (int j = i; j < nindex; j++)
                            {
                                c = str[j];
                                if (!char.IsControl(c))
                                {
                                    CharItem charitem = new CharItem(c, nFontIndex);
                                    tempCharItem.Add(charitem);
                                }
                            }
                            row.Paste(-1, tempCharItem.ToArray(), 0, tempCharItem.Count);
                            i = nindex - 1;
                            tempCharItem.Clear();
                            tempCharItem.TrimExcess();
                        }
                    }

                    // The caret's final index is worked out from the built paragraphs before they
                    // are spliced in: paragraph count - 1 paragraphs on, at the last row and its
                    // last character.
                    _ciCurrent = index.Copy();
                    _ciCurrent.ParagraphIndex += paragraphs.Count - 1;
                    _ciCurrent.RowIndex = paragraphs[paragraphs.Count - 1].RowCount - 1;
                    _ciCurrent.SubIndex = paragraphs[paragraphs.Count - 1].GetRowLength(_ciCurrent.RowIndex) - 1;

                    // Region of everything from the insertion point to the end, before the
                    // document changes.
                    _urInvalidateRange.StartIndex = index;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    Region rg = GetUpdateRangeRgn(_urInvalidateRange);
                    // The split happens only when index is not at the end of its paragraph, so no
                    // empty tail paragraph is inserted in that case.
                    if (!IsEndOfParagraph(index))
                    {
                        paragraph = _paragraphItems[index.ParagraphIndex].Split(index);
                        _paragraphItems.Insert(index.ParagraphIndex + 1, paragraph);
                    }
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rg.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    _paragraphItems.InsertRange(index.ParagraphIndex + 1, paragraphs);
                    UnionParagraphs(index.ParagraphIndex, 2);
                    // _rtClip is added after each union, and the full range to the last character
                    // is recomputed once both merges are done.
                    rg.Union(_rtClip);
                    UnionParagraphs(index.ParagraphIndex + paragraphs.Count - 1, 2);
                    rg.Union(_rtClip);
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rg.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    for (int i = 1; i < paragraphs.Count - 1; i++)
                    {
                        _paragraphItems[index.ParagraphIndex + i].RealignRows();
                    }

                    RealignParagraphs();
                    rg.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    _updatingMode = UpdatingMode.Range;
                    _urSelectedRange.EndIndex = _ciCurrent.Copy();
                    Invalidate(rg);
                }
                HideCaret();
            }
        }

        /// <summary>
        /// 无光标操作的字符串插入位置
        /// </summary>
        /// <param name="str">需要插入的字符串</param>
        public void PasteStringForExcel(string str, bool bInvalidate)
        {

            #region If not _bAutoTruncation, check width

            // Pastes str at _ciCurrent. With _bAutoTruncation off, the paste is first tried on a
            // copy returned by Copy to measure the resulting width. A copy wider than 389 leads to
            // a localized exception when the language is Chinese or English, and nothing is
            // pasted. After the paste, the block is moved by alignment and the page is repainted.
            lock (this)
            {
                int nFontIndex = GetFontIndex(_ciCurrent);

                if (!_bAutoTruncation)
                {
                    CharIndex index2 = _ciCurrent.Copy();
                    // The trial paste uses a copy of _ciCurrent and runs on the copied object. The
                    // returned range is not used; only text.Width matters.
                    GText text = (GText)this.Copy();
                    UpdateRange range = text.PasteStringSilent(nFontIndex, index2, str);
                    if (text.Width > 389)
                    {
                        // Inside this test text.Width already exceeds 389, so the first condition
                        // holds for either value of selectauto. The result is the localized
                        // exception, whose Chinese text includes the page's valid height as an
                        // integer.
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            if (_sfPageValidSize.Width > 389f || text.Width > 389)
                            {

                                if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法导入！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                                else if (_ldLanguage == LanguageDef.English) throw new Exception("Import failure, Segment length exceeds limit!");
                            }
                            else if (text.Width < 389)
                            {
                                RowItem.adddelegate.Invoke(text.Width);
                            }
                            else
                            {
                                RowItem.adddelegate.Invoke(1000);
                                if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法导入！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                                else if (_ldLanguage == LanguageDef.English) throw new Exception("Import failure, Segment length exceeds limit!");
                            }
                        }

                        else
                        {
                            if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法导入！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                            else if (_ldLanguage == LanguageDef.English) throw new Exception("Import failure, Segment length exceeds limit!");
                        }
                    }
                    // The trial copy is disposed and a full garbage collection is forced before
                    // the real paste.
                    text.Dispose();
                    text = null;
                    GC.Collect();
                }

                // Without bInvalidate, the silent paste is used and its range is discarded. With
                // bInvalidate, PasteString runs; an exception from it is shown in a MessageBox and
                // the method returns before repositioning and repainting.
                if (!bInvalidate) PasteStringSilent(nFontIndex, _ciCurrent, str);

                else
                {
                    try
                    {
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception ex) { MessageBox.Show(ex.Message); return; }
                }

                // Center re-centres the block on both axes, and with isDline each of the first two
                // lines separately. None clears the per-line offsets and re-centres only
                // vertically. Other alignments skip the move.
                if (_ntextalign == TextAlign.Center)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                    }

                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                else if (_ntextalign == TextAlign.None)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));

                }
                // Repaints the page after the block has moved.
                InvalidatePage();
            }

            #endregion
        }

        /// <summary>
        /// 有光标操作的字符串插入位置
        /// </summary>
        /// <param name="str">需要插入的字符串</param>
        public void PasteString(string str, bool bInvalidate)
        {
            #region If not _bAutoTruncation, check width

            // Pastes str at _ciCurrent like PasteStringForExcel, but the trial width is compared
            // with _sfPageValidSize.Width instead of a fixed 389. When it is wider and selectauto
            // for RowItem.currentpage is 1, a copy narrower than 389 on a page no wider than 389
            // is reported through RowItem.adddelegate and the paste goes ahead. Other over-wide
            // cases throw a localized message.
            lock (this)
            {

                int nFontIndex = GetFontIndex(_ciCurrent);

                if (!_bAutoTruncation)
                {
                    CharIndex index2 = _ciCurrent.Copy();
                    GText text = (GText)this.Copy();
                    UpdateRange range = text.PasteStringSilent(nFontIndex, index2, str);
                    // Example: valid width 300 and copy width 350 with selectauto 1. 350 > 300,
                    // neither value exceeds 389, and 350 < 389, so adddelegate gets 350 and the
                    // paste continues. With selectauto not 1, the same widths throw.
                    if (text.Width > _sfPageValidSize.Width)
                    {
                        if (RowItem.selectauto[RowItem.currentpage] == 1)
                        {
                            if (_sfPageValidSize.Width > 389f || text.Width > 389)
                            {
                                if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                                else if (_ldLanguage == LanguageDef.English) throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                            else if (text.Width < 389)
                            {
                                RowItem.adddelegate.Invoke(text.Width);
                            }
                            else
                            {
                                // Reached only when the copy's width is exactly 389. adddelegate
                                // gets 1000 before the exception is thrown.
                                RowItem.adddelegate.Invoke(1000);
                                if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                                else if (_ldLanguage == LanguageDef.English) throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            if (_ldLanguage == LanguageDef.Chinese) throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过" + ((int)_sfPageValidSize.Height).ToString() + "毫米");
                            else if (_ldLanguage == LanguageDef.English) throw new Exception("Unable to paste! Segment length exceeds limit!");


                        }
                    }
                    // The trial copy is disposed and a collection forced, whether or not the width
                    // check passed without throwing.
                    text.Dispose();
                    text = null;
                    GC.Collect();
                }

                // bInvalidate chooses between the silent paste, which leaves selection and caret
                // state alone, and PasteString, which selects the pasted text, moves _ciCurrent
                // and invalidates the touched region.
                if (!bInvalidate) PasteStringSilent(nFontIndex, _ciCurrent, str);

                else
                {
                    try
                    {
                        PasteString(nFontIndex, _ciCurrent, str);
                    }
                    catch (Exception ex) { MessageBox.Show(ex.Message); return; }
                }

                // Repositions after the paste exactly as PasteStringForExcel does: both axes and
                // each line for Center, vertical only for None.
                if (_ntextalign == TextAlign.Center)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2) + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));

                    }
                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - this.Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                else if (_ntextalign == TextAlign.None)
                {
                    if (isDline)
                    {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                    }
                    EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - this.Height) / 2 - _ptTopLeft.Y + 0.5f));
                }
                // Final page repaint, so the moved block is drawn in its new place.
                InvalidatePage();
            }

            #endregion
        }
    }
}
