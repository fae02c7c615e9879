/*
 * Handles keyboard and scroll input on the page view panel, centres or left-aligns the text item
 * being edited, and resets or reloads the whole document for the File New and File Open commands.
 * Key events go first to the text item being edited (_curGText); with no such item, they move or
 * delete the selected items instead. The File New and File Open paths share static per-page tables
 * on MyGraphics.GText and MyGraphics.RowItem, indexed by page number. Both rebuild those tables
 * from _nMaxPageCnt, so that count must be set before the tables are rebuilt.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PageSetup;

using System.IO;
using FileTypeRegist;
using System.Collections.Generic;



namespace SP_Editor
{
    /// <summary>
    /// frmMain 的摘要说明。
    /// </summary>
    /// 
    public partial class frmMain : Form
    {
        /// <summary>
        /// Moves the edited text item so it sits centred or left-aligned on the current page, then
        /// repaints the old and new areas. EndDrag is given a displacement rather than a target: in
        /// each centred x term, -Position.X - (Location.X - Position.X) reduces to -Location.X, so
        /// the move is the page's target x minus the first paragraph's current x.
        /// </summary>
        private void RealignText()
        {
            if (_curGText == null)
            {
                return;
            }

            // Captures the region before the move, so the union below repaints both where the text
            // was and where it lands.
            Region updateRegion = _curGText.GetRgn();
            MyGraphics.GPageItem pgitem = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];

            if (_curGText.textalign == MyGraphics.TextAlign.TextAlignCenter)
            {
                if (_curGText.isDline)
                {
                    // For a two-line item, each line gets its own horizontal offset so that both
                    // lines are centred on their own widths. The + 0.5 rounds before the int cast.
                    _curGText.doublelineOffsetWidth[0] = (int)(pgitem.Offset.X + pgitem.AppendWidth + (pgitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2 + 0.5 - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X));
                    _curGText.doublelineOffsetWidth[1] = (int)(pgitem.Offset.X + pgitem.AppendWidth + (pgitem.PageSize.Width - _curGText.paragraphitem[1].Width) / 2 + 0.5 - _curGText.Position.X - (_curGText.paragraphitem[1].Location.X - _curGText.Position.X));
                }

                // Worked vertical example: with Offset.Y 10, page height 100, text height 40 and
                // Position.Y 20, the move is 10 + 30 - 20 + 0.5 = 20.5, which truncates to 20.
                _curGText.EndDrag((int)(pgitem.Offset.X + pgitem.AppendWidth + (pgitem.PageSize.Width - _curGText.paragraphitem[0].Width) / 2 - _curGText.Position.X - (_curGText.paragraphitem[0].Location.X - _curGText.Position.X)),
                    (int)(pgitem.Offset.Y + (pgitem.PageSize.Height - _curGText.Height) / 2 - _curGText.Position.Y + 0.5));
            }
            else if (_curGText.textalign == MyGraphics.TextAlign.TextAlignLeft)
            {
                if (_curGText.isDline)
                {
                    _curGText.doublelineOffsetWidth[0] = 0;
                    _curGText.doublelineOffsetWidth[1] = 0;
                }

                // Left alignment moves nothing horizontally and only centres vertically, using the
                // same formula as the centred case.
                _curGText.EndDrag(0,
                    (int)(pgitem.Offset.Y + (pgitem.PageSize.Height - _curGText.Height) / 2 - _curGText.Position.Y + 0.5));
            }

            if (_curGText != null)
            {
                _curGText.ReFocus();
            }

            updateRegion.Union(_curGText.GetRgn());
            this.pnlView.Invalidate(RegionToClient(updateRegion));
        }

        /// <summary>
        /// Records whether the caret was on the first or second line when key code 40 or 38
        /// arrives, in downFirst and upFirst. It runs before the text item handles the key, so the
        /// flags reflect the line the caret was on before it moved.
        /// </summary>
        private void compareKeyCount(uint nChar)
        {
            if (_curGText != null)
            {
                // Only a two-line item updates the flags. A one-line item with key code 38 scrolls
                // the view instead.
                if (_curGText.paragraphitem.Count == 2)
                {
                    if ((nChar == 40) && (_curGText.CurrentIndex.ParagraphIndex == 0))
                    {
                        downFirst = false;
                    }
                    else if ((nChar == 40) && (_curGText.CurrentIndex.ParagraphIndex == 1))
                    {
                        downFirst = true;
                    }

                    if ((nChar == 38) && (_curGText.CurrentIndex.ParagraphIndex == 1))
                    {
                        upFirst = false;
                    }
                    else if ((nChar == 38) && (_curGText.CurrentIndex.ParagraphIndex == 0))
                    {
                        upFirst = true;
                    }
                }
                else if ((_curGText.paragraphitem.Count == 1))
                {
                    if ((nChar == 38))
                    {
                        // A positive nPos of 120 moves the vertical scroll position 120 pixels
                        // toward the top, clamped at 0 by pnlView_OnVScroll.
                        this.pnlView_OnVScroll((int)ScrollEventType.SmallDecrement, 120, IntPtr.Zero);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Routes a key press to the edited text item if there is one. Otherwise arrow keys nudge
        /// every selected item. Other keys are ignored when items are selected, and Delete for
        /// selected items is handled on key-up.
        /// </summary>
        private void pnlView_OnCmdKeyDown(UInt32 nChar, UInt32 nRepCnt, UInt32 nFlags)
        {
            compareKeyCount(nChar);

            // Kept until pnlView_OnCmdKeyUp resets it to Keys.None, so other code can see which
            // key is held.
            _keyPressed = (Keys)nChar;

            if (_curGText != null)
            {
                // _bError is true only while the error box below is open, so key presses that
                // re-enter this handler during that modal box return at once.
                if (_bError) //检验是否出错
                {
                    return;
                }
                // The language is pushed to the text item on each key, so any text it produces
                // follows the current UI language.
                _curGText.Language = Language;

                try
                {
                    _curGText.OnCmdKeyDown(nChar, nRepCnt, nFlags);
                }
                catch (Exception exp)
                {
                    _bError = true;
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, exp.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    // Cleared right after the box closes, so a single failed key does not block
                    // later input.
                    _bError = false;
                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                }

                // A deletion inside text can change its size, so the page preview and page length
                // are recomputed.
                if (nChar == (int)Keys.Delete)
                {
                    RefreshPreview(_nCurrentPage);
                    UpdataPageLen();
                }
            }
            else if (_selectedItems.Count > 0)
            {
                // Only the four arrow keys get past this filter. Left and Right shift each
                // selected item by one unit horizontally, while Up and Down lead only to the
                // repaint and refresh below.
                switch (nChar)
                {
                    case (uint)Keys.Up:
                    case (uint)Keys.Down:
                    case (uint)Keys.Left:
                    case (uint)Keys.Right:
                        break;
                    default:
                        return;
                }

                // Starts empty and collects each item's region before and after its move, so one
                // invalidate covers all old and new positions.
                Region updateRegion = new Region(Rectangle.Empty);

                foreach (MyGraphics.GBase item in _selectedItems)
                {
                    updateRegion.Union(item.GetRgn());
                    switch ((Keys)nChar)
                    {
                        case Keys.Left:
                            item.EndDrag(-1, 0);
                            break;
                        case Keys.Right:
                            item.EndDrag(1, 0);
                            break;
                    }
                    updateRegion.Union(item.GetRgn());
                }

                if (nChar != (int)Keys.Delete)
                {
                    this.pnlView.Invalidate(RegionToClient(updateRegion));
                    RefreshPreview(_nCurrentPage);
                }
                UpdataPageLen();
            }
        }

        /// <summary>
        /// Deletes selected items on key release rather than press, and only when no text item is
        /// being edited; Delete inside text is handled by the text item on key-down.
        /// </summary>
        private void pnlView_OnCmdKeyUp(UInt32 nChar, UInt32 nRepCnt, UInt32 nFlags)
        {
            _keyPressed = Keys.None;

            if (_curGText == null && nChar == (int)Keys.Delete)
            {
                DeleteSelectedItems();
            }
        }

        /// <summary>
        /// Keeps the ruler's horizontal origin in step with a horizontal scroll; the panel's own
        /// scroll position is not changed here. It returns early when the content is no wider than
        /// the client area, since there is nothing to scroll.
        /// </summary>
        private void pnlView_OnHScroll(int nSBCode, int nPos, IntPtr pScrollBar)
        {
            lock (this)
            {
                if (this.pnlView.AutoScrollMinSize.Width - this.pnlView.ClientSize.Width <= 0)
                {
                    return;
                }

                Point startPoint = _ruler.StartPoint;
                if (nPos > 0)
                {
                    // AutoScrollPosition.X is zero or negative once scrolled. Adding a positive
                    // nPos moves toward 0, and Min(0, ...) stops it at the left edge before it is
                    // made positive for the ruler.
                    startPoint.X = pnlView.AutoScrollPosition.X + nPos;
                    startPoint.X = Math.Min(0, startPoint.X);
                    startPoint.X = Math.Abs(startPoint.X);
                }
                else if (nPos < 0)
                {
                    // A negative nPos moves further right, and the result is capped at the widest
                    // scroll offset, the content width minus the client width.
                    startPoint.X = Math.Abs(pnlView.AutoScrollPosition.X + nPos);
                    startPoint.X = Math.Min(this.pnlView.AutoScrollMinSize.Width - this.pnlView.ClientSize.Width, startPoint.X);
                }
                _ruler.StartPoint = startPoint;
            }
        }

        /// <summary>
        /// Vertical counterpart of pnlView_OnHScroll. A positive nPos also moves the panel itself,
        /// while a negative nPos only moves the ruler origin.
        /// </summary>
        private void pnlView_OnVScroll(int nSBCode, int nPos, IntPtr pScrollBar)
        {
            lock (this)
            {
                if (this.pnlView.AutoScrollMinSize.Height - this.pnlView.ClientSize.Height <= 0)
                {
                    return;
                }

                Point startPoint = _ruler.StartPoint;
                if (nPos > 0)
                {
                    // Example: with AutoScrollPosition.Y at -200 and nPos 120, this gives -80, so
                    // the panel scrolls to 80. From -50 it would give 70, which Min clamps to 0,
                    // the top.
                    startPoint.Y = pnlView.AutoScrollPosition.Y + nPos;
                    startPoint.Y = Math.Min(0, startPoint.Y);

                    // AutoScrollPosition is read as negative but must be set with positive
                    // offsets, hence Math.Abs on both axes.
                    this.pnlView.AutoScrollPosition = new System.Drawing.Point(Math.Abs(pnlView.AutoScrollPosition.X), Math.Abs(startPoint.Y));


                    startPoint.Y = Math.Abs(startPoint.Y);
                }
                else if (nPos < 0)
                {
                    startPoint.Y = Math.Abs(pnlView.AutoScrollPosition.Y + nPos);
                    // Capped at the tallest scroll offset: for content 1000 high in a 600 client,
                    // at most 400.
                    startPoint.Y = Math.Min(this.pnlView.AutoScrollMinSize.Height - this.pnlView.ClientSize.Height, startPoint.Y);
                }
                _ruler.StartPoint = startPoint;
            }
        }

        /// <summary>
        /// Resets the editor state for a new blank document. It converts text on the current pages
        /// to single-line form, restores toolbar and option controls to their defaults, and
        /// rebuilds the per-page static tables for 10 pages. It must run before mniFileNew_Click
        /// creates pages, because those pages are built from _nMaxPageCnt, which is set here.
        /// </summary>
        private void NewFileInit()
        {
            #region 重新计算所有文字项的矩形
            // Runs over the pages still held in _pageItems. mniFileNew_Click clears them only
            // after this method returns.
            MyGraphics.TFont curFont = CurrentFont();
            for (int i = 0; i < _pageItems.Count; i++)
            {
                foreach (MyGraphics.GBase item in ((MyGraphics.GPageItem)_pageItems[i]).GraphicsItems)
                {
                    if (item.ObjectID == MyGraphics.ObjectIDs.ID_Text)
                    {
                        ((MyGraphics.GText)item).ChangeToSingleLine(curFont);
                    }
                }
            }
            #endregion

            #region 将一些菜单栏、工具栏、预览栏默认为新建时样式

            int iIndex;
            // Selects Arial in the font combo by its name. IndexOf gives -1 if that name is not in
            // the list, which leaves nothing selected.
            iIndex = tsbTextFontNameCmb.Items.IndexOf(new Font("Arial", 9f).Name);
            tsbTextFontNameCmb.SelectedIndex = iIndex;

            CheckFontSize_Bel = true;
            this.tsbTextFontSizeCmb.SelectedIndex = 0;

            this.rb_autoselect.Checked = false;
            this.cb_autoselect.SelectedIndex = 0;

            this.rb_select.Checked = true;
            this.cb_select.SelectedIndex = 0;
            this.label1.Enabled = true;
            this.nudLength.Enabled = true;

            this.cb_font.SelectedIndex = 0;
            this.cb_decorate.SelectedIndex = 1;
            this.cb_repeat.SelectedIndex = 0;

            // Each _Bel flag is held false only while its control is reset, and is left true
            // afterwards.
            repeatValue_Bel = false;
            this.repeatValue.Value = 1;
            repeatValue_Bel = true;

            DigitType_Bel = false;
            this.cb_numtype.SelectedIndex = 0;
            DigitType_Bel = true;

            nupcountvalue_Bel = false;
            NupCount_Value.Value = 0;
            nupcountvalue_value = 0;
            nupcountvalue_Bel = true;


            letter_Bel = false;
            this.cb_letter.SelectedIndex = 0;
            letter_value = 0;
            letter_Bel = true;


            // The tool bars are set up first and then disabled, before the individual toggle
            // buttons are unchecked.
            InitToolBars();

            EnableTools(false);

            this.tsbTextItalic.Checked = false;
            this.tsbTextBold.Checked = false;
            this.tsbTextUnderLine.Checked = false;
            this.tsbTextRim.Checked = false;
            this.tsbTextVertical.Checked = false;
            foreach (ToolStripMenuItem item in this.tsbTextShadow.DropDownItems)
            {
                item.Checked = false;
            }
            // In both drop-downs, every entry is unchecked and then only the None entry is
            // checked, leaving exactly one option marked.
            this.tsbTextShadowNone.Checked = true;
            foreach (ToolStripMenuItem item in this.tsbTextEffect.DropDownItems)
            {
                item.Checked = false;
            }
            this.tsbTextEffNone.Checked = true;
            #endregion

            this._pgSetup.PageSize.Length = 20; //全局变量大小设置为默认长度20cm

            #region 用自动编排最大页的数量来初始化按顺序编排中的记录长度项各参数数值
            // The page count for a new document. Every static table below is sized from this
            // value, and mniFileNew_Click creates this many pages.
            _nMaxPageCnt = 10;

            MyGraphics.RowItem.selectauto = null;
            MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];
            System.Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);
            MyGraphics.GText.repeat_record = null;
            MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                // Each page's repeat count starts at 1, while digit type and the count stored in
                // nupcountvalue start at 0.
                MyGraphics.GText.repeat_record[i] = 1;
            }

            MyGraphics.GText.DigitTypeRecord = null;
            MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.DigitTypeRecord[i] = 0;
            }

            MyGraphics.GText.InsertZeroNum.Clear(); //避免重复加重叠
            MyGraphics.GText.InsertZeroNum = null;
            MyGraphics.GText.InsertZeroNum = new List<ArrayList>();
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                ArrayList List = new ArrayList(); //动态二维数组MyGraphics.GText.InsertZeroNum

                // In a new document, each page's entry starts with two zero ints. After a file is
                // opened, each page's entry starts as an empty list and is then replaced by a
                // clone of the page's saved values.
                List.Add((int)0);
                List.Add((int)0);


                MyGraphics.GText.InsertZeroNum.Add(List);
            }

            InitRecordFont(); //恢复按顺序编排中的记录长度项里文本属性初始值

            MyGraphics.GText.nupcountvalue = null;
            MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.nupcountvalue[i] = 0;
            }

            #endregion

            this._bNeedChangeFont = true; //***需要改变字体
        }

        /// <summary>
        /// Starts a blank document after offering to save unsaved changes. Cancel, or a Yes whose
        /// save fails, aborts with nothing reset. If the language is neither Chinese nor English,
        /// no prompt is shown and ret stays Yes, so a save is attempted.
        /// </summary>
        private void mniFileNew_Click(object sender, System.EventArgs e)
        {
            if (ChangeFile())
            {
                DialogResult ret = DialogResult.Yes;

                if (Language == LanguageDef.LAN_CHS)
                {
                    ret = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    ret = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }

                if (ret == DialogResult.Yes)
                {
                    if (!SaveFile())
                    {
                        return;
                    }
                }
                else if (ret == DialogResult.Cancel)
                {
                    return;
                }
            }

            // Releases the open document's stream so the old file is no longer held once a new
            // document replaces it.
            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile = null;
            }

            NewFileInit(); //为实现新建空白文件（开启新的编辑窗口）特定的初始化



            // The old pages are discarded only after NewFileInit has used them, and the list
            // capacity is trimmed before the new pages are added.
            this._pageItems.Clear();
            _pageItems.TrimToSize();
            GC.Collect();
            this._pgSetup.GetPageSeizeInPoint();
            this._pgSetup_Before = _pgSetup.Clone();
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GPageItem pgItem = new MyGraphics.GPageItem();
                pgItem.Parent = this.pnlView;
                pgItem.Index = i;
                // Each page gets its own clone of the page setup, so changing one page's setup
                // does not alter the others.
                pgItem.PageSetup = _pgSetup.Clone();
                this._pageItems.Add(pgItem);
            }

            this._pageItems_Before.Clear();

            // _pageItems_Before holds a separate copy of every new page, made through Copy, as a
            // baseline of the fresh document.
            for (int i = 0; i < this._pageItems.Count; i++)
            {
                MyGraphics.GPageItem pi = new MyGraphics.GPageItem();
                pi = ((MyGraphics.GPageItem)this._pageItems[i]).Copy();
                this._pageItems_Before.Add(pi);
            }

            RealignPages();
            SetCurrentPage(0);
            this.pnlView.Invalidate();

            // An empty path marks the document as never saved. mniFileOpen_Click also compares
            // against this path to detect a file that is already open.
            _strFullDocPath = "";
            if (Language == LanguageDef.LAN_CHS)
            {
                this.Text = "VELLEVIA - TP Editor";
            }
            else if (Language == LanguageDef.LAN_ENG)
            {
                this.Text = "VELLEVIA TP-E Editor";
            }
            ControlImportExcel = true;
        }

        /// <summary>
        /// Opens a document after the same save prompt as File New. It reloads the static per-page
        /// tables from the loaded pages and sets the width and format combos from the first page's
        /// material type.
        /// </summary>
        private void mniFileOpen_Click(object sender, System.EventArgs e)
        {
            if (ChangeFile())
            {
                DialogResult ret = DialogResult.Yes;
                if (Language == LanguageDef.LAN_CHS)
                {
                    ret = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    ret = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }

                if (ret == DialogResult.Yes)
                {
                    if (!SaveFile())
                    {
                        return;
                    }
                }
                else if (ret == DialogResult.Cancel)
                {
                    return;
                }
            }
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                string fullPath = this.openFileDialog.FileName;
                // Choosing the file that is already open shows a notice and returns, leaving the
                // current document untouched.
                if (_strFullDocPath == fullPath)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "文件已经被打开！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "File is already open!", "Exclamation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return;
                }

                // The path is set before LoadFile and cleared again if loading fails.
                _strFullDocPath = fullPath;

                // Clears the selection before the page list is replaced.
                this.SetSelectedItems(null, Keys.None);
                if (this.LoadFile(_strFullDocPath))
                {
                    // The tables are sized to the loaded page count instead of the fixed 10 used
                    // for a new document.
                    this._nMaxPageCnt = this._pageItems.Count;

                    MyGraphics.RowItem.selectauto = null;
                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];
                    System.Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);
                    MyGraphics.GText.repeat_record = null;
                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.repeat_record[i] = 1;
                    }

                    MyGraphics.GText.DigitTypeRecord = null;
                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.DigitTypeRecord[i] = 0;
                    }

                    MyGraphics.GText.InsertZeroNum.Clear(); //避免重复加重叠
                    MyGraphics.GText.InsertZeroNum = null;
                    MyGraphics.GText.InsertZeroNum = new List<ArrayList>();
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        ArrayList List = new ArrayList();
                        MyGraphics.GText.InsertZeroNum.Add(List);
                    }

                    InitRecordFont();

                    MyGraphics.GText.nupcountvalue = null;
                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.nupcountvalue[i] = 0;
                    }

                    // Fills the tables from each page's stored values by its Index, so each Index
                    // must be below the page count. A page with a higher Index would throw
                    // IndexOutOfRangeException.
                    foreach (MyGraphics.GPageItem item in _pageItems)
                    {
                        MyGraphics.RowItem.selectauto[item.Index] = item.IsAuto;
                        MyGraphics.GText.repeat_record[item.Index] = item.RepRecord;
                        MyGraphics.GText.DigitTypeRecord[item.Index] = item.DigitType;
                        MyGraphics.GText.InsertZeroNum[item.Index] = (ArrayList)item.InsertZero.Clone();
                        MyGraphics.GText.nupcountvalue[item.Index] = item.NupCount;
                        MyGraphics.GText.RecordFont[item.Index] = item.RecordFont;
                    }

                    this._nCurrentPage = 0;
                    MyGraphics.RowItem.currentpage = _nCurrentPage;
                    MyGraphics.GPageItem curPg = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];

                    this.tsbToolsDLText.Enabled = true;
                    // The editor's working page setup is taken as a clone from page 0, so editing
                    // it does not change the page directly.
                    this._pgSetup = curPg.PageSetup.Clone();
                    switch (_pgSetup.MaterialType)
                    {
                        case MaterialTypes.MaterialType_Label:
                            this.cmbWidth.Enabled = true;
                            cmbWidth.Items.Clear();
                            // Label width choices are loaded, but none is selected here.
                            cmbWidth.Items.AddRange(new object[] { " 6 mm", " 9 mm", "12 mm" });

                            cmbFormat.SelectedIndex = 0;
                            break;
                        case MaterialTypes.MaterialType_Tube:
                            cmbWidth.Items.Clear();
                            cmbWidth.Items.AddRange(new object[] { "Φ 6.0" });

                            // Setting -1 first makes the assignment of 2 a real change, so
                            // SelectedIndexChanged fires even if 2 was already selected.
                            cmbFormat.SelectedIndex = -1;
                            cmbFormat.SelectedIndex = 2;
                            cmbWidth.SelectedIndex = 0;
                            cmbWidth.Enabled = false; //套管宽度不可编辑
                            break;
                        case MaterialTypes.MaterialType_Ribbon:
                            cmbWidth.Items.Clear();
                            cmbWidth.Enabled = true; //色带宽度可编辑
                            cmbWidth.Items.AddRange(new object[] { "Φ 2.0", "Φ 3.0", "Φ 4.0", "Φ 6.0" });

                            cmbFormat.SelectedIndex = 1;
                            break;
                    }
                    SetCurrentPage(_nCurrentPage);

                    MyGraphics.GPageItem pgitem = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];
                    // The font-size box shows the size of page 0's record font, as text from
                    // GetFontTextByFontSize.
                    this.tsbTextFontSizeCmb.Text = GetFontTextByFontSize((int)pgitem.RecordFont.FontSize);
                }
                else
                {
                    _strFullDocPath = "";
                }
            }
        }
    }
}
