/*
 * Handles double-clicks and mouse presses on the editor's view panel. Both handlers turn the mouse
 * position into a page point and a scroll- and zoom-adjusted MouseEventArgs, then act on the
 * current job. The double-click handler finishes a polygon, enters text editing, or opens the
 * property dialog that matches the object type of the selected item. The mouse-down handler
 * forwards clicks to the text under edit, picks the job (select, move, size, rotate) from a hit
 * test, collects polygon points, and chooses a context menu on a right click. They share _job,
 * _lsPointTmp, _ptPre, _curGText, _selectedItems and _gItems: mouse-down stores _ptPre, which the
 * double-click hit tests read, and a right click while drawing a polygon calls the double-click
 * handler directly to close the shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Data;

using PageSetup;
using PrintSetup;
using MyGraphics;
using FileTypeRegist;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region double-click 事件 pnlView_MouseDoubleClick
        /// <summary>
        /// Handles a double-click in three ways: finishing a polygon, making the page under the
        /// pointer current in Select mode, or acting on the item at _ptPre (the point saved by the
        /// preceding mouse-down) by editing text or showing a setup dialog.
        /// </summary>
        private void pnlView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            // A double-click ends polygon drawing. In WinForms each press of a double-click first
            // raises MouseDown, and in Polygon mode every press appends a point, so the list ends
            // with the closing point twice.
            if (this.CurrentJob == CurrentJobs.Polygon)
            {
                // The job and mouse flags are reset before the point list is examined, so later
                // mouse events are not treated as part of the drawing whatever branch follows.
                _job = CurrentJobs.None;
                _bMouseMove = false;
                _bMouseDown = false;

                // Releases the cursor confinement that a left mouse-down set to the panel's screen
                // rectangle.
                Cursor.Clip = Rectangle.Empty;

                // With fewer than two points there is nothing to draw; the list is emptied, its
                // capacity released, and the polygon tool button unchecked.
                if (_lsPointTmp.Count < 2)
                {
                    _lsPointTmp.Clear();
                    _lsPointTmp.TrimExcess();
                    this._ctrlToolStripButtons.SetChecked(this.tsbToolsPolygon, false);
                }
                else
                {
                    // remove last point;
                    _lsPointTmp.RemoveAt(_lsPointTmp.Count - 1);
                    // make a polygon;
                    if (_lsPointTmp.Count >= 3)
                    {
                        // The current selection is dropped before the new polygon becomes the only
                        // selected item.
                        DropSelection();

                        // Each stored point is truncated toward zero and replaced in place by its
                        // PtToView result, the same conversion the hit tests in this file apply to
                        // page points.
                        for (int i = 0; i < _lsPointTmp.Count; i++)
                        {
                            _lsPointTmp[i] = PtToView(Point.Truncate(_lsPointTmp[i]));
                        }
                        // CloseFigure joins the last point back to the first, so the outline is
                        // closed even though the list does not repeat the first point.
                        GraphicsPath path = new GraphicsPath();
                        path.AddLines(_lsPointTmp.ToArray());
                        path.CloseFigure();

                        GPolygon polygon = new GPolygon(path);

                        // The new polygon is zoomed by the current factor, as every item that the
                        // dialog branches below put into _gItems is.
                        polygon.Zoom(_fZoom);

                        // Only the polygon's area is invalidated. The Region is a GDI object, so
                        // it is disposed once the invalidation has been requested.
                        Region rgn = RegionToClient(polygon.GetRgn());
                        this.pnlView.Invalidate(rgn);
                        rgn.Dispose();

                        // The polygon is appended last, which puts it on top in the hit-test loops
                        // that scan _gItems from the end.
                        this._gItems.Add(polygon);
                        SetSelectedItems(polygon, Keys.None);

                        RefreshPreview(this._nCurrentPage);
                    }
                    else if (_lsPointTmp.Count == 2)
                    {
                        // With exactly two points left no item is created; only the area returned
                        // by Line.GetPreviewRgn for those two points is repainted.
                        Region rgn = MyGraphics.Line.GetPreviewRgn(Point.Truncate(_lsPointTmp[0]), 
                            Point.Truncate(_lsPointTmp[1]), 1.0f);
                        this.pnlView.Invalidate(RegionToClient(rgn));
                        rgn.Dispose();
                    }

                    // The point list and the tool button are reset whether or not a polygon was
                    // made, so the next polygon starts from an empty list.
                    _lsPointTmp.Clear();
                    _lsPointTmp.TrimExcess();
                    this._ctrlToolStripButtons.SetChecked(this.tsbToolsPolygon, false);

                    this.UpdataPageLen();
                }

            }
            else
            {
                // In Select mode the double-clicked page becomes current. The page point divides
                // the raw client coordinates by the zoom and rounds: e.X = 301 at zoom 2 gives
                // (int)(150.5 + 0.5) = 151.
                if (this.CurrentJob == CurrentJobs.Select)
                {
                    GPageItem page = null;
                    Point pt = new Point((int)(e.X / _fZoom + 0.5f), (int)(e.Y / _fZoom + 0.5f));
                    int i = 0;
                    // Pages are tested in index order and the first one containing the point wins;
                    // i equal to _nMaxPageCnt afterwards means no page was hit.
                    for (i = 0; i < this._nMaxPageCnt; i++)
                    {
                        page = (GPageItem)this._pageItems[i];
                        if (page.PtInRgn(PtToView(pt)))
                        {
                            break;
                        }
                    }
                    if (i < this._nMaxPageCnt)
                    {
                        SetCurrentPage(i);

                        // The handler stops here only when no job is active after the page change;
                        // otherwise the double-click goes on to item handling.
                        if (this._job == CurrentJobs.None)
                        {

                            return;
                        }
                    }
                }

                // AutoScrollPosition is zero or negative while scrolled, so subtracting it adds
                // the scroll offset. For example, scrolled down 100 pixels, e.Y = 50 becomes 150.
                MouseEventArgs mea = new MouseEventArgs(e.Button, e.Clicks, 
                    e.X - this.pnlView.AutoScrollPosition.X, e.Y - this.pnlView.AutoScrollPosition.Y, e.Delta);

                // At a zoom other than 1 the scrolled point is scaled back and rounded: 150 at
                // zoom 1.5 gives (int)(100 + 0.5) = 100.
                if (this._fZoom != 1.0f)
                {
                    mea = new MouseEventArgs(e.Button, e.Clicks, (int)(mea.X / _fZoom + 0.5f), 
                        (int)(mea.Y / _fZoom + 0.5f), e.Delta);
                }

                // While a text item is being edited it receives the double-click itself, with the
                // adjusted coordinates.
                if (this._curGText != null)
                {
                    this._curGText.OnMouseDoubleClick(sender, mea);
                }
                else
                {
                    // hitTest stays -1 until a non-text item is found under _ptPre. Items are
                    // scanned from the end of _gItems, the topmost first. Only the first non-text
                    // result is kept, so a handle hit (1 or more) still lets the scan go on
                    // looking for a text item beneath.
                    int hitTest = -1;

                    for (int i = this._gItems.Count - 1; i >= 0; i--)
                    {
                        GBase item = (GBase)this._gItems[i];

                        if (item.ObjectID == ObjectIDs.GTEXT)
                        {
                            // A body hit (0) on a text item opens it for in-place editing; this
                            // check runs before any dialog can be chosen.
                            if (item.HitTest(this.PtToView(this._ptPre)) == 0)
                            {
                                // Tools are disabled and the item is selected before its callbacks
                                // are attached and BeginEdit places the caret at the clicked
                                // point. The region is taken first so the repaint covers the item
                                // as it was.
                                this.EnableTools(false);

                                this._curGText = (GText)item;
                                this._curGText.IsSelected = true;

                                Region rgn = this._curGText.GetRgn();

                                SetSelectedItems(this._curGText, Keys.None);

                                _curGText.FontCallBack = new FontCallBackHandler(this.GText_FontCallBack);
                                _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(this.GText_TextSelectionChangedCallBack);
                                _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(this.GText_UndoRedoCallBack);

                                this._curGText.BeginEdit(this.PtToView(_ptPre));
                                
                                _curGText.ScrollCallBack = new ScrollHandler(this.GText_ScrollCallBack);

                                this.pnlView.Invalidate(RegionToClient(rgn));

                                SetCutCopyPasteState(false, false, CanPaste(), 4);

                                Cursor.Clip = Rectangle.Empty;
                                _job = CurrentJobs.None;
                                _bMouseMove = false;
                                _bMouseDown = false;
                                // _bNeedChangeFont is false only while tsbTextVertical.Checked is
                                // set from the item's VerticalText, so any code that reads the
                                // flag during that change sees false.
                                _bNeedChangeFont = false;

                                this.tsbTextVertical.Checked = this._curGText.VerticalText;

                                _bNeedChangeFont = true;
                                return;
                            }
                        }
                        else
                        {
                            if (hitTest == -1)
                            {
                                hitTest = item.HitTest(this.PtToView(this._ptPre));
                            }
                        }

                        if (hitTest == 0)
                        {
                            break;
                        }
                    }

                    // Nothing at all lies under the point, so the double-click is ignored.
                    if (hitTest == -1)
                    {
                        return;
                    }

                    GBase itemSel = null;
                    ObjectIDs id = ObjectIDs.NONE;

                    // Dialogs are opened only for a left double-click on an existing selection.
                    if (this._selectedItems.Count == 0 || e.Button != MouseButtons.Left)
                    {
                        return;
                    }
                    else if (this._selectedItems.Count == 1)  // 一个选中时
                    {
                        // With one selected item, its type is used only if the point actually hits
                        // it (any result other than -1).
                        itemSel = (GBase)this._selectedItems[0];

                        if (itemSel.HitTest(this.PtToView(this._ptPre)) != -1)
                        {
                            id = itemSel.ObjectID;
                        }
                    }
                    else  // 多于一个时
                    {
                        // With several selected items the first one under the point decides the
                        // type. If none is under it, itemSel is left at the last selected item and
                        // id keeps its initial NONE value.
                        for (int i = 0; i < this._selectedItems.Count; i++)
                        {
                            itemSel = (GBase)this._selectedItems[i];

                            if (itemSel.HitTest(this.PtToView(this._ptPre)) != -1)
                            {
                                id = itemSel.ObjectID;
                                break;
                            }
                        }

                        if (id != 0)  // 保证双击只选择一个对象
                        {
                            this.SetSelectedItems(itemSel, Keys.None);
                        }
                    }

                    // The key state and job are cleared before the switch, so every branch,
                    // including the early returns, leaves no move or size job pending.
                    this._keyPressed = Keys.None;
                    this._job = CurrentJobs.None;
                    switch (id)
                    {
                        // The page-frame dialog works on a copy, and its output is copied again
                        // before being stored. The old region is united with the new one, so the
                        // repaint erases the old frame and draws the new one.
                        case ObjectIDs.PAGEFRAME:
                            {
                                Region pgFrameRgn = itemSel.GetRgn();
                                int index = this._gItems.IndexOf(itemSel);

                                frmPageFrame frmPageFrame = new frmPageFrame();
                                frmPageFrame.Language = Language;
                                frmPageFrame.PageFrameInput = (PageFrame)itemSel.Copy();
                                if (frmPageFrame.ShowDialog(this) == DialogResult.OK)
                                {
                                    PageFrame pgFrmTmp = (PageFrame)frmPageFrame.PageFrameOutput.Copy();
                                    pgFrameRgn.Union(pgFrmTmp.GetRgn());
                                    pgFrmTmp.Zoom(this._fZoom);

                                    // The new item replaces the old one at the same index, which
                                    // keeps its stacking order in _gItems.
                                    this._gItems[index] = pgFrmTmp;
                                    SetSelectedItems(pgFrmTmp, Keys.None);

                                    this.pnlView.Invalidate(RegionToClient(pgFrameRgn));

                                    // Single-sided and double-sided frames lead to UpdataPageLen;
                                    // other frame types only refresh the preview of the current
                                    // page.
                                    if (pgFrmTmp.FrameType == FrameType.DOUBLE_SIDE || pgFrmTmp.FrameType == FrameType.SINGLE_SIDE)
                                    {
                                        this.UpdataPageLen();
                                    }
                                    else
                                    {
                                        this.RefreshPreview(this._nCurrentPage);
                                    }
                                }
                            }
                            break;
                        // Unlike the page-frame case, the barbola dialog is given the selected
                        // item itself, and on OK its Item is zoomed and stored back at the same
                        // index.
                        case ObjectIDs.BARBOLA:
                            {
                                Region barbolaRgn = itemSel.GetRgn();
                                int index = this._gItems.IndexOf(itemSel);

                                frmBarbola frmBarbola = new frmBarbola();
                                // The margin passed to the dialog is the sum of _ptMargin and
                                // _ptOffset.
                                frmBarbola.PageMargin = new Point(this._ptMargin.X + this._ptOffset.X, this._ptMargin.Y + this._ptOffset.Y);
                                frmBarbola.Item = (GBarbola)itemSel;

                                if (frmBarbola.ShowDialog(this) == DialogResult.OK)
                                {
                                    frmBarbola.Item.Zoom(_fZoom);
                                    this._gItems[index] = frmBarbola.Item;

                                    barbolaRgn.Union(frmBarbola.Item.GetRgn());
                                    SetSelectedItems(frmBarbola.Item, Keys.None);

                                    this.pnlView.Invalidate(RegionToClient(barbolaRgn));
                                    this.RefreshPreview(this._nCurrentPage);
                                    this.UpdataPageLen();
                                }
                            }
                            break;
                        // The portrait dialog receives the selected item, and its output is copied
                        // before being zoomed and stored.
                        case ObjectIDs.PORTRAIT:
                            {
                                Region portraitRgn = itemSel.GetRgn();
                                int index = this._gItems.IndexOf(itemSel);

                                frmInsertPortrait frmInsertPortrait = new frmInsertPortrait();
                                frmInsertPortrait.PageMargin = new Point(this._ptMargin.X + this._ptOffset.X, this._ptMargin.Y + this._ptOffset.Y);
                                frmInsertPortrait.Input = (GPortrait)itemSel;

                                if (frmInsertPortrait.ShowDialog(this) == DialogResult.OK)
                                {
                                    GPortrait item = (GPortrait)frmInsertPortrait.Output.Copy();
                                    item.Zoom(_fZoom);
                                    this._gItems[index] = item;

                                    portraitRgn.Union(item.GetRgn());
                                    SetSelectedItems(item, Keys.None);

                                    this.pnlView.Invalidate(RegionToClient(portraitRgn));
                                    this.RefreshPreview(this._nCurrentPage);
                                    this.UpdataPageLen();
                                }
                            }
                            break;
                        // The returned signs item is moved to the top-left of the current page's
                        // valid rectangle and clamped to the valid size, one unit narrower. For
                        // example, a valid area of 500×700 and an item of 600×300 give 499×300.
                        case ObjectIDs.SIGNS:
                            {
                                Region signsRgn = itemSel.GetRgn();
                                int index = this._gItems.IndexOf(itemSel);

                                frmInsertSigns frmInsertSigns = new frmInsertSigns();
                                frmInsertSigns.Language = Language;
                                frmInsertSigns.PageMargin = new Point(this._ptMargin.X + this._ptOffset.X, this._ptMargin.Y + this._ptOffset.Y);
                                frmInsertSigns.Input = (GSigns)itemSel;

                                if (frmInsertSigns.ShowDialog(this) == DialogResult.OK)
                                {
                                    GSigns item = (GSigns)frmInsertSigns.Output.Copy();
                                    GPageItem pageInfo = (GPageItem)this._pageItems[this._nCurrentPage];
                                    item.Location = pageInfo.PageValidRect.Location;
                                    item.Size = new SizeF(Math.Min(pageInfo.PageValidSize.Width - 1.0f, item.Size.Width), Math.Min(pageInfo.PageValidSize.Height, item.Size.Height));
                                    item.Zoom(_fZoom);
                                    this._gItems[index] = item;

                                    signsRgn.Union(item.GetRgn());
                                    SetSelectedItems(item, Keys.None);

                                    this.pnlView.Invalidate(RegionToClient(signsRgn));
                                    this.RefreshPreview(this._nCurrentPage);
                                    this.UpdataPageLen();
                                }
                            }
                            break;
                        // The dialog margin for picture barbolas is built from the current page's
                        // Offset and AppendWidth plus the page-setup left and top margins times 4,
                        // each rounded to the nearest integer.
                        case ObjectIDs.PictureBarbolas:
                            {
                                Region pbarbolaRgn = itemSel.GetRgn();
                                int index = this._gItems.IndexOf(itemSel);
                                GPageItem pageInfo = (GPageItem)this._pageItems[this._nCurrentPage];

                                frmInsPicBarbolas frmInsPicBarbolas = new frmInsPicBarbolas();
                                frmInsPicBarbolas.PageMargin = new Point((int)(pageInfo.Offset.X + pageInfo.AppendWidth + this._pgSetup.PageMargin.fLeft * 4f + 0.5f), (int)(pageInfo.Offset.Y + this._pgSetup.PageMargin.fTop * 4f + 0.5f));
                                frmInsPicBarbolas.Language = Language;
                                frmInsPicBarbolas.Input = (GBarbolas)itemSel;

                                if (frmInsPicBarbolas.ShowDialog(this) == DialogResult.OK)
                                {
                                    GBarbolas item = (GBarbolas)frmInsPicBarbolas.Output.Copy();
                                    //自动计算缩放比例
                                    SizeF szItemSizePre = item.Size;
                                    // The item is scaled to the valid page height and can only
                                    // shrink. With a valid height of 700 and an item of 200×1000,
                                    // the width becomes (int)(200 × 0.7 − 0.5) = 139 and the
                                    // height (int)699.5 = 699, giving 139×699; an item of 100×350
                                    // keeps its own smaller size.
                                    szItemSizePre.Width = (int)(szItemSizePre.Width * (pageInfo.PageValidSize.Height / szItemSizePre.Height) - 0.5f);
                                    szItemSizePre.Height = (int)(pageInfo.PageValidSize.Height - 0.5f);
                                    item.Size = new SizeF(Math.Min(szItemSizePre.Width, item.Size.Width), Math.Min(szItemSizePre.Height, item.Size.Height));
                                    // This branch repaints the changed area but does not refresh
                                    // the preview or page length as the branches above do.
                                    item.Zoom(_fZoom);
                                    this._gItems[index] = item;

                                    pbarbolaRgn.Union(item.GetRgn());
                                    SetSelectedItems(item, Keys.None);

                                    this.pnlView.Invalidate(RegionToClient(pbarbolaRgn));
                                }
                            }
                            break;
                        // Database text, page numbers and a double-click that hit no selected item
                        // end here without opening a dialog.
                        case ObjectIDs.DBTEXT:
                            return;
                        case ObjectIDs.PageNumber:
                            return;
                        case ObjectIDs.NONE:
                            return;
                        // Every other type opens the general setup dialog on the whole selection.
                        default:
                            {
                                int i;
                                frmItemSetup dlg = new frmItemSetup();
                                dlg.Language = Language;
                                dlg.CopyData(this._selectedItems);

                                // The region of the selection before editing is gathered first so
                                // the later repaint covers both old and new extents. For lines and
                                // free lines the bounding rectangle is added as well as the item
                                // region.
                                Region rgn = new Region(Rectangle.Empty);
                                for (i = 0; i < this._selectedItems.Count; i++)
                                {
                                    itemSel = (GBase)this._selectedItems[i];
                                    if (itemSel.ObjectID == ObjectIDs.LINE || itemSel.ObjectID == ObjectIDs.FREELINE)
                                    {
                                        rgn.Union(RectToClient((RectangleF)itemSel.GetBound()));
                                    }
                                    rgn.Union(RegionToClient(itemSel.GetRgn()));
                                }
                                // On cancel nothing is repainted. On OK the new regions are added
                                // to the old ones and the union is invalidated in one call.
                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                {
                                    for (i = 0; i < this._selectedItems.Count; i++)
                                    {
                                        itemSel = (GBase)this._selectedItems[i];
                                        rgn.Union(RegionToClient(itemSel.GetRgn()));
                                        if (itemSel.ObjectID == ObjectIDs.LINE || itemSel.ObjectID == ObjectIDs.FREELINE)
                                        {
                                            rgn.Union(RectToClient((RectangleF)itemSel.GetBound()));
                                        }
                                    }
                                    this.pnlView.Invalidate(rgn);
                                    this.RefreshPreview(this._nCurrentPage);
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #region mouse down 事件 pnlView_MouseDown

        /// <summary>
        /// Handles a mouse press. It gives the view focus, may switch the current page, sends the
        /// press to a text item under edit, and otherwise starts a job on the left button or shows
        /// a context menu on the right.
        /// </summary>
        private void pnlView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.SetFocus2View();

            // A remembered modifier that is no longer held is cleared, so the Ctrl/Shift tests
            // below reflect the keyboard at the time of this press.
            if (!this.IsKeyDown(_keyPressed))
            {
                _keyPressed = Keys.None;
            }

            // The page point divides the raw client coordinates by the zoom and rounds them, with
            // no scroll adjustment, as in the double-click page test.
            Point ptPageSel = new Point((int)(e.X / _fZoom + 0.5f), (int)(e.Y / _fZoom + 0.5f));

            if (e.Button == MouseButtons.Left)
            {
                GPageItem page = null;

                int i = 0;

                for (i = 0; i < this._nMaxPageCnt; i++)
                {
                    page = (GPageItem)this._pageItems[i];
                    if (page.PtInRgn(PtToView(ptPageSel)))
                    {
                        break;
                    }
                }
                // A left press on a page other than the current one makes that page current. With
                // no job active the press ends there, so it selects nothing.
                if (i < this._nMaxPageCnt && i != this._nCurrentPage)
                {
                    //若当前页码不是current page时，改变光标位置
                    SetCurrentPage(i);

                    if (this._job == CurrentJobs.None)
                    {
                        return;
                    }
                }
            }

            // The forwarded event gets the scroll offset added and is then scaled by the zoom, the
            // same conversion the double-click handler uses.
            System.Windows.Forms.MouseEventArgs mea = new System.Windows.Forms.MouseEventArgs(e.Button, 
                e.Clicks, e.X - this.pnlView.AutoScrollPosition.X, e.Y - this.pnlView.AutoScrollPosition.Y, e.Delta);

            if (this._fZoom != 1.0f)
            {
                ptPageSel = new Point((int)(e.X / _fZoom + 0.5f), (int)(e.Y / _fZoom + 0.5f));
                mea = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, 
                    (int)(mea.X / _fZoom + 0.5f), (int)(mea.Y / _fZoom + 0.5f), e.Delta);
            }

            // A text item under edit takes every press. A right press also shows the text popup,
            // whose Copy, Cut and Paste entries copy the enabled state of the matching toolbar
            // buttons.
            if (this._curGText != null)
            {
                this._curGText.OnMouseDown(sender, mea);

                if (e.Button == MouseButtons.Right)
                {
                    this.popTextCopy.Enabled = this.tsbComCopy.Enabled;
                    this.popTextCut.Enabled = this.tsbComCut.Enabled;
                    this.popTextPaste.Enabled = this.tsbComPaste.Enabled;
                    this.popText.Show(this.pnlView, new Point(e.X, e.Y));
                }
            }
            else
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The cursor stays confined to the panel's screen rectangle until a
                    // double-click or the empty-area branch below clears Cursor.Clip.
                    _bMouseDown = true;
                    Cursor.Clip = this.pnlView.RectangleToScreen(this.pnlView.ClientRectangle);

                    // _ptPre and _ptOrg both start at the pressed page point; the double-click
                    // handler later hit-tests _ptPre.
                    _ptPre = _ptOrg = ptPageSel;
                    Region rgn = new Region(Rectangle.Empty);
                    GBase objHitTest = null;
                    int i = 0;

                    switch (_job)
                    {
                        // With no active job the topmost non-text item containing the point is
                        // found by scanning _gItems from the end. Its hit code later sets the job,
                        // and _nHitItemIndex records which item it was.
                        case CurrentJobs.None:
                            _nHitTest = -1;
                            _nSizeMode = 1;
                            _nHitItemIndex = -1;

                            for (i = this._gItems.Count - 1; i >= 0; i--)
                            {
                                objHitTest = (GBase)this._gItems[i];
                                Point ptHitTest = PtToView(ptPageSel);
                                if (objHitTest.PtInRgn(ptHitTest) && objHitTest.ObjectID != ObjectIDs.GTEXT)
                                {
                                    if (objHitTest.IsSelected)
                                    {
                                        _nHitTest = objHitTest.HitTest(ptHitTest);
                                        // A body hit (0) on an already selected item while Ctrl or
                                        // Shift is held deselects it. Its region is repainted and
                                        // it is passed to SetSelectedItems with no key.
                                        if (_nHitTest == 0)
                                        {
                                            if (_keyPressed == Keys.ControlKey || _keyPressed == Keys.ShiftKey)
                                            {
                                                rgn.Union(objHitTest.GetRgn());
                                                objHitTest.IsSelected = false;
                                                this._gItems[i] = objHitTest;
                                                this.pnlView.Invalidate(RegionToClient(rgn));
                                                rgn.MakeEmpty();

                                                this.SetSelectedItems(objHitTest, Keys.None);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An unselected item is selected, and _keyPressed is
                                        // passed on, so a modifier can add it to the existing
                                        // selection.
                                        objHitTest.IsSelected = true;
                                        this._gItems[i] = objHitTest;
                                        rgn.Union(objHitTest.GetRgn());

                                        _nHitTest = objHitTest.HitTest(ptHitTest);
                                        this.SetSelectedItems(objHitTest, _keyPressed);

                                        this.pnlView.Invalidate(RegionToClient(rgn));
                                        rgn.MakeEmpty();
                                    }
                                    _nHitItemIndex = i;
                                    break;
                                }
                            }
                            // i below zero means the scan found no item. Without Ctrl or Shift any
                            // selection is cleared, and the cursor is released because no drag job
                            // will follow.
                            if (i < 0)
                            {
                                if (_keyPressed == Keys.ControlKey || _keyPressed == Keys.ShiftKey)
                                {
                                    //do nothing
                                }
                                else
                                {
                                    if (this._selectedItems.Count > 0)
                                    {
                                        SetSelectedItems(null, Keys.None);
                                    }
                                }
                                if (this._curGText != null) CreateText(this._curGText._bVerticalText, this._curGText._verticalType);
                                Cursor.Clip = Rectangle.Empty;
                            }

                            // The hit code picks the job: -1 leads to Select, 0 to Move, 1 to 8 to
                            // Size, and 10 to 13 to Rotate, which also remembers the rotated item.
                            // Other codes leave the job unchanged, but SetCursor still receives
                            // the code.
                            if (_nHitTest == -1)
                            {
                                CurrentJob = CurrentJobs.Select;
                            }
                            else if (_nHitTest == 0)
                            {
                                CurrentJob = CurrentJobs.Move;
                            }
                            else if (_nHitTest >= 1 && _nHitTest <= 8)
                            {
                                _job = CurrentJobs.Size;
                            }
                            else if (_nHitTest >= 10 && _nHitTest <= 13)
                            {
                                _job = CurrentJobs.Rotate;
                                _curHitItem = objHitTest;
                            }

                            SetCursor(_nHitTest);
                            break;
                        case CurrentJobs.Select:
                            break;
                        case CurrentJobs.Move:
                            break;
                        case CurrentJobs.Size:
                            break;
                        // Starting a line, rectangle or ellipse first drops the current selection.
                        case CurrentJobs.DrawLine:
                        case CurrentJobs.Rectangle:
                        case CurrentJobs.Ellipse:
                            DropSelection();
                            break;
                        case CurrentJobs.Text:
                            break;
                        case CurrentJobs.Rotate:
                            break;
                        // A free line starts from an empty point list at each press.
                        case CurrentJobs.FreeLine:
                            _lsPointTmp.Clear();
                            _lsPointTmp.TrimExcess();
                            break;
                        // Each left press while drawing a polygon appends a vertex; the
                        // double-click handler turns the list into the shape.
                        case CurrentJobs.Polygon:
                            _lsPointTmp.Add(ptPageSel);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // A right press closes the polygon. The point is added twice to match the
                    // duplicate a real double-click leaves, and the double-click handler then
                    // removes one copy. For example, left presses at A and B and a right press at
                    // C give the triangle A, B, C.
                    if (this._job == CurrentJobs.Polygon)
                    {
                        _lsPointTmp.Add(ptPageSel);
                        _lsPointTmp.Add(ptPageSel);
                        this.pnlView_MouseDoubleClick(sender, e);
                    }
                    else
                    {
                        // The text-specific popup entries are hidden unless a text item turns out
                        // to be under the pointer.
                        this.popComTJ.Visible = false;
                        this.popComTD.Visible = false;

                        // Items are checked from index 0 upward and the first one that matches
                        // ends the scan, either by returning or by breaking out.
                        foreach (GBase item in this._gItems)
                        {
                            if (item.ObjectID == ObjectIDs.GTEXT)
                            {
                                if (item.HitTest(this.PtToView(ptPageSel)) == 0)
                                {
                                    // A text body hit stores the text's Position in _ptOrg,
                                    // selects the text and breaks out. The common popup then opens
                                    // with the text entries shown.
                                    this._ptOrg = ((GText)item).Position;

                                    if (!item.IsSelected)
                                    {
                                        item.IsSelected = true;
                                    }

                                    this.SetSelectedItems(item, Keys.None);
                                    this.pnlView.Invalidate(RegionToClient(item.GetRgn()));

                                    this.popComTJ.Visible = true;
                                    this.popComTD.Visible = true;
                                    break;
                                }
                            }
                            else if (item.ObjectID == ObjectIDs.PAGEFRAME)
                            {
                                if (item.HitTest(this.PtToView(ptPageSel)) == 0)
                                {
                                    if (!item.IsSelected)
                                    {
                                        item.IsSelected = true;
                                    }

                                    this.SetSelectedItems(item, Keys.None);
                                    this.pnlView.Invalidate(RegionToClient(item.GetRgn()));

                                    // The auto-fit entry gets a trailing ellipsis when the page
                                    // setup has more than one sub-page. Only the Chinese and
                                    // English labels are set here; other languages keep the
                                    // current text.
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        if (this._pgSetup.SubPageCount > 1)
                                        {
                                            this.popPageFrameAuto.Text = "自动调整(&A)...";
                                        }
                                        else
                                        {
                                            this.popPageFrameAuto.Text = "自动调整(&A)";
                                        }
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        if (this._pgSetup.SubPageCount > 1)
                                        {
                                            this.popPageFrameAuto.Text = "AutoFit(&A)...";
                                        }
                                        else
                                        {
                                            this.popPageFrameAuto.Text = "AutoFit(&A)";
                                        }
                                    }
                                    
                                    this.popPageFrame.Show(this.pnlView, new Point(e.X, e.Y));

                                    return;
                                }
                            }
                            else if (item.ObjectID == ObjectIDs.BARBOLA || item.ObjectID == ObjectIDs.PageNumber)
                            {
                                if (item.HitTest(this.PtToView(ptPageSel)) == 0)
                                {
                                    if (!item.IsSelected)
                                    {
                                        item.IsSelected = true;
                                    }

                                    this.SetSelectedItems(item, Keys.None);
                                    this.pnlView.Invalidate(RegionToClient(item.GetRgn()));

                                    this.popImage.Show(this.pnlView, new Point(e.X, e.Y));

                                    return;
                                }
                            }
                            else if (item.ObjectID == ObjectIDs.DBTEXT)
                            {
                                if (item.HitTest(this.PtToView(ptPageSel)) == 0)
                                {
                                    if (!item.IsSelected)
                                    {
                                        item.IsSelected = true;
                                    }

                                    this.SetSelectedItems(item, Keys.None);
                                    this.pnlView.Invalidate(RegionToClient(item.GetRgn()));

                                    this.popDbEdit.Show(this.pnlView, new Point(e.X, e.Y));

                                    return;
                                }
                            }

                            // Any other kind of hit, such as a handle of a frame or text item,
                            // ends the press without any menu.
                            if (item.HitTest(this.PtToView(ptPageSel)) != -1)
                            {
                                return;
                            }
                        }

                        // The common popup appears when no item was hit, or after a text item was
                        // hit.
                        this.popCommon.Show(this.pnlView, new Point(e.X, e.Y));
                    }
                }
            }
        }
        #endregion
    }
}
