/*
 * Keeps three independent lists of horizontal spans (shading, rim and underline), edits them as
 * ranges are added, inserted, removed or restyled, and paints them. Every span is built from an X
 * and a width with Y 0 and height 10, so only Left and Right carry meaning in the edits. The edit
 * routines scan each list from its first span and place new spans by comparing them with their
 * neighbours, so they rely on the list being ascending by Left. Each public Add, Insert, Erase and
 * Set method builds that rectangle and hands it to one private list routine, while InsertBlank and
 * DeleteRects apply to all three lists at once. The draw methods take the band's top and height
 * from the caller and swap axes when VerticalText is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace MyGraphics
{
    /// <summary>
    /// Serialization covers the three span lists and the vertical settings, since all are plain
    /// fields.
    /// </summary>
    [Serializable]
    public class StyleSet
    {
        /// <summary>
        /// Spans painted by DrawShading; the edit routines insert into it at positions that keep it
        /// ascending by Left.
        /// </summary>
        List<Rectangle> _lsShadingRects = new List<Rectangle>();
        /// <summary>
        /// Spans outlined by DrawRim, edited by the same routines as the shading list.
        /// </summary>
        List<Rectangle> _lsRimRects = new List<Rectangle>();
        /// <summary>
        /// Spans drawn at the caller's y by DrawUnderLine.
        /// </summary>
        List<Rectangle> _lsUnderLineRects = new List<Rectangle>();
        /// <summary>
        /// When set, the unclipped draw methods swap axes as VerticalType chooses; the clipped
        /// overloads ignore it.
        /// </summary>
        bool _bVerticalText = false;
        public bool VerticalText
        {
            get { return _bVerticalText; }
            set { _bVerticalText = value; }
        }
        /// <summary>
        /// Read only when VerticalText is true, to choose the axis layout in the draw methods.
        /// </summary>
        VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;
        public VerticalTextType VerticalType
        {
            get { return _verticalType; }
            set { _verticalType = value; }
        }
        /// <summary>
        /// Returns the live list, not a copy, so a caller's changes alter this set; the shading
        /// list has no such accessor.
        /// </summary>
        public List<Rectangle> LsRimRects
        {
            get { return _lsRimRects; }
        }
        public List<Rectangle> LsUnderLineRects
        {
            get { return _lsUnderLineRects; }
        }
        /// <summary>
        /// Rectangle is a struct, so AddRange copies each span by value and the copy's lists share
        /// nothing with this one; later edits to either set leave the other alone.
        /// </summary>
        public StyleSet Copy()
        {
            StyleSet ss = new StyleSet();
            ss.VerticalText = _bVerticalText;
            ss._verticalType=_verticalType;
            ss._lsRimRects.AddRange(_lsRimRects.ToArray());
            ss._lsShadingRects.AddRange(_lsShadingRects.ToArray());
            ss._lsUnderLineRects.AddRange(_lsUnderLineRects.ToArray());
            return ss;
        }
        /// <summary>
        /// The list indexer returns a copy of the struct, so each span is read out, moved and
        /// written back; calling Offset on destList[i] directly would change only that copy. cy
        /// moves the stored Y as well, which the clipped draw overloads test against their clip
        /// rectangle.
        /// </summary>
        public void Offset(int cx, int cy)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            for (i = 0; i < _lsRimRects.Count; i++)
            {
                rt = _lsRimRects[i];
                rt.Offset(cx, cy);
                _lsRimRects[i] = rt;
            }
            for (i = 0; i < _lsShadingRects.Count; i++)
            {
                rt = _lsShadingRects[i];
                rt.Offset(cx, cy);
                _lsShadingRects[i] = rt;
            }
            for (i = 0; i < _lsUnderLineRects.Count; i++)
            {
                rt = _lsUnderLineRects[i];
                rt.Offset(cx, cy);
                _lsUnderLineRects[i] = rt;
            }
        }
        /// <summary>
        /// Merges rt into the first span it touches or overlaps, or places it alone among its
        /// neighbours, stopping at the first branch that acts. Touching is tested before overlap
        /// because IntersectsWith is false for spans that only share an edge. A merge widens just
        /// that one span and does not join it with the next span even if they now meet. If no
        /// branch acts during the scan, rt is not added.
        /// </summary>
        private void AddRect(List<Rectangle> destList, Rectangle rt)
        {
            // An empty list takes rt as its only span.
            if (destList.Count == 0)
            {
                destList.Add(rt);
                return;
            }
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                // rt ends where this span starts, so the span grows leftward: [10,20) with rt
                // [5,10) gives X 5, Width 15, that is [5,20).
                if (rtPos.Left == rt.Right)
                {
                    rtPos.X = rt.Left;
                    rtPos.Width += rt.Width;
                    destList[i] = rtPos;
                    return;
                }
                else if (rtPos.Right == rt.Left)
                {
                    // rt starts where this span ends, so the span grows rightward: [10,20) with rt
                    // [20,25) gives Width 15.
                    rtPos.Width += rt.Width;
                    destList[i] = rtPos;
                    return;
                }
                else if (rtPos.Right > rt.Left && rtPos.IntersectsWith(rt))
                {
                    // Overlapping spans become their union; [10,20) with rt [15,30) becomes
                    // [10,30).
                    rtPos = Rectangle.Union(rtPos, rt);
                    destList[i] = rtPos;
                    return;
                }
                else if (rt.Right < rtPos.Left)
                {
                    // rt lies wholly before this span; at index 0 it becomes the new first span.
                    if (i == 0)
                    {
                        destList.Insert(i, rt);
                        return;
                    }
                    else
                    {
                        // Further in, rt goes before this span only when the previous span's Right
                        // passes rt.Left; otherwise the scan moves on.
                        Rectangle rtPrev = destList[i - 1];
                        if (rtPrev.Right > rt.Left)
                        {
                            destList.Insert(i, rt);

                            return;
                        }
                    }
                }
                else if (rt.Left > rtPos.Right)
                {
                    // rt lies wholly after this span; past the last span it is appended.
                    if (i == destList.Count - 1)
                    {
                        destList.Add(rt);
                        return;
                    }
                    else
                    {
                        // Between two spans rt goes in only when it also ends before the next one
                        // starts: [0,5) and [20,30) with rt [8,12) puts rt at index 1.
                        Rectangle rtNext = destList[i + 1];
                        if (rt.Right < rtNext.Left)
                        {
                            destList.Insert(i + 1, rt);
                            return;
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Builds the span with Y 0 and height 10 used throughout and merges it into the shading
        /// list; the underline and rim variants differ only in the list they change.
        /// </summary>
        public void AddShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            AddRect(_lsShadingRects, rt);
        }
        public void AddUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            AddRect(_lsUnderLineRects, rt);
        }
        public void AddRimRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            AddRect(_lsRimRects, rt);
        }
        /// <summary>
        /// Makes room for rt.Width new styled units at rt.Left: every span starting at or after
        /// rt.Right moves right by rt.Width, and any span overlapping rt grows by rt.Width. Spans
        /// ending before rt.Left stay put. Example: [0,10),[20,30) with rt [5,8) gives
        /// [0,13),[23,33); with rt [12,16) the second span moves to [24,34) and AddRect then puts
        /// [12,16) between the two.
        /// </summary>
        private void InsertRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                destList.Add(rt);
                return;
            }
            bool bInsert = false;
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                // The test uses rt.Right, so a span that starts inside rt is widened by the next
                // branch rather than moved.
                if (rtPos.Left >= rt.Right)
                {
                    rtPos.X += rt.Width;
                    destList[i] = rtPos;
                }
                else if (rtPos.Contains(rt) || rtPos.IntersectsWith(rt))
                {
                    rtPos.Width += rt.Width;
                    destList[i] = rtPos;
                    bInsert = true;
                }
            }
            // With no overlap, rt is merged into the already shifted list, so a span ending
            // exactly at X, such as [0,10) with X 10 and width 5, becomes [0,15).
            if (!bInsert)
            {
                AddRect(destList, rt);
            }
        }
        public void InsertShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertRect(_lsShadingRects, rt);
        }
        public void InsertUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertRect(_lsUnderLineRects, rt);
        }
        public void InsertRimRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertRect(_lsRimRects, rt);
        }
        /// <summary>
        /// Opens an unstyled gap of nWidth at X in all three lists, so styled spans after X move
        /// right while the gap itself carries no style.
        /// </summary>
        public void InsertBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertBlank(_lsShadingRects, rt);
            InsertBlank(_lsUnderLineRects, rt);
            InsertBlank(_lsRimRects, rt);
        }
        public void InsertShadingBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertBlank(_lsShadingRects, rt);
        }
        public void InsertRimBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertBlank(_lsRimRects, rt);
        }
        public void InsertUnderLineBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            InsertBlank(_lsUnderLineRects, rt);
        }
        /// <summary>
        /// A span that strictly straddles rt.Left is split: the part before X stays, and the rest
        /// is re-added from rt.Right with its length unchanged. Spans starting at or after X move
        /// right by rt.Width, and spans ending at or before X stay. Example: [0,20),[30,40) with a
        /// blank at X 5, width 3 give [0,5),[8,23),[33,43).
        /// </summary>
        private void InsertBlank(List<Rectangle> destList, Rectangle rt)
        {
            // An empty list has nothing to shift or split, and the blank adds no span.
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                if (rtPos.Left < rt.Left && rtPos.Right > rt.Left)
                {
                    // The tail takes Top and Height from rt, not from the split span.
                    Rectangle rtNew = new Rectangle(rt.Right, rt.Top, rtPos.Right - rt.Left, rt.Height);
                    rtPos.Width = rt.Left - rtPos.Left;
                    destList[i] = rtPos;
                    destList.Insert(i + 1, rtNew);
                    // Skips the new tail, which starts after rt.Left and would otherwise be
                    // shifted again by rt.Width on the next pass.
                    i++;
                }
                else if (rtPos.Left >= rt.Left)
                {
                    rtPos.X += rt.Width;
                    destList[i] = rtPos;
                }
            }
        }
        /// <summary>
        /// Removes nWidth units at X from all three lists by shrinking the span that holds X; other
        /// spans keep their positions.
        /// </summary>
        public void DeleteRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            DeleteRect(_lsShadingRects, rt);
            DeleteRect(_lsUnderLineRects, rt);
            DeleteRect(_lsRimRects, rt);

        }
        /// <summary>
        /// Shrinks only the first span that starts at X or holds X strictly inside, by the full
        /// rt.Width, then stops; an X in a gap changes nothing. Example: [0,20) with X 5, width 3
        /// becomes [0,17). The span stays in the list even if its width drops to zero or below,
        /// where EraseRect would remove it.
        /// </summary>
        private void DeleteRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                if (rtPos.Left == rt.Left)
                {
                    rtPos.X = rt.Left;
                    rtPos.Width -= rt.Width;
                    destList[i] = rtPos;
                    return;
                }
                else if (rt.Left > rtPos.Left && rt.Left < rtPos.Right)
                {
                    rtPos.Width -= rt.Width;
                    destList[i] = rtPos;
                    return;
                }
            }
        }
        public void EraseShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            EraseRect(_lsShadingRects, rt);
        }
        public void EraseUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            EraseRect(_lsUnderLineRects, rt);
        }
        public void EraseRimRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            EraseRect(_lsRimRects, rt);
        }
        /// <summary>
        /// Clears the style from [X, X+nWidth) in the first span that starts at X or holds X
        /// inside, without moving any other span. It stops after that one span, so a range running
        /// past the span's end leaves later spans untouched.
        /// </summary>
        private void EraseRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                // The range starts with the span, so the span's start moves to rt.Right: [5,20)
                // erased at 5, width 3 gives [8,20); a width of zero or less drops the span.
                if (rtPos.Left == rt.Left)
                {
                    rtPos.X = rt.Right;
                    rtPos.Width -= rt.Width;
                    if (rtPos.Width <= 0)
                    {
                        destList.RemoveAt(i);
                    }
                    else
                    {
                        destList[i] = rtPos;
                    }
                    return;
                }
                else if (rt.Left > rtPos.Left && rt.Left < rtPos.Right)
                {
                    // The range starts inside the span: any part after rt.Right becomes its own
                    // span, then the span is cut back to end at X. Example: [0,20) erased at 5,
                    // width 3 gives [0,5) and [8,20).
                    if (rtPos.Right > rt.Right)
                    {
                        // The new piece takes Top and Height from rt.
                        Rectangle rtNew = new Rectangle(rt.Right, rt.Top, rtPos.Right - rt.Right, rt.Height);
                        destList.Insert(i + 1, rtNew);
                    }
                    rtPos.Width = rt.Left - rtPos.Left;
                    if (rtPos.Width == 0)
                    {
                        destList.RemoveAt(i);
                    }
                    else
                    {
                        destList[i] = rtPos;
                    }
                    return;
                }
            }
        }
        public void SetUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            SetRect(_lsUnderLineRects, rt);
        }
        public void SetRimRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            SetRect(_lsRimRects, rt);
        }
        public void SetShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            SetRect(_lsShadingRects, rt);
        }
        /// <summary>
        /// Applies the style to rt without moving other spans: it grows a touching or overlapping
        /// span, joins that span with a neighbour it then meets, or places rt alone in order. A
        /// span that already contains rt leaves the list unchanged. The edge-sharing cases come
        /// first because IntersectsWith is false for spans that only touch.
        /// </summary>
        private void SetRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                destList.Add(rt);
                return;
            }
            Rectangle rtPos = new Rectangle();
            for (int i = 0; i < destList.Count; i++)
            {
                rtPos = destList[i];
                // rt ends at this span's start, so the span grows left to rt.Left and is folded
                // into the previous span if that one ends exactly there; a lone [8,12) with rt
                // [5,8) becomes [5,12).
                if (rtPos.Left == rt.Right)
                {
                    rtPos.X = rt.Left;
                    rtPos.Width += rt.Width;
                    if (i != 0)
                    {
                        Rectangle rtPrev = destList[i - 1];
                        if (rtPrev.Right == rtPos.Left)
                        {
                            rtPrev.Width += rtPos.Width;
                            destList[i - 1] = rtPrev;
                            destList.RemoveAt(i);
                            return;
                        }
                    }
                    destList[i] = rtPos;
                    return;
                }
                else if (rtPos.Right == rt.Left)
                {
                    // rt starts at this span's end, so the span grows right and absorbs the next
                    // span if they now meet: [0,5),[8,12) with rt [5,8) gives the single span
                    // [0,12).
                    rtPos.Width += rt.Width;
                    if (i != destList.Count - 1)
                    {
                        Rectangle rtNext = destList[i + 1];
                        if (rtNext.Left == rtPos.Right)
                        {
                            rtPos.Width += rtNext.Width;
                            destList.RemoveAt(i + 1);
                        }

                    }
                    destList[i] = rtPos;
                    return;
                }
                else if (rtPos.Contains(rt))
                {
                    // rt is already covered, so nothing changes.
                    break;
                }
                else if (rtPos.IntersectsWith(rt))
                {
                    // Returns only when no later span starts before rt.Right, so such spans are still checked against rt.
                    rtPos = Rectangle.Union(rtPos, rt);
                    // After the union, a next span starting right at the new end is absorbed:
                    // [0,10),[14,20) with rt [8,14) gives [0,20).
                    if (i < destList.Count - 1)
                    {
                        Rectangle rtNext = destList[i + 1];
                        if (rtPos.Right == rtNext.Left)
                        {
                            rtPos.Width += rtNext.Width;
                            destList.RemoveAt(i + 1);
                        }
                    }
                    destList[i] = rtPos;
                    if (i == destList.Count - 1 || destList[i + 1].Left >= rt.Right)
                    {
                        return;
                    }
                }
                else
                {
                    // rt neither touches nor overlaps this span; before the first span it is
                    // inserted at index 0.
                    if (i == 0 && rt.Right < rtPos.Left)
                    {
                        destList.Insert(i, rt);
                        return;
                    }
                    // At the last span, rt is appended when it lies after it and is otherwise
                    // inserted before it.
                    if (i == destList.Count - 1)
                    {
                        if (rt.Left > rtPos.Right)
                        {
                            destList.Add(rt);
                            return;
                        }
                        else
                        {
                            destList.Insert(i, rt);
                            return;
                        }
                    }
                    Rectangle rtNext = destList[i + 1];
                    // Between two spans rt is inserted only if it clears both; otherwise the scan
                    // goes on to the next span.
                    if (rt.Left > rtPos.Right && rt.Right < rtNext.Left)
                    {
                        destList.Insert(i + 1, rt);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Passes four values per shading span to gd.DrawShading, adding one unit to the far ends.
        /// Unrotated, these are Left, top, Right+1 and top+height+1. The two Escapement2700 types
        /// swap the axes and run the band from top-height-1 to top; Escapement0_Orientation0 and
        /// Escapement900_0rientation2700 use the unrotated layout; any other type swaps the axes
        /// with the band running from top to top+height+1.
        /// </summary>
        public void DrawShading(GDIDraw gd, int top, int height)
        {
            int i = 0;
            Rectangle rt = new Rectangle();
            if (!this.VerticalText)
            {
                for (i = 0; i < _lsShadingRects.Count; i++)
                {
                    rt = _lsShadingRects[i];
                    gd.DrawShading(rt.Left, top, rt.Right + 1, top + height + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 || this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        gd.DrawShading(top - height - 1, rt.Left, top, rt.Right + 1);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 || this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        gd.DrawShading(rt.Left, top , rt.Right + 1, top +height+1 );
                    }
                }
                else
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        gd.DrawShading(top , rt.Left, top+ height + 1, rt.Right + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Fills the same areas as the GDIDraw overload with a black backward-diagonal hatch on a
        /// transparent background; FillRectangle takes a width and height, so Width+1 and height+1
        /// here match the Right+1 and top+height+1 ends there.
        /// </summary>
        public void DrawShading(Graphics g, int top, int height)
        {
            int i = 0;
            Rectangle rt = new Rectangle();
            System.Drawing.Drawing2D.HatchBrush brush=new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal,Color.Black,Color.Transparent);
            if (!this.VerticalText)
            {
                for (i = 0; i < _lsShadingRects.Count; i++)
                {
                    rt = _lsShadingRects[i];
                    g.FillRectangle(brush, rt.Left, top, rt.Width + 1, height + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 || this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        g.FillRectangle(brush, top - height - 1, rt.Left, height + 1, rt.Width + 1);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 || this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        g.FillRectangle(brush, rt.Left, top, rt.Width+ 1, height + 1);
                    }
                }
                else
                {
                    for (i = 0; i < _lsShadingRects.Count; i++)
                    {
                        rt = _lsShadingRects[i];
                        g.FillRectangle(brush, top, rt.Left, height + 1, rt.Width + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Draws only the part of each span inside rtClip, always in the unrotated layout whatever
        /// VerticalText says. IntersectsWith and Intersect also compare Y using the stored Y 0 and
        /// height 10, as moved by Offset, rather than top and height, so rtClip must overlap that
        /// band for anything to draw.
        /// </summary>
        public void DrawShading(GDIDraw gd, int top, int height, Rectangle rtClip)
        {
            int i = 0;
            Rectangle rt = new Rectangle();
            for (i = 0; i < _lsShadingRects.Count; i++)
            {
                rt = _lsShadingRects[i];
                if (rt.IntersectsWith(rtClip))
                {
                    // Intersect trims the span to the clip, so the Left and Right passed on are
                    // the visible part only.
                    rt.Intersect(rtClip);
                    gd.DrawShading(rt.Left, top, rt.Right + 1, top + height + 1);
                }
            }
        }
        /// <summary>
        /// Sets gd's pen width to at least 1, then outlines each rim span with the same axis
        /// choices as DrawShading, but without the extra unit on the far ends.
        /// </summary>
        public void DrawRim(GDIDraw gd, int top, int height, int nPenWidth)
        {
            gd.PenWidth = Math.Max(1, nPenWidth);
            int i = 0;
            Rectangle rt = new Rectangle();
            if (!this.VerticalText)
            {
                for (i = 0; i < _lsRimRects.Count; i++)
                {
                    rt = _lsRimRects[i];
                    gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 || this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < _lsRimRects.Count; i++)
                    {
                        rt = _lsRimRects[i];
                        gd.DrawRectangle(top - height, rt.Left, top, rt.Right);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    for (i = 0; i < _lsRimRects.Count; i++)
                    {
                        rt = _lsRimRects[i];
                        gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < _lsRimRects.Count; i++)
                    {
                        rt = _lsRimRects[i];
                        gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                    }
                }
                else
                {
                    for (i = 0; i < _lsRimRects.Count; i++)
                    {
                        rt = _lsRimRects[i];
                        gd.DrawRectangle(top, rt.Left, top + height, rt.Right);
                    }
                }

            }
        }
        /// <summary>
        /// Draws the four edges one at a time, so a span cut by the clip gets no side edge where it
        /// is cut. A side edge is drawn only where the span's end lies inside the clip.
        /// </summary>
        public void DrawRim(GDIDraw gd, int top, int height, int nPenWidth, Rectangle rtClip)
        {
            // The pen width is kept at 1 or more, as in the unclipped overload.
            gd.PenWidth = Math.Max(1, nPenWidth);
            int i = 0;
            Rectangle rt = new Rectangle();
            for (i = 0; i < _lsRimRects.Count; i++)
            {
                rt = _lsRimRects[i];
                // The clip test runs before Y is replaced, so it compares the stored Y band
                // against rtClip.
                if (rt.IntersectsWith(rtClip))
                {
                    // From here Top and Bottom are the caller's band, top to top+height.
                    rt.Y = top;
                    rt.Height = height;
                    if (rt.Left >= rtClip.Left)
                    {
                        gd.DrawLine(rt.Left, rt.Top, rt.Left, rt.Bottom);
                    }
                    // The top and bottom edges are cut to the clip's X range.
                    gd.DrawLine(Math.Max(rt.Left, rtClip.Left), rt.Top, Math.Min(rt.Right, rtClip.Right), rt.Top);
                    if (rt.Right <= rtClip.Right)
                    {
                        // The right and bottom edges sit one unit inside Right and Bottom, and the
                        // right edge starts one unit below Top.
                        gd.DrawLine(rt.Right - 1, rt.Top+1, rt.Right - 1, rt.Bottom);
                    }
                    gd.DrawLine(Math.Max(rt.Left, rtClip.Left), rt.Bottom - 1, Math.Min(rt.Right, rtClip.Right), rt.Bottom - 1);
                }
            }
        }
        /// <summary>
        /// Passes each underline span to gd.DrawBlackRectangle one unit high at y when unrotated,
        /// and for Escapement0_Orientation0 and Escapement900_0rientation2700. nWidth, raised to at
        /// least 1, sets the thickness only in the swapped layouts: the two Escapement2700 types
        /// extend it from y toward smaller X, and any other type toward larger X.
        /// </summary>
        public void DrawUnderLine(GDIDraw gd, int y, int nWidth)
        {
            int i = 0;
            Rectangle rt = new Rectangle();
            if (!this.VerticalText)
            {
                for (i = 0; i < _lsUnderLineRects.Count; i++)
                {
                    rt = _lsUnderLineRects[i];
                    gd.DrawBlackRectangle(rt.Left, y, rt.Right, y + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 || this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < _lsUnderLineRects.Count; i++)
                    {
                        rt = _lsUnderLineRects[i];
                        gd.DrawBlackRectangle(y, rt.Left, y - Math.Max(1, nWidth), rt.Right);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 || this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < _lsUnderLineRects.Count; i++)
                    {
                        rt = _lsUnderLineRects[i];
                        gd.DrawBlackRectangle(rt.Left, y, rt.Right, y + 1);
                    }
                }
                else
                {
                    for (i = 0; i < _lsUnderLineRects.Count; i++)
                    {
                        rt = _lsUnderLineRects[i];
                        gd.DrawBlackRectangle(y, rt.Left, y + Math.Max(1, nWidth), rt.Right);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the unrotated layout only, ignoring VerticalText and nWidth; each span that meets
        /// rtClip is cut to the clip's X range and drawn one unit high at y. The clip test compares
        /// the stored Y band, not y.
        /// </summary>
        public void DrawUnderLine(GDIDraw gd, int y, int nWidth, Rectangle rtClip)
        {
            int i = 0;
            Rectangle rt = new Rectangle();
            for (i = 0; i < _lsUnderLineRects.Count; i++)
            {
                rt = _lsUnderLineRects[i];
                if (rt.IntersectsWith(rtClip))
                {
                    gd.DrawBlackRectangle(Math.Max(rt.Left, rtClip.Left), y, Math.Min(rt.Right, rtClip.Right), y + 1);
                }
            }
        }
        /// <summary>
        /// Empties all three lists and releases their spare capacity with TrimExcess; VerticalText
        /// and VerticalType keep their values.
        /// </summary>
        public void Clear()
        {
            _lsRimRects.Clear();
            _lsRimRects.TrimExcess();
            _lsShadingRects.Clear();
            _lsShadingRects.TrimExcess();
            _lsUnderLineRects.Clear();
            _lsUnderLineRects.TrimExcess();
        }
    }
}
