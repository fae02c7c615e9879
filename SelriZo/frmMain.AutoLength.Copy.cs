/*
 * Applies page length changes to the pages drawn in pnlView, and turns automatic length on and
 * off. NumericUpDown_ValueChanged checks the text items on the pages chosen by cb_select against
 * the new length. If any is too wide it rejects the value; otherwise it stores the value in the
 * shared _pgSetup, refreshes those pages and re-aligns their centered and left-aligned text.
 * chkAutoLength_CheckedChanged either applies autolen to all pages once Cut_Page_Str accepts, or
 * computes a separate length for each page from the bounds returned by GetTextRect and
 * GetExcludeTextRect. All three handlers return at once while _bInitializing is set. The length
 * handlers use that flag and nudLength_Bel so that their own programmatic control changes do not
 * run them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ElnoRa;
using SpdPicProvider;
using PrintSetup;
using PageSetup;
using MyGraphics;
using FileTypeRegist;
using System.Linq;
using Microsoft.Win32;

namespace SelriZo
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Handles a change to a length NumericUpDown, the sender. cb_select picks the pages it
        /// applies to: index 0 means all pages, 1 the current page, 2 the 1-based inclusive range
        /// typed in tbfirst and tbend, and 3 the current page through the last. Every branch
        /// validates first and writes _pgSetup.PageSize.Length only afterwards. A rejected value
        /// therefore leaves the pages unchanged, and the control is set back to the stored length.
        /// </summary>
        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_bInitializing)
            {
                return;
            }
            // nudLength_Bel guards against re-entry. The rejection paths clear it while they write
            // the old value back into the control, so the ValueChanged event raised by that write
            // falls through here and does nothing.
            if (nudLength_Bel)
            {
                // BeginInvoke queues the work so that it runs after this event handler has
                // returned. Any message box and the write back to the control's Value therefore
                // happen after the control has finished raising this event.
                BeginInvoke((MethodInvoker)delegate
                {
                    var nudlength1 = sender as NumericUpDown;
                    if (cb_select.SelectedIndex == 0)
                    {
                        // This first pass only checks. Nothing is changed until every text item on
                        // every page has passed.
                        for (int i = 0; i < _nMaxPageCnt; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    // The allowed width is 4 * 2 + 5 + (Value - 6) * 4, which
                                    // reduces to 4 * Value - 11. For a Value of 30 the limit is 13
                                    // + 96 = 109, so a text item 110 wide rejects the new length
                                    // and one exactly 109 wide passes. The comparison is done in
                                    // decimal because Value is decimal.
                                    if ((decimal)gt.Width > 4 * 2 + 5 + ((nudlength1.Value - 3 * 2) * 4))
                                    {
                                        // Only the two handled languages show a message. With any
                                        // other Language setting the value is still rejected and
                                        // reset, but without a message.
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, @"部分内容超长，请调整后重试！", @"错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, @"Segment length exceeds limit, Please adjust and try again!", @"Error",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        // Focus goes back to the view and the current text item
                                        // before the control's value is reset.
                                        SetFocus2View();
                                        if (_curGText != null) _curGText.ReFocus();
                                        nudLength_Bel = false;
                                        // The cast truncates the stored length, so a stored float
                                        // such as 30.6 puts 30 back into the control.
                                        nudlength1.Value = (int)_pgSetup.PageSize.Length;
                                        nudLength_Bel = true;
                                        return;
                                    }
                                }
                            }
                        }
                        // Only after every text item fits does the new length go into the shared
                        // _pgSetup. RefreshAllPageSetup runs before the re-alignment loop below,
                        // which reads pi.PageSize, pi.Offset and pi.AppendWidth.
                        _pgSetup.PageSize.Length = (float)nudlength1.Value;
                        RefreshAllPageSetup();
                        // The repaint region starts empty and collects each text item's region
                        // both before and after it moves, so the invalidation covers the old and
                        // the new position.
                        Region rg = new Region(Rectangle.Empty);
                        for (int i = 0; i < _nMaxPageCnt; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    rg.Union(gt.GetRgn());
                                    if (gt.textalign == TextAlign.center)
                                    {
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[0].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[1].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                        }
                                        // Centered text is moved by the gap between its centered
                                        // left edge, Offset.X + AppendWidth + (PageSize.Width -
                                        // Width) / 2, and its current Position.X. With Offset.X
                                        // 10, AppendWidth 0, page width 120, text width 40 and
                                        // Position.X 30, the target is 50 and EndDrag gets 20.
                                        gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);                                  
                                    }
                                    else if (gt.textalign == TextAlign.left)
                                    {
                                        // Left-aligned double-line text has both per-line offsets
                                        // cleared, and the item gets EndDrag with zero
                                        // displacement.
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = 0;
                                            gt.doublelineOffsetWidth[1] = 0;
                                        }
                                        gt.EndDrag(0, 0);                                        
                                    }
                                    rg.Union(gt.GetRgn());
                                }
                            }
                            // Resets this page's entry in RowItem.selectauto.
                            // chkAutoLength_CheckedChanged sets every entry to 1 when automatic
                            // length is turned on.
                            RowItem.selectauto[i] = 0;
                        }
                        // The collected region goes through RegionToClient and is invalidated on
                        // pnlView, so only the area that the moved text covered is repainted.
                        pnlView.Invalidate(RegionToClient(rg));
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                    }
                    else if (cb_select.SelectedIndex == 1)
                    {
                        // The current-page branch follows the same check-then-apply order as the
                        // all-pages branch, limited to _pageItems[_nCurrentPage] and using
                        // RefreshPageSetup.
                        GPageItem pi = (GPageItem)_pageItems[_nCurrentPage];
                        foreach (GBase gb in pi.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.Text)
                            {
                                GText gt = (GText)gb;
                                if ((decimal)gt.Width > 4 * 2 + 5 + ((nudlength1.Value - 3 * 2) * 4))
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, @"部分内容超长，请调整后重试！", @"错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, @"Segment length exceeds limit,Please adjust and try again!", @"Error",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    SetFocus2View();
                                    if (_curGText != null) _curGText.ReFocus();
                                    nudLength_Bel = false;
                                    nudlength1.Value = (int)_pgSetup.PageSize.Length;
                                    nudLength_Bel = true;
                                    return;
                                }
                            }
                        }
                        // Although only the current page is re-aligned, the length is still
                        // written to the shared _pgSetup.
                        _pgSetup.PageSize.Length = (float)nudlength1.Value;
                        RefreshPageSetup();
                        // As in the first branch, each text region is added before and after the
                        // move so the old and new areas are both repainted.
                        Region rg = new Region(Rectangle.Empty);
                        foreach (GBase gb in pi.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.Text)
                            {
                                GText gt = (GText)gb;
                                rg.Union(gt.GetRgn());
                                if (gt.textalign == TextAlign.center)
                                {
                                    if (gt.isDline == true)
                                    {
                                        gt.doublelineOffsetWidth[0] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[0].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                        gt.doublelineOffsetWidth[1] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[1].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                    }
                                    gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);                                   
                                }
                                else if (gt.textalign == TextAlign.left)
                                {
                                    if (gt.isDline == true)
                                    {
                                        gt.doublelineOffsetWidth[0] = 0;
                                        gt.doublelineOffsetWidth[1] = 0;
                                    }
                                    gt.EndDrag(0, 0);                                    
                                }
                                rg.Union(gt.GetRgn());
                            }
                        }
                        // Only the current page's selectauto entry is reset here.
                        RowItem.selectauto[_nCurrentPage] = 0;
                        pnlView.Invalidate(RegionToClient(rg));
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                    }
                    else if (cb_select.SelectedIndex == 2)
                    {
                        // The range inputs are checked in this order: blank, then integer, then
                        // each within 1.._nMaxPageCnt, then start not after end. The first failure
                        // shows its message and returns before any page is checked or changed.
                        if (tbfirst.Text.Trim() == "" || tbend.Text.Trim() == "")
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, @"请完整填写要设置的开始段和结束段", @"错误",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {

                                MessageBox.Show(this, @"Please input “Start” and “End” first", @"Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // IsFloat and int.TryParse are checked before Convert.ToInt32, so a value
                        // that is not an integer is caught here.
                        int nParsed;
                        if (!(IsFloat(tbfirst.Text.Trim()) && IsFloat(tbend.Text.Trim()) && int.TryParse(tbfirst.Text.Trim(), out nParsed) && int.TryParse(tbend.Text.Trim(), out nParsed)))
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, @"开始段和结束段必须为整型数值", @"错误",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, @"Please input integer", @"Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // Start must lie in 1.._nMaxPageCnt. With 5 pages, 0 and 6 are rejected
                        // while 1 and 5 pass, and the same rule applies to the end value below.
                        if (System.Convert.ToInt32(tbfirst.Text.Trim()) <= 0 || System.Convert.ToInt32(tbfirst.Text.Trim()) > _nMaxPageCnt)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, @"开始段超出了现有段数的范围", @"错误",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, @"Input value out of range", @"Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        if (System.Convert.ToInt32(tbend.Text.Trim()) <= 0 || System.Convert.ToInt32(tbend.Text.Trim()) > _nMaxPageCnt)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, @"结束段超出了现有段数的范围", @"错误",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, @"Input value out of range", @"Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        // Equal values are allowed, so a start of 3 and an end of 3 apply the
                        // length to page 3 alone.
                        if (System.Convert.ToInt32(tbfirst.Text.Trim()) > System.Convert.ToInt32(tbend.Text.Trim()))
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, @"开始段不能超过结束段", @"错误",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, @"End value must be greater than Start value", @"Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        int start = System.Convert.ToInt32(tbfirst.Text.Trim());
                        int end = System.Convert.ToInt32(tbend.Text.Trim());
                        // The typed numbers are 1-based and the range is inclusive: start 2 and
                        // end 4 check the items at indices 1, 2 and 3.
                        for (int i = start - 1; i < end; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    if ((decimal)gt.Width > 4 * 2 + 5 + ((nudlength1.Value - 3 * 2) * 4))
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, @"部分内容超长，请调整后重试！", @"错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, @"Segment length exceeds limit,Please adjust and try again!", @"Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        SetFocus2View();
                                        if (_curGText != null) _curGText.ReFocus();
                                        nudLength_Bel = false;
                                        nudlength1.Value = (int)_pgSetup.PageSize.Length;
                                        nudLength_Bel = true;
                                        return;
                                    }
                                }
                            }
                        }
                        // RefreshSelectPageSetup receives the 1-based start and end as typed, not
                        // the zero-based indices used by the loops.
                        _pgSetup.PageSize.Length = (float)nudlength1.Value;
                        RefreshSelectPageSetup(start, end);
                        Region rg = new Region(Rectangle.Empty);
                        for (int i = start - 1; i < end; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    rg.Union(gt.GetRgn());
                                    if (gt.textalign == TextAlign.center)
                                    {
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[0].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[1].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                        }
                                        gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);                                        
                                    }
                                    else if (gt.textalign == TextAlign.left)
                                    {
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = 0;
                                            gt.doublelineOffsetWidth[1] = 0;
                                        }
                                        gt.EndDrag(0, 0);
                                    }
                                    rg.Union(gt.GetRgn());
                                }
                            }
                            // Each page in the typed range has its selectauto entry reset.
                            RowItem.selectauto[i] = 0;
                        }
                        pnlView.Invalidate(RegionToClient(rg));
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                    }

                    else if (cb_select.SelectedIndex == 3)
                    {
                        // This branch checks every page from _nCurrentPage through the last page
                        // before applying the length with RefreshCurrentBellowPageSetup.
                        for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    if ((decimal)gt.Width > 4 * 2 + 5 + ((nudlength1.Value - 3 * 2) * 4))
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, @"部分内容超长，请调整后重试！", @"错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, @"Segment length exceeds limit,Please adjust and try again!", @"Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        }
                                        SetFocus2View();
                                        if (_curGText != null) _curGText.ReFocus();
                                        nudLength_Bel = false;
                                        nudlength1.Value = (int)_pgSetup.PageSize.Length;
                                        nudLength_Bel = true;
                                        return;
                                    }
                                }
                            }
                        }
                        _pgSetup.PageSize.Length = (float)nudlength1.Value;
                        RefreshCurrentBellowPageSetup();
                        Region rg = new Region(Rectangle.Empty);
                        // Re-aligns the text on each page from the current one to the end, with
                        // the same centering and double-line offsets as the other branches.
                        for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                        {
                            GPageItem pi = (GPageItem)_pageItems[i];
                            foreach (GBase gb in pi.GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.Text)
                                {
                                    GText gt = (GText)gb;
                                    rg.Union(gt.GetRgn());
                                    if (gt.textalign == TextAlign.center)
                                    {
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[0].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.paragraphitem[1].Width) / 2f + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                        }
                                        gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);                                       
                                    }
                                    else if (gt.textalign == TextAlign.left)
                                    {
                                        if (gt.isDline == true)
                                        {
                                            gt.doublelineOffsetWidth[0] = 0;
                                            gt.doublelineOffsetWidth[1] = 0;
                                        }
                                        gt.EndDrag(0, 0);                                        
                                    }
                                    rg.Union(gt.GetRgn());
                                }
                            }
                        }
                        pnlView.Invalidate(RegionToClient(rg));
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                    }

                    
                });
                // This runs right after the delegate is queued, before the deferred work has
                // changed anything. The successful branches invalidate their own region when they
                // run.
                pnlView.Invalidate();
            }

        }

        /// <summary>
        /// Returns the union of the extent bounds of the non-empty text items on page nIndex. It
        /// returns an empty RectangleF when nIndex is out of range or when the page has no text
        /// with a length above zero. The first non-empty text item sets the rectangle and each
        /// later one widens it.
        /// </summary>
        private RectangleF GetTextRect(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _pageItems.Count)
            {
                return new RectangleF();
            }

            bool bFirstFound = true;
            RectangleF rcRet = new RectangleF();
            GPageItem pi = (GPageItem)_pageItems[nIndex];
            foreach (GBase gb in pi.GraphicsItems)
            {
                // rect is an int Rectangle. GetExtentBound fills it, and it is widened to
                // RectangleF when merged.
                Rectangle rect = new Rectangle();
                if (gb.ObjectID == ObjectIDs.Text)
                {
                    GText gt = (GText)gb;
                    if (gt.Length == 0)
                    {
                        continue;
                    }
                    rect = gt.GetExtentBound();
                }
                else
                {
                    continue;
                }

                if (bFirstFound)
                {
                    rcRet = rect;
                    bFirstFound = false;
                }
                else
                {
                    // The union is built by hand from the copy rc. Setting X changes where rcRet's
                    // right edge falls, so the old edges must be read from rc. Merging (0,0,50,10)
                    // with (40,5,30,20) gives (0,0,70,25).
                    RectangleF rc = rcRet;

                    rcRet.X = Math.Min(rc.Left, rect.Left);
                    rcRet.Y = Math.Min(rc.Top, rect.Top);
                    rcRet.Width = Math.Max(rc.Right, rect.Right) - rcRet.Left;
                    rcRet.Height = Math.Max(rc.Bottom, rect.Bottom) - rcRet.Top;

                }
            }
            return rcRet;
        }

        /// <summary>
        /// Returns the merged bounds of the items on page nIndex that are not text. The first such
        /// item is taken as it is, even if it lies outside pi.PageValidRect; each later one is
        /// merged only if it intersects that rectangle. An out-of-range index, or a page without
        /// non-text items, yields an empty RectangleF.
        /// </summary>
        private RectangleF GetExcludeTextRect(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _pageItems.Count)
            {
                return new RectangleF();
            }

            bool bFirstFound = true;
            GPageItem pi = (GPageItem)_pageItems[nIndex];
            RectangleF rcRet = new RectangleF();

            RectangleF rcValid = pi.PageValidRect;
            foreach (GBase gb in pi.GraphicsItems)
            {
                if (gb.ObjectID == ObjectIDs.Text)
                {
                    continue;
                }

                RectangleF rect = gb.GetBound();

                if (gb.ObjectID == ObjectIDs.Line)
                {
                    // Line items have 2.2 taken off their bound width before merging, so a line
                    // bound 80 wide counts as 77.8.
                    rect.Width -= 2.2f;
                }
                if (bFirstFound)
                {
                    rcRet = rect;
                    bFirstFound = false;
                }
                else
                {
                    // A later item wholly outside the valid page rectangle is ignored. This test
                    // does not apply to the first item found.
                    if (rcValid.IntersectsWith(rect))
                    {
                        RectangleF rc = rcRet;
                        rcRet.X = Math.Min(rc.Left, rect.Left);
                        rcRet.Y = Math.Min(rc.Top, rect.Top);
                        rcRet.Width = Math.Max(rc.Right, rect.Right) - rcRet.Left;
                        rcRet.Height = Math.Max(rc.Bottom, rect.Bottom) - rcRet.Top;
                    }
                }
            }
            return rcRet;
        }

        /// <summary>
        /// Combines the two methods above. Non-empty text adds its extent bound, every other item
        /// adds its bound, lines lose 2.2 of width, and items after the first merge only if they
        /// meet pi.PageValidRect. A page with no counted items returns pi.PageValidRect itself,
        /// because rcRet starts there and is replaced only by the first item.
        /// </summary>
        private RectangleF GetAllItemsRect(int nIndex)
        {
            if (nIndex < 0 || nIndex >= _pageItems.Count)
            {
                return new RectangleF();
            }

            bool bFirstFound = true;
            GPageItem pi = (GPageItem)_pageItems[nIndex];
            RectangleF rcRet = pi.PageValidRect;

            RectangleF rcValid = pi.PageValidRect;
            foreach (GBase gb in pi.GraphicsItems)
            {
                RectangleF rect = new RectangleF();
                if (gb.ObjectID == ObjectIDs.Text)
                {
                    GText gt = (GText)gb;
                    if (gt.Length == 0)
                    {
                        continue;
                    }
                    rect = gt.GetExtentBound();
                }
                else
                {
                    rect = gb.GetBound();
                }
                if (gb.ObjectID == ObjectIDs.Line)
                {
                    rect.Width -= 2.2f;
                }
                if (bFirstFound)
                {
                    rcRet = rect;
                    bFirstFound = false;
                }
                else
                {
                    if (rcValid.IntersectsWith(rect))
                    {
                        RectangleF rc = rcRet;

                        rcRet.X = Math.Min(rc.Left, rect.Left);
                        rcRet.Y = Math.Min(rc.Top, rect.Top);
                        rcRet.Width = Math.Max(rc.Right, rect.Right) - rcRet.Left;
                        rcRet.Height = Math.Max(rc.Bottom, rect.Bottom) - rcRet.Top;
                    }
                }
            }
            return rcRet;
        }

        /// <summary>
        /// 截断多余字符串
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        private bool Cut_Page_Str(int start, int end)
        {
            // Scans pages from start up to, but not including, end for text items wider than
            // (Length - left margin - right margin) * 4 of the shared setup, and asks the user
            // whether to go on. It returns true when nothing is too wide, when the user clicks OK,
            // or when Language is neither handled value. It returns false only on Cancel, after
            // refocusing the view. This method changes no text itself.
            bool result = true;
            // With a Length of 30 and margins of 3 and 3, the limit is (30 - 3 - 3) * 4 = 96. A
            // text item 97 wide is reported, and one 96 wide is not.
            float width = (_pgSetup.PageSize.Length - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * 4;
            string page = "";
            for (int i = start; i < end; i++)
            {
                GPageItem pi = (GPageItem)_pageItems[i];
                foreach (GBase gb in pi.GraphicsItems)
                {
                    if (gb.ObjectID == ObjectIDs.Text)
                    {
                        GText gt = (GText)gb;
                        if (gt.Width > width)
                        {
                            // Page numbers are written 1-based, each followed by the 、 separator.
                            // A page with two over-wide text items is listed twice.
                            page = page + (i + 1).ToString() + "、";
                        }
                    }
                }
            }
            if (page != "")
            {
                // Drops the trailing separator, so pages 2 and 5 produce "2、5".
                page = page.Remove(page.Length - 1);
                if (Language == LanguageDef.LAN_CHS)
                {
                    if (MessageBox.Show(this, page + " 段内容超长，确定则自动切断冗余内容！", "警告",
                           MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        result = true;
                    }
                    else
                    {
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                        result = false;
                    }
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    if (MessageBox.Show(this, page + " 段内容超长，确定则自动切断冗余内容！", "Warning",
                           MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                    {
                        result = true;
                    }
                    else
                    {
                        SetFocus2View();
                        if (_curGText != null) _curGText.ReFocus();
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Turning the check box on applies autolen to every page once Cut_Page_Str accepts.
        /// Turning it off gives each page its own length fitted to its content. Both paths end by
        /// refocusing the view and calling SetCurrentPage for the current page; the Cancel path
        /// returns early and skips this.
        /// </summary>
        private void chkAutoLength_CheckedChanged(object sender, EventArgs e)
        {
            if (_bInitializing)
            {
                return;
            }
            if (chkAutoLength.Checked)
            {
                // The length is set to autolen before Cut_Page_Str runs, so the widths are checked
                // against the auto length. The previous length is restored if the user cancels.
                float prevLength = _pgSetup.PageSize.Length;
                _pgSetup.PageSize.Length = autolen;
                // Cut_Page_Str covers every page, from 0 up to _nMaxPageCnt exclusive, and its
                // result decides between applying auto length and rolling back.
                if (Cut_Page_Str(0, _nMaxPageCnt))
                {//自动截断多余内容
                    // The three length controls and the range boxes are disabled here and enabled
                    // again only in the unchecked branch below.
                    nudLength.Enabled = false;
                    nudcbellowLength.Enabled = false;
                    nudselectLength.Enabled = false;
                    tbfirst.Enabled = false;
                    tbend.Enabled = false;
                    _pgSetup.AutoLength = true;   //页面长度根据内容改变

                    #region 设置每段可微调偏移宽度

                    // Every selectauto entry is set to 1 here. The length handler and the
                    // unchecked branch set entries back to 0.
                    for (int i = 0; i < RowItem.selectauto.Length; i++)
                    {
                        RowItem.selectauto[i] = 1;
                    }

                    for (int i = 0; i < _pageItems.Count; i++)
                    {
                        GPageItem pi = (GPageItem)_pageItems[i];
                        // Each page is given a clone of the shared setup. Its text items then take
                        // their margin, page offset and valid size from the page before they are
                        // re-aligned.
                        pi.PageSetup = _pgSetup.Clone();
                        foreach (GBase gb in pi.GraphicsItems)
                        {

                            if (gb.ObjectID == ObjectIDs.Text)
                            {
                                GText gt = (GText)gb;
                                gt.PageMargin = pi.PageMargin;
                                gt.PageOffset = pi.PageRect.Location;
                                gt.PageValidSize = pi.PageValidSize;
                                if (gt.textalign == TextAlign.center)
                                {
                                    // Uses the same centering offset as
                                    // NumericUpDown_ValueChanged, computed from this page's width
                                    // and offset.
                                    gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);
                                }
                                else if (gt.textalign == TextAlign.left)
                                {
                                    gt.EndDrag(0, 0);
                                }
                            }
                        }
                    }
                    pnlView.Invalidate();
                    #endregion

                
                }
                else
                {
                    // On Cancel the method returns before the focus and page refresh at the end.
                    // The length and the check box go back to their previous state.
                    _pgSetup.PageSize.Length = prevLength;
                    // _bInitializing is raised around the programmatic uncheck. The CheckedChanged
                    // event that this raises then returns at once instead of running the unchecked
                    // branch.
                    _bInitializing = true;
                    chkAutoLength.Checked = false;
                    _bInitializing = false;
                    return;  //点否不选中   返回到原来状态
                }
            }
            else
            {
                nudLength.Enabled = true;
                nudcbellowLength.Enabled = true;
                nudselectLength.Enabled = true;
                tbfirst.Enabled = true;
                tbend.Enabled = true;
                // The shared length is restored from nudLength before each page is sized
                // separately below.
                _pgSetup.PageSize.Length = (float)nudLength.Value;
                _pgSetup.AutoLength = false;

                #region 清空微调偏移数据

                for (int i = 0; i < RowItem.selectauto.Length; i++)
                {
                    RowItem.selectauto[i] = 0;
                }
                #endregion //清空微调偏移数据集
                // leftd is the shared left margin, and every per-page formula below counts it
                // twice as the margin allowance.
                float leftd = _pgSetup.PageMargin.fLeft;
                for (int i = 0; i < _pageItems.Count; i++)  //根据不同类型文字的范围大小 动态调整段长
                {

                    GPageItem pi = (GPageItem)_pageItems[i];
                    PageSetupInfo pgSetup = pi.PageSetup.Clone();
                    pgSetup.AutoLength = false;

                    // templength keeps the page's old length, so pages whose computed length does
                    // not change skip the text re-alignment.
                    float templength = pgSetup.PageSize.Length;
                    RectangleF rt = GetExcludeTextRect(i);             
                    RectangleF rt2 = GetTextRect(i);                    

                    // When the non-text items reach at least as far right as the text, the length
                    // follows the non-text span measured from the valid left edge. With rt.Right -
                    // Left = 78 and leftd 3, the result is (78 + 2) / 4 + 6 = 26. Every formula
                    // here is capped at 100.
                    if (rt.Right >= rt2.Right)
                    {
                        pgSetup.PageSize.Length = Math.Min(100, (rt.Right - pi.PageValidRect.Left + 2f) / 4f + leftd * 2);
                    }
                    else
                    {                        
                            // When the text reaches further right, the non-text span is still used
                            // if the text width, placed at the valid left edge, fits within it.
                            // Otherwise the length follows the text width: a width of 98 with
                            // leftd 3 gives (98 + 2) / 4 + 6 = 31.
                            if (pi.PageValidRect.Left + rt2.Width <= rt.Right)
                            {
                                pgSetup.PageSize.Length = Math.Min(100, (rt.Right - pi.PageValidRect.Left + 2f) / 4f + leftd * 2);
                            }
                            else
                            {
                                pgSetup.PageSize.Length = Math.Min(100, (rt2.Width + 2f) / 4f + leftd * 2);
                            }
                        
                    }

                    // A page with neither text nor other items gets at least 20. Both rectangles
                    // are then empty, so the formula above worked from a right edge of 0.
                    if (rt.Width == 0&&rt2.Width==0)//编辑框为空， 恢复到初始长度
                    {
                        pgSetup.PageSize.Length = Math.Max(pgSetup.PageSize.Length, 20);
                    }

                    if (pgSetup.PageSize.Length == templength)
                    {
                        // An unchanged length still stores the clone, so AutoLength = false
                        // reaches this page as well.
                        pi.PageSetup = pgSetup.Clone();
                    }
                    else   //边框改变
                    {
                        // A changed length is raised to at least nudLength.Minimum before it is
                        // stored.
                        pgSetup.PageSize.Length = Math.Max(pgSetup.PageSize.Length, (float)nudLength.Minimum);

                        if (i == _nCurrentPage)
                        {
                            _bInitializing = true;
                            _bInitializing = false;
                        }

                        // The page gets a clone of the edited setup. Its text items are then
                        // re-anchored to the new page geometry and centered or left-aligned as in
                        // the checked branch.
                        pi.PageSetup = pgSetup.Clone();

                        foreach (GBase gb in pi.GraphicsItems)    //计算完长度  段的长度变了  需要重新计算文字块的范围
                        {

                            if (gb.ObjectID == ObjectIDs.Text)
                            {
                                GText gt = (GText)gb;
                                gt.PageMargin = pi.PageMargin;
                                gt.PageOffset = pi.PageRect.Location;
                                gt.PageValidSize = pi.PageValidSize;
                                if (gt.textalign == TextAlign.center)
                                {
                                    gt.EndDrag((int)(pi.Offset.X + pi.AppendWidth + (pi.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);
                                }
                                else if (gt.textalign == TextAlign.left)
                                {
                                    gt.EndDrag(0, 0);
                                }
                            }
                        }
                    }
                }
                // The whole view is repainted because the length of any page may have changed.
                pnlView.Invalidate();
            }

            // Both branches finish by sending focus back to the view and the current text item,
            // and then calling SetCurrentPage with the page that is already current.
            SetFocus2View();
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
            SetCurrentPage(_nCurrentPage);
        }

        /// <summary>
        /// Stores the check box state as AutoTruncation under the application's key in
        /// HKEY_LOCAL_MACHINE\SOFTWARE, then returns focus to the view.
        /// </summary>
        private void chkAutoTruncation_CheckedChanged(object sender, EventArgs e)
        {
            if (_bInitializing)
            {
                return;
            }
            try
            {
                // The key is opened writable. If it does not exist, it is created with read-write
                // permission on the subtree.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", true);
                if (rk == null)
                {
                    rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                // The value is written as the int 1 or 0, which the registry API stores as a
                // DWORD.
                rk.SetValue("AutoTruncation", chkAutoTruncation.Checked == true ? 1 : 0);
            }
            catch { }
            // Any exception from opening, creating or writing the key is swallowed. The check box
            // keeps its new state even when nothing was stored, and the focus handling runs either
            // way.
            SetFocus2View();
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
        }
    }
}
