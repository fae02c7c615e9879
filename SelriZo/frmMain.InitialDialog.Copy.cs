/*
 * Sets up the main editor window. SetLanguage writes Chinese or English captions, tool tips,
 * dialog filters and combo lists onto the form's controls. InitialDialog docks the panels, creates
 * the page items and snapshots them and the page setup. It then lays the pages out through
 * RealignPages and selects page 0 and a default font. The two ForceRecreate overloads replace an
 * empty current text item with a new one, sized either to a given value or to the limit from
 * GetMaxFontSize, and place it near the top center of the current page. All of these methods share
 * form fields such as _pageItems, _nCurrentPage, _pgSetup, _gItems and _curGText, so _pageItems
 * must be filled by InitialDialog before anything indexes it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing; 
using MyGraphics;
using PageSetup;
using ElnoRa;
using System.Resources;
using System.Xml.Serialization;
using SPDDataBase;
using CodeBarcode;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.SS.Util;
using WorkWithExcelFile;
using SevenZip;
using PrintSetting;
using NPOI.Util;
using System.Data.OleDb;
using System.Drawing.Text;




namespace SelriZo
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        #region combin code

        #region SetLanguage
        /// <summary>
        /// Sets the localized captions in one pass by branching on Language; any value other than
        /// LAN_CHS or LAN_EN changes nothing. Each branch only assigns strings to control
        /// properties, so calling it again after Language changes overwrites the previous texts.
        /// The two branches do not touch exactly the same controls, so a control assigned in only
        /// one branch keeps whatever text it held before when the other language is applied.
        /// </summary>
        private void SetLanguage()
        {
            // Chinese branch; the window title string is identical in both branches.
            if (Language == LanguageDef.LAN_CHS)
            {

                this.Text = "VELLEVIA TP-E Editor";

                tlsCommon.Text = "常用";
                tsbComNew.Text = "新建空白文档";
                tsbComOpen.Text = "打开";
                tsbComSave.Text = "保存";
                tsbComCut.Text = "剪切";
                tsbComCopy.Text = "复制";
                tsbComPaste.Text = "粘贴";
                tsbComUndo.Text = "撤销";
                tsbComRedo.Text = "重做";
                tsbComPrint.Text = "打印";
                tsbComPreview.Text = "打印预览";
                // The zoom and font combos get ToolTipText rather than Text, because a combo's
                // Text holds its current entry and would be overwritten by the selection.
                tsbComZoom.ToolTipText = "显示比例";
                tsbComHelp.Text = "帮助";
                tlsTextPro.Text = "文字属性";
                tsbTextVertical.Text = "竖排文本";
                tsbTextFontNameCmb.ToolTipText = "字体";
                tsbTextFontSizeCmb.ToolTipText = "字号";
                tsbTextBold.Text = "加粗";
                tsbTextItalic.Text = "斜体";
                tsbTextUnderLine.Text = "下划线";
                tsbTextRim.Text = "字符边框";
                tsbTextShadow.Text = "字符底纹";
                tsbTextShadowNone.Text = "无";
                tsbTextShadowHorizontal.ToolTipText = "水平线";
                tsbTextShadowVertical.ToolTipText = "垂直线";
                tsbTextShadowFDiagonal.ToolTipText = "从左上到右下的对角线";
                tsbTextShadowBDiagonal.ToolTipText = "从右上到左下的对角线";
                tsbTextShadowCross.ToolTipText = "交叉的水平线和垂直线";
                tsbTextShadowDiagonalCross.ToolTipText = "交叉对角线";
                tsbTextEffect.Text = "文字效果";
                tsbTextEffNone.Text = "无效果";
                tsbTextEffShadow.Text = "阴影";
                tsbTextEffOutline.Text = "轮廓线";
                tsbTextEffSurround.Text = "包围线";
                tlsTools.Text = "工具";
                tsbToolsSelect.Text = "选择";
                tsbToolsText.Text = "单行文字";
                tsbToolsDLText.Text = "双行文字";
                tsbToolsLine.Text = "直线";
                tsbToolsRectangle.Text = "矩形";
                tsbToolsEllipse.Text = "椭圆";
                tsbToolsFreeLine.Text = "自由曲线";
                tsbToolsPolygon.Text = "自由多边形";
                tsbInsertSymbol.Text = "特殊符号";
                tsbInsertPageFrame.Text = "装饰框";

                tsmTableInsert.Text = "表格工具栏的插入按钮的下拉菜单";
                tsmTableInsTable.Text = "插入表格(&T)...";
                tsmTableInsTable.ToolTipText = "插入表格";
                tsmTableInsRow.Text = "插入行(&R)";
                tsmTableInsRow.ToolTipText = "插入行";
                tsmTableInsColumn.Text = "插入列(&C)";
                tsmTableInsColumn.ToolTipText = "插入列";
                tsmTableDelTable.Text = "删除表格(&D)";
                tsmTableDelTable.ToolTipText = "删除表格";
                tsmTableDelRow.Text = "删除行(&R)";
                tsmTableDelRow.ToolTipText = "删除行";
                tsmTableDelColumn.Text = "删除列(&C)";
                tsmTableDelColumn.ToolTipText = "删除列";

                mnsMain.Text = "主菜单";
                // In menu captions an ampersand marks the following letter as the Alt access key,
                // so "(&F)" shows an underlined F; the English branch mostly keeps the same
                // letters, so the keyboard shortcuts stay in place when the language changes.
                mnuFile.Text = "文件(&F)";
                mniFileNew.Text = "新建(&N)";
                mniFileOpen.Text = "打开(&O)...";
                mniFileImport.Text = "导入Excel文件(&I)...";
                mniFileExport.Text = "导出本机文件(&E)...";
                mniFileDataBase.Text = "数据库(&D)";
                mniFileDbConnect.Text = "连接(&C)...";
                mniFileDbDisconnect.Text = "断开(&D)";
                mniFileDbOpen.Text = "改变(&O)...";
                mniFileSave.Text = "保存(&S)";
                mniFileSaveAs.Text = "另存为(&A)...";
                mniFilePreview.Text = "打印预览(&V)...";
                mniFilePrint.Text = "打印(&P)...";
                mniFileExit.Text = "退出(&X)";
                mnuEdit.Text = "编辑(&E)";
                mniEditUndo.Text = "撤销(&U)";
                mniEditRedo.Text = "重做(&R)";
                mniEditCut.Text = "剪切(&X)";
                mniEditCopy.Text = "复制(&C)";
                mniEditCopyTo.Text = "复制到(&C)";
                mniEditCopyToOther.Text = "其他页(&O)";
                mniEditCopyToBack.Text = "后继页(&B)";
                mniEditPaste.Text = "粘贴(&V)";
                mniEditDelete.Text = "删除(&D)";
                mniEditSelectAll.Text = "全选(&L)";
                mnuInsert.Text = "插入(&I)";
                mniInsertPageFrame.Text = "装饰框(&F)...";
                mniInsPicBarbolas.Text = "剪贴图集(&U)...";
                mniInsertSymbolAll.Text = "符号(&M)...";
                mniInsertSymbol.Text = "特殊符号(&Y)...";
                mnuHelp.Text = "帮助(&H)";
                mniHelpHelp.Text = "使用帮助(&H)";
                mniHelpAbout.Text = "关于(&A)";

                tsmComNew.Text = "新建空白文档";

                tslInformation.Text = "就绪";

                saveFileDialog.Title = "保存";

                // A dialog Filter is a list of description|pattern pairs separated by bars; this
                // single pair lists both the older and the newer Excel workbook extensions
                // together.
                openExcelFile.Filter = "所有 Excel 文件 （*.xls;*.xlsx）|*.xls;*.xlsx";
                openExcelFile.Title = "打开Excel文件";

                popTextSelect.Text = "选择(&S)";
                popTextCut.Text = "剪切(&X)";
                popTextCopy.Text = "复制(&C)";
                popTextPaste.Text = "粘贴(&P)";
                popTextJustification.Text = "字符间距(&J)...";
                popTextSymbol.Text = "插入符号(&I)...";
                popTextDelete.Text = "删段(&D)...";
                popTextInsert.Text = "插入段(&T)...";
                popSetFollowingSection.Text = "应用到后续(&A)...";
                popDeleteSN.Text = "删除序号(&D)...";

                popComFont.Text = "套用当前字体(&F)";
                popComFontAll.Text = "全部页(&A)";
                popComFontCurrent.Text = "当前页(&C)";
                popComTJ.Text = "套用字符间距(&K)";
                popComTJAll.Text = "全部页(&A)";
                popComTJCurrent.Text = "当前页(&C)";
                popComTJBack.Text = "后续页(&B)";
                popComTD.Text = "套用文本方向(&D)";
                popComTDAll.Text = "全部页(&A)";
                popComTDCurrent.Text = "当前页(&C)";
                popComTDBack.Text = "后续页(&B)";
                popPageFrameAuto.Text = "自动调整(&A)";
                popPageFrameClear.Text = "清除(&C)";
                popPageFrameClearAll.Text = "全部页(&A)";
                popPageFrameClearCurrent.Text = "当前页(&C)";
                popPageFrameClearBack.Text = "后续页(&B)";
                popImageScale.Text = "套用缩放比例(&S)";
                popImgScaleAll.Text = "全部页(&A)";
                popImgScaleCurrent.Text = "当前页(&C)";
                popImgScaleBack.Text = "后续页(&B)";

                tlsDataBase.Text = "数据库";
                ttbDbName.ToolTipText = "数据库";
                tsbDbOpen.Text = "打开数据库";
                tsbDbDisconnect.Text = "断开连接";
                tsbDbFirst.Text = "第一个记录";
                tsbDbPre.Text = "上一个记录";
                tsbDbNext.Text = "下一个记录";
                tsbDbLast.Text = "最后一个记录";
                tsbDbFilter.Text = "过滤";
                // Items are cleared before AddRange so repeated calls leave exactly two entries
                // instead of appending duplicates; InitialDialog later selects index 0 of this
                // list.
                tsbDbCaptionCmb.Items.Clear();
                tsbDbCaptionCmb.Items.AddRange(new object[] { "无标题", "有标题" });
                tsbDbCaptionCmb.ToolTipText = "是否显示标题";
                // Five description|pattern pairs: the first combines all four extensions and is
                // the one the dialog shows by default, and each later pair narrows the list to a
                // single type.
                openDataBase.Filter = "数据库文件(*.mdb;*.xls;*.csv;*.txt)|*.mdb;*.xls;*.csv;*.txt|数据库文件(*.mdb)|*.mdb|Excel文件(*.xls)|*.xls|CSV文件(*.csv)|*.csv|文本文件(*.txt)|*.txt";
                popDbText.Text = "粘贴为文本(&T)";
                popDbBarcode.Text = "粘贴为条码(&B)";
                popDbEditFont.Text = "套用当前字体(&F)";
                popDbEditFontAll.Text = "全部页(&A)";
                popDbEditFontCurrent.Text = "当前页(&C)";
                popDbEditFontBack.Text = "后续页(&B)";
                popDbEditItemFont.Text = "应用字体(&T)";
                popDbEditAuto.Text = "自动调整(&A)";
                popDbEditDisperse.Text = "分散对齐(&D)";

                chkAutoTruncation.Text = "自动截断";
                gbxPageSize.Text = "段长设置";
                chkAutoLength.Text = "全部自动";
                label15.Text = " 宽度：";
                // Clearing first keeps the list at exactly four entries however often this runs;
                // the English branch fills the same four positions, so a change to the order here
                // should be mirrored there.
                cmbFormat.Items.Clear();
                cmbFormat.Items.AddRange(new object[] { "贴纸", "套管", "热缩管", "标记条" });
                label13.Text = " 材料：";
                label14.Text = "当前长度";
                // label2 and label3 receive text only in this branch; under English they keep
                // their earlier captions.
                label2.Text = "选择长度";
                label3.Text = "当前及以下长度";

                tsbTableAliTopLeft.Text = "左上对齐";
                tsbTableAliTopCenter.Text = "中上对齐";
                tsbTableAliTopRight.Text = "右上对齐";
                tsbTableAliCenterLeft.Text = "左中对齐";
                tsbTableAliCenterCenter.Text = "中中对齐";
                tsbTableAliCenterRight.Text = "右中对齐";

                popPageFrameAuto.Text = "自动调整(&A)";
                popDbEditAuto.Text = "自动调整(&A)";

                tsbTextSN.Text = "序号";

                rb_autoselect.Text = "自动";
                label4.Text = "开始段";
                label5.Text = "结束段";
                rb_select.Text = "手动";

                label1.Text = "(毫米)";
                groupBox2.Text = "重复设置";
                groupBox3.Text = "序号";
                groupBox4.Text = "修饰设置";

                label6.Text = "重复值";
                label11.Text = "结束序号";
                label7.Text = "下划线";
                label8.Text = "边框";
                label16.Text = "字体";
                label9.Text = "重复";
                label10.Text = "序号";
                rb_digit.Text = "数字";
                lbl_Start.Text = "类型";
                rb_letter.Text = "字母";

                tbTextSub.Text = "上标";
                tbTextSup.Text = "下标";

                popTextDelete_Current.Text = "当前段";
                popTextDelete_Range.Text = "选择段";
                popTextDelete_Cbellow.Text = "当前段及以下";

                tsbTextLeft.Text = "居左";
                tsbTextCenter.Text = "居中";

                mniInsPicture.Text = "来自文件(&P)...";
                mniInsPicSigns.Text = "标识集(&S)...";
                mniInsertBarCode.Text = "条形码(&B)...";
                tsbInsertBarCode.ToolTipText = "条形码";
                mniFileImages.Text = "导入图片文件";

            }
            else if (Language == LanguageDef.LAN_EN)
            {

                this.Text = "VELLEVIA TP-E Editor";
                // label17 is given text only when English is selected.
                label17.Text = "Processing Please wait.....";

                tlsCommon.Text = "Common";
                tsbComNew.Text = "New File";
                tsbComOpen.Text = "Open";
                tsbComSave.Text = "Save";
                tsbComCut.Text = "Cut";
                tsbComCopy.Text = "Copy";
                tsbComPaste.Text = "Paste";
                tsbComUndo.Text = "Undo";
                tsbComRedo.Text = "Redo";
                tsbComPrint.Text = "Print";
                tsbComPreview.Text = "Preview";
                tsbComZoom.ToolTipText = "Zoom";
                tsbComHelp.Text = "Help";
                tlsTextPro.Text = "Text Properties";
                tsbTextVertical.Text = "Vertical Text";
                tsbTextFontNameCmb.ToolTipText = "Font Name";
                tsbTextFontSizeCmb.ToolTipText = "Character Size";
                tsbTextBold.Text = "Bold";
                tsbTextItalic.Text = "Italic";
                tsbTextUnderLine.Text = "UnderLine";
                tsbTextRim.Text = "Text Rim";

                tsbTextShadow.Text = "Text Shading";
                tsbTextShadowNone.Text = "None";
                tsbTextShadowHorizontal.ToolTipText = "Horizontal Line";
                tsbTextShadowVertical.ToolTipText = "Vertical Line";
                tsbTextShadowFDiagonal.ToolTipText = "A 45-degree Downward Line";
                tsbTextShadowBDiagonal.ToolTipText = "A 45-degree Upward Line";
                tsbTextShadowCross.ToolTipText = "Horizontal And vertical Cross-hatch Line";
                tsbTextShadowDiagonalCross.ToolTipText = "45-degree Crosshatch Line";
                tsbTextEffect.Text = "Text Effect";
                tsbTextEffNone.Text = "None";
                tsbTextEffShadow.Text = "Shading";
                tsbTextEffOutline.Text = "Outline";
                tsbTextEffSurround.Text = "Surround Line";
                tlsTools.Text = "Tools";
                tsbToolsSelect.Text = "Select";
                tsbToolsText.Text = "Text";
                tsbToolsDLText.Text = "Double Rows Text";
                tsbToolsLine.Text = "Line";
                tsbToolsRectangle.Text = "Rectangle";
                tsbToolsEllipse.Text = "Ellipse";
                tsbToolsFreeLine.Text = "Free Curve";
                tsbToolsPolygon.Text = "Polygon";
                tsbInsertSymbol.Text = "Special Symbols";
                tsbInsertPageFrame.Text = "Decorative Rim";

                tsmTableInsert.Text = "Table Dropdown Menus";
                tsmTableInsTable.Text = "Insert Table(&T)...";
                tsmTableInsTable.ToolTipText = "Insert Table";
                tsmTableInsRow.Text = "Insert Row(&R)";
                tsmTableInsRow.ToolTipText = "Insert Row";
                tsmTableInsColumn.Text = "Insert Column(&C)";
                tsmTableInsColumn.ToolTipText = "Insert Column";
                tsmTableDelTable.Text = "Delete Table(&D)";
                tsmTableDelTable.ToolTipText = "Delete Table";
                tsmTableDelRow.Text = "Delete Row(&R)";
                tsmTableDelRow.ToolTipText = "Delete Row";
                tsmTableDelColumn.Text = "Delete Column(&C)";
                tsmTableDelColumn.ToolTipText = "Delete Column";

                mnsMain.Text = "Main Menu";
                mnuFile.Text = "File(&F)";
                mniFileNew.Text = "New(&N)";
                mniFileOpen.Text = "Open(&O)...";
                mniFileImport.Text = "Import Excel File(&I)...";
                mniFileExport.Text = "Export File To SD Card(&E)...";
                mniFileDataBase.Text = "DataBase(&D)";
                mniFileDbConnect.Text = "Connect(&C)...";
                mniFileDbDisconnect.Text = "Disconnect(&D)";
                mniFileDbOpen.Text = "Open(&O)...";
                mniFileSave.Text = "Save(&S)";
                mniFileSaveAs.Text = "Save As(&A)...";
                mniFilePreview.Text = "Preview(&V)...";
                mniFilePrint.Text = "Print(&P)...";
                mniFileExit.Text = "Exit(&X)";
                mnuEdit.Text = "Edit(&E)";
                mniEditUndo.Text = "Undo(&U)";
                mniEditRedo.Text = "Redo(&R)";
                mniEditCut.Text = "Cut(&X)";
                mniEditCopy.Text = "Copy(&C)";
                mniEditCopyTo.Text = "Copy To(&C)";
                mniEditCopyToOther.Text = "Others(&O)";
                mniEditCopyToBack.Text = "Nexts(&B)";
                mniEditPaste.Text = "Paste(&V)";
                mniEditDelete.Text = "Delete(&D)";
                mniEditSelectAll.Text = "Select All(&L)";
                mnuInsert.Text = "Insert(&I)";
                mniInsertPageFrame.Text = "Decorative Rim(&F)...";
                mniInsPicBarbolas.Text = "Clip-arts(&U)...";
                mniInsertSymbolAll.Text = "Symbol(&M)...";
                mniInsertSymbol.Text = "Special Symbol(&Y)...";
                mnuHelp.Text = "Help(&H)";
                mniHelpHelp.Text = "Use Help(&H)";
                mniHelpAbout.Text = "About(&A)";

                tsmComNew.Text = "New File";

                tslInformation.Text = "Ready";

                saveFileDialog.Title = "Save";

                openExcelFile.Filter = "All Excel Files （*.xls;*.xlsx）|*.xls;*.xlsx";
                openExcelFile.Title = "Open Excel File";

                popTextSelect.Text = "Select(&S)";
                popTextCut.Text = "Cut(&X)";
                popTextCopy.Text = "Copy(&C)";
                popTextPaste.Text = "Paste(&P)";
                popTextJustification.Text = "Character Space (&J)...";
                popTextSymbol.Text = "Insert Symbol(&I)...";
                popTextDelete.Text = "Delete Segment(&D)...";
                popTextInsert.Text = "Insert Segment(&T)...";
                popSetFollowingSection.Text = "Apply Follow-up page(&A)...";
                popDeleteSN.Text = "Delete Sequence(&D)...";

                popComFont.Text = "Using The Current Font(&F)";
                popComFontAll.Text = "All(&A)";
                popComFontCurrent.Text = "Current(&C)";
                // popComFontBack is captioned only in the English branch.
                popComFontBack.Text = "Next(&B)";
                popComTJ.Text = "Using The Current Character Space(&K)";
                popComTJAll.Text = "All(&A)";
                popComTJCurrent.Text = "Current(&C)";
                popComTJBack.Text = "Next(&B)";
                popComTD.Text = "Using The Current Font Direction(&D)";
                popComTDAll.Text = "All(&A)";
                popComTDCurrent.Text = "Current(&C)";
                popComTDBack.Text = "Next(&B)";
                popPageFrameAuto.Text = "AutoFit(&A)";
                popPageFrameClear.Text = "Clear(&C)";
                popPageFrameClearAll.Text = "All(&A)";
                popPageFrameClearCurrent.Text = "Current(&C)";
                popPageFrameClearBack.Text = "Next(&B)";
                popImageScale.Text = "Using The Current Scaling(&S)";
                popImgScaleAll.Text = "All(&A)";
                popImgScaleCurrent.Text = "Current(&C)";
                popImgScaleBack.Text = "Next(&B)";

                tlsDataBase.Text = "DataBase";
                ttbDbName.ToolTipText = "DataBase";
                tsbDbOpen.Text = "Open A DataBase";
                tsbDbDisconnect.Text = "Disconnect";
                tsbDbFirst.Text = "First";
                tsbDbPre.Text = "Previous";
                tsbDbNext.Text = "Next";
                tsbDbLast.Text = "Last";
                tsbDbFilter.Text = "Filter";

                // Same clear-then-fill as the Chinese branch, keeping the combo at two entries in
                // the same positions.
                tsbDbCaptionCmb.Items.Clear();
                tsbDbCaptionCmb.Items.AddRange(new object[] { "No Column Name", "Column Name" });
                tsbDbCaptionCmb.ToolTipText = "Whether to display the title";
                openDataBase.Filter = "DataBase File(*.mdb;*.xls;*.csv;*.txt)|*.mdb;*.xls;*.csv;*.txt|DataBase File(*.mdb)|*.mdb|Excel File(*.xls)|*.xls|CSV File(*.csv)|*.csv|Text File(*.txt)|*.txt";
                popDbText.Text = "Paste As Text(&T)";
                popDbBarcode.Text = "Paste As BarCode(&B)";
                popDbEditFont.Text = "Using Ther Current Font(&F)";
                popDbEditFontAll.Text = "All(&A)";
                popDbEditFontCurrent.Text = "Current(&C)";
                popDbEditFontBack.Text = "Next(&B)";
                popDbEditItemFont.Text = "Apply The Current Font(&T)";
                popDbEditAuto.Text = "Auto Adjust(&A)";
                popDbEditDisperse.Text = "Distributed (&D)";

                // groupBox1 is captioned only in the English branch.
                groupBox1.Text = "Media setting";
                chkAutoTruncation.Text = "Auto Truncation";
                gbxPageSize.Text = "Segment length setting";
                chkAutoLength.Text = "All Automatic";
                label15.Text = " Width:";
                // Four entries in the same positions as the Chinese list, so a selected index
                // means the same slot in either language.
                cmbFormat.Items.Clear();
                cmbFormat.Items.AddRange(new object[] { "Label", "Tube", "Shrink Tube", "Plate" });
                label13.Text = " Media:";
                label14.Text = " Current:";

                tsbTableAliTopLeft.Text = "Top-Left Justfying";
                tsbTableAliTopCenter.Text = "Center-Top Justfying";
                tsbTableAliTopRight.Text = "Right-Top Justfying";
                tsbTableAliCenterLeft.Text = "Left-Center Justfying";
                tsbTableAliCenterCenter.Text = "Center-Center Justfying";
                tsbTableAliCenterRight.Text = "Right-Center Justfying";
                // Only the bottom-left alignment button is captioned here; the Chinese branch
                // leaves it unchanged.
                tsbTableAliBottomLeft.Text = "Left-Bottom Justfying";

                // The later assignment wins: popDbEditAuto ends up as "AutoFit(&A)", replacing the
                // "Auto Adjust(&A)" set above.
                popPageFrameAuto.Text = "AutoFit(&A)";
                popDbEditAuto.Text = "AutoFit(&A)";

                tsbTextSN.Text = "Sequence";

                rb_autoselect.Text = "Automatic";
                label4.Text = "Start";
                label5.Text = "End";
                rb_select.Text = "Specify";

                label1.Text = "(mm)";
                groupBox2.Text = "Repeat setting";
                groupBox3.Text = "End sequence setting";
                groupBox4.Text = "Effect setting";

                label6.Text = "Values";
                label11.Text = "Sequence End";
                label7.Text = "Underline";
                label8.Text = "Texttrim";
                label16.Text = "Font";
                label9.Text = "Repeat";
                label10.Text = "Sequence";
                rb_digit.Text = "Digit";
                lbl_Start.Text = "Type";
                rb_letter.Text = "Letter";
                tbTextSub.Text = "Superscript";
                tbTextSup.Text = "Subscript";

                popTextDelete_Current.Text = "Current";
                popTextDelete_Range.Text = "Range";
                popTextDelete_Cbellow.Text = "Current to End";

                tsbTextLeft.Text = "Left";
                tsbTextCenter.Text = "Center";

                mniInsPicture.Text = "From File(&P)...";
                mniInsPicSigns.Text = "Logo set(&S)...";
                mniInsertBarCode.Text = "BarCode(&B)...";
                tsbInsertBarCode.ToolTipText = "BarCode";
                mniFileImages.Text = "Import Picture File";

            }
        }
        #endregion

        #region document

        #region PageInit CurrentPage
        /// <summary>
        /// Returns the page item at _nCurrentPage by casting the stored list entry. It has no
        /// bounds check, so it throws when _nCurrentPage is outside _pageItems, and it is only
        /// usable after InitialDialog has filled the list. ForceRecreate reads the same entry
        /// directly instead of calling this.
        /// </summary>
        private GPageItem CurrentPage()
        {
            return (GPageItem)_pageItems[_nCurrentPage];
        }

        #endregion
        #region InitialDialog
        /// <summary>
        /// Builds the editing surface in a fixed order: docking and layout, then defaults and
        /// toolbars, then page objects and their snapshots, then page layout, focus and selection
        /// of page 0, and finally the default font. The page setup snapshot and every page's setup
        /// are cloned only after LoadDefult and InitToolBars have run, so they capture _pgSetup as
        /// those calls leave it. RealignPages, SetPageSetup and SetCurrentPage all index
        /// _pageItems, so they must stay after the creation loop.
        /// </summary>
        private void InitialDialog()
        {

            pnlClient.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            // The right panel of splForm starts hidden; the Panel2MinSize set below only takes
            // effect once that panel is shown.
            splForm.Panel2Collapsed = true;
            tsbComZoom.SelectedIndex = 3;
            LoadCursor();
            // The ruler lives on pnlClient and gets _ptMargin as its margin, the same offset
            // RealignPages uses for the pages.
            _ruler = new Ruler(pnlClient);
            _ruler.Margin = new Point(_ptMargin.X, _ptMargin.Y);
            pnlClient.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlView.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlView.Cursor = _csrNone;
            splForm.Dock = System.Windows.Forms.DockStyle.Fill;
            splForm.Panel2MinSize = 180;
            splBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            splView.Dock = System.Windows.Forms.DockStyle.Fill;
            splView.Panel2Collapsed = true;
            splDataBase.Dock = System.Windows.Forms.DockStyle.Fill;
            // Needs the caption combo to hold at least one item, which SetLanguage supplies.
            tsbDbCaptionCmb.SelectedIndex = 0;
            LoadDefult();
            InitToolBars();

            // Page setup snapshot kept in _pgSetup_Before next to the page snapshots built below.
            _pgSetup_Before = _pgSetup.Clone();
            SizeF size = _pgSetup.GetPageSeizeInPoint();

            // Creates _nMaxPageCnt pages, all parented to pnlView and numbered from 0, each with
            // its own Clone of _pgSetup rather than a shared reference. Pages are appended, so
            // _pageItems must start empty for Index to equal list position and for RealignPages,
            // which indexes from 0, to reach these pages.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GPageItem pi = new GPageItem();
                pi.Parent = pnlView;
                pi.Index = i;
                pi.PageSetup = _pgSetup.Clone();
                pi.Focused = true;
                _pageItems.Add(pi);
            }

            // _pageItems_Before is rebuilt from scratch and holds the objects Copy returns, not
            // the live pages, so edits to the pages do not alter this starting snapshot.
            _pageItems_Before.Clear();

            for (int j = 0; j < _pageItems.Count; j++)
            {
                GPageItem temp_page = new GPageItem();
                temp_page = ((GPageItem)_pageItems[j]).Copy();
                _pageItems_Before.Add(temp_page);
            }

            // Pages need their Offsets before the page setup, focus and page 0 selection are
            // applied.
            RealignPages();
            SetPageSetup(_pgSetup);
            SetFocus2View();
            SetCurrentPage(0);

            // tspTop is docked before btnPrint is positioned so that its Location already reflects
            // the docked row. The button is then placed right after the end of tlsCommon; for
            // example, tlsCommon at X 3 with width 200 puts btnPrint at X 203.
            tspTop.Dock = System.Windows.Forms.DockStyle.Top;
            btnPrint.Location = new Point(tlsCommon.Location.X + tlsCommon.Width, tspTop.Location.Y);
            // Picks the default font by name. IndexOf returns -1 when the name is not in the list,
            // Math.Max(i, -1) returns that -1 unchanged, and SelectedIndex -1 leaves no font
            // selected instead of throwing.
            if (Language == LanguageDef.LAN_EN)
            {
                int i = tsbTextFontNameCmb.Items.IndexOf("Arial");
                tsbTextFontNameCmb.SelectedIndex = Math.Max(i, -1);
            }
            else if (Language == LanguageDef.LAN_CHS)
            {
                int i = tsbTextFontNameCmb.Items.IndexOf("黑体");
                tsbTextFontNameCmb.SelectedIndex = Math.Max(i, -1);
            }
            InitRecordFont();
        }
        #endregion
        #region RealignPages
        /// <summary>
        /// Stacks the pages vertically. Page i gets X = _ptMargin.X and Y = _ptMargin.Y +
        /// (_ptMargin.Y + page height) * i, so one margin gap separates consecutive pages. For
        /// example, with _ptMargin (10, 15) and pages 300 high, pages 0, 1 and 2 start at Y 15, 330
        /// and 645. The loop indexes the first _nMaxPageCnt entries and throws if _pageItems is
        /// shorter.
        /// </summary>
        private void RealignPages()
        {
            GPageItem pi = (GPageItem)_pageItems[0];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                pi = (GPageItem)_pageItems[i];
                pi.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + pi.Size.Height) * i);
            }
            // The scroll range depends on the new offsets, so it is reset after the loop, and the
            // whole view is then repainted.
            ResetViewScrollRang();
            pnlView.Invalidate();
        }
        #endregion
        #region ForceRecreate float
        /// <summary>
        /// Replaces the current text item with a fresh empty one that uses the current font at size
        /// fFontSizse. It acts only when _curGText exists and holds no characters; otherwise it
        /// returns without any change. The old item is removed from _gItems first, so if the size
        /// setter throws, the method shows the message and returns with the old item already out of
        /// _gItems and no replacement inserted. On success the new item is configured, inserted at
        /// the front of _gItems and repainted.
        /// </summary>
        private void ForceRecreate(float fFontSizse)
        {

            // Only an empty item is replaced, so existing text is never discarded here.
            if (_curGText == null || _curGText.Length > 0)
                return;

            _gItems.Remove(_curGText);//remove from item list
            TFont tf = CurrentFont();
            // test out of excessing SEIZE
            try
            {
                // The size assignment is the only guarded step, and a rejected size is reported
                // through MessageBox before the method stops.
                tf.FontSize = fFontSizse;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }
            GPageItem pi = (GPageItem)_pageItems[_nCurrentPage];
            // Anchor point near the top center of the page: X is the page offset plus AppendWidth
            // plus half the page width, and Y is 4 below the page top, each truncated to int. For
            // example, offset (20, 30), AppendWidth 10 and width 200 give (130, 34).
            Point point_g = new Point((int)(pi.Offset.X + pi.AppendWidth + pi.PageSize.Width / 2), (int)pi.Offset.Y + 4);
            // With the single-line tool the item uses the plain constructor and the size combo
            // shows maxfontsize; otherwise the item is built with 2, the value GetRowCountSet
            // returns in that case, and the combo shows 10. The combo selection does not come from
            // fFontSizse. IndexOf returns -1, which clears the selection, when the value is
            // missing from _lstFloatFontSize. _bInitializing is true only while SelectedIndex is
            // being changed.
            if (tsbToolsText.Checked)
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(point_g), tf);
            }
            else
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(10f);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(point_g), tf, 2);
            }

            // Page geometry is passed to the item before BeginEdit: the page's top-left including
            // AppendWidth, the usable size from that page's own PageSetup, and its margin.
            _curGText.PageOffset = new PointF(pi.Offset.X + pi.AppendWidth, pi.Offset.Y);
            _curGText.PageValidSize = (SizeF)pi.PageSetup.GetRealPageSeizeInPoint();
            _curGText.PageMargin = (SizeF)pi.PageMargin;

            _curGText.BeginEdit(0, 0);
            _curGText.Zoom(_fZoom);
            // The callbacks are bound again because the item is a new object; without them the
            // font, selection, undo and scroll events from the text would not reach the form's
            // handlers.
            _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
            _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
            _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
            _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
            // Cut and copy are disabled because the new item is empty, while paste follows
            // CanPaste.
            this.SetCutCopyPasteState(false, false, this.CanPaste(), 4);
            // Index 0 puts the item at the front of _gItems; its region is then converted to
            // client coordinates for the repaint, and RealignText runs last.
            _gItems.Insert(0, _curGText);
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
            RealignText();

        }
        #endregion
        #region ForceRecreate
        /// <summary>
        /// Performs the same replacement as the overload above, but the size is not passed in. It
        /// is the value GetMaxFontSize returns for the row count from GetRowCountSet and for the
        /// width of _pgSetup truncated to int, so a width of 25.7 is passed as 25. The early return
        /// for missing or non-empty text, the removal from _gItems before a possible size failure
        /// and every later step are the same as in the other overload, so a change to one should be
        /// checked against the other.
        /// </summary>
        private void ForceRecreate()
        {


            if (_curGText == null || _curGText.Length > 0)
                return;

            _gItems.Remove(_curGText);//remove from item list
            TFont tf = CurrentFont();

            //设置可以加载的最大文字大小
            try
            {
                // The limit uses the shared _pgSetup width rather than the current page's own
                // PageSetup, which the code below reads for the usable size.
                tf.FontSize = GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }
            GPageItem pi = (GPageItem)_pageItems[_nCurrentPage];
            Point point_g = new Point((int)(pi.Offset.X + pi.AppendWidth + pi.PageSize.Width / 2), (int)pi.Offset.Y + 4);
            if (tsbToolsText.Checked)
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(point_g), tf);
            }
            else
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(10f);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(point_g), tf, 2);
            }

            _curGText.PageOffset = new PointF(pi.Offset.X + pi.AppendWidth, pi.Offset.Y);
            _curGText.PageValidSize = (SizeF)pi.PageSetup.GetRealPageSeizeInPoint();
            _curGText.PageMargin = (SizeF)pi.PageMargin;

            _curGText.BeginEdit(0, 0);
            _curGText.Zoom(_fZoom);
            _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
            _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
            _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
            _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
            this.SetCutCopyPasteState(false, false, this.CanPaste(), 4);
            _gItems.Insert(0, _curGText);
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
            RealignText();
        }
        #endregion
        #region GetRowCountSet
        /// <summary>
        /// Returns 1 when the single-line text tool is checked and 2 in every other state,
        /// including when no text tool is active, so callers treat anything other than single-line
        /// as two rows.
        /// </summary>
        private int GetRowCountSet()
        {
            if (tsbToolsText.Checked)
                return 1;
            else
                return 2;
        }
        #endregion
        
        #endregion

        #endregion
		
        
	}

}
