/*
 * Reacts to a new tape width selection by rewriting every page's size and margins, refitting each
 * drawn object to the new printable area, and then re-laying out the text. When format index 1 is
 * paired with one of the first two width entries and some page has non-empty two-row text, it
 * first asks the user to confirm; declining restores the previous selection. The width and
 * vertical margin come from InitSomecmbFormatMsg. Text handling then branches on three width
 * bands: below 8, below 12, and the rest. It finishes by refreshing font-size records and the
 * toolbar, redrawing the view, invoking turnmediawith and re-selecting the current page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;

using Excel = Microsoft.Office.Interop.Excel;

using MyGraphics;
using ElnoRa;
using Files;

namespace SelriZo
{
    /// <summary>
    /// 主窗体
    /// </summary>
	public partial class frmMain : System.Windows.Forms.Form 
    {
        /// <summary>
        /// Shares the _bInitializing flag with the rest of the form. While the flag is set,
        /// selection changes are ignored, which lets this handler assign cmbWidth.SelectedIndex
        /// itself without running again.
        /// </summary>
        private void cmbWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made while _bInitializing is set end here, so the check that follows is
            // always true once execution reaches it.
            if (_bInitializing) return;
            if (!_bInitializing)
            {
                #region 给出提示/初始化/
                // The warning only applies to format index 1 with one of the first two width
                // entries. Any other combination goes straight to resizing without a prompt.
                if (cmbFormat.SelectedIndex == 1 && cmbWidth.SelectedIndex < 2) //根据磁带规格、磁带宽度来给出警示信息
                {
                    // Scans the pages for any non-empty text with exactly two rows. The inner
                    // break leaves the object loop, and the check after it leaves the page loop,
                    // so the scan stops at the first match.
                    bool isDoublerows = false;
                    for (int j = 0; j < _pageItems.Count; j++)
                    {
                        GPageItem gitem = (GPageItem)_pageItems[j];
                        foreach (GBase gb in gitem.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.GText)
                            {
                                GText gtext = (GText)gb;
                                if (gtext.Length > 0)
                                {
                                    if (gtext.RowCount == 2)
                                    {
                                        isDoublerows = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (isDoublerows) break;
                    }
                    if (isDoublerows)
                    {
                        // Only the Chinese and English settings show a prompt. Any other language
                        // carries on as though the user had confirmed.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            if (MessageBox.Show(this, "存在双行内容，设置此规格将会丢失一部分内容，是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                // Raising _bInitializing around the assignment stops the restored
                                // index, cmbwidthselectindex, from re-entering this handler. The
                                // handler then returns with nothing changed.
                                _bInitializing = true;
                                cmbWidth.SelectedIndex = cmbwidthselectindex;
                                _bInitializing = false;
                                return;
                            }

                        }
                        else if (Language == LanguageDef.LAN_EN)
                        {
                            if (MessageBox.Show(this, "Current width doesn't support double rows, Continue?", "Exclamation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                // Same restore-and-return path as the Chinese prompt.
                                // _bInitializing is raised so the reset selection is not treated
                                // as a new choice.
                                _bInitializing = true;
                                cmbWidth.SelectedIndex = cmbwidthselectindex;
                                _bInitializing = false;
                                return;
                            }

                        }
                    }
                }
                #endregion
                // Both values start at zero and are passed by reference to InitSomecmbFormatMsg.
                // Whatever it leaves in width becomes each page's width, and height becomes both
                // the top and bottom margin.
                float width = 0, height = 0;
                InitSomecmbFormatMsg(ref width, ref height);

                #region 重新设定各对象的信息
                SizeF validsize = new SizeF();
                // Only the first _nMaxPageCnt entries are resized here. The text passes further
                // down walk the whole _pageItems list.
                for (int i = 0; i < this._nMaxPageCnt; i++)
                {
                    GPageItem gitem = (GPageItem)_pageItems[i];
                    // The top and bottom of the valid rectangle are read before PageSetup is
                    // reassigned. Each object's gap above and below can therefore be measured
                    // against the area as it was before this change.
                    float firstpointY = gitem.PageValidRect.Y;
                    float firstpointY1 = gitem.PageValidRect.Y + gitem.PageValidSize.Height;
                    // The setup is read, edited and written back through the property. The
                    // write-back is what hands the new width and equal top and bottom margins to
                    // the page.
                    PageSetup.PageSetupInfo pgsetup = gitem.PageSetup;
                    pgsetup.PageSize.Width = width;
                    pgsetup.PageMargin.fBottom = pgsetup.PageMargin.fTop = height;
                    gitem.PageSetup = pgsetup;
                    // validsize comes from the updated setup and is given to every text object on
                    // the page. The following offset stacks pages vertically: page i sits at Y = m
                    // + (m + pageHeight) * i. For example, with margin 10 and height 100, pages 0,
                    // 1 and 2 start at 10, 120 and 230.
                    validsize = (SizeF)pgsetup.GetRealPageSeizeInPoint();
                    //设置偏移量
                    gitem.Offset = new PointF(this._ptMargin.X, this._ptMargin.Y + (this._ptMargin.Y + gitem.Size.Height) * i);

                    //进一步设置具体图元的信息
                    foreach (GBase gb in gitem.GraphicsItems)
                    {
                        // Text is not resized here. It only receives the page offset (shifted
                        // right by AppendWidth), the margin and the new valid size, and is re-laid
                        // out in the alignment pass below.
                        if (gb.ObjectID == ObjectIDs.GText)//文字
                        {
                            GText text = (GText)gb;
                            text.PageOffset = new PointF(gitem.Offset.X + gitem.AppendWidth, gitem.Offset.Y);
                            text.PageMargin = (SizeF)gitem.PageMargin;
                            text.PageValidSize = validsize;
                        }
                        else if (gb.ObjectID == ObjectIDs.GBarbolas)//槽孔
                        {
                            GBarbolas barbolas = (GBarbolas)gb;
                            SizeF tmpsize = new SizeF();
                            // The width is capped at the valid width minus 0.5. The height is the
                            // new valid height minus 0.5, minus the old gap below the object,
                            // minus the old gap above it, so both gaps survive the change.
                            // Example: the old area runs from Y 10 to 110 and the object sits at Y
                            // 30 with height 50, giving gaps of 20 above and 30 below. With a new
                            // valid height of 60, the height becomes 60 - 0.5 - 30 - 20 = 9.5.
                            tmpsize.Width = (float)Math.Min(((GSigns)barbolas).Size.Width, gitem.PageValidSize.Width - 0.5f);
                            tmpsize.Height = gitem.PageValidSize.Height - 0.5f - (firstpointY1 - ((GSigns)barbolas).Location.Y - ((GSigns)barbolas).Size.Height) - (((GSigns)barbolas).Location.Y - firstpointY);
                            ((GSigns)barbolas).Size = tmpsize;
                            ((GSigns)barbolas).Location = new PointF(((GSigns)barbolas).Location.X, ((GSigns)barbolas).Location.Y - firstpointY + gitem.PageValidRect.Y);
                        }
                        else if (gb.ObjectID == ObjectIDs.PageFrame)//页框
                        {
                            PageFrame pframe = (PageFrame)gb;
                            SizeF tmpsize = new SizeF();
                            // Page frames follow the same gap-preserving rule, but the width is
                            // capped at the valid width minus 1 and no 0.5 is taken from the
                            // height.
                            tmpsize.Width = (float)Math.Min(pframe.Size.Width, gitem.PageValidSize.Width - 1f);
                            tmpsize.Height = gitem.PageValidSize.Height - (firstpointY1 - pframe.Position.Y - pframe.Size.Height) - (pframe.Position.Y - firstpointY);
                            pframe.Size = tmpsize;
                            pframe.Position = new PointF(pframe.Position.X, pframe.Position.Y - firstpointY + gitem.PageValidRect.Y);
                        }
                        else if (gb.ObjectID == ObjectIDs.GImage)//图片
                        {
                            GImage gimage = (GImage)gb;
                            SizeF tmpsize = new SizeF();
                            // Images use the frame rule: width limited to the valid width minus 1,
                            // height stretched or shrunk so the gaps above and below stay as
                            // before.
                            tmpsize.Width = (float)Math.Min(gimage.Size.Width, gitem.PageValidSize.Width - 1f);
                            tmpsize.Height = gitem.PageValidSize.Height - (firstpointY1 - gimage.Location.Y - gimage.Size.Height) - (gimage.Location.Y - firstpointY);
                            gimage.Size = tmpsize;
                            gimage.Location = new PointF(gimage.Location.X, gimage.Location.Y - firstpointY + gitem.PageValidRect.Y);

                        }
                        else if (gb.ObjectID == ObjectIDs.GSign)//标志
                        {
                            GSigns gsigns = (GSigns)gb;
                            SizeF tmpsize = new SizeF();
                            // Signs use the same rule as images and frames, on Location and Size.
                            tmpsize.Width = (float)Math.Min(gsigns.Size.Width, gitem.PageValidSize.Width - 1f);
                            tmpsize.Height = gitem.PageValidSize.Height - (firstpointY1 - gsigns.Location.Y - gsigns.Size.Height) - (gsigns.Location.Y - firstpointY);
                            gsigns.Size = tmpsize;
                            gsigns.Location = new PointF(gsigns.Location.X, gsigns.Location.Y - firstpointY + gitem.PageValidRect.Y);


                        }
                        else if (gb.ObjectID == ObjectIDs.GEllipse)//椭圆
                        {
                            GEllipse sgq = (GEllipse)gb;
                            SizeF tmpsize = new SizeF();
                            // Unlike the objects above, ellipses measure against PageValidRect
                            // rather than PageValidSize, with a 0.5 width allowance.
                            tmpsize.Width = (float)Math.Min(sgq.Size.Width, gitem.PageValidRect.Width - 0.5f);
                            tmpsize.Height = gitem.PageValidRect.Height - (firstpointY1 - sgq.Position.Y - sgq.Size.Height) - (sgq.Position.Y - firstpointY);
                            sgq.Size = tmpsize;
                            sgq.Position = new PointF(sgq.Position.X, sgq.Position.Y - firstpointY + gitem.PageValidRect.Y);
                        }
                        else if (gb.ObjectID == ObjectIDs.GFreeLine)//自由线
                        {
                            GFreeLine freeline = (GFreeLine)gb;
                            SizeF tmpsize = new SizeF();
                            // Free lines are sized through GetBound and SetBound. SetBound takes
                            // integers, so fractional results are truncated; a computed height of
                            // 9.5 becomes 9.
                            tmpsize.Width = Math.Min((float)((GBase)freeline).GetBound().Size.Width, gitem.PageValidRect.Width - 0.5f);
                            tmpsize.Height = gitem.PageValidRect.Height - (firstpointY1 - freeline.Location.Y - ((GBase)freeline).GetBound().Size.Height) - (freeline.Location.Y - firstpointY);
                            ((GBase)freeline).SetBound((int)tmpsize.Width, (int)tmpsize.Height);
                            freeline.Location = new PointF(freeline.Location.X, freeline.Location.Y - firstpointY + gitem.PageValidRect.Y);


                        }
                        else if (gb.ObjectID == ObjectIDs.GRectangle)//矩形
                        {
                            GRectangle rectangle = (GRectangle)gb;
                            SizeF tmpsize = new SizeF();
                            tmpsize.Width = (float)Math.Min(rectangle.Size.Width, gitem.PageValidRect.Width - 0.5f);
                            tmpsize.Height = gitem.PageValidRect.Height - (firstpointY1 - rectangle.Position.Y - rectangle.Size.Height) - (rectangle.Position.Y - firstpointY);
                            rectangle.Size = tmpsize;
                            rectangle.Position = new PointF(rectangle.Position.X, rectangle.Position.Y - firstpointY + gitem.PageValidRect.Y);

                        }
                        else if (gb.ObjectID == ObjectIDs.GLine) //直线
                        {
                            Line line = (Line)gb;
                            // The first point moves with the top edge. The second point keeps its
                            // old distance from the bottom edge, so the line stretches with the
                            // page. Example: old area Y 10 to 110, new area Y 5 with height 60,
                            // second point at Y 100 (10 from the bottom): the new Y is 60 - 10 + 5
                            // = 55. Casting to int truncates.
                            line.FirstPoint = new Point(line.FirstPoint.X, (int)(line.FirstPoint.Y - firstpointY + gitem.PageValidRect.Y));
                            line.SecondPoint = new Point(line.SecondPoint.X, (int)(gitem.PageValidRect.Height - (firstpointY1 - line.SecondPoint.Y) + gitem.PageValidRect.Y));
                        }
                        else if (gb.ObjectID == ObjectIDs.GPolygon)//多边形
                        {
                            GPolygon gpolygon = (GPolygon)gb;
                            SizeF tmpsize = new SizeF();
                            // Polygons follow the free-line rule: bounds from GetBound, truncated
                            // to integers in SetBound, then moved to keep the top gap.
                            tmpsize.Width = Math.Min((float)((GBase)gpolygon).GetBound().Width, gitem.PageValidRect.Width - 0.5f);
                            tmpsize.Height = gitem.PageValidRect.Height - (firstpointY1 - gpolygon.Location.Y - ((GBase)gpolygon).GetBound().Height) - (gpolygon.Location.Y - firstpointY);
                            gpolygon.SetBound((int)tmpsize.Width, (int)tmpsize.Height);
                            gpolygon.Location = new PointF(gpolygon.Location.X, gpolygon.Location.Y - firstpointY + gitem.PageValidRect.Y);
                        }
                        else if (gb.ObjectID == ObjectIDs.BarCode) // 条码
                        {
                            BarCode barcode = (BarCode)gb;
                            // Barcodes are not kept relative to their old place. They are pinned
                            // to sub-page 0 of the form-level _pgSetup, shifted by the page
                            // rectangle's origin plus 1 in each direction.
                            PointF _barcodepoint = _pgSetup.GetSubPageLocation(0);
                            _barcodepoint.Y += (_pageItems[i] as GPageItem).PageRect.Y + 1;
                            _barcodepoint.X += (_pageItems[i] as GPageItem).PageRect.X + 1;
                            barcode.Position = _barcodepoint;
                            // The barcode height is the sub-page valid height less 2.5, truncated
                            // to an integer.
                            barcode.Height = (int)(this._pgSetup.GetSubPageValidSize().Height - 2.5f);
                        }
                    }
                }
                #endregion

                #region 文字对齐
                // Starts empty and collects each text object's region before and after it moves.
                Region updateRgn = new Region(Rectangle.Empty);
                // Widths under 8 form the narrowest band, which the existing comment ties to 5mm
                // output. The next band is 8 to under 12, and anything wider falls to the final
                // branch.
                if (this._pgSetup.PageSize.Width < 8) //为解决5mm磁带无法正常输出的问题
                {
                    // Switches the toolbar from the double-line text tool to the plain text tool.
                    // _bInitializing is raised meanwhile, so handlers that check it, like this
                    // one, treat the change as programmatic.
                    _bInitializing = true;
                    this.tsbToolsDLText.Checked = false;
                    this.tsbToolsText.Checked = true;
                    _bInitializing = false;
                    #region 获取最小字号信息，做为5.5，6，7的最大设定字号
                    // The size is taken for one row at the truncated width, so 5.5 is queried as
                    // 5.
                    float defaultFontSize = GetDefaultFontSize(1, (int)_pgSetup.PageSize.Width);
                    #endregion
                    float pageheight = _pgSetup.GetRealPageSeizeInPoint().Height;

                    #region 文字对齐
                    for (int i = 0; i < this._pageItems.Count; i++)
                    {
                        GPageItem gitem = (GPageItem)this._pageItems[i];
                        // Items are visited from last to first. Each text object is handled on its
                        // own, so the order does not change the results.
                        for (int j = gitem.GraphicsItems.Count - 1; j >= 0; j--)
                        {
                            GBase gb = (GBase)gitem.GraphicsItems[j];
                            if (gb.ObjectID == ObjectIDs.GText)
                            {
                                GText text = (GText)gb;
                                if (text.Length > 0)
                                {
                                    updateRgn.Union(((GBase)text).GetRgn());
                                    // The copy collects the size that is recorded and reported for
                                    // the current page, kept apart from the live font on the text
                                    // object.
                                    TFont font = text.CurrentFont.Copy();

                                    #region 双行文字
                                    if (text.RowCount == 2)
                                    {
                                        //重新排版
                                        try
                                        {
                                            // The width is truncated, so 5.5 lands in case 5 and
                                            // two-row text becomes one line. Widths 6 and 7 set
                                            // defaultFontSize to 7, and that value stays in place
                                            // for every later text in the loop.
                                            switch ((int)this._pgSetup.PageSize.Width)
                                            {
                                                case 5:
                                                    text.ChangeToSingleLine(font);
                                                    break;
                                                case 6:
                                                    defaultFontSize = 7;
                                                    break;
                                                case 7:
                                                    defaultFontSize = 7;
                                                    break;
                                            }
                                            // The copy keeps the smaller of its size and the
                                            // default, while the text itself is set to the
                                            // default.
                                            font.FontSize = Math.Min(font.FontSize, defaultFontSize);
                                            text.SetFontSize(defaultFontSize);
                                        }
                                        catch (Exception fontEx)
                                        {
                                            // Any failure shows the message and ends the whole
                                            // handler. Redrawing, the font records and the final
                                            // SetCurrentPage are all skipped.
                                            MessageBox.Show(fontEx.Message);
                                            return;
                                        }
                                        //双行居中
                                        GText.InsertZeroNum[i][1] = 0;
                                        int vx = 0;
                                        // vy is a displacement, the centred target minus the
                                        // current Y, with 0.5 added so the int cast rounds.
                                        // Example: offset Y 10, page height 40, text height 20,
                                        // current Y 15 gives 10 + 10 - 15 + 0.5 = 5.5, which
                                        // becomes 5.
                                        int vy = (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5);
                                        if (text.textalign == TextAlign.Center)
                                        {
                                            if (text.isDline)
                                            {
                                                text.IsMoveSit = true;
                                                // Each of the two lines gets its own centring
                                                // offset. That offset is the line's centred X minus
                                                // the text's position, minus the line's indent
                                                // within the text, so lines of different widths are
                                                // each centred on the page.
                                                text.doublelineOffsetWidth[0] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[0].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                                text.doublelineOffsetWidth[1] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[1].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                            }
                                            // Centres the whole block horizontally, counting
                                            // AppendWidth. It truncates instead of rounding,
                                            // unlike vy.
                                            vx = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.Width) / 2 - text.Position.X);
                                        }
                                        else if (text.textalign == TextAlign.Left)
                                        {
                                            if (text.isDline)
                                            {
                                                text.doublelineOffsetWidth[0] = 0;
                                                text.doublelineOffsetWidth[1] = 0;
                                            }
                                            // Left-aligned text keeps its X and only moves
                                            // vertically.
                                            vx = 0;
                                        }
                                        ((GBase)text).EndDrag(vx, vy);
                                    }
                                    #endregion
                                    #region 单行文字
                                    else
                                    {
                                        //获得设置高度
                                        if (text.Height > pageheight)
                                        {
                                            // Single-row text only shrinks to the default size
                                            // when it is taller than the printable page height.
                                            // Text that fits keeps its size.
                                            text.SetFontSize(defaultFontSize);
                                        }
                                        if (text.textalign == TextAlign.Center)
                                            ((GBase)text).EndDrag((int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.Width) / 2 - text.Position.X),
                                                (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));
                                        else if (text.textalign == TextAlign.Left)
                                            ((GBase)text).EndDrag(0, (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));

                                    }
                                    #endregion

                                    //记录当前选择字体字号 ：5，5.5，6，7
                                    GText.RecordFont[_nCurrentPage].FontSize = font.FontSize;

                                    // Adds the region after the move, so both the old and new
                                    // areas are covered.
                                    updateRgn.Union(((GBase)text).GetRgn());
                                    // Only text on the current page pushes its font back through
                                    // GText_FontCallBack, so the toolbar reflects the visible
                                    // page.
                                    if (gitem.Index == _nCurrentPage)
                                    {
                                        GText_FontCallBack(font);
                                    }
                                }
                                else if (gitem.Index == this._nCurrentPage)
                                {
                                    // An empty text on the current page leads to ForceRecreate
                                    // instead of alignment.
                                    this.ForceRecreate();
                                }
                                // Undo and redo history is cleared for every text object in this
                                // band, empty ones included, because the reflow is not an undoable
                                // edit.
                                text.ClearUndoRedo();
                            }
                        }
                    }
                    #endregion
                }
                else if (this._pgSetup.PageSize.Width < 12)
                {
                    #region 获取最小字号信息
                    float MaxFontSize = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
                    #endregion
                    float pageheight = _pgSetup.GetRealPageSeizeInPoint().Height;

                    #region 文字对齐
                    for (int i = 0; i < this._pageItems.Count; i++)
                    {
                        GPageItem gitem = (GPageItem)this._pageItems[i];
                        for (int j = gitem.GraphicsItems.Count - 1; j >= 0; j--)
                        {
                            GBase gb = (GBase)gitem.GraphicsItems[j];
                            if (gb.ObjectID == ObjectIDs.GText)
                            {
                                GText text = (GText)gb;
                                if (text.Length > 0)
                                {
                                    updateRgn.Union(((GBase)text).GetRgn());
                                    TFont font = text.CurrentFont.Copy();

                                    #region 文字高度超过实际最大高度
                                    //6mm或7mm下的文字处理
                                    if (text.Height > pageheight)
                                    {
                                        // In the middle band, only text taller than the page is
                                        // resized, to the maximum for its own row count at this
                                        // width. Failures show a message and abort the handler.
                                        try
                                        {
                                            //最大字号 0 14 超出界面边界，但输出正常
                                            font.FontSize = GetMaxFontSize(text.RowCount, (int)_pgSetup.PageSize.Width);
                                            text.SetFontSize(font.FontSize);
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Show(ex.Message);
                                            return;
                                        }
                                    }
                                    // Alignment matches the narrow band: centred text is moved to
                                    // the page centre, with per-line offsets for double-line text,
                                    // and left text only moves vertically.
                                    if (text.textalign == TextAlign.Center)
                                    {
                                        if (text.isDline)
                                        {
                                            text.IsMoveSit = true;
                                            text.doublelineOffsetWidth[0] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[0].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                            text.doublelineOffsetWidth[1] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[1].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                        }
                                        ((GBase)text).EndDrag((int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.Width) / 2 - text.Position.X),
                                                (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));
                                    }
                                    else if (text.textalign == TextAlign.Left)
                                    {
                                        if (text.isDline)
                                        {
                                            text.doublelineOffsetWidth[0] = 0;
                                            text.doublelineOffsetWidth[1] = 0;
                                        }
                                        ((GBase)text).EndDrag(0, (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));
                                    }
                                    #endregion

                                    // Captures the post-move region alongside the pre-move one.
                                    updateRgn.Union(((GBase)text).GetRgn());

                                    //记录当前选择字体字号 ：11 12 13 14
                                    GText.RecordFont[_nCurrentPage].FontSize = font.FontSize;

                                    // As in the narrow band, only current-page text updates the
                                    // toolbar font.
                                    if (gitem.Index == this._nCurrentPage)
                                    {
                                        GText_FontCallBack(font);
                                    }
                                }
                                else if (gitem.Index == this._nCurrentPage)
                                {
                                    // An empty current-page text triggers ForceRecreate here too.
                                    this.ForceRecreate();
                                }
                                // Every text object in the middle band also loses its undo and
                                // redo history after the reflow.
                                text.ClearUndoRedo();
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region  文字对齐
                    // The wide band moves every text, empty ones included. It records no font
                    // size, makes no callback and keeps the undo history.
                    foreach (GPageItem gitem in _pageItems)
                    {
                        foreach (GBase gb in gitem.GraphicsItems)
                        {
                            if (gb.ObjectID == ObjectIDs.GText)
                            {
                                GText text = (GText)gb;
                                updateRgn.Union(((GBase)text).GetRgn());

                                TFont font = text.CurrentFont.Copy();

                                // The page height is read again for each text object from the same
                                // _pgSetup.
                                float pageheight = _pgSetup.GetRealPageSeizeInPoint().Height;
                                // Oversized text here also drops to the maximum size for its row
                                // count, but without the try/catch used in the other bands.
                                if (text.Height > pageheight)
                                {
                                    //最大字号 0 14 超出界面边界，但输出正常
                                    font.FontSize = GetMaxFontSize(text.RowCount, (int)_pgSetup.PageSize.Width);
                                    text.SetFontSize(font.FontSize);
                                }

                                // Same centring and left-alignment rules as the narrower bands.
                                if (text.textalign == TextAlign.Center)
                                {
                                    if (text.isDline)
                                    {
                                        text.IsMoveSit = true;
                                        text.doublelineOffsetWidth[0] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[0].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                        text.doublelineOffsetWidth[1] = (int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.paragraphitem[1].Width) / 2 + 0.5 - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                    }
                                    ((GBase)text).EndDrag((int)(gitem.Offset.X + gitem.AppendWidth + (gitem.PageSize.Width - text.Width) / 2 - text.Position.X),
                                            (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));
                                }
                                else if (text.textalign == TextAlign.Left)
                                {
                                    if (text.isDline)
                                    {
                                        text.doublelineOffsetWidth[0] = 0;
                                        text.doublelineOffsetWidth[1] = 0;
                                    }
                                    ((GBase)text).EndDrag(0, (int)(gitem.Offset.Y + (gitem.PageSize.Height - text.Height) / 2 - text.Position.Y + 0.5));
                                }

                                // Captures the post-move region.
                                updateRgn.Union(((GBase)text).GetRgn());
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region 刷新UI，响应处理继续进行
                GPageItem tmpitem = (GPageItem)_pageItems[_nCurrentPage];

                // The page sizes have changed, so the scroll range is recomputed before the whole
                // panel is redrawn.
                ResetViewScrollRang();

                pnlView.Invalidate();
                // Focus goes back to the view so keyboard input reaches the drawing area after the
                // combo change.
                SetFocus2View();
                #endregion

                #region 触发事件
                //批量修改词条后，由于文字UI变化对于字体大小有影响，故重新获取字体大小
                if (_curGText != null)
                {
                    // The selected text is refocused, and its size is capped at the maximum
                    // allowed for its row count at the new width.
                    _curGText.ReFocus();
                    try
                    {
                        _curGText.FontSize = Math.Min(_curGText.FontSize, GetMaxFontSize(_curGText.RowCount, (int)_pgSetup.PageSize.Width));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    // Reports the capped font so the toolbar matches the selected text.
                    GText_FontCallBack(_curGText.CurrentFont);

                    //图纸页面切换时，更改记录字号字体
                    try
                    {
                        // Rebuilds the remembered size for each page. Pages with any two-row text,
                        // empty or not, get the two-row maximum, and the rest get the one-row
                        // default.
                        bool isDoublerows = false;
                        for (int j = 0; j < this._nMaxPageCnt; j++)
                        {
                            foreach (GBase gb in ((GPageItem)(_pageItems[j])).GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.GText)
                                {
                                    GText gtext = (GText)gb;
                                    if (gtext.RowCount == 2)
                                    {
                                        isDoublerows = true;
                                        break;
                                    }
                                }
                            }
                            if (isDoublerows)
                                GText.RecordFont[j].FontSize = GetMaxFontSize(2, (int)_pgSetup.PageSize.Width);
                            else
                                GText.RecordFont[j].FontSize = GetDefaultFontSize(1, (int)_pgSetup.PageSize.Width);
                            // The flag is reset so one page's result does not carry into the next.
                            isDoublerows = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    try
                    {
                        // The size is truncated to an integer before being turned into the combo
                        // text.
                        tsbTextFontSizeCmb.Text = this.GetFontTextByFontSize((int)_curGText.FontSize);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
                else
                {
                    // With nothing selected, the combo shows the maximum size for the configured
                    // row count. If that value is not in _lstFloatFontSize, IndexOf gives -1 and
                    // the combo ends up with no selection.
                    float MaxFontSize = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
                    this.tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(MaxFontSize);

                    //图纸页面切换时，更改记录字号字体
                    try
                    {
                        bool isDoublerows = false;
                        for (int j = 0; j < this._nMaxPageCnt; j++)
                        {
                            foreach (GBase gb in ((GPageItem)(_pageItems[j])).GraphicsItems)
                            {
                                if (gb.ObjectID == ObjectIDs.GText)
                                {
                                    GText gtext = (GText)gb;
                                    if (gtext.RowCount == 2)
                                    {
                                        isDoublerows = true;
                                        break;
                                    }
                                }
                            }
                            // Unlike the branch above, single-row pages here record the one-row
                            // maximum rather than the default size.
                            if (isDoublerows)
                                GText.RecordFont[j].FontSize = GetMaxFontSize(2, (int)_pgSetup.PageSize.Width);
                            else
                                GText.RecordFont[j].FontSize = GetMaxFontSize(1, (int)_pgSetup.PageSize.Width);
                            // Cleared for the next page, as in the other branch.
                            isDoublerows = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }

                //变化磁带信息 整体有变化  
                this.Invoke(turnmediawith);
                #endregion
            }
            // Reached after turnmediawith has run synchronously on the UI thread, or straight
            // after the _bInitializing early exit. It is skipped by the cancel and error returns
            // above.
            SetCurrentPage(_nCurrentPage);
        }
    }

}
