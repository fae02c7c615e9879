/*
 * Edit-menu and Insert-menu handlers for the main editor form, working on shared form state: the
 * page list `_pageItems`, the current page index, the selection list, the item list `_gItems`, the
 * text item being edited `_curGText` and the zoom factor. Copy-to-back and paste clear
 * `_bWorkComplete` on entry and set it again when done, and they return at once if it is already
 * false. Moved items keep their vertical distance from the top of a page's valid rectangle:
 * copy-to-back measures it on the current page, and paste measures it on the page recorded by
 * `Recordcopycutpage`. Inserted frames, signs and pictures start at the top-left of the current
 * page's valid rectangle, are zoomed, added to `_gItems` and invalidated.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using ElnoRa;
using MyGraphics;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Events of ms_Edit
		
		/// <summary>
		/// Clones every selected item onto each page after the current one, keeping its offset
		/// below the valid-rectangle top. For example, current page top 100, target top 1200 and
		/// item Y 150 give a copy at Y 1250. Earlier pages are not touched.
		/// </summary>
		private void mniEditCopyToBack_Click(object sender, System.EventArgs e)
		{
			// Nothing happens with an empty selection or while another guarded command is still
			// running.
			if(this._selectedItems.Count==0||this._bWorkComplete==false) return;
			this._bWorkComplete=false;
			ArrayList gList=null;
			// The loop starts one page past the current page, so when the current page is the last
			// one, no page gets a copy.
			for(int i=this._nCurrentPage+1;i<this._pageItems.Count;i++)
			{
				if(i==this._nCurrentPage) continue;
				// Copies go into the target page's own `GraphicsItems` list, not into `_gItems`.
				gList=((GPageItem)this._pageItems[i]).GraphicsItems;
				foreach(GBase gb in this._selectedItems)
				{
					GBase newItem=gb.Copy();
					if(newItem.ObjectID==ObjectIDs.Text)
					{
						((GText)newItem).Parent=this.pnlView;
						// Text is moved with `EndDrag` by a delta of (0, target top − current top)
						// rather than by setting a position. The parent is set to the view panel
						// first.
						newItem.EndDrag(0,(int)(((GPageItem)this._pageItems[i]).PageValidRect.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
					}
					else if(newItem.ObjectID==ObjectIDs.PageFrame)
					{
						PageFrame pFrame=(PageFrame)newItem;
						GPageItem gTarget=(GPageItem)this._pageItems[i];
						PointF newPt=new PointF(pFrame.Position.X,gTarget.PageValidRect.Location.Y+
							(pFrame.Position.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						pFrame.Position=newPt;
						pFrame.IsSelected=false;
						// Each shape branch first moves the clone to its new Y. It then applies
						// the current zoom and repaints only the region the clone covers.
						pFrame.Zoom(this._fZoom);
						this.pnlView.Invalidate(this.RegionToClient(pFrame.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Barbolas)
					{
						GBarbolas barobj=(GBarbolas)newItem;
						SizeF size=barobj.Size;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(barobj.Location.X,tarItem.PageValidRect.Location.Y+
							(barobj.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						barobj.Location=newLoc;
						barobj.IsSelected=false;
						barobj.Zoom(this._fZoom);
						this.pnlView.Invalidate(this.RegionToClient(barobj.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Image)
					{
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						GImage image=(GImage)newItem;
						PointF newLoc=new PointF(image.Location.X,tarItem.PageValidRect.Location.Y+
							(image.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						image.Location=newLoc;
						image.IsSelected=false;
						image.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(image.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Sign)
					{
						GSigns sign=(GSigns)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(sign.Location.X,tarItem.PageValidRect.Location.Y+
							(sign.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						sign.Location=newLoc;
						sign.IsSelected=false;
						sign.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(sign.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Ellipse)
					{
						GEllipse ellipse=(GEllipse)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(ellipse.Position.X,tarItem.PageValidRect.Location.Y+
							(ellipse.Position.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						ellipse.Position=newLoc;
						ellipse.IsSelected=false;
						ellipse.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(ellipse.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.FreeLine)
					{
						GFreeLine ellipse=(GFreeLine)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(ellipse.Location.X,tarItem.PageValidRect.Location.Y+
							(ellipse.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						ellipse.Location=newLoc;
						ellipse.IsSelected=false;
						ellipse.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(ellipse.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Rectangle)
					{
						GRectangle rect=(GRectangle)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(rect.Position.X,tarItem.PageValidRect.Location.Y+
							(rect.Position.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						rect.Position=newLoc;
						rect.IsSelected=false;
						rect.Zoom(this._fZoom);					
						this.pnlView.Invalidate(this.RegionToClient(rect.GetRgn()));
					}
					else if(newItem.ObjectID==ObjectIDs.Line)
					{
						Line line=(Line)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						// Both endpoints get the same page delta, and each result is truncated to
						// int because `Line` stores `Point`, not `PointF`.
						line.FirstPoint=new Point(line.FirstPoint.X,(int)(tarItem.PageValidRect.Location.Y+
							(line.FirstPoint.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y)));
						line.SecondPoint=new Point(line.SecondPoint.X,(int)(tarItem.PageValidRect.Location.Y+
							(line.SecondPoint.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y)));
						line.IsSelected=false;
						line.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(line.GetRgn()));						

					}
					else if(newItem.ObjectID==ObjectIDs.Polygon)
					{
						GPolygon line=(GPolygon)newItem;
						GPageItem tarItem=(GPageItem)this._pageItems[i];
						PointF newLoc=new PointF(line.Location.X,tarItem.PageValidRect.Location.Y+
							(line.Location.Y-((GPageItem)this._pageItems[this._nCurrentPage]).PageValidRect.Location.Y));
						line.Location=newLoc;
						line.IsSelected=false;
						line.Zoom(this._fZoom);						
						this.pnlView.Invalidate(this.RegionToClient(line.GetRgn()));						
					}
					// Clears selection for every type, including any type not handled above, which
					// is added without being moved.
					newItem.IsSelected=false;
					gList.Add(newItem);
				}
				// Each target page's preview is refreshed once, after all selected items have been
				// added to it.
				this.RefreshPreview(i);
			}
			this._bWorkComplete=true;
		}

		/// <summary>
		/// Pastes into the text item being edited, if any, and then pastes graphic items from the
		/// clipboard onto the current page. If the graphic paste throws, the catch branch handles
		/// text and the font/direction recorded with it.
		/// </summary>
		private void mniEditPaste_Click(object sender, System.EventArgs e)
		{
			if(this._bWorkComplete==false) return;
			else this._bWorkComplete=false;
			// Set once the first text paste succeeds, so the catch branch does not paste the same
			// text a second time.
			bool textPasted=false;
			//Copy text item
			if(this._curGText!=null)
			{
				try
				{
					// Character code 22 is sent to the edited text item's `OnChar`, followed by a
					// realignment.
					this._curGText.OnChar(22,1,0,null,null);
					this.RealignText();
					textPasted=true;
				}
				catch(Exception ex)
				{
					// The error box is shown only for the two known languages; for any other
					// `Language` value the exception is swallowed silently.
					if(Language==LanguageDef.LAN_CHS)
					{
						MessageBox.Show(this,ex.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					else if(Language==LanguageDef.LAN_EN)
					{
						MessageBox.Show(this,ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
				}
			}			
			// GetData returns null when the clipboard holds no ArrayList, for example when it
			// holds only plain text. That case and an empty list end the command here.
			// Mono gives null for an empty clipboard where Windows gives an empty object.
			ArrayList gList=(ArrayList)(Clipboard.GetDataObject() ?? new DataObject()).GetData(typeof(ArrayList));
			if(gList==null) { this._bWorkComplete=true; return;}
			if(gList.Count==0) { this._bWorkComplete=true; return;}
			try
			{
				for(int i=0;i<gList.Count;i++)
				{
					GBase gBase=(GBase)gList[i];
					if(!(gBase.ObjectID!=ObjectIDs.Image&&
						gBase.ObjectID!=ObjectIDs.Barbola&&
						gBase.ObjectID!=ObjectIDs.Sign&&
						gBase.ObjectID!=ObjectIDs.PageFrame&&
						gBase.ObjectID!=ObjectIDs.Ellipse&&
						gBase.ObjectID!=ObjectIDs.FreeLine&&
						gBase.ObjectID!=ObjectIDs.Rectangle&&
						gBase.ObjectID!=ObjectIDs.Line)||
						gBase.ObjectID==ObjectIDs.Polygon) break;
				}
				// `CanPaste` gates the graphic paste. When it returns false, only the final page
				// reset and guard release at the end run.
				if(this.CanPaste())
				{
					ArrayList gList2=(ArrayList)Clipboard.GetDataObject().GetData(typeof(ArrayList));
					if(gList2==null)
					{
						return;
					}
					if(gList2.Count==0)
					{
						return;
					}
					// Offsets are measured against the page the items were copied or cut from, not
					// against the current page.
					GPageItem cur_pageItem=(GPageItem)this._pageItems[this.Recordcopycutpage];
					float beginoffset=0,lastoffset=0;
					GBase gItem=null;
					Region rgn=new Region(Rectangle.Empty);
					// The existing selection is deselected and emptied before new items are added;
					// pasted items are not added to the selection.
					for(int i=0;i<this._selectedItems.Count;i++)
					{
						gItem = (GBase)this._selectedItems[i];
						rgn.Union(gItem.GetRgn());
						gItem.IsSelected=false;
					}
					this._selectedItems.Clear();
					this._selectedItems.TrimToSize();
					GC.Collect();
					for(int i=0;i<gList2.Count;i++)
					{
						// Each clipboard entry is passed through `Copy`, and that result is moved
						// and added. `beginoffset` is its bound's Y minus the source page's valid
						// top. For example, source top 100 and bound Y 180 give 80.
						gItem = ((GBase)gList2[i]).Copy();
						beginoffset=gItem.GetBound().Location.Y- cur_pageItem.PageValidRect.Y;
						if(gItem.ObjectID==ObjectIDs.Text)
						{
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							((GText)gItem).Parent=this.pnlView;
							// The delta is (target top + offset) − current Y. With offset 80,
							// target top 2300 and bound Y 180, the text moves down 2200.
							gItem.EndDrag(0,(int)(tarItem.PageValidRect.Location.Y+beginoffset-gItem.GetBound().Location.Y));
							this._gItems.Add(gItem);
						}
						else if(gItem.ObjectID==ObjectIDs.PageFrame)
						{
							PageFrame pFrame=(PageFrame)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(pFrame.Position.X,tarItem.PageValidRect.Location.Y+beginoffset);
							pFrame.Position=newLoc;
							pFrame.IsSelected=false;
							// Unlike copy-to-back, each pasted shape gets `OnReload` before
							// `Zoom`.
							pFrame.OnReload();
							pFrame.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(pFrame.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Barbolas)
						{
							GBarbolas barobj=(GBarbolas)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(barobj.Location.X,tarItem.PageValidRect.Location.Y+beginoffset);
							barobj.Location=newLoc;
							barobj.IsSelected=false;
							barobj.OnReload();
							barobj.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(barobj.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Image)
						{
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							GImage image=(GImage)gItem;
							PointF newLoc=new PointF(image.Location.X,tarItem.PageValidRect.Location.Y+beginoffset);
							image.Location=newLoc;
							image.IsSelected=false;
							image.OnReload();
							image.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(image.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Sign)
						{
							GSigns sign=(GSigns)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(sign.Location.X,tarItem.PageValidRect.Location.Y+beginoffset);
							sign.Location=newLoc;
							sign.IsSelected=false;
							sign.OnReload();
							sign.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(sign.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Ellipse)
						{
							GEllipse ellipse=(GEllipse)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(ellipse.Position.X,tarItem.PageValidRect.Location.Y+beginoffset);
							ellipse.Position=newLoc;
							ellipse.IsSelected=false;
							ellipse.OnReload();
							ellipse.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(ellipse.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.FreeLine)
						{
							GFreeLine ellipse=(GFreeLine)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(ellipse.Location.X,tarItem.PageValidRect.Location.Y+beginoffset);
							ellipse.Location=newLoc;
							ellipse.IsSelected=false;
							ellipse.OnReload();
							ellipse.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(ellipse.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Rectangle)
						{
							GRectangle rect=(GRectangle)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(rect.Position.X,tarItem.PageValidRect.Location.Y+beginoffset);
							rect.Position=newLoc;
							rect.IsSelected=false;
							rect.OnReload();
							rect.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(rect.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Line)
						{
							Line line=(Line)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							// A line keeps its first point's distance from the source page's top
							// and its second point's distance from the source page's bottom.
							// Source top 100, height 1000 and SecondPoint.Y 1050 give lastoffset
							// 50; a target with top 2300 and height 1000 then puts the second
							// point at 3250.
							beginoffset=line.FirstPoint.Y- cur_pageItem.PageValidRect.Y;
							lastoffset=cur_pageItem.PageValidRect.Y+cur_pageItem.PageValidRect.Height-line.SecondPoint.Y;
							line.FirstPoint=new Point(line.FirstPoint.X,(int)(tarItem.PageValidRect.Location.Y+beginoffset));
							line.SecondPoint=new Point(line.SecondPoint.X,(int)(tarItem.PageValidRect.Location.Y+tarItem.PageValidRect.Height-lastoffset));
							line.IsSelected=false;
							line.OnReload();
							line.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(line.GetRgn()));
						}
						else if(gItem.ObjectID==ObjectIDs.Polygon)
						{
							GPolygon line=(GPolygon)gItem;
							GPageItem tarItem=(GPageItem)this._pageItems[this._nCurrentPage];
							PointF newLoc=new PointF(line.Location.X,tarItem.PageValidRect.Location.Y+beginoffset);
							line.Location=newLoc;
							line.IsSelected=false;
							line.OnReload();
							line.Zoom(this._fZoom);
                            this._gItems.Add(gItem);
							this.pnlView.Invalidate(this.RegionToClient(line.GetRgn()));
						}
					}
					// Cut, copy and paste are all enabled, and the current page's preview is
					// redrawn after the whole list is placed.
					this.SetCutCopyPasteState(true,true,true);
					this.RefreshPreview(this._nCurrentPage);
				}
			}
			catch
			{
				// The catch branch runs when the graphics paste throws. It reopens the guard
				// first, then pastes as text into the item being edited unless that was already
				// done above.
				this._bWorkComplete=true;

				if(this._curGText!=null)
				{
					ArrayList glist1;
					try
					{
						if(!textPasted)
						{
							this._curGText.OnChar(22,1,0,null,null);
							this.RealignText();
						}
					}
					catch(Exception)
					{
						return;
					}
					// The clipboard is read again to recover text formatting stored alongside the
					// pasted text.
					glist1=(ArrayList)Clipboard.GetDataObject().GetData(typeof(ArrayList));
					if(glist1!=null)
					{
						// The second-to-last entry is taken as the `TFont` for the current page.
						// With fewer than two entries, the font already recorded for the page is
						// used unchanged.
						if(glist1.Count>=2)
						{
							GText.RecordFont[this._nCurrentPage] = ((TFont)glist1[glist1.Count-2]).Copy();
						}
						// Direction and position change only when the recorded font's vertical
						// flag differs from the text item's current direction.
						if(GText.RecordFont[this._nCurrentPage].Vertical!=this._curGText.VerticalText)
						{
							this._curGText.SetDirection(GText.RecordFont[this._nCurrentPage].Vertical, GText.RecordFont[this._nCurrentPage].VerticalType);
							GPageItem pageitem1 = (GPageItem)this._pageItems[this._nCurrentPage];
							int X = 0;
							// `Y` is the shift that centres the text vertically on the page,
							// rounded by adding 0.5 before truncation. Offset.Y 20, page height
							// 1000, text height 200 and Position.Y 300 give 120.
							int Y = (int)(pageitem1.Offset.Y + (pageitem1.PageSize.Height - this._curGText.Height)/2f-this._curGText.Position.Y + 0.5f);
							if(this._curGText.textalign == TextAlign.CENTER)
							{
								if(this._curGText.isDline)
								{
									this._curGText.IsMoveSit=true;
									// For two-line text, each line gets its own horizontal offset.
									// The expression equals the centred left edge for that line
									// minus the line's own `Location.X`, because the `Position.X`
									// terms cancel.
									this._curGText.doublelineOffsetWidth[0] = (int)(pageitem1.Offset.X + pageitem1.AppendWidth + (pageitem1.PageSize.Width - this._curGText.paragraphitem[0].Width) / 2f + 0.5f
																				-this._curGText.Position.X-(this._curGText.paragraphitem[0].Location.X-this._curGText.Position.X));
									this._curGText.doublelineOffsetWidth[1] = (int)(pageitem1.Offset.X + pageitem1.AppendWidth + (pageitem1.PageSize.Width - this._curGText.paragraphitem[1].Width) / 2f + 0.5f
																				-this._curGText.Position.X-(this._curGText.paragraphitem[1].Location.X-this._curGText.Position.X));
								}
								// `X` centres the first paragraph line horizontally, counting the
								// page's `AppendWidth` as part of the left margin.
								X = (int)(pageitem1.Offset.X + pageitem1.AppendWidth + (pageitem1.PageSize.Width - this._curGText.paragraphitem[0].Width) / 2f-this._curGText.Position.X);
							}
							else if(this._curGText.textalign == TextAlign.LEFT )
							{
								// Left alignment means no horizontal shift, and both two-line
								// offsets are reset to zero. For any other alignment, `X` stays 0
								// and the offsets are left as they were.
								X = 0;
								if(this._curGText.isDline)
								{
									this._curGText.doublelineOffsetWidth[0] = 0;
									this._curGText.doublelineOffsetWidth[1] = 0;
								}
							}
							// `EndDrag` applies the computed (X, Y) shift once the direction has
							// been switched.
							this._curGText.EndDrag(X, Y);
							if(this._curGText!=null)this._curGText.ReFocus();

							SetFocus2View();
							Region rgn = this._curGText.GetRgn();
							try
							{
								rgn.Union(this._curGText.GetRgn());
							}
							catch(Exception ex)
							{
								if(Language==LanguageDef.LAN_CHS)
								{
									MessageBox.Show(this,ex.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
								}
								else if(Language==LanguageDef.LAN_EN)
								{
									MessageBox.Show(this,ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
								}
								return ;
							}
							// The text region and then the whole panel are invalidated after the
							// preview refresh.
							this.pnlView.Invalidate(this.RegionToClient(rgn));
							this.RefreshPreview(this._nCurrentPage);
							this.pnlView.Invalidate();
						}
					}
					// This runs whenever a text item is being edited in the catch branch, whether
					// or not the direction changed, so the font toolbar reflects the text's
					// current font.
					this.GText_FontCallBack(this._curGText.CurrentFont);
					if(this._curGText!=null)this._curGText.ReFocus();
				}
			}
			// Both paths finish here, resetting the current page and releasing the guard.
			this.SetCurrentPage(this._nCurrentPage);
			this._bWorkComplete=true;
		}

		private void mniEditDelete_Click(object sender, System.EventArgs e)
		{
			// While a text item is being edited, this command does nothing.
			if(this._curGText==null)
			{
				DeleteSelectedItems();
			}
		}
		private void mniEditSelectAll_Click(object sender, System.EventArgs e)
		{
			this.SelectAllItems();
		}				
		#endregion

		#region Public Methodes
		/// <summary>
		/// Finishes any text edit in progress and then selects every item in `_gItems`.
		/// </summary>
		void SelectAllItems()
		{			
			if(this._curGText!=null)
			{				
				EnableTools(true);
				this._curGText.EndEdit();
				// A text item left empty after editing is removed from the item list rather than
				// kept as an empty object.
				if(this._curGText.Length==0)
				{
					this._gItems.Remove(this._curGText);
				}
				this._curGText=null;
				this.tsbTextVertical.Checked = false;
				// The text tool state is reset: vertical toggle off, selection cleared through
				// `SetSelectedItems`, and no current job.
				this.SetSelectedItems(null,Keys.None);
                this._job = CurrentJobs.None;
			}
			this._selectedItems.Clear();
			this._selectedItems.TrimToSize();
			GC.Collect();
			// Each item is flagged selected and handed to `SetSelectedItems` with `Keys.ShiftKey`.
			// The panel is repainted only if the resulting selection is non-empty.
			foreach(GBase gItem in this._gItems)
			{
				gItem.IsSelected=true;
				this.SetSelectedItems(gItem,Keys.ShiftKey);
			}
			if(this._selectedItems.Count!=0)
			{
				this.pnlView.Invalidate();
			}
			this.SetFocus2View();
		}     
		private void mniInsertBarCode_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The frame from the dialog is copied and then fitted to the current page's valid area.
		/// Its width is one unit less than the valid width, and its height is the full valid
		/// height.
		/// </summary>
		private void mniInsertPageFrame_Click(object sender, System.EventArgs e)
		{
			frmPageFrame frm = new frmPageFrame();
			frm.Language = Language;
			if(frm.ShowDialog(this)==DialogResult.OK)
			{
				GPageItem pgItem=(GPageItem)this._pageItems[this._nCurrentPage];
				PageFrame pFrame=(PageFrame)(frm.PageFrameOutput.Copy());
				pFrame.Position=pgItem.PageValidRect.Location;
				pFrame.Size=new SizeF(pgItem.PageValidSize.Width-1,pgItem.PageValidSize.Height);
				pFrame.IsSelected=false;
				pFrame.Zoom(this._fZoom);
				this._gItems.Add(pFrame);
				this.pnlView.Invalidate(this.RegionToClient(pFrame.GetRgn()));					
			}
		}

		private void mniInsPicSigns_Click(object sender, System.EventArgs e)
		{
			frmInsertSigns frm = new frmInsertSigns();
			frm.Language = Language;
			// The dialog gets the page margin plus the view offset as one point.
			frm.PageMargin = new Point(this._ptMargin.X+this._ptOffset.X,this._ptMargin.Y+this._ptOffset.Y);
			if(frm.ShowDialog(this)==DialogResult.OK)
			{
				GSigns sign=(GSigns)(frm.Output.Copy());
				GPageItem pgItem=(GPageItem)this._pageItems[this._nCurrentPage];
				sign.Location=pgItem.PageValidRect.Location;
				// The sign keeps its own size unless that exceeds the valid area. For example,
				// valid width 800 and sign width 1000 give 799, the valid width less one.
				sign.Size=new SizeF(Math.Min(pgItem.PageValidSize.Width-1,sign.Size.Width),
															Math.Min(pgItem.PageValidSize.Height,sign.Size.Height));
				sign.IsSelected=false;
				sign.Zoom(this._fZoom);
				this._gItems.Add(sign);
				this.pnlView.Invalidate(this.RegionToClient(sign.GetRgn()));
				this.RefreshPreview(this._nCurrentPage);
				this.UpdataPageLen();
			}
		}
		private void mniInsPicture_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory=Application.ExecutablePath;
			dlg.Filter="Image (*.jpg,*.gif,*.bmp,*.png,*.jpeg) |*.jpg;*.gif;*.bmp;*.png;*.jpeg";
			if(dlg.ShowDialog()== DialogResult.OK)
			{
				GPageItem pgItem=(GPageItem)this._pageItems[this._nCurrentPage];
				GImage image = new GImage();
				// `Image.FromFile` throws for a missing file or one that is not a readable image,
				// and this handler has no catch for that.
				image.Image=Image.FromFile(dlg.FileName);
				image.Location=pgItem.PageValidRect.Location;
				// The picture is clamped the same way as a sign: no wider than valid width − 1 and
				// no taller than the valid height, with its natural size used when it fits.
				image.Size=new SizeF(Math.Min(image.Image.Size.Width,pgItem.PageValidSize.Width-1),
															Math.Min(image.Image.Size.Height,pgItem.PageValidSize.Height));
				image.IsSelected=false;
				image.Zoom(this._fZoom);
				this._gItems.Add(image);
				this.pnlView.Invalidate(this.RegionToClient(image.GetRgn()));
				this.RefreshPreview(this._nCurrentPage);		
				this.UpdataPageLen();
			}			
		}

		private void mniInsertSymbol_Click(object sender, System.EventArgs e)
		{
			// If no text item is being edited, a horizontal text item with the default vertical
			// type is created first, so the symbol dialog has a target.
			if(this._curGText==null)
			{
				this.CreateText(false,VerticalTextType.Default);
			}
			// The font-size combo index is read before the dialog and written back after it, so
			// any change made to that combo while the dialog is open is undone.
			int ni = this.tsbTextFontSizeCmb.SelectedIndex;
			frmInsertSymbol frm = new frmInsertSymbol();
			frm.Language=Language;
			if(this._curGText!=null)
			{
				this._curGText.Language=Language;
				frm.CurrentTextItem = this._curGText;
			}			
			frm.ShowDialog(this);
			tsbTextFontSizeCmb.SelectedIndex = ni;
		}
		#endregion
	}
}
