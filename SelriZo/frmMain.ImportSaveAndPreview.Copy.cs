/*
 * Imports spreadsheet rows into label pages as text items or CODE128 barcodes, writes the page
 * list to a binary document file, reports unsaved edits by comparing against a snapshot, finds
 * attached printers, and builds an expanded preview list before printing. Import, save and preview
 * all read per-page static lists on GText and RowItem, indexed by page, that sit beside
 * _pageItems. Both save paths copy those lists into each page item, serialize _pageItems, and then
 * replace _pgSetup_Before and _pageItems_Before with copies. ChangeFile, CheckPGsetup and
 * CheckPageItems later compare the live state with that snapshot. A confirmed preview passes its
 * expanded list, together with the devices found by EnumerateDevs, to the print dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

using PageSetup;
using PrintSetup;
using MyGraphics;
using ElnoRa;
using FileTypeRegist;
using EOrbitSoftware.SevenZip;
using SPDATA;
using NPOI.XSSF.UserModel;

namespace SelriZo
{
	public partial class frmMain : Form
	{
        #region 导入excel
        /// <summary>
        /// The zoom index is set before any check or dialog, so even a cancelled import leaves the
        /// zoom combo at index 3.
        /// </summary>
        private void mniFileImport_Click(object sender, EventArgs e)
        {
                //设置导入excel缩放比
                tsbComZoom.SelectedIndex = 3;

                // ControlImportExcel is cleared before mniFileNew_Click runs. If it is still false
                // after that call, the import stops here, so a new-document step that does not
                // complete also ends the import.
                ControlImportExcel = false;
                // When CheckGapPage returns true for the current page, a new document is started
                // before the spreadsheet is chosen.
                if (CheckGapPage(_nCurrentPage))
                {
                    mniFileNew_Click(null, null);
                    if (!ControlImportExcel)
                    {
                        return;
                    }
                }
                // A cancelled file dialog returns with nothing imported; only the zoom change and
                // any new document remain.
                if (openExcelFile.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                #region 导入Excel显示对话框实例化
                // The chosen path, current font, page setup, real page size, margin and offset are
                // passed in. The dialog hands back GTextItems, Maximum and the option buttons that
                // the code below reads.
                string FilePatch_ = openExcelFile.FileName;
                frmImportExcel FormShow = new frmImportExcel();
                FormShow.Language = Language; //语言对话框赋值
                FormShow.FilePatch = FilePatch_;//返回文件路径
                FormShow.TextFont = CurrentFontForExcel();//返回字体属性
                FormShow.PageSetup = _pgSetup;//返回标签纸参数
                FormShow.PageSize = _pgSetup.GetRealPageSeizeInPoint();//返回标签纸尺寸
                FormShow.PageMargin = _ptMargin;//返回页边距属性
                FormShow.PageOffset = _ptOffset;//返回标签起点
                #endregion
                // All placement below runs only when the import dialog is confirmed. A cancelled
                // dialog still reaches the view refresh and the select-tool reset at the end of
                // the method.
                if (FormShow.ShowDialog(this) == DialogResult.OK)
                {
                    // The element combo is set to index 2 while items are placed; the text branch
                    // sets it to 1 once the loop is done.
                    cb_decorate.SelectedIndex = 2;// 图元选择下拉菜单状态设置
                    tsbTextVertical.Checked = false; //文字旋转设置

                    // g is reused on every pass. In the text branch it holds the current imported
                    // item; in the barcode branch it holds the last text item found on a page.
                    GText g = null; //用于设置该组标签绘制的边线的

                    // pageSize is read once, before the loop replaces _pgSetup. Every imported
                    // item therefore gets this same PageValidSize, even though _pgSetup changes to
                    // each target page's setup.
                    SizeF pageSize = _pgSetup.GetRealPageSeizeInPoint();//返回标签纸尺寸

                    //判断选择导入的行数是否大于原有的标签共计行数，如果大于则新建页面
                    int reservePage = _nMaxPageCnt - _nCurrentPage;
                    // When the import has more rows than pages remain after the current one, extra
                    // page rows are added first so that _pageItems[i + iStart] below is in range.
                    if (FormShow.Maximum > reservePage)//FormShow.Maximum//选择导入的excel的行数
                    {
                        // Example: with _nMaxPageCnt 10, _nCurrentPage 7 and Maximum 5,
                        // reservePage is 3, and UpdatePageRow is called with 2.
                        int addLength = FormShow.Maximum - reservePage;
                        UpdatePageRow(addLength);
                    }
                    #region 向标签页面大小的矩形空间赋值
                    // Row i of the import goes to page iStart + i, so consecutive rows fill
                    // consecutive pages.
                    int iStart = _nCurrentPage;//记录当前页的索引值，改进后，会有几行写入几个
                    // Both branches loop over itemcount, the number of text items the dialog
                    // produced. That count, not Maximum, decides how many pages are touched.
                    int itemcount = FormShow.GTextItems.Count;
                    if (FormShow.rbnText.Checked)//一行(一信息头内容)对应一个矩形元素
                    {
                        for (int i = 0; i < itemcount; i++)
                        {
                            // Imported rows fill pages in order starting at the current page, one
                            // text item per page.
                            GPageItem gp = (GPageItem)_pageItems[i + iStart];               //获取标签页面 //返回PageItems中子页面的页码

                            // _pgSetup becomes a clone of each target page's setup with AutoLength
                            // switched on. Length changes below act on that page's setup and are
                            // written back with a fresh clone. After the loop, _pgSetup holds the
                            // setup of the last imported page.
                            _pgSetup = gp.PageSetup.Clone();//返回标签页面大小的矩形
                            _pgSetup.AutoLength = true;

                            // The item placed on the page is the dialog's own object, not a copy.
                            g = FormShow.GTextItems[i];//返回文本编辑属性

                            // 为了不改写_pgsetup文件，暂时写成这种方式
                            try
                            {
                                // Font names and sizes are kept in the static GText.RecordFont
                                // list indexed by page; an index outside it aborts the whole
                                // import after the message, leaving earlier rows already placed.
                                g.FamilyName = GText.RecordFont[i + iStart].FamilyName;//载入excel时，若超出图形编辑器中的原始字数长度，则按原始矩形大小显示，字体属性按默认处理，见下
                            }
                            catch (Exception ex)
                            {
                                // Returning here also skips SetCurrentPage, the view refresh and
                                // the select-tool reset at the end of the method.
                                MessageBox.Show(ex.Message);
                                return;
                            }
                            try
                            {

                                // The copy runs the other way here. The imported font size is
                                // written into the per-page record, while the family name was
                                // taken from the record into the item. The saved font list
                                // therefore follows the imported size.
                                GText.RecordFont[i + iStart].FontSize = g.FontSize;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                return;
                            }
                            // 设置标签位置
                            g.Position = new Point((Int32)(gp.Offset.X + gp.AppendWidth + gp.PageSize.Width / 2),
                                                    (Int32)gp.Offset.Y + 4);     //排版XP
                            // The page offset uses the same horizontal origin as Position above:
                            // the page's offset plus AppendWidth. Position starts at the page's
                            // horizontal middle, 4 below the page's top offset, and is truncated
                            // to whole numbers.
                            g.PageOffset = new PointF(gp.Offset.X + gp.AppendWidth, gp.Offset.Y);                            //标签页面大小的矩形的页面偏移量
                            g.PageMargin = gp.PageMargin;                                                                    //标签页边距
                            // This is the valid size captured before the loop, not the size of
                            // this page's own setup.
                            g.PageValidSize = pageSize;                                                                      //标签页面大小的矩形的可用矩形区域


                            // 页面添加元素
                            if (gp.GraphicsItems.Count == 0 || !HasTextItem(gp))//标签矩形下无元素或者无文本图元属性矩形
                            {
                                // This branch runs when the page has no text item, so any non-text
                                // graphics already on the page are kept and the new text is added
                                // beside them.
                                int length = g.Width;

                                // A text wider than the usable page area lengthens the label; the
                                // extra width is divided by 4 before adding to the length, and 0.5
                                // rounds up.
                                if (gp.PageValidSize.Width < length)
                                {
                                    // Example: with autolen 30, autoreallen 100 and a text width
                                    // of 180, the length becomes 30 + 80 / 4 + 0.5 = 50.5.
                                    _pgSetup.PageSize.Length = (float)autolen +
                                                                (length - autoreallen) / 4f + 0.5f;
                                    // The page gets its own clone, so it is not affected when the
                                    // next iteration replaces _pgSetup.
                                    gp.PageSetup = _pgSetup.Clone();

                                    // Marks this page as auto-length so the flag is written into
                                    // the document on save.
                                    RowItem.selectauto[i + iStart] = 1;
                                }
                                // With Position as set above, the horizontal move is about minus
                                // half the text width; a width of 40 gives -20. The vertical move
                                // is (page height - text height) / 2 - 4 + 0.5, truncated; a page
                                // height of 60 and text height of 20 give 16.
                                if (g.textalign == TextAlign.Center) // 居中
                                {

                                    // EndDrag takes a displacement, so the target position minus
                                    // the current Position moves the text to the page centre; 0.5
                                    // rounds the vertical offset.
                                    g.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - g.Width) / 2 -
                                                    g.Position.X),
                                              (int)(gp.Offset.Y + (gp.PageSize.Height - g.Height) / 2f - g.Position.Y +
                                                    0.5f));
                                }
                                else if (g.textalign == TextAlign.Left) // 左对齐
                                {
                                    // Double-line text has both offset widths reset to 0 only when
                                    // it is left aligned; centred text keeps its offsets.
                                    if (g.isDline)
                                    {
                                        g.doublelineOffsetWidth[0] = 0;
                                        g.doublelineOffsetWidth[1] = 0;
                                    }
                                    // Left alignment keeps the horizontal position and only
                                    // centres vertically.
                                    g.EndDrag(0, (int)(gp.Offset.Y + (gp.PageSize.Height - g.Height) / 2f - g.Position.Y +
                                                0.5f));
                                }
                                // The import flag is set before the item joins the page, so the
                                // page never holds an imported item without it.
                                g.InportDobline = true;  //导入excel，带双线属性的字，需要赋值 XP
                                gp.GraphicsItems.Add(g);
                                // AutoPage runs after the item is added, so it sees the page's new
                                // content.
                                AutoPage(i + iStart);

                            }
                            else
                            {
                                // This branch runs when the page already has a text item. All of
                                // its graphics, text and non-text alike, are removed before the
                                // imported text is placed.
                                int length = g.Width;

                                if (gp.PageValidSize.Width < length)
                                {
                                    // Here the length grows from its current value rather than
                                    // from autolen. Example: a width of 180, autoreallen 20 and a
                                    // valid width of 100 add 60 / 4 + 0.5 = 15.5.
                                    _pgSetup.PageSize.Length = _pgSetup.PageSize.Length
                                                                + (float)(length - autoreallen - gp.PageValidSize.Width) / 4
                                                                + 0.5f;
                                    gp.PageSetup = _pgSetup.Clone();//返回标签页面大小的矩形         
                                    RowItem.selectauto[i + iStart] = 1;
                                }
                                //清除元素
                                gp.GraphicsItems.Clear();
                                // Alignment works as in the first branch. Because the page was
                                // just emptied, the imported text is the only graphic left on it.
                                if (g.textalign == TextAlign.Center) // 居中
                                {

                                    g.EndDrag((int)(gp.Offset.X + gp.AppendWidth + (gp.PageSize.Width - g.Width) / 2 -
                                                    g.Position.X),
                                              (int)(gp.Offset.Y + (gp.PageSize.Height - g.Height) / 2f - g.Position.Y +
                                                    0.5f));
                                }
                                else if (g.textalign == TextAlign.Left) // 左对齐
                                {
                                    if (g.isDline)
                                    {
                                        g.doublelineOffsetWidth[0] = 0;
                                        g.doublelineOffsetWidth[1] = 0;
                                    }
                                    g.EndDrag(0, (int)(gp.Offset.Y + (gp.PageSize.Height - g.Height) / 2f - g.Position.Y +
                                                0.5f));
                                }
                                g.InportDobline = true;
                                gp.GraphicsItems.Add(g);
                                // AutoPage is called for the same page index as in the other
                                // branch, after the add.
                                AutoPage(i + iStart);
                            }

                            // When a text item is being edited, its page is invalidated and focus
                            // is restored after every imported row.
                            if (_curGText != null)
                            {
                                _curGText.InvalidatePage();
                                _curGText.ReFocus();
                            }

                        }
                        // 改变图元选择下来菜单值
                        cb_decorate.SelectedIndex = 1;
                        // After the loop the view returns to the first imported page, not the
                        // last.
                        SetCurrentPage(iStart);
                    }
                    #endregion
                    #region 导入条码功能
                    //导入条码重建

                    else if (FormShow.rbnBarCode.Checked)
                    {
                        float x = 0;//字符串最大的宽度
                        for (int i = 0; i < itemcount; i++)
                        {
                            // Each row gets a new barcode object that is added to its page at the
                            // end of the pass.
                            BarCode BarCodeNew = new BarCode();
                            // Row i goes to page _nCurrentPage + i. The UpdatePageRow step above
                            // applies to this branch as well, so the page rows exist before the
                            // loop.
                            GPageItem gp = (GPageItem)_pageItems[_nCurrentPage + i];//标签矩形区域

                            // Every text item already on the page is switched to left alignment as
                            // a side effect, and its right edge after that change feeds x.
                            foreach (GBase gg in ((GPageItem)_pageItems[_nCurrentPage + i]).GraphicsItems)//循环标签矩形区域
                            {
                                if (gg.ObjectID == ObjectIDs.Text)//如果为文字图元
                                {
                                    g = (GText)gg;//转成图元对象
                                    g.SetTextAlign(TextAlign.Left);//左对齐
                                    x = Math.Max(x, g.GetBound().Right);//求出最大宽度的值
                                }
                            }
                            //赋值条码数据
                            BarCodeNew.Symbology = BarCodeSet.BarCodeSymbology.CODE128;
                            // Rows whose first paragraph is not valid CODE128 data are skipped and
                            // their page gets no barcode.
                            if (!( BarCodeNew.IsValidText(FormShow.GTextItems[i].paragraphitem[0].ToString())))
                            {
                                continue;
                            }
                            // Only the first paragraph of the imported text becomes barcode data;
                            // any further paragraphs are ignored.
                            BarCodeNew.CodeData = FormShow.GTextItems[i].paragraphitem[0].ToString();
                            //初始化变量
                            frmBarCode bar_code = new frmBarCode();


                            //设置条码format
                            if (FormShow.radioButton3.Checked)
                            {
                                // Each size option pairs a module width with the label length
                                // shown in nudLength; the last value set wins because the same
                                // control is written for every row.
                                BarCodeNew.Module = 3.2f;
                                nudLength.Value = 85;
                            }
                            else if (FormShow.radioButton4.Checked)
                            {
                                BarCodeNew.Module = 2.2f;
                                nudLength.Value = 61;
                            }
                            else if (FormShow.radioButton5.Checked)
                            {
                                BarCodeNew.Module = 1.4f;
                                nudLength.Value = 42;
                            }
                            else
                            {
                                // When none of the three size options is chosen, the smallest
                                // module of 1 with length 32 is the default.
                                BarCodeNew.Module = 1f;
                                nudLength.Value = 32;
                            }
                            //赋值条码重建input
                            bar_code.BarCodeInput = BarCodeNew;
                            bar_code.PageSetup = _pgSetup.Clone();//返回标签页面大小的矩形
                            // The height is the page's valid height less 2.5, truncated. A valid
                            // height of 40.8 gives 38.
                            BarCodeNew.Height = (Int32)(gp.PageValidSize.Height-2.5f);//高度
                            // PrepareDatas runs only after symbology, data, module and height have
                            // all been assigned.
                            BarCodeNew.PrepareDatas();
                            // pt starts at the sub-page location plus the page rectangle offset.
                            // The X part is then overwritten with x + 1, so only the Y sum
                            // survives: the bar sits one unit right of the widest text edge and
                            // one unit below the page rectangle's top.
                            PointF pt = _pgSetup.GetSubPageLocation(_nCurrentPage + i);//获取矩形点
                            //赋值
                            pt.Y = pt.Y + (gp.PageRect.Y + 1f);
                            pt.X = pt.X + gp.PageRect.X;

                            // 设置条码图元左边的偏移量
                            pt.X = x + 1;
                            //赋值条码图元偏移量
                            BarCodeNew.Position = pt;
                            // The barcode is left unselected and scaled to the current zoom _fZoom
                            // before it joins the page's graphics.
                            BarCodeNew.IsSelected = false;
                            //鼠标缩放
                            BarCodeNew.Zoom(_fZoom);

                            //添加至标签元素列表
                            gp.GraphicsItems.Add(BarCodeNew);
                        }
                    }
                    #endregion
                }
                // Reached on every path through the method except the early returns, including a
                // cancelled import dialog.
                pnlView.Invalidate();
                rb_select.Checked = true;
        }
        //通过循环序列判断导入条目的是否有文本图元，有返回true,否则返回false
        private bool HasTextItem(GPageItem gp)
        {
            // Returns true at the first text item. An empty page returns false, which is why the
            // import also checks the count.
            foreach (GBase gg in gp.GraphicsItems)
            {
                if (gg.ObjectID == ObjectIDs.Text)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The success flag from SaveFile is not used here; failures are shown inside SaveFile.
        /// </summary>
        private void mniFileSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }

        private void mniFileSaveAs_Click(object sender, System.EventArgs e)
        {
            // Only the two known language values set a title; any other value keeps the dialog's
            // previous title.
            if (Language == LanguageDef.LAN_CHS)
            {
                saveFileDialog.Title = "另存为";
            }
            else if (Language == LanguageDef.LAN_EN)
            { 
                saveFileDialog.Title = "Save As";
            }

            // An empty path marks a document never saved. For a path with no backslash,
            // LastIndexOf gives -1, so the whole path is proposed.
            if (_strFullDocPath != "")
            {
               // Only the file name part is proposed, so the dialog opens in its own directory.
               saveFileDialog.FileName = _strFullDocPath.Substring( _strFullDocPath.LastIndexOf("\\") + 1);
            }

            // Cancelling leaves the document path and the snapshot unchanged.
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // 保存之后赋值新的路径
            _strFullDocPath = saveFileDialog.FileName;

            // The new path is stored before the write starts, so a failed write still leaves it as
            // the document path.
            try
            {
                // TrimToSize drops spare capacity from the list before it is serialized.
                _pageItems.TrimToSize();
                foreach (GPageItem pageItem in _pageItems)
                {
                    // Each per-page list is read at pageItem.Index. An index outside any list
                    // throws before the file is opened, so the catch reports it and the file on
                    // disk is not recreated.
                    pageItem.IsAuto = 0;
                    //自动宽度                   
                    pageItem.IsAuto = RowItem.selectauto[pageItem.Index];

                  
                    //重复打印
                    pageItem.RepRecord = GText.repeat_record[pageItem.Index];
                    //数字类型
                    pageItem.DigitType = GText.DigitTypeRecord[pageItem.Index];
                    //补充数字
                    pageItem.InsertZero.Clear();
                    // Per-page settings held in static lists indexed by page are copied into each
                    // page item, because only _pageItems is serialized.
                    pageItem.InsertZero = (ArrayList)GText.InsertZeroNum[pageItem.Index].Clone();
                    // InsertZero gets a cloned ArrayList, so later changes to the static list do
                    // not reach the page item. NupCount and RecordFont are assigned directly.
                    pageItem.NupCount = GText.nupcountvalue[pageItem.Index];
                    //记录字体集合
                    pageItem.RecordFont = GText.RecordFont[pageItem.Index];
                    pageItem.GraphicsItems.TrimToSize();

                }
                // Any stream still open from earlier is closed before the same path is reopened.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }

                // FileMode.Create creates the file or truncates an existing one before the three
                // objects are written.
                _fsCurrentFile = new FileStream(_strFullDocPath, FileMode.Create);
                BinaryFormatter formater = new BinaryFormatter();
                // Write order is GUID, version number, then the page list; a reader must read them
                // back in the same order.
                formater.Serialize(_fsCurrentFile, FILE_GUID);
                formater.Serialize(_fsCurrentFile, FILE_VERSION_NUMBER);
                formater.Serialize(_fsCurrentFile, _pageItems);
                _fsCurrentFile.Flush();

                // The snapshot taken after a successful write is the baseline ChangeFile compares
                // against to detect unsaved edits.
                _pgSetup_Before = _pgSetup.Clone();
                // The snapshot is rebuilt with Copy for every page, so later edits to live pages
                // do not change the baseline.
                _pageItems_Before.Clear();
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    GPageItem gp = new GPageItem();
                    gp = ((GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gp);
                }

                // 保存之后重新赋值新的界面标题
                if (Language == LanguageDef.LAN_CHS)
                {
                    // The title is the name between the last backslash and the last dot; a path
                    // with no dot after the last backslash gives a negative length and throws.
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf('\\') + 1,
                                                            _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf('\\') - 1) + " - TP Editor";
                }
                else
                {
                    // Every language other than LAN_CHS gets this second title suffix.
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf('\\') + 1,
                                                            _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf('\\') - 1) + " - TP-E Editor";
                }

                // The stream is closed as soon as the write and the snapshot succeed.
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
                //保存不成功，清除数据
            catch (System.Exception ex)
            {
                // A failed save shows the exception text, and the snapshot keeps its previous
                // state.
                MessageBox.Show(ex.Message);

                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
            // Closes the stream on every path, including after the catch.
            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile.Dispose();
                _fsCurrentFile = null;
            }
        }
        /// <summary>
        /// 判断打开软件后修改部分
        /// </summary>
        #region
        private bool ChangeFile()
        {
            // True when either the label setup or any page differs from the snapshot taken at the
            // last save.
            if (CheckPGsetup()) return true;
            else if (CheckPageItems()) return true;
            else return false;
        }
        //1 判断标签设置是否修改false代表未修改
        private bool CheckPGsetup()
        {
            // Each listed setup field is compared with != against the snapshot, floats exactly,
            // and any single difference counts as a change. Setup fields not listed here are not
            // checked. The snapshot _pgSetup_Before has to be set before this runs.
            if (_pgSetup.PageSize.Name != _pgSetup_Before.PageSize.Name
                || _pgSetup.PageSize.Length != _pgSetup_Before.PageSize.Length
                || _pgSetup.PageSize.Width != _pgSetup_Before.PageSize.Width
                || _pgSetup.SubPageCount != _pgSetup_Before.SubPageCount
                || _pgSetup.PageMargin.fTop != _pgSetup_Before.PageMargin.fTop
                || _pgSetup.PageMargin.fBottom != _pgSetup_Before.PageMargin.fBottom
                || _pgSetup.PageMargin.fLeft != _pgSetup_Before.PageMargin.fLeft
                || _pgSetup.PageMargin.fRight != _pgSetup_Before.PageMargin.fRight
                || _pgSetup.PageDirection != _pgSetup_Before.PageDirection
                || _pgSetup.PagesLayout != _pgSetup_Before.PagesLayout
                || _pgSetup.MaterialType != _pgSetup_Before.MaterialType)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 2.判断标签图元是否修改 false代表未修改
        /// </summary>
        private bool CheckPageItems()
        {
            //标签长度不一致，肯定发生过修改
            if (_pageItems.Count != _pageItems_Before.Count) return true;

            //1 标签区域有差异
            for (int i = 0; i < _pageItems.Count; i++)
            {
                // The count check above guarantees that index i exists in both lists.
                GPageItem gp = (GPageItem)_pageItems[i];
                GPageItem gp_b = (GPageItem)_pageItems_Before[i];
                // Only the first Math.Min items of each page are compared, so an added or deleted
                // graphic at the end of a page is not reported as a change by this loop.
                if (!gp.MyEquals(gp, gp_b))
                {
                    return true;
                }

                // Example: a page with 3 graphics compared with a snapshot page that has 5 checks
                // indexes 0 to 2 only.
                int n = Math.Min(gp.GraphicsItems.Count, gp_b.GraphicsItems.Count);

                //2 标签图元对比
                for (int j = 0; j < n; j++)
                {
                    GBase g = (GBase)gp.GraphicsItems[j];
                    GBase g_b = (GBase)gp_b.GraphicsItems[j];
                    // Graphics are matched by position, so two graphics that swap places count as
                    // a change through their ObjectIDs.
                    if (g.ObjectID != g_b.ObjectID) return true;

                    // Each case casts both graphics to the same concrete type and compares them
                    // with that type's MyEquals. An ObjectID with no case here is compared only by
                    // its ID.
                    switch (g.ObjectID)
                    {
                        case ObjectIDs.BarCode:
                            GBarbola barcode = (GBarbola)g;
                            GBarbola barcode_b = (GBarbola)g_b;
                            if (!barcode.MyEquals(barcode, barcode_b)) return true;
                            break;
                        case ObjectIDs.BarCode2D:
                            GBarbolas barcode2 = (GBarbolas)g;
                            GBarbolas barcode2_b = (GBarbolas)g_b;
                            if (!barcode2.MyEquals(barcode2, barcode2_b)) return true;
                            break;
                        case ObjectIDs.Ellipse:
                            GEllipse ellipse = (GEllipse)g;
                            GEllipse ellipse_b = (GEllipse)g_b;
                            if (!ellipse.MyEquals(ellipse, ellipse_b)) return true;
                            break;
                        case ObjectIDs.FlowText:
                            GFlowText flowtext = (GFlowText)g;
                            GFlowText flowtext_b = (GFlowText)g_b;
                            if (!flowtext.MyEquals(flowtext, flowtext_b)) return true;
                            break;
                        case ObjectIDs.FreeLine:
                            GFreeLine freeline = (GFreeLine)g;
                            GFreeLine freeline_b = (GFreeLine)g_b;
                            if (!freeline.MyEquals(freeline, freeline_b)) return true;
                            break;
                        case ObjectIDs.Image:
                            GImage image = (GImage)g;
                            GImage image_b = (GImage)g_b;
                            if (!image.MyEquals(image, image_b)) return true;
                            break;
                        case ObjectIDs.Line:
                            Line line = (Line)g;
                            Line line_b = (Line)g_b;
                            if (!line.MyEquals(line, line_b)) return true;
                            break;
                        case ObjectIDs.PageFrame:
                            PageFrame pageframe = (PageFrame)g;
                            PageFrame pageframe_b = (PageFrame)g_b;
                            if (!pageframe.MyEquals(pageframe, pageframe_b)) return true;
                            break;
                        case ObjectIDs.Polygon:
                            GPolygon polygon = (GPolygon)g;
                            GPolygon polygon_b = (GPolygon)g_b;
                            if (!polygon.MyEquals(polygon, polygon_b)) return true;
                            break;
                        case ObjectIDs.QRCode:
                            GPortrait portrait = (GPortrait)g;
                            GPortrait portrait_b = (GPortrait)g_b;
                            if (!portrait.MyEquals(portrait, portrait_b)) return true;
                            break;
                        case ObjectIDs.Rect:
                            GRectangle rectangle = (GRectangle)g;
                            GRectangle rectangle_b = (GRectangle)g_b;
                            if (!rectangle.MyEquals(rectangle, rectangle_b)) return true;
                            break;
                        case ObjectIDs.Sign:
                            GSigns sign = (GSigns)g;
                            GSigns sign_b = (GSigns)g_b;
                            if (!sign.MyEquals(sign, sign_b)) return true;
                            break;
                        case ObjectIDs.Text:
                            GText text = (GText)g;
                            GText text_b = (GText)g_b;
                            // After the item-level compare, text is compared deeper by index:
                            // fonts, then paragraphs, their rows and each row's characters. The
                            // first difference returns true.
                            if (!text.MyEquals(text, text_b)) return true;

                            //主要用到判断标签文本中字数是否有修改
                            for (int k = 0; k < text.LSfontSet.Count; k++)
                            {
                                TFont font = (TFont)text.LSfontSet[k];
                                TFont font_b = (TFont)text_b.LSfontSet[k];
                                if (!font.MyEquals(font, font_b)) return true;
                            }
                            for (int k = 0; k < text.paragraphitem.Count; k++)
                            {
                                ParagraphItem Pitem = (ParagraphItem)text.paragraphitem[k];
                                ParagraphItem Pitem_b = (ParagraphItem)text_b.paragraphitem[k];
                                if (!Pitem.MyEquals(Pitem, Pitem_b)) return true;

                                for (int l = 0; l < Pitem.rowItems.Count; l++)
                                {
                                    RowItem _Ritem = (RowItem)Pitem.rowItems[l];
                                    RowItem _Ritem_b = (RowItem)Pitem_b.rowItems[l];
                                    if (!_Ritem.MyEquals(_Ritem, _Ritem_b)) return true;

                                    for (int m = 0; m < _Ritem.charItems.Count; m++)
                                    {
                                        CharItem _Witem = (CharItem)_Ritem.charItems[m];
                                        CharItem _Witme_b = (CharItem)_Ritem_b.charItems[m];
                                        if (!_Witem.MyEquals(_Witem, _Witme_b)) return true;


                                    }
                                }
                            }


                            break;

                    }
                }




            }
            // False only when the page count, every page, and every compared graphic and text part
            // match the snapshot.
            return false;
        }

        #endregion
        
        #region

        /// <summary>
        /// Setting Handled suppresses the key. Char.IsNumber accepts any Unicode number character,
        /// not only ASCII digits.
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, Enter (13) and Backspace (8) are accepted.
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != (char)13 && e.KeyChar != (char)8)
            {
                e.Handled = true;
            }
        }

        #region
        /// <summary>
        /// Returns true after a successful write. It returns false when the save dialog is
        /// cancelled or the write throws. The per-page copy, write order and snapshot follow the
        /// same steps as Save As.
        /// </summary>
        private bool SaveFile()
        {
            bool flag = true;

            if (Language == LanguageDef.LAN_CHS)
            {
                saveFileDialog.Title = "保存";
            }
            else if (Language == LanguageDef.LAN_EN)
            {
                saveFileDialog.Title = "Save";
            }

            // Only an unsaved document opens the dialog; a document with a path is written
            // straight back to it.
            if (_strFullDocPath == string.Empty)
            {
                // A new document proposes the window title up to its first hyphen as the file
                // name; a title with no hyphen makes Substring throw.
                saveFileDialog.FileName = this.Text.Substring(0, this.Text.IndexOf('-'));

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen path becomes the document path before any data is written.
                    _strFullDocPath = saveFileDialog.FileName;
                }
                else
                {
                    // Returning false lets callers treat a cancelled dialog like a failed save.
                    return false;
                }
            }

            try
            {

                // As in Save As, every page's Index has to be valid in each static list, or the
                // exception is caught before the file is opened.
                _pageItems.TrimToSize();
                foreach (GPageItem pageItem in _pageItems)
                {
                    pageItem.IsAuto = 0;
                    //自动宽度    
                    pageItem.IsAuto = RowItem.selectauto[pageItem.Index];
                    //重复打印
                    pageItem.RepRecord = GText.repeat_record[pageItem.Index];
                    //数字类型
                    pageItem.DigitType = GText.DigitTypeRecord[pageItem.Index];
                    //补充数字
                    pageItem.InsertZero.Clear();
                    pageItem.InsertZero = (ArrayList)GText.InsertZeroNum[pageItem.Index].Clone();
                    pageItem.NupCount = GText.nupcountvalue[pageItem.Index];
                    //字体
                    pageItem.RecordFont = GText.RecordFont[pageItem.Index];
                    
                    pageItem.GraphicsItems.TrimToSize();

                }
                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }

                // The document is recreated at its current path, overwriting the previous content.
                _fsCurrentFile = new FileStream(_strFullDocPath, FileMode.Create);
                BinaryFormatter formater = new BinaryFormatter();
                formater.Serialize(_fsCurrentFile, FILE_GUID);
                formater.Serialize(_fsCurrentFile, FILE_VERSION_NUMBER);
                formater.Serialize(_fsCurrentFile, _pageItems);
                _fsCurrentFile.Flush();

                // Refreshing the snapshot here makes ChangeFile report no changes right after a
                // successful save.
                _pgSetup_Before = _pgSetup.Clone();
                _pageItems_Before.Clear();
                for (int i = 0; i < _pageItems.Count; i++)
                {
                    GPageItem gp = new GPageItem();
                    gp = ((GPageItem)_pageItems[i]).Copy();
                    _pageItems_Before.Add(gp);
                }

                if (Language == LanguageDef.LAN_CHS)
                {
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf('\\') + 1,
                                                            _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf('\\') - 1) + " - TP Editor";
                }
                else
                {
                    this.Text = _strFullDocPath.Substring(_strFullDocPath.LastIndexOf('\\') + 1,
                                                            _strFullDocPath.LastIndexOf('.') - _strFullDocPath.LastIndexOf('\\') - 1) + " - TP-E Editor";
                }

                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);

                if (_fsCurrentFile != null)
                {
                    _fsCurrentFile.Close();
                    _fsCurrentFile.Dispose();
                    _fsCurrentFile = null;
                }
                // The exception is shown and false is returned; the snapshot and title keep their
                // previous values.
                flag = false;
            }

            if (_fsCurrentFile != null)
            {
                _fsCurrentFile.Close();
                _fsCurrentFile.Dispose();
                _fsCurrentFile = null;
            }

            // Callers get true only when the whole try block completed.
            return flag;
        }

        /// <summary>
        /// Uses the form's current margin _ptMargin for the region.
        /// </summary>
        private Region GetPageSetupRgn(PageSetupInfo pgSetup)
        {
            return GetPageSetupRgn(pgSetup, _ptMargin);
        }

        private Region GetPageSetupRgn(PageSetupInfo pgSetup, PointF pfMargin)
        {
            // Uses GetPageSeizeInPoint, not the real page size used during import. Example: a 200
            // by 100 page with margin (10, 5) gives a region of 213 by 108 at the origin.
            SizeF pageSize = pgSetup.GetPageSeizeInPoint();

            // Adds the margin plus 3 points of slack to the page size so the region covers the
            // whole drawn page.
            pageSize.Width += pfMargin.X + 3;
            pageSize.Height += pfMargin.Y + 3;

            return new Region(new RectangleF(new Point(0, 0), pageSize));
        }

        #endregion
        #region 获取标签
        /// <summary>
        /// The device list is cleared first, so each call replaces the earlier result.
        /// </summary>
        private void EnumerateDevs()
        {
            _devList.Clear();

            // 先获取HID设备，如果得不到，再获取USB设备
            string devPath = HidUsbCtrlFunc.GetFirstDevPath();
            // USB enumeration runs only when no HID path is found. A HID device with a name that
            // is not accepted leaves the list empty without trying USB.
            if (!string.IsNullOrEmpty(devPath))
            {
                DevInfo di = new DevInfo(devPath);
                // Only these model names are accepted from the HID path; other devices are ignored
                // and the list stays empty.
                if (di.DevName == "Vellevia TP76E" || di.DevName=="Vellevia TP86E")
                {
                    _devList.Add(di);
                }
            }
            else
            {
                // Each path reported by the enumeration reaches EnumDevCallBack, which decides
                // whether the device joins _devList.
                UsbCtrlFunc.EnumrateTpDevs(new UsbCtrlFunc.EnumDevCallBack(EnumDevCallBack));
            }
        }

        //EnumDevCallBack()函数的具体实现
        private void EnumDevCallBack(string devPath)
        {
            // A DevInfo is built for every reported path, and only accepted names are kept.
            DevInfo di = new DevInfo(devPath);
            // The USB callback accepts a different set of model names than the HID path.
            if (di.DevName == "Vellevia TP80" || di.DevName == "Vellevia TP76i")
            {
                _devList.Add(di);
            }
        }
        #endregion

        /// <summary>
        /// Builds the preview list from copies of every page, expanding pages with serial-number
        /// text into several copies, and then opens the print dialog if the preview is confirmed.
        /// </summary>
        private void mniFilePreview_Click(object sender, EventArgs e)
        {
            //判断刚打开软件时
            if (nupcountvalue_Bel)
            {
                // When nupcountvalue_Bel is set, the preview opens only if fun_nupvaluechange
                // returns true.
                if (!fun_nupvaluechange()) return;
            }

            frmPreview frmPreview = new frmPreview(this);
            frmPreview.Language = Language;

            // AryBack collects page copies in page order. Serial-number pages contribute a run of
            // copies; other pages contribute one.
            ArrayList AryBack = new ArrayList();
            // HasSNDone records whether the current page already added itself through a serial
            // expansion.
            bool HasSNDone = false;

            for (int i = 0; i < _pageItems.Count; i++)
            {
                // Preview works on a copy, so stepping serial numbers never changes the live page.
                GPageItem gutPageCopy = ((GPageItem)_pageItems[i]).Copy();

                for (int j = 0; j < gutPageCopy.GraphicsItems.Count; j++)
                {
                    GBase gg = (GBase)gutPageCopy.GraphicsItems[j];
                    if (gg.ObjectID == ObjectIDs.Text)
                    {
                        GText gt = (GText)gg;
                        if (gt.HasSN)
                        {
                            // DigitTypeRecord 1 gives nupcountvalue copies with the serial number
                            // stepped 0, 1, 2 ... times; type 0 repeats the same label unchanged
                            // that many times.
                            if (GText.DigitTypeRecord[i] == 1)
                            {
                                // Every text item on a stepped copy is advanced, not only the one
                                // marked HasSN.
                                HasSNDone = true;
                                AryBack.Add(gutPageCopy);
                                // The copy loop starts at 1 because the unmodified copy added just
                                // above is the first label of the run.
                                for (int k = 1; k < GText.nupcountvalue[i]; k++)
                                {
                                    GPageItem gutPageCopyFun = ((GPageItem)_pageItems[i]).Copy();
                                    for (int m = 0; m < gutPageCopyFun.GraphicsItems.Count; m++)
                                    {
                                        GBase gggg = (GBase)gutPageCopyFun.GraphicsItems[m];
                                        if (gggg.ObjectID == ObjectIDs.Text)
                                        {
                                            GText gttt = (GText)gggg;
                                            // Example: with nupcountvalue 3, the run holds the
                                            // plain copy and then copies stepped once and twice.
                                            for (int n = 0; n < k; n++) gttt.IncreaseSN();
                                        }
                                    }
                                    // The page copy is added once, after all its text items
                                    // are stepped.
                                    AryBack.Add(gutPageCopyFun);
                                }
                            }
                            else if (GText.DigitTypeRecord[i] == 0)
                            {
                                // Any DigitTypeRecord value other than 0 or 1 adds no run, so the
                                // page falls through to the single copy below.
                                HasSNDone = true;
                                AryBack.Add(gutPageCopy);
                                for (int k = 1; k < GText.nupcountvalue[i]; k++)
                                {
                                    GPageItem gutPageCopyFun = ((GPageItem)_pageItems[i]).Copy();
                                    for (int m = 0; m < gutPageCopyFun.GraphicsItems.Count; m++)
                                    {
                                        GBase gggg = (GBase)gutPageCopyFun.GraphicsItems[m];
                                        if (gggg.ObjectID == ObjectIDs.Text)
                                        {
                                            // The break stops at the first text item, so each k
                                            // adds the unchanged copy exactly once.
                                            AryBack.Add(gutPageCopyFun);
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Serial lists produce one page copy per non-blank string, each with that
                        // string put in place of the '№' mark.
                        if (gt.IsSelectSN)
                        {
                            HasSNDone = true;
                            bool HasSNComplete = false;
                            if(gt.SNTextList != null && gt.Length > 0)
                            {
                                foreach (string strSN in gt.SNTextList)
                                {
                                    if (!string.IsNullOrWhiteSpace(strSN))
                                    {
                                        // A fresh copy of the live page is taken for each serial
                                        // string, so each one starts from the unedited text.
                                        GPageItem gutPageCopyFun = ((GPageItem)_pageItems[i]).Copy();
                                        for (int k = 0; k < gutPageCopyFun.GraphicsItems.Count; k++)
                                        {
                                            GBase gggg = (GBase)gutPageCopyFun.GraphicsItems[k];
                                            if (gggg.ObjectID == ObjectIDs.Text)
                                            {
                                                CharItem charitem = null;
                                                int levelposiX = 0, midlen = 0, nLen = 0;
                                                GText gttt = (GText)gggg;
                                                int h = 0;
                                                int j_ = 0;
                                                for (int p = 0; p < gttt.paragraphitem.Count; p++)
                                                {
                                                    // Only the first row of each paragraph is searched
                                                    // for the '№' mark.
                                                    if (gttt.paragraphitem.Count > 0 && gttt.paragraphitem[p].rowItems.Count > 0 && gttt.paragraphitem[p].rowItems[0].charItems.Count > 0)
                                                    {
                                                        for (int m = 0; m < gttt.paragraphitem[p].rowItems[0].charItems.Count; m++)
                                                        {
                                                            if (gttt.paragraphitem[p].rowItems[0].charItems[m].Data == '№')
                                                            {
                                                                HasSNComplete = true;
                                                                h = p;
                                                                j_ = m;
                                                                // The copied character is the template for the
                                                                // inserted text. h and j_ keep the paragraph and
                                                                // index of the last mark found, so with several
                                                                // marks the serial text goes where the last one was.
                                                                charitem = gttt.paragraphitem[p].rowItems[0].charItems[m].Copy();
                                                                // The first inserted character starts 2 right of the
                                                                // removed mark, and midlen is half that mark's
                                                                // width.
                                                                levelposiX = charitem.X + 2;
                                                                midlen = gttt.paragraphitem[p].rowItems[0].GetCharWidth(m) / 2;
                                                                // Removing the character while the inner loop
                                                                // continues shifts the next character into index m,
                                                                // which the loop then skips; two adjacent '№' marks
                                                                // leave the second one in place.
                                                                gttt.paragraphitem[p].rowItems[0].charItems.RemoveAt(m);
                                                            }
                                                        }
                                                    }
                                                }
                                            
                                                // A text item with no mark adds nothing. A copy is
                                                // added only for text items that contained a '№'.
                                                if (charitem != null)
                                                {
                                                    int c = 0;
                                                    // Each character is inserted at j_, which then
                                                    // advances, so the serial string keeps its order
                                                    // within the row.
                                                    char[] Intlist = strSN.ToCharArray();
                                                    foreach (char s in Intlist)
                                                    {
                                                        CharItem copycharitem = charitem.Copy();
                                                        copycharitem.Data = s;
                                                        copycharitem.X = levelposiX;
                                                        gttt.paragraphitem[h].rowItems[0].charItems.Insert(j_, copycharitem);
                                                        // Each inserted character advances by half the width
                                                        // of the removed '№', so the serial text is laid out
                                                        // at a fixed pitch whatever its own glyph widths
                                                        // are.
                                                        levelposiX = levelposiX + midlen;
                                                        // nLen starts one half-width negative and grows by
                                                        // one half-width per further character, so after n
                                                        // characters it is (n - 2) * midlen; for example
                                                        // five characters with midlen 6 give nLen 18.
                                                        if (c == 0)
                                                        {
                                                            nLen = nLen - midlen;
                                                        }
                                                        else if (c > 0)
                                                        {
                                                            nLen = nLen + midlen;
                                                        }
                                                        j_++;
                                                        c++;
                                                    }

                                                    // Characters after the inserted serial text are
                                                    // shifted right by nLen plus 2 so that the rest of
                                                    // the row follows the expanded text.
                                                    if (gttt.paragraphitem[h].rowItems[0].charItems.Count > j_)
                                                    {
                                                        for (int q = j_; q < gttt.paragraphitem[h].rowItems[0].charItems.Count; q++)
                                                        {
                                                            CharItem copycharitem = gttt.paragraphitem[h].rowItems[0].charItems[q];
                                                            copycharitem.X = copycharitem.X + nLen + 2;
                                                        }
                                                    }
                                                    // The copy is added once for each text item that
                                                    // held a mark, after that item's row is rebuilt.
                                                    AryBack.Add(gutPageCopyFun);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // If no '№' placeholder was found on any copy, the serial selection is
                            // dropped on the live text item itself, not on the copy, so it stays
                            // cleared after the preview closes.
                            if (!HasSNComplete)
                            {
                                gt.IsSelectSN = false;
                                gt.SNTextList = new List<string>();
                            }
                        }

                    }
                }
                // Pages that produced no serial expansion still appear once in the preview.
                if (!HasSNDone)
                {
                    AryBack.Add(gutPageCopy);
                }
                // Reset per page so one page's expansion does not hide the next page from the
                // list.
                HasSNDone = false;
            }
            // The preview receives the expanded list, and page setup changes made there come back
            // through Preview_pgSetupCallBack.
            frmPreview.CopyData(AryBack);
            frmPreview.PageSetupCallBack = new PageSetupCallBackHandler(Preview_pgSetupCallBack);
            if (frmPreview.ShowDialog(this) == DialogResult.OK)
            {
                // Print settings are fixed at one copy, count 1, and no serial flag before the
                // print dialog opens.
                PTDatas PrintSetupData = new PTDatas();
                //获取参数
                PrintSetupData.Copy = 1;
                PrintSetupData.Count = 1;
                PrintSetupData.HasSN = false;

                for (int i = 0; i < _pageItems.Count; i++)
                {
                    // PageIndexs lists every page index from 0 to the page count minus one.
                    PrintSetupData.PageIndexs.Add(i);
                }

                // Pending window messages are processed before device enumeration starts.
                Application.DoEvents();

                //获取标签
                EnumerateDevs();
                frmPrintCtrl FormPrintCtrl = new frmPrintCtrl();

                //获取语言
                FormPrintCtrl.Language = Language;
                // The print dialog receives the form's _devList object itself, filled just above
                // by EnumerateDevs.
                FormPrintCtrl.DevList = _devList;
                FormPrintCtrl.PrintSetup = PrintSetupData;
                FormPrintCtrl.PageMargin = _ptMargin;
                // The printer gets the expanded preview list, while PageIndexs still counts only
                // the original pages.
                FormPrintCtrl.PageItems = (ArrayList)AryBack.Clone();
                FormPrintCtrl.ShowDialog(this);



            }
            // Always reset after preview, whether or not printing was chosen.
            RowItem.delegate_type = 0;
            // The view is redrawn whether or not printing was chosen.
            pnlView.Invalidate();
        }

        #endregion
    }
}
