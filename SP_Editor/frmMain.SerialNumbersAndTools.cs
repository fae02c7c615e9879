/*
 * Handles the main editor's toolbar and menu commands for text effects, serial-number sequences,
 * help, drawing tools and alignment. An effect is applied to the text box being edited, and then
 * the recorded page fonts are rebuilt for a page scope. Sequences are attached in two ways.
 * tsbTextSN_Click asks frmSelectSN for a type and range, builds the strings with GetSNTextList and
 * its letter-range helpers, and stores them on each text box of the current page, keeping a
 * per-page count in the static GText.SNSectionCounts. tsbTextSN_Click1 gathers the characters the
 * user marked, checks that they form one letter or one number, and passes them to frmInsertSN
 * before repaginating. Alignment moves every selected item after the first so it lines up with the
 * first.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using SPDATA;

namespace SP_Editor //编辑模块
{
    public partial class frmMain : Form
    {
        private void cdpTextColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (_curGText != null && _bNeedChangeFont)
            {
            }
        }

        /// <summary>
        /// Applies the effect picked from the tsbTextEffect drop-down. It first sets the effect on
        /// the text box being edited, then rebuilds the recorded page fonts for the page scope
        /// chosen in cb_decorate. The page-font step runs even when no text box is being edited.
        /// </summary>
        private void tsbTextEffect_Click(object sender, EventArgs e)
        {
            if (_curGText != null)
            {
                // Superscript or subscript text can't take an effect. The warning is shown in the
                // UI language and the method returns before the page font records are touched.
                if (_curGText.FontSuperscript || _curGText.FontSubscript)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    }
                    return;
                }
                // Clears every item's check and then checks the clicked one, so exactly one effect
                // shows as active.
                foreach (ToolStripMenuItem item in tsbTextEffect.DropDownItems)
                {
                    item.Checked = false;
                }
                ToolStripMenuItem mni = sender as ToolStripMenuItem;
                mni.Checked = true;
                // Each drop-down item's Tag must hold the integer value of a TextEffect member,
                // because Convert.ToInt32 turns it into the enum here.
                MyGraphics.TextEffect effect = (MyGraphics.TextEffect)Convert.ToInt32(mni.Tag);

                if (_curGText != null && _bNeedChangeFont)
                {
                    try
                    {
                        // Language is set before the effect so the text box has the current UI
                        // language while the effect is applied.
                        _curGText.Language = Language;
                        _curGText.TextEffect = effect;
                        if (_curGText != null) _curGText.ReFocus();
                    }
                    catch (Exception ex)
                    {
                        // On failure the error text is shown, the box's current font is passed
                        // back through GText_FontCallBack, and the method returns. It skips
                        // SetFocus2View and the page font records.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        }
                        else if (Language == LanguageDef.LAN_EN)
                        {
                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        }


                        if (_curGText != null) _curGText.ReFocus();
                        GText_FontCallBack(_curGText.CurrentFont);
                        return;
                    }
                    SetFocus2View();
                }
            }



            // cb_decorate chooses the scope. Index 0 covers every page up to _nMaxPageCnt, 1
            // covers the current page only, and 2 covers the current page through the last. Each
            // record is rebuilt by CurrentFont_Record from its own family name and size plus the
            // page index. For example, with _nMaxPageCnt 5 and current page 2, scope 2 rebuilds
            // pages 2, 3 and 4.
            if (this.cb_decorate.SelectedIndex == 0)
            {
                try
                {
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        // An exception stops the loop. Pages already rebuilt keep their new record
                        // and later pages keep their old one, and the message is shown without a
                        // caption.
                        MyGraphics.GText.RecordFont[i] = CurrentFont_Record(MyGraphics.GText.RecordFont[i].FamilyName, MyGraphics.GText.RecordFont[i].FontSize, i);
                    }
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            else if (this.cb_decorate.SelectedIndex == 1)
            {
                try
                {
                    MyGraphics.GText.RecordFont[_nCurrentPage] = CurrentFont_Record(MyGraphics.GText.RecordFont[_nCurrentPage].FamilyName, MyGraphics.GText.RecordFont[_nCurrentPage].FontSize, _nCurrentPage);
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            else if (this.cb_decorate.SelectedIndex == 2)
            {
                try
                {
                    for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.RecordFont[i] = CurrentFont_Record(MyGraphics.GText.RecordFont[i].FamilyName, MyGraphics.GText.RecordFont[i].FontSize, i);
                    }
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }


        /// <summary>
        /// Attaches a frmSelectSN sequence to the current page's text boxes. It stops if a box
        /// already carries one and creates a text box when the page has no text box. Each box then
        /// gets the generated list and the '№' marker, and the list length is stored for the page.
        /// </summary>
        private void tsbTextSN_Click(object sender, EventArgs e)
        {
            // Stays null when the page has no graphics items, which later leads to a new text box
            // being created.
            ArrayList pageitemgraphicsitems = null;

            // Page indexes at or past _nMaxPageCnt are ignored entirely.
            if (_nCurrentPage < _nMaxPageCnt)
            {
                MyGraphics.GPageItem pageitem1 = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];

                // Becomes true once a flagged box is found to contain the '№' marker, and it is
                // not reset between paragraphs.
                bool bHasSequence = false;

                foreach (object obj in pageitem1.GraphicsItems)
                {
                    if (obj is MyGraphics.GText)
                    {
                        MyGraphics.GText gText = (obj as MyGraphics.GText);

                        if (gText != null)
                        {
                            // Only boxes flagged IsSelectSN are searched, and only the first row
                            // of each paragraph is scanned for the marker.
                            if (gText.IsSelectSN == true)
                            {
                                for (int i = 0; i < gText.paragraphitem.Count; i++)
                                {
                                    // Paragraphs whose first row is empty or has no characters are
                                    // skipped, so an empty paragraph can't throw on the index.
                                    if (gText.paragraphitem.Count > 0 && gText.paragraphitem[i].rowItems.Count > 0 && gText.paragraphitem[i].rowItems[0].charItems.Count > 0)
                                    {
                                        for (int j = 0; j < gText.paragraphitem[i].rowItems[0].charItems.Count; j++)
                                        {
                                            // 8470 is the character code of '№', the marker that
                                            // AddChar inserts when a sequence is assigned further
                                            // down.
                                            if (gText.paragraphitem[i].rowItems[0].charItems[j].Data == 8470)
                                            {
                                                bHasSequence = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // A flagged box with the marker means a sequence is already in
                                // place. The user is told and nothing on the page changes.
                                if (bHasSequence == true)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show("已添加序号！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show("Sequence already existed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    return;
                                }
                                else
                                {
                                    // A flag without a marker is cleared along with the list, so
                                    // the box can be given a sequence again. The break ends the
                                    // scan after this first flagged box.
                                    gText.IsSelectSN = false;
                                    gText.SNTextList = new List<string>();  //序列列表 
                                    break;
                                }
                            }
                        }
                    }
                }

                MyGraphics.GPageItem gpageitem = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];
                if (gpageitem.GraphicsItems != null && gpageitem.GraphicsItems.Count > 0)
                {
                    pageitemgraphicsitems = gpageitem.GraphicsItems; 
                }

                bool bIsExist = false;
                // Second pass over the same items. Any box still flagged ends the method with the
                // same message. Otherwise bIsExist records that the page holds at least one text
                // box.
                if (pageitemgraphicsitems != null && pageitemgraphicsitems.Count>0)
                {
                    foreach (object obj in pageitemgraphicsitems)
                    {
                        if (obj is MyGraphics.GText)
                        {
                            MyGraphics.GText gText = (obj as MyGraphics.GText);

                            if (gText != null)
                            {
                                if (gText.IsSelectSN == true)
                                {
                                    if (Language == LanguageDef.LAN_CHS)
                                    {
                                        MessageBox.Show("已添加序号！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else if (Language == LanguageDef.LAN_EN)
                                    {
                                        MessageBox.Show("Sequence already existed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }

                                    return;
                                }
                                else
                                {
                                    bIsExist = true;
                                }
                            }
                        }
                    }
                }

                if (bIsExist == false)
                {
                    // A page with no text gets a new horizontal text box, which the assignment
                    // loop below gives the sequence.
                    CreateText(false, MyGraphics.VerticalTextType.VTT_SCANLINE_4);
                    // Re-read from the page because the list captured earlier is null when the
                    // page had no items. This lets the assignment loop reach the box just created.
                    pageitemgraphicsitems = gpageitem.GraphicsItems;
                }

                //序列号计数对象初始化
                if (MyGraphics.GText.SNSectionCounts == null)
                {
                    // Shared across all text boxes. It maps a page index to the number of strings
                    // in that page's sequence.
                    MyGraphics.GText.SNSectionCounts = new Dictionary<int, int>();
                }

                //选择序列号
                frmSelectSN frmSn = new frmSelectSN();
                // Cancelling leaves the page as the checks above left it, including any newly
                // created text box and any flag that was cleared.
                if (DialogResult.OK == frmSn.ShowDialog())
                {
                    //给当前页面文本框对象设置序列号
                    if (pageitemgraphicsitems != null && pageitemgraphicsitems.Count > 0)
                    {
                        foreach (object obj in pageitemgraphicsitems)
                        {
                            if (obj is MyGraphics.GText)
                            {
                                MyGraphics.GText gText = (obj as MyGraphics.GText);

                                if (gText != null)
                                {
                                    // A box is skipped when the start value is empty, so it gets
                                    // no flag, no list and no marker.
                                    char[] charaStart = frmSn.snStartVal.ToCharArray();
                                    if (charaStart == null || charaStart.Length <= 0)
                                    {
                                        continue;
                                    }

                                    gText.SNIndex = _nCurrentPage;
                                    gText.IsSelectSN = true;
                                    // Every box on the page gets a list built from the same dialog
                                    // values. For example, type "000-999" from "7" to "10" gives
                                    // "007", "008", "009", "010".
                                    gText.SNTextList = GetSNTextList(frmSn.snType, frmSn.snStartVal, frmSn.snEndVal);
                                    // Adds the marker character that the duplicate check above
                                    // looks for as 8470.
                                    gText.AddChar('№');

                                    // Written once per text box. Because every box on the page
                                    // gets the same list, the stored count equals that list's
                                    // length.
                                    if (MyGraphics.GText.SNSectionCounts.ContainsKey(_nCurrentPage))
                                    {
                                        MyGraphics.GText.SNSectionCounts[_nCurrentPage] = gText.SNTextList.Count;
                                    }
                                    else
                                    {
                                        MyGraphics.GText.SNSectionCounts.Add(_nCurrentPage, gText.SNTextList.Count);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //根据序列表类型获得序列列表
        private List<string> GetSNTextList(string snType, string strSnStartVal, string strSnEndVal)
        {
            // Builds the sequence strings for one of four type names, and any other type gives an
            // empty list. Numeric types parse both ends with int.TryParse, so text that doesn't
            // parse counts as 0. Letter types use only the first character of each value, so "ab"
            // to "c" is read as 'a' to 'c'.
            List<string> sNTextList = new List<string>();
            if (snType == "0-999")
            {
                int snStartVal = 0;
                int snEndVal = 0;
                int.TryParse(strSnStartVal, out snStartVal);
                int.TryParse(strSnEndVal, out snEndVal);

                // The numeric range must rise strictly and includes both ends. "8" to "11" gives
                // 8, 9, 10, 11, while "5" to "5" or "9" to "3" gives an empty list.
                if (snEndVal > snStartVal)
                {
                    for (int snIdx = snStartVal; snIdx <= snEndVal; snIdx++)
                    {
                        string currentSN = snIdx.ToString();
                        sNTextList.Add(currentSN);
                    }
                }
            }
            else if (snType == "000-999")
            {
                int snStartVal = 0;
                int snEndVal = 0;
                int.TryParse(strSnStartVal, out snStartVal);
                int.TryParse(strSnEndVal, out snEndVal);

                if (snEndVal > snStartVal)
                {
                    for (int snIdx = snStartVal; snIdx <= snEndVal; snIdx++)
                    {
                        // "D3" pads to at least three digits, so 8 becomes "008", and 1234 stays
                        // "1234" because longer values are not cut.
                        string currentSN = snIdx.ToString("D3");
                        sNTextList.Add(currentSN);
                    }
                }
            }
            else if (snType == "a-z")
            {
                // Blank or whitespace start or end values give an empty list. A descending letter
                // range is allowed here and runs backwards.
                if (!string.IsNullOrWhiteSpace(strSnStartVal) && !string.IsNullOrWhiteSpace(strSnEndVal))
                {
                    List<char> letterList = GetLetterRangeL(strSnStartVal.ToCharArray()[0], strSnEndVal.ToCharArray()[0]);

                    if (letterList != null && letterList.Count > 0)
                    {
                        foreach (char lettertmp in letterList)
                        {
                            sNTextList.Add(lettertmp.ToString());
                        }
                    }

                }

            }
            else if (snType == "A-Z")
            {
                if (!string.IsNullOrWhiteSpace(strSnStartVal) && !string.IsNullOrWhiteSpace(strSnEndVal))
                {
                    // GetLetterRangeC accepts only 'A'–'Z', so lower-case input under "A-Z" yields
                    // an empty list.
                    List<char> letterList = GetLetterRangeC(strSnStartVal.ToCharArray()[0], strSnEndVal.ToCharArray()[0]);

                    if (letterList != null && letterList.Count > 0)
                    {
                        foreach (char lettertmp in letterList)
                        {
                            sNTextList.Add(lettertmp.ToString());
                        }
                    }
                }
            }

            return sNTextList;
        }

        /// <summary>
        /// 根据起始编号和结束编号获取两个字符之间的所有小写字母
        /// </summary>
        private static List<char> GetLetterRangeL(char start, char end)
        {
            // Does no letter check, so any two characters give the inclusive run between them.
            List<char> charList = new List<char>();

            // Both ends are included in either direction. For example, 'x' to 'z' gives x, y, z,
            // and 'c' to 'a' gives c, b, a.
            if (start <= end)
            {
                for (var i = start; i <= end; i++)
                {
                    charList.Add(i);
                }
            }
            else
            {
                for (var i = start; i >= end; i--)
                {
                    charList.Add(i);
                }
            }
            return charList;
        }

        /// <summary>
        /// 根据起始编号和结束编号获取两个字符之间的所有大写字母
        /// </summary>
        private static List<char> GetLetterRangeC(char start, char end)
        {
            List<char> charList = new List<char>();

            // If either end is outside 'A'–'Z', only a console note is written and an empty list
            // is returned, so the caller adds no entries.
            if (start < 'A' || start > 'Z' || end < 'A' || end > 'Z')
            {
                Console.WriteLine("输入的字符不是大写字母！");
                return charList;
            }

            // Works like the lower-case helper. 'B' to 'D' gives B, C, D, and 'D' to 'B' gives D,
            // C, B.
            if (start <= end)
            {
                for (var i = start; i <= end; i++)
                {
                    charList.Add(i);
                }
            }
            else
            {
                for (var i = start; i >= end; i--)
                {
                    charList.Add(i);
                }
            }
            return charList;
        }

        //针对遍历过来的字符逐个进行“<”替换并判断组合字符的规则如“<1>”
        private void tsbTextSN_Click1(object sender, EventArgs e)
        {

            // Turns the characters the user marked in the current text box into a sequence start.
            // After SetSN, the characters in each range of _lsSNRange are flagged hassn and
            // collected as text, and the text must be one letter or one number in the spin box's
            // range. A valid value fills the digit and letter controls and seeds frmInsertSN.
            // Confirming that dialog copies its settings back and repaginates the page with
            // AutoPage.
            if (_curGText == null) return;
            // Superscript or subscript text can't take a sequence. The method returns before
            // anything is cleared or marked.
            if (_curGText.FontSuperscript || _curGText.FontSubscript)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "不能对上下标设置序号！", "错误", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Superscript or subscript not allow setup sequence!", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                }
                return;
            }
            // An existing sequence needs OK before it is replaced. On OK the box's ranges and
            // sequence state are cleared and the page's nupcountvalue entry goes back to 0. Cancel
            // returns with everything as it was.
            if (_curGText.HasSN)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    if (MessageBox.Show(this, "该段已经设置序号，是否要重新设置？", "提示", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning) == DialogResult.Cancel)
                        return;

                    _curGText._lsSNRange.Clear();
                    _curGText.CleearSN(2);

                    MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    if (MessageBox.Show(this, "Sequence already existed, Reset?", "Exclamation", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning) == DialogResult.Cancel)
                        return;

                    _curGText._lsSNRange.Clear();
                    _curGText.CleearSN(2);

                    MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;
                }
            }

            // Both counters for the current page are reset before SetSN on every call, whether or
            // not a sequence existed before.
            MyGraphics.GText.InsertZeroNum[_nCurrentPage][0] = 0; //设置0插入次数
            MyGraphics.GText.InsertZeroNum[_nCurrentPage][1] = 0; //设置0插入次数

            _curGText.SetSN();
            // Repaints only the current box's region after SetSN changes it.
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));

            // A new array with one slot per range is made for each text box on the page. Later
            // boxes replace earlier ones, so the checks below see the last text box's collected
            // text.
            string[] s = null;
            MyGraphics.GPageItem currentpageitem = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];
            for (int j = 0; j < currentpageitem.GraphicsItems.Count; j++)
            {
                MyGraphics.GBase gbase = (MyGraphics.GBase)currentpageitem.GraphicsItems[j];
                if (gbase.ObjectID == MyGraphics.ObjectIDs.TEXT)
                {
                    MyGraphics.GText gtext = (MyGraphics.GText)gbase;
                    s = new string[gtext._lsSNRange.Count];

                    if (gtext._lsSNRange.Count > 0)
                    {
                        // nRange counts ranges from 0 and picks which slot receives the text when
                        // there are exactly two ranges.
                        int nRange = -1;
                        foreach (MyGraphics.UpdateRange item in gtext._lsSNRange)
                        {
                            nRange++;
                            // A range whose end index is -1 ends the method here, before any check
                            // or dialog. Any characters already flagged hassn stay flagged.
                            if (item.EndSubIndex == -1)
                            {
                                return;
                            }

                            MyGraphics.CharItem[] items = gtext.paragraphitem[item.EndParagraphIndex].GetRowCharItems(item.EndRowIndex);
                            // Characters are read only from the range's end row. If that row is
                            // shorter than EndSubIndex + 1, the range is skipped without an error.
                            if (items.Length >= item.EndSubIndex + 1)
                            {
                                // Starts one past StartSubIndex unless that would pass the end.
                                // Start 2 and End 5 collect positions 3, 4 and 5, while Start 5
                                // and End 5 collect only 5.
                                for (int i = Math.Min(item.StartSubIndex + 1, item.EndSubIndex); i <= item.EndSubIndex; i++)
                                {
                                    items[i].hassn = true;
                                    // With exactly two ranges, each range's text goes into its own
                                    // slot, in range order. Any other count joins everything into
                                    // slot 0.
                                    if (s.Length==2)
                                        s[nRange] += items[i].Data.ToString();
                                    else
                                        s[0] += items[i].Data.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        // A text box on the page with no marked ranges also ends the method
                        // without a message.
                        return;
                    }
                }
            }

            // Slots are checked in order, and the first one that fails shows a message, clears the
            // ranges, sequence state and selection, zeroes the controls and returns. Each failure
            // branch repeats the same reset. The *_Bel flags are held false while NupCount_Value
            // and cb_letter are changed.
            if (s != null && s.Length > 0)
            {
                for (int i = 0; i < s.Length; i++)
                {
                    // A letter must be exactly one character. Text such as "ab" is rejected, and
                    // "c" selects rb_letter and sets the page's nupcountvalue entry to 1.
                    if (IsLetter(s[i]))
                    {
                        if (s[i].Length > 1)
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "只有单个字母可以设置序号，请重新设置！", "错误", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, "Only single letter can set sequence, Please reset!", "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            }

                            _curGText._lsSNRange.Clear();
                            _curGText.CleearSN(2);

                            _curGText._urSelectedRange.Clear();

                            MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;

                            nupcountvalue_Bel = false;
                            NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;

                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            return;
                        }
                        rb_letter.Checked = true;
                        MyGraphics.GText.nupcountvalue[_nCurrentPage] = 1;

                        nupcountvalue_Bel = false;
                        NupCount_Value.Value = 0;
                        nupcountvalue_value = 0;
                        nupcountvalue_Bel = true;

                        letter_Bel = false;
                        char letter = s[i].ToCharArray(0, 1)[0];
                        // The index is the letter's position in the alphabet, because 97 and 65
                        // are the codes of 'a' and 'A'. 'c' gives 2 and 'C' also gives 2, so the
                        // case is not kept in the index.
                        if (letter >= 'a' && letter <= 'z')
                            cb_letter.SelectedIndex = letter - 97;
                        else if (letter >= 'A' && letter <= 'Z')
                            cb_letter.SelectedIndex = letter - 65;

                        letter_value = 0;
                        letter_Bel = true;
                    }
                    else if (IsFloat(s[i]))
                    {
                        int index = 0;
                        // The number must parse as an int and lie strictly between the spin box's
                        // Minimum and Maximum, with both limits excluded. For example, "12"
                        // selects rb_digit and sets the spin box to 12. Text that IsFloat accepts
                        // but int.TryParse rejects goes to the error branch.
                        if (int.TryParse(s[i], out index) && index < NupCount_Value.Maximum && index > NupCount_Value.Minimum)
                        {
                            rb_digit.Checked = true;
                            MyGraphics.GText.nupcountvalue[_nCurrentPage] = 1;

                            nupcountvalue_Bel = false;
                            NupCount_Value.Value = int.Parse(s[i]);
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;

                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                        }
                        else
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "0-999数值才可以设为序列号，请重新设置！", "错误", MessageBoxButtons.OK,
                                                        MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, "Digit between 0 and 999 can set sequence, Please reset!", "Error", MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error);
                            }

                            _curGText._lsSNRange.Clear();
                            _curGText.CleearSN(2);

                            _curGText._urSelectedRange.Clear();

                            MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;

                            nupcountvalue_Bel = false;
                            NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;

                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            return;
                        }

                    }
                    else
                    {
                        // Text that is neither a letter nor a number is rejected. A mix of letters
                        // and digits, as judged by IsNumAndEnCh, gets its own message, and
                        // anything else gets the general one, but both reset the same way.
                        if (IsNumAndEnCh(s[i]))
                        {
                            if (Language == LanguageDef.LAN_CHS)
                            {
                                MessageBox.Show(this, "不同类型的字符不能设置序号，请重新设置！", "错误", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            }
                            else if (Language == LanguageDef.LAN_EN)
                            {
                                MessageBox.Show(this, "Letter and digit can not be set sequence at the same time!", "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            }
                            _curGText._lsSNRange.Clear();
                            _curGText.CleearSN(2);

                            _curGText._urSelectedRange.Clear();

                            MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;

                            nupcountvalue_Bel = false;
                            NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;

                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            return;
                        }

                        if (Language == LanguageDef.LAN_CHS)
                        {
                            MessageBox.Show(this, "只有数字和字母才可以设置序号，请重新设置！", "错误", MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }
                        else if (Language == LanguageDef.LAN_EN)
                        {
                            MessageBox.Show(this, "Only digit or letter can set sequence, Please reset!", "Error", MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                        }

                        _curGText._lsSNRange.Clear();
                        _curGText.CleearSN(2);

                        _curGText._urSelectedRange.Clear();

                        MyGraphics.GText.nupcountvalue[_nCurrentPage] = 0;

                        nupcountvalue_Bel = false;
                        NupCount_Value.Value = 0;
                        nupcountvalue_value = 0;
                        nupcountvalue_Bel = true;

                        letter_Bel = false;
                        cb_letter.SelectedIndex = 0;
                        letter_value = 0;
                        letter_Bel = true;
                        return;
                    }
                }
            }

            // The dialog is seeded from the form's controls. cb_numtype and cb_letter must have a
            // selected item here, since ToString is called on each.
            frmInsertSN frmsn = new frmInsertSN();

            frmsn.Language = Language;
            frmsn.DigitChecked = this.rb_digit.Checked;
            frmsn.DigitType = this.cb_numtype.SelectedItem.ToString();
            frmsn.DigitValue = (int)this.NupCount_Value.Value;
            frmsn.DigitSValue = (int)this.NupCount_SValue.Value;
            frmsn.LetterChecked = this.rb_letter.Checked;
            frmsn.LetterValue = this.cb_letter.SelectedItem.ToString();

            // Only OK copies the settings back, clears the selection and repaginates from the
            // current page. Cancel leaves the marked ranges and hassn flags in place.
            if (frmsn.ShowDialog() == DialogResult.OK)
            {

                this.rb_digit.Checked = frmsn.DigitChecked;
                this.cb_numtype.SelectedItem = frmsn.DigitType;
                this.NupCount_Value.Value = frmsn.DigitValue;
                this.NupCount_SValue.Value = frmsn.DigitSValue;
                this.rb_letter.Checked = frmsn.LetterChecked;
                this.cb_letter.SelectedItem = frmsn.LetterValue;

                _curGText._urSelectedRange.Clear();

                AutoPage(_nCurrentPage);

                pnlView.Invalidate();

                SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }
            }

        }

        private void mniHelpHelp_Click(object sender, EventArgs e)
        {
            // help.chm is looked for in the executable's folder. For example, D:\Tools\SP.exe
            // gives D:\Tools\help.chm, and the path is handed to Process.Start only if that file
            // exists.
            string path = Application.ExecutablePath;
            int i = path.LastIndexOf(Path.DirectorySeparatorChar);
            path = path.Substring(0, i);
            string chmFile = path + Path.DirectorySeparatorChar + "help.chm";
            if (!File.Exists(chmFile))
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "无法打开帮助文件！指定的文件不存在！", "提示");
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Can not open help file! The file is not exist!", "Exclamation");
                }

                return;
            }
            else System.Diagnostics.Process.Start(chmFile);
        }

        private void mniHelpAbout_Click(object sender, EventArgs e)
        {
            frmAbout frm = new frmAbout();
            // The About box is shown modal over the main form in the current UI language.
            frm.Language = Language;
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Shared handler for the five drawing-tool buttons. Checking a button sets CurrentJob
        /// through its property, while unchecking writes _job directly to None. A sender that
        /// matches no button leaves _job unchanged and only the tail below runs.
        /// </summary>
        private void TlsToolsButton_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton tsb = (ToolStripButton)sender;
            if (tsb == tsbToolsLine)
            {
                if (tsb.Checked)
                {
                    CurrentJob = CurrentJobs.DrawLine;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (tsb == tsbToolsRectangle)
            {
                if (tsb.Checked)
                {
                    CurrentJob = CurrentJobs.Rectangle;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (tsb == tsbToolsEllipse)
            {
                if (tsb.Checked)
                {
                    CurrentJob = CurrentJobs.Ellipse;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (tsb == tsbToolsFreeLine)
            {
                if (tsb.Checked)
                {
                    CurrentJob = CurrentJobs.FreeLine;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (tsb == tsbToolsPolygon)
            {
                if (tsb.Checked)
                {
                    CurrentJob = CurrentJobs.Polygon;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }

            // While a drawing job is active, editing of the current text box ends, an empty box is
            // removed from _gItems, and _curGText is cleared. With no job, the selection is
            // dropped and a new text box is created with the previous box's orientation, or
            // horizontal scan-line text when none was being edited.
            if (_job != CurrentJobs.None)
            {
                if (_curGText != null)
                {
                    _curGText.EndEdit();
                    if (_curGText.Length == 0)
                    {
                        _gItems.Remove(_curGText);
                    }
                    _curGText = null;
                }
            }
            else
            {
                DropSelection();
                if (_curGText != null)
                    CreateText(_curGText._bVerticalText, _curGText._verticalType);
                else
                    CreateText(false, MyGraphics.VerticalTextType.VTT_SCANLINE_4);
            }
        }

        /// <summary>
        /// Unchecks the button for DrawLine, Ellipse or Rectangle. Any other job leaves every
        /// button as it is.
        /// </summary>
        private void ResetJob(CurrentJobs job)
        {
            switch (job)
            {
                case CurrentJobs.DrawLine:
                    tsbToolsLine.Checked = false;
                    break;
                case CurrentJobs.Ellipse:
                    tsbToolsEllipse.Checked = false;
                    break;
                case CurrentJobs.Rectangle:
                    tsbToolsRectangle.Checked = false;
                    break;
            }
        }

        private void tsbToolsSelect_Click(object sender, EventArgs e)
        {
            tsbToolsSelectEven();
        }

        /// <summary>
        /// Switches to selection mode. Editing of the current text box ends, and an empty box is
        /// removed and the selection cleared. The box's area is repainted, vertical text is
        /// unticked, and paste and page length are refreshed. After that, the job's button is
        /// unchecked, _job becomes None, and copy and cut are enabled only when something is
        /// selected.
        /// </summary>
        private void tsbToolsSelectEven()
        {

            if (_curGText != null)
            {
                EnableTools(true);
                _curGText.EndEdit();
                if (_curGText.Length == 0)
                {
                    _gItems.Remove(_curGText);
                    SetSelectedItems(null, Keys.None);
                }
                SetCursor(-1);
                // Has to run before _curGText is set to null, because it reads the box's region.
                pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
                _curGText = null;

                tsbTextVertical.Checked = false;

                mniEditPaste.Enabled = CanPaste();
                tsbComPaste.Enabled = mniEditPaste.Enabled;

                UpdataPageLen();
            }
            // ResetJob reads _job before it is cleared, so the button for the old job is
            // unchecked.
            ResetJob(_job);
            _job = CurrentJobs.None;

            if (_selectedItems.Count > 0)
            {
                mniEditCopy.Enabled = true;
                tsbComCopy.Enabled = true;

                nupcountvalue_Bel = false;

                mniEditCut.Enabled = true;
                tsbComCut.Enabled = true;
            }
            else
            {
                mniEditCopy.Enabled = false;
                tsbComCopy.Enabled = false;

                mniEditCut.Enabled = false;
                tsbComCut.Enabled = false;
            }

            // Paste is refreshed again here because the text-box branch above does not run when no
            // box was being edited.
            mniEditPaste.Enabled = CanPaste();
            tsbComPaste.Enabled = mniEditPaste.Enabled;
        }

        private void tsbLayoutLeft_Click(object sender, EventArgs e)
        {
            // Left-aligns every selected item with the first one, and does nothing with fewer than
            // two selected. Each item is moved by the anchor's left minus its own left. For
            // example, an anchor at X 40 and an item at X 100 moves the item by −60.
            if (_selectedItems.Count <= 1) return;

            Region reg = new Region(System.Drawing.Rectangle.Empty);
            MyGraphics.GBase gbase = (MyGraphics.GBase)_selectedItems[0];
            Point start = gbase.GetBound().Location;
            Point loc = Point.Empty;

            for (int i = 1; i < _selectedItems.Count; i++)
            {
                gbase = (MyGraphics.GBase)_selectedItems[i];
                // The old region is invalidated before the move and the new one after, so both the
                // vacated and the new area are repainted.
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
                loc = gbase.GetBound().Location;
                gbase.EndDrag(start.X - loc.X, 0);
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
            }

            // The page preview and page length are refreshed once, after all items have moved.
            RefreshPreview(_nCurrentPage);
            UpdataPageLen();
        }

        private void tsbLayoutLRCenter_Click(object sender, EventArgs e)
        {
            // Centres the selected items horizontally on the first one, using the difference of
            // centre X values. An anchor centre at 80 and an item centre at 120 moves the item by
            // −40.
            if (_selectedItems.Count <= 1) return;

            Region reg = new Region(System.Drawing.Rectangle.Empty);
            MyGraphics.GBase gbase = (MyGraphics.GBase)_selectedItems[0];
            Point start = gbase.Center;
            Point loc = Point.Empty;

            for (int i = 1; i < _selectedItems.Count; i++)
            {
                gbase = (MyGraphics.GBase)_selectedItems[i];
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
                loc = gbase.Center;
                gbase.EndDrag(start.X - loc.X, 0);
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
            }
            RefreshPreview(_nCurrentPage);
            UpdataPageLen();
        }

        private void tsbLayoutRight_Click(object sender, EventArgs e)
        {
            // Aligns right edges with the first item's right edge. An anchor right at 300 and an
            // item right at 250 moves the item by +50.
            if (_selectedItems.Count <= 1) return;

            Region reg = new Region(System.Drawing.Rectangle.Empty);
            MyGraphics.GBase gbase = (MyGraphics.GBase)_selectedItems[0];
            int start = gbase.GetBound().Right;
            int loc = 0;

            for (int i = 1; i < _selectedItems.Count; i++)
            {
                gbase = (MyGraphics.GBase)_selectedItems[i];
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
                loc = gbase.GetBound().Right;
                gbase.EndDrag(start - loc, 0);
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
            }

            RefreshPreview(_nCurrentPage);
            UpdataPageLen();
        }

        private void tsbLayoutTop_Click(object sender, EventArgs e)
        {
            // Aligns top edges with the first item's top, moving only vertically. An anchor top at
            // 20 and an item top at 75 moves the item by −55.
            if (_selectedItems.Count <= 1) return;

            Region reg = new Region(System.Drawing.Rectangle.Empty);
            MyGraphics.GBase gbase = (MyGraphics.GBase)_selectedItems[0];
            Point start = gbase.GetBound().Location;
            Point loc = Point.Empty;

            for (int i = 1; i < _selectedItems.Count; i++)
            {
                gbase = (MyGraphics.GBase)_selectedItems[i];
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
                loc = gbase.GetBound().Location;
                gbase.EndDrag(0, start.Y - loc.Y);
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
            }

            RefreshPreview(_nCurrentPage);
            UpdataPageLen();
        }

        private void tsbLayoutTBCenter_Click(object sender, EventArgs e)
        {
            // Centres the selected items vertically on the first one, using the difference of
            // centre Y values. An anchor centre at 150 and an item centre at 90 moves the item by
            // +60.
            if (_selectedItems.Count <= 1) return;

            Region reg = new Region(System.Drawing.Rectangle.Empty);
            MyGraphics.GBase gbase = (MyGraphics.GBase)_selectedItems[0];
            Point start = gbase.Center;
            Point loc = Point.Empty;

            for (int i = 1; i < _selectedItems.Count; i++)
            {
                gbase = (MyGraphics.GBase)_selectedItems[i];
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
                loc = gbase.Center;
                gbase.EndDrag(0, start.Y - loc.Y);
                pnlView.Invalidate(RegionToClient(gbase.GetRgn()));
            }

            RefreshPreview(_nCurrentPage);
            UpdataPageLen();
        }
    }
}
