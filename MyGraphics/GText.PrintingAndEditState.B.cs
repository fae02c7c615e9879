/*
 * Prepares the text for printing, enters and leaves edit mode, and manages the caret, the shared
 * font table and the selection queries built on it. Paragraph items store indices into `_fontSet`.
 * `AddFont` and `GetFontIndex` map a `TFont` to such an index, and `GetFont` maps an index back to
 * a copy. The `BeginEdit` overloads set `_bFocused` and `_ciCurrent` and show the caret. `EndEdit`
 * reverses that and pushes neutral values to the font, selection and undo/redo callbacks.
 * `SetCaret` turns layout coordinates into caret coordinates by applying italic slant and zoom,
 * and `ScrollCaretIntoView` scrolls the hosting panel to the caret.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Printing;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        /// <summary>
        /// Shading is drawn on the plain `Graphics`, then each paragraph prints through a `GDIDraw`
        /// set to anisotropic mapping. The window extent is `szWindow` and the viewport extent is
        /// `szWindow` scaled by `Page_Scale`, so text is scaled by that factor and shifted by
        /// `ptOffset`.
        /// </summary>
        public void OnPreparePrinting(Graphics g, Size szWindow, Point ptOffset, PrintSetup.PTDatas ptsetup)
        {
            // Takes the same lock as the font queries below, so paragraphs are not read by both at
            // once.
            lock (this)
            {
                foreach (ParagraphItem paragraph in _paragraphItems)
                {
                    // Shading is drawn before the GDI mapping is set up, so it is not affected by
                    // `Page_Scale` or `ptOffset`.
                    paragraph.DrawShading(g);
                }
                // The saved state is restored after the `GDIDraw` block, undoing any change it
                // made to the `Graphics`.
                GraphicsState state = g.Save();
                using (GDIDraw draw = new GDIDraw(g, _tfCurrentFont.BaseFont, Rectangle.Empty))
                {
                    draw.UpdatingMode = UpdatingMode.Normal;
                    draw.SetMapMode(WndAPI.MappingModes.MM_ANISOTROPIC);
                    draw.SetWindowExtEx(szWindow);
                    // Rounded to the nearest pixel: a width of 800 at scale 1.25 gives 1000.5,
                    // which truncates to 1000.
                    draw.SetViewportExtEx(new Size((int)(szWindow.Width * ptsetup.Page_Scale + 0.5f), (int)(szWindow.Height * ptsetup.Page_Scale + 0.5f)));
                    // `pt` keeps the previous window origin so it can be put back after printing.
                    Point pt = draw.SetWindowOrgEx(ptOffset);
                    foreach (ParagraphItem paragraph in _paragraphItems)
                    {
                        paragraph.OnPreparePrinting(draw);
                    }
                    // Origin and viewport extent are reset before the `GDIDraw` is disposed, so
                    // the device context leaves this block unscaled.
                    draw.SetWindowOrgEx(pt);
                    draw.SetViewportExtEx(szWindow);
                }
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draws an 8-unit hatched frame around the text bound, then the four corner handles. For a
        /// bound at (10,10) sized 100x50, the outer rectangle is (2,2) sized 116x66, and only the
        /// ring between the two is filled.
        /// </summary>
        private void ShowBorder(Graphics graphics)
        {
            Rectangle border = GetExtentBound();
            Rectangle detected = border;
            detected.Inflate(8, 8);
            Region hatch = new Region(detected);
            hatch.Exclude(border);
            Brush hbr = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.Black, Color.Transparent);
            graphics.FillRegion(hbr, hatch);

            ShowSelectedPoint(graphics);

        }

        /// <summary>
        /// Draws four white circles with black outlines, each centred 4 units diagonally outside a
        /// corner of the extent bound. The circle size and the offset are both derived from
        /// `lineWidth`.
        /// </summary>
        private void ShowSelectedPoint(Graphics g)
        {
           RectangleF border =  (RectangleF)GetExtentBound();
            SizeF size = border.Size;
            PointF pt = border.Location;
            float lineWidth = 1.0f;
            RectangleF pointR = RectangleF.Empty;
            Pen pen = new Pen(Brushes.Black, lineWidth);

            //left-top point
            pt = border.Location;
            pt.X -= lineWidth * 4;
            pt.Y -= lineWidth * 4;
            // A zero-size rectangle at the centre, inflated by 3 on each side, becomes a 6x6 box
            // centred on `pt`. The left-top corner at (10,10) gives centre (6,6) and box
            // (3,3,6,6).
            pointR = new RectangleF(pt, new SizeF(0, 0));
            pointR.Inflate(lineWidth * 3, lineWidth * 3);
            g.FillEllipse(Brushes.White, pointR);
            g.DrawEllipse(pen, pointR);

            //right-top point
            pt = border.Location;
            pt.X += size.Width + lineWidth * 4;
            pt.Y -= lineWidth * 4;
            pointR = new RectangleF(pt, new SizeF(0, 0));
            pointR.Inflate(lineWidth * 3, lineWidth * 3);
            g.FillEllipse(Brushes.White, pointR);
            g.DrawEllipse(pen, pointR);

            //left-bottom point
            pt = border.Location;
            pt.X -= lineWidth * 4;
            pt.Y += size.Height + lineWidth * 4;
            pointR = new RectangleF(pt, new SizeF(0, 0));
            pointR.Inflate(lineWidth * 3, lineWidth * 3);
            g.FillEllipse(Brushes.White, pointR);
            g.DrawEllipse(pen, pointR);

            //rigth-bottom point
            pt = border.Location;
            pt.X += size.Width + lineWidth * 4;
            pt.Y += size.Height + lineWidth * 4;
            pointR = new RectangleF(pt, new SizeF(0, 0));
            pointR.Inflate(lineWidth * 3, lineWidth * 3);
            g.FillEllipse(Brushes.White, pointR);
            g.DrawEllipse(pen, pointR);
            
        }

        /// <summary>
        /// Returns the index of an equal font if one exists. Otherwise it appends a copy, so later
        /// changes to the caller's `tf` do not alter the table, and returns the new last index.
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
        /// Does nothing if editing has already begun. Places the caret after the last character and
        /// reports the undo/redo stack sizes to the listener.
        /// </summary>
        public void BeginEdit()
        {
            if (_bFocused)
            {
                return;
            }
            _bFocused = true;

            _ciCurrent = GetLastCharIndex();
            // The 1x1 size is set before `ShowCaret(CharIndex)` positions the caret.
            _cmCaret.CaretSize = new Size(1, 1);
            ShowCaret(_ciCurrent);
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }

        }

        /// <summary>
        /// Same as the parameterless overload, but the caret goes to the character found at `pt` by
        /// `PointToIndex`.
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
        /// Places the caret at the last character of the given row and, unlike the other overloads,
        /// resets `_tjCurrentJob` to `None`.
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
            // `SubIndex` -1 means before the first character, so length minus 1 is the last
            // character. A row of length 5 gives 4, and an empty row gives -1.
            _ciCurrent.SubIndex = _paragraphItems[nParagraphIndex].GetRowLength(nRowIndex) - 1;
            _cmCaret.CaretSize = new Size(1, 1);
            ShowCaret(_ciCurrent);

            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
            }

        }

        /// <summary>
        /// Re-places the caret while editing. With no selection, the caret is set at `_ciCurrent`.
        /// With a selection, the caret is hidden and the selection is kept, unless one of the
        /// fallback branches collapses it.
        /// </summary>
        public void ReFocus()
        {
            if (!_bFocused)
            {
                return;
            }

            if (_urSelectedRange.IsEmpty())
            {
                _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
            }
            else
            {
                UpdateRange ur = _urSelectedRange.Sorted();
                try
                {
                    HideCaret();
                    if (ur.StartParagraphIndex < _paragraphItems.Count &&
                        ur.EndParagraphIndex < _paragraphItems.Count)
                    {
                        // Compares the selection start against the end of row 0 of the start
                        // paragraph. If row 0 has length 6 (last sub index 5) and `StartSubIndex`
                        // is 5, then 5 > 5 is false, so the selection collapses to the caret at
                        // sub index 5.
                        if (!(_paragraphItems[ur.StartParagraphIndex].GetRowLength(0) - 1 > ur.StartSubIndex))
                        {
                            _urSelectedRange.Clear();
                            _ciCurrent = ur.StartIndex;
                            _ciCurrent.SubIndex = _paragraphItems[ur.StartParagraphIndex].GetRowLength(0) - 1;
                            _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
                        }
                    }
                    else
                    {
                        // The sorted range refers to a paragraph beyond the list, so the caret
                        // moves to the end of row 0 of the last paragraph.
                        _urSelectedRange.Clear();
                        _ciCurrent.ParagraphIndex = _paragraphItems.Count - 1;
                        _ciCurrent.SubIndex = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0) - 1;
                        _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
                    }
                }
                catch
                {
                    // Any exception puts the caret before the first character of paragraph 0.
                    _urSelectedRange.Clear();
                    _ciCurrent.ParagraphIndex = 0;
                    _ciCurrent.RowIndex = 0;
                    _ciCurrent.SubIndex = -1;
                    _paragraphItems[_ciCurrent.ParagraphIndex].SetCaret(_ciCurrent);
                }
            }
        }

        /// <summary>
        /// Leaves edit mode and tells the listeners there is nothing to edit: a fixed default
        /// `TFont`, an empty font list and zero undo/redo counts.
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

            if (_fontCallBack != null)
            {
                _fontCallBack(new TFont("黑体", 10.5f));
            }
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
        /// Unlike `AddFont`, this lookup never adds; it returns -1 when no equal font is stored.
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
        /// A paragraph index outside the list falls back to asking paragraph 0 with the same
        /// `CharIndex`.
        /// </summary>
        private int GetFontIndex(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return _paragraphItems[0].GetFontIndex(index);
            }
            return _paragraphItems[index.ParagraphIndex].GetFontIndex(index);
        }

        /// <summary>
        /// Collects font indices from the first character to the last, across every paragraph.
        /// </summary>
        private List<int> GetFontIndexsDistinct()
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange ur = new UpdateRange(new CharIndex(0, 0, -1), GetLastCharIndex());
                for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                {
                    ls.AddRange(_paragraphItems[i].GetFontIndexsDistinct(ur));
                }
                // Sorting puts duplicates next to each other. The loop advances `i` only when no
                // element was removed, so runs longer than two also collapse: [3,1,3,2,1] sorts to
                // [1,1,2,3,3] and reduces to [1,2,3].
                ls.Sort();
                for (int i = 0; i < ls.Count - 1; )
                {
                    if (ls[i] == ls[i + 1])
                    {
                        ls.RemoveAt(i + 1);
                    }
                    else i++;
                }
                return ls;
            }
        }

        /// <summary>
        /// Sorting the range first lets a selection made backwards give the same result. For one
        /// paragraph, `ls` is replaced by the list that paragraph returns; otherwise the lists are
        /// concatenated in paragraph order, duplicates kept.
        /// </summary>
        private List<int> GetFontIndexs(UpdateRange range)
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange ur = range.Sorted();
                if (ur.StartParagraphIndex == ur.EndParagraphIndex)
                {
                    ls = _paragraphItems[ur.EndParagraphIndex].GetFontIndexs(ur);
                }
                else
                {
                    for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                    {
                        ls.AddRange(_paragraphItems[i].GetFontIndexs(ur));
                    }
                }
                return ls;
            }
        }

        /// <summary>
        /// When the range is in one paragraph, the result is whatever that paragraph returns, with
        /// no sort or dedup here. Across paragraphs, the lists are merged, sorted and deduplicated
        /// as in the parameterless overload.
        /// </summary>
        private List<int> GetFontIndexsDistinct(UpdateRange range)
        {
            lock (this)
            {
                List<int> ls = new List<int>();
                UpdateRange ur = range.Sorted();
                if (ur.StartParagraphIndex == ur.EndParagraphIndex)
                {
                    ls = _paragraphItems[ur.EndParagraphIndex].GetFontIndexsDistinct(ur);
                }
                else
                {
                    for (int i = ur.StartParagraphIndex; i <= ur.EndParagraphIndex; i++)
                    {
                        ls.AddRange(_paragraphItems[i].GetFontIndexsDistinct(ur));
                    }
                    ls.Sort();
                    for (int i = 0; i < ls.Count - 1; )
                    {
                        if (ls[i] == ls[i + 1])
                        {
                            ls.RemoveAt(i + 1);
                        }
                        else i++;
                    }
                }

                return ls;
            }
        }

        /// <summary>
        /// Returns an empty list when nothing is selected. Otherwise it returns one copied `TFont`
        /// per distinct index in the selection, in ascending index order.
        /// </summary>
        public List<TFont> GetFontsInSelection()
        {
            lock (this)
            {
                List<TFont> ls = new List<TFont>();
                if (!_urSelectedRange.IsEmpty())
                {
                    List<int> lsIndex = GetFontIndexsDistinct(_urSelectedRange);
                    foreach (int nFontIndex in lsIndex)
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
        /// An out-of-range index writes a console message and uses index 0, and a null slot is
        /// replaced by slot 0. This needs `_fontSet` to hold at least one entry. The result is
        /// always a copy, so callers can change it freely.
        /// </summary>
        public TFont GetFont(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _fontSet.Count)
            {
                Console.WriteLine("序号错误!");
                nIndex = 0;
            }
            TFont tf = null;
            if (_fontSet[nIndex] == null)
            {
                tf = _fontSet[0].Copy();
            }
            else
            {
                tf = _fontSet[nIndex].Copy();
            }
            return tf;
        }

        /// <summary>
        /// Grows the clip area to cover every rectangle passed in. (0,0,10,10) followed by
        /// (20,0,5,5) gives (0,0,25,10); `Rectangle.Empty` marks that nothing has been collected
        /// yet.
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
        /// Returns -1 when the paragraph is not in `_paragraphItems`.
        /// </summary>
        internal int GetParagraphIndex(ParagraphItem paragraph)
        {
            return _paragraphItems.IndexOf(paragraph);
        }

        /// <summary>
        /// `pt` and `size` are in unzoomed layout units; zoom is applied here before they reach the
        /// caret.
        /// </summary>
        internal void SetCaret(Point pt, Size size)
        {
            if (VerticalText && VerticalType == VerticalTextType.Gen && _tfCurrentFont.Italic)

            {
                // For italic text in the vertical `Gen` layout, the caret is raised by width × tan
                // 21°. A width of 10 gives 3.84, which rounds to 4.
                float fAngle = (float)Math.PI * 21 / 180;
                int nOffset = (int)(size.Width * Math.Sin(fAngle) / Math.Cos(fAngle) + 0.5);
                pt.Y -= nOffset;
            }
            if (_fZoom != 1f)
            {
                // Each value is scaled and rounded to the nearest integer: with zoom 1.5, x = 7
                // becomes 10.5 + 0.5 = 11.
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
        /// Scrolls the outer panel (the parent's parent, if it is a `Panel`, otherwise
        /// `_pnlParent`) so the caret is visible, with a 30-pixel margin. Nothing happens while the
        /// caret is hidden.
        /// </summary>
        private void ScrollCaretIntoView()
        {
            if (!_cmCaret.Visible)
            {
                return;
            }
            Point pt = PtToClient(_cmCaret.Position);
            Panel pnl = _pnlParent.Parent as Panel;
            if (pnl == null)
            {
                pnl = _pnlParent;
            }
            if (pnl != null)
            {
                // The caret point is in `_pnlParent` coordinates; adding its location converts it
                // to the outer panel's client coordinates.
                pt.Offset(_pnlParent.Left, _pnlParent.Top);
                Rectangle rectWorkingArea = pnl.RectangleToScreen(pnl.ClientRectangle);
                Point pTest = pnl.PointToScreen(new Point(pt.X, pt.Y));
                // `pt` is reused to hold the current scroll position, whose coordinates are zero
                // or negative once scrolled.
                pt = pnl.AutoScrollPosition;
                if (pTest.X > rectWorkingArea.Right ||
                    pTest.Y > rectWorkingArea.Bottom)
                {
                    pTest.Offset(30, 30);
                    // `Math.Max(0, …)` below keeps an axis that did not overflow from scrolling
                    // backwards. If the caret is 20 past the right edge, the margin makes `x` 50;
                    // a scroll X of -100 becomes -150, and 150 is assigned.
                    int x = pTest.X - rectWorkingArea.Right;
                    int y = pTest.Y - rectWorkingArea.Bottom;
                    if (pnl.AutoScrollPosition.X - rectWorkingArea.Width > -pnl.AutoScrollMinSize.Width ||
                        pnl.AutoScrollPosition.Y - rectWorkingArea.Height > -pnl.AutoScrollMinSize.Height)
                    {
                        pt.Offset(-Math.Max(0, x), -Math.Max(0, y));
                        pnl.AutoScrollPosition = new Point(-pt.X, -pt.Y);
                    }

                }
                else if (pTest.X < rectWorkingArea.Left ||
                          pTest.Y < rectWorkingArea.Top)
                {
                    pTest.Offset(-30, -30);
                    int x = rectWorkingArea.Left - pTest.X;
                    int y = rectWorkingArea.Top - pTest.Y;
                    // Scrolling back toward the top-left is only attempted when the panel is
                    // already scrolled on some axis.
                    if (pnl.AutoScrollPosition.X < 0 ||
                        pnl.AutoScrollPosition.Y < 0)
                    {
                        pt.Offset(Math.Max(0, x), Math.Max(0, y));
                        pnl.AutoScrollPosition = new Point(-pt.X, -pt.Y);
                    }
                }

            }
        }

        internal void ShowCaret()
        {
            _cmCaret.ShowCaret();
        }

        /// <summary>
        /// Stores a copy from `GetFont`, and the callback receives a further copy, so the listener
        /// cannot change `_tfCurrentFont`.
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
        /// Row 0 with `SubIndex` -1 is the position before the first character of a paragraph.
        /// </summary>
        private bool IsStartOfParagraph(CharIndex index)
        {
            if (index.RowIndex == 0 && index.SubIndex == -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A `'\r'` character marks a row break and `'\n'` a paragraph break; a null item is
        /// neither.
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
            // The high bit (32768, that is 0x8000) of the `GetKeyState` result is set while the
            // key is held down.
            return ((WndAPI.GetKeyState((int)key) & 32768) != 0);
        }

        public static bool IsKeyDown(int key)
        {
            return ((WndAPI.GetKeyState(key) & 32768) != 0);
        }

        /// <summary>
        /// Returns true if any font in the list is vertical; a null or empty list gives false.
        /// </summary>
        private bool CheckVer(List<TFont> ls)
        {
            if (ls != null)
            {
                if (ls.Count > 0)
                {
                    for (int i = 0; i < ls.Count; i++)
                    {
                        if (ls[i].Vertical) return true;

                    }
                }
            }
            return false;
        }

    }
}
