/*
 * Handles keyboard and scroll input on the page view, and resets the editor for a new document.
 * Character and command keys go first to the text item being edited (_curGText) when there is one;
 * otherwise they nudge or delete the selected items, and Escape ends text editing. Pressing Enter
 * on the last page appends a page, and every static per-page array in RowItem and GText grows by
 * one slot so it stays _nMaxPageCnt long, the length NewFileInit gives it. When a keystroke
 * changes the row count of the edited text, the text is moved back to its horizontal alignment and
 * the vertical centre of its page. The scroll handlers keep the ruler's StartPoint in step with
 * the panel's scroll offset, and the New command saves or discards the old file, calls NewFileInit
 * and then builds the empty pages.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using ElnoRa;

using MyGraphics;

namespace SelriZo
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region 视图操作
        /// <summary>
        /// Character handler for the view. Code 27 (Escape) finishes text editing or clears the
        /// selection. Any other code is acted on only while a text item is being edited: Enter may
        /// turn into a page change, and everything else goes to GText.OnChar.
        /// </summary>
        void pnlView_OnChar(uint nChar, uint nRepCnt, uint nFlags)
		{
			if(nChar == 27)//ESC KEY
			{
				if(_curGText != null)
				{
                    EnableTools(true);

					// EndEdit runs before the length test, so an item left with no characters is
					// removed from _gItems and the selection is cleared.
					_curGText.EndEdit();
					if(_curGText.Length == 0)
                    {                        
						_gItems.Remove(_curGText);
						SetSelectedItems(null, Keys.None);
					}
					SetCursor(-1);
					// The text's region is still read here for repainting even after it was
					// removed from _gItems; _curGText is cleared only afterward.
					pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
					_curGText = null;

					tsbTextVertical.Checked = false;
					
					// Cut and copy are only switched on here, never off, while paste always
					// follows CanPaste.
					if(_selectedItems.Count > 0)
					{
						tsbComCut.Enabled = true;
						mniEditCut.Enabled = true;
						tsbComCopy.Enabled = true;
						mniEditCopy.Enabled = true;
					}
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
                    UpdataPageLen();
				}
				else
				{
					SetSelectedItems(null, Keys.None);
                }

                // Escape ends the current job whether or not text was being edited.
                _job = CurrentJobs.None;
			}
			else
			{
				if(_curGText != null)
				{
                    // In this code _bError is raised only while the error box from a failed
                    // keystroke is open, so keys that arrive during that modal box are dropped.
                    if (_bError)
                    {
                        return;
                    }
                    int bakCOunt = 0;
                    // Enter (13) is handled here instead of by the text item when the text has one
                    // row, or when the caret is in paragraph index 1; in both cases it moves to
                    // the next page rather than adding a line.
                    if (nChar == 13)
                    {
                        if (_curGText.RowCount == 1)
                        {
                            // The last page has no next page, so one is appended before moving to
                            // it.
                            if (_nCurrentPage == _nMaxPageCnt - 1)
                            {
                                // Every static per-page array below must grow to the new count.
                                // For example, going from 10 to 11 pages, indexes 0..9 are copied
                                // and index 10 is filled.
                                _nMaxPageCnt++;
                                
                                    //新增一页预览图的时候，记录自动换行的状态
                                    int[] temp_selectauto = (int[])MyGraphics.RowItem.selectauto.Clone();//将定义的变量进行备份
                                    MyGraphics.RowItem.selectauto = null;//清空
                                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];//重新申请
                                    for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                    {
                                        MyGraphics.RowItem.selectauto[i] = temp_selectauto[i];//将旧值重新初始化
                                    }
                                    // The new page inherits the auto line-break setting of the
                                    // page before it.
                                    MyGraphics.RowItem.selectauto[_nMaxPageCnt - 1] = MyGraphics.RowItem.selectauto[_nMaxPageCnt - 2];

                                    int[] repeat_record_temp = (int[])MyGraphics.GText.repeat_record.Clone();
                                    MyGraphics.GText.repeat_record = null;
                                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
                                    for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                    {
                                        MyGraphics.GText.repeat_record[i] = repeat_record_temp[i];
                                    }
                                    // The repeat count is likewise carried over from the previous
                                    // page.
                                    MyGraphics.GText.repeat_record[_nMaxPageCnt - 1] = MyGraphics.GText.repeat_record[_nMaxPageCnt - 2];

                                    int[] DigitTypeRecord_temp = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
                                    MyGraphics.GText.DigitTypeRecord = null;
                                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
                                    for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                    {
                                        MyGraphics.GText.DigitTypeRecord[i] = DigitTypeRecord_temp[i];
                                    }
                                // The digit type starts at 0 for the new page instead of being
                                // copied.
                                MyGraphics.GText.DigitTypeRecord[_nMaxPageCnt - 1] = 0;
                                ArrayList ary = new ArrayList();
                                ary.Add(0);
                                ary.Add(0);
                                // InsertZeroNum is a list, so it grows by appending one [0, 0]
                                // pair, the same shape NewFileInit stores for each page.
                                MyGraphics.GText.InsertZeroNum.Add(ary);

                                int[] nupcountvalue_temp = (int[])MyGraphics.GText.nupcountvalue.Clone();
                                    MyGraphics.GText.nupcountvalue = null;
                                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                                    for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                    {
                                        MyGraphics.GText.nupcountvalue[i] = nupcountvalue_temp[i];
                                    }
                                    // nupcountvalue is copied from the previous page, like
                                    // selectauto and repeat_record.
                                    MyGraphics.GText.nupcountvalue[_nMaxPageCnt - 1] = nupcountvalue_temp[_nMaxPageCnt - 2];

                                // AddRecordFont receives the new page's index, for example 10 when
                                // growing from 10 to 11 pages.
                                AddRecordFont(_nMaxPageCnt - 1);

                                SizeF size = _pgSetup.GetPageSeizeInPoint();
                                GPageItem page = null;
                                page = new GPageItem();
                                page.Parent = pnlView;
                                page.Index = _nMaxPageCnt - 1;
                                page.PageSetup = _pgSetup.Clone();
                                _pageItems.Add(page);

                                // The new page becomes current, and RowItem.currentpage is kept
                                // equal to _nCurrentPage.
                                _nCurrentPage = _nMaxPageCnt - 1;
                                MyGraphics.RowItem.currentpage = _nCurrentPage;

                                // Pages are stacked vertically. Page i sits at Y = m + (m + h) × i
                                // for margin m and page height h, so m = 20 and h = 100 put page
                                // 10 at 1220; X is the margin for every page.
                                for (int i = 0; i < _nMaxPageCnt; i++)
                                {
                                    page = (MyGraphics.GPageItem)_pageItems[i];
                                    page.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + page.Size.Height) * i);
                                }
                                ResetViewScrollRang();

                                    // If the new page inherited auto line-break (1), _pgSetup's
                                    // length is set to autolen, and the setup is cloned again into
                                    // that page so it carries the new length.
                                    if (MyGraphics.RowItem.selectauto[_nCurrentPage] == 1)
                                    {
                                        _pgSetup.PageSize.Length = autolen;
                                        GPageItem page1 = (GPageItem)_pageItems[_nCurrentPage];
                                        page1.PageSetup = _pgSetup.Clone();

                                        if (_curGText != null)
                                        {
                                            _curGText.ReFocus();
                                        }
                                    }

                                    // 设置当前页
                                    SetCurrentPage(_nCurrentPage);
                                    // 调整视图滚动范围
                                    ResetViewScrollRang();
                                    // 刷新
                                    pnlView.Invalidate();
                                    SetFocus2View();
                            }
                            else
                            {
                                // When this is not the last page, the handler just moves to the
                                // next existing page.
                                SetCurrentPage(_nCurrentPage + 1);
                            }
                            // In the single-row case, Enter never reaches GText.OnChar.
                            return;
                        }
                        else
                        {
                            // With more than one row, the page change happens only when the caret
                            // is in paragraph index 1; otherwise Enter falls through to the text
                            // item below.
                            if (_curGText.CurrentIndex.ParagraphIndex == 1)
                            { //光标处在第一行时，直接换行
                                // This is the same page growth as the single-row case, except that
                                // autolen is not applied to the new page and the view is not
                                // refocused.
                                if (_nCurrentPage == _nMaxPageCnt - 1)
                                {
                                    _nMaxPageCnt++;
                                        //新增一页预览图的时候，记录自动换行的状态
                                        int[] temp_selectauto = (int[])MyGraphics.RowItem.selectauto.Clone();//将定义的变量进行备份
                                        MyGraphics.RowItem.selectauto = null;//清空
                                        MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];//重新申请
                                        for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                        {
                                            MyGraphics.RowItem.selectauto[i] = temp_selectauto[i];//将旧值重新初始化
                                        }
                                        MyGraphics.RowItem.selectauto[_nMaxPageCnt - 1] = MyGraphics.RowItem.selectauto[_nMaxPageCnt - 2];

                                        int[] repeat_record_temp = (int[])MyGraphics.GText.repeat_record.Clone();
                                        MyGraphics.GText.repeat_record = null;
                                        MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
                                        for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                        {
                                            MyGraphics.GText.repeat_record[i] = repeat_record_temp[i];
                                        }
                                        MyGraphics.GText.repeat_record[_nMaxPageCnt - 1] = MyGraphics.GText.repeat_record[_nMaxPageCnt - 2];

                                        int[] DigitTypeRecord_temp = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
                                        MyGraphics.GText.DigitTypeRecord = null;
                                        MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
                                        for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                        {
                                            MyGraphics.GText.DigitTypeRecord[i] = DigitTypeRecord_temp[i];
                                        }
                                    MyGraphics.GText.DigitTypeRecord[_nMaxPageCnt - 1] = 0;

                                    ArrayList ary = new ArrayList();
                                    ary.Add(0);
                                    ary.Add(0);
                                    MyGraphics.GText.InsertZeroNum.Add(ary);

                                    int[] nupcountvalue_temp = (int[])MyGraphics.GText.nupcountvalue.Clone();
                                        MyGraphics.GText.nupcountvalue = null;
                                        MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                                        for (int i = 0; i < _nMaxPageCnt - 1; i++)
                                        {
                                            MyGraphics.GText.nupcountvalue[i] = nupcountvalue_temp[i];
                                        }
                                        MyGraphics.GText.nupcountvalue[_nMaxPageCnt - 1] = nupcountvalue_temp[_nMaxPageCnt - 2];
                                    AddRecordFont(_nMaxPageCnt - 1);

                                    SizeF size = _pgSetup.GetPageSeizeInPoint();
                                    GPageItem page = null;
                                    page = new GPageItem();
                                    page.Parent = pnlView;
                                    page.Index = _nMaxPageCnt - 1;
                                    page.PageSetup = _pgSetup.Clone();
                                    _pageItems.Add(page);

                                    _nCurrentPage = _nMaxPageCnt - 1;
                                    MyGraphics.RowItem.currentpage = _nCurrentPage;

                                    for (int i = 0; i < _nMaxPageCnt; i++)
                                    {
                                        page = (MyGraphics.GPageItem)_pageItems[i];
                                        page.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + page.Size.Height) * i);
                                    }

                                    // 设置当前页
                                    SetCurrentPage(_nCurrentPage);
                                    // 调整视图滚动范围
                                    ResetViewScrollRang();
                                    // 刷新
                                    pnlView.Invalidate();
                                }
                                else
                                {
                                    SetCurrentPage(_nCurrentPage + 1);
                                }
                                return;
                            }
                        }
                    }



                    _curGText.Language = Language;

                    // The row count is kept from before the keystroke so a change, from one row to
                    // several or back, can be detected.
                    bakCOunt = _curGText.RowCount;

                    try
                    {
                        // A failing keystroke is reported in a message box in the current
                        // language. If the language is neither Chinese nor English, the exception
                        // is swallowed with no message.
                        _curGText.OnChar(nChar, nRepCnt, nFlags,null,null);
                    }
                    catch (Exception ex)
                    {
                        _bError = true;

                        if (Language == LanguageDef.LAN_CHS)
                        {
                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (Language == LanguageDef.LAN_EN)
                        {
                            MessageBox.Show(this,ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                        }
                        
                        _bError = false;
                    }

                    // Only when the keystroke changed the row count are the single-line and
                    // double-line tool buttons flipped to match and the text re-aligned.
                    if (bakCOunt != _curGText.RowCount)
                    {
                        this._bInitializing = true;

                        if (_curGText.RowCount == 1)
                        {
                            tsbToolsText.Checked = true;
                            tsbToolsDLText.Checked = false;
                        }
                        else
                        {
                            tsbToolsText.Checked = false;
                            tsbToolsDLText.Checked = true;
                        }

                        GPageItem page = (GPageItem)_pageItems[_nCurrentPage];                       

                        if (_curGText.textalign == TextAlign.Center)
                        {
                            if (_curGText.isDline)
                            {
                                // For double-line text each paragraph gets its own horizontal
                                // shift. The Position.X terms cancel, leaving page X + AppendWidth
                                // + (page width − paragraph width)/2 − paragraph left, with +0.5
                                // rounding before the int cast. For example, page X 10, width 200
                                // and a paragraph 80 wide at X 30 give 10 + 60 − 30 = 40.
                                _curGText.doublelineOffsetWidth[0] = (int)(page.Offset.X + page.AppendWidth +
                                    ((page.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f) +
                                    0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));

                                _curGText.doublelineOffsetWidth[1] = (int)(page.Offset.X + page.AppendWidth +
                                    ((page.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f) +
                                    0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                            }

                            // Both arguments are computed as distances from the current position.
                            // Page X 10, width 200 and text 100 wide at X 40 give 10 + 50 − 40 =
                            // 20; page Y 20, height 60 and text 20 high at Y 30 give 20 + 20 − 30
                            // = 10, with 0.5 added before truncation.
                            _curGText.EndDrag((int)(page.Offset.X + page.AppendWidth +
                                ((page.PageSize.Width - _curGText.Width) / 2f) -
                                _curGText.Position.X),
                                (int)(page.Offset.Y + (page.PageSize.Height - _curGText.Height) / 2f -
                                _curGText.Position.Y + 0.5f));
                        }
                        else if (_curGText.textalign == TextAlign.Left)
                        {
                            if (_curGText.isDline)
                            {
                                // Left alignment clears the per-paragraph shifts and passes 0 for
                                // X, so only vertical centring is applied.
                                _curGText.doublelineOffsetWidth[0] = 0;
                                _curGText.doublelineOffsetWidth[1] = 0;
                            }

                            _curGText.EndDrag(0, (int)(page.Offset.Y + (page.PageSize.Height - _curGText.Height) / 2f
                                - _curGText.Position.Y + 0.5f));                          
                        }

                        this._bInitializing = false;
                    }
					// Focus is restored after every forwarded keystroke, including failed ones.
					if(_curGText != null)_curGText.ReFocus();
					return;
				}

			}

		}

        /// <summary>
        /// Re-aligns the edited text on the current page by its textalign, like the row-count
        /// branch of pnlView_OnChar, then repaints the old and new areas. Horizontal centring here
        /// uses paragraph 0's width and left edge instead of the whole text's width.
        /// </summary>
        private void RealignText()
        {
            if (_curGText == null)
            {
                return;
            }
            // The region is taken before the move, so the union below covers both where the text
            // was and where it ends up.
            Region rgn = _curGText.GetRgn();

			GPageItem page = (GPageItem)_pageItems[_nCurrentPage];

            if (_curGText.textalign == TextAlign.Center)
            {
                if (_curGText.isDline)
                {
                    _curGText.doublelineOffsetWidth[0] = (int)(page.Offset.X + page.AppendWidth +
                        ((page.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f) +
                        0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));

                    _curGText.doublelineOffsetWidth[1] = (int)(page.Offset.X + page.AppendWidth +
                        ((page.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f) +
                        0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                }

                _curGText.EndDrag((int)(page.Offset.X + page.AppendWidth +
                    ((page.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f) - _curGText.Position.X -
                    (_curGText.paragraphitem[0].Location.X - _curGText.Position.X)),
                    (int)(page.Offset.Y + (page.PageSize.Height - _curGText.Height) / 2f -
                    _curGText.Position.Y + 0.5f));
            }
            else if (_curGText.textalign == TextAlign.Left)
            {
                if (_curGText.isDline)
                {
                    _curGText.doublelineOffsetWidth[0] = 0;
                    _curGText.doublelineOffsetWidth[1] = 0;
                }

                _curGText.EndDrag(0, (int)(page.Offset.Y + (page.PageSize.Height - _curGText.Height) / 2f
                    - _curGText.Position.Y + 0.5f));
            }

			if(_curGText != null)_curGText.ReFocus();
			rgn.Union(_curGText.GetRgn());
			pnlView.Invalidate(RegionToClient(rgn));
		}

        /// <summary>
        /// Records which paragraph the caret was in when an arrow key arrived, and flags change
        /// only for two-paragraph text. 40 (Down) in paragraph 0 clears downFirst and in paragraph
        /// 1 sets it; 38 (Up) in paragraph 1 clears upFirst and in paragraph 0 sets it.
        /// </summary>
        private void compareKeyCount(uint nChar)
        {
            if (_curGText != null)
            {
                if (_curGText.paragraphitem.Count == 2)//两行时，光标在上下行
                {
                    if (nChar == 40 && _curGText.CurrentIndex.ParagraphIndex == 0)
                        downFirst = false;
                    else if(nChar == 40 && _curGText.CurrentIndex.ParagraphIndex == 1)
                    {
                        downFirst = true;
                    }
                    
                    if (nChar == 38 && _curGText.CurrentIndex.ParagraphIndex == 1)
                        upFirst = false;
                    else if (nChar == 38 && _curGText.CurrentIndex.ParagraphIndex == 0)
                        upFirst = true;
                }
                else if (_curGText.paragraphitem.Count == 1 && nChar == 38)
                {
                    // With single-paragraph text, Up instead scrolls the view 120 pixels toward
                    // the top through the vertical scroll handler.
                    pnlView_OnVScroll(0, 120, IntPtr.Zero);
                }
            } 
        }

        /// <summary>
        /// Command-key handler: while text is being edited, the key goes to GText.OnCmdKeyDown;
        /// otherwise arrow keys act on the selected items.
        /// </summary>
        void pnlView_OnCmdKeyDown(uint nChar, uint nRepCnt, uint nFlags)
		{
            // compareKeyCount must run before the text item handles the key, so it sees the
            // caret's paragraph from before the move.
            compareKeyCount(nChar);
            // _keyPressed holds the key until pnlView_OnCmdKeyUp sets it back to Keys.None.
            _keyPressed = (Keys)nChar;

            if (_curGText != null)
			{
                if (_bError )
                {
                    return;
                }
                
                _curGText.Language = Language;
                
                try
                {
                    _curGText.OnCmdKeyDown(nChar, nRepCnt, nFlags);
                }
                catch (Exception ex)
                {
                    _bError = true;

                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    _bError = false;
                    // Unlike the character handler, focus is restored here only after a failure.
                    if (_curGText != null) _curGText.ReFocus();
                }

                // Delete changes the text, so the page preview and the page length are refreshed.
                if (nChar == (int)Keys.Delete)//DELETE KEY
                {
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();//删除还需要进行刷新，当增加空格的时候
                }

                
			}
			else if(_selectedItems.Count > 0)
			{
				// Left and Right shift each selected item by one unit through EndDrag, while Up
				// and Down move nothing but still repaint and refresh the preview.
				switch((Keys)nChar)
				{
					case Keys.Up :
					case Keys.Down :
					case Keys.Left :
					case Keys.Right :
					// Starts empty and gathers each item's region before and after its move, so
					// one invalidate covers both.
					Region rgn = new Region(Rectangle.Empty);
					
					foreach(GBase item in _selectedItems)
					{
						rgn.Union(item.GetRgn());

						switch((Keys)nChar)
						{
							case Keys.Left :
								item.EndDrag(-1, 0);
								break;
							case Keys.Right :
								item.EndDrag(1, 0);
								break;							
						}

						rgn.Union(item.GetRgn());
					}

                    if (nChar != (int)Keys.Delete)
                    {
                        pnlView.Invalidate(RegionToClient(rgn));
                        RefreshPreview(_nCurrentPage);
                    }
                    
                    UpdataPageLen();
                    break;
				}
			}            
		}

		/// <summary>
		/// Delete on a selection is acted on at key-up, and only when no text is being edited;
		/// while editing, Delete goes to the text item at key-down.
		/// </summary>
		void pnlView_OnCmdKeyUp(uint nChar, uint nRepCnt, uint nFlags)
		{
			_keyPressed = Keys.None;

			if(_curGText != null)
			{
				
			}
			else
			{
				if(nChar == (int)Keys.Delete)//DELETE KEY
				{
					DeleteSelectedItems();
				}
			}
		}

		/// <summary>
		/// Keeps the ruler's X start in step with horizontal scrolling, but only when the content
		/// is wider than the panel's client area.
		/// </summary>
		void pnlView_OnHScroll(int nSBCode, int nPos, IntPtr pScrollBar)
		{
			lock(this)
			{
				if( pnlView.AutoScrollMinSize.Width - pnlView.ClientSize.Width > 0 )
				{		
				
					Point  pnt = _ruler.StartPoint;
					
					// AutoScrollPosition reads back as zero or negative, so adding a positive
					// nPos, clamping to 0 and taking Abs gives the ruler start. At −100 with nPos
					// 40 the ruler starts at 60; at −30 it stops at 0.
					if(nPos > 0)
					{
						pnt.X = pnlView.AutoScrollPosition.X + nPos;
						pnt.X = Math.Min(0, pnt.X);
        
						pnt.X = Math.Abs(pnt.X);
					}
					else if(nPos < 0)
					{
						// In the other direction, −100 with nPos −40 gives 140, capped at the
						// largest scroll offset, which is content width minus client width.
						pnt.X = Math.Abs(pnlView.AutoScrollPosition.X + nPos);
						pnt.X = Math.Min(pnlView.AutoScrollMinSize.Width - pnlView.ClientSize.Width, pnt.X);
					}
					_ruler.StartPoint = pnt;
				}
			}
		}

		/// <summary>
		/// Vertical counterpart of the horizontal handler. Here a positive nPos also scrolls the
		/// panel itself, which is how compareKeyCount scrolls up by 120.
		/// </summary>
		void pnlView_OnVScroll(int nSBCode, int nPos, IntPtr pScrollBar)
		{
            lock (this)
            {
                if (pnlView.AutoScrollMinSize.Height - pnlView.ClientSize.Height > 0)
                {

                    Point pnt = _ruler.StartPoint;

                    if (nPos > 0)
                    {
                        pnt.Y = pnlView.AutoScrollPosition.Y + nPos;
                        pnt.Y = Math.Min(0, pnt.Y);
                        // The AutoScrollPosition setter takes positive values, so both axes go
                        // through Abs. For example, −300 plus 120 gives −180, and the panel
                        // scrolls to 180.
                        pnlView.AutoScrollPosition = new Point(Math.Abs(pnlView.AutoScrollPosition.X), Math.Abs(pnt.Y));
                        pnt.Y = Math.Abs(pnt.Y);
                    }
                    else if (nPos < 0)
                    {
                        // A negative nPos only moves the ruler, capped at content height minus
                        // client height; the panel's own position is left as it is.
                        pnt.Y = Math.Abs(pnlView.AutoScrollPosition.Y + nPos);
                        pnt.Y = Math.Min(pnlView.AutoScrollMinSize.Height - pnlView.ClientSize.Height, pnt.Y);
                    }
                    _ruler.StartPoint = pnt;
                }
            }
		}

		#endregion
		
        /// <summary>
        /// Puts the editor into its new-document state. Text items on the existing pages are turned
        /// to single line with the current font, the toolbar and side-panel controls get their
        /// default choices, and the static per-page arrays are rebuilt for 10 pages.
        /// mniFileNew_Click calls this before it clears _pageItems, so the old pages are still
        /// present here.
        /// </summary>
        void NewFileInit()
        {
            TFont tFont = CurrentFont();
            for (int i = 0; i < _pageItems.Count; i++)
            {
                GPageItem page = (GPageItem)_pageItems[i];
                foreach (GBase obj in page.GraphicsItems)
                {
                    if (obj.ObjectID == ObjectIDs.Text)
                    {
                        GText text = (GText)obj;
                        text.ChangeToSingleLine(tFont);
                    }
                }
            }

            // Arial is chosen by its position in the list; if it is not listed, IndexOf returns −1
            // and the combo is left with no selection.
            int si = tsbTextFontNameCmb.Items.IndexOf("Arial");
            tsbTextFontNameCmb.SelectedIndex = si;

            CheckFontSize_Bel = true;
            tsbTextFontSizeCmb.SelectedIndex = 0;

            rb_autoselect.Checked = false;
            cb_autoselect.SelectedIndex = 0;
            rb_select.Checked = true;
            cb_select.SelectedIndex = 0;
            label1.Enabled = true;
            nudLength.Enabled = true;

            cb_font.SelectedIndex = 0;
            cb_decorate.SelectedIndex = 1;

            cb_repeat.SelectedIndex = 0;
            // Each of these *_Bel flags is lowered while its control is reset and raised again
            // afterward; CheckFontSize_Bel is only raised.
            repeatValue_Bel = false;
            repeatValue.Value = 1;
            repeatValue_Bel = true;

                DigitType_Bel = false;
            cb_numtype.SelectedIndex = 0;
            DigitType_Bel = true;


            nupcountvalue_Bel = false;
            NupCount_Value.Value = 0;
            nupcountvalue_value = 0;
            nupcountvalue_Bel = true;

            letter_Bel = false;
            cb_letter.SelectedIndex = 0;
            letter_value = 0;
            letter_Bel = true;


            InitToolBars();
            EnableTools(false);
            tsbTextItalic.Checked = false;
            tsbTextBold.Checked = false;
            tsbTextUnderLine.Checked = false;
            tsbTextRim.Checked = false;
            tsbTextVertical.Checked = false;
            foreach (ToolStripMenuItem item in tsbTextShadow.DropDownItems)
            {
                item.Checked = false;
            }
            tsbTextShadowNone.Checked = true;
            foreach (ToolStripMenuItem item in tsbTextEffect.DropDownItems)
            {
                item.Checked = false;
            }
            tsbTextEffNone.Checked = true;
            // The default page length is 20 and a new document has 10 pages. The arrays below are
            // sized from this count, and the Enter handling in pnlView_OnChar grows them one slot
            // at a time.
            _pgSetup.PageSize.Length = 20;
            _nMaxPageCnt = 10;




            //页数控制

            
            MyGraphics.RowItem.selectauto = null;
            // Auto line-break starts off (0) for every page.
            MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];
            Array.Clear(MyGraphics.RowItem.selectauto,0, MyGraphics.RowItem.selectauto.Length);

            MyGraphics.GText.repeat_record = null;
            MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                // The repeat count starts at 1 on each page, while the digit type and
                // nupcountvalue start at 0.
                MyGraphics.GText.repeat_record[i] = 1;
            }

            MyGraphics.GText.DigitTypeRecord = null;
            MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.DigitTypeRecord[i] = 0;
            }
            MyGraphics.GText.InsertZeroNum.Clear();
            MyGraphics.GText.InsertZeroNum = null;
            // Holds one [0, 0] pair per page, the same shape that is appended when a page is
            // added.
            MyGraphics.GText.InsertZeroNum = new List<ArrayList>();
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                ArrayList ary = new ArrayList();
                ary.Add(0);
                ary.Add(0);
                MyGraphics.GText.InsertZeroNum.Add(ary);
            }

            InitRecordFont();

            MyGraphics.GText.nupcountvalue = null;
            MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.nupcountvalue[i] = 0;
            }
            _bNeedChangeFont = true;
        }

        /// <summary>
        /// New command: offers to save pending changes, resets state through NewFileInit, then
        /// builds _nMaxPageCnt empty pages and a matching _pageItems_Before set before showing page
        /// 0.
        /// </summary>
        private void mniFileNew_Click(object sender, System.EventArgs e)
        {
            if (ChangeFile())
            {
                // result starts as Yes, so with a language other than Chinese or English no
                // question is asked and the file is saved.
                DialogResult result = DialogResult.Yes;
                if (Language == LanguageDef.LAN_CHS)
                {
                    result = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    result = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }

                if (result == DialogResult.Yes)
                {
                    // A failed save stops the New command, as does Cancel; No discards the changes
                    // and continues.
                    if (!SaveFile())
                    {
                        return;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    return;
                }
            }

            // The previous file's stream is closed before the document is replaced.
            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile = null;
            }

            // NewFileInit runs while the old pages still exist because it walks their items; the
            // pages are cleared right after.
            NewFileInit();

            _pageItems.Clear();
            _pageItems.TrimToSize();
            GC.Collect();

            SizeF size = _pgSetup.GetPageSeizeInPoint();
            _pgSetup_Before = _pgSetup.Clone();

            // Each page gets the next index and a clone of _pgSetup, whose length NewFileInit has
            // just set to 20.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GPageItem page = new GPageItem();
                page.Parent = pnlView;
                page.Index = i;
                page.PageSetup = _pgSetup.Clone();
                _pageItems.Add(page);
            }

            // _pageItems_Before is refilled with copies of the fresh pages, alongside the
            // _pgSetup_Before clone taken above.
            _pageItems_Before.Clear();
            for (int i = 0; i < _pageItems.Count; i++)
            {
                GPageItem pageCopy = new GPageItem();
                pageCopy = ((GPageItem)_pageItems[i]).Copy();
                _pageItems_Before.Add(pageCopy);
            }

            RealignPages();
            SetCurrentPage(0);
            pnlView.Invalidate();

            // The new document has no file path yet, and the window title is set per language.
            _strFullDocPath = string.Empty;
            if (Language == LanguageDef.LAN_CHS)
            {
                this.Text = "VELLEVIA - TP Editor";
            }
            else if (Language == LanguageDef.LAN_EN)
            {
                this.Text = "VELLEVIA TP-E Editor";
            }

            ControlImportExcel = true;
        }

    }
}
