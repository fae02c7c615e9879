using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using MyGraphics;
using PageSetup;
using ElnoRa;
using System.Security.Permissions;
using System.Runtime.CompilerServices;

namespace SP_Editor
{
	public class frmMain : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ToolStripButton tsbToolsLine;
        private System.Windows.Forms.ToolStripButton tsbToolsRectangle;
        private System.Windows.Forms.ToolStripButton tsbToolsEllipse;

        private ElnoRa.CustomPanel pnlView;
        private System.Windows.Forms.ToolStripMenuItem popTextCut;
        private System.Windows.Forms.ToolStripMenuItem popTextCopy;
        private System.Windows.Forms.ToolStripMenuItem popTextPaste;
        private System.Windows.Forms.ToolStripButton tsbToolsFreeLine;
        private NumericUpDown nudLength;

        // collection of toolstrip for docking
		private ElnoRa.ToolStripButtonsController _ctrlToolStripButtons;

		// mouse space objects
		private System.Drawing.Point _ptPre;
		private System.Drawing.Point _ptOrg;
		private bool _bMouseDown;
		private bool _bMouseMove;

        private Ruler _ruler;

        // document variables
        public PageSetupInfo _pgSetup;
        private MyGraphics.GText _curGText;
        private MyGraphics.GBase _curHitItem;
		
		// current page graphics objects and properties
		private ArrayList _gItems;
		private ArrayList _selectedItems;	//selected item list
		private ArrayList _pageItems;
	
		private int _nCurrentPage;
		private Keys _keyPressed;
		private CurrentJobs _job;

        private int _nHitTest;
        private int _nHitItemIndex;
        private float _fZoom;
        private List<PointF> _lsPointTmp;           // for Polygon item

        private int _nMaxPageCnt;
        #region Event Handlers
        private void pnlView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool bCopy = popTextCopy.Enabled;
            bool bCut = popTextCut.Enabled;
            bool bPaste = popTextPaste.Enabled;

            // for scrolling position
            MouseEventArgs mea = new MouseEventArgs(e.Button, e.Clicks,
                e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta);

            // Zoom is divided out after the scroll offset is removed, so mea is in unzoomed
            // document units, and the + 0.5f rounds to the nearest unit. For example, 301 at zoom
            // 2.0 gives 151. The unzoomed e.X and e.Y are kept in ptClient for the page hit test.
            if (_fZoom != 1.0f)
            {
                mea = new MouseEventArgs(e.Button, e.Clicks,
                     (int)(mea.X / _fZoom + 0.5f), (int)(mea.Y / _fZoom + 0.5f), e.Delta);
            }

