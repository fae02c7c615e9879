/*
 * Sets up the editor's main form. It fills every menu, toolbar, context menu, dialog and settings
 * panel with Chinese or English text, and creates the page objects and their undo copies. It
 * stacks the pages vertically in the view and can rebuild the empty text object being edited on
 * the current page. InitialDialog creates _nMaxPageCnt pages from clones of _pgSetup, copies them
 * into _pageItems_Before, and calls RealignPages to compute each page's offset and refresh the
 * scroll range. It then makes page 0 current and picks a default font face. Both ForceRecreate
 * overloads share _curGText, _gItems, _pageItems and _nCurrentPage: they drop an empty _curGText
 * from _gItems and build a new GText centred at the top of the current page. They then wire its
 * callbacks to the form and put it at the front of _gItems.
 */
namespace SP_Editor
{
	using MyGraphics;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Runtime;
	using System.Windows.Forms;
	using System.IO;
	using SP_Editor.Properties;


	public partial class frmMain : System.Windows.Forms.Form
	{
		#region 自定义方法

		#region 界面显示及初始化
		/// <summary>
		/// Assigns captions, tooltips, dialog titles and filters for whichever of LAN_CHS or
		/// LAN_ENG Language holds; any other value leaves every control as it is. The two branches
		/// do not set the same controls. For example, label17, groupBox1, popComFontBack and
		/// tsbTableAliBottomLeft are set only in the English branch, and label2 and label3 only in
		/// the Chinese one. So a control missing from a branch keeps whatever text it had before,
		/// including text from an earlier call with the other language.
		/// </summary>
		private void SetLanguage()
		{
			if (Language == LanguageDef.LAN_CHS)
			{
				//窗体文字

				this.Text = "VELLEVIA TP-E Editor";

				this.tlsCommon.Text = "常用";
				this.tsbComNew.Text = "新建空白文档";
				this.tsbComOpen.Text = "打开";
				this.tsbComSave.Text = "保存";
				this.tsbComCut.Text = "剪切";
				this.tsbComCopy.Text = "复制";
				this.tsbComPaste.Text = "粘贴";
				this.tsbComUndo.Text = "撤销";
				this.tsbComRedo.Text = "重做";
				this.tsbComPrint.Text = "打印";
				this.tsbComPreview.Text = "打印预览";
				this.tsbComZoom.ToolTipText = "显示比例";
				this.tsbComHelp.Text = "帮助";

				this.tlsTextPro.Text = "文字属性";
				this.tsbTextVertical.Text = "竖排文本";
				this.tsbTextFontNameCmb.ToolTipText = "字体";
				this.tsbTextFontSizeCmb.ToolTipText = "字号";
				this.tsbTextBold.Text = "加粗";
				this.tsbTextItalic.Text = "斜体";
				this.tsbTextUnderLine.Text = "下划线";
				this.tsbTextRim.Text = "字符边框";
				this.tsbTextShadow.Text = "字符底纹";
				this.tsbTextShadowNone.Text = "无";
				this.tsbTextShadowHorizontal.ToolTipText = "水平线";
				this.tsbTextShadowVertical.ToolTipText = "垂直线";
				this.tsbTextShadowFDiagonal.ToolTipText = "从左上到右下的对角线";
				this.tsbTextShadowBDiagonal.ToolTipText = "从右上到左下的对角线";
				this.tsbTextShadowCross.ToolTipText = "交叉的水平线和垂直线";
				this.tsbTextShadowDiagonalCross.ToolTipText = "交叉对角线";
				this.tsbTextEffect.Text = "文字效果";
				this.tsbTextEffNone.Text = "无效果";
				this.tsbTextEffShadow.Text = "阴影";
				this.tsbTextEffOutline.Text = "轮廓线";
				this.tsbTextEffSurround.Text = "包围线";

				this.tlsTools.Text = "工具";
				this.tsbToolsSelect.Text = "选择";
				this.tsbToolsText.Text = "单行文字";
				this.tsbToolsDLText.Text = "双行文字";
				this.tsbToolsLine.Text = "直线";
				this.tsbToolsRectangle.Text = "矩形";
				this.tsbToolsEllipse.Text = "椭圆";
				this.tsbToolsFreeLine.Text = "自由曲线";
				this.tsbToolsPolygon.Text = "自由多边形";
				this.tsbInsertSymbol.Text = "特殊符号";
				this.tsbInsertPageFrame.Text = "装饰框";

				this.tsmTableInsert.Text = "表格工具栏的插入按钮的下拉菜单";
				// In menu texts the letter after & becomes the underlined access key, so
				// "插入表格(&T)" answers to T while its menu is open; a literal ampersand would have
				// to be written &&.
				this.tsmTableInsTable.Text = "插入表格(&T)...";
				this.tsmTableInsTable.ToolTipText = "插入表格";
				this.tsmTableInsRow.Text = "插入行(&R)";
				this.tsmTableInsRow.ToolTipText = "插入行";
				this.tsmTableInsColumn.Text = "插入列(&C)";
				this.tsmTableInsColumn.ToolTipText = "插入列";
				this.tsmTableDelTable.Text = "删除表格(&D)";
				this.tsmTableDelTable.ToolTipText = "删除表格";
				this.tsmTableDelRow.Text = "删除行(&R)";
				this.tsmTableDelRow.ToolTipText = "删除行";
				this.tsmTableDelColumn.Text = "删除列(&C)";
				this.tsmTableDelColumn.ToolTipText = "删除列";

				this.mnsMain.Text = "主菜单";
				this.mnuFile.Text = "文件(&F)";
				this.mniFileNew.Text = "新建(&N)";
				this.mniFileOpen.Text = "打开(&O)...";
				this.mniFileImport.Text = "导入Excel文件(&I)...";
				this.mniFileExport.Text = "导出本机文件(&E)...";
				this.mniFileDataBase.Text = "数据库(&D)";
				this.mniFileDbConnect.Text = "连接(&C)...";
				this.mniFileDbDisconnect.Text = "断开(&D)";
				this.mniFileDbOpen.Text = "改变(&O)...";
				this.mniFileSave.Text = "保存(&S)";
				this.mniFileSaveAs.Text = "另存为(&A)...";
				this.mniFilePreview.Text = "打印预览(&V)...";
				this.mniFilePrint.Text = "打印(&P)...";
				this.mniFileExit.Text = "退出(&X)";

				this.mnuEdit.Text = "编辑(&E)";
				this.mniEditUndo.Text = "撤销(&U)";
				this.mniEditRedo.Text = "重做(&R)";
				this.mniEditCut.Text = "剪切(&X)";
				this.mniEditCopy.Text = "复制(&C)";
				this.mniEditCopyTo.Text = "复制到(&C)";
				this.mniEditCopyToOther.Text = "其他页(&O)";
				this.mniEditCopyToBack.Text = "后继页(&B)";
				this.mniEditPaste.Text = "粘贴(&V)";
				this.mniEditDelete.Text = "删除(&D)";
				this.mniEditSelectAll.Text = "全选(&L)";

				this.mnuInsert.Text = "插入(&I)";
				this.mniInsertPageFrame.Text = "装饰框(&F)...";
				this.mniInsPicBarbolas.Text = "剪贴图集(&U)...";
				this.mniInsertSymbolAll.Text = "符号(&M)...";
				this.mniInsertSymbol.Text = "特殊符号(&Y)...";

				this.mnuHelp.Text = "帮助(&H)";
				this.mniHelpHelp.Text = "使用帮助(&H)";
				this.mniHelpAbout.Text = "关于(&A)";

				this.tsmComNew.Text = "新建空白文档";

				this.tslInformation.Text = "就绪";

				this.saveFileDialog.Title="保存";

				// A dialog filter is a list of description|pattern pairs, with several patterns in
				// one pair joined by semicolons; this one has a single pair offering .xls and
				// .xlsx together, and its full-width parentheses are display text only.
				this.openExcelFile.Filter = "所有 Excel 文件 （*.xls;*.xlsx）|*.xls;*.xlsx";
				this.openExcelFile.Title = "打开Excel文件";

				//右键菜单文本框

				this.popTextSelect.Text = "选择(&S)";
				this.popTextCut.Text = "剪切(&X)";
				this.popTextCopy.Text = "复制(&C)";
				this.popTextPaste.Text = "粘贴(&P)";
				this.popTextJustification.Text = "字符间距(&J)...";
				this.popTextSymbol.Text = "插入符号(&I)...";
				this.popTextDelete.Text = "删段(&D)...";
				this.popTextInsert.Text = "插入段(&T)...";
				this.popSetFollowingSection.Text = "应用到后续(&A)...";
				this.popDeleteSN.Text = "删除序号(&D)...";
				this.popComFont.Text = "套用当前字体(&F)";
				this.popComFontAll.Text = "全部页(&A)";
				this.popComFontCurrent.Text = "当前页(&C)";
				this.popComTJ.Text = "套用字符间距(&K)";
				this.popComTJAll.Text = "全部页(&A)";
				this.popComTJCurrent.Text = "当前页(&C)";
				this.popComTJBack.Text = "后续页(&B)";
				this.popComTD.Text = "套用文本方向(&D)";
				this.popComTDAll.Text = "全部页(&A)";
				this.popComTDCurrent.Text = "当前页(&C)";
				this.popComTDBack.Text = "后续页(&B)";

				//装饰框
				this.popPageFrameAuto.Text = "自动调整(&A)";
				this.popPageFrameClear.Text = "清除(&C)";
				this.popPageFrameClearAll.Text = "全部页(&A)";
				this.popPageFrameClearCurrent.Text = "当前页(&C)";
				this.popPageFrameClearBack.Text = "后续页(&B)";
				this.popImageScale.Text = "套用缩放比例(&S)";
				this.popImgScaleAll.Text = "全部页(&A)";
				this.popImgScaleCurrent.Text = "当前页(&C)";
				this.popImgScaleBack.Text = "后续页(&B)";

				//数据库
				this.tlsDataBase.Text = "数据库";
				this.ttbDbName.ToolTipText = "数据库";
				this.tsbDbOpen.Text = "打开数据库";
				this.tsbDbDisconnect.Text = "断开连接";
				this.tsbDbFirst.Text = "第一个记录";
				this.tsbDbPre.Text = "上一个记录";
				this.tsbDbNext.Text = "下一个记录";
				this.tsbDbLast.Text = "最后一个记录";
				this.tsbDbFilter.Text = "过滤";
				this.tsbDbCaptionCmb.Items.Clear();
				// Clearing Items also drops the combo's selection, so an index chosen before this
				// call has to be set again afterwards. Index 0 is the entry without captions and
				// index 1 the one with them, in the same order as the English list, so an index
				// means the same choice in both languages.
				this.tsbDbCaptionCmb.Items.AddRange(new System.Object[] {"无标题","有标题"});
				this.tsbDbCaptionCmb.ToolTipText = "是否显示标题";
				// Five description|pattern pairs: the first combines all four extensions and is
				// the one offered while FilterIndex keeps its default of 1; the other four each
				// offer a single extension.
				this.openDataBase.Filter = "数据库文件(*.mdb;*.xls;*.csv;*.txt)|*.mdb;*.xls;*.csv;*.txt|数据库文件(*.mdb)|*.mdb|Excel文件(*.xls)|*.xls|CSV文件(*.csv)|*.csv|文本文件(*.txt)|*.txt";
				this.popDbText.Text = "粘贴为文本(&T)";
				this.popDbBarcode.Text = "粘贴为条码(&B)";
				this.popDbEditFont.Text = "套用当前字体(&F)";
				this.popDbEditFontAll.Text = "全部页(&A)";
				this.popDbEditFontCurrent.Text = "当前页(&C)";
				this.popDbEditFontBack.Text = "后续页(&B)";
				this.popDbEditItemFont.Text = "应用字体(&T)";
				this.popDbEditAuto.Text = "自动调整(&A)";
				this.popDbEditDisperse.Text = "分散对齐(&D)";

				// 参数设置
				this.chkAutoTruncation.Text = "自动截断";
				this.gbxPageSize.Text = "段长设置";
				this.chkAutoLength.Text = "全部自动";
				this.label15.Text = " 宽度：";
				// Both branches add the four materials in the same order (label, tube, shrink
				// tube, marker strip), so an index keeps its meaning across a language switch; as
				// with the caption combo, the Clear removes the current selection.
				this.cmbFormat.Items.Clear();
				this.cmbFormat.Items.AddRange(new object[] {
																						 "贴纸",
																						 "套管",
																						 "热缩管",
																						 "标记条"});
				this.label13.Text = " 材料：";
				this.label14.Text = "当前长度";
				this.label2.Text = "选择长度";
				this.label3.Text = "当前及以下长度";
				
				//表格
				this.tsbTableAliTopLeft.Text="左上对齐";
				this.tsbTableAliTopCenter.Text="中上对齐";
				this.tsbTableAliTopRight.Text="右上对齐";
				this.tsbTableAliCenterLeft.Text="左中对齐";
				this.tsbTableAliCenterCenter.Text="中中对齐";
				this.tsbTableAliCenterRight.Text="右中对齐";
				this.popPageFrameAuto.Text = "自动调整(&A)";
				this.popDbEditAuto.Text="自动调整(&A)";
				
				//文本框序号
				this.tsbTextSN.Text="序号";
				this.rb_autoselect.Text="自动";
				this.label4.Text="开始段";
				this.label5.Text="结束段";
				this.rb_select.Text="手动";
				this.label1.Text="(毫米)";
				this.groupBox2.Text="重复设置";
				this.groupBox3.Text="序号";
				this.groupBox4.Text="修饰设置";
				this.label6.Text="重复值";
				this.label11.Text="结束序号";
				this.label7.Text="下划线";
				this.label8.Text="边框";
				this.label16.Text="字体";
				this.label9.Text="重复";
				this.label10.Text="序号";
				this.rb_digit.Text="数字";
				this.lbl_Start.Text="类型";
				this.rb_letter.Text="字母";
				this.tbTextSub.Text="上标";
				this.tbTextSup.Text="下标";
				
				// The three choices under the segment-delete item cover the current segment, a
				// selected range of segments, and the current segment through the last one.
				this.popTextDelete_Current.Text="当前段";
				this.popTextDelete_Range.Text="选择段";
				this.popTextDelete_Cbellow.Text= "当前段及以下";

				//文本左右对齐
				this.tsbTextLeft.Text = "居左";
				this.tsbTextCenter.Text = "居中";
				//条码
				this.mniInsPicture.Text = "来自文件(&P)...";
                this.mniInsPicSigns.Text = "标识集(&S)...";
			    this.mniInsertBarCode.Text= "条形码(&B)...";
			    this.tsbInsertBarCode.ToolTipText = "条形码";
			    this.mniFileImages.Text = "导入图片文件";
			}
			else if (Language == LanguageDef.LAN_ENG)
			{

				//窗体文字

				this.Text = "VELLEVIA TP-E Editor";


				//Panel Notice
				label17.Text = "Processing Please wait.....";


				this.tlsCommon.Text = "Common";
				this.tsbComNew.Text = "New File";
				this.tsbComOpen.Text = "Open";
				this.tsbComSave.Text = "Save";
				this.tsbComCut.Text = "Cut";
				this.tsbComCopy.Text = "Copy";
				this.tsbComPaste.Text = "Paste";
				this.tsbComUndo.Text = "Undo";
				this.tsbComRedo.Text = "Redo";
				this.tsbComPrint.Text = "Print";
				this.tsbComPreview.Text = "Preview";
				this.tsbComZoom.ToolTipText = "Zoom";
				this.tsbComHelp.Text = "Help";


				this.tlsTextPro.Text = "Text Properties";
				this.tsbTextVertical.Text = "Vertical Text";
				this.tsbTextFontNameCmb.ToolTipText = "Font Name";
				this.tsbTextFontSizeCmb.ToolTipText = "Character Size";
				this.tsbTextBold.Text = "Bold";
				this.tsbTextItalic.Text = "Italic";
				this.tsbTextUnderLine.Text = "UnderLine";
				this.tsbTextRim.Text = "Text Rim";
				this.tsbTextShadow.Text = "Text Shading";
				this.tsbTextShadowNone.Text = "None";
				this.tsbTextShadowHorizontal.ToolTipText = "Horizontal Line";
				this.tsbTextShadowVertical.ToolTipText = "Vertical Line";
				this.tsbTextShadowFDiagonal.ToolTipText = "A 45-degree Downward Line";
				this.tsbTextShadowBDiagonal.ToolTipText = "A 45-degree Upward Line";
				this.tsbTextShadowCross.ToolTipText = "Horizontal And vertical Cross-hatch Line";
				this.tsbTextShadowDiagonalCross.ToolTipText = "45-degree Crosshatch Line";
				this.tsbTextEffect.Text = "Text Effect";
				this.tsbTextEffNone.Text = "None";
				this.tsbTextEffShadow.Text = "Shading";
				this.tsbTextEffOutline.Text = "Outline";
				this.tsbTextEffSurround.Text = "Surround Line";




				this.tlsTools.Text = "Tools";
				this.tsbToolsSelect.Text = "Select";
				this.tsbToolsText.Text = "Text";
				this.tsbToolsDLText.Text = "Double Rows Text";
				this.tsbToolsLine.Text = "Line";
				this.tsbToolsRectangle.Text = "Rectangle";
				this.tsbToolsEllipse.Text = "Ellipse";
				this.tsbToolsFreeLine.Text = "Free Curve";
				this.tsbToolsPolygon.Text = "Polygon";
				this.tsbInsertSymbol.Text = "Special Symbols";
				this.tsbInsertPageFrame.Text = "Decorative Rim";



				this.tsmTableInsert.Text = "Table Dropdown Menus";
				this.tsmTableInsTable.Text = "Insert Table(&T)...";
				this.tsmTableInsTable.ToolTipText = "Insert Table";
				this.tsmTableInsRow.Text = "Insert Row(&R)";
				this.tsmTableInsRow.ToolTipText = "Insert Row";
				this.tsmTableInsColumn.Text = "Insert Column(&C)";
				this.tsmTableInsColumn.ToolTipText = "Insert Column";
				this.tsmTableDelTable.Text = "Delete Table(&D)";
				this.tsmTableDelTable.ToolTipText = "Delete Table";
				this.tsmTableDelRow.Text = "Delete Row(&R)";
				this.tsmTableDelRow.ToolTipText = "Delete Row";
				this.tsmTableDelColumn.Text = "Delete Column(&C)";
				this.tsmTableDelColumn.ToolTipText = "Delete Column";


				this.mnsMain.Text = "Main Menu";
				this.mnuFile.Text = "File(&F)";
				this.mniFileNew.Text = "New(&N)";
				this.mniFileOpen.Text = "Open(&O)...";
				this.mniFileImport.Text = "Import Excel File(&I)...";
				this.mniFileExport.Text = "Export File To SD Card(&E)...";
				this.mniFileDataBase.Text = "DataBase(&D)";
				this.mniFileDbConnect.Text = "Connect(&C)...";
				this.mniFileDbDisconnect.Text = "Disconnect(&D)";
				this.mniFileDbOpen.Text = "Open(&O)...";
				this.mniFileSave.Text = "Save(&S)";
				this.mniFileSaveAs.Text = "Save As(&A)...";
				this.mniFilePreview.Text = "Preview(&V)...";
				this.mniFilePrint.Text = "Print(&P)...";
				this.mniFileExit.Text = "Exit(&X)";

				this.mnuEdit.Text = "Edit(&E)";
				this.mniEditUndo.Text = "Undo(&U)";
				this.mniEditRedo.Text = "Redo(&R)";
				this.mniEditCut.Text = "Cut(&X)";
				this.mniEditCopy.Text = "Copy(&C)";
				this.mniEditCopyTo.Text = "Copy To(&C)";
				this.mniEditCopyToOther.Text = "Others(&O)";
				this.mniEditCopyToBack.Text = "Nexts(&B)";
				this.mniEditPaste.Text = "Paste(&V)";
				this.mniEditDelete.Text = "Delete(&D)";
				this.mniEditSelectAll.Text = "Select All(&L)";

				this.mnuInsert.Text = "Insert(&I)";
				this.mniInsertPageFrame.Text = "Decorative Rim(&F)...";
				this.mniInsPicBarbolas.Text = "Clip-arts(&U)...";
				this.mniInsertSymbolAll.Text = "Symbol(&M)...";
				this.mniInsertSymbol.Text = "Special Symbol(&Y)...";

				this.mnuHelp.Text = "Help(&H)";
				this.mniHelpHelp.Text = "Use Help(&H)";
				this.mniHelpAbout.Text = "About(&A)";

				this.tsmComNew.Text = "New File";

				this.tslInformation.Text = "Ready";


				this.saveFileDialog.Title="Save";


				this.openExcelFile.Filter = "All Excel Files （*.xls;*.xlsx）|*.xls;*.xlsx";
				this.openExcelFile.Title = "Open Excel File";




				//右键菜单文本框

				this.popTextSelect.Text = "Select(&S)";
				this.popTextCut.Text = "Cut(&X)";
				this.popTextCopy.Text = "Copy(&C)";
				this.popTextPaste.Text = "Paste(&P)";
				this.popTextJustification.Text = "Character Space (&J)...";
				this.popTextSymbol.Text = "Insert Symbol(&I)...";
				this.popTextDelete.Text = "Delete Segment(&D)...";
				this.popTextInsert.Text = "Insert Segment(&T)...";
				this.popSetFollowingSection.Text = "Apply to following segments(&A)...";
				this.popDeleteSN.Text = "Delete Sequence(&D)...";
				this.popComFont.Text = "Using The Current Font(&F)";
				this.popComFontAll.Text = "All(&A)";
				this.popComFontCurrent.Text = "Current(&C)";
				this.popComFontBack.Text = "Next(&B)";
				this.popComTJ.Text = "Using The Current Character Space(&K)";
				this.popComTJAll.Text = "All(&A)";
				this.popComTJCurrent.Text = "Current(&C)";
				this.popComTJBack.Text = "Next(&B)";
				this.popComTD.Text = "Using The Current Font Direction(&D)";
				this.popComTDAll.Text = "All(&A)";
				this.popComTDCurrent.Text = "Current(&C)";
				this.popComTDBack.Text = "Next(&B)";
				

				//装饰框
				this.popPageFrameAuto.Text = "AutoFit(&A)";
				this.popPageFrameClear.Text = "Clear(&C)";
				this.popPageFrameClearAll.Text = "All(&A)";
				this.popPageFrameClearCurrent.Text = "Current(&C)";
				this.popPageFrameClearBack.Text = "Next(&B)";
				this.popImageScale.Text = "Using The Current Scaling(&S)";
				this.popImgScaleAll.Text = "All(&A)";
				this.popImgScaleCurrent.Text = "Current(&C)";
				this.popImgScaleBack.Text = "Next(&B)";

				//数据库
				this.tlsDataBase.Text = "DataBase";
				this.ttbDbName.ToolTipText = "DataBase";
				this.tsbDbOpen.Text = "Open A DataBase";
				this.tsbDbDisconnect.Text = "Disconnect";
				this.tsbDbFirst.Text = "First";
				this.tsbDbPre.Text = "Previous";
				this.tsbDbNext.Text = "Next";
				this.tsbDbLast.Text = "Last";
				this.tsbDbFilter.Text = "Filter";
				this.tsbDbCaptionCmb.Items.Clear();
				this.tsbDbCaptionCmb.Items.AddRange(new System.Object[] {"No Column Name","Column Name"});
				this.tsbDbCaptionCmb.ToolTipText = "Whether to display the title";
				this.openDataBase.Filter = "DataBase File(*.mdb;*.xls;*.csv;*.txt)|*.mdb;*.xls;*.csv;*.txt|DataBase File(*.mdb)|*.mdb|Excel File(*.xls)|*.xls|CSV File(*.csv)|*.csv|Text File(*.txt)|*.txt";
				this.popDbText.Text = "Paste As Text(&T)";
				this.popDbBarcode.Text = "Paste As BarCode(&B)";
				this.popDbEditFont.Text = "Using Ther Current Font(&F)";
				this.popDbEditFontAll.Text = "All(&A)";
				this.popDbEditFontCurrent.Text = "Current(&C)";
				this.popDbEditFontBack.Text = "Next(&B)";
				this.popDbEditItemFont.Text = "Apply The Current Font(&T)";
				this.popDbEditAuto.Text = "Auto Adjust(&A)";
				this.popDbEditDisperse.Text="Distributed (&D)";


				// 参数设置
				this.groupBox1.Text="Media setting";
				this.chkAutoTruncation.Text = "Auto Truncation";
				this.gbxPageSize.Text = "Segment length setting";
				this.chkAutoLength.Text = "All Automatic";
				this.label15.Text = " Width:";
				this.cmbFormat.Items.Clear();
				this.cmbFormat.Items.AddRange(new object[] {
																						 "Label",
																						 "Tube",
																						 "Shrink Tube",
																						 "Plate"});
				this.label13.Text = " Media:";
				this.label14.Text = " Current:";

				//表格
				this.tsbTableAliTopLeft.Text="Top-Left Justfying";
				this.tsbTableAliTopCenter.Text="Center-Top Justfying";
				this.tsbTableAliTopRight.Text="Right-Top Justfying";
				this.tsbTableAliCenterLeft.Text="Left-Center Justfying";
				this.tsbTableAliCenterCenter.Text="Center-Center Justfying";
				this.tsbTableAliCenterRight.Text="Right-Center Justfying";
				this.tsbTableAliBottomLeft.Text="Left-Bottom Justfying";
				this.popPageFrameAuto.Text = "AutoFit(&A)";
				this.popDbEditAuto.Text="AutoFit(&A)";
				
				
				//文本框序号
				this.tsbTextSN.Text="Sequence";
				this.rb_autoselect.Text="Automatic";
				this.label4.Text="Start";
				this.label5.Text="End";
				this.rb_select.Text="Specify";
				this.label1.Text="(mm)";
				this.groupBox2.Text="Repeat setting";
				this.groupBox3.Text="End sequence setting";
				this.groupBox4.Text="Effect setting";
				this.label6.Text="Values";
				this.label11.Text="Sequence End";
				this.label7.Text="Underline";
				this.label8.Text="Texttrim";
				this.label16.Text="Font";
				this.label9.Text="Repeat";
				this.label10.Text="Sequence";
				this.rb_digit.Text="Digit";
				this.lbl_Start.Text="Type";
				this.rb_letter.Text="Letter";
				this.tbTextSub.Text="Superscript";
				this.tbTextSup.Text="Subscript";
				
				this.popTextDelete_Current.Text="Current";
				this.popTextDelete_Range.Text="Range";
				this.popTextDelete_Cbellow.Text="Current to End";

				//文本左右对齐
				this.tsbTextLeft.Text = "Left";
				this.tsbTextCenter.Text = "Center";
				//条码
				this.mniInsPicture.Text = "From File(&P)...";
                this.mniInsPicSigns.Text = "Logo set(&S)...";
			    this.mniInsertBarCode.Text= "BarCode(&B)...";
			    this.tsbInsertBarCode.ToolTipText = "BarCode";
			    this.mniFileImages.Text = "Import Picture File";
					}

		}

