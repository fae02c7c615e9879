/*
 * Edit-menu handlers for the main form. They enable menu items when the Edit menu opens, run undo
 * and redo on the text object being edited, and cut or copy either that text or the selected
 * graphic items. They also duplicate the selection onto other pages. The shared state is _curGText
 * (the active text object), _selectedItems, _pageItems with the _nCurrentPage index, and _fZoom.
 * _bWorkComplete acts as a busy flag: undo, redo and both copy-to handlers return at once while it
 * is false. Graphic cut and copy put deep copies from Copy() on the clipboard, and copy-to keeps
 * each item's vertical offset inside its page.
 */
using System;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace SP_Editor
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Delete needs at least one selected item. Copy To needs no text object in edit mode, a
		/// non-empty selection and at least two pages, because there must be another page to copy
		/// onto.
		/// </summary>
		private void mnuEdit_DropDownOpened(object sender, System.EventArgs e)
		{
			if (_selectedItems.Count > 0)
            {
                mniEditDelete.Enabled = true;
            }
			else
            {
                mniEditDelete.Enabled = false;
            }

			if (_curGText == null && _selectedItems.Count > 0 && _pageItems.Count > 1)
			{
				mniEditCopyTo.Enabled = true;
                // The last page has no later page to copy onto, so Copy To Back is disabled there.
                // For example, with 3 pages and current index 2, 2 == 3 - 1. When Copy To itself
                // is disabled, Copy To Back keeps its earlier state.
                if (_nCurrentPage == (_pageItems.Count -1))
                {
                    mniEditCopyToBack.Enabled = false;
                }
                else
                {
                    mniEditCopyToBack.Enabled = true;
                }
			}
			else
            {
                mniEditCopyTo.Enabled = false;
            }

		}

		/// <summary>
		/// Undo only affects the text object in edit mode. With no active text, the handler sets
		/// the busy flag and clears it again without doing anything.
		/// </summary>
		private void mniEditUndo_Click(object sender, System.EventArgs e)
		{
			// A false flag means another guarded operation has not finished, so the request is
			// dropped rather than queued.
			if (!_bWorkComplete)
            {
                return;
            }

			_bWorkComplete = false;

			if (_curGText != null)
			{
				_curGText.Undo();
				// After the text changes, the current page is refreshed with RefreshPreview so the
				// display matches the text.
				RefreshPreview(_nCurrentPage);
			}

			_bWorkComplete = true;
		}

		/// <summary>
		/// Redo mirrors Undo: same busy-flag guard, and it only acts when a text object is being
		/// edited.
		/// </summary>
		private void mniEditRedo_Click(object sender, System.EventArgs e)
		{
			if (!_bWorkComplete)
            {
                return;
            }

			_bWorkComplete = false;

			if (_curGText != null)
			{
				_curGText.Redo();
				RefreshPreview(_nCurrentPage);
			}

			_bWorkComplete = true;
		}

		/// <summary>
		/// Cut has two paths. With a text object in edit mode, the control character 24 is passed
		/// to OnChar and the text object does the cut. Otherwise the selected graphic items are
		/// deep-copied to the clipboard and then deleted from the page.
		/// </summary>
		private void mniEditCut_Click(object sender, System.EventArgs e)
		{
			if (_curGText != null)
			{
				try
				{
                     _curGText.OnChar(24, 1u, 0u, null, null);	// Ctrl+X cut the text
				}
				catch(Exception exc)
				{
					// On failure the message is shown and the handler returns early. Toolbar
					// state, page layout and Recordcopycutpage then stay unchanged.
					MessageBox.Show(exc.Message);
					return;
				}

				// After a text cut, nothing is left to cut or copy until a new selection is made,
				// so those commands are disabled and Paste is enabled.
				tsbComCopy.Enabled = false;
				tsbComCut.Enabled = false;
				mniEditCut.Enabled = false;
				mniEditCopy.Enabled = false;

				tsbComPaste.Enabled = true;
				mniEditPaste.Enabled = true;

				AutoPage(_nCurrentPage);	// auto-adjust the page length

				RefreshPreview(_nCurrentPage);
			}
			else if (_selectedItems.Count != 0)
			{
				// Copies are taken before DeleteSelectedItems runs. The clipboard then holds
				// separate objects rather than the items being removed from the page.
				ArrayList cuttedItems = new ArrayList();

				foreach (MyGraphics.GBase item in _selectedItems)
                {
                    cuttedItems.Add(item.Copy());
                }

                // The ArrayList is put on the clipboard as an object. Without the copy flag,
                // WinForms does not keep this data after the application exits.
                Clipboard.SetDataObject(cuttedItems);
				
				DeleteSelectedItems();
				// These two assignments are overwritten right away. The final Paste state comes
				// from CanPaste below.
				mniEditPaste.Enabled = true;
				tsbComPaste.Enabled = true;

				mniEditPaste.Enabled = CanPaste();
				tsbComPaste.Enabled = mniEditPaste.Enabled;
			}
			// The source page index is recorded even when neither branch ran, for example when
			// nothing is selected and no text is active.
			Recordcopycutpage = _nCurrentPage;
			// The whole panel is invalidated so that deleted graphics or cut text disappear from
			// the view.
			pnlView.Invalidate();
		}

		/// <summary>
		/// Copy follows the same two paths as Cut but leaves the source untouched. Here the control
		/// character 3 is passed to the text object, and graphic items are deep-copied to the
		/// clipboard.
		/// </summary>
		private void mniEditCopy_Click(object sender, System.EventArgs e)
		{
			if (_curGText != null)
			{
				try
				{
					_curGText.OnChar(3, 1u, 0u, null, null);		// Ctrl+C copy the text
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message);
					return;
				}

				tsbComPaste.Enabled = true;
				mniEditPaste.Enabled = true;
			}
			else if (_selectedItems.Count != 0)
			{
				// Each item is copied with Copy(). Later edits to the on-page items therefore do
				// not change what is on the clipboard.
				ArrayList copiedItems = new ArrayList();

				foreach (MyGraphics.GBase item in _selectedItems)
                {
                    copiedItems.Add(item.Copy());
                }

				Clipboard.SetDataObject(copiedItems);
				mniEditPaste.Enabled = true;
				tsbComPaste.Enabled = true;
			}
			// As in Cut, the page is recorded whether or not anything was copied.
			Recordcopycutpage = _nCurrentPage;

		}

		/// <summary>
		/// Duplicates every selected item onto every page except the current one. Each copy keeps
		/// its horizontal position and its vertical offset from the top of its page's valid area.
		/// Each target page gets its own fresh copies, so pages never share item instances.
		/// </summary>
		private void mniEditCopyToOther_Click(object sender, System.EventArgs e)
		{
			// An empty selection or an operation still in progress makes this a no-op. The busy
			// flag stays false until all pages are done.
			if (_selectedItems.Count == 0 ||  !_bWorkComplete)
            {
                return;
            }

			_bWorkComplete = false;

			ArrayList desItems = null;

			for (int nCount = 0; nCount < _pageItems.Count; ++nCount)
			{
				if (nCount == _nCurrentPage)
                {
                    continue;
                }

				// New items are added straight into the target page's GraphicsItems list, so they
				// belong to that page from now on.
				desItems = ((MyGraphics.GPageItem)_pageItems[nCount]).GraphicsItems;

				foreach (object graphicsItem in _selectedItems)
				{
					// Copy() is called per target page, so three other pages get three independent
					// copies of each item.
					MyGraphics.GBase newItem = ((MyGraphics.GBase)graphicsItem).Copy();

					if (newItem.ObjectID == MyGraphics.ObjectIDs.Text)
					{
						((MyGraphics.GText)newItem).Parent = pnlView;
						// Text is moved with EndDrag by the difference between the two page tops
						// instead of being given an absolute position. Parent is set to the panel
						// before the move. For example, a current page top of 100 and a target top
						// of 1200 gives a shift of 1100, and the result is cast to int.
						newItem.EndDrag(0, (int)(((MyGraphics.GPageItem)_pageItems[nCount]).PageValidRect.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
                    }
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.PageFrame)
					{
						MyGraphics.PageFrame itemFrame = (MyGraphics.PageFrame)newItem;
						MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

						// New Y is target page top + (item Y − current page top). For example,
						// 1200 + (150 − 100) = 1250, with X unchanged. Every positioned type below
						// uses the same formula.
						PointF newLocation = new PointF(itemFrame.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemFrame.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemFrame.Position = newLocation;
						itemFrame.IsSelected = false;

						// Zoom applies the current _fZoom to the copy. The region returned by
						// GetRgn is then converted by RegionToClient and repainted.
						itemFrame.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemFrame.GetRgn()));
					}
                    else if (newItem.ObjectID == MyGraphics.ObjectIDs.Barbolas)//增加条形码复制到页面
                    {
                        // Barcode copies are moved through Location rather than Position, using
                        // the same page-offset formula.
                        MyGraphics.GBarbolas itemBarbolas = (MyGraphics.GBarbolas)newItem;
                        Size nSize = itemBarbolas.Size;//临时设定的大小

                        MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

                        PointF newLocation = new PointF(itemBarbolas.Location.X,
                            tmpPageItem.PageValidRect.Location.Y +
                            (itemBarbolas.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

                        itemBarbolas.Location = newLocation;
                        itemBarbolas.IsSelected = false;

                        itemBarbolas.Zoom(_fZoom);
                        pnlView.Invalidate(RegionToClient(itemBarbolas.GetRgn()));
                    }
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GImage)
					{
						// Images use the same Location-based shift as barcodes.
						MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

						MyGraphics.GImage itemImage = (MyGraphics.GImage)newItem;

						PointF newLocation = new PointF(itemImage.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemImage.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemImage.Location = newLocation;
						itemImage.IsSelected = false;

						itemImage.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemImage.GetRgn()));
					}
                    else if (newItem.ObjectID == MyGraphics.ObjectIDs.GSingnimages)
                    {
                        // Sign images follow the Location-based pattern, as do images and
                        // barcodes.
                        MyGraphics.GSigns itemsigns = (MyGraphics.GSigns)newItem;
                        MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);
                        PointF newLocation = new PointF(itemsigns.Location.X,
                            tmpPageItem.PageValidRect.Location.Y +
                            (itemsigns.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

                        itemsigns.Location = newLocation;
                        itemsigns.IsSelected = false;

                        itemsigns.Zoom(_fZoom);
                        pnlView.Invalidate(RegionToClient(itemsigns.GetRgn()));
                    }
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GEllipse)
					{
						// Ellipses are positioned through Position, like page frames and
						// rectangles.
						MyGraphics.GEllipse itemEllipse = (MyGraphics.GEllipse)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemEllipse.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemEllipse.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemEllipse.Position = newLocation;
						itemEllipse.IsSelected = false;

						itemEllipse.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemEllipse.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GFreeLine)
					{
						// Free lines are moved through Location.
						MyGraphics.GFreeLine itemFLine = (MyGraphics.GFreeLine)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemFLine.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemFLine.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemFLine.Location = newLocation;
						itemFLine.IsSelected = false;

						itemFLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemFLine.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GRectangle)
					{
						// Rectangles use Position with the same offset formula.
						MyGraphics.GRectangle itemRect = (MyGraphics.GRectangle)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemRect.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemRect.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemRect.Position = newLocation;
						itemRect.IsSelected = false;

						itemRect.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemRect.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.Line)
					{
						// A line has no single anchor, so both endpoints are shifted by the same
						// page offset. Each endpoint is truncated to int because Point holds
						// integers.
						MyGraphics.Line itemLine = (MyGraphics.Line)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						itemLine.FirstPoint = new Point(
							itemLine.FirstPoint.X,
							(int)(tmpPageItem.PageValidRect.Location.Y +
							(itemLine.FirstPoint.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));

						itemLine.SecondPoint = new Point(
							itemLine.SecondPoint.X,
							(int)(tmpPageItem.PageValidRect.Location.Y +
							(itemLine.SecondPoint.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));

						itemLine.IsSelected = false;

						itemLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemLine.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.Polygon)
					{
						// Polygons are moved through Location.
						MyGraphics.GPolygon itemPolygon = (MyGraphics.GPolygon)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemPolygon.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemPolygon.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemPolygon.Location = newLocation;
						itemPolygon.IsSelected = false;

						itemPolygon.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemPolygon.GetRgn()));
					}

					// Clearing IsSelected here also covers text and any ObjectID not matched
					// above. Such unmatched items are added at their original coordinates without
					// being shifted.
					newItem.IsSelected = false;
					desItems.Add(newItem);
				}

				// Each target page's preview is refreshed once, after all of its new items have
				// been added.
				RefreshPreview(nCount);
			}
			// A final full repaint covers items, such as text, that were not individually
			// invalidated above.
			pnlView.Invalidate();

			_bWorkComplete = true;
		}

		/// <summary>
		/// Same as Copy To Other, but the copies go only to the pages after the current one. On the
		/// last page the loop runs zero times and only the busy flag is toggled.
		/// </summary>
		private void mniEditCopyToBack_Click(object sender, System.EventArgs e)
		{
			if (_selectedItems.Count == 0 ||  !_bWorkComplete)
            {
                return;
            }

			_bWorkComplete = false;

			ArrayList desItems = null;

			// Starting at _nCurrentPage + 1 means earlier pages are never touched. For example,
			// with current index 1 of 4 pages, copies go to pages 2 and 3.
			for (int nCount = _nCurrentPage + 1; nCount < _pageItems.Count; ++nCount)
			{
				if (nCount == _nCurrentPage)
                {
                    continue;
                }

				desItems = ((MyGraphics.GPageItem)_pageItems[nCount]).GraphicsItems;

				foreach (object graphicsItem in _selectedItems)
				{
					// A new deep copy is made for each target page, as in Copy To Other.
					MyGraphics.GBase newItem = ((MyGraphics.GBase)graphicsItem).Copy();

					if (newItem.ObjectID == MyGraphics.ObjectIDs.Text)
					{
						((MyGraphics.GText)newItem).Parent = pnlView;
						// Text is shifted by the page-top difference, which is positive here
						// because every target page comes after the current one.
						newItem.EndDrag(0, (int)(((MyGraphics.GPageItem)_pageItems[nCount]).PageValidRect.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.PageFrame)
					{
						MyGraphics.PageFrame itemFrame = (MyGraphics.PageFrame)newItem;
						MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

						// New Y = target page top + (item Y − current page top). X is kept.
						PointF newLocation = new PointF(itemFrame.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemFrame.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemFrame.Position = newLocation;
						itemFrame.IsSelected = false;

						itemFrame.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemFrame.GetRgn()));
					}
                    else if (newItem.ObjectID == MyGraphics.ObjectIDs.Barbolas)//增加条形码复制到页面
                    {
                        // Barcodes are repositioned through Location, like images, sign images,
                        // free lines and polygons.
                        MyGraphics.GBarbolas itemBarbolas = (MyGraphics.GBarbolas)newItem;
                        Size nSize = itemBarbolas.Size;//临时设定的大小

                        MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

                        PointF newLocation = new PointF(itemBarbolas.Location.X,
                            tmpPageItem.PageValidRect.Location.Y +
                            (itemBarbolas.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

                        itemBarbolas.Location = newLocation;
                        itemBarbolas.IsSelected = false;

                        // The zoom is applied before the region is read, so the repaint area
                        // matches the scaled item.
                        itemBarbolas.Zoom(_fZoom);
                        pnlView.Invalidate(RegionToClient(itemBarbolas.GetRgn()));
                    }
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GImage)
					{
						MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);

						MyGraphics.GImage itemImage = (MyGraphics.GImage)newItem;

						PointF newLocation = new PointF(itemImage.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemImage.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemImage.Location = newLocation;
						itemImage.IsSelected = false;

						itemImage.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemImage.GetRgn()));
					}
                    else if (newItem.ObjectID == MyGraphics.ObjectIDs.GSingnimages)
                    {
                        MyGraphics.GSigns itemsigns = (MyGraphics.GSigns)newItem;
                        MyGraphics.GPageItem tmpPageItem = ((MyGraphics.GPageItem)_pageItems[nCount]);
                        PointF newLocation = new PointF(itemsigns.Location.X,
                            tmpPageItem.PageValidRect.Location.Y +
                            (itemsigns.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

                        itemsigns.Location = newLocation;
                        itemsigns.IsSelected = false;

                        itemsigns.Zoom(_fZoom);
                        pnlView.Invalidate(RegionToClient(itemsigns.GetRgn()));
                    }
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GEllipse)
					{
						// Ellipses, frames and rectangles are moved through Position instead of
						// Location.
						MyGraphics.GEllipse itemEllipse = (MyGraphics.GEllipse)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemEllipse.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemEllipse.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemEllipse.Position = newLocation;
						itemEllipse.IsSelected = false;

						itemEllipse.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemEllipse.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GFreeLine)
					{
						MyGraphics.GFreeLine itemFLine = (MyGraphics.GFreeLine)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemFLine.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemFLine.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemFLine.Location = newLocation;
						itemFLine.IsSelected = false;

						itemFLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemFLine.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.GRectangle)
					{
						MyGraphics.GRectangle itemRect = (MyGraphics.GRectangle)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemRect.Position.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemRect.Position.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemRect.Position = newLocation;
						itemRect.IsSelected = false;

						itemRect.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemRect.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.Line)
					{
						MyGraphics.Line itemLine = (MyGraphics.Line)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						// Both line endpoints are shifted by the same amount, and the results are
						// truncated to int.
						itemLine.FirstPoint = new Point(
							itemLine.FirstPoint.X,
							(int)(tmpPageItem.PageValidRect.Location.Y +
							(itemLine.FirstPoint.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));

						itemLine.SecondPoint = new Point(
							itemLine.SecondPoint.X,
							(int)(tmpPageItem.PageValidRect.Location.Y +
							(itemLine.SecondPoint.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y)));

						itemLine.IsSelected = false;

						itemLine.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemLine.GetRgn()));
					}
					else if (newItem.ObjectID == MyGraphics.ObjectIDs.Polygon)
					{
						MyGraphics.GPolygon itemPolygon = (MyGraphics.GPolygon)newItem;
						MyGraphics.GPageItem tmpPageItem = (MyGraphics.GPageItem)_pageItems[nCount];

						PointF newLocation = new PointF(itemPolygon.Location.X,
							tmpPageItem.PageValidRect.Location.Y +
							(itemPolygon.Location.Y - ((MyGraphics.GPageItem)_pageItems[_nCurrentPage]).PageValidRect.Location.Y));

						itemPolygon.Location = newLocation;
						itemPolygon.IsSelected = false;

						itemPolygon.Zoom(_fZoom);
						pnlView.Invalidate(RegionToClient(itemPolygon.GetRgn()));
					}

					// Text copies and unmatched types are deselected here as well before being
					// added to the target page.
					newItem.IsSelected = false;
					desItems.Add(newItem);
				}

				// Unlike Copy To Other, no full panel invalidate follows the loop. Only item
				// regions and page previews are refreshed.
				RefreshPreview(nCount);
			}

			_bWorkComplete = true;
		}
	}
}