            // if sign or barbola is on editing mode...
            if (_curGText != null)
            {
                // While text is being edited, all mouse-up handling goes to the text item and the
                // job and drag flags are not reset.
                _curGText.OnMouseUp(sender, mea);
            }
            else
            {
                // normal jobs
                if (e.Button == System.Windows.Forms.MouseButtons.Left && _bMouseDown)
                {
                    // ptClient keeps the raw client coordinates; PtToView converts them when the
                    // drop page is looked up.
                    Point ptClient = new Point(e.X, e.Y);
                    int nx = 0;
                    int ny = 0;
                    Region rgn = new Region(Rectangle.Empty);
                    switch (_job)
                    {
                        case CurrentJobs.None:
                            if (_curGText != null)
                            {
                                _curGText.OnMouseUp(sender, mea);
                            }
                            else
                            {
                                //do nothing;
                            }

                            break;
                        case CurrentJobs.Select:
                            if (_bMouseMove)
                            {
                                // refresh client area, reselect items
                                Graphics g = pnlView.CreateGraphics();
                                GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);

                                RectangleF rt = RectToView(WndAPI.RectAny(_ptPre, _ptOrg));

                                foreach (GBase item in _gItems)
                                {
                                    // cannot select again
                                    if (item.IsSelected || item.ObjectID == ObjectIDs.GPAGEITEM) continue;

                                    Region rgnItem = item.GetRgn();

                                    rgnItem.Intersect(rt);
                                    // IsEmpty needs a Graphics to evaluate the region. Any overlap
                                    // with the drag box is enough to select an item; it does not
                                    // need to be fully enclosed.
                                    if (!rgnItem.IsEmpty(g))
                                    {
                                        // The region is unioned before and after selection so the
                                        // invalidated area covers the item both with and without
                                        // its selection handles.
                                        rgn.Union(item.GetRgn());
                                        item.IsSelected = true;
                                        SetSelectedItems(item, Keys.ShiftKey);
                                        rgn.Union(item.GetRgn());
                                    }
                                }

                                pnlView.Invalidate(RegionToClient(rgn));
                            }
                            else { }
                            break;
                        case CurrentJobs.Move:
                            if (_bMouseMove)
                            {
                                nx = _ptOrg.X - _ptPre.X;
                                ny = _ptOrg.Y - _ptPre.Y;

                                // check for page draging
                                int i = 0;
                                // i stays at _nMaxPageCnt when no page contains the drop point.
                                // Both branches below test for that value before indexing.
                                for (i = 0; i < _nMaxPageCnt; i++)
                                {
                                    GPageItem p = (GPageItem)_pageItems[i];
                                    if (p.PtInRgn(PtToView(ptClient)))
                                        break;
                                }

                                // The drop point is tested against page rectangles, not the item's
                                // new position. A drop on the current page ends the drag in place;
                                // a drop on another page transfers the item; a drop outside every
                                // page skips both branches but still repaints and recomputes the
                                // page length.
                                if (i < _nMaxPageCnt && i == _nCurrentPage)
                                {
                                    foreach (GBase item in _selectedItems)
                                    {
                                        rgn.Union(item.GetRgn());
                                    }
                                    // The old positions are invalidated before EndDrag moves the
                                    // items, so the spots they leave get repainted.
                                    pnlView.Invalidate(RegionToClient(rgn));
                                    rgn.MakeEmpty();

                                    //z update the current page length
                                    float fpagelen = 0;

                                    bool bText = false;
                                    foreach (GBase item in _selectedItems)
                                    {
                                        item.EndDrag(nx, ny);
                                        fpagelen = Math.Max(fpagelen, item.GetBound().Right);
                                        rgn.Union(item.GetRgn());
                                        // disable selected mode
                                        item.IsSelected = false;
                                        if (item.ObjectID == ObjectIDs.GTEXT)
                                        {
                                            bText = true;
                                        }

                                    }

                                    if (bText)
                                    {
                                        PointF pf = _pgSetup.GetSubPageLocation(0);
                                        pf.Y += ((GPageItem)_pageItems[_nCurrentPage]).PageRect.Y + 1.0f;
                                        pf.X += ((GPageItem)_pageItems[_nCurrentPage]).PageRect.X + 1.0f;

                                        // Converts the rightmost selected edge into a page length:
                                        // the sub-page origin plus the page rect offset plus 1 is
                                        // subtracted, 3 is added, the result is divided by 4 and
                                        // both margins are added. For example, with fpagelen 403,
                                        // pf.X 3 and margins of 5 and 5, this gives (403 - 3 + 3)
                                        // / 4 + 10 = 110.75. The NumericUpDown throws if the value
                                        // falls outside its Minimum or Maximum.
                                        nudLength.Value = (decimal)((fpagelen - pf.X + 3.0f) / 4.0f + _pgSetup.PageMargin.fLeft + _pgSetup.PageMargin.fRight);
                                    }
                                }
                                else  if (i < _nMaxPageCnt && i != _nCurrentPage) 
                                {
                                    // Only a single-item selection is transferred to another page.
                                    // With several items selected, only the current page switches
                                    // and the items stay where they were.
                                    if (_selectedItems.Count == 1)
                                    {
                                        GPageItem p = (GPageItem)_pageItems[i];
                                        ArrayList gItems = p.GraphicsItems;

                                        // A copy goes to the target page and the original is
                                        // removed from _gItems. The copy is made before the
                                        // ObjectID branches so the original's geometry is
                                        // untouched while it is being removed.
                                        GBase item = ((GBase)_selectedItems[0]).Copy();

                                        if (item.ObjectID == ObjectIDs.GIMAGE)
                                        {
                                            GImage gb = (GImage)item;
                                            SizeF sz = new SizeF(gb.Size.Width, gb.Size.Height);
                                        
                                            gb.Size = sz;
                                            gb.Location = p.PageValidRect.Location;

                                            gb.IsSelected = false;
                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GSIGNS)
                                        {
                                            GSigns gb = (GSigns)item;
                                            SizeF sz = new SizeF(gb.Size.Width, gb.Size.Height);

                                            gb.Size = sz;
                                            gb.Location = p.PageValidRect.Location;

                                            gb.IsSelected = false;
                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }

                                        if (item.ObjectID == ObjectIDs.GPAGEITEM)
                                        {
                                            ((GText)item).Parent = (Panel)pnlView;
                                        }
                                        else if (item.ObjectID == ObjectIDs.GPAGEFRAME)
                                        {
                                            PageFrame gb = (PageFrame)item;
                                            PointF pt = new PointF(gb.Position.X, p.PageValidRect.Location.Y);

                                            gb.Position = pt;

                                            gb.IsSelected = false;
                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GBARBOLAS)
                                        {
                                            GBarbolas gb = (GBarbolas)item;

                                            gb.Location = p.PageValidRect.Location;

                                            gb.IsSelected = false;
                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GELLIPSE)
                                        {
                                            GEllipse gb = (GEllipse)item;

                                            gb.Position = p.PageValidRect.Location;
                                            gb.IsSelected = false;

                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GFREELINE)
                                        {
                                            GFreeLine gb = (GFreeLine)item;

                                            gb.Location = p.PageValidRect.Location;
                                            gb.IsSelected = false;

                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GRECTANGLE)
                                        {
                                            GRectangle gb = (GRectangle)item;

                                            gb.Position = p.PageValidRect.Location;
                                            gb.IsSelected = false;

                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.LINE)
                                        {
                                            Line gb = (Line)item;

                                            gb.FirstPoint = new Point(gb.FirstPoint.X,
                                                (int)(p.PageValidRect.Location.Y + (gb.FirstPoint.Y - ((GPageItem)_pageItems[i]).PageValidRect.Location.Y)));

                                            gb.SecondPoint = new Point(gb.SecondPoint.X,
                                                (int)(p.PageValidRect.Location.Y + (gb.SecondPoint.Y - ((GPageItem)_pageItems[i]).PageValidRect.Location.Y)));

                                            gb.IsSelected = false;
                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        else if (item.ObjectID == ObjectIDs.GPOLYGON)
                                        {
                                            GPolygon gb = (GPolygon)item;

                                            gb.Location = p.PageValidRect.Location;
                                            gb.IsSelected = false;

                                            gb.Zoom(_fZoom);
                                            pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                                        }
                                        
                                        // This runs for every ObjectID, including types that no
                                        // branch above repositions, so those copies keep their old
                                        // coordinates on the new page.
                                        gItems.Add(item);

                                        // The item is removed by reference from the current page
                                        // list. _selectedItems is not cleared here, so
                                        // SetCurrentPage is expected to reset the selection state
                                        // for the new page.
                                        _gItems.Remove(_selectedItems[0]);
                                        _gItems.TrimToSize();
                                    }

                                    // border moving
                                    SetCurrentPage(i);
                                }

                                pnlView.Invalidate();
                                RefreshPreview(_nCurrentPage);
                                UpdataPageLen();
                                tsbToolsSelectEven();

                            }
                            else { }
                            break;
                        case CurrentJobs.Size:
                            if (_bMouseMove)
                            {
                                nx = _ptOrg.X - _ptPre.X;
                                ny = _ptOrg.Y - _ptPre.Y;

                                Region rgnSizing = new Region(Rectangle.Empty);

                                foreach (GBase item in _selectedItems)
                                {
                                    rgn.Union(item.GetRgn());
                                }
                                pnlView.Invalidate(RegionToClient(rgn));
                                rgn.MakeEmpty();

                                Size sz = Size.Empty;
                                // The reference bound is the item under the handle, not each
                                // selected item. All items scale by the ratio of the drag to that
                                // item's width and height, so a zero width or height produces an
                                // infinite or NaN ratio.
                                Rectangle rect = ((GBase)_gItems[_nHitItemIndex]).GetBound();

                                foreach (GBase item in _selectedItems)
                                {
                                    if (IsKeyDown(Keys.ShiftKey))
                                    {
                                        // Hit codes 1 to 4 are taken here as the handles for which
                                        // Shift keeps the aspect ratio. Other handle codes resize
                                        // freely even with Shift held.
                                        if (_nHitTest >= 1 && _nHitTest <= 4)
                                        {
                                            sz = MakeSameScaleCXCY(_ptOrg, _ptPre, nx * 1.0f / rect.Width, 
                                                ny * 1.0f/ rect.Height, item.GetBound().Size, _nHitTest);
                                            item.EndSize((int)sz.Width, (int)sz.Height, _nHitTest, _keyPressed);
                                        }
                                        else
                                        {
                                            item.EndSize(nx, ny, _nHitTest, _keyPressed);
                                        }   
                                    }
                                    else
                                    {
                                        item.EndSize(nx, ny, _nHitTest, _keyPressed);
                                    }
                                    rgn.Union(item.GetRgn());
                                }

                                pnlView.Invalidate();
                                RefreshPreview(_nCurrentPage);
                                UpdataPageLen();
                            }
                            else { }
                            break;
                        case CurrentJobs.Rotate:
                            if (_bMouseMove)
                            {
                                float fAngle = 0.0f;
                                if (_curHitItem != null)
                                {
                                    // The angle is computed once from the hit item and then
                                    // applied to every selected item, so all of them rotate by the
                                    // same amount.
                                    fAngle = _curHitItem.GetRotatedAngle(_ptPre,_ptOrg);
                                }

                                foreach (GBase item in _selectedItems)
                                {
                                    rgn.Union(item.GetRgn());
                                    item.EndRotate(fAngle);
                                    rgn.Union(item.GetRgn());
                                }
                                pnlView.Invalidate(RegionToClient(rgn));
                                _curHitItem = null;
                                RefreshPreview(_nCurrentPage);
                            }
                            else { }
                            break;
                        case CurrentJobs.Text:
                            break;
                        case CurrentJobs.DrawLine:
                            if (_bMouseMove)
                            {
                                // Drags of 10 units or less are treated as clicks. No shape is
                                // created; only the rubber-band preview is erased.
                                if (WndAPI.GetDistance(_ptPre, _ptOrg) > 10)
                                {
                                    DropSelection();
                                    // DropSelection has already run, so _curGText is null here:
                                    // the enclosing else branch is taken only when _curGText is
                                    // null.
                                    if (_curGText != null)
                                    {
                                        rgn = RegionToClient(_curGText.GetRgn());
                                        _curGText.IsSelected = false;
                                        rgn.Union(RegionToClient(_curGText.GetRgn()));
                                        pnlView.Invalidate(rgn);
                                    }

                                    Line line = new Line();
                                    line.FirstPoint = PtToView(_ptPre);
                                    line.SecondPoint = PtToView(_ptOrg);
                                    line.Zoom(_fZoom);
                                    rgn = RegionToClient(line.GetRgn());
                                    pnlView.Invalidate(rgn);
                                    _gItems.Add(line);
                                    SetSelectedItems(line, Keys.None);
                                    rgn.Dispose();
                                }
                                else
                                {
                                    rgn = Line.GetPreviewRgn(_ptPre, _ptOrg, 1.0f);
                                    pnlView.Invalidate(RegionToClient(rgn));
                                    rgn.Dispose();
                                }
                                RefreshPreview(_nCurrentPage);
                                UpdataPageLen();
                            }
                            else { }
                            _ctrlToolStripButtons.SetChecked(tsbToolsLine, false);
                            break;
                        case CurrentJobs.Rectangle:
                            if (_bMouseMove)
                            {
                                if (WndAPI.GetDistance(_ptPre, _ptOrg) > 10)
                                {
                                    DropSelection();
                                    if (_curGText != null)
                                    {
                                        rgn = RegionToClient(_curGText.GetRgn());
                                        _curGText.IsSelected = false;
                                        rgn.Union(RegionToClient(_curGText.GetRgn()));
                                        pnlView.Invalidate(rgn);
                                    }

                                    RectangleF tmpRect = WndAPI.RectAny(PtToView(_ptPre),PtToView(_ptOrg));
                                    GRectangle rectangle = new GRectangle();
                                    rectangle.Position = tmpRect.Location;
                                    rectangle.Size = tmpRect.Size;
                                    rectangle.Zoom(_fZoom);
                                    rgn = RegionToClient(rectangle.GetRgn());
                                    pnlView.Invalidate(rgn);
                                    _gItems.Add(rectangle);
                                    SetSelectedItems(rectangle, Keys.None);
                                    rgn.Dispose();
                                }
                                else
                                {
                                    rgn = Line.GetPreviewRgn(_ptPre, _ptOrg, 1.0f);
                                    pnlView.Invalidate(RegionToClient(rgn));
                                    rgn.Dispose();
                                }
                                RefreshPreview(_nCurrentPage);
                                UpdataPageLen();
                            }
                            _ctrlToolStripButtons.SetChecked(tsbToolsRectangle, false);

                            break;
                        case CurrentJobs.Ellipse:
                            if (_bMouseMove)
                            {
                                if (WndAPI.GetDistance(_ptPre, _ptOrg) > 10)
                                {
                                    DropSelection();
                                    if (_curGText != null)
                                    {
                                        rgn = RegionToClient(_curGText.GetRgn());
                                        _curGText.IsSelected = false;
                                        rgn.Union(RegionToClient(_curGText.GetRgn()));
                                        pnlView.Invalidate(rgn);
                                    }

                                    RectangleF tmpRect = WndAPI.RectAny(PtToView(_ptPre), PtToView(_ptOrg));
                                    GEllipse ellipse = new GEllipse();
                                    ellipse.Position = tmpRect.Location;
                                    ellipse.Size = tmpRect.Size;
                                    ellipse.Zoom(_fZoom);
                                    rgn = RegionToClient(ellipse.GetRgn());
                                    pnlView.Invalidate(rgn);
                                    _gItems.Add(ellipse);
                                    SetSelectedItems(ellipse, Keys.None);
                                    rgn.Dispose();
                                }
                                else
                                {
                                    rgn = Line.GetPreviewRgn(_ptPre, _ptOrg, 1.0f);
                                    pnlView.Invalidate(RegionToClient(rgn));
                                    rgn.Dispose();
                                }
                                RefreshPreview(_nCurrentPage);
                                UpdataPageLen();
                            }
                            _ctrlToolStripButtons.SetChecked(tsbToolsEllipse, false);

                            break;
                        case CurrentJobs.FreeLine:
                            if (_bMouseMove)
                            {
                                DropSelection();

                                // Points are gathered in client coordinates while dragging and are
                                // converted to view space here, just before the path is built.
                                // Truncate drops the fractions first.
                                for (int i = 0; i < _lsPointTmp.Count; i++)
                                {
                                    _lsPointTmp[i] = PtToView(Point.Truncate(_lsPointTmp[i]));
                                }

                                GraphicsPath path = new GraphicsPath();
                                path.AddLines(_lsPointTmp.ToArray());
                                GFreeLine freeline = new GFreeLine(path);

                                freeline.Zoom(_fZoom);
                                rgn = RegionToClient(freeline.GetRgn());
                                pnlView.Invalidate(rgn);
                                rgn.Dispose();

                                _gItems.Add(freeline);
                                SetSelectedItems(freeline, Keys.None);

                                RefreshPreview(_nCurrentPage);
                                // The point buffer is cleared only after a freeline is created.
                                // When the mouse did not move, the points stay in the buffer for
                                // the next stroke.
                                _lsPointTmp.Clear();
                                UpdataPageLen();
                            }
                            else { }
                            _ctrlToolStripButtons.SetChecked(tsbToolsFreeLine, false);

                            break;
                        case CurrentJobs.Polygon:
                            // Polygon returns before the reset below, so _job, _bMouseDown and
                            // Cursor.Clip stay as they are and the polygon can gather further
                            // clicks.
                            return;
                    }
                }

                // Every other job resets the drag state and then releases the cursor clip set when
                // the mouse went down.
                _job = CurrentJobs.None;
                _bMouseMove = false;
                _bMouseDown = false;

                // release confined region
                Cursor.Clip = Rectangle.Empty;
            }
        }

        #region mouse leave event
        private void pnlView_MouseLeave(object sender, EventArgs e)
        {
            // (-1, -1) is used as the value for no guide line when the pointer leaves the panel.
            _ruler.OrientationLine = new Point(-1, -1);
        }
        #endregion
        #endregion


	}
}
