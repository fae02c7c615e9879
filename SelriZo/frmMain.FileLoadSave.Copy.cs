/*
 * Opening, loading and growing the label document held in _pageItems, plus checks for whether
 * pages carry content. mniFileOpen_Click asks about unsaved changes, picks a file and calls
 * LoadFile. LoadFile checks the stream's header, replaces the page list and resets the static
 * per-page tables in MyGraphics.RowItem and MyGraphics.GText. The click handler then refills those
 * tables from the loaded pages and sets the material controls. UpdatePageRow appends pages and
 * grows the same tables so that each stays exactly _nMaxPageCnt long, because every table is
 * indexed by page number.
 */
namespace SelriZo
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Resources;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Windows.Forms;

    public partial class frmMain : Form
    {
        private void mniFileOpen_Click(object sender, EventArgs e)
        {
            // When ChangeFile returns true, the user chooses Yes (save first), No (discard) or
            // Cancel (abort the open). If Language matches neither language constant, no box is
            // shown and result stays Yes, so the document is saved without asking.
            if (ChangeFile())
            {
                DialogResult result = DialogResult.Yes;

                if (Language == LanguageDef.LAN_CHS)
                {
                    result = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    result = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }

                if (result == DialogResult.Yes)
                {
                    // A failed or declined save stops the open, so unsaved work is never silently
                    // dropped.
                    if (!SaveFile())
                    {
                        return;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    return;
                }
            }

            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                string strFileName = this.openFileDialog.FileName;

                // An exact string comparison against the path already loaded; the same file
                // reached through a differently spelled path is not caught here, but LoadFile's
                // exclusive open then fails.
                if (_strFullDocPath == strFileName)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "文件已经被打开！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "File is already open!", "Exclamation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    return;
                }

                // Keeps the current path so it can be put back if LoadFile fails, leaving the
                // title and save target on the document still shown.
                string strPath = _strFullDocPath;

                _strFullDocPath = strFileName;

                // Clears the selection before the page list is replaced, so no selected object
                // belongs to a page that is about to be dropped.
                SetSelectedItems(null, Keys.None);

                if (LoadFile(_strFullDocPath))
                {
                    // LoadFile has already sized and reset these tables; this block sizes them
                    // again to the new page count and then overwrites them from the values stored
                    // in each loaded page.
                    _nMaxPageCnt = _pageItems.Count;

                    MyGraphics.RowItem.selectauto = null;

                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];

                    Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);

                    MyGraphics.GText.repeat_record = null;

                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];

                    for (int j = 0; j < _nMaxPageCnt; j++)
                    {
                        MyGraphics.GText.repeat_record[j] = 1;
                    }

                    MyGraphics.GText.DigitTypeRecord = null;

                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];

                    for (int k = 0; k < _nMaxPageCnt; k++)
                    {
                        MyGraphics.GText.DigitTypeRecord[k] = 0;
                    }

                    // The lists start empty here; the loop below replaces each one with a clone of
                    // the page's own InsertZero list, so later edits to a table do not change the
                    // page object.
                    MyGraphics.GText.InsertZeroNum.Clear();

                    MyGraphics.GText.InsertZeroNum = null;

                    MyGraphics.GText.InsertZeroNum = new List<ArrayList>();

                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        ArrayList numlist = new ArrayList();

                        MyGraphics.GText.InsertZeroNum.Add(numlist);
                    }

                    // RecordFont has to be rebuilt for the new page count before the loop writes
                    // RecordFont[pageItem.Index].
                    InitRecordFont();

                    MyGraphics.GText.nupcountvalue = null;

                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.nupcountvalue[i] = 0;
                    }

                    // Each page's Index is used as the slot in every table; an Index at or beyond
                    // _nMaxPageCnt throws IndexOutOfRangeException.
                    foreach (MyGraphics.GPageItem pageItem in _pageItems)
                    {
                        MyGraphics.RowItem.selectauto[pageItem.Index] = pageItem.IsAuto;

                        MyGraphics.GText.repeat_record[pageItem.Index] = pageItem.RepRecord;

                        MyGraphics.GText.DigitTypeRecord[pageItem.Index] = pageItem.DigitType;

                        MyGraphics.GText.InsertZeroNum[pageItem.Index] = (ArrayList)pageItem.InsertZero.Clone();

                        MyGraphics.GText.nupcountvalue[pageItem.Index] = pageItem.NupCount;

                        MyGraphics.GText.RecordFont[pageItem.Index] = pageItem.RecordFont;
                    }

                    // The view always opens on the first page, and RowItem.currentpage is kept
                    // equal to _nCurrentPage.
                    _nCurrentPage = 0;

                    MyGraphics.RowItem.currentpage = _nCurrentPage;

                    MyGraphics.GPageItem gitem = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];

                    this.tsbToolsDLText.Enabled = true;

                    // The form's page setup is a clone of page 0's, so editing _pgSetup does not
                    // change the stored page until it is written back.
                    _pgSetup = gitem.PageSetup.Clone();

                    //判断材质科目进行显示操作
                    switch (_pgSetup.MaterialType)
                    {
                        case PageSetup.MaterialTypes.PLASTIC:
                            cmbWidth.Enabled = true;

                            cmbWidth.Items.Clear();

                            cmbWidth.Items.AddRange(new object[] { " 6 mm", " 9 mm", "12 mm" });

                            cmbFormat.SelectedIndex = 0;

                            break;

                        // A coil offers a single width. The format is set to -1 before 2 because
                        // WinForms raises SelectedIndexChanged only when the index actually
                        // changes; going through -1 makes the handler run even if 2 was already
                        // selected. The width box is then locked.
                        case PageSetup.MaterialTypes.COIL:
                            cmbWidth.Items.Clear();

                            cmbWidth.Items.AddRange(new object[] { "Φ 6.0" });

                            cmbFormat.SelectedIndex = -1;

                            cmbFormat.SelectedIndex = 2;

                            cmbWidth.SelectedIndex = 0;

                            cmbWidth.Enabled = false;

                            break;

                        case PageSetup.MaterialTypes.CORD:
                            cmbWidth.Items.Clear();

                            cmbWidth.Enabled = true;

                            cmbWidth.Items.AddRange(new object[] { "Φ 2.0", "Φ 3.0", "Φ 4.0", "Φ 6.0" });

                            cmbFormat.SelectedIndex = 1;

                            break;
                    }

                    SetCurrentPage(_nCurrentPage);

                    MyGraphics.GPageItem item2 = (MyGraphics.GPageItem)_pageItems[_nCurrentPage];

                    // The size box shows page 0's record font size, cast to int, so a fractional
                    // size such as 10.5 is looked up as 10.
                    this.tsbTextFontSizeCmb.Text = GetFontTextByFontSize((int)item2.RecordFont.FontSize);
                }
                else
                {
                    _strFullDocPath = strPath;
                }
            }
        }

        /// <summary>
        /// Appends a time-stamped line to a text file in a "log" folder under the application base
        /// directory, creating the folder and file when missing. Text is encoded as GB2312 and
        /// every exception is swallowed, so logging can never interrupt the caller.
        /// </summary>
        public static void SaveLog(string s)
        {
            try
            {
                string filepath = System.AppDomain.CurrentDomain.BaseDirectory.ToString() + "log";

                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }

                string file = filepath + "\\logfileNNN.txt";

                FileStream fs;

                if (!File.Exists(file))
                {
                    fs = File.Create(file);
                }
                else
                {
                    fs = File.Open(file, FileMode.Append);
                }

                // Each entry starts with a line break, so the first line of a new file is blank
                // and each entry sits on its own line.
                string ss = "\r\n" + DateTime.Now + ":" + s;

                byte[] data = System.Text.Encoding.GetEncoding("gb2312").GetBytes(ss);

                fs.Write(data, 0, data.Length);

                fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads a document stream in the order GUID string, version float, then an ArrayList of
        /// GPageItem, all through BinaryFormatter. It returns false after showing a message on any
        /// failure. On success the stream stays open with FileShare.None as _fsCurrentFile, which
        /// locks the file for as long as it is the current document, and the old document's stream
        /// is closed.
        /// </summary>
        private bool LoadFile(string strFillPath)
        {
            bool bSuccess = true;

            FileStream fsNew = null;

            try
            {
                // Compares the last four characters, lowercased, with FILE_EXTERNSION; for
                // "C:\Docs\Tag.ABC" this yields ".abc". A path shorter than four characters throws
                // here and ends in the outer catch.
                string strExternsion = strFillPath.Substring(strFillPath.Length - 4, 4).ToLower();

                if (strExternsion != FILE_EXTERNSION)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "非预期的文件格式！未能打开文件！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Unexpected file type! Unable to open the file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    return false;
                }

                try
                {
                    // An exclusive read-write open. Any failure, including a missing file or a
                    // lock held elsewhere, is reported as "already open".
                    fsNew = new FileStream(strFillPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "文件已经被打开！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "File is already open!", "Exclamation", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    return false;
                }

                BinaryFormatter binFormat = new BinaryFormatter();
                // The binder is in place before the first Deserialize, so it governs how type
                // names in the stream are mapped to types for all three reads.
                binFormat.Binder = new SP_Editor.LegacyTpsBinder();

                object objGUID = binFormat.Deserialize(fsNew);

                float flVersion = 0;

                string guid = (string)objGUID;

                if (guid != FILE_GUID)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "未能打开文件！文件类型不符！         ", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Unexpected file type! Unable to open the file!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    if (fsNew != null)
                    {
                        fsNew.Close();
                    }

                    return false;
                }

                // The version must match FILE_VERSION_NUMBER exactly; there is no range of
                // accepted versions.
                flVersion = (float)binFormat.Deserialize(fsNew);

                if (flVersion != FILE_VERSION_NUMBER)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "未能打开文件！文件版本与软件版本不符！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Unable to open the file! Unexpected file version!", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    if (fsNew != null)
                    {
                        fsNew.Close();
                    }

                    return false;
                }

                if (Language == LanguageDef.LAN_CHS)
                {
                    this.tslInformation.Text = "关闭文件";
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    this.tslInformation.Text = "Colse file";
                }

                // From here on the old document is torn down. Its stream is closed and its text
                // items disposed before the new pages are read, so a failed read after this point
                // leaves no previous document to return to.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile = null;
                    System.GC.Collect();
                }

                this.tslProgressBar.Visible = true;
                this.tslProgressBar.Maximum = _pageItems.Count;
                this.tslProgressBar.Value = 0;

                foreach (MyGraphics.GPageItem page in _pageItems)
                {
                    foreach (MyGraphics.GBase item in page.GraphicsItems)
                    {
                        // Only text items are disposed; the other graphics kinds are simply
                        // dropped with the list.
                        if (item.ObjectID == MyGraphics.ObjectIDs.Text)
                        {
                            ((MyGraphics.GText)item).Dispose();
                        }
                    }

                    this.tslProgressBar.Value++;
                }

                this.tslProgressBar.Visible = false;

                _fsCurrentFile = fsNew;

                if (Language == LanguageDef.LAN_CHS)
                {
                    this.tslInformation.Text = "加载文件";
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    this.tslInformation.Text = "Load file";
                }

                // _pgSetup_Before and _pageItems_Before form a snapshot of the setup and the pages
                // as loaded, taken with Copy() so that later edits to _pageItems do not reach
                // them.
                _pgSetup_Before = _pgSetup.Clone();

                // iWidth is computed from the preview panel but not used again in this method.
                int iWidth = pnlPreview.Width - 16;

                _pageItems.Clear();

                _pageItems.TrimToSize();

                GC.Collect();

                // If this read throws, _pageItems has already been cleared, and the outer catch
                // closes fsNew and nulls _fsCurrentFile because they are the same stream.
                _pageItems = (ArrayList)binFormat.Deserialize(_fsCurrentFile);

                _pageItems_Before.Clear();

                for (int i = 0; i < _pageItems.Count; i++)
                {
                    MyGraphics.GPageItem gitems_before = new MyGraphics.GPageItem();
                    gitems_before = ((MyGraphics.GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gitems_before);
                }

                // A file whose page list is empty is treated as corrupt. _pageItems is left empty,
                // and _pageItems_Before has already been cleared.
                if (_pageItems.Count == 0)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "加载文件失败！文件已损坏！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else if (Language == LanguageDef.LAN_EN)
                    {
                        MessageBox.Show(this, "Unable to load file! The file is broken!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    if (_fsCurrentFile != null)
                    {
                        _fsCurrentFile.Close();
                        _fsCurrentFile = null;
                    }

                    return false;
                }

                this.tslProgressBar.Visible = true;
                this.tslProgressBar.Maximum = _pageItems.Count;
                this.tslProgressBar.Value = 0;

                // Deserialized pages are attached to the view panel, given the current zoom and
                // told to reload before they are drawn.
                foreach (MyGraphics.GPageItem page in _pageItems)
                {
                    page.Parent = this.pnlView;

                    page.Zoom = _fZoom;

                    page.OnReload();

                    this.tslProgressBar.Value++;
                }

                this.tslProgressBar.Visible = false;

                if (Language == LanguageDef.LAN_CHS)
                {
                    // The window title is the file name without folder or extension, for example
                    // "C:\Docs\Tag.abc" becomes "Tag". The same slice is used in both branches;
                    // only the suffix depends on Language.
                    this.Text = strFillPath.Substring(strFillPath.LastIndexOf('\\') + 1, strFillPath.LastIndexOf('.') - strFillPath.LastIndexOf('\\') - 1) + " - TP Editor";
                }
                else
                {
                    this.Text = strFillPath.Substring(strFillPath.LastIndexOf('\\') + 1, strFillPath.LastIndexOf('.') - strFillPath.LastIndexOf('\\') - 1) + " - TP-E Editor";
                }

                _nMaxPageCnt = _pageItems.Count;

                _bInitializing = false;

                // Resets every per-page table to defaults for the new page count: auto selection
                // 0, repeat count 1, digit type 0, two zero entries per InsertZeroNum list, and
                // up-count 0. The click handler later overwrites these with values stored in the
                // pages.
                try
                {
                    MyGraphics.RowItem.selectauto = null;

                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];

                    Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);

                    MyGraphics.GText.repeat_record = null;

                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];

                    for (int j = 0; j < _nMaxPageCnt; j++)
                    {
                        MyGraphics.GText.repeat_record[j] = 1;
                    }

                    MyGraphics.GText.DigitTypeRecord = null;

                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];

                    for (int k = 0; k < _nMaxPageCnt; k++)
                    {
                        MyGraphics.GText.DigitTypeRecord[k] = 0;
                    }

                    // The number-type combo is reset to its first entry while DigitType_Bel is
                    // false, and the flag is set back to true once the change is done.
                    this.DigitType_Bel = false;
                    this.cb_numtype.SelectedIndex = 0;
                    this.DigitType_Bel = true;

                    MyGraphics.GText.InsertZeroNum.Clear();

                    MyGraphics.GText.InsertZeroNum = null;

                    MyGraphics.GText.InsertZeroNum = new List<ArrayList>();

                    for (int l = 0; l < _nMaxPageCnt; l++)
                    {
                        ArrayList numlist = new ArrayList();

                        numlist.Add(0);
                        numlist.Add(0);

                        MyGraphics.GText.InsertZeroNum.Add(numlist);
                    }

                    MyGraphics.GText.nupcountvalue = null;

                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.nupcountvalue[i] = 0;
                    }

                    InitRecordFont();

                    // Stores the page count under HKEY_LOCAL_MACHINE, creating the key when it is
                    // absent. Writing there can fail without administrative rights; the catch then
                    // rebuilds only selectauto and RecordFont.
                    Microsoft.Win32.RegistryKey registryKey1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", true);

                    if (registryKey1 == null)
                    {
                        registryKey1 = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }

                    registryKey1.SetValue("MaxPageCnt", _nMaxPageCnt);
                }
                catch
                {
                    MyGraphics.RowItem.selectauto = null;

                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];

                    Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);

                    InitRecordFont();
                }

                // Page positions are recomputed only after the new list and tables are complete.
                RealignPages();

                if (Language == LanguageDef.LAN_CHS)
                {
                    this.tslInformation.Text = "就绪";
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    this.tslInformation.Text = "Ready";
                }
            }
            catch (Exception e)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    // The message depends on the namespace of the method that threw: anything
                    // under System.IO is shown as "opened by another program", and everything else
                    // as a version mismatch.
                    if (e.TargetSite.ReflectedType.Namespace == "System.IO")
                    {
                        MessageBox.Show(this, "未能打开文件！文件已被另一程序打开！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show(this, "未能打开文件！文件版本与软件版本不符！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    if (e.TargetSite.ReflectedType.Namespace == "System.IO")
                    {
                        MessageBox.Show(this, "Unable to open the file! File is already open!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        MessageBox.Show(this, "Unable to open the file! Unexpected file version", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }

                if (fsNew != null)
                {
                    fsNew.Close();

                    if (_fsCurrentFile == fsNew)
                    {
                        _fsCurrentFile = null;
                    }
                }

                if (Language == LanguageDef.LAN_CHS)
                {
                    this.tslInformation.Text = "就绪";
                }
                else if (Language == LanguageDef.LAN_EN)
                {
                    this.tslInformation.Text = "Ready";
                }

                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Appends count blank pages, each built with the current _pgSetup, then restacks every
        /// page and grows the per-page tables to the new _nMaxPageCnt. _nMaxPageCnt has to equal
        /// _pageItems.Count on entry, because new pages take the indexes that follow it.
        /// </summary>
        private void UpdatePageRow(int count)
        {
            // Either branch appends pages the same way; _curGText and its RowCount do not change
            // what is added.
            if (_curGText == null || _curGText.RowCount == 1)
            {
                for (int i = 0; i < count; i++)
                {
                    _nMaxPageCnt++;
                    // RecordFont grows with each page, before that page's index is used anywhere
                    // else.
                    AddRecordFont(_nMaxPageCnt - 1);
                    MyGraphics.GPageItem item=null;
                      item = new MyGraphics.GPageItem();
                       item.Parent = this.pnlView;
                       item.Index = _nMaxPageCnt - 1;
                       item.PageSetup = _pgSetup.Clone();

                    _pageItems.Add(item);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    _nMaxPageCnt++;
                    AddRecordFont(_nMaxPageCnt - 1);
                    MyGraphics.GPageItem item = null;
                    item = new MyGraphics.GPageItem();
                    item.Parent = this.pnlView;
                    item.Index = _nMaxPageCnt - 1;
                    item.PageSetup = _pgSetup.Clone();

                    _pageItems.Add(item);
                }
            }

            // Pages are stacked vertically with one margin between them: Y = margin.Y + (margin.Y
            // + height) * i. With a margin of (10,10) and a height of 100, page 2 sits at Y = 10 +
            // 110 * 2 = 230.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GPageItem item = (MyGraphics.GPageItem)_pageItems[i];
                item.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + item.Size.Height) * i);
            }          

            ResetViewScrollRang();

            this.pnlView.Invalidate();

            // Each table is grown by cloning the old one, allocating the new length and copying
            // the old slots back. Here new pages inherit the last page's auto-selection value, so
            // the old array must hold at least one entry or the index becomes -1.
            int[] iLastSelectauto = (int[])MyGraphics.RowItem.selectauto.Clone();

            MyGraphics.RowItem.selectauto = null;

            MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];

            for (int i = 0; i < iLastSelectauto.Length; i++)
            {
                MyGraphics.RowItem.selectauto[i] = iLastSelectauto[i];
            }

            for (int i = iLastSelectauto.Length; i < _nMaxPageCnt; i++)
            {
                MyGraphics.RowItem.selectauto[i] = iLastSelectauto[iLastSelectauto.Length - 1];
            }

            int[] irrr = (int[])MyGraphics.GText.repeat_record.Clone();

            MyGraphics.GText.repeat_record = null;

            MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];

            for (int i = 0; i < irrr.Length; i++)
            {
                MyGraphics.GText.repeat_record[i] = irrr[i];
            }

            // New pages copy the last page's repeat count.
            for (int i = irrr.Length; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.repeat_record[i] = irrr[irrr.Length - 1];
            }

            int[] irrr2 = (int[])MyGraphics.GText.DigitTypeRecord.Clone();

            MyGraphics.GText.DigitTypeRecord = null;

            MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];

            for (int i = 0; i < irrr2.Length; i++)
            {
                MyGraphics.GText.DigitTypeRecord[i] = irrr2[i];
            }

            // Unlike the other tables, the digit type of a new page is always reset to 0 and not
            // copied from the last page.
            for (int i = irrr2.Length; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.DigitTypeRecord[i] = 0;
            }

            List<ArrayList> InsertZeroList = new List<ArrayList>();

            for (int i = 0; i < MyGraphics.GText.InsertZeroNum.Count; i++)
            {
                InsertZeroList.Add((ArrayList)MyGraphics.GText.InsertZeroNum[i].Clone());
            }

            MyGraphics.GText.InsertZeroNum.Clear();

            MyGraphics.GText.InsertZeroNum = null;

            MyGraphics.GText.InsertZeroNum = new List<ArrayList>();

            // Each list is cloned twice, into the temporary list and back again, so the rebuilt
            // table shares no ArrayList with the old one.
            for (int i = 0; i < InsertZeroList.Count; i++)
            {
                MyGraphics.GText.InsertZeroNum.Add((ArrayList)InsertZeroList[i].Clone());
            }

            // New pages get the default two-zero InsertZeroNum entry, matching the reset in
            // LoadFile.
            for (int i = InsertZeroList.Count; i < _nMaxPageCnt; i++)
            {
                ArrayList numlist = new ArrayList();

                numlist.Add(0);
                numlist.Add(0);

                MyGraphics.GText.InsertZeroNum.Add(numlist);
            }

            int[] nupcount = (int[])MyGraphics.GText.nupcountvalue.Clone();
            MyGraphics.GText.nupcountvalue = null;
            MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
            for (int i = 0; i < nupcount.Length; i++)
            {
                MyGraphics.GText.nupcountvalue[i] = nupcount[i];
            }

            // New pages copy the last page's up-count value.
            for (int i = nupcount.Length; i < _nMaxPageCnt; i++)
            {
                MyGraphics.GText.nupcountvalue[i] = nupcount[nupcount.Length - 1];
            }

            GC.Collect();
        }

        /// <summary>
        /// 判断gap页面是否为空白
        /// </summary>
        public bool CheckGapPage(int index)
        {
            // Returns true as soon as any page from index to the end has a text item with a
            // paragraph that is not all whitespace; shapes and every other object kind are
            // ignored. An index at or past the page count returns false, and a negative index
            // throws.
            for (int i = index; i < _pageItems.Count; i++)
            {
                foreach (MyGraphics.GBase item in ((MyGraphics.GPageItem)_pageItems[i]).GraphicsItems)
                {
                    if (item.ObjectID == MyGraphics.ObjectIDs.Text)
                    {
                        MyGraphics.GText texts = (MyGraphics.GText)item;
                        if (texts.paragraphitem.Count > 0)
                        {
                            foreach (MyGraphics.ParagraphItem paragraph in texts.paragraphitem)
                            {
                                if (paragraph.ToString().Trim() != "")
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
        /// 判断页面是否为空白
        /// </summary>
        public bool CheckPage(int index)
        {
            // Scans from index to the end and returns true at the first page object that counts as
            // content. That is a text item with a non-whitespace paragraph, or any item whose
            // ObjectID is one of the nine shape kinds listed below. Text items whose paragraphs
            // are all blank, and object IDs not listed, do not count, so a range holding only
            // those returns false.
            for (int i = index; i < _pageItems.Count; i++)
            {
                foreach (MyGraphics.GBase item in ((MyGraphics.GPageItem)_pageItems[i]).GraphicsItems)
                {
                    if (item.ObjectID == MyGraphics.ObjectIDs.Text)
                    {
                        MyGraphics.GText texts = (MyGraphics.GText)item;
                        if (texts.paragraphitem.Count > 0)
                        {
                            foreach (MyGraphics.ParagraphItem paragraph in texts.paragraphitem)
                            {
                                if (paragraph.ToString().Trim() != "")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Line)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Image)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Ellipse)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Polygon)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Polyline)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.Rectangle)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.SolidLine)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.DotLine)
                    {
                        return true;
                    }
                    else if (item.ObjectID == MyGraphics.ObjectIDs.CurveLine)
                    {
                        return true;
                    }                    
                }
            }
            return false;
        }
    }
}
