/*
 * Holds one paragraph of an editable text block as an ordered list of rows, each RowItem
 * positioned from the paragraph's top-left anchor. Layout depends on the parent GText's text
 * direction: rows stack down in Y for horizontal text, and for vertical text they stack down in Y,
 * left in X, or right in X depending on VerticalType. Range operations first map an UpdateRange to
 * the rows it covers through GetRowsInRange, then call each row, then usually RealignRows to
 * restack rows whose heights may have changed. Row height changes go up to the parent through
 * ParagraphHeightChanged, and _bHeightChanged holds off a second report until the next
 * DrawParagraph.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using SP_Editor;

namespace MyGraphics {
    /// <summary>
    /// Marked serializable, so serializing a paragraph also serializes its rows and the GText held
    /// in _gtParent; only _bHeightChanged is skipped.
    /// </summary>
    [Serializable]
    public class ParagraphItem {

        #region Members

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove rows skip the
        /// repositioning done by AddRowItem, InsertRowItem and RealignRows.
        /// </summary>
        public List<RowItem> rowItems => _rowItems;

        /// <summary>
        /// Owning text object. Nearly every pass-through member and every constructor dereferences
        /// it, so a paragraph cannot work without one.
        /// </summary>
        public GText _gtParent = null;
        /// <summary>
        /// Rows in display order. The constructors always add one row, and several members such as
        /// GetFontIndex and RealignRows read index 0 directly.
        /// </summary>
        public List<RowItem> _rowItems = new List<RowItem>();

        /// <summary>
        /// Anchor point of the first row; later rows are placed relative to it by stacking row
        /// heights.
        /// </summary>
        Point _ptTopLeft = Point.Empty;

        /// <summary>
        /// Set after a height change has been reported to the parent and cleared by DrawParagraph,
        /// so DeleteRange does not report the same change twice. It is not serialized, so it is
        /// false after deserialization.
        /// </summary>
        [NonSerialized] bool _bHeightChanged = false;

        #endregion

        #region Interface

        /// <summary>
        /// Moving the paragraph moves every row: LocationChanged restacks the rows from the new
        /// point before the anchor is stored. Assigning the current value does nothing.
        /// </summary>
        public Point Location {
            get => _ptTopLeft;
            set {
                if (_ptTopLeft == value) return;
                LocationChanged(value);
                _ptTopLeft = value;
            }
        }

        /// <summary>
        /// Changes only X while keeping the current Y, and passes the combined point to
        /// LocationChanged so the rows are restacked too.
        /// </summary>
        public int X {
            get => _ptTopLeft.X;
            set {
                if (_ptTopLeft.X == value) return;
                LocationChanged(new Point(value, _ptTopLeft.Y));
                _ptTopLeft.X = value;
            }
        }

        /// <summary>
        /// Same as X but for the vertical coordinate; the rows move before _ptTopLeft.Y is updated.
        /// </summary>
        public int Y {
            get => _ptTopLeft.Y;
            set {
                if (_ptTopLeft.Y == value) return;
                LocationChanged(new Point(_ptTopLeft.X, value));
                _ptTopLeft.Y = value;
            }
        }

        /// <summary>
        /// Sum of row heights, e.g. rows of 18, 18 and 24 give 60. This is the paragraph's extent
        /// along the stacking direction whatever the text direction.
        /// </summary>
        public int Height {
            get {
                lock (this) {
                    int cy = 0;
                    foreach (RowItem item in _rowItems) {
                        cy += item.Height;
                    }
                    return cy;
                }
            }
        }

        /// <summary>
        /// Returns the ABC widths of the row with the greatest ExtentWidth. Because the comparison
        /// is strict, the first such row wins a tie; with no rows the result is a default ABC.
        /// </summary>
        public TextAPI.ABC ABCWidth {
            get {
                lock (this) {
                    TextAPI.ABC abc = new TextAPI.ABC();
                    int nMaxExtentWidth = 0;
                    foreach (RowItem item in _rowItems) {
                        if (item.ExtentWidth > nMaxExtentWidth) {
                            nMaxExtentWidth = item.ExtentWidth;
                            abc = item.ABCWidth;
                        }
                    }
                    return abc;
                }
            }
        }

        /// <summary>
        /// Widest row width. Rows share the anchor, so the maximum, not the sum, is the paragraph's
        /// width across the stacking direction.
        /// </summary>
        public int Width {
            get {
                lock (this) {
                    int nWidth = 0;
                    foreach (RowItem item in _rowItems) {
                        nWidth = Math.Max(nWidth, item.Width);
                    }
                    return nWidth;
                }
            }
        }

        /// <summary>
        /// Greatest ExtentWidth over all rows; 0 when there are no rows.
        /// </summary>
        public int ExtentWidth {
            get {
                lock (this) {
                    int nExtentWidth = 0;
                    foreach (RowItem item in _rowItems) {
                        nExtentWidth = Math.Max(nExtentWidth, item.ExtentWidth);
                    }
                    return nExtentWidth;
                }
            }
        }

        /// <summary>
        /// Combines Width and Height in one locked pass: the width is the widest row and the height
        /// is the sum of row heights.
        /// </summary>
        public Size Size {
            get {
                lock (this) {
                    Size sz = new Size();
                    foreach (RowItem item in _rowItems) {
                        sz.Width = Math.Max(sz.Width, item.Width);
                        sz.Height += item.Height;
                    }
                    return sz;
                }
            }
        }

        public int RowCount => _rowItems.Count;

        /// <summary>
        /// Total characters in all rows. Row breaks add nothing here, unlike ToString and
        /// ToCharItemArray, which insert a '\r' between rows.
        /// </summary>
        public int Length {
            get {
                int nCnt = 0;
                foreach (RowItem item in _rowItems) {
                    nCnt += item.Length;
                }
                return nCnt;
            }
        }

        /// <summary>
        /// This and the following pass-throughs read settings from the parent, so a paragraph
        /// follows the direction and page setup of the GText it belongs to.
        /// </summary>
        public bool VerticalText => _gtParent.VerticalText;

        public VerticalTextType VerticalType => _gtParent.VerticalType;

        public SizeF PageValidSize => _gtParent.PageValidSize;

        public PointF PageOffset => _gtParent.PageOffset;

        public SizeF PageMargin => _gtParent.PageMargin;

        public GText ParentText => _gtParent;

        public LanguageDef Language => _gtParent.Language;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts the paragraph with one empty row at pt, using the parent's current font, so the
        /// row list is never empty after construction.
        /// </summary>
        public ParagraphItem(GText gtParent, Point pt) {
            _gtParent = gtParent;
            _ptTopLeft = pt;
            RowItem rowItem = new RowItem(this, pt, GetCurrentFont());
            _rowItems.Add(rowItem);
        }

        /// <summary>
        /// Same as the other constructor, but the first row uses the given font instead of the
        /// parent's current font.
        /// </summary>
        public ParagraphItem(GText gtParent, Point pt, TFont font) {
            _gtParent = gtParent;
            _ptTopLeft = pt;
            RowItem rowItem = new RowItem(this, pt, font);
            _rowItems.Add(rowItem);
        }

        #endregion

        #region Override Method

        /// <summary>
        /// Deep-copies under a new parent. The constructor adds a default row, which reads
        /// gtParent's current font, and Clear drops it. Each row is then copied with dest as its
        /// owner, so copied rows point at the new paragraph, not this one.
        /// </summary>
        public ParagraphItem Copy(GText gtParent) {
            lock (this) {
                ParagraphItem dest = new ParagraphItem(gtParent, this._ptTopLeft);
                dest._rowItems.Clear();
                foreach (RowItem item in this._rowItems) {
                    dest._rowItems.Add(item.Copy(dest));
                }
                return dest;
            }
        }

        /// <summary>
        /// Compares only the row counts of the two arguments and ignores this instance and the
        /// rows' contents.
        /// </summary>
        public bool MyEquals(ParagraphItem pi, ParagraphItem pi_b) {
            if (pi.rowItems.Count != pi_b.rowItems.Count) return false;
            return true;
        }

        #endregion

        #region Function

        /// <summary>
        /// Clears _bHeightChanged before drawing, so a height change made after this draw will be
        /// reported to the parent again.
        /// </summary>
        public void DrawParagraph(GDIDraw gd) {
            lock (this) {
                _bHeightChanged = false;
                foreach (RowItem rowItem in _rowItems) {
                    rowItem.DrawRow(gd);
                }
            }
        }

        /// <summary>
        /// Lets each row prepare for printing in order; unlike drawing, this takes no lock.
        /// </summary>
        public void OnPreparePrinting(GDIDraw gd) {
            foreach (RowItem rowItem in _rowItems) {
                rowItem.OnPreparePrinting(gd);
            }
        }

        public void DrawShading(Graphics g) {
            lock (this) {
                foreach (RowItem rowItem in _rowItems) {
                    rowItem.DrawShading(g);
                }
            }
        }

        /// <summary>
        /// Fonts are kept in the parent's shared font table; the returned value comes from
        /// GText.AddFont.
        /// </summary>
        public int AddFont(TFont tf) => _gtParent.AddFont(tf);

        /// <summary>
        /// Goes straight to the row named by index.RowIndex with no range check, so an invalid row
        /// index throws.
        /// </summary>
        public void AddChar(CharItem item, CharIndex index) {
            _rowItems[index.RowIndex].AddChar(item, index);
        }

        /// <summary>
        /// Places the new row directly below the existing ones, using Height from before the add,
        /// and takes ownership of it. The placement moves only in Y.
        /// </summary>
        public void AddRowItem(RowItem item) {
            item.Location = new Point(_ptTopLeft.X, _ptTopLeft.Y + Height);
            item.ParentParagraph = this;
            _rowItems.Add(item);
        }

        /// <summary>
        /// Opens room for the new row when inserting before the last row. Example: rows at Y 0, 20
        /// and 40, inserting a 15-high row at index 1 puts it at 20 and moves the old rows 1 and 2
        /// to 35 and 55. At index Count - 1 or Count the row is placed below the whole paragraph
        /// instead.
        /// </summary>
        public void InsertRowItem(int nIndex, RowItem item) {
            if (nIndex < _rowItems.Count - 1) {
                item.Location = new Point(_ptTopLeft.X, _rowItems[nIndex].Y);
                int cy = item.Height;
                for (int i = nIndex; i < _rowItems.Count; i++) {
                    // Starts at nIndex, so the row currently at nIndex moves below the new row.
                    _rowItems[i].Y += cy;
                }
            }
            else {
                item.Location = new Point(_ptTopLeft.X, _ptTopLeft.Y + Height);
            }
            // Ownership is set before the insert; callers moving a row from another paragraph, as
            // Split does, rely on this to re-parent it.
            item.ParentParagraph = this;
            _rowItems.Insert(nIndex, item);
        }

        /// <summary>
        /// Removes the row without restacking the others, so callers run RealignRows afterwards
        /// when positions matter. TrimExcess only shrinks the list's spare capacity.
        /// </summary>
        public void RemoveRowItem(int nIndex) {
            _rowItems.RemoveAt(nIndex);
            _rowItems.TrimExcess();
        }

        /// <summary>
        /// Deletes one character at SubIndex of the addressed row; an out-of-range row index is
        /// ignored.
        /// </summary>
        public void DelecteChar(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex > _rowItems.Count - 1) {
                return;
            }
            _rowItems[index.RowIndex].DeleteChar(index.SubIndex, 1);
        }

        /// <summary>
        /// Deletes the part of range that falls in this paragraph and reports the net height
        /// change. With both ends here, the first and last rows are trimmed, the rows between are
        /// removed from the highest index down so lower indices stay valid, and UnionRows joins
        /// what is left of the last row onto the first. As the start paragraph, all rows after the
        /// first touched row go; as the end paragraph, all rows before the last touched row go.
        /// </summary>
        public void DeleteRange(UpdateRange range) {
            lock (this) {
                NumericRange nr = GetRowsInRange(range);
                int cy = Height;
                if (nr.Maximum == nr.Minimum) {
                    _rowItems[nr.Maximum].DeleteRange(range);
                }
                else {
                    UpdateRange ur = range.Sorted();
                    int nIndex = GetParagraphIndex();
                    if (nIndex == ur.StartParagraphIndex && nIndex == ur.EndParagraphIndex) {
                        _rowItems[nr.Minimum].DeleteRange(range);
                        _rowItems[nr.Maximum].DeleteRange(range);
                        for (int i = nr.Maximum - 1; i > nr.Minimum; i--) {
                            _rowItems.RemoveAt(i);
                        }
                        UnionRows(nr.Minimum, 2);
                    }
                    else if (nIndex == ur.StartParagraphIndex && nIndex < ur.EndParagraphIndex) {
                        _rowItems[nr.Minimum].DeleteRange(range);
                        for (int i = _rowItems.Count - 1; i > nr.Minimum; i--) {
                            _rowItems.RemoveAt(i);
                        }
                    }
                    else if (nIndex > ur.StartParagraphIndex && nIndex == ur.EndParagraphIndex) {
                        _rowItems[nr.Maximum].DeleteRange(range);
                        for (int i = nr.Maximum - 1; i >= 0; i--) {
                            _rowItems.RemoveAt(i);
                        }
                    }
                    RealignRows();
                }
                // Nothing is reported when the height did not change, or when a row already
                // reported it through RowHeightChanged since the last draw, which would otherwise
                // count the change twice.
                if ((cy = Height - cy) == 0 || _bHeightChanged) return;
                // The report names the first affected row with SubIndex -1, the same form
                // RowHeightChanged uses.
                CharIndex ci = new CharIndex(GetParagraphIndex(), nr.Minimum, -1);
                _gtParent.ParagraphHeightChanged(ci, cy);
                _bHeightChanged = true;
            }
        }

        public FontCharacter GetFontCharacter() => _gtParent.GetFontCharacter();

        public CharIndex GetCurrentCharIndex() => _gtParent.GetCurrentCharIndex();

        public TFont GetCurrentFont() => _gtParent.CurrentFont;

        public int GetFontIndex(TFont tf) => _gtParent.GetFontIndex(tf);

        /// <summary>
        /// Collects the font index of each character in the range, row by row, so the list follows
        /// character order and may contain repeats. SetFontIndex accepts a list of this form.
        /// </summary>
        public List<int> GetFontIndexs(UpdateRange range) {
            lock (this) {
                List<int> lsIndexs = new List<int>();
                NumericRange nr = GetRowsInRange(range);
                if (nr.Minimum == nr.Maximum) {
                    lsIndexs = _rowItems[nr.Minimum].GetFontIndexs(range);
                }
                else {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                        lsIndexs.AddRange(_rowItems[i].GetFontIndexs(range));
                    }
                }
                return lsIndexs;
            }
        }

        /// <summary>
        /// Like GetFontIndexs but without repeats. For several rows the combined list is sorted and
        /// adjacent duplicates removed, e.g. 3,1,3,2,1 becomes 1,1,2,3,3 and then 1,2,3. A single
        /// row's list is returned as that row gives it, unsorted. A negative first row gives an
        /// empty list.
        /// </summary>
        public List<int> GetFontIndexsDistinct(UpdateRange range) {
            lock (this) {
                List<int> lsIndexs = new List<int>();
                NumericRange nr = GetRowsInRange(range);
                if (nr.Minimum < 0) return lsIndexs;
                if (nr.Minimum == nr.Maximum) {
                    lsIndexs = _rowItems[nr.Minimum].GetFontIndexsDistinct(range);
                }
                else {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                        lsIndexs.AddRange(_rowItems[i].GetFontIndexsDistinct(range));
                    }
                    lsIndexs.Sort();
                    for (int i = 0; i < lsIndexs.Count - 1;) {
                        if (lsIndexs[i] == lsIndexs[i + 1]) {
                            lsIndexs.RemoveAt(i + 1);
                        }
                        else {
                            i++;
                        }
                    }
                }
                return lsIndexs;
            }
        }

        /// <summary>
        /// An out-of-range row index falls back to row 0 rather than failing, so a caret just
        /// outside the paragraph still gets a font.
        /// </summary>
        public int GetFontIndex(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return _rowItems[0].GetFontIndex(index);
            }
            return _rowItems[index.RowIndex].GetFontIndex(index);
        }

        public int GetFontCnt() => _gtParent.GetFontCnt();

        public TFont GetFont(int nIndex) => _gtParent.GetFont(nIndex);

        public void SetClipRect(Rectangle rt) => _gtParent.SetClipRect(rt);

        /// <summary>
        /// Returns -1 when the row does not belong to this paragraph, following List.IndexOf.
        /// </summary>
        public int GetRowIndex(RowItem row) => _rowItems.IndexOf(row);

        /// <summary>
        /// The paragraph does not store its own position; the parent works it out each time, so
        /// range checks see the current order.
        /// </summary>
        public int GetParagraphIndex() => _gtParent.GetParagraphIndex(this);

        public void SetCaret(Point pt, Size size) => _gtParent.SetCaret(pt, size);

        /// <summary>
        /// Places the caret through the addressed row; an invalid row index leaves the caret alone.
        /// </summary>
        public void SetCaret(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex > _rowItems.Count - 1) {
                return;
            }
            _rowItems[index.RowIndex].SetCaret(index);
        }

        /// <summary>
        /// 位置index是否位于约束边界内
        /// </summary>
        public bool IsEndOfRow(CharIndex ci) => _rowItems[ci.RowIndex].IsEndOfRow(ci);

        /// <summary>
        /// 位置index是否是段落末尾
        /// </summary>
        public bool IsEndOfParagraph(CharIndex index) {
            // True only at the last SubIndex of the last row, e.g. a last row of 5 characters with
            // SubIndex 4.
            if (index.RowIndex == _rowItems.Count - 1
                && index.SubIndex == _rowItems[_rowItems.Count - 1].Length - 1) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the font at index from its row and makes it the parent's current font, through the
        /// row; an out-of-range row is ignored.
        /// </summary>
        public void SetCurrentFont(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return;
            }
            _rowItems[index.RowIndex].SetCurrentFont(index);
        }

        public void SetCurrentFont(int nFontIndex) => _gtParent.SetCurrentFont(nFontIndex);

        /// <summary>
        /// 取端点所在行下标
        /// </summary>
        public int PointToRowIndex(Point pt) {
            // Returns 0 by default, -1 when the point is outside the paragraph along the stacking
            // axis, otherwise the first row whose band holds the point. Horizontal example: top
            // 100, row heights 20 and 20; y 120 falls on the shared edge and goes to row 0 because
            // the loop stops at the first match, and y 121 gives row 1.
            lock (this) {
                int nRow = 0;
                if (VerticalText == false) {
                    if (pt.Y < _ptTopLeft.Y || pt.Y > _ptTopLeft.Y + Height) {
                        nRow = -1;
                    }
                    else {
                        int y = _ptTopLeft.Y;
                        int cy = 0;
                        for (int i = 0; i < _rowItems.Count; i++) {
                            cy = _rowItems[i].Height;
                            if (pt.Y >= y && pt.Y <= y + cy) {
                                nRow = i;
                                break;
                            }
                            y += cy;
                        }
                    }
                }
                else {
                    // For these two types rows stack leftward from the anchor X, so row i covers
                    // the band (x - height, x]. Example: anchor X 200, heights 30 and 30; X 200
                    // gives row 0 and X 170 gives row 1.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        if (pt.X > _ptTopLeft.X || pt.X < _ptTopLeft.X - Height) {
                            nRow = -1;
                        }
                        else {
                            int x = _ptTopLeft.X;
                            int cx = 0;
                            for (int i = 0; i < _rowItems.Count; i++) {
                                cx = _rowItems[i].Height;
                                if (pt.X <= x && pt.X > x - cx) {
                                    nRow = i;
                                    break;
                                }
                                x -= cx;
                            }
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        if (pt.Y < _ptTopLeft.Y || pt.Y > _ptTopLeft.Y + Height) {
                            nRow = -1;
                        }
                        else {
                            int y = _ptTopLeft.Y;
                            int cy = 0;
                            for (int i = 0; i < _rowItems.Count; i++) {
                                cy = _rowItems[i].Height;
                                if (pt.Y >= y && pt.Y <= y + cy) {
                                    nRow = i;
                                    break;
                                }
                                y += cy;
                            }
                        }
                    }
                    else {
                        // For the remaining vertical types rows stack rightward from the anchor X,
                        // each covering [x, x + height).
                        if (pt.X < _ptTopLeft.X || pt.X > _ptTopLeft.X + Height) {
                            nRow = -1;
                        }
                        else {
                            int x = _ptTopLeft.X;
                            int cx = 0;
                            for (int i = 0; i < _rowItems.Count; i++) {
                                cx = _rowItems[i].Height;
                                if (pt.X >= x && pt.X < x + cx) {
                                    nRow = i;
                                    break;
                                }
                                x += cx;
                            }
                        }
                    }
                }
                return nRow;
            }
        }

        /// <summary>
        /// 取端点所在行的字符项下标
        /// </summary>
        public int PointToSubIndex(int nRow, Point pt) {
            // Returns -1 for a row outside the paragraph; otherwise the row maps the point to a
            // character index.
            if (nRow < 0 || nRow > _rowItems.Count - 1) {
                return -1;
            }
            return _rowItems[nRow].PointToSubIndex(pt);
        }

        /// <summary>
        /// 取某行的总字符数
        /// </summary>
        public int GetRowLength(int nRow) {
            // Returns -1, not 0, for an invalid row, so callers can tell a missing row from an
            // empty one.
            if (nRow < 0 || nRow > _rowItems.Count - 1) {
                return -1;
            }
            return _rowItems[nRow].Length;
        }

        /// <summary>
        /// 根据位置取该位置指向的字符
        /// </summary>
        public CharItem GetCharItem(CharIndex index) {
            // Returns null when the row index is out of range.
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return null;
            }
            return _rowItems[index.RowIndex].GetCharItem(index);
        }

        /// <summary>
        /// Scans every row and keeps the last row that contains the item. When none does, SubIndex
        /// stays -2 and RowIndex keeps whatever new CharIndex() sets.
        /// </summary>
        public CharIndex GetCharItemIndex(CharItem item) {
            lock (this) {
                CharIndex index = new CharIndex();
                index.SubIndex = -2;
                for (int i = 0; i < _rowItems.Count; i++) {
                    if (_rowItems[i].GetCharItemIndex(item) != -1) {
                        index.RowIndex = i;
                        index.SubIndex = _rowItems[i].GetCharItemIndex(item);
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// Returns Point.Empty for an invalid row, the same as (0,0), so callers cannot tell it
        /// from a real origin.
        /// </summary>
        public Point GetCharPosition(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].GetCharPosition(index);
        }

        /// <summary>
        /// Row descent plus external leading; GetOnlyDescent below returns the descent alone. Both
        /// return 0 for an invalid row.
        /// </summary>
        public int GetRowDescent(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return 0;
            }
            return _rowItems[index.RowIndex].Descent + _rowItems[index.RowIndex].ExternalLeading;
        }

        public int GetOnlyDescent(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return 0;
            }
            return _rowItems[index.RowIndex].Descent;
        }

        /// <summary>
        /// Returns the row's baseline, not a per-character point, so the result is the same as
        /// GetRowBaseLine.
        /// </summary>
        public Point GetCharBaseLine(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].BaseLine;
        }

        public int GetRowHeight(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return 0;
            }
            return _rowItems[index.RowIndex].Height;
        }

        public Point GetRowBaseLine(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return Point.Empty;
            }
            return _rowItems[index.RowIndex].BaseLine;
        }

        /// <summary>
        /// Restacks the rows from a new anchor without changing _ptTopLeft, which the property
        /// setters store afterwards. The stacking follows the same direction rules as RealignRows,
        /// but here a single row is handled by the loop.
        /// </summary>
        void LocationChanged(Point ptNew) {
            lock (this) {
                if (VerticalText == false) {
                    for (int i = 0; i < _rowItems.Count; i++) {
                        _rowItems[i].Location = ptNew;
                        ptNew.Y += _rowItems[i].Height;
                    }
                }
                else {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = ptNew;
                            ptNew.X -= _rowItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = ptNew;
                            ptNew.Y += _rowItems[i].Height;
                        }
                    }
                    else {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = ptNew;
                            ptNew.X += _rowItems[i].Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pastes into the addressed row with no range check on index.RowIndex.
        /// </summary>
        public void Paste(CharIndex index, CharItem[] items, int srcIndex, int nCnt) {
            _rowItems[index.RowIndex].Paste(index, items, srcIndex, nCnt);
        }

        /// <summary>
        /// Cuts this paragraph after index and returns the tail as a new paragraph. The new
        /// paragraph's default row is removed first. Rows after index.RowIndex move over whole,
        /// walked from last to first and inserted at 0 so their order holds. The split row keeps
        /// characters up to SubIndex, and the rest go into a fresh row. Example: a 10-character row
        /// with SubIndex 3 keeps characters 0 to 3 and moves 6 characters, 4 to 9.
        /// </summary>
        public ParagraphItem Split(CharIndex index) {
            lock (this) {
                ParagraphItem piNew = new ParagraphItem(_gtParent, _ptTopLeft);
                piNew.RemoveRowItem(0);
                for (int i = _rowItems.Count - 1; i >= index.RowIndex; i--) {
                    if (i == index.RowIndex) {
                        RowItem rowItem = new RowItem(piNew, _ptTopLeft, GetCurrentFont());
                        rowItem.Paste(-1, _rowItems[index.RowIndex].ToCharItemArray(), index.SubIndex + 1, GetRowLength(index.RowIndex) - index.SubIndex - 1);
                        _rowItems[i].DeleteChar(index.SubIndex + 1, GetRowLength(index.RowIndex) - index.SubIndex - 1);
                        piNew.InsertRowItem(0, rowItem);
                    }
                    else {
                        piNew.InsertRowItem(0, _rowItems[i]);
                        _rowItems.RemoveAt(i);
                    }
                }
                // InsertRowItem placed the moved rows one by one, so they are restacked under the
                // new paragraph's anchor. This paragraph keeps its remaining rows where they were.
                piNew.RealignRows();
                return piNew;
            }
        }

        /// <summary>
        /// Builds one bounding rectangle over the rows the range touches here, for invalidation.
        /// The row bounds are chosen like GetRowsInRange and then clamped to valid indices. Each
        /// row's ABC A width can move the left (or top) edge past the anchor, so the minimum is
        /// taken.
        /// </summary>
        public Region GetUpdateRangeRgn(UpdateRange range) {
            lock (this) {
                Region rgn = new Region(Rectangle.Empty);
                RowItem rowItem = null;
                int nIndex = GetParagraphIndex();
                UpdateRange ur = range.Sorted();
                int startRow = 0; int endRow = 0;
                if (ur.StartParagraphIndex == nIndex && ur.EndParagraphIndex == nIndex) {
                    startRow = ur.StartRowIndex;
                    endRow = ur.EndRowIndex;
                }
                else if (ur.StartParagraphIndex == nIndex && ur.EndParagraphIndex > nIndex) {
                    startRow = ur.StartRowIndex;
                    endRow = _rowItems.Count - 1;
                }
                else if (ur.StartParagraphIndex < nIndex && ur.EndParagraphIndex > nIndex) {
                    startRow = 0;
                    endRow = _rowItems.Count - 1;
                }
                else {
                    startRow = 0;
                    endRow = Math.Min(ur.EndRowIndex, _rowItems.Count - 1);
                }
                startRow = Math.Max(0, startRow);
                endRow = Math.Min(_rowItems.Count - 1, endRow);
                rowItem = _rowItems[startRow];
                Rectangle rt = new Rectangle(rowItem.Location, Size.Empty);
                if (VerticalText == false) {
                    for (int i = startRow; i <= endRow; i++) {
                        rowItem = _rowItems[i];
                        rt.Width = Math.Max(rt.Width, rowItem.ExtentWidth);
                        rt.X = Math.Min(rt.X, _ptTopLeft.X + rowItem.ABCWidth.abcA);
                        rt.Height += rowItem.Height;
                    }
                }
                else {
                    // Here rows stack leftward, so Width is pushed negative by each row height
                    // from the first row's X, giving a rectangle that extends left of its origin.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        for (int i = startRow; i <= endRow; i++) {
                            rowItem = _rowItems[i];
                            rt.Width -= rowItem.Height;
                            rt.Height = Math.Max(rt.Height, rowItem.ExtentWidth);
                            rt.Y = Math.Min(rt.Y, _ptTopLeft.Y + rowItem.ABCWidth.abcA);
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        for (int i = startRow; i <= endRow; i++) {
                            rowItem = _rowItems[i];
                            rt.Width = Math.Max(rt.Width, rowItem.ExtentWidth);
                            rt.X = Math.Min(rt.X, _ptTopLeft.X + rowItem.ABCWidth.abcA);
                            rt.Height += rowItem.Height;
                        }
                    }
                    else {
                        // Rows stack rightward here, so Width grows by each row height and Height
                        // takes the widest row.
                        for (int i = startRow; i <= endRow; i++) {
                            rowItem = _rowItems[i];
                            rt.Width += rowItem.Height;
                            rt.Height = Math.Max(rt.Height, rowItem.ExtentWidth);
                            rt.Y = Math.Min(rt.Y, _ptTopLeft.Y + rowItem.ABCWidth.abcA);
                        }
                        // Y moves up once by the full height after all rows are measured.
                        rt.Y -= rt.Height;
                    }
                }
                // The region starts from an empty rectangle, so the result covers only rt.
                rgn.Union(rt);
                return rgn;
            }
        }

        /// <summary>
        /// When the selection covers several rows, the last row is included by this loop.
        /// </summary>
        public Region GetCharsRgn(UpdateRange range) {
            // With one row, that row's own region is returned. Otherwise the rows' character
            // regions are united, and negative row indices are skipped.
            lock (this) {
                NumericRange nr = GetRowsInRange(range);
                if (nr.Minimum == nr.Maximum) {
                    return _rowItems[nr.Minimum].GetCharsRgn(range);
                }
                Region rgn = new Region(Rectangle.Empty);
                for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                    if (i < 0) continue;
                    rgn.Union(_rowItems[i].GetCharsRgn(range));
                }
                return rgn;
            }
        }

        /// <summary>
        /// Called by a row whose height changed by cy. Rows after the sender move along the
        /// stacking direction: down for horizontal text and the two downward vertical types, left
        /// for the leftward types, right otherwise. The change is then reported to the parent, and
        /// _bHeightChanged is set so DeleteRange does not report it again.
        /// </summary>
        public void RowHeightChanged(RowItem sender, int cy) {
            lock (this) {
                CharIndex ci = new CharIndex(GetParagraphIndex(), rowItems.IndexOf(sender), -1);
                if (VerticalText == false) {
                    for (int i = ci.RowIndex + 1; i < _rowItems.Count; i++) {
                        _rowItems[i].Y += cy;
                    }
                }
                else {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        for (int i = ci.RowIndex + 1; i < _rowItems.Count; i++) {
                            _rowItems[i].X -= cy;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        for (int i = ci.RowIndex + 1; i < _rowItems.Count; i++) {
                            _rowItems[i].Y += cy;
                        }
                    }
                    else {
                        for (int i = ci.RowIndex + 1; i < _rowItems.Count; i++) {
                            _rowItems[i].X += cy;
                        }
                    }
                }
                _gtParent.ParagraphHeightChanged(ci, cy);
                _bHeightChanged = true;
            }
        }

        /// <summary>
        /// Direct indexer with no range check.
        /// </summary>
        public RowItem GetRow(int nIndex) => _rowItems[nIndex];

        /// <summary>
        /// Returns null, not an empty array, for an invalid row.
        /// </summary>
        public CharItem[] GetRowCharItems(int nRow) {
            if (nRow < 0 || nRow > _rowItems.Count - 1) {
                return null;
            }
            return _rowItems[nRow].ToCharItemArray();
        }

        /// <summary>
        /// Each row relays out its characters first, since that can change row heights, and then
        /// the rows are restacked.
        /// </summary>
        public void RealignAllText() {
            foreach (RowItem rowItem in _rowItems) {
                rowItem.RealignAllText();
            }
            RealignRows();
        }

        /// <summary>
        /// Re-derives every row position from the anchor and the row heights; most edits that can
        /// change a height end with this call. Horizontal example: anchor (10, 20), heights 15 and
        /// 18 put the rows at Y 20 and 35. For the leftward vertical types the same heights give X
        /// 10 and -5.
        /// </summary>
        public void RealignRows() {
            lock (this) {
                // A single row sits at the anchor, whatever the direction.
                if (_rowItems.Count == 1) {
                    _rowItems[0].Location = _ptTopLeft;
                    return;
                }
                Point pt = _ptTopLeft;
                if (VerticalText == false) {
                    for (int i = 0; i < _rowItems.Count; i++) {
                        _rowItems[i].Location = pt;
                        pt.Y += _rowItems[i].Height;
                    }
                }
                else {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = pt;
                            pt.X -= _rowItems[i].Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = pt;
                            pt.Y += _rowItems[i].Height;
                        }
                    }
                    else {
                        for (int i = 0; i < _rowItems.Count; i++) {
                            _rowItems[i].Location = pt;
                            pt.X += _rowItems[i].Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a range, sorted first, to the rows it covers here. With both ends in this paragraph
        /// it uses their rows; as the start paragraph, the start row to the last row; strictly
        /// inside, all rows; otherwise (the end paragraph) row 0 to the end row. The result is
        /// sorted so Minimum is not above Maximum.
        /// </summary>
        NumericRange GetRowsInRange(UpdateRange range) {
            lock (this) {
                int nParagraphIndex = GetParagraphIndex();
                UpdateRange ur = range.Sorted();
                NumericRange nr = new NumericRange();
                if (ur.StartParagraphIndex == nParagraphIndex && ur.EndParagraphIndex == nParagraphIndex) {
                    nr.Minimum = ur.StartRowIndex;
                    nr.Maximum = ur.EndRowIndex;
                }
                else if (ur.StartParagraphIndex == nParagraphIndex && ur.EndParagraphIndex > nParagraphIndex) {
                    nr.Minimum = ur.StartRowIndex;
                    nr.Maximum = _rowItems.Count - 1;
                }
                else if (ur.StartParagraphIndex < nParagraphIndex && ur.EndParagraphIndex > nParagraphIndex) {
                    nr.Minimum = 0;
                    nr.Maximum = _rowItems.Count - 1;
                }
                else {
                    nr.Minimum = 0;
                    nr.Maximum = ur.EndRowIndex;
                }
                return nr.Sorted();
            }
        }

        /// <summary>
        /// Returns UpdateRange.Empty for an invalid row; otherwise the row decides which
        /// neighbouring characters count as similar.
        /// </summary>
        public UpdateRange GetSimilarChars(CharIndex index) {
            if (index.RowIndex < 0 || index.RowIndex >= _rowItems.Count) {
                return UpdateRange.Empty;
            }
            return _rowItems[index.RowIndex].GetSimilarChars(index);
        }

        /// <summary>
        /// Joins partial first and last rows with whole middle rows, putting '\r' after each row
        /// except the last. A single covered row returns only its part of the range.
        /// </summary>
        public string GetTextInRange(UpdateRange range) {
            lock (this) {
                NumericRange nr = GetRowsInRange(range);
                if (nr.Count == 1) {
                    return _rowItems[nr.Minimum].GetTextInRange(range);
                }
                StringBuilder sb = new StringBuilder();
                sb.Append(_rowItems[nr.Minimum].GetTextInRange(range) + '\r');
                for (int i = nr.Minimum + 1; i < nr.Maximum; i++) {
                    sb.Append(_rowItems[i].ToString() + '\r');
                }
                sb.Append(_rowItems[nr.Maximum].GetTextInRange(range));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Character form of GetTextInRange: each row break becomes a '\r' CharItem, and Copy() is
        /// called for each one rather than adding the same instance twice.
        /// </summary>
        public List<CharItem> GetCharItemsInRange(UpdateRange range) {
            lock (this) {
                NumericRange nr = GetRowsInRange(range);
                if (nr.Count == 1) {
                    return _rowItems[nr.Minimum].GetCharItemsInRange(range);
                }

                List<CharItem> charItems = new List<CharItem>();
                charItems.AddRange(_rowItems[nr.Minimum].GetCharItemsInRange(range));
                CharItem itemPara = new CharItem('\r', 0);
                charItems.Add(itemPara.Copy());

                for (int i = nr.Minimum + 1; i < nr.Maximum; i++) {
                    charItems.AddRange(_rowItems[i].ToCharItemArray());
                    charItems.Add(itemPara.Copy());
                }

                charItems.AddRange(_rowItems[nr.Maximum].GetCharItemsInRange(range));

                return charItems;
            }
        }

        /// <summary>
        /// When bValueOrScale is true, fData is a fixed row height rounded to the nearest integer,
        /// e.g. 12.6 gives 13, and RowSpacingScale -1 marks the row as fixed. Otherwise fData is
        /// kept as the scale. Rows are then restacked.
        /// </summary>
        public void SetRowSpacing(bool bValueOrScale, float fData) {
            lock (this) {
                for (int i = 0; i < _rowItems.Count; i++) {
                    if (bValueOrScale) {
                        _rowItems[i].RowSpacingScale = -1f;
                        _rowItems[i].Height = (int)(fData + 0.5f);
                    }
                    else {
                        _rowItems[i].RowSpacingScale = fData;
                    }
                }
                RealignRows();
            }
        }

        /// <summary>
        /// Same effect as the two-argument SetRowSpacing, but without taking the lock.
        /// </summary>
        public void SetRowSpacingAll(bool bValueOrScale, float fData) {
            for (int i = 0; i < _rowItems.Count; i++) {
                if (bValueOrScale) {
                    _rowItems[i].RowSpacingScale = -1f;
                    _rowItems[i].Height = (int)(fData + 0.5f);
                }
                else {
                    _rowItems[i].RowSpacingScale = fData;
                }
            }
            RealignRows();
        }

        /// <summary>
        /// Applies the spacing to one row only, with the same rounding and -1 marker, and then
        /// restacks all rows.
        /// </summary>
        public void SetRowSpacing(int nRowInex, bool bValueOrScale, float fData) {
            if (bValueOrScale) {
                _rowItems[nRowInex].RowSpacingScale = -1f;
                _rowItems[nRowInex].Height = (int)(fData + 0.5f);
            }
            else {
                _rowItems[nRowInex].RowSpacingScale = fData;
            }
            RealignRows();
        }

        /// <summary>
        /// Does nothing unless this paragraph lies within the range's paragraphs; otherwise it
        /// applies the spacing to the covered rows.
        /// </summary>
        public void SetRowSpacing(UpdateRange ur, bool bValueOrScale, float fData) {
            int nIndex = GetParagraphIndex();
            if (nIndex >= ur.StartParagraphIndex && nIndex <= ur.EndParagraphIndex) {
                NumericRange nr = GetRowsInRange(ur);
                for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                    if (bValueOrScale) {
                        _rowItems[i].RowSpacingScale = -1f;
                        _rowItems[i].Height = (int)(fData + 0.5f);
                    }
                    else {
                        _rowItems[i].RowSpacingScale = fData;
                    }
                }
                RealignRows();
            }
        }

        /// <summary>
        /// Takes one Spacing per covered row, in row order, from the front of ls and removes each
        /// one it uses. A following call on the next paragraph therefore gets the remaining
        /// entries, which matches the order GetRowSpacingInRange produces. A fixed height (Scale
        /// -1) is truncated here, not rounded.
        /// </summary>
        public void SetRowSpacing(UpdateRange ur, List<Spacing> ls) {
            if (ls.Count == 0) return;
            int nIndex = GetParagraphIndex();
            if (nIndex >= ur.StartParagraphIndex && nIndex <= ur.EndParagraphIndex) {
                NumericRange nr = GetRowsInRange(ur);
                Spacing sp = null;
                for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                    sp = ls[0]; ls.RemoveAt(0);
                    _rowItems[i].RowSpacingScale = sp.Scale;
                    if (sp.Scale == -1f) {
                        _rowItems[i].Height = (int)sp.Value;
                    }
                }
                RealignRows();
            }
        }

        /// <summary>
        /// Restores one row from a Spacing: the scale is always copied, and the height only when
        /// Scale is the fixed marker -1.
        /// </summary>
        public void SetRowSpacing(int nRowIndex, Spacing sp) {
            _rowItems[nRowIndex].RowSpacingScale = sp.Scale;
            if (sp.Scale == -1f) {
                _rowItems[nRowIndex].Height = (int)sp.Value;
            }
            RealignRows();
        }

        /// <summary>
        /// Takes the front entry of ls and removes it, so repeated calls walk through a saved list
        /// row by row.
        /// </summary>
        public void SetRowSpacing(int nRowIndex, List<Spacing> ls) {
            if (ls.Count == 0) return;
            Spacing sp = ls[0]; ls.RemoveAt(0);
            _rowItems[nRowIndex].RowSpacingScale = sp.Scale;
            if (sp.Scale == -1f) {
                _rowItems[nRowIndex].Height = (int)sp.Value;
            }
            RealignRows();
        }

        /// <summary>
        /// Snapshot of the row's spacing: the scale, the current height as Value, and
        /// InternalHeight as MinValue. The row index is not checked.
        /// </summary>
        public Spacing GetRowSpacing(CharIndex index) {
            Spacing sp = new Spacing();
            RowItem ri = _rowItems[index.RowIndex];
            sp.Scale = ri.RowSpacingScale;
            sp.Value = ri.Height;
            sp.MinValue = ri.InternalHeight;
            return sp;
        }

        public Spacing GetRowSpacing(int nRowIndex) {
            Spacing sp = new Spacing();
            RowItem ri = _rowItems[nRowIndex];
            sp.Scale = ri.RowSpacingScale;
            sp.Value = ri.Height;
            sp.MinValue = ri.InternalHeight;
            return sp;
        }

        /// <summary>
        /// Gives one entry per covered row, in row order, or an empty list when this paragraph is
        /// outside the range; SetRowSpacing(UpdateRange, List&lt;Spacing&gt;) reads it back in that
        /// order.
        /// </summary>
        public List<Spacing> GetRowSpacingInRange(UpdateRange ur) {
            List<Spacing> ls = new List<Spacing>();
            int nIndex = GetParagraphIndex();
            if (nIndex >= ur.StartParagraphIndex && nIndex <= ur.EndParagraphIndex) {
                NumericRange nr = GetRowsInRange(ur);
                for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                    ls.Add(GetRowSpacing(i));
                }
            }
            return ls;
        }

        public List<Spacing> GetRowSpacingAll() {
            List<Spacing> ls = new List<Spacing>();
            for (int i = 0; i < _rowItems.Count; i++) {
                ls.Add(GetRowSpacing(i));
            }
            return ls;
        }

        /// <summary>
        /// lsIndexs is handed to every covered row; the rows decide how far into the list each one
        /// reads.
        /// </summary>
        public void SetFontIndex(UpdateRange range, List<int> lsIndexs) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontIndex(range, lsIndexs);
            }
            RealignRows();
        }

        public void SetFont(TFont font, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFont(font, range);
            }
            RealignRows();
        }

        public void SetFontAll(TFont font) {
            for (int i = 0; i < _rowItems.Count; i++) {
                _rowItems[i].SetFontAll(font);
            }
            RealignRows();
        }

        public void SetFontFamily(string familyName, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontFamily(familyName, range);
            }
            RealignRows();
        }

        public void SetFontSize(float fFontSize, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontSize(fFontSize, range);
            }
            RealignRows();
        }

        /// <summary>
        /// Every covered row gets the same fixed value with the range, and the rows are restacked
        /// afterwards.
        /// </summary>
        public void SetSup(UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetSup(9f, range);
            }
            RealignRows();
        }

        public void SetSub(UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetSub(9f, range);
            }
            RealignRows();
        }

        public void SetFontItalic(bool bItalic, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontItalic(bItalic, range);
            }
            RealignRows();
        }

        public void SetFontBold(bool bBold, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontBold(bBold, range);
            }
            RealignRows();
        }

        /// <summary>
        /// Unlike the font setters above, no RealignRows call follows here.
        /// </summary>
        public void SetFontUnderLine(bool bUnderLine, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontUnderLine(bUnderLine, range);
            }
        }

        public void SetFontSuperscript(bool bSuperscript, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontSuperscript(bSuperscript, range);
            }
            RealignRows();
        }

        public void SetFontSubscript(bool bSubscript, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontSubscript(bSubscript, range);
            }
            RealignRows();
        }

        /// <summary>
        /// No restacking follows for rim, shading, justification or text effect either.
        /// </summary>
        public void SetFontRim(bool bRim, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontRim(bRim, range);
            }
        }

        public void SetFontShading(bool bShading, WndAPI.HatchStyles hsShadingStyle, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetFontShading(bShading, hsShadingStyle, range);
            }
        }

        public void SetTextJustification(float fTextJustification, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetTextJustification(fTextJustification, range);
            }
        }

        public void SetTextEffect(TextEffect te, UpdateRange range) {
            NumericRange nr = GetRowsInRange(range);
            for (int i = nr.Minimum; i <= nr.Maximum; i++) {
                _rowItems[i].SetTextEffect(te, range);
            }
        }

        public void UnionRows(CharIndex index, int count) {
            UnionRows(index.RowIndex, count);
        }

        /// <summary>
        /// Merges count rows from index into the row at index, with count limited to the rows that
        /// exist. Example: 4 rows, index 2, count 5 is cut to 2, so row 3's characters join row 2.
        /// A count of 1 or less, or a bad index, does nothing.
        /// </summary>
        void UnionRows(int index, int count) {
            lock (this) {
                if (index < 0 || index >= _rowItems.Count) {
                    return;
                }
                count = Math.Min(count, _rowItems.Count - index);
                if (count <= 1) return;
                RowItem item = _rowItems[index];
                List<RowItem> temp = new List<RowItem>();
                // The trailing rows are copied out and removed before pasting, so the pasted
                // characters come from the saved rows.
                temp.AddRange(_rowItems.GetRange(index + 1, count - 1));
                _rowItems.RemoveRange(index + 1, count - 1);
                for (int i = 0; i < temp.Count; i++) {
                    item.Paste(item.Length - 1, temp[i].ToCharItemArray(), 0, temp[i].Length);
                }
                RealignRows();
            }
        }

        /// <summary>
        /// Rows joined by '\r' with no trailing separator, e.g. rows "ab" and "cd" give "ab\rcd".
        /// </summary>
        public override string ToString() {
            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < _rowItems.Count; i++) {
                ret.Append(_rowItems[i].ToString());
                if (i < _rowItems.Count - 1) {
                    ret.Append('\r');
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// Character form of ToString: a '\r' CharItem goes between rows and not after the last,
        /// and Copy() is called for each separator.
        /// </summary>
        public CharItem[] ToCharItemArray() {
            List<CharItem> ret = new List<CharItem>();
            CharItem item = new CharItem('\r', 0);
            for (int i = 0; i < _rowItems.Count; i++) {
                ret.AddRange(_rowItems[i].ToCharItemArray());
                if (i < _rowItems.Count - 1) {
                    ret.Add(item.Copy());
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Unlike Location, this sets the anchor directly and passes each row its new origin
        /// through the row's own DirectionChanged, stacking in the direction the parent now
        /// reports.
        /// </summary>
        public void DirectionChanged(Point pt) {
            lock (this) {
                _ptTopLeft = pt;
                RowItem rowItem = null;
                if (VerticalText == false) {
                    foreach (RowItem item in _rowItems) {
                        rowItem = item;
                        rowItem.DirectionChanged(pt);
                        pt.Y += rowItem.Height;
                    }
                }
                else {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
                        foreach (RowItem item in _rowItems) {
                            rowItem = item;
                            rowItem.DirectionChanged(pt);
                            pt.X -= rowItem.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                        foreach (RowItem item in _rowItems) {
                            rowItem = item;
                            rowItem.DirectionChanged(pt);
                            pt.Y += rowItem.Height;
                        }
                    }
                    else {
                        foreach (RowItem item in _rowItems) {
                            rowItem = item;
                            rowItem.DirectionChanged(pt);
                            pt.X += rowItem.Height;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each row applies its own truncation; no restacking follows.
        /// </summary>
        public void AutoTruncation() {
            foreach (RowItem rowItem in _rowItems) {
                rowItem.AutoTruncation();
            }
        }

        /// <summary>
        /// Rows whose path cannot be added throw inside the try and are left out; the other rows'
        /// outlines are still appended as separate figures, not joined.
        /// </summary>
        public GraphicsPath GetGraphicsPath() {
            GraphicsPath ret = new GraphicsPath();
            foreach (RowItem rowItem in rowItems) {
                try {
                    ret.AddPath(rowItem.GetGraphicsPath(), false);
                }
                catch {
                }
            }
            return ret;
        }

        #endregion
    }
}
