/*
 * Handles double clicks and button presses on the drawing panel pnlView. Both handlers first check
 * which page lies under the point and may make it current. They then remove the scroll offset and
 * the zoom before passing the event to a text item in edit mode (_curGText), if there is one.
 * MouseDown stores the press point in _ptOrg and _ptPre, hit-tests items to pick a job (select,
 * move, size, rotate), collects polygon points and chooses a context menu for right presses.
 * MouseDoubleClick closes polygons, puts a text item into edit mode, or opens the dialog for the
 * hit item's type and stores the result at the same index. Both handlers share state: _job,
 * _bMouseDown, _bMouseMove, _lsPointTmp, _selectedItems, _gItems and Cursor.Clip.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

using MyGraphics;
namespace SP_Editor
{
    public partial class frmMain : Form
    {
        #region GUI操作
        private void pnlView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A Polygon job is finished before anything else; the rest of the method runs only for
            // other jobs.
            if (CurrentJob == CurrentJobs.Polygon)
            {
                // Ends the polygon job and releases the cursor clip set by MouseDown, whether or
                // not a polygon is made.
                _job = CurrentJobs.None;
                _bMouseMove = false;
                _bMouseDown = false;
                Cursor.Clip = Rectangle.Empty;
                // With fewer than two points there is nothing to draw or erase, so the list is
                // emptied, the tool button is unchecked and the method returns.
                if (_lsPointTmp.Count < 2)
                {
                    _lsPointTmp.Clear();
                    _lsPointTmp.TrimExcess();
                    _ctrlToolStripButtons.SetChecked(tsbToolsPolygon, false);
                    return;
                }
                else
                {
                    // The second press of a double click goes through MouseDown's Polygon case and
                    // adds the same spot again, and the right-press path adds its point twice;
                    // removing the last entry drops that duplicate.
                    _lsPointTmp.RemoveAt(_lsPointTmp.Count - 1);
                }
                // Example: presses at A, B and C, then a double click at C, give A,B,C,C; after
                // the removal three points remain and a closed polygon is made.
                if (_lsPointTmp.Count >= 3)
                {
                    DropSelection();
                    for (int i = 0; i < _lsPointTmp.Count; i++)
                    {
                        //将实际坐标转换成缩放下的坐标
                        _lsPointTmp[i] = (PointF)PtToView(Point.Truncate(_lsPointTmp[i]));
                    }
                    // CloseFigure joins the last point back to the first, so the outline is closed
                    // without repeating the first point.
                    GraphicsPath p = new GraphicsPath();
                    p.AddLines(_lsPointTmp.ToArray());
                    p.CloseFigure();
                    MyGraphics.GPolygon gPolygon = new MyGraphics.GPolygon(p);
                    // The polygon is built from view points and then scaled by _fZoom before it is
                    // stored and repainted.
                    gPolygon.Zoom(_fZoom);
                    Region _rgn = RegionToClient(gPolygon.GetRgn());
                    pnlView.Invalidate(_rgn);
                    _rgn.Dispose();
                    // Appending puts the new polygon last in _gItems, which is topmost for the
                    // reverse-order hit tests in this file.
                    _gItems.Add(gPolygon);
                    SetSelectedItems(gPolygon, Keys.None);

                    //只需更新页面
                    RefreshPreview(_nCurrentPage);
                }
                else if (_lsPointTmp.Count == 2)
                {
                    // Two points make no polygon; only the area of the line between them is
                    // repainted, so the preview line disappears.
                    Region _rgn = Line.GetPreviewRgn(Point.Truncate(_lsPointTmp[0]), Point.Truncate(_lsPointTmp[1]), 1f);
                    pnlView.Invalidate(RegionToClient(_rgn));
                    _rgn.Dispose();
                }
                _lsPointTmp.Clear();
                _lsPointTmp.TrimExcess();
                _ctrlToolStripButtons.SetChecked(tsbToolsPolygon, false);
                UpdataPageLen();
                return;
            }
            // In select mode a double click on a page makes that page current; if no other job is
            // pending, that is all the double click does.
            if (CurrentJob == CurrentJobs.Select)
            {
                // The panel point is divided by _fZoom and rounded half up; at zoom 2, e.X = 101
                // gives (int)(50.5 + 0.5) = 51.
                Point ptPos = new Point((int)((float)e.X / _fZoom + 0.5f), (int)((float)e.Y / _fZoom + 0.5f));
                int i = 0;
                for (i = 0; i < _nMaxPageCnt; i++)
                {
                    if (((GPageItem)_pageItems[i]).PtInRgn(PtToView(ptPos)))
                    {
                        break;
                    }
                }
                if (i < _nMaxPageCnt)
                {
                    SetCurrentPage(i);
                    if (_job == CurrentJobs.None)
                    {
                        return;
                    }
                }
            }
            // AutoScrollPosition is zero or negative when scrolled, so subtracting it adds the
            // scroll offset; the result is then divided by _fZoom with the same rounding.
            MouseEventArgs mouseEvent = new MouseEventArgs(e.Button, e.Clicks, e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta);
            if (_fZoom != 1f)
            {
                mouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)((float)mouseEvent.X / _fZoom + 0.5f), (int)((float)mouseEvent.Y / _fZoom + 0.5f), e.Delta);
            }
            // A text item in edit mode takes every double click, and nothing else in this method
            // runs.
            if (_curGText != null)
            {
                _curGText.OnMouseDoubleClick(sender, mouseEvent);
                return;
            }

            // Walks items from the last (topmost) to the first. Text items are tested on every
            // pass, but nHitTest keeps only the result of the first non-text item that is hit at
            // all. The loop stops once that result is 0 (interior), so a text item lying below
            // such an item cannot be opened for editing.
            int nHitTest = -1;
            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                GBase gItem = (GBase)_gItems[i];
                if (gItem.ObjectID == ObjectIDs.GTEXT)
                {
                    // _ptPre is the point stored by MouseDown for the press of this double click.
                    if (gItem.HitTest(PtToView(_ptPre)) == 0)
                    {
                        //如果双击的是文本框，则进入编辑状态
                        EnableTools(false);

                        _curGText = (GText)gItem;

                        _curGText.IsSelected = true;
                        Region _rgn = _curGText.GetRgn();
                        SetSelectedItems(_curGText, Keys.None);
                        _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
                        _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
                        _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
                        _curGText.BeginEdit(PtToView(_ptPre));
                        _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
                        pnlView.Invalidate(RegionToClient(_rgn));

                        SetCutCopyPasteState(false, false, CanPaste(), 4);
                        Cursor.Clip = Rectangle.Empty;
                        _job = CurrentJobs.None;
                        _bMouseMove = false;
                        _bMouseDown = false;
                        // The toolbar button is set to match the text's vertical setting while
                        // _bNeedChangeFont is held false, and the flag is set back to true right
                        // after the assignment.
                        _bNeedChangeFont = false;
                        tsbTextVertical.Checked = _curGText.VerticalText;
                        _bNeedChangeFont = true;
                        return;
                    }
                }
                else if (nHitTest == -1)
                {
                    nHitTest = gItem.HitTest(PtToView(_ptPre));
                }
                if (nHitTest == 0)
                {
                    //当选择了多个标签时，得出底层的标签
                    break;
                }
            }
            //双击空白时什么也不做
            if (nHitTest == -1)
            {
                return;
            }
            GBase gItemHit = null;
            ObjectIDs hitID = (ObjectIDs)(-1);
            // From here on, only a left double click with a non-empty selection continues, and the
            // item is looked up among the selected items, not among all items.
            if (_selectedItems.Count <= 0 || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (_selectedItems.Count == 1)
            {
                //当打开对话框前只有一个对象时打开当前对象
                gItemHit = (GBase)_selectedItems[0];

                // hitID stays -1 if the single selected item is not under the point, which ends in
                // the -1 branch below.
                if (gItemHit.HitTest(PtToView(_ptPre)) != -1)
                {
                    hitID = gItemHit.ObjectID;
                }
            }
            else
            {
                //当选择集多于一个对象时，打开底层对象
                foreach (GBase gItem in _selectedItems)
                {
                    // gItemHit is assigned before the test, so when no selected item is hit it
                    // remains the last item of the selection while hitID stays -1.
                    gItemHit = gItem;
                    if (gItem.HitTest(PtToView(_ptPre)) != -1)
                    {
                        hitID = gItem.ObjectID;
                        break;
                    }
                }
                //选中被点中的对象
                if (hitID != ObjectIDs.GLINE)
                {
                    // Except for a line, the found item is passed to SetSelectedItems with no
                    // modifier; when nothing was hit, this is the last selected item.
                    SetSelectedItems(gItemHit, Keys.None);
                }
            }
            // The stored modifier key and the job are cleared before any dialog opens.
            _keyPressed = Keys.None;
            _job = CurrentJobs.None;
            
            if (hitID == ObjectIDs.GPAGEFRAME)
            {
                // Each dialog branch saves the old region and the list index first, so the edited
                // item replaces the original at the same stacking position and both the old and
                // new areas are repainted.
                Region _rgn = gItemHit.GetRgn();
                int index = _gItems.IndexOf(gItemHit);
                frmPageFrame frm = new frmPageFrame();
                frm.Language = Language;
                // The dialog gets a copy, so Cancel leaves the stored frame as it was; on OK a
                // copy of the dialog's output is stored.
                frm.PageFrameInput = (PageFrame)gItemHit.Copy();
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    PageFrame frame = (PageFrame)frm.PageFrameOutput.Copy();
                    _rgn.Union(frame.GetRgn());
                    frame.Zoom(_fZoom);
                    _gItems[index] = frame;
                    SetSelectedItems(frame, Keys.None);
                    pnlView.Invalidate(RegionToClient(_rgn));
                    // For the two automatic frame types the page length is recomputed and the
                    // method returns without RefreshPreview; other frame types refresh only the
                    // current page's preview.
                    if (frame.FrameType == FrameType.AUTOZOOM || frame.FrameType == FrameType.AUTOFITCOMPLETE)
                    {
                        UpdataPageLen();
                        return;
                    }
                   
                    RefreshPreview(_nCurrentPage);
                }
            }
            else if (hitID == ObjectIDs.GBARBOLA)
            {
                Region _rgn = gItemHit.GetRgn();
                int index = _gItems.IndexOf(gItemHit);
                frmBarbola frm = new frmBarbola();
                frm.PageMargin = new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y);
                // This dialog receives the stored object itself, not a copy; on OK, whatever
                // frm.Item then refers to is zoomed and put back at the same index.
                frm.Item = (GBarbola)gItemHit;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    frm.Item.Zoom(_fZoom);
                    _gItems[index] = frm.Item;
                    _rgn.Union(frm.Item.GetRgn());
                    SetSelectedItems(frm.Item, Keys.None);
                    pnlView.Invalidate(RegionToClient(_rgn));
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }
            else if (hitID == ObjectIDs.GPORTRAIT)
            {
                Region _rgn = gItemHit.GetRgn();
                int index = _gItems.IndexOf(gItemHit);
                frmInsertPortrait frm = new frmInsertPortrait();
                frm.PageMargin = new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y);
                frm.Input = (GPortrait)gItemHit;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // A copy of the dialog's output replaces the original item.
                    GPortrait gPortrait = (GPortrait)frm.Output.Copy();
                    gPortrait.Zoom(_fZoom);
                    _gItems[index] = gPortrait;
                    _rgn.Union(gPortrait.GetRgn());
                    SetSelectedItems(gPortrait, Keys.None);
                    pnlView.Invalidate(RegionToClient(_rgn));
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }
            else if (hitID == ObjectIDs.GSIGNS)
            {
                //菠萝字符
                Region _rgn = gItemHit.GetRgn();
                int index = _gItems.IndexOf(gItemHit);
                frmInsertSigns frm = new frmInsertSigns();
                frm.Language = Language;
                frm.PageMargin = new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y);
                frm.Input = (GSigns)gItemHit;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    GSigns sign = (GSigns)frm.Output.Copy();
                    //检查并调整位置
                    GPageItem item = (GPageItem)_pageItems[_nCurrentPage];
                    sign.Location = item.PageValidRect.Location;
                    sign.Size = new SizeF(Math.Min(item.PageValidSize.Width - 1f, sign.Size.Width), Math.Min(item.PageValidSize.Height, sign.Size.Height));
                    sign.Zoom(_fZoom);
                    _gItems[index] = sign;
                    _rgn.Union(sign.GetRgn());
                    SetSelectedItems(sign, Keys.None);
                    pnlView.Invalidate(RegionToClient(_rgn));
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }
            else if (hitID == ObjectIDs.GPICBARBOLAS)
            {
                //菠萝字图片
                Region _rgn = gItemHit.GetRgn();
                int index = _gItems.IndexOf(gItemHit);
                GPageItem page = (GPageItem)_pageItems[_nCurrentPage];
                frmInsPicBarbolas frm = new frmInsPicBarbolas();
                // The dialog's margin is built from the current page's offset, its append width
                // and the setup's left and top margins times 4, rounded to whole units.
                frm.PageMargin = new Point((int)(page.Offset.X + page.AppendWidth + _pgSetup.PageMargin.fLeft * 4f + 0.5f), (int)(page.Offset.Y + _pgSetup.PageMargin.fTop * 4f + 0.5f));
                frm.Language = Language;
                frm.Input = (GBarbolas)gItemHit;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    GBarbolas sign = (GBarbolas)frm.Output.Copy();
                    SizeF sz = sign.Size;
                    // The size is first fitted to the page's valid height, keeping the aspect
                    // ratio, and then each side is capped at its current value, so the picture is
                    // never enlarged. Example: 100x400 on a valid height of 200 gives (int)(50 -
                    // 0.5) = 49 by (int)(199.5) = 199, so 49x199; a 100x50 picture gives 399x199
                    // and stays 100x50.
                    sz.Width = (int)(sz.Width * (page.PageValidSize.Height / sz.Height) - 0.5f);
                    sz.Height = (int)(page.PageValidSize.Height - 0.5f);
                    sign.Size = new SizeF(Math.Min(sz.Width, sign.Size.Width), Math.Min(sz.Height, sign.Size.Height));
                    sign.Zoom(_fZoom);
                    _gItems[index] = sign;
                    _rgn.Union(sign.GetRgn());
                    SetSelectedItems(sign, Keys.None);
                    pnlView.Invalidate(RegionToClient(_rgn));
                }
            }
            else if (hitID == ObjectIDs.GSHEIN)
            {
                // These types, and a double click that hit no selected item, open no dialog.
                return;
            }
            else if (hitID == ObjectIDs.GDBContext)
            {
                return;
            }
            else if (hitID == (ObjectIDs)(-1))
            {
                return;
            }
            else
            {
                // All other types share frmItemSetup, which receives the whole selection through
                // CopyData.
                frmItemSetup frm = new frmItemSetup();
                frm.Language = Language;
                frm.CopyData(_selectedItems);
                // This region is built in client coordinates from the start, so it is invalidated
                // directly; GSIGN and GGAGE items add their bounding rectangle as well as their
                // region.
                Region _rgn = new Region(Rectangle.Empty);
                foreach (GBase gItem in _selectedItems)
                {
                    if ((gItem.ObjectID == ObjectIDs.GSIGN) || (gItem.ObjectID == ObjectIDs.GGAGE))
                    {
                        _rgn.Union(RectToClient(gItem.GetBound()));
                    }
                    _rgn.Union(RegionToClient(gItem.GetRgn()));
                }
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // After OK the same items are measured again to cover their new extent; no
                    // entry in _gItems is replaced here.
                    foreach (GBase gItem in _selectedItems)
                    {
                        _rgn.Union(RegionToClient(gItem.GetRgn()));
                        if ((gItem.ObjectID == ObjectIDs.GSIGN) || (gItem.ObjectID == ObjectIDs.GGAGE))
                        {
                            _rgn.Union(RectToClient(gItem.GetBound()));
                        }
                    }
                    pnlView.Invalidate(_rgn);
                    RefreshPreview(_nCurrentPage);
                }
            }
        }
        
        /// <summary>
        /// Focuses the view and drops a modifier key that is no longer down. A left press may
        /// switch pages. The event then goes to the text in edit mode, or starts a job (left press)
        /// or shows a context menu (right press).
        /// </summary>
        private void pnlView_MouseDown(object sender, MouseEventArgs e)
        {
            SetFocus2View();
            // _keyPressed is cleared when IsKeyDown reports that the key is not down, so a stale
            // Ctrl or Shift cannot change how this press selects.
            if (!IsKeyDown(_keyPressed))
            {
                _keyPressed = Keys.None;
            }

            //先切换当前页
            Point ptPos = new Point((int)((float)e.X / _fZoom + 0.5f), (int)((float)e.Y / _fZoom + 0.5f));

            if (e.Button == MouseButtons.Left)
            {
                int i = 0;
                for (i = 0; i < _nMaxPageCnt; i++)
                {
                    if (((GPageItem)_pageItems[i]).PtInRgn(PtToView(ptPos)))
                    {
                        break;
                    }
                }
                // Only a press on a page other than the current one switches pages; with no
                // pending job, that press does nothing else.
                if (i < _nMaxPageCnt && i != _nCurrentPage)
                {
                    SetCurrentPage(i);
                    if (_job == CurrentJobs.None)
                    {
                        return;
                    }
                }
            }
            MouseEventArgs mouseEvent = new MouseEventArgs(e.Button, e.Clicks, e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta);
            if (_fZoom != 1f)
            {
                ptPos = new Point((int)((float)e.X / _fZoom + 0.5f), (int)((float)e.Y / _fZoom + 0.5f));
                mouseEvent = new MouseEventArgs(e.Button, e.Clicks, (int)((float)mouseEvent.X / _fZoom + 0.5f), (int)((float)mouseEvent.Y / _fZoom + 0.5f), e.Delta);
            }

            // The text in edit mode takes every press; a right press also opens the text menu,
            // whose copy, cut and paste entries take the enabled state of the matching toolbar
            // buttons.
            if (_curGText != null)
            {
                _curGText.OnMouseDown(sender, mouseEvent);
                if (e.Button == MouseButtons.Right)
                {
                    popTextCopy.Enabled = tsbComCopy.Enabled;
                    popTextCut.Enabled = tsbComCut.Enabled;
                    popTextPaste.Enabled = tsbComPaste.Enabled;
                    popText.Show(pnlView, new Point(e.X, e.Y));
                }
                return;
            }
                
            if (e.Button == MouseButtons.Left)
            {
                _bMouseDown = true;
                //限制鼠标移动范围
                Cursor.Clip = pnlView.RectangleToScreen(pnlView.ClientRectangle);
                // _ptOrg keeps the press point for the drag and _ptPre starts equal to it; both
                // are unzoomed, without scroll adjustment.
                _ptOrg = _ptPre = ptPos;
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = null;
                int i = 0;
                switch (_job)
                {
                    case CurrentJobs.None:
                        _nHitTest = -1;
                        _nSizeMode = 1;
                        _nHitItemIndex = -1;
                        //得到被点中的对象
                        for (i = _gItems.Count - 1; i >= 0; i--)
                        {
                            gItem = (GBase)_gItems[i];
                            if (gItem.PtInRgn(PtToView(ptPos)) && gItem.ObjectID != ObjectIDs.GTEXT)
                            {
                                if (gItem.IsSelected)
                                {
                                    _nHitTest = gItem.HitTest(PtToView(ptPos));
                                    if (_nHitTest == 0)
                                    {
                                        // Pressing inside an already selected item with Ctrl or
                                        // Shift deselects it and repaints its area.
                                        if ((_keyPressed == Keys.ControlKey || _keyPressed == Keys.ShiftKey))
                                        {
                                            rgn.Union(gItem.GetRgn());
                                            gItem.IsSelected = false;
                                            _gItems[i] = gItem;
                                            pnlView.Invalidate(RegionToClient(rgn));
                                            rgn.MakeEmpty();
                                            SetSelectedItems(gItem, Keys.None);
                                        }
                                    }
                                }
                                else
                                {
                                    // An unselected item becomes selected, and the held modifier
                                    // is passed on to SetSelectedItems.
                                    gItem.IsSelected = true;
                                    _gItems[i] = gItem;
                                    rgn.Union(gItem.GetRgn());
                                    _nHitTest = gItem.HitTest(PtToView(ptPos));
                                    SetSelectedItems(gItem, _keyPressed);
                                    pnlView.Invalidate(RegionToClient(rgn));
                                    rgn.MakeEmpty();
                                }
                                _nHitItemIndex = i;
                                break;
                            }
                        }

                        // i ends at -1 only when no item was found; then the selection is cleared
                        // unless Ctrl or Shift is held, and the cursor clip is released.
                        if (i < 0)
                        {
                            //未点中对象
                            if (_keyPressed != Keys.ControlKey &&  _keyPressed != Keys.ShiftKey && _selectedItems.Count > 0)
                            {
                                //如果没有键盘按下则清除选择集
                                SetSelectedItems(null, Keys.None);
                            }
                            if (_curGText != null)
                            {
                                CreateText(_curGText._bVerticalText, _curGText._verticalType);
                            }
                            Cursor.Clip = Rectangle.Empty;
                        }
                        // The hit code picks the job: -1 means no item (select), 0 the interior
                        // (move), 1 to 8 the border (size), 10 to 13 the rotation points (rotate,
                        // keeping the item in _curHitItem). Other codes leave the job unchanged,
                        // while SetCursor still receives the code.
                        if (_nHitTest == -1)
                        {
                            //没有点中任何对象
                            CurrentJob = CurrentJobs.Select;
                        }
                        else if (_nHitTest == 0)
                        {
                            //点中内部
                            CurrentJob = CurrentJobs.Move;
                        }
                        else if (_nHitTest >= 1 && _nHitTest <= 8)
                        {
                            //点中边框
                            _job = CurrentJobs.Size;
                        }
                        else if (_nHitTest >= 10 && _nHitTest <= 13)
                        {
                            //点中旋转点
                            _job = CurrentJobs.Rotate;
                            _curHitItem = gItem;
                        }
                        SetCursor(_nHitTest);

                        break;
                    // Starting one of these shapes drops the current selection; the shape itself
                    // is not created on the press.
                    case CurrentJobs.DrawLine:
                    case CurrentJobs.Rectangle:
                    case CurrentJobs.Ellipse:
                        DropSelection();
                        break;

                    case CurrentJobs.FreeLine:
                        // A free line starts a new, empty point list on each press.
                        _lsPointTmp.Clear();
                        _lsPointTmp.TrimExcess();
                        break;

                    case CurrentJobs.Polygon:
                        // Each left press adds one polygon point; a double click or a right press
                        // completes the polygon.
                        _lsPointTmp.Add(ptPos);
                        break;
                    default:
                        break;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right press finishes the polygon. Its point is added twice because the
                // double-click handler removes the last entry, so this point stays as the final
                // vertex: A, B and a right press at C give A,B,C,C, trimmed to A,B,C.
                if (_job == CurrentJobs.Polygon)
                {
                    _lsPointTmp.Add(ptPos);
                    _lsPointTmp.Add(ptPos);
                    pnlView_MouseDoubleClick(sender, e);
                    return;
                }
                // The character spacing and direction entries stay hidden unless a text item is
                // found below.
                popComTJ.Visible = false;
                popComTD.Visible = false;
                // Unlike the left press, items are scanned from the first (bottom) in list order,
                // and the first item that matches a type below decides the menu.
                foreach (GBase gItem in _gItems)
                {
                    if (gItem.ObjectID == ObjectIDs.GTEXT && gItem.HitTest(PtToView(ptPos)) == 0)
                    {
                        // A text item leaves the loop, so the common menu below is shown for it,
                        // with its character spacing and direction entries, and with the text
                        // position stored in _ptOrg.
                        _ptOrg = ((GText)gItem).Position;
                        if (!gItem.IsSelected)
                        {
                            gItem.IsSelected = true;
                        }
                        SetSelectedItems(gItem, Keys.None);
                        pnlView.Invalidate(RegionToClient(gItem.GetRgn()));
                        popComTJ.Visible = true;
                        popComTD.Visible = true;
                        break;
                    }
                    if (gItem.ObjectID == ObjectIDs.GPAGEFRAME && gItem.HitTest(PtToView(ptPos)) == 0)
                    {
                        if (!gItem.IsSelected)
                        {
                            gItem.IsSelected = true;
                        }
                        SetSelectedItems(gItem, Keys.None);
                        pnlView.Invalidate(RegionToClient(gItem.GetRgn()));
                        // The menu text follows the UI language; with more than one sub-page the
                        // AutoFit entry gets an ellipsis.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            if (_pgSetup.SubPageCount > 1)
                            {
                                popPageFrameAuto.Text = "自动调整(&A)...";
                            }
                            else
                            {
                                popPageFrameAuto.Text = "自动调整(&A)";
                            }
                        }
                        else if (Language == LanguageDef.LAN_ENG)
                        {
                            if (_pgSetup.SubPageCount > 1)
                            {
                                popPageFrameAuto.Text = "AutoFit(&A)...";
                            }
                            else
                            {
                                popPageFrameAuto.Text = "AutoFit(&A)";
                            }
                        }
                        popPageFrame.Show(pnlView, new Point(e.X, e.Y));
                        return;
                    }
                    // Items of these two types share the image menu popImage.
                    if ((gItem.ObjectID == ObjectIDs.GBARBOLA) || (gItem.ObjectID == ObjectIDs.GSHEIN))
                    {
                        if (gItem.HitTest(PtToView(ptPos)) == 0)
                        {
                            if (!gItem.IsSelected)
                            {
                                gItem.IsSelected = true;
                            }
                            SetSelectedItems(gItem, Keys.None);
                            pnlView.Invalidate(RegionToClient(gItem.GetRgn()));
                            popImage.Show(pnlView, new Point(e.X, e.Y));
                            return;
                        }
                    }
                    if (gItem.ObjectID == ObjectIDs.GDBContext && gItem.HitTest(PtToView(ptPos)) == 0)
                    {
                        if (!gItem.IsSelected)
                        {
                            gItem.IsSelected = true;
                        }
                        SetSelectedItems(gItem, Keys.None);
                        pnlView.Invalidate(RegionToClient(gItem.GetRgn()));
                        popDbEdit.Show(pnlView, new Point(e.X, e.Y));
                        return;
                    }
                    // Any other item under the point gets no menu.
                    if (gItem.HitTest(PtToView(ptPos)) != -1)
                    {
                        //右键点中项目对象
                        return;
                    }
                }
                //右键是点中文本框外区域
                popCommon.Show(pnlView, new Point(e.X, e.Y));
            }
        }
        #endregion
    }
}
