/*
 * Links a data table to the form's text items and drives printing and exit. A file picked in
 * openDataBase goes through GetOleVersion and DbConnection into _dtTmpTable and then into dgvData,
 * optionally as a filtered DataView copy. Moving the grid's current row pushes that row's cells
 * into every connected GDbText through ChangeGDbText. Printing reads the same grid source, adjusts
 * the static GText serial tables, then runs frmPrintSetup_TP and frmPrintCtrl in that order. The
 * _bInitializing flag lets code-driven table switches skip the confirmation prompt in Disconnect,
 * and _nDbOrgIndex holds the list index to fall back to when the user refuses a switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using MyGraphics;


using PageSetup;

using PrintSetup;

namespace SP_Editor
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class frmMain : Form
    {
        #region 界面参数

        /// <summary>
        /// 预览界面设置
        /// </summary>
        private void Preview_pgSetupCallBack(PageSetupInfo pgSetup, ref List<GraphicsPath> pgPaths, ref bool bPrintDirection, ref PointF pfPaintMargin)
        {
            // The region for the old setup is taken before _pgSetup is replaced, so the later
            // union covers both the old and the new page area and leftovers of a larger old page
            // are repainted.
            Region rgn = GetPageSetupRgn(_pgSetup);

            // A clone is stored, so later edits the preview makes to its own pgSetup object do not
            // change the editor's setup.
            _pgSetup = pgSetup.Clone();

            rgn.Union(GetPageSetupRgn(_pgSetup));

            pnlView.Invalidate(RegionToClient(rgn));

            _ptOffset = Point.Round(_pgSetup.GetOffsetInPoint());

            ResetViewScrollRang();

            // The caller's out values are filled here: the editor's page path list and a paint
            // margin that adds the fixed margin to the setup's offset, e.g. margin (20,20) plus
            // offset (5,0) gives (25,20).
            pgPaths = _lsPagePaths;
            pfPaintMargin = new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y);

            SetPageSetup(_pgSetup);

            ResetSourceRect(GetSourceRect(_pgSetup));

            // AutoScrollPosition reports negative coordinates when the panel is scrolled, so
            // Math.Abs turns them into the ruler's start point; scrolled 120 down gives Y = 120.
            Point ptStar = _ruler.StartPoint;
            ptStar.X = Math.Abs(pnlView.AutoScrollPosition.X);
            ptStar.Y = Math.Abs(pnlView.AutoScrollPosition.Y);
            _ruler.StartPoint = ptStar;            
        }


        /// <summary>
        /// 是否存在空页
        /// </summary>
        /// <returns>是否存在空页</returns>
        private bool CheckEmptyPage()
        {

            // One rectangle is built per sub-page, with its free dimension stretched so it can be
            // tested for overlap against the items of any page.
            List<RectangleF> arrPerPage = new List<RectangleF>();

            bool bEmptyPage = false;

            int no_intersect_cnt = 0;

            for (int i = 0; i < _pgSetup.SubPageCount; i++)
            {
                RectangleF rtTmp = new RectangleF(_pgSetup.GetSubPageLocation(i), _pgSetup.GetSubPageValidSize());
                // The length is (800 minus the two margins) times 4, along the axis chosen by
                // PageDirection; margins 10 and 15 give (800 - 25) * 4 = 3100.
                if (_pgSetup.PageDirection)
                {
                    rtTmp.Width = (800 - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * 4;
                }
                else
                {
                    rtTmp.Height = (800 - _pgSetup.PageMargin.fTop - _pgSetup.PageMargin.fBottom) * 4;
                }
                rtTmp.Offset(_ptMargin);
                arrPerPage.Add(rtTmp);
            }

            // The result is true when any page has no graphics items at all, or when one of its
            // sub-page rectangles touches none of its items. It stays false only when every page
            // has items and each sub-page rectangle overlaps at least one of them.
            foreach (GPageItem item in _pageItems)
            {
                if (item.GraphicsItems.Count != 0)
                {
                    foreach (RectangleF rtTmp in arrPerPage)
                    {
                        // The counter restarts for each sub-page, so the test below is true only
                        // when all items of this page miss that one rectangle.
                        no_intersect_cnt = 0;

                        foreach (GBase item_page in item.GraphicsItems) // 统计行边框相对页边距的偏移
                        {

                            if (!rtTmp.IntersectsWith(item_page.GetBound())) // 判断两区域是否存在交集
                            {
                                no_intersect_cnt++;
                            }
                        }

                        if (no_intersect_cnt == item.GraphicsItems.Count)  // 若此页全部为空则视为空页，打印时不打印。
                        { 
                            bEmptyPage = true;
                            break;
                        }
                    }
                }
                else
                {
                    bEmptyPage = true;
                    break;
                }
            }

            return bEmptyPage;
        }

        #endregion



        #region 菜单操作

        /// <summary>
        /// 打印
        /// </summary>
        private void mniFilePrint_Click(object sender, EventArgs e)
        {
            // When the n-up option is active its value is checked first, and a false result from
            // fun_nupvaluechange stops printing before any dialog opens.
            if (nupcountvalue_Bel)
            {
                if (!fun_nupvaluechange()) return;
            }
            

            Application.DoEvents();

            EnumerateDevs();

            bool bHasSN = false;
            GBase item;

            // With the filter on, the grid is bound to a DataView, and ToTable makes a separate
            // table holding only the filtered rows, so printing uses what the user sees.
            DataTable dtSource = null;
            if (!tsbDbFilter.Checked)
            {
                dtSource = (DataTable)dgvData.DataSource;
            }
            else
            {
                dtSource = ((DataView)dgvData.DataSource).ToTable();
            }

            // A document for which CheckPage(0) is false gets a message in the current language
            // and nothing else; the print button has not been disabled yet, so nothing needs
            // restoring.
            if (!CheckPage(0))
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show("无打印内容！", "信息", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    MessageBox.Show("No Content!", "Information", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }

            #region 当前数据内容是否包含数据库里的时间数据 思路：如果含数据库的时间显示则下一步跳转到设备检测，否则直接到数控的印出窗口

            GPageItem pageitem;

            // Each page is scanned for its first selected serial item or for a connected data
            // item; either one marks the page as carrying data-driven text.
            for (int i = 0; i < _pageItems.Count;i++)
            { 
                bool m_has_time = false;

                bool m_has_sm = false;

                pageitem = (GPageItem)_pageItems[i];

                for (int j = 0; j < pageitem.GraphicsItems.Count; j++)
                {
                    item = (GBase)pageitem.GraphicsItems[j];
                                        
                     if(item.ObjectID == ObjectIDs.SN)
                     {
                         m_has_sm = true;

                        if (((GText)item).IsSelectSN)
                        {
                            bool bFoundSN = false;

                            for(int k=0;k< ((GText)item).paragraphitem.Count;k++)
                            {
                                // Only the first row of each paragraph is searched for the
                                // character code 0x2116.
                                if (((GText)item).paragraphitem.Count > 0 && ((GText)item).paragraphitem[k].rowItems.Count > 0 && ((GText)item).paragraphitem[k].rowItems[0].charItems.Count > 0)                          
                                {
                                    for (int col = 0; col < ((GText)item).paragraphitem[k].rowItems[0].charItems.Count; col++)
                                    {
                                        if (((GText)item).paragraphitem[k].rowItems[0].charItems[col].Data == 0x2116)
                                        {
                                            bFoundSN = true;
                                            break;
                                        }
                                    }
                                }
                            }

                                                       
                            // Clearing IsSelectSN, the text list and the SNSectionCounts entry
                            // keyed by SNIndex leaves this item out of the serial count used later
                            // as _ptSetup.Count.
                            if (!bFoundSN)  // 若选中数据库连接但数据没有'№'字符，则默认为没有序列号（掺杂时间的数据库连接）
                            {
                                ((GText)item).IsSelectSN = false;
                                ((GText)item).SNTextList = new List<string>();
                                if (GText.SNSectionCounts.ContainsKey(((GText)item).SNIndex))
                                {
                                    GText.SNSectionCounts.Remove(((GText)item).SNIndex);
                                }
                            }
                            else
                            {
                                bHasSN = true;
                                m_has_time = true;
                            }

                            // The scan of this page stops after the first selected serial item,
                            // whether or not the marker was found.
                            break;
                        }

                    }

                    else if(item.ObjectID == ObjectIDs.DbText)
                    {
                        m_has_sm = true;

                        if (((GDbText)item).IsConnected)
                        {
                            // A connected data item counts only when the data source has at least
                            // one row.
                            if (dtSource.Rows.Count > 0)
                            {
                                 bHasSN = true;

                                 m_has_time = true;

                                 break;
                            }
                        }
                    }                                           
                }


                // Pages without serial or data text get a zero in GText.nupcountvalue at their
                // Index, so the n-up repeat check below skips them.
                if (!m_has_time)
                {
                    GText.nupcountvalue[pageitem.Index] = 0;
                }
            }

            // Sequence repeat is turned on when some index has both a repeat_record above 1 and an
            // nupcountvalue above 1. If no index qualifies, the flag keeps its previous value.
            for (int numing = 0; numing < MyGraphics.GText.repeat_record.Length;numing++ )
            {
                if (MyGraphics.GText.repeat_record[numing] > 1 && GText.nupcountvalue[numing] > 1)
                {
                    _ptSetup._nEnableSequenceRepeat = true;
                    break;
                }
            }




            #endregion 思路：如果含数据库的时间显示则下一步跳转到设备检测，否则直接到数控的印出窗口





            // The toolbar print button stays disabled while the dialogs are open and is turned on
            // again on every path out of the dialog result handling.
            tsbComPrint.Enabled = false;

            frmPrintSetup_TP frm = new frmPrintSetup_TP();

            frm.Language = Language;
            // HasSN tells the setup dialog that serial or data-driven text was found, and PrintAll
            // is reset to true before every print.
            _ptSetup.HasSN = bHasSN;
            _ptSetup.PrintAll = true;
            frm.DevList = _devList; // 并且呼叫窗口出现
            frm.PageSetup = _pgSetup;
            frm.PrintSetup = _ptSetup;
            frm.CurrentPage = _nCurrentPage;
            frm.PageCount = _pageItems.Count;

            DialogResult ret = frm.ShowDialog(this);


            if (ret == DialogResult.OK)
            {
                PageSetupInfo pgSetup = _pgSetup;

                // This is a reference comparison: it holds when the dialog returned a different
                // PageSetupInfo object. The old and new page regions are then repainted and the
                // scroll range and source rectangle are rebuilt.
                if (pgSetup != frm.PageSetup)
                {

                    _pgSetup = frm.PageSetup;

                    Region rgn = GetPageSetupRgn(pgSetup);

                    rgn.Union(GetPageSetupRgn(_pgSetup));

                    pnlView.Invalidate(RegionToClient(rgn));

                    _ptOffset = Point.Round(_pgSetup.GetOffsetInPoint());

                    ResetViewScrollRang();

                    ResetSourceRect(GetSourceRect(_pgSetup));
                }

                _ptSetup = frm.PrintSetup;

               // Pages that have no content are removed from the chosen page list, and an empty
               // list ends printing without opening the print control dialog.
               DeleteNullPage();

                if (_ptSetup.PageIndexs.Count == 0)
                {
                    tsbComPrint.Enabled = true;
                    return;
                }

                int countres = 0;

                int nCurPrintIndex = 0, pageSNIndex = 0, showSNIndex = -1;

                // nCurPrintIndex is the page's position in _pageItems and not its Index, so with
                // PageIndexs[0] = 2 only the third page is searched for a selected serial item.
                foreach (GPageItem pageItems in _pageItems)
                {
                    if ((int)_ptSetup.PageIndexs[0] == nCurPrintIndex)  // 资料库取得流水号数量的设置
                    {
                        for (int j = 0; j < pageItems.GraphicsItems.Count; j++)
                        {
                            item = (GBase)pageItems.GraphicsItems[j];
                            if (item.ObjectID == ObjectIDs.SN)
                            {
                                if (((GText)item).IsSelectSN)
                                {
                                    GText TempText = (GText)item;
                                    showSNIndex = TempText.SNIndex;
                                    break;
                                }
                            }
                        }
                    }
                    if (showSNIndex > -1)
                    {
                        break;
                    }
                    ++nCurPrintIndex;
                }

                // pageSNIndex counts pages holding at least one selected serial item, not the
                // items themselves, and is passed on as SnTotal.
                foreach (GPageItem pageItems in _pageItems)
                {
                    for (int j = 0; j < pageItems.GraphicsItems.Count; j++)
                    {
                        item = (GBase)pageItems.GraphicsItems[j];
                        if (item.ObjectID == ObjectIDs.SN)
                        {
                            if (((GText)item).IsSelectSN)
                            {
                                ++pageSNIndex;
                                break;
                            }
                        }
                    }
                }
                            

                // With no selected serial item on the first printed page the count is read from
                // key 0. A missing key leaves the count at 0.
                if (showSNIndex < 0)  // 资料库无时间项目
                {
                    showSNIndex = 0;
                }

                        if (GText.SNSectionCounts.ContainsKey(showSNIndex))
                        {
                            countres = GText.SNSectionCounts[showSNIndex] ;
                        }

                        _ptSetup.Count = countres;

                        frmPrintCtrl frm1 = new frmPrintCtrl();
                        frm1.DigitType = this.cb_numtype.SelectedIndex;
                        frm1.Language = Language;
                        frm1.DevList = _devList;
                        // The print control dialog gets a clone of the print setup but shares
                        // _pageItems and the data table itself.
                        frm1.PrintSetup = _ptSetup.Clone();
                        frm1.PageMargin = _ptMargin;
                        frm1.PageItems = _pageItems;
                        frm1.DbTable = dtSource;
                        frm1.SnTotal = pageSNIndex;
                        frm1.ShowDialog(this);
            }

            // RowItem.delegate_type is reset to 0 after printing, whatever the setup dialog
            // returned.
            RowItem.delegate_type = 0;

            tsbComPrint.Enabled = true;    
        }


        /// <summary>
        /// 删除空白页
        /// </summary>
        private void DeleteNullPage()
        {
            // The flag is true when the page has content, meaning a non-text item or text whose
            // paragraphs give a non-empty string, and only pages in PageIndexs are checked.
            bool bEmptyPage = false;
            string strText = "";
            foreach (GPageItem pageitem in _pageItems)
            {
                if (_ptSetup.PageIndexs.Contains(pageitem.Index))
                {
                    foreach (GBase item in pageitem.GraphicsItems)
                    {
                        if (item.ObjectID == ObjectIDs.Text)
                        {
                            GText gt = (GText)item;
                            foreach (ParagraphItem pItem in gt.paragraphitem)
                            {
                                strText += pItem.ToString();
                            }
                            // strText keeps growing over all text items of the page, so one
                            // non-empty text item is enough to keep the page.
                            if (strText != "") bEmptyPage = true;
                        }
                        else
                        {
                            bEmptyPage = true;
                        }
                    }
                    if (!bEmptyPage)
                    {
                        // Only the page list is changed here; the page items themselves stay in
                        // the document.
                        _ptSetup.PageIndexs.Remove(pageitem.Index);
                    }
                    // Both the flag and the collected text are reset, so each page is judged on
                    // its own items.
                    bEmptyPage = false;
                    strText = "";
                }
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        private void mniFileExit_Click(object sender, EventArgs e)
        {
            // The save prompt appears only when the document is not blank (items on the canvas or
            // a page count other than one) and CheckPage(0) succeeds.
            if (_gItems.Count != 0 || _pageItems.Count != 1)
            {
                if (CheckPage(0))
                {
                    DialogResult iRes = DialogResult.Yes;
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        iRes = MessageBox.Show(this, "是否保存对当前文件的更改？",
                            "提示", System.Windows.Forms.MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        iRes = MessageBox.Show(this, "Save the changes?",
                            "Exclamation", System.Windows.Forms.MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    }

                    // Yes saves and stays open if SaveFile fails, Cancel stays open, and No closes
                    // without saving. For any other Language no box is shown and iRes stays Yes,
                    // so a save is attempted.
                    if (iRes == DialogResult.Yes)
                    {
                        if (!SaveFile())
                        {
                            return;
                        }
                    }
                    else if (iRes == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region 数据库操作
        /// <summary>
        /// 检验数据库版本
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <returns></returns>
        private int GetOleVersion(string filename)
        {
            // The extension is read from the last dot, so the name must contain one; ".ACCDB"
            // matches after ToLower.
            string sEx = filename.Substring(filename.LastIndexOf(".")).ToLower();
            if (sEx == ".mdb" || sEx == ".accdb")
            {
                Microsoft.Win32.RegistryKey rk = null;
                // The result is -1 when a required provider key is missing, after a warning. On OS
                // major version 6 or later it is 12 once both the ACE key and the class key are
                // found, and on older systems it is 4 when the Jet key exists. Files with other
                // extensions get 0.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0");
                    if (rk == null)
                    {
                        MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2010 或更高版本！", "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return -1;
                    }
                    else
                    {
                        rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID\\{3BE786A0-0366-4F5C-9434-25CF162E475E}");
                        if (rk == null)
                        {
                            // IntPtr.Size is 8 in a 64-bit process, which decides which of the two
                            // warnings is shown.
                            if (IntPtr.Size == 8)
                            {
                                MessageBox.Show(this, "数据库驱动版本不符，请安装64位版程序！", "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            else
                            {
                                MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2010 或更高版本！", "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                            return -1;
                        }
                    }


                    return 12;
                }
                else
                {
                    rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.Jet.OLEDB.4.0");
                    if (rk != null)
                        return 4;
                    else
                    {
                        rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0");
                        if (rk == null)
                        {
                            MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2003 或更高版本！", "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return -1;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 打开数据库文件
        /// </summary>
        private void mniFileDbConnect_Click(object sender, EventArgs e)
        {
            // For .csv and .txt files the table list is hidden and the data is loaded here. For
            // other files, setting SelectedIndex to 0 under _bInitializing makes
            // lsbDbTable_SelectedIndexChanged load the first table without asking.
            if (openDataBase.ShowDialog(this) == DialogResult.OK)
            {
                int ole = GetOleVersion(openDataBase.FileName);
                if (ole == -1)
                    return;

                string[] sarr = DbConnection.GetTableNames(openDataBase.FileName, ole);
                
                if (sarr.Length == 0)
                {
                    MessageBox.Show(this, "加载数据库失败!", "错误", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else 
                { 
                    // _bInitializing stays true while the list is filled and the first index is
                    // chosen, so the selection handler loads data without the disconnect prompt.
                    _bInitializing = true;

                    ttbDbName.Text = openDataBase.FileName;
                    lsbDbTable.Items.Clear();

                    lsbDbTable.Items.AddRange(sarr);

                    mniFileDbConnect.Enabled = false;
                    mniFileDbDisconnect.Enabled = true;
                    mniFileDbOpen.Enabled = true;

                    splView.Panel2Collapsed = false;

                    string fileEx = openDataBase.FileName.Substring(openDataBase.FileName.LastIndexOf(".")).ToLower();
                    if (fileEx == ".csv" || fileEx == ".txt")
                    {
                        splDataBase.Panel1Collapsed = true;

                        // Plain text files ask for a separator in frmSwitchSeparator; cancelling
                        // puts the menu items and the data panel back into the disconnected state.
                        if (fileEx == ".txt")
                        {
                            frmSwitchSeparator frmSS = new frmSwitchSeparator();
                            frmSS.FileName = openDataBase.FileName;
                            if (frmSS.ShowDialog(this) == DialogResult.OK)
                            {
                                _dtTmpTable = frmSS.DataTable;
                            }
                            else
                            {
                                mniFileDbConnect.Enabled = true;
                                mniFileDbDisconnect.Enabled = false;
                                mniFileDbOpen.Enabled = false;

                                splView.Panel2Collapsed = true;
                            }
                        }
                        else
                        {
                            // A CSV file is read with a comma separator, using the first name
                            // GetTableNames returned.
                            _dtTmpTable = DbConnection.GetData(openDataBase.FileName, sarr[0], ole, ",");
                        }

                        dgvData.DataSource = _dtTmpTable;

                        // Sorting is turned off for every column, so the grid keeps the loaded
                        // table's row order.
                        for (int i = 0; i < dgvData.ColumnCount; i++)
                        {
                            dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                    else
                    {
                        splDataBase.Panel1Collapsed = false;

                        lsbDbTable.SelectedIndex = 0;
                        _nDbOrgIndex = 0;
                    }

                    _bInitializing = false;
                }
            }
        }

        /// <summary>
        /// 关闭数据库文件
        /// </summary>
        private void mniFileDbDisconnect_Click(object sender, EventArgs e)
        {
            // The menu is switched back to the disconnected state only if the user confirms; links
            // are cut inside Disconnect.
            if (!Disconnect()) return;

            mniFileDbConnect.Enabled = true;
            mniFileDbDisconnect.Enabled = false;
            mniFileDbOpen.Enabled = false;

            tsbDbFilter.Checked = false;

            splView.Panel2Collapsed = true;
        }


        /// <summary>
        /// Same as the connect handler, except that existing links must first be cut through
        /// Disconnect, and a refusal leaves everything as it was.
        /// </summary>
        private void mniFileDbOpen_Click(object sender, EventArgs e)
        {
            if (!Disconnect()) return;

            if (openDataBase.ShowDialog(this) == DialogResult.OK)
            {
                int ole = GetOleVersion(openDataBase.FileName);
                if (ole == -1)
                    return;

                string[] sarr = DbConnection.GetTableNames(openDataBase.FileName, ole);
                
                if (sarr.Length == 0)
                {
                    MessageBox.Show(this, "加载数据库失败!", "错误",System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                else
                {
                    _bInitializing = true;

                    ttbDbName.Text = openDataBase.FileName;
                    lsbDbTable.Items.Clear();

                    lsbDbTable.Items.AddRange(sarr);

                    mniFileDbConnect.Enabled = false;
                    mniFileDbDisconnect.Enabled = true;
                    mniFileDbOpen.Enabled = true;

                    splView.Panel2Collapsed = false;

                    string fileEx = openDataBase.FileName.Substring(openDataBase.FileName.LastIndexOf(".")).ToLower();
                    if (fileEx == ".csv" || fileEx == ".txt")
                    {
                        splDataBase.Panel1Collapsed = true;

                        if (fileEx == ".txt")
                        {
                            frmSwitchSeparator frmSS = new frmSwitchSeparator();
                            frmSS.FileName = openDataBase.FileName;
                            if (frmSS.ShowDialog(this) == DialogResult.OK)
                            {
                                _dtTmpTable = frmSS.DataTable;
                            }
                            else
                            {
                                mniFileDbConnect.Enabled = true;
                                mniFileDbDisconnect.Enabled = false;
                                mniFileDbOpen.Enabled = false;

                                splView.Panel2Collapsed = true;
                            }
                        }
                        else
                        {
                            _dtTmpTable = DbConnection.GetData(openDataBase.FileName, sarr[0], ole, ",");
                        }

                        dgvData.DataSource = _dtTmpTable;

                        for (int i = 0; i < dgvData.ColumnCount; i++)
                        {
                            dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                    else
                    {
                        splDataBase.Panel1Collapsed = false;

                        lsbDbTable.SelectedIndex = 0;
                        _nDbOrgIndex = 0;
                    }

                    _bInitializing = false;
                }
            }
        }

        /// <summary>
        /// 修改对象
        /// </summary>
        private void ChangeGDbText()
        {
            // Nothing happens when the grid has no current row, e.g. right after an empty table is
            // loaded.
            if (dgvData.CurrentRow == null || dgvData.CurrentRow.Index == -1)
                return;

            DataGridViewRow dr = dgvData.CurrentRow;
            // Two versions of the row are built: plain cell values, and "column name：value"
            // strings such as "Name：Tom"; tsbDbCaptionCmb index 0 picks the plain version.
            string[] sArr = new string[dr.Cells.Count];
            string[] sArr2 = new string[dr.Cells.Count];

            for (int j = 0; j < dr.Cells.Count; j++)
            {
                // A null cell value, like DBNull, converts to an empty string.
                sArr[j] = Convert.ToString(dr.Cells[j].Value);
            }
            for (int j = 0; j < dr.Cells.Count; j++)
            {
                sArr2[j] = dgvData.Columns[j].Name + "：" + Convert.ToString(dr.Cells[j].Value);
            }

            // Each connected item's region is added before and after SetText, so the panel
            // repaints the area of both the old and the new text.
            Region rgn = new Region();

            foreach (GBase item in _gItems)
            {
                if (item.ObjectID == ObjectIDs.DbText)
                {
                    GDbText gt = item as GDbText;
                    if (gt.IsConnected)
                    {
                        rgn.Union(gt.GetRgn());

                        if (tsbDbCaptionCmb.SelectedIndex == 0)
                        {
                            gt.SetText(dr.Index, sArr);
                        }
                        else
                        {
                            gt.SetText(dr.Index, sArr2);
                        }

                        rgn.Union(gt.GetRgn());
                    }
                }
            }

            pnlView.Invalidate( RegionToClient(rgn) );

            RefreshPreview(_nCurrentPage);
        }

        /// <summary>
        /// 断开链接
        /// </summary>
        public bool Disconnect()
        {
            // For any language other than the two handled, no box is shown and iRes stays Yes, so
            // links are cut without asking.
            DialogResult iRes = DialogResult.Yes;

            if (Language == LanguageDef.LAN_CHS)
            {
                iRes = MessageBox.Show(this, "若执行该命令，链接项将断开链接。\r\n确定要执行吗？",
                    "提示", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            }
           else if (Language == LanguageDef.LAN_EN)
            {
                iRes = MessageBox.Show(this, "If the command is executed, The link will disconnect.\r\nSure you want to do?",
                      "Exclamation", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            }

            if (iRes == DialogResult.No)
                return false;

            // Links are cut on every page, not only the current one, and the row data already
            // shown stays in place.
            foreach (GPageItem pageitem in _pageItems)
            {
                foreach (GBase item in pageitem.GraphicsItems)
                {
                    if (item.ObjectID == ObjectIDs.DbText)
                    {
                        GDbText gt = item as GDbText;
                        if (gt.IsConnected)
                        {
                            gt.IsConnected = false;
                        }
                    }
                }
            }

            // The index saved here is the one selected when the user confirmed, so a later refused
            // switch can return to it.
            _nDbOrgIndex = lsbDbTable.SelectedIndex;

            return true;
        }

        /// <summary>
        /// 切换表
        /// </summary>
        private void lsbDbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 while the list is being cleared.
            if (lsbDbTable.SelectedIndex == -1)
                return;

            int ole = GetOleVersion(openDataBase.FileName);
            if (ole == -1)
                return;

            // Code-driven selections load directly. A user selection needs Disconnect to succeed,
            // and on refusal the list is set back to _nDbOrgIndex under _bInitializing, which
            // re-enters this handler and reloads the original table.
            if (_bInitializing)
            {
                _dtTmpTable = DbConnection.GetData(openDataBase.FileName, lsbDbTable.Items[lsbDbTable.SelectedIndex].ToString(), ole, "");
                dgvData.DataSource = _dtTmpTable;

                for (int i = 0; i < dgvData.ColumnCount; i++)
                {
                    dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            else
            {
                if (Disconnect())
                {
                    _dtTmpTable = DbConnection.GetData(openDataBase.FileName, lsbDbTable.Items[lsbDbTable.SelectedIndex].ToString(), ole, "");
                    dgvData.DataSource = _dtTmpTable;

                    for (int i = 0; i < dgvData.ColumnCount; i++)
                    {
                        dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                }
                else
                {
                    _bInitializing = true;
                    lsbDbTable.SelectedIndex = _nDbOrgIndex;
                    _bInitializing = false;
                }
            }
        }

        /// <summary>
        /// The toolbar button runs the same handler as the File menu item.
        /// </summary>
        private void tsbDbOpen_Click(object sender, EventArgs e)
        {
            mniFileDbOpen_Click(null, null);
        }

        /// <summary>
        /// Each navigation button moves the current cell to the target row's first column and then
        /// passes the new row to the linked items through ChangeGDbText.
        /// </summary>
        private void tsbDbFirst_Click(object sender, EventArgs e)
        {
            if (dgvData.RowCount > 0)
            {
                dgvData.CurrentCell = dgvData.Rows[0].Cells[0];

                ChangeGDbText();
            }
        }

        private void tsbDbPre_Click(object sender, EventArgs e)
        {
            if (dgvData.RowCount > 0)
            {
                int nIndex = dgvData.CurrentRow.Index;
                if (nIndex > 0)
                {
                    dgvData.CurrentCell = dgvData.Rows[nIndex - 1].Cells[0];

                    ChangeGDbText();
                }
            }
        }

        private void tsbDbNext_Click(object sender, EventArgs e)
        {
            if (dgvData.RowCount > 0)
            {
                int nIndex = dgvData.CurrentRow.Index;
                // The last row is Rows.Count - 1, so Next does nothing on the final row.
                if (nIndex < dgvData.Rows.Count - 1)
                {
                    dgvData.CurrentCell = dgvData.Rows[nIndex + 1].Cells[0];
                    
                    ChangeGDbText();
                }
            }
        }

        private void tsbDbLast_Click(object sender, EventArgs e)
        {
            if (dgvData.RowCount > 0)
            {
                dgvData.CurrentCell = dgvData.Rows[dgvData.Rows.Count - 1].Cells[0];

                ChangeGDbText();
            }
        }

        /// <summary>
        /// The button toggles. When off, it asks for a filter expression over the column captions
        /// and binds a filtered view; when on, it rebinds the unfiltered _dtTmpTable.
        /// </summary>
        private void tsbDbFilter_Click(object sender, EventArgs e)
        {
            if (!tsbDbFilter.Checked)
            {
                if (_dtTmpTable == null)
                    return;

                frmFilter frm = new frmFilter();
                frm.Language = Language;

                List<string> listName = new List<string>();
                foreach (DataColumn dc in _dtTmpTable.Columns)
                {
                    listName.Add(dc.Caption);
                }
                frm.Fields = listName;
                if (frm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // The filter is applied to a copy, so _dtTmpTable keeps every row and can
                        // be rebound when the filter is turned off.
                        DataTable dtTmp = _dtTmpTable.Copy();
                        dtTmp.DefaultView.RowFilter = frm.Filter;
                        dgvData.DataSource = dtTmp.DefaultView;
                        tsbDbFilter.Checked = true;
                    }
                    catch (Exception ex)
                    {
                        // An invalid filter expression raises an exception when RowFilter is set;
                        // the button stays unchecked and the message is shown.
                        tsbDbFilter.Checked = false;
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            MessageBox.Show(this, ex.Message, "错误", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        else
                        {
                            MessageBox.Show(this, ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }                   
                }
            }
            else
            {
                dgvData.DataSource = _dtTmpTable;
                tsbDbFilter.Checked = false;
            }

            // The linked items are refreshed from whatever row is current after the rebinding.
            ChangeGDbText();
        }

        private void dgvData_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click on a cell makes it current and opens the data menu at the mouse point;
            // the cell location plus e.X and e.Y gives grid coordinates, because e.X and e.Y are
            // relative to the cell.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                dgvData.CurrentCell = dgvData[e.ColumnIndex, e.RowIndex];

                Point pt = dgvData.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location;

                popDataBase.Show(dgvData, pt.X + e.X, pt.Y + e.Y);
            }
            else if (e.Button == MouseButtons.Left && e.RowIndex >= 0)
            {
                // A left click on the row header has ColumnIndex -1, so the first cell of that row
                // becomes current instead.
                if( e.ColumnIndex >= 0 )
                {
                    dgvData.CurrentCell = dgvData[e.ColumnIndex, e.RowIndex];
                }
                else
                {
                    dgvData.CurrentCell = dgvData[0, e.RowIndex];
                }

                ChangeGDbText();
            }
        }

        /// <summary>
        /// 获取当前字体
        /// </summary>
        /// <returns></returns>
        private Font GetDbFont()
        {
            // The font is built from the toolbar's font name and style buttons and the current
            // font size in points.
            string fontName = tsbTextFontNameCmb.SelectedItem.ToString();
            float fSize = _fCurrentFontSize ;


            FontStyle fs = FontStyle.Regular;
            if (tsbTextBold.Checked) fs |= FontStyle.Bold;
            if (tsbTextItalic.Checked) fs |= FontStyle.Italic;
            if (tsbTextUnderLine.Checked) fs |= FontStyle.Underline;

            Font ft = new Font(fontName, fSize, fs, GraphicsUnit.Point, 4);

            return ft;
        }


        /// <summary>
        /// This overload scales the given size by 1.2 before building the font, so a size of 10
        /// gives a 12-point font.
        /// </summary>
        private Font GetDbFont(float fFontSize)
        {
            string fontName = tsbTextFontNameCmb.SelectedItem.ToString();
            float fSize = fFontSize * 1.2f;

            FontStyle fs = FontStyle.Regular;
            if (tsbTextBold.Checked) fs |= FontStyle.Bold;
            if (tsbTextItalic.Checked) fs |= FontStyle.Italic;
            if (tsbTextUnderLine.Checked) fs |= FontStyle.Underline;

            Font ft = new Font(fontName, fSize, fs, GraphicsUnit.Point, 4);

            return ft;
        }

        /// <summary>
        /// 以当前行内容创建对象 右键菜单
        /// </summary>
        private void popDbText_Click(object sender, EventArgs e)
        {
            DataGridViewRow dr = dgvData.CurrentRow;

            // The column count is capped by GetMaxRowCnt for the page width; a row of 8 cells with
            // a cap of 5 creates an item with 5 strings.
            int nColCnt = Math.Min(GetMaxRowCnt((int)_pgSetup.PageSize.Width), dr.Cells.Count);

            string[] sArr = new string[nColCnt];

            if (tsbDbCaptionCmb.SelectedIndex == 0)
            {
                for (int j = 0; j < nColCnt; j++)
                {
                    sArr[j] = dr.Cells[j].Value.ToString();
                }
            }
            else
            {
                for (int j = 0; j < nColCnt; j++)
                {
                    sArr[j] = dgvData.Columns[j].Name + "：" + dr.Cells[j].Value.ToString();
                }
            }

            GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];

            // The anchor point adds the page offset, AppendWidth and the left and top margins
            // times 4, then adds 0.5 before the int cast to round; offset X 100 and margin 10 give
            // (int)(140.5) = 140.
            GDbText gt = new GDbText(sArr, new Point(
                (int)(pageItem.Offset.X + pageItem.AppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5),
                (int)(pageItem.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5)),
                GetDbFont( GetMaxFontSize( nColCnt, (int)_pgSetup.PageSize.Width ) ));
          
            if (tsbDbCaptionCmb.SelectedIndex == 0)
            {
                gt.HasTitle = false;
            }
            else
            {
                gt.HasTitle = true;
            }

            // The grid row index is stored in the new item, and only the new item's area is
            // repainted.
            gt.RowIndex = dr.Index;

            _gItems.Add(gt);

            pnlView.Invalidate(RegionToClient(gt.GetRgn()));
        }


        /// <summary>
        /// 重设链接项字体 右键菜单
        /// </summary>
        private void popDbEditItemFont_Click(object sender, EventArgs e)
        {
            // Only DbText items among the selected items change; each gets a font sized for its
            // own RowCnt and the page width.
            Region rgn = new Region();
            foreach (GBase tmpScr in _selectedItems)
            {
                if (tmpScr.ObjectID == ObjectIDs.DbText)
                {
                    GDbText gt = (GDbText)tmpScr;
                    rgn.Union(gt.GetRgn());

                    try
                    {
                        gt.SetFont(GetDbFont(GetMaxFontSize(gt.RowCnt, (int)_pgSetup.PageSize.Width)));
                    }
                    catch (Exception ex)
                    {
                        // A failing SetFont shows the error and ends the handler, so items already
                        // changed in this loop are not repainted here.
                        MessageBox.Show(ex.Message);
                        return;
                    }


                    rgn.Union(gt.GetRgn());
                }
            }

            // The collected region is repainted and the preview refreshed only when UpdataPageLen
            // returns false.
            if (!UpdataPageLen())
            {
                this.pnlView.Invalidate(RegionToClient(rgn));
                this.RefreshPreview(_nCurrentPage);
            }
        }
        #endregion


    }
}
