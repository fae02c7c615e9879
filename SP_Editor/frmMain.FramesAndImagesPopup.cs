/*
 * Context-menu handlers for the main editor form. They convert paragraph justification and text
 * direction across a range of pages, center selected objects, place and clear PageFrame items, and
 * resize pictures to one scale, plus a routine that re-applies page setup to the current page. The
 * range handlers read the menu item that raised the event to choose the pages: only the current
 * page, the pages after it, or every page in _pageItems. They show a progress bar and disable the
 * form while they loop, and call RefreshPreview for each page they visit. They share _pageItems,
 * _nCurrentPage, _selectedItems and _gItems, which the current-page handlers use as the current
 * page's item list, and the first selected item supplies the value applied everywhere. Edits on
 * the current page also invalidate pnlView through RegionToClient, so both the old and the new
 * area of each item are repainted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections;


using MyGraphics;
using PageSetup;
using FileTypeRegist;

namespace SP_Editor
{
    public partial class frmMain : Form
    {
        #region 子项目---段落转换
        #region 右键菜单---转换当前-向前-选择

        /// <summary>
        /// 设置当前段落
        /// </summary>
        private void popComTJ_Click(object sender, EventArgs e)
        {
            // The range defaults to every page, and the sender narrows it. With 5 pages and
            // current page 2, "current" gives 2..2, "back" gives 3..4, and any other sender gives
            // 0..4.
            int startpage = 0;
            int endpage = _pageItems.Count - 1;
            if (sender == popComTJCurrent)
            {
                startpage = endpage = _nCurrentPage;
            }
            else if (sender == popComTJBack)
            {
                startpage = _nCurrentPage + 1;
            }
            // The range is empty when "back" is chosen on the last page, or when there are no
            // pages (endpage is -1). In that case nothing is changed.
            if (startpage > endpage) 
            { 
                return; 
            }
            // The selection is the only source of the justification, so with nothing selected
            // there is nothing to apply.
            if (_selectedItems.Count == 0) 
                return;

            GPageItem pageitem = null;
            // The justification to apply comes from the first selected item, which must be
            // text; otherwise nothing is changed.
            if (((GBase)_selectedItems[0]).ObjectID != ObjectIDs.Text)
                return;
            // When justify is not Valid, the loop still visits every page and refreshes its
            // preview, but no text is touched.
            MyGraphics.Spacing justify = ((GText)_selectedItems[0]).GetTextJustification();
            // Number of pages in the range, used as the progress maximum. For pages 3..4 it is 2.
            int nAllpage = endpage - startpage + 1;

            // The progress label, label17, panel5 and the bar are all hidden again in the finally
            // block, whatever the outcome.
            labProgress.Visible = true;
            label17.Visible = true;
            panel5.Visible = true;
            progressBar1.Value = 1;
            progressBar1.Visible = true;
            progressBar1.Maximum = nAllpage;

            // The form stays disabled until the finally block, so an exception in the loop cannot
            // leave it unusable.
            this.Enabled = false;
            //短暂的时间内禁止用户操作软件，更断界面响应
            try
            {
                for (int pageidx = startpage; pageidx <= endpage; pageidx++)
                {
                    // The bar is set to the absolute page index, and only while that index is not
                    // above the range's page count. For pages 3..4 with a count of 2, it stays at
                    // its starting value of 1.
                    if (pageidx <= nAllpage)
                        progressBar1.Value = pageidx;
                    // Shows the pages finished before this one over the total, e.g. "0/2" then
                    // "1/2".
                    labProgress.Text = (pageidx - startpage).ToString() + "/" + nAllpage.ToString();
                    // The loop runs on the UI thread, so Update forces the labels to repaint now
                    // instead of after the handler returns.
                    label17.Update();
                    labProgress.Update();

                    pageitem = (GPageItem)_pageItems[pageidx];
                    // The current page is the one on screen, so it also collects a repaint region.
                    // Other pages only get their preview refreshed at the end of the iteration.
                    if (pageidx == _nCurrentPage)
                    {
                        // Starts empty. Each text item is united in before and after its change,
                        // so both its old and its new footprint are invalidated.
                        Region itemrgn = new Region(Rectangle.Empty);
                        foreach (GBase item in pageitem.GraphicsItems)
                        {
                            if (item.ObjectID == ObjectIDs.Text)
                            {
                                itemrgn.Union(item.GetRgn());
                                if (justify.Valid)
                                {
                                    GText t = (GText)item;
                                    // The UI language is given to the item before justification is
                                    // applied.
                                    t.Language = Language;
                                    try
                                    {
                                        // Justification is applied to all paragraphs of the item,
                                        // and the item is then re-centered according to its text
                                        // alignment.
                                        t.SetTextJustificationAll(justify.Value);
                                        if (t.textalign == TextAlign.Horizon)//横排
                                        {
                                            if (t.isDline)
                                            {
                                                // Each of the two lines is offset so it sits
                                                // centered in the page width: page left edge
                                                // (Offset.X + AppendWidth) plus half the free width,
                                                // minus the item position and the paragraph's own
                                                // inset. With Offset.X 10, AppendWidth 0, width 200,
                                                // paragraph width 100, Position.X 40 and Location.X
                                                // 40, this gives 10+50+0.5-40-0 = 20.
                                                t.doublelineOffsetWidth[0] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                                t.doublelineOffsetWidth[1] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                                            }
                                            // The horizontal move brings the item's left edge to
                                            // where it would be centered on the page, and it is
                                            // not moved vertically. With Offset.X 10, width 200,
                                            // t.Width 120 and Position.X 30, it moves by 10+40-30
                                            // = 20.
                                            t.EndDrag((int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.Width) / 2.0f - t.Position.X), 0);
                                        }
                                        else if (t.textalign == TextAlign.Vertical)
                                        {
                                            if (t.isDline)
                                            {
                                                // For vertical text, both line offsets are cleared
                                                // and EndDrag gets a zero offset, so the item is not
                                                // moved.
                                                t.doublelineOffsetWidth[0] = 0;
                                                t.doublelineOffsetWidth[1] = 0;
                                            }
                                            t.EndDrag(0, 0);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // An error here is reported in Chinese or English and the
                                        // loop goes on to the next item. For any other language
                                        // setting, nothing is shown.
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                    }
                                }
                                itemrgn.Union(item.GetRgn());
                            }
                        }
                        // The region is in page coordinates and is converted to client coordinates
                        // before pnlView is invalidated.
                        pnlView.Invalidate(RegionToClient(itemrgn));
                    }
                    else
                    {
                        foreach (GBase item in pageitem.GraphicsItems)
                        {
                            if (item.ObjectID == ObjectIDs.Text)
                            {
                                if (justify.Valid)
                                {
                                    GText t = (GText)item;
                                    t.Language = Language;
                                    try
                                    {
                                        t.SetTextJustificationAll(justify.Value);
                                        // When auto-select is on, the radio buttons and
                                        // cb_autoselect are set for each text item on non-current
                                        // pages. The index follows the sender: 1 for current, 2
                                        // for back, 0 otherwise.
                                        if (this.rb_autoselect.Checked == true)
                                        {
                                            rb_select.Checked = true;
                                            rb_autoselect.Checked = true;
                                            if (sender == popComTJCurrent)
                                            {
                                                cb_autoselect.SelectedIndex = 1;
                                            }
                                            else if (sender == popComTJBack)
                                            {
                                                cb_autoselect.SelectedIndex = 2;
                                            }
                                            else
                                            {
                                                cb_autoselect.SelectedIndex = 0;
                                            }
                                        }
                                        if (t.textalign == TextAlign.Horizon)
                                        {
                                            if (t.isDline)
                                            {
                                                t.doublelineOffsetWidth[0] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                                t.doublelineOffsetWidth[1] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                                            }
                                            t.EndDrag((int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - t.Width) / 2.0f - t.Position.X), 0);
                                        }
                                        else if (t.textalign == TextAlign.Vertical)
                                        {
                                            if (t.isDline)
                                            {
                                                t.doublelineOffsetWidth[0] = 0;
                                                t.doublelineOffsetWidth[1] = 0;
                                            }
                                            t.EndDrag(0, 0);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Unlike the current-page branch, an error here shows its
                                        // message and leaves the handler. The finally block still
                                        // restores the progress controls and the form, and no
                                        // later pages are processed.
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return;
                                        }
                                        if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Called for every page in the range, whether or not it held any text.
                    RefreshPreview(pageidx);
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-item handlers, such as a bad page index or
                // cast. The message follows the same language rule as above.
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (Language== LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                labProgress.Visible = false;
                label17.Visible = false;
                panel5.Visible = false;
                progressBar1.Visible = false;
                this.Enabled = true;
            }
        }
        #region 转换设置
        /// <summary>
        /// 设置当前文字方向
        /// </summary>
        private void popComTextDirection_Click(object sender, EventArgs e)
        {
            // Only a single selected text item can have its direction changed.
            if (_selectedItems.Count != 1) return;
            GBase item = (GBase)_selectedItems[0];
            if (item.ObjectID != ObjectIDs.Text)
            {
                return;
            }
            GText t = (GText)item;
            // The dialog starts from the item's current direction settings.
            frmTextDirection frm = new frmTextDirection();
            frm.VerticalText = t.VerticalText;
            frm.VerticalType = t.VerticalType;
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // The region is taken before the change and united with the one after, so the area
                // the text leaves is repainted too.
                Region itemrgn = t.GetRgn();
                // Only this one item is changed. The range-wide conversion is in popComTD_Click.
                t.SetDirectionQuiet(frm.VerticalText, frm.VerticalType);
                itemrgn.Union(t.GetRgn());
                pnlView.Invalidate(RegionToClient(itemrgn));
                
                RefreshPreview(_nCurrentPage);
            }
        }
        #endregion
        /// <summary>
        /// 设置转换设置信息
        /// </summary>
        private void popComTD_Click(object sender, EventArgs e)
        {
            // judgeIndex tells CheckSupSub which range is being converted: 0 for all pages, 1 for
            // the current page, 3 for the pages after it.
            int startpage = 0;
            int endpage = _pageItems.Count - 1;
            int judgeIndex = 0;
            if (sender == popComTDCurrent)
            {
                startpage = endpage = _nCurrentPage;
                judgeIndex = 1;
            }
            else if (sender == popComTDBack)
            {
                startpage = _nCurrentPage + 1;
                judgeIndex = 3;
            }
            if (startpage > endpage) 
            { 
                return; 
            }
            if (_selectedItems.Count == 0) return;

            // When CheckSupSub reports true, only a warning is shown and no page is changed.
            if (CheckSupSub(judgeIndex) == true)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                GBase item = (GBase)_selectedItems[0];
                if (item.ObjectID != ObjectIDs.Text)
                {
                    return;
                }
                GText t = (GText)item;
                GPageItem pageitem = null;
                // The direction is read once from the first selected item and then applied to
                // every text item on every page in the range.
                bool vertical = t.VerticalText;
                VerticalTextType type = t.VerticalType;
                // The visible page is saved here because the loop calls SetCurrentPage for each
                // page. It is restored after the loop.
                int CurrentPage = _nCurrentPage;
                int nAllpage = endpage - startpage + 1;

                labProgress.Visible = true;
                label17.Visible = true;
                panel5.Visible = true;
                progressBar1.Value = 1;
                progressBar1.Visible = true;
                progressBar1.Maximum = nAllpage;

                this.Enabled = false;
                //短暂的时间内禁止用户操作软件，更断界面响应
                try
                {
                    for (int pageidx = startpage; pageidx <= endpage; pageidx++)
                    {
                        if (pageidx <= nAllpage)
                            progressBar1.Value = pageidx;
                        labProgress.Text = (pageidx - startpage).ToString() + "/" + nAllpage.ToString();
                        label17.Update();
                        labProgress.Update();

                        pageitem = (GPageItem)_pageItems[pageidx];
                        // The page is made current before the branch below compares pageidx with
                        // _nCurrentPage.
                        SetCurrentPage(pageidx);
                        if (pageidx == _nCurrentPage)
                        {
                            Region itemrgn = new Region(Rectangle.Empty);
                            foreach (GBase item1 in pageitem.GraphicsItems)
                            {
                                if (item1.ObjectID == ObjectIDs.Text)
                                {
                                    itemrgn.Union(item1.GetRgn());
                                    ((GText)item1).SetDirection(vertical, type, false, pageidx);
                                    // GText.RecordFont is indexed by page, so each visited page's
                                    // record gets the new direction as well as its text items.
                                    GText.RecordFont[pageidx].Vertical = vertical;
                                    GText.RecordFont[pageidx].VerticalType = type;
                                    GPageItem curpageitem = (GPageItem)_pageItems[_nCurrentPage];
                                    // Centering is applied through item1, the text on the page
                                    // being visited.
                                    GText gt = (GText)item1;
                                    int x = 0;
                                    if (gt.textalign == TextAlign.Horizon)
                                    {
                                        if (gt.isDline)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - gt.paragraphitem[0].Width) / 2.0f + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - gt.paragraphitem[1].Width) / 2.0f + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                        }
                                        // Horizontal text is centered across the page width, using
                                        // the same formula as in popComTJ_Click.
                                        x = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - gt.Width) / 2.0f - gt.Position.X);
                                    }
                                    else if (gt.textalign == TextAlign.Vertical)
                                    {
                                        if (gt.isDline)
                                        {
                                            gt.doublelineOffsetWidth[0] = 0;
                                            gt.doublelineOffsetWidth[1] = 0;
                                        }
                                        // Vertical text is not centered horizontally. Its left
                                        // edge goes 3 units inside the page's left edge: with
                                        // Offset.X 10, AppendWidth 0 and Position.X 50, x =
                                        // 10+3-50 = -37.
                                        x = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + 3.0f - gt.Position.X);
                                    }
                                    // Text of either alignment is centered vertically, with
                                    // rounding. With Offset.Y 0, height 300, item height 100 and
                                    // Position.Y 20, y1 = 0+100-20+0.5 → 80.
                                    int y1 = (int)(curpageitem.Offset.Y + (curpageitem.PageSize.Height - gt.Height) / 2.0f - gt.Position.Y + 0.5f);
                                    gt.EndDrag(x, y1);
                                    // After the move, focus goes back to the text being edited, if
                                    // any, and then to the view.
                                    if (_curGText != null) _curGText.ReFocus();
                                    SetFocus2View();
                                    itemrgn.Union(item1.GetRgn());
                                }
                            }
                            pnlView.Invalidate(RegionToClient(itemrgn));
                        }
                        else
                        {
                            foreach (GBase item1 in pageitem.GraphicsItems)
                            {
                                if (item1.ObjectID == ObjectIDs.Text)
                                {
                                    ((GText)item1).SetDirection(vertical, type, false, pageidx);
                                    GText.RecordFont[pageidx].Vertical = vertical;
                                    GText.RecordFont[pageidx].VerticalType = type;
                                    GPageItem curpageitem = (GPageItem)_pageItems[_nCurrentPage];
                                    int x = 0;
                                    // In this branch the offsets are computed from and applied to
                                    // _curGText, while item1 only receives the direction change
                                    // and RecordFont update.
                                    if(_curGText.textalign == TextAlign.Horizon)
                                    {
                                        if (_curGText.isDline)
                                        {
                                            _curGText.doublelineOffsetWidth[0] = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2.0f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                                            _curGText.doublelineOffsetWidth[1] = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2.0f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                                        }
                                        x = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + (curpageitem.PageSize.Width - _curGText.Width) / 2.0f - _curGText.Position.X);
                                    }
                                    else if(_curGText.textalign == TextAlign.Vertical)
                                    {
                                        if (_curGText.isDline)
                                        {
                                            _curGText.doublelineOffsetWidth[0] = 0;
                                            _curGText.doublelineOffsetWidth[1] = 0;
                                        }
                                        x = (int)(curpageitem.Offset.X + curpageitem.AppendWidth + 3.0f - _curGText.Position.X);
                                    }
                                    int y1 = (int)(curpageitem.Offset.Y + (curpageitem.PageSize.Height - _curGText.Height) / 2.0f - _curGText.Position.Y + 0.5f);
                                    _curGText.EndDrag(x, y1);
                                    if (_curGText != null) _curGText.ReFocus();
                                    SetFocus2View();
                                }
                            }
                        }
                        // Each page's preview is rebuilt after its texts change.
                        RefreshPreview(pageidx);
                    }
                }
                catch (Exception ex)
                {
                    // Errors stop the loop. The catch does not rethrow, so the page restore below
                    // still runs.
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    labProgress.Visible = false;
                    label17.Visible = false;
                    panel5.Visible = false;
                    progressBar1.Visible = false;
                    this.Enabled = true;
                }

                // Restores the page that was visible before the loop and repaints the whole view.
                SetCurrentPage(CurrentPage);
                pnlView.Invalidate();
            }
        }
        #endregion
        #endregion

        #region 子项目---对象居中操作
        /// <summary>
        /// 选择所有对象水平垂直居中
        /// </summary>
        private void popComCenterSelected_Click(object sender, EventArgs e)
        {
            // An empty page has nothing to center.
            if (_gItems.Count == 0) 
                return;

            // Serializes this handler with any other code that locks the form instance.
            lock (this)
            {
                // An active text edit is closed first. If the edited text ended up empty, it is
                // removed from the page and the selection is cleared, and the paste buttons are
                // then updated.
                if (_curGText != null)
                {
                    EnableTools(true);
                    _curGText.EndEdit();
                    if (_curGText.Length == 0)
                    {
                        _gItems.Remove(_curGText);
                        SetSelectedItems(null, Keys.None);
                    }
                    _curGText = null;
                    tsbTextVertical.Checked = false;

                    mniEditPaste.Enabled = CanPaste();
                    tsbComPaste.Enabled = mniEditPaste.Enabled;
                }

                {

                    // offsetval becomes the largest width (PageDirection true) or height of all
                    // items on the page, not just the selected ones. It sets the extent of the
                    // band along that axis in which items are centered.
                    float offsetval = 0;
                    GBase item = null;
                    for (int i = 0; i < _gItems.Count; i++)
                    {
                        item = (GBase)_gItems[i];
                        if (_pgSetup.PageDirection)
                        {
                            offsetval = Math.Max(offsetval, item.GetBound().Width);
                        }
                        else
                        {
                            offsetval = Math.Max(offsetval, item.GetBound().Height);
                        }
                    }

                    Region rgn = new Region(Rectangle.Empty);

                    // With several subpages shown separately, each selected item is centered in a
                    // subpage cell instead of on the whole page.
                    if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                    {
                        List<Rectangle> cellRectList = new List<Rectangle>();
                        // A cell is the valid subpage size with one dimension replaced by
                        // offsetval, rounded. 120.4 becomes 120.
                        Size size = _pgSetup.GetSubPageValidSize().ToSize();
                        if (_pgSetup.PageDirection)
                        {
                            size.Width = (int)(offsetval + 0.5f);
                        }
                        else
                        {
                            size.Height = (int)(offsetval + 0.5f);
                        }

                        for (int i = 0; i < _pgSetup.SubPageCount; ++i)
                        {
                            // Subpage locations are shifted by the page margin to match item
                            // coordinates.
                            Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(i)), size);
                            rect.Offset(_ptMargin);
                            cellRectList.Add(rect);
                        }

                        int cx = 0, cy = 0;
                        int cellIndex = 0;
                        Point po = Point.Empty;
                        Rectangle boundRect = new Rectangle();
                        Rectangle itemRect = new Rectangle();
                        for (int i = 0; i < _selectedItems.Count; ++i)
                        {
                            item = (GBase)_selectedItems[i];
                            itemRect = item.GetBound();
                            // An item goes into the first cell its bounds intersect. The move is
                            // the cell center minus the item center. For cell (100,50,120,200),
                            // cx=160 and cy=150, so an item centered at (130,140) moves by
                            // (30,10).
                            for (cellIndex = 0; cellIndex < cellRectList.Count; ++cellIndex)
                            {
                                boundRect = cellRectList[cellIndex];
                                if (boundRect.IntersectsWith(itemRect))
                                {
                                    rgn.Union(RegionToClient(item.GetRgn()));
                                    cx = boundRect.X + boundRect.Width / 2;
                                    cy = boundRect.Y + boundRect.Height / 2;
                                    po = item.Center;
                                    item.EndDrag(cx - po.X, cy - po.Y);
                                    // Lets pending window messages run between moves.
                                    Application.DoEvents();
                                    rgn.Union(RegionToClient(item.GetRgn()));
                                    break;
                                }
                            }
                            // An item that meets no cell is centered in the first cell.
                            if (cellIndex == cellRectList.Count)
                            {
                                boundRect = cellRectList[0];
                                rgn.Union(RegionToClient(item.GetRgn()));
                                cx = boundRect.X + boundRect.Width / 2;
                                cy = boundRect.Y + boundRect.Height / 2;
                                po = item.Center;
                                item.EndDrag(cx - po.X, cy - po.Y);
                                rgn.Union(RegionToClient(item.GetRgn()));
                            }
                        }
                    }
                    else
                    {
                        // Target point for the whole page: half of offsetval along the
                        // PageDirection axis and half the page size along the other. With margin
                        // (20,20), zero offset, offsetval 100 and page height 800, it is (70,420).
                        int x = _ptMargin.X + _ptOffset.X + (int)(offsetval / 2);
                        int y = _ptMargin.Y + _ptOffset.Y + _pgSetup.GetRealPageSeizeInPoint().Height / 2;
                        if (!_pgSetup.PageDirection)
                        {
                            x = _ptMargin.X + _ptOffset.X + _pgSetup.GetRealPageSeizeInPoint().Width / 2;
                            y = _ptMargin.Y + _ptOffset.Y + (int)(offsetval / 2);
                        }

                        Point po = Point.Empty;
                        for (int i = 0; i < _selectedItems.Count; i++)
                        {
                            item = (GBase)_selectedItems[i];
                            rgn.Union(RegionToClient(item.GetRgn()));
                            po = item.Center;
                            item.EndDrag(x - po.X, y - po.Y);
                            rgn.Union(RegionToClient(item.GetRgn()));
                        }
                    }
                    // The accumulated region already holds client coordinates, since each part was
                    // converted when added.
                    pnlView.Invalidate(rgn);
                }

                RefreshPreview(_nCurrentPage);
                // UpdataPageLen always returns false, so nothing further happens here.
                UpdataPageLen();
            }
        }
        #endregion

        #region 子项目---界面标签
        /// <summary>
        /// 对选中界面标签进行自动排列
        /// </summary>
        private void popPageFrameAuto_Click(object sender, EventArgs e)
        {
            // By default the frames fill the current page's valid area.
            GPageItem pageitem = (GPageItem)_pageItems[_nCurrentPage];
            PointF location = pageitem.PageValidRect.Location;
            SizeF size = pageitem.PageValidSize;

            // With several separate subpages, the user picks one and the frames fill that
            // subpage's valid area, shifted by the margin. Cancelling changes nothing.
            if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
            {
                frmSubPageSelecter frm = new frmSubPageSelecter();
                frm.SubPageCount = _pgSetup.SubPageCount;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    location = _pgSetup.GetSubPageLocation(frm.SelectedSubPageIndex);
                    location.X += _ptMargin.X;
                    location.Y += _ptMargin.Y;
                    size = _pgSetup.GetSubPageValidSize();
                }
                else
                {
                    return;
                }
            }

            GBase item = null;
            Region rgn = new Region(Rectangle.Empty);
            //set new position and size
            for (int i = 0; i < _selectedItems.Count; i++)
            {
                item = (GBase)_selectedItems[i];
                // Only selected PageFrame items are moved and resized. Other selected objects are
                // left alone.
                if (item.ObjectID == ObjectIDs.PageFrame)
                {
                    rgn.Union(item.GetRgn());
                    ((PageFrame)item).Position = location;
                    ((PageFrame)item).Size = size;
                    rgn.Union(item.GetRgn());
                }
            }
            // UpdataPageLen always returns false, so the invalidation always runs.
            if (!UpdataPageLen())
                pnlView.Invalidate(RegionToClient(rgn));
            RefreshPreview(_nCurrentPage);
        }
        /// <summary>
        /// 清除所有界面标签
        /// </summary>
        private void popPageFrameClearAll_Click(object sender, EventArgs e)
        {
            // Every PageFrame on every page is removed. Each list is walked backward so RemoveAt
            // does not shift items that have not been visited yet.
            ArrayList pageItems = null;
            for (int pageindex = 0; pageindex < _pageItems.Count; pageindex++)
            {
                pageItems = ((GPageItem)_pageItems[pageindex]).GraphicsItems;
                for (int i = pageItems.Count - 1; i >= 0; i--)
                {
                    GBase item = (GBase)pageItems[i];
                    if (item.ObjectID == ObjectIDs.PageFrame)
                    {
                        pageItems.RemoveAt(i);
                    }
                }
            }
            // The selection is cleared because it may hold removed frames. Cut and copy are
            // disabled, and paste follows CanPaste. Previews are not refreshed here.
            pnlView.Invalidate();
            _selectedItems.Clear();
            SetCutCopyPasteState(false, false, CanPaste());
        }
        /// <summary>
        /// 清除当前页中的所有标签
        /// </summary>
        private void popPageFrameClearCurrent_Click(object sender, EventArgs e)
        {
            // Removes the PageFrame items from the current page's list, walking backward for the
            // same index reason, and collects their area for repainting.
            Region rgn = new Region(Rectangle.Empty);
            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                GBase item = (GBase)_gItems[i];
                if (item.ObjectID == ObjectIDs.PageFrame)
                {
                    rgn.Union(item.GetRgn());
                    _gItems.RemoveAt(i);
                }
            }
            pnlView.Invalidate(RegionToClient(rgn));
            _selectedItems.Clear();
            SetCutCopyPasteState(false, false, CanPaste());
        }
        /// <summary>
        /// 清除背面页中的所有标签
        /// </summary>
        private void popPageFrameClearBack_Click(object sender, EventArgs e)
        {
            // Removes PageFrame items from the pages after the current one. refresh limits
            // RefreshPreview to pages that actually lost a frame, and it is reset for the next
            // page.
            ArrayList pageItems = null;
            bool refresh = false;
            for (int pageindex = _nCurrentPage + 1; pageindex < _pageItems.Count; pageindex++)
            {
                pageItems = ((GPageItem)_pageItems[pageindex]).GraphicsItems;
                for (int i = pageItems.Count - 1; i >= 0; i--)
                {
                    GBase item = (GBase)pageItems[i];
                    if (item.ObjectID == ObjectIDs.PageFrame)
                    {
                        pageItems.RemoveAt(i);
                        refresh = true;
                    }
                }
                if (refresh)
                {
                    RefreshPreview(pageindex);
                    refresh = false;
                }
            }
            // The selection is not cleared here, since only pages after the current one change.
            pnlView.Invalidate();
        }
        #endregion

        #region 子项目---图片与PictureBox缩放

        /// <summary>
        /// 对选中的图片所有页相等缩放
        /// </summary>
        private void popImgScaleAll_Click(object sender, EventArgs e)
        {
            // Exactly one Picture or Barbola item must be selected. It supplies the scale.
            if (_selectedItems.Count != 1) return;
            GBase item = (GBase)_selectedItems[0];
            if (item.ObjectID != ObjectIDs.Picture && item.ObjectID != ObjectIDs.Barbola)
            {
                return;
            }
            // The scale is display size over image pixel size on each axis, as float division. A
            // 600x300 image shown at 300x150 gives 0.5 x 0.5.
            SizeF ratio = new SizeF();
            if (item.ObjectID == ObjectIDs.Barbola)
            {
                GBarbola _gb = (GBarbola)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            else if (item.ObjectID == ObjectIDs.Picture)
            {
                GImage _gb = (GImage)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            ArrayList pageItems = null;
            bool refresh = false;
            // Every Picture and Barbola on every page is resized to its own image size times that
            // scale. A 400x200 image becomes 200x100, and both kinds get the same scale whichever
            // kind was selected.
            for (int pageindex = 0; pageindex < _pageItems.Count; pageindex++)
            {
                pageItems = ((GPageItem)_pageItems[pageindex]).GraphicsItems;
                for (int i = pageItems.Count - 1; i >= 0; i--)
                {
                    item = (GBase)pageItems[i];
                    if (item.ObjectID == ObjectIDs.Barbola)
                    {
                        GBarbola _gb = (GBarbola)item;
                        _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                        refresh = true;
                    }
                    else if (item.ObjectID == ObjectIDs.Picture)
                    {
                        GImage _gb = (GImage)item;
                        _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                        refresh = true;
                    }
                }
                // Only pages holding a resized image get their preview rebuilt.
                if (refresh)
                {
                    RefreshPreview(pageindex);
                    refresh = false;
                }
            }
            pnlView.Invalidate();
        }
        /// <summary>
        /// 对选中的图片当前页相等缩放
        /// </summary>
        private void popImgScaleCurrent_Click(object sender, EventArgs e)
        {
            // Same selection rule and scale as popImgScaleAll_Click, but only the current page's
            // items are resized.
            if (_selectedItems.Count != 1) return;
            GBase item = (GBase)_selectedItems[0];
            if (item.ObjectID != ObjectIDs.Picture && item.ObjectID != ObjectIDs.Barbola)
            {
                return;
            }
            SizeF ratio = new SizeF();
            if (item.ObjectID == ObjectIDs.Barbola)
            {
                GBarbola _gb = (GBarbola)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            else if (item.ObjectID == ObjectIDs.Picture)
            {
                GImage _gb = (GImage)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                item = (GBase)_gItems[i];
                if (item.ObjectID == ObjectIDs.Barbola)
                {
                    GBarbola _gb = (GBarbola)item;
                    _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                }
                else if (item.ObjectID == ObjectIDs.Picture)
                {
                    GImage _gb = (GImage)item;
                    _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                }
            }
            // UpdataPageLen always returns false, so the preview and view are always refreshed.
            if (!UpdataPageLen())
            {
                RefreshPreview(_nCurrentPage);
                pnlView.Invalidate();
            }
        }
        /// <summary>
        /// 对选中的图片到背面页相同位置缩放
        /// </summary>
        private void popImgScaleBack_Click(object sender, EventArgs e)
        {
            // Same scale as popImgScaleAll_Click. It is applied only to pages after the current
            // one, so the selected item and its page keep their sizes.
            if (_selectedItems.Count != 1) return;
            GBase item = (GBase)_selectedItems[0];
            if (item.ObjectID != ObjectIDs.Picture && item.ObjectID != ObjectIDs.Barbola)
            {
                return;
            }
            SizeF ratio = new SizeF();
            if (item.ObjectID == ObjectIDs.Barbola)
            {
                GBarbola _gb = (GBarbola)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            else if (item.ObjectID == ObjectIDs.Picture)
            {
                GImage _gb = (GImage)item;
                ratio.Width = _gb.Size.Width / _gb.Image.Width;
                ratio.Height = _gb.Size.Height / _gb.Image.Height;
            }
            ArrayList pageItems = null;
            bool refresh = false;
            for (int pageindex = _nCurrentPage + 1; pageindex < _pageItems.Count; pageindex++)
            {
                pageItems = ((GPageItem)_pageItems[pageindex]).GraphicsItems;
                for (int i = pageItems.Count - 1; i >= 0; i--)
                {
                    item = (GBase)pageItems[i];
                    if (item.ObjectID == ObjectIDs.Barbola)
                    {
                        GBarbola _gb = (GBarbola)item;
                        _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                        refresh = true;
                    }
                    else if (item.ObjectID == ObjectIDs.Picture)
                    {
                        GImage _gb = (GImage)item;
                        _gb.Size = new SizeF(_gb.Image.Width * ratio.Width, _gb.Image.Height * ratio.Height);
                        refresh = true;
                    }
                }
                if (refresh)
                {
                    RefreshPreview(pageindex);
                    refresh = false;
                }
            }
            pnlView.Invalidate();
        }
        #endregion

        #region 视图

        /// <summary>
        /// Always returns false. Callers treat false as "the view has not been refreshed" and do
        /// their own invalidation.
        /// </summary>
        private bool UpdataPageLen()
        {
            return false;
        }
        /// <summary>
        /// Re-applies the current page setup to the current page and its text items, then repaints
        /// and resets the scroll range.
        /// </summary>
        private void RefreshPageSetup()
        {
            GPageItem pageitem = null;
            // The page's old area is captured before its setup changes, so it can be repainted
            // with the new area.
            pageitem = (GPageItem)_pageItems[_nCurrentPage];
            Region rgn = pageitem.GetPageRgn();
            //重设所有参数
            pageitem.PageSetup = _pgSetup.Clone();
            // Pages are stacked vertically with a margin between them: y = margin + (margin + page
            // height) × page index. With margin (20,20), height 800 and page 2, the offset is (20,
            // 1660).
            pageitem.Offset = new System.Drawing.PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + pageitem.Size.Height) * _nCurrentPage);
            foreach(GBase item in pageitem.GraphicsItems)
            {
                if(item.ObjectID==ObjectIDs.Text)
                {
                    GText gText = (GText)item;
                    // Text items keep their own copies of page offset, margin and valid size, so
                    // they are updated here to match the page.
                    gText.PageOffset = new PointF( pageitem.Offset.X + pageitem.AppendWidth,pageitem.Offset.Y);
                    gText.PageMargin = pageitem.PageMargin;
                    gText.PageValidSize= pageitem.PageValidSize;
                }
            }
            rgn.Union(pageitem.GetPageRgn());
            // The union of the old and new page areas is invalidated, and the scroll range is
            // reset because the page size may have changed.
            InvalidateView(rgn);
            ResetViewScrollRang();
        }
        #endregion
    }
}