		/// <summary>
		/// Casts the entry at _nCurrentPage in _pageItems to a page. It throws if that index is
		/// outside the list or the entry is not a GPageItem, so the list must be filled
		/// (InitialDialog does this) and _nCurrentPage kept in range before any call.
		/// </summary>
		private MyGraphics.GPageItem CurrentPage()
		{
			return (MyGraphics.GPageItem)_pageItems[_nCurrentPage];
		}

		/// <summary>
		/// Builds the starting state of the form in an order the later steps rely on. Layout and
		/// controls come first, then defaults and toolbars. The pages are created next and then
		/// copied, because RealignPages, SetPageSetup and SetCurrentPage(0) all read _pageItems,
		/// and the undo list is built from those pages. Font selection and InitRecordFont come
		/// last.
		/// </summary>
		private void InitialDialog()
		{
			pnlClient.Padding = new Padding(0, 0, 0, 0);
			splForm.Panel2Collapsed = true;
			tsbComZoom.SelectedIndex = 3;
			LoadCursor();
			// The ruler is attached to the client panel and gets the same _ptMargin that
			// RealignPages uses to place the pages.
			_ruler = new ElnoRa.Ruler(pnlClient);
			_ruler.Margin = new Point(_ptMargin.X, _ptMargin.Y);
			pnlClient.Dock = DockStyle.Fill;
			pnlView.Dock = DockStyle.Fill;
			pnlView.Cursor = _csrNone;

			splForm.Dock = DockStyle.Fill;
			// While Panel2 is collapsed this has no visible effect; once it is shown, the splitter
			// cannot make that panel narrower than 180 pixels.
			splForm.Panel2MinSize = 180;
			splBottom.Dock = DockStyle.Fill;
			splView.Dock = DockStyle.Fill;
			splView.Panel2Collapsed = true; // 默认不显示文本框序号
			splDataBase.Dock = DockStyle.Fill;
			tsbDbCaptionCmb.SelectedIndex = 0;

			LoadDefult(); // 加载参数缺省值，以便之后使用 Db 参数设置
			// The scopes a new document starts with (as NewFileInit sets them): the font buttons
			// record for every page, alignment and effects act on the current page.
			cb_font.SelectedIndex = 0;
			cb_decorate.SelectedIndex = 1;
			// The segment length and the repeat count apply to every segment, as after File New.
			cb_select.SelectedIndex = 0;
			cb_repeat.SelectedIndex = 0;

			InitToolBars();

			_pgSetup_Before = _pgSetup.Clone(); // 初始化 撤消参数设置对象
			_pgSetup.GetPageSeizeInPoint(); //获取真实像素大小

			// Each page gets the object returned by _pgSetup.Clone() rather than _pgSetup itself.
			// Its Index equals I, which is also its position in _pageItems as long as the list
			// starts out empty, since the loop only appends.
			for (int I=0;I<_nMaxPageCnt;I++)
			{
				//创建页对象，并添加到 _pageItems 数组列表中
				MyGraphics.GPageItem gItem = new MyGraphics.GPageItem(); // 页对象
				gItem.Parent = pnlView;
				gItem.Index = I;
				gItem.PageSetup = _pgSetup.Clone();
				gItem.Focused = true;
				_pageItems.Add(gItem);
			}
            _pageItems_Before.Clear();  // 用来存储撒销操作前的对象内容
            // After the Clear, the undo list receives a Copy of every page in the same order, so
            // _pageItems_Before has one snapshot per page at matching positions.
            for (int I = 0; I < _pageItems.Count; I++)
            {
                MyGraphics.GPageItem tempPage = new MyGraphics.GPageItem();
                tempPage = ((GPageItem)_pageItems[I]).Copy();
                _pageItems_Before.Add(tempPage);
            }		
			// RealignPages walks indexes 0 to _nMaxPageCnt - 1 of _pageItems, so it can only run
			// after the loop above has added that many pages.
			RealignPages(); //重新设置每页对象的偏移(Offset)值
			SetPageSetup(_pgSetup);  //给页面设置赋值

			SetFocus2View();
			SetCurrentPage(0); //设置为第一页为当前页

			// Mono's tool strip panel leaves the strips' locations aside: its first layout flows them
			// into one row and sizes the panel to that row. Its layout stays off, so the strips keep
			// the designer's rows and places.
			tspTop.SuspendLayout();
			tspTop.AutoSize = false;
			tspTop.Dock = DockStyle.Top;
			// The print button is placed directly to the right of tlsCommon, on the strip panel's
			// top row, using tlsCommon's width at this point.
			btnPrint.Location =new Point(tlsCommon.Location.X+tlsCommon.Width,tspTop.Location.Y);
			// Mono raises no Click of a ToolStripComboBox when its box is clicked, only the box's own.
			tsbTextFontNameCmb.ComboBox.Click += tsbTextFontNameCmb_Click;
			tsbTextFontSizeCmb.ComboBox.Click += tsbTextFontSizeCmb_Click;
			if (Language == LanguageDef.LAN_ENG) 
			{ 
				// 设置为默认值
				int nIndex = tsbTextFontNameCmb.Items.IndexOf(new Font("Arial", 9f).Name);
				// A system without the face gives the family it stands in with. IndexOf gives -1
				// when that is not in the list either; the first font is taken then, since
				// CurrentFont needs a selected font.
				tsbTextFontNameCmb.SelectedIndex = System.Math.Max((int)nIndex,0);

			}
			else if (Language == LanguageDef.LAN_CHS) { 
				
				// 默认中文字体的设置
				int nIndex = tsbTextFontNameCmb.Items.IndexOf(new Font("黑体", 9f).Name);
				tsbTextFontNameCmb.SelectedIndex = System.Math.Max((int)nIndex,0);
			
			}

			// Runs after the font-name combo has been given a selection, which both language
			// branches ensure by falling back to index 0.
			InitRecordFont();

		}

