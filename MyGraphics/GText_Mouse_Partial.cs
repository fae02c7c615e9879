/*
 * Handles mouse input for a text object: press, move, release and double-click change the
 * selection, the caret, and the drag-to-move operation. SetJob sorts the pointer into a job
 * (SelectingChar, SelectingRow or MovingSelection) based on where it is relative to _ptTopLeft and
 * the current selection, and sets the panel cursor to match. SetJob runs on right presses and on
 * every mouse move that does not drive a job, so the job is already decided when the left button
 * goes down. Releasing the left button resets the job to None. All handlers share the selection
 * range, the invalidate range, the caret index _ciCurrent, and the flags _bActivity and
 * _bMouseMoved. Repaints go through Invalidate with a region built from _urInvalidateRange.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

namespace MyGraphics {
    public partial class GText : GBase {
        #region Mouse event handler
        /// <summary>
        /// 鼠标按下事件处理函数
        /// </summary>
        /// <param name="e">鼠标事件</param>
        private void OnMouseDown(MouseEventArgs e) {
            // The left button acts on the job that SetJob chose earlier. After a release the job
            // is None, so no branch runs until a move or right press classifies the pointer again.
            if (e.Button == MouseButtons.Left) {
                if (_tjCurrentJob == TextJobModes.SelectingChar) {
                   
                    // A plain click drops any selection and puts the caret at the clicked
                    // character. _bActivity false means no Shift extension is in progress, so the
                    // next Shift-click or drag anchors at the new caret.
                    if (!IsKeyDown(Keys.ShiftKey)) {//如果没有按住shift键
                        if (!_urSelectedRange.IsEmpty()) {
                            _updatingMode = UpdatingMode.Range;
                            // Copy the old range before Clear so that the repaint still covers the
                            // characters that were highlighted.
                            _urInvalidateRange = _urSelectedRange.Copy();
                            _urSelectedRange.Clear();
                
                            InvalidatePage();
                        }
                        //选择新的插入点
                        _ciCurrent = PointToIndex(new Point(e.X, e.Y));
                        // The caret is placed at the clicked index; the selection (if any) was
                        // already cleared above.
                        ShowCaret(_ciCurrent);
                        _bActivity = false;
                    }
                    else {//按住shift键扩展选择
                        // On the first Shift-click with an empty selection, the anchor is the
                        // caret: both ends are set to copies of _ciCurrent, so the range starts
                        // out empty. With a selection already present, its start stays as the
                        // anchor.
                        if (_bActivity == false) {
                            if (_urSelectedRange.IsEmpty()) {
                                _urSelectedRange.EndIndex = _ciCurrent.Copy();
                                _urSelectedRange.StartIndex = _ciCurrent.Copy();
                                HideCaret();
                            }
                            _bActivity = true;
                        }
                        // Only the strip between the old end and the new end changes its
                        // highlight, so only that strip is repainted. Example: selection 3..8,
                        // Shift-click at 12 gives an invalidate range of 8..12 and a selection of
                        // 3..12.
                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                        _urSelectedRange.EndIndex = PointToIndex(new Point(e.X, e.Y));
                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                        // The caret index follows the moving end, as a separate copy so that later
                        // edits to the range do not move it.
                        _ciCurrent = _urSelectedRange.EndIndex.Copy();
                        // Clicking the same index as the old end changes nothing, so no repaint is
                        // done.
                        if (!_urInvalidateRange.StartIndex.Equals(_urInvalidateRange.EndIndex)) {
                            _updatingMode = UpdatingMode.Range;
              
                            Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        }
                    }
                }
                else if (_tjCurrentJob == TextJobModes.SelectingRow) {//在行选择模式下
                    //如果图片没有内容
                    if (this.Length == 0) {
                        // An empty text has no rows to select.
                        return;
                    }

                    // SubIndex -1 marks the row's start, before its first character. A range from
                    // -1 to rowLength-1 therefore covers every character of the row.
                    CharIndex ciSelected = PointToIndex(new Point(e.X, e.Y));//得到当前点的CharIndex
                    ciSelected.SubIndex = -1;//将字符的序号属性设为-1

                    // Without Shift, the clicked row replaces any existing selection.
                    if (!IsKeyDown(Keys.ShiftKey)) {
                        if (!_urSelectedRange.IsEmpty()) {
                            // A sorted copy of the old selection is kept so that its highlight is
                            // erased in the same repaint as the new row.
                            _urInvalidateRange = _urSelectedRange.Sorted();
                            _urSelectedRange.Clear();
                        }

                        UpdateRange urRowRange = new UpdateRange(ciSelected, ciSelected);//得到所选行的UpdateRange
                        // The end sub-index is the row's last character. Example: a 5-character
                        // row gives -1..4. An empty row gives -1..-1, which is empty, so the else
                        // branch places the caret there instead.
                        urRowRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;

                        if (!urRowRange.IsEmpty()) {
                            _urSelectedRange = urRowRange;


                            if (!_urInvalidateRange.IsEmpty()) {
                                // Merge the new row into the old selection's range so that one
                                // Invalidate clears the old highlight and draws the new one.
                                _urInvalidateRange.Union(urRowRange);
                            }
                            else {
                                _urInvalidateRange = urRowRange.Copy();
                            }

                            HideCaret();
                        }
                        else {
                            // An empty row cannot be highlighted, so the click becomes a caret
                            // placement at the row's start.
                            _ciCurrent = ciSelected;
                            SetCaret(_ciCurrent);
                        }



                        // The repaint happens only when there is an old selection or a new row to
                        // draw.
                        if (!_urInvalidateRange.IsEmpty()) {
                            _updatingMode = UpdatingMode.Range;
                            Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        }
                    }
                    else {//按住了shift键的情况
                        // Tests whether the current selection is made of whole rows, in either
                        // direction. Forward means the start is -1 and the end is the last
                        // character of its row. Backward means the end is -1 and the start is the
                        // last character of its row. Only a whole-row selection is extended row by
                        // row; otherwise the character-wise path below is taken.
                        if (_urSelectedRange.StartSubIndex == -1 && _urSelectedRange.EndSubIndex == _paragraphItems[_urSelectedRange.EndParagraphIndex].GetRowLength(_urSelectedRange.EndRowIndex) - 1 ||
                            _urSelectedRange.EndSubIndex == -1 && _urSelectedRange.StartSubIndex == _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1) {
                            //如果当前选区为空
                            if (_urSelectedRange.IsEmpty()) {
                                _urInvalidateRange.StartIndex = ciSelected;
                                _urInvalidateRange.EndIndex = ciSelected;
                                _urInvalidateRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                if (_urInvalidateRange.IsEmpty()) {
                                    _ciCurrent = ciSelected.Copy();
                                    SetCaret(_ciCurrent);
                                }
                                else {
                                    _urSelectedRange = _urInvalidateRange.Copy();

                                    HideCaret();

                                    _updatingMode = UpdatingMode.Range;
                                    Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                                }
                            }
                            else {//如果当前选区不为空

                                // Shift-clicking the single row that is already selected changes
                                // nothing.
                                if (_urSelectedRange.StartParagraphIndex == ciSelected.ParagraphIndex && _urSelectedRange.EndParagraphIndex == ciSelected.ParagraphIndex &&
                                    _urSelectedRange.StartRowIndex == ciSelected.RowIndex && _urSelectedRange.EndRowIndex == ciSelected.RowIndex) {
                                    //如果用户又选中同一行，则返回
                                    return;
                                }

                                // Backward selection (the anchor row comes after the end row).
                                // There are three cases: the click is before the old end (grow),
                                // between end and anchor (shrink), or at or past the anchor (flip
                                // direction).
                                if (_urSelectedRange.StartIndex > _urSelectedRange.EndIndex) {
                                    // CharIndex comparisons order positions. Landing exactly on
                                    // the current end leaves the selection unchanged.
                                    if (ciSelected == _urSelectedRange.EndIndex) {
                                        return;
                                    }
                                    // Growing upward: the newly covered rows run from the clicked
                                    // row's start up to the character just before the old end.
                                    if (ciSelected < _urSelectedRange.EndIndex) {
                                        _urInvalidateRange.StartIndex = ciSelected;
                                        _urInvalidateRange.EndIndex = GetPreviousCharIndex(_urSelectedRange.EndIndex);
                                        _urSelectedRange.EndIndex = ciSelected;
                                    }
                                    else if (ciSelected > _urSelectedRange.EndIndex && ciSelected < _urSelectedRange.StartIndex) {
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                        _urInvalidateRange.EndIndex = GetPreviousCharIndex(ciSelected);
                                        _urSelectedRange.EndIndex = ciSelected;
                                    }
                                    else {
                                        // Flipping to forward: the start sub-index becomes -1 on
                                        // the anchor row, and the end becomes the clicked row's
                                        // last character. The anchor row therefore stays selected.
                                        // Example: anchor row 5, end row 2, click on row 7 gives
                                        // rows 5..7.
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                        _urSelectedRange.StartSubIndex = -1;
                                        _urSelectedRange.EndIndex = ciSelected;
                                        _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                    }
                                }
                                else {//当选区的起始点小于终止点
                                    // Forward selection: a click on the row that is already the
                                    // end row changes nothing.
                                    if (ciSelected.ParagraphIndex == _urSelectedRange.EndParagraphIndex && ciSelected.RowIndex == _urSelectedRange.EndRowIndex) {
                                        return;
                                    }

                                    // Growing downward: the repaint starts one character after the
                                    // old end, and the end moves to the last character of the
                                    // clicked row.
                                    if (ciSelected > _urSelectedRange.EndIndex) {
                                        _urInvalidateRange.StartIndex = GetNextCharIndex(_urSelectedRange.EndIndex);
                                        _urSelectedRange.EndIndex = ciSelected;
                                        _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                    }
                                    else if (ciSelected < _urSelectedRange.EndIndex && ciSelected > _urSelectedRange.StartIndex) {
                                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                        _urSelectedRange.EndIndex = ciSelected;
                                        _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                        _urInvalidateRange.StartIndex = GetNextCharIndex(_urSelectedRange.EndIndex);
                                    }
                                    else {
                                        // Flipping to backward: the start becomes the last
                                        // character of the anchor row, and the end is the clicked
                                        // row at sub-index -1, so the anchor row stays inside the
                                        // reversed range.
                                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                        _urSelectedRange.StartSubIndex = _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1;
                                        _urSelectedRange.EndIndex = ciSelected;
                                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                    }
                                }


                                // A single repaint covers whichever of the three cases ran.
                                if (!_urInvalidateRange.IsEmpty()) {
                                    _updatingMode = UpdatingMode.Range;
                                    Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                                }

                            }

                        }
                        else {//原来没有选择整行的情况
                            // The existing selection is not whole rows, so the Shift-click extends
                            // it character by character, the same way as in SelectingChar.
                            // PointToIndex is called again here, so the end keeps a real sub-index
                            // rather than -1.
                            if (_bActivity == false) {
                                if (_urSelectedRange.IsEmpty()) {
                                    _urSelectedRange.EndIndex = _ciCurrent.Copy();
                                    _urSelectedRange.StartIndex = _ciCurrent.Copy();
                                    HideCaret();
                                }
                                _bActivity = true;
                            }
                            _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                            _urSelectedRange.EndIndex = PointToIndex(new Point(e.X, e.Y));
                            _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                            _ciCurrent = _urSelectedRange.EndIndex.Copy();
                            if (!_urInvalidateRange.StartIndex.Equals(_urInvalidateRange.EndIndex)) {
                                _updatingMode = UpdatingMode.Range;
                                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                            }


                        }
                    }
                }
                else if (_tjCurrentJob == TextJobModes.MovingSelection) {
                    // A press over the selection records the drop index and the drop-mark
                    // rectangle. The mark is not drawn until the first mouse move.
                    _ciDestIndex = PointToIndex(new Point(e.X, e.Y));
                    if (!this.VerticalText) {//如果是水平情况
                        // For horizontal text, the mark is a 2-pixel-wide bar one pixel shorter
                        // than the row height. It is placed at the character position and
                        // converted to client coordinates for DrawDestMmark.
                        _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex), new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                    }
                    else {//如果是垂直文本
                        // In these vertical layouts, and in the final else, rows run the other
                        // way, so the mark is a 2-pixel-high bar as wide as the row height minus
                        // one. The two Escapement0/900 types use the same upright bar as
                        // horizontal text.
                        if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                            this.VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                            _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex),
                                new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                        }
                        else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                            this.VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                            _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex), new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                        }
                        else {
                            _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex),
                                new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                        }


                    }


                    // In this job, _bActivity true means the drag mark has been computed but not
                    // yet drawn. OnMouseMove draws it on the first move and clears the flag.
                    _bActivity = true;
                }
            }
            else if (e.Button == MouseButtons.Right) {
                // A right press reclassifies the pointer. If the pointer is outside the selection,
                // the selection is cleared, listeners receive an empty font list, and the caret
                // moves to the pointer. Over the selection, the selection is kept.
                SetJob(new Point(e.X, e.Y));
                if (_tjCurrentJob != TextJobModes.MovingSelection) {//只有当鼠标当前job不为移动job时，才清空选区
                    if (!_urSelectedRange.IsEmpty()) {
                        _updatingMode = UpdatingMode.Range;
                        _urInvalidateRange = _urSelectedRange.Copy();
                        _urSelectedRange.Clear();
                        Invalidate(GetUpdateRangeRgn(_urInvalidateRange));

                        if (_selectionChangedCallBack != null) {
                            _selectionChangedCallBack(new List<TFont>());
                        }
                    }

                    // SetJob runs again now that the selection is empty, so the cursor becomes a
                    // text or row cursor rather than the move arrow.
                    SetJob(new Point(e.X, e.Y));
                    _ciCurrent = PointToIndex(new Point(e.X, e.Y));
                    SetCaret(_ciCurrent);
                }

                else {
                    // The selection is kept, and the job becomes SelectingChar without a cursor
                    // change, so a right press never starts a drag.
                    _tjCurrentJob = TextJobModes.SelectingChar;
                }


            }
        }


        /// <summary>
        /// 鼠标移动事件处理函数
        /// </summary>
        /// <param name="e">鼠标事件</param>
        private void OnMouseMove(MouseEventArgs e) {
            // Moves with the left button on non-empty text drive the current job. Any other move
            // only reclassifies the pointer through SetJob, which also updates the cursor.
            if (e.Button == MouseButtons.Left && Length != 0) {


                // Tells OnMouseUp that the pointer actually moved, so a press and release on the
                // selection without motion only places the caret.
                _bMouseMoved = true;
                if (_tjCurrentJob == TextJobModes.SelectingChar) {
                    // The first move of a drag anchors the selection at the caret set by the
                    // press. Both ends are copies, so the range starts out empty, and the caret is
                    // hidden while the selection is shown.
                    if (_bActivity == false) {
                        _urSelectedRange.EndIndex = _ciCurrent.Copy();
                        _urSelectedRange.StartIndex = _ciCurrent.Copy();
                        _bActivity = true;

                        HideCaret();
                    }
                    // Same incremental repaint range as a Shift-click: from the old end to the new
                    // end. The repaint itself is done once, at the end of the method.
                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                    _urSelectedRange.EndIndex = PointToIndex(new Point(e.X, e.Y));

                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                    _ciCurrent = _urSelectedRange.EndIndex.Copy();//记录下当前插入点

                    // Works on a sorted copy so that the earlier end can be found regardless of
                    // drag direction. The adjustment applies only when the selection spans
                    // paragraphs, the earlier end is on the last character of row 0 of its
                    // paragraph, and the text has at least two rows.
                    UpdateRange urSelection = _urSelectedRange.Sorted();
                    if (!urSelection.IsEmpty() && urSelection.StartParagraphIndex != urSelection.EndParagraphIndex
                    && urSelection.StartSubIndex == _paragraphItems[urSelection.StartParagraphIndex].GetRowLength(0) - 1
                    && this.RowCount >= 2) {
                        // If the start is the earlier end (dragging forward), the start moves into
                        // the next paragraph index with sub-index -1.
                        if (_urSelectedRange.StartIndex == urSelection.StartIndex) {//如果选区的起点在段首
                            _urSelectedRange.StartParagraphIndex++;

                            _urSelectedRange.StartSubIndex = -1;
                        }
                        else {
                            // When dragging backward, the earlier end is the moving end. It is
                            // moved the same way, and the caret copy is refreshed because the end
                            // changed.
                            _urSelectedRange.EndParagraphIndex++;
                            _urSelectedRange.EndSubIndex = -1;

                            _ciCurrent = _urSelectedRange.EndIndex.Copy();
                        }
                    }
                }

                else if (_tjCurrentJob == TextJobModes.SelectingRow) {
                    //在整行上移动鼠标时
                    if (_urSelectedRange.StartSubIndex == -1 && _urSelectedRange.EndSubIndex == _paragraphItems[_urSelectedRange.EndParagraphIndex].GetRowLength(_urSelectedRange.EndRowIndex) - 1 ||
                        _urSelectedRange.EndSubIndex == -1 && _urSelectedRange.StartSubIndex == _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1) {//如果是整行


                        CharIndex ciSelected = PointToIndex(new Point(e.X, e.Y));
                        // Row start, as in the row press, so the compared ranges cover whole rows.
                        ciSelected.SubIndex = -1;



                        // No rows selected yet: the row under the pointer is selected, or the
                        // caret is set at its start if the row is empty.
                        if (_urSelectedRange.IsEmpty()) {
                            _urInvalidateRange.StartIndex = ciSelected;
                            _urInvalidateRange.EndIndex = ciSelected;
                            _urInvalidateRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                            if (_urInvalidateRange.IsEmpty()) {
                                _ciCurrent = ciSelected.Copy();
                                SetCaret(_ciCurrent);
                            }
                            else {
                                _urSelectedRange = _urInvalidateRange.Copy();

                                HideCaret();

                                _updatingMode = UpdatingMode.Range;
                                Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                            }

                        }
                        else {
                            if (_urSelectedRange.StartParagraphIndex == ciSelected.ParagraphIndex && _urSelectedRange.EndParagraphIndex == ciSelected.ParagraphIndex &&
                                _urSelectedRange.StartRowIndex == ciSelected.RowIndex && _urSelectedRange.EndRowIndex == ciSelected.RowIndex) {
                                // Still on the single selected row: the method returns before the
                                // shared repaint at its end.
                                return;
                            }

                            // Backward case: grow above the end, shrink between end and anchor, or
                            // flip to forward keeping the anchor row. The invalidate bounds are
                            // the same as in OnMouseDown.
                            if (_urSelectedRange.StartIndex > _urSelectedRange.EndIndex) {
                                if (ciSelected == _urSelectedRange.EndIndex) {
                                    return;
                                }
                                if (ciSelected < _urSelectedRange.EndIndex) {
                                    _urInvalidateRange.StartIndex = ciSelected;
                                    _urInvalidateRange.EndIndex = GetPreviousCharIndex(_urSelectedRange.EndIndex);
                                    _urSelectedRange.EndIndex = ciSelected;
                                }
                                else if (ciSelected > _urSelectedRange.EndIndex && ciSelected < _urSelectedRange.StartIndex) {
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                    _urInvalidateRange.EndIndex = GetPreviousCharIndex(ciSelected);
                                    _urSelectedRange.EndIndex = ciSelected;
                                }
                                else {
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                    _urSelectedRange.StartSubIndex = -1;
                                    _urSelectedRange.EndIndex = ciSelected;
                                    _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                }
                            }
                            else {//当选区的起始点小于终止点
                                // Forward case: staying on the end row is a no-op. Otherwise grow
                                // past the end, shrink toward the anchor, or flip to backward.
                                if (ciSelected.ParagraphIndex == _urSelectedRange.EndParagraphIndex && ciSelected.RowIndex == _urSelectedRange.EndRowIndex) {
                                    return;
                                }

                                if (ciSelected > _urSelectedRange.EndIndex) {
                                    _urInvalidateRange.StartIndex = GetNextCharIndex(_urSelectedRange.EndIndex);
                                    _urSelectedRange.EndIndex = ciSelected;
                                    _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                }
                                else if (ciSelected < _urSelectedRange.EndIndex && ciSelected > _urSelectedRange.StartIndex) {
                                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                    _urSelectedRange.EndIndex = ciSelected;
                                    _urSelectedRange.EndSubIndex = _paragraphItems[ciSelected.ParagraphIndex].GetRowLength(ciSelected.RowIndex) - 1;
                                    _urInvalidateRange.StartIndex = GetNextCharIndex(_urSelectedRange.EndIndex);
                                }
                                else {
                                    _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                                    _urSelectedRange.StartSubIndex = _paragraphItems[_urSelectedRange.StartParagraphIndex].GetRowLength(_urSelectedRange.StartRowIndex) - 1;
                                    _urSelectedRange.EndIndex = ciSelected;
                                    _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                                }
                            }





                        }







                    }
                    else {//如果不是整行
                        // The row press landed on an empty row or left a non-row selection, so the
                        // drag falls back to character selection anchored at the caret.
                        if (_bActivity == false) {
                            _urSelectedRange.EndIndex = _ciCurrent.Copy();
                            _urSelectedRange.StartIndex = _ciCurrent.Copy();
                            _bActivity = true;

                            HideCaret();
                        }
                        _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                        _urSelectedRange.EndIndex = PointToIndex(new Point(e.X, e.Y));

                        _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                        _ciCurrent = _urSelectedRange.EndIndex.Copy();//记录下当前插入点

                        // The caret is shown only while the dragged range is empty, for example
                        // when the pointer returns to the anchor.
                        if (_urSelectedRange.IsEmpty()) {
                            SetCaret(_ciCurrent);
                        }
                        else {
                            HideCaret();
                        }

                    }


                
                }

                else if (_tjCurrentJob == TextJobModes.MovingSelection) {
                    // The first move of a drag switches to the drag cursor and draws the mark
                    // computed at the press. Clearing the flag makes this happen only once per
                    // drag.
                    if (_bActivity == true) {
                        //如果是刚进入拖曳状态
                        _pnlParent.Cursor = _crsDrag;

                        DrawDestMmark();

                        _bActivity = false;
                    }

                    Point ptHit = new Point(e.X, e.Y);
                    CharIndex ciTemp = PointToIndex(ptHit);
                    // The mark is redrawn only when the drop index changes. The first
                    // DrawDestMmark inverts the old rectangle back (erasing it), and the second
                    // draws the new one, so the inversions stay paired.
                    if (ciTemp != _ciDestIndex) {
                        DrawDestMmark();
                        _ciDestIndex = ciTemp;

                        if (!this.VerticalText) {//如果是水平情况
                            _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex), new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                        }
                        else {//如果是垂直文本
                            if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                                this.VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                                _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex),
                                    new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                            }
                            else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                                this.VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                                _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex), new Size(2, GetRowHeight(_ciDestIndex) - 1)));
                            }
                            else {
                                _rtDestMark = RectToClient(new Rectangle(GetCharPosition(_ciDestIndex),
                                    new Size(GetRowHeight(_ciDestIndex) - 1, 2)));
                            }


                        }
                        DrawDestMmark();


                    }
                }




                // Shared repaint for the selection jobs. It runs only when the invalidate range
                // spans more than one index.
                if (!_urInvalidateRange.StartIndex.Equals(_urInvalidateRange.EndIndex)) {

                    _updatingMode = UpdatingMode.Range;

                    Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                }
            }
            else {
                // SetJob also runs on moves with the left button when the text is empty.
                SetJob(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// 鼠标松开事件处理函数
        /// </summary>
        /// <param name="e">鼠标事件</param>
        private void OnMouseUp(MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                
                // While Shift is held, _bActivity stays true, so the next Shift-click keeps the
                // same anchor instead of restarting from the caret.
                if (!IsKeyDown(Keys.ShiftKey)) {
                    _bActivity = false;
                }
                // A click without a drag leaves the selection empty, so the caret is shown again.
                if (_urSelectedRange.IsEmpty()) {
                    ShowCaret(_ciCurrent);
                    _bActivity = false;
                }

                // Ending a drag: DrawDestMmark inverts the mark once more to erase it, SetJob
                // reclassifies the pointer, and the drop index is taken from the release point.
                if (_tjCurrentJob == TextJobModes.MovingSelection) {
                    Point pt = new Point(e.X, e.Y);
                    //删除目的插入点标记，并重设工作模式
                    DrawDestMmark();
                    SetJob(pt);

                    CharIndex ciDest = PointToIndex(pt);
                    //如果源选区包含目的插入点
                    if (_urSelectedRange.Contains(ciDest)) {
                        if (IsKeyDown(Keys.ShiftKey) && _bActivity) {//如果取消选区
                            _urInvalidateRange.StartIndex = _urSelectedRange.EndIndex;
                            _urSelectedRange.EndIndex = ciDest.Copy();
                            _urInvalidateRange.EndIndex = _urSelectedRange.EndIndex;
                        }
                        else {
                            _urInvalidateRange = _urSelectedRange.Sorted();
                            _urSelectedRange.Clear();
                        }
                        _updatingMode = UpdatingMode.Range;
                        Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
                        _ciCurrent = ciDest;
                        if (_urSelectedRange.IsEmpty()) {
                            ShowCaret(_ciCurrent);
                            _bActivity = false;
                        }
                    }
                    else if (_bMouseMoved == true) {
                        //删除重做记录
                        _lsJobRecordRedo.Clear();

                        // Before anything is changed, this captures the sorted source range, the
                        // moved CharItems and the source's screen region. The JobRecord gets type
                        // Move and the moved characters.
                        UpdateRange urSrcRange = _urSelectedRange.Sorted();
                        List<CharItem> lsCharsMoved = GetSelectedCharItems(_urSelectedRange);//保存选择范围内的CharItem以便移动
                        Region rgn = GetUpdateRangeRgn(_urSelectedRange);//计算需要更新的区域
                        UpdateRange urDestRange = null;
                        JobRecord JobRec = new JobRecord();
                        JobRec.JobType = JobRecordTypes.Move;
                        JobRec.RangeData = lsCharsMoved;
                        //如果目的插入点在选区的结尾
                        if (ciDest >= urSrcRange.EndIndex) {
                            urDestRange = PasteCharItemsSilent(ciDest, lsCharsMoved);
                            // When paragraphs were merged or a paragraph's height changed, the
                            // layout below may have shifted, so the whole clip rectangle is added
                            // to the repaint.
                            if (_bParagraphsUnited == true) {
                                rgn.Union(this._rtClip);
                            }
                            if (_bParagraphHeightChanged == true) {
                                rgn.Union(this._rtClip);
                            }

                            //保存frist和last以便缩小Range范围到插入的范围
                            CharItem first = null;
                            // The first and last pasted CharItem objects are remembered because
                            // deleting the source shifts their indexes. For a row-start drop
                            // (sub-index -1), the pasted range starts one position early, so the
                            // next item is taken.
                            if (ciDest.SubIndex == -1) {
                                first = GetCharItem(GetNextCharIndex(urDestRange.StartIndex));
                            }
                            else {
                                first = GetCharItem(urDestRange.StartIndex);
                            }
                            CharItem last = GetCharItem(urDestRange.EndIndex);

                            DeleteRange(_urSelectedRange);

                            // After the delete, text from the source start onward reflows, so the
                            // repaint runs from there to the last character. The region is widened
                            // when the flags report merged paragraphs or height changes.
                            _urInvalidateRange = urSrcRange;
                            _updatingMode = UpdatingMode.Range;
                            if (_bParagraphsUnited == true) {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgn.Union(this._rtClip);
                            }

                            if (_bParagraphHeightChanged == true) {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                                rgn.Union(this._rtClip);
                            }
                            if (ciDest < _urInvalidateRange.StartIndex) {
                                _urInvalidateRange.StartIndex = ciDest;
                            }
                            _urInvalidateRange.EndIndex = GetLastCharIndex();
                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            // The pasted range's indexes are looked up again from the remembered
                            // items. For a row-start drop, the start sub-index is stepped back by
                            // one to restore the -1 row-start form.
                            urDestRange.StartIndex = GetCharItemIndex(first);
                            if (ciDest.SubIndex == -1) {//如果目的插入点是整行插入的
                                urDestRange.StartSubIndex -= 1;
                            }

                            urDestRange.EndIndex = GetCharItemIndex(last);

                            // For undo, the record's index is where the moved text used to begin.
                            JobRec.Index = urSrcRange.StartIndex.Copy();
                        }
                        else {//如果目的插入点不是选区的结尾
                            // Dropping before the source: the CharItem at the source start is
                            // remembered, or the one before it for a row-start selection. This
                            // lets the undo index be found after the delete and paste shift
                            // positions.
                            CharItem ciDestCharItem = GetCharItem(urSrcRange.StartIndex);
                            if (urSrcRange.StartSubIndex == -1) {
                                ciDestCharItem = GetCharItem(GetPreviousCharIndex(urSrcRange.StartIndex));
                            }

                            // Delete first. The drop point lies before the source, so its index is
                            // not shifted by the deletion.
                            DeleteRange(_urSelectedRange);

                            _urInvalidateRange.StartIndex = ciDest.Copy();
                            // The text is now shorter, so the invalidate end is clamped to the
                            // last existing character.
                            if (_urInvalidateRange.EndIndex > GetLastCharIndex()) {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                            }

                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            //如果段落被合并或者拆分
                            _updatingMode = UpdatingMode.Range;
                            if (_bParagraphsUnited == true) {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgn.Union(this._rtClip);
                            }

                            if (_bParagraphHeightChanged == true) {
                                _urInvalidateRange.EndIndex = GetLastCharIndex();
                                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                                rgn.Union(this._rtClip);
                            }
                            // The paste happens after the delete. The flags are checked again
                            // because the paste can merge paragraphs or change heights too.
                            urDestRange = PasteCharItemsSilent(ciDest, lsCharsMoved);
                            if (_bParagraphsUnited == true) {
                                rgn.Union(this._rtClip);
                            }
                            if (_bParagraphHeightChanged == true) {
                                rgn.Union(this._rtClip);
                            }

                            // The repaint covers the pasted range and everything after it to the
                            // end of the text.
                            _urInvalidateRange.Union(urDestRange);

                            _urInvalidateRange.EndIndex = GetLastCharIndex();

                            rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                            // The undo index is rebuilt from the remembered item: one past it for
                            // a row-start source, otherwise its own current index.
                            if (urSrcRange.StartSubIndex == -1 && ciDestCharItem != null) {
                                JobRec.Index = GetNextCharIndex(GetCharItemIndex(ciDestCharItem));
                            }
                            else {
                                JobRec.Index = GetCharItemIndex(ciDestCharItem);
                            }

                        }

                        //修改Jobrecord
                        if (_urSelectedRange.EndIndex > _urSelectedRange.StartIndex) {
                            _urSelectedRange = urDestRange;
                        }
                        else {
                            _urSelectedRange.StartIndex = urDestRange.EndIndex;
                            _urSelectedRange.EndIndex = urDestRange.StartIndex;
                        }

                        // A single Invalidate repaints the region gathered from the source, the
                        // destination and any reflow.
                        Invalidate(rgn);
                        // The record stores the selection after the move and the drop point, and
                        // is pushed onto the undo list.
                        JobRec.Range = _urSelectedRange.Copy();

                        JobRec.IndexAddtional = ciDest.Copy();
                        _lsJobRecordUndo.Add(JobRec);
                    }
                    else {
                        // A press on the selection followed by a release without movement drops
                        // the selection and puts the caret at the release point.
                        _urSelectedRange.Clear();
                        _ciCurrent = ciDest;
                        ShowCaret(_ciCurrent);
                        _bActivity = false;

                        InvalidatePage();
                    }

                    // Listeners receive the new undo and redo counts after any drag release,
                    // including the no-op cases.
                    if (this._undoRedoCallBack != null) {
                        _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                    }
                }

                // The job is reset so that the next mouse move classifies the pointer anew. The
                // moved flag is cleared for the next press.
                _tjCurrentJob = TextJobModes.None;
                this._bMouseMoved = false;

                // Listeners receive the fonts used in the new selection, or an empty list when
                // nothing is selected.
                if (!_urSelectedRange.IsEmpty()) {
                    if (_selectionChangedCallBack != null) {
                        _selectionChangedCallBack(GetFontsInSelection());
                    }
                }
                else {
                    if (_selectionChangedCallBack != null) {
                        _selectionChangedCallBack(new List<TFont>());
                    }
                }

            }
        }

        /// <summary>
        /// The panel's mouse events, as frmMain passes them on with the point already in page
        /// coordinates.
        /// </summary>
        public void OnMouseDown(object sender, MouseEventArgs e) {
            // Each public handler forwards to the private overload of the same name, so the event
            // wiring stays separate from the selection logic.
            OnMouseDown(e);
        }

        public void OnMouseMove(object sender, MouseEventArgs e) {
            OnMouseMove(e);
        }

        public void OnMouseUp(object sender, MouseEventArgs e) {
            OnMouseUp(e);
        }

        /// <summary>
        /// A left double-click selects the run of characters of one kind (letters, digits,
        /// Chinese...) under the pointer, as GetSimilarChars finds it.
        /// </summary>
        public void OnMouseDoubleClick(object sender, MouseEventArgs e) {
            // Only a left double-click on non-empty text selects a word-like run.
            if (e.Button != MouseButtons.Left || Length == 0) {
                return;
            }
            UpdateRange urWord = GetSimilarChars(PointToIndex(new Point(e.X, e.Y)));
            // An empty run, such as a click beyond any character, leaves the current selection
            // alone.
            if (urWord.IsEmpty()) {
                return;
            }
            // The run becomes the selection, with the caret index at its end. _bActivity false
            // with a non-empty selection means a later Shift-click keeps this range's start and
            // moves its end.
            _urSelectedRange = urWord.Copy();
            _ciCurrent = _urSelectedRange.EndIndex.Copy();
            _bActivity = false;
            HideCaret();
            _updatingMode = UpdatingMode.Range;
            // The whole page is repainted so that the previous selection's highlight is also
            // removed.
            InvalidatePage();
            if (_selectionChangedCallBack != null) {
                _selectionChangedCallBack(GetFontsInSelection());
            }
        }

        /// <summary>
        /// Inverts the drop mark _rtDestMark (client coordinates) on the screen. Calls come in
        /// pairs, so the second call with the same rectangle erases the mark.
        /// </summary>
        private void DrawDestMmark() {
            // Nothing is drawn without a parent panel or with an empty rectangle.
            // FillReversibleRectangle inverts screen pixels, so the client rectangle is converted
            // to screen coordinates first.
            if (_pnlParent == null || _rtDestMark.IsEmpty) {
                return;
            }
            ControlPaint.FillReversibleRectangle(_pnlParent.RectangleToScreen(_rtDestMark), Color.Black);
        }

        /// <summary>
        /// 确定当前显示对象应有的对象
        /// </summary>
        /// <param name="pt"></param>
        private void SetJob(Point pt) {
            // For every layout, a margin beside the rows' starting edge selects whole rows;
            // elsewhere the pointer either moves the selection (if over it) or selects characters.
            // Example for horizontal text with _ptTopLeft (100,50) and Height 30: the point
            // (90,60) is in the margin and gives SelectingRow, while (90,90) falls outside the
            // span.
            lock (this) {
                if (this.VerticalText) {//如果为垂直文本
                    if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        this.VerticalType == VerticalTextType.Escapement2700_Orientation0) {

                        // In the Escapement2700 layouts, the margin is the strip above
                        // _ptTopLeft.Y whose X lies within Width to the left of _ptTopLeft.X.
                        // Vertical layouts use _crsVertical instead of the I-beam.
                        if (pt.Y < _ptTopLeft.Y && pt.X >= _ptTopLeft.X - Width && pt.X <= _ptTopLeft.X) {
                            _pnlParent.Cursor = _crsSelectRow;

                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else {
                            if (_urSelectedRange.IsEmpty()) {
                                _pnlParent.Cursor = _crsVertical;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else {
                                // With a selection present, the pointer is hit-tested against the
                                // selected characters' region. Inside, the cursor becomes the
                                // arrow and the job is MovingSelection; outside, the job is
                                // character selection. The Graphics object is created only for the
                                // test and is disposed by the using block.
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                using (Graphics g = _pnlParent.CreateGraphics()) {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn) {
                                    _pnlParent.Cursor = _crsVertical;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else {
                                    _pnlParent.Cursor = Cursors.Default;
                                    _tjCurrentJob = TextJobModes.MovingSelection;
                                }

                            }


                        }

                    }
                    else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                        this.VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        // These two vertical layouts use the same left margin and I-beam cursor as
                        // horizontal text.
                        if (pt.X < _ptTopLeft.X && (pt.Y >= _ptTopLeft.Y && pt.Y <= _ptTopLeft.Y + Height)) {
                            _pnlParent.Cursor = _crsSelectRow;

                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else {
                            if (_urSelectedRange.IsEmpty()) {
                                _pnlParent.Cursor = Cursors.IBeam;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else {
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                using (Graphics g = _pnlParent.CreateGraphics()) {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn) {
                                    _pnlParent.Cursor = Cursors.IBeam;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else {
                                    _pnlParent.Cursor = Cursors.Default;
                                    _tjCurrentJob = TextJobModes.MovingSelection;
                                }

                            }
                        }

                    }
                    else {
                        // In the remaining vertical layouts, the row margin is any point below
                        // _ptTopLeft.Y whose X lies within Width to the right of _ptTopLeft.X.
                        if (pt.Y > _ptTopLeft.Y && (pt.X >= _ptTopLeft.X && pt.X <= _ptTopLeft.X + Width)) {
                            _pnlParent.Cursor = _crsSelectRow;

                            _tjCurrentJob = TextJobModes.SelectingRow;
                        }
                        else {
                            if (_urSelectedRange.IsEmpty()) {
                                _pnlParent.Cursor = _crsVertical;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else {
                                Region rgnSelected = GetCharsRgn(_urSelectedRange);
                                bool bInRgn;
                                using (Graphics g = _pnlParent.CreateGraphics()) {
                                    bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                                }
                                if (!bInRgn) {
                                    _pnlParent.Cursor = _crsVertical;
                                    _tjCurrentJob = TextJobModes.SelectingChar;
                                }
                                else {
                                    _pnlParent.Cursor = Cursors.Default;
                                    _tjCurrentJob = TextJobModes.MovingSelection;
                                }

                            }
                        }

                    }

                }
                else {
                    // Horizontal text: the margin is left of _ptTopLeft.X, within the vertical
                    // span from _ptTopLeft.Y to _ptTopLeft.Y plus Height.
                    if (pt.X < _ptTopLeft.X && (pt.Y >= _ptTopLeft.Y && pt.Y <= _ptTopLeft.Y + Height)) {
                        _pnlParent.Cursor = _crsSelectRow;

                        _tjCurrentJob = TextJobModes.SelectingRow;
                    }
                    else {
                        if (_urSelectedRange.IsEmpty()) {
                            _pnlParent.Cursor = Cursors.IBeam;
                            _tjCurrentJob = TextJobModes.SelectingChar;
                        }
                        else {
                            // The same selection hit test as in the vertical layouts, with the
                            // I-beam as the text cursor.
                            Region rgnSelected = GetCharsRgn(_urSelectedRange);
                            bool bInRgn;
                            using (Graphics g = _pnlParent.CreateGraphics()) {
                                bInRgn = PointInRgn(rgnSelected, new PointF(pt.X, pt.Y), g);
                            }
                            if (!bInRgn) {
                                _pnlParent.Cursor = Cursors.IBeam;
                                _tjCurrentJob = TextJobModes.SelectingChar;
                            }
                            else {
                                _pnlParent.Cursor = Cursors.Default;
                                _tjCurrentJob = TextJobModes.MovingSelection;
                            }

                        }
                    }

                }
            }
        }
        #endregion
    }
}
