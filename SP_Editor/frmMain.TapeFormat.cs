/*
 * Switches the editor to another tape material chosen in the format combo box. It writes that
 * material into every page and into the shared `_pgSetup`, refills the width combo box, and picks
 * a width and top/bottom margin. `InitSomecmbFormatMsg` or a fixed branch then stores these and
 * calls `Init`. Every page's graphics are then fitted to the new printable area, and text is
 * shrunk, converted or realigned according to the width band. The view, the toolbar font size and
 * the per-page `GText.RecordFont` sizes are refreshed last. `_bInitializing` is raised while the
 * combo boxes are rebuilt, so a nested call of this handler during that time skips straight to
 * `SetCurrentPage`.
 */
namespace SP_Editor
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Drawing.Drawing2D;
    using Microsoft.Win32;    
    using PageSetup;
    using PrintSetup;
    using MyGraphics;
    using ElnoRa;
    using System.Collections.Generic;


    public partial class frmMain :System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the whole format change as one pass. `fw` and `fMargin` are chosen first, because
        /// the relayout loop further down applies them to each page. Any exception caught from
        /// `GetMaxFontSize` or a font update shows a message and returns at once. That return skips
        /// the remaining layout, the view refresh and the final `SetCurrentPage` call.
        /// </summary>
        private void cmbFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!_bInitializing)
            {
                // Raised before the combo boxes are cleared and refilled, so any re-entry into
                // this handler, or any handler that tests the flag, sees the change as
                // programmatic.
                _bInitializing = true;

                float fw = 0.0f;
                float fMargin = 0.0f;

                // The material type is the selected index cast to `MaterialTypes`, so the order of
                // the combo box entries must match the enum order.
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    GPageItem item = (GPageItem)_pageItems[i];
                    item.PageSetup.MaterialType = (MaterialTypes)cmbFormat.SelectedIndex;
                }
                _pgSetup.MaterialType = (MaterialTypes)cmbFormat.SelectedIndex;

                this.cmbWidth.Items.Clear();

                // Format 0 offers three widths. The width index comes from the current page width,
                // and `InitSomecmbFormatMsg` then turns that index back into the final width,
                // margin and `Init` call.
                if (cmbFormat.SelectedIndex == 0)
                {
                    cmbWidth.Enabled = true;
                    this.cmbWidth.Items.AddRange(new object[] { " 6 mm", " 9 mm", "12 mm" });
                    tsbToolsDLText.Enabled = true;
                    fw = _pgSetup.PageSize.Width;

                    fMargin = fw == 12.0f ? topbuttomfor12 : pgtopbutton;

                    // Copies the current width into each of the first `_nMaxPageCnt` pages before
                    // the new width is decided.
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GPageItem item = (GPageItem)_pageItems[i];
                        PageSetupInfo ps = item.PageSetup;
                        ps.PageSize.Width = fw;
                        item.PageSetup = ps;
                    }

                    // Maps the current width to a list index: 6.0 gives 0, 9.0 gives 1, and
                    // anything else gives 2. For example, a 9.0 width selects index 1, and
                    // `InitSomecmbFormatMsg` case 1 then sets `fw` to 9.0, the margin to
                    // `pgtopbutton`, and calls `Init(9)`. A width of 7.0 falls to index 2 and
                    // becomes 12.0.
                    this.cmbWidth.SelectedIndex = (fw == 6.0f) ? 0 : ((fw == 9.0f) ? 1 : 2);
                    // Overwrites `fw` and `fMargin` through `ref` with the values that belong to
                    // the selected width index.
                    InitSomecmbFormatMsg(ref fw, ref fMargin);
                }
                else if (cmbFormat.SelectedIndex == 1)
                {
                    cmbWidth.Enabled = true;

                    this.cmbWidth.Items.AddRange(new object[] { "Φ 2.0", "Φ 3.0", "Φ 4.0", "Φ 6.0" });
                    fw = _pgSetup.PageSize.Width;

                    // Maps the current width to a list index: 4.0 gives 0, 5.0 gives 1, 7.0 gives
                    // 2, and anything else gives 3. For example, width 5.0 selects index 1, which
                    // `InitSomecmbFormatMsg` turns into `fw` 5.0, `Init(5)` and a disabled
                    // `tsbToolsDLText`. An unmatched width such as 12.0 ends up as 9.0.
                    this.cmbWidth.SelectedIndex = (fw == 4.0f) ? 0 : ((fw == 5.0f) ? 1 : ((fw == 7.0f) ? 2 : 3));
                    tsbToolsDLText.Enabled = true;

                    fMargin = pgtopbutton;
                    InitSomecmbFormatMsg(ref fw, ref fMargin);
                }
                else if (cmbFormat.SelectedIndex == 2)
                {
                    // Format 2 has one fixed choice, so the width box is locked and the setup is
                    // written here directly, without `InitSomecmbFormatMsg`.
                    this.cmbWidth.Items.AddRange(new object[] { "Φ 6.0" });
                    cmbWidth.SelectedIndex = cmbWidth.Items.Count - 1;
                    cmbWidth.Enabled = false;
                    tsbToolsDLText.Enabled = true;
                    fw = 9.0f;
                    fMargin = pgtopbutton;

                    _pgSetup.PageSize.Width = 9.0f;
                    _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;

                    Init(9);
                }
                else
                {
                    // Any other format index always restarts at the first width, 4.0, whatever
                    // width was set before, and disables `tsbToolsDLText`.
                    this.cmbWidth.Items.AddRange(new object[] { "4.0 mm", "4.6 mm", "9.0 mm" });
                    cmbWidth.SelectedIndex = 0;
                    tsbToolsDLText.Enabled = false;
                    fw = 4.0f;
                    fMargin = pgtopbutton;

                    _pgSetup.PageSize.Width = 4.0f;
                    _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;

                    Init(4);
                }

                // Cleared before the relayout, because only the combo box rebuild needed
                // protection.
                _bInitializing = false;

                /*调整页面项*/
                SizeF sizePage = new SizeF();

                // Fits each page's objects to the new printable area. The old valid range
                // `fVaildFrom`..`fVaildTo` is read before `PageSetup` is reassigned, while
                // `item.PageValidRect` is read again afterwards. Each object therefore keeps its
                // gap above and its gap below, and only its height absorbs the change. For
                // example, take an old range of 10..50 and a bar at Y 15 with height 30 (gaps 5
                // and 5), and a new valid Y of 8 with height 60. The bar becomes height 60 - 0.5 -
                // 5 - 5 = 49.5 at Y 15 - 10 + 8 = 13.
                for (int i = 0; i < _nMaxPageCnt; i++)
                {
                    GPageItem item = (GPageItem)_pageItems[i];

                    float fVaildFrom = item.PageValidRect.Y;
                    float fVaildTo = item.PageValidRect.Y + item.PageValidSize.Height;

                    PageSetupInfo ps = item.PageSetup;
                    ps.PageSize.Width = fw;
                    ps.PageMargin.fTop = ps.PageMargin.fBottom = fMargin;
                    item.PageSetup = ps;

                    // `sizePage` is the real page size in points after the new width and margins.
                    // It is handed to text objects as their valid size.
                    sizePage = ps.GetRealPageSeizeInPoint();

                    // Stacks pages vertically, each one page height plus one margin below the
                    // last. With `_ptMargin` (20, 20) and a page height of 100, page 2 is placed
                    // at Y 20 + 120 × 2 = 260.
                    item.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + item.Size.Height) * i);

                    foreach (GBase rcObj in item.GraphicsItems)
                    {
                        // Text is not resized here. It only learns the page origin (shifted right
                        // by `AppendWidth`), the margin and the valid size, and the width-band
                        // code below fits it.
                        if (rcObj.ObjectID == ObjectIDs.Text)
                        {
                            GText text = (GText)rcObj;
                            text.PageOffset = new PointF(item.Offset.X + item.AppendWidth, item.Offset.Y);
                            text.PageMargin = (SizeF)item.PageMargin;
                            text.PageValidSize = sizePage;
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Barbolas)
                        {
                            GBarbolas bar = (GBarbolas)rcObj;
                            SizeF szBar = new SizeF();
                            // Widths are only ever reduced, never grown: each object keeps its
                            // width unless it exceeds the valid width less a small allowance (0.5
                            // here, 1.0 for frames, images and signs).
                            szBar.Width = Math.Min(bar.Size.Width, item.PageValidSize.Width - 0.5f);
                            szBar.Height = item.PageValidSize.Height - 0.5f - (fVaildTo - bar.Location.Y - bar.Size.Height) - (bar.Location.Y - fVaildFrom);
                            bar.Size = szBar;
                            bar.Location = new PointF(bar.Location.X, bar.Location.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Frame)
                        {
                            PageFrame frame = (PageFrame)rcObj;
                            SizeF szFrame = new SizeF();
                            szFrame.Width = Math.Min(frame.Size.Width, item.PageValidSize.Width - 1.0f);
                            szFrame.Height = item.PageValidSize.Height - (fVaildTo - frame.Position.Y - frame.Size.Height) - (frame.Position.Y - fVaildFrom);
                            frame.Size = szFrame;
                            frame.Position = new PointF(frame.Position.X, frame.Position.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Image)
                        {
                            GImage image = (GImage)rcObj;
                            SizeF szImage = new SizeF();
                            szImage.Width = Math.Min(image.Size.Width, item.PageValidSize.Width - 1.0f);
                            szImage.Height = item.PageValidSize.Height - (fVaildTo - image.Location.Y - image.Size.Height) - (image.Location.Y - fVaildFrom);
                            image.Size = szImage;
                            image.Location = new PointF(image.Location.X, image.Location.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Signs) //字符
                        {
                            GSigns sign = (GSigns)rcObj;
                            SizeF signsize = new SizeF();
                            signsize.Width = Math.Min(sign.Size.Width, item.PageValidSize.Width - 1.0f);
                            signsize.Height = item.PageValidSize.Height - (fVaildTo - sign.Location.Y - sign.Size.Height) - (sign.Location.Y - fVaildFrom);
                            sign.Size = signsize;
                            sign.Location = new PointF(sign.Location.X, sign.Location.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Ellipse)
                        {
                            GEllipse ell = (GEllipse)rcObj;
                            SizeF sizeEll = new SizeF();
                            sizeEll.Width = Math.Min(ell.Size.Width, item.PageValidRect.Width - 0.5f);
                            sizeEll.Height = item.PageValidRect.Height - (fVaildTo - ell.Position.Y - ell.Size.Height) - (ell.Position.Y - fVaildFrom);
                            ell.Size = sizeEll;
                            ell.Position = new PointF(ell.Position.X, ell.Position.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.FreeLine)
                        {
                            GFreeLine fl = (GFreeLine)rcObj;
                            SizeF fls = new SizeF();
                            fls.Width = Math.Min(fl.GetBound().Size.Width, item.PageValidRect.Width - 0.5f);
                            // Free lines and polygons are sized through `GetBound`/`SetBound`,
                            // which take whole numbers, so the computed size is truncated toward
                            // zero before it is applied.
                            fls.Height = item.PageValidRect.Height - (fVaildTo - fl.Location.Y - fl.GetBound().Size.Height) - (fl.Location.Y - fVaildFrom);
                            fl.SetBound((int)fls.Width, (int)fls.Height);
                            fl.Location = new PointF(fl.Location.X, fl.Location.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Rectangel)
                        {
                            GRectangle rec = (GRectangle)rcObj;
                            SizeF rs = new SizeF();
                            rs.Width = Math.Min(rec.Size.Width, item.PageValidRect.Width - 0.5f);
                            rs.Height = item.PageValidRect.Height - (fVaildTo - rec.Position.Y - rec.Size.Height) - (rec.Position.Y - fVaildFrom);
                            rec.Size = rs;
                            rec.Position = new PointF(rec.Position.X, rec.Position.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                        if (rcObj.ObjectID == ObjectIDs.Line)
                        {
                            Line line = (Line)rcObj;
                            // A line is moved rather than resized. The first point shifts with the
                            // area's top. The second point keeps its distance from the old bottom
                            // of the valid area, measured against the new valid height. Both Y
                            // values are truncated to `int`.
                            line.FirstPoint = new Point(line.FirstPoint.X, (int)(line.FirstPoint.Y - fVaildFrom + item.PageValidRect.Y));
                            line.SecondPoint = new Point(line.SecondPoint.X, (int)(item.PageValidRect.Height - (fVaildTo - line.SecondPoint.Y) + item.PageValidRect.Y));
                            continue;
                        }

                        if (rcObj.ObjectID == ObjectIDs.Polygon)
                        {
                            GPolygon pol = (GPolygon)rcObj;
                            SizeF pols = new SizeF();

                            pols.Width = Math.Min(pol.GetBound().Width, item.PageValidRect.Width - 0.5f);
                            pols.Height = item.PageValidRect.Height - (fVaildTo - pol.Location.Y - pol.GetBound().Height) - (pol.Location.Y - fVaildFrom);
                            pol.SetBound((int)pols.Width, (int)pols.Height);
                            pol.Location = new PointF(pol.Location.X, pol.Location.Y - fVaildFrom + item.PageValidRect.Y);
                            continue;
                        }
                    }
                }
                // Collects the screen regions of the text objects before and after they are
                // adjusted in the bands below.
                Region rgnText = new Region(Rectangle.Empty);

                // Tape narrower than 8 allows only single-line text. The double-line tool is
                // unchecked and the plain text tool checked, under `_bInitializing`.
                if (_pgSetup.PageSize.Width < 8.0f)
                {
                    _bInitializing = true;
                    tsbToolsDLText.Checked = false;
                    tsbToolsText.Checked = true;
                    _bInitializing = false;

                    // `maxOneSize` is the largest one-row font for the width truncated to an
                    // integer, and `currentSize` is the page height in points that text must fit
                    // within.
                    float maxOneSize = GetMaxFontSize(1, (int)_pgSetup.PageSize.Width);
                    float currentSize = _pgSetup.GetRealPageSeizeInPoint().Height;

                    for (int i = 0; i < _pageItems.Count; i++)
                    {
                        GPageItem item = (GPageItem)_pageItems[i];

                        // Walks the graphics list from the end. Any text changes made inside the
                        // loop then cannot shift the items not yet visited.
                        for (int j = item.GraphicsItems.Count - 1; j >= 0; j--)
                        {
                            GBase rcObj = (GBase)item.GraphicsItems[j];

                            if (rcObj.ObjectID == ObjectIDs.Text)
                            {
                                GText text = (GText)rcObj;

                                if (text.Length > 0)
                                {
                                    rgnText.Union(text.GetRgn());

                                    TFont tfont = text.CurrentFont.Copy();

                                    // A two-row text is folded into one row. Its font is capped at
                                    // `maxOneSize` first, and the page's `InsertZeroNum` entry at
                                    // index 1 is reset to 0.
                                    if (text.RowCount == 2)                //转换
                                    {
                                        try
                                        {
                                            //目的为解决此种情况--字体大小：40，由单行转为双行此时size超出条子,一定可以转为单行
                                            tfont.FontSize = Math.Min(tfont.FontSize, maxOneSize);
                                        }
                                        catch (Exception er)
                                        {
                                            MessageBox.Show(er.Message);
                                            return;
                                        }

                                        GText.InsertZeroNum[i][1] = 0;//原本的自动换行

                                        text.ChangeToSingleLine(tfont);

                                    }
                                    else
                                    {
                                        // A one-row text taller than the page is shrunk to the
                                        // largest one-row size.
                                        if (text.Height > currentSize)    //纯粹的单行
                                        {
                                            text.SetFontSize(maxOneSize);

                                        }

                                        // Centring moves the text by the difference between its
                                        // position and the page centre. For example, with
                                        // `Offset.X` 20, `AppendWidth` 0, a page width of 100, a
                                        // text width of 40 and `Position.X` 25, the move is 20 +
                                        // 30 - 25 = 25. A double-line text also gets a separate
                                        // horizontal shift for each of its two paragraph lines, so
                                        // each line is centred on its own.
                                        if (text.textalign == TextAlign.Center)  //居中
                                        {
                                            if (text.isDline)
                                            {
                                                text.IsMoveSit = true;
                                                text.doublelineOffsetWidth[0] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                                text.doublelineOffsetWidth[1] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                            }
                                            text.EndDrag((int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2f - text.Position.X),
                                                (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));

                                        }
                                        else if (text.textalign == TextAlign.Left)    //居左
                                        {
                                            if (text.isDline)
                                            {
                                                text.doublelineOffsetWidth[0] = 0;
                                                text.doublelineOffsetWidth[1] = 0;
                                            }
                                            // Left-aligned text is only centred vertically. The X
                                            // delta is 0, and any per-line double-line offsets are
                                            // reset.
                                            text.EndDrag(0,
                                                (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));
                                        }
                                    }

                                    // The recorded font is stored under the current page index,
                                    // not under the page being visited.
                                    GText.RecordFont[_nCurrentPage].FontSize = tfont.FontSize;//更新记录字体
                                    rgnText.Union(text.GetRgn());
                                    // Only the current page's text pushes its font back to the
                                    // toolbar through `GText_FontCallBack`.
                                    if (item.Index == _nCurrentPage)
                                    {
                                        GText_FontCallBack(tfont);
                                    }

                                }
                                else if (item.Index == _nCurrentPage)   //没有内容直接建立
                                {
                                    // An empty text on the current page is rebuilt through
                                    // `ForceRecreate` instead of being resized.
                                    ForceRecreate();
                                }

                                // Undo history is cleared, so undo cannot return a text to the
                                // geometry it had before the format change.
                                text.ClearUndoRedo();
                            }
                        }
                    }
                }
                else if (_pgSetup.PageSize.Width < 12.0f)
                {
                    // Widths from 8 up to but not including 12 keep the row count. Only text
                    // taller than the page is shrunk, to the largest size for its own row count.
                    float maxDLineSize = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
                    float currentSize = _pgSetup.GetRealPageSeizeInPoint().Height;

                    for (int i = 0; i < _pageItems.Count; i++)
                    {
                        GPageItem item = (GPageItem)_pageItems[i];

                        for (int j = item.GraphicsItems.Count - 1; j >= 0; j--)
                        {
                            GBase rcObj = (GBase)item.GraphicsItems[j];

                            if (rcObj.ObjectID == ObjectIDs.Text)
                            {
                                GText text = (GText)rcObj;

                                if (text.Length > 0)
                                {
                                    rgnText.Union(text.GetRgn());

                                    TFont tfont = text.CurrentFont.Copy();

                                    if (text.Height > currentSize)
                                    {
                                        try
                                        {
                                            tfont.FontSize = GetMaxFontSize(text.RowCount, (int)_pgSetup.PageSize.Width);
                                            text.SetFontSize(tfont.FontSize);
                                        }
                                        catch (Exception er)
                                        {
                                            MessageBox.Show(er.Message);
                                            return;
                                        }
                                    }
                                    GText.RecordFont[_nCurrentPage].FontSize = tfont.FontSize;//更新记录字体

                                    if (text.textalign == TextAlign.Center)  //居中
                                    {
                                        if (text.isDline)
                                        {
                                            text.IsMoveSit = true;
                                            text.doublelineOffsetWidth[0] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                            text.doublelineOffsetWidth[1] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                        }
                                        text.EndDrag((int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2f - text.Position.X),
                                            (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));

                                    }
                                    else if (text.textalign == TextAlign.Left)    //居左
                                    {
                                        if (text.isDline)
                                        {
                                            text.doublelineOffsetWidth[0] = 0;
                                            text.doublelineOffsetWidth[1] = 0;
                                        }
                                        text.EndDrag(0,
                                            (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));
                                    }
                                    rgnText.Union(text.GetRgn());

                                    if (item.Index == _nCurrentPage)
                                    {
                                        GText_FontCallBack(tfont);
                                    }

                                }
                                else if (item.Index == _nCurrentPage)   //没有内容直接建立
                                {
                                    ForceRecreate();
                                }

                                text.ClearUndoRedo();

                            }
                        }
                    }
                }
                else
                {
                    //12 mm没有限制用户可以自行设置
                    foreach (GPageItem item in this._pageItems)
                    {
                        foreach (GBase rcObj in item.GraphicsItems)
                        {
                            if (rcObj.ObjectID == ObjectIDs.Text)
                            {
                                GText text = (GText)rcObj;
                                TFont tfont = text.CurrentFont.Copy();
                                float currentSize = _pgSetup.GetRealPageSeizeInPoint().Height;
                                if (text.Height > currentSize)
                                {
                                    tfont.FontSize = GetMaxFontSize(text.RowCount, (int)_pgSetup.PageSize.Width);
                                    text.SetFontSize(tfont.FontSize);
                                }
                                if (text.textalign == TextAlign.Center)  //居中
                                {
                                    if (text.isDline)
                                    {
                                        text.IsMoveSit = true;
                                        text.doublelineOffsetWidth[0] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));
                                        text.doublelineOffsetWidth[1] = (int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2f + 0.5f - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                    }
                                    text.EndDrag((int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2f - text.Position.X),
                                        (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));

                                }
                                else if (text.textalign == TextAlign.Left)    //居左
                                {
                                    if (text.isDline)
                                    {
                                        text.doublelineOffsetWidth[0] = 0;
                                        text.doublelineOffsetWidth[1] = 0;
                                    }
                                    text.EndDrag(0,
                                        (int)(item.Offset.Y + (item.PageSize.Height - text.Height) / 2f - text.Position.Y + 0.5f));
                                }

                                rgnText.Union(text.GetRgn());


                            }
                        }
                    }
                }

                GPageItem gCurItem = (GPageItem)_pageItems[_nCurrentPage];

                // Scroll range, repaint and focus follow the relayout, so they reflect the new
                // page sizes.
                ResetViewScrollRang();
                pnlView.Invalidate();
                SetFocus2View();

                // With a text being edited, its font is capped at the maximum for its row count
                // and pushed to the toolbar.
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                    try
                    {
                        _curGText.FontSize = Math.Min(_curGText.FontSize, GetMaxFontSize(_curGText.RowCount, (int)_pgSetup.PageSize.Width));
                    }
                    catch (Exception er)
                    {
                        MessageBox.Show(er.Message);
                        return;
                    }
                    GText_FontCallBack(_curGText.CurrentFont);
                    try
                    {
                        bool dline = false;
                        // Recomputes every page's recorded font size. A page holding any two-row
                        // text gets the two-row maximum, and otherwise it gets the one-row
                        // maximum. The `break` leaves only the inner loop, and `dline` is reset
                        // for the next page.
                        for (int i = 0; i < _nMaxPageCnt; i++)
                        {
                            foreach (GBase rcObj in ((GPageItem)_pageItems[i]).GraphicsItems)
                            {
                                if (rcObj.ObjectID == ObjectIDs.Text)
                                {
                                    GText item = (GText)rcObj;
                                    if (item.RowCount ==2)
                                    {
                                        dline = true;
                                        break;
                                    }
                                }

                            }
                            if (dline) GText.RecordFont[i].FontSize = GetMaxFontSize(2, (int)(_pgSetup.PageSize.Width));
                            else GText.RecordFont[i].FontSize = GetMaxFontSize(1, (int)(_pgSetup.PageSize.Width));

                            dline = false;

                        }
                    }
                    catch (Exception er)
                    {
                        MessageBox.Show(er.Message);
                        return;
                    }


                    try
                    {
                        // The size-combo text is looked up from the font size truncated to an
                        // integer.
                        tsbTextFontSizeCmb.Text = GetFontTextByFontSize((int)_curGText.FontSize);
                    }
                    catch (Exception er)
                    {
                        MessageBox.Show(er.Message);
                        return;
                    }

                }
                else
                {
                    // With no text being edited, the font-size combo selects the maximum size for
                    // the configured row count. `IndexOf` returns -1 when that size is not in
                    // `_lstFloatFontSize`, which clears the selection.
                    float maxdline = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);

                    this.tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxdline);

                    try
                    {
                        bool dline = false;
                        for (int i = 0; i < _nMaxPageCnt; i++)
                        {
                            foreach (GBase rcObj in ((GPageItem)_pageItems[i]).GraphicsItems)
                            {
                                if (rcObj.ObjectID == ObjectIDs.Text)
                                {
                                    GText item = (GText)rcObj;
                                    if (item.RowCount == 2)
                                    {
                                        dline = true;
                                        break;
                                    }
                                }

                            }
                            if (dline) GText.RecordFont[i].FontSize = GetMaxFontSize(2, (int)(_pgSetup.PageSize.Width));
                            else GText.RecordFont[i].FontSize = GetMaxFontSize(1, (int)(_pgSetup.PageSize.Width));

                            dline = false;

                        }
                    }
                    catch (Exception er)
                    {
                        MessageBox.Show(er.Message);
                        return;
                    }
                }

                // Runs the `turnmediawith` delegate through `Control.Invoke`, which waits for it
                // to finish.
                this.Invoke(turnmediawith);

                int nCurSel = _nCurrentPage;
            }

            // Reached on every call that did not return early, including a nested call that
            // skipped the body.
            SetCurrentPage(_nCurrentPage);
        }
        /// <summary>
        /// Turns the selected format and width index into the tape width and top/bottom margin. It
        /// writes them into `_pgSetup` and returns them to the caller through the `ref` parameters.
        /// It also enables or disables the double-line text tool and calls `Init` with an integer
        /// width. The `default` cases catch any unlisted index, such as -1. For example, format 3
        /// with width index 1 sets `fw` to 4.6 but calls `Init(5)`.
        /// </summary>
        private void InitSomecmbFormatMsg(ref float fw, ref float fMargin)
        {
                if (cmbFormat.SelectedIndex == 0)
                {
                    switch (cmbWidth.SelectedIndex)
                    {
                        case 0: tsbToolsDLText.Enabled = true; fw= 6.0f; fMargin = pgtopbutton; //6mm
                            _pgSetup.PageSize.Width = 6.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(6);
                            break;
                        case 1: tsbToolsDLText.Enabled = true; fw = 9.0f; fMargin = pgtopbutton; //9mm
                            _pgSetup.PageSize.Width = 9.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(9);
                            break;
                        // Only the 12 width uses `topbuttomfor12` as its margin; every other width
                        // uses `pgtopbutton`.
                        case 2: tsbToolsDLText.Enabled = true; fw = 12.0f; fMargin = topbuttomfor12; //12mm
                            _pgSetup.PageSize.Width = 12.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = topbuttomfor12;
                            Init(12);
                            break;
                        default: tsbToolsDLText.Enabled = true; fw = 6.0f;  fMargin = pgtopbutton; //6mm
                            _pgSetup.PageSize.Width = 6.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(6);
                            break;
                    }
                }
                else if (cmbFormat.SelectedIndex == 1)
                {
                    switch (cmbWidth.SelectedIndex)
                    {
                        // The two narrowest choices here, 4.0 and 5.0, disable the double-line
                        // text tool. The 7.0 and 9.0 choices enable it.
                        case 0: tsbToolsDLText.Enabled = false; fw = 4.0f;fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 4.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(4);
                            break;
                        case 1: tsbToolsDLText.Enabled = false; fw= 5.0f;  fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 5.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(5);
                            break;
                        case 2: tsbToolsDLText.Enabled = true;  fw = 7.0f; fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 7.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(7);
                            break;
                        case 3: tsbToolsDLText.Enabled = true;  fw = 9.0f;  fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 9.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(9);
                            break;
                        default: tsbToolsDLText.Enabled = true; fw= 7.0f; fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 7.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(7);
                            break;
                    }
                }
                else if (cmbFormat.SelectedIndex == 2)
                {
                    // Format 2 ignores the width index and always applies 12.0 with the
                    // `topbuttomfor12` margin.
                    tsbToolsDLText.Enabled = true;
                    fw = 12.0f;
                    fMargin = topbuttomfor12;
                    _pgSetup.PageSize.Width = 12.0f;
                    _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = topbuttomfor12;
                    Init(12);

                }
                else
                {
                    switch (cmbWidth.SelectedIndex)
                    {
                        // Only the 4.0 choice disables the double-line tool in this format.
                        case 0:  tsbToolsDLText.Enabled = false; fw=4.0f; fMargin =pgtopbutton;
                            _pgSetup.PageSize.Width = 4.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(4);
                            break;
                        case 1:  tsbToolsDLText.Enabled = true;  fw = 4.6f; fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 4.6f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(5);
                            break;
                        case 2:  tsbToolsDLText.Enabled = true; fw= 9.0f; fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 9.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(9);
                            break;
                        default: tsbToolsDLText.Enabled = true; fw= 4.0f;fMargin = pgtopbutton;
                            _pgSetup.PageSize.Width = 4.0f;
                            _pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = pgtopbutton;
                            Init(4);
                            break;
                    }
                }
             
        }
    }
}
