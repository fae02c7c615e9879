/*
 * Handles the page-length and sequence-count controls of the main form. The auto-length combo box
 * stretches each affected page to fit its widest text and re-centres the text items horizontally.
 * It does this for every page, for the current page, or for the current page onward, and then
 * repaints. fun_nupvaluechange reads the digits or letters in the current text's sequence ranges
 * and pads a numeric sequence with leading zeros when the chosen end value has more digits. It
 * then stores in GText.nupcountvalue the span from start to end for the current page. On failure
 * it resets NupCount_Value, the per-page counters in GText and the text's sequence marks before
 * returning, while the radio buttons and the range selector only toggle which input controls are
 * enabled.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using PageSetup;
using MyGraphics;
using ElnoRa;
using SPDATA;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Turns automatic length on and applies it to the pages chosen by cb_autoselect: index 0
        /// means every page, index 1 the page at _nCurrentPage, and index 2 the pages from
        /// RowItem.currentpage to the end. While _bInitializing is set, the page work in each
        /// branch is skipped, so setting the combo box during form setup leaves the layout alone.
        /// Pages are handled one at a time, with _pgSetup used as a working setup whose length is
        /// reset to autolen for each page.
        /// </summary>
        private void cb_autoselect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set before any branch, so AutoLength is on even when the index matches none of the
            // three cases or initialization is in progress.
            _pgSetup.AutoLength = true;
            if (this.cb_autoselect.SelectedIndex == 0)
            {
                if (!_bInitializing)
                {
                    // Marks every page as auto-length in RowItem.selectauto; this array is walked
                    // on its own, separately from _pageItems.
                    for (int i = 0; i < RowItem.selectauto.Length; i++)
                    {
                        RowItem.selectauto[i] = 1;
                    }

                    for (int i = 0; i < _pageItems.Count; i++)
                    {
                        // Reset for each page so that a length stretched for an earlier page does
                        // not carry over to this one.
                        _pgSetup.PageSize.Length = autolen;
                        GPageItem pageItem = (GPageItem)(_pageItems[i]);

                        // The page first receives a clone of the setup at its base length; it
                        // receives a fresh clone again after each text item, because the length
                        // can grow inside the loop.
                        pageItem.PageSetup = _pgSetup.Clone();

                        foreach (GBase gr in pageItem.GraphicsItems)
                        {
                            if (gr.ObjectID == ObjectIDs.ID__TEXT)
                            {
                                GText gt = (GText)gr;
                                // Each text item is switched to left alignment before it is
                                // measured and positioned.
                                gt.textalign = TextAlign.LEFT;

                                int width = gt.Width;

                                // Worked example: autolen 30, autoreallen 100 and a text 140 wide
                                // give 30 + (140 - 100) / 4 + 0.5 = 40.5, so every 4 units of
                                // width beyond autoreallen adds 1 unit of length. A text at or
                                // under autoreallen leaves the length as it is, and when several
                                // texts exceed it the one met last sets the value.
                                if (width > autoreallen)
                                {
                                    _pgSetup.PageSize.Length = autolen + (width - autoreallen) / 4f + 0.5f;
                                }

                                // Reapplied after each text so that this text's geometry below
                                // comes from the page with the length worked out so far.
                                pageItem.PageSetup = _pgSetup.Clone();

                                // The text takes its margin, offset and usable size from the page
                                // just updated, and the positioning below is computed against
                                // these.
                                gt.PageMargin = (SizeF)(pageItem.PageMargin);
                                gt.PageOffset = pageItem.PageRect.Location;
                                gt.PageValidSize = pageItem.PageValidSize;

                                if (gt.textalign == TextAlign.LEFT)
                                {
                                    if (gt.isDline)
                                    {
                                        if (gt.isDline)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[0]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[0]).Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[1]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[1]).Location.X - gt.Position.X));
                                        }
                                    }
                                    // Passes EndDrag the horizontal distance from the text's
                                    // current X to the X that centres its whole width within
                                    // PageSize.Width past Offset.X + AppendWidth, with no vertical
                                    // shift. Example: Offset.X 10, AppendWidth 0, PageSize.Width
                                    // 200, width 80 and Position.X 30 give 10 + 60 - 30 = 40.
                                    // Unlike the per-line offsets, no 0.5 is added before
                                    // truncation.
                                    gt.EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);
                                }
                                else if (gt.textalign == TextAlign.CENTER)
                                {
                                    if (gt.isDline)
                                    {
                                        gt.doublelineOffsetWidth[0] = 0;
                                        gt.doublelineOffsetWidth[1] = 0;
                                    }
                                    gt.EndDrag(0, 0);
                                }
                            }
                        }
                    }
                    // Repaints once after all pages are done, returns focus to the view and to the
                    // text being edited if there is one, and finally calls SetCurrentPage with the
                    // unchanged _nCurrentPage.
                    this.pnlView.Invalidate();
                    SetFocus2View();

                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                    SetCurrentPage(_nCurrentPage);
                }
            }
            else if (this.cb_autoselect.SelectedIndex == 1)
            {
                if (!_bInitializing)
                {
                    // The current page is handled in two passes. This first pass only works out
                    // the length from its text items, so the setup is cloned onto the page once,
                    // with its final length, before any text is positioned.
                    _pgSetup.PageSize.Length = autolen;
                    GPageItem PageItem = (GPageItem)(_pageItems[_nCurrentPage]);
                    foreach (GBase g in PageItem.GraphicsItems)
                    {
                        if (g.ObjectID == ObjectIDs.ID__TEXT)
                        {
                            GText gt = (GText)g;
                            // Alignment is switched to left in this measuring pass, ahead of the
                            // positioning pass that tests it.
                            gt.textalign = TextAlign.LEFT;
                            int width = gt.Width;
                            if (width > autoreallen)
                            {
                                _pgSetup.PageSize.Length = autolen + (width - autoreallen) / 4f + .5f;
                                
                            }
                        }
                    }

                    // The auto flag is set at RowItem.currentpage, while the page edited is taken
                    // from _nCurrentPage; the two indexes are kept separately.
                    RowItem.selectauto[RowItem.currentpage] = 1;
                    GPageItem pageItem = (GPageItem)(_pageItems[_nCurrentPage]);
                    pageItem.PageSetup = _pgSetup.Clone();
                    foreach (GBase gr in pageItem.GraphicsItems)
                    {
                        if (gr.ObjectID == ObjectIDs.ID__TEXT)
                        {
                            GText gt = (GText)gr;
                            gt.PageMargin = (SizeF)(pageItem.PageMargin);
                            gt.PageOffset = pageItem.PageRect.Location;
                            gt.PageValidSize = pageItem.PageValidSize;

                            if (gt.textalign == TextAlign.LEFT)
                            {
                                if (gt.isDline)
                                {
                                    if (gt.isDline)
                                    {
                                        gt.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[0]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[0]).Location.X - gt.Position.X));
                                        gt.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[1]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[1]).Location.X - gt.Position.X));
                                    }

                                }
                                // Same centring move as in the all-pages branch, here against the
                                // length fixed by the measuring pass.
                                gt.EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);
                            }
                            else if (gt.textalign == TextAlign.CENTER)
                            {
                                if (gt.isDline)
                                {
                                    gt.doublelineOffsetWidth[0] = 0;
                                    gt.doublelineOffsetWidth[1] = 0;
                                }

                                gt.EndDrag(0, 0);
                            }
                        }
                    }
                    this.pnlView.Invalidate();
                }
                // Focus handling sits outside the _bInitializing check, so it runs during
                // initialization too; this branch does not call SetCurrentPage.
                SetFocus2View();

                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }
            }

            else if (this.cb_autoselect.SelectedIndex == 2)
            {
                if (!_bInitializing)
                {
                    // RowItem.currentpage is the first page affected, both for the flags and for
                    // the _pageItems loop below; earlier pages keep their setup.
                    for (int i = RowItem.currentpage; i < RowItem.selectauto.Length; i++)
                    {
                        RowItem.selectauto[i] = 1;
                    }

                    for (int i = RowItem.currentpage; i < _pageItems.Count; i++)
                    {
                        // Same per-page reset, stretch and centring as the all-pages branch,
                        // starting at RowItem.currentpage.
                        _pgSetup.PageSize.Length = autolen;
                        GPageItem pageItem = (GPageItem)(_pageItems[i]);

                        pageItem.PageSetup = _pgSetup.Clone();
                        foreach (GBase g in pageItem.GraphicsItems)
                        {
                            if (g.ObjectID == ObjectIDs.ID__TEXT)
                            {
                                GText gt = (GText)g;
                                gt.textalign = TextAlign.LEFT;
                                int width = gt.Width;
                                if (width > autoreallen)
                                {
                                    _pgSetup.PageSize.Length = autolen + (width - autoreallen) / 4f + .5f;

                                }


                                pageItem.PageSetup = _pgSetup.Clone();

                               
                                gt.PageMargin = (SizeF)(pageItem.PageMargin);
                                gt.PageOffset = pageItem.PageRect.Location;
                                gt.PageValidSize = pageItem.PageValidSize;
                               
                                if (gt.textalign == TextAlign.LEFT)
                                {
                                    if (gt.isDline)
                                    {
                                        if (gt.isDline)
                                        {
                                            gt.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[0]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[0]).Location.X - gt.Position.X));
                                            gt.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (gt.paragraphitem[1]).Width) / 2f + 0.5f - gt.Position.X - ((gt.paragraphitem[1]).Location.X - gt.Position.X));
                                        }

                                    }

                                    gt.EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - gt.Width) / 2f - gt.Position.X), 0);
                                }
                                else if (gt.textalign == TextAlign.CENTER)
                                {
                                    if (gt.isDline)
                                    {
                                        gt.doublelineOffsetWidth[0] = 0;
                                        gt.doublelineOffsetWidth[1] = 0;
                                    }
                                    gt.EndDrag(0, 0);
                                }
                            }
                        }
                    }
                  
                    // Same repaint, focus and SetCurrentPage steps as the all-pages branch.
                    this.pnlView.Invalidate();
                    SetFocus2View();
                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                    SetCurrentPage(_nCurrentPage);
                }
            }
        }

        /// <summary>
        /// Choosing a fixed-length option turns AutoLength off. Only index 2 enables the start and
        /// end inputs tbfirst and tbend with their labels, and every other index disables them; no
        /// page is changed here.
        /// </summary>
        private void cb_select_SelectedIndexChanged(object sender, EventArgs e)
        {
            _pgSetup.AutoLength = false;
            if (this.cb_select.SelectedIndex == 2)
            {
                label4.Enabled = true;
                label5.Enabled = true;
                tbfirst.Enabled = true;
                tbend.Enabled = true;
            }
            else
            {
                label4.Enabled = false;
                label5.Enabled = false;
                tbfirst.Enabled = false;
                tbend.Enabled = false;
            }

        }

        /// <summary>
        /// Checks the sequence ranges of the text being edited against the end value in
        /// NupCount_Value and stores the resulting span in GText.nupcountvalue[_nCurrentPage]. It
        /// returns false after resetting the counters and marks when there is no current text, when
        /// the end value is not above NupCount_SValue, when a range holds neither digits nor
        /// letters, or when AddChar throws. It returns true when it stores a span, when the current
        /// text is not on the page, when the text has no ranges, and also after the reset that
        /// follows an OnChar check that sets CheckAddCharRet.
        /// </summary>
        bool fun_nupvaluechange()
        {
            if (_curGText == null)
            {
                // The message follows Language; a value other than LAN_CHS or LAN_EN shows no
                // message, but the reset below still runs.
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "当前段无序号或者序号不是数字", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "No sequence or Not digit sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // nupcountvalue_Bel is lowered while NupCount_Value is set to 0 and raised again
                // afterwards, and nupcountvalue_value is reset to match. The per-page count and
                // both zero-insert counters for this page are cleared too.
                this.nupcountvalue_Bel = false;
                this.NupCount_Value.Value = 0;
                this.nupcountvalue_value = 0;
                this.nupcountvalue_Bel = true;
                GText.nupcountvalue[_nCurrentPage] = 0;

                GText.InsertZeroNum[_nCurrentPage][0] = 0;
                GText.InsertZeroNum[_nCurrentPage][1] = 0;
                return false;
            }
            // The current text is looked up among the page's items by reference. If it is not on
            // the page, str stays null and the method returns true without changing anything.
            GPageItem PageItem = (GPageItem)(_pageItems[_nCurrentPage]);
            int count = PageItem.GraphicsItems.Count;
            string[] str = null;
            for (int i = 0; i < count; i++)
            {
                GBase g = (GBase)(PageItem.GraphicsItems[i]);

                if (g.ObjectID == ObjectIDs.ID__TEXT && ReferenceEquals(g, _curGText))
                {
                    GText gt = (GText)g;
                    // One slot per sequence range. Only the current text on the page is read.
                    str = new string[gt._lsSNRange.Count];
                    int nRange = -1;
                    foreach (UpdateRange ur in gt._lsSNRange)
                    {
                        nRange++;
                        // Each range is read from the row where it ends, so only characters on
                        // that end row are collected.
                        CharItem[] items = gt.paragraphitem[ur.EndParagraphIndex].GetRowCharItems(ur.EndRowIndex);

                        // A range whose end index lies past the end of that row is skipped and
                        // adds nothing to its slot.
                        if (items.Length < (ur.EndSubIndex + 1))
                        {
                            continue;
                        }
                        // StartSubIndex itself is not collected, because reading begins one place
                        // after it. Example: start 3 and end 5 read items 4 and 5; when start is
                        // at or past end, only the item at EndSubIndex is read.
                        for (int j = Math.Min(ur.StartSubIndex + 1, ur.EndSubIndex); j <= ur.EndSubIndex; j++)
                        {
                            // With two ranges, each range goes to its own slot, in range order.
                            // Any other count is joined into str[0].
                            if (str.Length == 2)
                                str[nRange] += items[j].Data.ToString();
                            else
                                str[0] += items[j].Data.ToString();
                        }
                    }
                }
            }

            // With no ranges there is nothing to check, and the method falls through to return
            // true with the count untouched.
            if(str != null)
            { 
                if(str.Length != 0)
                { 
                    // Holds one parsed value per slot; a slot that stays empty keeps 0.
                    int[] number = new int[str.Length];
                    Array.Clear(number, 0, number.Length);
                    for (int i = 0; i < str.Length; i++)
                    {
                        // Empty slots, such as the slot of a skipped range, are passed over
                        // without an error.
                        if (!string.IsNullOrEmpty(str[i]))
                        {
                            if (IsFloat(str[i]))
                            {
                                // The caret position is saved so the reset paths below can put it
                                // back after it has been moved into a range.
                                int tempSubIndex = _curGText._ciCurrent.SubIndex;
                                int tempParaIndex = _curGText._ciCurrent.ParagraphIndex;

                                // The end value must be strictly greater than the start value in
                                // NupCount_SValue. Otherwise NupCount_Value is put back to
                                // nupcountvalue_value, the ranges and marks are cleared, and the
                                // method returns false.
                                if (NupCount_Value.Value <= NupCount_SValue.Value)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "结束序号值必须大于当前起始序号值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "End sequence must be greater than Start sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    nupcountvalue_Bel = false;
                                    NupCount_Value.Value = nupcountvalue_value;
                                    nupcountvalue_Bel = true;
                                   
                                    _curGText._ciCurrent.ParagraphIndex = tempParaIndex;
                                    _curGText._ciCurrent.SubIndex = tempSubIndex;
                                    _curGText._lsSNRange.Clear();
                                    _curGText.CleearSN(2);
                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                    _curGText.InvalidatePage();
                                    return false;
                                }

                                // Padding is needed only when the end value has more digits than
                                // the sequence text. Example: end 150 and sequence "7" give 3 - 1
                                // = 2 zeros, while end 99 and "7" give 1. A difference other than
                                // 1 or 2 matches no case and inserts nothing.
                                if (NupCount_Value.Value.ToString().Length > str[i].Length)
                                {
                                    // DigitTypeRecord for the page chooses how the zeros go in: 1
                                    // edits the current text in place through OnChar, and 0 works
                                    // on a copy through AddChar.
                                    if (GText.DigitTypeRecord[_nCurrentPage] == 1)
                                    {
                                        _curGText._urSelectedRange.Clear();
                                        int add0count = NupCount_Value.Value.ToString().Length - str[i].Length;

                                        // The caret is moved to the lower of the range's start and
                                        // end indexes in its end paragraph, which is where the
                                        // zeros are inserted.
                                        _curGText._ciCurrent.ParagraphIndex = _curGText._lsSNRange[i].EndParagraphIndex;
                                        _curGText._ciCurrent.SubIndex = Math.Min(_curGText._lsSNRange[i].EndSubIndex, _curGText._lsSNRange[i].StartSubIndex);

                                        switch (add0count)
                                        {
                                            case 1:
                                                // CheckAddCharRet is cleared before the insert and
                                                // read after it. If OnChar has set it, the caret,
                                                // ranges, marks, NupCount_Value and counters are all
                                                // reset and the method returns true.
                                                GText.CheckAddCharRet = false;
                                                // 48 is the character code of '0'.
                                                _curGText.OnChar((uint)((byte)48), 1, 0, null, null);

                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    _curGText._ciCurrent.SubIndex = tempSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                // InsertZeroNum counts the zeros added to this slot
                                                // on this page; i is 0 or 1 here, matching its two
                                                // counters.
                                                GText.InsertZeroNum[_nCurrentPage][i] = (Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][i].ToString())) + 1;

                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // The new selection runs from one place before the
                                                // caret to the caret plus the range's original
                                                // width. Example: caret at 4 and a range from 3 to 5
                                                // give a selection from 3 to 6.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex + Math.Abs(_curGText._lsSNRange[i].EndSubIndex - _curGText._lsSNRange[i].StartSubIndex);
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                // After the last slot, the ranges and marks are
                                                // cleared and rebuilt by SetSN. When this is the
                                                // first of two slots, SetSN is called early only if
                                                // the second slot is numeric and already as long as
                                                // the end value, so that slot will not be padded.
                                                if (i == str.Length - 1)
                                                {
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.SetSN();
                                                }
                                                else if (str.Length == 2)
                                                {
                                                    if (str[1] != "")
                                                    {
                                                        if (IsFloat(str[1]))
                                                        {
                                                            if (this.NupCount_Value.Value.ToString().Length == str[1].Length)
                                                            {
                                                                _curGText.SetSN();
                                                            }
                                                        }
                                                    }
                                                }

                                                // The selection built above is cleared before the
                                                // next slot is handled.
                                                _curGText._urSelectedRange.Clear();
                                                break;
                                            case 2:
                                                GText.CheckAddCharRet = false;
                                                // Case 2 inserts two zeros with the same checks and
                                                // counting as case 1.
                                                _curGText.OnChar((uint)((byte)48), 1, 0, null, null);
                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    _curGText._ciCurrent.SubIndex = tempSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                GText.InsertZeroNum[_nCurrentPage][i] = (Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][i].ToString())) + 1;
                                                // The caret steps back one place between the two
                                                // inserts, and CheckAddCharRet is read after each
                                                // one; each successful insert adds one to
                                                // InsertZeroNum.
                                                _curGText._ciCurrent.SubIndex -= 1;
                                                _curGText.OnChar((uint)((byte)48), 1, 0, null, null);

                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    _curGText._ciCurrent.SubIndex = tempSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                GText.InsertZeroNum[_nCurrentPage][i] = (Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][i].ToString())) + 1;

                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // Two inserted zeros widen the selection by one more
                                                // than the range's original width from the caret.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex + 1 + Math.Abs(_curGText._lsSNRange[i].EndSubIndex - _curGText._lsSNRange[i].StartSubIndex);
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                if (i == str.Length - 1)
                                                {
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.SetSN();
                                                }
                                                else if (str.Length == 2)
                                                {
                                                    if (str[1] != "")
                                                    {
                                                        if (IsFloat(str[1]))
                                                        {
                                                            if (this.NupCount_Value.Value.ToString().Length == str[1].Length)
                                                            {
                                                                _curGText.SetSN();
                                                            }
                                                        }
                                                    }
                                                }
                                                _curGText._urSelectedRange.Clear();


                                                break;
                                        }
                                    }
                                    else if (GText.DigitTypeRecord[_nCurrentPage] == 0)
                                    {
                                        // In this mode the zeros go into a copy of the current
                                        // text made with Copy, which also gets the current text's
                                        // PageValidSize; the caret moved below belongs to that
                                        // copy.
                                        GText gText = (GText)_curGText.Copy();
                                        gText.PageValidSize = _curGText.PageValidSize;
                                        int add0count = NupCount_Value.Value.ToString().Length - str[i].Length;

                                        gText._ciCurrent.ParagraphIndex = gText._lsSNRange[i].EndParagraphIndex;
                                        gText._ciCurrent.SubIndex = Math.Min(gText._lsSNRange[i].EndSubIndex, gText._lsSNRange[i].StartSubIndex);


                                        switch (add0count)
                                        {
                                            case 1:
                                                GText.CheckAddCharRet = false;
                                                // RowItem.NotSetCaret is raised and
                                                // RowItem.SetLength lowered only around AddChar, and
                                                // both are restored on success and in the catch
                                                // block.
                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;

                                                

                                                try
                                                {
                                                    
                                                    gText.AddChar('0');
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    gText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    gText._ciCurrent.SubIndex = tempSubIndex;
                                                    gText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 清除序号
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.InvalidatePage();
                                                    MessageBox.Show(ex.Message);
                                                    return false;
                                                }

                                                break;
                                            case 2:
                                                GText.CheckAddCharRet = false;
                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;
                                                try
                                                {
                                                    gText.AddChar('0');
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    gText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    gText._ciCurrent.SubIndex = tempSubIndex;
                                                    gText._lsSNRange.Clear();
                                                    gText.CleearSN(2); // 清除序号
                                                    RowItem.SetLength = true;
                                                    RowItem.NotSetCaret = false;
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.InvalidatePage();
                                                    MessageBox.Show(ex.Message);
                                                    return false;
                                                }
                                                // For the second zero, the copy's caret steps back
                                                // one place and the flags are raised again around
                                                // the next AddChar.
                                                gText._ciCurrent.SubIndex -= 1;

                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;
                                                try
                                                {
                                                    gText.AddChar('0');
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    gText._ciCurrent.ParagraphIndex = tempParaIndex;
                                                    gText._ciCurrent.SubIndex = tempSubIndex;
                                                    gText._lsSNRange.Clear();
                                                    gText.CleearSN(2); // 清除序号
                                                    RowItem.SetLength = true;
                                                    RowItem.NotSetCaret = false;
                                                    this.nupcountvalue_Bel = false;
                                                    this.NupCount_Value.Value = 0;
                                                    this.nupcountvalue_value = 0;
                                                    this.nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.InvalidatePage();
                                                    MessageBox.Show(ex.Message);
                                                    return false;
                                                }

                                                break;
                                        }
                                    }
                                }
                                // The digits read from the ranges are parsed, not any padded text,
                                // so added leading zeros do not change the value.
                                number[i] = Convert.ToInt32(str[i].Trim());
                            }
                            else if (IsLetter(str[i]))
                            {
                                // For letters, the value is the index cb_letter.FindString reports
                                // for the slot text with start index 0, the same kind of index as
                                // cb_letter.SelectedIndex used below.
                                number[i] = cb_letter.FindString(str[i], 0);
                            }
                            else
                            {
                                // Text that is neither numeric nor letters gets the same message
                                // as a missing text, and the same reset, with the selection
                                // cleared as well.
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "当前段无序号或者序号不是数字", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_EN)
                                {
                                    MessageBox.Show(this, "No sequence or Not digit sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                this.nupcountvalue_Bel = false;
                                this.NupCount_Value.Value = 0;
                                this.nupcountvalue_value = 0;
                                this.nupcountvalue_Bel = true;
                                _curGText._lsSNRange.Clear();
                                _curGText.CleearSN(2);
                                GText.nupcountvalue[_nCurrentPage] = 0;

                                GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                GText.InsertZeroNum[_nCurrentPage][1] = 0;

                                _curGText._urSelectedRange.Clear();
                                _curGText.InvalidatePage();
                                return false;
                            }
                        }
                    }

                    // Letter mode counts from the first slot up to the letter picked in cb_letter.
                    // Example: a first letter at index 0 and index 5 selected give 5 - 0 + 1 = 6.
                    if (this.rb_letter.Checked)
                    {
                        GText.nupcountvalue[_nCurrentPage] = cb_letter.SelectedIndex - number[0] + 1;
                    }
                    else
                    {
                        // Digit mode counts from the start value up to NupCount_Value, inclusive,
                        // and with two slots the larger start is used. Example: end 20 and start 7
                        // give 14, and slots 3 and 5 with end 10 give 10 - 5 + 1 = 6. With more
                        // than two slots the stored count is left as it was.
                        if (number.Length == 2)
                            GText.nupcountvalue[_nCurrentPage] = (int)NupCount_Value.Value - Math.Max(number[0], number[1]) + 1;
                        else if (number.Length == 1)
                            GText.nupcountvalue[_nCurrentPage] = (int)NupCount_Value.Value - number[0] + 1;
                    }
                }
            } 
            return true;
        }
        /// <summary>
        /// Has no body, so a change to NupCount_Value does nothing through this handler.
        /// </summary>
        private void NupCount_Value_ValueChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Switches input to numbers by enabling NupCount_Value and cb_numtype and disabling
        /// cb_letter. Both guard flags are lowered while the controls change and raised afterwards.
        /// It acts only when this button becomes checked, so the event raised when it is unchecked
        /// is ignored.
        /// </summary>
        private void rb_digit_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_digit.Checked)
            {
                letter_Bel = false;
                nupcountvalue_Bel = false;
                this.NupCount_Value.Enabled = true;
                this.cb_numtype.Enabled = true;
                this.cb_letter.Enabled = false;
                nupcountvalue_Bel = true;
                letter_Bel = true;
            }
        }

        /// <summary>
        /// Mirror of rb_digit_CheckedChanged for letters: enables cb_letter and disables the number
        /// controls, with the same flag handling, and acts only when the button becomes checked.
        /// </summary>
        private void rb_letter_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_letter.Checked)
            {
                letter_Bel = false;
                nupcountvalue_Bel = false;
                this.NupCount_Value.Enabled = false;
                this.cb_numtype.Enabled = false;
                this.cb_letter.Enabled = true;
                nupcountvalue_Bel = true;
                letter_Bel = true;
            }
        }
	}
}
