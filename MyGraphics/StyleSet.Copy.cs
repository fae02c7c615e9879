/*
 * Keeps three sets of horizontal spans, for shading, a rim frame and an underline, and draws them
 * around a line of text. Each span is a Rectangle whose X and Width carry the span. Every public
 * Add, Insert, Erase, Set and Delete method fixes Y at 0 and Height at 10, and the draw methods
 * take the band's real position from their own arguments. Editing goes through private helpers
 * that work on one list: AddRect and SetRect merge touching or overlapping spans and insert the
 * rest by position, InsertRect and InsertBlank grow or shift spans to make room, and EraseRect and
 * DeleteRect cut spans down. Offset and Copy act on all three lists, and the draw overloads
 * without a clip turn the axes when VerticalText is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
    /// <summary>
    /// Serializable, so the three span lists and the two vertical-text settings travel with the
    /// object.
    /// </summary>
    [Serializable()]
    public class StyleSet
    {
        /// <summary>
        /// The helpers pick insert positions by comparing a new span with its neighbours, so they
        /// expect each list to stay ordered by X. Unlike the other two lists, this one has no
        /// public getter and is reached only through the methods here.
        /// </summary>
        private List<Rectangle> _lsShadingRects = new List<Rectangle>();
        private List<Rectangle> _lsRimRects = new List<Rectangle>();
        private List<Rectangle> _lsUnderLineRects = new List<Rectangle>();

        public StyleSet()
        {
        }

        /// <summary>
        /// Only the draw overloads without a clip rectangle read this flag and VerticalType; the
        /// clip overloads always draw horizontally.
        /// </summary>
        private bool _bVerticalText = false;
        public bool VerticalText
        {
            get
            {
                return _bVerticalText;
            }
            set
            {
                _bVerticalText = value;
            }
        }

        /// <summary>
        /// Layout used when VerticalText is switched on without a type being set.
        /// </summary>
        private VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;
        public VerticalTextType VerticalType
        {
            get
            {
                return _verticalType;
            }
            set
            {
                _verticalType = value;
            }
        }


        /// <summary>
        /// Returns the live list, not a copy, so changes a caller makes go straight into this
        /// StyleSet and take part in later merges.
        /// </summary>
        public List<Rectangle> LsRimRects
        {
            get
            {
                return this._lsRimRects;
            }
        }

        public List<Rectangle> LsUnderLineRects
        {
            get
            {
                return this._lsUnderLineRects;
            }
        }


        /// <summary>
        /// Rectangle is a value type, so AddRange over the arrays gives the new object its own span
        /// values; a later Offset or edit on one object does not move the other's spans.
        /// </summary>
        public StyleSet Copy()
        {
            StyleSet st = new StyleSet();
            st.VerticalText = this._bVerticalText;
            st._verticalType = this._verticalType;
            st._lsRimRects.AddRange(this._lsRimRects.ToArray());
            st._lsShadingRects.AddRange(this._lsShadingRects.ToArray());
            st._lsUnderLineRects.AddRange(this._lsUnderLineRects.ToArray());
            return st;
        }

        /// <summary>
        /// The list indexer returns a copy of the Rectangle struct, so each span is read into rt,
        /// moved, and written back; moving only the copy would leave the list unchanged. cy also
        /// moves Y, which the clip overloads of the draw methods test against their clip rectangle.
        /// </summary>
        public void Offset(int cx, int cy)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            for (i = 0; i < this._lsRimRects.Count; i++)
            {
                rt = this._lsRimRects[i];
                rt.Offset(cx, cy);
                this._lsRimRects[i] = rt;
            }
            for (i = 0; i < this._lsShadingRects.Count; i++)
            {
                rt = this._lsShadingRects[i];
                rt.Offset(cx, cy);
                this._lsShadingRects[i] = rt;
            }
            for (i = 0; i < this._lsUnderLineRects.Count; i++)
            {
                rt = this._lsUnderLineRects[i];
                rt.Offset(cx, cy);
                this._lsUnderLineRects[i] = rt;
            }
        }

        /// <summary>
        /// Adds one span to an ordered list, joining it to the first stored span it touches or
        /// overlaps, or else inserting it where it falls between neighbours; the loop stops at the
        /// first span that takes it. Example: with [0,10) and [20,30) stored, adding X=12 width 3
        /// finds 12 &gt; 10 at index 0 and 15 &lt; 20 for the next span, so it is inserted at index
        /// 1.
        /// </summary>
        private void AddRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                destList.Add(rt);
            }
            else
            {
                Rectangle destRt = Rectangle.Empty;
                for (int i = 0; i < destList.Count; i++)
                {
                    destRt = destList[i];
                    // The new span ends where this one starts, so this span widens leftwards:
                    // stored X=10 width 10 plus new X=5 width 5 gives X=5 width 15.
                    if (destRt.Left == rt.Right)
                    {
                        destRt.X = rt.Left;
                        destRt.Width += rt.Width;
                        destList[i] = destRt;
                        break;
                    }
                    else if (destRt.Right == rt.Left)
                    {
                        // The new span starts where this one ends, so only the width grows.
                        destRt.Width += rt.Width;
                        destList[i] = destRt;
                        break;
                    }
                    else if (destRt.Right > rt.Left && destRt.IntersectsWith(rt))
                    {
                        // Overlap: Union keeps the outer bounds of both, so shared width is not
                        // counted twice.
                        destRt = Rectangle.Union(destRt, rt);
                        destList[i] = destRt;
                        break;
                    }
                    else if (rt.Right < destRt.Left)
                    {
                        // The new span lies wholly before this one with a gap; at the head of the
                        // list it simply goes first.
                        if (i == 0)
                        {
                            destList.Insert(i, rt);
                            break;
                        }
                        else
                        {
                            if (destList[i - 1].Right > rt.Left)
                            {
                                destList.Insert(i, rt);
                                break;
                            }
                        }
                    }
                    else if (rt.Left > destRt.Right)
                    {
                        // The new span lies wholly after this one. At the tail it is appended;
                        // otherwise it goes in only if it also ends before the next span starts.
                        // If it ends exactly at the next span's left, the loop moves on and the
                        // touching-left branch widens that next span on the following pass.
                        if (i == destList.Count - 1)
                        {
                            destList.Add(rt);
                            break;
                        }
                        else
                        {
                            Rectangle rtTemp = destList[i + 1];
                            if (rt.Right < rtTemp.Left)
                            {
                                destList.Insert(i + 1, rt);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each Add method builds a span at Y 0 with height 10 so all stored spans share one band;
        /// only X and width take part in merging.
        /// </summary>
        public void AddShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.AddRect(this._lsShadingRects, rt);
        }

        public void AddUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.AddRect(this._lsUnderLineRects, rt);
        }

        public void AddRimRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.AddRect(this._lsRimRects, rt);
        }

        /// <summary>
        /// Spans starting at or after the range's right end are pushed right by its width, and any
        /// span the range overlaps grows by it. If no span overlapped, the range is then added with
        /// AddRect into the room the shift made. Example: [0,10),[20,30) with X=12 width 3: the
        /// second span moves to [23,33), neither overlaps, and AddRect places [12,15) between them.
        /// </summary>
        private void InsertRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                destList.Add(rt);
            }
            else
            {
                bool hadInsert = false;
                Rectangle destRt = Rectangle.Empty;
                for (int i = 0; i < destList.Count; i++)
                {
                    destRt = destList[i];
                    // Right edges are exclusive, so a span starting exactly at rt.Right is
                    // shifted, not grown.
                    if (destRt.Left >= rt.Right)
                    {
                        destRt.X += rt.Width;
                        destList[i] = destRt;
                    }
                    else if (destRt.Contains(rt) || destRt.IntersectsWith(rt))
                    {
                        // IntersectsWith is false for spans that only touch, so a range starting
                        // at a span's right edge does not grow it here; it falls through to
                        // AddRect, which can join it there. The loop does not stop, so every
                        // overlapped span grows.
                        destRt.Width += rt.Width;
                        destList[i] = destRt;
                        hadInsert = true;
                    }
                }
                if (!hadInsert)
                {
                    this.AddRect(destList, rt);
                }
            }
        }

        public void InsertShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertRect(this._lsShadingRects, rt);
        }

        public void InsertUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertRect(this._lsUnderLineRects, rt);
        }

        public void InsertRimRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertRect(this._lsRimRects, rt);
        }

        /// <summary>
        /// Opens an empty gap of nWidth at X in all three lists, so every kind of span after X
        /// moves right together.
        /// </summary>
        public void InsertBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertBlank(this._lsShadingRects, rt);
            this.InsertBlank(this._lsUnderLineRects, rt);
            this.InsertBlank(this._lsRimRects, rt);
        }

        public void InsertShadingBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertBlank(this._lsShadingRects, rt);
        }

        public void InsertRimBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertBlank(this._lsRimRects, rt);
        }

        public void InsertUnderLineBlank(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.InsertBlank(this._lsUnderLineRects, rt);
        }

        /// <summary>
        /// A span that straddles X is split: its left part ends at X and the rest is moved past the
        /// gap with its length kept. Example: [10,30) with a blank at X=15 width 5 becomes [10,15)
        /// and [20,35), the new piece starting at rt.Right 20 with width 30 - 15 = 15. Spans
        /// starting at or after X move right by the gap's width; spans ending at or before X stay.
        /// </summary>
        private void InsertBlank(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle destRt = Rectangle.Empty;
            for (int i = 0; i < destList.Count; i++)
            {
                destRt = destList[i];
                if (destRt.Left < rt.Left && destRt.Right > rt.Left)
                {
                    Rectangle newRt = new Rectangle(rt.Right, rt.Top, destRt.Right - rt.Left, rt.Height);
                    destRt.Width = rt.Left - destRt.Left;
                    destList[i] = destRt;
                    destList.Insert(i + 1, newRt);
                    // Skips the piece just inserted, which already lies past the gap and must not
                    // be shifted again by the next branch.
                    i++;
                }
                else if (destRt.Left >= rt.Left)
                {
                    destRt.X += rt.Width;
                    destList[i] = destRt;
                }
            }
        }

        /// <summary>
        /// Removes nWidth at X from all three lists.
        /// </summary>
        public void DeleteRects(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.DeleteRect(this._lsShadingRects, rt);
            this.DeleteRect(this._lsUnderLineRects, rt);
            this.DeleteRect(this._lsRimRects, rt);
        }

        /// <summary>
        /// Shortens only the first span that begins at X or has X strictly inside it, by the full
        /// deleted width, and then stops; spans after it keep their positions.
        /// </summary>
        private void DeleteRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle destRt = Rectangle.Empty;
            for (int i = 0; i < destList.Count; i++)
            {
                destRt = destList[i];
                if (destRt.Left == rt.Left)
                {
                    destRt.X = rt.Left;
                    destRt.Width -= rt.Width;
                    destList[i] = destRt;
                    break;
                }
                else if ((rt.Left > destRt.Left) && (rt.Left < destRt.Right))
                {
                    destRt.Width -= rt.Width;
                    destList[i] = destRt;
                    break;
                }
            }
        }

        public void EraseShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.EraseRect(this._lsShadingRects, rt);
        }

        public void EraseUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.EraseRect(this._lsUnderLineRects, rt);
        }

        public void EraseRimRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.EraseRect(this._lsRimRects, rt);
        }

        /// <summary>
        /// Clears the range from the first span that starts at X or contains X, leaving every other
        /// span where it is. Example: erasing X=15 width 5 from [10,30) leaves [10,15) and [20,30).
        /// </summary>
        private void EraseRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                return;
            }
            Rectangle destRt = Rectangle.Empty;
            for (int i = 0; i < destList.Count; i++)
            {
                destRt = destList[i];
                if (destRt.Left == rt.Left)
                {
                    // The range starts at the span's left, so the front is cut: [10,30) minus X=10
                    // width 5 becomes [15,30). Width drops by the whole erased width, so a span
                    // with nothing left, or an erase at least as long as the span, removes it.
                    destRt.X = rt.Right;
                    destRt.Width -= rt.Width;
                    if (destRt.Width <= 0)
                    {
                        destList.RemoveAt(i);
                    }
                    else
                    {
                        destList[i] = destRt;
                    }
                    break;
                }
                else if ((rt.Left > destRt.Left) && (rt.Left < destRt.Right))
                {
                    // When the span reaches past the erased range, its tail from rt.Right on is
                    // kept as a new span; it goes in at i + 1, so index i still holds the span
                    // being cut.
                    if (destRt.Right > rt.Right)
                    {
                        Rectangle rtNew = new Rectangle(rt.Right, rt.Top, destRt.Right - rt.Right, rt.Height);
                        destList.Insert(i + 1, rtNew);
                    }
                    // The remaining head runs from the span's left up to X.
                    destRt.Width = rt.Left - destRt.Left;
                    if (destRt.Width == 0)
                    {
                        destList.RemoveAt(i);
                    }
                    else
                    {
                        destList[i] = destRt;
                    }
                    break;
                }
            }
        }

        public void SetUnderLineRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.SetRect(this._lsUnderLineRects, rt);
        }

        public void SetRimRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.SetRect(this._lsRimRects, rt);
        }

        public void SetShadingRect(int X, int nWidth)
        {
            Rectangle rt = new Rectangle(X, 0, nWidth, 10);
            this.SetRect(this._lsShadingRects, rt);
        }

        /// <summary>
        /// Like AddRect it merges the range with a touching or overlapping span or inserts it in
        /// order, but after widening it also joins the neighbour the result now meets, so two spans
        /// bridged by the range become one. A range already inside a span changes nothing.
        /// </summary>
        private void SetRect(List<Rectangle> destList, Rectangle rt)
        {
            if (destList.Count == 0)
            {
                destList.Add(rt);
            }
            else
            {
                Rectangle destRt = Rectangle.Empty;
                for (int i = 0; i < destList.Count; i++)
                {
                    destRt = destList[i];
                    if (destRt.Left == rt.Right)
                    {
                        // The range touches this span's left, so the span widens leftwards. If the
                        // previous span ends exactly where the widened span now starts, the two
                        // are merged into the previous one and this entry is removed.
                        destRt.X = rt.Left;
                        destRt.Width += rt.Width;
                        if (i != 0)
                        {
                            Rectangle destRtTemp = destList[i - 1];
                            if (destRtTemp.Right == destRt.Left)
                            {
                                destRtTemp.Width += destRt.Width;
                                destList[i - 1] = destRtTemp;
                                destList.RemoveAt(i);
                            }
                            else
                            {
                                destList[i] = destRt;
                            }
                        }
                        else
                        {
                            destList[i] = destRt;
                        }
                        break;
                    }
                    else if (destRt.Right == rt.Left)
                    {
                        // Example: [0,10) and [15,20) with X=10 width 5: the first span grows to
                        // [0,15), then meets the next span's left at 15 and absorbs it into
                        // [0,20).
                        destRt.Width += rt.Width;
                        if (i != destList.Count - 1)
                        {
                            Rectangle destRtTemp = destList[i + 1];
                            if (destRtTemp.Left == destRt.Right)
                            {
                                destRt.Width += destRtTemp.Width;
                                destList.RemoveAt(i + 1);
                            }
                            destList[i] = destRt;
                        }
                        else
                        {
                            destList[i] = destRt;
                        }
                        break;
                    }
                    else if (destRt.Contains(rt))
                        break;
                    else if (destRt.IntersectsWith(rt))
                    {
                        // The span is united with the range and joined to a next span it now
                        // touches, and the loop then stops.
                        destRt = Rectangle.Union(destRt, rt);
                        // Example: [0,10) and [20,30) with X=5 width 15 unite to [0,20), whose
                        // right end meets 20, so the next span is folded in to give [0,30).
                        if (i < destList.Count - 1)
                        {
                            Rectangle destRtTemp = destList[i + 1];
                            if (destRt.Right == destRtTemp.Left)
                            {
                                destRt.Width += destRtTemp.Width;
                                destList.RemoveAt(i + 1);
                            }
                        }
                        destList[i] = destRt;
                        break;
                    }
                    else if (i == 0 && rt.Right < destRt.Left)
                    {
                        // Wholly before the first span with a gap, so it goes to the front.
                        destList.Insert(i, rt);
                        break;
                    }
                    else if (i == destList.Count - 1)
                    {
                        // At the last span with no other match, a range starting after it is
                        // appended and anything else is put before it.
                        if (rt.Left > destRt.Right)
                        {
                            destList.Add(rt);
                        }
                        else
                        {
                            destList.Insert(i, rt);
                        }
                        break;
                    }
                    else
                    {
                        // Between two spans it is inserted only when it leaves a gap on both
                        // sides; otherwise the loop goes on to the next span.
                        Rectangle destRtTemp = destList[i + 1];
                        if (rt.Left > destRt.Right && rt.Right < destRtTemp.Left)
                        {
                            destList.Insert(i + 1, rt);
                            break;
                        }
                    }
                }
            }
        }

        
        /// <summary>
        /// Horizontally, each shading span is passed from rt.Left, top to rt.Right + 1, top +
        /// height + 1. For vertical text the span's X range runs down the Y axis and the band moves
        /// onto X. For the two Escapement2700 types it lies from top - height - 1 to top.
        /// Escapement0_Orientation0 and Escapement900_0rientation2700 keep the horizontal layout,
        /// and any other type lies from top to top + height + 1.
        /// </summary>
        public void DrawShading(GDIDraw gd, int top, int height)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            if (!this.VerticalText)
            {
                for (i = 0; i < this._lsShadingRects.Count; i++)
                {
                    rt = this._lsShadingRects[i];
                    gd.DrawShading(rt.Left, top, rt.Right + 1, top + height + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                    this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        gd.DrawShading(top - height - 1, rt.Left, top, rt.Right + 1);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                    this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        gd.DrawShading(rt.Left, top, rt.Right + 1, top + height + 1);
                    }
                }
                else
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        gd.DrawShading(top, rt.Left, top + height + 1, rt.Right + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as the GDIDraw overload, filled with a black backward-diagonal hatch on a
        /// transparent background, so what is already drawn shows between the hatch lines.
        /// FillRectangle takes a width and height, hence rt.Width + 1 and height + 1 to cover the
        /// same area as the corner pairs given to GDIDraw.
        /// </summary>
        public void DrawShading(Graphics g, int top, int height)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            HatchBrush hb = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, Color.Black, Color.Transparent);
            if (!this.VerticalText)
            {
                for (i = 0; i < this._lsShadingRects.Count; i++)
                {
                    rt = this._lsShadingRects[i];
                    g.FillRectangle(hb, rt.Left, top, rt.Width + 1, height + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                    this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        g.FillRectangle(hb, top - height - 1, rt.Left, height + 1, rt.Width + 1);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                    this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        g.FillRectangle(hb, rt.Left, top, rt.Width + 1, height + 1);
                    }
                }
                else
                {
                    for (i = 0; i < this._lsShadingRects.Count; i++)
                    {
                        rt = this._lsShadingRects[i];
                        g.FillRectangle(hb, top, rt.Left, height + 1, rt.Width + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal only, whatever VerticalText says, and each span is cut to the clip before
        /// drawing. IntersectsWith also compares Y, and spans added here sit at Y 0 with height 10
        /// unless Offset moved them, so rtClip must overlap that band vertically or nothing is
        /// drawn. The band drawn is still top to top + height + 1.
        /// </summary>
        public void DrawShading(GDIDraw gd, int top, int height, Rectangle rtClip)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            for (i = 0; i < this._lsShadingRects.Count; i++)
            {
                rt = this._lsShadingRects[i];
                if (rt.IntersectsWith(rtClip))
                {
                    rt.Intersect(rtClip);
                    gd.DrawShading(rt.Left, top, rt.Right + 1, top + height + 1);
                }
            }
        }


        /// <summary>
        /// The pen width is at least 1, so 0 or a negative value still gives a visible line. Unlike
        /// shading, the far corner is rt.Right and top + height with no + 1. The Escapement2700
        /// types frame from top - height to top, Escapement0_Orientation0 and
        /// Escapement900_0rientation2700 keep the horizontal layout, and other types go from top to
        /// top + height.
        /// </summary>
        public void DrawRim(GDIDraw gd, int top, int height, int nPenWidth)
        {
            gd.PenWidth = Math.Max(1, nPenWidth);
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            if (!this.VerticalText)
            {
                for (i = 0; i < this._lsRimRects.Count; i++)
                {
                    rt = this._lsRimRects[i];
                    gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                    this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < this._lsRimRects.Count; i++)
                    {
                        rt = this._lsRimRects[i];
                        gd.DrawRectangle(top - height, rt.Left, top, rt.Right);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    for (i = 0; i < this._lsRimRects.Count; i++)
                    {
                        rt = this._lsRimRects[i];
                        gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < this._lsRimRects.Count; i++)
                    {
                        rt = this._lsRimRects[i];
                        gd.DrawRectangle(rt.Left, top, rt.Right, top + height);
                    }
                }
                else
                {
                    for (i = 0; i < this._lsRimRects.Count; i++)
                    {
                        rt = this._lsRimRects[i];
                        gd.DrawRectangle(top, rt.Left, top + height, rt.Right);
                    }
                }
            }
        }

        /// <summary>
        /// For a span cut by the clip, the left or right edge is drawn only where the span really
        /// ends inside the clip. A frame split across two clip areas therefore shows no edge at
        /// the cut. Top and bottom lines are limited to the clip.
        /// </summary>
        public void DrawRim(GDIDraw gd, int top, int height, int nPenWidth, Rectangle rtClip)
        {
            gd.PenWidth = Math.Max(1, nPenWidth);
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            for (i = 0; i < this._lsRimRects.Count; i++)
            {
                rt = this._lsRimRects[i];
                if (rt.IntersectsWith(rtClip))
                {
                    // The band comes from the arguments only after the clip test, which still used
                    // the span's stored Y.
                    rt.Y = top;
                    rt.Height = height;
                    if (rt.Left >= rtClip.Left)
                    {
                        gd.DrawLine(rt.Left, rt.Top, rt.Left, rt.Bottom);
                    }
                    // Top line limited to the clip: for span [10,50) and a clip from X 30 to 80 it
                    // runs from 30 to 50, and the left edge above was skipped because 10 < 30.
                    gd.DrawLine(Math.Max(rt.Left, rtClip.Left), rt.Top, Math.Min(rt.Right, rtClip.Right), rt.Top);
                    if (rt.Right <= rtClip.Right)
                    {
                        // The right and bottom lines sit one unit inside rt.Right and rt.Bottom,
                        // on the span's last column and row.
                        gd.DrawLine(rt.Right - 1, rt.Top + 1, rt.Right - 1, rt.Bottom);
                    }
                    gd.DrawLine(Math.Max(rt.Left, rtClip.Left), rt.Bottom - 1, Math.Min(rt.Right, rtClip.Right), rt.Bottom - 1);

                }
            }
        }

        /// <summary>
        /// Horizontal text gets a bar one unit tall from y to y + 1, and nWidth is not used. For
        /// the Escapement2700 types the bar runs from y back to y - nWidth, at least 1 thick.
        /// Escapement0_Orientation0 and Escapement900_0rientation2700 keep the one-unit horizontal
        /// bar, and other types run from y to y + nWidth.
        /// </summary>
        public void DrawUnderLine(GDIDraw gd, int y, int nWidth)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            if (!this.VerticalText)
            {
                for (i = 0; i < this._lsUnderLineRects.Count; i++)
                {
                    rt = this._lsUnderLineRects[i];
                    gd.DrawBlackRectangle(rt.Left, y, rt.Right, y + 1);
                }
            }
            else
            {
                if (this.VerticalType == VerticalTextType.Escapement2700_Orientation2700 ||
                    this.VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    for (i = 0; i < this._lsUnderLineRects.Count; i++)
                    {
                        rt = this._lsUnderLineRects[i];
                        gd.DrawBlackRectangle(y, rt.Left, y - Math.Max(1, nWidth), rt.Right);
                    }
                }
                else if (this.VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                    this.VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    for (i = 0; i < this._lsUnderLineRects.Count; i++)
                    {
                        rt = this._lsUnderLineRects[i];
                        gd.DrawBlackRectangle(rt.Left, y, rt.Right, y + 1);
                    }
                }
                else
                {
                    for (i = 0; i < this._lsUnderLineRects.Count; i++)
                    {
                        rt = this._lsUnderLineRects[i];
                        gd.DrawBlackRectangle(y, rt.Left, y + Math.Max(1, nWidth), rt.Right);
                    }
                }
            }
        }
        /// <summary>
        /// Clipped variant, horizontal only and one unit tall whatever nWidth is; each span is cut
        /// to the clip's X range. Like the other clip overloads, it draws nothing unless rtClip
        /// overlaps the spans' stored Y band.
        /// </summary>
        public void DrawUnderLine(GDIDraw gd, int y, int nWidth, Rectangle rtClip)
        {
            int i = 0;
            Rectangle rt = Rectangle.Empty;
            for (i = 0; i < this._lsUnderLineRects.Count; i++)
            {
                rt = this._lsUnderLineRects[i];
                if (rt.IntersectsWith(rtClip))
                {
                    gd.DrawBlackRectangle(Math.Max(rt.Left, rtClip.Left), y, Math.Min(rt.Right, rtClip.Right), y + 1);
                }
            }
        }

        /// <summary>
        /// TrimExcess after Clear also gives back each list's spare capacity.
        /// </summary>
        public void Clear()
        {
            this._lsRimRects.Clear();
            this._lsRimRects.TrimExcess();
            this._lsShadingRects.Clear();
            this._lsShadingRects.TrimExcess();
            this._lsUnderLineRects.Clear();
            this._lsUnderLineRects.TrimExcess();
        }
    }
}
