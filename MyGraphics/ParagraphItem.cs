/*
 * Holds one paragraph of editable text as an ordered list of RowItem rows laid out one after
 * another from the paragraph's top-left point. Size members are built from the rows, and position
 * changes are pushed down to them. The stacking direction comes from the parent's VerticalText and
 * VerticalType: rows go downward for horizontal text and the Escapement0/Escapement900 types,
 * leftward for the Escapement2700 types, and rightward otherwise. Single-character calls pick a
 * row by CharIndex.RowIndex and forward to it. Range calls first turn an UpdateRange into a row
 * span with GetRowsInRange, call each row in it, and usually end with RealignRows. Fonts, caret,
 * clipping, paragraph index and height-change reporting all go through the owning GText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using SP_Editor;
using SPDATA;
using Microsoft.Win32;
using HatchStyles = MyGraphics.WndAPI.HatchStyles;

namespace MyGraphics
{
    /// <summary>
    /// Serializable, so the rows, the top-left point and the parent reference are written out with
    /// the paragraph; only _bHeightChanged is left out.
    /// </summary>
    [Serializable]
    public class ParagraphItem
    {
        /// <summary>
        /// The owning text object; fonts, caret, paragraph index, orientation and page settings are
        /// all read through it, so it must be set before any layout member runs. Both constructors
        /// assign it.
        /// </summary>
        public GText _gtParent;

        /// <summary>
        /// Marked NonSerialized, so it is false after deserialization. RowHeightChanged and
        /// DeleteRange set it once a height change has been reported to the parent, and
        /// DrawParagraph clears it; while it is set, DeleteRange makes no report of its own.
        /// </summary>
        [NonSerialized]
        private bool _bHeightChanged; // 是否改变高度

        #region Fields
        /// <summary>
        /// Returns the same list object that _rowItems holds, not a copy, so anything added or
        /// removed through it changes this paragraph directly.
        /// </summary>
        public List<RowItem> rowItems
        {
            get
            {
                return _rowItems;
            }
        }

        /// <summary>
        /// Setting a different point first restacks every row from the new point through
        /// LocationChanged and then stores it; setting the current point does nothing.
        /// </summary>
        public Point Location
        {
            get
            {
                return _ptTopLeft;
            }
            set
            {
                if (_ptTopLeft == value)
                {
                    return;
                }
                // LocationChanged works only from the point it is given and never reads
                // _ptTopLeft, so calling it before the field is assigned still lays the rows out
                // from the new value.
                LocationChanged(value);
                _ptTopLeft = value;
            }
        }

        /// <summary>
        /// Moves the paragraph only horizontally: rows are restacked from (value, current Y), then
        /// X is stored.
        /// </summary>
        public int X
        {
            get
            {
                return _ptTopLeft.X;
            }
            set
            {
                if (_ptTopLeft.X == value)
                {
                    return;
                }
                LocationChanged(new Point(value, _ptTopLeft.Y));
                _ptTopLeft.X = value;
            }
        }

        /// <summary>
        /// Moves the paragraph only vertically: rows are restacked from (current X, value), then Y
        /// is stored.
        /// </summary>
        public int Y
        {
            get
            {
                return _ptTopLeft.Y;
            }
            set
            {
                if (_ptTopLeft.Y == value)
                {
                    return;
                }
                LocationChanged(new Point(_ptTopLeft.X, value));
                _ptTopLeft.Y = value;
            }
        }

        /// <summary>
        /// Sum of all row heights whatever the orientation; in vertical modes this is the extent
        /// along the stacking axis. For rows of 20, 24 and 20 it gives 64. PointToRowIndex,
        /// AddRowItem and InsertRowItem use it to find the paragraph's far edge.
        /// </summary>
        public int Height
        {
            get
            {
                lock (this)
                {
                    int nHeight = 0;
                    foreach (RowItem row in _rowItems)
                    {
                        nHeight += row.Height;
                    }
                    return nHeight;
                }
            }
        }
        /// <summary>
        /// Returns the ABC metrics of the row with the largest ExtentWidth. Because the comparison
        /// is strict, a tie keeps the first such row, and if every row has an ExtentWidth of zero
        /// or less the default ABC value is returned.
        /// </summary>
        public TextAPI.ABC ABCWidth
        {
            get
            {
                lock (this)
                {
                    TextAPI.ABC abcTemp = new TextAPI.ABC();
                    int cnt = 0;
                    foreach (RowItem row in _rowItems)
                    {
                        if (row.ExtentWidth > cnt)
                        {
                            cnt = row.ExtentWidth;
                            abcTemp = row.ABCWidth;
                        }
                    }
                    return abcTemp;
                }
            }
        }
        /// <summary>
        /// The widest row's Width, not a sum, because rows stack across the other axis.
        /// </summary>
        public int Width
        {
            get
            {
                lock (this)
                {
                    int cx = 0;
                    foreach (RowItem row in _rowItems)
                    {
                        cx = Math.Max(cx, row.Width);
                    }
                    return cx;
                }
            }
        }

        /// <summary>
        /// Same maximum as Width but taken over each row's ExtentWidth.
        /// </summary>
        public int ExtentWidth
        {
            get
            {
                lock (this)
                {
                    int cx = 0;
                    foreach (RowItem row in _rowItems)
                    {
                        cx = Math.Max(cx, row.ExtentWidth);
                    }
                    return cx;
                }
            }
        }

        /// <summary>
        /// Width and height in one pass under one lock: rows of 100x20 and 80x24 give 100x44.
        /// </summary>
        public Size Size
        {
            get
            {
                lock (this)
                {
                    Size size = new Size();
                    foreach (RowItem row in _rowItems)
                    {
                        size.Width = Math.Max(size.Width, row.Width);
                        size.Height += row.Height;
                    }

                    return size;
                }
            }
        }

        public int RowCount
        {
            get
            {
                return _rowItems.Count;
            }
        }

        /// <summary>
        /// Total characters across all rows; unlike ToString and ToCharItemArray, no separator is
        /// counted between rows. Not taken under the lock.
        /// </summary>
        public int Length
        {
            get
            {
                int nLength = 0;
                foreach (RowItem row in _rowItems)
                {
                    nLength += row.Length;
                }
                return nLength;
            }
        }

        /// <summary>
        /// This and the following read-through properties expose the parent's orientation and page
        /// settings without caching them, so a change on the parent is seen at once by every layout
        /// method here.
        /// </summary>
        public bool VerticalText
        {
            get
            {
                return _gtParent.VerticalText;
            }
        }

        public VerticalTextType VerticalType
        {
            get
            {
                return _gtParent.VerticalType;
            }
        }

        public SizeF PageValidSize
        {
            get
            {
                return _gtParent.PageValidSize;
            }
        }

        public PointF PageOffset
        {
            get
            {
                return _gtParent.PageOffset;
            }
        }

        public SizeF PageMargin
        {
            get
            {
                return _gtParent.PageMargin;
            }
        }
        public GText ParentText
        {
            get
            {
                return _gtParent;
            }
        }
        public LanguageDef Language
        {
            get
            {
                return _gtParent.Language;
            }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Anchor for all stacking: the first row is placed exactly here and later rows are offset
        /// from it along the axis the orientation selects.
        /// </summary>
        private Point _ptTopLeft = Point.Empty; // 段落的左上角坐标    
        /// <summary>
        /// Both constructors seed this list with one row; Copy clears that seed and Split removes
        /// it before adding the real rows.
        /// </summary>
        public List<RowItem> _rowItems = new List<RowItem>();
        #endregion

        #region Constructor

        /// <summary>
        /// Creates the paragraph with one empty row at pt in the parent's current font, so a new
        /// paragraph starts with exactly one row. GetFontIndex's fallback to row 0 depends on the
        /// list never being empty.
        /// </summary>
        public ParagraphItem(GText gtParent, Point pt)
        {
            _gtParent = gtParent;
            _ptTopLeft = pt;

            RowItem row = new RowItem(this, pt, GetCurrentFont());
            _rowItems.Add(row);
        }

        /// <summary>
        /// Same as the other constructor, but the seed row uses the font passed in rather than the
        /// parent's current font.
        /// </summary>
        public ParagraphItem(GText gtParent, Point pt, TFont font)
        {
            _gtParent = gtParent;
            _ptTopLeft = pt;

            RowItem row = new RowItem(this, pt, font);
            _rowItems.Add(row);
        }

        /// <summary>
        /// Builds a paragraph owned by gtParent at the same top-left point. The constructor's seed
        /// row is cleared, so the copy ends up with one row per source row, each made by
        /// RowItem.Copy with the new paragraph as owner.
        /// </summary>
        public ParagraphItem Copy(GText gtParent)
        {
            lock (this)
            {
                ParagraphItem pi = new ParagraphItem(gtParent, _ptTopLeft);
                pi._rowItems.Clear();

                foreach (RowItem row in _rowItems)
                {
                    pi._rowItems.Add(row.Copy(pi));
                }
                return pi;
            }
        }

        /// <summary>
        /// Returns true exactly when the two arguments hold the same number of rows; no characters,
        /// fonts or positions are compared, and the instance it is called on is not consulted.
        /// </summary>
        public bool MyEquals(ParagraphItem pi, ParagraphItem pi_b)
        {
            if (pi.rowItems.Count != pi_b.rowItems.Count)
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Clears _bHeightChanged before drawing so that the next DeleteRange can again report a
        /// height change, then draws each row in list order.
        /// </summary>
        public void DrawParagraph(GDIDraw gd)
        {
            lock (this)
            {
                _bHeightChanged = false;
                foreach (RowItem row in _rowItems)
                {
                    row.DrawRow(gd);
                }
            }
        }

        /// <summary>
        /// Lets each row get ready for printing with the given drawing context; unlike drawing,
        /// this pass takes no lock.
        /// </summary>
        public void OnPreparePrinting(GDIDraw gd)
        {
            foreach (RowItem row in _rowItems)
            {
                row.OnPreparePrinting(gd);
            }
        }

        /// <summary>
        /// Paints each row's shading onto the Graphics in list order under the paragraph lock.
        /// </summary>
        public void DrawShading(Graphics g)
        {
            lock (this)
            {
                foreach (RowItem row in _rowItems)
                {
                    row.DrawShading(g);
                }
            }
        }

        /// <summary>
        /// Font registration is owned by the parent; the returned index is whatever the parent's
        /// table assigns.
        /// </summary>
        public int AddFont(TFont tf)
        {
            return _gtParent.AddFont(tf);
        }

        /// <summary>
        /// RowIndex must name an existing row; there is no range check, so a bad index makes the
        /// list indexer throw.
        /// </summary>
        public void AddChar(CharItem item, CharIndex index)
        {
            _rowItems[index.RowIndex].AddChar(item, index);
        }

        /// <summary>
        /// Appends a row at the current bottom: Height is read before the add, so the new row's Y
        /// is the paragraph top plus the heights of the rows already present. The position is
        /// always computed downward, whatever the orientation; callers restack with RealignRows
        /// when needed.
        /// </summary>
        public void AddRowItem(RowItem item)
        {
            item.Location = new Point(_ptTopLeft.X, _ptTopLeft.Y + Height);
            item.ParentParagraph = this;
            _rowItems.Add(item);
        }

        public void InsertRowItem(int nIndex, RowItem item)
        {
            // When inserting before any row except the last, the new row takes that row's Y and
            // that row and the rows after it move down by the new row's height. Otherwise it goes after the
            // current bottom. Split calls RealignRows afterwards, and that recomputes every
            // position.
            if (nIndex < _rowItems.Count - 1)
            {
                // Example: rows at Y 0, 20 and 40, each 20 high. Inserting a 24-high row at index
                // 1 gives the new row Y 20, and the old rows 1 and 2 move to 44 and 64.
                item.Location = new Point(_ptTopLeft.X, _rowItems[nIndex].Y);
                int nRowHeight = item.Height;
                for (int i = nIndex; i < _rowItems.Count; i++)
                {
                    _rowItems[i].Y += nRowHeight;
                }
            }
            else
            {
                item.Location = new Point(_ptTopLeft.X, _ptTopLeft.Y + Height);
            }
            item.ParentParagraph = this;
            // The insert comes after the shifting loop, so that loop moved only the rows that were
            // already present.
            _rowItems.Insert(nIndex, item);
        }

        /// <summary>
        /// Removes one row and shrinks the list's capacity. It can leave the paragraph with no
        /// rows, which Split uses to empty a freshly made paragraph.
        /// </summary>
        public void RemoveRowItem(int nIndex)
        {
            _rowItems.RemoveAt(nIndex);
            _rowItems.TrimExcess();
        }

        /// <summary>
        /// Deletes a single character at SubIndex in the chosen row; a row index outside the list
        /// is ignored.
        /// </summary>
        public void DelecteChar(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex > _rowItems.Count - 1)
            {
                return;
            }
            _rowItems[index.RowIndex].DeleteChar(index.SubIndex, 1);
        }

        /// <summary>
        /// Deletes the part of a possibly multi-paragraph range that falls in this paragraph. When
        /// the row span is one row, that row trims itself. Otherwise the case depends on where this
        /// paragraph sits in the sorted range: fully inside it trims the first and last rows and
        /// merges them, at the range start it trims the first row and drops all later rows, and at
        /// the range end it trims the last row and drops all earlier ones. A paragraph strictly
        /// between start and end matches none of these and is only restacked. The height difference
        /// is then reported to the parent.
        /// </summary>
        public void DeleteRange(UpdateRange range)
        {
            lock (this)
            {
                // Height is captured before any change so the delta reported at the end covers
                // every removal made here.
                NumericRange rnInRange = GetRowsInRange(range);
                int nHeightOld = Height;
                if (rnInRange.Maximum == rnInRange.Minimum)
                {
                    _rowItems[rnInRange.Maximum].DeleteRange(range);
                }
                else
                {
                    UpdateRange us = range.Sorted();
                    int nParIndexThis = GetParagraphIndex();
                    if (nParIndexThis == us.StartParagraphIndex && nParIndexThis == us.EndParagraphIndex)
                    {
                        _rowItems[rnInRange.Minimum].DeleteRange(range);
                        _rowItems[rnInRange.Maximum].DeleteRange(range);

                        // 删除中间的行
                        for (int i = rnInRange.Maximum - 1; i > rnInRange.Minimum; i--)
                        {
                            _rowItems.RemoveAt(i);
                        }
                        // Middle rows were removed from the highest index down so the lower
                        // indices stayed valid, and the former last row now sits at Minimum+1.
                        // With Minimum 1 and Maximum 4, rows 3 and 2 go and old row 4 becomes row
                        // 2, which this merges into row 1.
                        UnionRows(rnInRange.Minimum, 2);
                    }
                    else if (nParIndexThis == us.StartParagraphIndex && nParIndexThis < us.EndParagraphIndex)
                    {
                        _rowItems[rnInRange.Minimum].DeleteRange(range);

                        // 删除后面的行
                        for (int i = _rowItems.Count - 1; i > rnInRange.Minimum; i--)
                        {
                            // Removing from the end down to Minimum+1 keeps rows 0 through
                            // Minimum, with the trimmed row last.
                            _rowItems.RemoveAt(i);
                        }
                    }
                    else if (nParIndexThis > us.StartParagraphIndex && nParIndexThis == us.EndParagraphIndex)
                    {
                        _rowItems[rnInRange.Maximum].DeleteRange(range);

                        // 删除前面的行
                        for (int i = rnInRange.Maximum - 1; i >= 0; i--)
                        {
                            // Removing indices Maximum-1 down to 0 leaves the trimmed row at index
                            // 0, followed by any rows that came after it.
                            _rowItems.RemoveAt(i);
                        }
                    }
                    // Removed rows leave gaps in the stacked positions, so every multi-row case
                    // ends with a full restack.
                    RealignRows();
                }
                // The delta is negative when the paragraph shrinks. It is reported against row
                // Minimum with SubIndex -1, and only when nothing has set the flag since the last
                // draw, so a change already reported through RowHeightChanged is not sent again.
                int nheight = Height - nHeightOld;
                if (nheight != 0 && !_bHeightChanged)
                {
                    CharIndex index = new CharIndex(GetParagraphIndex(), rnInRange.Minimum, -1);
                    _gtParent.ParagraphHeightChanged(index, nheight);
                    _bHeightChanged = true;
                }
            }
        }

        /// <summary>
        /// This and the next few getters hand the request straight to the parent text object, which
        /// owns fonts, the current font and the caret index.
        /// </summary>
        public FontCharacter GetFontCharacter()
        {
            return _gtParent.GetFontCharacter();
        }

        public CharIndex GetCurrentCharIndex()
        {
            return _gtParent.GetCurrentCharIndex();
        }

        public TFont GetCurrentFont()
        {
            return _gtParent.CurrentFont;
        }

        public int GetFontIndex(TFont tf)
        {
            return _gtParent.GetFontIndex(tf);
        }

        /// <summary>
        /// Gathers font indexes row by row across the span, keeping order and duplicates. A
        /// single-row span returns the row's own list unchanged.
        /// </summary>
        public List<int> GetFontIndexs(UpdateRange range)
        {
            lock (this)
            {
                List<int> lsI = new List<int>();
                NumericRange rnInRange = GetRowsInRange(range);
                if (rnInRange.Minimum == rnInRange.Maximum)
                {
                    lsI = _rowItems[rnInRange.Minimum].GetFontIndexs(range);
                }
                else
                {
                    for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
                    {
                        lsI.AddRange(_rowItems[i].GetFontIndexs(range));
                    }
                }

                return lsI;
            }
        }

        /// <summary>
        /// Like GetFontIndexs but without duplicates. A span starting below zero gives an empty
        /// list. For several rows, the lists are joined, sorted and cleared of neighbouring
        /// duplicates: [3,1,3,2,1] becomes [1,1,2,3,3] and then [1,2,3]. A single-row result comes
        /// from the row as it is and is not sorted here.
        /// </summary>
        public List<int> GetFontIndexsDistinct(UpdateRange range)
        {
            lock (this)
            {
                List<int> lsI = new List<int>();
                NumericRange rnInRange = GetRowsInRange(range);
                if (rnInRange.Minimum < 0)
                {
                    return lsI;
                }

                if (rnInRange.Minimum == rnInRange.Maximum)
                {
                    lsI = _rowItems[rnInRange.Minimum].GetFontIndexsDistinct(range);
                }
                else
                {
                    for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
                    {
                        lsI.AddRange(_rowItems[i].GetFontIndexsDistinct(range));
                    }
                    lsI.Sort();
                    // i moves forward only when no element was removed, so a run of three or more
                    // equal values collapses to one.
                    for (int i = 0; i < lsI.Count - 1; )
                    {
                        if (lsI[i] == lsI[i + 1])
                        {
                            lsI.RemoveAt(i + 1);
                            continue;
                        }
                        i++;
                    }
                }

                return lsI;
            }
        }

        /// <summary>
        /// A row index outside the list falls back to the first row with the same CharIndex, which
        /// requires the paragraph to hold at least one row.
        /// </summary>
        public int GetFontIndex(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return _rowItems[0].GetFontIndex(index);
            }
            return _rowItems[index.RowIndex].GetFontIndex(index);
        }

        public int GetFontCnt()
        {
            return _gtParent.GetFontCnt();
        }

        public TFont GetFont(int nIndex)
        {
            return _gtParent.GetFont(nIndex);
        }

        public void SetClipRect(Rectangle rt)
        {
            _gtParent.SetClipRect(rt);
        }

        /// <summary>
        /// Returns -1 when the row does not belong to this paragraph, as List.IndexOf does.
        /// </summary>
        public int GetRowIndex(RowItem row)
        {
            return _rowItems.IndexOf(row);
        }

        /// <summary>
        /// The paragraph does not store its own position; the parent looks it up, and the range
        /// methods compare the result with the UpdateRange paragraph indices.
        /// </summary>
        public int GetParagraphIndex()
        {
            return _gtParent.GetParagraphIndex(this);
        }

        public void SetCaret(Point pt, Size size)
        {
            _gtParent.SetCaret(pt, size);
        }

        /// <summary>
        /// Lets the chosen row place the caret for the index; a row index outside the list leaves
        /// the caret untouched.
        /// </summary>
        public void SetCaret(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex > _rowItems.Count - 1)
            {
                return;
            }
            _rowItems[index.RowIndex].SetCaret(index);
        }

        /// <summary>
        /// No range check: RowIndex must name an existing row.
        /// </summary>
        public bool IsEndOfRow(CharIndex ci)
        {
            return _rowItems[ci.RowIndex].IsEndOfRow(ci);
        }

        /// <summary>
        /// True only when the index is on the last row and SubIndex equals that row's Length - 1. A
        /// last row of length 5 needs SubIndex 4, and an empty last row needs SubIndex -1.
        /// </summary>
        public bool IsEndOfParagraph(CharIndex index)
        {
            if (index.RowIndex == _rowItems.Count - 1 &&
                index.SubIndex == _rowItems[_rowItems.Count - 1].Length - 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lets the chosen row set the current font from the character at the index; a row index
        /// outside the list is ignored.
        /// </summary>
        public void SetCurrentFont(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return;
            }
            _rowItems[index.RowIndex].SetCurrentFont(index);
        }

        /// <summary>
        /// Sets the parent's current font by its index in the parent's font table.
        /// </summary>
        public void SetCurrentFont(int nFontIndex)
        {
            _gtParent.SetCurrentFont(nFontIndex);
        }

        /// <summary>
        /// Hit-tests a point against the rows along the stacking axis. It returns -1 for points
        /// outside the paragraph's extent, otherwise the first row whose band contains the point,
        /// starting from a default of 0.
        /// </summary>
        public int PointToRowIndex(Point pt)
        {
            lock (this)
            {
                int nIndex = 0;
                if (!VerticalText)
                {
                    // Horizontal layout: with top 100 and row heights 20 and 30, the paragraph
                    // spans 100 to 150, so y 99 or 151 gives -1.
                    if (pt.Y<_ptTopLeft.Y || pt.Y>_ptTopLeft.Y + Height)
                    {
                        nIndex = -1;
                    }
                    else
                    {
                        int nTop = _ptTopLeft.Y; // 累积值
                        int dh = 0; // 本行高度
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            dh = _rowItems[i].Height;
                            // Both ends of the band are inclusive, so a point on the shared edge
                            // goes to the upper row: y 120 gives row 0 and y 121 gives row 1.
                            if (pt.Y >= nTop && pt.Y <= nTop + dh)
                            {
                                nIndex = i;
                                break;
                            }
                            nTop += dh; // 累积                        
                        }
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // Escapement2700 layouts stack rows leftward from the anchor X, so the
                        // valid span runs from X - Height up to X.
                        if (pt.X > _ptTopLeft.X || pt.X < _ptTopLeft.X - Height)
                        {
                            nIndex = -1;
                        }
                        else
                        {
                            int nLeft = _ptTopLeft.X; // 累积值
                            int dh = 0; // 本行高度
                            for (int i = 0; i < _rowItems.Count; i++)
                            {
                                dh = _rowItems[i].Height;
                                // The band is (nLeft - dh, nLeft]: with X 300 and heights 20 and
                                // 30, x 300 gives row 0 and x 280 gives row 1.
                                if (pt.X <= nLeft && pt.X > nLeft - dh)
                                {
                                    nIndex = i;
                                    break;
                                }
                                nLeft -= dh; // 累积                        
                            }
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // These vertical types stack rows downward, so the test matches the
                        // horizontal case.
                        if (pt.Y<_ptTopLeft.Y || pt.Y>_ptTopLeft.Y + Height)
                        {
                            nIndex = -1;
                        }
                        else
                        {
                            int nTop = _ptTopLeft.Y; // 累积值
                            int dh = 0; // 本行高度
                            for (int i = 0; i < _rowItems.Count; i++)
                            {
                                dh = _rowItems[i].Height;
                                if (pt.Y >= nTop && pt.Y <= nTop + dh)
                                {
                                    nIndex = i;
                                    break;
                                }
                                nTop += dh; // 累积                        
                            }
                        }
                    }
                    else
                    {
                        // The remaining vertical types stack rows rightward from the anchor X.
                        if (pt.X < _ptTopLeft.X || pt.X > _ptTopLeft.X + Height)
                        {
                            nIndex = -1;
                        }
                        else
                        {
                            int nLeft = _ptTopLeft.X; // 累积值
                            int dh = 0; // 本行高度
                            for (int i = 0; i < _rowItems.Count; i++)
                            {
                                dh = _rowItems[i].Height;
                                // Half-open band [nLeft, nLeft + dh): with X 0 and heights 20 and
                                // 30, x 19 gives row 0 and x 20 gives row 1.
                                if (pt.X >= nLeft && pt.X < nLeft + dh)
                                {
                                    nIndex = i;
                                    break;
                                }
                                nLeft += dh; // 累积                        
                            }
                        }
                    }
                }

                return nIndex;
            }
        }

        /// <summary>
        /// Returns -1 for a row outside the list, so a -1 from PointToRowIndex can be passed
        /// straight through and still yields -1.
        /// </summary>
        public int PointToSubIndex(int nRow, Point pt)
        {
            if (nRow < 0 || nRow > _rowItems.Count - 1)
            {
                return -1;
            }

            return _rowItems[nRow].PointToSubIndex(pt);
        }

        /// <summary>
        /// Returns -1 rather than throwing when the row index is outside the list.
        /// </summary>
        public int GetRowLength(int nRow)
        {
            if (nRow < 0 || nRow > _rowItems.Count - 1)
            {
                return -1;
            }

            return _rowItems[nRow].Length;
        }

        /// <summary>
        /// Returns null for a row outside the list; otherwise the row resolves the SubIndex.
        /// </summary>
        public CharItem GetCharItem(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return null;
            }
            return _rowItems[index.RowIndex].GetCharItem(index);
        }

        /// <summary>
        /// SubIndex starts at -2, which marks no match; RowIndex keeps whatever the parameterless
        /// CharIndex gives. Every row is searched without stopping, so a match in a later row
        /// overwrites an earlier one, and the row lookup runs twice for a matching row.
        /// </summary>
        public CharIndex GetCharItemIndex(CharItem item)
        {
            lock (this)
            {
                CharIndex index = new CharIndex();
                index.SubIndex = -2;
                for (int i = 0; i < _rowItems.Count; i++)
                {
                    if (_rowItems[i].GetCharItemIndex(item) != -1)
                    {
                        index.RowIndex = i;
                        index.SubIndex = _rowItems[i].GetCharItemIndex(item);
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// Point.Empty stands for a row index outside the list; otherwise the row computes the
        /// character position.
        /// </summary>
        public Point GetCharPosition(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].GetCharPosition(index);
        }

        /// <summary>
        /// Descent plus external leading of the row, or 0 for a row outside the list;
        /// GetOnlyDescent below leaves out the leading.
        /// </summary>
        public int GetRowDescent(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return 0;
            }
            return _rowItems[index.RowIndex].Descent + _rowItems[index.RowIndex].ExternalLeading;
        }

        public int GetOnlyDescent(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return 0;
            }
            return _rowItems[index.RowIndex].Descent;
        }

        /// <summary>
        /// Returns the row's baseline, not a per-character point, so SubIndex is not used; the
        /// result matches GetRowBaseLine.
        /// </summary>
        public Point GetCharBaseLine(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].BaseLine;
        }

        /// <summary>
        /// Returns the row height, or 0 for a row outside the list.
        /// </summary>
        public int GetRowHeight(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return 0;
            }
            return _rowItems[index.RowIndex].Height;
        }
        public Point GetRowBaseLine(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].BaseLine;
        }
        /// <summary>
        /// Restacks every row from ptNew using the same orientation rules and offsets as
        /// RealignRows. With ptNew (10,50) and horizontal rows 20 and 24 high, rows land at (10,50)
        /// and (10,70).
        /// </summary>
        private void LocationChanged(Point ptNew)
        {
            lock (this)
            {
                if (!VerticalText)
                {
                    for (int i = 0; i < _rowItems.Count; i++)
                    {
                        _rowItems[i].Location = ptNew;
                        ptNew.Y += _rowItems[i].Height;
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = ptNew;
                            ptNew.X -= _rowItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = ptNew;
                            ptNew.Y += _rowItems[i].Height;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = ptNew;
                            ptNew.X += _rowItems[i].Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No range check: RowIndex must name an existing row, which does the paste.
        /// </summary>
        public void Paste(CharIndex index, CharItem[] items, int srcIndex, int nCnt)
        {
            _rowItems[index.RowIndex].Paste(index, items, srcIndex, nCnt);
        }

        /// <summary>
        /// Cuts the paragraph at the index and returns the tail as a new paragraph at the same
        /// top-left point. Rows after the split row move over whole, and the split row keeps
        /// characters up to and including SubIndex while the rest go to a fresh row. With a row of
        /// length 10 and SubIndex 3, 6 characters move and 4 stay; with SubIndex -1 every character
        /// moves and an empty row stays behind. Rows are only removed from the end of this
        /// paragraph, so the rows it keeps stay where they were.
        /// </summary>
        public ParagraphItem Split(CharIndex index)
        {
            lock (this)
            {
                ParagraphItem pi_b = new ParagraphItem(_gtParent, _ptTopLeft);
                // Removes the constructor's seed row so the new paragraph holds only the rows
                // moved in below.
                pi_b.RemoveRowItem(0);
                for (int i = _rowItems.Count - 1; i >= index.RowIndex; i--)
                {
                    if (i == index.RowIndex)
                    {
                        RowItem ri = new RowItem(pi_b, _ptTopLeft, GetCurrentFont());
                        // The tail is read from the row's character array before anything is
                        // deleted, and it is pasted at position -1 of the new, empty row; the
                        // count is row length minus SubIndex minus 1.
                        ri.Paste(-1, _rowItems[index.RowIndex].ToCharItemArray(), index.SubIndex + 1, GetRowLength(index.RowIndex) - index.SubIndex - 1);
                        // The delete has to follow the paste, because the paste reads the same
                        // characters that this removes.
                        _rowItems[i].DeleteChar(index.SubIndex + 1, GetRowLength(index.RowIndex) - index.SubIndex - 1);
                        // Every move inserts at index 0 and rows are visited from last to first,
                        // so the new paragraph ends up with the rows in their original order.
                        pi_b.InsertRowItem(0, ri);

                        continue;
                    }
                    // The same RowItem instance is moved, not copied; InsertRowItem makes pi_b its
                    // parent before it is removed here.
                    pi_b.InsertRowItem(0, _rowItems[i]);
                    _rowItems.RemoveAt(i);
                }
                // InsertRowItem placed rows relative to a paragraph that was still being filled,
                // so positions are recomputed once all rows are in.
                pi_b.RealignRows();

                return pi_b;
            }
        }

        /// <summary>
        /// Builds a one-rectangle Region covering the rows of this paragraph that the range
        /// touches. The row span follows the same paragraph cases as GetRowsInRange. The rectangle
        /// starts at the first row's location with zero size and grows according to orientation.
        /// </summary>
        public Region GetUpdateRangeRgn(UpdateRange range)
        {
            lock (this)
            {
                Region rgn = new Region(Rectangle.Empty);

                RowItem item = null;
                int nParagraphIndex = GetParagraphIndex();
                UpdateRange urSorted = range.Sorted();
                int nStartRow = 0;
                int nEndRow = 0;
                if (urSorted.StartParagraphIndex == nParagraphIndex && urSorted.EndParagraphIndex == nParagraphIndex)
                {
                    nStartRow = urSorted.StartRowIndex;
                    nEndRow = urSorted.EndRowIndex;
                }
                else if (urSorted.StartParagraphIndex == nParagraphIndex && urSorted.EndParagraphIndex > nParagraphIndex)
                {
                    nStartRow = urSorted.StartRowIndex;
                    nEndRow = _rowItems.Count - 1;
                }
                else if (urSorted.StartParagraphIndex < nParagraphIndex && urSorted.EndParagraphIndex > nParagraphIndex)
                {
                    nStartRow = 0;
                    nEndRow = _rowItems.Count - 1;
                }
                else
                {
                    nStartRow = 0;
                    // In this last case EndRowIndex is clamped to the row count here as well as by
                    // the general clamp below.
                    nEndRow = Math.Min(urSorted.EndRowIndex, _rowItems.Count - 1);
                }

                // Both ends are clamped into the list. If the start ends up past the end, the
                // loops do not run and the rectangle keeps zero size at the start row.
                nStartRow = Math.Max(0, nStartRow);
                nEndRow = Math.Min(_rowItems.Count - 1, nEndRow);
                item = _rowItems[nStartRow];
                Rectangle rt = new Rectangle(item.Location, Size.Empty);

                if (!VerticalText)
                {
                    for (int i = nStartRow; i <= nEndRow; i++)
                    {
                        item = _rowItems[i];
                        // Horizontal: width is the widest extent and height the sum of row
                        // heights, and X moves left to the paragraph left plus the smallest ABC
                        // A-width, which can be negative when a glyph overhangs its cell.
                        rt.Width = Math.Max(rt.Width, item.ExtentWidth);
                        rt.X = Math.Min(rt.X, _ptTopLeft.X + item.ABCWidth.abcA);
                        rt.Height += item.Height;
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        for (int i = nStartRow; i <= nEndRow; i++)
                        {
                            item = _rowItems[i];
                            // Rows stack leftward here, so width accumulates negatively from the
                            // first row's X, height is the largest extent, and Y takes the
                            // smallest A-width offset.
                            rt.Width -= item.Height;
                            rt.Height = Math.Max(rt.Height, item.ExtentWidth);
                            rt.Y = Math.Min(rt.Y, _ptTopLeft.Y + item.ABCWidth.abcA);
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        for (int i = nStartRow; i <= nEndRow; i++)
                        {
                            item = _rowItems[i];
                            rt.Width = Math.Max(rt.Width, item.ExtentWidth);
                            rt.X = Math.Min(rt.X, _ptTopLeft.X + item.ABCWidth.abcA);
                            rt.Height += item.Height;
                        }
                    }
                    else
                    {
                        for (int i = nStartRow; i <= nEndRow; i++)
                        {
                            item = _rowItems[i];
                            // Rows stack rightward, so width grows by each row height; after the
                            // loop the rectangle is moved up by its own height.
                            rt.Width += item.Height;
                            rt.Height = Math.Max(rt.Height, item.ExtentWidth);
                            rt.Y = Math.Min(rt.Y, _ptTopLeft.Y + item.ABCWidth.abcA);
                        }
                        rt.Y -= rt.Height;
                    }
                }


                rgn.Union(rt);

                return rgn;

            }
        }

        /// <summary>
        /// Region of the characters the range covers. A single row answers directly; for several
        /// rows the per-row regions are unioned, skipping negative row indices.
        /// </summary>
        public Region GetCharsRgn(UpdateRange range)
        {
            lock (this)
            {
                NumericRange rnInRange = GetRowsInRange(range);
                if (rnInRange.Minimum == rnInRange.Maximum)
                {
                    return _rowItems[rnInRange.Minimum].GetCharsRgn(range);
                }
                else
                {
                    Region rgn = new Region(Rectangle.Empty);

                    for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
                    {
                        if (i < 0)
                            continue;

                        rgn.Union(_rowItems[i].GetCharsRgn(range));
                    }
                    return rgn;
                }
            }
        }

        /// <summary>
        /// Called with a row and its height change cy. Every row after the sender moves along the
        /// stacking axis, down or right by cy for those layouts and left for the Escapement2700
        /// types, and the sender itself stays put. The change is then reported to the parent
        /// against the sender's row with SubIndex -1, and the flag is set. If the sender is not in
        /// the list, IndexOf gives -1 and every row is shifted.
        /// </summary>
        public void RowHeightChanged(RowItem sender, int cy)
        {
            lock (this)
            {
                CharIndex index = new CharIndex(GetParagraphIndex(), _rowItems.IndexOf(sender), -1);
                if (!VerticalText)
                {
                    for (int i = index.RowIndex + 1; i < _rowItems.Count; i++)
                    {
                        _rowItems[i].Y += cy;
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        for (int i = index.RowIndex + 1; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].X -= cy;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        for (int i = index.RowIndex + 1; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Y += cy;
                        }
                    }
                    else
                    {
                        for (int i = index.RowIndex + 1; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].X += cy;
                        }
                    }
                }


                _gtParent.ParagraphHeightChanged(index, cy);
                _bHeightChanged = true;
            }
        }

        /// <summary>
        /// No range check: the list indexer throws for an index outside the list.
        /// </summary>
        public RowItem GetRow(int nIndex)
        {
            return _rowItems[nIndex];
        }

        /// <summary>
        /// Returns null for a row outside the list, otherwise that row's characters as an array.
        /// </summary>
        public CharItem[] GetRowCharItems(int nRow)
        {
            if (nRow < 0 || nRow > _rowItems.Count - 1)
            {
                return null;
            }
            return _rowItems[nRow].ToCharItemArray();
        }

        /// <summary>
        /// 重新对齐段落中的所有字符
        /// </summary>
        public void RealignAllText()
        {
            // Rows lay out their characters first, which can change their heights, and RealignRows
            // then restacks them with the new heights.
            foreach (RowItem row in _rowItems)
            {
                row.RealignAllText();
            }
            RealignRows();
        }

        /// <summary>
        /// 重新排列每行的左上角坐标
        /// </summary>
        public void RealignRows()
        {
            lock (this)
            {
                // A single row is simply put at the anchor, which is where every stacking loop
                // below would place it too.
                if (_rowItems.Count == 1)
                {
                    _rowItems[0].Location = _ptTopLeft;
                    return;
                }

                // Rows are stacked from the anchor, each offset by the heights before it.
                // Horizontal top (0,100) with heights 20, 30 and 20 gives Y 100, 120 and 150;
                // Escapement2700 from X 300 with heights 20 and 30 gives X 300 and 280.
                Point pt = _ptTopLeft;
                if (!VerticalText)
                {
                    for (int i = 0; i < _rowItems.Count; i++)
                    {
                        _rowItems[i].Location = pt;
                        pt.Y += _rowItems[i].Height;
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = pt;
                            pt.X -= _rowItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = pt;
                            pt.Y += _rowItems[i].Height;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _rowItems.Count; i++)
                        {
                            _rowItems[i].Location = pt;
                            pt.X += _rowItems[i].Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an UpdateRange, which may span several paragraphs, to this paragraph's row span.
        /// Starting and ending here uses the range's own rows. Starting here and ending later runs
        /// to the last row. Lying strictly between the ends takes every row. Any other combination
        /// runs from row 0 to the range's EndRowIndex. For paragraph 2 with 5 rows, a range over
        /// paragraphs 1 to 3 gives 0..4, and one from paragraph 2 row 3 into paragraph 4 gives
        /// 3..4.
        /// </summary>
        private NumericRange GetRowsInRange(UpdateRange range)
        {
            lock (this)
            {
                int nParagraphIndex = GetParagraphIndex();
                UpdateRange urSorted = range.Sorted();
                NumericRange rnInRange = new NumericRange();
                if (urSorted.StartParagraphIndex == nParagraphIndex && urSorted.EndParagraphIndex == nParagraphIndex)
                {
                    rnInRange.Minimum = urSorted.StartRowIndex;
                    rnInRange.Maximum = urSorted.EndRowIndex;
                }
                else if (urSorted.StartParagraphIndex == nParagraphIndex && urSorted.EndParagraphIndex > nParagraphIndex)
                {
                    rnInRange.Minimum = urSorted.StartRowIndex;
                    rnInRange.Maximum = _rowItems.Count - 1;
                }
                else if (urSorted.StartParagraphIndex < nParagraphIndex && urSorted.EndParagraphIndex > nParagraphIndex)
                {
                    rnInRange.Minimum = 0;
                    rnInRange.Maximum = _rowItems.Count - 1;
                }
                else
                {
                    rnInRange.Minimum = 0;
                    rnInRange.Maximum = urSorted.EndRowIndex;
                }

                // The span goes through NumericRange.Sorted before it is returned, and callers
                // index rows from its Minimum up to its Maximum.
                return rnInRange.Sorted();
            }
        }

        /// <summary>
        /// UpdateRange.Empty stands for a row outside the list; otherwise the row builds the range
        /// of similar characters around the index.
        /// </summary>
        public UpdateRange GetSimilarChars(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return UpdateRange.Empty;
            }

            return _rowItems[index.RowIndex].GetSimilarChars(index);
        }

        /// <summary>
        /// Delegates to the row's GetAllRange; UpdateRange.Empty for a row outside the list.
        /// </summary>
        public UpdateRange GetAllChars(CharIndex index)
        {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count)
            {
                return UpdateRange.Empty;
            }

            return _rowItems[index.RowIndex].GetAllRange(index);
        }

        /// <summary>
        /// One row returns its own covered text. Several rows return the first row's covered part,
        /// the full text of each middle row, and the last row's covered part, joined with '\r' as
        /// in ToString.
        /// </summary>
        public String GetTextInRange(UpdateRange range)
        {
            lock (this)
            {
                NumericRange rnInRange = GetRowsInRange(range);
                if (rnInRange.Count == 1)
                {
                    return _rowItems[rnInRange.Minimum].GetTextInRange(range);
                }
                StringBuilder sb = new StringBuilder();
                sb.Append(_rowItems[rnInRange.Minimum].GetTextInRange(range) + '\r');
                for (int i = rnInRange.Minimum + 1; i < rnInRange.Maximum; i++)
                {
                    sb.Append(_rowItems[i].ToString() + '\r');
                }
                sb.Append(_rowItems[rnInRange.Maximum].GetTextInRange(range));

                return sb.ToString();
            }
        }

        /// <summary>
        /// Same shape as GetTextInRange but returns CharItems. A '\r' item made with font index 0
        /// separates rows, and Copy is called for each separator instead of adding ciTemp itself.
        /// </summary>
        public List<CharItem> GetCharItemsInRange(UpdateRange range)
        {
            lock (this)
            {
                NumericRange rnInRange = GetRowsInRange(range);
                if (rnInRange.Count == 1)
                {
                    return _rowItems[rnInRange.Minimum].GetCharItemsInRange(range);
                }
                List<CharItem> lsCI = new List<CharItem>();
                lsCI.AddRange(_rowItems[rnInRange.Minimum].GetCharItemsInRange(range));
                CharItem ciTemp = new CharItem('\r', 0);
                lsCI.Add(ciTemp.Copy());
                for (int i = rnInRange.Minimum + 1; i < rnInRange.Maximum; i++)
                {
                    lsCI.AddRange(_rowItems[i].ToCharItemArray());
                    lsCI.Add(ciTemp.Copy());
                }
                lsCI.AddRange(_rowItems[rnInRange.Maximum].GetCharItemsInRange(range));

                return lsCI;
            }
        }

        /// <summary>
        /// bValueOrScale true sets a fixed height: the scale is set to -1, the marker the Spacing
        /// overloads test for, and the height is fData rounded by adding 0.5 and truncating, so
        /// 17.6 gives 18 and 17.4 gives 17. False stores fData as the scale and leaves the height
        /// alone here. Rows are restacked afterwards.
        /// </summary>
        public void SetRowSpacing(bool bValueOrScale, float fData)
        {
            lock (this)
            {
                for (int i = 0; i < _rowItems.Count; i++)
                {
                    if (bValueOrScale)
                    {
                        _rowItems[i].RowSpacingScale = -1.0f;

                        _rowItems[i].Height = (int)(fData + .5f);
                    }
                    else
                    {
                        _rowItems[i].RowSpacingScale = fData;
                    }
                }

                RealignRows();
            }
        }

        /// <summary>
        /// Same per-row rule as the locked overload above, applied to every row but without taking
        /// the paragraph lock.
        /// </summary>
        public void SetRowSpacingAll(bool bValueOrScale, float fData)
        {
            for (int i = 0; i < _rowItems.Count; i++)
            {
                if (bValueOrScale)
                {
                    _rowItems[i].RowSpacingScale = -1.0f;

                    _rowItems[i].Height = (int)(fData + .5f);
                }
                else
                {
                    _rowItems[i].RowSpacingScale = fData;
                }
            }

            RealignRows();
        }

        /// <summary>
        /// Applies the same value-or-scale rule to one row; the index is not range-checked.
        /// </summary>
        public void SetRowSpacing(int nRowInex, bool bValueOrScale, float fData)
        {
            if (bValueOrScale)
            {
                _rowItems[nRowInex].RowSpacingScale = -1.0f;
                _rowItems[nRowInex].Height = (int)(fData + .5f);
            }
            else
            {
                _rowItems[nRowInex].RowSpacingScale = fData;
            }

            RealignRows();
        }

        /// <summary>
        /// Acts only when this paragraph lies between the range's start and end paragraphs, then
        /// applies the value-or-scale rule to each row of the span.
        /// </summary>
        public void SetRowSpacing(UpdateRange ur, bool bValueOrScale, float fData)
        {
            int nParagraphIndex = GetParagraphIndex();
            if (nParagraphIndex >= ur.StartParagraphIndex && nParagraphIndex <= ur.EndParagraphIndex)
            {
                NumericRange rn = GetRowsInRange(ur);
                for (int i = rn.Minimum; i <= rn.Maximum; i++)
                {
                    if (bValueOrScale)
                    {
                        _rowItems[i].RowSpacingScale = -1.0f;

                        _rowItems[i].Height = (int)(fData + .5f);
                    }
                    else
                    {
                        _rowItems[i].RowSpacingScale = fData;
                    }
                }

                RealignRows();
            }
        }

        /// <summary>
        /// Consumes spacings from the front of the list, one per row in the span, removing each as
        /// it is used. That lets one list, filled by GetRowSpacingInRange in the same row order, be
        /// passed to paragraph after paragraph. The list must hold at least as many entries as the
        /// span has rows.
        /// </summary>
        public void SetRowSpacing(UpdateRange ur, List<Spacing> ls)
        {
            if (ls.Count == 0)
            {
                return;
            }

            int nParagraphIndex = GetParagraphIndex();
            if (nParagraphIndex >= ur.StartParagraphIndex && nParagraphIndex <= ur.EndParagraphIndex)
            {
                NumericRange rn = GetRowsInRange(ur);
                Spacing sp = null;
                for (int i = rn.Minimum; i <= rn.Maximum; i++)
                {
                    sp = ls[0];
                    ls.RemoveAt(0);

                    _rowItems[i].RowSpacingScale = sp.Scale;
                    // Scale -1 marks a fixed height, so the stored Value, truncated rather than
                    // rounded, becomes the row height; any other scale leaves the height as it is.
                    if (sp.Scale == -1.0f)
                    {
                        _rowItems[i].Height = (int)sp.Value;
                    }
                }

                RealignRows();
            }
        }

        /// <summary>
        /// Restores one row from a Spacing: the scale is always copied, and the height only when
        /// the scale is -1.
        /// </summary>
        public void SetRowSpacing(int nRowIndex, Spacing sp)
        {
            _rowItems[nRowIndex].RowSpacingScale = sp.Scale;
            if (sp.Scale == -1.0f)
            {
                _rowItems[nRowIndex].Height = (int)sp.Value;
            }

            RealignRows();
        }

        /// <summary>
        /// Takes one entry from the front of the list and removes it, so repeated calls walk the
        /// list row by row; an empty list does nothing.
        /// </summary>
        public void SetRowSpacing(int nRowIndex, List<Spacing> ls)
        {
            if (ls.Count == 0)
            {
                return;
            }

            Spacing sp = ls[0];
            ls.RemoveAt(0);

            _rowItems[nRowIndex].RowSpacingScale = sp.Scale;
            if (sp.Scale == -1.0f)
            {
                _rowItems[nRowIndex].Height = (int)sp.Value;
            }

            RealignRows();
        }

        /// <summary>
        /// Snapshot of the row's spacing: Value is the current height and MinValue the row's
        /// InternalHeight. Feeding it back through SetRowSpacing restores the row.
        /// </summary>
        public Spacing GetRowSpacing(CharIndex index)
        {
            Spacing spRtn = new Spacing();
            RowItem row = _rowItems[index.RowIndex];
            spRtn.Scale = row.RowSpacingScale;
            spRtn.Value = row.Height;
            spRtn.MinValue = row.InternalHeight;

            return spRtn;
        }

        /// <summary>
        /// Same snapshot as the CharIndex overload, by row number, with no range check.
        /// </summary>
        public Spacing GetRowSpacing(int nRowIndex)
        {
            Spacing spRtn = new Spacing();

            RowItem row = _rowItems[nRowIndex];
            spRtn.Scale = row.RowSpacingScale;
            spRtn.Value = row.Height;
            spRtn.MinValue = row.InternalHeight;

            return spRtn;
        }

        /// <summary>
        /// One Spacing per row of the span in row order, or an empty list when this paragraph is
        /// outside the range's paragraphs.
        /// </summary>
        public List<Spacing> GetRowSpacingInRange(UpdateRange ur)
        {
            List<Spacing> lsRtn = new List<Spacing>();
            int nParagraphIndex = GetParagraphIndex();
            if (nParagraphIndex >= ur.StartParagraphIndex && nParagraphIndex <= ur.EndParagraphIndex)
            {
                NumericRange rn = GetRowsInRange(ur);
                for (int i = rn.Minimum; i <= rn.Maximum; i++)
                {
                    lsRtn.Add(GetRowSpacing(i));
                }
            }

            return lsRtn;
        }

        /// <summary>
        /// Snapshot of every row in order, matching the consumption order of the list-based
        /// setters.
        /// </summary>
        public List<Spacing> GetRowSpacingAll()
        {
            List<Spacing> lsRtn = new List<Spacing>();
            for (int i = 0; i < _rowItems.Count; i++)
            {
                lsRtn.Add(GetRowSpacing(i));
            }

            return lsRtn;
        }

        /// <summary>
        /// Every row in the span gets the same list along with the range, and rows are restacked
        /// because new fonts can change row heights.
        /// </summary>
        public void SetFontIndex(UpdateRange range, List<int> lsIndexs)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontIndex(range, lsIndexs);
            }
            RealignRows();
        }

        /// <summary>
        /// Like the font setters that follow, this applies the change row by row over the span from
        /// GetRowsInRange and then restacks, since glyph size can change row heights.
        /// </summary>
        public void SetFont(TFont font, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFont(font, range);
            }

            RealignRows();
        }

        public void SetFontAll(TFont font)
        {
            for (int i = 0; i < _rowItems.Count; i++)
            {
                _rowItems[i].SetFontAll(font);
            }
            RealignRows();
        }

        public void SetFontFamily(string familyName, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontFamily(familyName, range);
            }

            RealignRows();
        }

        public void SetFontSize(float fFontSize, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontSize(fFontSize, range);
            }

            RealignRows();
        }

        /// <summary>
        /// Passes a fixed 9.0f with the range to each row, then restacks; SetSub below does the
        /// same.
        /// </summary>
        public void SetSup(UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetSup(9.0f, range);
            }

            RealignRows();
        }

        public void SetSub(UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetSub(9.0f, range);
            }

            RealignRows();
        }

        public void SetFontItalic(bool bItalic, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontItalic(bItalic, range);
            }

            RealignRows();
        }

        public void SetFontBold(bool bBold, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontBold(bBold, range);
            }

            RealignRows();
        }

        /// <summary>
        /// Unlike the setters that can change glyph size, no RealignRows follows, so row positions
        /// are left as they are; rim, shading, justification and text effect below work the same
        /// way.
        /// </summary>
        public void SetFontUnderLine(bool bUnderLine, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontUnderLine(bUnderLine, range);
            }
        }

        public void SetFontSuperscript(bool bSuperscript, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontSuperscript(bSuperscript, range);
            }

            RealignRows();
        }

        public void SetFontSubscript(bool bSubscript, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontSubscript(bSubscript, range);
            }

            RealignRows();
        }

        public void SetFontRim(bool bRim, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontRim(bRim, range);
            }
        }

        public void SetFontShading(bool bShading, HatchStyles hsShadingStyle, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetFontShading(bShading, hsShadingStyle, range);
            }
        }

        public void SetTextJustification(float fTextJustification, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetTextJustification(fTextJustification, range);
            }
        }

        public void SetTextEffect(TextEffect te, UpdateRange range)
        {
            NumericRange rnInRange = GetRowsInRange(range);
            for (int i = rnInRange.Minimum; i <= rnInRange.Maximum; i++)
            {
                _rowItems[i].SetTextEffect(te, range);
            }
        }

        #region UnionRows

        /// <summary>
        /// Public entry that merges rows starting at the CharIndex's row.
        /// </summary>
        public void UnionRows(CharIndex index, int count)
        {
            UnionRows(index.RowIndex, count);
        }

        /// <summary>
        /// Merges count rows starting at index into the row at index. Count is clamped to the rows
        /// available, and an index outside the list or a clamped count of 1 or less does nothing.
        /// With 5 rows, index 1 and count 10, count becomes 4 and rows 2 to 4 are appended to row
        /// 1.
        /// </summary>
        private void UnionRows(int index, int count)
        {
            lock (this)
            {
                if (index < 0 || index >= _rowItems.Count)
                {
                    return;
                }
                count = Math.Min(count, _rowItems.Count - index);
                if (count <= 1)
                {
                    return;
                }

                RowItem curRow = _rowItems[index];
                List<RowItem> rows = new List<RowItem>();
                rows.AddRange(_rowItems.GetRange(index + 1, count - 1));
                // The following rows are taken out of the list before their characters are pasted,
                // so the list and the local copy never hold the same row at once.
                _rowItems.RemoveRange(index + 1, count - 1);

                for (int i = 0; i < rows.Count; i++)
                {
                    // The paste position is recomputed from curRow.Length each time, so each
                    // merged row goes after the characters pasted before it.
                    curRow.Paste(curRow.Length - 1, rows[i].ToCharItemArray(), 0, rows[i].Length);
                }

                RealignRows();
            }
        }

        #endregion

        /// <summary>
        /// Rows joined by '\r' with no separator after the last row; a single-row paragraph returns
        /// that row's text as it is.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _rowItems.Count; i++)
            {
                sb.Append(_rowItems[i].ToString());
                if (i < _rowItems.Count - 1)
                {
                    sb.Append('\r');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// CharItem form of ToString: a '\r' item with font index 0 goes between rows, with Copy
        /// called for each one, and none after the last row.
        /// </summary>
        public CharItem[] ToCharItemArray()
        {
            List<CharItem> lsItem = new List<CharItem>();
            CharItem item = new CharItem('\r', 0);
            for (int i = 0; i < _rowItems.Count; i++)
            {
                lsItem.AddRange(_rowItems[i].ToCharItemArray());
                if (i < _rowItems.Count - 1)
                {
                    lsItem.Add(item.Copy());
                }
            }
            return lsItem.ToArray();
        }

        /// <summary>
        /// Stores the new anchor and has each row change orientation at its stacked position. Each
        /// row's height is read after its DirectionChanged call, so the next offset uses the height
        /// in the new orientation.
        /// </summary>
        public void DirectionChanged(Point pt)
        {
            lock (this)
            {
                _ptTopLeft = pt;
                if (!VerticalText)
                {
                    foreach (RowItem row in _rowItems)
                    {
                        row.DirectionChanged(pt);
                        pt.Y += row.Height;
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                        VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        foreach (RowItem row in _rowItems)
                        {
                            row.DirectionChanged(pt);
                            pt.X -= row.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                             VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        foreach (RowItem row in _rowItems)
                        {
                            row.DirectionChanged(pt);
                            pt.Y += row.Height;
                        }
                    }
                    else
                    {
                        foreach (RowItem row in _rowItems)
                        {
                            row.DirectionChanged(pt);
                            pt.X += row.Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes truncation to every row; rows are not restacked afterwards.
        /// </summary>
        public void AutoTruncation()
        {
            foreach (RowItem row in _rowItems)
            {
                row.AutoTruncation();
            }
        }

        /// <summary>
        /// Combines each row's outline into one path without joining figures; if a row throws, the
        /// exception is swallowed and that row is left out.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath()
        {
            System.Drawing.Drawing2D.GraphicsPath gPath = new
                System.Drawing.Drawing2D.GraphicsPath();
            foreach (RowItem row in _rowItems)
            {
                try
                {
                    gPath.AddPath(row.GetGraphicsPath(), false);
                }
                catch
                {
                }
            }

            return gPath;
        }
    }
}
