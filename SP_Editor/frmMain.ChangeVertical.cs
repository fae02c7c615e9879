/*
 * Switches the current text object between vertical and horizontal layout. It works on one page,
 * on every page, or on the current page and all pages after it, and keeps the per-page font
 * records and the vertical toolbar button in step. For each page the code records the requested
 * direction, makes the page current, measures the page's string elements and checks that length
 * against a limit chosen by selectauto. It then applies the direction with SetDirection and moves
 * the text with EndDrag so it sits centred or left-aligned. The shared state is _curGText, the
 * static per-page arrays GText.RecordFont and RowItem.selectauto, the current page number and the
 * _bNeedChangeFont flag. Once the pages are done, the font records over the same range are rebuilt
 * with CurrentFont_Record, unless an earlier step returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
    /// <summary>
    /// 程序主窗口
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Switches the selected text between vertical and horizontal layout. ret is the requested
        /// state, true for vertical. index picks the scope: 0 is every page, 1 is the current page
        /// only, and 2 runs from the current page to the last one. Any other index changes nothing.
        /// If no text is selected, the method does nothing.
        /// </summary>
        private void fun_changevertical(bool ret, int index)
        {
            // The loops below move the current page with SetCurrentPage. This saves the starting
            // page so scopes 0 and 2 can return to it at the end.
            int _realpage = this._nCurrentPage;
            // isGo is only a copy of ret. Scope 0 reads isGo, while scopes 1 and 2 use their own
            // copies, isGo1 and isGo2, which hold the same value.
            bool isGo = ret;
            // With no current text there is nothing to convert. This empty branch leaves every
            // page, every record and the toolbar button untouched. The font-record rebuild at the
            // end sits inside the else, so it is skipped as well.
            if (this._curGText == null)
            {
            }
            else
            {
                // Each of the three scopes repeats the same per-page sequence of measuring, limit
                // check, direction change and repositioning. A change to any of these steps has to
                // be made in each copy that should behave the same way.
                if (index == 0)       //应用到所有
                {
                    // The loop runs i from 0 to _nMaxPageCnt - 1. RecordFont, selectauto and
                    // _pageItems are each indexed with every page number in that range.
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        // The page's record is set before the width check. If the text turns out
                        // too long, the record is put back to false, but only in the vertical
                        // branch.
                        GText.RecordFont[i].Vertical = isGo;
                        // The page is made current first because _curGText and the per-page calls
                        // below work on whatever page is current.
                        SetCurrentPage(i);
                        // The direction comes from isGo, which does not change inside the loop.
                        // Every page in the range therefore goes through the same side of this if.
                        if (isGo)           //垂直
                        {
                            // Empty text skips the width check and Changedisplay entirely, but it
                            // still goes on to set the direction and repositions.
                            if (this._curGText.Length > 0)
                            {
                                // The page item is read from _pageItems by i directly, so the
                                // measurement covers the graphics items of page i.
                                GPageItem _gp = (GPageItem)this._pageItems[i];
                                // w is the length that is checked and passed to Changedisplay. x
                                // and y are the running sums for the first and second line of
                                // double-line elements. All three are declared outside the element
                                // loop, so their values carry over from one element to the next on
                                // the same page.
                                int w = 0;
                                int x = 0;
                                int y = 0;

                                // In vertical layout each character takes up its height, so the
                                // row length w is a sum of character heights. It adds up over
                                // every string element on the page. w is not reset between
                                // elements.
                                for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                                {
                                    // Each graphics item is cast to GBase before its ObjectID is
                                    // tested. Only items whose ObjectID is Element_String are
                                    // measured, and any other item adds nothing to w.
                                    GBase _gitem = (GBase)_gp.GraphicsItems[n];
                                    if (_gitem.ObjectID == ObjectIDs.Element_String)
                                    {
                                        GText _gt = (GText)_gitem;
                                        // A double-line element assigns w outright from x and y.
                                        // Heights that earlier single-line elements added to w are
                                        // replaced by that value, while single-line elements that
                                        // come after it add on top of it.
                                        if (_gt.isDline)
                                        {
                                            // Double-line text has two paragraphs laid side by
                                            // side, so the longer of the two sums sets the length.
                                            // For example, x = 120 and y = 96 give w = 120.
                                            for (int p = 0; p < 2; p++)
                                            {
                                                // Only the first row of each paragraph is measured.
                                                // Each font is looked up through _curGText, not
                                                // through the element being measured.
                                                for (int a = 0; a < _gt.paragraphitem[p]._rowItems[0]._charItems.Count; a++)
                                                {
                                                    CharItem _citem = (CharItem)_gt.paragraphitem[p]._rowItems[0]._charItems[a];
                                                    TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                                    FontCharacter _fc = this._curGText.GetFontCharacter();
                                                    // The font is set on the FontCharacter returned by
                                                    // GetFontCharacter before it is measured.
                                                    // GetCharHeight takes no character, so a character's
                                                    // height here depends only on the font its FontIndex
                                                    // selects, and characters that share a FontIndex add
                                                    // the same amount.
                                                    _fc.Font = _tfont;
                                                    // In the double-line case, x and y are only compared
                                                    // after both loops. So with several elements, w
                                                    // takes the larger running total, not a sum of the
                                                    // elements.
                                                    if (p == 0) x += _fc.GetCharHeight();
                                                    else if (p == 1) y += _fc.GetCharHeight();
                                                }
                                            }
                                            // For example, a first line of three characters at 24
                                            // each gives x = 72, and a second line of two
                                            // characters at 32 each gives y = 64, so w = 72. When
                                            // x equals y the else takes y, which is the same
                                            // value.
                                            if (x > y) w = x;
                                            else w = y;
                                        }
                                        else
                                        {
                                            // A single-line element counts only the first row of
                                            // paragraph 0. Characters on later rows or in other
                                            // paragraphs are not part of w.
                                            for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                            {
                                                CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                                TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                                FontCharacter _fc = this._curGText.GetFontCharacter();
                                                _fc.Font = _tfont;
                                                // For example, four characters in a font whose
                                                // GetCharHeight returns 30 add 120 to w.
                                                w += _fc.GetCharHeight();
                                            }
                                        }
                                    }
                                }

                                // selectauto picks the width limit for the page. 0 checks against
                                // the page's usable width. 1 checks against the fixed value 389.
                                // Any other value skips both the check and Changedisplay.
                                if (RowItem.selectauto[i] == 0)
                                {
                                    // If the text is too long, the method returns at once. With
                                    // scope 0 or 2, pages already processed stay converted. The
                                    // later pages and the font-record refresh at the end are
                                    // skipped, and the current page is not restored.
                                    if (w > _gp.PageValidSize.Width)
                                    {
                                        // The message is chosen by Language. When Language is
                                        // neither LAN_CHS nor LAN_EN, no message is shown, but the
                                        // record is still reset and the method still returns.
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        // This undoes the record set at the top of the loop and
                                        // clears the toolbar button, so the stored state matches
                                        // the unchanged text.
                                        GText.RecordFont[i].Vertical = false;
                                        // This Checked assignment is made without clearing
                                        // _bNeedChangeFont first, unlike the syncs further down.
                                        // The flag keeps whatever value it had when the button
                                        // changes.
                                        this.tsbTextVertical.Checked = false;
                                        return;
                                    }
                                    else
                                    {
                                        // The length is passed on only after it has passed the
                                        // limit check.
                                        Changedisplay(w);
                                    }

                                }
                                else if (RowItem.selectauto[i] == 1)
                                {
                                    // The test here is <= 389, so a length of exactly 389 is
                                    // accepted.
                                    if (w <= 389)
                                    {
                                        // Changedisplay is called before SetDirection and EndDrag
                                        // further down. It therefore receives w while the text
                                        // still has its previous direction and position.
                                        Changedisplay(w);
                                    }
                                    else
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        GText.RecordFont[i].Vertical = false;
                                        this.tsbTextVertical.Checked = false;
                                        return;
                                    }
                                }
                            }
                        }
                        else                //水平
                        {
                            // Unlike the vertical branch, there is no _curGText.Length test here.
                            // The page is measured and checked even when the current text is
                            // empty, and with no string characters on the page w stays 0.
                            GPageItem _gp = (GPageItem)this._pageItems[i];
                            int w = 0;

                            // In horizontal layout the width of each character is its ABC width,
                            // which is A + B + C. For example, A = 1, B = 10 and C = 1 give 12.
                            // Only the first row of paragraph 0 is counted, even for double-line
                            // text.
                            for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                            {
                                // Every string element on the page adds to w, not only _curGText.
                                // Other text on the same page can push the total over the limit.
                                GBase _gitem = (GBase)_gp.GraphicsItems[n];
                                if (_gitem.ObjectID == ObjectIDs.Element_String)
                                {
                                    GText _gt = (GText)_gitem;
                                    for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                    {
                                        CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                        TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                        FontCharacter _fc = this._curGText.GetFontCharacter();
                                        _fc.Font = _tfont;
                                        // In this branch the width depends on the character, since
                                        // GetCharAbcWidths takes the character's Data, while
                                        // GetCharHeight in the vertical branch takes none. The sum
                                        // of the three parts is converted to int separately for
                                        // each character before it is added to w.
                                        TextAPI.ABC abcWidth = _fc.GetCharAbcWidths(_citem.Data);
                                        int _totalWidth = (int)(abcWidth.abcA +
                                            abcWidth.abcB + abcWidth.abcC);
                                        w += _totalWidth;
                                    }

                                }
                            }

                            // Unlike the vertical branch, a failed check here leaves the page's
                            // record at false and does not touch the toolbar button.
                            if (RowItem.selectauto[i] == 0)
                            {
                                // The limit is PageValidSize.Width, while the repositioning
                                // further down centres within PageSize.Width. These are two
                                // separate sizes of the same page item.
                                if (w > _gp.PageValidSize.Width)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    // Returning here leaves RecordFont[i].Vertical at the false
                                    // written at the top of the loop, which already matches the
                                    // requested horizontal state.
                                    return;
                                }
                                else
                                {
                                    // The test is a strict greater-than, so a width equal to the
                                    // limit passes. For example, w = 384 against a valid width of
                                    // 384 goes on to Changedisplay.
                                    Changedisplay(w);
                                }

                            }
                            else if (RowItem.selectauto[i] == 1)
                            {
                                if (w <= 389)
                                {
                                    Changedisplay(w);
                                }
                                else
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    // The same early return applies at the 389 limit. Nothing
                                    // about the text on this page has changed yet, because
                                    // SetDirection and EndDrag come later.
                                    return;
                                }
                            }
                        }

                        // If SetDirection throws, the error message is shown and the method stops.
                        // Pages already converted keep their new layout.
                        try
                        {
                            // SetDirection and the record's VerticalType are only set here, after
                            // the page has passed its length check. A page that fails the check
                            // never reaches this point and keeps its old direction and type.
                            if (isGo)
                            {
                                // Chinese and English set the same right-to-left vertical type, so
                                // the language does not change the result.
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    // The record's VerticalType is written only after SetDirection
                                    // returns. If SetDirection throws, the record keeps its
                                    // previous type.
                                    this._curGText.SetDirection(isGo, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                    GText.RecordFont[i].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                                }
                                else if (Language == LanguageDef.LAN_EN)
                                {
                                    // If Language matches neither branch, SetDirection is not
                                    // called and VerticalType is not written. _bVerticalText below
                                    // is still set to true.
                                    this._curGText.SetDirection(isGo, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                    GText.RecordFont[i].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                                }
                                // The _bVerticalText flag is read when working out the centring
                                // offset below, so it has to be set before L is computed.
                                this._curGText._bVerticalText = true;
                            }
                            else
                            {
                                // The horizontal case has no language test, and SetDirection
                                // always gets HORIZONTAL_TEXT here. Clearing _bVerticalText makes
                                // the centring below use the formula without the extra 3.
                                this._curGText.SetDirection(isGo, VerticalTextType.HORIZONTAL_TEXT);
                                this._curGText._bVerticalText = false;
                                GText.RecordFont[i].VerticalType = VerticalTextType.HORIZONTAL_TEXT;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // The exception text is shown in a plain message box with no owner,
                            // caption or icon. The length errors above, by contrast, use this form
                            // as owner and show an error icon.
                            MessageBox.Show(ex.Message);
                            return;
                        }

                        // _bNeedChangeFont is cleared around the Checked assignment. Its handler
                        // reads this flag, so this stops that handler from applying a font change
                        // while the button is synced here.
                        this._bNeedChangeFont = false;
                        this.tsbTextVertical.Checked = isGo;
                        this._bNeedChangeFont = true;
                        // _gp from the direction branches is out of scope here, so the same page
                        // item is fetched again as _gp1.
                        GPageItem _gp1 = (GPageItem)this._pageItems[i];
                        // L stays 0 when textalign is neither CENTER nor LEFT. Such text is moved
                        // only vertically by T, and its doublelineOffsetWidth values are left
                        // unchanged.
                        int L = 0;

                        // L and T are moves relative to the text's current Position, not absolute
                        // coordinates. The text ends up centred within PageSize, shifted by Offset
                        // and AppendWidth.
                        if (this._curGText.textalign == TextAlign.CENTER)
                        {
                            // Width, Height, Position and the paragraph widths used for
                            // positioning are all read after SetDirection has run for this page
                            // and before EndDrag moves the text.
                            if (this._curGText.isDline)
                            {
                                // Each line of double-line text gets its own offset that centres
                                // that paragraph. The offset is measured from the paragraph's own
                                // Location, so the two lines centre on their own. The + 0.5f
                                // rounds to the nearest pixel before truncation.
                                this._curGText.doublelineOffsetWidth[0] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                    - this._curGText.paragraphitem[0].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[0].Location.X - this._curGText.Position.X));
                                // Position.X cancels out of these formulas, leaving Offset.X +
                                // AppendWidth + (PageSize.Width - Width) / 2 + 0.5 - Location.X.
                                // For example, 10 + 0 + (384 - 100) / 2 + 0.5 - 60 = 92.5, which
                                // is stored as 92.
                                this._curGText.doublelineOffsetWidth[1] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                    - this._curGText.paragraphitem[1].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[1].Location.X - this._curGText.Position.X));
                            }

                            // For example, Offset.X = 10, AppendWidth = 0, PageSize.Width = 384, a
                            // paragraph width of 100 and Position.X = 50 give L = 10 + 3 + 142 -
                            // 50 = 105. In the vertical case the move has an extra 3 added.
                            if (this._curGText._bVerticalText) L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 + (_gp1.PageSize.Width
                                - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X);
                            else
                                L = (int)((_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X));
                        }
                        else if (this._curGText.textalign == TextAlign.LEFT)
                        {
                            // Left alignment sets both per-line offsets to 0. Double-line text
                            // then lines up on the left without the per-paragraph shifts the
                            // CENTER branch sets.
                            if (this._curGText.isDline)
                            {
                                this._curGText.doublelineOffsetWidth[0] = 0;
                                this._curGText.doublelineOffsetWidth[1] = 0;
                            }
                            // Left alignment moves the text to 3 past the page's left edge. No
                            // centring is done here.
                            L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 - this._curGText.Position.X);
                        }

                        // The text is centred vertically on the page. For example, Offset.Y = 0,
                        // PageSize.Height = 200, Height = 40 and Position.Y = 30 give T = 0 + 80 -
                        // 30 = 50.
                        int T = (int)(_gp1.Offset.Y + (_gp1.PageSize.Height - this._curGText.Height) / 2
                            - this._curGText.Position.Y + 0.5f);
                        // EndDrag runs once for each page with that page's own L and T. Each
                        // page's text is positioned against its own Offset, AppendWidth and
                        // PageSize.
                        this._curGText.EndDrag(L, T);
                    }
                    // After the loop, the toolbar is synced once more, again with the font-change
                    // handler suppressed. Then the page the user started on is restored.
                    this._bNeedChangeFont = false;
                    // This point is reached only when no page returned early. By now every page in
                    // the range has been converted, and the button is set to isGo.
                    this.tsbTextVertical.Checked = isGo;
                    this._bNeedChangeFont = true;
                    SetCurrentPage(_realpage);
                }
                else if (index == 1)
                {
                    // isGo1 is another copy of ret. It plays the part here that isGo plays in
                    // scope 0.
                    bool isGo1 = ret;
                    // Scope 1 changes only the current page. No SetCurrentPage call is needed
                    // before measuring, since the page is already current.
                    GText.RecordFont[_nCurrentPage].Vertical = isGo1;
                    if (isGo1)        //垂直
                    {
                        if (this._curGText.Length > 0)
                        {
                            // In this scope _nCurrentPage takes the place of the loop index i used
                            // in the other scopes. It indexes the page item, the record and
                            // selectauto.
                            GPageItem _gp = (GPageItem)this._pageItems[_nCurrentPage];
                            int w = 0;
                            int x = 0;
                            int y = 0;

                            // Every string element on the page is measured, as in scopes 0 and 2.
                            for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                            {
                            GBase _gitem = (GBase)_gp.GraphicsItems[n];
                            if (_gitem.ObjectID == ObjectIDs.Element_String)
                            {
                                GText _gt = (GText)_gitem;
                                // The double-line and single-line sums follow the same rules as in
                                // scope 0. This includes w being replaced by the larger line sum
                                // when a double-line element is reached.
                                if (_gt.isDline)
                                {
                                    for (int p = 0; p < 2; p++)
                                    {
                                        for (int a = 0; a < _gt.paragraphitem[p]._rowItems[0]._charItems.Count; a++)
                                        {
                                            CharItem _citem = (CharItem)_gt.paragraphitem[p]._rowItems[0]._charItems[a];
                                            TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                            FontCharacter _fc = this._curGText.GetFontCharacter();
                                            _fc.Font = _tfont;
                                            if (p == 0) x += _fc.GetCharHeight();
                                            else if (p == 1) y += _fc.GetCharHeight();
                                        }
                                    }
                                    // For example, one double-line element whose lines add up to
                                    // 50 and 80 gives w = 80.
                                    if (x > y) w = x;
                                    else w = y;
                                }
                                else
                                {
                                    for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                    {
                                        CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                        TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                        FontCharacter _fc = this._curGText.GetFontCharacter();
                                        _fc.Font = _tfont;
                                        w += _fc.GetCharHeight();
                                    }
                                }
                            }
                            }


                            // The same width rules apply as in the all-pages case. The limit is
                            // either the usable page width or 389, chosen by selectauto.
                            if (RowItem.selectauto[this._nCurrentPage] == 0)
                            {
                                // On this page the width check uses the page item's PageValidSize,
                                // while the repositioning further down uses PageSize and Offset of
                                // the same item.
                                if (w > _gp.PageValidSize.Width)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    // On failure only the current page's record is reset. Nothing
                                    // else has changed, because this scope touches one page and
                                    // SetDirection has not run yet.
                                    GText.RecordFont[_nCurrentPage].Vertical = false;
                                    this.tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    Changedisplay(w);
                                }

                            }
                            else if (RowItem.selectauto[this._nCurrentPage] == 1)
                            {
                                // The 389 limit is the same fixed value in every scope and for
                                // both directions, and it does not depend on any of the page's own
                                // sizes.
                                if (w <= 389)
                                {
                                    Changedisplay(w);
                                }
                                else
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    GText.RecordFont[_nCurrentPage].Vertical = false;
                                    this.tsbTextVertical.Checked = false;
                                    return;
                                }
                            }
                        }
                    }
                    else             //水平
                    {
                        GPageItem _gp = (GPageItem)this._pageItems[_nCurrentPage];
                        int w = 0;

                        // Horizontal width here scans every string element on the page, as the
                        // other scopes do.
                        for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                        {
                            GBase _gitem = (GBase)_gp.GraphicsItems[n];
                            if (_gitem.ObjectID == ObjectIDs.Element_String)
                            {
                                GText _gt = (GText)_gitem;
                                for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                {
                                    CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                    TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                    FontCharacter _fc = this._curGText.GetFontCharacter();
                                    _fc.Font = _tfont;
                                    TextAPI.ABC abcWidth = _fc.GetCharAbcWidths(_citem.Data);
                                    int _totalWidth = (int)(abcWidth.abcA +
                                        abcWidth.abcB + abcWidth.abcC);
                                    w += _totalWidth;
                                }

                            }
                        }

                        if (RowItem.selectauto[this._nCurrentPage] == 0)
                        {
                            if (w > _gp.PageValidSize.Width)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_EN)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                return;
                            }
                            else
                            {
                                // As in the other scopes, a width equal to PageValidSize.Width is
                                // accepted and reaches Changedisplay.
                                Changedisplay(w);
                            }

                        }
                        else if (RowItem.selectauto[this._nCurrentPage] == 1)
                        {
                            if (w <= 389)
                            {
                                Changedisplay(w);
                            }
                            else
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_EN)
                                {
                                    MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                return;
                            }
                        }
                    }

                    // The try covers only the direction change. The toolbar sync and the
                    // positioning run outside it, and the font-record rebuild further down has its
                    // own try.
                    try
                    {
                        if (isGo1)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                this._curGText.SetDirection(isGo1, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                this._curGText.SetDirection(isGo1, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                            }
                           
                            this._curGText._bVerticalText = true;
                        }
                        else
                        {
                            this._curGText.SetDirection(isGo1, VerticalTextType.HORIZONTAL_TEXT);
                            this._curGText._bVerticalText = false;
                            GText.RecordFont[_nCurrentPage].VerticalType = VerticalTextType.HORIZONTAL_TEXT;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    this._bNeedChangeFont = false;
                    this.tsbTextVertical.Checked = isGo1;
                    this._bNeedChangeFont = true;
                    GPageItem _gp1 = (GPageItem)this._pageItems[_nCurrentPage];
                    int L = 0;

                    // The repositioning is the same as in the all-pages case, applied to the
                    // current page.
                    if (this._curGText.textalign == TextAlign.CENTER)
                    {
                        if (this._curGText.isDline)
                        {
                            this._curGText.doublelineOffsetWidth[0] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                          - this._curGText.paragraphitem[0].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[0].Location.X - this._curGText.Position.X));
                            this._curGText.doublelineOffsetWidth[1] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                - this._curGText.paragraphitem[1].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[1].Location.X - this._curGText.Position.X));
                        }

                        // For example, Offset.X = 0, AppendWidth = 8, PageSize.Width = 300, a
                        // paragraph width of 120 and Position.X = 40 give L = 0 + 8 + 90 - 40 = 58
                        // in the horizontal case. The vertical case gives 61.
                        if (this._curGText._bVerticalText) L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 + (_gp1.PageSize.Width
                          - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X);
                        else
                            L = (int)((_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                            - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X));
                    }
                    else if (this._curGText.textalign == TextAlign.LEFT)
                    {
                        if (this._curGText.isDline)
                        {
                            this._curGText.doublelineOffsetWidth[0] = 0;
                            this._curGText.doublelineOffsetWidth[1] = 0;
                        }
                        // For example, Offset.X = 10, AppendWidth = 0 and Position.X = 50 give L =
                        // 10 + 0 + 3 - 50 = -37, which is a move to the left.
                        L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 - this._curGText.Position.X);
                    }

                    // Only the text's overall Height is used here, so double-line text is centred
                    // vertically as one block.
                    int T = (int)(_gp1.Offset.Y + (_gp1.PageSize.Height - this._curGText.Height) / 2
                        - this._curGText.Position.Y + 0.5f);
                    // EndDrag is the last step for the page. The direction, the record's
                    // VerticalType, the toolbar button and any per-line offsets have already been
                    // updated by this point.
                    this._curGText.EndDrag(L, T);
                    // Scope 1 never changes the page, so this just re-applies the page it started
                    // on.
                    SetCurrentPage(_realpage);
                }
                else if (index == 2)     //从本页到末页
                {
                    // isGo2 holds ret for this scope. The loop's start value _nCurrentPage is read
                    // once, before SetCurrentPage moves the current page, so later moves do not
                    // change where the range begins.
                    bool isGo2 = ret;
                    // The loop starts at the current page and runs to the last one. Pages before
                    // it are left as they are.
                    for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                    {
                        // If _nCurrentPage is not below _nMaxPageCnt, the loop does not run at
                        // all. If the current page is the last one, the loop runs once and the
                        // result is close to scope 1, apart from details such as the extra toolbar
                        // sync after the loop.
                        GText.RecordFont[i].Vertical = isGo2;
                        SetCurrentPage(i);
                        if (isGo2)           //垂直
                        {
                            if (this._curGText.Length > 0)
                            {
                                GPageItem _gp = (GPageItem)this._pageItems[i];
                                int w = 0;
                                int x = 0;
                                int y = 0;

                                for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                                {
                                    GBase _gitem = (GBase)_gp.GraphicsItems[n];
                                    if (_gitem.ObjectID == ObjectIDs.Element_String)
                                    {
                                        GText _gt = (GText)_gitem;
                                        if (_gt.isDline)
                                        {
                                            for (int p = 0; p < 2; p++)
                                            {
                                                for (int a = 0; a < _gt.paragraphitem[p]._rowItems[0]._charItems.Count; a++)
                                                {
                                                    CharItem _citem = (CharItem)_gt.paragraphitem[p]._rowItems[0]._charItems[a];
                                                    TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                                    FontCharacter _fc = this._curGText.GetFontCharacter();
                                                    _fc.Font = _tfont;
                                                    if (p == 0) x += _fc.GetCharHeight();
                                                    else if (p == 1) y += _fc.GetCharHeight();
                                                }
                                            }
                                            if (x > y) w = x;
                                            else w = y;
                                        }
                                        else
                                        {
                                            for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                            {
                                                CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                                TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                                FontCharacter _fc = this._curGText.GetFontCharacter();
                                                _fc.Font = _tfont;
                                                w += _fc.GetCharHeight();
                                            }
                                        }
                                    }
                                }

                                if (RowItem.selectauto[i] == 0)
                                {
                                    if (w > _gp.PageValidSize.Width)
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        GText.RecordFont[i].Vertical = false;
                                        this.tsbTextVertical.Checked = false;
                                        return;
                                    }
                                    else
                                    {
                                        Changedisplay(w);
                                    }

                                }
                                else if (RowItem.selectauto[i] == 1)
                                {
                                    if (w <= 389)
                                    {
                                        Changedisplay(w);
                                    }
                                    else
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        else if (Language == LanguageDef.LAN_EN)
                                        {
                                            MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        }
                                        GText.RecordFont[i].Vertical = false;
                                        this.tsbTextVertical.Checked = false;
                                        return;
                                    }
                                }
                            }
                        }
                        else                //水平
                        {
                            GPageItem _gp = (GPageItem)this._pageItems[i];
                            int w = 0;

                            for (int n = 0; n < _gp.GraphicsItems.Count; n++)
                            {
                                GBase _gitem = (GBase)_gp.GraphicsItems[n];
                                if (_gitem.ObjectID == ObjectIDs.Element_String)
                                {
                                    GText _gt = (GText)_gitem;
                                    for (int a = 0; a < _gt.paragraphitem[0]._rowItems[0]._charItems.Count; a++)
                                    {
                                        CharItem _citem = (CharItem)_gt.paragraphitem[0]._rowItems[0]._charItems[a];
                                        TFont _tfont = this._curGText.GetFont(_citem.FontIndex);
                                        FontCharacter _fc = this._curGText.GetFontCharacter();
                                        _fc.Font = _tfont;
                                        TextAPI.ABC abcWidth = _fc.GetCharAbcWidths(_citem.Data);
                                        int _totalWidth = (int)(abcWidth.abcA +
                                            abcWidth.abcB + abcWidth.abcC);
                                        // For example, two characters with ABC parts of 1, 10, 1
                                        // and 0, 8, 2 add 12 and 10, so w = 22.
                                        w += _totalWidth;
                                    }

                                }
                            }
                            // In this scope, a horizontal text that is too long also resets the
                            // record and the toolbar button, unlike in scopes 0 and 1.
                            if (RowItem.selectauto[i] == 0)
                            {
                                if (w > _gp.PageValidSize.Width)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    // The record is already false here, because isGo2 is false in
                                    // this branch and was written at the top of the loop. Only the
                                    // reset of the button changes anything.
                                    GText.RecordFont[i].Vertical = false;
                                    this.tsbTextVertical.Checked = false;
                                    return;
                                }
                                else
                                {
                                    Changedisplay(w);
                                }

                            }
                            else if (RowItem.selectauto[i] == 1)
                            {
                                if (w <= 389)
                                {
                                    Changedisplay(w);
                                }
                                else
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "内容超长", "错误", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show(this, "Segment length exceeds limit!", "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                    GText.RecordFont[i].Vertical = false;
                                    this.tsbTextVertical.Checked = false;
                                    return;
                                }
                            }
                        }

                        try
                        {
                            if (isGo2)
                            {
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    this._curGText.SetDirection(isGo2, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                    GText.RecordFont[i].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                                }
                                else if (Language == LanguageDef.LAN_EN)
                                {
                                    this._curGText.SetDirection(isGo2, VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT);
                                    GText.RecordFont[i].VerticalType = VerticalTextType.VERTICAL_TEXT_RIGHT2LEFT;
                                }
                               
                                this._curGText._bVerticalText = true;
                            }
                            else
                            {
                                // In this scope the record's VerticalType is written before
                                // _bVerticalText is cleared. Neither value is read between the two
                                // assignments.
                                this._curGText.SetDirection(isGo2, VerticalTextType.HORIZONTAL_TEXT);
                                GText.RecordFont[i].VerticalType = VerticalTextType.HORIZONTAL_TEXT;
                                this._curGText._bVerticalText = false;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }

                        this._bNeedChangeFont = false;
                        this.tsbTextVertical.Checked = isGo2;
                        this._bNeedChangeFont = true;
                        GPageItem _gp1 = (GPageItem)this._pageItems[i];
                        int L = 0;
                        // T starts at 0 and is overwritten straight away. Its value does not
                        // depend on the alignment branch below.
                        int T = 0;

                        // T is computed before the alignment branch. The result is the same as in
                        // the other scopes.
                        T = (int)(_gp1.Offset.Y + (_gp1.PageSize.Height - this._curGText.Height) / 2
                          - this._curGText.Position.Y + 0.5f);

                        if (this._curGText.textalign == TextAlign.CENTER)
                        {
                            if (this._curGText.isDline)
                            {
                                this._curGText.doublelineOffsetWidth[0] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                              - this._curGText.paragraphitem[0].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[0].Location.X - this._curGText.Position.X));
                                this._curGText.doublelineOffsetWidth[1] = (int)(_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                    - this._curGText.paragraphitem[1].Width) / 2 + 0.5f - this._curGText.Position.X - (this._curGText.paragraphitem[1].Location.X - this._curGText.Position.X));
                            }

                            if (this._curGText._bVerticalText) L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 + (_gp1.PageSize.Width
                              - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X);
                            else
                                L = (int)((_gp1.Offset.X + _gp1.AppendWidth + (_gp1.PageSize.Width
                                - this._curGText.paragraphitem[0].Width) / 2 - this._curGText.Position.X));
                        }
                        else if (this._curGText.textalign == TextAlign.LEFT)
                        {
                            if (this._curGText.isDline)
                            {
                                this._curGText.doublelineOffsetWidth[0] = 0;
                                this._curGText.doublelineOffsetWidth[1] = 0;
                            }
                            L = (int)(_gp1.Offset.X + _gp1.AppendWidth + 3 - this._curGText.Position.X);
                        }
                        this._curGText.EndDrag(L, T);
                    }

                    // This final sync runs only when every page in the range got through its
                    // checks. After an early return the button is left as the last step set it.
                    this._bNeedChangeFont = false;
                    this.tsbTextVertical.Checked = isGo2;
                    this._bNeedChangeFont = true;
                    SetCurrentPage(_realpage);
                }

                // The font records are rebuilt after the layout change, over the same page range
                // as before. Any early return above skips this step.
                if (index == 0)
                {
                    // The whole rebuild loop sits in one try. An exception on one page also stops
                    // the rebuild of every page after it.
                    try
                    {
                        for (int i = 0; i < _nMaxPageCnt; i++)
                        {
                            // Each record is rebuilt from its stored family name and size, so the
                            // Vertical and VerticalType values just set are written back through
                            // CurrentFont_Record.
                            GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A failure here only shows a message. Records already rebuilt before the
                        // failing page stay as they are.
                        MessageBox.Show(ex.Message);
                    }
                }
                else if (index == 1)
                {
                    try
                    {

                        // CurrentFont_Record gets the page number as its third argument, the same
                        // number as the record slot it replaces.
                        GText.RecordFont[this._nCurrentPage] = CurrentFont_Record(GText.RecordFont[this._nCurrentPage].FamilyName, GText.RecordFont[this._nCurrentPage].FontSize, this._nCurrentPage);

                    }
                    catch (System.Exception ex)
                    {
                        // If CurrentFont_Record throws, the assignment does not happen. The record
                        // keeps the Vertical and VerticalType values written by the layout change.
                        MessageBox.Show(ex.Message);
                    }
                }
                else if (index == 2)
                {
                    try
                    {
                        // _nCurrentPage is read again here, after SetCurrentPage(_realpage). The
                        // rebuild covers the same range as the loop above as long as that call
                        // restored the starting page number.
                        for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                        {
                            GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }
	}

}
