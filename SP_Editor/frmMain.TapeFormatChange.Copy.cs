/*
 * Reacts to a change of material format in cmbFormat by pushing the new material type, tape width
 * and equal top and bottom margins into the shared page setup and into the page items, then
 * re-laying out every page and its graphics. The width choices in cmbWidth are rebuilt for each
 * format. Each non-text graphic is stretched or shrunk so that its gaps to the old printable top
 * and bottom carry over to the new printable area, while text items only get new page offsets and
 * sizes. Text is then refitted to the width: under 8 two-row text is folded to one line, and text
 * taller than the real page height gets the largest size GetMaxFontSize allows, with centred text
 * recentred. The _bInitializing flag guards the whole pass, and the handler ends by refreshing the
 * view, the font size box and the per-page RecordFont entries before calling SetCurrentPage.
 */
using MyGraphics;
using PageSetup;
using ElnoRa;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Event handler for cmbFormat; all of its work sits inside the guard below except the
        /// final SetCurrentPage call.
        /// </summary>
        private void cmbFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Work is skipped while _bInitializing is set, and this method sets it while it
            // refills and reselects cmbWidth, so a nested call made during that time does nothing.
            if (!this._bInitializing)
            {
                this._bInitializing = true;
                float fWidth = 0f;
                float fTop = 0f;
                int idx;
                // The material type is the combo index cast to MaterialTypes, so the combo's item
                // order has to follow the enum order; it goes to every page item in _pageItems,
                // not only the first _nMaxPageCnt.
                for (idx = 0; idx < this._pageItems.Count; idx++)
                {
                    ((GPageItem)this._pageItems[idx]).PageSetup.MaterialType = (MaterialTypes)this.cmbFormat.SelectedIndex;
                }
                // The shared _pgSetup gets the same type; the width branches below read and write
                // this setup.
                this._pgSetup.MaterialType = (MaterialTypes)this.cmbFormat.SelectedIndex;
                // The width list is rebuilt from scratch for each format, and the fWidth and fTop
                // chosen below feed the page layout loop that follows the branches.
                this.cmbWidth.Items.Clear();
                if (this.cmbFormat.SelectedIndex == 0)
                {
                    this.cmbWidth.Enabled = true;
                    this.cmbWidth.Items.AddRange(new object[]
                    {
                        " 6 mm",
                        " 9 mm",
                        "12 mm"
                    });
                    this.tsbToolsDLText.Enabled = true;
                    // Format 0 keeps the current width and writes it to the first _nMaxPageCnt
                    // pages.
                    fWidth = this._pgSetup.PageSize.Width;
                    // The 12 mm tape takes its margin from topbuttomfor12, every other width from
                    // pgtopbutton; the layout loop later applies this one value to both the top
                    // and the bottom margin of each page.
                    fTop = ((fWidth == 12f) ? this.topbuttomfor12 : this.pgtopbutton);
                    for (int j = 0; j < this._nMaxPageCnt; j++)
                    {
                        GPageItem gPageItem = (GPageItem)this._pageItems[j];
                        PageSetupInfo pageSetup = gPageItem.PageSetup;
                        pageSetup.PageSize.Width = fWidth;
                        gPageItem.PageSetup = pageSetup;
                    }
                    // Maps the current width to a list entry: 6 selects index 0, 9 selects index
                    // 1, and any other width, 12 or not, selects index 2.
                    this.cmbWidth.SelectedIndex = ((fWidth == 6f) ? 0 : ((fWidth == 9f) ? 1 : 2));
                }
                else if (this.cmbFormat.SelectedIndex == 1)
                {
                    this.cmbWidth.Enabled = true;
                    this.cmbWidth.Items.AddRange(new object[]
                    {
                        "Φ 2.0",
                        "Φ 3.0",
                        "Φ 4.0",
                        "Φ 6.0"
                    });
                    fWidth = this._pgSetup.PageSize.Width;
                    // Widths 4, 5 and 7 select entries 0, 1 and 2; any other width falls to the
                    // last entry. Unlike format 0, the width is not written to the pages here; the
                    // layout loop below does that.
                    this.cmbWidth.SelectedIndex = ((fWidth == 4f) ? 0 : ((fWidth == 5f) ? 1 : ((fWidth == 7f) ? 2 : 3)));
                    this.tsbToolsDLText.Enabled = true;
                    fTop = this.pgtopbutton;
                }
                else if (this.cmbFormat.SelectedIndex == 2)
                {
                    this.cmbWidth.Items.AddRange(new object[]
                    {
                        "Φ 6.0"
                    });
                    // The only entry is selected and the combo disabled, so format 2 always ends
                    // up with width 9 whatever the previous width was.
                    this.cmbWidth.SelectedIndex = this.cmbWidth.Items.Count - 1;
                    this.cmbWidth.Enabled = false;
                    this.tsbToolsDLText.Enabled = true;
                    fWidth = 9f;
                    fTop = this.pgtopbutton;
                    this._pgSetup.PageSize.Width = 9f;
                    // Chained assignment: pgtopbutton is assigned to itself and copied into both
                    // the top and the bottom margin of the shared setup.
                    this._pgSetup.PageMargin.fTop = (this._pgSetup.PageMargin.fBottom = (this.pgtopbutton = fTop));
                    // Init receives the fixed width as an integer, after _pgSetup already holds
                    // that width.
                    this.Init(9);
                }
                else
                {
                    this.cmbWidth.Items.AddRange(new object[]
                    {
                        "4.0 mm",
                        "4.6 mm",
                        "9.0 mm"
                    });
                    this.cmbWidth.SelectedIndex = 0;
                    // Any format index other than 0 to 2 lands here: width fixed to 4, first entry
                    // selected, and the double-line text tool disabled, which no other branch
                    // does.
                    this.tsbToolsDLText.Enabled = false;
                    fWidth = 4f;
                    fTop = this.pgtopbutton;
                    this._pgSetup.PageSize.Width = 4f;
                    this._pgSetup.PageMargin.fTop = (this._pgSetup.PageMargin.fBottom = (this.pgtopbutton = fTop));
                    this.Init(4);
                }
                // Cleared before the layout pass, so from here on handlers are not suppressed
                // unless the flag is raised again, as it is around the tool button changes further
                // down.
                this._bInitializing = false;
                SizeF pageSizF = default(SizeF);
                // Lays out the first _nMaxPageCnt pages, so _pageItems has to hold at least that
                // many entries.
                for (int k = 0; k < this._nMaxPageCnt; k++)
                {
                    GPageItem gPageItem2 = (GPageItem)this._pageItems[k];
                    // The old printable top and bottom are read before the new setup is assigned,
                    // because the graphics below are re-anchored relative to them.
                    float fOldTop = gPageItem2.PageValidRect.Y;
                    float fOldBottom = gPageItem2.PageValidRect.Y + gPageItem2.PageValidSize.Height;
                    PageSetupInfo pageSetup2 = gPageItem2.PageSetup;
                    pageSetup2.PageSize.Width = fWidth;
                    pageSetup2.PageMargin.fTop = (pageSetup2.PageMargin.fBottom = fTop);
                    gPageItem2.PageSetup = pageSetup2;
                    // Real page size in points, taken from the updated setup and handed to each
                    // text item below.
                    pageSizF = pageSetup2.GetRealPageSeizeInPoint();
                    // Pages are stacked vertically with a _ptMargin.Y gap: page k sits at Y = m +
                    // (m + h) * k, so with m = 10 and a page height of 50, pages 0, 1 and 2 start
                    // at 10, 70 and 130.
                    gPageItem2.Offset = new PointF((float)this._ptMargin.X, (float)(this._ptMargin.Y + (this._ptMargin.Y + gPageItem2.Size.Height) * k));
                    // Non-text graphics keep their distances to the old printable edges: new
                    // height = new printable height - old gap below - old gap above, and Y moves
                    // by the change of printable top. With old top 10, old bottom 110, an item at
                    // Y 30 with height 60 (gaps 20 and 20), and a new area with top 15 and height
                    // 80, the item ends at Y 35 with height 40. Widths can only shrink, to the new
                    // printable width less a small amount.
                    foreach (GBase gBase in gPageItem2.GraphicsItems)
                    {
                        if (gBase.ObjectID == ObjectIDs.otText)
                        {
                            GText gText = (GText)gBase;
                            // Text is not resized here; it only gets the page origin shifted right
                            // by AppendWidth, the page margin and the new real page size in
                            // points, and it is refitted after this loop.
                            gText.PageOffset = new PointF(gPageItem2.Offset.X + gPageItem2.AppendWidth, gPageItem2.Offset.Y);
                            gText.PageMargin = (SizeF)gPageItem2.PageMargin;
                            gText.PageValidSize = pageSizF;
                        }
                        else if (gBase.ObjectID == ObjectIDs.otBarbolas)
                        {
                            GBarbolas gBarbolas = (GBarbolas)gBase;
                            SizeF size = default(SizeF);
                            // Barbolas leave 0.5 off both width and height; frames, images and
                            // signs below leave 1 off the width and nothing off the height.
                            size.Width = Math.Min(gBarbolas.Size.Width, gPageItem2.PageValidSize.Width - 0.5f);
                            size.Height = gPageItem2.PageValidSize.Height - 0.5f - (fOldBottom - gBarbolas.Location.Y - gBarbolas.Size.Height) - (gBarbolas.Location.Y - fOldTop);
                            gBarbolas.Size = size;
                            gBarbolas.Location = new PointF(gBarbolas.Location.X, gBarbolas.Location.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otFrame)
                        {
                            PageFrame pageFrame = (PageFrame)gBase;
                            SizeF size2 = default(SizeF);
                            size2.Width = Math.Min(pageFrame.Size.Width, gPageItem2.PageValidSize.Width - 1f);
                            size2.Height = gPageItem2.PageValidSize.Height - (fOldBottom - pageFrame.Position.Y - pageFrame.Size.Height) - (pageFrame.Position.Y - fOldTop);
                            pageFrame.Size = size2;
                            pageFrame.Position = new PointF(pageFrame.Position.X, pageFrame.Position.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otImage)
                        {
                            GImage gImage = (GImage)gBase;
                            SizeF size3 = default(SizeF);
                            size3.Width = Math.Min(gImage.Size.Width, gPageItem2.PageValidSize.Width - 1f);
                            size3.Height = gPageItem2.PageValidSize.Height - (fOldBottom - gImage.Location.Y - gImage.Size.Height) - (gImage.Location.Y - fOldTop);
                            gImage.Size = size3;
                            gImage.Location = new PointF(gImage.Location.X, gImage.Location.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otSigns)
                        {
                            GSigns gSigns = (GSigns)gBase;
                            SizeF size4 = default(SizeF);
                            size4.Width = Math.Min(gSigns.Size.Width, gPageItem2.PageValidSize.Width - 1f);
                            size4.Height = gPageItem2.PageValidSize.Height - (fOldBottom - gSigns.Location.Y - gSigns.Size.Height) - (gSigns.Location.Y - fOldTop);
                            gSigns.Size = size4;
                            gSigns.Location = new PointF(gSigns.Location.X, gSigns.Location.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otCircle)
                        {
                            GEllipse gEllipse = (GEllipse)gBase;
                            SizeF size5 = default(SizeF);
                            // Circles, rectangles, free lines, lines and polygons use
                            // PageValidRect for width and height, where the kinds above use
                            // PageValidSize.
                            size5.Width = Math.Min(gEllipse.Size.Width, gPageItem2.PageValidRect.Width - 0.5f);
                            size5.Height = gPageItem2.PageValidRect.Height - (fOldBottom - gEllipse.Position.Y - gEllipse.Size.Height) - (gEllipse.Position.Y - fOldTop);
                            gEllipse.Size = size5;
                            gEllipse.Position = new PointF(gEllipse.Position.X, gEllipse.Position.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otFreeLine)
                        {
                            GFreeLine gFreeLine = (GFreeLine)gBase;
                            SizeF size6 = default(SizeF);
                            size6.Width = Math.Min(gFreeLine.GetBound().Size.Width, gPageItem2.PageValidRect.Width - 0.5f);
                            size6.Height = gPageItem2.PageValidRect.Height - (fOldBottom - gFreeLine.Location.Y - gFreeLine.GetBound().Size.Height) - (gFreeLine.Location.Y - fOldTop);
                            // SetBound takes integers, so the computed size is truncated toward
                            // zero.
                            gFreeLine.SetBound((int)size6.Width, (int)size6.Height);
                            gFreeLine.Location = new PointF(gFreeLine.Location.X, gFreeLine.Location.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otRectangle)
                        {
                            GRectangle gRectangle = (GRectangle)gBase;
                            SizeF size7 = default(SizeF);
                            size7.Width = Math.Min(gRectangle.Size.Width, gPageItem2.PageValidRect.Width - 0.5f);
                            size7.Height = gPageItem2.PageValidRect.Height - (fOldBottom - gRectangle.Position.Y - gRectangle.Size.Height) - (gRectangle.Position.Y - fOldTop);
                            gRectangle.Size = size7;
                            gRectangle.Position = new PointF(gRectangle.Position.X, gRectangle.Position.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                        else if (gBase.ObjectID == ObjectIDs.otLine)
                        {
                            Line line = (Line)gBase;
                            // A line has no size: its first point moves with the printable top,
                            // and its second point keeps its distance from the printable bottom,
                            // so the line stretches or shrinks with the page height.
                            line.FirstPoint = new System.Drawing.Point(line.FirstPoint.X, (int)(line.FirstPoint.Y - fOldTop + gPageItem2.PageValidRect.Y));
                            line.SecondPoint = new Point(line.SecondPoint.X, (int)(gPageItem2.PageValidRect.Height - (fOldBottom - line.SecondPoint.Y) + gPageItem2.PageValidRect.Y));
                        }
                        else if (gBase.ObjectID == ObjectIDs.otPolygon)
                        {
                            GPolygon gPolygon = (GPolygon)gBase;
                            SizeF size8 = default(SizeF);
                            size8.Width = Math.Min(gPolygon.GetBound().Width, gPageItem2.PageValidRect.Width - 0.5f);
                            size8.Height = gPageItem2.PageValidRect.Height - (fOldBottom - gPolygon.Location.Y - gPolygon.GetBound().Height) - (gPolygon.Location.Y - fOldTop);
                            gPolygon.SetBound((int)size8.Width, (int)size8.Height);
                            gPolygon.Location = new PointF(gPolygon.Location.X, gPolygon.Location.Y - fOldTop + gPageItem2.PageValidRect.Y);
                        }
                    }
                }
                Region region = new Region(Rectangle.Empty);
                // Text is refitted in three width bands: under 8, from 8 up to under 12, and 12 or
                // more.
                if (this._pgSetup.PageSize.Width < 8f)
                {
                    // Narrow tape: the single-line text tool is checked and the double-line tool
                    // unchecked with _bInitializing raised, so handlers that test the flag ignore
                    // these changes.
                    this._bInitializing = true;
                    tsbToolsDLText.Checked = false;
                    tsbToolsText.Checked = true;
                    this._bInitializing = false;
                    // The one-row maximum font size for this width is the cap for every text on
                    // every page in this band.
                    float fFontSize = GetMaxFontSize(1, (int)this._pgSetup.PageSize.Width);
                    SizeF realSizeInPrint = this._pgSetup.GetRealPageSeizeInPoint();
                    float fHead = realSizeInPrint.Height;
                    for (int l = 0; l < this._pageItems.Count; l++)
                    {
                        GPageItem gPageItem3 = (GPageItem)this._pageItems[l];
                        // Items are visited from last to first.
                        for (int j = gPageItem3.GraphicsItems.Count - 1; j >= 0; j--)
                        {
                            GBase gBase2 = (GBase)gPageItem3.GraphicsItems[j];
                            if (gBase2.ObjectID == ObjectIDs.otText)
                            {
                                GText gText2 = (GText)gBase2;
                                // Empty text is not refitted; on the current page it triggers
                                // ForceRecreate instead.
                                if (gText2.Length > 0)
                                {
                                    // The region gathers each refitted text's area before the
                                    // change and again after it.
                                    region.Union(gText2.GetRgn());
                                    MyGraphics.TFont chTF = gText2.CurrentFont.Copy();
                                    // Two-row text is folded into one line with a copy of its font
                                    // capped at the one-row maximum, and the page's InsertZeroNum
                                    // entry at index 1 is reset to 0. A failure while setting the
                                    // size shows the message and returns, which skips the view
                                    // refresh and SetCurrentPage below.
                                    if (gText2.RowCount == 2)
                                    {
                                        try
                                        {
                                            chTF.FontSize = Math.Min(chTF.FontSize, fFontSize);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.Message);
                                            return;
                                        }
                                        GText.InsertZeroNum[l][1] = 0;
                                        gText2.ChangeToSingleLine(chTF);
                                    }
                                    else
                                    {
                                        // Single-row text shrinks only when it is taller than the
                                        // real page height in points; chTF keeps the size copied
                                        // before SetFontSize, and that size is what gets recorded
                                        // below.
                                        if (gText2.Height > fHead)
                                        {
                                            gText2.SetFontSize(fFontSize);
                                        }
                                        // Centred text is moved by EndDrag to the middle of the
                                        // page: dx = page X + AppendWidth + (page width - text
                                        // width) / 2 - text X. With page X 10, AppendWidth 5, page
                                        // width 100, text width 40 and text X 20, dx is 25. dy is
                                        // the vertical equivalent, rounded by adding 0.5 before
                                        // truncation.
                                        if (gText2.textalign == TextAlign.ALIGN_VERT_CENTER)
                                        {
                                            // For double-line text each row gets its own
                                            // horizontal offset: the same centring formula with
                                            // the row's own width, less the row's offset inside
                                            // the text, rounded by adding 0.5.
                                            if (gText2.isDline)
                                            {
                                                gText2.IsMoveSit = true;
                                                gText2.doublelineOffsetWidth[0] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.paragraphitem[0].Width) / 2f + 0.5f - gText2.Position.X - (float)(gText2.paragraphitem[0].Location.X - gText2.Position.X));
                                                gText2.doublelineOffsetWidth[1] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.paragraphitem[1].Width) / 2f + 0.5f - gText2.Position.X - (float)(gText2.paragraphitem[1].Location.X - gText2.Position.X));
                                            }
                                            gText2.EndDrag((int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.Width) / 2f - gText2.Position.X), (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText2.Height) / 2f - gText2.Position.Y + 0.5f));
                                        }
                                        else if (gText2.textalign == TextAlign.ALIGN_VERT_LEFT)
                                        {
                                            // Left-aligned text keeps its X (dx 0) and is only
                                            // centred vertically, and the per-row double-line
                                            // offsets are cleared.
                                            if (gText2.isDline)
                                            {
                                                gText2.doublelineOffsetWidth[0] = 0;
                                                gText2.doublelineOffsetWidth[1] = 0;
                                            }
                                            gText2.EndDrag(0, (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText2.Height) / 2f - gText2.Position.Y + 0.5f));
                                        }
                                    }
                                    // The size is stored in the RecordFont entry of the current
                                    // page, whichever page this text is on; the per-page values
                                    // are overwritten again after the view refresh.
                                    GText.RecordFont[this._nCurrentPage].FontSize = chTF.FontSize;
                                    region.Union(gText2.GetRgn());
                                    // Only text on the current page pushes its font to the toolbar
                                    // through GText_FontCallBack.
                                    if (gPageItem3.Index == this._nCurrentPage)
                                    {
                                        this.GText_FontCallBack(chTF);
                                    }
                                }
                                else if (gPageItem3.Index == this._nCurrentPage)
                                {
                                    this.ForceRecreate();
                                }
                                // Undo and redo history is cleared for every text in this band,
                                // empty or not.
                                gText2.ClearUndoRedo();
                            }
                        }
                    }
                }
                else if (this._pgSetup.PageSize.Width < 12f)
                {
                    this.GetMaxFontSize(this.GetRowCountSet(), (int)this._pgSetup.PageSize.Width);
                    SizeF realSizeInPrint = this._pgSetup.GetRealPageSeizeInPoint();
                    float fHead = realSizeInPrint.Height;
                    // Middle band: the row count is kept, and text taller than the real page
                    // height gets the maximum size for its own row count; a failure there shows
                    // the message and returns early.
                    for (int j = 0; j < this._pageItems.Count; j++)
                    {
                        GPageItem gPageItem3 = (GPageItem)this._pageItems[j];
                        for (int i = gPageItem3.GraphicsItems.Count - 1; i >= 0; i--)
                        {
                            GBase gBase2 = (GBase)gPageItem3.GraphicsItems[i];
                            if (gBase2.ObjectID == ObjectIDs.otText)
                            {
                                GText gText2 = (GText)gBase2;
                                if (gText2.Length > 0)
                                {
                                    region.Union(gText2.GetRgn());
                                    TFont tf = gText2.CurrentFont.Copy();
                                    if (gText2.Height > fHead)
                                    {
                                        try
                                        {
                                            tf.FontSize = this.GetMaxFontSize(gText2.RowCount, (int)this._pgSetup.PageSize.Width);
                                            gText2.SetFontSize(tf.FontSize);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.Message);
                                            return;
                                        }
                                    }
                                    // Unlike the narrow band, tf here carries the new size
                                    // whenever the text was shrunk.
                                    GText.RecordFont[this._nCurrentPage].FontSize = tf.FontSize;
                                    if (gText2.textalign == TextAlign.ALIGN_VERT_CENTER)
                                    {
                                        if (gText2.isDline)
                                        {
                                            gText2.IsMoveSit = true;
                                            gText2.doublelineOffsetWidth[0] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.paragraphitem[0].Width) / 2f + 0.5f - gText2.Position.X - (float)(gText2.paragraphitem[0].Location.X - gText2.Position.X));
                                            gText2.doublelineOffsetWidth[1] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.paragraphitem[1].Width) / 2f + 0.5f - gText2.Position.X - (float)(gText2.paragraphitem[1].Location.X - gText2.Position.X));
                                        }
                                        gText2.EndDrag((int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText2.Width) / 2f - gText2.Position.X), (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText2.Height) / 2f - gText2.Position.Y + 0.5f));
                                    }
                                    else if (gText2.textalign == TextAlign.ALIGN_VERT_LEFT)
                                    {
                                        if (gText2.isDline)
                                        {
                                            gText2.doublelineOffsetWidth[0] = 0;
                                            gText2.doublelineOffsetWidth[1] = 0;
                                        }
                                        gText2.EndDrag(0, (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText2.Height) / 2f - gText2.Position.Y + 0.5f));
                                    }
                                    region.Union(gText2.GetRgn());
                                    if (gPageItem3.Index == this._nCurrentPage)
                                    {
                                        this.GText_FontCallBack(tf);
                                    }
                                }
                                else if (gPageItem3.Index == this._nCurrentPage)
                                {
                                    this.ForceRecreate();
                                }
                                gText2.ClearUndoRedo();
                            }
                        }
                    }
                }
                else
                {
                    // Wide band: each text is refitted the same way, but empty text is not
                    // skipped, no exception is caught, and undo history is kept.
                    foreach (GPageItem gPageItem3 in this._pageItems)
                    {
                        foreach (GBase gBase3 in gPageItem3.GraphicsItems)
                        {
                            if (gBase3.ObjectID == ObjectIDs.otText)
                            {
                                GText gText3 = (GText)gBase3;
                                MyGraphics.TFont tf = gText3.CurrentFont.Copy();
                                SizeF realSizeInPrint = this._pgSetup.GetRealPageSeizeInPoint();
                                float fHead = realSizeInPrint.Height;
                                if (gText3.Height > fHead)
                                {
                                    tf.FontSize = this.GetMaxFontSize(gText3.RowCount, (int)this._pgSetup.PageSize.Width);
                                    gText3.SetFontSize(tf.FontSize);
                                }
                                if (gText3.textalign == TextAlign.ALIGN_VERT_CENTER)
                                {
                                    if (gText3.isDline)
                                    {
                                        gText3.IsMoveSit = true;
                                        gText3.doublelineOffsetWidth[0] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText3.paragraphitem[0].Width) / 2f + 0.5f - gText3.Position.X - (float)(gText3.paragraphitem[0].Location.X - gText3.Position.X));
                                        gText3.doublelineOffsetWidth[1] = (int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText3.paragraphitem[1].Width) / 2f + 0.5f - gText3.Position.X - (float)(gText3.paragraphitem[1].Location.X - gText3.Position.X));
                                    }
                                    gText3.EndDrag((int)(gPageItem3.Offset.X + gPageItem3.AppendWidth + (gPageItem3.PageSize.Width - gText3.Width) / 2f - gText3.Position.X), (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText3.Height) / 2f - gText3.Position.Y + 0.5f));
                                }
                                else if (gText3.textalign == TextAlign.ALIGN_VERT_LEFT)
                                {
                                    if (gText3.isDline)
                                    {
                                        gText3.doublelineOffsetWidth[0] = 0;
                                        gText3.doublelineOffsetWidth[1] = 0;
                                    }
                                    gText3.EndDrag(0, (int)(gPageItem3.Offset.Y + (gPageItem3.PageSize.Height - gText3.Height) / 2f - gText3.Position.Y + 0.5f));
                                }
                                region.Union(gText3.GetRgn());
                            }
                        }
                    }
                }
                GPageItem gPageItem4 = (GPageItem)this._pageItems[this._nCurrentPage];
                // Once all pages are laid out, the scroll range is reset and the whole panel
                // repainted.
                this.ResetViewScrollRang();
                this.pnlView.Invalidate();
                this.SetFocus2View();
                // With a text being edited, its font size is capped at the maximum for its row
                // count and the new width, then pushed to the toolbar.
                if (this._curGText != null)
                {
                    this._curGText.ReFocus();
                    try
                    {
                        this._curGText.FontSize = Math.Min(this._curGText.FontSize, this.GetMaxFontSize(this._curGText.RowCount, (int)this._pgSetup.PageSize.Width));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return;
                    }
                    this.GText_FontCallBack(this._curGText.CurrentFont);
                    try
                    {
                        bool isTwoRow = false;
                        // Each of the first _nMaxPageCnt pages gets a RecordFont size: the two-row
                        // maximum if any of its texts has two rows, else the one-row maximum. The
                        // break leaves only that page's item scan, and isTwoRow is reset before
                        // the next page.
                        for (int i = 0; i < this._nMaxPageCnt; i++)
                        {
                            foreach (GBase gBase4 in ((GPageItem)this._pageItems[i]).GraphicsItems)
                            {
                                if (gBase4.ObjectID == ObjectIDs.otText && ((GText)gBase4).RowCount == 2)
                                {
                                    isTwoRow = true;
                                    break;
                                }
                            }
                            if (isTwoRow)
                            {
                                GText.RecordFont[i].FontSize = this.GetMaxFontSize(2, (int)this._pgSetup.PageSize.Width);
                            }
                            else
                            {
                                GText.RecordFont[i].FontSize = this.GetMaxFontSize(1, (int)this._pgSetup.PageSize.Width);
                            }
                            isTwoRow = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return;
                    }
                    try
                    {
                        // The size box text comes from the font size truncated to an integer.
                        this.tsbTextFontSizeCmb.Text = this.GetFontTextByFontSize((int)this._curGText.FontSize);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return;
                    }
                }
                else
                {
                    // Without a text being edited, the size box selects the maximum for the row
                    // count from GetRowCountSet; if that size is not in _lstFloatFontSize, IndexOf
                    // returns -1 and the selection is cleared.
                    float FontSize = this.GetMaxFontSize(this.GetRowCountSet(), (int)this._pgSetup.PageSize.Width);
                    this.tsbTextFontSizeCmb.SelectedIndex = frmMain._lstFloatFontSize.IndexOf(FontSize);
                    try
                    {
                        bool isTwoRow = false;
                        // Same per-page RecordFont pass as in the branch above.
                        for (int i = 0; i < this._nMaxPageCnt; i++)
                        {
                            foreach (GBase gBase4 in ((GPageItem)this._pageItems[i]).GraphicsItems)
                            {
                                if (gBase4.ObjectID == ObjectIDs.otText && ((GText)gBase4).RowCount == 2)
                                {
                                    isTwoRow = true;
                                    break;
                                }
                            }
                            if (isTwoRow)
                            {
                                GText.RecordFont[i].FontSize = this.GetMaxFontSize(2, (int)this._pgSetup.PageSize.Width);
                            }
                            else
                            {
                                GText.RecordFont[i].FontSize = this.GetMaxFontSize(1, (int)this._pgSetup.PageSize.Width);
                            }
                            isTwoRow = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return;
                    }
                }
                // Control.Invoke runs turnmediawith on the form's thread and waits for it to
                // finish.
                this.Invoke(this.turnmediawith);
            }
            // Runs on every call, including when _bInitializing blocked the work above, but not
            // after an early return from a caught exception.
            this.SetCurrentPage(this._nCurrentPage);
        }
    }
}
