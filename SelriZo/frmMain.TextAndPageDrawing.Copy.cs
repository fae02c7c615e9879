/*
 * Manages the main form's text items, its startup setup, and how each page is drawn and switched.
 * CreateText and CreateText_Num either resume editing the first text item in the page's item list
 * or build a new one. A new item is anchored on the page, wired to the form's font, selection,
 * undo and scroll handlers, and added to _gItems. LoadDefult sizes the static per-page tables on
 * RowItem and GText, and CreatePagePaths, CreateBackground, ShowPageSetup and ShowPrintArea turn
 * the page setup into outlines offset by _ptMargin. SetCurrentPage and SetCurrentPage_setfont
 * close the current edit, swap _gItems to the target page's list, copy its setup into _pgSetup,
 * and then call CreateText. The page geometry and the toolbar state depend on the shared fields
 * _nCurrentPage, _pgSetup, _fZoom and _curGText.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Print = System.Drawing.Printing;
using PageSetup;
using MyGraphics;
using ElnoRa;
using System.IO;
using Microsoft.Win32;
using FileTypeRegist;


namespace SelriZo
{
    public partial class frmMain : Form
    {
        #region 初始化创建纯文本图像项及PageItem纯文本页面对象
        /// <summary>
        /// 创建文本图形
        /// </summary>
        private void CreateText(bool retvertical, VerticalTextType rettype)
        {
            // font data
            TFont tFont;

            // monitor have GText
            foreach (GBase gbase in _gItems)
            {
                // The loop returns on the first text item it finds, so this method never adds a
                // second text item to a page that already holds one; it resumes that item instead.
                if (gbase.ObjectID == ObjectIDs.Text)
                {
                    _curGText = (GText)gbase;
                    // Editing resumes at row RowCount−1, column 0. Zoom and the four callbacks are
                    // set again exactly as for a new item below, so a resumed item reports font,
                    // selection, undo and scroll changes to this form in the same way.
                    _curGText.BeginEdit(_curGText.RowCount - 1, 0);
                    _curGText.Zoom(_fZoom);
                    _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
                    _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
                    _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
                    _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
                    SetCutCopyPasteState(false, false, CanPaste(), 4);
                    // A one-row item checks the single-line text button and any other row count
                    // checks the double-line button. _bInitializing is held true only while code
                    // sets these buttons.
                    _bInitializing = true;
                    if (_curGText.RowCount == 1)
                    {
                        tsbToolsText.Checked = true;
                        tsbToolsDLText.Checked = false;
                    }
                    else
                    {
                        tsbToolsText.Checked = false;
                        tsbToolsDLText.Checked = true;
                    }
                    _bInitializing = false;
                    // Pushing the item's font through the form's font handler makes the font
                    // controls match the resumed item before returning.
                    GText_FontCallBack(_curGText.CurrentFont);
                    return;
                }
            }

            // For a new item, the current font size is capped by GetMaxFontSize for the configured
            // row count and the page width. For example, a size of 24 with a maximum of 18 becomes
            // 18. If that call throws, its message is shown and no item is created.
            tFont = CurrentFont();
            try
            {
                tFont.FontSize = Math.Min(tFont.FontSize, GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width));
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
                return;
            }
            GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];
            // The anchor sits at the page's horizontal middle, past its appended width, and four
            // times the top margin below the page top. For example, with Offset (20,10),
            // AppendWidth 0, width 100 and fTop 2, X = 20+0+50 = 70 and Y = (int)(10+8+0.5) = 18.
            Point p = new Point((int)(pageItem.Offset.X + pageItem.AppendWidth + (float)pageItem.PageSize.Width / 2), (int)(pageItem.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5));
            // In single-line mode the size combo is set to the index of maxfontsize. If that value
            // is not in _lstFloatFontSize, IndexOf gives −1 and the combo ends up with no
            // selection. Double-line mode selects 10 and uses the constructor with the extra
            // argument 2.
            if (tsbToolsText.Checked)
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(p), tFont);
            }
            else
            {
                // 初始化字体 10PT
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf((float)10);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(p), tFont, 2);
            }
            _curGText.Language = Language;//设置编辑框属性
            // The new item gets its page's origin (after the appended width), printable size and
            // margin, so it can lay itself out within that page.
            _curGText.PageOffset = new PointF(pageItem.Offset.X + pageItem.AppendWidth, pageItem.Offset.Y);//编辑框自己位置信息
            _curGText.PageValidSize = pageItem.PageSetup.GetRealPageSeizeInPoint();
            _curGText.PageMargin = pageItem.PageMargin;         // 断行用
            
            // A new item starts editing at row 0, column 0. Zoom and callbacks are then attached
            // as in the resume path above.
            _curGText.BeginEdit(0, 0);
            _curGText.Zoom(_fZoom);
            _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
            _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
            _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
            _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
            // Placement depends on alignment. Centre-centre calls CenterCenter. Left-centre clears
            // both double-line offsets for a double-line item and then moves the item vertically.
            // Any other alignment leaves it at the anchor.
            if (_curGText.textalign == TextAlign.ALIGN_CENTER_CENTER)
            {
                _curGText.CenterCenter();
            }
            else if (_curGText.textalign == TextAlign.ALIGN_LEFT_CENTER)
            {
                //是否是双联标签
                if (_curGText.isDline)
                {
                    _curGText.doublelineOffsetWidth[0] = 0;
                    _curGText.doublelineOffsetWidth[1] = 0;
                }
                // EndDrag gets an X delta of 0 and a rounded Y delta equal to page top + margin
                // height + (printable height − form height)/2 − current Y. For example, 10 + 5 +
                // (400−300)/2 − 30 = 35.
                _curGText.EndDrag(0, (int)(_curGText.PageOffset.Y + _curGText.PageMargin.Height + (_curGText.PageValidSize.Height - this.Height) / 2 - _curGText.Position.Y + 0.5));
            }
            SetCutCopyPasteState(false, false, CanPaste(), 4);
            // The item joins the page list only after it is fully set up. Its region is converted
            // to client coordinates before the panel repaints.
            _gItems.Add(_curGText);
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
            GText_FontCallBack(_curGText.CurrentFont);
            RealignText();

            // The vertical flags are assigned after RealignText and only on this new-item path; a
            // resumed item keeps whatever flags it already had.
            _curGText._bVerticalText = retvertical;
            _curGText._verticalType = rettype;
        }

        /// <summary>
        /// Follows the same steps as CreateText, except that the new item is anchored on the page
        /// at index and the vertical flags are not set. The search for an existing item still scans
        /// _gItems, the list of the page currently shown.
        /// </summary>
        private void CreateText_Num(int index)
        {
            // font data
            TFont tFont;

            // monitor have GText
            foreach (GBase gbase in _gItems)
            {
                if (gbase.ObjectID == ObjectIDs.Text)
                {
                    _curGText = (GText)gbase;
                    _curGText.BeginEdit(_curGText.RowCount - 1, 0);
                    _curGText.Zoom(_fZoom);
                    _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
                    _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
                    _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
                    _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
                    SetCutCopyPasteState(false, false, CanPaste(), 4);
                    _bInitializing = true;
                    if (_curGText.RowCount == 1)
                    {
                        tsbToolsText.Checked = true;
                        tsbToolsDLText.Checked = false;
                    }
                    else
                    {
                        tsbToolsText.Checked = false;
                        tsbToolsDLText.Checked = true;
                    }
                    _bInitializing = false;
                    GText_FontCallBack(_curGText.CurrentFont);
                    return;
                }
            }

            tFont = CurrentFont();
            try
            {
                tFont.FontSize = Math.Min(tFont.FontSize, GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width));
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
                return;
            }
            // index is not range-checked, so a value outside _pageItems throws here.
            GPageItem pageItem = (GPageItem)_pageItems[index];
            Point p = new Point((int)(pageItem.Offset.X + pageItem.AppendWidth + (float)pageItem.PageSize.Width / 2), (int)(pageItem.Offset.Y + _pgSetup.PageMargin.fTop * 4 + 0.5));
            if (tsbToolsText.Checked)
            {
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(p), tFont);
            }
            else
            {
                // 初始化字体 10PT
                _bInitializing = true;
                tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf((float)10);
                _bInitializing = false;
                _curGText = new GText(pnlView, PtToView(p), tFont, 2);
            }
            _curGText.Language = Language;//设置编辑框属性
            _curGText.PageOffset = new PointF(pageItem.Offset.X + pageItem.AppendWidth, pageItem.Offset.Y);//编辑框自己位置信息
            _curGText.PageValidSize = pageItem.PageSetup.GetRealPageSeizeInPoint();
            _curGText.PageMargin = pageItem.PageMargin;         // 断行用
            
            _curGText.BeginEdit(0, 0);
            _curGText.Zoom(_fZoom);
            _curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
            _curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
            _curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
            _curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);
            if (_curGText.textalign == TextAlign.ALIGN_CENTER_CENTER)
            {
                _curGText.CenterCenter();
            }
            else if (_curGText.textalign == TextAlign.ALIGN_LEFT_CENTER)
            {
                //是否是双联标签
                if (_curGText.isDline)
                {
                    _curGText.doublelineOffsetWidth[0] = 0;
                    _curGText.doublelineOffsetWidth[1] = 0;
                }
                _curGText.EndDrag(0, (int)(_curGText.PageOffset.Y + _curGText.PageMargin.Height + (_curGText.PageValidSize.Height - this.Height) / 2 - _curGText.Position.Y + 0.5));
            }
            SetCutCopyPasteState(false, false, CanPaste(), 4);
            _gItems.Add(_curGText);
            pnlView.Invalidate(RegionToClient(_curGText.GetRgn()));
            GText_FontCallBack(_curGText.CurrentFont);
            RealignText();
        }

        #endregion 创建文本图像项

        #region 初始化加载数据库表于字体
        /// <summary>
        /// Reads page settings from the registry and then sizes every static per-page table to
        /// _nMaxPageCnt with its starting value. Because these tables are static, they are shared
        /// by all instances.
        /// </summary>
        private void LoadDefult()
        {
            bool autoligature = true;
            RegistryKey RegKey;

            //读取页面
            try
            {
                // The key is read from HKEY_LOCAL_MACHINE. If the key is missing, the defaults
                // stay. A missing value passes null to Convert, which yields 0 or false rather
                // than throwing.
                RegKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\VELLEVIA\\TP-E Editor");
                if (RegKey != null)
                {
                    _nMaxPageCnt = Convert.ToInt32(RegKey.GetValue("MaxPageCnt"));
                    //是否自动断行
                    autoligature = Convert.ToBoolean(RegKey.GetValue("AutoTruncation"));
                }
            }
            catch (Exception)
            {
                // Any registry error falls back to ten pages with automatic line breaking.
                _nMaxPageCnt = 10;
                autoligature = true;
            }
            // This assignment runs whatever the registry gave, so all the tables below have
            // exactly ten slots, indices 0 to 9.
            _nMaxPageCnt = 10;

            #region 加载页面选中属性
            RowItem.selectauto = null;
            RowItem.selectauto = new int[_nMaxPageCnt]; // SAVE page attribute by selected
            // The selection table for each page starts at zero.
            Array.Clear(RowItem.selectauto, 0, RowItem.selectauto.Length);
            #endregion
            #region 加载页面复制属性
            GText.repeat_record = null;
            GText.repeat_record = new int[_nMaxPageCnt]; // SAVE page attribute by num
            // Each page's repeat count starts at 1.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GText.repeat_record[i] = 1;
            }
            #endregion
            #region 加载数字类型属性
            GText.DigitTypeRecord = null;
            GText.DigitTypeRecord = new int[_nMaxPageCnt];
            // Each page's digit type starts at 0.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GText.DigitTypeRecord[i] = 0;
            }
            #endregion
            #region 加载前导零属性
            GText.InsertZeroNum = null;
            GText.InsertZeroNum = new List<ArrayList>();
            // Each page gets its own two-entry list, both entries 0. A separate ArrayList per page
            // means editing one page's entries leaves the others alone.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                ArrayList list = new ArrayList();
                list.Add(0);
                list.Add(0);
                GText.InsertZeroNum.Add(list);
            }
            #endregion
            #region 加载数字偏移位置属性
            GText.nupcountvalue = null;
            GText.nupcountvalue = new int[_nMaxPageCnt];
            // Each page's numeric offset value starts at 0.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GText.nupcountvalue[i] = 0;
            }
            #endregion
            #region 加载相应标签纸每个页面的字体属性
            InitRecordFont();
            #endregion
            _bInitializing = true;
            _bInitializing = false;
        }
        #endregion 初始化加载数据库表于字体

        #region 初始化平台，以及各类光标的形状显示
        /// <summary>
        /// 系统Cursor光标
        /// </summary>
        private void LoadCursor()
        {
            try
            {
                // Cursor(Type, string) looks the resource up in the type's assembly under the
                // type's namespace plus this name, so each file must be embedded as
                // "SelriZo.res.csrNone.cur" and so on. If one load throws, the cursors after it
                // keep whatever value they had, and the error goes only to the console.
                _csrNone = new Cursor(GetType(), "res.csrNone.cur");
                _csrMove = new Cursor(GetType(), "res.csrMove.cur");
                _csrRotate = new Cursor(GetType(), "res.csrRotate.cur");
                _csrRotating = new Cursor(GetType(), "res.csrRotating.cur");
                _csrCell = new Cursor(GetType(), "res.csrCell.cur");
                _csrRow = new Cursor(GetType(), "res.csrRow.cur");
                _csrColumn = new Cursor(GetType(), "res.csrColumn.cur");
                _csrDrag = new Cursor(GetType(), "res.csrDrag.cur");
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }

        }
        #endregion

        #region 检查扩展文件标签执行文件路径是否指向正确
        /// <summary>
        /// 检查系统注册tps文件信息
        /// </summary>
        private void CheckFileTypeRegInfo()
        {
            try
            {//获取当前.exe路径
                // The whole check runs inside a catch-all, so any failure to read or write the
                // association is silently ignored.
                string filepath = Application.ExecutablePath;
                // Registration is skipped only when the extension already points at this exact
                // executable path. A copy run from another folder registers itself again.
                if (FileTypeRegister.FileTypeRegistered(FILE_EXTERNSION))//判断当个扩展名文件是否已存在
                {
                    if (FileTypeRegister.GetFileTypeRegInfo(FILE_EXTERNSION).FileExePath == filepath)
                    {
                        return;
                    }
                }
                // The executable path is split at its last backslash. For example, D:\a\b.exe
                // gives exename "b.exe" and folder "D:\a". A path with no backslash makes
                // Substring throw, which the catch absorbs.
                int nindex = filepath.LastIndexOf("\\");
                string exename = Application.ExecutablePath.Substring(nindex + 1);
                filepath = filepath.Substring(0, nindex);

                FileTypeRegist.FileTypeInfo info = null;
                // If docico.ico sits beside the executable, it becomes the document icon;
                // otherwise the icon path is left empty.
                if (File.Exists(filepath + "\\docico.ico") == false)/*打开添加图标*/
                {
                    info = new FileTypeRegist.FileTypeInfo("", filepath + "\\" + exename);
                }
                else
                    info = new FileTypeRegist.FileTypeInfo(filepath + "\\docico.ico", filepath + "\\" + exename);
                FileTypeRegister.RegisterFileType(info);
            }
            catch
            {
            }
        }
        #endregion

        #region 检查字体是否安装
        private bool CheckFont()
        {
            // Collects every installed family name and returns true only if all four required
            // names are present. List.IndexOf compares exactly, so a name with different case
            // counts as missing.
            FontFamily[] fontFamilies = FontFamily.Families;
            List<string> ls = new List<string>();
            foreach (FontFamily ff in fontFamilies)
            {
                ls.Add(ff.Name);
            }
            if (ls.IndexOf("SP Face 1") == -1)
            {
                return false;
            }
            else if (ls.IndexOf("SP Face 2") == -1)
            {
                return false;
            }
            else if (ls.IndexOf("SP Face 3") == -1)
            {
                return false;
            }
            else if (ls.IndexOf("SP Face 4") == -1)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region 设置键盘焦点
        /// <summary>
        /// 设置键盘焦点
        /// </summary>
        private void SetFocus2View()
        {
            // Making the drawing panel the form's active control sends keyboard input to it.
            ActiveControl = pnlView;
        }
        #endregion 设置键盘焦点

        #region 获取键盘的按键状态
        /// <summary>
        /// 确定某虚拟键是否被按下
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsKeyDown(int key)
        {
            // GetKeyState sets the high bit (0x8000) of its result while the key is down; the low
            // bit, a toggle state, is ignored.
            return (WndAPI.GetKeyState(key) & 0x8000) != 0;
        }

        /// <summary>
        /// 确定某虚拟键是否被按下
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsKeyDown(Keys key)
        {
            // The Keys value is cast straight to a virtual-key code, so pass key codes such as
            // Keys.ShiftKey. A modifier flag such as Keys.Shift has a value that is not a key
            // code.
            return (WndAPI.GetKeyState((int)key) & 0x8000) != 0;
        }
        #endregion 获取键盘的按键状态

        #region 创建各类工具地图形对象

        /// <summary>
        /// 刷新试图
        /// </summary>
        private void InvalidateView(Region rgn)
        {
            // The region is converted by RegionToClient before invalidation, so callers pass it in
            // the same coordinates the items use.
            pnlView.Invalidate(RegionToClient(rgn));
        }

        #region 创建圆弧型路径
        /// <summary>
        /// 生成圆弧型路径
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="szEllipse"></param>
        /// <returns></returns>
        private GraphicsPath CreateRoundRectPath(RectangleF rect, SizeF szEllipse)
        {
            // The corner ellipse is clamped to the rectangle so that opposite arcs cannot overlap
            // past the edges.
            if (szEllipse.Width > rect.Width)
            {
                szEllipse.Width = rect.Width;
            }
            if (szEllipse.Height > rect.Height)
            {
                szEllipse.Height = rect.Height;
            }
            GraphicsPath path = new GraphicsPath();

            path.StartFigure();
            // The path runs clockwise from the top edge, and each straight edge is followed by a
            // 90° corner arc. GraphicsPath connects each new segment to the previous end point.
            // For example, rect (0,0,100,50) with ellipse (20,10) gives a top edge from x=10 to
            // x=90 and a top-right arc inside box (80,0,20,10).
            path.AddLine(rect.Left + szEllipse.Width / 2, rect.Top, rect.Right - szEllipse.Width / 2, rect.Top);
            path.AddArc(rect.Right - szEllipse.Width, rect.Top, szEllipse.Width, szEllipse.Height, 270, 90);

            path.AddLine(rect.Right, rect.Top + szEllipse.Height / 2, rect.Right, rect.Bottom - szEllipse.Height / 2);
            path.AddArc(rect.Right - szEllipse.Width, rect.Bottom - szEllipse.Height, szEllipse.Width, szEllipse.Height, 0, 90);

            path.AddLine(rect.Right - szEllipse.Width / 2, rect.Bottom, rect.Left + szEllipse.Width / 2, rect.Bottom);
            path.AddArc(rect.Left, rect.Bottom - szEllipse.Height, szEllipse.Width, szEllipse.Height, 90, 90);

            path.AddLine(rect.Left, rect.Bottom - szEllipse.Height / 2, rect.Left, rect.Top + szEllipse.Height / 2);
            // The last arc, the top-left corner, uses an ellipse box placed at the rectangle's own
            // location and sweeps from 180° to 270°.
            path.AddArc(new RectangleF(rect.Location, szEllipse), 180, 90);

            return path;
        }
        #endregion

        #region 创建标签纸图片绘图区
        /// <summary>
        /// 创建存储图形、文本的路径
        /// </summary>
        /// <param name="rf">矩形对象</param>
        private GraphicsPath CreateGraphicsPath(RectangleF rf)
        {
            GraphicsPath gp = new GraphicsPath();
            // The rectangle is added as a single closed figure.
            gp.AddRectangle(rf);
            gp.CloseFigure();
            return gp;
        }
        #endregion 添加矩形区域

        #region 添加路劲
        /// <summary>
        /// 添加路劲
        /// </summary>
        /// <param name="pf1"></param>
        /// <param name="pf2"></param>
        private GraphicsPath CreateGraphicsPath(PointF pf1, PointF pf2)
        {
            GraphicsPath gp = new GraphicsPath();

            // This is one open segment. The page code uses it for the seam lines between joined
            // sub-pages.
            gp.AddLine(pf1, pf2);

            return gp;
        }
        #endregion 添加路径

        #region 根据系统设置步骤，绘制背景
        /// <summary>
        /// 重绘背景
        /// </summary>
        /// <param name="pgSetup"></param>
        private void CreatePagePaths(PageSetupInfo pgSetup)
        {
            // Both path lists are rebuilt from scratch on every call. TrimExcess after Clear
            // releases the capacity the old lists held.
            _lsPagePaths.Clear();
            _lsPagePaths.TrimExcess();

            SizeF szPage = pgSetup.GetPageSeizeInPoint();

            // The first page path is the whole sheet at _ptMargin. ShowPageSetup fills only this
            // path, index 0, in white.
            _lsPagePaths.Add(CreateGraphicsPath(new RectangleF(_ptMargin, szPage)));

            _lsPrintAreaPaths.Clear();
            _lsPrintAreaPaths.TrimExcess();
            // With joined sub-pages and a positive joint width, the print area is one outline of
            // the real page plus, for each boundary from sub-page 1 on, two parallel lines
            // UnitedWidth×4 apart. For example, 3 sub-pages with UnitedWidth 2 give 1 rectangle
            // and 4 lines, each pair 8 units apart.
            if (_pgSetup.UniteSubPages && _pgSetup.UnitedWidth > 0)
            {
                float fUnitedWidth = _pgSetup.UnitedWidth * 4;

                PointF ptPage = pgSetup.GetOffsetInPoint();
                ptPage.X += _ptMargin.X;
                ptPage.Y += _ptMargin.Y;

                szPage = pgSetup.GetRealPageSeizeInPoint();
                _lsPrintAreaPaths.Add(CreateGraphicsPath(new RectangleF(ptPage, szPage)));

                // When PageDirection is true, the seam lines run horizontally across the page
                // width and the second line is shifted down. When it is false, they run vertically
                // down the page height and the second line is shifted right.
                if (_pgSetup.PageDirection)
                {
                    for (int i = 1; i < _pgSetup.SubPageCount; i++)
                    {
                        ptPage = _pgSetup.GetSubPageLocation(i);
                        ptPage.X += _ptMargin.X;
                        ptPage.Y += _ptMargin.Y;
                        _lsPrintAreaPaths.Add(CreateGraphicsPath(ptPage,
                            new PointF(ptPage.X + szPage.Width, ptPage.Y)));

                        ptPage.Y += fUnitedWidth;
                        _lsPrintAreaPaths.Add(CreateGraphicsPath(ptPage,
                            new PointF(ptPage.X + szPage.Width, ptPage.Y)));
                    }
                }
                else
                {
                    for (int i = 1; i < _pgSetup.SubPageCount; i++)
                    {
                        ptPage = _pgSetup.GetSubPageLocation(i);
                        ptPage.X += _ptMargin.X;
                        ptPage.Y += _ptMargin.Y;
                        _lsPrintAreaPaths.Add(CreateGraphicsPath(ptPage, new PointF(ptPage.X, ptPage.Y + szPage.Height)));

                        ptPage.X += fUnitedWidth;
                        _lsPrintAreaPaths.Add(CreateGraphicsPath(ptPage, new PointF(ptPage.X, ptPage.Y + szPage.Height)));
                    }
                }
            }
            else
            {
                // Without joining, a single sub-page gets one rectangle of the real page size at
                // the page offset. Several sub-pages get one rectangle each, all of the common
                // valid sub-page size.
                if (_pgSetup.SubPageCount == 1)
                {
                    PointF ptPage = pgSetup.GetOffsetInPoint();
                    ptPage.X += _ptMargin.X;
                    ptPage.Y += _ptMargin.Y;
                    _lsPrintAreaPaths.Add(CreateGraphicsPath(new RectangleF(ptPage, pgSetup.GetRealPageSeizeInPoint())));
                }
                else
                {
                    szPage = _pgSetup.GetSubPageValidSize();

                    RectangleF rc = RectangleF.Empty;
                    for (int i = 0; i < _pgSetup.SubPageCount; i++)
                    {
                        rc = new RectangleF(_pgSetup.GetSubPageLocation(i), szPage);
                        rc.X += _ptMargin.X;
                        rc.Y += _ptMargin.Y;
                        _lsPrintAreaPaths.Add(CreateGraphicsPath(rc));
                    }
                }
            }
        }
        #endregion 根据系统设置步骤，绘制背景区域

        #region 添加标签背景区
        /// <summary>
        /// 添加标签背景
        /// </summary>
        /// <param name="pgSetup">系统设置</param>
        /// <returns></returns>
        private List<GBackground> CreateBackground(PageSetupInfo pgSetup)
        {
            // Builds one background per sub-page at its location shifted by _ptMargin, all sharing
            // the valid sub-page size. A SubPageCount of 0 gives an empty list.
            SizeF szPage = pgSetup.GetSubPageValidSize();
            List<GBackground> ls = new List<GBackground>();

            for (int i = 0; i < pgSetup.SubPageCount; i++)
            {
                GBackground gBk = new GBackground();

                gBk.Location = pgSetup.GetSubPageLocation(i);
                gBk.X += _ptMargin.X;
                gBk.Y += _ptMargin.Y;
                gBk.Size = szPage;

                ls.Add(gBk);
            }

            return ls;
        }
        #endregion 添加标签背景
        #endregion 创建各类工具地图形对象

        #region 创建虚线标尺
        /// <summary>
        /// 显示背景
        /// </summary>
        /// <param name="graphics"></param>
        /// <returns></returns>
        private void ShowPageSetup(Graphics graphics)
        {
            // Anti-aliasing is turned on only for the page outlines, and the caller's smoothing
            // mode is restored before the print area and the direction mark are drawn.
            SmoothingMode sm = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            GraphicsPath gp = null;

            for (int i = 0; i < _lsPagePaths.Count; i++)
            {
                gp = _lsPagePaths[i];
                // Only the first path is filled white; every path gets a black outline.
                if (i == 0)
                {
                    graphics.FillPath(Brushes.White, gp);
                }
                graphics.DrawPath(Pens.Black, gp);
            }

            graphics.SmoothingMode = sm;

            // ShowPrintArea recomputes its rectangles from the page setup instead of reading
            // _lsPrintAreaPaths. This method always asks for the rightward mark.
            ShowPrintArea(graphics, _ptMargin, _pgSetup);
            ShowDirectionMark(graphics, true);
        }

        /// <summary>
        /// 方向标记
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="bDirection"></param>
        private void ShowDirectionMark(Graphics graphics, bool bDirection)
        {
            // Below 75% zoom no direction mark is drawn at all.
            if (_fZoom < 0.75)
            {
                return;
            }
            Pen pen = new Pen(Color.Black, 3f);
            pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;

            SmoothingMode oldSm = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.None;

            if (bDirection)
            {
                #region
                //向右
                Point[] pts = new Point[] { new Point(3, 5), new Point(10, 1), new Point(10, 9) };
                // The mark is drawn at fixed pixel coordinates near the origin of the Graphics,
                // independent of zoom. It is a small triangle with its tip at (3,5) and a 3-pixel
                // shaft from x=10 to x=45. The downward variant is the same shape rotated.
                graphics.FillPolygon(Brushes.Black, pts, System.Drawing.Drawing2D.FillMode.Winding);
                graphics.DrawLine(pen, new Point(10, 5), new Point(45, 5));
                #endregion
            }
            else
            {
                #region
                //向下
                Point[] pts = new Point[] { new Point(5, 3), new Point(1, 10), new Point(9, 10) };
                graphics.FillPolygon(Brushes.Black, pts, System.Drawing.Drawing2D.FillMode.Winding);
                graphics.DrawLine(pen, new Point(5, 10), new Point(5, 45));
                #endregion
            }

            graphics.SmoothingMode = oldSm;
        }

        #region 创建可打印区域
        /// <summary>
        /// 创建可打印区虚线路径
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="pfMargin"></param>
        /// <returns></returns>
        private void ShowPrintArea(Graphics graphics, PointF pfMargin, PageSetupInfo pgSetup)
        {
            // pfMargin is a struct passed by value, so adding the page offset to it leaves the
            // caller's _ptMargin unchanged.
            Pen pen = new Pen(Brushes.Gray, 1f);
            pen.DashStyle = DashStyle.Dash;
            //单页纸
            if (_pgSetup.SubPageCount == 1)
            {
                PointF pt = pgSetup.GetOffsetInPoint();
                pfMargin.X += pt.X;
                pfMargin.Y += pt.Y;

                RectangleF rc = new RectangleF(pfMargin, pgSetup.GetRealPageSeizeInPoint());
                // Rectangle.Truncate drops fractions rather than rounding, so an edge at 10.7 is
                // drawn at 10.
                graphics.DrawRectangle(pen, Rectangle.Truncate(rc));
            }
            else
            {
                SizeF szPage = _pgSetup.GetSubPageValidSize();

                RectangleF rc = RectangleF.Empty;
                for (int i = 0; i < _pgSetup.SubPageCount; i++)
                {
                    rc = new RectangleF(_pgSetup.GetSubPageLocation(i), szPage);
                    rc.X += pfMargin.X;
                    rc.Y += pfMargin.Y;
                    graphics.DrawRectangle(pen, Rectangle.Truncate(rc));
                }
            }
        }
        #endregion 创建可打印区域
        #endregion 创建虚线标尺

        #region 重设视图滚动条范围
        /// <summary>
        /// 重设视图滚动条范围
        /// </summary>
        private void ResetViewScrollRang()
        {
            // Each page is given PageSize.Width×4 + 10 units of height, and the total adds 10
            // more; the width is fixed at 500. For example, a width of 40 and 3 pages give
            // (170×3)+10 = 520.
            float maxHeight = _pgSetup.PageSize.Width * 4 + 10;

            Size size = new Size(500, (int)(maxHeight * _pageItems.Count + 10));
            ResetViewScrollRang(size);
        }

        /// <summary>
        /// 重设滚动条范围
        /// </summary>
        /// <param name="size"></param>
        private void ResetViewScrollRang(Size size)
        {
            // Margins are added on both sides before zooming, and zoomed sizes are rounded. For
            // example, 500×520 with margin (20,20) becomes 540×560, and 1.5× zoom gives 810×840.
            size.Width += _ptMargin.X * 2;
            size.Height += _ptMargin.Y * 2;
            if (_fZoom != 1)
            {
                size.Width = (int)((float)size.Width * _fZoom + 0.5);
                size.Height = (int)((float)size.Height * _fZoom + 0.5);
            }
            pnlView.AutoScrollMinSize = size;
        }
        #endregion 重设视图滚动条范围

        #region 适应设置页面个数
        /// <summary>
        /// 设置绘图页
        /// </summary>
        /// <param name="nIndex"></param>
        private void SetCurrentPage_setfont(int nIndex)
        {
            // Switches the view to page nIndex. The current text edit is closed first (an empty
            // item is dropped), selection is cleared, _gItems is swapped to the new page's list,
            // the page setup is applied, and CreateText runs for the new page.
            lock (this)
            {
                _job = CurrentJobs.None;
                SetSelectedItems(null, Keys.None);

                Region rgn = new Region(Rectangle.Empty);

                // This indexes the current page before any range check, so _nCurrentPage must
                // already be valid here.
                GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];
                pageItem.Focused = false;

                // Ending the edit before the swap keeps an empty text item from surviving on the
                // page being left.
                if (_curGText != null)
                {
                    EnableTools(true);
                    _curGText.EndEdit();

                    if (_curGText.Length == 0)
                    {
                        _gItems.Remove(_curGText);
                    }
                    _curGText = null;
                    tsbTextVertical.Checked = false;
                    SetSelectedItems(null, Keys.None);
                }

                // Selection flags are cleared on the old page's items while _gItems still refers
                // to that page.
                for (int i = 0; i < _gItems.Count; i++)
                {
                    ((GBase)_gItems[i]).IsSelected = false;
                }
                // The repaint region joins the old and new pages' areas so both get redrawn.
                if (_nCurrentPage < _pageItems.Count)
                {
                    rgn.Union(((GPageItem)_pageItems[_nCurrentPage]).GetRgn());
                }
                pageItem = (GPageItem)_pageItems[nIndex];
                rgn.Union(pageItem.GetRgn());

                // _gItems now refers to the page's own list, so later additions and removals
                // change that page directly.
                _gItems = pageItem.GraphicsItems;

                for (int i = 0; i < _gItems.Count; i++)
                {
                    // Every item on the incoming page is set to the current zoom, and text items
                    // are parented to pnlView, before drawing.
                    GBase gbase = (GBase)_gItems[i];
                    if (gbase.ObjectID == ObjectIDs.Text)
                    {
                        ((GText)gbase).Parent = pnlView;
                    }
                    gbase.Zoom(_fZoom);
                }
                pageItem.Focused = true;
                _nCurrentPage = nIndex;

                RowItem.currentpage = _nCurrentPage;

                // _pgSetup gets a clone, so changes made through the form's working copy do not
                // alter the page's stored setup until applied.
                _pgSetup = pageItem.PageSetup.Clone();
                SetPageSetup(pageItem.PageSetup);

                // If the page's zoomed bottom lies below the visible area, the panel scrolls so
                // that the bottom shows with 10 extra pixels. For example, bottom 400 at 1.5× zoom
                // is 600; with a scroll of 100 and panel height 300, 400 < 600, so Y becomes 310.
                if (pageItem.PageRect.Bottom * _fZoom > Math.Abs(pnlView.AutoScrollPosition.Y) + pnlView.Height)
                {
                    pnlView.AutoScrollPosition = new Point(pnlView.AutoScrollPosition.X,
                        (int)(pageItem.PageRect.Bottom * _fZoom - pnlView.Height + 10));
                }
                // _job was set to None at the start, so this check passes unless a call in between
                // changes it. CreateText then uses the vertical flags recorded for this page in
                // GText.RecordFont.
                if (_job == CurrentJobs.None)
                {
                    CreateText(MyGraphics.GText.RecordFont[_nCurrentPage].Vertical,
                        MyGraphics.GText.RecordFont[_nCurrentPage].VerticalType);
                }

                InvalidateView(rgn);
            }
        }

        /// <summary>
        /// 设置绘图页
        /// </summary>
        /// <param name="nIndex"></param>
        private void SetCurrentPage(int nIndex)
        {
            // Only the upper bound of nIndex is checked; an index at or past the page count
            // returns without change.
            if (!(_pageItems.Count > nIndex)) return;

            lock (this)
            {
                // The index is updated before cleanup. Because of this, the region union below
                // adds the target page's area twice, and the whole panel is also invalidated
                // before CreateText runs.
                _nCurrentPage = nIndex;
                RowItem.currentpage = _nCurrentPage;

                _job = CurrentJobs.None;
                SetSelectedItems(null, Keys.None);

                Region rgn = new Region(Rectangle.Empty);

                if (_curGText != null)
                {
                    EnableTools(true);
                    _curGText.EndEdit();

                    if (_curGText.Length == 0)
                    {
                        _gItems.Remove(_curGText);
                    }
                    _curGText = null;
                    SetSelectedItems(null, Keys.None);
                }

                for (int i = 0; i < _gItems.Count; i++)
                {
                    ((GBase)_gItems[i]).IsSelected = false;
                }
                if (_nCurrentPage < _pageItems.Count)
                {
                    // _nCurrentPage already equals nIndex at this point, so this area is the
                    // target page's.
                    rgn.Union(((GPageItem)_pageItems[_nCurrentPage]).GetRgn());
                }
                GPageItem pageItem = (GPageItem)_pageItems[nIndex];
                rgn.Union(pageItem.GetRgn());

                _gItems = pageItem.GraphicsItems;

                for (int i = 0; i < _gItems.Count; i++)
                {
                    GBase gbase = (GBase)_gItems[i];
                    if (gbase.ObjectID == ObjectIDs.Text)
                    {
                        ((GText)gbase).Parent = pnlView;
                    }
                    gbase.Zoom(_fZoom);
                }
                pageItem.Focused = true;
                _pgSetup = pageItem.PageSetup.Clone();
                SetPageSetup(pageItem.PageSetup);

                if (pageItem.PageRect.Bottom * _fZoom > Math.Abs(pnlView.AutoScrollPosition.Y) + pnlView.Height)
                {
                    pnlView.AutoScrollPosition = new Point(pnlView.AutoScrollPosition.X,
                        (int)(pageItem.PageRect.Bottom * _fZoom - pnlView.Height + 10));
                }
                // The full panel repaint covers the page being left, which the region built here
                // does not include.
                pnlView.Invalidate();
                if (_job == CurrentJobs.None)
                {
                    CreateText(MyGraphics.GText.RecordFont[_nCurrentPage].Vertical,
                        MyGraphics.GText.RecordFont[_nCurrentPage].VerticalType);
                }

                InvalidateView(rgn);
            }
        }
        #endregion 适应设置页面个数
    }
}
