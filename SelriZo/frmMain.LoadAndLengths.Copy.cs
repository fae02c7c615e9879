/*
 * Handles the page-length controls of the editor form: each handler works out a page length,
 * writes it into the shared _pgSetup, gives the affected GPageItem pages a clone of it, moves
 * their edit texts to match, and repaints. Pages switch between a fixed automatic length (autolen)
 * and a length measured from their content, one page at a time (checkBox1) or from the current
 * page onward (checkBox2). RowItem.selectauto keeps a per-page auto flag, and delegates wired at
 * load let RowItem and other code call back into the form. _bInitializing suppresses the handlers
 * while values are set from code, and nudLength_Bel is cleared around programmatic nudLength
 * writes. String checks at the end validate the start/end range boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PageSetup;
using MyGraphics;
using System.Text.RegularExpressions;

namespace SelriZo
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Repaints only the time items after a system clock change. The region starts empty, and
        /// the bounds of each obj_Time item are unioned into it, so with no time items nothing
        /// visible is invalidated.
        /// </summary>
        private void SystemEvents_TimeChanged(object sender, System.EventArgs e)
        {
            Region rg = new Region(Rectangle.Empty);
            foreach (GBase g in _gItems)
            {
                if (g.ObjectID == ObjectIDs.obj_Time)
                    rg.Union(g.GetRgn());
            }
            InvalidateView(rg);
        }

        #region 插入文本框后，光标失焦

        /// <summary>
        /// One-shot timer: it disables itself before doing anything, so it fires once per enable,
        /// then gives focus back to the active text item if there is one.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            timer1.Enabled = false;
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
        }
        #endregion




        /// <summary>
        /// Turns on user painting with double buffering, then wires the callbacks.
        /// RowItem.adddelegate is a static member of RowItem, so RowItem code can call
        /// Changedisplay on this form.
        /// </summary>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            //启用双重缓冲    
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            RowItem.adddelegate = new RowItem.AddDelegate(Changedisplay);
            showdelegate = new ShowDelegate(this.nudLengthdisplay);
            currentpagesetupdelegate = new CurrentPageSetupDelegate(AutoAddPaste);
            this.turnmediawith= new TurnMediaWith(this.fun_turnmediawith);//触发装订文件同步
            this.changevertical = new ChangeVertical(this.fun_changevertical);
            this.showcurrentdelegate = new ShowCurrentDelegate(fun_currentlen);//触发侧边框值的修改
            tpbtnPrint.SetToolTip(btnPrint, "Print");
        }
        // get current len and echo to nudlength
        public void fun_currentlen(int len)
        {
            // nudLength_Bel is false only while the value is written from code, then set back to
            // true. NumericUpDown.Value throws if len is outside the control's Minimum and
            // Maximum, and in that case the flag stays false.
            nudLength_Bel = false;
            nudLength.Value = len;
            nudLength_Bel = true;
        }
        public void fun_turnmediawith()//触发装订文件同步
        {
            // Recomputes the length of every page flagged 1 in RowItem.selectauto, with page index
            // i used as the flag index. For each edit item, any width over autoreallen adds a
            // quarter of the excess, plus 0.5. With autolen 50, autoreallen 200 and width 260, the
            // length is 50 + 60/4 + 0.5 = 65.5. With several edit items, the last one sets both
            // the length and select_width. With none, the length is left as it was and
            // select_width stays 0.
            for (int i = 0; i < this._pageItems.Count; i++)
            {
                if(RowItem.selectauto[i]==1)
                {
                    GPageItem gp = (GPageItem)this._pageItems[i];
                    int select_width = 0;
                    foreach (GBase g in gp.GraphicsItems)
                    {
                        if (g.ObjectID == ObjectIDs.obj_Edit)
                        {
                            select_width = ((GText)g).Width;
                            if (select_width > autoreallen)
                            {
                                _pgSetup.PageSize.Length = autolen + (select_width - autoreallen) / 4f + 0.5f;
                            }
                            else
                            {
                                _pgSetup.PageSize.Length = autolen;
                            }
                        }
                    }
                    // AutoAddPaste takes its arguments packed into an array: the page index first,
                    // then the measured width.
                    int[] index = new int[] { i, select_width };
                    AutoAddPaste(index);

                }
            }
        }
        /// <summary>
        /// Window messages whose id equals DEFAULT_PAGE_LENGTH are dropped, so the base class never
        /// processes them. Every other message goes to the base class as usual.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == DEFAULT_PAGE_LENGTH)
            {
                return;
            }

            base.WndProc(ref m);
        }
        /// <summary>
        /// Maps the mode codes to the number box: 1000 shows 100 and 2000 shows autolen. Any other
        /// value leaves the box unchanged but still toggles nudLength_Bel.
        /// </summary>
        public void nudLengthdisplay(int len)
        {
            nudLength_Bel = false;
            if (len == 1000)
            {
                nudLength.Value = 100;
            }
            else if (len == 2000)
            {
                nudLength.Value = autolen;
            }
            nudLength_Bel = true;
        }
        /// <summary>
        /// Callback for RowItem. The codes 1000 and 2000 switch the current page to a fixed length
        /// of 100 or to autolen, and return 0. Any other value is treated as a width and passed
        /// with the current page index to AutoAddPaste; the result is 1 only when AutoAddPaste
        /// returns true. Any exception gives 0.
        /// </summary>
        public int Changedisplay(int lenght)
        {

            try
            {
                //1000代表单击取消自动排版时候的单选框状态，因为自动排版时候调用此函数，所以要区分
                if (lenght == 1000 || lenght == 2000)
                {
                    // Control.Invoke runs nudLengthdisplay on the form's UI thread and waits for
                    // it, so the number box is updated before the page setup is changed.
                    this.Invoke(showdelegate, lenght);

                    if (lenght == 1000)
                    {
                        this._pgSetup.PageSize.Length = 100;

                    }
                    else if (lenght == 2000)
                    {
                        this._pgSetup.PageSize.Length = this.autolen;

                    }
                    ((GPageItem)this._pageItems[this._nCurrentPage]).PageSetup = _pgSetup.Clone();

                    // The page gets a clone of _pgSetup before the repaint, then focus is restored
                    // and SetCurrentPage runs again for the same page.
                    this.pnlView.Invalidate();
                    this.SetFocus2View();
                    if (_curGText != null)
                    {
                        _curGText.ReFocus();
                    }
                    this.SetCurrentPage(this._nCurrentPage);
                    return 0;
                }
                int[] a = new int[]{ _nCurrentPage, lenght };
                if (AutoAddPaste(a))
                {
                    return 1;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Auto length for the current page only. Checking the box sets autolen and asks
        /// Cut_Page_Str for the range current..current+1. If that fails, the handler returns at
        /// once and skips the refocus and SetCurrentPage at the end. Unchecking measures the page
        /// content instead.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this._bInitializing)
            {
                if (this.checkBox1.Checked)
                {
                    _pgSetup.PageSize.Length = this.autolen;
                    nudLength.Enabled = false;
                    // The flag is written at RowItem.currentpage, while the page that gets the new
                    // setup is _nCurrentPage.
                    if (this.Cut_Page_Str(this._nCurrentPage, this._nCurrentPage + 1))//当前页确认
                    {
                        //自动排版后切换页面按钮状态
                        RowItem.selectauto[RowItem.currentpage] = 1;
                        GPageItem gp = (GPageItem)_pageItems[_nCurrentPage];
                        gp.PageSetup = this._pgSetup.Clone();
                        foreach (GBase g in gp.GraphicsItems)
                        {
                            if (g.ObjectID == ObjectIDs.obj_Edit)
                            {
                                GText text = (GText)g;

                                {
                                    // Each edit text takes the page's margin, offset and valid
                                    // size, so it is laid out against the new page geometry. For
                                    // centred text, EndDrag moves it by the page's left edge
                                    // (Offset.X + AppendWidth) plus half the free width, minus its
                                    // current X. With offset 10, AppendWidth 0, page width 400,
                                    // text width 100 and X 50, it moves by 10 + 150 - 50 = 110.
                                    // Left-aligned text gets EndDrag(0, 0); other alignments are
                                    // not touched.
                                    text.PageMargin = (SizeF)gp.PageMargin;
                                    text.PageOffset = gp.PageRect.Location;
                                    text.PageValidSize = gp.PageValidSize;
                                    if (text.textalign == TextAlign.align_center)
                                    {
                                        text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);
                                    }
                                    else if (text.textalign == TextAlign.align_left)
                                    {
                                        text.EndDrag(0, 0);
                                    }
                                }

                            }
                        }
                        pnlView.Invalidate();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    nudLength.Enabled = true;
                    // Clears the auto flag for the page and then works out a length that fits the
                    // content.
                    RowItem.selectauto[RowItem.currentpage] = 0;

                    #region nudLength_ValueChanged
                    {
                        float pagelen = _pgSetup.PageSize.Length;
                        float left = _pgSetup.PageMargin.fLeft;

                        {
                            RectangleF rf_old = GetExcludeTextRect(_nCurrentPage);
                            RectangleF rt_old = GetTextRect(_nCurrentPage);
                            GPageItem gp = (GPageItem)_pageItems[_nCurrentPage];
                            Region rr = gp.GetPageRgn();


                            // The length is the content extent from the valid area's left edge
                            // plus 2, divided by 4, plus twice the left margin, capped at 20000 /
                            // 200. That is integer division, so the cap is 100. With right edge
                            // 300, left edge 100 and margin 5, this gives (300 - 100 + 2) / 4 + 10
                            // = 60.5. The first two branches share the formula; the last uses the
                            // text width alone.
                            if (rf_old.Right >= rt_old.Right)
                                _pgSetup.PageSize.Length = Math.Min(20000 / 200, (rf_old.Right - gp.PageValidRect.Left + 2f) / 4f + left * 2);


                            else if (gp.PageValidRect.Left + rt_old.Width <= rf_old.Right)
                                _pgSetup.PageSize.Length = Math.Min(20000 / 200, (rf_old.Right - gp.PageValidRect.Left + 2f) / 4f + left * 2);
                            else
                                _pgSetup.PageSize.Length = Math.Min(20000 / 200, (rt_old.Width + 2f) / 4f + left * 2);
                            // A page with no excluded content and no text gets at least
                            // DEFAULT_PAGE_LENGTH instead of a near-zero length.
                            if (rf_old.Width == 0 && rt_old.Width == 0)
                            {
                                _pgSetup.PageSize.Length = Math.Max(_pgSetup.PageSize.Length, DEFAULT_PAGE_LENGTH);
                            }
                            // If the length did not change, the handler returns here, so the page
                            // setup, the texts, the focus restore and SetCurrentPage are all
                            // skipped.
                            if (_pgSetup.PageSize.Length == pagelen)
                            {
                                return;
                            }
                            this._bInitializing = true;

                            this._bInitializing = false;
                            gp.PageSetup = _pgSetup.Clone();
                            foreach (GBase g in gp.GraphicsItems)
                            {
                                if (g.ObjectID == ObjectIDs.obj_Edit)
                                {
                                    GText text = (GText)g;

                                    {
                                        text.PageMargin = (SizeF)gp.PageMargin;
                                        text.PageOffset = gp.PageRect.Location;
                                        text.PageValidSize = gp.PageValidSize;
                                        if (text.textalign == TextAlign.align_center)
                                        {
                                            text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);
                                        }
                                        else if (text.textalign == TextAlign.align_left)
                                        {
                                            text.EndDrag(0, 0);
                                        }
                                    }

                                }
                            }
                            pnlView.Invalidate();


                        }
                    }

                    #endregion
                }
            }
            SetFocus2View();
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
            this.SetCurrentPage(this._nCurrentPage);
        }
        /// <summary>
        /// Auto length from the current page to the last page. Cut_Page_Str gets the range
        /// current.._nMaxPageCnt, and failure returns before the controls are changed. Unchecking
        /// gives each page a length measured from its own content.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                if (this.checkBox2.Checked)
                {
                    _pgSetup.PageSize.Length = (float)autolen;

                    if (this.Cut_Page_Str(this._nCurrentPage, this._nMaxPageCnt))
                    {
                        #region 自动排版
                        //自动排版后切换页面按钮状态

                        this.nudcbellowLength.Enabled = false;
                        this.nudselectLength.Enabled = false;
                        this.tbfirst.Enabled = false;
                        this.tbend.Enabled = false;
                        // Flags are set from RowItem.currentpage to the end of the selectauto
                        // array. Pages are updated from the same index up to _pageItems.Count, so
                        // the two loops can cover different counts.
                        for (int i = MyGraphics.RowItem.currentpage; i < MyGraphics.RowItem.selectauto.Length; i++)
                        {
                            MyGraphics.RowItem.selectauto[i] = 1;
                        }
                        for (int i = MyGraphics.RowItem.currentpage; i < this._pageItems.Count; i++)
                        {
                            GPageItem gp = (GPageItem)this._pageItems[i];
                            gp.PageSetup = this._pgSetup.Clone();
                            foreach (GBase g in gp.GraphicsItems)
                            {
                                if (g.ObjectID == ObjectIDs.obj_Edit)
                                {
                                    GText text = (GText)g;

                                    {
                                        text.PageMargin = (SizeF)gp.PageMargin;
                                        text.PageOffset = gp.PageRect.Location;
                                        text.PageValidSize = gp.PageValidSize;
                                        if (text.textalign == TextAlign.align_center)
                                        {
                                            text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);
                                        }
                                        else if (text.textalign == TextAlign.align_left)
                                        {
                                            text.EndDrag(0, 0);
                                        }
                                    }

                                }
                            }

                        }
                        pnlView.Invalidate();
                        #endregion
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    this.nudcbellowLength.Enabled = true;
                    this.nudselectLength.Enabled = true;
                    this.tbfirst.Enabled = true;
                    this.tbend.Enabled = true;
                    // Clears the auto flags from the current page onward. Each page then gets a
                    // length from its own content extents, computed as in checkBox1, but using the
                    // left margin of the shared _pgSetup.
                    for (int i = MyGraphics.RowItem.currentpage; i < MyGraphics.RowItem.selectauto.Length; i++)
                    {
                        MyGraphics.RowItem.selectauto[i] = 0;
                    }
                    float left = 0;
                    left = this._pgSetup.PageMargin.fLeft;
                    for (int i = MyGraphics.RowItem.currentpage; i < this._pageItems.Count; i++)
                    {
                        GPageItem gp = (GPageItem)_pageItems[i];
                        // Works on a clone of the page's own setup, so _pgSetup itself is not
                        // changed by the per-page lengths.
                        PageSetupInfo pgSetup = gp.PageSetup.Clone();
                        float oldpagelen = pgSetup.PageSize.Length;


                        RectangleF rf_old = GetExcludeTextRect(i);
                        RectangleF rt_old = GetTextRect(i);
                        if (rf_old.Right >= rt_old.Right)
                            pgSetup.PageSize.Length = Math.Min(20000 / 200, (rf_old.Right - gp.PageValidRect.Left + 2f) / 4f + left * 2);

                        else if (gp.PageValidRect.Left + rt_old.Width <= rf_old.Right)
                            pgSetup.PageSize.Length = Math.Min(20000 / 200, (rf_old.Right - gp.PageValidRect.Left + 2f) / 4f + left * 2);

                        else
                            pgSetup.PageSize.Length = Math.Min(20000 / 200, (rt_old.Width + 2f) / 4f + left * 2);

                        if (rf_old.Width == 0 && rt_old.Width == 0)
                        {
                            pgSetup.PageSize.Length = Math.Max(pgSetup.PageSize.Length, DEFAULT_PAGE_LENGTH);
                        }

                        // An unchanged length still stores the clone back into the page, but the
                        // texts are only moved when the length changed.
                        if (pgSetup.PageSize.Length == oldpagelen)
                        {
                            gp.PageSetup = pgSetup.Clone();

                        }
                        else
                        {
                            if (i == _nCurrentPage)
                            {
                                this._bInitializing = true;
                                this._bInitializing = false;
                            }
                            gp.PageSetup = pgSetup.Clone();
                            foreach (GBase g in gp.GraphicsItems)
                            {
                                if (g.ObjectID == ObjectIDs.obj_Edit)
                                {
                                    GText text = (GText)g;

                                    {
                                        text.PageMargin = (SizeF)gp.PageMargin;
                                        text.PageOffset = gp.PageRect.Location;
                                        text.PageValidSize = gp.PageValidSize;
                                        if (text.textalign == TextAlign.align_center)
                                        {
                                            text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);
                                        }
                                        else if (text.textalign == TextAlign.align_left)
                                        {
                                            text.EndDrag(0, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    pnlView.Invalidate();
                }
                SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }
                this.SetCurrentPage(this._nCurrentPage);
            }
        }
        /// <summary>
        /// Applies the number box length to the current page and every page after it. It only takes
        /// nud.Value when the sender is nudcbellowLength; from any other sender, the existing
        /// _pgSetup length is used.
        /// </summary>
        private void nudcbellowLength_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                NumericUpDown nud = (NumericUpDown)sender;
                if (nud == this.nudcbellowLength)
                {
                    this._pgSetup.PageSize.Length = (float)((float)nud.Value);
                }
                float pagelen = this._pgSetup.PageSize.Length;
                float left = this._pgSetup.PageMargin.fLeft;
                float right = this._pgSetup.PageMargin.fRight;

                // With chkAutoTruncation checked, && skips Cut_Page_Str. With it unchecked,
                // Cut_Page_Str must succeed, or the handler stops before any page is changed.
                if (!this.chkAutoTruncation.Checked
                    && !this.Cut_Page_Str(this._nCurrentPage, this._nMaxPageCnt))
                {
                    return;
                }
                this.RefreshCurrentBellowPageSetup();

                // Each edit item's region is unioned both before and after it moves, so the
                // repaint clears the old position and draws the new one.
                Region rg = new Region(Rectangle.Empty);
                for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                {
                    GPageItem gp = (GPageItem)_pageItems[i];
                    foreach (GBase g in gp.GraphicsItems)
                    {
                        if (g.ObjectID == ObjectIDs.obj_Edit)
                        {
                            GText text = (GText)g;
                            rg.Union(g.GetRgn());
                            if (text.textalign == TextAlign.align_center)
                            {
                                if (text.isDline)
                                {
                                    // Double-line text centres each of its two lines on its own.
                                    // The offset is the centred X of that line, made relative to
                                    // the line's current left edge. The + 0.5 rounds to the
                                    // nearest pixel for non-negative values before the int cast
                                    // truncates.
                                    text.doublelineOffsetWidth[0] = (int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.paragraphitem[0].Width) / 2f + 0.5f - text.Position.X
                                                                                        - (text.paragraphitem[0].Location.X - text.Position.X));
                                    text.doublelineOffsetWidth[1] = (int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.paragraphitem[1].Width) / 2f + 0.5f - text.Position.X
                                                                                        - (text.paragraphitem[1].Location.X - text.Position.X));
                                }
                                text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);

                            }
                            else if (text.textalign == TextAlign.align_left)
                            {
                                if (text.isDline)
                                {
                                    text.doublelineOffsetWidth[0] = 0;
                                    text.doublelineOffsetWidth[1] = 0;
                                }
                                text.EndDrag(0, 0);
                            }
                            rg.Union(g.GetRgn());
                        }
                    }
                }
                // The collected region is passed through RegionToClient before invalidation, so
                // only the moved text areas are repainted.
                this.pnlView.Invalidate(RegionToClient(rg));

                this.SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }

            }
        }

        /// <summary>
        /// 判断是否为int类型
        /// </summary>
        /// <param name="str">需判断的string</param>
        /// <returns>是或不是</returns>
        public static bool IsFloat(string str)
        {
            // Accepts only strings that are all number characters and that Convert.ToInt32 can
            // parse. A sign, decimal point or spaces make it return false, and so does overflow:
            // "99999999999" fails in the catch. Char.IsNumber also accepts other Unicode number
            // characters; such strings are rejected only if the conversion throws.
            if (str == "" || str == null)
            {
                return false;
            }
            for (int x = 0; x < str.Length; x++)
            {
                if (!Char.IsNumber(str, x))
                {
                    return false;
                }
            }
            try
            {
                Convert.ToInt32(str);
            }
            catch
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// 判断是否为字符
        /// </summary>
        /// <param name="str">需判断的string</param>
        /// <returns>是或不是字符</returns>
        public bool IsLetter(string str)
        {
            // Returns true only when every character is a letter and none is in the CJK range
            // U+4E00–U+9FA5. For example, "abc" gives true, while "ab1" and any string with such a
            // Chinese character give false.
            if (str == "" || str == null)
            {
                return false;
            }
            Regex regex = new Regex(@"[\u4e00-\u9fa5]");
            if (regex.IsMatch(str))
            {
                return false;
            }
            for (int x = 0; x < str.Length; x++)
            {
                if (!Char.IsLetter(str, x))
                {
                    return false;
                }
            }
            return true;

        }
        /// <summary>
        /// 判断字符串是否为字母和数字组成
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsNumAndEnCh(string input)
        {
            if (input == "" || input == null)
            {
                return false;
            }
            // The anchors make the whole string match, so only ASCII letters and digits pass. For
            // example, "ab12" gives true and "ab-1" or "ab 1" give false.
            Regex rex = new Regex("^[A-Za-z0-9]+$");
            return rex.IsMatch(input);
        }
        /// <summary>
        /// Applies the number box length to a user-chosen range of pages given 1-based in tbfirst
        /// and tbend. The range checks run before the _bInitializing guard, so they also run while
        /// values are set from code. Each check shows a message only for Chinese or English, and
        /// any other language fails silently.
        /// </summary>
        private void nudselectLength_ValueChanged(object sender, EventArgs e)
        {
            #region 解决 .装订文件-选择部分段自动排版的数量限制问题
            //1.选择部分段重构PDF时，输入参数错误：
            //*开始段没有输入非数值
            //*开始段为0
            //*开始段大于段长，如页数11页，输入为13报错
            //*结束段没有输入非数值
            //*结束段为0
            //*结束段大于段长，如页数11页，输入为13报错
            //*开始段大于结束段

            if (tbfirst.Text.Trim() == "" || tbend.Text.Trim() == "")
            {
                if (Language == LanguageDef.LAN_CHS)
                    MessageBox.Show(this, "请完整填写要设置的开始段和结束段", "错误",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (Language == LanguageDef.LAN_ENG)
                    MessageBox.Show(this, "Please input Start and End first", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (!IsFloat(tbfirst.Text.Trim()) || !IsFloat(tbend.Text.Trim()))
            {
                if (Language == LanguageDef.LAN_CHS)
                    MessageBox.Show(this, "开始段和结束段必须为整型数值", "错误",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (Language == LanguageDef.LAN_ENG)
                    MessageBox.Show(this, "Please input integer", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Both ends must lie in 1.._nMaxPageCnt, and start may not exceed end. With 11 pages,
            // start 3 and end 13 fail on the end check.
            if (Convert.ToInt32(tbfirst.Text.Trim()) <= 0 || Convert.ToInt32(tbfirst.Text.Trim()) > this._nMaxPageCnt)
            {
                if (Language == LanguageDef.LAN_CHS)
                    MessageBox.Show(this, "开始段超出了现有段数的范围", "错误",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (Language == LanguageDef.LAN_ENG)
                    MessageBox.Show(this, "Input value out of range", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (Convert.ToInt32(tbend.Text.Trim()) <= 0 || Convert.ToInt32(tbend.Text.Trim()) > this._nMaxPageCnt)
            {
                if (Language == LanguageDef.LAN_CHS)
                    MessageBox.Show(this, "结束段超出了现有段数的范围", "错误",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (Language == LanguageDef.LAN_ENG)
                    MessageBox.Show(this, "Input value out of range", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (Convert.ToInt32(tbfirst.Text.Trim()) > Convert.ToInt32(tbend.Text.Trim()))
            {
                if (Language == LanguageDef.LAN_CHS)
                    MessageBox.Show(this, "开始段不能超过结束段", "错误",
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (Language == LanguageDef.LAN_ENG)
                    MessageBox.Show(this, "End value must be greater than Start value", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            #endregion



            if (!this._bInitializing)
            {
                NumericUpDown nud = (NumericUpDown)sender;
                if (nud == this.nudselectLength)
                {
                    this._pgSetup.PageSize.Length = (float)((float)nud.Value);
                }
                float pagelen = this._pgSetup.PageSize.Length;
                float left = this._pgSetup.PageMargin.fLeft;
                float right = this._pgSetup.PageMargin.fRight;


                int firstpage = Convert.ToInt32(this.tbfirst.Text.Trim());
                int endpage = Convert.ToInt32(this.tbend.Text.Trim());
                // The 1-based range becomes 0-based: with start 2 and end 4, Cut_Page_Str gets (1,
                // 4) and the loop below updates pages 1, 2 and 3.
                if (!this.chkAutoTruncation.Checked
               && !this.Cut_Page_Str(firstpage - 1, endpage))
                {
                    return;
                }
                // The setups are refreshed for the chosen range before the texts on those pages
                // are moved, so the moves use the new page sizes.
                this.RefreshSelectPageSetup(firstpage, endpage);


                Region rg = new Region(Rectangle.Empty);
                for (int i = firstpage - 1; i < endpage; i++)
                {
                    GPageItem gp = (GPageItem)_pageItems[i];
                    foreach (GBase g in gp.GraphicsItems)
                    {
                        if (g.ObjectID == ObjectIDs.obj_Edit)
                        {
                            GText text = (GText)g;
                            rg.Union(g.GetRgn());
                            if (text.textalign == TextAlign.align_center)
                            {
                                if (text.isDline)
                                {
                                    text.doublelineOffsetWidth[0] = (int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.paragraphitem[0].Width) / 2f + 0.5f - text.Position.X
                                                                                        - (text.paragraphitem[0].Location.X - text.Position.X));
                                    text.doublelineOffsetWidth[1] = (int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.paragraphitem[1].Width) / 2f + 0.5f - text.Position.X
                                                                                        - (text.paragraphitem[1].Location.X - text.Position.X));
                                }
                                text.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - text.Width) / 2f - text.Position.X), 0);

                            }
                            else if (text.textalign == TextAlign.align_left)
                            {
                                if (text.isDline)
                                {
                                    text.doublelineOffsetWidth[0] = 0;
                                    text.doublelineOffsetWidth[1] = 0;
                                }
                                text.EndDrag(0, 0);
                            }
                            rg.Union(g.GetRgn());
                        }
                    }
                }
                this.pnlView.Invalidate(RegionToClient(rg));

                this.SetFocus2View();
                if (_curGText != null)
                {
                    _curGText.ReFocus();
                }

            }
        }

        /// <summary>
        /// Stores the repeat count per page, but only while repeatValue_Bel is true. Index 0 sets
        /// pages 0.._nMaxPageCnt-1, index 1 sets the current page only, and index 2 sets the
        /// current page onward. Any other index writes nothing.
        /// </summary>
        private void repeatValue_ValueChanged(object sender, EventArgs e)
        {


            if (this.repeatValue_Bel)
            {

                if (this.cb_repeat.SelectedIndex == 0)
                {
                    for (int i = 0; i < this._nMaxPageCnt; i++)
                    {
                        GText.repeat_record[i] = (int)(this.repeatValue.Value);
                    }
                }

                else if (this.cb_repeat.SelectedIndex == 1)
                {
                    GText.repeat_record[_nCurrentPage] = (int)(this.repeatValue.Value);
                }
                else if (this.cb_repeat.SelectedIndex == 2)
                {
                    for (int i = _nCurrentPage; i < this._nMaxPageCnt; i++)
                    {
                        GText.repeat_record[i] = (int)(this.repeatValue.Value);
                    }
                }
                // The view gets focus back only when there is an active text item to refocus.
                if (_curGText != null)
                {
                    SetFocus2View();
                    _curGText.ReFocus();
                }


            }
        }


        private void tsbTextFontSizeCmb_Click(object sender, EventArgs e)
        {
            // Records that the font size box was clicked; the flag is only set here, never
            // cleared.
            CheckFontSize_Bel = true;
        }

        private void tsbTextFontNameCmb_Click(object sender, EventArgs e)
        {
            // Records that the font name box was clicked; the flag is only set here, never
            // cleared.
            CheckFontName_Bel = true;
        }

        /// <summary>
        /// Acts only when this radio button becomes checked; the unchecking event does nothing. It
        /// turns on AutoLength and disables the manual-length and range controls.
        /// </summary>
        private void rb_autoselect_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_autoselect.Checked)
            {
                this._pgSetup.AutoLength = true;
                this.cb_autoselect.Enabled = true;
                this.cb_select.Enabled = false;
                this.nudLength.Enabled = false;
                this.label1.Enabled = false;
                this.label4.Enabled = false;
                this.label5.Enabled = false;
                this.tbfirst.Enabled = false;
                this.tbend.Enabled = false;
                // Setting SelectedIndex to the value it already has does not raise
                // SelectedIndexChanged, so when the index is already 1 the handler is called
                // directly.
                if (this.cb_autoselect.SelectedIndex == 1)
                {
                    this.cb_autoselect_SelectedIndexChanged(null, null);
                }
                else
                {
                    this.cb_autoselect.SelectedIndex = 1;
                }

            }


        }

        /// <summary>
        /// Acts only when this radio button becomes checked. It turns off AutoLength and enables
        /// manual length. The start and end boxes are enabled only for cb_select index 2, the range
        /// mode.
        /// </summary>
        private void rb_select_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_select.Checked)
            {
                this._pgSetup.AutoLength = false;
                this.cb_autoselect.Enabled = false;
                this.cb_select.Enabled = true;
                this.nudLength.Enabled = true;
                this.label1.Enabled = true;
                if (this.cb_select.SelectedIndex == 2)
                {
                    this.label4.Enabled = true;
                    this.label5.Enabled = true;
                    this.tbfirst.Enabled = true;
                    this.tbend.Enabled = true;
                }
                else
                {
                    this.label4.Enabled = false;
                    this.label5.Enabled = false;
                    this.tbfirst.Enabled = false;
                    this.tbend.Enabled = false;
                }
                // Re-runs the length handler with nudLength as the sender and null event args, so
                // the manual length is applied again right away.
                NumericUpDown_ValueChanged(nudLength, null);

            }
        }
    }
}
