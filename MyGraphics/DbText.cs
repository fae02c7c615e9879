/*
 * Models a block of text rows as one drawable shape: each DbTextItem holds one row's text, font,
 * position and cached size, draws itself, shows eight round handles when selected, and answers hit
 * tests, while GDbText keeps an ordered list of rows and forwards drawing, dragging, hit testing
 * and selection to them. A hit test on GDbText records the row that answered in _nIndex, and its
 * IsSelected property then reads or writes only that row; with no row recorded it acts on every
 * row. Dragging takes two steps: DrawDragging paints an outline per row through raw device-context
 * pen calls, and EndDrag applies the final offset and rearms each row's first-move flag. Row sizes
 * come from TextRenderer measurements and must be refreshed whenever text or font change, which
 * the setters here do.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// One row of text: its string, top-left location, font, a cached size used for bounds and hit
    /// tests, a selection flag, and a flag marking the first DrawDragging call of a drag.
    /// </summary>
    [Serializable]
    public class DbTextItem
    {
        private string _strText = "";
        public string Text { get => _strText; set => _strText = value; }
        /// <summary>
        /// Location is a struct field, so the X and Y setters write into it in place, while
        /// assigning Location replaces both coordinates at once.
        /// </summary>
        private PointF _pfLocation = new PointF();
        public PointF Location { get => _pfLocation; set => _pfLocation = value; }
        public float X { get => _pfLocation.X; set => _pfLocation.X = value; }
        public float Y { get => _pfLocation.Y; set => _pfLocation.Y = value; }
        private Font _ftTextFont = new Font("黑体", 12);
        public Font TextFont { get => _ftTextFont; set => _ftTextFont = value; }
        /// <summary>
        /// Size is never measured automatically; callers set it, usually from DefaultSize, and it
        /// drives GetBound, the handles and hit testing. A fresh item has zero-size bounds until it
        /// is set.
        /// </summary>
        private SizeF _sfSize = new SizeF();
        public SizeF Size { get => _sfSize; set => _sfSize = value; }
        private bool _bSelected = false;
        public bool IsSelected { get => _bSelected; set => _bSelected = value; }
        /// <summary>
        /// True until the first DrawDragging call of a drag, false after it, and set back to true
        /// by EndDrag.
        /// </summary>
        bool _bFirstMove = true;

        public DbTextItem()
        {
        }

        /// <summary>
        /// Copies text, the font reference, location and size only; selection and the first-move
        /// flag keep their defaults, so the copy starts unselected and ready for a drag.
        /// </summary>
        public DbTextItem Copy()
        {
            DbTextItem item = new DbTextItem();
            item._ftTextFont = _ftTextFont;
            item._pfLocation = _pfLocation;
            item._sfSize = _sfSize;
            item._strText = _strText;
            return item;

        }

        /// <summary>
        /// Rect is not used; the text is drawn in black with its top-left corner at Location,
        /// whatever Size holds.
        /// </summary>
        public void Draw(Rectangle Rect, Graphics g)
        {
            g.DrawString(_strText, _ftTextFont, Brushes.Black, _pfLocation);
        }

        public void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy, float fZoom)
        {
            // The outline is the cached bounds moved by ptTopLeft plus the drag offset and only
            // then scaled, so the zoom also scales the offset. Example: location (100,50), size
            // 40x16, ptTopLeft (-20,0), cx 10, cy 5, zoom 2 give a rectangle at (180,110) of size
            // 80x32.
            RectangleF rc = GetBoundF();
            rc.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
            if (fZoom != 1)
            {
                rc.X *= fZoom;
                rc.Y *= fZoom;
                rc.Width *= fZoom;
                rc.Height *= fZoom;
            }
            // Corners in order top-left, top-right, bottom-right, bottom-left; they are truncated
            // to int when passed to the line calls.
            PointF[] pts = new PointF[4];
            pts[0].X = rc.Left;
            pts[0].Y = rc.Top;
            pts[1].X = rc.Right;
            pts[1].Y = rc.Top;
            pts[2].X = rc.Right;
            pts[2].Y = rc.Bottom;
            pts[3].X = rc.Left;
            pts[3].Y = rc.Bottom;
            // The Graphics cannot be used while its raw device context is held, so every state
            // change below is undone and the old pen reselected before ReleaseHdc, and the pen is
            // deleted only once it is no longer selected.
            IntPtr hDC = g.GetHdc();
            IntPtr hPen = WndAPI.CreatePen(2, 1, WndAPI.RGB(0, 0, 0));
            IntPtr hPenOld = IntPtr.Zero;
            int oldROP2 = WndAPI.SetROP2(hDC, 10);
            int oldBkMode = WndAPI.SetBkMode(hDC, 1);
            hPenOld = WndAPI.SelectObject(hDC, hPen);
            WndAPI.MoveToEx(hDC, (int)pts[0].X, (int)pts[0].Y, 0);
            WndAPI.LineTo(hDC, (int)pts[1].X, (int)pts[1].Y);//点到点画线 
            WndAPI.MoveToEx(hDC, (int)pts[1].X, (int)pts[1].Y, 0);
            WndAPI.LineTo(hDC, (int)pts[2].X, (int)pts[2].Y);//点到点画线 
            WndAPI.MoveToEx(hDC, (int)pts[2].X, (int)pts[2].Y, 0);
            WndAPI.LineTo(hDC, (int)pts[3].X, (int)pts[3].Y);//点到点画线 
            WndAPI.MoveToEx(hDC, (int)pts[3].X, (int)pts[3].Y, 0);
            WndAPI.LineTo(hDC, (int)pts[0].X, (int)pts[0].Y);//点到点画线 
            // On the first call of a drag the four edges are drawn a second time over the first
            // pass, then the flag is cleared so later calls draw them once; EndDrag sets it again.
            if (_bFirstMove)
            {
                WndAPI.MoveToEx(hDC, (int)pts[0].X, (int)pts[0].Y, 0);
                WndAPI.LineTo(hDC, (int)pts[1].X, (int)pts[1].Y);//点到点画线 
                WndAPI.MoveToEx(hDC, (int)pts[1].X, (int)pts[1].Y, 0);
                WndAPI.LineTo(hDC, (int)pts[2].X, (int)pts[2].Y);//点到点画线 
                WndAPI.MoveToEx(hDC, (int)pts[2].X, (int)pts[2].Y, 0);
                WndAPI.LineTo(hDC, (int)pts[3].X, (int)pts[3].Y);//点到点画线 
                WndAPI.MoveToEx(hDC, (int)pts[3].X, (int)pts[3].Y, 0);
                WndAPI.LineTo(hDC, (int)pts[0].X, (int)pts[0].Y);//点到点画线 
                _bFirstMove = false;
            }
            WndAPI.SetROP2(hDC, oldROP2);
            WndAPI.SetBkMode(hDC, oldBkMode);
            WndAPI.SelectObject(hDC, hPenOld);
            g.ReleaseHdc(hDC);
            WndAPI.DeleteObject(hPen);
            GC.Collect();
        }

        /// <summary>
        /// Moves the row by the drag offset in unscaled units, unlike the zoomed outline, and
        /// rearms the first-move flag for the next drag.
        /// </summary>
        public void EndDrag(int cx, int cy)
        {
            _pfLocation.X += cx;
            _pfLocation.Y += cy;
            _bFirstMove = true;
        }

        /// <summary>
        /// Measured with TextRenderer. Empty text gets the width of a single "A" and the font's
        /// line height, so an empty row still has a nonzero box for bounds and hit tests.
        /// </summary>
        public SizeF DefaultSize()
        {
            if (_strText == "")
            {
                return new SizeF(TextRenderer.MeasureText("A", _ftTextFont).Width, _ftTextFont.Height);

            }
            else
            {
                return TextRenderer.MeasureText(_strText, _ftTextFont);
            }
        }

        private RectangleF GetBoundF()
        {
            return new RectangleF(_pfLocation, _sfSize);
        }

        /// <summary>
        /// X and Y are truncated, width and height rounded to nearest. Example: X 10.7 and width
        /// 20.4 give Right 31.1, so the width is (int)(20.4 + 0.5) = 20 and the rectangle starts at
        /// 10.
        /// </summary>
        public Rectangle GetBound()
        {
            RectangleF rcf = GetBoundF();
            return new Rectangle((int)rcf.X, (int)rcf.Y, (int)(rcf.Right - rcf.Left + 0.5f), (int)(rcf.Bottom - rcf.Top + 0.5f));
        }

        /// <summary>
        /// Draws eight handles, each a circle of radius 3 filled white and outlined black, centred
        /// 4 units outside the cached bounds at the four corners and at the midpoints of the four
        /// edges.
        /// </summary>
        public void ShowSelectedPoint(Graphics g)
        {
            RectangleF textRect = GetBoundF();
            SizeF szText = textRect.Size;
            PointF pt = textRect.Location;
            float pen_width = 1.0f;
            RectangleF rect = RectangleF.Empty;

            Pen pen = new Pen(Brushes.Black, pen_width);

            pt = textRect.Location; //左上角
            pt.X -= pen_width * 4;
            pt.Y -= pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //上
            pt.X += (float)szText.Width / 2;
            pt.Y -= pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //右上角
            pt.X += szText.Width + pen_width * 4;
            pt.Y -= pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //左
            pt.X -= pen_width * 4;
            pt.Y += (float)szText.Height / 2;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //左下角
            pt.X -= pen_width * 4;
            pt.Y += szText.Height + pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //下
            pt.X += (float)szText.Width / 2;
            pt.Y += szText.Height + pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //右下角
            pt.X += szText.Width + pen_width * 4;
            pt.Y += szText.Height + pen_width * 4;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

            pt = textRect.Location; //右
            pt.X += szText.Width + pen_width * 4;
            pt.Y += (float)szText.Height / 2;
            rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
            rect.Inflate(pen_width * 3, pen_width * 3);
            g.FillEllipse(Brushes.White, rect);
            g.DrawEllipse(pen, rect);

        }

        /// <summary>
        /// Returns -1 for a miss, 0 inside the text box, and for a selected row 1 top-left, 5 top,
        /// 2 top-right, 8 left, 4 bottom-left, 7 bottom, 3 bottom-right, 6 right handle. Handles
        /// are only checked outside the text box, since a hit inside returns 0 first.
        /// </summary>
        public int HitTest(Point point)
        {
            // Quick reject: when selected, GetRgn includes the 8-unit margin, so any point beyond
            // the handles fails here.
            Region rgn = GetRgn();
            if (PointInRgn(rgn, point) == false)
                return -1;
            // A new region is built because PointInRgn intersects, and so shrinks, the region it
            // is given.
            rgn = new Region(GetBoundF());
            if (PointInRgn(rgn, point) == true)
                return 0; // hit in shape

            //subshape hit test
            if (IsSelected)
            {
                // Each hit box is an 8 by 8 square around the same centres used in
                // ShowSelectedPoint, so it reaches 8 units outside the bounds, matching the
                // inflate in GetRgn. Boxes are checked in fixed order and the first match wins.
                RectangleF textRect = GetBoundF();
                SizeF szText = textRect.Size;
                PointF pt = textRect.Location;
                float pen_width = 1.0f;
                RectangleF rect = RectangleF.Empty;

                pt = textRect.Location; //左上角
                pt.X -= pen_width * 4;
                pt.Y -= pen_width * 4;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 1;

                pt = textRect.Location; //上
                pt.X += (float)szText.Width / 2;
                pt.Y -= pen_width * 4.5f;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 5;

                pt = textRect.Location; //右上角
                pt.X += szText.Width + pen_width * 4;
                pt.Y -= pen_width * 4;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 2;

                pt = textRect.Location; //左
                pt.X -= pen_width * 4;
                pt.Y += (float)szText.Height / 2;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 8;

                pt = textRect.Location; //左下角
                pt.X -= pen_width * 4;
                pt.Y += szText.Height + pen_width * 4;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 4;

                pt = textRect.Location; //下
                pt.X += (float)szText.Width / 2;
                pt.Y += szText.Height + pen_width * 4;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 7;


                pt = textRect.Location; //右下角
                pt.X += szText.Width + pen_width * 4;
                pt.Y += szText.Height + pen_width * 4;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 3;


                pt = textRect.Location; //右
                pt.X += szText.Width + pen_width * 4;
                pt.Y += (float)szText.Height / 2;
                rect = new RectangleF(pt, new SizeF(0.0f, 0.0f));
                rect.Inflate(pen_width * 4, pen_width * 4);
                if (rect.Contains(point) == true)
                    return 6;
            }
            return -1;

        }

        /// <summary>
        /// Selected rows get an 8-unit margin on every side so the handle hit boxes fall inside;
        /// unselected rows get a 1-unit margin.
        /// </summary>
        public Region GetRgn()
        {
            RectangleF rc = GetBoundF();
            if (IsSelected)
            {
                rc.Inflate(8, 8);
            }
            else
            {
                rc.Inflate(1.0f, 1.0f);
            }
            Region rgn = new Region(rc);
            return rgn;

        }
        public bool PtInRgn(Point point)
        {
            return PointInRgn(GetRgn(), point);
        }

        /// <summary>
        /// Region.IsEmpty needs a Graphics, so one is made from the screen device context, and both
        /// are released before returning.
        /// </summary>
        protected bool PointInRgn(Region rgn, PointF point)
        {
            IntPtr hDc = WndAPI.GetDC(IntPtr.Zero);
            Graphics g = Graphics.FromHdc(hDc);
            bool bRet = PointInRgn(rgn, point, g);
            g.Dispose();
            WndAPI.ReleaseDC(IntPtr.Zero, hDc);
            return bRet;
        }

        /// <summary>
        /// Tests a 2 by 2 square centred on the point against the region, which gives a one-unit
        /// tolerance. Intersect changes rgn in place, so callers pass a region they will not reuse.
        /// </summary>
        protected bool PointInRgn(Region rgn, PointF point, Graphics graphics)
        {
            RectangleF rc = new RectangleF(point, new Size(0, 0));
            rc.Inflate(1.0f, 1.0f);
            rgn.Intersect(rc);
            if (rgn.IsEmpty(graphics))
                return false;
            else
                return true;
        }

    }

    /// <summary>
    /// A multi-row text shape built from DbTextItem rows; _nIndex holds the row found by the last
    /// HitTest, or -1, and decides whether IsSelected reads and writes one row or all of them.
    /// </summary>
    [Serializable]
    public class GDbText : GBase
    {
        private List<DbTextItem> _lsItems = new List<DbTextItem>();
        public List<DbTextItem> Items => _lsItems;
        /// <summary>
        /// Derived from the union of row bounds; the setter ignores its value, so the shape is
        /// moved by moving its rows.
        /// </summary>
        public PointF Location
        {
            get => GetBound().Location;
            set { }
        }

        public int RowCnt
        {
            get => _lsItems.Count;
        }

        public override bool IsSelected
        {
            get
            {
                // With a recorded row only that row's flag is reported; otherwise the result is
                // true if any row is selected, and false for an empty list.
                if (_nIndex != -1)
                {
                    return _lsItems[_nIndex].IsSelected;
                }
                bool bRet = false;
                foreach (DbTextItem item in _lsItems)
                {
                    bRet = item.IsSelected;
                    if (bRet == true)
                    {
                        break;
                    }
                }
                return bRet;
            }
            // Writes only the recorded row when there is one, otherwise every row, so selecting
            // right after a HitTest on a row leaves the other rows as they were.
            set
            {
                if (_nIndex != -1)
                {
                    _lsItems[_nIndex].IsSelected = value;
                }
                else
                {
                    for (int i = 0; i < _lsItems.Count; i++)
                    {
                        _lsItems[i].IsSelected = value;
                    }
                }
            }
        }

        private bool _bIsConnected = true;
        public bool IsConnected { get => _bIsConnected; set => _bIsConnected = value; }

        /// <summary>
        /// Uses integer division; bounds (0,-5,25,15) give the centre (12,2).
        /// </summary>
        public override Point Center
        {
            get 
            {
                Rectangle rc = GetBound();
                return new Point(rc.Left + rc.Width / 2, rc.Top + rc.Height / 2);
            }
        }

        private int _nRowIndex = 0;
        public int RowIndex { get => _nRowIndex; set => _nRowIndex = value; }

        private bool _bHasTitle = false;
        public bool HasTitle { get => _bHasTitle; set => _bHasTitle = value; }

        /// <summary>
        /// Index of the row that answered the last HitTest, -1 when none; HitTest resets it on
        /// every call and PtInRgn clears it on a miss.
        /// </summary>
        private int _nIndex = -1;

        /// <summary>
        /// 字符数组，位置，字体初始化DbText
        /// </summary>
        public GDbText(string[] array, PointF pfLocation, Font f)
        {
            // Rows are stacked downward from pfLocation, each placed at the previous row's Y plus
            // its measured height. Example: start (10,20) and three rows 16 high give Y 20, 36 and
            // 52. pfLocation is a struct parameter, so the caller's value is unchanged.
            _nID = ObjectIDs.DbText;
            foreach (string s in array)
            {
            
                DbTextItem item = new DbTextItem();
                item.Location = pfLocation;
                item.Text = s;
                item.TextFont = f;
                item.Size = item.DefaultSize();
                _lsItems.Add(item);
                pfLocation.Y += item.Size.Height;
            }
        }

        /// <summary>
        /// 拷贝构造
        /// </summary>
        public GDbText(DbTextItem[] array)
        {
            // Each item is copied through DbTextItem.Copy, so the new rows start unselected and
            // the source items are not shared.
            _nID = ObjectIDs.DbText;
            if (array.Length <= 0)
                return;
            for (int i = 0; i < array.Length; i++)
            {
                _lsItems.Add(array[i].Copy());
            }
        }

        /// <summary>
        /// Row index, connected and title flags are copied; _nIndex is not, so the copy starts with
        /// no recorded row.
        /// </summary>
        public override GBase Copy()
        {
            GDbText dbText = new GDbText(_lsItems.ToArray());
            dbText._nRowIndex = _nRowIndex;
            dbText._bIsConnected = _bIsConnected;
            dbText._bHasTitle = _bHasTitle;
            return dbText;
        }

        public override void Draw(Rectangle Rect, Graphics g)
        {
            // Rows are drawn from last to first, each followed by its handles when selected.
            for(int i = _lsItems.Count - 1; i >= 0; i--)
            {
                DbTextItem item = _lsItems[i];
                item.Draw(Rect, g);
                if (item.IsSelected == true)
                {
                    item.ShowSelectedPoint(g);
                }
            }
            
        }

        private bool IsALlSelected()
        {
            foreach (DbTextItem item in _lsItems)
            {
                if(item.IsSelected == false)
                    return false;
            }
            return true;
        }

        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // When every row is selected all rows are outlined; otherwise only the selected rows
            // are, so a partly selected block drags just those rows. EndDrag uses the same rule so
            // the final move matches the outline.
            if (IsALlSelected() == false)
            {
                foreach (DbTextItem item in _lsItems)
                {
                    DbTextItem dbItem = item;
                    if (dbItem.IsSelected == true)
                    {
                        dbItem.DrawDragging(g, ptTopLeft, cx, cy, _fZoom);
                    }
                }
            }
            else
            {
                foreach (DbTextItem item in _lsItems)
                {
                    DbTextItem dbItem = item;
                    dbItem.DrawDragging(g, ptTopLeft, cx, cy, _fZoom);
                }
            }
        }

        /// <summary>
        /// Moves the same set of rows DrawDragging outlined, which also rearms the first-move flag
        /// of each moved row.
        /// </summary>
        public override void EndDrag(int cx, int cy)
        {
            if (IsALlSelected() == false)
            {
                foreach (DbTextItem item in _lsItems)
                {
                    DbTextItem dbItem = item;
                    if (dbItem.IsSelected == true)
                    {
                        dbItem.EndDrag(cx, cy);
                    }
                }
            }
            else
            {
                foreach (DbTextItem item in _lsItems)
                {
                    DbTextItem dbItem = item;
                    dbItem.EndDrag(cx, cy);
                }
            }
        }

        /// <summary>
        /// Needs at least one row; an empty list throws on index 0. Starts from row 0 and grows to
        /// cover each row, keeping the old right and bottom while left and top move out. Example:
        /// (0,0,10,10) with a row at (5,-5,20,8) gives top -5 and height 15, then width 25 to reach
        /// the row's right edge: (0,-5,25,15).
        /// </summary>
        public override Rectangle GetBound()
        {
            Rectangle rc = _lsItems[0].GetBound();
            foreach (DbTextItem item in _lsItems)
            {
                Rectangle itemRc = item.GetBound();
                int nRight = rc.Right;
                int nBottom = rc.Bottom;
                rc.X = Math.Min(rc.Left, itemRc.Left);
                rc.Y = Math.Min(rc.Top, itemRc.Top);
                rc.Width = nRight - rc.Left;
                rc.Height = nBottom - rc.Top;
                if (rc.Right < itemRc.Right)
                {
                    rc.Width = itemRc.Right - rc.Left;
                }
                if (rc.Bottom < itemRc.Bottom)
                {
                    rc.Height = itemRc.Bottom - rc.Top;
                }
            }
            return rc;
        }
        /// <summary>
        /// Union of each row's region, including the wider margin of selected rows; an empty list
        /// yields an empty region.
        /// </summary>
        public override Region GetRgn()
        {
            Region rgn = new Region(Rectangle.Empty);
            foreach (DbTextItem item in _lsItems)
            {
                rgn.Union(item.GetRgn());
            }
            return rgn;
        }

        /// <summary>
        /// Rows are tested from last to first, stopping at the first hit. A miss clears _nIndex so
        /// IsSelected acts on all rows afterwards; a hit leaves _nIndex as it was.
        /// </summary>
        public override bool PtInRgn(Point point)
        {
            bool bRet = false;
            for(int i= _lsItems.Count - 1;i >= 0; i--)
            {
                bRet = _lsItems[i].PtInRgn(point);
                if(bRet==true)
                {
                    break;
                }
            }
            if (bRet == false)
            {
                _nIndex = -1;
            }
            return bRet;
            
        }

        /// <summary>
        /// Scans rows from last to first and records in _nIndex the first row returning anything
        /// but -1; the result is that row's code, or -1 with _nIndex -1 when no row is hit.
        /// </summary>
        public override int HitTest(Point point)
        {

            int iRet = -1;
            _nIndex = -1;
            for (int i = _lsItems.Count - 1; i >= 0; i--)
            {
                iRet = _lsItems[i].HitTest(point);
                if (iRet != -1)
                {
                    _nIndex = i;
                    break;
                }
            }
            return iRet;
        }

        /// <summary>
        /// 设置value
        /// </summary>
        public void SetText(int nRowIndex, string[] array)
        {
            // The array must hold exactly one string per row; otherwise nothing changes, not even
            // RowIndex. Sizes are re-measured but rows are not moved, so AutoAdjust is needed to
            // restack rows whose heights changed.
            if (array.Length != _lsItems.Count)
                return;
            _nRowIndex = nRowIndex;
            for(int i = 0;i < _lsItems.Count; i++)
            {
                _lsItems[i].Text = array[i];
                _lsItems[i].Size = _lsItems[i].DefaultSize();
            }
        }

        /// <summary>
        /// Changes and re-measures only the selected rows; positions stay, so rows may overlap
        /// until AutoAdjust or Disperse runs.
        /// </summary>
        public void SetFont(Font f)
        {

            foreach (DbTextItem item in _lsItems)
            {
                if (item.IsSelected == true)
                {
                    item.TextFont = f;
                    item.Size = item.DefaultSize();
                }
            }
        }

        public void SetFontAll(Font f)
        {
            foreach (DbTextItem item in _lsItems)
            {
                item.TextFont = f;
                item.Size = item.DefaultSize();
            }
        }

        /// <summary>
        /// 自动对齐
        /// </summary>
        public void AutoAdjust()
        {
            // Keeps row 0 in place and restacks the others directly below it by height; an empty
            // list throws.
            PointF pt = _lsItems[0].Location;
            for (int i = 0; i < _lsItems.Count; i++)
            {
                _lsItems[i].Location = pt;
                pt.Y += _lsItems[i].Size.Height;
            }
        }

        /// <summary>
        /// 等分均值布置
        /// </summary>
        /// <param name="rf"></param>
        public void Disperse(RectangleF rf)
        {
            // The free height inside rf is shared out as equal gaps between rows, never negative.
            // Example: rf height 100 and three rows 20 high give sum 60 and gap 20, so the rows
            // start 0, 40 and 80 below rf's top.
            float fSum = 0.0f;
            foreach (DbTextItem item in _lsItems)
            {
                fSum += item.Size.Height;
            }
            float fY = 0.0f;
            // With one row the divisor is zero and fY is no usable gap, but it is only added after
            // that single row is placed, so the row still lands at rf.Location.
            fY = Math.Max(0.0f, (rf.Height - fSum) / (_lsItems.Count - 1));
            PointF pt = rf.Location;
            int n = 0;
            for (n = 0; n < _lsItems.Count; n++)
            {
                _lsItems[n].Location = pt;
                pt.Y += _lsItems[n].Size.Height;
                pt.Y += fY;
            }
        }
    }
}
