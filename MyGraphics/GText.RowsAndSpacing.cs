/*
 * Maps screen points to character positions (paragraph, row and character within the row) in a
 * paragraph-based text object, for horizontal text and for two rotated vertical layouts. It also
 * sorts points into nine regions around the text box, pulls selected text and character items out
 * of a sorted range, steps a character index forward and backward, and reads or changes row
 * spacing with undo records. The work is shared through _paragraphItems, the box corner
 * _ptTopLeft, the selection _urSelectedRange and the caret index _ciCurrent. Most public entry
 * points take lock(this) and then hand per-paragraph work to the paragraph objects. In a
 * CharIndex, SubIndex -1 means the position before the first character of the row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Windows;
namespace MyGraphics
{
    public partial class GText : GBase
    {
        #region 公有属性
        //文本对齐方式设置函数
        public void SetTextAlign(TextAlign align)
        {
            // Returning early when the alignment is unchanged skips re-running the layout routine
            // for nothing.
            if (_ntextalign == align)
            {
                return;
            }
            // For Center and Left the layout routine runs first and the field is stored
            // afterwards; that stored value is what the early return compares against on the next
            // call.
            switch (align)
            {
                case TextAlign.Center:
                    CenterCenter();
                    _ntextalign = TextAlign.Center;
                    break;
                case TextAlign.Left:
                    LeftCenter();
                    _ntextalign = TextAlign.Left;
                    break;
                case TextAlign.Right:
                    break;
                case TextAlign.Decentralization:
                    break;
                default:
                    return;
            }
        }
        #endregion
        #region 坐标、文本和图形之间的转换
        //指定坐标展开的的是第几段的第几行
        //得出,与该点最近的字符与该点的位置偏差最小
        CharIndex PointToIndex(Point pt)
        {
            // The whole lookup runs under lock(this), so paragraph layout cannot change while the
            // index is worked out; the result starts as (0,0,-1), the position before the first
            // character of the text.
            lock (this)
            {
                //输出变量
                CharIndex index = new CharIndex(0, 0, -1);

                // Vertical types are routed by escapement: the two Escapement2700 types use the
                // right-anchored layout, Escapement0_Orientation0 and
                // Escapement900_0rientation2700 fall through to the horizontal code below, and any
                // other vertical type uses the bottom-anchored layout.
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        return PointToIndexVertical(pt);

                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                    }
                    else
                    {
                        return PointToIndexVertical90(pt);
                    }
                }

                //中间变量
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);//绘制文本矩形区域


                // A point both above and left of the box fails this test and keeps the default
                // (0,0,-1). The branches below follow the region codes of TestPoint: code 1 is the
                // default, codes 2 to 8 are the seven listed cases in order, and code 9
                // (below-right) takes the last character.
                if (pt.Y >= rgn.Top || pt.X >= rgn.Left)
                {
                    //1  文本区域上
                    if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                    {
                        // Above the box only the first row of the first paragraph can be hit, so
                        // ParagraphIndex and RowIndex stay 0 and only the character position along
                        // X is looked up.
                        index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                    }
                    //2    右上角--偏移到首行最后一个字符之后
                    else if (pt.X > rgn.Right && pt.Y < rgn.Top)
                    {
                        // Above-right puts the caret after the last character of the first row;
                        // for an empty row this gives -1.
                        index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                    }
                    //3   文本区域左侧命中情况--偏移到命中段的命中行--首部
                    else if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        // Paragraphs are stacked downward from the box top, each taking its
                        // Height. Example: top 100, heights 20 and 30, pt.Y 125: paragraph 0
                        // covers 100 to 119 and misses, top becomes 120, and paragraph 1 covers
                        // 120 to 149 and is chosen.
                        int top = _ptTopLeft.Y;
                        int lastHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            lastHeight = _paragraphItems[i].Height;
                            if (pt.Y >= top && pt.Y < top + lastHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += lastHeight;
                        }
                        // If no paragraph matched, the loop ends with i equal to Count while
                        // ParagraphIndex is still 0, so the point is given to the last paragraph.
                        // When paragraph 0 matches, both are 0 and nothing changes.
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Left of the box the caret goes to the start of the hit row, before its
                        // first character.
                        index.SubIndex = -1;
                    }
                    //4  文本区域命中情况--偏移到命中段的命中行的命中字符
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        // Same downward paragraph search as the left-side case, followed by a row
                        // lookup and a character lookup inside that paragraph.
                        int top = _ptTopLeft.Y;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.Y >= top && pt.Y < top + rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }

                    //5    位于文本区域右侧命中情况--偏移到命中段的命中行--末尾
                    else if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        // Right of the box: same paragraph and row search, but the caret goes
                        // after the row's last character instead of to the X-nearest character.
                        int top = _ptTopLeft.Y;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.Y >= top && pt.Y < top + rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                    }
                    //6    文本区域左侧下方命中情况--偏移到最后段的最后行--首部
                    else if (pt.X < rgn.Left && pt.Y > rgn.Bottom)
                    {
                        // Below-left goes to the start of the last row of the last paragraph.
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        index.SubIndex = -1;
                    }
                    //7    文本区域中间下方命中情况--偏移到最后段的最后行的命中字符
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                    {
                        // Below the box only the last row is reachable, so only the character
                        // position along X is looked up there.
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }
                    else
                    {
                        // The remaining region, below-right, maps to the very last character of
                        // the text.
                        index = GetLastCharIndex();
                    }
                }

                //垂直显示, 使文本立即更新
                if (VerticalText)
                {
                    // The vertical types reach this point only through the two types that fall
                    // through to the horizontal code; for them the page is repainted right away.
                    InvalidatePage();
                }
                //返回给调用者索引对象的引用
                return index;
            }
        }
        //垂直方向上 指定坐标展开的的是第几段的第几行
        //得出,与该点最近的字符与该点的位置偏差最小
        CharIndex PointToIndexVertical(Point pt)
        {
            // Layout anchored at the right: the box reaches left from _ptTopLeft.X, and paragraphs
            // are stacked right to left.
            lock (this)
            {
                //中间变量
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                // Shifting X by the width makes _ptTopLeft.X the right edge. Example: X 200, Width
                // 50 gives a box from 150 to 200.
                rgn.X = rgn.X - rgn.Width;
                //输出变量
                CharIndex index = new CharIndex(0, 0, -1);

                // A point right of and above the box fails this test and keeps (0,0,-1); the
                // branches follow TestPointVertical codes 2 to 8 in order, and code 9 (left and
                // below) takes the last character.
                if (pt.X <= rgn.Right || pt.Y >= rgn.Top)
                {
                    //1  文本区域右侧
                    if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        // Right of the box lies the first row of the first paragraph, so only the
                        // character position is looked up there.
                        index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                    }
                    //2  文本区域右下方--首行最后一个字符之后
                    else if (pt.X > rgn.Right && pt.Y > rgn.Bottom)
                    {
                        // Right and below goes after the last character of the first row.
                        index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                    }
                    //3  文本区域中间上方
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                    {
                        // Each paragraph covers X from left-Height (excluded) to left (included),
                        // moving leftward. Example: left 200, heights 20 and 30, pt.X 175:
                        // paragraph 0 covers 181 to 200 and misses, left becomes 180, and
                        // paragraph 1 covers 151 to 180 and is chosen.
                        int left = _ptTopLeft.X;
                        int lastHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            lastHeight = _paragraphItems[i].Height;
                            if (pt.X <= left && pt.X > left - lastHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            left = left - lastHeight;
                        }
                        // If nothing matched, i equals Count and the point goes to the last
                        // paragraph, as in the horizontal search.
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Above the box is the start side of each row here, so the caret goes
                        // before the row's first character.
                        index.SubIndex = -1;
                    }
                    //4  文本区域画框命中情况
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        int left = _ptTopLeft.X;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.X <= left && pt.X > left - rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            left = left - rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Inside the box: paragraph by X, then row and character from the point.
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }
                    //5  文本区域中间下方命中情况
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                    {
                        int left = _ptTopLeft.X;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.X <= left && pt.X > left - rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            left = left - rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Below the box is the end side of the rows, so the caret goes after the
                        // hit row's last character.
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                    }
                    //6  指定坐标位于垂直文本的左上方
                    else if (pt.Y < rgn.Top && pt.X < rgn.Left)
                    {
                        // Above-left goes to the start of the last row of the last paragraph.
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        index.SubIndex = -1;
                    }
                    //7  指定坐标与垂直文本的左侧相交
                    else if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        // Left of the box lies the last row, and the character is looked up along
                        // Y.
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }
                    else
                    {
                        // Left and below, the remaining region, maps to the last character of the
                        // text.
                        index = GetLastCharIndex();
                    }
                }
                return index;
            }
        }
        CharIndex PointToIndexVertical90(Point pt)
        {
            // Layout anchored at the bottom: the box reaches upward from _ptTopLeft.Y, and
            // paragraphs are stacked left to right along X.
            lock (this)
            {
                //中间变量
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                // Shifting Y by the height makes _ptTopLeft.Y the bottom edge. Example: Y 300,
                // Height 80 gives a box from 220 to 300.
                rgn.Y = rgn.Y - rgn.Height;
                //输出变量      
                CharIndex index = new CharIndex(0, 0, -1);
                // A point left of and below the box fails this test and keeps (0,0,-1); the
                // branches follow TestPointVertical90 codes 2 to 8 in order, and code 9 (right and
                // above) takes the last character.
                if (pt.X >= rgn.Left || pt.Y <= rgn.Bottom)
                {
                    if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        // Left of the box lies the first row of the first paragraph.
                        index.SubIndex = _paragraphItems[0].PointToSubIndex(0, pt);
                    }
                    else if (pt.Y < rgn.Top && pt.X < rgn.Left)
                    {
                        // Above-left goes after the last character of the first row.
                        index.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                    }

                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                    {
                        // The variable is named top but holds an X position: paragraph i covers X
                        // from top (included) to top+Height (excluded), growing rightward from the
                        // box's left edge.
                        int top = _ptTopLeft.X;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.X >= top && pt.X < top + rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += rowHeight;
                        }
                        // No match means i equals Count, so the last paragraph is used.
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Below the box is the row start in this layout, so the caret goes before
                        // the first character.
                        index.SubIndex = -1;
                    }
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        int top = _ptTopLeft.X;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.X >= top && pt.X < top + rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }
                    else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                    {
                        int top = _ptTopLeft.X;
                        int rowHeight = 0;
                        int i = 0;
                        for (i = 0; i < _paragraphItems.Count; i++)
                        {
                            rowHeight = _paragraphItems[i].Height;
                            if (pt.X >= top && pt.X < top + rowHeight)
                            {
                                index.ParagraphIndex = i;
                                break;
                            }
                            top += rowHeight;
                        }
                        if (index.ParagraphIndex != i)
                        {
                            index.ParagraphIndex = _paragraphItems.Count - 1;
                        }
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].PointToRowIndex(pt);
                        // Above the box is the row end, so the caret goes after the hit row's last
                        // character.
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1;
                    }
                    else if (pt.X > rgn.Right && pt.Y > rgn.Bottom)
                    {
                        // Below-right goes to the start of the last row of the last paragraph.
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        index.SubIndex = -1;
                    }
                    else if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                    {
                        index.ParagraphIndex = _paragraphItems.Count - 1;
                        index.RowIndex = _paragraphItems[index.ParagraphIndex].RowCount - 1;
                        // Right of the box lies the last row, and the character is looked up along
                        // Y.
                        index.SubIndex = _paragraphItems[index.ParagraphIndex].PointToSubIndex(index.RowIndex, pt);
                    }
                    else
                    {
                        // Right and above, the remaining region, maps to the last character.
                        index = GetLastCharIndex();
                    }
                }
                return index;
            }
        }

        //判断指定坐标位于文本区域的哪个方位(1-9)
        int TestPoint(Point pt)
        {
            // Returns a region code from 1 to 9, using the same per-type routing as PointToIndex,
            // so both methods always agree on which layout applies.
            lock (this)
            {
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        return TestPointVertical(pt);

                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                    }
                    else
                    {
                        return TestPointVertical90(pt);
                    }
                }
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                int test = 1;
                // Codes run row by row: 1 to 3 above (left, within, right), 4 to 6 level with the
                // box, 7 to 9 below. The tests cover every point, with edges counted as inside.
                if (pt.Y < rgn.Top && pt.X < rgn.Left)
                {
                    test = 1;
                }
                else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                {
                    test = 2;
                }
                else if (pt.X > rgn.Right && pt.Y < rgn.Top)
                {
                    test = 3;
                }
                else if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    test = 4;
                }
                else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    test = 5;
                }
                else if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    test = 6;
                }
                else if (pt.X < rgn.Left && pt.Y > rgn.Bottom)
                {
                    test = 7;
                }
                else if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                {
                    test = 8;
                }
                else
                {
                    test = 9;
                }
                return test;
            }
        }
        /// <summary>
        /// 垂直
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        int TestPointVertical(Point pt)
        {
            // Right-anchored codes follow the rotated reading order: 1 to 3 right of the box
            // (above, level, below), 4 to 6 within its X span (above, inside, below), then 7
            // above-left, 8 left and 9 for the rest (left and below).
            lock (this)
            {
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                rgn.X = rgn.X - rgn.Width;
                if (pt.X > rgn.Right && pt.Y < rgn.Top)
                {
                    return 1;
                }
                if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 2;
                }
                if (pt.X > rgn.Right && pt.Y > rgn.Bottom)
                {
                    return 3;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                {
                    return 4;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 5;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                {
                    return 6;
                }
                if (pt.Y < rgn.Top && pt.X < rgn.Left)
                {
                    return 7;
                }
                if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 8;
                }
                return 9;
            }
        }
        /// <summary>
        /// 垂直90
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        int TestPointVertical90(Point pt)
        {
            // Bottom-anchored codes: 1 to 3 left of the box (below, level, above), 4 to 6 within
            // its X span (below, inside, above), then 7 right-below, 8 right and 9 for the rest
            // (right and above).
            lock (this)
            {
                Rectangle rgn = new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Width, Height);
                rgn.Y = rgn.Y - rgn.Height;
                if (pt.X < rgn.Left && pt.Y > rgn.Bottom)
                {
                    return 1;
                }
                if (pt.X < rgn.Left && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 2;
                }
                if (pt.Y < rgn.Top && pt.X < rgn.Left)
                {
                    return 3;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y > rgn.Bottom)
                {
                    return 4;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 5;
                }
                if (pt.X >= rgn.Left && pt.X <= rgn.Right && pt.Y < rgn.Top)
                {
                    return 6;
                }
                if (pt.X > rgn.Right && pt.Y > rgn.Bottom)
                {
                    return 7;
                }
                if (pt.X > rgn.Right && pt.Y >= rgn.Top && pt.Y <= rgn.Bottom)
                {
                    return 8;
                }
                return 9;
            }
        }

        //更新坐标范围
        UpdateRange GetSimilarChars(CharIndex index)
        {
            // An index outside the paragraph list yields an empty range instead of throwing; the
            // lookup itself is done by the paragraph.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return UpdateRange.Empty;
            }
            return _paragraphItems[index.ParagraphIndex].GetSimilarChars(index);
        }

        UpdateRange GetAllChars(CharIndex index)
        {
            // Same bounds guard as GetSimilarChars, then the paragraph builds the range.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return UpdateRange.Empty;
            }
            return _paragraphItems[index.ParagraphIndex].GetAllChars(index);
        }
        //将选中的内容以string类型返回
        string GetSelectedText(UpdateRange range)
        {
            string result = null;

            lock (this)
            {
                // Sorting lets a selection made backwards be read from start to end.
                UpdateRange sortedRange = range.Sorted();
                if (sortedRange.StartParagraphIndex == sortedRange.EndParagraphIndex)
                {
                    result = _paragraphItems[sortedRange.StartParagraphIndex].GetTextInRange(sortedRange);
                }
                else
                {
                    StringBuilder builder = new StringBuilder();
                    // Example: a range from paragraph 1 to paragraph 3 gives the tail of 1, a
                    // newline, all of 2, a newline, then the head of 3, with no trailing newline.
                    builder.Append(_paragraphItems[sortedRange.StartParagraphIndex].GetTextInRange(sortedRange) + "\n");
                    for (int i = sortedRange.StartParagraphIndex + 1; i < sortedRange.EndParagraphIndex; i++)
                    {
                        builder.Append(_paragraphItems[i].ToString() + "\n");
                    }
                    builder.Append(_paragraphItems[sortedRange.EndParagraphIndex].GetTextInRange(sortedRange));
                    result = builder.ToString();
                }
            }

            return result;
        }
        //将选中的内容以CharItem列表返回
        List<CharItem> GetSelectedCharItems(UpdateRange range)
        {
            List<CharItem> result;
            lock (this)
            {
                UpdateRange sortedRange = range.Sorted();

                if (sortedRange.StartParagraphIndex == sortedRange.EndParagraphIndex)
                {
                    // Within one paragraph the paragraph's own list is returned directly.
                    result = _paragraphItems[sortedRange.StartParagraphIndex].GetCharItemsInRange(sortedRange);
                }
                else
                {
                    List<CharItem> chars = new List<CharItem>();
                    chars.AddRange(_paragraphItems[sortedRange.StartParagraphIndex].GetCharItemsInRange(sortedRange));
                    // Paragraph breaks are shown as newline CharItems, one added through Copy()
                    // after the first paragraph and after each full middle paragraph, but not
                    // after the last.
                    CharItem enterChar = new CharItem('\n', 0);
                    chars.Add(enterChar.Copy());
                    for (int i = sortedRange.StartParagraphIndex + 1; i < sortedRange.EndParagraphIndex; i++)
                    {
                        chars.AddRange(_paragraphItems[i].ToCharItemArray());
                        chars.Add(enterChar.Copy());
                    }
                    chars.AddRange(_paragraphItems[sortedRange.EndParagraphIndex].GetCharItemsInRange(sortedRange));
                    result = chars;
                }
            }
            return result;
        }
        //将选中内容的字体与字符副本依次放入列表
        ArrayList GetCopyCharItems(UpdateRange range)
        {
            lock (this)
            {
                // The character list is built the same way as in GetSelectedCharItems.
                ArrayList arr = new ArrayList();
                UpdateRange sortedRange = range.Sorted();
                List<CharItem> chars = new List<CharItem>();
                if (sortedRange.StartParagraphIndex == sortedRange.EndParagraphIndex)
                {
                    chars = _paragraphItems[sortedRange.StartParagraphIndex].GetCharItemsInRange(sortedRange);
                }
                else
                {
                    chars.AddRange(_paragraphItems[sortedRange.StartParagraphIndex].GetCharItemsInRange(sortedRange));
                    CharItem enterChar = new CharItem('\n', 0);
                    chars.Add(enterChar.Copy());
                    for (int i = sortedRange.StartParagraphIndex + 1; i < sortedRange.EndParagraphIndex; i++)
                    {
                        chars.AddRange(_paragraphItems[i].ToCharItemArray());
                        chars.Add(enterChar.Copy());
                    }
                    chars.AddRange(_paragraphItems[sortedRange.EndParagraphIndex].GetCharItemsInRange(sortedRange));
                }


                // The result alternates font copy and character copy: for 3 characters it holds 6
                // entries, with the font at even positions and the character at odd ones. The font
                // is looked up in _fontSet by each item's FontIndex.
                for (int i = 0; i < chars.Count; i++)
                {
                    arr.Add(_fontSet[chars[i].FontIndex].Copy());
                    arr.Add(chars[i].Copy());
                }
                return arr;
            }
        }




        #endregion
        #region 属性设置
        //根据字符索引获得字符
        CharItem GetCharItem(CharIndex index)
        {
            // Returns null for an index outside the paragraph list.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return null;
            }
            return _paragraphItems[index.ParagraphIndex].GetCharItem(index);
        }
        #endregion
        #region 字符索引和字符属性之间的转换
        //转换函数
        CharIndex GetCharItemIndex(CharItem item)
        {
            CharIndex index = new CharIndex();
            // Paragraphs are searched in order, and a SubIndex of -2 from a paragraph means "not
            // here"; the first match stops the search and gets its paragraph number filled in.
            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                index = _paragraphItems[i].GetCharItemIndex(item);
                if (index.SubIndex != -2)
                {
                    index.ParagraphIndex = i;
                    break;
                }
            }
            // When nothing matched, the -2 marker is raised to -1; ParagraphIndex is set by this
            // method only on a match.
            if (index.SubIndex < -1)
            {
                index.SubIndex = -1;
            }
            return index;
        }

        /// <summary>
        /// 根据字符索引获得字符x,y坐标位置
        /// </summary>
        /// <param name="index">字符索引</param>
        /// <returns>字符坐标位置</returns>
        Point GetCharPosition(CharIndex index)
        {
            // Like the lookups after it, an index outside the paragraph list returns an empty or
            // zero value instead of throwing.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }
            return _paragraphItems[index.ParagraphIndex].GetCharPosition(index);
        }

        /// <summary>
        /// 根据字符索引获得字符基线位置
        /// </summary>
        /// <param name="index">字符索引</param>
        /// <returns>字符的基线位置</returns>
        Point GetCharBaseLine(CharIndex index)
        {
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }
            return _paragraphItems[index.ParagraphIndex].GetCharBaseLine(index);
        }

        /// <summary>
        /// 根据字符索引获得字符行高
        /// </summary>
        /// <param name="index">字符索引</param>
        /// <returns>字符的行高</returns>
        int GetRowHeight(CharIndex index)
        {
            // Out-of-range paragraphs give a row height of 0.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }
            return _paragraphItems[index.ParagraphIndex].GetRowHeight(index);
        }

        /// <summary>
        /// 根据字符索引获得字符的行下沉量
        /// </summary>
        /// <param name="index">字符索引</param>
        /// <returns>字符的行下沉量</returns>
        internal int GetRowDescent(CharIndex index)
        {
            // Out-of-range paragraphs give a descent of 0; otherwise the paragraph computes the
            // row descent.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }
            return _paragraphItems[index.ParagraphIndex].GetRowDescent(index);
        }

        /// <summary>
        /// 根据字符索引获得字符的行下沉量
        /// </summary>
        /// <param name="index">字符索引</param>
        /// <returns>字符的行下沉量</returns>
        public int GetOnlyDescent(CharIndex index)
        {
            // Same guard as GetRowDescent, but the value comes from the paragraph's
            // GetOnlyDescent.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return 0;
            }
            return _paragraphItems[index.ParagraphIndex].GetOnlyDescent(index);
        }
        /// <summary>
        /// 获得行基线位置
        /// </summary>
        /// <param name="index">当前行的字符索引</param>
        /// <returns>行基线位置</returns>
        public Point GetRowBaseLine(CharIndex index)
        {
            // Returns Point.Empty for an index outside the paragraph list.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return Point.Empty;
            }
            return _paragraphItems[index.ParagraphIndex].GetRowBaseLine(index);
        }
        CharIndex GetPreviousCharIndex(CharIndex index)
        {
            // From a row start (SubIndex -1) this moves to the last character of the previous row,
            // or of the previous paragraph's last row; at the very start of the text it stays put.
            // Otherwise it decrements, so 0 becomes -1. Example: (2,0,-1) becomes (1, last row,
            // its length - 1).
            CharIndex previousIndex = index.Copy();
            if (index.SubIndex == -1)
            {
                if (index.RowIndex != 0)
                {
                    previousIndex.RowIndex = index.RowIndex - 1;
                    previousIndex.SubIndex = _paragraphItems[previousIndex.ParagraphIndex].GetRowLength(previousIndex.RowIndex) - 1;
                }
                else
                {
                    if (index.ParagraphIndex != 0)
                    {
                        previousIndex.ParagraphIndex = index.ParagraphIndex - 1;
                        previousIndex.RowIndex = _paragraphItems[previousIndex.ParagraphIndex].RowCount - 1;
                        previousIndex.SubIndex = _paragraphItems[previousIndex.ParagraphIndex].GetRowLength(previousIndex.RowIndex) - 1;
                    }
                    else
                    {
                        previousIndex.SubIndex = -1;
                    }
                }
            }
            else
            {
                previousIndex.SubIndex -= 1;
            }
            return previousIndex;
        }

        /// <summary>
        /// 字段转换用
        /// </summary>
        /// <param name="index">当前字符索引</param>
        /// <returns>下一个字符索引</returns>
        public CharIndex GetNextCharIndex(CharIndex index)
        {
            // At the last character the index is returned unchanged. After the last character of a
            // row it moves to (next row, -1), or to (next paragraph, 0, -1). Example: row length
            // 3, (0,0,2) becomes (0,1,-1), which GetPreviousCharIndex turns back into (0,0,2).
            CharIndex lastIndex = GetLastCharIndex();
            CharIndex nextIndex = new CharIndex();
            if (index.ParagraphIndex == lastIndex.ParagraphIndex
                && index.RowIndex == lastIndex.RowIndex
                && index.SubIndex == lastIndex.SubIndex)
            {
                nextIndex = index.Copy();
            }
            else if (index.SubIndex < _paragraphItems[index.ParagraphIndex].GetRowLength(index.RowIndex) - 1)
            {
                nextIndex = index.Copy();
                nextIndex.SubIndex += 1;
            }
            else if (index.RowIndex < _paragraphItems[index.ParagraphIndex].RowCount - 1)
            {
                nextIndex.ParagraphIndex = index.ParagraphIndex;
                nextIndex.RowIndex = index.RowIndex + 1;
                nextIndex.SubIndex = -1;
            }
            else
            {
                nextIndex.ParagraphIndex = index.ParagraphIndex + 1;
                nextIndex.RowIndex = 0;
                nextIndex.SubIndex = -1;
            }
            return nextIndex;
        }

        CharIndex GetLastCharIndex()
        {
            // Expects at least one paragraph. An empty last row gives SubIndex -1.
            CharIndex lastIndex = new CharIndex(_paragraphItems.Count - 1, 0, 0);
            lastIndex.RowIndex = _paragraphItems[lastIndex.ParagraphIndex].RowCount - 1;
            lastIndex.SubIndex = _paragraphItems[lastIndex.ParagraphIndex].GetRowLength(lastIndex.RowIndex) - 1;
            return lastIndex;
        }

        public void SetCaret(CharIndex index)
        {
            // Indexes outside the paragraph list are ignored.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex > _paragraphItems.Count - 1)
            {
                return;
            }

            // The current font is taken from the target position before the paragraph moves the
            // caret.
            SetCurrentFont(index);

            _paragraphItems[index.ParagraphIndex].SetCaret(index);
        }
        private void SetCurrentFont(CharIndex index)
        {
            // Same bounds guard as SetCaret, with the work done by the paragraph.
            if (index.ParagraphIndex < 0 || index.ParagraphIndex >= _paragraphItems.Count)
            {
                return;
            }
            _paragraphItems[index.ParagraphIndex].SetCurrentFont(index);
        }
        #endregion
        #region 字符行距处理
        #region 字符行距的修改与接收
        //行间距
        public void SetRowSpacing(bool bValueOrScale, float fData)
        {
            lock (this)
            {
                // Builds one undo record for the change. The area repainted is the union of the
                // range before and after realignment, because changing a row's spacing moves every
                // later row.
                JobRecord record = new JobRecord();
                record.JobType = JobRecordTypes.SetRowSpacing;
                Region rgn = new Region(Rectangle.Empty);
                if (_urSelectedRange.IsEmpty())
                {
                    // In this branch Data holds the current row's spacing before the change and
                    // RangeData holds it after; the selection branch stores them the other way
                    // round.
                    record.Data = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowSpacing(_ciCurrent);
                    _paragraphItems[_ciCurrent.ParagraphIndex].SetRowSpacing(_ciCurrent.RowIndex, bValueOrScale, fData);
                    // The repaint runs from the caret to the end of the text, since all rows below
                    // shift.
                    _urInvalidateRange.StartIndex = this._ciCurrent;
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                    record.Index = this._ciCurrent.Copy();
                    record.RangeData = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowSpacing(_ciCurrent);
                }
                else
                {
                    // Selected rows are changed paragraph by paragraph using the sorted range; the
                    // spacing before the change goes in RangeData and the spacing after goes in
                    // Data.
                    UpdateRange sortedRange = _urSelectedRange.Sorted();
                    record.Range = sortedRange.Copy();
                    record.RangeData = GetRowSpacingInRange();
                    _urInvalidateRange = sortedRange.Copy();
                    _urInvalidateRange.EndIndex = GetLastCharIndex();
                    rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    for (int i = sortedRange.StartParagraphIndex; i <= sortedRange.EndParagraphIndex; i++)
                    {
                        _paragraphItems[i].SetRowSpacing(sortedRange, bValueOrScale, fData);
                    }
                    record.Data = GetRowSpacingInRange();
                }
                // Paragraph positions are recomputed before the second region union, so the new
                // layout area is included.
                RealignParagraphs();
                rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                _updatingMode = UpdatingMode.Range;
                Invalidate(rgn);
                // A new edit clears the redo list, and the callback reports both stack sizes.
                _lsJobRecordUndo.Add(record);
                _lsJobRecordRedo.Clear();
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }
        public void SetRowSpacingAll(bool bValueOrScale, float fData)
        {
            lock (this)
            {
                // Covers the whole text from (0,0,-1) to the last character, with the spacing
                // before the change in RangeData.
                JobRecord record = new JobRecord();
                record.JobType = JobRecordTypes.SetRowSpacing;
                record.Range = new UpdateRange(new CharIndex(0, 0, -1), GetLastCharIndex());
                record.RangeData = GetRowSpacingAll();
                // The region taken before the change is unioned with the one taken after
                // realignment, so both the old and the new extent get repainted.
                Region rgn = GetRgn();

                for (int i = 0; i < _paragraphItems.Count; i++)
                {
                    _paragraphItems[i].SetRowSpacingAll(bValueOrScale, fData);
                }
                RealignParagraphs();
                rgn.Union(GetRgn());
                Invalidate(rgn);

                // The spacing after the change goes in Data, then undo/redo handling matches
                // SetRowSpacing.
                record.Data = GetRowSpacingAll();
                _lsJobRecordUndo.Add(record);
                _lsJobRecordRedo.Clear();
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
                }
            }
        }

        public List<Spacing> GetRowSpacingInRange()
        {
            // With an empty selection, or one that stays in a single row, the caret row's spacing
            // is put first; the per-paragraph spacings for the sorted range are appended in every
            // case.
            List<Spacing> lsSpacing = new List<Spacing>();
            if (_urSelectedRange.IsEmpty())
            {
                lsSpacing.Add(GetRowSpacing(_ciCurrent));
            }
            else
            {
                if (_urSelectedRange.EndParagraphIndex == _urSelectedRange.StartParagraphIndex
                    && _urSelectedRange.StartRowIndex == _urSelectedRange.EndRowIndex)
                {
                    lsSpacing.Add(GetRowSpacing(_ciCurrent));
                }
            }
            // Sorting gives a start paragraph no greater than the end paragraph for the loop.
            UpdateRange sortedRange = _urSelectedRange.Sorted();

            for (int i = sortedRange.StartParagraphIndex; i <= sortedRange.EndParagraphIndex; i++)
            {
                lsSpacing.AddRange(_paragraphItems[i].GetRowSpacingInRange(sortedRange));
            }
            return lsSpacing;
        }

        public List<Spacing> GetRowSpacingAll()
        {
            List<Spacing> lsSpacing = new List<Spacing>();
            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                lsSpacing.AddRange(_paragraphItems[i].GetRowSpacingAll());
            }
            return lsSpacing;
        }

        public Spacing GetRowSpacing()
        {
            lock (this)
            {
                Spacing space = null;
                // With focus, only the caret row or the selection is considered; without focus,
                // every row in the text is.
                if (_bFocused)
                {
                    if (_urSelectedRange.IsEmpty())
                    {
                        return GetRowSpacing(_ciCurrent);
                    }
                    else
                    {
                        if (_urSelectedRange.EndParagraphIndex == _urSelectedRange.StartParagraphIndex
                            && _urSelectedRange.StartRowIndex == _urSelectedRange.EndRowIndex)
                        {
                            return GetRowSpacing(_ciCurrent);
                        }
                    }
                    // A selection over several rows starts from the spacing at its sorted start,
                    // then checks every row of each paragraph in the range, including rows of the
                    // end paragraphs that lie outside the selection.
                    UpdateRange sortedRange = _urSelectedRange.Sorted();

                    space = GetRowSpacing(sortedRange.StartIndex);
                    CharIndex index = new CharIndex(0, 0, -1);
                    Spacing newSpacing = null;
                    for (int i = sortedRange.StartParagraphIndex; i <= sortedRange.EndParagraphIndex; i++)
                    {
                        index.ParagraphIndex = i;

                        for (int j = _paragraphItems[i].RowCount - 1; j >= 0; j--)
                        {
                            index.RowIndex = j;

                            newSpacing = GetRowSpacing(index);
                            // Once a difference is found Valid stays false, but the smallest
                            // MinValue keeps being tracked across the remaining rows.
                            if (space.Valid)
                            {
                                if (space != newSpacing)
                                {
                                    space.Valid = false;
                                }
                            }

                            if (newSpacing.MinValue < space.MinValue)
                            {
                                space.MinValue = newSpacing.MinValue;
                            }
                        }
                    }
                }
                else
                {
                    // Expects at least one row spacing in the text, since ls[0] is read without a
                    // check.
                    List<Spacing> ls = GetRowSpacingAll();

                    space = ls[0];
                    for (int i = 1; i < ls.Count; i++)
                    {
                        Spacing newSpacing = ls[i];
                        // Same merge as the focused branch: any difference clears Valid, and
                        // MinValue ends up as the smallest over all rows.
                        if (space.Valid)
                        {
                            if (space != newSpacing)
                            {
                                space.Valid = false;
                            }
                        }

                        if (newSpacing.MinValue < space.MinValue)
                        {
                            space.MinValue = newSpacing.MinValue;
                        }
                    }
                }

                return space;
            }
        }

        private Spacing GetRowSpacing(CharIndex index)
        {
            // No bounds check here; callers pass _ciCurrent, a sorted range start or indexes
            // inside the paragraph list.
            return _paragraphItems[index.ParagraphIndex].GetRowSpacing(index);
        }
        #endregion
        #region 字符左右对齐
        public Spacing GetTextJustification()
        {
            lock (this)
            {
                // Option is set to 1 before the value is filled in. With no selection the value
                // comes from the current font.
                Spacing space = new Spacing();
                space.Option = 1;
                if (_urSelectedRange.IsEmpty())
                {
                    space.Value = _tfCurrentFont.TextJustification;
                }
                else
                {
                    // With a selection, the first font's justification is used, and Valid is
                    // cleared as soon as any other font in the selection differs.
                    List<TFont> lsFonts = GetFontsInSelection();
                    if (lsFonts.Count == 1)
                    {
                        space.Value = lsFonts[0].TextJustification;
                    }
                    else
                    {
                        space.Value = lsFonts[0].TextJustification;
                        for (int i = 1; i < lsFonts.Count; i++)
                        {
                            if (lsFonts[i].TextJustification != space.Value)
                            {
                                space.Valid = false;
                                break;
                            }
                        }
                    }
                }
                return space;
            }
        }
        #endregion
        #endregion
        #region 图形和控件的公开操作
        void HideCaret()
        {
            // Hiding is done by the caret manager object.
            _cmCaret.HideCaret();
        }
        #endregion
    }
}
