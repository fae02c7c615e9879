/*
 * Draws the temporary outline shown while a text object is resized or dragged, then applies the
 * final size or offset, rescaling fonts and realigning the text. _bFirstMove links the two halves:
 * EndSize and EndDrag set it, and the next DrawSizing or DrawDragging call draws the outline a
 * second time and clears it. Helper methods map model coordinates to the parent panel by removing
 * the scroll offset and applying _fZoom before invalidating. The class also switches between one
 * and two paragraphs, and keeps _lsSNRange (the serial-number ranges) and each character's hassn
 * flag in step with selection, deletion and truncation. Several structural changes empty the undo
 * and redo lists and report (0,0) to _undoRedoCallBack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using PageSetup;

namespace MyGraphics
{
    public partial class GText : GBase
    {
		// 画虚线框
		public override void DrawSizing( Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest )
		{
            // Builds the four corners of the extent bound shifted by ptTopLeft, then moves only
            // the corners on the dragged handle by cx and cy. nHitTest 1–4 are corners, 5–8 are
            // single edges, and any other value draws the unchanged bound. For example, nHitTest 3
            // with cx=10 and cy=5 moves the right edge 10 right and the bottom edge 5 down, and
            // leaves the top and left edges in place.
            RectangleF rt = (RectangleF)GetExtentBound();
			rt.Offset(ptTopLeft.X,ptTopLeft.Y);
			PointF[] rect = new PointF[4];
			rect[0].X = rt.Left;
			rect[0].Y = rt.Top;
			rect[1].X = rt.Right;
			rect[1].Y = rt.Top;
			rect[2].X = rt.Right;
			rect[2].Y = rt.Bottom;
			rect[3].X = rt.Left;
			rect[3].Y = rt.Bottom;
			// Corner 1 moves the top-left point, plus the two neighbouring corners that share its
			// top or left edge.
			if( nHitTest == 1 )	// 左上角
			{
				rect[0].X = rt.Left + cx;
				rect[0].Y = rt.Top  + cy;
				rect[1].Y = rt.Top  + cy;
				rect[3].X = rt.Left + cx;
			}
			else if( nHitTest == 2 )	// 右上角
			{
				rect[0].Y = rt.Top   + cy;
				rect[1].X = rt.Right + cx;
				rect[1].Y = rt.Top   + cy;
				rect[2].X = rt.Right + cx;
			}
			else if( nHitTest == 3 )	// 右下角
			{
				rect[1].X = rt.Right  + cx;			
				rect[2].X = rt.Right  + cx;
				rect[2].Y = rt.Bottom + cy;
				rect[3].Y = rt.Bottom + cy;			
			}
			else if( nHitTest == 4 )	// 左下角
			{
				rect[0].X = rt.Left   + cx;
				rect[3].X = rt.Left   + cx;
				rect[3].Y = rt.Bottom + cy;
				rect[2].Y = rt.Bottom + cy;					
			}
			else if( nHitTest == 5 )		// 上
			{
				rect[0].Y = rt.Top + cy;
				rect[1].Y = rt.Top + cy;
			}
			else if( nHitTest == 6 )		// 右
			{
				rect[1].X = rt.Right + cx;
				rect[2].X = rt.Right + cx;
			}
			else if( nHitTest == 7 )		// 下
			{
				rect[2].Y = rt.Bottom + cy;
				rect[3].Y = rt.Bottom + cy;
			}
			else if( nHitTest == 8 )		// 左
			{
				rect[0].X = rt.Left + cx;				
				rect[3].X = rt.Left + cx;				
			}
			//
			for(int i=0;i<rect.Length;i++)
			{
				rect[i].X = rect[i].X*_fZoom ;
				rect[i].Y = rect[i].Y*_fZoom ;
			}
            // GDI drawing needs the raw device context, so the mode changes and the selected pen
            // are restored before ReleaseHdc, and the pen is deleted only after it has been
            // deselected.
            IntPtr hdc = g.GetHdc();
            IntPtr hpen = WndAPI.CreatePen(2, 1, WndAPI.RGB(0, 0, 0));
			IntPtr holdpen = IntPtr.Zero;
            int oldDrawMode = WndAPI.SetROP2(hdc, 10);
            int oldmodel = WndAPI.SetBkMode(hdc, 1);
			holdpen = WndAPI.SelectObject(hdc,hpen);
            WndAPI.MoveToEx(hdc, (int)rect[0].X, (int)rect[0].Y, 0);
            WndAPI.LineTo(hdc, (int)rect[1].X, (int)rect[1].Y);
            WndAPI.MoveToEx(hdc, (int)rect[1].X, (int)rect[1].Y, 0);
            WndAPI.LineTo(hdc, (int)rect[2].X, (int)rect[2].Y);
            WndAPI.MoveToEx(hdc, (int)rect[2].X, (int)rect[2].Y, 0);
            WndAPI.LineTo(hdc, (int)rect[3].X, (int)rect[3].Y);
            WndAPI.MoveToEx(hdc, (int)rect[3].X, (int)rect[3].Y, 0);
            WndAPI.LineTo(hdc, (int)rect[0].X, (int)rect[0].Y);
			// On the first call after EndSize or EndDrag the outline is drawn twice and the flag
			// is cleared, so later calls draw it once.
			if(_bFirstMove)
			{
                WndAPI.MoveToEx(hdc, (int)rect[0].X, (int)rect[0].Y, 0);
                WndAPI.LineTo(hdc, (int)rect[1].X, (int)rect[1].Y);
                WndAPI.MoveToEx(hdc, (int)rect[1].X, (int)rect[1].Y, 0);
                WndAPI.LineTo(hdc, (int)rect[2].X, (int)rect[2].Y);
                WndAPI.MoveToEx(hdc, (int)rect[2].X, (int)rect[2].Y, 0);
                WndAPI.LineTo(hdc, (int)rect[3].X, (int)rect[3].Y);
                WndAPI.MoveToEx(hdc, (int)rect[3].X, (int)rect[3].Y, 0);
                WndAPI.LineTo(hdc, (int)rect[0].X, (int)rect[0].Y);
                _bFirstMove = false;
			}
            WndAPI.SetROP2(hdc, oldDrawMode);
            WndAPI.SetBkMode(hdc, oldmodel);
            WndAPI.SelectObject(hdc, holdpen);
            g.ReleaseHdc(hdc);
            WndAPI.DeleteObject(hpen);
			GC.Collect();
		}
		// 二次修改大小
		public override void EndSize( int cx, int cy, int nHitTest,Keys key)
		{
            // size starts as the current bound and is rewritten from the handle offset. When an
            // edge is pulled past the opposite one, the rectangle flips: width or height stays
            // non-negative, and _ptTopLeft moves to the new near edge.
            Size size = GetExtentBound().Size;
			if( nHitTest == 1 )	// 左上角
			{
				// Left-edge example with width 100: cx=30 moves X by 30 and leaves width 70;
				// cx=130 crosses the right edge, so X moves by 100 and width becomes 30.
				if(cx <= size.Width)
				{
					_ptTopLeft.X += cx;
					size.Width -= cx;
				}
				else
				{
					_ptTopLeft.X += size.Width;
					size.Width = cx - size.Width;
				}
				if(cy <= size.Height)
				{
					_ptTopLeft.Y += cy;
					size.Height -= cy;
				}
				else
				{
					_ptTopLeft.Y += size.Height;
					size.Height = cy - size.Height;
				}
			}
			else if( nHitTest == 2 )	// 右上角
			{
				// Right-edge example with width 100: cx=-30 gives width 70; cx=-130 passes the
				// left edge, so X moves by -30 and width becomes |-30| = 30.
				if(cx >= -size.Width)
					size.Width += cx ;
				else
				{
					_ptTopLeft.X += cx + size.Width;
					size.Width = Math.Abs(cx + size.Width);
				}
				//
				if(cy <= size.Height)
				{
					_ptTopLeft.Y += cy;
					size.Height -= cy;
				}
				else
				{
					_ptTopLeft.Y += size.Height;
					size.Height = cy - size.Height;
				}
			}
			else if( nHitTest == 3 )	// 右下角
			{
				if(cx >= -size.Width)
					size.Width += cx ;
				else
				{
					_ptTopLeft.X += cx + size.Width;
					size.Width = Math.Abs(cx + size.Width);
				}
				//
				if(cy >= -size.Height)
					size.Height += cy ;
				else
				{
					_ptTopLeft.Y += cy + size.Height;
					size.Height = Math.Abs(cy + size.Height);
				}
			}
			else if( nHitTest == 4 )	// 左下角
			{
				if(cx <= size.Width)
				{
					_ptTopLeft.X += cx;
					size.Width -= cx;
				}
				else
				{
					_ptTopLeft.X += size.Width;
					size.Width = cx - size.Width;
				}
				//
				if(cy >= -size.Height)
					size.Height += cy ;
				else
				{
					_ptTopLeft.Y += cy + size.Height;
					size.Height = Math.Abs(cy + size.Height);
				}
			}
			//
			float font_zoom = GetExtentBound().Width;
			font_zoom = size.Width/font_zoom;
			for(int i=0;i<_fontSet.Count;i++)
			{
                _fontSet[i].FontSize = Math.Max(5, (float)Math.Round(_fontSet[i].FontSize * font_zoom, 1));
			}
			//
			RealignAllText();
			_bFirstMove = true;
		}
		// 重新对齐所有字符
		private void RealignAllText()
		{
			// Each paragraph realigns its own characters before RealignParagraphs lays the
			// paragraphs out relative to each other; undo and redo history is then emptied, and
			// the callback is told (0,0), all under the object lock.
			lock(this)
			{
				foreach( ParagraphItem pg in _paragraphItems )
				{
					pg.RealignAllText();
				}
				//
				RealignParagraphs();
				//
				_lsJobRecordRedo.Clear();
				_lsJobRecordUndo.Clear();
				//
				if( _undoRedoCallBack != null ){ _undoRedoCallBack(0,0); }
			}
		}
		// 重新画
		public override void DrawDragging( Graphics g, Point ptTopLeft, int cx, int cy )
		{
			lock(this)
			{
				// Unlike DrawSizing, the whole bound moves by cx and cy, and zoom is applied to
				// the integer rectangle with rounding (0.5 is added before truncating). A
				// 101-pixel width at zoom 1.5 therefore becomes 152.
				Rectangle rt = GetExtentBound();
				rt.Offset(ptTopLeft.X+cx,ptTopLeft.Y+cy);
               //
                if (_fZoom != 1)
                {
                    rt.X = (int)(rt.X * _fZoom + 0.5f);
                    rt.Y = (int)(rt.Y * _fZoom + 0.5f);
                    rt.Width = (int)(rt.Width * _fZoom + 0.5f);
                    rt.Height = (int)(rt.Height * _fZoom + 0.5f);
                }
                //
                Point[] rect = new Point[4];
				rect[0].X = rt.Left;
				rect[0].Y = rt.Top;
				rect[1].X = rt.Right;
				rect[1].Y = rt.Top;
				rect[2].X = rt.Right;
				rect[2].Y = rt.Bottom;
				rect[3].X = rt.Left;
				rect[3].Y = rt.Bottom;

                // Same GDI sequence as DrawSizing: select the pen and drawing modes, trace the
                // four edges, restore the previous modes and pen, release the device context, then
                // delete the pen.
                IntPtr hdc = g.GetHdc();
                IntPtr hpen = WndAPI.CreatePen(2, 1, WndAPI.RGB(0, 0, 0));
                IntPtr holdpen = IntPtr.Zero;
                int oldDrawMode = WndAPI.SetROP2(hdc, 10);
                int oldmodel = WndAPI.SetBkMode(hdc, 1);
                holdpen = WndAPI.SelectObject(hdc,hpen);
                WndAPI.MoveToEx(hdc, rect[0].X, rect[0].Y, 0);
                WndAPI.LineTo(hdc, rect[1].X, rect[1].Y);
                WndAPI.MoveToEx(hdc, rect[1].X, rect[1].Y, 0);
                WndAPI.LineTo(hdc, rect[2].X, rect[2].Y);
                WndAPI.MoveToEx(hdc, rect[2].X, rect[2].Y, 0);
                WndAPI.LineTo(hdc, rect[3].X, rect[3].Y);
                WndAPI.MoveToEx(hdc, rect[3].X, rect[3].Y, 0);
                WndAPI.LineTo(hdc, rect[0].X, rect[0].Y);
				if(_bFirstMove)
				{
					WndAPI.MoveToEx(hdc, rect[0].X, rect[0].Y, 0);
					WndAPI.LineTo(hdc, rect[1].X, rect[1].Y);
					WndAPI.MoveToEx(hdc, rect[1].X, rect[1].Y, 0);
					WndAPI.LineTo(hdc, rect[2].X, rect[2].Y);
					WndAPI.MoveToEx(hdc, rect[2].X, rect[2].Y, 0);
					WndAPI.LineTo(hdc, rect[3].X, rect[3].Y);
					WndAPI.MoveToEx(hdc, rect[3].X, rect[3].Y, 0);
					WndAPI.LineTo(hdc, rect[0].X, rect[0].Y);
					_bFirstMove = false;
				}
                WndAPI.SetROP2(hdc, oldDrawMode);
                WndAPI.SetBkMode(hdc, oldmodel);
                WndAPI.SelectObject(hdc, holdpen);
                g.ReleaseHdc(hdc);
                WndAPI.DeleteObject(hpen);
				GC.Collect();
			}
		}
		public override void EndDrag( int cx, int cy )
		{
			// The new position is the current top-left plus the drag offset. It is assigned
			// through Position rather than the field, and the flag re-arms the doubled outline for
			// the next drag.
			Point pt = _ptTopLeft;
			pt.Offset(cx,cy);
			Position = pt;
			_bFirstMove = true;
		}

        public bool InportDobline
        {
            // Read by PositionChanged, which resets it to false at the end of every call.
            get { return _isInportDobline; }
            set { _isInportDobline = value; }
        }
		// 位置被改变
		private void PositionChanged( int cx, int cy )
		{
            // Moves every paragraph by the same offset, with two one-shot adjustments. When
            // _isInportDobline is set, cy drops by 2 from paragraph 1 onward; when isDoubleLine is
            // set, each paragraph's X shift comes from doublelineOffsetWidth[i] instead of cx.
            // Example: cy=10 with _isInportDobline moves paragraph 0 down 10 and paragraphs 1 and
            // later down 8.
            Point pt = new Point();
			for( int i=0; i<_paragraphItems.Count; i++ )
			{
                pt = _paragraphItems[i].Location;
                if (_isInportDobline && i == 1)
                {
                    cy -= 2;
                }
                if (isDoubleLine)
                {
                    pt.Offset(doublelineOffsetWidth[i], cy);
                }
                else
                        pt.Offset( cx, cy );
                _paragraphItems[i].Location = pt;
			}
            // Both flags are cleared here, so each affects only the one position change that
            // follows its setting.
            isDoubleLine = false;
            _isInportDobline = false;
		}
		// 方向改变
		internal void DirectionChanged()
		{
            lock (this)
            {
                // Paragraphs are re-laid from _ptTopLeft: each is placed at ptStart, and ptStart
                // then advances by that paragraph's height, in a direction that depends on the
                // layout type.
                Point ptStart = _ptTopLeft;
                if (VerticalText)  // 竖直（水平和垂直取反）
                {
                    // For these two vertical types each next paragraph goes one height to the
                    // left. The next two types stack downward like horizontal text, and any other
                    // vertical type steps to the right.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        foreach (ParagraphItem pt in _paragraphItems)
                        {
                            pt.DirectionChanged(ptStart);
                            ptStart.X -= pt.Height;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        foreach (ParagraphItem pt in _paragraphItems)
                        {
                            pt.DirectionChanged(ptStart);
                            ptStart.Y += pt.Height;
                        }
                    }
                    else
                    {
                        foreach (ParagraphItem pt in _paragraphItems)
                        {
                            pt.DirectionChanged(ptStart);
                            ptStart.X += pt.Height;
                        }
                    }
                }
                else
                {
                    // Horizontal text stacks paragraphs downward by their heights.
                    foreach (ParagraphItem pt in _paragraphItems)
                    {
                        pt.DirectionChanged(ptStart);
                        ptStart.Y += pt.Height;
                    }
                }
                // History is emptied and its storage trimmed, then the callback is notified with
                // (0,0).
                _lsJobRecordRedo.Clear();
                _lsJobRecordRedo.TrimExcess();
                _lsJobRecordUndo.Clear();
                _lsJobRecordUndo.TrimExcess();
                if (_undoRedoCallBack != null) { _undoRedoCallBack(0, 0); }
            }
		}
		//
		private Point PtToClient(Point pt)
		{
			// Without a parent panel the point is returned unchanged. AutoScrollPosition holds
			// non-positive values in Windows Forms, so Math.Abs turns it into the scrolled
			// distance.
			if( _pnlParent != null )
			{
                // The scroll offset is in zoomed pixels, and dividing by _fZoom converts it to
                // model units. Example: zoom 2 and scroll X -200 give -100.5, truncated to -100,
                // so the point moves 100 left. Unlike RectToClient, the result is not multiplied
                // back by the zoom.
                Point pt1 = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1)
                {
                    pt1.X = (int)(pt1.X / _fZoom - 0.5f);
                    pt1.Y = (int)(pt1.Y / _fZoom - 0.5f);
                }
                pt.Offset(-Math.Abs(pt1.X), -Math.Abs(pt1.Y));
            }
			return pt;
		}
		//
		private Rectangle RectToClient(Rectangle rt)
		{
			// Shifts by the unzoomed scroll distance first, then scales position and size by
			// _fZoom with rounding, giving panel pixels. Without a parent panel the rectangle is
			// returned unshifted and unscaled.
			if( _pnlParent != null )
			{
                Point pt = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1)
                {
                    pt.X = (int)(pt.X / _fZoom - 0.5f);
                    pt.Y = (int)(pt.Y / _fZoom - 0.5f);
                }
                rt.Offset(-Math.Abs(pt.X), -Math.Abs(pt.Y));
                if (_fZoom != 1)
                {
                    rt.X = (int)(rt.X * _fZoom + 0.5f);
                    rt.Y = (int)(rt.Y * _fZoom + 0.5f);
                    rt.Width = (int)(rt.Width * _fZoom + 0.5f);
                    rt.Height = (int)(rt.Height * _fZoom + 0.5f);
                }
            }
			return rt;
		}
		//
		private Region RegionToClient(Region rgn)
		{
			// Same conversion as RectToClient, applied to a Region. Translate and Transform change
			// the passed region itself, which is also the return value.
			if( _pnlParent != null )
			{
                Point pt = _pnlParent.AutoScrollPosition;
                if (_fZoom != 1)
                {
                    pt.X = (int)(pt.X / _fZoom - 0.5f);
                    pt.Y = (int)(pt.Y / _fZoom - 0.5f);
                }
                rgn.Translate(-Math.Abs(pt.X), -Math.Abs(pt.Y));
                if (_fZoom != 1)
                {
                    Matrix martrix = new Matrix();
                    martrix.Scale(_fZoom, _fZoom);
                    rgn.Transform(martrix);
                }
            }
			return rgn;
		}
		public override GraphicsPath GetGraphicsPath()
		{
			// Paragraph paths are appended in order. Any paragraph whose path throws is skipped,
			// so the result can hold fewer paragraphs than the text.
			GraphicsPath graphicsPath = new GraphicsPath();
			foreach( ParagraphItem pg in _paragraphItems )
			{
				try{ graphicsPath.AddPath( pg.GetGraphicsPath(),false ); }
				catch{}
			}
			return graphicsPath;
		}

        //单线变双线
        public void ChangeToDoubleLine(TFont font)
        {
            // A RowCount of 2 means the text is already two lines.
            if (RowCount == 2)//双行就不用要改了
            {
                return;
            }
            // The font set is replaced with the single given font, and the current font becomes a
            // copy of it.
            _fontSet.Clear();
            _fontSet.Add(font);
            _tfCurrentFont = font.Copy();
            Point pt;
            ParagraphItem par;
            // With no text, the paragraphs are rebuilt as two empty ones, the second starting 2
            // pixels less than one paragraph height below the first. _ismoveSit is set only on
            // this path.
            if (Length == 0)
            {
                _ismoveSit = true;
                _paragraphItems.Clear();
                pt = _ptTopLeft;
                par = new ParagraphItem(this, pt);
                _paragraphItems.Add(par);
                pt.Y += par.Height - 2;
                par = new ParagraphItem(this, pt);
                _paragraphItems.Add(par);
            }
            else
            {
                // With text, only paragraph 0 takes the new font, and a second empty paragraph is
                // appended below it at the same height-minus-2 offset.
                _paragraphItems[0].SetFontAll(font);
                pt = _ptTopLeft;
                pt.Y += _paragraphItems[0].Height - 2;
                par = new ParagraphItem(this, pt);
                _paragraphItems.Add(par); 
            }
        }

        //双线变单线
        public void ChangeToSingleLine(TFont font)
        {
            // A RowCount of 1 means there is nothing to merge.
            if (RowCount == 1)//单行就不用要改了
            {
                return;
            }
            _fontSet.Clear();
            _fontSet.Add(font);
            _tfCurrentFont = font.Copy();
            Point pt;
            ParagraphItem par;
            int i;
            // Empty text resets to a single paragraph, with the caret at paragraph 0, row 0,
            // SubIndex -1.
            if (Length == 0)
            {
                _paragraphItems.Clear();
                pt = _ptTopLeft;
                par = new ParagraphItem(this, pt);
                _paragraphItems.Add(par);
                _ciCurrent.ParagraphIndex = 0;
                _ciCurrent.RowIndex = 0;
                _ciCurrent.SubIndex = -1;
            }
            else
            {
                // With text, the caret moves to the last character of paragraph 0's first row
                // before later paragraphs are dropped, so it points into the paragraph that
                // remains.
                _ciCurrent.ParagraphIndex = 0;
                _ciCurrent.RowIndex = 0;
                _ciCurrent.SubIndex = _paragraphItems[0].GetRowLength(0) - 1;
                _paragraphItems[0].SetFontAll(font);
                // Removing from the highest index down keeps the remaining indexes stable while
                // the loop runs.
                for (i = _paragraphItems.Count - 1; i >= 1; i--)
                {
                    _paragraphItems.RemoveAt(i);
                    isDoubleLine = false;
                }
                // Truncation may shorten paragraph 0. The text is then repositioned inside the
                // page's valid area, offset by page offset and margin.
                AutoTruncation();
                if (_ntextalign == TextAlign.Center)
                {
                    // Centered text moves on both axes. Example: page offset X 0, margin 20, valid
                    // width 500, Width 100 and _ptTopLeft.X 50 give cx = 0+20+200+0.5-50 = 170.5,
                    // truncated to 170, so X becomes 220. Left-aligned text keeps its X and is
                    // only centered vertically; other alignments are not moved.
                    EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2f + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                }
                else if (_ntextalign == TextAlign.Left)
                    EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2f - _ptTopLeft.Y + 0.5f));
                InvalidatePage();
            }
            //处理流水号
            for (i = _lsSNRange.Count - 1; i >= 0; i--)
            {
                // Serial ranges touching any paragraph past 0 are dropped, and their flags are
                // cleared when the end paragraph index still exists. Ranges in paragraph 0 that
                // reach past its last character are also dropped. CleearSN treats the index 2 as
                // every paragraph.
                UpdateRange up = _lsSNRange[i];
                if (up.StartParagraphIndex >= 1 || up.EndParagraphIndex >= 1)
                {
                    _lsSNRange.RemoveAt(i);
                    if (up.EndParagraphIndex < _paragraphItems.Count)
                        CleearSN(up.EndParagraphIndex);
                }
                else
                {
                    int cha = _paragraphItems[0].GetRowLength(0) - 1;
                    if (up.StartSubIndex > cha || up.EndSubIndex > cha)
                    {
                        _lsSNRange.RemoveAt(i);
                        CleearSN(up.EndParagraphIndex);
                    }
                }
            }
            // After the merge, history is emptied, the callback is told (0,0), and any selection
            // is cleared.
            _lsJobRecordRedo.Clear();
            _lsJobRecordUndo.Clear();
            if (_undoRedoCallBack != null) { _undoRedoCallBack(0, 0); }
            _urSelectedRange.Clear();
        }

		// 自动纠正
		public void AutoTruncation()
		{
			// Records the total length and the current paragraph's first-row length, so changes
			// made by the per-paragraph truncation can be detected afterwards.
			int tempcount = Length;
			int tempcol=_paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0);
			foreach( ParagraphItem pg in _paragraphItems )
			{
				pg.AutoTruncation();				
			}
			// If the first row's length changed, the caret SubIndex is clamped to the last index
			// of its row. Example: a row cut from 10 to 6 characters moves a caret at 8 to 5.
			if(tempcol!=_paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(0))//列变动后,取得范围
			{
				 tempcol=_paragraphItems[_ciCurrent.ParagraphIndex].GetRowLength(_ciCurrent.RowIndex)-1;

				if(_ciCurrent.SubIndex>tempcol)
				{
					_ciCurrent.SubIndex=tempcol;
				}
			}
            // A selection is dropped if either end names a paragraph beyond the list, or a sub
            // index at or past the first-row length of its paragraph.
            if (!_urSelectedRange.IsEmpty())
            {
 
                UpdateRange Ur = _urSelectedRange.Sorted();
                if (Ur.StartParagraphIndex > _paragraphItems.Count - 1 || Ur.EndParagraphIndex > _paragraphItems.Count - 1)
                {
                    _urSelectedRange.Clear();
                }
                else
                {
                    int col = _paragraphItems[Ur.StartParagraphIndex].GetRowLength(0);
                    if (Ur.StartSubIndex >= col)
                    {
                        _urSelectedRange.Clear();
                    }
                    col = _paragraphItems[Ur.EndParagraphIndex].GetRowLength(0);
                    if (Ur.EndSubIndex >= col)
                    {
                        _urSelectedRange.Clear();
                    }
                }
            }

			// When truncation changed the total length, history, every serial range and every
			// hassn flag are cleared, since stored indexes may point past the new text; the
			// callback is then told (0,0).
			if( tempcount != Length )
			{
				 _lsJobRecordRedo.Clear();
				 _lsJobRecordUndo.Clear();
                //处理流水号
                _lsSNRange.Clear();
                CleearSN(2);

                if (_undoRedoCallBack != null) { _undoRedoCallBack(0, 0); }
			}
		}
		// 失效
		private void Invalidate( Region rgn )
		{
			// Both overloads send a region to the panel after RegionToClient; the second uses
			// GetRgn. Nothing happens without a parent panel.
			if( _pnlParent != null ){ _pnlParent.Invalidate(RegionToClient(rgn)); }
		}
		// 失效
		private void Invalidate()
		{
			if( _pnlParent != null )
			{
                _pnlParent.Invalidate(RegionToClient(GetRgn()));
			}
		}
		// 页失效
		public void InvalidatePage()
		{
			if( _pnlParent != null )
			{
				// The page's printable area starts at the page offset plus the margin and has the
				// valid size. It is rounded to whole pixels and mapped through RectToClient before
				// invalidation.
				RectangleF rt = new RectangleF(_pfPageOffset,_sfPageValidSize);
				rt.X += _sfPageMargin.Width;
				rt.Y += _sfPageMargin.Height;
				_pnlParent.Invalidate(RectToClient(Rectangle.Round(rt)));
			}
		}
        //设置流水号
        public void SetSN()
        {
            // Turns the current selection into one serial range. A selection inside one paragraph
            // is used as is; one spanning paragraphs becomes a row-0 range in the end paragraph,
            // reusing the selection's start and end sub indexes.
            if (_urSelectedRange.IsEmpty())
            {
                return;
            }
            UpdateRange ur = _urSelectedRange.Sorted();
            List<UpdateRange> lstemp = new List<UpdateRange>();
            if (ur.StartParagraphIndex == ur.EndParagraphIndex)
            {
                lstemp.Add(ur);
            }
            else
            {
                UpdateRange urrr = new UpdateRange();
                urrr.EndParagraphIndex = urrr.StartParagraphIndex = ur.EndParagraphIndex;
                urrr.EndRowIndex = urrr.StartRowIndex = 0;
                urrr.StartSubIndex = ur.StartSubIndex;
                urrr.EndSubIndex = ur.EndSubIndex;
                lstemp.Add(urrr);
            }
            // With no existing ranges, the new one is simply added. Otherwise lstemp holds exactly
            // one new range, so c is 1, and each existing range is compared against it from last
            // to first.
            if (_lsSNRange.Count == 0)
            {
                _lsSNRange.AddRange(lstemp.ToArray());
            }
            else
            {
                int c = lstemp.Count;
                for (int s = 0; s < c; s++)
                {
                    ur = lstemp[s];
                    for (int i = _lsSNRange.Count - 1; i >= 0; i--)
                    {
                        // An identical range toggles serial numbering off: it is removed from both
                        // lists, and its paragraph's flags are cleared.
                        if (ur.Equals(_lsSNRange[i]))
                        {
                            _lsSNRange.RemoveAt(i);
                            lstemp.Remove(ur);
                            //更新画面SN
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (ur.IntersectWith(_lsSNRange[i]))
                        {
                            // An overlapping range is merged into the new one and removed. A range
                            // that does not touch it is copied into lstemp and kept.
                            ur.Union(_lsSNRange[i]);
                            _lsSNRange.RemoveAt(i);
                            //更新画面SN
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else lstemp.Add(_lsSNRange[i].Copy());
                    }
                }
                // All flags are cleared and lstemp replaces the list; the flags are then rebuilt
                // from the surviving ranges.
                _lsSNRange.Clear();
                //更新画面SN
                CleearSN(2);
                _lsSNRange = lstemp;
            }
            foreach (UpdateRange r in _lsSNRange)
            {
                // StartSubIndex is exclusive and EndSubIndex inclusive, so a range from -1 to 3
                // flags characters 0 through 3. A range whose end lies past the row is skipped and
                // flags nothing.
                CharItem[] ch = paragraphitem[r.EndParagraphIndex].GetRowCharItems(r.EndRowIndex);
                if (ch.Length < r.EndSubIndex + 1)
                {
                    continue;
                }
                else
                {
                    for (int i = r.StartSubIndex + 1; i < r.EndSubIndex + 1; i++)
                    {
                        ch[i].hassn = true;
                    }
                }
            }
        }
        //辅助粘贴所用的删后设定流水号
        public void SetSNForDeleteSegment(UpdateRange urr)
        {
            // Returns when there is no current selection, even though the range itself comes from
            // urr.
            if (_urSelectedRange.IsEmpty())
            {
                return;
            }
            // A range spanning paragraphs is split into two row-0 ranges: one in the start
            // paragraph from StartSubIndex to its last character, and one in the end paragraph
            // from -1 to EndSubIndex, covering that paragraph from character 0.
            UpdateRange ur = urr.Sorted();
            List<UpdateRange> lstemp = new List<UpdateRange>();
            if (ur.StartParagraphIndex == ur.EndParagraphIndex)
            {
                lstemp.Add(ur);
            }
            else
            {
                UpdateRange urrr = new UpdateRange();
                urrr.EndParagraphIndex = urrr.StartParagraphIndex = ur.StartParagraphIndex;
                urrr.EndRowIndex = urrr.StartRowIndex = 0;
                urrr.StartSubIndex = ur.StartSubIndex;
                urrr.EndSubIndex =this. _paragraphItems[ur.StartParagraphIndex].GetRowLength(0) - 1;
                lstemp.Add(urrr);
                UpdateRange urrrr = new UpdateRange();
                urrrr.EndParagraphIndex = urrrr.StartParagraphIndex = ur.EndParagraphIndex;
                urrrr.EndRowIndex = urrrr.StartRowIndex = 0;
                urrrr.StartSubIndex = -1;
                urrrr.EndSubIndex = ur.EndSubIndex;
                lstemp.Add(urrrr);
            }
            if (_lsSNRange.Count == 0)
            {
                _lsSNRange.AddRange(lstemp.ToArray());
            }
            else
            {
                // Merging follows SetSN with two differences. An identical existing range is
                // removed while the new one is kept, and unrelated existing ranges are copied only
                // while the last new range is processed, so each is copied at most once. hassn
                // flags are cleared here but not rebuilt, and they are left untouched when there
                // were no existing ranges.
                int c = lstemp.Count;
                for (int s = 0; s < c; s++)
                {
                    ur = lstemp[s];
                    for (int i = _lsSNRange.Count - 1; i >= 0; i--)
                    {
                        if (ur.Equals(_lsSNRange[i]))
                        {
                            _lsSNRange.RemoveAt(i);
                            //更新画面SN
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (ur.IntersectWith(_lsSNRange[i]))
                        {
                            ur.Union(_lsSNRange[i]);
                            _lsSNRange.RemoveAt(i);
                            //更新画面SN
                            CleearSN(ur.EndParagraphIndex);
                        }
                        else if (s == c - 1) lstemp.Add(_lsSNRange[i].Copy());
                    }
                }
                _lsSNRange.Clear();
                //更新画面SN
                CleearSN(2);
                _lsSNRange = lstemp;
            }
        }
        /// <summary>
        /// 清除段落内部流水号
        /// </summary>
        /// <param name="index"></param>
        public void CleearSN(int index)
        {
            // Index 2 is handled as a request for every paragraph; any other value clears a single
            // paragraph. In both cases only row 0 of a paragraph is cleared.
            if (index == 2)
            {
                for (int i = 0; i < paragraphitem.Count; i++)
                {
                    for (int c = 0; c < this.paragraphitem[i]._rowItems[0]._charItems.Count; c++)
                        this.paragraphitem[i]._rowItems[0]._charItems[c].hassn = false;
                }
            }
            else
            {
                for (int c = 0; c < this.paragraphitem[index]._rowItems[0]._charItems.Count; c++)
                    this.paragraphitem[index]._rowItems[0]._charItems[c].hassn = false;
            }
        }
        /// <summary>
        /// 更新流水号
        /// </summary>
        public void UpdateSN(CharIndex ci, bool bAD, bool bFB)
        {
            // Shifts or drops serial ranges around position ci. bAD true moves later ranges right
            // by one and false moves them left; bFB selects which boundary of a range counts as
            // touched. A ci with SubIndex -1, bAD false and bFB true changes nothing.
            lock (this)
            {
                if (_lsSNRange.Count <= 0) return;
                if (ci.SubIndex == -1 && !bAD && bFB)
                {
                    return;
                }
                //
                for (int i = _lsSNRange.Count - 1; i >= 0; i--)//倒序
                {
                    UpdateRange up = _lsSNRange[i];
                    // Only StartParagraphIndex is compared, so a range is matched by the paragraph
                    // it starts in.
                    if (up.StartParagraphIndex != ci.ParagraphIndex)
                    {
                        continue;
                    }
                    // When ci lies inside a range, an interior position always drops it. At the
                    // range's end it is dropped only when bAD is false and bFB true; at its start
                    // only when both are false. A dropped range's paragraph flags are cleared.
                    if (up.EndSubIndex >= ci.SubIndex && up.StartSubIndex <= ci.SubIndex)
                    {
                        if (up.EndSubIndex == ci.SubIndex)
                        {
                            if (!bAD && bFB)
                            {
                                _lsSNRange.RemoveAt(i);
                                CleearSN(up.EndParagraphIndex);
                                continue;
                            }
                        }
                        else if (up.StartSubIndex == ci.SubIndex)
                        {
                            if (!bAD && !bFB)
                            {
                                _lsSNRange.RemoveAt(i);
                                CleearSN(up.EndParagraphIndex);
                                continue;
                            }
                        }
                        else
                        {
                            _lsSNRange.RemoveAt(i);
                            CleearSN(up.EndParagraphIndex);
                            continue;
                        }
                    }
                    // Surviving ranges that start at or after ci move by one. Example: range 2–5
                    // with ci.SubIndex 1 becomes 3–6 when bAD is true and 1–4 when false; with
                    // ci.SubIndex 4 it is dropped instead.
                    if (up.StartSubIndex >= ci.SubIndex)
                    {
                        if (!bAD)
                        {
                            up.StartSubIndex -= 1;
                            up.EndSubIndex -= 1;
                        }
                        else
                        {
                            up.StartSubIndex += 1;
                            up.EndSubIndex += 1;
                        }
                    }
                }
            }
        }
        //删除文字时流水号范围处理
        public void UpdateSNForDelete(CharIndex ci, bool bAD, bool bFB, List<UpdateRange> lsSNRange)
        {
            lock (this)
            {
                // Applies the same rules as UpdateSN(CharIndex, bool, bool) to the caller's list;
                // null entries are skipped, and no hassn flags are touched.
                if (lsSNRange.Count <= 0) return;
                if (ci.SubIndex == -1 && !bAD && bFB)
                {
                    return;
                }
                //
                for (int i = lsSNRange.Count - 1; i >= 0; i--)//倒序
                {
                    if (lsSNRange[i] != null)
                    {
                        UpdateRange up = lsSNRange[i];
                        if (up.StartParagraphIndex != ci.ParagraphIndex)
                        {
                            continue;
                        }
                        if (up.EndSubIndex >= ci.SubIndex && up.StartSubIndex <= ci.SubIndex)
                        {
                            if (up.EndSubIndex == ci.SubIndex)
                            {
                                if (!bAD && bFB)
                                {
                                    lsSNRange.RemoveAt(i);
                                    continue;
                                }
                            }
                            else if (up.StartSubIndex == ci.SubIndex)
                            {
                                if (!bAD && !bFB)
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

                        if (up.StartSubIndex >= ci.SubIndex)
                        {
                            if (!bAD)
                            {
                                up.StartSubIndex -= 1;
                                up.EndSubIndex -= 1;
                            }
                            else
                            {
                                up.StartSubIndex += 1;
                                up.EndSubIndex += 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新流水号
        /// </summary>
        /// <param name="ur"></param>
        private void UpdateSN(UpdateRange ur)
        {
            // Delegates with bAD false.
            UpdateSN(ur, false);
        }
        /// <summary>
        /// 更新流水号
        /// </summary>
        /// <param name="ur"></param>
        private void UpdateSN(UpdateRange ur,bool bAD)
        {
            // Ignores both arguments: every serial range and every character flag is cleared.
            _lsSNRange.Clear();
            CleearSN(2);
        }
    }
}
