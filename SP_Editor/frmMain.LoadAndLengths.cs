/*
 * Keeps each page's length in step with the page-length controls of this editor form and redraws
 * the pages afterwards. Load registers delegates so that RowItem and other callers can reach this
 * form. Checkbox, radio-button and numeric handlers set a length in the shared _pgSetup, or work
 * one out from the page's text and object rectangles. They copy a clone of it into one or more
 * GPageItem entries and realign each text item with EndDrag. Most paths then invalidate pnlView,
 * call SetFocus2View, re-focus _curGText and call SetCurrentPage. _bInitializing turns most
 * handlers into no-ops, and RowItem.selectauto records per page whether the automatic length is in
 * force.
 */
using System;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using PrintSetup;
using System.Drawing;
using ElnoRa;
using FileTypeRegist;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text.RegularExpressions;

namespace SP_Editor
{
    /// <summary>
    /// framMain 的摘要说明。
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
    {
        public delegate void TurnMediaWith();
        /// <summary>
        /// Bound to AutoAddPaste at load; callers in this file pass a two-element array of a page
        /// index and a width or length.
        /// </summary>
        public delegate bool CurrentPageSetupDelegate(int[] arry);
        /// <summary>
        /// Bound to nudLengthdisplay at load and run through Control.Invoke from Changedisplay.
        /// </summary>
        public delegate void ShowDelegate(int len);
        public delegate void ShowCurrentDelegate(int len);
        #region  解码传值
        /// <summary>
        /// Bound to fun_changevertical at load; the bool and index are passed to it unchanged.
        /// </summary>
        private delegate void ChangeVertical(bool ret, int index);       
        #endregion

        private void SystemEvents_TimeChanged(object sender, System.EventArgs e)
        {
            // Starts from an empty region so that only row objects are repainted; if there are
            // none, the invalidated area stays empty.
            Region rn = new Region(Rectangle.Empty);

            foreach (GBase item in _gItems)
            {
                if (item.ObjectID == ObjectIDs.goRowObj)
                {
                    rn.Union(item.GetRgn());
                }
            }
            InvalidateView(rn);
        }
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The timer disables itself first, so each start gives exactly one re-focus.
            timer1.Enabled = false;
            if (_curGText != null) _curGText.ReFocus();//定时回焦
        }
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            //双缓冲
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // RowItem.adddelegate is a static hook, so RowItem code reaches Changedisplay on this
            // form instance only after Load has run.
            RowItem.adddelegate = new RowItem.AddDelegate(Changedisplay);
            showdelegate = new ShowDelegate(nudLengthdisplay);
            currentpagesetupdelegate = new CurrentPageSetupDelegate(AutoAddPaste);
            turnmediawith = new TurnMediaWith(fun_turnmediawith);
            changevertical = new ChangeVertical(fun_changevertical);
            showcurrentdelegate = new ShowCurrentDelegate(fun_currentlen);
            tpbtnPrint.SetToolTip(btnPrint, "Print");
        }
        public void fun_turnmediawith()
        {
            // totalpage is assigned here but never read later in the method.
            int totalpage = _nCurrentPage;

            //当开始页为当前页时，直接修改_pgSetup下的length为当前autolen，使添加显示部分可及时修改
            for (int i = 0; i < _pageItems.Count; i++)
            {
                // RowItem.selectauto is indexed by page, so it must hold at least _pageItems.Count
                // entries or this line throws.
                if (RowItem.selectauto[i] == 1)//已修改
                {
                    GPageItem gpg = (GPageItem)_pageItems[i];
                    int curpagereallen=0;
                    // Each text item on the page overwrites curpagereallen and
                    // _pgSetup.PageSize.Length, so only the last text item decides the result;
                    // with no text item the width stays 0 and _pgSetup is left as it was.
                    foreach (GBase ga in gpg.GraphicsItems)
                    {
                        if(ga.ObjectID==ObjectIDs.goTextObj)
                        {
                            GText gtext=(GText)ga;
                            curpagereallen = gtext.Width;
                            // Text wider than autoreallen stretches the length by a quarter of the
                            // excess plus 0.5. Example: autolen 40, autoreallen 160, width 200
                            // gives 40 + 40/4 + 0.5 = 50.5; a width of 150 simply gives 40.
                            if (curpagereallen > autoreallen)
                            {
                                _pgSetup.PageSize.Length = autolen + (curpagereallen - autoreallen) / 4f + 0.5f; 
                            }
                            else
                            {
                                _pgSetup.PageSize.Length = autolen;
                            }
                        }
                    }

                    // AutoAddPaste receives the page index and the measured width, and it reads
                    // _pgSetup as just set above.
                    int[] arry = new int[2];
                    arry[0] = i;
                    arry[1] = curpagereallen;
                    AutoAddPaste(arry);
                }
            }
        }
        protected override void WndProc(ref Message m)
        {
            // Any message whose ID equals DEFAULT_PAGE_LENGTH is dropped here and never reaches
            // the base window procedure.
            if (m.Msg == DEFAULT_PAGE_LENGTH) return;
            // 将系统消息传递给父类  
            base.WndProc(ref m);		
        }
        #region 添加替换修改值
        public void nudLengthdisplay(int len)//修改autolen值，如果当前页面没有选中autoselext需要及时更改NumericUpDown控件显示的值
        {
            // nudLength_Bel reads false only while these assignments run, so code that checks it
            // can tell that the value came from here. Values other than 1000 and 2000 leave the
            // control unchanged.
            nudLength_Bel = false;
            if (len == 1000)
                nudLength.Value = 100;
            else if (len == 2000)
                nudLength.Value = autolen;
            nudLength_Bel = true;
        }
        /// <summary>
        /// 当当前页为为选中的页面时，右键插入页面时，同样修改NumericUpDown控件显示的值
        /// </summary>
        /// <param name="len"></param>
        public void fun_currentlen(int len)
        {
            // Same guard as in nudLengthdisplay: nudLength_Bel is false only while len is written
            // into nudLength.
            nudLength_Bel = false;
            nudLength.Value = len;
            nudLength_Bel = true;
        }

        /// <summary>
        /// Reached through RowItem.adddelegate. The two sentinel values adjust the current page and
        /// return 0. Any other value is passed to AutoAddPaste for the current page, and the method
        /// returns 1 only when that call succeeds. Every exception is swallowed and returns 0.
        /// </summary>
        public int Changedisplay(int lenght)
        {
            try
            {
                if (lenght == 1000||lenght==2000)//1000时表示预览上一页时当前页修改了Length，将修改后的值覆盖上一页的index，2000表示在上一页情况下，需要及时修改显示控件的值
                {
                    // Control.Invoke runs nudLengthdisplay on the form's own thread and waits for
                    // it, so the control shows the new value before the page setup changes below.
                    this.Invoke(showdelegate, new object[] { lenght });
                    //当前页的length是进入预览时的cs，点击上一页，需要将修改值覆盖到上一页的显示
                    if (lenght == 1000)
                     {
                        _pgSetup.PageSize.Length = 100;
                     }
                     else if(lenght==2000)
                     {
                        _pgSetup.PageSize.Length = autolen;
                     }
                    GPageItem gpagitem = (GPageItem)_pageItems[_nCurrentPage];//保证每次页面操作后，页面的revertlen和_pagesetup的一至性
                    // A clone is stored so that later edits to _pgSetup do not change this page's
                    // stored setup.
                    gpagitem.PageSetup = _pgSetup.Clone();   
                    pnlView.Invalidate();
                     SetFocus2View();
                     if (_curGText != null)	// 若有元件存在，则重新 Focus
                     {
                         _curGText.ReFocus();
                     }
                     // SetCurrentPage is called last, after the page item already holds the new
                     // setup.
                     SetCurrentPage(_nCurrentPage);
                    return 0;
                }
                // For an ordinary length, the value is paired with the current page index in the
                // layout that AutoAddPaste expects.
                int[] arry = new int[2];
                arry[0] = _nCurrentPage;
                arry[1] = lenght;
                if (AutoAddPaste(arry)) return 1;
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        #endregion
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)//处理选择当前段
        {
            if (!_bInitializing)//初始化页面_bInitializing默认false
            {
                if (checkBox1.Checked == true)
                {
                    // Checked path: the current page takes autolen. If Cut_Page_Str rejects the
                    // range, the method returns before the focus restore at the end, and nudLength
                    // is left disabled.
                    _pgSetup.PageSize.Length = autolen;//选择当前页的时候统一到autolen

                    nudLength.Enabled = false;
                    // The range (_nCurrentPage, _nCurrentPage + 1) limits the check to the current
                    // page alone.
                    if (Cut_Page_Str(_nCurrentPage, _nCurrentPage + 1))//从当前页到当前页进行一次判断当前页最长的文本是否超过autolen
                    {
                       // The flag is written at RowItem.currentpage while the page item is taken
                       // at _nCurrentPage, so the two indices must agree.
                       RowItem.selectauto[RowItem.currentpage] = 1;//当前页要按照auto显示
                        GPageItem gpg = (GPageItem)_pageItems[_nCurrentPage];
                        gpg.PageSetup = _pgSetup.Clone();
                        foreach (GBase gbobj in gpg.GraphicsItems)
                        {
                            if (gbobj.ObjectID == ObjectIDs.goTextObj)
                            {
                                GText gtext = (GText)gbobj;
                                gtext.PageMargin = gpg.PageMargin;
                                gtext.PageOffset = gpg.PageRect.Location;//确定文本的偏移位置
                                gtext.PageValidSize = gpg.PageValidSize;
                                // Centering offset example: Offset.X 10, AppendWidth 0,
                                // PageSize.Width 200, text width 80, Position.X 40 gives 10 + 60 -
                                // 40 = 30, so EndDrag moves the text 30 to the right. The int cast
                                // truncates fractions toward zero. Left-aligned text gets a zero
                                // move, which only re-applies the new page offset.
                                if (gtext.textalign == TextAlign.goAlignCenter)
                                    gbobj.EndDrag((int)(gpg.Offset.X + gpg.AppendWidth + (gpg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                                else if (gtext.textalign == TextAlign.goAlignLeft)
                                    gbobj.EndDrag(0, 0);
                            }
                        }
                        pnlView.Invalidate();
                    }
                    else
                        return;
                }
                else
                {
                    // Unchecked path: the length is worked out from content. rt1 is the extent of
                    // non-text objects, and rt2 is the text extent.
                    nudLength.Enabled = true;
                    RowItem.selectauto[RowItem.currentpage] = 0;//当前页复选框没有选中设置为selectAuto
                    float marginleft = _pgSetup.PageMargin.fLeft;
                    float svelen = _pgSetup.PageSize.Length;
                    RectangleF rt1 = GetExcludeTextRect(_nCurrentPage);//获取当前页的rect
                    RectangleF rt2 = GetTextRect(_nCurrentPage);//获取当前页字符长度的rect
                    GPageItem gpg = (GPageItem)_pageItems[_nCurrentPage];
                    Region rn = gpg.GetPageRgn();                          
                     // The right edge of whichever content reaches further sets the length, plus 2
                     // pixels of slack, divided by 4, plus both left margins, capped at 100.
                     // Example: rt1.Right 300, PageValidRect.Left 100, margin 5 gives 202/4 + 10 =
                     // 60.5.
                     if (rt1.Right >= rt2.Right)
                     {
                         _pgSetup.PageSize.Length = Math.Min(100, (rt1.Right - gpg.PageValidRect.Left + 2) / 4 + marginleft * 2);
                     }
                     else
                     {
                         // Even when the text ends further right, the object extent is still used
                         // if the text width, placed from the valid-area left edge, would fit
                         // inside it.
                         if (gpg.PageValidRect.Left + rt2.Width <= rt1.Right)
                         {
                             _pgSetup.PageSize.Length = Math.Min(100, (rt1.Right - gpg.PageValidRect.Left + 2) / 4 + marginleft * 2);
                         }
                         else
                         {
			                // Otherwise only the text width counts. Example: width 238, margin 5
			                // gives 240/4 + 10 = 70.
			                _pgSetup.PageSize.Length = Math.Min(100,(rt2.Width + 2) / 4 + marginleft * 2);
                         }
                     }
                     // On a page with no text and no objects the length falls to at least
                     // DEFAULT_PAGE_LENGTH, so the page does not collapse to the margins.
                     if (rt1.Width == 0 && rt2.Width == 0)
                     {
                         _pgSetup.PageSize.Length = Math.Max(_pgSetup.PageSize.Length, DEFAULT_PAGE_LENGTH);
                     }
                     // If the length did not change, the method returns early: the page setup is
                     // not copied, and focus restore and SetCurrentPage are skipped.
                     if (_pgSetup.PageSize.Length == svelen)
                     {
                         return;
                     }
                     _bInitializing = true;
                     _bInitializing = false;
                     // The page gets its own clone, so the next edit of _pgSetup does not move
                     // this page.
                     gpg.PageSetup = _pgSetup.Clone();
                     foreach (GBase gbobj in gpg.GraphicsItems)
                     {
                         if (gbobj.ObjectID == ObjectIDs.goTextObj)
                         {
                             GText gtext = (GText)gbobj;
                             gtext.PageMargin = gpg.PageMargin;
                             gtext.PageOffset = gpg.PageRect.Location;//确定文本的偏移位置
                             gtext.PageValidSize = gpg.PageValidSize;
                             if (gtext.textalign == TextAlign.goAlignCenter)
                                 gbobj.EndDrag((int)(gpg.Offset.X + gpg.AppendWidth + (gpg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                             else if (gtext.textalign == TextAlign.goAlignLeft)
                                 gbobj.EndDrag(0, 0);
                         }
                     }
                     pnlView.Invalidate();
                }
            }
            // Runs after a checked or unchecked change, and also when _bInitializing is set; the
            // early returns above skip it.
            SetFocus2View();
            if (_curGText != null)	// 若有元件存在，则重新 Focus
            {
            _curGText.ReFocus();
            }
            SetCurrentPage(_nCurrentPage);
        }

        private void checkBox2_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_bInitializing)
            {
                if (checkBox2.Checked == true)
                {//I&auto 选择复选框存在两种情况，1.显示控件可编辑 2.不可编辑两者的操作有本质区别，不能通一处理
                    // Checked path: every page from the current one to the end takes autolen. The
                    // range-editing controls are disabled only after Cut_Page_Str accepts pages
                    // _nCurrentPage to _nMaxPageCnt.
                    _pgSetup.PageSize.Length = autolen;
                    if (Cut_Page_Str(_nCurrentPage, _nMaxPageCnt))//对下一页继续做auto文本不能过长问题判断
                    {
                        nudcbellowLength.Enabled = false;
                        nudselectLength.Enabled = false;
                        tbfirst.Enabled = false;
                        tbend.Enabled = false;
                        // Flags are set up to the end of the selectauto array, which may be longer
                        // than _pageItems.
                        for (int i = RowItem.currentpage; i < RowItem.selectauto.Length; i++)
                        {
                            RowItem.selectauto[i] = 1;
                        }
                        for (int i = RowItem.currentpage; i < _pageItems.Count; i++)
                        {
                            GPageItem gpg = (GPageItem)_pageItems[i];
                            // Each page needs its own clone; one shared instance would make every
                            // page change length together.
                            gpg.PageSetup = _pgSetup.Clone();//共享内存的new出新值，不然BackgroudMedia纸带不能应用不同的匝长
                            foreach (GBase gbobj in gpg.GraphicsItems)
                            {
                                if (gbobj.ObjectID == ObjectIDs.goTextObj)
                                {
                                    GText gtext = (GText)gbobj;
                                    gtext.PageMargin = gpg.PageMargin;
                                    gtext.PageOffset = gpg.PageRect.Location;//确定文本的偏移位置
                                    gtext.PageValidSize = gpg.PageValidSize;
                                    if (gtext.textalign == TextAlign.goAlignCenter)
                                        gbobj.EndDrag((int)(gpg.Offset.X + gpg.AppendWidth + (gpg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                                    else if (gtext.textalign == TextAlign.goAlignLeft)
                                        gbobj.EndDrag(0, 0);
                                }
                            }
                        }
                        pnlView.Invalidate();
                    }
                    else//判断下一页结束是否触发了auto不能过长的情况
                        return;
                }
                else
                {
                    nudcbellowLength.Enabled = true;
                    nudselectLength.Enabled = true;
                    tbfirst.Enabled = true;
                    tbend.Enabled = true;
                    // Unchecked path: each page from the current one is recomputed from its own
                    // content, using the same rectangle rule as checkBox1.
                    for (int i = RowItem.currentpage; i < RowItem.selectauto.Length; i++)
                    {
                        RowItem.selectauto[i] = 0;
                    }
                   // The left margin is read once from _pgSetup and used for every page in the
                   // loop, not taken from each page's own setup.
                   float marginleft = _pgSetup.PageMargin.fLeft;
                    for (int i = RowItem.currentpage; i < _pageItems.Count; i++)
                    {
                        GPageItem gpg = (GPageItem)_pageItems[i];
                        // The page's stored setup is cloned, not _pgSetup, so each page keeps its
                        // other settings and only its length is recomputed.
                        PageSetupInfo tmppgSetup = gpg.PageSetup.Clone();
                        float tmplen = tmppgSetup.PageSize.Length;
                        RectangleF rt1 = GetExcludeTextRect(i);
                        RectangleF rt2 = GetTextRect(i);
                        if (rt1.Right >= rt2.Right)
                        {
                            tmppgSetup.PageSize.Length = Math.Min(100, (rt1.Right - gpg.PageValidRect.Left + 2) / 4 + marginleft * 2);
                        }
                        else
                        {
                            if (gpg.PageValidRect.Left + rt2.Width <= rt1.Right)
                            {
                                tmppgSetup.PageSize.Length = Math.Min(100, (rt1.Right - gpg.PageValidRect.Left + 2) / 4 + marginleft * 2);
                            }
                            else
                            {
                                tmppgSetup.PageSize.Length = Math.Min(100, (rt2.Width + 2) / 4 + marginleft * 2);
                            }
                        }
                        if (rt1.Width == 0 && rt2.Width == 0)
                        {
                            tmppgSetup.PageSize.Length = Math.Max(tmppgSetup.PageSize.Length, DEFAULT_PAGE_LENGTH);
                        }
                        // Pages whose length is unchanged still get a fresh clone but skip
                        // realignment.
                        if (tmppgSetup.PageSize.Length == tmplen)
                        {
                            gpg.PageSetup = tmppgSetup.Clone();
                            continue;
                        }
                        if (i == _nCurrentPage)
                        {
                            _bInitializing = true;
                            _bInitializing = false;
                        }
                        gpg.PageSetup = tmppgSetup.Clone();//共享内存的new出新值，不然BackgroudMedia纸带不能应用不同的匝长
                        foreach (GBase gbobj in gpg.GraphicsItems)
                        {
                            if (gbobj.ObjectID == ObjectIDs.goTextObj)
                            {
                                GText gtext = (GText)gbobj;
                                gtext.PageMargin = gpg.PageMargin;
                                gtext.PageOffset = gpg.PageRect.Location;//确定文本的偏移位置
                                gtext.PageValidSize = gpg.PageValidSize;
                                if (gtext.textalign == TextAlign.goAlignCenter)
                                    gbobj.EndDrag((int)(gpg.Offset.X + gpg.AppendWidth + (gpg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                                else if (gtext.textalign == TextAlign.goAlignLeft)
                                    gbobj.EndDrag(0, 0);
                            }
                        }
                    }
                    pnlView.Invalidate();
                }
                SetFocus2View();
                if (_curGText != null)	// 若有元件存在，则重新 Focus
                {
                    _curGText.ReFocus();
                }
                SetCurrentPage(_nCurrentPage);
            }
        }

        /// <summary>
        /// The sender is checked because the handler may also be attached to other NumericUpDown
        /// controls. Only nudcbellowLength writes its own value into _pgSetup; other senders reuse
        /// the length already held there.
        /// </summary>
        private void nudcbellowLength_ValueChanged(object sender, System.EventArgs e)//后面的TrunkMediaAll和TrunkMediaAllWith采用此原则，会因为此方式改变_pgSetup对应值
        {
            if (!_bInitializing)
            {
                NumericUpDown nud = (NumericUpDown)sender;
                if ((object)nud == (object)nudcbellowLength)
                {
                    _pgSetup.PageSize.Length = (float)nud.Value;
                }
                float rt = (_pgSetup.PageSize.Length - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * 4;
                // With auto-truncation off, Cut_Page_Str must accept pages from the current one to
                // _nMaxPageCnt, or nothing is applied.
                if (!chkAutoTruncation.Checked)
                {
                    if (!Cut_Page_Str(_nCurrentPage, _nMaxPageCnt)) return;
                }
                RefreshCurrentBellowPageSetup();
                // Each text region is unioned both before and after EndDrag, so the area the text
                // leaves and the area it moves to are both repainted.
                Region rn = new Region(Rectangle.Empty);
                for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                {
                    GPageItem pg = (GPageItem)_pageItems[i];
                    foreach (GBase gbobj in pg.GraphicsItems)
                    {
                        if (gbobj.ObjectID == ObjectIDs.goTextObj)
                        {
                            GText gtext = (GText)gbobj;
                            rn.Union(gtext.GetRgn());
                            if (gtext.textalign == TextAlign.goAlignCenter)
                            {
                                // For double-line text, each line's centering shift is stored
                                // apart from the block's own move. The shift is the centered
                                // position of that line, rounded with +0.5, minus the line's
                                // current left edge, so lines of different widths each end up
                                // centered.
                                if (gtext.isDline)//自动调整居中(_D使用双槽)
                                {
                                    gtext.doublelineOffsetWidth[0] = (int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.paragraphitem[0].Width) / 2f +0.5f - gtext.Position.X - (gtext.paragraphitem[0].Location.X - gtext.Position.X));
                                    gtext.doublelineOffsetWidth[1] = (int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.paragraphitem[1].Width) / 2f +0.5f - gtext.Position.X - (gtext.paragraphitem[1].Location.X - gtext.Position.X));
                                }
                                gbobj.EndDrag((int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                            }
                            else if (gtext.textalign == TextAlign.goAlignLeft)
                            {
                                // Left alignment clears both per-line shifts, so the lines start
                                // at the block's left edge.
                                if (gtext.isDline)
                                {
                                    gtext.doublelineOffsetWidth[0] = 0;
                                    gtext.doublelineOffsetWidth[1] = 0;
                                }
                                gbobj.EndDrag(0, 0);
                            }
                            rn.Union(gtext.GetRgn());
                        }
                    }
                }
                // Only the changed area is repainted, after conversion to client coordinates,
                // instead of the whole panel.
                pnlView.Invalidate(RegionToClient(rn));
                SetFocus2View();
                if (_curGText != null) _curGText.ReFocus();
            }
        }
        #region  正则表达式
        /// <summary>
        /// Returns true only for a non-empty string made only of numeric characters that also fits
        /// in an int. Example: "123" is true; "-5" is false because '-' is not numeric;
        /// "99999999999" is false because Convert.ToInt32 overflows and the catch returns false.
        /// </summary>
        public bool IsFloat(string str)//判断是否是整数
        {
            if (str == "" || str == null)
                return false;
            else
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (!char.IsNumber(str, i)) return false;
                }
                try
                {
                    int i_tmp = Convert.ToInt32(str);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsLetter(string str)//判断是否是字母
        {
            if (str == "" || str == null)
                return false;
            else
            {
                // Any character in the CJK unified ideograph range U+4E00–U+9FA5 rejects the whole
                // string before the letter test, even though char.IsLetter would accept it.
                string strRegex = @"[\u4e00-\u9fa5]";//去除汉字
                Regex regex = new Regex(strRegex);
                if (regex.IsMatch(str))
                {
                    return false;
                }
                else
                {
                    // Every remaining character must be a letter. Example: "abc" is true, "ab1" is
                    // false, and "" or null is false.
                    for (int i = 0; i < str.Length; i++)
                    {
                        if (!char.IsLetter(str, i)) return false;
                    }
                    return true;
                }
            }
        }
        public static bool IsNumAndEnCh(string input)//字母或者数字
        {
            if (input == "" || input == null)
                return false;
            else
            {
                // The pattern is anchored at both ends and uses ASCII classes only, so "Ab12"
                // matches while "Ab 12" and accented letters do not.
                string  strRegex = "^[A-Za-z0-9]+$";//仅由字母或数字组成的字符串
                Regex regex = new Regex(strRegex);
                return regex.IsMatch(input);
            }
           
        }
        #endregion
        private void nudselectLength_ValueChanged(object sender, System.EventArgs e)
        {
            int nParsed;
            // The checks run in order, and the first one that fails shows its message. For a
            // language other than LAN_CHS or LAN_EN, a failing check shows nothing and simply ends
            // the handler.
            if (tbfirst.Text.Trim() == "" || tbend.Text.Trim() == "")
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "请完整填写要设置的开始段和结束段", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Please input Start and End first", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (IsFloat(tbfirst.Text.Trim()) == false || IsFloat(tbend.Text.Trim()) == false || !int.TryParse(tbfirst.Text.Trim(), out nParsed) || !int.TryParse(tbend.Text.Trim(), out nParsed))
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "开始段和结束段必须为整型数值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Please input integer", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (Convert.ToInt32(tbfirst.Text.Trim()) <= 0 || Convert.ToInt32(tbfirst.Text.Trim()) > _nMaxPageCnt)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "开始段超出了现有段数的范围", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Input value out of range", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (Convert.ToInt32(tbend.Text.Trim()) <= 0 || Convert.ToInt32(tbend.Text.Trim()) > _nMaxPageCnt)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "结束段超出了现有段数的范围", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "Input value out of range", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (Convert.ToInt32(tbfirst.Text.Trim()) > Convert.ToInt32(tbend.Text.Trim()))
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "开始段不能超过结束段", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show(this, "End value must be greater than Start value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (!_bInitializing)
            {
                NumericUpDown nud = (NumericUpDown)sender;
                if ((object)nud == (object)nudselectLength)
                {
                    _pgSetup.PageSize.Length = (float)nud.Value;
                }
                float rt = (_pgSetup.PageSize.Length - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * 4;
                // Example: start 2, end 4 selects page indices 1, 2 and 3, because the loop runs
                // from start - 1 up to end, excluding end.
                int start = Convert.ToInt32(tbfirst.Text.Trim());
                int end = Convert.ToInt32(tbend.Text.Trim());
                if (!chkAutoTruncation.Checked)
                {
                    // With auto-truncation off, Cut_Page_Str must accept the same 0-based range,
                    // or the change is not applied.
                    if (!Cut_Page_Str(start - 1, end)) return;//start到end之间会有cut truncation
                }
                // RefreshSelectPageSetup applies the new length to the chosen range before the
                // text positions are recomputed from each page's size.
                RefreshSelectPageSetup(start, end);
                Region rn = new Region(Rectangle.Empty);
                for (int i = start - 1; i < end; i++)
                {
                    GPageItem pg = (GPageItem)_pageItems[i];
                    foreach (GBase gbobj in pg.GraphicsItems)
                    {
                        if (gbobj.ObjectID == ObjectIDs.goTextObj)
                        {
                            GText gtext = (GText)gbobj;
                            rn.Union(gtext.GetRgn());
                            if (gtext.textalign == TextAlign.goAlignCenter)
                            {
                                if (gtext.isDline)//自动调整居中(_D使用双槽)
                                {
                                    gtext.doublelineOffsetWidth[0] = (int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.paragraphitem[0].Width) / 2f +0.5f - gtext.Position.X - (gtext.paragraphitem[0].Location.X - gtext.Position.X));
                                    gtext.doublelineOffsetWidth[1] = (int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.paragraphitem[1].Width) / 2f +0.5f - gtext.Position.X - (gtext.paragraphitem[1].Location.X - gtext.Position.X));
                                }
                                gbobj.EndDrag((int)(pg.Offset.X + pg.AppendWidth + (pg.PageSize.Width - gtext.Width) / 2f - gtext.Position.X), 0);
                            }
                            else if (gtext.textalign == TextAlign.goAlignLeft)
                            {
                                if (gtext.isDline)
                                {
                                    gtext.doublelineOffsetWidth[0] = 0;
                                    gtext.doublelineOffsetWidth[1] = 0;
                                }
                                gbobj.EndDrag(0, 0);
                            }
                            rn.Union(gtext.GetRgn());
                        }
                    }
                }
                pnlView.Invalidate(RegionToClient(rn));
                SetFocus2View();
                if (_curGText != null) _curGText.ReFocus();
            }
        }

        private void repeatValue_ValueChanged(object sender, System.EventArgs e)
        {
            // repeatValue_Bel must be true for the value to be recorded.
            if (repeatValue_Bel)
            {
                // Index 0 applies the count to every segment, 1 to the current segment only, and 2
                // to the current segment and all after it. GText.repeat_record must have at least
                // _nMaxPageCnt entries.
                if (cb_repeat.SelectedIndex == 0)
                {
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GText.repeat_record[i] = (int)repeatValue.Value;
                    }
                }
                else if (cb_repeat.SelectedIndex == 1)
                {
                    GText.repeat_record[_nCurrentPage] = (int)repeatValue.Value;
                }
                else if (cb_repeat.SelectedIndex == 2)
                {
                    for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
                        GText.repeat_record[i] = (int)repeatValue.Value;
                }
                // Focus is given back to the view only when a text item is active.
                if (_curGText != null)
                {
                    SetFocus2View();
                    _curGText.ReFocus();
                }
            }
        }
        /// <summary>
        /// 长度不匹配时等提示框的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbTextFontSizeCmb_Click(object sender, EventArgs e)
        {
            // Only raises CheckFontSize_Bel; other code decides what to do when it is set.
            CheckFontSize_Bel = true;
        }

        private void tsbTextFontNameCmb_Click(object sender, EventArgs e)
        {
            CheckFontName_Bel = true;
        }

        private void rb_autoselect_CheckedChanged(object sender, EventArgs e)
        {
            // Auto mode turns on AutoLength and locks the manual length and range inputs.
            if (rb_autoselect.Checked == true)
            {
                _pgSetup.AutoLength = true;
                cb_autoselect.Enabled = true;
                cb_select.Enabled = false;
                nudLength.Enabled = false;
                label1.Enabled = false;
                label4.Enabled = false;
                label5.Enabled = false;
                tbfirst.Enabled = false;
                tbend.Enabled = false;
                // Assigning the index that is already selected raises no SelectedIndexChanged
                // event, so in that case the handler is called directly to apply the setting
                // anyway.
                if (cb_autoselect.SelectedIndex == 1)
                {
                    cb_autoselect_SelectedIndexChanged(null, null);
                }
                else
                {
                    cb_autoselect.SelectedIndex = 1;
                }
            }
        }

        private void rb_select_CheckedChanged(object sender, EventArgs e)
        {
            if (rb_select.Checked == true)
            {
                _pgSetup.AutoLength = false;
                cb_autoselect.Enabled = false;
                cb_select.Enabled = true;
                nudLength.Enabled = true;
                label1.Enabled = true;
                // The start and end boxes are enabled only for the third cb_select choice (index
                // 2), the range option.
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
                // Calling the shared NumericUpDown handler with nudLength applies the manual
                // length at once, without waiting for the user to change the value.
                this.NumericUpDown_ValueChanged(this.nudLength, null);
            }
        }
    }
        
}
