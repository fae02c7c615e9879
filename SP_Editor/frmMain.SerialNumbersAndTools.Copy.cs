/*
 * Handles the main form's text-effect, serial-number, help, drawing-tool and alignment commands. A
 * text effect is applied to the current text item, and then per-page font records in
 * GText.RecordFont are rebuilt for the page scope chosen in cb_decorate. Sequence insertion runs
 * in one of two ways. tsbTextSN_Click builds a list of sequence strings from a dialog through
 * GetSNTextList, attaches it to the page's text items and stores its length in
 * GText.SNSectionCounts by page. tsbTextSN_Click1 checks the characters selected for a sequence,
 * syncs the toolbar's digit and letter controls, and then edits them through frmInsertSN. The tool
 * and alignment handlers share _job, _curGText and _selectedItems with the rest of the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using MyGraphics;
using ElnoRa;

using Microsoft.Win32;
using PageSetup;
using PrintSetup;
using System.Collections;

namespace SP_Editor
{
    public partial class frmMain : Form
    {

        #region 各菜单栏事件       

        /// <summary>
        /// 功能描述：根据菜单序号加载不同的文本样式
        /// </summary>
        private void tsbTextEffect_Click(object sender, EventArgs e)
        {
            // Nothing is applied to text when there is no current text item, but the page-scope
            // font recording below still runs.
            if (_curGText != null)
            {
                if (_curGText.FontSuperscript || _curGText.FontSubscript)
                {
                    // Superscript or subscript text cannot take an effect, so the handler returns
                    // before any menu check or font record changes. A Language other than the two
                    // handled ones shows no message but still returns.
                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Unchecks every drop-down entry, then checks only the clicked one, so the menu
                // behaves like a single-choice group.
                foreach (ToolStripMenuItem item in tsbTextEffect.DropDownItems)
                {
                    item.Checked = false;
                }
                (sender as ToolStripMenuItem).Checked = true;                
                // The menu item's Tag holds the effect as an integer. Convert.ToInt32 turns a null
                // Tag into 0, and this conversion sits outside the try block below.
                TextEffect effect = (TextEffect)Convert.ToInt32((sender as ToolStripMenuItem).Tag);
                // _bNeedChangeFont must be set as well as a current text item existing, or only
                // the menu check changes.
                if (_curGText != null && _bNeedChangeFont)
                {
                    try
                    {
                        _curGText.Language = Language;
                        // The effect is set between VirtualSelectedText and
                        // VirtualReleaseSelectedText, so the release always follows the
                        // assignment. Keep the three calls in this order.
                        _curGText.VirtualSelectedText();
                        _curGText.TextEffect = effect;
                        _curGText.VirtualReleaseSelectedText();                        
                        if (_curGText != null)
                            _curGText.ReFocus();
                    }
                    catch (Exception ex)
                    {
                        // On failure the error is shown and focus returns to the text.
                        // GText_FontCallBack resyncs the font controls from the text's
                        // CurrentFont, and the return skips the per-page font recording below.
                        if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        if (_curGText != null)
                            _curGText.ReFocus();
                        GText_FontCallBack(_curGText.CurrentFont);
                        return;
                    }
                    // Focus moves back to the view only after the effect was applied without an
                    // exception.
                    SetFocus2View();
                }

            }
            // 记录当前选中的效果分别应用到相应的页数上 0-所有；1-当前页；2当前页以后页
            if (cb_decorate.SelectedIndex == 0)
            {
                // Scope 0 covers all pages. Each page's record is rebuilt by CurrentFont_Record,
                // keeping that page's family name and size. With _nMaxPageCnt = 3, pages 0, 1 and
                // 2 are rewritten. An exception stops the loop, and pages before it stay updated.
                try
                {
                    for (int i = 0; i < this._nMaxPageCnt; i++)
                    {
                        GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);
                    }
                }
                catch (Exception ex)
                {
                    // The message box here has no owner or title, unlike the localized ones above.
                    MessageBox.Show(ex.Message);
                }                
            }
            else if (cb_decorate.SelectedIndex == 1)
            {
                try
                {
                    // Scope 1 rewrites only the record of the page being edited.
                    GText.RecordFont[_nCurrentPage] = CurrentFont_Record(GText.RecordFont[_nCurrentPage].FamilyName, GText.RecordFont[_nCurrentPage].FontSize, _nCurrentPage);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }                
            }
            else if (cb_decorate.SelectedIndex == 2)
            {
                try
                {
                    // Scope 2 runs from the current page to the last page. With _nCurrentPage = 1
                    // and _nMaxPageCnt = 4, pages 1, 2 and 3 are rewritten.
                    for (int i = _nCurrentPage; i < this._nMaxPageCnt; i++)
                    {
                        GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        
        /// <summary>
        /// 功能描述：插入文本段落并选择序列号
        /// </summary>
        private void tsbTextSN_Click(object sender, EventArgs e)
        {
            #region 先插入文本段落，同时选中序列号，然后弹出窗口选择序列号
            // gItems stays null when the page has no graphics items, which later makes the handler
            // create a new text item.
            ArrayList gItems = null;
            // The whole insertion is skipped when the current page index is not below the page
            // count.
            if (_nCurrentPage < this._nMaxPageCnt)// 当前编辑的页数小于最大页数
            {
                GPageItem pageItem = _pageItems[_nCurrentPage] as GPageItem;
                // The first pass looks for the first text item still flagged IsSelectSN and checks
                // whether a sequence marker is already in its text.
                foreach (GBase item in pageItem.GraphicsItems)
                {
                    if (item is GText)
                    {
                        GText gText = item as GText;
                        if (gText != null && gText.IsSelectSN == true)
                        {
                            bool existedsn = false;
                            for (int l = 0; l < gText.paragraphitem.Count; l++)
                            {
                                // Only the first row of each paragraph is searched. The break
                                // below leaves only the character loop, so the remaining
                                // paragraphs are still checked.
                                if (gText.paragraphitem.Count > 0 && gText.paragraphitem[l].rowItems.Count > 0 && gText.paragraphitem[l].rowItems[0].charItems.Count > 0)
                                {
                                    for (int i = 0; i < gText.paragraphitem[l].rowItems[0].charItems.Count; i++)
                                    {
                                        // A character whose Data equals 8470 is taken as an
                                        // existing marker.
                                        if (gText.paragraphitem[l].rowItems[0].charItems[i].Data == 8470)
                                        {
                                            existedsn = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // If a marker is found, the user is told and nothing changes.
                            // Otherwise the flag and list are reset on this one item, and the
                            // break ends the pass.
                            if (existedsn == true)
                            {
                                if (Language == LanguageDef.LAN_CHS) MessageBox.Show("已添加序号！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                if (Language == LanguageDef.LAN_ENG) MessageBox.Show("Sequence already existed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                            gText.IsSelectSN = false;
                            gText.SNTextList = new List<string>();   
                            break;
                        }
                    }
                }
                // gItems is taken from the page only when it holds at least one item.
                GPageItem pageItemValue = (GPageItem)_pageItems[_nCurrentPage];
                if (pageItemValue.GraphicsItems != null && pageItemValue.GraphicsItems.Count > 0)
                {
                    gItems = pageItemValue.GraphicsItems;                                        
                }
                                                
                //  判断是否有序号.
                bool hasSn = false;
                // Any text item still flagged IsSelectSN stops the command. hasSn becomes true as
                // soon as the page holds any text item at all, flagged or not.
                if (gItems != null && gItems.Count > 0)
                {
                    foreach (GBase item in gItems)
                    {
                        if (item is GText)
                        {
                            GText gText = item as GText;
                            if (gText!=null)
                            {
                                if (gText.IsSelectSN)
                                {
                                    if (Language == LanguageDef.LAN_CHS) MessageBox.Show("已添加序号！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    if (Language == LanguageDef.LAN_ENG) MessageBox.Show("Sequence already existed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                                hasSn = true;
                            }                            
                        }
                    }
                }
                
                //  添加所有的文本内容，并获取序号列表
                if (!hasSn)
                {
                    // A new text item is created only when the page has no text item, and gItems
                    // is re-read so that the new item is included.
                    CreateText(false, VerticalTextType.NONE);
                    gItems = pageItemValue.GraphicsItems;
                }
                // The shared page-to-count table is created on first use. It is static, so every
                // page and text item sees the same instance.
                if (GText.SNSectionCounts == null)
                {
                    GText.SNSectionCounts = new Dictionary<int, int>();// SN：散列表
                }
                frmSelectSN frmSelectSN = new PageSetup.frmSelectSN();
                
                // If the dialog is cancelled nothing is attached, although a text item created
                // above stays on the page.
                if (frmSelectSN.ShowDialog() == DialogResult.OK)
                {
                    if (gItems != null && gItems.Count > 0)
                    {
                        foreach (GBase item in gItems)
                        {
                            if (item is GText)
                            {           
                                GText gText = item as GText;
                                if (gText!=null)
                                {
                                    // A start value with at least one character is required before
                                    // any text item is changed.
                                    char[] strSnStartValArr = frmSelectSN.snStartVal.ToCharArray();                                   
                                    if (strSnStartValArr != null && strSnStartValArr.Length > 0 )
                                    {
                                        // Every text item on the page gets this page index, the
                                        // flag, its own freshly built list and an appended marker
                                        // character.
                                        gText.SNIndex = _nCurrentPage;
                                        gText.IsSelectSN = true;
                                        gText.SNTextList = GetSNTextList(frmSelectSN.snType, frmSelectSN.snStartVal, frmSelectSN.snEndVal);// SN列表生成方式：按序号类型及起止值生成序列号列表
                                        gText.AddChar('№');
                                        // The table is updated or added to for this page. When
                                        // several text items are processed, the last one's list
                                        // length is the one kept.
                                        if (GText.SNSectionCounts.ContainsKey(_nCurrentPage))
                                        {
                                            GText.SNSectionCounts[_nCurrentPage] = gText.SNTextList.Count;// 当前页的序号文本列表数量
                                        }
                                        else
                                        {
                                            GText.SNSectionCounts.Add(_nCurrentPage, gText.SNTextList.Count);
                                        }

                                    }
                                }                                                              
                            }
                        }
                    }
                }
                
            }
            #endregion
        }

        /// <summary>
        /// 功能描述：序列号生成方式
        /// </summary>
        private List<string> GetSNTextList(string snType, string strSnStartVal, string strSnEndVal)
        {
            // An snType that matches none of the four branches returns an empty list.
            List<string> snTextList = new List<string>();
            if (snType == "0-999")
            {
                int snStart = 0;
                int snEnd = 0;
                // A value that fails to parse stays 0. The range must rise strictly: start "5" and
                // end "8" give "5", "6", "7", "8", while equal or falling values give an empty
                // list.
                int.TryParse(strSnStartVal, out snStart);
                int.TryParse(strSnEndVal, out snEnd);
                if (snEnd > snStart)
                {
                    for (int i = snStart; i <= snEnd; i++)
                    {
                        string str = i.ToString();
                        snTextList.Add(str);
                    }
                }
            }
            else if (snType == "000-999")
            {
                // Same range rule as "0-999", but each number is zero-padded to at least three
                // digits.
                int snStart = 0;
                int snEnd = 0;
                int.TryParse(strSnStartVal, out snStart);
                int.TryParse(strSnEndVal, out snEnd);
                if (snEnd > snStart)
                {
                    for (int i = snStart; i <= snEnd; i++)
                    {
                        // D3 sets a minimum width only: 7 becomes "007", and 1234 stays "1234".
                        string str = i.ToString("D3");// 格式化为3位数值字符串 如 003
                        snTextList.Add(str);
                    }
                }
            }
            else if (snType == "a-z")
            {
                // Letter types use only the first character of each value. Unlike the numeric
                // types, a falling range is allowed here and yields descending letters.
                if (!string.IsNullOrWhiteSpace(strSnStartVal) && !string.IsNullOrWhiteSpace(strSnEndVal))
                {
                    char snStart = strSnStartVal.ToCharArray()[0];
                    char snEnd = strSnEndVal.ToCharArray()[0];
                    // GetLetterRangeL does not check that the characters are lowercase, so any
                    // characters produce an inclusive run of code points.
                    List<char> chtList = GetLetterRangeL(snStart, snEnd);
                    if (chtList != null && chtList.Count > 0)
                    {
                        foreach (char item in chtList)
                        {
                            snTextList.Add(item.ToString());
                        }
                    }
                }              
            }
            else if (snType == "A-Z")
            {
                if (!string.IsNullOrWhiteSpace(strSnStartVal) && !string.IsNullOrWhiteSpace(strSnEndVal))
                {
                    char snStart = strSnStartVal.ToCharArray()[0];
                    char snEnd = strSnEndVal.ToCharArray()[0];
                    // GetLetterRangeC returns an empty list when either character is outside
                    // 'A'..'Z', and this method then returns an empty list too.
                    List<char> chtList = GetLetterRangeC(snStart, snEnd);
                    if (chtList != null && chtList.Count > 0)
                    {
                        foreach (char item in chtList)
                        {
                            snTextList.Add(item.ToString());
                        }
                    }
                }
            }
            return snTextList;
        }

        /// <summary>
        /// 功能描述：得到小写字母列表
        /// </summary>
        static List<char> GetLetterRangeL(char start, char end)
        {
            // Returns every character from start to end inclusive, in either direction. For
            // example, 'a','c' gives a, b, c and 'c','a' gives c, b, a. No letter check is made.
            List<char> lowercaseLetters = new List<char>();

            if (start <= end)
            {
                // 正序添加小写字母
                for (char c = start; c <= end; c++)
                {
                    lowercaseLetters.Add(c);
                }
            }
            else
            {
                // 逆序添加小写字母
                for (char c = start; c >= end; c--)
                {
                    lowercaseLetters.Add(c);
                }
            }
            return lowercaseLetters;
        }

        /// <summary>
        /// 功能描述：得到大写字母列表
        /// </summary>
        static List<char> GetLetterRangeC(char start, char end)
        {
            // Returns the inclusive run of uppercase letters from start to end, rising or falling.
            // For example, 'B','E' gives B, C, D, E.
            List<char> uppercaseLetters = new List<char>();

            // 检查输入的字符是否为大写字母
            if (start < 'A' || start > 'Z' || end < 'A' || end > 'Z')
            {
                // Invalid input is reported only on the console and gives an empty list, not an
                // exception.
                Console.WriteLine("输入的字符不是大写字母！");
                return uppercaseLetters;
            }

            if (start <= end)
            {
                // 正序添加大写字母
                for (char c = start; c <= end; c++)
                {
                    uppercaseLetters.Add(c);
                }
            }
            else
            {
                // 逆序添加大写字母
                for (char c = start; c >= end; c--)
                {
                    uppercaseLetters.Add(c);
                }
            }
            return uppercaseLetters;
        }

        /// <summary>
        /// 功能描述：对选中文本设置序号
        /// </summary>
        private void tsbTextSN_Click1(object sender, EventArgs e)
        {
            #region 记录序列号下面的曲线

            // A current text item is required, and superscript or subscript text is rejected
            // before any sequence state is touched.
            if (_curGText == null) return;
            if (_curGText.FontSuperscript || _curGText.FontSubscript)
            {
                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "不能对上下标设置序号！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Superscript or subscript not allow setup sequence!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // An existing sequence is replaced only after the user confirms. Confirming clears the
            // stored ranges, calls CleearSN(2) and zeroes this page's counter. A Language other
            // than the two handled ones skips both the prompt and the clearing.
            if (_curGText.HasSN)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    if (MessageBox.Show(this, "该段已经设置序号，是否要重新设置？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        return;
                    _curGText._lsSNRange.Clear();//对序列号的范围点清理
                    _curGText.CleearSN(2);
                    GText.nupcountvalue[_nCurrentPage] = 0;
                }
                if (Language == LanguageDef.LAN_ENG)
                {
                    if (MessageBox.Show(this, "Sequence already existed, Reset?", "Exclamation", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                        return;
                    _curGText._lsSNRange.Clear();//对序列号的范围点清理
                    _curGText.CleearSN(2);
                    GText.nupcountvalue[_nCurrentPage] = 0;
                }
            }
            // 修改序列号后 - 插入0清空标记 - 防止后续文字点不上 
            GText.InsertZeroNum[_nCurrentPage][0] = 0;
            GText.InsertZeroNum[_nCurrentPage][1] = 0;
            // SetSN marks the current selection as the sequence, and only the current text's
            // region is repainted at this point.
            _curGText.SetSN();
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
            //在这里给整个版面更新
            string[] value = null;
            // Every text item on the page is scanned, and value is re-created for each one, so
            // only the last text item's ranges reach the checks below.
            GPageItem item = (GPageItem)_pageItems[_nCurrentPage];
            for (int i = 0; i < item.GraphicsItems.Count; i++)
            {
                GBase gItem = (GBase)item.GraphicsItems[i];
                if (gItem.ObjectID == ObjectIDs.TextItem)
                {
                    GText gText = (GText)gItem;
                    value = new string[gText._lsSNRange.Count];
                    // A text item with no sequence range, or a range whose EndSubIndex is -1, ends
                    // the handler without the dialog.
                    if (gText._lsSNRange.Count > 0)
                    {
                        int nRange = -1;
                        foreach (UpdateRange r in gText._lsSNRange)
                        {                            
                            nRange++;
                            if (r.EndSubIndex == -1)
                                return;
                            // Takes the characters of the range's end row and collects indexes
                            // from min(StartSubIndex+1, EndSubIndex) to EndSubIndex. Start 2 and
                            // end 5 give indexes 3..5, and start = end = 4 gives just 4.
                            CharItem[] values = gText.paragraphitem[r.EndParagraphIndex].GetRowCharItems(r.EndRowIndex);
                            if (values.Length >= r.EndSubIndex + 1)
                            {
                                for (int j = System.Math.Min(r.StartSubIndex + 1, r.EndSubIndex); j <= r.EndSubIndex; j++)
                                {
                                    // Each collected character is flagged hassn, whichever check
                                    // below later passes or fails.
                                    values[j].hassn = true;
                                    // When there are exactly two ranges, each range's digits go
                                    // into its own slot, in range order. Otherwise every range is
                                    // joined into slot 0, so the text is checked as one string.
                                    if (value.Length == (2))
                                    {
                                        value[nRange] += (values[j].Data.ToString());
                                    }
                                    else
                                    {
                                        value[0] += (values[j].Data.ToString());
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            if (value != null && value.Length > 0)
            {
                // Each collected string is classified as letters, a number, mixed letters and
                // digits, or anything else. The four failure branches run the same reset of
                // ranges, selection, page counter and toolbar controls, so keep them in step.
                for (int i = 0; i < value.Length; i++)
                {
                    //判断类型选择。英文字符串，数字字符串
                    if (this.IsLetter(value[i]))
                    {
                        // A letter sequence must start from a single letter, so "ab" is rejected
                        // and every piece of sequence state is reset.
                        if (value[i].Length > 1)
                        {
                            if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "只有单个字母可以设置序号，请重新设置！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Only single letter can set sequence, Please reset!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this._curGText._lsSNRange.Clear();
                            this._curGText.CleearSN(2);
                            this._curGText._urSelectedRange.Clear();
                            GText.nupcountvalue[_nCurrentPage] = 0;
                            nupcountvalue_Bel = false;
                            this.NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;
                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            return;
                        }
                        // A single letter selects letter mode, sets this page's counter to 1 and
                        // resets the numeric box to 0.
                        this.rb_letter.Checked = true;
                        GText.nupcountvalue[_nCurrentPage] = 1;
                        nupcountvalue_Bel = false;
                        this.NupCount_Value.Value = 0;
                        nupcountvalue_value = 0;
                        nupcountvalue_Bel = true;
                        letter_Bel = false;
                        Char valcher = value[i].ToCharArray(0, 1)[0];
                        // The letter's offset from 'a' or 'A' becomes the combo index, so 'c' and
                        // 'C' both give 2. Any other character leaves the index unchanged.
                        if (valcher >= 'a' && valcher <= 'z')
                            cb_letter.SelectedIndex = ((valcher - Convert.ToChar('a')));
                        else if (valcher >= 'A' && valcher <= 'Z')
                            cb_letter.SelectedIndex = ((valcher - Convert.ToChar('A')));
                        letter_value = 0;
                        letter_Bel = true;
                    }
                    else if (this.IsFloat(value[i]))
                    {
                        // The number must parse as an int and lie strictly between the box's
                        // Minimum and Maximum, so a value equal to either bound is rejected. A
                        // string that IsFloat accepts but int.TryParse does not also goes to the
                        // error branch.
                        int snValueInt = 0;
                        if (int.TryParse(value[i], out snValueInt) && snValueInt < NupCount_Value.Maximum && snValueInt > NupCount_Value.Minimum)
                        {
                            this.rb_digit.Checked = true;
                            GText.nupcountvalue[_nCurrentPage] = 1;
                            nupcountvalue_Bel = false;
                            // Parses the same string again, which already passed int.TryParse
                            // above.
                            this.NupCount_Value.Value = (int.Parse(value[i]));
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;
                            letter_Bel = false;
                            this.cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                        }
                        else
                        {
                            if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "0-999数值才可以设为序列号，请重新设置！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Digit between 0 and 999 can set sequence, Please reset!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this._curGText._lsSNRange.Clear();
                            this._curGText.CleearSN(2);
                            this._curGText._urSelectedRange.Clear();
                            GText.nupcountvalue[_nCurrentPage] = 0;
                            nupcountvalue_Bel = false;
                            this.NupCount_Value.Value = 0;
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
                        // A string mixing letters and digits gets its own message. Any other
                        // content gets the generic message, and both reset the same state.
                        if (IsNumAndEnCh(value[i]))
                        {
                            if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "不同类型的字符不能设置序号，请重新设置！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Letter and digit can not be set sequence at the same time!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this._curGText._lsSNRange.Clear();
                            this._curGText.CleearSN(2);
                            this._curGText._urSelectedRange.Clear();
                            GText.nupcountvalue[_nCurrentPage] = 0;
                            nupcountvalue_Bel = false;
                            this.NupCount_Value.Value = 0;
                            nupcountvalue_value = 0;
                            nupcountvalue_Bel = true;
                            letter_Bel = false;
                            cb_letter.SelectedIndex = 0;
                            letter_value = 0;
                            letter_Bel = true;
                            return;
                        }
                        else
                        {
                            if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "只有数字和字母才可以设置序号，请重新设置！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Only digit or letter can set sequence, Please reset!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this._curGText._lsSNRange.Clear();
                            this._curGText.CleearSN(2);
                            this._curGText._urSelectedRange.Clear();
                            GText.nupcountvalue[_nCurrentPage] = 0;
                            nupcountvalue_Bel = false;
                            this.NupCount_Value.Value = 0;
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
            }
            #endregion

            //新建一个frmInsertSN窗体用于插入SN          
            frmInsertSN frm = new frmInsertSN();
            // The dialog is seeded from the toolbar's digit and letter controls, which the checks
            // above may just have changed.
            frm.Language = this.Language;
            //给窗体定义参数
            frm.DigitChecked = rb_digit.Checked;
            frm.DigitType = cb_numtype.SelectedItem.ToString();
            frm.DigitValue = (int)NupCount_Value.Value;
            frm.DigitSValue = (int)NupCount_SValue.Value;
            frm.LetterChecked = rb_letter.Checked;
            frm.LetterValue = cb_letter.SelectedItem.ToString();
            // On OK the dialog's values go back into the toolbar, the selection is cleared, and
            // the current page is laid out again and repainted. Cancel keeps the sequence already
            // set and the toolbar values from above.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                //把参数返回到条形工具栏
                this.rb_digit.Checked = frm.DigitChecked;
                this.cb_numtype.SelectedItem = (object)frm.DigitType;
                this.NupCount_Value.Value = (decimal)frm.DigitValue;
                this.NupCount_SValue.Value = (decimal)frm.DigitSValue;
                this.rb_letter.Checked = frm.LetterChecked;
                this.cb_letter.SelectedItem = (object)frm.LetterValue;
                _curGText._urSelectedRange.Clear();
                AutoPage(_nCurrentPage);
                pnlView.Invalidate();
                SetFocus2View();
                if (_curGText != null)
                    _curGText.ReFocus();
            }
        }

        private void mniHelpHelp_Click(object sender, EventArgs e)
        {
            //获取执行文件的路径
            string ExecutablePath = Application.ExecutablePath;
            // The help file is looked for next to the executable, by cutting the path at its last
            // backslash. "C:\App\SP.exe" gives "C:\App\help.chm".
            int iPos = ExecutablePath.LastIndexOf("\\");
            //根据路径找相应的帮助文件名
            string FilePathName = ExecutablePath.Substring(0, iPos) + "\\help.chm";
            if (!File.Exists(FilePathName))
            {
                if (Language == LanguageDef.LAN_CHS) MessageBox.Show(this, "无法打开帮助文件！指定的文件不存在！", "提示");
                if (Language == LanguageDef.LAN_ENG) MessageBox.Show(this, "Can not open help file! The file is not exist!", "Exclamation");
                return;
            }
            System.Diagnostics.Process.Start(FilePathName);
        }

        private void mniHelpAbout_Click(object sender, EventArgs e)
        {
            // The About box is shown modally, owned by this form, with the form's language passed
            // in.
            frmAbout frm = new frmAbout();
            frm.Language = this.Language;
            frm.ShowDialog(this);
        }

        private void TlsToolsButton_CheckedChanged(object sender, EventArgs e)
        {
            // Each of the five tool buttons maps its checked state to a job. Checking one sets the
            // CurrentJob property, while unchecking it writes None straight to the _job field. Any
            // other sender leaves _job unchanged.
            ToolStripButton btn = (ToolStripButton)sender;
            if (btn == tsbToolsLine)
            {
                if (btn.Checked)
                {
                    CurrentJob = CurrentJobs.DrawLine;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (btn == tsbToolsRectangle)
            {
                if (btn.Checked)
                {
                    CurrentJob = CurrentJobs.Rectangle;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (btn == tsbToolsEllipse)
            {
                if (btn.Checked)
                {
                    CurrentJob = CurrentJobs.Ellipse;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (btn == tsbToolsFreeLine)
            {
                if (btn.Checked)
                {
                    CurrentJob = CurrentJobs.FreeLine;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }
            else if (btn == tsbToolsPolygon)
            {
                if (btn.Checked)
                {
                    CurrentJob = CurrentJobs.Polygon;
                }
                else
                {
                    _job = CurrentJobs.None;
                }
            }

            // With a drawing job active, text editing ends, an empty current text item is removed
            // from the page items, and the current text reference is dropped.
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
                // With no job active, the selection is dropped and a new text item is created. It
                // copies the vertical settings of the text being replaced, or uses horizontal text
                // if there is none.
                DropSelection();
                if (_curGText != null)
                {
                    CreateText(_curGText._bVerticalText, _curGText._verticalType);
                }
                else
                {
                    CreateText(false, VerticalTextType.NONE);
                }
            }
        }
        /// <summary>
        /// 功能描述：重置当前工作
        /// </summary>
        private void ResetJob(CurrentJobs job)
        {
            // Only the line, rectangle and ellipse buttons are unchecked here. FreeLine and
            // Polygon fall to the default case, so their buttons keep their state. Setting Checked
            // to false on a checked button raises its CheckedChanged event.
            switch (job)
            {
                case CurrentJobs.DrawLine:
                    tsbToolsLine.Checked = false;
                    break;
                case CurrentJobs.Rectangle:
                    tsbToolsRectangle.Checked = false;
                    break;
                case CurrentJobs.Ellipse:
                    tsbToolsEllipse.Checked = false;
                    break;
                default:
                    break;
            }
        }

        private void tsbToolsSelect_Click(object sender, EventArgs e)
        {
            // Delegates to tsbToolsSelectEven so that the same select-mode reset can be run from
            // other places.
            tsbToolsSelectEven();
        }
        // 工具栏选择事件
        private void tsbToolsSelectEven()
        {
            // Leaving text editing enables the tools and ends the edit, and an empty text item is
            // removed along with the selection.
            if (_curGText != null)
            {
                EnableTools(true);
                _curGText.EndEdit();
                if (_curGText.Length == 0)
                {
                    _gItems.Remove(_curGText);
                    this.SetSelectedItems(null, Keys.None);
                }
                SetCursor(-1);
                // The text's region is invalidated before _curGText is cleared on the next line,
                // since clearing it first would lose the region to repaint.
                this.pnlView.Invalidate(this.RegionToClient(_curGText.GetRgn()));
                _curGText = null;
                this.tsbTextVertical.Checked = false;
                mniEditPaste.Enabled = this.CanPaste();
                tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                UpdataPageLen();
            }

            // ResetJob must receive the old job before _job is set to None. Reversing the two
            // lines would make ResetJob match no case and leave the button checked.
            ResetJob(_job);
            _job = CurrentJobs.None;
            // Copy and cut are enabled only while items are selected, and paste follows CanPaste
            // in every case.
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
            mniEditPaste.Enabled = CanPaste();
            tsbComPaste.Enabled = mniEditPaste.Enabled;
        }

        private void tsbLayoutLeft_Click(object sender, EventArgs e)//左对齐功能
        {
            // Left alignment needs at least two selected items. The first selected item is the
            // anchor, and the others move horizontally by the anchor's X minus their own.
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];                
                // With the anchor at X 100 and an item at X 140, EndDrag(-40, 0) moves the item 40
                // units left.
                Point p1 = gItem.GetBound().Location;
                Point p2 = Point.Empty;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    // The item's area is invalidated before and after the move, so both the old
                    // and the new positions are repainted.
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    p2 = gItem.GetBound().Location;
                    gItem.EndDrag(p1.X - p2.X, 0);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                // After all moves, the page preview and the page length are refreshed once.
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        private void tsbLayoutLRCenter_Click(object sender, EventArgs e)//水平居中功能
        {
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];
                // Horizontal centring moves each item by the X difference between the anchor's
                // centre and its own, leaving Y unchanged.
                Point p1 = gItem.Center;
                Point p2 = Point.Empty;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    p2 = gItem.Center;
                    gItem.EndDrag(p1.X - p2.X, 0);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        private void tsbLayoutRight_Click(object sender, EventArgs e)//右对齐
        {
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];
                // Right alignment uses right edges. With an anchor Right of 300 and an item Right
                // of 260, the item moves 40 units right.
                int x1 = gItem.GetBound().Right;
                int x2 = 0;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    x2 = gItem.GetBound().Right;
                    gItem.EndDrag(x1 - x2, 0);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        private void tsbLayoutTop_Click(object sender, EventArgs e)//顶对齐
        {
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];
                // Top alignment moves each item vertically by the anchor's top Y minus its own,
                // leaving X unchanged.
                Point p1 = gItem.GetBound().Location;
                Point p2 = Point.Empty;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    p2 = gItem.GetBound().Location;
                    gItem.EndDrag(0, p1.Y - p2.Y);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        private void tsbLayoutTBCenter_Click(object sender, EventArgs e)//垂直居中
        {
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];
                // Vertical centring moves each item by the Y difference between the anchor's
                // centre and its own.
                Point p1 = gItem.Center;
                Point p2 = Point.Empty;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    p2 = gItem.Center;
                    gItem.EndDrag(0, p1.Y - p2.Y);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        private void tsbLayoutBottom_Click(object sender, EventArgs e)//底端对齐
        {
            if (_selectedItems.Count > 1)
            {
                Region rgn = new Region(Rectangle.Empty);
                GBase gItem = (GBase)_selectedItems[0];
                // Bottom alignment uses bottom edges. With an anchor Bottom of 500 and an item
                // Bottom of 520, the item moves 20 units up.
                int y1 = gItem.GetBound().Bottom;
                int y2 = 0;
                for (int i = 1; i < _selectedItems.Count; i++)
                {
                    gItem = (GBase)_selectedItems[i];
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                    y2 = gItem.GetBound().Bottom;
                    gItem.EndDrag(0, y1 - y2);
                    this.pnlView.Invalidate(this.RegionToClient(gItem.GetRgn()));
                }
                this.RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }
        #endregion
    }
}
