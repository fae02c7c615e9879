/*
 * Turns mouse input on a text paragraph into caret placement, selection and drag-and-drop moves of
 * selected characters. SetJob classifies the pointer position into a job mode (_tjCurrentJob) and
 * a cursor. A press inside the row margin selects whole rows, a press over the selected characters
 * starts a move, and any other position selects characters. OnMouseDown, OnMouseMove and OnMouseUp
 * then act on that mode and share several pieces of state: _urSelectedRange, whose StartIndex is
 * the fixed anchor and EndIndex the moving end, so Start may lie after End; _urInvalidateRange,
 * the part to repaint; the caret index _ciCurrent; and the _bActivity and _bMouseMoved flags.
 * SetJob runs on hover moves made without the left button and on right clicks, so a left press
 * acts on the mode left by the last hover, and OnMouseUp resets the mode to None.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// My text paragraph class
    /// </summary>
    public partial class GText : GBase
    {
        #region Private method

        /// <summary>
        /// Acts on the job mode chosen by the last SetJob call. Only the None, SelectingRow and
        /// MovingSelection modes have left-button branches, and the right button re-evaluates the
        /// mode itself. No text is edited here: the method only moves the caret, changes the
        /// selection and schedules repaints.
        /// </summary>
        private void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Mode None is the state left by OnMouseUp, before any hover has re-run SetJob. It
                // handles a plain click and a shift-click at the character level.
                if (_tjCurrentJob == TextJobModes.None)
                {
                    // A plain click drops any selection and puts the caret at the clicked
                    // character. Clearing _bActivity means the next drag or shift-click anchors
                    // afresh at the new caret position.
                    if (IsKeyDown(Keys.ShiftKey) == false)
                    {
                        if (!_urSelectedRange.IsEmpty())
                        {
                            _updatingMode = UpdatingMode.Range;
                            // The copy is taken before Clear so the old bounds survive for the
                            // range repaint.
                            _urInvalidateRange = _urSelectedRange.Copy();
                            _urSelectedRange.Clear();

                            this.InvalidatePage();
                        }

                        _ciCurrent = this.PointToIndex(new Point(e.X, e.Y));
                        this.ShowCaret(_ciCurrent);
                        _bActivity = false;
                    }
                    else
                    {
                        // On the first shift-click of a gesture the selection is anchored at the
                        // caret as it was before this click. Later shift-clicks keep that anchor,
                        // because _bActivity stays true.
                        if (_bActivity == false)
                        {
                            if (_urSelectedRange.IsEmpty())
                            {
                                _urSelectedRange.EndIndex = _ciCurrent.Copy();
                                _urSelectedRange.StartIndex = _ciCurrent.Copy();

                                this.HideCaret();
                            }

                            _bActivity = true;
                        }
                        // Only the stretch between the old and new moving end is repainted. For
                        // example, with the selection 5..10 and a shift-click at 14, the repaint
                        // covers 10..14 rather than 5..14.
                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                        _urSelectedRange.EndIndex =
                            this.PointToIndex(new Point(e.X, e.Y));

                        _urInvalidateRange.EndIndex =
                            _urSelectedRange.EndIndex;

                        // The caret index follows the moving end, so a later drag or shift-click
                        // continues from it.
                        _ciCurrent = _urSelectedRange.EndIndex.Copy();

                        // A shift-click on the same index as the old end changes nothing visible,
                        // so no repaint is requested.
                        if (!_urInvalidateRange.StartIndex.Equals(
                            _urInvalidateRange.EndIndex))
                        {
                            _updatingMode = UpdatingMode.Range;
                            this.Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        }
                    }
                }
                else if (_tjCurrentJob == TextJobModes.SelectingRow)
                {
                    // Row selection needs at least one character, because the code indexes
                    // _paragraphItems at the clicked paragraph.
                    if (Length == 0)
                    {
                        return;
                    }

                    CharIndex ciTemp = PointToIndex(new Point(e.X, e.Y));
                    // SubIndex -1 is used as the row-start position before the first character.
                    // Paired with an end of GetRowLength(row) - 1, it spans every character of the
                    // row.
                    ciTemp.SubIndex = -1;

                    // A plain click in the margin replaces any selection with the clicked row.
                    if (!IsKeyDown(Keys.ShiftKey))
                    {
                        if (!_urSelectedRange.IsEmpty())
                        {
                            // The old selection is kept in sorted order so its rows can be
                            // repainted after it is cleared.
                            _urInvalidateRange = _urSelectedRange.Sorted();
                            _urSelectedRange.Clear();
                        }

                        UpdateRange urTemp = new UpdateRange(ciTemp, ciTemp);
                        // For a row of 12 characters, EndSubIndex becomes 11 and the range spans
                        // -1..11. A row with no characters gives -1..-1, which makes start and end
                        // the same position.
                        urTemp.EndSubIndex = _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                        // When the clicked row gives an empty range, the caret is placed at the
                        // row start instead of a selection being made.
                        if (!urTemp.IsEmpty())
                        {
                            _urSelectedRange = urTemp;

                            if (!_urInvalidateRange.IsEmpty())
                            {
                                // The union covers both the rows that lose highlight and the row
                                // that gains it, so one repaint serves both.
                                _urInvalidateRange.Union(urTemp);
                            }
                            else
                            {
                                _urInvalidateRange = urTemp.Copy();
                            }

                            HideCaret();
                        }
                        else
                        {
                            _ciCurrent = ciTemp;
                            SetCaret(_ciCurrent);
                        }

                        if (!_urInvalidateRange.IsEmpty())
                        {
                            _updatingMode = UpdatingMode.Range;
                            Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        }
                    }

                    else // IsKeyDown(Keys.ShiftKey)
                    {
                        #region On ROW selecting
                        // Tests whether the current selection is row-aligned in either direction:
                        // one end at -1 and the other on the last character of its row.
                        // Row-aligned selections are extended row by row. Otherwise the
                        // shift-click extends at the character level, in the block that follows
                        // the else below.
                        if (_urSelectedRange.StartSubIndex == -1
                            && _urSelectedRange.EndSubIndex == _paragraphItems[_urSelectedRange.EndParagraphIndex].GetRowLength(_urSelectedRange.EndRowIndex) - 1
                            || _urSelectedRange.EndSubIndex == -1
                            && _urSelectedRange.StartSubIndex == _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1)
                        {
                            // With no selection, this behaves like a plain margin click.
                            // _urInvalidateRange serves as the scratch range for the new row.
                            if (_urSelectedRange.IsEmpty())
                            {
                                _urInvalidateRange.StartIndex = ciTemp;
                                _urInvalidateRange.EndIndex = ciTemp;
                                _urInvalidateRange.EndSubIndex = _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                if (_urInvalidateRange.IsEmpty())
                                {
                                    _ciCurrent = ciTemp.Copy();
                                    SetCaret(_ciCurrent);
                                }
                                else
                                {
                                    _urSelectedRange = _urInvalidateRange.Copy();
                                    HideCaret();
                                    _updatingMode = UpdatingMode.Range;
                                    Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                                }
                            }
                            else
                            {
                                // A shift-click on the only selected row leaves everything as it
                                // is.
                                if ((_urSelectedRange.StartParagraphIndex == ciTemp.ParagraphIndex && _urSelectedRange.EndParagraphIndex == ciTemp.ParagraphIndex)
                                    &&
                                    (_urSelectedRange.StartRowIndex == ciTemp.RowIndex && _urSelectedRange.EndRowIndex == ciTemp.RowIndex))
                                {
                                    return;
                                }

                                // Original is backward
                                if (_urSelectedRange.StartIndex > _urSelectedRange.EndIndex)
                                {
                                    // In a backward selection, the anchor sits on the last
                                    // character of its row and the end at the start (-1) of
                                    // another row. Because ciTemp also carries SubIndex -1,
                                    // equality means the same row as the end.
                                    if (ciTemp == _urSelectedRange.EndIndex)
                                    {
                                        return;
                                    }
                                    else if (ciTemp < _urSelectedRange.EndIndex)
                                    {
                                        // The selection grows backward. For example, with the end
                                        // at the start of row 5 and a click on row 3, rows 3 and 4
                                        // are repainted from row 3's start up to the character
                                        // before the old end.
                                        _urInvalidateRange.StartIndex = ciTemp;
                                        _urInvalidateRange.EndIndex =
                                            GetPreviousCharIndex(_urSelectedRange.EndIndex);

                                        _urSelectedRange.EndIndex = ciTemp;
                                    }
                                    else if (ciTemp > _urSelectedRange.EndIndex
                                        && ciTemp < _urSelectedRange.StartIndex)
                                    {
                                        // The click falls between the end and the anchor, so the
                                        // selection shrinks. The rows from the old end up to the
                                        // character before the clicked row lose their highlight.
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                        _urInvalidateRange.EndIndex =
                                            GetPreviousCharIndex(ciTemp);

                                        _urSelectedRange.EndIndex = ciTemp;
                                    }
                                    else
                                    {
                                        // The click is at or past the anchor, so the selection
                                        // flips to forward. The anchor moves to the start of its
                                        // own row, keeping that row selected, and the end moves to
                                        // the last character of the clicked row.
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                                        _urSelectedRange.StartSubIndex = -1;
                                        _urSelectedRange.EndIndex = ciTemp;
                                        _urSelectedRange.EndSubIndex =
                                            _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                        _urInvalidateRange.EndIndex =
                                            _urSelectedRange.EndIndex;
                                    }
                                }
                                // Original is forward
                                else
                                {
                                    // In a forward selection, the end is the last character of its
                                    // row while ciTemp has SubIndex -1. The rows are therefore
                                    // compared directly instead of the full indices.
                                    if (ciTemp.ParagraphIndex == _urSelectedRange.EndParagraphIndex
                                        && ciTemp.RowIndex == _urSelectedRange.EndRowIndex)
                                    {
                                        return;
                                    }
                                    else if (ciTemp > _urSelectedRange.EndIndex)
                                    {
                                        // The selection grows forward, so the repaint starts just
                                        // after the old end and runs to the new end.
                                        _urInvalidateRange.StartIndex =
                                            GetNextCharIndex(_urSelectedRange.EndIndex);


                                        _urSelectedRange.EndIndex = ciTemp;
                                        _urSelectedRange.EndSubIndex =
                                            _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                        _urInvalidateRange.EndIndex =
                                            _urSelectedRange.EndIndex;
                                    }
                                    else if (ciTemp < _urSelectedRange.EndIndex
                                        && ciTemp > _urSelectedRange.StartIndex)
                                    {
                                        // The selection shrinks. The old end is saved as the
                                        // repaint end before EndIndex moves. The repaint start is
                                        // then taken after the new end, so the clicked row stays
                                        // highlighted and only the rows below it are redrawn.
                                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;

                                        _urSelectedRange.EndIndex = ciTemp;
                                        _urSelectedRange.EndSubIndex =
                                            _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                        _urInvalidateRange.StartIndex =
                                            GetNextCharIndex(_urSelectedRange.EndIndex);
                                    }
                                    else
                                    {
                                        // The click is at or before the anchor, so the selection
                                        // flips to backward. The anchor moves to the last
                                        // character of its row, keeping that row selected, and the
                                        // end moves to the start of the clicked row.
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                                        _urSelectedRange.StartSubIndex =
                                            _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1;
                                        _urSelectedRange.EndIndex = ciTemp;

                                        _urInvalidateRange.EndIndex =
                                            _urSelectedRange.EndIndex;
                                    }
                                }

                                // Each row branch above leaves _urInvalidateRange describing only
                                // the rows whose highlight changed.
                                if (!_urInvalidateRange.IsEmpty())
                                {
                                    _updatingMode = UpdatingMode.Range;
                                    this.Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                                }
                            }
                        }
                        // From char position to row position
                        else
                        {
                            // When the selection is not row-aligned, a shift-click in the margin
                            // extends it to the character under the pointer. This works exactly
                            // like a shift-click in mode None.
                            if (_bActivity == false)
                            {
                                if (_urSelectedRange.IsEmpty())
                                {
                                    _urSelectedRange.EndIndex = _ciCurrent.Copy();
                                    _urSelectedRange.StartIndex = _ciCurrent.Copy();

                                    HideCaret();
                                }

                                _bActivity = true;
                            }

                            _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                            _urSelectedRange.EndIndex =
                                this.PointToIndex(new Point(e.X, e.Y));

                            _urInvalidateRange.EndIndex =
                                _urSelectedRange.EndIndex;

                            _ciCurrent = _urSelectedRange.EndIndex.Copy();

                            if (!_urInvalidateRange.StartIndex.Equals(
                                _urInvalidateRange.EndIndex))
                            {
                                _updatingMode = UpdatingMode.Range;
                                this.Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                            }
                        }
                        #endregion
                    }
                }
                else if (_tjCurrentJob == TextJobModes.MovingSelection)
                {
                    // The press landed inside the selection, so the drop position and its
                    // insertion mark are prepared. The mark is 2 pixels thick and one less than
                    // the row height long. For a 20-pixel row, the mark is 2x19 for horizontal
                    // text and for the escapement 0 and 900 types, and 19x2 for the other vertical
                    // types.
                    _ciDestIndex = PointToIndex(new Point(e.X, e.Y));
                    if (!VerticalText)
                    {
                        _rtDestMark = RectToClient(new Rectangle(
                            GetCharPosition(_ciDestIndex),
                            new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                            || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            _rtDestMark = RectToClient(new Rectangle(
                                GetCharPosition(_ciDestIndex),
                                new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0
                            || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            _rtDestMark = RectToClient(new Rectangle(
                                GetCharPosition(_ciDestIndex),
                                new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                        }
                        else
                        {
                            _rtDestMark = RectToClient(new Rectangle(
                                GetCharPosition(_ciDestIndex),
                                new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                        }
                    }

                    // This tells OnMouseMove to switch to the drag cursor and draw the mark on the
                    // first move.
                    _bActivity = true;
                }
            }

            else if (e.Button == MouseButtons.Right)
            {
                // A right click first re-classifies the pointer. Anywhere except over the
                // selection, it drops the selection, tells the listener that no fonts are
                // selected, and places the caret under the pointer.
                SetJob(new Point(e.X, e.Y));

                if (_tjCurrentJob != TextJobModes.MovingSelection)
                {
                    if (!_urSelectedRange.IsEmpty())
                    {
                        _updatingMode = UpdatingMode.Range;
                        _urInvalidateRange = _urSelectedRange.Copy();
                        _urSelectedRange.Clear();

                        Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        if (_selectionChangedCallBack != null)
                        {
                            _selectionChangedCallBack(new List<TFont>());
                        }
                    }
                    // SetJob runs again after the selection may have been cleared, so the mode and
                    // cursor reflect the new selection state.
                    SetJob(new Point(e.X, e.Y));

                    _ciCurrent = PointToIndex(new Point(e.X, e.Y));
                    this.SetCaret(_ciCurrent);
                }
                else
                {
                    // A right click on the selection keeps it but takes the mode out of
                    // MovingSelection, so no move starts from this click.
                    _tjCurrentJob = TextJobModes.SelectingChar;
                }
            }
        }

        /// <summary>
        /// With the left button held over non-empty text, this extends the selection according to
        /// the mode. Without it, it only updates the mode and cursor. _bMouseMoved tells OnMouseUp
        /// that a real drag happened rather than a click.
        /// </summary>
        private void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Length != 0)
            {
                _bMouseMoved = true;
                if (_tjCurrentJob == TextJobModes.None)
                {
                    // The first move of a drag anchors the selection at the caret index set by
                    // OnMouseDown.
                    if (_bActivity == false)
                    {
                        _urSelectedRange.EndIndex = _ciCurrent.Copy();
                        _urSelectedRange.StartIndex = _ciCurrent.Copy();

                        _bActivity = true;
                        HideCaret();
                    }
                    // As with shift-click, only the span between the previous and new moving end
                    // is marked for repaint.
                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                    _urSelectedRange.EndIndex =
                        this.PointToIndex(new Point(e.X, e.Y));

                    _urInvalidateRange.EndIndex =
                        _urSelectedRange.EndIndex;

                    _ciCurrent = _urSelectedRange.EndIndex.Copy();

                    // Special case for a selection that crosses paragraphs and starts exactly on
                    // the last character of row 0 of its start paragraph, with at least two rows
                    // present. That start end is moved to the next paragraph at SubIndex -1. For
                    // example, if row 0 holds 8 characters, a start at sub index 7 becomes the
                    // next paragraph's row start.
                    UpdateRange urReverse = _urSelectedRange.Sorted();
                    if (!urReverse.IsEmpty()
                        && urReverse.StartParagraphIndex !=
                        urReverse.EndParagraphIndex
                        && urReverse.StartSubIndex == _paragraphItems[
                        urReverse.StartParagraphIndex].GetRowLength(0) - 1
                        && RowCount >= 2)
                    {
                        // If the anchor is the earlier end, the anchor moves. Otherwise the moving
                        // end moves, and the caret follows it.
                        if (_urSelectedRange.StartIndex == urReverse.StartIndex)
                        {
                            _urSelectedRange.StartParagraphIndex += 1;
                            _urSelectedRange.StartSubIndex = -1;
                        }
                        else
                        {
                            _urSelectedRange.EndParagraphIndex += 1;
                            _urSelectedRange.EndSubIndex = -1;
                            _ciCurrent = _urSelectedRange.EndIndex.Copy();
                        }
                    }
                }
                else if (_tjCurrentJob == TextJobModes.SelectingRow)
                {
                    #region On ROW selecting
                    // A drag in row mode repeats the shift-click row logic of OnMouseDown for
                    // every pointer position. Each move can grow, shrink or flip the row-aligned
                    // selection, and returns early while the pointer stays on the end row.
                    if (_urSelectedRange.StartSubIndex == -1
                        && _urSelectedRange.EndSubIndex == _paragraphItems[_urSelectedRange.EndParagraphIndex].GetRowLength(_urSelectedRange.EndRowIndex) - 1
                        || _urSelectedRange.EndSubIndex == -1
                        && _urSelectedRange.StartSubIndex == _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1)
                    {
                        // The pointer row is again reduced to its row start, so comparisons with
                        // selection ends work row by row.
                        CharIndex ciTemp = PointToIndex(new Point(e.X, e.Y));
                        ciTemp.SubIndex = -1;
                        if (_urSelectedRange.IsEmpty())
                        {
                            _urInvalidateRange.StartIndex = ciTemp;
                            _urInvalidateRange.EndIndex = ciTemp;
                            _urInvalidateRange.EndSubIndex = _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                            if (_urInvalidateRange.IsEmpty())
                            {
                                _ciCurrent = ciTemp.Copy();
                                SetCaret(_ciCurrent);
                            }
                            else
                            {
                                _urSelectedRange = _urInvalidateRange.Copy();
                                HideCaret();
                                _updatingMode = UpdatingMode.Range;
                                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                            }
                        }
                        else
                        {
                            // The pointer is still on the single selected row, so there is nothing
                            // to update.
                            if ((_urSelectedRange.StartParagraphIndex == ciTemp.ParagraphIndex && _urSelectedRange.EndParagraphIndex == ciTemp.ParagraphIndex)
                                &&
                                (_urSelectedRange.StartRowIndex == ciTemp.RowIndex && _urSelectedRange.EndRowIndex == ciTemp.RowIndex))
                            {
                                return;
                            }

                            // Original is backward
                            if (_urSelectedRange.StartIndex > _urSelectedRange.EndIndex)
                            {
                                // In a backward selection, staying on the end row leaves the
                                // selection unchanged.
                                if (ciTemp == _urSelectedRange.EndIndex)
                                {
                                    return;
                                }
                                else if (ciTemp < _urSelectedRange.EndIndex)
                                {
                                    // The drag extends backward past the end. The newly covered
                                    // rows up to the character before the old end are repainted.
                                    _urInvalidateRange.StartIndex = ciTemp;
                                    _urInvalidateRange.EndIndex =
                                        GetPreviousCharIndex(_urSelectedRange.EndIndex);

                                    _urSelectedRange.EndIndex = ciTemp;
                                }
                                else if (ciTemp > _urSelectedRange.EndIndex
                                    && ciTemp < _urSelectedRange.StartIndex)
                                {
                                    // The drag pulls back toward the anchor, and the uncovered
                                    // rows are repainted.
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                    _urInvalidateRange.EndIndex =
                                        GetPreviousCharIndex(ciTemp);

                                    _urSelectedRange.EndIndex = ciTemp;
                                }
                                else
                                {
                                    // The drag crossed the anchor, so the selection flips to
                                    // forward with the whole anchor row kept.
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                                    _urSelectedRange.StartSubIndex = -1;
                                    _urSelectedRange.EndIndex = ciTemp;
                                    _urSelectedRange.EndSubIndex =
                                        _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                    _urInvalidateRange.EndIndex =
                                        _urSelectedRange.EndIndex;
                                }
                            }
                            // Original is forward
                            else
                            {
                                // In a forward selection, the pointer on the end row needs no
                                // change.
                                if (ciTemp.ParagraphIndex == _urSelectedRange.EndParagraphIndex
                                    && ciTemp.RowIndex == _urSelectedRange.EndRowIndex)
                                {
                                    return;
                                }
                                else if (ciTemp > _urSelectedRange.EndIndex)
                                {
                                    // The drag extends forward. The repaint runs from just after
                                    // the old end to the new row's last character.
                                    _urInvalidateRange.StartIndex =
                                        GetNextCharIndex(_urSelectedRange.EndIndex);


                                    _urSelectedRange.EndIndex = ciTemp;
                                    _urSelectedRange.EndSubIndex =
                                        _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                    _urInvalidateRange.EndIndex =
                                        _urSelectedRange.EndIndex;
                                }
                                else if (ciTemp < _urSelectedRange.EndIndex
                                    && ciTemp > _urSelectedRange.StartIndex)
                                {
                                    // The drag pulls back. The rows after the new end's last
                                    // character up to the old end are repainted.
                                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;

                                    _urSelectedRange.EndIndex = ciTemp;
                                    _urSelectedRange.EndSubIndex =
                                        _paragraphItems[ciTemp.ParagraphIndex].GetRowLength(ciTemp.RowIndex) - 1;

                                    _urInvalidateRange.StartIndex =
                                        GetNextCharIndex(_urSelectedRange.EndIndex);
                                }
                                else
                                {
                                    // The drag crossed the anchor, so the selection flips to
                                    // backward, ending on the anchor row's last character.
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                                    _urSelectedRange.StartSubIndex =
                                        _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1;
                                    _urSelectedRange.EndIndex = ciTemp;

                                    _urInvalidateRange.EndIndex =
                                        _urSelectedRange.EndIndex;
                                }
                            }
                        }
                    }
                    // From char position to row position
                    else
                    {
                        // If the selection is not row-aligned, the margin drag extends it
                        // character by character. The caret is shown only while the selection is
                        // empty.
                        if (_bActivity == false)
                        {
                            _urSelectedRange.EndIndex = _ciCurrent.Copy();
                            _urSelectedRange.StartIndex = _ciCurrent.Copy();

                            _bActivity = true;
                            HideCaret();
                        }

                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;

                        _urSelectedRange.EndIndex =
                            this.PointToIndex(new Point(e.X, e.Y));

                        _urInvalidateRange.EndIndex =
                            _urSelectedRange.EndIndex;

                        _ciCurrent = _urSelectedRange.EndIndex.Copy();

                        if (_urSelectedRange.IsEmpty())
                        {
                            this.SetCaret(_ciCurrent);
                        }
                        else
                        {
                            HideCaret();
                        }
                    }
                    #endregion
                }
                else if (_tjCurrentJob == TextJobModes.MovingSelection)
                {
                    // On the first move after pressing on the selection, the drag cursor is set
                    // and the mark is drawn. The calls pair up: the one before _rtDestMark changes
                    // takes the mark off at its old place, and the one after puts it at the new
                    // place.
                    if (_bActivity)
                    {
                        _pnlParent.Cursor = _crsDrag;

                        DrawDestMmark();
                        _bActivity = false;
                    }
                    Point ptMouse = new Point(e.X, e.Y);
                    CharIndex ciNew = PointToIndex(ptMouse);
                    // The mark is redrawn only when the pointer reaches a different character
                    // index, which limits drawing during a drag.
                    if (ciNew != _ciDestIndex)
                    {
                        DrawDestMmark();
                        _ciDestIndex = ciNew;
                        if (!VerticalText)
                        {
                            _rtDestMark = RectToClient(new Rectangle(
                                GetCharPosition(_ciDestIndex),
                                new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                        }
                        else
                        {
                            if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                                || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                            {
                                _rtDestMark = RectToClient(new Rectangle(
                                    GetCharPosition(_ciDestIndex),
                                    new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                            }
                            else if (VerticalType == VerticalTextType.Escapement0_Orientation0
                                || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                            {
                                _rtDestMark = RectToClient(new Rectangle(
                                    GetCharPosition(_ciDestIndex),
                                    new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                            }
                            else
                            {
                                _rtDestMark = RectToClient(new Rectangle(
                                    GetCharPosition(_ciDestIndex),
                                    new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                            }
                        }

                        DrawDestMmark();
                    }
                }

                // This single repaint serves the modes above that leave a changed span in
                // _urInvalidateRange. When start equals end, nothing has changed and nothing is
                // repainted.
                if (!_urInvalidateRange.StartIndex.Equals(
                    _urInvalidateRange.EndIndex))
                {
                    _updatingMode = UpdatingMode.Range;
                    this.Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                }
            }
            else
            {
                // Hovering without the left button only re-classifies the pointer, which sets the
                // cursor and the mode used by the next press.
                this.SetJob(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Finishes a gesture and then resets the mode to None and clears _bMouseMoved. _bActivity
        /// stays set while shift is held, so a following shift-click keeps the same anchor.
        /// </summary>
        private void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (IsKeyDown(Keys.ShiftKey) == false)
                {
                    _bActivity = false;
                }

                // A click or drag that produced no selection brings the caret back at the current
                // index.
                if (_urSelectedRange.IsEmpty())
                {
                    this.ShowCaret(_ciCurrent);
                    _bActivity = false;
                }

                // A release in MovingSelection has three outcomes. Inside the selection, it
                // collapses or shift-extends it. Outside after a drag, it moves the characters.
                // Outside without a drag, it drops the selection.
                if (_tjCurrentJob == TextJobModes.MovingSelection)
                {
                    Point ptMouse = new Point(e.X, e.Y);

                    // The mark is taken off and the cursor re-evaluated at the release point
                    // before the release position is resolved.
                    DrawDestMmark();
                    SetJob(ptMouse);
                    CharIndex ciTemp = PointToIndex(ptMouse);

                    if (_urSelectedRange.Contains(ciTemp))
                    {
                        if (IsKeyDown(Keys.ShiftKey) && _bActivity)
                        {
                            // A shift-release inside the selection extends its moving end to the
                            // release point and repaints only the changed span.
                            _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                            _urSelectedRange.EndIndex = ciTemp.Copy();
                            _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                        }
                        else
                        {
                            // A plain click inside the selection removes it and puts the caret at
                            // the click.
                            _urInvalidateRange = _urSelectedRange.Sorted();
                            _urSelectedRange.Clear();
                        }

                        _updatingMode = UpdatingMode.Range;
                        this.Invalidate(GetUpdateRangeRgn(_urInvalidateRange));

                        _ciCurrent = ciTemp;

                        if (_urSelectedRange.IsEmpty())
                        {
                            this.ShowCaret(_ciCurrent);
                            _bActivity = false;
                        }
                    }

                    // Do drag if mouse is moved
                    else if (_bMouseMoved)
                    {
                        // A new move invalidates the redo history.
                        _lsJobRecordRedo.Clear();

                        // urReverse is the selection in forward order and lsItem holds its
                        // characters. rgnMove starts as the screen area of the old selection and
                        // collects every area to repaint.
                        UpdateRange urReverse = _urSelectedRange.Sorted();

                        List<CharItem> lsItem = GetSelectedCharItems(_urSelectedRange);

                        Region rgnMove = this.GetUpdateRangeRgn(_urSelectedRange);

                        UpdateRange urPaste = null;

                        JobRecord jr = new JobRecord();
                        jr.JobType = JobRecordTypes.Move;
                        jr.RangeData = lsItem;

                        // If the drop is at or after the selection end, the paste happens first
                        // and the delete second. Otherwise the delete happens first. Either way
                        // the first edit lies after the other's position, so the indices used by
                        // the second edit stay valid.
                        if (ciTemp >= urReverse.EndIndex)
                        {
                            urPaste = PasteCharItemsSilent(ciTemp, lsItem);

                            // These flags are read right after the paste. When either is set, the
                            // whole _rtClip rectangle joins the repaint area.
                            if (_bParagraphsUnited)
                            {
                                rgnMove.Union(_rtClip);
                            }

                            if (_bParagraphHeightChanged)
                            {
                                rgnMove.Union(_rtClip);
                            }

                            CharItem ciPasteBegin = null;

                            if (ciTemp.SubIndex == -1)
                            {
                                ciPasteBegin = GetCharItem(GetNextCharIndex(urPaste.StartIndex));
                            }
                            else
                            {
                                ciPasteBegin = GetCharItem(urPaste.StartIndex);
                            }
                            // Holding the CharItem objects instead of indices lets the pasted
                            // range be found again after the delete shifts positions.
                            CharItem ciPasteEnd = GetCharItem(urPaste.EndIndex);

                            // Deleting the original now only shifts text that follows it, which
                            // includes the pasted block.
                            DeleteRange(_urSelectedRange);

                            // Repainting runs from the original start to the last character, since
                            // all text after the removed block has shifted.
                            _urInvalidateRange = urReverse;
                            _updatingMode = UpdatingMode.Range;

                            if (_bParagraphsUnited)
                            {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgnMove.Union(_rtClip);
                            }

                            if (_bParagraphHeightChanged)
                            {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgnMove.Union(GetUpdateRangeRgn(_urInvalidateRange));
                                rgnMove.Union(_rtClip);
                            }

                            if (ciTemp < _urInvalidateRange.StartIndex)
                            {
                                _urInvalidateRange.StartIndex = ciTemp;
                            }

                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            rgnMove.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            // The pasted range is rebuilt from the saved items at their
                            // post-delete indices.
                            urPaste.StartIndex = GetCharItemIndex(ciPasteBegin);
                            if (ciTemp.SubIndex == -1)
                            {
                                urPaste.StartSubIndex -= 1;
                            }
                            urPaste.EndIndex = GetCharItemIndex(ciPasteEnd);

                            // For undo, the record keeps where the text originally began.
                            jr.Index = urReverse.StartIndex.Copy();
                        }
                        else
                        {
                            // For a drop before the selection, the character at the original start
                            // is saved, or the one before it when the start is a row start. The
                            // later paste shifts it, and its new index becomes the undo position.
                            CharItem ciNormal = GetCharItem(urReverse.StartIndex);
                            if (urReverse.StartSubIndex == -1)
                            {
                                ciNormal = GetCharItem(GetPreviousCharIndex(urReverse.StartIndex));
                            }

                            DeleteRange(_urSelectedRange);

                            // After the delete, repainting starts at the drop point. The end is
                            // clamped because the text has just become shorter.
                            _urInvalidateRange.StartIndex = ciTemp.Copy();

                            if (_urInvalidateRange.EndIndex > GetLastCharIndex())
                            {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                            }
                            rgnMove.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            _updatingMode = UpdatingMode.Range;

                            if (_bParagraphsUnited)
                            {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgnMove.Union(_rtClip);
                            }

                            if (_bParagraphHeightChanged)
                            {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgnMove.Union(GetUpdateRangeRgn(_urInvalidateRange));
                                rgnMove.Union(_rtClip);
                            }



                            // Pasting after the delete is safe because the drop point lies before
                            // the removed block and did not move.
                            urPaste = PasteCharItemsSilent(ciTemp, lsItem);
                            if (_bParagraphsUnited)
                            {
                                rgnMove.Union(_rtClip);
                            }
                            if (_bParagraphHeightChanged)
                            {
                                rgnMove.Union(_rtClip);
                            }

                            // The union adds the pasted block to the repaint range, which then
                            // extends to the last character.
                            _urInvalidateRange.Union(urPaste);

                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            rgnMove.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            // When the saved character stood before a row-start index, the
                            // position after it is used instead.
                            if (urReverse.StartSubIndex == -1 && ciNormal != null)
                            {
                                jr.Index = GetNextCharIndex(GetCharItemIndex(ciNormal));
                            }
                            else
                            {
                                jr.Index = GetCharItemIndex(ciNormal);
                            }
                        }

                        // The moved block keeps the direction of the original selection. For
                        // example, if the original had start 20 and end 10, the new selection
                        // starts at the paste end and ends at the paste start.
                        if (_urSelectedRange.EndIndex
                            > _urSelectedRange.StartIndex)
                        {
                            _urSelectedRange = urPaste;
                        }
                        else
                        {
                            _urSelectedRange.StartIndex = urPaste.EndIndex;
                            _urSelectedRange.EndIndex = urPaste.StartIndex;
                        }

                        // All areas gathered for the move are repainted in one call.
                        this.Invalidate(rgnMove);



                        // The undo record stores the new selected range and the drop position next
                        // to the original position and the moved characters.
                        jr.Range = _urSelectedRange.Copy();
                        jr.IndexAddtional = ciTemp.Copy();

                        _lsJobRecordUndo.Add(jr);
                    }

                    else
                    {
                        // A release outside the selection without a drag simply drops the
                        // selection and places the caret at the release point.
                        _urSelectedRange.Clear();
                        _ciCurrent = ciTemp;
                        ShowCaret(_ciCurrent);
                        _bActivity = false;

                        this.InvalidatePage();
                    }

                    // The listener is told the current undo and redo counts after every release in
                    // move mode.
                    if (_undoRedoCallBack != null)
                    {
                        _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                    }
                }

                _tjCurrentJob = TextJobModes.None;
                _bMouseMoved = false;

                // The listener receives the fonts used in the selection, or an empty list when
                // nothing is selected.
                if (!_urSelectedRange.IsEmpty())
                {
                    if (_selectionChangedCallBack != null)
                    {
                        _selectionChangedCallBack(this.GetFontsInSelection());
                    }
                }
                else
                {
                    if (_selectionChangedCallBack != null)
                    {
                        _selectionChangedCallBack(new List<TFont>());
                    }
                }
            }
        }

        /// <summary>
        /// Sets _tjCurrentJob and the parent panel's cursor from a point. The order of checks is
        /// the same for each text layout: the row margin gives SelectingRow, a point inside the
        /// selected characters gives MovingSelection, and anything else gives SelectingChar. The
        /// lock on this object serializes the method with any other code that locks the same
        /// instance.
        /// </summary>
        private void SetJob(Point pt)
        {
            lock (this)
            {
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                            || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // For the escapement 2700 types, the margin lies above _ptTopLeft.Y and
                        // the text spans Width to the left of _ptTopLeft.X. For example, with
                        // top-left (300,50) and Width 200, the point (150,30) selects rows while
                        // (350,30) does not.
                        if (pt.Y < _ptTopLeft.Y &&
                            pt.X >= _ptTopLeft.X - Width &&
                            pt.X <= _ptTopLeft.X)
                        {
                            _pnlParent.Cursor = _crsSelectRow;
                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else
                        {
                            // With no selection, there is nothing to move, so the vertical
                            // character cursor is used.
                            if (_urSelectedRange.IsEmpty())
                            {
                                _pnlParent.Cursor = _crsVertical;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else
                            {
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                // A temporary graphics object from the panel is needed only for
                                // the region hit test, and it is disposed right after.
                                using (Graphics g = _pnlParent.CreateGraphics())
                                {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn)
                                {
                                    _pnlParent.Cursor = _crsVertical;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else
                                {
                                    _pnlParent.Cursor = Cursors.Default;
                                    this._tjCurrentJob = TextJobModes.MovingSelection;
                                }
                            }
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // The escapement 0 and 900 types use the same margin as horizontal text,
                        // left of _ptTopLeft.X within Height below its Y, with the I-beam cursor.
                        if (pt.X < _ptTopLeft.X
                            && pt.Y >= _ptTopLeft.Y
                            && pt.Y <= _ptTopLeft.Y + this.Height)
                        {
                            _pnlParent.Cursor = _crsSelectRow;
                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else
                        {
                            if (_urSelectedRange.IsEmpty())
                            {
                                _pnlParent.Cursor = Cursors.IBeam;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else
                            {
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                using (Graphics g = _pnlParent.CreateGraphics())
                                {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn)
                                {
                                    _pnlParent.Cursor = Cursors.IBeam;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else
                                {
                                    _pnlParent.Cursor = Cursors.Default;
                                    this._tjCurrentJob = TextJobModes.MovingSelection;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For the remaining vertical types, the margin lies below _ptTopLeft.Y and
                        // the text spans Width to the right of _ptTopLeft.X.
                        if (pt.Y > _ptTopLeft.Y &&
                        pt.X >= _ptTopLeft.X &&
                        pt.X <= _ptTopLeft.X + Width)
                        {
                            _pnlParent.Cursor = _crsSelectRow;
                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else
                        {
                            if (_urSelectedRange.IsEmpty())
                            {
                                _pnlParent.Cursor = _crsVertical;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else
                            {
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                using (Graphics g = _pnlParent.CreateGraphics())
                                {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn)
                                {
                                    _pnlParent.Cursor = _crsVertical;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else
                                {
                                    _pnlParent.Cursor = Cursors.Default;
                                    this._tjCurrentJob = TextJobModes.MovingSelection;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For horizontal text, the margin lies left of _ptTopLeft.X and within Height
                    // of its Y. For example, with top-left (100,40) and Height 60, the point
                    // (80,70) selects rows while (80,110) does not.
                    if (pt.X < _ptTopLeft.X &&
                        pt.Y >= _ptTopLeft.Y &&
                        pt.Y <= _ptTopLeft.Y + Height)
                    {
                        _pnlParent.Cursor = _crsSelectRow;
                        _tjCurrentJob = TextJobModes.SelectingRow;
                    }
                    else
                    {
                        if (_urSelectedRange.IsEmpty())
                        {
                            _pnlParent.Cursor = Cursors.IBeam;
                            _tjCurrentJob = TextJobModes.SelectingChar;
                        }
                        else
                        {
                            // The hit test uses the selected characters' exact region, so a point
                            // between highlighted rows can still count as outside the selection.
                            Region rgnSelected = GetCharsRgn(_urSelectedRange);
                            bool bInRgn;
                            using (Graphics g = _pnlParent.CreateGraphics())
                            {
                                bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                            }
                            if (!bInRgn)
                            {
                                _pnlParent.Cursor = Cursors.IBeam;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else
                            {
                                _pnlParent.Cursor = Cursors.Default;
                                this._tjCurrentJob = TextJobModes.MovingSelection;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
