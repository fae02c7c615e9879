/*
 * Handles a change in the font-size combo box for the text being edited. It checks the chosen size
 * against superscript/subscript rules and the two-row limit, then applies it. It can also record
 * the size as the page font for all pages, the current page, or the current and later pages, and
 * then re-centres the text on the current page. On a double-line text, moving away from or onto
 * size 5 nudges the second paragraph by 3 units, and each rejection path undoes the nudge made at
 * the start. Lookup helpers map a page size to a row count, a maximum font size and a default font
 * size, and FindRim counts rim rectangles across paragraphs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MyGraphics;
using PageSetup;
using ElnoRa;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region 属性、变量

        /// <summary>
        /// Paths that reach the end refocus the view and repaint the panel; every early return
        /// skips both. The handler reads and writes shared form state: _curGText,
        /// _fCurrentFontSize, _bNeedChangeFont and CheckFontSize_Bel.
        /// </summary>
        void tsbTextFontSizeCmb_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Selection changes made while the form is initializing are ignored, so they never
            // resize the text.
            if (_bInitializing)
            {
                return;
            }
            // Set only when the new size really differs from the text's current size; it gates the
            // later downward shift for size 5.
            bool Isroughchanged = false;
            if (_curGText != null)
            { // 有未完成的文本输入
                // SelectedIndex is also used as an index into _lstFloatFontSize, so that list must
                // line up with the combo items. When nothing is selected (-1), the size falls back
                // to 10.5.
                if (tsbTextFontSizeCmb.SelectedIndex != -1)
                {
                    _fCurrentFontSize = _lstFloatFontSize[tsbTextFontSizeCmb.SelectedIndex];

                    // Leaving size 5 on a double-line text moves the second paragraph up 3 units.
                    // The shift is tentative: each rejection path below tests the same condition
                    // and moves the paragraph back down 3.
                    if (_curGText.FontSize == 5f && _fCurrentFontSize != 5f && _bNeedChangeFont == true
                        && _curGText.isDline == true)
                    {
                        Point offset = new Point();
                        // Point is a struct, so Location is copied, offset and written back;
                        // calling Offset on the property itself would only change a temporary
                        // copy.
                        offset = _curGText.paragraphitem[1].Location;
                        offset.Offset(0, -3);
                        _curGText.paragraphitem[1].Location = offset;
                    }
                }
                else
                {
                    _fCurrentFontSize = 10.5f;
                }


                // Superscript or subscript text keeps its size. The request is refused with a
                // message in the UI language, and clearing CheckFontSize_Bel drops any pending
                // page-font request.
                if (_curGText.FontSuperscript || _curGText.FontSubscript)
                {//上下标不允许变化字体大小
                    CheckFontSize_Bel = false;
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "不能对上下标设置字体大小！", "错误",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "Superscript or subscript not allow setup character size!", "Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    // Reverses the 3-unit upward shift made above; the text's FontSize is still
                    // the old value here, so the condition matches the one that caused the shift.
                    if (_curGText.isDline == true && _curGText.FontSize == 5f && _fCurrentFontSize != 5f && _bNeedChangeFont == true)
                    {
                        Point offset = new Point();
                        offset = _curGText.paragraphitem[1].Location;
                        offset.Offset(0, 3);
                        _curGText.paragraphitem[1].Location = offset;
                    }
                    return;
                }
                // _curGText is already non-null at this point. When _bNeedChangeFont is false, the
                // text is neither resized nor re-centred, and flow goes straight to refocusing.
                if (_curGText != null && _bNeedChangeFont)
                {//判断增行函数决定是否增行
                    try
                    {
                        // Two-row texts are limited by GetMaxFontSize(2, page width). Both sides
                        // are truncated to int before comparing. With a limit of 10, a request of
                        // 10.5 passes because 10 < 10 is false, while 11 is refused.
                        if (_curGText.RowCount == 2 && (int)GetMaxFontSize(2, (int)_pgSetup.PageSize.Width) < (int)_fCurrentFontSize)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "双行不允许设置此字号！", "错误", MessageBoxButtons.OK);
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                MessageBox.Show(this, "Character size exceeds limit!", "Error", MessageBoxButtons.OK);
                            }
                            if (_curGText.isDline == true && _curGText.FontSize == 5f && _fCurrentFontSize != 5f && _bNeedChangeFont == true)
                            {
                                Point offset = new Point();
                                offset = _curGText.paragraphitem[1].Location;
                                offset.Offset(0, 3);
                                _curGText.paragraphitem[1].Location = offset;
                            }

                            // GText_FontCallBack receives the text's unchanged current font, and
                            // focus then returns to the text.
                            GText_FontCallBack(_curGText.CurrentFont);
                            if (_curGText != null)
                            {
                                _curGText.ReFocus();
                            }
                            CheckFontSize_Bel = false;
                            return;
                        }
                        // Compared before the assignment below, so it records whether the size
                        // actually changed.
                        if (_curGText.FontSize != _fCurrentFontSize)
                        {
                            Isroughchanged = true;
                        }
                        // The new size is assigned between VirtualSelectedText and
                        // VirtualReleaseSelectedText, and in that order.
                        _curGText.VirtualSelectedText();
                        _curGText.FontSize = _fCurrentFontSize;
                        _curGText.VirtualReleaseSelectedText();
                    }
                    catch (System.Exception ex)
                    {
                        // An exception from the limit check or the assignment is reported with its
                        // message. The text's current font is then handed back through
                        // GText_FontCallBack, and the handler returns before re-centring.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK);
                        }
                        else if (Language == LanguageDef.LAN_ENG)
                        {
                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK);
                        }

                        GText_FontCallBack(_curGText.CurrentFont);
                        if (_curGText != null)
                        {
                            _curGText.ReFocus();
                        }
                        CheckFontSize_Bel = false;
                        return;
                    }

                    // Moving onto size 5 on a double-line text shifts the second paragraph down 3
                    // units, mirroring the upward shift made when leaving 5. Any size that
                    // truncates to 5, such as 5.5, also qualifies.
                    if ((int)_fCurrentFontSize == 5 && Isroughchanged == true && _curGText.isDline == true)
                    {
                        Point offset = new Point();
                        offset = _curGText.paragraphitem[1].Location;
                        offset.Offset(0, 3);
                        _curGText.paragraphitem[1].Location = offset;
                    }
                    ///选择下拉对话框的选择时，进行相关处理
                    if (CheckFontSize_Bel == true)
                    {
                        //设置全部页
                        if (cb_font.SelectedIndex == 0)
                        {
                            // When CheckFontSize_Bel is set, the size parsed from the combo text
                            // by GetRecordFontSize is also written into GText.RecordFont, with the
                            // colour reset to black. cb_font picks the pages: index 0 means all
                            // pages, 1 the current page, and 2 the current page onward. Any other
                            // index records nothing.
                            float fontsizeselect = GetRecordFontSize(tsbTextFontSizeCmb.Text);
                            TFont fontselect = new TFont(tsbTextFontNameCmb.Text.Trim(), fontsizeselect);
                            try
                            {
                                // With _nMaxPageCnt of 4, t runs from 0 to 3. RecordFont needs at
                                // least that many entries, or the caught exception ends the
                                // handler.
                                for (int t = 0; t < _nMaxPageCnt; t++)
                                {
                                    GText.RecordFont[t].FontSize = fontselect.FontSize;
                                    GText.RecordFont[t].FontColor = Color.Black;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // A failure shows the raw message, clears the flag and returns,
                                // skipping re-centring and repaint.
                                MessageBox.Show(ex.Message);
                                CheckFontSize_Bel = false;
                                return;
                            }
                        }
                        //设置当前页
                        else if (cb_font.SelectedIndex == 1)
                        {
                            float fontsizeselect = GetRecordFontSize(tsbTextFontSizeCmb.Text);
                            TFont fontselect = new TFont(tsbTextFontNameCmb.Text.Trim(), fontsizeselect);
                            try
                            {
                                // Only the entry for _nCurrentPage changes.
                                GText.RecordFont[_nCurrentPage].FontSize = fontselect.FontSize;
                                GText.RecordFont[_nCurrentPage].FontColor = Color.Black;
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                CheckFontSize_Bel = false;
                                return;
                            }
                        }
                        //设置本页及后面所有页
                        else if (cb_font.SelectedIndex == 2)
                        {
                            float fontsizeselect = GetRecordFontSize(tsbTextFontSizeCmb.Text);
                            TFont fontselect = new TFont(tsbTextFontNameCmb.Text.Trim(), fontsizeselect);
                            try
                            {
                                // For example, current page 2 of 5 writes entries 2, 3 and 4.
                                for (int t = _nCurrentPage; t < _nMaxPageCnt; t++)
                                {
                                    GText.RecordFont[t].FontSize = fontselect.FontSize;
                                    GText.RecordFont[t].FontColor = Color.Black;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                CheckFontSize_Bel = false;
                                return;
                            }
                        }

                        // The flag is one-shot and is cleared after each use, so later size
                        // changes do not touch RecordFont unless it is set again.
                        CheckFontSize_Bel = false;
                    }

                    // x and y below are displacements from the text's Position that are handed to
                    // EndDrag; they are not absolute coordinates.
                    GPageItem pgItem = (GPageItem)_pageItems[this._nCurrentPage];
                    int x = 0;
                    // Vertical centring takes the page top plus half the spare height, subtracts
                    // the text's current Y, and rounds by adding 0.5 before truncating. For
                    // example, Offset.Y 10, page height 100, text height 40 and Position.Y 30 give
                    // 10 + 30 - 30 + 0.5 = 10.5, so y is 10.
                    int y = (int)(pgItem.Offset.Y + (pgItem.PageSize.Height - _curGText.Height) / 2 - _curGText.Position.Y + 0.5f);
                    if (_curGText.textalign == TextAlign.Center)
                    {
                        if (_curGText.isDline)
                        {
                            // Each line gets its own horizontal offset. The Position.X terms
                            // cancel, leaving the line's centred left edge minus its current
                            // Location.X. For example, offset 0, AppendWidth 0, page width 200,
                            // line width 80 and Location.X 50 give 60 + 0.5 - 50, so the offset is
                            // 10.
                            _curGText.doublelineOffsetWidth[0] =
                                (int)(pgItem.Offset.X + pgItem.AppendWidth + (pgItem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2 + 0.5f - _curGText.Position.X -
                                (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                            _curGText.doublelineOffsetWidth[1] =
                                (int)(pgItem.Offset.X + pgItem.AppendWidth + (pgItem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2 + 0.5f - _curGText.Position.X -
                                (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                        }

                        // Centres the whole text by its full Width. There is no +0.5 here, so a
                        // fractional result is truncated toward zero.
                        x = (int)(pgItem.Offset.X + pgItem.AppendWidth + (pgItem.PageSize.Width - _curGText.Width) / 2 - _curGText.Position.X);
                    }
                    else if (_curGText.textalign == TextAlign.Left)
                    {
                        // Left alignment clears the per-line offsets and keeps x at 0, so the text
                        // moves only vertically. Other alignments also leave x at 0 but keep
                        // doublelineOffsetWidth unchanged.
                        if (_curGText.isDline)
                        {
                            _curGText.doublelineOffsetWidth[0] = 0;
                            _curGText.doublelineOffsetWidth[1] = 0;
                        }

                        x = 0;
                    }
                    _curGText.EndDrag(x, y);
                }
            }
            // Also reached when no text is being edited, so the view is refocused and repainted in
            // that case too.
            SetFocus2View();
            pnlView.Invalidate();
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// 得到纸张规格对应页面最大行数
        /// </summary>
        private int GetMaxRowCnt(int nPageWidth)
        {
            // Compares the page width against PageSize enum member values. Only TP_310X38 and
            // TP_310X48 allow two rows; the other listed sizes and any unlisted width give one
            // row.
            switch (nPageWidth)
            {
                case (int)PageSetup.PageSize.TP_130X48://TP130X48
                case (int)PageSetup.PageSize.TP_170X48://TP170X48
                case (int)PageSetup.PageSize.TP_230X48://TP230X48
                    {
                        return 1;
                    }
                case (int)PageSetup.PageSize.TP_310X38://TP310X38
                case (int)PageSetup.PageSize.TP_310X48://TP310X48
                    {
                        return 2;
                    }
                default:
                    {
                        return 1;
                    }

            }
        }

        /// <summary>
        /// 得到纸张规格对应页面设置的最大文字大小
        /// </summary>
        private float GetMaxFontSize(int nRow, int nPageWidth)
        {
            // An nRow of 1 uses the single-row table; for TP_310X48 the limit comes from the
            // maxfontsize field rather than a constant. Unlisted widths fall through to 7.
            if (nRow == 1)
            {
                switch (nPageWidth)
                {
                    case (int)PageSetup.PageSize.TP_90X38://TP90X38
                        {
                            return 10;
                        }
                    case (int)PageSetup.PageSize.TP_130X48://TP130X48
                        {
                            return 11;
                        }
                    case (int)PageSetup.PageSize.TP_170X48://TP170X48
                        {
                            return 11;
                        }
                    case (int)PageSetup.PageSize.TP_230X48://TP230X48
                        {
                            return 18;
                        }
                    case (int)PageSetup.PageSize.TP_310X38://TP310X38
                        {
                            return 22;
                        }
                    case (int)PageSetup.PageSize.TP_310X48://TP310X48
                        {
                            return maxfontsize;
                        }
                }
            }
            else//双行所能设置的最大值都是小五
            {
                // Any nRow other than 1, not just 2, uses the two-row table. It gives 10 for both
                // 310 sizes; any other width falls through to 7.
                switch (nPageWidth)
                {
                    case (int)PageSetup.PageSize.TP_310X38://(TP310X38)
                        {
                            return 10;
                        }
                    case (int)PageSetup.PageSize.TP_310X48:
                        {
                            return 10;
                        }
                }
            }
            // Shared fallback for widths missing from either table.
            return 7;
        }

        /// <summary>
        /// 得到当前张规格页面默认的文字大小
        /// </summary>
        private float GetDefaultFontSize(int nRow, int nPageWidth)
        {
            // Has the same layout as GetMaxFontSize, but each default sits below or at the
            // matching single-row maximum. For example, TP_230X48 defaults to 16 against a maximum
            // of 18, and TP_310X48 returns maxfontsize in both methods.
            if (nRow == 1)
            {
                switch (nPageWidth)
                {
                    case (int)PageSetup.PageSize.TP_90X38://TP90X38
                        {
                            return 7;
                        }
                    case (int)PageSetup.PageSize.TP_130X48://TP130X48
                        {
                            return 10;
                        }
                    case (int)PageSetup.PageSize.TP_170X48://TP170X48
                        {
                            return 10;
                        }
                    case (int)PageSetup.PageSize.TP_230X48://TP230X48
                        {
                            return 16;
                        }
                    case (int)PageSetup.PageSize.TP_310X38://TP310X38
                        {
                            return 18;
                        }
                    case (int)PageSetup.PageSize.TP_310X48://TP310X48
                        {
                            return maxfontsize;
                        }
                }
            }
            else//双行所能设置的最大值都是小五
            {
                switch (nPageWidth)
                {
                    case (int)PageSetup.PageSize.TP_310X38://TP310X38
                        {
                            return 10;
                        }
                    case (int)PageSetup.PageSize.TP_310X48://TP310X48
                        {
                            return 10;
                        }
                }
            }
            // Shared fallback for widths missing from either table.
            return 7;
        }
        /// <summary>
        /// 得到文本框Dline模式时下横线的阵发偏移位置
        /// </summary>
        private int FindRim(GText gt)
        {
            // Returns the largest LsRimRects count among the first row item of each paragraph, or
            // 0 when there are no paragraphs. Every paragraph must hold at least one row item,
            // since _rowItems[0] is read. For example, counts of 2 and 3 give 3.
            int max = 0;
            for (int i = 0; i < gt.paragraphitem.Count; ++i)
            {
                max = Math.Max(gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count, max);
            }
            return max;
        }
        #endregion
    }
}
