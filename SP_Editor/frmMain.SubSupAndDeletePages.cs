/*
 * Handles letter numbering, the script buttons and page-range text deletion for the main form. The
 * letter drop-down handler reads the numbering characters of _curGText and looks each one up in
 * the descending letter list. It then stores in GText.nupcountvalue, per page, how many letters
 * reach the chosen end letter, and clears the numbering on invalid input. The script buttons scan
 * every text item on the current page and refuse when a selection covers a numbering character;
 * otherwise they toggle a flag on _curGText, realign and repaint. GetSubSup maps an index and a
 * status to a Unicode script character, and the delete items pass page bounds to DeleteSegement.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using FileTypeRegist;
using MyGraphics;
using PageSetup;
using PrintSetup;
using ElnoRa;
using SPDATA;
using System.Drawing.Text;
using System.Resources;




namespace SP_Editor
{
    public partial class frmMain : Form
    {
        #region 自定义类和申请变量

        /// <summary> 下拉框序号字母选择事件 </summary>
        private void cb_letter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // letter_Bel is a re-entry guard. Each branch below clears it before setting
            // cb_letter.SelectedIndex, because that assignment raises this same event again, and
            // sets it back afterwards. If a step is added between the two, keep it inside the
            // false window or the handler will run recursively.
            if (letter_Bel)
            {
                // With no current text there is nothing to compare against. The selection falls
                // back to the first entry and the page count is reset.
                if (_curGText == null) //判断当前位置是否存在文本信息
                {
                    // Only the Chinese and English settings show a message. With any other
                    // Language value the box is skipped, but the reset below still runs, so the
                    // selection jumps back without a message.
                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    letter_Bel = false;
                    cb_letter.SelectedIndex = 0; //如果不存在文本信息就将下拉框选区恢复为初始状况
                    // letter_value is kept equal to the index just restored, so a later invalid
                    // order choice in this handler also falls back to the first entry.
                    letter_value = 0;
                    letter_Bel = true;

                    //按当前图纸面编号从0开始
                    GText.nupcountvalue[_nCurrentPage] = 0;
                }
                else
                {
                    // aa stays null unless a text item on the current page is the very object held
                    // in _curGText. A null aa, like a zero-length one, sends control to the final
                    // error branch, which clears the numbering.
                    string[] aa = null;
                    // Only the current page is searched. The entries are cast to GPageItem and
                    // GBase, so the lists must hold those types or the cast throws
                    // InvalidCastException.
                    GPageItem g2 = (GPageItem)_pageItems[_nCurrentPage];
                    for (int i = 0; i < g2.GraphicsItems.Count; i++)
                    {
                        GBase g = (GBase)g2.GraphicsItems[i];

                        // ObjectID is tested first so that only text objects are compared, and
                        // ReferenceEquals matches the exact instance, not a different text with
                        // equal content. The loop does not stop at the match, so the remaining
                        // items are still visited.
                        if (g.ObjectID == ObjectIDs.Text && ReferenceEquals(g, _curGText))
                        {
                            // The cast relies on the ObjectIDs.Text check above. t is the same
                            // object as _curGText, so the ranges read below are those of the
                            // current text.
                            GText t = (GText)g;

                            // aa gets one slot per numbering range of the current text.
                            aa = new string[t._lsSNRange.Count];

                            // nRange starts at -1 and is raised at the top of each pass, so the
                            // first range gets slot 0. Because the increment comes before the
                            // length check, a skipped range still uses up its slot, which keeps
                            // slot numbers in range order.
                            int nRange = -1;
                            foreach (UpdateRange Range in t._lsSNRange)
                            {
                                nRange++;
                                // Only the row named by EndRowIndex is read, so numbering is taken
                                // from that one row of the paragraph.
                                CharItem[] items1 = t.paragraphitem[Range.EndParagraphIndex].GetRowCharItems(Range.EndRowIndex);

                                //获取序号的范围

                                if (items1.Length < Range.EndSubIndex + 1) //判断当前位置是否存在文本信息
                                {
                                    // The row is too short to reach EndSubIndex, so reading it
                                    // would index past items1. The range is passed over and adds
                                    // no characters. For example, a row of 3 items with
                                    // EndSubIndex 3 is skipped, since 3 < 4.
                                    continue;
                                }

                                // This collects the characters after StartSubIndex up to and
                                // including EndSubIndex. When the range holds a single position,
                                // Math.Min keeps the start at EndSubIndex so that one character is
                                // still read.
                                for (int j = Math.Min(Range.StartSubIndex + 1, Range.EndSubIndex); j <= Range.EndSubIndex; j++)
                                {
                                    // With exactly two ranges, each range's letters go into its
                                    // own slot, in range order. With any other count, all letters
                                    // are joined into slot 0, and the other slots stay null, so the
                                    // letter check below fails on them.
                                    if (aa.Length == 2) aa[nRange] += items1[j].Data.ToString();
                                    else aa[0] += items1[j].Data.ToString();
                                }

                            }
                        }
                    }

                    //获得对应的整数值，与下拉菜单中的位置进行比对
                    if (aa != null && aa.Length != 0)
                    {
                        // nup1 receives one drop-down index per slot of aa, in the same order, and
                        // is only read once every slot has passed the checks below.
                        int[] nup1 = new int[aa.Length];
                        Array.Clear(nup1, 0, nup1.Length);
                        // Slots are checked in order, and the first failing one ends the handler,
                        // so later slots are not looked up in that case.
                        for (int i = 0; i < aa.Length; i++)
                        {
                            // A slot passes only when IsLetter accepts the whole text collected
                            // for it. Only a passing slot is located in the drop-down.
                            if (IsLetter(aa[i]))
                            {
                                // FindString returns the index of the first entry whose text
                                // begins with the given string, ignoring case, or -1 if none does.
                                // A string of several letters therefore only matches an entry that
                                // begins with all of them.
                                int val = cb_letter.FindString(aa[i], 0);
                                // The drop-down is in descending order, so a larger index means an
                                // earlier letter. The chosen end letter must sit at a smaller
                                // index than every letter found in the segment. An equal index is
                                // rejected too.
                                if (val >= cb_letter.SelectedIndex) //因为下拉菜单已经设定降序排列，必须满足下标值越大，字母在序列中越靠前
                                {
                                    // This message differs from the one for missing or non-letter
                                    // numbering, so the user can tell an order error apart from
                                    // those cases.
                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "结束序号值必须大于当前起始序号值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "End sequence must be greater than Start sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                                    letter_Bel = false;
                                    // letter_value holds the index from before this change, so an
                                    // invalid choice puts the earlier letter back instead of
                                    // resetting to the first entry.
                                    cb_letter.SelectedIndex = letter_value; //将下拉框选区恢复为改变之前的序号
                                    letter_Bel = true;

                                    // On an invalid choice, the numbering ranges and the numbering
                                    // characters are removed and the page is redrawn. The user has
                                    // to apply numbering again.
                                    _curGText._lsSNRange.Clear();
                                    _curGText.CleearSN(2);

                                    //按当前图纸面编号从0开始
                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                    _curGText.InvalidatePage();

                                    // Returning here also skips SetFocus2View and ReFocus at the
                                    // end of the handler, so after this error focus is not moved
                                    // back to the drawing view.
                                    return;
                                }
                                // A found index is stored only after passing the order check, so
                                // every value in nup1 is below SelectedIndex and the counts
                                // computed below are at least 2. For example, val 2 against
                                // SelectedIndex 5 is stored, while val 5 or 6 would have been
                                // rejected above.
                                nup1[i] = val;
                            }
                            else
                            {
                                // A slot that IsLetter rejects leads here. The selection is reset
                                // as in the empty case, and the numbering ranges and characters
                                // are removed as well.
                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                                letter_Bel = false;
                                cb_letter.SelectedIndex = 0; //将下拉框选区恢复为初始状况
                                // Unlike the order error, which restores the previous index and
                                // leaves letter_value alone, this case resets both the selection
                                // and letter_value to 0.
                                letter_value = 0;
                                letter_Bel = true;

                                // With _lsSNRange emptied, a later pass through this handler finds
                                // zero ranges, so aa has length 0 and goes to the final error
                                // branch until numbering is applied again.
                                _curGText._lsSNRange.Clear();
                                _curGText.CleearSN(2);

                                //按当前图纸面编号从0开始
                                GText.nupcountvalue[_nCurrentPage] = 0;

                                // The non-letter and empty cases also drop the text selection. The
                                // invalid-order case above keeps it.
                                _curGText._urSelectedRange.Clear();

                                // The page holding the text is repainted so that the removed
                                // numbering and the dropped selection show at once.
                                _curGText.InvalidatePage();

                                // This return also skips the focus steps after the if-else.
                                return;
                            }
                        }


                        // The count is the distance in the drop-down from the found letter to the
                        // chosen one, inclusive. For example, with SelectedIndex 5 and a found
                        // index of 2, the count is 5 - 2 + 1 = 4. With two ranges, the larger
                        // found index (the earlier letter) is used, which gives the smaller count.
                        if (nup1.Length == 2)
                            GText.nupcountvalue[_nCurrentPage] = cb_letter.SelectedIndex - Math.Max(nup1[0], nup1[1]) + 1;
                        else if (nup1.Length == 1)
                            GText.nupcountvalue[_nCurrentPage] = cb_letter.SelectedIndex - nup1[0] + 1;
                    }
                    else
                    {
                        // Reached when no item on the page is _curGText, which leaves aa null, or
                        // when _curGText has no numbering ranges, which gives a zero-length aa.
                        // This error path has no return, so the focus steps after it still run.
                        if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "当前段无序号或者序号不是字母", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "No sequence or Not letter sequence", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                        letter_Bel = false;
                        cb_letter.SelectedIndex = 0; //将下拉框选区恢复为初始状况
                        letter_value = 0;
                        letter_Bel = true;

                        _curGText._lsSNRange.Clear();
                        _curGText.CleearSN(2);

                        //按当前图纸面编号从0开始
                        GText.nupcountvalue[_nCurrentPage] = 0;

                        _curGText._urSelectedRange.Clear();

                        _curGText.InvalidatePage();
                    }

                    // Focus goes back to the drawing view so typing continues in the text after
                    // using the drop-down.
                    SetFocus2View();
                    if (_curGText != null)
                        _curGText.ReFocus();
                }
            }
        }

        #region 上下表函数库
        /// <summary>
        /// 获取字符对应的上标或下标字符
        /// </summary>
        /// <param name="index">字符序号</param>
        /// <param name="status">上标和下标</param>
        /// <returns></returns>
        private char GetSubSup(int index, int status)
        {
            // Anything outside the cases below returns this starting value, the superscript zero.
            // That includes an index below 0 or above 15.
            char subsup = '⁰';
            // index 0-9 maps to digits, 10-14 to plus, minus, equals and the two parentheses, and
            // 15 to n.
            switch (index)
            {
                // Example: GetSubSup(2, 0) returns '²' and GetSubSup(2, 1) returns '₂'.
                // GetSubSup(2, 5) also returns '²' through the default branch.
                case 0:
                    // status 0 gives the superscript form, 1 the subscript form, and any other
                    // value falls back to superscript.
                    switch (status)
                    {
                        case 0:
                            subsup = '⁰';
                            break;
                        case 1:
                            // The subscript digits are contiguous from U+2080 to U+2089, so for
                            // status 1 and index 0 to 9 the result is U+2080 plus index. For
                            // example, index 7 gives U+2087, '₇'.
                            subsup = '₀';
                            break;
                        default:
                            subsup = '⁰';
                            break;
                    }
                    break;
                // Superscript one, two and three are the Latin-1 characters U+00B9, U+00B2 and
                // U+00B3, while the other superscript digits lie in U+2070 to U+2079. The
                // superscript results therefore cannot be formed by adding index to one base code
                // point.
                case 1:
                    switch (status)
                    {
                        case 0:
                            subsup = '¹';
                            break;
                        case 1:
                            subsup = '₁';
                            break;
                        default:
                            subsup = '¹';
                            break;
                    }
                    break;
                case 2:
                    switch (status)
                    {
                        case 0:
                            subsup = '²';
                            break;
                        case 1:
                            subsup = '₂';
                            break;
                        default:
                            subsup = '²';
                            break;
                    }
                    break;
                case 3:
                    switch (status)
                    {
                        case 0:
                            subsup = '³';
                            break;
                        case 1:
                            subsup = '₃';
                            break;
                        default:
                            subsup = '³';

                            break;
                    }
                    break;
                case 4:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁴';
                            break;
                        case 1:
                            subsup = '₄';
                            break;
                        default:
                            subsup = '⁴';
                            break;
                    }
                    break;
                case 5:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁵';
                            break;
                        case 1:
                            subsup = '₅';
                            break;
                        default:
                            subsup = '⁵';
                            break;
                    }
                    break;
                case 6:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁶';
                            break;
                        case 1:
                            subsup = '₆';
                            break;
                        default:
                            subsup = '⁶';
                            break;
                    }
                    break;
                case 7:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁷';
                            break;
                        case 1:
                            subsup = '₇';
                            break;
                        default:
                            subsup = '⁷';
                            break;
                    }
                    break;
                case 8:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁸';
                            break;
                        case 1:
                            subsup = '₈';
                            break;
                        default:
                            subsup = '⁸';
                            break;
                    }
                    break;
                case 9:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁹';
                            break;
                        case 1:
                            subsup = '₉';
                            break;
                        default:
                            subsup = '⁹';
                            break;
                    }
                    break;
                // Indices 10 to 14 give the operator and bracket characters. Their superscript
                // forms run from U+207A to U+207E and their subscript forms from U+208A to U+208E,
                // in the same order as the cases.
                case 10:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁺';
                            break;
                        case 1:
                            subsup = '₊';
                            break;
                        default:
                            subsup = '⁺';
                            break;
                    }
                    break;
                case 11:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁻';
                            break;
                        case 1:
                            subsup = '₋';
                            break;
                        default:
                            subsup = '⁻';
                            break;
                    }
                    break;
                case 12:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁼';
                            break;
                        case 1:
                            subsup = '₌';
                            break;
                        default:
                            subsup = '⁼';
                            break;
                    }
                    break;
                case 13:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁽';
                            break;
                        case 1:
                            subsup = '₍';
                            break;
                        default:
                            subsup = '⁽';
                            break;
                    }
                    break;
                case 14:
                    switch (status)
                    {
                        case 0:
                            subsup = '⁾';
                            break;
                        case 1:
                            subsup = '₎';
                            break;
                        default:
                            subsup = '⁾';
                            break;
                    }
                    break;
                // Superscript n is U+207F, next to the superscript operators, but subscript n is
                // U+2099, apart from the other subscripts.
                case 15:
                    switch (status)
                    {
                        case 0:
                            subsup = 'ⁿ';
                            break;
                        case 1:
                            subsup = 'ₙ';
                            break;
                        default:
                            subsup = 'ⁿ';
                            break;
                    }
                    break;
            }
            // Every value returned lies in the Basic Multilingual Plane, so it fits in a single
            // char.
            return subsup;
        }

        /// <summary>
        /// 将按钮单击状态变成下标
        /// </summary>
        private void tbTextSub_Click(object sender, EventArgs e)
        {
            // Without a current text there is nothing to format, so the button keeps its state and
            // nothing is repainted.
            if (_curGText == null)
            {
                return;
            }
            else
            {
                // Vertical text is refused before any scanning is done, and the formatting is left
                // unchanged.
                if (_curGText.VerticalText)
                {
                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "当前段为横向输入，不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Vertical Text not allow setup superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    // Every text item on the page is scanned, not only _curGText. Any numbering
                    // character inside a selection blocks the change for all of them.
                    GPageItem g2 = (GPageItem)_pageItems[_nCurrentPage];
                    // The first item whose selection covers a numbering character ends the handler
                    // with a message. No flag is changed, and nothing is realigned or repainted.
                    for (int i = 0; i < g2.GraphicsItems.Count; i++)
                    {
                        GBase g = (GBase)g2.GraphicsItems[i];

                        // Non-text graphics are passed over, since only text items carry a
                        // selection range.
                        if (g.ObjectID == ObjectIDs.Text)
                        {
                            GText t = (GText)g;
                            // For a selection spanning paragraphs, only row 0 of paragraphs 0 and
                            // 1 is checked. The part after the start index in the first paragraph
                            // and the part up to the end index in the second are tested for hassn.
                            if (t._urSelectedRange.EndParagraphIndex != t._urSelectedRange.StartParagraphIndex)
                            {
                                // The two branches differ only in which end of the selection is
                                // the anchor. When the selection was made backwards, the roles of
                                // StartSubIndex and EndSubIndex swap.
                                if (t._urSelectedRange.EndParagraphIndex > t._urSelectedRange.StartParagraphIndex)
                                {
                                    for (int j = 0; j < t.paragraphitem[0]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // The test j > StartSubIndex leaves out the start position
                                        // itself. For example, with StartSubIndex 2, characters 3,
                                        // 4 and onward to the end of row 0 of paragraph 0 are
                                        // checked.
                                        if (j > t._urSelectedRange.StartSubIndex)
                                        {
                                            if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                // Returning leaves the button's checked state and
                                                // both script flags as they were.
                                                return;
                                            }
                                        }
                                    }
                                    for (int j = 0; j < t.paragraphitem[1]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // The end side includes EndSubIndex. With EndSubIndex 1,
                                        // characters 0 and 1 of row 0 of paragraph 1 are checked.
                                        if (j <= t._urSelectedRange.EndSubIndex)
                                        {
                                            if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < t.paragraphitem[0]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // EndSubIndex now bounds paragraph 0 from below, excluded.
                                        // With EndSubIndex 4, characters from 5 to the end of the
                                        // row are checked.
                                        if (j > t._urSelectedRange.EndSubIndex)
                                        {
                                            if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                    for (int j = 0; j < t.paragraphitem[1]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // StartSubIndex now bounds paragraph 1 from above,
                                        // included.
                                        if (j <= t._urSelectedRange.StartSubIndex)
                                        {
                                            if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Within one paragraph, the scanned span excludes the lower index
                                // and includes the higher one, matching how the numbering range is
                                // read above.
                                int i_para = t._urSelectedRange.EndParagraphIndex;
                                // A StartSubIndex above EndSubIndex means the selection runs
                                // backwards. The same span, lower bound excluded and upper bound
                                // included, is checked with the bounds swapped.
                                if (t._urSelectedRange.StartSubIndex > t._urSelectedRange.EndSubIndex)
                                {
                                    for (int j = 0; j < t.paragraphitem[i_para]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // For example, StartSubIndex 5 and EndSubIndex 2 check
                                        // characters 3, 4 and 5.
                                        if (j <= t._urSelectedRange.StartSubIndex && j > t._urSelectedRange.EndSubIndex)
                                        {
                                            if (i_para == 1)
                                            {
                                                if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < t.paragraphitem[i_para]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // When StartSubIndex equals EndSubIndex, an empty
                                        // selection, no j passes this test. Nothing blocks, and
                                        // the button is toggled.
                                        if (j <= t._urSelectedRange.EndSubIndex && j > t._urSelectedRange.StartSubIndex)
                                        {
                                            if (i_para == 1)
                                            {
                                                if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Setting the flag first and then assigning the button's new checked state
                    // leaves the flag equal to the toggled button. The superscript and subscript
                    // flags are otherwise kept by _curGText.
                    _curGText.FontSuperscript = true;
                    tbTextSub.Checked = !tbTextSub.Checked;
                    _curGText.FontSuperscript = tbTextSub.Checked;
                    // The text is realigned before repainting, since a change of script size
                    // changes the character layout.
                    RealignText();
                    // pnlView is invalidated after RealignText, so the repaint uses the new
                    // layout.
                    pnlView.Invalidate();
                }
            }
        }

        /// <summary>
        /// 将按钮单击状态变成上标
        /// </summary>
        private void tbTextSup_Click(object sender, EventArgs e)
        {

            // As in tbTextSub_Click, no current text means no change at all.
            if (_curGText == null)
            {
                return;
            }
            else
            {
                // Vertical text is refused as in tbTextSub_Click. The scan is not run and the flag
                // is left unchanged.
                if (_curGText.VerticalText)
                {
                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "当前段为横向输入，不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Vertical Text not allow setup superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    // bTextChecked becomes true only when at least one text item on the page passed the
                    // check. With no text items, the button is not toggled and the current checked
                    // state is simply reapplied.
                    bool bTextChecked = false;

                    // The page scan matches the one in tbTextSub_Click. Only the handling after it
                    // differs.
                    GPageItem g2 = (GPageItem)_pageItems[_nCurrentPage];
                    for (int i = 0; i < g2.GraphicsItems.Count; i++)
                    {
                        GBase g = (GBase)g2.GraphicsItems[i];

                        if (g.ObjectID == ObjectIDs.Text)
                        {
                            GText t = (GText)g;
                            if (t._urSelectedRange.EndParagraphIndex != t._urSelectedRange.StartParagraphIndex)
                            {
                                // The forward and backward branches mirror those of
                                // tbTextSub_Click, with the same excluded lower bound and included
                                // upper bound.
                                if (t._urSelectedRange.EndParagraphIndex > t._urSelectedRange.StartParagraphIndex)
                                {
                                    for (int j = 0; j < t.paragraphitem[0]._rowItems[0]._charItems.Count; j++)
                                    {
                                        if (j > t._urSelectedRange.StartSubIndex)
                                        {
                                            if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                    for (int j = 0; j < t.paragraphitem[1]._rowItems[0]._charItems.Count; j++)
                                    {
                                        if (j <= t._urSelectedRange.EndSubIndex)
                                        {
                                            if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < t.paragraphitem[0]._rowItems[0]._charItems.Count; j++)
                                    {
                                        if (j > t._urSelectedRange.EndSubIndex)
                                        {
                                            if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                    for (int j = 0; j < t.paragraphitem[1]._rowItems[0]._charItems.Count; j++)
                                    {
                                        if (j <= t._urSelectedRange.StartSubIndex)
                                        {
                                            if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                            {
                                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                return;
                                            }
                                        }
                                    }
                                }
                                // bTextChecked is set per text item after its check passes. An earlier
                                // return on a numbering character skips the toggle entirely.
                                bTextChecked = true;
                            }
                            else
                            {
                                // i_para is the paragraph that holds both ends of the selection.
                                int i_para = t._urSelectedRange.EndParagraphIndex;
                                if (t._urSelectedRange.StartSubIndex > t._urSelectedRange.EndSubIndex)
                                {
                                    for (int j = 0; j < t.paragraphitem[i_para]._rowItems[0]._charItems.Count; j++)
                                    {
                                        if (j <= t._urSelectedRange.StartSubIndex && j > t._urSelectedRange.EndSubIndex)
                                        {
                                            if (i_para == 1)
                                            {
                                                if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int j = 0; j < t.paragraphitem[i_para]._rowItems[0]._charItems.Count; j++)
                                    {
                                        // For example, StartSubIndex 0 and EndSubIndex 3 check
                                        // characters 1, 2 and 3, so a numbering character at
                                        // position 0 does not block.
                                        if (j <= t._urSelectedRange.EndSubIndex && j > t._urSelectedRange.StartSubIndex)
                                        {
                                            if (i_para == 1)
                                            {
                                                if (t.paragraphitem[1]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                if (t.paragraphitem[0]._rowItems[0]._charItems[j].hassn)
                                                {
                                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "序号不允许设置上下标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    else if (Language == LanguageDef.LAN_EN) MessageBox.Show(this, "Sequence not allow setup Superscript or subscript!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                    return;
                                                }

                                            }
                                        }
                                    }
                                }
                                // A text item with an empty selection also sets bTextChecked here,
                                // since passing the scan is all that is required.
                                bTextChecked = true;
                            }
                        }
                    }

                    // Reaching this line with bTextChecked true means every text item on the page
                    // passed, because any failure returned earlier.
                    if (bTextChecked == true)
                    {
                        // This handler drives FontSubscript, while tbTextSub_Click drives
                        // FontSuperscript. The flag is set true here and then overwritten with the
                        // button's toggled state.
                        _curGText.FontSubscript = true;
                        tbTextSup.Checked = !tbTextSup.Checked;
                    }
                    // This always runs, so FontSubscript ends up matching the button even when
                    // bTextChecked stayed false.
                    _curGText.FontSubscript = tbTextSup.Checked;
                    // Layout is recomputed and the panel repainted even when the button was not
                    // toggled.
                    RealignText();
                    pnlView.Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// SelectedIndex is -1 when no entry is selected, and that value is stored as it is.
        /// </summary>
        private void cmbWidth_Click(object sender, EventArgs e)
        {
            // The index is stored on click so later code can compare it with the selection after
            // it changes.
            cmbwidthselectindex = cmbWidth.SelectedIndex;
        }

        #region 删除文字popTextDelete
        /// <summary>
        /// 删除当前文字
        /// </summary>
        private void popTextDelete_Current_Click(object sender, EventArgs e)
        {
            // DeleteSegement takes a start page and an end page that is excluded, so current,
            // current + 1 covers only this page.
            DeleteSegement(_nCurrentPage, _nCurrentPage + 1);
            // The drawing panel is repainted after the deletion so the removed text no longer
            // shows.
            pnlView.Invalidate();
        }

        /// <summary>
        /// 删除向下文字
        /// </summary>
        private void popTextDelete_Cbellow_Click(object sender, EventArgs e)
        {
            // _nMaxPageCnt as the excluded end runs the deletion from the current page through the
            // last page.
            DeleteSegement(_nCurrentPage, _nMaxPageCnt);
            // The panel is repainted after the deletion, as in the current-page item.
            pnlView.Invalidate();
        }

        /// <summary>
        /// 删除区间文字
        /// </summary>
        private void popTextDelete_Range_Click(object sender, EventArgs e)
        {
            frmRangeSegement rangewindow = new frmRangeSegement();
            // Language is set before ShowDialog, so the dialog has it before it is shown.
            rangewindow.Language = Language;
            // The dialog is given the page count so its page choices cover every page.
            rangewindow.CbNum = _nMaxPageCnt;

            // Any result other than OK leaves every page untouched.
            if (rangewindow.ShowDialog() == DialogResult.OK)
            {
                // The dialog numbers pages from 1. The start is shifted to a 0-based index, and
                // the end is kept as is, since it serves as the excluded end. For example, pages 2
                // to 4 become 1 and 4, which deletes the pages at index 1, 2 and 3.
                int startrange = rangewindow.StartNumber - 1;
                // A single page works the same way. For example, 3 to 3 becomes 2 and 3, which
                // deletes only the page at index 2.
                int endrange = rangewindow.EndNumber;

                // The numbers are read before Close, and the deletion runs only when the dialog
                // returned OK.
                rangewindow.Close();

                DeleteSegement(startrange, endrange);
                // The panel is repainted only on the OK path, after the deletion has run.
                pnlView.Invalidate();
            }
        }
        #endregion
        #endregion
    }
}
