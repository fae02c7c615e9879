/*
 * Runs the Edit and Insert commands and the font size box of the main form. Paste first hands the
 * Ctrl+V character to any text being edited. It then reads an ArrayList of drawing objects from
 * the clipboard and copies each one. Each copy is shifted vertically so it keeps its distance from
 * the top of the valid area of the page it was copied from, then zoomed and added to _gItems. If
 * that path throws, paste falls back to a text paste and can take a font from the clipboard list.
 * Insert commands place the new object at the top-left of the page's valid area, limited to that
 * area's size.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using MyGraphics;
using ElnoRa;
using System.Collections.Generic;

namespace SelriZo
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// 粘贴
        /// </summary>
        private void mniEditPaste_Click(object sender, System.EventArgs e)
        {
            // _bWorkComplete is a busy flag: a paste that arrives while another is still running
            // is ignored, and it is set back to true before each exit that releases it.
            if (!_bWorkComplete)
            {
                return;
            }
            _bWorkComplete = false;
            // Records whether the text being edited has already received the paste, so the
            // fallback in the catch block does not insert the same content a second time.
            bool textPasted = false;
            if(_curGText!=null)
            {
                try
                {
                    // 0x16 is the character code of Ctrl+V; feeding it to OnChar lets the edited
                    // text run its own paste, and RealignText then re-lays it out.
                    _curGText.OnChar((uint)0x16, RepeatCount: 1, ScanCode: 0, KeyState: null, tempData: null);
                    RealignText();
                    textPasted = true;
                }
                catch (Exception ex)
                {
                    // The message title is picked by language; for a language other than these two
                    // no message is shown, and the object paste below still runs.
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        System.Windows.Forms.MessageBox.Show(this, ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_ENU)
                    {
                        System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
            }

            // GetData returns null when the clipboard holds no ArrayList; both that case and an
            // empty list end the paste here with the busy flag released.
            ArrayList alClipboard = (ArrayList)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(ArrayList));
            if(alClipboard == null)
            {
                _bWorkComplete = true;
                return;
            }
            if (alClipboard.Count == 0)
            {
                _bWorkComplete = true;
                return;
            }
            try
            {
                for(int i = 0;i<alClipboard.Count;i++)
                {
                    GBase gtemp = (GBase)alClipboard[i];
                    if (gtemp.ObjectID == ObjectIDs.GImage ||
                        gtemp.ObjectID == ObjectIDs.GBarbolas ||
                        gtemp.ObjectID == ObjectIDs.GSigns ||
                        gtemp.ObjectID == ObjectIDs.PageFrame ||
                        gtemp.ObjectID == ObjectIDs.GEllipse ||
                        gtemp.ObjectID == ObjectIDs.GFreeLine ||
                        gtemp.ObjectID == ObjectIDs.GRectangle ||
                        gtemp.ObjectID == ObjectIDs.Line ||
                        gtemp.ObjectID == ObjectIDs.GPolygon)
                    {  
                        break;
                    }
                }

                if (CanPaste())
                {
                    // The clipboard is read a second time once CanPaste allows the paste, and the
                    // objects are placed from this second list.
                    ArrayList alClipboardRe = (ArrayList)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(ArrayList));
                    if (alClipboardRe == null)
                        return;
                    if (alClipboardRe.Count == 0)
                        return;
                    // The page recorded at copy or cut time; its valid rectangle is the reference
                    // from which each object's vertical offset is measured.
                    GPageItem gpageitemCopy = (GPageItem)_pageItems[Recordcopycutpage];
                    float fsub = 0;
                    float fsub2 = 0;

                    GBase g = null;
                    #region 粘贴动作完成后，将当前所有选中的组全部取消
                    // The previous selection is cleared before anything is added, and pasted
                    // objects are also added unselected, so nothing stays selected after the
                    // paste.
                    Region rg = new Region(Rectangle.Empty);
                    for (int i = 0; i < _selectedItems.Count; i++)
                    {
                        g = (GBase)_selectedItems[i];
                        rg.Union(g.GetRgn());
                        g.IsSelected = false;
                    }
                    _selectedItems.Clear();
                    _selectedItems.TrimToSize();
                    GC.Collect();
                    #endregion

                    for (int i = 0; i < alClipboardRe.Count; i++)
                    {

                        // The object that is moved and added is the result of Copy on the
                        // clipboard entry, not the entry itself.
                        g = ((GBase)alClipboardRe[i]).Copy();
                        // fsub is the object's distance below the top of the source page's valid
                        // area. Example: top at Y=300 on a source page whose valid area starts at
                        // Y=120 gives fsub=180; on a current page starting at Y=1020 the object
                        // lands at Y=1200, with X unchanged.
                        fsub = g.GetBound().Location.Y - gpageitemCopy.PageValidRect.Y;

                        // Text entries only get pnlView as their parent here; they are not moved,
                        // zoomed or added to _gItems by this loop.
                        if (g.ObjectID == ObjectIDs.GText)
                        {
                            GText text = (GText)g;
                            text.Parent = pnlView;
                        }
                        else if (g.ObjectID == ObjectIDs.PageFrame)
                        {
                            // Each shape branch follows the same order: keep X, rebase Y onto the
                            // current page, clear selection, reload, apply the current zoom, add
                            // to _gItems, then repaint only its region converted to client
                            // coordinates.
                            PageFrame frame = (PageFrame)g;
                            GPageItem gitem = (GPageItem)this._pageItems[this._nCurrentPage];
                            PointF ptItemLocation = new PointF(frame.Position.X, gitem.PageValidRect.Location.Y + fsub);
                            frame.Position = ptItemLocation;
                            frame.IsSelected = false;
                            frame.OnReload();
                            frame.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(this.RegionToClient(frame.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GBarbolas)
                        {
                            GBarbolas sign = (GBarbolas)g;
                            GPageItem gitem = (GPageItem)this._pageItems[this._nCurrentPage];
                            PointF ptItemLocation = new PointF(sign.Location.X, gitem.PageValidRect.Location.Y + fsub);
                            sign.Location = ptItemLocation;
                            sign.IsSelected = false;
                            sign.OnReload();
                            sign.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(this.RegionToClient(sign.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GImage)
                        {
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];

                            GImage gimage = (GImage)g;

                            PointF ptItemLocation = new PointF(gimage.Location.X, gitem.PageValidRect.Location.Y + fsub);
                            gimage.Location = ptItemLocation;
                            gimage.IsSelected = false;
                            gimage.OnReload();
                            gimage.Zoom(_fZoom);
                            this._gItems.Add(g);
                            pnlView.Invalidate(RegionToClient(gimage.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GSigns)
                        {
                            GSigns sign = (GSigns)g;
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                            PointF ptItemLocation = new PointF(sign.Location.X, gitem.PageValidRect.Location.Y + fsub);
                            sign.Location = ptItemLocation;
                            sign.IsSelected = false;
                            sign.OnReload();
                            sign.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(RegionToClient(sign.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GEllipse)
                        {
                            GEllipse ellipse = (GEllipse)g;
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                            PointF ptItemLocation = new PointF(ellipse.Position.X, gitem.PageValidRect.Location.Y + fsub);
                            ellipse.Position = ptItemLocation;
                            ellipse.IsSelected = false;
                            ellipse.OnReload();
                            ellipse.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(RegionToClient(ellipse.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GFreeLine)
                        {
                            GFreeLine line = (GFreeLine)g;
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                            PointF ptItemLocation = new PointF(line.Location.X, gitem.PageValidRect.Location.Y + fsub);
                            line.Location = ptItemLocation;
                            line.IsSelected = false;
                            line.OnReload();
                            line.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(RegionToClient(line.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GRectangle)
                        {
                            GRectangle rect = (GRectangle)g;
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                            PointF ptItemLocation = new PointF(rect.Position.X, gitem.PageValidRect.Location.Y + fsub);
                            rect.Position = ptItemLocation;
                            rect.IsSelected = false;
                            rect.OnReload();
                            rect.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(RegionToClient(rect.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.Line)
                        {
                            // A line is rebased point by point: the first point keeps its distance
                            // below the top of the source valid area, the second keeps its
                            // distance above the bottom. Example: source area Y=100, height 800,
                            // points at Y=150 and Y=850 give fsub=50 and fsub2=50; on a page at
                            // Y=1000, height 800, they move to 1050 and 1750. Results are
                            // truncated to int because the points are Point.
                            MyGraphics.Line line = (MyGraphics.Line)g;
                            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                            fsub = line.FirstPoint.Y - gpageitemCopy.PageValidRect.Y;
                            fsub2 = (gpageitemCopy.PageValidRect.Y + gpageitemCopy.PageValidRect.Height) - line.SecondPoint.Y;
                            line.FirstPoint = new Point(line.FirstPoint.X, (int)(gitem.PageValidRect.Location.Y + fsub));
                            line.SecondPoint = new Point(line.SecondPoint.X, (int)(gitem.PageValidRect.Location.Y + gitem.PageValidRect.Height - fsub2));
                            line.IsSelected = false;
                            line.OnReload();
                            line.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(RegionToClient(line.GetRgn()));
                        }
                        else if (g.ObjectID == ObjectIDs.GPolygon)
                        {
                            GPolygon polygon = (GPolygon)g;
                            GPageItem gitem = (GPageItem)this._pageItems[this._nCurrentPage];
                            PointF ptItemLocation = new PointF(polygon.Location.X, gitem.PageValidRect.Location.Y + fsub);
                            polygon.Location = ptItemLocation;
                            polygon.IsSelected = false;
                            polygon.OnReload();
                            polygon.Zoom(_fZoom);
                            this._gItems.Add(g);

                            pnlView.Invalidate(this.RegionToClient(polygon.GetRgn()));
                        }
                    }

                    // After a paste that ran this far, the cut, copy and paste commands are all
                    // switched on.
                    SetCutCopyPasteState(true, true, true);

                    // One preview refresh for the current page covers all the objects added in the
                    // loop.
                    RefreshPreview(_nCurrentPage);
                }
            }
            catch
            {
                // Coming here, for example when a clipboard entry is not a GBase, the guard is
                // released first and character 0x16 is passed to the text being edited, unless
                // it was already pasted above.
                _bWorkComplete = true;
                if (_curGText != null)
                {
                    try
                    {
                        // The text paste happens here only if it did not already succeed before
                        // the object paste was attempted.
                        if (!textPasted)
                        {
                            _curGText.OnChar((uint)0x16, RepeatCount: 1, ScanCode: 0, KeyState: null, tempData: null);
                            RealignText();
                        }
                    }
                    catch (Exception)
                    {
                        // If the text paste throws here, the handler returns at once, so the
                        // closing SetCurrentPage call is skipped; the busy flag was already
                        // released above.
                        return;
                    }
                    ArrayList alClipboard2 = (ArrayList)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(ArrayList));

                    #region 添加处理方法
                    if (alClipboard2 != null)
                    {
                        // The font is taken from the second-to-last clipboard entry and stored per
                        // page. Example: a list of 5 entries gives the font at index 3. With fewer
                        // than two entries, the comparison below uses whatever font is already
                        // recorded for this page.
                        if (alClipboard2.Count >= 2)
                        {
                            GText.RecordFont[_nCurrentPage] = ((TFont)alClipboard2[alClipboard2.Count - 2]).Copy();
                        }
                        // A change of vertical or horizontal direction re-lays out the text, so it
                        // is re-centred on the page below before being repainted.
                        if (GText.RecordFont[_nCurrentPage].Vertical != _curGText.VerticalText)//当刚复制出来的文本的竖排属性与当前所在行属性不同时
                        {
                            _curGText.SetDirection(GText.RecordFont[_nCurrentPage].Vertical, GText.RecordFont[_nCurrentPage].VerticalType);

                            GPageItem gpageitem3 = (GPageItem)_pageItems[_nCurrentPage];
                            int x1 = 0;
                            // y1 is the vertical move that centres the text on the page, rounded
                            // with +0.5. Example: Offset.Y=20, page height 600, text height 200,
                            // Position.Y=100 gives 20+200-100+0.5, truncated to 120.
                            int y1 = (int)(gpageitem3.Offset.Y + (gpageitem3.PageSize.Height - _curGText.Height) / 2f - _curGText.Position.Y + 0.5f);
                            if (_curGText.textalign == TextAlign.middle)
                            {
                                if (_curGText.isDline)
                                {
                                    _curGText.IsMoveSit = true;
                                    // With double-line text each of the two lines gets its own
                                    // offset. The formula reduces to the centred left edge for
                                    // that line's width, minus the line's current X.
                                    _curGText.doublelineOffsetWidth[0] = (int)(gpageitem3.Offset.X + gpageitem3.AppendWidth + (gpageitem3.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                                    _curGText.doublelineOffsetWidth[1] = (int)(gpageitem3.Offset.X + gpageitem3.AppendWidth + (gpageitem3.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));

                                }

                                // x1 centres the first line horizontally. Example: Offset.X=10,
                                // AppendWidth=0, page width 500, line width 300, Position.X=40
                                // gives 10+100-40=70.
                                x1 = (int)(gpageitem3.Offset.X + gpageitem3.AppendWidth + (gpageitem3.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);
                            }
                            else if (_curGText.textalign == TextAlign.left)
                            {
                                // Left-aligned text gets no horizontal move. Any alignment other
                                // than middle or left also keeps x1 at its initial 0.
                                x1 = 0;
                                if (_curGText.isDline)
                                {
                                    _curGText.doublelineOffsetWidth[0] = 0;
                                    _curGText.doublelineOffsetWidth[1] = 0;
                                }
                            }
                            // EndDrag applies the computed offsets, and focus is then handed back
                            // to the text and the view.
                            _curGText.EndDrag(x1, y1);

                            if (_curGText != null)
                            {
                                _curGText.ReFocus();
                            }
                            SetFocus2View();

                            Region rg2 = _curGText.GetRgn();
                            try
                            {
                                rg2.Union(_curGText.GetRgn());
                            }
                            catch (Exception ex)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    System.Windows.Forms.MessageBox.Show(this, ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }
                                else if (Language == LanguageDef.LAN_ENU)
                                {
                                    System.Windows.Forms.MessageBox.Show(this, ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                }
                                return;
                            }
                            // The text's region is repainted first, then the page preview, then
                            // the whole view.
                            pnlView.Invalidate(RegionToClient(rg2));
                            RefreshPreview(_nCurrentPage);
                            pnlView.Invalidate();
                        }
                    }

                    #endregion
                    // The text's current font is passed to the same handler that new text objects
                    // get as their FontCallBack.
                    this.GText_FontCallBack(_curGText.CurrentFont);

                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                }
            }
            // This is reached after both the normal paste and a fallback that did not return
            // early.
            SetCurrentPage(_nCurrentPage); /*粘贴动作后，可以看到多组对象*/
            _bWorkComplete = true;
        }

        /// <summary>
        /// 删除项
        /// </summary>
        private void mniEditDelete_Click(object sender, System.EventArgs e)
        {
            // While a text is being edited, the Delete menu deletes nothing here.
            if (_curGText == null)
            {
                DeleteSelectedItems();
            }
        }

        /// <summary>
        /// 全选项
        /// </summary>
        private void mniEditSelectAll_Click(object sender, System.EventArgs e)
        {
            SelectAllItems();
        }

        private void SelectAllItems()
        {
            // Text editing is ended first: a text left empty is removed from _gItems, the vertical
            // toggle is cleared, the selection is reset and no job stays active.
            if (_curGText != null)
            {
                EnableTools(true);
                _curGText.EndEdit();
                if (_curGText.Length == 0)
                {
                    _gItems.Remove(_curGText);
                }
                _curGText = null;

                this.tsbTextVertical.Checked = false;

                SetSelectedItems(null, Keys.None);

                _job = CurrentJobs.None;
            }

            _selectedItems.Clear();
            _selectedItems.TrimToSize();
            GC.Collect();

            // Each item is added through SetSelectedItems with Keys.ShiftKey, unlike the reset
            // above, which passes null with Keys.None.
            foreach (GBase g in _gItems)
            {
                // select all
                g.IsSelected = true;
                SetSelectedItems(g, Keys.ShiftKey);
            }

            // The view is repainted only when at least one item ended up selected.
            if (this._selectedItems.Count != 0)
            {
                pnlView.Invalidate();
            }

            SetFocus2View(); // reset focus
        }

        /// <summary>
        /// 插入条形码
        /// </summary>
        private void mniInsertBarCode_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 插入条带
        /// </summary>
        private void mniInsertPageFrame_Click(object sender, System.EventArgs e)
        {
            frmPageFrame fpageframe = new frmPageFrame();
            fpageframe.Language = Language;
            // Only an OK result inserts a frame; it covers the whole valid area of the current
            // page, with 1 subtracted from the width.
            if (fpageframe.ShowDialog(this) == DialogResult.OK)
            {
                GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];

                PageFrame pageframe = (PageFrame)fpageframe.PageFrameOutput.Copy();
                pageframe.Position = gitem.PageValidRect.Location;
                pageframe.Size = new SizeF(gitem.PageValidSize.Width - 1, gitem.PageValidSize.Height);

                pageframe.IsSelected = false;
                pageframe.Zoom(_fZoom);
                this._gItems.Add(pageframe);

                pnlView.Invalidate(RegionToClient(pageframe.GetRgn()));
            }
        }

        private void mniInsPicSigns_Click(object sender, System.EventArgs e)
        {
            frmInsertSigns fsign = new frmInsertSigns();
            fsign.Language = Language;
            // The dialog receives the page margin plus the view offset as its reference point.
            fsign.PageMargin = new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y);
            if (fsign.ShowDialog(this) == DialogResult.OK)
            {
                GSigns gs = (GSigns)fsign.Output.Copy();
                GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                gs.Location = gitem.PageValidRect.Location;
                // The size is capped by the valid area, so it can only shrink. Example: valid
                // width 600 and sign width 800 give 599, while a 300-wide sign keeps 300.
                gs.Size = new SizeF(Math.Min(gitem.PageValidSize.Width - 1, gs.Size.Width), Math.Min(gitem.PageValidSize.Height, gs.Size.Height));
                gs.IsSelected = false;
                gs.Zoom(_fZoom);
                this._gItems.Add(gs);

                pnlView.Invalidate(RegionToClient(gs.GetRgn()));
                RefreshPreview(_nCurrentPage);
                // The preview and the page length are refreshed because the sign was added to the
                // current page.
                UpdataPageLen();
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        private void mniInsPicture_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog ofdPicture = new OpenFileDialog();
            ofdPicture.InitialDirectory = Application.ExecutablePath;
            ofdPicture.Filter = "Image (*.jpg,*.gif,*.bmp,*.png,*.jpeg) |*.jpg;*.gif;*.bmp;*.png;*.jpeg";

            // The image is placed at the top-left of the valid area; each side is capped
            // separately. Example: a 1200x900 image on an 800x1000 area gets 799x900.
            if (ofdPicture.ShowDialog() == DialogResult.OK)
            {
                GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
                GImage g = new GImage();
                g.Image = System.Drawing.Image.FromFile(ofdPicture.FileName);
                g.Location = gitem.PageValidRect.Location;
                g.Size = new SizeF(Math.Min(g.Image.Size.Width, gitem.PageValidSize.Width - 1), Math.Min(g.Image.Size.Height, gitem.PageValidSize.Height));
                g.IsSelected = false;
                g.Zoom(_fZoom);
                this._gItems.Add(g);

                pnlView.Invalidate(RegionToClient(g.GetRgn()));
                RefreshPreview(_nCurrentPage);
                UpdataPageLen();

            }
        }


        /// <summary>
        /// 插入符号
        /// </summary>
        private void mniInsertSymbol_Click(object sender, System.EventArgs e)
        {
            if(_curGText==null)
            {
                // When no text is being edited, one is created first so the symbol dialog has a
                // text to insert into.
                CreateText(false, VerticalTextType.LeftToRight);
            }
            // The font size selection is saved here and restored after the dialog closes, undoing
            // any change made to the box while the dialog was open.
            int sel = tsbTextFontSizeCmb.SelectedIndex;
            frmInsertSymbol fin = new frmInsertSymbol();
            fin.Language = Language;
            if (_curGText != null)
            {
                _curGText.Language = Language;
                fin.CurrentTextItem = this._curGText;
            }
            fin.ShowDialog(this);
            tsbTextFontSizeCmb.SelectedIndex = sel;
        }

        /// <summary>
        /// 插入本章所有符号
        /// </summary>
        private void mniInsertSymbolAll_Click(object sender, System.EventArgs e)
        {
            frmInsertSymbolAll fin = new frmInsertSymbolAll();
            fin.Language = Language;
            // The dialog gets the font name currently selected in the toolbar.
            fin.FontName = tsbTextFontNameCmb.Items[tsbTextFontNameCmb.SelectedIndex].ToString();
            GText text = null;
            if (_curGText != null)
            {
                _curGText.Language = Language;
                fin.CurrentTextItem = this._curGText;
            }
            else
            {
                TFont font = this.CurrentFont();
                // With no text being edited, a temporary text is built at (50,50) on pnlClient
                // with the same callbacks as other texts. It joins the page only if the dialog
                // returns OK and the text is not empty.
                text = new GText(pnlClient, new Point(50, 50), font);
                text.BeginEdit();
                text.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
                text.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
                text.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
                text.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
                text.Zoom(_fZoom);
                fin.CurrentTextItem = text;
            }
            if (fin.ShowDialog(this) == DialogResult.OK)
            {
                if (text != null)
                {
                    if (text.Length != 0)
                    {
                        text.Parent = this.pnlView;
                        // The new text is moved onto pnlView just inside the page margin plus
                        // offset, 3 units in on each axis, and becomes the selection.
                        text.Position = new Point(_ptMargin.X + _ptOffset.X + 3, _ptMargin.Y + _ptOffset.Y + 3);
                        text.EndEdit();
                        _gItems.Add(text);
                        SetSelectedItems(text, Keys.None);

                        pnlView.Invalidate(RegionToClient(text.GetRgn()));
                    }
                }
                // The preview and page length are refreshed only when the dialog reports that
                // something was inserted.
                if (fin.IsInserted)
                {
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }

        }

        private void mniInsPicBarbolas_Click(object sender, System.EventArgs e)
        {
            GPageItem gitem = (GPageItem)_pageItems[_nCurrentPage];
            frmInsPicBarbolas fpicB = new frmInsPicBarbolas();
            // The dialog's reference point is the page offset plus AppendWidth plus the left
            // margin times 4 for X, and the page offset plus the top margin times 4 for Y, each
            // rounded with +0.5.
            fpicB.PageMargin = new Point((int)(gitem.Offset.X + gitem.AppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5f), (int)(gitem.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5f));
            fpicB.Language = Language;
            if (fpicB.ShowDialog(this) == DialogResult.OK)
            {
                GBarbolas gta = (GBarbolas)fpicB.Output.Copy();
                SizeF temp = gta.Size;
                // The size is scaled to the valid height with the aspect ratio kept, and then
                // capped at the original, so it can only shrink. Example: 200x1600 with a valid
                // height of 800 gives width 99 and height 799; 200x400 keeps 200x400.
                temp.Width = (int)(temp.Width * (gitem.PageValidSize.Height / temp.Height) - 0.5f);
                temp.Height = (int)(gitem.PageValidSize.Height - 0.5f);

                gta.Size = new SizeF(Math.Min(temp.Width, gta.Size.Width), Math.Min(temp.Height, gta.Size.Height));
                gta.IsSelected = false;
                gta.Zoom(_fZoom);
                this._gItems.Add(gta);

                pnlView.Invalidate(RegionToClient(gta.GetRgn()));
            }

        }

        /// <summary>
        /// 插入项按键
        /// </summary>
        private void TlsInsertButtons_Click(object sender, System.EventArgs e)
        {
            // Only the page frame and symbol buttons are dispatched; any other button sender does
            // nothing here.
            ToolStripButton tsbt = (ToolStripButton)sender;
            if (tsbt == this.tsbInsertPageFrame)
            {
                mniInsertPageFrame_Click(null, null);
            }
            else if (tsbt == this.tsbInsertSymbol)
            {
                mniInsertSymbol_Click(null, null);
            }
        }

        private void tsbTextFontSizeCmb_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && _bNeedChangeFont)
            {
                String strText = tsbTextFontSizeCmb.Text;
                // _lstStrFontSize and _lstFloatFontSize are parallel lists: an index found in the
                // names gives the size value at the same index.
                int i = _lstStrFontSize.IndexOf(strText);
                if (i >= 0)
                {
                    _fCurrentFontSize = _lstFloatFontSize[i];
                    if (_curGText != null && _bNeedChangeFont)
                    {
                        try
                        {
                            _curGText.FontSize = _fCurrentFontSize;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                        // _bNeedChangeFont is cleared while focus moves back to the view so the
                        // Leave handler, which checks it, does nothing; it is then set again.
                        _bNeedChangeFont = false;
                        SetFocus2View();

                        #region 响应回车事件

                        if (_curGText != null)
                        {
                            _curGText.ReFocus();
                        }

                        #endregion
                        _bNeedChangeFont = true;
                    }
                }
                else if (strText != "")
                {
                    float fVal = 0;
                    try
                    {
                        // Freely typed sizes from 5 to 200 are applied. Example: "250" throws and
                        // shows the range message, a non-numeric entry fails in Convert and lands
                        // in the same catch, and "3" is silently ignored.
                        fVal = Convert.ToSingle(Convert.ToDouble(strText));
                        if (fVal >= 5 && fVal <= 200)
                        {
                            _fCurrentFontSize = fVal;
                            if (_curGText != null && _bNeedChangeFont)
                            {
                                try
                                {
                                    _curGText.FontSize = _fCurrentFontSize;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    return;
                                }
                                _bNeedChangeFont = false;
                                SetFocus2View();
                                #region 响应回车事件
                                if (_curGText != null)
                                {
                                    _curGText.ReFocus();
                                }
                                #endregion
                                _bNeedChangeFont = true;
                            }
                        }
                        else if (fVal > 200)
                        {
                            throw new Exception("数值必须介于 5 和 200 之间!");
                        }
                    }
                    catch (Exception exc)
                    {
                        System.Windows.Forms.MessageBox.Show(exc.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                        _bNeedChangeFont = false;
                        // After a bad entry, the box shows the current size again, by name if it
                        // is in the list and as a number otherwise, and keeps focus for a new try.
                        // With no current size, the box is cleared and focus goes back to the
                        // text.
                        if (_fCurrentFontSize != 0)
                        {
                            if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                            {
                                tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                            }
                            else
                                tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                            tsbTextFontSizeCmb.SelectAll();
                            tsbTextFontSizeCmb.Focus();
                        }
                        else
                        {
                            tsbTextFontSizeCmb.Text = "";
                            _bNeedChangeFont = false;
                            SetFocus2View();
                            if (_curGText != null)
                            {
                                _curGText.ReFocus();
                            }
                            _bNeedChangeFont = true;
                        }
                        _bNeedChangeFont = true;
                    }
                }
                else
                {
                    // Enter on an empty box only returns focus to the text being edited.
                    if (_curGText != null)
                    {
                        _bNeedChangeFont = false;
                        SetFocus2View();
                        _curGText.ReFocus();
                        _bNeedChangeFont = true;
                        return;
                    }
                }
            }
            else if (e.KeyChar == (char)27 && _bNeedChangeFont)
            {
                if (_fCurrentFontSize != 0)
                {
                    if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                    {
                        tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                    }
                    else
                        tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                }
                else
                    tsbTextFontSizeCmb.Text = "";
                if (_curGText != null)
                {
                    _bNeedChangeFont = false;
                    SetFocus2View();
                    _curGText.ReFocus();
                    _bNeedChangeFont = true;
                }
            }
        }

        private void tsbTextFontSizeCmb_Leave(object sender, EventArgs e)
        {
            // On leaving the box, its shown text is reset from the current size, since typed
            // values are applied only by Enter.
            if (_curGText != null && _bNeedChangeFont)
            {
                if (_fCurrentFontSize != 0)
                {
                    if (tsbTextFontSizeCmb.Text == "")
                    {
                        if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                        {
                            tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                        }
                        else
                            tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                    }
                    else if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                    {
                        // If the box text starts with a digit, the current size is shown as a
                        // number; otherwise its name from the list is shown.
                        if (Char.IsDigit(tsbTextFontSizeCmb.Text, 0))
                            tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                        else
                            tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                    }
                    else
                        tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                }
                else
                    tsbTextFontSizeCmb.Text = "";
                if (_curGText != null)
                {
                    _bNeedChangeFont = false;
                    SetFocus2View();
                    _curGText.ReFocus();
                    _bNeedChangeFont = true;
                }
            }
        }

    }
}
