/*
 * Implements the main form's popup commands for text justification, text direction, centering the
 * selection, fitting or clearing page frames, and rescaling images. The multi-page commands choose
 * a page range from the menu item that raised the event: the current page, the pages after it, or
 * all pages. While they loop they show a progress bar, disable the form and call RefreshPreview
 * for each page, and a finally block restores the UI. Edits on the visible page invalidate only
 * the union of each item's region before and after the change, converted through RegionToClient,
 * while edits on other pages only refresh their preview.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using MyGraphics;
using PageSetup;
using FileTypeRegist;
using SevenZip.Compression.LZMA;
using System.Resources;
using PrintSetup;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region Method

        /// <summary>
        /// The sender picks the range: popComTJCurrent limits it to _nCurrentPage, popComTJBack
        /// starts at the page after it, and any other sender covers pages 0 to Count-1.
        /// </summary>
        private void popComTJ_Click(object sender, System.EventArgs e)
        {
            int from = 0;
            int to = _pageItems.Count - 1;

            if (sender == this.popComTJCurrent)
            {
                from = to = _nCurrentPage;
            }
            else if (sender == this.popComTJBack)
            {
                from = _nCurrentPage + 1;
            }

            // Returns on an empty range. For example, popComTJBack with 5 pages and current page 4
            // gives from 5 and to 4.
            if (from > to)
                return;
            if (_selectedItems.Count == 0)
                return;
            GPageItem workPage = null;
            // The first selected item, which must be text, supplies the justification. It is
            // applied to every text on every page in the range, and nothing is applied when Valid
            // is false.
            if (((GBase)_selectedItems[0]).ObjectID != ObjectIDs.OBJ_Text)
                return;
            // The spacing is read once before the loop, so every page in the range receives the
            // same value even as texts are re-justified.
            MyGraphics.Spacing tj = ((GText)_selectedItems[0]).GetTextJustification();
            // The range is inclusive, so from 2 to 5 counts 4 pages. This count is the progress
            // bar's Maximum and the label's denominator.
            int nAllPage = to - from + 1;
            #region 状态状态设置
            // Shows the progress widgets and disables the form before any page is touched. The
            // finally block hides them and re-enables the form even if an exception escapes the
            // loop.
            this.labProgress.Visible = true;
            this.label17.Visible = true;
            this.panel5.Visible = true;
            progressBar1.Value = 1;
            progressBar1.Visible = true;
            progressBar1.Maximum = nAllPage;
            this.Enabled = false;
            #endregion
            try
            {

                for (int i = from; i <= to; i++)
                {
                    // The bar's Value is the page index itself, set only while it does not exceed
                    // Maximum. When a following-pages range starts beyond nAllPage, the bar stays
                    // at 1.
                    if (i <= nAllPage)
                    {
                        progressBar1.Value = i;
                    }
                    // Shows pages finished relative to the start of the range. With from = 3, the
                    // first pass shows "0/n".
                    labProgress.Text = (i - from).ToString() + "/" + nAllPage.ToString();
                    // Forces the label to repaint now, because the loop runs on the UI thread and
                    // no paint messages are handled until it ends.
                    label17.Update();
                    labProgress.Update();

                    workPage = (GPageItem)_pageItems[i];
                    // For the visible page, each text's old region is collected before it changes
                    // and again after, so only the affected area is repainted.
                    if (i == _nCurrentPage)
                    {
                        // Starts from an empty region so that only text items add to the area that
                        // is invalidated.
                        Region rgn = new Region(Rectangle.Empty);
                        for (int iItem = 0; iItem < workPage.GraphicsItems.Count; iItem++)
                        {
                            GBase gb = (GBase)workPage.GraphicsItems[iItem];
                            if (gb.ObjectID == ObjectIDs.OBJ_Text)
                            {
                                rgn.Union(gb.GetRgn());
                                if (tj.Valid != false)
                                {
                                    GText t = (GText)gb;
                                    if (t != null)
                                    {
                                        t.Language = Language;
                                        try
                                        {
                                            // Applies the captured spacing to the whole text. The
                                            // steps that follow then re-position the text
                                            // according to its textalign.
                                            t.SetTextJustificationAll(tj.Value);
                                            // Justify centres the text horizontally in the page:
                                            // page left (Offset.X + AppendWidth) plus half the
                                            // free width, minus the current X. For example, left
                                            // 100, width 600, text width 200 and X 150 give 100 +
                                            // 200 - 150 = 150, moving the text to 300–500.
                                            if (t.textalign == TextAlign.Justify)
                                            {
                                                // For a double-line text, each line gets its own
                                                // offset. The Position.X terms cancel, leaving page
                                                // left + (page width - line width)/2 + 0.5 - line X,
                                                // truncated to int. For example, 100 + (600-300)/2 +
                                                // 0.5 - 120 = 130.
                                                if (t.isDline)
                                                {
                                                    t.doublelineOffsetWidth[0] = (int)((workPage.Offset.X + workPage.AppendWidth) + (workPage.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                                    t.doublelineOffsetWidth[1] = (int)((workPage.Offset.X + workPage.AppendWidth) + (workPage.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                                                }
                                                // The vertical offset is 0, so justification moves
                                                // the text only along X.
                                                t.EndDrag((int)(workPage.Offset.X + workPage.AppendWidth + (workPage.PageSize.Width - t.Width) / 2.0f - t.Position.X), 0);

                                            }
                                            else if (t.textalign == TextAlign.Left)
                                            {
                                                // Left alignment clears both per-line offsets of a
                                                // double-line text and calls EndDrag with a zero
                                                // move.
                                                if (t.isDline)
                                                {
                                                    t.doublelineOffsetWidth[0] = 0;
                                                    t.doublelineOffsetWidth[1] = 0;
                                                }

                                                t.EndDrag(0, 0);
                                            }

                                        }
                                        catch (Exception ee)
                                        {
                                            // An error on the visible page is reported and the
                                            // loop goes on to the next text. A message is shown
                                            // only for LAN_CHS and LAN_EN; any other language
                                            // passes silently.
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, ee.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                            else if (Language == LanguageDef.LAN_EN)
                                            {
                                                MessageBox.Show(this, ee.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            }
                                        }
                                    }

                                }
                                // Adds the region again after the change so that both the old and
                                // the new extents get invalidated.
                                rgn.Union(gb.GetRgn());
                            }
                        }
                        // The region is in page coordinates and is converted with RegionToClient
                        // before pnlView is invalidated.
                        this.pnlView.Invalidate(RegionToClient(rgn));
                    }
                    else
                    {
                        // Pages other than the visible one are not drawn in pnlView, so they are
                        // only re-justified here and refreshed through RefreshPreview below.
                        foreach (GBase gb in workPage.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.OBJ_Text)
                            {
                                if (tj.Valid != false)
                                {
                                    GText t = (GText)gb;
                                    if (t != null)
                                    {
                                        t.Language = Language;
                                        try
                                        {
                                            t.SetTextJustificationAll(tj.Value);
                                            // When auto-select is on, checking rb_select and then
                                            // rb_autoselect again ends with rb_autoselect checked.
                                            // The combo index records the range used: 1 for
                                            // current, 2 for following, 0 for all. This runs for
                                            // each text on a non-visible page.
                                            if (rb_autoselect.Checked == true)
                                            {
                                                rb_select.Checked = true;
                                                rb_autoselect.Checked = true;

                                                if (sender == this.popComTJCurrent)
                                                {
                                                    this.cb_autoselect.SelectedIndex = 1;
                                                }
                                                else if (sender == this.popComTJBack)
                                                {
                                                    this.cb_autoselect.SelectedIndex = 2;
                                                }
                                                else
                                                {
                                                    this.cb_autoselect.SelectedIndex = 0;
                                                }
                                            }

                                            // Same horizontal re-alignment as on the visible page:
                                            // Justify centres the text and each double line, and
                                            // Left zeroes the line offsets.
                                            if (t.textalign == TextAlign.Justify)
                                            {
                                                if (t.isDline)
                                                {
                                                    t.doublelineOffsetWidth[0] = (int)((workPage.Offset.X + workPage.AppendWidth) + (workPage.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                                    t.doublelineOffsetWidth[1] = (int)((workPage.Offset.X + workPage.AppendWidth) + (workPage.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                                                }

                                                t.EndDrag((int)(workPage.Offset.X + workPage.AppendWidth + (workPage.PageSize.Width - t.Width) / 2.0f - t.Position.X), 0);

                                            }
                                            else if (t.textalign == TextAlign.Left)
                                            {
                                                if (t.isDline)
                                                {
                                                    t.doublelineOffsetWidth[0] = 0;
                                                    t.doublelineOffsetWidth[1] = 0;
                                                }

                                                t.EndDrag(0, 0);
                                            }

                                        }
                                        catch (Exception ee)
                                        {
                                            // Unlike the visible-page branch, an error here ends
                                            // the whole command through return, and the finally
                                            // block still restores the UI. For a language other
                                            // than LAN_CHS or LAN_EN, the loop continues.
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, ee.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                return;
                                            }
                                            else if (Language == LanguageDef.LAN_EN)
                                            {
                                                MessageBox.Show(this, ee.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                                return;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }

                    // Regenerates the preview of page i after all of its texts have been handled.
                    RefreshPreview(i);
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught per text stops the remaining pages and is reported in
                // the current language.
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
                this.labProgress.Visible = false;
                this.label17.Visible = false;
                this.panel5.Visible = false;

                progressBar1.Visible = false;
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Requires exactly one selected item, and it must be text. The dialog starts with that
        /// text's vertical flag and type; Cancel changes nothing.
        /// </summary>
        private void popComTextDirection_Click(object sender, System.EventArgs e)
        {
            if (_selectedItems.Count != 1)
                return;
            GBase curItem = (GBase)_selectedItems[0];
            if (curItem.ObjectID != ObjectIDs.OBJ_Text)
                return;
            GText text = (GText)curItem;
            frmTextDirection dlg = new frmTextDirection();
            dlg.VerticalText = text.VerticalText;
            dlg.VerticalType = text.VerticalType;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Captures the region before the direction change, then unions it with the region
                // after, so the invalidation covers both layouts.
                Region rgn = text.GetRgn();
                text.SetDirectionQuiet(dlg.VerticalText, dlg.VerticalType);
                rgn.Union(text.GetRgn());
                this.pnlView.Invalidate(RegionToClient(rgn));
                // Only the current page's preview is refreshed, because only the selected text
                // changed.
                RefreshPreview(_nCurrentPage);
            }
        }

        /// <summary>
        /// Uses the same range rules as justification. flag encodes the range for CheckSupSub: 1
        /// current, 3 following, 0 all.
        /// </summary>
        private void popComTD_Click(object sender, System.EventArgs e)
        {
            int from = 0;
            int to = _pageItems.Count - 1;
            int flag = 0;

            if (sender == this.popComTDCurrent)
            {
                from = to = _nCurrentPage;
                flag = 1;
            }
            else if (sender == this.popComTDBack)
            {
                from = _nCurrentPage + 1;
                flag = 3;
            }

            if (from > to)
                return;
            if (_selectedItems.Count == 0)
                return;
            // The superscript/subscript check runs before the selected item's type is checked. A
            // true result shows a warning and applies nothing.
            if ( CheckSupSub(flag) )
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return;
            }
            // The direction and vertical type come from the first selected item, which must be
            // text; they are then applied to every text in the range.
            GBase curItem = (GBase)_selectedItems[0];
            if (curItem.ObjectID != ObjectIDs.OBJ_Text)
                return;
            GText text = (GText)curItem;

            GPageItem workPage = null;
            bool vertical = text.VerticalText;
            VerticalTextType type = text.VerticalType;
            // The loop switches the current page with SetCurrentPage for every page, so the
            // starting page is saved here and restored after the finally block.
            int nOldPage = _nCurrentPage;
            int nAllPage = to - from + 1;
            #region 状态状态设置
            this.labProgress.Visible = true;
            this.label17.Visible = true;
            this.panel5.Visible = true;
            progressBar1.Value = 1;
            progressBar1.Visible = true;
            progressBar1.Maximum = nAllPage;
            this.Enabled = false;
            #endregion
            try
            {

                for (int i = from; i <= to; i++)
                {
                    if (i <= nAllPage)
                    {
                        progressBar1.Value = i;
                    }
                    labProgress.Text = (i - from).ToString() + "/" + nAllPage.ToString();
                    label17.Update();
                    labProgress.Update();

                    workPage = (GPageItem)_pageItems[i];
                    // Makes page i current before the branch below, which compares i with
                    // _nCurrentPage after this call.
                    SetCurrentPage(i);
                    if (i == _nCurrentPage) // Is current page
                    {
                        Region rgn = new Region(Rectangle.Empty);
                        for (int iItem = 0; iItem < workPage.GraphicsItems.Count; iItem++)
                        {
                            GBase gb = (GBase)workPage.GraphicsItems[iItem];
                            if (gb.ObjectID == ObjectIDs.OBJ_Text)
                            {
                                rgn.Union(gb.GetRgn());
                                ((GText)gb).SetDirection(vertical, type, false, i);   // 改变当前页中的文档的方向
                                // The static per-page RecordFont entry, indexed by page number, is
                                // updated to the new direction along with the texts.
                                GText.RecordFont[i].Vertical = vertical;
                                GText.RecordFont[i].VerticalType = type;

                                // Alignment offsets are measured against the page at
                                // _nCurrentPage.
                                GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];
                                GText t = (GText)gb;
                                int xOffset = 0;
                                // Justify centres the text horizontally exactly as in the
                                // justification command, including the per-line offsets for
                                // double-line text.
                                if (t.textalign == TextAlign.Justify)
                                {
                                    if (t.isDline)
                                    {
                                        t.doublelineOffsetWidth[0] = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - t.paragraphitem[0].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[0].Location.X - t.Position.X));
                                        t.doublelineOffsetWidth[1] = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - t.paragraphitem[1].Width) / 2.0f + 0.5f - t.Position.X - (t.paragraphitem[1].Location.X - t.Position.X));
                                    }
                                    xOffset = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - t.Width) / 2.0f - t.Position.X);
                                }
                                else if (t.textalign == TextAlign.Left)
                                {
                                    if (t.isDline)
                                    {
                                        t.doublelineOffsetWidth[0] = 0;
                                        t.doublelineOffsetWidth[1] = 0;
                                    }

                                    // Left places the text 3 units inside the page's left edge.
                                    // For example, left 100 and X 140 give 103 - 140 = -37, moving
                                    // the text to X 103.
                                    xOffset = (int)((pageItem.Offset.X + pageItem.AppendWidth + 3) - t.Position.X);
                                }
                                // Centres the text vertically, rounded by +0.5. For example,
                                // Offset.Y 50, page height 800, text height 200 and Y 60 give 50 +
                                // 300 - 60 + 0.5 = 290, so the top lands at 350 and the centre at
                                // 450.
                                int yOffset = (int)(pageItem.Offset.Y + (pageItem.PageSize.Height - t.Height) / 2.0f - t.Position.Y + 0.5f);

                                ((GBase)t).EndDrag(xOffset, yOffset);
                                // After the move, the text being edited is refocused and the view
                                // takes the keyboard focus again.
                                if (_curGText != null) _curGText.ReFocus();
                                SetFocus2View();   // 强制控件获得焦点
                                rgn.Union(gb.GetRgn());
                            }
                        }
                        this.pnlView.Invalidate(RegionToClient(rgn));
                    }
                    else // Is not current page
                    {
                        // On the other pages each text's direction and RecordFont entry are set on
                        // gb. The alignment step, however, reads and moves _curGText against the
                        // page at _nCurrentPage.
                        foreach (GBase gb in workPage.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.OBJ_Text)
                            {
                                ((GText)gb).SetDirection(vertical, type, false, i);   // 改变当前页中的文档的方向
                                GText.RecordFont[i].Vertical = vertical;
                                GText.RecordFont[i].VerticalType = type;
                                GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];
                                int xOffset = 0;
                                if (_curGText.textalign == TextAlign.Justify)
                                {
                                    if (_curGText.isDline)
                                    {
                                        _curGText.doublelineOffsetWidth[0] = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2.0f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                                        _curGText.doublelineOffsetWidth[1] = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2.0f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                                    }
                                    xOffset = (int)((pageItem.Offset.X + pageItem.AppendWidth) + (pageItem.PageSize.Width - _curGText.Width) / 2.0f - _curGText.Position.X);
                                }
                                else if (_curGText.textalign == TextAlign.Left)
                                {
                                    if (_curGText.isDline)
                                    {
                                        _curGText.doublelineOffsetWidth[0] = 0;
                                        _curGText.doublelineOffsetWidth[1] = 0;
                                    }
                                    xOffset = (int)((pageItem.Offset.X + pageItem.AppendWidth + 3) - _curGText.Position.X);
                                }
                                int yOffset = (int)(pageItem.Offset.Y + (pageItem.PageSize.Height - _curGText.Height) / 2.0f - _curGText.Position.Y + 0.5f);
                                ((GBase)_curGText).EndDrag(xOffset, yOffset);
                                if (_curGText != null) _curGText.ReFocus();
                                SetFocus2View();   // 强制控件获得焦点
                            }
                        }
                    }

                    // Refreshes the preview of page i once its texts have their new direction.
                    RefreshPreview(i);
                }
            }
            catch (Exception ex)
            {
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
                this.labProgress.Visible = false;
                this.label17.Visible = false;
                this.panel5.Visible = false;

                progressBar1.Visible = false;
                this.Enabled = true;
            }

            // Runs after the finally block, so the starting page is restored and the whole view
            // repainted whether or not the loop failed.
            SetCurrentPage(nOldPage);
            this.pnlView.Invalidate();
        }

        /// <summary>
        /// Does nothing when _gItems is empty. The whole operation runs under a lock on the form.
        /// </summary>
        private void popComCenterSelected_Click(object sender, System.EventArgs e)
        {
            if (_gItems.Count == 0)
                return;
            lock (this)
            {
                // An active text edit is ended first. A text left with zero length is removed and
                // the selection cleared, and the Paste menu and toolbar state are recomputed.
                if (_curGText != null)  // End edit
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
                // maxLength is the largest bound of any item in _gItems, not only the selected
                // ones. It is measured as width when PageDirection is true and as height
                // otherwise.
                float maxLength = 0;

                GBase gb = null;
                for (int i = 0; i < _gItems.Count; i++)
                {
                    gb = (GBase)_gItems[i];

                    if (_pgSetup.PageDirection)
                        maxLength = Math.Max(maxLength, gb.GetBound().Width);
                    else
                        maxLength = Math.Max(maxLength, gb.GetBound().Height);
                }

                Region dirtyRgn = new Region(Rectangle.Empty);
                // With several separate sub-pages, each selected item is centred in a sub-page
                // rather than in the whole page.
                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> subPages = new List<Rectangle>();

                    // Each sub-page rectangle uses the valid size, with the extent along the page
                    // direction replaced by maxLength rounded to the nearest integer.
                    Size validSize = (_pgSetup.GetSubPageValidSize()).ToSize();
                    if (_pgSetup.PageDirection)
                        validSize.Width = (int)((float)maxLength + 0.5F);
                    else
                        validSize.Height = (int)((float)maxLength + 0.5F);

                    for (int i = 0; i < _pgSetup.SubPageCount; i++)
                    {
                        // Sub-page locations are rounded to whole points and shifted by the
                        // margin, so they share the coordinate space of GetBound.
                        Rectangle r = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(i)), validSize);
                        r.Offset(_ptMargin);
                        subPages.Add(r);
                    }

                    int tx = 0;
                    int ty = 0;
                    int j = 0;
                    Point xy = Point.Empty;
                    Rectangle r1 = new Rectangle();
                    Rectangle r2 = new Rectangle();
                    // Each selected item is centred in the first sub-page its bound intersects.
                    // For example, sub-page (0,0,400,300) and item centre (50,60) give
                    // EndDrag(150, 90).
                    for (int i = 0; i < _selectedItems.Count; i++)
                    {
                        gb = (GBase)_selectedItems[i];
                        r2 = gb.GetBound();
                        for (j = 0; j < subPages.Count; j++)
                        {
                            r1 = subPages[j];

                            if (r1.IntersectsWith(r2))
                            {
                                dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                                tx = r1.X + r1.Width / 2;
                                ty = r1.Y + r1.Height / 2;
                                xy = gb.Center;
                                gb.EndDrag(tx - xy.X, ty - xy.Y);
                                // Lets pending window messages run between moves while the lock is
                                // held.
                                Application.DoEvents();
                                dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                                break;
                            }
                        }
                        // j reaches Count only when no sub-page intersected the item. Such items
                        // fall back to the first sub-page.
                        if (j == subPages.Count) // not found
                        {
                            r1 = subPages[0];
                            dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                            tx = r1.X + r1.Width / 2;
                            ty = r1.Y + r1.Height / 2;
                            xy = gb.Center;
                            gb.EndDrag(tx - xy.X, ty - xy.Y);
                            dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                        }
                    }
                }
                else
                {
                    // On a single page the target is the centre of a box that is maxLength long in
                    // the page direction and page-sized across it. For example, margin X 10,
                    // offset X 0 and maxLength 500 give x = 260.
                    int x = _ptMargin.X + _ptOffset.X + (int)(maxLength / 2);
                    int y = _ptMargin.Y + _ptOffset.Y + _pgSetup.GetRealPageSeizeInPoint().Height / 2;

                    if (!_pgSetup.PageDirection)
                    {
                        x = _ptMargin.X + _ptOffset.X + _pgSetup.GetRealPageSeizeInPoint().Width / 2;
                        y = _ptMargin.Y + _ptOffset.Y + (int)(maxLength / 2);
                    }

                    Point p = Point.Empty;
                    for (int i = 0; i < _selectedItems.Count; i++)
                    {
                        gb = (GBase)_selectedItems[i];
                        // Here each region is converted to client coordinates before the union, so
                        // dirtyRgn is passed to Invalidate unchanged.
                        dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                        p = gb.Center;
                        gb.EndDrag(x - p.X, y - p.Y);
                        dirtyRgn.Union(RegionToClient(gb.GetRgn()));
                    }
                }

                this.pnlView.Invalidate(dirtyRgn);
                RefreshPreview(_nCurrentPage);
                // Called after the moves, because centring may change the page length the view
                // needs.
                UpdataPageLen();
            }
        }

        /// <summary>
        /// By default, selected page frames take the current page's valid rectangle. In separate
        /// sub-page mode the user picks a sub-page instead, and Cancel aborts.
        /// </summary>
        private void popPageFrameAuto_Click(object sender, System.EventArgs e)
        {
            GPageItem pItem = (GPageItem)_pageItems[_nCurrentPage];
            PointF offset = pItem.PageValidRect.Location;
            SizeF size = pItem.PageValidSize;

            if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
            {
                frmSubPageSelecter dlg = new frmSubPageSelecter();
                dlg.SubPageCount = _pgSetup.SubPageCount;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The sub-page location is shifted by the margin, matching the coordinate
                    // space of the page's valid rectangle.
                    offset = _pgSetup.GetSubPageLocation(dlg.SelectedSubPageIndex);
                    offset.X += _ptMargin.X;
                    offset.Y += _ptMargin.Y;
                    size = _pgSetup.GetSubPageValidSize();
                }
                else
                    return;
            }

            GBase gb = null;
            Region dirtyRgn = new Region(Rectangle.Empty);

            // Only selected items that are page frames are resized. The region before and after
            // each change is collected for repainting.
            for (int i = 0; i < _selectedItems.Count; i++)
            {
                gb = (GBase)_selectedItems[i];
                if (gb.ObjectID == ObjectIDs.OBJ_PageFrame)
                {
                    dirtyRgn.Union(gb.GetRgn());
                    ((PageFrame)gb).Position = offset;
                    ((PageFrame)gb).Size = size;
                    dirtyRgn.Union(gb.GetRgn());
                }
            }
            // The collected region is invalidated here only when UpdataPageLen returns false.
            if (UpdataPageLen() == false)
            {
                this.pnlView.Invalidate(RegionToClient(dirtyRgn));
            }
            RefreshPreview(_nCurrentPage);
        }
        /// <summary>
        /// Removes every page frame from every page. The selection is then cleared and cut and copy
        /// are disabled.
        /// </summary>
        private void popPageFrameClearAll_Click(object sender, System.EventArgs e)
        {
            ArrayList items = null;
            for (int i = 0; i < _pageItems.Count; i++)
            {
                items = ((GPageItem)_pageItems[i]).GraphicsItems;

                // Iterates backwards so that RemoveAt does not shift items that have not yet been
                // checked.
                for (int j = items.Count - 1; j >= 0; j--)
                {
                    if (((GBase)items[j]).ObjectID == ObjectIDs.OBJ_PageFrame)
                    {
                        items.RemoveAt(j);
                    }
                }
            }
            this.pnlView.Invalidate();
            _selectedItems.Clear();
            SetCutCopyPasteState(false, false, CanPaste());
        }

        private void popPageFrameClearCurrent_Click(object sender, System.EventArgs e)
        {
            Region dirtyRgn = new Region(Rectangle.Empty);
            // Walks the current item list backwards for the same reason, collecting each removed
            // frame's region for a partial repaint.
            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                GBase gb = (GBase)_gItems[i];
                if (gb.ObjectID == ObjectIDs.OBJ_PageFrame)
                {
                    dirtyRgn.Union(gb.GetRgn());
                    _gItems.RemoveAt(i);
                }
            }
            this.pnlView.Invalidate(RegionToClient(dirtyRgn));
            _selectedItems.Clear();
            SetCutCopyPasteState(false, false, CanPaste());
        }

        /// <summary>
        /// Clears page frames only on pages after the current one. bClear marks pages that lost a
        /// frame so that only their previews are refreshed, and it is reset for each page.
        /// </summary>
        private void popPageFrameClearBack_Click(object sender, System.EventArgs e)
        {
            ArrayList items = null;
            bool bClear = false;
            for (int i = _nCurrentPage + 1; i < _pageItems.Count; i++)
            {
                items = ((GPageItem)_pageItems[i]).GraphicsItems;

                for (int j = items.Count - 1; j >= 0; j--)
                {
                    if (((GBase)items[j]).ObjectID == ObjectIDs.OBJ_PageFrame)
                    {
                        items.RemoveAt(j);
                        bClear = true;
                    }
                }
                if (bClear)
                {
                    RefreshPreview(i);
                    bClear = false;
                }
            }
            this.pnlView.Invalidate();
        }

        /// <summary>
        /// Requires exactly one selected image or APZF item. Its displayed size divided by its
        /// image's pixel size gives a scale per axis; for example, 200×100 shown from a 400×400
        /// image gives 0.5 and 0.25.
        /// </summary>
        private void popImgScaleAll_Click(object sender, System.EventArgs e)
        {
            if (_selectedItems.Count != 1)
                return;
            GBase gb = (GBase)_selectedItems[0];
            if (gb.ObjectID != ObjectIDs.OBJ_APZF && gb.ObjectID != ObjectIDs.OBJ_Image)
                return;
            SizeF scaleSize = new SizeF();
            if (gb.ObjectID == ObjectIDs.OBJ_APZF)
            {
                GBarbola bara = (GBarbola)gb;
                scaleSize.Width = bara.Size.Width / bara.Image.Width;
                scaleSize.Height = bara.Size.Height / bara.Image.Height;
            }
            else if (gb.ObjectID == ObjectIDs.OBJ_Image)
            {
                GImage img = (GImage)gb;
                scaleSize.Width = img.Size.Width / img.Image.Width;
                scaleSize.Height = img.Size.Height / img.Image.Height;
            }

            ArrayList items = null;
            bool addRedraw = false;
            // Every image and APZF item on every page is resized to its own image size times those
            // factors. addRedraw limits preview refreshes to pages that held such items.
            for (int i = 0; i < _pageItems.Count; i++)
            {
                items = ((GPageItem)_pageItems[i]).GraphicsItems;

                for (int j = items.Count - 1; j >= 0; j--)
                {
                    gb = (GBase)items[j];
                    if (gb.ObjectID == ObjectIDs.OBJ_APZF)
                    {
                        GBarbola bara = (GBarbola)gb;
                        bara.Size = new SizeF(bara.Image.Width * scaleSize.Width, bara.Image.Height * scaleSize.Height);
                        addRedraw = true;
                    }
                    else if (gb.ObjectID == ObjectIDs.OBJ_Image)
                    {
                        GImage img = (GImage)gb;
                        img.Size = new SizeF(img.Image.Width * scaleSize.Width, img.Image.Height * scaleSize.Height);
                        addRedraw = true;
                    }
                }
                if (addRedraw)
                {
                    RefreshPreview(i);
                    addRedraw = false;
                }
            }
            this.pnlView.Invalidate();

        }

        /// <summary>
        /// Uses the same scale as the command for all pages, but applies it only to items on the
        /// current page.
        /// </summary>
        private void popImgScaleCurrent_Click(object sender, System.EventArgs e)
        {
            if (_selectedItems.Count != 1)
                return;
            GBase gb = (GBase)_selectedItems[0];
            if (gb.ObjectID != ObjectIDs.OBJ_APZF && gb.ObjectID != ObjectIDs.OBJ_Image)
                return;
            SizeF scaleSize = new SizeF();
            if (gb.ObjectID == ObjectIDs.OBJ_APZF)
            {
                GBarbola bara = (GBarbola)gb;
                scaleSize.Width = bara.Size.Width / bara.Image.Width;
                scaleSize.Height = bara.Size.Height / bara.Image.Height;
            }
            else if (gb.ObjectID == ObjectIDs.OBJ_Image)
            {
                GImage img = (GImage)gb;
                scaleSize.Width = img.Size.Width / img.Image.Width;
                scaleSize.Height = img.Size.Height / img.Image.Height;
            }

            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                gb = (GBase)_gItems[i];
                if (gb.ObjectID == ObjectIDs.OBJ_APZF)
                {
                    GBarbola bara = (GBarbola)gb;
                    bara.Size = new SizeF(bara.Image.Width * scaleSize.Width, bara.Image.Height * scaleSize.Height);
                }
                else if (gb.ObjectID == ObjectIDs.OBJ_Image)
                {
                    GImage img = (GImage)gb;
                    img.Size = new SizeF(img.Image.Width * scaleSize.Width, img.Image.Height * scaleSize.Height);
                }
            }
            // The preview and the full view are refreshed here only when UpdataPageLen returns
            // false.
            if (UpdataPageLen() == false)
            {
                RefreshPreview(_nCurrentPage);
                this.pnlView.Invalidate();
            }
        }
        #endregion

    }
}
