 /*
  * Handles the editor form's page preview, object selection, edit-command enabling, cursor choice,
  * font building and clipboard checks, all working on shared form state: the drawn items in
  * _gItems, the selection in _selectedItems, the preview slots in _pageItems, the page setup in
  * _pgSetup, and the panels pnlView and pnlPreview. Selection changes go through SetSelectedItems,
  * which clears with DropSelection and then enables cut, copy and paste, asking CanPaste for
  * paste. DeleteSelectedItems removes items and then calls SetSelectedItems(null, ...) so the
  * command buttons follow the new empty selection. Page length and the source rectangle are both
  * computed from the farthest item edge along the page direction.
  */
 using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using PageSetup;
using MyGraphics;
using System.Collections.Generic;
using ElnoRa;
namespace SP_Editor
{
    #region 编辑器界面
    /// <summary>
    /// SP文件编辑器主界面
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
  	{
		#region 私有方法
		#region Real time preview
		/// <summary>
		/// Returns false without changes when auto length is off or there are no items; otherwise
		/// it refits the page length to the content and refreshes both panels.
		/// </summary>
		private bool UpdataCurrentPreview()
		{
				if(!_pgSetup.AutoLength||_gItems.Count==0)
				{
					return false;
				}
				float len=0;
				PointF ptMargin=new PointF(_ptMargin.X,_ptMargin.Y);
				PointF ptPage=_pgSetup.GetOffsetInPoint();
				RectangleF rtPage=new RectangleF(new PointF(ptMargin.X+ptPage.X,ptMargin.Y+ptPage.Y),_pgSetup.GetRealPageSeizeInPoint());

				// When PageDirection is true the length runs along X and the measuring rectangle
				// is widened; otherwise it runs along Y. Margins are multiplied by 4 to match the
				// item coordinate scale.
				if(_pgSetup.PageDirection)
				{
					rtPage.Width=(800-_pgSetup.PageMargin.fLeft-_pgSetup.PageMargin.fRight)*4;
					// Only items touching the widened page rectangle count; len ends as the
					// farthest right edge among them, or stays 0 when none touch.
					foreach(GBase gb in _gItems)
					{
						RectangleF rtItem=gb.GetBound();
						if(!rtPage.IntersectsWith(rtItem))
						{
							continue;
						}
						len=Math.Max(len,rtItem.Right);
					}

					// Converts the edge to a length from the margin origin and adds the trailing
					// margin. Example: edge 1200, margin X 100, right margin 10 gives 1200-100+40
					// = 1140.
					len-=ptMargin.X;
					len+=_pgSetup.PageMargin.fRight*4;
				}
				else
				{
					rtPage.Height=(800-_pgSetup.PageMargin.fTop-_pgSetup.PageMargin.fBottom)*4;
					foreach(GBase gb in _gItems)
					{
						RectangleF rtItem=gb.GetBound();
						if(!rtPage.IntersectsWith(rtItem))
						{
							continue;
						}
						len=Math.Max(len,rtItem.Bottom);
					}

					len-=ptMargin.Y;
					len+=_pgSetup.PageMargin.fBottom*4;
				}
				float fMax=0;
				if(_pgSetup.PageDirection)
				{
					fMax=_pgSetup.PageMargin.fLeft+_pgSetup.PageMargin.fRight;
				}
				else
				{
					fMax=_pgSetup.PageMargin.fTop+_pgSetup.PageMargin.fBottom;
				}
                // Scales back by 4 and caps at 800, then raises to at least the larger of (both
                // margins + 8) and 12. Continuing the example: 1140/4 = 285; with margins 10+10
                // the floor is 28, so the length is 285. A negative len from no touching items
                // ends at the floor.
                _pgSetup.PageSize.Length = Math.Min(len / 4, 800);
				_pgSetup.PageSize.Length=Math.Max(_pgSetup.PageSize.Length,Math.Max(fMax+8,12));
			
				_bInitializing=true;
				_bInitializing=false;
				// The view offset is re-read after the page length changes, before the scroll
				// range is reset.
				_ptOffset=Point.Round(_pgSetup.GetOffsetInPoint());
				ResetViewScrollRang();
				pnlView.Invalidate();
				GPageItem gp=(GPageItem)_pageItems[_nCurrentPage];
                pnlPreview.Invalidate();
		
				return true;
		}
		private void ScrollCertainPageToView()
		{
			ScrollCertainPageToView(_nCurrentPage);
		}
		private void ScrollCertainPageToView(int nIndex)
		{
			
			// Each preview slot is half of the panel width minus 16 pixels tall, so page n starts
			// at n times that. Example: width 216 gives 100 per slot, so page 3 scrolls to y =
			// 300.
			int nLenth=(pnlPreview.Width-16)/2;
			Point ptScroll=new Point(0,nLenth*nIndex);
			pnlPreview.AutoScrollPosition=ptScroll;
		}
		private void RefreshPreview(int nIndex)
		{
        }
		#endregion
		#region Drop selection
		/// <summary>
		/// Each item's region is invalidated before its flag is cleared, so its selection marks are
		/// repainted away. The list is then emptied and its capacity trimmed.
		/// </summary>
		private void DropSelection()
		{
			GBase gb=null;
			for(int i=0;i<_selectedItems.Count;i++)
			{
				gb=(GBase)_selectedItems[i];
				pnlView.Invalidate(RegionToClient(gb.GetRgn()));
				gb.IsSelected=false;
			}

			_selectedItems.Clear();
			_selectedItems.TrimToSize();

			GC.Collect();
		}
		#endregion
        
		#region Selected items
		/// <summary>
		/// gb is the item under the mouse, or null for a click on empty space; key says whether
		/// Ctrl or Shift was held.
		/// </summary>
		private void SetSelectedItems(GBase gb,Keys key)
		{
			if(gb!=null)	//有被击中的对象
			{
				if(gb.IsSelected)	//被击中的对象已经被选取
				{
					// With Ctrl or Shift an already selected item is appended to the list.
					if(key==Keys.ControlKey || key==Keys.ShiftKey)	//如果按着Shift或Ctrl键
					{
						_selectedItems.Add(gb);
					}
					else
					{
						// Removing gb before DropSelection keeps its IsSelected flag and region
						// untouched, so after re-adding it becomes the only selected item.
						int nIndex=_selectedItems.IndexOf(gb);
						if(nIndex!=-1)
						{
							_selectedItems.RemoveAt(nIndex);
						}
						DropSelection();
						_selectedItems.Add(gb);
					}
				}
				else	//被击中的对象未被选取
				{
					// An unselected hit item is only removed from the list or causes a full clear;
					// this method neither adds it nor sets its flag.
					int nIndex=_selectedItems.IndexOf(gb);
					if(nIndex!=-1)	//鼠标在已选中的多个对象上点取，按下了Shift或Ctrl键，要抛弃所有的选取
					{
						_selectedItems.RemoveAt(nIndex);
					}
					else
					{
						DropSelection();
					}
				}
			}
			else	//没有被击中对象
			{
				DropSelection();
			}

			// Cut and copy follow whether anything is still selected; paste depends only on the
			// clipboard state reported by CanPaste.
			if(_selectedItems.Count>0)
			{
				mniEditCopy.Enabled=true;tsbComCopy.Enabled=true;
				mniEditCut.Enabled=true;tsbComCut.Enabled=true;
			}
			else
			{
				mniEditCopy.Enabled=false;tsbComCopy.Enabled=false;
				mniEditCut.Enabled=false;tsbComCut.Enabled=false;
			}

			mniEditPaste.Enabled=CanPaste();tsbComPaste.Enabled=mniEditPaste.Enabled;
		}
		#endregion

		#region Clip flag
		private void SetCutCopyPasteState(bool bCut,bool bCopy,bool bPaste)
		{
			tsbComCut.Enabled=bCut;
			mniEditCut.Enabled=bCut;
			tsbComCopy.Enabled=bCopy;
			mniEditCopy.Enabled=bCopy;
			tsbComPaste.Enabled=bPaste;
			mniEditPaste.Enabled=bPaste;
		}
		/// <summary>
		/// nFlag is a bit mask choosing which commands to update: 0x01 cut, 0x02 copy, 0x04 paste.
		/// Example: nFlag 5 updates cut and paste and leaves copy as it was.
		/// </summary>
		private void SetCutCopyPasteState(bool bCut,bool bCopy,bool bPaste,int nFlag)
		{
			if((nFlag&0x01)==0x01)
			{
				tsbComCut.Enabled=bCut;
				mniEditCut.Enabled=bCut;
			}
			if((nFlag&0x02)==0x02)
			{
				tsbComCopy.Enabled=bCopy;
				mniEditCopy.Enabled=bCopy;
			}
			if((nFlag&0x04)==0x04)
			{
				tsbComPaste.Enabled=bPaste;
				mniEditPaste.Enabled=bPaste;
			}
		}
		#endregion

		#region PageItem
		private int AddNewPageItem()
		{
			return AddNewPageItem(_nCertainPage);
		}
		//添加一个page，location
		private int AddNewPageItem(int nCertainIndex)
		{
			int nLenth=pnlPreview.Width-16;
			GPageItem gpi=new GPageItem();
			gpi.Parent=pnlView;
				
			//无选择或者选择最后一张后添加
			int i=0;
			if(nCertainIndex!=-1 && nCertainIndex!=_pageItems.Count-1 )
			{
				i=nCertainIndex+1;
				_pageItems.Insert(i,gpi);
			}
			else
			{
				// ArrayList.Add returns the index of the appended element.
				i=_pageItems.Add(gpi);
			}

			//为GPageitem的矩形
			Rectangle rtScreen=new Rectangle(18,nLenth*i/2+5+2,nLenth-DEFAULT_PAGE_LENGTH,nLenth/2-8);
			rtScreen.Inflate(-4,-2);

			//重新调整各个Dest矩形
			if(nCertainIndex!=-1)
			{
				ResetDestRect();
			}

			return i;
		}
		private bool ResetDestRect()
		{
			int nLenth=pnlPreview.Width-16;
			GPageItem gpi=null;
			bool bRefresh=false;
			for(int i=0;i<_pageItems.Count;i++)
			{
				// Slot i is laid out at x 18, y nLenth*i/2+7, with height nLenth/2-8, then shrunk
				// by 4 per side horizontally and 2 vertically. Example: nLenth 200, i 2 gives y
				// 207 and height 92, which become 209 and 88.
				Rectangle rtScreen=new Rectangle(18,nLenth*i/2+5+2,nLenth-DEFAULT_PAGE_LENGTH,nLenth/2-8);
				rtScreen.Inflate(-4,-2);
				gpi=(GPageItem)_pageItems[i];
			}

			//刷新
			if(bRefresh)
			{
				pnlPreview.Invalidate();
			}
			return bRefresh;
		}
		#endregion

		#region GPageItem SourceRect

		/// <summary>
		/// Starts at margin plus view offset with one sub-page's valid size; with several sub-pages
		/// it grows along the stacking axis.
		/// </summary>
		private Rectangle GetSourceRect(PageSetupInfo pgSetup)
		{
			Rectangle rtSource=new Rectangle(new Point(_ptMargin.X+_ptOffset.X,_ptMargin.Y+_ptOffset.Y),Size.Round(pgSetup.GetSubPageValidSize()));
			if(pgSetup.SubPageCount>1)
			{
				int nMargin=0;
				// Separate sub-pages are joined with a gap of both cross margins times 4, rounded.
				// Example: height 400, 3 sub-pages, top+bottom 5 gives a gap of 20 and a height of
				// 1200+40 = 1240.
				if(!pgSetup.UniteSubPages)	//没有拼
				{
					if(pgSetup.PageDirection)
					{
						nMargin=(int)((pgSetup.PageMargin.fTop+pgSetup.PageMargin.fBottom)*4+0.5F);
						rtSource.Height=rtSource.Height*pgSetup.SubPageCount+nMargin*(pgSetup.SubPageCount-1);
					}
					else
					{
						nMargin=(int)((pgSetup.PageMargin.fLeft+pgSetup.PageMargin.fRight)*4+0.5F);
						rtSource.Width=rtSource.Width*pgSetup.SubPageCount+nMargin*(pgSetup.SubPageCount-1);
					}
				}
				else
				{
					// United sub-pages overlap by UnitedWidth times 4 at each joint, so the joints
					// are subtracted. Example: 400*3 - 2*20 = 1160.
					nMargin=(int)(pgSetup.UnitedWidth*4+0.5F);
					if(pgSetup.PageDirection)
					{
						rtSource.Height=rtSource.Height*pgSetup.SubPageCount-nMargin*(pgSetup.SubPageCount-1);
					}
					else
					{
						rtSource.Width=rtSource.Width*pgSetup.SubPageCount-nMargin*(pgSetup.SubPageCount-1);
					}
				}
			}
			return rtSource;
		}

		/// <summary>
		/// Same content-length measurement as UpdataCurrentPreview, but kept in item units. It
		/// replaces the width or height of the plain source rectangle; it falls back to that
		/// rectangle when auto length is off or the list is empty.
		/// </summary>
		private Rectangle GetSourceRect(PageSetupInfo pgSetup,ArrayList items)
		{
			if(!pgSetup.AutoLength||items.Count==0)
			{
				return GetSourceRect(pgSetup);
			}
			
			float len=0;
			PointF ptMargin=new PointF(_ptMargin.X,_ptMargin.Y);
			PointF ptPage=pgSetup.GetOffsetInPoint();
			RectangleF rtPage=new RectangleF(new PointF(ptMargin.X+ptPage.X,ptMargin.Y+ptPage.Y),pgSetup.GetRealPageSeizeInPoint());

			if(pgSetup.PageDirection)
			{
				rtPage.Width=(800-pgSetup.PageMargin.fLeft-pgSetup.PageMargin.fRight)*4;
				foreach(GBase gb in items)
				{
					RectangleF rtItem=gb.GetBound();
					if(!rtPage.IntersectsWith(rtItem))
					{
						continue;
					}
					len=Math.Max(len,rtItem.Right);
				}

				len-=ptMargin.X;
				len+=pgSetup.PageMargin.fRight*4;
			}
			else
			{
				rtPage.Height=(800-pgSetup.PageMargin.fTop-pgSetup.PageMargin.fBottom)*4;
				foreach(GBase gb in items)
				{
					RectangleF rtItem=gb.GetBound();
					if(!rtPage.IntersectsWith(rtItem))
					{
						continue;
					}
					len=Math.Max(len,rtItem.Bottom);
				}

				len-=ptMargin.Y;
				len+=pgSetup.PageMargin.fBottom*4;
			}
			float fMax=0;
			if(pgSetup.PageDirection)
			{
				fMax=pgSetup.PageMargin.fLeft+pgSetup.PageMargin.fRight;
			}
			else
			{
				fMax=pgSetup.PageMargin.fTop+pgSetup.PageMargin.fBottom;
			}
			// The bounds 3200 and floor times 4 are the 800 cap and minimum of
			// UpdataCurrentPreview expressed in item units.
			len=Math.Min(len,3200);
			len=Math.Max(len,Math.Max(fMax+8,12)*4);

			Rectangle rtSource=GetSourceRect(pgSetup);
			
			if(pgSetup.PageDirection)
			{
				rtSource.Width=(int)(len+0.5F);
			}
			else
			{
				rtSource.Height=(int)(len+0.5F);
			}
			return rtSource;
		}

		private void ResetSourceRect()	//因为一个page对应多个SubPage,当SubPageCount修改变
		{
			
			GPageItem gpi=null;
			for(int i=0;i<_pageItems.Count;i++)
			{
				gpi=(GPageItem)_pageItems[i];
			}

			
		}

		private void ResetSourceRect(Rectangle rect)	//一个Page对应一个SubPage
		{
			GPageItem gpi=null;
			for(int i=0;i<_pageItems.Count;i++)
			{
				gpi=(GPageItem)_pageItems[i];
			}
			pnlPreview.Invalidate();
		}
		private void ResetSourceRect(int nIndex,Rectangle rect)
		{
			// Out-of-range indexes are ignored.
			if(nIndex<0 || nIndex>=_pageItems.Count)
			{
				return;
			}

			GPageItem gpi=(GPageItem)_pageItems[nIndex];
		}
		#endregion

		#region Preview Image
		private void ResetPreviewScrollRange()
		{
            // The scroll height covers one half-width slot per page plus DEFAULT_PAGE_LENGTH;
            // width 0 means no horizontal scroll is forced.
            lock (this)
            {
                int nLenth = (pnlPreview.Width - 16) / 2;
                int nMinHeight = nLenth * _pageItems.Count + DEFAULT_PAGE_LENGTH;
                this.pnlPreview.AutoScrollMinSize = new Size(0, nMinHeight);
            }
		}
		/// <summary>
		/// Uses the given page count for the scroll height instead of _pageItems.Count, then
		/// invalidates the preview.
		/// </summary>
		private void ResetPreviewScrollRange(int nPageCouont)
		{
			int nLenth=(pnlPreview.Width-16)/2;
			int nMinHeight=nLenth*nPageCouont+DEFAULT_PAGE_LENGTH;
			this.pnlPreview.AutoScrollMinSize=new Size(0,nMinHeight);			
			

			nLenth=pnlPreview.Width-16;
			GPageItem gpi=null;
			for(int i=0;i<_pageItems.Count;i++)
			{
				Rectangle rtScreen=new Rectangle(18,nLenth*i/2+5+2,nLenth-DEFAULT_PAGE_LENGTH,nLenth/2-8);
				rtScreen.Inflate(-4,-2);
				gpi=(GPageItem)_pageItems[i];

			}

			pnlPreview.Invalidate();
		}

		
		#endregion

		#region Set Stand Cursor
		private void SetCursor(Point pt)
		{
			int nIndex=-1;
			// Scans from the end of the list, so later items win over earlier ones at the same
			// point. Text items are skipped; the first other hit gives its HitTest code, or -1 if
			// none.
			for(int i=_gItems.Count-1;i>=0;i--)
			{
				GBase gb=(GBase)_gItems[i];
				if(gb.PtInRgn(pt) && gb.ObjectID!=ObjectIDs.GText)
				{
					nIndex=((GBase)_gItems[i]).HitTest(pt);

					break;
				}
			}
			
			SetCursor(nIndex);
		}

		/// <summary>
		/// Maps a hit code to a cursor. Corner codes 1-4 alternate diagonal sizers, 5-8 edge
		/// sizers, 10-13 rotate and 20-27 table or text-stack cursors. Codes not listed leave the
		/// cursor unchanged.
		/// </summary>
		private void SetCursor(int nIndex)
		{
			switch(nIndex)
			{
				case -1:
					pnlView.Cursor=this._csrNone;
					break;
				case 0:
					pnlView.Cursor=this._csrMove;
					break;
				case 1:
					pnlView.Cursor=Cursors.SizeNWSE;
					break;
				case 2:
					pnlView.Cursor=Cursors.SizeNESW;
					break;
				case 3:
					pnlView.Cursor=Cursors.SizeNWSE;
					break;
				case 4:
					pnlView.Cursor=Cursors.SizeNESW;
					break;
				case 5:
					pnlView.Cursor=Cursors.SizeNS;
					break;
				case 6:
					pnlView.Cursor=Cursors.SizeWE;
					break;
				case 7:
					pnlView.Cursor=Cursors.SizeNS;
					break;
				case 8:
					pnlView.Cursor=Cursors.SizeWE;
					break;
				case 9:
					pnlView.Cursor=Cursors.IBeam;
					break;
				case 10:
				case 11:
				case 12:
				case 13:
					pnlView.Cursor=this._csrRotate;
					break;
				case 14:
					pnlView.Cursor=this._csrRotating;
					break;
				case 20:
					pnlView.Cursor=Cursors.IBeam;
					break;
				case 21:
					pnlView.Cursor=Cursors.VSplit;
					break;
				case 22:
					pnlView.Cursor=Cursors.HSplit;
					break;	
				case 23:
					pnlView.Cursor=this._csrCell;
					break;
				case 24:
					pnlView.Cursor=this._csrColumn;
					break;
				case 25:
					pnlView.Cursor=this._csrRow;
					break;
				case 26:	//GTextStack
					pnlView.Cursor=Cursors.SizeAll;
					break;
				case 27:
					pnlView.Cursor=this._csrNone;
					break;
			}

		}
		#endregion

		#region Set Current Job
		private void CurrentJobChanged(CurrentJobs job)
		{
			// Jobs not listed leave the current cursor in place.
			switch(job)
			{
				case CurrentJobs.None:
				case CurrentJobs.Select:
					pnlView.Cursor=this._csrNone;
					break;
				case CurrentJobs.Move:
					pnlView.Cursor=this._csrMove;
					break;
				case CurrentJobs.Text:
					pnlView.Cursor=Cursors.IBeam;
					break;
				case CurrentJobs.DrawLine:
				case CurrentJobs.Rectangle:
				case CurrentJobs.Ellipse:
				case CurrentJobs.FreeLine:
				case CurrentJobs.Polygon:
					pnlView.Cursor=Cursors.Cross;
					break;
			}
		}
		#endregion
		#region Set Current Font
		/// <summary>
		/// Builds the text font from the toolbar: the name combo's selected item, the stored size,
		/// and the bold, italic, underline, rim, effect and shadow buttons.
		/// </summary>
		private TFont CurrentFont()
		{
            string curTag = tsbTextFontNameCmb.SelectedItem.ToString();
            
            float szfont = _fCurrentFontSize;
			// With no size chosen in the combo, the size comes from GetMaxFontSize using the row
			// count and the page width.
			if(tsbTextFontSizeCmb.SelectedIndex==-1)
			{
				szfont=GetMaxFontSize(GetRowCountSet(),(int)_pgSetup.PageSize.Width);
			}

            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            // The Vivaldi face always gets italic in this method; bold and italic buttons are
            // OR-ed on top.
            if (curTag == "Vivaldi") style = System.Drawing.FontStyle.Italic;
            if (tsbTextBold.Checked)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                style |= System.Drawing.FontStyle.Italic;
            }

			Font fntNew=new Font(curTag,szfont,style,GraphicsUnit.Point,(byte)4);
			TFont tFnt=new TFont(fntNew);
			tFnt.UnderLine=tsbTextUnderLine.Checked;
			tFnt.Rim=tsbTextRim.Checked;

			// The first checked effect item wins; its Tag holds the TextEffect value as an
			// integer.
			foreach(ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
			{
				if(tsi.Checked)
				{
					tFnt.Effect=(TextEffect)Convert.ToInt32(tsi.Tag);
					break;
				}
			}

			// The first checked shadow item wins; Tag -1 turns shading off, any other value sets
			// shading on with that hatch style. If none is checked, Shading keeps the TFont
			// default.
			foreach(ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
			{
				if(!tsi.Checked)
				{
					continue;
				}
				int nShading=Convert.ToInt32(tsi.Tag.ToString());
				if(nShading==-1)
				{
					tFnt.Shading=false;
					break;
				}
				tFnt.Shading=true;
				tFnt.ShadingStyle=(WndAPI.HatchStyles)nShading;
				break;
			}
			// While a text object is being edited, its vertical layout is carried into the new
			// font.
			if(_curGText!=null)
			{
				tFnt.Vertical=_curGText.VerticalText;
				tFnt.VerticalType=_curGText.VerticalType;
			}
			return tFnt;
		}
		/// <summary>
		/// Same as CurrentFont, but without the Vivaldi italic rule and without copying vertical
		/// settings.
		/// </summary>
		private TFont CurrentFontForExcel()
		{
            string curTag = tsbTextFontNameCmb.SelectedItem.ToString();
            float szfont = _fCurrentFontSize;
			if(tsbTextFontSizeCmb.SelectedIndex==-1)
			{
				szfont=GetMaxFontSize(GetRowCountSet(),(int)_pgSetup.PageSize.Width);
			}

            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (tsbTextBold.Checked)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                style |= System.Drawing.FontStyle.Italic;
            }

			Font fntNew=new Font(curTag,szfont,style,GraphicsUnit.Point,(byte)4);
			TFont tFnt=new TFont(fntNew);
			tFnt.UnderLine=tsbTextUnderLine.Checked;
			tFnt.Rim=tsbTextRim.Checked;

			foreach(ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
			{
				if(tsi.Checked)
				{
					tFnt.Effect=(TextEffect)Convert.ToInt32(tsi.Tag);
					break;
				}
			}

			foreach(ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
			{
				if(!tsi.Checked)
				{
					continue;
				}
				int nShading=Convert.ToInt32(tsi.Tag.ToString());
				if(nShading==-1)
				{
					tFnt.Shading=false;
					break;
				}
				tFnt.Shading=true;
				tFnt.ShadingStyle=(WndAPI.HatchStyles)nShading;
				break;
			}
			return tFnt;
		}
		
        /// <summary>
        /// Builds a font for a given name and size; with no size chosen the size comes from
        /// GetDefaultFontSize. Vertical settings come from GText.RecordFont at position current
        /// when that list has entries, so current must be in range then; otherwise they come from
        /// the vertical toolbar button.
        /// </summary>
        private TFont CurrentFont_Record(string name, float size, int current)
        {
            string curTag = name;
            float szfont = size;
            if (tsbTextFontSizeCmb.SelectedIndex == -1)
            {
                szfont = GetDefaultFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
            }

            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (tsbTextBold.Checked)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                style |= System.Drawing.FontStyle.Italic;
            }

            Font fntNew = new Font(curTag, szfont, style, GraphicsUnit.Point, (byte)4);

            TFont tFnt = new TFont(fntNew);
            tFnt.UnderLine = tsbTextUnderLine.Checked;
            tFnt.Rim = tsbTextRim.Checked;


            if (GText.RecordFont != null)
            {
                if (GText.RecordFont.Count > 0)
                {
                    tFnt.Vertical = GText.RecordFont[current].Vertical;
                    tFnt.VerticalType = GText.RecordFont[current].VerticalType;

                }
                else
                {
                    tFnt.Vertical = tsbTextVertical.Checked;
                    if (tsbTextVertical.Checked)
                    {
                        // Chinese and English both map to S_LR_ER; any other language leaves
                        // VerticalType at the TFont default.
                        if (Language == LanguageDef.LAN_CHS)
                            tFnt.VerticalType = VerticalTextType.S_LR_ER;
                        else if (Language == LanguageDef.LAN_EN)
                            tFnt.VerticalType = VerticalTextType.S_LR_ER;
                    }
                    else
                        tFnt.VerticalType = VerticalTextType.NONE;

                }
            }
            else
            {
                tFnt.Vertical = tsbTextVertical.Checked;
                if (tsbTextVertical.Checked)
                {
                    if (Language == LanguageDef.LAN_CHS)
                        tFnt.VerticalType = VerticalTextType.S_LR_ER;
                    else if (Language == LanguageDef.LAN_EN)
                        tFnt.VerticalType = VerticalTextType.S_LR_ER;
                }
                else
                    tFnt.VerticalType = VerticalTextType.NONE;

            }

            foreach (ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
            {
                if (tsi.Checked)
                {
                    // An effect named None turns shading off and any other turns it on. The shadow
                    // loop below runs afterwards and overrides this when a shadow item is checked.
                    tFnt.Effect = (TextEffect)Convert.ToInt32(tsi.Tag);
                    if (tFnt.Effect.ToString() == "None")
                        tFnt.Shading = false;
                    else tFnt.Shading = true;

                    break;
                }
            }

            foreach (ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
            {
                if (!tsi.Checked)
                {
                    continue;
                }
                int nShading = Convert.ToInt32(tsi.Tag.ToString());
                if (nShading == -1)
                {
                    tFnt.Shading = false;
                    break;
                }
                tFnt.Shading = true;
                tFnt.ShadingStyle = (WndAPI.HatchStyles)nShading;
                break;
            }
            return tFnt;
        }
		#endregion

		#region Mouse
		//获取矩形特定角的坐标
		private Point GetHitPoint(Rectangle rt,int nHit)
		{
			// Codes 1-4 give the matching corner; edge codes 5-8 and any other value return the
			// top-left location.
			Point pt=rt.Location;
			switch(nHit)
			{
				case 1:		//LeftTop
					break;
				case 2:		//RightTop
					pt.X=rt.Right;
					break;
				case 3:		//RightBottom
					pt.X=rt.Right;
					pt.Y=rt.Bottom;
					break;
				case 4:		//LeftBottom
					pt.Y=rt.Bottom;
					break;
				case 5:		//Left
					break;
				case 6:		//Top
					break;
				case 7:		//Right
					break;
				case 8:		//Bottom
					break;
			}
			return pt;
		}

		//在八个点矩形中拖放时，按下ctrl键维持成正方形
		private Size MakeSameScaleCXCY(Point ptMouse, Point ptPre, float fx, float fy, Size szItem, int nHit)
		{
			// Both axes use the larger absolute scale so proportions are kept. Example: size
			// 100x50 with fx 1.2 and fy -0.8 becomes 120x60.
			float fScale=Math.Max(Math.Abs(fx),Math.Abs(fy));
			Size szNew=Size.Empty;
			szNew.Width=(int)(szItem.Width*fScale);
			szNew.Height=(int)(szItem.Height*fScale);

			Point ptCenter=ptPre;
			// Signs are set by the mouse position relative to ptPre for the dragged corner. For
			// corner 1, a mouse left of or above ptPre negates both sides. Edge codes keep the
			// unsigned size.
			switch(nHit)
			{
				case 1:		//LeftTop
					if(ptMouse.X<ptCenter.X || ptMouse.Y<ptCenter.Y)
					{
						szNew.Width=-szNew.Width;
						szNew.Height=-szNew.Height;
					}
					break;
				case 2:		//RightTop
					if(ptMouse.X>=ptCenter.X && ptMouse.Y<=ptCenter.Y)
					{
						szNew.Height=-szNew.Height;
					}
					else
					{
						szNew.Width=-szNew.Width;
					}
					break;
				case 3:		//RightBottom
					if(ptMouse.X<ptCenter.X || ptMouse.Y<ptCenter.Y)
					{
						szNew.Width=-szNew.Width;
						szNew.Height=-szNew.Height;
					}
					break;
				case 4:		//LeftBottom
					if(ptMouse.X>=ptCenter.X && ptMouse.Y<=ptCenter.Y)
					{
						szNew.Height=-szNew.Height;
					}
					else
					{
						szNew.Width=-szNew.Width;
					}
					break;
				case 5:		//Left
					break;
				case 6:		//Top
					break;
				case 7:		//Right
					break;
				case 8:		//Bottom
					break;
			}

			return szNew;
		}

		//Hold down Ctrl ,Make Ellipse to Circle and rect to square
		private Rectangle MakeSquare(Point pt1,Point pt2)
		{
			RectangleF rt=WndAPI.RectAny(pt1,pt2);
			// The shorter side is raised to the longer one. For drags toward the left or top, X or
			// Y is moved back by the difference so the corner at pt1 stays fixed. Example: a
			// rectangle at (40,70) sized 60x30 from a left-top drag becomes (40,40) sized 60x60,
			// keeping its bottom-right at (100,100).
			if(pt2.X>=pt1.X && pt2.Y>=pt1.Y)	//RightBottom,keep pt1
			{
				if(rt.Width>=rt.Height)	//Width-->Height
				{
					rt.Height=rt.Width;
				}
				else	//Height-->Width
				{	
					rt.Width=rt.Height;
				}
			}
			else if(pt2.X<=pt1.X && pt2.Y<=pt1.Y)	//LeftTop,keep rt.RightBottom
			{
				if(rt.Width>=rt.Height)	//Width-->Height
				{
					rt.Y-=(rt.Width-rt.Height);
					rt.Height=rt.Width;
				}
				else //Height-->Width
				{
					rt.X-=(rt.Height-rt.Width);
					rt.Width=rt.Height;
				}
			}
			else if(pt2.X>pt1.X && pt2.Y<pt1.Y)		//RightTop,keep rt.LeftBottom
			{
				if(rt.Width>=rt.Height)	//Width-->Width
				{
					rt.Y-=(rt.Width-rt.Height);
					rt.Height=rt.Width;
				}
				else
				{
					rt.Width=rt.Height;
				}
			}
			else if(pt2.X<pt1.X && pt2.Y>pt1.Y)	//LeftBottom,keep rt.RightTop
			{
				if(rt.Width>=rt.Height)	//Width-->Width
				{
					rt.Height=rt.Width;
				}
				else
				{
					rt.X-=(rt.Height-rt.Width);
					rt.Width=rt.Height;
				}
			}

			return Rectangle.Truncate(rt);
		}
		#endregion

		#region Delete Selected Items
		private void DeleteSelectedItems()
		{
			// An empty selection does nothing.
			if(_selectedItems.Count==0)
			{
				
			}
			else
			{
				int i;
				Region rgn=new Region(Rectangle.Empty);
				GBase gb=null;
				for(i=0;i<_selectedItems.Count;i++)
				{
					gb=(GBase)_selectedItems[i];
					// The removed items' regions are merged so one invalidate repaints them all.
					// Polygons and polylines also add their bounds, as noted.
					rgn.Union(gb.GetRgn());
					if(gb.ObjectID==ObjectIDs.GPolygon || gb.ObjectID==ObjectIDs.GPolyline)	//多边性和折线因linePen修改宽度引起Bounce问题
					{
						rgn.Union(gb.GetBound());
					}
					// Items leave _gItems here but stay in _selectedItems until SetSelectedItems
					// clears the selection and disables cut and copy.
					_gItems.Remove(gb);
				}
				pnlView.Invalidate(RegionToClient(rgn));
				_gItems.TrimToSize();
				SetSelectedItems(null,Keys.None);
				RefreshPreview(_nCurrentPage);
				UpdataPageLen();
			}

		}
		#endregion CanPaste

		/// <summary>
		/// In text editing mode, paste is allowed for a shape, table or picture list, a non-empty
		/// character list, or text that is not only line breaks. Outside text mode only a non-empty
		/// object list allows it.
		/// </summary>
		private bool CanPaste()
		{
			if(_curGText!=null)
			{
                ArrayList al = (ArrayList)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(ArrayList));
                List<CharItem> hList = null;
                string str = (string)Clipboard.GetDataObject().GetData("System.String");
                char[] chars=new char[]{'\n','\r'};
                if (al != null && al.Count > 0)
                {
                    try
                    {
                        bool bFound = false;
                        // Any shape, table or picture in the list allows a paste at once. A
                        // non-GBase element throws on the cast and drops to the character-list
                        // check.
                        for (int i = 0; i < al.Count; ++i)
                        {
                            GBase gb = (GBase)al[i];
                            if (gb.ObjectID == ObjectIDs.GFreeLine ||
                                gb.ObjectID == ObjectIDs.GLine ||
                                gb.ObjectID == ObjectIDs.GRectangle ||
                                gb.ObjectID == ObjectIDs.GEllipse ||
                                gb.ObjectID == ObjectIDs.GPolyline ||
                                gb.ObjectID == ObjectIDs.GHTable ||
                                gb.ObjectID == ObjectIDs.GPolygon ||
                                gb.ObjectID == ObjectIDs.GVTable ||
                                gb.ObjectID==ObjectIDs.GPicture_Mould )
                            {
                                bFound = true;
                                break;
                            }
                        }

                        if (bFound) return true;
                    }
                    catch
                    { }
                  
                    hList = new List<CharItem>();
                    try
                    {
                        for (int i = 0; i < al.Count; ++i)
                        {
                            // Elements that are not CharItem become null entries rather than
                            // throwing, so the list keeps the clipboard count.
                            hList.Add(al[i] as CharItem);
                        }
                    }
                    catch
                    {
                        hList = null;
                    }
                }
                
                if (hList == null && str == null)
                {
                    return false;
                }
                else if (hList == null && str != null)
                {
                    // Text made only of CR and LF counts as nothing to paste. Example: clipboard
                    // "\r\n" with no list returns false.
                    str = str.Trim(chars);
                    if (str == "")
                    {
                        return false ;
                    }
                }
                else if (hList != null && str == null)
                {
                    if (hList.Count == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // With both present, an empty character list is treated as absent; false only
                    // when the text is also empty.
                    str = str.Trim(chars);
                    if(hList.Count ==0)
                    {
                        hList = null;
                    }
                    if (hList == null && str == "")
                    {
                        return false;
                    }
                }
			}
			else
			{
				// Any exception while reading the clipboard list counts as nothing to paste.
				try
				{
                    ArrayList al = (ArrayList)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(ArrayList));
					if(al==null)
					{
						return false;
					}
					if(al.Count==0)
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}

			return true;
		}
		#endregion		
    }
    #endregion
}
