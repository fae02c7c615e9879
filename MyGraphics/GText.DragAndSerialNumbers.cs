/*
 * Part of GText that moves the text box, converts page coordinates into the scrolled and zoomed
 * client area of its parent panel, switches between one- and two-paragraph layouts, and keeps the
 * serial-number ranges. During a drag, DrawDragging paints a dotted inverting outline at the
 * offset position. EndDrag then commits the offset through Position and sets _bFirstMove again for
 * the next drag. Serial ranges live in _lsSNRange and are mirrored by hassn flags on character
 * items. SetSN merges new ranges and marks their characters, UpdateSN shifts or drops ranges as
 * characters are inserted or removed, and IncreaseSN steps the digits or letters inside each
 * range. Changes to paragraph layout or total text length clear the undo and redo lists and notify
 * _undoRedoCallBack.
 */
namespace MyGraphics
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.Collections.Generic;
	public partial class GText:GBase
	{
        #region 属性
        /// <summary>
        /// Every field in this region is static, so one value is shared by all GText instances
        /// rather than kept per text box.
        /// </summary>
        public static List<TFont> RecordFont=new List<TFont>();//记录段落行字体
        public static TFont Tf_Insert=null;//记录插入的符号
        public static bool SNOprator = false;//判断是否是序号操作
        public static int[] repeat_record = null;//记录插入重复次数
        public static int[] nupcountvalue = null;//记录输入数字的个数
        public static bool Conl_nupcount = true;//判断输入数字是否是继续输入
        /// <summary>
        /// IncreaseSN uses this as its step. At 0 or below, every serial advances by one and
        /// carries into the places to its left. Above 0, digits and letters are pushed forward by
        /// curcount instead, as traced there.
        /// </summary>
        public static int curcount = 0;//记录翻倍
        public static bool CheckAddCharRet = false;
        public static int[] DigitTypeRecord = null;//记录序号类型
        public static List<ArrayList> InsertZeroNum = null;//记录添加0的循环
        public static Dictionary<int, int> SNSectionCounts = new Dictionary<int, int>();//记录序号历史
        #endregion
        public override void DrawDragging(Graphics g, Point ptTopLeft, int cx, int cy)
        {
            // The outline is computed and drawn under a lock on this instance, the same lock
            // DirectionChanged and the public UpdateSN methods take, so those calls do not
            // interleave with a drag repaint.
            lock (this)
            {
                // The outline starts from the unmoved extent, shifted by ptTopLeft and by the drag
                // distance cx, cy. All of these are in page units, so zoom is applied only after
                // the shift.
                Rectangle rt = GetExtentBound();
                rt.Offset(ptTopLeft.X + cx, ptTopLeft.Y + cy);
                if (_fZoom != 1f)
                {
                    // Each value is scaled and rounded half up: X 101 at zoom 1.5 is 151.5 + 0.5 =
                    // 152 after the cast.
                    rt.X = (int)(rt.X * _fZoom + 0.5f);
                    rt.Y = (int)(rt.Y * _fZoom + 0.5f);
                    rt.Width = (int)(rt.Width * _fZoom + 0.5f);
                    rt.Height = (int)(rt.Height * _fZoom + 0.5f);
                }
                // Corners in clockwise order from the top-left. Each edge below runs from one
                // corner to the next, and the last edge closes back to point[0].
                Point[] point = new Point[4];

                point[0].X = rt.Left;
                point[0].Y = rt.Top;
                point[1].X = rt.Right;
                point[1].Y = rt.Top;
                point[2].X = rt.Right;
                point[2].Y = rt.Bottom;
                point[3].X = rt.Left;
                point[3].Y = rt.Bottom;
                //'用来定义反色发放
                IntPtr iHDC = g.GetHdc();
                // A one-pixel dotted black pen. With the NOT-XOR mix set next, a black line
                // inverts the pixels under it instead of painting them black.
                IntPtr iNewPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));
                IntPtr iOldPen = System.IntPtr.Zero;
                // Under NOT-XOR, drawing the same line a second time restores the pixels, so an
                // outline drawn here is removed by drawing it again at the same place. The old mix
                // mode is kept so it can be put back.
                int iOldRp = WndAPI.SetROP2(iHDC, WndAPI.R2_NOTXORPEN);
                // A transparent background leaves the gaps between the dots untouched instead of
                // filling them.
                int iOldBkMode = WndAPI.SetBkMode(iHDC, WndAPI.TRANSPARENT);

                // The previous pen is kept so it can be selected back before the new pen is
                // deleted.
                iOldPen = WndAPI.SelectObject(iHDC, iNewPen);

                //'擦除
                WndAPI.MoveToEx(iHDC, point[0].X, point[0].Y, 0);
                WndAPI.LineTo(iHDC, point[1].X, point[1].Y);
                WndAPI.MoveToEx(iHDC, point[1].X, point[1].Y, 0);
                WndAPI.LineTo(iHDC, point[2].X, point[2].Y);
                WndAPI.MoveToEx(iHDC, point[2].X, point[2].Y, 0);
                WndAPI.LineTo(iHDC, point[3].X, point[3].Y);
                WndAPI.MoveToEx(iHDC, point[3].X, point[3].Y, 0);
                WndAPI.LineTo(iHDC, point[0].X, point[0].Y);
                //'第一次先擦掉上面自带的
                if (_bFirstMove)
                {
                    // Only on the first call of a drag, after EndDrag has set _bFirstMove, are the
                    // same four edges drawn once more. Under NOT-XOR this cancels the pass just
                    // made at this position. The flag is then cleared.
                    WndAPI.MoveToEx(iHDC, point[0].X, point[0].Y, 0);
                    WndAPI.LineTo(iHDC, point[1].X, point[1].Y);
                    WndAPI.MoveToEx(iHDC, point[1].X, point[1].Y, 0);
                    WndAPI.LineTo(iHDC, point[2].X, point[2].Y);
                    WndAPI.MoveToEx(iHDC, point[2].X, point[2].Y, 0);
                    WndAPI.LineTo(iHDC, point[3].X, point[3].Y);
                    WndAPI.MoveToEx(iHDC, point[3].X, point[3].Y, 0);
                    WndAPI.LineTo(iHDC, point[0].X, point[0].Y);
                    _bFirstMove = false;
                }

                // The DC state is put back in reverse order of setup, and the old pen is
                // reselected before ReleaseHdc, because a GDI pen must not be deleted while it is
                // still selected into a DC.
                WndAPI.SetROP2(iHDC, iOldRp);
                WndAPI.SetBkMode(iHDC, iOldBkMode);
                WndAPI.SelectObject(iHDC, iOldPen);

                g.ReleaseHdc(iHDC);
                WndAPI.DeleteObject(iNewPen);
                System.GC.Collect();
            }
            #region privater method
        }
        public override void EndDrag(int cx, int cy)
        {
            // The committed top-left is the drag start plus the total drag distance. It goes
            // through the Position setter rather than straight into _ptTopLeft.
            Point pt = _ptTopLeft;
            pt.Offset(cx, cy);
            Position = pt;
            // Sets the first-move case again so the next DrawDragging call starts a fresh drag.
            _bFirstMove = true;
        }

        /// <summary>
        /// PositionChanged reads this flag and clears it at its end, so a value set here affects
        /// only the next repositioning.
        /// </summary>
        public bool InportDobline
        {
            set { _isInportDobline = value; }
            get { return _isInportDobline; }
        }
        /// <summary>
        /// 调整位置的函数
        /// </summary>
        private void PositionChanged(int cx, int cy)
        {
            Point pt = new Point();
            // Every paragraph is moved vertically by cy. Horizontally, each uses either cx or its
            // own entry in doublelineOffsetWidth.
            for (int i = 0; i < _paragraphItems.Count; i++)
            {
                pt = _paragraphItems[i].Location;
                //在导入样式里面的上标间距的处理
                if (_isInportDobline && i == 1)
                {
                    // cy is not restored afterwards, so paragraph 1 and every later one move 2
                    // less: with cy 10, paragraph 0 moves 10 and paragraph 1 moves 8.
                    cy -= 2;
                }
                if (isDoubleLine)
                {
                    // In double-line mode the horizontal shift comes per paragraph from
                    // doublelineOffsetWidth, which CenterCenter and LeftCenter fill, and cx is
                    // ignored. The array needs an entry for each paragraph index.
                    pt.Offset(doublelineOffsetWidth[i], cy);
                }
                else
                {
                    pt.Offset(cx, cy);
                }
                _paragraphItems[i].Location = pt;
            }
            // Both modes last for one call only. Later moves use cx and the full cy until the
            // flags are set again.
            isDoubleLine = false;
            _isInportDobline = false;
        }
        /// <summary>
        /// 转换文本方向的时候调整位置
        /// </summary>
        internal void DirectionChanged()
        {
            // Held across the whole relayout and the history reset.
            lock (this)
            {
                // Paragraphs are laid out one after another from the box's top-left. After each
                // one, the running point moves by that paragraph's Height; the axis and sign
                // depend on the vertical type.
                Point pt = _ptTopLeft;
                if (VerticalText)//文本方向转换到垂直
                {
                    // For these two types each next column goes to the left, with X dropping by
                    // the paragraph height, so paragraphs run right to left.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)//u"排列方向 0度
                    {
                        foreach (ParagraphItem para in _paragraphItems)
                        {
                            para.DirectionChanged(pt);
                            pt.X -= para.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)//u"排列方向 90度 
                    {
                        // For these types paragraphs stack downward, each one Height below the
                        // previous one.
                        foreach (ParagraphItem para in _paragraphItems)
                        {
                            para.DirectionChanged(pt);
                            pt.Y += para.Height;
                        }
                    }
                    else
                    {
                        // Any other vertical type places columns left to right, with X growing by
                        // each height.
                        foreach (ParagraphItem para in _paragraphItems)
                        {
                            para.DirectionChanged(pt);
                            pt.X += para.Height;
                        }
                    }


                }
                else//从垂直到横文本方向转换
                {
                    // Going back to horizontal text, paragraphs stack downward from the top-left.
                    foreach (ParagraphItem para in _paragraphItems)
                    {
                        para.DirectionChanged(pt);
                        pt.Y += para.Height;
                    }
                }
                // Recorded undo and redo jobs are dropped, with their storage trimmed, after every
                // direction change, and the callback is invoked with 0, 0.
                _lsJobRecordRedo.Clear();
                _lsJobRecordRedo.TrimExcess();
                _lsJobRecordUndo.Clear();
                _lsJobRecordUndo.TrimExcess();
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(0, 0);//激活撤销恢复回调方法
                }
            }
        }

        /// <summary>
        /// 页面坐标到Panel客房区坐标
        /// </summary>
        /// <param name="pt">页面坐标</param>
        /// <returns>转换后在Panel客房区的坐标</returns>
        private Point PtToClient(Point pt)
        {
            // Without a parent panel the point is returned as given.
            if (_pnlParent != null)
            {
                // WinForms reports AutoScrollPosition as zero or negative values. Math.Abs below
                // makes the shift subtract the scrolled distance whichever sign it carries.
                Point ptOffset = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1f)
                {
                    // The scroll offset is in zoomed pixels and is brought back to page units:
                    // -150 at zoom 1.5 gives -100 - 0.5 = -100.5, which the cast truncates toward
                    // zero to -100.
                    ptOffset.X = (int)(ptOffset.X / _fZoom - 0.5f);
                    ptOffset.Y = (int)(ptOffset.Y / _fZoom - 0.5f);
                }
                // The point itself is not scaled by zoom, unlike in RectToClient and
                // RegionToClient.
                pt.Offset(-Math.Abs(ptOffset.X), -Math.Abs(ptOffset.Y));
            }
            return pt;
        }
        /// <summary>
        /// 页面坐标到Panel客房区坐标
        /// </summary>
        /// <param name="rt">页面坐标</param>
        /// <returns>转换后在Panel客房区的坐标</returns>
        private Rectangle RectToClient(Rectangle rt)
        {
            if (_pnlParent != null)
            {
                Point ptOffset = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1f)
                {
                    ptOffset.X = (int)(ptOffset.X / _fZoom - 0.5f);
                    ptOffset.Y = (int)(ptOffset.Y / _fZoom - 0.5f);
                }
                // The shift is made in page units and only then is the rectangle scaled. Page X
                // 300 with 100 units scrolled at zoom 1.5 gives (300 - 100) * 1.5 + 0.5 = 300.5,
                // cast to 300.
                rt.Offset(-Math.Abs(ptOffset.X), -Math.Abs(ptOffset.Y));
                if (_fZoom != 1f)
                {
                    rt.X = (int)(rt.X * _fZoom + 0.5f);
                    rt.Y = (int)(rt.Y * _fZoom + 0.5f);
                    rt.Width = (int)(rt.Width * _fZoom + 0.5f);
                    rt.Height = (int)(rt.Height * _fZoom + 0.5f);
                }
            }
            return rt;
        }
        /// <summary>
        /// 页面坐标到Panel客房区坐标
        /// </summary>
        /// <param name="rgn">页面坐标</param>
        /// <returns>转换后在Panel客房区的坐标</returns>
        private Region RegionToClient(Region rgn)
        {
            if (_pnlParent != null)
            {
                Point ptOffset = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1f)
                {
                    ptOffset.X = (int)(ptOffset.X / _fZoom - 0.5f);
                    ptOffset.Y = (int)(ptOffset.Y / _fZoom - 0.5f);
                }
                // Region.Translate and Region.Transform change the given region itself, so the
                // caller's region is altered and the same object is returned.
                rgn.Translate(-Math.Abs(ptOffset.X), -Math.Abs(ptOffset.Y));
                if (_fZoom != 1f)
                {
                    Matrix matrix = new Matrix();
                    // A pure scale matrix, so after the shift the region grows or shrinks about
                    // the client origin.
                    matrix.Scale(_fZoom, _fZoom);
                    rgn.Transform(matrix);
                }
            }
            return rgn;
        }

        /// <summary>
        /// 这里的路径已经包括了锚点所占的空间
        /// </summary>
        /// <returns></returns>

        public override GraphicsPath GetGraphicsPath()
        {
            GraphicsPath path = new GraphicsPath();

            // Each paragraph's path is appended with connect set to false, so its figures stay
            // separate from those added before.
            foreach (ParagraphItem paragraph in _paragraphItems)
            {
                // A paragraph whose path throws is left out; the remaining paragraphs are still
                // added.
                try
                {
                    path.AddPath(paragraph.GetGraphicsPath(), false);
                }
                catch (Exception)
                {
                }
            }
            return path;
        }

        /// <summary>
        /// 改变当前的行数为两行
        /// </summary>
        public void ChangeToDoubleLine(TFont font)
        {
            // Returns before touching the fonts when there are already two rows, so a second call
            // keeps the first font.
            if (RowCount == 2)
            {
                return;
            }
            // The font set is narrowed to this one font, and the current font becomes a Copy of
            // it.
            _fontSet.Clear();
            _fontSet.Add(font);
            _tfCurrentFont = font.Copy();
            // With no text, both paragraphs are rebuilt from scratch at the top-left. Otherwise
            // the first paragraph keeps its text and takes the font, and one empty paragraph is
            // appended.
            if (Length == 0)
            {
                _ismoveSit = true;
                _paragraphItems.Clear();
                Point pt = _ptTopLeft;
                ParagraphItem paragraph = new ParagraphItem(this, pt);
                _paragraphItems.Add(paragraph);
                // The second paragraph starts 2 less than the first paragraph's height below the
                // top, so the two overlap by 2.
                pt.Y += paragraph.Height - 2;
                paragraph = new ParagraphItem(this, pt);
                _paragraphItems.Add(paragraph);
            }
            else
            {
                _paragraphItems[0].SetFontAll(font);
                Point pt = _ptTopLeft;
                pt.Y += _paragraphItems[0].Height - 2;
                ParagraphItem paragraph = new ParagraphItem(this, pt);
                _paragraphItems.Add(paragraph);
            }


        }
        /// <summary>
        /// 改变当前行数为单行
        /// </summary>
        public void ChangeToSingleLine(TFont font)
        {
            // Returns at once on a single row, leaving fonts, history and serial ranges untouched.
            if (RowCount == 1)
            {
                return;
            }
            _fontSet.Clear();
            _fontSet.Add(font);
            _tfCurrentFont = font.Copy();
            // With no text, the paragraphs are replaced by one empty paragraph and the caret goes
            // to SubIndex -1, before the first character.
            if (Length == 0)
            {
                _paragraphItems.Clear();
                Point pt = _ptTopLeft;
                ParagraphItem paragraph = new ParagraphItem(this, pt);
                _paragraphItems.Add(paragraph);
                _ciCurrent.ParagraphIndex = 0;
                _ciCurrent.RowIndex = 0;
                _ciCurrent.SubIndex = -1;
            }
            else
            {
                // The caret is put on the last character of the first row, as measured before the
                // font change.
                _ciCurrent.ParagraphIndex = 0;
                _ciCurrent.RowIndex = 0;
                _ciCurrent.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                _paragraphItems[0].SetFontAll(font);

                // Removing from the end down to index 1 keeps the indexes still to visit valid.
                // The text of every paragraph after the first is dropped.
                for (int i = _paragraphItems.Count - 1; i >= 1; i--)
                {
                    _paragraphItems.RemoveAt(i);
                    isDoubleLine = false;
                }
                // Re-wraps the remaining paragraph under the new font before the box is
                // re-aligned.
                AutoTruncation();  //由于是横排的文字框所以基准点应该在左上角也就是坐标原点， 如果是竖排的文字框基准点应该在右上角

                //***居中对齐
                //让竖/横排的文字，在设置文字的大小时，不改变中心位置。
                if (_ntextalign == TextAlign.Center)
                {
                    // Both deltas are the target minus the current top-left, rounded half up.
                    // Example: page offset X 10, margin 20, valid width 300 and box width 100 give
                    // target X 10 + 20 + 100 = 130; from top-left X 50 the delta is 80.5, cast to
                    // 80.
                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2.0f + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                }
                //'***左对齐
                else if (_ntextalign == TextAlign.Left)
                {//解决单双行文本编辑方式的变化而引起字符位置的变化的问题
                    // Left alignment keeps X and only re-centres the box vertically in the valid
                    // page area.
                    EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
                }
                InvalidatePage();
            }
            // Serial ranges are checked from the end so RemoveAt keeps earlier indexes valid. Any
            // range touching paragraph 1 or later is dropped, and its marks are cleared only when
            // its end paragraph still exists.
            for (int i = _lsSNRange.Count - 1; i >= 0; i--)
            {
                UpdateRange temp = _lsSNRange[i];
                if (temp.StartParagraphIndex >= 1 || temp.EndParagraphIndex >= 1)
                {
                    _lsSNRange.RemoveAt(i);
                    if (temp.EndParagraphIndex < _paragraphItems.Count)
                        CleearSN(temp.EndParagraphIndex);
                }
                else
                {
                    // In paragraph 0, a range reaching past the last index of the first row is
                    // dropped as well.
                    int length = _paragraphItems[0].GetRowLength(0) - 1;
                    if (temp.StartSubIndex > length || temp.EndSubIndex > length)
                    {
                        _lsSNRange.RemoveAt(i);
                        CleearSN(temp.EndParagraphIndex);
                    }
                }
            }
            // Runs for both the empty and the non-empty case, so history and selection never
            // survive the switch to one line.
            _lsJobRecordRedo.Clear();
            _lsJobRecordUndo.Clear();
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(0, 0);//激活撤销恢复回调方法
            }
            _urSelectedRange.Clear();
        }
        /// <summary>
        /// 外部调用以用于随时自动按行截取字符
        /// </summary>
        public void AutoTruncation()
        {
            // Total Length before wrapping, compared at the end to see whether any characters were
            // dropped.
            int len = Length;
            // Length of the first row of the caret's paragraph before wrapping. A different length
            // afterwards means the rows were split differently.
            int nrowlen = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0);//记录以前的长度
            foreach (ParagraphItem paragrapth in _paragraphItems)
            {
                paragrapth.AutoTruncation();
            }
            if (nrowlen != _paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0))//判断是否调整了分行
            {
                // The caret is clamped to the last index of its row: a row cut from 12 to 8
                // characters moves SubIndex 10 to 7.
                nrowlen = _paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(_ciCurrent.RowIndex) - 1;
                if (_ciCurrent.SubIndex > nrowlen)
                {
                    _ciCurrent.SubIndex = nrowlen;  //避免编辑框出现的位置错掉 如果调整了分行 
                }
            }
            // The selection is cleared when its paragraphs no longer exist, or when a sub index
            // has reached the length of row 0 in its paragraph. Other rows are not checked.
            if (!_urSelectedRange.IsEmpty())
            {
                UpdateRange tempurr = _urSelectedRange.Sorted();

                if (tempurr.StartParagraphIndex > _paragraphItems.Count - 1 || tempurr.EndParagraphIndex > _paragraphItems.Count - 1)  //如果选中的段后序号出现异常
                {
                    _urSelectedRange.Clear();
                }
                else
                {
                    int nrowlen1 = _paragraphItems[tempurr.StartParagraphIndex].GetRowLength(0);
                    if (tempurr.StartSubIndex >= nrowlen1)
                    {
                        _urSelectedRange.Clear();
                    }
                    nrowlen1 = _paragraphItems[tempurr.EndParagraphIndex].GetRowLength(0);
                    if (tempurr.EndSubIndex >= nrowlen1)
                    {
                        _urSelectedRange.Clear();
                    }
                }
            }
            // Characters were dropped, so recorded positions no longer hold. Both job lists, every
            // serial range and every mark are cleared, and the callback is notified.
            if (len != Length)
            {
                _lsJobRecordRedo.Clear();
                _lsJobRecordUndo.Clear();
                _lsSNRange.Clear();
                CleearSN(2);
                if (_undoRedoCallBack != null)
                {
                    _undoRedoCallBack(0, 0);//激活撤销恢复回调方法
                }
            }
        }

        private void Invalidate(Region rgn)
        {
            if (_pnlParent != null)
            {
                // RegionToClient changes rgn itself, so the caller's region is left in client
                // coordinates.
                _pnlParent.Invalidate(RegionToClient(rgn));
            }
        }
        private void Invalidate()
        {
            if (_pnlParent != null)
            {
                // Repaints the whole region of this box, taken from GetRgn.
                _pnlParent.Invalidate(RegionToClient(GetRgn()));
            }
        }
        /// <summary>
        /// 刷新底片
        /// </summary>
        public void InvalidatePage()
        {
            if (_pnlParent != null)
            {
                // The repainted area is the valid page area: page offset plus margin for the
                // corner, and the valid size for width and height. It is rounded to whole pixels
                // before conversion.
                RectangleF rt = new RectangleF(_pfPageOffset, _sfPageValidSize);
                rt.X += _sfPageMargin.Width;
                rt.Y += _sfPageMargin.Height;
                _pnlParent.Invalidate(RectToClient(Rectangle.Round(rt)));
            }
        }

        #endregion
        #region privater method sn
        /// <summary>
        /// 设置序号
        /// </summary>
        public void SetSN()
        {
            // With no selection, the range to repaint collapses to the caret. With a selection,
            // paragraph and row are taken as stored, while the sub indexes are put in low-to-high
            // order.
            if (_urSelectedRange.IsEmpty())
            {
                _urInvalidateRange.EndParagraphIndex = _ciCurrent.ParagraphIndex;
                _urInvalidateRange.EndRowIndex = _ciCurrent.RowIndex;
                _urInvalidateRange.EndSubIndex = _ciCurrent.SubIndex;
                _urInvalidateRange.StartParagraphIndex = _ciCurrent.ParagraphIndex;
                _urInvalidateRange.StartRowIndex = _ciCurrent.RowIndex;
                _urInvalidateRange.StartSubIndex = _ciCurrent.SubIndex;
            }
            else
            {
                _urInvalidateRange.EndParagraphIndex = _urSelectedRange.EndParagraphIndex;
                _urInvalidateRange.EndRowIndex = _urSelectedRange.EndRowIndex;
                _urInvalidateRange.EndSubIndex = Math.Max(_urSelectedRange.StartSubIndex, _urSelectedRange.EndSubIndex);
                _urInvalidateRange.StartParagraphIndex = _urSelectedRange.StartParagraphIndex;
                _urInvalidateRange.StartRowIndex = _urSelectedRange.StartRowIndex;
                _urInvalidateRange.StartSubIndex = Math.Min(_urSelectedRange.StartSubIndex, _urSelectedRange.EndSubIndex);
            }
            // A caret at SubIndex -1 leaves the repaint range set but records no serial range,
            // even when there is a selection.
            if (_ciCurrent.SubIndex == -1)
            {
                return;
            }
            // Merging works on a copy so _urInvalidateRange keeps the area to repaint.
            UpdateRange ur = _urInvalidateRange.Copy();
            List<UpdateRange> tlsSNRange = new List<UpdateRange>();
            if (ur.StartParagraphIndex == ur.EndParagraphIndex)
            {
                tlsSNRange.Add(ur);
            }
            else
            {
                // A selection spanning several paragraphs is cut down to one piece in its end
                // paragraph, row 0, keeping the start and end sub indexes.
                UpdateRange tempur = new UpdateRange();
                tempur.StartParagraphIndex = tempur.EndParagraphIndex = ur.EndParagraphIndex;
                tempur.StartRowIndex = tempur.EndRowIndex = 0;
                tempur.StartSubIndex = ur.StartSubIndex;
                tempur.EndSubIndex = ur.EndSubIndex;
                tlsSNRange.Add(tempur);
            }
            if (_lsSNRange.Count == 0)
            {
                _lsSNRange.AddRange(tlsSNRange.ToArray());
            }
            else
            {
                // count is taken before the loop because unrelated old ranges are appended to
                // tlsSNRange while it runs, and those copies must not be merged again.
                int count = tlsSNRange.Count;
                for (int j = 0; j < count; j++)
                {
                    ur = tlsSNRange[j];
                    // Walking the stored list backward keeps RemoveAt from shifting entries still
                    // to visit. An equal stored range is dropped, since the new one is already in
                    // tlsSNRange. An overlapping one is folded into the new range by Union and
                    // dropped. Any other stored range is carried over as a copy.
                    for (int i = _lsSNRange.Count - 1; i >= 0; i--)
                    {
                        if (ur.Equals(_lsSNRange[i]))
                        {
                            _lsSNRange.RemoveAt(i);
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (ur.IntersectWith(_lsSNRange[i]))
                        {
                            ur.Union(_lsSNRange[i]);
                            _lsSNRange.RemoveAt(i);
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else
                        {
                            tlsSNRange.Add(_lsSNRange[i].Copy());
                        }
                    }
                }
                // All marks are cleared here and set again below from the merged list alone.
                _lsSNRange.Clear();
                CleearSN(2);
                _lsSNRange = tlsSNRange;
            }

            foreach (UpdateRange urre in _lsSNRange)
            {
                // Marks are set in the row given by the range's end paragraph and end row. A range
                // with StartSubIndex 2 and EndSubIndex 5 marks characters 3, 4 and 5.
                CharItem[] vs = paragraphitem[urre.EndParagraphIndex].GetRowCharItems(urre.EndRowIndex);
                // The marks run from the character after StartSubIndex through EndSubIndex. A
                // range with EndSubIndex -1 marks nothing.
                if (vs.Length > urre.EndSubIndex && urre.EndSubIndex != -1)
                {
                    for (int j = urre.StartSubIndex + 1; j <= urre.EndSubIndex; j++)
                    {
                        vs[j].hassn = true;
                    }
                }
            }
        }

        /// <summary>
        /// 用于删除后自动更新不存在的序号记录
        /// </summary>
        /// <param name="urr">选中的文本范围</param>
        public void SetSNForDeleteSegment(UpdateRange urr)
        {
            // Works only while a selection exists, even though the range to apply comes in as urr.
            if (_urSelectedRange.IsEmpty())
            {
                return;
            }
            UpdateRange ur = urr.Sorted();
            List<UpdateRange> tlsSNRange = new List<UpdateRange>();
            if (ur.StartParagraphIndex == ur.EndParagraphIndex)
            {
                tlsSNRange.Add(ur);
            }
            else
            {
                // A range spanning several paragraphs becomes two pieces, both in row 0. One runs
                // in the start paragraph from StartSubIndex to its last character; the other runs
                // in the end paragraph from -1, before its first character, to EndSubIndex.
                // Paragraphs in between get no piece.
                UpdateRange tempur = new UpdateRange();
                tempur.StartParagraphIndex = tempur.EndParagraphIndex = ur.StartParagraphIndex;
                tempur.StartRowIndex = tempur.EndRowIndex = 0;
                tempur.StartSubIndex = ur.StartSubIndex;
                tempur.EndSubIndex = _paragraphItems[ur.StartParagraphIndex].GetRowLength(0) - 1;
                tlsSNRange.Add(tempur);

                UpdateRange tempur1 = new UpdateRange();
                tempur1.StartParagraphIndex = tempur1.EndParagraphIndex = ur.EndParagraphIndex;
                tempur1.StartRowIndex = tempur1.EndRowIndex = 0;
                tempur1.StartSubIndex = -1;
                tempur1.EndSubIndex = ur.EndSubIndex;
                tlsSNRange.Add(tempur1);
            }
            if (_lsSNRange.Count == 0)
            {
                _lsSNRange.AddRange(tlsSNRange.ToArray());
            }
            else
            {
                // Same merge as in SetSN, except that unrelated stored ranges are copied over only
                // during the last piece's pass, so with two pieces they are not carried twice.
                int count = tlsSNRange.Count;
                for (int j = 0; j < count; j++)
                {
                    ur = tlsSNRange[j];
                    for (int i = _lsSNRange.Count - 1; i >= 0; i--)
                    {
                        if (ur.Equals(_lsSNRange[i]))
                        {
                            _lsSNRange.RemoveAt(i);
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (ur.IntersectWith(_lsSNRange[i]))
                        {
                            ur.Union(_lsSNRange[i]);
                            _lsSNRange.RemoveAt(i);
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (j == count - 1)
                        {
                            tlsSNRange.Add(_lsSNRange[i].Copy());
                        }
                    }
                }
                // Every mark is cleared, and unlike SetSN none is set again here.
                _lsSNRange.Clear();
                CleearSN(2);
                _lsSNRange = tlsSNRange;
            }
        }
        /// <summary>
        /// 清除行中标记位
        /// </summary>
        /// <param name="index"></param>
        public void CleearSN(int index)
        {
            // Index 2 means all paragraphs rather than the third one alone; any other value clears
            // only that paragraph. Either way, only row 0 of a paragraph is touched.
            if (index == 2)
            {
                for (int i = 0; i < paragraphitem.Count; i++)
                {
                    for (int j = 0; j < paragraphitem[i]._rowItems[0]._charItems.Count; j++)
                    {
                        paragraphitem[i]._rowItems[0]._charItems[j].hassn = false;
                    }
                }
            }
            else
            {
                for (int j = 0; j < paragraphitem[index]._rowItems[0]._charItems.Count; j++)
                {
                    paragraphitem[index]._rowItems[0]._charItems[j].hassn = false;
                }
            }
        }
        /// <summary>
        /// 点击鼠标更新
        /// </summary>
        /// <param name="ci">当前点击的位置</param>
        /// <param name="bFB">true后退一格，false前进一格,以前的if else循环比较多而且已经影响了可读性，但是不可以改。</param>
        public void UpdateSN(CharIndex ci, bool bAD, bool bFB)
        {
            lock (this)
            {
                if (_lsSNRange.Count > 0)
                {
                    // With bAD false and bFB true at SubIndex -1, before the first character, the
                    // ranges are left as they are.
                    if (ci.SubIndex == -1 && bAD == false)
                    {
                        if (bFB == true)
                        {
                            return;
                        }
                    }
                    // The loop runs backward so RemoveAt does not skip the next range.
                    for (int i = _lsSNRange.Count - 1; i >= 0; i--)
                    {
                        UpdateRange ur = _lsSNRange[i];
                        // Only ranges whose start paragraph is the caret's paragraph are touched.
                        if (ur.StartParagraphIndex == ci.ParagraphIndex)
                        {
                            // A caret inside a range decides whether the range survives. At its
                            // end, the range goes only when bAD is false and bFB is true; at its
                            // start, only when both are false; strictly inside, always. Example:
                            // range 2 to 5 with the caret at 5, bAD false and bFB true is removed.
                            if (ur.EndSubIndex >= ci.SubIndex && ur.StartSubIndex <= ci.SubIndex)//判断是否是开始或者结束
                            {
                                if (ur.EndSubIndex == ci.SubIndex)//判断是否是结尾
                                {
                                    if (bAD || bFB == false)//判断是否要退格
                                    {

                                    }
                                    else//退格删除处理
                                    {
                                        _lsSNRange.RemoveAt(i);
                                        CleearSN(ur.EndParagraphIndex);
                                        continue;
                                    }
                                }
                                else if (ur.StartSubIndex == ci.SubIndex)
                                {
                                    if (bAD || bFB)
                                    {

                                    }
                                    else
                                    {
                                        _lsSNRange.RemoveAt(i);
                                        CleearSN(ur.EndParagraphIndex);
                                        continue;
                                    }
                                }
                                else
                                {
                                    _lsSNRange.RemoveAt(i);
                                    CleearSN(ur.EndParagraphIndex);
                                    continue;
                                }
                            }
                            // Ranges at or after the caret move with the edit: one place left when
                            // bAD is false, one place right when it is true. Range 3 to 6 with the
                            // caret at 1 and bAD true becomes 4 to 7.
                            if (ur.StartSubIndex >= ci.SubIndex)//非序号记录
                            {
                                if (bAD == false)
                                {
                                    ur.StartSubIndex -= 1;
                                    ur.EndSubIndex -= 1;
                                }
                                else
                                {
                                    ur.StartSubIndex += 1;
                                    ur.EndSubIndex += 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void UpdateSNForDelete(CharIndex ci, bool bAD, bool bFB, List<UpdateRange> lsSNRange)
        {
            lock (this)
            {
                // Applies the same rules as UpdateSN to a list the caller passes in, leaving
                // _lsSNRange and the hassn marks alone.
                if (lsSNRange.Count > 0)
                {
                    if (ci.SubIndex == -1 && bAD == false)
                    {
                        if (bFB == true)
                        {
                            return;
                        }
                    }
                    for (int i = lsSNRange.Count - 1; i >= 0; i--)
                    {
                        // Null entries in the given list are skipped.
                        if (lsSNRange[i] != null)
                        {
                            UpdateRange ur = lsSNRange[i];
                            if (ur.StartParagraphIndex == ci.ParagraphIndex)
                            {
                                if (ur.EndSubIndex >= ci.SubIndex && ur.StartSubIndex <= ci.SubIndex)//判断是否是开始或者结束
                                {
                                    if (ur.EndSubIndex == ci.SubIndex)//判断是否是结尾
                                    {
                                        if (bAD || bFB == false)//判断是否要退格
                                        {

                                        }
                                        else//退格删除处理
                                        {
                                            lsSNRange.RemoveAt(i);
                                            continue;
                                        }
                                    }
                                    else if (ur.StartSubIndex == ci.SubIndex)
                                    {
                                        if (bAD || bFB)
                                        {

                                        }
                                        else
                                        {
                                            lsSNRange.RemoveAt(i);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        lsSNRange.RemoveAt(i);
                                        continue;
                                    }
                                }
                                if (ur.StartSubIndex >= ci.SubIndex)//非序号记录
                                {
                                    if (bAD == false)
                                    {
                                        ur.StartSubIndex -= 1;
                                        ur.EndSubIndex -= 1;
                                    }
                                    else
                                    {
                                        ur.StartSubIndex += 1;
                                        ur.EndSubIndex += 1;
                                    }

                                }
                            }
                        }


                    }
                }
            }
        }

        private void UpdateSN(UpdateRange ur)
        {
            // Passes false for bAD.
            UpdateSN(ur, false);
        }
        private void UpdateSN(UpdateRange ur, bool bAD)
        {
            // Every stored range and every hassn mark is dropped.
            _lsSNRange.Clear();
            CleearSN(2);
        }
        /// <summary>
        /// 这里只做添加序号的操作
        /// </summary>
        public void IncreaseSN()
        {
            // bFlag means a place was stepped without a carry, so the walk for this range can
            // stop. bMove means a digit or letter was met.
            bool bFlag = false;
            bool bMove = false;
            foreach (UpdateRange ur in _lsSNRange)
            {
             
                bFlag = false;//判断是否进位了这个数字
                bMove = false;//判断是否是数字或者字母
                Boolean bFlag2 = false;//为了解决舍弃问题
                // The serial covers the characters from StartSubIndex + 1 through EndSubIndex, so
                // iLength counts them: a range from 2 to 5 holds 3 characters.
                int iLength = ur.EndSubIndex - ur.StartSubIndex;//单纯的序号段落字数
                // Snapshot of the characters taken before any place changes, so the carry rules
                // below read the unstepped values.
                ArrayList arrayChar = new ArrayList();
                for (int i = 0; i < iLength; i++)
                {
                    CharItem ch = GetCharItem(new CharIndex(ur.StartParagraphIndex, 0, ur.StartSubIndex + 1 + i));
                    arrayChar.Add(ch.Data.ToString());
                }
                int Num = 0;
                // The walk starts at the rightmost character and moves left. Num counts the places
                // visited, with 1 for the rightmost.
                while (iLength > 0)
                {
                    CharIndex ci = new CharIndex(ur.StartParagraphIndex, 0, ur.StartSubIndex + iLength);
                    CharItem ch = GetCharItem(ci);
                    Num++;
                    char iCurChar = ch.Data;
                    // The < 0xFF test restricts this branch to the ASCII digits.
                    if (Char.IsDigit(iCurChar) && (iCurChar < 0xFF))
                    {
                       
                        bMove = true;
                        String sTemp = ch.Data.ToString();
                        int iTemp = Convert.ToInt32(sTemp);
                        // Without curcount, digits 0 to 8 step by one with no carry and the walk
                        // stops: '07' becomes '08'.
                        if (iTemp <= 8)
                        {
                            if (Num == 1)
                            {
                                if (curcount > 0)
                                {
                                    // With curcount set, the units digit takes the last digit of
                                    // itself plus curcount % 10: '7' with curcount 25 gives 12,
                                    // written as '2'.
                                    iTemp = iTemp + curcount % 10;
                                    if (iTemp >= 10)
                                    {
                                        ch.Data = iTemp.ToString()[1];
                                    }
                                    else
                                    {
                                        ch.Data = iTemp.ToString()[0];
                                    }
                                }
                                else
                                {
                                    iTemp++;
                                    ch.Data = iTemp.ToString()[0];
                                }
                            }
                            else if (Num == 2)
                            {
                                if (curcount > 0)
                                {
                                    // n1 is (curcount + the original units character) / 10, cut
                                    // to one digit. Only the last digit of the sum is
                                    // written: curcount 25 with '4' here gives n1 2, and the digit
                                    // becomes '6'.
                                    int n1 = (curcount + Convert.ToInt32(arrayChar[arrayChar.Count - 1].ToString())) / 10;
                                    if (n1 >= 10)
                                    {
                                        n1 = n1 / 10;
                                    }
                                    if ((iTemp + n1) < 10)
                                    {
                                        ch.Data = (iTemp + n1).ToString()[0];
                                    }
                                    else
                                    {
                                        ch.Data = (iTemp + n1).ToString()[1];
                                    }
                                }
                                else
                                {
                                    // Without curcount, this place is reached only after a carry
                                    // from the right, and it simply steps by one.
                                    iTemp++;
                                    ch.Data = iTemp.ToString()[0];
                                }
                            }
                            else if (Num == 3 || curcount <= 0)
                            {

                                // Reached at the third place, and at any place when curcount is 0
                                // or less. n1 is the hundreds carry from curcount plus ten times
                                // the leftmost original character; a sum of 10 or more is written
                                // as '9'. With curcount 250 and leftmost '1', n1 is (250 + 10) /
                                // 100 = 2.
                                if (curcount > 0)
                                {
                                    int n1 = (curcount + Convert.ToInt32(arrayChar[0].ToString()) * 10) / 100;
                                    if ((iTemp + n1) < 10)
                                    {
                                        ch.Data = (iTemp + n1).ToString()[0];
                                    }
                                    else
                                    {
                                        ch.Data = '9';
                                    }
                                }
                                else
                                {
                                    // Without curcount this place also steps by one after a carry.
                                    iTemp++;
                                    ch.Data = iTemp.ToString()[0];
                                }
                            }

                            // With curcount set, the walk goes on to the left unless this was the
                            // leftmost place. Without it, the step is complete.
                            if (curcount > 0)
                            {
                                if (iLength == 1)
                                {
                                    bFlag = true;
                                }
                            }
                            else
                            {
                                bFlag = true;
                            }
                            
                        }
                        else if (iTemp >= 9)
                        {

                            // A 9 rolls over. Without curcount it becomes '0' and the walk carries
                            // into the next place on the left, so '19' becomes '20'.
                            if (Num == 1)
                            {
                                if (curcount >0)
                                {
                                    // With curcount set, a rightmost 9 takes curcount % 10 and
                                    // keeps the last digit: '9' with curcount 25 gives 14, written
                                    // as '4'.
                                    iTemp =iTemp+ curcount % 10;
                                    if (iTemp >= 10)
                                    {
                                        ch.Data = iTemp.ToString()[1];
                                    }
                                    else
                                    {
                                        ch.Data = iTemp.ToString()[0];
                                    }
                                }
                                else
                                {
                                    // Without curcount, a rightmost 9 becomes '0' and carries
                                    // left.
                                    ch.Data = '0';
                                }

                            }
                            else if (Num == 2 || curcount <= 0)
                            {
                                // Reached at the second place, and, when curcount is 0 or less, at
                                // every place from the second on.
                                if (curcount > 0)
                                {
                                    int n1 = (curcount + Convert.ToInt32(arrayChar[arrayChar.Count - 1].ToString())) / 10;
                                    if (n1 >= 10)
                                    {
                                        n1 = n1 / 10;
                                    }
                                    if ((iTemp + n1) < 10)
                                    {
                                        ch.Data = (iTemp + n1).ToString()[0];
                                    }
                                    else
                                    {
                                        ch.Data = (iTemp + n1).ToString()[1];
                                    }
                                }
                                else
                                {
                                    ch.Data = '0';
                                }

                            }
                            // Once a wrap has happened in this range, the walk ends after the
                            // leftmost place instead of restarting from the right.
                            bFlag2 = true;
                        }

                    }
                    else if (Char.IsLetter(iCurChar) && (iCurChar < 0xFF))
                    {
                        // Letters, like digits, are limited to characters below 0xFF.
                        char curChar = iCurChar;
                        if (curcount > 0)
                        {
                            // With curcount set, the letter advances by curcount in total, since
                            // one more is added below, and A to Z wraps within its case: 'C' with
                            // curcount 3 gives 'F', 'Y' gives 'B'.
                            char chFirst = Char.IsUpper(ch.Data) ? 'A' : 'a';
                            curChar = (char)(ch.Data+curcount-1);
                            if (ch.Data - chFirst < 26)
                            {
                                curChar = (char)(chFirst + (curChar - chFirst) % 26);
                            }
                        }
                        if ((('A' <= curChar) && (curChar <= 'Z')) || (('a' <= curChar) && (curChar <= 'z')))
                        {
                            bMove = true;
                        }
                        // An uppercase letter before 'Z' steps by one and ends the walk for this
                        // range at once. 'Z' wraps to 'A' and carries left, so 'AZ' becomes 'BA'.
                        if (('A' <= curChar) && (curChar <= 'Z'))
                        {
                            
                            if (curChar <= 'Y') 
                            {
                                curChar = Convert.ToChar(Convert.ToInt32(curChar) +1);
                                ch.Data = curChar;
                                bFlag = true;
                                break;
                            }
                            else
                            {
                                ch.Data = 'A';
                                bFlag2 = true;
                            }
                        }
                        else if (('a' <= curChar) && (curChar <= 'z'))
                        {
                            
                            // Lowercase letters follow the same rule, with 'z' wrapping to 'a'.
                            if (curChar <= 'y') 
                            {
                                curChar = Convert.ToChar(Convert.ToInt32(curChar) + 1);
                                ch.Data = curChar;
                                bFlag = true;
                                break;
                            }
                            else
                            {
                                ch.Data = 'a';
                                bFlag2 = true;
                            }
                        }
                        
                    }
                    // Also stops on a wrap once the leftmost place has been handled.
                    if (bFlag == true || (bFlag2 == true &&iLength==1))
                    {
                        break;
                    }
                    // Moves one place to the left. Characters that are neither ASCII digits nor
                    // letters are passed over unchanged, so '3)' becomes '4)'.
                    iLength--;
                    // After the leftmost place, if a digit or letter was stepped and no curcount
                    // is set, the walk restarts from the right. Num keeps counting up, so the
                    // rules for Num 1 and 2 do not run again.
                    if (iLength <= 0 && bMove != false && curcount <= 0)
                    {
                        iLength = (ur.EndSubIndex - ur.StartSubIndex);
                    }
                    else if (iLength <= 0)
                    {
                        // With curcount set, or when no digit or letter was found, the walk ends
                        // after the leftmost place.
                        break;
                    }
                }
            }
        }
    
     
        #endregion
        #region add method undo

        public void ClearUndoRedo()
        {
            // Empties both job lists and notifies the callback, even when the lists were already
            // empty.
            _lsJobRecordUndo.Clear();
            _lsJobRecordRedo.Clear();
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(0, 0);
            }
        }

        #endregion
        public bool isDline
        {
            get
            {
                // Reading this property also updates isDoubleLine: one paragraph sets it false,
                // two set it true, and any other count keeps the last value.
                if (paragraphitem.Count == 1)
                {
                    isDoubleLine = false;
                }
                else if (paragraphitem.Count == 2)
                {
                    isDoubleLine = true;
                }
                return isDoubleLine;
            }
            set
            {
                isDoubleLine = value;
            }
        }

        public void CenterCenter()//横排居中
        {
            if (isDline)
            {

                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                
                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2.0f + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
            }
            // The box as a whole is centred both ways. The per-line shifts above are what
            // PositionChanged uses in place of cx while isDoubleLine is set.
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2.0f + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
        }

        public void LeftCenter()// 横坐左对齐
        {
            if (isDline)
            {
                // Each line's left edge goes 3 units in from the left of the valid page area,
                // again as the target minus the line's current X.
                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + 3.0f + 0.5f - paragraphitem[0].Location.X );
                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + 3.0f + 0.5f - paragraphitem[1].Location.X );
            }
            // Vertical centring is the same as in CenterCenter; only X differs.
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + 3.0f + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
        }

        public void RightCenter()//横排右对齐
        {
            // The right edge is placed 3 units in from the right of the valid area, with no
            // per-line shifts.
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width - 3.0f) + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2.0f - _ptTopLeft.Y + 0.5f));
        }

        public void VirtualSelectedText()
        {
            // Selects all characters found from the index under the box centre. The repaint range
            // gets its own Copy, and the updating mode switches to Range.
            UpdateRange allChars = GetAllChars(PointToIndex(new Point(Center.X, Center.Y)));
            _urInvalidateRange = allChars.Copy();
            _urSelectedRange = allChars;
            _updatingMode = UpdatingMode.Range;
        }

        public void VirtualReleaseSelectedText()
        {
            // The sorted range is kept for repainting before the selection is cleared, and only
            // that area is invalidated.
            _urInvalidateRange = _urSelectedRange.Sorted();
            _urSelectedRange.Clear();
            Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
        }
        public bool IsSelectSN
        {
            get { return _isSelectSN; }
            set { _isSelectSN = value; }
        }
      

        public int SNIndex
        {
            get
            {
                return snIndex;
            }
            set
            {
                snIndex = value;
            }
        }

        public List<string> SNTextList { get; set; }
	}
}
