/*
 * Finishes mouse drags on the drawing panel and handles keystrokes sent to it. On release, the
 * pointer is converted to unzoomed content coordinates. The release then goes either to the text
 * being edited or to the job that _job records: rubber-band selection, moving (possibly onto
 * another page), resizing, rotating, or creating a line, rectangle, ellipse or freehand shape. The
 * drag fields read here (_job, _bMouseDown, _bMouseMove, _ptPre, _ptOrg) are reset at the end,
 * except in polygon mode. Keystrokes end text editing on Escape and step to or append pages on
 * Enter in some cases. All other keys go to the active text, which is realigned on its page when
 * its row count changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using MyGraphics;
using MessageBox = System.Windows.Forms.MessageBox;

namespace SP_Editor
{
	/// <summary>
	/// SP80P 编辑实用程序
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region pnlView MouseUp事件
		private void pnlView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The event position is relative to the panel's client area; subtracting
			// AutoScrollPosition, which is negative when scrolled, gives the position in the
			// scrolled content. For example, e.X 210 with AutoScrollPosition.X -100 gives 310.
			MouseEventArgs  me = new MouseEventArgs( e.Button, e.Clicks, e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta );
			
			// At other zoom levels the content position is divided by _fZoom and rounded to the
			// nearest unit, so 310 at zoom 2 gives (int)(155 + 0.5) = 155.
			if( _fZoom != 1 )
				me = new MouseEventArgs( e.Button, e.Clicks, (int)(me.X/_fZoom +0.5), (int)(me.Y/_fZoom +0.5), e.Delta );

			// While a text object is being edited, every release goes to it, and the method
			// returns before the drag state at the end is reset.
			if( _curGText != null )
			{
				_curGText.OnMouseUp( sender, me );
				return;
			}
			else if( e.Button == MouseButtons.Left && _bMouseDown )
			{
				// ptUp keeps the raw event position; it is used only in the Move case, passed
				// through PtToView, to find the page under the pointer.
				Point		ptUp = new Point( e.X, e.Y );
				int			offx, offy;
				// Collects the areas to repaint; the cases union old and new item regions so both
				// the former and the new appearance are redrawn.
				Region		rgnUpdate	   = new Region(Rectangle.Empty);

				switch( _job )
				{
				case CurrentJobs.None:
				{
					if( _curGText != null )
						_curGText.OnMouseUp( sender, me );
				}
					break;

				case CurrentJobs.Select:
				{
					// Without movement since the press there is nothing to select, and the job is
					// just reset.
					if( _bMouseMove )
					{
						Graphics g=this.pnlView.CreateGraphics();
						// The rubber band between _ptPre and _ptOrg is drawn once more at the
						// current zoom before the hit test.
						GRectangle.DrawPreview(g,_ptPre,_ptOrg,_fZoom);
						// The rectangle spanned by the two drag points is converted with
						// RectToView into the units of the item regions.
						RectangleF		rc =	RectToView( WndAPI.RectAny(_ptPre, _ptOrg ) );
						
						foreach( GBase it in this._gItems )
						{
							// Already selected items and text objects are skipped, so a rubber
							// band never picks up text and no item is added twice.
							if( it.IsSelected == false &&
								it.ObjectID != ObjectIDs.Text )
							{
								Region	rgn = new Region();
								rgn = it.GetRgn();
								rgn.Intersect(rc);
								// An item counts as hit when any part of its region overlaps the
								// band, not only when it lies fully inside.
								if (rgn.IsEmpty(g) == false)
								{
									// The region is taken both before and after selecting, since
									// selection can change what the item paints.
									rgnUpdate.Union( it.GetRgn() );
									it.IsSelected = true;

									SetSelectedItems( it, Keys.ShiftKey );
									rgnUpdate.Union( it.GetRgn() );
								}
							}
						}
						this.pnlView.Invalidate(RegionToClient(rgnUpdate));
					}
				}
					break;

				case CurrentJobs.Move:
				{
					if( _bMouseMove )
					{
						// Drag offset in content units; for example, _ptOrg (130, 40) and _ptPre
						// (100, 50) give offx 30 and offy -10.
						offx =          _ptOrg.X - _ptPre.X;
						offy = _ptOrg.Y - _ptPre.Y;
						
						int	iHit = 0;
						
						// Finds the page under the release point. If no page contains it, iHit
						// ends at _nMaxPageCnt and neither branch below runs, so the items get no
						// EndDrag and only the view is refreshed.
						for( iHit = 0; iHit < _nMaxPageCnt; iHit ++ )
						{
							if(((GPageItem)_pageItems[iHit]).PtInRgn(PtToView(ptUp)))
								break;
						}
						if( (iHit < _nMaxPageCnt) && (iHit == _nCurrentPage) )
						{
							foreach( GBase it in _selectedItems )
							{
								rgnUpdate.Union( it.GetRgn() );
							}
							// Old positions are invalidated before EndDrag moves the items, then
							// the region is emptied to collect the new positions.
							this.pnlView.Invalidate(RegionToClient(rgnUpdate));
							rgnUpdate.MakeEmpty();
							float offLenth = 0.0f;
							bool isSigns=false;

							foreach( GBase it in _selectedItems )
							{
								it.EndDrag( offx, offy );
								// offLenth keeps the largest right edge among the moved items,
								// used below when a Page object was among them.
								offLenth = Math.Max(offLenth,it.GetBound().Right);
								rgnUpdate.Union( it.GetRgn() );
								it.IsSelected = false;
								if( it.ObjectID == ObjectIDs.Page )
								{
									isSigns = true;
								}
							}
							// When a Page object was moved, nudLength is recomputed from the
							// rightmost edge. The reference is the first sub-page origin plus the
							// page rectangle: sub-page X 10 and PageRect.X 20 give 31, and a right
							// edge of 431 gives (431 - 31 + 3) / 4 = 100.75, plus the left and
							// right margins.
							if(isSigns)
							{
								PointF ptmp=_pgSetup.GetSubPageLocation(0);
								ptmp.Y +=(((GPageItem)_pageItems[_nCurrentPage]).PageRect.Y+1);
								ptmp.X +=(((GPageItem)_pageItems[_nCurrentPage]).PageRect.X+1);
								nudLength.Value=(decimal)((offLenth-ptmp.X+3)/4+_pgSetup.PageMargin.fLeft+_pgSetup.PageMargin.fRight);
							}
						}
						else if( (iHit < _nMaxPageCnt) && (iHit != _nCurrentPage) )
						{
							// Transfer to another page happens only for a single selection; with
							// several items nothing is transferred, but the drop page still
							// becomes current below.
							if( _selectedItems.Count == 1)
							{
								GPageItem	curPage=(GPageItem)_pageItems[iHit];
								ArrayList	objects	= curPage.GraphicsItems;
								// A copy goes to the target page; each type is reset onto that
								// page, deselected and zoomed, and its new region is invalidated.
								GBase movedItem=((GBase)_selectedItems[0]).Copy();
								if (movedItem.ObjectID==ObjectIDs.Image)
								{
									((GImage)movedItem).Size = new SizeF(((GImage)movedItem).Size.Width,((GImage)movedItem).Size.Height);
									((GImage)movedItem).Location=curPage.PageValidRect.Location;
									((GImage)movedItem).IsSelected=false;
									((GImage)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GImage)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Signs)
								{
									((GSigns)movedItem).Size=new SizeF(((GSigns)movedItem).Size.Width,((GSigns)movedItem).Size.Height);
									((GSigns)movedItem).Location=curPage.PageValidRect.Location;
									((GSigns)movedItem).IsSelected=false;
									((GSigns)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GSigns)movedItem).GetRgn()));
								}
								
								// Text copies only get the panel as parent and keep their
								// position. PageFrame keeps its X and takes the target's
								// valid-area top. Line keeps its X values and shifts each Y by the
								// gap between the two pages' valid-area tops, so tops 100 and 900
								// move Y 150 to 950. The other types move to the valid-area
								// origin.
								if( movedItem.ObjectID == ObjectIDs.Text )
								{
									((GText)movedItem).Parent=pnlView;
								}
								else if(movedItem.ObjectID == ObjectIDs.PageFrame)
								{
									((PageFrame)movedItem).Position=new PointF(((PageFrame)movedItem).Position.X,curPage.PageValidRect.Location.Y);
									((PageFrame)movedItem).IsSelected=false;
									((PageFrame)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((PageFrame)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Barbolas)
								{
									((GBarbolas)movedItem).Location=curPage.PageValidRect.Location;
									((GBarbolas)movedItem).IsSelected=false;
									((GBarbolas)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GBarbolas)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Ellipse)
								{
									((GEllipse)movedItem).Position=curPage.PageValidRect.Location;
									((GEllipse)movedItem).IsSelected=false;
									((GEllipse)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GEllipse)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.FreeLine)
								{
									((GFreeLine)movedItem).Location=curPage.PageValidRect.Location;
									((GFreeLine)movedItem).IsSelected=false;
									((GFreeLine)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GFreeLine)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Rectangle)
								{
									((GRectangle)movedItem).Position=curPage.PageValidRect.Location;
									((GRectangle)movedItem).IsSelected=false;
									((GRectangle)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GRectangle)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Line)
								{
									((Line)movedItem).FirstPoint = new Point(((Line)movedItem).FirstPoint.X,(int)(curPage.PageValidRect.Location.Y+(((Line)movedItem).FirstPoint.Y - ((GPageItem)this._pageItems[_nCurrentPage]).PageValidRect.Location.Y)));
									((Line)movedItem).SecondPoint = new Point(((Line)movedItem).SecondPoint.X,(int)(curPage.PageValidRect.Location.Y+(((Line)movedItem).SecondPoint.Y - ((GPageItem)this._pageItems[_nCurrentPage]).PageValidRect.Location.Y)));
									((GBase)movedItem).IsSelected=false;
									((GBase)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GBase)movedItem).GetRgn()));
								}
								else if(movedItem.ObjectID==ObjectIDs.Polygon)
								{
									((GPolygon)movedItem).Location=curPage.PageValidRect.Location;
									((GBase)movedItem).IsSelected=false;
									((GBase)movedItem).Zoom(_fZoom);
									this.pnlView.Invalidate(RegionToClient(((GBase)movedItem).GetRgn()));
								}
								// The copy joins the target page's GraphicsItems and the original
								// leaves _gItems.
								objects.Add(movedItem);
								_gItems.Remove(this._selectedItems[0]);
								_gItems.TrimToSize();
							}
							// The drop page becomes current even when no item was transferred.
							SetCurrentPage(iHit);
						}
						
						// In every Move branch the whole view is repainted and the page preview
						// and length refreshed.
						pnlView.Invalidate();
						RefreshPreview( _nCurrentPage );
						UpdataPageLen();
						tsbToolsSelectEven();
					}
				}
					break;

				case CurrentJobs.Size:
				{
					if( _bMouseMove )
					{

						offx =          _ptOrg.X - _ptPre.X;
						offy = _ptOrg.Y - _ptPre.Y;
						
						Region rgn = new Region(Rectangle.Empty);
						foreach( GBase it in _selectedItems )
						{
							rgnUpdate.Union( it.GetRgn() );
						}
						this.pnlView.Invalidate(RegionToClient(rgnUpdate));
						rgnUpdate.MakeEmpty();
						Size      size=Size.Empty;
						// The bounds of the item at _nHitItemIndex are the reference for the scale
						// ratios of every selected item.
						Rectangle rcBounds = ((GBase)_gItems[_nHitItemIndex]).GetBound();
						foreach( GBase it in _selectedItems )
						{
							if( this.IsKeyDown( Keys.ShiftKey ) )
							{
								// With Shift held on handles 1 to 4, the offset becomes ratios of
								// the hit item's size (offx 50 on width 200 gives 0.25), and
								// MakeSameScaleCXCY derives a size change for each item. Any other
								// handle, or no Shift, passes the raw offsets.
								if( ( _nHitTest >= 1 ) && ( _nHitTest <= 4 ) )
								{
									size = MakeSameScaleCXCY( _ptOrg, _ptPre, (float)offx/rcBounds.Width, (float)offy/rcBounds.Height, it.GetBound().Size , _nHitTest );
									it.EndSize( size.Width, size.Height, _nHitTest,_keyPressed);
								}
								else
								{
									it.EndSize( offx, offy, _nHitTest,_keyPressed);
								}
							}
							else
							{
								it.EndSize( offx, offy, _nHitTest,_keyPressed);
							}
							rgnUpdate.Union( it.GetRgn() );
						}
						this.pnlView.Invalidate();
						RefreshPreview( _nCurrentPage );
						UpdataPageLen();
					}
				}
					break;

				case CurrentJobs.Rotate:
				{
					if( _bMouseMove )
					{
						
						// Without a hit item the angle stays 0, and EndRotate is still called on
						// each item with that angle.
						float	theta = 0.0f;
						if( _curHitItem != null)
						{
							
							// The hit item measures the angle between the two drag points; every
							// selected item is then rotated by that same angle.
							theta = _curHitItem.GetRotatedAngle( _ptPre, _ptOrg );
						}

						foreach( GBase it in _selectedItems )
						{
							rgnUpdate.Union( it.GetRgn() );
							it.EndRotate( theta );
							rgnUpdate.Union( it.GetRgn() );
						}
						this.pnlView.Invalidate(RegionToClient(rgnUpdate));
						this._curHitItem = null;
						RefreshPreview( _nCurrentPage );
					}
				}
					break;

				case CurrentJobs.DrawLine:
				{
					if( _bMouseMove )
					{
						// Drags of 10 units or less create no line; only the preview area is
						// invalidated so it is repainted.
						if( WndAPI.GetDistance( _ptPre,_ptOrg ) > 10.0f )
						{
							// The current selection is dropped before the new shape is added and
							// then selected.
							DropSelection();
							
							if( _curGText != null )
							{
								rgnUpdate = RegionToClient(( (GBase)_curGText ).GetRgn());
								((GBase)_curGText).IsSelected = false;
								rgnUpdate.Union(RegionToClient(((GBase)_curGText).GetRgn()));
								this.pnlView.Invalidate(rgnUpdate);
							}
							
							Line	l	= new Line();
							// The endpoints are converted to view units first, and Zoom(_fZoom) is
							// applied before GetRgn is used for invalidation.
							l.FirstPoint = PtToView( _ptPre );
							l.SecondPoint = PtToView( _ptOrg );
							l.Zoom( _fZoom );
							rgnUpdate = RegionToClient(l.GetRgn());
							this.pnlView.Invalidate(rgnUpdate);
							_gItems.Add( l );
							SetSelectedItems( l, Keys.None );
							rgnUpdate.Dispose();
						}
						else
						{
							rgnUpdate = Line.GetPreviewRgn( _ptPre,  _ptOrg, 1 );
							this.pnlView.Invalidate(RegionToClient(rgnUpdate));
							rgnUpdate.Dispose();
						}
						RefreshPreview( _nCurrentPage );
						UpdataPageLen();
					}
					// The tool button is unchecked on every left release in this mode, whether or
					// not a line was created.
					_ctrlToolStripButtons.SetChecked(tsbToolsLine, false);
				}
					break;

				case CurrentJobs.Rectangle:
				{
					if( _bMouseMove )
					{
						// Same 10-unit threshold as for lines; shorter drags repaint the preview
						// area given by Line.GetPreviewRgn.
						if( WndAPI.GetDistance( _ptPre,_ptOrg ) > 10.0f )
						{
							DropSelection();
							
							if( _curGText != null )
							{
								rgnUpdate = RegionToClient(( (GBase)_curGText ).GetRgn());
								((GBase)_curGText).IsSelected = false;
								rgnUpdate.Union(RegionToClient(((GBase)_curGText).GetRgn()));
								this.pnlView.Invalidate(rgnUpdate);
							}
							
							// The rectangle spanned by the two drag points, in view units,
							// supplies position and size.
							RectangleF	rc	= WndAPI.RectAny( PtToView( _ptPre ), PtToView( _ptOrg ) );
							GRectangle	r	= new GRectangle();
							r.Position = rc.Location;
							r.Size = rc.Size;
							r.Zoom( _fZoom );
							rgnUpdate = RegionToClient(r.GetRgn());
							this.pnlView.Invalidate(rgnUpdate);
							_gItems.Add( r );
							SetSelectedItems( r, Keys.None );
							rgnUpdate.Dispose();
						}
						else
						{
							rgnUpdate = Line.GetPreviewRgn( _ptPre,  _ptOrg, 1 );
							this.pnlView.Invalidate(RegionToClient(rgnUpdate));
							rgnUpdate.Dispose();
						}
						RefreshPreview( _nCurrentPage );
						UpdataPageLen();
					}
					// As with lines, the tool is released even after a too-short drag.
					_ctrlToolStripButtons.SetChecked(tsbToolsRectangle, false);
				}
					break;

				case CurrentJobs.Ellipse:
				{
					if( _bMouseMove )
					{
						if( WndAPI.GetDistance( _ptPre,_ptOrg ) > 10.0f )
						{
							DropSelection();
							
							if( _curGText != null )
							{
								rgnUpdate = RegionToClient(( (GBase)_curGText ).GetRgn());
								((GBase)_curGText).IsSelected = false;
								rgnUpdate.Union(RegionToClient(((GBase)_curGText).GetRgn()));
								this.pnlView.Invalidate(rgnUpdate);
							}
							
							// The ellipse is built the same way as the rectangle, inside the
							// rectangle spanned by the drag points.
							RectangleF	rc	= WndAPI.RectAny( PtToView( _ptPre ), PtToView( _ptOrg ) );
							GEllipse	r	= new GEllipse();
							r.Position = rc.Location;
							r.Size = rc.Size;
							r.Zoom( _fZoom );
							rgnUpdate = RegionToClient(r.GetRgn());
							this.pnlView.Invalidate(rgnUpdate);
							_gItems.Add( r );
							SetSelectedItems( r, Keys.None );
							rgnUpdate.Dispose();
						}
						else
						{
							rgnUpdate = Line.GetPreviewRgn( _ptPre,  _ptOrg, 1 );
							this.pnlView.Invalidate(RegionToClient(rgnUpdate));
							rgnUpdate.Dispose();
						}
						RefreshPreview( _nCurrentPage );
						UpdataPageLen();
					}
					_ctrlToolStripButtons.SetChecked(tsbToolsEllipse, false);
				}
					break;

				case CurrentJobs.FreeLine:
				{
					if( _bMouseMove )
					{
						DropSelection();
						
						// Each collected point is truncated to integers and converted to view
						// units in place; the list is cleared once the shape exists, so the next
						// freehand drag starts empty.
						for(int i = 0; i<_lsPointTmp.Count; i++)
						{
							_lsPointTmp[i] = PtToView(System.Drawing.Point.Truncate(_lsPointTmp[i]));
						}
						GraphicsPath		gp = new System.Drawing.Drawing2D.GraphicsPath();
						// The points are joined into one connected series of line segments, from
						// which the GFreeLine is built.
						gp.AddLines(_lsPointTmp.ToArray());
						
						GFreeLine		fl = new GFreeLine(gp);
						
						fl.Zoom( _fZoom );
						rgnUpdate = RegionToClient(fl.GetRgn());
						this.pnlView.Invalidate(rgnUpdate);
						rgnUpdate.Dispose();
						_gItems.Add( fl );
						SetSelectedItems( fl, Keys.None );
						RefreshPreview( _nCurrentPage );
						_lsPointTmp.Clear();
						UpdataPageLen();
					}
					_ctrlToolStripButtons.SetChecked(tsbToolsFreeLine, false);
				}
					break;

				case CurrentJobs.Polygon:
				{
					// Polygon mode returns before the reset, so _job, the mouse flags and any
					// cursor clip stay in place across releases.
					return;
				}
				}
			}
			// Every finished or abandoned job ends here. The mode goes back to None, the drag
			// flags are cleared, and Cursor.Clip is set to empty, which lifts any confinement of
			// the pointer.
			_job = CurrentJobs.None;
			this._bMouseMove = false;
			this._bMouseDown = false;
			Cursor.Clip = Rectangle.Empty;
		}
		#endregion
		#region pnlView MouseLeave事件
		private void pnlView_MouseLeave(object sender, System.EventArgs e)
		{
			// The ruler's tracking line is set to (-1, -1) when the pointer leaves, so it no
			// longer shows the last position.
			_ruler.OrientationLine = new System.Drawing.Point(-1, -1);
		}
		#endregion
		#region pnlView OnChar事件
		private void pnlView_OnChar(UInt32 nChar, UInt32 nRepCnt, UInt32 nFlags)
		{
			if( nChar == (UInt32)( System.Windows.Forms.Keys.Escape ) )
			{
				if(_curGText!=null)
				{
					// Leaving text editing re-enables the tools and ends the edit; text with no
					// characters is then removed from the items and the selection cleared.
					EnableTools(true);
					_curGText.EndEdit();
					if(_curGText.Length==0)
					{
						_gItems.Remove(_curGText);
						SetSelectedItems(null,Keys.None);
					}
					SetCursor(-1);
					// The text's region is invalidated even after removal, so its last appearance
					// is repainted.
					this.pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
					_curGText=null;
					tsbTextVertical.Checked=false;
					// Cut and copy are only switched on here, never off; paste follows CanPaste.
					if(_selectedItems.Count>0)
					{
						this.tsbComCut.Enabled=true;
						this.mniEditCut.Enabled=true;
						this.tsbComCopy.Enabled=true;
						this.mniEditCopy.Enabled=true;
					}

					mniEditPaste.Enabled=CanPaste();
					tsbComPaste.Enabled = mniEditPaste.Enabled;
					UpdataPageLen() ;
				}
				else
				{
					// Without active text, Escape just clears the selection.
					SetSelectedItems(null,Keys.None);
				}
				_job=CurrentJobs.None;
				return;
			}
			if(_curGText!=null)
			{
				// _bError is true only while the error box below is open, so keys arriving
				// meanwhile are ignored.
				if (_bError == true) return;
				if( nChar == (UInt32)( System.Windows.Forms.Keys.Enter ) )
				{
					// Enter on single-row text does not reach the text; it moves to the next page,
					// appending one when the current page is the last.
					if(this._curGText.RowCount==1)
					{
						if(this._nCurrentPage==this._nMaxPageCnt-1)
						{
							// The count grows first because the per-page static arrays below are
							// resized to it. Each is copied into a new array one longer: 3 pages
							// become 4, entries 0 to 2 are copied, and the new last entry repeats
							// the previous page's value. DigitTypeRecord starts at 0 instead, and
							// InsertZeroNum gets a new [0, 0] list.
							_nMaxPageCnt++;
							int		[]selectauto = (int[])MyGraphics.RowItem.selectauto.Clone(); 
							MyGraphics.RowItem.selectauto=null;
							MyGraphics.RowItem.selectauto=new int[_nMaxPageCnt];
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.RowItem.selectauto[i]=selectauto[i];
							}
							
							MyGraphics.RowItem.selectauto[_nMaxPageCnt-1]=MyGraphics.RowItem.selectauto[_nMaxPageCnt-2];
							int		[]repeatrecord = (int[])MyGraphics.GText.repeat_record.Clone();
							MyGraphics.GText.repeat_record=null;
							MyGraphics.GText.repeat_record=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.repeat_record[i]=repeatrecord[i];
							}
							MyGraphics.GText.repeat_record[_nMaxPageCnt-1] = MyGraphics.GText.repeat_record[_nMaxPageCnt-2];
							int		[]digittyperecord = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
							MyGraphics.GText.DigitTypeRecord=null;
							MyGraphics.GText.DigitTypeRecord=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.DigitTypeRecord[i]=digittyperecord[i];
							}

							MyGraphics.GText.DigitTypeRecord[_nMaxPageCnt-1] = 0;
							System.Collections.ArrayList digitarraylist = new ArrayList();
							digitarraylist.Add(0);
							digitarraylist.Add(0);
							MyGraphics.GText.InsertZeroNum.Add(digitarraylist);

							int		[]nupcountvalue = (int[])MyGraphics.GText.nupcountvalue.Clone();
							MyGraphics.GText.nupcountvalue=null;
							MyGraphics.GText.nupcountvalue=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.nupcountvalue[i]=nupcountvalue[i];
							}
							MyGraphics.GText.nupcountvalue[_nMaxPageCnt-1] = nupcountvalue[_nMaxPageCnt-2];

							// The new page gets its font record and a page item holding its own
							// clone of the page setup.
							this.AddRecordFont(_nMaxPageCnt-1);
							this._pgSetup.GetPageSeizeInPoint();
							MyGraphics.GPageItem	gpi = null;
							gpi = new MyGraphics.GPageItem();
							gpi.Parent = pnlView;
							gpi.Index = _nMaxPageCnt - 1;
							gpi.PageSetup = this._pgSetup.Clone();
							this._pageItems.Add( gpi );
							_nCurrentPage = _nMaxPageCnt - 1;

							MyGraphics.RowItem.currentpage=_nCurrentPage;
							
							// Pages are stacked vertically with the margin between them: Y =
							// margin + (margin + height) × index, so with margin 20 and height
							// 500, page 2 starts at 1060.
							for( int iIndex = 0; iIndex < _nMaxPageCnt; iIndex++ )
							{
								gpi = (GPageItem)this._pageItems[iIndex];
								gpi.Offset = new PointF( _ptMargin.X, _ptMargin.Y + (_ptMargin.Y + gpi.Size.Height) * iIndex );
							}
							ResetViewScrollRang();
							
							// When the new page's selectauto entry is 1, its page length is set to
							// autolen, the setup is cloned onto the page again, and the text is
							// refocused.
							if(MyGraphics.RowItem.selectauto[_nCurrentPage]==1)
							{
								this._pgSetup.PageSize.Length = (float)autolen;
								((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageSetup = this._pgSetup.Clone();
								if( _curGText != null )
									_curGText.ReFocus();
							}
							SetCurrentPage(_nCurrentPage);
							ResetViewScrollRang();
							pnlView.Invalidate();
							SetFocus2View();
							return;
						}
						// When the current page is not the last, Enter only moves to the following
						// page.
						SetCurrentPage(_nCurrentPage+1);
						return;
					}
					// Enter with the caret at paragraph index 1 of multi-row text takes the same
					// page step; its appending code matches the single-row path but skips the
					// autolen step and SetFocus2View.
					if(this._curGText.CurrentIndex.ParagraphIndex==1)
					{
						if(this._nCurrentPage==this._nMaxPageCnt-1)
						{
							_nMaxPageCnt++;
							int		[]selectauto = (int[])MyGraphics.RowItem.selectauto.Clone(); 
							MyGraphics.RowItem.selectauto=null;
							MyGraphics.RowItem.selectauto=new int[_nMaxPageCnt];
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.RowItem.selectauto[i]=selectauto[i];
							}
							
							MyGraphics.RowItem.selectauto[_nMaxPageCnt-1]=MyGraphics.RowItem.selectauto[_nMaxPageCnt-2];
							int		[]repeatrecord = (int[])MyGraphics.GText.repeat_record.Clone();
							MyGraphics.GText.repeat_record=null;
							MyGraphics.GText.repeat_record=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.repeat_record[i]=repeatrecord[i];
							}
							MyGraphics.GText.repeat_record[_nMaxPageCnt-1] = MyGraphics.GText.repeat_record[_nMaxPageCnt-2];
							int		[]digittyperecord = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
							MyGraphics.GText.DigitTypeRecord=null;
							MyGraphics.GText.DigitTypeRecord=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.DigitTypeRecord[i]=digittyperecord[i];
							}

							MyGraphics.GText.DigitTypeRecord[_nMaxPageCnt-1] = 0;
							System.Collections.ArrayList digitarraylist = new ArrayList();
							digitarraylist.Add(0);
							digitarraylist.Add(0);
							MyGraphics.GText.InsertZeroNum.Add(digitarraylist);

							int		[]nupcountvalue = (int[])MyGraphics.GText.nupcountvalue.Clone();
							MyGraphics.GText.nupcountvalue=null;
							MyGraphics.GText.nupcountvalue=new int[_nMaxPageCnt]; 
							for (int i=0;i<_nMaxPageCnt-1;i++)
							{
								MyGraphics.GText.nupcountvalue[i]=nupcountvalue[i];
							}
							MyGraphics.GText.nupcountvalue[_nMaxPageCnt-1] = nupcountvalue[_nMaxPageCnt-2];

							this.AddRecordFont(_nMaxPageCnt-1);
							this._pgSetup.GetPageSeizeInPoint();
							MyGraphics.GPageItem	gpi = null;
							gpi = new MyGraphics.GPageItem();
							gpi.Parent = pnlView;
							gpi.Index = _nMaxPageCnt - 1;
							gpi.PageSetup = this._pgSetup.Clone();
							this._pageItems.Add( gpi );
							_nCurrentPage = _nMaxPageCnt - 1;

							MyGraphics.RowItem.currentpage=_nCurrentPage;
							
							for( int iIndex = 0; iIndex < _nMaxPageCnt; iIndex++ )
							{
								gpi = (GPageItem)this._pageItems[iIndex];
								gpi.Offset = new PointF( _ptMargin.X, _ptMargin.Y + (_ptMargin.Y + gpi.Size.Height) * iIndex );
							}
							SetCurrentPage(_nCurrentPage);
							ResetViewScrollRang();
							pnlView.Invalidate();
							return;
						}
						SetCurrentPage(_nCurrentPage+1);
						return;
					}
				}
				// All other keys, and Enter in the remaining cases, go to the text with the
				// current Language; the row count is kept to detect a change.
				this._curGText.Language = Language;				
				int	iOldLine = _curGText.RowCount;
				//// 防止越界
				try
				{
					// Exceptions from the text are reported, not rethrown; a box appears only for
					// LAN_CHS and LAN_ENG_GB, and for other languages the error is dropped without
					// notice.
					_curGText.OnChar(nChar,nRepCnt,nFlags,null,null);
				}
				catch (Exception ex)
				{
					_bError = true;
					if ( Language == LanguageDef.LAN_CHS)
					{
						MessageBox.Show(this, ex.Message, "错误",
							MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					else if (Language ==LanguageDef.LAN_ENG_GB)
					{
						MessageBox.Show(this, ex.Message, "Error",
							MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					_bError = false;
				}				
				
				if( iOldLine != _curGText.RowCount )
				{
					// _bInitializing is held true while the toolbar checks change and the text is
					// realigned.
					_bInitializing = true;

					// One row checks tsbToolsText; more rows check tsbToolsDLText instead.
					if( _curGText.RowCount == 1)
					{
						tsbToolsText.Checked = true;
						tsbToolsDLText.Checked = false;
					}
					else
					{
						tsbToolsText.Checked = false;
						tsbToolsDLText.Checked = true;
					}

					GPageItem	curPage=(GPageItem)_pageItems[_nCurrentPage];
					// Centred text is moved to the page centre, with target X =
					// offset + AppendWidth + (page width - text width) / 2. With offset 10,
					// AppendWidth 0, width 200 and text width 60, the target is 80, so a text at
					// 50 moves by 30. X is truncated and Y is rounded.
					if( _curGText.textalign == MyGraphics.TextAlign.Center )
					{
						if( _curGText.isDline == true )
						{ 
							// Each paragraph's offset is its centred X minus its current X,
							// rounded. With offset 10, AppendWidth 0, page width 200 and paragraph
							// width 80 the target is 70, so a paragraph at 50 gets (int)(20.5) =
							// 20.
							_curGText.doublelineOffsetWidth[0]=(int)(curPage.Offset.X + curPage.AppendWidth + (curPage.PageSize.Width-_curGText.paragraphitem[0].Width) / 2 + 0.5f - _curGText.Position.X-(_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
							_curGText.doublelineOffsetWidth[1]=(int)(curPage.Offset.X + curPage.AppendWidth + (curPage.PageSize.Width-_curGText.paragraphitem[1].Width) / 2 + 0.5f - _curGText.Position.X-(_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
						}
						((GBase)_curGText).EndDrag( (int)(curPage.Offset.X + curPage.AppendWidth + (curPage.PageSize.Width-_curGText.Width) / 2 - _curGText.Position.X)
							,(int)( curPage.Offset.Y + (curPage.PageSize.Height-_curGText.Height) / 2 - _curGText.Position.Y + 0.5f ));
					}
					else if( _curGText.textalign == MyGraphics.TextAlign.Left)
					{
						// Left alignment only recentres vertically and clears the double-line
						// offsets. Other alignments are not moved.
						if( _curGText.isDline == true )
						{ 
							_curGText.doublelineOffsetWidth[0]=0;
							_curGText.doublelineOffsetWidth[1]=0;
						}
						((GBase)_curGText).EndDrag( 0, (int)(curPage.Offset.Y + (curPage.PageSize.Height-_curGText.Height) / 2 - _curGText.Position.Y + 0.5f ));
					}
					
					_bInitializing = false;
				}
				
				// Focus returns to the text after every key that reaches this point, including one
				// that raised an error.
				if( _curGText != null )
					_curGText.ReFocus();

			}
		}
		#endregion
	}
}
