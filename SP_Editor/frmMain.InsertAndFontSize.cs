/*
 * Handles the main form's insert commands and the font-size box on the text toolbar. One handler
 * inserts symbols through a dialog and another inserts a picture scaled to the page. A toolbar
 * handler routes insert buttons to the menu handlers. The font-size handlers share the current
 * text item `_curGText`, the current size `_fCurrentFontSize` and the parallel lists
 * `_lstStrFontSize`/`_lstFloatFontSize`. A size is parsed from typed or selected text, applied to
 * the text, checked against page-width limits, and the text is then re-centred on the page.
 * `_bNeedChangeFont` is cleared around every focus change so the handlers that the move triggers
 * do not apply the size a second time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using PrintSetup;


using MyGraphics;
using ElnoRa;
using PageSetup;

using FileTypeRegist;
using SPDATA;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region //mniInsertSymbolAll_Click******插入符号——多个
        /******************************************************************************
		 * Documents: 插入符号——多个
		 ******************************************************************************/
        private void mniInsertSymbolAll_Click(object sender, EventArgs e)
        {
            // The dialog works on one text item: the one being edited, or a new one that is only
            // kept if the dialog leaves text in it.
            frmInsertSymbolAll frmInsertSymbolAll = new frmInsertSymbolAll();

            frmInsertSymbolAll.Language = Language;

            // The dialog starts with the font name shown in the toolbar font box.
            frmInsertSymbolAll.FontName = this.tsbTextFontNameCmb.Items[this.tsbTextFontNameCmb.SelectedIndex].ToString();
            GText gt = null;
            // With an edited text, symbols go straight into it and `gt` stays null, so the block
            // below that adds a new item is skipped.
            if (_curGText != null)
            {
                _curGText.Language = Language;
                frmInsertSymbolAll.CurrentTextItem = _curGText;
            }
            else
            {
                //建立处理对象
                TFont tf = CurrentFont();
                // The new item is built on `pnlClient` at a fixed point while the dialog fills it.
                // It is moved to `pnlView` only after OK.
                gt = new GText(pnlClient, new Point(50, 50), tf);
                gt.BeginEdit();
                // These are the same callbacks that edited text items use, so font, selection,
                // undo and scroll changes made in the dialog reach the toolbar and view.
                gt.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
                gt.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
                gt.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
                gt.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
                // Zoom comes before the page values so the item matches the current view scale.
                gt.Zoom(_fZoom);
                // The text is measured against the current page, as CreateText sets it up.
                GPageItem page = (GPageItem)_pageItems[_nCurrentPage];
                gt.PageOffset = new PointF(page.Offset.X + page.AppendWidth, page.Offset.Y);
                gt.PageValidSize = (SizeF)page.PageSetup.GetRealPageSeizeInPoint();
                gt.PageMargin = (SizeF)page.PageMargin;
                //设置符号到标示窗体
                frmInsertSymbolAll.CurrentTextItem = gt;
            }
            // On Cancel nothing is added, and a newly built item is dropped.
            if (frmInsertSymbolAll.ShowDialog(this) == DialogResult.OK)
            {
                // An empty new item is dropped even on OK, so pressing OK without choosing a
                // symbol adds nothing.
                if (gt != null && gt.Length > 0)
                {   //插入新的字符串  
                    gt.Parent = pnlView;
                    // The new item is placed 3 units inside the top-left of the margin, shifted by
                    // the view offset.
                    gt.Position = new Point(_ptMargin.X + _ptOffset.X + 3, _ptMargin.Y + _ptOffset.Y + 3);
                    // EndEdit must run before the item joins `_gItems`, so it is stored as a
                    // finished item and then selected.
                    gt.EndEdit();
                    _gItems.Add(gt);
                    SetSelectedItems(gt, Keys.None);
                    pnlView.Invalidate(RegionToClient(gt.GetRgn()));
                }
                // IsInserted covers both paths, an edited text or a new one, so the preview and
                // page length are refreshed only when something was actually inserted.
                if (frmInsertSymbolAll.IsInserted)
                {
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }
        }
        #endregion
        #region //mniInsPicBarbolas_Click***** 插入微星图鳌线图标注窗口
        /******************************************************************************
		 * Functions: 插入微星图鳌线图标注图片，按可打印高度自动缩小
		 ******************************************************************************/
        private void mniInsPicBarbolas_Click(object sender, EventArgs e)
        {
            //初始大小取自可打印宽度
            GPageItem page = (GPageItem)_pageItems[_nCurrentPage];
            // The dialog gets the top-left corner of the current page's printable area: page
            // offset plus append width plus the scaled left margin, and page offset plus the
            // scaled top margin, rounded by adding 0.5 before the int cast.
            frmInsPicBarbolas f = new frmInsPicBarbolas();
            f.PageMargin = new Point((int)(page.Offset.X + page.AppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5f), (int)(page.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5f));
            f.Language = Language;
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog output is copied so the item added to the page is separate from the
                // dialog's object.
                GBarbolas gb = (GBarbolas)f.Output.Copy();
                SizeF sz = gb.Size;
                // The width is scaled by the same ratio that brings the height to the page's valid
                // height. Example: a 400×600 picture on a page with valid height 300 gives ratio
                // 0.5, width (int)(200 − 0.5) = 199 and height (int)(300 − 0.5) = 299.
                sz.Width = (int)(sz.Width * (page.PageValidSize.Height / sz.Height) - 0.5f);
                sz.Height = (int)(page.PageValidSize.Height - 0.5f);
                // Each side takes the smaller of the scaled and original values, so the picture is
                // only ever shrunk. A 100×200 picture on a 400-high page keeps its 100×200 size.
                gb.Size = new SizeF(Math.Min(sz.Width, gb.Size.Width), Math.Min(sz.Height, gb.Size.Height));
                // The picture is added unselected and no selection call follows, so the current
                // selection stays as it was.
                gb.IsSelected = false;
                gb.Zoom(_fZoom);
                _gItems.Add(gb);
                pnlView.Invalidate(RegionToClient(gb.GetRgn()));
            }
        }
        #endregion

        /// <summary>
        /// Routes the page-frame and symbol toolbar buttons to their menu handlers with null
        /// arguments. Any other button does nothing here.
        /// </summary>
        private void TlsInsertButtons_Click(object sender, EventArgs e)
        {
            ToolStripButton tsb = (ToolStripButton)sender;
            if (tsb == tsbInsertPageFrame)
            {
                this.mniInsertPageFrame_Click(null, null);
            }
            else if (tsb == tsbInsertSymbol)
            {
                this.mniInsertSymbol_Click(null, null);
            }
        }

        #region//   *****字号框中按回车或Esc时应用或还原字号***********
        /// <summary>
        /// Enter applies the typed size and Esc restores the shown size. Both act only while
        /// `_bNeedChangeFont` is set, so keys that arrive during a programmatic focus change are
        /// ignored.
        /// </summary>
        private void tsbTextFontSizeCmb_KeyPress(object sender, KeyPressEventArgs e)
        {
            // On Enter, the text can be a named size from the list, a free number, or empty. Each
            // case is handled below.
            if (e.KeyChar == '\r' && _bNeedChangeFont)
            {
                string s = tsbTextFontSizeCmb.Text;

                // `_lstStrFontSize` and `_lstFloatFontSize` are parallel lists, so the index of a
                // displayed name gives its point size.
                int a = _lstStrFontSize.IndexOf(s);

                if (a >= 0)
                {
                    _fCurrentFontSize = _lstFloatFontSize[a];
                    if (_curGText != null && _bNeedChangeFont)
                    {
                        // If the text rejects the size, the message is shown and focus stays in
                        // the box so the user can correct it.
                        try
                        {
                            _curGText.FontSize = _fCurrentFontSize;

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }

                        // The flag is cleared while focus returns to the view so the Leave and
                        // selection handlers fired by the move skip their work. It is set again
                        // afterwards.
                        _bNeedChangeFont = false;
                        this.SetFocus2View();
                        if (_curGText != null)
                            _curGText.ReFocus();
                        _bNeedChangeFont = true;
                    }
                }
                else if (s != "")
                {
                    // Text that is not a named size is read as a number using the current culture.
                    // Non-numeric text makes Convert throw into the catch below.
                    float f = 0;
                    try
                    {
                        f = (float)(Convert.ToDouble(s));
                        // Only values from 5 to 200 inclusive are applied. For example, 14.5 is
                        // applied directly and 250 raises the range message.
                        if (f >= 5 && f <= 200)
                        {
                            _fCurrentFontSize = f;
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
                                this.SetFocus2View();
                                if (_curGText != null)
                                    _curGText.ReFocus();

                                _bNeedChangeFont = true;
                            }
                        }
                        else
                            if (f > 200)
                            {
                                // Throwing here sends the over-range case through the same catch
                                // as a parse error, so both share the message and the restore
                                // logic.
                                throw new Exception("数值必须介于 5 和 200 之间!");
                            }
                    }
                    catch (Exception ex)
                    {
                        // After the warning, the box shows the last valid size again, as its list
                        // name when it has one and otherwise as a number. The text is selected and
                        // the box focused for retyping.
                        MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        _bNeedChangeFont = false;

                        // A size of zero means no size has been set yet, so there is nothing to
                        // restore. The box is cleared and focus goes back to the view.
                        if (_fCurrentFontSize != 0)
                        {
                            if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                            {
                                tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                            }
                            else
                            {
                                tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                            }
                            tsbTextFontSizeCmb.SelectAll();
                            tsbTextFontSizeCmb.Focus();
                        }
                        else
                        {
                            tsbTextFontSizeCmb.Text = "";
                            _bNeedChangeFont = false;
                            this.SetFocus2View();
                            if (_curGText != null)
                                _curGText.ReFocus();
                            _bNeedChangeFont = true;
                        }

                        _bNeedChangeFont = true;

                    }

                }
                else
                {
                    // Enter on an empty box only returns focus to the edited text and leaves the
                    // size unchanged.
                    if (_curGText != null)
                    {
                        _bNeedChangeFont = false;
                        this.SetFocus2View();
                        _curGText.ReFocus();
                        _bNeedChangeFont = true;
                    }
                }
            }
            else if (e.KeyChar == (char)27 && _bNeedChangeFont)
            {
                // Esc discards typing: the box shows the named or numeric form of the current
                // size, or is cleared when no size is set.
                if (_fCurrentFontSize != 0)
                {
                    if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                    {
                        tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                    }
                    else
                    {
                        tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                    }
                }
                else
                {
                    tsbTextFontSizeCmb.Text = "";
                }

                if (_curGText != null)
                {
                    _bNeedChangeFont = false;
                    this.SetFocus2View();
                    _curGText.ReFocus();
                    _bNeedChangeFont = true;
                }
            }
        }
        #endregion

        #region//tsbTextFontSizeCmb_Leave******删除文本框和ToolStripComboBox重叠问题***
        /******************************************************************************
           * Functions : 离开字号框时还原显示的字号
           ******************************************************************************/
        void tsbTextFontSizeCmb_Leave(object sender, EventArgs e)
        {
            {
                // On leaving the box, its text is reset to the current size so half-typed input is
                // not left on screen. This only happens while a text is edited and the flag is
                // set.
                if (_curGText != null && _bNeedChangeFont)
                {
                    if (_fCurrentFontSize != 0)
                    {
                        // An empty box is refilled with the current size, by name if it has one.
                        if (tsbTextFontSizeCmb.Text == "")
                        {
                            //将记录的加入
                            if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0)
                            {
                                tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                            }
                            else
                            {
                                tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                            }
                        }
                        else
                        {
                            // The named form is kept only when the box shows non-digit text. A box
                            // that starts with a digit is rewritten as the plain number. The index
                            // check at 0 relies on the box not being empty here.
                            if (_lstFloatFontSize.IndexOf(_fCurrentFontSize) >= 0 && !char.IsDigit(tsbTextFontSizeCmb.Text, 0))
                            {
                                tsbTextFontSizeCmb.Text = _lstStrFontSize[_lstFloatFontSize.IndexOf(_fCurrentFontSize)];
                            }
                            else
                            {
                                tsbTextFontSizeCmb.Text = _fCurrentFontSize.ToString();
                            }
                        }
                    }
                    else
                    {
                        tsbTextFontSizeCmb.Text = "";
                    }

                    // Focus goes back to the edited text with the flag cleared, so this handler
                    // and the others do not react again to that focus change.
                    if (_curGText != null)
                    {
                        _bNeedChangeFont = false;
                        this.SetFocus2View();
                        _curGText.ReFocus();

                        _bNeedChangeFont = true;
                    }
                }
            }
        }
        #endregion
        #region//   *****ToolStripComboBox事件********
        /******************************************************************************
         * Functions : 当ToolStripComboBox选择文本改变时 确定文本格式
         ******************************************************************************/
        private void tsbTextFontSizeCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Applies the picked size to the edited text. It rejects sizes for superscript or
            // subscript and sizes too large for two-row text, may record the size per page, and
            // then re-centres the text on the page. `b` records whether the size really changed.
            bool b = false;
            // Changes made while the form fills its controls are ignored.
            if (_bInitializing)
                return;

            if (_curGText != null)
            {
                // With no selected item, the size falls back to 10.5.
                if (this.tsbTextFontSizeCmb.SelectedIndex != -1)
                {//假如没有选项，设置选项为默认值

                    _fCurrentFontSize = _lstFloatFontSize[this.tsbTextFontSizeCmb.SelectedIndex];

                    #region 双行05号字，首行位置随字体下滑问题修改
                    // A double-line text leaving size 5 has its second paragraph raised by 3. The
                    // branches below move it back down by 3 when the change is refused, and a
                    // change into size 5 moves it down by 3.
                    if (_curGText.FontSize == 5 && _fCurrentFontSize != 5 && _bNeedChangeFont)
                    {
                        if (_curGText.isDline)
                        {
                            Point p = new Point();

                            p = _curGText.paragraphitem[1].Location;
                            p.Offset(0, -3);
                            _curGText.paragraphitem[1].Location = p;
                        }

                    }
                    #endregion

                }
                else
                {
                    _fCurrentFontSize = 10.5f;
                }


                // Size cannot be set on superscript or subscript text. The size record is
                // cancelled and the paragraph shift made above is undone before returning.
                if (_curGText.FontSuperscript || _curGText.FontSubscript)
                {
                    CheckFontSize_Bel = false;
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "不能对上下标设置字体大小！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Superscript or subscript not allow setup character size!",
                               "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                   #region 双行05号字，首行位置随字体下滑问题修改
                   // The conditions match the earlier shift, because FontSize has not changed yet,
                   // so this moves the second paragraph back by the same 3.
                   if (_curGText.isDline && _curGText.FontSize == 5 && _fCurrentFontSize != 5 && _bNeedChangeFont)
                    {
                        Point p = new Point();

                        p = _curGText.paragraphitem[1].Location;
                        p.Offset(0, 3);
                        _curGText.paragraphitem[1].Location = p;
                    }  
                   #endregion

                    return;
                }

                if (_curGText != null && _bNeedChangeFont)
                {
                    {
                        GPageItem item;
                        int offset_x, offset_y;



                        try
                        {
                            #region
                            // Two-row text is limited by page width. Example: width 9 gives a
                            // maximum of 10. A pick of 12 is refused, while 10.5 is accepted
                            // because (int)10.5 = 10 is not below 10.
                            if (_curGText.RowCount == 2)
                            {
                                int maxFontSize = (int)GetMaxFontSize(2, (int)_pgSetup.PageSize.Width);

                                if (maxFontSize < (int)_fCurrentFontSize)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "双行不允许设置此字号！", "错误", MessageBoxButtons.OK);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Character size exceeds limit!",
                                               "Error", MessageBoxButtons.OK);
                                    }
                                    #region 双行05号字，首行位置随字体下滑问题修改
                                    if (_curGText.isDline && _curGText.FontSize == 5 && _fCurrentFontSize != 5 && _bNeedChangeFont)
                                    {
                                        Point p = new Point();

                                        p = _curGText.paragraphitem[1].Location;
                                        p.Offset(0, 3);
                                        _curGText.paragraphitem[1].Location = p;
                                    }  
                                    #endregion

                                    // After a refusal, the font callback is fed the text's current
                                    // font so the toolbar shows the size the text still has.
                                    GText_FontCallBack(_curGText.CurrentFont);
                                    if (_curGText != null)
                                        _curGText.ReFocus();
                                    CheckFontSize_Bel = false;
                                    return;
                                }
                            }
                            #endregion

                            // `b` must be taken before the assignment. It decides the size-5 shift
                            // below.
                            if (_curGText.FontSize != _fCurrentFontSize)
                                b = true;

                            _curGText.FontSize = _fCurrentFontSize;

                        }
                        catch (Exception ex)
                        {
                            // If the text rejects the size, the message is shown, the toolbar is
                            // synced back to the text's font and the size record is cancelled.
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, ex.Message,
                                       "Error", MessageBoxButtons.OK);
                            }
                            GText_FontCallBack(_curGText.CurrentFont);
                            if (_curGText != null)
                                _curGText.ReFocus();
                            CheckFontSize_Bel = false;
                            return;
                        }

                       #region 双行05号字，首行位置随字体下滑问题修改
                       // Entering size 5 moves the second paragraph of a double-line text down by
                       // 3. This only happens when the size really changed, so re-picking 5 does
                       // not shift it twice.
                       if ((int)_fCurrentFontSize == 5 && b)
                        {
                            if (_curGText.isDline)
                            {
                                Point p = new Point();

                                p = _curGText.paragraphitem[1].Location;
                                p.Offset(0, 3);
                                _curGText.paragraphitem[1].Location = p;
                            }
                        }
                        #endregion

                        #region 是否需要创建字号标记
                        // CheckFontSize_Bel requests that the size be recorded. The `cb_font`
                        // choice sets the pages it covers: 0 for all pages, 1 for the current
                        // page, 2 for the current page to the last.
                        if (CheckFontSize_Bel)
                        {

                            if (cb_font.SelectedIndex == 0)
                            {
                                // The recorded size comes from the box text through
                                // GetRecordFontSize, not from `_fCurrentFontSize`. Only its size
                                // is used, and the colour is always set to black.
                                float sFontSize = GetRecordFontSize(this.tsbTextFontSizeCmb.Text);//记录字号
                                MyGraphics.TFont tFontTemp = new TFont(this.tsbTextFontNameCmb.Text.Trim(), sFontSize);//记录字体和颜色
                                try
                                {
                                    // The entries in the static `GText.RecordFont` array are
                                    // shared by every text item. An index past its length ends in
                                    // the catch below.
                                    for (int i = 0; i < _nMaxPageCnt; i++)
                                    {
                                        MyGraphics.GText.RecordFont[i].FontSize = tFontTemp.FontSize;
                                        MyGraphics.GText.RecordFont[i].FontColor = System.Drawing.Color.Black;

                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    CheckFontSize_Bel = false;
                                    return;
                                }
                            }
                            else if (cb_font.SelectedIndex == 1)
                            {
                                float sFontSize = GetRecordFontSize(this.tsbTextFontSizeCmb.Text);//记录字号
                                MyGraphics.TFont tFontTemp = new TFont(this.tsbTextFontNameCmb.Text.Trim(), sFontSize);//记录字体和颜色
                                try
                                {
                                    MyGraphics.GText.RecordFont[_nCurrentPage].FontSize = tFontTemp.FontSize;
                                    MyGraphics.GText.RecordFont[_nCurrentPage].FontColor = System.Drawing.Color.Black;

                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    CheckFontSize_Bel = false;
                                    return;
                                }
                            }
                            else if (cb_font.SelectedIndex == 2)
                            {
                                float sFontSize = GetRecordFontSize(this.tsbTextFontSizeCmb.Text);//记录字号
                                MyGraphics.TFont tFontTemp = new TFont(this.tsbTextFontNameCmb.Text.Trim(), sFontSize);//记录字体和颜色
                                try
                                {
                                    // Example: with `_nCurrentPage` 2 and `_nMaxPageCnt` 5,
                                    // entries 2, 3 and 4 are updated.
                                    for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                                    {

                                        MyGraphics.GText.RecordFont[i].FontSize = tFontTemp.FontSize;
                                        MyGraphics.GText.RecordFont[i].FontColor = System.Drawing.Color.Black;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    CheckFontSize_Bel = false;
                                    return;
                                }
                            }
                            // The request is cleared after use, so each request records only once.
                            CheckFontSize_Bel = false;
                        }
                        #endregion

                        // After the size change the text is moved so it is centred on the current
                        // page. The move offsets are worked out as deltas from its present
                        // position.
                        item = (GPageItem)_pageItems[_nCurrentPage];

                        offset_x = 0;
                        // The vertical delta puts the text's middle at the page's middle, rounded.
                        // Example: page offset Y 100, page height 200, text height 40 and position
                        // Y 150 give 100 + 80 − 150 = 30.
                        offset_y = (int)((item.Offset.Y + (item.PageSize.Height - _curGText.Height) / 2) - _curGText.Position.Y + 0.5f);

                        // Only centre and left alignment set a horizontal offset. Other alignments
                        // keep offset_x at 0 and leave the double-line offsets as they were.
                        if (_curGText.textalign == TextAlign.CenterAlign)
                        {
                            if (_curGText.isDline)
                            {
                                // The expression reduces to the page's horizontal centre for this
                                // paragraph minus the paragraph's own X. Each line of a
                                // double-line text is therefore centred on its own width.
                                _curGText.doublelineOffsetWidth[0] =(int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - _curGText.paragraphitem[0].Width) / 2 + 0.5f -
                                                                    _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X ));
                                _curGText.doublelineOffsetWidth[1] =(int)(item.Offset.X + item.AppendWidth + (item.PageSize.Width - _curGText.paragraphitem[1].Width) / 2 + 0.5f - 
                                                                    _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                            
                            }

                            // The horizontal delta centres the whole text on the page, including
                            // the append width. It is truncated rather than rounded.
                            offset_x = (int)(item.Offset.X + item.AppendWidth + ((item.PageSize.Width - _curGText.Width) / 2) - _curGText.Position.X);

                        }
                        else if (_curGText.textalign == TextAlign.LeftAlign)
                        {
                            // Left-aligned double-line text has no per-line offsets, so both are
                            // reset to zero.
                            if (_curGText.isDline)
                            {
                                _curGText.doublelineOffsetWidth[0] = 0;
                                _curGText.doublelineOffsetWidth[1] = 0;
                            }

                             offset_x = 0;
                        }

                        // EndDrag applies both deltas as one move, the same way a finished drag
                        // would.
                        _curGText.EndDrag(offset_x, offset_y);

                    }
                }
            }
            // Normal exits, including when no text is edited, return focus to the view and repaint
            // it in full. The early returns above skip this.
            this.SetFocus2View();
            this.pnlView.Invalidate();
        }
        /// <summary>
        /// 根据页宽返回允许的最大行数
        /// </summary>
        /// <param name="nPageWidth">页宽英寸</param>
        /// <returns></returns>
        private int GetMaxRowCnt(int nPageWidth)
        {
            // Only widths 9 and 12 allow two rows. Every other width, including unlisted ones,
            // allows one.
            switch (nPageWidth)
            {
                case 5:
                    return 1;
                case 6:
                    return 1;
                case 7:
                    return 1;
                case 9:
                    return 2;
                case 12:
                    return 2;
                default:
                    return 1;
            }

        }

        /// <summary>
        /// 根据行数和页宽确定允许的最大字号。
        /// </summary>
        /// <param name="nRow">行数</param>
        /// <param name="nPageWidth">页宽</param>
        /// <returns></returns>
        private float GetMaxFontSize(int nRow, int nPageWidth)
        {
            // Any nRow other than 1 uses the second table, which only lists widths 9 and 12.
            // Widths missing from either table fall through to 7.
            if (nRow == 1)
            {
                switch (nPageWidth)
                {
                    case 4:
                        return 10;
                    case 5:
                        return 11;
                    case 6:
                        return 11;
                    case 7:
                        return 18;
                    case 9:
                        return 22;
                    case 12:
                        // Width 12 with one row uses the `maxfontsize` field instead of a fixed
                        // number.
                        return maxfontsize;
                    default:
                        break;
                }
            }
            else
            {
                switch (nPageWidth)
                {
                    case 9:
                        return 10;
                    case 12:
                        return 10;
                }

            }

            // Example: one row at width 8 is not listed and returns 7, and two rows at width 7
            // also return 7.
            return (float)7;
        }

        /// <summary>
        /// 根据行数和页宽返回文本的默认字号。
        /// </summary>
        /// <param name="nRow"></param>
        /// <param name="nPageWidth"></param>
        /// <returns></returns>
        private float GetDefaultFontSize(int nRow, int nPageWidth)
        {
            // Built like GetMaxFontSize, with defaults at or below the matching maximum. Example:
            // one row at width 9 defaults to 18 against a maximum of 22, and any unlisted case
            // gives 7.
            if (nRow == 1)
            {
                switch (nPageWidth)
                {
                    case 4:
                        return 7;
                    case 5:
                        return 10;
                    case 6:
                        return 10;
                    case 7:
                        return 16;
                    case 9:
                        return 18;
                    case 12:
                        return maxfontsize;
                    default:
                        break;
                }
            }
            else
            {
                switch (nPageWidth)
                {
                    case 9:
                        return 10;
                    case 12:
                        return 10;

                }
            }
            return (float)7;
        }
        #endregion

        #region *****寻找框线的个数***********
        /// <summary>
        /// Returns the largest rim-rectangle count found in the first row of any paragraph of the
        /// text. It is 0 when the text has no paragraphs.
        /// </summary>
        private int FindRim(GText gt)
        {
            int max = 0;

            for (int i = 0; i < gt.paragraphitem.Count; i++)
            {
                // Only row 0 of each paragraph is read, so every paragraph must have at least one
                // row item.
                max = Math.Max(gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count,max);
            }

            return max;
        }
        #endregion
    }
}
