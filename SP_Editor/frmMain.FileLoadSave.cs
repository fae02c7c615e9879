/*
 * Loads and saves the document as a binary-serialized stream holding an identifier string, a
 * version number and the list of page items. It also adds pages when imported Excel rows need more
 * than are left. Many per-page settings live in static arrays on RowItem and GText, indexed by
 * page index. Loading resets those arrays to the page count, adding pages stretches them, and
 * saving copies them into each page before serializing. After a successful load or save, copies of
 * the pages and of the page setup are stored in the _Before fields. LoadFile leaves its stream
 * open, while save-as closes it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.Data.OleDb;
using Microsoft.Win32;
using MyGraphics;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using BarCodeSet;

namespace SP_Editor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Returns true only when the file passes the extension, identifier and version checks and
        /// holds at least one page; every failure shows a message in the current language and
        /// returns false. The file is opened read-write with FileShare.None and on success the
        /// stream stays in _fsCurrentFile, so the file remains locked against other openers until
        /// the next load or a save-as closes it.
        /// </summary>
        private bool LoadFile(string strFillPath)
        {
            bool bResult = true;
            try
            {
                // Compares the last four characters, lower-cased, with FILE_EXTERNSION; a path
                // shorter than four characters makes Substring throw, and the outer catch reports
                // that as an open failure.
                if (strFillPath.Substring(strFillPath.Length - 4, 4).ToLower() != FILE_EXTERNSION)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "非预期的文件格式！未能打开文件！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "Unexpected file type! Unable to open the file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return false;
                }
                /// Step 1
                ///关闭现在的文件   如果更改保存了
                /// 
                if (Language == LanguageDef.LAN_CHS)
                {
                    tslInformation.Text = "关闭文件";
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    tslInformation.Text = "Colse file";
                }
                // The previous document's stream and its exclusive lock are released first;
                // otherwise reopening the same path would fail because of FileShare.None.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile = null;
                    GC.Collect();
                }


                /// Step 2
                ///重新加载文件
                /// 
                if (Language == LanguageDef.LAN_CHS)
                {
                    tslInformation.Text = "加载文件";
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    tslInformation.Text = "Load file";
                }
                try
                {
                    // Any failure to open, a sharing violation or a missing file alike, is
                    // reported as the file being already open.
                    _fsCurrentFile = new FileStream(strFillPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "文件已经被打开！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "File is already open!", "Exclamation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return false;
                }
                // The Deserialize calls must read in the order mniFileSaveAs_Click writes:
                // identifier string, float version, then the page ArrayList. The binder maps the
                // stored type names to types while reading.
                BinaryFormatter binFmt = new BinaryFormatter();
                binFmt.Binder = new LegacyTpsBinder();
                string guidStr = (string)binFmt.Deserialize(_fsCurrentFile);
                if (guidStr != FILE_GUID)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "未能打开文件！文件类型不符！         ", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "Unexpected file type! Unable to open the file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (_fsCurrentFile != null)
                    {
                        _fsCurrentFile.Close();
                    }
                    return false;

                }
                float flt = (float)binFmt.Deserialize(_fsCurrentFile);
                // Exact float equality: a file written with any other FILE_VERSION_NUMBER is
                // refused, so no older or newer version is accepted.
                if (flt != FILE_VERSION_NUMBER)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "未能打开文件！文件版本与软件版本不符！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "Unable to open the file! Unexpected file version!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (_fsCurrentFile != null)
                    {
                        _fsCurrentFile.Close();
                        _fsCurrentFile = null;
                    }
					return false;
                }
                _pgSetup_Before = _pgSetup.Clone();

                int width = pnlPreview.Width;
                // The new page list is read completely before the old pages are touched, so a read
                // that throws leaves the current document's pages in place while the outer catch
                // closes the stream.
                ArrayList loadedItems = (ArrayList)binFmt.Deserialize(_fsCurrentFile);//读取序列化文件
                tslProgressBar.Visible = true;
                tslProgressBar.Maximum = _pageItems.Count;
                tslProgressBar.Value = 0;
                // Only text items of the old pages are disposed explicitly; other items are
                // dropped with the list. The progress bar advances one step per old page.
                foreach (GPageItem gp in _pageItems)
                {
                    foreach (GBase gItem in gp.GraphicsItems)
                    {
                        if (gItem.ObjectID == ObjectIDs.TEXT)
                        {
                            ((GText)gItem).Dispose();
                        }
                    }
                    tslProgressBar.Value++;
                }
                tslProgressBar.Visible = false;
                _pageItems.Clear();//清除原有的的page
                _pageItems.TrimToSize();
                GC.Collect();
                // _pageItems now refers to the deserialized list itself, not to a copy of it.
                _pageItems = loadedItems;

                // The baseline list gets a Copy of every loaded page, so later edits to _pageItems
                // are made on other objects than the ones stored here.
                _pageItems_Before.Clear();
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    GPageItem gp = new GPageItem();
                    gp = ((GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gp);
                }
                // This check runs after the old pages were already discarded, so an empty file
                // leaves the editor with no pages and with the stream closed.
                if (_pageItems.Count == 0)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "加载文件失败！文件已损坏！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (Language == LanguageDef.LAN_ENG)
                    {
                        MessageBox.Show(this, "Unable to load file! The file is broken!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (_fsCurrentFile != null)
                    {
                        _fsCurrentFile.Close();
                        _fsCurrentFile = null;
                    }
                    return false;
                }


                ///显示进度条
                tslProgressBar.Visible = true;
                tslProgressBar.Maximum = _pageItems.Count;
                tslProgressBar.Value = 0;


                // Parent and Zoom are assigned to every loaded page before OnReload runs, so they
                // are already in place during that call.
                foreach (GPageItem gp in _pageItems)
                {
                    gp.Parent = (Panel)pnlView;
                    gp.Zoom = _fZoom;
                    gp.OnReload();//恢复gobject的初始化
                    tslProgressBar.Value++;
                }
                tslProgressBar.Visible = false;//隐藏
                // The title is the file name between the last directory separator and the last
                // dot, plus a suffix chosen by Language; a path ending in \labels\shelf.ext gives
                // shelf. Any language other than LAN_CHS takes the else suffix.
                if (Language == LanguageDef.LAN_CHS)
                {
                    Text = strFillPath.Substring(strFillPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, strFillPath.LastIndexOf('.') - strFillPath.LastIndexOf(Path.DirectorySeparatorChar) - 1)
                        + " - TP Editor";
                }
                else
                {
                    Text = strFillPath.Substring(strFillPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, strFillPath.LastIndexOf('.') - strFillPath.LastIndexOf(Path.DirectorySeparatorChar) - 1)
                        + " - TP-E Editor";
                }
                // _nMaxPageCnt follows the loaded page count, and every per-page array below is
                // sized from it.
                _nMaxPageCnt = _pageItems.Count;

                _bInitializing = false;

                /// Step 转移数据
                try
                {
                    // Every per-page record is reset to defaults rather than read from the loaded
                    // pages: selectauto, DigitTypeRecord and nupcountvalue become 0, repeat_record
                    // becomes 1, and InsertZeroNum holds a [0, 0] list per page. For a 3-page file
                    // repeat_record becomes [1, 1, 1].
                    RowItem.selectauto = null;
                    RowItem.selectauto = new int[_nMaxPageCnt];
                    Array.Clear(RowItem.selectauto, 0, RowItem.selectauto.Length);
                    GText.repeat_record = null;
                    GText.repeat_record = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GText.repeat_record[i] = 1;
                    }
                    GText.DigitTypeRecord = null;
                    GText.DigitTypeRecord = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GText.DigitTypeRecord[i] = 0;
                    }
                    DigitType_Bel = false;
                    cb_numtype.SelectedIndex = 0;
                    DigitType_Bel = true;
                    // Clear needs InsertZeroNum to exist already; if it is null this throws, and
                    // the catch then rebuilds only selectauto and the record fonts.
                    GText.InsertZeroNum.Clear();
                    GText.InsertZeroNum = null;
                    GText.InsertZeroNum = new List<ArrayList>();
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        ArrayList old = new ArrayList();
                        old.Add(0);
                        old.Add(0);
                        GText.InsertZeroNum.Add(old);
                    }
                    GText.nupcountvalue = null;
                    GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        GText.nupcountvalue[i] = 0;
                    }
                    InitRecordFont();
                    // The page count is written under the local machine hive, and the key is
                    // created when it is missing. Writing there needs rights the process may lack;
                    // any exception in this block goes to the catch below.
                    RegistryKey RK = Registry.LocalMachine.OpenSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", true);
                    if (RK == null)//如果不存在创建
                    {
                        RK = Registry.LocalMachine.CreateSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    RK.SetValue("MaxPageCnt", _nMaxPageCnt);
                }
                catch
                {
                    // After any failure in the block above, only selectauto and the record fonts
                    // are rebuilt for the new page count; the GText arrays keep whatever state
                    // they reached before the failure.
                    RowItem.selectauto = null;
                    RowItem.selectauto = new int[_nMaxPageCnt];
                    Array.Clear(RowItem.selectauto, 0, RowItem.selectauto.Length);
                    InitRecordFont();
                }
                /// Step 4
                ///重新计算页面
                RealignPages();

                if (Language == LanguageDef.LAN_CHS)
                {
                    tslInformation.Text = "就绪";
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    tslInformation.Text = "Ready";
                }
            }
            catch (Exception e)
            {
                // The message is chosen by the namespace of the type whose method threw. System.IO
                // gives the already-open text; anything else, deserialization errors included,
                // gives the version-mismatch text.
                if (Language == LanguageDef.LAN_CHS)
                {
                    if (e.TargetSite.ReflectedType.Namespace == "System.IO")
                    {
                        MessageBox.Show(this, "未能打开文件！文件已被另一程序打开！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, "未能打开文件！文件版本与软件版本不符！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    if (e.TargetSite.ReflectedType.Namespace == "System.IO")
                    {
                        MessageBox.Show(this, "Unable to open the file! File is already open!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(this, "Unable to open the file! Unexpected file version", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // The stream is closed and cleared so the file that failed to load is not left
                // locked.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile = null;
                }
                if (Language == LanguageDef.LAN_CHS)
                {
                    tslInformation.Text = "就绪";
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    tslInformation.Text = "Ready";
                }
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Appends count pages after the last one, each with its own clone of _pgSetup and a record
        /// font at its index. It then restacks every page vertically and stretches the per-page
        /// static arrays to the new count. _nMaxPageCnt must equal _pageItems.Count on entry,
        /// because new indexes come from the counter and the layout loop reads _pageItems up to it.
        /// </summary>
        private void UpdatePageRow(int count)
        {
            if (_curGText == null || _curGText.RowCount == 1)//如果单行文本为1
            {
                for (int i = 0; i < count; i++)
                {
                    // The counter is raised first, so the new page's index is _nMaxPageCnt - 1;
                    // with 4 pages and count 2, pages 4 and 5 are added.
                    _nMaxPageCnt++;
                    AddRecordFont(_nMaxPageCnt - 1);
                    GPageItem gp = null;
                    gp = new GPageItem();
                    gp.Parent = (Panel)pnlView;
                    gp.Index = _nMaxPageCnt - 1;
                    gp.PageSetup = _pgSetup.Clone();
                    _pageItems.Add(gp);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    _nMaxPageCnt++;
                    AddRecordFont(_nMaxPageCnt - 1);
                    GPageItem gp = null;
                    gp = new GPageItem();
                    gp.Parent = (Panel)pnlView;
                    gp.Index = _nMaxPageCnt - 1;
                    gp.PageSetup = _pgSetup.Clone();
                    _pageItems.Add(gp);
                }
            }
            // Pages are stacked in one column at Y = margin.Y + (margin.Y + page height) * i; with
            // margin (10, 10) and height 100, pages 0, 1 and 2 land at Y 10, 120 and 230. The step
            // multiplies each page's own height by its index, so the spacing is even only when all
            // pages share one height.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GPageItem gp = (GPageItem)_pageItems[i];
                gp.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + gp.Size.Height) * i);
            }
            // The scroll range is updated for the taller stack before the panel is asked to
            // repaint.
            ResetViewScrollRang();
            pnlView.Invalidate();

            // 排版选中框特殊处理
            int[] temp = (int[])RowItem.selectauto.Clone();//排版选中
            RowItem.selectauto = null;
            RowItem.selectauto = new int[_nMaxPageCnt];
            for (int i = 0; i < temp.Length; i++)
            {
                RowItem.selectauto[i] = temp[i];
            }
            for (int i = temp.Length; i < _nMaxPageCnt; i++)
            {
                RowItem.selectauto[i] = temp[temp.Length - 1];
            }

            temp = (int[])GText.repeat_record.Clone();//重复打印
            GText.repeat_record = null;
            GText.repeat_record = new int[_nMaxPageCnt];
            for (int i = 0; i < temp.Length; i++)
            {
                GText.repeat_record[i] = temp[i];
            }
            for (int i = temp.Length; i < _nMaxPageCnt; i++)
            {
                GText.repeat_record[i] = temp[temp.Length - 1];
            }

            // DigitTypeRecord is the exception: new pages get 0 instead of the last page's value.
            temp = (int[])GText.DigitTypeRecord.Clone();//数字类型
            GText.DigitTypeRecord = null;
            GText.DigitTypeRecord = new int[_nMaxPageCnt];
            for (int i = 0; i < temp.Length; i++)
            {
                GText.DigitTypeRecord[i] = temp[i];
            }
            for (int i = temp.Length; i < _nMaxPageCnt; i++)
            {
                GText.DigitTypeRecord[i] = 0;
            }

            // The existing pairs are cloned into a fresh list, so existing pages keep their values
            // in new ArrayList objects. Each added page gets its own [0, 0] pair.
            List<ArrayList> arr = new List<ArrayList>();
            for (int i = 0; i < GText.InsertZeroNum.Count; i++)
            {
                arr.Add((ArrayList)GText.InsertZeroNum[i].Clone());
            }
            GText.InsertZeroNum.Clear();
            GText.InsertZeroNum = null;
            GText.InsertZeroNum = new List<ArrayList>();
            for (int i = 0; i < arr.Count; i++)
            {
                GText.InsertZeroNum.Add((ArrayList)arr[i].Clone());
            }

            for (int i = arr.Count; i < _nMaxPageCnt; i++)
            {
                ArrayList arr1 = new ArrayList();
                arr1.Add(0);
                arr1.Add(0);
                GText.InsertZeroNum.Add(arr1);
            }

            // nupcountvalue extends with the last page's value, like selectauto and repeat_record.
            temp = (int[])GText.nupcountvalue.Clone();
            GText.nupcountvalue = null;
            GText.nupcountvalue = new int[_nMaxPageCnt];
            for (int i = 0; i < temp.Length; i++)
            {
                GText.nupcountvalue[i] = temp[i];
            }
            for (int i = temp.Length; i < _nMaxPageCnt; i++)
            {
                GText.nupcountvalue[i] = temp[temp.Length - 1];
            }


            GC.Collect();
        }

        /// <summary>
        /// Returns true as soon as any page from index to the end holds a text item with a
        /// paragraph that is not blank after trimming. Non-text items are ignored, and an index at
        /// or past the page count returns false. The import handler starts a new document first
        /// when this returns true.
        /// </summary>
        public bool CheckGapPage(int index)//检查当前的页面内是否文本为空  但是不检查文本的内容
        {
            for (int i = index; i < _pageItems.Count; i++)//从当前的页码开始 往大了去寻找是否有文本内容
            {
                foreach (GBase gItem in ((GPageItem)_pageItems[i]).GraphicsItems)
                {
                    if (gItem.ObjectID == ObjectIDs.TEXT)
                    {
                        GText g1 = (GText)gItem;
                        if (g1.paragraphitem.Count > 0)
                        {
                            foreach (ParagraphItem item in g1.paragraphitem)
                            {
                                if (item.ToString().Trim() != "")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like CheckGapPage, but any line, barcode, circle, picture, square, XLINE, group,
        /// arc or table item also makes it true, whatever its content. Text still needs a non-blank
        /// paragraph, and object IDs outside this list never count.
        /// </summary>
        public bool CheckPage(int index)//查是否页面内存在
        {
            for (int i = index; i < _pageItems.Count; i++)
            {
                foreach (GBase gItem in ((GPageItem)_pageItems[i]).GraphicsItems)
                {

                    if (gItem.ObjectID == ObjectIDs.TEXT)
                    {
                        GText g1 = (GText)gItem;
                        if (g1.paragraphitem.Count > 0)
                        {
                            foreach (ParagraphItem item in g1.paragraphitem)
                            {
                                if (item.ToString().Trim() != "")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (gItem.ObjectID == ObjectIDs.LINE)// 5.28新增
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.BARCODE)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.CIRCLE)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.PICTURE)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.SQUARE)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.XLINE)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.GROUP)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.ARC)
                        {
                            return true;
                        }
                        if (gItem.ObjectID == ObjectIDs.TABLE)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Appends one entry to a fixed file in a log folder under the application's base
        /// directory, creating the folder and the file when they are missing. Each entry is a CRLF,
        /// the current local time, a colon and the text, encoded as GB2312. Every exception,
        /// including a locked file or an unavailable encoding, is swallowed, so logging never
        /// throws to the caller.
        /// </summary>
        public static void SaveLog(string s)
        {
            try
            {
                ///Log路径
                string LogRoot = AppDomain.CurrentDomain.BaseDirectory.ToString() + "log";
                if (!Directory.Exists(LogRoot))
                    Directory.CreateDirectory(LogRoot);
                string LogPath = LogRoot + @"\logfileNNN.txt";

                ///判断文件是否存在
                FileStream logfile;
                if (!File.Exists(LogPath))
                    logfile = File.Create(LogPath);
                else
                    logfile = File.Open(LogPath, FileMode.Append);
                ///写入--整理内容
                string stime = "\r\n" + DateTime.Now.ToString() + ":" + s;

                byte[] info = System.Text.Encoding.GetEncoding("gb2312").GetBytes(stime);
                logfile.Write(info, 0, info.Length);
                logfile.Close();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Imports rows from a user-chosen Excel file, one row per page starting at the current
        /// page, either as text items or as Code128 barcodes. If text already exists from the
        /// current page onward, the new-document handler runs first, and the import goes on only
        /// when that handler has set ControlImportExcel to true. Pages are appended when there are
        /// more rows than pages left.
        /// </summary>
        private void mniFileImport_Click(object sender, EventArgs e)
        {
            tsbComZoom.SelectedIndex = 3;
            ControlImportExcel = false;
            if (CheckGapPage(_nCurrentPage))
            {
                mniFileNew_Click(null, null);
                if (!ControlImportExcel)
                {
                    return;
                }
            }
            if (openExcelFile.ShowDialog(this) != DialogResult.OK) return;
            string fullPath = openExcelFile.FileName;
            frmImportExcel importTable = new frmImportExcel();
            importTable.Language = Language;
            importTable.FilePatch = fullPath;
            importTable.TextFont = this.CurrentFontForExcel();
            importTable.PageSetup = _pgSetup;
            importTable.PageSize = _pgSetup.GetRealPageSeizeInPoint();
            importTable.PageMargin = _ptMargin;
            importTable.PageOffset = _ptOffset;
            if (importTable.ShowDialog(this) == DialogResult.OK)
            {
                // 排版设置为认知填写
                this.cb_decorate.SelectedIndex = 2;
                this.tsbTextVertical.Checked = false;

                GText g = null;
                SizeF sizeTemp = (SizeF)_pgSetup.GetRealPageSeizeInPoint();
                ///get pageitem
                int row_Current = _nMaxPageCnt - _nCurrentPage;
                // row_Current counts the pages from the current one to the end. With 10 pages and
                // current page 7, 3 are free, so an import Maximum of 5 appends 2 pages.
                if (importTable.Maximum > row_Current)
                {
                    int row_add = importTable.Maximum - row_Current;
                    UpdatePageRow(row_add);
                }
                // iCurrent keeps the starting page, and row r goes to page iCurrent + r.
                int iCurrent = _nCurrentPage;
                int rows = importTable.GTextItems.Count;
                if (importTable.rbnText.Checked)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        GPageItem gpageItemTemp = (GPageItem)_pageItems[row + iCurrent];

                        ///设置页面大小
                        _pgSetup = gpageItemTemp.PageSetup.Clone();
                        _pgSetup.AutoLength = true;

                        g = importTable.GTextItems[row];//逐个导入文本

                        // The font family comes from the target page's record, and the imported
                        // size is written back to that record. An exception in either step shows
                        // its message and ends the import, and rows already placed stay on their
                        // pages.
                        try
                        {
                            //大小先不设置
                            g.FamilyName = GText.RecordFont[row + iCurrent].FamilyName;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                        try
                        {
                            GText.RecordFont[row + iCurrent].FontSize = g.FontSize;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }

                        // The start position is the horizontal centre of the page, found from its
                        // offset plus AppendWidth plus half its width, 4 points below the page
                        // top; the EndDrag calls below move the item from there.
                        g.Position = new Point((int)(gpageItemTemp.Offset.X + gpageItemTemp.AppendWidth + (float)(gpageItemTemp.PageSize.Width / 2f)),
                            (int)gpageItemTemp.Offset.Y + 4);

                        g.PageOffset = new PointF(gpageItemTemp.Offset.X + gpageItemTemp.AppendWidth, gpageItemTemp.Offset.Y);
                        g.PageMargin = (SizeF)gpageItemTemp.PageMargin;
                        g.PageValidSize = sizeTemp;

                        // A page without text keeps its other items, while a page that already has
                        // text is cleared completely before the new text is added.
                        if (gpageItemTemp.GraphicsItems.Count == 0 || !HasTextItem(gpageItemTemp))
                        {

                            int iGtWidth = g.Width;
                            int widthchange = (iGtWidth - autoreallen) / 4;
                            if (widthchange % 4 > 0)//上舍入
                                widthchange += 1;
                            // When the text is wider than the page's valid width, the page length
                            // is recomputed and selectauto is set to 1 for that page. The length
                            // is autolen + (text width - autoreallen) / 4 + 0.5; with autolen 30,
                            // autoreallen 120 and width 200 that gives 30 + 20 + 0.5 = 50.5.
                            if (gpageItemTemp.PageValidSize.Width < iGtWidth)//如果需要扩大规格
                            {
                                _pgSetup.PageSize.Length = (float)(autolen + (iGtWidth - autoreallen) / 4.0 + 0.5);
                                gpageItemTemp.PageSetup = _pgSetup.Clone();
                                RowItem.selectauto[row + iCurrent] = 1;
                            }
                            // For centred text, EndDrag gets the offset from the current position
                            // to the point that centres the item on the page both ways; the
                            // vertical term adds 0.5 before the int cast, so it rounds.
                            if (g.textalign == TextAlign.Center)
                            {
                                g.EndDrag((int)(gpageItemTemp.Offset.X + gpageItemTemp.AppendWidth + (gpageItemTemp.PageSize.Width - g.Width) / 2f - g.Position.X),
                                    (int)(gpageItemTemp.Offset.Y + (gpageItemTemp.PageSize.Height - g.Height) / 2f - g.Position.Y + 0.5));

                            }
                            else if (g.textalign == TextAlign.Left)
                            {
                                if (g.isDline)
                                {
                                    g.doublelineOffsetWidth[0] = 0;
                                    g.doublelineOffsetWidth[1] = 0;
                                }
                                g.EndDrag(0, (int)(gpageItemTemp.Offset.Y + (gpageItemTemp.PageSize.Height - g.Height) / 2f - g.Position.Y + 0.5));
                            }
                            g.InportDobline = true;
                            gpageItemTemp.GraphicsItems.Add(g);
                            AutoPage(row + iCurrent);
                        }
                        else
                        {
                            int iGtWidth = g.Width;
                            int widthchange = (iGtWidth - autoreallen) / 4;
                            if (widthchange % 4 > 0)//上舍入
                                widthchange += 1;

                            if (gpageItemTemp.PageValidSize.Width < iGtWidth)//如果需要扩大规格
                            {
                                // Here the length grows from its current value by (text width -
                                // autoreallen - valid width) / 4 + 0.5 instead of being recomputed
                                // from autolen. With length 50, width 200, autoreallen 120 and
                                // valid width 60 it becomes 50 + 5 + 0.5 = 55.5.
                                _pgSetup.PageSize.Length = _pgSetup.PageSize.Length + (float)(iGtWidth - autoreallen - gpageItemTemp.PageValidSize.Width) / 4f + 0.5f;
                                gpageItemTemp.PageSetup = _pgSetup.Clone();
                                RowItem.selectauto[row + iCurrent] = 1;
                            }
                            gpageItemTemp.GraphicsItems.Clear();
                            if (g.textalign == TextAlign.Center)
                            {
                                g.EndDrag((int)(gpageItemTemp.Offset.X + gpageItemTemp.AppendWidth + (gpageItemTemp.PageSize.Width - g.Width) / 2f - g.Position.X),
                                    (int)(gpageItemTemp.Offset.Y + (gpageItemTemp.PageSize.Height - g.Height) / 2f - g.Position.Y + 0.5));
                            }
                            else if (g.textalign == TextAlign.Left)
                            {
                                if (g.isDline)
                                {
                                    g.doublelineOffsetWidth[0] = 0;
                                    g.doublelineOffsetWidth[1] = 0;
                                }
                                g.EndDrag(0, (int)(gpageItemTemp.Offset.Y + (gpageItemTemp.PageSize.Height - g.Height) / 2f - g.Position.Y + 0.5));
                            }
                            g.InportDobline = true;
                            gpageItemTemp.GraphicsItems.Add(g);
                            AutoPage(row + iCurrent);
                        }
                        // When _curGText is set, its page is invalidated and it takes focus back
                        // after each row.
                        if (_curGText != null)
                        {
                            _curGText.InvalidatePage();
                            _curGText.ReFocus();
                        }

                    }
                    // 排版选择认知排版
                    this.cb_decorate.SelectedIndex = 1;
                    // The view returns to the page where the import started.
                    SetCurrentPage(iCurrent);
                }
                else if (importTable.rbnBarCode.Checked)
                {
                    ///check radiobutton
                    float fSetX = 0f;
                    for (int row = 0; row < rows; row++)
                    {
                        fSetX = 0f;
                        BarCode bc = new BarCode();
                        // Barcode mode keeps the page's items. Every text item on the page is
                        // switched to left alignment, and the rightmost edge among them is kept in
                        // fSetX so the barcode can be placed to its right.
                        GPageItem gpageItemTemp = (GPageItem)_pageItems[_nCurrentPage + row];

                        ///解决非文本问题
                        foreach (GBase gbase in ((GPageItem)_pageItems[_nCurrentPage + row]).GraphicsItems)
                        {
                            if (gbase.ObjectID == ObjectIDs.TEXT)
                            {
                                g = (GText)gbase;
                                g.SetTextAlign(TextAlign.Left);
                                fSetX = Math.Max(fSetX, (float)g.GetBound().Right);
                            }
                        }
                        ///

                        bc.Symbology = BarCodeSymbology.Code128;
                        // Only rows whose first paragraph is valid Code128 text get a barcode;
                        // other rows leave their page unchanged. The first paragraph must exist,
                        // since index 0 is read.
                        if (bc.IsValidText(importTable.GTextItems[row].paragraphitem[0].ToString()))
                        {
                            bc.CodeData = importTable.GTextItems[row].paragraphitem[0].ToString();
                            frmBarCode fb = new frmBarCode();
                            // The selected radio button sets both the bar module and nudLength;
                            // the final else covers any other selection with module 1 and length
                            // 32.
                            if (importTable.radioButton3.Checked)
                            {
                                bc.Module = 3.2F;
                                nudLength.Value = new decimal(85);
                            }
                            else if (importTable.radioButton4.Checked)
                            {
                                bc.Module = 2.2F;
                                nudLength.Value = new decimal(61);
                            }
                            else if (importTable.radioButton5.Checked)
                            {
                                bc.Module = 1.4F;
                                nudLength.Value = new decimal(42);
                            }
                            else
                            {
                                bc.Module = 1F;
                                nudLength.Value = new decimal(32);
                            }
                            fb.BarCodeInput = bc;
                            fb.PageSetup = _pgSetup.Clone();
                            // The height is the page's valid height minus 2.5, truncated to a
                            // whole number, so a valid height of 30.7 gives 28.
                            bc.Height = (float)((int)(gpageItemTemp.PageValidSize.Height - 2.5F));
                            bc.PrepareDatas();
                            PointF ptTemp;
                            // The position is the sub-page location from the page setup plus the
                            // page rectangle origin, moved 1 point down and never left of fSetX +
                            // 1.
                            ptTemp = _pgSetup.GetSubPageLocation(_nCurrentPage + row);
                            ptTemp.Y += gpageItemTemp.PageRect.Y + 1f;
                            ptTemp.X += gpageItemTemp.PageRect.X;
                            ptTemp.X = Math.Max(ptTemp.X, fSetX + 1);
                            bc.Position = ptTemp;
                            bc.IsSelected = false;
                            bc.Zoom(_fZoom);
                            gpageItemTemp.GraphicsItems.Add(bc);
                        }

                    }
                }
                // 排版信息修改
                if (this.rb_autoselect.Checked)
                {
                    this.cb_autoselect.SelectedIndex = 0;
                    cb_autoselect_SelectedIndexChanged(null, null);
                }
            }
            // This line is also reached when the import dialog is cancelled, but not when the
            // Excel file dialog is.
            pnlView.Invalidate();
        }

        /// <summary>
        /// True when the page holds at least one item whose ObjectID is TEXT; a page with no items
        /// gives false.
        /// </summary>
        private bool HasTextItem(GPageItem gp)
        {
            foreach (GBase gbaseitem in gp.GraphicsItems)
            {
                if (gbaseitem.ObjectID == ObjectIDs.TEXT)
                {
                    return true;
                }
            }
            return false;

        }

        private void mniFileSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Writes the document to a path chosen in a save dialog and makes that path the current
        /// document path. Before serializing, each page receives its entries from the static
        /// per-page records, looked up by its Index, so every Index must be valid in all of them.
        /// The stream is closed when done, so after a save-as the file is not held open.
        /// </summary>
        private void mniFileSaveAs_Click(object sender, EventArgs e)
        {
            if (Language == LanguageDef.LAN_CHS)
            {
                saveFileDialog.Title = "另存为";
            }
            else if (Language == LanguageDef.LAN_ENG)
            {
                saveFileDialog.Title = "Save As";
            }

            // The dialog is prefilled with only the file name of the current path; a path without
            // separators is used whole, since LastIndexOf returns -1.
            if (_strFullDocPath != "")
            {
                saveFileDialog.FileName = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            }

            if (saveFileDialog.ShowDialog(this) != DialogResult.OK) return;

            _strFullDocPath = saveFileDialog.FileName;

            try
            {
                _pageItems.TrimToSize();
                foreach (GPageItem gp in _pageItems)
                {
                    gp.IsAuto = 0;//加了这个语句异常解决
                    gp.IsAuto = RowItem.selectauto[gp.Index];
                    gp.RepRecord = GText.repeat_record[gp.Index];
                    gp.DigitType = GText.DigitTypeRecord[gp.Index];
                    gp.InsertZero.Clear();
                    gp.InsertZero = (ArrayList)GText.InsertZeroNum[gp.Index].Clone();
                    gp.NupCount = GText.nupcountvalue[gp.Index];
                    gp.RecordFont = GText.RecordFont[gp.Index];
                    gp.GraphicsItems.TrimToSize();
                }
                // A stream left open by LoadFile holds the file with FileShare.None, so it is
                // closed before FileMode.Create opens the path; saving over the loaded file would
                // fail otherwise.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }

                _fsCurrentFile = new FileStream(_strFullDocPath, FileMode.Create);
                BinaryFormatter binFmt = new BinaryFormatter();
                binFmt.Binder = new LegacyTpsBinder();

                // The write order is identifier string, version float, then page list, which is
                // the order LoadFile reads back.
                binFmt.Serialize(_fsCurrentFile, FILE_GUID);
                binFmt.Serialize(_fsCurrentFile, FILE_VERSION_NUMBER);
                binFmt.Serialize(_fsCurrentFile, _pageItems);
                _fsCurrentFile.Flush();
                // The baseline fields are refreshed only after a complete write, so a save that
                // throws leaves them as they were.
                _pgSetup_Before = _pgSetup.Clone();

                _pageItems_Before.Clear();
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    GPageItem gp = new GPageItem();
                    gp = ((GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gp);
                }

                // The title uses the same rule as LoadFile, taking the name between the last
                // separator and the last dot.
                if (Language == LanguageDef.LAN_CHS)
                {
                    Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) - 1)
                        + " - TP Editor";
                }
                else
                {
                    Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf(Path.DirectorySeparatorChar) - 1)
                        + " - TP-E Editor";
                }
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
            catch (Exception e1)
            {
                // The exception message is shown as is. If the stream had been opened,
                // FileMode.Create has already created or truncated the file, so it holds whatever
                // was written before the failure.
                MessageBox.Show(e1.Message);
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
            // Closing again after the try releases the stream on every path through the method.
            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile.Dispose();
                _fsCurrentFile = null;
            }
        }

        /// <summary>
        /// Returns true when CheckPGsetup or CheckPageItems returns true, checking the page setup
        /// first; CheckPageItems runs only when CheckPGsetup returns false.
        /// </summary>
        private bool ChangeFile()
        {
            if (CheckPGsetup()) return true;
            if (CheckPageItems()) return true;
            return false;
        }
    }
}
