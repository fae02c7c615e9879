/*
 * Switches the text on one or more pages between vertical and horizontal layout; index 0 covers
 * every page, 1 only the page being edited, and 2 that page and all later ones. For each affected
 * page it records the requested direction in GText.RecordFont, then sums character extents of the
 * page's text items: glyph heights when going vertical, ABC advance widths when going horizontal.
 * The sum is checked against either the page's valid width or a fixed 389, chosen by
 * RowItem.selectauto for that page. Only when the sum fits does it call Changedisplay, apply
 * SetDirection, sync the toolbar button and move the text with EndDrag. Once every page passes, it
 * returns to the starting page and rebuilds each affected RecordFont entry through
 * CurrentFont_Record.
 */
using System;
using System.Windows.Forms;
using MyGraphics;

namespace SelriZo
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// ret selects vertical (true) or horizontal (false); index selects the page range. An
        /// index other than 0, 1 or 2 matches neither the layout chain nor the font-record chain,
        /// so such a call changes nothing after the null check.
        /// </summary>
        private void fun_changevertical(bool ret, int index)
        {
            // Captured before any page switch so that the all-pages and onward loops can reselect
            // this page once they finish.
            int temp = _nCurrentPage;   //保存现在的编辑页码
            // Without a current text object there are no fonts to measure with and nothing to
            // reposition, so no record, page or toolbar state is touched.
            if (_curGText == null)
            {
                return;
            }
            // Every page from 0 to _nMaxPageCnt - 1 is validated and converted in turn; a failed
            // check or exception on any page ends the whole call at that page.
            if (index == 0)  //切换到所有页
            {
                // ret is never reassigned in this method, so RetTmp and ret always hold the same
                // requested direction.
                bool RetTmp = ret;
                for (int i = 0; i < _nMaxPageCnt; i++)
                {
                    // The record gets the requested direction before validation; the vertical
                    // overflow branches below set it back to false when the text does not fit.
                    GText.RecordFont[i].Vertical = RetTmp;
                    // Everything after this reads _curGText, so the object measured against and
                    // moved is whatever the page switch leaves in that field.
                    SetCurrentPage(i);     //切换到第i页
                    if (ret)                //选择竖排
                    {
                        // Vertical validation runs only when the current text has characters; with
                        // Length 0 the page goes straight to SetDirection and repositioning, with
                        // no Changedisplay call.
                        if (_curGText.Length > 0)
                        {
                            GPageItem pageitem_temp = (GPageItem)_pageItems[i];
                            // height is the value compared with the limit; height_1 and height_2
                            // are running sums for the first and second lines of double-line
                            // items. None of them is reset between items, so they accumulate over
                            // all text items on the page.
                            int height = 0;
                            int height_1 = 0;
                            int height_2 = 0;
                            // Only items whose ObjectID is Text are measured; every other graphics
                            // item adds nothing.
                            for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                            {
                                GBase item = (GBase)pageitem_temp.GraphicsItems[j];

                                if (item.ObjectID == ObjectIDs.Text)
                                {
                                    GText graph = (item as GText);
                                    // Double-line text has two paragraphs; only the first row of
                                    // each is measured, and the taller of the two running sums
                                    // becomes height.
                                    if (graph.isDline)
                                    {
                                        for (int k = 0; k < 2; k++)
                                        {
                                            for (int m = 0; m < graph.paragraphitem[k]._rowItems[0]._charItems.Count; m++)
                                            {
                                                CharItem itemtemp = graph.paragraphitem[k]._rowItems[0]._charItems[m];
                                                // Each font is looked up by the character's
                                                // FontIndex on the current text object, not on the
                                                // item being measured, and it is assigned to the
                                                // FontCharacter before GetCharHeight reads it.
                                                TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                                FontCharacter _fc = _curGText.GetFontCharacter();
                                                _fc.Font = fonttemp;
                                                if (k == 0)
                                                {
                                                    height_1 = height_1 + _fc.GetCharHeight();
                                                }
                                                else if (k == 1)
                                                {
                                                    height_2 = height_2 + _fc.GetCharHeight();
                                                }
                                            }
                                        }
                                        // A double-line item replaces height with the larger
                                        // running line sum rather than adding to it. For example,
                                        // line sums of 48 and 60 give 60; on a tie either branch
                                        // yields the same number.
                                        if (height_1 > height_2)
                                        {
                                            height = height_1;
                                        }
                                        else
                                        {
                                            height = height_2;
                                        }
                                    }
                                    else
                                    {
                                        // For single-line text, each character of the first row of
                                        // the first paragraph adds its height; three characters 20
                                        // high add 60.
                                        for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                                        {
                                            CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                            TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                            FontCharacter _fc = _curGText.GetFontCharacter();
                                            _fc.Font = fonttemp;
                                            height = height + _fc.GetCharHeight();
                                        }
                                    }
                                }
                            }
                            // selectauto for the page picks the limit: 0 compares against
                            // PageValidSize.Width, 1 against the fixed 389. Any other value skips
                            // both the check and Changedisplay, and the page proceeds to
                            // SetDirection.
                            if (RowItem.selectauto[i] == 0)
                            {
                                // The vertical extent is compared with the page's valid width. On
                                // overflow the record and the toolbar button go back to horizontal
                                // and the method returns, so SetCurrentPage(temp) and the
                                // RecordFont refresh at the end are not reached.
                                if (height > pageitem_temp.PageValidSize.Width)
                                {
                                    // A message appears only for Chinese or English; for any other
                                    // Language value the reset and return still happen, silently.
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    GText.RecordFont[i].Vertical = false;
                                    tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    // Changedisplay receives the measured extent only when it
                                    // fits, and before the direction is applied to the text.
                                    Changedisplay(height);
                                }

                            }
                            else if (RowItem.selectauto[i] == 1)
                            {
                                // The test is strictly greater, so a height of 389 passes and 390
                                // fails.
                                if (height > 389)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    // As with the valid-width check, the record and button are
                                    // reverted before the early return.
                                    GText.RecordFont[i].Vertical = false;
                                    tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    Changedisplay(height);
                                }
                            }

                        }
                    }
                    else                   //选择横排
                    {
                        // The horizontal check sums advance widths instead of heights and runs
                        // even when the current text is empty.
                        GPageItem pageitem_temp = (GPageItem)_pageItems[i];
                        int widthtemp = 0;
                        for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                        {
                            GBase item = (GBase)pageitem_temp.GraphicsItems[j];
                            if (item.ObjectID == ObjectIDs.Text)
                            {
                                GText graph = (item as GText);
                                // Only the first row of the first paragraph is summed, double-line
                                // items included.
                                for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                                {
                                    CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                    TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                    FontCharacter _fc = _curGText.GetFontCharacter();
                                    _fc.Font = fonttemp;
                                    // In the GDI ABC structure, A is the left bearing, B the inked
                                    // width and C the right bearing; their sum is the full
                                    // advance. For example, A = 1, B = 10, C = 2 adds 13.
                                    TextAPI.ABC abc = _fc.GetCharAbcWidths(itemtemp.Data);
                                    int width = (int)(abc.abcA + abc.abcB + abc.abcC);
                                    widthtemp = widthtemp + width;
                                }
                            }
                        }
                        // RecordFont[i].Vertical already holds false from the top of this
                        // iteration, so the overflow paths here reset nothing and only show the
                        // message and return.
                        if (RowItem.selectauto[i] == 0)
                        {
                            if (widthtemp > pageitem_temp.PageValidSize.Width)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // The Chinese path returns right after its message; the
                                    // English path falls through to the shared return, so both end
                                    // the same way.
                                    return;
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            else
                            {
                                // The summed width goes to Changedisplay only when it is within
                                // the valid width.
                                Changedisplay(widthtemp);
                            }

                        }
                        else if (RowItem.selectauto[i] == 1)
                        {
                            // Strict comparison against 389: a width of 389 passes.
                            if (widthtemp > 389)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            else
                            {
                                Changedisplay(widthtemp);
                            }

                        }

                    }
                    // If SetDirection throws, the message is shown and the method returns. By then
                    // RecordFont[i].Vertical is set and Changedisplay has already run for this
                    // page.
                    try
                    {
                        if (ret)
                        {
                            // Both language branches apply the same VerticalTextRightToLeft_300
                            // type. For any other Language, neither SetDirection nor VerticalType
                            // runs, but _bVerticalText is still set to true.
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                                GText.RecordFont[i].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                                GText.RecordFont[i].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                            }

                            // _bVerticalText decides below whether centred text gets the extra
                            // 3-unit horizontal offset.
                            _curGText._bVerticalText = true;

                        }
                        else
                        {
                            // Horizontal layout: the direction, the page record's type and the
                            // flag are all set to match.
                            _curGText.SetDirection(ret, VerticalTextType.Horizontal);
                            GText.RecordFont[i].VerticalType = VerticalTextType.Horizontal;
                            _curGText._bVerticalText = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    // _bNeedChangeFont is false only while the button's Checked value is assigned
                    // and true again right after, so anything reading the flag during that
                    // assignment sees false.
                    _bNeedChangeFont = false;

                    tsbTextVertical.Checked = RetTmp;

                    _bNeedChangeFont = true;

                    // tmpX and tmpY are target coordinates minus the text's current Position, so
                    // EndDrag gets differences from where the text sits. When the alignment is
                    // neither centre nor left, tmpX stays 0 and only vertical centring applies.
                    GPageItem pageitem = (GPageItem)_pageItems[i];
                    int tmpX = 0, tmpY = 0;

                    if ((TextAlign)_curGText.textalign == TextAlign.CenterAlign)
                    {
                        if (_curGText.isDline)
                        {
                            // For centred double-line text, each line gets its own offset.
                            // Position.X cancels, leaving Offset.X + AppendWidth + (PageSize.Width
                            // - line width) / 2 + 0.5 - line Location.X, truncated; for example 10
                            // + 5 + (200 - 80) / 2 + 0.5 - 50 = 25.5, stored as 25.
                            _curGText.doublelineOffsetWidth[0] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                            _curGText.doublelineOffsetWidth[1] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                        }
                        // Vertical centred text lands 3 units further right than horizontal. With
                        // Offset.X 10, AppendWidth 5, PageSize.Width 200, first paragraph width 80
                        // and Position.X 40, tmpX is 35 horizontally and 38 vertically; the cast
                        // truncates.
                        if (_curGText._bVerticalText)
                        {
                            tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);

                        }
                        else
                        {
                            tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);
                        }

                    }

                    else if ((TextAlign)_curGText.textalign == TextAlign.LeftAlign)
                    {
                        // Left alignment clears both line offsets and places the text 3 units past
                        // the page's left offset plus AppendWidth.
                        if (_curGText.isDline)
                        {
                            _curGText.doublelineOffsetWidth[0] = 0;
                            _curGText.doublelineOffsetWidth[1] = 0;
                        }
                        tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f - _curGText.Position.X);
                    }
                    // Vertical centring applies to every alignment. With Offset.Y 20,
                    // PageSize.Height 100, Height 30 and Position.Y 25, tmpY is (int)(20 + 35 - 25
                    // + 0.5) = 30.
                    tmpY = (int)(pageitem.Offset.Y + (pageitem.PageSize.Height - _curGText.Height) / 2f - _curGText.Position.Y + 0.5f);
                    // The computed move is applied to the current text of page i before the loop
                    // moves on.
                    _curGText.EndDrag(tmpX, tmpY);
                }
                // Once all pages pass, the button is set once more under the same flag guard.
                _bNeedChangeFont = false;
                this.tsbTextVertical.Checked = RetTmp;
                _bNeedChangeFont = true;
                // Reached only when no page returned early, so only a fully successful pass
                // returns to the starting page here.
                SetCurrentPage(temp);//切换会编辑页 

            }
            else if (index == 1)  //切换到当前页
            {
                // Current page only: there is no page switch, so _curGText and
                // _pageItems[_nCurrentPage] are used exactly as they are on entry.
                bool RetTmp = ret;
                GText.RecordFont[_nCurrentPage].Vertical = RetTmp;
                if (ret)                //选择竖排
                {
                    // Vertical validation runs only for non-empty text, as in the all-pages mode.
                    if (_curGText.Length > 0)
                    {
                        // height_1, height_2 and height accumulate over every text item on this
                        // page without being reset.
                        GPageItem pageitem_temp = (GPageItem)_pageItems[_nCurrentPage];
                        int height = 0;
                        int height_1 = 0;
                        int height_2 = 0;

                        // In this mode every graphics item of the page is measured for vertical
                        // layout, as the horizontal check below also walks all items.
                        for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                        {
                        GBase item = (GBase)pageitem_temp.GraphicsItems[j];
                        if (item.ObjectID == ObjectIDs.Text)
                        {
                            GText graph = (item as GText);
                            // Double-line items take the larger of their two first-row sums as
                            // height; single-line items add to it.
                            if (graph.isDline)
                            {
                                for (int k = 0; k < 2; k++)
                                {
                                    for (int m = 0; m < graph.paragraphitem[k]._rowItems[0]._charItems.Count; m++)
                                    {
                                        CharItem itemtemp = graph.paragraphitem[k]._rowItems[0]._charItems[m];
                                        // Fonts come from the current text's font table by each
                                        // character's FontIndex.
                                        TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                        FontCharacter _fc = _curGText.GetFontCharacter();
                                        _fc.Font = fonttemp;
                                        if (k == 0)
                                        {
                                            height_1 = height_1 + _fc.GetCharHeight();
                                        }
                                        else if (k == 1)
                                        {
                                            height_2 = height_2 + _fc.GetCharHeight();
                                        }
                                    }
                                }
                                if (height_1 > height_2)
                                {
                                    height = height_1;
                                }
                                else
                                {
                                    height = height_2;
                                }
                            }
                            else
                            {
                                for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                                {
                                    CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                    TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                    FontCharacter _fc = _curGText.GetFontCharacter();
                                    _fc.Font = fonttemp;
                                    height = height + _fc.GetCharHeight();
                                }
                            }
                        }
                        }
                        // A selectauto of 0 checks against the page's valid width, 1 against 389;
                        // other values go straight on to applying the direction.
                        if (RowItem.selectauto[_nCurrentPage] == 0)
                        {
                            if (height > pageitem_temp.PageValidSize.Width)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                // On overflow the record and the button return to horizontal
                                // before the early return, which skips the refresh of this page's
                                // record at the end.
                                GText.RecordFont[_nCurrentPage].Vertical = false;
                                tsbTextVertical.Checked = false;
                                return;
                            }
                            else
                            {
                                Changedisplay(height);
                            }

                        }
                        else if (RowItem.selectauto[_nCurrentPage] == 1)
                        {
                            // Strict comparison: 389 fits, 390 does not.
                            if (height > 389)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                GText.RecordFont[_nCurrentPage].Vertical = false;
                                tsbTextVertical.Checked = false;
                                return;
                            }
                            else
                            {
                                Changedisplay(height);
                            }
                        }

                    }
                }
                else                   //选择横排
                {
                    // The horizontal check runs whether or not the text is empty.
                    GPageItem pageitem_temp = (GPageItem)_pageItems[_nCurrentPage];
                    int widthtemp = 0;
                    for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                    {
                        GBase item = (GBase)pageitem_temp.GraphicsItems[j];
                        if (item.ObjectID == ObjectIDs.Text)
                        {
                            GText graph = (item as GText);
                            for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                            {
                                CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                FontCharacter _fc = _curGText.GetFontCharacter();
                                _fc.Font = fonttemp;
                                // Each character adds A + B + C from its ABC widths, i.e. its full
                                // advance.
                                TextAPI.ABC abc = _fc.GetCharAbcWidths(itemtemp.Data);
                                int width = (int)(abc.abcA + abc.abcB + abc.abcC);
                                widthtemp = widthtemp + width;
                            }
                        }
                    }
                    // RecordFont[_nCurrentPage].Vertical already holds false here, so overflow
                    // only shows a message and returns.
                    if (RowItem.selectauto[_nCurrentPage] == 0)
                    {
                        if (widthtemp > pageitem_temp.PageValidSize.Width)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // The Chinese path returns here; the English path reaches the same
                                // return just below.
                                return;
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        else
                        {
                            // Changedisplay receives the width only when it fits.
                            Changedisplay(widthtemp);
                        }

                    }
                    else if (RowItem.selectauto[_nCurrentPage] == 1)
                    {
                        if (widthtemp > 389)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        else
                        {
                            Changedisplay(widthtemp);
                        }

                    }

                }
                // An exception from SetDirection is reported and ends the call, with the record's
                // Vertical already updated.
                try
                {
                    if (ret)
                    {
                        // Both languages use the same vertical type; another Language value still
                        // sets _bVerticalText to true without calling SetDirection.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                            GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                        }
                        else if (Language == LanguageDef.LAN_ENG)
                        {
                            _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                            GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                        }
                        _curGText._bVerticalText = true;


                    }
                    else
                    {
                        _curGText.SetDirection(ret, VerticalTextType.Horizontal);
                        // The flag and the record type are set here in the reverse order from the
                        // other modes; neither reads the other, so the result is the same.
                        _curGText._bVerticalText = false;
                        GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.Horizontal;
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                // Clearing the flag around the Checked assignment matches the other modes.
                _bNeedChangeFont = false;
                this.tsbTextVertical.Checked = RetTmp;



                _bNeedChangeFont = true;

                // The same centring arithmetic as in the all-pages mode, applied to the current
                // page.
                GPageItem pageitem = (GPageItem)_pageItems[_nCurrentPage];
                int tmpX = 0, tmpY = 0;

                if ((TextAlign)_curGText.textalign == TextAlign.CenterAlign)
                {
                    if (_curGText.isDline)
                    {
                        // Per-line offsets reduce to Offset.X + AppendWidth + (PageSize.Width -
                        // line width) / 2 + 0.5 - line Location.X.
                        _curGText.doublelineOffsetWidth[0] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                        _curGText.doublelineOffsetWidth[1] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                    }
                    if (_curGText._bVerticalText)
                    {
                        // The vertical case adds 3 units before halving the remaining width.
                        tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);

                    }
                    else
                    {
                        tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);
                    }

                }

                else if ((TextAlign)_curGText.textalign == TextAlign.LeftAlign)
                {
                    if (_curGText.isDline)
                    {
                        _curGText.doublelineOffsetWidth[0] = 0;
                        _curGText.doublelineOffsetWidth[1] = 0;
                    }
                    // Left alignment ignores paragraph width and only adds the 3-unit margin.
                    tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f - _curGText.Position.X);
                }
                // Vertical centre: page top plus half of the leftover height, minus the current Y,
                // rounded by the + 0.5.
                tmpY = (int)(pageitem.Offset.Y + (pageitem.PageSize.Height - _curGText.Height) / 2f - _curGText.Position.Y + 0.5f);
                _curGText.EndDrag(tmpX, tmpY);
                // temp equals the page on entry and no switch happened here, so this reselects the
                // same page.
                SetCurrentPage(temp);//切换会编辑页 
            }
            else if (index == 2)         //切换到向后所有页
            {
                // Onward mode: the loop starts at the page being edited, so earlier pages keep
                // their current direction and records.
                bool RetTmp = ret;
                for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                {
                    // The requested direction is recorded before this page is checked; a failed
                    // check reverts it.
                    GText.RecordFont[i].Vertical = RetTmp;
                    // From here, _curGText is whatever the switch to page i leaves there.
                    SetCurrentPage(i);     //切换到第i页
                    if (ret)                //选择竖排
                    {
                        // Only non-empty text is height-checked.
                        if (_curGText.Length > 0)
                        {
                            GPageItem pageitem_temp = (GPageItem)_pageItems[i];
                            int height = 0;
                            int height_1 = 0;
                            int height_2 = 0;
                            // The running sums cover every text item on page i, as in the
                            // all-pages loop.
                            for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                            {
                                GBase item = (GBase)pageitem_temp.GraphicsItems[j];

                                if (item.ObjectID == ObjectIDs.Text)
                                {
                                    GText graph = (item as GText);
                                    if (graph.isDline)
                                    {
                                        for (int k = 0; k < 2; k++)
                                        {
                                            for (int m = 0; m < graph.paragraphitem[k]._rowItems[0]._charItems.Count; m++)
                                            {
                                                CharItem itemtemp = graph.paragraphitem[k]._rowItems[0]._charItems[m];
                                                // Each character's height is read with the font
                                                // found by its FontIndex on the current text.
                                                TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                                FontCharacter _fc = _curGText.GetFontCharacter();
                                                _fc.Font = fonttemp;
                                                if (k == 0)
                                                {
                                                    height_1 = height_1 + _fc.GetCharHeight();
                                                }
                                                else if (k == 1)
                                                {
                                                    height_2 = height_2 + _fc.GetCharHeight();
                                                }
                                            }
                                        }
                                        // The larger of the two line sums becomes height; 48 and
                                        // 60 give 60.
                                        if (height_1 > height_2)
                                        {
                                            height = height_1;
                                        }
                                        else
                                        {
                                            height = height_2;
                                        }
                                    }
                                    else
                                    {
                                        for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                                        {
                                            CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                            TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                            FontCharacter _fc = _curGText.GetFontCharacter();
                                            _fc.Font = fonttemp;
                                            height = height + _fc.GetCharHeight();
                                        }
                                    }
                                }
                            }
                            // selectauto 0 uses the page's valid width and 1 uses 389; other
                            // values skip the check.
                            if (RowItem.selectauto[i] == 0)
                            {
                                if (height > pageitem_temp.PageValidSize.Width)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    // Reverting the record and button, then returning, leaves the
                                    // final page restore and RecordFont refresh unrun.
                                    GText.RecordFont[i].Vertical = false;
                                    tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    Changedisplay(height);
                                }

                            }
                            else if (RowItem.selectauto[i] == 1)
                            {
                                // Strict comparison, so an extent of exactly 389 passes.
                                if (height > 389)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                    GText.RecordFont[i].Vertical = false;
                                    tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    Changedisplay(height);
                                }
                            }

                        }
                    }
                    else                   //选择横排
                    {
                        // The horizontal width check also runs for empty text.
                        GPageItem pageitem_temp = (GPageItem)_pageItems[i];
                        int widthtemp = 0;
                        for (int j = 0; j < pageitem_temp.GraphicsItems.Count; j++)
                        {
                            GBase item = (GBase)pageitem_temp.GraphicsItems[j];
                            if (item.ObjectID == ObjectIDs.Text)
                            {
                                GText graph = (item as GText);
                                for (int k = 0; k < graph.paragraphitem[0]._rowItems[0]._charItems.Count; k++)
                                {
                                    CharItem itemtemp = graph.paragraphitem[0]._rowItems[0]._charItems[k];
                                    TFont fonttemp = _curGText.GetFont(itemtemp.FontIndex);
                                    FontCharacter _fc = _curGText.GetFontCharacter();
                                    _fc.Font = fonttemp;
                                    // Each character adds A + B + C from its ABC widths.
                                    TextAPI.ABC abc = _fc.GetCharAbcWidths(itemtemp.Data);
                                    int width = (int)(abc.abcA + abc.abcB + abc.abcC);
                                    widthtemp = widthtemp + width;
                                }
                            }
                        }
                        // Unlike the other two modes, a horizontal overflow here also sets the
                        // record's Vertical to false and unchecks the button before returning.
                        // Both are already false because ret is false.
                        if (RowItem.selectauto[i] == 0)
                        {
                            if (widthtemp > pageitem_temp.PageValidSize.Width)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                // The English and Chinese paths share this reset and return.
                                GText.RecordFont[i].Vertical = false;
                                tsbTextVertical.Checked = false;
                                return;
                            }
                            else
                            {
                                Changedisplay(widthtemp);
                            }

                        }
                        else if (RowItem.selectauto[i] == 1)
                        {
                            // Strict comparison against 389 for selectauto 1.
                            if (widthtemp > 389)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                // Same reset-and-return as for the valid-width check.
                                GText.RecordFont[i].Vertical = false;
                                tsbTextVertical.Checked = false;
                                return;
                            }
                            else
                            {
                                Changedisplay(widthtemp);
                            }

                        }

                    }
                    // A SetDirection exception is shown and ends the call on page i.
                    try
                    {
                        if (ret)
                        {
                            // Both language branches set the same vertical type; other Language
                            // values only set _bVerticalText.
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                                GText.RecordFont[i].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                _curGText.SetDirection(ret, VerticalTextType.VerticalTextRightToLeft_300);
                                GText.RecordFont[i].VerticalType = VerticalTextType.VerticalTextRightToLeft_300;
                            }
                            _curGText._bVerticalText = true;


                        }
                        else
                        {
                            // The horizontal direction, record type and flag are set together.
                            _curGText.SetDirection(ret, VerticalTextType.Horizontal);
                            GText.RecordFont[i].VerticalType = VerticalTextType.Horizontal;
                            _curGText._bVerticalText = false;
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    // The flag is false only during the Checked assignment.
                    _bNeedChangeFont = false;

                    tsbTextVertical.Checked = RetTmp;

                    _bNeedChangeFont = true;

                    // The position differences are computed from page i's geometry and the current
                    // text's Position.
                    GPageItem pageitem = (GPageItem)_pageItems[i];
                    int tmpX = 0, tmpY = 0;
                    // tmpY is computed before the alignment branch here and after it in the other
                    // modes; the formula is the same.
                    tmpY = (int)(pageitem.Offset.Y + (pageitem.PageSize.Height - _curGText.Height) / 2f - _curGText.Position.Y + 0.5f);
                    if ((TextAlign)_curGText.textalign == TextAlign.CenterAlign)
                    {
                        if (_curGText.isDline)
                        {
                            // Each line's offset simplifies to Offset.X + AppendWidth +
                            // (PageSize.Width - line width) / 2 + 0.5 - line Location.X.
                            _curGText.doublelineOffsetWidth[0] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                            _curGText.doublelineOffsetWidth[1] = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2f + 0.5f - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                        }
                        if (_curGText._bVerticalText)
                        {
                            // Vertical centred text gets the extra 3 units.
                            tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);

                        }
                        else
                        {
                            tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + (pageitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2f - _curGText.Position.X);
                        }

                    }

                    else if ((TextAlign)_curGText.textalign == TextAlign.LeftAlign)
                    {
                        // Left alignment zeroes the line offsets and uses the 3-unit margin.
                        if (_curGText.isDline)
                        {
                            _curGText.doublelineOffsetWidth[0] = 0;
                            _curGText.doublelineOffsetWidth[1] = 0;
                        }
                        tmpX = (int)(pageitem.Offset.X + pageitem.AppendWidth + 3f - _curGText.Position.X);
                    }
                    // The text on page i is moved by the computed differences.
                    _curGText.EndDrag(tmpX, tmpY);
                }
                // After the last page the button is synced once more under the flag guard.
                _bNeedChangeFont = false;
                this.tsbTextVertical.Checked = RetTmp;
                _bNeedChangeFont = true;
                // Reached only when every page from the start page onward passed.
                SetCurrentPage(temp);//切换会编辑页 
            }
            // Runs only after the layout pass above completed without an early return. Each
            // affected page's record is rebuilt by CurrentFont_Record from its stored family name
            // and size, and the result replaces the array entry.
            if (index == 0)  //切换到所有页
            {
            
                try
                {
                    // An exception on one page stops the loop, so later pages keep their old
                    // records; the message is shown and the method ends.
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);

                    }
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }
            }
            else if (index == 1)  //切换到当前页
            {
                try
                {
                    // Only the current page's record is rebuilt; an exception is shown and leaves
                    // the old entry in place.
                    GText.RecordFont[_nCurrentPage] = CurrentFont_Record(GText.RecordFont[_nCurrentPage].FamilyName, GText.RecordFont[_nCurrentPage].FontSize, _nCurrentPage);

                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }

            }
            else if (index == 2)         //切换到向后所有页
            {
                try
                {
                    // Pages from the current one to the last are rebuilt; pages before it are
                    // untouched, matching the onward layout pass.
                    for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                    {
                        GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);

                    }
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }

            }

        }
    }
}
