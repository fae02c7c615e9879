/*
 * Handles several editor actions on the current page: checking the end letter chosen in cb_letter
 * against the letter sequence numbers in the page's text and recording a per-page letter count,
 * turning superscript and subscript on or off for the selection, and deleting pages. The handlers
 * share the form state _pageItems, _nCurrentPage and _curGText. The letter handler also uses
 * letter_Bel, letter_value and the static per-page array GText.nupcountvalue. Each write to
 * cb_letter.SelectedIndex from code is wrapped in letter_Bel = false and true, so the change event
 * it raises skips its checks. The two script toggles refuse when any text item on the page has a
 * character with hassn inside its selection, then realign the text and repaint pnlView, while the
 * three delete handlers pass a page span to DeleteSegement and GetSubSup maps an index from 0 to
 * 15 and a status to one raised or lowered character.
 */
using System;
using System.Windows.Forms;
using MyGraphics;
using SPData;
using System.Resources;
using FileTypeRegist;
using Microsoft.Office.Interop.Excel;
using SevenZip;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{

        /// <summary>
        /// Runs when cb_letter's selection changes and treats the chosen entry as the end letter of
        /// a letter sequence. The start letters come from the sequence-number ranges of the last
        /// text item on the current page and are looked up in cb_letter's own list, so the list
        /// order decides which letter counts as later. A valid choice stores the inclusive letter
        /// count in GText.nupcountvalue for the page. Any failure shows a message, resets the box
        /// and the page count, and, when a current text item exists, clears its ranges.
        /// </summary>
        private void cb_letter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The whole check runs only while letter_Bel is true, and code that changes cb_letter
            // clears it first.
            if (letter_Bel)
            {
                // With no current text item, the list returns to its first entry and the page
                // count to 0, and no ranges are touched.
                if (this._curGText == null)
                {
                    // Messages are chosen by Language. Only LAN_CHS and LAN_ENG have text, so any
                    // other value shows nothing while the reset below still runs.
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // letter_Bel is cleared while SelectedIndex is set from code. The
                    // SelectedIndexChanged this raises then skips the body instead of running the
                    // checks again. It must be set back to true afterwards, or later user choices
                    // are not checked.
                    letter_Bel = false;
                    this.cb_letter.SelectedIndex = 0;
                    // letter_value is reset as well, so a later order failure returns the box to
                    // entry 0 rather than to an older choice.
                    letter_value = 0;
                    letter_Bel = true;
                    // nupcountvalue is kept per page, and 0 records that the current page has no
                    // letter count.
                    GText.nupcountvalue[_nCurrentPage] = 0;
                    // This return also skips the SetFocus2View and ReFocus calls at the end of the
                    // handler.
                    return;
                }
                // Stays null unless the page holds at least one text item.
                string[] letterstr = null;
                // The current page is cast to GPageItem, and all of its graphics items are
                // scanned, not only _curGText.
                GPageItem item = (GPageItem)_pageItems[_nCurrentPage];
                for (int i = 0; i < item.GraphicsItems.Count; i++)
                {
                    GBase g = (GBase)item.GraphicsItems[i];
                    // Items with any other object ID are passed over and leave letterstr
                    // untouched.
                    if (g.ObjectID == ObjectIDs.OID_TEXT)
                    {
                        GText text = (GText)g;
                        // letterstr is created anew for every text item, so only the ranges of the
                        // last text item on the page reach the checks below. It holds one slot per
                        // sequence-number range.
                        letterstr = new string[text._lsSNRange.Count];
                        // nRange starts at -1 and is raised before use, so it equals the range's
                        // position in _lsSNRange, counting from 0.
                        int nRange = -1;
                        foreach (UpdateRange range in text._lsSNRange)
                        {
                            nRange++;
                            // Only the row at the range's end paragraph and end row is read, so
                            // StartSubIndex and EndSubIndex are both taken as positions in that
                            // one row.
                            CharItem[] cis = text.paragraphitem[range.EndParagraphIndex].GetRowCharItems(range.EndRowIndex);
                            // A range whose end lies past the row's last character is skipped, and
                            // its slot stays null.
                            if (cis.Length >= range.EndSubIndex + 1)
                            {
                                // Reads the characters after StartSubIndex up to and including
                                // EndSubIndex. Math.Min keeps the character at EndSubIndex in the
                                // read when the start is not before the end. Example: start 2 and
                                // end 4 read 3 and 4, while start 4 and end 4 read 4 alone.
                                for (int j = Math.Min(range.StartSubIndex + 1, range.EndSubIndex); j <= range.EndSubIndex; j++)
                                {
                                    // With exactly two ranges, each range's letters go into its
                                    // own slot, in range order. With any other count, all letters
                                    // are appended into slot 0.
                                    if (letterstr.Length == 2) letterstr[nRange] += cis[j].Data.ToString();
                                    else letterstr[0] += cis[j].Data.ToString();

                                }
                            }
                        }
                    }
                }
                // letterstr is null here when the page holds no text item. Its length is 0 when
                // the last text item has no sequence ranges. Both cases fall to the error branch
                // below.
                if (letterstr != null && letterstr.Length != 0)
                {
                    // getindex has one slot per letterstr slot and receives the list index found
                    // for that slot's letters.
                    int[] getindex = new int[letterstr.Length];
                    Array.Clear(getindex, 0, getindex.Length);
                    for (int ii = 0; ii < letterstr.Length; ii++)
                    {
                        // Slots are tested in order, and the first one that fails IsLetter ends
                        // the handler through the reset below, even when earlier slots passed. A
                        // slot left null because its range was skipped is handed to IsLetter as
                        // null.
                        if (IsLetter(letterstr[ii]))
                        {
                            // FindString gives the index of the first list item starting with
                            // these letters, or -1 when none does.
                            int beginindex = this.cb_letter.FindString(letterstr[ii], 0);
                            // The selected end letter must lie strictly after the start letter in
                            // the list. An equal or earlier choice goes back to the previous
                            // selection and drops the page's sequence ranges.
                            if (beginindex >= (this.cb_letter.SelectedIndex))
                            {
                                // Same two-language message pattern as above, used here when the
                                // chosen end letter does not come after the start letter in the
                                // list.
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    MessageBox.Show(this, "结束序号值必须大于当前起始序号值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else if (Language == LanguageDef.LAN_ENG)
                                {
                                    MessageBox.Show(this, "End sequence must be greater than Start sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                letter_Bel = false;
                                // Unlike the branches for missing letters, this one returns to
                                // letter_value rather than 0 and leaves letter_value as it was.
                                this.cb_letter.SelectedIndex = letter_value;
                                letter_Bel = true;
                                // The current text item's ranges are emptied and CleearSN(2) is
                                // called before the page count is set to zero. The same three
                                // steps recur in every other reset that has a current text item.
                                _curGText._lsSNRange.Clear();
                                _curGText.CleearSN(2);
                                GText.nupcountvalue[_nCurrentPage] = 0;
                                // InvalidatePage is called last, after the text item's ranges and
                                // the page count have been reset.
                                this._curGText.InvalidatePage();
                                // Returning here skips the count calculation and the SetFocus2View
                                // and ReFocus calls below.
                                return;
                            }
                            else getindex[ii] = beginindex;

                        }
                        else
                        {
                            // Reached for the first slot whose letters fail IsLetter.
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_ENG)
                            {
                                MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            // Resets to entry 0 with letter_Bel cleared, the same way as the
                            // branch with no current text item.
                            letter_Bel = false;
                            this.cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            _curGText._lsSNRange.Clear();
                            _curGText.CleearSN(2);
                            GText.nupcountvalue[_nCurrentPage] = 0;
                            // This branch and the one below also clear the current text item's
                            // selection, which the order check above leaves in place.
                            this._curGText._urSelectedRange.Clear();
                            this._curGText.InvalidatePage();
                            // The return stops the loop at the first failing slot, so later slots
                            // are never examined.
                            return;
                        }
                    }
                    // Two slots arise only when the last text item has exactly two ranges, each of
                    // which filled its own slot.
                    if (getindex.Length == 2)
                    {
                        // The later of the two start letters sets the count. Example: start
                        // letters at list indexes 2 and 4 with index 7 selected give 7 - 4 + 1 =
                        // 4.
                        GText.nupcountvalue[_nCurrentPage] = this.cb_letter.SelectedIndex - Math.Max(getindex[0], getindex[1]) + 1;
                    }
                    else if (getindex.Length == 1)
                    {
                        // The count includes both ends. Example: a start letter at index 2 with
                        // index 5 selected gives 5 - 2 + 1 = 4, the letters at indexes 2 through
                        // 5.
                        GText.nupcountvalue[_nCurrentPage] = this.cb_letter.SelectedIndex - getindex[0] + 1;
                    }
                }
                else
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Unlike the two resets above, this branch does not return, so SetFocus2View
                    // and ReFocus still run afterwards.
                    letter_Bel = false;
                    this.cb_letter.SelectedIndex = 0;
                    letter_value = 0;
                    letter_Bel = true;
                    // _curGText is non-null here, because the null case returned at the top of the
                    // handler.
                    _curGText._lsSNRange.Clear();
                    _curGText.CleearSN(2);
                    GText.nupcountvalue[_nCurrentPage] = 0;
                    this._curGText._urSelectedRange.Clear();
                    this._curGText.InvalidatePage();
                }
                //编辑区刷新
                SetFocus2View();
                // ReFocus runs on the current text item after SetFocus2View, both on the success
                // path and after the reset for a page without ranges.
                if(this._curGText != null)
                this._curGText.ReFocus();
            }
        }
        /// <summary>
        /// 根据索引和上下标状态返回上下标
        /// </summary>
        /// <param name="index">数字索引,正常数字、+－=()从0--15</param>
        /// <param name="status">所需上下标状态:0表示上标,1表示下标</param>
        /// <returns>返回需要的上下标</returns>
        private char GetSubSup(int index, int status)
        {
            // Index 0 to 9 gives the digit of the same value, 10 to 14 give + - = ( ) in that
            // order, and 15 has its own pair of characters. Any status other than 0 or 1 falls
            // back to the superscript form. An index outside 0 to 15 returns the superscript zero
            // set here. Example: GetSubSup(3, 1) gives '₃' and GetSubSup(12, 0) gives '⁼'.
            char result = '⁰';	//默认是零的上标;
            // The outer switch picks the character by index, and each inner switch picks the form
            // by status.
            switch (index)
            {
                case 0:
                    // Every case repeats this shape: status 0 and the default arm give the
                    // superscript form, and status 1 gives the subscript form. A new character
                    // therefore needs a case with the same three arms.
                    switch (status)
                    {
                        case 0:
                            result = '⁰';
                            break;
                        case 1:
                            result = '₀';
                            break;
                        default:
                            result = '⁰';
                            break;
                    }
                    break;
                case 1:
                    switch (status)
                    {
                        case 0:
                            result = '¹';
                            break;
                        case 1:
                            result = '₁';
                            break;
                        default:
                            result = '¹';
                            break;
                    }
                    break;
                case 2:
                    switch (status)
                    {
                        case 0:
                            result = '²';
                            break;
                        case 1:
                            result = '₂';
                            break;
                        default:
                            result = '²';
                            break;
                    }
                    break;
                case 3:
                    switch (status)
                    {
                        case 0:
                            result = '³';
                            break;
                        case 1:
                            result = '₃';
                            break;
                        default:
                            result = '³';
                            break;
                    }
                    break;
                case 4:
                    switch (status)
                    {
                        case 0:
                            result = '⁴';
                            break;
                        case 1:
                            result = '₄';
                            break;
                        default:
                            result = '⁴';
                            break;
                    }
                    break;
                case 5:
                    switch (status)
                    {
                        case 0:
                            result = '⁵';
                            break;
                        case 1:
                            result = '₅';
                            break;
                        default:
                            result = '⁵';
                            break;
                    }
                    break;
                case 6:
                    switch (status)
                    {
                        case 0:
                            result = '⁶';
                            break;
                        case 1:
                            result = '₆';
                            break;
                        default:
                            result = '⁶';
                            break;
                    }
                    break;
                case 7:
                    switch (status)
                    {
                        case 0:
                            result = '⁷';
                            break;
                        case 1:
                            result = '₇';
                            break;
                        default:
                            result = '⁷';
                            break;
                    }
                    break;
                case 8:
                    switch (status)
                    {
                        case 0:
                            result = '⁸';
                            break;
                        case 1:
                            result = '₈';
                            break;
                        default:
                            result = '⁸';
                            break;
                    }
                    break;
                case 9:
                    switch (status)
                    {
                        case 0:
                            result = '⁹';
                            break;
                        case 1:
                            result = '₉';
                            break;
                        default:
                            result = '⁹';
                            break;
                    }
                    break;
                // Indexes 10 to 14 cover the signs and brackets, each with a raised and a lowered
                // form.
                case 10:
                    switch (status)
                    {
                        case 0:
                            result = '⁺';
                            break;
                        case 1:
                            result = '₊';
                            break;
                        default:
                            result = '⁺';
                            break;
                    }
                    break;
                case 11:
                    switch (status)
                    {
                        case 0:
                            result = '⁻';
                            break;
                        case 1:
                            result = '₋';
                            break;
                        default:
                            result = '⁻';
                            break;
                    }
                    break;
                case 12:
                    switch (status)
                    {
                        case 0:
                            result = '⁼';
                            break;
                        case 1:
                            result = '₌';
                            break;
                        default:
                            result = '⁼';
                            break;
                    }
                    break;
                case 13:
                    switch (status)
                    {
                        case 0:
                            result = '⁽';
                            break;
                        case 1:
                            result = '₍';
                            break;
                        default:
                            result = '⁽';
                            break;
                    }
                    break;
                case 14:
                    switch (status)
                    {
                        case 0:
                            result = '⁾';
                            break;
                        case 1:
                            result = '₎';
                            break;
                        default:
                            result = '⁾';
                            break;
                    }
                    break;
                // The subscript form for index 15 is written as a Unicode escape rather than as a
                // literal character.
                case 15:
                    switch (status)
                    {
                        case 0:
                            result = 'ⁿ';
                            break;
                        case 1:
                            result = '\u208F';
                            break;
                        default:
                            result = 'ⁿ';
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Handles a click on tbTextSub. It refuses when there is no current text item, when the
        /// text is vertical, or when a sequence-number character lies inside any text item's
        /// selection on the page. Otherwise it flips the button, copies the button state into
        /// _curGText.FontSuperscript, realigns the text and repaints pnlView.
        /// </summary>
        private void tbTextSub_Click(object sender, System.EventArgs e)
        {
            // Without a current text item the click does nothing, and the button state is kept.
            if (this._curGText == null)
            {
                return;
            }
            // Vertical text never takes superscript or subscript, and the button state stays
            // unchanged.
            if (this._curGText.VerticalText)
            {
                // Vertical text gets an error icon here, while the sequence-number refusals below
                // use a warning icon.
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "当前段为横向输入，不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    MessageBox.Show(this, "Vertical Text not allow setup superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            // Graphics items are cast to GBase, and only those whose ObjectID is OID_TEXT are
            // checked below.
            GPageItem pi = (GPageItem)this._pageItems[this._nCurrentPage];

            // Every text item on the page is checked against its own selection, not only
            // _curGText. One sequence number inside any selection stops the whole click before the
            // font or button changes.
            for (int i = 0; i < pi.GraphicsItems.Count; i++)
            {
                GBase gb = (GBase)pi.GraphicsItems[i];
                // Items that are not text are skipped without any check.
                if (gb.ObjectID == ObjectIDs.OID_TEXT)
                {
                    GText g_text = (GText)gb;
                    // A selection spanning paragraphs is checked on the first row of paragraphs 0
                    // and 1 only, so these checks expect at most two paragraphs, each read from
                    // row 0.
                    if (g_text._urSelectedRange.EndParagraphIndex != g_text._urSelectedRange.StartParagraphIndex)
                    {
                        // A forward selection covers paragraph 0 after StartSubIndex plus
                        // paragraph 1 up to and including EndSubIndex. The backward branch below
                        // swaps the roles of the two indexes.
                        if (g_text._urSelectedRange.EndParagraphIndex >
                            g_text._urSelectedRange.StartParagraphIndex)
                        {
                            for (int ir = 0; ir <
                                  g_text.paragraphitem[0]._rowItems[0]._charItems.Count; ir++)
                            {
                                // The comparison is strict, so the character at StartSubIndex is
                                // not checked. Example: StartSubIndex 2 checks characters 3 onward
                                // in row 0 of paragraph 0.
                                if (ir >
                                  g_text._urSelectedRange.StartSubIndex
                                     && g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    // Returning here leaves FontSuperscript and the button
                                    // untouched and skips any text items after this one.
                                    return;
                                }
                            }
                            for (int ir = 0; ir <
                                   g_text.paragraphitem[1]._rowItems[0]._charItems.Count; ir++)
                            {
                                // The comparison includes EndSubIndex. Example: EndSubIndex 1
                                // checks characters 0 and 1 in row 0 of paragraph 1.
                                if (ir <=
                                  g_text._urSelectedRange.EndSubIndex
                                     && g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                        }
                        else
                        {
                            for (int ir = 0; ir <
                                g_text.paragraphitem[0]._rowItems[0]._charItems.Count; ir++)
                            {
                                // Example for a backward selection: EndSubIndex 5 checks paragraph
                                // 0 from character 6, and StartSubIndex 3 then checks paragraph 1
                                // from character 0 through 3.
                                if (ir > g_text._urSelectedRange.EndSubIndex
                                     && g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                            // Paragraph 1 is checked from its first character, because a backward
                            // selection there runs up to StartSubIndex.
                            for (int ir = 0; ir <
                                  g_text.paragraphitem[1]._rowItems[0]._charItems.Count; ir++)
                            {
                                if (ir <=
                                  g_text._urSelectedRange.StartSubIndex
                                     && g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Within one paragraph, the span is the characters above the smaller sub
                        // index up to and including the larger one. Example: sub indexes 1 and 4
                        // check characters 2, 3 and 4, but not 1.
                        int nParagraphIndex = g_text._urSelectedRange.EndParagraphIndex;
                        // A larger StartSubIndex means the selection runs backwards within the
                        // paragraph, so the two bounds trade places in the test below.
                        if (g_text._urSelectedRange.StartSubIndex >
                            g_text._urSelectedRange.EndSubIndex)
                        {
                            // The loop length comes from row 0 of nParagraphIndex, while the
                            // characters are read from paragraph 1 or paragraph 0, as chosen
                            // below.
                            for (int ir = 0; ir <
                                 g_text.paragraphitem[nParagraphIndex]._rowItems[0]._charItems.Count; ir++)
                            {
                                if (ir <=
                                    g_text._urSelectedRange.StartSubIndex
                                    && ir > g_text._urSelectedRange.EndSubIndex)
                                {
                                    // Any paragraph index other than 1 is checked against
                                    // paragraph 0.
                                    if (nParagraphIndex == 1)
                                    {
                                        // Only characters inside the span reach this hassn test,
                                        // and characters outside it are ignored whatever they
                                        // hold.
                                        if (g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                        {
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            else if (Language == LanguageDef.LAN_ENG)
                                            {
                                                MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            return;
                                        }
                                    }
                                    else if (g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        else if (Language == LanguageDef.LAN_ENG)
                                        {
                                            MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // When StartSubIndex equals EndSubIndex, no index satisfies the test,
                            // so an empty selection passes without any character being checked.
                            for (int ir = 0; ir <
                                 g_text.paragraphitem[nParagraphIndex]._rowItems[0]._charItems.Count; ir++)
                            {
                                if (ir <=
                                    g_text._urSelectedRange.EndSubIndex
                                    && ir > g_text._urSelectedRange.StartSubIndex)
                                {
                                    // Same paragraph choice as in the branch above: index 1 reads
                                    // paragraph 1, and any other index reads paragraph 0.
                                    if (nParagraphIndex == 1)
                                    {
                                        if (g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                        {
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            else if (Language == LanguageDef.LAN_ENG)
                                            {
                                                MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            return;
                                        }
                                    }
                                    else if (g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        else if (Language == LanguageDef.LAN_ENG)
                                        {
                                            MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The value finally written to FontSuperscript is the toggled Checked state of
            // tbTextSub, so the flag and the button agree after each click. This handler drives
            // FontSuperscript, and tbTextSup drives FontSubscript.
            this._curGText.FontSuperscript = true;
            this.tbTextSub.Checked = !tbTextSub.Checked;
            this._curGText.FontSuperscript = this.tbTextSub.Checked;
            // Realignment comes before the repaint, so the panel draws the new layout.
            RealignText();
            this.pnlView.Invalidate();
        }

        /// <summary>
        /// Handles a click on tbTextSup with the same refusals and selection checks as
        /// tbTextSub_Click. The result is written to FontSubscript instead, and the button flips
        /// only after at least one text item on the page has passed its checks.
        /// </summary>
        private void tbTextSup_Click(object sender, System.EventArgs e)
        {
            // With no current text item, the click changes nothing.
            if(this._curGText==null)
            {
                return;
            }
            if (this._curGText.VerticalText)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "当前段为横向输入，不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    MessageBox.Show(this, "Vertical Text not allow setup superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // The vertical-text refusal returns before any page item is read.
                return;
            }
            // boolSet becomes true only when at least one text item on the page passes the
            // sequence-number check. With no text item on the page, the button is not toggled.
            bool boolSet = false;
            GPageItem pi = (GPageItem)this._pageItems[this._nCurrentPage];

            // A passing text item only sets boolSet, and the scan goes on. A sequence number in
            // any later item still returns before the toggle.
            for (int i = 0; i < pi.GraphicsItems.Count; i++)
            {
                GBase gb = (GBase)pi.GraphicsItems[i];
                if (gb.ObjectID == ObjectIDs.OID_TEXT)
                {
                    GText g_text = (GText)gb;
                    // Selections that span paragraphs read only paragraphs 0 and 1, row 0, exactly
                    // as tbTextSub_Click does.
                    if (g_text._urSelectedRange.EndParagraphIndex != g_text._urSelectedRange.StartParagraphIndex)
                    {
                        if (g_text._urSelectedRange.EndParagraphIndex >
                            g_text._urSelectedRange.StartParagraphIndex)
                        {
                            for (int ir = 0; ir <
                                  g_text.paragraphitem[0]._rowItems[0]._charItems.Count; ir++)
                            {
                                // Strictly after StartSubIndex. Example: StartSubIndex 0 checks
                                // paragraph 0 from character 1 onward.
                                if (ir >
                                  g_text._urSelectedRange.StartSubIndex
                                     && g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                            for (int ir = 0; ir <
                                   g_text.paragraphitem[1]._rowItems[0]._charItems.Count; ir++)
                            {
                                // EndSubIndex itself is included. Example: EndSubIndex 3 checks
                                // characters 0 through 3 of paragraph 1.
                                if (ir <=
                                  g_text._urSelectedRange.EndSubIndex
                                     && g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                        }
                        else
                        {
                            for (int ir = 0; ir <
                                g_text.paragraphitem[0]._rowItems[0]._charItems.Count; ir++)
                            {
                                // Example for a backward selection: EndSubIndex 4 and
                                // StartSubIndex 2 check paragraph 0 from character 5 and paragraph
                                // 1 through character 2.
                                if (ir > g_text._urSelectedRange.EndSubIndex
                                     && g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                            for (int ir = 0; ir <
                                  g_text.paragraphitem[1]._rowItems[0]._charItems.Count; ir++)
                            {
                                if (ir <=
                                  g_text._urSelectedRange.StartSubIndex
                                     && g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    else if (Language == LanguageDef.LAN_ENG)
                                    {
                                        MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    }
                                    return;
                                }
                            }
                        }
                        // Reached only when neither paragraph's checks returned early.
                        boolSet = true;
                    }
                    else
                    {
                        int nParagraphIndex = g_text._urSelectedRange.EndParagraphIndex;
                        // Within one paragraph, the lower sub index is excluded and the higher one
                        // included, whichever of the two is the start. Example: StartSubIndex 6
                        // and EndSubIndex 2 check characters 3 to 6.
                        if (g_text._urSelectedRange.StartSubIndex >
                            g_text._urSelectedRange.EndSubIndex)
                        {
                            for (int ir = 0; ir <
                                 g_text.paragraphitem[nParagraphIndex]._rowItems[0]._charItems.Count; ir++)
                            {
                                if (ir <=
                                    g_text._urSelectedRange.StartSubIndex
                                    && ir > g_text._urSelectedRange.EndSubIndex)
                                {
                                    // Only paragraph index 1 reads paragraph 1, and any other
                                    // index reads paragraph 0, while the loop length still comes
                                    // from nParagraphIndex.
                                    if (nParagraphIndex == 1)
                                    {
                                        if (g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                        {
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            else if (Language == LanguageDef.LAN_ENG)
                                            {
                                                MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            return;
                                        }
                                    }
                                    else if (g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        else if (Language == LanguageDef.LAN_ENG)
                                        {
                                            MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int ir = 0; ir <
                                 g_text.paragraphitem[nParagraphIndex]._rowItems[0]._charItems.Count; ir++)
                            {
                                // Equal sub indexes make this test false for every index, so such
                                // a text item sets boolSet without any character being checked.
                                if (ir <=
                                    g_text._urSelectedRange.EndSubIndex
                                    && ir > g_text._urSelectedRange.StartSubIndex)
                                {
                                    if (nParagraphIndex == 1)
                                    {
                                        if (g_text.paragraphitem[1]._rowItems[0]._charItems[ir].hassn)
                                        {
                                            if (Language == LanguageDef.LAN_CHS)
                                            {
                                                MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            else if (Language == LanguageDef.LAN_ENG)
                                            {
                                                MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                            return;
                                        }
                                    }
                                    else if (g_text.paragraphitem[0]._rowItems[0]._charItems[ir].hassn)
                                    {
                                        if (Language == LanguageDef.LAN_CHS)
                                        {
                                            MessageBox.Show(this, "序号不允许设置上下标！", "错误",
                                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        else if (Language == LanguageDef.LAN_ENG)
                                        {
                                            MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                        // Reached when no character in the one-paragraph span returned early.
                        boolSet = true;
                    }
                }
            }
            if (boolSet)
            {
                // The true written here is replaced after this block by the flipped button state.
                this._curGText.FontSubscript = true;
                this.tbTextSup.Checked = !tbTextSup.Checked;
            }
            // This runs even when boolSet stayed false, so FontSubscript is then written from the
            // unchanged button state.
            this._curGText.FontSubscript = this.tbTextSup.Checked;
            // Realigning and repainting run even when boolSet is false and nothing was toggled.
            RealignText();
            this.pnlView.Invalidate();
        }

        /// <summary>
        /// Records cmbWidth's SelectedIndex in cmbwidthselectindex on each click. The value is -1
        /// when no entry is selected.
        /// </summary>
        private void cmbWidth_Click(object sender, System.EventArgs e)
        {
            // Keeps the index that is selected at the moment the box is clicked.
            cmbwidthselectindex = cmbWidth.SelectedIndex ;
        }

        /// <summary>
        /// Deletes the current page by passing its index and that index plus one to DeleteSegement.
        /// Example: with page 3 current, DeleteSegement(3, 4) is called, and only page 3 is in the
        /// span.
        /// </summary>
        private void popTextDelete_Current_Click(object sender, System.EventArgs e)
        {
            // The index is captured before AppendPage can run, so the delete still targets the
            // page that was current when the menu was used.
            int curPageIndex = this._nCurrentPage;
            // When the first page is the only one, a page is appended before the delete so that a
            // page is still there afterwards.
            if (curPageIndex == 0 && this._pageItems != null && this._pageItems.Count == 1)
            {
                // A page is appended only for page 0 when exactly one page exists. With a null
                // _pageItems the check fails, nothing is appended, and the delete is still tried.
                AppendPage();
            }
            // Any exception from the delete is swallowed: no message is shown and the view is not
            // repainted.
            try
            {
                // The end passed is one past the page to delete, so DeleteSegement takes a start
                // index and an exclusive end.
                this.DeleteSegement(curPageIndex, curPageIndex + 1);
                // The repaint runs only when DeleteSegement returns without throwing.
                this.pnlView.Invalidate();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Deletes the current page and every later page, passing the current index as the start
        /// and _nMaxPageCnt as the end. Example: with _nMaxPageCnt 5 and page 2 current,
        /// DeleteSegement(2, 5) covers pages 2, 3 and 4.
        /// </summary>
        private void popTextDelete_Cbellow_Click(object sender, System.EventArgs e)
        {
            // The outer try also swallows exceptions from AppendPage, and the inner one swallows
            // those from the delete, so no failure reaches the user.
            try
            {
                // The end is read before AppendPage runs, so a page appended below lies outside
                // the deleted span and survives. Deleting from page 0 therefore still leaves one
                // page.
                int nEndIndex = this._nMaxPageCnt;
                int nStartIndex = this._nCurrentPage;
                // Only a start at page 0 appends a page; a later start keeps the pages above it.
                if (nStartIndex == 0)
                {
                    // Unlike the current-page delete, this appends whenever the start is page 0,
                    // whatever the page count.
                    AppendPage();
                }
                try
                {
                    this.DeleteSegement(nStartIndex, nEndIndex);
                    // As in the current-page delete, pnlView is repainted only after a delete that
                    // does not throw.
                    this.pnlView.Invalidate();
                }
                catch (System.Exception)
                {
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Asks for a page range in frmRangeSegement and deletes it when the dialog returns OK.
        /// </summary>
        private void popTextDelete_Range_Click(object sender, System.EventArgs e)
        {
            // A new dialog is built on every click and given the form's Language before it is
            // shown.
            frmRangeSegement deRange = new frmRangeSegement();
            deRange.Language = Language;
            // The dialog is given the current page count as CbNum.
            deRange.CbNum = this._nMaxPageCnt;
            // Any result other than OK skips the delete and leaves the pages as they are.
            if (deRange.ShowDialog() == DialogResult.OK)
            {
                // The dialog's numbers are 1-based and include both ends. Subtracting 1 from the
                // start alone yields a 0-based start and an exclusive end, the same form as the
                // current-page delete. Example: pages 2 to 4 become DeleteSegement(1, 4), removing
                // indexes 1, 2 and 3.
                int nStartIndex = deRange.StartNumber - 1;
                int nEndIndex = deRange.EndNumber;
                // The numbers are read before Close, and the delete follows only an OK result.
                deRange.Close();
                // No try surrounds this call, so an exception from DeleteSegement propagates,
                // unlike in the other two delete handlers.
                DeleteSegement(nStartIndex, nEndIndex);
                this.pnlView.Invalidate();
            }
        }
	}
}
