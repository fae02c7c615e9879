/*
 * Handles three groups of controls on the main form: auto page length with centring, the choice of
 * which pages a manual setting covers, and the numbering panel that counts labels for the current
 * page. The auto-length handler resets each chosen page's length to autolen, stretches it for
 * texts wider than autoreallen, clones the shared _pgSetup into the page and centres every text by
 * dragging it. fun_nupvaluechange reads the digits or letters in the current text's numbering
 * ranges, checks the end value against the start value, pads a shorter number with up to two
 * leading zeros and stores a label count for the current page. State is shared through static
 * arrays on RowItem and GText indexed by page, and through the flags nupcountvalue_Bel and
 * letter_Bel, which the handlers lower while they change controls themselves. The numbering
 * method's error paths zero the page's count and zero tallies and, where there is a current text,
 * drop its numbering ranges.
 */
using System;
using PageSetup;
using System.Windows.Forms;
using MyGraphics;
using ElnoRa;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using FileTypeRegist;
using PrintSetup;
namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Form's constructor and functions definition

        /// <summary>
        /// Fits page length to the text width and centres the text. Index 0 handles all pages, 1
        /// the current page, and 2 the current page and those after it.
        /// </summary>
        private void cb_autoselect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // AutoLength is set before any _bInitializing check, so a selection made during setup
            // still switches the page setup into auto length. cb_select_SelectedIndexChanged is
            // the handler that turns it back off.
            _pgSetup.AutoLength = true;

            // mm is used only as the index over RowItem.selectauto in the first branch.
            int mm = 0;

            // Indexes other than 0, 1 and 2, such as -1 when the selection is cleared, match no
            // branch and only leave AutoLength set.
            if (cb_autoselect.SelectedIndex == 0)
            {
                // Skipped while _bInitializing is set, so setting the selection during setup does
                // not lay out the pages.
                if (_bInitializing != true)
                {
                    // Every page is marked in RowItem.selectauto. This loop runs to that array's
                    // own length, which is a separate bound from the _pageItems count used by the
                    // layout loop below.
                    for (mm = 0; mm < RowItem.selectauto.Length; mm++)
                    {
                        RowItem.selectauto[mm] = 1;
                    }

                    // _pgSetup is shared and its length is rewritten for each page, so when this
                    // loop ends it still holds the length worked out for the last page.
                    for (int i = 0; i < _pageItems.Count; i++)
                    {
                        // The length is reset to the base length for every page; otherwise the
                        // previous page's stretched length would carry over.
                        _pgSetup.PageSize.Length = autolen;
                        // Each page entry is cast to GPageItem, so every element of _pageItems
                        // must be one.
                        GPageItem item = (GPageItem)_pageItems[i];
                        // Cloning here, before any text is seen, means a page without any text
                        // keeps the base length autolen.
                        item.PageSetup = _pgSetup.Clone();

                        foreach (GBase objItem in item.GraphicsItems)
                        {
                            // Only text objects are centred or measured; other graphics items on
                            // the page keep their place and have no effect on the page length.
                            if (objItem.ObjectID == ObjectIDs.idText)
                            {
                                GText text = (GText)objItem;
                                // The alignment each text had before is replaced by centre
                                // alignment.
                                text.textalign = TextAlign.FormatAlignCenter;

                                // The width is compared as an integer; any width up to and
                                // including autoreallen leaves the length at autolen.
                                int formatWidth0 = text.Width;

                                if (formatWidth0 > autoreallen)
                                {
                                    // Worked example: autolen 30, autoreallen 100 and text width
                                    // 140 give 30 + 40 / 4 + 0.5 = 40.5. Each wider text
                                    // overwrites the length, so the last such text on the page
                                    // decides it.
                                    _pgSetup.PageSize.Length = autolen + (formatWidth0 - autoreallen) / 4.0f + 0.5f;
                                }

                                // The page setup is applied before margin, offset and valid size
                                // are copied to the text, because those are read back from the
                                // page.
                                item.PageSetup = _pgSetup.Clone();
                                text.PageMargin = item.PageMargin;
                                // PageOffset takes the top-left corner of the page rectangle.
                                text.PageOffset = item.PageRect.Location;
                                text.PageValidSize = item.PageValidSize;

                                if (text.textalign == TextAlign.FormatAlignCenter)
                                {
                                    // A double-line text gets a separate offset for each of its
                                    // two paragraphs, because each offset is worked out from that
                                    // paragraph's own width rather than from the whole text's
                                    // width.
                                    if (text.isDline == true && text.isDline == true)
                                    {
                                        // Offset is the centred x of the paragraph minus its
                                        // current x, since the Position.X terms cancel. With page
                                        // x 10, AppendWidth 0, width 200 and a paragraph 120 wide
                                        // at x 30, this gives 10 + 40 + 0.5 - 30 = 20.5, stored as
                                        // 20. Both paragraphitem[0] and [1] must exist.
                                        text.doublelineOffsetWidth[0] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));

                                        text.doublelineOffsetWidth[1] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                    }
                                    // Drags the text by the gap between the centred left edge and
                                    // its current x. The cast truncates the fraction toward zero.
                                    text.EndDrag((int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2.0f) - text.Position.X), 0);
                                }
                                else if (text.textalign == TextAlign.FormatAlignLeft)
                                {
                                    // For left alignment both double-line offsets are zeroed and
                                    // the text is dragged by zero in both directions, so it stays
                                    // where it is.
                                    if (text.isDline == true)
                                    {
                                        text.doublelineOffsetWidth[0] = 0;
                                        text.doublelineOffsetWidth[1] = 0;
                                    }

                                    text.EndDrag(0, 0);
                                }
                            }
                        }
                    }

                    // Repainting and refocusing come only after every page has been laid out, once
                    // for the whole pass.
                    pnlView.Invalidate();
                    SetFocus2View();
                    // _curGText can be null when no text is being edited, so ReFocus is guarded.
                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                    // After all pages are laid out, the current page is set again with its
                    // unchanged index _nCurrentPage.
                    SetCurrentPage(_nCurrentPage);
                }
            }
            else if (cb_autoselect.SelectedIndex == 1)
            {
                // Unlike branches 0 and 2, the focus steps at the end of this branch sit outside
                // this check and run even while _bInitializing is set, and SetCurrentPage is not
                // called here.
                if (_bInitializing != true)
                {
                    // This branch computes the length from all texts first and applies it
                    // afterwards, so the page setup is cloned once for the page.
                    _pgSetup.PageSize.Length = autolen;
                    // Every text on the current page is set to centre here, and that alignment is
                    // what the second loop tests when it positions the texts.
                    foreach (GBase objItem in ((GPageItem)_pageItems[_nCurrentPage]).GraphicsItems)
                    {
                        if (objItem.ObjectID == ObjectIDs.idText)
                        {
                            GText text = (GText)objItem;
                            text.textalign = TextAlign.FormatAlignCenter;

                            int formatWidth0 = text.Width;

                            // As in the all-pages branch the last wide text wins, not the widest.
                            // With autolen 30 and autoreallen 100, widths 140 and then 120 end at
                            // 30 + 20 / 4 + 0.5 = 35.5.
                            if (formatWidth0 > autoreallen)
                            {
                                _pgSetup.PageSize.Length = autolen + (formatWidth0 - autoreallen) / 4.0f + 0.5f;
                            }
                        }
                    }


                    // Marks RowItem.currentpage, while the layout below works on _nCurrentPage.
                    RowItem.selectauto[RowItem.currentpage] = 1;

                    // Runs once, for _nCurrentPage only.
                    for (int i = _nCurrentPage; i < _nCurrentPage + 1; i++)
                    {
                        // The page takes a single clone of the length worked out above, so all its
                        // texts are positioned against the same setup.
                        GPageItem item = (GPageItem)_pageItems[i];
                        item.PageSetup = _pgSetup.Clone();

                        foreach (GBase objItem in item.GraphicsItems)
                        {
                            if (objItem.ObjectID == ObjectIDs.idText)
                            {
                                GText text = (GText)objItem;
                                // Margin, offset and valid size are read after the single clone,
                                // so each text sees the page's final size.
                                text.PageMargin = item.PageMargin;
                                text.PageOffset = item.PageRect.Location;
                                text.PageValidSize = item.PageValidSize;

                                if (text.textalign == TextAlign.FormatAlignCenter)
                                {
                                    if (text.isDline == true && text.isDline == true)
                                    {
                                        text.doublelineOffsetWidth[0] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));

                                        text.doublelineOffsetWidth[1] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                    }

                                    // The drag moves the text's left edge to Offset.X +
                                    // AppendWidth + (page width - text width) / 2. With offset 10,
                                    // AppendWidth 0, page width 200 and a text 80 wide at x 40,
                                    // the drag is 10 + 60 - 40 = 30.
                                    text.EndDrag((int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2.0f) - text.Position.X), 0);
                                }
                                else if (text.textalign == TextAlign.FormatAlignLeft)
                                {
                                    // As in the all-pages branch, left alignment zeroes both
                                    // double-line offsets and leaves the text in place.
                                    if (text.isDline == true)
                                    {
                                        text.doublelineOffsetWidth[0] = 0;
                                        text.doublelineOffsetWidth[1] = 0;
                                    }

                                    text.EndDrag(0, 0);
                                }

                            }
                        }
                    }

                    // Only the view is repainted; the current page is not set again in this
                    // branch.
                    pnlView.Invalidate();
                }

                // These focus steps run even while _bInitializing is set.
                SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }
            }
            else if (cb_autoselect.SelectedIndex == 2)
            {
                if (_bInitializing != true)
                {
                    // Pages before RowItem.currentpage keep their mark and their length.
                    for (int i = RowItem.currentpage; i < RowItem.selectauto.Length; i++)
                    {
                        RowItem.selectauto[i] = 1;
                    }

                    // Layout starts at the static RowItem.currentpage and runs to the last page;
                    // if that index is at or past _pageItems.Count, no page is laid out, though
                    // the marks above may still be set.
                    for (int i = RowItem.currentpage; i < _pageItems.Count; i++)
                    {
                        _pgSetup.PageSize.Length = autolen;
                        GPageItem item = (GPageItem)_pageItems[i];
                        item.PageSetup = _pgSetup.Clone();

                        foreach (GBase objItem in item.GraphicsItems)
                        {
                            if (objItem.ObjectID == ObjectIDs.idText)
                            {
                                GText text = (GText)objItem;
                                text.textalign = TextAlign.FormatAlignCenter;

                                int formatWidth0 = text.Width;

                                if (formatWidth0 > autoreallen)
                                {
                                    _pgSetup.PageSize.Length = autolen + (formatWidth0 - autoreallen) / 4.0f + 0.5f;
                                }

                                // The page is recloned after each text, so each text's margin,
                                // offset and valid size come from the setup as it stands when that
                                // text is reached.
                                item.PageSetup = _pgSetup.Clone();
                                text.PageMargin = item.PageMargin;
                                text.PageOffset = item.PageRect.Location;
                                text.PageValidSize = item.PageValidSize;

                                if (text.textalign == TextAlign.FormatAlignCenter)
                                {
                                    if (text.isDline == true && text.isDline == true)
                                    {
                                        text.doublelineOffsetWidth[0] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[0].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[0].Location.X - text.Position.X));

                                        text.doublelineOffsetWidth[1] = (int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.paragraphitem[1].Width) / 2.0f + 0.5f)
                                        - text.Position.X - (text.paragraphitem[1].Location.X - text.Position.X));
                                    }
                                    // The same centring drag as in the other branches, applied to
                                    // every text on each page from the start page on.
                                    text.EndDrag((int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - text.Width) / 2.0f) - text.Position.X), 0);
                                }
                                else if (text.textalign == TextAlign.FormatAlignLeft)
                                {
                                    if (text.isDline == true)
                                    {
                                        text.doublelineOffsetWidth[0] = 0;
                                        text.doublelineOffsetWidth[1] = 0;
                                    }

                                    text.EndDrag(0, 0);
                                }
                            }
                        }
                    }

                    pnlView.Invalidate();
                    SetFocus2View();
                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                    // As in the all-pages branch, the current page is set again with its unchanged
                    // index once all the pages are done.
                    SetCurrentPage(_nCurrentPage);
                }
            }
        }

        /// <summary>
        /// Turns auto length off. Only the third choice enables the range boxes tbfirst and tbend
        /// and their labels.
        /// </summary>
        private void cb_select_SelectedIndexChanged(object sender, EventArgs e)
        {
            _pgSetup.AutoLength = false;
            // Indexes 0 and 1, and -1 when nothing is selected, all fall to the else branch and
            // disable the range inputs.
            if (cb_select.SelectedIndex == 2)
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
        /// Works out how many labels the numbering on the current page yields, and pads the running
        /// number with zeros to the end value's width. Returns false after reporting an error and
        /// clearing the page's numbering. It also returns true when a zero could not be inserted,
        /// after the same clearing.
        /// </summary>
        private bool fun_nupvaluechange()
        {
            GPageItem item1;
            int Max_Index;
            int ii;
            int jj;
            // jjNum holds the digit-mode count; jj is used first as the character index and later
            // reused for the letter-mode count.
            int jjNum = 0;

            // Without a current text there is nothing to number, so this page's counters are
            // zeroed and false is returned.
            if (_curGText == null)
            {
                // A Language other than Chinese or English shows no message, but the counters
                // below are still cleared and false is still returned.
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "当前段无序号或者序号不是数字", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    MessageBox.Show(this, "No sequence or Not digit sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // The stored end value nupcountvalue_value is zeroed along with the control, so a
                // later restore from it also gives 0.
                nupcountvalue_Bel = false;
                NupCount_Value.Value = 0;
                nupcountvalue_value = 0;
                nupcountvalue_Bel = true;
                // GText.nupcountvalue and GText.InsertZeroNum are static and indexed by page, so
                // only this page's entries are reset. InsertZeroNum holds two zero tallies per
                // page, one for each of up to two numbers.
                GText.nupcountvalue[_nCurrentPage] = 0;
                GText.InsertZeroNum[_nCurrentPage][0] = 0;
                GText.InsertZeroNum[_nCurrentPage][1] = 0;
                return false;
            }
            else
            {
                // The current page is searched for the very object held in _curGText. If that text
                // is not on this page, tmp2 stays null and the method returns true without
                // counting.
                item1 = (GPageItem)_pageItems[_nCurrentPage];
                Max_Index = item1.GraphicsItems.Count;
                string[] tmp2 = null;

                for (ii = 0; ii < Max_Index; ii++)
                {
                    GBase obj = (GBase)item1.GraphicsItems[ii];
                    if (obj.ObjectID == ObjectIDs.idText && ReferenceEquals(obj, _curGText))
                    {
                        GText text = (GText)obj;

                        // Only the numbering ranges of the current text are read.
                        tmp2 = new string[text._lsSNRange.Count];
                        // nRange starts at -1 and is raised before it is used, so it matches the
                        // range's position in the list.
                        int nRange = -1;
                        foreach (UpdateRange b in text._lsSNRange)
                        {
                            nRange++;
                            // Characters are taken only from the range's end paragraph and end
                            // row, so each range is read as lying within that one row.
                            CharItem[] charitems1 = text.paragraphitem[b.EndParagraphIndex].GetRowCharItems(b.EndRowIndex);
                            // A range whose row is shorter than EndSubIndex + 1 is skipped, and
                            // its slot stays null.
                            if (charitems1.Length >= b.EndSubIndex + 1)
                            {
                                // StartSubIndex is exclusive. With Start 3 and End 6, the
                                // characters 4, 5 and 6 are read. When Start is not below End,
                                // only the character at End is read.
                                for (jj = Math.Min(b.StartSubIndex + 1, b.EndSubIndex); jj <= b.EndSubIndex; jj++)
                                {
                                    // With exactly two ranges, each number goes to its own slot, in
                                    // range order. Any other count concatenates every range into
                                    // slot 0.
                                    if (tmp2.Length == 2)
                                    {
                                        // A null slot concatenates as an empty string, so the
                                        // first character starts the number.
                                        tmp2[nRange] += charitems1[jj].Data.ToString();
                                    }
                                    else
                                    {
                                        // Since ranges are split into slots only when there are
                                        // exactly two, only slots 0 and 1 can ever hold text. This
                                        // keeps the kk index used with InsertZeroNum at 0 or 1.
                                        tmp2[0] += charitems1[jj].Data.ToString();
                                    }
                                }
                            }
                            
                        }
                    }
                }

                // An empty range list gives a zero-length tmp2 and skips the counting, so the
                // method returns true without changing the page's count.
                if ((tmp2 != null)&&(tmp2.Length != 0))
                {
                    // lll holds the parsed value of each slot; a slot that is skipped keeps the
                    // value 0.
                    int[] lll = new int[tmp2.Length];
                    Array.Clear(lll, 0, lll.Length);


                    for (int kk = 0; kk < tmp2.Length; kk++)
                    {
                        // Null or empty slots, such as those left by a range whose row was too
                        // short, are skipped without an error.
                        if (!string.IsNullOrEmpty(tmp2[kk]))
                        {
                            // The end-value check and zero padding are reached only by slots that
                            // pass IsFloat; letter slots bypass both.
                            if (IsFloat(tmp2[kk]))
                            {
                                int fnSelectedIndex;
                                int fnParagraphIndex;

                                // The caret is saved once per slot, so each failure path puts it
                                // back where it was when this slot's pass began.
                                fnSelectedIndex = _curGText._ciCurrent.SubIndex;
                                fnParagraphIndex = _curGText._ciCurrent.ParagraphIndex;

                                // The end value must be greater than the start value. Otherwise
                                // the previous end value is restored and the numbering on this
                                // page is cleared.
                                if (NupCount_Value.Value <= NupCount_SValue.Value)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "结束序号值必须大于当前起始序号值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "End sequence must be greater than Start sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }

                                    // nupcountvalue_Bel is lowered around every programmatic
                                    // change of NupCount_Value and raised again after.
                                    nupcountvalue_Bel = false;
                                    // The control goes back to nupcountvalue_value, the last
                                    // stored end value, which this path leaves unchanged.
                                    NupCount_Value.Value = nupcountvalue_value;
                                    nupcountvalue_Bel = true;

                                    _curGText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                    _curGText._ciCurrent.SubIndex = fnSelectedIndex;
                                    // The ranges are dropped and CleearSN(2) is called before the
                                    // counters are zeroed, so no numbering is left on the text
                                    // after a rejected end value.
                                    _curGText._lsSNRange.Clear();
                                    _curGText.CleearSN(2);

                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                    _curGText.InvalidatePage();
                                    return false;
                                }

                                // Padding is needed only when the end value has more digits than
                                // the current number. With number 7 and end 120 the difference is
                                // 2, so two zeros are inserted, giving 007.
                                if (NupCount_Value.Value.ToString().Length > tmp2[kk].Length)
                                {
                                    // Padding is done only when this page's digit type is 1 or 0;
                                    // any other recorded type inserts nothing but still has its
                                    // count taken.
                                    if (GText.DigitTypeRecord[_nCurrentPage] == 1)
                                    {

                                        // Any existing selection is emptied before the caret is
                                        // moved and the zeros are typed.
                                        _curGText._urSelectedRange.Clear();
                                        int iLen;
                                        // iLen is the shortfall in digits between the end value
                                        // and the number: end 50 against number 7 gives 2 - 1 = 1.
                                        iLen = NupCount_Value.Value.ToString().Length - tmp2[kk].Length;
                                        // The caret goes into the range's end paragraph, the same
                                        // paragraph the digits were read from.
                                        _curGText._ciCurrent.ParagraphIndex = _curGText._lsSNRange[kk].EndParagraphIndex;
                                        // The caret goes to the lower of the two indexes, the
                                        // position just before the number's first digit, so the
                                        // zero lands in front of it.
                                        _curGText._ciCurrent.SubIndex = Math.Min(_curGText._lsSNRange[kk].EndSubIndex, _curGText._lsSNRange[kk].StartSubIndex);

                                        // Only differences of 1 and 2 are handled; a wider gap
                                        // inserts nothing.
                                        switch (iLen)
                                        {
                                            case 1:
                                                // The flag is lowered before the call, so a true
                                                // afterwards can only have been set during this
                                                // OnChar.
                                                GText.CheckAddCharRet = false;
                                                _curGText.OnChar('0', 1, 0, null, null);

                                                // When CheckAddCharRet comes back true, the page's
                                                // numbering is cleared and the method still returns
                                                // true.
                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    _curGText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                // Counts the zeros inserted in front of number kk on
                                                // this page.
                                                GText.InsertZeroNum[_nCurrentPage][kk] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][kk].ToString()) + 1;

                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // The selection runs from one before the caret to
                                                // the range width past it. It has to be in place
                                                // when SetSN runs, and it is cleared right after.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex +
                                                    Math.Abs(_curGText._lsSNRange[kk].EndSubIndex - _curGText._lsSNRange[kk].StartSubIndex);
                                                // Example: with the caret at 4 and a range from 3 to
                                                // 6, the width is 3 and the selection runs from 3 to
                                                // 7.
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                // After the last number, the old ranges are dropped
                                                // and SetSN runs again.
                                                if (kk == tmp2.Length - 1)
                                                {
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.SetSN();
                                                }
                                                else
                                                {
                                                    // If the second number already has the end value's
                                                    // width, its own pass inserts nothing, so SetSN is
                                                    // called for it here.
                                                    if ((tmp2.Length == 2) && (tmp2[1] != "") && (IsFloat(tmp2[1])))
                                                    {
                                                        if (NupCount_Value.Value.ToString().Length == tmp2[1].Length)
                                                        {
                                                            _curGText.SetSN();
                                                        }
                                                    }
                                                }
                                                // The selection is emptied on every pass through
                                                // this case, whether or not SetSN ran.
                                                _curGText._urSelectedRange.Clear();
                                                break;

                                            case 2:
                                                GText.CheckAddCharRet = false;
                                                // The first zero goes in just as in the one-zero
                                                // case, with the same failure handling.
                                                _curGText.OnChar('0', 1, 0, null, null);
                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    _curGText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                GText.InsertZeroNum[_nCurrentPage][kk] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][kk].ToString()) + 1;

                                                // Steps the caret back one, so the second zero goes
                                                // in at the same place as the first.
                                                _curGText._ciCurrent.SubIndex -= 1;
                                                _curGText.OnChar('0', 1, 0, null, null);
                                                // The flag is not lowered again before this check;
                                                // it must still be false, since a true after the
                                                // first OnChar has already returned.
                                                if (GText.CheckAddCharRet == true)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    _curGText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText.InvalidatePage();
                                                    return true;
                                                }

                                                // The second zero is counted separately, so this
                                                // slot rises by 2 in this case.
                                                GText.InsertZeroNum[_nCurrentPage][kk] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][kk].ToString()) + 1;

                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // One more is added to the end index than in the
                                                // one-zero case, matching the caret's step back.
                                                // With the caret at 3 and a range from 3 to 6 the
                                                // selection runs from 2 to 7.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex + 1 +
                                                    Math.Abs(_curGText._lsSNRange[kk].EndSubIndex - _curGText._lsSNRange[kk].StartSubIndex);
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                if (kk == tmp2.Length - 1)
                                                {
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.SetSN();
                                                }
                                                else
                                                {
                                                    if ((tmp2.Length == 2) && (tmp2[1] != "") && (IsFloat(tmp2[1])))
                                                    {
                                                        if (NupCount_Value.Value.ToString().Length == tmp2[1].Length)
                                                        {
                                                            _curGText.SetSN();
                                                        }
                                                    }
                                                }

                                                _curGText._urSelectedRange.Clear();

                                                break;

                                            // Shortfalls of 3 or more fall here and leave the
                                            // number unpadded, though its count is still taken
                                            // below.
                                            default:
                                                break;
                                        }
                                    }
                                    else if (GText.DigitTypeRecord[_nCurrentPage] == 0)
                                    {
                                        // For digit type 0, the zeros are added with AddChar to a
                                        // copy of the text rather than with OnChar on the current
                                        // one.
                                        GText copyText;
                                        copyText = (GText)_curGText.Copy();

                                        // The copy is given the current text's valid size before
                                        // any character is added to it.
                                        copyText.PageValidSize = _curGText.PageValidSize;

                                        int iLen;
                                        iLen = NupCount_Value.Value.ToString().Length - tmp2[kk].Length;
                                        copyText._ciCurrent.ParagraphIndex = copyText._lsSNRange[kk].EndParagraphIndex;
                                        copyText._ciCurrent.SubIndex = Math.Min(copyText._lsSNRange[kk].EndSubIndex, copyText._lsSNRange[kk].StartSubIndex);

                                        // Only shortfalls of 1 and 2 have a case here and there is
                                        // no default, so any other shortfall adds nothing.
                                        switch (iLen)
                                        {
                                            case 1:

                                                GText.CheckAddCharRet = false;
                                                // NotSetCaret and SetLength are changed only around
                                                // AddChar. They are put back both on success and in
                                                // the catch, so a throw does not leave them changed.
                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;

                                                try
                                                {
                                                    // A throw from AddChar clears the page's numbering,
                                                    // shows the message and returns false.
                                                    copyText.AddChar('0');  
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // On a throw, the saved caret is written back to the
                                                    // copy, and the ranges of both the copy and the
                                                    // current text are cleared.
                                                    copyText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    copyText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    copyText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.InvalidatePage();
                                                    // The exception's own message is shown, with no
                                                    // choice of language as in the other error paths.
                                                    MessageBox.Show(ex.Message);
                                                    return false;
                                                }

                                                // Unlike digit type 1, this path neither adds to
                                                // InsertZeroNum nor calls SetSN.
                                                break;

                                            case 2:

                                                GText.CheckAddCharRet = false;
                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;

                                                try
                                                {
                                                    copyText.AddChar('0');
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    copyText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    copyText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    copyText._lsSNRange.Clear();
                                                    copyText.CleearSN(2);
                                                    RowItem.SetLength = true;
                                                    RowItem.NotSetCaret = false;
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2);
                                                    _curGText.InvalidatePage();
                                                    MessageBox.Show(ex.Message);
                                                    return false;
                                                }

                                                // Steps the copy's caret back one, so the second
                                                // zero goes in at the same place.
                                                copyText._ciCurrent.SubIndex -= 1;
                                                RowItem.NotSetCaret = true;
                                                RowItem.SetLength = false;

                                                try
                                                {
                                                    copyText.AddChar('0');
                                                    RowItem.NotSetCaret = false;
                                                    RowItem.SetLength = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    copyText._ciCurrent.ParagraphIndex = fnParagraphIndex;
                                                    copyText._ciCurrent.SubIndex = fnSelectedIndex;
                                                    copyText._lsSNRange.Clear();
                                                    copyText.CleearSN(2);
                                                    RowItem.SetLength = true;
                                                    RowItem.NotSetCaret = false;
                                                    nupcountvalue_Bel = false;
                                                    NupCount_Value.Value = 0;
                                                    nupcountvalue_value = 0;
                                                    nupcountvalue_Bel = true;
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

                                // The count is taken from the number as read before padding, and
                                // leading zeros do not change the parsed value.
                                lll[kk] = Convert.ToInt32(tmp2[kk].Trim());
                            }
                            else if (IsLetter(tmp2[kk]))
                            {
                                // FindString returns -1 when no item begins with the letters.
                                lll[kk] = cb_letter.FindString(tmp2[kk], 0);
                            }
                            else
                            {
                                // Text that is neither a number nor letters is an error. The end
                                // value, ranges, page counters and zero tallies are cleared and
                                // false is returned.
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "当前段无序号或者序号不是数字", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "No sequence or Not digit sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }

                                nupcountvalue_Bel = false;
                                NupCount_Value.Value = 0;
                                nupcountvalue_value = 0;
                                nupcountvalue_Bel = true;
                                _curGText._lsSNRange.Clear();
                                _curGText.CleearSN(2);
                                GText.nupcountvalue[_nCurrentPage] = 0;
                                GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                // Of all the error paths, only this one also empties the selected
                                // range.
                                _curGText._urSelectedRange.Clear();
                                _curGText.InvalidatePage();
                                return false;
                            }
                        }
                    }

                    // Letter mode counts from slot 0 alone, even with two ranges, and does not
                    // read the end value.
                    if (rb_letter.Checked == true)
                    {
                        // In letter mode, count = selected letter index - start index + 1. A start
                        // at index 2 and a selection at 5 give 4 labels.
                        jj = cb_letter.SelectedIndex - lll[0];
                        jj += 1;
                        GText.nupcountvalue[_nCurrentPage] = jj;
                    }
                    else
                    {
                        // Three or more ranges make lll that long, so neither branch matches and
                        // this page's count keeps its earlier value.
                        if (lll.Length == 2)
                        {
                            // In digit mode with two numbers, counting starts from the larger one:
                            // numbers 7 and 9 with end 20 give 20 - 9 + 1 = 12. An empty slot
                            // counts as 0.
                            jjNum = (int)NupCount_Value.Value - Math.Max(lll[0], lll[1]);
                            jjNum += 1;
                            GText.nupcountvalue[_nCurrentPage] = jjNum;
                        }
                        else if (lll.Length == 1)
                        {
                            // A single number 7 with end 120 gives 120 - 7 + 1 = 114 labels.
                            jjNum = (int)NupCount_Value.Value - lll[0];
                            jjNum += 1;
                            GText.nupcountvalue[_nCurrentPage] = jjNum;
                        }
                    }

                }
            }

            // Also reached when the page has no text or the last text has no numbering range;
            // nothing is counted then.
            return true;
        }

        private void NupCount_Value_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// In digit numbering, the end value and number type are usable and the letter list is not.
        /// </summary>
        private void rb_digit_CheckedChanged(object sender, EventArgs e)
        {
            // The handler acts only when the button becomes checked; a change that clears it
            // leaves every control as it is.
            if (rb_digit.Checked == true)
            {               
                // Both flags are lowered while the controls switch over, and raised again after.
                letter_Bel = false;
                nupcountvalue_Bel = false;
                NupCount_Value.Enabled = true;
                cb_numtype.Enabled = true;
                cb_letter.Enabled = false;
                nupcountvalue_Bel = true;
                letter_Bel = true;
            }
        }

        /// <summary>
        /// In letter numbering, only the letter list is usable.
        /// </summary>
        private void rb_letter_CheckedChanged(object sender, EventArgs e)
        {
            // The letter list is enabled and the end value and number type disabled, the reverse
            // of digit mode, under the same lowered flags.
            if (rb_letter.Checked == true)
            {
                letter_Bel = false;
                nupcountvalue_Bel = false;
                NupCount_Value.Enabled = false;
                cb_numtype.Enabled = false;
                cb_letter.Enabled = true;
                nupcountvalue_Bel = true;
                letter_Bel = true;
            }
        }
    #endregion
	}

}
