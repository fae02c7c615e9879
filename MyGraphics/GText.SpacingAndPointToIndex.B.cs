/*
 * Changes and reads row spacing, maps a mouse point to a character position, and gathers selected
 * text and characters for the paragraph list held in _paragraphItems. The spacing setters change
 * the paragraphs, call RealignParagraphs, repaint the old and new layout areas, then push a
 * JobRecord onto the undo list and clear the redo list. Point hit-testing splits the plane into
 * nine zones around the text box; two vertical types use their own versions, with the box
 * extending left or up from _ptTopLeft. Most paragraph-level lookups pass through to the
 * ParagraphItem at index.ParagraphIndex, and many return an empty value when that index is out of
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
#region GText
namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// sets the row spacing of the caret's row when nothing is selected, or of the sorted
        /// selection otherwise; bValueOrScale and fData pass unchanged to each
        /// ParagraphItem.SetRowSpacing call.
        /// </summary>
        public void SetRowSpacing(bool bValueOrScale, float fData)
        {
            // the method reads and changes paragraphs, the selection and the undo lists, so the
            // whole sequence runs under the instance lock; Monitor locks are reentrant, so the
            // nested locked helpers do not block.
            lock (this)
            {
                JobRecord record = new JobRecord();
                record.JobType = JobRecordTypes.SetRowSpacing;
                // starts as an empty region and collects the repaint area both before and after
                // realignment, so that rows which move are cleared at their old position and drawn
                // at their new one.
                Region areaToUpdate = new Region(Rectangle.Empty);

                if(_urSelectedRange.IsEmpty())
                {
                    // with no selection, Data holds the spacing read before the change and
                    // RangeData the spacing read after it; the selection branch stores them the
                    // other way round, RangeData before and Data after.
                    record.Data = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowSpacing(_ciCurrent);
                    _paragraphItems[_ciCurrent.ParagraphIndex].SetRowSpacing(_ciCurrent.RowIndex, bValueOrScale, fData);
                       
                    // a spacing change moves every row below it, so the invalidated range runs
                    // from the caret to the last character rather than covering only the changed
                    // row.
                    _urInvalidateRange.StartIndex = _ciCurrent;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();

                    areaToUpdate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // the caret is copied so that later caret moves do not change the position
                    // stored in the undo record.
                    record.Index = _ciCurrent.Copy();
                    record.RangeData = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowSpacing(_ciCurrent);
                }
                else
                {
                    // Sorted puts the start index before the end index, so the paragraph loop
                    // below can count upward even when the selection was made backwards.
                    UpdateRange ur = _urSelectedRange.Sorted();
                    record.Range = ur.Copy();
                    // read before any paragraph is changed, so the record keeps the spacing that
                    // was in place.
                    record.RangeData = GetRowSpacingInRange();

                    _urInvalidateRange = ur.Copy();
                    // as in the caret case, repainting reaches the end of the text because the
                    // rows after the selection shift as well.
                    _urInvalidateRange.EndIndex = GetLastCharIndex();

                    areaToUpdate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    // every paragraph from the first to the last selected one receives the full
                    // range and picks out its own affected rows.
                    for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                    {
                        _paragraphItems[i].SetRowSpacing(ur, bValueOrScale, fData);
                    }

                    record.Data = GetRowSpacingInRange();
                }

                // positions are only correct after realignment, so the second region must be taken
                // after this call and not before it.
                RealignParagraphs();

                areaToUpdate.Union(GetUpdateRangeRgn(_urInvalidateRange));

                // tells the paint code to redraw only the invalidated region rather than the whole
                // control.
                _updatingMode = UpdatingMode.Range;
                Invalidate(areaToUpdate);

                _lsJobRecordUndo.Add(record);
                // a new edit discards the redo history, as usual for an undo stack; the callback
                // then reports both list sizes so the caller can enable or disable its undo and
                // redo commands.
                _lsJobRecordRedo.Clear();

                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        /// <summary>
        /// applies the same spacing change to every row of every paragraph and records it as one
        /// undo step that covers the whole text.
        /// </summary>
        public void SetRowSpacingAll(bool bValueOrScale, float fData)
        {
            lock (this)
            {
                JobRecord record = new JobRecord();
                record.JobType = JobRecordTypes.SetRowSpacing;
              
                // the range runs from (0,0,-1), the position before the first character, to the
                // last character, which marks the record as covering all text.
                record.Range = new UpdateRange(new CharIndex(0, 0, -1), GetLastCharIndex());
                record.RangeData = GetRowSpacingAll();

                // GetRgn is taken before and after realignment so the repaint covers both the old
                // and the new extent of the text.
                Region areaToUpdate = GetRgn();

                for (int i = 0; i < _paragraphItems.Count; i++)
                {
                    _paragraphItems[i].SetRowSpacingAll(bValueOrScale, fData);
                }

                RealignParagraphs();

                areaToUpdate.Union(GetRgn());

                Invalidate(areaToUpdate);

                // the spacing read after the change is stored in Data, while RangeData above holds
                // the values from before it.
                record.Data = GetRowSpacingAll();

                _lsJobRecordUndo.Add(record);
                _lsJobRecordRedo.Clear();

                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        /// <summary>
        /// collects the spacings of the selected rows, in the order the paragraphs return them; it
        /// does not lock and relies on its callers holding the instance lock.
        /// </summary>
        public List<Spacing> GetRowSpacingInRange()
        {
            List<Spacing> spacings = new List<Spacing>();

            // with no selection, or a selection inside one row, the current row's spacing is added
            // first, ahead of the per-paragraph results from the loop below.
            if(_urSelectedRange.IsEmpty())
            {
                spacings.Add(GetRowSpacing(_ciCurrent));
            }
            else if(_urSelectedRange.EndParagraphIndex==_urSelectedRange.StartParagraphIndex&&_urSelectedRange.StartRowIndex==_urSelectedRange.EndRowIndex)
            {
                spacings.Add(GetRowSpacing(_ciCurrent));
            }

            // Sorted orders the endpoints so that StartParagraphIndex is not greater than
            // EndParagraphIndex and the loop can run forward.
            UpdateRange ur = _urSelectedRange.Sorted();

            for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
            {
                spacings.AddRange(_paragraphItems[i].GetRowSpacingInRange(ur));
             }

            return spacings;
        }

        /// <summary>
        /// concatenates the spacings of every row of every paragraph, paragraph by paragraph; an
        /// empty paragraph list gives an empty list.
        /// </summary>
        public List<Spacing> GetRowSpacingAll()
        {
            List<Spacing> spacings = new List<Spacing>();

            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                spacings.AddRange(_paragraphItems[i].GetRowSpacingAll());
            }

            return spacings;
        }

        /// <summary>
        /// when focused, reports a single spacing for the caret row, the single selected row, or
        /// the rows of a wider selection; when not focused, it reports one for the whole text.
        /// </summary>
        public Spacing GetRowSpacing()
        {
            lock (this)
            {
                Spacing rowSpacing = null;

                if (_bFocused)
                {
                    if (_urSelectedRange.IsEmpty())
                    {
                        // a caret, or a selection that starts and ends in the same row of the same
                        // paragraph, has one row spacing, so no merging is needed.
                        return GetRowSpacing(_ciCurrent);
                    }
                    else if (_urSelectedRange.EndParagraphIndex == _urSelectedRange.StartParagraphIndex && _urSelectedRange.StartRowIndex == _urSelectedRange.EndRowIndex)
                    {
                        return GetRowSpacing(_ciCurrent);
                    }

                    UpdateRange ur = _urSelectedRange.Sorted();

                    // the spacing of the selection's first row is the starting value; the loop
                    // below clears its Valid flag and lowers its MinValue as other rows are
                    // compared.
                    rowSpacing = GetRowSpacing(ur.StartIndex);

                    ParagraphItem pigh = null;
                    CharIndex ci = new CharIndex(0, 0, -1);
                    Spacing uur = null;

                    for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                    {
                        ci.ParagraphIndex = i;
                        pigh = _paragraphItems[i];
                        // this walks every row of each paragraph touched by the selection,
                        // including rows of the first and last paragraph that lie outside the
                        // selection, from the last row down to row 0.
                        for (int j = pigh.RowCount - 1; j >= 0; j--)
                        {
                            ci.RowIndex = j;
                            uur = GetRowSpacing(ci);

                            // once any row compares unequal with != the result is marked not
                            // valid; MinValue is still tracked so that the smallest minimum across
                            // the rows is reported either way.
                            if (rowSpacing.Valid && rowSpacing != uur)
                            {
                                rowSpacing.Valid = false;
                            }

                            if (uur.MinValue < rowSpacing.MinValue)
                            {
                                rowSpacing.MinValue = uur.MinValue;
                            }
                        }
                    }
                }
                else
                {
                    // not focused, so the whole text is merged the same way: the first row's
                    // spacing is the start value and each later row can clear Valid or lower
                    // MinValue.
                    List<Spacing> rowSpacings = GetRowSpacingAll();

                    rowSpacing = rowSpacings[0];

                    Spacing s = null;

                    for (int i = 1; i < rowSpacings.Count; i++)
                    {
                        s = rowSpacings[i];
                        if (rowSpacing.Valid && rowSpacing != s)
                        {
                            rowSpacing.Valid = false;
                        }

                        if (s.MinValue < rowSpacing.MinValue)
                        {
                            rowSpacing.MinValue = s.MinValue;
                        }
                    }
                }

                return rowSpacing;
            }
        }

        /// <summary>
        /// looks up the spacing of the row given by index in its paragraph; there is no range check
        /// here, unlike the other index-based helpers further down.
        /// </summary>
        private Spacing GetRowSpacing(CharIndex index)
        {
            return _paragraphItems[index.ParagraphIndex].GetRowSpacing(index);
        }

        /// <summary>
        /// reports the text justification of the current font, or of the fonts in the selection, as
        /// a Spacing with Option set to 1.
        /// </summary>
        public Spacing GetTextJustification()
        {
            lock (this)
            {
                Spacing sp = new Spacing();
                sp.Option = 1;

                if (_urSelectedRange.IsEmpty())
                {
                    sp.Value = this._tfCurrentFont.TextJustification;
                }
                else
                {
                    // with more than one font, the first font's value is kept and Valid is cleared
                    // as soon as one font differs; for example, values 2, 2 and 3 give Value 2
                    // with Valid false.
                    List<TFont> fontsInSelection = GetFontsInSelection();
                    if (fontsInSelection.Count == 1)
                    {
                        sp.Value = fontsInSelection[0].TextJustification;
                    }
                    else
                    {
                        sp.Value = fontsInSelection[0].TextJustification;
                        for (int i = 1; i < fontsInSelection.Count; i++)
                        {
                            if (fontsInSelection[i].TextJustification != sp.Value)
                            {
                                sp.Valid = false;
                                break;
                            }
                        }
                    }
                }

                return sp;
            }
        }

        /// <summary>
        /// only Center and Left change the layout (through CenterCenter and LeftCenter) and store
        /// the new value in _ntextalign; the other cases leave both the layout and _ntextalign as
        /// they are.
        /// </summary>
        public void SetTextAlign(TextAlign align)
        {
            switch (align)
            {
                case TextAlign.Center:
                    this.CenterCenter();
                    this._ntextalign = TextAlign.Center;
                    break;
                case TextAlign.Decentralization:
                    break;
                case TextAlign.Left:
                    this.LeftCenter();
                    this._ntextalign = TextAlign.Left;
                    break;
                case TextAlign.Right:
                    break;
            }
        }

        /// <summary>
        /// converts a point into a caret position (paragraph, row, sub-index), where a SubIndex of
        /// -1 is the position before a row's first character; points outside the text snap to the
        /// nearest edge position.
        /// </summary>
        private CharIndex PointToIndex(Point pt)
        {
            lock (this)
            {
                if (VerticalText)
                {
                    // both Escapement2700 types lay text out leftward from _ptTopLeft, so they use
                    // the version with the box shifted left.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        return PointToIndexVertical(pt);
                    }

                    // any other vertical type except Escapement0_Orientation0 and
                    // Escapement900_0rientation2700 uses the version with the box shifted up;
                    // those two fall through to the horizontal zone test.
                    if (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                    {
                        return PointToIndexVertical90(pt);
                    }
                }

                // the zones below follow the same order as TestPoint; Rectangle.Right and Bottom
                // are X+Width and Y+Height, and the <= tests count points on those edges as
                // inside.
                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                CharIndex index = new CharIndex(0, 0, -1);

                if (pt.Y < bounds.Top && pt.X < bounds.Left)
                {
                    //above and left of the text: the very first position
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                {
                    // above the box and within its width, the point is projected onto row 0 of
                    // paragraph 0 and keeps its horizontal position.
                    index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                }
                else if (pt.X > bounds.Right && pt.Y < bounds.Top)
                {
                    // above and to the right, the position is the last character of the first row;
                    // for a first row of 8 characters this gives SubIndex 7.
                    index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                }
                else if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    // left of the box, the row is found from Y and the caret goes before that
                    // row's first character.
                    index.ParagraphIndex = FindParagraphByY(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = -1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.ParagraphIndex = FindParagraphByY(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    // right of the box, the caret goes after the last character of the row found
                    // from Y.
                    index.ParagraphIndex = FindParagraphByY(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                }
                else if (pt.X < bounds.Left && pt.Y > bounds.Bottom)
                {
                    // below and to the left, the caret goes to the start of the last row of the
                    // last paragraph.
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = -1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                {
                    // below the box and within its width, the last row is used and the X position
                    // picks the character within it.
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else
                {
                    // the remaining zone, below and to the right, maps to the end of the text.
                    index = GetLastCharIndex();
                }

                if (VerticalText)
                {
                    // only the two vertical types that fell through to the horizontal test reach
                    // here, and for them the whole page is repainted.
                    InvalidatePage();
                }

                return index;
            }
        }

        /// <summary>
        /// finds the paragraph whose band (stacked downwards from the top left) contains pt.Y; the last paragraph if none does
        /// </summary>
        private int FindParagraphByY(Point pt)
        {
            // paragraph bands are stacked downward by Height; for example, with top 100 and
            // heights 20 and 30, Y=125 misses [100,120) and falls in [120,150), so the result is
            // paragraph 1.
            int top = _ptTopLeft.Y;

            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                int height = _paragraphItems[i].Height;
                if (pt.Y >= top && pt.Y < top + height)
                {
                    return i;
                }
                top += height;
            }

            // points below every band, such as Y=160 in that example, land in the last paragraph;
            // with no paragraphs this returns -1.
            return _paragraphItems.Count - 1;
        }

        /// <summary>
        /// finds the paragraph whose band (stacked leftwards from the top left) contains pt.X; the last paragraph if none does
        /// </summary>
        private int FindParagraphByXLeftwards(Point pt)
        {
            // bands run right to left, each one Height wide and open on its left edge; with right
            // 300 and heights 20 and 30, X=290 is in (280,300] and gives paragraph 0.
            int right = _ptTopLeft.X;

            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                int height = _paragraphItems[i].Height;
                if (pt.X <= right && pt.X > right - height)
                {
                    return i;
                }
                right -= height;
            }

            return _paragraphItems.Count - 1;
        }

        /// <summary>
        /// finds the paragraph whose band (stacked rightwards from the top left) contains pt.X; the last paragraph if none does
        /// </summary>
        private int FindParagraphByXRightwards(Point pt)
        {
            // bands run left to right; with left 50 and heights 20 and 30, X=75 misses [50,70),
            // falls in [70,100) and gives paragraph 1.
            int left = _ptTopLeft.X;

            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                int height = _paragraphItems[i].Height;
                if (pt.X >= left && pt.X < left + height)
                {
                    return i;
                }
                left += height;
            }

            return _paragraphItems.Count - 1;
        }

        /// <summary>
        /// same nine-zone mapping as PointToIndex, rotated so that the first position is at the top
        /// right and paragraphs step leftward.
        /// </summary>
        private CharIndex PointToIndexVertical(Point pt)
        {
            lock (this)
            {
                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                // the text extends left from _ptTopLeft.X, so the box is moved left by its width;
                // with X 300 and width 80 the box spans 220 to 300.
                bounds.X -= bounds.Width;
                CharIndex index = new CharIndex(0, 0, -1);

                if (pt.X > bounds.Right && pt.Y < bounds.Top)
                {
                    //above and right of the text: the very first position
                }
                else if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    // right of the box plays the role of "above" in the horizontal layout: the
                    // point is projected into the first row of paragraph 0.
                    index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                }
                else if (pt.X > bounds.Right && pt.Y > bounds.Bottom)
                {
                    index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                {
                    // above the box in this layout, the caret goes to the start of the row under
                    // the point.
                    index.ParagraphIndex = FindParagraphByXLeftwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = -1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.ParagraphIndex = FindParagraphByXLeftwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                {
                    index.ParagraphIndex = FindParagraphByXLeftwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                }
                else if (pt.Y < bounds.Top && pt.X < bounds.Left)
                {
                    // above and to the left, the caret goes to the start of the last row of the
                    // last paragraph.
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = -1;
                }
                else if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else
                {
                    index = GetLastCharIndex();
                }

                return index;
            }
        }

        /// <summary>
        /// nine-zone mapping for the other vertical types: the box extends upward from
        /// _ptTopLeft.Y, the first position is at the bottom left and paragraphs step rightward.
        /// </summary>
        private CharIndex PointToIndexVertical90(Point pt)
        {
            lock (this)
            {
                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                // with Y 200 and height 60 the box spans 140 to 200.
                bounds.Y -= bounds.Height;
                CharIndex index = new CharIndex(0, 0, -1);

                if (pt.X < bounds.Left && pt.Y > bounds.Bottom)
                {
                    //below and left of the text: the very first position
                }
                else if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                }
                else if (pt.Y < bounds.Top && pt.X < bounds.Left)
                {
                    // above and to the left, the caret goes to the last character of the first
                    // row, mirroring the top-right corner of the horizontal case.
                    index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                {
                    // below the box, the caret goes before the first character of the row under
                    // the point.
                    index.ParagraphIndex = FindParagraphByXRightwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = -1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.ParagraphIndex = FindParagraphByXRightwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                {
                    index.ParagraphIndex = FindParagraphByXRightwards(pt);
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                }
                else if (pt.X > bounds.Right && pt.Y > bounds.Bottom)
                {
                    // right and below maps to the start of the last row of the last paragraph;
                    // right and above falls to the final else and the end of the text.
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = -1;
                }
                else if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    index.ParagraphIndex = _paragraphItems.Count - 1;
                    index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                    index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                }
                else
                {
                    index = GetLastCharIndex();
                }

                return index;
            }
        }

        /// <summary>
        /// returns the zone of pt around the text, 1 to 9 from top left to bottom right, 5 being inside
        /// </summary>
        private int TestPoint(Point pt)
        {
            // the horizontal numbering is row by row: 1 to 3 above the box, 4 to 6 level with it,
            // 7 to 9 below it.
            lock (this)
            {
                if (VerticalText)
                {
                    // the vertical types are sent to the same helpers as in PointToIndex, so a
                    // zone number and a PointToIndex result for the same point always describe the
                    // same region.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        return TestPointVertical(pt);
                    }

                    if (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                    {
                        return TestPointVertical90(pt);
                    }
                }

                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                int zone = 1;

                if (pt.Y < bounds.Top && pt.X < bounds.Left)
                {
                    zone = 1;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                {
                    zone = 2;
                }
                else if (pt.X > bounds.Right && pt.Y < bounds.Top)
                {
                    zone = 3;
                }
                else if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    zone = 4;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    zone = 5;
                }
                else if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                {
                    zone = 6;
                }
                else if (pt.X < bounds.Left && pt.Y > bounds.Bottom)
                {
                    zone = 7;
                }
                else if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                {
                    zone = 8;
                }
                else
                {
                    zone = 9;
                }

                return zone;
            }
        }

        /// <summary>
        /// zones are numbered in the vertical reading order: 1 to 3 are right of the box from top
        /// to bottom, 4 to 6 lie within its width, and 7 to 9 are on its left.
        /// </summary>
        private int TestPointVertical(Point pt)
        {
            lock (this)
            {
                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                bounds.X -= bounds.Width;

                if (pt.X > bounds.Right && pt.Y < bounds.Top)
                    return 1;
                if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 2;
                if (pt.X > bounds.Right && pt.Y > bounds.Bottom)
                    return 3;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                    return 4;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 5;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                    return 6;
                if (pt.Y < bounds.Top && pt.X < bounds.Left)
                    return 7;
                if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 8;

                return 9;
            }
        }

        /// <summary>
        /// zones run from the bottom left: 1 to 3 are left of the box from bottom to top, 4 to 6
        /// within its width, and 7 to 9 on its right.
        /// </summary>
        private int TestPointVertical90(Point pt)
        {
            lock (this)
            {
                Rectangle bounds = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                bounds.Y -= bounds.Height;

                if (pt.X < bounds.Left && pt.Y > bounds.Bottom)
                    return 1;
                if (pt.X < bounds.Left && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 2;
                if (pt.Y < bounds.Top && pt.X < bounds.Left)
                    return 3;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y > bounds.Bottom)
                    return 4;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 5;
                if (pt.X >= bounds.Left && pt.X <= bounds.Right && pt.Y < bounds.Top)
                    return 6;
                if (pt.X > bounds.Right && pt.Y > bounds.Bottom)
                    return 7;
                if (pt.X > bounds.Right && pt.Y >= bounds.Top && pt.Y <= bounds.Bottom)
                    return 8;

                return 9;
            }
        }

        /// <summary>
        /// returns UpdateRange.Empty for an out-of-range paragraph; otherwise the owning paragraph
        /// builds the range around index.
        /// </summary>
        private UpdateRange GetSimilarChars(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return UpdateRange.Empty;
            }

            return _paragraphItems[index.ParagraphIndex].GetSimilarChars(index);
        }

        /// <summary>
        /// joins the selected text across paragraphs; for a range covering paragraphs 2 to 4, this
        /// is the tail of 2, "\n", all of 3, "\n", then the head of 4.
        /// </summary>
        private string GetSelectedText(UpdateRange range)
        {
            lock (this)
            {
                UpdateRange ur = range.Sorted();

                if (ur.StartParagraphIndex == ur.EndParagraphIndex)
                {
                    return _paragraphItems[ur.StartParagraphIndex].GetTextInRange(ur);
                }

                StringBuilder sb = new StringBuilder();
                // GetTextInRange receives the whole range and extracts the part that falls in its
                // own paragraph, so the same range object serves both the first and the last
                // paragraph.
                sb.Append(_paragraphItems[ur.StartParagraphIndex].GetTextInRange(ur) + "\n");

                for (int i = ur.StartParagraphIndex + 1; i < ur.EndParagraphIndex; i++)
                {
                    sb.Append(_paragraphItems[i].ToString() + "\n");
                }

                sb.Append(_paragraphItems[ur.EndParagraphIndex].GetTextInRange(ur));

                return sb.ToString();
            }
        }

        /// <summary>
        /// builds the same sequence as GetSelectedText but as CharItems, with a '\n' item between
        /// paragraphs.
        /// </summary>
        private List<CharItem> GetSelectedCharItems(UpdateRange range)
        {
            lock (this)
            {
                UpdateRange ur = range.Sorted();

                if (ur.StartParagraphIndex == ur.EndParagraphIndex)
                {
                    return _paragraphItems[ur.StartParagraphIndex].GetCharItemsInRange(ur);
                }

                List<CharItem> items = new List<CharItem>();
                items.AddRange(_paragraphItems[ur.StartParagraphIndex].GetCharItemsInRange(ur));

                CharItem newLine = new CharItem('\n', 0);
                // each separator is a new copy, so the list never holds the same newline object
                // twice.
                items.Add(newLine.Copy());

                for (int i = ur.StartParagraphIndex + 1; i < ur.EndParagraphIndex; i++)
                {
                    items.AddRange(_paragraphItems[i].ToCharItemArray());
                    items.Add(newLine.Copy());
                }

                items.AddRange(_paragraphItems[ur.EndParagraphIndex].GetCharItemsInRange(ur));

                return items;
            }
        }

        /// <summary>
        /// returns the selected characters as pairs of (font copy, char item copy)
        /// </summary>
        private ArrayList GetCopyCharItems(UpdateRange range)
        {
            // the result list alternates font and character, so its length is twice the number of
            // characters and the item at 2k+1 uses the font at 2k.
            lock (this)
            {
                ArrayList result = new ArrayList();
                UpdateRange ur = range.Sorted();
                List<CharItem> items = new List<CharItem>();

                if (ur.StartParagraphIndex == ur.EndParagraphIndex)
                {
                    items = _paragraphItems[ur.StartParagraphIndex].GetCharItemsInRange(ur);
                }
                else
                {
                    items.AddRange(_paragraphItems[ur.StartParagraphIndex].GetCharItemsInRange(ur));

                    CharItem newLine = new CharItem('\n', 0);
                    items.Add(newLine.Copy());

                    for (int i = ur.StartParagraphIndex + 1; i < ur.EndParagraphIndex; i++)
                    {
                        items.AddRange(_paragraphItems[i].ToCharItemArray());
                        items.Add(newLine.Copy());
                    }

                    items.AddRange(_paragraphItems[ur.EndParagraphIndex].GetCharItemsInRange(ur));
                }

                for (int i = 0; i < items.Count; i++)
                {
                    // FontIndex indexes into _fontSet; copying both entries keeps the returned
                    // list separate from the live font set and paragraphs.
                    result.Add(_fontSet[items[i].FontIndex].Copy());
                    result.Add(items[i].Copy());
                }

                return result;
            }
        }

        /// <summary>
        /// returns null when the paragraph index is outside the list; otherwise the paragraph
        /// resolves the row and sub-index.
        /// </summary>
        private CharItem GetCharItem(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return null;
            }

            return _paragraphItems[index.ParagraphIndex].GetCharItem(index);
        }

        /// <summary>
        /// finds the paragraph that contains item; each paragraph reports a SubIndex of -2 when the
        /// item is not in it, and the loop stops at the first paragraph that reports anything else.
        /// </summary>
        private CharIndex GetCharItemIndex(CharItem item)
        {
            CharIndex result = new CharIndex();

            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                result = _paragraphItems[i].GetCharItemIndex(item);
                // on a match, the paragraph number is filled in here because the paragraph's own
                // result does not carry its position in _paragraphItems.
                if (result.SubIndex != -2)
                {
                    result.ParagraphIndex = i;
                    break;
                }
            }

            // when no paragraph matches, the last paragraph's result is kept and any SubIndex
            // below -1 is raised to -1, the row-start position.
            if (result.SubIndex < -1)
            {
                result.SubIndex = -1;
            }

            return result;
        }

        /// <summary>
        /// out-of-range paragraph indexes give Point.Empty rather than throwing; GetCharBaseLine,
        /// GetRowHeight, GetRowDescent, GetOnlyDescent and GetRowBaseLine below guard the same way,
        /// returning Point.Empty or 0.
        /// </summary>
        private Point GetCharPosition(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }

            return _paragraphItems[index.ParagraphIndex].GetCharPosition(index);
        }

        private Point GetCharBaseLine(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }

            return _paragraphItems[index.ParagraphIndex].GetCharBaseLine(index);
        }

        private int GetRowHeight(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }

            return _paragraphItems[index.ParagraphIndex].GetRowHeight(index);
        }

        internal int GetRowDescent(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }

            return _paragraphItems[index.ParagraphIndex].GetRowDescent(index);
        }

        public int GetOnlyDescent(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }

            return _paragraphItems[index.ParagraphIndex].GetOnlyDescent(index);
        }

        public Point GetRowBaseLine(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }

            return _paragraphItems[index.ParagraphIndex].GetRowBaseLine(index);
        }

        /// <summary>
        /// steps one position backward and returns a new CharIndex; SubIndex -1 is a row start, so
        /// stepping from it crosses into the previous row or paragraph.
        /// </summary>
        private CharIndex GetPreviousCharIndex(CharIndex index)
        {
            CharIndex newIndex = index.Copy();

            if (index.SubIndex == -1)
            {
                // from a row start that is not row 0, the new position is the last character of
                // the previous row; (0,3,-1) with row 2 of length 6 gives (0,2,5).
                if (index.RowIndex != 0)
                {
                    newIndex.RowIndex = index.RowIndex - 1;
                    newIndex.SubIndex = _paragraphItems[newIndex.ParagraphIndex].GetRowLength(newIndex.RowIndex) - 1;
                }
                else
                {
                    if (index.ParagraphIndex != 0)
                    {
                        // from the first row of a later paragraph, the new position is the last
                        // character of the previous paragraph's last row; (2,0,-1) with paragraph
                        // 1 ending in a row of length 5 gives (1,rowCount-1,4).
                        newIndex.ParagraphIndex = index.ParagraphIndex - 1;
                        newIndex.RowIndex = _paragraphItems[newIndex.ParagraphIndex].RowCount - 1;
                        newIndex.SubIndex = _paragraphItems[newIndex.ParagraphIndex].GetRowLength(newIndex.RowIndex) - 1;
                    }
                    else
                    {
                        // at (0,0,-1), the first position of the text, there is nothing before it,
                        // so the index stays where it is.
                        newIndex.SubIndex = -1;
                    }
                }
            }
            else
            {
                // inside a row, one step back lowers the sub-index by one; from SubIndex 0 it
                // becomes -1, the start of the same row.
                newIndex.SubIndex -= 1;
            }

            return newIndex;
        }
    }
}
#endregion
