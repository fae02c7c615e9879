/*
 * Handlers on the main editor form that align the selected graphic items, restack them in the
 * drawing list, forward text popup commands, set spacing on the text being edited, and resize an
 * auto-length page after text changes. Each alignment handler first ends any text edit in
 * progress. It then works out one horizontal or vertical shift per item and applies it through
 * EndDrag(dx, dy), gathering the old and new client areas into one region so a single invalidation
 * repaints both. When the page has several sub-pages that are not united, each item's target comes
 * from the first sub-page rectangle its bound intersects, with sub-page 0 as the fallback. The
 * handlers share _selectedItems, _gItems, _curGText, _pgSetup, _ptMargin, _ptOffset and
 * _nCurrentPage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using MyGraphics;
using Microsoft.Win32;
using PrintSetup;
using ElnoRa;

namespace SP_Editor
{
	/// <summary>
	/// frmMain 的摘要说明。
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// 对齐选中的图元--底边对齐
		/// </summary>
		private void tsbLayoutBottom_Click(object sender, System.EventArgs e)
		{
			// Item 0 is the reference, so at least two selected items are needed; with zero or one
			// selected the handler does nothing.
			if(_selectedItems.Count < 2)
				return;
			Region rgn = new Region(Rectangle.Empty);
			GBase activedItem = (GBase)_selectedItems[0];
			// The first item's bottom is the target for every other item. For example, a reference
			// bottom of 120 and an item bottom of 100 give dofs = 20, which moves that item down
			// 20.
			int activedofs = activedItem.GetBound().Bottom;
			int dofs;
			
			for(int i=1; i<_selectedItems.Count; i++)
			{
				activedItem = (GBase)_selectedItems[i];
				// The area is invalidated before and after the move so both the vacated spot and
				// the new spot get repainted.
				pnlView.Invalidate(RegionToClient(activedItem.GetRgn()));
				dofs = activedofs - activedItem.GetBound().Bottom;
				// EndDrag takes the x offset first and the y offset second, so this is a purely
				// vertical shift.
				activedItem.EndDrag(0, dofs);
				pnlView.Invalidate(RegionToClient(activedItem.GetRgn()));
			}
			RefreshPreview(_nCurrentPage);
			// UpdataPageLen runs after all moves so it sees the final positions.
			UpdataPageLen();
		}
		/// <summary>
		/// 对齐选中的图元-X处置顶
		/// </summary>
		private void tsbLayoutHLeft_Click(object sender, System.EventArgs e)
		{
			// Locks on the form instance, which serializes this handler with any other code that
			// locks the same form.
			lock(this)
			{
				if(_selectedItems.Count <= 0)
					return;
				// An open text edit is closed first. If the text ends up empty, it is removed from
				// _gItems and the selection is reset through SetSelectedItems(null, 0). The
				// vertical-text toggle is then cleared and both paste commands are re-enabled
				// according to CanPaste.
				if(_curGText!=null)
				{
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null, 0);
					}
					_curGText=null;
					tsbTextVertical.Checked = false;
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
				}
				// Collects every client area touched by the moves, so the panel is invalidated
				// once at the end.
				Region rgn=new Region(Rectangle.Empty);
				// The per-sub-page branch runs only when there is more than one sub-page and
				// UniteSubPages is false; otherwise the whole page is the target.
				if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				{
					List<Rectangle> rects = new List<Rectangle>();
					// All sub-pages share one valid size. Each rectangle is placed at the rounded
					// location from GetSubPageLocation(j) and then shifted by _ptMargin into the
					// same space as item bounds.
					Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					for (int j=0; j < _pgSetup.SubPageCount; j++)
					{
						Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						sub.Offset(_ptMargin);
						rects.Add(sub);
					}
					
					GBase item = null;
					int dest = _ptMargin.X + _ptOffset.X + 1;
					int beg = 0;
					int k = 0;
					Rectangle rc = new Rectangle();
					Rectangle srcRect = new Rectangle();
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						srcRect = item.GetBound();
						k = 0;
						// Picks the first sub-page the item's bound intersects. If none match, the
						// loop ends with k equal to rects.Count.
						for (; k < rects.Count; k++)
						{
							rc = rects[k];
							if(rc.IntersectsWith(srcRect) == true)
							{
								rgn.Union(RegionToClient(item.GetRgn()));
								// The target is one unit inside the sub-page's left edge. For
								// example, a sub-page at X = 200 and an item whose left is 230
								// give dx = 201 - 230 = -29.
								dest = rc.X + 1;
								beg = srcRect.Left;
								item.EndDrag(dest - beg, 0);
								// Processes pending window messages before the item's new region
								// is read.
								Application.DoEvents();
								rgn.Union(RegionToClient(item.GetRgn()));
								break;
							}
						}

						// An item that overlaps no sub-page is aligned to sub-page 0.
						if(k == rects.Count)
						{
							rc = rects[0];
							rgn.Union(RegionToClient(item.GetRgn()));
							dest = rc.X + 1;
							beg = srcRect.Left;
							item.EndDrag(dest - beg, 0);
							rgn.Union(RegionToClient(item.GetRgn()));
						}
					}
				}
				else
				{
					// The single-page target is one unit right of margin plus offset. For example,
					// margin 10 and offset 5 give dest 16, so an item whose left is at 40 moves by
					// -24.
					int dest = _ptMargin.X + _ptOffset.X + 1;
					int beg = 0;
					GBase item = null;
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						rgn.Union(RegionToClient(item.GetRgn()));
						beg = item.GetBound().Left;
						item.EndDrag(dest - beg, 0);
						rgn.Union(RegionToClient(item.GetRgn()));
					}
				}
				
				// One invalidation covers old and new positions of all items, and then the preview
				// and page length are refreshed.
				pnlView.Invalidate(rgn);
				RefreshPreview(_nCurrentPage);
				UpdataPageLen();
			}
		}
		/// <summary>
		/// 对齐选中的图元--X方向居中
		/// </summary>
		private void tsbLayoutHCenter_Click(object sender, System.EventArgs e)
		{
			 lock (this)
			 {
				 if(_selectedItems.Count <= 0)
					 return;
			     /// 自动调整时自动适应宽度时，水平居中等同于上中
				 if(_pgSetup.AutoLength == true)
					if(_pgSetup.PageDirection == true)
					{
						// With AutoLength on and PageDirection true, the right margin is copied
						// from the left margin and the left-align handler runs first. Centering
						// then continues below on the positions that call produced.
						_pgSetup.PageMargin.fRight  = _pgSetup.PageMargin.fLeft;
						// This nested call takes lock(this) again on the same thread; Monitor
						// locks are re-entrant, so it does not block.
						tsbLayoutHLeft_Click(null, null);
					}
				 if(_curGText!=null)
				 {
					 EnableTools(true);
					 _curGText.EndEdit();
					 if(_curGText.Length==0)
					 {
						 _gItems.Remove(_curGText);
						 SetSelectedItems(null, 0);
					 }
					 _curGText=null;
					 tsbTextVertical.Checked = false;
					 mniEditPaste.Enabled = CanPaste();
					 tsbComPaste.Enabled = mniEditPaste.Enabled;
				 }
				 Region rgn=new Region(Rectangle.Empty);
				 if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				 {
					 List<Rectangle> rects = new List<Rectangle>();
					 Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					 for (int j=0; j < _pgSetup.SubPageCount; j++)
					 {
						 Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						 sub.Offset(_ptMargin);
						 rects.Add(sub);
					 }
					 
					 GBase item = null;
					 // This starting value is replaced for every item in the loop below, by either
					 // the intersect path or the fallback.
					 int dest = _ptMargin.X + _ptOffset.X + seize.Width / 2;
					 int beg = 0;
					 int k = 0;
					 Rectangle rc = new Rectangle();
					 Rectangle srcRect = new Rectangle();
					 for(int i=0; i<_selectedItems.Count; i++)
					 {
						 item = (GBase)_selectedItems[i];
						 srcRect = item.GetBound();
						 k = 0;
						 for (; k < rects.Count; k++)
						 {
							 rc = rects[k];
							 if(rc.IntersectsWith(srcRect) == true)
							 {
								 rgn.Union(RegionToClient(item.GetRgn()));
								 // Integer division truncates the centre. For example, a sub-page
								 // at X = 200 with width 101 gives dest 250; an item with Center.X
								 // 230 then gets dx = 20.
								 dest = rc.X + rc.Width  / 2;
								 beg = item.Center.X;
								 item.EndDrag(dest - beg, 0);
								 Application.DoEvents();
								 rgn.Union(RegionToClient(item.GetRgn()));
								 break;
							 }
						 }

						 if(k == rects.Count)
						 {
							 rc = rects[0];
							 rgn.Union(RegionToClient(item.GetRgn()));
							 dest = rc.X + rc.Width  / 2;
							 beg = item.Center.X;
							 item.EndDrag(dest - beg, 0);
							 rgn.Union(RegionToClient(item.GetRgn()));
						 }
					 }
				 }
				 else
				 {
					 // The whole-page centre uses the size from GetRealPageSeizeInPoint. For
					 // example, margin 10, offset 0 and width 300 give dest 160.
					 Size seize = _pgSetup.GetRealPageSeizeInPoint();
					 int dest = _ptMargin.X + _ptOffset.X + seize.Width / 2;
					 int beg = 0;
					 GBase item = null;
					 for(int i=0; i<_selectedItems.Count; i++)
					 {
						 item = (GBase)_selectedItems[i];
						 rgn.Union(RegionToClient(item.GetRgn()));
						 beg = item.Center.X;
						 item.EndDrag(dest - beg, 0);
						 rgn.Union(RegionToClient(item.GetRgn()));
					 }
				 }

				 pnlView.Invalidate(rgn);
				 RefreshPreview(_nCurrentPage);
			 }
		}
		/// <summary>
		/// 对齐选中的图元--X方向靠右
		/// </summary>
		private void tsbLayoutHRight_Click(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if(_selectedItems.Count <= 0)
					return;
				if(_curGText!=null)
				{
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null, 0);
					}
					_curGText=null;
					tsbTextVertical.Checked = false;
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
				}
				Region rgn=new Region(Rectangle.Empty);
				if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				{
					List<Rectangle> rects = new List<Rectangle>();
					Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					for (int j=0; j < _pgSetup.SubPageCount; j++)
					{
						Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						sub.Offset(_ptMargin);
						rects.Add(sub);
					}
					
					GBase item = null;
					int dest = _ptMargin.X + _ptOffset.X + seize.Width;
					int beg = 0;
					int k = 0;
					Rectangle rc = new Rectangle();
					Rectangle srcRect = new Rectangle();
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						srcRect = item.GetBound();
						k = 0;
						for (; k < rects.Count; k++)
						{
							rc = rects[k];
							if(rc.IntersectsWith(srcRect) == true)
							{
								rgn.Union(RegionToClient(item.GetRgn()));
								// Rectangle.Right is X + Width, so Right - 1 puts the item's right
								// edge one unit inside the sub-page. For example, X 200 and width
								// 100 give dest 299, and an item whose right is 280 moves by 19.
								dest = rc.Right - 1;
								beg = srcRect.Right;
								item.EndDrag(dest - beg, 0);
								Application.DoEvents();
								rgn.Union(RegionToClient(item.GetRgn()));
								break;
							}
						}

						if(k == rects.Count)
						{
							rc = rects[0];
							rgn.Union(RegionToClient(item.GetRgn()));
							dest = rc.Right - 1;
							beg = srcRect.Right;
							item.EndDrag(dest - beg, 0);
							rgn.Union(RegionToClient(item.GetRgn()));
						}
					}
				}
				else
				{
					Size seize = _pgSetup.GetRealPageSeizeInPoint();
					// The whole-page target is margin plus offset plus the full page width. Unlike
					// the bottom handler, no unit is subtracted.
					int dest = _ptMargin.X + _ptOffset.X + seize.Width;
					int beg = 0;
					GBase item = null;
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						rgn.Union(RegionToClient(item.GetRgn()));
						beg = item.GetBound().Right;
						item.EndDrag(dest - beg, 0);
						rgn.Union(RegionToClient(item.GetRgn()));
					}
				}

				pnlView.Invalidate(rgn);
				RefreshPreview(_nCurrentPage);
				UpdataPageLen();
			}
		}
		/// <summary>
		/// 对齐选中的图元--Y方向置顶
		/// </summary>
		private void tsbLayoutVTop_Click(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if(_selectedItems.Count <= 0)
					return;
				if(_curGText!=null)
				{
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null, 0);
					}
					_curGText=null;
					tsbTextVertical.Checked = false;
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
				}
				Region rgn=new Region(Rectangle.Empty);
				if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				{
					List<Rectangle> rects = new List<Rectangle>();
					Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					for (int j=0; j < _pgSetup.SubPageCount; j++)
					{
						Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						sub.Offset(_ptMargin);
						rects.Add(sub);
					}
					
					GBase item = null;
					// This starting value is replaced for every item in the sub-page loop.
					int dest = _ptMargin.Y + _ptOffset.Y + 1;
					int beg = 0;
					int k = 0;
					Rectangle rc = new Rectangle();
					Rectangle srcRect = new Rectangle();
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						srcRect = item.GetBound();
						k = 0;
						for (; k < rects.Count; k++)
						{
							rc = rects[k];
							if(rc.IntersectsWith(srcRect) == true)
							{
								rgn.Union(RegionToClient(item.GetRgn()));
								// The target is one unit below the sub-page top, and the item's
								// top is shifted there; for example, top 50 and an item top of 70
								// give dy = -19.
								dest = rc.Top + 1;
								beg = srcRect.Top;
								item.EndDrag(0, dest - beg);
								Application.DoEvents();
								rgn.Union(RegionToClient(item.GetRgn()));
								break;
							}
						}

						if(k == rects.Count)
						{
							rc = rects[0];
							rgn.Union(RegionToClient(item.GetRgn()));
							dest = rc.Top + 1;
							beg = srcRect.Top;
							item.EndDrag(0, dest - beg);
							rgn.Union(RegionToClient(item.GetRgn()));
						}
					}
				}
				else
				{
					// Every item's top moves to one unit below margin Y plus offset Y.
					int dest = _ptMargin.Y + _ptOffset.Y + 1;
					int beg = 0;
					GBase item = null;
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						rgn.Union(RegionToClient(item.GetRgn()));
						beg = item.GetBound().Top;
						item.EndDrag(0, dest - beg);
						rgn.Union(RegionToClient(item.GetRgn()));
					}
				}

				pnlView.Invalidate(rgn);
				RefreshPreview(_nCurrentPage);
				UpdataPageLen();
			}
		}
		/// <summary>
		/// 对齐选中的图元--Y方向居中
		/// </summary>
		private void tsbLayoutVCenter_Click(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if(_selectedItems.Count <= 0)
					return;
				/// 自动调整时自动适应宽度时，垂直居中等同于左中
				if(_pgSetup.AutoLength == true)
					if(_pgSetup.PageDirection != true)
					{
						// With AutoLength on and PageDirection not true, the bottom margin is
						// copied from the top margin and the top-align handler runs before
						// centering.
						_pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop ;
						tsbLayoutVTop_Click(null, null);
					}
				if(_curGText!=null)
				{
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null, 0);
					}
					_curGText=null;
					tsbTextVertical.Checked = false;
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
				}
				Region rgn=new Region(Rectangle.Empty);
				if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				{
					List<Rectangle> rects = new List<Rectangle>();
					Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					for (int j=0; j < _pgSetup.SubPageCount; j++)
					{
						Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						sub.Offset(_ptMargin);
						rects.Add(sub);
					}
					
					GBase item = null;
					int dest = _ptMargin.Y + _ptOffset.Y + seize.Height / 2;
					int beg = 0;
					int k = 0;
					Rectangle rc = new Rectangle();
					Rectangle srcRect = new Rectangle();
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						srcRect = item.GetBound();
						k = 0;
						for (; k < rects.Count; k++)
						{
							rc = rects[k];
							if(rc.IntersectsWith(srcRect) == true)
							{
								rgn.Union(RegionToClient(item.GetRgn()));
								// The vertical centre uses integer division. For example, Y = 100
								// and height 51 give dest 125; an item with Center.Y 140 gets dy =
								// -15.
								dest = rc.Y + rc.Height  / 2;
								beg = item.Center.Y;
								item.EndDrag(0, dest - beg);
								Application.DoEvents();
								rgn.Union(RegionToClient(item.GetRgn()));
								break;
							}
						}

						if(k == rects.Count)
						{
							rc = rects[0];
							rgn.Union(RegionToClient(item.GetRgn()));
							dest = rc.Y + rc.Height  / 2;
							beg = item.Center.Y;
							item.EndDrag(0, dest - beg);
							rgn.Union(RegionToClient(item.GetRgn()));
						}
					}
				}
				else
				{
					Size seize = _pgSetup.GetRealPageSeizeInPoint();
					int dest = _ptMargin.Y + _ptOffset.Y + seize.Height / 2;
					int beg = 0;
					GBase item = null;
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						rgn.Union(RegionToClient(item.GetRgn()));
						beg = item.Center.Y;
						item.EndDrag(0, dest - beg);
						rgn.Union(RegionToClient(item.GetRgn()));
					}
				}

				// Invalidation and preview refresh happen here only when UpdataPageLen returns
				// false.
				if (!UpdataPageLen())
				{
					pnlView.Invalidate(rgn);
					RefreshPreview(_nCurrentPage);
				}
			}
		}
		/// <summary>
		/// 对齐选中的图元--Y方向靠底
		/// </summary>
		private void tsbLayoutVBottom_Click(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if(_selectedItems.Count <= 0)
					return;
				if(_curGText!=null)
				{
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null, 0);
					}
					_curGText=null;
					tsbTextVertical.Checked = false;
					mniEditPaste.Enabled = CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
				}
				Region rgn=new Region(Rectangle.Empty);
				if(_pgSetup.SubPageCount>1 && _pgSetup.UniteSubPages == false)
				{
					List<Rectangle> rects = new List<Rectangle>();
					Size seize = _pgSetup.GetSubPageValidSize().ToSize();
					for (int j=0; j < _pgSetup.SubPageCount; j++)
					{
						Rectangle sub = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(j)), seize);
						sub.Offset(_ptMargin);
						rects.Add(sub);
					}
					
					GBase item = null;
					int dest = _ptMargin.Y + _ptOffset.Y + 1;
					int beg = 0;
					int k = 0;
					Rectangle rc = new Rectangle();
					Rectangle srcRect = new Rectangle();
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						srcRect = item.GetBound();
						k = 0;
						for (; k < rects.Count; k++)
						{
							rc = rects[k];
							if(rc.IntersectsWith(srcRect) == true)
							{
								rgn.Union(RegionToClient(item.GetRgn()));
								// Rectangle.Bottom is Y + Height, so Bottom - 1 leaves the item's
								// bottom edge one unit inside the sub-page.
								dest = rc.Bottom - 1;
								beg = srcRect.Bottom;
								item.EndDrag(0, dest - beg);
								Application.DoEvents();
								rgn.Union(RegionToClient(item.GetRgn()));
								break;
							}
						}

						if(k == rects.Count)
						{
							rc = rects[0];
							rgn.Union(RegionToClient(item.GetRgn()));
							dest = rc.Bottom - 1;
							beg = srcRect.Bottom;
							item.EndDrag(0, dest - beg);
							rgn.Union(RegionToClient(item.GetRgn()));
						}
					}
				}
				else
				{
					Size seize = _pgSetup.GetRealPageSeizeInPoint();
					// The whole-page target is margin Y plus offset Y plus page height minus one.
					// For example, 10 + 0 + 300 - 1 gives 309, so an item whose bottom is 250
					// moves down 59.
					int dest = _ptMargin.Y + _ptOffset.Y + seize.Height - 1;
					int beg = 0;
					GBase item = null;
					for(int i=0; i<_selectedItems.Count; i++)
					{
						item = (GBase)_selectedItems[i];
						rgn.Union(RegionToClient(item.GetRgn()));
						beg = item.GetBound().Bottom;
						item.EndDrag(0, dest - beg);
						rgn.Union(RegionToClient(item.GetRgn()));
					}
				}
				
				pnlView.Invalidate(rgn);
				RefreshPreview(_nCurrentPage);
				UpdataPageLen();
			}
		}
		/// <summary>
		/// 发送顶层
		/// </summary>
		private void tsbLayoutSend2Top_Click(object sender, System.EventArgs e)
		{
			// Returns when there are no items, or when every item is selected.
			if(_gItems.Count < 1 || _gItems.Count == _selectedItems.Count)
				return;
			
			if(_curGText!=null)
			{
				EnableTools(true);
				_curGText.EndEdit();
				if(_curGText.Length==0)
				{
					_gItems.Remove(_curGText);
					SetSelectedItems(null, 0);
				}
				_curGText=null;
				tsbTextVertical.Checked = false;
				mniEditPaste.Enabled = CanPaste();
				tsbComPaste.Enabled = mniEditPaste.Enabled;
			}
			
			GBase item = null;
			int ndx = 0;
			Region rgn=new Region(Rectangle.Empty);
			// Walks the selection backward and appends each item to the end of _gItems. For a
			// selection [A, B], B is appended first and then A, so the list ends with ..., B, A.
			for(int i=_selectedItems.Count-1; i>=0; i--)
			{
				item = (GBase)_selectedItems[i];
				ndx = _gItems.IndexOf(item);
				// The region is gathered before the index check, so a selected item missing from
				// _gItems is still repainted. It stays in document coordinates until a single
				// RegionToClient call at the end.
				rgn.Union(item.GetRgn());
				if(ndx == -1)
					continue;
				_gItems.RemoveAt(ndx);
				_gItems.Add(item);
			}

			pnlView.Invalidate(RegionToClient(rgn));
			RefreshPreview(_nCurrentPage);
		}
		/// <summary>
		/// 发送底层
		/// </summary>
		private void tsbLayoutSend2Bottom_Click(object sender, System.EventArgs e)
		{
			if(_gItems.Count < 1 || _gItems.Count == _selectedItems.Count)
				return;
			
			if(_curGText!=null)
			{
				EnableTools(true);
				_curGText.EndEdit();
				if(_curGText.Length==0)
				{
					_gItems.Remove(_curGText);
					SetSelectedItems(null, 0);
				}
				_curGText=null;
				tsbTextVertical.Checked = false;
				mniEditPaste.Enabled = CanPaste();
				tsbComPaste.Enabled = mniEditPaste.Enabled;
			}
			
			GBase item = null;
			int ndx = 0;
			Region rgn=new Region(Rectangle.Empty);
			// Walks the selection forward and inserts each item at index 0. For a selection [A,
			// B], the list then starts B, A, ...
			for(int i=0; i<_selectedItems.Count; i++)
			{
				item = (GBase)_selectedItems[i];
				ndx = _gItems.IndexOf(item);
				rgn.Union(item.GetRgn());
				if(ndx == -1)
					continue;
				_gItems.RemoveAt(ndx);
				_gItems.Insert(0, item);
			}

			pnlView.Invalidate(RegionToClient(rgn));
			RefreshPreview(_nCurrentPage);
		}
		
		/// <summary>
		/// 剪切
		/// </summary>
		private void popTextCut_Click(object sender, System.EventArgs e)
		{
			// Delegates to the edit-menu cut handler with null arguments; the copy and paste
			// entries below do the same.
			mniEditCut_Click(null, null);
		}
		/// <summary>
		/// 复制
		/// </summary>
		private void popTextCopy_Click(object sender, System.EventArgs e)
		{
			mniEditCopy_Click(null, null);
		}
		/// <summary>
		/// 粘贴
		/// </summary>
		private void popTextPaste_Click(object sender, System.EventArgs e)
		{
			mniEditPaste_Click(null, null);
		}
		/// <summary>
		/// 行距
		/// </summary>
		private void popTextRowSpacing_Click(object sender, System.EventArgs e)
		{
			// This handler reads _curGText without a null check, so a text must be in edit mode
			// when it runs.
			frmSpacing dlg = new frmSpacing();
			if(Language == LanguageDef.LAN_CHS)
				dlg.Caption = "行距";
			else if(Language == LanguageDef.LAN_EN)
				dlg.Caption = "Row Space";
			dlg.Spacing = _curGText.GetRowSpacing();
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				Application.DoEvents(); //避免对话框残留
				if(dlg.Spacing.Valid == true)
				{
					// A Scale of -1 passes the absolute Value with the flag true; any other Scale
					// is passed with the flag false.
					if (dlg.Spacing.Scale == -1)
						_curGText.SetRowSpacing(true, dlg.Spacing.Value);
					else
						_curGText.SetRowSpacing(false, dlg.Spacing.Scale);
				}
			}
			// Gives focus back to the edited text so typing continues after the dialog closes.
			if (_curGText != null) _curGText.ReFocus();
		}
		/// <summary>
		/// 字距
		/// </summary>
		private void popTextJustification_Click(object sender, System.EventArgs e)
		{
			frmSpacing dlg = new frmSpacing();
			// The dialog gets the form language as an int before the caption is chosen.
			dlg.Language = (int)Language;
			if(Language == LanguageDef.LAN_CHS)
				dlg.Caption = "字符间距";
			else if(Language == LanguageDef.LAN_EN)
				dlg.Caption = "Character Space";
			dlg.Spacing = _curGText.GetTextJustification();

			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				Application.DoEvents(); //避免对话框残留
				if(dlg.Spacing.Valid == true)
				{
					try
					{
						// Language is assigned before TextJustification so the text object has it
						// when the setter runs. Any exception from these two lines is caught
						// below.
						_curGText.Language = Language;
						_curGText.TextJustification = dlg.Spacing.Value;
					}
					catch(Exception exc)
					{
						// On failure, the error is shown with a caption in the current language.
						// The font callback then gets the text's current font, and the handler
						// returns without refocusing the text.
						if(Language == LanguageDef.LAN_CHS)
							MessageBox.Show(this,exc.Message,"错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
						else if(Language == LanguageDef.LAN_EN)
							MessageBox.Show(this,exc.Message,"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						GText_FontCallBack(_curGText.CurrentFont);
						return;
					}
				}
			}
			if (_curGText != null) _curGText.ReFocus();
		}

        //自动删除文字
        private void setcurrentautoForPopTextDelete()
        {
            // During initialization the page-length and position update is skipped, but the focus
            // steps after this block still run.
            if (!_bInitializing)
            {
                GPageItem p = (GPageItem)(_pageItems[_nCurrentPage]);
                foreach (GBase g in p.GraphicsItems)
                {
                    // Every seal text object on the current page writes PageSize.Length, so the
                    // last one in the list decides the final value.
                    if (g.ObjectID == ObjectIDs.SealTextObject)
                    {
                        GText t = (GText)g;
                        // The length is autolen + (width - autoreallen) / 4 + 0.5. For example,
                        // autolen 30, autoreallen 80 and width 120 give 30 + 10 + 0.5 = 40.5. A
                        // width of zero or less sets the length to 6 instead.
                        int lastReal = t.Width;//把第一次的实际长度存起来
                        if (lastReal > 0)//这里必须要判断大于0  为了纠正一开始就进来没有反应的错误
                            _pgSetup.PageSize.Length = autolen + (lastReal - autoreallen) / 4f + 0.5f;
                        else _pgSetup.PageSize.Length = 6;
                        //判断自动调整的时候长度小于20mm的情况下，自动给它设置为20mm，这样子图元就不会互相重叠了
                        if (RowItem.selectauto[_nCurrentPage] == 0)//紧凑用滚
                        {
                            if (_pgSetup.PageSize.Length < 20) _pgSetup.PageSize.Length = 20;
                        }
                    }
                }

                //下面把图元里面的图元相应变化
                GPageItem p1 = (GPageItem)(_pageItems[_nCurrentPage]);//刷新当前设置
                // The page gets a clone of the updated setup, and its margin, offset and valid
                // size are then handed to each seal text below.
                p1.PageSetup = _pgSetup.Clone();
                foreach (GBase g in p1.GraphicsItems)
                {
                    if (g.ObjectID == ObjectIDs.SealTextObject)
                    {
                        GText t = (GText)g;
                        t.PageMargin = (SizeF)p1.PageMargin;
                        t.PageOffset = p1.PageRect.Location;
                        t.PageValidSize = p1.PageValidSize;
                        // Horizontal text is centred across the page width. For example, Offset.X
                        // 10, AppendWidth 0, width 200, text width 120 and Position.X 30 give dx =
                        // 10 + 40 - 30 = 20, truncated by the int cast.
                        if (t.textalign == TextAlign.Horizonal)
                        {
                            //如果单印文，就需要能反应有上行文字 x坐标变动
                            if (t.isDline)
                            {
                                // For each of the two lines, the offset is that line's centred X
                                // (rounded by +0.5 before the cast) minus its current Location.X.
                                // The Position.X terms cancel out.
                                t.doublelineOffsetWidth[0] = (int)((p1.Offset.X + p1.AppendWidth + (p1.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f) - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                t.doublelineOffsetWidth[1] = (int)((p1.Offset.X + p1.AppendWidth + (p1.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f) - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                            }
                            t.EndDrag((int)(p1.Offset.X + p1.AppendWidth + ((p1.PageSize.Width - t.Width) / 2.0f) - t.Position.X), 0);
                        }
                        else if (t.textalign == TextAlign.PrintPositive)
                        {
                            if (t.isDline)
                            {
                                // For PrintPositive text both line offsets are reset to zero.
                                // EndDrag(0, 0) then applies the new page values without moving
                                // the text.
                                t.doublelineOffsetWidth[0] = 0;
                                t.doublelineOffsetWidth[1] = 0;
                            }
                            t.EndDrag(0, 0);
                        }
                    }
                }
                // The whole panel is invalidated, because page size and item positions may all
                // have changed.
                pnlView.Invalidate();//刷新印章制作界面
            }
            // Focus returns to the view on every call, and then to the edited text if one exists.
            SetFocus2View();
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
        }
	}
}
