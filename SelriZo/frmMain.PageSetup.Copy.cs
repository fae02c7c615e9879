/*
 * Pushes the form's shared page setup `_pgSetup` into the page items and keeps the toolbar
 * controls in step with it. The refresh methods clone `_pgSetup` into one page, a range of pages
 * or all pages. They restack each page vertically by its index, copy the page's offset, margin and
 * valid size into every text item, then repaint and reset the scroll range.
 * `RefreshCurrentPageSetup` instead computes an automatic length for the current page from its
 * text extents and realigns centered and left-aligned text. `SetDefaultPageSetup` and
 * `SetPageSetup` load the format, width, length and serial-number controls, detaching handlers or
 * lowering the `*_Bel` flags and raising `_bInitializing` around the programmatic assignments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using MyGraphics;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using PageSetup;
using PrintSetup;
using FileTypeRegist;
namespace SelriZo
{
    public partial class frmMain : Form
    {
        #region PageSetup - AutoLength Event
        /// <summary>
        /// Reapplies `_pgSetup` from the current page onward. On page 0, pages 0 to `_nMaxPageCnt -
        /// 1` are rewritten and the whole view is repainted. On any later page, only pages from
        /// `_nCurrentPage` to the end of `_pageItems` are touched, and each is repainted through
        /// the union of its old and new regions.
        /// </summary>
        private void RefreshCurrentBellowPageSetup()
        {

            GPageItem temp_gpageItem = null;
            if (_nCurrentPage == 0)
            {
                for (int chusan = 0; chusan < _nMaxPageCnt; ++chusan)
                {
                    GPageItem pageItem = (GPageItem)_pageItems[chusan];
                    pageItem.PageSetup = _pgSetup.Clone();
                    // Pages stack vertically with a gap of `_ptMargin.Y`, so Y = margin + (margin
                    // + page height) * index. With margin 10 and height 100, page 2 starts at 10 +
                    // 110 * 2 = 230.
                    pageItem.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + pageItem.Size.Height) * chusan);
                    foreach (GBase gBaseItem in pageItem.GraphicsItems)
                    {
                        if (gBaseItem.ObjectID == ObjectIDs.Text)
                        {
                            GText textItem = (GText)gBaseItem;

                            // Text items hold their own copy of the page geometry, so each one is
                            // updated after its page changes; the X adds `AppendWidth` to the page
                            // offset.
                            textItem.PageOffset = new PointF(pageItem.Offset.X + pageItem.AppendWidth, pageItem.Offset.Y);
                            textItem.PageMargin = pageItem.PageMargin;
                            textItem.PageValidSize = pageItem.PageValidSize;
                        }
                    }
                }
                pnlView.Invalidate();
            }
            else
            {
                for (int nPageIndex = _nCurrentPage; nPageIndex < _pageItems.Count; nPageIndex++)
                {
                    temp_gpageItem = (GPageItem)_pageItems[nPageIndex];
                    // The region is captured before the setup is replaced, so after the union
                    // below both the area the page used to cover and its new area are repainted.
                    Region prgn = temp_gpageItem.GetPageRgn();
                    temp_gpageItem.PageSetup = _pgSetup.Clone();
                    temp_gpageItem.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + temp_gpageItem.Size.Height) * nPageIndex);

                    foreach (GBase gBaseItem in temp_gpageItem.GraphicsItems)
                    {
                        if (gBaseItem.ObjectID == ObjectIDs.Text)
                        {
                            GText textItem = (GText)gBaseItem;
                            textItem.PageOffset = new PointF(temp_gpageItem.Offset.X + temp_gpageItem.AppendWidth, temp_gpageItem.Offset.Y);
                            textItem.PageMargin = temp_gpageItem.PageMargin;
                            textItem.PageValidSize = temp_gpageItem.PageValidSize;
                        }
                    }
                    prgn.Union(temp_gpageItem.GetPageRgn());
                    InvalidateView(prgn);
                }
            }
            // Called after both branches because restacked pages can change the total height the
            // view scrolls over.
            ResetViewScrollRang();
        }
        /// <summary>
        /// Same reapplication for a 1-based inclusive page range: `selectfirst` 2 and `selectend` 4
        /// update indices 1, 2 and 3. There is no bounds check here, so an index outside
        /// `_pageItems` throws from the indexer.
        /// </summary>
        private void RefreshSelectPageSetup(int selectfirst,int selectend)
        {
            GPageItem temp_gpageItem = null;
            for (int i = selectfirst - 1; i < selectend; i++)
            {
                temp_gpageItem = (GPageItem)_pageItems[i];
                Region prgn = temp_gpageItem.GetPageRgn();
                temp_gpageItem.PageSetup = _pgSetup.Clone();
                temp_gpageItem.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + temp_gpageItem.Size.Height) * i);

                foreach (GBase gBaseItem in temp_gpageItem.GraphicsItems)
                {
                    if (gBaseItem.ObjectID == ObjectIDs.Text)
                    {
                        GText textItem = (GText)gBaseItem;
                        textItem.PageOffset = new PointF(temp_gpageItem.Offset.X + temp_gpageItem.AppendWidth, temp_gpageItem.Offset.Y);
                        textItem.PageMargin = temp_gpageItem.PageMargin;
                        textItem.PageValidSize = temp_gpageItem.PageValidSize;
                    }
                }

                prgn.Union(temp_gpageItem.GetPageRgn());
                InvalidateView(prgn);
            }
            ResetViewScrollRang();
        }
        /// <summary>
        /// Reapplies `_pgSetup` to pages 0 to `_nMaxPageCnt - 1`, then repaints the whole panel
        /// once instead of invalidating per-page regions.
        /// </summary>
        private void RefreshAllPageSetup()
        {
            GPageItem temp_gpageItem = null;
            for (int nPageIndex = 0; nPageIndex < _nMaxPageCnt; nPageIndex++)
            {
                temp_gpageItem = (GPageItem)_pageItems[nPageIndex];
                temp_gpageItem.PageSetup = _pgSetup.Clone();
                temp_gpageItem.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + temp_gpageItem.Size.Height) * nPageIndex);

                foreach (GBase gBaseItem in temp_gpageItem.GraphicsItems)
                {
                    if (gBaseItem.ObjectID == ObjectIDs.Text)
                    {
                        GText textItem = (GText)gBaseItem;
                        textItem.PageOffset = new PointF(temp_gpageItem.Offset.X + temp_gpageItem.AppendWidth, temp_gpageItem.Offset.Y);
                        textItem.PageMargin = temp_gpageItem.PageMargin;
                        textItem.PageValidSize = temp_gpageItem.PageValidSize;
                    }
                }
            }
            pnlView.Invalidate();
            ResetViewScrollRang();
        }
        #endregion
        #region PageSetup - 自動調整
        /// <summary>
        /// Automatic length for the current page. It runs only when `selectauto` for that page is
        /// 1, sizes `PageSize.Length` to the text, realigns the text items, then repaints and calls
        /// `SetCurrentPage` for the same page.
        /// </summary>
        private void RefreshCurrentPageSetup()
        {
            if (RowItem.selectauto[_nCurrentPage] == 1)
            {


                // Only the left margin is read; it is doubled in the formulas below to stand for
                // both ends of the page.
                float fPageMarginWidth = _pgSetup.PageMargin.fLeft;
                GPageItem gpageItem = (GPageItem)_pageItems[_nCurrentPage];
                PageSetupInfo gpageset = gpageItem.PageSetup.Clone();
                float fPageSizeWidth = _pgSetup.PageSize.Length;
                // `prcText` covers the page's text. The branches below choose which right edge or
                // width the length is taken from.
                RectangleF prcExcludeText = GetExcludeTextRect(_nCurrentPage); //扣除 旋轉及橫排 字群組
                RectangleF prcText = GetTextRect(_nCurrentPage);
                if (prcExcludeText.Right >= prcText.Right)
                {
                    // Length = (distance from the valid area's left edge to the right edge + 2) /
                    // 4 plus both margins, capped at 100. Example: a right edge 198 past the valid
                    // left with margin 3 gives (198 + 2) / 4 + 6 = 56.
                    gpageset.PageSize.Length = Math.Min(100, (prcExcludeText.Right - gpageItem.PageValidRect.Left + 2) / 4 + fPageMarginWidth * 2);
                }
                else
                {
                    // If `prcText`'s width, laid from the valid left edge, still ends at or before
                    // the excluded rectangle's right edge, the excluded extent is used; otherwise
                    // `prcText`'s own width sets the length.
                    if (gpageItem.PageValidRect.Left + prcText.Width <= prcExcludeText.Right)
                    {
                        gpageset.PageSize.Length = Math.Min(100, (prcExcludeText.Right - gpageItem.PageValidRect.Left + 2) / 4 + fPageMarginWidth * 2);
                    }
                    else
                    {
                        gpageset.PageSize.Length = Math.Min(100, (prcText.Width + 2) / 4 + fPageMarginWidth * 2);
                    }
                }
                // A page whose two rectangles both have zero width is raised to at least
                // `autolen`, instead of keeping a length made of the margins alone.
                if (prcExcludeText.Width == 0 && prcText.Width == 0)
                {
                    if (RowItem.selectauto[_nCurrentPage] == 1)
                        gpageset.PageSize.Length = Math.Max(gpageset.PageSize.Length, autolen);
                    else
                        gpageset.PageSize.Length = Math.Max(gpageset.PageSize.Length, 20);
                }
                if (gpageset.PageSize.Length == fPageSizeWidth)
                {
                    gpageItem.PageSetup = gpageset.Clone();
                }

                // The text loop below reads the page's margin, rectangle and valid size after this
                // assignment, so the assignment has to come first.
                gpageItem.PageSetup = gpageset.Clone();
                foreach (GBase gBaseItem in gpageItem.GraphicsItems)
                {
                    if (gBaseItem.ObjectID == ObjectIDs.Text)
                    {
                        GText textItem = (GText)gBaseItem;
                        textItem.PageMargin = gpageItem.PageMargin;
                        // Unlike the refresh methods, the text offset here is `PageRect.Location`,
                        // not `Offset` plus `AppendWidth`.
                        textItem.PageOffset = gpageItem.PageRect.Location;
                        textItem.PageValidSize = gpageItem.PageValidSize;

                        // Centered text is moved by the difference between its centered X and its
                        // current X. Example: offset 10, `AppendWidth` 5, page width 200, text
                        // width 80 and position 40 give 10 + 5 + 60 - 40 = 35. The int cast
                        // truncates any fraction.
                        if (textItem.textalign == TextAlign.Center)
                        {
                            if (textItem.isDline)
                            {
                                // Double-line text keeps per-line horizontal offsets; both are
                                // zeroed before the move.
                                textItem.doublelineOffsetWidth[0] = 0;
                                textItem.doublelineOffsetWidth[1] = 0;
                            }
                            ((GBase)textItem).EndDrag((int)(gpageItem.Offset.X + gpageItem.AppendWidth + ((gpageItem.PageSize.Width - textItem.Width) / 2) - textItem.Position.X), 0); //靠中    
                        }
                        else if (textItem.textalign == TextAlign.Left)
                        {
                            // Left-aligned text also has its double-line offsets cleared, then
                            // `EndDrag` is called with a zero move.
                            if (textItem.isDline)
                            {
                                textItem.doublelineOffsetWidth[0] = 0; 
                                textItem.doublelineOffsetWidth[1] = 0;
                            }
                            ((GBase)textItem).EndDrag(0, 0);
                        }
                    }
                }
                // Repaints, returns focus to the view and refocuses the active text item, if any,
                // before `SetCurrentPage` is called for the same page.
                pnlView.Invalidate();
                SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }
                SetCurrentPage(_nCurrentPage);
            }
        }
        #endregion
        #region PageSetup - Media,Length,Margin
        /// <summary>
        /// Resets the material to `mtElec` and loads the width list for the resulting format index.
        /// Each control's handler is removed before its value is set and added back afterwards, so
        /// these assignments do not run the handlers.
        /// </summary>
        private void SetDefaultPageSetup()
        {
            cmbFormat.SelectedIndexChanged -= new EventHandler(cmbFormat_SelectedIndexChanged);
            _pgSetup.MaterialType = MaterialTypes.mtElec;
            // The combo index is the enum's integer value, so the order of the `cmbFormat` items
            // must match `MaterialTypes`.
            cmbFormat.SelectedIndex = (int)_pgSetup.MaterialType;
            cmbFormat.SelectedIndexChanged += new EventHandler(cmbFormat_SelectedIndexChanged);

            cmbWidth.SelectedIndexChanged -= new EventHandler(cmbWidth_SelectedIndexChanged);
            cmbWidth.Items.Clear();

            // Format index 0 lists 6, 9 and 12 mm. The selection follows `PageSize.Width` (6 → 0,
            // 9 → 1, any other width → 2), and width 12 uses `topbuttomfor12` for the top and
            // bottom margins.
            if (cmbFormat.SelectedIndex == 0)
            {
                cmbWidth.Enabled = true;
                cmbWidth.Items.AddRange(new object[] {
								" 6 mm",
								" 9 mm",
								"12 mm"});
                tsbToolsDLText.Enabled = true;
                cmbWidth.SelectedIndex = (_pgSetup.PageSize.Width == 6 ? 0 : _pgSetup.PageSize.Width == 9 ? 1 : 2);
                _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = (_pgSetup.PageSize.Width == 12 ? topbuttomfor12 : pgtopbutton);
            }
            else if (cmbFormat.SelectedIndex == 1)
            {
                cmbWidth.Enabled = true;
                cmbWidth.Items.AddRange(new object[] {
								"Φ 2.0",
								"Φ 3.0",
								"Φ 4.0",
								"Φ 6.0"});
                // `PageSize.Width` values 4, 5 and 7 select the first three entries; any other
                // width falls to the last entry.
                cmbWidth.SelectedIndex = (_pgSetup.PageSize.Width == 4 ? 0 : _pgSetup.PageSize.Width == 5 ? 1 : _pgSetup.PageSize.Width == 7 ? 2 : 3);
                tsbToolsDLText.Enabled = true;
                _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = (_pgSetup.PageSize.Width == 12 ? topbuttomfor12 : pgtopbutton);
            }
            else
            {
                // Index 2 shows a single, disabled width entry and forces width 9 through
                // `Init(9)`. Any higher index forces width 4, selects the first entry and disables
                // double-line text.
                if (cmbFormat.SelectedIndex == 2)
                {
                    cmbWidth.Items.AddRange(new object[] {
								"Φ 6.0"
								});
                    cmbWidth.SelectedIndex = cmbWidth.Items.Count - 1;
                    cmbWidth.Enabled = false;
                    tsbToolsDLText.Enabled = true;
                    _pgSetup.PageSize.Width = 9F;
                    _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                    Init(9);
                }
                else
                {
                    cmbWidth.Items.AddRange(new object[] {
								"4.0 mm",
								"4.6 mm",
                                "9.0 mm"});
                    cmbWidth.SelectedIndex = 0;
                    tsbToolsDLText.Enabled = false;
                    _pgSetup.PageSize.Width = 4F;
                    _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
                    Init(4);
                }
            }
            cmbWidth.SelectedIndexChanged += new EventHandler(cmbWidth_SelectedIndexChanged);

            rb_autoselect.CheckedChanged -= new EventHandler(rb_autoselect_CheckedChanged);
            rb_select.CheckedChanged -= new EventHandler(rb_select_CheckedChanged);
            cb_select.SelectedIndexChanged -= new EventHandler(cb_select_SelectedIndexChanged);
            // The radio, range and length controls are loaded with their handlers detached, like
            // the combos above.
            nudLength.ValueChanged -= new EventHandler(NumericUpDown_ValueChanged);

            if (_pgSetup.AutoLength)
            {
                rb_autoselect.Checked = true;
                cb_autoselect.Enabled = true;
                cb_select.Enabled = false;
            }
            else
            {
                rb_select.Checked = true;
                cb_autoselect.Enabled = false;
                cb_select.Enabled = true;
            }

            if (rb_select.Checked)
            {
                // `NumericUpDown` rejects a `Value` below `Minimum`, so the stored length is
                // raised to `Minimum` first.
                nudLength.Value = Convert.ToDecimal(Math.Max(_pgSetup.PageSize.Length, (float)nudLength.Minimum));
                nudLength.Enabled = true;
                // `cb_select` index 2 enables the first and end page boxes; any other choice
                // disables them.
                if (cb_select.SelectedIndex == 2)
                    tbend.Enabled = tbfirst.Enabled = true;
                else
                    tbend.Enabled = tbfirst.Enabled = false;
            }
            else
            {
                nudLength.Enabled = false;
            }

            rb_autoselect.CheckedChanged += new EventHandler(rb_autoselect_CheckedChanged);
            rb_select.CheckedChanged += new EventHandler(rb_select_CheckedChanged);
            cb_select.SelectedIndexChanged += new EventHandler(cb_select_SelectedIndexChanged);
            nudLength.ValueChanged += new EventHandler(NumericUpDown_ValueChanged);
        }
        /// <summary>
        /// Loads the controls from `psi` under a lock on the form, with `_bInitializing` true for
        /// the whole body. Setting `cmbFormat.SelectedIndex` here is not shielded by handler
        /// removal, so its handler runs whenever the index changes.
        /// </summary>
        private void SetPageSetup(PageSetupInfo psi)
        {
            lock (this)
            {
                _bInitializing = true;
                cmbFormat.SelectedIndex = (int)psi.MaterialType;

                // The serial-number, repeat and length controls are reloaded only while
                // `DeleteSegument_Bel` is false.
                if (!DeleteSegument_Bel)
                {

                    Boolean HasObj = false;
                    Boolean HasSN = false;
                    GPageItem gopi = ((GPageItem)_pageItems[_nCurrentPage]);
                    // Scans the current page for a text item with `HasSN`, stopping at the first
                    // one found.
                    for (int j = 0; j < gopi.GraphicsItems.Count; j++)
                    {
                        GBase item = (GBase)gopi.GraphicsItems[j];
                        if (item.ObjectID == MyGraphics.ObjectIDs.Text)
                        {
                            HasObj = true;
                            if (((GText)item).HasSN)
                            {
                                HasSN = true;
                                break;
                            }
                        }
                        else if (item.ObjectID == ObjectIDs.Rect || item.ObjectID == ObjectIDs.RRect || item.ObjectID == MyGraphics.ObjectIDs.Ellipse || item.ObjectID == ObjectIDs.Line || item.ObjectID == ObjectIDs.Triangle || item.ObjectID == ObjectIDs.PolyLine || item.ObjectID == ObjectIDs.Stripes|| item.ObjectID == ObjectIDs.RectStroke||  item.ObjectID == ObjectIDs.Iamge)
                            HasObj = true;
                    }
                    // With no serial text on the page, its stored count is reset to 0. That count
                    // feeds the letter index and counter values computed below.
                    if (!HasSN)
                        MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;
                    // Each `*_Bel` flag is lowered around a programmatic control change and raised
                    // again right after it.
                    nudLength_Bel = false;
                    if (psi.AutoLength)
                    {
                        rb_autoselect.Checked = true;
                    }
                    else
                    {
                        rb_select.Checked = true;
                    }
                    if (rb_select.Checked)
                        nudLength.Value = Convert.ToDecimal(Math.Max(psi.PageSize.Length, (float)nudLength.Minimum));
                    nudLength_Bel = true;
                    repeatValue_Bel = false;
                    // The repeat count and digit type come from per-page static arrays indexed by
                    // the current page.
                    repeatValue.Value = MyGraphics.GText.repeat_record[_nCurrentPage];
                    repeatValue_Bel = true;
                    //sn
                    DigitType_Bel = false;
                    cb_numtype.SelectedIndex = MyGraphics.GText.DigitTypeRecord[_nCurrentPage];
                    DigitType_Bel = true;
                    string[] sntext = null;
                    gopi = ((GPageItem)_pageItems[_nCurrentPage]);
                    // Runs once per graphics item, but only text items replace `sntext`. The mode
                    // decision below therefore repeats for every item: items before any text hit
                    // the reset branch, and the last text item's serial text leaves the final
                    // state.
                    for (int j = 0; j < gopi.GraphicsItems.Count; j++)
                    {
                        GBase item = (GBase)gopi.GraphicsItems[j];

                        if (item.ObjectID == MyGraphics.ObjectIDs.Text)
                        {
                            GText temptext = (GText)item;
                            // Serial text is gathered per text item. With two entries, each
                            // range's serial digits go to its own entry, in range order;
                            // otherwise all digits go into the first entry.
                            sntext = new string[temptext._lsSNRange.Count];
                            int nRange = -1;
                            foreach (UpdateRange ur in temptext._lsSNRange)
                            {
                                nRange++;
                                // Serial characters are read from the row holding the range's end:
                                // `EndParagraphIndex` picks the paragraph and `EndRowIndex` the
                                // row.
                                GRow gr = temptext.paragraphitem[ur.EndParagraphIndex];

                                // 取得 CharItem(會員簡碼)
                                CharItem[] chitems = gr.GetRowCharItems(ur.EndRowIndex);

                                // A row shorter than `EndSubIndex + 1` characters cannot hold the
                                // range, so the range is skipped and its entry stays null.
                                if (chitems.Length < (ur.EndSubIndex + 1))
                                    continue;
                                // Takes the characters after `StartSubIndex` up to `EndSubIndex`:
                                // start 2 and end 5 read 3, 4 and 5, and equal start and end read
                                // that one character. In C#, appending to a null entry starts from
                                // an empty string.
                                for (int n = Math.Min(ur.StartSubIndex + 1, ur.EndSubIndex); n <= ur.EndSubIndex; n++)
                                {
                                    if (sntext.Length == 2)
                                        sntext[nRange] += chitems[n].Data.ToString();
                                    else
                                        sntext[0] += chitems[n].Data.ToString();
                                }
                            }
                        }

                        // A text item with no serial ranges leaves `sntext` empty, which takes the
                        // reset branch below.
                        if (sntext != null && sntext.Length > 0)
                        {
                            // Only the last filled serial string decides between letter and
                            // digit mode.
                            int lothlot = sntext.Length == 2 ? sntext.Length - 1 : 0;
                            // Letter mode: the letter combo index is the serial text's position in
                            // `cb_letter` plus the page count minus 1, so a match at 2 with count
                            // 1 gives 2. The digit counter is zeroed.
                            if (IsLetter(sntext[lothlot]) == true)
                            {
                                rb_letter.Checked = true;
                                NupCount_Value.Enabled = false;
                                cb_numtype.Enabled = false;
                                cb_letter.Enabled = true;
                                letter_Bel = false;
                                cb_letter.SelectedIndex = cb_letter.FindString(sntext[lothlot], 0) + MyGraphics.GText.nupcountvalue[_nCurrentPage] - 1;
                                letter_value = cb_letter.SelectedIndex;
                                letter_Bel = true;
                                nupcountvalue_Bel = false;
                                NupCount_Value.Value = 0;
                                nupcountvalue_value = 0;
                                nupcountvalue_Bel = true;
                            }
                            else if (IsFloat(sntext[lothlot]) == true)
                            {
                                // Digit mode: the counter is the page count plus the trimmed
                                // serial value minus 1, so "05" with count 1 gives 5. The letter
                                // combo returns to 0.
                                rb_digit.Checked = true;
                                NupCount_Value.Enabled = true;
                                cb_numtype.Enabled = true;
                                cb_letter.Enabled = false;
                                nupcountvalue_Bel = false;
                                NupCount_Value.Value = MyGraphics.GText.nupcountvalue[_nCurrentPage] + Convert.ToInt32(sntext[lothlot].Trim()) - 1;
                                nupcountvalue_value = (int)NupCount_Value.Value;
                                nupcountvalue_Bel = true;
                                letter_Bel = false;
                                cb_letter.SelectedIndex = 0;
                                letter_value = 0;
                                letter_Bel = true;
                            }
                        }
                        else
                        {
                            // No serial text: both the counter and the letter selection return to
                            // 0.
                            nupcountvalue_Bel = false;
                            NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;
                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                        }
                    }
                }


                // The width combo follows `psi`. For `mtSupply`, 6 → 0, 9 → 1 and any other width
                // → 2, always enabling double-line text. For `mtElec`, widths 4 and 5 disable it,
                // while 7 and any other width enable it. Nothing changes when the index already
                // matches, so `tsbToolsDLText` keeps its state, and an actual change raises the
                // `cmbWidth` handler.
                if (psi.MaterialType == MaterialTypes.mtSupply)
                {
                    if (psi.PageSize.Width == 6)
                    {
                        if (cmbWidth.SelectedIndex != 0)
                        {
                            cmbWidth.SelectedIndex = 0;
                            tsbToolsDLText.Enabled = true;
                        }
                    }
                    else if (psi.PageSize.Width == 9)
                    {
                        if (cmbWidth.SelectedIndex != 1)
                        {
                            cmbWidth.SelectedIndex = 1;
                            tsbToolsDLText.Enabled = true;
                        }
                    }
                    else
                    {
                        if (cmbWidth.SelectedIndex != 2)
                        {
                            cmbWidth.SelectedIndex = 2;
                            tsbToolsDLText.Enabled = true;
                        }
                    }
                }
                else if (psi.MaterialType == MaterialTypes.mtElec)
                {
                    if (psi.PageSize.Width == 4)
                    {
                        if (cmbWidth.SelectedIndex != 0)
                        {
                            cmbWidth.SelectedIndex = 0;
                            tsbToolsDLText.Enabled = false;
                        }
                    }
                    else if (psi.PageSize.Width == 5)
                    {
                        if (cmbWidth.SelectedIndex != 1)
                        {
                            cmbWidth.SelectedIndex = 1;
                            tsbToolsDLText.Enabled = false;
                        }
                    }
                    else if (psi.PageSize.Width == 7)
                    {
                        if (cmbWidth.SelectedIndex != 2)
                        {
                            cmbWidth.SelectedIndex = 2;
                            tsbToolsDLText.Enabled = true;
                        }
                    }
                    else
                    {
                        if (cmbWidth.SelectedIndex != 3)
                        {
                            cmbWidth.SelectedIndex = 3;
                            tsbToolsDLText.Enabled = true;
                        }
                    }
                }
                // Ends with the plain text tool checked and the double-line tool unchecked, then
                // clears `_bInitializing`.
                tsbToolsDLText.Checked = false;
                tsbToolsText.Checked = true;
                _bInitializing = false;
            }
        }
        #endregion
    }
}
