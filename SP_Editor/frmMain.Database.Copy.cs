/*
 * Connects the editor's layout to an external table and lets database-driven text items follow the
 * selected record. Files are opened through the ACE or Jet OLE DB providers, or as CSV or TXT.
 * Tables are listed in lsbDbTable and rows are shown in dgvData. The record navigation, grid
 * clicks, filter toggle and caption combo each end in ChangeGDbText, which pushes the current row
 * into every connected GDbText. Whenever the source changes, Disconnect is called first; it asks
 * the user and clears IsConnected on every page's items. The _bInitializing flag separates
 * programmatic list and button changes from user ones, so those changes skip the prompt and do not
 * re-enter. The rest of the file covers font, layout and zoom commands for these items and for the
 * current GText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

using PageSetup;
using PrintSetup;
using SPDATA;
using SPDATA.Barcode;
using ElnoRa;
using MyGraphics;
using System.Runtime.InteropServices;

namespace SP_Editor
{
    public partial class frmMain : Form
    {
        ///得到数据库连接的版本　mdb jet  accdb ACE
        private int GetOleVersion(string filename)
        {
            string etm = filename.Substring(filename.LastIndexOf(".")).ToLower();
            if (etm == ".mdb" || etm == ".accdb")
            {
                // Major version 6 or higher takes this branch; on those systems only the ACE
                // provider is accepted, even when Jet is registered.
                if (System.Environment.OSVersion.Version.Major >= 6)///如果系统为vista 或以上，只使用ACE方式
                {
                    if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0") == null)
                    {
                        MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2010 或更高版本！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return -1;
                    }
                    // The ProgID can be registered while this CLSID key is not visible to the
                    // running process. The process bitness from IntPtr.Size then chooses which
                    // warning the user sees.
                    if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\{3BE786A0-0366-4F5C-9434-25CF162E475E}") == null)
                    {
                        if (IntPtr.Size == 8)
                        {
                            MessageBox.Show(this, "数据库驱动版本不符，请安装64位版程序！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2010 或更高版本！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return -1;
                    }
                    return 12;
                }
                //如果优先使用Jet的引擎
                else
                {
                    //检查是否有Jet引擎
                    if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.Jet.OLEDB.4.0") == null)
                    {
                        //没有再检查是否有ACE引擎
                        if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Microsoft.ACE.OLEDB.12.0") == null)
                        {
                            MessageBox.Show(this, "未能加载数据库驱动，请安装 Microsoft Office 2003 或更高版本！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return -1;
                        }
                    }
                    else
                    {
                        return 4;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Connects a data source picked in openDataBase. When no tables can be read it stops
        /// before touching any UI state, so a failed load leaves the previous connection's controls
        /// as they were.
        /// </summary>
        private void mniFileDbConnect_Click(object sender, EventArgs e)
        {
            if (openDataBase.ShowDialog(this) == DialogResult.OK)
            {
                int nVerOle = GetOleVersion(openDataBase.FileName);
                if (nVerOle == -1)
                    return;
                string[] strTableName = DbConnection.GetTableNames(openDataBase.FileName, nVerOle);
                if (strTableName.Length == 0)
                {
                    MessageBox.Show(this, "加载数据库失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Raised for the whole setup so the SelectedIndex change below loads the first
                // table without the disconnect prompt in lsbDbTable_SelectedIndexChanged.
                _bInitializing = true;
                ttbDbName.Text = openDataBase.FileName;
                lsbDbTable.Items.Clear();
                lsbDbTable.Items.AddRange(strTableName);

                mniFileDbConnect.Enabled = false;
                mniFileDbDisconnect.Enabled = true;
                mniFileDbOpen.Enabled = true;
                splView.Panel2Collapsed = false;
                string extension = openDataBase.FileName.Substring(openDataBase.FileName.LastIndexOf(".")).ToLower();
                // CSV and TXT files have no table list to choose from, so the list panel is
                // collapsed and the data is bound here directly.
                if (extension == ".csv" || extension == ".txt")
                {
                    splDataBase.Panel1Collapsed = true;
                    if (extension == ".txt")
                    {
                        frmSwitchSeparator fSwitchSeparator = new frmSwitchSeparator();
                        fSwitchSeparator.FileName = openDataBase.FileName;
                        // Only a confirmed separator dialog replaces _dtTmpTable. On cancel the
                        // menu and view state is set back to disconnected, but the grid is still
                        // rebound to whatever _dtTmpTable already held.
                        if (fSwitchSeparator.ShowDialog(this) == DialogResult.OK)
                        {
                            _dtTmpTable = fSwitchSeparator.DataTable;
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
                        // CSV files are always read with a comma separator from the first name
                        // GetTableNames returned.
                        _dtTmpTable = DbConnection.GetData(openDataBase.FileName, strTableName[0], nVerOle, ",");
                    }
                    dgvData.DataSource = _dtTmpTable;
                    // Sorting is turned off on every column so that row indexes in the grid keep
                    // the source order. ChangeGDbText passes these indexes to the text items.
                    for (int i = 0; i < dgvData.ColumnCount; ++i)
                    {
                        dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                }
                else
                {
                    splDataBase.Panel1Collapsed = false;
                    // Setting the index raises SelectedIndexChanged while _bInitializing is true,
                    // which loads the first table; _nDbOrgIndex records it as the table to go back
                    // to if a later switch is refused.
                    lsbDbTable.SelectedIndex = 0;
                    _nDbOrgIndex = 0;
                }
                _bInitializing = false;
            }
        }

        /// <summary>
        /// Menu states are reset only when the user accepts the Disconnect prompt; answering No
        /// leaves the connection and every control unchanged.
        /// </summary>
        private void mniFileDbDisconnect_Click(object sender, EventArgs e)
        {
            if (!Disconnect())
                return;

            mniFileDbConnect.Enabled = true;
            mniFileDbDisconnect.Enabled = false;
            mniFileDbOpen.Enabled = false;
            // Clearing the filter check means a later connection starts unfiltered, so the filter
            // toggle's next click applies a filter instead of removing one.
            tsbDbFilter.Checked = false;
            splView.Panel2Collapsed = true;
        }

        /// <summary>
        /// Same flow as mniFileDbConnect_Click, preceded by a Disconnect prompt. If the user
        /// refuses, the current source stays. If the file dialog is then cancelled, the items are
        /// already unlinked but the old source stays loaded.
        /// </summary>
        private void mniFileDbOpen_Click(object sender, EventArgs e)
        {
            if (!Disconnect())
                return;
            if (openDataBase.ShowDialog(this) == DialogResult.OK)
            {
                int nVerOle = GetOleVersion(openDataBase.FileName);
                if (nVerOle == -1)
                    return;
                string[] strTableName = DbConnection.GetTableNames(openDataBase.FileName, nVerOle);
                if (strTableName.Length == 0)
                {
                    MessageBox.Show(this, "加载数据库失败!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                _bInitializing = true;
                ttbDbName.Text = openDataBase.FileName;
                lsbDbTable.Items.Clear();
                lsbDbTable.Items.AddRange(strTableName);

                mniFileDbConnect.Enabled = false;
                mniFileDbDisconnect.Enabled = true;
                mniFileDbOpen.Enabled = true;
                splView.Panel2Collapsed = false;
                string extension = openDataBase.FileName.Substring(openDataBase.FileName.LastIndexOf(".")).ToLower();
                if (extension == ".csv" || extension == ".txt")
                {
                    splDataBase.Panel1Collapsed = true;
                    if (extension == ".txt")
                    {
                        frmSwitchSeparator fSwitchSeparator = new frmSwitchSeparator();
                        fSwitchSeparator.FileName = openDataBase.FileName;
                        if (fSwitchSeparator.ShowDialog(this) == DialogResult.OK)
                        {
                            _dtTmpTable = fSwitchSeparator.DataTable;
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
                        _dtTmpTable = DbConnection.GetData(openDataBase.FileName, strTableName[0], nVerOle, ",");
                    }
                    dgvData.DataSource = _dtTmpTable;
                    for (int i = 0; i < dgvData.ColumnCount; ++i)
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

        /// <summary>
        /// Builds two text arrays from the current grid row, one with raw cell values and one
        /// prefixed by column name. Every connected DBTEXT item in _gItems then receives one of
        /// them, depending on the caption combo (index 0 means values only).
        /// </summary>
        private void ChangeGDbText()
        {
            // Nothing happens when the grid has no current row, for example before any data is
            // bound.
            if (dgvData.CurrentRow == null || dgvData.CurrentRow.Index == -1)
                return;
            DataGridViewRow row = dgvData.CurrentRow;
            string[] strText = new string[row.Cells.Count];
            string[] strTextEx = new string[row.Cells.Count];
            for (int i = 0; i < row.Cells.Count; ++i)
            {
                // A null cell value, like DBNull, converts to an empty string.
                strText[i] = Convert.ToString(row.Cells[i].Value);
            }
            for (int i = 0; i < row.Cells.Count; ++i)
            {
                // For a column named Qty holding 5 this yields "Qty：5", using the full-width colon
                // also used in popDbText_Click.
                strTextEx[i] = dgvData.Columns[i].Name + @"："+ Convert.ToString(row.Cells[i].Value);
            }

            Region rgn = new Region();
            foreach (GBase item in _gItems)
            {
                if (item.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText g = item as GDbText;
                    if (g.IsConnected)
                    {
                        // The region is unioned before and after SetText so the repaint covers
                        // both the old and the new extent of the item, even when the new text is
                        // smaller.
                        rgn.Union(g.GetRgn());
                        if (tsbDbCaptionCmb.SelectedIndex == 0)
                        {
                            g.SetText(row.Index, strText);
                        }
                        else
                        {
                            g.SetText(row.Index, strTextEx);
                        }
                        rgn.Union(g.GetRgn());
                    }
                }
            }
            // Only the changed area of the view is repainted, but the preview of the current page
            // is always rebuilt.
            pnlView.Invalidate(RegionToClient(rgn));
            RefreshPreview(_nCurrentPage);
        }

        /// <summary>
        /// Returns false only when the user answers No. For a language other than LAN_CHS or
        /// LAN_ENU no prompt is shown, res stays Yes, and items are unlinked at once.
        /// </summary>
        public bool Disconnect()
        {
            DialogResult res = DialogResult.Yes;
            if (Language == LanguageDef.LAN_CHS)
                res = MessageBox.Show(this, "若执行该命令，链接项将断开链接。\r\n确定要执行吗？", "提示",
                                  MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            else if (Language == LanguageDef.LAN_ENU)
                res = MessageBox.Show(this, "If the command is executed, The link will disconnect.\r\nSure you want to do?", "Exclamation",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (res == DialogResult.No)
                return false;

            // Unlike ChangeGDbText, this walks the items of every page in _pageItems, so links are
            // cleared document-wide.
            foreach (GPageItem pageItem in _pageItems)
            {
                foreach (GBase item in pageItem.GraphicsItems)
                {
                    if (item.ObjectID == ObjectIDs.DBTEXT)
                    {
                        GDbText g = item as GDbText;
                        if (g.IsConnected)
                        {
                            g.IsConnected = false;
                        }
                    }
                }
            }
            // Records the list selection at the time of the call as the table to restore. When
            // called from lsbDbTable_SelectedIndexChanged this is already the newly chosen index.
            _nDbOrgIndex = lsbDbTable.SelectedIndex;
            return true;
        }
        /// <summary>
        /// Loads the newly selected table into the grid. An empty string is passed as separator
        /// here, unlike the comma used for CSV files.
        /// </summary>
        private void lsbDbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lsbDbTable.SelectedIndex == -1)
            {
                return;
            }
            int nVerOle = GetOleVersion(openDataBase.FileName);
            if (nVerOle == -1)
                return;
            // A change made by code during connect or restore loads the table without asking the
            // user.
            if (_bInitializing)
            {
                _dtTmpTable = DbConnection.GetData(openDataBase.FileName, lsbDbTable.Items[lsbDbTable.SelectedIndex].ToString(), nVerOle, "");
                dgvData.DataSource = _dtTmpTable;
                for (int i = 0; i < dgvData.ColumnCount; ++i)
                {
                    dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            else
            {
                // A user change must first pass the Disconnect prompt; otherwise the old selection
                // is restored.
                if (Disconnect())
                {
                    _dtTmpTable = DbConnection.GetData(openDataBase.FileName, lsbDbTable.Items[lsbDbTable.SelectedIndex].ToString(), nVerOle, "");
                    dgvData.DataSource = _dtTmpTable;
                    for (int i = 0; i < dgvData.ColumnCount; ++i)
                    {
                        dgvData.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                }
                else
                {
                    // The flag is raised around the restore because setting SelectedIndex raises
                    // this handler again; without it the user would be prompted a second time.
                    _bInitializing = true;
                    lsbDbTable.SelectedIndex = _nDbOrgIndex;
                    _bInitializing = false;
                }
            }
        }

        /// <summary>
        /// Toolbar alias for the Open menu item; null sender and args are fine because that handler
        /// uses neither.
        /// </summary>
        private void tsbDbOpen_Click(object sender, EventArgs e)
        {
            mniFileDbOpen_Click(null, null);
        }
        /// <summary>
        /// Each navigation button moves CurrentCell to column 0 of the target row and then calls
        /// ChangeGDbText. An empty grid does nothing.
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
                // On the first row (index 0) the button does nothing, so the current record never
                // moves above the top.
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
                // With 10 rows the last index is 9. From row 4 this moves to row 5, and from row 9
                // nothing happens.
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
        /// Works as a toggle driven by tsbDbFilter.Checked. When unchecked it asks for a filter and
        /// binds a filtered view; when checked it rebinds the unfiltered _dtTmpTable.
        /// </summary>
        private void tsbDbFilter_Click(object sender, EventArgs e)
        {
            if (!tsbDbFilter.Checked)
            {
                if (_dtTmpTable == null)
                {
                    return;
                }
                frmFilter ffilter = new frmFilter();
                ffilter.Language = Language;
                List<string> lst = new List<string>();
                // The dialog is given column captions, not column names, as the fields to build an
                // expression from.
                foreach (DataColumn dc in _dtTmpTable.Columns)
                {
                    lst.Add(dc.Caption);
                }
                ffilter.Fields = lst;
                if (ffilter.ShowDialog(this) == DialogResult.OK)
                {
                    //设置过滤
                    try
                    {
                        // The filter is applied to a copy so _dtTmpTable keeps every row for
                        // unfiltering and for the field list of the next filter.
                        DataTable dt = _dtTmpTable.Copy();
                        // An invalid RowFilter expression throws here, before the grid or check
                        // state changes, and the catch shows the message.
                        dt.DefaultView.RowFilter = ffilter.Filter;
                        dgvData.DataSource = dt.DefaultView;
                        tsbDbFilter.Checked = true;
                    }
                    catch (Exception ex)
                    {
                        tsbDbFilter.Checked = false;
                        if (Language == LanguageDef.LAN_CHS)
                            MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                //取消过滤
                dgvData.DataSource = _dtTmpTable;
                tsbDbFilter.Checked = false;
            }
            // Runs in every branch, including a cancelled dialog, so the connected items always
            // match the grid's current row after the click.
            ChangeGDbText();
        }
        /// <summary>
        /// A right click on a data cell makes it current and opens popDataBase there. A left click
        /// on any row makes it current and refreshes the connected items.
        /// </summary>
        private void dgvData_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
                {
                    dgvData.CurrentCell = dgvData[e.ColumnIndex, e.RowIndex];
                    // e.X and e.Y are relative to the clicked cell, so they are added to the
                    // cell's rectangle origin to place the menu at the mouse within the grid.
                    Point pt = dgvData.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location;
                    popDataBase.Show(dgvData, pt.X + e.X, pt.Y + e.Y);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (e.RowIndex >= 0)
                {
                    if (e.ColumnIndex >= 0)
                    {
                        dgvData.CurrentCell = dgvData[e.ColumnIndex, e.RowIndex];
                    }
                    else
                    {
                        // A click on the row header (ColumnIndex -1) selects the row's first cell,
                        // because CurrentCell needs a real column.
                        dgvData.CurrentCell = dgvData[0, e.RowIndex];
                    }
                    ChangeGDbText();
                }
            }
        }
        /// <summary>
        /// Builds a font from the text toolbar: selected face, _fCurrentFontSize in points, and
        /// whichever of bold, italic and underline are checked, combined as flags.
        /// </summary>
        private Font GetDbFont()
        {
            string strFontName = tsbTextFontNameCmb.SelectedItem.ToString();
            float fFontSize = _fCurrentFontSize;
            FontStyle fontStyle = FontStyle.Regular;
            if (tsbTextBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }
            if (tsbTextUnderLine.Checked)
            {
                fontStyle |= FontStyle.Underline;
            }
            return new Font(strFontName, fFontSize, fontStyle, GraphicsUnit.Point, 4);
        }
        /// <summary>
        /// Same as the parameterless overload, but the given size is scaled by 1.2, so 10 becomes
        /// 12 points.
        /// </summary>
        private Font GetDbFont(float fFontSize)
        {
            string strFontName = tsbTextFontNameCmb.SelectedItem.ToString();
            FontStyle fontStyle = FontStyle.Regular;
            if (tsbTextBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }
            if (tsbTextUnderLine.Checked)
            {
                fontStyle |= FontStyle.Underline;
            }
            return new Font(strFontName, fFontSize * 1.2f, fontStyle, GraphicsUnit.Point, 4);
        }
        /// <summary>
        /// Creates a new GDbText from the grid's current row at the current page's top-left margin
        /// and adds it to _gItems.
        /// </summary>
        private void popDbText_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = dgvData.CurrentRow;
            // The item gets at most as many lines as GetMaxRowCnt allows for the page width. With
            // a limit of 5 and a row of 8 cells, only the first 5 columns are used.
            int nMaxRow = Math.Min(GetMaxRowCnt((int)(_pgSetup.PageSize.Width)), row.Cells.Count);
            string[] strText = new string[nMaxRow];
            if (tsbDbCaptionCmb.SelectedIndex == 0)
            {
                for (int i = 0; i < nMaxRow; ++i)
                {
                    strText[i] = row.Cells[i].Value.ToString();
                }
            }
            else
            {
                for (int i = 0; i < nMaxRow; ++i)
                {
                    strText[i] = dgvData.Columns[i].Name + @"：" + row.Cells[i].Value.ToString();
                }
            }

            GPageItem g1 = _pageItems[_nCurrentPage] as GPageItem;
            // The position is computed as float and cast to int after adding 0.5, which rounds to
            // the nearest whole unit for non-negative values.
            GDbText gText = new GDbText(strText,
                            new PointF(
                                (int)(g1.Offset.X + g1.AppendWidth + _pgSetup.PageMargin.fLeft * 4 + 0.5f),
                                (int)(g1.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5f)),
                            GetDbFont(GetMaxFontSize(nMaxRow, (int)(_pgSetup.PageSize.Width))));

            if (tsbDbCaptionCmb.SelectedIndex == 0)
            {
                gText.HasTitle = false;
            }
            else
            {
                gText.HasTitle = true;
            }
            // The item keeps the source row index, the same value ChangeGDbText later passes to
            // SetText.
            gText.RowIndex = row.Index;
            _gItems.Add(gText);

            pnlView.Invalidate(RegionToClient(gText.GetRgn()));
        }

        /// <summary>
        /// Refits the font of each selected DBTEXT item to its own row count and the page width. If
        /// GetMaxFontSize throws, items already handled keep their new font and the method returns
        /// without repainting.
        /// </summary>
        private void popDbEditItemFont_Click(object sender, EventArgs e)
        {
            Region rgn = new Region();
            foreach (GBase item in _selectedItems)
            {
                if (item.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText g = (GDbText)item;
                    rgn.Union(g.GetRgn());
                    try
                    {
                        g.SetFont(GetDbFont(GetMaxFontSize(g.RowCnt, (int)(_pgSetup.PageSize.Width))));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                    rgn.Union(g.GetRgn());
                }
            }
            // The view region and preview are refreshed here only when UpdataPageLen returns
            // false; the edit handlers below follow the same pattern.
            if (!UpdataPageLen())
            {
                pnlView.Invalidate(RegionToClient(rgn));
                RefreshPreview(_nCurrentPage);
            }
        }
        /// <summary>
        /// Calls AutoAdjust on each selected DBTEXT item, collecting its region before and after so
        /// the repaint covers both.
        /// </summary>
        private void popDbEditAuto_Click(object sender, EventArgs e)
        {
            Region rgn = new Region();
            foreach (GBase item in _selectedItems)
            {
                if (item.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText g = (GDbText)item;
                    rgn.Union(g.GetRgn());
                    g.AutoAdjust();
                    rgn.Union(g.GetRgn());
                }
            }
            if (!UpdataPageLen())
            {
                pnlView.Invalidate(RegionToClient(rgn));
                RefreshPreview(_nCurrentPage);
            }
        }
        /// <summary>
        /// Builds one rectangle per sub-page: location plus _ptMargin, with the sub-page's valid
        /// size. Each selected DBTEXT item is then spread into the first rectangle its bound
        /// intersects.
        /// </summary>
        private void popDbEditDisperse_Click(object sender, EventArgs e)
        {
            List<RectangleF> r = new List<RectangleF>();
            SizeF sz = _pgSetup.GetSubPageValidSize();
            for (int i = 0; i < _pgSetup.SubPageCount; ++i)
            {
                PointF pt = _pgSetup.GetSubPageLocation(i);
                pt.X += _ptMargin.X;
                pt.Y += _ptMargin.Y;
                r.Add(new RectangleF(pt, sz));
            }
            Region rgn = new Region();
            foreach (GBase item in _selectedItems)
            {
                if (item.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText g = (GDbText)item;
                    rgn.Union(g.GetRgn());
                    foreach (RectangleF rc in r)
                    {
                        // Only the first match is used, so an item straddling two sub-pages goes
                        // to the one with the lower index. An item touching none is left
                        // unchanged.
                        if (rc.IntersectsWith(g.GetBound()))
                        {
                            g.Disperse(rc);
                            break;
                        }
                    }
                    rgn.Union(g.GetRgn());
                }
            }
            if (!UpdataPageLen())
            {
                pnlView.Invalidate(RegionToClient(rgn));
                RefreshPreview(_nCurrentPage);
            }
        }
        /// <summary>
        /// Refits every DBTEXT item on every page. Only the current page is invalidated on screen,
        /// but the preview of every page is rebuilt in page order.
        /// </summary>
        private void popDbEditFontAll_Click(object sender, EventArgs e)
        {
            Region rgn = new Region();
            for (int i = 0; i < _pageItems.Count; ++i)
            {
                GPageItem page = _pageItems[i] as GPageItem;
                if (i == _nCurrentPage)
                {
                    foreach (GBase item in page.GraphicsItems)
                    {
                        if (item.ObjectID == ObjectIDs.DBTEXT)
                        {
                            GDbText g = (GDbText)item;
                            g.SetFontAll(GetDbFont(GetMaxFontSize(g.RowCnt, (int)(_pgSetup.PageSize.Width))));
                            // Here the region is taken only after the change, unlike
                            // popDbEditFontCurrent_Click, which also takes it before.
                            rgn.Union(g.GetRgn());
                        }
                    }
                    if (!UpdataPageLen())
                    {
                        pnlView.Invalidate(RegionToClient(rgn));
                    }
                }
                else
                {
                    foreach (GBase item in page.GraphicsItems)
                    {
                        if (item.ObjectID == ObjectIDs.DBTEXT)
                        {
                            GDbText g = (GDbText)item;
                            g.SetFontAll(GetDbFont(GetMaxFontSize(g.RowCnt, (int)(_pgSetup.PageSize.Width))));
                        }
                    }
                }
                RefreshPreview(i);
            }
        }
        /// <summary>
        /// Same refit as popDbEditFontAll_Click but limited to the current page's items, with the
        /// region taken before and after each change.
        /// </summary>
        private void popDbEditFontCurrent_Click(object sender, EventArgs e)
        {
            Region rgn = new Region();
            GPageItem page = _pageItems[_nCurrentPage] as GPageItem;
            foreach (GBase item in page.GraphicsItems)
            {
                if (item.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText g = (GDbText)item;
                    rgn.Union(g.GetRgn());
                    g.SetFontAll(GetDbFont(GetMaxFontSize(g.RowCnt, (int)(_pgSetup.PageSize.Width))));
                    rgn.Union(g.GetRgn());
                }
            }
            if (!UpdataPageLen())
            {
                pnlView.Invalidate(RegionToClient(rgn));
                RefreshPreview(_nCurrentPage);
            }
        }
        /// <summary>
        /// Refits only the pages after the current one. Nothing on screen is invalidated, since
        /// those pages are not the one in view, but each of their previews is rebuilt.
        /// </summary>
        private void popDbEditFontBack_Click(object sender, EventArgs e)
        {
            for (int j = _nCurrentPage + 1; j < _pageItems.Count; ++j)
            {
                GPageItem page = _pageItems[j] as GPageItem;
                foreach (GBase item in page.GraphicsItems)
                {
                    if (item.ObjectID == ObjectIDs.DBTEXT)
                    {
                        GDbText g = (GDbText)item;
                        g.SetFontAll(GetDbFont(GetMaxFontSize(g.RowCnt, (int)(_pgSetup.PageSize.Width))));
                    }
                }
                RefreshPreview(j);
            }
        }

        /// <summary>
        /// Switches connected DBTEXT items between value-only and captioned text, then re-sends the
        /// current row through ChangeGDbText. When _dbConnection is null nothing changes.
        /// </summary>
        private void tsbDbCaptionCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_dbConnection == null)
                return;
            bool bTitle = false;
            if (tsbDbCaptionCmb.SelectedIndex == 0)
            {
                bTitle = false;
            }
            else
            {
                bTitle = true;
            }
            for (int i = 0; i < _gItems.Count; ++i)
            {
                GBase g = _gItems[i] as GBase;
                if (g.ObjectID == ObjectIDs.DBTEXT)
                {
                    GDbText dbText = g as GDbText;
                    if (dbText.IsConnected)
                    {
                        dbText.HasTitle = bTitle;
                    }
                }
            }
            ChangeGDbText();
        }

        private void popDbBarcode_Click(object sender, EventArgs e)
        {
            _ = dgvData.CurrentCell;
        }

        /// <summary>
        /// Toolbar alias for the Disconnect menu item; it passes null sender and args, which that
        /// handler does not use.
        /// </summary>
        private void tsbDbDisconnect_Click(object sender, EventArgs e)
        {
            mniFileDbDisconnect_Click(null, null);
        }

        /// <summary>
        /// 切换为单宽
        /// </summary>
        private void tsbToolsText_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Checked on the toolbar buttons below raises this handler again; the flag
            // makes those nested calls return at once.
            if (_bInitializing)
                return;
            _bInitializing = true;
            tsbToolsText.Checked = true;
            tsbToolsDLText.Checked = false;
            _bInitializing = false;
            // Only text with at least two rows is converted. On a single-row text the click just
            // updates the buttons and repaints.
            if (_curGText != null && _curGText.RowCount >= 2)
            {
                Region rc = _curGText.GetRgn();
                TFont ft = CurrentFont();
                _curGText.ChangeToSingleLine(ft);
                
                // After conversion, the first row of each paragraph is scanned. Every character
                // whose subsup is non-zero is selected together with the character before it, then
                // bold and one third of the toolbar size are applied to that selection; with a
                // 12-point toolbar size that is 4.
                for (int i = 0; i < _curGText.paragraphitem.Count;i++)
                {
                    for (int j = 0; j < _curGText.paragraphitem[i]._rowItems[0]._charItems.Count; j++)
                    {
                        if (_curGText.paragraphitem[i]._rowItems[0]._charItems[j].subsup!=0)
                        {
                            _curGText._urSelectedRange.StartSubIndex = j-1;
                            _curGText._urSelectedRange.EndSubIndex   = j;
                            _curGText._urSelectedRange.StartParagraphIndex = i;
                            _curGText._urSelectedRange.EndParagraphIndex = i;
                            _curGText._urSelectedRange.StartRowIndex = 0;
                            _curGText._urSelectedRange.EndRowIndex = 0;
                            _curGText.FontSize = ft.FontSize/3;
                            _curGText.FontBold = true;
                        }
                    }
                }

                rc.Union(_curGText.GetRgn());
                pnlView.Invalidate(RegionToClient(rc));
                RealignText();
                GText_FontCallBack(_curGText.CurrentFont);
                // _curGText is checked again because RealignText or GText_FontCallBack may clear
                // it.
                if (_curGText != null)
                    _curGText.ReFocus();
            }
            pnlView.Invalidate();
        }
        /// <summary>
        /// 切换为倍宽
        /// </summary>
        private void tsbToolsDLText_Click(object sender, EventArgs e)
        {
            if (_bInitializing)
                return;
            _bInitializing = true;
            tsbToolsDLText.Checked = true;
            tsbToolsText.Checked = false;
            _bInitializing = false;
            // Converts only text that currently has exactly one row. Its font size is first fitted
            // to GetRowCountSet rows across the page width.
            if (_curGText != null && _curGText.RowCount == 1)
            {
                Region rc = _curGText.GetRgn();
                TFont ft = CurrentFont();
                try
                {
                    ft.FontSize = GetMaxFontSize(GetRowCountSet(), (int)(_pgSetup.PageSize.Width));
                }
                catch (Exception e1)
                {
                    // If the size cannot be computed, the message is shown and nothing is
                    // converted, but the buttons stay switched to double width.
                    MessageBox.Show(e1.Message);
                    return;
                }
                // The fitted size is also stored for the current page in GText.RecordFont, a
                // static array indexed by page.
                GText.RecordFont[_nCurrentPage].FontSize = ft.FontSize;
                _curGText.ChangeToDoubleLine(ft);
                // Same sub/superscript pass as in tsbToolsText_CheckedChanged, using the fitted
                // size, so a fitted 18 gives 6 for marked characters.
                for (int i = 0; i < _curGText.paragraphitem.Count; i++)
                {
                    for (int j = 0; j < _curGText.paragraphitem[i]._rowItems[0]._charItems.Count; j++)
                    {
                        if (_curGText.paragraphitem[i]._rowItems[0]._charItems[j].subsup != 0)
                        {
                            _curGText._urSelectedRange.StartSubIndex = j - 1;
                            _curGText._urSelectedRange.EndSubIndex = j;
                            _curGText._urSelectedRange.StartParagraphIndex = i;
                            _curGText._urSelectedRange.EndParagraphIndex = i;
                            _curGText._urSelectedRange.StartRowIndex = 0;
                            _curGText._urSelectedRange.EndRowIndex = 0;
                            _curGText.FontSize = ft.FontSize/3;
                            _curGText.FontBold = true;
                        }
                    }
                }

                rc.Union(_curGText.GetRgn());
                pnlView.Invalidate(RegionToClient(rc));
                RealignText();
                GText_FontCallBack(ft);
            }
            pnlView.Invalidate();
        }

        /// <summary>
        /// 统一按钮处理
        /// </summary>
        private void TlsCommonButton_Click(object sender, EventArgs e)
        {
            // One handler serves every common toolbar button. The sender is cast and compared by
            // reference to each button, and the matching menu handler is forwarded with null
            // arguments. A button matching none only repaints.
            ToolStripButton button = (ToolStripButton)sender;
            if (button == tsbComNew)
            {
                mniFileNew_Click(null, null);
            }
            else if (button == tsbComOpen)
            {
                mniFileOpen_Click(null, null);
            }
            else if (button == tsbComSave)
            {
                mniFileSave_Click(null, null);
            }
            else if (button == tsbComPrint)
            {
                mniFilePrint_Click(null, null);
            }
            else if (button == tsbComPreview)
            {
                mniFilePreview_Click(null, null);
            }
            else if (button == tsbComCut)
            {
                mniEditCut_Click(null, null);
            }
            else if (button == tsbComCopy)
            {
                mniEditCopy_Click(null, null);
            }
            else if (button == tsbComPaste)
            {
                mniEditPaste_Click(null, null);
            }
            else if (button == tsbComHelp)
            {
                mniHelpHelp_Click(null, null);
            }
            else if (button == tsbComUndo)
            {
                mniEditUndo_Click(null, null);
            }
            else if (button == tsbComRedo)
            {
                mniEditRedo_Click(null, null);
            }
            pnlView.Invalidate();
        }
        private void tsbComZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            float fZoom = 0;
            int nIndex = tsbComZoom.SelectedIndex;
            // Maps combo positions to zoom factors: index 0 is 5x, 3 is 1x and 7 is 0.1x. Any
            // other index, including -1 for no selection, falls back to 1.
            switch (nIndex)
            {
                case 0:
                    fZoom = 5;
                    break;
                case 1:
                    fZoom = 2;
                    break;
                case 2:
                    fZoom = 1.5f;
                    break;
                case 3:
                    fZoom = 1;
                    break;
                case 4:
                    fZoom = 0.75f;
                    break;
                case 5:
                    fZoom = 0.5f;
                    break;
                case 6:
                    fZoom = 0.25f;
                    break;
                case 7:
                    fZoom = 0.1f;
                    break;
                default:
                    fZoom = 1;
                    break;
            }
            // An unchanged factor returns early, so re-selecting the same entry does not rezoom
            // every item or reset the scroll range.
            if (fZoom == _fZoom)
                return;
            _fZoom = fZoom;
            pnlView.Invalidate();
            _ruler.Zoom = _fZoom;
            // Zoom is applied to the items of every page, not only the visible one, so switching
            // pages later needs no rezoom.
            foreach (GPageItem item in _pageItems)
            {
                foreach (GBase item1 in item.GraphicsItems)
                {
                    item1.Zoom(_fZoom);
                }
            }
            // The scroll range is reset after the items are rezoomed, and focus is returned to the
            // drawing view so keyboard input goes to the layout, not the combo box.
            ResetViewScrollRang();
            SetFocus2View();
            pnlView.Invalidate();
        }
    }
}
