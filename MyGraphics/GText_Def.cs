/*
 * Holds part of the editing side of the GText text object: it draws four round handles around the
 * text's extent, keeps a shared font table that characters point into by index, and starts,
 * restores and ends a caret-based edit session. The state shared across these methods is
 * _bFocused, _ciCurrent, _urSelectedRange, _paragraphItems, _fontSet and the caret manager
 * _cmCaret. Each BeginEdit overload turns focus on and places the caret, ReFocus repairs caret and
 * selection while focused, and EndEdit clears them. Font queries go through each paragraph and map
 * indices back to copies of TFont entries in _fontSet.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;


namespace MyGraphics
{
    public partial class GText : GBase
    {
        #region show position
        /// <summary>
        /// Draws a white-filled, black-outlined circle just outside each corner of the extent
        /// bound, in the order top-left, top-right, bottom-left, bottom-right, because num follows
        /// i from 0 to 3. For an extent at (10,20) sized 100x50, the centres are (6,16), (114,16),
        /// (6,74) and (114,74).
        /// </summary>
        void ShowSelectedPoint(Graphics g)
        {

            SizeF size;
            PointF pt;

            float lineWidth = 1;

            RectangleF rt = RectangleF.Empty;
            Pen p = new Pen(Brushes.Black, lineWidth);
            RectangleF rectangle, extentBound = this.GetExtentBound();
            int num = 0;
            extentBound = this.GetExtentBound();
            for (int i = 0; i < 4; i++)
            {
                switch (num)
                {
                    case 0:
                        size = extentBound.Size;
                        pt = new PointF();
                        pt.X = extentBound.Location.X;
                        pt.Y = extentBound.Location.Y;
                        rectangle = new RectangleF(pt, new SizeF());
                        // Each centre sits 4 line widths outside the corner, so a handle never
                        // covers the corner point itself.
                        pt.X -= lineWidth * 4f;
                        pt.Y -= lineWidth * 4f;
                        rt = new RectangleF(pt, new SizeF(0f, 0f));
                        // Inflating a zero-size rectangle by 3 on each side gives a 6x6 square
                        // centred on pt, so each handle is a circle of diameter 6 line widths. A
                        // centre at (6,16) becomes the rectangle (3,13,6,6).
                        rt.Inflate(lineWidth * 3f, lineWidth * 3f);
                        g.FillEllipse(Brushes.White, rt);
                        g.DrawEllipse(p, rt);
                        break;
                    case 1:
                        size = extentBound.Size;
                        pt = new PointF();
                        pt.X = extentBound.Location.X;
                        pt.Y = extentBound.Location.Y;
                        rectangle = new RectangleF(pt, new SizeF());
                        pt.X += size.Width + (lineWidth * 4f);
                        pt.Y -= lineWidth * 4f;
                        rt = new RectangleF(pt, new SizeF(0f, 0f));
                        rt.Inflate(lineWidth * 3f, lineWidth * 3f);
                        g.FillEllipse(Brushes.White, rt);
                        g.DrawEllipse(p, rt);
                        break;
                    case 2:
                        size = extentBound.Size;
                        pt = new PointF();
                        pt.X = extentBound.Location.X;
                        pt.Y = extentBound.Location.Y;
                        rectangle = new RectangleF(pt, new SizeF());
                        pt.X -= lineWidth * 4f;
                        pt.Y += size.Height + (lineWidth * 4f);
                        rt = new RectangleF(pt, new SizeF(0f, 0f));
                        rt.Inflate(lineWidth * 3f, lineWidth * 3f);
                        g.FillEllipse(Brushes.White, rt);
                        g.DrawEllipse(p, rt);
                        break;

                    case 3:
                        size = extentBound.Size;
                        pt = new PointF();
                        pt.X = extentBound.Location.X;
                        pt.Y = extentBound.Location.Y;
                        rectangle = new RectangleF(pt, new SizeF());
                        pt.X += size.Width + (lineWidth * 4f);
                        pt.Y += size.Height + (lineWidth * 4f);
                        rt = new RectangleF(pt, new SizeF(0f, 0f));
                        rt.Inflate(lineWidth * 3f, lineWidth * 3f);
                        g.FillEllipse(Brushes.White, rt);
                        g.DrawEllipse(p, rt);
                        break;
                }
                num++;
            }
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Returns the index of the first entry equal to tf, so equal fonts are never stored twice
        /// by this method. Otherwise it appends tf.Copy() rather than tf and returns the new last
        /// index. Indices stay valid as long as _fontSet is only appended to.
        /// </summary>
        internal int AddFont(TFont tf)
        {
            for (int i = 0; i < _fontSet.Count; i++)
            {
                if (_fontSet[i].Equals(tf))
                {
                    return i;
                }
            }
            _fontSet.Add(tf.Copy());
            return _fontSet.Count - 1;
        }

        /// <summary>
        /// Does nothing if editing is already active. Otherwise it puts the caret after the last
        /// character and reports the current undo and redo counts to the listener.
        /// </summary>
        public void BeginEdit()
        {
            if (_bFocused)
            {
                return;
            }
            _bFocused = true;
            _ciCurrent = GetLastCharIndex();
            _cmCaret.CaretSize = new Size(1, 1);
            ShowCaret(_ciCurrent);
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }
        }
        /// <summary>
        /// Same as the parameterless overload, except that the caret goes to the character position
        /// hit-tested from pt by PointToIndex.
        /// </summary>
        public void BeginEdit(Point pt)
        {
            if (_bFocused)
            {
                return;
            }
            _bFocused = true;
            _ciCurrent = PointToIndex(pt);
            _cmCaret.CaretSize = new Size(1, 1);
            ShowCaret(_ciCurrent);

            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }
        }
        /// <summary>
        /// Puts the caret at the last position of the given row: for a row of length 5, SubIndex
        /// becomes 4. It also resets the current job mode. The indices must be valid, or the
        /// indexing into _paragraphItems or the row throws.
        /// </summary>
        public void BeginEdit(int nParagraphIndex, int nRowIndex)
        {
            if (_bFocused)
            {
                return;
            }

            _bFocused = true;
            _tjCurrentJob = TextJobModes.None;
            _ciCurrent.ParagraphIndex = nParagraphIndex;
            _ciCurrent.RowIndex = nRowIndex;
            _ciCurrent.SubIndex = _paragraphItems[nParagraphIndex].GetRowLength(nRowIndex) - 1;
            _cmCaret.CaretSize = new Size(1, 1);
            ShowCaret(_ciCurrent);
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }
        }

        /// <summary>
        /// Repairs the caret and selection after the text has changed, and only while focused. If
        /// the selection reaches past the last paragraph, the selection is cleared and the caret
        /// moves to the end of the last paragraph's first row. If the selection start lies at or
        /// past the end of its paragraph's first row, the caret is clamped there. Any exception
        /// resets the caret to (0,0,-1), the start of the first paragraph.
        /// </summary>
        public void ReFocus()
        {
            if (!_bFocused)
            {
                return;
            }

            // The range is sorted so that Start is the earlier position, whichever direction the
            // selection was made in.
            UpdateRange range = _urSelectedRange.Sorted();
            try
            {
                HideCaret();
                if (range.StartParagraphIndex >= _paragraphItems.Count || range.EndParagraphIndex >= _paragraphItems.Count)
                {
                    _urSelectedRange.Clear();
                    _ciCurrent.ParagraphIndex = _paragraphItems.Count - 1;
                    _ciCurrent.SubIndex = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0) - 1;
                    _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
                }
                else
                {
                    if (_paragraphItems[range.StartParagraphIndex].GetRowLength(0) - 1 <= range.StartSubIndex)
                    {
                        _urSelectedRange.Clear();
                        _ciCurrent = range.StartIndex;
                        _ciCurrent.SubIndex = _paragraphItems[range.StartParagraphIndex].GetRowLength(0) - 1;
                        _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
                    }
                }
            }
            catch
            {
                _urSelectedRange.Clear();
                _ciCurrent.ParagraphIndex = 0;
                _ciCurrent.RowIndex = 0;
                _ciCurrent.SubIndex = -1;
                _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
            }
        }

        /// <summary>
        /// Does nothing unless focused. It hides the caret and clears the selection, then reports
        /// an empty font list and zero undo and redo counts, so listeners see no selected fonts and
        /// nothing to undo or redo.
        /// </summary>
        public void EndEdit()
        {
            if (!_bFocused)
            {
                return;
            }
            _bFocused = false;
            HideCaret();
            _urSelectedRange.Clear();
            if (_selectionChangedCallBack != null)
            {
                _selectionChangedCallBack(new List<TFont>());
            }
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(0, 0);
            }
        }

        internal CharIndex GetCurrentCharIndex()
        {
            return _ciCurrent;
        }

        public FontCharacter GetFontCharacter()
        {
            return _fcMain;
        }

        /// <summary>
        /// Uses the same lookup as AddFont, but returns -1 when no equal font exists and never adds
        /// one.
        /// </summary>
        internal int GetFontIndex(TFont tf)
        {
            for (int i = 0; i < _fontSet.Count; i++)
            {
                if (_fontSet[i].Equals(tf))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An out-of-range paragraph index falls back to the first paragraph, with the index passed
        /// on unchanged. At least one paragraph must exist.
        /// </summary>
        private int GetFontIndex(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return _paragraphItems[0].GetFontIndex(index);
            }
            else
            {
                return _paragraphItems[index.ParagraphIndex].GetFontIndex(index);
            }
        }

        /// <summary>
        /// Collects every font index used from the start of the text, (0,0,-1), to the last
        /// character. The result is sorted and has no repeats.
        /// </summary>
        private List<int> GetFontIndexsDistinct()
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange range = new UpdateRange(new CharIndex(0, 0, -1), GetLastCharIndex());
                for (int i = range.StartParagraphIndex; i <= range.EndParagraphIndex; i++)
                {
                    ls.AddRange(_paragraphItems[i].GetFontIndexsDistinct(range));
                }
                // Sorting puts equal values next to each other, so dropping each value equal to
                // its predecessor removes all repeats. For example, [2,0,2,1] becomes [0,1,2,2]
                // and then [0,1,2].
                ls.Sort();
                int j = 0;
                while (j < ls.Count - 1)
                {
                    if (ls[j] == ls[j + 1])
                    {
                        ls.RemoveAt(j + 1);
                    }
                    else
                    {
                        j++;
                    }
                }
                return ls;
            }
        }
        
        /// <summary>
        /// Returns one font index per character in the range, joined in paragraph order and not
        /// deduplicated. A single-paragraph range is answered entirely by that paragraph using the
        /// sorted range. When several paragraphs are spanned, each paragraph is passed the range as
        /// given.
        /// </summary>
        private List<int> GetFontIndexs(UpdateRange range)
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange range2 = range.Sorted();
                if (range2.StartParagraphIndex == range2.EndParagraphIndex)
                {
                    ls = _paragraphItems[range2.EndParagraphIndex].GetFontIndexs(range2);
                    return ls;
                }
                for (int i = range2.StartParagraphIndex; i <= range2.EndParagraphIndex; i++)
                {
                    ls.AddRange(_paragraphItems[i].GetFontIndexs(range));
                }
                return ls;
            }
        }
        /// <summary>
        /// Single-paragraph ranges return the paragraph's own distinct list without the sort and
        /// repeat-removal step below. Ranges over several paragraphs are merged, sorted ascending
        /// and stripped of repeats.
        /// </summary>
        private List<int> GetFontIndexsDistinct(UpdateRange range)
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange range2 = range.Sorted();
                if (range2.StartParagraphIndex == range2.EndParagraphIndex)
                {
                    ls = _paragraphItems[range2.EndParagraphIndex].GetFontIndexsDistinct(range2);
                    return ls;
                }
                for (int i = range2.StartParagraphIndex; i <= range2.EndParagraphIndex; i++)
                {
                    ls.AddRange(_paragraphItems[i].GetFontIndexsDistinct(range));
                }
                ls.Sort();
                int j = 0;
                while (j < ls.Count - 1)
                {
                    if (ls[j] == ls[j + 1])
                    {
                        ls.RemoveAt(j + 1);
                    }
                    else
                    {
                        j++;
                    }

                }
                return ls;
            }
        }

        /// <summary>
        /// An empty selection gives an empty list. Otherwise it returns one copy of each distinct
        /// font used in the selection, fetched through GetFont, so an index outside the table
        /// yields font 0.
        /// </summary>
        public List<TFont> GetFontsInSelection()
        {
            lock (this)
            {
                List<TFont> ls = new List<TFont>();
                if (!_urSelectedRange.IsEmpty())
                {
                    List<int> lsFontIndex = GetFontIndexsDistinct(_urSelectedRange);
                    foreach (int nFontIndex in lsFontIndex)
                    {
                        ls.Add(GetFont(nFontIndex));
                    }
                }
                return ls;
            }
        }
        internal int GetFontCnt()
        {
            return _fontSet.Count;
        }

        /// <summary>
        /// An out-of-range index is written to the console and replaced by 0, and a null slot falls
        /// back to entry 0. Either way a Copy() is returned, and _fontSet must contain at least one
        /// entry.
        /// </summary>
        public TFont GetFont(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _fontSet.Count)
            {
                Console.WriteLine("序号错误!");
                nIndex = 0;
            }
            TFont fontRet = null;
            if (_fontSet[nIndex] == null)
            {
                fontRet = _fontSet[0].Copy();
            }
            else
            {
                fontRet = _fontSet[nIndex].Copy();
            }
            return fontRet;
        }

        /// <summary>
        /// Builds up the region to repaint: Rectangle.Empty means nothing is pending, and each
        /// further call grows the union. For example, (0,0,10,10) joined with (20,5,10,10) gives
        /// (0,0,30,15).
        /// </summary>
        internal void SetClipRect(Rectangle rt)
        {
            if (_rtClip == Rectangle.Empty)
            {
                _rtClip = rt;

            }
            else
            {
                _rtClip = Rectangle.Union(_rtClip, rt);
            }
        }

        /// <summary>
        /// 函数名称：GetParagraphIndex
        /// 函数功能：返回当前段落</summary>
        /// <param name="paragraph">段落</param>
        /// <returns>int</returns>
        internal int GetParagraphIndex(ParagraphItem paragraph)
        {
            return _paragraphItems.IndexOf(paragraph);
        }

        /// <summary>
        /// pt and size arrive in unzoomed text coordinates and are scaled and rounded before they
        /// reach the caret manager, which is then shown if it was hidden.
        /// </summary>
        internal void SetCaret(Point pt, Size size)
        {
            if (VerticalText && VerticalType == VerticalTextType.HTOVRotate)
            {
                // For rotated vertical text in an italic font, the caret moves up by width times
                // tan 21 degrees, rounded. A width of 10 gives 3.84 + 0.5, truncated to 4.
                if (_tfCurrentFont.Italic)
                {
                    float angle = 21 / 180F * (float)Math.PI;
                    int offset = (int)(size.Width * Math.Sin(angle) / Math.Cos(angle) + 0.5);
                    pt.Y -= offset;
                }
            }
            if (_fZoom != 1)
            {
                // Adding 0.5 before truncating rounds to the nearest pixel for positive values: at
                // zoom 1.5, an X of 11 becomes 16.5 + 0.5 = 17.
                pt.X = (int)(pt.X * _fZoom + 0.5f);
                pt.Y = (int)(pt.Y * _fZoom + 0.5f);
                size.Width = (int)(size.Width * _fZoom + 0.5f);
                size.Height = (int)(size.Height * _fZoom + 0.5f);
            }

            _cmCaret.Italic = _tfCurrentFont.Italic;
            _cmCaret.SetCaret(pt, size);
            if (!_cmCaret.Visible)
            {
                _cmCaret.ShowCaret();
            }
        }
        /// <summary>
        /// 函数名称：ScrollCaretIntoView
        /// 函数功能：使光标进入视图
        /// 参数：无
        /// 返回类型：无返回值</summary>
        /// <returns>void</returns>
        private void ScrollCaretIntoView()
        {
            if (!_cmCaret.Visible)
                return;

            Point point = PtToClient(_cmCaret.Position);

            Panel e = _pnlParent.Parent as Panel;
            if (e == null)
                e = _pnlParent;

            if (e != null)
            {
                Rectangle rect;
                Point point2;
                // The caret position is relative to _pnlParent, so it is shifted by that panel's
                // location inside the scrolling container before conversion to screen coordinates.
                point.Offset(_pnlParent.Left, _pnlParent.Top);
                rect = e.RectangleToScreen(e.ClientRectangle);
                point2 = e.PointToScreen(new Point(point.X, point.Y));
                point = e.AutoScrollPosition;
                if ((point2.X > rect.Right) || (point2.Y > rect.Bottom))
                {
                    // When the caret lies past the right or bottom edge, the overshoot plus 30 is
                    // scrolled, with each axis clamped at zero. If the caret is 10 px past the
                    // right edge and the scroll position is (-100,0), the position becomes
                    // (-140,0) and is set as (140,0).
                    point2.Offset(30, 30);
                    int nX = point2.X - rect.Right;
                    int nY = point2.Y - rect.Bottom;
                    // Scrolling only happens while the content still extends beyond the visible
                    // width or height in the direction of travel.
                    if (e.AutoScrollPosition.X - rect.Width > -e.AutoScrollMinSize.Width || e.AutoScrollPosition.Y - rect.Height > -e.AutoScrollMinSize.Height)
                    {
                        point.Offset(-Math.Max(0, nX), -Math.Max(0, nY));
                        e.AutoScrollPosition = new Point(-point.X, -point.Y);
                    }
                }
                else if ((point2.X < rect.Left) || (point2.Y < rect.Top))
                {
                    point2.Offset(-30, -30);
                    int nX = rect.Left - point2.X;
                    int nY = rect.Top - point2.Y;
                    // Scrolling back toward the origin only happens when the view is already
                    // scrolled away from it on some axis.
                    if (e.AutoScrollPosition.X < 0 || e.AutoScrollPosition.Y < 0)
                    {
                        point.Offset(Math.Max(0, nX), Math.Max(0, nY));
                        e.AutoScrollPosition = new Point(-point.X, -point.Y);
                    }
                }
            }
        }

        internal void ShowCaret()
        {
            _cmCaret.ShowCaret();
        }

        /// <summary>
        /// Keeps a copy of the indexed font as the current font, so an invalid index falls back to
        /// font 0. The listener receives a separate Copy(), not _tfCurrentFont itself.
        /// </summary>
        internal void SetCurrentFont(int nFontIndex)
        {
            _tfCurrentFont = GetFont(nFontIndex);
            if (_fontCallBack != null)
            {
                TFont tf = _tfCurrentFont.Copy();
                _fontCallBack(tf);
            }
        }
        #endregion

        #region Private Interface
        /// <summary>
        /// Positions the caret through the CharIndex overload of SetCaret, then forces it visible
        /// even if SetCaret left it hidden.
        /// </summary>
        private void ShowCaret(CharIndex index)
        {
            SetCaret(index);
            _cmCaret.ShowCaret();
        }
        private bool IsEndOfRow(CharIndex ci)
        {
            return _paragraphItems[ci.ParagraphIndex].IsEndOfRow(ci);
        }
        private bool IsEndOfParagraph(CharIndex index)
        {
            return _paragraphItems[index.ParagraphIndex].IsEndOfParagraph(index);
        }
        /// <summary>
        /// Only the paragraph-relative position is checked, so the result is the same for every
        /// paragraph index.
        /// </summary>
        private bool IsStartOfParagraph(CharIndex index)
        {
            if (index.RowIndex == 0 && index.SubIndex == -1)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Static Function
        /// <summary>
        /// A '\r' character marks a row break, and a null item counts as no mark.
        /// </summary>
        private static bool IsRowMark(CharItem item)
        {
            if (item != null)
            {
                if (item.Data == '\r')
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// A '\n' character marks a paragraph break, and a null item counts as no mark.
        /// </summary>
        private static bool IsParagraphMark(CharItem item)
        {
            if (item != null)
            {
                if (item.Data == '\n')
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public static bool IsKeyDown(Keys key)
        {
            // Shift, Ctrl and Alt are read from WinForms, which knows them on every platform;
            // for other keys the high bit (32768) of GetKeyState is set while the key is down.
            switch (key)
            {
                case Keys.ShiftKey:
                    return (Control.ModifierKeys & Keys.Shift) != 0;
                case Keys.ControlKey:
                    return (Control.ModifierKeys & Keys.Control) != 0;
                case Keys.Menu:
                    return (Control.ModifierKeys & Keys.Alt) != 0;
            }
            return (WndAPI.GetKeyState((int)key) & 32768) != 0;
        }
        /// <summary>
        /// Unlike the Keys overload, this overload has no special case for modifier keys and always
        /// reads GetKeyState.
        /// </summary>
        public static bool IsKeyDown(int key)
        {
            return (WndAPI.GetKeyState(key) & 32768) != 0;
        }
        /// <summary>
        /// Returns true as soon as any font in the list has Vertical set. A null or empty list
        /// gives false.
        /// </summary>
        private bool CheckVer(List<TFont> ls)
        {

            if (ls != null && ls.Count > 0)
            {
                for (int j = 0; j < ls.Count; j++)
                {
                    if (ls[j].Vertical == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