		// 重新设置每页对象的偏移(Offset)值
		private void RealignPages() 
		{
			MyGraphics.GPageItem gItem = (GPageItem)_pageItems[0];

			// 垂直偏移
			for (int I = 0; I < this._nMaxPageCnt; I++) 
			{

				gItem = (GPageItem)_pageItems[I];
				gItem.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + gItem.Size.Height)*I);

			}
			// The scroll range is recomputed only after every offset is set, so it covers the full
			// stacked height; the whole view is then invalidated so every page is redrawn at its
			// new place.
			ResetViewScrollRang();
			pnlView.Invalidate();
		}

		

		/// <summary>
		/// Rebuilds the current text object only while it exists and is still empty, giving it the
		/// size fFontSizse. It places the new text centred at the top of the current page with the
		/// page's geometry and zoom, and hooks up its callbacks. It inserts it at the front of
		/// _gItems and redraws only its region before RealignText runs.
		/// </summary>
		private void ForceRecreate(float fFontSizse)
		{
			// A null text, or one that already holds characters, returns at once with nothing
			// changed; only an empty text is thrown away and rebuilt.
			if (_curGText == null || _curGText.Length > 0) return;
			_gItems.Remove(_curGText);

			MyGraphics.TFont aFont = CurrentFont();
			// Setting FontSize may throw for a size the font rejects; the message is shown and the
			// method stops without creating a new text.
			try {aFont.FontSize = fFontSizse;}
			catch(Exception exc) 
			{
				System.Windows.Forms.MessageBox.Show(exc.Message);
				return;
			}

			GPageItem gItem =(GPageItem)_pageItems[_nCurrentPage];
			// The X coordinate is the horizontal centre of the page after its appended width, and
			// Y is four units below the page's top. For example, an offset of (20, 340), an
			// AppendWidth of 0 and a page width of 200 give (120, 344) before PtToView converts it
			// to view coordinates.
			Point ptInit = new Point((int)(gItem.Offset.X+gItem.AppendWidth+gItem.PageSize.Width/2),(int)gItem.Offset.Y+4);
			// With the single-line tool checked, the text is built with the default constructor;
			// otherwise it gets the constructor taking 2, matching the two rows GetRowCountSet
			// reports. The size combo shows maxfontsize or 10, not fFontSizse. If that value is
			// not in _lstFloatFontSize, IndexOf returns -1 and the combo's selection is cleared.
			if (tsbToolsText.Checked)  
			{
				// _bInitializing is raised only for the programmatic selection change and lowered
				// again right after it.
				_bInitializing = true;
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
				_bInitializing = false;

				_curGText = new MyGraphics.GText(pnlView,PtToView(ptInit),aFont);
			}
			else
			{
				_bInitializing = true;
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf((float)10);
				_bInitializing = false;
				_curGText = new MyGraphics.GText(pnlView,PtToView(ptInit),aFont,2);
			
			}

			// The text gets the same page geometry used for ptInit: the page's offset past its
			// appended width, its real size in points from the page setup, and its margin.
			_curGText.PageOffset = new System.Drawing.PointF(gItem.Offset.X+gItem.AppendWidth,gItem.Offset.Y);
			_curGText.PageValidSize = (System.Drawing.SizeF)gItem.PageSetup.GetRealPageSeizeInPoint(); 
			_curGText.PageMargin = (System.Drawing.SizeF)gItem.PageMargin;
			// Editing starts at position 0 and the current zoom is applied immediately, so the new
			// text appears at the same scale as the pages. The four callbacks pass font,
			// selection, undo/redo and scroll changes back to the form's handlers.
			_curGText.BeginEdit(0, 0);
			_curGText.Zoom(_fZoom);
			_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
			_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
			_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
			_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
			// Cut and copy are disabled because the new text has nothing to select; paste follows
			// CanPaste.
			SetCutCopyPasteState(false,false,CanPaste(),(int)(MyGraphics.CopyCutEnum.INS));
			// Inserting at index 0 puts the new text at the front of _gItems. Only its region,
			// converted to client coordinates, is invalidated, rather than the whole view.
			_gItems.Insert(0,_curGText);
			pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
			RealignText();
		}

		/// <summary>
		/// Works like the overload taking a size, except that the new size comes from
		/// GetMaxFontSize, so the font follows the row count and the page width instead of a value
		/// passed in.
		/// </summary>
		private void ForceRecreate()
		{
			if (_curGText == null || _curGText.Length > 0) return;
			_gItems.Remove(_curGText);

			MyGraphics.TFont aFont = CurrentFont();
			// The page width is truncated to an int before use, so 200.7 is passed as 200; the row
			// count is 1 for the single-line tool and 2 otherwise.
			try {aFont.FontSize = GetMaxFontSize(GetRowCountSet(),(int)_pgSetup.PageSize.Width);}
			catch(Exception exc) 
			{
				System.Windows.Forms.MessageBox.Show(exc.Message);
				return;
			}

			GPageItem gItem =(GPageItem)_pageItems[_nCurrentPage];
			Point ptInit = new Point((int)(gItem.Offset.X+gItem.AppendWidth+gItem.PageSize.Width/2),(int)gItem.Offset.Y+4);
			if (tsbToolsText.Checked)  
			{
				_bInitializing = true;
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
				_bInitializing = false;
				_curGText = new MyGraphics.GText(pnlView,PtToView(ptInit),aFont);
			}
			else
			{
				_bInitializing = true;
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf((float)10);
				_bInitializing = false;
				_curGText = new MyGraphics.GText(pnlView,PtToView(ptInit),aFont,2);
			
			}

			_curGText.PageOffset = new System.Drawing.PointF(gItem.Offset.X+gItem.AppendWidth,gItem.Offset.Y);
			_curGText.PageValidSize = (System.Drawing.SizeF)gItem.PageSetup.GetRealPageSeizeInPoint(); 
			_curGText.PageMargin = (System.Drawing.SizeF)gItem.PageMargin;
			_curGText.BeginEdit(0, 0);
			_curGText.Zoom(_fZoom);
			_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
			_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
			_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
			_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
			SetCutCopyPasteState(false,false,CanPaste(),(int)(MyGraphics.CopyCutEnum.INS));
			_gItems.Insert(0,_curGText);
			pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
			RealignText();
		}

		/// <summary>
		/// Returns 1 when the single-line text tool is checked and 2 otherwise. This is the same
		/// split ForceRecreate uses to choose between the GText constructors, so the font size and
		/// the row layout agree.
		/// </summary>
		private int GetRowCountSet()
		{
			if (tsbToolsText.Checked) return 1;
			return 2;
		}
		#endregion 界面显示及初始化

		#endregion

	}
}
