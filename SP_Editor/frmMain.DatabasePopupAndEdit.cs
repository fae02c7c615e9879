/*
 * Handles the main form's database-text layout commands, the switch between single-line and
 * two-line text, the common toolbar buttons, zoom, and the edit menu (undo, redo, cut, copy, copy
 * to other pages). The handlers share form state: `_selectedItems`, `_pageItems`, `_nCurrentPage`,
 * `_fZoom`, and `_curGText`, which is the text object being edited. Many handlers union an
 * object's region before and after a change, then repaint that region and refresh the current page
 * preview only when `UpdataPageLen()` returns false. `_bWorkComplete` and `_bInitializing` act as
 * re-entry guards: a handler returns at once if the flag shows work is already in progress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using MyGraphics;
using PageSetup;
using SP_Editor.Properties;
using PrintSetup;
using ElnoRa;
using System.Security.Cryptography;




namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{

		/// <summary>
		/// Auto-adjusts each selected database text. Other selected object types are skipped.
		/// </summary>
		private void popDbEditAuto_Click(object sender, System.EventArgs e)
		{
			Region result = new Region();
			foreach (GBase gb in _selectedItems)
			{
				if (gb.ObjectID != ObjectIDs.DbText)
					continue;
				GDbText gDbText = (GDbText)gb;
				// The region is unioned before and after `AutoAdjust`, so the repaint covers both
				// the old and the new bounds.
				result.Union(gDbText.GetRgn());
				gDbText.AutoAdjust();
				result.Union(gDbText.GetRgn());
			}
			// When `UpdataPageLen` returns true, this handler neither invalidates the view nor
			// refreshes the preview.
			if (UpdataPageLen() == false)
			{
				pnlView.Invalidate(RegionToClient(result));
				RefreshPreview(_nCurrentPage);
			}
		}

		/// <summary>
		/// Builds one rectangle per sub-page of the current page. Each selected database text is
		/// then spread inside the first rectangle its bound intersects; a text that intersects none
		/// is left as it was.
		/// </summary>
		private void popDbEditDisperse_Click(object sender, System.EventArgs e)
		{
			// 沿边缘撑开
			List<RectangleF> validRegion = new List<RectangleF>();
			SizeF subPageSize = _pgSetup.GetSubPageValidSize();
			PointF subLoc;
			// Sub-page locations are taken from the current page's corner, past its number column.
			RectangleF pageRect = ((GPageItem)_pageItems[_nCurrentPage]).PageRect;
			for (int i = 0; i < _pgSetup.SubPageCount; i++)
			{
				subLoc = _pgSetup.GetSubPageLocation(i);
				// Sub-page locations are relative to the page, so they are shifted by the page's
				// corner. Example: sub-page at (10,20) on a page whose rect starts at (0,1200)
				// gives a rectangle at (10,1220) with the valid sub-page size.
				subLoc.X += pageRect.X;
				subLoc.Y += pageRect.Y;
				validRegion.Add(new RectangleF(subLoc, subPageSize));
			}
			Region result = new Region();
			foreach (GBase gb in _selectedItems)
			{
				if (gb.ObjectID != ObjectIDs.DbText)
					continue;
				GDbText gDbText = (GDbText)gb;
				result.Union(gDbText.GetRgn());
				foreach (RectangleF curRange in validRegion)
				{
					if (curRange.IntersectsWith(gDbText.GetBound()))
					{
						gDbText.Disperse(curRange);
						// The break stops a text that overlaps two sub-pages from being dispersed
						// twice.
						break;
					}
				}
				result.Union(gDbText.GetRgn());
			}
			if (UpdataPageLen() == false)
			{
				pnlView.Invalidate(RegionToClient(result));
				RefreshPreview(_nCurrentPage);
			}
		}

		/// <summary>
		/// Resets the font of every database text on every page. The size comes from
		/// `GetMaxFontSize`, using the text's row count and the page width.
		/// </summary>
		private void popDbEditFontAll_Click(object sender, System.EventArgs e)
		{
			// 所有页相同
			
			Region result = new Region();
			for (int i = 0; i < _pageItems.Count; i++)
			{
				GPageItem curPageItem = (GPageItem)_pageItems[i];
				// Only the current page collects a region and invalidates the view. Other pages
				// are just changed and then previewed.
				if (i == _nCurrentPage)
				{
					foreach (GBase gb in curPageItem.GraphicsItems)
					{
						if (gb.ObjectID != ObjectIDs.DbText)
							continue;
						GDbText gDbText = (GDbText)gb;
						gDbText.SetFontAll(GetDbFont(GetMaxFontSize(gDbText.RowCnt, (int)_pgSetup.PageSize.Width)));
						result.Union(gDbText.GetRgn());
					}
					if (UpdataPageLen() == false)
					{
						pnlView.Invalidate(RegionToClient(result));
					}
				}
				else
				{
					foreach (GBase gb in curPageItem.GraphicsItems)
					{
						if (gb.ObjectID != ObjectIDs.DbText)
							continue;
						GDbText gDbText = (GDbText)gb;
						gDbText.SetFontAll(GetDbFont(GetMaxFontSize(gDbText.RowCnt, (int)_pgSetup.PageSize.Width)));
					}
				}

				// The preview is refreshed for every page, including the current one, whatever
				// `UpdataPageLen` returned.
				RefreshPreview(i);
			}
		}

		/// <summary>
		/// Acts on every database text on the current page, not only on the selected ones.
		/// </summary>
		private void popDbEditFontCurrent_Click(object sender, System.EventArgs e)
		{
			// 当前页相同
			Region result = new Region();
			GPageItem curPageItem = (GPageItem)_pageItems[_nCurrentPage];
			foreach (GBase gb in curPageItem.GraphicsItems)
			{
				if (gb.ObjectID != ObjectIDs.DbText)
					continue;
				GDbText gDbText = (GDbText)gb;
				result.Union(gDbText.GetRgn());
				gDbText.SetFontAll(GetDbFont(GetMaxFontSize(gDbText.RowCnt, (int)_pgSetup.PageSize.Width)));
				result.Union(gDbText.GetRgn());
			}
			if (UpdataPageLen() == false)
			{
				pnlView.Invalidate(RegionToClient(result));
				RefreshPreview(_nCurrentPage);
			}
		}

		private void popDbEditFontBack_Click(object sender, System.EventArgs e)
		{
			
			// Starts after the current page, so the current page and earlier pages keep their
			// fonts. The view is not invalidated, only the previews of the changed pages.
			for (int i = _nCurrentPage + 1; i < _pageItems.Count; i++)
			{
				GPageItem curPageItem = (GPageItem)_pageItems[i];
				foreach (GBase gb in curPageItem.GraphicsItems)
				{
					if (gb.ObjectID != ObjectIDs.DbText)
						continue;
					GDbText gDbText = (GDbText)gb;
					gDbText.SetFontAll(GetDbFont(GetMaxFontSize(gDbText.RowCnt, (int)_pgSetup.PageSize.Width)));
				}
				RefreshPreview(i);
			}
		}

		private void tsbDbCaptionCmb_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Nothing happens until a data table is loaded.
			if (_dtTmpTable == null)
				return;
			bool bEmbedd = false;
			// Index 0 turns titles off; any other index turns them on.
			if (tsbDbCaptionCmb.SelectedIndex == 0)
				bEmbedd = false;
			else
				bEmbedd = true; //不等于空则置true
			for (int i = 0; i < _gItems.Count; i++)
			{
				GBase gBase = _gItems[i] as GBase;
				if (gBase.ObjectID == ObjectIDs.DbText)
				{
					GDbText gDbText = gBase as GDbText;
					// Only texts connected to data get the title setting. `ChangeGDbText` then
					// applies the change.
					if (gDbText.IsConnected)
						gDbText.HasTitle = bEmbedd;
				}
			}
			ChangeGDbText();
		}

		private void popDbBarcode_Click(object sender, System.EventArgs e)
		{
			if (dgvData.CurrentCell == null)
				return;
		}


		#region 文本编辑
		private void tsbDbDisconnect_Click(object sender, System.EventArgs e)
		{
			// Delegates to the menu handler, passing null sender and args.
			mniFileDbDisconnect_Click(null, null);
		}

		//工具：普通文本
		private void tsbToolsText_CheckedChanged(object sender, System.EventArgs e)
		{
			// Setting `Checked` below raises `CheckedChanged` again. The flag makes that nested
			// call return, which keeps the two text-tool buttons mutually exclusive.
			if (_bInitializing)
				return;
			_bInitializing=true;
			tsbToolsText.Checked=true;
			tsbToolsDLText.Checked=false;
			_bInitializing=false;
			// Conversion only happens for text that currently has two or more rows.
			if (_curGText!=null && _curGText.RowCount >= 2) 
			{
				Region rgn=_curGText.GetRgn();
				TFont font=CurrentFont();
				_curGText.ChangeToSingleLine(font);
				// After conversion, each character with a nonzero `subsup` in a paragraph's first
				// row is selected together with the character before it (`j-1` to `j`). That range
				// is set to bold at a third of the font size, for example 12 becomes 4.
				for (int i=0; i < _curGText.paragraphitem.Count; i++) 
				{
					for (int j=0; j < _curGText.paragraphitem[i]._rowItems[0]._charItems.Count; j++) 
					{
						if (_curGText.paragraphitem[i]._rowItems[0]._charItems[j].subsup!=0) 
						{
							_curGText._urSelectedRange.StartSubIndex = j - 1;
							_curGText._urSelectedRange.EndSubIndex = j;
							_curGText._urSelectedRange.StartParagraphIndex=i;
							_curGText._urSelectedRange.EndParagraphIndex=i;
							_curGText._urSelectedRange.StartRowIndex=0;
							_curGText._urSelectedRange.EndRowIndex=0;
							_curGText.FontSize=font.FontSize/3;
							_curGText.FontBold=true;
						}
					}
				}
				rgn.Union(_curGText.GetRgn());
				pnlView.Invalidate(RegionToClient(rgn));
				RealignText();
				// The editor is told about the text's current font after realigning.
				GText_FontCallBack(_curGText.CurrentFont);


				if (_curGText != null) _curGText.ReFocus();
			}
			// The whole view is repainted even when no conversion happened.
			pnlView.Invalidate();
		}


		//工具：两行文本
		private void tsbToolsDLText_Click(object sender, System.EventArgs e)
		{
            if (_bInitializing)
				return;
            _bInitializing=true;
            tsbToolsDLText.Checked=true;
            tsbToolsText.Checked=false;
            _bInitializing=false;
            // Only single-row text is converted to two lines.
            if(_curGText!=null && _curGText.RowCount==1)
            {
				Region rgn=_curGText.GetRgn();
				TFont font=CurrentFont();
				try
				{
					// The font size is derived from the configured row count and the page width.
					// If that throws, the message is shown and the text is left unchanged,
					// although the tool buttons have already switched.
					font.FontSize = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);

				}
				catch (Exception exp)
				{
					MessageBox.Show(exp.Message);
					return;
				}
				
				// The new size is stored for the current page in `GText.RecordFont` before the
				// text changes.
				GText.RecordFont[_nCurrentPage].FontSize=font.FontSize;
				_curGText.ChangeToDoubleLine(font);
				
				for (int i=0; i < _curGText.paragraphitem.Count; i++) 
				{
					for (int j=0; j < _curGText.paragraphitem[i]._rowItems[0]._charItems.Count; j++) 
					{
						if (_curGText.paragraphitem[i]._rowItems[0]._charItems[j].subsup!=0) 
						{
							_curGText._urSelectedRange.StartSubIndex = j - 1;
							_curGText._urSelectedRange.EndSubIndex = j;
							_curGText._urSelectedRange.StartParagraphIndex=i;
							_curGText._urSelectedRange.EndParagraphIndex=i;
							_curGText._urSelectedRange.StartRowIndex=0;
							_curGText._urSelectedRange.EndRowIndex=0;
							_curGText.FontSize=font.FontSize/3;
							_curGText.FontBold=true;
						}
					}
				}
				rgn.Union(_curGText.GetRgn());
				pnlView.Invalidate(RegionToClient(rgn));
				RealignText();
				// Unlike the single-line tool, this reports the computed font rather than the
				// text's current font.
				GText_FontCallBack(font);
            }
            pnlView.Invalidate();
		}//私有事件处理：两行文本选择的变更
		#endregion


		//子事件处理：显示不常用的工具条按钮变更
		private void TlsCommonButton_Click(object sender, EventArgs e)
		{
			// Maps the clicked button to its menu handler. A button not listed here only causes a
			// repaint.
			ToolStripButton tool=(ToolStripButton)sender;
			if (tool==tsbComNew)
				mniFileNew_Click(null, null);
			else if (tool==tsbComOpen)
				mniFileOpen_Click(null, null);
			else if (tool==tsbComSave)
				mniFileSave_Click(null, null);
			else if (tool==tsbComPrint)
				mniFilePrint_Click(null, null);
			else if (tool==tsbComPreview)
				mniFilePreview_Click(null, null);
			else if (tool==tsbComCut)
				mniEditCut_Click(null, null);
			else if (tool==tsbComCopy)
				mniEditCopy_Click(null, null);
			else if (tool==tsbComPaste)
				mniEditPaste_Click(null, null);
			else if (tool==tsbComHelp)
				mniHelpHelp_Click(null, null);
			else if (tool==tsbComUndo)
				mniEditUndo_Click(null, null);
			else if (tool==tsbComRedo)
				mniEditRedo_Click(null, null);
			pnlView.Invalidate();
		}//End of TlsCommonButton_Click

		//子事件处理：工具条缩放比例变更
		private void tsbComZoom_SelectedIndexChanged(object sender, EventArgs e)
		{
			float newZoom=0;
			// Zoom list indices 0 to 7 map to 5, 2, 1.5, 1, 0.75, 0.5, 0.25 and 0.1. Any other
			// index, such as -1 when nothing is selected, means 1.
			switch (tsbComZoom.SelectedIndex) 
			{
				case 0:
					newZoom=5;
					break;
				case 1:
					newZoom=2;
					break;
				case 2:
					newZoom=1.5f;
					break;
				case 3:
					newZoom=1;
					break;
				case 4:
					newZoom=0.75f;
					break;
				case 5:
					newZoom=0.50f;
					break;
				case 6:
					newZoom=0.25f;
					break;
				case 7:
					newZoom=0.10f;
					break;
				default:
					newZoom=1;
					break;
			}
			// Picking the current zoom again skips re-zooming every object.
			if (newZoom==_fZoom)
				return;
			_fZoom=newZoom;
			pnlView.Invalidate();
			_ruler.Zoom=_fZoom;
			// Every object on every page is re-zoomed, not only those on the current page. After
			// that the scroll range is reset to the new size.
			for (int i=0; i < _pageItems.Count; i++) 
			{
				GPageItem page=(GPageItem)_pageItems[i];
				foreach (GBase gb in page.GraphicsItems) 
				{
					gb.Zoom(_fZoom);
				}
			}
			ResetViewScrollRang();
			SetFocus2View();
			pnlView.Invalidate();
		}//End of tsbComZoom_SelectedIndexChanged

		//6.编辑菜单相关代码
		#region
		//子事件处理：编辑菜单展开
		void mnuEdit_DropDownOpened(Object sender, EventArgs e)
		{
			// Delete is available whenever something is selected.
			if (_selectedItems.Count > 0)
				mniEditDelete.Enabled=true;
			else
				mniEditDelete.Enabled=false;
			//启用/禁用“复制到其他页”菜单项
			if (_curGText==null && _selectedItems.Count>0 && _pageItems.Count > 1) 
			{
				mniEditCopyTo.Enabled=true;
				if (_nCurrentPage==_pageItems.Count - 1)
					mniEditCopyToBack.Enabled=false;
				else
					mniEditCopyToBack.Enabled=true;
			}
			else
				mniEditCopyTo.Enabled=false;
		}//End of mnuEdit_DropDownOpened

		//子事件处理：编辑-撤消
		private void mniEditUndo_Click(Object sender, EventArgs e)
		{
			// The flag blocks a nested undo or redo while one is running. Only the text being
			// edited has an undo history here; with no such text, nothing happens.
			if (!_bWorkComplete)
				return;
			_bWorkComplete=false;
			if (_curGText!=null) 
			{
				_curGText.Undo();
				RefreshPreview(_nCurrentPage);
			}
			_bWorkComplete=true;
		}//End of mniEditUndo_CLick
		//子事件处理：编辑-恢复
		private void mniEditRedo_Click(Object sender, EventArgs e)
		{
			if (!_bWorkComplete)
				return;
			_bWorkComplete=false;
			if (_curGText!=null) 
			{
				_curGText.Redo();
				RefreshPreview(_nCurrentPage);
			}
			_bWorkComplete=true;
		}//End of mniEditRedo_Click

		//子事件处理：编辑-剪切
		private void mniEditCut_Click(Object sender, EventArgs e)
		{
			// While text is being edited, the cut goes through the text's own key handler with
			// control code 24 (Ctrl+X). An exception shows a message and returns before the page
			// is recorded.
			if (_curGText!=null) 
			{
				try
				{
					_curGText.OnChar(24, 1, 0, null, null);
				}
				catch(Exception exp)
				{
					MessageBox.Show(exp.Message);
					return;
				}
				// After a text cut nothing is selected, so cut and copy are disabled and paste is
				// enabled.
				tsbComCopy.Enabled=false;
				tsbComCut.Enabled=false;
				mniEditCut.Enabled=false;
				mniEditCopy.Enabled=false;
				tsbComPaste.Enabled=true;
				mniEditPaste.Enabled=true;
				AutoPage(_nCurrentPage);
				RefreshPreview(_nCurrentPage);
			}
			else if (_selectedItems.Count > 0) 
			{
				// Copies are placed on the clipboard because `DeleteSelectedItems` removes the
				// originals.
				ArrayList gItems=new ArrayList();
				foreach (GBase gb in _selectedItems) 
				{
					// 由于下面需要调用DeleteSelectedItems方法删除原对象，所以此处复制一份
					gItems.Add(gb.Copy());
				}
				// In a DataObject, as Windows wraps it; Mono's clipboard drops a bare list.
				System.Windows.Forms.Clipboard.SetDataObject(new DataObject(gItems));
				DeleteSelectedItems();
				mniEditPaste.Enabled=true;
				tsbComPaste.Enabled=true;
				// Paste ends up enabled only if `CanPaste` reports usable clipboard content.
				mniEditPaste.Enabled=CanPaste();
				tsbComPaste.Enabled=mniEditPaste.Enabled;
			}
			// The page is recorded even when neither branch ran.
			Recordcopycutpage=_nCurrentPage;
			pnlView.Invalidate();
		}//End of mniEditCut_CLick

		//子事件处理：编辑-复制
		private void mniEditCopy_Click(Object sender, EventArgs e)
		{
			if (_curGText!=null) 
			{
				try
				{
					// Control code 3 is Ctrl+C, handled by the text's own key handler.
					_curGText.OnChar(3, 1, 0, null, null);
				}
				catch(Exception exp)
				{
					MessageBox.Show(exp.Message);
					return;
				}
				tsbComPaste.Enabled=true;
				mniEditPaste.Enabled=true;
			}
			else if (_selectedItems.Count > 0) 
			{
				ArrayList gItem=new ArrayList();
				foreach (GBase gb in _selectedItems) 
				{
					// Copies go on the clipboard, so later edits to the originals do not change
					// what is pasted.
					gItem.Add(gb.Copy());
				}
				System.Windows.Forms.Clipboard.SetDataObject(new DataObject(gItem));
				mniEditPaste.Enabled=true;
				tsbComPaste.Enabled=true;
			}
			Recordcopycutpage=_nCurrentPage;

		}//End of mniEditCopy_Click

		
		//子事件处理：编辑-复制到其它页
		private void mniEditCopyToOther_Click(Object sender, EventArgs e)
		{
			// Returns on an empty selection or while another job is running. The flag is restored
			// at the end.
			if (_selectedItems.Count==0 || !_bWorkComplete)
				return;
			_bWorkComplete=false;
			ArrayList gItem=null;
			for (int i=0; i < _pageItems.Count; i++) 
			{
				if (i==_nCurrentPage)
					continue;
				// `gItem` is the page's own list, so the later `Add` puts each copy straight onto
				// that page.
				gItem=((GPageItem)_pageItems[i]).GraphicsItems;
				foreach (GBase gb in _selectedItems) 
				{
					// 复制一份
					GBase gbTemp=gb.Copy();
					// Text copies get the view as their parent and, like the types below, keep
					// their offset from the top of the valid area. Types not listed below are added
					// without any position change.
					if (gbTemp.ObjectID==ObjectIDs.Text) 
					{
						((GText)gbTemp).Parent=this.pnlView;
						// The offset is the gap between the two pages' valid-area tops. Example:
						// tops at 100 and 1300 give a drag of 1200.
						gbTemp.EndDrag(0,(int)(((GPageItem)_pageItems[i]).PageValidRect.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Frame) 
					{
						PageFrame pFrame=(PageFrame)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						// Only Y changes. Example: current valid top 100, target top 1300, frame
						// at Y 150 gives 1300 + (150 - 100) = 1350. X is kept.
						PointF pLocation=new PointF(pFrame.Position.X,pageItem.PageValidRect.Location.Y+(pFrame.Position.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pFrame.Position=pLocation;
						pFrame.IsSelected=false;
						pFrame.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pFrame.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Barbolas) 
					{
						GBarbolas pFrame=(GBarbolas)gbTemp;
						SizeF tsize=pFrame.Size;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pFrame.Location.X,pageItem.PageValidRect.Location.Y+(pFrame.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pFrame.Location=pLocation;
						pFrame.IsSelected=false;
						pFrame.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pFrame.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Image) 
					{
						// position
						GPageItem pageItem=(GPageItem)_pageItems[i];
						GImage pImage=(GImage)gbTemp;
						PointF pLocation=new PointF(pImage.Location.X,pageItem.PageValidRect.Location.Y+(pImage.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pImage.Location=pLocation;
						pImage.IsSelected=false;
						pImage.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pImage.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Sign) 
					{
						GSigns pSign=(GSigns)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pSign.Location.X,pageItem.PageValidRect.Location.Y+(pSign.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pSign.Location=pLocation;
						pSign.IsSelected=false;
						pSign.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pSign.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Ellipse) 
					{
						GEllipse pEllipse=(GEllipse)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pEllipse.Position.X,pageItem.PageValidRect.Location.Y+(pEllipse.Position.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pEllipse.Position=pLocation;
						pEllipse.IsSelected=false;
						pEllipse.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pEllipse.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Freehand) 
					{
						GFreeLine pFreeLine=(GFreeLine)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pFreeLine.Location.X,pageItem.PageValidRect.Location.Y+(pFreeLine.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pFreeLine.Location=pLocation;
						pFreeLine.IsSelected=false;
						pFreeLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pFreeLine.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Rectangle) 
					{
						GRectangle pEllipse=(GRectangle)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pEllipse.Position.X,pageItem.PageValidRect.Location.Y+(pEllipse.Position.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pEllipse.Position=pLocation;
						pEllipse.IsSelected=false;
						pEllipse.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pEllipse.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Line) 
					{
						Line pLine=(Line)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						// Both end points are shifted by the same amount and truncated to int,
						// since `Line` uses integer points.
						pLine.FirstPoint=new Point(pLine.FirstPoint.X,(int)(pageItem.PageValidRect.Location.Y+(pLine.FirstPoint.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));
						pLine.SecondPoint=new Point(pLine.SecondPoint.X,(int)(pageItem.PageValidRect.Location.Y+(pLine.SecondPoint.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));
						pLine.IsSelected=false;
						pLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pLine.GetRgn()));
					}
					else if (gbTemp.ObjectID==ObjectIDs.Polygon) 
					{
						GPolygon pPolygan=(GPolygon)gbTemp;
						GPageItem pageItem=(GPageItem)_pageItems[i];
						PointF pLocation=new PointF(pPolygan.Location.X,pageItem.PageValidRect.Location.Y+(pPolygan.Location.Y-((GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
						pPolygan.Location=pLocation;
						pPolygan.IsSelected=false;
						pPolygan.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(pPolygan.GetRgn()));
					}
					// Every copy is deselected, including types that got no position change.
					gbTemp.IsSelected=false;
					gItem.Add(gbTemp);
				}
				// Each target page's preview is refreshed after all its copies are added.
				RefreshPreview(i);
			}
			pnlView.Invalidate();
			_bWorkComplete=true;
		}//End of mniEditCopyToOther_Click

		#endregion

	}
}
